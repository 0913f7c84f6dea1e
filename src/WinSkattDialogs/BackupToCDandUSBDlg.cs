/*
 * Backs up declaration files between the local data folder and a removable drive, lets the user
 * browse folders on that drive, restore one file into the data folder and open it, and delete
 * files from the drive. The constructor scans for ready removable drives. CanvasLoaded then reads
 * three folder paths from the current-user registry, wires the list and tree handlers, and calls
 * InitListViewFiles, which fills the drive combo box, builds the folder tree and fills the file
 * list. The Tag of tviSelected is the shared target folder that copy, restore, delete and
 * UpdateFilelist all join file names onto. Tree nodes below the first level are loaded only when
 * expanded: empty placeholder children are swapped for real folders in UpdateTreeView.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.IO;
using Microsoft.Win32;
using WinSkattMainClass;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using CoreUtilities;
using CoreSharedResources.Dialogs;
using DialogZoomManager = WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager;

namespace  WinSkattDialogs
{
	/// <summary>
	/// BackupToCDandUSBDlg.xaml 
	/// </summary>
	public partial class BackupToCDandUSBDlg : Window
	{
        /// <summary>
        /// Starts as a detached item whose Tag is null, so UpdateFilelist falls back to driveLabel
        /// until a drive root or a tree node is assigned here; InitListViewFiles,
        /// cBoxDriveSelectionChanged and ButtonNewCopyClick set its Tag to a drive root, and
        /// ChildSelected replaces it with the node actually selected in the tree.
        /// </summary>
        private TreeViewItem tviSelected = new TreeViewItem();
        private Canvas canvas;
        /// <summary>
        /// Root names of every removable drive that was ready at the last CheckForDrives, for
        /// example "E:\"; it is the source for the combo box entries.
        /// </summary>
        private ArrayList driverNameUSBList = new ArrayList();
        /// <summary>
        /// Empty means no drive is known, and the copy, remove and refresh handlers stop early in
        /// that case; otherwise it holds the last drive found by CheckForDrives or the entry picked
        /// in the combo box.
        /// </summary>
        private string driverNameUSB = "";
        private string burnFolder = "";
        private string openFile = "";
        /// <summary>
        /// Its BaseRegistryKey and SubKey are set immediately before each Read in CanvasLoaded,
        /// because one instance serves all three keys.
        /// </summary>
        private ModifyRegistry reg = new ModifyRegistry();
        private string keyData = "";
        private string keyBackupIntern = "";
        private string keyBackupExtern = "";
        /// <summary>
        /// Source folder for copy-all and destination folder for restore; ButtonCopyAllCompanyClick
        /// overwrites it with the folder the user picks, and that choice lasts for the rest of the
        /// dialog's life.
        /// </summary>
        private string pathData = "";
        private string pathBackupIntern = "";
        private string pathBackupExtern = "";
        private string fileName = "";
        /// <summary>
        /// Created in the constructor and bound as the list's ItemsSource by UpdateFilelist, which
        /// clears and refills it on every refresh.
        /// </summary>
        private ObservableCollection<FileInformation> fileList;
        /// <summary>
        /// Root of the folder tree and the fallback folder for UpdateFilelist; an empty value makes
        /// InitListViewFiles skip building the tree.
        /// </summary>
        private string driveLabel = "";
        /// <summary>
        /// Set to true here and never changed in this class; both InitListViewFiles and
        /// UpdateFilelist do nothing unless it is true.
        /// </summary>
        private bool isRecordPresent = true;
        /// <summary>
        /// Header and direction of the last sort; clicking the same header again flips the
        /// direction, and a different header starts ascending.
        /// </summary>
        private GridViewColumnHeader lastHeaderClicked;
        private ListSortDirection lastDirection;

		/// <summary>
		/// FileList is created before anything binds to it, and the drive scan runs here so
		/// DriverNameUSB is already known before CanvasLoaded builds the tree.
		/// </summary>
		public BackupToCDandUSBDlg(bool isCDDrive)
		{	
			InitializeComponent();
            DialogZoomManager.Instance.Initialize(this);

			this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
			FileList = new ObservableCollection<FileInformation>();
			this.Window.Title = "Säkerhetskopiering till/från USB";

            CheckForDrives();
		}

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Registers the window with the shared dialog manager once it is loaded.
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

		private void WindowInitialized(object sender, EventArgs e)
		{		
			// With no owned windows the main window becomes the owner; otherwise the last entry of
			// its OwnedWindows does, so the dialog is placed on top of the dialog already open.
			if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
				this.Owner = WinSkattMain.Instance.MainWindow;
			else
				this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
		}
		
		/// <summary>
		/// Detaches the handlers wired in CanvasLoaded and the Selected handlers of the tree's
		/// top-level items.
		/// </summary>
		private void WindowUnLoaded(object sender, RoutedEventArgs e)
		{
            btnNewCopy.Click -= new RoutedEventHandler(ButtonNewCopyClick);
            btnRecoverCopy.Click -= new RoutedEventHandler(ButtonRecoverCopyClick);
            btnUpdateFileList.Click -= new RoutedEventHandler(ButtonUpdateFileListClick);
            btnRemoveFiles.Click -= new RoutedEventHandler(ButtonRemoveFileClick);
            btnCopyAll.Click -= new RoutedEventHandler(ButtonCopyAllCompanyClick);
            btnCloseAll.Click -= new RoutedEventHandler(ButtonCloseClick);
            btnMarkAll.Click -= new RoutedEventHandler(ButtonMarkAllClick);
            btnUnMarkAll.Click -= new RoutedEventHandler(ButtonUnMarkAllClick);
            treeViewFolders.SelectedItemChanged -= new RoutedPropertyChangedEventHandler<object>(View_SelectedItemChanged);
            listViewFile.SelectionChanged -= new SelectionChangedEventHandler(ListBoxItemSelected);

			for(int j=0; j<this.treeViewFolders.Items.Count; j++)
			{
				TreeViewItem tvi = new TreeViewItem();
				// Top-level items are always TreeViewItems, because InitListViewFiles adds only
				// the root item built from driveLabel.
				tvi = this.treeViewFolders.Items[j] as TreeViewItem;
				tvi.Selected -= new RoutedEventHandler(ChildSelected);
			}
		
			string[] folder = null;
			// Any exception from reading the drive is swallowed, including the one an empty
			// driveLabel causes, so unloading always finishes.
			try
			{
				if(Directory.GetDirectories(driveLabel)!= null)
				{
					folder = Directory.GetDirectories(driveLabel);
				}
				if (folder	!= null)
				{
					foreach (string s in folder)
					{
						TreeViewItem tvi = new TreeViewItem();
						tvi.Selected -= new RoutedEventHandler(ChildSelected);
						tvi.Expanded -= new RoutedEventHandler(ChildExpanded);
					}
				}
			}
			catch
			{
			}
		}

        /// <summary>
        /// The order matters: the registry paths must be read before any copy or restore uses
        /// PathData, and the handlers must be attached before InitListViewFiles fills the tree and
        /// the list.
        /// </summary>
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            KeyData = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
            KeyBackupIntern = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupintern";
            KeyBackupExtern = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupextern";

            // Each value is read under a key whose last segment has the same name as the value, so
            // SubKey is switched before every Read.
            reg.BaseRegistryKey = Registry.CurrentUser;
            reg.SubKey = KeyData;
            PathData = reg.Read("data");
            reg.SubKey = KeyBackupIntern;
            PathBackupIntern = reg.Read("backupintern");
            reg.SubKey = KeyBackupExtern;
            PathBackupExtern = reg.Read("backupextern");

            Canvas = sender as Canvas;

            listViewFile.SelectionChanged += new SelectionChangedEventHandler(ListBoxItemSelected);
            // Multiple selection lets remove and mark-all work on several files at once, while
            // restore accepts exactly one selected file.
            listViewFile.SelectionMode = SelectionMode.Multiple;

            treeViewFolders.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(View_SelectedItemChanged);

            label.Content = "USB-minne:";
            labelFolders.Content = "Mappar på USB:";
            labelFiles.Content = "Filer på USB:";

            InitListViewFiles(false);
           
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Undoes the zoom registration made in the constructor.
            DialogZoomManager.Instance.Deinitialize(this);
        }
        /// <summary>
        /// Clears both the list and the name, then adds every drive that is Removable and IsReady;
        /// DriverNameUSB ends up as the last such drive in GetDrives order. Example: D:\ and F:\
        /// qualify, giving the list [D:\, F:\] and DriverNameUSB F:\. If the scan fails, an error
        /// box is shown and the list may be only partly filled.
        /// </summary>
        private void CheckForDrives()
        {
            try
            {
                DriverNameUSB = "";
                DriverNameUSBList.Clear();
                DriveInfo[] allDrives = DriveInfo.GetDrives();
                foreach (DriveInfo drive in allDrives)
                {
                    if (drive.DriveType == DriveType.Removable && drive.IsReady)
                    {
                        DriverNameUSB = drive.Name;
                        DriverNameUSBList.Add(DriverNameUSB);
                    }
                }

            }
            catch { QuickMessage.Show("Fel vid inläsning av lagringsenheter!", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Error); }

        }

        /// <summary>
        /// Sparar aktuell fil med samma namn på extern enhet.
        /// </summary>
        public void ButtonNewCopyClick(object sender, RoutedEventArgs e)
        {
            bool isOkUSB = true;

            try
            {
                // With no drive known the user is told so, and the method returns before it reads
                // the open file.
                if (DriverNameUSB.Length == 0)
                {
                    QuickMessage.Show("Inget USB-minne hittades!", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Exclamation);
                    return;
                }

                if (isOkUSB)
                {
                    // The file being copied is the one currently open in the main instance; its
                    // size is only compared when sender is null.
                    FileInfo fi = new FileInfo(WinSkattMain.Instance.FileName);
                    string device = "USB-minnet.";
                
                    // A null sender means the method was called from code rather than from the
                    // button. In that case the free space is checked first and the target is reset
                    // to the drive root instead of the selected folder.
                    if (sender == null && DriverNameUSB.Length != 0)
                    {
                        // Compares against GetDriveFreeSpace, which reports the first removable
                        // drive listed by DriveInfo.GetDrives.
                        if (fi.Length > GetDriveFreeSpace())
                        {
                            QuickMessage.Show("Det finns inte tillräckligt med utrymme på " + device + " Filen sparas ej!", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Exclamation);
                            return;
                        }
                        else
                        {
                            if (DriverNameUSB.Length != 0)
                            {
                                tviSelected.Header = DriverNameUSB;
                                tviSelected.Tag = DriverNameUSB;
                            }
                        }
                    }

                    // The question shows tviSelected.Tag, which is the folder the copy will be
                    // written to.
                    if (QuickMessage.Show("Vill du spara filen: " + Path.GetFileName(WinSkattMain.Instance.FileName) + " till USB-minnet i mappen: " + tviSelected.Tag,
                        "Säkerhetskopiering till USB", QuickMessage.Type.YesNo, QuickMessage.Image.Question) == QuickMessage.ReturnValue.Yes)
                    {

                        // The destination is the target folder, a backslash and the bare file
                        // name, and an existing file is overwritten. Example: Tag "E:\Backup" and
                        // open file "C:\Data\firma.sk7" give "E:\Backup\firma.sk7".
                        File.Copy(WinSkattMain.Instance.FileName, tviSelected.Tag + "\\" + Path.GetFileName(WinSkattMain.Instance.FileName), true);

                        //--- UNLOCK the Destination file after COPY 
                        if (FileUtilities.IsLockedFile(tviSelected.Tag + "\\" + Path.GetFileName(WinSkattMain.Instance.FileName)))
                        {
                            FileUtilities.UnLockFile(tviSelected.Tag + "\\" + Path.GetFileName(WinSkattMain.Instance.FileName));
                        }
                    }

                }
                        // The list is refreshed whether or not the user agreed to copy.
                        UpdateFilelist();
            }
            catch (Exception ex)
            {
                // Exception types are compared exactly, so subclasses such as
                // FileNotFoundException or PathTooLongException get the generic message.
                if (ex.GetType() == typeof(DirectoryNotFoundException))
                    QuickMessage.Show("Kontrollera att USB-minnet finns tillgängligt!", "Fel vid säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                else if (ex.GetType() == typeof(IOException))
                    QuickMessage.Show("Lagringen misslyckades. Enheten är ej tillgänglig eller full.", "Fel vid säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Error);
                else
                    QuickMessage.Show("Fel vid kopiering", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Error);
            }
            
        }

        /// <summary>
        /// Returns TotalFreeSpace of the first removable drive found, or 0 when there is none. A
        /// drive that is not ready throws IOException here, and the caller's catch handles it.
        /// </summary>
        private long GetDriveFreeSpace()
        {
            DriveInfo[] allDrives = DriveInfo.GetDrives();

            foreach (DriveInfo d in allDrives)
            {
                if (d.DriveType == DriveType.Removable)
                {
                    return d.TotalFreeSpace;
                }
            }
            return 0;
        }

        private void ButtonRecoverCopyClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Restore needs exactly one selected file; zero or several selected files get a
                // warning and the selection is cleared.
                if ((listViewFile.SelectedItems.Count == 1))
                {
                    FileInformation listValue = listViewFile.SelectedItem as FileInformation;
                    this.FileName = listValue.Namn;

                    // Copies from the selected folder on the drive into PathData and overwrites
                    // any local file of the same name; Namn is joined to both folders as a bare
                    // file name.
                    File.Copy(tviSelected.Tag + "\\" + FileName, this.PathData + "\\" + FileName, true);

                    // Resets the attributes of the copy to Normal, which clears flags such as
                    // read-only that came with the source file.
                    File.SetAttributes(this.PathData + "\\" + FileName, FileAttributes.Normal);

                    QuickMessage.Show("Filen " + FileName + " kopierades till mappen:" + "\r\n" + this.PathData +
                    " och kommer nu att öppnas!", "Återskapa fil", QuickMessage.Type.OK, QuickMessage.Image.OK);

                    listViewFile.UnselectAll();

                    // The dialog is closed first, and only then does the main instance open the
                    // restored file from PathData.
                    this.Close();
                    WinSkattMain.Instance.Open(this.PathData + "\\" + FileName);
                    return;
                }

                else
                {
                    if (listViewFile.SelectedItems.Count == 0)
                    {
                        QuickMessage.Show("Ingen fil är markerade i listan!", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                    }
                    if (listViewFile.SelectedItems.Count > 1)
                    {
                        QuickMessage.Show("Flera filer är markerade i listan!", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                    }
                    listViewFile.UnselectAll();
                    return;
                }
            }
            catch (Exception ex)
            {
                // Compares the type names as strings, so only an exact UnauthorizedAccessException
                // gets the rights message.
                if (ex.GetType().ToString() == (new System.UnauthorizedAccessException()).GetType().ToString())
                {
                    QuickMessage.Show("Du saknar antingen skrivrättigheter till din dokumentmapp eller så är den skrivskyddad. Filen kan inte återställas.", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.OK);
                }

                else
                {
                    QuickMessage.Show("Ett fel inträffade när filen skulle återställas", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.OK);
                }
            }
        }

        /// <summary>
        /// Uppdaterar både mappträd och fil-lista
        /// </summary>
        private void ButtonUpdateFileListClick(object sender, RoutedEventArgs e)
        {
            // An empty list triggers a full rescan and a tree rebuild, which already refreshes the
            // file list; the call below then refreshes it again whenever a drive is known.
            if(listViewFile.Items.Count == 0)
            {
                CheckForDrives();
                InitListViewFiles(false);
            
            }

            if (DriverNameUSB.Length!=0)
            {
                UpdateFilelist();
            }
        }

        /// <summary>
        /// With updateFileListOnly set to false, the method rescans drives, resets driveLabel and
        /// refills the combo box. With true, as cBoxDriveSelectionChanged passes, it keeps the
        /// driveLabel the caller set. In both cases a non-empty driveLabel rebuilds the tree from
        /// scratch and refreshes the file list.
        /// </summary>
        private void InitListViewFiles(bool updateFileListOnly)
        {
            try
            {


                if (this.isRecordPresent)
                {


                    if (!updateFileListOnly)//hämtar bara lista på usb om vi vill uppdatera listan
                    {

                        if (this.isRecordPresent)
                        {
                            CheckForDrives();
                        }

                        // Cleared so that, when no drive is found, the tree block below is skipped
                        // and the existing tree is left as it was.
                        driveLabel = "";

                        if (DriverNameUSB.Length != 0)
                        {
                            tviSelected.Header = DriverNameUSB;
                            tviSelected.Tag = DriverNameUSB;
                            driveLabel = DriverNameUSB;

                            // The old entries are removed before the current drive list is added,
                            // so a drive that disappeared does not stay selectable.
                            cBoxDrive.Items.Clear();

                            for (int i = 0; i < DriverNameUSBList.Count; i++)
                            {
                                ComboBoxItem it = new ComboBoxItem();
                                it.Content = DriverNameUSBList[i].ToString();
                                cBoxDrive.Items.Add(it);
                            }

                            // Selects the first drive in the list, while DriverNameUSB from the
                            // scan holds the last one.
                            cBoxDrive.SelectedIndex = 0;
                        }
                        else
                        {
                            QuickMessage.Show("Inget USB-minne hittades!", "Inget USB-minne hittades!", QuickMessage.Type.OK, QuickMessage.Image.Error);
                        }
                    }
                    if (driveLabel.Length != 0)
                    {
                        string[] folder = null;

                        try
                        {
                            // If the folders cannot be read, a message is shown but the tree is
                            // still rebuilt with only the root item.
                            if (Directory.GetDirectories(driveLabel) != null)
                            {
                                folder = Directory.GetDirectories(driveLabel);
                            }
                        }
                        catch
                        {
                            QuickMessage.Show("Inga mappar hittades!", "Fel!", QuickMessage.Type.OK, QuickMessage.Image.Error);
                        }
                        //drivelabel är en näst-högsta nivå - skapa och infoga dess underliggande ett nytt nivå(träd)
                        TreeViewItem rootTVI = new TreeViewItem();
                        rootTVI.Header = driveLabel;
                        rootTVI.Tag = driveLabel;
                        rootTVI.Selected += new RoutedEventHandler(ChildSelected);

                        //Clear all items to avoid a doubble unit in the list
                        this.treeViewFolders.Items.Clear();

                        this.treeViewFolders.Items.Add(rootTVI);

                        int count = 0;
                        if (folder != null)
                        {
                            foreach (string s in folder)
                            {
                                TreeViewItem tvi = new TreeViewItem();
                                var filename = s;
                                // The header is the full path with the drive root removed; for
                                // example "E:\Backup" under driveLabel "E:\" becomes "Backup".
                                tvi.Header = filename.Replace(driveLabel, "");
                                tvi.Tag = s;
                                tvi.Selected += new RoutedEventHandler(ChildSelected);
                                tvi.Expanded += new RoutedEventHandler(ChildExpanded);
                                rootTVI.Items.Add(tvi);

                                // Adds one empty placeholder child per subfolder so the node shows
                                // an expander; UpdateTreeView recognises placeholders because they
                                // have no Header. A folder that denies access gets no
                                // placeholders.
                                string[] tempFolder = new string[0];
                                // folder[count] is the same entry as s, because count moves
                                // forward once per iteration of the foreach.
                                try { tempFolder = Directory.GetDirectories(folder[count].ToString()); }
                                catch (UnauthorizedAccessException) { }
                                foreach (string filenameT in tempFolder)
                                {
                                    TreeViewItem tempTvi = new TreeViewItem();
                                    tvi.Items.Add(tempTvi);
                                }
                                count = count + 1;
                            }
                        }

                        UpdateFilelist();

                        // Clears any selection so that restore and remove start with nothing
                        // marked after a rebuild.
                        listViewFile.SelectedIndex = -1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exact type checks again: only these types get their own text, and everything
                // else gets the generic list of possible causes.
                if (ex.GetType() == typeof(IOException) || ex.GetType() == typeof(DirectoryNotFoundException))
                {
                    QuickMessage.Show("Enheten är ej tillgänglig eller full.", "Fel vid säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Error);
                }
                else if (ex.GetType() == typeof(UnauthorizedAccessException))
                {
                    QuickMessage.Show("Kontrollera dina rättigheter för enheten:\n\n", "Fel vid säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Error);
                }
                else
                {
                    QuickMessage.Show("Fel har inträffat vid säkerhetskopiering. Möjliga fel:" + "\n\n" + " 1. Kontrollera att enheten som ska sparas till är angiven.\n\n" + "2. Kontrollera dina rättigheter för enheten: \n", "Fel vid säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.OK);
                }
            }
        }

        /// <summary>
        /// Kontrollerar vilken enhet som användaren valt i Drivrutiner.
        /// </summary>
        private void cBoxDriveSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected item is null while the combo box is being cleared and refilled, and the
            // handler then does nothing.
            ComboBoxItem cmb = (sender as ComboBox).SelectedItem as ComboBoxItem;
            if (cmb == null)
                return;
            // The chosen root becomes the drive, the tree root and the target folder, and the tree
            // is then rebuilt without rescanning drives.
            driveLabel = cmb.Content.ToString();
            DriverNameUSB = cmb.Content.ToString();
            tviSelected.Header = driveLabel;
            tviSelected.Tag = driveLabel;
            bool updateFileListOnly = true;
            InitListViewFiles(updateFileListOnly);
        }

        private void ButtonRemoveFileClick(object sender, RoutedEventArgs e)
        {

            try
            {
                if (DriverNameUSB.Length == 0)
                {
                    QuickMessage.Show("Inget USB-minne hittades!", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Exclamation);
                    return;
                }

                // At least one file must be marked; a single file is confirmed by name, several
                // are confirmed together with one question.
                if ((listViewFile.SelectedItems.Count < 1))
                {
                    QuickMessage.Show("Ingen fil är markerad i listan!" + FileName, "Ta bort fil", QuickMessage.Type.OK, QuickMessage.Image.Error);
                    return;
                }

                if ((listViewFile.SelectedItems.Count == 1))
                {
                    FileInformation listValue = listViewFile.SelectedItem as FileInformation;
                    FileName = listValue.Namn;

                    if (QuickMessage.Show("Vill du ta bort filen: " + FileName, "Ta bort fil", QuickMessage.Type.YesNo, QuickMessage.Image.Question) == QuickMessage.ReturnValue.Yes)
                    {

                        // Deletes from the folder in tviSelected.Tag, joined with a backslash and
                        // the bare name, the same way the copy handlers build their paths.
                        File.Delete(tviSelected.Tag + "\\" + FileName);

                      
                        UpdateFilelist();

                    }
                }
                else
                {
                    if (QuickMessage.Show("Flera filer är markerade i listan! Vill du ta bort dessa?", "Ta bort filer", QuickMessage.Type.YesNo, QuickMessage.Image.Question) == QuickMessage.ReturnValue.Yes)
                    {
                        // Only files are deleted inside the loop; the bound collection is not
                        // touched until UpdateFilelist resets ItemsSource after the loop. An
                        // exception stops the loop, leaves the earlier deletions in place, skips
                        // the refresh and jumps to the error message.
                        foreach (FileInformation obj in listViewFile.SelectedItems)
                        {
                            string fileName = obj.Namn;

                            File.Delete(tviSelected.Tag + "\\" + fileName);
                           
                        }
                        UpdateFilelist();

                    }
                    listViewFile.UnselectAll();
                }
            }
            catch
            {
                QuickMessage.Show("Ett fel inträffade när filen/filerna skulle tas bort", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.OK);
            }
            // The selection is cleared on every path, including after an error.
            listViewFile.UnselectAll();
        }

        private void ButtonCopyAllCompanyClick(object sender, RoutedEventArgs e)
        {

            try
            {
                if (DriverNameUSB.Length == 0)
                {
                    QuickMessage.Show("Inget USB-minne hittades!", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Exclamation);
                    return;
                }

                // A Windows Forms folder picker that opens at PathData; pressing OK replaces
                // PathData with the picked folder.
                System.Windows.Forms.FolderBrowserDialog fo = new System.Windows.Forms.FolderBrowserDialog();
                fo.SelectedPath = this.PathData;
                fo.Description = "Markera den mapp du vill säkerhetskopiera.";
                bool isOKPressed = false;

                if (fo.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    isOKPressed = true;
                    this.PathData = fo.SelectedPath;
                }

                if (isOKPressed == true && PathData.Length != 0)
                {
                    // The wait cursor is put back to the arrow both after a normal finish and in
                    // the catch block.
                    System.Windows.Input.Mouse.SetCursor(Cursors.Wait);

                    DirectoryInfo di = new DirectoryInfo(PathData);

                    long totalSize = 0;

                    FileInfo[] fi = di.GetFiles();

                    foreach (FileInfo fin in fi)
                    {

                        if (fin.Name.EndsWith(".sk7"))
                        {
                            totalSize += fin.Length;
                        }
                    }

                    string device = "USB-minnet";

                    if (QuickMessage.Show("Alla deklarationsfiler i mappen " + this.PathData +
                    " kommer nu att kopieras till " + device + ". Vill du fortsätta?", "Säkerhetskopiering",
                        QuickMessage.Type.YesNo, QuickMessage.Image.Information) == QuickMessage.ReturnValue.Yes)
                    {
                        foreach (string filename in Directory.GetFiles(this.PathData))
                        {
                            // Only names ending in ".sk7" are copied; EndsWith is case-sensitive
                            // here, so ".SK7" is skipped.
                            if (filename.EndsWith(".sk7"))
                            {
                                FileInfo fic = new FileInfo(filename);
                                // The target is the selected tree folder when its Tag is
                                // non-empty, otherwise the drive root.
                                string myDrive = DriverNameUSB;
                                if (tviSelected != null)
                                {
                                    if (tviSelected.Tag.ToString().Length != 0)
                                    {
                                        myDrive = tviSelected.Tag.ToString();
                                    }
                                }
                                // The destination is made by replacing the PathData part of the
                                // full source path with the target. Example: PathData "C:\Data",
                                // file "C:\Data\a.sk7" and target "E:\Backup" give
                                // "E:\Backup\a.sk7".
                                FileInfo fit = new FileInfo(filename.Replace(this.PathData, myDrive));
                                File.Copy(fic.FullName, fit.FullName, true);
                                //--- UNLOCK the Destination file after COPY 
                                if (FileUtilities.IsLockedFile(fit.FullName))
                                {
                                    FileUtilities.UnLockFile(fit.FullName);
                                }

                            }
                        }
                    }

                    // Refreshes the list whether or not the user confirmed the copy.
                    UpdateFilelist();

                    System.Windows.Input.Mouse.SetCursor(Cursors.Arrow);
                }
            }
            catch
            {
                QuickMessage.Show("Ett fel inträffade när filerna skulle kopieras till USB", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.OK);
                System.Windows.Input.Mouse.SetCursor(Cursors.Arrow);
            }
        }

        private void ButtonCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ButtonMarkAllClick(object sender, RoutedEventArgs e)
        {
            listViewFile.SelectAll();
        }

        private void ButtonUnMarkAllClick(object sender, RoutedEventArgs e)
        {
            listViewFile.UnselectAll();
        }

        private void View_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Changing the tree selection only refreshes the list; ChildSelected is what moves
            // tviSelected.
            UpdateFilelist();
        }

        private void ChildSelected(object sender, RoutedEventArgs e)
        {
            // Reads the tree's SelectedItem rather than sender. Selected bubbles up through the
            // ancestors' handlers as well, so every call still lands on the node that was actually
            // clicked.
            tviSelected = treeViewFolders.SelectedItem as TreeViewItem;
            tviSelected.IsSelected = true;
            UpdateFilelist();
        }

        private void ChildExpanded(object sender, RoutedEventArgs e)
        {
            UpdateTreeView(sender);
        }

        private void ListBoxItemSelected(object sender, SelectionChangedEventArgs e)
        {
            // Marks the selection change as handled so that it does not travel further up the
            // element tree.
            e.Handled = true;
        }

        /// <summary>
        /// Hämtar namnet på kolumnen som användaren vill sortera och skickar vidare till sortering.
        /// </summary>
        private void GridViewColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            // Sorting fewer than two rows would change nothing, so the click is ignored.
            if (listViewFile.Items.Count < 2)
                return;

            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            if (headerClicked != null && headerClicked.Column != null)
            {
                // The header text is passed on as the property name for SortDescription, so it
                // must match a property of FileInformation.
                string header = headerClicked.Column.Header.ToString();
                ListSortDirection direction;

                if (headerClicked != lastHeaderClicked)
                {
                    direction = ListSortDirection.Ascending;
                }
                else
                {
                    if (lastDirection == ListSortDirection.Ascending)
                    {
                        direction = ListSortDirection.Descending;
                    }
                    else
                    {
                        direction = ListSortDirection.Ascending;
                    }
                }

                Sort(header, direction);

                if (direction == ListSortDirection.Ascending)
                {
                    // Arrow templates come from the window resources; the previously sorted column
                    // loses its arrow below.
                    headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
                }
                else
                {
                    headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
                }

                // Remove arrow from previously sorted header
                if (lastHeaderClicked != null && lastHeaderClicked != headerClicked)
                {
                    lastHeaderClicked.Column.HeaderTemplate = null;
                }


                lastHeaderClicked = headerClicked;
                lastDirection = direction;
            }
        }

        /// <summary>
        /// Sorterar listan med avseende på kolumn och riktning.
        /// </summary>
        private void Sort(string columnToSort, ListSortDirection direction)
        {
            // Works on the default view of the bound collection; clearing the old descriptions
            // first leaves only one sort key at a time.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(listViewFile.ItemsSource);


            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(columnToSort, direction);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();
        }

        /// <summary>
        /// Uppdaterar TreeView
        /// </summary>
        private void UpdateTreeView(object sender)
        {

            try
            {
                TreeViewItem tvi = treeViewFolders.SelectedItem as TreeViewItem;
                // The sender is the item that raised Expanded. Because Expanded bubbles, ancestors
                // also receive it, but their first child already has a header, so they are left
                // alone.
                tvi = sender as TreeViewItem;

                bool Expanded = false;
                if (tvi.IsExpanded)
                {
                    Expanded = true;
                }

                // Lazy loading runs only for an expanded node whose first child is a header-less
                // placeholder; nodes that are already loaded keep their children.
                if (Expanded && tvi.HasItems)
                {
                    TreeViewItem I1 = tvi.Items[0] as TreeViewItem;
                    if (tvi != null && !I1.HasHeader)
                    {
                        // The placeholders are removed and replaced by one real node per
                        // subfolder. Each real node gets at most one placeholder (break after the
                        // first) if it has any subfolder. If reading fails partway, the node keeps
                        // only the children added so far and an error box is shown.
                        string[] folder = Directory.GetDirectories(tvi.Tag.ToString());

                        int count = 0;
                        tvi.Items.Clear();
                        foreach (string s in folder)
                        {
                            TreeViewItem tempTvi = new TreeViewItem();
                            // The header is the last path segment; for example "E:\Backup\Old"
                            // becomes "Old".
                            var filename = s.Remove(0, s.LastIndexOf("\\") + 1);
                            tempTvi.Header = filename;
                            tempTvi.Tag = s;
                            tempTvi.Selected += new RoutedEventHandler(ChildSelected);
                            tempTvi.Expanded += new RoutedEventHandler(ChildExpanded);
                            tvi.Items.Add(tempTvi);

                            string[] tempFolder = Directory.GetDirectories(folder[count].ToString());
                            foreach (string str in tempFolder)
                            {
                                TreeViewItem tempTvi2 = new TreeViewItem();
                                tempTvi.Items.Add(tempTvi2);

                                break;
                            }
                            count = count + 1;
                        }
                        // Sets the node expanded again after its children were rebuilt.
                        tvi.IsExpanded = true;
                    }
                }
            }

            catch
            {
                QuickMessage.Show("Ett fel inträffade när dialogen skulle uppdateras!", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.OK);
            }
        }

        /// <summary>
        /// Update antal deklarationer i listan
        /// </summary>
        private void UpdateFilelist()
        {
            
            try
            {

                if (this.isRecordPresent)
                {
                    bool folderExist = true;

                    listViewFile.ItemsSource = null;
                    string drive = "";

                    // Lists the selected tree folder, or the drive root while no folder has been
                    // chosen.
                    if (tviSelected.Tag == null)
                    {
                        drive = driveLabel;
                    }
                    else
                    {
                        drive = tviSelected.Tag.ToString();
                    }

                    DirectoryInfo fi = new DirectoryInfo(drive);



                    // A missing or empty folder leaves ItemsSource null, so the list shows nothing
                    // while FileList keeps its old contents.
                    if (fi.Exists)
                    {
                        if (fi.GetFileSystemInfos().Length == 0)
                        {
                            folderExist = false;
                        }
                        else { }
                    }
                    else
                    {
                        folderExist = false;
                    }

                    if (folderExist)
                    {
                        FileInfo[] files = fi.GetFiles();

                        FileList.Clear();

                        IEnumerator myEnumerator = files.GetEnumerator();
                        while (myEnumerator.MoveNext())
                        {
                            // Accepts names ending in ".sk7" or ".sk6", using the text
                            // FileInfo.ToString returns.
                            if (myEnumerator.Current.ToString().EndsWith(".sk7") || myEnumerator.Current.ToString().EndsWith(".sk6"))
                            {
                                string de = "0";
                                string Y = ((FileSystemInfo)myEnumerator.Current).LastWriteTime.Year.ToString();
                                string MM = "";
                                string DD = "";
                                string date = "";

                                // Pads month and day with a leading zero to build a year-month-day
                                // text; month 3 and day 5 become "03" and "05", so text sorting on
                                // Datum follows time order.
                                if (((FileSystemInfo)myEnumerator.Current).LastWriteTime.Month < 10)
                                {
                                    MM = de + ((FileSystemInfo)myEnumerator.Current).LastWriteTime.Month.ToString();
                                }
                                else
                                {
                                    MM = ((FileSystemInfo)myEnumerator.Current).LastWriteTime.Month.ToString();
                                }
                                if (((FileSystemInfo)myEnumerator.Current).LastWriteTime.Day < 10)
                                {
                                    DD = de + ((FileSystemInfo)myEnumerator.Current).LastWriteTime.Day.ToString();
                                }
                                else
                                {
                                    DD = ((FileSystemInfo)myEnumerator.Current).LastWriteTime.Day.ToString();
                                }
                                date = Y + "-" + MM + "-" + DD;

                                FileList.Add(new FileInformation()
                                {
                                    Namn = myEnumerator.Current.ToString(),
                                    Datum = date
                                });
                            }
                        }
                        listViewFile.ItemsSource = FileList;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only an exception whose message contains this localized device text produces a
                // message box; every other refresh error is dropped silently.
                if (ex.Message.Contains("Enheten är inte klar."))
                {
                    QuickMessage.Show("Kontrollera skivan!", "Säkerhetskopiering", QuickMessage.Type.OK, QuickMessage.Image.Error);
                }
            }
        }
        #region public_get_metoder

        /// <summary>
        /// Plain accessors over the fields above with no checks; whatever collection FileList
        /// returns is the one UpdateFilelist clears, refills and binds.
        /// </summary>
        public Canvas Canvas
        {
            get { return this.canvas; }
            set { this.canvas = value; }
        }
        public string DriverNameUSB
        {
            get { return this.driverNameUSB; }
            set { this.driverNameUSB = value; }
        }
        public ArrayList DriverNameUSBList
        {
            get { return this.driverNameUSBList; }
            set { this.driverNameUSBList = value; }
        }
        public string OpenFile
        {
            get { return this.openFile; }
            set { this.openFile = value; }
        }
        public string KeyData
        {
            get { return this.keyData; }
            set { this.keyData = value; }
        }
        public string KeyBackupIntern
        {
            get { return this.keyBackupIntern; }
            set { this.keyBackupIntern = value; }
        }
        public string KeyBackupExtern
        {
            get { return this.keyBackupExtern; }
            set { this.keyBackupExtern = value; }
        }
        public string PathData
        {
            get { return this.pathData; }
            set { this.pathData = value; }
        }
        public string PathBackupIntern
        {
            get { return this.pathBackupIntern; }
            set { this.pathBackupIntern = value; }
        }
        public string PathBackupExtern
        {
            get { return this.pathBackupExtern; }
            set { this.pathBackupExtern = value; }
        }
        public string FileName
        {
            get { return this.fileName; }
            set { this.fileName = value; }
        }
        public ObservableCollection<FileInformation> FileList
        {
            get { return this.fileList; }
            set { this.fileList = value; }
        }
        #endregion public_get_metoder
    }
}
