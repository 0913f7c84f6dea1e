/*
 * A P_LON page consisting of overrides that delegate to the worksheet base and report 0. There are
 * no fields, so the class carries no state of its own.
 */
namespace Forms
{
    /// <summary>
    /// ;Blankett 2017;Saldoblanketten skall
    /// </summary>
    public class P_LON_24 : Forms.P_LON
    {
        public P_LON_24(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Runs base preprocessing and always answers 0. The remaining overrides follow the same
        /// shape.
        /// </summary>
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

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
