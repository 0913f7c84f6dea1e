/*
 * Builds and shows a WPF dialog that lists the .sk7 declaration files, read either from the data
 * folder held in the registry or from the cloud store. The dialog filters the list by handler,
 * period, status, extension and two flags, sorts it by column, and prints a status report or an
 * extension report. Open calls Initialize, which builds fullDataTable through DeklLista (local
 * files) or DeklList_Cloud; it then restores the saved combo box indexes. SorteraUt copies the
 * matching rows into currentTable and makes that table the list's DataContext; filter events and
 * column clicks work on that shared state. Ok writes the combo box indexes back to the registry
 * and clears Cancel, while any other way of closing leaves Cancel true.
 */
using CoreCloudManager;
using CoreCommonTypes;
using CoreConversionManager;
using CoreDataBase;
using CoreFormModel;
using CoreHelpManager;
using CoreImportExport;
using CoreInfo;
using CoreMain;
using CorePrintEngine;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using CoreTableModel;
using CoreUtilities;
using DocumentSettings;
using static Forms.P_BILAGEHANTERARE;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml;
using WinSkatt;
using WinSkattFaab;
using WinSkattInfo;
using WinSkattMainClass;

namespace WinSkattDialogs
{
	/// <summary>
	/// Dialogruta för statuslistan
	/// </summary>
	public partial class StatusDekl : Window
	{
		/// <summary>
		/// Unfiltered table with one row per listed file. It is rebuilt by DeklLista and
		/// DeklList_Cloud, and it is the source that SorteraUt clones and filters.
		/// </summary>
		private DataTable fullDataTable = null;
		/// <summary>
		/// Filtered copy of fullDataTable that the list shows. It is null until SorteraUt has run,
		/// so UpdateSelectedCount and Sort need SorteraUt to have built it first.
		/// </summary>
		private DataTable currentTable = null;
        /// <summary>
        /// Set in Initialize when a generic database connection can be obtained. Without it,
        /// DeklLista never offers to update status from the client database.
        /// </summary>
        private bool dbConnected;
        /// <summary>
        /// Captured once in Initialize. It selects the cloud branch in DeklLista and
        /// Btn_anstand_Clicked and disables folder browsing.
        /// </summary>
        private bool isUsingCloud;

		/// <summary>
		/// The dialog currently shown by Open, or null when none is open. Ok reads the combo boxes
		/// through this reference.
		/// </summary>
		public static StatusDekl instance = null;
		/// <summary>
		/// Reset to true by each constructor call and set to false only by Ok, so a caller can tell
		/// whether the dialog was confirmed.
		/// </summary>
		public static bool Cancel = true;
        /// <summary>
        /// The selection strings from here down are filled by Btn_skrivut_Clicked just before the
        /// status report preview is shown. Being public statics, they stay readable after the
        /// dialog closes.
        /// </summary>
        public static String handlaggare;
        public static String period;
        public static String status;
        public static String anstand;
        public static String annat_urval;
        public static String antal;


        /// <summary>
        /// Pairs the zoom initialization with the Deinitialize call in WindowClosed and starts
        /// every new dialog in the cancelled state.
        /// </summary>
        public StatusDekl()
		{
			InitializeComponent();
			GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
			Cancel = true;
		}

		/// <summary>
		/// Registers the window with the shared dialog initialization manager once the window has
		/// loaded.
		/// </summary>
		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			DialogInitializeManager.Add(this);
		}

		/// <summary>
		/// Uses the last entry in the main window's OwnedWindows as owner, so the dialog sits on
		/// top of the most recently opened owned window rather than directly on the main window.
		/// </summary>
		private void WindowInitialized(object sender, EventArgs e)
		{
			// Owner is set first time when dialog is opened
			if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count != 0)
				this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
			else
				this.Owner = WinSkattMain.Instance.MainWindow;
		}

		/// <summary>
		/// Undoes the zoom registration made in the constructor.
		/// </summary>
		private void WindowClosed(object sender, EventArgs e)
		{
			GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
		}

		/// <summary>
		/// Modal entry point. Initialize runs before the registry values are applied, because
		/// DeklLista fills ComboBox_handl with the handler names and a saved index only means
		/// something after that. Missing or empty registry values fall back to index 0.
		/// </summary>
		public static void Open()
		{
			instance = new StatusDekl();
			instance.Initialize();
			ModifyRegistry reg = WinSkattMain.GetRegistry();
			string val = reg.Read("statusDeklHandl");
			// The handler index is used only when it is below the current item count, because the
			// handler list changes with the files. For example, a saved 5 with four items ("Alla"
			// plus three names) gives index 0 ("Alla").
			instance.ComboBox_handl.SelectedIndex = ((val != null) && (val.Length != 0) && (int.Parse(val) < instance.ComboBox_handl.Items.Count)) ? int.Parse(val) : 0;
			val = reg.Read("statusDeklPeriod");
			// The period, status and extension combo boxes have fixed items, and their saved index
			// is applied as read.
			instance.ComboBox_period.SelectedIndex = ((val != null) && (val.Length != 0)) ? int.Parse(val) : 0;
            val = reg.Read("statusDeklStatus");
            instance.ComboBox_status.SelectedIndex = ((val != null) && (val.Length != 0)) ? int.Parse(val) : 0;
            val = reg.Read("statusDeklAnstand");
            instance.ComboBox_anstand.SelectedIndex = ((val != null) && (val.Length != 0)) ? int.Parse(val) : 0;
            
            // ShowDialog blocks until the window closes. The static instance is then cleared so
            // that a later Open starts fresh.
            instance.ShowDialog();
			instance = null;
		}

		/// <summary>
		/// Sets dbConnected and isUsingCloud first, because DeklLista reads both. It then builds
		/// the full table, shows the data location and applies the filter.
		/// </summary>
		private void Initialize()
		{
			dbConnected = false;
			if (DataBase.GetGenericConnection(DataBase.GetDataBaseType()) != null)
            {
                dbConnected = true;
            }

            isUsingCloud = WinSkattCloudManager.Instance.IsConnected();

			// Passing true lets DeklLista ask whether to pull status from the client database;
			// folder changes later call it with false. SorteraUt must run after DeklLista because
			// it filters fullDataTable into currentTable.
			DeklLista(true);
			SetSokvag();
			SorteraUt();

            // In cloud mode the folder setting is not used, so browsing is disabled. The flag
            // checkboxes are hidden, but SorteraUt still reads their IsChecked values.
            btn_bladdra.IsEnabled = !isUsingCloud;
            if (isUsingCloud)           //hide status
            {
                tbVisaEndast.Visibility = Visibility.Collapsed;
                cb_faab.Visibility = Visibility.Collapsed;
                cb_vardepapper.Visibility = Visibility.Collapsed;
            }
        }

		/// <summary>
		/// Reads a value under HKEY_CURRENT_USER\subKey. A missing value gives an empty string
		/// instead of null, so callers can use Length and string concatenation without null checks.
		/// </summary>
		private string GetRegValue(string subKey, string key)
		{
			ModifyRegistry registry = new ModifyRegistry();
			registry.BaseRegistryKey = Registry.CurrentUser;
			registry.SubKey = subKey;
		    if (registry.Read(key) == null)
		        return "";

			return registry.Read(key).ToString();
		}

		/// <summary>
		/// Writes a string value under HKEY_CURRENT_USER\subKey. It is the counterpart of
		/// GetRegValue and is used here only to store the data folder.
		/// </summary>
		private void SetRegValue(string subKey, string key, string value)
		{
			ModifyRegistry registry = new ModifyRegistry();
			registry.BaseRegistryKey = Registry.CurrentUser;
			registry.SubKey = subKey;
			registry.Write(key, value);
		}

		/// <summary>
		/// Shows where the list comes from. Cloud mode shows a fixed label; otherwise the registry
		/// data folder is shown, shortened when long, with the full path always in the tooltip.
		/// </summary>
		private void SetSokvag()
		{
            if (WinSkattCloudManager.Instance.IsConnected())
            {
                tb_sokvag.Text = "Moln";
                return;
            }

			string path = GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data", "data");
			// Keeps only the last 70 characters behind an ellipsis. A 100-character path shows
			// "..." followed by its final 70 characters, 73 characters in all.
			if (path.Length > 70)
			{
				tb_sokvag.Text = "..." + path.Substring(path.Length - 70);
				tb_sokvag.ToolTip = path;
			}
			else
			{
				tb_sokvag.Text = path;
				tb_sokvag.ToolTip = path;
			}
		}

		// Skapar lista på deklarationer
		private void DeklLista(bool askStatus = false)
		{
			// Rebuilds fullDataTable, its 18 columns and the handler combo box, either from cloud
			// file properties or from .sk7 files in the registry data folder. updateFromKlient
			// becomes true only when status asking is allowed, the statusExportSRU setting is "1"
			// and the user answers Yes to both confirmations.
			bool updateFromKlient = false;
			// Without a database connection there is no client status to read, so the prompt is
			// suppressed.
			if (true == askStatus && this.dbConnected == false)
				askStatus = false;
			// The second question runs only after a Yes to the first, because && short-circuits.
			// Both dialogs pass "NEJ" as their last argument, and any answer other than Yes keeps
			// updateFromKlient false.
			if (askStatus && (WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar").Read("statusExportSRU") == "1") && (QuickMessage.Show("Vill du uppdatera filerna med status från Nordsyn Klient, detta alternativ kan ta tid om du har många klienter?", "Nordsyn Skatt 2017.7.103", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "NEJ") == QuickMessage.ReturnValue.Yes) &&
				(QuickMessage.Show("Är du säker? De status som finns i Nordsyn Klient på respektive kund kommer då att ersätta de statusfält som har satts i Nordsyn Skatt.", "Nordsyn Skatt 2017.7.103", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "NEJ") == QuickMessage.ReturnValue.Yes))
				updateFromKlient = true;

			// Column order is fixed: code elsewhere reads cells by index, for example 2 Status, 8
			// FilNamn, 9 Rad, 10 Period, 11 Handläggare, 12 Anstånd, 14 Faab, 15 Vardepapper, 16
			// Kundnr and 17 MainForm. Columns 5, 7 and 9 are typed bool, bool and int; the rest
			// are strings.
			fullDataTable = new DataTable("DEKL");
			string[] sArray = new string[] { "Orgnr", "Namn", "Status", "Ändrad", "Exporterad", "Exporteras", "LamnasViaSRU", "ContainsExportForms", "FilNamn", "Rad", "Period", "Handläggare", "Anstånd", "Deklombud", "Faab", "Vardepapper", "Kundnr", "MainForm" };
			object[] oArray = new object[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(string), typeof(bool), typeof(string), typeof(int), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) };

			for (int i = 0; i < oArray.Length; i++)
			{
				fullDataTable.Columns.Add(sArray[i], (Type)oArray[i]);
			}
			// FilNamn is the primary key, so each file name may appear only once. A duplicate
			// would make Rows.Add throw a ConstraintException.
			DataColumn[] dcPKIndex = { fullDataTable.Columns[8] };
			fullDataTable.PrimaryKey = dcPKIndex;
            fullDataTable.AcceptChanges();

            // The wait cursor is set only around the cloud listing; the local branch shows
            // progress through LoadingDlg instead.
            if (isUsingCloud)
            {
                Mouse.SetCursor(Cursors.Wait);
                DeklList_Cloud(askStatus, updateFromKlient);
                Mouse.SetCursor(Cursors.Arrow);
            }
            else
            {
                List<string> orgnr = new List<string>();
                List<string> namn = new List<string>();
                List<string> status = new List<string>();
                List<string> dandrad = new List<string>();
                List<string> dexport = new List<string>();
                List<bool> exportPos = new List<bool>();
                List<string> lamnaSRU = new List<string>();
                List<bool> containsExports = new List<bool>();
                List<string> filnamn = new List<string>();
                List<string> period = new List<string>();
                List<string> handlaggare = new List<string>();
                List<string> anstand = new List<string>();

                List<string> ombud = new List<string>();
                List<string> faab = new List<string>();
                List<string> vardepapper = new List<string>();

                List<string> datumPoborjad = new List<string>();
                List<string> datumFardig = new List<string>();
                List<string> datumKlient = new List<string>();
                List<string> datumUnderskriven = new List<string>();
                List<string> datumSKV = new List<string>();
                List<string> customNo = new List<string>();

                List<string> huvudblankett = new List<string>();

                // hämta alla deklarationer med urval
                FileMetadataStore store = null;
                List<string> validatedPaths = new List<string>();

                // The metadata cache is used only when the usemetadatafile setting is "1" and no
                // client update is running. A client update needs the full objects loaded from
                // each file so they can be saved back.
                bool useMetaDataFiles = MainCore.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar").Read("usemetadatafile") == "1" && updateFromKlient == false;

                try
                {
                    string dirPath = GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data", "data");

                    if (useMetaDataFiles)
                    {
                        var metaDataReader = new WinSkattMain.deklarationFileMetaDataReader();
                        // Passing ".sk7".Replace(".", "") gives the extension without its dot,
                        // "sk7".
                        store = new FileMetadataStore(dirPath, ".sk7".Replace(".", ""), metaDataReader, false);
                    }

                    DateTime startTime = System.DateTime.Now;
                    // GetFiles is not filtered, so non-.sk7 files count toward the progress total
                    // but are skipped below. An empty folder setting makes GetFiles throw
                    // ArgumentException, and a missing folder throws an IOException subtype; both
                    // are caught below and the list ends up empty.
                    string[] files = Directory.GetFiles(dirPath);
                    int counter = 0;

                    if (updateFromKlient == true)
                    {
                        LoadingDlg.Open(files.Length, false, "Uppdaterar filer med status...");
                    }
                    else
                    {
                        LoadingDlg.Open(files.Length, false, "Skapar lista med filer...");
                    }

                    foreach (string sFile in files)
                    {
                        // Matching is by suffix and case-sensitive, so a name ending in ".SK7" is
                        // not listed.
                        if (sFile.EndsWith(".sk7"))
                        {
                            FileInfo file = new FileInfo(sFile);
                            string path = file.DirectoryName + "\\" + file.Name;
                            // Every .sk7 path is recorded before it is read, so a file that fails
                            // to load still counts as present when CleanupList prunes the metadata
                            // store.
                            validatedPaths.Add(file.FullName);

                            BasInfo basInfo = new BasInfo();
                            FormModel formModel = new FormModel();
                            WinSkattAppData appData = new WinSkattAppData();
                            WinSkattDocSettings docSettings = new WinSkattDocSettings();
                            TableModel tableModel = new TableModel();
                            List<ForetagFAAB> foretagFAABList = new List<ForetagFAAB>();
                            List<DeklarationObjects> deklObjects = new List<DeklarationObjects>();

                            string f_orgnr = "";
                            string f_namn = "";
                            string f_status = "";
                            string f_dandrad = "";
                            string f_dexport = "";
                            string f_lamnaSru = "";
                            bool f_containsExports = false;
                            string f_period = "";
                            string f_handlaggare = "";
                            string f_anstand = "";
                            string f_ombud = "";
                            string f_faab = "";
                            string f_vardepapper = "";
                            string f_datumPoborjad = "";
                            string f_datumFardig = "";
                            string f_datumKlient = "";
                            string f_datumUnderskriven = "";
                            string f_datumSKV = "";
                            string f_customNo = "";
                            string f_huvudblankett = "";

                            if (useMetaDataFiles)
                            {
                                //hämta metadata
                                List<object> metaData = new List<object>();
                                // Reads the cached entry for this file. The list positions used
                                // below run from 1 (orgnr) to 20 (main form); position 0 is not
                                // read here.
                                metaData = ((WinSkattMain.deklarationFileMetadata)store.GetFileInfo(path, true)).GetInfo();

                                string daDatum = metaData[5].ToString();
                                DateTime lastModified = file.LastWriteTime;
                                string lastModifiedString = lastModified.ToShortDateString();
                                // Compares the cached change date (position 5) with the file's
                                // last write time as short date strings. The entry is rebuilt from
                                // the file only when the recorded day differs and the metadata
                                // file exists in the same folder.
                                if (daDatum != lastModifiedString)
                                {
                                    //försök hämta uppdaterad metadata från filen
                                    WinSkattMain.deklarationFileMetaDataReader md_reader = new WinSkattMain.deklarationFileMetaDataReader();
                                    if (File.Exists(file.Directory + "\\" + md_reader.MetadataFileName()))
                                    {
                                        store.AddUpdateFileInfo(md_reader.CreateMetadataFromFile(file.FullName), true);
                                        metaData = ((WinSkattMain.deklarationFileMetadata)store.GetFileInfo(path, true)).GetInfo();
                                    }
                                }

                                f_orgnr = metaData[1].ToString();
                                f_namn = metaData[2].ToString();
                                f_customNo = metaData[3].ToString();
                                // An empty cached status maps directly to "Ej påbörjad". Any other
                                // value goes through GetStatus, which turns a numeric code into
                                // its label.
                                f_status = metaData[4].ToString() == "" ? "Ej påbörjad" : GetStatus(metaData[4].ToString());
                                f_dandrad = metaData[5].ToString();
                                // Normalises the SRU flag so that only "1" counts as set; anything
                                // else becomes "0".
                                f_lamnaSru = (metaData[6].ToString() == "1" ? "1" : "0");
                                f_dexport = metaData[7].ToString();
                                f_containsExports = metaData[8].ToString() == "1";
                                f_period = metaData[9].ToString();
                                f_handlaggare = metaData[10].ToString();
                                f_anstand = metaData[11].ToString();
                                f_ombud = metaData[12].ToString();
                                f_faab = metaData[13].ToString();
                                f_vardepapper = metaData[14].ToString();
                                f_datumPoborjad = metaData[15].ToString();
                                f_datumFardig = metaData[16].ToString();
                                f_datumKlient = metaData[17].ToString();
                                f_datumUnderskriven = metaData[18].ToString();
                                f_datumSKV = metaData[19].ToString();
                                f_huvudblankett = metaData[20].ToString();
                            }
                            else
                            {
                                bool ok;
                                // A file that throws while loading, or whose load returns false,
                                // is skipped entirely. It adds no row and does not advance the
                                // progress counter.
                                try
                                {
                                    ok = WinSkattMain.Instance.GetObjectsFromFile(sFile, ref basInfo, ref formModel, ref appData,
                                        ref docSettings, ref tableModel, ref foretagFAABList, ref deklObjects, false);
                                }
                                catch
                                {
                                    continue;       //File locked
                                }
                                if (!ok)
                                    continue;

                                f_orgnr = basInfo.PersonNo;
                                f_namn = basInfo.Name;
                                f_status = appData.Status == "" ? "Ej påbörjad" : GetStatus(appData.Status);
                                f_dandrad = File.GetLastWriteTime(sFile).ToShortDateString();
                                f_dexport = Date.DateWithHyphen(appData.DatumSRULamnad);
                                f_lamnaSru = appData.LamnasViaSRU ? "1" : "0";
                                f_containsExports = appData.ContainsFormForExportSRU;
                                // Any " INK1" part of the period text is stripped when the row
                                // value is collected further down.
                                f_period = WinSkattMain.GetPeriod(appData.RakenAr, basInfo.PersonNo, true);
                                f_handlaggare = appData.Handlaggare;
                                f_anstand = ((int)appData.StatusAnstand).ToString();
                                f_ombud = appData.Deklarationsombud ? "1" : "0";
                                f_faab = "0";
                                if (foretagFAABList != null && foretagFAABList.Count > 0)
                                    f_faab = "1";
                                f_vardepapper = "0";
                                if (WinSkattMain.Instance.HasVardePapper())
                                    f_vardepapper = "1";
                                f_datumPoborjad = Date.DateWithHyphen(appData.DatumPoborjad);
                                f_datumFardig = Date.DateWithHyphen(appData.DatumFardig);
                                f_datumKlient = Date.DateWithHyphen(appData.DatumHosKlient);
                                f_datumUnderskriven = Date.DateWithHyphen(appData.DatumUnderskriven);
                                f_datumSKV = Date.DateWithHyphen(appData.DatumTillSKM);
                                f_customNo = basInfo.CustomNo;

                                // The main form id is turned into a short code for the MainForm
                                // column: 102→"1", 135→"2", 182→"2P4", 190→"3", 214→"3P4",
                                // 140→"4", 217→"4P4", and any other id→"0". SorteraUt checks only
                                // whether the code is "1".
                                long mainForm = WinSkattMain.Instance.AnyForm.GetMainForm(formModel);
                                if (mainForm == 102)
                                    f_huvudblankett = "1";
                                else if (mainForm == 135)
                                    f_huvudblankett = "2";
                                else if (mainForm == 182)
                                    f_huvudblankett = "2P4";
                                else if (mainForm == 190)
                                    f_huvudblankett = "3";
                                else if (mainForm == 214)
                                    f_huvudblankett = "3P4";
                                else if (mainForm == 140)
                                    f_huvudblankett = "4";
                                else if (mainForm == 217)
                                    f_huvudblankett = "4P4";
                                else
                                    f_huvudblankett = "0";
                            }

                            // uppdatera status 
                            DataRow klientData = null;
                            // Only reachable with full objects loaded, because the metadata path
                            // is off during a client update. Files whose appData has NotWK set and
                            // whose PersonNo has a client record get that record's status and
                            // dates copied into appData.
                            if (updateFromKlient == true && appData.NotWK == true && DataBase.AppDataExist(basInfo.PersonNo, "winskatt"))
                            {
                                klientData = DataBase.GetAppData(basInfo.PersonNo, "winskatt");
                                if (klientData != null)
                                {
                                    f_status = GetStatus(klientData["Status"].ToString());

                                    appData.Status = klientData["Status"].ToString();
                                    f_dexport = klientData["DatumSRULamnad"].ToString();
                                    appData.DatumSRULamnad = f_dexport;
                                    appData.DatumPoborjad = klientData["DatumPaborjad"].ToString();
                                    appData.DatumFardig = klientData["DatumFardig"].ToString();
                                    appData.DatumHosKlient = klientData["DatumHosKlient"].ToString();
                                    appData.DatumUnderskriven = klientData["DatumUnderskriven"].ToString();
                                    appData.DatumTillSKM = klientData["DatumLamnadTillSKM"].ToString();
                                    appData.DatumAnstandEnligtPlan = klientData["AnstandsDatumEnligtPlan"].ToString();
                                    appData.DatumAnstandIndividuellt = klientData["AnstandsDatumIndividuellt"].ToString();

                                    // SaveObjectsToFile updates the file's write time. Restoring
                                    // the earlier time keeps the "Ändrad" column and the metadata
                                    // date check from treating a status sync as an edit.
                                    DateTime lastModified = file.LastWriteTime;
                                    WinSkattMain.Instance.SaveObjectsToFile(sFile, basInfo, formModel, appData, docSettings, tableModel, foretagFAABList, deklObjects);
                                    file.LastWriteTime = lastModified;      // återställ den gamla

                                    //uppdatera metadata för filen
                                    WinSkattMain.deklarationFileMetaDataReader md_reader = new WinSkattMain.deklarationFileMetaDataReader();
                                    // Rebuilds this file's entry in a separate store opened on the
                                    // file's own folder, so the cache reflects the updated status.
                                    if (File.Exists(file.Directory + "\\" + md_reader.MetadataFileName()))      //finns inte metadata gör vi inget
                                    {
                                        //uppdatera deklarationens metadata
                                        FileMetadataStore md_store = new FileMetadataStore(file.Directory.ToString(), ".sk7".Replace(".", ""), md_reader, false);
                                        md_store.AddUpdateFileInfo(md_reader.CreateMetadataFromFile(file.FullName), true);
                                    }
                                }
                            }

                            // Reaches this point only for files that produced values. The parallel
                            // lists below gain one entry each per file and must stay the same
                            // length, because the row loop indexes them all with the same i.
                            LoadingDlg.SetCurrentElement(counter++);
                            orgnr.Add(f_orgnr);
                            namn.Add(f_namn);
                            status.Add(f_status);
                            dandrad.Add(f_dandrad);
                            dexport.Add(f_dexport);
                            exportPos.Add(false);
                            lamnaSRU.Add(f_lamnaSru);
                            containsExports.Add(f_containsExports);
                            filnamn.Add(file.Name);
                            // Strips " INK1", so the period filter compares against the plain
                            // period text, for example "P4", and uses the MainForm column to tell
                            // INK1 files apart.
                            period.Add(f_period.Replace(" INK1", ""));
                            handlaggare.Add(f_handlaggare);
                            anstand.Add(f_anstand);
                            ombud.Add(f_ombud);
                            faab.Add(f_faab);
                            vardepapper.Add(f_vardepapper);
                            datumPoborjad.Add(f_datumPoborjad);
                            datumFardig.Add(f_datumFardig);
                            datumKlient.Add(f_datumKlient);
                            datumUnderskriven.Add(f_datumUnderskriven);
                            datumSKV.Add(f_datumSKV);
                            customNo.Add(f_customNo);
                            huvudblankett.Add(f_huvudblankett);
                        }

                    }

                    // Closes the progress dialog after the loop, whether or not any rows were
                    // collected.
                    LoadingDlg.ForceClose();

                    TimeSpan timeDiff = System.DateTime.Now - startTime;
                    // Suggests the fast-read setting only when files were parsed directly without
                    // a client update, and the elapsed TimeSpan's Seconds value is above 10.
                    if ((timeDiff.Seconds > 10) && (!useMetaDataFiles && !updateFromKlient))
                    {
                        QuickMessage.Show("Du kan snabba upp inläsningen genom att bocka för \n \"Använd snabbinläsning vid listning av dokument\" \n under Inställningar -> Övriga inställningar. ");
                    }

                    //ta bort gamla metadata filer som inte finns i mappen
                    if (store != null && validatedPaths.Count() > 0)
                    {
                        // Drops cache entries for files no longer in the folder and saves the
                        // store. This runs only when the cache was used and at least one .sk7 path
                        // was seen.
                        store.CleanupList(validatedPaths);
                        store.Save();
                    }
                }
                catch (IOException e)
                {
                    // Folder and argument errors are shown as text. Rows are still built from
                    // whatever was collected before the exception.
                    QuickMessage.Show(e.ToString());
                }
                catch (ArgumentException e)
                {
                    QuickMessage.Show(e.ToString());
                }

                // Holds ",name," markers for handler names already added to the combo box. After
                // "A" and "B" it reads ",A,,B,", so a second "A" finds ",A," and is not added
                // again.
                string fullList = "";
                // The selection handler is detached while the combo box is cleared and refilled,
                // so filtering does not run against a half-built list. "Alla" at index 0 always
                // comes first.
                ComboBox_handl.SelectionChanged -= SorteraUt_Changed;
                ComboBox_handl.Items.Clear();
                ComboBox_handl.Items.Add("Alla");
                ComboBox_handl.SelectedIndex = 0;

                for (int i = 0; i < namn.Count; i++)
                {
                    // Only an empty person number skips a row; a null value still produces one.
                    if (orgnr[i] != null && orgnr[i] == "")
                        continue;

                    DataRow row = fullDataTable.NewRow();

                    row[0] = orgnr[i];
                    row[1] = namn[i];
                    row[2] = status[i];

                    // These five statuses get their matching date appended, for example "Klar"
                    // followed by a space and the completion date. "Ej påbörjad" stays bare.
                    // SorteraUt matches status with StartsWith, so the suffix does not affect
                    // filtering.
                    if (status[i] == "Påbörjad")
                    {
                        row[2] += " " + datumPoborjad[i];
                    }
                    else if (status[i] == "Klar")
                    {
                        row[2] += " " + datumFardig[i];
                    }
                    else if (status[i] == "Lämnad till SKV")
                    {
                        row[2] += " " + datumSKV[i];
                    }
                    else if (status[i] == "Underskriven")
                    {
                        row[2] += " " + datumUnderskriven[i];
                    }
                    else if (status[i] == "Hos klient")
                    {
                        row[2] += " " + datumKlient[i];
                    }

                    row[3] = dandrad[i];
                    row[4] = dexport[i];
                    row[5] = exportPos[i];
                    row[6] = lamnaSRU[i] == "1" ? "X" : "";
                    row[7] = containsExports[i];
                    row[8] = filnamn[i];
                    // Rad starts as the 1-based position in the collected lists. Skipped rows
                    // leave gaps, and SorteraUt renumbers the filtered copy from 1.
                    row[9] = i + 1;
                    row[10] = period[i];

                    row[11] = handlaggare[i];
                    // Empty handler names are added like any other name, so an empty entry can
                    // appear after "Alla".
                    if (!fullList.Contains("," + handlaggare[i] + ","))
                    {
                        ComboBox_handl.Items.Add(handlaggare[i]);
                        fullList += "," + handlaggare[i] + ",";
                    }

                    row[12] = GetAnstand(anstand[i]);
                    row[13] = ombud[i] == "1" ? "X" : "";
                    row[14] = faab[i];
                    row[15] = vardepapper[i];
                    row[16] = customNo[i];
                    row[17] = huvudblankett[i];

                    fullDataTable.Rows.Add(row);
                }

                // Reattached only after the handler items and fullDataTable are complete, so later
                // selection changes filter the finished table.
                ComboBox_handl.SelectionChanged += SorteraUt_Changed;

                orgnr.Clear();
                namn.Clear();
                status.Clear();
                dandrad.Clear();
                dexport.Clear();
                exportPos.Clear();
                lamnaSRU.Clear();
                containsExports.Clear();
                filnamn.Clear();
                period.Clear();
                handlaggare.Clear();
                anstand.Clear();
                ombud.Clear();
                faab.Clear();
                vardepapper.Clear();
                datumPoborjad.Clear();
                datumFardig.Clear();
                datumSKV.Clear();
                datumUnderskriven.Clear();
                datumKlient.Clear();
                customNo.Clear();
                huvudblankett.Clear();

                // The full table is shown first; Initialize and Btn_bladdra_Clicked then call
                // SorteraUt, which replaces it with the filtered copy.
                DeklList.DataContext = fullDataTable;
                DeklList.UpdateLayout();
            }
        }

        // Skapar lista på deklarationer via cloud
        private void DeklList_Cloud(bool askStatus, bool updateFromKlient)
        {
            // Cloud counterpart of the local file scan. Each file's property dictionary supplies
            // the 20 values, and the rows are built into fullDataTable in the same 18-column
            // layout as the local branch, with a handler combo box rebuilt the same way.
            List<string> orgnr = new List<string>();
            List<string> namn = new List<string>();
            List<string> status = new List<string>();
            List<string> dandrad = new List<string>();
            List<string> dexport = new List<string>();
            List<bool> exportPos = new List<bool>();
            List<string> lamnaSRU = new List<string>();
            List<bool> containsExports = new List<bool>();
            List<string> filnamn = new List<string>();
            List<string> period = new List<string>();
            List<string> handlaggare = new List<string>();
            List<string> anstand = new List<string>();

            List<string> ombud = new List<string>();
            List<string> faab = new List<string>();
            List<string> vardepapper = new List<string>();

            List<string> datumPoborjad = new List<string>();
            List<string> datumFardig = new List<string>();
            List<string> datumKlient = new List<string>();
            List<string> datumUnderskriven = new List<string>();
            List<string> datumSKV = new List<string>();
            List<string> customNo = new List<string>();

            List<string> huvudblankett = new List<string>();

            // The file list is fetched before the progress dialog opens, so its Count sets the
            // progress total.
            List<CloudManager.FileFromCloud> cloudFileNames = WinSkattCloudManager.Instance.GetAllFenraRexFiles(true);

            int counter = 0;

            if (updateFromKlient == true)
            {
                LoadingDlg.Open(cloudFileNames.Count, false, "Uppdaterar filer med status...");
            }
            else
            {
                LoadingDlg.Open(cloudFileNames.Count, false, "Skapar lista med filer...");
            }

            for (int i=0; i<cloudFileNames.Count; ++i)
            {
                // Unlike the local branch, progress advances for every cloud file before its
                // properties are read.
                LoadingDlg.SetCurrentElement(counter++);

                Dictionary<string, object> properties = cloudFileNames[i].properties;
                object value;
                string f_orgnr = "";
                string f_namn = "";
                string f_status = "";
                string f_dandrad = "";
                string f_dexport = "";
                string f_lamnaSru = "";
                bool f_containsExports = false;
                string f_period = "";
                string f_handlaggare = "";
                string f_anstand = "";
                string f_ombud = "";
                string f_faab = "";
                string f_vardepapper = "";
                string f_datumPoborjad = "";
                string f_datumFardig = "";
                string f_datumKlient = "";
                string f_datumUnderskriven = "";
                string f_datumSKV = "";
                string f_customNo = "";
                string f_notWK = "";
                string f_huvudblankett = "";

                // Each property is optional: a missing key leaves its value as an empty string.
                // For example, no "status" key leaves the status empty rather than mapped to "Ej
                // påbörjad".
                if (properties.TryGetValue("orgNum", out value))
                    f_orgnr = value.ToString();
                if (properties.TryGetValue("fName", out value))
                    f_namn = value.ToString();
                if (properties.TryGetValue("status", out value))
                    f_status = GetStatus(value.ToString());
                // The last-modified text is cut at the first space, so a value holding a date
                // followed by a time keeps only the date part.
                f_dandrad = cloudFileNames[i].lastModified;
                f_dandrad = f_dandrad.Split(' ')[0];
                if (properties.TryGetValue("datumSRULamnad", out value))
                    f_dexport = Date.DateWithHyphen(value.ToString());
                if (properties.TryGetValue("lamnasViaSRU", out value))
                    f_lamnaSru = value.ToString();
                if (properties.TryGetValue("containsFormForExportSRU", out value))
                    f_containsExports = value.ToString() == "1";
                if (properties.TryGetValue("rakenAr", out value))
                    f_period = WinSkattMain.GetPeriod(value.ToString(), f_orgnr, true);
                if (properties.TryGetValue("handlaggare", out value))
                    f_handlaggare = value.ToString();
                if (properties.TryGetValue("anstand", out value))
                    f_anstand = value.ToString();
                if (properties.TryGetValue("deklarationsombud", out value))
                    f_ombud = value.ToString();
                if (properties.TryGetValue("faab", out value))
                    f_faab = value.ToString();
                if (properties.TryGetValue("vardepapper", out value))
                    f_vardepapper = value.ToString();
                if (properties.TryGetValue("datumPoborjad", out value))
                    f_datumPoborjad = value.ToString();
                if (properties.TryGetValue("datumFardig", out value))
                    f_datumFardig = value.ToString();
                if (properties.TryGetValue("datumHosKlient", out value))
                    f_datumKlient = value.ToString();
                if (properties.TryGetValue("datumTillSKM", out value))
                    f_datumSKV = value.ToString();
                if (properties.TryGetValue("datumUnderskriven", out value))
                    f_datumUnderskriven = value.ToString();
                if (properties.TryGetValue("customNo", out value))
                    f_customNo = value.ToString();
                if (properties.TryGetValue("notWK", out value))
                    f_notWK = value.ToString();
                if (properties.TryGetValue("huvudblankett", out value))
                    f_huvudblankett = value.ToString();

                // uppdatera status 
                DataRow klientData = null;
                // The client update applies only to files whose notWK property is "1" and whose
                // org number has a client record. The new status and dates are written into the
                // property dictionary and sent back with SetFileProperties_internal.
                if (updateFromKlient == true && f_notWK == "1" && DataBase.AppDataExist(f_orgnr, "winskatt"))
                {
                    klientData = DataBase.GetAppData(f_orgnr, "winskatt");
                    if (klientData != null)
                    {
                        f_status = GetStatus(klientData["Status"].ToString());

                        properties["status"] = klientData["Status"].ToString();
                        f_dexport = klientData["DatumSRULamnad"].ToString();
                        properties["datumPoborjad"] = klientData["DatumPaborjad"].ToString();
                        properties["datumFardig"] = klientData["DatumFardig"].ToString();
                        properties["datumHosKlient"] = klientData["DatumHosKlient"].ToString();
                        properties["datumUnderskriven"] = klientData["DatumUnderskriven"].ToString();
                        properties["datumTillSKM"] = klientData["DatumLamnadTillSKM"].ToString();
                        properties["datumAnstandEnligtPlan"] = klientData["AnstandsDatumEnligtPlan"].ToString();
                        properties["datumAnstandIndividuellt"] = klientData["AnstandsDatumIndividuellt"].ToString();
                        WinSkattCloudManager.Instance.SetFileProperties_internal(cloudFileNames[i].name, properties);
                    }
                }

                orgnr.Add(f_orgnr);
                namn.Add(f_namn);
                status.Add(f_status);
                dandrad.Add(f_dandrad);
                dexport.Add(f_dexport);
                exportPos.Add(false);
                lamnaSRU.Add(f_lamnaSru);
                containsExports.Add(f_containsExports);
                filnamn.Add(cloudFileNames[i].name);
                period.Add(f_period.Replace(" INK1", ""));
                handlaggare.Add(f_handlaggare);
                anstand.Add(f_anstand);
                ombud.Add(f_ombud);
                faab.Add(f_faab);
                vardepapper.Add(f_vardepapper);
                datumPoborjad.Add(f_datumPoborjad);
                datumFardig.Add(f_datumFardig);
                datumKlient.Add(f_datumKlient);
                datumUnderskriven.Add(f_datumUnderskriven);
                datumSKV.Add(f_datumSKV);
                customNo.Add(f_customNo);
                huvudblankett.Add(f_huvudblankett);
            }

            LoadingDlg.ForceClose();

            string fullList = "";
            ComboBox_handl.SelectionChanged -= SorteraUt_Changed;
            ComboBox_handl.Items.Clear();
            ComboBox_handl.Items.Add("Alla");
            ComboBox_handl.SelectedIndex = 0;

            // Same row building as the local branch: empty org numbers are skipped, status dates
            // are appended, flags are turned into "X" marks and handler names are collected once.
            for (int i = 0; i < namn.Count; i++)
            {
                if (orgnr[i] != null && orgnr[i] == "")
                    continue;

                DataRow row = fullDataTable.NewRow();

                row[0] = orgnr[i];
                row[1] = namn[i];
                row[2] = status[i];
                if (status[i] == "Påbörjad")
                {
                    row[2] += " " + datumPoborjad[i];
                }
                else if (status[i] == "Klar")
                {
                    row[2] += " " + datumFardig[i];
                }
                else if (status[i] == "Lämnad till SKV")
                {
                    row[2] += " " + datumSKV[i];
                }
                else if (status[i] == "Underskriven")
                {
                    row[2] += " " + datumUnderskriven[i];
                }
                else if (status[i] == "Hos klient")
                {
                    row[2] += " " + datumKlient[i];
                }
                row[3] = dandrad[i];
                row[4] = dexport[i];
                row[5] = exportPos[i];
                row[6] = lamnaSRU[i] == "1" ? "X" : "";
                row[7] = containsExports[i];
                row[8] = filnamn[i];
                row[9] = i + 1;
                row[10] = period[i];

                row[11] = handlaggare[i];
                if (!fullList.Contains("," + handlaggare[i] + ","))
                {
                    ComboBox_handl.Items.Add(handlaggare[i]);
                    fullList += "," + handlaggare[i] + ",";
                }
                row[12] = GetAnstand(anstand[i]);
                row[13] = ombud[i] == "1" ? "X" : "";
                row[14] = faab[i];
                row[15] = vardepapper[i];
                row[16] = customNo[i];
                row[17] = huvudblankett[i];

                fullDataTable.Rows.Add(row);
            }

            // The handler is reattached only after the combo box and table are complete, as in the
            // local branch.
            ComboBox_handl.SelectionChanged += SorteraUt_Changed;

            orgnr.Clear();
            namn.Clear();
            status.Clear();
            dandrad.Clear();
            dexport.Clear();
            exportPos.Clear();
            lamnaSRU.Clear();
            containsExports.Clear();
            filnamn.Clear();
            period.Clear();
            handlaggare.Clear();
            anstand.Clear();
            ombud.Clear();
            faab.Clear();
            vardepapper.Clear();
            datumPoborjad.Clear();
            datumFardig.Clear();
            datumSKV.Clear();
            datumKlient.Clear();
            datumUnderskriven.Clear();
            customNo.Clear();
            huvudblankett.Clear();

            DeklList.DataContext = fullDataTable;
            DeklList.UpdateLayout();
        }

        private string GetAnstand(string anstand)
        {
            // Maps the extension code to its label: "0" Inget, "1" Enligt plan, "2" Individuellt.
            // Any other value, including an empty cloud property, gives an empty string, which no
            // extension filter choice other than "Alla" matches.
            if (anstand == "0")
                return "Inget";
            else if (anstand == "1")
                return "Enligt plan";
            else if (anstand == "2")
                return "Individuellt";

            return "";
        }

        // Status på deklarationen
        private string GetStatus(string status)
        {
            // Works both ways: a numeric code gives its label and a label gives its code, for
            // example "8" → "Lämnad till SKV" and "Klar" → "1". Any other input, such as "16" or
            // "", returns the label "Ej påbörjad".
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

        private void UpdateSelectedCount()
        {
			// Shows how many rows passed the current filter. currentTable must already exist, so
			// this is called only at the end of SorteraUt.
			tb_antal_mark.Text = currentTable.Rows.Count.ToString();
        }

        /// <summary>
        /// Header click handler. It ignores clicks outside a column header and on the checkbox
        /// header. It keeps the last clicked column and direction on the main instance, so that
        /// state persists between openings of the dialog.
        /// </summary>
        private void SortByColumn(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is GridViewColumnHeader)
            {
                GridViewColumn column = (e.OriginalSource as GridViewColumnHeader).Column;
                if (column != null && column.Header.GetType() != typeof(CheckBox))
                {
                    if (WinSkattMain.Instance.column_LastClicked != null)
                    {
                        // Clears the previous column's header template before a new sort.
                        WinSkattMain.Instance.column_LastClicked.HeaderTemplate = null;
                    }

                    // A newly clicked column always starts descending. Clicking the same column
                    // again toggles between descending and ascending.
                    if (column != WinSkattMain.Instance.column_LastClicked)
                    {
                        WinSkattMain.Instance.column_LastSortDirection = ListSortDirection.Descending;
                    }
                    else if (WinSkattMain.Instance.column_LastSortDirection == ListSortDirection.Ascending)
                    {
                        WinSkattMain.Instance.column_LastSortDirection = ListSortDirection.Descending;
                    }
                    else
                    {
                        WinSkattMain.Instance.column_LastSortDirection = ListSortDirection.Ascending;
                    }

                    Sort(column, WinSkattMain.Instance.column_LastSortDirection);
                    WinSkattMain.Instance.column_LastClicked = column;
                }
            }
        }

		/// <summary>
		/// Replaces any existing sort on the list's default view with one on the clicked column. It
		/// then renumbers the Rad cells of currentTable and selects the first item.
		/// </summary>
		public void Sort(GridViewColumn columnToSort, ListSortDirection direction)
		{
            ICollectionView dataView = CollectionViewSource.GetDefaultView(DeklList.ItemsSource);
			dataView.SortDescriptions.Clear();

			SortDescription sd;
			// These four headers differ from their DataTable column names and are mapped
			// explicitly. Any other header text is used as the column name, so headers such as
			// "Namn" or "Status" must match a column exactly.
			if (columnToSort.Header.ToString() == "Lämnas via SRU")
				sd = new SortDescription("LamnasViaSRU", direction);
			else if (columnToSort.Header.ToString() == "Person/Orgnr")
				sd = new SortDescription("Orgnr", direction);
			else if (columnToSort.Header.ToString() == "Senast ändrad")
				sd = new SortDescription("Ändrad", direction);
			else if (columnToSort.Header.ToString() == "Dekl.ombud")
				sd = new SortDescription("Deklombud", direction);
			else
				sd = new SortDescription(columnToSort.Header.ToString(), direction);

			dataView.SortDescriptions.Add(sd);

			dataView.Refresh();

			DeklList.SelectedIndex = 0;

			// Walks the view's SourceCollection and gives each currentTable row matched on the
			// FilNamn cell (index 8) a running number starting at 1.
			int rad = 1;
            foreach (object obj in dataView.SourceCollection)
			{
				DataRow row = (obj as DataRowView).Row;
				for (int i = 0; i < currentTable.Rows.Count; i++)
				{
					DataRow r = currentTable.Rows[i];
					if (r[8] == row[8])            //Matcha dem som är lika
					{
						r[9] = rad;
					}
				}
				rad++;
			}
			DeklList.UpdateLayout();
		}

        // btn_skrivut
        private void Btn_skrivut_Clicked(object sender, RoutedEventArgs e)
        {
            // sparar undan valt urval
            handlaggare = ComboBox_handl.SelectedItem.ToString();
            // Stores the current filter choices and row count in the public static fields before
            // the report is built. The period, status and extension combo boxes must have a
            // ComboBoxItem selected.
            period = (ComboBox_period.SelectedItem as ComboBoxItem).Content.ToString();
            status = (ComboBox_status.SelectedItem as ComboBoxItem).Content.ToString();
            anstand = (ComboBox_anstand.SelectedItem as ComboBoxItem).Content.ToString();
            antal = DeklList.Items.Count.ToString();
            annat_urval = "Inget";
            // The two flag checkboxes give four cases: neither "Inget", only FAAB "Fåab", only
            // securities "Värdepapper", both "Fåab och värdep.".
            if ((cb_faab.IsChecked.Value == true) && (cb_vardepapper.IsChecked.Value == false))
                annat_urval = "Fåab";
            else if ((cb_faab.IsChecked.Value == false) && (cb_vardepapper.IsChecked.Value == true))
                annat_urval = "Värdepapper";
            else if ((cb_faab.IsChecked.Value == true) && (cb_vardepapper.IsChecked.Value == true))
                annat_urval = "Fåab och värdep.";


			// The report has nine columns with fixed widths. Every data string below must hold the
			// same nine fields in the same order, separated by "¤".
			Report r = new Report();
			r.UserData = new List<string>();
			r.Columns = new List<Column>();

            Column c = new Column();
            c.Bredd = 50;
            c.Rubrik = "Kundnr";
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 85;
            c.Rubrik = "Person/Orgnr";
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 170;
            c.Rubrik = "Namn";
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 85;
            c.Rubrik = "Handläggare";
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 130;
            c.Rubrik = "Status";
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 95;
            c.Rubrik = "Lämnas via SRU";
            c.TextAlignment = TextAlignment.Center;
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 92;
            c.Rubrik = "Dekl.ombud";
            c.TextAlignment = TextAlignment.Center;
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 87;
            c.Rubrik = "Anstånd";
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 80;
            c.Rubrik = "Senast ändrad";
            r.Columns.Add(c);

			// Returns after the columns are built but before anything is printed when the list has
			// no source; the static selection fields are already set by then.
			if (DeklList.ItemsSource == null)
				return;

            ICollectionView dataView = CollectionViewSource.GetDefaultView(DeklList.ItemsSource);
			if (dataView == null)
				return;

			int count = 0;
            // Iterating the view rather than the table keeps the current sort and filter in the
            // printed order.
            foreach (DataRowView obj in dataView)
			{
				string data = "";
				data =
						obj[16].ToString() + "¤" +      // Kundnr
						obj[0].ToString() + "¤" +       // Orgnr
						obj[1].ToString() + "¤" +       // namn

						(obj[11].ToString()).ToString() + "¤" + // Handlaggare
						obj[2].ToString() + "¤" +			// Status

						obj[6].ToString() + "¤" +		  // LamnasViaSRU
						obj[13].ToString() + "¤" +		  // Deklombud

						(obj[12].ToString()).ToString() + "¤" + // Anstand

						obj[3].ToString();					// Senast ändrad
				r.UserData.Add(data);
				count++;
			}

			// The report is handed over through PreviewDialog's static field, which must be set
			// before Show is called with the "status" layout name.
			PreviewDialog.printDialogUserData = r;
			PreviewDialog.Show("status");
        }


        /// <summary>
        /// Builds a report of clients in an extension list who have a requested date and are not
        /// among the rows now shown. It uses the in-memory list on the main instance when that list
        /// has rows; otherwise it reads an encrypted list file from the cloud or from the data
        /// folder.
        /// </summary>
        private void Btn_anstand_Clicked(object sender, RoutedEventArgs e)
        {
            if (DeklList.ItemsSource == null)
                return;

            ICollectionView dataView = CollectionViewSource.GetDefaultView(DeklList.ItemsSource);
            if (dataView == null)
                return;

            // Twelve columns with Orgnr as primary key. The removal loop and the report read cells
            // by index: 0 Orgnr, 1 Namn, 2 Status, 3 requested date, 4 handler, 6 customer number,
            // 7 SRU, 8 electronic, 9 extension.
            DataTable anstandTable = new DataTable("DEKL");
            string[] sArray = new string[] { "Orgnr", "Namn", "Status", "AnståndSöktDatum", "Handläggare", "SokAnstand", "Kundnr", "LamnasViaSRU", "LamnasEl", "Anstand", "FilNamn", "Apinyckel" };
            object[] oArray = new object[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) };

            for (int i = 0; i < oArray.Length; i++)
            {
                anstandTable.Columns.Add(sArray[i], (Type)oArray[i]);
            }

            DataColumn[] dcPKIndex = { anstandTable.Columns[0] };
            anstandTable.PrimaryKey = dcPKIndex;
            anstandTable.AcceptChanges();

            // ImportRow copies each row, so the removals below do not touch the shared table on
            // the main instance.
            if (WinSkattMain.Instance.KlientListaAnstandTable != null && WinSkattMain.Instance.KlientListaAnstandTable.Rows.Count != 0)
            {
                for (int i = 0; i < WinSkattMain.Instance.KlientListaAnstandTable.Rows.Count; i++)
                {
                    DataRow dataRow = WinSkattMain.Instance.KlientListaAnstandTable.Rows[i];
                    anstandTable.ImportRow(dataRow);
                }
            }
            else
            {
                string path = GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data", "data");

                if (isUsingCloud)
                {
                    // The cloud file is downloaded only when its properties can be fetched with at
                    // least one entry.
                    Dictionary<string, object> properties = WinSkattCloudManager.Instance.GetFilePropertiesFromCloud("klientlistaAnståndCloud.pg");
                    if (properties.Count != 0)
                    {
                        if (WinSkattCloudManager.Instance.DownloadFileFromCloud("klientlistaAnståndCloud.pg", path + "\\klientlistaAnståndCloud.pg", true))
                        {
                            // The decrypted content is copied line by line to a temporary XML
                            // file, which ReadXml then loads. The temporary file and the
                            // downloaded copy are deleted afterwards.
                            StreamReader sr1 = new StreamReader(FileUtilities.DecryptFile(path + "\\klientlistaAnståndCloud.pg"));
                            StreamWriter sw = new StreamWriter(path + "\\klientlistaTmp.xml", false);

                            string line = sr1.ReadLine();
                            while (line != null)
                            {
                                sw.WriteLine(line);
                                line = sr1.ReadLine();
                            }
                            sr1.Close();
                            sw.Close();
                            // DTD processing is prohibited and no XmlResolver is set, so the XML
                            // reader does not resolve external entities while loading the table.
                            using (XmlReader xmlReader = XmlReader.Create(path + "\\klientlistaTmp.xml", new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                            {
                                anstandTable.ReadXml(xmlReader);
                            }
                            FileUtilities.DeleteFile(path + "\\klientlistaTmp.xml");
                            FileUtilities.DeleteFile(path + "\\klientlistaAnståndCloud.pg");
                        }
                    }
                }
                else if (File.Exists(path + "\\klientlistaAnstånd.pg"))
                {
                    // If the local list file is locked, the user may choose to unlock it. The file
                    // is read only if the second lock check finds it unlocked.
                    if (FileUtilities.IsLockedFile(path + "\\klientlistaAnstånd.pg"))
                    {
                        if (QuickMessage.Show("Klientlistan som är lagrad i din deklarationsmapp är låst av en annan användare eller så är dokumentet skrivskyddat.\n" +
                          "Är ingen annan användare inne i dokumentet kan ni ta bort skrivskyddet\nVill ni ta bort skrivskyddet?", "Skrivskyddad fil", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false) == QuickMessage.ReturnValue.Yes)
                        {
                            FileUtilities.UnLockFile(path + "\\klientlistaAnstånd.pg");
                        }
                    }

                    if (!FileUtilities.IsLockedFile(path + "\\klientlistaAnstånd.pg"))
                    {
                        StreamReader sr1 = new StreamReader(FileUtilities.DecryptFile(path + "\\klientlistaAnstånd.pg"));
                        StreamWriter sw = new StreamWriter(path + "\\klientlistaTmp.xml", false);
                        string line = sr1.ReadLine();
                        while (line != null)
                        {
                            sw.WriteLine(line);
                            line = sr1.ReadLine();
                        }
                        sr1.Close();
                        sw.Close();
                        using (XmlReader xmlReader = XmlReader.Create(path + "\\klientlistaTmp.xml", new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                        {
                            anstandTable.ReadXml(xmlReader);
                        }
                        FileUtilities.DeleteFile(path + "\\klientlistaTmp.xml");
                    }
                }
            }

            // For each shown row, removes list rows with the same Orgnr, as well as any row with
            // an empty requested date (index 3). Decrementing i after Remove keeps the next row
            // from being skipped. If the view is empty the inner loop never runs, so rows without
            // a date remain.
            foreach (DataRowView obj in dataView)
            {
                for (int i = 0; i < anstandTable.Rows.Count; i++)
                {
                    DataRow dataRow = anstandTable.Rows[i];
                    if (obj[0].ToString() == dataRow[0].ToString() || dataRow[3].ToString() == "") //Raderar om den inte har ett datum angivet
                    {
                        anstandTable.Rows.Remove(dataRow);
                        i--;
                    }
                }
            }

            // Same layout as the status report without the "Senast ändrad" column, giving eight
            // fields per data string.
            Report r = new Report();
            r.UserData = new List<string>();
            r.Columns = new List<Column>();

            Column c = new Column();
            c.Bredd = 50;
            c.Rubrik = "Kundnr";
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 85;
            c.Rubrik = "Person/Orgnr";
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 170;
            c.Rubrik = "Namn";
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 85;
            c.Rubrik = "Handläggare";
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 130;
            c.Rubrik = "Status";
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 95;
            c.Rubrik = "Lämnas via SRU";
            c.TextAlignment = TextAlignment.Center;
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 92;
            c.Rubrik = "Dekl.ombud";
            c.TextAlignment = TextAlignment.Center;
            r.Columns.Add(c);

            c = new Column();
            c.Bredd = 87;
            c.Rubrik = "Anstånd";
            r.Columns.Add(c);

            // Rows are printed in table order, because this report does not go through the list
            // view.
            for (int i = 0; i < anstandTable.Rows.Count; i++)
            {
                string data = "";
                DataRow row = anstandTable.Rows[i];
                data =
                    row[6].ToString() + "¤" +		// Kundnr
                    row[0].ToString() + "¤" +       // Orgnr
                    row[1].ToString() + "¤" +       // Namn

                    row[4].ToString() + "¤" +       // Handläggare
                    row[2].ToString() + "¤" +        // Status

                    row[7].ToString() + "¤" +		// LamnasViaSru
                    row[8].ToString() + "¤" +		// Deklombud

                    row[9].ToString();				// Anstånd
                r.UserData.Add(data);
            }

            PreviewDialog.printDialogUserData = r;
            PreviewDialog.Show("AnståndStatus");
        }

        //Ändra var data ska sparas
        private void Btn_bladdra_Clicked(object sender, RoutedEventArgs e)
        {
            // Cancel aborts before any dialog or registry change.
            if (QuickMessage.Show("Du är nu på väg att ändra inställningen för var dina deklarationsfiler är sparade och var programmet i framtiden kommer att spara nya filer. " +
                "Vill du ändra detta?\n\n(För att ändra var SRU-filerna ska hamna, välj Avbryt och gå sedan till uppgifterna för medieleverantör. Där kan du ändra din mappinställning för e-tjänst.)", "", QuickMessage.Type.OkCancel, QuickMessage.Image.Question, false) == QuickMessage.ReturnValue.Cancel)
                return;

            System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog();

            string path = GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data", "data");
            // GetRegValue returns an empty string rather than null when no folder is stored, so
            // the browser then opens on an empty path.
            if (path != null)
                folder.SelectedPath = path;

            if (folder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Saving the new folder is followed by refreshing the path label, rebuilding the
                // list without the client-status prompt and reapplying the filters, so the view
                // matches the new folder.
                SetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data", "data", folder.SelectedPath);
                SetSokvag();
                DeklLista(false);
                SorteraUt();
            }
        }


        /// <summary>
        /// Checkbox handler that reapplies every filter.
        /// </summary>
        private void Urval_cb_clicked(object sender, RoutedEventArgs e)
        {
            SorteraUt();
        }

        /// <summary>
        /// Selection handler that reapplies every filter. It is detached from ComboBox_handl while
        /// DeklLista refills that box.
        /// </summary>
        private void SorteraUt_Changed(object sender, SelectionChangedEventArgs e)
        {
            SorteraUt();
        }

        /// <summary>
        /// Applies the FAAB, securities, handler, period, status and extension filters as an AND.
        /// Matching rows go into a fresh copy of the full table's schema, are numbered 1..n in Rad,
        /// and become the list's DataContext.
        /// </summary>
        private void SorteraUt()
        {
            if (fullDataTable == null)
                return;

            // Clone copies only columns and constraints, so currentTable starts empty each time
            // and FilNamn stays its primary key.
            currentTable = fullDataTable.Clone();
            
            // A null handler selection counts as "Alla". The other three combo boxes must have a
            // ComboBoxItem selected.
            String handl = ComboBox_handl.SelectedItem as string;
            string val = "Alla";
            if (handl != null)
                val = handl;
            string per = (ComboBox_period.SelectedItem as ComboBoxItem).Content.ToString();
            string sta = (ComboBox_status.SelectedItem as ComboBoxItem).Content.ToString();
            string ans = (ComboBox_anstand.SelectedItem as ComboBoxItem).Content.ToString();

            bool faab = cb_faab.IsChecked.Value;
            bool vard = cb_vardepapper.IsChecked.Value;

            for (int i = 0; i < fullDataTable.Rows.Count; i++)
            {
                DataRow dr = fullDataTable.Rows[i];

                // A checked flag keeps only rows whose cell is "1". With both checked, a row needs
                // both flags.
                if (faab == true && dr[14].ToString() != "1")
                    continue;

                if (vard == true && dr[15].ToString() != "1")
                    continue;
                
                if (val != "Alla" && dr[11].ToString() != val) // Handlaggare
                    continue;

                // Period "P1" to "P3" needs an exact match. "P4 exkl INK1" needs period "P4" and a
                // MainForm other than "1", and "P4 INK1 jan-dec" needs "P4" with MainForm "1". Any
                // other period choice except "Alla" matches no row.
                if ((per != "Alla") && !
                    ((per == "P1" && dr[10].ToString() == "P1") || (per == "P2" && dr[10].ToString() == "P2") || (per == "P3" && dr[10].ToString() == "P3") ||
                    (per == "P4 exkl INK1" && dr[10].ToString() == "P4" && dr[17].ToString() != "1") || (per == "P4 INK1 jan-dec" && dr[10].ToString() == "P4" && dr[17].ToString() == "1"))
                    )
                    continue;

                // StartsWith is used because row status text may carry an appended date, for
                // example "Klar" plus a date still matches "Klar".
                if ((sta != "Alla") && !
                    ((sta == "Ej påbörjad" && dr[2].ToString().StartsWith("Ej påbörjad")) || (sta == "Påbörjad" && dr[2].ToString().StartsWith("Påbörjad")) || (sta == "Klar" && dr[2].ToString().StartsWith("Klar")) ||
                    (sta == "Hos klient" && dr[2].ToString().StartsWith("Hos klient")) || (sta == "Underskriven" && dr[2].ToString().StartsWith("Underskriven")) || (sta == "Lämnad till SKV" && dr[2].ToString().StartsWith("Lämnad till SKV")))
                    )
                    continue;

                // Compares with the labels from GetAnstand; rows with an empty label match only
                // "Alla".
                if (ans != "Alla" && !
                    ((ans == "Inget" && dr[12].ToString() == "Inget") || (ans == "Enligt plan" && dr[12].ToString() == "Enligt plan") || (ans == "Individuellt" && dr[12].ToString() == "Individuellt"))
                    )
                    continue;

                currentTable.ImportRow(dr);

            }

            // Renumbers in filtered order. Three matching rows originally numbered 2, 5 and 9
            // become 1, 2 and 3.
            for (int i=0; i<currentTable.Rows.Count; ++i)
            {
                currentTable.Rows[i][9] = i+1;
            }
            
            // The count label is updated before the filtered table is bound to the list.
            UpdateSelectedCount();
            DeklList.DataContext = currentTable;
            DeklList.UpdateLayout();
        }

        /// <summary>
        /// Confirm handler: saves the four selected indexes under the keys Open reads, then closes.
        /// Open checks only the handler index against the item count when restoring.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            ModifyRegistry registry = WinSkattMain.GetRegistry();
            registry.Write("statusDeklHandl", instance.ComboBox_handl.SelectedIndex.ToString());
            registry.Write("statusDeklPeriod", instance.ComboBox_period.SelectedIndex.ToString());
            registry.Write("statusDeklStatus", instance.ComboBox_status.SelectedIndex.ToString());
            registry.Write("statusDeklAnstand", instance.ComboBox_anstand.SelectedIndex.ToString());
            // Only this path clears Cancel; closing the window any other way leaves it true and
            // saves nothing.
            Cancel = false;
            Close();
        }
    }
}
