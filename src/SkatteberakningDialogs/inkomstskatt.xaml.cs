/*
 * Implements a modal dialog that shows and edits one income-tax amount for the calculation type
 * chosen by `typeOfBerakning`. The constructor centres the dialog on the window passed in.
 * `WindowInitialized` attaches the dialog to an owner and hooks the grid's `Loaded` event so the
 * height can be fitted to the content. The caller then runs `Initialize`, which fills the textbox
 * from the matching form field and shows an offset note if one applies. `ProcessDialog` writes the
 * edited text back to that same field. The static `Cancel` flag records whether the user left
 * through Ok or Avbryt.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using WinSkattDialogs;
using WinSkattMainClass;

namespace SkatteberakningDialogs
{
    public partial class Inkomstskatt
    {
        /// <summary>
        /// Static, so it can still be read after the dialog has closed. It is reset to true in the
        /// constructor and set to false only by `Ok`.
        /// </summary>
        public static bool Cancel = true;

        public Inkomstskatt(Window tmpWindow)
        {
            InitializeComponent();
            // Centres on the passing window using fixed offsets. For example, Top 100 and
            // ActualHeight 600 give 100 + 300 − 65 = 335.
            Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - 65;
            Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - 158;
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void WindowInitialized(object sender, System.EventArgs e)
        {
            // When the calculation window already owns windows, the dialog is owned by the last of
            // them, index Count − 1, so it stacks on the most recent child.
            if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0) Owner = WinSkattMain.Instance.SkatteBerakning;
            else
                Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[
                    WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
            LayoutRoot.Loaded += GridInitialized;
        }

        private void WindowClosed(object sender, System.EventArgs e)
        {
            // Undoes the handlers that `SetupEvents` attached during `Initialize`. The `Loaded`
            // handler added in `WindowInitialized` is removed as well.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(InkomstSkatt);
            LayoutRoot.Loaded -= GridInitialized;
        }

        /// <summary>
        /// Types 3 to 6 each select their own form and fields. Any other value leaves the textbox
        /// untouched and `avrakning` at 0. If the selected form does not exist, nothing is read.
        /// </summary>
        public void Initialize(bool enableControls, int typeOfBerakning)
        {
            SetupEvents();

            double avrakning = 0;
            double fktAmount = 0;

            switch (typeOfBerakning)
            {
                case 3:
                    if (WinSkattMain.Instance.AnyForm.FormExist(935, 1))
                    {
                        InkomstSkatt.Text =
                            WinSkattForm.FormatInput(
                                WinSkattMain.Instance.AnyForm.GetField(935000007, 1));
                        double tmpAvrakning1 =
                            WinSkattMain.Instance.AnyForm.GetField(905000114, 1);
                        fktAmount =
                            WinSkattMain.Instance.AnyForm.GetField(905005132, 1);
                        // The offset amount is derived from two fields of a related form using
                        // `CTMath.MinValue`. `fktAmount` only feeds this value.
                        avrakning = CTMath.MinValue(tmpAvrakning1, fktAmount);
                    }
                    break;
                case 4:
                    if (WinSkattMain.Instance.AnyForm.FormExist(937, 1))
                    {
                        InkomstSkatt.Text =
                            WinSkattForm.FormatInput(
                                WinSkattMain.Instance.AnyForm.GetField(937000007, 1));
                        double tmpAvrakning2 =
                            WinSkattMain.Instance.AnyForm.GetField(915000114, 1);
                        fktAmount =
                            WinSkattMain.Instance.AnyForm.GetField(915005132, 1);
                        avrakning = CTMath.MinValue(tmpAvrakning2, fktAmount);
                    }
                    break;
                case 5:
                    if (WinSkattMain.Instance.AnyForm.FormExist(939, 1))
                    {
                        InkomstSkatt.Text =
                            WinSkattForm.FormatInput(
                                WinSkattMain.Instance.AnyForm.GetField(939000007, 1));
                        double tmpAvrakning3 =
                            WinSkattMain.Instance.AnyForm.GetField(920000114, 1);
                        fktAmount =
                            WinSkattMain.Instance.AnyForm.GetField(920005132, 1);
                        avrakning = CTMath.MinValue(tmpAvrakning3, fktAmount);
                    }
                    break;
                case 6:
                    if (WinSkattMain.Instance.AnyForm.FormExist(941, 1))
                    {
                        InkomstSkatt.Text =
                            WinSkattForm.FormatInput(
                                WinSkattMain.Instance.AnyForm.GetField(941000007, 1));
                        double tmpAvrakning4 =
                            WinSkattMain.Instance.AnyForm.GetField(925000114, 1);
                        fktAmount =
                            WinSkattMain.Instance.AnyForm.GetField(925005132, 1);
                        avrakning = CTMath.MinValue(tmpAvrakning4, fktAmount);
                    }
                    break;
            }
            // A zero result, including the case with no form or an unknown type, leaves the note
            // as the XAML defines it.
            if (avrakning != 0)
            {
                tbAvrakningInkomstskatt.Visibility = Visibility.Visible;
                tbAvrakningInkomstskatt.Text = "Avräkning av utländsk skatt har skett med: " +
                                               WinSkattForm.FormatInput(avrakning) + " Kr";
            }
            DisableEnableControls(enableControls);
        }

        /// <summary>
        /// Writes back into the same field that `Initialize` read for each type. The text is parsed
        /// by `FormatString.StringToDouble`. Writing is skipped when the form is absent or the type
        /// is outside 3 to 6.
        /// </summary>
        public void ProcessDialog(int typeOfBerakning)
        {
            switch (typeOfBerakning)
            {
                case 3:
                    if (WinSkattMain.Instance.AnyForm.FormExist(935, 1))
                        WinSkattMain.Instance.AnyForm.SetField(935000007,
                            FormatString.StringToDouble(InkomstSkatt.Text), 1);
                    break;
                case 4:
                    if (WinSkattMain.Instance.AnyForm.FormExist(937, 1))
                        WinSkattMain.Instance.AnyForm.SetField(937000007,
                            FormatString.StringToDouble(InkomstSkatt.Text), 1);
                    break;
                case 5:
                    if (WinSkattMain.Instance.AnyForm.FormExist(939, 1))
                        WinSkattMain.Instance.AnyForm.SetField(939000007,
                            FormatString.StringToDouble(InkomstSkatt.Text), 1);
                    break;
                case 6:
                    if (WinSkattMain.Instance.AnyForm.FormExist(941, 1))
                        WinSkattMain.Instance.AnyForm.SetField(941000007,
                            FormatString.StringToDouble(InkomstSkatt.Text), 1);
                    break;
            }
        }

        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(InkomstSkatt);
        }

        private void DisableEnableControls(bool enableControls)
        {
            InkomstSkatt.IsEnabled = enableControls;
            // A read-only dialog moves focus to Ok instead, so keyboard input lands on a usable
            // control.
            if (enableControls) InkomstSkatt.Focus();
            else
                Ok_Button.Focus();
        }

        private void UpdateCanvas()
        {
            // Layout is refreshed first so that `ActualHeight` and the transform reflect the
            // current content rather than stale values.
            UpdateLayout();
            Point topLeftInkomstskattWindow = Stacker.TransformToAncestor(InkomstSkattWindow).Transform(new Point(0, 0));
            // The window height is Stacker's vertical offset inside the window, plus the grid
            // height, plus 46. For example, an offset of 20 and a grid of 150 give 216.
            InkomstSkattWindow.Height = topLeftInkomstskattWindow.Y + LayoutRoot.ActualHeight + 46;
            UpdateLayout();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only textboxes are handled here. Keys other than Return, Up and Down fall through to
            // the default handling.
            if (!(sender is TextBox)) return;
            switch (e.Key)
            {
                case Key.Return:
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    // Marking the event handled stops Return from also acting on the focused
                    // control after focus has moved.
                    e.Handled = true;
                    break;
                case Key.Up:
                    // Up and Down use the limited variant, stepping backward or forward within
                    // `LayoutRoot`'s children.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children,
                        FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        private void GridInitialized(object sender, System.EventArgs e)
        {
            // Runs when `LayoutRoot` has loaded, so the measured sizes used by `UpdateCanvas`
            // exist by then.
            UpdateCanvas();
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            Close();
        }
    }
}
