/*
 * Sixth page of the P_2703 worksheet. It recomputes the two page-six totals on load, and again
 * when one of their four inputs is processed. Everything else defers to the base handlers.
 */
namespace Forms
{
    public class P_2703_6 : P_2703
    {
        public P_2703_6(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            UpdatePage6();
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
            switch (controlNo)
            {
                case 382025014L:
                case 382025024L:
                case 382025074L:
                case 382025084L:
                    // The four labels match the two two-field lists in UpdatePage6 and must change
                    // together with them.
                    UpdatePage6();
                    break;

                default:
                    break;
            }

            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            // This only forwards to the base handler and adds no behaviour of its own.
            base.ProcessLeftButtonClicked(controlNo);
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }

    }
}
