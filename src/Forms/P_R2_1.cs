/*
 * First page of worksheet 136. It fills the header on open and reruns SumAll from the base class
 * P_R2 when amount fields change. PreProcessForm writes barcodes for both pages and copies the two
 * parts of RakenAr into the year fields of page 1 and page 2, so page 2's year fields are filled
 * from here. Date field 136000052 is only checked, not summed.
 */
using System;
using CommonWinSkattFunctions;
using CorePrintEngine;
using SkatteberakningMain;
using WinSkattMainClass;

namespace Forms
{
    public class P_R2_1 : P_R2
    {
        public P_R2_1(long pageNo, long multNo) : base(pageNo, multNo) {}
        
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // Both page barcodes are set here; P_R2_2 sets the page-2 barcode again when it opens.
            SetField(136000799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(136, "1"));
            SetField(136005799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(136, "2"));

            // The first '-'-separated part goes to 136000002 and 136005004, and the second part to
            // 136000003 and 136005005.
            if (WinSkattMain.Instance.AppData.RakenAr.Length != 0)
            {
                string[] tmpRakenAr = WinSkattMain.Instance.AppData.RakenAr.Split('-');
                SetField(136000002, tmpRakenAr[0]);
                SetField(136000003, tmpRakenAr[1]);
                SetField(136005004, tmpRakenAr[0]);
                SetField(136005005, tmpRakenAr[1]);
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
            // Only the listed fields trigger SumAll. Gaps such as 136000022–029, and 136000044–059
            // apart from the date check on 052, leave the totals unchanged.
            switch (controlNo)
            {
                case 136000010:
                case 136000011:
                case 136000012:
                case 136000013:
                case 136000014:
                case 136000015:
                case 136000016:
                case 136000017:
                case 136000018:
                case 136000019:
                case 136000020:
                case 136000021:
                case 136000030:
                case 136000031:
                case 136000032:
                case 136000033:
                case 136000034:
                case 136000035:
                case 136000036:
                case 136000037:
                case 136000038:
                case 136000039:
                case 136000040:
                case 136000041:
                case 136000042:
                case 136000043:
                case 136000060:
                case 136000061:
                case 136000070:
                case 136000071:
                case 136000072:
                case 136000073:
                case 136000074:
                case 136000075:
                case 136000080:
                case 136000081:
                case 136000082:
                case 136000083:
                case 136000084:
                case 136000085:
                case 136000086:
                case 136000087:
                case 136000088:
                case 136000090:
                case 136000091:
                case 136000092:
                case 136000093:
                case 136000094:
                case 136000095:
                case 136000096: SumAll(); break;
                case 136000052: CheckDate(controlNo); break;
            }
            return(0);
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return(0);
        }
    }
}
