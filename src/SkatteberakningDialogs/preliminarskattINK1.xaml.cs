/*
 * A modal WPF dialog for editing eleven numeric values stored in fields of the current return
 * form. Which field set it uses depends on a calculation type: 1 uses form 931, 2 uses form 933.
 * Initialize fills the text boxes from the form and snapshots the starting text. Each edit that
 * changes a value is then either written back and recalculated through Skatteberakning, or summed
 * locally in CalculateDialog. Closing with Ok keeps the edits. Any other close restores the
 * snapshot and writes it back, so the form matches its state before the dialog opened.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CoreCommonTypes;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using SkatteberakningMain;
using WinSkattDialogs;

namespace SkatteberakningDialogs
{
    public partial class PreliminarskattINK1 : Window
    {
        /// <summary>
        /// Static, so every instance shares it: the constructor resets it to true, Ok sets it to
        /// false, and WindowClosed reads it to decide whether to roll back. Any close other than
        /// Ok, including the title-bar close button, is treated as a cancel.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// Snapshot of Text1 to Text11 in order, taken by the first Initialize call; WindowClosed
        /// indexes it 0 to 10 when rolling back, so it must hold all eleven entries by then.
        /// </summary>
        private List<string> added = new List<string>();

        /// <summary>
        /// Value of the text box that last received keyboard focus, used by TextBox_LostFocus to
        /// skip work when the content did not change.
        /// </summary>
        double oldValue;
        /// <summary>
        /// Guards the snapshot so that only the first Initialize of a session fills added;
        /// TextBox_LostFocus calls Initialize again after each edit, and without this the list
        /// would grow and the rollback indexes would read the wrong values.
        /// </summary>
        private bool AddDefaultValues = true;

        /// <summary>
        /// tmpWindow is the window to centre over and may be null, in which case the dialog is
        /// centred on screen.
        /// </summary>
        public PreliminarskattINK1(Window tmpWindow)
        {
            InitializeComponent();

            if (tmpWindow != null)
            {
                // Centres the dialog on tmpWindow by subtracting half of a fixed 385 by 432 size
                // from the midpoint of tmpWindow. For example, a window at Top 100 with
                // ActualHeight 600 gives a Top of 100 + 300 - 192.5 = 207.5.
                Top = tmpWindow.Top + tmpWindow.ActualHeight / 2 - (385 / 2.0);
                Left = tmpWindow.Left + tmpWindow.ActualWidth / 2 - (432 / 2);
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            // Reset here because Cancel is static and may still hold false from an earlier
            // instance closed with Ok.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Runs after Ok or Avbryt, or after any other close, and is the only place a cancel is
        /// applied.
        /// </summary>
        private void WindowClosed(object sender, EventArgs e)
        {
            // Undoes the SetupDialogTextboxEvents calls that SetupEvents made on the same eleven
            // boxes.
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
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text11);

            // On cancel, puts the snapshot text back into the boxes and then writes those values
            // to the form, undoing edits that TextBox_LostFocus already pushed to the form during
            // the session.
            if (Cancel == true)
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
                Text11.Text = added[10];

                // With no Skatteberakning instance the rollback only changes the boxes, and
                // nothing is written to the form.
                if (Skatteberakning.Instance != null)
                {
                    ProcessDialog((int)Skatteberakning.Instance.typeOfBerakning);
                    Skatteberakning.Instance.SumCurrentBerakning(false);
                }
            }

            // Clears the snapshot and re-arms the flag so a later Initialize on this instance
            // takes a fresh snapshot.
            added.Clear();
            AddDefaultValues = true;

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Makes the dialog owned by the newest window owned by the calculation window, or by the
        /// main window when there is no calculation window. This way it stacks on top of whatever
        /// dialog is already open; with no owned windows, the base window itself becomes the owner.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning == null)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                {
                    Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
                }
                else
                {
                    Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[
                        WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
                }
            }
            else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
                {
                    Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning;
                }
                else
                {
                    Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows[
                        WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
                }
            }
        }

        /// <summary>
        /// Loads the boxes for typeOfBerakning, recomputes Text12, takes the one-time snapshot and
        /// sets which boxes are editable. It is called by the opener and again by TextBox_LostFocus
        /// after every changed value, which reloads the boxes from the recalculated form.
        /// </summary>
        public void Initialize(int typeOfBerakning)
        {
            SetupEvents();

            // A type other than 1 or 2, or a missing form, leaves the boxes as they are, so the
            // snapshot then records whatever text they already hold.
            switch (typeOfBerakning)
            {
                // Fyll i 2017
                case 1:
                    {
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(931))
                        {
                            Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931015027));
                            Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931015028));
                            Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931015021));
                            Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931015029));
                            Text5.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931015020));
                            Text6.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931015030));
                            Text7.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931015031));
                            Text8.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931015024));
                            Text9.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931015032));
                            Text10.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931015033));
                            Text11.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931015034));
                            Title = "Preliminär skatt inkomstår 2017";
                        }
                        break;
                    }
                // Fyll i 2018
                case 2:
                    {
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(933))
                        {
                            Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015027));
                            Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015028));
                            Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015021));
                            Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015029));
                            Text5.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015020));
                            Text6.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015030));
                            Text7.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015031));
                            Text8.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015024));
                            Text9.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015032));
                            Text10.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015033));
                            Text11.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933015034));
                            Title = "Preliminär skatt inkomstår 2018";
                        }
                        break;
                    }
            }

            // Text12 is not stored in any form field; it is always derived here and in
            // CalculateDialog as Text6 plus Text9.
            Text12.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(Text6.Text.StringToDouble() +
                                                                           Text9.Text.StringToDouble());

            // Must come after the boxes are filled, so the snapshot holds the form's values rather
            // than empty text.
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
                added.Add(Text11.Text);
                AddDefaultValues = false;
            }

            // Runs last so its focus call lands after every box has its value.
            DisableEnableControls();
        }

        /// <summary>
        /// Writes the eleven boxes to the same field ids that Initialize reads, so the two must be
        /// kept in step. Text12 is not written. The text of each box is converted with
        /// StringToDouble before it is stored.
        /// </summary>
        public void ProcessDialog(int typeOfBerakning)
        {
            switch (typeOfBerakning)
            {
                case 1:
                    {
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(931))
                        {
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931015027, Text1.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931015028, Text2.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931015021, Text3.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931015029, Text4.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931015020, Text5.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931015030, Text6.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931015031, Text7.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931015024, Text8.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931015032, Text9.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931015033, Text10.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931015034, Text11.Text.StringToDouble());
                        }
                        break;
                    }
                case 2:
                    {
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(933))
                        {
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015027, Text1.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015028, Text2.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015021, Text3.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015029, Text4.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015020, Text5.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015030, Text6.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015031, Text7.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015024, Text8.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015032, Text9.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015033, Text10.Text.StringToDouble());
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933015034, Text11.Text.StringToDouble());
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Every Initialize calls this on the eleven editable boxes; Text12 is left out.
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
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text11);
        }

        /// <summary>
        /// When the form has link 535 under 102, Text4 is locked and its label says the value comes
        /// from an attachment, and focus starts on Text5 instead. Text7 is locked the same way when
        /// either link 266 or 265 exists.
        /// </summary>
        private void DisableEnableControls()
        {
            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsLinked(102, 535))
            {
                Text4.IsEnabled = false;
                bilaga_1.Text = "Från bilaga KL";
                Text5.Focus();
            }
            else
            {
                Text4.IsEnabled = true;
                bilaga_1.Text = "Enligt kontrolluppgift";
                Text4.Focus();
            }

            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsLinked(102, 266) ||
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsLinked(102, 265))
            {
                Text7.IsEnabled = false;
                bilaga_2.Text = "Enligt kopplad bilaga FR/RU";
            }
            else
            {
                Text7.IsEnabled = true;
                bilaga_2.Text = "Enligt kontrolluppgift";
            }
        }

        /// <summary>
        /// The local calculation, used only when no Skatteberakning instance exists. For example,
        /// Text1 12 and Text2 1000 give Text3 12000, and Text4 500 and Text5 300 give Text6 800.
        /// Text7 0 and Text8 200 give Text9 200, so with Text10 100, Text11 is 12000 + 200 + 100 +
        /// 800 = 13100 and Text12 is 1000.
        /// </summary>
        private void CalculateDialog()
        {
            // Text3 is recomputed only when both factors have text; otherwise it keeps what is
            // typed in it or what was loaded.
            if (Text1.Text.Length != 0 && Text2.Text.Length != 0)
            {
                Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(Text1.Text.StringToDouble() *
                                                                              Text2.Text.StringToDouble());
            }

            Text6.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(Text4.Text.StringToDouble() +
                                                                          Text5.Text.StringToDouble());
            Text9.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(Text7.Text.StringToDouble() +
                                                                          Text8.Text.StringToDouble());
            // Text3 must be settled before this sum, and Text6 and Text9 are taken from the new
            // values just assigned above, so the order of these steps matters.
            Text11.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(Text3.Text.StringToDouble() +
                                                                           Text9.Text.StringToDouble() +
                                                                           Text10.Text.StringToDouble() +
                                                                           Text6.Text.StringToDouble());
            Text12.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(Text6.Text.StringToDouble() +
                                                                           Text9.Text.StringToDouble());
        }

        /// <summary>
        /// The sender check lets the handler ignore events raised by non-TextBox elements. Enter
        /// moves focus to the next control in LayoutRoot, while Up and Down use the limited variant
        /// in each direction. Marking the key handled stops it from reaching the text box or the
        /// dialog's buttons.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
            {
                return;
            }

            // Om Enter, Upp eller Ner trycks ska fokus flyttas.
            switch (e.Key)
            {
                case Key.Enter:
                {
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);

                    e.Handled = true;
                    break;
                }
                case Key.Up:
                {
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children,
                        FocusNavigationDirection.Previous);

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
        /// Runs when a box loses focus. It clamps Text1, sets whether Text3 is editable, and then
        /// either pushes the edit through the form calculation and reloads, or recalculates
        /// locally.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox ctrl;

            // Returns early when the sender is not a TextBox, or when the value compares equal to
            // oldValue from TextBox_GotKeyboardFocus.
            if (!((ctrl = sender as TextBox) != null) || oldValue == ctrl.Text.StringToLong())
            {
                return;
            }

            // Text1 is capped at 12, so an entry of 15 becomes "12" before anything is calculated
            // from it.
            if (ctrl == Text1 && ctrl.Text.StringToDouble() > 12)
            {
                ctrl.Text = "12";
            }

            // While Text1 or Text2 has any text, Text3 is read-only because CalculateDialog
            // derives it as their product; it becomes editable again only when both are empty.
            if (Text1.Text.Length != 0 || Text2.Text.Length != 0)
            {
                Text3.IsEnabled = false;
            }
            else
            {
                Text3.IsEnabled = true;
            }

            // Writes the boxes to the form, lets the calculation recompute, and then reloads the
            // boxes with Initialize so derived values come back from the form. The snapshot is
            // kept because AddDefaultValues is already false.
            if (Skatteberakning.Instance != null)
            {
                ProcessDialog((int)Skatteberakning.Instance.typeOfBerakning);
                Skatteberakning.Instance.SumCurrentBerakning(false);

                Initialize((int)Skatteberakning.Instance.typeOfBerakning);
            }
            else
            {
                // Without a calculation instance nothing is written to the form; only the dialog's
                // own sums are updated.
                CalculateDialog();
            }
        }

        /// <summary>
        /// Records the starting value of the box being entered, which TextBox_LostFocus compares
        /// against.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox ctrl;

            if (!((ctrl = sender as TextBox) != null))
            {
                return;
            }

            oldValue = ctrl.Text.StringToDouble();
        }

        /// <summary>
        /// Closes as a cancel, so WindowClosed restores the snapshot.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }

        /// <summary>
        /// Clearing Cancel before Close is what lets WindowClosed skip the rollback and keep the
        /// edits.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            Close();
        }
    }
}
