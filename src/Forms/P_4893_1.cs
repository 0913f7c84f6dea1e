/*
 * Fills form 416's header from the main program's basic info: today's date when the date field is
 * empty, the name with the address, the person number and the telephone number. Fields taken from
 * basic info are locked, and they are left editable when basic info lacks them. ProcessControl
 * validates the date and the person number and keeps one check-box pair consistent.
 */
using CommonWinSkattFunctions;
using CoreBotManager;
using CoreCloudManager;
using CoreCommonTypes;
using CoreConversionManager;
using CoreDataBase;
using CoreEventManager;
using CoreFileSerializer;
using CoreFormModel;
using CoreFormMode;
using CoreHelpManager;
using CoreImportExport;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CorePrintEngine;
using CoreSharedResources;
using CoreTableModel;
using CoreWarningManager;
using System;
using WinSkattMainClass;
using System.Windows;

namespace Forms
{
    public class P_4893_1 : WinSkattFormWorksheet
    {
        public P_4893_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Today's date is written in the current culture's short date format, and only when
            // the field is empty, so a saved date isn't overwritten on reopening.
            if (GetXField(416000001) == "")
            {
                SetField(416000001, DateTime.Today.ToShortDateString());
            }
            // Either a name or a person number is enough to fill and lock both fields. The
            // combined text joins name, street, zip code and city with separators even when some
            // of those parts are empty.
            if (WinSkattMain.Instance.BasInfo.Name != "" || WinSkattMain.Instance.BasInfo.PersonNo != "")
            {
                SetField(416000004, WinSkattMain.Instance.BasInfo.Name + ", " + WinSkattMain.Instance.BasInfo.StreetAdress + ", " + WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City);
                SetField(416000006, WinSkattMain.Instance.BasInfo.PersonNo);
                SetReadOnlyOnControls(true, true, 416000004, 416000006);
            }
            else
            {
                SetReadOnlyOnControls(false, false, 416000004, 416000006);
            }
            // Without a telephone number in basic info, the field is unlocked and its existing
            // content is kept.
            if (WinSkattMain.Instance.BasInfo.TelephoneNo != "")
            {
                SetReadOnlyOnControl(416000041, true, true);
                SetField(416000041, WinSkattMain.Instance.BasInfo.TelephoneNo);
            }
            else
            {
                SetReadOnlyOnControl(416000041, false);
            }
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
            switch (controlNo)
            {
                case 416000001:
                    CheckDate(controlNo);
                    break;
                case 416000006:
                    CheckPersonNumber(controlNo);
                    break;
                case 416000008:
                case 416000009:
                    ToggleCheckBoxStatusX(controlNo, 416000008, 416000009);
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // Only the base click handling runs, since this form has no popup menus to reset.
            ProcessButtonClicked(controlNo);
            return 0;
        }

    }
}
