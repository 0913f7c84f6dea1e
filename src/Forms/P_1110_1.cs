/*
 * Maintains a depreciation worksheet of twenty rows with seven fields each. A row holds a date or
 * year, an amount, earlier years' depreciation, this year's depreciation and two derived values.
 * PreProcessForm settles the period text in field 515000006. UpdatePage then recomputes every row
 * through SetThisYearsAvskr and SetCalculateRow, refreshes the column totals and passes them to
 * linked summary forms with SumLinkedForms. ProcessControl does the same for the edited control's
 * row, but passes totals on only when a watched total changed. GetDayFactor derives a row's time
 * factor from its date and the period.
 */
using System;
using CoreSharedResources.Dialogs;
using CoreMainForm;
using System.Windows;
using CoreWarningManager;
using CoreFormModel;
using System.Windows.Controls;
using WinSkattMainClass;

namespace Forms
{
    /// <summary>
    /// Row layout by field number modulo 7: 4 is the date or year, 5 the amount, 6 earlier years'
    /// depreciation and 0 this year's depreciation. SetCalculateRow fills the accumulated and
    /// remaining values at amount + 3 and amount + 4.
    /// </summary>
    public class P_1110R_1: CommonWinSkattFunctions.WinSkattFormWorksheet
	{
		#region Public Methods

        /// <summary>
        /// Instance numbers of the linked NEA_1 and NE_1 forms. IsConnectedToNEA and
        /// IsConnectedToNE write them only on a match, so a failed search leaves the previous
        /// value.
        /// </summary>
        private long multNoNEA;
        private long multNoNE;
        /// <summary>
        /// Set once the summary future-date message has been shown during an UpdatePage pass, so
        /// that it appears at most once per pass. UpdatePage clears it after its loop.
        /// </summary>
        private bool WarningShowed;
        /// <summary>
        /// True outside UpdatePage. While it is true, GetDayFactor reports each date after the
        /// period end and treats it as invalid. UpdatePage sets it to false during its loop, so
        /// only the summary message is used there.
        /// </summary>
        private bool showNormalWarning = true;

		// Constructor of class P_1110R_1.
		public P_1110R_1(long pageNo, long multNo) : base(pageNo, multNo)
		{
		}

		// Is called before ProcessControl/ProcessForm
		override
		public int PreProcessForm()
		{
			base.PreProcessForm();
            
            // Period text taken before it may be rewritten, compared below.
            string xOld = GetXField(515000006);

            if (GetMainForm() == 102) // Ink 1
            {
                UpdateRakenForInk1();
                this.SetReadOnlyOnControl(515000006, false, false);
            }
            else
            {
                SetField(515000006, WinSkattMain.Instance.AppData.RakenAr);
                this.SetReadOnlyOnControl(515000006, true, true);
            }

            // True when the period text did not change. It is passed as allowLess, so this-year
            // values the user lowered survive; a changed period resets every row to its computed
            // cap.
            bool bNumbersNeedUpdating = (xOld == GetXField(515000006));
            UpdatePage(bNumbersNeedUpdating);

            if (!IsFarProcess)
            {
                // Kolla hur det ligger med r-rutan
                if (GetMainForm() == 102 && (IsLinked(Forms.NE_1.FormID, 515) || IsLinked(Forms.NEA_1.FormID, 515)))
                {
                    // Inkomstskatteblanketten
                    this.EnableControls(true, 515000889, 515000890);
                }
                else
                {
                    // Annan blankett
                    this.EnableControls(false, 515000889, 515000890);
                }
                // The cast requires control 515000183 to be a TextBox, otherwise it throws
                // InvalidCastException. The box is shown only when the page is linked to NE_1 or
                // NEA_1, whatever the main form.
                TextBox tb = (TextBox)GetControlObject(515000183);

                if ((IsLinked(Forms.NE_1.FormID, 515) || IsLinked(Forms.NEA_1.FormID, 515)))
                {
                    // Inkomstskatteblanketten
                    tb.Visibility = Visibility.Visible;
                }
                else
                {
                    // Annan blankett
                    tb.Visibility = Visibility.Collapsed;
                }

                WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
            }

			return 0;
		}

		// Is called after ProcessControl/ProcessForm
		override
		public int PostProcessForm()
		{
			base.PostProcessForm();

			return 0;
		}

		/// <summary>
		/// Is called by framework on controlchange.
		/// </summary> 
        // RelationController: Nothing to change, QVStegvist is global
		override
		public int ProcessControl(long controlNo)
		{
            base.ProcessControl(controlNo);

            // Make the loop work
            long fieldNo = CoreMainForm.MainForm.ControlNoToFieldNo(controlNo);
            // Fields 17 to 156 are the twenty rows. An edit there recalculates only that row, then
            // the totals.
            if (fieldNo <= 156 && fieldNo >= 17)
            {
                double newForetaget = GetField(515000173);
                double newAgares = GetField(515000172);
                double newSumOfNeared = GetField(515000174);
                // Percentage in 515000012 as a fraction, e.g. 20 becomes 0.2.
                double anskafdinitial = GetField(515000012) / 100;

                // Maps the field to its column. E.g. field 25 gives 4, the second row's date, so
                // the amount at controlNo + 1 is recalculated.
                long fieldNumberInLoop = (fieldNo % 7);
                switch (fieldNumberInLoop)
                {
                        // Anskaffningsdatum eller -år
                    case 1:
                    case 2:
                    case 3:
                        break;
                    case 4:
                        // Eight digits without dashes are validated as a date, anything else as a
                        // year.
                        if (IsDate(controlNo))
                            CheckDate(controlNo);
                        else
                            CheckYear(controlNo);
                        SetThisYearsAvskr(controlNo + 1, anskafdinitial);
                        SetCalculateRow(controlNo + 1);
                        break;
                    case 5:
                        // Ändrade köpeskillingar
                        SetThisYearsAvskr(controlNo, anskafdinitial);
                        SetCalculateRow(controlNo);
                        break;
                    case 6:
                        // Tid. års avskr
                        if (GetField(controlNo) > GetField(controlNo - 1))
                        {
                            CoreSharedResources.Dialogs.QuickMessage.Show("Tidigare års avskrivningar är större än avskrivningsunderlaget", CoreSharedResources.Dialogs.QuickMessage.Image.Failed);
                        }
                        SetThisYearsAvskr(controlNo - 1, anskafdinitial);
                        SetCalculateRow(controlNo - 1);
                        break;
                    case 0:
                        // Foretagets
                        SetThisYearsAvskr(controlNo - 2, anskafdinitial, true);
                        SetCalculateRow(controlNo - 2);
                        break;
                    default:
                        break;
                }
                // Column totals via GetLoopValues, stepping 7 through the rows, for columns 5, 6,
                // 0, 1 and 2 in that order.
                SetField(515000170, GetLoopValues(515000019, 515000152, 7));
                SetField(515000171, GetLoopValues(515000020, 515000153, 7));
                SetField(515000172, GetLoopValues(515000021, 515000154, 7));
                SetField(515000173, GetLoopValues(515000022, 515000155, 7));
                SetField(515000174, GetLoopValues(515000023, 515000156, 7));

                // Only totals 515000172 to 515000174 trigger resumming; a change confined to the
                // amount or earlier-years totals does not.
                if (newForetaget != GetField(515000173) || newAgares != GetField(515000172) || newSumOfNeared != GetField(515000174))
                {
                    // Period P4 resums the first existing form of NE_3, NE_7 and NE_9. Any other
                    // period resums the first existing form of N_7, N_PI and NE_SAMF. NE_1 and
                    // NEA_1 are resummed in addition whenever they exist.
                    if (WinSkattMain.Instance.Period == "P4")
                    {
                        if (FormExist(Forms.NE_3.FormID))
                            SumLinkedForms(Forms.NE_3.FormID, 515);
                        else if (FormExist(Forms.NE_7.FormID))
                            SumLinkedForms(Forms.NE_7.FormID, 515);
                        else if (FormExist(Forms.NE_9.FormID))
                            SumLinkedForms(Forms.NE_9.FormID, 515);
                    }
                    else
                        if (FormExist(Forms.N_7.FormID))
                            SumLinkedForms(Forms.N_7.FormID, 515);
                        else if (FormExist(Forms.N_PI.FormID))
                            SumLinkedForms(Forms.N_PI.FormID, 515);
                        else if (FormExist(Forms.NE_SAMF.FormID))
                            SumLinkedForms(Forms.NE_SAMF.FormID, 515);

                    if (FormExist(NE_1.FormID))
                        SumLinkedForms(NE_1.FormID, 515);
                    if (FormExist(NEA_1.FormID))
                        SumLinkedForms(NEA_1.FormID, 515);
                }
            }

            // A period or percentage change recalculates every row with allowLess false, which
            // discards lowered this-year values.
            switch (controlNo)
            {
                case 515000006:
                    CheckRYear(controlNo);
                    UpdatePage(false);
                    WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
                    break;
                case 515000012:
                    UpdatePage(false);
                    break;
                case 515000183:
                    CheckPercent(controlNo);
                    break;
            }

			return 0;
		}

        /// <summary>
        /// Time factor for the row whose date or year is in controlNo. With an empty or
        /// calendar-year period, a date in the thisYear constant's year gives the span from that
        /// date to year end; every other case gives 1. With another period, a date inside it gives
        /// the span to the period end, otherwise the full period. The period text is read as start
        /// digits at positions 0 to 7 and end digits at 9 to 16.
        /// </summary>
        public double GetDayFactor(long controlNo)
        {
            string r = GetXField(515000006);
            bool ink1notNE = r.Length == 0 || IsKalendarYear(r);

            if (IsDate(controlNo))
            {
                bool bValid = true;
                // With dashes removed, the first four characters are the year and the next four
                // the month and day, so whole dates compare numerically.
                string dateValue = GetXField(controlNo).Replace("-", "").Replace("-", "");
                string thisYear = "2017";
                string yearPartOfDate = dateValue.Substring(0, 4);
                string monthAndDayPartOfDate = dateValue.Substring(4, 4);
                string newDate = thisYear + monthAndDayPartOfDate;
                string offbyOne = thisYear + "1231"; // To make the number of days equal 1
                // In calendar mode, a year after the thisYear constant is reported and then falls
                // through to factor 1.
                if (ink1notNE && CoreCommonTypes.FormatString.StringToDouble(yearPartOfDate) > CoreCommonTypes.FormatString.StringToDouble(thisYear))
                {
                    // date is from next account year
                    CoreSharedResources.Dialogs.QuickMessage.Show("Det angivna datumet gäller för ett kommande kalenderår", CoreSharedResources.Dialogs.QuickMessage.Image.Failed);
                    bValid = false;
                }
                // Outside UpdatePage, a date after the period end is reported and marked invalid,
                // so it gets the full period length.
                if ((r.Length != 0) && bValid && showNormalWarning && !ink1notNE && CoreCommonTypes.FormatString.StringToDouble(dateValue) > CoreCommonTypes.FormatString.StringToDouble(GetXField(515000006).Substring(9, 8)))
                {
                    // date is from next account year
                    CoreSharedResources.Dialogs.QuickMessage.Show("Det angivna datumet gäller för ett kommande räkenskapsår", CoreSharedResources.Dialogs.QuickMessage.Image.Failed);
                    bValid = false;
                }
                // Inside UpdatePage, the same condition shows one summary message per pass. bValid
                // stays true, but the range check below still fails, so the date again gets the
                // full period length.
                if ((r.Length != 0) && (!WarningShowed && !showNormalWarning) && !ink1notNE && CoreCommonTypes.FormatString.StringToDouble(dateValue) > CoreCommonTypes.FormatString.StringToDouble(GetXField(515000006).Substring(9, 8)))
                {
                    // Warning for date int future in next account year
                    CoreSharedResources.Dialogs.QuickMessage.Show("Ett eller flera anskaffningsdatum på blankett 1110R gäller för kommande räkenskapsår", CoreSharedResources.Dialogs.QuickMessage.Image.Failed);
                    WarningShowed = true;
                }

                if (bValid)
                {
                    if (ink1notNE && yearPartOfDate == thisYear)
                    {
                        return CoreCommonTypes.Date.GetExactAccountYearLength(newDate, offbyOne, false);
                    }
                    else if (!ink1notNE && CoreCommonTypes.FormatString.StringToDouble(dateValue) >= CoreCommonTypes.FormatString.StringToDouble(GetXField(515000006).Substring(0, 8)) && CoreCommonTypes.FormatString.StringToDouble(dateValue) <= CoreCommonTypes.FormatString.StringToDouble(GetXField(515000006).Substring(9, 8)))
                    {
                        return CoreCommonTypes.Date.GetExactAccountYearLength(dateValue, GetXField(515000006).Substring(9, 8), false);
                    }
                }
            }

            if (ink1notNE)
                return 1;

            return CoreCommonTypes.Date.GetExactAccountYearLength(GetXField(515000006), false);
        }

        public bool IsDate(long controlNo)
        {
            // Only the length is checked, so a four-digit year returns false and the digits are
            // not validated here.
            if (GetXField(controlNo).Replace("-", "").Length == 8)  // If we have a date like 1888-05-14 or 225555222
            {
                return true;
            } 
            return false;
        }

        /// <summary>
        /// Given the amount field, writes the accumulated depreciation to controlNo + 3 and the
        /// remainder to controlNo + 4. For a non-negative amount these are MinValue of the amount
        /// and earlier plus this year's depreciation, then PosValue of the difference. E.g. 10000,
        /// 4000 and 3000 give MinValue(10000, 7000). A negative amount skips both clamps.
        /// </summary>
        public void SetCalculateRow(long controlNo)
        {
            if (GetField(controlNo) < 0)
            {
                SetField(controlNo + 3, GetField(controlNo + 1) + GetField(controlNo + 2));
                SetField(controlNo + 4, GetField(controlNo) - GetField(controlNo + 3));
            }
            else
            {
                SetField(controlNo + 3, CoreCommonTypes.CTMath.MinValue(GetField(controlNo), GetField(controlNo + 1) + GetField(controlNo + 2)));
                SetField(controlNo + 4, CoreCommonTypes.CTMath.PosValue(GetField(controlNo) - GetField(controlNo + 3)));
            }
        }

        /// <summary>
        /// The amount is at controlNo, earlier years' depreciation at controlNo + 1, the result at
        /// controlNo + 2 and the date at controlNo - 1. The raw value is amount times rate times
        /// day factor, e.g. 10000 × 0.2 × 1 gives 2000 before RoundAvskr. The stored value is
        /// MinValue of that and the clamped amount less earlier years.
        /// </summary>
        public void SetThisYearsAvskr(long controlNo, double v, bool allowLess = false)
        {
            // Anskaffningsvärdet - Tidigare års avskrivningar
            double ansVardMIAvk = CoreCommonTypes.CTMath.PosValue(GetField(controlNo) - GetField(controlNo + 1));
            // Anskaffningsvärdet * Avskrivningsprocent * Dagfaktor
            double avskrPerAmount = GetField(controlNo) * v * GetDayFactor(controlNo - 1);

            double avskrPerAmountRounded = CoreCommonTypes.CTMath.RoundAvskr(avskrPerAmount);

            if (allowLess) // Hoppa över kontroll, bara om det inte finns några ändrade köpeskillingar
            {
                // An entry already below the cap is written back unchanged and kept; an entry at
                // or above the cap is replaced by the cap.
                if (GetField(controlNo + 2) < CoreCommonTypes.CTMath.MinValue(avskrPerAmountRounded, ansVardMIAvk))
                {
                    SetField(controlNo + 2, GetField(controlNo + 2));
                    return;
                }

            }

            SetField(controlNo + 2, CoreCommonTypes.CTMath.MinValue(avskrPerAmountRounded, ansVardMIAvk));
           
        }

        /// <summary>
        /// Recalculates all rows: i starts at 515000017 and steps 7, so i + 2 is each amount field.
        /// It then rebuilds the totals and resums linked forms every time, unlike ProcessControl.
        /// </summary>
        public void UpdatePage(bool allowLess = true)
        {
            long startIndex = 515000017;
            long endIndex = 515000151;
            double anskafdinitial = GetField(515000012) / 100;

          
            // Switches GetDayFactor to the single summary warning for this loop. Both flags are
            // reset afterwards, so single-row edits get per-row messages again.
            showNormalWarning = false;
            for (long i = startIndex; i < endIndex; i += 7)
            {
                SetThisYearsAvskr(i + 2, anskafdinitial, allowLess);
                SetCalculateRow(i + 2);
            }
            showNormalWarning = true;
            WarningShowed = false;
            
            SetField(515000170, GetLoopValues(515000019, 515000152, 7));
            SetField(515000171, GetLoopValues(515000020, 515000153, 7));
            SetField(515000172, GetLoopValues(515000021, 515000154, 7));
            SetField(515000173, GetLoopValues(515000022, 515000155, 7));
            SetField(515000174, GetLoopValues(515000023, 515000156, 7));

            if (WinSkattMain.Instance.Period == "P4")
            {
                if (FormExist(Forms.NE_3.FormID))
                    SumLinkedForms(Forms.NE_3.FormID, 515);
                else if (FormExist(Forms.NE_7.FormID))
                    SumLinkedForms(Forms.NE_7.FormID, 515);
                else if (FormExist(Forms.NE_9.FormID))
                    SumLinkedForms(Forms.NE_9.FormID, 515);
            }
            else
                if (FormExist(Forms.N_7.FormID))
                    SumLinkedForms(Forms.N_7.FormID, 515);
                else if (FormExist(Forms.N_PI.FormID))
                    SumLinkedForms(Forms.N_PI.FormID, 515);
                else if (FormExist(Forms.NE_SAMF.FormID))
                    SumLinkedForms(Forms.NE_SAMF.FormID, 515);

            if (FormExist(NE_1.FormID))
                SumLinkedForms(NE_1.FormID, 515);
            if (FormExist(NEA_1.FormID))
                SumLinkedForms(NEA_1.FormID, 515);
        }
		#endregion Private Methods

        /// <summary>
        /// Walks every NE_1 instance until one is linked to this form and keeps it in multNoNE.
        /// </summary>
        bool IsConnectedToNE()
        {
            long neFormID = NE_1.FormID;
            // Instances are visited until GetNextMultNoInForm returns 0; the first linked one
            // wins.
            for (long neMultNo = GetFirstMultNoInForm(neFormID); neMultNo != 0; neMultNo = GetNextMultNoInForm(neFormID, neMultNo))
            {
                if (FormModel.IsLinkedTo(FormNo, GetMultNo(), neFormID, neMultNo))
                {
                    multNoNE = neMultNo;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same search as IsConnectedToNE, for NEA_1.
        /// </summary>
        bool IsConnectedToNEA()
        {
            bool foundNEA = false;
            long neaFormID = NEA_1.FormID;
            long neaMultNo = GetFirstMultNoInForm(neaFormID);
            while (neaMultNo != 0)
            {
                if (FormModel.IsLinkedTo(FormNo, GetMultNo(), neaFormID, neaMultNo))
                {
                    foundNEA = true;
                    multNoNEA = neaMultNo;
                    break;
                }
                neaMultNo = GetNextMultNoInForm(neaFormID, neaMultNo);
            }
            return foundNEA;
        }

        /// <summary>
        /// Fills the period field only while the user has not edited it. A linked form supplies its
        /// from and to fields, without dashes, joined by one dash; when both are linked, NEA_1 is
        /// applied second and wins. Without a link the field gets the built-in default period,
        /// replaced by RakenAr when that is non-empty.
        /// </summary>
        void UpdateRakenForInk1()
        {
            if (!IsUserChangedField(515000006))
            {
                bool ne = IsConnectedToNE();
                bool nea = IsConnectedToNEA();
                string date = string.Empty;
                if (ne || nea)
                {
                    if (ne)
                    {
                        long neMultNo = multNoNE;
                        string neFrom = GetXField(187000012, neMultNo).Replace("-", "");
                        string neTo = GetXField(187000013, neMultNo).Replace("-", "");
                        date = neFrom + "-" + neTo;
                    }
                    if (nea)
                    {
                        long neaMultNo = multNoNEA;
                        string neFrom = GetXField(188000012, neaMultNo).Replace("-", "");
                        string neTo = GetXField(188000013, neaMultNo).Replace("-", "");
                        date = neFrom + "-" + neTo;
                    }
                    if (date.Length != 1)
                        SetField(515000006, date);
                    else
                        SetField(515000006, "20170101-20171231");
                }
                else
                {
                    SetField(515000006, "20170101-20171231");
                    if (WinSkattMain.Instance.AppData.RakenAr.Length != 0)
                        SetField(515000006, WinSkattMain.Instance.AppData.RakenAr);
                }
            }
        }
    }

    /// <summary>
    /// Second page: each override only calls its base method and returns 0.
    /// </summary>
    public class P_1110R_2 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        #region Public Methods

        // Constructor of class P_1110R_2.
        public P_1110R_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        // Is called before ProcessControl/ProcessForm
        override
        public int PreProcessForm()
        {
            base.PreProcessForm();

            return 0;
        }

        // Is called after ProcessControl/ProcessForm
        override
        public int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        /// <summary>
        /// Is called by framework on controlchange.
        /// </summary> 
        // RelationController: Nothing to change, QVStegvist is global
        override
        public int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            return 0;
        }

        #endregion Private Methods
    }
}
