/*
 * Third page of a P_2707 worksheet. On load it passes fifteen controls to SetReadOnlyOnControls,
 * then runs UpdatePage3 and UpdatePage4. When 383010130, 383010140 or 383010141 is processed, it
 * reruns UpdatePage3 followed by UpdateLastPartPage4, rather than the whole of UpdatePage4.
 */
namespace Forms
{
    public class P_2707_3 : P_2707
    {
        public P_2707_3(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetReadOnlyOnControls(true, true, new long[] { 383010020L, 383010030L, 383010040L, 383010050L, 383010060L, 383010070L, 383010080L, 383010090L, 383010100L, 383010110L
                                                             , 383010031L, 383010051L, 383010071L, 383010091L, 383010111L});

            UpdatePage3();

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

            if (controlNo == 383010130L || controlNo == 383010140L || controlNo == 383010141L)
            {
                UpdatePage3();

                // The same order as on load is kept here: this page's update runs first, then the
                // later part of page four.
                UpdateLastPartPage4();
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
