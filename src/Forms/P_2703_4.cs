/*
 * Fourth page of the P_2703 worksheet. It recomputes the page-four totals on load, and again
 * whenever one of their input fields is processed. Left clicks and other controls only reach the
 * base handlers.
 */
namespace Forms
{
    public class P_2703_4 : P_2703
    {
        public P_2703_4(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Recomputing on load keeps the six totals consistent with the inputs as they stand
            // when the page opens.
            UpdatePage4();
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
                case 382015013L:
                case 382015015L:
                case 382015023L:
                case 382015025L:
                case 382015033L:
                case 382015035L:
                case 382015043L:
                case 382015045L:
                case 382015053L:
                case 382015055L:
                case 382015103L:
                case 382015105L:
                case 382015113L:
                case 382015115L:
                case 382015123L:
                case 382015125L:
                case 382015133L:
                case 382015135L:
                case 382015203L:
                case 382015205L:
                case 382015213L:
                case 382015215L:
                case 382015223L:
                case 382015225L:
                    // These 24 labels are the union of the six SumFields lists in UpdatePage4:
                    // three blocks of five, four and three inputs in the series ending in 3 and in
                    // 5. Any change to those lists must be mirrored here.
                    UpdatePage4();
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
