/*
 * Edits two amounts of the current calculation in a modal dialog, read from fields 23 and 22 of
 * form 931 (type 1) or form 933 (type 2). Initialize loads and snapshots them. A lost-focus edit
 * writes both boxes back and recomputes the total. A close with Cancel still true restores the
 * snapshot and writes it back. The write-backs pick the form from the global calculation type, not
 * from the type passed to Initialize.
 */
using CommonWinSkattFunctions;
using CoreConversionManager;
using CoreFormMode;
using CoreFormModel;
using CoreMain;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using SkatteberakningMain;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WinSkattDialogs;
using WinSkattMainClass;

namespace SkatteberakningDialogs
{
    public partial class Expansionsfond
    {
        /// <summary>
        /// Static and reset to true in the constructor, so closing by any path but Ok is treated as
        /// a cancel.
        /// </summary>
        public static bool Cancel = true;
        double oldValue = 0;
        List<string> added = new List<string>();
        /// <summary>
        /// While true, Initialize registers the box events and appends the snapshot. Because close
        /// empties the list and re-arms the flag, each opening snapshots exactly two entries.
        /// </summary>
        bool AddDefaultValues = true;
        bool enableControls;

        public Expansionsfond(Window tmpWindow)
        {
            InitializeComponent();
            // Centres over tmpWindow using a fixed height of 135 and a width of 331.
            Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - (135 / 2d);
            Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - (331 / 2d);

            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        //Hämtar senast öppnade dialog
        private void WindowInitialized(object sender, EventArgs e)
        {
            // The owner is the newest window owned by the calculation window, or that window
            // itself when it owns none.
            if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMain.Instance.SkatteBerakning;
            }
            else
            {
                Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            // Restores entries 0 and 1 into the boxes and writes them to the form selected by the
            // global calculation type. Initialize must have run first.
            if (Cancel)
            {
                Text1.Text = added[0];
                Text2.Text = added[1];
                ProcessDialog((int)Skatteberakning.Instance.typeOfBerakning);//Återställ / Antingen använd eller ej det man eventuellt angett som avvikande belopp
                Skatteberakning.Instance.SumCurrentBerakning(false);
            }
            added.Clear();//Rensa listan
            AddDefaultValues = true;

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        public void Initialize(int typeOfBerakning, bool setupControls)
        {
            if (AddDefaultValues)
            {
                SetupEvents();
            }
            // The type is not stored; the flag alone decides whether both boxes are editable.
            enableControls = setupControls;
            switch (typeOfBerakning)
            {
                case 1:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010023));

                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010022));

                    }
                    break;
                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010023));

                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010022));
                    }
                    break;
            }
            if (AddDefaultValues)
            {
                added.Add(Text1.Text);
                added.Add(Text2.Text);
                AddDefaultValues = false;
            }
            SetupControls();
        }

        /// <summary>
        /// Parses each box and stores it in the field it was loaded from, only when that form
        /// exists. Types other than 1 or 2 write nothing.
        /// </summary>
        public void ProcessDialog(int typeOfBerakning)
        {
            switch (typeOfBerakning)
            {
                case 1:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(931010023, CoreCommonTypes.FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931010022, CoreCommonTypes.FormatString.StringToDouble(Text2.Text));
                    }
                    break;
                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(933010023, CoreCommonTypes.FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933010022, CoreCommonTypes.FormatString.StringToDouble(Text2.Text));
                    }
                    break;
            }
        }

        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
        }

        private void SetupControls()
        {
            Text1.IsEnabled = enableControls;
            Text2.IsEnabled = enableControls;
            if (enableControls == true)
            {
                // Focus goes to the first box when editing is allowed, otherwise to Ok.
                Text1.Focus();
            }
            else
            {
                Ok_Button.Focus();
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox TB = sender as TextBox;
            if (TB == null)
                return;

            switch (e.Key)
            {
                // Enter, Up and Down move focus, and Handled stops the box from also acting on the
                // key.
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

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox TB = sender as TextBox;
            if (TB == null)
                return;

            // Only a change in the parsed number writes back and recomputes. The boxes are not
            // reloaded afterwards, so they keep the typed text. For example, 1000 edited to 1200
            // triggers both steps.
            if (oldValue != CoreCommonTypes.FormatString.StringToDouble(TB.Text))
            {
                ProcessDialog((int)Skatteberakning.Instance.typeOfBerakning);//Återställ / Antingen använd eller ej det man eventuellt angett som avvikande belopp
                Skatteberakning.Instance.SumCurrentBerakning(false);
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox TB = sender as TextBox;
            if (TB == null)
                return;

            // Taken on focus entry as the baseline for the lost-focus comparison.
            oldValue = CoreCommonTypes.FormatString.StringToDouble(TB.Text);
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Close raises WindowClosed, which reads this flag to decide on restoring.
            Expansionsfond.Cancel = true;
            Close();
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // With Cancel false, WindowClosed keeps the values lost-focus edits already stored.
            Expansionsfond.Cancel = false;
            Close();
        }
    }
}
