/*
 * A WPF dialog that shows two values from the shared form model for one of six calculation types
 * (3 through 8), lets the user edit the first, and writes it back. Initialize picks the pair of
 * form fields for the type, fills both text boxes and takes a snapshot of the first value. Each
 * time a box loses focus with a changed number, ProcessDialog stores the first box, the main
 * calculation is re-summed, and Initialize reloads both boxes. The static Cancel flag is set by
 * the buttons, and WindowClosed reads it to decide whether to restore the snapshot and re-sum
 * again. Initialize has to be called after construction; without it berakningstype stays 0 and
 * ProcessDialog matches no case.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using CoreInfo;
using WinSkattMainClass;
using CoreTableModel;
using CoreFormModel;

namespace SkatteberakningDialogs
{
    /// <summary>
    /// Interaction logic for SkattereduktionEl.xaml
    /// </summary>


    public partial class SkattereduktionEl : Window
    {
        /// <summary>
        /// Static, so it is shared by every instance. It starts true, so closing by any route other
        /// than Ok counts as a cancel.
        /// </summary>
        public static Boolean Cancel = true;
        /// <summary>
        /// Number in the focused box at the moment it got keyboard focus, compared in
        /// TextBox_LostFocus to detect an edit.
        /// </summary>
        private Double oldValue;
        /// <summary>
        /// Text of the first box as first loaded, put back when the dialog closes with Cancel true.
        /// </summary>
        private String SavedValue;
        /// <summary>
        /// Lets only the first Initialize call after opening take the snapshot, so later reloads
        /// from TextBox_LostFocus keep it.
        /// </summary>
        bool AddDefaultValues = true;

        /// <summary>
        /// Type passed to Initialize, which selects the form fields in both Initialize and
        /// ProcessDialog.
        /// </summary>
        private int berakningstype;

        public SkattereduktionEl(Window tmpWindow)
        {
            InitializeComponent();

            // Centers a 414 by 193 dialog over tmpWindow. For example, a parent at Top 100 with
            // height 600 gives 100 + 300 - 96.5 = 303.5. The width term uses integer division, 414
            // / 2 = 207.
            this.Top = tmpWindow.Top + tmpWindow.ActualHeight / 2 - 193.0 / 2;
            this.Left = tmpWindow.Left + tmpWindow.ActualWidth / 2 - 414 / 2;

            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            // Resets the shared flag in case an earlier dialog closed with Ok.
            Cancel = true;
        }

        #region Events

        #region Window

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Parents the dialog to the most recently added window owned by the calculation
            // window, or to that window itself when it owns none, so the dialog stacks above any
            // dialog already open.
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
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);

            // Puts back the snapshot, writes it to the form and re-sums, undoing edits stored
            // during the session. Only the first box is written back.
            if (Cancel == true)
            {
                Text1.Text = SavedValue;
                ProcessDialog();
                SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);
            }

            // Re-arms the snapshot for the next Initialize.
            AddDefaultValues = true;
            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        #endregion

        #region UiEvents
        /// <summary>
        /// Binds the text box events, loads both boxes for the given type and sets the window
        /// title. A type outside 3 to 8 leaves the boxes and the title unchanged. The second box is
        /// formatted with the extra true argument.
        /// </summary>
        public void Initialize(int typeOfBerakning)
        {
            SetupEvents();
            berakningstype = typeOfBerakning;
            switch (typeOfBerakning)
            {
                case 3:
                    this.Title = "Skattereduktion INK2 besk. 2017";

                    Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020100L, 1L, null));
                    Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020101L, 1L, null), true);

                    break;

                case 4:
                    Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020100L, 1L, null));
                    Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020101L, 1L, null), true);
                    this.Title = "Skattereduktion INK2 besk. 2018";
                    break;

                case 7:
                    Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000202L, 1L, null));
                    Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000203L, 1L, null), true);
                    this.Title = "Skattereduktion INK4 besk. 2017";
                    break;

                case 8:
                    Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000202L, 1L, null));
                    Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000203L, 1L, null), true);
                    this.Title = "Skatereduktion IINK4 besk. 2018";
                    break;

                case 5:

                    Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020100L, 1L, null));
                    Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020101L, 1L, null), true);
                    this.Title = "Skattereduktion INK3 besk. 2017";
                    break;

                case 6:

                    Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020100L, 1L, null));
                    Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020101L, 1L, null), true);
                    this.Title = "Skattereduktion INK3 besk. 2018";
                    break;
            }

            // Only the first call stores SavedValue, so reloads after each edit don't move the
            // restore point.
            if (AddDefaultValues == true)
            {
                SavedValue = Text1.Text;
                AddDefaultValues = false;
            }

            Text1.Focus();
        }

        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
        }

        /// <summary>
        /// Parses the first box to a number and stores it in the same form field that Initialize
        /// read for this type. The second box is never stored, and a type with no case writes
        /// nothing.
        /// </summary>
        public void ProcessDialog()
        {
            switch (berakningstype)
            {
                case 3:
                    WinSkattMain.Instance.AnyForm.SetField(935020100L, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1L, null);
                    break;
                case 4:
                    WinSkattMain.Instance.AnyForm.SetField(937020100L, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1L, null);
                    break;
                case 7:
                    WinSkattMain.Instance.AnyForm.SetField(370000202L, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1L, null);
                    break;
                case 8:
                    WinSkattMain.Instance.AnyForm.SetField(375000202L, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1L, null);
                    break;
                case 5:
                    WinSkattMain.Instance.AnyForm.SetField(939020100L, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1L, null);
                    break;
                case 6:
                    WinSkattMain.Instance.AnyForm.SetField(941020100L, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1L, null);
                    break;

            }
        }

        #region Textboxar

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
                return;
            // Only a changed number triggers the write and the recalculation, so moving through
            // the boxes without editing does nothing.
            if (oldValue != CoreCommonTypes.FormatString.StringToLong(txtBox.Text))
            {
                // A value above 30000 only shows an information message; it is still stored.
                if (CoreCommonTypes.FormatString.StringToLong(txtBox.Text) > 30000)
                {
                    CoreSharedResources.Dialogs.QuickMessage.Show("Kontrollera ditt angivna antal kWh. Underlaget kan max vara 30 000 kWh per kalenderår. Högre belopp än så kan bara förekomma vid förlängt räkenskapsår.", CoreSharedResources.Dialogs.QuickMessage.Image.Information);
                }

                ProcessDialog();
                // Skips the re-sum when no calculation instance exists.
                if (SkatteberakningMain.Skatteberakning.Instance != null)
                {
                    SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);
                }
                // Reloads both boxes so the second one shows its value after the re-sum.
                Initialize(berakningstype);
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
                return;

            // Recorded on focus so LostFocus can tell whether the number changed.
            oldValue = CoreCommonTypes.FormatString.StringToDouble(txtBox.Text);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
                return;

            // Enter moves to the next control, while Up and Down move back and forward through
            // layoutRoot's children with the limited variant. Marking the event handled keeps the
            // key from reaching the text box.
            switch (e.Key)
            {
                case Key.Return:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(layoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(layoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(layoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        #endregion

        #region Avbryt och Ok

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // WindowClosed reads this and restores the saved value.
            Cancel = true;
            this.Close();
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // Keeps the stored edits when WindowClosed runs.
            Cancel = false;
            this.Close();
        }

        #endregion

        #endregion
        #endregion
    }
}
