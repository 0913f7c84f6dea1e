/*
 * Worksheet page that seeds field 400000006 from BasInfo.TelephoneNoArb in the shared BasInfo
 * record and checks date-type entries as controls are processed. Every handler runs the base step
 * first and returns ReturnCode.OK whatever the base returned.
 */
using System;
using CoreCommonTypes;
using System.Data;

namespace Forms
{
    public class P_4305_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_4305_1(Int64 pageNo, Int64 multNo): base(pageNo, multNo)
        {

        }
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // The prefill is skipped once IsUserChangedField reports the field as edited, so
            // reopening the form keeps a number the user typed.
            if (!this.IsUserChangedField(400000006))
            {
                this.SetField(400000006, WinSkattMainClass.WinSkattMain.Instance.BasInfo.TelephoneNoArb);
            }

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

            switch (controlNo)
            {
                case 400000001:
                case 400000011:
                case 400000012:
                CheckDate(controlNo, 0);
                break;

                case 400000009:
                CheckMYearShort(controlNo, 0);
                break;
            }
            return ReturnCode.OK;
        }
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice)
        {
            // The choice argument is ignored, so a right-click acts as a button click on the same
            // control.
            ProcessButtonClicked(controlNo);
            return ReturnCode.OK;
        }
    }
}
