/*
 * A dialog that edits eleven amounts and two check boxes of one of two forms in the shared form
 * model, chosen by the number passed to Initialize, and shows a twelfth amount, Text7, computed
 * from constants. Initialize copies the form fields into the boxes and, on its first run only,
 * keeps a snapshot of them. ProcessDialog writes the boxes back to the form. Each time a box is
 * left with a changed value, the dialog writes back, recalculates the Skatteberakning (or creates
 * one) and reloads itself through Initialize. Only Ok keeps the edits: any other close leaves the
 * static Cancel true, so WindowClosed restores the snapshot, writes it back and recalculates
 * again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CoreCommonTypes;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreMainForm;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using WinSkattMainClass;

namespace SkatteberakningDialogs
{
    /// <summary>
    /// Interaction logic for BegrforFastighetsavgifdt.xaml
    /// </summary>
    public partial class BegrforFastighetsavgifdt : Window
    {
        /// <summary>
        /// Static and shared by every instance. The constructor sets it to true and only Ok sets it
        /// to false, so every other way of closing counts as cancel in WindowClosed.
        /// </summary>
        public static Boolean Cancel = true;
        /// <summary>
        /// Value of the text box when it got keyboard focus. TextBox_LostFocus compares the value
        /// on leaving with it to decide whether to write back and recalculate.
        /// </summary>
        private double oldValue;
        /// <summary>
        /// Snapshot of the box texts in the order Text1–Text6, then Text8–Text12, with the computed
        /// Text7 left out, so index 6 holds Text8. WindowClosed reads it by these indexes, so the
        /// Add order in Initialize and the reads there must stay in step.
        /// </summary>
        private List<string> added = new List<string>();
        /// <summary>
        /// Check box states from the same snapshot; nullable because IsChecked is bool?.
        /// </summary>
        private Boolean? OldBox1Value;
        private Boolean? OldBox2Value;
        /// <summary>
        /// True until the first Initialize takes the snapshot. WindowClosed resets it together with
        /// clearing added.
        /// </summary>
        private Boolean AddDefaultValues = true;
        /// <summary>
        /// The selector passed to Initialize (1 or 2). ProcessDialog and the reload in
        /// TextBox_LostFocus use it to reach the same form again.
        /// </summary>
        private int berakning;

        public BegrforFastighetsavgifdt(Window tmpWindow)
        {
            InitializeComponent();

            if (tmpWindow != null)
            {
                // Puts the top-left corner at the parent's centre, less half of 416 and 567. 416 /
                // 2 is integer division (208), 567 / 2.0 gives 283.5. Example: parent Top 100 and
                // ActualHeight 600 give Top = 100 + 300 - 208 = 192.
                this.Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - (416 / 2);
                this.Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - (567 / 2.0);
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Resets the static flag, which an earlier instance's Ok may have left false.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Chooses the owner so the dialog sits above the last window in the chain. Without a
            // Skatteberakning window, the owner is MainWindow or the last entry in its
            // OwnedWindows. Otherwise it is the Skatteberakning window or the last entry in its
            // OwnedWindows.
            if (WinSkattMain.Instance.SkatteBerakning == null)
            {
                /* If no skatteberakning -> Owner = MainWindow */
                if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                {
                    this.Owner = WinSkattMain.Instance.MainWindow;
                }
                /* If skatteberakning -> Owner = "last" ownedwindow to MainWindow */
                else
                {
                    this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
                }
            }
            else
            {
                /* If no ownewindows to skatteberakning -> Owner = skatteberakning */
                if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
                {
                    this.Owner = WinSkattMain.Instance.SkatteBerakning;
                }
                /* If ownewindows to skatteberakning -> Owner = "last" ownedwindow to skatteberakning */
                else
                {
                    this.Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
                }
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Detaches the text box handlers that SetupEvents attached.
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

            // Cancel path. It puts the snapshot back into the boxes, and ProcessDialog writes it
            // to the form, undoing edits that TextBox_LostFocus already wrote. The recalculation
            // then runs as it does after a change. This needs Initialize to have run, so that
            // added holds eleven entries.
            if (Cancel)
            {
                Text1.Text = added[0];
                Text2.Text = added[1];
                Text3.Text = added[2];
                Text4.Text = added[3];
                Text5.Text = added[4];
                Text6.Text = added[5];
                Text8.Text = added[6];
                Text9.Text = added[7];
                Text10.Text = added[8];
                Text11.Text = added[9];
                Text12.Text = added[10];
                Box1.IsChecked = OldBox1Value;
                Box2.IsChecked = OldBox2Value;
                ProcessDialog();
                if (SkatteberakningMain.Skatteberakning.Instance != null)
                {
                    SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);
                }
                else
                {
                    SkatteberakningMain.Skatteberakning.CreateBerakning(102);
                }
            }

            // With the list emptied and the flag reset, a later Initialize takes a fresh snapshot
            // instead of keeping this one.
            added.Clear();
            AddDefaultValues = true;
            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Loads the boxes from form 931 (type 1) or 933 (type 2) when that form exists, and fills
        /// Text7. On the first call it also snapshots the values for cancel. Called once from
        /// outside and again from TextBox_LostFocus after every change.
        /// </summary>
        public void Initialize(int typeOfBerakning)
        {
            // Runs on every call, so the reloads from TextBox_LostFocus also call SetupEvents.
            SetupEvents();
            berakning = typeOfBerakning;
            // Any other type loads nothing, and the boxes keep their current text. The snapshot
            // and Text7 are still set.
            switch(typeOfBerakning)
            {
                case 1:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931))
                    {
                        // Field ids begin with the form number. Text1 comes from …020003,
                        // Text2–Text6 and Text8–Text12 from …035001–…035010 in that order, and the
                        // boxes from …035011 and …035012. A box is checked only when its field
                        // equals exactly 1.
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020003));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035001));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035002));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035003));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035004));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035005));
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035006));
                        Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035007));
                        Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035008));
                        Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035009));
                        Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035010));
                        Box1.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931035011) == 1);
                        Box2.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931035012) == 1);
                    }
                    break;
                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020003));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035001));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035002));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035003));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035004));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035005));
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035006));
                        Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035007));
                        Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035008));
                        Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035009));
                        Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035010));
                        Box1.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(933035011) == 1);
                        Box2.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(933035012) == 1);
                    }
                    break;
            }

            // Built only from constants, so Text7 shows the same value on every call. Whatever is
            // typed there is overwritten on the next reload, and ProcessDialog never writes Text7
            // back.
            double beraknBegransning = CTMath.RoundUp((CTMath.RoundDown(CTMath.RoundDecimalsDown(4, 1.28125) * 6000))/0.0075);
            Text7.Text = WinSkattForm.FormatInput(beraknBegransning);

            // Only the first call takes the snapshot. Reloads after a change leave it alone, so
            // cancel returns to the values from when the dialog opened.
            if (AddDefaultValues)
            {
                added.Add(Text1.Text);
                added.Add(Text2.Text);
                added.Add(Text3.Text);
                added.Add(Text4.Text);
                added.Add(Text5.Text);
                added.Add(Text6.Text);
                added.Add(Text8.Text);
                added.Add(Text9.Text);
                added.Add(Text10.Text);
                added.Add(Text11.Text);
                added.Add(Text12.Text);
                OldBox1Value = Box1.IsChecked;
                OldBox2Value = Box2.IsChecked;
                AddDefaultValues = false;
                // Only the opening call puts focus on the first box; the reruns from
                // TextBox_LostFocus leave it in the box the user moved to.
                Text1.Focus();
            }

            // Print is disabled when no Skatteberakning instance exists at the time of this call.
            // Nothing here enables it again.
            if (SkatteberakningMain.Skatteberakning.Instance == null)
                Print.IsEnabled = false;
        }

        /// <summary>
        /// The reverse of the load in Initialize, with the same field mapping. Text is parsed with
        /// StringToDouble, and a check box that is unchecked or null writes 0.
        /// </summary>
        public void ProcessDialog()
        {
            // An unknown selector, or a missing form, writes nothing.
            switch (berakning)
            {
                case 1:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(931020003, FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931035001, FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931035002, FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931035003, FormatString.StringToDouble(Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931035004, FormatString.StringToDouble(Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931035005, FormatString.StringToDouble(Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931035006, FormatString.StringToDouble(Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931035007, FormatString.StringToDouble(Text9.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931035008, FormatString.StringToDouble(Text10.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931035009, FormatString.StringToDouble(Text11.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931035010, FormatString.StringToDouble(Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931035011, Box1.IsChecked == true ? 1 : 0);
                        WinSkattMain.Instance.AnyForm.SetField(931035012, Box2.IsChecked == true ? 1 : 0);
                    }
                    break;
                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(933020003, FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933035001, FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933035002, FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933035003, FormatString.StringToDouble(Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933035004, FormatString.StringToDouble(Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933035005, FormatString.StringToDouble(Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933035006, FormatString.StringToDouble(Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933035007, FormatString.StringToDouble(Text9.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933035008, FormatString.StringToDouble(Text10.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933035009, FormatString.StringToDouble(Text11.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933035010, FormatString.StringToDouble(Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933035011, Box1.IsChecked == true ? 1 : 0);
                        WinSkattMain.Instance.AnyForm.SetField(933035012, Box2.IsChecked == true ? 1 : 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Attaches the shared dialog text box handlers to all twelve boxes, Text7 included.
        /// </summary>
        private void SetupEvents()
        {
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
        }

        /// <summary>
        /// Enter and Down move focus forward, and Up moves it back. Marking the key handled keeps
        /// the text box from processing it further. Other keys pass through unchanged.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
                return;
            switch (e.Key)
            {
                case Key.Return:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Detects an edit by comparing the value on leaving with the one recorded on focus. On a
        /// change, it writes the dialog to the form, recalculates the current Skatteberakning or
        /// creates one, and reloads the boxes through Initialize. Because AddDefaultValues is
        /// already false by then, the reload keeps the snapshot and does not move focus.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tmpCtrl = sender as TextBox;

            if (tmpCtrl == null)
                return;

            // When the values match, nothing is written or recalculated.
            if (oldValue != FormatString.StringToLong(tmpCtrl.Text))
            {
                ProcessDialog();
                if (SkatteberakningMain.Skatteberakning.Instance != null)
                {
                    SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);
                }
                else
                {
                    SkatteberakningMain.Skatteberakning.CreateBerakning(102);
                }
                Initialize(berakning);
            }
        }

        /// <summary>
        /// Records the starting value for the comparison in TextBox_LostFocus.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox tmpCtrl = sender as TextBox;

            if (tmpCtrl == null)
                return;

            oldValue = FormatString.StringToDouble(tmpCtrl.Text);
        }

        /// <summary>
        /// Prints form 988, which is created only for this print and removed afterwards.
        /// </summary>
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button))
                return;
            
            List<Form> printForms = new List<Form>();
            
            // Creates instance 1 of form 988 and preprocesses it through its template before
            // printing. The DeleteForm call at the end removes it again from the form model.
            WinSkattMain.Instance.CreateForm(988, 1);
            Form form = WinSkattMain.Instance.FormModel.GetForm(988, 1);
            WinSkattMain.Instance.CreateTemplateForm(form.GetFirstPageNo(), form.MultNo).PreProcessForm();
            printForms.Add(form);
            
            WinSkattMain.Instance.Print(printForms, true, true, false);
            
            WinSkattMain.Instance.DeleteForm(988, 1, false, false);
        }

        /// <summary>
        /// Closes as cancel, so WindowClosed restores the opening values.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            this.Close();
        }

        /// <summary>
        /// Clearing Cancel before Close makes WindowClosed skip the restore, so the values already
        /// written to the form stay.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            this.Close();
        }
    }
}
