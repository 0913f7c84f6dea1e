/*
 * Second page of worksheet 136. On open it sets its barcode and the person number, then
 * recalculates the page through UpdatePage2 from the base class. Each listed field edit reruns
 * UpdatePage2, while 136005003 is only date-checked. The page's year fields are not written here
 * but by P_R2_1 when page 1 opens.
 */
using CommonWinSkattFunctions;
using CorePrintEngine;
using SkatteberakningMain;
using WinSkattMainClass;

namespace Forms
{
    public class P_R2_2 : P_R2
    {
        public P_R2_2(long pageNo, long multNo) : base(pageNo, multNo) {}
        
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(136005799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(136, "2"));
            // The person number comes from the basic info and overwrites this field each time the
            // page opens.
            SetField(136005030, WinSkattMain.Instance.BasInfo.PersonNo);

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
            // Fields 136005028–039 are not listed, so editing them does not trigger UpdatePage2.
            switch (controlNo)
            {
                case 136005003: CheckDate(controlNo); break;
                case 136005010:
                case 136005011:
                case 136005012:
                case 136005013:
                case 136005014:
                case 136005015:
                case 136005016:
                case 136005017:
                case 136005018:
                case 136005019:
                case 136005020:
                case 136005021:
                case 136005022:
                case 136005023:
                case 136005024:
                case 136005025:
                case 136005026:
                case 136005027:
                case 136005040:
                case 136005041:
                case 136005042:
                case 136005043:
                case 136005044:
                case 136005045:
                case 136005046:
                case 136005047:
                case 136005048:
                case 136005049:
                case 136005050:
                case 136005051:
                case 136005052:
                case 136005053: UpdatePage2(); break;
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
