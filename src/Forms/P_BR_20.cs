using System;
using System.Windows;

namespace Forms
{
    /// <summary>
    /// Class that inherits P_BR and implements Page_20 functionality
    /// </summary>
    public class P_BR_20 : P_BR
    {
        /// <summary>
        /// Constructor for Page_20 class
        /// </summary>
        /// <param name="pageNo">This page number</param>
        /// <param name="multNo">The instance of this file</param>
        public P_BR_20(long pageNo, long multNo) : base(pageNo, multNo)
        {}

        /// <summary>
        /// Run before the form is shown on device
        /// </summary>
        /// <returns></returns>
        public override int PreProcessForm()
        {
            // The first-year lock applies only when IsFarProcess is false; otherwise the control
            // keeps whatever state it already has.
            if (IsFarProcess == false)
            {
                Int64 iStartYear = 0;
                SetStartYear(ref iStartYear);
                // Option 586095925 is locked only when the start year equals this page number. Ids
                // here sit in the 586095xxx block, 5000 above page 19.
                if (iStartYear == PageNo)
                {
                    // The box is cleared before it is disabled, so a locked option can never stay
                    // ticked.
                    CheckBoxSetStatus(586095925, false);
                    EnableControl(586095925, false);
                }
                else
                {
                    // The control is re-enabled on every other page, because a disabled state
                    // could remain from an earlier showing.
                    EnableControl(586095925, true);
                }
            }

            // The base runs after the lock, so it sees the final checkbox state.
            base.PreProcessForm();

            // The page is recalculated last, using the values left by the lock and the base.
            UpdatePage20();
            return 0;
        }

        /// <summary>
        /// Run after the form has been shown on device
        /// </summary>
        /// <returns></returns>
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        /// <summary>
        /// Run when a control is clicked off from user
        /// </summary>
        /// <param name="controlNo">Control clicked</param>
        /// <returns></returns>
        public override int ProcessControl(Int64 controlNo)
        {

            // The base handles the control before the page rules apply.
            base.ProcessControl(controlNo);


            switch (controlNo)
            {

                case 586095003: //BR.628,629
                case 586095004: //BR.628,629
                    // Both boxes are passed as one group, so the pair behaves as an exclusive
                    // choice. The recalculation follows, so it sees the settled state.
                    ToggleCheckBoxStatusX(controlNo, new Int64[] { 586095003, 586095004 });
                    UpdatePage20();
                    break;

                #region varuintakt
                case 586095045: //BR.673
                case 586095046:
                case 586095047:
                case 586095048:
                    // All four ids form one exclusive group. Each member must be listed here and
                    // in the case labels.
                    ToggleCheckBoxStatusX(controlNo, new Int64[] { 586095045, 586095046, 586095047, 586095048 });
                    UpdatePage20();
                    break;
                #endregion

                case 586095010:
                case 586095011:
                case 586095013:
                case 586095014:
                case 586095015:
                case 586095016:
                case 586095017:
                case 586095019:
                case 586095020:
                case 586095021:
                case 586095022:
                case 586095023:
                case 586095024:
                case 586095025:
                case 586095036:
                case 586095050:
                case 586095051:
                case 586095053:
                case 586095054:
                case 586095056:
                case 586095057:
                case 586095058:
                // The first-year option is included, so ticking or unticking it also recalculates
                // the page.
                case 586095925:
                    UpdatePage20();
                    break;
                default:
                    break;
            }


            return 0;
        }

        /// <summary>
        /// Run when a control gets hold of from user
        /// </summary>
        /// <param name="controlNo">Control number clicked by user</param>
        /// <param name="choice">Mouse choice</param>
        /// <returns></returns>
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice)
        {
            // A right click is handled as a plain click, and choice is ignored.
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
