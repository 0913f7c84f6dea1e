/*
 * Lists the ".sk7" declaration files of the data folder named in the registry and, when the wizard
 * finishes, deletes the selected ones after one yes/no question. The list comes from
 * GuideOppna.ReadFileList, so each row carries the company details read from its file. Each
 * selected file is checked before deletion, and the window closes whatever the answer.
 */
using ActiproSoftware.Windows.Controls.Ribbon;
using CoreSharedResources.Dialogs;
using CoreUtilities;
using System;
using System.Linq;
using System.Windows;
using WinSkatt.Guides.Oppna;
using WinSkattMainClass;

namespace WinSkatt.Guides.TaBort
{
    /// <summary>
    /// Remove wizard: the declaration files of the data folder, of which the chosen ones are
    /// deleted after a question. The open file and files in use (read-only) are not removed.
    /// </summary>
    public partial class GuideTaBort : RibbonWindow
    {
        public GuideTaBort()
        {
            InitializeComponent();
            ModifyRegistry reg = new ModifyRegistry();
            reg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
            // Filled once in the constructor. ReadFileList returns an empty list when the registry
            // value is null or the folder is missing, and lists an unreadable file by name only.
            FileListView.ItemsSource = GuideOppna.ReadFileList(reg.Read("data"), ".sk7");
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // The owner is the main window, or the last window it owns when there is one, so the
            // wizard opens above the topmost dialog.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        private void CloseWizard(object sender, RoutedEventArgs e)
        {
            var rows = FileListView.SelectedItems.Cast<FileList>().ToList();
            // With nothing selected, or on No, nothing is deleted and the window just closes.
            if (rows.Count > 0 && QuickMessage.Show("Vill du ta bort " + rows.Count + " fil(er)?", "Ta bort", QuickMessage.Type.YesNo, QuickMessage.Image.Question) == QuickMessage.ReturnValue.Yes)
            {
                foreach (FileList row in rows)
                {
                    // A skipped file gets its own warning, and the loop goes on with the other
                    // selected files.
                    if (row.FilePath == WinSkattMain.Instance.FileName || FileUtilities.IsLockedFile(row.FilePath))
                    {
                        QuickMessage.Show("Filen " + row.Filnamn + " är öppen eller används och tas inte bort.", "Ta bort", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                        continue;
                    }
                    FileUtilities.DeleteFile(row.FilePath);
                }
            }
            Close();
        }
    }
}
