/*
 * Worksheet page that copies the X-field text of fields 40 to 43 into fields 2_5 to 2_8 each time
 * it is pre-processed, the same four assignments P_4350_1 makes in its SumAll. Control and
 * right-click handling add nothing beyond the base call and ProcessButtonClicked.
 */
using System;
using CoreCommonTypes;
using System.Data;

namespace Forms
{
    public class P_4350_2 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_4350_2(Int64 pageNo, Int64 multNo): base(pageNo, multNo)
        {

        }
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // The copies come after base.PreProcessForm, so they are the last values written to
            // these four fields during pre-processing.
            this.SetField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_2_5, GetXField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_40));
            this.SetField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_2_6, GetXField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_41));
            this.SetField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_2_7, GetXField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_42));
            this.SetField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_2_8, GetXField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_43));
            return ReturnCode.OK;
        }
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return ReturnCode.OK;
        }
        public override int ProcessControl(Int64 controlNo)
        {
            base.ProcessControl(controlNo);
            return ReturnCode.OK;
        }
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice)
        {
            ProcessButtonClicked(controlNo);
            return ReturnCode.OK;
        }
    }
}
