using CommonWinSkattFunctions;

namespace Forms
{
    /// <summary>
    /// Page of form 788; it passes events through to the base worksheet.
    /// </summary>
    public class P_UTSKRKAPVINSTFAAB_1 : WinSkattFormWorksheet
    {
        public P_UTSKRKAPVINSTFAAB_1(long pageNo, long multNo) : base(pageNo, multNo)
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
