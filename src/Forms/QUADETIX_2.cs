using WinSkattMainClass;
using CoreCommonTypes;

namespace Forms
{
    /// <summary>
    /// Recalculates page 2 whenever one of its listed inputs changes; dates and values are set on
    /// entry.
    /// </summary>
    public class QUADETIX_2 : QUADETIX
    {
        public QUADETIX_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        {

        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // Dates are set before the page values so that the values can depend on them.
            SetDates();
            SetPage2Values();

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
                case 595005001L: // R Kalenderar underskott
                case 595005002L: // R Kalenderar overskott
                case 595005003L:
                case 595005005L: // R Avsattning till periodiserings
                case 595005006L:
                case 595005009L:
                case 595005010L: // R Egen vingst arbetsutrustning
                case 595005020L: // R Jamkningsbelopp
                case 595005021L:
                case 595005026L: // R Ackumulerad sarskild loneskatt
                case 595005030L:
                case 595005031L:
                case 595005034L:
                case 595005035L:
                case 595005040L:
                case 595005041L:
                case 595005042L:
                case 595005044L:
                case 595005045L: // R Anm nr 4 RVV
                case 595005046L: // R Anm nr 4 Arbetets omfattning
                case 595005070L: // R Anm nr 5 RVV
                case 595005071L:
                case 595005072L:
                case 595005080L: // R Anm nr 5 Arbetets omfattning
                case 595005081L:
                case 595005090L: // R Anm nr 5 Kommentar
                case 595005091L:
                case 595005092L:
                    SumAll();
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
