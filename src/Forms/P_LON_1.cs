/*
 * Page of P_LON that adds no behavior of its own: each lifecycle override calls the base method
 * and returns 0.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace Forms
{
    public class P_LON_1 : P_LON
    {
        public P_LON_1(long pageNo, long multNo) : base(pageNo, multNo) { }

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

        /// <summary>
        /// A right-click is routed to base.ProcessButtonClicked for the same control. The choice
        /// argument is dropped and 0 is returned.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
