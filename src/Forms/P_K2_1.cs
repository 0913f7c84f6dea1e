/*
 * Worksheet form 240 extends P_K2: it stamps barcodes for pages "1" and "2", refreshes page 1 on
 * load, and routes edited controls to date, country-code and checkbox handling or to UpdatePage1
 * and SumAll.
 */
using System.Windows;
using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using WinSkattMainClass;

namespace Forms
{
    public class P_K2_1 : P_K2
    {
        public P_K2_1(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(240000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(240, "1"));
            SetField(240005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(240, "2"));

            SetBeskattningsAr(240000003, false);

            // Read-only is cleared on 240000062 before UpdatePage1 runs.
            SetReadOnlyOnControl(240000062, false);
            UpdatePage1();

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

            // The whole control number is cast to int; every case value is below int.MaxValue, so
            // these cases match unchanged.
            switch ((int)controlNo)
            {
                case 240000005:
                case 240000024:
                case 240000051:
                case 240000052:
                case 240000090:
                    CheckDate(controlNo);
                    break;
                case 240000006:
                case 240000007:
                case 240000034:
                case 240000061:
                case 240000062:
                case 240000065:
                case 240000072:
                case 240000080:
                case 240000081:
                    UpdatePage1();
                    break;
                case 240000053:
                case 240000054:
                    // Passes the changed control along with the pair 240000053 and 240000054 to
                    // ToggleCheckBoxStatusX.
                    ToggleCheckBoxStatusX(controlNo, new long[] { 240000053, 240000054 });
                    break;
                case 240000092:
                    CheckCountryCodeEES(controlNo);
                    break;
                case 240000076:
                    // Only 240000076 triggers SumAll; the other listed controls trigger
                    // UpdatePage1.
                    SumAll();
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // Calls the base ProcessButtonClicked and returns 0, with no right-click handling of
            // its own.
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
