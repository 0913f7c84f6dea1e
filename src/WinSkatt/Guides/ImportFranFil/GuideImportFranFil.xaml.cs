using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Wizard;
using CoreCloudManager;
using CoreFileSerializer;
using CoreFormModel;
using CoreInfo;
using CoreUtilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using WinSkattMainClass;

namespace WinSkatt.Guides.ImportFranFil
{
    /// <summary>
    /// Guide for importing forms from another declaration. The first page lists the declaration
    /// files (the cloud files when connected, otherwise the files of the data folder), the second
    /// the forms of the chosen file. After InitGuide returns, the caller reads openPath (empty when
    /// the guide was cancelled) and the rows selected in FileListViewBlanketter.
    /// </summary>
    public partial class GuideImportFranFil : RibbonWindow
    {
        /// <summary>Set while the guide is shown, so the help key can tell it is open.</summary>
        public static GuideImportFranFil instance = null;

        public string regKeyInne;
        public string regKeySettings;
        public string extensionInne;

        public string openPath = "";

        private string dataFolder = "";
        private string selectedPath = "";

        private ObservableCollection<FileList> FileCollection = new ObservableCollection<FileList>();
        private ObservableCollection<Blankett> BlankettCollection = new ObservableCollection<Blankett>();

        public GuideImportFranFil()
        {
            InitializeComponent();
        }

        public void InitGuide(RoutedEventArgs e)
        {
            instance = this;
            ShowDialog();
            instance = null;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);

            ModifyRegistry myRegistry = new ModifyRegistry();
            myRegistry.BaseRegistryKey = Registry.CurrentUser;
            myRegistry.SubKey = regKeyInne;
            OppnaFile(myRegistry.Read("data"));
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // The newest window owned by the main window becomes the owner, so the guide opens
            // above any dialog that is already open.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        private void OppnaAnnan(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog openFileDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            openFileDialog1.SelectedPath = dataFolder;

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                OppnaFile(openFileDialog1.SelectedPath);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Lists the declaration files: the cloud files when connected, otherwise the files with
        /// extensionInne in the given folder, each with the company name and number of its
        /// basic data.
        /// </summary>
        private void OppnaFile(string path)
        {
            Mouse.SetCursor(Cursors.Wait);
            FileCollection.Clear();

            if (WinSkattCloudManager.Instance.IsConnected())
            {
                foreach (CloudManager.FileFromCloud file in WinSkattCloudManager.Instance.GetAllFenraRexFiles(true))
                {
                    object orgNum, fName;
                    file.properties.TryGetValue("orgNum", out orgNum);
                    file.properties.TryGetValue("fName", out fName);
                    FileCollection.Add(new FileList
                    {
                        Företag = fName == null ? "" : fName.ToString(),
                        Orgnr = orgNum == null ? "" : orgNum.ToString(),
                        Filnamn = file.name,
                        Fildatum = file.lastModified.ToString(),
                        FilePath = file.name
                    });
                }
            }
            else if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
            {
                dataFolder = path;
                foreach (string fileName in Directory.GetFiles(path, "*" + extensionInne))
                {
                    FileList row = new FileList
                    {
                        Företag = "",
                        Orgnr = "",
                        Filnamn = Path.GetFileName(fileName),
                        Fildatum = File.GetLastWriteTime(fileName).ToShortDateString(),
                        FilePath = fileName
                    };
                    try
                    {
                        List<object> saveList = FileSerializer.Deserialize(fileName, false, true);
                        if (saveList != null)
                        {
                            BasInfo basInfo = new BasInfo();
                            basInfo.FromSaveList(saveList[0] as List<object>);
                            row.Företag = basInfo.Name;
                            row.Orgnr = basInfo.PersonNo;
                        }
                    }
                    catch (Exception)
                    {
                        // A file that cannot be read is still listed, without company details.
                    }
                    FileCollection.Add(row);
                }
            }

            tBlockSokvag.Text = dataFolder;
            FileListViewInnevarande.ItemsSource = FileCollection;
            if (FileCollection.Count > 0)
            {
                FileListViewInnevarande.SelectedIndex = 0;
            }
            Mouse.SetCursor(Cursors.Arrow);
        }

        /// <summary>
        /// Leaving the file page loads the chosen file and lists its forms, each instance of a
        /// multiple form on a row of its own.
        /// </summary>
        private void OpenFile_Unselected(object sender, WizardSelectedPageChangeEventArgs e)
        {
            FileList row = FileListViewInnevarande.SelectedItem as FileList;
            BlankettCollection.Clear();
            selectedPath = "";

            List<object> loadList = null;
            if (row != null && WinSkattMain.Instance.ImportFile(row.FilePath, ref loadList))
            {
                selectedPath = row.FilePath;
                FormModel formModel = loadList[1] as FormModel;
                foreach (Form form in formModel.Formlist)
                {
                    string name = ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(form.FormNo));
                    if (name.Length == 0)
                    {
                        continue;
                    }
                    if (ApplicationInfo.FormInfo.IsMultiple(form.FormNo))
                    {
                        name += " (" + form.MultNo + ")";
                    }
                    BlankettCollection.Add(new Blankett { BlankettNamn = name, formNo = form.FormNo, multNo = form.MultNo });
                }
            }
            FileListViewBlanketter.ItemsSource = BlankettCollection;
        }

        private void Blanketter_Finish(object sender, RoutedEventArgs e)
        {
            openPath = selectedPath;
        }

        private void File_Cancel(object sender, RoutedEventArgs e)
        {
            openPath = "";
        }
    }
}
