/*
 * Runs a checklist worksheet page. When the page opens, it prefills a date field and a name field.
 * On each control event it passes the clicked control and its partner to ToggleCheckBoxStatusX. A
 * right click is handled as a button click. Each Int32 override returns 0, and all but the
 * right-click handler call their base first.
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
    public class P_CHECKLISTAINK3_1 : WinSkattFormWorksheet 
    {
        public P_CHECKLISTAINK3_1(
            long pageNo, 
            long multNo)
            : base(pageNo, multNo)
        {
        }

        #region form flow, pre, post
        /// <summary>
        /// Today's date goes into 146000021 and HandlaggareNamn into 146000020. Each is written
        /// only when the field is still empty and not flagged as user changed, so reopening the
        /// page keeps any value already entered.
        /// </summary>
        public override Int32 PreProcessForm()
        {
            base.PreProcessForm();

 
            // ToShortDateString uses the current culture, so the stored date text depends on the
            // machine's regional settings.
            if (!IsUserChangedField(146000021, null) && EmptyField(146000021))
                SetField(146000021, DateTime.Today.Date.ToShortDateString());


            if (!IsUserChangedField(146000020, null) && EmptyField(146000020))
                SetField(146000020, WinSkattMain.Instance.AppData.HandlaggareNamn);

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
        /// Both numbers of a pair lead to the same call, so ToggleCheckBoxStatusX receives the
        /// clicked control together with both partners. Any control not listed gets only the base
        /// handling.
        /// </summary>
        public override Int32 ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 146000031:
                case 146000032:
                    ToggleCheckBoxStatusX(controlNo, 146000031, 146000032);
                    break;

                // This pair is 146000001 and 146000042, not two neighbouring numbers, so a new or
                // changed pair must name both partners exactly.
                case 146000001:
                case 146000042:
                    ToggleCheckBoxStatusX(controlNo, 146000001, 146000042);
                    break;

                case 146000051:
                case 146000052:
                    ToggleCheckBoxStatusX(controlNo, 146000051, 146000052);
                    break;

                case 146000061:
                case 146000062:
                    ToggleCheckBoxStatusX(controlNo, 146000061, 146000062);
                    break;

                case 146000071:
                case 146000072:
                    ToggleCheckBoxStatusX(controlNo, 146000071, 146000072);
                    break;

                case 146000081:
                case 146000082:
                    ToggleCheckBoxStatusX(controlNo, 146000081, 146000082);
                    break;

                case 146000091:
                case 146000092:
                    ToggleCheckBoxStatusX(controlNo, 146000091, 146000092);
                    break;

                case 146000101:
                case 146000102:
                    ToggleCheckBoxStatusX(controlNo, 146000101, 146000102);
                    break;

                case 146000111:
                case 146000112:
                    ToggleCheckBoxStatusX(controlNo, 146000111, 146000112);
                    break;
            }

            return 0;
        }

       
        /// <summary>
        /// The right-clicked control goes straight to ProcessButtonClicked, without the base
        /// handler.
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
