using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using CoreCloudManager;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    /// <summary>
    /// The declaration files in the cloud: opens the chosen one, removes it, or only hands its
    /// name back (getFileNameOnly) in selectedFileName. Opened from the cloud menu it also uploads
    /// files from disk, checks a file out to or in from the data folder, and converts last year's
    /// files.
    /// </summary>
    public partial class CloudHandler : Window
    {
        /// <summary>
        /// Last year's files (.sk6) are listed instead of this year's (.sk7), for the next Open only.
        /// </summary>
        public static bool isPrevYear = false;
        public static bool getFileNameOnly = false;
        public static string selectedFileName = "";

        private bool remove;
        private List<CloudManager.FileFromCloud> files;

        public CloudHandler()
        {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                this.Owner = WinSkattMain.Instance.MainWindow;
            else
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// open: a file is chosen to be opened (or only named); remove: the chosen file is removed
        /// from the cloud; neither: the cloud files are browsed and the chosen one is opened, with
        /// the cloud actions at hand.
        /// </summary>
        public static void Open(bool open, bool remove = false)
        {
            CloudHandler wnd = new CloudHandler();
            wnd.Initialize(remove && !open, !open && !remove);
            wnd.ShowDialog();
            isPrevYear = false;
        }

        private void Initialize(bool remove, bool browse = false)
        {
            this.remove = remove;
            if (browse)
            {
                CloudActions.Visibility = Visibility.Visible;
            }
            if (remove)
            {
                Title = "Ta bort fil i molnet";
                Ok.Content = "Ta bort";
            }
            else if (getFileNameOnly)
            {
                Ok.Content = "Välj";
            }
            files = WinSkatt.WinSkattCloudManager.Instance.GetAllFenraRexFiles(!isPrevYear);
            listViewFiles.ItemsSource = files.Select(f => new { f.name, f.lastModified }).ToList();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (listViewFiles.SelectedIndex < 0)
                return;
            string fileName = files[listViewFiles.SelectedIndex].name;

            if (getFileNameOnly)
            {
                selectedFileName = fileName;
            }
            else if (remove)
            {
                if (QuickMessage.Show("Vill du ta bort " + fileName + " från molnet?", "Ta bort fil", QuickMessage.Type.YesNo, QuickMessage.Image.Question) != QuickMessage.ReturnValue.Yes)
                    return;
                if (!WinSkatt.WinSkattCloudManager.Instance.DeleteFileOnCloud(fileName))
                {
                    QuickMessage.Show("Det gick inte att ta bort filen." + CloudManager.genericConnectionErrorSuffix, "Ta bort fil", QuickMessage.Type.OK, QuickMessage.Image.Error);
                    return;
                }
            }
            else
            {
                Close();
                WinSkatt.WinSkattCloudManager.Instance.OpenCompanyFromCloud(fileName, isPrevYear ? ".sk6" : ".sk7");
                return;
            }
            Close();
        }

        private void LaddaUpp_Click(object sender, RoutedEventArgs e)
        {
            if (WinSkatt.WinSkattCloudManager.Instance.UploadFileToCloud("", WinSkatt.WinSkattCloudManager.Instance.GetDataFolder()) == CloudManager.UploadFileToCloudReturn.GenericFailure)
                QuickMessage.Show("Det gick inte att ladda upp filen." + CloudManager.genericConnectionErrorSuffix, "Ladda upp fil", QuickMessage.Type.OK, QuickMessage.Image.Error);
            Initialize(false, true);
        }

        private void CheckaUt_Click(object sender, RoutedEventArgs e)
        {
            if (listViewFiles.SelectedIndex >= 0 && !WinSkatt.WinSkattCloudManager.Instance.CheckOutFile(files[listViewFiles.SelectedIndex].name, true))
                QuickMessage.Show("Det gick inte att checka ut filen." + CloudManager.genericConnectionErrorSuffix, "Checka ut fil", QuickMessage.Type.OK, QuickMessage.Image.Error);
        }

        private void CheckaIn_Click(object sender, RoutedEventArgs e)
        {
            if (listViewFiles.SelectedIndex >= 0 && !WinSkatt.WinSkattCloudManager.Instance.CheckInFile(files[listViewFiles.SelectedIndex].name, true))
                QuickMessage.Show("Det gick inte att checka in filen." + CloudManager.genericConnectionErrorSuffix, "Checka in fil", QuickMessage.Type.OK, QuickMessage.Image.Error);
            Initialize(false, true);
        }

        /// <summary>
        /// Each of last year's cloud files (.sk6 in the 2016 folder) is converted into this year's
        /// folder under the same name with .sk7; a file already there is not overwritten.
        /// </summary>
        private void KonverteraAlla_Click(object sender, RoutedEventArgs e)
        {
            WinSkatt.WinSkattCloudManager cloud = WinSkatt.WinSkattCloudManager.Instance;
            cloud.SetBaseFolderOverride("BL Skatt 2016");
            List<CloudManager.FileFromCloud> prevFiles = cloud.GetAllFenraRexFiles(false);
            cloud.SetBaseFolderOverride("");
            foreach (CloudManager.FileFromCloud file in prevFiles)
            {
                string newFileName = Path.ChangeExtension(file.name, ".sk7");
                if (!files.Exists(f => f.name == newFileName) && !cloud.ConvertAllCloud(file.name, newFileName, WinSkattMain.Instance.GetTemporaryFileDirectory() + @"\" + file.name, file.properties))
                    QuickMessage.Show("Det gick inte att konvertera " + file.name + "." + CloudManager.genericConnectionErrorSuffix, "Konvertera filer", QuickMessage.Type.OK, QuickMessage.Image.Error);
                cloud.SetBaseFolderOverride("");
            }
            Initialize(false, true);
        }

        private void Avbryt_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
