/*
 * Drives the first page of a P_1150 depreciation worksheet with twenty-two rows of ten fields. It
 * uses the inherited AllowLess flag, UpdatePage and SetThisYearsAvskr. PreProcessForm settles the
 * period in 525000006 and recalculates the page, deciding whether user-lowered values survive.
 * ProcessControl recalculates the edited row and rebuilds the column totals. When a watched total
 * changed, it also resums the linked summary forms.
 */
namespace Forms
{
    /// <summary>
    /// Row layout by field number modulo 10: 2 is the date or year, and fields 4 and 5 feed the
    /// base in 6. Then come 7 for earlier years' depreciation, 8 for this year's depreciation and 9
    /// for the remainder, which is PosValue of 6 less 7 less 8.
    /// </summary>
    public class P_1150_1 : P_1150
    {
        #region Public Methods

        // Constructor of class P_1150_1.
        public P_1150_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        // Is called before ProcessControl/ProcessForm
        override
        public int PreProcessForm()
        {
            base.PreProcessForm();

            // Period text before it may be rewritten, compared below.
            string xOld = GetXField(525000006);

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
            // A false AllowLess forces one full pass with allowLess false even when the period is
            // unchanged, and only then records whether it changed. E.g. false with an unchanged
            // period recalculates fully now and sets AllowLess true, so the next call keeps
            // lowered values. A true AllowLess is refreshed first, so a changed period
            // recalculates fully at once.
            if (!AllowLess)
            {
                UpdatePage(AllowLess);
                AllowLess = (xOld == GetXField(525000006));
            }
            else
            {
                AllowLess = (xOld == GetXField(525000006));
                UpdatePage(AllowLess);
            }

            if (!IsFarProcess)
            {
                // Kolla hur det ligger med r-rutan
                if (GetMainForm() == 102 && (IsLinked(Forms.NE_1.FormID, 525) || IsLinked(Forms.NEA_1.FormID, 525)))
                {
                    // Inkomstskatteblanketten
                    this.EnableControls(true, 525000889, 525000890);
                }
                else
                {
                    // Annan blankett
                    this.EnableControls(false, 525000889, 525000890);
                }
                // Control 525000010 must be a TextBox. It is shown only when the page is linked to
                // NE_1 or NEA_1.
                System.Windows.Controls.TextBox tb = (System.Windows.Controls.TextBox)GetControlObject(525000010);

                if ((IsLinked(Forms.NE_1.FormID, 525) || IsLinked(Forms.NEA_1.FormID, 525)))
                {
                    // Inkomstskatteblanketten
                    tb.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // Annan blankett
                    tb.Visibility = System.Windows.Visibility.Collapsed;
                }

                CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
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
            // Fields 101 to 319 cover the rows. E.g. field 112 gives 2, the second row's date, so
            // that row's base at controlNo + 4 is recalculated.
            if (fieldNo <= 319 && fieldNo >= 101)
            {
                // Totals captured before recalculation for the change test below.
                double newForetaget = GetField(525000327);   // row 9
                double newAgares = GetField(525000325);      // row 9
                double newSumOfNeared = GetField(525000326); // row 9

                double anskafdinitial = GetField(525000100) / 100;
                
                long fieldNumberInLoop = (fieldNo % 10);
                switch (fieldNumberInLoop)
                {
                    // Anskaffningsdatum eller -år
                    case 0:
                    case 1:
                        break;
                    case 2:
                        if (IsDate(controlNo))
                            CheckDate(controlNo);
                        else
                            CheckYear(controlNo);
                        SetThisYearsAvskr(controlNo + 4, anskafdinitial);
                        SetField(controlNo + 7, CoreCommonTypes.CTMath.PosValue(GetField(controlNo + 4) - GetField(controlNo + 5) - GetField(controlNo + 6)));
                        break;
                    // Edits in 4 and 5 both rebuild the base as PosValue of field 4 less field 5,
                    // e.g. 10000 and 2000 give PosValue(8000). Then this year's depreciation and
                    // the remainder follow.
                    case 5:
                        // Förändringar
                        SetField(controlNo + 1, CoreCommonTypes.CTMath.PosValue(GetField(controlNo -1) - GetField(controlNo)));
                        SetThisYearsAvskr(controlNo + 1, anskafdinitial);
                        SetField(controlNo + 4, CoreCommonTypes.CTMath.PosValue(GetField(controlNo + 1) - GetField(controlNo + 2) - GetField(controlNo + 3)));
                        break;
                    case 4:
                        // Ändrade köpeskillingar
                        SetField(controlNo + 2, CoreCommonTypes.CTMath.PosValue(GetField(controlNo) - GetField(controlNo + 1)));
                        SetThisYearsAvskr(controlNo + 2, anskafdinitial);
                        SetField(controlNo + 5, CoreCommonTypes.CTMath.PosValue(GetField(controlNo + 2) - GetField(controlNo + 3) - GetField(controlNo + 4)));
                        break;
                    case 7:
                        // Tid. års avskr
                        if (GetField(controlNo) > GetField(controlNo -1))
                        {
                            CoreSharedResources.Dialogs.QuickMessage.Show("Tidigare års avskrivningar är större än avskrivningsunderlaget", CoreSharedResources.Dialogs.QuickMessage.Image.Failed);
                        }
                        SetThisYearsAvskr(controlNo - 1, anskafdinitial);
                        SetField(controlNo + 2, CoreCommonTypes.CTMath.PosValue(GetField(controlNo - 1) - GetField(controlNo) - GetField(controlNo + 1)));
                        break;
                    case 8:
                        // Foretagets
                        SetThisYearsAvskr(controlNo - 2, anskafdinitial, true);
                        SetField(controlNo + 1, CoreCommonTypes.CTMath.PosValue(GetField(controlNo - 2) - GetField(controlNo - 1) - GetField(controlNo)));
                        break;
                    case 3:
                    case 6:
                    case 9:
                        break;
                    default:
                        break;

                }
                // Totals for columns 4 to 9 via GetLoopValues, stepping 10. 525000327 adds the
                // column 7 and column 8 totals.
                SetField(525000321, GetLoopValues(525000104, 525000314, 10));
                SetField(525000322, GetLoopValues(525000105, 525000315, 10));
                SetField(525000323, GetLoopValues(525000106, 525000316, 10));
                SetField(525000324, GetLoopValues(525000107, 525000317, 10));
                SetField(525000325, GetLoopValues(525000108, 525000318, 10));
                SetField(525000326, GetLoopValues(525000109, 525000319, 10));
                SetField(525000327, (GetField(525000324) + GetField(525000325)));

                
                
                // Only the three captured totals trigger resumming. P4 takes the first existing
                // form of NE_3, NE_7 and NE_9, other periods the first of N_7, N_PI and NE_SAMF.
                // NE_1 and NEA_1 are resummed too when they exist.
                if (newForetaget != GetField(525000327) || newAgares != GetField(525000325) || newSumOfNeared != GetField(525000326))
                {
                    if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
                    {
                        if (FormExist(Forms.NE_3.FormID))
                            SumLinkedForms(Forms.NE_3.FormID, 525);
                        else if (FormExist(Forms.NE_7.FormID))
                            SumLinkedForms(Forms.NE_7.FormID, 525);
                        else if (FormExist(Forms.NE_9.FormID))
                            SumLinkedForms(Forms.NE_9.FormID, 525);
                    }
                    else
                        if (FormExist(Forms.N_7.FormID))
                            SumLinkedForms(Forms.N_7.FormID, 525);
                        else if (FormExist(Forms.N_PI.FormID))
                            SumLinkedForms(Forms.N_PI.FormID, 525);
                        else if (FormExist(Forms.NE_SAMF.FormID))
                            SumLinkedForms(Forms.NE_SAMF.FormID, 525);

                    if (FormExist(Forms.NE_1.FormID))
                        SumLinkedForms(Forms.NE_1.FormID, 525);
                    if (FormExist(NEA_1.FormID))
                        SumLinkedForms(NEA_1.FormID, 525);
                }
            }

            // Period and percentage edits recalculate all rows with allowLess false; 525000010
            // only goes through CheckPercent.
            switch (controlNo)
            {
                case 525000006:
                    CheckRYear(controlNo);
                    UpdatePage(false);
                    CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
                    break;
                case 525000100:
                    UpdatePage(false);
                    break;
                case 525000010:
                    CheckPercent(controlNo);
                    break;
            }

            return 0;
        }

        

        #endregion Private Methods
    }
}
