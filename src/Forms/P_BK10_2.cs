using WinSkattMainClass;
using CoreCommonTypes;

namespace Forms
{
    /// <summary>
    /// Refreshes the summary on page 2 whenever any input that feeds it changes; it computes
    /// nothing itself.
    /// </summary>
    public class P_BK10_2 : P_BK10
    {
        public P_BK10_2(long pageNo, long multNo)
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

            switch (controlNo)
            {
                case 620005001L: // FB Fonster lamnade
                case 620005002L: // FB Fonster narvarande
                case 620005003L: // FB Fonster sokande
                case 620005012L: // FB Klumpsumma
                case 620005013L:
                case 620005018L: // FB Narvarande sambors inkomst
                case 620005021L: // FB Narvarande som har ratt till pension
                case 620005022L: // FB Narvarande som ej till pension
                case 620005023L: // FB Makes/sambos inkomst
                case 620005032L: // FB Klumpsumma
                case 620005033L:
                case 620005038L: // FB Sokandes nuvarande beskattning
                    // Both groups trigger the same refresh; they are split only by section.
                    UpdatePage2();
                    break;
                case 620005061L: // FB Narvarande (med barn)
                case 620005062L:
                case 620005063L:
                case 620005072L: // FB Varav barn med
                case 620005073L:
                case 620005078L: // FB med maka/make utan barn
                    UpdatePage2();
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
