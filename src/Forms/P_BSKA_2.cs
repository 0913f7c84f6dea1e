using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CoreBotManager;
using CoreCommonTypes;
using CoreEventManager;
using CoreFileSerializer;
using CoreFormMode;
using CoreFormModel;
using CoreHelpManager;
using CoreMain;
using CoreTableModel;
using CoreWarningManager;
using System.Windows.Controls;
using System.Web.Script.Serialization;

namespace Forms
{
    /// <summary>
    /// Second page of the BSKA form. Any change to the listed inputs, and the copy from the popup
    /// menu, recalculate the page through UpdatePage2.
    /// </summary>
    public class P_BSKA_2 : P_BSKA
    {
        /// <summary>
        /// Constructor. When overriding, simply pass the arguments to the parent's constructor.
        /// </summary>
        public P_BSKA_2(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Called when a form is loaded normally, that is, not at company switch.
        /// </summary>
        /// <returns></returns>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // This popup menu is what makes ProcessRightMouseButtonDown react to 970005020.
            InitializePopupMenu(970005020);

            // The page is recalculated on load so the derived fields match the stored inputs
            // before the user edits anything.
            UpdatePage2();

            return 0;
        }

        /// <summary>
        /// Called when a form has been prepared before it's loaded. This is the place to pre-set contents or set
        /// behaviours that are not possible in the ProcessForm function.
        /// </summary>
        /// <returns></returns>
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        // ==========================================================================================================
        // Event area
        // ==========================================================================================================

        /// <summary>
        /// Called when the value of a control has been changed by the user.
        /// </summary>
        /// <param name="controlNo"></param>
        /// <returns></returns>
        public override int ProcessControl(long controlNo)
        {
            // In ProcessControl, we normally call the parents method FIRST so that when finalizing we have the most updated data.
            base.ProcessControl(controlNo);

            // Only these controls trigger a recalculation. A new input field has to be added here,
            // or UpdatePage2 will not run when it changes.
            switch (controlNo)
            {
                case 970005001:
                case 970005002:
                case 970005003:
                case 970005004:
                case 970005005:
                case 970005006:
                case 970005007:
                case 970005008:
                case 970005009:
                case 970005010:
                case 970005011:
                case 970005019:
                case 970005020:
                case 970005021:
                case 970005030:
                case 970005031:
                case 970005032:
                case 970005040:
                    UpdatePage2();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Called when a right mouse button has been clicked on a control that has a popup menu.
        /// </summary>
        /// <param name="controlNo"></param>
        /// <param name="choice"></param>
        /// <returns></returns>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);

            // This copies the value of 970005019 into 970005020 on request. The page is then
            // recalculated so that fields depending on 970005020 stay current.
            if (controlNo == 970005020)
            {
                SetField(970005020, GetField(970005019));
                UpdatePage2();
            }

            return 0;
        }
    }
}
