/*
 * Shows a dialog for reviewing and editing a block of tax-form values. The values come from form
 * 931 when the calculation type is 1, or from form 933 when it is 2. Initialize fills the text
 * boxes from the form fields, and ProcessDialog writes the editable boxes back. Each time an
 * edited box loses focus with a changed value, the dialog writes back, recalculates and reloads,
 * so derived boxes stay current while the user types. The static Cancel flag is set by the Ok and
 * Avbryt buttons and read in WindowClosed. When the dialog is cancelled, only Text25 is put back
 * to the value captured the first time the dialog loaded, and that value is written back before
 * recalculating.
 */
namespace SkatteberakningDialogs
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using CommonWinSkattFunctions;
    using CoreCommonTypes;
    using CoreFormModel;
    using CoreSharedResources;
    using WinSkattDialogs;
    using WinSkattMainClass;
    using Application = System.Windows.Application;
    using Canvas = System.Windows.Controls.Canvas;
    using FocusNavigationDirection = System.Windows.Input.FocusNavigationDirection;
    using Orientation = System.Windows.Controls.Orientation;
    using SkatteberakningMain;
    using static CoreSharedResources.Dialogs.CoreDialogFunctions;
    using TextBox = System.Windows.Controls.TextBox;
    using Window = System.Windows.Window;

    public partial class SpecfranINK1Kapital : Window
    {
        /// <summary>
        /// True until the first Initialize call has captured savedValue from Text25; later
        /// Initialize calls then leave savedValue alone.
        /// </summary>
        private bool AddDefaultValues = true;
        /// <summary>
        /// Stored by Initialize; it decides whether Text25 is editable and is passed on to the tax
        /// reduction dialog.
        /// </summary>
        private bool enableControls;
        /// <summary>
        /// The value of the focused text box when it gained focus, compared in TextBox_LostFocus to
        /// decide whether a recalculation is needed.
        /// </summary>
        private double oldValue;
        /// <summary>
        /// Selects the form to read and write: 1 means form 931 and 2 means form 933. Any other
        /// value makes Initialize and ProcessDialog do nothing.
        /// </summary>
        private int typeOfBerakning;
        /// <summary>
        /// Text25's value at the first Initialize, restored into Text25 by WindowClosed when the
        /// dialog is cancelled.
        /// </summary>
        private double savedValue;
        /// <summary>
        /// Static, so it is shared by every instance and can be read by the caller after the window
        /// closes. It starts true, so any close other than Ok counts as a cancel.
        /// </summary>
        public static bool Cancel = true;

        /// <summary>
        /// Builds the window and registers it with the zoom manager. Callers must then call
        /// Initialize before showing it, because only Initialize loads the values and sets
        /// typeOfBerakning.
        /// </summary>
        public SpecfranINK1Kapital()
        {
            this.InitializeComponent();

            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            // Resets the shared static flag, because a previous instance may have left it false.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Registers the loaded window with DialogInitializeManager.
            DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // With no owned windows the dialog is owned by the calculation window itself.
            // Otherwise it is owned by the last entry of that window's OwnedWindows collection, so
            // it attaches to a child dialog already open.
            if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMain.Instance.SkatteBerakning;
            }
            else
            {
                this.Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
            }

            // Cancel is reset again here, in case the flag changed between construction and
            // initialization.
            Cancel = true;
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Removes the handlers that SetupEvents attached. It covers the same 23 boxes: Text1
            // to Text8 and Text11 to Text25. Text0 is not among them.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text6);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text7);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text8);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text11);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text12);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text13);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text14);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text15);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text16);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text17);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text18);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text19);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text20);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text21);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text22);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text23);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text24);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text25);

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);

            // Cancel is true after Avbryt and after any close not done through Ok.
            if (Cancel)
            {
                // Only Text25 is reverted. The other boxes keep their current text, and
                // TextBox_LostFocus may already have written those values to the form.
                Text25.Text = WinSkattForm.FormatInput(savedValue);
                // Writes every editable box, including the restored Text25, back to the form
                // before the totals are recalculated.
                ProcessDialog(typeOfBerakning);
                // With no live calculation object a new one is created with 102 instead of
                // summing, the same fallback used after every write in this class.
                if (Skatteberakning.Instance != null)
                {
                    Skatteberakning.Instance.SumCurrentBerakning(false);
                }
                else
                {
                    Skatteberakning.CreateBerakning(102);
                }
            }
        }

        /// <summary>
        /// Called once after construction and again after every write-back, to reload derived
        /// values. Each call runs SetupEvents again and overwrites enableControls and
        /// typeOfBerakning.
        /// </summary>
        public void Initialize(bool enableControls, int typeOfBerakning)
        {
            SetupEvents();

            this.enableControls = enableControls;
            this.typeOfBerakning = typeOfBerakning;

            // Field ids are the form number followed by a six-digit suffix, and both cases use the
            // same suffixes. For example, suffix 030024 gives 931030024 for type 1 and 933030024
            // for type 2.
            switch (typeOfBerakning)
            {
                case 1: // Huvudberäkning
                    // If the form is missing, the boxes keep whatever text they had.
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        // Text0 and Text25 are formatted without the extra true argument that
                        // every other box passes. Text0 is never written back by ProcessDialog, so
                        // it only shows the form value.
                        Text0.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030028, 1));
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030024, 1), true);
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030025, 1), true);
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030026, 1), true);
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030027, 1), true);
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030005, 1), true);
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030006, 1), true);
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030007, 1), true);
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030008, 1), true);
                        Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030011, 1), true);
                        Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030012, 1), true);
                        Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030013, 1), true);
                        Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030014, 1), true);
                        Text15.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030015, 1), true);
                        Text16.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030016, 1), true);
                        Text17.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030017, 1), true);
                        Text18.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030018, 1), true);
                        Text19.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030019, 1), true);
                        Text20.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030020, 1), true);
                        // From here on box numbers no longer match suffixes: Text22 to Text24 read
                        // suffixes 021 to 023.
                        Text22.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030021, 1), true);
                        Text23.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030022, 1), true);
                        Text24.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030023, 1), true);
                        // Text21 reads suffix 100 and is never written by ProcessDialog, so any
                        // edit to it is replaced on the next reload.
                        Text21.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030100, 1), true);
                        Text25.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030029, 1));
                    }

                    break;

                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        Text0.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030028, 1));
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030024, 1), true);
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030025, 1), true);
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030026, 1), true);
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030027, 1), true);
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030005, 1), true);
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030006, 1), true);
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030007, 1), true);
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030008, 1), true);
                        Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030011, 1), true);
                        Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030012, 1), true);
                        Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030013, 1), true);
                        Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030014, 1), true);
                        Text15.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030015, 1), true);
                        Text16.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030016, 1), true);
                        Text17.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030017, 1), true);
                        Text18.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030018, 1), true);
                        Text19.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030019, 1), true);
                        Text20.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030020, 1), true);
                        Text22.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030021, 1), true);
                        Text23.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030022, 1), true);
                        Text24.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030023, 1), true);
                        Text21.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030100, 1), true);
                        Text25.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030029, 1));
                    }

                    break;
            }

            // On the first call this captures the freshly loaded Text25 as the cancel value. For
            // example, if field 029 holds 5000, savedValue becomes 5000 and keeps that value
            // through later reloads.
            if (AddDefaultValues)
            {
                savedValue = FormatString.StringToDouble(Text25.Text);
                AddDefaultValues = false;
            }

            // Focus goes to Ok, so pressing Enter right after opening acts on the button and not
            // on a text box.
            Ok_Button.Focus();

            // Only Text25 is disabled by enableControls; nothing here changes the other boxes.
            Text25.IsEnabled = enableControls;
        }

        /// <summary>
        /// Parses each editable box with StringToDouble and stores the result in the matching field
        /// of form 931 or 933. Text0 and Text21 are skipped, so 22 fields are written. GetField is
        /// called with a second argument of 1, but SetField is called with the field id alone.
        /// </summary>
        public void ProcessDialog(int typeOfBerakning)
        {
            switch (typeOfBerakning)
            {
                case 1: // Huvudberäkning
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        // This mapping must mirror Initialize's. If a suffix is changed here but
                        // not there, values end up in the wrong fields after the next reload.
                        WinSkattMain.Instance.AnyForm.SetField(931030024, FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030025, FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030026, FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030027, FormatString.StringToDouble(Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030005, FormatString.StringToDouble(Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030006, FormatString.StringToDouble(Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030007, FormatString.StringToDouble(Text7.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030008, FormatString.StringToDouble(Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030011, FormatString.StringToDouble(Text11.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030012, FormatString.StringToDouble(Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030013, FormatString.StringToDouble(Text13.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030014, FormatString.StringToDouble(Text14.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030015, FormatString.StringToDouble(Text15.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030016, FormatString.StringToDouble(Text16.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030017, FormatString.StringToDouble(Text17.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030018, FormatString.StringToDouble(Text18.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030019, FormatString.StringToDouble(Text19.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030020, FormatString.StringToDouble(Text20.Text));
                        // Text22 writes suffix 021, matching how Initialize reads it.
                        WinSkattMain.Instance.AnyForm.SetField(931030021, FormatString.StringToDouble(Text22.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030022, FormatString.StringToDouble(Text23.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931030023, FormatString.StringToDouble(Text24.Text));
                        // Suffix 029 comes from Text25, the box that WindowClosed restores on
                        // cancel.
                        WinSkattMain.Instance.AnyForm.SetField(931030029, FormatString.StringToDouble(Text25.Text));
                    }

                    break;

                case 2: // Specialberäkning
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        // Same box-to-suffix mapping as case 1, with the 933 prefix.
                        WinSkattMain.Instance.AnyForm.SetField(933030024, FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030025, FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030026, FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030027, FormatString.StringToDouble(Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030005, FormatString.StringToDouble(Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030006, FormatString.StringToDouble(Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030007, FormatString.StringToDouble(Text7.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030008, FormatString.StringToDouble(Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030011, FormatString.StringToDouble(Text11.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030012, FormatString.StringToDouble(Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030013, FormatString.StringToDouble(Text13.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030014, FormatString.StringToDouble(Text14.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030015, FormatString.StringToDouble(Text15.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030016, FormatString.StringToDouble(Text16.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030017, FormatString.StringToDouble(Text17.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030018, FormatString.StringToDouble(Text18.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030019, FormatString.StringToDouble(Text19.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030020, FormatString.StringToDouble(Text20.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030021, FormatString.StringToDouble(Text22.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030022, FormatString.StringToDouble(Text23.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030023, FormatString.StringToDouble(Text24.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933030029, FormatString.StringToDouble(Text25.Text));
                    }

                    break;
            }
        }

        // Lokala routiner

        private void SetupEvents()
        {
            // Attaches the shared text box handlers to the 23 editable boxes. Because Initialize
            // runs this on every reload, it is called several times during one dialog session.
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text11);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text12);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text13);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text14);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text15);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text16);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text17);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text18);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text19);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text20);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text21);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text22);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text23);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text24);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text25);
        }

        /// <summary>
        /// Prints form 987 directly to paper without showing a print dialog, then removes the form.
        /// The print covers whatever values the form model holds at that moment, not unsaved text
        /// in this dialog.
        /// </summary>
        private void Utskrift_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when the event was raised by a Button.
            if (!(sender is Button))
            {
                return;
            }

            // Samma som "Skriv ut meddelande om beskattning" i WinSkatt förutom att vi skippar dialogrutan

            List<Form> TempFormList = new List<Form>();
            // Creates form 987 with multiple number 1. The print path works on this temporary
            // form, and it is deleted silently at the end.
            WinSkattMain.Instance.CreateForm(987, 1);

            Form form = WinSkattMain.Instance.FormModel.GetForm(987, 1);
            // Builds a template for the form's first page and preprocesses it before printing.
            WinSkattMain.Instance.CreateTemplateForm(form.GetFirstPageNo(), form.MultNo).PreProcessForm();
            TempFormList.Add(form);

            // The list holds only form 987, so the print contains just that form.
            WinSkattMain.Instance.Print(
                TempFormList,
                printToPaper: true,
                showDialog: false);

            // Ta bort blanketten igen
            WinSkattMain.Instance.DeleteForm(987, 1, silent: true);
        }

        /// <summary>
        /// Opens the tax reduction dialog as a modal child of this window. It uses the calculation
        /// type stored on Skatteberakning.Instance when one exists, otherwise the typeOfBerakning field of this dialog.
        /// </summary>
        private void Skattereduktion_Click(object sender, RoutedEventArgs e)
        {
            // The child dialog takes this window in its constructor.
            SkattereduktionNY specfranInkomstSkattereduktionNyDialog = new SkattereduktionNY(this);
            int berakningTyp = Skatteberakning.Instance != null ? (int)Skatteberakning.Instance.typeOfBerakning : this.typeOfBerakning;
            specfranInkomstSkattereduktionNyDialog.Initialize(this.enableControls, berakningTyp);

            specfranInkomstSkattereduktionNyDialog.ShowDialog();

            // SkattereduktionNY.Cancel is static and is read after ShowDialog returns. A cancelled
            // child leaves this dialog and the form untouched.
            if (SkattereduktionNY.Cancel)
            {
                return;
            }

            // Writes this dialog's boxes using berakningTyp, which can differ from
            // this.typeOfBerakning when a calculation instance exists.
            ProcessDialog(berakningTyp);
            if (Skatteberakning.Instance != null)
            {
                // The same recalculation pattern as WindowClosed and TextBox_LostFocus: sum the
                // existing calculation, or create one with 102.
                Skatteberakning.Instance.SumCurrentBerakning(false);
            }
            else
            {
                Skatteberakning.CreateBerakning(102);
            }

            // Reloads the boxes with the recalculated values. Initialize also stores berakningTyp
            // in this.typeOfBerakning, so later writes from this dialog use that type.
            Initialize(this.enableControls, berakningTyp);
        }

        // Generella routiner

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only text boxes get the custom navigation; other senders keep the default key
            // handling.
            if (!(sender is TextBox))
            {
                return;
            }

            switch (e.Key)
            {
                // Return moves focus forward among LayoutRoot's children. Marking the event
                // handled stops the text box from processing the key itself.
                case Key.Return:
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    
                    e.Handled = true;
                    return;
                
                // Up moves focus to the previous control using the limited navigation helper.
                case Key.Up:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    
                    e.Handled = true;
                    return;
                
                // Down calls the same limited helper with its default direction and moves forward.
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    return;
            }
        }

        /// <summary>
        /// Records the box's value on entry so TextBox_LostFocus can tell whether it changed.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
            {
                return;
            }

            // The value is parsed with StringToLong and stored in a double field, while
            // TextBox_LostFocus parses the text with StringToDouble.
            this.oldValue = FormatString.StringToLong(txtBox.Text);
        }

        /// <summary>
        /// Writes back, recalculates and reloads only when the value changed. This keeps derived
        /// boxes such as Text0, Text21 and Text25 in step with the form during editing.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null)
            {
                return;
            }

            // For example, if a box held 1000 on entry and now holds 1500, the values differ and
            // the write-back runs. If it still holds 1000, nothing happens.
            if (this.oldValue != FormatString.StringToDouble(txtBox.Text))
            {
                this.ProcessDialog(typeOfBerakning);

                if (Skatteberakning.Instance != null)
                {
                    Skatteberakning.Instance.SumCurrentBerakning(false);
                }
                else
                {
                    Skatteberakning.CreateBerakning(102);
                }

                // Reloading replaces every box's text with the form's current values, including
                // any reformatting. savedValue is kept because AddDefaultValues is already false.
                Initialize(this.enableControls, typeOfBerakning);
            }
        }

        /// <summary>
        /// Marks the close as a cancel, so WindowClosed restores Text25 and writes it back.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }

        /// <summary>
        /// Marks the close as accepted, so WindowClosed skips the restore and the recalculation.
        /// Values already written by TextBox_LostFocus stay in the form.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            Close();
        }
    }
}
