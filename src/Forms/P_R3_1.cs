/*
 * First page of worksheet 191. It fills the header and recalculates totals through SumAll from the
 * base class. On open it writes barcodes for both pages and copies the two parts of RakenAr to the
 * year fields on both pages. Control numbers up to 191000050 go through a switch, and higher ones
 * through a list of single values and a range.
 */
using System;
using CommonWinSkattFunctions;
using CorePrintEngine;
using SkatteberakningMain;
using WinSkattMainClass;
using static CoreCommonTypes.FormatString;

namespace Forms
{
    public class P_R3_1 : P_R3
    {
        public P_R3_1(long pageNo, long multNo) : base(pageNo, multNo) {}
        
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetField(191000799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(191, "1"));
            SetField(191005799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(191, "2"));

            if (WinSkattMain.Instance.AppData.RakenAr.Length != 0)
            {
                string[] tmpRakenAr = WinSkattMain.Instance.AppData.RakenAr.Split('-');
                SetField(191000002, tmpRakenAr[0]);
                SetField(191000003, tmpRakenAr[1]);
                SetField(191005004, tmpRakenAr[0]);
                SetField(191005005, tmpRakenAr[1]);
            }
            SumAll();
            return(0);
        }
        
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return(0);
        }
        
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            // 191000012 is only date-checked. Above 050, the fields 060, 061, 070, 071 and 080–084
            // trigger a sum; for example, 191000082 sums and 191000085 does nothing.
            if (controlNo <= 191000050)
            {
                switch (controlNo)
                {
                        case 191000012: CheckDate(controlNo); break;
                        case 191000020:
                        case 191000021:
                        case 191000022:
                        case 191000023:
                        case 191000024:
                        case 191000025:
                        case 191000030:
                        case 191000031:
                        case 191000032:
                        case 191000033:
                        case 191000034:
                        case 191000050: SumAll(); break;
                }
            }
            else if (controlNo == 191000060 || controlNo == 191000061 || controlNo == 191000070 || controlNo == 191000071 || (controlNo >= 191000080 && controlNo <= 191000084))
                SumAll();
            
            return(0);
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return(0);
        }
    }
}
