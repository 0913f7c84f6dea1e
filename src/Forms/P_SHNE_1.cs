/*
 * Worksheet page that adds no logic: its form and control overrides run only the base worksheet
 * handling and return 0. A right mouse button press forwards the control number to the base
 * button-click handling, and the choice argument is not used.
 */
using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using SkatteberakningMain;

namespace Forms
{
    public class P_SHNE_1 : WinSkattFormWorksheet
    {
        public P_SHNE_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {

        }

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
