/*
 * Runs a depreciation worksheet of 19 rows, each spanning seven consecutive fields: a row start, a
 * year, a percentage, a base, prior years' depreciation, this year's depreciation and a remaining
 * value. Per-row totals go to 505000160 onward and column totals below the rows. PreProcessForm
 * fills or locks the account year in 505000006 and then has SumAll recalculate every row and
 * re-sum linked forms 187, 188 and 209 or 218. ProcessControl recomputes only the edited row, and
 * re-sums linked forms only when the totals changed. IsConnectedToNE and IsConnectedToNEA store
 * the linked instance numbers that UpdateRakenForInk1 reads.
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

    public class P_1212_1 : WinSkattFormWorksheet
    {
        /// <summary>
        /// Instance of form 188 found by IsConnectedToNEA; meaningful only after that method
        /// returned true.
        /// </summary>
        long multNoNEA;
        /// <summary>
        /// Instance of form 187 found by IsConnectedToNE; meaningful only after that method
        /// returned true.
        /// </summary>
        long multNoNE;

        public P_1212_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // With main form 102 the account year is taken from a linked 187 or 188 instance and
            // stays editable; otherwise it is copied from the application's RakenAr and locked.
            if (GetMainForm() == 102)
            {
                UpdateRakenForInk1();
                SetReadOnlyOnControl(505000006, false);
            }
            else
            {
                SetField(505000006, WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr);
                SetReadOnlyOnControl(505000006, true, true);
            }

            // Recalculates every row before display, which overwrites each row's this-year
            // depreciation with its computed maximum.
            SumAll();


            // Enabling and visibility of controls are changed only when IsFarProcess is false.
            if (!IsFarProcess)
            {
                // Controls 889 and 890 need both main form 102 and a 187 or 188 link, while
                // control 183 below needs only the link.
                if ((GetMainForm() == 102) && (IsLinked(187, 505) == true || IsLinked(188, 505) == true))
                {
                    EnableControls(true, new long[] 
                    {
                        505000889, 505000890
                    });
                }
                else
                {
                    EnableControls(false, new long[] 
                    { 
                        505000889, 505000890
                    });
                }

                // Control 183 is also the percentage that CheckPercent validates in
                // ProcessControl; it is shown only while a 187 or 188 link exists.
                TextBox sucButton = GetControlObject(505000183) as TextBox;

                if (IsLinked(187, 505) == true || IsLinked(188, 505) == true)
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

            // Only fields 10 to 142, the 19 rows, take the row path. Each row starts at a field
            // with remainder 3 (10, 17, ..., 136), so fieldNo % 7 identifies the edited column.
            long fieldNo = MainForm.ControlNoToFieldNo(controlNo);
            if (fieldNo <= 142 && fieldNo >= 10)
            {
                long rowNo;
                // Sums before the edit, compared once the totals are rebuilt to decide whether
                // linked forms need re-summing.
                double oldV = GetField(505000145);
                double oldP = GetField(505000146);
                double oldT = GetField(505000179);

                switch (fieldNo % 7)
                {
                    // Year column: the value is checked and a warning shown for years after 1990,
                    // but nothing is changed or recalculated.
                    case 4:
                        CheckYear(controlNo, 0);
                        if (FormatString.StringToDouble(GetXField(controlNo)) > FormatString.StringToDouble("1990"))
                        {
                            QuickMessage.Show("Bilaga 1212 beräknar avskrivningar före 1 juli 1990.\n"
                                +"Året du angav är efter 1990.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                        }
                        break;
                    // Percentage column: the base sits at controlNo + 1. For field 12, (12 + 2) /
                    // 7 - 2 = 0 selects the first per-row total, 505000160.
                    case 5:
                        SetThisYearsAvskr(controlNo + 1);
                        rowNo = ((fieldNo + 2) / 7) - 2;
                        // Per-row total is prior plus this year's depreciation; the remaining
                        // value is base minus both, floored at zero by PosValue.
                        SetField(505000160 + rowNo, GetField(controlNo + 2) + GetField(controlNo + 3));
                        SetField(controlNo + 4, CTMath.PosValue(GetField(controlNo + 1) - GetField(controlNo + 2) - GetField(controlNo + 3)));

                        break;
                    // Base column: the base is controlNo itself, so every other offset shifts down
                    // by one compared with the percentage case.
                    case 6:
                        SetThisYearsAvskr(controlNo);
                        rowNo = ((fieldNo + 1) / 7) - 2;
                        SetField(505000160 + rowNo, GetField(controlNo + 1) + GetField(controlNo + 2));
                        SetField(controlNo+3, CTMath.PosValue(GetField(controlNo) - GetField(controlNo + 1) - GetField(controlNo + 2)));
                        break;
                    // Prior-years column: the warning does not block the recalculation, and the
                    // remaining value is then floored at zero.
                    case 0:
                        if (GetField(controlNo) > GetField(controlNo - 1))
                        {
                            QuickMessage.Show("Tidigare års avskrivningar är större än avskrivningsunderlaget", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                        }
                        SetThisYearsAvskr(controlNo - 1);
                        rowNo = (fieldNo / 7) - 2;
                        SetField(505000160 + rowNo, GetField(controlNo) + GetField(controlNo + 1));
                        SetField(controlNo+2, CTMath.PosValue(GetField(controlNo-1) - GetField(controlNo) - GetField(controlNo + 1)));
                        break;
                    // This-year column: the entered value L is kept if it does not exceed the
                    // computed maximum M2, otherwise it is clamped, so a user can lower but not
                    // raise it.
                    case 1:
                        double L = GetField(controlNo);
                        // AY stays 1 when the account-year field is empty, otherwise it is that
                        // year's length factor.
                        double AY = 1;
                        if (GetXField(505000006) != "")
                        {
                            AY = Date.GetExactAccountYearLength(GetXField(505000006), false);
                        }
                        double avskr = GetField(controlNo - 3);
                        double avskrFactor = avskr / 100 * AY;
                        double remainingBase = CTMath.PosValue(GetField(controlNo - 2) - GetField(controlNo - 1));

                        // Example: base 10000 at 20 percent with AY 1 gives 2000; with 9000
                        // already depreciated remainingBase is 1000, so M2 is 1000, an entry of
                        // 1500 becomes 1000 and 500 stays.
                        double M2 = CTMath.MinValue(CTMath.RoundAvskr(GetField(controlNo - 2) * avskrFactor), remainingBase);

                        if (L > M2)
                        {
                            SetField(controlNo, M2);
                        }

                        rowNo = ((fieldNo - 1) / 7) - 2;
                        SetField(505000160 + rowNo, GetField(controlNo - 1) + GetField(controlNo));
                        SetField(controlNo+1, CTMath.PosValue(GetField(controlNo - 2) - GetField(controlNo - 1) - GetField(controlNo)));
                        break;
                }

                // Column totals from every seventh field via GetLoopValues: 143 base, 144 prior
                // years, 145 this year, 146 remaining; 179 spans the per-row totals 160 to 178.
                SetField(505000143, GetLoopValues(505000013, 505000139, 7));
                SetField(505000144, GetLoopValues(505000014, 505000140, 7));
                SetField(505000145, GetLoopValues(505000015, 505000141, 7));
                SetField(505000146, GetLoopValues(505000016, 505000142, 7));
                SetField(505000179, GetLoopValues(505000160, 505000178));

                // Compares this year's total, the remaining total and the per-row-total sum; form
                // 218 is re-summed in period P4, otherwise 209, plus 187 and 188 when present.
                if (oldV != GetField(505000145) || oldP != GetField(505000146) || oldT != GetField(505000179))
                {
                    if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
                    {
                        if (FormExist(218))
                        {
                            SumLinkedForms(218, 505, false);
                        }
                    }
                    else
                    {
                        if (FormExist(209))
                        {
                            SumLinkedForms(209, 505, false);
                        }
                    }
                    if (FormExist(187))
                    {
                        SumLinkedForms(187, 505, false);
                    }
                    if (FormExist(188))
                    {
                        SumLinkedForms(188, 505, false);
                    }
                }
            }

            // Runs for every edited control, including row fields already handled above.
            switch (controlNo)
            {
                // A new account year changes every row's length factor, so all rows are
                // recalculated and warnings refreshed.
                case 505000006:
                    CheckRYear(controlNo);
                    SumAll();
                    WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
                    break;

                case 505000183:
                    CheckPercent(controlNo, 0);
                    break;
                default:
                    break;
            }
            return 0;
        }
        /// <summary>
        /// Writes this year's depreciation for the row whose base is controlNo, with the percentage
        /// at controlNo - 1, prior years at controlNo + 1 and the result at controlNo + 2. The
        /// result is base × percent/100 × year length, rounded by RoundAvskr and capped at what
        /// prior years left; any earlier value is overwritten.
        /// </summary>
        public void SetThisYearsAvskr(long controlNo)
        {
            double avskrFactor;
            // An empty account year falls back to the length of a fixed full-year range.
            if (GetXField(505000006).Length > 0)
            {
                avskrFactor = GetField(controlNo - 1) / 100.00 * Date.GetExactAccountYearLength(GetXField(505000006), false);
            }
            else
            {
                avskrFactor = GetField(controlNo - 1) / 100.00 * Date.GetExactAccountYearLength("20170101-20171231", false);
            }

            // A calendar account year drops the length factor, so the full percentage applies.
            if (IsKalendarYear(GetXField(505000006)))
            {
                avskrFactor = GetField(controlNo - 1) / 100.00;
            }
            
            // Example: base 50000 at 20 percent gives 10000, but with 45000 already depreciated
            // the cap of 5000 is written.
            double remainingBase = CTMath.PosValue(GetField(controlNo) - GetField(controlNo + 1));
            double M = CTMath.RoundAvskr(GetField(controlNo) * avskrFactor);

          
            SetField(controlNo + 2, CTMath.MinValue(M, remainingBase));
        }

        /// <summary>
        /// Recalculates all rows and totals; unlike ProcessControl it re-sums linked forms whether
        /// or not anything changed.
        /// </summary>
        public override void SumAll()
        {
            long field1 = 505000010;
            long field2 = 505000137;
            int k = 0;
            // field1 walks the row starts 10 to 136, and k counts rows 0 to 18 for the per-row
            // totals 160 to 178.
            while (field1 < field2)
            {
                SetThisYearsAvskr(field1 + 3);

                SetField(505000160 + k, GetField(field1 + 4) + GetField(field1 + 5));
                SetField(field1 + 6, CTMath.PosValue(GetField(field1 + 3) - GetField(field1 + 4) - GetField(field1 + 5)));

                field1 += 7;
                k++;
            }

            SetField(505000143, GetLoopValues(505000013, 505000139, 7));
            SetField(505000144, GetLoopValues(505000014, 505000140, 7));
            SetField(505000145, GetLoopValues(505000015, 505000141, 7));
            SetField(505000146, GetLoopValues(505000016, 505000142, 7));
            SetField(505000179, GetLoopValues(505000160, 505000178));

            if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
            {
                if (FormExist(218))
                {
                    SumLinkedForms(218, 505, false);
                }
            }
            else
            {
                if (FormExist(209))
                {
                    SumLinkedForms(209, 505, false);
                }
            }
            if (FormExist(187))
            {
                SumLinkedForms(187, 505, false);
            }
            if (FormExist(188))
            {
                SumLinkedForms(188, 505, false);
            }
        }

        /// <summary>
        /// Walks form 187's instances until GetNextMultNoInForm yields 0, stopping at the first one
        /// linked to this instance and storing it in multNoNE.
        /// </summary>
        bool IsConnectedToNE()
        {
            long multNo187 = GetFirstMultNoInForm(187);
            while (multNo187 != 0)
            {
                if (FormModel.IsLinkedTo(FormNo, GetMultNo(), 187, multNo187))
                {
                    multNoNE = multNo187;
                    return true;
                }
                multNo187 = GetNextMultNoInForm(187, multNo187);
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
        /// Fills the account year only while the user has not edited it. A 188 link overrides a 187
        /// link because it is applied second, and dashes are stripped so the value reads start-end
        /// in compact form.
        /// </summary>
        void UpdateRakenForInk1()
        {
            if (!IsUserChangedField(505000006))
            {
                bool NE_Linked = IsConnectedToNE();
                bool NEA_Linked = IsConnectedToNEA();

                // Both checks ran above, so each stored instance number is current for the branch
                // that uses it.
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

                    // newYear always contains the joining dash, so length 1 means both source
                    // dates were empty and the fixed full-year default is used.
                    if (newYear.Length != 1)
                    {
                        SetField(505000006, newYear);
                    }
                    else
                    {
                        SetField(505000006, "20170101-20171231");
                    }
                }
                else
                {
                    // Without a link the default is set first and then replaced by the
                    // application's RakenAr when that is non-empty.
                    SetField(505000006, "20170101-20171231");
                    if (WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Length > 0)
                    {
                        SetField(505000006, WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr);
                    }
                }
            }
        }
    }
}
