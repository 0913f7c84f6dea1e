/*
 * Drives the first page of a multi-page worksheet whose other pages are P_N3A_2 and P_N3A_3, all
 * sharing the P_N3A base. PreProcessForm pulls values from linked forms and runs the net
 * calculations. ProcessControl maps each edited field to a recalculation, a validation message, or
 * a refresh of linked forms 102, 730 and 650, and it updates UpdateSGI_Inkomst after every edit.
 * Several limits read page 2 fields (196005032, 196005042) and a page 3 X field (196010037).
 * PreProcessControl captures the old value of 196000038 so that ProcessControl can detect a change
 * from zero. Right-click menus fill fields with computed defaults and then re-run ProcessControl
 * for them.
 */
using ActiproSoftware.Windows.Controls;
using CommonWinSkattFunctions;
using System;
using System.Windows;
using WinSkattMainClass;
using CoreTableModel;
using CoreFormModel;
using CoreCommonTypes;
using CoreSharedResources;


using CoreMainForm;
using System.Xml.Serialization;
using CoreConversionManager;
using Microsoft.Win32;
using CoreFileSerializer;
using CoreSharedResources.Dialogs;
using CoreWarningManager;
using CoreMain;
using CoreImportExport;
using CoreInfo;
using System.Printing;
using System.Windows.Threading;

namespace Forms
{
    public class P_N3A_1 : P_N3A
    {
        /// <summary>
        /// Holds 196000038 as it was before the current edit. It is set only in PreProcessControl
        /// and read only when ProcessControl handles 196000038.
        /// </summary>
        private double value;
        public P_N3A_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }


        
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Both barcodes are written here, page 1's and page 2's.
            SetField(196000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(196, "1"));
            SetField(196005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(196, "2"));

            // The period is taken from the basic data only while neither date field has been
            // edited by the user. ProcessControl clears those flags when a date field is emptied,
            // which restores this automatic behaviour.
            if (IsUserChangedField(196000008) == false && IsUserChangedField(196000009) == false)
            {
                SetRYearFromBasUppg(196000008, 196000009, GetMultNo());
            }

            // The values are fetched first, so that CalculateNettoIntakten and the 196000045
            // formula work on current data.
            GetIncomeFromHB();
            GetValuesFromK15B();
            GetValuesFromN4();
            GetValuesFromBPN();
            CalculateNettoIntakten(false);
            // 196000045 = (039 + 042 + 043) - (040 + 026 + 027 + 044). For example, (100 + 20 + 0)
            // - (30 + 10 + 0 + 5) = 75.
            SetField(196000045, SumFields(new long[] { 196000039, 196000042, 196000043 }) - SumFields(new long[] { 196000040, 196000026, 196000027, 196000044 }));

            SetReadOnlyOnControl(196000940, true, true);
            UpdateSGI_Inkomst();

            // The INK1 link is enabled only when the main form number is 102 or 0. Clicking it
            // opens form 102 (see ProcessLeftButtonClicked).
            if (GetMainForm() == 102 || GetMainForm() == 0)
            {
                EnableControls(true, new long[] { 196000900 });
                SetHyperlinkText(196000900, "INK1");

            }
            else
            {
                EnableControls(false, new long[] { 196000900 });
            }

            SetHyperlinkText(196000941, "Hämta från HB");
            EnableControl(196000941, false);

            // These seven popup menus correspond to the seven controls that
            // ProcessRightMouseButtonDown handles.
            InitializePopupMenu(196000033);
            InitializePopupMenu(196000038);
            InitializePopupMenu(196000040);
            InitializePopupMenu(196000026);
            InitializePopupMenu(196000027);
            InitializePopupMenu(196000046);
            InitializePopupMenu(196000047);
            
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override int PreProcessControl(long controlNo)
        {
            base.PreProcessControl(controlNo);
            // Only 196000038 needs its value from before the edit. ProcessControl compares against
            // it when deciding whether to offer a BPF form.
            switch (controlNo)
            {
                case 196000038:
                    value = GetField(196000038);
                    break;
            }

            return 0;
        }

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 196000008:
                case 196000009:
                    CheckRYear(controlNo, 196000009);
                    // The user-changed flag follows the field's content: emptying a date field
                    // hands it back to the automatic year from the basic data in the next
                    // statement.
                    if (EmptyField(controlNo) == true)
                    {
                        SetUserChangedField(controlNo, false);
                    }
                    else
                    {
                        SetUserChangedField(controlNo, true);
                    }
                    if (IsUserChangedField(196000008) == false && IsUserChangedField(196000009) == false)
                    {
                        SetRYearFromBasUppg(196000008, 196000009, GetMultNo());
                    }
                    CalculateFordelningsUnderlagRF();
                    break;

                case 196000902:
                case 196000903:

                    GetIncomeFromHB();
                    break;

                case 196000910:
                case 196000911:
                case 196000912:
                    CalculateNettoIntakten(false);
                    break;


                // After validation, the warning list for this form instance is refreshed so that
                // person-number messages appear or disappear immediately.
                case 196000004: // PersonNr

                    CheckPersonNumber(controlNo);
                    WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
                    break;

                case 196000005:
                    CheckDate(controlNo);
                    break;

                case 196000011:
                    CalculateNettoIntakten();
                    SumLinkedForms(102, 196, false);
                    break;

                case 196000013:
                case 196000014:
                case 196000015:
                case 196000016:
                case 196000017:
                case 196000018:
                case 196000022:
                case 196000023:
                    // When form 190 is linked to 196, 196000018 is forced to 0 before
                    // recalculating, whichever of these fields was edited.
                    if (IsLinked(190, 196))
                        SetField(196000018, 0);
                    CalculateNettoIntakten();
                    break;

                case 196000034:
                    CalculateNettoIntakten();
                    break;

                case 196000019:
                case 196000021:
                case 196000028:
                case 196000031:
                case 196000033:
                case 196000060:
                case 196000061:


                    // These are warnings only, and 196000033 keeps its value. Exceeding the page 2
                    // amount 196005032 takes precedence. For example, 50000 against 40000 shows
                    // the first message, and the second comparison is then skipped. The comparison
                    // against 196000031 is skipped when page 3's 196010037 is marked.
                    if (GetField(196000033) > GetField(196005032))
                    {
                        QuickMessage.Show("Räntefördelningen överstiger det positiva räntefördelningsbeloppet angett på sidan 2.", QuickMessage.Image.Exclamation);
                    }
                        
                    else if (GetField(196000033) > CTMath.PosValue(GetField(196000031)) && !IsXSet(196010037))
                        QuickMessage.Show("Räntefördelningen överstiger överskottet.", QuickMessage.Image.Exclamation);


                    CalculateNettoIntakten();
                    break;
               

                case 196000058:
                case 196000059:
                    GetIncomeFromHB();
                    CalculateNettoIntakten();
                    break;

                case 196000053:

                    CalculateNettoIntakten();
                    break;

                case 196000041:
                case 196000052:

                    CalculateNettoIntakten();
                    if (controlNo == 196000041) SumLinkedForms(196, 730, true);
                    break;

                case 196000036:
                case 196000038:

                    // The cap is 0.3 × CTMath.PosValue(196000036), rounded, so a PosValue of
                    // 100000 gives 30000 and a 40000 entry is cut to 30000. An edit to 196000036
                    // can lower 196000038 silently, because the message appears only when
                    // 196000038 itself was edited.
                    if (GetField(196000038) > CTMath.Round(CTMath.PosValue(GetField(196000036)) * 0.3))
                    {
                        if (controlNo == 196000038)
                            QuickMessage.Show("Avsättningen överstiger 30 % av överskottet", QuickMessage.Image.Exclamation);
                        SetField(196000038, CTMath.Round(CTMath.PosValue(GetField(196000036)) * 0.3));
                    }
                    CalculateExpMedel();
                    CalculateNettoIntakten(true);
                    if (controlNo == 196000038)
                    {
                        // The BPF question is asked only if the field went from 0 to non-zero in
                        // this edit and no form 730 exists yet. Short-circuit evaluation keeps the
                        // dialog from appearing otherwise. Form 730 and its tab are created only
                        // on Yes. The linked-form sum below runs in every case.
                        if (value == 0 && GetField(controlNo) != 0 && GetFirstMultNoInForm(730) == 0 &&
                            QuickMessage.Show("Du begär avsättning till periodiseringsfond. Du har ingen bilaga BPF kopplad. Den bilagan är bra för att bättre ha kontroll på dina framtida återföringar. Vill du att programmet ska skapa en sådan bilaga?", "", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "") == QuickMessage.ReturnValue.Yes)
                        {
                            WinSkattMain.Instance.CreateForm(730, 1);
                            WinSkattMain.Instance.CreateTabItemToWorksheet(730, 1);
                        }
                        SumLinkedForms(196, 730, true);
                    }
                    break;

                case 196000039:
                case 196000040:

                    // 196000040 is capped at CTMath.PosValue of the smaller of the surplus
                    // 196000039 and the ceiling 196005042 from page 2. The message and the reset
                    // happen together.
                    if (GetField(196000040) > CTMath.PosValue(CTMath.MinValue(GetField(196000039), GetField(196005042))))
                    {
                        QuickMessage.Show("Avsättningen överstiger överskottet ovan eller takbeloppet enligt punkt 55.", QuickMessage.Image.Exclamation);
                        SetField(196000040, CTMath.PosValue(CTMath.MinValue(GetField(196000039), GetField(196005042))));
                    }
                    CalculateExpMedel();
                    CalculateNettoIntakten(true);
                    break;

                case 196000042:
                    CalculateExpMedel();
                    CalculateNettoIntakten(true);
                    break;

                case 196000043:
                case 196000044:
                case 196000045:
                case 196000046:

                    // A negative 196000046 loses its user-changed flag, so
                    // CalculateFordelningsUnderlagRF2 is free to set it again.
                    if (controlNo == 196000046)
                    {
                        CheckPercent(196000046);
                    }
                        
                    if (GetField(196000046) < 0)
                        SetUserChangedField(196000046, false);

                    CalculateFordelningsUnderlagRF2();
                    CalculateNettoIntakten();
                    break;

                case 196000026:
                case 196000027:   // Fördelningsunderlaget
                case 196000047:
                case 196000048:
                case 196000049:
                case 196000050:
                case 196000051:
                case 196000054:
                case 196000057:

                    if (controlNo == 196000026 || controlNo == 196000027)
                    {
                        // The message is only a warning, and the distribution-base fields keep
                        // their value when 196000011 is "X".
                        if (GetXField(196000011) == "X")
                            QuickMessage.Show("Ej för passiv näringsverksamhet.", QuickMessage.Image.Exclamation);
                    }
                    CalculateFordelningsUnderlagRF2();
                    CalculateNettoIntakten();

                    // Form 650 depends on these fields. A template instance for its first page is
                    // built and run through PreProcessForm and SumAll, so that its totals reflect
                    // the new values without the user opening it.
                    if (FormExist(650))
                    {
                        Form f = FormModel.GetForm(650, 1);
                        FormControlEvent fce = WinSkattMainClass.WinSkattMain.Instance.CreateTemplateForm(f.GetFirstPageNo(), f.MultNo);
                        fce.PreProcessForm();
                        fce.SumAll();
                    }

                    break;

                case 196010023:

                    CalculateIngangsvardeHB();
                    CalculateNettoIntakten(true);
                    break;







            }
            // Runs after every control, including those with no case above.
            UpdateSGI_Inkomst();



            return 0;
        }

        /// <summary>
        /// 196000900 opens form 102 at the page and field of control 102005041. 196000941 fetches
        /// the HB values.
        /// </summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            switch (controlNo)
            {
                case 196000900:
                    WinSkattMain.Instance.ShowForm(102, MainForm.ControlNoToPageNo(102005041), MainForm.ControlNoToFieldNo(102005041), 1);
                    break;

                case 196000941:                    
                    GetValuesFromHB();
                    break;
            }

            return 0;
        }
        /// <summary>
        /// Each menu choice writes a value and, in most cases, re-enters ProcessControl, so the
        /// same caps, warnings and recalculations apply as for typed input.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            switch (controlNo)
            {
                case 196000026:
                    switch (choice)
                    {
                        // Choices 1–4 take all, half, a third (0.3333) or a quarter of field
                        // 650000139 from form 650, copy 1. For example, 90000 with choice 3 gives
                        // 29997. ProcessControl runs even when form 650 is missing. Any other
                        // choice does nothing.
                        case 1:
                            if (FormExist(650, 1))
                                SetField(controlNo, GetField(650000139, 1));
                            ProcessControl(controlNo);
                            break;
                        case 2:
                            if (FormExist(650, 1))
                                SetField(controlNo, GetField(650000139, 1) * 0.5);
                            ProcessControl(controlNo);
                            break;
                        case 3:
                            if (FormExist(650, 1))
                                SetField(controlNo, GetField(650000139, 1) * 0.3333);
                            ProcessControl(controlNo);
                            break;
                        case 4:
                            if (FormExist(650, 1))
                                SetField(controlNo, GetField(650000139, 1) * 0.25);
                            ProcessControl(controlNo);
                            break;
                    }
                    break;

                case 196000027:
                    // Clearing the user-changed flag lets the calculation triggered by
                    // ProcessControl overwrite the field with its computed value.
                    SetUserChangedField(controlNo, false);
                    ProcessControl(controlNo);
                    break;
                case 196000033:
                    // This local value shadows the field of the same name, and the field is left
                    // as it was. 196000033 is set to the smaller of 196000031 and 196005032 only
                    // when 196005028 is non-zero. This path calls CalculateNettoIntakten directly,
                    // not ProcessControl, so the 196000033 warnings and UpdateSGI_Inkomst do not
                    // run.
                    double value = GetField(196005028);
                    if (value != 0)
                    {
                        SetField(196000033, CTMath.MinValue(GetField(196000031), GetField(196005032)));
                    }
                    CalculateNettoIntakten(false);
                    break;



                case 196000038:
                    // PreProcessControl is not called on this path, so the field value still holds
                    // whatever it last captured. That decides whether ProcessControl offers to
                    // create a BPF form.
                    SetField(controlNo, CTMath.Round(CTMath.PosValue(GetField(196000036)) * 0.3));
                    ProcessControl(controlNo);
                    break;

                case 196000040:
                    SetField(controlNo, CTMath.PosValue(CTMath.MinValue(GetField(196000039), GetField(196005042))));
                    ProcessControl(controlNo);
                    break;

                case 196000046:
                case 196000047:
                    // Both fields go back to their computed values in the same way as 196000027.
                    SetUserChangedField(controlNo, false);
                    ProcessControl(controlNo);
                    break;
                
            }
            return 0;
        }
    }
}
