/*
 * Fills and maintains the worksheet for form 135. It prefills fields from application data and
 * from linked forms, and keeps the tax calculation in step as fields change. PreProcessForm sets
 * the barcode, phone and year fields, locks or unlocks fields by link state, and pulls totals from
 * linked 595 instances (GetValuesFromBLS) and 604 instances (GetValuesFromBPBF). SumAll then
 * copies values from form 137 when it is linked. ProcessControl validates edits and either flags
 * the open Skatteberakning dialog or recalculates directly. PrePostProcessForm offers to delete
 * conflicting forms and returns 1 if the user declines, and ProcessLeftButtonClicked opens the
 * form named by a link control.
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
using CoreCloudManager;


namespace Forms
{
    public class P_2_1 : WinSkattFormWorksheet
    {
        public P_2_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(135000799L, ApplicationInfo.FormInfo.GetWorkSheetBarCode(135L, "1")); // Få fram streckkoden

            // Prefill the phone number only while field 135000106 has not been edited by the user,
            // so a typed number survives later runs.
            if (!IsUserChangedField(135000106L))
                SetField(135000106L, WinSkattMain.Instance.BasInfo.TelephoneNo);

            // The period string is split on '-' and its first two parts go to the from and to
            // fields, e.g. "20230101-20231231" yields "20230101" and "20231231".
            if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
            {
                string[] year = WinSkattMain.Instance.AppData.RakenAr.Split('-');
                SetField(135000007L, year[0]);
                SetField(135000008L, year[1]);
            }

            // While mult 1 of form 137 is linked to this form, 135000012 and 135000013 are filled
            // by SumAll and locked; otherwise the user may edit them.
            if (FormModel.IsLinkedTo(137, 1, 135, 1))
                SetReadOnlyOnControls(true, true, 135000012, 135000013);
            else
                SetReadOnlyOnControls(false, false, 135000012, 135000013);

            // The linked-form pulls run before SumAll so that the calculation refresh it triggers
            // sees their results.
            GetValuesFromBLS();
            GetValuesFromBPBF();
            SetValuesFromBUF_Forms(135);

            SumAll();

            // Each link control gets the text that ProcessLeftButtonClicked later maps back to a
            // form number; 135000907 and 135000909 both carry BUFI.
            SetHyperlinkText(135000902, "BLS");
            SetHyperlinkText(135000903, "BUFS");
            SetHyperlinkText(135000904, "BUFH");
            SetHyperlinkText(135000905, "BUFL");
            SetHyperlinkText(135000907, "BUFI");
            SetHyperlinkText(135000909, "BUFI");
            SetHyperlinkText(135000908, "BPBF");
            WinSkattWarningManager.WinSkattWarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);

            // The combo boxes and layout are flagged for rebuild only when the calculation dialog
            // is open and IsFarProcess is false.
            if (WinSkattMain.Instance.SkatteberakningDialogOpen && !IsFarProcess)
            {
                Skatteberakning.UpdateComboBoxItems = true;
                Skatteberakning.Update_Layout = true;
            }

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override int PrePostProcessForm()
        {
            // Starts from the base result and becomes 1 if the user declines any deletion offered
            // below.
            int returnvalue = base.PrePostProcessForm();

            if (FormExist(137, 0) || FormExist(136, 0))
            {
                // A yes calls delete, with the worksheet tab, on mult 1 of both 137 and 136, even
                // when only one of them exists.
                if (QuickMessage.Show("Du har lagt upp R2 och/eller 2S i din deklaration. Dessa blanketter måste du plocka bort när du deklarerar en äkta bostadsrättsförening.\nVill du ta bort dem nu?").Equals(QuickMessage.ReturnValue.Yes))
                {
                    WinSkattMain.Instance.DeleteForm(137, 1, false, false);
                    WinSkattMain.Instance.DeleteTabItemToWorksheet(137, 1, false);
                    WinSkattMain.Instance.DeleteForm(136, 1, false, false);
                    WinSkattMain.Instance.DeleteTabItemToWorksheet(136, 1, false);
                }
                else
                    returnvalue = 1;
            }

            if (FormExist(410, 0))
            {
                if (QuickMessage.Show("Du har lagt upp en 4314 i din deklaration. Dessa blanketter måste du plocka bort när du har en INK2.\nVill du ta bort dem nu?").Equals(QuickMessage.ReturnValue.Yes))
                {
                    // Walks the mult numbers from the first until GetNextMultNoInForm returns 0,
                    // deleting each instance and its tab.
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

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 135000005:
                    CheckPersonNumber(controlNo);
                    break;
                case 135000007:
                case 135000008:
                    // Editing either year field marks both as user-changed before the date check.
                    SetUserChangedField(135000007, true);
                    SetUserChangedField(135000008, true);
                    CheckDate(controlNo);
                    break;
                case 135000034:
                    CheckDate(controlNo);
                    break;
                case 135000031:
                    // The value is passed through CTMath.PosValue and written back before the
                    // calculation is refreshed.
                    SetField(controlNo, CTMath.PosValue(GetField(controlNo)));
                    // With the calculation dialog open only its UpdateBerakning flag is set; with
                    // it closed, Skatteberakning.SumAll(false) recalculates at once. The cases
                    // below repeat this choice.
                    if (WinSkattMain.Instance.SkatteberakningDialogOpen)
                        Skatteberakning.UpdateBerakning = true;
                    else
                        Skatteberakning.SumAll(false);
                    break;
                case 135000906:
                    // Toggling 135000906 re-decides the lock on 135000012/13. With 137 linked, a
                    // tick while no 604 form exists shows the message and opens 604 mult 1.
                    if (FormModel.IsLinkedTo(137, 1, 135, 1))
                    {
                        SetReadOnlyOnControls(true, true, 135000012, 135000013);
                        if (IsXSet(controlNo) && !FormExist(604))
                        {
                            QuickMessage.Show("Du har på huvudblankett 2 kryssat för att bolaget är ett äkta privatbostadsföretag. Dessa företag beskattas enligt specialla regler. Använd gärna bilaga BPBF för beräkning av resultatet.", "Beskrivning:", QuickMessage.Type.OK);
                            WinSkattMain.Instance.ShowForm(604, 1);
                        }
                    }
                    else
                        SetReadOnlyOnControls(false, false, 135000012, 135000013);

                    // BPBF values and SumAll are rerun so the new tick state decides which source
                    // fills 135000012/13.
                    GetValuesFromBPBF();
                    SumAll();
                    break;
                case 135000021:
                    if (WinSkattMain.Instance.SkatteberakningDialogOpen)
                        Skatteberakning.UpdateBerakning = true;
                    else
                        Skatteberakning.SumAll(false);
                    // Besides the calculation refresh, this field also refreshes the form's
                    // warnings.
                    WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
                    break;
                case 135000012:
                case 135000013:
                case 135000023:
                case 135000024:
                case 135000052:
                case 135000062:
                case 135000064:
                case 135000065:
                case 135000072:
                case 135000074:
                case 135000077:
                case 135000082:
                case 135000086:
                case 135000088:
                    if (WinSkattMain.Instance.SkatteberakningDialogOpen)
                        Skatteberakning.UpdateBerakning = true;
                    else
                        Skatteberakning.SumAll(false);
                    break;
            }
            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            switch (controlNo)
            {
                case 135000902:
                case 135000903:
                case 135000904:
                case 135000905:
                case 135000907:
                case 135000908:
                case 135000909:
                    // The link text gives the target form number, and multNo starts as its first
                    // free instance.
                    string hyperlink = GetHyperlinkText(controlNo);
                    long id = 0;
                    long formNo = GetFormNoFromHyperlinkText(hyperlink);
                    long multNo = GetFirstFreeMultNoInForm(formNo);
                    Form thisForm = FormModel.GetForm(FormNo, MultNo);
                    // For an existing non-main form, the instance linked to this form wins.
                    // Otherwise a multiple form opens its first instance when the free mult is
                    // above 1, e.g. instances 1 and 2 exist, the free mult is 3, so instance 1
                    // opens.
                    if (FormExist(formNo) && !ApplicationInfo.FormInfo.IsMainForm(formNo))
                    {
                        if (FormModel.GetFirstFormLinkedToForm(formNo, thisForm) != null)
                            multNo = FormModel.GetFirstFormLinkedToForm(formNo, thisForm).MultNo;
                        else if (ApplicationInfo.FormInfo.IsMultiple(formNo) && multNo > 1)
                            multNo = GetFirstMultNoInForm(formNo);
                    }
                    // id is a control number on the target form, converted by ControlNoToFieldNo
                    // into the field ShowForm goes to.
                    switch (controlNo)
                    {
                        case 135000902:
                            id = 595000002L;
                            break;
                        case 135000903:
                            id = 560000004L;
                            break;
                        case 135000904:
                            id = 565000004L;
                            break;
                        case 135000905:
                            id = 570000004L;
                            break;
                        case 135000908:
                            id = 604;
                            break;
                        case 135000907:
                        case 135000909:
                            id = 575000004L;
                            break;
                    }
                    // For form 604 the form opens without a target field, so id is not used.
                    if (formNo == 604)
                        WinSkattMain.Instance.ShowForm(formNo, multNo);
                    else
                        WinSkattMain.Instance.ShowForm(formNo, 0, MainForm.ControlNoToFieldNo(id), multNo);
                    break;
                case 135000920:
                    // 135000920 always opens mult 1 of form 386.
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
        /// When form 595 is linked, four fields are locked and filled. Each 595 instance linked to
        /// mult 1 of this form adds its 595000047 to sum1 if zero or more, or passes it through
        /// CTMath.AbsNegValue into sum2 if negative; e.g. values 500 and 300 give sum1 800.
        /// </summary>
        public void GetValuesFromBLS()
        {
            if (IsLinked(135, 595))
            {
                SetReadOnlyOnControls(true, true, 135000021, 135000023, 135000024, 135000031);

                double sum1 = 0;
                double sum2 = 0;
                for (long mult = GetFirstMultNoInForm(595); mult != 0; mult = GetNextMultNoInForm(595, mult))
                {
                    if (FormModel.IsLinkedTo(595, mult, 135, 1))
                    {
                        double value = GetField(595000047, mult);
                        if (value >= 0)
                            sum1 += value;
                        else
                            sum2 += CTMath.AbsNegValue(value);
                    }
                }
                // Fields 135000023 and 135000024 take single values read through GetLinkValue, not
                // sums.
                var field1 = GetLinkValue(135, 595, 595000055);
                var field2 = GetLinkValue(135, 595, 595000193);
                SetField(135000021, sum1);
                SetField(135000031, sum2);
                SetField(135000023, field1);
                SetField(135000024, field2);
            }
            else
            {
                // Without the link the four fields are only unlocked; their values stay.
                SetReadOnlyOnControls(false, false, 135000021, 135000023, 135000024, 135000031);
            }
        }

        /// <summary>
        /// Sums 604000030 and 604000031 over every 604 instance linked to this form's own mult;
        /// haveValue records whether any was linked.
        /// </summary>
        public void GetValuesFromBPBF()
        {
            bool haveValue = false;
            double sum1 = 0;
            double sum2 = 0;

            for (long mult = GetFirstMultNoInForm(604); mult != 0; mult = GetNextMultNoInForm(604, mult))
            {
                if (FormModel.IsLinkedTo(604, mult, 135, GetMultNo()))
                {
                    haveValue = true;
                    sum1 += GetField(604000030, mult);
                    sum2 += GetField(604000031, mult);
                }
            }

            // Writes and locks 135000012/13 when 135000906 is ticked with a linked 604, or when
            // neither 137 nor 136 exists; in that second case, with no linked 604, both become 0.
            if ((IsXSet(135000906) && haveValue) || (!FormExist(137) && !FormExist(136)))
            {
                // Show-zero is turned on only when both sums are 0.
                if (sum1 == 0 && sum2 == 0)
                    SetShowZero(true, 135000012);
                else
                    SetShowZero(false, 135000012);

                SetField(135000012, sum1);
                SetField(135000013, sum2);
                SetReadOnlyOnControls(true, true, 135000012, 135000013);
            }
            // A tick without a linked 604 unlocks the fields. Because this runs after the block
            // above, it undoes that block's lock when neither 137 nor 136 exists.
            if (IsXSet(135000906) && !haveValue)
            {
                SetReadOnlyOnControls(false, false, 135000012, 135000013);
            }
        }

        /// <summary>
        /// Acts only when mult 1 of 137 is linked and 135000906 is unticked. 135000012 takes
        /// 137000066 when positive, otherwise 0, with show-zero only when both 137 values are 0.
        /// 135000013 takes 137000067, e.g. -50 and 100 give 0 without show-zero, and 100.
        /// </summary>
        public override void SumAll()
        {
            if (FormModel.IsLinkedTo(137, 1, 135, 1))
	        {
                double fromR2 = GetField(137000066, 1);

                double fromR3 = GetField(137000067, 1);
                if (!IsXSet(135000906))
                {
                    if (fromR2 > 0)
                    {
                        SetShowZero(false, 135000012);
                        SetField(135000012, fromR2);
                    }
                    else if (fromR2 == 0 && fromR3 == 0)
                    {
                        SetShowZero(true, 135000012);
                        SetField(135000012, 0);
                    }
                    else
                    {
                        SetShowZero(false, 135000012);
                        SetField(135000012, 0);
                    }

                    SetField(135000013, GetField(137000067, 1));
                }
	        }

            // The calculation refresh runs whether or not form 137 is linked.
            if (WinSkattMain.Instance.SkatteberakningDialogOpen)
                Skatteberakning.UpdateBerakning = true;
            else
                Skatteberakning.SumAll(false);
        }
    }
}
