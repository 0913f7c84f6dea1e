/*
 * Second page of a P_2707 worksheet. It runs UpdatePage2 on load, and again when one of three
 * specific controls is processed. Every other control is handled by the base worksheet alone.
 */
namespace Forms
{
    public class P_2707_2 : P_2707
    {
        public P_2707_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            UpdatePage2();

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
                case 383005060L:
                case 383005062L:
                case 383005064L:
                    // Only 383005060, 383005062 and 383005064 lead to a recalculation. A new input
                    // on this page needs a label here before its edits refresh anything.
                    UpdatePage2();
                    break;
                default:
                    break;
            }

            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
