/*
 * Worksheet page whose only own logic runs in PostProcessForm. While
 * WinSkattMain.Instance.DatumSattAnstand is false, the user is asked a yes/no question, and
 * RegDatumByraAnst is called on Yes. Load, control and right-press handling defer to the base
 * worksheet or to ProcessButtonClicked.
 */
using System;

namespace Forms
{
    public class P_2604_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_2604_1(long pageNo, long multNo)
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

            // Once DatumSattAnstand is true, the question is no longer asked. Any answer other
            // than Yes skips RegDatumByraAnst, so the question comes back the next time the form
            // is left.
            if (WinSkattMainClass.WinSkattMain.Instance.DatumSattAnstand == false)
            {
                if (CoreSharedResources.Dialogs.QuickMessage.Show("Om din anståndsansökan skapades korrekt på Skatteverkets hemsida\nså bör du registrera datumet för din ansökan.\nVill du göra det nu?",
                    "Registrera datum", CoreSharedResources.Dialogs.QuickMessage.Type.YesNo, CoreSharedResources.Dialogs.QuickMessage.Image.Question) == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes)
                {
                    WinSkattMainClass.WinSkattMain.Instance.RegDatumByraAnst();
                }
            }

            return 0;
        }

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {

            // The choice argument is ignored, and a right press is treated as a click on the same
            // control.
            ProcessButtonClicked(controlNo);

            return 0;
        }
    }
}
