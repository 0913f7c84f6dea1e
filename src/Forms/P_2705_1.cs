/*
 * Worksheet page with no logic of its own. Load, leave and control events defer to
 * WinSkattFormWorksheet, and a right press is handled as a button click on the same control, with
 * the choice value ignored.
 */
namespace Forms
{
    public class P_2705_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_2705_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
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
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
