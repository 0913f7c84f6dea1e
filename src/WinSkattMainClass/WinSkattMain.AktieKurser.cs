/*
 * Backs up declaration files, names files, styles the main window and handles share prices and
 * crashes for the tax application's main window. File names are built from the customer number,
 * name and personal number, each taken from the arguments or else from the current BasInfo.
 * Unhandled exceptions can upload a zipped crash report over FTP and offer to restart, either
 * empty or from the newest internal backup. Share prices come from two semicolon-separated files
 * downloaded over FTP into a temporary folder. Those files are joined through two keyed
 * DataTables, the prices are written into the "Vardepapper" table, and the files are then deleted.
 * The remaining helpers classify identity numbers by digit position, fill a case-handler combo box
 * from the database and registry, and query the securities table.
 */
namespace WinSkattMainClass {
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
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using ActiproSoftware.Windows.Controls.Editors;
    using CommonWinSkattFunctions;
    using CoreSharedResources.Dialogs;
    using CoreWarningManager;
    using CoreFileSerializer;
    using CoreBotManager;
    using CoreSharedConstants;
    using CoreMainForm;
    using CoreMain;
    using CoreImportExport;
    using CoreTableModel;
    using CoreFormModel;
    using WinSkattDialogs;
    using WinSkatt;
    using WinSkattInfo;
    using System.Windows.Controls.Primitives;
    using System.Net;
    using CoreInfo;
    using FTPLib;
    using CoreUtilities;

    public partial class WinSkattMain : MainCore {
        /// <summary>
        ///  Backups all files
        /// </summary>
        public static void BackupAllFiles() {
            // Both folders come from the current user's registry, under two different subkeys. The
            // check below calls Length on both values, so the reads are expected to return
            // strings.
            ModifyRegistry modifyRegistry = new ModifyRegistry() { BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser, SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data" };
            string sourcePath = modifyRegistry.Read("data");

            modifyRegistry.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\backupextern";
            string targetPath = modifyRegistry.Read("backupexternall");

            try {
                // The backup runs only when both paths are non-empty and differ as plain strings.
                // The same folder written with a different case or a trailing backslash still
                // passes this test.
                if (sourcePath.Length > 0 && targetPath.Length > 0 && sourcePath != targetPath) {
                    if (!Directory.Exists(targetPath)) {
                        Directory.CreateDirectory(targetPath);
                    }

                    DirectoryInfo source = new DirectoryInfo(sourcePath);

                    // The wait cursor is reset to the arrow only on success. An exception jumps
                    // straight to the catch below.
                    Mouse.SetCursor(Cursors.Wait);

                    // Only files directly in the source folder are enumerated, not subfolders.
                    // Files are kept when the full path ends with ".sk7".
                    foreach (string fileName in Directory.GetFiles(sourcePath)) {
                        if (fileName.EndsWith(".sk7")) {
                            FileInfo srcFile = new FileInfo(fileName);
                            // The target path is made by replacing the source folder text with the
                            // target folder plus a backslash. For example, "C:\Data\a.sk7" with
                            // target "D:\Bak" becomes "D:\Bak\\a.sk7". FileInfo collapses the
                            // doubled separator to "D:\Bak\a.sk7".
                            FileInfo targetFile = new FileInfo(fileName.Replace(sourcePath, targetPath + "\\"));

                            // Overwrite is true, so an earlier copy with the same name in the
                            // target folder is replaced.
                            System.IO.File.Copy(srcFile.FullName, targetFile.FullName, true);
                        }
                    }

                    Mouse.SetCursor(Cursors.Arrow);

                    QuickMessage.Show("Alla deklarationsfiler i mappen:\n" + sourcePath + "\nHar kopierats till:\n" + targetPath + ".", "Säkerhetskopiering", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Accept);
                } else {
                    QuickMessage.Show("Kontrollera att både mapp som ska sparas samt den mapp som säkerhetskopiorna ska sparas till är angivna!", "Säkerhetskopiering", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Exclamation);
                }
            } catch (Exception) {
                // Any failure gives one generic error, including a missing folder, denied access
                // or a read-only file. Files copied before the failure stay in the target folder.
                QuickMessage.Show("Ett fel inträffade. Var god kontrollera att sökvägarna har skrivrättigheter och att dokumentfilerna inte är skrivskyddade!", "Säkerhetskopiering", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Error);
            }
        }

        /// <summary>
        /// Returns an empty list when no form is active; otherwise the list holds only the active
        /// form's canvas.
        /// </summary>
        public override List<object> GetDebugInfoVariables() {
            List<object> variables = new List<object>();

            if (ActiveForm != null) {
                variables.Add(ActiveForm.Canvas);
            }

            return variables;
        }

        /// <summary>
        /// Should update tab item to worksheet status
        /// </summary>
        /// <param name="aForm">The a form.</param>
        public void UpdateTabItemToWorksheetStatus(Form aForm) {
            // Forwards the form's number and multiplicity number to the overload below.
            this.UpdateTabItemToWorksheetStatus(aForm.FormNo, aForm.MultNo);
        }

        /// <summary>
        /// Should update tab item to worksheet status
        /// </summary>
        public override void UpdateTabItemToWorksheetStatus(long formNo, long multNo) {
            string serie = "";
            // Only forms in the FORMS series get their tab updated, with the "form_tab" key. Every
            // other series returns without calling the base method.
            switch ((FormInformation.FormInfo.Serie)ApplicationInfo.FormInfo.GetSerie(formNo)) {
                case FormInformation.FormInfo.Serie.FORMS:
                    serie = "form_tab";
                    break;
                default:
                    return;
            }

            base.UpdateTabItemToWorksheetStatus(formNo, multNo, serie);
        }

        /// <summary>
        /// Returns the current canvas
        /// </summary>
        public override System.Windows.Controls.Canvas GetCurrentCanvas() {
            if (this.ActiveForm != null) {
                return this.ActiveForm.Canvas;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Canvas contain path param
        /// </summary>
        /// <returns>True if contain</returns>
        public override bool CanvasContainPathParam(long formNo) {
            // Reports path parameters only for the FORMS series, so the result matches the series
            // check in UpdateTabItemToWorksheetStatus.
            switch ((FormInformation.FormInfo.Serie)ApplicationInfo.FormInfo.GetSerie(formNo)) {
                case FormInformation.FormInfo.Serie.FORMS:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the file name
        /// </summary>
        public override string GetFileName(string fileType, string aCustomNo = null, string aName = null, string aPersonNo = null, string aRakenAr = null) {
            // Each part of the name comes from its argument when that argument is non-null, and
            // otherwise from BasInfo. Null therefore means "use the current data", while an empty
            // string means "leave this part out". Non-empty parts get a leading space so they can
            // be joined directly.
            string customNo_temp = "";
            string name_temp = "";
            string result = "";
            string personNumber = "";
            string personNoYear = "";

            // When the customer number is known it becomes " number". Without one, type "3" gets
            // the literal placeholder "Kundnummer". Other types get a single space, unless both
            // the name and the personal number are empty, in which case they get "".
            if (aCustomNo == null) {
                if (base.BasInfo.CustomNo.Length != 0) {
                    customNo_temp = " " + base.BasInfo.CustomNo;
                } else {
                    switch (fileType) {
                        case "3":
                            customNo_temp = "Kundnummer";
                            break;
                        default:
                            if (base.BasInfo.Name.Length == 0 && base.BasInfo.PersonNo.Length == 0) {
                                customNo_temp = "";
                            } else {
                                customNo_temp = " ";
                            }
                            break;
                    }
                }
            } else if (aCustomNo.Length != 0) {
                customNo_temp = " " + aCustomNo;
            } else {
                // The customer number was passed explicitly as empty. An empty result here needs
                // both aName and aPersonNo passed explicitly as empty; a null for either of them
                // gives a single space.
                switch (fileType) {
                    case "3":
                        customNo_temp = "Kundnummer";
                        break;
                    default:
                        if (aName != null && aName.Length == 0 && aPersonNo != null && aPersonNo.Length == 0) {
                            customNo_temp = "";
                        } else {
                            customNo_temp = " ";
                        }
                        break;
                }
            }

            // The name part stays empty when neither the argument nor BasInfo supplies a name.
            if (aName == null) {
                if (base.BasInfo.Name.Length != 0) {
                    name_temp = " " + base.BasInfo.Name;
                }
            } else if (aName.Length != 0) {
                name_temp = " " + aName;
            }

            if (aPersonNo == null) {
                if (base.BasInfo.PersonNo.Length != 0) {
                    personNumber = base.BasInfo.PersonNo.Replace("-", "");

                    // personNoYear is the first eight digits after hyphens are removed, for
                    // example "19900215-1234" gives "19900215". A number of seven digits or fewer
                    // is kept whole.
                    if (personNumber.Length > 7) {
                        personNoYear = personNumber.Substring(0, 8);
                    } else {
                        personNoYear = personNumber;
                    }

                    // personNumber is then replaced by a space plus the original hyphenated form.
                    // The digits-only value survives only in personNoYear.
                    personNumber = " " + base.BasInfo.PersonNo;
                }
            } else if (aPersonNo.Length != 0) {
                personNumber = aPersonNo.Replace("-", "");

                if (personNumber.Length > 7) {
                    personNoYear = personNumber.Substring(0, 8);
                } else {
                    personNoYear = personNumber;
                }

                personNumber = " " + aPersonNo;
            }

            // fileType chooses the layout, and unknown types return "". With person number
            // "19900215-1234", name "Test" and customer number "42": type "1" gives
            // "199002151234". Type "2" gives the fixed year followed by " 199002151234", keeping
            // the leading space. Type "4" gives "19900215-1234 Test 42" followed by the fixed "
            // besk" year suffix. Type "5" gives "Test 19900215-1234 42" with the same suffix.
            switch (fileType) {
                case "0":
                    result = personNoYear;
                    break;
                case "1":
                    result = personNumber.Trim().Replace("-", "");
                    break;
                case "2":
                    result = "2017" + personNumber.Replace("-", "");
                    break;
                case "3":
                    result = customNo_temp;
                    break;
                case "4":
                    result = personNumber.Trim() + name_temp + customNo_temp + " besk 2017";
                    break;
                case "5":
                    result = name_temp.Trim() + personNumber + customNo_temp + " besk 2017";
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Should setup web browser background brush
        /// </summary>
        public override void SetupWebBrowserBackgroundBrush(TabControl tabControl) {
            // A fixed opaque mid-grey brush is used, so it does not follow theme changes.
            tabControl.Background = new SolidColorBrush(Color.FromArgb(255, 126, 126, 126));
        }

        /// <summary>
        /// Should setup worksheet background brush
        /// </summary>
        public override void SetupWorksheetBackgroundBrush(ScrollViewer scrollViewer) {
            // A resource reference is set rather than a brush value, so the background updates
            // whenever the ribbon theme's window background resource changes.
            scrollViewer.SetResourceReference(ScrollViewer.BackgroundProperty, ActiproSoftware.Windows.Controls.Ribbon.Themes.RibbonCommonDictionary.WindowBackgroundBrushKey);
        }

        /// <summary>
        /// Should setup worksheet border brush
        /// </summary>
        public override void SetupWorksheetBorderBrush(TabControl tabControl) {
            tabControl.SetResourceReference(TabControl.BackgroundProperty, ActiproSoftware.Windows.Controls.Ribbon.Themes.RibbonCommonDictionary.WindowBackgroundBrushKey);
        }

        /// <summary>
        /// Should setup tab control with the correct brushes
        /// </summary>
        public override void SetupMainTabCtrlBrush(TabControl tabControl) {
            tabControl.Background = new SolidColorBrush(Color.FromArgb(255, 126, 126, 126));
            // Tag is given the same brush instance as Background. The web browser variant above
            // sets only Background.
            tabControl.Tag = tabControl.Background;
        }

        /// <summary>
        /// Initializes the popup menu
        /// </summary>
        public void InitializePopupMenu(int stepsize, long controlNoEnd, string[] items, params long[] controlNoList) {
            // Expands the single step size into one entry per control number before delegating.
            // For example, stepsize 10 with three controls gives {10, 10, 10}.
            long[] stepSizeArray = new long[controlNoList.Length];

            for (int i = 0; i < stepSizeArray.Length; i++) {
                stepSizeArray[i] = stepsize;
            }

            InitializePopupMenu(stepSizeArray, controlNoEnd, items, controlNoList);
        }

        /// <summary>
        /// Initializes the popup menu
        /// </summary> 
        public void InitializePopupMenu(long[] stepSizeArray, long controlNoEnd, string[] items, params long[] controlNoList) {
            // On forms whose series number is 1, the worksheet records the menu in the first of
            // its three unused slots. The arrays are stored as passed, not copied. Once all three
            // slots are used nothing more is recorded, but the menu is still initialized below.
            if (base.FormModel.GetForm(ActiveForm.FormNo, ActiveForm.MultNo).SerieNo == 1) {
                WinSkattFormWorksheet form = ActiveForm as WinSkattFormWorksheet;
                if (!form.PopupMenu1Used) {
                    form.PopupMenu1Elements = controlNoList;
                    form.PopupMenu1StepSize = stepSizeArray;
                    form.PopupMenu1EndElement = controlNoEnd;
                    form.PopupMenu1Used = true;
                } else if (!form.PopupMenu2Used) {
                    form.PopupMenu2Elements = controlNoList;
                    form.PopupMenu2StepSize = stepSizeArray;
                    form.PopupMenu2EndElement = controlNoEnd;
                    form.PopupMenu2Used = true;
                } else if (!form.PopupMenu3Used) {
                    form.PopupMenu3Elements = controlNoList;
                    form.PopupMenu3StepSize = stepSizeArray;
                    form.PopupMenu3EndElement = controlNoEnd;
                    form.PopupMenu3Used = true;
                }
            }

            // The active form's own popup setup runs for every form, whether or not a slot was
            // recorded.
            ActiveForm.InitializePopupMenu(stepSizeArray, controlNoEnd, items, controlNoList);
        }

        /// <summary>
        /// Sets the worksheet appearance status
        /// </summary>
        public override void SetWorksheetAppearanceStatus(WorksheetAppearanceEnum appearance) {
            // The order matters here. The new appearance must be stored before the zoom is
            // recomputed, and the main window's controls are refreshed last from that stored
            // status.
            base.WorksheetAppearance = appearance;

            base.UpdateZoom();

            WinSkattMainWindow.WorksheetAppearance_UpdateFromCurrentStatus();
        }

        /// <summary>
        /// Gets a formatted comment
        /// </summary>
        public string GetFormattedComment(string text, int maxCountLine) {
            // loop holds the position within the current line and starts at -1, so the first
            // character gets 0. A newline is inserted before the character whose position reaches
            // maxCountLine. For example, "abcdef" with 3 becomes "abc\ndef". Existing newlines
            // reset the count. The condition re-reads text.Length, so inserted characters are also
            // scanned. maxCountLine must be positive: with 0 the loop keeps inserting before the
            // same character and never ends.
            int loop = -1;

            for (int i = 0; i < text.Length; i++) {
                loop++;

                if (text[i] == '\n') {
                    loop = -1;
                } else if (loop == maxCountLine) {
                    text = text.Insert(i, "\n");
                    loop = -1;
                }
            }

            return text;
        }

        /// <summary>
        /// Checks if the form exist
        /// </summary>
        public bool HasForm(long formNo) {
            // A form counts as present when its first multiplicity number is non-zero.
            return ((base.FormModel.GetFirstMultNo(formNo) != 0) ? true : false);
        }

        /// <summary>
        ///  Opens the berakningshjalp window
        /// </summary>
        public override void OpenBerakningshjalp(TextBox target) {
            // Opens the Berakningshjalp window bound to the given text box.
            Berakningshjalp.Open(target);
        }

        /// <summary>
        /// Sets the ribbon window
        /// </summary>
        /// <param name="aMainWindow">The main window</param>
        public void SetRibbonWindow(ActiproSoftware.Windows.Controls.Ribbon.RibbonWindow aMainWindow) {
            // The main window is handed to the bot manager and the shared application root before
            // the base class registers it. Application tables are initialized next, and the
            // content folder is read last.
            global::CoreBotManager.CoreBotManager.MainWindow = aMainWindow;

            CoreSharedResources.ApplicationRoot.MainWindow = aMainWindow;

            base.SetMainWindow(aMainWindow);

            InitApplicationTables();

            this._contentDir = GetContentFolder;
        }

        /// <summary>
        /// Check if creation date for the temporary backup file is older than the interval set for internal backup 
        /// </summary>
        /// <param name="tmpLatestBackupFileName"> The full file path </param>
        private bool GetIfFileCreationDateOlderThanInterval(string tmpLatestBackupFileName) {
            // The stored interval is divided by 60000, so it is treated as milliseconds and turned
            // into minutes; 600000 gives 10 minutes. The method returns true when the file's
            // creation time plus the interval is at or after now, meaning the file was created
            // within the last interval. For example, a file created at 10:00 with a 10-minute
            // interval checked at 10:05 gives true.
            ModifyRegistry modifyRegistry = GetRegistry();

            modifyRegistry.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\installningar";
            double internInterval = Constants.GetInternInterval(modifyRegistry.Read("timeIntervalIntern")) / 60000d;
            FileInfo fileCreationDate = new FileInfo(tmpLatestBackupFileName);
            if (fileCreationDate.CreationTime.AddMinutes(internInterval) >= DateTime.Now) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Handle exception
        /// </summary>
        public void HandleException(DispatcherUnhandledExceptionEventArgs e, string userName, string password, string applicationName, string programVersion) {
            // Exceptions thrown from a method whose name contains "TryCatch" return at once. They
            // are not marked handled and do not exit the program.
            if (e.Exception.TargetSite.Name.Contains("TryCatch")) {
                return;
            }

            // The open document is unlocked before any dialog is shown.
            if (FileName != "") {
                FileUtilities.UnLockFile(FileName);
            }

            string tempDir = GetTemporaryFileDirectory();
            string msg = "";
            QuickMessage.ReturnValue ret = QuickMessage.ReturnValue.No;
            bool reportSent = true;

            // The report is offered only when the silent bot is not disabled. Otherwise the report
            // step is skipped and reportSent becomes false.
            if (!global::CoreBotManager.CoreBotManager.IsSilentBotDisabled()) {
                try {
                    // Two kinds of window are gathered: QuickMessage windows owned by the main
                    // window, and plain Window objects owned by the last owned window. Both checks
                    // use exact type matches. The windows are collected first and closed
                    // afterwards because closing a window changes the OwnedWindows collections
                    // being walked.
                    List<Window> windows = new List<Window>();
                    for (int i = 0; i < MainWindow.OwnedWindows.Count; i++) {
                        if (MainWindow.OwnedWindows[i].GetType() == typeof(QuickMessage)) {
                            windows.Add(MainWindow.OwnedWindows[i]);
                        }
                    }
                    if (MainWindow.OwnedWindows.Count > 0) {
                        for (int i = 0; i < MainWindow.OwnedWindows[MainWindow.OwnedWindows.Count - 1].OwnedWindows.Count; i++) {
                            if (MainWindow.OwnedWindows[MainWindow.OwnedWindows.Count - 1].OwnedWindows[i].GetType() == typeof(Window)) {
                                windows.Add(MainWindow.OwnedWindows[MainWindow.OwnedWindows.Count - 1].OwnedWindows[i]);
                            }
                        }
                    }

                    for (int i = 0; i < windows.Count; i++) {
                        windows[i].Close();
                    }
                    windows.Clear();

                    ret = QuickMessage.Show("Programmet har stött på ett problem och måste avslutas.\nVill du skicka en felrapport så att problemet kan lösas?", "", QuickMessage.Type.YesNo, QuickMessage.Image.Question, true);

                    if (ret == QuickMessage.ReturnValue.Yes) {
                        LoadingDlg.Open(100, false);
                        LoadingDlg.SetText("Ansluter till servern...");

                        string ftpServerIP = "ftp.crashreports.example";
                        string ftpUserName = userName;
                        string ftpPassword = password;
                        FTP ftpClient = new FTP();

                        // The connection uses the credentials passed in by the caller.
                        ftpClient.Connect(ftpServerIP, ftpUserName, ftpPassword);

                        // Progress runs 20 after connecting and 40 before the upload. The upload
                        // then fills the remaining 60 in proportion to the bytes sent. For
                        // example, 500 of 1000 bytes gives 0.5 × 60 + 40 = 70.
                        int currentElement = 20;

                        LoadingDlg.SetCurrentElement(currentElement);
                        LoadingDlg.SetText("Skapar filer att skicka...");

                        // The log goes to a fixed file name in the temporary folder. Any failure
                        // inside GetFullExceptionText is swallowed, so whatever text was built up
                        // to that point is still written.
                        StreamWriter fileStream = new StreamWriter(tempDir + @"\Exception Log.txt");

                        string exceptionText = "";
                        int level = 0;

                        try {
                            GetFullExceptionText(e.Exception, ref exceptionText, ref level, applicationName, programVersion);
                        } catch {
                        }

                        fileStream.Write(exceptionText);
                        fileStream.Close();

                        // The zip holds the open document if there is one, the exception log, and
                        // the bot file if it exists.
                        List<string> files = new List<string>();

                        try {
                            if (FileName != "") {
                                files.Add(FileName);
                            }
                        } catch {
                        }

                        files.Add(tempDir + @"\Exception Log.txt");

                        if (File.Exists(tempDir + @"\BotFile.bot")) {
                            files.Add(tempDir + @"\BotFile.bot");
                        }

                        // The zip name is the program version, two spaces, then the current date
                        // and time. Hyphens and colons in them become spaces, and both formats
                        // follow the current culture.
                        string zipFileName = tempDir + "\\" + programVersion + "  " + DateTime.Now.ToShortDateString().Replace("-", " ") + " " + DateTime.Now.ToLongTimeString().Replace(":", " ") + ".zip";

                        FileSerializer.CompressFiles(zipFileName, files, "");

                        files.Clear();

                        currentElement = 40;

                        LoadingDlg.SetCurrentElement(currentElement);
                        LoadingDlg.SetText("Skickar filen...");

                        string shortZipFileName = System.IO.Path.GetFileName(zipFileName);

                        ftpClient.OpenUpload(zipFileName, shortZipFileName);

                        // Upload chunks are sent until DoUpload returns zero or less. Each chunk
                        // updates the progress bar.
                        while (ftpClient.DoUpload() > 0) {
                            LoadingDlg.SetCurrentElement((int)((((double)(ftpClient.BytesTotal) / (ftpClient.FileSize)) * (100 - currentElement)) + currentElement));
                        }

                        LoadingDlg.SetText("Avslutar...");

                        ftpClient.Disconnect();

                        LoadingDlg.ForceClose();
                    } else {
                        reportSent = false;
                    }
                } catch {
                    // Any failure while closing windows, connecting, zipping or uploading ends
                    // here. It closes the loading dialog and marks the report as not sent.
                    QuickMessage.Show("Misslyckades med att skicka felrapporten.", "", QuickMessage.Type.OK, QuickMessage.Image.Exclamation, true);
                    LoadingDlg.ForceClose();
                    reportSent = false;
                }
            } else {
                reportSent = false;
            }

            // The restart prompt's wording depends on whether the report question was shown.
            // "Felrapport skickad." is added in front only when the upload finished.
            msg = "Programmet kommer nu att avslutas, vill du att programmet skall startas om?";

            if (global::CoreBotManager.CoreBotManager.IsSilentBotDisabled()) {
                msg = "Programmet har stött på ett problem och måste avslutas.\nVill du att programmet skall startas om?";
            }
            if (reportSent) {
                msg = msg.Insert(0, "Felrapport skickad.\n");
            }


            ret = QuickMessage.Show(msg, "", QuickMessage.Type.YesNo, QuickMessage.Image.Warning, true);

            if (ret == QuickMessage.ReturnValue.Yes) {
                bool openNewEmptyProgram = true;

                // The dialog object is used only to find the newest backup in the configured
                // backup folder and is closed right away. An empty name means no backup was found,
                // and the program then restarts empty.
                InternExternBackupDlg backupDlg = new InternExternBackupDlg { BackupFolder = Instance.BasInfo.BackupFolderPath };
                string latestBackupFileName = backupDlg.GetLatestBackupFileName();
                backupDlg.Close();

                if (latestBackupFileName != "") {
                  
                        DateTime saveDate = File.GetLastWriteTime(latestBackupFileName);
                        msg = "";

                        // The extra warning is shown when the backup was not created within the
                        // internal backup interval.
                        if (GetIfFileCreationDateOlderThanInterval(latestBackupFileName) == false) {
                            msg = "Obs! Det finns en intern säkerhetskopia sparad med samma organisationsnummer som det företag du arbetat med, läs texten nedan noggrant för att avgöra om du verkligen vill läsa in kopian eller hellre vill börja om på nytt.\n\n";
                        }

                        // The date shown is the file's last write time, while the interval check
                        // above uses its creation time.
                        msg += "En säkerhetskopia med namnet \"" + System.IO.Path.GetFileName(latestBackupFileName) + "\" sparades " + saveDate.ToShortDateString() + " " + saveDate.ToLongTimeString() + ".\n" + "Vill du öppna säkerhetskopian?";

                        ret = QuickMessage.Show(msg, "", QuickMessage.Type.YesNo, QuickMessage.Image.Warning, true);

                        if (ret == QuickMessage.ReturnValue.Yes) {
                            openNewEmptyProgram = false;
                        }
                    }
              
                // Any answer other than Cancel starts a new instance. It gets no argument when it
                // should open empty, or the quoted backup path when the user chose to open the
                // backup.
                if (ret != QuickMessage.ReturnValue.Cancel) {
                    if (openNewEmptyProgram) {
                        System.Diagnostics.Process.Start(System.Windows.Forms.Application.ExecutablePath);
                    } else {
                        System.Diagnostics.Process.Start(System.Windows.Forms.Application.ExecutablePath, "\"" + latestBackupFileName + "\"");
                    }
                }
            }

            // Every path past the first check ends the same way: the temporary folder is deleted,
            // the event is marked handled, and the process exits with code 0.
            DeleteTempFolder();

            e.Handled = true;

            System.Environment.Exit(0);
        }

        /// <summary>
        /// Getting the latest Aktiekurser
        /// </summary>
        /// <param name="isHistoriskaKurser"></param>
        public bool GetAktieKurser(bool isHistoriskaKurser = false) {
            // Two files are fetched: the latest info snapshot and a quotes snapshot whose name
            // includes a yyMMdd date and a fixed suffix.
            List<string> files = new List<string>();
            string date;

            // In historic mode, cancelling the date dialog or picking no date returns false before
            // anything is downloaded.
            if (isHistoriskaKurser) {
                ChooseDateDlg.Open();

                if (ChooseDateDlg.Cancel == true) {
                    return false;
                }

                date = ChooseDateDlg.selectedTime;

                if (date.Length == 0) {
                    return false;
                }
            } else {
                // Without a chosen date, the most recent weekday before today is used.
                date = GetQuotesFileName();
            }

            files.Add("sse_info_snap.latest");
            files.Add("sse_quotes_snap." + date + ".1730");

            LoadingDlg.Open(100, false, "Hämtar aktiekurser...");

            try {
                // Each download replaces its remote name in files with the local path. A failed
                // download returns false at once, because DownloadAktieKursFile has already shown
                // the error and closed the loading dialog.
                for (int i = 0; i < 2; i++) {
                    LoadingDlg.SetCurrentElement(50);

                    string fileName = DownloadAktieKursFile(files[i]);

                    if (fileName == "") {
                        return false;
                    }
                    files[i] = fileName;
                }
                LoadingDlg.SetCurrentElement(75);

                UpdateAktuelltInnehav(files);

                // The notice is shown only while ShowBorsDlg is set. A No result clears the flag;
                // any other result keeps it set.
                if (((WinSkattAppData)Instance.AppData).ShowBorsDlg) {
                    if (QuickMessage.Show("Obs! Det totala anskaffningsvärdet innehåller alla värdepapper där du angett ett anskaffningspris då du registrerade köpet. Det totala marknadsvärdet innehåller enbart de marknadsvärden som antingen hämtats eller angetts manuellt (knappen Ange marknadsvärde).", "Börskurser", QuickMessage.Type.OK, QuickMessage.Image.Information, true, "DontShowSIXDlg") == QuickMessage.ReturnValue.No) {
                        ((WinSkattAppData)Instance.AppData).ShowBorsDlg = false;
                    } else {
                        ((WinSkattAppData)Instance.AppData).ShowBorsDlg = true;
                    }
                }

                LoadingDlg.SetText("Avslutar...");

                LoadingDlg.ForceClose();
            } catch {
                // This catches failures in reading, joining or updating, for example a line with
                // too few fields.
                QuickMessage.Show("Misslyckades med att hämta aktiekurser.", "", QuickMessage.Type.OK, QuickMessage.Image.Exclamation, true);
                LoadingDlg.ForceClose();
                return false;
            }

            return true;
        }

        public string GetTemporarySIXDirectory() {
            // The folder sits under the common documents folder, which is created if missing. The
            // temp subfolder below it is made by the download.
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments, System.Environment.SpecialFolderOption.Create) + "\\BL\\Temp\\SIX";
        }

        /// <summary>
        /// Download Aktiekurs file with the specified name
        /// </summary>
        /// <param name="file">The name of the file to download</param>
        /// <returns>File location on success otherwise empty string</returns>
        public string DownloadAktieKursFile(string file) {
            try {
                // Each call opens its own FTP request for one file, and KeepAlive is false so the
                // connection closes after the transfer.
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri("ftp://ftp.six.se/" + file));

                request.Credentials = new NetworkCredential("<SIX_FTP_USER>", "<SIX_FTP_PASSWORD>");

                request.KeepAlive = false;

                FtpWebResponse response = (FtpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();

                string directory = GetTemporarySIXDirectory();

                Directory.CreateDirectory(directory);

                string resultFileName = directory + "\\" + file;

                // FileMode.Create overwrites any earlier download with the same name. The response
                // is copied in 2048-byte chunks until a read returns 0.
                FileStream writer = new FileStream(resultFileName, FileMode.Create);

                int Length = 2048;
                byte[] buffer = new byte[Length];
                int bytesRead = responseStream.Read(buffer, 0, Length);

                while (bytesRead > 0) {
                    writer.Write(buffer, 0, bytesRead);
                    bytesRead = responseStream.Read(buffer, 0, Length);
                }

                writer.Close();
                response.Close();

                return resultFileName;
            } catch {
                // On any failure the method shows the message and closes the loading dialog
                // itself, then returns "". Callers only need to check for the empty string.
                QuickMessage.Show("Misslyckades med att hämta aktiekurser.", "", QuickMessage.Type.OK, QuickMessage.Image.Exclamation, true);
                LoadingDlg.ForceClose();
                return "";
            }
        }

        private string GetQuotesFileName() {
            // Sunday steps back two days and Monday three, so both land on the previous Friday.
            // Every other day, Saturday included, steps back one day.
            DayOfWeek weekDay = DateTime.Now.DayOfWeek;
            DateTime date = DateTime.Now;

            if (weekDay.ToString() == "Sunday") {
                date = date.AddDays(-2);
            } else if (weekDay.ToString() == "Monday") {
                date = date.AddDays(-3);
            } else {
                date = date.AddDays(-1);
            }

            // The result is six digits: two each for year, month and day.
            return date.ToString("yyMMdd");
        }

        /// <summary>
        /// Updates Aktuelltinnehav
        /// </summary>
        /// <param name="files">A list containing the files where the values resides in</param>
        private void UpdateAktuelltInnehav(List<string> files) {
            // quotes holds the instrument rows from the first file. aktiekurser holds the price
            // rows from the second file, keyed by Identitet, so each side can be found by key.
            DataTable quotes = new DataTable();

            quotes.Columns.Add("Identitet", typeof(string));
            quotes.Columns.Add("Instrument", typeof(string));
            quotes.Columns.Add("Listinformation", typeof(string));
            quotes.Columns.Add("Namn", typeof(string));
            quotes.Columns.Add("IsInkod", typeof(string));
            quotes.Columns.Add("Pris", typeof(string));
            quotes.Columns.Add("PrisHistoric", typeof(string));

            DataColumn[] primaryKeyColumnsQuotes = new DataColumn[1];
            // Quotes are keyed on column 4, IsInkod, and the Find on the next pass searches by the
            // same IsInkod value.
            primaryKeyColumnsQuotes[0] = quotes.Columns[4];

            quotes.PrimaryKey = primaryKeyColumnsQuotes;

            quotes.AcceptChanges();

            DataTable aktiekurser = new DataTable();

            aktiekurser.Columns.Add("Identitet", typeof(string));
            aktiekurser.Columns.Add("Tidsstämpel", typeof(string));
            aktiekurser.Columns.Add("Pris", typeof(string));

            DataColumn[] primaryKeyColumnsAktipfer = new DataColumn[1];
            primaryKeyColumnsAktipfer[0] = aktiekurser.Columns[0];

            aktiekurser.PrimaryKey = primaryKeyColumnsAktipfer;

            aktiekurser.AcceptChanges();

            string file1 = files[0];
            string file2 = files[1];

            if (System.IO.File.Exists(file1)) {
                // Lines are read as ISO-8859-1, split on ';' and read by fixed field position. A
                // line with fewer than 22 fields throws, and the exception is caught by
                // GetAktieKurser.
                using (StreamReader reader = new StreamReader(file1, Encoding.GetEncoding("ISO-8859-1"))) {
                    while (!reader.EndOfStream) {
                        string[] columns1 = reader.ReadLine().Split(';');

                        // The duplicate check runs before the instrument filter, so among lines
                        // with the same IsInkod the first one that passes the filter is kept. Pris
                        // and PrisHistoric start empty and are filled by the join below.
                        if (quotes.Rows.Find(columns1[21]) == null) {
                            DataRow row1 = quotes.NewRow();

                            row1[0] = columns1[1];
                            row1[1] = columns1[5];
                            row1[2] = columns1[8];
                            row1[3] = columns1[20];
                            row1[4] = columns1[21];
                            row1[5] = "";
                            row1[6] = "";

                            // Only the three listed instrument codes are added.
                            if (columns1[5] == "STO" || columns1[5] == "PREFUL" || columns1[5] == "PREFL") {
                                quotes.Rows.Add(row1);
                            }
                         
                        }
                    }
                }
            }

            if (System.IO.File.Exists(file2)) {
                using (StreamReader reader = new StreamReader(file2, Encoding.GetEncoding("ISO-8859-1"))) {
                    while (!reader.EndOfStream) {
                        string[] columns = reader.ReadLine().Split(';');

                        // Price rows are keyed on the first field, and the first line for each key
                        // wins. The timestamp keeps the first ten characters with hyphens removed,
                        // so "YYYY-MM-DD..." becomes "YYYYMMDD". The price comes from field 8.
                        if (aktiekurser.Rows.Find(columns[0]) == null) {
                            DataRow row = aktiekurser.NewRow();

                            row[0] = columns[0];
                            row[1] = columns[1].Substring(0, 10).Replace("-", "");
                            row[2] = columns[8];

                            aktiekurser.Rows.Add(row);
                        }
                    }
                }

                // Join step: each quote's Identitet is looked up among the price rows. A match
                // copies the price into Pris and the timestamp into PrisHistoric.
                for (int i = 0; i < quotes.Rows.Count; i++) {
                    DataRow findRow = aktiekurser.Rows.Find(quotes.Rows[i][0]);

                    if (findRow != null) {
                        quotes.Rows[i][5] = findRow[2];
                        quotes.Rows[i][6] = findRow[1];
                    }
                }

                // The member field Vardepapper is reassigned to the model table. Its column 2 is
                // matched against the quotes key IsInkod.
                Vardepapper = TableModel.GetTable("Vardepapper");

                for (int i = 0; i < Vardepapper.Rows.Count; i++) {
                    DataRow foundRow = quotes.Rows.Find(Vardepapper.Rows[i][2]);
                    if (foundRow != null) {
                        double price = 0;
                        // The period is turned into a comma before parsing with the current
                        // culture. A failed parse leaves 0, and that row is skipped.
                        double.TryParse(foundRow[5].ToString().Replace(".", ","), out price);

                        // Only positive prices are written. Column 9 receives the original price
                        // string, not the parsed number, and column 10 receives the timestamp.
                        if (foundRow != null && price > 0 && foundRow[4].ToString() == Vardepapper.Rows[i][2].ToString()) {
                            Vardepapper.Rows[i][9] = foundRow[5];
                            Vardepapper.Rows[i][10] = foundRow[6];
                        }
                    }
                }
            }

            // Cleanup runs only when the first file still exists. It deletes both files and then
            // the whole temporary folder recursively.
            if (System.IO.File.Exists(file1)) {
                System.IO.File.Delete(file1);
                System.IO.File.Delete(file2);
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(file1), true);
            }

            // The field is set to today's short date whether or not any price was updated.
            Instance.ActiveForm.SetField(750000611, DateTime.Now.ToShortDateString());
        }

        /// <summary>
        /// Set "Ansvarig handläggare" comboBox field
        /// </summary>
        /// <param name="cBoxHandlaggare">The "Ansvarig handläggare" base comboBox control</param>
        /// <param name="defaultHandlaggare">The default handläggare</param>
        /// <param name="add">The new handläggare to be added</param>
        public void SetHandlaggare(ref System.Windows.Controls.ComboBox cBoxHandlaggare, ref string defaultHandlaggare, string add = "") {
            // Without a generic database connection the method returns at once, leaving the combo
            // box and defaultHandlaggare unchanged.
            if (CoreDataBase.DataBase.GetGenericConnection(CoreDataBase.DataBase.GetDataBaseType()) == null) {
                return;
            }

            DataTable handlaggare = CoreDataBase.DataBase.GetHandlaggareList();

            ModifyRegistry modifyRegistry = Instance.GetRegistry(@"Software\BL\BL Klient\BL Klient Besk 2017\basuppgifter\defaulthandlaggare");

            defaultHandlaggare = "";
            defaultHandlaggare = modifyRegistry.Read("");

            int selectedIndex = 0;
            cBoxHandlaggare.Items.Clear();

            // A blank first item makes index 0 mean "no handler", which is also the result when
            // add is empty or not found.
            ComboBoxItem item = new ComboBoxItem();
            item.Content = "";
            cBoxHandlaggare.Items.Add(item);

            for (int i = 0; i < handlaggare.Rows.Count; i++) {
                DataRow row = handlaggare.Rows[i];

                item = new ComboBoxItem();
                item.Content = row.ItemArray[0];
                cBoxHandlaggare.Items.Add(item);

                // The index is shifted by 1 because of the blank first item. When a new entry is
                // added and sorted, the index is taken again from the sorted order.
                if (add == item.Content.ToString()) {
                    selectedIndex = i + 1;
                }
            }
            if (add != "") {
                item = new ComboBoxItem();
                item.Content = add;
                cBoxHandlaggare.Items.Add(item);

                // The sort applies to the combo box's view. IndexOf then returns the new item's
                // position in that sorted view, replacing any index found in the loop.
                cBoxHandlaggare.Items.SortDescriptions.Add(new SortDescription("Content", ListSortDirection.Ascending));
                selectedIndex = cBoxHandlaggare.Items.IndexOf(item);
            }

            cBoxHandlaggare.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Set "NoterasIWinKlient" field in the client application data
        /// </summary>
        /// <param name="orgNo">The organization nr</param>
        /// <param name="value">The affirm variable</param>
        public void SetCommunicationWithKlient(string orgNo, string value) {
            // Reads the application data row stored for this organization number under the
            // "winskatt" key, writes the value into NoterasIWinKlient, and saves the row back.
            DataRow rowWinSkatt = CoreDataBase.DataBase.GetAppData(orgNo, "winskatt");

            if (rowWinSkatt["NoterasIWinKlient"].ToString() != null) {
                rowWinSkatt["NoterasIWinKlient"] = value;

                CoreDataBase.DataBase.SetAppData(rowWinSkatt);
            }
        }

        /// <summary>
        /// Set "NoterasIWinKlient" field in the client application data
        /// </summary>
        /// <param name="orgNo">The organization nr</param>
        public void SetNoCommunicationWithKlient(string orgNo) {
            // Does the same as SetCommunicationWithKlient but always writes "0".
            DataRow rowWinSkatt = CoreDataBase.DataBase.GetAppData(orgNo, "winskatt");

            if (rowWinSkatt["NoterasIWinKlient"].ToString() != null) {
                rowWinSkatt["NoterasIWinKlient"] = "0";

                CoreDataBase.DataBase.SetAppData(rowWinSkatt);
            }
        }

        /// <summary>
        /// Gets the civil status with some rules (out tell you if other then "0")
        /// </summary>
        /// <returns>The civil status.</returns>
        public string GetCivilStand(bool isThisYear = true) {
            // All comparisons use a fixed income year. A DodsAr of 0 means no death year and gives
            // "0".
            double income_year = double.Parse("2017");

            if (Instance.BasInfo.DodsAr != 0) {
                if (Instance.BasInfo.DodsAr == income_year) {
                    return "AvliditUnderÅret";
                } else if (Instance.BasInfo.DodsAr > income_year - 4 && Instance.BasInfo.DodsAr < income_year) {
                    return "Dödsbo";
                } else if (Instance.BasInfo.DodsAr <= income_year - 4 && Instance.BasInfo.DodsAr < income_year) {
                    return "DödsboTidigare";
                }
            }

            return "0";
        }

        /// <summary>
        /// Determine if the personal identity number is a samordningsnummer
        /// </summary>
        /// <param name="pnr">The personal identity number</param>
        public bool IsSamordningsNr(string pnr) {
            // Compares the third and fifth characters by character code. For example, "850167" has
            // '0' ≤ '1' and '6' ≥ '6', so it gives true, while "850127" gives false because its
            // fifth character is '2'.
            if (pnr.Length > 5 && pnr[2] <= '1' && pnr[4] >= '6') {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determine if the organization number is a physicist
        /// </summary>
        /// <param name="orgNo">The organization id or personid</param>
        public bool GetIsFysiker(string orgNo) {
            // Hyphens and plus signs are removed, and only 10-character values are tested. The
            // third character is parsed as a digit, so a non-digit there throws FormatException.
            // For example, "8001011234" gives true (third digit 0) and "5561234567" gives false
            // (third digit 6).
            orgNo = orgNo.Replace("-", "");
            orgNo = orgNo.Replace("+", "");

            if (orgNo != null && orgNo.Length == 10) {
                if (int.Parse(orgNo[2].ToString()) <= 1) {
                    if (orgNo[2] == '0' || orgNo[2] == '1' || orgNo.StartsWith("10")) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determine if the organization number is GD
        /// </summary>
        /// <param name="orgNo">The organization number</param>
        public bool IsGD(string orgNo) {
            // After hyphens and plus signs are removed, true requires exactly ten characters
            // beginning with "302".
            orgNo = orgNo.Replace("-", "");
            orgNo = orgNo.Replace("+", "");

            if (orgNo != null && orgNo.Length == 10) {
                if (orgNo.StartsWith("302")) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determine if the organization number is a Dödsbo
        /// </summary>
        /// <param name="orgNo">The organization number</param>
        public bool IsDodsbo(string orgNo) {
            // After hyphens and plus signs are removed, true requires ten characters, a first
            // digit of 1 and a third digit of 2 or more. For example, "1234567890" gives true. A
            // non-digit in either position throws.
            orgNo = orgNo.Replace("-", "");
            orgNo = orgNo.Replace("+", "");

            if (orgNo != null && orgNo.Length == 10) {
                if (int.Parse(orgNo[0].ToString()) == 1) {
                    if (int.Parse(orgNo[2].ToString()) >= 2) {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool VardepapperExist(string Name) {
            DataTable Vardepapper = Instance.TableModel.GetTable("Vardepapper");

            // A null name is treated as empty, and single quotes are doubled for the filter
            // syntax, so "A'B" becomes "Namn LIKE 'A''B'". Wildcard characters in the name still
            // act as wildcards in LIKE.
            string criteria = "Namn LIKE '" + (Name ?? "").Replace("'", "''") + "'";

            try {
                if (Vardepapper.Select(criteria, "").Length == 0) {
                    return false;
                }
                return true;
            } catch (Exception) {
                // If the filter expression fails to evaluate, the name is reported as existing.
                return true;
            }
        }
    }
}
