/*
 * Fourth page of a P_2707 worksheet. It calls UpdatePage4 on load and after every processed
 * control, with no filter on which control it was.
 */
namespace Forms
{
    public class P_2707_4 : P_2707
    {
        public P_2707_4(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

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

            // Because there is no case filter, any control on this page, even one that no total
            // depends on, leads to a full UpdatePage4.
            UpdatePage4();

            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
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
