/*
 * First page of a K10A worksheet built on P_K10A. On open it fills two barcode fields for
 * worksheet 207, sets the year, refreshes the page through UpdatePage1, and enables its two WS2102
 * links only when WS2102 is the main form. ProcessControl validates the person-number field and
 * reruns SumAll for the listed amount controls. Each link opens WS2102 at its own field.
 */
using System.Windows;
using System.Windows.Controls;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreCommonTypes;
using CoreInfo;
using CoreMainForm;
using CoreSharedResources.Dialogs;
using CoreFormModel;
using CoreCloudManager;
using System.Net.NetworkInformation;
using System.Web.Script.Serialization;
using System.Security.Cryptography;
using CoreWarningManager;
using System.Timers;


namespace Forms
{
    public partial class P_K10A_1 : P_K10A
    {
        public P_K10A_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        #region Build In

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Barcodes for parts "1" and "2" are rewritten on every open rather than kept from an
            // earlier session.
            SetField(C.ID_OVER1_LINE1_BARCODE, ApplicationInfo.FormInfo.GetWorkSheetBarCode(207, "1"), null);
            SetField(C.ID_OVER2_LINE1_BARCODE, ApplicationInfo.FormInfo.GetWorkSheetBarCode(207, "2"), null);
            SetBeskattningsAr(C.ID_TAXATION_YEAR, false);
            UpdatePage1();

            // Unlike pages that also accept MainForm.Unknown, this page enables the links only for
            // WS2102.
            if (GetMainForm() == MainForm.WS2102)
            {
                base.EnableControls(true, C.ID_OpenF4, C.ID_OpenA2);
                SetHyperlinkText(C.ID_OpenF4, "1.7");
                SetHyperlinkText(C.ID_OpenA2, "7.2");
            }
            else
            {
                base.EnableControls(false, C.ID_OpenF4, C.ID_OpenA2);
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

            switch (controlNo)
            {
                case C.ID_PERSON_NO:
                    
                    // Validated only; nothing else on the page is recalculated.
                    CheckPersonNumber(controlNo, 0);

                    break;

                // Amount controls that feed SumAll. Any other control falls to the default case
                // and needs no recalculation.
                case 207000006:
                case 207000010:
                case 207000011:
                case 207000015:
                case 207000016:
                case 207000020:
                case 207000021:
                case 207000024:
                case 207000030:
                case 207000031:
                case 207000905:
                case 207000907:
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

            if (controlNo == C.ID_OpenF4 || controlNo == C.ID_OpenA2)
            {
                long fieldNo = 0;

                // F4 and A2 map to different WS2102 fields. The outer test already limits
                // controlNo to these two links.
                if (controlNo == C.ID_OpenF4)
                {
                    fieldNo = 102000029;
                }
                else
                {
                    fieldNo = 102000040;
                }

                WinSkattMain.Instance.ShowForm(MainForm.WS2102, 0, MainForm.ControlNoToFieldNo(fieldNo), 1);
            }

            return RET_OK;
        }

        #endregion
    }
}
