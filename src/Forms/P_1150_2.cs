/*
 * Drives the second page of the P_1150 worksheet: twenty-six rows of eight fields, with this
 * year's depreciation from the inherited SetThisYearsAvskrPage2. PreProcessForm refreshes the
 * period like the first page and recalculates through UpdatePage2. ProcessControl recalculates the
 * edited row and rebuilds the totals. When a watched total changed, it resums N_7 or N_PI plus
 * NE_1 and NEA_1. No UI step runs here.
 */
namespace Forms
{
    /// <summary>
    /// Row layout by field number modulo 8: 3 is the year and 5 a value. An edit in 5 passes the
    /// next field, the edited field and 0.75 to ConstMultiply. Field 6 is the base for this year's
    /// depreciation, 7 earlier years' depreciation, 0 this year's depreciation, and 1 the
    /// remainder, PosValue of field 5 less 7 less 0.
    /// </summary>
    public class P_1150_2 : P_1150
    {
        #region Public Methods

        // Constructor of class P_1150_2.
        public P_1150_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        // Is called before ProcessControl/ProcessForm
        override
        public int PreProcessForm()
        {
            base.PreProcessForm();

            string xOld = GetXField(525000006);
            bool valFormula;
            if (GetMainForm() == 102) // Ink 1
            {
                UpdateRakenForInk1();
                this.SetReadOnlyOnControl(525000006, false, false);
            }
            else
            {
                SetField(525000006, WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr);
                this.SetReadOnlyOnControl(525000006, true, true);
            }
            // valFormula is true when the period text is unchanged. A changed period recalculates
            // with allowLess false, while an unchanged one uses the stored AllowLess. AllowLess
            // then takes valFormula for the next call.
            valFormula = (xOld == GetXField(525000006));
            if (!valFormula)
            {
                UpdatePage2(valFormula);
            }
            else
            {
                UpdatePage2(AllowLess);
            }
            if (valFormula != AllowLess)
            {
                AllowLess = valFormula;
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
            // Fields 10 to 217 are the rows. E.g. field 13 gives 5, the first row's value, so
            // field 14 is filled and the row recalculated.
            if (fieldNo <= 217 && fieldNo >= 10)
            {
                double newForetaget = GetField(525005223);  // row 9
                double newAgares = GetField(525005224);       // row 9
                double newSumOfNeared = GetField(525005230); // row 9
                
                double anskafdinitial = GetField(525005008) / 100;

                long fieldNumberInLoop = (fieldNo % 8);
                switch (fieldNumberInLoop)
                {
                    // Anskaffningsdatum eller -år
                    case 3:
                        // The year is validated first; the message only warns and leaves the value
                        // in place.
                        CheckYear(controlNo);
                        if (CoreCommonTypes.FormatString.StringToDouble(GetXField(controlNo)) > CoreCommonTypes.FormatString.StringToDouble("1990"))
                            CoreSharedResources.Dialogs.QuickMessage.Show("Året du angav är efter 1990", CoreSharedResources.Dialogs.QuickMessage.Image.Failed);
                        break;
                    case 1:
                        break;
                    case 5:
                        // Förändringar
                        ConstMultiply (controlNo + 1, controlNo, 0.75);
                        SetThisYearsAvskrPage2(controlNo + 1, anskafdinitial);
                        SetField(controlNo + 4, CoreCommonTypes.CTMath.PosValue(GetField(controlNo) - GetField(controlNo + 2) - GetField(controlNo + 3)));
                        break;
                    case 2:
                        break;
                    case 7:
                        // Tid. års avskr
                        if (GetField(controlNo) > GetField(controlNo - 1))
                        {
                            CoreSharedResources.Dialogs.QuickMessage.Show("Tidigare års avskrivningar är större än avskrivningsunderlaget", CoreSharedResources.Dialogs.QuickMessage.Image.Failed);
                        }
                        SetThisYearsAvskrPage2(controlNo - 1, anskafdinitial);
                        SetField(controlNo + 2, CoreCommonTypes.CTMath.PosValue(GetField(controlNo - 2) - GetField(controlNo) - GetField(controlNo + 1)));
                        break;
                    case 0:
                        // Foretagets
                        SetThisYearsAvskrPage2(controlNo - 2, anskafdinitial, true);
                        SetField(controlNo + 1, CoreCommonTypes.CTMath.PosValue(GetField(controlNo - 3) - GetField(controlNo - 1) - GetField(controlNo)));
                        break;
                    case 4:
                    case 6:
                        break;
                    default:
                        break;
                }

                // Totals for columns 5, 6, 7, 0 and 1, stepping 8. 525005230 adds the column 7 and
                // column 0 totals.
                SetField(525005220, GetLoopValues(525005013, 525005213, 8));
                SetField(525005221, GetLoopValues(525005014, 525005214, 8));
                SetField(525005222, GetLoopValues(525005015, 525005215, 8));
                SetField(525005223, GetLoopValues(525005016, 525005216, 8));
                SetField(525005224, GetLoopValues(525005017, 525005217, 8));
                SetField(525005230, (GetField(525005222) + GetField(525005223)));
                if (newForetaget != GetField(525005223) || newAgares != GetField(525005224) || newSumOfNeared != GetField(525005230))
                {
                    // No period branch here: the first existing form of N_7 and N_PI is resummed,
                    // plus NE_1 and NEA_1 when they exist.
                    if (FormExist(Forms.N_7.FormID))
                        SumLinkedForms(Forms.N_7.FormID, 525);
                    else if (FormExist(Forms.N_PI.FormID))
                        SumLinkedForms(Forms.N_PI.FormID, 525);
                    if (FormExist(Forms.NE_1.FormID))
                        SumLinkedForms(Forms.NE_1.FormID, 525);
                    if (FormExist(Forms.NEA_1.FormID))
                        SumLinkedForms(Forms.NEA_1.FormID, 525);
                }
                
            }

            // Only a percentage change recalculates the whole page, with allowLess false.
            switch (controlNo)
            {
                case 525005008:
                    UpdatePage2(false);
                    break;
            }

            return 0;
        }

        

        #endregion Private Methods
    }
}
