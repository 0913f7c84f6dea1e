/*
 * Logs the user in to the cloud service through a modal dialog. When saving is enabled, Initialize
 * prefills the account, password and checkboxes from saved settings, decrypting the stored values.
 * Ok connects and checks the account's service permission. It then picks the company, using a
 * chooser when several permissions are returned, saves or clears the login, and creates and
 * selects the working folders before closing. Open then refreshes the main window's file list and
 * login status whatever the outcome, and returns the static success flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using WinSkattMainClass;
using WinSkatt;
using CoreSharedResources.Dialogs;
using CoreCloudManager;
using System.Windows.Controls;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Exception;
using WinSkatt.Guides;

namespace WinSkattDialogs {
    /// <summary>
    /// Interaction logic for CloudLogin.xaml
    /// </summary>
    public partial class CloudLogin : System.Windows.Window {

        /// <summary>
        /// Static, so Open resets it before each show. It becomes true only when Ok runs to its
        /// end.
        /// </summary>
        private static Boolean succeededLogin = false;

        public CloudLogin() {
            this.InitializeComponent();

			GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

		private void WindowLoaded(object sender, RoutedEventArgs e) {
			CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

		private void WindowInitialized(object sender, EventArgs e) {
			
			if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0) {
				this.Owner = WinSkattMain.Instance.MainWindow;
			} else {
				this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
			}
		}

		private void WindowClosed(object sender, EventArgs e) {
            var wnd = sender as Window;
			GeneralDialogFunctions.UpdateWindowToRegistry(GeneralDialogFunctions.Registry.CLOUDLOGIN, wnd);
			GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
		}

		public static Boolean Open() {
            CloudLogin wnd = new CloudLogin();
            succeededLogin = false;
            wnd.Initialize();

            wnd.ShowDialog();

            // Runs after every close, including cancel and failed permission checks, so the main
            // window reflects the current connection state.
            WinSkattMain.Instance.SetFileList(false,false);
            WinSkattMainWindow.SetLoginStatus("");
            return succeededLogin;
        }

        private void Initialize() {
			GeneralDialogFunctions.UpdateWindowFromRegistry(GeneralDialogFunctions.Registry.CLOUDLOGIN, this, false);
			// Focus defaults to the account box. It moves to OK when a saved login was loaded, so
			// Enter logs in at once.
			UIElement focus = CloudLoginAccount;

            CoreUtilities.ModifyRegistry modifyRegistry = WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
            String str = modifyRegistry.Read("SaveCloudLogin");
            if (str != null && str.Length > 0) {
                // Boolean.Parse accepts only "True" or "False", ignoring case, and throws
                // FormatException for any other stored text.
                Boolean save = Boolean.Parse(str);
                // The auto-login flag, account and password are read only when SaveCloudLogin is
                // true; otherwise the fields stay empty.
                if (save == true) {
                    SaveLogin.IsChecked = save;
                    str = modifyRegistry.Read("SaveCloudLoginAuto");
                   
                    if (str != null && str.Length > 0) {
                        AutoLogin.IsChecked = Boolean.Parse(str);
                    }
                    str = modifyRegistry.Read("SavedCloudLoginAccount");
                    if (str != null && str.Length > 0) {
                        // Stored values are written through SimpleEncrypt in Ok and reversed here
                        // with SimpleDecrypt.
                        str = WinSkattMain.SimpleDecrypt(str);
                        CloudLoginAccount.Text = str;
                    }
                    str = modifyRegistry.Read("SavedCloudLoginLosenord");
                    if (str != null && str.Length > 0) {
                        str = WinSkattMain.SimpleDecrypt(str);
                        CloudLoginLosenord.Password = str;
                    }
                    focus = OKButton;
                }
            }
            // AutoLogin is usable only while SaveLogin is checked. Otherwise it is forced off,
            // matching SaveLogin_Unchecked.
            if (SaveLogin.IsChecked == true) {
                AutoLogin.IsEnabled = true;
            } else {
                AutoLogin.IsEnabled = false;
                AutoLogin.IsChecked = false;
            }

            focus.Focus();
            
        }



        private void Ok(object sender, RoutedEventArgs e) {
            // When Connect returns false, nothing else happens and the dialog stays open for
            // another try.
            if (WinSkattCloudManager.Instance.Connect(CloudLoginAccount.Text, CloudLoginLosenord.Password)) {
                List<Permission> permissions = new List<Permission>();
                try {
                    // An APIException from the permission check is handled like an empty result:
                    // the user is told, the connection is dropped and the dialog closes with the
                    // flag false.
                    permissions = CloudManager.Instance.client.CheckPermission(PermissionIdentifier.Create("BLS_CLOUD", ""));
                } catch (APIException) {
                    QuickMessage.Show("Inloggning misslyckades. Tjänsten BL Skatt saknas på ditt användarkonto.", QuickMessage.Image.Error);
                    succeededLogin = false;
                    WinSkattCloudManager.Instance.Disconnect(false);
                    Close();
                    return;
                }

                if (permissions.Count == 0) {
                    QuickMessage.Show("Inloggning misslyckades. Tjänsten BL Skatt saknas på ditt användarkonto.", QuickMessage.Image.Error);
                    succeededLogin = false;
                    WinSkattCloudManager.Instance.Disconnect(false);
                    Close();
                    return;
                }
                // With several permissions, the company chosen in CloudValjForetag sets the
                // current identity number, name, id and expiry. With exactly one, that
                // permission's data owner is used directly.
                if (permissions.Count > 1) {
                    var valjForetag = new CloudValjForetag("Välj företag");
                    valjForetag.ShowDialog();
                    CloudManager.Instance.currentCin = valjForetag.cin;
                    CloudManager.Instance.currentCompanyName = valjForetag.foretagsNamn;
                    CloudManager.Instance.currentDtoId = valjForetag.foretagsID;
                    CloudManager.Instance.tokenExpire = valjForetag.expiryDate;
                } else {
                    CloudManager.Instance.currentCin = permissions[0].DataOwner.CorporateIdentityNumber;
                    CloudManager.Instance.currentCompanyName = permissions[0].DataOwner.Name;
                    CloudManager.Instance.currentDtoId = permissions[0].DataOwner.Id.ToString();
                    CloudManager.Instance.tokenExpire = permissions[0].ExpirationDate;
                }

                // spara eller kasta login
                var modifyRegistry = WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
                // IsChecked is a nullable bool. The casts below rely on it being set, which holds
                // for two-state checkboxes.
                if (SaveLogin.IsChecked == true) {
                    modifyRegistry.Write("SaveCloudLogin", ((Boolean)SaveLogin.IsChecked).ToString());
                    modifyRegistry.Write("SaveCloudLoginAuto", ((Boolean)AutoLogin.IsChecked).ToString());
                    modifyRegistry.Write("SavedCloudLoginAccount", WinSkattMain.SimpleEncrypt(CloudLoginAccount.Text));
                    modifyRegistry.Write("SavedCloudLoginLosenord", WinSkattMain.SimpleEncrypt(CloudLoginLosenord.Password));
                } else {
                    // Writes false and empty strings, so the next Initialize sees SaveCloudLogin
                    // as false and skips the prefill.
                    modifyRegistry.Write("SaveCloudLogin", false);
                    modifyRegistry.Write("SaveCloudLoginAuto", false);
                    modifyRegistry.Write("SavedCloudLoginAccount", "");
                    modifyRegistry.Write("SavedCloudLoginLosenord", "");
                }

                // The flag is set before the folder calls. The nested folder is created first,
                // then the base and current folders are set, so later file operations target the
                // file subfolder.
                succeededLogin = true;
                WinSkattCloudManager.Instance.CreateFolderOnCloud("BL Skatt 2017/Skattefiler", "");
                WinSkattCloudManager.Instance.SetBaseFolder("BL Skatt 2017");
                WinSkattCloudManager.Instance.SetCurrentFolder("Skattefiler");

                Close();
            }
        }

        private void Avbryt(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// Enter on a checkbox moves focus to OK and runs the login, which may close the dialog.
        /// </summary>
        private void CheckBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Return) {
                this.OKButton.Focus();
                Ok(null, null);
            }
        }

        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            // Enter in the account box moves to the password box and selects it, and Enter in the
            // password box logs in. Other keys go to the shared text box handler.
            if (e.Key == System.Windows.Input.Key.Return || e.Key == System.Windows.Input.Key.Return) {
                if (sender == CloudLoginAccount) {
                    CloudLoginLosenord.Focus();
                    CloudLoginLosenord.SelectAll();
                } else if(sender == CloudLoginLosenord) {
                    OKButton.Focus();
                    Ok(null, null);
                } 
            } else {
                GeneralGuideFunctions.TextBox_KeyDown(sender, e);
            }
        }

        private void SaveLogin_Checked(object sender, RoutedEventArgs e) {
            AutoLogin.IsEnabled = true;
            // Foreground changes together with IsEnabled, so the label looks active or greyed out.
            AutoLogin.Foreground = System.Windows.Media.Brushes.Black;
        }

        private void SaveLogin_Unchecked(object sender, RoutedEventArgs e) {
            AutoLogin.IsChecked = false;
            AutoLogin.IsEnabled = false;
            AutoLogin.Foreground = System.Windows.Media.Brushes.Gray;
        }

        /// <summary>
        /// Opens the password reset page through the help manager.
        /// </summary>
        private void ResetPasswordClick(object sender, RoutedEventArgs e)
        {
            CoreHelpManager.HelpManager.Show("https://users.example/#/resetpassword");
        }

        
    }
}
