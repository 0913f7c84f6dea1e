/*
 * Runs a tax worksheet page whose fields are addressed by numeric control IDs. A cost base is
 * reduced to a sum, scaled by the length of the accounting year, and compared with the total of
 * five depreciation rows to give a lowest allowed residual value. PreProcessForm first settles the
 * accounting-year field, taken either from linked forms 187 or 188 or from the application-wide
 * value, and then SumAll recomputes the derived chain. ProcessControl handles one edited control
 * by redoing only the dependent part of that chain, and re-sums forms 187 and 188 when three
 * watched values move. ProcessRow and SetLowestValue are shared by all paths, so every row update
 * also refreshes the row total and the lowest value.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreSharedResources.Dialogs;
using CoreWarningManager;
using System;
using WinSkattMainClass;

namespace Forms
{
    /// <summary>
    /// !1200F_1
    /// </summary>
    public class P_1200F_1 : WinSkattFormWorksheet
    {
        //================================================================
        // Member variables
        //================================================================
        private long multNoNEA;
        /// <summary>
        /// These hold the multiplicity numbers of the linked 187 and 188 instances found by
        /// IsConnectedToNE and IsConnectedToNEA. UpdateRakenForInk1 reads them only after those
        /// calls return true.
        /// </summary>
        private long multNoNE;

        //================================================================
        // Constructors
        //================================================================
        public P_1200F_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        //================================================================
        // Methods
        //================================================================
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // When the main form is 102, the year field stays editable and is filled from linked
            // forms. For any other main form it mirrors the application-wide year and is locked.
            if (this.GetMainForm() == 102)
            { // this.GetMainForm() == 102 (INK 1)

                this.UpdateRakenForInk1();

                // Datum R-året
                this.SetReadOnlyOnControl(526000006, false, false);  // Datum R-året
            }
            else
            {
                SetField(526000006, WinSkattMain.Instance.AppData.RakenAr);

                this.SetReadOnlyOnControl(526000006, true, true);  // Datum R-året
            }

            // SumAll runs after the year is settled because the year length drives the scaling
            // factor and the default percentages.
            SumAll();

            CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);

            this.InitializePopupMenu(526000084);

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

            // These snapshots are taken before the switch. Afterwards they decide whether forms
            // 187 and 188 need re-summing, so edits that leave all three values unchanged trigger
            // no re-summing.
            double storedRestvardeSkattemassigtVaruatLager = GetField(526000104); // #MELLANBERAK
            double storedLagervinstAterfortIStartlagerVarde = GetField(526000114); // #MELLANBERAK
            double storedVarastaffningFSEktillgSumTSG = GetField(526000013);

            switch ((int)controlNo)
            {
                #region case 526000006:
                case 526000006:
                    CheckRYear(controlNo);
                    SumAll();
                    CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
                    break;
                #endregion

                #region case 526000010, 526000011:
                case 526000010:
                case 526000011:
                    // The value in 526000011 is copied into row 1's first field and row 1 is
                    // recalculated. That field is locked while 526000011 is nonzero, so the copy
                    // cannot be overwritten by hand.
                    SetField(526000020, GetField(526000011)); // #IB
                    ProcessRow(526000020); // ®IB
                    if (GetField(526000011) == 0)   //#IB
                    {
                        this.SetReadOnlyOnControl(526000020, false);    //Legal korrigering av avskrivning tidigare räkenskapsår [702]
                    }
                    else
                    {
                        this.SetReadOnlyOnControl(526000020, true, true);   //Legal korrigering av avskrivning tidigare räkenskapsår [702]
                    }

                    // The sum of 526000010 and 526000011 minus 526000012 to 526000014 is floored
                    // at zero by PosValue. For example, 1000 + 500 − 200 − 0 − 0 gives 1300, while
                    // a negative result becomes 0.
                    SetField(526000015, CTMath.PosValue(GetField(526000010) + GetField(526000011) - GetField(526000012) - GetField(526000013) - GetField(526000014))); // #SBFSLVRST
                    string rakenskapsAr = GetXField(526000006);
                    double factorToMultiplyIB = 1.0; // Årslängd bestämmer faktorn. 1 år = 1
                    // The year length is only measured for a value of exactly 17 characters. Any
                    // other value keeps the factor at 1.0, so the sum is scaled by 1 − 0.3 = 0.7.
                    if (rakenskapsAr.Length == 17)
                        factorToMultiplyIB = Date.GetExactAccountYearLength(rakenskapsAr);

                    ConstMultiply(526000016, 526000015, 1.0 - (0.3 * factorToMultiplyIB)); // #RIB
                    SetLowestValue(); // #RSMINMINAV

                    break;
                #endregion

                #region case 526000012, 526000013, 526000014:
                case 526000012:
                case 526000013:
                case 526000014:
                    SetField(526000015, CTMath.PosValue(GetField(526000010) + GetField(526000011) - GetField(526000012) - GetField(526000013) - GetField(526000014))); // #SBFSLVRST
                    rakenskapsAr = GetXField(526000006);
                    factorToMultiplyIB = 1.0; // Årslängd bestämmer faktorn. 1 år = 1
                    if (rakenskapsAr.Length == 17)
                        factorToMultiplyIB = Date.GetExactAccountYearLength(rakenskapsAr);

                    ConstMultiply(526000016, 526000015, 1.0 - (0.3 * factorToMultiplyIB)); // #RIB
                    SetLowestValue(); // #RSMINMINAV

                    // 526000021 is editable only when both 526000012 and 526000014 are zero.
                    // Otherwise it is locked and filled with their sum, and row 1 is recalculated
                    // because 526000021 is the value that row subtracts.
                    if (GetField(526000012) == 0 && GetField(526000014) == 0) // #OMSFFELOPTAV
                    {
                        this.SetReadOnlyOnControl(526000021, false);    //Omständigheterna har fått förnyad värdering vid förvärv [719]
                    }
                    else
                    {
                        this.SetReadOnlyOnControl(526000021, true, true);   //Omständigheterna har fått förnyad värdering vid förvärv [719]
                    }


                    if (GetField(526000012) != 0 || GetField(526000014) != 0)
                        SetField(526000021, GetField(526000012, this.MultNo) + GetField(526000014, this.MultNo), this.MultNo); // #OMSFFELOPTAV
                    ProcessRow(526000020); // #OMSRFUP
                    break;
                #endregion

                #region case 526000017:
                // Toggling 526000017 changes which rule SetLowestValue applies, so only the lowest
                // value is refreshed.
                case 526000017:
                    SetLowestValue(); // #RSMINMINAV
                    break;
                #endregion

                #region case 526000020, 526000021, 526000022, 526000023, 526000024:
                // Any input of row 1 recalculates that row through its first control number. Rows
                // 2 to 5 below follow the same pattern at steps of 10.
                case 526000020:
                case 526000021:
                case 526000022:
                case 526000023:
                case 526000024:
                    ProcessRow(526000020); // #ROW1
                    break;
                #endregion

                #region case 526000030, 526000031, 526000032, 526000034:
                case 526000030:
                case 526000031:
                case 526000032:
                case 526000034:
                    ProcessRow(526000030); // #ROW2					
                    break;
                #endregion

                #region case 526000040, 526000041, 526000042, 526000044:
                case 526000040:
                case 526000041:
                case 526000042:
                case 526000044:
                    ProcessRow(526000040); // #ROW3
                    break;
                #endregion

                #region case 526000050, 526000051, 526000052, 526000054:
                case 526000050:
                case 526000051:
                case 526000052:
                case 526000054:
                    ProcessRow(526000050); // #ROW4
                    break;
                #endregion

                #region case 526000060, 526000061, 526000062, 526000064:
                case 526000060:
                case 526000061:
                case 526000062:
                case 526000064:
                    ProcessRow(526000060); // #ROW5
                    break;
                #endregion

                #region case 526000033:
                // Each following percentage is the previous one minus 20, floored at zero; for
                // example, 60 gives 40, 20 and 0. Rows 2 to 5 are then recalculated with their new
                // percentages.
                case 526000033: // #OFA
                    SetField(526000043, CTMath.PosValue(GetField(526000033) - 20)); // #OFA1
                    SetField(526000053, CTMath.PosValue(GetField(526000043) - 20)); // #OFA2
                    SetField(526000063, CTMath.PosValue(GetField(526000053) - 20)); // #OFA3
                    ProcessRow(526000030);
                    ProcessRow(526000040);
                    ProcessRow(526000050);
                    ProcessRow(526000060); // #OFA1p1, #OFA1p2, #OFA1p3, #OFA2p1, #OFA2p2, #OFA2p3, #OFA3p1, #OFA3p2, #OFA3p3;
                    break;
                #endregion

                #region case 526000043:
                // Editing a later percentage only cascades downward, and earlier rows keep their
                // values.
                case 526000043: // #OFA1
                    SetField(526000053, CTMath.PosValue(GetField(526000043) - 20)); // #OFA2
                    SetField(526000063, CTMath.PosValue(GetField(526000053) - 20)); // #OFA3
                    ProcessRow(526000040);
                    ProcessRow(526000050);
                    ProcessRow(526000060); // #OFA2p1, #OFA2p2, #OFA2p3, #OFA3p1, #OFA3p2, #OFA3p3;
                    break;
                #endregion

                #region case 526000053:
                case 526000053: // #OFA2
                    SetField(526000063, CTMath.PosValue(GetField(526000053) - 20)); // #OFA3
                    ProcessRow(526000050);
                    ProcessRow(526000060); // #OFA3p1, #OFA3p2, #OFA3p3;
                    break;
                #endregion

                #region case 526000063:
                case 526000063: // #OFA3
                    ProcessRow(526000060);// #OFA3p1, #OFA3p2, #OFA3p3;
                    break;
                #endregion

                // A value below the lowest allowed value in 526000083 only raises a warning; it is
                // still accepted. It is then copied into 526000104, and 526000114 becomes
                // 526000094 minus it, floored at zero.
                case 526000084:
                    if (GetField(526000084) < GetField(526000083))
                    {
                        QuickMessage.Show("Angivet skattemässigt restvärde understiger lägsta tillåtna skattemässiga restvärde.",
                                           QuickMessage.Image.Warning);
                    }

                    SetField(526000104, GetField(526000084));
                    SetField(526000114, CTMath.PosValue(GetField(526000094) - GetField(526000104)));
                    break; // #REX2x4
                case 526000094:
                case 526000104:
                    SetField(526000114, CTMath.PosValue(GetField(526000094) - GetField(526000104)));
                    break; // #REX2x4
                case 526000154:
                case 526000164:
                    // This is a plain difference without PosValue, so 526000174 may be negative.
                    SetField(526000174, GetField(526000154) - GetField(526000164)); // #FELA2a
                    break; // #FELA1bx2
            }

            // Uppdatera länkade NE och NEA om värdena har ändrats
            if ((storedRestvardeSkattemassigtVaruatLager != GetField(526000104)) ||
                (storedLagervinstAterfortIStartlagerVarde != GetField(526000114)) ||
                (storedVarastaffningFSEktillgSumTSG != GetField(526000013)))
            {
                // Each of forms 187 and 188 is re-summed only when that form exists.
                if (FormExist(187))
                {
                    this.SumLinkedForms(187, 526, false);
                }
                if (FormExist(188))
                {
                    this.SumLinkedForms(188, 526, false);
                }
            }

            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);

            switch ((int)controlNo)
            {
                // The menu built in ProcessDynamicContextPopUpMenuItems has a single item, so
                // choice is not inspected. Selecting it copies the lowest allowed value into
                // 526000084, then derives 526000104 and 526000114 just as a manual entry would.
                case 526000084:
                    SetField(526000084, GetField(526000083));
                    SetField(526000104, GetField(526000084));
                    SetField(526000114, CTMath.PosValue(GetField(526000094) - GetField(526000104)));
                    break; // #REX2x4
            }

            return 0;
        }

        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            // Returns null for every control except 526000084. That control's single item shows
            // the current lowest allowed value with thousand separators.
            string[] menyData = null;

            switch ((int)controlNo)
            {
                case 526000084:
                    menyData = new string[] 
                    {
                        "Hämta lägsta tillåtna värde (" + FormatString.ThousandSeparator(GetField(526000083).ToString()) + ")" // #RSMINMINAV // #REx1x2
                    };
                    break;
            }

            return menyData;
        }

        /// <summary>
        /// Process a row
        /// </summary>
        /// <param name="controlNo1">controlNo for IB</param>
        public void ProcessRow(long controlNo1)
        {
            // The row layout from controlNo1 is: +0 first value, +1 deduction, +2 their difference
            // floored at zero, +3 percentage, and +4 the difference times percentage/100. For
            // example, 1000, 200 and 80 give 800 and 640.
            SetField(controlNo1 + 2, CTMath.PosValue(GetField(controlNo1) - GetField(controlNo1 + 1))); // IB - IBA
            ConstMultiply(controlNo1 + 4, controlNo1 + 2, GetField(controlNo1 + 3) / 100); // IB - IBA * Avskrivningsprocent    
            // Set sum of AnsamTG
            SetField(526000074, this.GetLoopValues(526000024, 526000064, 10L)); // #SIAalla
            SetLowestValue(); // #RSMINMINAV
        }

        /// <summary>
        /// Writes 526000083 by one of two rules. With 526000017 set, it takes the scaled sum
        /// 526000016 alone and shows an explicit zero only if that is 0 while 526000010 is not.
        /// Otherwise it takes the smaller of 526000016 and the row total 526000074 when both are
        /// non-negative (910 and 640 give 640). It keeps 0 if either is negative, and it forces a
        /// shown 0 if either is zero.
        /// </summary>
        public void SetLowestValue()
        {
            double storedLowestValue = 0;
            double calculatedLowestValue = GetField(526000016);
            double sumCollectedAmounts = GetField(526000074);

            if (IsXSet(526000017))
            {
                storedLowestValue = calculatedLowestValue;
                if ((calculatedLowestValue == 0) && (GetField(526000010) != 0))
                {
                    storedLowestValue = 0;
                    SetShowZero(true, 526000083);
                }
            }
            else
            {
                if (calculatedLowestValue >= 0 && sumCollectedAmounts >= 0)
                    storedLowestValue = CTMath.MinValue(calculatedLowestValue, sumCollectedAmounts);

                if ((calculatedLowestValue == 0) || (sumCollectedAmounts == 0))
                {
                    storedLowestValue = 0;
                    SetShowZero(true, 526000083);
                }
            }

            SetField(526000083, storedLowestValue);
        }

        public override void SumAll()
        {
            // Length of the financial year in exact days

            string rakenskapsAr = GetXField(526000006);
            // Unlike ProcessControl, this measures the year length without checking the value's
            // length. An empty year field then falls back to a factor of 1.
            double factorToMultiply = Date.GetExactAccountYearLength(rakenskapsAr);

            // Din-721 / Use fiscal year 1 on non existent fiscal year
            if (!IsKalendarYear(GetXField(526000006)) && GetXField(526000006).Length == 0)
                factorToMultiply = 1;

            SetField(526000015, CTMath.PosValue(GetField(526000010) + GetField(526000011) - GetField(526000012) - GetField(526000013) - GetField(526000014))); // #SBFSLVRST
            ConstMultiply(526000016, 526000015, 1.0 - (0.3* factorToMultiply)); // #RIB
            // Avskrivningsprocent
            SetField(526000023, 100.0 - (20 * factorToMultiply)); // #TARAM

            // With factor 1 the percentages become 80, 60, 40, 20 and 0. These assignments replace
            // any percentage typed into those fields.
            SetField(526000033, CTMath.PosValue(GetField(526000023) - 20)); // #OFA

            SetField(526000043, CTMath.PosValue(GetField(526000033) - 20)); // #OFA1

            SetField(526000053, CTMath.PosValue(GetField(526000043) - 20)); // #OFA2

            SetField(526000063, CTMath.PosValue(GetField(526000053) - 20)); // #OFA3

            ConstMultiply(526000016, 526000015, 1.0 - (0.3 * factorToMultiply)); // #RIB

            // Rows are recalculated in order, and each call also refreshes the row total and the
            // lowest value. After row 5, both reflect all five rows.
            ProcessRow(526000020); // #ROW1
            ProcessRow(526000030); // #ROW2
            ProcessRow(526000040); // #ROW3
            ProcessRow(526000050); // #ROW4
            ProcessRow(526000060); // #ROW5
        }
        private bool IsConnectedToNE()
        {
            // Walks the instances of form 187 and stops at the first one linked to this page's
            // instance, recording its multiplicity in multNoNE. IsConnectedToNEA does the same for
            // form 188 with a while loop.
            for (long neMultNo = GetFirstMultNoInForm(187); neMultNo != 0; neMultNo = GetNextMultNoInForm(187, neMultNo))
            {
                if (FormModel.IsLinkedTo(this.FormNo, GetMultNo(), 187, neMultNo))
                {
                    multNoNE = neMultNo;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if INK1 is linked to NEA
        /// </summary>
        /// <returns>true if linked</returns>
        private bool IsConnectedToNEA()
        {
            bool neaIsLinked = false;
            long formNoNEA = 188;
            long mNoNEA = GetFirstMultNoInForm(formNoNEA);
            while (mNoNEA != 0)
            {
                if (FormModel.IsLinkedTo(this.FormNo, GetMultNo(), formNoNEA, mNoNEA))
                {
                    neaIsLinked = true;
                    multNoNEA = mNoNEA;
                    break;
                }

                mNoNEA = GetNextMultNoInForm(formNoNEA, mNoNEA);
            }

            return neaIsLinked;
        }

        private void UpdateRakenForInk1()
        {
            // Behovs uppdateras endast om rakenskapsåret inte redan är manuellt ändrat på blanketten
            if (!IsUserChangedField(526000006)) // #RAKAR
            {
                // Both links are checked. When both exist, the 188 dates are assigned last and
                // win.
                bool formNeIsLinked = IsConnectedToNE();
                bool formNeaIsLinked = IsConnectedToNEA();

                if (formNeIsLinked || formNeaIsLinked)
                {
                    string firstPart = string.Empty;

                    if (formNeIsLinked)
                    {
                        long mNoNe = multNoNE;
                        // Dashes are stripped from each date, and the two are joined by one dash.
                        string RAR1F = GetXField(187000012, mNoNe).Replace("-", "");
                        string RAR1T = GetXField(187000013, mNoNe).Replace("-", "");
                        firstPart = RAR1F + "-" + RAR1T;
                    }

                    if (formNeaIsLinked)
                    {
                        string RAR2F = GetXField(188000012, multNoNEA).Replace("-", "");
                        string RAR2T = GetXField(188000013, multNoNEA).Replace("-", "");
                        firstPart = RAR2F + "-" + RAR2T;
                    }

                    // The result is a lone dash of length 1 only when both source dates are empty,
                    // and then a fixed default year is written instead.
                    if (firstPart.Length != 1)
                    {
                        SetField(526000006, firstPart);
                    }
                    else
                    {
                        SetField(526000006, "20170101-20171231");
                    }
                }
                else
                {


                    SetField(526000006, "20170101-20171231");

                    // Without linked forms, the application-wide year replaces the default
                    // whenever it is non-empty.
                    if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
                    {
                        SetField(526000006, WinSkattMain.Instance.AppData.RakenAr);
                    }
                }
            }
        }
    }
}
