/*
 * Fills the header of page 1 of worksheet form 215 and keeps two totals on it current.
 * PreProcessForm writes the RakenAr parts and PersonNo both to page 1 fields and to the matching
 * 2150050xx fields of page 2, then runs UpdatePage1. ProcessControl reruns UpdatePage1 after every
 * control change.
 */
namespace Forms
{
    using System;

    public class P_3SUP4_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_3SUP4_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            base.SetField(215000799L, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(215L, "1"), null);
            if (WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Length != 0L)
            {
                string[] strArray = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' });
                base.SetField(215000002L, strArray[0L], null);
                base.SetField(215000003L, strArray[1L], null);
                base.SetField(215005002L, strArray[0L], null);
                base.SetField(215005003L, strArray[1L], null);
            }
            base.SetField(215000020L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo, null);
            base.SetField(215005020L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo, null);
            this.UpdatePage1();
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
            if (controlNo == 215000060L)
            {
                // 215000060 is checked with CheckPercent before the totals are recomputed.
                base.CheckPercent(controlNo, 0L);
            }
            this.UpdatePage1();
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        /// <summary>
        /// 215000077 gets GetLoopValues over 215000070 to 215000076, and 215000087 gets it over
        /// 215000080 to 215000086, each with 1 as the last argument.
        /// </summary>
        private void UpdatePage1()
        {
            base.SetField(215000077L, base.GetLoopValues(215000070L, 215000076L, 1L), null);
            base.SetField(215000087L, base.GetLoopValues(215000080L, 215000086L, 1L), null);
        }
    }
}
