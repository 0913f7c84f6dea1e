/*
 * Edits a single value, form field 102000068, in Text1, caps it at 650000 in ProcessDialog, and
 * writes it back to the form only on OK. Open loads the field into Text1 after attaching the
 * shared text-box events, and ShowDialog blocks until the dialog closes. The static Cancel tells
 * the caller afterwards whether OK was pressed. GotKeyboardFocus stores the box's value in
 * oldValue, so ProcessDialog can skip the cap when nothing changed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using static WinSkattDialogs.GeneralDialogFunctions;
using CoreSharedResources.Dialogs;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreCommonTypes;

namespace WinSkattDialogs
{
    public partial class Investeraravdrag : Window
    {
        public static Boolean Cancel = true;
        /// <summary>
        /// Holds the focused box's value, parsed as a whole number, at the moment it got focus;
        /// ProcessDialog compares the current text against it.
        /// </summary>
        private long oldValue;

        public Investeraravdrag()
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
            if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            else
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];

            // Cancel is reset here so that a false value left by a previous OK does not carry over
            // into this opening.
            Cancel = true;
        }

        private void WindowClosed(object sender, System.EventArgs e)
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);

            DialogZoomManager.Instance.Deinitialize(this);
        }

        public static void Open()
        {
            Investeraravdrag dialog = new Investeraravdrag();
            dialog.Initialize();
            dialog.ShowDialog();
        }

        private void Initialize()
        {
            SetupEvents();
            PreProcessDialog();
        }

        private void SetupEvents()
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
        }

        private void PreProcessDialog()
        {
            Text1.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(102000068L, 1));
        }

        private void ProcessDialog(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
                return;
            // Both sides are parsed to long, so an unchanged whole value returns early and Text1
            // is not reformatted.
            if (oldValue == FormatString.StringToLong(textBox.Text))
                return;

            double maxIncome = FormatString.StringToDouble(Text1.Text);

            // For example, 700000 typed in becomes 650000, while 400000 stays 400000 but is
            // reformatted through FormatInput.
            Text1.Text = WinSkattForm.FormatInput(CTMath.MinValue(maxIncome, 650000));
        }

        private void PostProcessDialog()
        {
            // Only Ok calls this method, so Avbryt or closing the window leaves the form field
            // unchanged.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000068L, FormatString.StringToDouble(Text1.Text), 1);
        }

        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!(sender is TextBox))
                return;

            switch (e.Key)
            {
                case Key.Return:
                    // Return moves focus to the next control, and setting Handled keeps the key
                    // from reaching the text box's default handling.
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    // Up and Down step to the previous or next control through the limited variant
                    // of the focus helper.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
                return;

            oldValue = FormatString.StringToLong(textBox.Text);
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            PostProcessDialog();
            Cancel = false;
            this.Close();
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            this.Close();
        }
    }
}
