/*
 * Registers that a deferral has been applied for and exports the deferral application.
 * RegDatumByraAnst walks the marked rows of KlientListaAnstandTable and stamps each one. It also
 * writes the date into each row's declaration file, whether that file is local or in the cloud,
 * and into the shared database rows. It then saves the client list itself, either to the cloud or
 * to the local data folder. ExportbyraAnstand checks the form and registry details and writes two
 * export files into a new timestamped folder, then opens the send dialog. RegDatumByraAnst sets
 * DatumSattAnstand to true and the export resets it to false. The rest are registry and INI
 * helpers, a running acquisition-cost calculation over the "Transaktioner" table, and the
 * singleton and form accessors.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Collections.Generic;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreDataBase;
using CoreEventManager;
using CoreFormModel;
using CoreInfo;
using CoreMain;
using CoreSharedResources.Dialogs;
using CoreSharedResources;
using CoreTableModel;
using CoreUtilities;
using CoreWarningManager;
using WinSkattMainClass;
using DocumentSettings;
using System.Diagnostics;
using System.Windows.Controls;
using WinSkattInfo;
using System.Data.OleDb;
using System.Reflection;
using WinSkattDialogs;
using CoreFileSerializer;
using WinSkattFaab;
using CoreCloudManager;
using WinSkatt;

namespace WinSkattMainClass {
    /// <summary>
    /// This class derives from the main data class for the application. Here you can define specific
    /// methods and features, which are not found in the core main class, MainCore. 
    /// </summary>
    public partial class WinSkattMain : MainCore 
    {            
        /// <summary>
        /// Does nothing when KlientListaAnstandTable is null. An empty application only shows a
        /// message and the client list dialog and returns. Otherwise every marked row gets today's
        /// date and the status "Enligt plan". For rows whose file ends in ".sk7", the date is also
        /// saved into that declaration file. Afterwards the whole table is written back to the
        /// cloud or local client list file.
        /// </summary>
        public void RegDatumByraAnst()
        {
            if (this.KlientListaAnstandTable != null)
            {
                // A zero from this form field is treated as "no clients in the application", so no
                // row is touched in this case.
                if (this.AnyForm.GetField(385000098L, 1L, null) == 0.0)
                {
                    CoreSharedResources.Dialogs.QuickMessage.Show("Din anståndsansökan är tom. Markera en eller flera klienter och skapa om ansökan", QuickMessage.Image.OK);
                    KlientlistaAnstand klientlistaAnstand = new KlientlistaAnstand();
                    // DoShow decides whether the client list dialog opens modally. When it does
                    // not, only its Owner is cleared before returning.
                    if (klientlistaAnstand.DoShow)
                    {
                        klientlistaAnstand.ShowDialog();
                        return;
                    }
                    klientlistaAnstand.Owner = null;
                    return;
                }
                else
                {
                    // One short date in the current culture's format is taken once, so every row
                    // processed in this run gets the same date string.
                    string stringDate = DateTime.Today.ToShortDateString();
                    // Captured once before the loop. A user who logs in while handling a cloud row
                    // does not change this value, while cloudQuestionAsked keeps the question from
                    // returning.
                    bool connectedAtStart = WinSkatt.WinSkattCloudManager.Instance.IsConnected();
                    // loginForCloudFiles means the user chose to log in for cloud files.
                    // cloudQuestionAsked means the question has already been asked, so it appears at
                    // most once per run however many cloud rows are selected. hasSharedDatabase means
                    // a shared database connection exists, and the shared client rows are updated
                    // only then.
                    bool loginForCloudFiles = false;
                    bool cloudQuestionAsked = false;
                    bool hasSharedDatabase = false;
                    // A non-null generic connection for the configured database type is the only
                    // test for whether shared client rows can be updated.
                    if (DataBase.GetGenericConnection(DataBase.GetDataBaseType()) != null)
                    {
                        hasSharedDatabase = true;
                    }
                    for (int i = 0; i < this.KlientListaAnstandTable.Rows.Count; i++)
                    {
                        DataRow dataRow = this.KlientListaAnstandTable.Rows[i];
                        // Column 5 is the row's mark and must hold a bool, or the cast throws.
                        // Unmarked rows are skipped entirely.
                        if ((bool)dataRow[5])
                        {
                            dataRow[3] = stringDate;
                            // The mark is cleared as the row is processed, so running the
                            // registration again does not stamp the same row twice.
                            dataRow[5] = false;
                            dataRow[9] = "Enligt plan";
                            // Only rows whose file path in column 10 ends in ".sk7" get their file
                            // updated. Other marked rows only get the table changes above.
                            if (dataRow[10].ToString().EndsWith(".sk7"))
                            {
                                // A path starting with "moln\" names a cloud file. The remainder
                                // after that prefix is used as the cloud file id.
                                if (dataRow[10].ToString().StartsWith("moln\\"))
                                {
                                    if (!connectedAtStart && !cloudQuestionAsked)
                                    {
                                        // An ABORT result from this three-button dialog is taken
                                        // as the user's consent to log in. Any other answer leaves
                                        // loginForCloudFiles false for the rest of the run.
                                        if (CoreSharedResources.Dialogs.QuickMessage.Show("Du har deklarationsfiler lagrade i molnet som du söker anstånd för. Vill du logga in och även i deklarationfilerna lagra ner att anstånd är sökt?", "Deklarationsfiler i molnet", QuickMessage.Type.ABORTRETRYIGNORE, QuickMessage.Image.HELP, false, "") == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.ABORT)
                                        {
                                            loginForCloudFiles = true;
                                        }
                                        cloudQuestionAsked = true;
                                    }
                                    // Once consent is given, each later cloud row that finds the
                                    // user still disconnected opens the login dialog again.
                                    if (loginForCloudFiles && !WinSkatt.WinSkattCloudManager.Instance.IsConnected())
                                    {
                                        WinSkattDialogs.CloudLogin.Open();
                                    }
                                    // If the user is still not connected here, the cloud file is
                                    // left unchanged and no error is shown for this row. Its table
                                    // cells are already updated.
                                    if (WinSkatt.WinSkattCloudManager.Instance.IsConnected())
                                    {
                                        string fileId = dataRow[10].ToString().Replace("moln\\", "");
                                        Dictionary<string, object> filePropertiesFromCloud = WinSkatt.WinSkattCloudManager.Instance.GetFilePropertiesFromCloud(fileId);
                                        // An empty property dictionary is treated as a missing
                                        // cloud file and reported through the message in the else
                                        // branch.
                                        if (filePropertiesFromCloud.Count != 0)
                                        {
                                            // The same temporary file name is used for every cloud
                                            // row, so each download overwrites the previous one.
                                            string path = base.GetTemporaryFileDirectory() + "\\FileContentFromCloud.tmp";
                                            bool downloaded = WinSkatt.WinSkattCloudManager.Instance.DownloadFileFromCloud(fileId, path, false);
                                            List<object> list = null;
                                            WinSkattAppData winSkattAppData = new WinSkattAppData();
                                            if (downloaded)
                                            {
                                                // When the download fails, list stays null and the
                                                // error message below is shown instead.
                                                list = FileSerializer.Deserialize(path, false, false);
                                            }
                                            if (list != null)
                                            {
                                                BasInfo basInfoObj = new BasInfo();
                                                FormModel formModelData = new FormModel();
                                                WinSkattDocSettings winSkattDocSettings = new WinSkattDocSettings();
                                                TableModel tableModelObj = new TableModel();
                                                List<ForetagFAAB> listAb1040Data = new List<ForetagFAAB>();
                                                List<Forms.P_BILAGEHANTERARE.DeklarationObjects> deklarationObjects = new List<Forms.P_BILAGEHANTERARE.DeklarationObjects>();
                                                // The downloaded temp file is read a second time
                                                // into typed objects. If that fails, nothing is
                                                // saved back and no message is shown.
                                                if (WinSkattMain.Instance.GetObjectsFromFile(path, ref basInfoObj, ref formModelData, ref winSkattAppData, ref winSkattDocSettings, ref tableModelObj, ref listAb1040Data, ref deklarationObjects, false))
                                                {
                                                    // The application data keeps the date without
                                                    // hyphens. For example, a yyyy-MM-dd short date
                                                    // becomes yyyyMMdd, while the cloud properties below
                                                    // keep the hyphens.
                                                    winSkattAppData.DatumAnstandSokt = DateTime.Today.Date.ToShortDateString().Replace("-", "");
                                                    WinSkatt.WinSkattCloudManager.Instance.SetFilePropertyValue(filePropertiesFromCloud, "datumAnstandSokt", DateTime.Today.Date.ToShortDateString());
                                                    WinSkatt.WinSkattCloudManager.Instance.SetFilePropertyValue(filePropertiesFromCloud, "anstand", "1");
                                                    // The file properties ("datumAnstandSokt" and
                                                    // "anstand" = "1") are sent to the cloud before the
                                                    // file contents are saved.
                                                    WinSkatt.WinSkattCloudManager.Instance.SetFileProperties_internal(fileId, filePropertiesFromCloud);
                                                    // The first seven list entries are replaced in this
                                                    // fixed order before saving. The deserialized list
                                                    // must therefore hold at least seven items.
                                                    list[0] = basInfoObj;
                                                    list[1] = formModelData;
                                                    list[2] = winSkattAppData;
                                                    list[3] = winSkattDocSettings;
                                                    list[4] = tableModelObj;
                                                    list[5] = listAb1040Data;
                                                    list[6] = deklarationObjects;
                                                    WinSkatt.WinSkattCloudManager.Instance.SaveToCloudSpecific(true, list, fileId, false);
                                                    // Shared database rows are updated only when a
                                                    // shared connection exists and the cloud property
                                                    // "notWK" equals "1".
                                                    if (hasSharedDatabase && WinSkatt.WinSkattCloudManager.Instance.GetFilePropertyValue(filePropertiesFromCloud, "notWK") == "1")
                                                    {
                                                        // Column 0 of the client row is the key used to look
                                                        // up the client's shared records.
                                                        DataRow basInfo = DataBase.GetBasInfo(dataRow[0].ToString());
                                                        if (basInfo != null)
                                                        {
                                                            // ExtraText9 receives the hyphenated short date, the
                                                            // same form stored in the cloud property.
                                                            basInfo["ExtraText9"] = DateTime.Today.Date.ToShortDateString();
                                                            DataBase.SetBasInfo(basInfo);
                                                        }
                                                        DataRow appDataRow = null;
                                                        appDataRow = DataBase.GetAppData(dataRow[0].ToString(), "winskatt");
                                                        if (appDataRow != null)
                                                        {
                                                            // The shared application data row for "winskatt"
                                                            // gets the ENLIGTPLAN status, matching the "Enligt
                                                            // plan" text written to column 9.
                                                            appDataRow["Anstand"] = WinSkattAppData.AnstandStatus.ENLIGTPLAN;
                                                            DataBase.SetAppData(appDataRow);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                QuickMessage.Show("Datum anstånd sökt kunde inte lagras ner i molnfilen: " + fileId, QuickMessage.Image.ERROR);
                                            }
                                        }
                                        else
                                        {
                                            QuickMessage.Show("Datum anstånd sökt kunde inte lagras ner i molnfilen: " + fileId, QuickMessage.Image.ERROR);
                                        }
                                    }
                                }
                                else
                                {
                                    // Handles a local declaration file. Its full path is taken
                                    // directly from column 10.
                                    string filePath = dataRow[10].ToString();
                                    BasInfo basInfoObj2 = new BasInfo();
                                    FormModel formModelData2 = new FormModel();
                                    WinSkattAppData winSkattAppData2 = new WinSkattAppData();
                                    WinSkattDocSettings winSkattDocSettings2 = new WinSkattDocSettings();
                                    TableModel tableModelObj2 = new TableModel();
                                    List<ForetagFAAB> listAb1040Data2 = new List<ForetagFAAB>();
                                    List<Forms.P_BILAGEHANTERARE.DeklarationObjects> deklarationObjects2 = new List<Forms.P_BILAGEHANTERARE.DeklarationObjects>();
                                    // A missing file only produces an error message. The row's
                                    // table cells above remain changed.
                                    if (System.IO.File.Exists(filePath))
                                    {
                                        if (WinSkattMain.Instance.GetObjectsFromFile(filePath, ref basInfoObj2, ref formModelData2, ref winSkattAppData2, ref winSkattDocSettings2, ref tableModelObj2, ref listAb1040Data2, ref deklarationObjects2, false))
                                        {
                                            // The last write time is read before saving and
                                            // written back afterwards. Storing the deferral date
                                            // therefore leaves the file's modification time as it
                                            // was.
                                            FileInfo fileInfo = new FileInfo(filePath);
                                            DateTime lastWriteTime = fileInfo.LastWriteTime;
                                            winSkattAppData2.DatumAnstandSokt = DateTime.Today.Date.ToShortDateString().Replace("-", "");
                                            // Both the hyphen-free date and the ENLIGTPLAN status
                                            // are set on the file's application data before it is
                                            // saved.
                                            winSkattAppData2.StatusAnstand = WinSkattAppData.AnstandStatus.ENLIGTPLAN;
                                            WinSkattMain.Instance.SaveObjectsToFile(filePath, basInfoObj2, formModelData2, winSkattAppData2, winSkattDocSettings2, tableModelObj2, listAb1040Data2, deklarationObjects2);
                                            fileInfo.LastWriteTime = lastWriteTime;
                                            WinSkattMain.deklarationFileMetaDataReader deklarationFileMetaDataReader = new WinSkattMain.deklarationFileMetaDataReader();
                                            // The folder's metadata store is refreshed for this
                                            // file only if its metadata file already exists next
                                            // to the declaration. The extension is passed without
                                            // its dot.
                                            if (System.IO.File.Exists(fileInfo.Directory + "\\" + deklarationFileMetaDataReader.MetadataFileName()))
                                            {
                                                new FileMetadataStore(fileInfo.Directory.ToString(), ".sk7".Replace(".", ""), deklarationFileMetaDataReader, false).AddUpdateFileInfo(deklarationFileMetaDataReader.CreateMetadataFromFile(fileInfo.FullName), true);
                                            }
                                            // For local files, the NotWK flag read from the file
                                            // itself decides whether the shared database rows are
                                            // updated.
                                            if (hasSharedDatabase && winSkattAppData2.NotWK)
                                            {
                                                DataRow basInfo2 = DataBase.GetBasInfo(dataRow[0].ToString());
                                                if (basInfo2 != null)
                                                {
                                                    basInfo2["ExtraText9"] = DateTime.Today.Date.ToShortDateString();
                                                    DataBase.SetBasInfo(basInfo2);
                                                }
                                                DataRow appDataRow2 = null;
                                                appDataRow2 = DataBase.GetAppData(dataRow[0].ToString(), "winskatt");
                                                if (appDataRow2 != null)
                                                {
                                                    appDataRow2["Anstand"] = WinSkattAppData.AnstandStatus.ENLIGTPLAN;
                                                    DataBase.SetAppData(appDataRow2);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        CoreSharedResources.Dialogs.QuickMessage.Show("Datum anstånd sökt kunde inte lagras ner i filen: " + filePath, QuickMessage.Image.ERROR);
                                    }
                                }
                            }
                        }
                    }
                    // Set even when some file updates failed. ExportbyraAnstand resets it to false
                    // after exporting.
                    this.DatumSattAnstand = true;
                    // The connection state at this point decides where the client list is saved.
                    // That includes a login made during the loop.
                    if (WinSkatt.WinSkattCloudManager.Instance.IsConnected())
                    {
                        // The "usedBy" property names the user currently holding the cloud client
                        // list. An empty value means nobody holds it.
                        Dictionary<string, object> filePropertiesFromCloud2 = WinSkatt.WinSkattCloudManager.Instance.GetFilePropertiesFromCloud("klientlistaAnståndCloud.pg");
                        string filePropertyValue = WinSkatt.WinSkattCloudManager.Instance.GetFilePropertyValue(filePropertiesFromCloud2, "usedBy");
                        if (CoreSharedResources.Dialogs.QuickMessage.Show("Vill du uppdatera klientlistan i molnet?", "Spara klientlistan?", QuickMessage.Type.ABORTRETRYIGNORE, QuickMessage.Image.HELP, false, "") == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.ABORT)
                        {
                            // The takeover question is asked only when another user's name is
                            // stored. If "usedBy" is empty or equals the current user's first and
                            // last name, ClientListCloudOwner keeps its previous value.
                            if (filePropertyValue != "" && filePropertyValue != WinSkatt.WinSkattCloudManager.Instance.currentUserName + " " + WinSkatt.WinSkattCloudManager.Instance.currentUserLastName)
                            {
                                if (CoreSharedResources.Dialogs.QuickMessage.Show("Klientlistan som är lagrad i molnet används av " + filePropertyValue + ".\nÄr ingen annan användare inne i klientlistan kan ni ta bort skrivskyddet för att kunna spara listan.\nVill ni ta bort skrivskyddet?", "Skrivskyddad fil", QuickMessage.Type.ABORTRETRYIGNORE, QuickMessage.Image.HELP, false, "") == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.ABORT)
                                {
                                    WinSkattMain.Instance.ClientListCloudOwner = true;
                                }
                                else
                                {
                                    WinSkattMain.Instance.ClientListCloudOwner = false;
                                }
                            }
                            if (WinSkattMain.Instance.ClientListCloudOwner)
                            {
                                // The table is written as XML to a temp file, encrypted into the
                                // ".pg" file, and uploaded. Both local copies are then deleted, so
                                // only the cloud holds the new list.
                                string regValue = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data", "data");
                                this.KlientListaAnstandTable.WriteXml(regValue + "\\klientlistaTmp.xml");
                                FileUtilities.EncryptFile(regValue + "\\klientlistaTmp.xml", regValue + "\\klientlistaAnståndCloud.pg");
                                WinSkatt.WinSkattCloudManager.Instance.UploadFileToCloud(regValue + "\\klientlistaAnståndCloud.pg", "", true, null, false);
                                FileUtilities.DeleteFile(regValue + "\\klientlistaTmp.xml");
                                FileUtilities.DeleteFile(regValue + "\\klientlistaAnståndCloud.pg");
                            }
                        }
                    }
                    else
                    {
                        string regValue2 = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data", "data");
                        // Because of short-circuiting, the takeover question appears only when the
                        // file is locked and this instance does not already own it. If the file is
                        // unlocked and this instance is not the owner, nothing is saved.
                        if (FileUtilities.IsLockedFile(regValue2 + "\\klientlistaAnstånd.pg") && !WinSkattMain.Instance.ClientListLocalOwner && CoreSharedResources.Dialogs.QuickMessage.Show("Klientlistan som är lagrad i din deklarationsmapp är låst av en annan användare eller så är dokumentet skrivskyddat.\nÄr ingen annan användare inne i dokumentet kan ni ta bort skrivskyddet\nVill ni ta bort skrivskyddet?", "Skrivskyddad fil", QuickMessage.Type.ABORTRETRYIGNORE, QuickMessage.Image.HELP, false, "") == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.ABORT)
                        {
                            WinSkattMain.Instance.ClientListLocalOwner = true;
                        }
                        if (WinSkattMain.Instance.ClientListLocalOwner)
                        {
                            // The file is unlocked, rewritten from the table through an encrypted
                            // temp XML, and locked again. This instance is recorded as its local
                            // owner.
                            FileUtilities.UnLockFile(regValue2 + "\\klientlistaAnstånd.pg");
                            this.KlientListaAnstandTable.WriteXml(regValue2 + "\\klientlistaTmp.xml");
                            FileUtilities.EncryptFile(regValue2 + "\\klientlistaTmp.xml", regValue2 + "\\klientlistaAnstånd.pg");
                            FileUtilities.DeleteFile(regValue2 + "\\klientlistaTmp.xml");
                            FileUtilities.LockFile(regValue2 + "\\klientlistaAnstånd.pg");
                            WinSkattMain.Instance.ClientListLocalOwner = true;
                        }
                    }
                    // Shown after every completed run, including runs where some individual files
                    // could not be updated.
                    QuickMessage.Show("Datum för anstånd är registrerat!");
                }
            }
        }

        /// <summary>
        /// Checks in order that the application has clients, that three form text fields are filled
        /// and that the media supplier details exist. Any missing item shows a message and returns
        /// false. It then writes "blanketter.anst" and "info.anst" into a new folder and offers to
        /// send them. Past the validation and folder checks it returns true, and result only
        /// decides whether the send dialog opens.
        /// </summary>
        public bool ExportbyraAnstand()
        {
            string organisationsnummer = "";
            string foretag = "";
            string gatuadress = "";
            string postnummer = "";
            string postort = "";
            string avdelning = "";
            string namn = "";
            string epost = "";
            string telefon = "";
            string fax = "";
            bool result = true;
            // This is the same empty-application test used by RegDatumByraAnst, followed by the
            // same client list dialog.
            if (this.AnyForm.GetField(385000098L, 1L, null) == 0.0)
            {
                QuickMessage.Show("Ingen klient är angiven för anståndsansökan. Markera en eller flera och skapa om ansökan. Exporten avbryts!", QuickMessage.Image.OK);
                KlientlistaAnstand klientlistaAnstand = new KlientlistaAnstand();
                if (klientlistaAnstand.DoShow)
                {
                    klientlistaAnstand.ShowDialog();
                }
                else
                {
                    klientlistaAnstand.Owner = null;
                }
                return false;
            }
            // Both agency text fields must be non-empty. Either one missing cancels the export.
            if (this.AnyForm.GetXField(385000005L, 1L, null) == "" || this.AnyForm.GetXField(385000007L, 1L, null) == "")
            {
                QuickMessage.Show("Alla obligatoriska uppgifter är inte ifyllda. Fyll i byråuppgifter och skapa om ansökan. Exporten avbryts!", QuickMessage.Image.OK);
                KlientlistaAnstand klientlistaAnstand2 = new KlientlistaAnstand();
                if (klientlistaAnstand2.DoShow)
                {
                    klientlistaAnstand2.ShowDialog();
                }
                else
                {
                    klientlistaAnstand2.Owner = null;
                }
                return false;
            }
            if (this.AnyForm.GetXField(385000095L, 1L, null) == "")
            {
                QuickMessage.Show("Alla obligatoriska uppgifter är inte ifyllda. Välj skattekontor och skapa om ansökan. Exporten avbryts!", QuickMessage.Image.OK);
                KlientlistaAnstand klientlistaAnstand3 = new KlientlistaAnstand();
                if (klientlistaAnstand3.DoShow)
                {
                    klientlistaAnstand3.ShowDialog();
                }
                else
                {
                    klientlistaAnstand3.Owner = null;
                }
                return false;
            }
            // Fills the ten details from their separate registry keys. A missing key yields an
            // empty string.
            this.GetSruBas(ref organisationsnummer, ref foretag, ref gatuadress, ref postnummer, ref postort, ref avdelning, ref namn, ref epost, ref telefon, ref fax);
            // Only organisation number, company, postal code and postal town are required. The
            // other six may be empty.
            if (organisationsnummer == "" || foretag == "" || postnummer == "" || postort == "")
            {
                QuickMessage.Show("Alla obligatoriska uppgifter är inte ifyllda. Fyll i uppgifter för medieleverantör. Exporten avbryts!", QuickMessage.Image.OK);
                // The dirty flag is saved and restored around the supplier dialog, so opening that
                // dialog alone does not mark the document as changed.
                bool isDirty = WinSkattMain.Instance.IsDirty;
                MedieLevSRU.Open();
                WinSkattMain.Instance.IsDirty = isDirty;
                return false;
            }
            StreamWriter streamWriter = null;
            Mouse.SetCursor(Cursors.Wait);
            LoadingDlg.Open(0, false, "Skapar filer");
            string exportFolder = "";
            exportFolder = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\bibliotekEtjanst", "bibliotekEtjanst");
            // With no export folder configured, an "etjänst" subfolder of the data folder is
            // written to the registry as the default. The value is then read back below.
            if (exportFolder == "")
            {
                string regValue = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data", "data");
                ModifyRegistry modifyRegistry = new ModifyRegistry();
                modifyRegistry.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
                this.SetRegValue(modifyRegistry, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\bibliotekEtjanst", "bibliotekEtjanst", regValue + "\\etjänst");
            }
            exportFolder = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\bibliotekEtjanst", "bibliotekEtjanst");
            // The local time string has its colons removed, for example hh:mm:ss becomes hhmmss.
            // The full path is lowercased so each export gets its own folder.
            string timeStamp = DateTime.Now.ToString();
            timeStamp = timeStamp.Replace(":", "");
            exportFolder = exportFolder + "\\anstånd " + timeStamp;
            exportFolder = exportFolder.ToLower();
            if (!Directory.Exists(exportFolder))
            {
                Directory.CreateDirectory(exportFolder);
                // The existence check is repeated after creating the folder, and failure to create
                // it stops the export with false.
                if (!Directory.Exists(exportFolder))
                {
                    QuickMessage.Show("Biblioteket " + exportFolder + " existerar inte");
                    return false;
                }
            }
            try
            {
                // Export files are written in ISO-8859-1, so characters outside Latin-1 cannot be
                // represented in them.
                streamWriter = new StreamWriter(exportFolder + "\\blanketter.anst", false, Encoding.GetEncoding("ISO-8859-1"));
            }
            catch (Exception ex)
            {
                LogException(ex);
                QuickMessage.Show("Programmet misslyckades att skriva till exportfilen, loggfil över felet har skapats. Kontakta programvaruleverantören");
                result = false;
            }
            if (result)
            {
                // The agency name comes from the registry when set, otherwise from the current
                // document's BasInfo name.
                string byraNamn = (this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\byrauppgifter\\namn", "namn") != "") ? this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\byrauppgifter\\namn", "namn") : base.BasInfo.Name;
                GalmeVik.ByraAnstand byraAnstand = new GalmeVik.ByraAnstand(streamWriter, base.FormModel, byraNamn, organisationsnummer);
                byraAnstand.ExportFormNo = 385L;
                byraAnstand.SetInfo1(organisationsnummer, foretag, gatuadress, postnummer, postort);
                byraAnstand.SetInfo2(avdelning, namn, epost, telefon, fax);
                // The form export writes "blanketter.anst". A false result also skips writing
                // "info.anst".
                result = byraAnstand.DoExport();
                if (streamWriter != null)
                {
                    streamWriter.Close();
                }
                try
                {
                    // A second writer is opened for the info file. Its failure is logged and turns
                    // result false, which suppresses the send dialog.
                    streamWriter = new StreamWriter(exportFolder + "\\info.anst", false, Encoding.GetEncoding("ISO-8859-1"));
                }
                catch (Exception ex2)
                {
                    LogException(ex2);
                    QuickMessage.Show("Programmet misslyckades att skriva till exportfilen, loggfil över felet har skapats. Kontakta programvaruleverantören");
                    result = false;
                }
                if (result)
                {
                    GalmeVik.ByraAnstand byraAnstand2 = new GalmeVik.ByraAnstand(streamWriter);
                    byraAnstand2.SetInfo1(organisationsnummer, foretag, gatuadress, postnummer, postort);
                    byraAnstand2.SetInfo2(avdelning, namn, epost, telefon, fax);
                    byraAnstand2.CreateInfoSru();
                    if (streamWriter != null)
                    {
                        streamWriter.Close();
                    }
                }
            }
            // Closing a StreamWriter that was already closed has no effect, so this final close is
            // harmless after the closes above.
            if (streamWriter != null)
            {
                streamWriter.Close();
            }
            // Clears the flag set by RegDatumByraAnst once an export has been attempted.
            WinSkattMain.Instance.DatumSattAnstand = false;
            Mouse.SetCursor(Cursors.Arrow);
            LoadingDlg.ForceClose();
            if (result)
            {
                // The send dialog gets the export folder. If it is not cancelled, the address
                // stored in the registry is opened with the system's default handler, but only
                // when that address is non-empty.
                ExportSRUDialog.Open(exportFolder, false, true);
                if (!ExportSRUDialog.Cancel)
                {
                    string skatteverketAdress = this.GetRegValue("Software\\BL\\winsystem\\internet\\skatteverketAdress", "");
                    if (!string.IsNullOrEmpty(skatteverketAdress))
                    {
                        System.Diagnostics.Process.Start(skatteverketAdress);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads a string value under HKEY_CURRENT_USER through ModifyRegistry. A missing value is
        /// returned as an empty string, never null. The value is read twice when it exists.
        /// </summary>
        public string GetRegValue(string subKey, string key)
        {
            ModifyRegistry modifyRegistry = new ModifyRegistry();
            modifyRegistry.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
            modifyRegistry.SubKey = subKey;
            if (modifyRegistry.Read(key) == null)
            {
                return "";
            }
            return modifyRegistry.Read(key);
        }

        /// <summary>
        /// Writes under whatever base key the caller set on reg. ExportbyraAnstand sets CurrentUser
        /// before calling.
        /// </summary>
        private void SetRegValue(ModifyRegistry reg, string subkey, string key, string value)
        {
            reg.SubKey = subkey;
            reg.Write(key, value);
        }

        /// <summary>
        /// Each detail lives in its own subkey, and the value names do not always match the subkey
        /// names ("postnr", "ort", "gata", "epost"). Spaces are removed from the postal code, so
        /// "123 45" becomes "12345".
        /// </summary>
        private void GetSruBas(ref string organisationsnummer, ref string foretag, ref string gatuadress, ref string postnummer, ref string postort, ref string avdelning, ref string namn, ref string epost, ref string telefon, ref string fax)
        {
            organisationsnummer = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\organisationsnummer", "organisationsnummer");
            foretag = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\foretag", "foretag");
            postnummer = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\postnummer", "postnr").Replace(" ", "");
            postort = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\postort", "ort");
            gatuadress = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\gatuadress", "gata");
            avdelning = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\avdelning", "avdelning");
            namn = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\namn", "namn");
            epost = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\email", "epost");
            telefon = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\telefon", "telefon");
            fax = this.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\fax", "fax");
        }

        /// <summary>
        /// Calculates the anskaffningspris of a specific share, taking the specified depa into account
        /// (if it is not "Visa alla depåer"), and the time interval specified in fromDate and toDate.
        /// </summary>
        /// <param name="Name">The name of the share to calculate anskaffningpris for.</param>
        /// <param name="depaToShow">The depa to check for transactions.</param>
        /// <param name="fromDate">From date.</param>
        /// <param name="toDate">To date.</param>
        /// <returns>The anskaffningspris for the share.</returns>
        public double CalculateAnskaffningsPris(ref double noOfStocks, string Name, string depaToShow, string fromDate, string toDate, double proc, ref bool show, ref string lastTransactionDate) {
            // Walks the share's transactions in date and time order and keeps a running holding
            // (noOfStocks), a total cost (anskaffning) and an average cost per share (genomsnitt).
            // The holding is passed by ref, so the caller's starting count affects the result and
            // receives the final count. The proc argument is overwritten for every row.
            double genomsnitt = 0;
            double anskaffning = 0;

            // Single quotes are doubled for the DataTable filter syntax. Without wildcards, LIKE
            // matches the whole name.
            string nameValue = (Name ?? "").Replace("'", "''");
            string selectString = "Namn LIKE '" + nameValue + "'";
            // Any depot text containing "Visa alla depåer" means every depot is included.
            // Otherwise rows must also match the given depot.
            if (!depaToShow.Contains("Visa alla depåer")) selectString = "Namn LIKE '" + nameValue + "' AND Depa LIKE '" + depaToShow.Replace("'", "''") + "'";
            string sortString = "Datum ASC, Tid ASC";

            DataRow[] foundRows = null;
            // Any exception from reading or filtering the table returns 0 and leaves every ref
            // argument unchanged.
            try {
                foundRows = this.TableModel.GetTable("Transaktioner").Select(selectString, sortString);
            } catch (Exception) {
                return 0;
            }           

            foreach (DataRow row in foundRows) {
                // Columns are read by position: 3 date, 4 action, 6 quantity, 12 the amount added
                // to cost, 13 the value difference used for split with redemption, and 32 the
                // percentage.
                string aktionen = row.ItemArray[4].ToString();
                string datum = row.ItemArray[3].ToString();
                // Dots are turned into commas before parsing, so a quantity of "1.5" reaches
                // StringToDouble as "1,5".
                double curAntal= FormatString.StringToDouble(row.ItemArray[6].ToString().Replace(".", ","));
                double courtage = FormatString.StringToDouble(row.ItemArray[12].ToString());
                double vardeDiff = FormatString.StringToDouble(row.ItemArray[13].ToString());
                // Dates written with hyphens become eight-digit numbers, so later dates compare as
                // larger. A from, to or last date that parses to 0 counts as "no limit" or "none
                // yet".
                long transactionDate = FormatString.StringToLong(datum.Replace("-", ""));
                long lastDateLong = FormatString.StringToLong(lastTransactionDate.Replace("-", ""));
                long fromDateLong = FormatString.StringToLong(fromDate.Replace("-", ""));
                long toDateLong = FormatString.StringToLong(toDate.Replace("-", ""));
                proc = 1.0;
                double.TryParse(row.ItemArray[32].ToString(), out proc);
                // The percentage becomes a share of one: 50 gives 0.5. An unparsable, zero or
                // negative value makes TryParse's result fall back to 1.0, meaning the full
                // quantity.
                proc = proc / 100.0 > 0 ? proc / 100.0 : 1.0;

                // Both range ends are inclusive. Rows outside the range change nothing, not even
                // show or lastTransactionDate.
                if (fromDateLong <= transactionDate || fromDateLong == 0) {
                    if (toDateLong >= transactionDate || toDateLong == 0) {
                        show = true;
                        // lastTransactionDate ends up as the latest in-range date seen in this
                        // call or in earlier calls that share the same variable.
                        if ((transactionDate > lastDateLong) || lastDateLong == 0) lastTransactionDate = datum;
                        // These actions increase the holding. "Split kombinerad med inlösen"
                        // counts here only for names containing "Inlösen"; for other names it is
                        // handled in the sell branch.
                        if (aktionen == "Köp" || aktionen == "Split" || aktionen == "Avknoppning" || aktionen == "N" || aktionen == "IB" || aktionen == "Fondemission" || ((aktionen == "Split kombinerad med inlösen") && Name.Contains("Inlösen"))) {
                            // Split quantities keep their sign, so a negative split lowers the
                            // holding. Every other increase uses the absolute quantity.
                            if (aktionen != "Split") {
                                curAntal = Math.Abs(curAntal) * proc;
                            } else {
                                curAntal = curAntal * proc;
                            }
                            courtage = courtage * proc;
                            // When the holding was zero before this row, both cost figures restart
                            // from zero, so earlier closed positions do not carry over.
                            if (noOfStocks == 0) {
                                anskaffning = 0;
                                genomsnitt = 0;
                            }
                            noOfStocks += curAntal;
                            noOfStocks = CTMath.RoundDecimals(4, noOfStocks);
                            
                            if (noOfStocks != 0) {
                                // For example, buying 100 with an amount of 5000 on an empty
                                // holding gives anskaffning 5000 and genomsnitt 50.000. An
                                // Avknoppning with zero quantity instead sets the cost to that
                                // row's amount, with the average rounded to two decimals.
                                if (aktionen != "Avknoppning" || curAntal != 0) {
                                    genomsnitt = Math.Round((anskaffning + courtage) / noOfStocks, 3);
                                    anskaffning = anskaffning + courtage;
                                } else {
                                    genomsnitt = Math.Round(courtage / noOfStocks, 2);
                                    anskaffning = courtage;
                                }
                            }
                        } else if (aktionen == "Sälj" || aktionen == "Split kombinerad med inlösen") {
                            // A sale removes cost at the current average. Selling 40 of 100 shares
                            // at average 50 leaves 60 shares and anskaffning 5000 − 50 × 40 =
                            // 3000, while the average stays 50.
                            if (aktionen == "Sälj") {
                                noOfStocks = (noOfStocks - Math.Abs(curAntal) * proc);
                                noOfStocks = CTMath.RoundDecimals(4, noOfStocks);
                                anskaffning = anskaffning - genomsnitt * Math.Abs(curAntal) * proc;

                            } else {
                                // Cost is rebuilt from the holding before the redemption. With 60
                                // shares at average 50, a value difference of 600 and proc 1,
                                // anskaffning becomes 2400 and genomsnitt 40, and only then is the
                                // redeemed quantity subtracted.
                                anskaffning = (noOfStocks * genomsnitt - vardeDiff) * proc;
                                genomsnitt = Math.Round(anskaffning / noOfStocks,2);
                                noOfStocks = (noOfStocks - Math.Abs(curAntal) * proc);
                                noOfStocks = CTMath.RoundDecimals(4, noOfStocks);
                            }
                        }
                        

                    }
                }

            }
            // Only the remaining total cost is returned. The average is not passed back to the
            // caller.
            return anskaffning;
        }

        /// <summary>
        /// Every dialog is registered with the dialog initialize manager. Only form number 3 also
        /// gets a title here.
        /// </summary>
        public override void InitializeDialog(Window dialog, long formNo)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(dialog);
            if (formNo == 3L)
            {
                dialog.Title = "Basuppgifter (F1=Hjälp)";
                return;
            }
        }

        #region -Columns-
        /// <summary>
        /// Restores fixed default values for the column settings kept in the application data.
        /// AppData must be a WinSkattAppData, or the cast throws.
        /// </summary>
        public void ResetColumns()
        {
            ((WinSkattAppData)base.AppData).Beteckning = 125;
            ((WinSkattAppData)base.AppData).Aktuellt_Antal = 75;
            ((WinSkattAppData)base.AppData).Anskaffningspris = 85;
            ((WinSkattAppData)base.AppData).Marknadsvarde = 85;
            ((WinSkattAppData)base.AppData).Kursdatum = 70;
            ((WinSkattAppData)base.AppData).Forandring_Kr = 85;
            ((WinSkattAppData)base.AppData).Forandring_Procent = 80;
            ((WinSkattAppData)base.AppData).Genomsnitt_Ansk = 0;
        }
        #endregion

        #region -Mapp INI-
        /// <summary>
        /// Reads "key;value" lines from the INI file under the common application data folder. Only
        /// the seven known keys overwrite their ref arguments, so a missing file or key leaves the
        /// caller's values unchanged, and with duplicate keys the last one wins.
        /// </summary>
        public void GetMapparINI(ref string dataMapp, ref string sieMapp, ref string pdfMapp, ref string pathIntern, ref string pathExtern, ref string pathAlla, ref string pathLicens)
        {
            string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\BLS";

            if (System.IO.File.Exists(System.IO.Path.Combine(folderPath + @"\bls2017.ini"))) {
                StreamReader sr = new StreamReader(System.IO.Path.Combine(folderPath + @"\bls2017.ini"), System.Text.Encoding.Default);
                string line = null;
                line = sr.ReadLine();
                string[] changeFolder = null;
                while (line != null)
                {
                    if (line.Length != 0 && line.Contains(";"))
                    {
                        line = line.Trim();
                        changeFolder = line.Split(';');
                        // A line with more than one semicolon splits into more than two parts and
                        // is ignored. A value that itself contains ';' is therefore never read
                        // back.
                        if (changeFolder != null && changeFolder.Length == 2)
                        {
                            if (changeFolder[0] == "data") dataMapp = changeFolder[1];
                            else if (changeFolder[0] == "sie") sieMapp = changeFolder[1];
                            else if (changeFolder[0] == "pdf") pdfMapp = changeFolder[1];
                            else if (changeFolder[0] == "intern") pathIntern = changeFolder[1];
                            else if (changeFolder[0] == "extern") pathExtern = changeFolder[1];
                            else if (changeFolder[0] == "alla") pathAlla = changeFolder[1];
                            else if (changeFolder[0] == "licens") pathLicens = changeFolder[1];
                        }
                    }
                    line = sr.ReadLine();

                }
                sr.Close();
            }
        }

        /// <summary>
        /// Overwrites the INI file with all seven keys, in the same "key;value" form GetMapparINI
        /// reads. The target folder must already exist, or creating the StreamWriter throws.
        /// </summary>
        public void SetMapparINI(string dataMapp, string sieMapp, string pdfMapp, string pathIntern, string pathExtern, string pathAlla, string pathLicens)
        {
            string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\BLS";
            StreamWriter sw = new StreamWriter(System.IO.Path.Combine(folderPath + @"\bls2017.ini"), false, System.Text.Encoding.Default);
            sw.WriteLine("data;" + dataMapp);
            sw.WriteLine("sie;" + sieMapp);
            sw.WriteLine("pdf;" + pdfMapp);
            sw.WriteLine("intern;" + pathIntern);
            sw.WriteLine("extern;" + pathExtern);
            sw.WriteLine("alla;" + pathAlla);
            sw.WriteLine("licens;" + pathLicens);
            sw.Close();
        }
        #endregion

        /// <summary>
        /// This property returns the singleton instance of the
        /// WinSkattMain class. If the instance does not exist, it will 
        /// be created.
        /// </summary>
        public static WinSkattMain Instance
        {
            get
            {
                // Created on first access, and at that moment also registered as the core layer's
                // MainCore instance, so both references point to the same object.
                if (instance == null) {
                    instance = new WinSkattMain();
                    CoreMain.MainCore.Instance = instance; // The main class on the core layer is also linked to this singleton instance.
                }
                return instance;
            }
        }

        
        /// <summary>
        /// If you need to access any form using the GetField method but don't need to use
        /// the form object returned by the GetForm() methods, use this property since it holds
        /// an initialized form.         
        /// </summary>
        public WinSkattFormWorksheet AnyForm
        {
            // Created lazily with dummy page number 0 and copy 1, so that SetField, GetField and
            // GetXField without a copy number use copy 1 of the form.
            get
            {
                if (anyForm == null) {
                    anyForm = new WinSkattFormWorksheet(0, 1);
                }
                return anyForm;
            }
            // Assigning null makes the next get create a fresh worksheet with page 0 and copy 1.
            set
            {
                anyForm = value;
            }
        }             

        /// <summary>
        /// Plain accessor over activeForm with no checks. Whatever is assigned, including null, is
        /// returned as is.
        /// </summary>
        public WinSkattForm ActiveForm 
        { 
            get {
                return activeForm;
            } set {
                activeForm = value;
            }
        }

        /// <summary>
        /// Holds the form shown in a dialog separately from ActiveForm, with the same unchecked get
        /// and set.
        /// </summary>
        public WinSkattForm ActiveFormDialog 
        { 
            get {
                return activeFormDialog;
            } set {
                activeFormDialog = value;
            }
        }




    }    
}
