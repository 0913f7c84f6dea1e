/*
 * Shows ten numeric text boxes and one checkbox for form 931 or 933, chosen by the calculation
 * type passed to Initialize, and writes every change straight back to that form. Initialize loads
 * the form values into the controls, and its first call after the window opens stores a snapshot
 * of them. Focus-loss and checkbox handlers write the values through ProcessDialog, re-sum the
 * current Skatteberakning and reload the controls through Initialize. Ok and Avbryt set the static
 * Cancel flag before closing. When Cancel is still true, WindowClosed puts the snapshot back and
 * writes it to the form, which undoes the edits made in the session.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using static CoreSharedResources.Dialogs.CoreDialogFunctions;

using CommonWinSkattFunctions;

namespace SkatteberakningDialogs
{
    public partial class Pensionsavgift : Window
    {
        /// <summary>
        /// Static, so one flag is shared by every instance of this dialog. The constructor and
        /// Avbryt set it to true and only Ok sets it to false. Closing the window by any other
        /// route therefore counts as a cancel.
        /// </summary>
        public static bool Cancel = true;


        /// <summary>
        /// Parsed value of the text box that last got keyboard focus. TextBox_LostFocus compares
        /// against it to tell whether the user changed anything.
        /// </summary>
        private double oldValue;
        /// <summary>
        /// Checkbox state saved with the text snapshot. It is nullable because IsChecked is
        /// nullable.
        /// </summary>
        private bool? OldBoolValue;
        /// <summary>
        /// Snapshot of Text1 to Text10, in that order, taken on the first Initialize call.
        /// WindowClosed reads indexes 0 to 9, so a cancelled close relies on that first call having
        /// happened.
        /// </summary>
        private List<String> added = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Calculation type from Initialize: 1 selects form 931, 2 selects form 933. Any other
        /// value makes ProcessDialog and the loading switch do nothing.
        /// </summary>
        private int berakning;

        /// <summary>
        /// True until the first Initialize call takes the snapshot, and set back to true on close.
        /// Later Initialize calls from the change handlers then refresh the controls without
        /// replacing the snapshot or hooking the text box events again.
        /// </summary>
        private bool AddDefaultValues = true;

        /// <summary>
        /// Kept so the change handlers can call Initialize again with the same enable state.
        /// </summary>
        private bool controlsEnabled;

        /// <summary>
        /// tmpWindow may be null; the dialog is then centred on the screen instead of placed
        /// relative to it.
        /// </summary>
        public Pensionsavgift(Window tmpWindow)
        {
            InitializeComponent();

            if (tmpWindow != null)
            {
                // Moves the dialog from the centre of tmpWindow by fixed amounts. This uses
                // ActualHeight and ActualWidth, so tmpWindow must already be laid out for the
                // result to be meaningful.
                this.Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - 166;
                this.Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - 325;
            }
            else
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Reset here because the flag is static and may still be false after an earlier
            // instance closed with Ok.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Hands the loaded window to DialogInitializeManager.
            DialogInitializeManager.Add((Window)sender);
        }

        /// <summary>
        /// Picks the owner: the last window owned by the Skatteberakning window when one exists,
        /// otherwise the last window owned by the main window. With no owned windows, the window
        /// itself becomes the owner, so the dialog stacks over the newest open dialog.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning == null)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                    this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
                else
                    this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
            else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
                    this.Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning;
                else
                    this.Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Undoes the SetupDialogTextboxEvents hooks made in SetupEvents, one per text box.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text10);

            // Restores the snapshot and then runs the same write and recalculation path as an
            // edit, so the form and its sums return to the loaded values. Field 13 is never
            // written by ProcessDialog, so after the restore, field 2 again equals the loaded
            // Text1 minus the loaded Text4.
            if (Cancel)
            {
                Text1.Text = added[0];
                Text2.Text = added[1];
                Text3.Text = added[2];
                Text4.Text = added[3];
                Text5.Text = added[4];
                Text6.Text = added[5];
                Text7.Text = added[6];
                Text8.Text = added[7];
                Text9.Text = added[8];
                Text10.Text = added[9];
                Box1.IsChecked = OldBoolValue;

                ProcessDialog();
                // When no Skatteberakning instance is open, a calculation is created with 102
                // instead of re-summing an existing one. The same branch recurs after every write.
                if (SkatteberakningMain.Skatteberakning.Instance != null)
                    SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning();
                else
                    SkatteberakningMain.Skatteberakning.CreateBerakning(102);
            }
            // Clearing the list and raising AddDefaultValues means the next Initialize on this
            // instance takes a fresh snapshot and hooks the events again.
            added.Clear();
            AddDefaultValues = true;
            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Called by the owner code after construction, and again by the change handlers to reload
        /// the controls from the form after each write.
        /// </summary>
        public void Initialize(bool enableControls, int typeOfBerakning)
        {
            // Hooks the text box events only on the first call of a session, so repeated reloads
            // do not add the same handlers twice.
            if (AddDefaultValues)
                SetupEvents();

            berakning = typeOfBerakning;

            controlsEnabled = enableControls;

            // Instance 1 of the form is read. If the form does not exist, the controls keep
            // whatever text they already had.
            switch (typeOfBerakning)
            {
                case 1:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        // Text1 shows field 2 plus field 13, and Text4 shows field 13 alone.
                        // ProcessDialog stores Text1 minus Text4 back into field 2. For example,
                        // field 2 = 5000 and field 13 = 1000 display as 6000 and 1000, and writing
                        // back gives 6000 − 1000 = 5000 again.
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931000002, 1) +
                                                              WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931000013, 1));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931000003, 1));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931000004, 1));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931000013, 1));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931000005, 1));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931000006, 1));
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931000007, 1));
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931000008, 1));
                        Text9.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931000009, 1));
                        Text10.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931000010, 1));

                        // The checkbox is ticked only when field 11 is exactly 1. Any other value,
                        // including 0, clears it.
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931000011, 1) == 1)
                            Box1.IsChecked = true;
                        else
                            Box1.IsChecked = false;
                    }
                    break;
                // Same layout as case 1, but with form 933 and its matching field numbers.
                case 2:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933000002, 1) +
                                                              WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933000013, 1));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933000003, 1));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933000004, 1));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933000013, 1));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933000005, 1));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933000006, 1));
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933000007, 1));
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933000008, 1));
                        Text9.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933000009, 1));
                        Text10.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933000010, 1));

                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933000011, 1) == 1)
                            Box1.IsChecked = true;
                        else
                            Box1.IsChecked = false;
                    }
                    break;
            }

            // On later calls the snapshot is left alone, so a cancel returns to the values seen
            // when the dialog first loaded, not to the latest reload.
            if (AddDefaultValues == true)
            {
                added.Add(Text1.Text);
                added.Add(Text2.Text);
                added.Add(Text3.Text);
                added.Add(Text4.Text);
                added.Add(Text5.Text);
                added.Add(Text6.Text);
                added.Add(Text7.Text);
                added.Add(Text8.Text);
                added.Add(Text9.Text);
                added.Add(Text10.Text);
                OldBoolValue = Box1.IsChecked;
                AddDefaultValues = false;
            }

            // Applies the enable state only after the values are loaded, and sets the initial
            // focus.
            DisableEnableControls();
        }

        /// <summary>
        /// Public, so callers can trigger the write-back directly. It writes to instance 1 of form
        /// 931 or 933 and does nothing when that form is missing or berakning is neither 1 nor 2.
        /// </summary>
        public void ProcessDialog()
        {
            switch (berakning)
            {
                case 1:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        // Field 2 receives Text1 minus Text4, the reverse of the sum shown on
                        // load. Text4's own value is never written back.
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931000002, CoreCommonTypes.FormatString.StringToDouble(Text1.Text) -
                                                                                            CoreCommonTypes.FormatString.StringToDouble(Text4.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931000003, CoreCommonTypes.FormatString.StringToDouble(Text2.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931000004, CoreCommonTypes.FormatString.StringToDouble(Text3.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931000005, CoreCommonTypes.FormatString.StringToDouble(Text5.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931000006, CoreCommonTypes.FormatString.StringToDouble(Text6.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931000007, CoreCommonTypes.FormatString.StringToDouble(Text7.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931000008, CoreCommonTypes.FormatString.StringToDouble(Text8.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931000009, CoreCommonTypes.FormatString.StringToDouble(Text9.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931000010, CoreCommonTypes.FormatString.StringToDouble(Text10.Text), 1);
                        // A null (indeterminate) checkbox is stored as 0, the same as unchecked.
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931000011, Box1.IsChecked == true ? 1 : 0, 1);
                    }
                    break;
                case 2:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933000002, CoreCommonTypes.FormatString.StringToDouble(Text1.Text) -
                                                                                            CoreCommonTypes.FormatString.StringToDouble(Text4.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933000003, CoreCommonTypes.FormatString.StringToDouble(Text2.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933000004, CoreCommonTypes.FormatString.StringToDouble(Text3.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933000005, CoreCommonTypes.FormatString.StringToDouble(Text5.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933000006, CoreCommonTypes.FormatString.StringToDouble(Text6.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933000007, CoreCommonTypes.FormatString.StringToDouble(Text7.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933000008, CoreCommonTypes.FormatString.StringToDouble(Text8.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933000009, CoreCommonTypes.FormatString.StringToDouble(Text9.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933000010, CoreCommonTypes.FormatString.StringToDouble(Text10.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933000011, Box1.IsChecked == true ? 1 : 0, 1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Registers each of the ten text boxes with the form's dialog text box handling.
        /// WindowClosed removes the same registrations.
        /// </summary>
        private void SetupEvents()
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text9);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text10);
        }

        /// <summary>
        /// Only Text1, Text2, Text6 and Text7 follow controlsEnabled. The other six text boxes keep
        /// the enable state they were given in the markup.
        /// </summary>
        private void DisableEnableControls()
        {
            Text1.IsEnabled = controlsEnabled;
            Text2.IsEnabled = controlsEnabled;
            Text6.IsEnabled = controlsEnabled;
            Text7.IsEnabled = controlsEnabled;

            // Show/Focus 
            Ok_Button.Focus();                       // Make first Button have initial focus if textboxes are disabled
            if (controlsEnabled == true) Text1.Focus();  // Make first TextBox have initial focus if TextBoxes are enabled
        }

        /// <summary>
        /// Writes back, recalculates and reloads only when the parsed value differs from the one
        /// captured on focus. Tabbing through a box without changing it causes no recalculation.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox t = sender as TextBox;
            if (t == null)
            {
                return;
            }
            // Compares parsed numbers, not strings, so a reformatted but equal entry such as
            // "1000" versus "1 000" counts as unchanged, provided StringToDouble accepts both
            // forms.
            if (oldValue != CoreCommonTypes.FormatString.StringToDouble(t.Text))
            {
                ProcessDialog();
                if (SkatteberakningMain.Skatteberakning.Instance != null)
                    SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning();
                else
                    SkatteberakningMain.Skatteberakning.CreateBerakning(102);
                // Reloads the controls so they show the values as stored and formatted by the form
                // after the recalculation.
                Initialize(controlsEnabled, berakning);
            }
        }

        /// <summary>
        /// Replaces Text2 with a value derived from form 535, then follows the same write,
        /// recalculate and reload sequence as an edited text box.
        /// </summary>
        private void Box1_Click(object sender, RoutedEventArgs e)
        {
            CheckBox c = sender as CheckBox;

            if (c == null)
            {
                return;
            }

            double tmp = 0; // variabel som kollar på om pensionandelen redan uppkommit i N8, dvs förra årets skatteberäkning.

            // When the box is checked, the sum stays 0 and Text2 is cleared to that value.
            if (Box1.IsChecked == false)
            {
                // The sum is built only when the first instance of form 535 is linked to form 102
                // instance 1. Otherwise Text2 becomes 0 even though the box is unchecked.
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormModel.IsLinkedTo(535, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(535), 102, 1))
                {
                    // Visits every instance of form 535. The walk ends when GetNextMultNoInForm
                    // returns 0, and it does not run at all if the first instance number is 0.
                    for (long x = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(535); x != 0; x = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(535, x))
                    {
                        // Steps by 3 from field 4 to field 25, so it reads fields 4, 7, 10, 13,
                        // 16, 19, 22 and 25 of each instance, eight fields in all.
                        for (long y = 535000004; y <= 535000025; y = y + 3)
                        {
                            // Only values below 1000 are added. For example, values of 300, 1200
                            // and 500 contribute 800.
                            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(y, x) < 1000)
                            {
                                tmp = tmp + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(y, x);
                            }
                        }
                    }
                }
            }
            // Text2 is set in code, so its LostFocus comparison is skipped. The explicit
            // ProcessDialog call that follows is what stores the new value.
            this.Text2.Text = WinSkattForm.FormatInput(tmp);
            ProcessDialog();
            if (SkatteberakningMain.Skatteberakning.Instance != null)
                SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning();
            else
                SkatteberakningMain.Skatteberakning.CreateBerakning(102);
            Initialize(controlsEnabled, berakning);
        }

        /// <summary>
        /// Records the starting value that TextBox_LostFocus compares against.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox t = sender as TextBox;
            if (t == null)
            {
                return;
            }
            oldValue = CoreCommonTypes.FormatString.StringToDouble(t.Text);
        }

        /// <summary>
        /// Return, Up and Down are marked handled so the text box does not also process them.
        /// Return moves to the next control in LayoutRoot, and Up and Down use the limited
        /// navigation in the given direction.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox t = sender as TextBox;
            if (t == null)
            {
                return;
            }
            if (e.Key == Key.Return)
            {
                WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(this.LayoutRoot.Children);
                e.Handled = true;
            }
            if (e.Key == Key.Up)
            {
                WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children, FocusNavigationDirection.Previous);
                e.Handled = true;
            }
            if (e.Key == Key.Down)
            {
                WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children, FocusNavigationDirection.Next);
                e.Handled = true;
            }
        }

        #region Buttons

        /// <summary>
        /// Closing with Cancel true makes WindowClosed restore and write back the snapshot.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }

        /// <summary>
        /// Closing with Cancel false keeps the values already written to the form during the
        /// session.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            Close();
        }

        #endregion Buttons
    }
}
