/*
 * Worksheet page for the N4 attachment: it checks identity and period input, keeps an average
 * field current, and resums its parent forms. Fields 250000034, 250000112 and 250000152 are the
 * values that form 197 collects from this form, so edits to them also trigger SumFatherForm.
 * PreProcessForm fills the barcode and the period fields.
 */
namespace Forms {
    using System;
    using CoreBotManager;
    using CoreCommonTypes;
    using CoreConversionManager;
    using CoreFormModel;
    using CoreInfo;
    using CoreMain;
    
    
    public class P_N4_1 : CommonWinSkattFunctions.WinSkattFormWorksheet {
        
        public P_N4_1(long pageNo, long multNo) : 
                base(pageNo, multNo) {
        }
        
        public override int PreProcessForm() {
            base.PreProcessForm();
            base.SetField(250000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(250, "1"), null);

            // RakenAr is split at '-' into the two period fields 250000008 and 250000009. The step
            // is skipped when RakenAr is empty.
            if (WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Length != 0) {
                var periodData = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Split('-');
                base.SetField(250000008, periodData[0], null);
                base.SetField(250000009, periodData[1], null);
            }

            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(long controlNo) {
            base.ProcessControl(controlNo);
            switch (controlNo) {
                case 250000003:
                case 250000032:
                case 250000062:
                    CheckPersonNumber(controlNo, 0);
                    break;

                case 250000008:
                case 250000009:
                    base.CheckRYear(controlNo, 250000009);
                    // After the period check, an empty period field is marked as not user-changed
                    // and a filled one as user-changed.
                    if (EmptyField(controlNo, 0) == true)
                        SetUserChangedField(controlNo, false, null);
                    else
                        SetUserChangedField(controlNo, true, null);
                    break;

                case 250000004:
                case 250000005:
                case 250000030:
                case 250000031:
                case 250000035:
                case 250000110:
                case 250000111:
                case 250000113:
                    SumAll();
                    break;
                
                // These fields feed the average and are also read by the parent forms, so both
                // updates run.
                case 250000033:
                case 250000034:
                case 250000112:
                {
                    SumAll();
                    SumFatherForm();
                    break;
                }

                // Field 250000152 is not used in the average, so only the parent forms are
                // resummed.
                case 250000152:
                    SumFatherForm();
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        public override void SumAll() {
            //Beräkna genomsnittsvärde
            if (IsAnythingInField(250000034) == true) {
                SetField(250000035, DivideraMedAntal(250000034, 250000030), null);
            } else {
                SetField(250000035, DivideraMedAntal(250000033, 250000030), null);
            }
        }

        private void SumFatherForm() {
            // Only the first existing form among 137, 203 and 196 is resummed. Form 197 is checked
            // on its own and is resummed as well when it exists.
            if (FormExist(137, 0))
                SumLinkedForms(137, 250, false);
            else if (FormExist(203, 0))
                SumLinkedForms(203, 250, false);
            else if (FormExist(196, 0))
                SumLinkedForms(196, 250, false);

            if (FormExist(197, 0))
                SumLinkedForms(197, 250, false);
        }
    }
}
