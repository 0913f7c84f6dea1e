/*
 * Asks for the name under which the current file is saved to the cloud. ShowDialog adds ".sk7"
 * when missing, prefills the name with leading spaces trimmed and selects the base name. OK checks
 * the name, re-adds the extension if removed, and confirms before overwriting an existing cloud
 * file. It then sets the name on both the cloud manager and the main application and returns true.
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
using WinSkattMainClass;

namespace WinSkattDialogs
{
	/// <summary>
	/// Interaction logic for CloudSaveFile.xaml
	/// </summary>
	public partial class CloudSaveFile : System.Windows.Window {

		/// <summary>
		/// Always ends in ".sk7" by the time Initialize runs, because ShowDialog adds it.
		/// </summary>
		private String fileName = "";
		private Boolean result = false;

		public CloudSaveFile() {
			this.InitializeComponent();
			GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
		}

		private void WindowLoaded(object sender, RoutedEventArgs e) {
			CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
		}

		private void WindowInitialized(object sender, EventArgs e) {
			// Unlike the other cloud dialogs, this one is always owned by the main window, even
			// when another dialog is open.
			this.Owner = WinSkattMain.Instance.MainWindow;
		}

		private void WindowClosed(object sender, EventArgs e) {
			var wnd = sender as Window;
			GeneralDialogFunctions.UpdateWindowToRegistry(GeneralDialogFunctions.Registry.CLOUDSAVEFILE, wnd);
			GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
		}

		private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
			if (OKButton.IsEnabled) {
				if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Return) {
					OK(null, null);
				}
			}
		}

		/// <summary>
		/// The static method has a parameter, so the wnd.ShowDialog() call inside it resolves to
		/// Window's parameterless instance method, not to itself. A null fileName throws at
		/// EndsWith.
		/// </summary>
		public static Boolean ShowDialog(String fileName) {
            CloudSaveFile wnd = new CloudSaveFile();
			// EndsWith is case-sensitive, so "skatt.SK7" becomes "skatt.SK7.sk7".
			if (!fileName.EndsWith(".sk7")) {
				fileName += ".sk7";
			}
			wnd.fileName = fileName;

			wnd.Initialize();
			wnd.ShowDialog();
			return wnd.result;
		}

		private void Initialize() {
			GeneralDialogFunctions.UpdateWindowFromRegistry(GeneralDialogFunctions.Registry.CLOUDSAVEFILE, this, false);
			
			this.FileNameTextBox.Text = fileName.TrimStart();
			SelectFileName();
		}

		private void OK(object sender, RoutedEventArgs e) {
			if (!CloudManager.Instance.CheckFileNameBeforeUploadToCloud(this.FileNameTextBox.Text, ".sk7")) {
				SelectFileName();
				return;
			}
			// The extension is added after the name check, so that check may see a name without
			// it. For example, "skatt" is checked and then becomes "skatt.sk7".
			if (!FileNameTextBox.Text.EndsWith(".sk7")) {
				FileNameTextBox.Text = FileNameTextBox.Text + ".sk7";
			}

            if (CloudManager.Instance.HasFileOnCloud(this.FileNameTextBox.Text)) {
                // Answering No returns to editing with the base name selected; Yes goes on to
                // overwrite.
                if (QuickMessage.Show("Filnamnet existerar redan i molnet. Vill du skriva över filen i molnet med denna fil?", "Filnamnet existerar redan i molnet.", QuickMessage.Type.YesNo, QuickMessage.Image.Error) == QuickMessage.ReturnValue.No) {
					SelectFileName();
					return;
				}
			}
          
            // Both places store the trimmed text, and result becomes true only on this path.
            WinSkattCloudManager.Instance.SetFileName(this.FileNameTextBox.Text.TrimStart());
            WinSkattMain.Instance.FileName = this.FileNameTextBox.Text.TrimStart();
            result = true;
			Close();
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
