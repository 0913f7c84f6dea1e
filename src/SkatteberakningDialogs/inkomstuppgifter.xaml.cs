/*
 * Edits seven income amounts for one of two calculation types: it reads them from form 931 (type
 * 1) or form 933 (type 2) into Text1–Text7 and writes them back to the same fields. Initialize
 * loads the values, and on its first call it also saves a snapshot of them in added. Whenever a
 * box loses focus with a changed number, ProcessDialog writes all seven values back, the current
 * calculation is summed again, and Initialize reloads the boxes. On close, if the static Cancel is
 * still true, the snapshot is written back, so ESC, X and Avbryt undo every edit. Ok sets Cancel
 * to false, so the edits stay.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSkattMainClass;
using SkatteberakningMain;
using static CoreCommonTypes.FormatString;
using CommonWinSkattFunctions;
using CoreSharedResources;
using CoreFormModel;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using static WinSkattDialogs.GeneralDialogFunctions;

namespace SkatteberakningDialogs
{
    public partial class Inkomstuppgifter : Window
    {
        /// <summary>
        /// Snapshot of Text1–Text7 in that order. WindowClosed reads indexes 0–6, so Initialize
        /// must have run before the window closes with Cancel true.
        /// </summary>
        private List<string> added = new List<string>();
        /// <summary>
        /// True until the first Initialize takes the snapshot, and set back to true in
        /// WindowClosed. It also makes SetupEvents run only on the first Initialize call.
        /// </summary>
        private bool AddDefaultValues = true;
        /// <summary>
        /// Passed on to the specification dialogs, and reused when Initialize is called again after
        /// an edit, so the enabled state does not change during the session.
        /// </summary>
        public bool EnableControlsDialog;
        /// <summary>
        /// Only 1 and 2 are handled in Initialize and ProcessDialog; any other value leaves the
        /// boxes and the form untouched.
        /// </summary>
        private int TypeOfBerakning;

        /// <summary>
        /// Constructor for the inkomstuppgifter dialog
        /// </summary>
        /// <param name="tmpWindow"></param>
        public Inkomstuppgifter(Window tmpWindow)
        {
            InitializeComponent();
            // Places the dialog by taking the owner's centre and subtracting fixed offsets; e.g.
            // owner Top 100 and ActualHeight 600 give Top = 100 + 300 - 161.5 = 238.5.
            this.Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - 161.5;
            this.Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - 157.5;
            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            // Cancel is static, so it is set back to true on each construction; otherwise an
            // earlier Ok would carry over to this instance.
            Cancel = true; //Default is true (if dialog, ESC and close (X), setting will be false when button OK is clicked)
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, System.EventArgs e)
        {
            // Owns the dialog by the newest window already owned by the main calculation window,
            // or by that window itself, so it stacks above any dialog already open.
            if (WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning;
            }
            else
            {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
            }
        }
        /// <summary>
        /// Cleanup w/events and a check for canceling window, resetting values if set
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowClosed(object sender, EventArgs e)
        {
            //Clear textbox events before unloading controls
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);

            // The snapshot is written through ProcessDialog using the global calculation type
            // rather than TypeOfBerakning, then the sum is recomputed so the forms show the
            // restored values.
            if (Cancel == true) //Press close w/esc or (X), reset values and update forms
            {
                Text1.Text = added[0];
                Text2.Text = added[1];
                Text3.Text = added[2];
                Text4.Text = added[3];
                Text5.Text = added[4];
                Text6.Text = added[5];
                Text7.Text = added[6];
                ProcessDialog((int)Skatteberakning.Instance.typeOfBerakning);
                SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);
            }
            // Clears the snapshot and rearms AddDefaultValues, so a later Initialize on this
            // instance takes a fresh snapshot and sets up events again.
            added.Clear();
            AddDefaultValues = true;
            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Initialize dialog (setup events, set values, etc)
        /// </summary>
        /// <param name="typeOfBerakning"></param>
        public void Initialize(int typeOfBerakning, bool enableControls)
        {
            // Only on the first call; TextBox_LostFocus calls Initialize again after every edit,
            // and repeating this would attach the textbox events a second time.
            if (AddDefaultValues == true)
            {
                SetupEvents(); //Setup events since Lose focus will reset values if closed by ESC
            }

            EnableControlsDialog = enableControls;
            EnableControls();

            //Set values for right TypeOfBerakning
            TypeOfBerakning = typeOfBerakning;

            // Both cases read the same field suffixes, 015006 to 015017, from form 931 or 933.
            // When the form does not exist, the boxes keep their current text, and that text is
            // what the snapshot captures.
            switch (typeOfBerakning)
            {
                case 1: //Inkomstberäkning
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1) == true)
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931015006, 1));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931015009, 1));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931015013, 1));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931015014, 1));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931015015, 1));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931015016, 1), true);
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931015017, 1), true);
                    }
                    break;
                case 2: //Inkomstjämförelsen
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1) == true)
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933015006, 1));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933015009, 1));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933015013, 1));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933015014, 1));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933015015, 1));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933015016, 1), true);
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933015017, 1), true);
                    }
                    break;
            }
            // The snapshot is taken only once per session, so the reloads after each edit do not
            // replace the values that cancel restores.
            if (AddDefaultValues == true)
            {
                added.Add(Text1.Text);
                added.Add(Text2.Text);
                added.Add(Text3.Text);
                added.Add(Text4.Text);
                added.Add(Text5.Text);
                added.Add(Text6.Text);
                added.Add(Text7.Text);
                AddDefaultValues = false;
            }
        }

        /// <summary>
        /// Disable possible controls for this dialog
        /// </summary>
        private void EnableControls()
        {
            //Disable controls
            Text1.IsEnabled = EnableControlsDialog;
            // Only Text1–Text4 and Text7 follow the flag; Text5 and Text6 are not changed here.
            Text2.IsEnabled = EnableControlsDialog;
            Text3.IsEnabled = EnableControlsDialog;
            Text4.IsEnabled = EnableControlsDialog;
            Text7.IsEnabled = EnableControlsDialog;

            // Focus goes to the first box when editing is allowed, otherwise to Ok, so Return can
            // close a read-only dialog at once.
            if (EnableControlsDialog == true)
            {
                Text1.Focus();
            }
            else
            {
                Ok_Button.Focus();
            }
        }

        /// <summary>
        /// Store values to temp variables and update to forms
        /// for current typeOfBerakning selected
        /// </summary>
        public void ProcessDialog(int typeOfBerakning)
        {
            //Set values for right TypeOfBerakning
            switch (typeOfBerakning)
            {
                // Writes to the same field ids that Initialize reads, parsing each box with
                // StringToDouble; all seven fields are written, even the ones that did not change.
                case 1: //Inkomstberäkning
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1) == true)
                    {
                        WinSkattMain.Instance.AnyForm.SetField(931015006, StringToDouble(Text1.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931015009, StringToDouble(Text2.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931015013, StringToDouble(Text3.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931015014, StringToDouble(Text4.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931015015, StringToDouble(Text5.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931015016, StringToDouble(Text6.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931015017, StringToDouble(Text7.Text), 1);
                    }
                    break;
                case 2: //Inkomstjämförelsen
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1) == true)
                    {
                        WinSkattMain.Instance.AnyForm.SetField(933015006, StringToDouble(Text1.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933015009, StringToDouble(Text2.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933015013, StringToDouble(Text3.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933015014, StringToDouble(Text4.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933015015, StringToDouble(Text5.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933015016, StringToDouble(Text6.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933015017, StringToDouble(Text7.Text), 1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Setup events for all textboxes
        /// </summary>
        void SetupEvents()
        {
            //Every textbox that have event TextBox_TextChanged
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
        }

        /// <summary>
        /// Return moves through every child of LayoutRoot, while Up and Down use the limited
        /// variant in each direction. Other keys are not handled here and reach the textbox as
        /// usual.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Return: //Go to next active textbox/button
                    FocusNextCtrl(LayoutRoot.Children);

                    e.Handled = true;
                    break;
                case Key.Up: //Go to previous active textbox/button
                    FocusNextCtrl_Limited(LayoutRoot.Children, System.Windows.Input.FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// One value shared by all seven boxes: it is set when a box gains focus and compared when
        /// that box loses focus, which works because only one box has focus at a time.
        /// </summary>
        double oldValue;
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox input = sender as TextBox;
            if (input == null)
            {
                return;
            }

            oldValue = StringToDouble(input.Text);
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox input = sender as TextBox;
            // If the text parses to the same number as on entry, nothing is written back; e.g.
            // retyping 5000 as 5000 skips the write and the recalculation.
            if (input == null || oldValue == StringToDouble(input.Text))
            {
                return;
            }

            //Update values to form and refresh forms
            ProcessDialog((int)Skatteberakning.Instance.typeOfBerakning);
            // The calculation is summed after the write, so the reload below shows values that the
            // recalculation may have changed.
            SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);

            //Initialize to change zero values to '***'
            Initialize((int)Skatteberakning.Instance.typeOfBerakning, EnableControlsDialog);
        }

        /// <summary>
        /// Show spec_tjanst_pension dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpecTjanst_Click(object sender, RoutedEventArgs e)
        {
            SpecTjanstForeAvdrag specTjanstPension = new SpecTjanstForeAvdrag(this);
            // Gets the global calculation type, not this dialog's TypeOfBerakning field.
            specTjanstPension.Initialize(EnableControlsDialog, (int)Skatteberakning.Instance.typeOfBerakning);
            specTjanstPension.ShowDialog();
            // The specification dialog's static Cancel is read once its modal loop ends. On
            // confirm, the snapshot is rebuilt by hand from the reloaded boxes; Initialize adds
            // nothing here because AddDefaultValues is false. A later cancel of this dialog then
            // restores these values, not the ones from before.
            if (SpecTjanstForeAvdrag.Cancel == false) //Update values in this dialog since spectjan is reset when Cancel is not pressed (InkjamforelseUpdate).
            {
                added.Clear();
                Initialize(TypeOfBerakning, EnableControlsDialog);
                added.Add(Text1.Text);
                added.Add(Text2.Text);
                added.Add(Text3.Text);
                added.Add(Text4.Text);
                added.Add(Text5.Text);
                added.Add(Text6.Text);
                added.Add(Text7.Text);
            }
        }

        private void SpecKapital_Click(object sender, RoutedEventArgs e)
        {
            // Unlike SpecTjanst, no owner window is passed, the stored TypeOfBerakning is used,
            // and the result is not checked, so this dialog's boxes and snapshot are left
            // unchanged.
            SpecfranINK1Kapital specfranINK1Kapital = new SpecfranINK1Kapital();
            specfranINK1Kapital.Initialize(EnableControlsDialog, TypeOfBerakning);
            specfranINK1Kapital.ShowDialog();
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // WindowClosed sees Cancel true and writes the snapshot back to the form.
            Cancel = true;
            this.Close();
        }
        
        /// <summary>
        /// Static, so it is shared by every instance and read by WindowClosed after Close; other
        /// dialogs can read it after this one ends.
        /// </summary>
        public static bool Cancel = true;
        
        private void Ok(object sender, RoutedEventArgs e)
        {
            // Set before Close, because WindowClosed runs during Close and checks it to decide
            // whether to restore the snapshot.
            Cancel = false;
            this.Close();
        }
    }
	
}
