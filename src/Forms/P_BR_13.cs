using System;
using System.Windows;

namespace Forms
{
    /// <summary>
    /// Class that inherits P_BR and implements Page_13 functionality
    /// </summary>
    public class P_BR_13 : P_BR
    {
        /// <summary>
        /// Constructor for Page_13 class
        /// </summary>
        /// <param name="pageNo">This page number</param>
        /// <param name="multNo">The instance of this file</param>
        public P_BR_13(long pageNo, long multNo) : base(pageNo, multNo)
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
                // Option 586060925 is locked only when the start year equals this page number.
                // Control ids on this page use the 586060xxx block, and each following page adds
                // 5000 (page 14 uses 586065xxx).
                if (iStartYear == PageNo)
                {
                    // The box is cleared before it is disabled, so a locked option can never stay
                    // ticked.
                    CheckBoxSetStatus(586060925, false);
                    EnableControl(586060925, false);
                }
                else
                {
                    // The control is re-enabled on every other page, because a disabled state
                    // could remain from an earlier showing.
                    EnableControl(586060925, true);
                }
            }

            // The base runs after the lock, so it sees the final checkbox state.
            base.PreProcessForm();

            // The page is recalculated last, using the values left by the lock and the base.
            UpdatePage13();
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

                case 586060003: //BR.628,629
                case 586060004: //BR.628,629
                    // Both boxes are passed as one group, so the pair behaves as an exclusive
                    // choice. The recalculation follows, so it sees the settled state.
                    ToggleCheckBoxStatusX(controlNo, new Int64[] { 586060003, 586060004 });
                    UpdatePage13();
                    break;

                #region varuintakt
                case 586060045: //BR.673
                case 586060046:
                case 586060047:
                case 586060048:
                    // All four ids form one exclusive group. Each member must be listed here and
                    // in the case labels.
                    ToggleCheckBoxStatusX(controlNo, new Int64[] { 586060045, 586060046, 586060047, 586060048 });
                    UpdatePage13();
                    break;
                #endregion

                case 586060010:
                case 586060011:
                case 586060013:
                case 586060014:
                case 586060015:
                case 586060016:
                case 586060017:
                case 586060019:
                case 586060020:
                case 586060021:
                case 586060022:
                case 586060023:
                case 586060024:
                case 586060025:
                case 586060036:
                case 586060050:
                case 586060051:
                case 586060053:
                case 586060054:
                case 586060056:
                case 586060057:
                case 586060058:
                // The first-year option is included, so ticking or unticking it also recalculates
                // the page.
                case 586060925:
                    UpdatePage13();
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
