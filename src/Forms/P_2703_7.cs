/*
 * Seventh page of the P_2703 worksheet, with no totals of its own. Every handler calls the base
 * one, and right presses go to ProcessButtonClicked. It inherits SumAll and the UpdatePageN
 * methods but calls none of them.
 */
namespace Forms
{
    public class P_2703_7 : P_2703
    {
        public P_2703_7(long pageNo, long multNo)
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

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // The choice argument is ignored, and a right press is treated as a click on the same
            // control.
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
