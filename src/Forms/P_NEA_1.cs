/*
 * First page of the NE worksheet. It refreshes page-level state through UpdatePage1 and offers
 * links to related attachments. PreProcessForm sets the barcodes for both pages and fills the
 * fiscal year unless the user has entered it. It creates the links and the right-click menu only
 * when the main form is 102 or 0; otherwise both links are disabled. Left-clicking 188000901 opens
 * BNE. Right-clicking 188000902 opens one of six attachments according to the menu choice, through
 * GoToHyperLink.
 */
namespace Forms {
    using CoreBotManager;
    using CoreCommonTypes;
    using CoreConversionManager;
    using CoreFormModel;
    using CoreInfo;
    using CoreMain;
    using System.Linq;
    
    
    public class P_NEA_1 : P_NEA {
        
        public P_NEA_1(long pageNo, long multNo) : 
                base(pageNo, multNo) {
        }
        
        public override int PreProcessForm() {
            base.PreProcessForm();
            base.SetField(188000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(188, "1"), null);
            // Both page barcodes, "1" and "2", are written from page 1.
            base.SetField(188005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(188, "2"), null);

            this.SetShowZero(true, 188000120);

            // The fiscal year is filled automatically only while neither year field has been
            // edited by the user, so manual entries are not overwritten.
            if (IsUserChangedField(188000012, null) == false && IsUserChangedField(188000013, null) == false)
                SetRYearFromBasUppgOrFullYear(188000012, 188000013, GetMultNo());

            //Bilaga
            UpdatePage1();
            if (GetMainForm(null) == 102 || GetMainForm(null) == 0) {
                EnableControls(true, 188000901, 188000902);

                //Hyperlänk till bilaga i uppställningen
                base.SetHyperlinkText(188000901, "BNE (Bilaga för resultatberäkning)");
                base.SetHyperlinkText(188000902, "Avskrivningsbilagor");

                //Öppnar en popup meny vid högerklick på länktext i uppställningen.
                var popUpMenuItem1 = FormExist(525, 0) ? "Gå till bilaga 1150" : "Skapa ny bilaga 1150";
                var popUpMenuItem2 = FormExist(330, 0) ? "Gå till bilaga 1233" : "Skapa ny bilaga 1233";
                var popUpMenuItem3 = FormExist(515, 0) ? "Gå till bilaga 1110R" : "Skapa ny bilaga 1110R";
                var popUpMenuItem4 = FormExist(510, 0) ? "Gå till bilaga 1110J" : "Skapa ny bilaga 1110J";
                var popUpMenuItem5 = FormExist(505, 0) ? "Gå till bilaga 1212" : "Skapa ny bilaga 1212";
                var popUpMenuItem6 = FormExist(526, 0) ? "Gå till bilaga 1200F" : "Skapa ny bilaga 1200F";

                // The popup menu is attached only to control 188000902.
                base.InitializePopupMenu(0, 0, base.ToArray(new[] { popUpMenuItem1, popUpMenuItem2, popUpMenuItem3, popUpMenuItem4, popUpMenuItem5, popUpMenuItem6 }), true, new long[] { 188000902 });
            }
            else
                EnableControls(false, 188000901, 188000902);
            
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(long controlNo) {
            base.ProcessControl(controlNo);

            switch (controlNo) {
                //Räkenskapsår
                case 188000012:
                case 188000013: {
                    base.CheckRYear(controlNo, 188000013);
                    break;
                }

                case 188000014: {
                    base.CheckDate(controlNo, 0);
                    break;
                }

                case 188000024: {
                    CheckPersonNumber(controlNo, 0);
                    break;
                }

                // Edits to any of these fields call UpdatePage1.
                case 188000015:
                case 188000030:
                case 188000031:
                case 188000032:
                case 188000033:
                case 188000034:
                case 188000040:
                case 188000041:
                case 188000042:
                case 188000043:
                case 188000050:
                case 188000051:
                case 188000052:
                case 188000053:
                case 188000060:
                case 188000061:
                case 188000062:
                case 188000063:
                case 188000069:
                case 188000070:
                case 188000080:
                case 188000090:
                case 188000100:
                case 188000101:
                case 188000102:
                case 188000103:
                case 188000110:
                case 188000111: {
                    UpdatePage1();
                    break;
                }
            }

            return 0;
        }
        
        public override int ProcessLeftButtonClicked(long controlNo) {
            base.ProcessLeftButtonClicked(controlNo);

            //BNE
            if (controlNo == 188000901) {
                string linkedForm = base.GetHyperlinkText(controlNo);

                long getControlNo = 0;
                if (controlNo == 188000901) {
                    // The long display text is replaced with "BNE" before GoToHyperLink is called.
                    // The target opens at control 647000010.
                    linkedForm = "BNE";
                    getControlNo = 647000010;
                }

                GoToHyperLink(linkedForm, getControlNo);
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
            base.ProcessButtonClicked(controlNo);

            //Popup menu item (1) for right mouse button click for 188000902
            if (controlNo == 188000902) {
                string linkedForm = base.GetHyperlinkText(controlNo);

                long getControlNo = 0;
                if (controlNo == 188000902) {
                    // Each choice sets the attachment code and the control in that form to open
                    // at. Any other choice value leaves the link text unchanged and the control at
                    // 0.
                    switch (choice) {
                        case 1:
                            linkedForm = "1150";
                            getControlNo = 525000010;
                            break;
                        case 2:
                            linkedForm = "1233";
                            getControlNo = 330000010;
                            break;
                        case 3:
                            linkedForm = "1110R";
                            getControlNo = 515000010;
                            break;
                        case 4:
                            linkedForm = "1110J";
                            getControlNo = 510000010;
                            break;
                        case 5:
                            linkedForm = "1212";
                            getControlNo = 505000010;
                            break;
                        case 6:
                            linkedForm = "1200F";
                            getControlNo = 526000010;
                            break;
                    }
                }

                GoToHyperLink(linkedForm, getControlNo);
            }
            return 0;
        }
    }
}
