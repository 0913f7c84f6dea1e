/*
 * Shows and edits municipality and base tax data for the coming income year in a modal window,
 * backed by fields of form 933 (instance 1) that are read through AnyForm.GetField/GetXField and
 * written back with SetField. The caller must call Initialize before the window is shown, read the
 * static Cancel after it closes, and call ProcessDialog only when Cancel is false. Tax rates come
 * from the KommunSkatt lookup, from the application's base data when "update from previous year"
 * is ticked, or from the user's own input. The church fee lives in kyrkoavgiftSavedValue so that
 * it survives the membership checkbox blanking its textbox. Each change to a rate box, the church
 * checkbox or the municipality choice ends in CalculateTotalSkatt, which refreshes Totalskatt.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSkattInfo;
using WinSkattMainClass;
using WinSkattDialogs;
using static CoreCommonTypes.FormatString;
using CommonWinSkattFunctions;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;

namespace SkatteberakningDialogs
{
    public partial class GrunddataNextYear : Window
    {
        /// <summary>
        /// Calculation type given to Initialize; it is only passed on to the Karensdagar and
        /// SjoInkomst child dialogs.
        /// </summary>
        private int berakning;
        /// <summary>
        /// Numeric value of a textbox when it gained keyboard focus; TextBox_LostFocus compares
        /// against it to decide whether to reformat and recompute.
        /// </summary>
        private double oldValue;
        /// <summary>
        /// Church fee kept apart from the Kyrkoavgift textbox, which shows it only while
        /// MedlemKyrkan is ticked; ProcessDialog saves this value, not the textbox text.
        /// </summary>
        private double kyrkoavgiftSavedValue;

        /// <summary>
        /// Static, so it is shared by every instance. It is reset to true in the constructor and
        /// set to false only by the OK handler, so closing the window any other way counts as
        /// cancel.
        /// </summary>
        public static bool Cancel = true;        

        /// <summary>
        /// Places the dialog's top-left corner 175 above and 344.5 left of tmpWindow's centre; for
        /// example, Top 100 and ActualHeight 600 give Top = 100 + 300 - 175 = 225.
        /// </summary>
        public GrunddataNextYear(Window tmpWindow)
        {
            InitializeComponent();
            Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - 175;
            Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - 344.5;
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Reset here because the static flag may still hold false from an earlier instance.
            Cancel = true;
        }

        void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }
        /// <summary>
        /// The owner becomes the most recently owned window of the main calculation window, or that
        /// window itself when it owns none, so this dialog stacks above any dialog already open.
        /// </summary>
        void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
                Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning;
            else
                Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
        }
        /// <summary>
        /// Undoes SetupEvents for the same nine textboxes and the zoom setup from the constructor;
        /// keep this list in step with SetupEvents when a textbox is added.
        /// </summary>
        void WindowClosed(object sender, EventArgs e)
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Forsamling);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(KommunKod);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Kommun);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Kommunalskatt);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Kyrkoavgift);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Begravningsavgift);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Totalskatt);
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Loads the form values into the controls, applies the enable rules for the two
        /// checkboxes, and computes the total. If form 933 does not exist, the controls keep their
        /// XAML defaults, but the Karensdagar enable state, the total and the focus are still set.
        /// </summary>
        public void Initialize(int typeOfBerakning)
        {
            // Events are wired before any Text is assigned below.
            SetupEvents();

            Title = "Kommun/grunddata för inkomstår 2018";
            Box1.Content = "Inflyttad under januari 2018";
            Radio11.Content = "Hel ålderspension under hela 2018\n(förtida uttag m.m.)";
            Radio12.Content = "Hel aktivitetsersättning/sjukersättning\nunder hela eller del av 2018";
            Radio13.Content = "Avlidit under 2018";
            UpdateFromPrevYear.Content = "Uppdatera\nfrån 2017";

            // Stored for the child dialogs opened from the Karensdagar and Sjoinkomst buttons.
            berakning = typeOfBerakning;

            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(933, 1))
            {
                Text1.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010014, 1));
                Text2.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015038, 1));

                // Each checkbox and radio button is ticked only when its stored field equals
                // exactly 1; any other value leaves it unticked.
                Radio7.IsChecked =      (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010114, 1) == 1 ? true : false);
                Radio8.IsChecked =      (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010115, 1) == 1 ? true : false);
                Radio9.IsChecked =      (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010117, 1) == 1 ? true : false);
                Radio11.IsChecked =     (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010118, 1) == 1 ? true : false);
                Radio12.IsChecked =     (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010119, 1) == 1 ? true : false);
                Radio13.IsChecked =     (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010120, 1) == 1 ? true : false);

                Radio10.IsChecked =     (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010121, 1) == 1 ? true : false);

                Radio1.IsChecked =      (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010122, 1) == 1 ? true : false);
                Radio2.IsChecked =      (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010123, 1) == 1 ? true : false);
                Radio3.IsChecked =      (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010124, 1) == 1 ? true : false);
                Radio4.IsChecked =      (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010125, 1) == 1 ? true : false);
                Radio5.IsChecked =      (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010126, 1) == 1 ? true : false);
                Radio6.IsChecked =      (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010127, 1) == 1 ? true : false);

                Box1.IsChecked =        (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015203, 1) == 1 ? true : false);
                Box2.IsChecked =        (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015202, 1) == 1 ? true : false);

                Radio0.IsChecked =      (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010128, 1) == 1 ? true : false);

                KommunKod.Text =        WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(933010129, 1);
                MedlemKyrkan.IsChecked = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010130, 1) == 1 ? true : false);
                Kommun.Text =           WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(933010131, 1);
                Forsamling.Text =       WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(933010132, 1);

                // The church fee is read into the field, not straight into the textbox, so a
                // non-member's stored fee is kept and written back unchanged.
                kyrkoavgiftSavedValue = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010134, 1);

                Kommunalskatt.Text = FormatValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010133, 1));
                Begravningsavgift.Text = FormatValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010135, 1));

                EgnaSkatter.IsChecked = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010137, 1) == 1 ? true : false);
                // Totalskatt is not loaded from the form; CalculateTotalSkatt rebuilds it from the
                // three rate boxes at the end of this method.
                UpdateFromPrevYear.IsChecked = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010138, 1) == 1 ? true : false);

                // With the previous-year update on, the values just loaded for municipality,
                // parish, membership and rates are overwritten from the application's base data,
                // and the municipality controls are locked.
                if((bool)UpdateFromPrevYear.IsChecked)
                {
                    GetValuesFromBasInfo();

                    KommunKod.IsEnabled = false;
                    Kommun.IsEnabled = false;
                    Forsamling.IsEnabled = false;
                    ChooseKommun.IsEnabled = false;
                    EgnaSkatter.IsEnabled = false;
                }
                else
                {
                    KommunKod.IsEnabled = true;
                    Kommun.IsEnabled = true;
                    Forsamling.IsEnabled = true;
                    ChooseKommun.IsEnabled = true;
                    EgnaSkatter.IsEnabled = true;
                }

                // Rate boxes are editable only when own rates are chosen and the previous-year
                // update is off; every other combination locks them.
                if((bool)EgnaSkatter.IsChecked)
                {
                    if((bool)!UpdateFromPrevYear.IsChecked)
                    {
                        Kommunalskatt.IsEnabled = true;
                        Kyrkoavgift.IsEnabled = true;
                        Begravningsavgift.IsEnabled = true;
                    }
                    else
                    {
                        Kommunalskatt.IsEnabled = false;
                        Kyrkoavgift.IsEnabled = false;
                        Begravningsavgift.IsEnabled = false;
                    }
                }
                else
                {
                    Kommunalskatt.IsEnabled = false;
                    Kyrkoavgift.IsEnabled = false;
                    Begravningsavgift.IsEnabled = false;
                }

                // Runs after GetValuesFromBasInfo, so it shows whichever church fee is current at
                // that point.
                if((bool)MedlemKyrkan.IsChecked)
                    Kyrkoavgift.Text = FormatValue(kyrkoavgiftSavedValue);
                else
                    Kyrkoavgift.Text = "";
            }

            // Same rule as Radio_Clicked: the Karensdagar specification is available only while
            // Radio6 is ticked.
            SpecKarensdagar.IsEnabled = (bool)Radio6.IsChecked;

            CalculateTotalSkatt();

            if ((bool)UpdateFromPrevYear.IsChecked)
                Text1.Focus();
            else
                KommunKod.Focus();
        }

        /// <summary>
        /// Writes every control back to form 933, and it does nothing if the form does not exist.
        /// It does not check Cancel itself.
        /// </summary>
        public void ProcessDialog()
        {
            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(933, 1))
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010014, StringToDouble(Text1.Text), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015038, StringToDouble(Text2.Text), 1);

                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010114, (Radio7.IsChecked  == true ? 1 : 0), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010115, (Radio8.IsChecked == true ? 1 : 0), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010117, (Radio9.IsChecked == true ? 1 : 0), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010118, (Radio11.IsChecked == true ? 1 : 0), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010119, (Radio12.IsChecked == true ? 1 : 0), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010120, (Radio13.IsChecked == true ? 1 : 0), 1);

                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010121, (Radio10.IsChecked == true ? 1 : 0), 1);
                
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010122, (Radio1.IsChecked == true ? 1 : 0), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010123, (Radio2.IsChecked == true ? 1 : 0), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010124, (Radio3.IsChecked == true ? 1 : 0), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010125, (Radio4.IsChecked == true ? 1 : 0), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010126, (Radio5.IsChecked == true ? 1 : 0), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010127, (Radio6.IsChecked == true ? 1 : 0), 1);

                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015203, (Box1.IsChecked == true ? 1 : 0), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015202, (Box2.IsChecked == true ? 1 : 0), 1);

                // Ticking Radio13 sets the death year in BasInfo to the dialog's year. Unticking
                // it clears the death year only when it still equals that year, so a different
                // year set elsewhere is left untouched.
                if (Radio13.IsChecked == true)
                    WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr = double.Parse("2018");
                else
                {
                    if (WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr == double.Parse("2018"))
                        WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr = 0;
                }

                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010128, (Radio0.IsChecked == true ? 1 : 0), 1);

                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010129, KommunKod.Text, 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010130, (MedlemKyrkan.IsChecked == true ? 1 : 0), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010131, Kommun.Text, 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010132, Forsamling.Text, 1);

                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010133, StringToDouble(Kommunalskatt.Text), 1);
                // The saved church fee is written even when MedlemKyrkan is unticked and the
                // textbox is blank; membership is stored separately in 933010130.
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010134, kyrkoavgiftSavedValue, 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010135, StringToDouble(Begravningsavgift.Text), 1);
                // The total is written but never read back by Initialize, which recomputes it
                // instead.
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010136, StringToDouble(Totalskatt.Text), 1);

                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010137, (EgnaSkatter.IsChecked == true ? 1 : 0), 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010138, (UpdateFromPrevYear.IsChecked == true ? 1 : 0), 1);
            }
        }

        /// <summary>
        /// Zero shows as an empty box. Any other value is converted with DoubleToString and then
        /// passed to SetNoOfDecimals with 3 decimals.
        /// </summary>
        private string FormatValue(double value)        
        {
            if(value == 0)
                return "";

            return SetNoOfDecimals(DoubleToString(value), 3);
        }

        private void SetupEvents()
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Forsamling);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(KommunKod);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Kommun);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Kommunalskatt);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Kyrkoavgift);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Begravningsavgift);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Totalskatt);
        }
        
        /// <summary>
        /// Radio0 to Radio5 disable SpecKarensdagar when ticked, and Radio6 enables it; any other
        /// radio button name is ignored.
        /// </summary>
        private void Radio_Clicked(object sender, RoutedEventArgs e)
        {
            RadioButton s = sender as RadioButton;
            if (s == null) return;

            switch (s.Name)
            {
                case "Radio0":
                case "Radio1":
                case "Radio2":
                case "Radio3":
                case "Radio4":
                case "Radio5":
                    SpecKarensdagar.IsEnabled = !(bool)s.IsChecked;
                    break;
                case "Radio6":
                    SpecKarensdagar.IsEnabled = (bool)s.IsChecked;
                    break;
            }
        }

        /// <summary>
        /// Return moves focus to the next control in LayoutRoot, and Up and Down use the limited
        /// navigation backwards or forwards. Marking the event handled keeps the textbox from also
        /// processing these keys.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox)) return;

            switch (e.Key)
            {
                case Key.Return:
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// KommunSkatt.Open shows the municipality picker and exposes its choice through static
        /// properties, which are read only when the picker was not cancelled.
        /// </summary>
        private void ChooseKommun_Click(object sender, RoutedEventArgs e)
        {
            KommunSkatt.Open(true, "");

            if (!KommunSkatt.Cancel)
            {
                this.Kommun.Text = KommunSkatt.Kommun;
                this.Forsamling.Text = KommunSkatt.Forsamling;
                this.KommunKod.Text = KommunSkatt.LKFkod;

                double skattesats = StringToDouble(KommunSkatt.Skattesats);
                double kyrka = StringToDouble(KommunSkatt.KyrkoAvgift);
                double begr = StringToDouble(KommunSkatt.Begravningsavgift);
                // The municipal tax is the total rate minus the church and burial fees; for
                // example, 33.0 - 1.0 - 0.25 gives 31.75. For a church member, CalculateTotalSkatt
                // then sums back to 33.0.
                Kommunalskatt.Text = DoubleToString(skattesats - kyrka - begr);
                
                // Set from the picker's string as is; FormatValue reformats it only when the box
                // later loses focus.
                Begravningsavgift.Text = KommunSkatt.Begravningsavgift;

                // Updated even for non-members, so ticking MedlemKyrkan later shows this
                // municipality's fee.
                kyrkoavgiftSavedValue = StringToDouble(KommunSkatt.KyrkoAvgift);

                if ((bool)MedlemKyrkan.IsChecked)
                    Kyrkoavgift.Text = SetNoOfDecimals(DoubleToString(kyrkoavgiftSavedValue), 3);
                else
                    Kyrkoavgift.Text = "";

                CalculateTotalSkatt();
            }
        }

        /// <summary>
        /// Opens the Karensdagar dialog owned by this window. On OK it saves that dialog's data and
        /// recomputes the current calculation with SumCurrentBerakning(false).
        /// </summary>
        private void Karensdagar_Click(object sender, RoutedEventArgs e)
        {
            Karensdagar karensdagar = new Karensdagar(this);
            karensdagar.Initialize(berakning);

            karensdagar.ShowDialog();
            if (!Karensdagar.Cancel)
            {
                karensdagar.ProcessDialog(berakning);
                SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);
            }
            karensdagar = null;
        }
        /// <summary>
        /// Same show, process and recompute sequence as Karensdagar_Click, for the SjoInkomst
        /// dialog.
        /// </summary>
        private void Sjoinkomst_Click(object sender, RoutedEventArgs e)
        {
            SjoInkomst sjoinkomstDialog = new SjoInkomst(this);
            sjoinkomstDialog.Initialize(berakning);

            sjoinkomstDialog.ShowDialog();
            if (!SjoInkomst.Cancel)
            {
                sjoinkomstDialog.ProcessDialog();
                SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);
            }
            sjoinkomstDialog = null;
        }
        
        /// <summary>
        /// Normalises the rate boxes when they lose focus and recomputes the total when their
        /// numeric value changed since TextBox_GotKeyboardFocus stored oldValue.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox s = sender as TextBox;
            if (s == null) return;

            // Leaves unchanged non-zero values as they are; an unchanged zero still falls through,
            // so, for example, "0" is reformatted to an empty box.
            if (oldValue == StringToDouble(s.Text) && StringToDouble(s.Text) != 0)
                return;

            switch (s.Name)
            {
                case "Kommunalskatt":
                case "Begravningsavgift":
                    s.Text = FormatValue(StringToDouble(s.Text));
                    // Compared after formatting, so retyping the same number with other decimals
                    // (1 to 1.000) does not trigger a recompute.
                    if (oldValue != StringToDouble(s.Text))
                        CalculateTotalSkatt();
                    break;
                case "Kyrkoavgift":
                    // For a non-member any typed fee is wiped, and kyrkoavgiftSavedValue keeps its
                    // previous value.
                    if (!(bool)MedlemKyrkan.IsChecked)
                        s.Text = "";
                    else
                    {
                        // Rounded to three decimals before storing, so the saved value matches
                        // what FormatValue displays.
                        kyrkoavgiftSavedValue = StringToDouble(SetNoOfDecimals(s.Text, 3));
                        s.Text = FormatValue(kyrkoavgiftSavedValue);
                    }

                    if (oldValue != StringToDouble(s.Text))
                        CalculateTotalSkatt();
                    break;
            }
        }

        /// <summary>
        /// Records the starting value that TextBox_LostFocus compares against.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox s = sender as TextBox;
            if (s == null) return;

            oldValue = StringToDouble(s.Text);
        }

        /// <summary>
        /// Handles the three checkboxes that drive the rest of the dialog: membership toggles the
        /// visible church fee, own rates toggles the rate boxes, and the previous-year update locks
        /// or unlocks the municipality controls.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox s = sender as CheckBox;
            if (s == null) return;

            if (s == MedlemKyrkan)
            {
                if ((bool)MedlemKyrkan.IsChecked)
                    Kyrkoavgift.Text = FormatValue(kyrkoavgiftSavedValue);
                else
                    Kyrkoavgift.Text = "";

                // The total must follow the church fee, which counts only through its textbox.
                CalculateTotalSkatt();
            }
            else if (s == EgnaSkatter)
            {
                if ((bool)EgnaSkatter.IsChecked == true)
                {
                    Kommunalskatt.IsEnabled = true;
                    Kyrkoavgift.IsEnabled = true;
                    Begravningsavgift.IsEnabled = true;
                }
                else
                {
                    // When own rates are switched off with the previous-year update on, the
                    // base-data rates replace whatever was typed. With the update off, the typed
                    // values stay but are locked.
                    if ((bool)UpdateFromPrevYear.IsChecked)
                        GetValuesFromBasInfo();

                    Kommunalskatt.IsEnabled = false;
                    Kyrkoavgift.IsEnabled = false;
                    Begravningsavgift.IsEnabled = false;
                }
            }
            else if (s == UpdateFromPrevYear)
            {
                // Switching the update on reloads everything from base data and locks both the
                // municipality controls and the rate boxes. Switching it off unlocks the
                // municipality controls, and the rate boxes only if own rates are ticked.
                if ((bool)UpdateFromPrevYear.IsChecked)
                {
                    GetValuesFromBasInfo();

                    KommunKod.IsEnabled = false;
                    Kommun.IsEnabled = false;
                    Forsamling.IsEnabled = false;
                    ChooseKommun.IsEnabled = false;
                    EgnaSkatter.IsEnabled = false;

                    Kommunalskatt.IsEnabled = false;
                    Begravningsavgift.IsEnabled = false;
                    Kyrkoavgift.IsEnabled = false;
                }
                else
                {
                    KommunKod.IsEnabled = true;
                    Kommun.IsEnabled = true;
                    Forsamling.IsEnabled = true;
                    ChooseKommun.IsEnabled = true;
                    EgnaSkatter.IsEnabled = true;

                    if ((bool)EgnaSkatter.IsChecked)
                    {
                        Kommunalskatt.IsEnabled = true;
                        Begravningsavgift.IsEnabled = true;
                        Kyrkoavgift.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Fills municipality, parish, membership and rates from the application data, then
        /// normalises them through the KommunSkatt table lookup. Both callers in this file call it
        /// only when UpdateFromPrevYear is ticked.
        /// </summary>
        private void GetValuesFromBasInfo()
        {
            Kommun.Text = ((WinSkattAppData)WinSkattMain.Instance.AppData).Kommun;
            Forsamling.Text = ((WinSkattAppData)WinSkattMain.Instance.AppData).Forsamling;
            MedlemKyrkan.IsChecked = ((WinSkattAppData)WinSkattMain.Instance.AppData).MedlemISvenskaKyrkan;

            string kommunkod = ((WinSkattAppData)WinSkattMain.Instance.AppData).LkfKod;
            // The stored code is first run through CheckValidLkfKod before it is used as a search
            // key.
            kommunkod = WinSkattMain.Instance.AnyForm.CheckValidLkfKod(kommunkod, false);

            if((bool)UpdateFromPrevYear.IsChecked)
                EgnaSkatter.IsChecked = ((WinSkattAppData)WinSkattMain.Instance.AppData).UseEgenKommunalSkatt;

            // SearchDataTable loads its result into KommunSkatt's static properties. The three
            // texts are then re-read from there, so the displayed code, municipality and parish
            // are the table's, not the raw application data.
            WinSkattDialogs.KommunSkatt.SearchDataTable(Kommun.Text, "", kommunkod, true, true, false, true);

            KommunKod.Text = WinSkattDialogs.KommunSkatt.LKFkod;
            Kommun.Text = WinSkattDialogs.KommunSkatt.Kommun;
            Forsamling.Text = WinSkattDialogs.KommunSkatt.Forsamling;

            double skattesats = StringToDouble(WinSkattDialogs.KommunSkatt.Skattesats);
            double kyrka = StringToDouble(WinSkattDialogs.KommunSkatt.KyrkoAvgift);
            double begr = StringToDouble(WinSkattDialogs.KommunSkatt.Begravningsavgift);

            // Without own rates, the rates come from the table entry found above, with the
            // municipal tax derived the same way as in ChooseKommun_Click. With own rates, the
            // three stored personal rates from the application data are used instead.
            if (!(bool)EgnaSkatter.IsChecked)
            {
                Kommunalskatt.Text = FormatValue(skattesats - kyrka - begr);
                Begravningsavgift.Text = FormatValue(StringToDouble(WinSkattDialogs.KommunSkatt.Begravningsavgift));
                kyrkoavgiftSavedValue = StringToDouble(WinSkattDialogs.KommunSkatt.KyrkoAvgift);
            }
            else
            {
                Kommunalskatt.Text = FormatValue(((WinSkattAppData)WinSkattMain.Instance.AppData).KommunSkatt);
                Begravningsavgift.Text = FormatValue(((WinSkattAppData)WinSkattMain.Instance.AppData).BegravningsSkatt);
                kyrkoavgiftSavedValue = ((WinSkattAppData)WinSkattMain.Instance.AppData).ForsamlingsSkatt;
            }

            if ((bool)MedlemKyrkan.IsChecked)
                Kyrkoavgift.Text = FormatValue(kyrkoavgiftSavedValue);
            else
                Kyrkoavgift.Text = "";

            CalculateTotalSkatt();
        }
        /// <summary>
        /// Each box is first cut to three decimals and the three are then added, so the total
        /// matches the displayed parts. A total of zero shows as an empty box through FormatValue.
        /// </summary>
        private void CalculateTotalSkatt()
        {
            string kommunskat = SetNoOfDecimals(Kommunalskatt.Text, 3);
            string begravning = SetNoOfDecimals(Begravningsavgift.Text, 3);
            // The church fee enters only through its textbox, so when the box is blank for a
            // non-member the saved value is not counted.
            string kyrkoavg = SetNoOfDecimals(Kyrkoavgift.Text, 3);
            double tot = StringToDouble(kommunskat) + StringToDouble(begravning) + StringToDouble(kyrkoavg);
            Totalskatt.Text = FormatValue(tot);
        }

        /// <summary>
        /// Cancel button: the flag is set before Close so the caller sees it after ShowDialog
        /// returns.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }

        /// <summary>
        /// OK button: clears the static flag so the caller goes on to ProcessDialog.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            Close();
        }
    }
}
