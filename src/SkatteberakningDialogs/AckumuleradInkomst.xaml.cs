/*
 * Edits twelve numeric fields of a form in a WPF window and keeps the form in step while the user
 * types. Initialize picks form 931 or 933 by calculation type and copies the field values into
 * Text1–Text12. It labels NE1–NE9 with the nine preceding years, and on the first call of an open
 * cycle it snapshots the texts into added and hooks the text box events. Each focus loss that
 * changes a value writes all twelve boxes back through ProcessDialog and reruns
 * SumCurrentBerakning, so edits take effect before the dialog closes. On close, unless Ok was
 * pressed, the snapshot is written back the same way, which undoes the edits.
 */
namespace SkatteberakningDialogs
{
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using SkatteberakningMain;
using WinSkattDialogs;
using WinSkattMainClass;

    /// <summary>
    /// Interaction logic for AckumuleradInkomst.xaml
    /// </summary>
    public partial class AckumuleradInkomst : Window
    {
        /// <summary>
        /// Static, so every instance shares it. Initialize resets it to true and only Ok sets it to
        /// false, so closing by any route other than Ok counts as cancelling.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// Snapshot of Text1–Text12, in box order, as they stood when the current open cycle began;
        /// WindowClosed reads indices 0 to 11 to restore them.
        /// </summary>
        private List<string> added = new List<string>();
        /// <summary>
        /// True until the first Initialize of an open cycle takes the snapshot and hooks events,
        /// and WindowClosed sets it back. Later Initialize calls in the same cycle keep the first
        /// snapshot and do not hook events twice.
        /// </summary>
        private bool AddDefaultValues = true;
        /// <summary>
        /// Numeric value of the focused box when it got focus; one field is enough because only one
        /// box holds focus at a time.
        /// </summary>
        private double oldValue = 0.0;
        /// <summary>
        /// Calculation type from the last Initialize; the ProcessDialog calls on focus loss and on
        /// close use it to choose the form.
        /// </summary>
        private int berakning = 0;
        
        public AckumuleradInkomst(Window tmpWindow)
        {
            this.InitializeComponent();

            // position the dialog
            this.Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - 156.5;
            // The offsets are half of 313 and 520, so a dialog of that size ends up centred over
            // tmpWindow.
            this.Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - 260;
            // Paired with the Deinitialize call at the end of WindowClosed.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // The dialog is owned by the last window in the calculation window's owned collection,
            // or by the calculation window itself when it owns none, so it stacks over a dialog
            // that is already open.
            if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMain.Instance.SkatteBerakning;
            }
            else
            {
                this.Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Removes the hooks SetupEvents added to all twelve boxes; SetupEvents runs again on
            // the next cycle's first Initialize.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text6);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text7);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text8);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text9);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text10);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text11);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text12);

            // Focus loss has already written the edits into the form, so cancelling cannot simply
            // discard the boxes. It puts the snapshot back into them, writes it through
            // ProcessDialog and re-sums, returning the form to its state at the start of the
            // cycle.
            if (Cancel)
            {
                // Relies on the snapshot taken in Initialize; the indices follow the order in
                // which the texts were added.
                this.Text1.Text = this.added[0];
                this.Text2.Text = this.added[1];
                this.Text3.Text = this.added[2];
                this.Text4.Text = this.added[3];
                this.Text5.Text = this.added[4];
                this.Text6.Text = this.added[5];
                this.Text7.Text = this.added[6];
                this.Text8.Text = this.added[7];
                this.Text9.Text = this.added[8];
                this.Text10.Text = this.added[9];
                this.Text11.Text = this.added[10];
                this.Text12.Text = this.added[11];

                this.ProcessDialog(this.berakning);
                Skatteberakning.Instance.SumCurrentBerakning(false);
            }

            // Reset so that the next Initialize takes a fresh snapshot and hooks the events again.
            this.added.Clear();
            this.AddDefaultValues = true;
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Call before the dialog is used; typeOfBerakning is the int value of a TypeOfBerakning
        /// member. Other types, or a missing form, leave the boxes and year labels as they were,
        /// but the snapshot is still taken from whatever the boxes hold.
        /// </summary>
        public void Initialize(int typeOfBerakning)
        {
            Cancel = true;

            if (AddDefaultValues == true)
            {
                this.SetupEvents();
            }

            berakning = typeOfBerakning;
            string dlgYear = string.Empty;
            switch (typeOfBerakning)
            {
                // Each box is loaded from a field of form 931, instance 1. ProcessDialog uses the
                // same field ids in the same box order, so a change here must be made there too.
                case (int)Skatteberakning.TypeOfBerakning.Fysiker:
                    // Måste finnas specialbyggare
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1) == true)
                    {
                        // Fyll i fälten
                        dlgYear = "2017";

                        this.Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000030, 1)); //"FJA0"
                        this.Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000031, 1)); //"FJA1"
                        this.Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000032, 1)); //"FJA2"
                        this.Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000036, 1)); //"F7V8"
                        this.Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000037, 1)); //"F7V9"
                        this.Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000038, 1)); //"F7W0"
                        this.Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000039, 1)); //"F7W1"
                        this.Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000040, 1)); //"F7W2"
                        this.Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000041, 1)); //"F7W3"
                        this.Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000022, 1)); //"F7W4"
                        this.Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000023, 1)); //"F7W5"
                        this.Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000024, 1)); //"F7W6"
                    }
                    break;
                // Same field layout as the case above, read from form 933 with a dialog year one
                // higher.
                case (int)Skatteberakning.TypeOfBerakning.FysikerNY:
                    // Måste finnas specialbyggare
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1) == true)
                    {
                        // Fyll i fälten
                        dlgYear = "2018";

                        this.Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000030, 1)); //"FJA0"
                        this.Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000031, 1)); //"FJA1"
                        this.Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000032, 1)); //"FJA2"
                        this.Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000036, 1)); //"F7V8"
                        this.Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000037, 1)); //"F7V9"
                        this.Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000038, 1)); //"F7W0"
                        this.Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000039, 1)); //"F7W1"
                        this.Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000040, 1)); //"F7W2"
                        this.Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000041, 1)); //"F7W3"
                        this.Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000022, 1)); //"F7W4"
                        this.Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000023, 1)); //"F7W5"
                        this.Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000024, 1)); //"F7W6"
                    }
                    break;
            }

            // NE1 to NE9 run from nine years before the dialog year up to the year before it; for
            // dlgYear 2017, NE1 shows 2008 and NE9 shows 2016. An empty dlgYear means no form was
            // found, and the labels keep their earlier text.
            if (!string.IsNullOrEmpty(dlgYear))
            {
                this.NE1.Text = FormatString.LongToString(long.Parse(dlgYear) - 9);
                this.NE2.Text = FormatString.LongToString(long.Parse(dlgYear) - 8);
                this.NE3.Text = FormatString.LongToString(long.Parse(dlgYear) - 7);
                this.NE4.Text = FormatString.LongToString(long.Parse(dlgYear) - 6);
                this.NE5.Text = FormatString.LongToString(long.Parse(dlgYear) - 5);
                this.NE6.Text = FormatString.LongToString(long.Parse(dlgYear) - 4);
                this.NE7.Text = FormatString.LongToString(long.Parse(dlgYear) - 3);
                this.NE8.Text = FormatString.LongToString(long.Parse(dlgYear) - 2);
                this.NE9.Text = FormatString.LongToString(long.Parse(dlgYear) - 1);
            }

            // Taken after the boxes are filled, so the snapshot holds the form's values from the
            // start of the cycle.
            if (AddDefaultValues == true)
            {
                this.added.Add(this.Text1.Text);
                this.added.Add(this.Text2.Text);
                this.added.Add(this.Text3.Text);
                this.added.Add(this.Text4.Text);
                this.added.Add(this.Text5.Text);
                this.added.Add(this.Text6.Text);
                this.added.Add(this.Text7.Text);
                this.added.Add(this.Text8.Text);
                this.added.Add(this.Text9.Text);
                this.added.Add(this.Text10.Text);
                this.added.Add(this.Text11.Text);
                this.added.Add(this.Text12.Text);
                this.AddDefaultValues = false;
            }
            this.Text1.Focus();
        }

        /// <summary>
        /// Parses each of the twelve boxes with StringToDouble and writes it to the form chosen by
        /// typeOfBerakning, so every field is rewritten even when only one changed. For other
        /// types, or when the form is missing, it does nothing.
        /// </summary>
        public void ProcessDialog(int typeOfBerakning)
        {
            switch (typeOfBerakning)
            {
                case (int)Skatteberakning.TypeOfBerakning.Fysiker:
                    // Måste finnas specialbyggare
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1) == true)
                    {
                        // Fyll i fälten
                        WinSkattMain.Instance.AnyForm.SetField(931000030, FormatString.StringToDouble(this.Text1.Text), 1); //"FJA0"
                        WinSkattMain.Instance.AnyForm.SetField(931000031, FormatString.StringToDouble(this.Text2.Text), 1); //"FJA1"
                        WinSkattMain.Instance.AnyForm.SetField(931000032, FormatString.StringToDouble(this.Text3.Text), 1); //"FJA2"
                        WinSkattMain.Instance.AnyForm.SetField(931000036, FormatString.StringToDouble(this.Text4.Text), 1); //"F7V8"
                        WinSkattMain.Instance.AnyForm.SetField(931000037, FormatString.StringToDouble(this.Text5.Text), 1); //"F7V9"
                        WinSkattMain.Instance.AnyForm.SetField(931000038, FormatString.StringToDouble(this.Text6.Text), 1); //"F7W0"
                        WinSkattMain.Instance.AnyForm.SetField(931000039, FormatString.StringToDouble(this.Text7.Text), 1); //"F7W1"
                        WinSkattMain.Instance.AnyForm.SetField(931000040, FormatString.StringToDouble(this.Text8.Text), 1); //"F7W2"
                        WinSkattMain.Instance.AnyForm.SetField(931000041, FormatString.StringToDouble(this.Text9.Text), 1); //"F7W3"
                        WinSkattMain.Instance.AnyForm.SetField(931000022, FormatString.StringToDouble(this.Text10.Text), 1); //"F7W4"
                        WinSkattMain.Instance.AnyForm.SetField(931000023, FormatString.StringToDouble(this.Text11.Text), 1); //"F7W5"
                        WinSkattMain.Instance.AnyForm.SetField(931000024, FormatString.StringToDouble(this.Text12.Text), 1); //"F7W6"
                    }
                    break;
                case (int)Skatteberakning.TypeOfBerakning.FysikerNY:
                    // Måste finnas specialbyggare
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1) == true)
                    {
                        // Fyll i fälten
                        WinSkattMain.Instance.AnyForm.SetField(933000030, FormatString.StringToDouble(this.Text1.Text), 1); //"FJA0"
                        WinSkattMain.Instance.AnyForm.SetField(933000031, FormatString.StringToDouble(this.Text2.Text), 1); //"FJA1"
                        WinSkattMain.Instance.AnyForm.SetField(933000032, FormatString.StringToDouble(this.Text3.Text), 1); //"FJA2"
                        WinSkattMain.Instance.AnyForm.SetField(933000036, FormatString.StringToDouble(this.Text4.Text), 1); //"F7V8"
                        WinSkattMain.Instance.AnyForm.SetField(933000037, FormatString.StringToDouble(this.Text5.Text), 1); //"F7V9"
                        WinSkattMain.Instance.AnyForm.SetField(933000038, FormatString.StringToDouble(this.Text6.Text), 1); //"F7W0"
                        WinSkattMain.Instance.AnyForm.SetField(933000039, FormatString.StringToDouble(this.Text7.Text), 1); //"F7W1"
                        WinSkattMain.Instance.AnyForm.SetField(933000040, FormatString.StringToDouble(this.Text8.Text), 1); //"F7W2"
                        WinSkattMain.Instance.AnyForm.SetField(933000041, FormatString.StringToDouble(this.Text9.Text), 1); //"F7W3"
                        WinSkattMain.Instance.AnyForm.SetField(933000022, FormatString.StringToDouble(this.Text10.Text), 1); //"F7W4"
                        WinSkattMain.Instance.AnyForm.SetField(933000023, FormatString.StringToDouble(this.Text11.Text), 1); //"F7W5"
                        WinSkattMain.Instance.AnyForm.SetField(933000024, FormatString.StringToDouble(this.Text12.Text), 1); //"F7W6"
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs once per open cycle, guarded by AddDefaultValues, and is undone in WindowClosed.
        /// </summary>
        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text4);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text5);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text6);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text7);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text8);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text9);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text10);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text11);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text12);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
            {
                return;
            }

            // Return moves to the next control in LayoutRoot, and Up and Down move back or forward
            // through the limited navigation helper. Setting Handled stops the text box from
            // processing these keys itself.
            switch (e.Key)
            {
                case Key.Return:
                    GeneralDialogFunctions.FocusNextCtrl(this.LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children);
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button))
            {
                return;
            }

            // The type is read from Skatteberakning.Instance rather than from berakning. Dialog
            // 956 or 957 opens only when the matching form exists.
            switch (Skatteberakning.Instance.typeOfBerakning)
            {
                case Skatteberakning.TypeOfBerakning.Fysiker:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1) == true)
                    {
                        // Kör 956
                        WinSkattMain.Instance.ShowDialog(956, 1);
                    }
                    break;
                case Skatteberakning.TypeOfBerakning.FysikerNY:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1) == true)
                    {
                        // Kör 957
                        WinSkattMain.Instance.ShowDialog(957, 1);
                    }
                    break;
                default:
                    break;
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox tBox = sender as TextBox;

            if (tBox == null)
            {
                return;
            }

            // Parsed rather than kept as raw text, so LostFocus compares numbers and not
            // formatting.
            this.oldValue = FormatString.StringToDouble(tBox.Text);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tBox = sender as TextBox;

            if (tBox == null)
            {
                return;
            }

            // Writes back and re-sums only when the number changed; an edit that parses to the
            // same value does nothing.
            if (this.oldValue != FormatString.StringToDouble(tBox.Text))
            {
                ProcessDialog(berakning);
                Skatteberakning.Instance.SumCurrentBerakning(false);
            }
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Closing runs WindowClosed, which reverts the form because Cancel is true.
            Cancel = true;
            this.Close();
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // With Cancel false, WindowClosed keeps the edits already written to the form.
            Cancel = false;
            this.Close();
        }
    }
}
