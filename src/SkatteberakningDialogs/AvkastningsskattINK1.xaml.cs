/*
 * A WPF dialog that shows two amounts from one of two forms, picked by typeOfBerakning, and can
 * write them back. Initialize fills and wires the two text boxes and sets whether they can be
 * edited. Ok and Avbryt only set the static Cancel flag and close the window, and ProcessDialog is
 * the only method that writes the text box values back to the form. The text box events wired in
 * Initialize are cleared again in WindowClosed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CoreCommonTypes;
using WinSkattDialogs;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using WinSkattMainClass;
using CommonWinSkattFunctions;

namespace SkatteberakningDialogs
{
    public partial class AvkastningsskattINK1 : Window
    {
        /// <summary>
        /// Static, so the result can still be read once the window is closed. The constructor
        /// resets it to true, and only Ok sets it to false, so closing the window any other way
        /// counts as cancelled.
        /// </summary>
        public static bool Cancel = true;

        public AvkastningsskattINK1(Window tmpWindow)
        {
            InitializeComponent();

            // Offsets from the parent window's centre: with a parent at Top 100 and ActualHeight
            // 400, Top becomes 100 + 200 - 70.5 = 229.5; with Left 50 and ActualWidth 600, Left
            // becomes 50 + 300 - 144 = 206.
            Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - 70.5;
            Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - 120 - 24;

            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Needed because the static value may still be false from an earlier dialog that
            // closed with Ok.
            Cancel = true;
        }

        #region Form Window events

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Makes the most recently added window owned by SkatteBerakning the owner, so this
            // dialog sits above any dialog already open over it; with none open, SkatteBerakning
            // itself is the owner.
            if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
                Owner = WinSkattMain.Instance.SkatteBerakning;
            else
                Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Removes the handlers that SetupEvents attached during Initialize.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);

            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        #endregion

        #region Initialize controls

        /// <summary>
        /// typeOfBerakning 1 reads form 931 and 2 reads form 933. Any other value, or a form that
        /// does not exist, leaves the text boxes unfilled, but events are still wired and the
        /// enabled state is still applied.
        /// </summary>
        public void Initialize(bool enableControls, int typeOfBerakning)
        {
            SetupEvents();

            switch (typeOfBerakning)
            {
                case 1:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1)) //INK1
                    {
                        Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000026, 1));
                        Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000025, 1));
                    }
                    break;

                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1)) //INK1
                    {
                        Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000026, 1));
                        Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000025, 1));
                    }
                    break;
            }

            DisableEnableControls(enableControls);
        }

        /// <summary>
        /// Mirrors Initialize field for field: Text2 goes to the ...026 field and Text1 to the
        /// ...025 field, each parsed to a double. This method does not check Cancel or whether the
        /// controls were enabled.
        /// </summary>
        public void ProcessDialog(int typeOfBerakning)
        {
            switch (typeOfBerakning)
            {
                case 1:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1)) //INK1
                    {
                        WinSkattMain.Instance.AnyForm.SetField(931000026, FormatString.StringToDouble(Text2.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931000025, FormatString.StringToDouble(Text1.Text), 1);
                    }
                    break;

                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1)) //INK1
                    {
                        WinSkattMain.Instance.AnyForm.SetField(933000026, FormatString.StringToDouble(Text2.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933000025, FormatString.StringToDouble(Text1.Text), 1);
                    }
                    break;
            }
        }
        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
        }
        private void DisableEnableControls(bool enableControls)
        {
            Text1.IsEnabled = enableControls;
            Text2.IsEnabled = enableControls;

            // Puts keyboard focus on an editable field, or on the Ok button when the fields are
            // disabled.
            if (enableControls)
                Text1.Focus();
            else
                Ok_Button.Focus();
        }
        #endregion

        #region ItemTabs events

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox == null)
                return;

            // Enter and Down move to the next control in LayoutRoot and Up moves to the previous
            // one. Setting Handled stops the text box from also acting on the key; other keys pass
            // through unchanged.
            switch (e.Key)
            {
                case Key.Enter:
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;

                case Key.Up:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;

                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        #endregion

        #region Dialog events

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

        #endregion
    }
}
