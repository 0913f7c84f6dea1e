using System;
using System.Windows;

namespace Forms
{
    /// <summary>
    /// Class that inherits P_BR and implements Page_10 functionality
    /// </summary>
    public class P_BR_10 : P_BR
    {
        /// <summary>
        /// Constructor for Page_10 class
        /// </summary>
        /// <param name="pageNo">This page number</param>
        /// <param name="multNo">The instance of this file</param>
        public P_BR_10(long pageNo, long multNo) : base(pageNo, multNo)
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
                // Option 586045925 is locked only when the start year equals this page number. Ids
                // here sit in the 586045xxx block, 5000 above page 9.
                if (iStartYear == PageNo)
                {
                    // The box is cleared before it is disabled, so a locked option can never stay
                    // ticked.
                    CheckBoxSetStatus(586045925, false);
                    EnableControl(586045925, false);
                }
                else
                {
                    // The control is re-enabled on every other page, because a disabled state
                    // could remain from an earlier showing.
                    EnableControl(586045925, true);
                }
            }

            // The base runs after the lock, so it sees the final checkbox state.
            base.PreProcessForm();

            // The page is recalculated last, using the values left by the lock and the base.
            UpdatePage10();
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

                case 586045003: //BR.628,629
                case 586045004: //BR.628,629
                    // Both boxes are passed as one group, so the pair behaves as an exclusive
                    // choice. The recalculation follows, so it sees the settled state.
                    ToggleCheckBoxStatusX(controlNo, new Int64[] { 586045003, 586045004 });
                    UpdatePage10();
                    break;

                #region varuintakt
                case 586045045: //BR.673
                case 586045046:
                case 586045047:
                case 586045048:
                    // All four ids form one exclusive group. Each member must be listed here and
                    // in the case labels.
                    ToggleCheckBoxStatusX(controlNo, new Int64[] { 586045045, 586045046, 586045047, 586045048 });
                    UpdatePage10();
                    break;
                #endregion

                case 586045010:
                case 586045011:
                case 586045013:
                case 586045014:
                case 586045015:
                case 586045016:
                case 586045017:
                case 586045019:
                case 586045020:
                case 586045021:
                case 586045022:
                case 586045023:
                case 586045024:
                case 586045025:
                case 586045036:
                case 586045050:
                case 586045051:
                case 586045053:
                case 586045054:
                case 586045056:
                case 586045057:
                case 586045058:
                // The first-year option is included, so ticking or unticking it also recalculates
                // the page.
                case 586045925:
                    UpdatePage10();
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
