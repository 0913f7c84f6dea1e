using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Wizard;
using CoreFileSerializer;
using CoreInfo;
using CoreUtilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using WinSkattMainClass;

namespace WinSkatt.Guides.Oppna
{
    /// <summary>
    /// Open wizard ("OpenAdvanced"): this year's or last year's declaration folder, then the files
    /// in it with company, number and customer number read from each file. The caller opens
    /// openPath when oppna is set.
    /// </summary>
    public partial class GuideOppna : RibbonWindow
    {
        public string regKeyInne = "";
        public string regKeyFore = "";
        public string regKeySettings = "";
        public string extensionInne = "";
        public string extensionFore = "";

        public bool oppna = false;
        public string openPath = "";

        public GuideOppna()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Whether last year's folder may be chosen at all.
        /// </summary>
        public void ShowPrevious(bool show)
        {
            rB_Foregaende.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// isPreviousFolder is set by "Open" and "OpenAdvanced" and cleared by "OpenPrev": when set,
        /// this year's folder is chosen first.
        /// </summary>
        public void InitGuide(bool isPreviousFolder)
        {
            rB_Innevarande.IsChecked = isPreviousFolder;
            rB_Foregaende.IsChecked = !isPreviousFolder;
            ShowDialog();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        private void PageFiler_Selecting(object sender, WizardSelectedPageChangeEventArgs e)
        {
            bool previous = rB_Foregaende.IsChecked == true;
            ModifyRegistry reg = new ModifyRegistry();
            reg.SubKey = previous ? regKeyFore : regKeyInne;
            FileListView.ItemsSource = ReadFileList(reg.Read("data"), previous ? extensionFore : extensionInne);
        }

        /// <summary>
        /// The declaration files of a folder, each with the company, number and customer number
        /// of its BasInfo block.
        /// </summary>
        internal static List<FileList> ReadFileList(string folder, string extension)
        {
            List<FileList> rows = new List<FileList>();
            if (folder == null || !Directory.Exists(folder))
                return rows;
            foreach (string file in Directory.GetFiles(folder, "*" + extension))
            {
                FileList row = new FileList { Filnamn = Path.GetFileName(file), FilePath = file, Fildatum = File.GetLastWriteTime(file).ToShortDateString() };
                try
                {
                    List<object> loaded = FileSerializer.Deserialize(file, false, true);
                    if (loaded != null && loaded.Count > 0 && loaded[0] is List<object> basInfo)
                    {
                        row.Företag = BasInfo.GetValueByName("_name", basInfo);
                        row.Orgnr = BasInfo.GetValueByName("_personNo", basInfo);
                        row.Kundnr = BasInfo.GetValueByName("_customNo", basInfo);
                    }
                }
                catch (Exception)
                {
                    // A file that cannot be read is still listed, by its name only.
                }
                rows.Add(row);
            }
            return rows;
        }

        private void FileListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            wizard.ExecuteFinish();
        }

        private void CloseWizard(object sender, RoutedEventArgs e)
        {
            if (FileListView.SelectedItem is FileList row)
            {
                openPath = row.FilePath;
                oppna = true;
            }
            Close();
        }
    }
}
