/*
 * Fifth page of the P_2703 worksheet. It recomputes the page-five totals on load, and again
 * whenever one of their input fields is processed. Left clicks and other controls only reach the
 * base handlers.
 */
namespace Forms
{
    public class P_2703_5 : P_2703
    {
        public P_2703_5(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Recomputing on load keeps the six totals consistent with the inputs as they stand
            // when the page opens.
            UpdatePage5();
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
                case 382020014L:
                case 382020016L:
                case 382020024L:
                case 382020026L:
                case 382020034L:
                case 382020036L:
                case 382020044L:
                case 382020046L:
                case 382020101L:
                case 382020111L:
                case 382020121L:
                case 382020204L:
                case 382020206L:
                case 382020214L:
                case 382020216L:
                case 382020224L:
                case 382020226L:
                case 382020234L:
                case 382020236L:
                case 382020301L:
                case 382020311L:
                case 382020321L:
                    // These 22 labels are the union of the SumFields lists in UpdatePage5: two
                    // paired blocks of four inputs per series, plus two single series of three.
                    // Any change to those lists must be mirrored here.
                    UpdatePage5();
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
