/*
 * Lets the user edit sender details (organisation number, company, address, department, contact
 * name, e-mail, phone, fax), a folder path and a web address, all kept as string values under the
 * current user's registry hive. Open builds the window, Initialize wires the shared textbox events
 * through AnyForm and fills the twelve boxes from the registry, then ShowDialog blocks until the
 * window closes. Before filling the boxes, PreProcessDialog writes defaults for the folder and the
 * web address when their stored values are empty. Ok writes every box back and clears the static
 * Cancel flag. Avbryt or closing the window writes nothing and leaves Cancel true. WindowClosed
 * removes the textbox events that SetupEvents added.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CoreTableModel;
using Microsoft.Win32;
using CoreUtilities;
using CoreCommonTypes;



namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for MedieLevSRU.xaml
    /// </summary>
    public partial class MedieLevSRU : System.Windows.Window
    {

        /// <summary>
        /// Result flag the caller reads after Open returns; only the Ok handler sets it to false.
        /// Because it is static, the constructor resets it to true so a previous dialog's result
        /// does not carry over.
        /// </summary>
        public static bool Cancel = true;
       
        public MedieLevSRU()
        {
            InitializeComponent();
            // Paired with Deinitialize in WindowClosed.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            Cancel = true;
        }

        #region Standard
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Hands the loaded window to the shared dialog manager.
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
            return;
        }

        /// <summary>
        /// Sets the owner to the main window, or to the last entry in its OwnedWindows when it
        /// already owns windows, so this dialog is owned by the most recently listed owned window.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            // Save our owner
            if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            }
            else
            {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
            return;
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Must list the same twelve boxes as SetupEvents; when a box is added or removed, keep
            // both lists in step.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text7);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text8);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text9);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text10);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text12);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text13); 
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
            return;
        }
        #endregion

        /// <summary>
        /// Initialize must run before ShowDialog so the boxes are filled when the window appears.
        /// ShowDialog blocks, so Cancel already holds the user's choice when Open returns.
        /// </summary>
        public static void Open()
        {
            MedieLevSRU diag = new MedieLevSRU();
            diag.Initialize();
            diag.ShowDialog();
            return;
        }

        #region Eventhandling

        #region Initialize
        private void Initialize()
        {

            // Events are wired before the boxes get their registry values.
            SetupEvents();
            this.PreProcessDialog();
            return;
        }

        private void SetupEvents()
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text7);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text8);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text9);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text10);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text12);            
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text13);
            return;
        }

        /// <summary>
        /// Points the shared ModifyRegistry at the subkey, then reads the named value, reading it a
        /// second time when it is not null. A missing value comes back as "", so callers receive a
        /// string, never null.
        /// </summary>
        private string GetRegValue(ModifyRegistry reg, string subkey, string key)
        {
            reg.SubKey = subkey;
            if (reg.Read(key) == null)
            {
                return ("");
            }
            else
            {
                return (reg.Read(key));
            }

        }

        /// <summary>
        /// Leaves reg.SubKey changed, so every later read or write on the same object has to set
        /// its own subkey, as both helpers do.
        /// </summary>
        private void SetRegValue(ModifyRegistry reg, string subkey, string key, string value)
        {
            reg.SubKey = subkey;
            reg.Write(key, value);            
        }

        private void PreProcessDialog()
        {
            string strVal = "";
            string mappVal="";
            string etjanstBibl="";
            string soapAdress = "";

            // The base key is the current user hive, so each Windows user keeps separate settings.
            ModifyRegistry reg = new ModifyRegistry();
            reg.BaseRegistryKey = Registry.CurrentUser;

            // Sätt katalog data/etjänst om den inte finns angiven
            mappVal = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data","data");
            etjanstBibl = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\bibliotekEtjanst", "bibliotekEtjanst");

            // A missing folder gets a default built from the data folder: a data folder of C:\Data
            // gives C:\Data\etjänst. If the data folder is empty too, the stored value becomes
            // just \etjänst.
            if (etjanstBibl == null || etjanstBibl=="")
            {
                SetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\bibliotekEtjanst", "bibliotekEtjanst", mappVal + "\\etjänst");
            }

            // Skapa Skatteverket standard adress

            soapAdress = GetRegValue(reg, "Software\\BL\\winsystem\\internet\\skatteverketAdress", "");

            // A missing web address is replaced by a fixed default, so the read for Text13 further
            // down picks up the default on first use.
            if (soapAdress == null || soapAdress == "")
            {
                SetRegValue(reg, "Software\\BL\\winsystem\\internet\\skatteverketAdress", "" , "http://www.skatteverket.se/filoverforing");
            }

            // Each box reads its own subkey, and the value name often differs from the subkey name
            // (gatuadress holds gata, postnummer holds postnr). PostProcessDialog has to write the
            // same subkey and value-name pairs or saved data will not be read back.
            strVal = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\organisationsnummer", "organisationsnummer");
            if (strVal == null)
                Text1.Text = "";
            else
                Text1.Text = strVal;
            strVal = GetRegValue(reg,"Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\foretag", "foretag");
            if (strVal == null)
                Text2.Text = "";
            else
                Text2.Text = strVal;
            strVal = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\gatuadress", "gata");
            if (strVal == null)
                Text3.Text = "";
            else
                Text3.Text = strVal;
            strVal = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\postnummer", "postnr");
            if (strVal == null)
                Text4.Text = "";
            else
                Text4.Text = strVal;
            strVal = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\postort", "ort");
            if (strVal == null)
                Text5.Text = "";
            else
                Text5.Text = strVal;
            strVal = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\avdelning", "avdelning");
            if (strVal == null)
                Text6.Text = "";
            else
                Text6.Text = strVal;
            strVal = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\namn", "namn");
            if (strVal == null)
                Text7.Text = "";
            else
                Text7.Text = strVal;
            strVal = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\email", "epost");
            if (strVal == null)
                Text8.Text = "";
            else
                Text8.Text = strVal;
            strVal = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\telefon", "telefon");
            if (strVal == null)
                Text9.Text = "";
            else
                Text9.Text = strVal;
            strVal = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\fax", "fax");
            if (strVal == null)
                Text10.Text = "";
            else
                Text10.Text = strVal;

            // Read only after the seeding above, so on first use the box shows the default folder.
            strVal = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\bibliotekEtjanst", "bibliotekEtjanst");
            if (strVal == null)
                Text12.Text = "";
            else
                Text12.Text = strVal;

            // Uses the same subkey and value name as the seeding step, so it shows the default
            // address when none was stored.
            strVal = GetRegValue(reg, "Software\\BL\\winsystem\\internet\\skatteverketAdress", "");
            if (strVal == null)
                Text13.Text = "";
            else
                Text13.Text = strVal;
            
            return;
        }

        /// <summary>
        /// Writes all twelve boxes without checking them, so an empty box overwrites a stored value
        /// with "". Each call sets its own subkey on the single ModifyRegistry.
        /// </summary>
        private void PostProcessDialog()
        {
            ModifyRegistry reg = new ModifyRegistry();
            reg.BaseRegistryKey = Registry.CurrentUser;

            SetRegValue(reg,"Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\organisationsnummer", "organisationsnummer", this.Text1.Text);            
            SetRegValue(reg,"Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\foretag", "foretag", this.Text2.Text);            
            SetRegValue(reg,"Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\gatuadress", "gata", this.Text3.Text);            
            SetRegValue(reg,"Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\postnummer", "postnr", this.Text4.Text);            
            SetRegValue(reg,"Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\postort", "ort", this.Text5.Text);            
            SetRegValue(reg,"Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\avdelning", "avdelning", Text6.Text);            
            SetRegValue(reg,"Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\namn", "namn", Text7.Text);            
            SetRegValue(reg,"Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\email", "epost", Text8.Text);            
            SetRegValue(reg,"Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\telefon", "telefon", Text9.Text);            
            SetRegValue(reg,"Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\fax", "fax", Text10.Text);
            SetRegValue(reg,"Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\bibliotekEtjanst", "bibliotekEtjanst", Text12.Text);            
            SetRegValue(reg, "Software\\BL\\winsystem\\internet\\skatteverketAdress", "", Text13.Text);
            return;
        }

        #endregion

        #region Control eventhandling

        /// <summary>
        /// Return and Down move focus forward among the LayoutRoot children, and Up moves it back,
        /// limited by FocusNextCtrl_Limited. Setting Handled keeps the key from reaching the
        /// textbox. Other keys and senders that are not TextBoxes pass through unchanged.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBox)
            {
                switch (e.Key)
                {
                    /*
                    * RETURN
                    * */
                    case Key.Return:
                        {
                            GeneralDialogFunctions.FocusNextCtrl(this.LayoutRoot.Children);
                            e.Handled = true;
                            return;
                        }
                    /*
                    * UP
                    * */
                    case Key.Up:
                        {
                            GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children, System.Windows.Input.FocusNavigationDirection.Previous);
                            e.Handled = true;
                            return;
                        }
                    /*
                    * DOWN
                    * */
                    case Key.Down:
                        {
                            GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children);
                            e.Handled = true;
                            return;
                        }
                }
            }
            return;
        }

        /// <summary>
        /// The lookup file path is built from the application folder. For a non-empty box, the
        /// place name is looked up with spaces removed and overwrites Text5. A five-character entry
        /// is then reformatted with a space after the third character, so 12345 becomes 123 45.
        /// That result has six characters, so a later lost focus does not insert a second space.
        /// </summary>
        private void Text4_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbox = sender as TextBox;
            string filnamn = WinSkattMainClass.WinSkattMain.Instance.ApplicationPath;
            filnamn += "\\Resources\\Other\\postnr.pg1";
            if (tbox.Text.Length != 0)
                Text5.Text = Date.GetPostAdress(tbox.Text.Replace(" ", ""), filnamn);
            if (tbox.Text.Length == 5)
                tbox.Text = tbox.Text.Insert(3, " ");
        }

        // Knapp för att välja vilken katalog som SRU filerna ska hanteras ifrån.
        private void btn_mapp_etjanst_Click(object sender, RoutedEventArgs e)
        {
            // The WinForms folder browser starts at the path currently in Text12. Only OK copies
            // the chosen path back, so cancelling leaves the box unchanged. Nothing is saved until
            // Ok runs PostProcessDialog.
            System.Windows.Forms.FolderBrowserDialog dbroot = new System.Windows.Forms.FolderBrowserDialog();
            dbroot.SelectedPath = Text12.Text;
            if (dbroot.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.Text12.Text = dbroot.SelectedPath;
            }

        }

        /// <summary>
        /// Copies the general user info from one shared subkey into eight boxes. It leaves the
        /// organisation number, department, folder and web address untouched. A missing value
        /// becomes "" and overwrites what was typed. The copied values reach the registry subkeys
        /// only if the user then presses Ok.
        /// </summary>
        private void btn_anvinfo_Click(object sender, RoutedEventArgs e)
        {
            ModifyRegistry reg = new ModifyRegistry();
            reg.BaseRegistryKey = Registry.CurrentUser;
            Text2.Text = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell", "foretagsnamn");
            Text3.Text = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell", "adress");
            Text4.Text = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell", "postnr");
            Text5.Text = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell", "ort");
            Text7.Text = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell", "namn");
            Text8.Text = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell", "epost");
            Text9.Text = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell", "telefon");
            Text10.Text = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell", "fax");
        }

        #endregion

        #region Button eventhandling

        /// <summary>
        /// Saves first, then clears Cancel, then closes, so the caller sees Cancel false only after
        /// the values are written. Close also triggers WindowClosed.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            PostProcessDialog();
            Cancel = false;
            Close();
        }

        /// <summary>
        /// Writes nothing, so every registry value keeps what it had before the dialog opened.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }

        #endregion

        #endregion

        

    }
}
