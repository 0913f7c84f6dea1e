/*
 * A modal WPF dialog that shows up to six numeric boxes for the active form, with Text5 showing
 * their sum, and writes some of them back on OK. Open builds the window, wires the text boxes,
 * fills them from form fields and sets the layout, then blocks in ShowDialog. Focus and lost-focus
 * handlers share oldValue so that the sum is only recomputed when a box's parsed value has
 * changed. The static Cancel flag tells the caller, after Open returns, whether OK was pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using WinSkattMainClass;
using WinSkattDialogs;
using CoreMain;
using CoreCommonTypes;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;

namespace WinSkattDialogs
{
    public partial class Kod53 : Window
    {
        /// <summary>
        /// Shared by all instances and reset to true by each constructor; only Ok sets it to false,
        /// so closing by any other route reads as a cancel.
        /// </summary>
        public static bool Cancel = true;

        /// <summary>
        /// Parsed value of the box that last got keyboard focus, compared in ProcessDialog to skip
        /// unchanged edits.
        /// </summary>
        long oldValue = 0;
        public Kod53()
        {
            this.InitializeComponent();

            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            Cancel = true;
        }
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }
        private void WindowInitialized(object sender, EventArgs e)
        {

            // Owns the dialog to the last window in the main window's OwnedWindows collection, or
            // to the main window when it owns none.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }

        }

        private void WindowClosed(object sender, EventArgs e)
        {

            // Undoes the handlers added in SetupEvents for the same six boxes.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
        }

        public static void Open(bool FRIsConnected, bool RUIsConnected, bool Is2191Connected)
        {
            Kod53 dlg = new Kod53();
            // Must run before ShowDialog, which blocks until the window closes.
            dlg.Initialize(FRIsConnected, RUIsConnected, Is2191Connected);
            dlg.ShowDialog();
        }

        void Initialize(bool FRIsConnected, bool RUIsConnected, bool Is2191Connected)
        {
            this.SetupEvents();
            this.PreProcessDialog(FRIsConnected, RUIsConnected, Is2191Connected);
        }
        void SetupEvents()
        {

            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
        }
        void PreProcessDialog(bool FRIsConnected, bool RUIsConnected, bool Is2191Connected)
        {
            // Text2 is filled only in the unlinked branch below, since it is overwritten with 0
            // when FR or RU is linked.
            Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000917));
            Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000912));
            Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000050));
            Text6.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000731));

            if (FRIsConnected || RUIsConnected)
            {
                // With FR or RU linked, A and B are hidden and forced to 0 so they add nothing to
                // the total; B's form value is left as stored on OK.
                Text1.Text = "0";
                Text2.Text = "0";
                Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000917));

                Lab1.Visibility = Visibility.Hidden;
                Lab2.Visibility = Visibility.Hidden;
                Lab3.Visibility = Visibility.Visible;

                Text1.Visibility = Visibility.Hidden;
                Text2.Visibility = Visibility.Hidden;
                Text3.Visibility = Visibility.Visible;
                // Moves row C up into row A's slot and the button canvas to the next row (35.65 +
                // 19.65 = 55.30). Two rows are then gone, so each height shrinks by 2 × 19.65 =
                // 39.3.
                Canvas.SetTop(Text3, 35.65);
                Canvas.SetTop(Lab3, 37.65);
                Canvas.SetTop(staticCanvas, 55.30);
                LayoutRoot.Height -= 39.3;
                rectangle.Height -= 39.3;
                this.Height -= 39.3;
            }
            else
            {
                Lab1.Visibility = Visibility.Visible;
                Lab2.Visibility = Visibility.Visible;
                Lab3.Visibility = Visibility.Hidden;

                Text1.Visibility = Visibility.Visible;
                Text2.Visibility = Visibility.Visible;
                Text3.Visibility = Visibility.Hidden;
                // Row C is hidden here and set to 0, so it adds nothing to the total; its field is
                // left as stored on OK.
                Text3.Text = "0";
                Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000948));
                // Only row C is removed here, so the button canvas goes one row lower than in the
                // linked case (55.30 + 19.65 = 74.95) and each height shrinks by one row, 19.65.
                Canvas.SetTop(staticCanvas, 74.95);
                LayoutRoot.Height -= 19.65;
                rectangle.Height -= 19.65;
                this.Height -= 19.65;
            }

            // Leaves row D read-only while that link exists; its value is still written back on
            // OK.
            if (WinSkattMain.Instance.ActiveForm.IsLinked(102, 225))
            {
                Text4.Focusable = false;
                Text4.IsEnabled = false;
            }

            if (Is2191Connected)
            {
                Text6.Focusable = false;
                Text6.IsEnabled = false;
            }

            Box1.IsChecked = WinSkattMain.Instance.ActiveForm.IsShowZero(102000051, 0);

            // Hidden rows hold "0", so the sum covers only the visible ones. For example, with C =
            // 100, D = 200 and E = 50 in the linked case, the sum is 0 + 0 + 100 + 200 + 50 = 350.
            long Total = FormatString.StringToLong(Text1.Text) + FormatString.StringToLong(Text2.Text) + FormatString.StringToLong(Text3.Text) + FormatString.StringToLong(Text4.Text) + FormatString.StringToLong(Text6.Text);

            Text5.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(Total);
        }

        /// <summary>
        /// Runs for the wired text boxes. It returns early when the sender is not a TextBox or its
        /// parsed value equals oldValue from focus time, so the sum is not reformatted when nothing
        /// has changed.
        /// </summary>
        void ProcessDialog(object sender, RoutedEventArgs e)
        {
            TextBox txtbx = sender as TextBox;

            if (txtbx == null || oldValue == FormatString.StringToLong(txtbx.Text))
                return;

            // Only edits in Text2, Text4 and Text6 recompute the sum; other boxes leave Text5 as
            // it is.
            switch (txtbx.Name)
            {
                case "Text2":
                case "Text4":
                case "Text6":
                    long Total = FormatString.StringToLong(Text1.Text) + FormatString.StringToLong(Text2.Text) + FormatString.StringToLong(Text3.Text) + FormatString.StringToLong(Text4.Text) + FormatString.StringToLong(Text6.Text);
                    Text5.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(Total);
                    break;
            }
        }

        void PostProcessDialog()
        {
            // Stores the checkbox state as the show-zero setting of the same field that
            // PreProcessDialog read it from.
            if ((bool)Box1.IsChecked)
            {
                WinSkattMain.Instance.ActiveForm.SetShowZero(true, 102000051);
            }
            else
            {
                WinSkattMain.Instance.ActiveForm.SetShowZero(false, 102000051);
            }

            // Row A and Summa are shown but never written back; only C, D, B and E are stored, and
            // C and B only while they are shown.
            if (Text3.Visibility == Visibility.Visible)
                WinSkattMain.Instance.ActiveForm.SetField(102000917, FormatString.StringToDouble(Text3.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000912, FormatString.StringToDouble(Text4.Text));
            if (Text2.Visibility == Visibility.Visible)
                WinSkattMain.Instance.ActiveForm.SetField(102000948, FormatString.StringToDouble(Text2.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000731, FormatString.StringToDouble(Text6.Text));

        }
        /// <summary>
        /// Return moves focus to the next control. Up and Down use the limited variant in the
        /// previous or next direction. Marking the key handled keeps the box from acting on it, and
        /// other keys pass through unchanged.
        /// </summary>
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!(sender is TextBox))
                return;

            switch (e.Key)
            {
                case System.Windows.Input.Key.Return:
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;

                case System.Windows.Input.Key.Up:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;

                case System.Windows.Input.Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox txtbx = sender as TextBox;

            if (txtbx == null)
                return;

            // Stores the value present when editing starts, so ProcessDialog can tell whether the
            // edit changed it.
            oldValue = FormatString.StringToLong(txtbx.Text);
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // Writes back to the form before Cancel is cleared, so the caller only sees Cancel
            // false after the fields are stored.
            PostProcessDialog();

            Cancel = false;
            Close();
        }
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Closes without writing anything, so the form keeps its stored values.
            Cancel = true;
            Close();
        }
    }
}
