/*
 * Dialog that lists declaration files from the local data folder or from cloud storage, lets the
 * user filter and mark them, and writes the marked ones into the tax agency's SRU export files
 * BLANKETTER.SRU and INFO.SRU. Initialize builds fullDataTable once through SRULista or
 * SRUList_Cloud. SorteraUt then copies the rows that pass the current filters into currentTable,
 * and marking, sorting, printing and export all read that table. Because currentTable holds
 * copies, every mark change is written to both tables, and fullDataTable rows are found by their
 * file-name primary key. The number of marked rows is kept as text in tb_antal_mark and parsed
 * again by DoExportSRU and the export loops. After a successful export, each file's status and
 * export date are written back to the file or its cloud properties, to the client database and,
 * when an API key exists, to a web service.
 */
namespace WinSkattDialogs
{
    using CoreCloudManager;
    using CoreFormModel;
    using CoreInfo;
    using CorePrintEngine;
    using CoreSharedResources;
    using CoreSharedResources.Dialogs;
    using CoreUtilities;
    using DocumentSettings;
    using static Forms.P_BILAGEHANTERARE;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using WinSkatt;
    using WinSkattExportSRU;
    using WinSkattFaab;
    using WinSkattInfo;
    using WinSkattMainClass;

    public partial class ExportSRU : Window
    {
        /// <summary>
        /// Set only while Open's ShowDialog runs, so other code can reach the open dialog; it is
        /// reset to null once the dialog closes.
        /// </summary>
        public static ExportSRU instance = null;
        /// <summary>
        /// Every listed file, built once by SRULista or SRUList_Cloud. Column 8 (file name) is its
        /// primary key, so rows can be located with Rows.Find.
        /// </summary>
        private DataTable fullDataTable;
        /// <summary>
        /// Shared result flag. Each new dialog resets it to true, and only Ok sets it to false, so
        /// any other way of closing reads as cancelled.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// Filtered copy of fullDataTable made by SorteraUt. It stays null until SorteraUt first
        /// runs, and the methods that loop over it assume it exists.
        /// </summary>
        private DataTable currentTable;
        /// <summary>
        /// True when a generic database connection could be obtained; it gates the status question
        /// and every database write-back.
        /// </summary>
        private bool dbConnected;
        /// <summary>
        /// Captured once in Initialize; for the dialog's lifetime it chooses cloud listing and
        /// export over the local folder.
        /// </summary>
        private bool isUsingCloud;

        public ExportSRU()
        {
            this.InitializeComponent();
            // Registers the window with the zoom manager; WindowClosed deregisters it.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Resets the shared flag so a previous dialog's result cannot leak into this one.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // The owner is the main window when that window owns no others. Otherwise it is the
            // last entry of the main window's owned-window list, so this dialog attaches to the
            // most recently added owned window.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                base.Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                base.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Creates, fills and shows the dialog modally. Initialize must run before ShowDialog
        /// because it builds the tables the window displays.
        /// </summary>
        public static void Open()
        {
            instance = new ExportSRU();
            instance.Initialize();
            instance.ShowDialog();
            instance = null;
        }

        private void Initialize()
        {
            // The connection check must come before SRULista, which reads dbConnected to decide
            // whether to offer the status update.
            this.dbConnected = false;
            if (CoreDataBase.DataBase.GetGenericConnection(CoreDataBase.DataBase.GetDataBaseType()) != null)
            {
                this.dbConnected = true;
            }
            this.isUsingCloud = WinSkattCloudManager.Instance.IsConnected();
            this.SRULista(true);
            this.SetSokvag();
            // The default date filter spans from one year ago to today; SorteraUt compares these
            // limits against each row's changed date.
            this.DatumFran.Text = DateTime.Now.AddYears(-1).ToShortDateString();
            this.DatumTill.Text = DateTime.Now.ToShortDateString();
            this.ComboBox_Urval.SelectedIndex = 0;
            this.ComboBox_SorteraUt.SelectedIndex = 0;
            // Builds currentTable from the freshly loaded fullDataTable, using the default combo
            // selections set just above.
            this.SorteraUt(this.DatumFran.Text, this.DatumTill.Text);
            // Browsing for a data folder has no meaning against cloud storage, so the button is
            // disabled there.
            this.btn_bladdra.IsEnabled = !this.isUsingCloud;
        }

        /// <summary>
        /// Reads a string from the current user's registry hive. A missing value comes back as an
        /// empty string, never null, and callers rely on this when they check Length or compare
        /// with "".
        /// </summary>
        private string GetRegValue(string subKey, string key)
        {
            ModifyRegistry registry = new ModifyRegistry();
            registry.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
            registry.SubKey = subKey;
            if (registry.Read(key) == null)
            {
                return "";
            }
            return registry.Read(key);
        }

        private void SetRegValue(string subKey, string key, string value)
        {
            ModifyRegistry registry = new ModifyRegistry();
            registry.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
            registry.SubKey = subKey;
            registry.Write(key, value);
        }

        /// <summary>
        /// Shows the data folder in tb_sokvag, or a fixed label when connected to the cloud.
        /// </summary>
        private void SetSokvag()
        {
            if (WinSkattCloudManager.Instance.IsConnected())
            {
                this.tb_sokvag.Text = "Moln";
            }
            else
            {
                string regValue = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data", "data");
                // Paths longer than 55 characters are shortened from the left: a 70-character path
                // shows "..." plus its last 55 characters. The tooltip always keeps the full path.
                if (regValue.Length > 0x37)
                {
                    this.tb_sokvag.Text = "..." + regValue.Substring(regValue.Length - 0x37);
                    this.tb_sokvag.ToolTip = regValue;
                }
                else
                {
                    this.tb_sokvag.Text = regValue;
                    this.tb_sokvag.ToolTip = regValue;
                }
            }
        }

        /// <summary>
        /// Marks one local declaration file as exported: it loads all the file's objects, updates
        /// the status fields, saves the file back and mirrors the change into the metadata store
        /// and the client database. Any exception in the sequence is caught and ignored, so a file
        /// that cannot be read or written stays as it was and no message is shown.
        /// </summary>
        private void SetStatusAndDateExported(string fileName, bool setTillSKM)
        {
            try
            {
                BasInfo basinfo = new BasInfo();
                FormModel model = new FormModel();
                WinSkattAppData appdata = new WinSkattAppData();
                WinSkattDocSettings docSettings = new WinSkattDocSettings();
                CoreTableModel.TableModel sfu = new CoreTableModel.TableModel();
                List<ForetagFAAB> list = new List<ForetagFAAB>();
                List<DeklarationObjects> list2 = new List<DeklarationObjects>();
                if (WinSkattMain.Instance.GetObjectsFromFile(fileName, ref basinfo, ref model, ref appdata, ref docSettings, ref sfu, ref list, ref list2, false))
                {
                    FileInfo info = new FileInfo(fileName);
                    // The timestamp is captured before saving so it can be put back afterwards.
                    // Both the list's changed column and the stale-metadata check in SRULista use
                    // LastWriteTime.
                    DateTime lastWriteTime = info.LastWriteTime;
                    WebServices services = new WebServices();
                    // Fallback period used when the file has no accounting year. Otherwise the
                    // part after the first hyphen of RakenAr is reformatted with hyphens, so
                    // RakenAr must hold a hyphenated start-end pair.
                    string period = "2017-12-31";
                    if (appdata.RakenAr.Length != 0)
                    {
                        period = CoreCommonTypes.Date.DateWithHyphen(appdata.RakenAr.Split(new char[] { '-' })[1]);
                    }
                    // The web service hears about the SRU export only for files that have a client
                    // API key; the extra DLD status is sent further down when the status is set to
                    // submitted.
                    if (appdata.ClientAPIKey != "")
                    {
                        services.UpdateStatusByraStod(appdata.ClientAPIKey, "UPPI", period, "SRU");
                    }
                    if (setTillSKM)
                    {
                        // Status code 8 maps to "Lämnad till SKV" in GetStatus.
                        appdata.Status = "8";
                        appdata.DatumTillSKM = DateTime.Today.Date.ToShortDateString();
                        if (appdata.ClientAPIKey != "")
                        {
                            services.UpdateStatusByraStod(appdata.ClientAPIKey, "UPPI", period, "DLD");
                        }
                    }
                    appdata.SRULamnad = true;
                    appdata.DatumSRULamnad = DateTime.Today.Date.ToShortDateString();
                    WinSkattMain.Instance.SaveObjectsToFile(fileName, basinfo, model, appdata, docSettings, sfu, list, list2);
                    // Restoring the timestamp hides the save from the date filters and from the
                    // stale-metadata comparison.
                    info.LastWriteTime = lastWriteTime;
                    WinSkattMain.deklarationFileMetaDataReader reader = new WinSkattMain.deklarationFileMetaDataReader();
                    // The metadata store is refreshed only when its metadata file already exists
                    // in the file's folder; the store is opened for the sk7 extension.
                    if (File.Exists(info.Directory + @"\" + reader.MetadataFileName()))
                    {
                        new FileMetadataStore(info.Directory.ToString(), ".sk7".Replace(".", ""), reader, false).AddUpdateFileInfo(reader.CreateMetadataFromFile(info.FullName), true);
                    }
                    // The client database row is updated only when a database is connected, the
                    // file is flagged NotWK and a row exists for the person number.
                    if (this.dbConnected)
                    {
                        if (appdata.NotWK)
                        {
                            DataRow appData = null;
                            appData = CoreDataBase.DataBase.GetAppData(basinfo.PersonNo, "winskatt");
                            if (appData != null)
                            {
                                if (setTillSKM)
                                {
                                    appData["Status"] = "8";
                                    appData["DatumLamnadTillSKM"] = DateTime.Today.Date.ToShortDateString();
                                }
                                appData["SRULamnad"] = true;
                                appData["DatumSRULamnad"] = DateTime.Today.Date.ToShortDateString();
                                CoreDataBase.DataBase.SetAppData(appData);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds fullDataTable from every sk7 file in the configured data folder, or from the
        /// cloud via SRUList_Cloud, and binds it to the list. With askStatus and a database
        /// connection, it may first offer to overwrite each file's status fields with those stored
        /// in the client database, which rewrites the files.
        /// </summary>
        private void SRULista(bool askStatus = false)
        {
            bool updateFromKlient = false;
            // Without a database connection there is nowhere to fetch statuses from, so the
            // question is suppressed.
            if (askStatus && !this.dbConnected)
            {
                askStatus = false;
            }
            // The offer requires the statusExportSRU setting to be "1" and a Yes answer. A second
            // Yes is then required before updateFromKlient becomes true.
            if ((askStatus && (WinSkattMain.Instance.GetRegistry(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar").Read("statusExportSRU") == "1")) && (QuickMessage.Show("Vill du uppdatera filerna med status från BL Klient, detta alternativ kan ta tid om du har många klienter?", "BL Skatt 2017.7.103", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "NEJ") == QuickMessage.ReturnValue.Yes))
            {
                if (QuickMessage.Show("Är du säker? De status som finns i BL Klient på respektive kund kommer då att ersätta de statusfält som har satts i BL Skatt.", "BL Skatt 2017.7.103", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "NEJ") == QuickMessage.ReturnValue.Yes)
                {
                    updateFromKlient = true;
                }
                else
                {
                    updateFromKlient = false;
                }
            }
            this.fullDataTable = new DataTable("SRU");
            // Columns are addressed by index throughout the class: 0 Orgnr, 1 Namn, 2 Status, 3
            // Ändrad, 4 Exporterad, 5 Exporteras (the mark), 6 LamnasViaSRU, 7
            // ContainsExportForms, 8 FilNamn, 9 Rad, 10 Period. The name and type arrays must stay
            // the same length and in step.
            string[] strArray = new string[] { "Orgnr", "Namn", "Status", "Ändrad", "Exporterad", "Exporteras", "LamnasViaSRU", "ContainsExportForms", "FilNamn", "Rad", "Period" };
            object[] objArray = new object[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(bool), typeof(bool), typeof(string), typeof(int), typeof(string) };
            for (int i = 0; i < objArray.Length; i++)
            {
                this.fullDataTable.Columns.Add(strArray[i], (Type) objArray[i]);
            }
            // FilNamn is the primary key, so Rows.Find can locate a row by file name, and adding
            // two rows with the same file name throws.
            this.fullDataTable.PrimaryKey = new DataColumn[] { this.fullDataTable.Columns[8] };
            this.fullDataTable.AcceptChanges();
            if (this.isUsingCloud)
            {
                Mouse.SetCursor(Cursors.Wait);
                this.SRUList_Cloud(askStatus, updateFromKlient);
                Mouse.SetCursor(Cursors.Arrow);
            }
            else
            {
                // Parallel lists, one per column, filled file by file and joined into rows
                // afterwards. Each accepted file must add exactly one entry to every list, or the
                // rows go out of step.
                List<string> list = new List<string>();
                List<string> list2 = new List<string>();
                List<string> list3 = new List<string>();
                List<string> list4 = new List<string>();
                List<string> list5 = new List<string>();
                List<bool> list6 = new List<bool>();
                List<bool> list7 = new List<bool>();
                List<bool> list8 = new List<bool>();
                List<string> list9 = new List<string>();
                List<string> list10 = new List<string>();
                FileMetadataStore store = null;
                List<string> nameList = new List<string>();
                // Fast listing reads cached metadata instead of opening each file. It is used only
                // when the usemetadatafile setting is "1" and no status update was requested, so
                // the update path always loads the full file objects.
                bool flag2 = ((CoreMain.MainCore.Instance.GetRegistry(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar").Read("usemetadatafile") == "1") && !updateFromKlient) ? true : false;
                try
                {
                    string regValue = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data", "data");
                    if (flag2)
                    {
                        WinSkattMain.deklarationFileMetaDataReader reader = new WinSkattMain.deklarationFileMetaDataReader();
                        store = new FileMetadataStore(regValue, ".sk7".Replace(".", ""), reader, false);
                    }
                    DateTime now = DateTime.Now;
                    // Only the top level of the folder is scanned, and only names ending in .sk7
                    // are used.
                    string[] files = Directory.GetFiles(regValue);
                    int currentElement = 0;
                    if (updateFromKlient)
                    {
                        LoadingDlg.Open(files.Length, false, "Uppdaterar filer med status...");
                    }
                    else
                    {
                        LoadingDlg.Open(files.Length, false, "Skapar lista med filer...");
                    }
                    foreach (string str2 in files)
                    {
                        if (str2.EndsWith(".sk7"))
                        {
                            FileInfo info = new FileInfo(str2);
                            string item = info.DirectoryName + @"\" + info.Name;
                            nameList.Add(info.FullName);
                            BasInfo basinfo = new BasInfo();
                            FormModel model = new FormModel();
                            WinSkattAppData appdata = new WinSkattAppData();
                            WinSkattDocSettings docSettings = new WinSkattDocSettings();
                            CoreTableModel.TableModel sfu = new CoreTableModel.TableModel();
                            List<ForetagFAAB> list12 = new List<ForetagFAAB>();
                            List<DeklarationObjects> list13 = new List<DeklarationObjects>();
                            string personNo = "";
                            string name = "";
                            string status = "";
                            string str6 = "";
                            string str7 = "";
                            bool lamnasViaSru = false;
                            bool containsFormForExportSRU = false;
                            string str10 = "";
                            if (flag2)
                            {
                                List<object> metaDataAsList = new List<object>();
                                // Metadata list positions used here: 1 org number, 2 name, 4
                                // status code, 5 changed date, 6 LamnasViaSRU flag, 7 export date,
                                // 8 contains-export-forms flag, 9 period.
                                metaDataAsList = ((WinSkattMain.deklarationFileMetadata) store.GetFileInfo(item, true)).GetInfo();
                                string r = metaDataAsList[5].ToString();
                                string str12 = info.LastWriteTime.ToShortDateString();
                                // When the cached changed date differs from the file's current
                                // last-write date, the entry is stale. It is then rebuilt from the
                                // file, provided the metadata file exists in that folder.
                                if (r != str12)
                                {
                                    WinSkattMain.deklarationFileMetaDataReader reader2 = new WinSkattMain.deklarationFileMetaDataReader();
                                    if (File.Exists(info.Directory + @"\" + reader2.MetadataFileName()))
                                    {
                                        store.AddUpdateFileInfo(reader2.CreateMetadataFromFile(info.FullName), true);
                                        metaDataAsList = ((WinSkattMain.deklarationFileMetadata) store.GetFileInfo(item, true)).GetInfo();
                                    }
                                }
                                personNo = metaDataAsList[1].ToString();
                                name = metaDataAsList[2].ToString();
                                status = (metaDataAsList[4].ToString() == "") ? "Ej Påbörjad" : this.GetStatus(metaDataAsList[4].ToString());
                                str6 = metaDataAsList[5].ToString();
                                // Flags are stored as text, so only the exact string "1" counts as
                                // true.
                                lamnasViaSru = metaDataAsList[6].ToString() == "1";
                                str7 = metaDataAsList[7].ToString();
                                containsFormForExportSRU = metaDataAsList[8].ToString() == "1";
                                str10 = metaDataAsList[9].ToString();
                            }
                            else
                            {
                                try
                                {
                                    // A file that fails to load, whether the call returns false or
                                    // throws, is skipped and gets no row.
                                    if (!WinSkattMain.Instance.GetObjectsFromFile(str2, ref basinfo, ref model, ref appdata, ref docSettings, ref sfu, ref list12, ref list13, false))
                                    {
                                        continue;
                                    }
                                }
                                catch
                                {
                                    continue;
                                }
                                personNo = basinfo.PersonNo;
                                name = basinfo.Name;
                                status = (appdata.Status == "") ? "Ej Påbörjad" : this.GetStatus(appdata.Status);
                                str6 = File.GetLastWriteTime(str2).ToShortDateString();
                                str7 = CoreCommonTypes.Date.DateWithHyphen(appdata.DatumSRULamnad);
                                lamnasViaSru = appdata.LamnasViaSRU;
                                containsFormForExportSRU = appdata.ContainsFormForExportSRU;
                                str10 = WinSkattMain.GetPeriod(appdata.RakenAr, basinfo.PersonNo, true);
                            }
                            DataRow selectedRow = null;
                            // In the fast path basinfo and appdata stay empty. This branch needs
                            // updateFromKlient, which turns the fast path off, so here both always
                            // come from the loaded file.
                            if ((updateFromKlient && appdata.NotWK) && CoreDataBase.DataBase.AppDataExist(basinfo.PersonNo, "winskatt"))
                            {
                                selectedRow = CoreDataBase.DataBase.GetAppData(basinfo.PersonNo, "winskatt");
                                if (selectedRow != null)
                                {
                                    // The client database's status and dates replace the file's
                                    // own and are saved into the file. The last-write time is then
                                    // restored and the metadata store refreshed, the same way as
                                    // in SetStatusAndDateExported.
                                    status = this.GetStatus(selectedRow["Status"].ToString());
                                    appdata.Status = selectedRow["Status"].ToString();
                                    str7 = selectedRow["DatumSRULamnad"].ToString();
                                    appdata.DatumSRULamnad = str7;
                                    appdata.DatumPoborjad = selectedRow["DatumPaborjad"].ToString();
                                    appdata.DatumFardig = selectedRow["DatumFardig"].ToString();
                                    appdata.DatumHosKlient = selectedRow["DatumHosKlient"].ToString();
                                    appdata.DatumUnderskriven = selectedRow["DatumUnderskriven"].ToString();
                                    appdata.DatumTillSKM = selectedRow["DatumLamnadTillSKM"].ToString();
                                    appdata.DatumAnstandEnligtPlan = selectedRow["AnstandsDatumEnligtPlan"].ToString();
                                    appdata.DatumAnstandIndividuellt = selectedRow["AnstandsDatumIndividuellt"].ToString();
                                    DateTime lastWriteTime = info.LastWriteTime;
                                    WinSkattMain.Instance.SaveObjectsToFile(str2, basinfo, model, appdata, docSettings, sfu, list12, list13);
                                    info.LastWriteTime = lastWriteTime;
                                    WinSkattMain.deklarationFileMetaDataReader reader3 = new WinSkattMain.deklarationFileMetaDataReader();
                                    if (File.Exists(info.Directory + @"\" + reader3.MetadataFileName()))
                                    {
                                        new FileMetadataStore(info.Directory.ToString(), ".sk7".Replace(".", ""), reader3, false).AddUpdateFileInfo(reader3.CreateMetadataFromFile(info.FullName), true);
                                    }
                                }
                            }
                            LoadingDlg.SetCurrentElement(currentElement);
                            list.Add(personNo);
                            list2.Add(name);
                            list3.Add(status);
                            list4.Add(str6);
                            list5.Add(str7);
                            // Every file starts unmarked; only the user sets marks afterwards.
                            list6.Add(false);
                            list7.Add(lamnasViaSru);
                            list8.Add(containsFormForExportSRU);
                            list9.Add(info.Name);
                            // The " INK1" suffix is dropped so the column holds only the period,
                            // which MarkAll and SorteraUt compare against P1 to P4.
                            list10.Add(str10.Replace(" INK1", ""));
                        }
                    }
                    LoadingDlg.ForceClose();
                    TimeSpan span = DateTime.Now - now;
                    // The hint about fast listing appears only after a full scan without a status
                    // update, and only when the Seconds part of the elapsed time exceeds 10.
                    if (((span.Seconds > 10) && !flag2) && !updateFromKlient)
                    {
                        QuickMessage.Show("Du kan snabba upp inläsningen genom att bocka för \n \"Använd snabbinläsning vid listning av dokument\" \n under Inställningar -> Övriga inställningar. ");
                    }
                    // The store receives the file paths seen in this scan and is then saved. This
                    // step is skipped when the store was not used or no sk7 file was found.
                    if ((store != null) && (Enumerable.Count<string>(nameList) > 0))
                    {
                        store.CleanupList(nameList);
                        store.Save();
                    }
                }
                catch (IOException exception)
                {
                    // An I/O or argument error, for example from an invalid data folder path, is
                    // shown in full. Rows collected before the error are still added below.
                    QuickMessage.Show(exception.ToString());
                }
                catch (ArgumentException exception)
                {
                    QuickMessage.Show(exception.ToString());
                }
                for (int i = 0; i < list2.Count; i++)
                {
                    // Entries with an empty org number get no row. Rad is the list position plus
                    // one, so skipped entries leave gaps that SorteraUt later renumbers.
                    if ((list[i] == null) || (list[i] != ""))
                    {
                        DataRow row = this.fullDataTable.NewRow();
                        row[0] = list[i];
                        row[1] = list2[i];
                        row[2] = list3[i];
                        row[3] = list4[i];
                        row[4] = list5[i];
                        row[5] = list6[i];
                        row[6] = list7[i];
                        row[7] = list8[i];
                        row[8] = list9[i];
                        row[9] = i + 1;
                        row[10] = list10[i];
                        this.fullDataTable.Rows.Add(row);
                    }
                }
                list.Clear();
                list2.Clear();
                list3.Clear();
                list4.Clear();
                list5.Clear();
                list6.Clear();
                list7.Clear();
                list8.Clear();
                list9.Clear();
                list10.Clear();
                // This binding to the full table is replaced when the caller runs SorteraUt and
                // binds the filtered copy instead.
                this.SRUList.DataContext = this.fullDataTable;
                this.SRUList.UpdateLayout();
            }
        }

        /// <summary>
        /// Cloud counterpart of the local listing. It reads each cloud file's property dictionary
        /// instead of opening the file and fills the same columns.
        /// </summary>
        private void SRUList_Cloud(bool askStatus, bool updateFromKlient)
        {
            List<string> list = new List<string>();
            List<string> list2 = new List<string>();
            List<string> list3 = new List<string>();
            List<string> list4 = new List<string>();
            List<string> list5 = new List<string>();
            List<bool> list6 = new List<bool>();
            List<bool> list7 = new List<bool>();
            List<bool> list8 = new List<bool>();
            List<string> list9 = new List<string>();
            List<string> list10 = new List<string>();
            // askStatus is not used here; updateFromKlient alone decides whether statuses are
            // pulled from the client database.
            List<CloudManager.FileFromCloud> fileList = WinSkattCloudManager.Instance.GetAllFenraRexFiles(true);
            int currentElement = 0;
            if (updateFromKlient)
            {
                LoadingDlg.Open(fileList.Count, false, "Uppdaterar filer med status...");
            }
            else
            {
                LoadingDlg.Open(fileList.Count, false, "Skapar lista med filer...");
            }
            for (int i = 0; i < fileList.Count; i++)
            {
                LoadingDlg.SetCurrentElement(currentElement++);
                Dictionary<string, object> properties = fileList[i].properties;
                object obj2;
                string key = "";
                string str2 = "";
                string str3 = "";
                string item = "";
                string str5 = "";
                bool flag = false;
                bool flag2 = false;
                string str6 = "";
                string str7 = "";
                // A missing property leaves its default: an empty string or a false flag.
                if (properties.TryGetValue("orgNum", out obj2))
                {
                    key = obj2.ToString();
                }
                if (properties.TryGetValue("fName", out obj2))
                {
                    str2 = obj2.ToString();
                }
                if (properties.TryGetValue("status", out obj2))
                {
                    str3 = this.GetStatus(obj2.ToString());
                }
                // lastModified is cut at the first space, which keeps only the date part of the
                // timestamp.
                item = fileList[i].lastModified;
                item = item.Split(new char[] { ' ' })[0];
                if (properties.TryGetValue("datumSRULamnad", out obj2))
                {
                    str5 = CoreCommonTypes.Date.DateWithHyphen(obj2.ToString());
                }
                if (properties.TryGetValue("lamnasViaSRU", out obj2))
                {
                    flag = obj2.ToString() == "1";
                }
                if (properties.TryGetValue("containsFormForExportSRU", out obj2))
                {
                    flag2 = obj2.ToString() == "1";
                }
                if (properties.TryGetValue("rakenAr", out obj2))
                {
                    str6 = WinSkattMain.GetPeriod(obj2.ToString(), key, true);
                }
                if (properties.TryGetValue("notWK", out obj2))
                {
                    str7 = obj2.ToString();
                }
                DataRow row = null;
                // Statuses are pulled from the client database only for files whose notWK property
                // is "1" and that have a row there. The updated dictionary is written back as the
                // cloud file's properties.
                if (((updateFromKlient && (str7 == "1")) && CoreDataBase.DataBase.AppDataExist(key, "winskatt")) && (row = CoreDataBase.DataBase.GetAppData(key, "winskatt")) != null)
                {
                    str3 = this.GetStatus(row["Status"].ToString());
                    properties["status"] = row["Status"].ToString();
                    str5 = row["DatumSRULamnad"].ToString();
                    properties["datumPoborjad"] = row["DatumPaborjad"].ToString();
                    properties["datumFardig"] = row["DatumFardig"].ToString();
                    properties["datumHosKlient"] = row["DatumHosKlient"].ToString();
                    properties["datumUnderskriven"] = row["DatumUnderskriven"].ToString();
                    properties["datumTillSKM"] = row["DatumLamnadTillSKM"].ToString();
                    properties["datumAnstandEnligtPlan"] = row["AnstandsDatumEnligtPlan"].ToString();
                    properties["datumAnstandIndividuellt"] = row["AnstandsDatumIndividuellt"].ToString();
                    WinSkattCloudManager.Instance.SetFileProperties_internal(fileList[i].name, properties);
                }
                list.Add(key);
                list2.Add(str2);
                list3.Add(str3);
                list4.Add(item);
                list5.Add(str5);
                list6.Add(false);
                list7.Add(flag);
                list8.Add(flag2);
                // The cloud file name fills FilNamn, and Export_Cloud uses it to download and save
                // the file.
                list9.Add(fileList[i].name);
                list10.Add(str6.Replace(" INK1", ""));
            }
            LoadingDlg.ForceClose();
            for (int j = 0; j < list2.Count; j++)
            {
                // Same filter as the local path: entries with an empty org number are dropped, and
                // Rad is the list index plus one.
                if ((list[j] == null) || (list[j] != ""))
                {
                    DataRow row2 = this.fullDataTable.NewRow();
                    row2[0] = list[j];
                    row2[1] = list2[j];
                    row2[2] = list3[j];
                    row2[3] = list4[j];
                    row2[4] = list5[j];
                    row2[5] = list6[j];
                    row2[6] = list7[j];
                    row2[7] = list8[j];
                    row2[8] = list9[j];
                    row2[9] = j + 1;
                    row2[10] = list10[j];
                    this.fullDataTable.Rows.Add(row2);
                }
            }
            list.Clear();
            list2.Clear();
            list3.Clear();
            list4.Clear();
            list5.Clear();
            list6.Clear();
            list7.Clear();
            list8.Clear();
            list9.Clear();
            list10.Clear();
            this.SRUList.DataContext = this.fullDataTable;
            this.SRUList.UpdateLayout();
        }

        /// <summary>
        /// Translates in both directions between stored status codes and display texts: "8" gives
        /// "Lämnad till SKV", and "Lämnad till SKV" gives "8". Any other input, including an empty
        /// string, yields "Ej påbörjad", so an unknown code is shown as not started.
        /// </summary>
        private string GetStatus(string status)
        {
            if (status == "32")
            {
                return "Ej påbörjad";
            }
            if (status == "0")
            {
                return "Påbörjad";
            }
            if (status == "1")
            {
                return "Klar";
            }
            if (status == "8")
            {
                return "Lämnad till SKV";
            }
            if (status == "4")
            {
                return "Underskriven";
            }
            if (status == "2")
            {
                return "Hos klient";
            }
            if (status == "Ej påbörjad")
            {
                return "32";
            }
            if (status == "Påbörjad")
            {
                return "0";
            }
            if (status == "Klar")
            {
                return "1";
            }
            if (status == "Lämnad till SKV")
            {
                return "8";
            }
            if (status == "Underskriven")
            {
                return "4";
            }
            if (status == "Hos klient")
            {
                return "2";
            }
            return "Ej påbörjad";
        }

        /// <summary>
        /// Rebuilds the context menu on every selection change. All four items route to Mark, which
        /// tells them apart by header text, so header texts here and in Mark must stay identical.
        /// </summary>
        private void SRUListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.SRUCanvas.ContextMenu == null)
            {
                this.SRUCanvas.ContextMenu = new ActiproSoftware.Windows.Controls.Ribbon.Controls.ContextMenu();
            }
            this.SRUCanvas.ContextMenu.Items.Clear();
            this.SRUCanvas.ContextMenu.Closed += new RoutedEventHandler(this.ContextMenu_Closed);
            MenuItem item = new MenuItem();
            item.Header = "Markera";
            item.Click += new RoutedEventHandler(this.Mark);
            this.SRUCanvas.ContextMenu.Items.Add(item);
            item = new MenuItem();
            item.Header = "Markera alla";
            item.Click += new RoutedEventHandler(this.Mark);
            this.SRUCanvas.ContextMenu.Items.Add(item);
            item = new MenuItem();
            item.Header = "Avmarkera";
            item.Click += new RoutedEventHandler(this.Mark);
            this.SRUCanvas.ContextMenu.Items.Add(item);
            item = new MenuItem();
            item.Header = "Avmarkera alla";
            item.Click += new RoutedEventHandler(this.Mark);
            this.SRUCanvas.ContextMenu.Items.Add(item);
        }

        /// <summary>
        /// Dropping the menu forces SRUListView_SelectionChanged to create a fresh one next time.
        /// </summary>
        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            this.SRUCanvas.ContextMenu = null;
        }

        /// <summary>
        /// Counts the marked rows in currentTable only and stores the count as text in
        /// tb_antal_mark. The two export buttons are enabled only when the count is above zero.
        /// Rows filtered out of view are not counted, even if they are marked in fullDataTable.
        /// </summary>
        private void UpdateSelectedCount()
        {
            int num = 0;
            for (int i = 0; i < this.currentTable.Rows.Count; i++)
            {
                if ((bool)this.currentTable.Rows[i][5])
                {
                    num++;
                }
            }
            this.tb_antal_mark.Text = num.ToString();
            if (num == 0)
            {
                this.Button_ViaFiloverforing.IsEnabled = false;
                this.Button_MobiltMedia.IsEnabled = false;
            }
            else
            {
                this.Button_ViaFiloverforing.IsEnabled = true;
                this.Button_MobiltMedia.IsEnabled = true;
            }
        }

        /// <summary>
        /// Marks or unmarks the selected row, or all rows, depending on the clicked item's header
        /// text. The selected row is a copy in currentTable, so the matching fullDataTable row is
        /// looked up by file name and updated too.
        /// </summary>
        private void Mark(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            DataRowView view = (DataRowView) this.SRUList.SelectedItem;
            DataRow row = this.fullDataTable.Rows.Find(view[8]);
            if (item.Header.ToString() == "Markera")
            {
                view[5] = true;
                row[5] = true;
            }
            if (item.Header.ToString() == "Markera alla")
            {
                this.MarkAll(true);
            }
            if (item.Header.ToString() == "Avmarkera")
            {
                view[5] = false;
                row[5] = false;
            }
            if (item.Header.ToString() == "Avmarkera alla")
            {
                this.MarkAll(false);
            }
            this.UpdateSelectedCount();
            this.SRUCanvas.ContextMenu = null;
        }

        /// <summary>
        /// Marks or unmarks every row in currentTable and its fullDataTable counterpart. Marking
        /// all sets only rows whose period is P1, P2, P3 or P4, and any other period is forced to
        /// unmarked. For example, with three rows in P1, P4 and an empty period, the count becomes
        /// 2.
        /// </summary>
        private void MarkAll(bool mark)
        {
            int num = 0;
            for (int i = 0; i < this.currentTable.Rows.Count; i++)
            {
                DataRow row = this.currentTable.Rows[i];
                DataRow row2 = this.fullDataTable.Rows.Find(row[8]);
                string str = row[10] as string;
                if (mark)
                {
                    if (((str == "P1") || (str == "P2")) || ((str == "P3") || (str == "P4")))
                    {
                        row[5] = true;
                        row2[5] = true;
                        num++;
                    }
                    else
                    {
                        row[5] = false;
                        row2[5] = false;
                    }
                }
                else
                {
                    row[5] = false;
                    row2[5] = false;
                }
            }
            this.tb_antal_mark.Text = num.ToString();
            if (num == 0)
            {
                this.Button_ViaFiloverforing.IsEnabled = false;
                this.Button_MobiltMedia.IsEnabled = false;
            }
            else
            {
                this.Button_ViaFiloverforing.IsEnabled = true;
                this.Button_MobiltMedia.IsEnabled = true;
            }
            // Rebinding refreshes the list after the direct row edits.
            this.SRUList.DataContext = this.currentTable;
            this.SRUList.UpdateLayout();
        }

        /// <summary>
        /// Handles clicks on column headers and ignores the checkbox header column. Sort state is
        /// kept on the main window instance: a newly clicked column starts descending, and a
        /// repeated click toggles the direction.
        /// </summary>
        private void SortByColumn(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is GridViewColumnHeader)
            {
                GridViewColumn column = (e.OriginalSource as GridViewColumnHeader).Column;
                if (column.Header.GetType() != typeof(CheckBox))
                {
                    if (null != WinSkattMain.Instance.column_LastClicked)
                    {
                        // Clears the previous column's header template before switching columns.
                        WinSkattMain.Instance.column_LastClicked.HeaderTemplate = null;
                    }
                    if (column != WinSkattMain.Instance.column_LastClicked)
                    {
                        WinSkattMain.Instance.column_LastSortDirection = ListSortDirection.Descending;
                    }
                    else if (WinSkattMain.Instance.column_LastSortDirection == ListSortDirection.Descending)
                    {
                        WinSkattMain.Instance.column_LastSortDirection = ListSortDirection.Ascending;
                    }
                    else
                    {
                        WinSkattMain.Instance.column_LastSortDirection = ListSortDirection.Descending;
                    }
                    this.Sort(column, WinSkattMain.Instance.column_LastSortDirection);
                    WinSkattMain.Instance.column_LastClicked = column;
                }
            }
        }

        /// <summary>
        /// Sorts the list's default collection view by the property named by the header text, so a
        /// sortable column's header must equal a column name in the table. It then walks the view's
        /// source rows and writes a running number into column 9 of the currentTable row whose
        /// file-name cell matches.
        /// </summary>
        public void Sort(GridViewColumn columnToSort, ListSortDirection direction)
        {
            ICollectionView defaultView = CollectionViewSource.GetDefaultView(this.SRUList.ItemsSource);
            defaultView.SortDescriptions.Clear();
            SortDescription item = new SortDescription(columnToSort.Header.ToString(), direction);
            defaultView.SortDescriptions.Add(item);
            defaultView.Refresh();
            // Selection moves to the first item after each sort.
            this.SRUList.SelectedIndex = 0;
            int num = 1;
            foreach (object obj2 in defaultView.SourceCollection)
            {
                DataRow row = (obj2 as DataRowView).Row;
                for (int i = 0; i < this.currentTable.Rows.Count; i++)
                {
                    DataRow row2 = this.currentTable.Rows[i];
                    if (row2[8] == row[8])
                    {
                        row2[9] = num;
                    }
                }
                num++;
            }
            this.SRUList.UpdateLayout();
        }

        /// <summary>
        /// Prints the list as shown: six fixed-width columns and one text line per row, in current
        /// view order. Fields are joined with the ¤ character, and rows are numbered from 1 by
        /// position rather than by the Rad column.
        /// </summary>
        private void Btn_skrivut_Clicked(object sender, RoutedEventArgs e)
        {
            Report userData = new Report();
            userData.UserData = new List<string>();
            userData.Columns = new List<Column>();
            Column column1 = new Column();
            column1.Bredd = 30.0;
            column1.Rubrik = "Rad";
            userData.Columns.Add(column1);
            column1 = new Column();
            column1.Bredd = 90.0;
            column1.Rubrik = "Orgnr";
            userData.Columns.Add(column1);
            column1 = new Column();
            column1.Bredd = 230.0;
            column1.Rubrik = "Namn";
            userData.Columns.Add(column1);
            column1 = new Column();
            column1.Bredd = 110.0;
            column1.Rubrik = "Status";
            userData.Columns.Add(column1);
            column1 = new Column();
            column1.Bredd = 90.0;
            column1.Rubrik = "Exporterad";
            userData.Columns.Add(column1);
            column1 = new Column();
            column1.Bredd = 90.0;
            column1.Rubrik = "Period";
            userData.Columns.Add(column1);
            if (this.SRUList.ItemsSource != null)
            {
                ICollectionView defaultView = CollectionViewSource.GetDefaultView(this.SRUList.ItemsSource);
                if (defaultView != null)
                {
                    int num = 0;
                    foreach (DataRowView view in defaultView)
                    {
                        string str = "";
                        // Fields in order: row number, org number, name, status, export date,
                        // period. The changed date in column 3 is not printed.
                        str = (num + 1).ToString() + "¤" + view[0].ToString() + "¤" + view[1].ToString() + "¤" + view[2].ToString() + "¤" + view[4].ToString() + "¤" + view[10].ToString();
                        userData.UserData.Add(str);
                        num++;
                    }
                    PreviewDialog.printDialogUserData = userData;
                    PreviewDialog.Show("LISTA");
                }
            }
        }

        private void btnGuide_Clicked(object sender, RoutedEventArgs e) => 
            CoreHelpManager.HelpManager.Show("https://youtu.be/qSSqMwnEE8k");

        /// <summary>
        /// The main window's dirty flag is saved and restored around the sender-info dialog, so
        /// opening that dialog does not mark the open declaration as changed.
        /// </summary>
        private void Button_MedieLev_Clicked(object sender, RoutedEventArgs e)
        {
            bool isDirty = WinSkattMain.Instance.IsDirty;
            MedieLevSRU.Open();
            WinSkattMain.Instance.IsDirty = isDirty;
        }

        private void Button_ViaFiloverforing_Clicked(object sender, RoutedEventArgs e)
        {
            this.DoExportSRU(true);
        }

        /// <summary>
        /// Asks for confirmation, then shows the target device dialog. The export runs only if that
        /// dialog was not cancelled, and the dirty flag is restored afterwards.
        /// </summary>
        private void Button_MobiltMedia_Clicked(object sender, RoutedEventArgs e)
        {
            if (QuickMessage.Show("Skatteverket tar inte längre emot SRU-filer på Mobilt media. Du kan dock välja denna funktion för att lagra dina SRU-filer på annan enhet än förvald mapp för filöverföring. Vill du gå vidare?", "", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "") == QuickMessage.ReturnValue.Yes)
            {
                bool isDirty = WinSkattMain.Instance.IsDirty;
                ExportSRUAnnanEnhet.Open();
                if (!ExportSRUAnnanEnhet.Cancel)
                {
                    this.DoExportSRU(false);
                }
                WinSkattMain.Instance.IsDirty = isDirty;
            }
        }

        /// <summary>
        /// Creates BLANKETTER.SRU and INFO.SRU for all marked rows, either in a new time-stamped
        /// folder under the e-service directory (isEtjanst) or on another drive. Sender data is
        /// read from the registry. Org number, company, postal code and town are required; the
        /// other sender fields may be empty.
        /// </summary>
        private void DoExportSRU(bool isEtjanst)
        {
            // tb_antal_mark holds the count written by UpdateSelectedCount or MarkAll; an empty
            // text or zero means nothing is marked.
            if ((this.tb_antal_mark.Text != "") && (int.Parse(this.tb_antal_mark.Text) > 0))
            {
                string organisationsnummer = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\organisationsnummer", "organisationsnummer");
                string foretag = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\foretag", "foretag");
                // Spaces are removed from the postal code before it is checked and written.
                string postnr = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\postnummer", "postnr").Replace(" ", "");
                string ort = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\postort", "ort");
                string gatuadress = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\gatuadress", "gata");
                string avdelning = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\avdelning", "avdelning");
                string kontaktPerson = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\namn", "namn");
                string epost = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\email", "epost");
                string telefon = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\telefon", "telefon");
                string fax = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\fax", "fax");
                StreamWriter fileStream = null;
                string str18 = "";
                bool flag = true;
                string base2 = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data", "data");
                if (((organisationsnummer != "") && (foretag != "")) && ((postnr != "") && (ort != "")))
                {
                    if (isEtjanst)
                    {
                        str18 = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\bibliotekEtjanst", "bibliotekEtjanst");
                        // Each export gets its own folder, named from the current date and time
                        // with colons removed and then lower-cased.
                        string str20 = DateTime.Now.ToString().Replace(":", "");
                        str18 = str18 + @"\Filöverföring " + str20;
                        str18 = str18.ToLower();
                        if (!Directory.Exists(str18))
                        {
                            Directory.CreateDirectory(str18);
                            // A folder that still does not exist after creation aborts the export
                            // with a message.
                            if (!Directory.Exists(str18))
                            {
                                QuickMessage.Show("Biblioteket " + str18 + " existerar inte");
                                return;
                            }
                        }
                        try
                        {
                            // Both export files are written in ISO-8859-1 and replace any existing
                            // file of the same name.
                            fileStream = new StreamWriter(str18 + @"\BLANKETTER.SRU", false, Encoding.GetEncoding("ISO-8859-1"));
                        }
                        catch (Exception exception3)
                        {
                            WinSkattMain.LogException(exception3);
                            QuickMessage.Show("BL Skatt misslyckades att skriva till exportfilen, loggfil över felet har skapats. Kontakta programvaruleverantören");
                            flag = false;
                        }
                    }
                    else
                    {
                        str18 = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\enhet", "enhet");
                        DriveInfo[] drives = DriveInfo.GetDrives();
                        bool flag2 = false;
                        // The device path is accepted only when it starts with the root name of a
                        // drive present on this machine; a path beginning with E:\ needs drive E:\
                        // in the list.
                        foreach (DriveInfo info in drives)
                        {
                            if (str18.StartsWith(info.Name))
                            {
                                flag2 = true;
                                break;
                            }
                        }
                        if (!flag2)
                        {
                            QuickMessage.Show("Enheten " + str18 + " existerar inte");
                            return;
                        }
                        // An existing BLANKETTER.SRU on the device is deleted only after a Yes; No
                        // ends the export before anything is written.
                        if (File.Exists(str18 + @"\BLANKETTER.SRU"))
                        {
                            if (QuickMessage.Show("Enheten innehåller redan exportfilerna blanketter.sru och info.sru. Dessa kommer raderas och ersättas med nya. Vill du fortsätta?", "", QuickMessage.Type.YesNo) == QuickMessage.ReturnValue.Yes)
                            {
                                File.Delete(str18 + @"\BLANKETTER.SRU");
                            }
                            else
                            {
                                return;
                            }
                        }
                        try
                        {
                            fileStream = new StreamWriter(str18 + @"\BLANKETTER.SRU", false, Encoding.GetEncoding("ISO-8859-1"));
                        }
                        catch (Exception exception4)
                        {
                            WinSkattMain.LogException(exception4);
                            QuickMessage.Show("BL Skatt misslyckades att skriva till exportfilen, loggfil över felet har skapats. Kontakta programvaruleverantören");
                            flag = false;
                        }
                    }
                    // The per-file records go into the already open BLANKETTER.SRU writer, and
                    // isUsingCloud chooses the cloud or the local exporter.
                    if (flag)
                    {
                        if (!this.isUsingCloud)
                        {
                            this.Export_Normal(base2, str18, isEtjanst, ref fileStream);
                        }
                        else if (this.isUsingCloud)
                        {
                            this.Export_Cloud(str18, isEtjanst, ref fileStream);
                        }
                    }
                    // The end marker is appended only when BLANKETTER.SRU exists on disk. The
                    // writer is closed before the same variable is reused for INFO.SRU.
                    if (File.Exists(str18 + @"\BLANKETTER.SRU"))
                    {
                        WinSkattExportSRU sru = new WinSkattExportSRU(fileStream);
                        sru.WriteStr("#FIL_SLUT");
                    }
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                    try
                    {
                        fileStream = new StreamWriter(str18 + @"\INFO.SRU", false, Encoding.GetEncoding("ISO-8859-1"));
                    }
                    catch (Exception exception5)
                    {
                        WinSkattMain.LogException(exception5);
                        QuickMessage.Show("BL Skatt misslyckades att skriva till exportfilen, loggfil över felet har skapats. Kontakta programvaruleverantören");
                        flag = false;
                    }
                    if (flag)
                    {
                        WinSkattExportSRU sru = new WinSkattExportSRU(fileStream);
                        // INFO.SRU carries only the sender data read at the start.
                        sru.SetInfo1(organisationsnummer, foretag, gatuadress, postnr, ort);
                        sru.SetInfo2(avdelning, kontaktPerson, epost, telefon, fax);
                        sru.CreateInfoSru();
                        if (fileStream != null)
                        {
                            fileStream.Close();
                        }
                        if (isEtjanst)
                        {
                            // For e-service exports a result dialog follows; unless it is
                            // cancelled, the tax agency address from the registry is opened.
                            ExportSRUDialog.Open(str18, false, false);
                            if (!ExportSRUDialog.Cancel)
                            {
                                this.Button_OverforSKV_Clicked(null, null);
                            }
                        }
                        else
                        {
                            QuickMessage.Show("Exportfilerna BLANKETTER.SRU och INFO.SRU är nu skapade till annan enhet: " + str18, "Exportfiler skapade", QuickMessage.Type.Information);
                        }
                    }
                    // Returning here reserves the missing-data message below for the case where a
                    // required sender field is empty.
                    return;
                }
                QuickMessage.Show("Alla obligatoriska uppgifter är inte ifyllda. Fyll i uppgifter för medieleverantör.", QuickMessage.Image.Information);
            }
            else
            {
                QuickMessage.Show("Du har inga filer markerade för export", QuickMessage.Image.Information);
            }
        }

        /// <summary>
        /// Exports the marked currentTable rows held in the cloud. Each file is downloaded to a
        /// temporary file, deserialized and written into the open BLANKETTER.SRU stream, and on
        /// success saved back to the cloud with its updated status.
        /// </summary>
        private void Export_Cloud(string path, bool isEtjanst, ref StreamWriter fileStream)
        {
            string organisationsnummer = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\organisationsnummer", "organisationsnummer");
            string foretag = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\foretag", "foretag");
            string postnr = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\postnummer", "postnr").Replace(" ", "");
            string ort = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\postort", "ort");
            string gatuadress = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\gatuadress", "gata");
            string avdelning = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\avdelning", "avdelning");
            string kontaktPerson = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\namn", "namn");
            string epost = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\email", "epost");
            string telefon = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\telefon", "telefon");
            string fax = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\fax", "fax");
            // tb_antal_mark is parsed as the number of marked rows; the loop stops once that many
            // files have been counted.
            LoadingDlg.Open(int.Parse(this.tb_antal_mark.Text), false, "Skapar exportfiler...");
            int num = 1;
            for (int i = 0; (i < this.currentTable.Rows.Count) && (num <= int.Parse(this.tb_antal_mark.Text)); i++)
            {
                DataRow row = this.currentTable.Rows[i];
                if ((bool)row[5])
                {
                    LoadingDlg.SetCurrentElement(num);
                    LoadingDlg.SetText("Behandlar fil " + num.ToString() + " av " + this.tb_antal_mark.Text);
                    string fileName = WinSkattMain.Instance.FileName;
                    string str7 = row[8].ToString();
                    // The document open in the main window is skipped with a warning and does not
                    // count toward the marked total.
                    if (fileName == str7)
                    {
                        QuickMessage.Show("Du har deklarationen " + row[8].ToString() + " som är markerad för export öppen i BL Skatt, vänligen stäng den öppna filen innan du ska exportera den via SRU.\nDenna fil kommer ej att exporteras, övriga markerade för export kommer dock att exporteras korrekt.", QuickMessage.Image.Warning);
                    }
                    else
                    {
                        BasInfo info = new BasInfo();
                        FormModel model = new FormModel();
                        WinSkattAppData appDataTemplate = new WinSkattAppData();
                        CoreTableModel.TableModel sfutemplate = new CoreTableModel.TableModel();
                        if (fileStream != null)
                        {
                            string source = this.GetTemporaryFileDirectory() + @"\FileContentFromCloud.tmp";
                            // Each download overwrites the same temporary file in the per-process
                            // folder.
                            bool flag = WinSkattCloudManager.Instance.DownloadFileFromCloud(str7, source, false);
                            List<object> loadList = null;
                            if (flag)
                            {
                                loadList = CoreFileSerializer.FileSerializer.Deserialize(source, false, false);
                            }
                            if (loadList != null)
                            {
                                // Load list positions used: 0 basic info, 1 form model, 2 app
                                // data, 4 table model.
                                loadList = WinSkattMain.Instance.GetLoadList(loadList, false);
                                info = loadList[0] as BasInfo;
                                model = loadList[1] as FormModel;
                                appDataTemplate = loadList[2] as WinSkattAppData;
                                sfutemplate = loadList[4] as CoreTableModel.TableModel;
                                string period = WinSkattMain.GetPeriod(appDataTemplate.RakenAr, info.PersonNo, true);
                                // For period P4 the model is converted from P1 to P4 before
                                // export.
                                if (period == "P4")
                                {
                                    WinSkattMain.HandleConversionBetweenPeriods("P1", "P4", model, sfutemplate);
                                }
                                // Ink1 forms are excluded when cb_exporteraEjInk1 is checked,
                                // because the last argument is its negation.
                                WinSkattExportSRU sru = new WinSkattExportSRU(fileStream, path, str7, isEtjanst, model, info, period, "", !this.cb_exporteraEjInk1.IsChecked.Value);
                                sru.SetInfo1(organisationsnummer, foretag, gatuadress, postnr, ort);
                                sru.SetInfo2(avdelning, kontaktPerson, epost, telefon, fax);
                                if (sru.DoExport(isEtjanst))
                                {
                                    row[4] = DateTime.Today.Date.ToShortDateString();
                                    if (this.cb_satt_status.IsChecked.Value)
                                    {
                                        // appDataTemplate is the same object as loadList[2], so
                                        // the status and dates that SetStatusAndDateExported_Cloud
                                        // sets on it are included when the load list is saved
                                        // below.
                                        this.SetStatusAndDateExported_Cloud(str7, true, ref appDataTemplate);
                                        row[2] = "Lämnad till SKV";
                                    }
                                    else
                                    {
                                        this.SetStatusAndDateExported_Cloud(str7, false, ref appDataTemplate);
                                    }
                                    // The export date and status are copied to the fullDataTable
                                    // rows that match org number, name and file name, so they
                                    // survive the next filter.
                                    for (int j = 0; j < this.fullDataTable.Rows.Count; j++)
                                    {
                                        DataRow row2 = this.fullDataTable.Rows[j];
                                        if (((row2[0].ToString() == row[0].ToString()) && (row2[1].ToString() == row[1].ToString())) && (row2[8].ToString() == row[8].ToString()))
                                        {
                                            row2[4] = row[4].ToString();
                                            row2[2] = row[2].ToString();
                                        }
                                    }
                                    WinSkattCloudManager.Instance.SaveToCloudSpecific(true, loadList, str7, false);
                                }
                            }
                        }
                        // num counts every processed marked file, whether its export succeeded or
                        // not.
                        num++;
                    }
                }
            }
            LoadingDlg.ForceClose();
            // Unmarks every row afterwards, which also disables the export buttons and rebinds the
            // list.
            this.MarkAll(false);
        }

        /// <summary>
        /// Returns a per-process folder under the user's Documents folder, named with the current
        /// process id, and creates it when missing.
        /// </summary>
        private string GetTemporaryFileDirectory()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create) + @"\BL\Temp\Cloud" + Process.GetCurrentProcess().Id.ToString();
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        /// <summary>
        /// Cloud counterpart of SetStatusAndDateExported. It updates the file's cloud properties,
        /// the web-service status and, for notWK files, the client database, and writes the same
        /// fields into tmpAppData. Cloud properties keep the short date text, while the app data
        /// copy has its hyphens removed.
        /// </summary>
        private void SetStatusAndDateExported_Cloud(string thisFile, bool setTillSKM, ref WinSkattAppData tmpAppData)
        {
            Dictionary<string, object> dictionary = WinSkattCloudManager.Instance.GetFilePropertiesFromCloud(thisFile);
            WebServices services = new WebServices();
            // Same period rule as the local version: the default applies unless RakenAr is set,
            // and then the part after its first hyphen is used.
            string period = "2017-12-31";
            if (tmpAppData.RakenAr.Length != 0)
            {
                period = CoreCommonTypes.Date.DateWithHyphen(tmpAppData.RakenAr.Split(new char[] { '-' })[1]);
            }
            if (tmpAppData.ClientAPIKey != "")
            {
                services.UpdateStatusByraStod(tmpAppData.ClientAPIKey, "UPPI", period, "SRU");
            }
            if (setTillSKM)
            {
                WinSkattCloudManager.Instance.SetFilePropertyValue(dictionary, "status", "8");
                WinSkattCloudManager.Instance.SetFilePropertyValue(dictionary, "datumTillSKM", DateTime.Today.Date.ToShortDateString());
                tmpAppData.Status = "8";
                tmpAppData.DatumTillSKM = DateTime.Today.Date.ToShortDateString().Replace("-", "");
                if (tmpAppData.ClientAPIKey != "")
                {
                    services.UpdateStatusByraStod(tmpAppData.ClientAPIKey, "UPPI", period, "DLD");
                }
            }
            WinSkattCloudManager.Instance.SetFilePropertyValue(dictionary, "sruLamnad", "1");
            WinSkattCloudManager.Instance.SetFilePropertyValue(dictionary, "datumSRULamnad", DateTime.Today.Date.ToShortDateString());
            tmpAppData.SRULamnad = true;
            tmpAppData.DatumSRULamnad = DateTime.Today.Date.ToShortDateString().Replace("-", "");
            // All property changes are collected in the dictionary first and pushed to the cloud
            // in one call.
            WinSkattCloudManager.Instance.SetFileProperties_internal(thisFile, dictionary);
            // The database is touched only when connected and when the notWK property is "1"; the
            // row is looked up by the orgNum property.
            if (this.dbConnected && (WinSkattCloudManager.Instance.GetFilePropertyValue(dictionary, "notWK") == "1"))
            {
                DataRow row = null;
                row = CoreDataBase.DataBase.GetAppData(WinSkattCloudManager.Instance.GetFilePropertyValue(dictionary, "orgNum"), "winskatt");
                if (row != null)
                {
                    if (setTillSKM)
                    {
                        row["Status"] = "8";
                        row["DatumLamnadTillSKM"] = DateTime.Today.Date.ToShortDateString();
                    }
                    row["SRULamnad"] = true;
                    row["DatumSRULamnad"] = DateTime.Today.Date.ToShortDateString();
                    CoreDataBase.DataBase.SetAppData(row);
                }
            }
        }

        /// <summary>
        /// Local counterpart of Export_Cloud. It loads each marked file from dir and writes its
        /// records into the open BLANKETTER.SRU stream. On success it updates the file through
        /// SetStatusAndDateExported and mirrors the date and status into fullDataTable.
        /// </summary>
        private void Export_Normal(string dir, string path, bool isEtjanst, ref StreamWriter fileStream)
        {
            string organisationsnummer = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\organisationsnummer", "organisationsnummer");
            string foretag = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\foretag", "foretag");
            string postnr = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\postnummer", "postnr").Replace(" ", "");
            string ort = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\postort", "ort");
            string gatuadress = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\gatuadress", "gata");
            string avdelning = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\avdelning", "avdelning");
            string kontaktPerson = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\namn", "namn");
            string epost = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\email", "epost");
            string telefon = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\telefon", "telefon");
            string fax = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\fax", "fax");
            LoadingDlg.Open(int.Parse(this.tb_antal_mark.Text), false, "Skapar exportfiler...");
            int num = 1;
            for (int i = 0; (i < this.currentTable.Rows.Count) && (num <= int.Parse(this.tb_antal_mark.Text)); i++)
            {
                DataRow row = this.currentTable.Rows[i];
                if ((bool)row[5])
                {
                    LoadingDlg.SetCurrentElement(i);
                    LoadingDlg.SetText("Behandlar fil " + num.ToString() + " av " + this.tb_antal_mark.Text);
                    string fileName = WinSkattMain.Instance.FileName;
                    // The full path is built from the data folder and the FilNamn cell, then
                    // compared with the main window's open file so that a document being edited is
                    // skipped.
                    string str8 = dir + @"\" + row[8].ToString();
                    if (fileName == str8)
                    {
                        QuickMessage.Show("Du har deklarationen " + row[8].ToString() + " som är markerad för export öppen i BL Skatt, vänligen stäng den öppna filen innan du ska exportera den via SRU.\nDenna fil kommer ej att exporteras, övriga markerade för export kommer dock att exporteras korrekt.", QuickMessage.Image.Warning);
                    }
                    else
                    {
                        BasInfo basinfo = new BasInfo();
                        FormModel model = new FormModel();
                        WinSkattAppData appDataTemplate = new WinSkattAppData();
                        WinSkattDocSettings docSettingsTemplate = new WinSkattDocSettings();
                        CoreTableModel.TableModel sfutemplate = new CoreTableModel.TableModel();
                        List<ForetagFAAB> faabListTemplate = new List<ForetagFAAB>();
                        List<DeklarationObjects> bhList = new List<DeklarationObjects>();
                        // A file that fails to load is not exported and produces no message, but
                        // it still counts toward num.
                        if ((fileStream != null) && WinSkattMain.Instance.GetObjectsFromFile(str8, ref basinfo, ref model, ref appDataTemplate, ref docSettingsTemplate, ref sfutemplate, ref faabListTemplate, ref bhList, true))
                        {
                            string period = WinSkattMain.GetPeriod(appDataTemplate.RakenAr, basinfo.PersonNo, true);
                            if (period == "P4")
                            {
                                WinSkattMain.HandleConversionBetweenPeriods("P1", "P4", model, sfutemplate);
                            }
                            WinSkattExportSRU sru = new WinSkattExportSRU(fileStream, path, str8, isEtjanst, model, basinfo, period, "", !this.cb_exporteraEjInk1.IsChecked.Value);
                            sru.SetInfo1(organisationsnummer, foretag, gatuadress, postnr, ort);
                            sru.SetInfo2(avdelning, kontaktPerson, epost, telefon, fax);
                            if (sru.DoExport(isEtjanst))
                            {
                                row[4] = DateTime.Today.Date.ToShortDateString();
                                if (this.cb_satt_status.IsChecked.Value)
                                {
                                    // Runs after DoExport and reloads and resaves the file to
                                    // record the export date and, when requested, status 8.
                                    this.SetStatusAndDateExported(str8, true);
                                    row[2] = "Lämnad till SKV";
                                }
                                else
                                {
                                    this.SetStatusAndDateExported(str8, false);
                                }
                                for (int j = 0; j < this.fullDataTable.Rows.Count; j++)
                                {
                                    DataRow row2 = this.fullDataTable.Rows[j];
                                    if (((row2[0].ToString() == row[0].ToString()) && (row2[1].ToString() == row[1].ToString())) && (row2[8].ToString() == row[8].ToString()))
                                    {
                                        row2[4] = row[4].ToString();
                                        row2[2] = row[2].ToString();
                                    }
                                }
                            }
                        }
                        num++;
                    }
                }
            }
            LoadingDlg.ForceClose();
            this.MarkAll(false);
        }

        private void Button_OverforSKV_Clicked(object sender, RoutedEventArgs e)
        {
            // The address comes from the registry's default value. GetRegValue returns "" rather
            // than null, so an empty value is skipped here.
            string regValue = this.GetRegValue(@"Software\BL\winsystem\internet\skatteverketAdress", "");
            if (!string.IsNullOrEmpty(regValue))
            {
                Process.Start(regValue);
            }
        }

        private void Btn_bladdra_Clicked(object sender, RoutedEventArgs e)
        {
            // Click THE BROWSE BUTTON
            if (QuickMessage.Show("Du är nu på väg att ändra inställningen för var dina deklarationsfiler är sparade och var programmet i framtiden kommer att spara nya filer. Vill du ändra detta?\n\n(För att ändra var SRU-filerna ska hamna, välj Avbryt och gå sedan till uppgifterna för medieleverantör. Där kan du ändra din mappinställning för e-tjänst.)", "", QuickMessage.Type.OkCancel, QuickMessage.Image.Question, false, "") != QuickMessage.ReturnValue.Cancel)
            {
                // The browser starts at the current data folder. After OK it saves the new folder,
                // updates the path display, relists without the status question and reapplies the
                // filters.
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                string regValue = this.GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data", "data");
                if (regValue != null)
                {
                    dialog.SelectedPath = regValue;
                }
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.SetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data", "data", dialog.SelectedPath);
                    this.SetSokvag();
                    this.SRULista(false);
                    this.SorteraUt(this.DatumFran.Text, this.DatumTill.Text);
                }
            }
        }

        /// <summary>
        /// A double click toggles the selected row's mark in both the view copy and fullDataTable;
        /// it does nothing when no row is selected.
        /// </summary>
        private void MouseLeftButtonDown_DoubleClicked(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                DataRowView view = (DataRowView) this.SRUList.SelectedItem;
                if (view == null)
                {
                    return;
                }
                DataRow row = this.fullDataTable.Rows.Find(view[8]);
                if ((bool) view[5])
                {
                    view[5] = false;
                    row[5] = false;
                }
                else
                {
                    view[5] = true;
                    row[5] = true;
                }
                this.UpdateSelectedCount();
            }
        }

        /// <summary>
        /// Handles both the header checkbox and the per-row checkboxes. While the filter shows
        /// files without export forms, any click clears all marks and unchecks the header instead.
        /// </summary>
        private void Cb_Clicked(object sender, RoutedEventArgs e)
        {
            CheckBox box = sender as CheckBox;
            if ((this.ComboBox_SorteraUt.SelectedItem as ComboBoxItem).Content.ToString() == "Inga blanketter för export")
            {
                this.MarkAll(false);
                this.cb_header.IsChecked = false;
                QuickMessage.Show("Filen/filerna innehåller inga exporterbara blanketter");
            }
            else
            {
                if ((box.Name != null) && (box.Name == "cb_header"))
                {
                    this.MarkAll(box.IsChecked.Value);
                }
                else
                {
                    // A row checkbox has already changed column 5 of its view row; that value is
                    // copied to the fullDataTable row found by file name.
                    DataRowView dataContext = box.DataContext as DataRowView;
                    DataRow row = this.fullDataTable.Rows.Find(dataContext[8]);
                    if ((bool)dataContext[5])
                    {
                        row[5] = true;
                    }
                    else
                    {
                        row[5] = false;
                    }
                    this.UpdateSelectedCount();
                }
            }
        }

        /// <summary>
        /// The two status checkboxes exclude each other: checking one unchecks the other, and the
        /// list is then refiltered.
        /// </summary>
        private void Urval_cb_clicked(object sender, RoutedEventArgs e)
        {
            CheckBox box = sender as CheckBox;
            if (box.Name == "cb_klara")
            {
                if (box.IsChecked.Value && this.cb_underskrivna.IsChecked.Value)
                {
                    this.cb_underskrivna.IsChecked = false;
                }
            }
            else if (box.IsChecked.Value && this.cb_klara.IsChecked.Value)
            {
                this.cb_klara.IsChecked = false;
            }
            this.SorteraUt(this.DatumFran.Text, this.DatumTill.Text);
        }

        private void SorteraUt_Changed(object sender, SelectionChangedEventArgs e)
        {
            // Selection events can fire before SRULista has built the table, so filtering waits
            // until the table exists.
            if (this.fullDataTable != null)
            {
                this.SorteraUt(this.DatumFran.Text, this.DatumTill.Text);
            }
        }

        private void Datum_Changed(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as for the combo: no filtering until fullDataTable has been built.
            if (this.fullDataTable != null)
            {
                this.SorteraUt(this.DatumFran.Text, this.DatumTill.Text);
            }
        }

        /// <summary>
        /// Rebuilds currentTable from fullDataTable using the status checkboxes, the Urval combo,
        /// the category combo and the date range, then renumbers the rows and rebinds the list.
        /// Clone copies only the schema, so currentTable starts empty and ImportRow adds copies;
        /// that is why mark changes must also be written to fullDataTable.
        /// </summary>
        private void SorteraUt(string datumFran, string datumTill)
        {
            if (this.fullDataTable != null)
            {
                this.currentTable = this.fullDataTable.Clone();
                // The header checkbox starts checked and is cleared as soon as one included row is
                // unmarked.
                this.cb_header.IsChecked = true;
                int selectedIndex = this.ComboBox_Urval.SelectedIndex;
                bool flag = this.cb_klara.IsChecked.Value;
                bool flag2 = this.cb_underskrivna.IsChecked.Value;
                string str = (this.ComboBox_SorteraUt.SelectedItem as ComboBoxItem).Content.ToString();
                this.Button_ViaFiloverforing.IsEnabled = true;
                this.Button_MobiltMedia.IsEnabled = true;
                for (int i = 0; i < this.fullDataTable.Rows.Count; i++)
                {
                    bool flag3 = false;
                    bool flag4 = true;
                    DataRow row = this.fullDataTable.Rows[i];
                    // With cb_klara, only Klar, Underskriven, Lämnad till SKV and Hos klient pass;
                    // otherwise cb_underskrivna lets only Underskriven pass.
                    if (flag)
                    {
                        flag4 = false;
                        if ((((row[2].ToString() == "Klar") || (row[2].ToString() == "Underskriven")) || (row[2].ToString() == "Lämnad till SKV")) || (row[2].ToString() == "Hos klient"))
                        {
                            flag4 = true;
                        }
                    }
                    else if (flag2 && (row[2].ToString() != "Underskriven"))
                    {
                        flag4 = false;
                    }
                    // Urval index 1 keeps only files flagged LamnasViaSRU.
                    if ((selectedIndex == 1) && (((bool) row[6]) == false))
                    {
                        flag4 = false;
                    }
                    // flag3 is the category test, based on the combo text, which must match the
                    // combo items exactly. A row passes only if both the status test (flag4) and
                    // the category test succeed.
                    if ((str == "Alla exporterbara") && ((bool) row[7]))
                    {
                        flag3 = true;
                    }
                    if (((str == "Alla exporterbara (P1-P3)") && ((bool) row[7])) && (((row[10].ToString() == "P1") || (row[10].ToString() == "P2")) || (row[10].ToString() == "P3")))
                    {
                        flag3 = true;
                    }
                    if (str == "Alla exporterbara (P4)")
                    {
                        if (((bool) row[7]) && (row[10].ToString() == "P4"))
                        {
                            flag3 = true;
                        }
                        this.Button_ViaFiloverforing.IsEnabled = true;
                        this.Button_MobiltMedia.IsEnabled = true;
                    }
                    else if (str == "Exporterade")
                    {
                        if (row[4].ToString() != "")
                        {
                            flag3 = true;
                        }
                    }
                    else if (str == "Ej exporterade")
                    {
                        if ((row[4].ToString() == "") && ((bool) row[7]))
                        {
                            flag3 = true;
                        }
                    }
                    else if (str == "Inga blanketter för export")
                    {
                        if (((bool) row[7]) == false)
                        {
                            flag3 = true;
                        }
                        // Files without export forms cannot be exported, so this category disables
                        // both export buttons.
                        this.Button_ViaFiloverforing.IsEnabled = false;
                        this.Button_MobiltMedia.IsEnabled = false;
                    }
                    long result = 0L;
                    long num5 = 0L;
                    // Dates are compared as numbers after the hyphens are removed, so a yyyy-MM-dd
                    // text becomes the eight-digit yyyyMMdd and the range check is chronological
                    // and inclusive. An unparsable limit becomes 0.
                    long.TryParse(datumFran.Replace("-", ""), out result);
                    long.TryParse(datumTill.Replace("-", ""), out num5);
                    string str2 = row[3].ToString().Replace("-", "");
                    // The Exporterade category filters by export date instead of changed date.
                    if (str == "Exporterade")
                    {
                        str2 = row[4].ToString().Replace("-", "");
                    }
                    if (((flag4 && flag3) && (result <= int.Parse(str2))) && (num5 >= int.Parse(str2)))
                    {
                        if (((bool) row[5]) == false)
                        {
                            this.cb_header.IsChecked = false;
                        }
                        this.currentTable.ImportRow(row);
                    }
                }
                // Rad is renumbered 1 to n in filtered order.
                for (int j = 0; j < this.currentTable.Rows.Count; j++)
                {
                    this.currentTable.Rows[j][9] = j + 1;
                }
                this.UpdateSelectedCount();
                this.SRUList.DataContext = this.currentTable;
                this.SRUList.UpdateLayout();
            }
        }

        /// <summary>
        /// Closing with rows still marked asks for confirmation: No keeps the dialog open, and any
        /// other answer closes it. Cancel becomes false only on this path.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < this.currentTable.Rows.Count; i++)
            {
                if ((bool) this.currentTable.Rows[i][5])
                {
                    QuickMessage.ReturnValue value = QuickMessage.Show("Vill du verkligen lämna dialogen utan att göra exporten?", "", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "NEJ");
                    if (value != QuickMessage.ReturnValue.No)
                    {
                        break;
                    }
                    return;
                }
            }
            Cancel = false;
            this.Close();
        }
    }
}
