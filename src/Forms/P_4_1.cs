/*
 * Main declaration page for form 140 that fills header data on open, keeps fields in step with
 * linked forms and keeps the tax calculation current. PreProcessForm sets the barcode, the split
 * year value and a phone number. SumAll then pulls values from the BUF forms and, when form 595 is
 * linked, locks three fields to that form's values. After every control edit and every SumAll, the
 * calculation is flagged for refresh if its dialog is open, or rebuilt if form 370 instance 1
 * exists. The hyperlink controls open related forms at a target field, reusing a linked instance
 * where there is one.
 */
using System;
using CommonWinSkattFunctions;
using CoreEventManager;
using CoreFormModel;
using CoreInfo;
using CoreMain;
using CorePrintEngine;
using CoreSharedResources.Dialogs;
using SkatteberakningMain;
using static CoreCommonTypes.FormatString;
using static CoreSharedResources.Dialogs.QuickMessage;
using WinSkattMainClass;

namespace Forms
{
    public class P_4_1 : WinSkattFormWorksheet
    {
        public P_4_1(long pageNo, long multNo) : base(pageNo, multNo) {}
        
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(140000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(140, "1"));

            // RakenAr is split on '-'. Its first part goes to 140000008 and its second part to
            // 140000009.
            if (WinSkattMain.Instance.AppData.RakenAr.Length != 0)
            {
                string[] tmpRakenAr = WinSkattMain.Instance.AppData.RakenAr.Split('-');
                SetField(140000008, tmpRakenAr[0]);
                SetField(140000009, tmpRakenAr[1]);
            }

            // The stored phone number is copied only into an empty field, so a number the user
            // typed is kept. The single & evaluates both sides.
            if (WinSkattMain.Instance.BasInfo.TelephoneNo.Length != 0 & EmptyField(140000051, GetMultNo()))
                SetField(140000051, WinSkattMain.Instance.BasInfo.TelephoneNo);

            // When the calculation dialog is open and IsFarProcess is false, its combo items and
            // layout are flagged for refresh.
            if (WinSkattMain.Instance.SkatteberakningDialogOpen && !IsFarProcess)
            {
                Skatteberakning.UpdateComboBoxItems = true;
                Skatteberakning.Update_Layout = true;
            }

            SumAll();

            // These codes are turned back into form numbers by GetFormNoFromHyperlinkText when the
            // link is clicked.
            SetHyperlinkText(140000901, "BUFS");
            SetHyperlinkText(140000902, "BUFH");
            SetHyperlinkText(140000903, "BUFL");
            SetHyperlinkText(140000905, "BUFI");
            SetHyperlinkText(140000906, "BLS");
            return 0;
        }
        
        public override int PrePostProcessForm()
        {
            int returnValue = base.PrePostProcessForm();

            if (FormExist(410, 0))
            {
                // If any form 410 exists, the user is asked whether to remove them. On yes, each
                // instance is deleted together with its worksheet tab, walking from the first
                // instance to the next. On no, 1 replaces the base result.
                if (QuickMessage.Show("Du har lagt upp en 4314 i din deklaration. Dessa blanketter måste du plocka bort när du har en INK4.\nVill du ta bort dem nu?", "", QuickMessage.Type.YesNo, QuickMessage.Image.Warning, false) == QuickMessage.ReturnValue.Yes)
                {
                    long tmpFormNo = 410;
                    long tmpMultNo = GetFirstMultNoInForm(tmpFormNo);
                    while (tmpMultNo != 0)
                    {
                        WinSkattMain.Instance.DeleteForm(410, tmpMultNo, false, false);
                        WinSkattMain.Instance.DeleteTabItemToWorksheet(410, tmpMultNo, false);
                        tmpMultNo = GetNextMultNoInForm(tmpFormNo, tmpMultNo);
                    }
                }
                else returnValue = 1;
            }
            return returnValue;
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
                case 140000005:  CheckPersonNumber(controlNo); break;
                case 140000008:
                // Both year fields are checked with 140000009 passed as the second field.
                case 140000009: CheckRYear(controlNo, 140000009); break;
                case 140000047: base.ToggleCheckBoxStatusX(controlNo, new long[]{controlNo}); break;
            }

            // This runs for every control, listed or not, so any edit refreshes or rebuilds the
            // calculation for form 140.
            if (WinSkattMain.Instance.SkatteberakningDialogOpen)
                Skatteberakning.UpdateBerakning = true;
            else if (FormExist(370, 1))
                Skatteberakning.CreateBerakning(140);

            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            // The range covers 901–903 and 905–906; 904 is not treated as a link here.
            if ((controlNo >= 140000901 && controlNo <= 140000903) || (controlNo >= 140000905 && controlNo <= 140000906))
            {
                string hyperlinkText = GetHyperlinkText(controlNo);
                long controlNo2 = 0;
                long formNo = GetFormNoFromHyperlinkText(hyperlinkText);
                long multNo = GetFirstFreeMultNoInForm(formNo);
                // Each link maps to the field to focus in the target form; for example, 140000902
                // goes to 565000004.
                switch (controlNo)
                {
                    case 140000901: controlNo2 = 560000004; break;
                    case 140000902: controlNo2 = 565000004; break;
                    case 140000903: controlNo2 = 570000004; break;
                    case 140000905: controlNo2 = 575000004; break;
                    case 140000906: controlNo2 = 595000010; break;
                }

                CoreFormModel.Form currentForm = FormModel.GetForm(FormNo, MultNo);
                // For an existing form that is not a main form, an instance linked to this form is
                // preferred over the first free one. Failing that, a multiple form whose first
                // free number is above 1 opens its first instance instead.
                if (FormExist(formNo, 0) && !ApplicationInfo.FormInfo.IsMainForm(formNo))
                {
                    if (FormModel.GetFirstFormLinkedToForm(formNo, currentForm) != null)
                        multNo = FormModel.GetFirstFormLinkedToForm(formNo, currentForm).MultNo;
                    else if (ApplicationInfo.FormInfo.IsMultiple(formNo) && multNo > 1)
                        multNo = GetFirstMultNoInForm(formNo);
                }

                WinSkattMain.Instance.ShowForm(formNo, 0, CoreMainForm.MainForm.ControlNoToFieldNo(controlNo2), multNo);
            }
            else if (controlNo == 140000920)
                WinSkattMain.Instance.ShowForm(386, 1);

            return 0;
        }

        public override void SumAll()
        {
            SetValuesFromBUF_Forms(140);

            // When linked to 595, fields 110–112 are made read-only and overwritten from
            // 595000047, 595000055 and 595000060. Otherwise they become editable again.
            if (IsLinked(140, 595))
            {
                SetReadOnlyOnControls(true, true, 140000110, 140000111, 140000112);
                SetField(140000110, GetLinkValue(140, 595, 595000047));
                SetField(140000111, GetLinkValue(140, 595, 595000055));
                SetField(140000112, GetLinkValue(140, 595, 595000060));
            }
            else
                SetReadOnlyOnControls(false, false, 140000110, 140000111, 140000112);

            if (WinSkattMain.Instance.SkatteberakningDialogOpen)
                Skatteberakning.UpdateBerakning = true;
            else if (FormExist(370, 1))
                Skatteberakning.CreateBerakning(140);
        }
    }
}
