/*
 * Fills and maintains the worksheet for form 190. It prefills the year, phone and barcode fields,
 * pulls values from linked forms 202, 203 and 595, and keeps the tax calculation current.
 * PreProcessForm calls base.PreProcessForm last, after its own fields are set. Edits in
 * ProcessControl either flag the open Skatteberakning dialog or, when mult 1 of form 920 exists,
 * call CreateBerakning(190). PrePostProcessForm offers to delete every 410 instance and returns 1
 * if declined, and the link controls open the form named by their text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CoreCommonTypes;
using CoreFormModel;
using CoreImportExport;
using CoreInfo;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreWarningManager;
using System.Media;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using CoreMain;
using CoreMainForm;
using SkatteberakningMain;

namespace Forms
{
    public class P_3_1 : WinSkattFormWorksheet
    {
        public P_3_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
            {
                string[] year = WinSkattMain.Instance.AppData.RakenAr.Split('-');
                SetField(190000010L, year[0]);
                SetField(190000011L, year[1]);
            }

            // The phone number is copied only when one is stored and the field is still empty, so
            // an entered number is kept.
            if ((WinSkattMain.Instance.BasInfo.TelephoneNo.Length > 0) && EmptyField(190000072, GetMultNo()))
            {
                SetField(190000072L, WinSkattMain.Instance.BasInfo.TelephoneNo, null);
            }
        
            SetField(190000799L, ApplicationInfo.FormInfo.GetWorkSheetBarCode(190L, "1")); // Få fram streckkoden

            GetValuesFromLinkedForms();
            GetValuesFromBLS();
            SetValuesFromBUF_Forms(190);

            SetHyperlinkText(190000900, "BUFS");
            SetHyperlinkText(190000901, "BUFH");
            SetHyperlinkText(190000902, "BUFL");
            SetHyperlinkText(190000903, "BUFI");

            // With the dialog open, recalculation is flagged, plus combo boxes and layout unless
            // IsFarProcess. With it closed, a calculation is created only when 920 mult 1 exists.
            if (WinSkattMain.Instance.SkatteberakningDialogOpen)
            {
                Skatteberakning.UpdateBerakning = true;
                if (!IsFarProcess)
                {
                    Skatteberakning.UpdateComboBoxItems = true;
                    Skatteberakning.Update_Layout = true;
                }
            }
            else if (FormExist(920, 1))
                Skatteberakning.CreateBerakning(190);

            base.PreProcessForm();
            return 0;
        }

        public override int PrePostProcessForm()
        {
            int returnvalue = base.PrePostProcessForm();

            if (FormExist(410, 0))
            {
                // A yes deletes every 410 instance with its tab by walking mult numbers until 0; a
                // no makes the method return 1.
                if (QuickMessage.Show("Du har lagt upp en 4314 i din deklaration. Dessa blanketter måste du plocka bort när du har en INK3.\nVill du ta bort dem nu?").Equals(QuickMessage.ReturnValue.Yes))
                {
                    long form = 410;
                    long mult = GetFirstMultNoInForm(form);
                    while (mult != 0)
                    {
                        WinSkattMain.Instance.DeleteForm(form, mult, false, false);
                        WinSkattMain.Instance.DeleteTabItemToWorksheet(form, mult, false);
                        mult = GetNextMultNoInForm(form, mult);
                    }
                }
                else
                    returnvalue = 1;
            }

            return returnvalue;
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
                case 190000007:
                    CheckPersonNumber(controlNo);
                    break;
                case 190000010:
                case 190000011:
                    // Both year fields are checked through CheckRYear against 190000011.
                    CheckRYear(controlNo, 190000011);
                    break;
                case 190000043:
                    // The value is forced through CTMath.PosValue before the calculation refresh
                    // below.
                    SetField(190000043L, CTMath.PosValue(GetField(190000043L, null)), null);
                    if (WinSkattMain.Instance.SkatteberakningDialogOpen)
                        Skatteberakning.UpdateBerakning = true;
                    else
                        if (FormExist(920, 1))
                            Skatteberakning.CreateBerakning(190);
                    break;
                case 190000031:
                case 190000033:
                case 190000036:
                case 190000037:
                case 190000039:
                case 190000094:
                case 190000104:
                case 190000112:
                case 190000140:
                case 190000144:
                case 190000146:
                case 190000147:
                case 190000150:
                case 190000160:
                case 190000170:
                    // These fields trigger the same refresh: flag the open dialog, or create the
                    // calculation when 920 mult 1 exists.
                    if (WinSkattMain.Instance.SkatteberakningDialogOpen)
                        Skatteberakning.UpdateBerakning = true;
                    else
                        if (FormExist(920, 1))
                            Skatteberakning.CreateBerakning(190);
                    break;
            }

            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            switch (controlNo)
            {
                case 190000900:
                case 190000901:
                case 190000902:
                case 190000903:
                    string hyperlink = GetHyperlinkText(controlNo);
                    long id = 0;
                    long formNo = GetFormNoFromHyperlinkText(hyperlink);
                    long multNo = GetFirstFreeMultNoInForm(formNo);
                    Form thisForm = FormModel.GetForm(FormNo, MultNo);
                    // As on form 135: an existing non-main form opens the instance linked to this
                    // form, else for a multiple form its first instance when the free mult is
                    // above 1.
                    if (FormExist(formNo) && !ApplicationInfo.FormInfo.IsMainForm(formNo))
                    {
                        if (FormModel.GetFirstFormLinkedToForm(formNo, thisForm) != null)
                            multNo = FormModel.GetFirstFormLinkedToForm(formNo, thisForm).MultNo;
                        else if (ApplicationInfo.FormInfo.IsMultiple(formNo) && multNo > 1)
                            multNo = GetFirstMultNoInForm(formNo);
                    }
                    switch (controlNo)
                    {                      
                        case 190000900:
                            id = 560000004L;
                            break;
                        case 190000901:
                            id = 565000004L;
                            break;
                        case 190000902:
                            id = 570000004L;
                            break;
                        case 190000903:
                            id = 575000004L;
                            break;
                    }
                    // Only the four link controls reach this call, so id is always set by the
                    // switch above.
                    WinSkattMain.Instance.ShowForm(formNo, 0L, MainForm.ControlNoToFieldNo(id), multNo);
                    break;
                case 190000920:
                    WinSkattMain.Instance.ShowForm(386, 1);
                    break;
            }

            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }

        /// <summary>
        /// Uses the same summing as form 135's version: the total of non-negative 595000047 values
        /// goes to 190000036, and the negative part goes to 190000043.
        /// </summary>
        private void GetValuesFromBLS()
        {
            if (IsLinked(190, 595))
            {
                SetReadOnlyOnControls(true, true, 190000036, 190000037, 190000039, 190000043);

                double sum1 = 0;
                double sum2 = 0;
                for (long mult = GetFirstMultNoInForm(595); mult != 0; mult = GetNextMultNoInForm(595, mult))
                {
                    if (FormModel.IsLinkedTo(595, mult, 190, 1))
                    {
                        double value = GetField(595000047, mult);
                        if (value >= 0)
                            sum1 += value;
                        else
                            sum2 += CTMath.AbsNegValue(value);
                    }
                }
                var field1 = GetLinkValue(190, 595, 595000055);
                var field2 = GetLinkValue(190, 595, 595000193);
                SetField(190000036, sum1);
                SetField(190000043, sum2);
                SetField(190000037, field1);
                SetField(190000039, field2);
            }
            else
            {
                SetReadOnlyOnControls(false, false, 190000036, 190000037, 190000039, 190000043);
            }
        }

        /// <summary>
        /// Mult 1 of form 203 takes priority over mult 1 of 202. When both are linked, 190000031/33
        /// get 203000050/51, and the 202 sums are read but not written.
        /// </summary>
        private void GetValuesFromLinkedForms()
        {
            double sum1 = 0;
            double sum2 = 0;
            double sum3 = 0;
            double sum4 = 0;
            bool hasR3 = false;
            bool hasP1 = false;
            if (FormModel.IsLinkedTo(202, 1, 190, 1))
            {
                hasR3 = true;
                sum1 += GetField(202000040, 1);
                sum2 += GetField(202000041, 1);

            }
            if (FormModel.IsLinkedTo(203, 1, 190, 1))
            {
                hasP1 = true;
                sum3 += GetField(203000050, 1);
                sum4 += GetField(203000051, 1);
            }
            if (hasP1)
            {
                SetReadOnlyOnControls(true, true, 190000031, 190000033);
                SetField(190000031, sum3);
                SetField(190000033, sum4);
            }
            else if (hasR3)
            {
                SetReadOnlyOnControls(true, true, 190000031, 190000033);
                SetField(190000031, sum1);
                SetField(190000033, sum2);
            }
            else
            {
                // With neither form linked, the two fields are unlocked and keep their values.
                SetReadOnlyOnControls(false, false, 190000031, 190000033);
            }
        }
    }
}
