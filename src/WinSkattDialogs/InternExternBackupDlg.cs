/*
 * A WPF dialog with an intern tab and an extern tab that lists, creates, renames, deletes and
 * picks backup copies (".sk7" files) of the open declaration file. InitBackupFolderPath reads the
 * tab's base folder from the current user's registry and joins it with a per-file subfolder kept
 * in WinSkattMain.Instance.BasInfo.BackupFolderPath. It stores the result in the shared field
 * backupFolder and then fills the tab's list. Every file action works on backupFolder and maps the
 * selected list index onto the newest-first order that GetBackupFileNames returns. NewCopyClicked
 * saves a temporary file through WinSkattMain, copies it into backupFolder under a date-and-time
 * name, and then trims old copies to a count held in the registry. The constructor pauses the main
 * timers, WindowUnLoaded calls StartTimer again, and a caller reads recoverFileName after the
 * dialog closes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

using CoreHelpManager;
using CoreSharedResources.Dialogs;
using CoreUtilities;

using Microsoft.Win32;

using WinSkattMainClass;

using ActiproSoftware.Windows.Controls.Ribbon.Controls;

using WinSkatt;
using WinSkatt.Guides.VerktygInstallningar;
using System.Windows.Forms;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for InternExternBackupDlg
    /// </summary>
    public partial class InternExternBackupDlg : Window
    {
        #region Variables...
        /// <summary>
        /// Holds the Canvas passed in by CanvasLoaded; the Canvas property reads and writes it.
        /// </summary>
        private Canvas canvas;
        /// <summary>
        /// Full path of the folder whose ".sk7" files are shown and changed. InitBackupFolderPath,
        /// MakeBackupFolderPath and GetLatestBackupFileName set it; every list and file action
        /// reads it and returns early when it is empty or missing on disk.
        /// </summary>
        string backupFolder = "";
        /// <summary>
        /// Name of the temporary save with its extension replaced by ".sk7". NewCopyClicked builds
        /// it and uses it as the last part of the default backup name.
        /// </summary>
        string fileName = "";
        /// <summary>
        /// Full path that WinSkattMain.SaveTempFile returned for the latest copy. NewCopyClicked
        /// copies it into backupFolder and then deletes it.
        /// </summary>
        string tempFileNameAndPath = "";

        /// <summary>
        /// True for the intern tab and false for the extern tab. It picks the registry key, the
        /// list box that gets filled and the copy limit used when trimming.
        /// </summary>
        bool isIntern = true;
        /// <summary>
        /// Full path of the backup the user chose to restore. It is set only by RecoverCopy when
        /// the selected file still exists, and the caller reads it after the dialog has closed.
        /// </summary>
        public string recoverFileName = "";
        /// <summary>
        /// Becomes false when creating the configured base folder throws. Later steps in
        /// InitBackupFolderPath then skip creating folders on that drive.
        /// </summary>
        public bool unitIsAvaliable = true;
        /// <summary>
        /// The constructor sets this to false before InitBackupFolderPath and back to true if that
        /// call fails. CanvasLoaded also sets it to true.
        /// </summary>
        public bool Cancel = true;
        #endregion

        #region Constructors and Destructors...
        //******************************************************************************
        //** InternExternBackupDlg  
        //******************************************************************************
        public InternExternBackupDlg(bool isInternCopy, bool showDialog)
        {
            // Any exception raised while building the dialog is caught and ignored here, so the
            // window can open only partly set up.
            try
            {
                // The tab flag is set through the property before InitializeComponent runs.
                // InitBackupFolderPath below sets it again from the same argument.
                IsIntern = isInternCopy;
                InitializeComponent();
                Topmost = true;
                WindowStartupLocation = WindowStartupLocation.CenterScreen;

                // Both main timers are paused while the dialog is open. StartTimer is called again
                // in WindowUnLoaded and in the failure branch just below.
                WinSkattMain.Instance.PauseTimer();
                WinSkattMain.Instance.PauseTimerExtern();

                // The dialog starts as not cancelled. It only becomes cancelled again if the
                // folder cannot be set up.
                Cancel = false;
                // When showDialog is false, an unreachable drive makes InitBackupFolderPath return
                // false at once. A declined folder name or a declined folder creation also makes
                // it return false.
                if (!InitBackupFolderPath(isInternCopy, showDialog))
                {
                    Cancel = true;
                    WinSkattMain.Instance.StartTimer("");
                    // The window closes from inside its constructor, and the caller can detect
                    // this through Cancel being true.
                    Close();
                    return;
                }

                //help text för knapparna i dlg
                #region help texts...
                ScreenTip screenTip = new ScreenTip();
                // This first ScreenTip is replaced at once by the next one and is never assigned
                // to a control.
                screenTip.Width = 350;
                screenTip.Description = "Här väljer du sökväg till den mapp där säkerhetskopian ska ligga";
                screenTip = new ScreenTip();
                screenTip.Width = 400;
                screenTip.Description = "Markera den fil i listan som du vill läsa in, den kommer därefter att skriva över din aktuella fil";
                // The same ScreenTip instance serves as the tooltip of both the intern button and
                // the extern button; each pair below does the same.
                Button_AterstallKopia.ToolTip = screenTip;
                Button_AterstallKopiaExtern.ToolTip = screenTip;

                screenTip = new ScreenTip();
                screenTip.Width = 300;
                screenTip.Description = "Tar en säkerhetskopia av den aktuella filen";
                btnNewCopy.ToolTip = screenTip;
                btnNewCopyExtern.ToolTip = screenTip;

                screenTip = new ScreenTip();
                screenTip.Width = 300;
                screenTip.Description = "Markera en fil i listan och ge den ett nytt namn";
                btnBenamning.ToolTip = screenTip;
                btnBenamningExtern.ToolTip = screenTip;

                screenTip = new ScreenTip();
                screenTip.Width = 300;
                screenTip.Description = "Markera en fil i listan och ta bort den";
                btnRemove.ToolTip = screenTip;
                btnRemoveExtern.ToolTip = screenTip;
                #endregion
                // The zoom manager is set up only when the window is meant to be shown.
                // WindowClosed removes it again.
                if (showDialog)
                {
                    GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
                }

            }
            catch
            {
            }

        }
        //******************************************************************************
        //** InternExternBackupDlg  
        //******************************************************************************
        public InternExternBackupDlg()
        {
        }
        #endregion Constructors and Destructors

        #region Event Handlers...
        //******************************************************************************
        //** WindowLoaded
        //******************************************************************************
        private void WindowLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Registers the window with the shared dialog initialization manager once WPF has
            // loaded it.
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }
        //******************************************************************************
        //** WindowUnLoaded
        //******************************************************************************
        private void WindowUnLoaded(object sender, RoutedEventArgs e)
        {
            // Calls StartTimer to pair with the pauses in the constructor, then detaches the list
            // and button handlers of both tabs.
            WinSkattMain.Instance.StartTimer("");
            ListBoxFiles.SelectionChanged -= this.ListBoxItem_Selected;
            // Removing a newly created RoutedEventHandler works because delegates compare equal
            // when their target and method match.
            btnNewCopy.Click -= new RoutedEventHandler(NewCopyClicked);
            btnBenamning.Click -= new RoutedEventHandler(ChangeFileNameClicked);
            btnRemove.Click -= new RoutedEventHandler(RemoveCopyClicked);

            ListBoxFilesExtern.SelectionChanged -= this.ListBoxItem_Selected;
            btnNewCopyExtern.Click -= new RoutedEventHandler(NewCopyClicked);
            btnBenamningExtern.Click -= new RoutedEventHandler(ChangeFileNameClicked);
            btnRemoveExtern.Click -= new RoutedEventHandler(RemoveCopyClicked);
        }
        //******************************************************************************
        //** CanvasLoaded
        //******************************************************************************
        public void CanvasLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Keeps the loaded canvas and sets the window title.
            this.Canvas = sender as System.Windows.Controls.Canvas;
            Title = "Säkerhetskopiering";
            // Cancel becomes true once the canvas has loaded, so it stays true unless later code
            // sets it to false.
            Cancel = true;
        }
        //******************************************************************************
        //** WindowInitialized
        //******************************************************************************
        private void WindowInitialized(object sender, EventArgs e)
        {
            // The dialog is owned by the most recently owned window of the main window, so it
            // stays above any dialog already open. If the main window owns no windows, the main
            // window itself becomes the owner.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }

        }
        //******************************************************************************
        //** WindowClosed
        //******************************************************************************
        private void WindowClosed(object sender, EventArgs e)
        {
            // Pairs with DialogZoomManager.Initialize in the constructor.
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }
        #endregion Event Handlers
        #region Methods...
        /// <summary>
        /// Finds the backup folder for the given tab, stores it in backupFolder, updates the tab's
        /// path label and its list, and returns whether backups can go on. It returns false when
        /// the base drive cannot be reached and showDialog is false, when the user declines to name
        /// the folder or enters an empty name, and when the user declines to create a missing
        /// folder or creating it fails. The tab, data and per-file paths it writes are shared
        /// through the registry and WinSkattMain.Instance.BasInfo.
        /// </summary>
        public bool InitBackupFolderPath(bool isIntern, bool showDialog = true)
        {
            // Syncs the tab flag with the argument, because SetListBox, called at the end, picks
            // its list box from it.
            this.isIntern = isIntern;

            // The first registry helper handles the tab's backup key. The second one reads the
            // data folder key, so changing SubKey on one does not affect the other.
            ModifyRegistry modifyRegistry = new ModifyRegistry();
            modifyRegistry.BaseRegistryKey = Registry.CurrentUser;


            ModifyRegistry modifyRegistry2 = new ModifyRegistry();
            modifyRegistry2.BaseRegistryKey = Registry.CurrentUser;

            string backupFolderPath = "";
            string backupKey = "backupintern";
            string dataPath = "";
            if (isIntern)
            {
                modifyRegistry.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupintern";

            }
            else
            {
                backupKey = "backupextern";
                modifyRegistry.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupextern";
            }

            // A missing registry value becomes an empty string, which means that no base folder is
            // configured yet.
            backupFolderPath = modifyRegistry.Read(backupKey) ?? "";
            modifyRegistry2.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
            dataPath = modifyRegistry2.Read("data");


            // The drive root is used only to name the drive in the error messages below.
            string root = backupFolderPath.Length != 0 ? Path.GetPathRoot(backupFolderPath) : "";

            //Check if disk is available (missing disk will give a DirectoryNotFoundException when calling Directory.Exists).
            unitIsAvaliable = true;
            try
            {
                // Creating the configured folder is also the test of whether its drive can be
                // reached.
                if (backupFolderPath.Length != 0 && !Directory.Exists(backupFolderPath))
                {
                    Directory.CreateDirectory(backupFolderPath);
                }
            }
            catch (Exception e)
            {
                unitIsAvaliable = false;
                // The checks compare exact types, so subclasses such as PathTooLongException get
                // the second, path-related message rather than the drive message.
                if (e.GetType() == typeof(DirectoryNotFoundException) || e.GetType() == typeof(IOException))
                {
                    QuickMessage.Show("Enheten " + root + " är ej tillgänglig.", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Stop, false);
                }
                else
                {
                    QuickMessage.Show("Kontrollera sökvägen " + root + ".", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Warning, false);
                }

                // When the dialog is to be shown, processing goes on with unitIsAvaliable false,
                // so the window can still open and show the path.
                if (!showDialog)
                {
                    return false;
                }
            }

            // An empty registry value means no folder has been configured. A folder named "Intern
            // Säkerhetskopiering" or "Extern Säkerhetskopiering" under the data folder is then
            // created and saved as the tab's root.
            if (backupFolderPath.Length == 0 && backupFolderPath != null)
            {
                // Example: a data path of "D:\Data" on the intern tab gives "D:\Data\Intern
                // Säkerhetskopiering".
                string defaultFolder = dataPath + (isIntern ? "\\Intern Säkerhetskopiering" : "\\Extern Säkerhetskopiering");
                Directory.CreateDirectory(defaultFolder);
                modifyRegistry.Write(backupKey, defaultFolder);
                backupFolderPath = defaultFolder;
            }
            // A base folder outside the data folder is forced to end in the tab's named subfolder.
            // This is a substring test, so any path that contains dataPath anywhere is left as it
            // is. Example: "E:\Backup" on the extern tab becomes "E:\Backup\Extern
            // Säkerhetskopiering".
            if (!backupFolderPath.Contains(dataPath) && backupFolderPath.Length != 0 && backupFolderPath != null)
            {
                if (isIntern)
                {
                    if (!backupFolderPath.Contains("Intern Säkerhetskopiering"))
                    {
                        backupFolderPath = backupFolderPath + "\\Intern Säkerhetskopiering";
                    }
                }
                else
                {
                    if (!backupFolderPath.Contains("Extern Säkerhetskopiering"))
                    {
                        backupFolderPath = backupFolderPath + "\\Extern Säkerhetskopiering";
                    }

                }
                // The extended path is written back to the registry even when the drive cannot be
                // reached. The folder is created, and the message shown, only when the drive can
                // be reached.
                if (!Directory.Exists(backupFolderPath))
                {
                    if (unitIsAvaliable)
                    {
                        Directory.CreateDirectory(backupFolderPath);
                    }
                    if (isIntern)
                    {
                        modifyRegistry.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupintern";
                        modifyRegistry.Write("backupintern", backupFolderPath);
                    }
                    else
                    {
                        modifyRegistry.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupextern";
                        modifyRegistry.Write("backupextern", backupFolderPath);
                    }
                    if (unitIsAvaliable)
                    {
                        QuickMessage.Show("Mappen " + backupFolderPath + " har skapats.");
                    }
                }
            }
            // BasInfo.BackupFolderPath holds the per-file subfolder. If it does not contain the
            // current base path, for example a stored extern subfolder while the intern tab is
            // open, it is cleared so that a branch below rebuilds it under the current base.
            if (!WinSkattMain.Instance.BasInfo.BackupFolderPath.Contains(backupFolderPath))
            {
                WinSkattMain.Instance.BasInfo.BackupFolderPath = "";
            }

            bool OK = true;
            // The user is asked to name the subfolder when there is no PersonNo and no stored
            // subfolder, or when PersonNo still contains the literal "XXXXXX-XXXX" and no
            // subfolder is stored.
            if ((WinSkattMain.Instance.BasInfo.PersonNo.Length == 0 && WinSkattMain.Instance.BasInfo.BackupFolderPath.Length == 0) || (WinSkattMain.Instance.BasInfo.PersonNo.Contains("XXXXXX-XXXX") && WinSkattMain.Instance.BasInfo.BackupFolderPath == ""))
            {
                // Invoke runs the prompts on the main window's thread and waits for them, so OK is
                // already set when it is checked after this block.
                WinSkattMain.Instance.MainWindow.Dispatcher.Invoke(new MethodInvoker(() =>
                {
                    if (QuickMessage.Show("Säkerhetskopieringsfunktionen kräver att du namnger den mapp där säkerhetskopian ska sparas. Normalt namnges den med det organisationsnummer som angetts i filen. Du har ej angett något organisationsnummer du måste därför namnge mappen manuellt.", "Säkerhetskopiering i FenraRex", QuickMessage.Type.OK, QuickMessage.Image.Warning) == QuickMessage.ReturnValue.OK)
                    {

                        InputDlg inputDlg = new InputDlg();
                        inputDlg.ShowDialog();
                        // An empty name from InputDlg, like any answer other than OK to the
                        // message, makes the method return false.
                        if (inputDlg.FileName.Length != 0)
                        {
                            // The typed name becomes the last path part. Example: base
                            // "D:\Data\Intern Säkerhetskopiering" and name "Bolaget" give
                            // "D:\Data\Intern Säkerhetskopiering\Bolaget".
                            backupFolder = backupFolderPath + "\\" + inputDlg.FileName;
                            WinSkattMain.Instance.BasInfo.BackupFolderPath = backupFolder;
                            if (unitIsAvaliable)
                            {
                                Directory.CreateDirectory(backupFolder);
                            }

                        }
                        else
                        {
                            OK = false;
                        }
                    }
                    else
                    {
                        OK = false;
                    }
                }));
            }
            else if (WinSkattMain.Instance.BasInfo.PersonNo.Length != 0 && WinSkattMain.Instance.BasInfo.BackupFolderPath.Length == 0)
            {
                backupFolder = backupFolderPath + "\\" + WinSkattMain.Instance.BasInfo.PersonNo;
                WinSkattMain.Instance.BasInfo.BackupFolderPath = backupFolderPath + "\\" + WinSkattMain.Instance.BasInfo.PersonNo;
                if (!Directory.Exists(backupFolder))
                {
                    if (unitIsAvaliable)
                    {
                        Directory.CreateDirectory(backupFolder);
                    }
                }
            }
            else if (WinSkattMain.Instance.BasInfo.BackupFolderPath.Length != 0)
            {
                backupFolder = WinSkattMain.Instance.BasInfo.BackupFolderPath;
                if (!Directory.Exists(backupFolder))
                {
                    if (unitIsAvaliable)
                    {
                        Directory.CreateDirectory(backupFolder);
                    }
                }
            }

            if (!OK)
            {
                return false;
            }

            // If the folder still does not exist but the drive can be reached, the user chooses:
            // Yes creates it, while No or Cancel makes the method return false.
            if (!Directory.Exists(backupFolder) && unitIsAvaliable)
            {
                WinSkattMain.Instance.MainWindow.Dispatcher.Invoke(new MethodInvoker(() =>
                {
                    QuickMessage.ReturnValue returnValue = QuickMessage.Show("Mappen: \n\n" + backupFolder + " \n\nexisterar inte. Den måste existera för att säkerhetskopieringen skall kunna fortsätta. Vill du skapa den nu?", "Skapa mapp", QuickMessage.Type.YesNoCancel, QuickMessage.Image.Question);
                    if (returnValue == QuickMessage.ReturnValue.Yes)
                    {
                        try
                        {
                            Directory.CreateDirectory(backupFolder);
                            // The folder is checked again after creation, so a call that returns
                            // without effect is still reported as a failure.
                            if (!Directory.Exists(backupFolder))
                            {
                                QuickMessage.Show("Fel vid skapande av mapp. Kontrollera dina rättigheter för angiven mapp.", "Fel vid skapande av mapp", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                                OK = false;
                            }
                            else
                            {
                                OK = true;
                            }
                        }
                        catch
                        {
                            QuickMessage.Show("Fel vid skapande av mapp. Kontrollera dina rättigheter för angiven mapp.", "Fel vid skapande av mapp", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                            OK = false;
                        }
                    }
                    else
                    {
                        OK = false;
                    }
                }));
            }
            // Only the path label and the list depend on backupFolder, and they are refreshed even
            // when OK is false.
            if (backupFolder != null)
            {
                string tempPath = "";//Kortad version av sökvägen som visas i dialogen
                ScreenTip st;
                // Paths longer than 65 characters are shortened for the label. index1 is the first
                // backslash among the first three characters, which is 2 for a path such as
                // "C:\…". index2 is the first backslash at or after half the length of the base
                // path backupFolderPath, so the label reads "C:\..." followed by the tail from
                // that backslash.
                if (backupFolder.Length > 65)
                {
                    int index1 = backupFolder.IndexOf(@"\", 0, 3);
                    int index2 = backupFolder.IndexOf(@"\", backupFolderPath.Length / 2);
                    tempPath = backupFolder.Substring(0, index1 + 1) + "..." + backupFolder.Remove(0, index2);
                }
                else
                {
                    tempPath = backupFolder;
                }
                // The tooltip always shows the full, unshortened path.
                st = new ScreenTip();
                st.Width = 450;
                st.Description = backupFolder;
                if (isIntern)
                {
                    // Doubled backslashes become single ones in the label text only; backupFolder
                    // itself keeps them.
                    LabelPath.Content = "Sökväg: " + tempPath.Replace(@"\\", @"\");
                    LabelPath.ToolTip = st;
                }
                else
                {
                    LabelPathExtern.Content = "Sökväg: " + tempPath.Replace(@"\\", @"\");
                    LabelPathExtern.ToolTip = st;
                }

                // SetListBox reads backupFolder and isIntern, both set above, so it must run after
                // them.
                SetListBox();


            }

            return OK;
        }
        //******************************************************************************
        //** MakeBackupFolderPath
        //******************************************************************************
        //Return the path to where backups have been made.
        public string MakeBackupFolderPath(bool isIntern)
        {
            ModifyRegistry modifyRegistry = new ModifyRegistry();
            modifyRegistry.BaseRegistryKey = Registry.CurrentUser;

            ModifyRegistry modifyRegistry2 = new ModifyRegistry();
            modifyRegistry2.BaseRegistryKey = Registry.CurrentUser;
            string backupFolderPath = "";
            string backupKey = "backupintern";
            string path = "";

            if (isIntern)
            {
                modifyRegistry.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupintern";
                backupFolderPath = modifyRegistry.Read(backupKey);
                // When the intern value is empty, the default folder is created under the data
                // path and saved. The extern branch below does the same for its own value.
                if (backupFolderPath.Length == 0 && backupFolderPath != null)
                {
                    modifyRegistry2.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
                    path = modifyRegistry2.Read("data");
                    Directory.CreateDirectory(path + "\\Intern Säkerhetskopiering");
                    modifyRegistry.Write("backupintern", path + "\\Intern Säkerhetskopiering");
                    backupFolderPath = path + "\\Intern Säkerhetskopiering";
                }

                // Both branches set the same window title.
                Title = "Säkerhetskopiering";
            }
            else
            {
                modifyRegistry.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupextern";
                backupFolderPath = modifyRegistry.Read("backupextern");
                if (backupFolderPath.Length == 0)
                {
                    modifyRegistry2.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
                    path = modifyRegistry2.Read("data");
                    Directory.CreateDirectory(path + "\\Extern Säkerhetskopiering");
                    modifyRegistry.Write("backupextern", path + "\\Extern Säkerhetskopiering");
                    backupFolderPath = path + "\\Extern Säkerhetskopiering";
                }

                Title = "Säkerhetskopiering";
                backupKey = "backupextern";
            }


            // The value is read again from the registry, so the result reflects any default folder
            // written just above.
            backupFolderPath = modifyRegistry.Read(backupKey);

            if (backupFolderPath.Length != 0)
            {
                if (isIntern)
                {
                    // An empty BasInfo.BackupFolderPath makes this return an empty string, even
                    // though the registry base is set.
                    backupFolder = WinSkattMain.Instance.BasInfo.BackupFolderPath;
                    return backupFolder;
                }
                else
                {
                    return backupFolder = backupFolderPath;
                }
            }
            else
            {
                // An empty registry value even after the default step gives an empty result, and
                // backupFolder is left unchanged.
                return "";
            }
        }
        //******************************************************************************
        //** ListBoxItem_Selected
        //******************************************************************************
        private void ListBoxItem_Selected(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event. Marking it handled keeps a list
            // selection from reaching SelectionChanged handlers on enclosing elements.
            e.Handled = true;
        }


        //******************************************************************************
        //** NewCopyClicked
        //******************************************************************************        
        public void NewCopyClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            bool mainWindowIsRunning = false;
            try
            {
                // The progress dialog is used only when the main window is present, active,
                // visible and not minimized; otherwise the temporary save runs without it.
                if (WinSkattMain.Instance.MainWindow != null &&
                    WinSkattMain.Instance.MainWindow.IsActive &&
                    WinSkattMain.Instance.MainWindow.IsVisible &&
                    WinSkattMain.Instance.MainWindow.WindowState != WindowState.Minimized)
                {
                    mainWindowIsRunning = true;
                }

                if (mainWindowIsRunning)
                {
                    // The progress step count grows with the table count. Example: 10 tables give
                    // (4 + 10) * 2 = 28 steps.
                    LoadingDlg.Open((4 + WinSkattMain.Instance.TableModel.TableList.Count) * 2, false, "Säkerhetskopia skapad");
                }

                // SaveTempFile writes the current data to a temporary file and returns its path.
                // This path is the source copied into the backup folder below.
                tempFileNameAndPath = WinSkattMain.Instance.SaveTempFile(mainWindowIsRunning);

                if (mainWindowIsRunning)
                {
                    LoadingDlg.ForceClose();
                }
                // Example: a temporary path of "C:\Temp\Bolag.tmp" gives "Bolag.sk7".
                fileName = Path.GetFileNameWithoutExtension(tempFileNameAndPath) + ".sk7";

                bool saveFileDialogOpened = false;
                QuickMessage.ReturnValue ret = QuickMessage.ReturnValue.No;
                // A file that has never been saved has no FileName. The user is asked to save it,
                // and only the answer No ends the backup here.
                if (WinSkattMain.Instance.FileName.Length == 0)
                {
                    ret = QuickMessage.Show("FenraRex besk 2017 är inställt på att ta en säkerhetskopia med jämna mellanrum. En förutsättning för att detta är att filen är sparad minst en gång. Vill du spara filen så att säkerhetskopiering kan träda ikraft?", "Säkerhetskopiering i FenraRex", QuickMessage.Type.YesNoCancel, QuickMessage.Image.Question);
                    if (ret == QuickMessage.ReturnValue.No)
                    {
                        saveFileDialogOpened = false;
                        return;
                    }
                    saveFileDialogOpened = true;
                }

                // The save goes to the cloud or to local storage depending on the cloud
                // connection. The answer from the question is passed on to Save or SaveCloud.
                if (WinSkatt.WinSkattCloudManager.Instance.IsConnected())
                {
                    if (saveFileDialogOpened)
                    {
                        if (WinSkattMain.Instance.FileName.Length == 0)                        
                            WinSkattMain.Instance.SaveCloud(ret, null, false);
                    }
                }
                else
                {
                    if (saveFileDialogOpened)
                    {
                        if (WinSkattMain.Instance.FileName.Length == 0)
                            WinSkattMain.Instance.Save(ret, null, false);
                    }
                }

                // If FileName is still empty, the save was not done, so no backup is taken.
                if (WinSkattMain.Instance.FileName.Length == 0 || (fileName.Length == 0 && !saveFileDialogOpened))
                {
                    return;
                }
                // The target folder is created again if it has disappeared since the dialog
                // opened.
                if (backupFolder.Length != 0)
                {
                    if (!Directory.Exists(backupFolder))
                    {
                        Directory.CreateDirectory(backupFolder);
                    }
                }
                // Hours, minutes and seconds are each padded to two digits. Example: 9:05:03 gives
                // "090503".
                TimeSpan timeStamp = DateTime.Now.TimeOfDay;
                string seconds = timeStamp.Seconds.ToString();
                if (seconds.Length == 1)
                {
                    seconds = "0" + seconds;
                }
                string minutes = timeStamp.Minutes.ToString();
                if (minutes.Length == 1)
                {
                    minutes = "0" + minutes;
                }
                string hours = timeStamp.Hours.ToString();
                if (hours.Length == 1)
                {
                    hours = "0" + hours;
                }
                string tidsStump = hours + minutes + seconds;
                // The date part uses the current culture's short date format.
                string todayDate = DateTime.Today.Date.ToShortDateString();
                // The default name is "<short date> <hhmmss> <name>.sk7". Example: the time
                // 9:05:03 and "Bolag.sk7" give the date followed by " 090503 Bolag.sk7".
                string temp = todayDate + " " + tidsStump + " " + fileName;
                // For a manual copy the user can edit the name. Clearing it in InputDlg makes temp
                // empty, and then nothing is copied.
                if (sender != null)//manual new entry, use renaming...
                {
                    InputDlg inputDlg = new InputDlg();
                    inputDlg.FileName = temp;
                    inputDlg.ShowDialog();
                    temp = inputDlg.FileName;
                }
                if (temp.Length != 0)
                {
                    // This is a substring test, so a name containing ".sk7" anywhere is not given
                    // another extension.
                    if (!temp.Contains(".sk7"))
                    {
                        temp += ".sk7";
                    }
                    // The copy overwrites a backup with the same name. The temporary file is
                    // deleted only after a successful copy.
                    if (fileName.Length != 0 && File.Exists(tempFileNameAndPath))
                    {
                        File.Copy(tempFileNameAndPath, backupFolder + "\\" + temp, true);
                        //ta bort den temporära filen.
                        Exception fileException = CoreUtilities.FileUtilities.DeleteFile(tempFileNameAndPath);
                        // DeleteFile reports failure through the returned exception rather than by
                        // throwing. The failure is logged and shown, and the method goes on.
                        if (fileException != null)
                        {
                            WinSkattMain.LogException(fileException);
                            QuickMessage.Show("Fel vid borttagning av deklarationsfil, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", QuickMessage.Type.OK, QuickMessage.Image.Stop, false);
                        }
                    }

                    //set listbox again to add the newly copied file
                    if (sender != null)
                    {
                        UpdateListBox();
                    }
                    else
                    {
                        UpdateBackupHistory();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exception types are compared exactly, so only these exact types get their own
                // message, and any other type gets the general one.
                if (ex.GetType() == typeof(DirectoryNotFoundException))
                {
                    QuickMessage.Show("Kopian till säkerhetskopiering kan ej sparas. Kontrollera enhet!", "Fel vid säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Stop, false);
                }
                else if (ex.GetType() == typeof(PathTooLongException))
                {
                    QuickMessage.Show("För långt filnamn. Max 259 tecken", "Fel vid säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
                else if (ex.GetType() == typeof(IOException))
                {
                    QuickMessage.Show("Lagringen misslyckades. Enheten är ej tillgänglig eller full.", "Fel vid säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
                else if (ex.GetType() == typeof(UnauthorizedAccessException))
                {
                    QuickMessage.Show("Kontrollera dina rättigheter för mappen:\n\n" + backupFolder, "Fel vid säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
                else
                {
                    QuickMessage.Show("Fel vid säkerhetskopiering av fil", "Fel vid säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
                // The progress dialog opened above is closed here as well, in case the exception
                // came after it was opened.
                if (mainWindowIsRunning)
                {
                    LoadingDlg.ForceClose(); //Stäng eventuell öppen laddningsdialog
                }


            }

        }
        //******************************************************************************
        //** GetLatestBackupFileName
        //******************************************************************************
        public string GetLatestBackupFileName()
        {
            string returnFile = "";
            bool first = false;
            DateTime date;
            date = new DateTime();
            // The && checks bind tighter than ||, so the test passes when either backupFolder or
            // BasInfo.BackupFolderPath is non-empty and exists.
            if (backupFolder.Length != 0 && System.IO.Directory.Exists(backupFolder) || WinSkattMain.Instance.BasInfo.BackupFolderPath.Length != 0 && System.IO.Directory.Exists(WinSkattMain.Instance.BasInfo.BackupFolderPath))
            {
                // backupFolder is filled from BasInfo only when it is empty. That side effect also
                // changes the folder used by later calls.
                if (backupFolder.Length == 0)
                {
                    backupFolder = WinSkattMain.Instance.BasInfo.BackupFolderPath;
                }

                System.Collections.Generic.List<string> files = GetBackupFileNames();
                // Only a strictly later write time replaces the current pick, so among equal times
                // the first file in the newest-first order wins.
                for (int i = 0; i < files.Count; i++)
                {
                    DateTime dt = System.IO.File.GetLastWriteTime(backupFolder + "\\" + files[i]);
                    if (!first)
                    {
                        date = dt;
                        returnFile = backupFolder + "\\" + files[i];
                        first = true;
                    }
                    else
                    {
                        if (dt > date)
                        {
                            date = dt;
                            returnFile = backupFolder + "\\" + files[i];
                        }
                    }
                }
                files.Clear();
            }

            return returnFile;
        }
        /// <summary>
        /// Returns the names (without path) of the ".sk7" files in backupFolder, newest first. It
        /// returns an empty list after showing a message when the folder cannot be read. The extension match
        /// is case-sensitive.
        /// </summary>
        private System.Collections.Generic.List<string> GetBackupFileNames()
        {
            try
            {
                string[] files = Directory.GetFiles(backupFolder);
                System.Collections.Generic.List<string> sortedFiles = new System.Collections.Generic.List<string>();
                for (int j = 0; j < files.Length; j++)
                {
                    if (Path.GetExtension(files[j]) == ".sk7")
                    {
                        sortedFiles.Add(Path.GetFileName(files[j]));
                    }

                }
                // The sort key joins the short date and long time strings, removes ":" and "-",
                // and parses the rest as a long. It sorts in descending order, so index 0 is the
                // newest. Example: the time part "10:15:30" becomes "101530". If any other
                // character is left, long.Parse throws and the catch below returns an empty list.
                sortedFiles.Sort(delegate (string backupFile1, string backupFile2)
                {
                    DateTime dt1 = System.IO.File.GetLastWriteTime(backupFolder + "\\" + backupFile1);
                    DateTime dt2 = System.IO.File.GetLastWriteTime(backupFolder + "\\" + backupFile2);
                    string date = dt1.ToShortDateString() + dt1.ToLongTimeString();
                    string date2 = dt2.ToShortDateString() + dt2.ToLongTimeString();
                    date = date.Replace(":", "");
                    date2 = date2.Replace(":", "");
                    date = date.Replace("-", "");
                    date2 = date2.Replace("-", "");
                    long int1 = long.Parse(date, System.Globalization.CultureInfo.CurrentCulture);
                    long int2 = long.Parse(date2, System.Globalization.CultureInfo.CurrentCulture);
                    return int2.CompareTo(int1);

                });
                return sortedFiles;
            }
            catch (Exception e)
            {
                // Exact type checks again: a subclass of IOException other than the ones listed
                // falls through to the general message.
                if (e.GetType() == typeof(PathTooLongException))
                {
                    QuickMessage.Show("För långt filnamn. Max 259 tecken", "För långt filnamn", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
                else if (e.GetType() == typeof(IOException))
                {
                    QuickMessage.Show("Sparning misslyckades. Nätverket är ej tillgängligt.", "Nätverksfel", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
                else if (e.GetType() == typeof(UnauthorizedAccessException))
                {
                    QuickMessage.Show("Kontrollera dina rättigheter för mappen:\n\n" + backupFolder, "Fel vid sparning av fil", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
                else
                {
                    QuickMessage.Show("Fel vid sparning av fil", "Fel", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
                return new System.Collections.Generic.List<string>();
            }
        }
        /// <summary>
        /// Both lists are cleared, but only the active tab's list is filled, so the other tab's
        /// list stays empty until that tab is selected.
        /// </summary>
        private void SetListBox()
        {
            ListBoxFiles.Items.Clear();
            ListBoxFilesExtern.Items.Clear();

            if (backupFolder.Length != 0 && System.IO.Directory.Exists(backupFolder))
            {
                System.Collections.Generic.List<string> files = GetBackupFileNames();
                for (int j = 0; j < files.Count; j++)
                {
                    System.Windows.Controls.ListBoxItem listBoxItem = new ListBoxItem();
                    listBoxItem.Content = files[j];
                    // Each name is checked on disk once more before it is shown.
                    if (System.IO.File.Exists(backupFolder + "\\" + files[j]))
                    {
                        if (isIntern)
                        {
                            ListBoxFiles.Items.Add(listBoxItem);
                        }
                        else
                        {
                            ListBoxFilesExtern.Items.Add(listBoxItem);
                        }
                    }
                }
                files.Clear();
            }
        }
        /// <summary>
        /// Deletes every backup beyond the configured count for the active tab, oldest first. The
        /// list box is not changed. Example: a limit of 5 and 7 files delete indices 6 and 5, which
        /// are the two oldest.
        /// </summary>
        private void UpdateBackupHistory()
        {
            Exception fileException = null;
            ModifyRegistry modifyRegistry = new ModifyRegistry();
            modifyRegistry.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar";
            // Both limits are parsed with int.Parse, so a missing or non-numeric registry value
            // throws. When called from NewCopyClicked, that lands in its catch with the general
            // message.
            int noOfCopies = int.Parse(modifyRegistry.Read("noOfCopiesIntern"));
            int noOfCopiesExtern = int.Parse(modifyRegistry.Read("noOfCopiesExtern"));

            if (IsIntern)
            {
                if (backupFolder.Length == 0 || !System.IO.Directory.Exists(backupFolder))
                {
                    return;
                }
                System.Collections.Generic.List<string> files = GetBackupFileNames();
                // The loop walks from the oldest file toward the newest. i + 1 is the file's rank,
                // with the newest file ranked 1.
                for (int i = files.Count - 1; i >= 0; i--)
                {
                    if (i + 1 > noOfCopies)
                    {
                        string backupFileName = files[i].ToString();
                        if (System.IO.File.Exists(backupFolder + "\\" + backupFileName))
                        {
                            fileException = CoreUtilities.FileUtilities.DeleteFile(backupFolder + "\\" + backupFileName);
                            if (fileException != null)
                            {
                                WinSkattMain.LogException(fileException);
                                QuickMessage.Show("Fel vid borttagning av deklarationsfil, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", QuickMessage.Type.OK, QuickMessage.Image.Stop, false);
                            }
                        }
                    }
                }
                files.Clear();
            }
            else
            {
                if (backupFolder.Length == 0 || !System.IO.Directory.Exists(backupFolder))
                {
                    return;
                }
                System.Collections.Generic.List<string> files = GetBackupFileNames();
                for (int i = files.Count - 1; i >= 0; i--)
                {
                    if (i + 1 > noOfCopiesExtern)
                    {
                        string backupFileName = files[i].ToString();
                        if (System.IO.File.Exists(backupFolder + "\\" + backupFileName))
                        {
                            fileException = CoreUtilities.FileUtilities.DeleteFile(backupFolder + "\\" + backupFileName);
                            if (fileException != null)
                            {
                                WinSkattMain.LogException(fileException);
                                QuickMessage.Show("Fel vid borttagning av deklarationsfil, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", QuickMessage.Type.OK, QuickMessage.Image.Stop, false);
                            }
                        }
                    }
                }
                files.Clear();
            }
        }

        /// <summary>
        /// Uses the same trimming as UpdateBackupHistory but also rebuilds the active list from the
        /// files that remain.
        /// </summary>
        private void UpdateListBox()
        {
            ListBoxFiles.Items.Clear();
            ListBoxFilesExtern.Items.Clear();
            Exception fileException = null;
            ModifyRegistry modifyRegistry = new ModifyRegistry();
            modifyRegistry.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar";
            int noOfCopies = int.Parse(modifyRegistry.Read("noOfCopiesIntern"));
            int noOfCopiesExtern = int.Parse(modifyRegistry.Read("noOfCopiesExtern"));

            if (IsIntern)
            {
                if (backupFolder.Length == 0 || !System.IO.Directory.Exists(backupFolder))
                {
                    return;
                }
                System.Collections.Generic.List<string> files = GetBackupFileNames();
                for (int i = files.Count - 1; i >= 0; i--)
                {
                    if (i + 1 > noOfCopies)
                    {
                        string backupFileName = files[i].ToString();
                        // The name is removed from the list before its file is deleted, so the
                        // refill below shows only kept files. Walking backwards keeps RemoveAt
                        // from shifting entries not yet visited.
                        files.RemoveAt(i);
                        if (System.IO.File.Exists(backupFolder + "\\" + backupFileName))
                        {
                            fileException = CoreUtilities.FileUtilities.DeleteFile(backupFolder + "\\" + backupFileName);
                            if (fileException != null)
                            {
                                WinSkattMain.LogException(fileException);
                                QuickMessage.Show("Fel vid borttagning av deklarationsfil, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", QuickMessage.Type.OK, QuickMessage.Image.Stop, false);
                            }
                        }
                    }
                }
                // The list is refilled in newest-first order, which matches the index mapping used
                // by rename and delete.
                for (int i = 0; i < files.Count; i++)
                {
                    string backupFileName = files[i].ToString();
                    ListBoxItem listBoxItem = new ListBoxItem();
                    listBoxItem.Content = backupFileName;
                    ListBoxFiles.Items.Add(listBoxItem);
                }
                files.Clear();
            }

            else

            {
                if (backupFolder.Length == 0 || !System.IO.Directory.Exists(backupFolder))
                {
                    return;
                }

                System.Collections.Generic.List<string> files = GetBackupFileNames();
                for (int i = files.Count - 1; i >= 0; i--)
                {
                    if (i + 1 > noOfCopiesExtern)
                    {
                        string backupFileName = files[i].ToString();
                        files.RemoveAt(i);
                        if (System.IO.File.Exists(backupFolder + "\\" + backupFileName))
                        {
                            fileException = CoreUtilities.FileUtilities.DeleteFile(backupFolder + "\\" + backupFileName);
                            if (fileException != null)
                            {
                                WinSkattMain.LogException(fileException);
                                QuickMessage.Show("Fel vid borttagning av deklarationsfil, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", QuickMessage.Type.OK, QuickMessage.Image.Stop, false);
                            }
                        }
                    }
                }


                for (int i = 0; i < files.Count; i++)
                {
                    string backupFileName = files[i].ToString();
                    ListBoxItem listBoxItem = new ListBoxItem();
                    listBoxItem.Content = backupFileName;
                    ListBoxFilesExtern.Items.Add(listBoxItem);
                }
                files.Clear();


            }
        }


        //******************************************************************************
        //** RecoverCopy
        //******************************************************************************
        private void RecoverCopy(object sender, System.Windows.RoutedEventArgs e)
        {
            // Nothing happens when backupFolder is empty or missing, not even a message.
            if (backupFolder.Length == 0 || !System.IO.Directory.Exists(backupFolder))
            {
                return;
            }
            if (IsIntern)
            {
                if (ListBoxFiles.SelectedIndex > -1)
                {
                    ListBoxItem listBoxItem = ListBoxFiles.Items[ListBoxFiles.SelectedIndex] as ListBoxItem;
                    if (System.IO.File.Exists(backupFolder + "\\" + listBoxItem.Content.ToString()))
                    {
                        recoverFileName = backupFolder + "\\" + listBoxItem.Content.ToString();
                    }
                    Close();
                }
                else
                {
                    QuickMessage.Show("Ingen fil är markerad i listan!", "Ingen fil markerad", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
            }
            else
            {
                if (ListBoxFilesExtern.SelectedIndex > -1)
                {
                    ListBoxItem listBoxItem = ListBoxFilesExtern.Items[ListBoxFilesExtern.SelectedIndex] as ListBoxItem;
                    if (System.IO.File.Exists(backupFolder + "\\" + listBoxItem.Content.ToString()))
                    {
                        recoverFileName = backupFolder + "\\" + listBoxItem.Content.ToString();
                    }
                    Close();
                }
                else
                {
                    QuickMessage.Show("Ingen fil är markerad i listan!", "Ingen fil markerad", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
            }
        }
        /// <summary>
        /// Renames the selected backup. The list index is looked up in a fresh GetBackupFileNames
        /// result, so this relies on the list still matching the folder's newest-first order.
        /// </summary>
        private void ChangeFileNameClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsIntern)
            {
                // Exactly one item must be selected; otherwise the "no file selected" message is
                // shown.
                if (ListBoxFiles.SelectedIndex > -1 && ListBoxFiles.SelectedItems.Count == 1)
                {
                    if (backupFolder.Length == 0 || !System.IO.Directory.Exists(backupFolder))
                    {
                        return;
                    }
                    System.Collections.Generic.List<string> files = GetBackupFileNames();
                    if (files.Count > 0)
                    {
                        ListBoxItem listBoxItem = ListBoxFiles.Items[ListBoxFiles.SelectedIndex] as ListBoxItem;
                        InputDlg inputDlg = new InputDlg();
                        inputDlg.FileName = listBoxItem.Content.ToString();
                        inputDlg.ShowDialog();
                        if (inputDlg.FileName.Length != 0)
                        {
                            string backupFileName = files[ListBoxFiles.SelectedIndex].ToString();
                            if (System.IO.File.Exists(backupFolder + "\\" + backupFileName))
                            {
                                string extension = ".sk7";
                                // The intern tab checks for an existing ".sk7" ending without
                                // regard to case. Example: "Kopia.SK7" is kept as it is.
                                if (inputDlg.FileName.EndsWith(".sk7", StringComparison.OrdinalIgnoreCase))
                                {
                                    extension = "";
                                }
                                // An existing file with the new name blocks the rename only when
                                // the new name differs from the current one ignoring case, so a
                                // change of letter case alone is allowed.
                                if (!backupFileName.Equals(inputDlg.FileName + extension, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(backupFolder + "\\" + inputDlg.FileName + extension))
                                {
                                    QuickMessage.Show("Det finns redan en fil med det namnet!", "Byt namn", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                                    return;
                                }
                                // File.Move throws if the source or target cannot be reached, and
                                // no catch is shown here.
                                System.IO.File.Move(backupFolder + "\\" + backupFileName, backupFolder + "\\" + inputDlg.FileName + extension);
                                listBoxItem.Content = inputDlg.FileName + extension;
                            }
                            // IsDirty is set whenever a non-empty name was entered, even when the
                            // source file was not found and nothing was renamed.
                            WinSkattMain.Instance.IsDirty = true;
                        }
                    }
                    files.Clear();
                }
                else
                {
                    QuickMessage.Show("Ingen fil är markerad i listan!", "Ingen fil markerad", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
            }
            else
            {
                if (ListBoxFilesExtern.SelectedIndex > -1 && ListBoxFilesExtern.SelectedItems.Count == 1)
                {
                    if (backupFolder.Length == 0 || !System.IO.Directory.Exists(backupFolder))
                    {
                        return;
                    }
                    System.Collections.Generic.List<string> files = GetBackupFileNames();
                    if (files.Count > 0)
                    {
                        ListBoxItem listBoxItem = ListBoxFilesExtern.Items[ListBoxFilesExtern.SelectedIndex] as ListBoxItem;
                        InputDlg inputDlg = new InputDlg();
                        inputDlg.FileName = listBoxItem.Content.ToString();
                        inputDlg.ShowDialog();
                        if (inputDlg.FileName.Length != 0)
                        {
                            string backupFileName = files[ListBoxFilesExtern.SelectedIndex].ToString();
                            if (System.IO.File.Exists(backupFolder + "\\" + backupFileName))
                            {
                                string extension = ".sk7";
                                // Unlike the intern tab, this check is case-sensitive. Example:
                                // "Kopia.SK7" gets a second ".sk7" appended.
                                if (inputDlg.FileName.EndsWith(".sk7"))
                                {
                                    extension = "";
                                }
                                if (!backupFileName.Equals(inputDlg.FileName + extension, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(backupFolder + "\\" + inputDlg.FileName + extension))
                                {
                                    QuickMessage.Show("Det finns redan en fil med det namnet!", "Byt namn", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                                    return;
                                }
                                System.IO.File.Move(backupFolder + "\\" + backupFileName, backupFolder + "\\" + inputDlg.FileName + extension);
                                listBoxItem.Content = inputDlg.FileName + extension;
                            }
                            WinSkattMain.Instance.IsDirty = true;
                        }
                    }
                    files.Clear();
                }
                else
                {
                    QuickMessage.Show("Ingen fil är markerad i listan!", "Ingen fil markerad", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
            }
        }
        //******************************************************************************
        //** RemoveCopyClicked
        //******************************************************************************
        private void RemoveCopyClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            Exception ex = null;


            if (IsIntern)
            {
                if (ListBoxFiles.SelectedIndex > -1)
                {
                    if (backupFolder.Length == 0 || !System.IO.Directory.Exists(backupFolder))
                    {
                        return;
                    }
                    System.Collections.Generic.List<string> files = GetBackupFileNames();
                    if (files.Count > 0)
                    {
                        string backupFileName = backupFolder + "\\" + files[ListBoxFiles.SelectedIndex];
                        if (System.IO.File.Exists(backupFileName))
                        {
                            ex = CoreUtilities.FileUtilities.DeleteFile(backupFileName);
                            if (ex != null)
                            {
                                WinSkattMain.LogException(ex);
                                QuickMessage.Show("Fel vid borttagning av deklarationsfil, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", QuickMessage.Type.OK, QuickMessage.Image.Stop, false);
                            }
                        }
                        // The list item is removed even when the file was already gone or its
                        // deletion failed; the failure is only logged and shown.
                        ListBoxFiles.Items.RemoveAt(ListBoxFiles.SelectedIndex);
                        ListBoxFiles.UpdateLayout();
                        WinSkattMain.Instance.IsDirty = true;
                    }
                    files.Clear();
                }
                else
                {
                    QuickMessage.Show("Ingen fil är markerad i listan!", "Ingen fil markerad", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
            }
            else
            {
                if (ListBoxFilesExtern.SelectedIndex > -1)
                {
                    if (backupFolder.Length == 0 || !System.IO.Directory.Exists(backupFolder))
                    {
                        return;
                    }
                    System.Collections.Generic.List<string> files = GetBackupFileNames();
                    if (files.Count > 0)
                    {
                        string backupFileName = backupFolder + "\\" + files[ListBoxFilesExtern.SelectedIndex];
                        if (System.IO.File.Exists(backupFileName))
                        {
                            ex = CoreUtilities.FileUtilities.DeleteFile(backupFileName);
                            if (ex != null)
                            {
                                WinSkattMain.LogException(ex);
                                QuickMessage.Show("Fel vid borttagning av deklarationsfil, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", QuickMessage.Type.OK, QuickMessage.Image.Stop, false);
                            }
                        }
                        ListBoxFilesExtern.Items.RemoveAt(ListBoxFilesExtern.SelectedIndex);
                        ListBoxFilesExtern.UpdateLayout();
                        WinSkattMain.Instance.IsDirty = true;
                    }
                    files.Clear();
                }
                else
                {
                    QuickMessage.Show("Ingen fil är markerad i listan!", "Ingen fil markerad", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                }
            }
        }
        //******************************************************************************
        //** ChangePathClicked
        //******************************************************************************
        private void ChangePathClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            ModifyRegistry modifyRegistry = new ModifyRegistry();
            modifyRegistry.BaseRegistryKey = Registry.CurrentUser;

            modifyRegistry.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupextern";
            string path = modifyRegistry.Read("backupextern");

            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();

            folderDialog.SelectedPath = path;
            folderDialog.Description = "Markera den mapp där du vill lägga dina säkerhetskopior.";
            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                path = folderDialog.SelectedPath;
                modifyRegistry.Write("backupextern", path);
                if (path != null)
                {
                    string tempPath = "";//Kortad version av sökvägen som visas i dialogen
                    // Paths over 65 characters are shortened as in InitBackupFolderPath. Here
                    // index2 falls back to the last backslash when no backslash follows the
                    // midpoint, so the label still gets a tail.
                    if (path.Length > 65)
                    {
                        int index1 = path.IndexOf(@"\", 0, 3, StringComparison.OrdinalIgnoreCase);
                        int index2 = path.IndexOf(@"\", path.Length / 2, StringComparison.OrdinalIgnoreCase);
                        if (index2 < 0)
                        {
                            index2 = path.LastIndexOf(@"\", StringComparison.OrdinalIgnoreCase);
                        }
                        tempPath = path.Substring(0, index1 + 1) + "..." + path.Remove(0, index2);
                    }
                    else
                    {
                        tempPath = path;
                    }
                    LabelPathExtern.Content = "Sökväg: " + tempPath;
                }
                ScreenTip st = new ScreenTip();
                st.Width = 450;
                st.Description = path;
                LabelPathExtern.ToolTip = st;
                // InitBackupFolderPath may add the tab's named subfolder, create folders and
                // reload the list, so the label set here can be replaced.
                InitBackupFolderPath(IsIntern, true);
            }
        }
        //******************************************************************************
        //** TabControlSelectionchanged
        //******************************************************************************
        private void TabControlSelectionchanged(object sender, System.Windows.RoutedEventArgs e)
        {


            if ((sender as System.Windows.Controls.TabControl).SelectedIndex == 0)
            {
                IsIntern = true;

            }
            else
            {
                IsIntern = false;
            }
            InitBackupFolderPath(IsIntern, true);
        }

        //******************************************************************************
        //** GoToBackupSettings
        //******************************************************************************
        private void GoToBackupSettings(object sender, System.Windows.RoutedEventArgs e)
        {
            GuideInstallningar guide = new GuideInstallningar();
            guide.Icon = new BitmapImage(new Uri(@"pack://application:,,,/FenraRex.ico", UriKind.RelativeOrAbsolute));
            guide.initBackup();
            guide.ShowDialog();
            InitBackupFolderPath(isIntern, true);

        }
        //******************************************************************************
        //** Close
        //******************************************************************************
        private void Close(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
        //******************************************************************************
        //** CheckBoxBackupLopandeClicked
        //******************************************************************************
        private void CheckBoxBackupLopandeClicked(object sender, RoutedEventArgs e)
        {
        }
        //******************************************************************************
        //** CheckBoxBackupOnExitClicked
        //******************************************************************************
        private void CheckBoxBackupOnExitClicked(object sender, RoutedEventArgs e)
        {
        }
        //******************************************************************************
        //** NoOfCopiesChanged
        //******************************************************************************
        private void NoOfCopiesChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        //******************************************************************************
        //** SetIntervalChanged
        //******************************************************************************
        private void SetIntervalChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        public static void InitializeDialog()
        {

        }
        #endregion Methods
        #region Properites
        public Canvas Canvas
        {
            set
            {
                canvas = value;
            }
            get
            {
                return canvas;
            }
        }
        /// <summary>
        /// A plain wrapper around isIntern. Setting it does not reload anything, so callers run
        /// InitBackupFolderPath afterwards.
        /// </summary>
        public bool IsIntern
        {
            set
            {
                isIntern = value;
            }
            get
            {
                return isIntern;
            }
        }
        /// <summary>
        /// Setting this replaces backupFolder for all later file actions but does not refresh the
        /// path label or the list.
        /// </summary>
        public string BackupFolder
        {
            set
            {
                backupFolder = value;
            }
            get
            {
                return backupFolder;
            }
        }
        #endregion Properites



    }
}
