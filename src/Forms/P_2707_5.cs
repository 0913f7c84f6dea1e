/*
 * Fifth page of a P_2707 worksheet. On load it passes 383020281 to SetReadOnlyOnControls and runs
 * UpdatePage5. ProcessControl picks a partial recalculation by control number: six controls run
 * SetTopValuesPage5, CalculateGemensammaUtgifter and SumPage5 in that order, six others run only
 * the last two, and six more run only UpdatePage5LastPart.
 */
namespace Forms
{
    public class P_2707_5 : P_2707
    {
        public P_2707_5(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetReadOnlyOnControls(true, true, new long[] { 383020281L });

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
                case 383020010L:
                case 383020011L:
                case 383020012L:
                case 383020020L:
                case 383020021L:
                case 383020022L:
                    // These six controls are the only ones that call SetTopValuesPage5, and they
                    // do so before CalculateGemensammaUtgifter and SumPage5.
                    SetTopValuesPage5();
                    CalculateGemensammaUtgifter();
                    SumPage5();
                    break;

                case 383020140L:
                case 383020150L:
                case 383020160L:
                case 383020170L:
                    // These four controls, like 383020180 and 383020190 below, skip
                    // SetTopValuesPage5 and run only the two later steps.
                    CalculateGemensammaUtgifter();
                    SumPage5();
                    break;

                case 383020180L:
                case 383020190L:
                    CalculateGemensammaUtgifter();
                    SumPage5();
                    break;

                case 383020241L:
                case 383020251L:
                case 383020261L:
                    // These controls, and the three in the next case, reach only
                    // UpdatePage5LastPart and leave the earlier page-five results untouched.
                    UpdatePage5LastPart();
                    break;

                case 383020270L:
                case 383020280L:
                case 383020281L:
                    UpdatePage5LastPart();
                    break;

                default:
                    break;
            }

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
