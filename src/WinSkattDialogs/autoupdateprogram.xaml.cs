/*
 * Checks a web endpoint for the newest program version, compares it with a hard-coded current
 * version, and can download the installer over HTTPS into a temporary folder under the user's
 * Documents folder. Open builds the dialog and calls PreProcessDialog, which fills the version and
 * url fields and the version text boxes before ShowDialog blocks. The OK button's caption acts as
 * state. While it reads "Hämta version", a click starts an async download, and the completion
 * handler changes it to "Installera version". A later click sets the static Cancel flag to false
 * for the caller to read after Open returns.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Web.Script.Serialization;
using System.IO;

using CoreUtilities;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;
using System.Windows.Interop;
using System.ComponentModel;


namespace WinSkattDialogs
    {
    public partial class AutoUpdateProgram : Window
        {
        /// <summary>
        /// Static so the caller can read it after the dialog closes. It becomes false only through
        /// the install click in Ok, and both closing paths set it explicitly.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// Set by GetVersionAndUrl from the server response. If the request fails they keep their
        /// previous values, so an empty url later fails the URI check in Ok.
        /// </summary>
        private string version = "";
        private string url = "";
        public AutoUpdateProgram()
            {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            // Reset on every construction because the static value would otherwise carry a
            // previous false into the next dialog.
            Cancel = true;
            }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Parents the dialog to the main window's most recently owned window if any exists, so
            // it stacks above a dialog that is already open.
            if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            else
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Pairs with the zoom manager initialization done in the constructor.
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Blocks until the dialog closes. prompt only controls whether the "up to date" message is
        /// shown.
        /// </summary>
        public static void Open(bool prompt = true)
        {
            AutoUpdateProgram dlg = new AutoUpdateProgram();

            dlg.Initialize(prompt);

            dlg.ShowDialog();
        }


        void Initialize(bool prompt)
        {
            PreProcessDialog(prompt);
        }

        /// <summary>
        /// The 5000 ms timeout applies to GetResponse; a timeout surfaces as a WebException caught
        /// in GetVersionAndUrl.
        /// </summary>
        private HttpWebRequest CreateHttpRequest(string url)
        {
            var webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Method = "GET";
            webRequest.Timeout = 5000;
            return webRequest;
        }


        private void GetVersionAndUrl()
        {
            try
            {
                var response = CreateHttpRequest("https://apigateway.example/softwareupdates/bls2017").GetResponse() as HttpWebResponse;
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                        {
                            var serializer = new JavaScriptSerializer();
                            // JavaScriptSerializer maps the JSON Version and Url properties onto
                            // VersionURL. tbSenaste is the value PreProcessDialog parses next.
                            var obj = serializer.Deserialize<VersionURL>(sr.ReadToEnd());
                            version = obj.Version;
                            url = obj.Url;
                            tbSenaste.Text = version;
                        }
                        break;
                    case HttpStatusCode.InternalServerError:
                        QuickMessage.Show("Det inträffade ett oförutsett fel, försök igen senare.");
                        break;

                    default:
                        break;
                }
            }
            catch (WebException)
            {
                QuickMessage.Show("Det inträffade ett oförutsett fel, försök igen senare.");
            } 
        }
        
        void PreProcessDialog(bool prompt)
        {
            // The installed version is fixed here; it is the baseline for every comparison below.
            tbNuvarande.Text = "2017.7.103";

            GetVersionAndUrl();
            // Both strings are read as major.minor.build, indexed as parts 0, 1 and 2. Index 0 of
            // arr1 is the server version and index 0 of arr2 the installed one.
            string[] arr1 = tbSenaste.Text.Split('.');
            string[] arr2 = tbNuvarande.Text.Split('.');
            long maj1 = FormatString.StringToLong(arr1[0]);
            long maj2 = FormatString.StringToLong(arr2[0]);
            long min1 = FormatString.StringToLong(arr1[1]);
            long min2 = FormatString.StringToLong(arr2[1]);
            long build1 = FormatString.StringToLong(arr1[2]);
            long build2 = FormatString.StringToLong(arr2[2]);

            if (prompt)
                {
                // The three tests are mutually exclusive, so at most one message appears. Example:
                // server 2017.7.103 against installed 2017.7.103 has equal majors and minors and
                // 103 <= 103, so it reports up to date. A server value of 2017.8.1 matches none of
                // the tests.
                if (maj1 < maj2)
                    QuickMessage.Show("Du har den senaste versionen!");
                if (maj1 == maj2 && min1 < min2)
                    QuickMessage.Show("Du har den senaste versionen!");
                if (maj1 == maj2 && min1 == min2 && build1 <= build2)
                    QuickMessage.Show("Du har den senaste versionen!");
                }
        }

        private void WebClientDownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // Example: 512 of 2048 bytes gives 25, which is truncated to an integer for the
            // progress bar.
            double bytesIn = double.Parse(e.BytesReceived.ToString());
            double totalBytes = double.Parse(e.TotalBytesToReceive.ToString());
            double percentage = bytesIn / totalBytes * 100;
            pbHamta.Value = int.Parse(Math.Truncate(percentage).ToString());  
        }

        private void WebClientDownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // On failure the button caption stays "Hämta version", so another OK click retries the
            // download.
            if (e.Error != null)
            {
                pbHamta.Visibility = Visibility.Hidden;
                tbHamta.Visibility = Visibility.Hidden;
                QuickMessage.Show("Det inträffade ett oförutsett fel, försök igen senare.");
                return;
            }
            pbHamta.Visibility = Visibility.Hidden;
            // Changing the caption moves the next OK click into the install branch.
            tbHamta.Text = "Hämtning klar!";
            btnOK.Content = "Installera version";
            this.UpdateLayout();
        }

        private void Ok(object sender, RoutedEventArgs e)
            {
            // The button caption selects the action; see the overview.
            if (btnOK.Content.ToString() == "Hämta version")
                {
                // A download is only attempted when the shown server version is not "0.0.0".
                if (tbSenaste.Text != "0.0.0")
                    {
                    
                    string destFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create) + "\\BL\\Temp\\versionBLS";
                    try
                    {
                        // A failure here only shows a message; execution continues to the
                        // download.
                        if (!System.IO.Directory.Exists(destFolder))
                        {
                            System.IO.Directory.CreateDirectory(destFolder);
                        }
                    }
                    catch (Exception)
                    {
                        QuickMessage.Show("Kunde inte skapa den mapp dit hämtning sker");
                    }
                    // From here destFolder holds the full installer file path, not the folder.
                    destFolder = destFolder + "\\BLSsetup.exe";
                    // The installer is run once downloaded, so it is fetched only over HTTPS.
                    Uri wpfInstallerUri;
                    // An empty or relative url also fails TryCreate and is rejected here.
                    if (!Uri.TryCreate(url, UriKind.Absolute, out wpfInstallerUri) || wpfInstallerUri.Scheme != Uri.UriSchemeHttps)
                    {
                        QuickMessage.Show("Det inträffade ett oförutsett fel, försök igen senare.");
                        return;
                    }
                    tbHamta.Visibility = Visibility.Visible;
                    pbHamta.Visibility = Visibility.Visible;
                    WebClient webClient = new WebClient();
                    webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WebClientDownloadProgressChanged);
                    webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(WebClientDownloadCompleted);
                    // Returns immediately, so within this same click the caption is still "Hämta
                    // version" and the install branch below is skipped.
                    webClient.DownloadFileAsync(wpfInstallerUri, destFolder);
                    
                    }
                }
            if (btnOK.Content.ToString() == "Installera version")
                {
                Cancel = false;
                Close();
                }
            
            }

        private void Avbryt(object sender, RoutedEventArgs e)
            {
            // Closing through this button always leaves Cancel true.
            Cancel = true;
            Close();
            }
        }

    /// <summary>
    /// Shape of the JSON update response; property names must match the JSON keys for
    /// deserialization.
    /// </summary>
    public class VersionURL
        {
        public String Version { get; set; }
        public String Url { get; set; }
        }
    }
