/*
 * Shows a modal WPF window for editing one client row and returns the edited values through public
 * static fields instead of a return value. Open builds the window, fills the controls from the
 * DataRow by column position, keeps the client table in a static field and then blocks in
 * ShowDialog. Callers read Cancel and the static fields after Open returns. When the org number
 * field loses focus, its text is checked against four WinSkattMain checks and against the other
 * org numbers in the table. Ok copies the control values into the static fields before the window
 * closes.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using WinSkattMainClass;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;
using CoreUtilities;
using System.IO;
using WinSkatt;

namespace WinSkattDialogs
{
    /// <summary>
    /// Summary description for ByraAnsokanKlient Window.
    /// </summary>
    public partial class ByraAnsokanKlient : Window
    {
        /// <summary>
        /// Shared by all instances and holding the table from the most recent Open call;
        /// TbOrg_LostFocus reads it for the duplicate check, and a null table skips that check.
        /// </summary>
        private static DataTable CurrentTable;
        /// <summary>
        /// The constructor resets this to true and only Ok sets it false, so closing with the
        /// window's close button also counts as a cancel.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// These output fields are written only by PostProcessDialog on Ok; after a cancel they
        /// still hold the values from an earlier accepted dialog, so read them only when Cancel is
        /// false.
        /// </summary>
        public static string Kundnr = "";
        public static string Org = "";
        public static string Namn = "";
        public static string Handlaggare = "";
        public static string AnstandDatum = "";
        public static string Status = "";
        public static bool Sokanstand = false;
        public static string TypAnstand = "";
        public static string FilNamn = "";
        public static string ClientApiKey = "";

        /// <summary>
        /// Contructor.
        /// </summary>
        public ByraAnsokanKlient()
        {
            InitializeComponent();
            // Paired with Deinitialize in WindowClosed; each window registered here must be
            // removed there.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Set as canceled by default, overridden in Ok
            Cancel = true;
        }

        // Get some initial org no.
        string initialOrgNo = "";

        /// <summary>
        /// OnLoaded.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Avoid focus problems resulting from Windows metro theme focus handling.
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Set the owner of the dialog.
        /// </summary>
        private void WindowInitialized(object sender, System.EventArgs e)
        {
            // Only set the main window as parent if the dialog has no active parent
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                Owner = WinSkattMain.Instance.MainWindow;
            else
                // find the highest open modal form from winskatt and set as parent.
                Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        // Perform necessary cleanups when closing window
        private void WindowClosed(object sender, System.EventArgs e)
        {
            // clear up TextBox control events
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(tbKundnr);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(tbOrg);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(tbNamn);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(tbHandlaggare);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(tbAnstandDatum);
            // This list must match SetupEvents box for box; tbFilnamn is in neither list.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(tbApiKey);

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Call this one to show the dialog.
        /// </summary>
        /// <param name="dr">The client row to edit, or null for a new client</param>
        /// <param name="dt">DataTable dt läggs till i source för att få orgnummer att kolla igenom orgnumren i klientlistan.</param>
        public static void Open(DataRow dr, DataTable dt)
        {
            ByraAnsokanKlient dlg = new ByraAnsokanKlient();
            dlg.Initialize(dr);
            // Set after Initialize but before ShowDialog, which blocks until the window closes, so
            // the table is in place before any LostFocus validation can run.
            CurrentTable = dt;
            dlg.ShowDialog();
        }

        /// <summary>
        /// Perform the necessary preprocessing of dialog.
        /// </summary>
        /// <param name="dr">The client row to edit</param>
        private void Initialize(DataRow dr)
        {
            // Events are attached before PreProcessDialog writes the text boxes, so the handlers
            // are already in place when the initial values are set.
            SetupEvents();
            PreProcessDialog(dr);
        }

        /// <summary>
        /// Setup events that should be attached to the active form
        /// </summary>
        private void SetupEvents()
        {
            // TextBox Events
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(tbKundnr);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(tbOrg);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(tbNamn);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(tbHandlaggare);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(tbAnstandDatum);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(tbApiKey);
        }


        /// <summary>
        /// Perform pre-processing of dialog.
        /// </summary>
        /// <param name="drKlient">The client row to show</param>
        private void PreProcessDialog(DataRow drKlient)
        {
            // Set dialog data
            if (drKlient != null)
            {
                // Columns are read by position: 0 org number, 1 name, 2 status, 3 date, 4 handler,
                // 5 flag, 6 customer number, 9 deferral type, 10 file name, 11 API key; columns 7
                // and 8 are not read. Column 5 must hold a boxed bool for the cast below.
                tbKundnr.Text = drKlient[6].ToString();
                tbOrg.Text = drKlient[0].ToString();
                // Keeps the row's own org number so the duplicate check lets an edited client keep
                // it; it stays "" for a new client.
                initialOrgNo = drKlient[0].ToString();
                tbNamn.Text = drKlient[1].ToString();
                tbHandlaggare.Text = drKlient[4].ToString();
                tbAnstandDatum.Text = drKlient[3].ToString();
                cboStatus.SelectedIndex = GetStatusIndex(drKlient[2].ToString());
                cbSokanstand.IsChecked = (bool)drKlient[5];
                cboTypanstand.SelectedIndex = GetAnstandIndex(drKlient[9].ToString());
                tbFilnamn.Text = drKlient[10].ToString();
                tbApiKey.Text = drKlient[11].ToString();
            }
        }
       


        /// <summary>
        /// Postprocess the dialog with data and settings contained in the form.
        /// </summary>
        private void PostProcessDialog()
        {
            Kundnr = tbKundnr.Text;
            Org = tbOrg.Text;
            Namn = tbNamn.Text;
            Handlaggare = tbHandlaggare.Text;
            AnstandDatum = Date.DateWithHyphen(tbAnstandDatum.Text);
            Status = ((ComboBoxItem)cboStatus.SelectedItem).Content.ToString();
            // IsChecked is a nullable bool, so an indeterminate check box is stored as false.
            Sokanstand = cbSokanstand.IsChecked == true;
            TypAnstand = ((ComboBoxItem)cboTypanstand.SelectedItem).Content.ToString();
            FilNamn = tbFilnamn.Text;
            ClientApiKey = tbApiKey.Text;
        }

        private void TbOrg_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // The text is accepted if any one of the four WinSkattMain checks returns true;
            // otherwise the else branch shows a message and clears the field.
            bool isValid = (WinSkattMain.Instance.GetIsFysiker(tb.Text) || WinSkattMain.Instance.IsSamordningsNr(tb.Text) || WinSkattMain.Instance.IsGD(tb.Text) || WinSkattMain.Instance.IsDodsbo(tb.Text));
            if(isValid)
            {
                if (CurrentTable != null)
                {
                    // The loop keeps running after a match clears the field, so the message is
                    // shown once per matching row.
                    for (int i = 0; i < CurrentTable.Rows.Count; i++)
                    {
                        DataRow dr = CurrentTable.Rows[i];
                        // For a new client, any row with the same org number is a duplicate. When
                        // editing a client with original number A, typing A again matches the
                        // client's own row but fails the tb.Text != initialOrgNo test, so it
                        // passes. Typing B, which exists in another row, clears the field.
                        if (initialOrgNo == "")
                        {
                            if (tb.Text == dr[0].ToString())
                            {
                                QuickMessage.Show("Personnumret måste vara unikt, det du angett existerar redan i klientlistan");
                                tbOrg.Text = "";
                            }
                        }
                        else
                        if (tb.Text != initialOrgNo && tb.Text == dr[0].ToString())
                        {
                            QuickMessage.Show("Personnumret måste vara unikt, det du angett existerar redan i klientlistan");
                            tbOrg.Text = "";
                        }
                    }
                }
            }
            else
            {
                QuickMessage.Show("Anstånd enligt plan går inte att söka för juridiska personer");
                tbOrg.Text = "";
            }
        }

        /// <summary>
        /// Event handler for Return and Up/Down keydown.
        /// </summary>
        /// <param name="sender">The text box</param>
        /// <param name="e">The key event arguments</param>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only key presses from text boxes are redirected; other senders keep default key
            // handling.
            if (!(sender is TextBox))
                return;
            switch (e.Key)
            {
                // Setting Handled stops the key from reaching other handlers. Return moves to the
                // next control, Up and Down use the limited variant, and Up passes Previous to go
                // backwards.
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
        /// Turns stored status text into a cboStatus index. Text it does not know, including "",
        /// gives 0. Because PostProcessDialog saves the selected item's Content, an unknown status
        /// is written back as the text of the first item when the user presses Ok.
        /// </summary>
        int GetStatusIndex(string status)
        {
            switch(status)
            {
                case "Ej påbörjad":
                    return 0;
                case "Påbörjad":
                    return 1;
                case "Klar":
                    return 2;
                case "Hos klient":
                    return 3;
                case "Underskriven":
                    return 4;
                case "Lämnad till SKV":
                    return 5;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Same mapping for cboTypanstand: unknown text selects index 0, and that item's text is
        /// saved on Ok.
        /// </summary>
        int GetAnstandIndex (string anstand)
        {
            switch(anstand)
            {
                case "Inget":
                    return 0;
                case "Enligt plan":
                    return 1;
                case "Individuellt":
                    return 2;
                default:
                    return 0;
            }
        }

        private void Bladdra(object sender, RoutedEventArgs e)
        {
            // With a cloud connection, the file is picked through CloudHandler and stored as
            // "moln\" plus the chosen name. Without one, a local file dialog returns a full path.
            if (WinSkattCloudManager.Instance.IsConnected())
            {
                CloudHandler.getFileNameOnly = true;
                // Cleared before Open so a name left from an earlier pick is not taken as a new
                // selection.
                CloudHandler.selectedFileName = "";
                CloudHandler.Open(true, false);

                // An empty name means nothing was picked, and tbFilnamn keeps its earlier value.
                if (CloudHandler.selectedFileName.Length > 0)
                    tbFilnamn.Text = "moln\\" + CloudHandler.selectedFileName;
                // Both static CloudHandler settings are restored so later callers do not run in
                // name-only mode.
                CloudHandler.getFileNameOnly = false;
                CloudHandler.selectedFileName = "";
            }
            else
            {

                // Registry
                ModifyRegistry mr = WinSkattMain.Instance.GetRegistry(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar");
                mr.BaseRegistryKey = Registry.CurrentUser;
                mr.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";
                string filter = "Deklarationsfiler (*.sk7)|*.sk7|Alla filer (*.*)|*.*";

                // Call open file dialog
                System.Windows.Forms.OpenFileDialog ofdlg = new System.Windows.Forms.OpenFileDialog();
                // The value "data" under the data folder subkey is the last used data directory.
                string lastUsedDataDirectory = mr.Read("data");
                string defaultDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments);
                // A missing folder falls back to Common Documents, and so does a null read,
                // because Directory.Exists returns false for null.
                if (lastUsedDataDirectory != "" && Directory.Exists(lastUsedDataDirectory))
                    ofdlg.InitialDirectory = lastUsedDataDirectory;
                else
                    ofdlg.InitialDirectory = defaultDir;
                ofdlg.Filter = filter;
                ofdlg.FilterIndex = 1;
                // RestoreDirectory puts the process's current directory back after the dialog
                // closes.
                ofdlg.RestoreDirectory = true;
                // Only an OK result changes tbFilnamn; cancelling keeps the previous file name.
                if (ofdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    tbFilnamn.Text = ofdlg.FileName;
            }
        }

        /// <summary>
        /// OK.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            // PostProcessDialog runs before Close, so the static fields are filled before
            // ShowDialog returns in Open.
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
