/*
 * Saves the open declaration to a local .sk7 file or through the cloud manager, and holds the
 * helpers that saving uses: the program-folder check, save dialog setup, the status prompt,
 * copying company and application data into the client database, the backup recovery prompt, and
 * text and exception logging. Save and SaveCloud follow the same order: pick a target file (from a
 * save dialog, the cloud dialog or the current FileName), unlock it, stamp the program version,
 * recompute the SRU export flag, build the list with GetSaveList and serialize it. After that they
 * clear IsDirty, refresh the recent-file list and the window title, and lock the file again. While
 * a file is open it is kept locked, and cancelling a save dialog locks it again. Exceptions in
 * Save and SaveCloud are caught and shown in a message box, and unexpected ones are appended by
 * LogException to ErrorLog.txt in the data folder read from the registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Forms;
using CommonWinSkattFunctions;
using CoreCloudManager;
using CoreDataBase;
using CoreFileSerializer;
using CoreFormModel;
using CoreMain;
using CoreMainForm;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using CoreUtilities;
using WinSkatt;
using WinSkattDialogs;
using WinSkattInfo;
using Form = CoreFormModel.Form;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using Window = System.Windows.Window;

namespace WinSkattMainClass
{
    public partial class WinSkattMain : MainCore
    {
        /// <summary>
        /// Saves the opened file.
        /// </summary>
        /// <param name="saveAs">A boolean value that determines whether the function is to run
        /// as a save as call</param>
        public bool Save(object sender, RoutedEventArgs e, bool saveAs)
        {
            // When ShowDeklarationControl returns true, a call that came from a UI event (e is
            // non-null) stops here and saves nothing. A programmatic call passes a null e and
            // continues with the save.
            if (ShowDeklarationControl(true, false, false))
                {
                    if (e != null)
                        return false;
                }

            // Shows the status prompt for the save action before any dialog or file work, so the
            // prompt appears even if the save is later cancelled or fails.
            ShowStatusDialog(StatusChangeDialog.TypeOfStatus.Spara);

            // folder stays empty when no file is open yet. The IOException branch of the catch
            // block puts it into its error message, so in that case the message names no folder.
            string folder = "";
            bool pathToProgramOk = false;
            if (FileName != "")
            {
                folder = Path.GetDirectoryName(FileName);
                // The open file's folder is no longer reachable. A plain save cannot continue, so
                // it returns false after the message. A save-as goes on to the dialog, where the
                // user can pick another folder.
                if (!pathExists(folder))
                {
                    QuickMessage.Show("Lagringen misslyckades. Mappen/enheten " + folder + " är ej tillgänglig eller full.", "Fel!",
                        QuickMessage.Type.OK, QuickMessage.Image.Error);
                    if (!saveAs)
                        return false;
                }
            }

            // Everything from here on runs inside one try block. That way a failure while writing
            // the file or updating the registry or database ends in the catch block's message
            // instead of escaping to the caller.
            try
            {
                // Display dialog box if filename is blank or saveas
                if (FileName.Length == 0 | saveAs)
                {
                    // The dialog starts in the data folder stored under the current user's
                    // registry key. If that folder is missing or unreachable, the user is warned
                    // and the dialog falls back to the shared public documents folder.
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    ModifyRegistry fileFolder = new ModifyRegistry();
                    fileFolder.BaseRegistryKey = Registry.CurrentUser;
                    fileFolder.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
                    string path = fileFolder.Read("data");
                    if (!pathExists(path))
                    {
                        QuickMessage.Show("Lagringen misslyckades. Mappen/enheten " + path + " är ej tillgänglig eller full.", "Fel!",
                        QuickMessage.Type.OK, QuickMessage.Image.Error);
                        path = null;
                    }

                    string myDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);

                    saveFileDialog.RestoreDirectory = true;
                    // path is null after a failed pathExists check, and may also be empty if the
                    // registry has no value. Both cases, as well as a folder that does not exist
                    // on disk, send the dialog to the public documents folder.
                    if (path != null && path.Length != 0 && Directory.Exists(path)) 
                        saveFileDialog.InitialDirectory = path;
                    else
                        saveFileDialog.InitialDirectory = myDocumentsPath;

                    // FilterIndex 1 preselects the first filter pair, the .sk7 declaration files.
                    // The second pair lets the user see all files.
                    saveFileDialog.Filter = "Deklarationsfiler (*.sk7)|*.sk7|Alla filer (*.*)|*.*";
                    saveFileDialog.DefaultExt = ".sk7";
                    saveFileDialog.FilterIndex = 1;

                    // For a new, unsaved declaration, the suggested file name comes from the
                    // file-name type stored in the registry, passed through Instance.GetFileName.
                    // If that yields an empty string, a fixed default name is used. Otherwise
                    // characters that are illegal in a file name are replaced first.
                    if (FileName.Length == 0)
                    {

                        fileFolder.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\filNamn\\filNamnTyp";

                        string s = Instance.GetFileName(fileFolder.Read("filNamnTyp"));

                        if (s.Length == 0)
                        {
                            saveFileDialog.FileName = "Företag";
                        }

                        else
                        {
                            s = ReplaceInvalidCharsFilename(s);
                            saveFileDialog.FileName = s;
                        }
                    }
                    else
                    {
                        // check if filename copied, unlock
                        saveFileDialog.FileName = Path.GetFileName(Instance.FileName);
                        // The current file is unlocked before the dialog opens, so the user can
                        // pick the same file to overwrite it. The Cancel branch below locks it
                        // again.
                        CoreUtilities.FileUtilities.UnLockFile(Instance.FileName);
                    }

                    // Three outcomes follow. OK checks the chosen folder against the program
                    // folder. Cancel relocks the current file and returns false. Any other result
                    // leaves pathToProgramOk false, which takes the relocking else branch further
                    // down.
                    DialogResult result = saveFileDialog.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        pathToProgramOk = CheckPathToProgram(Path.GetDirectoryName(saveFileDialog.FileName));
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        if (Instance.FileName != "")
                            CoreUtilities.FileUtilities.LockFile(Instance.FileName);
                        return false;
                    }

                    // pathToProgramOk is false when the user declined to save into the program
                    // folder in CheckPathToProgram. In that case nothing is written and the open
                    // file is only relocked.
                    if (pathToProgramOk)
                    {
                        if (TryAddLimitedVersion() == false)
                            return false;
                       
                        BasInfo.ProgramVersion = WinSkattConstants.Constants.PROGRAM_VERSION;

                        // The loading dialog receives (4 + number of tables) * 2. With 3 tables in
                        // the table model, that is (4 + 3) * 2 = 14.
                        LoadingDlg.Open((4 + Instance.TableModel.TableList.Count) * 2, false, "Sparar...");

                        ((WinSkattAppData)AppData).ContainsFormForExportSRU = false;
                        // Resets the SRU export flag, then sets it as soon as one form that
                        // OkToExportViaSRUELDA accepts has a valid control value of exactly 1 for
                        // column 950. The row passed to MakeControlNo is FormNo * 1000, so form 12
                        // gives 12000. The flag is settled before GetSaveList builds the list that
                        // is written below.
                        if (Instance.FormModel.Formlist.Count > 0)
                        {
                            for (int i = 0; i < Instance.FormModel.Formlist.Count; i++)
                            {
                                Form currForm = Instance.FormModel.Formlist[i] as Form;
                                if (OkToExportViaSRUELDA(currForm.FormNo))
                                {
                                    if(Instance.AnyForm.GetIsFieldValid(MainForm.MakeControlNo(currForm.FormNo * 1000, 950), currForm.MultNo))
                                        if (Instance.AnyForm.GetField(MainForm.MakeControlNo(currForm.FormNo * 1000, 950), currForm.MultNo) == 1)
                                        {
                                            ((WinSkattAppData)AppData).ContainsFormForExportSRU = true;
                                            break;
                                        }
                                }
                            }
                        }

                        SaveList = GetSaveList(true);
                        // FileName switches to the chosen path only now, after the dialog and
                        // checks have passed. If the name lacks the extension it is added, so
                        // C:\Data\Kund becomes C:\Data\Kund.sk7.
                        FileName = saveFileDialog.FileName;
                        if (!FileName.EndsWith(".sk7"))
                            FileName += ".sk7";


                        FileSerializer.Serialize(FileName, SaveList);

                        LoadingDlg.ForceClose();

                        // Records the new file name in the recent-files registry key, then
                        // rebuilds the in-program recent-file list.
                        ModifyRegistry modifyRegistry = new ModifyRegistry();
                        modifyRegistry.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\filLista";
                        modifyRegistry.SetFileName(FileName);
                        bool isSaveAs = true;
                        SetFileList(isSaveAs, false);

                        IsDirty = false;
                        // The title shows only the text after the last backslash. For example,
                        // C:\Data\Kund.sk7 is shown as Kund.sk7.
                        string[] arrFilename = FileName.Split('\\');
                        string winSkattFileName = arrFilename[arrFilename.Length - 1];
                        UpdateApplicationTitle(winSkattFileName);

                        // Company and application data are copied to the client database only when
                        // the person number validates and AppData.NotWK is set.
                        if (AnyForm.ValidatePersonNumber(BasInfo.PersonNo) && AppData.NotWK)
                        {
                            SetFTGInfoToDataBase();
                        }
                        // check it out copy
                        CoreUtilities.FileUtilities.LockFile(FileName);
                    }
                    else
                    {
                        // Save-as was aborted after the dialog, so the file that was unlocked
                        // before the dialog is locked again. The check on an empty name skips this
                        // for a declaration that was never saved.
                        if (Instance.FileName != "")
                            CoreUtilities.FileUtilities.LockFile(Instance.FileName);
                    }
                }
                else
                {
                    // A plain save writes back to the current FileName without a dialog. It runs
                    // the same steps as the save-as path: version stamp, SRU flag, serialize,
                    // recent-file list, database copy. The file is unlocked just before writing
                    // and locked again afterwards.
                    if (TryAddLimitedVersion() == false)
                        return false;

                    CoreUtilities.FileUtilities.UnLockFile(FileName);
                        
                    BasInfo.ProgramVersion = WinSkattConstants.Constants.PROGRAM_VERSION;
                    // The loading dialog gets the same count as in the save-as path: (4 + number
                    // of tables) * 2.
                    LoadingDlg.Open((4 + Instance.TableModel.TableList.Count) * 2, false, "Sparar...");

                    ((WinSkattAppData)AppData).ContainsFormForExportSRU = false;
                    // Recomputes the SRU export flag in the same way as the save-as path, before
                    // the save list is built.
                    if (Instance.FormModel.Formlist.Count > 0)
                    {
                        for (int i = 0; i < Instance.FormModel.Formlist.Count; i++)
                        {
                            Form currForm = Instance.FormModel.Formlist[i] as Form;
                            if (OkToExportViaSRUELDA(currForm.FormNo))
                            {
                                if (Instance.AnyForm.GetIsFieldValid(MainForm.MakeControlNo(currForm.FormNo * 1000, 950), currForm.MultNo))
                                    if (Instance.AnyForm.GetField(MainForm.MakeControlNo(currForm.FormNo * 1000, 950), currForm.MultNo) == 1)
                                    {
                                        ((WinSkattAppData)AppData).ContainsFormForExportSRU = true;
                                        break;
                                    }
                            }
                        }
                    }

                    // The list is built and written to the file that is already open. Unlike
                    // save-as, no .sk7 extension is added here.
                    SaveList = GetSaveList(true);
                    FileSerializer.Serialize(FileName, SaveList);

                    LoadingDlg.ForceClose();

                    // Even a plain save refreshes the recent-files registry entry and the list,
                    // which moves the current file into that list.
                    ModifyRegistry modifyRegistry = new ModifyRegistry();
                    modifyRegistry.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\filLista";
                    modifyRegistry.SetFileName(FileName);
                    bool isSaveAs = true;
                    SetFileList(isSaveAs, false);

                    IsDirty = false;
                    if (AnyForm.ValidatePersonNumber(BasInfo.PersonNo) && AppData.NotWK)
                    {
                        SetFTGInfoToDataBase();
                    }
                    // check it out copy
                    CoreUtilities.FileUtilities.LockFile(FileName);
                    // A plain save that reaches this point always reports success to the caller.
                    pathToProgramOk = true;
                }
                // IsDirty is false after any successful save. For an .sk7 file, the metadata store
                // for that file's folder is then updated with the metadata read back from the
                // saved file. The store gets the extension without its dot, "sk7".
                if (!IsDirty)
                {
                    System.IO.FileInfo fileInfo = new FileInfo(FileName);
                    if (fileInfo.Extension.ToString() == ".sk7")
                    {
                        deklarationFileMetaDataReader fileReader = new deklarationFileMetaDataReader();
                        FileMetadataStore metaDataStore = new FileMetadataStore(fileInfo.Directory.ToString(), ".sk7".Replace(".", ""), fileReader);
                        metaDataStore.AddUpdateFileInfo(fileReader.CreateMetadataFromFile(fileInfo.FullName));
                    }
                }

                // Marks the routed event as handled, so handlers further up the element tree do
                // not process the same save command again.
                if (e != null)
                    e.Handled = true;
                
                return pathToProgramOk;
            }
            catch (Exception ex)
            {
                // The first branch matches by comparing type-name strings, so it catches only an
                // exact UnauthorizedAccessException. The second branch uses GetType() equality.
                // That means an IOException subclass such as FileNotFoundException does not match
                // it and falls through to the logged generic error, while
                // DirectoryNotFoundException is listed explicitly. Any exception whose type name
                // contains "Ping" gets the same folder-unavailable message.
                string exType = ex.GetType().ToString();
                if (exType == new UnauthorizedAccessException().GetType().ToString())
                {
                    QuickMessage.Show(
                        "Du saknar antingen skrivrättigheter till din dokumentmapp eller så är den skrivskyddad. Filen kan inte sparas.",
                        "Fel!", QuickMessage.Type.OK, QuickMessage.Image.Error);
                }
                else if (ex.GetType() == typeof(IOException) || ex.GetType() == typeof(DirectoryNotFoundException) ||
                         exType.Contains("Ping"))
                {
                    QuickMessage.Show("Lagringen misslyckades. Mappen/enheten " + folder + " är ej tillgänglig eller full.", "Fel!", QuickMessage.Type.OK, QuickMessage.Image.Error);
                }
                else
                {
                    // Only unexpected exceptions are written to the error log. The two known kinds
                    // above get a message box only.
                    LogException(ex);
                    QuickMessage.Show(
                        "Något gick fel vid sparning av filen, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel!",
                        QuickMessage.Type.OK, QuickMessage.Image.Error);
                }

                // Closes the loading dialog, which may have been opened before the exception was
                // thrown.
                LoadingDlg.ForceClose();
                return false;
            }
        }

        /// <summary>
        /// Saves the file to the cloud, or to a local copy when saving as.
        /// </summary>
        public bool SaveCloud(object sender, RoutedEventArgs e, bool saveAs, bool NewFileName = false)
        {
            // saveList is declared outside the try block so the catch block can clear it if
            // serialization fails partway through.
            List<object> saveList = null;
            bool pathToProgramOk = false;
            try
            {
                // A new declaration or a save-as goes through a dialog. A new declaration that is
                // not a save-as uses the cloud save dialog. A save-as uses the Windows dialog and
                // writes a local copy while the session stays on the cloud file. Otherwise the
                // existing file is saved and uploaded.
                if (FileName == "" | saveAs)
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    // Gets the dialog set up with the data folder and .sk7 filter. The returned
                    // registry helper keeps the current-user base key, so below it is only pointed
                    // at another subkey.
                    ModifyRegistry fileFolder = InitializeSaveFileDialog(ref saveFileDialog);

                    if (FileName == "")
                    {
                        fileFolder.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\filNamn\\filNamnTyp";

                        string s = Instance.GetFileName(fileFolder.Read("filNamnTyp"));

                        // Same default-name rule as in Save: the registry file-name type through
                        // Instance.GetFileName, the fixed default when that is empty, and invalid
                        // characters replaced otherwise.
                        if (s == "")
                        {
                            saveFileDialog.FileName = "Företag";
                        }

                        else
                        {
                            s = ReplaceInvalidCharsFilename(s);
                            saveFileDialog.FileName = s;
                        }
                    }
                    else
                    {
                        saveFileDialog.FileName = Path.GetFileName(FileName);
                        // Unlocks the open file before the dialog. A cancelled save-as locks it
                        // again below.
                        CoreUtilities.FileUtilities.UnLockFile(FileName);
                    }

                    if (saveAs)
                    {
                        DialogResult result = saveFileDialog.ShowDialog();

                        if (result == DialogResult.OK)
                        {
                            pathToProgramOk = CheckPathToProgram(Path.GetDirectoryName(saveFileDialog.FileName));
                            // After a confirmed save-as, the user is warned that the working file
                            // is still the cloud file and that a local copy is only written here.
                            // Switching to that copy requires logging out and opening it.
                            QuickMessage.Show(
                                            "Filen i molnet sparar en lokal fil. OBS! Du arbetar fortfarande med filen i molnet. För att jobba med den lokala filen, så måste du logga ut och därefter öppna den lokala filen.",
                                            "Filen i molnet sparar en lokal fil", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                        }
                        else if (result == DialogResult.Cancel)
                        {
                            if (FileName != "")
                                CoreUtilities.FileUtilities.LockFile(FileName);
                            return false;
                        }
                    }
                    else
                    {
                        // For a new declaration that is not a save-as, the cloud save dialog
                        // replaces the Windows dialog, suggesting the same name. Declining it
                        // returns false with nothing written.
                        if (!CloudSaveFile.ShowDialog(saveFileDialog.FileName))
                        {
                            return false;
                        }
                        pathToProgramOk = true;
                    }
                    if (pathToProgramOk)
                    {
                        if (TryAddLimitedVersion() == false)
                            return false;

                        BasInfo.ProgramVersion = WinSkattConstants.Constants.PROGRAM_VERSION;

                        // The loading dialog gets (4 + number of tables) * 2, the same count as in
                        // Save.
                        LoadingDlg.Open((4 + Instance.TableModel.TableList.Count) * 2, false, "Sparar...");
                        // resetta denna och den sätts sen till true om det finns en skattekonto ruta som är angiven
                        ((WinSkattAppData)AppData).ContainsFormForExportSRU = false;
                        // Same SRU export flag rule as in Save: a qualifying form whose control
                        // value for column 950 is 1 sets the flag and stops the loop.
                        if (Instance.FormModel.Formlist.Count > 0)
                        {
                            for (int i = 0; i < Instance.FormModel.Formlist.Count; i++)
                            {
                                Form currForm = Instance.FormModel.Formlist[i] as Form;
                                if (OkToExportViaSRUELDA(currForm.FormNo))
                                {
                                    if (Instance.AnyForm.GetIsFieldValid(MainForm.MakeControlNo(currForm.FormNo * 1000, 950), currForm.MultNo))
                                        if (Instance.AnyForm.GetField(MainForm.MakeControlNo(currForm.FormNo * 1000, 950), currForm.MultNo) == 1)
                                        {
                                            ((WinSkattAppData)AppData).ContainsFormForExportSRU = true;
                                            break;
                                        }
                                }
                            }
                        }

                        saveList = GetSaveList(true);
                        // tempFileName keeps the cloud file name so it can be put back after the
                        // local copy is written. That way FileName still refers to the cloud file
                        // after a save-as.
                        string tempFileName = FileName;
                        if (saveAs)
                        {
                            FileName = saveFileDialog.FileName;
                            if (!FileName.EndsWith(".sk7"))
                                FileName += ".sk7";
                            FileSerializer.Serialize(FileName, saveList);
                        }
                        else
                        {
                            // In the cloud path, the cloud manager uploads the file and checks it
                            // out under the cloud file name.
                            WinSkattCloudManager.Instance.SaveToCloud(false, true);

                            WinSkattCloudManager.Instance.CheckOutFile(WinSkattCloudManager.Instance.GetFileName(), false);
                            
                        }
                        saveList.Clear();
                        LoadingDlg.ForceClose();
                        // Restores the original name after a local save-as copy. The title is then
                        // updated only when no save-as took place, because the open file has not
                        // changed.
                        if (saveAs)
                            FileName = tempFileName;

                        IsDirty = false;
                        if (saveAs == false)
                        {
                            UpdateApplicationTitle(Path.GetFileName(FileName));
                        }
                        if (AnyForm.ValidatePersonNumber(BasInfo.PersonNo) && AppData.NotWK)
                        {
                            Instance.SetFTGInfoToDataBase();
                        }
                        // check it out copy
                        CoreUtilities.FileUtilities.LockFile(FileName);
                    }
                }
                else
                {
                    // A local file while connected to the cloud: the user is asked whether to move
                    // it there. Answering No, or cancelling the cloud dialog, returns false. Yes
                    // unlocks the local file and sets FileName to the temporary directory plus the
                    // cloud file name, and the file is then written there.
                    if (WinSkattCloudManager.Instance.IsConnected() && WinSkattCloudManager.Instance.GetFileName() == "")
                    {
                        // If the current file is saved locally
                        string originalFileName = FileName;
                        if (QuickMessage.Show(
                            "Denna fil är sparad lokalt. Vill du spara denna fil i molnet?",
                            "Vill du spara denna fil i molnet?", QuickMessage.Type.YesNo, QuickMessage.Image.Help, false, "") == QuickMessage.ReturnValue.Yes)
                        {
                            if (!CloudSaveFile.ShowDialog(Path.GetFileName(FileName)))
                            {
                                return false;
                            }

                            CoreUtilities.FileUtilities.UnLockFile(originalFileName);

                            FileName = GetTemporaryFileDirectory() + @"\" + CloudManager.Instance.GetFileName();
                        }
                        else
                        {
                            return false;
                        }
                    }


                    // Same write order as the plain local save, with an upload through
                    // CloudManager after serializing and before the file is locked again.
                    if (TryAddLimitedVersion() == false)
                        return false;

                    CoreUtilities.FileUtilities.UnLockFile(FileName);

                    BasInfo.ProgramVersion = WinSkattConstants.Constants.PROGRAM_VERSION;

                    // The loading dialog gets (4 + number of tables) * 2.
                    LoadingDlg.Open((4 + Instance.TableModel.TableList.Count) * 2, false, "Sparar...");
                    // resetta denna och den sätts sen till true om det finns en skattekonto ruta som är angiven
                    ((WinSkattAppData)AppData).ContainsFormForExportSRU = false;
                    // Same SRU export flag rule as in the other save paths, settled before the
                    // save list is built.
                    if (Instance.FormModel.Formlist.Count > 0)
                    {
                        for (int i = 0; i < Instance.FormModel.Formlist.Count; i++)
                        {
                            Form currForm = Instance.FormModel.Formlist[i] as Form;
                            if (OkToExportViaSRUELDA(currForm.FormNo))
                            {
                                if (Instance.AnyForm.GetIsFieldValid(MainForm.MakeControlNo(currForm.FormNo * 1000, 950), currForm.MultNo))
                                    if (Instance.AnyForm.GetField(MainForm.MakeControlNo(currForm.FormNo * 1000, 950), currForm.MultNo) == 1)
                                    {
                                        ((WinSkattAppData)AppData).ContainsFormForExportSRU = true;
                                        break;
                                    }
                            }
                        }
                    }
                    saveList = GetSaveList(true);
                    FileSerializer.Serialize(FileName, saveList);

                    // Uploads the file that was just serialized to FileName.
                    CloudManager.Instance.SaveToCloud(true);

                    saveList.Clear();
                    LoadingDlg.ForceClose();
                    CoreUtilities.FileUtilities.LockFile(FileName);
                    IsDirty = false;


                    UpdateApplicationTitle(Path.GetFileName(FileName));

                    pathToProgramOk = true;
                }

                // After any successful path, the cloud file's properties are rebuilt from BasInfo
                // and AppData and applied to the cloud file name, then the recent-file list is
                // refreshed. This also runs after a local save-as.
                if (pathToProgramOk)
                {
                    Dictionary<string, object> parameters = new Dictionary<string, object>();

                    WinSkattCloudManager.Instance.SetCurrentFileProperties(ref parameters, Instance.BasInfo, (WinSkattAppData)Instance.AppData, null, null);

                    WinSkattCloudManager.Instance.SetFileProperties_internal(WinSkattCloudManager.Instance.GetFileName(), parameters);

                    bool isSaveAs = true;
                    SetFileList(isSaveAs, false);
                }

                if (e != null)
                    e.Handled = true;
                return pathToProgramOk;
            }
            catch (Exception ex)
            {
                // Every failure is logged and reported with the same warning. The list, loading
                // dialog and routed event are cleaned up first, so the user interface is not left
                // blocked.
                if (saveList != null)
                    saveList.Clear();
                LoadingDlg.ForceClose();

                if (e != null)
                    e.Handled = true;

                LogException(ex);
                QuickMessage.Show(
                    "Något gick fel vid sparning av filen, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel!",
                    QuickMessage.Type.OK, QuickMessage.Image.Warning);

                return false;
            }
        }


        /// <summary>
        /// Returns true unless the chosen folder equals the program folder stored in the registry
        /// and the user then answers anything but Yes. The comparison is exact string equality, so
        /// paths that differ in case or a trailing backslash count as different.
        /// </summary>
        public bool CheckPathToProgram(string path)
        {
            bool result = true;
            ModifyRegistry modifyRegistry = GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
            modifyRegistry.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\program";
            string currPath = modifyRegistry.Read("program");
            QuickMessage.ReturnValue retVal = QuickMessage.ReturnValue.Yes;
            if (path == currPath)
                retVal = QuickMessage.Show(
                    "Angiven sökväg bör ej vara samma som din programmapp! Vill du fortsätta?", "Sökväg",
                    QuickMessage.Type.YesNo, QuickMessage.Image.Warning);

            if (retVal != QuickMessage.ReturnValue.Yes)
                result = false;
            return result;
        }

        /// <summary>
        /// Initializes save fire dialog.
        /// </summary>
        private static ModifyRegistry InitializeSaveFileDialog(ref SaveFileDialog saveFileDialog)
        {
            // Unlike the Save method, this setup does not check that the registry data folder
            // exists. Any non-empty value is used, and an empty or missing one falls back to the
            // user's personal documents folder.
            ModifyRegistry fileFolder = new ModifyRegistry();
            fileFolder.BaseRegistryKey = Registry.CurrentUser;
            fileFolder.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
            string path = fileFolder.Read("data");

            string myDocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);


            saveFileDialog.RestoreDirectory = true;
            if (path != null && path != "")
                saveFileDialog.InitialDirectory = path;
            else
                saveFileDialog.InitialDirectory = myDocumentsPath;
            // Offers only the .sk7 filter, with no all-files option.
            saveFileDialog.Filter = "Deklarationsfiler (*.sk7)|*.sk7";
            saveFileDialog.DefaultExt = ".sk7";
            saveFileDialog.FilterIndex = 1;
            return fileFolder;
        }

        /// <summary>
        /// Decides whether or not to show a status change dialog.
        /// </summary>
        /// <param name="typeOfStatus"></param>
        public void ShowStatusDialog(StatusChangeDialog.TypeOfStatus typeOfStatus)
        {
            // Whether the dialog is shown depends on Instance.AppData.Status and a per-user
            // registry flag equal to "1". With status "32", opening reads statusOppna and saving
            // without exit reads statusSpara. Klar with status "0", or a save during exit with
            // status "32", reads statusKlar. Any other combination shows nothing.
            ModifyRegistry reg = GetRegistry();
            bool showDialog = false;

            if ((typeOfStatus == StatusChangeDialog.TypeOfStatus.Oppna && Instance.AppData.Status == "32") ||
                (typeOfStatus == StatusChangeDialog.TypeOfStatus.Spara && StatusChangeDialog.IsExit == false && Instance.AppData.Status == "32"))
            {
                string regString = "statusOppna";

                if (typeOfStatus == StatusChangeDialog.TypeOfStatus.Spara)
                    regString = "statusSpara";

                if (reg.Read(regString) == "1")
                    showDialog = true;
            }
            else if ((typeOfStatus == StatusChangeDialog.TypeOfStatus.Klar && Instance.AppData.Status == "0" ) ||
                     (typeOfStatus == StatusChangeDialog.TypeOfStatus.Spara && StatusChangeDialog.IsExit && Instance.AppData.Status == "32"))
            {
                if (reg.Read("statusKlar") == "1")
                    showDialog = true;
            }

            if (showDialog)
                StatusChangeDialog.Open(typeOfStatus);
            // IsExit is reset on every call, so an exit flag set by the caller applies to the next
            // status check only.
            StatusChangeDialog.IsExit = false;
        }

        /// <summary>
        /// Saves the company data to the database.
        /// </summary>
        public void SetFTGInfoToDataBase()
        {
            // Returns without writing on any of these: an invalid person number, no database
            // connection, no stored row for that person, or a failed SetBasInfo. Each of these
            // skips the application-data update too.
            if (!AnyForm.ValidatePersonNumber(Instance.BasInfo.PersonNo))
            {
                return;
            }

            if (DataBase.GetGenericConnection(DataBase.GetDataBaseType()) == null)
            {
                return;
            }

            // Clears the external lock flag before the client's row is read and written back.
            Instance.ClientLockedExternally = false;

            DataRow FTGInfo = DataBase.GetBasInfo(Instance.BasInfo.PersonNo);
            if (FTGInfo == null)
                return;

            // Fields kept in BasInfo are copied into the row. The remaining columns are assigned
            // their own string form, which turns a DBNull value into an empty string, since
            // DBNull.ToString returns an empty string.
            FTGInfo["PersonalNo"] = Instance.BasInfo.PersonNo;
            FTGInfo["Name"] = Instance.BasInfo.Name;
            FTGInfo["ExtraText8"] = Instance.BasInfo.COadress;
            FTGInfo["StreetAddress"] = Instance.BasInfo.StreetAdress;
            FTGInfo["ZipCode"] = Instance.BasInfo.ZipCode;
            FTGInfo["City"] = Instance.BasInfo.City;
            FTGInfo["Country"] = Instance.BasInfo.Country;
            FTGInfo["TelephoneNo"] = Instance.BasInfo.TelephoneNo;
            FTGInfo["TelephoneNoArb"] = Instance.BasInfo.TelephoneNoArb;
            FTGInfo["CustomNo"] = Instance.BasInfo.CustomNo;
            FTGInfo["Civilstand"] = FTGInfo["Civilstand"];
            FTGInfo["Sate"] = Instance.BasInfo.Sate;
            FTGInfo["ExtraText2"] = Instance.BasInfo.Signatory;
            FTGInfo["ExtraText1"] = FTGInfo["ExtraText1"].ToString();
            FTGInfo["ExtraText6"] = FTGInfo["ExtraText6"].ToString();
            FTGInfo["ExtraText7"] = FTGInfo["ExtraText7"].ToString();
            FTGInfo["ExtraText9"] = FTGInfo["ExtraText9"].ToString();
            FTGInfo["ExtraText10"] = FTGInfo["ExtraText10"].ToString();
            FTGInfo["ExtraText11"] = FTGInfo["ExtraText11"].ToString();
            FTGInfo["ExtraText12"] = FTGInfo["ExtraText12"].ToString();
            FTGInfo["ExtraText14"] = FTGInfo["ExtraText14"].ToString();
            FTGInfo["ExtraText15"] = FTGInfo["ExtraText15"].ToString();
            FTGInfo["Comments"] = FTGInfo["Comments"].ToString();
            FTGInfo["beskrivningavverksamhet"] = FTGInfo["beskrivningavverksamhet"].ToString();
            FTGInfo["branch"] = FTGInfo["branch"].ToString();
            FTGInfo["speciellalagar"] = FTGInfo["speciellalagar"].ToString();
            FTGInfo["ovrigviktiginfo"] = FTGInfo["ovrigviktiginfo"].ToString();
            FTGInfo["foretagetsregdatum"] = FTGInfo["foretagetsregdatum"].ToString();
            FTGInfo["uppdragsavtalunderskrivet"] = FTGInfo["uppdragsavtalunderskrivet"].ToString();
            FTGInfo["evreviderat"] = FTGInfo["evreviderat"].ToString();
            FTGInfo["infoomverksamhetenkommentar"] = FTGInfo["infoomverksamhetenkommentar"].ToString();


            bool returnValue = DataBase.SetBasInfo(FTGInfo);
            if (!returnValue)
                return;

            // The local DataRow named AppData hides the AppData property, so the application data
            // is read through Instance.AppData in this method.
            DataRow AppData = DataBase.GetAppData(Instance.BasInfo.PersonNo, "winskatt");
            AppData["PersonalNo"] = Instance.BasInfo.PersonNo;
            AppData["Rakenskapsar"] = Instance.AppData.RakenAr;
            AppData["ProgramName"] = "winskatt";
            AppData["Handlaggare"] = Instance.AppData.Handlaggare;
            // nameExists is captured from the row's first item before it is overwritten. It then
            // tells AddOrUpdateHandlaggare whether a record already existed. Nothing is written
            // when the case handler code is empty.
            DataRow dr = DataBase.GetHandlaggare(Instance.AppData.Handlaggare);
            bool nameExists = false;
            if (dr.ItemArray[0].ToString() != "")
                nameExists = true;

            dr[0] = Instance.AppData.Handlaggare;
            dr[1] = Instance.AppData.HandlaggareNamn;
            if (dr[0].ToString() != "")
                DataBase.AddOrUpdateHandlaggare(dr, nameExists);

            // The boolean NotWK is stored as the text "1" or "0".
            if (Instance.AppData.NotWK == true)
                AppData["NoterasIWinKlient"] = "1";
            else
                AppData["NoterasIWinKlient"] = "0";
            AppData["FilNamn"] = FileName;
            AppData["MedlemISvenskaKyrkan"] = ((WinSkattAppData)Instance.AppData).MedlemISvenskaKyrkan;
            AppData["EgenKommunalSkatt"] = ((WinSkattAppData)Instance.AppData).UseEgenKommunalSkatt;
            AppData["LfkKod"] = ((WinSkattAppData)Instance.AppData).LkfKod;
            AppData["Forsamling"] = ((WinSkattAppData)Instance.AppData).Forsamling;
            AppData["Kommun"] = ((WinSkattAppData)Instance.AppData).Kommun;
            AppData["KommunSkatt"] = ((WinSkattAppData)Instance.AppData).KommunSkatt;
            AppData["BegravSkatt"] = ((WinSkattAppData)Instance.AppData).BegravningsSkatt;
            AppData["ForsamlSkatt"] = ((WinSkattAppData)Instance.AppData).ForsamlingsSkatt;
            AppData["Anstand"] = ((WinSkattAppData)Instance.AppData).StatusAnstand;
            AppData["AnstandsDatumEnligtPlan"] = ((WinSkattAppData)Instance.AppData).DatumAnstandEnligtPlan;
            AppData["AnstandsDatumIndividuellt"] = ((WinSkattAppData)Instance.AppData).DatumAnstandIndividuellt;
            AppData["LamnasViaSRU"] = ((WinSkattAppData)Instance.AppData).LamnasViaSRU;
            AppData["SRULamnad"] = ((WinSkattAppData)Instance.AppData).SRULamnad;
            AppData["Deklarationsombud"] = ((WinSkattAppData)Instance.AppData).Deklarationsombud;
            AppData["DatumSRULamnad"] = ((WinSkattAppData)Instance.AppData).DatumSRULamnad;
            AppData["Status"] = ((WinSkattAppData)Instance.AppData).Status;
            AppData["DatumPaborjad"] = ((WinSkattAppData)Instance.AppData).DatumPoborjad;
            AppData["DatumFardig"] = ((WinSkattAppData)Instance.AppData).DatumFardig;
            AppData["DatumHosKlient"] = ((WinSkattAppData)Instance.AppData).DatumHosKlient;
            AppData["DatumUnderskriven"] = ((WinSkattAppData)Instance.AppData).DatumUnderskriven;
            AppData["DatumLamnadTillSKM"] = ((WinSkattAppData)Instance.AppData).DatumTillSKM;
            // Stores the active form's main-form string and the BasInfo comments converted by
            // FormatRichTextBoxForKlient, then writes the whole row with SetAppData.
            AppData["MainForm"] = Instance.ActiveForm.GetMainFormString();
            AppData["Comments"] = FormatRichTextBoxForKlient(Instance.BasInfo.Comments);

            DataBase.SetAppData(AppData);
        }

        /// <summary>
        /// Returns the recovery file name chosen in the backup dialog, or an empty string when
        /// GetInternBackupPath returns false. The dialog is shown only if it initialized without
        /// being cancelled; recoverFileName is returned either way.
        /// </summary>
        public string InternExternBackup()
        {
            bool isInternBackup = true;
            if (GetInternBackupPath())
            {
                InternExternBackupDlg internExternBackupDlg = new InternExternBackupDlg(isInternBackup, true);
                if (internExternBackupDlg.IsInitialized && (!internExternBackupDlg.Cancel))
                {
                    internExternBackupDlg.ShowDialog();
                }
                return internExternBackupDlg.recoverFileName;
            }
            return "";
        }

        /// <summary>
        /// Appends one line to the named file in the registry data folder. StreamWriter in append
        /// mode creates the file if it does not exist.
        /// </summary>
        public static void LogText(string text, string fileName = "Log.txt")
        {
            ModifyRegistry fileFolder = new ModifyRegistry();
            fileFolder.BaseRegistryKey = Registry.CurrentUser;
            fileFolder.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
            string path = fileFolder.Read("data");
            
            StreamWriter sw = new StreamWriter(path + "\\" + fileName, true);
            sw.WriteLine(text);
            sw.Close();
        }
        /// <summary>
        /// Appends the exception and its inner exceptions to ErrorLog.txt in the registry data
        /// folder. The static exceptionLevel counter tracks nesting depth.
        /// </summary>
        public static void LogException(Exception e)
        {
            ModifyRegistry fileFolder = new ModifyRegistry();
            fileFolder.BaseRegistryKey = Registry.CurrentUser;
            fileFolder.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
            string path = fileFolder.Read("data");

            StreamWriter sw = new StreamWriter(path + "\\ErrorLog.txt", true);
            
            // Only the outermost call (level 0) writes the blank separator line, the timestamp and
            // the version line. Nested calls add only their own block.
            if (exceptionLevel == 0)
            {
                sw.WriteLine("");
                sw.WriteLine(DateTime.Now.ToString());
                sw.WriteLine("Programversion: BL Skatt 2017.7.103");
            }
            // Each block is indented by level minus one tabs. The outer exception gets no tab, and
            // its first inner exception, at level 2, gets one.
            exceptionLevel++;
            string tabs = new string('\t', exceptionLevel - 1);

            sw.WriteLine(tabs + "*** Exception Level {0} ***************************************", exceptionLevel);
            sw.WriteLine(tabs + "ExceptionType: " + e.GetType().Name.ToString());
            sw.WriteLine(tabs + "HelpLine: " + e.HelpLink);
            sw.WriteLine(tabs + "Message: " + e.Message);
            sw.WriteLine(tabs + "Source: " + e.Source);
            sw.WriteLine(tabs + "StackTrace: " + e.StackTrace);
            sw.WriteLine(tabs + "TargetSite: " + e.TargetSite);
            sw.WriteLine(tabs + "Data:");
            
            foreach (System.Collections.DictionaryEntry de in e.Data)
                sw.WriteLine(tabs + "\t{0} : {1}", de.Key, de.Value);

            // The writer is closed before recursing, so each nested call can open the same file in
            // append mode itself.
            sw.Close();

            Exception newEx = e.InnerException;

            // Inner exceptions are logged by recursive calls, each one level deeper. At the
            // outermost call exceptionLevel is 1, so its loop stops after the first recursive
            // call. Deeper calls keep walking the chain with InnerException.
            while (newEx != null)
            {
                LogException(newEx);
                if(exceptionLevel>1)
                    newEx = newEx.InnerException;
                else
                {
                    newEx = null;
                }
            }

            // Restores the level counter on return, so the next top-level call starts at 0 again
            // and writes a new header.
            exceptionLevel--;
            
            sw.Close();
        }
    }
    
}
