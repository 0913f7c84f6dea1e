/*
 * Handles starting the tax program from another application's startup arguments, and also keeps
 * the status controls and Ctrl+arrow tab navigation of the main window in step. OpenFromByrostod
 * parses the key=value arguments and chooses local or cloud storage. It then searches for the
 * first file whose stored client API key equals the argument, and shows ChooseFileBS so the user
 * can keep that file, pick another or start a new one through the guide. ClearApiKey removes the
 * key from files passed over in that flow. StatusInitialized copies AppData.Status onto the status
 * radios; Status_Changed writes a clicked status to AppData, to the database through
 * UpdateDBStatus, and to a web service when a client key is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using DocumentSettings;
using CommonWinSkattFunctions;
using CoreUtilities;
using CoreFormModel;
using CoreTableModel;
using WinSkattInfo;
using CoreCommonTypes;
using CoreMain;
using CoreDataBase;
using CoreCloudManager;
using GeneralFormsInit;
using static CoreInfo.ApplicationInfo;
using System.Threading;
using System.Windows.Controls.Primitives;
using System.Data.Common;

using WinSkatt;
using CoreSharedResources;
using CoreFileSerializer;
using ActiproSoftware.Windows.Controls.Ribbon;
using static Forms.P_BILAGEHANTERARE;
using CoreEventManager;
using WinSkattDialogs;
using System.Windows.Input;
using WinSkattFaab;
using System.Linq;
using CoreInfo;
using System.Net;
using PopupButton = ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton;

namespace WinSkattMainClass
{
    public partial class WinSkattMain : CoreMain.MainCore
    {
        /// <summary>
        /// Reads WinSkatt.App.StartupArgs, which must hold at least eight entries; the args
        /// parameter is not used. Every path either ends the process when a dialog is cancelled,
        /// hands off to the new-file guide, or opens one local or cloud file and may write
        /// ClientKeyBS into the opened AppData.
        /// </summary>
        public void OpenFromByrostod(string[] args)
        {
            #region Get startup arguments

            // Each argument is split on '=' and only the segment after the first '=' is
            // URL-decoded, so "x=Ab%20C" yields "Ab C". Positions are fixed: 0 RakenArBS, 1
            // FNamnBS, 2 OrgnrBS, 3 ClientKeyBS, 4 TaskBS, 6 InitialsBS, 7 UserNameBS; index 5 is
            // not read.
            RakenArBS = WebUtility.UrlDecode(WinSkatt.App.StartupArgs[0].Split('=')[1]);
            FNamnBS = WebUtility.UrlDecode(WinSkatt.App.StartupArgs[1].Split('=')[1]);
            OrgnrBS = WebUtility.UrlDecode(WinSkatt.App.StartupArgs[2].Split('=')[1]);
            ClientKeyBS = WebUtility.UrlDecode(WinSkatt.App.StartupArgs[3].Split('=')[1]);
            TaskBS = WebUtility.UrlDecode(WinSkatt.App.StartupArgs[4].Split('=')[1]);
            InitialsBS = WebUtility.UrlDecode(WinSkatt.App.StartupArgs[6].Split('=')[1]);
            // Slashes are removed after decoding, so a decoded "ab/cd" becomes "abcd".
            UserNameBS = WebUtility.UrlDecode(WinSkatt.App.StartupArgs[7].Split('=')[1]).Replace("/", "");

            #endregion
            // pickCloud decides where the client's file is searched for: cloud storage when true,
            // the local data folder when false.
            Boolean pickCloud = false;

            // With a cloud license the cloud is the default. If no session is connected yet,
            // OpenFromBS asks the user, and its cloud flag replaces that default.
            if (Instance.LicenseMoln)
            {
                pickCloud = true;

                if (!WinSkattCloudManager.Instance.IsConnected())
                {
                    OpenFromBS.Open();

                    pickCloud = OpenFromBS.cloud;

                    // Cancelling that dialog ends the application at once: Quit and then
                    // Environment.Exit(0), so nothing after this runs.
                    if (!OpenFromBS.ok)
                    {
                        Instance.Quit();
                        Environment.Exit(0);
                    }
                }
            }

            // fileFound takes the path, or the cloud file name, of the first file whose key
            // matches ClientKeyBS. It stays empty when nothing matches and is later used to clear
            // the key from that file.
            String fileFound = "";
            ChooseFileBS fileInfo = null;

            // Records whether a search branch already showed ChooseFileBS, so the fallback dialog
            // below is shown only when none was.
            Boolean dialogShown = false;

            if (!pickCloud)
            {
                // Local mode must not keep a cloud session, so an open connection is dropped and
                // the window's file list and login status are reset.
                if (WinSkattCloudManager.Instance.IsConnected())
                {
                    WinSkattCloudManager.Instance.Disconnect(false);
                    Instance.SetFileList(false);
                    WinSkattMainWindow.SetLoginStatus("");
                }

                // The data folder and the metadata setting both come from the current user's
                // registry. One ModifyRegistry object serves both reads by changing SubKey in
                // between.
                var mdr = new ModifyRegistry();
                mdr.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
                mdr.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";

                var dataPath = mdr.Read(@"data");

                mdr.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\installningar";

                // Only the exact value "1" turns on the metadata search; any other or missing
                // value falls back to loading every file.
                var useMetaData = mdr.Read("usemetadatafile") == "1" ? true : false;

                // Only the top level of the data folder is listed; subfolders are not searched.
                var files = Directory.GetFiles(dataPath);

                if (useMetaData)
                {
                    FileMetadataStore metaDataStore = null;
                    var deklMetaData = new deklarationFileMetaDataReader();
                    // The store is built over the data folder for the extension "sk7"; the leading
                    // dot is stripped before it is passed.
                    metaDataStore = new FileMetadataStore(dataPath, ".sk7".Replace(".", ""), deklMetaData, false);

                    foreach (var file in files)
                    {
                        // Only .sk7 files are checked. For each one the cached metadata is
                        // fetched, and entry 21 of GetInfo() is compared as text with ClientKeyBS.
                        if (file.EndsWith(".sk7"))
                        {
                            var localFileInfo = new FileInfo(file);
                            var fullFileName = localFileInfo.DirectoryName + "\\" + localFileInfo.Name;
                            var metadata = (metaDataStore.GetFileInfo(fullFileName, true) as deklarationFileMetadata).GetInfo();
                            if (metadata[21].ToString() == ClientKeyBS)
                            {
                                fileFound = fullFileName;

                                // The first match wins. The dialog opens with this path and the
                                // loop breaks, so later files with the same key are never
                                // considered.
                                fileInfo = new ChooseFileBS(fullFileName, pickCloud);
                                fileInfo.ShowDialog();
                                dialogShown = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Without metadata, every file in the folder is fully loaded to read
                    // ClientAPIKey from its contents. Any exception in this scan is swallowed,
                    // which leaves fileFound empty and dialogShown false, so the fallback dialog
                    // is shown.
                    try
                    {
                        // The same model objects are passed by ref to every load and reused across
                        // iterations. Because of &&, the key comparison runs only when
                        // GetObjectsFromFile reports success.
                        var basInfo = new CoreInfo.BasInfo();
                        var form = new CoreFormModel.FormModel();
                        var appData = new WinSkattAppData();
                        var docSettings = new WinSkattDocSettings();
                        var tableModel = new TableModel();
                        var dcFaabList = new List<ForetagFAAB>();
                        var declObjects = new List<DeklarationObjects>();

                        foreach (var file in files)
                        {
                            if (Instance.GetObjectsFromFile(file, ref basInfo, ref form, ref appData, ref docSettings, ref tableModel, ref dcFaabList, ref declObjects) && appData.ClientAPIKey == ClientKeyBS)
                            {
                                fileFound = file;

                                fileInfo = new ChooseFileBS(file, pickCloud);
                                fileInfo.ShowDialog();
                                dialogShown = true;
                                break;
                            }
                        }

                    }
                    catch
                    {
                    }
                }
            }
            else    // Körs om klienten är molnkund
            {
                // Cloud mode shows a login prompt if no session exists. It then checks every cloud
                // file for a "clientAPIKey" property equal to ClientKeyBS.
                if (!WinSkattCloudManager.Instance.IsConnected())
                {
                    CloudLogin.Open();
                }

                var files = WinSkattCloudManager.Instance.GetAllFenraRexFiles(true);

                for (int i = 0; i < files.Count; i++)
                {
                    object clientAPIKeyCloud;
                    // Files without the property are skipped. The stored value is compared through
                    // ToString, so a non-string value is matched by its text form.
                    if (files[i].properties.TryGetValue("clientAPIKey", out clientAPIKeyCloud))
                    {
                        if (clientAPIKeyCloud.ToString() == ClientKeyBS)
                        {
                            // For cloud files, fileFound holds the file's name rather than a path,
                            // and that name is what ClearApiKey and OpenCompanyFromCloud later
                            // receive.
                            fileFound = files[i].name;

                            fileInfo = new ChooseFileBS(files[i].name, pickCloud);
                            fileInfo.ShowDialog();
                            dialogShown = true;
                            break;
                        }
                    }
                }
            }

            // When no file carried the key, the dialog opens with an empty file name, so the user
            // can browse, use a default or start a new file.
            if (!dialogShown)
            {
                fileInfo = new ChooseFileBS("", pickCloud);
                fileInfo.ShowDialog();
            }

            // fileInfo is non-null here because exactly one dialog above was shown. The newFile
            // choice is handled first and returns, so the open logic below never runs for a new
            // file.
            if ((bool)fileInfo.newFile.IsChecked)
            {
                // A cancelled dialog ends the process even when newFile is checked.
                if (!fileInfo.Ok)
                {
                    Instance.Quit();
                    Environment.Exit(0);
                }

                // Rensa API-nyckel från mappen ifall det finns kvar något.
                if (fileFound != "")
                {
                    // fileFound is still the search result at this point. The key is therefore
                    // removed from the file that carried it before the guide starts with
                    // ClientKeyBS among its input.
                    ClearApiKey(fileFound, pickCloud);
                }

                // The list order differs from the startup-argument order: UserNameBS is placed
                // before InitialsBS.
                List<string> UserInput = new List<string>();

                UserInput.Add(RakenArBS);
                UserInput.Add(FNamnBS);
                UserInput.Add(OrgnrBS);
                UserInput.Add(ClientKeyBS);
                UserInput.Add(UserNameBS);
                UserInput.Add(InitialsBS);

                // The method returns right after the guide starts at "Page1Val"; no file is opened
                // on this path.
                MainWindow.ShowGuideNy("Page1Val", UserInput);
                return;
            }

            // The dialog's choices are read before the Ok check, but they are only used when Ok is
            // true.
            var useDefault = (bool)fileInfo.defaultFile.IsChecked;
            var useBrowsed = (bool)fileInfo.browseFile.IsChecked;
            var innevarande = (bool)fileInfo.innevarandeAr.IsChecked;
            var oldDefault = fileInfo.tbFileName.Text;
            var oldBrowsed = fileInfo.tbFileNameBrowse.Text;

            if (!fileInfo.Ok)
            {
                Instance.Quit();
                Environment.Exit(0);

                return;
            }

            // If neither the default nor the browse option is checked, fileFound keeps the search
            // result. Example: the dialog's default box shows A and the user browses to B, so
            // fileFound becomes B while oldDefault stays A.
            if (useDefault)
            {
                fileFound = oldDefault;
            }
            else if (useBrowsed)
            {
                fileFound = oldBrowsed;
            }

            // An empty fileFound, for example when nothing matched and no file was chosen, ends
            // the method without opening anything.
            if (fileFound != "")
            {
                if (!pickCloud)
                {
                    // Rensa API-nyckel från mappen ifall det finns kvar något.
                    if ((oldDefault != "" && oldDefault != oldBrowsed) && useBrowsed)
                    {
                        ClearApiKey(oldDefault, pickCloud);
                    }
                    // After opening, the key is written into AppData only when the org number the
                    // dialog reports for the browsed file equals OrgnrBS; otherwise the file opens
                    // without ClientKeyBS.
                    Instance.Open(fileFound);

                    if (fileInfo.OrgNoBrowsed == OrgnrBS)
                        ((WinSkattAppData)Instance.AppData).ClientAPIKey = ClientKeyBS;
                }
                else
                {
                    // Cloud files use .sk7 when innevarandeAr is checked and .sk6 otherwise.
                    String fileExtension = ".sk7";

                    if (!innevarande)
                        fileExtension = ".sk6";

                    // Rensa API-nyckel från mappen ifall det finns kvar något.
                    if ((oldDefault != "" && oldDefault != oldBrowsed) && useBrowsed)
                    {
                        ClearApiKey(oldDefault, pickCloud);
                    }
                    // For the .sk6 case, isPrevYear and a base-folder override are set only around
                    // the open call and reset right after it, so later cloud calls use the normal
                    // folder again.
                    if (!innevarande)
                    {
                        CloudHandler.isPrevYear = true;
                        WinSkattCloudManager.Instance.SetBaseFolderOverride("BL Skatt 2016");
                    }

                    CloudManager.OpenCompanyFromCloudReturn openReturn = WinSkattCloudManager.Instance.OpenCompanyFromCloud(fileFound, fileExtension, false);
                    WinSkattCloudManager.Instance.SetBaseFolderOverride("");
                    if (!innevarande)
                    {
                        CloudHandler.isPrevYear = false;
                    }

                    // On success, the key is stored only if the opened company's PersonNo equals
                    // OrgnrBS. A Failure result shows a warning, and any other result ends the
                    // method silently.
                    if (openReturn == CloudManager.OpenCompanyFromCloudReturn.Success)
                    {
                        if (Instance.BasInfo.PersonNo == OrgnrBS)
                            ((WinSkattAppData)Instance.AppData).ClientAPIKey = ClientKeyBS;
                    }
                    else if (openReturn == CloudManager.OpenCompanyFromCloudReturn.Failure)
                    {
                        CoreSharedResources.Dialogs.QuickMessage.Show("Det gick inte att öppna filen.", "Det gick inte att öppna filen", CoreSharedResources.Dialogs.QuickMessage.Type.Warning, CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Blanks the cloud file's "clientAPIKey" property and the supplied AppData's ClientAPIKey.
        /// The caller passes the AppData object that sits inside its load list, so the cleared key
        /// is part of what the caller uploads afterwards.
        /// </summary>
        private void ClearAPIKey_Cloud(String thisFile, ref WinSkattAppData tmpAppData)
        {
            var props = WinSkattCloudManager.Instance.GetFilePropertiesFromCloud(thisFile);

            WinSkattCloudManager.Instance.SetFilePropertyValue(props, "clientAPIKey", "");

            tmpAppData.ClientAPIKey = "";

            // The properties are changed locally first; this call writes them back to the cloud
            // file, and without it the property would keep the key.
            WinSkattCloudManager.Instance.SetFileProperties_internal(thisFile, props);
        }
        /// <summary>
        /// Removes the client API key from one file, either in the cloud (download, edit, upload)
        /// or on disk (load, edit, save). OpenFromByrostod calls it for files that should no longer
        /// carry ClientKeyBS.
        /// </summary>
        private void ClearApiKey(String fileName, Boolean usingCloud)
        {
            if (usingCloud)
            {
                // Every cloud download goes to the same temporary file name, so each call
                // overwrites the previous one.
                var templocation = GetTemporaryFileDirectory() + "\\FileContentFromCloud.tmp";

                var downloadSuccess = WinSkattCloudManager.Instance.DownloadFileFromCloud(fileName, templocation, false);

                // loadList stays null when the download fails, and then nothing is edited or
                // uploaded.
                List<object> loadList = null;
                if (downloadSuccess)
                {
                    loadList = FileSerializer.Deserialize(templocation, false, false);
                }

                if (loadList != null)
                {
                    // After GetLoadList, position 2 of the list is read as the WinSkattAppData
                    // whose key gets cleared.
                    loadList = Instance.GetLoadList(loadList, false);

                    WinSkattAppData tmpAppdata = new WinSkattAppData();
                    tmpAppdata = loadList[2] as WinSkattAppData;
                    // Rensa API nyckel...
                    ClearAPIKey_Cloud(fileName, ref tmpAppdata);
                    // The edited list, which now includes the cleared AppData, is uploaded again
                    // under the same file name.
                    WinSkattCloudManager.Instance.SaveToCloudSpecific(true, loadList, fileName);
                }
            }
            else
            {
                // Local files are loaded, edited and saved inside a try. Any exception is
                // swallowed, so a file that can't be read or written keeps its key.
                try
                {
                    var basInfo = new CoreInfo.BasInfo();
                    var form = new CoreFormModel.FormModel();
                    var appData = new WinSkattAppData();
                    var docSettings = new WinSkattDocSettings();
                    var tableModel = new TableModel();
                    var dcFaabList = new List<ForetagFAAB>();
                    var declObjects = new List<DeklarationObjects>();

                    if (Instance.GetObjectsFromFile(fileName, ref basInfo, ref form, ref appData, ref docSettings, ref tableModel, ref dcFaabList, ref declObjects))
                    {
                        var fi = new FileInfo(fileName);
                        // The last-write time is captured before saving and restored after it, so
                        // clearing the key does not change the file's modified time.
                        DateTime lastModified = fi.LastWriteTime;   // Senast sparat...
                        appData.ClientAPIKey = ""; // Rensa apikey
                        Instance.SaveObjectsToFile(fileName, basInfo, form, appData, docSettings, tableModel, dcFaabList, declObjects);
                        fi.LastWriteTime = lastModified;   // Återställ tidpunkten...
                        // Uppdatera API från metadatafilen...
                        var deklMetaData = new deklarationFileMetaDataReader();
                        // If the folder holds a metadata file, this file's entry is rebuilt from
                        // the saved file, so a metadata search no longer finds the old key in
                        // entry 21.
                        if (File.Exists(fi.Directory + "\\" + deklMetaData.MetadataFileName()))
                        {
                            var metaDataStore = new FileMetadataStore(fi.Directory.ToString(), ".sk7".Replace(".", ""), deklMetaData, false);

                            metaDataStore.AddUpdateFileInfo(deklMetaData.CreateMetadataFromFile(fi.FullName), true);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Opening a file is delegated to the main window: null goes in the second argument and any
        /// load-list override is passed on unchanged.
        /// </summary>
        public override Boolean HandleOpenFile(String fileName, List<object> overrideLoadList = null)
        {
            return MainWindow.Open(fileName, null, overrideLoadList);
        }

        /// <summary>
        /// Runs Directory.Exists on a separate thread and waits at most 500 ms. If the check hasn't
        /// finished by then, the result is false and the thread is aborted, so a path that answers
        /// later than that is reported as missing.
        /// </summary>
        public Boolean pathExists(string path)
        {
            // exists starts as true but is overwritten before it is returned, either by the thread
            // or by the timeout branch.
            bool exists = true;

            var thread = new Thread(() => {
                exists = Directory.Exists(path);
            });

            thread.Start();
            if (!thread.Join(500))
            {
                exists = false;
                thread.Abort();
            }
            return exists;
        }

        /// <summary>
        /// Event handler that copies AppData.Status onto the six status radios and onto the popup
        /// button's label and font style. Status "32" and any unknown value both check the first
        /// radio and show an italic prompt; every other known code shows the matching radio's
        /// content in normal font.
        /// </summary>
        public void StatusInitialized(object sender, EventArgs e)
        {
            var statusNo = Instance.AppData.Status;
            var groupLableContent = "";

            var rpbEjPaborjad = MainWindow.FindName("rpbEjPaBorjad") as RadioButton;
            var rpbPaborjad = MainWindow.FindName("rpbPaBorjad") as RadioButton;
            var rpbInlamnad = MainWindow.FindName("rpbInlamnad") as RadioButton;
            var rpbSKV = MainWindow.FindName("rpbInlamnadSKV") as RadioButton;
            var rpbUnderskriven = MainWindow.FindName("rpbUnderskriven") as RadioButton;
            var rpbHosklient = MainWindow.FindName("rpbHosklient") as RadioButton;
            var rpbStatusPopupButton = MainWindow.FindName("rpbStatusPopupButton") as PopupButton;

            // Codes map to radios as follows: "32" rpbEjPaborjad, "0" rpbPaborjad, "1"
            // rpbInlamnad, "8" rpbSKV, "4" rpbUnderskriven, "2" rpbHosklient. These are the same
            // codes that Status_Changed writes.
            switch (statusNo)
            {
                case "32":
                    rpbEjPaborjad.IsChecked = true;
                    rpbPaborjad.IsChecked = false;
                    rpbInlamnad.IsChecked = false;
                    rpbSKV.IsChecked = false;
                    rpbUnderskriven.IsChecked = false;
                    rpbHosklient.IsChecked = false;

                    groupLableContent = "Ändra här...   ";
                    rpbStatusPopupButton.FontStyle = FontStyles.Italic;

                    break;

                case "0":
                    rpbEjPaborjad.IsChecked = false;
                    rpbPaborjad.IsChecked = true;
                    rpbInlamnad.IsChecked = false;
                    rpbSKV.IsChecked = false;
                    rpbUnderskriven.IsChecked = false;
                    rpbHosklient.IsChecked = false;

                    groupLableContent = rpbPaborjad.Content.ToString();
                    rpbStatusPopupButton.FontStyle = FontStyles.Normal;

                    break;

                case "1":
                    rpbEjPaborjad.IsChecked = false;
                    rpbPaborjad.IsChecked = false;
                    rpbInlamnad.IsChecked = true;
                    rpbSKV.IsChecked = false;
                    rpbUnderskriven.IsChecked = false;
                    rpbHosklient.IsChecked = false;

                    groupLableContent = rpbInlamnad.Content.ToString();
                    rpbStatusPopupButton.FontStyle = FontStyles.Normal;

                    break;

                case "8":
                    rpbEjPaborjad.IsChecked = false;
                    rpbPaborjad.IsChecked = false;
                    rpbInlamnad.IsChecked = false;
                    rpbSKV.IsChecked = true;
                    rpbUnderskriven.IsChecked = false;
                    rpbHosklient.IsChecked = false;

                    groupLableContent = rpbSKV.Content.ToString();
                    rpbStatusPopupButton.FontStyle = FontStyles.Normal;
                    break;

                case "4":
                    rpbEjPaborjad.IsChecked = false;
                    rpbPaborjad.IsChecked = false;
                    rpbInlamnad.IsChecked = false;
                    rpbSKV.IsChecked = false;
                    rpbUnderskriven.IsChecked = true;
                    rpbHosklient.IsChecked = false;

                    groupLableContent = rpbUnderskriven.Content.ToString();
                    rpbStatusPopupButton.FontStyle = FontStyles.Normal;

                    break;

                case "2":
                    rpbEjPaborjad.IsChecked = false;
                    rpbPaborjad.IsChecked = false;
                    rpbInlamnad.IsChecked = false;
                    rpbSKV.IsChecked = false;
                    rpbUnderskriven.IsChecked = false;
                    rpbHosklient.IsChecked = true;

                    groupLableContent = rpbHosklient.Content.ToString();
                    rpbStatusPopupButton.FontStyle = FontStyles.Normal;

                    break;

                // Unrecognized codes, including null or empty, land here and are displayed like
                // "32". Only the controls change; AppData.Status itself is left as it is.
                default:
                    {
                        rpbEjPaborjad.IsChecked = true;
                        rpbPaborjad.IsChecked = false;
                        rpbInlamnad.IsChecked = false;
                        rpbSKV.IsChecked = false;
                        rpbUnderskriven.IsChecked = false;
                        rpbHosklient.IsChecked = false;

                        groupLableContent = "Ändra här...   ";
                        rpbStatusPopupButton.FontStyle = FontStyles.Italic;
                    }

                    break;
            }

            // The label is set once, after the switch, from the text that the matching case chose.
            rpbStatusPopupButton.Label = groupLableContent;
        }

        /// <summary>
        /// Writes a status code and its date into the company's database row, found by PersonNo
        /// under "winskatt", and only when AppData.NotWK is set. The date column depends on the
        /// code: "0" DatumPaborjad, "1" DatumFardig, "8" DatumLamnadTillSKM, "4" DatumUnderskriven,
        /// "2" DatumHosKlient. For "32" or any other code only Status changes.
        /// </summary>
        public void UpdateDBStatus(String status, String date)
        {
            if (Instance.AppData.NotWK)
            {
                DataRow dbResult = null;

                dbResult = CoreDataBase.DataBase.GetAppData(Instance.BasInfo.PersonNo, "winskatt");
                // If no row exists for the company, nothing is written and no row is created.
                if (dbResult != null)
                {
                    dbResult["Status"] = status;
                    if (status == "0")      // Påbörjat
                    {
                        dbResult["DatumPaborjad"] = date;
                    }
                    else if (status == "1")      // Klar
                    {
                        dbResult["DatumFardig"] = date;
                    }
                    else if (status == "8")      // Inlämnad till SKM
                    {
                        dbResult["DatumLamnadTillSKM"] = date;
                    }
                    else if (status == "4")      // Underskriven
                    {
                        dbResult["DatumUnderskriven"] = date;
                    }
                    else if (status == "2")      // Hos klienten
                    {
                        dbResult["DatumHosKlient"] = date;
                    }

                    // The row is saved back once, after both the status and the date column have
                    // been set.
                    CoreDataBase.DataBase.SetAppData(dbResult);
                }
            }
        }

        /// <summary>
        /// Handles a click on a status radio. It stores the new code and today's date in AppData,
        /// updates the database row and the remote service when they apply, refreshes the popup
        /// label, reruns form preprocessing and sets IsDirty. A sender that is not a RadioButton is
        /// ignored.
        /// </summary>
        public void Status_Changed(object sender, RoutedEventArgs e)
        {
            var thisStatus = sender as RadioButton;

            if (thisStatus == null)
                return;

            WebServices ws = new WebServices();
            String fy_ue = "2017-12-31";    // Avstämningsdatum i https:// för ev. ändring i byråstöd.
            // When RakenAr is non-empty, the part after its hyphen replaces the default date; for
            // example, "20170101-20171231" passes "20171231" to Date.DateWithHyphen. An empty
            // RakenAr keeps the default.
            if (Instance.AppData.RakenAr.Length != 0)
            {
                fy_ue = Date.DateWithHyphen(Instance.AppData.RakenAr.Split('-')[1]);
            }
            String groupLableContent = thisStatus.Content.ToString();
            var rpbStatusPopupButton = MainWindow.FindName("rpbStatusPopupButton") as PopupButton;

            // isBLdb becomes true whenever GetGenericConnection returns any connection for the
            // configured database type. UpdateDBStatus still applies its own NotWK and row checks.
            Boolean isBLdb = false;

            var webBLConn = DataBase.GetGenericConnection(CoreDataBase.DataBase.GetDataBaseType());

            if (webBLConn != null)             
                isBLdb = true;                

            // Each block compares the sender with the radio found by its name. The blocks are
            // separate ifs, so at most one of them matches a given sender.
            if (thisStatus == (MainWindow.FindName("rpbEjPaBorjad") as RadioButton))
            {
                Instance.AppData.Status = "32";
                if (isBLdb)
                    UpdateDBStatus("32", DateTime.Today.Date.ToShortDateString());

                // The remote status update is sent only when ClientAPIKey is non-empty, and each
                // status block passes its own fixed code.
                if (((WinSkattAppData)Instance.AppData).ClientAPIKey != "")
                    ws.UpdateStatusByraStod(((WinSkattAppData)Instance.AppData).ClientAPIKey, "UPPI", fy_ue, "NST");

                // For "32" the label is set inside this block, because the shared label update
                // further down skips that code.
                rpbStatusPopupButton.FontStyle = FontStyles.Italic;
                rpbStatusPopupButton.Label = "Ändra här";
            }

            if (thisStatus == (MainWindow.FindName("rpbPaBorjad") as RadioButton))
            {
                // Every status other than "32" also stores today's short date in its own AppData
                // date field before the database update.
                Instance.AppData.Status = "0";
                ((WinSkattAppData)Instance.AppData).DatumPoborjad = DateTime.Today.Date.ToShortDateString();
                if (isBLdb)
                    UpdateDBStatus("0", DateTime.Today.Date.ToShortDateString());

                if (((WinSkattAppData)Instance.AppData).ClientAPIKey != "")
                    ws.UpdateStatusByraStod(((WinSkattAppData)Instance.AppData).ClientAPIKey, "UPPI", fy_ue, "IPG");
            }

            if (thisStatus == (MainWindow.FindName("rpbInlamnad") as RadioButton))
            {
                Instance.AppData.Status = "1";
                ((WinSkattAppData)Instance.AppData).DatumFardig = DateTime.Today.Date.ToShortDateString();
                if (isBLdb)
                    UpdateDBStatus("1", DateTime.Today.Date.ToShortDateString());
                if (((WinSkattAppData)Instance.AppData).ClientAPIKey != "")
                    ws.UpdateStatusByraStod(((WinSkattAppData)Instance.AppData).ClientAPIKey, "UPPI", fy_ue, "DND");
            }

            if (thisStatus == (MainWindow.FindName("rpbInlamnadSKV") as RadioButton))
            {
                Instance.AppData.Status = "8";
                ((WinSkattAppData)Instance.AppData).DatumTillSKM = DateTime.Today.Date.ToShortDateString();
                if (isBLdb)
                    UpdateDBStatus("8", DateTime.Today.Date.ToShortDateString());
                if (((WinSkattAppData)Instance.AppData).ClientAPIKey != "")
                    ws.UpdateStatusByraStod(((WinSkattAppData)Instance.AppData).ClientAPIKey, "UPPI", fy_ue, "DLD");
            }

            if (thisStatus == (MainWindow.FindName("rpbUnderskriven") as RadioButton))
            {
                Instance.AppData.Status = "4";
                ((WinSkattAppData)Instance.AppData).DatumUnderskriven = DateTime.Today.Date.ToShortDateString();
                if (isBLdb)
                    UpdateDBStatus("4", DateTime.Today.Date.ToShortDateString());
                if (((WinSkattAppData)Instance.AppData).ClientAPIKey != "")
                    ws.UpdateStatusByraStod(((WinSkattAppData)Instance.AppData).ClientAPIKey, "UPPI", fy_ue, "SBC");
            }

            if (thisStatus == (MainWindow.FindName("rpbHosklient") as RadioButton))
            {
                Instance.AppData.Status = "2";
                ((WinSkattAppData)Instance.AppData).DatumHosKlient = DateTime.Today.Date.ToShortDateString();
                if (isBLdb)
                    UpdateDBStatus("2", DateTime.Today.Date.ToShortDateString());
                if (((WinSkattAppData)Instance.AppData).ClientAPIKey != "")
                    ws.UpdateStatusByraStod(((WinSkattAppData)Instance.AppData).ClientAPIKey, "UPPI", fy_ue, "CSG");
            }

            // For every status except "32", the label shows the clicked radio's content in normal
            // font.
            if (Instance.AppData.Status != "32")
            {
                rpbStatusPopupButton.FontStyle = FontStyles.Normal;
                rpbStatusPopupButton.Label = groupLableContent;
            }

            // When form (3, 1) exists, template form 3000 is created and preprocessed. If the
            // active form is page 1000, its declaration check is also rebuilt.
            if (Instance.AnyForm.FormExist(3, 1))
            {
                var generalForm = (Instance.CreateTemplateForm(3000, 1) as WinSkattGeneralFormWorksheet);
                generalForm.FarPreProcessForm();

                if (Instance.ActiveForm != null)
                {
                    if (Instance.ActiveForm.PageNo == 1000)
                        P_BILAGEHANTERARE_1_Init.GetActiveForm().CreateDeklarationskontroll();
                }
            }

            // IsDirty is set after every call that gets past the sender check, even when the
            // sender matched none of the named radios.
            IsDirty = true;
        }
        /// <summary>
        /// Keyboard handler that only acts while a Ctrl key is held. Up and Down cycle the sub-tabs
        /// of the current form; Left and Right move between the top-level tabs of "form_tab" and
        /// show the chosen form through ShowForm. Other keys are left unhandled.
        /// </summary>
        public void ChangeFlik(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))    // Scroll down up form tabs.
            {
                switch (e.Key)
                {
                    case Key.Up:
                        {
                            TabItem selTabItem = Instance.GetSubTabItem(); // för att få fram flikens rubrik / ev. namn "NyFlik"..

                            if (selTabItem != null)
                            {
                                TabControl formTab = (selTabItem.Parent as TabControl);

                                if (formTab != null)
                                {
                                    int tabIndex = formTab.SelectedIndex;
                                    int tabCount = formTab.Items.Count;

                                    // Up moves forward and wraps around; with 3 sub-tabs, index 2
                                    // goes to 0.
                                    if (tabIndex < tabCount - 1)
                                    {
                                        tabIndex++;
                                    }
                                    else
                                    {
                                        tabIndex = 0;
                                    }

                                    formTab.SelectedIndex = tabIndex;
                                    formTab.UpdateLayout();
                                }
                            }
                            // The key is marked handled even when no sub-tab or parent TabControl
                            // was found, so Ctrl+Up does not reach later handlers.
                            e.Handled = true;
                        }
                        break;

                    case Key.Down:
                        {
                            TabItem selTabItem = Instance.GetSubTabItem(); // för att få fram flikens rubrik / ev. namn "NyFlik"..

                            if (selTabItem != null)
                            {
                                TabControl formTab = (selTabItem.Parent as TabControl);

                                if (formTab != null)
                                {
                                    int tabIndex = formTab.SelectedIndex;

                                    // Down moves backward and wraps around; with 3 sub-tabs, index
                                    // 0 goes to 2.
                                    if (tabIndex > 0)
                                    {
                                        tabIndex--;
                                    }
                                    else
                                    {
                                        tabIndex = formTab.Items.Count - 1;
                                    }
                                    // If the target sub-tab is collapsed, the last sub-tab is
                                    // selected instead.
                                    if ((formTab.Items[tabIndex] as TabItem).Visibility == Visibility.Collapsed)
                                    {
                                        tabIndex = formTab.Items.Count - 1;
                                    }

                                    formTab.SelectedIndex = tabIndex;
                                    formTab.UpdateLayout();
                                }
                            }
                            e.Handled = true;
                        }
                        break;

                    case Key.Left:
                        {
                            TabControl formTabCtrl = Instance.GetActiveTabCtrl();

                            // Left and Right act only when the active tab control is the top-level
                            // "form_tab".
                            if (formTabCtrl != null && formTabCtrl.Name == "form_tab")
                            {
                                int tabIndex = formTabCtrl.SelectedIndex;

                                if (tabIndex > 0)
                                {
                                    tabIndex--;
                                }
                                else
                                {
                                    tabIndex = formTabCtrl.Items.Count - 1;
                                }

                                TabItem prevTabItem = formTabCtrl.Items[tabIndex] as TabItem;
                                // Collapsed tabs are skipped by stepping back further, with
                                // wraparound, until a visible tab is found; the loop needs at
                                // least one visible tab. Example: tabs [A, B collapsed, C] with C
                                // selected: index 1 is collapsed, so index 0 (A) is chosen.
                                if (prevTabItem.Visibility == Visibility.Collapsed)
                                {
                                    while (prevTabItem.Visibility == Visibility.Collapsed)
                                    {
                                        if (tabIndex > 0)
                                        {
                                            tabIndex--;
                                        }
                                        else
                                        {
                                            tabIndex = formTabCtrl.Items.Count - 1;
                                        }
                                        prevTabItem = formTabCtrl.Items[tabIndex] as TabItem;
                                    }
                                }

                                TabControl prevTabCtrl = prevTabItem.Content as TabControl;

                                // subTag stays 0 when the tab's content is not a nested
                                // TabControl. For nested tabs it is the first sub-tab's Tag,
                                // replaced by the selected sub-tab's Tag when there are several,
                                // so the sub-tab last selected in that form is shown again.
                                long subTag = 0;
                                if (prevTabCtrl != null)
                                {
                                    subTag = (long)(prevTabCtrl.Items[0] as TabItem).Tag;
                                    if (prevTabCtrl.Items.Count > 1)
                                    {
                                        foreach (TabItem tabItem in prevTabCtrl.Items)
                                        {
                                            if (tabItem.IsSelected)
                                            {
                                                subTag = (long)tabItem.Tag;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // ShowForm receives the worksheet number that
                                // FormInfo.GetWorksheetNo derives from the tab's Name, then
                                // subTag, 0 and the tab's own Tag. Both Tag casts require the Tags
                                // to hold boxed long values.
                                Instance.ShowForm(FormInfo.GetWorksheetNo(prevTabItem.Name), subTag, 0, (long)prevTabItem.Tag);
                            }
                            e.Handled = true;
                        }
                        break;

                    case Key.Right:
                        {
                            TabControl formTabCtrl = Instance.GetActiveTabCtrl();

                            if (formTabCtrl != null && formTabCtrl.Name == "form_tab")
                            {
                                int tabIndex = formTabCtrl.SelectedIndex;
                                int tabCount = formTabCtrl.Items.Count;

                                if (tabIndex < tabCount - 1)
                                {
                                    tabIndex++;
                                }
                                else
                                {
                                    tabIndex = 0;
                                }
                                TabItem nextTabItem = formTabCtrl.Items[tabIndex] as TabItem;
                                // Same skipping as for Left, but forward. Example: tabs [A, B
                                // collapsed, C] with A selected: B is skipped and C is shown;
                                // Right on the last visible tab wraps to the first visible one.
                                if (nextTabItem.Visibility == Visibility.Collapsed)
                                {
                                    while (nextTabItem.Visibility == Visibility.Collapsed)
                                    {
                                        if (tabIndex < tabCount - 1)
                                        {
                                            tabIndex++;
                                        }
                                        else
                                        {
                                            tabIndex = 0;
                                        }
                                        nextTabItem = formTabCtrl.Items[tabIndex] as TabItem;
                                    }
                                }
                                TabControl nextTabCtrl = nextTabItem.Content as TabControl;

                                long subTag = 0;
                                if (nextTabCtrl != null)
                                {
                                    // As with Left, the selected sub-tab's Tag is preferred over
                                    // the first one's when the target form has more than one
                                    // sub-tab.
                                    subTag = (long)(nextTabCtrl.Items[0] as TabItem).Tag;
                                    if (nextTabCtrl.Items.Count > 1)
                                    {
                                        foreach (TabItem tabItem in nextTabCtrl.Items)
                                        {
                                            if (tabItem.IsSelected)
                                            {
                                                subTag = (long)tabItem.Tag;
                                                break;
                                            }
                                        }
                                    }
                                }
                                Instance.ShowForm(FormInfo.GetWorksheetNo(nextTabItem.Name), subTag, 0, (long)nextTabItem.Tag);
                            }
                            e.Handled = true;
                        }
                        break;

                    default:
                        break;
                }
            }
        }
    }
}
