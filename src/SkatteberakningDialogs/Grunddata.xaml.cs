/*
 * Edits a set of per-person base data in form 931, instance 1, of the shared AnyForm store through
 * a modal WPF window with two text boxes, two check boxes and several radio buttons. A caller
 * constructs the window with a parent, calls Initialize with a calculation type, shows it modally,
 * reads the static Cancel flag and, when it is false, calls ProcessDialog to write the controls
 * back to the same field ids. Only calculation type 1 reads or writes form data. Two buttons open
 * the Karensdagar and SjoInkomst sub-dialogs, which save their own data and then recalculate.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SkatteberakningMain;
using WinSkattMainClass;
using CoreCommonTypes;
using CommonWinSkattFunctions;

namespace SkatteberakningDialogs
{
    /// <summary>
    /// Interaction logic for Grunddata.xaml
    /// </summary>
    public partial class Grunddata : Window
    {
        /// <summary>
        /// Static, so it is shared by every instance. The constructor and Avbryt set it to true and
        /// only Ok sets it to false, so callers must read it after ShowDialog returns to decide
        /// whether to call ProcessDialog.
        /// </summary>
        public static bool Cancel = true;

        /// <summary>
        /// Calculation type stored by Initialize. Both Initialize and ProcessDialog switch on it,
        /// and it is also forwarded to the sub-dialogs.
        /// </summary>
        private int berakning;

        public Grunddata(Window tmpWindow)
        {
            InitializeComponent();

            // Centres the window over its parent for a window of about 495 by 316 units by
            // subtracting half of each size from the parent's midpoint; a parent with Top 100 and
            // ActualHeight 600 gives a Top of 100 + 300 - 158 = 242.
            this.Top = tmpWindow.Top + ((tmpWindow.ActualHeight / 2) - 158);
            this.Left = tmpWindow.Left + ((tmpWindow.ActualWidth / 2) - 247.5);

            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            // Resets the shared flag so that a result left by an earlier instance is not read as
            // this one's.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, System.EventArgs e)
        {
            // With no calculation window, the owner is the main window or the last window it owns.
            // Otherwise the same rule is applied to the calculation window, so the dialog sits
            // above the last window in that chain.
            if (WinSkattMain.Instance.SkatteBerakning == null)
            {
                if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                    this.Owner = WinSkattMain.Instance.MainWindow;
                else
                    this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
            else
            {
                if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
                    this.Owner = WinSkattMain.Instance.SkatteBerakning;
                else
                    this.Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
            }               
        }

        private void WindowClosed(object sender, System.EventArgs e)
        {
            // Removes the text box handlers that SetupEvents attached in Initialize, and the zoom
            // Deinitialize pairs with the Initialize call in the constructor.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);

            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this); 
        }

        #region Specific personal data

        /// <summary>
        /// Sets year-specific label texts, then loads stored values only when the type is 1 and
        /// form 931 instance 1 exists. In every other case the controls keep their XAML defaults.
        /// </summary>
        public void Initialize(int typeOfBerakning)
        {
            SetupEvents();

            Title = "Kommun/grunddata för inkomstår 2017"; 
            Box1.Content = "Inflyttad under januari 2017";
            Radio11.Content = "Hel ålderspension under hela 2017\n" + "(förtida uttag m.m.)";
            Radio12.Content = "Hel aktivitetsersättning/sjukersättning\n" + "under hela eller del av 2017";
            Radio13.Content = "Avlidit under 2017";

            berakning = typeOfBerakning;
            switch (berakning)
            {
                case 1:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1) == true)
                    {
                        // Stored numbers are formatted for display here, and ProcessDialog parses
                        // them back with StringToDouble.
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010014, 1));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931015038, 1));

                        // A control is checked only when its field equals exactly 1, so 0 or any
                        // other stored value leaves it unchecked.
                        Radio0.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010128, 1) == 1);
                        Radio7.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010114, 1) == 1);
                        Radio8.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010115, 1) == 1);
                        Radio9.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010117, 1) == 1);

                        Radio11.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010118, 1) == 1);
                        Radio12.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010119, 1) == 1);
                        Radio13.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010120, 1) == 1);
                        Radio10.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010121, 1) == 1);

                        Radio1.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010122, 1) == 1);
                        Radio2.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010123, 1) == 1);
                        Radio3.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010124, 1) == 1);
                        Radio4.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010125, 1) == 1);

                        Radio5.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010126, 1) == 1);
                        Radio6.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931010127, 1) == 1);

                        Box1.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931015203, 1) == 1);
                        Box2.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931015202, 1) == 1);
                    }
                    break;
            }

            // Runs for every type, so the button's enabled state follows Radio6 even when nothing
            // was loaded. This keeps the same rule that Radio_Clicked applies later.
            SpecKarensdagar.IsEnabled = (bool)Radio6.IsChecked;

            Text1.Focus();
        }

        /// <summary>
        /// Mirrors Initialize with the same field ids and instance, storing 1 for a checked control
        /// and 0 otherwise. Nothing is written unless the type is 1 and the form exists.
        /// </summary>
        public void ProcessDialog()
        {
            switch (berakning)
            {
                case 1:

                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1) == true)
                    {
                        WinSkattMain.Instance.AnyForm.SetField(931010014, FormatString.StringToDouble(Text1.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931015038, FormatString.StringToDouble(Text2.Text), 1);

                        WinSkattMain.Instance.AnyForm.SetField(931010128, ((bool)Radio0.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931010114, ((bool)Radio7.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931010115, ((bool)Radio8.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931010117, ((bool)Radio9.IsChecked == true) ? 1 : 0, 1);

                        WinSkattMain.Instance.AnyForm.SetField(931010118, ((bool)Radio11.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931010119, ((bool)Radio12.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931010120, ((bool)Radio13.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931010121, ((bool)Radio10.IsChecked == true) ? 1 : 0, 1);

                        WinSkattMain.Instance.AnyForm.SetField(931010122, ((bool)Radio1.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931010123, ((bool)Radio2.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931010124, ((bool)Radio3.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931010125, ((bool)Radio4.IsChecked == true) ? 1 : 0, 1);

                        WinSkattMain.Instance.AnyForm.SetField(931010126, ((bool)Radio5.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931010127, ((bool)Radio6.IsChecked == true) ? 1 : 0, 1);

                        WinSkattMain.Instance.AnyForm.SetField(931015203, ((bool)Box1.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931015202, ((bool)Box2.IsChecked == true) ? 1 : 0, 1);

                        // Radio13 also drives BasInfo.DodsAr. When it is checked, the year from
                        // the labels is stored. When it is unchecked, the value is cleared to 0
                        // only if it holds that same year, so a different year set elsewhere is
                        // kept.
                        if ((bool)Radio13.IsChecked == true)
                            WinSkattMain.Instance.BasInfo.DodsAr = double.Parse("2017");
                        else
                        {
                            if (WinSkattMain.Instance.BasInfo.DodsAr == double.Parse("2017"))
                                WinSkattMain.Instance.BasInfo.DodsAr = 0;
                        }
                    }

                    break;
            }
        }

        private void SetupEvents()
        {
            // Attaches the shared text box behaviour, which WindowClosed must detach again.
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
        }

        #endregion

        #region Common

        /// <summary>
        /// Clicking any of Radio0 to Radio5 sets the button's enabled state to the inverse of that
        /// radio's checked state, and Radio6 sets it to its own state. Other senders leave the
        /// button unchanged.
        /// </summary>
        private void Radio_Clicked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;

            if (rb == null)
                return;

            switch (rb.Name)
            {
                case "Radio0":
                case "Radio1":
                case "Radio2":
                case "Radio3":
                case "Radio4":
                case "Radio5":
                    SpecKarensdagar.IsEnabled = !(bool)rb.IsChecked;
                    break;

                case "Radio6":
                    SpecKarensdagar.IsEnabled = (bool)rb.IsChecked;
                    break;
            }
        }

        // To handler for when pressing key enter
        // the field jumps to the next field
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only text boxes are handled. Marking the key as handled stops the text box from
            // acting on it itself, and keys other than Enter, Up and Down pass through untouched.
            if (!(sender is TextBox))
                return;

            switch (e.Key)
            {
                case Key.Enter:
                    // Enter moves focus to the next control among the children of LayoutRoot.
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    // Up and Down use the limited navigation helper; Up passes Previous, and Down
                    // uses the helper's default direction.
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
        /// Opens the Karensdagar dialog modally with this window as its parent and the same
        /// calculation type. On OK it saves that dialog's data, then re-sums the current
        /// calculation, or calls CreateBerakning(102) when no calculation instance exists.
        /// </summary>
        private void Karensdagar_Click(object sender, RoutedEventArgs e)
        {
            Karensdagar karensdagar = new Karensdagar(this);

            karensdagar.Initialize(berakning);
            karensdagar.ShowDialog();
            // Reads Karensdagar's own static Cancel flag, not this window's.
            if (SkatteberakningDialogs.Karensdagar.Cancel == false)
            {

                karensdagar.ProcessDialog(berakning);

                SkatteberakningMain.Skatteberakning currentCalculation = SkatteberakningMain.Skatteberakning.Instance;

                if (currentCalculation != null)
                    currentCalculation.SumCurrentBerakning(false);
                else
                {
                    SkatteberakningMain.Skatteberakning.CreateBerakning(102);
                }
            }

            karensdagar = null;
        }

        /// <summary>
        /// Same pattern as Karensdagar_Click, except that SjoInkomst.ProcessDialog takes no
        /// calculation type.
        /// </summary>
        private void Sjoinkomst_Click(object sender, RoutedEventArgs e)
        {
            SjoInkomst sjoInkomst = new SjoInkomst(this);

            sjoInkomst.Initialize(berakning);
            sjoInkomst.ShowDialog();
            if (SjoInkomst.Cancel == false)
            {
                sjoInkomst.ProcessDialog();

                SkatteberakningMain.Skatteberakning currentCalculation = SkatteberakningMain.Skatteberakning.Instance;

                if (currentCalculation != null)
                    currentCalculation.SumCurrentBerakning(false);
                else
                {
                    SkatteberakningMain.Skatteberakning.CreateBerakning(102);
                }
            }

            sjoInkomst = null;
        }

        /// <summary>
        /// Both buttons close the window, so WindowClosed and its cleanup run after either choice.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            this.Close();
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            this.Close();
        }

        #endregion
    }
}
