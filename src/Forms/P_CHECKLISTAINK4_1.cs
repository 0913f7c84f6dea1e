/*
 * Runs a second checklist worksheet page in the same way as the 146-numbered page, using
 * 147-numbered controls and eleven control pairs. When the page opens, it prefills a date and a
 * name unless the user has already set them. Each click on a paired control is sent to
 * ToggleCheckBoxStatusX along with both members of its pair. Every Int32 method ends by returning
 * 0.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

using CoreMainForm;
using WinSkattMainClass;
using CoreFormModel;
using CoreWarningManager;
using CommonWinSkattFunctions;
using WinSkattDialogs;

namespace Forms
{
    public class P_CHECKLISTAINK4_1 : WinSkattFormWorksheet 
    {
        public P_CHECKLISTAINK4_1(
            long pageNo, 
            long multNo)
            : base(pageNo, multNo)
        {
        }

        #region form flow, pre, post
        /// <summary>
        /// The date field 147000021 and the HandlaggareNamn field 147000020 are filled only if they
        /// are empty and not marked as user changed. A value the user typed or cleared is therefore
        /// not replaced when the page opens again.
        /// </summary>
        public override Int32 PreProcessForm()
        {
            base.PreProcessForm();

            if (!IsUserChangedField(147000021, null) && EmptyField(147000021))
                SetField(147000021, DateTime.Today.Date.ToShortDateString());

            if (!IsUserChangedField(147000020, null) && EmptyField(147000020))
                SetField(147000020, WinSkattMain.Instance.AppData.HandlaggareNamn);
   
            return 0;
        }
 
        public override Int32 PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }
        #endregion

        #region Events
        /// <summary>
        /// Each case groups the two controls of one pair, and the clicked number is passed first so
        /// ToggleCheckBoxStatusX can tell which one fired. Other control numbers pass through after
        /// the base call with no further action.
        /// </summary>
        public override Int32 ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {

                case 147000031:
                case 147000032:
                    ToggleCheckBoxStatusX(controlNo, 147000031, 147000032);
                    break;

                // The partner of 147000001 is 147000042 rather than an adjacent number. When
                // adding a pair, copy the numbers exactly as the page defines them.
                case 147000001:
                case 147000042:
                    ToggleCheckBoxStatusX(controlNo, 147000001, 147000042);
                    break;

                case 147000051:
                case 147000052:
                    ToggleCheckBoxStatusX(controlNo, 147000051, 147000052);
                    break;

                case 147000061:
                case 147000062:
                    ToggleCheckBoxStatusX(controlNo, 147000061, 147000062);
                    break;

                case 147000071:
                case 147000072:
                    ToggleCheckBoxStatusX(controlNo, 147000071, 147000072);
                    break;

                case 147000081:
                case 147000082:
                    ToggleCheckBoxStatusX(controlNo, 147000081, 147000082);
                    break;

                case 147000091:
                case 147000092:
                    ToggleCheckBoxStatusX(controlNo, 147000091, 147000092);
                    break;

                case 147000101:
                case 147000102:
                    ToggleCheckBoxStatusX(controlNo, 147000101, 147000102);
                    break;

                case 147000111:
                case 147000112:
                    ToggleCheckBoxStatusX(controlNo, 147000111, 147000112);
                    break;

                // The pairs 147000121/122 and 147000131/132 extend the list beyond the nine pairs
                // of the 146-numbered page.
                case 147000121:
                case 147000122:
                    ToggleCheckBoxStatusX(controlNo, 147000121, 147000122);
                    break;

                case 147000131:
                case 147000132:
                    ToggleCheckBoxStatusX(controlNo, 147000131, 147000132);
                    break;
            }

            return 0;
        }

       
        /// <summary>
        /// Any right click is routed to ProcessButtonClicked, so it behaves like a normal click on
        /// that control, and base is not called.
        /// </summary>
        public override Int32 ProcessRightMouseButtonDown(long controlNo, long choice)
        {

            //hårdkodat hantering av högerklick i pilknapp
            ProcessButtonClicked(controlNo);

            return 0;
        }
        #endregion
    }
}
