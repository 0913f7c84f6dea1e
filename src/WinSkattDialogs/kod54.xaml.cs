/*
 * Shows a modal dialog that edits nine numeric fields of the active form, one show-zero flag, and
 * a running total of those fields. Open builds the window, wires the ten text boxes through
 * AnyForm, disables boxes whose fields are linked or whose flags were passed in, and loads the
 * stored values. While the dialog is open, editing a listed box recomputes the total shown in
 * Text9. Ok writes the boxes back and stores either the total or 0 in a separate field. The static
 * Cancel tells the caller which button closed the dialog.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using DialogInitializeManager = CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager;
using static WinSkattDialogs.GeneralDialogFunctions;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    public partial class Kod54 : Window
    {
        /// <summary>
        /// Value of the focused box, converted by StringToLong when the box gains focus.
        /// ProcessDialog compares against it to skip recomputing the total when the box was not
        /// changed.
        /// </summary>
        private long oldValue;

        /// <summary>
        /// Static, so it outlives the window. Callers read it after Open returns, because
        /// ShowDialog blocks until the window closes.
        /// </summary>
        public static bool Cancel = true;

        public Kod54()
        {
            InitializeComponent();

            DialogZoomManager.Instance.Initialize(this);

            // Reset on each construction, so closing by any route other than Ok leaves Cancel true
            // even after an earlier dialog set it false.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Parents the dialog to the newest window owned by the main window, falling back to
            // the main window itself, so it opens above whatever dialog is already showing.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Undoes the SetupDialogTextboxEvents calls made in SetupEvents, one per box, so every
            // box wired there must also appear here.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text10);

            DialogZoomManager.Instance.Deinitialize(this);
        }
        
        /// <summary>
        /// Entry point: Initialize must run before ShowDialog so that the boxes are wired, enabled
        /// or disabled, and filled before the user sees them.
        /// </summary>
        public static void Open(bool K10Connected, bool K12Connected)
        {
            Kod54 dlg = new Kod54();

            dlg.Initialize(K10Connected, K12Connected);

            dlg.ShowDialog();
        }

        private void Initialize(bool K10Connected, bool K12Connected)
        {
            SetupEvents();

            PreProcessDialog(K10Connected, K12Connected);
        }

        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text10);
        }

        /// <summary>
        /// A box is disabled when its field is linked, or when the caller's flag is set for Text4
        /// and Text6, so the user cannot overwrite it. Disabled boxes are still filled and still
        /// saved by PostProcessDialog.
        /// </summary>
        private void PreProcessDialog(bool K10Connected, bool K12Connected)
        {
            if (WinSkattMain.Instance.ActiveForm.IsLinked(102, 225))
            {
                Text3.Focusable = false;
                Text3.IsEnabled = false;
            }

            if (K10Connected)
            {
                Text4.Focusable = false;
                Text4.IsEnabled = false;
            }

            // Text5 is locked when 102 links to 207 directly, or when it links through 225; &&
            // binds tighter than ||, so the second pair is tested together. The Text7 check below
            // follows the same pattern with 227.
            if (WinSkattMain.Instance.ActiveForm.IsLinked(102, 207) ||
                WinSkattMain.Instance.ActiveForm.IsLinked(102, 225) && 
                WinSkattMain.Instance.ActiveForm.IsLinked(225, 207))
            {
                Text5.Focusable = false;
                Text5.IsEnabled = false;
            }

            if (K12Connected)
            {
                Text6.Focusable = false;
                Text6.IsEnabled = false;
            }

            if (WinSkattMain.Instance.ActiveForm.IsLinked(102, 227) ||
                WinSkattMain.Instance.ActiveForm.IsLinked(102, 225) &&
                WinSkattMain.Instance.ActiveForm.IsLinked(225, 227))
            {
                Text7.Focusable = false;
                Text7.IsEnabled = false;
            }

            if (WinSkattMain.Instance.ActiveForm.IsLinked(102, 249))
            {
                Text10.Focusable = false;
                Text10.IsEnabled = false;
            }

            Box1.IsChecked = WinSkattMain.Instance.ActiveForm.IsShowZero(102000043, 0);

            Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000042));
            Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000952));
            Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000953));
            Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000954));
            Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000956));
            Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000957));
            Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000958));
            Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000935));
            Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000718));
            // The initial total comes from the stored fields, not the boxes: the nine ids passed
            // here are the same ones loaded into Text1 through Text8 and Text10.
            Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.SumFieldsMultNo(1, 
                102000042, 102000952, 102000953, 102000954, 102000956, 
                102000957, 102000958, 102000935, 102000718));
        }

        /// <summary>
        /// Recomputes the displayed total after a box edit. It returns early for non-TextBox
        /// senders and when the converted value equals the one captured at focus.
        /// </summary>
        private void ProcessDialog(object sender, RoutedEventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box == null)
            {
                return;
            }
            
            if (oldValue == FormatString.StringToLong(box.Text))
            {
                return;
            }
            
            // Only the listed names trigger a recompute; any other box name falls through without
            // changing Text9.
            switch (box.Name)
            {
                case "Text2":
                case "Text3":
                case "Text4":
                case "Text5":
                case "Text6":
                case "Text7":
                case "Text8":
                case "Text10":
                    // Text9 is left out of the sum because it shows the result. For example, 100
                    // in Text1, 50 in Text2 and 0 in the other boxes gives 150.
                    double sum = FormatString.StringToDouble(Text1.Text) + FormatString.StringToDouble(Text2.Text) + FormatString.StringToDouble(Text3.Text) +
                        FormatString.StringToDouble(Text4.Text) + FormatString.StringToDouble(Text5.Text) + FormatString.StringToDouble(Text6.Text) +
                        FormatString.StringToDouble(Text7.Text) + FormatString.StringToDouble(Text8.Text) + FormatString.StringToDouble(Text10.Text);
                    
                    Text9.Text = WinSkattForm.FormatInput(sum);
                    break;
            }
        }

        /// <summary>
        /// Runs only from Ok and saves the show-zero flag and the nine editable boxes. Text9 is not
        /// saved; its value is recomputed from the boxes instead.
        /// </summary>
        private void PostProcessDialog()
        {
            if (Box1.IsChecked.Value)
            {
                WinSkattMain.Instance.ActiveForm.SetShowZero(true, 102000043);
            }
            else
            {
                WinSkattMain.Instance.ActiveForm.SetShowZero(false, 102000043);
            }

            WinSkattMain.Instance.ActiveForm.SetField(102000042, FormatString.StringToDouble(Text1.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000952, FormatString.StringToDouble(Text2.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000953, FormatString.StringToDouble(Text3.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000954, FormatString.StringToDouble(Text4.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000956, FormatString.StringToDouble(Text5.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000957, FormatString.StringToDouble(Text6.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000958, FormatString.StringToDouble(Text7.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000935, FormatString.StringToDouble(Text8.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000718, FormatString.StringToDouble(Text10.Text));

            // The total is rebuilt from the box texts rather than read from Text9, so it matches
            // exactly what was just stored with SetField.
            double sum = FormatString.StringToDouble(Text1.Text) + FormatString.StringToDouble(Text2.Text) + FormatString.StringToDouble(Text3.Text) +
                FormatString.StringToDouble(Text4.Text) + FormatString.StringToDouble(Text5.Text) + FormatString.StringToDouble(Text6.Text) +
                FormatString.StringToDouble(Text7.Text) + FormatString.StringToDouble(Text8.Text) + FormatString.StringToDouble(Text10.Text);

            // Stores the total only when it differs from GetField(102000042, 1); otherwise 0 is
            // stored. With a total of 150, 150 is saved unless that lookup also returns 150, in
            // which case 0 is saved.
            if (sum != WinSkattMain.Instance.ActiveForm.GetField(102000042, 1))
            {
                WinSkattMain.Instance.ActiveForm.SetField(102000043, sum);
            }
            else
            {
                WinSkattMain.Instance.ActiveForm.SetField(102000043, 0);
            }
        }
        
        /// <summary>
        /// Marks Enter, Up and Down as handled, so the text box does not also process these keys
        /// itself.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Enter:
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    // Up moves to the previous control through the limited navigation helper; Down
                    // uses the same helper with its default direction, and Enter uses the
                    // unlimited FocusNextCtrl.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box == null)
            {
                return;
            }
            
            // Captures the value on entry so ProcessDialog can detect whether the user changed
            // this box.
            oldValue = FormatString.StringToLong(box.Text);
        }

        /// <summary>
        /// Saves before clearing Cancel, so a caller that sees Cancel false can rely on the fields
        /// already being written.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            PostProcessDialog();

            Cancel = false;
            Close();
        }

        /// <summary>
        /// Closes without saving; any edits stay only in the discarded text boxes.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }
    }
}
