/*
 * Builds and drives the tax calculation window. Open creates a window, configures it through
 * Initialize and shows it, while SumAll and CreateBerakning create a window that they never show
 * and use only to run Sum and related updates over form data. The static typeOfdebitering is
 * rewritten by SumAll for each form group it handles and is put back afterwards. Initialize sets
 * the owner window, reads the preview-print setting from the registry, collapses the tabs that do
 * not match the form number, wires events and combo boxes, and picks the tab from the preliminary
 * income year. Both static summing paths end by resetting flags on WinSkattMain.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WinSkattMainClass;

namespace SkatteberakningMain
{
    /// <summary>
    /// Interaction logic for Skatteberakning.xaml
    /// </summary>
    public partial class Skatteberakning : Window
    {
        /// <summary>
        /// Runs Initialize before Show, so the tab visibility, owner and event wiring are already
        /// set when the window first appears.
        /// </summary>
        public static void Open(long formNo)
        {
            Skatteberakning skatteberakning = new Skatteberakning();
            skatteberakning.Initialize(formNo);
            skatteberakning.Show();
        }

        /// <summary>
        /// Runs Sum for each form group whose form exists and whose skip field is not 1, in this
        /// order: P2, P2NY, P3, P3NY, P1, P1NY, then the two handelsbolag forms. The sumDialogs
        /// flag only changes the mode passed to Sum for the first six groups.
        /// </summary>
        public static void SumAll(bool sumDialogs = false)
        {
            // This instance is never shown and only serves as the target for the Sum calls below.
            Skatteberakning skatteberakning = new Skatteberakning();

            // typeOfdebitering is static and is overwritten by each group below, so its value is
            // kept here and restored after all groups have run.
            DebiteringsForteckning saveDebiteringsTyp = typeOfdebitering;

            // P2
            if (WinSkattMain.Instance.AnyForm.FormExist(905, 1))
            {
                // The debitering type depends on whether the text field contains "INK2": if it
                // does, the type is this year, otherwise next year. It is set before this group's
                // Sum runs.
                if (WinSkattMain.Instance.AnyForm.GetXField(905010003, 1).Contains("INK2"))
                    typeOfdebitering = DebiteringsForteckning.DebiteringThisYear;
                else
                    typeOfdebitering = DebiteringsForteckning.DebiteringNextYear;

                // A field value of exactly 1 skips loading and summing for this form, while any
                // other value, including 0, goes ahead.
                if (WinSkattMain.Instance.AnyForm.GetField(905000026, 1) != 1)
                {
                    // The group number passed here (3) matches the one that CreateBerakning passes
                    // to SetValuesToSB and GetValuesFromForms for the "BS" path.
                    WinSkattMain.Instance.AnyForm.GetValuesFromForms(3);
                    // When sumDialogs is true the mode passed to Sum is 0, otherwise 2. The same
                    // choice is repeated in every group that follows.
                    if (sumDialogs)
                        skatteberakning.Sum("BS", 0);
                    else
                        skatteberakning.Sum("BS", 2);
                }
            }

            // P2NY
            if (WinSkattMain.Instance.AnyForm.FormExist(915, 1))
            {
                // Same check as the P2 block, but it reads from form 915 and loads group 4 for the
                // "BSNY" sum.
                if (WinSkattMain.Instance.AnyForm.GetXField(915010003, 1).Contains("INK2"))
                    typeOfdebitering = DebiteringsForteckning.DebiteringThisYear;
                else
                    typeOfdebitering = DebiteringsForteckning.DebiteringNextYear;

                if (WinSkattMain.Instance.AnyForm.GetField(915000026, 1) != 1)
                {
                    WinSkattMain.Instance.AnyForm.GetValuesFromForms(4);
                    if (sumDialogs)
                        skatteberakning.Sum("BSNY", 0);
                    else
                        skatteberakning.Sum("BSNY", 2);
                }
            }

            // P3
            if (WinSkattMain.Instance.AnyForm.FormExist(920, 1))
            {
                // The P3 forms look for "INK3" instead of "INK2" to choose the debitering type.
                if (WinSkattMain.Instance.AnyForm.GetXField(920010003, 1).Contains("INK3"))
                    typeOfdebitering = DebiteringsForteckning.DebiteringThisYear;
                else
                    typeOfdebitering = DebiteringsForteckning.DebiteringNextYear;

                if (WinSkattMain.Instance.AnyForm.GetField(920000026, 1) != 1)
                {
                    // Loads group 5, which is the same group CreateBerakning uses for the "SS"
                    // path.
                    WinSkattMain.Instance.AnyForm.GetValuesFromForms(5);
                    if (sumDialogs)
                        skatteberakning.Sum("SS", 0); 
                    else
                        skatteberakning.Sum("SS", 2);
                }
            }

            // P3NY
            if (WinSkattMain.Instance.AnyForm.FormExist(925, 1))
            {
                // Same as P3, but for form 925, group 6 and the "SSNY" sum.
                if (WinSkattMain.Instance.AnyForm.GetXField(925010003, 1).Contains("INK3"))
                    typeOfdebitering = DebiteringsForteckning.DebiteringThisYear;
                else
                    typeOfdebitering = DebiteringsForteckning.DebiteringNextYear;

                if (WinSkattMain.Instance.AnyForm.GetField(925000026, 1) != 1)
                {
                    WinSkattMain.Instance.AnyForm.GetValuesFromForms(6);
                    if (sumDialogs)
                        skatteberakning.Sum("SSNY", 0);
                    else
                        skatteberakning.Sum("SSNY", 2);
                }
            }

            // P1
            if (WinSkattMain.Instance.AnyForm.FormExist(900, 1))
            {
                // The P1 forms read the debitering text from field 900010037 and the skip flag
                // from 900010111, not from the field numbers used by the P2 and P3 forms.
                if (WinSkattMain.Instance.AnyForm.GetXField(900010037, 1).Contains("INK1"))
                    typeOfdebitering = DebiteringsForteckning.DebiteringThisYear;
                else
                    typeOfdebitering = DebiteringsForteckning.DebiteringNextYear;

                if (WinSkattMain.Instance.AnyForm.GetField(900010111, 1) != 1)
                {
                    // Loads group 1, matching CreateBerakning's SetValuesToSB(1) and
                    // GetValuesFromForms(1) for "SB".
                    WinSkattMain.Instance.AnyForm.GetValuesFromForms(1);
                    if (sumDialogs)
                        skatteberakning.Sum("SB", 0);
                    else
                        skatteberakning.Sum("SB", 2);
                }
            }

            // P1NY
            if (WinSkattMain.Instance.AnyForm.FormExist(910, 1))
            {
                if (WinSkattMain.Instance.AnyForm.GetXField(910010037, 1).Contains("INK1"))
                    typeOfdebitering = DebiteringsForteckning.DebiteringThisYear;
                else
                    typeOfdebitering = DebiteringsForteckning.DebiteringNextYear;

                // Same as P1, but for form 910, group 2 and the "SBNY" sum.
                if (WinSkattMain.Instance.AnyForm.GetField(910010111, 1) != 1)
                {
                    WinSkattMain.Instance.AnyForm.GetValuesFromForms(2);
                    if (sumDialogs)        
                        skatteberakning.Sum("SBNY", 0);
                    else
                        skatteberakning.Sum("SBNY", 2);
                }
            }

            // P4 handelsbolag
            if (WinSkattMain.Instance.AnyForm.FormExist(370, 1) && WinSkattMain.Instance.AnyForm.GetField(370000005, 1) != 1)
            {
                // This block sets no debitering type and calls no GetValuesFromForms, so it runs
                // with whatever typeOfdebitering the last earlier block left, or the saved value
                // if no block ran. It always uses mode 2, whatever sumDialogs is.
                skatteberakning.Sum("SH", 2);
            }

            // P4 handelsbolag
            if (WinSkattMain.Instance.AnyForm.FormExist(375, 1) &&  WinSkattMain.Instance.AnyForm.GetField(375000005, 1) != 1)
            {
                // Always uses mode 0, whatever sumDialogs is, and also relies on the
                // typeOfdebitering left by the earlier blocks.
                skatteberakning.Sum("SHNY", 0);
            }

            // Restores the value saved at the start, so callers of SumAll do not see the
            // debitering type of the last summed form.
            typeOfdebitering = saveDebiteringsTyp;

            // Clears the other-window flag and turns popups back on for the navigation bar named
            // "nnbRight". If FindName returns null, the property access on the cast result throws.
            WinSkattMainClass.WinSkattMain.Instance.IsOtherWindowOpen = false;
            ((ActiproSoftware.Windows.Controls.Navigation.NavigationBar)WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("nnbRight")).IsPopupEnabled = true;
            // Unlike CreateBerakning, this clears the dialog flag unconditionally.
            WinSkattMainClass.WinSkattMain.Instance.SkatteberakningDialogOpen = false;
            // This only clears the local reference to the hidden window.
            skatteberakning = null;
        }

        /// <summary>
        /// For the seven handled form numbers, this picks the calculation type and combo items,
        /// reads the preliminary year, runs a first Sum in mode 0 and calls an update method with a
        /// flag. P1, P2 and P3 then push values with SetValuesToSB and sum again, in mode 2 if the
        /// Auto box is checked or mode 0 if not. Any other form number only resets the window
        /// flags.
        /// </summary>
        public static void CreateBerakning(long formNo)
        {
            Skatteberakning skatteberakning = new Skatteberakning();

            // These locals start at 0 and false because C# requires ref arguments to be definitely
            // assigned before GetPreliminarYear can fill them.
            long currentInkomstar = 0;
            long typOfYearForm = 0;
            bool yearIsSet = false;

            // This condition repeats the switch's case labels, so a form number outside these
            // seven never reaches the switch.
            if (formNo == 102 || formNo == 135 || formNo == 140 || formNo == 182 || formNo == 190 || formNo == 214 || formNo == 217)
            {
                switch (formNo)
                {
                    //P1
                    case 102:
                        skatteberakning.SetComboBoxItems("Fysiker");
                        skatteberakning.typeOfBerakning = TypeOfBerakning.Fysiker;
                        // The year is read before the first Sum. The flags it sets decide the
                        // update call that follows.
                        skatteberakning.GetPreliminarYear(ref currentInkomstar, ref typOfYearForm, ref yearIsSet);
                        skatteberakning.Sum("SB", 0);
                        string value = WinSkattMain.Instance.AnyForm.GetXField(900010037, 1);

                        // The flag passed is true only when the year is set, the year is 2016 or
                        // 2017, and the field lacks "INK1". For example, year 2017 with text
                        // "INK1" gives false, year 2017 without it gives true, and year 2018
                        // always gives false.
                        if (yearIsSet && (currentInkomstar == int.Parse("2017") || currentInkomstar == int.Parse("2016")))
                        {
                            skatteberakning.UpdateForPD4XXX(!value.Contains("INK1"));
                        }
                        else
                        {
                            skatteberakning.UpdateForPD4XXX(false);
                        }
                        // Values are pushed to group 1 before the Auto box is read. IsChecked is a
                        // nullable bool, so an indeterminate state (null) takes the manual branch.
                        WinSkattMain.Instance.AnyForm.SetValuesToSB(1);
                        if (skatteberakning.Fysiker_Auto.IsChecked == true)
                        {
                            // With Auto checked, the group is reloaded from the forms and summed
                            // in mode 2. Otherwise the existing values are summed in mode 0.
                            WinSkattMain.Instance.AnyForm.GetValuesFromForms(1);
                            skatteberakning.Sum("SB", 2);
                        }
                        else
                        {
                            skatteberakning.Sum("SB", 0);
                        }
                        break;
                    // Form numbers 135 and 182 share the P2 path and read field 905010003, the
                    // same text field SumAll checks for P2.
                    case 135: //P2
                    case 182:
                        skatteberakning.SetComboBoxItems("AktieBolag");
                        skatteberakning.typeOfBerakning = TypeOfBerakning.Aktiebolag;
                        skatteberakning.GetPreliminarYear(ref currentInkomstar, ref typOfYearForm, ref yearIsSet);
                        skatteberakning.Sum("BS", 0);
                        // The string is read after the first Sum and then tested for "INK2"
                        // together with the year, in the same way as the P1 case.
                        string xValue = WinSkattMain.Instance.AnyForm.GetXField(905010003, 1);
                        if (yearIsSet && (currentInkomstar == int.Parse("2017") || currentInkomstar == int.Parse("2016")))
                        {
                            skatteberakning.UpdateForPD4313(!xValue.Contains("INK2"));
                        }
                        else
                        {
                            skatteberakning.UpdateForPD4313(false);
                        }
                        
                        // Group 3 is pushed here and reloaded below when Auto is checked,
                        // mirroring SumAll's P2 block.
                        WinSkattMain.Instance.AnyForm.SetValuesToSB(3);
                        if (skatteberakning.Aktiebolag_Auto.IsChecked == true)
                        {
                            WinSkattMain.Instance.AnyForm.GetValuesFromForms(3);
                            skatteberakning.Sum("BS", 2);
                        }
                        else
                        {
                            skatteberakning.Sum("BS", 0);
                        }
                        break;
                    // Form numbers 190 and 214 share the P3 path, using group 5 and the "INK3"
                    // test on field 920010003.
                    case 190: //P3
                    case 214:
                        skatteberakning.SetComboBoxItems("Stiftelse");
                        skatteberakning.typeOfBerakning = TypeOfBerakning.Stiftelse;
                        skatteberakning.GetPreliminarYear(ref currentInkomstar, ref typOfYearForm, ref yearIsSet);
                        skatteberakning.Sum("SS", 0);
                        string xxValue = WinSkattMain.Instance.AnyForm.GetXField(920010003, 1);
                        if (yearIsSet && (currentInkomstar == int.Parse("2017") || currentInkomstar == int.Parse("2016")))
                        {
                            skatteberakning.UpdateForPD4313(!xxValue.Contains("INK3"));
                        }
                        else
                        {
                            skatteberakning.UpdateForPD4313(false);
                        }
                        
                        WinSkattMain.Instance.AnyForm.SetValuesToSB(5);
                        if (skatteberakning.Stiftelse_Auto.IsChecked == true)
                        {
                            WinSkattMain.Instance.AnyForm.GetValuesFromForms(5);
                            skatteberakning.Sum("SS", 2);
                        }
                        else
                        {
                            skatteberakning.Sum("SS", 0);
                        }
                        break;
                    // Form numbers 140 and 217 share the handelsbolag path. It has no
                    // SetValuesToSB or Auto check, and it runs Sum("SH", 0) both before and after
                    // UpdateForPD4313.
                    case 140:
                    case 217: //P4
                        skatteberakning.SetComboBoxItems("Handelsbolag");
                        skatteberakning.typeOfBerakning = TypeOfBerakning.Handelsbolag;
                        skatteberakning.GetPreliminarYear(ref currentInkomstar, ref typOfYearForm, ref yearIsSet);
                        skatteberakning.Sum("SH", 0);

                        // The handelsbolag path reads field 370000003 and tests it for "INK4".
                        string yyValue = WinSkattMain.Instance.AnyForm.GetXField(370000003, 1);

                        if (yearIsSet && (currentInkomstar == int.Parse("2017") || currentInkomstar == int.Parse("2016")))
                        {
                            skatteberakning.UpdateForPD4313(!yyValue.Contains("INK4"));
                        }
                        else
                        {
                            skatteberakning.UpdateForPD4313(false);
                        }
                        skatteberakning.Sum("SH", 0);
                        break;
                }
            }

            // Resets the same main-window state as SumAll, for any form number, including those
            // the switch skipped.
            WinSkattMainClass.WinSkattMain.Instance.IsOtherWindowOpen = false;
            ((ActiproSoftware.Windows.Controls.Navigation.NavigationBar)WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("nnbRight")).IsPopupEnabled = true;
            // When Skatteberakning.Instance is set, SkatteberakningDialogOpen is left unchanged.
            // It is cleared only when Instance is null.
            if (Skatteberakning.Instance == null)
                WinSkattMainClass.WinSkattMain.Instance.SkatteberakningDialogOpen = false;
            skatteberakning = null;
        }

        //Initialize
        public void Initialize(long formNo)
        {
            // Starts from appearance INVALID. When another form is active and the appearance is
            // CENTER, that value is kept and the worksheet is switched to VÄNSTER while the dialog
            // is in use.
            lastWorsheetAppearance = CoreMain.MainCore.WorksheetAppearanceEnum.INVALID;
            if (WinSkattMain.Instance.ActiveForm != null)
            {
                if (WinSkattMain.Instance.ActiveForm.FormNo != 1 && WinSkattMain.Instance.WorksheetAppearance == CoreMain.MainCore.WorksheetAppearanceEnum.CENTER)
                {
            lastWorsheetAppearance = WinSkattMain.Instance.WorksheetAppearance;
                    WinSkattMain.Instance.SetWorksheetAppearanceStatus(CoreMain.MainCore.WorksheetAppearanceEnum.VÄNSTER);
                }
            }


            // The dialog is owned by the main window when that window owns nothing. Otherwise it
            // is owned by the window at the last index of the main window's OwnedWindows.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }


            // "0" is the default written to the registry when the preview setting is missing, so a
            // first run starts with preview off.
            string s="0";

            CoreUtilities.ModifyRegistry reg = WinSkattMain.Instance.GetRegistry(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar");

            if(reg.Read("ForhandsgranskaUtskriftSB")==null)
                reg.Write("ForhandsgranskaUtskriftSB", s);
            // The value is read back after the optional write, so s holds the stored setting. All
            // eight preview boxes share it: "0" unchecks them and any other string checks them.
            s = reg.Read("ForhandsgranskaUtskriftSB");

            Fysiker_forhandsgranska.IsChecked = (s == "0") ? false : true;
            FysikerNY_forhandsgranska.IsChecked = (s == "0") ? false : true;
            AB_forhandsgranska.IsChecked = (s == "0") ? false : true;
            AktiebolagNY_forhandsgranska.IsChecked = (s == "0") ? false : true;
            HB_forhandsgranska.IsChecked = (s == "0") ? false : true;
            HBNY_forhandsgranska.IsChecked = (s == "0") ? false : true;
            Stiftelse_forhandsgranska.IsChecked = (s == "0") ? false : true;
            StiftelseNY_forhandsgranska.IsChecked = (s == "0") ? false : true;

            // This year is compared in every case below to choose between the base tab and the NY
            // tab.
            long preliminarInkomstAr = GetYearFromActivePrelForm();

            // 409 is accepted here in addition to the seven form numbers handled by
            // CreateBerakning. Every other number falls to the final branch, which keeps all tabs
            // visible.
            if (formNo == 102 || formNo == 135 || formNo == 140 || formNo == 182 || formNo == 190 || formNo == 214 || formNo == 217 || formNo == 409)
            {
                switch (formNo)
                {
                    case 102: //P1
                        // Only the two Fysiker tabs stay visible. Tab indices come in pairs: 0/1
                        // Fysiker, 2/3 Aktiebolag, 4/5 Stiftelse and 6/7 handelsbolag, with the
                        // odd index being the NY tab.
                        Aktiebolag.Visibility = Visibility.Collapsed;
                        AktieBolag_NY.Visibility = Visibility.Collapsed;
                        SS.Visibility = Visibility.Collapsed;
                        Stiftelse_NY.Visibility = Visibility.Collapsed;
                        HB_Item.Visibility = Visibility.Collapsed;
                        HB_ItemNY.Visibility = Visibility.Collapsed;
                        SetupEvents("Fysiker");
                        SetComboBoxItems("Fysiker");
                        // Year 2018 or 2019 selects the NY tab, index 1. Any other year, including
                        // 0, selects index 0.
                        if (preliminarInkomstAr == int.Parse("2018") || preliminarInkomstAr == int.Parse("2018") + 1)
                        {
                            tabControl.SelectedIndex = 1;
                            FysikerNY.Focus();
                        }
                        else
                        {
                            tabControl.SelectedIndex = 0;
                            Fysiker.Focus();
                        }
                        break;
                    case 135: //P2
                    case 182:
                        // Only the Aktiebolag tabs stay visible. The year test picks index 3 for
                        // 2018 or 2019 and index 2 otherwise.
                        Fysiker.Visibility = Visibility.Collapsed;
                        FysikerNY.Visibility = Visibility.Collapsed;
                        SS.Visibility = Visibility.Collapsed;
                        Stiftelse_NY.Visibility = Visibility.Collapsed;
                        HB_Item.Visibility = Visibility.Collapsed;
                        HB_ItemNY.Visibility = Visibility.Collapsed;
                        SetupEvents("AktieBolag");
                        SetComboBoxItems("AktieBolag");
                        if (preliminarInkomstAr == int.Parse("2018") || preliminarInkomstAr == int.Parse("2018") + 1)
                        {
                            tabControl.SelectedIndex = 3;
                            AktieBolag_NY.Focus();
                        }
                        else
                        {
                            tabControl.SelectedIndex = 2;
                            Aktiebolag.Focus();
                        }
                        break;
                    case 190: //P3
                    case 214:
                        // Only the Stiftelse tabs stay visible, with index 5 for 2018 or 2019 and
                        // index 4 otherwise.
                        Aktiebolag.Visibility = Visibility.Collapsed;
                        AktieBolag_NY.Visibility = Visibility.Collapsed;
                        Fysiker.Visibility = Visibility.Collapsed;
                        FysikerNY.Visibility = Visibility.Collapsed;
                        HB_Item.Visibility = Visibility.Collapsed;
                        HB_ItemNY.Visibility = Visibility.Collapsed;
                        SetupEvents("Stiftelse");
                        SetComboBoxItems("Stiftelse");
                        if (preliminarInkomstAr == int.Parse("2018") || preliminarInkomstAr == int.Parse("2018") + 1)
                        {
                            tabControl.SelectedIndex = 5;
                            Stiftelse_NY.Focus();
                        }
                        else
                        {
                            tabControl.SelectedIndex = 4;
                            SS.Focus();
                        }
                        break;
                    case 140:
                    case 217: //P4
                        // Only the handelsbolag tabs stay visible, with index 7 for 2018 or 2019
                        // and index 6 otherwise.
                        Aktiebolag.Visibility = Visibility.Collapsed;
                        AktieBolag_NY.Visibility = Visibility.Collapsed;
                        Fysiker.Visibility = Visibility.Collapsed;
                        FysikerNY.Visibility = Visibility.Collapsed;
                        SS.Visibility = Visibility.Collapsed;
                        Stiftelse_NY.Visibility = Visibility.Collapsed;
                        SetupEvents("HB");
                        SetComboBoxItems("HB");
                        if (preliminarInkomstAr == int.Parse("2018") || preliminarInkomstAr == int.Parse("2018") + 1)
                        {
                            tabControl.SelectedIndex = 7;
                            HB_ItemNY.Focus();
                        }
                        else
                        {
                            tabControl.SelectedIndex = 6;
                            HB_Item.Focus();
                        }
                        break;
                            // For form 409 the Fysiker tabs are always hidden. The remaining tabs
                            // are chosen from the declaration type worked out from the person
                            // number, which is computed again in each branch that is tested.
                            case 409:
                        Fysiker.Visibility = Visibility.Collapsed;
                        FysikerNY.Visibility = Visibility.Collapsed;
                        string personnummer = WinSkattMain.Instance.BasInfo.PersonNo;
                        // The P2 declaration type keeps the Aktiebolag tabs, with the same year
                        // rule as the 135/182 case.
                        if (WinSkattMain.GetTypeOfDeclaration(personnummer) == WinSkattMain.DeclarationType.P2)
                        {
                            SS.Visibility = Visibility.Collapsed;
                            Stiftelse_NY.Visibility = Visibility.Collapsed;
                            HB_Item.Visibility = Visibility.Collapsed;
                            HB_ItemNY.Visibility = Visibility.Collapsed;
                            SetupEvents("AktieBolag");
                            SetComboBoxItems("AktieBolag");
                            if (preliminarInkomstAr == int.Parse("2018") || preliminarInkomstAr == int.Parse("2018") + 1)
                            {
                                tabControl.SelectedIndex = 3;
                                AktieBolag_NY.Focus();
                            }
                            else
                            {
                                tabControl.SelectedIndex = 2;
                                Aktiebolag.Focus();
                            }
                        }
                        else if (WinSkattMain.GetTypeOfDeclaration(personnummer) == WinSkattMain.DeclarationType.P3)
                        {
                            Aktiebolag.Visibility = Visibility.Collapsed;
                            AktieBolag_NY.Visibility = Visibility.Collapsed;
                            HB_Item.Visibility = Visibility.Collapsed;
                            HB_ItemNY.Visibility = Visibility.Collapsed;
                            SetupEvents("Stiftelse");
                            SetComboBoxItems("Stiftelse");
                            if (preliminarInkomstAr == int.Parse("2018") || preliminarInkomstAr == int.Parse("2018") + 1)
                            {
                                tabControl.SelectedIndex = 5;
                                Stiftelse_NY.Focus();
                            }
                            else
                            {
                                tabControl.SelectedIndex = 4;
                                SS.Focus();
                            }
                        }
                        else if (WinSkattMain.GetTypeOfDeclaration(personnummer) == WinSkattMain.DeclarationType.P4)
                        {
                            Aktiebolag.Visibility = Visibility.Collapsed;
                            AktieBolag_NY.Visibility = Visibility.Collapsed;
                            SS.Visibility = Visibility.Collapsed;
                            Stiftelse_NY.Visibility = Visibility.Collapsed;
                            SetupEvents("HB");
                            SetComboBoxItems("HB");
                            if (preliminarInkomstAr == int.Parse("2018") || preliminarInkomstAr == int.Parse("2018") + 1)
                            {
                                tabControl.SelectedIndex = 7;
                                HB_ItemNY.Focus();
                            }
                            else
                            {
                                tabControl.SelectedIndex = 6;
                                HB_Item.Focus();
                            }
                        }
                        else 
                        {
                            // Any other declaration type leaves the three company families visible
                            // and wired, and selects tab 2 whatever the year is.
                            SetupEvents("AktieBolag");
                            SetupEvents("Stiftelse");
                            SetupEvents("HB");
                            SetComboBoxItems("Stiftelse");
                            SetComboBoxItems("HB");
                            SetComboBoxItems("AktieBolag");
                            tabControl.SelectedIndex = 2;
                            Aktiebolag.Focus();
                        }
                        break;

                }
            }
            else
            {
                // Form numbers outside the handled list leave every tab visible, wire all four
                // families and start on tab 0 whatever the year is.
                tabControl.SelectedIndex = 0;
                SetupEvents("AktieBolag");
                SetupEvents("Stiftelse");
                SetupEvents("Fysiker");
                SetupEvents("HB");
                SetComboBoxItems("Fysiker");
                SetComboBoxItems("Stiftelse");
                SetComboBoxItems("HB");
                SetComboBoxItems("AktieBolag");
                Fysiker.Focus();
            }

            // Removing the handler before adding it means Update_Rendering is attached only once,
            // even if Initialize runs more than once on the same window.
            CompositionTarget.Rendering -= Update_Rendering;
            CompositionTarget.Rendering += Update_Rendering;

            // Runs last, after the tabs, events and combo boxes have been set up.
            CheckRadionButtonStatus();

        }
    }
}
