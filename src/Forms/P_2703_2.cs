/*
 * Second page of the P_2703 worksheet. It recomputes the page-two totals on load, and again
 * whenever one of their sixteen input fields is processed. Any other control falls through to the
 * default case and triggers no recalculation.
 */
namespace Forms
{
    public class P_2703_2 : P_2703
    {
        public P_2703_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Recomputing on load keeps the totals right even if no input is processed while the
            // page is open.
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
                case 382005014L:
                case 382005016L:
                case 382005024L:
                case 382005026L:
                case 382005034L:
                case 382005036L:
                case 382005044L:
                case 382005046L:
                case 382005104L:
                case 382005106L:
                case 382005114L:
                case 382005116L:
                case 382005124L:
                case 382005126L:
                case 382005134L:
                case 382005136L:
                    // These sixteen labels are exactly the union of the four SumFields lists in
                    // UpdatePage2. A field added to one of those lists must also be added here, or
                    // editing it will not refresh its total.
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
