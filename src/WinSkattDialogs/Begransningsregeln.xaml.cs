/*
 * Shows a modal dialog with one amount textbox and three checkboxes that edit four fields of the
 * active form, writing each change to the form as soon as it happens. Open builds the window, and
 * Initialize wires the textbox events and runs PreProcessDialog, which loads the fields into the
 * controls and takes a one-time snapshot into added. Checkbox clicks, a changed textbox losing
 * focus, and OK all call PostProcessDialog to write the controls back to the form. On close, if
 * the static Cancel flag is still true, the snapshot is put back into the controls and posted
 * again, which undoes the live edits.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using static WinSkattDialogs.GeneralDialogFunctions;
using SkatteberakningDialogs;
using SkatteberakningMain;
using WinSkattMainClass;

// Dialog for Begransningsregeln
namespace WinSkattDialogs
{
    public partial class Begransningsregeln 
    {
        /// <summary>
        /// Static, so it is shared by every instance and readable by callers after ShowDialog
        /// returns. The constructor resets it to true and only Ok sets it to false, so closing by
        /// any other path counts as a cancel.
        /// </summary>
        public static bool Cancel = true; //Used for deciding if the dialog is canceled or not!
        /// <summary>
        /// Snapshot of the opening state in a fixed order: the text, then Box1, Box2 and Box3 as
        /// "1" or "0". WindowClosed reads it back by those indexes.
        /// </summary>
        private List<string> added = new List<string>();
        /// <summary>
        /// Makes PreProcessDialog record the snapshot only on its first run. WindowClosed sets it
        /// back to true.
        /// </summary>
        private bool AddDefaultValues = true;
        /// <summary>
        /// Textbox value read when the box gained keyboard focus. TextBox_LostFocus uses it to skip
        /// posting a value that has not changed.
        /// </summary>
        private double oldValue;

        #region "Constructor"
        public Begransningsregeln()
        {
            // Required to initialize variables
            InitializeComponent();
            // Install zoom sensing and executing
            DialogZoomManager.Instance.Initialize(this);

            // Reset here because the flag is static, and an earlier dialog may have left it false.
            Cancel = true;
        }
        #endregion


        #region "Window initialize/close"
        /// <summary>
        /// Window Loaded
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Add this dialog to initialize manager, need for closing this dialog from another dialog
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }
        /// <summary>
        /// Sets the owner to main window
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            // The dialog is owned by the main window's most recently owned window when there is
            // one, so it stacks above a dialog that is already open. Otherwise the main window
            // itself owns it.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }
        /// <summary>
        /// Window is closed
        /// </summary>
        private void WindowClosed(object sender, EventArgs e)
        {
            // Detaches the textbox handlers installed by SetupEvents before the restore below
            // changes Text1.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            //Check if Cancel is true, if yes restore all values as before the dialog was opened!
            if (Cancel)
            {
                // Open calls Initialize before ShowDialog, so indexes 0 to 3 are filled whenever
                // the window closes after Open.
                Text1.Text = added[0];
                Box1.IsChecked = (added[1] == "1");
                Box2.IsChecked = (added[2] == "1");
                Box3.IsChecked = (added[3] == "1");
                // Writes the restored values back to the form, undoing edits already posted by
                // clicks or focus loss.
                PostProcessDialog();
            }

            // Clearing the snapshot and re-arming the flag lets a later PreProcessDialog on this
            // instance take a fresh snapshot.
            added.Clear(); //Deallocate the previous saved values!
            AddDefaultValues = true;

            //Uninstall zoom sensing and executing
            DialogZoomManager.Instance.Deinitialize(this);
        }
        /// <summary>
        /// Open dialog
        /// </summary>
        public static void Open()
        {
            Begransningsregeln d = new Begransningsregeln();
            d.Initialize();
            d.ShowDialog();
        }
        /// <summary>
        /// Initialize dialog
        /// </summary>
        private void Initialize()
        {
            SetupEvents();
            PreProcessDialog();
        }
        #endregion


        #region "Requests - pre/post-process"
        /// <summary>
        /// Setup events
        /// </summary>
        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
        }
        /// <summary>
        /// Pre-process dialog
        /// </summary>
        private void PreProcessDialog()
        {
            // A field value of exactly "X" checks the box. Any other value, including an empty
            // one, leaves it unchecked.
            if (WinSkattMain.Instance.ActiveForm.GetXField(102000035L, 1) == "X")
            {
                Box1.IsChecked = true;
            }
            else
            {
                Box1.IsChecked = false;
            }
            if (WinSkattMain.Instance.ActiveForm.GetXField(102000930L, 1) == "X")
            {
                Box2.IsChecked = true;
            }
            else
            {
                Box2.IsChecked = false;
            }
            if (WinSkattMain.Instance.ActiveForm.GetXField(102000931L, 1) == "X")
            {
                Box3.IsChecked = true;
            }
            else
            {
                Box3.IsChecked = false;
            }
            // The amount field is shown through FormatInput. PostProcessDialog parses it back with
            // StringToDouble.
            Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000092L));

            //Save old values only first time when the dialog opned!
            if (AddDefaultValues)
            {
                // The snapshot is taken after the controls are filled, so it holds the values as
                // displayed, including the formatted text.
                added.Add(Text1.Text);
                added.Add(Box1.IsChecked == true ? "1" : "0");
                added.Add(Box2.IsChecked == true ? "1" : "0");
                added.Add(Box3.IsChecked == true ? "1" : "0");
                AddDefaultValues = false;
            }
        }
        /// <summary>
        /// Post-process dialog
        /// </summary>
        private void PostProcessDialog()
        {
            #region "Request Trigger"
            // A checked box writes "X" and an unchecked one writes null, mirroring how
            // PreProcessDialog reads them.
            if (Box1.IsChecked.Value)
            {
                WinSkattMain.Instance.ActiveForm.SetField(102000035L, "X");
            }
            else
            {
                WinSkattMain.Instance.ActiveForm.SetField(102000035L, null);
            }
            if (Box2.IsChecked.Value)
            {
                WinSkattMain.Instance.ActiveForm.SetField(102000930L, "X");
            }
            else
            {
                WinSkattMain.Instance.ActiveForm.SetField(102000930L, null);
            }
            if (Box3.IsChecked.Value)
            {
                WinSkattMain.Instance.ActiveForm.SetField(102000931L, "X");
            }
            else
            {
                WinSkattMain.Instance.ActiveForm.SetField(102000931L, null);
            }
            // All four fields are written on every call, whichever control triggered it.
            WinSkattMain.Instance.ActiveForm.SetField(102000092L, FormatString.StringToDouble(Text1.Text));
            #endregion
        }
        #endregion


        #region "Events - For new textbox handling"
        /// <summary>
        /// TextBox - Keydown
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null) return;

            // Return moves to the next control, and Up and Down use the limited navigation
            // backward and forward. Marking the key handled stops the textbox from processing it
            // as well.
            switch (e.Key)
            {
                case Key.Return:
                    {
                        //Focus next textbox
                        GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                        e.Handled = true;
                    } break;
                case Key.Up:
                    {
                        //Focus previous textbox
                        GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                       
                        e.Handled = true;
                    } break;
                case Key.Down:
                    {
                        //Focus next textbox                       
                        GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                     
                        e.Handled = true;
                    } break;
            }
        }
        /// <summary>
        /// TextBox - LostFocus
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Returns early when the text, read as a long, equals oldValue from
            // TextBox_GotKeyboardFocus. For example, entering the box on 1500 and leaving it on
            // 1500 writes nothing.
            if (tb == null || FormatString.StringToLong(tb.Text) == oldValue) return;

            PostProcessDialog();
        }
        /// <summary>
        /// TextBox - GotKeyboardFocus
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null) return;

            double value = FormatString.StringToDouble(tb.Text);
            oldValue = value;
        }
        #endregion

        #region "Events - CheckBox"
        /// <summary>
        /// CheckBox - Click
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null) return;

            // Each click posts to the form at once, and Avbryt relies on the snapshot to undo it.
            PostProcessDialog();            
        }
        #endregion


        #region "Events - Buttons"
        /// <summary>
        /// Click button - About
        /// </summary>
        private void About_Click(object sender, RoutedEventArgs e)
        {
            InfoAboutBegrasningsregeln.Open();
        }
        /// <summary>
        /// Click button - Specificera
        /// </summary>
        private void Spec_Click(object sender, RoutedEventArgs e)
        {
            // Calculation 102 is built before the specification dialog opens. It is rebuilt
            // afterwards only if that dialog's static Cancel flag reports it was not cancelled.
            Skatteberakning.CreateBerakning(102);
            BegrforFastighetsavgifdt d = new BegrforFastighetsavgifdt(null);
            d.Initialize(1);
            d.ShowDialog();
            if (BegrforFastighetsavgifdt.Cancel == false)
            {
                Skatteberakning.CreateBerakning(102);
            }
        }
        /// <summary>
        /// Click button - OK
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            // Posts once more before clearing Cancel, so the form holds the final control values.
            // With Cancel false, WindowClosed keeps them.
            PostProcessDialog();
            Cancel = false;
            Close();
        }
        /// <summary>
        /// Click button - Avbryt
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Close raises WindowClosed, which finds Cancel true and restores the snapshot.
            Cancel = true;
            Close();
        }
        #endregion
    }
}
