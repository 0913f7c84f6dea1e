/*
 * A WPF dialog that edits five values of the current tax calculation: two amounts, a tax account
 * balance and two dates. Initialize picks a form and its field ids from the calculation type,
 * loads those fields into the text boxes and keeps a snapshot of the loaded texts. While the
 * dialog is open, any change found when a text box loses focus is written back through
 * ProcessDialog, and the calculation is re-summed straight away. On close, unless Ok was pressed,
 * the snapshot is put back into the boxes and written again, so cancelling undoes the live edits.
 * Initialize must run before the window closes, because the cancel path reads five snapshot
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SkatteberakningDialogs {
    /// <summary>
    /// Interaction logic for Komplpetteringsbetalning.xaml
    /// </summary>
    public partial class Komplpetteringsbetalning : Window {
        /// <summary>
        /// Numeric value of the text box that last got keyboard focus, read with hyphens removed;
        /// TextBox_LostFocus compares against it to decide whether anything changed. One field
        /// serves all five boxes, which works because only one box holds focus at a time.
        /// </summary>
        private double oldValue;
        /// <summary>
        /// Calculation type passed to Initialize (cases 1 to 8 are handled); kept so that focus
        /// loss and the cancel path call ProcessDialog with the same field set.
        /// </summary>
        private int berakning;
        /// <summary>
        /// Snapshot of the five texts as loaded, in the fixed order KompSenast1, KompSenast2,
        /// SalodoPaSkattekonto, KompSenast1Datum, KompSenast2Datum; WindowClosed restores by these
        /// indexes, so both places must keep the same order.
        /// </summary>
        private List<string> added = new List<string>();
        /// <summary>
        /// True until Initialize takes the snapshot; a second Initialize on the same open window
        /// keeps the first snapshot instead of adding five more entries. WindowClosed sets it back
        /// to true.
        /// </summary>
        private bool AddDefaultValues = true;
        /// <summary>
        /// Outcome of the dialog, static so it can still be read once the window is gone, and
        /// shared by every instance. It is reset to true on construction and on load, so any close
        /// other than through Ok counts as a cancel.
        /// </summary>
        public static bool Cancel = true;

        /// <summary>
        /// Builds the dialog and places it relative to the window passed in, which must already
        /// have its size laid out for ActualHeight and ActualWidth to be meaningful.
        /// </summary>
        public Komplpetteringsbetalning(Window tmpWindow) {
            InitializeComponent();

            // Fixed offsets are taken from the centre of the passed window; for example, Top 100
            // with ActualHeight 600 gives Top = 100 + 300 - 83.5 = 316.5, and Left is worked out
            // the same way from the width with 167.
            Top = tmpWindow.Top + ((tmpWindow.ActualHeight / 2) - 83.5);
            Left = tmpWindow.Left + ((tmpWindow.ActualWidth / 2) - 167);

            // Registers this window with the shared zoom manager; WindowClosed deregisters it
            // again.
            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            Cancel = true;
        }
        /// <summary>
        /// Hands the loaded window to the shared dialog initialisation manager and resets the
        /// cancel flag once more.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e) {

            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);

            Cancel = true;
        }

        /// <summary>
        /// Chooses the owner as soon as the window is initialised, before it is shown.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e) {
       
            // If the calculation window owns no windows yet, it becomes the owner itself.
            if (WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0) {
                Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning;
            } else {
                // Otherwise the last entry in its OwnedWindows collection is taken, so the dialog
                // is owned by the most recently added of those windows.
                Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
            }
        }
        /// <summary>
        /// Runs on every close, whether from Ok, Avbryt or the title bar.
        /// </summary>
        private void WindowClosed(object sender, EventArgs e) {
            // Removes the hooks added in Initialize, one call per box, matching the five setup
            // calls there.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(KompSenast1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(KompSenast2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(SalodoPaSkattekonto);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(KompSenast1Datum);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(KompSenast2Datum);

            // On cancel the boxes get back the snapshot texts, ProcessDialog writes them to the
            // form fields for the stored type, and the calculation is re-summed, which undoes
            // values written while the dialog was open. After Ok nothing more is written here.
            if (Cancel) {
                // Indexes 0 to 4 follow the order in which Initialize took the snapshot, and the
                // list must hold all five at this point.
                KompSenast1.Text = added[0];
                KompSenast2.Text = added[1];
                SalodoPaSkattekonto.Text = added[2];
                KompSenast1Datum.Text = added[3];
                KompSenast2Datum.Text = added[4];
                // Writes the restored texts through the same path used for live edits, so amounts
                // and dates are stored in the same form as before.
                ProcessDialog(berakning);
                SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);
            }
            // Emptying the snapshot and re-arming AddDefaultValues makes the next Initialize
            // capture fresh values instead of reusing these.
            added.Clear();
            AddDefaultValues = true;
            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this); // Extra precaution - to make sure that this zoom manager is cleared
        }

        /// <summary>
        /// Loads the dialog for one calculation type. Each handled case first checks
        /// FormExist(form, 1), then fills the two dates from GetXField through DateWithHyphen and
        /// the three amounts from GetField through FormatInput. If the form is missing, or the type
        /// is outside 1 to 8, the boxes keep whatever text they already had, and that text is what
        /// gets snapshotted.
        /// </summary>
        public void Initialize(int typeOfBerakning) {

            // Hooks the shared text box behaviour onto all five boxes; WindowClosed removes the
            // same hooks.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(KompSenast1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(KompSenast2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(SalodoPaSkattekonto);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(KompSenast1Datum);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(KompSenast2Datum);

            // Stored before the switch, so later ProcessDialog calls use this type even when no
            // case matched.
            berakning = typeOfBerakning;
            // The cases differ only in the form number tested and the field ids read, while the
            // five reads follow the same pattern each time. A new type therefore needs a case here
            // and a matching case in ProcessDialog.
            switch (typeOfBerakning) {
                case 3:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(935, 1)) { // Betalt slutlig skatt

                        KompSenast1Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(905000110)); // tmpKompNedSkattefrittNedHand
                        KompSenast2Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(905000185)); // tmpKompNedSkattepliktigtNedHand

                        KompSenast1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(935015022)); // ANFORDKOMPL_NEDSKATTEFRITTNH
                        KompSenast2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(935015023)); // ANFORDKOMPL_NEDSKATTEPLIKTIGTNH
                        SalodoPaSkattekonto.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(935015028)); // SALDOPASKATTEKONTON

                    }
                    break;
                case 4:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(937, 1)) { // Betalt slutlig skatt

                        KompSenast1Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(915000110)); // tmpKompNedSkattefrittNedHand
                        KompSenast2Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(915000185)); // tmpKompNedSkattepliktigtNedHand

                        KompSenast1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(937015022)); // ANFORDKOMPL_NEDSKATTEFRITTNH
                        KompSenast2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(937015023)); // ANFORDKOMPL_NEDSKATTEPLIKTIGTNH
                        SalodoPaSkattekonto.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(937015028)); // SALDOPASKATTEKONTON

                    }
                    break;
                case 5:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(939, 1)) { // Betalt slutlig skatt

                        KompSenast1Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(920000110)); // tmpKompNedSkattefrittNedHand
                        KompSenast2Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(920000185)); // tmpKompNedSkattepliktigtNedHand

                        KompSenast1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(939015022)); // ANFORDKOMPL_NEDSKATTEFRITTNH
                        KompSenast2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(939015023)); // ANFORDKOMPL_NEDSKATTEPLIKTIGTNH
                        SalodoPaSkattekonto.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(939015028)); // SALDOPASKATTEKONTON

                    }
                    break;
                case 6:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(941, 1)) { // Betalt slutlig skatt

                        KompSenast1Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(925000110)); // tmpKompNedSkattefrittNedHand
                        KompSenast2Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(925000185)); // tmpKompNedSkattepliktigtNedHand

                        KompSenast1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(941015022)); // ANFORDKOMPL_NEDSKATTEFRITTNH
                        KompSenast2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(941015023)); // ANFORDKOMPL_NEDSKATTEPLIKTIGTNH
                        SalodoPaSkattekonto.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(941015028)); // SALDOPASKATTEKONTON

                    }
                    break;

                case 1:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(931, 1)) {

                        KompSenast1Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(900000110)); // tmpKompNedSkattefrittNedHand
                        KompSenast2Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(900000185)); // tmpKompNedSkattepliktigtNedHand

                        KompSenast1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931010026)); // ANFORDKOMPL_NEDSKATTEFRITTNH
                        KompSenast2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931010025)); // ANFORDKOMPL_NEDSKATTEPLIKTIGTNH
                        SalodoPaSkattekonto.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931010024)); // SALDOPASKATTEKONTON

                    }
                    break;
                case 2:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(933, 1)) { // Betalt slutlig skatt

                        KompSenast1Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(910000110)); // tmpKompNedSkattefrittNedHand
                        KompSenast2Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(910000185)); // tmpKompNedSkattepliktigtNedHand

                        KompSenast1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010026)); // ANFORDKOMPL_NEDSKATTEFRITTNH
                        KompSenast2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010025)); // ANFORDKOMPL_NEDSKATTEPLIKTIGTNH
                        SalodoPaSkattekonto.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010024)); // SALDOPASKATTEKONTON

                    }
                    break;
                case 7:
                    // Types 7 and 8 test forms 370 and 375 and read every value, dates included,
                    // from fields of that same form.
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(370, 1)) {
                        KompSenast1Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(370000150)); // tmpKompNedSkattefrittNedHand
                        KompSenast2Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(370000154)); // tmpKompNedSkattepliktigtNedHand

                        KompSenast1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000034)); // ANFORDKOMPL_NEDSKATTEFRITTNH
                        KompSenast2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000036)); // ANFORDKOMPL_NEDSKATTEPLIKTIGTNH
                        SalodoPaSkattekonto.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000038)); // SALDOPASKATTEKONTON
                    }
                    break;
				case 8:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(375, 1)) {
                        KompSenast1Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(375000150)); // tmpKompNedSkattefrittNedHand
                        KompSenast2Datum.Text = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(375000154)); // tmpKompNedSkattepliktigtNedHand

                        KompSenast1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000034)); // ANFORDKOMPL_NEDSKATTEFRITTNH
                        KompSenast2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000036)); // ANFORDKOMPL_NEDSKATTEPLIKTIGTNH
                        SalodoPaSkattekonto.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000038)); // SALDOPASKATTEKONTON
                    }
                    break;
            }

            // Takes the snapshot only once per opening; the order of these adds sets the indexes
            // that WindowClosed reads.
            if (AddDefaultValues) {
                added.Add(KompSenast1.Text);
                added.Add(KompSenast2.Text);
                added.Add(SalodoPaSkattekonto.Text);
                added.Add(KompSenast1Datum.Text);
                added.Add(KompSenast2Datum.Text);
                AddDefaultValues = false;
            }
            // Puts keyboard focus in the first amount box.
            KompSenast1.Focus();
        }

        /// <summary>
        /// Writes the five box values to the form chosen by typeOfBerakning, again only when
        /// FormExist(form, 1) is true; any other type value writes nothing. The ids for each case
        /// are listed separately from Initialize, so changing a field id means editing both
        /// methods. Every call writes all five fields, whichever box changed.
        /// </summary>
        public void ProcessDialog(int typeOfBerakning) {
            switch (typeOfBerakning) {
                case 3:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(935, 1)) { // Betalt slutlig skatt
                        // Amounts are parsed back from the displayed text with StringToDouble and
                        // stored as numbers.
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(935015022, CoreCommonTypes.FormatString.StringToDouble(KompSenast1.Text)); // ANFORDKOMPLNSF
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(935015023, CoreCommonTypes.FormatString.StringToDouble(KompSenast2.Text)); // ANFORDKOMPLNSP
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(935015028, CoreCommonTypes.FormatString.StringToDouble(SalodoPaSkattekonto.Text)); // SALDOPASKATTEKONTON
                        // Dates are stored as text with every hyphen removed, the reverse of the
                        // DateWithHyphen formatting applied when loading.
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(935005001, KompSenast1Datum.Text.Replace("-", ""));// tmpKompNedSkattefrittNedHand
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(905000185, KompSenast2Datum.Text.Replace("-", ""));// tmpKompNedSkattepliktigtNedHand
                    }
                    break;
                case 4:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(937, 1)) { // Betalt slutlig skatt
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(937015022, CoreCommonTypes.FormatString.StringToDouble(KompSenast1.Text)); // ANFORDKOMPLNSF
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(937015023, CoreCommonTypes.FormatString.StringToDouble(KompSenast2.Text)); // ANFORDKOMPLNSP
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(937015028, CoreCommonTypes.FormatString.StringToDouble(SalodoPaSkattekonto.Text)); // SALDOPASKATTEKONTON
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(937005001, KompSenast1Datum.Text.Replace("-", ""));// tmpKompNedSkattefrittNedHand
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(915000185, KompSenast2Datum.Text.Replace("-", ""));// tmpKompNedSkattepliktigtNedHand
                    }
                    break;
                case 5:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(939, 1)) { // Betalt slutlig skatt
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(939015022, CoreCommonTypes.FormatString.StringToDouble(KompSenast1.Text)); // ANFORDKOMPLNSF
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(939015023, CoreCommonTypes.FormatString.StringToDouble(KompSenast2.Text)); // ANFORDKOMPLNSP
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(939015028, CoreCommonTypes.FormatString.StringToDouble(SalodoPaSkattekonto.Text)); // SALDOPASKATTEKONTON
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(920000110, KompSenast1Datum.Text.Replace("-", ""));// tmpKompNedSkattefrittNedHand
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(920000185, KompSenast2Datum.Text.Replace("-", ""));// tmpKompNedSkattepliktigtNedHand
                    }
                    break;

                case 6:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(941, 1)) { // Betalt slutlig skatt
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(941015022, CoreCommonTypes.FormatString.StringToDouble(KompSenast1.Text)); // ANFORDKOMPLNSF
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(941015023, CoreCommonTypes.FormatString.StringToDouble(KompSenast2.Text)); // ANFORDKOMPLNSP
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(941015028, CoreCommonTypes.FormatString.StringToDouble(SalodoPaSkattekonto.Text)); // SALDOPASKATTEKONTON
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(925000110, KompSenast1Datum.Text.Replace("-", ""));// tmpKompNedSkattefrittNedHand
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(925000185, KompSenast2Datum.Text.Replace("-", ""));// tmpKompNedSkattepliktigtNedHand
                    }
                    break;

                case 1:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(931, 1)) { // Betalt slutlig skatt
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931010026, CoreCommonTypes.FormatString.StringToDouble(KompSenast1.Text)); // ANFORDKOMPLNSF
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931010025, CoreCommonTypes.FormatString.StringToDouble(KompSenast2.Text)); // ANFORDKOMPLNSP
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931010024, CoreCommonTypes.FormatString.StringToDouble(SalodoPaSkattekonto.Text)); // SALDOPASKATTEKONTON
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931025010, KompSenast1Datum.Text.Replace("-", ""));// tmpKompNedSkattefrittNedHand
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(900000185, KompSenast2Datum.Text.Replace("-", ""));// tmpKompNedSkattepliktigtNedHand
                    }
                    break;

                case 2:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(933, 1)) { // Betalt slutlig skatt
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010026, CoreCommonTypes.FormatString.StringToDouble(KompSenast1.Text)); // ANFORDKOMPLNSF
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010025, CoreCommonTypes.FormatString.StringToDouble(KompSenast2.Text)); // ANFORDKOMPLNSP
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933010024, CoreCommonTypes.FormatString.StringToDouble(SalodoPaSkattekonto.Text)); // SALDOPASKATTEKONTON
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933025010, KompSenast1Datum.Text.Replace("-", ""));// tmpKompNedSkattefrittNedHand
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(910000185, KompSenast2Datum.Text.Replace("-", ""));// tmpKompNedSkattepliktigtNedHand
                    }
                    break;

                case 7:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(370, 1)) {
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000034, CoreCommonTypes.FormatString.StringToDouble(KompSenast1.Text)); // ANFORDKOMPLNSF
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000036, CoreCommonTypes.FormatString.StringToDouble(KompSenast2.Text)); // ANFORDKOMPLNSP
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000038, CoreCommonTypes.FormatString.StringToDouble(SalodoPaSkattekonto.Text)); // SALDOPASKATTEKONTON
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000150, KompSenast1Datum.Text.Replace("-", ""));// tmpKompNedSkattefrittNedHand
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000154, KompSenast2Datum.Text.Replace("-", ""));// tmpKompNedSkattepliktigtNedHand
                    }
                    break;
				case 8:
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(375, 1)) {
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000034, CoreCommonTypes.FormatString.StringToDouble(KompSenast1.Text)); // ANFORDKOMPLNSF
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000036, CoreCommonTypes.FormatString.StringToDouble(KompSenast2.Text)); // ANFORDKOMPLNSP
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000038, CoreCommonTypes.FormatString.StringToDouble(SalodoPaSkattekonto.Text)); // SALDOPASKATTEKONTON
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000150, KompSenast1Datum.Text.Replace("-", ""));// tmpKompNedSkattefrittNedHand
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000154, KompSenast2Datum.Text.Replace("-", ""));// tmpKompNedSkattepliktigtNedHand
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes back and re-sums only when the box's value differs from the one recorded when it
        /// got focus. For example, a box holding 500 when focused and 750 when left gives 500 !=
        /// 750, so all fields are written and the calculation is re-summed; leaving it at 500 does
        /// nothing.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e) {
            TextBox textBox = sender as TextBox;
            if (textBox != null) {
                // Hyphens are removed before parsing, so date boxes are compared as their digits,
                // just as TextBox_GotKeyboardFocus records them.
                double newValue = CoreCommonTypes.FormatString.StringToDouble(textBox.Text.Replace("-", ""));
                if (oldValue != newValue) {
                    // Writes the whole dialog, not only the changed box, since ProcessDialog
                    // always sets all five fields for the type.
                    ProcessDialog(berakning);
                    // Re-sums the current calculation at once, while the dialog is still open.
                    SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);
                }
            }
        }
        /// <summary>
        /// Records the numeric value of the box that gets focus, parsed the same way as in
        /// TextBox_LostFocus so that the two handlers compare like with like.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            TextBox textBox = sender as TextBox;
            if (textBox != null) {
                oldValue = CoreCommonTypes.FormatString.StringToDouble(textBox.Text.Replace("-", ""));
            }
        }

        /// <summary>
        /// Keyboard navigation among the controls in LayoutRoot: Return and Down move forward and
        /// Up moves back, with FocusNextCtrl_Limited for the arrows and FocusNextCtrl for Return.
        /// Marking the event handled stops these keys from being processed further; every other key
        /// passes through untouched.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e) {
            switch (e.Key) {
                case System.Windows.Input.Key.Return:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Up:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Down:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Leaves Cancel true, so WindowClosed restores and writes back the snapshot.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e) { //Return this value if the user close the window
            Cancel = true;
            Close();
        }

        /// <summary>
        /// Setting Cancel to false before Close makes WindowClosed skip the restore and keep the
        /// values already written.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e) { //Return this value if the user clicked at Ok button
            Cancel = false;
            Close();
        }
    }
}
