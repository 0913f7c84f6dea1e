/*
 * Worksheet page that adds 189000071 and 189000076 into 189000081 and pushes its values to forms
 * 137, 202 and 209. Each of those forms is resummed independently when it exists. The same work is
 * done when either input field changes and when SumAll runs. PreProcessForm fills the barcode and
 * the period fields from RakenAr.
 */
namespace Forms {
    using System;
    using CoreBotManager;
    using CoreCommonTypes;
    using CoreConversionManager;
    using CoreFormModel;
    using CoreInfo;
    using CoreMain;
    
    
    public class P_N8_1 : CommonWinSkattFunctions.WinSkattFormWorksheet {
        
        public P_N8_1(long pageNo, long multNo) : 
                base(pageNo, multNo) {
        }
        
        public override int PreProcessForm() {
            base.PreProcessForm();
            base.SetField(189000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(189, "1"), null);

            if (WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Length != 0) {
                var startYearMonth = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Split('-');
                base.SetField(189000003, startYearMonth[0], null);
                base.SetField(189000004, startYearMonth[1], null);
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
                case 189000003:
                case 189000004:
                    // The period is checked against 189000004. Then the field's user-changed flag
                    // is set according to whether the field is empty.
                    base.CheckRYear(controlNo, 189000004);
                    if (EmptyField(controlNo, 0) == true)
                        SetUserChangedField(controlNo, false, null);
                    else
                        SetUserChangedField(controlNo, true, null);
                    break;
                
                case 189000071:
                case 189000076: {
                    // The total is recomputed before the parent forms are resummed, so they read
                    // the new 189000081.
                    SetField(189000081, GetField(189000071, null) + GetField(189000076, null), null);

                    if (FormExist(137, 0))
                        SumLinkedForms(137, 189, false);
                    if (FormExist(202, 0))
                        SumLinkedForms(202, 189, false);
                    if (FormExist(209, 0))
                        SumLinkedForms(209, 189, false);
                    break;
                }

                // These fields have no local sum, so only the parent forms are resummed.
                case 189000091:
                case 189000111: {
                    if (FormExist(137, 0))
                        SumLinkedForms(137, 189, false);
                    if (FormExist(202, 0))
                        SumLinkedForms(202, 189, false);
                    if (FormExist(209, 0))
                        SumLinkedForms(209, 189, false);
                    break;
                }
            }
            return 0;
        }
        
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        public override void SumAll() {
            // The same steps run as for edits to 189000071 or 189000076.
            SetField(189000081, GetField(189000071, null) + GetField(189000076, null), null);

            if (FormExist(137, 0))
                SumLinkedForms(137, 189, false);
            if (FormExist(202, 0))
                SumLinkedForms(202, 189, false);
            if (FormExist(209, 0))
                SumLinkedForms(209, 189, false);
        }
    }
}
