/*
 * Second page of worksheet 191. It fills its own header on open and recalculates through
 * UpdatePage2 from P_R3. It copies the RakenAr parts into its own year fields and writes the
 * person number into 191005010. Edits to 191005069 or 191005070 also call UpdatePFond(true) before
 * the page update.
 */
using System;
using CommonWinSkattFunctions;
using CorePrintEngine;
using SkatteberakningMain;
using WinSkattMainClass;
using static CoreCommonTypes.FormatString;

namespace Forms
{
    public class P_R3_2 : P_R3
    {
        public P_R3_2(long pageNo, long multNo) : base(pageNo, multNo) {}
        
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetField(191005799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(191, "2"));
            // The first part of RakenAr goes to 191005004 and the second to 191005005; page 1
            // writes the same fields.
            if (WinSkattMain.Instance.AppData.RakenAr.Length != 0)
            {
                string[] tmpRakenAr = WinSkattMain.Instance.AppData.RakenAr.Split('-');
                SetField(191005004, tmpRakenAr[0]);
                SetField(191005005, tmpRakenAr[1]);
            }
            SetField(191005010, WinSkattMain.Instance.BasInfo.PersonNo);

            UpdatePage2();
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
            // Fields 191005021, 022, 046–052 and 073 are not listed and cause no recalculation.
            switch (controlNo)
            {
                case 191005020:
                case 191005023:
                case 191005024:
                case 191005025:
                case 191005026:
                case 191005027:
                case 191005028:
                case 191005029:
                case 191005030:
                case 191005031:
                case 191005032:
                case 191005033:
                case 191005034:
                case 191005035:
                case 191005036:
                case 191005037:
                case 191005038:
                case 191005039:
                case 191005040:
                case 191005041:
                case 191005042:
                case 191005043:
                case 191005044:
                case 191005045:
                case 191005053:
                case 191005054:
                case 191005055:
                case 191005056:
                case 191005057:
                case 191005058:
                case 191005059:
                case 191005060:
                case 191005061:
                case 191005062:
                case 191005063:
                case 191005064:
                case 191005065:
                case 191005066:
                case 191005067:
                case 191005068:
                case 191005069:
                case 191005070:
                    // UpdatePFond runs first, so UpdatePage2 works on whatever UpdatePFond
                    // changed.
                    if (controlNo == 191005069 || controlNo == 191005070)
                        UpdatePFond(true);
                    UpdatePage2();
                    break;
                case 191005071:
                case 191005072:
                case 191005074:
                case 191005075: UpdatePage2(); break;
                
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
