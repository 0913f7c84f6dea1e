using System;
using System.Windows;

namespace Forms
{
    /// <summary>
    /// Class that inherits P_BR and implements Page_17 functionality
    /// </summary>
    public class P_BR_17 : P_BR
    {
        /// <summary>
        /// Constructor for Page_17 class
        /// </summary>
        /// <param name="pageNo">This page number</param>
        /// <param name="multNo">The instance of this file</param>
        public P_BR_17(long pageNo, long multNo) : base(pageNo, multNo)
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
                // Option 586080925 is locked only when the start year equals this page number. Ids
                // here sit in the 586080xxx block, 5000 above page 16.
                if (iStartYear == PageNo)
                {
                    // The box is cleared before it is disabled, so a locked option can never stay
                    // ticked.
                    CheckBoxSetStatus(586080925, false);
                    EnableControl(586080925, false);
                }
                else
                {
                    // The control is re-enabled on every other page, because a disabled state
                    // could remain from an earlier showing.
                    EnableControl(586080925, true);
                }
            }

            // The base runs after the lock, so it sees the final checkbox state.
            base.PreProcessForm();

            // The page is recalculated last, using the values left by the lock and the base.
            UpdatePage17();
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

                case 586080003: //BR.628,629
                case 586080004: //BR.628,629
                    // Both boxes are passed as one group, so the pair behaves as an exclusive
                    // choice. The recalculation follows, so it sees the settled state.
                    ToggleCheckBoxStatusX(controlNo, new Int64[] { 586080003, 586080004 });
                    UpdatePage17();
                    break;

                #region varuintakt
                case 586080045: //BR.673
                case 586080046:
                case 586080047:
                case 586080048:
                    // All four ids form one exclusive group. Each member must be listed here and
                    // in the case labels.
                    ToggleCheckBoxStatusX(controlNo, new Int64[] { 586080045, 586080046, 586080047, 586080048 });
                    UpdatePage17();
                    break;
                #endregion

                case 586080010:
                case 586080011:
                case 586080013:
                case 586080014:
                case 586080015:
                case 586080016:
                case 586080017:
                case 586080019:
                case 586080020:
                case 586080021:
                case 586080022:
                case 586080023:
                case 586080024:
                case 586080025:
                case 586080036:
                case 586080050:
                case 586080051:
                case 586080053:
                case 586080054:
                case 586080056:
                case 586080057:
                case 586080058:
                // The first-year option is included, so ticking or unticking it also recalculates
                // the page.
                case 586080925:
                    UpdatePage17();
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
