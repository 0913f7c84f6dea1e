/*
 * A WPF dialog that loads sixteen amounts from form 931 or form 933 (chosen by the calculation
 * type) into textboxes, lets the user edit them, and writes them back into the form with a
 * recalculation. Initialize reads the fields and, on its first call after opening, registers
 * textbox events and takes a snapshot of the displayed text. Each time a textbox loses focus with
 * a changed value, TextBox_LostFocus recomputes Text9, writes the boxes back through
 * ProcessDialog, recalculates and calls Initialize again to reload them. On close, WindowClosed
 * restores the snapshot, writes it back and recalculates if the static Cancel is still true.
 * Cancel stays readable by callers after the window has closed.
 */
#pragma warning disable 1591

namespace SkatteberakningDialogs
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using CommonWinSkattFunctions;
    using CoreCommonTypes;
    using SkatteberakningMain;
    using WinSkattDialogs;
    using WinSkattMainClass;

    /// <summary>
    /// Interaction logic for SpecTjanstForeAvdrag.xaml.
    /// </summary>
    public partial class SpecTjanstForeAvdrag : Window, IComponentConnector
    {
        /// <summary>
        /// Static, so one value is shared by every instance and survives the window; the
        /// constructor resets it to true and only Ok sets it to false, so a window closed by any
        /// other route counts as cancelled.
        /// </summary>
        public static bool Cancel = true;

        /// <summary>
        /// Snapshot of the sixteen textbox texts taken on the first Initialize, where index i holds
        /// the text of Text(i+1); WindowClosed reads indexes 0 to 15, so Initialize must have run
        /// before the window closes with Cancel true.
        /// </summary>
        private List<string> added = new List<string>();

        /// <summary>
        /// True until the first Initialize has registered events and filled the snapshot; it stops
        /// the repeated Initialize calls from TextBox_LostFocus from registering events twice or
        /// overwriting the snapshot, and WindowClosed sets it back to true.
        /// </summary>
        private bool AddDefaultValues = true;

        /// <summary>
        /// Parsed value of the textbox that last got keyboard focus, compared on lost focus to
        /// decide whether anything changed.
        /// </summary>
        private double oldValue = 0;

        /// <summary>
        /// 1 selects form 931 and 2 selects form 933; any other value leaves Initialize and
        /// ProcessDialog without any field reads or writes.
        /// </summary>
        private int TypeOfBerakning;

        /// <summary>
        /// Kept so that the re-initialization after each edit keeps the enabled state the caller
        /// chose.
        /// </summary>
        private bool controlsEnabled;

        public SpecTjanstForeAvdrag(Window tmpWindow)
        {
            this.InitializeComponent();
            // Places the dialog relative to the passed window's centre; for example, Top 100 and
            // ActualHeight 800 give 100 + 400 - 244 = 256.
            this.Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - 244;
            this.Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - 224;

            // Paired with the Deinitialize call at the end of WindowClosed.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Needed because the static flag may still hold false from an earlier dialog that was
            // closed with OK.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Registers the loaded window with the shared dialog initialization manager.
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // The owner is the main calculation window when it owns no windows, otherwise the
            // window it owns that is last in OwnedWindows, so this dialog is owned by the dialog
            // already open on top.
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
            #region UngdomAdAndra
            // Detaches, for all sixteen boxes, the handlers that SetupEvents attached in the first
            // Initialize.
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
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text13);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text14);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text15);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text16);

            // On cancel, the boxes are reset to the snapshot and written back, which undoes every
            // write TextBox_LostFocus made during this opening; on OK nothing is written here, so
            // the form keeps what ProcessDialog last wrote.
            if (Cancel == true)
            {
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
                this.Text13.Text = this.added[12];
                this.Text14.Text = this.added[13];
                this.Text15.Text = this.added[14];
                this.Text16.Text = this.added[15];

                this.ProcessDialog(this.TypeOfBerakning);

                // An existing calculation is re-summed; without one, a calculation is created with
                // the argument 102.
                if (Skatteberakning.Instance != null)
                {
                    Skatteberakning.Instance.SumCurrentBerakning(false);
                }
                else
                {
                    Skatteberakning.CreateBerakning(102);
                }
            }

            // Resets the per-opening state so the next Initialize takes a fresh snapshot and
            // registers events again.
            this.added.Clear();
            this.AddDefaultValues = true;

            #endregion
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Initializes dialog window with information from the Form and sets states.
        /// </summary>
        /// <param name="enableControls">All controls are set to same boolean state</param>
        /// <param name="typeOfBerakning">1 qualified berakning</param>
        public void Initialize(bool enableControls, int typeOfBerakning)
        {
            // Runs only on the first call after opening; later calls come from TextBox_LostFocus
            // while the events are still attached.
            if (this.AddDefaultValues)
            {
                this.SetupEvents();
            }

            this.TypeOfBerakning = typeOfBerakning;
            this.controlsEnabled = enableControls;
            switch (typeOfBerakning)
            {
                case 1:
                {
                    // When the form does not exist, the boxes keep whatever text they already
                    // hold.
                    if (WinSkattMain.Instance.AnyForm.FormExist(931))
                    {
                        #region UngdomAdAndra
                        // Field ids are the form number followed by a suffix: Text1 to Text8 use
                        // 025301 to 025308, while Text9 to Text16 use 025040, 025017, 025041,
                        // 025042, 025043, 025018, 025044 and 025045, which are not in box order.
                        this.Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025301));
                        this.Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025302));
                        this.Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025303));
                        this.Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025304));
                        this.Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025305));
                        this.Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025306));
                        this.Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025307));
                        this.Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025308));
                        this.Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025040));
                        this.Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025017));
                        this.Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025041));
                        this.Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025042));
                        this.Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025043));
                        this.Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025018));
                        this.Text15.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025044));
                        this.Text16.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025045));
                        // The label shows the fixed amount 11000, passed through
                        // ThousandSeparator, between a leading "- " and a trailing " kr =".
                        this.avdragTjanst.Text = "- " + FormatString.ThousandSeparator(11000.ToString()) + " kr =";
                        #endregion
                    }

                    break;
                }

                case 2:
                {
                    // Same box-to-suffix mapping as case 1, with the form number 933 instead of
                    // 931.
                    if (WinSkattMain.Instance.AnyForm.FormExist(933))
                    {
                        #region UngdomAdAndra
                        this.Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025301));
                        this.Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025302));
                        this.Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025303));
                        this.Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025304));
                        this.Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025305));
                        this.Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025306));
                        this.Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025307));
                        this.Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025308));
                        this.Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025040));
                        this.Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025017));
                        this.Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025041));
                        this.Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025042));
                        this.Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025043));
                        this.Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025018));
                        this.Text15.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025044));
                        this.Text16.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025045));
                        this.avdragTjanst.Text = "- " + FormatString.ThousandSeparator(11000.ToString()) + " kr =";
                        #endregion
                    }

                    break;
                }
            }

            // The snapshot is taken after the fields are loaded, so it holds the values as first
            // displayed, in box order Text1 to Text16.
            if (this.AddDefaultValues == true)
            {
                #region UngdomAdAndra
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
                this.added.Add(this.Text13.Text);
                this.added.Add(this.Text14.Text);
                this.added.Add(this.Text15.Text);
                this.added.Add(this.Text16.Text);
                this.AddDefaultValues = false;
                #endregion
            }

            // Applied after loading so every reload from TextBox_LostFocus restores the same
            // enabled state.
            this.DisableEnableControls();
            this.Ok_Button.Focus();
        }

        /// <summary>
        /// Sets IsEnabled on Text1 to Text8, Text10 and Text12 to Text14 only; Text9, Text11,
        /// Text15 and Text16 keep the state set in XAML, and Text9 is the box that
        /// TextBox_LostFocus fills with a sum.
        /// </summary>
        private void DisableEnableControls()
        {
            #region UngdomAdAndra
            this.Text1.IsEnabled = this.controlsEnabled;
            this.Text2.IsEnabled = this.controlsEnabled;
            this.Text3.IsEnabled = this.controlsEnabled;
            this.Text4.IsEnabled = this.controlsEnabled;
            this.Text5.IsEnabled = this.controlsEnabled;
            this.Text6.IsEnabled = this.controlsEnabled;
            this.Text7.IsEnabled = this.controlsEnabled;
            this.Text8.IsEnabled = this.controlsEnabled;
            this.Text10.IsEnabled = this.controlsEnabled;
            this.Text12.IsEnabled = this.controlsEnabled;
            this.Text13.IsEnabled = this.controlsEnabled;
            this.Text14.IsEnabled = this.controlsEnabled;

            // When the boxes are enabled, focus ends on Text1 because of the later call; otherwise
            // it stays on the OK button.
            this.Ok_Button.Focus(); 
            #endregion
            if (this.controlsEnabled)
            {
                this.Text1.Focus();
            }
        }

        /// <summary>
        /// Parses each box with StringToDouble and writes it to the same field id Initialize read
        /// it from, for the form selected by typeOfBerakning; 13 boxes are written, while Text11,
        /// Text15 and Text16 are displayed but not written.
        /// </summary>
        public void ProcessDialog(int typeOfBerakning)
        {
            switch (typeOfBerakning)
            {
                case 1:
                {
                    if (WinSkattMain.Instance.AnyForm.FormExist(931))
                    {
                        #region UngdomAdAndra
                        WinSkattMain.Instance.AnyForm.SetField(931025301, FormatString.StringToDouble(this.Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931025302, FormatString.StringToDouble(this.Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931025303, FormatString.StringToDouble(this.Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931025304, FormatString.StringToDouble(this.Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931025305, FormatString.StringToDouble(this.Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931025306, FormatString.StringToDouble(this.Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931025307, FormatString.StringToDouble(this.Text7.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931025308, FormatString.StringToDouble(this.Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931025040, FormatString.StringToDouble(this.Text9.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931025017, FormatString.StringToDouble(this.Text10.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931025042, FormatString.StringToDouble(this.Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931025043, FormatString.StringToDouble(this.Text13.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931025018, FormatString.StringToDouble(this.Text14.Text)); 
                        #endregion
                    }

                    break;
                }

                case 2:
                {
                    if (WinSkattMain.Instance.AnyForm.FormExist(933))
                    {
                        #region UngdomAdAndra
                        WinSkattMain.Instance.AnyForm.SetField(933025301, FormatString.StringToDouble(this.Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933025302, FormatString.StringToDouble(this.Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933025303, FormatString.StringToDouble(this.Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933025304, FormatString.StringToDouble(this.Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933025305, FormatString.StringToDouble(this.Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933025306, FormatString.StringToDouble(this.Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933025307, FormatString.StringToDouble(this.Text7.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933025308, FormatString.StringToDouble(this.Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933025040, FormatString.StringToDouble(this.Text9.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933025017, FormatString.StringToDouble(this.Text10.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933025042, FormatString.StringToDouble(this.Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933025043, FormatString.StringToDouble(this.Text13.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933025018, FormatString.StringToDouble(this.Text14.Text)); 
                        #endregion
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Attaches the form's shared textbox handlers to all sixteen boxes; WindowClosed detaches
        /// the same set.
        /// </summary>
        private void SetupEvents()
        {
            #region UngdomAdAndra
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
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text13);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text14);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text15);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text16); 
            #endregion
        }

        /// <summary>
        /// Acts only when the parsed text differs from the value captured on focus, so leaving a
        /// box without changing it does not write to the form or recalculate.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox != null && this.oldValue != FormatString.StringToDouble(txtBox.Text))
            {
                #region UngdomAdAndra
                // Only a change in one of the seven summed boxes recomputes Text9; Text2 is
                // neither a trigger nor part of the sum.
                if (txtBox.Name == "Text1" || txtBox.Name == "Text3" || txtBox.Name == "Text4" || txtBox.Name == "Text5" || txtBox.Name == "Text6" || txtBox.Name == "Text7" || txtBox.Name == "Text8")
                {
                    // For example, Text1 1000, Text3 500 and Text4 to Text8 at 0 give Text9 =
                    // 1500, whatever Text2 holds.
                    double tempValue = FormatString.StringToDouble(this.Text1.Text) + FormatString.StringToDouble(this.Text3.Text) + FormatString.StringToDouble(this.Text4.Text) + FormatString.StringToDouble(this.Text5.Text) + FormatString.StringToDouble(this.Text6.Text) + FormatString.StringToDouble(this.Text7.Text) + FormatString.StringToDouble(this.Text8.Text);
                    this.Text9.Text = WinSkattForm.FormatInput(tempValue);
                }

                // Writes the boxes, including the recomputed Text9, before recalculating, so the
                // calculation sees the new values.
                this.ProcessDialog(this.TypeOfBerakning);
                if (Skatteberakning.Instance != null)
                {
                    Skatteberakning.Instance.SumCurrentBerakning(false);
                }
                else
                {
                    Skatteberakning.CreateBerakning(102);
                }

                // Reloads the boxes from the form so they show the stored values in FormatInput
                // form; the snapshot and events are untouched because AddDefaultValues is already
                // false.
                this.Initialize(this.controlsEnabled, this.TypeOfBerakning); 
                #endregion
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
            {
                return;
            }
			
            #region UngdomAdAndra
            // Records the value before editing, which is the baseline TextBox_LostFocus compares
            // against.
            this.oldValue = FormatString.StringToDouble(txtBox.Text); 
            #endregion
        }

        /// <summary>
        /// Return moves to the next control, and Up and Down move within the limited navigation
        /// over LayoutRoot's children; those three keys are marked handled, and any other key is
        /// passed to the textbox.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Return:
                {
                    GeneralDialogFunctions.FocusNextCtrl(this.LayoutRoot.Children);
                    e.Handled = true;
                    return;
                }

                case Key.Up:
                {
                    GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    return;
                }

                case Key.Down:
                {
                    GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children);
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Closing with Cancel true makes WindowClosed restore and write back the snapshot.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            this.Close();
        }

        /// <summary>
        /// Cancel is set before Close because WindowClosed runs during Close and reads it to skip
        /// the restore.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            this.Close();
        }
    }
}
