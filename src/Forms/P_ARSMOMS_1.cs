/*
 * Keeps a running total on a worksheet form. ProcessControl first lets the base class handle each
 * edit, then calls SumAll when one of ten listed input controls changed, and SumAll rewrites
 * control 170000100 by adding nine of those inputs and subtracting 170000090.
 */
using CoreFormModel;
using CoreMainForm;
using Forms;
using CoreCommonTypes;
using CoreInfo;

namespace Forms
{
    public class P_ARSMOMS_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_ARSMOMS_1(long pageNo, long multNo)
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

            // Only these ten controls trigger SumAll, so a new term added to the sum also needs
            // its number listed here, or the total won't refresh when that term changes.
            if (controlNo == 170000050L ||
                controlNo == 170000051L ||
                controlNo == 170000052L ||
                controlNo == 170000070L ||
                controlNo == 170000071L ||
                controlNo == 170000072L ||
                controlNo == 170000090L ||
                controlNo == 170000150L ||
                controlNo == 170000151L ||
                controlNo == 170000152L)
            {
                SumAll();
            }
            return 0;


        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        /// <summary>
        /// The total is rebuilt from the current field values on every call rather than adjusted by
        /// the changed amount, so the order of edits does not matter; e.g. all nine added inputs at
        /// 100 and 170000090 at 50 give 9 × 100 − 50 = 850.
        /// </summary>
        public override void SumAll()
        {
            #region Hardcoded additions of BAS 2017

            //Additionsberäkning
            double tmpSum = GetField(170000050L) + GetField(170000051L) + GetField(170000052L) +
            GetField(170000070L) + GetField(170000071L) + GetField(170000072L) -
            GetField(170000090L) +
            //Added 2017
            GetField(170000150L) + GetField(170000151L) + GetField(170000152L);
            //Set the total sum to row 170000100
            SetField(170000100L, tmpSum);

            #endregion
        }
    }
}
