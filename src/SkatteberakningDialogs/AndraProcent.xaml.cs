/*
 * Shows a modal-style dialog with fourteen text boxes that are filled from numeric fields of one
 * of two forms (931 or 933), edited, and written back to the same field ids. Initialize fills the
 * boxes and stores the type, which the button handler later uses to pick its source fields.
 * ProcessDialog writes the boxes back, but it takes the type as its own argument and never reads
 * Cancel. The dialog's outcome is reported only through the static Cancel flag, which the OK and
 * cancel handlers set just before closing. Text-box event hooks are attached in Initialize and
 * removed when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using SkatteberakningDialogs;
using WinSkattDialogs;
using WinSkattMainClass;

namespace SkatteberakningDialogs
{
    public partial class AndraProcent
    {

        /// <summary>
        /// Static, so it holds one outcome shared by every instance and can be read after the
        /// window has closed. It stays true unless the OK handler runs, so closing by any other
        /// means counts as a cancel.
        /// </summary>
        public static bool Cancel = true;

        /// <summary>
        /// Holds the value passed to Initialize; it stays 0 until Initialize runs, and Button_Click
        /// treats any value other than 1 like type 2.
        /// </summary>
        private int type;

        /// <summary>
        /// The window passed in is used only for positioning; Owner is chosen separately in
        /// WindowInitialized from the application's windows.
        /// </summary>
        public AndraProcent(Window tmpWindow)
        {
            InitializeComponent();
            // Centres the dialog on the reference window with fixed offsets, e.g. Top 100 and
            // ActualHeight 600 give 100 + 300 - 142 = 258.
            this.Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - 142;
            this.Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - 205.5;

            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            // Resets the shared flag so a previous dialog's OK result does not leak into this one.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Registers the dialog with the shared initialize manager once WPF has loaded it.
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Picks the owner before the window is shown: the SkatteBerakning window if it exists,
        /// otherwise the main window, and in either case its most recently owned window if it has
        /// any, so the dialog stacks above the topmost open dialog.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMain.Instance.SkatteBerakning == null)
            {
                if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                {
                    Owner = WinSkattMain.Instance.MainWindow;
                }
                else
                {
                    Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
                }
            }
            else
            {
                if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
                {
                    Owner = WinSkattMain.Instance.SkatteBerakning;
                }
                else
                {
                    Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
                }
            }
        }

        /// <summary>
        /// Undoes the setup done in the constructor and in SetupEvents.
        /// </summary>
        private void WindowClosed(object sender, EventArgs e)
        {
            // The boxes cleared here match those hooked in SetupEvents, with Text5 absent in both;
            // keep the two lists in sync when adding boxes.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text10);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text11);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text12);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text13);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text14);

            // Pairs with the zoom Initialize call in the constructor.
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Type 1 reads form 931 and type 2 reads form 933; any other value leaves every box at its
        /// XAML default but still hooks events and stores the type.
        /// </summary>
        public void Initialize(int typeOfBerakning)
        {
            // Hooks the boxes on every call, so calling Initialize twice on one instance attaches
            // the hooks twice.
            SetupEvents();
            type = typeOfBerakning;
            switch (typeOfBerakning)
            {
                case 1:
                    // If the form does not exist, the boxes keep their default text, and
                    // ProcessDialog will skip the write for the same reason.
                    if (WinSkattMain.Instance.AnyForm.FormExist(931))
                    {
                        // Box-to-field order is not sequential: Text1 and Text2 use fields ending
                        // 016 and 017, Text3 and Text4 use 008 and 009, and so on. ProcessDialog
                        // repeats exactly this mapping, so each value returns to the field it came
                        // from.
                        Text1.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020016, 1)));
                        Text2.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020017, 1)));
                        Text3.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020008, 1)));
                        Text4.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020009, 1)));
                        Text5.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020006, 1)));
                        Text6.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020007, 1)));
                        Text7.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020004, 1)));
                        Text8.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020005, 1)));
                        Text9.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020014, 1)));
                        Text10.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020015, 1)));
                        Text11.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020010, 1)));
                        Text12.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020011, 1)));
                        Text13.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020012, 1)));
                        Text14.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020013, 1)));
                    }
                    break;

                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933))
                    {
                        Text1.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020016, 1)));
                        Text2.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020017, 1)));
                        Text3.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020008, 1)));
                        Text4.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020009, 1)));
                        Text5.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020006, 1)));
                        Text6.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020007, 1)));
                        Text7.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020004, 1)));
                        Text8.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020005, 1)));
                        Text9.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020014, 1)));
                        Text10.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020015, 1)));
                        Text11.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020010, 1)));
                        Text12.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020011, 1)));
                        Text13.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020012, 1)));
                        Text14.Text = (WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020013, 1)));
                    }
                    break;
            }
            // Text2 gets focus regardless of type, even when no values were loaded.
            Text2.Focus();
        }

        /// <summary>
        /// Writes each box back through StringToDouble to the same field ids that Initialize read.
        /// The type is passed in rather than taken from the stored field, so callers must pass the
        /// value they gave Initialize.
        /// </summary>
        public void ProcessDialog(int typeOfBerakning)
        {
            switch (typeOfBerakning)
            {
                case 1:
                    // Guards each write with the same FormExist check as Initialize, so a missing
                    // form means nothing is written.
                    if (WinSkattMain.Instance.AnyForm.FormExist(931))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(931020016, FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931020017, FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931020008, FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931020009, FormatString.StringToDouble(Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931020006, FormatString.StringToDouble(Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931020007, FormatString.StringToDouble(Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931020004, FormatString.StringToDouble(Text7.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931020005, FormatString.StringToDouble(Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931020014, FormatString.StringToDouble(Text9.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931020015, FormatString.StringToDouble(Text10.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931020010, FormatString.StringToDouble(Text11.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931020011, FormatString.StringToDouble(Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931020012, FormatString.StringToDouble(Text13.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931020013, FormatString.StringToDouble(Text14.Text));
                    }
                    break;
                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(933020016, FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933020017, FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933020008, FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933020009, FormatString.StringToDouble(Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933020006, FormatString.StringToDouble(Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933020007, FormatString.StringToDouble(Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933020004, FormatString.StringToDouble(Text7.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933020005, FormatString.StringToDouble(Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933020014, FormatString.StringToDouble(Text9.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933020015, FormatString.StringToDouble(Text10.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933020010, FormatString.StringToDouble(Text11.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933020011, FormatString.StringToDouble(Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933020012, FormatString.StringToDouble(Text13.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933020013, FormatString.StringToDouble(Text14.Text));
                    }
                    break;
            }
        }

        /// <summary>
        /// Hooks all boxes except Text5, which therefore never gets the shared text-box behaviour.
        /// </summary>
        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text10);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text11);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text12);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text13);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text14);
        }

        /// <summary>
        /// Gives the boxes keyboard navigation: Enter moves to the next control, and Up and Down
        /// move within the limited navigation order. Other keys pass through to the box unchanged.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Ignores keys from anything that is not a TextBox, so the handler can be attached to
            // other controls without effect.
            if (!(sender is TextBox))
                return;

            switch (e.Key)
            {
                case Key.Enter:
                    {
                        // Marking the key handled stops the Enter from also reaching the box or
                        // triggering a default button.
                        GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                        e.Handled = true;
                        break;
                    }
                case Key.Up:
                    {
                        // Up passes Previous explicitly, while Down uses the helper's default
                        // direction.
                        GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                        e.Handled = true;
                        break;
                    }
                case Key.Down:
                    {
                        GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                        e.Handled = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Overwrites only the even-numbered boxes, Text2 through Text14, with values from another
        /// set of fields. The odd-numbered boxes are left unchanged, and nothing reaches the form
        /// until ProcessDialog runs.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // There is no FormExist check here, and any stored type other than 1, including 0
            // before Initialize has run, uses the 910 fields.
            if (type == 1)
            {
                // The source ids are not in box order: Text12 reads the field ending 031 and
                // Text14 reads the one ending 032.
                Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(900010095, 1));
                Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(900010036, 1));
                Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(900010035, 1));
                Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(900010034, 1));
                Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(900010033, 1));
                Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(900010031, 1));
                Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(900010032, 1));
            }
            else
            {
                Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(910010095, 1));
                Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(910010036, 1));
                Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(910010035, 1));
                Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(910010034, 1));
                Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(910010033, 1));
                Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(910010031, 1));
                Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(910010032, 1));
            }
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Setting the flag again keeps the result right even if OK's path changed it on this
            // instance.
            Cancel = true;
            Close();
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // This is the only place the flag becomes false, and it is set before Close so the
            // flag is ready for the caller when the dialog closes.
            Cancel = false;
            Close();
        }
    }
}
