/*
 * Runs a 20-row depreciation page in which each row spans seven fields: a row start, a date or
 * year, a base, prior years' depreciation, this year's depreciation, a capped row total and a
 * remaining value. One page-wide percentage in 330000012 applies to all rows, and column totals go
 * to 330000170 to 330000174. This year's depreciation is prorated by GetDayFactor, which shortens
 * the period for assets acquired inside the current year. PreProcessForm fills or locks the
 * account year in 330000006 and calls UpdatePage, which keeps user-lowered values only if that
 * year did not change. ProcessControl recalculates just the edited row and re-sums linked forms
 * when totals change, while two bool fields coordinate future-date warnings between UpdatePage and
 * GetDayFactor.
 */
namespace Forms
{
    using System;
    using CoreCommonTypes;
    using CoreFormModel;
    using CoreMainForm;
    using CommonWinSkattFunctions;
    using CoreWarningManager;
    using CoreSharedResources.Dialogs;
    using System.Windows.Controls;
    using System.Windows;

    public class P_1233_1 : WinSkattFormWorksheet
    {
        /// <summary>
        /// Instance of form 188 found by IsConnectedToNEA; valid only after a true return.
        /// </summary>
        long multNoNEA;
        /// <summary>
        /// Instance of form 187 found by IsConnectedToNE; valid only after a true return.
        /// </summary>
        long multNoNE;
        /// <summary>
        /// Set once the summary future-date warning has appeared during an UpdatePage run, so it
        /// shows at most once per run; UpdatePage clears it afterwards.
        /// </summary>
        bool WarningShowed = false;
        /// <summary>
        /// True outside UpdatePage, where a future date warns per row and falls back to the full
        /// period; UpdatePage sets it false so GetDayFactor shows the summary warning instead.
        /// </summary>
        bool showNormalWarning= true;
        public P_1233_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();


            // Remembered so the recalculation below can tell whether the fill-in step changed the
            // account year.
            string oldYear = GetXField(330000006);

            if (GetMainForm() == 102)
            {
                UpdateRakenForInk1();
                SetReadOnlyOnControl(330000006, false);
            }
            else
            {
                SetField(330000006, WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr);
                SetReadOnlyOnControl(330000006, true, true);
            }

            // Same year: UpdatePage keeps this-year values the user lowered. Changed year: every
            // row is reset to its computed maximum.
            if (oldYear == GetXField(330000006))
            {
                UpdatePage();
            }
            else
            {
                UpdatePage(false);
            }

            if (!IsFarProcess)
            {
                // Controls 889 and 890 need main form 102 and a 187 or 188 link; control 183 below
                // needs only the link.
                if ((GetMainForm() == 102) && (IsLinked(187, 330) == true || IsLinked(188, 330) == true))
                {
                    EnableControls(true, new long[] 
                    {
                        330000889, 330000890
                    });
                }
                else
                {
                    EnableControls(false, new long[] 
                    { 
                        330000889, 330000890
                    });
                }

                TextBox sucButton = GetControlObject(330000183) as TextBox;

                if (IsLinked(187, 330) == true || IsLinked(188, 330) == true)
                {
                    sucButton.Visibility = Visibility.Visible;
                }
                else
                {
                    sucButton.Visibility = Visibility.Collapsed;
                }

                WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
            }

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            long fieldNo = MainForm.ControlNoToFieldNo(controlNo);
            double avskrFactor;
            // Fields 17 to 156 are the 20 rows; rows start at remainder-3 fields (17, 24, ...,
            // 150), so fieldNo % 7 names the edited column.
            if (fieldNo <= 156 && fieldNo >= 17)
            {
                double oldV = GetField(330000173);
                double oldP = GetField(330000172);
                double oldT = GetField(330000174);
                // The single page percentage, as a rate, used for every row's recalculation.
                avskrFactor = GetField(330000012) / 100;

                switch (fieldNo % 7)
                {
                    // Date/year column: an 8-digit entry is checked as a date and anything else as
                    // a year, then the row is recalculated because the date sets the proration.
                    case 4:
                        if (IsDate(controlNo))
                        {
                            CheckDate(controlNo, 0);
                        }
                        else
                        {
                            CheckYear(controlNo, 0);
                        }
                        SetThisYearsAvskr(controlNo + 1, avskrFactor);
                        SetCalculateRow(controlNo + 1);
                        break;
                    case 5:
                        SetThisYearsAvskr(controlNo, avskrFactor);
                        SetCalculateRow(controlNo);
                        break;
                    // Prior-years column: the warning does not block the recalculation.
                    case 6:
                        if (GetField(controlNo) > GetField(controlNo - 1))
                        {
                            QuickMessage.Show("Tidigare års avskrivningar är större än avskrivningsunderlaget", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                        }
                        SetThisYearsAvskr(controlNo - 1, avskrFactor);
                        SetCalculateRow(controlNo-1);
                        break;
                    // This-year column: allowLess keeps a user value below the maximum and clamps
                    // a higher one to it.
                    case 0:
                        SetThisYearsAvskr(controlNo - 2, avskrFactor, true);
                        SetCalculateRow(controlNo - 2);
                        break;
                }

                // Column totals from every seventh field: 170 base, 171 prior, 172 this year, 173
                // row total, 174 remaining.
                SetField(330000170, GetLoopValues(330000019, 330000152, 7));
                SetField(330000171, GetLoopValues(330000020, 330000153, 7));
                SetField(330000172, GetLoopValues(330000021, 330000154, 7));
                SetField(330000173, GetLoopValues(330000022, 330000155, 7));
                SetField(330000174, GetLoopValues(330000023, 330000156, 7));

                // Compares the row-total, this-year and remaining sums. In period P4 only the
                // first existing of 216, 212, 218 is re-summed, otherwise of 137, 202, 209, plus
                // 187 and 188 each when present.
                if (oldV != GetField(330000173) || oldP != GetField(330000172) || oldT != GetField(330000174))
                {
                    if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
                    {
                        if (FormExist(216))
                        {
                            SumLinkedForms(216, 330, false);
                        }
                        else if (FormExist(212))
                        {
                            SumLinkedForms(212, 330, false);
                        }
                        else if (FormExist(218))
                        {
                            SumLinkedForms(218, 330, false);
                        }
                    }
                    else
                    {
                        if (FormExist(137))
                        {
                            SumLinkedForms(137, 330, false);
                        }
                        else if (FormExist(202))
                        {
                            SumLinkedForms(202, 330, false);
                        }
                        else if (FormExist(209))
                        {
                            SumLinkedForms(209, 330, false);
                        }
                    }
                    if (FormExist(187))
                    {
                        SumLinkedForms(187, 330, false);
                    }
                    if (FormExist(188))
                    {
                        SumLinkedForms(188, 330, false);
                    }
                }
            }

            switch (controlNo)
            {
                // A new account year or percentage changes every row's maximum, so the page is
                // recalculated with allowLess false, discarding lowered values.
                case 330000006:
                    CheckRYear(controlNo);
                    UpdatePage(false);
                    WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
                    break;
                case 330000012:
                    UpdatePage(false);
                    break;
                case 330000183:
                    CheckPercent(controlNo, 0);
                    break;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Returns the share of the period to depreciate for the row whose date or year is in
        /// controlNo; an empty account year counts as a calendar year. An 8-digit date inside the
        /// current period gives the span from that date to the period end; anything else gives 1
        /// for a calendar year or the full account-year length otherwise.
        /// </summary>
        public double GetDayFactor(long controlNo)
        {
            string AY = GetXField(330000006);
            bool kalenderår;
            if (AY.Length == 0)
            {
                kalenderår = true;
            }
            else
            {
                kalenderår = IsKalendarYear(AY);
            }
            if (IsDate(controlNo))
            {
                bool Correct = true;
                // With dashes removed the date reads as eight digits: year, then month and day.
                string CDate = GetXField(controlNo).Replace("-", "").Replace("-", "");

                // CYear is a fixed year; corrFromDate moves the acquisition month and day into it,
                // and corrToDate is its last day.
                string CYear = "2017";
                string CorInvYear = CDate.Substring(0, 4);
                string InvDate = CDate.Substring(4, 4);
                string corrFromDate = CYear + InvDate;
                string corrToDate = CYear + "1231";

                // Calendar year: an acquisition year after CYear warns and falls back to the
                // factor 1.
                if (kalenderår && (FormatString.StringToDouble(CorInvYear) > FormatString.StringToDouble(CYear)))
                {
                    QuickMessage.Show("Det angivna datumet gäller för ett kommande kalenderår", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                    Correct = false;
                }
                // Broken account year: the end date is characters 9 to 16 of 330000006, so that
                // field must read start-end in compact form with at least 17 characters. Outside
                // UpdatePage a date after the end warns and falls back to the full length.
                if ((((AY.Length != 0) & Correct) && showNormalWarning) && (!kalenderår && FormatString.StringToDouble(CDate) > FormatString.StringToDouble(GetXField(330000006).Substring(9, 8))))
                {
                    QuickMessage.Show("Det angivna datumet gäller för ett kommande räkenskapsår", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                    Correct = false;
                }
                // During UpdatePage the same case shows one summary warning per run and leaves
                // Correct true; the range check below then fails, so the full length is still
                // used.
                if ((((AY.Length != 0) && !WarningShowed) && !showNormalWarning) && (!kalenderår && FormatString.StringToDouble(CDate) > FormatString.StringToDouble(GetXField(330000006).Substring(9, 8))))
                {
                    QuickMessage.Show("Ett eller flera anskaffningsdatum på blankett 1233 gäller för kommande räkenskapsår", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                    WarningShowed = true;
                }

                if (Correct)
                {
                    // Example: a calendar year with an acquisition on 1 July of CYear gives the
                    // length from 1 July to 31 December.
                    if (kalenderår && CorInvYear == CYear)
                    {
                        return Date.GetExactAccountYearLength(corrFromDate, corrToDate, false);
                    }
                    if (!kalenderår && FormatString.StringToDouble(CDate) >= FormatString.StringToDouble(GetXField(330000006).Substring(0, 8))
                        && FormatString.StringToDouble(CDate) <= FormatString.StringToDouble(GetXField(330000006).Substring(9, 8)))
                    {
                        return Date.GetExactAccountYearLength(CDate, GetXField(330000006).Substring(9, 8), false);
                    }
                }
            }
            // Plain years, earlier acquisitions and rejected dates all get the full-period factor.
            if (kalenderår)
            {
                return 1;
            }
            else
            {
                return Date.GetExactAccountYearLength(GetXField(330000006), false);
            }
        }
        /// <summary>
        /// An entry counts as a date when it has exactly eight characters after removing dashes, so
        /// a four-digit year does not.
        /// </summary>
        public bool IsDate(long controlNo)
        {
            if ((GetXField(controlNo).Replace("-", "").Replace("-", "")).Length == 8)
            {
                return true;
            }
            return false;
        }
        public void SetThisYearsAvskr(long controlNo, double v)
        {
            SetThisYearsAvskr(controlNo, v, false);
        }
        /// <summary>
        /// Writes this year's depreciation for the row whose base is controlNo, with the date at
        /// -1, prior at +1 and the result at +2. N is base × rate × day factor rounded by
        /// RoundAvskr, and M is what prior years left. With allowLess a stored value below min(N,
        /// M) is kept, otherwise min(N, M) is written. Example: base 20000, rate 0.25, factor 0.5,
        /// prior 18000 give N 2500 and M 2000, so 2000 is written unless allowLess keeps a stored
        /// 1500.
        /// </summary>
        public void SetThisYearsAvskr(long controlNo, double v, bool allowLess)
        {
            double M = CTMath.PosValue(GetField(controlNo) - GetField(controlNo + 1));
            double N = CTMath.RoundAvskr(GetField(controlNo) * v * GetDayFactor(controlNo - 1));

            if (allowLess)
            {
                if (GetField(controlNo + 2) < CTMath.MinValue(N, M))
                {
                    SetField(controlNo + 2, GetField(controlNo + 2));
                    return;
                }
            }
            SetField(controlNo +2, CTMath.MinValue(N, M));
        }

        /// <summary>
        /// Fills the row total at controlNo + 3 and the remaining value at + 4 from the base at
        /// controlNo. A negative base skips both caps, so the total is prior plus this year and the
        /// remaining value may be negative. Otherwise the total is capped at the base: base 1000,
        /// prior 700 and this year 500 give a total of 1000 and remaining 0.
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
                SetField(controlNo + 3, CTMath.MinValue(GetField(controlNo), GetField(controlNo + 1) + GetField(controlNo + 2)));
                SetField(controlNo + 4, CTMath.PosValue(GetField(controlNo) - GetField(controlNo + 3)));
            }
        }

        /// <summary>
        /// Recalculates every row and the sums of the page.
        /// </summary>
        /// <param name="allowLess">Keeps a depreciation that is already lower than the calculated one.</param>
        public void UpdatePage(bool allowLess = true)
        {
            // Field walks the row starts 17 to 150; each row's base is Field + 2.
            long Field = 330000017;
            long LastField = 330000151;
            double avskrFactor = GetField(330000012) / 100;
            // Off during the loop so GetDayFactor shows one summary warning instead of per-row
            // ones; both flags are reset afterwards for the next edit or run.
            showNormalWarning = false;
            while (Field < LastField)
            {
                SetThisYearsAvskr(Field + 2, avskrFactor, allowLess);

                SetCalculateRow(Field + 2);
                
                Field += 7;
            }
            showNormalWarning = true;
            WarningShowed = false;
            SetField(330000170, GetLoopValues(330000019, 330000152, 7));
            SetField(330000171, GetLoopValues(330000020, 330000153, 7));
            SetField(330000172, GetLoopValues(330000021, 330000154, 7));
            SetField(330000173, GetLoopValues(330000022, 330000155, 7));
            SetField(330000174, GetLoopValues(330000023, 330000156, 7));

            // Linked forms are re-summed on every call, whether or not the totals changed.
            if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
            {
                if (FormExist(216))
                {
                    SumLinkedForms(216, 330, false);
                }
                else if (FormExist(212))
                {
                    SumLinkedForms(212, 330, false);
                }
                else if (FormExist(218))
                {
                    SumLinkedForms(218, 330, false);
                }
            }
            else
            {
                if (FormExist(137))
                {
                    SumLinkedForms(137, 330, false);
                }
                else if (FormExist(202))
                {
                    SumLinkedForms(202, 330, false);
                }
                else if (FormExist(209))
                {
                    SumLinkedForms(209, 330, false);
                }
            }
            if (FormExist(187))
            {
                SumLinkedForms(187, 330, false);
            }
            if (FormExist(188))
            {
                SumLinkedForms(188, 330, false);
            }
        }

        /// <summary>
        /// Walks form 187's instances until GetNextMultNoInForm yields 0 and stores the first one
        /// linked to this instance.
        /// </summary>
        bool IsConnectedToNE()
        {
            for (long neMultNo = GetFirstMultNoInForm(187); neMultNo != 0; neMultNo = GetNextMultNoInForm(187, neMultNo))
            {
                if (FormModel.IsLinkedTo(FormNo, GetMultNo(), 187, neMultNo))
                {
                    multNoNE = neMultNo;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same walk over form 188, storing the first linked instance in multNoNEA.
        /// </summary>
        bool IsConnectedToNEA()
        {
            long FormNo2 = 188;
            long MultNoNEA2 = GetFirstMultNoInForm(FormNo2);

            bool isConnectedToNEA2 = false;
            while (MultNoNEA2 != 0)
            {
                if (FormModel.IsLinkedTo(FormNo, GetMultNo(), FormNo2, MultNoNEA2))
                {
                    isConnectedToNEA2 = true;
                    multNoNEA = MultNoNEA2;
                    break;
                }
                MultNoNEA2 = GetNextMultNoInForm(FormNo2, MultNoNEA2);
            }

            return isConnectedToNEA2;
        }

        /// <summary>
        /// Fills 330000006 only while the user has not changed it; a 188 link wins over a 187 link
        /// because it is applied second.
        /// </summary>
        void UpdateRakenForInk1()
        {
            if (!IsUserChangedField(330000006))
            {
                bool NE_Linked = IsConnectedToNE();
                bool NEA_Linked = IsConnectedToNEA();

                if (NE_Linked | NEA_Linked)
                {
                    string newYear = string.Empty;
                    if (NE_Linked)
                    {
                        long multNONE = multNoNE;
                        string field1 = GetXField(187000012, multNONE).Replace("-", "");
                        string field2 = GetXField(187000013, multNONE).Replace("-", "");
                        newYear = field1 + "-" + field2;
                    }
                    if (NEA_Linked)
                    {
                        string field1 = GetXField(188000012, multNoNEA).Replace("-", "");
                        string field2 = GetXField(188000013, multNoNEA).Replace("-", "");

                        newYear = field1 + "-" + field2;
                    }

                    // The joining dash makes newYear at least one character long, so length 1
                    // means both source dates were empty and the fixed full-year default applies.
                    if (newYear.Length != 1)
                    {
                        SetField(330000006, newYear);
                    }
                    else
                    {
                        SetField(330000006, "20170101-20171231");
                    }
                }
                else
                {
                    // Without a link the default is replaced by the application's RakenAr when
                    // that is non-empty.
                    SetField(330000006, "20170101-20171231");
                    if (WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Length > 0)
                    {
                        SetField(330000006, WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr);
                    }
                }
            }
        }
    }
}
