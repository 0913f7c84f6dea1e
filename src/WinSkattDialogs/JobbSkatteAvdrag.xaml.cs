/*
 * Modal WPF dialog that fills ten text boxes from fields of WinSkattMain.Instance.AnyForm, shows a
 * total in Text10, and on OK writes the editable boxes back. Open creates the window, and
 * Initialize hooks the text box events before PreProcessDialog loads the values. ManuellBerakning
 * and TypeOfBerakning pick the source: ordinary form fields with derived sums, or one of two
 * manual field sets. Focus handling stores the entered value in oldValue so ProcessDialog
 * recomputes Text10 only after a real change. The static Cancel flag tells the caller, after Open
 * returns, whether OK was pressed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    public partial class JobbSkatteAvdrag
    {
        /// <summary>
        /// Set from disableControls in PreProcessDialog (true when controls are not disabled);
        /// PostProcessDialog writes the 102-series fields when it is true and the manual field sets
        /// only when it is false.
        /// </summary>
        private bool UpdateINK1 = true;
        /// <summary>
        /// Value of the focused text box as a long, captured on keyboard focus and compared in
        /// ProcessDialog to skip recomputing when nothing changed.
        /// </summary>
        private long oldValue;

        /// <summary>
        /// Mode flags fixed at Open and read by both PreProcessDialog and PostProcessDialog;
        /// TypeOfBerakning defaults to -1, which matches neither manual branch.
        /// </summary>
        private bool ManuellBerakning;
        private int TypeOfBerakning;

        public JobbSkatteAvdrag()
        {
            InitializeComponent();

            // Paired with Deinitialize in WindowClosed.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, System.EventArgs e)
        {
            // Parents the dialog to the newest window owned by the main window, or to the main
            // window itself when it owns none, so the dialog stacks above any dialog already open.
            Owner = WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0
                ? WinSkattMain.Instance.MainWindow
                : WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];

            // Reset on every new window so that closing by any route other than Ok counts as
            // cancelled until Ok sets it to false.
            Cancel = true;
        }

        private void WindowClosed(object sender, System.EventArgs e)
        {
            // Mirrors SetupEvents, undoing the hookup for each of the ten boxes.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text10);

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Static, so it outlives the instance and holds the result of the most recent dialog;
        /// callers read it after Open returns.
        /// </summary>
        public static bool Cancel = true;

        public static void Open(bool disableControls = false, bool IsManuellBeraking = false, int typeOfberakning = -1)
        {
            var instance = new JobbSkatteAvdrag();
            instance.Initialize(disableControls, IsManuellBeraking, typeOfberakning);
            // ShowDialog blocks until the window closes, so Open returns only after Ok or Avbryt
            // has run.
            instance.ShowDialog();
        }

        private void Initialize(bool disableControls, bool IsManuellBeraking, int typeOfberakning)
        {
            SetupEvents();
            // Events are hooked before values are loaded, so the boxes are already wired when
            // PreProcessDialog fills them and moves focus.
            PreProcessDialog(disableControls, IsManuellBeraking, typeOfberakning);
        }

        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text10);
        }

        private void PreProcessDialog(bool disableControls, bool IsManuellBeraking, int typeOfberakning)
        {
            UpdateINK1 = !disableControls;
            ManuellBerakning = IsManuellBeraking;
            TypeOfBerakning = typeOfberakning;

            // Automatic mode: values come from the form's ordinary fields and several boxes are
            // derived sums.
            if (!ManuellBerakning)
            {
                double Maxval = 11000;
                if (TypeOfBerakning == 2)
                {
                    Maxval = 11000;
                }
                double summa1 = 0;
                // Worked example: with field 102000014 at 15000, the first term is built from
                // 15000 − 11000 = 4000, and with field 102000018 at 3000 the last term is built
                // from 3000 − 5000 = −2000; each is passed to CTMath.MaxValue together with 0
                // before fields 102000016 and 102000017 are added.
                summa1 = summa1
                    + CTMath.MaxValue(0,
                                      WinSkattMain.Instance.AnyForm.GetField(102000014, 1) - Maxval) //regel26-M14000 ini avläst
                    + WinSkattMain.Instance.AnyForm.GetField(102000016, 1) //regel27-M15000 ini ej ifylld
                    + WinSkattMain.Instance.AnyForm.GetField(102000017, 1) //regel28-M16000 ini ej ifylld
                    + CTMath.MaxValue(0, WinSkattMain.Instance.AnyForm.GetField(102000018, 1) - 5000); //regel29-M17000 ini avläst    

                // When the form reports a link for 102/535, Text1, Text2 and Text4 become
                // read-only and unfocusable; Text6 is left as it is.
                if (WinSkattMain.Instance.AnyForm.IsLinked(102, 535))
                {
                    Text1.IsEnabled = false;
                    Text2.IsEnabled = false;
                    Text4.IsEnabled = false;

                    Text1.Focusable = false;
                    Text2.Focusable = false;
                    Text4.Focusable = false;
                }
                else
                {
                    Text1.IsEnabled = true;
                    Text2.IsEnabled = true;
                    Text4.IsEnabled = true;

                    Text1.Focusable = true;
                    Text2.Focusable = true;
                    Text4.Focusable = true;           
                }

                // Text1 is the only box with show-zero handling; PostProcessDialog writes the flag
                // back.
                Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(102000928, 1));
                    //regel30-M35022
                if (WinSkattMain.Instance.AnyForm.IsShowZero(102000928, 1))
                {
                    // Overrides whatever FormatInput produced, so a stored value flagged by
                    // IsShowZero displays as 0.
                    Text1.Text = "0";
                }
                

                Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(102000929, 1));
                    //regel31-M35027 
                Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetOneOfTwoValues(102000024,
                                                                                                      102000025,
                                                                                                      1)); //regel32-M35029
                Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(102000947, 1));
                    //regel33-M355035
                Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetOneOfTwoValues(102000027,
                                                                                                      102000028,
                                                                                                      1)); //regel34-M35037                     
                Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(102000946, 1));
                    //regel35-M35040
                Text7.Text = WinSkattForm.FormatInput(summa1); //Regel36
                Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(102000033, 1)
                                                      + WinSkattMain.Instance.AnyForm.GetField(102005080, 1)); //Regel37

                // Text9 adds two fields, subtracts two totals summed over all multiples of forms
                // 187 and 196, and passes the result through CTMath.PosValue.
                Text9.Text =
                    WinSkattForm.FormatInput(CTMath.PosValue(
                                                 WinSkattMain.Instance.AnyForm.GetField(102005028, 1) //regel 40
                                                 + WinSkattMain.Instance.AnyForm.GetField(102005029, 1) //regel 41
                                                 - WinSkattMain.Instance.AnyForm.SumSpecialFieldsOnAllMultiples(102, 187,
                                                                                                                187000023,
                                                                                                                187005072,
                                                                                                                "", 0) //regel 42
                                                 - WinSkattMain.Instance.AnyForm.SumSpecialFieldsOnAllMultiples(102, 196,
                                                                                                                196000011,
                                                                                                                196000048,
                                                                                                                "", 0))); //regel 43
            }
            else if (TypeOfBerakning == 1)
            {
                    // Manual type 1 loads only Text1, Text2, Text4 and Text6 from the 900-series
                    // fields; the other boxes are not assigned here, so Text10 below uses whatever
                    // they already hold.
                    Text1.Text =
                        WinSkattForm.FormatInput(
                            WinSkattMain.Instance.AnyForm.GetField(900010124, 1)); //regel20-M64700
                    Text2.Text =
                        WinSkattForm.FormatInput(
                            WinSkattMain.Instance.AnyForm.GetField(900010125, 1)); //regel21-M64701
                    Text4.Text =
                        WinSkattForm.FormatInput(
                            WinSkattMain.Instance.AnyForm.GetField(900010126, 1)); //regel27-M64715
                    Text6.Text =
                        WinSkattForm.FormatInput(
                            WinSkattMain.Instance.AnyForm.GetField(900010127, 1)); //regel 29
            }
            else if (TypeOfBerakning == 2)
            {
                // Manual type 2 uses the same box layout as type 1, but reads from the 910-series
                // fields.
                Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(910010124, 1)); //regel20-M64700
                Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(910010125, 1)); //regel21-M64701
                Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(910010126, 1)); //regel27-M64715
                Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(910010127, 1)); //regel 29
            }

            // Recomputed from the box texts rather than the field values, so all three sources
            // share one formula. Example: Text1 1000, Text2 500, Text3 2000, Text4 500, Text5 and
            // Text6 0, Text7 200, Text8 300, Text9 0 gives 1000 + 500 + 1500 + 0 − 200 − 300 + 0 =
            // 2500 before CTMath.PosValue.
            Text10.Text = WinSkattForm.FormatInput(CTMath.PosValue(
                FormatString.StringToDouble(Text1.Text)                      //regel24
                + FormatString.StringToDouble(Text2.Text)                    //regel26
                + CTMath.PosValue(FormatString.StringToDouble(Text3.Text) - FormatString.StringToDouble(Text4.Text))    //regel28
                + CTMath.PosValue(FormatString.StringToDouble(Text5.Text) - FormatString.StringToDouble(Text6.Text))    //regel30
                - FormatString.StringToDouble(Text7.Text)                    //regel36-M14001
                - FormatString.StringToDouble(Text8.Text)                    //regel37-M15080+M16012
                + FormatString.StringToDouble(Text9.Text)));                //regel38            

            Text1.Focus();

            // With controls disabled, the four editable boxes stay usable only in manual mode; in
            // automatic mode nothing is editable and focus moves to the OK button instead of
            // Text1.
            if (disableControls)
            {
                Text1.IsEnabled = ManuellBerakning;
                Text2.IsEnabled = ManuellBerakning;
                Text4.IsEnabled = ManuellBerakning;
                Text6.IsEnabled = ManuellBerakning;

                Text1.Focusable = ManuellBerakning;
                Text2.Focusable = ManuellBerakning;
                Text4.Focusable = ManuellBerakning;
                Text6.Focusable = ManuellBerakning;


                if (!ManuellBerakning)
                {
                    Ok_Button.Focus();
                }
            }
        }

        private void ProcessDialog(object sender, RoutedEventArgs e)
        {
            // Runs only for text boxes whose value, converted to a long, differs from oldValue; a
            // new text that converts to the same long causes no recalculation.
            var ctrl = sender as TextBox;
            if (ctrl == null ||
                oldValue == ctrl.Text.StringToLong())
            {
                return;
            }

            var name = ctrl.Name;
            switch (name)
            {
                // Only the boxes that can be edited trigger a recalculation; the other boxes are
                // set only by PreProcessDialog.
                case "Text1":
                case "Text2":
                case "Text4":
                case "Text6":
                    // Same total as in PreProcessDialog, rebuilt from the current text of all nine
                    // boxes.
                    Text10.Text = WinSkattForm.FormatInput(CTMath.PosValue(
                            FormatString.StringToDouble(Text1.Text)                         //regel27                            
                            + FormatString.StringToDouble(Text2.Text)                       //regel30
                            + CTMath.PosValue(FormatString.StringToDouble(Text3.Text) - FormatString.StringToDouble(Text4.Text))    //regel32  
                            + CTMath.PosValue(FormatString.StringToDouble(Text5.Text) - FormatString.StringToDouble(Text6.Text))    //regel34
                            - FormatString.StringToDouble(Text7.Text)                        //regel36
                            - FormatString.StringToDouble(Text8.Text)                        //regel37
                            + FormatString.StringToDouble(Text9.Text)));                    //regel38       
                    break;
            }
        }

        private void PostProcessDialog()
        {
            // When controls were not disabled, the 102-series fields are written whatever the
            // mode, and the manual branch below is not reached.
            if (UpdateINK1)
            {
                WinSkattMain.Instance.AnyForm.SetField(102000928, Text1.Text.StringToDouble(), 1);
                // Exact text comparison: only a box holding exactly "0" sets the show-zero flag,
                // which PreProcessDialog reads on the next open; anything else clears it.
                if(Text1.Text == "0")
                {
                    WinSkattMain.Instance.AnyForm.SetShowZero(1, true, new long[] { 102000928 });
                }
                else
                {
                    WinSkattMain.Instance.AnyForm.SetShowZero(1, false, new long[] { 102000928 });
                }
                WinSkattMain.Instance.AnyForm.SetField(102000929, Text2.Text.StringToDouble(), 1);
                WinSkattMain.Instance.AnyForm.SetField(102000947, Text4.Text.StringToDouble(), 1);
                WinSkattMain.Instance.AnyForm.SetField(102000946, Text6.Text.StringToDouble(), 1);
            }
            else if ( ManuellBerakning ) 
            {
                // The manual sets also save the computed total from Text10 into their own result
                // field, which the automatic branch does not do.
                if (TypeOfBerakning == 1)
                {
                    WinSkattMain.Instance.AnyForm.SetField(900010124, Text1.Text.StringToDouble(), 1);
                    WinSkattMain.Instance.AnyForm.SetField(900010125, Text2.Text.StringToDouble(), 1);
                    WinSkattMain.Instance.AnyForm.SetField(900010126, Text4.Text.StringToDouble(), 1);
                    WinSkattMain.Instance.AnyForm.SetField(900010127, Text6.Text.StringToDouble(), 1);
                    WinSkattMain.Instance.AnyForm.SetField(931020048, Text10.Text.StringToDouble(), 1);
                }
                else if (TypeOfBerakning == 2)
                {
                    WinSkattMain.Instance.AnyForm.SetField(933020048, Text10.Text.StringToDouble(), 1);
                    WinSkattMain.Instance.AnyForm.SetField(910010124, Text1.Text.StringToDouble(), 1);
                    WinSkattMain.Instance.AnyForm.SetField(910010125, Text2.Text.StringToDouble(), 1);
                    WinSkattMain.Instance.AnyForm.SetField(910010126, Text4.Text.StringToDouble(), 1);
                    WinSkattMain.Instance.AnyForm.SetField(910010127, Text6.Text.StringToDouble(), 1);
                }
            }
        }
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Key handling applies only to text boxes; other senders pass the key on unchanged.
            if (!(sender is TextBox))
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Enter:
                    // Enter moves to the next control instead of being processed by the text box;
                    // Handled stops the key from travelling further.
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    // Up and Down use the limited navigation helper, with Up passing Previous as
                    // the direction.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var ctrl = sender as TextBox;
            if (ctrl == null)
            {
                return;
            }

            // Stored as a long so that ProcessDialog compares using the same conversion.
            oldValue = ctrl.Text.StringToLong();
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // Values are written back before Cancel is cleared and the window closes, so the
            // caller sees both once Open returns.
            PostProcessDialog();

            Cancel = false;

            Close();
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Closes without calling PostProcessDialog, so no field is written.
            Cancel = true;

            Close();
        }
    }
}
