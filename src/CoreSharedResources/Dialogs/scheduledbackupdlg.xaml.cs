/*
 * Dialog that copies the files with a given ending from one folder to another as a manual backup.
 * Before it loads, the caller sets RegDataPath and SavePath, which are registry subkeys under the
 * current user, and ProgramExtension. CanvasLoaded reads the source folder from the "data" value
 * and the target folder from "backupexternsavepath". Choosing a target writes it straight back to
 * the registry, while a chosen source lives only in its text box. The backup button is enabled or
 * disabled according to whether a target path is known.
 */
using System;
using System.Windows.Input;

using Microsoft.Win32;

using System.IO;
using System.Windows.Controls;
using System.Windows;
using CoreUtilities;
using System.Windows.Forms;

namespace CoreSharedResources.Dialogs
{
    /// <summary>
    /// Interaction logic for scheduledbackupdlg.xaml
    /// </summary>
    public partial class ScheduledBackupDlg : Window
    {
        public bool ok;
        private Canvas canvas;
        private System.Windows.Controls.Button buttonToSave = new System.Windows.Controls.Button();
        /// <summary>
        /// Subkey whose "data" value gives the source folder; it must be set before the canvas
        /// loads.
        /// </summary>
        public string RegDataPath = "";
        /// <summary>
        /// Subkey whose "backupexternsavepath" value gives the target folder; it is read on load
        /// and written whenever a target is chosen.
        /// </summary>
        public string SavePath = "";
        /// <summary>
        /// Suffix tested with EndsWith, so include the dot: "db" would also match a file named
        /// "a.xdb".
        /// </summary>
        private string programExtension = "";

        public ScheduledBackupDlg()
        {
            InitializeComponent();
            CoreDialogFunctions.DialogZoomManager.Instance.Initialize(this);
			this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
		}

        private void WindowClosed(object sender, EventArgs e)
        {
            CoreDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Picks an owner. The main window is used when it owns no windows or its newest owned
        /// window is not yet loaded, and then only if it is active. Otherwise the newest loaded
        /// owned window is used, so this dialog sits above the most recent dialog. Any exception
        /// leaves the dialog without an owner.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            try
            {
                if (ApplicationRoot.MainWindow != null)
                {
                    if (ApplicationRoot.MainWindow.OwnedWindows.Count == 0 || (ApplicationRoot.MainWindow.OwnedWindows.Count > 0 && (!ApplicationRoot.MainWindow.OwnedWindows[ApplicationRoot.MainWindow.OwnedWindows.Count - 1].IsLoaded)))
                    {
                        if (ApplicationRoot.MainWindow.IsActive)
                        {
                            this.Owner = ApplicationRoot.MainWindow;
                        }
                    }
                    else
                    {
                        this.Owner = ApplicationRoot.MainWindow.OwnedWindows[ApplicationRoot.MainWindow.OwnedWindows.Count - 1];
                    }
                }
            }
            catch
            {
            }
        }
        
        private void WindowUnLoaded(object sender, RoutedEventArgs e)
        {

        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            // Kept for the Canvas property.
            canvas = sender as Canvas;
            ModifyRegistry regsave = new ModifyRegistry();
            regsave.BaseRegistryKey = Registry.CurrentUser;
            regsave.SubKey = RegDataPath;
            tBoxPathWhatToSave.Text = regsave.Read("data");

            regsave.SubKey = SavePath;
            tBoxPathWhereToSave.Text = regsave.Read("backupexternsavepath");
            // With no stored target, the backup button is disabled and the user is asked to pick a
            // folder.
            if (tBoxPathWhereToSave.Text == "")
            {
                button_MakeBackup.IsEnabled = false;
                QuickMessage.Show("Markera den mapp du vill säkerhetskopiera till!", "Ingen sökväg", QuickMessage.Type.Ok, QuickMessage.Image.Exclamation);
            }
            else
            {
                button_MakeBackup.IsEnabled = true;
            }
        }

        /// <summary>
        /// Unlike the target, the chosen source is not written to the registry, so the next load
        /// shows the stored "data" value again.
        /// </summary>
        private void btnWhatToSave(object sender, RoutedEventArgs e)
        {
            // stor söka-knapp
            FolderBrowserDialog openFileDlg = new FolderBrowserDialog();
            openFileDlg.SelectedPath = tBoxPathWhatToSave.Text;
            openFileDlg.Description = "Markera den mapp du vill säkerhetskopiera.";
            if (openFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                tBoxPathWhatToSave.Text = openFileDlg.SelectedPath;
            }
        }

        private void btnWhereToSave(object sender, RoutedEventArgs e)
        {
            // stor söka-knapp
            FolderBrowserDialog openFileDlg = new FolderBrowserDialog();
            openFileDlg.SelectedPath = tBoxPathWhereToSave.Text;
            openFileDlg.Description = "Markera den mapp du vill säkerhetskopiera till.";
            // Cancelling the folder dialog leaves the text box, the registry and the button state
            // untouched.
            if (openFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                tBoxPathWhereToSave.Text = openFileDlg.SelectedPath;
                ModifyRegistry regsave = new ModifyRegistry();
                regsave.BaseRegistryKey = Registry.CurrentUser;
                regsave.SubKey = SavePath;
                regsave.Write("backupexternsavepath", tBoxPathWhereToSave.Text);
                if (tBoxPathWhereToSave.Text != "")
                {
                    button_MakeBackup.IsEnabled = true;
                }
                else
                {
                    button_MakeBackup.IsEnabled = false;
                }
            }
        }

        private void btnCancel(object sender, RoutedEventArgs e)
        {
            ok = false;
            this.Close();
        }

        private void btnMakeBackup(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both paths must be set and must differ as strings. Two spellings of the same
                // folder, such as one with a trailing backslash, pass this test.
                if (tBoxPathWhatToSave.Text != "" && tBoxPathWhereToSave.Text != "" && tBoxPathWhatToSave.Text != tBoxPathWhereToSave.Text)
                {
                    if (tBoxPathWhereToSave.Text != "")
                    {
                        // Creates the target folder together with any missing parent folders.
                        if (!Directory.Exists(tBoxPathWhereToSave.Text))
                        {
                            Directory.CreateDirectory(tBoxPathWhereToSave.Text);
                        }
                    }

                    DirectoryInfo myDir = new DirectoryInfo(tBoxPathWhatToSave.Text);
                    // Throws DirectoryNotFoundException early when the source folder is missing,
                    // which the catch below reports as an unavailable drive.
                    myDir.GetFiles();

                    System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Wait);

                    // kopiera databas
                    string[] files = Directory.GetFiles(tBoxPathWhatToSave.Text);
                    // Only files directly in the source folder are copied; subfolders are not
                    // searched.
                    foreach (string file in files)
                    {
                        // The match is case-sensitive, so ".DB" does not match ".db".
                        if (file.EndsWith(ProgramExtension))
                        {
                            FileInfo tf = new FileInfo(file);
                            // The target name is built by joining the target folder with the
                            // file name. For example, C:\data\a.x with target E:\bak
                            // gives E:\bak\a.x. Existing target files are overwritten.
                            FileInfo tf2 = new FileInfo(Path.Combine(tBoxPathWhereToSave.Text, tf.Name));
                            System.IO.File.Copy(tf.FullName, tf2.FullName, true);
                        }
                    }
                    System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);
                    QuickMessage.Show("Alla filer i mappen " + tBoxPathWhatToSave.Text + " har kopierats till " + tBoxPathWhereToSave.Text + ".", "Säkerhetskopiering", QuickMessage.Type.Ok, QuickMessage.Image.OK);
                }
                else
                {
                    QuickMessage.Show("Kontrollera att både mapp som ska sparas samt den mapp som säkerhetskopiorna ska sparas till är angivna!", "Säkerhetskopiering", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
                }
            }
            catch (Exception error)
            {
                // The type checks are exact rather than "is". Subclasses such as
                // FileNotFoundException or PathTooLongException fall through to the general
                // message. DirectoryNotFoundException is listed on its own because it is itself an
                // IOException subclass.
                if (error.GetType() == typeof(System.IO.IOException) || error.GetType() == typeof(DirectoryNotFoundException))
                {
                    QuickMessage.Show("Lagringen misslyckades. Enheten är ej tillgänglig eller full.", "Fel vid säkerhetskopiering", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
                }
                else if (error.GetType() == typeof(System.UnauthorizedAccessException))
                {
                    QuickMessage.Show("Kontrollera dina rättigheter för mappen:\n\n" + tBoxPathWhereToSave.Text, "Fel vid säkerhetskopiering", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
                }
                else
                {
                    QuickMessage.Show("Fel har inträffat vid säkerhetskopiering. Möjliga fel:\n\n 1. Kontrollera att både mapp som ska sparas samt den mapp som säkerhetskopiorna ska sparas till är angivna.\n\n2. Kontrollera dina rättigheter för mappen: \n" + tBoxPathWhereToSave.Text, "Fel vid säkerhetskopiering", QuickMessage.Type.Ok, QuickMessage.Image.None);
                }
            }
        }

        /// <summary>
        /// Returns the canvas captured in CanvasLoaded.
        /// </summary>
        public Canvas Canvas
        {
            get
            {
                return canvas;
            }
            set
            {
                canvas = value;
            }
        }
        public string ProgramExtension
        {
            get
            {
                return programExtension;
            }
            set
            {
                programExtension = value;
            }
        }

    }
}
