/*
 * A dialog that edits three numeric text boxes and four check boxes, and keeps them in sync with
 * form 931 or form 933, depending on the calculation type passed to Initialize. Initialize loads
 * the fields and, on its first call only, snapshots them into the added list. Each check box
 * click, or each text box whose value changed when it loses focus, runs the same cycle: optionally
 * compute Text2 and Text3, write every field back through ProcessDialog, recalculate, then reload
 * through Initialize. When the window closes with Cancel still true, the snapshot is restored and
 * written back, so the form ends as it was before the dialog opened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Effects;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;

namespace SkatteberakningDialogs
{
    /// <summary>
    /// Interaction logic for SjoInkomst.xaml
    /// </summary>
    public partial class SjoInkomst : Window
    {
        /// <summary>
        /// Reset to true in the constructor and set to false only by Ok, so closing the window any
        /// other way, including the title-bar close button, takes the revert path in WindowClosed.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// Numeric value of the focused text box, captured when it gains keyboard focus and
        /// compared on lost focus to decide whether anything changed.
        /// </summary>
        private double oldValue;
        /// <summary>
        /// Selects the form pair used by Initialize and ProcessDialog: 1 means form 931, 2 means
        /// form 933, and any other value makes both methods leave the form untouched.
        /// </summary>
        private int berakningstype;
        /// <summary>
        /// Snapshot of the seven control values in fixed order: Text1, Text2, Text3, then Box1 to
        /// Box4 as "1" or "0". WindowClosed reads it by index 0 to 6.
        /// </summary>
        private List<string> added = new List<string>();
        /// <summary>
        /// Guards the snapshot, so the repeated Initialize calls made after each edit do not append
        /// further entries to added.
        /// </summary>
        private bool AddDefaultValues = true;

        public SjoInkomst(Window tmpWindow)
        {
            InitializeComponent();

            if (tmpWindow != null)
            {
                // Places the dialog at the centre of tmpWindow, shifted up and left by fixed
                // offsets, using the parent's current ActualHeight and ActualWidth.
                Top = tmpWindow.Top + tmpWindow.ActualHeight / 2 - 114.5;
                Left = tmpWindow.Left + tmpWindow.ActualWidth / 2 - 187.5;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Cancel is static and shared by all instances, so it is reset here in case an earlier
            // dialog left it false.
            Cancel = true;
        }

        #region Initialization
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Makes the newest window already owned by SkatteBerakning the owner, or the newest
            // window owned by MainWindow when there is no SkatteBerakning, so this dialog stacks
            // above any dialog already open.
            if (WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning == null)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                    Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
                else
                    Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
            else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
                    Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning;
                else
                    Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Undoes the handlers that SetupEvents attached to the three text boxes.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);

            // Relies on Initialize having run at least once, because the restore reads all seven
            // snapshot entries by index.
            if (Cancel)
            {
                Text1.Text = added[0];
                Text2.Text = added[1];
                Text3.Text = added[2];
                Box1.IsChecked = (added[3] == "1") ? true : false;
                Box2.IsChecked = (added[4] == "1") ? true : false;
                Box3.IsChecked = (added[5] == "1") ? true : false;
                Box4.IsChecked = (added[6] == "1") ? true : false;

                // Writes the restored values back to the form and recalculates, reversing every
                // edit the dialog had already saved live.
                ProcessDialog();

                if (SkatteberakningMain.Skatteberakning.Instance != null)
                {
                    SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);
                }
                else
                {
                    SkatteberakningMain.Skatteberakning.CreateBerakning(102);
                }
            }

            // Clearing the snapshot and re-arming the flag lets the next Initialize call take a
            // fresh snapshot.
            added.Clear();
            AddDefaultValues = true;

            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Loads the controls from the form chosen by typeOfBerakning and applies the check box
        /// rules to them. It is called once by the opener and again after every edit. If the form
        /// does not exist, the controls keep their current text and check state.
        /// </summary>
        public void Initialize(int typeOfBerakning)
        {
            // Runs on every call, including the reloads made after each edit.
            SetupEvents();

            berakningstype = typeOfBerakning;
            switch (typeOfBerakning)
            {
                case 1:
                    {
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                        {
                            Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931025001, 1));
                            Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931025002, 1));
                            Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931025003, 1));

                            // A check box is checked only when its stored field equals exactly 1;
                            // any other value leaves it unchecked.
                            Box1.IsChecked = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931025201, 1) == 1) ? true : false;
                            Box2.IsChecked = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931025202, 1) == 1) ? true : false;
                            Box3.IsChecked = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931025203, 1) == 1) ? true : false;
                            Box4.IsChecked = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931025204, 1) == 1) ? true : false;
                        }
                        break;
                    }
                case 2:
                    {
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                        {
                            Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933025001, 1));
                            Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933025002, 1));
                            Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933025003, 1));

                            Box1.IsChecked = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933025201, 1) == 1) ? true : false;
                            Box2.IsChecked = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933025202, 1) == 1) ? true : false;
                            Box3.IsChecked = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933025203, 1) == 1) ? true : false;
                            Box4.IsChecked = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933025204, 1) == 1) ? true : false;
                        }

                        break;
                    }
            }

            // Applies the same rules as the event handlers to the loaded values: with Box1
            // unchecked, Text2 and Text3 are blanked, and with Box4 checked, Text1 is blanked and
            // disabled.
            if (Box1.IsChecked == false)
            {
                Text2.Text = "";
                Text3.Text = "";
            }
            if (Box4.IsChecked == true)
            {
                Text1.IsEnabled = false;
                Text1.Text = "";
            }
            else
            {
                Text1.IsEnabled = true;
            }

            // Only the first call after opening, or after a close, records the snapshot, so it
            // holds the values as loaded before any edit.
            if (AddDefaultValues)
            {
                added.Add(Text1.Text);
                added.Add(Text2.Text);
                added.Add(Text3.Text);
                added.Add((Box1.IsChecked == true) ? "1" : "0");
                added.Add((Box2.IsChecked == true) ? "1" : "0");
                added.Add((Box3.IsChecked == true) ? "1" : "0");
                added.Add((Box4.IsChecked == true) ? "1" : "0");
                AddDefaultValues = false;
            }

            // Each reload returns focus to Text1, whatever control the user was on.
            Text1.Focus();
        }

        /// <summary>
        /// Copies the current control values into the form selected by berakningstype, using the
        /// same field numbers that Initialize reads. Text is converted with StringToDouble, and
        /// check boxes are stored as 1 or 0.
        /// </summary>
        public void ProcessDialog()
        {
            switch (berakningstype)
            {
                case 1:
                    {
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                        {
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931025001, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931025002, CoreCommonTypes.FormatString.StringToDouble(Text2.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931025003, CoreCommonTypes.FormatString.StringToDouble(Text3.Text), 1);

                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931025201, (Box1.IsChecked == true) ? 1 : 0, 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931025202, (Box2.IsChecked == true) ? 1 : 0, 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931025203, (Box3.IsChecked == true) ? 1 : 0, 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931025204, (Box4.IsChecked == true) ? 1 : 0, 1);
                        }
                        return;
                    }
                case 2:
                    {
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                        {
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933025001, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933025002, CoreCommonTypes.FormatString.StringToDouble(Text2.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933025003, CoreCommonTypes.FormatString.StringToDouble(Text3.Text), 1);

                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933025201, (Box1.IsChecked == true) ? 1 : 0, 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933025202, (Box2.IsChecked == true) ? 1 : 0, 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933025203, (Box3.IsChecked == true) ? 1 : 0, 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933025204, (Box4.IsChecked == true) ? 1 : 0, 1);
                        }
                        return;
                    }
            }
        }

        /// <summary>
        /// Attaches the shared text box handlers to the three inputs. WindowClosed detaches them
        /// again.
        /// </summary>
        private void SetupEvents()
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
        }
        #endregion

        #region Calculation
        /// <summary>
        /// Dynamically sets the values of these textfields based on the value of Text1
        /// </summary>
        private void CalculateDialog()
        {
            // Runs only when no Skatteberakning instance exists. The branch is chosen by Box1,
            // then Box2, then Box4.
            if (Box1.IsChecked == false)
            {
                Text2.Text = "";
                Text3.Text = "";
            }
            else if (Box2.IsChecked == true)
            {
                // Box4 checked means Text1 is disabled and empty, so fixed amounts are used
                // instead of a share of Text1.
                if (Box4.IsChecked == true)
                {
                    Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(35000);
                    Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(9000);
                }
                else
                {
                    // Prorates the annual amounts by Text1 over 365. For example, Text1 = 73 gives
                    // 35000 * 73 / 365 = 7000 for Text2 and 9000 * 73 / 365 = 1800 for Text3, each
                    // passed through CTMath.RoundDown with 100 and 1 respectively before
                    // formatting.
                    Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(CTMath.RoundDown(100, (35000.0 * CoreCommonTypes.FormatString.StringToDouble(Text1.Text) / 365.0)), true);
                    Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(CTMath.RoundDown(1, (9000.0 * CoreCommonTypes.FormatString.StringToDouble(Text1.Text) / 365.0)), true);
                }

            }
            else if (Box4.IsChecked == true)
            {
                // Reached with Box1 checked and Box2 unchecked, which is the path used when Box3
                // is selected.
                Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(36000);
                Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(14000);
            }
            else
            {
                // Same proration with the other amounts. For example, Text1 = 73 gives 36000 * 73
                // / 365 = 7200 for Text2 and 14000 * 73 / 365 = 2800 for Text3.
                Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(CTMath.RoundDown(100, (36000.0 * CoreCommonTypes.FormatString.StringToDouble(Text1.Text) / 365.0)), true);
                Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(CTMath.RoundDown(1, (14000.0 * CoreCommonTypes.FormatString.StringToDouble(Text1.Text) / 365.0)), true);
            }
        }
        #endregion

        #region Events
        private void Checkbox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            if (checkbox == null)
                return;

            // Box2 and Box3 are kept opposite each other, so after either one is clicked, exactly
            // one of the pair is checked. Box1 needs no extra step here because its effect is
            // applied by CalculateDialog and Initialize.
            switch (checkbox.Name)
            {
                case "Box2":
                    Box3.IsChecked = (checkbox.IsChecked == true) ? false : true;
                    break;
                case "Box3":
                    Box2.IsChecked = (checkbox.IsChecked == true) ? false : true;
                    break;
                // Text1 is emptied as well as disabled, so ProcessDialog writes the cleared value
                // to the form.
                case "Box4":
                    if (checkbox.IsChecked == true)
                    {
                        Text1.IsEnabled = false;
                        Text1.Text = "";
                    }
                    else
                    {
                        Text1.IsEnabled = true;
                    }
                    break;
            }

            // The order matters: compute the derived fields, save them, recalculate, then reload.
            // The reload makes the controls show the stored and reformatted values.
            if (SkatteberakningMain.Skatteberakning.Instance == null)
                CalculateDialog();
            ProcessDialog();
            if (SkatteberakningMain.Skatteberakning.Instance != null)
            {
                SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);
            }
            else
            {
                SkatteberakningMain.Skatteberakning.CreateBerakning(102);
            }
            Initialize(berakningstype);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox= sender as TextBox;
            if (textbox == null)
                return;

            // Compares against the value captured on focus, so leaving a text box without changing
            // its number does not trigger a save or a recalculation.
            if (oldValue != CoreCommonTypes.FormatString.StringToLong(textbox.Text))
            {
                if (SkatteberakningMain.Skatteberakning.Instance == null)
                    CalculateDialog();

                ProcessDialog();
                if (SkatteberakningMain.Skatteberakning.Instance != null)
                {
                    SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);
                }
                else
                {
                    SkatteberakningMain.Skatteberakning.CreateBerakning(102);
                }
                // Reloading rewrites all three text boxes with formatted form values.
                Initialize(berakningstype);
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox == null)
                return;

            // Recorded here and read by TextBox_LostFocus.
            oldValue = CoreCommonTypes.FormatString.StringToDouble(textbox.Text);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox)) return;
            // Return moves focus forward through LayoutRoot, while Up and Down use the limited
            // navigation. Marking these keys handled keeps the text box from processing them
            // itself.
            switch (e.Key)
            {
                case Key.Return:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Closing with Cancel true makes WindowClosed restore the snapshot.
            Cancel = true;            
            Close();
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // Closing with Cancel false skips the restore, so the values already written during
            // editing remain in the form.
            Cancel = false;            
            Close();
        }
        #endregion
    }
}
