/*
 * Second page of the K10A worksheet. On open it writes the part-2 barcode, copies the person
 * number from the main instance's basic info, locks ID_SCB_KOD and refreshes through UpdatePage2.
 * It then enables three WS2102 links only when WS2102 is the main form. Edits to the listed amount
 * controls rerun SumAll, and each link opens WS2102 at its own field.
 */
using System.Windows;
using System.Windows.Controls;
using WinSkattMainClass;
using CoreCommonTypes;
using CommonWinSkattFunctions;
using CoreInfo;
using CoreMainForm;
using CoreSharedResources.Dialogs;
using System.Web.Script.Serialization;
using CoreFormModel;
using System.Net.NetworkInformation;
using CoreCloudManager;

namespace Forms
{
    public partial class P_K10A_2 : P_K10A
    {
        public P_K10A_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        #region Build In

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetField(C.ID_OVER2_LINE2_BARCODE, ApplicationInfo.FormInfo.GetWorkSheetBarCode(207, "2"), null);
            // The person number comes from the basic info rather than user entry, so it is
            // refreshed each time the page opens.
            SetField(C.ID_PERSON_NO_COPY, WinSkattMain.Instance.BasInfo.PersonNo, null);
            // ID_SCB_KOD is locked for the user.
            SetReadOnlyOnControls(true, true, C.ID_SCB_KOD);
            UpdatePage2();

            if (GetMainForm() == MainForm.WS2102)
            {
                base.EnableControls(true, C.ID_OpenD9, C.ID_OpenF4, C.ID_OpenA2);
                SetHyperlinkText(C.ID_OpenD9, "8.4");
                SetHyperlinkText(C.ID_OpenF4, "1.7");
                SetHyperlinkText(C.ID_OpenA2, "7.4");
            }
            else
            {
                base.EnableControls(false, C.ID_OpenD9, C.ID_OpenF4, C.ID_OpenA2);
            }

            return RET_OK;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return RET_OK;
        }

        public override int ProcessControl(long controlNo)
        {

            base.ProcessControl(controlNo);


            // Only these controls feed the totals; every other control falls to the default case
            // with no action.
            switch (controlNo)
            {
                case 207005010:
                case 207005011:
                case 207005020:
                case 207005021:
                case 207005022:
                case 207005023:
                case 207005025:
                case 207005030:
                case 207005040:
                case 207005041:
                    SumAll();
                    break;

                default:
                    break;
            }
            
            return RET_OK;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            if (controlNo == C.ID_OpenD9 || controlNo == C.ID_OpenF4 || controlNo == C.ID_OpenA2)
            {
                long fieldNo = 0;

                // D9, F4 and A2 each map to a WS2102 field. The last else is A2, because the outer
                // test admits only these three controls.
                if (controlNo == C.ID_OpenD9)
                {
                    fieldNo = 102000064;
                }
                else
                    if (controlNo == C.ID_OpenF4)
                    {
                        fieldNo = 102000029;
                    }
                    else
                    {
                        fieldNo = 102000042;
                    }

                WinSkattMain.Instance.ShowForm(MainForm.WS2102, 0, MainForm.ControlNoToFieldNo(fieldNo), 1);
            }

            return RET_OK;
        }

        #endregion

    }
}
