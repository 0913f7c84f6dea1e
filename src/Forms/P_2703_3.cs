/*
 * Third page of the P_2703 worksheet. It recomputes the page-three totals on load, and again when
 * any of their input fields is processed. Other controls only reach the base handler.
 */
namespace Forms
{
    public class P_2703_3 : P_2703
    {
        public P_2703_3(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Recomputing on load keeps the four totals consistent with the inputs as they stand
            // when the page opens.
            UpdatePage3();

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
                case 382010014L:
                case 382010016L:
                case 382010024L:
                case 382010026L:
                case 382010034L:
                case 382010036L:
                case 382010044L:
                case 382010046L:
                case 382010054L:
                case 382010056L:
                case 382010064L:
                case 382010066L:
                case 382010074L:
                case 382010076L:
                case 382010084L:
                case 382010086L:
                case 382010204L:
                case 382010206L:
                case 382010214L:
                case 382010216L:
                case 382010224L:
                case 382010226L:
                case 382010234L:
                case 382010236L:
                case 382010244L:
                case 382010246L:
                    // These 26 labels cover both series of both blocks in UpdatePage3, eight and
                    // five inputs per series. An input added to one of those lists needs a
                    // matching label here, or edits to it leave the total stale.
                    UpdatePage3();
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
