/*
 * Worksheet page that mainly validates input. PreProcessForm fills the barcode and copies the two
 * halves of RakenAr, split at '-', into 186000003 and 186000004 when RakenAr is not empty.
 * ProcessControl checks the period fields against 186000004 and records whether they hold user
 * input. It also checks the two person-number fields. No sums are computed.
 */
namespace Forms {
    using System;
    using CoreBotManager;
    using CoreCommonTypes;
    using CoreConversionManager;
    using CoreFormModel;
    using CoreInfo;
    using CoreMain;

    public class P_N7_1 : CommonWinSkattFunctions.WinSkattFormWorksheet {

        public P_N7_1(long pageNo, long multNo) :
                base(pageNo, multNo) {
        }

        public override int PreProcessForm() {
            base.PreProcessForm();
            base.SetField(186000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(186, "1"), null);
            if (WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Length != 0) {
                var startYearMonth = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Split('-');
                base.SetField(186000003, startYearMonth[0], null);
                base.SetField(186000004, startYearMonth[1], null);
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
                case 186000003:
                case 186000004:
                    base.CheckRYear(controlNo, 186000004);
                    // An empty period field is flagged as not user-changed and a filled one as
                    // user-changed.
                    if (EmptyField(controlNo, 0) == true)
                        SetUserChangedField(controlNo, false, null);
                    else
                        SetUserChangedField(controlNo, true, null);
                    break;

                case 186000011:
                case 186000021:
                    this.CheckPersonNumber(controlNo, 0);
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
