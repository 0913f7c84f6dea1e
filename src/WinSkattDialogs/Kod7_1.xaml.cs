/*
 * Reads six numeric fields and one show-zero flag from the active form into the dialog. Text2,
 * Text4 and Text6 are derived from Text1, Text3 and Text5 at fixed rates whenever those are
 * filled. Text7 shows the sum of the three derived boxes. Open builds the window, Initialize wires
 * the textbox events and fills the values, and ShowDialog then blocks until the window closes.
 * Edits go through ProcessDialog, which uses oldValue captured on focus to skip unchanged numbers.
 * Ok writes values back through PostProcessDialog and clears the static Cancel flag, while Avbryt
 * writes nothing.
 */
namespace WinSkattDialogs
{
    using CommonWinSkattFunctions;
    using CoreCommonTypes;
    using CoreSharedResources.Dialogs;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using WinSkattMainClass;

    /// <summary>
    /// Interaction logic for Kod7_1.xaml
    /// </summary>
    public partial class Kod7_1 : Window
    {
        /// <summary>
        /// Shared by every instance rather than held per window. Callers read it after Open returns
        /// to learn whether the values were saved; it is false only after Ok.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// Numeric value of whichever textbox last got keyboard focus; all seven boxes share this
        /// one slot.
        /// </summary>
        private long oldValue;

        #region Constructor

        /// <summary>
        /// Constructor for Kod7_1 window
        /// </summary>
        public Kod7_1()
        {
            this.InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Resets the static flag so a false left by an earlier dialog is not seen by the
            // caller if this one closes without Ok.
            WinSkattDialogs.Kod7_1.Cancel = true;
        }
        #endregion

        #region Window events

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Parents the dialog to the last window the main window owns, or to the main window
            // itself when it owns none. For example, with two owned windows the one at index 1
            // becomes the owner.
            Window mainWindow = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            if (mainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = mainWindow;
            }
            else
            {
                this.Owner = mainWindow.OwnedWindows[mainWindow.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Mirrors SetupEvents one textbox at a time, so the two lists must be kept in step
            // when a field is added.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text7);
        }

        #endregion Window events

        #region open
        public static void Open()
        {
            WinSkattDialogs.Kod7_1 Kod7_1Window = new WinSkattDialogs.Kod7_1();
            // Fields are filled before ShowDialog, because that call blocks until the window is
            // closed.
            Kod7_1Window.Initialize();
            Kod7_1Window.ShowDialog();
        }

        private void Initialize()
        {
            // These label texts are set in code, so they replace whatever the markup gives Lab2
            // and Lab4.
            this.Lab2.Text = "Uppskovets belopp 1 januari 2017";
            this.Lab4.Text = "Värdet på fondandelen 1 janauri 2017";
            this.SetupEvents();
            this.PreProcessDialog();
        }

        #endregion open

        #region Events
        /// <summary>
        /// Setup events for all textboxes
        /// </summary>
        private void SetupEvents()
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text7);
        }

        /// <summary>
        /// Coppied values from the main form(winskatt)
        /// and values couppied into dialog box
        /// </summary>
        private void PreProcessDialog()
        {
            // Builds the caption from the same rate expression Text4 uses, so the displayed
            // percentage and the calculation stay in step.
            this.textBlock2.Text = '*' + (CTMath.MaxValue(0.0102, 0.0125) * 100.0).ToString() + "% =";
            // Field ids 102000735 to 102000740 map to Text1 through Text6 in order, and
            // PostProcessDialog writes the same ids back.
            this.Text1.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000735L, null));
            this.Text2.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000736L, null));
            this.Text3.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000737L, null));
            this.Text4.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000738L, null));
            this.Text5.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000739L, null));
            this.Text6.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000740L, null));
            // Box1 reflects the show-zero state of field 102000031, the same id PostProcessDialog
            // updates.
            this.Box1.IsChecked = new bool?(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsShowZero(102000031L, 0L));
            // Any non-empty text locks Text2 and overwrites its loaded value with a computed one,
            // even text "0". Example: Text1 10000 gives 10000 * 0.0167 = 167 before formatting.
            // Only empty text leaves Text2 editable with the stored value.
            if (Text1.Text != "")
            {
                this.Text2.IsEnabled = false;
                this.Text2.Text = WinSkattForm.FormatInput(FormatString.StringToLong(this.Text1.Text) * 0.0167, true);
            }
            else
            {
                this.Text2.IsEnabled = true;
            }
            if (Text3.Text != "")
            {
                this.Text4.IsEnabled = false;
                // Example: Text3 10000 at a rate of 0.0125 gives 125.
                this.Text4.Text = WinSkattForm.FormatInput(FormatString.StringToLong(this.Text3.Text) * CTMath.MaxValue(0.0102, 0.0125), true);
            }
            else
            {
                this.Text4.IsEnabled = true;
            }
            if (Text5.Text != "")
            {
                this.Text6.IsEnabled = false;
                // Example: Text5 50000 gives 50000 * 0.004 = 200.
                this.Text6.Text = WinSkattForm.FormatInput(FormatString.StringToLong(this.Text5.Text) * 0.004, true);
            }
            else
            {
                this.Text6.IsEnabled = true;
            }
            // The total always comes from the three derived boxes, whether they were computed or
            // typed. With the examples above, 167 + 125 + 200 = 492.
            long l6 = FormatString.StringToLong(this.Text2.Text) + FormatString.StringToLong(this.Text4.Text) + FormatString.StringToLong(this.Text6.Text);
            this.Text7.Text = WinSkattForm.FormatInput(l6);
        }

        /// <summary>
        /// Important methods are called only when prior text value differs from their new value
        /// </summary>
        /// <param name="sender"> event sender cast to suitable control specfic type </param>
        /// <param name="e"> event arguments passed into the event handler </param>
        private void ProcessDialog(object sender, RoutedEventArgs e)
        {
            TextBox tBox = sender as TextBox;
            // The comparison is on parsed whole numbers, so reformatting the same number or
            // leaving a box untouched triggers nothing.
            if (tBox != null && this.oldValue != FormatString.StringToLong(tBox.Text))
            {
                // Only Text1, Text3 and Text5 have derived partners. An edit to any other box
                // falls through the switch and just recomputes the total below.
                switch (tBox.Name)
                {
                    case "Text1":
                        // Repeats the Text1 branch of PreProcessDialog, so a rate or rule change
                        // must be made in both places.
                        if (Text1.Text != "")
                        {
                            this.Text2.IsEnabled = false;
                            this.Text2.Text = WinSkattForm.FormatInput(FormatString.StringToLong(this.Text1.Text) * 0.0167, true);
                        }
                        else
                        {
                            this.Text2.IsEnabled = true;
                        }
                        break;

                    case "Text3":
                        if (Text3.Text != "")
                        {
                            this.Text4.IsEnabled = false;
                            this.Text4.Text = WinSkattForm.FormatInput(FormatString.StringToLong(this.Text3.Text) * CTMath.MaxValue(0.0102, 0.0125), true);
                        }
                        else
                        {
                            this.Text4.IsEnabled = true;
                        }
                        break;

                    case "Text5":
                        if (Text5.Text != "")
                        {
                            this.Text6.IsEnabled = false;
                            this.Text6.Text = WinSkattForm.FormatInput(FormatString.StringToLong(this.Text5.Text) * 0.004, true);
                        }
                        else
                        {
                            this.Text6.IsEnabled = true;
                        }
                        break;
                }
                // Recomputed after every real change, so Text7 follows edits made directly in
                // Text2, Text4 or Text6.
                long l7 = FormatString.StringToLong(this.Text2.Text) + FormatString.StringToLong(this.Text4.Text) + FormatString.StringToLong(this.Text6.Text);
                this.Text7.Text = WinSkattForm.FormatInput(l7);
            }
        }

        /// <summary>
        /// Coppies the values from dialog box texts to winskatt form textboxes/controls
        /// Method that shows zero values from previous year is only called when Ok button is pressed
        /// </summary>
        private void PostProcessDialog()
        {
            // The checkbox state is written back to field 102000031 whether or not the user
            // changed it.
            if (this.Box1.IsChecked.Value)
            {
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetShowZero(true, new long[] { 102000031L });
            }
            else
            {
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetShowZero(false, new long[] { 102000031L });
            }
            // Values are converted with StringToDouble here, while the dialog's calculations use
            // StringToLong. Text7 is display only and is not saved.
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000735L, FormatString.StringToDouble(this.Text1.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000736L, FormatString.StringToDouble(this.Text2.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000737L, FormatString.StringToDouble(this.Text3.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000738L, FormatString.StringToDouble(this.Text4.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000739L, FormatString.StringToDouble(this.Text5.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000740L, FormatString.StringToDouble(this.Text6.Text), null);
        }
        #endregion Events
        #region Textbox KeyEvents
        /// <summary>
        /// Move focus to next or previous textboxes, limit to first and last textbox when focuses moves to next or previous positions
        /// This uses generic methods to accomplish it
        /// </summary>
        /// <param name="sender"> event sender cast to suitable control specfic type </param>
        /// <param name="e"> event arguments passed into the event handler </param>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Handles only Return, Up and Down. Setting Handled stops the key from routing
            // further, so it does not also reach the default handling of those keys.
            if (sender is TextBox)
            {
                switch (e.Key)
                {
                    case Key.Return:
                        // Navigation runs over Stacker's children, so a new textbox must sit in
                        // that panel to be reachable this way.
                        GeneralDialogFunctions.FocusNextCtrl(this.Stacker.Children);
                        e.Handled = true;
                        break;
                    case Key.Up:
                        GeneralDialogFunctions.FocusNextCtrl_Limited(this.Stacker.Children, FocusNavigationDirection.Previous);
                        e.Handled = true;
                        break;
                    case Key.Down:
                        GeneralDialogFunctions.FocusNextCtrl_Limited(this.Stacker.Children);
                        e.Handled = true;
                        break;
                }
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox tBox = sender as TextBox;
            if (tBox != null)
            {
                // Captured on focus so ProcessDialog can tell whether the user actually changed
                // this box's number.
                this.oldValue = FormatString.StringToLong(tBox.Text.ToString());
            }
        }

        #endregion Textbox KeyEvents
        #region Ok cancel
        /// <summary>
        /// Ok button event handler
        /// </summary>
        /// <param name="sender"> event sender cast to suitable control specfic type </param>
        /// <param name="e"> event arguments passed into the event handler </param>
        private void Ok(object sender, RoutedEventArgs e)
        {
            // Values are stored before Cancel is cleared and the window closes, so a caller seeing
            // false also sees the updated fields.
            this.PostProcessDialog();
            WinSkattDialogs.Kod7_1.Cancel = false;
            this.Close();
        }
        /// <summary>
        /// Cancel button event handler
        /// </summary>
        /// <param name="sender"> event sender cast to suitable control specfic type </param>
        /// <param name="e"> event arguments passed into the event handler </param>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Closes without calling PostProcessDialog, so every edit made in the dialog is
            // discarded.
            WinSkattDialogs.Kod7_1.Cancel = true;
            this.Close();
        }
        #endregion Ok cancel
    }
}
