/*
 * Drives a second page of P_K4DIALOG with sixteen rows of seven controls, split into two blocks of
 * eight rows starting at 226005169 and 226005278. On opening, PreProcessForm writes the person
 * number from BasInfo into 226005010, then loads values with GetValuesFromBARtoPage2 and refreshes
 * with UpdatePage2. Each edit first goes to the base class, then may copy a value down from the
 * row above, validate a row's date, and recompute the row's average and two result columns. Every
 * edit ends with UpdatePage1, and a right click only reaches the base button handler.
 */
using CoreFormModel;
using CoreMain;
using System.Data;
using Forms;
using CoreCommonTypes;
using CoreInfo;

namespace Forms
{
    public class P_K4DIALOG_2 : P_K4DIALOG
    {
        public P_K4DIALOG_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Processing before the form is loaded.
        /// Make sure that this function does NOT EVER get called in PostProcessForm-mode (that would cause endless loops). 
        /// Useful at least:
        /// SkipTextChanges()
        /// AllowTextChanges(bool allowFields)
        /// AllowChoiceChanges(bool allowFields)
        /// See CoreFormMode.FormMode.TraverseMode.
        /// </summary>
        /// <returns></returns>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // The person number is written first, so it is already in place when
            // GetValuesFromBARtoPage2 and UpdatePage2 run, and it is rewritten from BasInfo each
            // time the form opens.
            base.SetField(226005010L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);
            GetValuesFromBARtoPage2();
            UpdatePage2();
            
            return 0;
        }

        /// <summary>
        /// Processing after the form is loaded.
        /// Make sure that this function does NOT EVER get called in PostProcessForm-mode (that would cause endless loops). 
        /// Useful at least:
        /// SkipTextChanges()
        /// AllowTextChanges(bool allowFields)
        /// AllowChoiceChanges(bool allowFields)
        /// See CoreFormMode.FormMode.TraverseMode.
        /// </summary>
        /// <returns></returns>
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        /// <summary>
        /// This method is called whenever an editable control's value has been changed. 
        /// Remember to call this method from subclasses that override it.
        /// </summary>
        /// <param name="controlNo"></param>
        /// <returns></returns>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            // These are the second control of rows two to eight in the first block. A double quote
            // or plus sign is replaced by the text seven controls back, which is the same column
            // one row up: e.g. 226005184 takes the text of 226005177.
            if (controlNo == 226005177L || controlNo == 226005184L || controlNo == 226005191L || controlNo == 226005198L
                || controlNo == 226005205L || controlNo == 226005212L || controlNo == 226005219L)
            {
                if (controlNo > 226005170L && (GetXField(controlNo) == "\"" || GetXField(controlNo) == "+"))
                {
                    SetField(controlNo, GetXField(controlNo - 7));
                }                
            }
            else if (controlNo == 226005286L || controlNo == 226005293L || controlNo == 226005300L || controlNo == 226005307L
                || controlNo == 226005314L || controlNo == 226005321L || controlNo == 226005328L)
            {
                // The same copy-down applies to rows two to eight of the second block. The first
                // row of each block (226005170, 226005279) is not listed, so nothing is copied
                // into it.
                if (controlNo > 226005279L && (GetXField(controlNo) == "\"" || GetXField(controlNo) == "+"))
                {
                    SetField(controlNo, GetXField(controlNo - 7));
                }
            }

            else if (controlNo == 226005171 || controlNo == 226005178 || controlNo == 226005185 || controlNo == 226005192
                || controlNo == 226005199 || controlNo == 226005206 || controlNo == 226005213 || controlNo == 226005220
                || controlNo == 226005280 || controlNo == 226005287 || controlNo == 226005294 || controlNo == 226005301
                || controlNo == 226005308 || controlNo == 226005315 || controlNo == 226005322 || controlNo == 226005329)
            {
                // The third control of every row in both blocks is date-checked here, and the
                // switch below also recomputes that row's average.
                CheckDate(controlNo);    
            }

            // Offsets are taken from 226005169. Row r of the first block covers 7r..7r+6 (r =
            // 0..7), and row r of the second block starts at 109 + 7r, because 226005278 −
            // 226005169 = 109. Offsets 56–108 and anything outside match no case. Example:
            // 226005300 is offset 131, row 3 of the second block, column 1, so GetAverageValue
            // runs on 226005299–226005302 and the totals end at 226005305.
            switch (controlNo - 226005169L)
            {
                case 0L:
                case 1L:
                case 2L:
                case 3L:
                    // Here GetAverageValue takes the row's first four controls in order plus a
                    // final 0, and the row totals are recomputed right after it.
                    GetAverageValue(226005169L, 226005170L, 226005171L, 226005172L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005175);
                    break;
                case 4L:
                case 5L:
                case 6L:
                    ProcessOneRowPage2IngenSchablon(226005175);
                    break;
                case 7L:
                case 8L:
                case 9L:
                case 10L:
                    GetAverageValue(226005176L, 226005177L, 226005178L, 226005179L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005182L);
                    break;
                case 11L:
                case 12L:
                case 13L:
                    ProcessOneRowPage2IngenSchablon(226005182L);
                    break;
                case 14L:
                case 15L:
                case 16L:
                case 17L:
                    GetAverageValue(226005183L, 226005184L, 226005185L, 226005186L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005189L);
                    break;
                case 18L:
                case 19L:
                case 20L:
                    ProcessOneRowPage2IngenSchablon(226005189L);
                    break;
                case 21L:
                case 22L:
                case 23L:
                case 24L:
                    GetAverageValue(226005190L, 226005191L, 226005192L, 226005193L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005196L);
                    break;
                case 25L:
                case 26L:
                case 27L:
                    ProcessOneRowPage2IngenSchablon(226005196L);
                    break;
                case 28L:
                case 29L:
                case 30L:
                case 31L:
                    GetAverageValue(226005197L, 226005198L, 226005199L, 226005200L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005203L);
                    break;
                case 32L:
                case 33L:
                case 34L:
                    ProcessOneRowPage2IngenSchablon(226005203L);
                    break;
                case 35L:
                case 36L:
                case 37L:
                case 38L:
                    GetAverageValue(226005204L, 226005205L, 226005206L, 226005207L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005210L);
                    break;
                case 39L:
                case 40L:
                case 41L:
                    ProcessOneRowPage2IngenSchablon(226005210L);
                    break;
                case 42L:
                case 43L:
                case 44L:
                case 45L:
                    GetAverageValue(226005211L, 226005212L, 226005213L, 226005214L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005217L);
                    break;
                case 46L:
                case 47L:
                case 48L:
                    ProcessOneRowPage2IngenSchablon(226005217L);
                    break;
                case 49L:
                case 50L:
                case 51L:
                case 52L:
                    GetAverageValue(226005218L, 226005219L, 226005220L, 226005221L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005224L);
                    break;
                case 53L:
                case 54L:
                case 55L:
                    ProcessOneRowPage2IngenSchablon(226005224L);
                    break;
            
                // Nya
                case 109L:
                case 110L:
                case 111L:
                case 112L:
                    GetAverageValue(226005278L, 226005279L, 226005280L, 226005281L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005284L);
                    break;
                case 113L:
                case 114L:
                case 115L:
                    ProcessOneRowPage2IngenSchablon(226005284L);
                    break;
                case 116L:
                case 117L:
                case 118L:
                case 119L:
                    GetAverageValue(226005285L, 226005286L, 226005287L, 226005288L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005291L);
                    break;
                case 120L:
                case 121L:
                case 122L:
                    ProcessOneRowPage2IngenSchablon(226005291L);
                    break;
                case 123L:
                case 124L:
                case 125L:
                case 126L:
                    GetAverageValue(226005292L, 226005293L, 226005294L, 226005295L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005298L);
                    break;
                case 127L:
                case 128L:
                case 129L:
                    ProcessOneRowPage2IngenSchablon(226005298L);
                    break;
                case 130L:
                case 131L:
                case 132L:
                case 133L:
                    GetAverageValue(226005299L, 226005300L, 226005301L, 226005302L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005305L);
                    break;
                case 134L:
                case 135L:
                case 136L:
                    ProcessOneRowPage2IngenSchablon(226005305L);
                    break;
                case 137L:
                case 138L:
                case 139L:
                case 140L:
                    GetAverageValue(226005306L, 226005307L, 226005308L, 226005309L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005312L);
                    break;
                case 141L:
                case 142L:
                case 143L:
                    ProcessOneRowPage2IngenSchablon(226005312L);
                    break;
                case 144L:
                case 145L:
                case 146L:
                case 147L:
                    GetAverageValue(226005313L, 226005314L, 226005315L, 226005316L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005319L);
                    break;
                case 148L:
                case 149L:
                case 150L:
                    ProcessOneRowPage2IngenSchablon(226005319L);
                    break;
                case 151L:
                case 152L:
                case 153L:
                case 154L:
                    GetAverageValue(226005320L, 226005321L, 226005322L, 226005323L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005326L);
                    break;
                case 155L:
                case 156L:
                case 157L:
                    ProcessOneRowPage2IngenSchablon(226005326L);
                    break;
                case 158L:
                case 159L:
                case 160L:
                case 161L:
                    GetAverageValue(226005327L, 226005328L, 226005329L, 226005330L, 0L);
                    ProcessOneRowPage2IngenSchablon(226005333L);
                    break;
                case 162L:
                case 163L:
                case 164L:
                    ProcessOneRowPage2IngenSchablon(226005333L);
                    break;
            }
            // UpdatePage1 runs after every edit on this page, whether or not a case above handled
            // it.
            UpdatePage1();
            return 0;
        }

        /// <summary>
        /// Hantering av högerklick för editerbara och icke-editerbara widgets.
        /// Remember to call this method from subclasses that override it.
        /// </summary>
        /// <param name="controlNo"></param>
        /// <param name="choice"></param>
        /// <returns></returns>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        #region BLSKATT2017 K4 PAGE 2

        /// <summary>
        /// Unlike ProcessOneRowPage1, this has no user-changed mark and no 20 % floor: controlNo −
        /// 2 is subtracted from controlNo − 3 as it stands.
        /// </summary>
        public void ProcessOneRowPage2IngenSchablon(long controlNo)
        {
            // Worked example for the first row (controlNo 226005175): 5000 in 226005172 minus 3200
            // in 226005173 gives 1800. That difference goes through CTMath.PosValue into 226005174
            // and through CTMath.AbsNegValue into 226005175, each rounded down.
            double tmpColumn1 = base.GetField(controlNo - 3, null) - base.GetField(controlNo - 2, null);
            base.SetField(controlNo - 1, CTMath.RoundDown(CTMath.PosValue(tmpColumn1)), null);
            base.SetField(controlNo, CTMath.RoundDown(CTMath.AbsNegValue(tmpColumn1)), null);
        }
        #endregion BLSKATT2017 K4 PAGE 2
    }
}
