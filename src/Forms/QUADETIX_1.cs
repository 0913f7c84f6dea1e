/*
 * Recalculates the page through the base SumAll whenever a listed input changes or the form is
 * pre-processed. It also checks the year control 595000007 and holds 595000192 at or above 1.25
 * when the application's shared year string meets the conditions tested below.
 */
using System.Windows.Forms;
using System.Windows;

using CoreCommonTypes;
using WinSkattMainClass;
using CoreSharedResources.Dialogs;

namespace Forms
{
    public class QUADETIX_1 : QUADETIX
    {
        public QUADETIX_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
            
        }

        /// <summary>
        /// When 595000007 differs from the application's shared year string, 595000192 is marked as
        /// not changed by the user; this happens before the base pre-processing and SumAll run.
        /// </summary>
        public override int PreProcessForm()
        {
            if (GetXField(595000007L, null) !=
                WinSkattMain.Instance.AppData.RakenAr)
                SetUserChangedField(595000192L, false, null);
            base.PreProcessForm();

            SumAll();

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
                case 595000007L: // R Aret
                    CheckRYear(controlNo);
                    SumAll();
                    break;
                case 595000016L: // R Forvarvsinkomst
                case 595000018L: // R Jamkningsbelopp
                case 595000023L: // R Periodiserat kapitalunderlag
                case 595000025L: // R Positiv kapitalinkomst
                case 595000027L: // R Negativ kapitalinkomst
                case 595000032L: // R Makes inkomst
                case 595000034L: // R Makes jamkningsbelopp
                case 595000042L: // R Inkomst frikort
                case 595000044L: // R Beskattat typbelopp
                case 595000045L: // R Pensionsunderlag
                case 595000053L: // R Inkomst skiktgrans
                case 595000055L: // R Periodiseringsfondsavsattning
                case 595000056L:
                case 595000057L: // R Aterforing periodisfond
                case 595000067L: // R Arbetsgivaravgifter
                case 595000068L:
                case 595000190L: // R Forvarvsinkomst revid
                case 595000191L: // R Jamkningsbelopp revid
                    SumAll();
                    break;
                case 595000192L: // R Periodiseringsfondsatertaxering
                    string concordanceReportsYear = WinSkattMain.Instance.AppData.RakenAr;

                    // Only strings longer than three characters are examined. Characters 11 and 12
                    // form a two-character code that is compared with "16". The text from position
                    // 13 onward is parsed as a number that must exceed 631; in C# the leading zero
                    // in 0631L does not change the value.
                    if (concordanceReportsYear.Length > 3)
                    {
                        string year = concordanceReportsYear;
                        concordanceReportsYear = "" + year[11] + year[12];
                        // All three conditions must hold. The value is then forced to 1.25 before
                        // SumAll uses it, so 1.0 becomes 1.25 while 1.3 is left as it is.
                        if (FormatString.StringToLong(year.Substring(13)) > 0631L &&
                            concordanceReportsYear == "16" &&
                            GetField(controlNo, null) < 1.25)
                        {
                            QuickMessage.Show("Får ej understiga 1,25%.");
                            SetField(controlNo, 1.25, null);
                        }
                    }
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
