/*
 * Renames a file in the cloud through a modal dialog. Open stores the current name, fills the text
 * box and selects its base name, then shows the dialog and returns whether the rename went
 * through. OK is enabled only while the text differs from the old name. OK checks the new name
 * against the ".sk7" rule and then asks the cloud manager to rename. It closes on success; on
 * failure it shows a same-name error and stays open. Window placement is read from and saved to
 * the stored settings under the rename key.
 */
using CoreCloudManager;
using CoreSharedResources.Dialogs;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CoreFileSerializer;
using CoreMain;
using WinSkatt;

using WinSkattMainClass;namespace WinSkattDialogs
{
	/// <summary>
	/// Interaction logic for CloudRenameFile.xaml
	/// </summary>
	public partial class CloudRenameFile : System.Windows.Window {

		/// <summary>
		/// Name passed to Open. It is the starting text, the value the text box is compared against
		/// to enable OK, and the source name for the rename.
		/// </summary>
		private String oldFileName = "";
		/// <summary>
		/// Read by Open after ShowDialog returns, and set true only after the cloud rename reports
		/// success.
		/// </summary>
		private Boolean succeeded = false;

		public CloudRenameFile() {
			this.InitializeComponent();
			GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
		}

		private void WindowLoaded(object sender, RoutedEventArgs e) {
			CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
		}

		private void WindowInitialized(object sender, EventArgs e) {
			
			// With no owned windows the main window becomes the owner. Otherwise the most recently
			// owned window does, so the dialog stacks above any dialog already open.
			if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0) {
				this.Owner = WinSkattMain.Instance.MainWindow;
			} else {
				this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
			}
		}

		private void WindowClosed(object sender, EventArgs e) {
			var wnd = sender as Window;
			GeneralDialogFunctions.UpdateWindowToRegistry(GeneralDialogFunctions.Registry.CLOUDRENAMEFILE, wnd);
			GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
		}

		private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
			// Enter triggers OK only while OK is enabled, which means the name has been changed.
			if (OKButton.IsEnabled) {
				if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Return) {
					// OK ignores its sender and args, so nulls are passed.
					OK(null, null);
				}
			}
		}

		/// <summary>
		/// Blocks until the dialog closes. Returns false on cancel, on closing through the window
		/// frame, or when the rename never succeeded.
		/// </summary>
		public static Boolean Open(String fileName) {
            

            CloudRenameFile wnd = new CloudRenameFile();
			wnd.oldFileName = fileName;
			wnd.succeeded = false;
			wnd.Initialize();

			wnd.ShowDialog();
			return wnd.succeeded;
		}

		private void Initialize() {
			GeneralDialogFunctions.UpdateWindowFromRegistry(GeneralDialogFunctions.Registry.CLOUDRENAMEFILE, this, false);
			this.FileNameTextBox.Text = oldFileName;
			this.FileNameTextBox.Focus();
			// Selects only the part before the last dot, so typing replaces the base name and
			// keeps the extension. For example, "skatt.sk7" gives found = 5 and selects "skatt"; a
			// name without a dot is selected whole.
			int found = FileNameTextBox.Text.LastIndexOf(".");
			if (found != -1) {
				FileNameTextBox.Select(0, found);
			} else {
				FileNameTextBox.SelectAll();
			}
		}



		private void FileNameTextBox_TextChanged(object sender, RoutedEventArgs e) {
			// The comparison is exact and case-sensitive. Retyping the same name disables OK, but
			// changing only the letter case enables it.
			OKButton.IsEnabled = (this.FileNameTextBox.Text != oldFileName);
		}

        private void OK(object sender, RoutedEventArgs e) {
            
            
            // A rejected name keeps the dialog open and reselects the base name for editing.
            if(! CloudManager.Instance.CheckFileNameBeforeUploadToCloud(this.FileNameTextBox.Text, ".sk7"))
            {
                SelectFileName();
                return;
            }

            // A false result is reported as a name collision, and the dialog stays open so another
            // name can be tried.
            if (WinSkattCloudManager.Instance.RenameFileOnCloud(oldFileName, this.FileNameTextBox.Text)) {
				succeeded = true;
                Close();
			} else {
                String title = "Det finns redan en fil med samma namn";

                QuickMessage.Show(title + ".", title, QuickMessage.Type.OK,QuickMessage.Image.Error);
			}
		}



		private void Avbryt(object sender, RoutedEventArgs e) {
			Close();
		}

        private void SelectFileName()
        {
            FileNameTextBox.Focus();
            int found = FileNameTextBox.Text.LastIndexOf(".");
            if (found != -1)
            {
                FileNameTextBox.Select(0, found);
            }
            else
            {
                FileNameTextBox.SelectAll();
            }
        }
    }
}
