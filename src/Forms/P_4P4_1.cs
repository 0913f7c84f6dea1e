/*
 * Drives the main page of form 217. It fills the header fields, copies values from linked form
 * 595, opens other forms from hyperlink controls, and keeps the tax calculation in step with
 * changes. ProcessControl and SumAll both end by flagging an open tax-calculation dialog for
 * update or, when form 370 multiple 1 exists, calling CreateBerakning for form 217.
 * PrePostProcessForm returns 1 instead of the base result when form 410 is present and the user
 * declines to delete it. ProcessLeftButtonClicked maps each hyperlink control to a form number and
 * a target control, and picks which multiple to show.
 */
namespace Forms
{
    using CommonWinSkattFunctions;
    using CoreFormModel;
    using CoreInfo;
    using CoreMainForm;
    using CoreSharedResources;
    using CoreWarningManager;
    using System;
    using WinSkattMainClass;
    using Dialogs = CoreSharedResources.Dialogs;

    public class P_4P4_1 : WinSkattFormWorksheet
    {
        public P_4P4_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            base.SetField(217000799L, ApplicationInfo.FormInfo.GetWorkSheetBarCode(217L, "1"), null);
            if (WinSkattMain.Instance.AppData.RakenAr.Length != 0L)
            {
                string[] strArray = WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' });
                base.SetField(217000008L, strArray[0L], null);
                base.SetField(217000009L, strArray[1L], null);
            }
            // The telephone number is copied in only when BasInfo has one and 217000051 is still
            // empty, so a number the user entered is kept.
            if ((WinSkattMain.Instance.BasInfo.TelephoneNo.Length != 0L) && base.EmptyField(217000051L, base.GetMultNo()))
            {
                base.SetField(217000051L, WinSkattMain.Instance.BasInfo.TelephoneNo, null);
            }
            // When the tax-calculation dialog is open and IsFarProcess is false, its combo items
            // and layout are flagged for refresh.
            if (WinSkattMain.Instance.SkatteberakningDialogOpen && !base.IsFarProcess)
            {
                SkatteberakningMain.Skatteberakning.UpdateComboBoxItems = true;
                SkatteberakningMain.Skatteberakning.Update_Layout = true;
            }
            this.SumAll();
            // Labels five hyperlink controls; 217000904 is skipped here and in
            // ProcessLeftButtonClicked.
            base.SetHyperlinkText(217000901L, "BUFS");
            base.SetHyperlinkText(217000902L, "BUFH");
            base.SetHyperlinkText(217000903L, "BUFL");
            base.SetHyperlinkText(217000905L, "BUFI");
            base.SetHyperlinkText(217000906L, "BLS");
            return 0;
        }

        public override int PrePostProcessForm()
        {
            int num = base.PrePostProcessForm();
            // When FormExist reports form 410, the user is asked whether to remove it. Yes deletes
            // each multiple and its worksheet tab; No makes the method return 1.
            if (base.FormExist(410L, 0L))
            {
                if (Dialogs.QuickMessage.Show("Du har lagt upp en 4314 i din deklaration. Dessa blanketter måste du plocka bort när du har en INK4.\nVill du ta bort dem nu?", "", Dialogs.QuickMessage.Type.YesAndNo, Dialogs.QuickMessage.Image.Question, false, "") == Dialogs.QuickMessage.ReturnValue.Yes)
                {
                    long firstMultNoInForm = base.GetFirstMultNoInForm(410L);
                    while (firstMultNoInForm != 0L)
                    {
                        WinSkattMain.Instance.DeleteForm(410L, firstMultNoInForm, false, false);
                        WinSkattMain.Instance.DeleteTabItemToWorksheet(410L, firstMultNoInForm, false);
                        firstMultNoInForm = base.GetNextMultNoInForm(410L, firstMultNoInForm);
                    }
                }
                else
                {
                    num = 1;
                }
            }
            return num;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            // 217000005 is checked as a person number, 217000008 and 217000009 go to CheckRYear
            // with 217000009 as the second argument, and 217000047 is toggled on its own.
            if (controlNo == 217000005L)
            {
                this.CheckPersonNumber(controlNo, 0L);
            }
            else if ((controlNo >= 217000008L) && (controlNo <= 217000009L))
            {
                base.CheckRYear(controlNo, 217000009L);
            }
            else if (controlNo == 217000047L)
            {
                base.ToggleCheckBoxStatusX(controlNo, new long[] { controlNo });
            }
            // This tax step runs after every control, whatever its number.
            if (WinSkattMain.Instance.SkatteberakningDialogOpen)
            {
                SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
            }
            else if (base.FormExist(370L, 1L))
            {
                SkatteberakningMain.Skatteberakning.CreateBerakning(217L);
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            long num3;
            long num4;
            long num5;
            base.ProcessLeftButtonClicked(controlNo);
            // Only hyperlink controls 901 to 903 and 905 to 906 open a form. The form number comes
            // from the link text, and the default multiple is the first free one.
            if (((controlNo >= 217000901L) && (controlNo <= 217000903L)) || ((controlNo >= 217000905L) && (controlNo <= 217000906L)))
            {
                string hyperlinkText = base.GetHyperlinkText(controlNo);
                num5 = 0L;
                num3 = this.GetFormNoFromHyperlinkText(hyperlinkText);
                num4 = base.GetFirstFreeMultNoInForm(num3);
                // The offset from 217000901 picks the control to show; for example, clicking
                // 217000905 gives offset 4 and control 575000004. Offset 3 never arrives because
                // 217000904 is excluded above.
                switch ((controlNo - 217000901L))
                {
                    case 0L:
                        num5 = 560000004L;
                        break;

                    case 1L:
                        num5 = 565000004L;
                        break;

                    case 2L:
                        num5 = 570000004L;
                        break;

                    case 4L:
                        num5 = 575000004L;
                        break;

                    case 5L:
                        num5 = 595000010L;
                        break;
                }
                Form form = FormModel.GetForm(base.FormNo, base.MultNo);
                // For an existing form that is not a main form, the multiple linked to this form
                // is preferred. Without such a link, a multiple form whose first free number is
                // above 1 opens its first existing multiple instead.
                if (base.FormExist(num3, 0L) && !ApplicationInfo.FormInfo.IsMainForm(num3))
                {
                    if (FormModel.GetFirstFormLinkedToForm(num3, form) != null)
                    {
                        num4 = FormModel.GetFirstFormLinkedToForm(num3, form).MultNo;
                    }
                    else if (ApplicationInfo.FormInfo.IsMultiple(num3) && (num4 > 1L))
                    {
                        num4 = base.GetFirstMultNoInForm(num3);
                    }
                }
                // The chosen control is turned into a field number with ControlNoToFieldNo before
                // ShowForm is called.
                WinSkattMain.Instance.ShowForm(num3, 0L, MainForm.ControlNoToFieldNo(num5), num4);
            }
            else if (controlNo == 217000920L)
            {
                // 217000920 opens form 386 multiple 1.
                WinSkattMain.Instance.ShowForm(386L, 1L);
            }
            return 0;
        }

        public override void SumAll()
        {
            this.SetValuesFromBUF_Forms(217L);
            // While form 217 is linked to form 595, 217000110 to 217000112 are locked and filled
            // from 595000047, 595000055 and 595000060. Without the link they are unlocked and keep
            // their values.
            if (base.IsLinked(217L, 595L))
            {
                base.SetReadOnlyOnControls(true, true, new long[] { 217000110L, 217000111L, 217000112L });
                base.SetField(217000110L, base.GetLinkValue(217L, 595L, 595000047L), null);
                base.SetField(217000111L, base.GetLinkValue(217L, 595L, 595000055L), null);
                base.SetField(217000112L, base.GetLinkValue(217L, 595L, 595000060L), null);
            }
            else
            {
                base.SetReadOnlyOnControls(false, false, new long[] { 217000110L, 217000111L, 217000112L });
            }
            // This is the same tax update as at the end of ProcessControl, so preprocessing also
            // refreshes or creates the calculation.
            if (WinSkattMain.Instance.SkatteberakningDialogOpen)
            {
                SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
            }
            else if (base.FormExist(370L, 1L))
            {
                SkatteberakningMain.Skatteberakning.CreateBerakning(217L);
            }
        }
    }
}
