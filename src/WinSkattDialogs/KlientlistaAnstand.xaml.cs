/*
 * Shows and maintains a client list for an agency-wide anstånd application, held in a DataTable of
 * twelve columns keyed on the person or organisation number. Initialize fills fullDataTable from
 * the copy kept on WinSkattMain.Instance, or else from a stored list file in the cloud or the
 * local data folder, taking ownership through a usedBy property or a file lock; if neither exists,
 * it offers to import the earlier year's list. SorteraUt copies the rows that pass the handler,
 * status and anstånd filters into currentTable, which the list shows, and marks and edits are
 * written to both tables by looking the row up on its key. Imports scan declaration files, cloud
 * file properties or a semicolon-separated file, and Btn_ansok_Clicked writes the marked clients
 * into instances of form 385. Ok saves the list, copies it back to WinSkattMain.Instance and
 * closes the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Data;
using CoreCommonTypes;
using CoreUtilities;
using CoreCloudManager;
using CoreInfo;
using CoreFormMode;
using CoreFormModel;
using DocumentSettings;
using CoreMain;
using WinSkattInfo;
using CoreTableModel;
using WinSkattFaab;
using Forms;
using Microsoft.Win32;
using CoreDataBase;
using CoreSharedResources.Dialogs;
using CoreMainForm;
using CorePrintEngine;
using WinSkattMainClass;
using WinSkatt;
using WinSkatt.Guides.ImportKlientlista;
using CoreSharedResources;
using DialogZoomManager = WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager;


namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for KlientlistaAnstand.xaml
    /// </summary>
    public partial class KlientlistaAnstand : Window
    {
        /// <summary>
        /// Full client list. Column indexes are used directly throughout the class: 0 Orgnr
        /// (primary key), 1 Namn, 2 Status, 3 AnståndSöktDatum, 4 Handläggare, 5 SokAnstand (the
        /// bool mark), 6 Kundnr, 7 LamnasViaSRU, 8 LamnasEl, 9 Anstand, 10 FilNamn, 11 ApiNyckel.
        /// Sorting, saving and the form filling in Btn_ansok_Clicked work on this table, not on the
        /// filtered one.
        /// </summary>
        public DataTable fullDataTable;
        /// <summary>
        /// Filtered rows shown in DeklList. It holds copies made with ImportRow, not the same
        /// DataRow objects, so every change to a row must be written both here and in
        /// fullDataTable. That is why the mark and status handlers look the row up in each table by
        /// its key. It is rebuilt by SorteraUt and by the add, edit and delete handlers.
        /// </summary>
        DataTable currentTable;

        /// <summary>
        /// Set to true only when DataBase.GetGenericConnection returns a connection for the
        /// configured database type.
        /// </summary>
        bool dbConnected;
        /// <summary>
        /// Chooses the cloud path for loading in Initialize and for the declaration-file import in
        /// DeklLista. Initialize takes it from the cloud manager's connection state, and
        /// Btn_importera_Clicked overwrites it with the import guide's choice, so that choice stays
        /// in effect for later imports in the same dialog.
        /// </summary>
        bool isUsingCloud;
        /// <summary>
        /// Set by every edit, mark and import. Ok offers a cloud save only while it is set, and for
        /// an existing local file it decides whether the update question is asked. Ok clears it
        /// after saving.
        /// </summary>
        bool isDirty;

        /// <summary>
        /// Stays true until Ok runs to its end, so a caller can tell whether the dialog finished
        /// through the normal save path.
        /// </summary>
        public bool Cancel = true;
        /// <summary>
        /// Set to false when a stored list could not be taken over because another user held it or
        /// its lock remained. The dialog does not read it itself.
        /// </summary>
        public bool DoShow = true;

        /// <summary>
        /// InitializeComponent must run before Initialize, which reads and sets the named controls
        /// (the storage radio buttons, ComboBox_handl and DeklList). The zoom manager is registered
        /// here and released again in WindowClosed.
        /// </summary>
        public KlientlistaAnstand()
        {
            InitializeComponent();
            DialogZoomManager.Instance.Initialize(this);
            Initialize();
            Cancel = true;
        }

          // ------------------------------------------------------------------------------------------
            private void WindowLoaded(object sender, RoutedEventArgs e)
            {
                //Handle dialog metrics entry for when windows is opened. This is necessary to have newly opened dialogs not hidden behind the main window
                CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
            }
            // ------------------------------------------------------------------------------------------
            /// <summary>
            /// Finalize window display
            /// </summary>
            /// <remarks>
            ///   Move window to the bottom of the window stack so it doesn't hide itself
            /// </remarks>
            private void WindowInitialized(object sender, EventArgs e)
            {
                //Move window to the bottom of the window stack so it doesn't hide itself
                if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                {
                    Owner = WinSkattMain.Instance.MainWindow;
                }
                else
                {
                    // The window opened most recently under the main window becomes the owner, so
                    // this dialog stacks above any dialog already open. With none open, the main
                    // window owns it.
                    Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
                }
            }
            // ------------------------------------------------------------------------------------------
            private void WindowClosed(object sender, EventArgs e)
            {
                // Closing by any route runs Ok with a null event argument. The save questions and
                // the copy into WinSkattMain.Instance.KlientListaAnstandTable therefore happen
                // even when the OK button was not pressed.
                Ok(sender, null);
                DialogZoomManager.Instance.Deinitialize(this);
            }

        /// <summary>
        /// Loads fullDataTable from the first source that has data, in this order: the table kept
        /// on WinSkattMain.Instance, then the current year's list file (cloud or local, depending
        /// on connection state), then, when neither exists, an import of the earlier year's list.
        /// It then sets the storage radio buttons, fills the handler filter, applies the filters
        /// and the saved sort, and binds the list.
        /// </summary>
        private void Initialize()
        {
            // Starts as false and becomes true only when a connection object is returned.
            dbConnected = false;

            if (DataBase.GetGenericConnection(DataBase.GetDataBaseType()) != null) dbConnected = true;

            // Without the cloud license the storage choice is hidden and fixed to local. Ok
            // therefore takes its local branch.
            if (!WinSkattMain.Instance.LicenseMoln)
            {
                tbLagring.Visibility = Visibility.Collapsed;
                rbLokalt.IsChecked = true;
                rbLokalt.Visibility = Visibility.Collapsed;
                rbMoln.Visibility = Visibility.Collapsed;
            }

            // Read once here. A later change of connection state does not change the load source;
            // only the import guide changes isUsingCloud.
            isUsingCloud = WinSkatt.WinSkattCloudManager.Instance.IsConnected();

            bool isBuilt = false;
            // The schema is built only when no table exists yet. The column order defined below
            // fixes the indexes used by every dr[n] access in this class, so reordering columns
            // would break all of them.
            if (fullDataTable == null)
            {
                // WriteXml names each row element after the table, so this name must match what
                // ReadXml expects when a saved list is loaded back.
                fullDataTable = new DataTable("DEKL");

                string[] colNames      = { "Orgnr", "Namn", "Status", "AnståndSöktDatum", "Handläggare", "SokAnstand", "Kundnr", "LamnasViaSRU", "LamnasEl", "Anstand", "FilNamn", "ApiNyckel" };
                // Only SokAnstand is bool. Code casts column 5 to bool in several places, so it
                // must hold true or false rather than DBNull.
                Type[]   colTypes      = { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool),
                                           typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) };

                for (int i = 0; i < colTypes.Length; i++)
                {
                    fullDataTable.Columns.Add(colNames[i], colTypes[i]);
                }

                // Orgnr is the primary key, which Rows.Find relies on. Adding a second row with
                // the same Orgnr throws a ConstraintException, so every import looks the key up
                // first and removes the old row before adding its replacement.
                DataColumn[] dcK = new DataColumn[1];
                dcK[0] = fullDataTable.Columns[0];
                fullDataTable.PrimaryKey = dcK;

                fullDataTable.AcceptChanges();
            }

            // isBuilt records whether a current-year source was found. The earlier year's list is
            // offered only while it stays false.
            isBuilt = false;
            // Ok fills the table on WinSkattMain.Instance at the end of each opening, so a
            // reopened dialog starts from the last closed state without reading any file.
            if (WinSkattMain.Instance.KlientListaAnstandTable != null && WinSkattMain.Instance.KlientListaAnstandTable.Rows.Count > 0)
            {
                for (int i = 0; i < WinSkattMain.Instance.KlientListaAnstandTable.Rows.Count; i++)
                {
                    DataRow dr = WinSkattMain.Instance.KlientListaAnstandTable.Rows[i];
                    // When WinSkattMain.Instance.DatumSattAnstand is true, the mark column is
                    // cleared on every row taken in, so no client arrives already marked. The same
                    // rule is applied to rows read from the cloud file or the local file.
                    if (WinSkattMain.Instance.DatumSattAnstand == true)
                    {
                        dr[5] = false;
                    }
                    // ImportRow copies the row's values and row state into fullDataTable. The
                    // source row stays in its own table.
                    fullDataTable.ImportRow(dr);
                }
                isBuilt = true;
            }
            else
            {
                //Open data file
                string pathData = GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data", "data");

                // Cloud storage uses the file's usedBy property as a soft lock naming the user who
                // has the list open.
                if (isUsingCloud)
                {
                    // An empty property dictionary means no list exists in the cloud folder.
                    // Nothing is read, isBuilt stays false and the earlier year's list is offered.
                    Dictionary<string, object> filePropertiesFromCloud = WinSkattCloudManager.Instance.GetFilePropertiesFromCloud(@"klientlistaAnståndCloud.pg");
                    if (filePropertiesFromCloud.Count > 0)
                    {
                        // The file is downloaded into the local data folder under its cloud name.
                        // When the download fails, isBuilt also stays false.
                        bool isDownloaded = WinSkattCloudManager.Instance.DownloadFileFromCloud(@"klientlistaAnståndCloud.pg", pathData + "\\" + "klientlistaAnståndCloud.pg", true);
                        if (isDownloaded)
                        {
                            // An empty usedBy means no user currently holds the list.
                            string usedBy = WinSkattCloudManager.Instance.GetFilePropertyValue(filePropertiesFromCloud, "usedBy");
                            bool takeOwnership = false;
                            // The holder is compared with the current user's first and last name
                            // joined by one space. Example: a usedBy of "" or equal to that name
                            // skips the question; any other name asks whether to take over.
                            if (usedBy != "" && usedBy != WinSkattCloudManager.Instance.currentUserName + " " + WinSkattCloudManager.Instance.currentUserLastName)
                            {
                                // Answering no leaves ClientListCloudOwner false. The claim
                                // condition below then fails, so the list is not read and DoShow
                                // becomes false.
                                if (QuickMessage.Show("Klientlistan som är lagrad i molnet används av " + usedBy + ".\n" +
                                                              "Är ingen annan användare inne i klientlistan kan ni ta bort skrivskyddet för att få åtkomst till listan\n" +
                                                              "Vill ni ta bort skrivskyddet?"
                                                             , "Skrivskyddad fil", QuickMessage.Type.YESNO, QuickMessage.Image.EXCLAMATION) == QuickMessage.ReturnValue.YES)
                                {
                                    takeOwnership = true;
                                }
                                else
                                {
                                    WinSkattMain.Instance.ClientListCloudOwner = false;
                                }
                            }

                            // The list is read only when it is free, was just taken over, or is
                            // already held by this user. In all three cases usedBy is written back
                            // with this user's name, so other users see the list as taken.
                            if (usedBy == "" || takeOwnership || usedBy == WinSkattCloudManager.Instance.currentUserName + " " + WinSkattCloudManager.Instance.currentUserLastName)
                            {
                                WinSkattCloudManager.Instance.SetFilePropertyValue(filePropertiesFromCloud, "usedBy", WinSkattCloudManager.Instance.currentUserName + " " + WinSkattCloudManager.Instance.currentUserLastName);
                                WinSkattCloudManager.Instance.SetFileProperties_internal("klientlistaAnståndCloud.pg", filePropertiesFromCloud);
                                // Ok checks ClientListCloudOwner before uploading, so it must be
                                // set here when the list is claimed.
                                WinSkattMain.Instance.ClientListCloudOwner = true;

                                // The file is passed through FileUtilities.DecryptFile and the
                                // result is copied line by line into a temporary XML file.
                                // DataTable.ReadXml then loads that file into the columns defined
                                // above.
                                System.IO.StreamReader re = new System.IO.StreamReader(FileUtilities.DecryptFile(pathData + "\\" + "klientlistaAnståndCloud.pg"));
                                System.IO.StreamWriter re2 = new System.IO.StreamWriter(pathData + "\\klientlistaTmp.xml", false);
                                string line = re.ReadLine();
                                while (line != null)
                                {
                                    re2.WriteLine(line);
                                    line = re.ReadLine();
                                }
                                re.Close();
                                re2.Close();
                                fullDataTable.ReadXml(pathData + "\\klientlistaTmp.xml");
                                // A table that holds only eleven columns gets ApiNyckel added, so
                                // index 11 exists for the code that reads and writes it.
                                if (fullDataTable.Columns.Count == 11)
                                {
                                    DataColumn dc = new DataColumn("ApiNyckel", typeof(string));
                                    fullDataTable.Columns.Add(dc);
                                }
                                //Clean table
                                for (int i = 0; i < fullDataTable.Rows.Count; i++)
                                {
                                    DataRow dr = fullDataTable.Rows[i];
                                    if (WinSkattMain.Instance.DatumSattAnstand == true)
                                    {
                                        dr[5] = false;
                                    }
                                }
                                // The temporary XML copy and the downloaded file are both removed
                                // from the data folder once the rows are loaded; the cloud copy
                                // remains the stored version.
                                FileUtilities.DeleteFile(pathData + "\\klientlistaTmp.xml");
                                FileUtilities.DeleteFile(pathData + "\\klientlistaAnståndCloud.pg");
                            }
                            else
                            {
                                // isBuilt is still set below, so a list held by someone else does
                                // not trigger the earlier-year import.
                                DoShow = false;
                            }
                            isBuilt = true;
                        }
                    }
                }
                else
                {
                    // Local storage uses the lock state kept through FileUtilities.LockFile and
                    // IsLockedFile as ownership, instead of a property.
                    if (File.Exists(pathData + "\\klientlistaAnstånd.pg"))
                    {
                        // The question is asked only when the file is locked, because && stops
                        // before the dialog otherwise. Answering yes unlocks the file. The lock is
                        // checked again below, so a refused question or a failed unlock leaves the
                        // list unread.
                        if (FileUtilities.IsLockedFile(pathData + "\\klientlistaAnstånd.pg") &&
                           QuickMessage.Show("Klientlistan som är lagrad i din deklarationsmapp är låst av en annan användare eller så är dokumentet skrivskyddat.\n" +
                                                 "Är ingen annan användare inne i dokumentet kan ni ta bort skrivskyddet\n" +
                                                 "Vill ni ta bort skrivskyddet?"
                                                , "Skrivskyddad fil", QuickMessage.Type.YESNO, QuickMessage.Image.EXCLAMATION) == QuickMessage.ReturnValue.YES)
                        {
                            FileUtilities.UnLockFile(pathData + "\\klientlistaAnstånd.pg");
                        }

                        if (!FileUtilities.IsLockedFile(pathData + "\\klientlistaAnstånd.pg"))
                        {

                            // The same DecryptFile, copy-to-temporary-XML and ReadXml sequence as
                            // in the cloud branch, reading the list file in place without
                            // downloading it.
                            System.IO.StreamReader re = new System.IO.StreamReader(FileUtilities.DecryptFile(pathData + "\\" + "klientlistaAnstånd.pg"));
                            System.IO.StreamWriter re2 = new System.IO.StreamWriter(pathData + "\\klientlistaTmp.xml", false);
                            string line = re.ReadLine();
                            while (line != null)
                            {
                                re2.WriteLine(line);
                                line = re.ReadLine();
                            }
                            re.Close();
                            re2.Close();
                            fullDataTable.ReadXml(pathData + "\\klientlistaTmp.xml");
                            //Clean table
                            for (int i = 0; i < fullDataTable.Rows.Count; i++)
                            {
                                DataRow dr = fullDataTable.Rows[i];
                                if (WinSkattMain.Instance.DatumSattAnstand == true)
                                {
                                    dr[5] = false;
                                }
                            }
                            FileUtilities.DeleteFile(pathData + "\\klientlistaTmp.xml");
                            // The file is locked again after reading, so another user opening the
                            // list finds it taken. ClientListLocalOwner lets Ok skip the lock
                            // question for this session's own lock when it saves.
                            FileUtilities.LockFile(pathData + "\\klientlistaAnstånd.pg");
                            WinSkattMain.Instance.ClientListLocalOwner = true;
                        }
                        else
                        {
                            // The file stayed locked: nothing is loaded and DoShow becomes false.
                            DoShow = false;
                        }
                        // isBuilt is true whenever the local file exists, loaded or not, so the
                        // earlier-year import runs only when no current list file exists.
                        isBuilt = true;
                    }
                }
            }

            // No current-year list was found, so the agency details are copied from the earlier
            // year's registry keys to the current year's keys, overwriting them. GetRegValue
            // returns an empty string for a missing value, so a value absent in the earlier year
            // blanks the current one.
            if (!isBuilt)
            {
                SetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\namn", "namn", GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2016\byrauppgifter\namn", "namn"));
                SetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\adress", "adress", GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2016\byrauppgifter\adress", "adress"));
                SetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\postnummer", "postnr", GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2016\byrauppgifter\postnummer", "postnr"));
                SetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\postort", "ort", GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2016\byrauppgifter\postort", "ort"));
                SetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\organisationsnummer", "organisationsnummer", GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2016\byrauppgifter\organisationsnummer", "organisationsnummer"));
                SetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\telefon", "telefon", GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2016\byrauppgifter\telefon", "telefon"));
                SetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\kontaktperson", "kontaktperson", GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2016\byrauppgifter\kontaktperson", "kontaktperson"));

                // From here on, the earlier year's data folder is used, not the current one.
                string pathData = GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2016\mappar\data", "data");

                if (isUsingCloud)
                {
                    // The base folder override points the cloud manager at the earlier year's
                    // folder. It is reset with an empty string after this branch; left set, it
                    // would send every later cloud call to that folder.
                    WinSkattCloudManager.Instance.SetBaseFolderOverride("FenraRex 2016");
                    Dictionary<string, object> filePropertiesFromCloud = WinSkattCloudManager.Instance.GetFilePropertiesFromCloud(@"klientlistaAnståndCloud.pg");
                    // Because of &&, the download happens only when the file's properties were
                    // found. If either step fails, the import question is skipped.
                    if (filePropertiesFromCloud.Count > 0 && WinSkattCloudManager.Instance.DownloadFileFromCloud(@"klientlistaAnståndCloud.pg", pathData + "\\" + "klientlistaAnståndCloud.pg", true))
                    {
                        if (QuickMessage.Show("Vill du importera de klienter som du sökte byråanstånd på i föregående års FenraRex?", "", QuickMessage.Type.YESNO) == QuickMessage.ReturnValue.YES)
                        {
                            System.IO.StreamReader re = new System.IO.StreamReader(FileUtilities.DecryptFile(pathData + "\\" + "klientlistaAnståndCloud.pg"));
                            System.IO.StreamWriter re2 = new System.IO.StreamWriter(pathData + "\\klientlistaTmp.xml", false);
                            string line = re.ReadLine();
                            while (line != null)
                            {
                                re2.WriteLine(line);
                                line = re.ReadLine();
                            }
                            re.Close();
                            re2.Close();
                            fullDataTable.ReadXml(pathData + "\\klientlistaTmp.xml");
                            // Only clients that had an AnståndSöktDatum or a mark are kept. A row
                            // with an empty date and mark false is removed and i is stepped back,
                            // because the removal shifts the next row into the same index.
                            // Example: with rows A (no date, unmarked) and B (dated), A is removed
                            // at i 0, i returns to 0 and B is checked there.
                            for (int i = 0; i < fullDataTable.Rows.Count; i++)
                            {
                                DataRow dr = fullDataTable.Rows[i];
                                if (dr[3].ToString() == "" && (bool)dr[5] == false)
                                {
                                    fullDataTable.Rows.Remove(dr);
                                    i--;
                                }
                                // Kept rows start the new year as Ej påbörjad, with no date, no
                                // mark and no file link, so last year's progress and declaration
                                // file are not carried over.
                                dr[2] = "Ej påbörjad";
                                dr[3] = "";
                                dr[5] = false;
                                dr[10] = "";
                            }
                            FileUtilities.DeleteFile(pathData + "\\klientlistaTmp.xml");
                            FileUtilities.DeleteFile(pathData + "\\klientlistaAnståndCloud.pg");
                        }
                    }
                    // Resets the earlier-year folder override whether or not anything was
                    // imported.
                    WinSkattCloudManager.Instance.SetBaseFolderOverride("");
                }
                else
                {
                    // The local earlier-year file is read in place. It is neither locked after
                    // reading nor deleted; only the temporary XML is removed.
                    if (File.Exists(pathData + "\\klientlistaAnstånd.pg"))
                    {
                        // The user must agree before last year's clients are imported.
                        if (QuickMessage.Show("Vill du importera de klienter som du sökte byråanstånd på i föregående års FenraRex?", "", QuickMessage.Type.YESNO) == QuickMessage.ReturnValue.YES)
                        {
                            if (FileUtilities.IsLockedFile(pathData + "\\klientlistaAnstånd.pg") &&
                           QuickMessage.Show("Klientlistan som är lagrad i fjolårets deklarationsmapp är låst av en annan användare eller så är dokumentet skrivskyddat.\n" +
                                                 "Är ingen annan användare inne i dokumentet kan ni ta bort skrivskyddet\n" +
                                                 "Vill ni ta bort skrivskyddet?"
                                                , "Skrivskyddad fil", QuickMessage.Type.YESNO, QuickMessage.Image.EXCLAMATION) == QuickMessage.ReturnValue.YES)
                            {
                                FileUtilities.UnLockFile(pathData + "\\klientlistaAnstånd.pg");
                            }

                            if (!FileUtilities.IsLockedFile(pathData + "\\klientlistaAnstånd.pg"))
                            {
                                System.IO.StreamReader re = new System.IO.StreamReader(FileUtilities.DecryptFile(pathData + "\\klientlistaAnstånd.pg"));
                                System.IO.StreamWriter re2 = new System.IO.StreamWriter(pathData + "\\klientlistaTmp.xml", false);
                                string line = re.ReadLine();
                                while (line != null)
                                {
                                    re2.WriteLine(line);
                                    line = re.ReadLine();
                                }
                                re.Close();
                                re2.Close();
                                // After loading, the same keep-and-reset pass as in the cloud
                                // branch follows.
                                fullDataTable.ReadXml(pathData + "\\klientlistaTmp.xml");
                                for (int i = 0; i < fullDataTable.Rows.Count; i++)
                                {
                                    DataRow dr = fullDataTable.Rows[i];
                                    if (dr[3].ToString() == "" && (bool)dr[5] == false)
                                    {
                                        fullDataTable.Rows.Remove(dr);
                                        i--;
                                    }
                                    dr[2] = "Ej påbörjad";
                                    dr[3] = "";
                                    dr[5] = false;
                                    dr[10] = "";
                                }
                                FileUtilities.DeleteFile(pathData + "\\klientlistaTmp.xml");
                            }
                            else
                            {
                                // The earlier list stayed locked: DoShow becomes false and the
                                // table stays empty.
                                DoShow = false;
                            }
                        }
                    }
                }
            }

            // With the cloud license, the stored preference in
            // WinSkattMain.Instance.ClientListStoreLocally decides the storage radio button. When
            // no preference exists yet (null), the current connection state decides. Ok writes the
            // preference back from the radio button each time it runs.
            if (WinSkattMain.Instance.LicenseMoln)
            {
                if (WinSkattMain.Instance.ClientListStoreLocally == null)
                {
                    if (isUsingCloud)
                        rbMoln.IsChecked = true;
                    else
                        rbLokalt.IsChecked = true;
                }
                else
                {
                    if (WinSkattMain.Instance.ClientListStoreLocally == true)
                        rbLokalt.IsChecked = true;
                    else
                        rbMoln.IsChecked = true;
                }
            }



            // The handler filter is refilled only when rows exist. Its SelectionChanged handler is
            // detached first, so adding items and setting SelectedIndex do not run SorteraUt
            // partway through; it is attached again after the loop.
            if (fullDataTable.Rows.Count > 0)
            {
                // uniqueString holds each handler wrapped in commas. The wrapping stops partial
                // names from matching: with ",AB," stored, a check for ",A," finds nothing, so
                // handler A is still added.
                string uniqueString = "";
                string tmp = "";
                ComboBox_handl.SelectionChanged -= new SelectionChangedEventHandler(SorteraUt_Changed);
                // "Alla" is always the first entry and index 0 selects it. SorteraUt treats it as
                // no handler filter.
                if (ComboBox_handl.Items.Count == 0)
                {
                    ComboBox_handl.Items.Add("Alla");
                }
                ComboBox_handl.SelectedIndex = 0;
                for (int i = 0; i < fullDataTable.Rows.Count; i++)
                {
                    // Column 4 holds the handler name.
                    tmp = fullDataTable.Rows[i][4].ToString();
                    if (!uniqueString.Contains("," + tmp + ","))
                    {
                        // The IndexOf check keeps a handler from being added twice when the
                        // combobox already holds it from an earlier fill.
                        if (ComboBox_handl.Items.IndexOf(tmp) == -1)
                        {
                            ComboBox_handl.Items.Add(tmp);
                        }
                        uniqueString = uniqueString + "," + tmp + ",";
                    }
                }
                ComboBox_handl.SelectionChanged += new SelectionChangedEventHandler(SorteraUt_Changed);
            }

            // SorteraUt builds and binds currentTable, SortTable then reorders fullDataTable using
            // the saved sort, and the final binding shows fullDataTable in that order, replacing
            // the binding SorteraUt made.
            SorteraUt();
            SortTable();
            DeklList.DataContext = fullDataTable;
            DeklList.UpdateLayout();
        }

        /// <summary>
        /// Applies the sort that Sort saved in the registry to the row order of fullDataTable
        /// itself. That order is also the order in which Ok saves the rows and Btn_ansok_Clicked
        /// enters clients.
        /// </summary>
        private void SortTable()
        {
            // GetRegValue returns an empty string, not null, when nothing is saved. An unusable
            // sort string is then handled by the catch below.
            string columnHeader = GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar", "sortKlientLista");

            if (columnHeader != null)
            {
                // Sorting runs on a copy because Rows.Clear below would otherwise detach the very
                // rows that Select returned.
                System.Data.DataTable dtTemp = fullDataTable.Copy();

                // The registry stores the column header text written by Sort, and the two headers
                // that differ from their column names are mapped back here. Example:
                // "Person/Orgnr" becomes "Orgnr".
                if (columnHeader == "Person/Orgnr")
                {
                    columnHeader = "Orgnr";
                }
                else if (columnHeader == "Anstånd\nsökt datum")
                {
                    columnHeader = "AnståndSöktDatum";
                }

                // Any stored direction other than "Ascending", including none, sorts descending.
                // Sort stores ListSortDirection.ToString(), which gives "Ascending" or
                // "Descending".
                string direction = (GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar", "sortKlientListaDirection") == "Ascending" ? "ASC" : "DESC");

                // Example: header Namn stored with Ascending gives the sort expression "Namn ASC"
                // for DataTable.Select.
                string sort = columnHeader + " " + direction;
                System.Data.DataRow[] dr = null;

                try
                {
                    // Select throws for a sort expression it cannot resolve against the table's
                    // columns. The catch leaves dr null, and the table keeps its current order.
                    dr = dtTemp.Select("", sort);
                }
                catch
                {
                    dr = null;
                }

                if (dr != null)
                {
                    // The rows are re-imported in sorted order, so the DataTable's own order
                    // changes, not just a view of it.
                    fullDataTable.Rows.Clear();

                    foreach (DataRow row in dr)
                    {
                        fullDataTable.ImportRow(row);
                    }
                }
            }
        }

       // ------------------------------------------------------------------------------------------
          private string GetRegValue(string subKey, string key)
          {
              // Reads a string value under HKEY_CURRENT_USER. A missing value comes back as an
              // empty string, and callers compare against that instead of null.
              CoreUtilities.ModifyRegistry msReg = new CoreUtilities.ModifyRegistry();
              msReg.BaseRegistryKey = Registry.CurrentUser;
              msReg.SubKey = subKey;
              if (msReg.Read(key) == null)
                  return "";
              return msReg.Read(key);
          }
          // ------------------------------------------------------------------------------------------
          private void SetRegValue(string subKey, string key, string value)
          {
              // Writes a string value under HKEY_CURRENT_USER at the given subkey, overwriting any
              // value already there.
              ModifyRegistry msReg = new ModifyRegistry();
              msReg.BaseRegistryKey = Registry.CurrentUser;
              msReg.SubKey = subKey;
              msReg.Write(key, value);
          }
          // ------------------------------------------------------------------------------------------


        private void DeklLista(bool askStatus = false, bool innevarandeAr = true, bool askIfMult = true, bool overwriteIfMult = false, bool neverOverwriteIfMult = false, string pathLocal = "", bool fromBLS = true, bool filNormal = true, bool filInk1 = false, bool filByranstand = false)
        {
            // Imports clients into fullDataTable. A semicolon-separated file goes to DeklList_BS
            // and cloud storage goes to DeklList_Cloud; otherwise a folder of declaration files is
            // scanned here. updateFromKlient stays false, so the progress text is the
            // list-creation one and the metadata cache is used whenever the registry allows it.
            bool updateFromKlient = false;

            bool isFys = false;
            bool isSamord = false;
            bool isGD = false;
            bool isDodsb = false;

            // The import guide passes fromBLS false for the semicolon-separated file, and
            // pathLocal is then that file's path.
            if (!fromBLS)
            {
                Mouse.SetCursor(Cursors.Wait);

                DeklList_BS(askStatus, updateFromKlient, pathLocal, askIfMult, overwriteIfMult, neverOverwriteIfMult, filNormal, filInk1, filByranstand);
                Mouse.SetCursor(Cursors.Arrow);
                // Each delegated import returns here without running the folder scan below.
                return;
            }

            // Cloud imports ignore pathLocal and read file properties instead of opening files.
            if (isUsingCloud)
            {
                Mouse.SetCursor(Cursors.Wait);
                DeklList_Cloud(askStatus, updateFromKlient, innevarandeAr, askIfMult, overwriteIfMult, neverOverwriteIfMult);
                Mouse.SetCursor(Cursors.Arrow);
                return;
            }

            string v = "";
            FileMetadataStore dls = null;
            List<string> filenamesFound = new List<string>();

            // The metadata cache is used when the "usemetadatafile" registry value is "1".
            bool useMetadataFile = (CoreMain.MainCore.Instance.GetRegistry(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar").Read("usemetadatafile") == "1") && !updateFromKlient;

            try
            {


                // Folder choice: the current year's data folder, or the earlier year's when
                // innevarandeAr is false. A non-empty pathLocal overrides both.
                string path = GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data", "data");
                if (!innevarandeAr)
                {
                    path = GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2016\mappar\data", "data");
                }

                if (pathLocal != "")
                {
                    path = pathLocal;
                }

                // The metadata store is opened only for the current year's own data folder. A
                // chosen folder, or the earlier year, always reads each file in full.
                if (useMetadataFile && innevarandeAr && pathLocal == "")
                {
                    WinSkattMain.deklarationFileMetaDataReader dfmdr = new WinSkattMain.deklarationFileMetaDataReader();
                    // The extension is passed without its dot, as "sk7".
                    dls = new FileMetadataStore(path, ".sk7".Replace(".", ""), dfmdr);
                }

                DateTime t1 = DateTime.Now;

                // All files are listed and the extension filter is applied inside the loop, so the
                // progress dialog is sized by the total file count, not by the number of matching
                // files.
                string[] aFileNames = Directory.GetFiles(path);

                int loadingIndex = 0;

                if (updateFromKlient)
                {
                    LoadingDlg.Open(aFileNames.Length, false, "Uppdaterar filer med status...");
                }
                else
                {
                    LoadingDlg.Open(aFileNames.Length, false, "Skapar lista med filer...");
                }


                // The handler filter's SelectionChanged handler is detached for the whole scan and
                // attached again after the try block, so it is restored even after a caught
                // exception.
                ComboBox_handl.SelectionChanged -= new SelectionChangedEventHandler(SorteraUt_Changed);
                if (ComboBox_handl.Items.Count == 0)
                {
                    ComboBox_handl.Items.Add("Alla");
                }
                ComboBox_handl.SelectedIndex = 0;
                foreach (string s in aFileNames)
                {
                    // Accepted extensions: from a chosen folder, both .sk7 and .sk6; otherwise
                    // .sk7 for the current year and .sk6 for the earlier one. Example: with
                    // pathLocal empty and innevarandeAr false, "a.sk6" is read and "a.sk7" is
                    // skipped.
                    if ((pathLocal != "" && (s.EndsWith(".sk7") || s.EndsWith(".sk6"))) || (innevarandeAr && s.EndsWith(".sk7")) || (!innevarandeAr && s.EndsWith(".sk6")))
                    {
                        FileInfo fileInfo = new FileInfo(s);

                        // Key under which the metadata store keeps this file's entry.
                        string filenameKey = fileInfo.DirectoryName + "\\" + fileInfo.Name;

                        // Every accepted file is recorded, even one that later fails to load, and
                        // the list is passed to the metadata store's CleanupList before the store
                        // is saved.
                        filenamesFound.Add(fileInfo.FullName);

                        BasInfo BasInfoContainer = new BasInfo();
                        FormModel model = new FormModel();
                        WinSkattAppData WinSkattDataContainer = new WinSkattAppData();
                        WinSkattDocSettings docSettingsContainer = new WinSkattDocSettings();
                        TableModel tableModelContainer = new TableModel();

                        List<ForetagFAAB> aForetagFAAB = new List<ForetagFAAB>();
                        List<Forms.P_BILAGEHANTERARE.DeklarationObjects> deklarationObjectContainer = new List<Forms.P_BILAGEHANTERARE.DeklarationObjects>();

                        string personNrFile = "";
                        string nameFile = "";
                        string statusFile = "";
                        string dateFile = "";
                        string handlaggareFile = "";
                        string personFile = "";
                        string apiNyckelFile = "";
                        string anstandFile = "";

                        // Fast path: values come from fixed positions of the cached metadata list:
                        // 1 person number, 2 name, 3 customer number, 4 status code, 5 stored
                        // modification date, 10 handler, 11 anstånd code, 21 API key, 22 anstånd
                        // date.
                        if (useMetadataFile && innevarandeAr && pathLocal == "" && s.EndsWith(".sk7"))
                        {
                            List<object> metadata = new List<object>();
                            metadata = ((WinSkattMain.deklarationFileMetadata)dls.GetFileInfo(filenameKey)).GetInfo();
                            string modDate = metadata[5].ToString();
                            string actDate = fileInfo.LastWriteTime.ToShortDateString();
                            //Check if file has changed on disk
                            if (modDate != actDate)
                            {
                                // Dates are compared as short date strings, so the cache entry is
                                // rebuilt from the file only when the day of the last write
                                // differs from the stored one, and only when the folder's metadata
                                // file exists.
                                WinSkattMain.deklarationFileMetaDataReader dfmdr = new WinSkattMain.deklarationFileMetaDataReader();
                                if (File.Exists(fileInfo.Directory + "\\" + dfmdr.MetadataFileName()))
                                {
                                    dls.AddUpdateFileInfo(dfmdr.CreateMetadataFromFile(fileInfo.FullName));  // Update info about file
                                    metadata = ((WinSkattMain.deklarationFileMetadata)dls.GetFileInfo(filenameKey)).GetInfo();
                                }
                            }

                            personNrFile = metadata[1].ToString();
                            nameFile = metadata[2].ToString();
                            personFile = metadata[3].ToString();
                            // An empty code becomes "Ej Påbörjad" with a capital P. SorteraUt
                            // compares that status ignoring case, so it still matches the "Ej
                            // påbörjad" filter.
                            statusFile = (metadata[4].ToString() == "" ? "Ej Påbörjad" : GetStatus(metadata[4].ToString()));
                            apiNyckelFile = metadata[21].ToString();
                            dateFile = metadata[22].ToString();
                            if (s.EndsWith(".sk6"))
                            {
                                statusFile = "Ej Påbörjad";
                                dateFile = "";
                            }
                            handlaggareFile = metadata[10].ToString();
                            anstandFile = metadata[11].ToString();
                        }
                        else
                        {
                            // Slow path: the whole declaration is loaded. A file that returns
                            // false or throws is skipped without a message.
                            try
                            {
                                if (!WinSkattMain.Instance.GetObjectsFromFile(s, ref BasInfoContainer, ref model, ref WinSkattDataContainer, ref docSettingsContainer, ref tableModelContainer, ref aForetagFAAB, ref deklarationObjectContainer, false))
                                {
                                    continue;
                                }
                            }
                            catch
                            {
                                continue;
                            }

                            personNrFile = BasInfoContainer.PersonNo;
                            nameFile = BasInfoContainer.Name;
                            personFile = BasInfoContainer.CustomNo;
                            statusFile = (WinSkattDataContainer.Status == "" ? "Ej Påbörjad" : GetStatus(WinSkattDataContainer.Status));
                            apiNyckelFile = WinSkattDataContainer.ClientAPIKey;
                            dateFile = Date.DateWithHyphen(WinSkattDataContainer.DatumAnstandSokt);
                            // Earlier-year files (.sk6) always enter as not started with no date,
                            // so last year's progress is not shown as this year's.
                            if (s.EndsWith(".sk6"))
                            {
                                statusFile = "Ej Påbörjad";
                                dateFile = "";
                            }
                            handlaggareFile = WinSkattDataContainer.Handlaggare;
                            // The anstånd status enum is turned into its numeric text, which
                            // GetAnstand maps to a label: 0 Inget, 1 Enligt plan, 2 Individuellt.
                            anstandFile = ((int)WinSkattDataContainer.StatusAnstand).ToString();
                        }

                        // Files without a person or organisation number are skipped.
                        if (personNrFile != null && personNrFile != "")
                        {

                            //Crosscheck with pnummer from the available licenses
                            isFys = WinSkattMain.Instance.GetIsFysiker(personNrFile);
                            isSamord = WinSkattMain.Instance.IsSamordningsNr(personNrFile);
                            isGD = WinSkattMain.Instance.IsGD(personNrFile);
                            isDodsb = WinSkattMain.Instance.IsDodsbo(personNrFile);

                            // Only numbers for which one of the four WinSkattMain.Instance checks
                            // returns true enter the list; all others are skipped silently.
                            if (isFys || isSamord || isGD || isDodsb)
                            {

                                LoadingDlg.SetCurrentElement(loadingIndex);

                                // A match on the primary key means the client is already listed.
                                DataRow dtR = fullDataTable.Rows.Find(personNrFile);

                                // Duplicate rule: neverOverwriteIfMult keeps the existing row;
                                // otherwise overwriteIfMult replaces it without asking; otherwise,
                                // when askIfMult is set, the user is asked for each client. With
                                // askIfMult also off, the existing row is kept. DeklList_Cloud and
                                // DeklList_BS repeat the same rule.
                                if (dtR != null)
                                {
                                    if (!neverOverwriteIfMult)
                                    {
                                        if (overwriteIfMult)
                                        {
                                            // The old row is removed before its replacement is
                                            // added, because two rows with the same Orgnr would
                                            // break the primary key.
                                            fullDataTable.Rows.Remove(dtR);
                                            DataRow dr = fullDataTable.NewRow();
                                            dr[0] = personNrFile;
                                            dr[1] = nameFile;
                                            dr[2] = statusFile;
                                            dr[3] = dateFile;
                                            dr[4] = handlaggareFile;
                                            // A new or replaced row starts unmarked, with
                                            // LamnasViaSRU and LamnasEl empty.
                                            dr[5] = false;
                                            dr[6] = personFile;
                                            dr[7] = "";
                                            dr[8] = "";
                                            dr[9] = GetAnstand(anstandFile);
                                            // Only .sk7 files are linked in FilNamn. Rows from
                                            // .sk6 files get an empty link, which CMClicked treats
                                            // as a row whose file must be searched for.
                                            dr[10] = (fileInfo.FullName.EndsWith(".sk7") ? fileInfo.FullName : "");
                                            dr[11] = apiNyckelFile;
                                            // v has the same comma-wrapped role as uniqueString in
                                            // Initialize: it adds each new handler to the filter
                                            // combobox once.
                                            if (!v.Contains("," + handlaggareFile + ","))
                                            {
                                                if (ComboBox_handl.Items.IndexOf(handlaggareFile) == -1)
                                                {
                                                    ComboBox_handl.Items.Add(handlaggareFile);
                                                }
                                                v = v + "," + handlaggareFile + ",";
                                            }
                                            fullDataTable.Rows.Add(dr);
                                        }
                                        else
                                        {
                                            // The question names the number and the client's name.
                                            // Answering no keeps the existing row unchanged.
                                            if (askIfMult && QuickMessage.Show("Vill du ersätta " + personNrFile + " " + nameFile + "?", "Import av klienter", QuickMessage.Type.YESNO, QuickMessage.Image.EXCLAMATION) == QuickMessage.ReturnValue.YES)
                                            {
                                                fullDataTable.Rows.Remove(dtR);
                                                DataRow dr = fullDataTable.NewRow();
                                                dr[0] = personNrFile;
                                                dr[1] = nameFile;
                                                dr[2] = statusFile;
                                                dr[3] = dateFile;
                                                dr[4] = handlaggareFile;
                                                dr[5] = false;
                                                dr[6] = personFile;
                                                dr[7] = "";
                                                dr[8] = "";
                                                dr[9] = GetAnstand(anstandFile);
                                                dr[10] = (fileInfo.FullName.EndsWith(".sk7") ? fileInfo.FullName : "");
                                                dr[11] = apiNyckelFile;
                                                if (!v.Contains("," + handlaggareFile + ","))
                                                {
                                                    if (ComboBox_handl.Items.IndexOf(handlaggareFile) == -1)
                                                    {
                                                        ComboBox_handl.Items.Add(handlaggareFile);
                                                    }
                                                    v = v + "," + handlaggareFile + ",";
                                                }
                                                fullDataTable.Rows.Add(dr);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // No existing row, so the client is added directly.
                                    DataRow dr = fullDataTable.NewRow();
                                    dr[0] = personNrFile;
                                    dr[1] = nameFile;
                                    dr[2] = statusFile;
                                    dr[3] = dateFile;
                                    dr[4] = handlaggareFile;
                                    dr[5] = false;
                                    dr[6] = personFile;
                                    dr[7] = "";
                                    dr[8] = "";
                                    dr[9] = GetAnstand(anstandFile);
                                    dr[10] = (fileInfo.FullName.EndsWith(".sk7") ? fileInfo.FullName : "");
                                    dr[11] = apiNyckelFile;
                                    if (!v.Contains("," + handlaggareFile + ","))
                                    {
                                        if (ComboBox_handl.Items.IndexOf(handlaggareFile) == -1)
                                        {
                                            ComboBox_handl.Items.Add(handlaggareFile);
                                        }
                                        v = v + "," + handlaggareFile + ",";
                                    }
                                    fullDataTable.Rows.Add(dr);
                                }
                            }
                        }
                    }
                }

                LoadingDlg.ForceClose();

                DateTime t2 = DateTime.Now;
                TimeSpan ts = t2 - t1;


                //Advise to use metadataFile
                if (innevarandeAr && ts.TotalSeconds > 10 && useMetadataFile == false && updateFromKlient == false)
                {
                    QuickMessage.Show("Du kan snabba upp inläsningen genom att bocka för \n \"Använd snabbinläsning vid listning av dokument\" \n under Inställningar -> Övriga inställningar. ");
                }

                // The metadata store is cleaned against the files found and saved only when it was
                // opened and at least one file matched.
                if (dls != null && filenamesFound.Count() > 0)
                {
                    dls.CleanupList(filenamesFound);
                    dls.Save();
                }
            }
            catch (IOException ioe)
            {
                // I/O and argument errors, such as a missing or empty folder path, are shown as a
                // message and end the scan. Other exceptions pass to the caller.
                QuickMessage.Show(ioe.ToString());
            }
            catch (ArgumentException ioe)
            {
                QuickMessage.Show(ioe.ToString());
            }



            ComboBox_handl.SelectionChanged += new SelectionChangedEventHandler(SorteraUt_Changed);

            // The list is bound to the full table here. The import guide handler calls SorteraUt
            // afterwards to apply the filters again.
            DeklList.DataContext = fullDataTable;
            DeklList.UpdateLayout();

        }

        /// <summary>
        /// Builds rows from the properties the cloud manager returns for each declaration file,
        /// without downloading any file. The current year supplies status and date. For the earlier
        /// year, the cloud folder is switched for the call and switched back at the end, status is
        /// fixed to Ej påbörjad and the date stays empty.
        /// </summary>
        private void DeklList_Cloud(bool askStatus, bool updateFromKlient, bool innevarandeAr, bool askIfMult, bool overwriteIfMult, bool neverOverwriteIfMult)
        {
            string v = "";

            bool isFys = false;
            bool isSamord = false;
            bool isGD = false;
            bool isDodsb = false;

            // As in DeklLista, the handler filter's event stays detached until the end of the
            // method.
            ComboBox_handl.SelectionChanged -= new SelectionChangedEventHandler(SorteraUt_Changed);
            if (ComboBox_handl.Items.Count == 0)
            {
                ComboBox_handl.Items.Add("Alla");
            }
            ComboBox_handl.SelectedIndex = 0;

            // The override must be reset with an empty string at the end of this method, or later
            // cloud calls would use the earlier year's folder.
            if (!innevarandeAr)
            {
                WinSkattCloudManager.Instance.SetBaseFolderOverride("FenraRex 2016");
            }

            List<CoreCloudManager.CloudManager.FileFromCloud> files = WinSkattCloudManager.Instance.GetAllFenraRexFiles(innevarandeAr);
            int loadingIndex = 0;

            if (updateFromKlient)
            {
                LoadingDlg.Open(files.Count, false, "Uppdaterar filer med status...");
            }
            else
            {
                LoadingDlg.Open(files.Count, false, "Skapar lista med filer...");
            }

            for (int i = 0; i < files.Count; i++)
            {
                // Progress advances for every cloud file, accepted or not.
                LoadingDlg.SetCurrentElement(loadingIndex++);

                Dictionary<string, object> props = files[i].properties;

                object obj;

                string personNrFile = "";
                string nameFile = "";
                string statusFile = "";
                string dateFile = "";
                string handlaggareFile = "";
                string personFile = "";
                string anstandFile = "";
                string apiNyckelFile = "";
                // A missing property leaves its value empty, and a file without orgNum is left out
                // below.
                if (props.TryGetValue("orgNum", out obj))  personNrFile = obj.ToString();
                if (props.TryGetValue("fName", out obj)) nameFile = obj.ToString();
                // Status is read only for the current year. The else also covers a current-year
                // file with no status property, which becomes "Ej påbörjad".
                if (innevarandeAr && props.TryGetValue("status", out obj)) statusFile = GetStatus(obj.ToString());
                else statusFile = "Ej påbörjad";
                if (innevarandeAr && props.TryGetValue("datumAnstandSokt", out obj)) dateFile = Date.DateWithHyphen(obj.ToString());
                if (props.TryGetValue("handlaggare", out obj)) handlaggareFile = obj.ToString();
                if (props.TryGetValue("customNo", out obj)) personFile = obj.ToString();
                if (props.TryGetValue("anstand", out obj)) anstandFile = obj.ToString();
                if (props.TryGetValue("notWK", out obj)) obj.ToString();
                if (props.TryGetValue("clientAPIKey", out obj)) apiNyckelFile = obj.ToString();

                if (personNrFile != null && personNrFile != "")
                {

                    //Crosscheck with pnummer from the available licenses
                    isFys = WinSkattMain.Instance.GetIsFysiker(personNrFile);
                    isSamord = WinSkattMain.Instance.IsSamordningsNr(personNrFile);
                    isGD = WinSkattMain.Instance.IsGD(personNrFile);
                    isDodsb = WinSkattMain.Instance.IsDodsbo(personNrFile);

                    if (isFys || isSamord || isGD || isDodsb)
                    {
                        DataRow dtR = fullDataTable.Rows.Find(personNrFile);

                        if (dtR != null)
                        {
                            if (!neverOverwriteIfMult)
                            {
                                if (overwriteIfMult)
                                {
                                    fullDataTable.Rows.Remove(dtR);
                                    DataRow dr = fullDataTable.NewRow();
                                    dr[0] = personNrFile;
                                    dr[1] = nameFile;
                                    dr[2] = statusFile;
                                    dr[3] = dateFile;
                                    dr[4] = handlaggareFile;
                                    dr[5] = false;
                                    dr[6] = personFile;
                                    dr[7] = "";
                                    dr[8] = "";
                                    dr[9] = GetAnstand(anstandFile);
                                    // Cloud files are linked as moln\ followed by the file name.
                                    // CMClicked uses this prefix to fetch the status from the
                                    // cloud instead of from a local file. Earlier-year rows get no
                                    // link.
                                    dr[10] = innevarandeAr ? "moln\\" + files[i].name : "";
                                    dr[11] = apiNyckelFile;
                                    if (!v.Contains("," + handlaggareFile + ","))
                                    {
                                        if (ComboBox_handl.Items.IndexOf(handlaggareFile) == -1)
                                        {
                                            ComboBox_handl.Items.Add(handlaggareFile);
                                        }
                                        v = v + "," + handlaggareFile + ",";
                                    }
                                    fullDataTable.Rows.Add(dr);
                                }
                                else
                                {
                                    if (askIfMult && QuickMessage.Show("Vill du ersätta " + personNrFile + " " + nameFile + "?", "Import av klienter", QuickMessage.Type.YESNO, QuickMessage.Image.EXCLAMATION) == QuickMessage.ReturnValue.YES)
                                    {
                                        fullDataTable.Rows.Remove(dtR);
                                        DataRow dr = fullDataTable.NewRow();
                                        dr[0] = personNrFile;
                                        dr[1] = nameFile;
                                        dr[2] = statusFile;
                                        dr[3] = dateFile;
                                        dr[4] = handlaggareFile;
                                        dr[5] = false;
                                        dr[6] = personFile;
                                        dr[7] = "";
                                        dr[8] = "";
                                        dr[9] = GetAnstand(anstandFile);
                                        dr[10] = innevarandeAr ? "moln\\" + files[i].name : "";
                                        dr[11] = apiNyckelFile;
                                        if (!v.Contains("," + handlaggareFile + ","))
                                        {
                                            if (ComboBox_handl.Items.IndexOf(handlaggareFile) == -1)
                                            {
                                                ComboBox_handl.Items.Add(handlaggareFile);
                                            }
                                            v = v + "," + handlaggareFile + ",";
                                        }
                                        fullDataTable.Rows.Add(dr);
                                    }
                                }
                            }
                        }
                        else
                        {
                            DataRow dr = fullDataTable.NewRow();
                            dr[0] = personNrFile;
                            dr[1] = nameFile;
                            dr[2] = statusFile;
                            dr[3] = dateFile;
                            dr[4] = handlaggareFile;
                            dr[5] = false;
                            dr[6] = personFile;
                            dr[7] = "";
                            dr[8] = "";
                            dr[9] = GetAnstand(anstandFile);
                            dr[10] = innevarandeAr ? "moln\\" + files[i].name : "";
                            dr[11] = apiNyckelFile;
                            if (!v.Contains("," + handlaggareFile + ","))
                            {
                                if (ComboBox_handl.Items.IndexOf(handlaggareFile) == -1)
                                {
                                    ComboBox_handl.Items.Add(handlaggareFile);
                                }
                                v = v + "," + handlaggareFile + ",";
                            }
                            fullDataTable.Rows.Add(dr);
                        }
                    }
                }
            }

            LoadingDlg.ForceClose();

            ComboBox_handl.SelectionChanged += new SelectionChangedEventHandler(SorteraUt_Changed);
            // Resetting the override here undoes the earlier-year switch. For the current year, it
            // resets an override that was never set.
            WinSkattCloudManager.Instance.SetBaseFolderOverride("");

            DeklList.DataContext = fullDataTable;
            DeklList.UpdateLayout();
        }

        /// <summary>
        /// Imports clients from a semicolon-separated file. The first line decides the layout. Each
        /// later line is split on ';' with no handling of quoted semicolons, quotes are removed
        /// from the fields, and a field of "null" in quotes becomes empty. Imported rows get an
        /// empty status and date, anstånd code "1" and no file link.
        /// </summary>
        private void DeklList_BS(bool askStatus, bool updateFromKlient, string pathLocal, bool askIfMult, bool overwriteIfMult, bool neverOverwriteIfMult, bool filNormal, bool filInk1, bool filByranstand)
        {
            // A missing file returns before the handler filter is touched, so nothing needs
            // restoring.
            if (!File.Exists(pathLocal))
            {
                return;
            }

            string v = "";

            bool isFys = false;
            bool isSamord = false;
            bool isGD = false;
            bool isDodsb = false;

            ComboBox_handl.SelectionChanged -= new SelectionChangedEventHandler(SorteraUt_Changed);
            if (ComboBox_handl.Items.Count == 0)
            {
                ComboBox_handl.Items.Add("Alla");
            }

            ComboBox_handl.SelectedIndex = 0;

            string[] delimiters = new string[] { ";" };

            bool eof = true;
            try
            {
                string sLine = null;
                // StreamReader with detectEncodingFromByteOrderMarks set to true uses a byte order
                // mark when the file has one, and UTF-8 otherwise.
                TextReader myFile = new StreamReader(pathLocal, true);
                sLine = myFile.ReadLine();

                bool isNewFile = false;
                bool isOldFile = false;
                //Check for file version
                if (sLine != null && sLine.StartsWith("\"Kundnummer\""))
                {
                    // A header that starts with the quoted word Kundnummer selects the newer
                    // layout.
                    isNewFile = true;
                }
                else if (sLine != null && sLine.StartsWith("\"Skattskyldig\""))
                {
                    // A header that starts with the quoted word Skattskyldig selects the older
                    // layout.
                    isOldFile = true;
                }
                else
                {
                    // Any other first line, or an empty file, ends the import. The
                    // SelectionChanged handler is attached again before returning, because the
                    // normal re-attach at the end of the method is skipped.
                    QuickMessage.Show("Ingen giltig fil från RaltaLia, import avbryts!");
                    myFile.Close();
                    ComboBox_handl.SelectionChanged += new SelectionChangedEventHandler(SorteraUt_Changed);
                    return;
                }

                // eof turns false at the first null line. The header line was already read, so the
                // first ReadLine inside the loop yields the first data line.
                while (sLine != null && eof)
                {
                    sLine = myFile.ReadLine();
                    if (sLine == null)
                    {
                        eof = false;
                        continue;
                    }

                    string kundnrInklared = "";
                    string namnInklared = "";
                    string orgnrInklared = "";
                    string status = "";
                    string handl = "";
                    // Default anstånd code for every imported line; GetAnstand turns "1" into
                    // Enligt plan.
                    string anstand = "1";
                    string apiNyckel = "";

                    // Example: the line "K1";"X";"Name";"a";"b";"c";"H" has seven fields, enough
                    // for the newer layout. It gives customer number K1, number X, name Name and
                    // handler H, and no API key because there is no eighth field.
                    string[] split = sLine.Split(delimiters, System.StringSplitOptions.None);
                    // Newer layout positions: 0 customer number, 1 person or organisation number,
                    // 2 name, 6 handler, and 7 API key when present. A line with fewer than seven
                    // fields leaves every value empty and is skipped by the number check below.
                    if (isNewFile && split.Length > 6)
                    {
                        kundnrInklared = (split[0].Trim() != "\"null\"" ? split[0].Trim() : "");
                        kundnrInklared = kundnrInklared.Replace("\"", "");
                        orgnrInklared = (split[1].Trim() != "\"null\"" ? split[1].Trim() : "");
                        orgnrInklared = orgnrInklared.Replace("\"", "");
                        namnInklared = (split[2].Trim() != "\"null\"" ? split[2].Trim() : "");
                        namnInklared = namnInklared.Replace("\"", "");
                        handl = (split[6].Trim() != "\"null\"" ? split[6].Trim() : "");
                        handl = handl.Replace("\"", "");
                        if (split.Length > 7)
                        {
                            apiNyckel = (split[7].Trim() != "\"null\"" ? split[7].Trim() : "");
                            apiNyckel = apiNyckel.Replace("\"", "");
                        }
                    }
                    else if (isOldFile && split.Length > 5)
                    {
                        // Older layout: a line is taken only when filInk1 is set and field 4 is
                        // the quoted code P4INK1, or when filByranstand is set and field 5 is the
                        // quoted word true. Positions: 0 name, 1 number, 2 customer number, 3
                        // handler, and 11 API key when present.
                        if ((filInk1 && split[4].Trim() == "\"P4INK1\"") || (filByranstand && split[5].Trim() == "\"true\""))
                        {
                            kundnrInklared = (split[2].Trim() != "\"null\"" ? split[2].Trim() : "");
                            kundnrInklared = kundnrInklared.Replace("\"", "");
                            orgnrInklared = (split[1].Trim() != "\"null\"" ? split[1].Trim() : "");
                            orgnrInklared = orgnrInklared.Replace("\"", "");
                            namnInklared = (split[0].Trim() != "\"null\"" ? split[0].Trim() : "");
                            namnInklared = namnInklared.Replace("\"", "");
                            handl = (split[3].Trim() != "\"null\"" ? split[3].Trim() : "");
                            handl = handl.Replace("\"", "");
                            if (split.Length > 11)
                            {
                                apiNyckel = (split[11].Trim() != "\"null\"" ? split[11].Trim() : "");
                                apiNyckel = apiNyckel.Replace("\"", "");
                            }
                        }
                    }

                    // Lines that produced no number, including older-layout lines that were not
                    // taken, add nothing.
                    if (orgnrInklared != null && orgnrInklared != "")
                    {

                        //Crosscheck with pnummer from the available licenses
                        isFys = WinSkattMain.Instance.GetIsFysiker(orgnrInklared);
                        isSamord = WinSkattMain.Instance.IsSamordningsNr(orgnrInklared);
                        isGD = WinSkattMain.Instance.IsGD(orgnrInklared);
                        isDodsb = WinSkattMain.Instance.IsDodsbo(orgnrInklared);

                        if (isFys || isSamord || isGD || isDodsb)
                        {
                            // Duplicates follow the same keep, replace or ask rule as DeklLista.
                            DataRow dtR = fullDataTable.Rows.Find(orgnrInklared);

                            if (dtR != null)
                            {
                                if (!neverOverwriteIfMult)
                                {
                                    if (overwriteIfMult)
                                    {
                                        fullDataTable.Rows.Remove(dtR);
                                        DataRow dr = fullDataTable.NewRow();
                                        dr[0] = orgnrInklared;
                                        dr[1] = namnInklared;
                                        dr[2] = status;
                                        dr[3] = "";
                                        dr[4] = handl;
                                        dr[5] = false;
                                        dr[6] = kundnrInklared;
                                        dr[7] = "";
                                        dr[8] = "";
                                        dr[9] = GetAnstand(anstand);
                                        dr[10] = "";
                                        dr[11] = apiNyckel;
                                        if (!v.Contains("," + handl + ","))
                                        {
                                            if (ComboBox_handl.Items.IndexOf(handl) == -1)
                                            {
                                                ComboBox_handl.Items.Add(handl);
                                            }
                                            v = v + "," + handl + ",";
                                        }
                                        fullDataTable.Rows.Add(dr);
                                    }
                                    else
                                    {
                                        if (askIfMult && QuickMessage.Show("Vill du ersätta " + orgnrInklared + " " + namnInklared + "?", "Import av klienter", QuickMessage.Type.YESNO, QuickMessage.Image.EXCLAMATION) == QuickMessage.ReturnValue.YES)
                                        {
                                            fullDataTable.Rows.Remove(dtR);
                                            DataRow dr = fullDataTable.NewRow();
                                            dr[0] = orgnrInklared;
                                            dr[1] = namnInklared;
                                            dr[2] = status;
                                            dr[3] = "";
                                            dr[4] = handl;
                                            dr[5] = false;
                                            dr[6] = kundnrInklared;
                                            dr[7] = "";
                                            dr[8] = "";
                                            dr[9] = GetAnstand(anstand);
                                            dr[10] = "";
                                            dr[11] = apiNyckel;
                                            if (!v.Contains("," + handl + ","))
                                            {
                                                if (ComboBox_handl.Items.IndexOf(handl) == -1)
                                                {
                                                    ComboBox_handl.Items.Add(handl);
                                                }
                                                v = v + "," + handl + ",";
                                            }
                                            fullDataTable.Rows.Add(dr);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                DataRow dr = fullDataTable.NewRow();
                                dr[0] = orgnrInklared;
                                dr[1] = namnInklared;
                                dr[2] = status;
                                dr[3] = "";
                                dr[4] = handl;
                                dr[5] = false;
                                dr[6] = kundnrInklared;
                                dr[7] = "";
                                dr[8] = "";
                                dr[9] = GetAnstand(anstand);
                                dr[10] = "";
                                dr[11] = apiNyckel;
                                if (!v.Contains("," + handl + ","))
                                {
                                    if (ComboBox_handl.Items.IndexOf(handl) == -1)
                                    {
                                        ComboBox_handl.Items.Add(handl);
                                    }
                                    v = v + "," + handl + ",";
                                }
                                fullDataTable.Rows.Add(dr);
                            }
                        }
                    }
                }
                myFile.Close();
                myFile = null;
            }
            catch (IOException ioe)
            {
                // An I/O error is shown as a message. Rows added before the error stay in the
                // table.
                QuickMessage.Show(ioe.ToString());
            }

            ComboBox_handl.SelectionChanged += new SelectionChangedEventHandler(SorteraUt_Changed);

            DeklList.DataContext = fullDataTable;
            DeklList.UpdateLayout();
        }

        /// <summary>
        /// Maps the numeric anstånd code to its label: "0" Inget, "1" Enligt plan, "2"
        /// Individuellt. Any other value, including an empty one, gives an empty string.
        /// </summary>
        private string GetAnstand(string anstand)
        {
            if (anstand == "0")
                return "Inget";
            else if (anstand == "1")
                return "Enligt plan";
            else if (anstand == "2")
                return "Individuellt";

            return "";
        }

        /// <summary>
        /// Maps in both directions: a numeric status code gives its label and a label gives its
        /// code, so "1" gives "Klar" and "Klar" gives "1". Applying it to a value that was already
        /// mapped therefore turns it back. Anything unknown, including "Ej Påbörjad" with a capital
        /// P, gives "Ej påbörjad".
        /// </summary>
        private string GetStatus(string status)
        {
            if (status == "32")
                return "Ej påbörjad";
            else if (status == "0")
                return "Påbörjad";
            else if (status == "1")
                return "Klar";
            else if (status == "8")
                return "Lämnad till SKV";
            else if (status == "4")
                return "Underskriven";
            else if (status == "2")
                return "Hos klient";
            else if (status == "Ej påbörjad")
                return "32";
            else if (status == "Påbörjad")
                return "0";
            else if (status == "Klar")
                return "1";
            else if (status == "Lämnad till SKV")
                return "8";
            else if (status == "Underskriven")
                return "4";
            else if (status == "Hos klient")
                return "2";

            return "Ej påbörjad";
        }

        /// <summary>
        /// Updates the three counters from currentTable, so they describe only the filtered rows:
        /// total rows, rows with the mark set, and rows with an AnståndSöktDatum. Example: 10 rows
        /// shown, 3 marked and 4 dated gives 10, 3 and 4.
        /// </summary>
        private void UpdateSelectedCount()
        {
            tb_antal_tot.Text = currentTable.Rows.Count.ToString();
            int count = 0;
            int sokta = 0;
            for (int i = 0; i < currentTable.Rows.Count; i++)
            {
                DataRow dr = currentTable.Rows[i];
                // The cast requires column 5 to hold a bool; DBNull there would throw.
                if ((bool)dr[5])
                    count++;
                if (dr[3].ToString() != "")
                    sokta++;
            }

            tb_antal_mark.Text = count.ToString();
            tb_antal_anstand.Text = sokta.ToString();
        }

        /// <summary>
        /// Sorts the list when a column header is clicked; the checkbox header and the edit/delete
        /// header are ignored. The last clicked column and its direction live on
        /// WinSkattMain.Instance, so they persist between openings of the dialog.
        /// </summary>
        private void SortByColumn(Object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is GridViewColumnHeader))
                return;

            GridViewColumn clickedColumn = (e.OriginalSource as GridViewColumnHeader).Column;
    
			if (clickedColumn.Header.GetType() != typeof(CheckBox) &&  clickedColumn.Header.ToString() != "Redigera\nTa bort")
			{

				if (WinSkattMain.Instance.column_LastClicked != null)
				{
					// Clears the header template of the column that was sorted before.
					WinSkattMain.Instance.column_LastClicked.HeaderTemplate = null; 
				}

                // A newly clicked column starts descending. Clicking the same column again toggles
                // the direction.
                if (clickedColumn != WinSkattMain.Instance.column_LastClicked)
                    WinSkattMain.Instance.column_LastSortDirection = ListSortDirection.Descending;
                else
                {
                    if (WinSkattMain.Instance.column_LastSortDirection == ListSortDirection.Ascending)
                        WinSkattMain.Instance.column_LastSortDirection = ListSortDirection.Descending;
                    else
                        WinSkattMain.Instance.column_LastSortDirection = ListSortDirection.Ascending;
                }

                Sort(clickedColumn, WinSkattMain.Instance.column_LastSortDirection);

                WinSkattMain.Instance.column_LastClicked = clickedColumn;
			}
        }

        /// <summary>
        /// Sorts the displayed view by the given column, saves the header text and direction in the
        /// registry, then calls SortTable, which reads those two values back to reorder
        /// fullDataTable itself. The two registry writes must therefore come before SortTable.
        /// </summary>
        public void Sort(GridViewColumn columnToSort, ListSortDirection direction)
        {
            ICollectionView dataView = CollectionViewSource.GetDefaultView(DeklList.ItemsSource);

            // Existing sort descriptions are cleared, so the view is sorted on one column only.
            dataView.SortDescriptions.Clear();
            SortDescription sd;
            // The header text is used as the sort property, except for the two headers whose text
            // differs from the column name.
            if (columnToSort.Header.ToString() == "Person/Orgnr")
            {
                sd = new SortDescription("Orgnr", direction);
            } 
            else if (columnToSort.Header.ToString() == "Anstånd\nsökt datum")
            {
                sd = new SortDescription("AnståndSöktDatum", direction);
            }
            else
            {
                sd = new SortDescription(columnToSort.Header.ToString(), direction);
            }

            dataView.SortDescriptions.Add(sd);

            dataView.Refresh();

            // Selects the first row of the newly sorted view.
            DeklList.SelectedIndex = 0;

            DeklList.UpdateLayout();

            // The header text, not the column name, is stored; SortTable maps it back.
            SetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar", "sortKlientLista", columnToSort.Header.ToString());
            SetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar", "sortKlientListaDirection", direction.ToString());

            SortTable();

        }

        /// <summary>
        /// Builds a print report of seven columns from the rows currently displayed, in displayed
        /// order, and hands it to the print preview.
        /// </summary>
        private void Btn_skrivut_Clicked(object sender, RoutedEventArgs e)
        {

            Report myReport = new Report();
            myReport.UserData = new System.Collections.Generic.List<string>();
            myReport.Columns = new System.Collections.Generic.List<Column>();

            // Widths go in Bredd and headings in Rubrik. The column order must match the field
            // order of the UserData strings built below.
            Column thisColumn = new Column();

            thisColumn.Bredd = 60;
            thisColumn.Rubrik = "Kundnr";
            myReport.Columns.Add(thisColumn);


		    thisColumn = new Column();
            thisColumn.Bredd = 85;
            thisColumn.Rubrik = "Person/Orgnr";
            myReport.Columns.Add(thisColumn);


		    thisColumn = new Column();
            thisColumn.Bredd = 230;
            thisColumn.Rubrik = "Namn";
            myReport.Columns.Add(thisColumn);


		    thisColumn = new Column();
            thisColumn.Bredd = 85;
            thisColumn.Rubrik = "Handläggare";
            myReport.Columns.Add(thisColumn);


		    thisColumn = new Column();
            thisColumn.Bredd = 150;
            thisColumn.Rubrik = "Status";
            myReport.Columns.Add(thisColumn);

            thisColumn = new Column();
            thisColumn.Bredd = 87;
            thisColumn.Rubrik = "Anstånd";
            myReport.Columns.Add(thisColumn);

		    thisColumn = new Column();
            thisColumn.Bredd = 110;
            thisColumn.Rubrik = "Anstånd sökt";
            myReport.Columns.Add(thisColumn);

		    // Without a bound list, no report is shown and the columns built above are discarded.
		    if (DeklList.ItemsSource == null)
			    return;

		    ICollectionView dataView = CollectionViewSource.GetDefaultView(DeklList.ItemsSource);

		    if (dataView == null)
			    return;

            int antalInlasta = 0;

		    foreach (DataRowView dr in dataView)
		    {
                string userData = "";
                // A marked row prints X.
                string mark = ((bool)dr[5] == true ? "X" : "");
                // Fields are joined with ¤ in the order customer number, number, name, handler,
                // status, mark and AnståndSöktDatum. The Anstånd heading therefore carries the
                // mark, and Anstånd sökt carries the date.
                userData = dr[6].ToString() + "¤" + dr[0].ToString() + "¤" + dr[1].ToString() + "¤" + dr[4].ToString() + "¤" + dr[2].ToString() + "¤" + mark + "¤" + dr[3].ToString();
                myReport.UserData.Add(userData);
			    antalInlasta++;
		    }

		    // The report is passed through a static field of PreviewDialog before Show is called
		    // with the report identifier.
		    PreviewDialog.printDialogUserData = myReport;
		    PreviewDialog.Show("LISTALIGGANDE");
        }

        //Urval
        private void Urval_cb_clicked(Object sender, RoutedEventArgs e)
        {
            // Runs the same filtering as a change of the handler filter.
            SorteraUt();
        }

        //Urval
        private void SorteraUt_Changed(Object sender, SelectionChangedEventArgs e)
        {
            // Attached to ComboBox_handl.SelectionChanged. Code that refills the combobox detaches
            // it while doing so, so filtering does not run partway through an update.
            SorteraUt();
        }

        //Urval
        private void SorteraUt()
        {
            // Rebuilds currentTable from fullDataTable through three filters and shows it,
            // returning without change while fullDataTable is still null. ComboBox_status and
            // ComboBox_anstand must have a ComboBoxItem selected, or reading its Content throws.
            if (fullDataTable == null)
            {
                return;
            }

            // Clone copies only the schema, including the primary key, so currentTable starts
            // empty.
            currentTable = fullDataTable.Clone();

            // A null handler selection is treated as "Alla".
            string handVal = ComboBox_handl.SelectedItem as string;
            string cbStatus = ((this.ComboBox_status.SelectedItem as ComboBoxItem).Content).ToString();
            string cbAnstand = ((this.ComboBox_anstand.SelectedItem as ComboBoxItem).Content).ToString();

            string handFind = "Alla";
            if (handVal != null)
            {
                handFind = handVal;
            }

            for (int j = 0; j < fullDataTable.Rows.Count; j++)
            {
                DataRow dr = fullDataTable.Rows[j];
                // The handler must match exactly unless Alla is chosen. Status matches on the
                // start of the text, ignoring case only for Ej påbörjad. For anstånd, Redan sökta
                // keeps rows with a date and Ej sökta keeps rows without one. Example: Alla, Klar
                // and Ej sökta keeps a row with status Klar and no date, and drops one that has a
                // date.
                if (((handFind == "Alla") || (dr[4].ToString() == handFind))
                    &&
                    ((cbStatus == "Alla") || ((cbStatus == "Ej påbörjad") && (dr[2].ToString().StartsWith("Ej påbörjad", StringComparison.OrdinalIgnoreCase))) || ((cbStatus == "Påbörjad") && (dr[2].ToString().StartsWith("Påbörjad"))) || ((cbStatus == "Klar") && (dr[2].ToString().StartsWith("Klar"))) || ((cbStatus == "Hos klient") && (dr[2].ToString().StartsWith("Hos klient"))) || ((cbStatus == "Underskriven") && (dr[2].ToString().StartsWith("Underskriven"))) || ((cbStatus == "Lämnad till SKV") && (dr[2].ToString().StartsWith("Lämnad till SKV"))))
                    &&
                    ((cbAnstand == "Alla") || ((cbAnstand == "Redan sökta") && (dr[3].ToString() != "")) || ((cbAnstand == "Ej sökta") && (dr[3].ToString() == "")))
                    )
                {
                    // ImportRow copies the row, so currentTable holds separate row objects.
                    currentTable.ImportRow(dr);
                }

            }
            // The counters are refreshed before the list is rebound to the new table.
            UpdateSelectedCount();
            DeklList.DataContext = currentTable;
            DeklList.UpdateLayout();
        }
        /// <summary>
        /// Handles the list's context menu. Only the status update item does any work: for each row
        /// in currentTable, it finds a status through the row's FilNamn and writes the status, and
        /// any link it finds, into that row and the matching fullDataTable row. Every click sets
        /// isDirty.
        /// </summary>
        private void CMClicked(Object sender, RoutedEventArgs e)
        {
            MenuItem clickedMenuItem = sender as MenuItem;
            if (clickedMenuItem == null)
                return;

            // The menu item's header is expected to be a TextBlock; its text selects the action.
            TextBlock header = clickedMenuItem.Header as TextBlock;
            isDirty = true;

            if (header.Text == "Uppdatera status från deklarationerna")
            {

                // Cleared after the first failed login, so later cloud-linked rows open neither
                // the login dialog nor the message again.
                bool myIsUsingCloud = true;

                // The cloud file list is fetched once, either up front when connected or on first
                // need later, and reused for every row without a link.
                List<CoreCloudManager.CloudManager.FileFromCloud> loistaMoln = null;
                if (WinSkattCloudManager.Instance.IsConnected())
                {
                    loistaMoln = WinSkattCloudManager.Instance.GetAllFenraRexFiles(true);
                }

                for (int i = 0; i < currentTable.Rows.Count; i++)
                {
                    DataRow dr = currentTable.Rows[i];
                    // The matching full-table row, found by key. Both rows are updated so the
                    // filtered and full data agree.
                    DataRow dr2 = fullDataTable.Rows.Find(dr[0]);
                    string orgNr = dr[0].ToString();
                    string fileName = dr[10].ToString();
                    // No link: the file is searched for in the cloud when connected, otherwise
                    // among the current year's .sk7 files in the local data folder.
                    if (fileName == "")
                    {
                        if (WinSkattCloudManager.Instance.IsConnected())
                        {
                            if (loistaMoln == null)
                            {
                                loistaMoln = WinSkattCloudManager.Instance.GetAllFenraRexFiles(true);
                            }

                            for (int j = 0; j < loistaMoln.Count; j++)
                            {
                                Dictionary<string, object> props = loistaMoln[j].properties;

                                object obj;

                                string personNrFile = "";
                                string statusFile = "";
                                if (props.TryGetValue("orgNum", out obj)) personNrFile = obj.ToString();

                                // The first cloud file with the same orgNum supplies the status
                                // and the moln\ link, and the loop stops there.
                                if (orgNr == personNrFile)
                                {
                                    // A cloud file without a status property counts as Ej
                                    // påbörjad.
                                    if (props.TryGetValue("status", out obj)) statusFile = GetStatus(obj.ToString());
                                    else statusFile = "Ej påbörjad";

                                    dr[2] = statusFile;
                                    dr2[2] = statusFile;
                                    dr[10] = "moln\\" + loistaMoln[j].name;
                                    dr2[10] = "moln\\" + loistaMoln[j].name;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // The local folder is scanned again for each unlinked row, with the
                            // metadata setting read from the registry each time.
                            FileMetadataStore dls = null;
                            List<string> filenamesFound = new List<string>();
                            bool useMetadataFile = (CoreMain.MainCore.Instance.GetRegistry(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar").Read("usemetadatafile") == "1");
                            try
                            {
                                string path = GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data", "data");
                                if (useMetadataFile)
                                {
                                    WinSkattMain.deklarationFileMetaDataReader dfmdr = new WinSkattMain.deklarationFileMetaDataReader();
                                    dls = new FileMetadataStore(path, ".sk7".Replace(".", ""), dfmdr);
                                }

                                string[] aFileNames = Directory.GetFiles(path);

                                foreach (string s in aFileNames)
                                {
                                    if (s.EndsWith(".sk7"))
                                    {

                                        FileInfo fileInfo = new FileInfo(s);

                                        string filenameKey = fileInfo.DirectoryName + "\\" + fileInfo.Name;

                                        filenamesFound.Add(fileInfo.FullName);

                                        BasInfo BasInfoContainer = new BasInfo();
                                        FormModel model = new FormModel();
                                        WinSkattAppData WinSkattDataContainer = new WinSkattAppData();
                                        WinSkattDocSettings docSettingsContainer = new WinSkattDocSettings();
                                        TableModel tableModelContainer = new TableModel();

                                        List<ForetagFAAB> aForetagFAAB = new List<ForetagFAAB>();
                                        List<Forms.P_BILAGEHANTERARE.DeklarationObjects> deklarationObjectContainer = new List<Forms.P_BILAGEHANTERARE.DeklarationObjects>();

                                        string personNr = "";
                                        string status = "";

                                        // Cached path: the same fixed metadata positions and
                                        // same-day date check as in DeklLista. The first file with
                                        // the same number supplies the status and full path, and
                                        // break ends the folder scan there.
                                        if (useMetadataFile)
                                        {
                                            List<object> metadata = new List<object>();
                                            metadata = ((WinSkattMain.deklarationFileMetadata)dls.GetFileInfo(filenameKey)).GetInfo();

                                            string modDate = metadata[5].ToString();
                                            string actDate = fileInfo.LastWriteTime.ToShortDateString();
                                            //Check if file has changed on disk
                                            if (modDate != actDate)
                                            {
                                                WinSkattMain.deklarationFileMetaDataReader dfmdr = new WinSkattMain.deklarationFileMetaDataReader();
                                                if (File.Exists(fileInfo.Directory + "\\" + dfmdr.MetadataFileName()))
                                                {
                                                    dls.AddUpdateFileInfo(dfmdr.CreateMetadataFromFile(fileInfo.FullName));  // Update info about file
                                                    metadata = ((WinSkattMain.deklarationFileMetadata)dls.GetFileInfo(filenameKey)).GetInfo();
                                                }
                                            }



                                            personNr = metadata[1].ToString();
                                            status = (metadata[4].ToString() == "" ? "Ej Påbörjad" : GetStatus(metadata[4].ToString()));

                                            if (orgNr == personNr)
                                            {
                                                dr[2] = status;
                                                dr2[2] = status;
                                                dr[10] = fileInfo.FullName;
                                                dr2[10] = fileInfo.FullName;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            // Full-load path used when the cache is off;
                                            // unreadable files are skipped.
                                            try
                                            {
                                                if (!WinSkattMain.Instance.GetObjectsFromFile(s, ref BasInfoContainer, ref model, ref WinSkattDataContainer, ref docSettingsContainer, ref tableModelContainer, ref aForetagFAAB, ref deklarationObjectContainer, false))
                                                {
                                                    continue;
                                                }
                                            }
                                            catch
                                            {
                                                continue;
                                            }

                                            personNr = BasInfoContainer.PersonNo;
                                            status = (WinSkattDataContainer.Status == "" ? "Ej Påbörjad" : GetStatus(WinSkattDataContainer.Status));

                                            if (orgNr == personNr)
                                            {
                                                dr[2] = status;
                                                dr2[2] = status;
                                                dr[10] = fileInfo.FullName;
                                                dr2[10] = fileInfo.FullName;
                                                break;
                                            }
                                        }
                                    }
                                }

                                if (dls != null && filenamesFound.Count() > 0)
                                {
                                    dls.CleanupList(filenamesFound);
                                    dls.Save();
                                }
                            }
                            catch (IOException ioe)
                            {
                                QuickMessage.Show(ioe.ToString());
                            }
                            catch (ArgumentException ioe)
                            {
                                QuickMessage.Show(ioe.ToString());
                            }
                        }
                    }
                    else if (fileName.StartsWith("moln\\"))
                    {
                        // A cloud link: if not connected, the login dialog (CloudLogin) is shown
                        // once, then the status property of that cloud file is read. An empty
                        // property set leaves the row unchanged.
                        if (fileName.EndsWith(".sk7"))
                        {
                            if (myIsUsingCloud && !WinSkattCloudManager.Instance.IsConnected())
                            {
                                CloudLogin.Open();
                            }
                            if (myIsUsingCloud && !WinSkattCloudManager.Instance.IsConnected())
                            {
                                QuickMessage.Show("Kan inte hämta status från dina molnfiler då du inte är ansluten till molnet");
                                // Later rows with a cloud link skip both the login dialog and this
                                // message.
                                myIsUsingCloud = false; //to avoid multiple messages
                            }
                            if (WinSkattCloudManager.Instance.IsConnected())
                            {
                                // Removing the moln\ prefix gives the cloud file name.
                                fileName = fileName.Replace("moln\\", "");

                                Dictionary<string, object> filePropertiesFromCloud = WinSkattCloudManager.Instance.GetFilePropertiesFromCloud(fileName);

                                if (filePropertiesFromCloud.Count > 0)
                                {
                                    string status = GetStatus(WinSkattCloudManager.Instance.GetFilePropertyValue(filePropertiesFromCloud, "status"));
                                    dr[2] = status;
                                    dr2[2] = status;
                                }
                            }
                        }
                    }
                    else if (fileName.EndsWith(".sk7"))
                    {
                        // Any other .sk7 link is treated as a local path and the file is loaded in
                        // full. A file that fails to load is skipped.
                        BasInfo BasInfoContainer = new BasInfo();
                        FormModel model = new FormModel();
                        WinSkattAppData WinSkattDataContainer = new WinSkattAppData();
                        WinSkattDocSettings docSettingsContainer = new WinSkattDocSettings();
                        TableModel tableModelContainer = new TableModel();

                        List<ForetagFAAB> aForetagFAAB = new List<ForetagFAAB>();
                        List<Forms.P_BILAGEHANTERARE.DeklarationObjects> deklarationObjectContainer = new List<Forms.P_BILAGEHANTERARE.DeklarationObjects>();


                        try
                        {
                            if (!WinSkattMain.Instance.GetObjectsFromFile(fileName, ref BasInfoContainer, ref model, ref WinSkattDataContainer, ref docSettingsContainer, ref tableModelContainer, ref aForetagFAAB, ref deklarationObjectContainer, false))
                            {
                                continue;
                            }
                        }
                        catch
                        {
                            continue;
                        }

                        // An empty status in the file maps to Ej påbörjad through GetStatus's
                        // default.
                        string status = GetStatus(WinSkattDataContainer.Status);
                        dr[2] = status;
                        dr2[2] = status;

                    }
                }

                // Shown once after all rows, whether or not any status changed.
                QuickMessage.Show("Statusuppdatering klar!");
                
            }

            // The list is rebound to currentTable, and the context menu is removed from DeklCanvas
            // after use, as in Mark and ContextMenu_Closed.
            DeklList.DataContext = currentTable;
            DeklList.UpdateLayout();
            DeklCanvas.ContextMenu = null;
        }

        //Inställning
        private void Cb_Clicked(Object sender, RoutedEventArgs e)
        {
            // A row checkbox carries its row view as DataContext; the header checkbox is named
            // cb_header.
            CheckBox cb = sender as CheckBox;
            isDirty = true;
            if (cb.Name != null && cb.Name == "cb_header")
            {
                // MarkAll updates the marked counter itself, so this branch returns before
                // UpdateSelectedCount.
                MarkAll(cb.IsChecked.Value);
                return;
            }
            else
            {
                // The mark read from the row view is written to the rows with the same key in both
                // tables.
                DataRowView dr = (DataRowView)cb.DataContext;
                DataRow drIgnSatt = fullDataTable.Rows.Find(dr[0]);
                DataRow drIgnFilt = currentTable.Rows.Find(dr[0]);

                if ((bool)dr[5] == true)
                {
                    drIgnFilt[5] = true;
                    drIgnSatt[5] = true;
                }
                else
                {
                    drIgnFilt[5] = false;
                    drIgnSatt[5] = false;
                }
            }

            UpdateSelectedCount();
        }

        //Contextmeny
        private void Mark(Object sender, RoutedEventArgs e)
        {
            // A row must be selected, because the row view is read before the header text is
            // checked.
            MenuItem mi = sender as MenuItem;
            DataRowView dr = (DataRowView)DeklList.SelectedItem;
            DataRow drIgnSatt = fullDataTable.Rows.Find(dr[0]);
            isDirty = true;
            // Single-row items change the selected row and its full-table copy. The all-row items
            // go to MarkAll, which covers only the filtered rows.
            if (mi.Header.ToString() == "Markera")
            {
                dr[5] = true;
                drIgnSatt[5] = true;
            }
            if (mi.Header.ToString() == "Markera alla")
            {
                MarkAll(true);
            }
            if (mi.Header.ToString() == "Avmarkera")
            {
                dr[5] = false;
                drIgnSatt[5] = false;
            }
            if (mi.Header.ToString() == "Avmarkera alla")
            {
                MarkAll(false);
            }

            UpdateSelectedCount();
            DeklCanvas.ContextMenu = null;
        }

        /// <summary>
        /// Sets or clears the mark on every row of currentTable and the matching fullDataTable row;
        /// rows hidden by the filters keep their marks. Example: with 3 of 10 rows shown, marking
        /// all sets 3 marks and the counter shows 3, and clearing them shows 0.
        /// </summary>
        private void MarkAll(bool mark)
        {
            int count = 0;
            for (int i = 0; i < currentTable.Rows.Count; i++)
            {
                DataRow dr = currentTable.Rows[i];
                DataRow drIgnSatt = fullDataTable.Rows.Find(dr[0]);
                if (mark)
                {
                    dr[5] = true;
                    drIgnSatt[5] = true;
                    count++;
                }
                else
                {
                    dr[5] = false;
                    drIgnSatt[5] = false;
                }
            }
            // The counter counts only marks set in this call, so it reads 0 after clearing.
            tb_antal_mark.Text = count.ToString();

            DeklList.DataContext = currentTable;
            DeklList.UpdateLayout();
        }

        //Contextmeny
        private void ContextMenu_Closed(Object sender, RoutedEventArgs e)
        {
            DeklCanvas.ContextMenu = null;
        }

        /// <summary>
        /// Adds a client through the ByraAnsokanKlient dialog, whose results are read from its
        /// static properties after Open returns. Nothing is added when the dialog was cancelled or
        /// no number was entered.
        /// </summary>
        private void Btn_nyklient_Clicked(Object sender, RoutedEventArgs e)
        {

            // Open receives no row, since the client is new, together with the full table.
            ByraAnsokanKlient.Open(null, fullDataTable);

            if (!ByraAnsokanKlient.Cancel && ByraAnsokanKlient.Org != "")
            {
                // Adding a number that is already in the list throws a ConstraintException on the
                // primary key.
                DataRow nyRad = fullDataTable.NewRow();
                nyRad[0] = ByraAnsokanKlient.Org;
                nyRad[1] = ByraAnsokanKlient.Namn;
                nyRad[2] = ByraAnsokanKlient.Status;
                nyRad[3] = ByraAnsokanKlient.AnstandDatum;
                nyRad[4] = ByraAnsokanKlient.Handlaggare;
                nyRad[5] = ByraAnsokanKlient.Sokanstand;
                nyRad[6] = ByraAnsokanKlient.Kundnr;
                nyRad[7] = "";
                nyRad[8] = "";
                nyRad[9] = ByraAnsokanKlient.TypAnstand;
                nyRad[10] = ByraAnsokanKlient.FilNamn;
                nyRad[11] = ByraAnsokanKlient.ClientApiKey;
                fullDataTable.Rows.Add(nyRad);

                // currentTable is rebuilt from every row without applying the filter selections.
                // New handlers are added to the filter combobox while its handler is detached.
                currentTable = fullDataTable.Clone();
                string uniqueString = "";
                string tmp = "";
                ComboBox_handl.SelectionChanged -= new SelectionChangedEventHandler(SorteraUt_Changed);
                for (int j = 0; j < fullDataTable.Rows.Count; j++)
                {
                    DataRow dr = fullDataTable.Rows[j];
                    currentTable.ImportRow(dr);

                    tmp = dr[4].ToString();
                    if (!uniqueString.Contains("," + tmp + ","))
                    {
                        if (ComboBox_handl.Items.IndexOf(tmp) == -1)
                        {
                            ComboBox_handl.Items.Add(tmp);
                        }
                        uniqueString = uniqueString + "," + tmp + ",";
                    }
                }
                ComboBox_handl.SelectionChanged += new SelectionChangedEventHandler(SorteraUt_Changed);
                UpdateSelectedCount();
                DeklList.DataContext = currentTable;
                DeklList.UpdateLayout();
                isDirty = true;
            }
        }

        /// <summary>
        /// Runs the import guide and starts DeklLista with its choices. Demo licenses cannot
        /// import.
        /// </summary>
        private void Btn_importera_Clicked(Object sender, RoutedEventArgs e)
        {
            if (WinSkattMain.Instance.LicenseDemo)
            {
                QuickMessage.Show("Ej möjligt i demo-version av programmet.");
                return;
            }

            WinSkatt.Guides.ImportKlientlista.GuideImportKlientlista guideImportKlientlista = new GuideImportKlientlista();
            // ShowDialog blocks until the guide closes; only a guide that reports finished leads
            // to an import.
            guideImportKlientlista.ShowDialog();
            if (guideImportKlientlista.finished == true)
            {
                // Declaration-file import. Choosing cloud shows the login dialog when needed and
                // abandons the import if still not connected. The choice is stored in
                // isUsingCloud, which DeklLista reads.
                if (guideImportKlientlista.isBLS)
                {
                    if (guideImportKlientlista.importMoln.IsChecked == true && WinSkattCloudManager.Instance.IsConnected() == false)
                    {
                        CloudLogin.Open();
                    }
                    if (guideImportKlientlista.importMoln.IsChecked == true)
                    {
                        if (WinSkattCloudManager.Instance.IsConnected())
                        {
                            isUsingCloud = true;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        isUsingCloud = false;
                    }

                    // The duplicate options come from the guide. As DeklLista applies them,
                    // NeverOverwriteIfMult takes precedence over OverwriteIfMult, which takes
                    // precedence over askIfMult.
                    bool askStatus = true;
                    bool innevarandeAr = (guideImportKlientlista.innevarandeAr.IsChecked == true);
                    bool askIfMult = (guideImportKlientlista.askIfMult.IsChecked == true);
                    bool overWriteIfMult = (guideImportKlientlista.OverwriteIfMult.IsChecked == true);
                    bool neverOverWriteIfMult = (guideImportKlientlista.NeverOverwriteIfMult.IsChecked == true);
                    string pathLocal = guideImportKlientlista.tbPathLocal.Text;
                    bool fromBLS = true;
                    bool filNormal = true;
                    bool filInk1 = false;
                    bool filByra = false;
                    DeklLista(askStatus, innevarandeAr, askIfMult, overWriteIfMult, neverOverWriteIfMult, pathLocal, fromBLS, filNormal, filInk1, filByra);
                    // SorteraUt reapplies the filters, because DeklLista leaves the list bound to
                    // the full table.
                    SorteraUt();
                    isDirty = true;
                }
                else
                {
                    // Semicolon-separated file import: fromBLS false sends DeklLista straight to
                    // DeklList_BS with the chosen file path and layout options.
                    bool askStatus = true;
                    bool innevarandeAr = true;
                    bool askIfMult = (guideImportKlientlista.askIfMultBS.IsChecked == true);
                    bool overWriteIfMult = (guideImportKlientlista.OverwriteIfMultBS.IsChecked == true);
                    bool neverOverWriteIfMult = (guideImportKlientlista.NeverOverwriteIfMultBS.IsChecked == true);
                    string pathLocal = guideImportKlientlista.tbPathLocalBS.Text;
                    bool fromBLS = false;
                    bool filNormal = (guideImportKlientlista.importBSFil.IsChecked == true);
                    bool filInk1 = (guideImportKlientlista.importBSFilInkDek.IsChecked == true);
                    bool filByra = (guideImportKlientlista.importBSFilByraAnstand.IsChecked == true);
                    DeklLista(askStatus, innevarandeAr, askIfMult, overWriteIfMult, neverOverWriteIfMult, pathLocal, fromBLS, filNormal, filInk1, filByra);
                    SorteraUt();
                    isDirty = true;
                }
            }
        }

        private void Btn_byra_Clicked(Object sender, RoutedEventArgs e)
        {
            bool priorDirty = WinSkattMain.Instance.IsDirty;
            ByraUppgifter.Open();
            WinSkattMain.Instance.IsDirty = priorDirty; //Necessary to restore info status to prior since the tabitem is present in both forms (and the databinding forces the info block to reset the dirty status)
        }

        private void Btn_kontor_Clicked(Object sender, RoutedEventArgs e)
        {
            SkattekontorADB.Open();
        }

        private void Btn_medielev_Clicked(Object sender, RoutedEventArgs e)
        {
            bool priorDirty = WinSkattMain.Instance.IsDirty;
            MedieLevSRU.Open();
            WinSkattMain.Instance.IsDirty = priorDirty; //Necessary to restore info status to prior since the tabitem is present in both forms (and the databinding forces the info block to reset the dirty status)
        }

        /// <summary>
        /// Fills form 385 with the marked clients of the full list. Existing data is cleared first:
        /// the first instance's 19 client pairs are emptied, its count is set to 0, and every
        /// further instance is deleted. Marked clients are then written 19 per instance, creating
        /// the next numbered instance when one is full, and finally Ok closes the dialog.
        /// </summary>
        private void Btn_ansok_Clicked(Object sender, RoutedEventArgs e)
        {
            int count = 0;

            //Radera gamla ansökningar
            long lForm = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(385);
            ModifyRegistry msReg = new ModifyRegistry();

            // A value of 0 means no instance of form 385 exists, and the clearing is skipped.
            if (lForm != 0)
            {
                // Clears 19 pairs of fields at offsets 10 + 4·count and 11 + 4·count: count 0
                // gives 10 and 11, and count 18 gives 82 and 83.
                while (count < 19)
                {
                    WinSkattMain.Instance.AnyForm.SetField(MainForm.MakeControlNo(385000, 10 + (4 * count)), "", lForm);
                    WinSkattMain.Instance.AnyForm.SetField(MainForm.MakeControlNo(385000, 11 + (4 * count)), "", lForm);

                    count++;
                }

                count = 0;

                WinSkattMain.Instance.AnyForm.SetField(385000098, 0, lForm);

                // Every instance after the first is deleted together with its worksheet tab.
                lForm = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(385, lForm);
                while (lForm != 0)
                {
                    WinSkattMain.Instance.DeleteForm(385, lForm, false, false);
                    WinSkattMain.Instance.DeleteTabItemToWorksheet(385, lForm, false);
                    lForm = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(385, lForm);
                }
            }

            int antalMarkerade = 0;

            // Counts all marked rows in the full list, whatever the filter shows. Comparing with
            // "True" works because bool.ToString gives "True" or "False".
            for (int i = 0; (fullDataTable != null && i < fullDataTable.Rows.Count); i++)
            {
                if (fullDataTable.Rows[i][5].ToString() == "True")
                {
                    antalMarkerade++;
                }
            }

            count = 0;
            // Filling starts again at the first instance, which is now the only one.
            lForm = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(385);

            bool isDataFilled = false;
            for (int i = 0; (fullDataTable != null && i < fullDataTable.Rows.Count); i++)
            {
                DataRow dr = fullDataTable.Rows[i];
                if (dr[5].ToString() == "True")
                {
                    // The first 19 marked clients fill the current instance. The 20th creates
                    // instance lForm + 1 and starts again at pair 0. Example: 45 marked clients
                    // fill three instances with 19, 19 and 7.
                    if (count < 19)
                    {
                        WinSkattMain.Instance.AnyForm.SetField(MainForm.MakeControlNo(385000, 10 + (4 * count)), dr[0].ToString(), lForm);
                        WinSkattMain.Instance.AnyForm.SetField(MainForm.MakeControlNo(385000, 11 + (4 * count)), dr[1].ToString(), lForm);
                        count++;
                    }
                    else
                    {
                        lForm++;
                        WinSkattMain.Instance.CreateForm(385, lForm, false);
                        WinSkattMain.Instance.CreateTabItemToWorksheet(385, lForm);
                        // Clearing isDataFilled makes the header fields get written once into each
                        // new instance.
                        isDataFilled = false;

                        count = 0;
                        WinSkattMain.Instance.AnyForm.SetField(MainForm.MakeControlNo(385000, 10 + (4 * count)), dr[0].ToString(), lForm);
                        WinSkattMain.Instance.AnyForm.SetField(MainForm.MakeControlNo(385000, 11 + (4 * count)), dr[1].ToString(), lForm);
                        count++;
                    }

                    // Each instance receives the same header data, including the total number of
                    // marked clients across all instances.
                    if (!isDataFilled)
                    {
                        //datum
                        WinSkattMain.Instance.AnyForm.SetField(385000001, DateTime.Today.ToShortDateString(), lForm);
                        //filtrerat
                        WinSkattMain.Instance.AnyForm.SetField(385000003, 1, lForm);
                        //byrnamn
                        WinSkattMain.Instance.AnyForm.SetField(385000004, GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\namn", "namn"), lForm);
                        //orgnr
                        WinSkattMain.Instance.AnyForm.SetField(385000005, GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\organisationsnummer", "organisationsnummer"), lForm);
                        //telefon
                        WinSkattMain.Instance.AnyForm.SetField(385000006, GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\telefon", "telefon"), lForm);
                        //kontaktperson
                        WinSkattMain.Instance.AnyForm.SetField(385000007, GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\kontaktperson", "kontaktperson"), lForm);
                        //namn
                        WinSkattMain.Instance.AnyForm.SetField(385000090, GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\namn", "namn"), lForm);
                        //adress
                        WinSkattMain.Instance.AnyForm.SetField(385000091, GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\adress", "adress"), lForm);
                        //postnummer + postort
                        WinSkattMain.Instance.AnyForm.SetField(385000092, GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\postnummer", "postnr") + " " + GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\postort", "ort"), lForm);
                        //skattekontorets namn
                        WinSkattMain.Instance.AnyForm.SetField(385000095, GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\skattekontor\namn", "namn"), lForm);
                        //Skattekontorets adress + postadress
                        WinSkattMain.Instance.AnyForm.SetField(385000096, GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\skattekontor\adress", "adress") + " " + GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\skattekontor\postadress", "postadress"), lForm);
                        //Antal klienter som sökts anstånd för
                        WinSkattMain.Instance.AnyForm.SetField(385000098, antalMarkerade, lForm);
                        //Kontaktperson
                        WinSkattMain.Instance.AnyForm.SetField(385000100, GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\byrauppgifter\kontaktperson", "kontaktperson"), lForm);

                        isDataFilled = true;
                    }
                }
            }

            //Update current Window
            if (WinSkattMain.Instance.ActiveForm != null)
            {
                // Refreshes the active form's controls so the written fields are shown.
                WinSkattMain.Instance.ActiveForm.UpdateCtrls();
            }

            // Ok saves the list and closes the dialog.
            Ok(sender, e);
        }

        /// <summary>
        /// Edits the clicked row's client through ByraAnsokanKlient and writes the results into the
        /// fullDataTable row in place.
        /// </summary>
        private void BtnRedigera_Click(Object sender, RoutedEventArgs e)
        {

            // The button's DataContext is a row view from currentTable; the row to edit is looked
            // up in fullDataTable by its key.
            DataRowView dr = (sender as Button).DataContext as DataRowView;
            DataRow klient = fullDataTable.Rows.Find(dr[0]);

            ByraAnsokanKlient.Open(klient, fullDataTable);

            if (!ByraAnsokanKlient.Cancel && ByraAnsokanKlient.Org != "")
            {
                // Changing Orgnr to a number another row already has throws a ConstraintException
                // on the primary key.
                klient[0] = ByraAnsokanKlient.Org;
                klient[1] = ByraAnsokanKlient.Namn;
                klient[2] = ByraAnsokanKlient.Status;
                klient[3] = ByraAnsokanKlient.AnstandDatum;
                klient[4] = ByraAnsokanKlient.Handlaggare;
                klient[5] = ByraAnsokanKlient.Sokanstand;
                klient[6] = ByraAnsokanKlient.Kundnr;
                klient[7] = "";
                klient[8] = "";
                klient[9] = ByraAnsokanKlient.TypAnstand;
                klient[10] = ByraAnsokanKlient.FilNamn;
                klient[11] = ByraAnsokanKlient.ClientApiKey;

                // As after adding a client, currentTable is rebuilt from all rows without the
                // filters, and the handler filter gains any new handler.
                currentTable = fullDataTable.Clone();
                string uniqueString = "";
                string tmp = "";
                ComboBox_handl.SelectionChanged -= new SelectionChangedEventHandler(SorteraUt_Changed);
                for (int j = 0; j < fullDataTable.Rows.Count; j++)
                {
                    DataRow dr2 = fullDataTable.Rows[j];
                    currentTable.ImportRow(dr2);

                    tmp = dr2[4].ToString();
                    if (!uniqueString.Contains("," + tmp + ","))
                    {
                        if (ComboBox_handl.Items.IndexOf(tmp) == -1)
                        {
                            ComboBox_handl.Items.Add(tmp);
                        }
                        uniqueString = uniqueString + "," + tmp + ",";
                    }
                }
                ComboBox_handl.SelectionChanged += new SelectionChangedEventHandler(SorteraUt_Changed);
                UpdateSelectedCount();
                DeklList.DataContext = currentTable;
                DeklList.UpdateLayout();
                isDirty = true;
            }
        }

        /// <summary>
        /// Removes the clicked row's client from the full list after confirmation, then shows all
        /// remaining rows without the filters.
        /// </summary>
        private void BtnTaBort_Click(Object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;
           
                if (QuickMessage.Show("Är du säker att du vill ta bort klienten ur denna lista?", "Ta bort klient", QuickMessage.Type.YESNO, QuickMessage.Image.INFORMATION) == QuickMessage.ReturnValue.YES)
                {
                    DataRowView dr = b.DataContext as DataRowView;
                    DataRow klient = fullDataTable.Rows.Find(dr[0]);

                    // Removing the row from fullDataTable alone is enough, because currentTable is
                    // rebuilt right after.
                    fullDataTable.Rows.Remove(klient);

                    currentTable = fullDataTable.Clone();
                    for (int j = 0; j < fullDataTable.Rows.Count; j++)
                    {
                        DataRow dr2 = fullDataTable.Rows[j];
                        currentTable.ImportRow(dr2);
                    }
                    UpdateSelectedCount();
                    DeklList.DataContext = currentTable;
                    DeklList.UpdateLayout();
                    isDirty = true;
                }
            
            
        }

        /// <summary>
        /// Writes a semicolon-separated file to the data folder listing each client that has an
        /// AnståndSöktDatum, as the number without hyphens and the API key. ExportBSDialog is then
        /// opened with that folder.
        /// </summary>
        private void Btn_exportBS_Click(Object sender, RoutedEventArgs e)
        {
            if (QuickMessage.Show("Denna funktion skapar en lista över vilka person-, dödsbo- samt samordningsnummer som byrån sökt anstånd för under det aktuella året. Denna lista kan du sedan importera i RaltaLia för att få rätt deadline på din tjänst Upprätta inkomstdeklaration. Vill du fortsätta?", "", QuickMessage.Type.YESNO) == QuickMessage.ReturnValue.YES)
            {
                try
                {

                    // Read directly through ModifyRegistry, without the empty-string fallback that
                    // GetRegValue adds.
                    string path = (new CoreUtilities.ModifyRegistry() { BaseRegistryKey = Registry.CurrentUser, SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data" }).Read("data");
                    // The file is written in ISO-8859-15 and overwritten on each export.
                    System.IO.StreamWriter file = new System.IO.StreamWriter(path + "\\Byråanståndsökt.csv", false, System.Text.Encoding.GetEncoding("ISO-8859-15"));
                    // The first line is a fixed tag and a fixed value separated by ';'.
                    file.Write("#ANSTAND" + ";" + "20171231");
                    file.Write(Environment.NewLine);

                    for (int i = 0; i < fullDataTable.Rows.Count; i++)
                    {
                        DataRow dr = fullDataTable.Rows[i];
                        if (dr[3].ToString() != "")
                        {
                            // Hyphens are stripped from the number, so "12-34" is written as
                            // "1234", followed by ';' and ApiNyckel.
                            file.Write(dr[0].ToString().Replace("-", "") + ";");
                            file.Write(dr[11].ToString());
                            file.Write(Environment.NewLine);
                        }
                    }
                    file.Close();

                    ExportBSDialog.Open(path);

                }
                catch
                {
                    // Any failure while writing is reported as one generic message.
                    QuickMessage.Show("Fel vid export!", "Fel", QuickMessage.Type.OK);
                }


            }
        }

        /// <summary>
        /// Saves the list and closes the dialog; WindowClosed also calls it. The storage radio
        /// button chooses between cloud and local saving and is stored as ClientListStoreLocally.
        /// It returns without copying the list or closing only when a cloud save needs a login that
        /// fails.
        /// </summary>
        private void Ok(Object sender, RoutedEventArgs e)
        {

            if (rbMoln.IsChecked == true)
            {
                WinSkattMain.Instance.ClientListStoreLocally = false;
                // A cloud save is offered only when the list has changed.
                if (isDirty)
                {
                    if (QuickMessage.Show("Vill du spara klientlistan till molnet?", "Spara klientlistan?", QuickMessage.Type.YESNO, QuickMessage.Image.EXCLAMATION) == QuickMessage.ReturnValue.YES)
                    {
                        if (!WinSkattCloudManager.Instance.IsConnected())
                        {
                            CloudLogin.Open();
                        }
                        if (WinSkattCloudManager.Instance.IsConnected())
                        {

                            

                            // The properties are read again at save time, since another user may
                            // have claimed the list after this dialog loaded it.
                            Dictionary<string, object> filePropertiesFromCloud = WinSkattCloudManager.Instance.GetFilePropertiesFromCloud(@"klientlistaAnståndCloud.pg");   // get properties
                            string usedBy = WinSkattCloudManager.Instance.GetFilePropertyValue(filePropertiesFromCloud, "usedBy");
                            // The same usedBy handshake as in Initialize: another user's name
                            // prompts a question about taking over. Yes claims the list; no clears
                            // ClientListCloudOwner, so nothing is uploaded.
                            if (usedBy != "" && usedBy != WinSkattCloudManager.Instance.currentUserName + " " + WinSkattCloudManager.Instance.currentUserLastName)
                            {
                                if (QuickMessage.Show("Klientlistan som är lagrad i molnet används av " + usedBy + ".\n" +
                                                              "Är ingen annan användare inne i klientlistan kan ni ta bort skrivskyddet för att kunna spara listan.\n" +
                                                              "Vill ni ta bort skrivskyddet?"
                                                             , "Skrivskyddad fil", QuickMessage.Type.YESNO, QuickMessage.Image.EXCLAMATION) == QuickMessage.ReturnValue.YES)
                                {
                                    WinSkattCloudManager.Instance.SetFilePropertyValue(filePropertiesFromCloud, "usedBy", WinSkattCloudManager.Instance.currentUserName + " " + WinSkattCloudManager.Instance.currentUserLastName);
                                    WinSkattCloudManager.Instance.SetFileProperties_internal("klientlistaAnståndCloud.pg", filePropertiesFromCloud);
                                    WinSkattMain.Instance.ClientListCloudOwner = true;
                                }
                                else
                                {
                                    WinSkattMain.Instance.ClientListCloudOwner = false;
                                }
                            }

                            // A list not yet in the cloud (no properties) or one marked free is
                            // claimed without asking. When usedBy already names this user, neither
                            // branch runs and ClientListCloudOwner keeps the value set when the
                            // list was loaded.
                            if (filePropertiesFromCloud.Count == 0 || usedBy == "")
                            {
                                WinSkattCloudManager.Instance.SetFilePropertyValue(filePropertiesFromCloud, "usedBy", WinSkattCloudManager.Instance.currentUserName + " " + WinSkattCloudManager.Instance.currentUserLastName);
                                WinSkattCloudManager.Instance.SetFileProperties_internal("klientlistaAnståndCloud.pg", filePropertiesFromCloud);
                                WinSkattMain.Instance.ClientListCloudOwner = true;
                            }

                            // Upload sequence: write the XML to a temporary file, pass it through
                            // FileUtilities.EncryptFile to the list file name, upload, then remove
                            // both local files.
                            if (WinSkattMain.Instance.ClientListCloudOwner)
                            {
                                string path = GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data", "data");
                                fullDataTable.WriteXml(path + "\\klientlistaTmp.xml");

                                FileUtilities.EncryptFile(path + "\\klientlistaTmp.xml", path + "\\klientlistaAnståndCloud.pg");
                                WinSkattCloudManager.Instance.UploadFileToCloud(path + "\\klientlistaAnståndCloud.pg", "", true);
                                FileUtilities.DeleteFile(path + "\\klientlistaTmp.xml");

                                FileUtilities.DeleteFile(path + "\\klientlistaAnståndCloud.pg");
                            }

                        }
                        else
                        {
                            // Returning here skips the copy to WinSkattMain.Instance, leaves
                            // Cancel true and does not call Close.
                            QuickMessage.Show("Du måste vara inloggad för att kunna spara listan");
                            return;
                        }
                    }
                }
            }
            else
            {
                // Local saving: with no list file yet, saving is offered even when nothing
                // changed; with an existing file, only when isDirty is set.
                WinSkattMain.Instance.ClientListStoreLocally = true;

                string path = GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data", "data");

                string saveMsg = "";
                if (!File.Exists(path + "\\klientlistaAnstånd.pg"))
                {
                    saveMsg = "Vill du spara klientlistan till din lokala deklarationsmapp?";
                }
                else
                {
                    if (isDirty)
                    {
                        saveMsg = "Vill du uppdatera klientlistan i din lokala deklarationsmapp?";

                        // When the file is locked and this session does not own the lock, the user
                        // is asked whether to remove the protection. Declining clears saveMsg, so
                        // no save is offered.
                        if (FileUtilities.IsLockedFile(path + "\\klientlistaAnstånd.pg") && WinSkattMain.Instance.ClientListLocalOwner == false &&
                                QuickMessage.Show("Klientlistan som är lagrad i din deklarationsmapp är låst av en annan användare eller så är dokumentet skrivskyddat.\n" +
                                                  "Är ingen annan användare inne i dokumentet kan ni ta bort skrivskyddet\n" +
                                                  "Vill ni ta bort skrivskyddet?"
                                                 , "Skrivskyddad fil", QuickMessage.Type.YESNO, QuickMessage.Image.EXCLAMATION) != QuickMessage.ReturnValue.YES)
                            saveMsg = "";
                    }
                }

                if (saveMsg != "")
                {

                    if (QuickMessage.Show(saveMsg, "Spara klientlistan?", QuickMessage.Type.YESNO, QuickMessage.Image.EXCLAMATION) == QuickMessage.ReturnValue.YES)
                    {
                        // The file is unlocked before writing and locked again afterwards, so it
                        // stays held by this session.
                        FileUtilities.UnLockFile(path + "\\klientlistaAnstånd.pg");
                        fullDataTable.WriteXml(path + "\\klientlistaTmp.xml");
                        FileUtilities.EncryptFile(path + "\\klientlistaTmp.xml", path + "\\klientlistaAnstånd.pg");
                        FileUtilities.DeleteFile(path + "\\klientlistaTmp.xml");
                        FileUtilities.LockFile(path + "\\klientlistaAnstånd.pg");
                    }
                    // Set after the save question whatever the answer.
                    WinSkattMain.Instance.ClientListLocalOwner = true;

                    
                }
            }

            // A fresh copy of the full list, not the same table, is stored on
            // WinSkattMain.Instance, and Initialize reads it first on the next opening.
            WinSkattMain.Instance.KlientListaAnstandTable = fullDataTable.Clone();
            for (int j = 0; j < fullDataTable.Rows.Count; j++)
            {
                DataRow dr = fullDataTable.Rows[j];
                WinSkattMain.Instance.KlientListaAnstandTable.ImportRow(dr);
            }
            // Clearing isDirty and setting Cancel to false record a completed save path before the
            // window closes.
            isDirty = false;
            Cancel = false;
            Close();
        }
    }
}
