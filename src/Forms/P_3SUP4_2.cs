/*
 * Fills the header of page 2 of form 215 with its barcode for page "2", the first two parts of
 * RakenAr split on '-', and PersonNo. These are the same fields that page 1 also writes during its
 * preprocess. Control changes and right-clicks only pass through to the base worksheet.
 */
namespace Forms
{
    using System;

    public class P_3SUP4_2 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_3SUP4_2(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            base.SetField(215005799L, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(215L, "2"), null);
            if (WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Length != 0L)
            {
                string[] strArray = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' });
                base.SetField(215005002L, strArray[0L], null);
                base.SetField(215005003L, strArray[1L], null);
            }
            base.SetField(215005020L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo, null);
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
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
