/*
 * Keeps tax-return files in sync between a cloud service and the local disk, and stores a set of
 * searchable properties with each cloud file. Checking out copies a cloud file into the local data
 * folder under a "-[UTCHECKAD]" name and records who has it. Checking in renames that copy back,
 * uploads it, deletes it and clears the holder. SetCurrentFileProperties fills each file's
 * property dictionary from its BasInfo and WinSkattAppData, and ExportBasUppgifterCloud later
 * writes those same keys to a semicolon-separated text file. Calls that pick a year folder set the
 * base folder override first and reset it to "" before returning.
 */
namespace WinSkatt
{
    using NORTAVEL.API.Clients;
    using NORTAVEL.API.Common.Exception;
    using CoreCloudManager;
    using CoreCommonTypes;
    using CoreFileSerializer;
    using CoreFormModel;
    using CoreInfo;
    using CoreTableModel;
    using CoreUtilities;
    using DocumentSettings;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Windows.Input;
    using WinSkattDialogs;
    using WinSkattInfo;
    using WinSkattMainClass;
    using Cursors = System.Windows.Input.Cursors;

    /// <summary>
    /// The single shared instance comes from Instance and lives in the base class field
    /// CloudManager.instance, so base-class code and this class use the same object.
    /// </summary>
    public class WinSkattCloudManager : CloudManager
    {
        /// <summary>
        /// Sets the service name and creates the API client that UploadFileToCloud uses. The client
        /// is built for the production environment from the stored user name and password. The last
        /// line turns on the base class autosave with the arguments shown.
        /// </summary>
        protected override void InitializeSpecific()
        {
            clientUserName = "<client-user-name>";
            clientPassword = "<client-password>";
            service = "BLS_CLOUD";
            client = new Client(NORTAVEL.API.Common.Config.Environment.Production, clientUserName, clientPassword);
            base.SetAutoSave(true, 5d, true);
        }

        /// <summary>
        /// Appends one line per current-year (.sk7) cloud file to filNamn, taking every column from
        /// that file's stored properties. Returns false when there is nothing to export or when any
        /// exception occurs while the file is opened or written. Otherwise it returns true. The
        /// wait cursor and the loading dialog are reset on every return path.
        /// </summary>
        public bool ExportBasUppgifterCloud(string filNamn)
        {
            Mouse.SetCursor(Cursors.Wait);
            // The true argument keeps only .sk7 files. GetAllFenraRexFiles shows its own message
            // if the listing fails.
            List<CloudManager.FileFromCloud> list = Instance.GetAllFenraRexFiles(true);
            // No cloud files means no output file is opened, so nothing is created or appended.
            if (list.Count == 0)
            {
                Mouse.SetCursor(Cursors.Arrow);
                CoreSharedResources.Dialogs.QuickMessage.Show("Inga filer att exportera!", "Export basuppgifter", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Asterisk, false, "");
                return false;
            }
            // The dialog is sized to the full list. index moves forward for every file, including
            // files that are later skipped for an invalid person number, so the bar still reaches
            // the end.
            CoreSharedResources.Dialogs.LoadingDlg.Open(list.Count, false, "Exporterar...");
            int index = 0;
            // Every column ends with ";". An empty value becomes the literal "Null;". For example,
            // a city of "Lund" writes "Lund;" and a city of "" writes "Null;".
            string separator = ";";
            string nullField = "Null;";
            string value = "";
            try
            {
                // The true argument opens the file in append mode, so earlier content stays and
                // new rows follow it. ISO-8859-15 keeps Swedish letters as single bytes. A bad
                // path or drive makes this constructor throw, and the catch below reports it.
                StreamWriter writer = new StreamWriter(filNamn, true, Encoding.GetEncoding("ISO-8859-15"));
                for (int i = 0; i < list.Count; i++)
                {
                    CoreSharedResources.Dialogs.LoadingDlg.SetCurrentElement(index++);
                    Dictionary<string, object> properties = list[i].properties;
                    object obj;
                    string personNo = "";
                    // When the orgNum property is missing, personNo stays "" and the validation
                    // below decides whether that empty number is accepted.
                    if (properties.TryGetValue("orgNum", out obj))
                    {
                        personNo = obj.ToString();
                    }
                    // A file whose number fails validation adds no text at all to the output, not
                    // even a partial line.
                    if (!WinSkattMain.Instance.AnyForm.ValidatePersonNumber(personNo))
                    {
                        continue;
                    }
                    if (properties.TryGetValue("fName", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    // The person number is written as the second column, after the name, even
                    // though it was read first.
                    writer.Write((personNo != "") ? (personNo + separator) : nullField);
                    if (properties.TryGetValue("streetAdress", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("coAdress", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("zipCode", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("city", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("telephoneNo", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("telephoneNoArb", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("customNo", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("country", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    // The key "sate" must match the key written in SetCurrentFileProperties.
                    // Renaming it in one place only would turn this column into "Null;".
                    if (properties.TryGetValue("sate", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("signatory", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("dodsAr", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    // Line breaks inside the comment are replaced with '¤' so the file still takes
                    // a single output line.
                    if (properties.TryGetValue("comments", out obj))
                    {
                        value = obj.ToString();
                        if (value.Contains("\n"))
                        {
                            value = value.Replace('\n', '¤');
                        }
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    // This flag and the next one are written as they are, with no "Null;"
                    // substitution for an empty value. SetCurrentFileProperties stores them as "1"
                    // or "0".
                    if (properties.TryGetValue("medlemISvenskaKyrkan", out obj))
                    {
                        value = obj.ToString();
                        writer.Write(value + separator);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("useEgenKommunalSkatt", out obj))
                    {
                        value = obj.ToString();
                        writer.Write(value + separator);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("lkfKod", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("forsamling", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("kommun", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("kommunSkatt", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("forsamlingsSkatt", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("begravningsSkatt", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("anstand", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("datumAnstandEnligtPlan", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("datumAnstandIndividuellt", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("lamnasViaSRU", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("sruLamnad", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("datumSRULamnad", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("status", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("datumPoborjad", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("datumFardig", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("datumHosKlient", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("datumUnderskriven", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("datumTillSKM", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("rakenAr", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("fRakenAr", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("handlaggare", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("handlaggareNamn", out obj))
                    {
                        value = obj.ToString();
                        writer.Write((value != "") ? (value + separator) : nullField);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    // A fixed "Null;" column is written here on every row. It keeps the position
                    // of the columns that follow it, so notWK is always the column after it.
                    writer.Write(nullField);
                    // notWK and deklarationsombud are also written without empty-value
                    // substitution. Like the church flag, they are stored as "1" or "0".
                    if (properties.TryGetValue("notWK", out obj))
                    {
                        value = obj.ToString();
                        writer.Write(value + separator);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    if (properties.TryGetValue("deklarationsombud", out obj))
                    {
                        value = obj.ToString();
                        writer.Write(value + separator);
                    }
                    else
                    {
                        writer.Write(nullField);
                    }
                    // Each row ends with the separator of its last column, followed by the
                    // platform newline.
                    writer.Write(Environment.NewLine);
                }
                // Closing the writer flushes the buffered rows to disk.
                writer.Close();
            }
            catch (Exception)
            {
                // Any exception from opening, writing or reading a property lands here. The method
                // then shows the path, closes the dialog, restores the cursor and returns false.
                CoreSharedResources.Dialogs.QuickMessage.Show("Ogiltig enhet " + filNamn, CoreSharedResources.Dialogs.QuickMessage.Image.Error);
                CoreSharedResources.Dialogs.LoadingDlg.ForceClose();
                Mouse.SetCursor(Cursors.Arrow);
                return false;
            }
            CoreSharedResources.Dialogs.LoadingDlg.ForceClose();
            Mouse.SetCursor(Cursors.Arrow);
            return true;
        }

        /// <summary>
        /// Returns the cloud file to the shared state and clears checkedOutBy. With
        /// calledFromOutside, it uploads the local checked-out copy; otherwise it takes the
        /// properties from the document open in the program. The year folder follows the extension:
        /// ".sk6" anywhere in the name selects the 2016 folder, and any other name selects the 2017
        /// folder. The result is false for an empty name or a failed upload or property write.
        /// </summary>
        public override bool CheckInFile(string fileName, bool calledFromOutside = false)
        {
            if (fileName == "")
            {
                return false;
            }
            if (!calledFromOutside)
            {
                // An internal check-in means the current file is being released, so the remembered
                // current name is cleared.
                base.currentFileName = "";
            }
            base.SetBaseFolderOverride("BL Skatt 2017");
            string newFileExtension = ".sk7";
            bool success = true;
            if (fileName.Contains(".sk6"))
            {
                base.SetBaseFolderOverride("BL Skatt 2016");
                newFileExtension = ".sk6";
            }
            // The properties are read after the override is set, so they come from the folder of
            // the file's year.
            Dictionary<string, object> filePropertiesFromCloud = base.GetFilePropertiesFromCloud(fileName);
            if (calledFromOutside)
            {
                string dataFolder = this.GetDataFolder();
                string[] nameParts = fileName.Split(new char[] { '.' });
                // With "Kund.sk7" and data folder "C:\Data", this gives
                // "C:\Data\Kund-[UTCHECKAD].sk7", and destFileName becomes "C:\Data\Kund.sk7".
                dataFolder = dataFolder + @"\" + nameParts[0] + "-[UTCHECKAD]." + nameParts[1];
                string destFileName = dataFolder.Replace("-[UTCHECKAD]", "");
                // Check-in from outside needs the checked-out copy on disk. Otherwise the else
                // branch explains the refusal.
                if (File.Exists(dataFolder))
                {
                    // Any plain-named file already at the destination is moved aside to ".bck" for
                    // the duration of the upload. An older ".bck" is unlocked and deleted first,
                    // because File.Move throws when the target exists.
                    if (File.Exists(destFileName))
                    {
                        if (File.Exists(destFileName + ".bck"))
                        {
                            FileUtilities.UnLockFile(destFileName + ".bck");
                            File.Delete(destFileName + ".bck");
                        }
                        File.Move(destFileName, destFileName + ".bck");
                    }
                    // The copy is renamed first because the cloud name has no suffix, and
                    // UploadFileToCloud refuses any name containing "[UTCHECKAD]".
                    File.Move(dataFolder, destFileName);
                    // The upload skips the overwrite question (last argument false). Passing null
                    // makes it fetch the cloud list itself. On failure, the file is renamed back
                    // to its checked-out name so it can be checked in again later. On success, the
                    // local copy is unlocked and deleted.
                    if (this.UploadFileToCloud(destFileName, "", true, null, false) != CloudManager.UploadFileToCloudReturn.OK)
                    {
                        success = false;
                        File.Move(destFileName, dataFolder);
                    }
                    else
                    {
                        success = true;
                        FileUtilities.UnLockFile(destFileName);
                        File.Delete(destFileName);
                    }
                    // The plain-named file moved aside earlier is restored to its own name.
                    if (File.Exists(destFileName + ".bck"))
                    {
                        File.Move(destFileName + ".bck", destFileName);
                    }
                    // Removes the checked-out path from the recent-files list in the registry,
                    // because that path no longer exists after a successful check-in.
                    this.UpdateFileListRegistry(dataFolder);
                    // When the program had the checked-out copy open, the file is reopened from
                    // the cloud so the program no longer points at the removed local path.
                    if (WinSkattMain.Instance.FileName == dataFolder)
                    {
                        base.OpenCompanyFromCloud(fileName, newFileExtension, true);
                    }
                }
                else
                {
                    // The cursor switches to an arrow while the message is shown and back to wait
                    // afterwards, because the caller still holds the wait state. The override is
                    // reset because this path skips the shared reset at the end.
                    Mouse.SetCursor(Cursors.Arrow);
                    CoreSharedResources.Dialogs.QuickMessage.Show("Du kan inte checka in filen " + fileName + " då en fil med samma namn inte finns sparad i den lokala mappen.", CoreSharedResources.Dialogs.QuickMessage.Image.Error);
                    Mouse.SetCursor(Cursors.Wait);
                    base.SetBaseFolderOverride("");
                    // True, because the message above already explains the refusal; on false the
                    // caller would add a connection error.
                    return true;
                }
            }
            else
            {
                // Internal check-in refreshes every property from the open document and clears
                // usedBy.
                this.SetCurrentFileProperties(ref filePropertiesFromCloud, WinSkattMain.Instance.BasInfo, (WinSkattAppData) WinSkattMain.Instance.AppData);
                base.SetFilePropertyValue(filePropertiesFromCloud, "usedBy", "");
            }
            if (success)
            {
                // checkedOutBy is cleared only after a successful upload or an internal check-in.
                // The method then returns the result of writing the properties.
                base.SetFilePropertyValue(filePropertiesFromCloud, "checkedOutBy", "");
                success = base.SetFileProperties(fileName, filePropertiesFromCloud);
            }
            // Both paths reset the folder override and empty the dictionary before returning.
            base.SetBaseFolderOverride("");
            filePropertiesFromCloud.Clear();
            return success;
        }

        /// <summary>
        /// Marks a cloud file as in use. From outside, it downloads a local "-[UTCHECKAD]" copy and
        /// stores the current user in checkedOutBy. Internally, it remembers the name as the
        /// current file and stores the user in usedBy. An empty name, or CloudHandler.isPrevYear
        /// being set, returns false before anything is changed.
        /// </summary>
        public override bool CheckOutFile(string fileName, bool calledFromOutside = false)
        {
            if ((fileName == "") || CloudHandler.isPrevYear)
            {
                return false;
            }
            if (!calledFromOutside)
            {
                base.currentFileName = fileName;
            }
            bool success = true;
            Dictionary<string, object> filePropertiesFromCloud = base.GetFilePropertiesFromCloud(fileName);
            if (calledFromOutside)
            {
                string dataFolder = this.GetDataFolder();
                string[] nameParts = fileName.Split(new char[] { '.' });
                // This builds the same "-[UTCHECKAD]" path that CheckInFile later looks for. For
                // example, "Kund.sk7" becomes "<data folder>\Kund-[UTCHECKAD].sk7".
                dataFolder = dataFolder + @"\" + nameParts[0] + "-[UTCHECKAD]." + nameParts[1];
                if (!base.DownloadFileFromCloud(fileName, dataFolder, true))
                {
                    success = false;
                }
                else
                {
                    success = true;
                }
                if (success)
                {
                    // SetProperties reads the downloaded copy, so the stored properties reflect
                    // that file's own contents. The holder is written as first name, a space, then
                    // last name.
                    this.SetProperties(dataFolder, Instance.currentUserName + " " + Instance.currentUserLastName);
                }
                filePropertiesFromCloud.Clear();
                return success;
            }
            this.SetCurrentFileProperties(ref filePropertiesFromCloud, WinSkattMain.Instance.BasInfo, (WinSkattAppData) WinSkattMain.Instance.AppData);
            // The user is recorded as "first last" in usedBy, and CheckInFile clears it again with
            // "".
            base.SetFilePropertyValue(filePropertiesFromCloud, "usedBy", Instance.currentUserName + " " + Instance.currentUserLastName);
            if (success)
            {
                success = base.SetFileProperties(fileName, filePropertiesFromCloud);
            }
            filePropertiesFromCloud.Clear();
            return success;
        }

        /// <summary>
        /// Converts one 2016 cloud file and saves the result to the cloud under NewFileName with a
        /// fresh property set. It downloads fileName from the 2016 folder to targetPath,
        /// deserializes it and passes it through GetLoadList and RecreateFilePostProcessing.
        /// _tmpProperties is filled in place and then written. The result is false when the
        /// download fails, when deserialization throws, or when it yields null.
        /// </summary>
        internal bool ConvertAllCloud(string fileName, string NewFileName, string targetPath, Dictionary<string, object> _tmpProperties)
        {
            string fileNameWithBackslashAsSeperator = NewFileName;
            BasInfo basInfo = new BasInfo();
            FormModel formModel = new FormModel();
            TableModel tableModel = new TableModel();
            WinSkattAppData appData = new WinSkattAppData();
            List<object> loadList = null;
            Dictionary<string, object> filePropertiesFromBackslashAsSeparator = _tmpProperties;
            try
            {
                // The override points the download at the 2016 folder. The finally block clears it
                // on every exit, including the early return false.
                base.SetBaseFolderOverride("BL Skatt 2016");
                if (!base.DownloadFileFromCloud(fileName, targetPath, false))
                {
                    return false;
                }
                loadList = FileSerializer.Deserialize(targetPath, false, false);
                if (loadList != null)
                {
                    // Load-list slot layout: 0 BasInfo, 1 FormModel, 2 WinSkattAppData, 4
                    // TableModel. Because "as" is used, a slot of another type gives null instead
                    // of throwing.
                    loadList = WinSkattMain.Instance.GetLoadList(loadList, false);
                    basInfo = loadList[0] as BasInfo;
                    formModel = loadList[1] as FormModel;
                    appData = loadList[2] as WinSkattAppData;
                    tableModel = loadList[4] as TableModel;
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                base.SetBaseFolderOverride("");
            }
            if (loadList == null)
            {
                return false;
            }
            // After post-processing, each RemoveAt/Insert pair puts the object back at its own
            // index. The list length does not change. For example, in a six-item list RemoveAt(1)
            // shifts items 2 to 5 left, and Insert(1) shifts them back.
            WinSkattMain.Instance.RecreateFilePostProcessing(true, basInfo, appData, tableModel, formModel);
            loadList.RemoveAt(0);
            loadList.Insert(0, basInfo);
            loadList.RemoveAt(1);
            loadList.Insert(1, formModel);
            loadList.RemoveAt(2);
            loadList.Insert(2, appData);
            loadList.RemoveAt(4);
            loadList.Insert(4, tableModel);
            // The load list is passed so the "faab" and "vardepapper" flags are taken from the
            // converted file rather than from the open document.
            this.SetCurrentFileProperties(ref filePropertiesFromBackslashAsSeparator, basInfo, appData, loadList, formModel);
            // The override is cleared again so that the save and the property write below run with
            // no year override.
            base.SetBaseFolderOverride("");
            // The new file is saved under fileNameWithBackslashAsSeperator, which is simply
            // NewFileName, and its properties are written under that same name.
            Instance.SaveToCloudSpecific(true, loadList, fileNameWithBackslashAsSeperator, true);
            this.SetFileProperties_internal(fileNameWithBackslashAsSeperator, filePropertiesFromBackslashAsSeparator);
            return true;
        }

        /// <summary>
        /// Lists every cloud file and keeps only one year's extension: ".sk7" when innevarandeAr is
        /// true, ".sk6" when it is false. A listing failure shows an error message, but the method
        /// still filters and returns whatever list came back.
        /// </summary>
        public List<CloudManager.FileFromCloud> GetAllFenraRexFiles(bool innevarandeAr = true)
        {
            CloudManager.GetAllFilesFromCloudReturn retStatus = CloudManager.GetAllFilesFromCloudReturn.OK;
            List<CloudManager.FileFromCloud> allFilesFromCloud = Instance.GetAllFilesFromCloud(ref retStatus);
            if (retStatus == CloudManager.GetAllFilesFromCloudReturn.GenericFailure)
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Det gick inte att lista upp filerna." + CloudManager.genericConnectionErrorSuffix, "Det gick inte att lista upp filerna", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Error, false, "");
            }
            for (int i = 0; i < allFilesFromCloud.Count; i++)
            {
                if ((innevarandeAr && !allFilesFromCloud[i].name.EndsWith(".sk7")) || (!innevarandeAr && !allFilesFromCloud[i].name.EndsWith(".sk6")))
                {
                    // Stepping i back after RemoveAt re-checks the item that moved into slot i.
                    // For example, with [a.sk7, b.sk6, c.sk6] and true, removing b puts c at 1,
                    // and c is checked next and removed as well.
                    allFilesFromCloud.RemoveAt(i);
                    i--;
                }
            }
            return allFilesFromCloud;
        }

        /// <summary>
        /// Reads the "data" value under the user's BL Skatt 2017 folder key. A missing value gives
        /// "". One trailing backslash is removed because callers append @"\" themselves, so
        /// "C:\Data\" becomes "C:\Data".
        /// </summary>
        public string GetDataFolder()
        {
            string dataFolder = new ModifyRegistry { BaseRegistryKey = Registry.CurrentUser, SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data" }.Read("data");
            if (dataFolder == null)
            {
                dataFolder = "";
            }
            if (dataFolder.EndsWith(@"\"))
            {
                dataFolder = dataFolder.Substring(0, dataFolder.Length - 1);
            }
            return dataFolder;
        }

        /// <summary>
        /// Builds a new WinSkattDocSettings by sending the live settings through the base save-info
        /// round trip and loading slot 0 of the result. The live object is only read, never
        /// changed.
        /// </summary>
        protected override DocSettings GetDocSettingsCopy()
        {
            WinSkattDocSettings instance = CoreMain.MainCore.Instance.DocSettings as WinSkattDocSettings;
            string saveInfoFromSaveList = base.GetSaveInfoFromSaveList(instance.GetAsSaveList());
            List<object> loadListFromSaveInfo = base.GetLoadListFromSaveInfo(saveInfoFromSaveList);
            WinSkattDocSettings settings = new WinSkattDocSettings();
            settings.FromSaveList(loadListFromSaveInfo[0] as List<object>);
            loadListFromSaveInfo.Clear();
            return settings;
        }

        /// <summary>
        /// Works the same way as GetDocSettingsCopy, but for the open document's WinSkattAppData.
        /// </summary>
        protected override AppData GetAppDataCopy()
        {
            WinSkattAppData data = CoreMain.MainCore.Instance.AppData as WinSkattAppData;
            string saveInfoFromSaveList = base.GetSaveInfoFromSaveList(data.GetAsSaveList());
            List<object> loadListFromSaveInfo = base.GetLoadListFromSaveInfo(saveInfoFromSaveList);
            WinSkattAppData appDataCopy = new WinSkattAppData();
            appDataCopy.FromSaveList(loadListFromSaveInfo[0] as List<object>);
            loadListFromSaveInfo.Clear();
            return appDataCopy;
        }

        /// <summary>
        /// The count scales with the number of tables in the open document. For example, six tables
        /// give (4 + 6) * 2 = 20 elements.
        /// </summary>
        public override int GetNumberOfElementsForLoadingDialog()
        {
            return ((4 + WinSkattMain.Instance.TableModel.TableList.Count) * 2);
        }

        /// <summary>
        /// Only the two year extensions count as company files. The test is a plain EndsWith, so
        /// "Kund.SK7" or "Kund.sk7.bak" returns false.
        /// </summary>
        public override bool IsFileCompany(string fileName)
        {
            if (!fileName.EndsWith(".sk7") && !fileName.EndsWith(".sk6"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Override of the base hook for a change in save-error state. After setting the file name,
        /// it refreshes the file list and clears the login status text.
        /// </summary>
        protected override void SaveHasErrorChanged(bool hasError)
        {
            // A failed save clears the open file name so the program does not show the file as
            // saved. A successful save sets it to the local copy of the cloud file in the
            // temporary folder, the path the next save writes before uploading.
            if (hasError)
            {
                WinSkattMain.Instance.FileName = "";
            }
            else
            {
                WinSkattMain.Instance.FileName = WinSkattMain.Instance.GetTemporaryFileDirectory() + @"\" + base.currentFileName;
            }
            WinSkattMain.Instance.SetFileList(false, false);
            WinSkattMainWindow.SetLoginStatus("");
        }

        /// <summary>
        /// Writes every searchable property of a file into fileProperties from basInfo and appData.
        /// Booleans become "1" or "0" and numbers go through FormatString.DoubleToString. With
        /// openList null, faab and vardepapper describe the open document; otherwise they come from
        /// openList and formModel. These keys must match the ones ExportBasUppgifterCloud reads.
        /// </summary>
        public void SetCurrentFileProperties(ref Dictionary<string, object> fileProperties, BasInfo basInfo, WinSkattAppData appData, List<object> openList = null, FormModel formModel = null)
        {
            base.SetFilePropertyValue(fileProperties, "orgNum", basInfo.PersonNo);
            base.SetFilePropertyValue(fileProperties, "fName", basInfo.Name);
            base.SetFilePropertyValue(fileProperties, "streetAdress", basInfo.StreetAdress);
            base.SetFilePropertyValue(fileProperties, "coAdress", basInfo.COadress);
            base.SetFilePropertyValue(fileProperties, "zipCode", basInfo.ZipCode);
            base.SetFilePropertyValue(fileProperties, "city", basInfo.City);
            base.SetFilePropertyValue(fileProperties, "telephoneNo", basInfo.TelephoneNo);
            base.SetFilePropertyValue(fileProperties, "telephoneNoArb", basInfo.TelephoneNoArb);
            base.SetFilePropertyValue(fileProperties, "customNo", basInfo.CustomNo);
            base.SetFilePropertyValue(fileProperties, "country", basInfo.Country);
            base.SetFilePropertyValue(fileProperties, "sate", basInfo.Sate);
            base.SetFilePropertyValue(fileProperties, "signatory", basInfo.Signatory);
            base.SetFilePropertyValue(fileProperties, "dodsAr", FormatString.DoubleToString(basInfo.DodsAr));
            base.SetFilePropertyValue(fileProperties, "comments", basInfo.Comments);
            base.SetFilePropertyValue(fileProperties, "medlemISvenskaKyrkan", appData.MedlemISvenskaKyrkan ? "1" : "0");
            base.SetFilePropertyValue(fileProperties, "useEgenKommunalSkatt", appData.UseEgenKommunalSkatt ? "1" : "0");
            base.SetFilePropertyValue(fileProperties, "lkfKod", appData.LkfKod);
            base.SetFilePropertyValue(fileProperties, "forsamling", appData.Forsamling);
            base.SetFilePropertyValue(fileProperties, "kommun", appData.Kommun);
            base.SetFilePropertyValue(fileProperties, "kommunSkatt", FormatString.DoubleToString(appData.KommunSkatt));
            base.SetFilePropertyValue(fileProperties, "forsamlingsSkatt", FormatString.DoubleToString(appData.ForsamlingsSkatt));
            base.SetFilePropertyValue(fileProperties, "begravningsSkatt", FormatString.DoubleToString(appData.BegravningsSkatt));
            // The delay status is stored as a code: ENLIGTPLAN gives "1", INDIVIDUELLT gives "2",
            // and any other status gives "0".
            string anstand = "0";
            if (appData.StatusAnstand == WinSkattAppData.AnstandStatus.ENLIGTPLAN)
            {
                anstand = "1";
            }
            else if (appData.StatusAnstand == WinSkattAppData.AnstandStatus.INDIVIDUELLT)
            {
                anstand = "2";
            }
            base.SetFilePropertyValue(fileProperties, "anstand", anstand);
            base.SetFilePropertyValue(fileProperties, "datumAnstandEnligtPlan", appData.DatumAnstandEnligtPlan);
            base.SetFilePropertyValue(fileProperties, "datumAnstandIndividuellt", appData.DatumAnstandIndividuellt);
            base.SetFilePropertyValue(fileProperties, "lamnasViaSRU", appData.LamnasViaSRU ? "1" : "0");
            base.SetFilePropertyValue(fileProperties, "sruLamnad", appData.SRULamnad ? "1" : "0");
            base.SetFilePropertyValue(fileProperties, "datumSRULamnad", appData.DatumSRULamnad);
            base.SetFilePropertyValue(fileProperties, "status", appData.Status);
            base.SetFilePropertyValue(fileProperties, "datumPoborjad", appData.DatumPoborjad);
            base.SetFilePropertyValue(fileProperties, "datumFardig", appData.DatumFardig);
            base.SetFilePropertyValue(fileProperties, "datumHosKlient", appData.DatumHosKlient);
            base.SetFilePropertyValue(fileProperties, "datumUnderskriven", appData.DatumUnderskriven);
            base.SetFilePropertyValue(fileProperties, "datumTillSKM", appData.DatumTillSKM);
            base.SetFilePropertyValue(fileProperties, "rakenAr", appData.RakenAr);
            base.SetFilePropertyValue(fileProperties, "fRakenAr", appData.FRakenAr);
            base.SetFilePropertyValue(fileProperties, "handlaggare", appData.Handlaggare);
            base.SetFilePropertyValue(fileProperties, "handlaggareNamn", appData.HandlaggareNamn);
            base.SetFilePropertyValue(fileProperties, "notWK", appData.NotWK ? "1" : "0");
            base.SetFilePropertyValue(fileProperties, "deklarationsombud", appData.Deklarationsombud ? "1" : "0");
            base.SetFilePropertyValue(fileProperties, "containsFormForExportSRU", appData.ContainsFormForExportSRU ? "1" : "0");
            base.SetFilePropertyValue(fileProperties, "customNo", basInfo.CustomNo);
            // With openList given, faab is "1" only when slot 5 exists and is a non-empty
            // List<object>. A list of five entries or fewer leaves it "0".
            string positiveStr = "0";
            if (openList == null)
            {
                if ((WinSkattMain.Instance.ForetagListFAAB != null) && (WinSkattMain.Instance.ForetagListFAAB.Count > 0))
                {
                    positiveStr = "1";
                }
            }
            else if (openList.Count > 5)
            {
                List<object> list = openList[5] as List<object>;
                if ((list != null) && (list.Count > 0))
                {
                    positiveStr = "1";
                }
            }
            base.SetFilePropertyValue(fileProperties, "faab", positiveStr);
            // "vardepapper" is "1" when a depot has transactions and form 750 exists: in the open
            // document when openList is null, otherwise in the file's own tables (slot 4) and
            // formModel.
            string vardepapper = "0";
            if (openList == null)
            {
                if (WinSkattMain.Instance.HasVardePapper())
                {
                    vardepapper = "1";
                }
            }
            else if ((openList.Count > 4) && (formModel != null) && (formModel.GetForm(750, 1) != null))
            {
                TableModel tableModel = openList[4] as TableModel;
                // Slot 4 holds a TableModel after ConvertAllCloud, but the raw save list when it
                // comes from SetProperties. In the second case a TableModel is rebuilt from that
                // list.
                if ((tableModel == null) && (openList[4] is List<object>))
                {
                    tableModel = new TableModel();
                    tableModel.FromSaveList(openList[4] as List<object>);
                }
                System.Data.DataTable depa = (tableModel != null) ? tableModel.GetTable("Depa") : null;
                System.Data.DataTable transaktioner = (tableModel != null) ? tableModel.GetTable("Transaktioner") : null;
                // When the file has no "Depa" or no "Transaktioner" table, no match can be found
                // and the value stays "0".
                if ((depa != null) && (transaktioner != null))
                {
                    foreach (System.Data.DataRow depaRow in depa.Rows)
                    {
                        // Transactions name a depot as "name percent%", or "name" when it has no percent.
                        string depaName = (depaRow[0].ToString() != "") ? (depaRow[1] + " " + depaRow[0] + "%") : depaRow[1].ToString();
                        foreach (System.Data.DataRow transRow in transaktioner.Rows)
                        {
                            // One matching transaction for any depot is enough to set "1". Further
                            // matches leave it unchanged.
                            if (transRow[9].ToString() == depaName)
                            {
                                vardepapper = "1";
                            }
                        }
                    }
                }
            }
            base.SetFilePropertyValue(fileProperties, "vardepapper", vardepapper);
            // The number returned for the main form is mapped to the huvudblankett code. For
            // example, 214 stores "3P4", and any number not listed stores "0".
            long mainForm = WinSkattMain.Instance.AnyForm.GetMainForm(formModel);
            if (mainForm == 102L)
            {
                base.SetFilePropertyValue(fileProperties, "huvudblankett", "1");
            }
            else if (mainForm == 135L)
            {
                base.SetFilePropertyValue(fileProperties, "huvudblankett", "2");
            }
            else if (mainForm == 182L)
            {
                base.SetFilePropertyValue(fileProperties, "huvudblankett", "2P4");
            }
            else if (mainForm == 190L)
            {
                base.SetFilePropertyValue(fileProperties, "huvudblankett", "3");
            }
            else if (mainForm == 214L)
            {
                base.SetFilePropertyValue(fileProperties, "huvudblankett", "3P4");
            }
            else if (mainForm == 140L)
            {
                base.SetFilePropertyValue(fileProperties, "huvudblankett", "4");
            }
            else if (mainForm == 217L)
            {
                base.SetFilePropertyValue(fileProperties, "huvudblankett", "4P4");
            }
            else
            {
                base.SetFilePropertyValue(fileProperties, "huvudblankett", "0");
            }
            base.SetFilePropertyValue(fileProperties, "clientAPIKey", appData.ClientAPIKey);
            base.SetFilePropertyValue(fileProperties, "datumAnstandSokt", appData.DatumAnstandSokt);
        }

        /// <summary>
        /// Public pass-through that lets ConvertAllCloud reach the protected
        /// base.SetFileProperties. The success value is dropped.
        /// </summary>
        public void SetFileProperties_internal(string fileName, Dictionary<string, object> properties)
        {
            base.SetFileProperties(fileName, properties);
        }

        /// <summary>
        /// Rebuilds the cloud properties of a local file from the file's own contents and stores
        /// checkedOutBy with them. If deserialization returns null, nothing is changed.
        /// </summary>
        private void SetProperties(string filePath, string checkedOutBy)
        {
            List<object> list = FileSerializer.Deserialize(filePath, true, false);
            if (list != null)
            {
                BasInfo info = new BasInfo();
                // Slots 0, 1 and 2 are the raw save lists of BasInfo, FormModel and
                // WinSkattAppData, in the same layout ConvertAllCloud uses.
                info.FromSaveList(list[0] as List<object>);
                FormModel formModel = new FormModel();
                formModel.FromSaveList(list[1] as List<object>);
                WinSkattAppData data = new WinSkattAppData();
                data.FromSaveList(list[2] as List<object>);
                new TableModel().FromSaveList(list[4] as List<object>);
                // The cloud name is the last path segment with the checked-out suffix removed. For
                // example, "C:\Data\Kund-[UTCHECKAD].sk7" becomes "Kund.sk7".
                string[] pathParts = filePath.Split(new char[] { '\\' });
                string fileName = pathParts[pathParts.Length - 1];
                fileName = fileName.Replace("-[UTCHECKAD]", "");
                Dictionary<string, object> filePropertiesFromCloud = base.GetFilePropertiesFromCloud(fileName);
                // The whole load list is passed, so faab and vardepapper come from this file and
                // not from the document open in the program.
                this.SetCurrentFileProperties(ref filePropertiesFromCloud, info, data, list, formModel);
                // CheckOutFile passes "first last" of the current user here, and UploadFileToCloud
                // passes "" to clear the holder.
                base.SetFilePropertyValue(filePropertiesFromCloud, "checkedOutBy", checkedOutBy);
                base.SetFileProperties(fileName, filePropertiesFromCloud);
            }
        }

        /// <summary>
        /// Uploads either filePath or the .sk7 files the user picks in a dialog that opens in
        /// dataFolder. If any picked name fails CheckFileNameBeforeUploadToCloud, the whole batch
        /// is cancelled before anything is uploaded. Checked-out copies are refused with a message.
        /// Existing cloud files are replaced only after the user confirms, unless
        /// internalAskOverrideQuestion is false. The result is GenericFailure if any upload threw
        /// an APIException, and OK otherwise, even when every file was skipped.
        /// </summary>
        public override UploadFileToCloudReturn UploadFileToCloud(string filePath = "", string dataFolder = "", bool internalShowLoading = true, List<FileFromCloud> internalFilesOnCloud = null, bool internalAskOverrideQuestion = true)
        {
            // The error flag is a field, so it is reset here before the loop sets it for this
            // call.
            UploadFileToCloud_Async_Error = false;
            if (internalFilesOnCloud == null)
            {
                // The cloud listing is fetched once and reused for every overwrite check in the
                // loop.
                internalFilesOnCloud = base.GetAllFilesFromCloud();
            }
            List<string> list = new List<string>();
            if (filePath == "")
            {
                System.Windows.Forms.OpenFileDialog dialog;
                (dialog = new System.Windows.Forms.OpenFileDialog()).InitialDirectory = dataFolder;
                dialog.FilterIndex = 1;
                dialog.Title = "Öppna fil";
                dialog.Filter = "(*.sk7)|*.sk7";
                dialog.Multiselect = true;
                dialog.RestoreDirectory = true;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    for (int i = 0; i < dialog.FileNames.Length; i++)
                    {
                        string fileName = Path.GetFileName(dialog.FileNames[i]);
                        if (!CloudManager.Instance.CheckFileNameBeforeUploadToCloud(fileName, ".sk7"))
                        {
                            return UploadFileToCloudReturn.Cancelled;
                        }
                    }
                    list.AddRange(dialog.FileNames);
                }
                else
                {
                    return UploadFileToCloudReturn.Cancelled;
                }
            }
            else
            {
                list.Add(filePath);
            }
            // Several files get a dialog sized to the file count. A single file gets a fixed scale
            // of 100 only when internalShowLoading is true.
            if (list.Count > 1)
            {
                CoreSharedResources.Dialogs.LoadingDlg.Open(list.Count, false, "Laddar upp filer...");
            }
            else if (internalShowLoading)
            {
                CoreSharedResources.Dialogs.LoadingDlg.Open(100, false, "Laddar upp fil...");
            }
            for (int j = 0; j < list.Count; j++)
            {
                string localPath = list[j];
                string path = Path.GetFileName(localPath);
                CoreSharedResources.Dialogs.LoadingDlg.SetText(path);
                CoreSharedResources.Dialogs.LoadingDlg.SetCurrentElement(j + 1);
                // Checked-out copies have to go through CheckInFile, which renames them before
                // uploading. The loop then moves on to the next file.
                if (path.Contains("[UTCHECKAD]"))
                {
                    string[] nameParts = path.Split(new char[] { '\\' });
                    string text = nameParts[nameParts.Length - 1];
                    text = text.Replace("-[UTCHECKAD]", "");
                    CoreSharedResources.Dialogs.QuickMessage.Show("Filen " + text + " är en tidigare utcheckad fil. Det är inte tillåtet att kopiera upp den till molnet. Du måste checka in den.", "", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Asterisk, false, "");
                }
                else
                {
                    if (internalAskOverrideQuestion)
                    {
                        bool existsOnCloud = false;
                        for (int k = 0; k < internalFilesOnCloud.Count; k++)
                        {
                            if (internalFilesOnCloud[k].name == path)
                            {
                                existsOnCloud = true;
                                break;
                            }
                        }
                        // When the file already exists on the cloud and the user does not answer
                        // OK, only this file is skipped and the rest are still uploaded.
                        if (existsOnCloud && (base.ShowOverrideFileMessage(path) != CoreSharedResources.Dialogs.QuickMessage.ReturnValue.OK))
                        {
                            continue;
                        }
                    }
                    try
                    {
                        // The file is placed in the base folder followed by "/" and the current
                        // folder. An APIException only sets the flag, so the loop continues with
                        // the next file.
                        this.client.UploadFile(this.service, this.currentCin, localPath, base.GetBaseFolder() + "/" + this.currentFolder, true);
                    }
                    catch (APIException)
                    {
                        UploadFileToCloud_Async_Error = true;
                    }
                    // After the upload attempt, each .sk7 file has its cloud properties rebuilt
                    // from its contents, and checkedOutBy is cleared.
                    if (localPath.EndsWith(".sk7"))
                    {
                        this.SetProperties(localPath, "");
                    }
                }
            }
            if (internalShowLoading)
            {
                CoreSharedResources.Dialogs.LoadingDlg.ForceClose();
            }
            if (UploadFileToCloud_Async_Error)
            {
                if (internalShowLoading)
                {
                    CoreSharedResources.Dialogs.LoadingDlg.ForceClose();
                }
                return UploadFileToCloudReturn.GenericFailure;
            }
            return UploadFileToCloudReturn.OK;
        }

        /// <summary>
        /// Clears the first of the four recent-file slots whose value equals targetPath, by writing
        /// null to it, and stops there. It then refreshes the program's file list. A path found in
        /// no slot changes nothing in the registry.
        /// </summary>
        public void UpdateFileListRegistry(string targetPath)
        {
            ModifyRegistry registry = new ModifyRegistry {
                SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\filLista"
            };
            List<string> list = new List<string> { "filnamn1", "filnamn2", "filnamn3", "filnamn4" };
            for (int i = 0; i < list.Count; i++)
            {
                if ((registry.Read(list[i]) != null) && (registry.Read(list[i]) == targetPath))
                {
                    registry.Write(list[i], null);
                    break;
                }
            }
            WinSkattMain.Instance.SetFileList(false, false);
        }

        /// <summary>
        /// The instance is created on first access and stored in the base class static field, so
        /// later calls to CloudManager.instance return this object.
        /// </summary>
        public static WinSkattCloudManager Instance
        {
            get
            {
                if (CloudManager.instance == null)
                {
                    CloudManager.instance = new WinSkattCloudManager();
                }
                return (CloudManager.instance as WinSkattCloudManager);
            }
        }
    }
}
