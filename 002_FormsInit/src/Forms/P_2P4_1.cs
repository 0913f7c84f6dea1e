using CommonWinSkattFunctions;

namespace Forms
{
    /// <summary>
    /// First page of form 182; it passes events through to the base worksheet.
    /// </summary>
    public class P_2P4_1 : WinSkattFormWorksheet
    {
        public P_2P4_1(long pageNo, long multNo) : base(pageNo, multNo)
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

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
