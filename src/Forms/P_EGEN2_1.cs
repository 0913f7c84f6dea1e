/*
 * Worksheet page with no fields of its own to fill or check: each hook runs only the base handling
 * and returns ReturnCode.OK, and a right-click is forwarded to ProcessButtonClicked with its
 * choice ignored.
 */
using System;
using CoreCommonTypes;

namespace Forms
{
    public class P_EGEN2_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_EGEN2_1(Int64 pageNo, Int64 multNo): base(pageNo, multNo)
        {

        }
        public override int PreProcessForm()
        {
            base.PreProcessForm();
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
