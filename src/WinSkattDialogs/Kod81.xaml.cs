/*
 * A modal WPF dialog that edits seven numeric fields of the active form, a show-zero option, and a
 * running total of those fields. Open creates the window, wires the textboxes, disables fields
 * that are fed from elsewhere, loads the stored values, and blocks in ShowDialog. While the user
 * edits, the focus handler records each box's value and ProcessDialog compares against it to
 * decide whether to recompute the total. Only Ok writes anything back, through PostProcessDialog.
 * The static Cancel flag tells the caller afterwards whether the dialog was confirmed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using DialogInitializeManager = CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager;
using static WinSkattDialogs.GeneralDialogFunctions;
using WinSkattMainClass;

namespace WinSkattDialogs {

    public partial class Kod81 : System.Windows.Window {

        /// <summary>
        /// Static, so callers read it after Open returns. It is reset to true by every constructor
        /// and set to false only in Ok.
        /// </summary>
        public static Boolean Cancel = true;
        /// <summary>
        /// Holds the whole-number value of the textbox that last received keyboard focus, so
        /// ProcessDialog can skip work when nothing changed.
        /// </summary>
        private Int64 oldValue;

        public Kod81() {

            InitializeComponent();
            DialogZoomManager.Instance.Initialize(this);
            // Resets the shared flag, because an earlier instance may have left it false.
            Cancel = true;
        }

        void WindowLoaded(object sender, RoutedEventArgs e) {
            // Registers the loaded window with the shared dialog initialization manager.
            DialogInitializeManager.Add(this);
        }

        void WindowInitialized(object sender, EventArgs e) {
            // Stacks the dialog over the most recently owned window when another dialog is already
            // open, otherwise over the main window.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0) {
                Owner = WinSkattMain.Instance.MainWindow;
                return;
            }
            Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        void WindowClosed(object sender, EventArgs e) {
            // Undoes the registrations made in SetupEvents, box for box, and then the zoom setup
            // from the constructor.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);

            DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Blocks until the window closes. Read Cancel afterwards to know whether values were
        /// saved.
        /// </summary>
        public static void Open(Boolean K10Connected, Boolean K12IsConnected) {
            var dlg = new Kod81();
            dlg.Initialize(K10Connected, K12IsConnected);
            dlg.ShowDialog();
        }

        /// <summary>
        /// Events are wired before PreProcessDialog fills in the text.
        /// </summary>
        void Initialize(Boolean K10Connected, Boolean K12IsConnected) {
            SetupEvents();
            PreProcessDialog(K10Connected, K12IsConnected);
        }

        void SetupEvents() {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
        }

        void PreProcessDialog(Boolean K10IsConnected, Boolean K12IsConnected) {

#region Feltkopplingar
            // Field 3 is read-only when source 102 is linked to 225, presumably because its value
            // comes from there.
            if (WinSkattMain.Instance.ActiveForm.IsLinked(102L, 225L)) {
                Text3.Focusable = false;
                Text3.IsEnabled = false;
            }

            // Text4 and Text5 are locked when the caller reports that the K10 or K12 form is
            // connected.
            if (K10IsConnected) {
                Text4.Focusable = false;
                Text4.IsEnabled = false;
            }

            if (K12IsConnected) {
                Text5.Focusable = false;
                Text5.IsEnabled = false;
            }

            // Text6 is locked for a direct 102→227 link or for a chain 102→225→227. For example,
            // links 102→225 and 225→227 without a direct link still disable it.
            if (WinSkattMain.Instance.ActiveForm.IsLinked(102L, 227L) || (WinSkattMain.Instance.ActiveForm.IsLinked(102L, 225L) && WinSkattMain.Instance.ActiveForm.IsLinked(225L, 227L))) {
                Text6.Focusable = false;
                Text6.IsEnabled = false;
            }
#endregion

            // The checkbox reflects the show-zero setting stored under 102000058, not a field
            // value.
            Box1.IsChecked = WinSkattMain.Instance.ActiveForm.IsShowZero(102000058L, 0L);
            Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000057L));
            Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000967L));
            Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000968L));
            Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000969L));
            Text5.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000970L));
            Text6.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000978L));
            Text7.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000936L));
            // The total box starts from the form's own sum of the same seven field ids that
            // Text1–Text7 load.
            Text8.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.SumFieldsMultNo(1L, 102000057L, 102000967L, 102000968L, 102000969L, 102000970L, 102000978L, 102000936L));
        }

        void ProcessDialog(object sender, RoutedEventArgs e) {
            var textbox = sender as TextBox;
            // If the focused box's value equals what it held when it got focus, nothing is
            // recomputed.
            if (textbox == null || oldValue == CoreCommonTypes.FormatString.StringToLong(textbox.Text))
                return;

            // Only Text2–Text7 trigger a recompute. Edits in Text1 and Text8 fall through with no
            // action, though Text1 still counts in the sum.
            switch (textbox.Name) {
            case "Text2":
            case "Text4":
            case "Text5":
            case "Text6":
            case "Text3":
            case "Text7": {
                    // Example: Text1=1000, Text2=200, all others empty or 0 give a total of 1200
                    // shown in Text8.
                    Double sum = FormatString.StringToDouble(Text1.Text)
                                + FormatString.StringToDouble(Text2.Text)
                                + FormatString.StringToDouble(Text3.Text)
                                + FormatString.StringToDouble(Text4.Text)
                                + FormatString.StringToDouble(Text5.Text)
                                + FormatString.StringToDouble(Text6.Text)
                                + FormatString.StringToDouble(Text7.Text);
                    Text8.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(sum);
                    break;
                }
            }
        }

        void PostProcessDialog() {
            // IsChecked is nullable, so only an explicit true turns show-zero on. Null counts as
            // unchecked.
            if (Box1.IsChecked == true) {                                                   // Alternativ Zero Compress         102000058
                WinSkattMain.Instance.ActiveForm.SetShowZero(true, 102000058L);             // Visa
            } else {
                WinSkattMain.Instance.ActiveForm.SetShowZero(false, 102000058L);            // Visa ej
            }
            // Each of the seven boxes is stored back to the same field id it was loaded from in
            // PreProcessDialog. Text8 is not stored.
            WinSkattMain.Instance.ActiveForm.SetField(102000057L, FormatString.StringToDouble(Text1.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000967L, FormatString.StringToDouble(Text2.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000968L, FormatString.StringToDouble(Text3.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000969L, FormatString.StringToDouble(Text4.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000970L, FormatString.StringToDouble(Text5.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000978L, FormatString.StringToDouble(Text6.Text));
            WinSkattMain.Instance.ActiveForm.SetField(102000936L, FormatString.StringToDouble(Text7.Text));
			// Recomputes the seven-box sum from the text rather than trusting Text8, which is only
			// refreshed for some boxes.
			Double sum = FormatString.StringToDouble(Text1.Text) + FormatString.StringToDouble(Text2.Text) + FormatString.StringToDouble(Text3.Text) + FormatString.StringToDouble(Text4.Text) + FormatString.StringToDouble(Text5.Text) + FormatString.StringToDouble(Text6.Text) + FormatString.StringToDouble(Text7.Text);
			// The sum is compared with the value read back from 102000057. If they differ, the sum
			// is stored in 102000058, otherwise 0. For example, a read-back of 1000 and a sum of
			// 1200 store 1200, while a sum of 1000 stores 0.
			if (sum != WinSkattMain.Instance.ActiveForm.GetField(102000057L, 1L)) {
				WinSkattMain.Instance.ActiveForm.SetField(102000058L, sum);
			} else {
				WinSkattMain.Instance.ActiveForm.SetField(102000058L, 0);
			}
        }

        void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (!(sender is TextBox)) {
                return;
            }

            // Return moves focus to the next control. Up and Down use the limited navigation
            // backwards or forwards. Marking them handled keeps the textbox from acting on them.
            // Other keys pass through.
            switch (e.Key) {
            case Key.Return: {
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                }
            case Key.Up: {
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                }
            case Key.Down: {
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                }
            }
        }

        void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            var textbox = sender as TextBox;
            if (textbox == null) {
                return;
            }
            // Snapshot taken on entry, so ProcessDialog can tell whether the user actually changed
            // this box.
            oldValue = CoreCommonTypes.FormatString.StringToLong(textbox.Text);
        }

        void Ok(object sender, RoutedEventArgs e) {
            // Values are written before the flag is cleared and the window closes. Closing then
            // runs WindowClosed's cleanup.
            PostProcessDialog();
            Cancel = false;
            Close();
        }

        void Avbryt(object sender, RoutedEventArgs e) {
            // Closes without calling PostProcessDialog, so no field or show-zero setting is
            // changed.
            Cancel = true;
            Close();
        }
    }
}
