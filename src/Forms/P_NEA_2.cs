/*
 * Second page of the NE worksheet. It fills its barcode and the person number from BasInfo, and it
 * recalculates through UpdatePage2 when its inputs change. A link back to NE is shown and enabled
 * only when the main form is 102 or 0; otherwise it is disabled. Clicking the link calls
 * GoToHyperLink with the link text and control 187005001.
 */
namespace Forms {
    using CoreBotManager;
    using CoreCommonTypes;
    using CoreConversionManager;
    using CoreFormModel;
    using CoreInfo;
    using CoreMain;
    
    
    public class P_NEA_2 : P_NEA {
        
        public P_NEA_2(long pageNo, long multNo) : 
                base(pageNo, multNo) {
        }
        
        public override int PreProcessForm() {
            base.PreProcessForm();
            base.SetField(188005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(188, "2"), null);
            // The person number always comes from BasInfo and is written again every time the page
            // is prepared.
            base.SetField(188005003, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo, null);
            
            if (GetMainForm(null) == 102 || GetMainForm(null) == 0) {
                EnableControls(true, 188005900);

                //Hyperlänk till bilaga i uppställningen
                base.SetHyperlinkText(188005900, "NE");
            }
            else
                EnableControls(false, 188005900);
            
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(long controlNo) {
            base.ProcessControl(controlNo);
            //CheckPercent
            switch (controlNo) {
                case 188005019: {
                    // The percentage is validated before UpdatePage2 uses it.
                    base.CheckPercent(188005019);
                    UpdatePage2();
                    break;
                }

                // Edits to these fields call UpdatePage2 without any extra check.
                case 188005011:
                case 188005012:
                case 188005013:
                case 188005014:
                case 188005016:
                case 188005020:
                case 188005021:
                case 188005022:
                case 188005023:
                    UpdatePage2();
                    break;
            }
            return 0;
        }
        
        public override int ProcessLeftButtonClicked(long controlNo) {
            base.ProcessLeftButtonClicked(controlNo);

            //NE
            if (controlNo == 188005900) {
                string linkedForm = base.GetHyperlinkText(controlNo);

                long getControlNo = 0;
                if (controlNo == 188005900) {
                    // The link text "NE" set in PreProcessForm is passed as is, and the form opens
                    // at control 187005001.
                    getControlNo = 187005001;
                }

                GoToHyperLink(linkedForm, getControlNo);
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
