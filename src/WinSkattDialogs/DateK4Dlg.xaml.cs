/*
 * Asks for one date, or for a from/to range when the constructor's showOther is true, and hands
 * the result back through static fields. In single mode the constructor hides the range controls
 * and shrinks the window. Dates are checked by removing dashes and comparing the digits as a
 * number against 20181231. OK rejects a later date in single mode, and losing focus clears a later
 * date in either box. The constructor resets Cancel to true, and the caller reads Cancel, Date and
 * DateTo after the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WinSkattDialogs
{
    public partial class DateK4Dlg : Window
    {
        /// <summary>
        /// Static, so these values are shared by every instance and persist between dialogs. The
        /// constructor does not reset Date, so a new dialog keeps the old value until OK or Avbryt
        /// sets it.
        /// </summary>
        public static bool Cancel = true;
        public static string Date = "";
        public static string DateTo = "";
        /// <summary>
        /// True means range mode, in which both boxes are used and DateTo is set.
        /// </summary>
        private bool OtherPart = false;

        public DateK4Dlg(bool showOther)
        {
            InitializeComponent();
            OtherPart = showOther;
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.tBoxDate);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.tBoxDateto);
            // Single-date layout: the range controls are hidden, the date box and buttons move to
            // the top-left and the window shrinks.
            if (!OtherPart)
            {
                tBoxDateto.Visibility = Visibility.Collapsed;
                Tillochmed.Visibility = Visibility.Collapsed;
                Fromochmed.Visibility = Visibility.Collapsed;
                hint.Visibility = Visibility.Collapsed;
                Canvas.SetLeft(tBoxDate, 8);
                Canvas.SetTop(tBoxDate, 8);
                Canvas.SetLeft(OK, 42);
                Canvas.SetTop(OK, 37);
                Canvas.SetLeft(Avbryt, 116);
                Canvas.SetTop(Avbryt, 37);
                Width = 221;
                Height = 107;
                DateCanvas.Width = 204;
                DateCanvas.Height = 68;
            }

            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Any close that does not pass through OK_Clicked leaves Cancel true.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.tBoxDate);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.tBoxDateto);

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        private void OK_Clicked(object sender, RoutedEventArgs e)
        {
            // The limit check here applies to single mode only; in range mode TextBox_LostFocus
            // has already cleared any over-limit value.
            if (tBoxDate.Text != "" && !OtherPart)
            {
                // Example: "2019-01-05" becomes 20190105, which is greater than 20181231, so a
                // warning appears and the dialog stays open. This works because yyyymmdd digits
                // sort in date order.
                double restVal = CoreCommonTypes.FormatString.StringToDouble("20181231");
                if (CoreCommonTypes.FormatString.StringToDouble(tBoxDate.Text.Replace("-", "")) > restVal)
                {
                    CoreSharedResources.Dialogs.QuickMessage.Show("Urvalet är endast tillåtet till och med 2018 i denna version", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                    return;
                }
            }

            Cancel = false;
            Date = tBoxDate.Text;
            // In range mode an empty to-date falls back to 20181231, written without dashes.
            if (OtherPart)
            {
                DateTo = tBoxDateto.Text;
                if (DateTo.Length == 0)
                {
                    DateTo = "20181231";
                }
            }

            this.Close();
        }

        private void Avbryt_Clicked(object sender, RoutedEventArgs e)
        {
            // Clears Date but leaves DateTo as it was.
            Date = "";
            Cancel = true;
            this.Close();
        }

        /// <summary>
        /// The caret is placed at the end so that typing adds to the preset date.
        /// </summary>
        public void SetDate(string Date)
        {
            tBoxDate.Text = Date;
            tBoxDate.Focus();
            tBoxDate.CaretIndex = tBoxDate.Text.Length;
        }

        private void tBoxDate_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
            {
                return;
            }

            // Return moves focus to the next control, and Up or Down moves it within DateCanvas.
            // Any other key passes through unhandled.
            switch (e.Key)
            {
                case Key.Return:
                    GeneralDialogFunctions.FocusNextCtrl(DateCanvas.Children);
                    e.Handled = true;
                    break;

                case Key.Up:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(DateCanvas.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;

                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(DateCanvas.Children);
                    e.Handled = true;
                    break;
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tB = sender as TextBox;
            if (tB == null)
            {
                return;
            }
            // Unlike OK, losing focus clears an over-limit date instead of blocking. The two
            // branches apply the same test, so the from-date is checked in both modes.
            if (tB == tBoxDate)
            {
                if (tBoxDate.Text != "" && !OtherPart)
                {
                    double restVal = CoreCommonTypes.FormatString.StringToDouble("20181231");
                    if (CoreCommonTypes.FormatString.StringToDouble(tBoxDate.Text.Replace("-", "")) > restVal)
                    {
                        CoreSharedResources.Dialogs.QuickMessage.Show("Urvalet är endast tillåtet till och med 2018 i denna version", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                        tBoxDate.Text = "";

                    }
                }
                if (OtherPart && tBoxDate.Text.Length != 0)
                {
                    double restVal = CoreCommonTypes.FormatString.StringToDouble("20181231");
                    if (CoreCommonTypes.FormatString.StringToDouble(tBoxDate.Text.Replace("-", "")) > restVal)
                    {
                        CoreSharedResources.Dialogs.QuickMessage.Show("Urvalet är endast tillåtet till och med 2018 i denna version", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                        tBoxDate.Text = "";
                    }
                }
            }
            if (tB == tBoxDateto)
            {
                // The to-date is checked whenever it has text, whatever the mode.
                if (tBoxDateto.Text.Length != 0)
                {
                    double restVal = CoreCommonTypes.FormatString.StringToDouble("20181231");
                    if (CoreCommonTypes.FormatString.StringToDouble(tBoxDateto.Text.Replace("-", "")) > restVal)
                    {
                        CoreSharedResources.Dialogs.QuickMessage.Show("Urvalet är endast tillåtet till och med 2018 i denna version", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                        tBoxDateto.Text = "";
                    }
                }
            }
        }

    }
}
