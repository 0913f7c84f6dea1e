/*
 * Dialog window that shows and edits one set of figures stored in form 931 or form 933, depending
 * on the number passed to Initialize. Each form field goes into a numbered text box or check box,
 * and each box is written back through AnyForm.SetField. Initialize loads the fields and, on its
 * first run, snapshots seven of them. When an edit changes a box's value, three steps follow:
 * ProcessDialog writes every box back, Skatteberakning.SumCurrentBerakning recalculates, and
 * Initialize runs again so recomputed values appear. The base-data and percentage sub-dialogs
 * follow the same write, recalculate and reload cycle. The static Cancel flag decides in
 * WindowClosed whether the snapshot is restored and written back, so Initialize must run before
 * the window closes.
 */
using CoreFormMode;
using CoreFormModel;
using CoreMain;
using CoreTableModel;
using CoreWarningManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WinSkattDialogs;

namespace SkatteberakningDialogs
{
    /// <summary>
    /// Interaction logic for SpecEgenavgifter.xaml
    /// </summary>
    public partial class SpecEgenavgifter : Window
    {
        /// <summary>
        /// Static, so all instances share it. The constructor and Avbryt set it to true and Ok sets
        /// it to false. WindowClosed reads it to decide whether to restore the snapshot. Closing
        /// the window any way other than Ok leaves it true, so that also counts as cancelling.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// Snapshot taken by the first Initialize: the text of Text17, Text18, Text21, Text22 and
        /// Text23, then Box1 and Box2 stored as "1" or "0". WindowClosed reads these seven entries
        /// by position, so the order Initialize adds them in must match the indexes used there.
        /// </summary>
        private List<String> added = new List<String>();
        /// <summary>
        /// True while no snapshot exists. Initialize fills added only when this is true and then
        /// clears it, so the reloads after each edit keep the values the dialog opened with.
        /// Grunddata_Click and AndraProcent_Click set it back to true so the next Initialize
        /// records a new snapshot.
        /// </summary>
        private bool AddDefaultValues = true;
        /// <summary>
        /// Value of the text box that last got keyboard focus, parsed with StringToDouble.
        /// TextBox_LostFocus compares against it to skip the write and recalculation when the value
        /// did not change.
        /// </summary>
        private double oldValue = 0;
        /// <summary>
        /// 1 selects form 931 and 2 selects form 933 in both Initialize and ProcessDialog; with any
        /// other number neither method touches the form. Grunddata_Click also uses the value 2 to
        /// choose GrunddataNextYear instead of Grunddata.
        /// </summary>
        private int typeBerakning;


        public SpecEgenavgifter()
        {
            InitializeComponent();
            // The window starts centred; UpdateCanvas later replaces Top once the real content
            // height is known.
            WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            // Resets the shared flag, so an Ok from an earlier instance does not carry over into
            // this one.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Makes this window owned by the newest window already owned by the Skatteberakning
        /// window. If no Skatteberakning window exists, the main window takes that role instead. If
        /// that window owns nothing yet, it becomes the owner itself. Owning the most recent owned
        /// window keeps this dialog above any dialog that is already open.
        /// </summary>
        private void WindowInitialized(object sender, System.EventArgs e)
        {
            // set ownership to proper forggrund window 
            if (WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning == null)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                {
                    Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
                }
                else
                {
                    // OwnedWindows is indexed from zero, so Count - 1 is the last window in the
                    // collection.
                    Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
                }
            }
            else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
                {
                    Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning;
                }
                else
                {
                    Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
                }
            }
            // Sizing waits for LayoutRoot's Loaded event, when ActualHeight has a value.
            // WindowClosed removes this handler again.
            LayoutRoot.Loaded += new RoutedEventHandler(GridInitialized);
        }

        private void WindowClosed(object sender, System.EventArgs e)
        {
            // clear the KeyDown event from previous dialog instants
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text10);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text11);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text12);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text13);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text14);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text15);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text16);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text17);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text18);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text19);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text20);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text21);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text22);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text23);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text24);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text25);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text26);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text27);

            // A new delegate for the same method compares equal to the one added in
            // WindowInitialized, so this removes that handler.
            LayoutRoot.Loaded -= new RoutedEventHandler(GridInitialized);

            // On cancel, the seven snapshot values are put back into their controls, the whole
            // dialog is written to the form again, and the calculation is re-summed. This undoes
            // what TextBox_LostFocus had already stored for those seven values. The other boxes
            // keep their current text, and ProcessDialog writes them as they stand. Indexing added
            // needs a prior Initialize; on an empty list it throws ArgumentOutOfRangeException.
            // When Cancel is false, this method writes nothing to the form.
            if (Cancel == true)
            {
                Text17.Text = added[0];
                Text18.Text = added[1];
                Text21.Text = added[2];
                Text22.Text = added[3];
                Text23.Text = added[4];
                Box1.IsChecked = added[5] == "1";
                Box2.IsChecked = added[6] == "1";
                ProcessDialog();
                if (SkatteberakningMain.Skatteberakning.Instance != null)
                {
                    SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning();
                }
            }
            // Clearing the snapshot and raising the flag lets the next Initialize on this instance
            // record a new snapshot.
            added.Clear();
            AddDefaultValues = true;
        }

        /// <summary>
        /// Registers the shared text box handlers, then fills the controls from the form chosen by
        /// typeOfBerakning. It also sets which optional rows are visible, applies the Text21 rule,
        /// and takes the snapshot once. It runs again after each changed edit and after each
        /// accepted sub-dialog, so it must tolerate repeated calls. Only the first call, or the
        /// first after a snapshot reset, adds to added.
        /// </summary>
        public void Initialize(int typeOfBerakning)
        {
            SetupEvents();
            typeBerakning = typeOfBerakning;
            switch (typeBerakning)
            {
                // Nothing is loaded when form 931 does not exist. The Text21 rule and the snapshot
                // after the switch still run on whatever the controls already hold.
                case 1: // mantal spec egenavgifter
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        // Text17 and Text18 are hidden along with their labels and the path
                        // element. They are still loaded, snapshotted, restored on cancel and
                        // written back like the visible boxes.
                        textBlock1.Visibility = Visibility.Hidden;
                        Text17.Visibility = Visibility.Hidden;
                        textBlock3.Visibility = Visibility.Hidden;
                        path.Visibility = Visibility.Hidden;
                        textBlock2.Visibility = Visibility.Hidden;
                        Text18.Visibility = Visibility.Hidden;
                        Box2.Content = "Jag räknar ut min nedsättning själv.";
                        // Box1 carries the automatic choice and Box2 the manual one. ProcessDialog
                        // uses these two boxes to decide which of fields 931005027 and 931005028
                        // is zeroed.
                        Box1.Content = "Jag vill att programmet automatiskt räknar ut min nedsättning (7,5 %, dock max 15 000 kr)";
                        Text20.Margin = new Thickness(0, 10, 0, 0);
                        // Vuxen shows only when field 931010121 equals 1 and AnyForm.IsPensionar()
                        // returns false.
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931010121, 1) == 1 && !WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsPensionar())
                        {
                            Vuxen.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            Vuxen.Visibility = Visibility.Hidden;
                        }
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931010115, 1) == 1)
                        {
                            Stödområde.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // When field 931010115 is not 1, fields 931005040 and 931005041 are
                            // set to zero in the form before being read into Text22 and Text23
                            // below. The hidden Stödområde row therefore shows zeros, and those
                            // zeros go into the snapshot.
                            Stödområde.Visibility = Visibility.Hidden;
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005040, 0, 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005041, 0, 1);
                        }
                        // This calls the local IsUngdom, which returns false, so these eight boxes
                        // are always loaded here. ProcessDialog instead asks AnyForm.IsUngdom()
                        // before writing the same boxes back.
                        if (!IsUngdom())
                        {
                            Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005029, 1));
                            Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005008, 1));
                            Text5.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005006, 1));
                            Text7.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005004, 1));
                            Text9.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005014, 1));
                            Text11.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005010, 1));
                            Text13.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005012, 1));
                            Text15.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005022, 1));
                        }
                        Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005003, 1));
                        Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005009, 1));
                        Text6.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005007, 1));
                        Text8.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005005, 1));
                        Text10.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005015, 1));
                        Text12.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005011, 1));
                        Text14.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005013, 1));
                        Text27.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005017, 1), true);
                        Box1.IsChecked = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005201, 1) == 1;
                        Box2.IsChecked = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005202, 1) == 1;
                        Text17.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005024, 1), true);
                        Text18.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005025, 1), true);
                        Text19.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005026, 1), true);
                        // Fields 931005027 and 931005050 pass through CTMath.PosValue before
                        // display. ProcessDialog writes Text20 and Text26 back as they stand, so
                        // after one round trip the stored field holds whatever PosValue returned.
                        Text20.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(CoreCommonTypes.CTMath.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005027, 1)), true);
                        Text21.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005028, 1));
                        Text22.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005040, 1), true);
                        Text23.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005041, 1), true);
                        Text24.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005018, 1), true);
                        Text25.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005042, 1), true);
                        Text16.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005023, 1));
                        Text26.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(CoreCommonTypes.CTMath.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(931005050, 1)), true);
                    }
                    break;
                // Same loading as case 1 with form 933 field numbers; a few lines are in a
                // different order, and this branch also sets nedsattningText. Any field added to
                // one branch needs the matching change in the other and in ProcessDialog.
                case 2: // egenavgifter
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        textBlock1.Visibility = Visibility.Hidden;
                        Text17.Visibility = Visibility.Hidden;
                        textBlock3.Visibility = Visibility.Hidden;
                        path.Visibility = Visibility.Hidden;
                        textBlock2.Visibility = Visibility.Hidden;
                        Text18.Visibility = Visibility.Hidden;
                        Box2.Content = "Jag räknar ut min nedsättning själv.";
                        Box1.Content = "Jag vill att programmet automatiskt räknar ut min nedsättning (7,5 %, dock max 15 000 kr)";
                        Text20.Margin = new Thickness(0, 10, 0, 0);
                        // Vuxen shows only when field 933010121 equals 1 and AnyForm.IsPensionar()
                        // returns false.
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010121, 1) == 1 && !WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsPensionar())
                        {
                            Vuxen.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            Vuxen.Visibility = Visibility.Hidden;
                        }
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933010115, 1) == 1)
                        {
                            Stödområde.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            // As in case 1, hiding Stödområde also zeroes fields 933005040 and
                            // 933005041 before Text22 and Text23 are read.
                            Stödområde.Visibility = Visibility.Hidden;
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005040, 0, 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005041, 0, 1);
                        }
                        if (!IsUngdom())
                        {
                            Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005029, 1));
                            Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005008, 1));
                            Text5.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005006, 1));
                            Text7.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005004, 1));
                            Text9.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005014, 1));
                            Text11.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005010, 1));
                            Text13.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005012, 1));
                            Text15.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005022, 1));
                        }
                        Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005003, 1));
                        Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005009, 1));
                        Text6.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005007, 1));
                        Text8.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005005, 1));
                        Text10.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005015, 1));
                        Text12.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005011, 1));
                        Text14.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005013, 1));
                        Text27.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005017, 1), true);
                        Text24.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005018, 1), true);
                        Box1.IsChecked = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005201, 1) == 1;
                        Box2.IsChecked = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005202, 1) == 1;
                        Text17.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005024, 1), true);
                        Text18.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005025, 1), true);
                        Text19.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005026, 1), true);
                        Text20.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(CoreCommonTypes.CTMath.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005027, 1)), true);
                        Text21.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005028, 1));
                        Text22.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005040, 1), true);
                        Text23.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005041, 1), true);
                        Text25.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005042, 1), true);
                        Text16.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005023, 1));
                        Text26.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(CoreCommonTypes.CTMath.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(933005050, 1)), true);
                        // Only the form 933 branch sets this heading; for form 931 it keeps the
                        // text it already has.
                        nedsattningText.Text = "Nedsättning egenavgifter för dem som inte är pensionärer";
                    }
                    break;
            }
            // Text21 only takes input while Box2 is checked. Otherwise it is emptied and disabled,
            // which is the same rule CheckBox_Click applies. Reading .Value needs Box2.IsChecked
            // to be non-null.
            if (Box2.IsChecked.Value == false)
            {
                Text21.Text = "";
                Text21.IsEnabled = false;
            }
            else
            {
                Text21.IsEnabled = true;
            }
            // This runs after Text21 may have been emptied, so when Box2 is unchecked the snapshot
            // stores an empty Text21.
            if (AddDefaultValues == true)
            {
                added.Add(Text17.Text);
                added.Add(Text18.Text);
                added.Add(Text21.Text);
                added.Add(Text22.Text);
                added.Add(Text23.Text);
                added.Add(Box1.IsChecked.Value ? "1" : "0");
                added.Add(Box2.IsChecked.Value ? "1" : "0");
                AddDefaultValues = false;
            }
            // Focus moves to the Ok button after every reload, including the reload that follows a
            // changed text box in TextBox_LostFocus.
            Ok_Button.Focus();
        }

        /// <summary>
        /// Writes every control back to the form chosen by typeBerakning. Text is parsed with
        /// StringToDouble, and each check box is stored as 1 or 0. WindowClosed calls it on cancel
        /// and TextBox_LostFocus calls it after a change. It does not recalculate, so both callers
        /// follow it with SumCurrentBerakning.
        /// </summary>
        public void ProcessDialog()
        {
            switch (typeBerakning)
            {
                case 1: // mantal spec egenavgifter
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        // Unlike Initialize, this asks AnyForm.IsUngdom(). When that returns true,
                        // the eight boxes inside are not written and their fields keep their
                        // stored values.
                        if (!WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsUngdom())
                        {
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005029, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005008, CoreCommonTypes.FormatString.StringToDouble(Text3.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005006, CoreCommonTypes.FormatString.StringToDouble(Text5.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005004, CoreCommonTypes.FormatString.StringToDouble(Text7.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005014, CoreCommonTypes.FormatString.StringToDouble(Text9.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005010, CoreCommonTypes.FormatString.StringToDouble(Text11.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005012, CoreCommonTypes.FormatString.StringToDouble(Text13.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005022, CoreCommonTypes.FormatString.StringToDouble(Text15.Text), 1);
                        }
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005003, CoreCommonTypes.FormatString.StringToDouble(Text2.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005009, CoreCommonTypes.FormatString.StringToDouble(Text4.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005007, CoreCommonTypes.FormatString.StringToDouble(Text6.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005005, CoreCommonTypes.FormatString.StringToDouble(Text8.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005015, CoreCommonTypes.FormatString.StringToDouble(Text10.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005011, CoreCommonTypes.FormatString.StringToDouble(Text12.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005013, CoreCommonTypes.FormatString.StringToDouble(Text14.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005201, Box1.IsChecked == true ? 1 : 0, 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005202, Box2.IsChecked == true ? 1 : 0, 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005024, CoreCommonTypes.FormatString.StringToDouble(Text17.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005025, CoreCommonTypes.FormatString.StringToDouble(Text18.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005026, CoreCommonTypes.FormatString.StringToDouble(Text19.Text), 1);
                        // Box1 and Box2 decide which of fields 931005027 and 931005028 carries a
                        // value. With Box2 checked, 931005027 is zeroed; with Box1 checked,
                        // 931005028 is zeroed. When the boxes are opposite, as CheckBox_Click
                        // keeps them, one field is zero and the other comes from its text box.
                        if (Box2.IsChecked.Value == true)
                        {
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005027, 0, 1);
                        }
                        else
                        {
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005027, CoreCommonTypes.FormatString.StringToDouble(Text20.Text), 1);
                        }
                        if (Box1.IsChecked.Value == true)
                        {
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005028, 0, 1);
                        }
                        else
                        {
                            // The manual amount from Text21 is passed through CTMath.MinValue
                            // together with 15000 before it is stored.
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005028, CoreCommonTypes.CTMath.MinValue(15000, CoreCommonTypes.FormatString.StringToDouble(Text21.Text)), 1);
                        }
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005023, CoreCommonTypes.FormatString.StringToDouble(Text16.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005040, CoreCommonTypes.FormatString.StringToDouble(Text22.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005041, CoreCommonTypes.FormatString.StringToDouble(Text23.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005018, CoreCommonTypes.FormatString.StringToDouble(Text24.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005042, CoreCommonTypes.FormatString.StringToDouble(Text25.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005050, CoreCommonTypes.FormatString.StringToDouble(Text26.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931005017, CoreCommonTypes.FormatString.StringToDouble(Text27.Text), 1);
                    }
                    break;
                case 2: // egenavgifter
                    // Same write as case 1 with form 933 numbers. Some writes come in a different
                    // order, but each box goes to the same field Initialize read it from.
                    if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        if (!WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsUngdom())
                        {
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005029, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005008, CoreCommonTypes.FormatString.StringToDouble(Text3.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005006, CoreCommonTypes.FormatString.StringToDouble(Text5.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005004, CoreCommonTypes.FormatString.StringToDouble(Text7.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005014, CoreCommonTypes.FormatString.StringToDouble(Text9.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005010, CoreCommonTypes.FormatString.StringToDouble(Text11.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005012, CoreCommonTypes.FormatString.StringToDouble(Text13.Text), 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005022, CoreCommonTypes.FormatString.StringToDouble(Text15.Text), 1);
                        }
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005003, CoreCommonTypes.FormatString.StringToDouble(Text2.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005009, CoreCommonTypes.FormatString.StringToDouble(Text4.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005007, CoreCommonTypes.FormatString.StringToDouble(Text6.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005005, CoreCommonTypes.FormatString.StringToDouble(Text8.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005015, CoreCommonTypes.FormatString.StringToDouble(Text10.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005011, CoreCommonTypes.FormatString.StringToDouble(Text12.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005013, CoreCommonTypes.FormatString.StringToDouble(Text14.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005017, CoreCommonTypes.FormatString.StringToDouble(Text27.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005018, CoreCommonTypes.FormatString.StringToDouble(Text24.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005201, Box1.IsChecked == true ? 1 : 0, 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005202, Box2.IsChecked == true ? 1 : 0, 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005024, CoreCommonTypes.FormatString.StringToDouble(Text17.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005025, CoreCommonTypes.FormatString.StringToDouble(Text18.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005026, CoreCommonTypes.FormatString.StringToDouble(Text19.Text), 1);
                        // Same rule as case 1: Box2 zeroes field 933005027 and Box1 zeroes field
                        // 933005028.
                        if (Box2.IsChecked.Value == true)
                        {
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005027, 0, 1);
                        }
                        else
                        {
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005027, CoreCommonTypes.FormatString.StringToDouble(Text20.Text), 1);
                        }
                        if (Box1.IsChecked.Value == true)
                        {
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005028, 0, 1);
                        }
                        else
                        {
                            // As in case 1, Text21 passes through CTMath.MinValue with 15000
                            // before it is stored.
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005028, CoreCommonTypes.CTMath.MinValue(15000, CoreCommonTypes.FormatString.StringToDouble(Text21.Text)), 1);
                        }
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005040, CoreCommonTypes.FormatString.StringToDouble(Text22.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005041, CoreCommonTypes.FormatString.StringToDouble(Text23.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005042, CoreCommonTypes.FormatString.StringToDouble(Text25.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005023, CoreCommonTypes.FormatString.StringToDouble(Text16.Text), 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(933005050, CoreCommonTypes.FormatString.StringToDouble(Text26.Text), 1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Hands all 27 text boxes to AnyForm.SetupDialogTextboxEvents. WindowClosed undoes this
        /// for the same 27 boxes with ClearDialogTextboxEvents, so a new box must be added to both
        /// lists.
        /// </summary>
        private void SetupEvents()
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text9);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text10);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text11);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text12);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text13);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text14);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text15);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text16);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text17);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text18);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text19);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text20);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text21);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text22);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text23);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text24);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text25);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text26);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text27);
        }

        /// <summary>
        /// Sizes the window to its content and places it vertically. The first UpdateLayout makes
        /// positions and ActualHeight current. The window height becomes Stacker's vertical offset
        /// inside Window, plus LayoutRoot's height, plus 38. Top starts at 8. When the primary
        /// screen is taller than the window, Top becomes (screen height - (Height + Width / 2)) /
        /// 2. For example, a 1080 screen with height 700 and width 600 gives (1080 - 1000) / 2 =
        /// 40.
        /// </summary>
        private void UpdateCanvas()
        {
            this.UpdateLayout();

            System.Windows.Point tPt = Stacker.TransformToAncestor(Window).Transform(new System.Windows.Point(0, 0));

            this.Window.Height = tPt.Y + LayoutRoot.ActualHeight + 38;
            // The screen height comes from the WinForms Screen class, not from WPF's system
            // parameters.
            double screenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            double centredHeight = (this.Height) + (this.Width / 2);
            Top = 8;
            if (screenHeight > this.Height)
            {
                Top = (screenHeight - centredHeight) / 2;
            }
            // A second layout pass applies the new height and position.
            this.UpdateLayout();
        }

        /// <summary>
        /// Returns false for any argument, so the check in Initialize always loads its eight boxes.
        /// </summary>
        public bool IsUngdom(string pNo = "")
        {
            return false;
        }

        /// <summary>
        /// Return moves focus to the next control among LayoutRoot's children. Up and Down move to
        /// the previous or next control through FocusNextCtrl_Limited. Setting Handled stops these
        /// keys reaching the text box itself. Other keys pass through, and senders that are not
        /// text boxes are ignored.
        /// </summary>
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!(sender is TextBox)) return;

            switch (e.Key)
            {
                case System.Windows.Input.Key.Return: // return
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Up: // up
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, System.Windows.Input.FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case System.Windows.Input.Key.Down: // down
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Pushes a changed value through the whole calculation. ProcessDialog writes every box,
        /// SumCurrentBerakning re-sums, and Initialize reloads every box so recomputed fields show.
        /// AddDefaultValues is already false by then, so the reload keeps the opening snapshot that
        /// a cancel restores.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox box = sender as TextBox;

            if (box == null) return;

            // oldValue comes from StringToDouble while the current text goes through StringToLong.
            // For example, 1200 on entry and "1200" on leaving compare equal, so the write and
            // recalculation are skipped.
            if (oldValue == CoreCommonTypes.FormatString.StringToLong(box.Text))
            {
                return;
            }

            // Without a Skatteberakning instance nothing is written here, and the edited value
            // stays only in the box.
            if (SkatteberakningMain.Skatteberakning.Instance != null)
            {
                ProcessDialog();
                SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning();
                // update with added values
                Initialize(typeBerakning);
            }
        }

        /// <summary>
        /// Records the box's value on entry, for the comparison in TextBox_LostFocus.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            TextBox box = sender as TextBox;

            if (box == null) return;

            oldValue = CoreCommonTypes.FormatString.StringToDouble(box.Text);
        }

        /// <summary>
        /// Keeps Box1 and Box2 opposite: clicking either one sets the other to the negation of its
        /// new state. It then applies the Text21 rule from Initialize and empties Text20 when Box1
        /// is unchecked. The form fields are not written here; that waits for the next
        /// ProcessDialog.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox tmp = sender as CheckBox;

            if (tmp == null) return;

            if (tmp == Box1)
            {
                Box2.IsChecked = !tmp.IsChecked;
            }
            else
            {
                Box1.IsChecked = !tmp.IsChecked;
            }
            if (!Box2.IsChecked.Value)
            {
                Text21.Text = "";
                Text21.IsEnabled = false;
            }
            else
            {
                Text21.IsEnabled = true;
            }
            if (!Box1.IsChecked.Value)
            {
                Text20.Text = "";
            }
            // When the active form is on page 102005, it is refreshed with PreProcessForm followed
            // by UpdateCtrls; Ok runs the same pair.
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo == 102005)
            {
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PreProcessForm();
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.UpdateCtrls();
            }
        }

        /// <summary>
        /// For type 2 the GrunddataNextYear dialog is used instead. Otherwise a modal Grunddata
        /// dialog is given this window and the current type. After ShowDialog returns, its static
        /// Cancel flag decides whether anything changes.
        /// </summary>
        private void Grunddata_Click(object sender, RoutedEventArgs e)
        {
            if (typeBerakning == 2)
            {
                OpenNewGrunddataDialog();
                return;
            }

            Grunddata dialog = new Grunddata(this);
            dialog.Initialize(typeBerakning);
            dialog.ShowDialog();
            if (Grunddata.Cancel == false)
            {
                // Dropping the snapshot lets the Initialize below record the values after this
                // change. A later cancel of this window then restores those values rather than the
                // ones it opened with.
                added.Clear();
                AddDefaultValues = true;
                dialog.ProcessDialog();
                if (SkatteberakningMain.Skatteberakning.Instance != null)
                {
                    SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning();
                }
                // update with added values
                Initialize(typeBerakning);

                // for this the height is not calculated correctly -
                this.UpdateCanvas();
            }
            dialog = null;
        }

        /// <summary>
        /// Same steps as the Grunddata path, but the snapshot is kept. Cancelling this window later
        /// therefore restores the seven values recorded before this sub-dialog ran.
        /// </summary>
        private void OpenNewGrunddataDialog()
        {
            GrunddataNextYear dialog = new GrunddataNextYear(this);
            dialog.Initialize(typeBerakning);
            dialog.ShowDialog();
            if (GrunddataNextYear.Cancel == false)
            {
                dialog.ProcessDialog();
                if (SkatteberakningMain.Skatteberakning.Instance != null)
                {
                    SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning();
                }
                // update with added values
                Initialize(typeBerakning);

                // for this the height is not calculated correctly -
                this.UpdateCanvas();
            }
            dialog = null;
        }

        /// <summary>
        /// Like Grunddata_Click, this resets the snapshot before reloading and passes typeBerakning
        /// to the sub-dialog's ProcessDialog. It does not call UpdateCanvas afterwards.
        /// </summary>
        private void AndraProcent_Click(object sender, RoutedEventArgs e)
        {
            AndraProcent dialog = new AndraProcent(this);
            dialog.Initialize(typeBerakning);
            dialog.ShowDialog();
            if (AndraProcent.Cancel == false)
            {
                added.Clear();
                AddDefaultValues = true;
                dialog.ProcessDialog(typeBerakning);
                if (SkatteberakningMain.Skatteberakning.Instance != null)
                {
                    SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning();
                }
                // update with added values
                Initialize(typeBerakning);
            }
            dialog = null;
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Makes WindowClosed restore the snapshot and write it back.
            Cancel = true;
            this.Close();
        }

        /// <summary>
        /// Refreshes page 102005 of the active form when it is showing, then closes with Cancel
        /// false. WindowClosed then writes nothing, leaving in the form whatever earlier edits
        /// already stored.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo == 102005)
            {
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PreProcessForm();
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.UpdateCtrls();
            }
            Cancel = false;
            this.Close();
        }

        /// <summary>
        /// Handler for LayoutRoot's Loaded event, attached in WindowInitialized and removed in
        /// WindowClosed.
        /// </summary>
        private void GridInitialized(System.Object sender, System.EventArgs e)
        {
            // need to be done here due to missing autoinitialized Height argument
            this.UpdateCanvas();
        }

    }
}
