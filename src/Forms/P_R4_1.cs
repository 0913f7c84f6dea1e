/*
 * First page of worksheet 141. It fills the header and recalculates after any edit. On open it
 * writes both page barcodes, the person number and the RakenAr parts into year fields on both
 * pages, then runs SumAll. Every control change, whatever its number, calls UpdatePage1 from P_R4.
 */
using System;
using CommonWinSkattFunctions;
using CorePrintEngine;
using SkatteberakningMain;
using WinSkattMainClass;

namespace Forms
{
    public class P_R4_1 : P_R4
    {
        public P_R4_1(long pageNo, long multNo) : base(pageNo, multNo) {}
        
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(141000799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(141, "1"));
            SetField(141005799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(141, "2"));
            SetField(141000020, WinSkattMain.Instance.BasInfo.PersonNo);

            // The year parts go to 141000002 and 141000003 on page 1, and to 141005002 and
            // 141005003 on page 2.
            if (WinSkattMain.Instance.AppData.RakenAr.Length != 0)
            {
                string[] tmpRakenAr = WinSkattMain.Instance.AppData.RakenAr.Split('-');
                SetField(141000002, tmpRakenAr[0]);
                SetField(141000003, tmpRakenAr[1]);
                SetField(141005002, tmpRakenAr[0]);
                SetField(141005003, tmpRakenAr[1]);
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
            // Unlike the pages with case lists, this recalculates after any control.
            UpdatePage1();
            return(0);
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return(0);
        }
    }
}
