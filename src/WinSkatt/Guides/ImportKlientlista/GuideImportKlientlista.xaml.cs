/*
 * Runs the client-list import wizard window and collects the user's choice between the importMoln
 * and importLokalt options plus a local path. When the window initializes, its owner is set to the
 * main window, or to the main window's most recently owned window if there is one. When it loads,
 * it registers with the shared dialog manager and sets the import option according to the license.
 * Focus on the BLS or BS page sets the isBLS/isBS pair. That pair decides whether Browse picks a
 * folder into tbPathLocal or a CSV file into tbPathLocalBS. Either CloseWizard overload sets
 * finished.
 */
using ActiproSoftware.Windows.Controls.Ribbon;
using CoreUtilities;
using CoreWarningManager;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSkattMainClass;

namespace WinSkatt.Guides.ImportKlientlista
{
    public partial class GuideImportKlientlista : RibbonWindow
    {
        public GuideImportKlientlista()
        {
            InitializeComponent();
        }

        private ModifyRegistry reg;

        public bool foreslaBilaga = false;
        public bool utskriftNollor = false;
        public bool skapaBalansResultatHeltal = false;
        public bool visaSkuldposter = false;
        public bool fargUtskrift = false;

        /// <summary>
        /// Set only by the page GotFocus handlers, and exactly one is true after either page has
        /// had focus. Browse branches on isBLS alone, so while both are still false it takes the BS
        /// file-picker path.
        /// </summary>
        public bool isBLS = false;
        public bool isBS = false;

        /// <summary>
        /// Without the LicenseMoln license, importMoln is disabled and importLokalt is checked
        /// instead, so one option is always selected when the window opens.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
            if (WinSkattMain.Instance.LicenseMoln)
            {
                this.importMoln.IsChecked = true;
            }
            else
            {
                this.importMoln.IsEnabled = false;
                this.importLokalt.IsChecked = true;
            }
        }

        /// <summary>
        /// Example: if the main window already owns two windows, OwnedWindows[1] (the last one)
        /// becomes the owner. This keeps the wizard attached to whatever window is currently
        /// stacked on top.
        /// </summary>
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

        /// <summary>
        /// Set to true by both CloseWizard overloads and never reset here, so it stays true for the
        /// rest of this window's life.
        /// </summary>
        public bool finished = false;

        /// <summary>
        /// Navigating to the page named PageFinished is not shown as a normal page change. The
        /// event is marked handled, and the wizard finishes immediately through ExecuteFinish.
        /// </summary>
        private void CloseWizard(object sender, ActiproSoftware.Windows.Controls.Wizard.WizardSelectedPageChangeEventArgs e)
        {
            if (e.NewSelectedPage.Name == "PageFinished")
            {
                finished = true;

                e.Handled = true;

                wizard.ExecuteFinish();
            }
        }

        private void CloseWizard(object sender, RoutedEventArgs e)
        {
            finished = true;
        }

        private void PageBLS_GotFocus(object sender, RoutedEventArgs e)
        {
            isBLS = true;
            isBS = false;
        }

        private void PageBS_GotFocus(object sender, RoutedEventArgs e)
        {
            isBLS = false;
            isBS = true;
        }

        private void WindowUnloaded(object sender, RoutedEventArgs e)
        {

        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralGuideFunctions.TextBox_KeyDown(sender, e);
        }

        /// <summary>
        /// The starting location comes from the current text box if it still points at something
        /// that exists, otherwise from the shared public documents folder. An empty result, meaning
        /// the dialog was cancelled, leaves the text box unchanged.
        /// </summary>
        private void btnBrowseClick(object sender, RoutedEventArgs e)
        {
            string path = "";
            if (isBLS)
            {
                path = this.tbPathLocal.Text;
                if (!Directory.Exists(path))
                {
                    path = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
                }
            }
            else
            {
                path = this.tbPathLocalBS.Text;
                // The BS box holds a chosen file rather than a folder, so it is checked with
                // File.Exists. That value is then passed to OpenFileDlg as the initial directory.
                if (!File.Exists(path))
                {
                    path = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
                }
            }

            string fileName = GuideImportKlientlista.OpenFileDlg(path, isBLS);

            if (fileName.Length != 0)
            {
                if (isBLS)
                {
                    this.tbPathLocal.Text = fileName;
                }
                else
                {
                    this.tbPathLocalBS.Text = fileName;
                }
            }
        }

        private void importMoln_Clicked(object sender, RoutedEventArgs e)
        {
            if (this.importMoln.IsChecked == true)
            {
                btnBrowse.IsEnabled = false;
            }
            else
            {
                btnBrowse.IsEnabled = true;
            }
        }

        /// <summary>
        /// Uses the WinForms dialogs: a folder browser for BLS, a file picker otherwise. The method
        /// returns the chosen path, or an empty string when the user does not confirm with OK.
        /// </summary>
        private static string OpenFileDlg(string path, bool isBLS)
        {
            if (isBLS)
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                dialog.SelectedPath = path;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return dialog.SelectedPath;
                }
                else
                {
                    return "";
                }
            }
            else
            {
                System.Windows.Forms.OpenFileDialog openFile = new System.Windows.Forms.OpenFileDialog();
                // The filter holds two description|pattern pairs: CSV exports first, then all
                // files.
                String filt = "Exportfil BL Byråstöd (*.csv)|*.csv|" +
                             "Alla filer (*.*)|*.*";
                openFile.InitialDirectory = path;
                openFile.Filter = filt;
                openFile.FilterIndex = 0;
                // RestoreDirectory puts the process's current directory back after the dialog
                // closes, so browsing does not change relative-path resolution elsewhere.
                openFile.RestoreDirectory = true;
                if (openFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return openFile.FileName;
                }
                else
                {
                    return "";
                }
            }
        }
    }
}
