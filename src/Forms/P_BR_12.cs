using System;
using System.Windows;

namespace Forms
{
    /// <summary>
    /// Class that inherits P_BR and implements Page_12 functionality
    /// </summary>
    public class P_BR_12 : P_BR
    {
        /// <summary>
        /// Constructor for Page_12 class
        /// </summary>
        /// <param name="pageNo">This page number</param>
        /// <param name="multNo">The instance of this file</param>
        public P_BR_12(long pageNo, long multNo) : base(pageNo, multNo)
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
                // Option 586055925 is locked only when the start year equals this page number. Ids
                // here sit in the 586055xxx block, 5000 above page 11.
                if (iStartYear == PageNo)
                {
                    // The box is cleared before it is disabled, so a locked option can never stay
                    // ticked.
                    CheckBoxSetStatus(586055925, false);
                    EnableControl(586055925, false);
                }
                else
                {
                    // The control is re-enabled on every other page, because a disabled state
                    // could remain from an earlier showing.
                    EnableControl(586055925, true);
                }
            }

            // The base runs after the lock, so it sees the final checkbox state.
            base.PreProcessForm();

            // The page is recalculated last, using the values left by the lock and the base.
            UpdatePage12();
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

                case 586055003: //BR.628,629
                case 586055004: //BR.628,629
                    // Both boxes are passed as one group, so the pair behaves as an exclusive
                    // choice. The recalculation follows, so it sees the settled state.
                    ToggleCheckBoxStatusX(controlNo, new Int64[] { 586055003, 586055004 });
                    UpdatePage12();
                    break;

                #region varuintakt
                case 586055045: //BR.673
                case 586055046:
                case 586055047:
                case 586055048:
                    // All four ids form one exclusive group. Each member must be listed here and
                    // in the case labels.
                    ToggleCheckBoxStatusX(controlNo, new Int64[] { 586055045, 586055046, 586055047, 586055048 });
                    UpdatePage12();
                    break;
                #endregion

                case 586055010:
                case 586055011:
                case 586055013:
                case 586055014:
                case 586055015:
                case 586055016:
                case 586055017:
                case 586055019:
                case 586055020:
                case 586055021:
                case 586055022:
                case 586055023:
                case 586055024:
                case 586055025:
                case 586055036:
                case 586055050:
                case 586055051:
                case 586055053:
                case 586055054:
                case 586055056:
                case 586055057:
                case 586055058:
                // The first-year option is included, so ticking or unticking it also recalculates
                // the page.
                case 586055925:
                    UpdatePage12();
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
