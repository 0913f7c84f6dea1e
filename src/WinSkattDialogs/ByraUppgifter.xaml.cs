using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CoreCommonTypes;

namespace WinSkattDialogs
{
    /// <summary>
    /// Summary description for Byra Window.
    /// </summary>
    public partial class ByraUppgifter : Window
    {
        /// <summary>
        /// Stays true unless OK was pressed; OK is also the only path that writes the firm's
        /// details to the registry.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// Contructor.
        /// </summary>
        public ByraUppgifter()
        {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Set as canceled by default, overridden in Ok
            Cancel = true;
        }

        /// <summary>
        /// OnLoaded.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Avoid focus problems resulting from Windows metro theme focus handling.
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }


        /// <summary>
        /// Set the owner of the dialog.
        /// </summary>
        private void WindowInitialized(object sender, System.EventArgs e)
        {
            // Only set the main window as parent if the dialog has no active parent
            if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            else
                // find the highest open modal form from winskatt and set as parent.
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        // Perform necessary cleanups when closing window
        private void WindowClosed(object sender, System.EventArgs e)
        {
            // clear up TextBox control events
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }


        /// <summary>
        /// Call this one to show the dialog.
        /// </summary>
        public static void Open()
        {
            ByraUppgifter dlg = new ByraUppgifter();
            dlg.Initialize();
            dlg.ShowDialog();
        }

        /// <summary>
        /// Perform the necessary preprocessing of dialog.
        /// </summary>
        private void Initialize()
        {
            SetupEvents();
            PreProcessDialog();
        }

        /// <summary>
        /// Setup events that should be attached to the active form
        /// </summary>
        private void SetupEvents()
        {
            // TextBox Events
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
            
        }

        /// <summary>
        /// Each value sits in its own subkey under the firm key; a missing value reads as an empty
        /// string so the text boxes never get null.
        /// </summary>
        private string GetRegValue(CoreUtilities.ModifyRegistry reg, string subkey, string key)
        {

            // SubKey is shared state on the registry helper, so it is set again before every read
            // and write.
            reg.SubKey = subkey;
            if (reg.Read(key) == null) return "";
            return reg.Read(key);

        }

        private void SetRegValue(CoreUtilities.ModifyRegistry reg, string subkey, string key, string value)
        {
            reg.SubKey = subkey;
            reg.Write(key, value);

        }
        /// <summary>
        /// Perform pre-processing of dialog.
        /// </summary>
        private void PreProcessDialog()
        {
            // Values are stored per Windows user under HKEY_CURRENT_USER.
            CoreUtilities.ModifyRegistry reg = new CoreUtilities.ModifyRegistry();
            reg.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;

            Text1.Text = GetRegValue(reg, @"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\organisationsnummer", "organisationsnummer");
            Text2.Text = GetRegValue(reg, @"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\namn", "namn");
            Text3.Text = GetRegValue(reg, @"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\adress", "adress");
            Text4.Text = GetRegValue(reg, @"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\postnummer", "postnr");
            Text5.Text = GetRegValue(reg, @"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\postort", "ort");
            Text6.Text = GetRegValue(reg, @"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\telefon", "telefon");
            Text7.Text = GetRegValue(reg,@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\kontaktperson", "kontaktperson");
            
        }

        /// <summary>
        /// Postprocess the dialog with data and settings contained in the form.
        /// </summary>
        private void PostProcessDialog()
        {
            CoreUtilities.ModifyRegistry reg = new CoreUtilities.ModifyRegistry();
            reg.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;

            // The key and value names here must match those read in PreProcessDialog, or the saved
            // details will not be shown next time.
            SetRegValue(reg,@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\organisationsnummer", "organisationsnummer", Text1.Text);
            SetRegValue(reg,@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\namn", "namn", Text2.Text);
            SetRegValue(reg,@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\adress", "adress", Text3.Text);
            SetRegValue(reg,@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\postnummer", "postnr", Text4.Text);
            SetRegValue(reg,@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\postort", "ort", Text5.Text);
            SetRegValue(reg,@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\telefon", "telefon", Text6.Text);
            SetRegValue(reg, @"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\kontaktperson", "kontaktperson", Text7.Text);
        }

        /// <summary>
        /// Event handler for Return and Up/Down keydown.
        /// </summary>
        /// <param name="sender">The text box</param>
        /// <param name="e">The key event arguments</param>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
                return;
            switch (e.Key)
            {
                case Key.Return:
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Post numret lost focus. Call get postadress och skriv in ort i ortrutan.
        /// </summary>
        private void Text4_LostFocus(object sender, RoutedEventArgs e)
        {
            // Wired to both LostKeyboardFocus and LostFocus, so this can run twice per focus
            // change; the spaces removed before lookup and the length-5 check keep a second run
            // from inserting another space.
            TextBox tb = sender as TextBox;
            string root = WinSkattMainClass.WinSkattMain.Instance.ApplicationPath;
            // The town is looked up from a postal code file shipped with the application.
            root += @"\Resources\Other\postnr.pg1";
            if (tb.Text.Length > 0)
                Text5.Text = Date.GetPostAdress(tb.Text.Replace(" ", ""), root);
            // Om den inte är noll och tab:a mig så ska formateringen bli korrekt.
            if (tb.Text.Length == 5)
                tb.Text = tb.Text.Insert(3, " ");
        }

        /// <summary>
        /// OK.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            PostProcessDialog();
            Cancel = false;
            Close();
        }

        /// <summary>
        /// Cancel.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }
    }
}
