/*
 * Handles the clicks on the tax calculation window. Each handler switches on typeOfBerakning to
 * pick that type's controls, AnyForm field ids and Sum key, such as "BS" or "SBNY". Each tax
 * dialog is used in the same order: it is built with this window, initialised and shown with
 * ShowDialog. ProcessDialog and SumCurrentBerakning run only when the dialog class's static Cancel
 * flag is false. The radio buttons switch a type between automatic and manual mode, write the mode
 * as 1 or 0 with SetField and change the transfer control's visibility. The print handlers
 * recompute first, then preview or print depending on one registry value shared by all eight
 * preview checkboxes.
 */
using CommonWinSkattFunctions;
using CoreMain;
using CorePrintEngine;
using CoreSharedResources;
using CoreUtilities;
using CoreWarningManager;
using SkatteberakningDialogs;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WinSkattDialogs;
using WinSkattMainClass;

namespace SkatteberakningMain
{
    /// <summary>
    /// Interaction logic for Skatteberakning.xaml
    /// </summary>
    public partial class Skatteberakning : Window
    {
        /// <summary>
        /// The current typeOfBerakning decides which pair of Auto and Manuellt buttons matters.
        /// Clicks on another type's buttons, or events where the button is not checked, match no
        /// branch and only mark the event handled. Auto sets the transfer control to Hidden, which
        /// keeps its layout space. Manuellt sets it to Collapsed, which removes that space.
        /// </summary>
        private void RadionButton_Clicked(System.Object sender, RoutedEventArgs e)
        {
            RadioButton cb = sender as RadioButton;
            // A sender that is not a RadioButton returns here without setting e.Handled.
            if (cb == null)
                return;
            switch (typeOfBerakning)
            {
                case TypeOfBerakning.Aktiebolag:
                    if (cb.Name == Aktiebolag_Auto.Name && cb.IsChecked == true)
                    {
                        Aktiebolag_Transfer.Visibility = Visibility.Hidden;
                        // In Auto mode GetValuesFromForms is called before SetField and Sum, so it
                        // has completed before the sum runs. The argument differs per type: 3
                        // here, then 4, 5, 6, 1 and 2 in the other non-Handelsbolag cases.
                        WinSkattMain.Instance.AnyForm.GetValuesFromForms(3L);
                        // The value written is the Manuellt button's state, not the Auto button's.
                        // After an Auto click it stores 0 and after a Manuellt click it stores 1.
                        // Nothing is written when FormExist returns false.
                        if (WinSkattMain.Instance.AnyForm.FormExist(905L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(905000026L, Aktiebolag_Manuellt.IsChecked == true ? 1 : 0, 1);
                        // The Auto path passes 2 as Sum's second argument, the same value
                        // SumCurrentBerakning uses when skipDialogs is true.
                        Sum("BS", 2);
                    }
                    if (cb.Name == Aktiebolag_Manuellt.Name && cb.IsChecked == true)
                    {
                        // The Manuellt path only collapses the control and stores the flag. No Sum
                        // call follows in this branch.
                        Aktiebolag_Transfer.Visibility = Visibility.Collapsed;
                        if (WinSkattMain.Instance.AnyForm.FormExist(905L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(905000026L, Aktiebolag_Manuellt.IsChecked == true ? 1 : 0, 1);
                    }
                    break;
                case TypeOfBerakning.AktiebolagNY:
                    if (cb.Name == Aktiebolag_AutoNY.Name && cb.IsChecked == true)
                    {
                        Aktiebolag_TransferNY.Visibility = Visibility.Hidden;
                        WinSkattMain.Instance.AnyForm.GetValuesFromForms(4L);
                        if (WinSkattMain.Instance.AnyForm.FormExist(915L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(915000026L, Aktiebolag_ManuelltNY.IsChecked == true ? 1 : 0, 1);
                        Sum("BSNY", 2);
                    }
                    if (cb.Name == Aktiebolag_ManuelltNY.Name && cb.IsChecked == true)
                    {
                        Aktiebolag_TransferNY.Visibility = Visibility.Collapsed;
                        if (WinSkattMain.Instance.AnyForm.FormExist(915L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(915000026L, Aktiebolag_ManuelltNY.IsChecked == true ? 1 : 0, 1);
                    }
                    break;
                case TypeOfBerakning.Stiftelse:
                    if (cb.Name == Stiftelse_Auto.Name && cb.IsChecked == true)
                    {
                        Stiftelse_Transfer.Visibility = Visibility.Hidden;
                        WinSkattMain.Instance.AnyForm.GetValuesFromForms(5L);
                        if (WinSkattMain.Instance.AnyForm.FormExist(920L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(920000026L, Stiftelse_Manuellt.IsChecked == true ? 1 : 0, 1);
                        Sum("SS", 2);
                    }
                    if (cb.Name == Stiftelse_Manuellt.Name && cb.IsChecked == true)
                    {
                        Stiftelse_Transfer.Visibility = Visibility.Collapsed;
                        if (WinSkattMain.Instance.AnyForm.FormExist(920L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(920000026L, Stiftelse_Manuellt.IsChecked == true ? 1 : 0, 1);
                    }
                    break;
                case TypeOfBerakning.StiftelseNY:
                    if (cb.Name == Stiftelse_AutoNY.Name && cb.IsChecked == true)
                    {
                        Stiftelse_TransferNY.Visibility = Visibility.Hidden;
                        WinSkattMain.Instance.AnyForm.GetValuesFromForms(6L);
                        if (WinSkattMain.Instance.AnyForm.FormExist(925L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(925000026L, Stiftelse_ManuelltNY.IsChecked == true ? 1 : 0, 1);
                        Sum("SSNY", 2);
                    }
                    if (cb.Name == Stiftelse_ManuelltNY.Name && cb.IsChecked == true)
                    {
                        Stiftelse_TransferNY.Visibility = Visibility.Collapsed;
                        if (WinSkattMain.Instance.AnyForm.FormExist(925L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(925000026L, Stiftelse_ManuelltNY.IsChecked == true ? 1 : 0, 1);
                    }
                    break;
                case TypeOfBerakning.Fysiker:
                    if (cb.Name == Fysiker_Auto.Name && cb.IsChecked == true)
                    {
                        Fysiker_Transfer.Visibility = Visibility.Hidden;
                        WinSkattMain.Instance.AnyForm.GetValuesFromForms(1L);
                        if (WinSkattMain.Instance.AnyForm.FormExist(900L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(900010111L, Fysiker_Manuellt.IsChecked == true ? 1 : 0, 1);
                        Sum("SB", 2);
                    }
                    if (cb.Name == Fysiker_Manuellt.Name && cb.IsChecked == true)
                    {
                        Fysiker_Transfer.Visibility = Visibility.Collapsed;
                        if (WinSkattMain.Instance.AnyForm.FormExist(900L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(900010111L, Fysiker_Manuellt.IsChecked == true ? 1 : 0, 1);
                    }
                    break;
                case TypeOfBerakning.FysikerNY:
                    if (cb.Name == FysikerNY_Auto.Name && cb.IsChecked == true)
                    {
                        FysikerNY_Transfer.Visibility = Visibility.Hidden;
                        WinSkattMain.Instance.AnyForm.GetValuesFromForms(2L);
                        if (WinSkattMain.Instance.AnyForm.FormExist(910L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(910010111L, FysikerNY_Manuellt.IsChecked == true ? 1 : 0, 1);
                        Sum("SBNY", 2);
                    }
                    if (cb.Name == FysikerNY_Manuellt.Name && cb.IsChecked == true)
                    {
                        FysikerNY_Transfer.Visibility = Visibility.Collapsed;
                        if (WinSkattMain.Instance.AnyForm.FormExist(910L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(910010111L, FysikerNY_Manuellt.IsChecked == true ? 1 : 0, 1);
                    }
                    break;
                // The two Handelsbolag types do not call GetValuesFromForms in Auto mode. They
                // pass 0 to Sum instead of 2.
                case TypeOfBerakning.Handelsbolag:
                    if (cb.Name == HB_Auto.Name && cb.IsChecked == true)
                    {
                        HB_Transfer.Visibility = Visibility.Hidden;
                        if (WinSkattMain.Instance.AnyForm.FormExist(370L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(370000005L, HB_Manuellt.IsChecked == true ? 1 : 0, 1);
                        Sum("SH", 0);
                    }
                    if (cb.Name == HB_Manuellt.Name && cb.IsChecked == true)
                    {
                        HB_Transfer.Visibility = Visibility.Collapsed;
                        if (WinSkattMain.Instance.AnyForm.FormExist(370L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(370000005L, HB_Manuellt.IsChecked == true ? 1 : 0, 1);
                    }
                    break;
                case TypeOfBerakning.HandelsbolagNY:
                    if (cb.Name == HB_AutoNY.Name && cb.IsChecked == true)
                    {
                        HB_TransferNY.Visibility = Visibility.Hidden;
                        if (WinSkattMain.Instance.AnyForm.FormExist(375L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(375000005L, HB_ManuelltNY.IsChecked == true ? 1 : 0, 1);
                        Sum("SHNY", 0);
                    }
                    if (cb.Name == HB_ManuelltNY.Name && cb.IsChecked == true)
                    {
                        HB_TransferNY.Visibility = Visibility.Collapsed;
                        if (WinSkattMain.Instance.AnyForm.FormExist(375L, 1))
                            WinSkattMain.Instance.AnyForm.SetField(375000005L, HB_ManuelltNY.IsChecked == true ? 1 : 0, 1);
                    }
                    break;
            }

            // Because e is checked for null, callers can run this handler directly with a null
            // event argument.
            if (e != null)
                e.Handled = true;
        }

        /// <summary>
        /// Initialize receives GetIfEnableControls(), which is true only when this type's Auto
        /// button is explicitly unchecked. Cancel is read through the class name, so it is a static
        /// member of Avkastningsskatt rather than a value held by this dialog instance.
        /// </summary>
        private void Avkastningsskatt_Click(System.Object sender, RoutedEventArgs e)
        {
            Avkastningsskatt dlg = new Avkastningsskatt(this);
            dlg.Initialize(GetIfEnableControls(), (int)typeOfBerakning);
            dlg.ShowDialog();
            // ProcessDialog and the recalculation run only when the dialog was not cancelled. A
            // cancelled dialog changes nothing here.
            if (Avkastningsskatt.Cancel == false)
            {
                dlg.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning();
            }
            dlg = null;

            e.Handled = true;
        }

        /// <summary>
        /// Follows the same sequence as Avkastningsskatt_Click: the enable flag and calculation
        /// type go in, and processing and summing run only when Inkomstskatt.Cancel is false.
        /// </summary>
        private void Inkmstskatt_Click(System.Object sender, RoutedEventArgs e)
        {
            Inkomstskatt dlg = new Inkomstskatt(this);
            dlg.Initialize(GetIfEnableControls(), (int)typeOfBerakning);
            dlg.ShowDialog();
            if (Inkomstskatt.Cancel == false)
            {
                dlg.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Follows the same sequence as the other tax dialogs, using Loneskatt's static Cancel
        /// flag.
        /// </summary>
        private void Loneskatt_Click(System.Object sender, RoutedEventArgs e)
        {
            Loneskatt dlg = new Loneskatt(this);
            dlg.Initialize(GetIfEnableControls(), (int)typeOfBerakning);
            dlg.ShowDialog();
            if (Loneskatt.Cancel == false)
            {
                dlg.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning();
            }
            e.Handled = true;
        }

        private void PreliminarSkatt_Click(System.Object sender, RoutedEventArgs e)
        {

            // Unlike the three handlers above, PreliminarSkatt's Initialize receives only the
            // calculation type and not the enable flag.
            PreliminarSkatt dlg = new PreliminarSkatt(this);
            dlg.Initialize((int)typeOfBerakning);
            dlg.ShowDialog();
            if (PreliminarSkatt.Cancel == false)
            {
                dlg.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning();
            }
            dlg = null;

            e.Handled = true;
        }

        private void Utlandsk_skatt_Click(System.Object sender, RoutedEventArgs e)
        {
            UtlandskSkatt dlg = new UtlandskSkatt(this);
            // typeOfdebitering is passed to both Initialize and ProcessDialog as an int, alongside
            // the calculation type.
            dlg.Initialize((int)typeOfBerakning, (int)typeOfdebitering);
            dlg.ShowDialog();
            if (UtlandskSkatt.Cancel == false)
            {
                dlg.ProcessDialog((int)typeOfBerakning, (int)typeOfdebitering);
                SumCurrentBerakning();
            }
            dlg = null;

            e.Handled = true;
        }

        private void SkattereduktionEl_Click(System.Object sender, RoutedEventArgs e)
        {
            SkattereduktionEl dlg = new SkattereduktionEl(this);
            dlg.Initialize((int)typeOfBerakning);
            dlg.ShowDialog();
            if (SkattereduktionEl.Cancel == false)
            {
                // ProcessDialog here takes no arguments, unlike the other dialogs, which receive
                // the calculation type.
                dlg.ProcessDialog();
                SumCurrentBerakning();
            }
            dlg = null;

            e.Handled = true;
        }

        /// <summary>
        /// Reads a text field for the current type and splits it on '-'. The second piece is parsed
        /// into aar, which goes to ShowForm together with 840 for the two Fysiker types or 846 for
        /// every other type. This handler does not set e.Handled.
        /// </summary>
        private void Debiteringsforteckning_Click(System.Object sender, RoutedEventArgs e)
        {
            // Senders other than a Button return before anything is read.
            if (!(sender is Button))
                return;
            // aar starts at 1 and keeps that value when the field gives no second piece.
            long aar = 1;
            bool isSB = false;
            string[] fileinfo = null;
            switch (typeOfBerakning)
            {
                case TypeOfBerakning.Aktiebolag:
                    fileinfo = WinSkattMain.Instance.AnyForm.GetXField(905010003L, 1).Split('-');
                    isSB = false;
                    break;
                case TypeOfBerakning.AktiebolagNY:
                    fileinfo = WinSkattMain.Instance.AnyForm.GetXField(915010003L, 1).Split('-');
                    isSB = false;
                    break;
                case TypeOfBerakning.Stiftelse:
                    fileinfo = WinSkattMain.Instance.AnyForm.GetXField(920010003L, 1).Split('-');
                    isSB = false;
                    break;
                case TypeOfBerakning.StiftelseNY:
                    fileinfo = WinSkattMain.Instance.AnyForm.GetXField(925010003L, 1).Split('-');
                    isSB = false;
                    break;
                case TypeOfBerakning.Handelsbolag:
                    fileinfo = WinSkattMain.Instance.AnyForm.GetXField(370000003L, 1).Split('-');
                    isSB = false;
                    break;
                case TypeOfBerakning.HandelsbolagNY:
                    fileinfo = WinSkattMain.Instance.AnyForm.GetXField(375000003L, 1).Split('-');
                    isSB = false;
                    break;
                case TypeOfBerakning.Fysiker:
                    fileinfo = WinSkattMain.Instance.AnyForm.GetXField(900010037L, 1).Split('-');
                    isSB = true;
                    break;
                case TypeOfBerakning.FysikerNY:
                    fileinfo = WinSkattMain.Instance.AnyForm.GetXField(910010037L, 1).Split('-');
                    isSB = true;
                    break;
            }
            // The field text "abc-2" splits into ["abc", "2"], so aar becomes 2. For "a-b-c" only
            // "b" is used. Text without '-' gives a one-element array and aar stays 1. long.Parse
            // throws a FormatException when the second piece is not a whole number.
            if (fileinfo != null && fileinfo.Length > 1)
                aar = long.Parse(fileinfo[1]);
            // isSB is set to true only for Fysiker and FysikerNY. It stays false for every other
            // type, including a typeOfBerakning value the switch does not list.
            if (isSB)
            {
                WinSkattMain.Instance.ShowForm(840L, aar);
            }
            else
            {
                WinSkattMain.Instance.ShowForm(846L, aar);
            }
        }

        /// <summary>
        /// Recomputes the active calculation. By default it calls Sum(key, 0). When skipDialogs is
        /// true, the non-Handelsbolag types first call GetValuesFromForms with the same argument as
        /// the Auto branch in RadionButton_Clicked and then call Sum(key, 2), matching what an Auto
        /// click runs. Handelsbolag and HandelsbolagNY ignore skipDialogs. A type not in the switch
        /// computes nothing.
        /// </summary>
        public void SumCurrentBerakning(bool skipDialogs = false)
        {
            switch (typeOfBerakning)
            {
                case TypeOfBerakning.Aktiebolag:
                    if (!skipDialogs)
                        Sum("BS", 0);
                    else
                    {
                        WinSkattMain.Instance.AnyForm.GetValuesFromForms(3L);
                        Sum("BS", 2);
                    }
                    break;
                case TypeOfBerakning.AktiebolagNY:
                    if (!skipDialogs)
                        Sum("BSNY", 0);
                    else
                    {
                        WinSkattMain.Instance.AnyForm.GetValuesFromForms(4L);
                        Sum("BSNY", 2);
                    }
                    break;
                case TypeOfBerakning.Stiftelse:
                    if (!skipDialogs)
                        Sum("SS", 0);
                    else
                    {
                        WinSkattMain.Instance.AnyForm.GetValuesFromForms(5L);
                        Sum("SS", 2);
                    }
                    break;
                case TypeOfBerakning.StiftelseNY:
                    if (!skipDialogs)
                        Sum("SSNY", 0);
                    else
                    {
                        WinSkattMain.Instance.AnyForm.GetValuesFromForms(6L);
                        Sum("SSNY", 2);
                    }
                    break;
                case TypeOfBerakning.Fysiker:
                    if (!skipDialogs)
                        Sum("SB", 0);
                    else
                    {
                        WinSkattMain.Instance.AnyForm.GetValuesFromForms(1L);
                        Sum("SB", 2);
                    }
                    break;
                case TypeOfBerakning.FysikerNY:
                    if (!skipDialogs)
                        Sum("SBNY", 0);
                    else
                    {
                        WinSkattMain.Instance.AnyForm.GetValuesFromForms(2L);
                        Sum("SBNY", 2);
                    }
                    break;
                case TypeOfBerakning.Handelsbolag:
                    Sum("SH", 0);
                    break;
                case TypeOfBerakning.HandelsbolagNY:
                    Sum("SHNY", 0);
                    break;
            }
        }

        /// <summary>
        /// Returns true only when the current type's Auto button is explicitly unchecked. IsChecked
        /// is a nullable bool, so an indeterminate null state returns false. A type not in the
        /// switch also returns false.
        /// </summary>
        public bool GetIfEnableControls()
        {
            switch (typeOfBerakning)
            {
                case TypeOfBerakning.Aktiebolag:
                    return Aktiebolag_Auto.IsChecked == false;
                case TypeOfBerakning.AktiebolagNY:
                    return Aktiebolag_AutoNY.IsChecked == false;
                case TypeOfBerakning.Stiftelse:
                    return Stiftelse_Auto.IsChecked == false;
                case TypeOfBerakning.StiftelseNY:
                    return Stiftelse_AutoNY.IsChecked == false;
                case TypeOfBerakning.Fysiker:
                    return Fysiker_Auto.IsChecked == false;
                case TypeOfBerakning.FysikerNY:
                    return FysikerNY_Auto.IsChecked == false;
                case TypeOfBerakning.Handelsbolag:
                    return HB_Auto.IsChecked == false;
                case TypeOfBerakning.HandelsbolagNY:
                    return HB_AutoNY.IsChecked == false;
            }
            return false;
        }

        /// <summary>
        /// The sender must be a CheckBox with a non-null IsChecked, or the cast or .Value throws.
        /// The clicked state is stored as "1" or "0" under ForhandsgranskaUtskriftSB. The value is
        /// then read back and applied to all eight preview checkboxes, so every calculation type
        /// shows the same setting.
        /// </summary>
        private void Forhandsgranska_Click(System.Object sender, RoutedEventArgs e)
        {
            ModifyRegistry reg = WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
            if ((sender as CheckBox).IsChecked.Value)
            {
                reg.Write("ForhandsgranskaUtskriftSB", "1");
            }
            else
            {
                reg.Write("ForhandsgranskaUtskriftSB", "0");
            }
            // The boxes are set from the value read back, not from the clicked box. Any value
            // other than "0", including null, checks them.
            string regValue = reg.Read("ForhandsgranskaUtskriftSB");
            Fysiker_forhandsgranska.IsChecked = (regValue == "0" ? false : true);
            FysikerNY_forhandsgranska.IsChecked = (regValue == "0" ? false : true);
            AB_forhandsgranska.IsChecked = (regValue == "0" ? false : true);
            AktiebolagNY_forhandsgranska.IsChecked = (regValue == "0" ? false : true);
            HB_forhandsgranska.IsChecked = (regValue == "0" ? false : true);
            HBNY_forhandsgranska.IsChecked = (regValue == "0" ? false : true);
            Stiftelse_forhandsgranska.IsChecked = (regValue == "0" ? false : true);
            StiftelseNY_forhandsgranska.IsChecked = (regValue == "0" ? false : true);
        }

        /// <summary>
        /// Recomputes the calculation that belongs to the pressed print button with Sum(key, 0).
        /// Both Fysiker buttons share "SB" and both FysikerNY buttons share "SBNY". The nameof
        /// cases follow renamed control fields automatically. The four string literals must match
        /// the XAML names by hand. A button name not listed skips the sum but still goes on to
        /// print.
        /// </summary>
        public void Print_Clicked(object sender, RoutedEventArgs e)
        {
            Button bt = sender as Button;
            if (bt == null)
                return;
            switch (bt.Name)
            {
                case nameof(Aktiebolag_skriv_ut):
                    Sum("BS", 0);
                    break;
                case nameof(Aktiebolag_skriv_utNY):
                    Sum("BSNY", 0);
                    break;
                case "Fysiker_Utskrift_kund":
                case "Fysiker_Utskrift_Komplett":
                    Sum("SB", 0);
                    break;
                case nameof(Stiftelse_skriv_ut):
                    Sum("SS", 0);
                    break;
                case nameof(Stiftelse_skriv_utNY):
                    Sum("SSNY", 0);
                    break;
                case "FysikerNY_Utskrift_kund":
                case "FysikerNY_Utskrift_Komplett":
                    Sum("SBNY", 0);
                    break;
                case nameof(HB_skriv_ut):
                    Sum("SH", 0);
                    break;
                case nameof(HB_skriv_utNY):
                    Sum("SHNY", 0);
                    break;
            }
            ModifyRegistry reg = WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
            // A missing value is set to "0" here, so the first print without a stored setting
            // prints directly instead of previewing.
            if (reg.Read("ForhandsgranskaUtskriftSB") == null)
                reg.Write("ForhandsgranskaUtskriftSB", "0");
            string regValue = reg.Read("ForhandsgranskaUtskriftSB");

            // The list holds at most one document: the one GetFixedDocument returns for this
            // button's name.
            List<System.Windows.Documents.FixedDocument> lf = new List<System.Windows.Documents.FixedDocument>();
            var fd = PreviewDialog.GetFixedDocument(bt.Name);
            // When GetFixedDocument returns null the list stays empty, and the empty list is still
            // passed to Show or Print.
            if (fd != null)
                lf.Add(fd);
            // Only the exact string "1" opens the preview. Any other stored value leads to direct
            // printing.
            if (regValue == "1")
            {
                PreviewDialog.Show(lf);
            }
            else
            {
                // printChoice is read and assigned through the class name, so it is static.
                // Setting it to Default right before Print means a value left by earlier code does
                // not apply to this print.
                CorePrintEngine.XpsPrintHelper.printChoice = CorePrintEngine.PrintChoice.Default;
                // The document list and true go to WinSkattMain's Print.
                WinSkattMain.Instance.Print(lf, true);
            }
        }
    }
}
