/*
 * Defines one worksheet page that forwards form and control events to WinSkattFormWorksheet and
 * returns 0 from each override, discarding whatever the base calls return.
 */
using CommonWinSkattFunctions;

namespace Forms
{
    /// <summary>
    /// This page only passes events through to the base worksheet, like the P_SBCU pages.
    /// </summary>
    public class P_BSU_1 : WinSkattFormWorksheet
    {
        public P_BSU_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        override public int PreProcessForm()
        {
            base.PreProcessForm();

            return 0;
        }

        override public int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        override public int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            return 0;
        }

        /// <summary>
        /// A right-click is handled as a click on the same control, and the choice argument is not
        /// used.
        /// </summary>
        override public int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
