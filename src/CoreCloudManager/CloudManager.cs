/*
 * Moves the program's files between the local temporary folder and the cloud through one shared
 * client, and tracks the signed-in user, the open cloud file and the cloud folder. Initialize
 * stores the main window's activity controls and then calls InitializeSpecific; Connect must
 * succeed before file calls, since each call sends service and currentCin to the client. Opening a
 * file reads its properties, refuses it if someone else holds it, downloads it to the temporary
 * folder, hands it to MainCore and checks it out. Saving writes or reuses a local file, uploads it
 * under the cloud name and reports failure through SaveHasErrorChanged. Most cloud methods catch
 * APIException and return false or an empty result instead.
 */
using CoreFileSerializer;
using CoreInfo;
using CoreMain;
using CoreSharedResources.Dialogs;
using NORTAVEL.API.Clients;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Exception;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace CoreCloudManager
{
    /// <summary>
    /// Keeps the program's declaration files in the cloud through NORTAVEL.API.Clients.Client:
    /// sign-in, the open cloud file (its name, its properties, save and open), and the folder the
    /// files live in (base folder, overridable for last year's files, plus the current folder).
    /// The program's own subclass gives the client and the document-specific parts.
    /// </summary>
    public abstract class CloudManager
    {
        /// <summary>
        /// Begins with two newlines so the advice appears as its own paragraph below the message it
        /// is appended to.
        /// </summary>
        public static string genericConnectionErrorSuffix = "\n\nKontrollera din internetanslutning och försök igen.";
        /// <summary>
        /// Nothing in this class assigns it; Instance returns whatever a subclass has stored here,
        /// and null before that.
        /// </summary>
        protected static CloudManager instance;

        /// <summary>
        /// Every cloud method calls through this field, and no method here assigns it, so it must
        /// be set before Connect or any file call. A null client throws NullReferenceException,
        /// which the APIException catches below do not handle.
        /// </summary>
        public Client client;
        /// <summary>
        /// Passed with service as the first arguments of every client call, so it selects the file
        /// area those calls act on; Disconnect clears it to "".
        /// </summary>
        public string currentCin = "";
        public string currentCompanyName = "";
        public string currentDtoId = "";
        /// <summary>
        /// Filled by Connect from the account data. OpenCompanyFromCloud joins first and last name
        /// with one space to recognise the user's own "usedBy" marks.
        /// </summary>
        public string currentUserName = "";
        public string currentUserLastName = "";
        /// <summary>
        /// Only Disconnect writes this here, resetting it to DateTime's default value.
        /// </summary>
        public DateTime tokenExpire;
        protected string clientUserName;
        protected string clientPassword;
        protected string service;
        /// <summary>
        /// "" means no cloud file is open; CloseCurrentFile, auto-save and Disconnect all test for
        /// that value.
        /// </summary>
        protected string currentFileName = "";
        /// <summary>
        /// A subfolder below the base folder; "" means the base folder itself (see GetFolderPath).
        /// </summary>
        protected string currentFolder = "";
        protected bool UploadFileToCloud_Async_Error;
        private string baseFolder = "";
        private string baseFolderOverride = "";
        /// <summary>
        /// Only Connect sets this to true; Disconnect is the only place that clears it after a
        /// successful login.
        /// </summary>
        private bool connected;
        /// <summary>
        /// These control references stay null until Initialize runs; ShowActivity checks only
        /// activityImage before using all of them.
        /// </summary>
        private UIElement activityImage;
        private UIElement activityImageChange;
        private UIElement activitySeparator;
        private UIElement saveButton;
        private UIElement saveButtonQAT;
        private Storyboard activityStoryboard;
        private DispatcherTimer autoSaveTimer;

        public enum UploadFileToCloudReturn
        {
            OK,
            Cancelled,
            GenericFailure
        }

        public enum GetAllFilesFromCloudReturn
        {
            OK,
            GenericFailure
        }

        public enum OpenCompanyFromCloudReturn
        {
            Success,
            Failure,
            Cancel,
            Error
        }

        /// <summary>
        /// A file in the current cloud folder with its properties.
        /// </summary>
        public class FileFromCloud
        {
            public string name;
            public string lastModified;
            public Dictionary<string, object> properties;
        }

        public static CloudManager Instance
        {
            get { return instance; }
        }

        protected abstract void InitializeSpecific();

        protected abstract DocSettings GetDocSettingsCopy();

        protected abstract AppData GetAppDataCopy();

        protected abstract void SaveHasErrorChanged(bool hasError);

        public abstract int GetNumberOfElementsForLoadingDialog();

        public abstract bool IsFileCompany(string fileName);

        /// <summary>
        /// CloseCurrentFile calls this for the open file before the name is cleared, so others can
        /// use the file again.
        /// </summary>
        public abstract bool CheckInFile(string fileName, bool calledFromOutside = false);

        /// <summary>
        /// OpenCompanyFromCloud calls this after a successful open and ignores the result.
        /// </summary>
        public abstract bool CheckOutFile(string fileName, bool calledFromOutside = false);

        public abstract UploadFileToCloudReturn UploadFileToCloud(string filePath = "", string dataFolder = "", bool internalShowLoading = true, List<FileFromCloud> internalFilesOnCloud = null, bool internalAskOverrideQuestion = true);

        /// <summary>
        /// Takes the main window's cloud activity images, their animation and the save buttons
        /// (disabled while a save runs), then lets the subclass make the client.
        /// </summary>
        public void Initialize(UIElement loadingImage, UIElement loadingImageChange, Storyboard storyboard, UIElement separator, UIElement rbSave, UIElement qatBtnSave)
        {
            activityImage = loadingImage;
            activityImageChange = loadingImageChange;
            activityStoryboard = storyboard;
            activitySeparator = separator;
            saveButton = rbSave;
            saveButtonQAT = qatBtnSave;
            // Called last, so the subclass can already use the stored controls.
            InitializeSpecific();
        }

        public void Deinitialize()
        {
            // Stopping the timer first means no auto-save tick can start a save while the session
            // is being closed.
            autoSaveTimer?.Stop();
            if (IsConnected())
            {
                // Passing false makes Disconnect check the open file in before clearing the
                // session.
                Disconnect(false);
            }
        }

        /// <summary>
        /// Saves the open cloud file every <paramref name="minutes"/> minutes while signed in; with
        /// onlyWhenDirty only when it has unsaved changes.
        /// </summary>
        protected void SetAutoSave(bool enabled, double minutes, bool onlyWhenDirty)
        {
            // The old timer is always stopped first, so repeated calls never leave two timers
            // saving, and enabled = false simply ends auto-save.
            autoSaveTimer?.Stop();
            if (!enabled)
            {
                return;
            }
            autoSaveTimer = new DispatcherTimer { Interval = TimeSpan.FromMinutes(minutes) };
            autoSaveTimer.Tick += (sender, e) =>
            {
                // A tick saves only while signed in, with a cloud file named and a document open.
                // With onlyWhenDirty it also needs unsaved changes; a tick that fails these tests
                // does nothing and waits for the next one.
                if (IsConnected() && currentFileName != "" && MainCore.IsInFile && (!onlyWhenDirty || MainCore.IsDirty))
                {
                    // false makes SaveToCloud serialize a fresh copy into the temporary folder
                    // rather than reuse the locally saved file, and no activity animation is
                    // shown.
                    SaveToCloud(false);
                }
            };
            autoSaveTimer.Start();
        }

        public bool Connect(string userName, string password)
        {
            try
            {
                // An APIException from Login or GetUserInfo counts as a failed login, so a valid
                // user whose info call fails still ends up disconnected.
                connected = client.Login(userName, password);
                if (connected)
                {
                    AccountData account = client.GetUserInfo();
                    // Null names become "", so the joined name used in OpenCompanyFromCloud is
                    // never null.
                    currentUserName = account.FirstName ?? "";
                    currentUserLastName = account.LastName ?? "";
                }
            }
            catch (APIException)
            {
                connected = false;
            }
            // Wrong credentials and API errors produce the same message.
            if (!connected)
            {
                QuickMessage.Show("Inloggningen misslyckades. Kontrollera användarnamn och lösenord." + genericConnectionErrorSuffix, "Inloggning misslyckades", QuickMessage.Type.Ok, QuickMessage.Image.Error);
            }
            return connected;
        }

        /// <summary>
        /// Signs out. Unless the session has already ended on the server, the open file is checked
        /// in first so others may use it.
        /// </summary>
        public void Disconnect(bool sessionEnded = false)
        {
            if (!sessionEnded)
            {
                // Must run before connected is cleared, because CloseCurrentFile checks the file
                // in only while IsConnected is true.
                CloseCurrentFile();
            }
            connected = false;
            currentFileName = "";
            // The user names are cleared too, so no stale name can match a "usedBy" mark after
            // sign-out.
            currentCin = currentCompanyName = currentDtoId = currentUserName = currentUserLastName = "";
            tokenExpire = default(DateTime);
        }

        public bool IsConnected()
        {
            return connected;
        }

        public void CloseCurrentFile()
        {
            // Checks in only when signed in and a file is open; the name is cleared in every case,
            // even if the check-in fails.
            if (IsConnected() && currentFileName != "")
            {
                CheckInFile(currentFileName);
            }
            currentFileName = "";
        }

        public string GetFileName()
        {
            return currentFileName;
        }

        public void SetFileName(string fileName)
        {
            currentFileName = fileName;
        }

        public void SetBaseFolder(string folder)
        {
            baseFolder = folder;
        }

        /// <summary>
        /// A non-empty override replaces the base folder (e.g. last year's folder) until it is set
        /// back to "".
        /// </summary>
        public void SetBaseFolderOverride(string folder)
        {
            baseFolderOverride = folder;
        }

        public string GetBaseFolder()
        {
            // With base "Ar1" and override "Ar0", files are read from "Ar0"; setting the override
            // back to "" returns to "Ar1".
            return baseFolderOverride != "" ? baseFolderOverride : baseFolder;
        }

        public void SetCurrentFolder(string folder)
        {
            currentFolder = folder;
        }

        private string GetFolderPath()
        {
            // With base folder "Ar1" and current folder "Bolag" the path is "Ar1/Bolag"; with
            // current folder "" it is just "Ar1".
            return currentFolder == "" ? GetBaseFolder() : GetBaseFolder() + "/" + currentFolder;
        }

        private string GetFilePath(string fileName)
        {
            return GetFolderPath() + "/" + fileName;
        }

        public bool CreateFolderOnCloud(string folderName, string rootPath)
        {
            try
            {
                // An API error returns false, the same as a refusal by the server, so the caller
                // cannot tell the two apart.
                return client.CreateFolder(service, currentCin, folderName, rootPath);
            }
            catch (APIException)
            {
                return false;
            }
        }

        public List<FileFromCloud> GetAllFilesFromCloud()
        {
            GetAllFilesFromCloudReturn status = GetAllFilesFromCloudReturn.OK;
            // The status is dropped, so callers of this overload cannot tell an empty folder from
            // a failed read.
            return GetAllFilesFromCloud(ref status);
        }

        public List<FileFromCloud> GetAllFilesFromCloud(ref GetAllFilesFromCloudReturn status)
        {
            try
            {
                status = GetAllFilesFromCloudReturn.OK;
                // Each entry keeps the server's name. The date becomes text through ToString, so
                // its format follows the current culture, and property values are boxed as objects
                // for the dictionary callers.
                return client.GetFileList(service, currentCin, GetFolderPath()).Select(x => new FileFromCloud
                {
                    name = x.Name,
                    lastModified = x.LastModified.ToString(),
                    properties = x.Properties.ToDictionary(p => p.Key, p => (object)p.Value)
                }).ToList();
            }
            catch (APIException)
            {
                // Status is set before returning an empty list, so the ref overload is the only
                // way to see the failure.
                status = GetAllFilesFromCloudReturn.GenericFailure;
                return new List<FileFromCloud>();
            }
        }

        public bool HasFileOnCloud(string fileName)
        {
            // A failed file list counts as "not on the cloud".
            return GetAllFilesFromCloud().Exists(x => x.name == fileName);
        }

        /// <summary>
        /// A name may be saved in the cloud when it is not blank and holds no character a file
        /// name can't have; the extension is added by the caller when missing.
        /// </summary>
        public bool CheckFileNameBeforeUploadToCloud(string fileName, string extension)
        {
            // Blank names and names made of only the extension are checked after trimming, while
            // the invalid-character test runs on the untrimmed name. So "  " and the extension
            // alone are both rejected, and so is any name containing a character in
            // Path.GetInvalidFileNameChars.
            if (fileName.Trim() == "" || fileName.Trim() == extension || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                QuickMessage.Show("Filnamnet \"" + fileName + "\" är inte giltigt. Ange ett annat filnamn.", "Ogiltigt filnamn", QuickMessage.Type.Ok, QuickMessage.Image.Error);
                return false;
            }
            return true;
        }

        protected QuickMessage.ReturnValue ShowOverrideFileMessage(string fileName)
        {
            return QuickMessage.Show("Filen " + fileName + " finns redan i molnet. Vill du skriva över den?", "Filen finns redan i molnet", QuickMessage.Type.Ok_Cancel, QuickMessage.Image.Question);
        }

        public bool RenameFileOnCloud(string oldFileName, string newFileName)
        {
            try
            {
                // Both names are plain file names; the folder is passed separately as the current
                // folder path.
                return client.RenameFile(service, currentCin, oldFileName, newFileName, GetFolderPath());
            }
            catch (APIException)
            {
                return false;
            }
        }

        public bool DeleteFileOnCloud(string fileName)
        {
            try
            {
                // Unlike RenameFile, DeleteFile receives the full path of the file in the current
                // folder.
                return client.DeleteFile(service, currentCin, GetFilePath(fileName));
            }
            catch (APIException)
            {
                return false;
            }
        }

        public Dictionary<string, object> GetFilePropertiesFromCloud(string fileName)
        {
            APIException exception = null;
            // The exception is dropped; an empty dictionary is all the caller sees on failure.
            return GetFilePropertiesFromCloudAndException(fileName, ref exception);
        }

        /// <summary>
        /// An empty dictionary when the properties can't be read; the error is then given back in
        /// <paramref name="exception"/>.
        /// </summary>
        public Dictionary<string, object> GetFilePropertiesFromCloudAndException(string fileName, ref APIException exception)
        {
            try
            {
                return client.GetProperties(service, currentCin, GetFilePath(fileName)).ToDictionary(p => p.Key, p => (object)p.Value);
            }
            catch (APIException e)
            {
                exception = e;
                return new Dictionary<string, object>();
            }
        }

        public string GetFilePropertyValue(Dictionary<string, object> properties, string key)
        {
            object value;
            // A missing key and a null value both give "".
            return properties.TryGetValue(key, out value) && value != null ? value.ToString() : "";
        }

        public void SetFilePropertyValue(Dictionary<string, object> properties, string key, string value)
        {
            properties[key] = value ?? "";
        }

        protected bool SetFileProperties(string fileName, Dictionary<string, object> properties)
        {
            try
            {
                // The client takes string values, so each value is converted with ToString and
                // null becomes "".
                return client.SetProperties(service, currentCin, GetFilePath(fileName), properties.ToDictionary(p => p.Key, p => p.Value?.ToString() ?? ""));
            }
            catch (APIException)
            {
                return false;
            }
        }

        public bool DownloadFileFromCloud(string fileName, string localPath, bool showActivity)
        {
            if (showActivity)
            {
                ShowActivity(true);
            }
            try
            {
                NavetFile file = client.GetFile(service, currentCin, GetFilePath(fileName));
                // The local folder is created first, so writing to a fresh temporary folder does
                // not fail.
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                File.WriteAllBytes(localPath, file.Data);
                return true;
            }
            catch (Exception e) when (e is APIException || e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
            finally
            {
                // Hiding the activity in finally re-enables the save buttons even when the
                // download fails.
                if (showActivity)
                {
                    ShowActivity(false);
                }
            }
        }

        /// <summary>
        /// Reads a cloud file into a load list (null when it can't be read). A name that is not a
        /// company file gets the extension added.
        /// </summary>
        public List<object> GetLoadListFromCloud(string fileName, string extension, bool showActivity = false)
        {
            // IsFileCompany decides whether the name already carries its extension; otherwise the
            // extension is appended before the name is used for the cloud path and the local copy.
            if (!IsFileCompany(fileName))
            {
                fileName += extension;
            }
            string localPath = MainCore.Instance.GetTemporaryFileDirectory() + @"\" + fileName;
            if (!DownloadFileFromCloud(fileName, localPath, showActivity))
            {
                return null;
            }
            // The temporary copy is deleted after a successful read, so only the deserialized list
            // remains.
            List<object> loadList = FileSerializer.Deserialize(localPath, false, false);
            File.Delete(localPath);
            return loadList;
        }

        /// <summary>
        /// Downloads a cloud file and opens it in the program; a file checked out or used by
        /// someone else is not opened.
        /// </summary>
        public OpenCompanyFromCloudReturn OpenCompanyFromCloud(string fileName, string extension, bool showActivity = true)
        {
            if (!IsFileCompany(fileName))
            {
                fileName += extension;
            }
            Dictionary<string, object> properties = GetFilePropertiesFromCloud(fileName);
            string me = currentUserName + " " + currentUserLastName;
            // A check-out blocks the open whoever holds it, even the current user, while a
            // "usedBy" mark blocks it only when it names someone else. For example, checkedOutBy
            // "" and usedBy equal to the current user's full name leaves user "", so the open goes
            // ahead. If the properties can't be read, the dictionary is empty and nothing blocks.
            string user = GetFilePropertyValue(properties, "checkedOutBy");
            if (user == "" && GetFilePropertyValue(properties, "usedBy") != me)
            {
                user = GetFilePropertyValue(properties, "usedBy");
            }
            if (user != "")
            {
                QuickMessage.Show("Filen " + fileName + " används av " + user + " och kan inte öppnas.", "Filen används", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
                // Error means the file is held by someone; Failure below means the download or
                // MainCore's open failed. Cancel is never returned here.
                return OpenCompanyFromCloudReturn.Error;
            }
            string localPath = MainCore.Instance.GetTemporaryFileDirectory() + @"\" + fileName;
            if (!DownloadFileFromCloud(fileName, localPath, showActivity) || !MainCore.Instance.HandleOpenFile(localPath))
            {
                return OpenCompanyFromCloudReturn.Failure;
            }
            // The result counts as Success whatever CheckOutFile returns.
            CheckOutFile(fileName, false);
            return OpenCompanyFromCloudReturn.Success;
        }

        /// <summary>
        /// Uploads the open document under the cloud file name: the file just written to
        /// MainCore's FileName when <paramref name="useSavedFile"/>, else a copy written here.
        /// </summary>
        public void SaveToCloud(bool useSavedFile, bool showActivity = false)
        {
            // With useSavedFile the file MainCore has just written is uploaded as is; otherwise a
            // copy named after the cloud file is written in the temporary folder.
            string localPath = useSavedFile ? MainCore.Instance.FileName : MainCore.Instance.GetTemporaryFileDirectory() + @"\" + currentFileName;
            if (!useSavedFile)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                // The temporary file may remain from an earlier save, so it is unlocked before
                // Serialize overwrites it.
                CoreUtilities.FileUtilities.UnLockFile(localPath);
                // The save list is built from the subclass's copies of AppData and DocSettings.
                FileSerializer.Serialize(localPath, MainCore.Instance.GetSaveList(false, appDataOverride: GetAppDataCopy(), docSettingsOverride: GetDocSettingsCopy()));
            }
            // SaveHasErrorChanged receives true when the upload failed and false when it
            // succeeded, and every save from here updates the last-modified date.
            SaveHasErrorChanged(!Upload(localPath, currentFileName, showActivity, true));
        }

        /// <summary>
        /// Writes a given load list to the cloud as <paramref name="fileName"/>; the file keeps its
        /// last-modified date unless <paramref name="updateLastModifiedDate"/>.
        /// </summary>
        public bool SaveToCloudSpecific(bool showActivity, List<object> saveList, string fileName, bool updateLastModifiedDate = false)
        {
            string localPath = MainCore.Instance.GetTemporaryFileDirectory() + @"\" + fileName;
            Directory.CreateDirectory(Path.GetDirectoryName(localPath));
            FileSerializer.Serialize(localPath, saveList);
            bool success = Upload(localPath, fileName, showActivity, updateLastModifiedDate);
            // The temporary file is deleted whether or not the upload succeeded; only the result
            // is kept.
            File.Delete(localPath);
            return success;
        }

        private bool Upload(string localPath, string fileName, bool showActivity, bool updateLastModifiedDate)
        {
            if (showActivity)
            {
                ShowActivity(true);
            }
            try
            {
                // The server names the file after the local one.
                if (Path.GetFileName(localPath) != fileName)
                {
                    // For example, a local file "a.dat" uploaded as "b.dat" is first copied to
                    // "b.dat" in the temporary folder, overwriting any older copy, and that copy
                    // is uploaded instead.
                    string namedCopy = MainCore.Instance.GetTemporaryFileDirectory() + @"\" + fileName;
                    Directory.CreateDirectory(Path.GetDirectoryName(namedCopy));
                    File.Copy(localPath, namedCopy, true);
                    localPath = namedCopy;
                }
                // The file lands in the current folder path and keeps the name of the local file.
                client.UploadFile(service, currentCin, localPath, GetFolderPath(), updateLastModifiedDate);
                return true;
            }
            catch (Exception e) when (e is APIException || e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
            finally
            {
                if (showActivity)
                {
                    ShowActivity(false);
                }
            }
        }

        private void ShowActivity(bool active)
        {
            // Before Initialize there are no controls, so showing activity does nothing; once
            // activityImage is set, the other controls are used without a null check.
            if (activityImage == null)
            {
                return;
            }
            Visibility visibility = active ? Visibility.Visible : Visibility.Collapsed;
            activityImage.Visibility = activityImageChange.Visibility = activitySeparator.Visibility = visibility;
            // Both save buttons are disabled while activity is shown, so a second save can't be
            // started from them during an upload or download.
            saveButton.IsEnabled = saveButtonQAT.IsEnabled = !active;
            if (active)
            {
                activityStoryboard?.Begin();
            }
            else
            {
                activityStoryboard?.Stop();
            }
        }

        /// <summary>
        /// The save list as the text lines FileSerializer writes.
        /// </summary>
        protected string GetSaveInfoFromSaveList(List<object> saveList)
        {
            // FileSerializer writes into an in-memory string instead of a file, giving the same
            // text a saved file would hold.
            var writer = new StringWriter();
            FileSerializer.Write(writer, saveList);
            return writer.ToString();
        }

        protected List<object> GetLoadListFromSaveInfo(string saveInfo)
        {
            var loadList = new List<object>();
            // The text is encoded as UTF-8 so the reader decodes it back unchanged; loadList is
            // passed twice, as Load's signature requires.
            using (var reader = new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(saveInfo))))
            {
                FileSerializer.Load(reader, loadList, loadList);
            }
            return loadList;
        }
    }
}
