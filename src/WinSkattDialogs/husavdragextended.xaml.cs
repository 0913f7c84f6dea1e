/*
 * Fills five text boxes with figures derived from the current form data, and closes on OK without
 * writing anything back. Open builds the dialog, and Initialize attaches the shared text-box
 * events to Text1 through Text5 before filling them. ShowDialog then blocks until the user closes
 * the window, and WindowClosed detaches the same five boxes and releases zoom handling. The
 * nextYear flag selects which form (910 or 900) and which field numbers are read. It also selects
 * which pensioner check sets the Text5 bound.
 */
using System;
using System.Windows;
using System.Reflection;
using CoreSharedResources.Dialogs;
using CommonWinSkattFunctions;
using static WinSkattDialogs.GeneralDialogFunctions;
using CoreFormModel;
using CoreCommonTypes;

namespace WinSkattDialogs
{
    public partial class HUSavdragExtended : Window
    {
        public HUSavdragExtended()
        {
            InitializeComponent();
            DialogZoomManager.Instance.Initialize(this);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // The dialog is owned by the last entry in the main window's OwnedWindows collection,
            // or by the main window itself when that collection is empty.
            if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            }
            else
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        private void WindowClosed(object sender, System.EventArgs e)
        {
            // These calls detach the handlers attached in SetupEvents, so the five boxes listed
            // here must stay in step with that list.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);

            DialogZoomManager.Instance.Deinitialize(this);
        }

        public static void Open(Boolean nextYear)
        {
            HUSavdragExtended dialog = new HUSavdragExtended();
            // Initialize must run before ShowDialog, because ShowDialog blocks until the window
            // closes and the fields must already be filled when it appears.
            dialog.Initialize(nextYear);
            dialog.ShowDialog();
        }

        private void Initialize(Boolean nextYear)
        {
            SetupEvents();
            PreProcessDialog(nextYear);
        }

        private void SetupEvents()
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
        }

        private void PreProcessDialog(Boolean nextYear)
        {
            if (nextYear)
            {
                // When form 910 does not exist, none of the five boxes is assigned, so they keep
                // the text they had after InitializeComponent.
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(910, 1))
                {
                    Text1.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(910005061L, 1), true);
                    Text2.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(910005062L, 1) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(910005075L, 1), true);
                    // Text3 re-parses the displayed Text1 and Text2 rather than the raw field
                    // values, so it equals the difference of the figures as shown; for example,
                    // 80000 and 20000 give 60000.
                    Text3.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text1.Text) - FormatString.StringToDouble(Text2.Text), true);

                    // IsPensionarNextYear chooses the Text5 bound for the following year, while
                    // the current-year branch uses IsPensionar instead.
                    if (!WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsPensionarNextYear())
                    {
                        // Text4 divides Text3 by 0.30 and bounds the result with 166666 through
                        // CTMath.MinValue; for example, Text3 = 30000 gives 100000, which is under
                        // the bound, while 60000 gives 200000, which is held at 166666.
                        Text4.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text3.Text) / 0.30, 166666), true);
                        // Text5 divides Text3 by 0.5 and uses a bound of 50000 here and 100000 in
                        // the pensioner branch; for example, Text3 = 30000 gives 60000, which is
                        // held at 50000 here but stays 60000 when the bound is 100000.
                        Text5.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text3.Text) / 0.5, 50000), true);
                    }
                    else
                    {
                        Text4.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text3.Text) / 0.30, 166666), true);
                        Text5.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text3.Text) / 0.5, 100000), true);
                    }
                }
            }
            else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(900, 1))
                {
                    // This uses the same derivation as the nextYear branch, but reads form 900 and
                    // its own field numbers.
                    Text1.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(900005061L, 1), true);
                    Text2.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(900005062L, 1) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(900005075L, 1), true);
                    Text3.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text1.Text) - FormatString.StringToDouble(Text2.Text), true);

                    if (!WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsPensionar(""))
                    {
                        Text4.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text3.Text) / 0.30, 166666), true);
                        Text5.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text3.Text) / 0.5, 50000), true);
                    }
                    else
                    {
                        Text4.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text3.Text) / 0.30, 166666), true);
                        Text5.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text3.Text) / 0.5, 100000), true);
                    }
                }
            }
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
