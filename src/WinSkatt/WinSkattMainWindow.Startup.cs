/*
 * Starts up the main window in two phases. The constructor fixes the thread's number format, picks
 * an animation frame rate from the graphics tier, prepares the temporary folder, builds the ribbon
 * layout and connects the shared application state to the event and warning managers. WindowLoaded
 * runs once the window is shown and carries on in order: cloud and ribbon setup, an optional
 * online version check with self-update, reading the encrypted license file, license and demo
 * prompts, and finally the command-line arguments that open a file or run an import. The
 * MainWindowLoaded flag, read by the constructor and set by WindowLoaded, guards the heavy setup
 * block. Helper methods cover registry probes, silent DLL registration, the context-sensitive help
 * command and pausing the timers while the machine sleeps.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.UI;
using CoreDataBase;
using CoreFormModel;
using CoreSharedResources;
using CoreConversionManager;
using CoreEventManager;
using CoreImportExport;
using System.Windows.Controls;
using Microsoft.Win32;
using WinSkatt;
using CoreFileSerializer;
using WinSkattEventManager;
using WinSkattWarningManager;
using System.Diagnostics;
using CoreHelpManager;
using CoreSharedResources.Dialogs;
using CoreUtilities;
using System.Threading;
using System.Windows.Media.Animation;
using CoreCommonTypes;
using WinSkattMainClass;
using WinSkattDialogs;
using System.Net;

namespace WinSkatt
{
    public partial class WinSkattMainWindow
    {
        #region Klassvariabler
        private DateTime LastInvoked = DateTime.MinValue;
        #endregion
        #region Public methods

        public WinSkattMainWindow()
        {
            // The help manager's base address is set before anything else runs, so any help
            // request made during start-up already has it.
            CoreHelpManager.HelpManager.webPage = "http://guider.vendor.example/";

            CorePrintEngine.WinSkattWpfContent.Setup();
            // Registers this window's callback with the shared dialog layer, so dialogs created
            // from the shared libraries are set up through DialogInitializeManager_Add_Callback.
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.callback = new CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.AddCallBack(DialogInitializeManager_Add_Callback);

            //Tvinga Decimal separator till ','. Vissa datorer kan annars använda '.' istället för ','
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("sv-se", true);
            // The culture is built with user overrides on, so the local settings may have replaced
            // the separators. Each check replaces the thread culture and forces the separator only
            // when it differs; if both already match, the thread keeps its current culture.
            if (ci.NumberFormat.NumberDecimalSeparator != ",")
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = ci;
                ci.NumberFormat.NumberDecimalSeparator = ",";
            }
            
            //Tvinga Digit grouping separator till ' ' 
            if (ci.NumberFormat.NumberGroupSeparator != " ")
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = ci;
                ci.NumberFormat.NumberGroupSeparator = " ";
            }
            
            // The block runs only while MainWindowLoaded is false, and WindowLoaded sets it to
            // true. That matters because metadata for Timeline can be overridden only once per
            // application domain; a second override throws.
            if (!MainWindowLoaded)
            {
                //Get the rendering tier of the PC running the software and set the frame rate of animation accordingly
                WinSkattMain.Instance.RenderingTier = RenderCapability.Tier >> 16;
                // RenderCapability.Tier keeps the tier in its high word, so the shift gives 0, 1
                // or 2. Tier 2 keeps 60 frames per second, tier 1 drops to 30 and tier 0 to 15.
                int desiredFrameRateVal = 60;
                if (WinSkattMain.Instance.RenderingTier == 1)
                {
                    desiredFrameRateVal = 30;
                }
                else
                {
                    if (WinSkattMain.Instance.RenderingTier == 0)
                    {
                        desiredFrameRateVal = 15;
                    }
                }
                // Changes the default DesiredFrameRate for every animation timeline created
                // afterwards, so it must run before any storyboard is built.
                Timeline.DesiredFrameRateProperty.OverrideMetadata(
                    typeof(Timeline),
                    new FrameworkPropertyMetadata { DefaultValue = desiredFrameRateVal }
                    );
                new ModifyRegistry();
                WinSkattMain.Instance.ThemeManager = new WinSkattMain.CThemeManager();
                MainWindowLoaded = false;
                WinSkattMain.Instance.IsDotNetFrameWork45 = IsFrameWork45();
                // The old temporary folder is removed first, and the same path is then recreated
                // below so later saves, loads and conversions have an empty working folder.
                WinSkattMain.Instance.DeleteTempFolder();

                // Skapa mapp om den inte finns
                string sTMP = WinSkattMain.Instance.GetTemporaryFileDirectory();
                try
                {
                    Directory.CreateDirectory(sTMP);
                }
                catch (Exception ex)
                {
                    // This path only appears in the message text. Access-denied errors get a
                    // rights message and every other failure gets a general start-up error; both
                    // cases then ask the window to close.
                    string privateDocuments = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments, Environment.SpecialFolderOption.Create) +
                                              "\\BL Skatt";

                    // Is privateDocuments protected from writing?
                    if (ex.GetType() == typeof(UnauthorizedAccessException))
                    {
                        QuickMessage.Show("Kontrollera att du har skrivrättigheter för mappen:\n\n" + privateDocuments + "\n\nProgrammet kommer att avslutas.",
                                                        "Fel rättigheter",
                                                        QuickMessage.Type.OK, QuickMessage.Image.ERROR);
                    }
                    else
                    {
                        QuickMessage.Show("Fel vid start av program. Kontakta programsupporten.",
                                                        "Fel",
                                                        QuickMessage.Type.OK, QuickMessage.Image.ERROR);
                    }
                    Close();
                }
                //Sätter referensvariabel till mainwindow
                WinSkattMain.Instance.SetApplicationRoot(this);

                // The window is registered as both application root and ribbon window before
                // InitializeComponent, so code reached from the layout and GUI set-up below can
                // already find it through WinSkattMain.Instance.
                WinSkattMain.Instance.SetRibbonWindow(this);

                InitializeComponent();

                BuildLayout();

                InitApplicationScreen();

                InitGUI();

                // Set Informationslistan for saving, loading and converting operations in WinSkatt
                WinSkattMain.Instance.SetFileList(false, false);

                //Sätt ApplicationRoot till WinSkartt.AppData och BasInfo
                //Slipper på det sättet ladda WinSkatt i Coremain
                CoreSharedResources.ApplicationRoot.AppData = WinSkattMain.Instance.AppData;
                // The shared resources layer gets the same application data and basic-info objects
                // that WinSkattMain holds, so both work on one set of data without loading the
                // main program module.
                CoreSharedResources.ApplicationRoot.BasInfo = WinSkattMain.Instance.BasInfo;

                WinSkattMain.Instance.InitApplicationMenu();
                WinSkattMain.Instance.SetApplicationMenu();
                WinSkattMain.Instance.ShowScaleSlider(false);

                //Sätter splashscreen
                WinSkattMain.Instance.SplashScreen = App.splashScreen;
                // The splash screen is handed over before the limited-version UI and printer
                // driver are set up; WindowLoaded closes it later.
                WinSkattMain.Instance.UpdateLimitedVersionUI();
                WinSkattMain.Instance.InitPrinterDriver();

                // Run initialize method for WinSkatt event manager
                WinSkattEventManager.WinSkattEventManager.Instance.Initialize();

                // Run initialize/reinitialize method for WinSkatt warning manager
                WinSkattWarningManager.WinSkattWarningManager.Instance.ReInitialize();

            }
            // Get gui initialize instance and add data to manager

            GUIInitializer.Instance.Initialize(ribbonPanel);
            // PowerModeChanged is a static system event, so this subscription lasts as long as the
            // handler is attached, not just as long as the window.
            SystemEvents.PowerModeChanged += new Microsoft.Win32.PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
        }
        #endregion

        /// <summary>
        /// Pauses the internal and external timers when the machine suspends and restarts them by
        /// name on resume. Any other power mode is ignored.
        /// </summary>
        public void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend)
            {
                WinSkattMain.Instance.PauseTimer();
                WinSkattMain.Instance.PauseTimerExtern();
            }
            else if (e.Mode == PowerModes.Resume)
            {
                WinSkattMain.Instance.StartTimer("intern");
                WinSkattMain.Instance.StartTimer("extern");
            }

        }

        #region Help Methods

        /// <summary>
        /// Builds a plain GET request with a five-second timeout, so an unreachable server holds up
        /// start-up for a bounded time.
        /// </summary>
        private HttpWebRequest CreateHttpRequest(string url)
        {
            HttpWebRequest result = (HttpWebRequest)WebRequest.Create(url);
            result.Method = "GET";
            result.Timeout = 5000;
            return result;
        }
        /// <summary>
        /// Returns the version text from the update service's JSON reply, or an empty string when
        /// the request throws, the status is not OK, or the reply or its Version is null.
        /// WindowLoaded reads the empty string as version 0.
        /// </summary>
        private string GetLatestWebVersion()
        {
            string versionString = "";
            try
            {
                var version = CreateHttpRequest("http://apigateway.vendor.example/softwareupdates/bls2017").GetResponse() as HttpWebResponse;
                System.Net.HttpStatusCode code = version.StatusCode;

                switch (code)
                {
                    case HttpStatusCode.OK:
                        using (var sr = new StreamReader(version.GetResponseStream()))
                        {
                            // The whole response body is read and deserialized into VersionURL;
                            // only its Version property is used.
                            var json =
                                new System.Web.Script.Serialization.JavaScriptSerializer().Deserialize
                                    <VersionURL>(
                                    sr.ReadToEnd());
                            versionString = json != null && json.Version != null ? json.Version : "";
                        }
                        break;
                    case HttpStatusCode.InternalServerError:
                        break;
                }
            }
            catch (Exception)
            {
            }
            

            return versionString;
        }

        /// <summary>
        /// Works only when the per-user programversion value is missing. It then swaps the stored
        /// checkforupdates and openinternetpage settings between "0" and "1". A value that is
        /// absent or holds anything else is left as it is.
        /// </summary>
        private void VersionControlRegistry()
        {
            ModifyRegistry reg = new ModifyRegistry();
            reg.BaseRegistryKey = Registry.CurrentUser;
            reg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\programversion";
            String programversion = reg.Read("programversion");
            if (programversion == null)
            {
                reg = WinSkattMain.GetRegistry();
                if (reg.Read("checkforupdates") != null && reg.Read("checkforupdates") == "1")
                {
                    reg.Write("checkforupdates", "0");
                }
                else
                {
                    if (reg.Read("checkforupdates") != null && reg.Read("checkforupdates") == "0")
                    {
                        reg.Write("checkforupdates", "1");
                    }
                }
                if (reg.Read("openinternetpage") != null && reg.Read("openinternetpage") == "0")
                {
                    reg.Write("openinternetpage", "1");
                }
                else
                {
                    if (reg.Read("openinternetpage") != null && reg.Read("openinternetpage") == "1")
                    {
                        reg.Write("openinternetpage", "0");
                    }
                }
            }
        }


        #region SetupExportMenu
        /// <summary>
        /// Sätt färger för main tabcontrol
        /// </summary>
        public void SetupMainTabCtrlBrush(Object sender, EventArgs e)
        {
            // Get object
            TabControl TabCtrlNav = sender as TabControl;

            // Call method for main tabcontrol
            WinSkattMain.Instance.SetupMainTabCtrlBrush(TabCtrlNav);
        }
        #endregion
        /// <summary>
        ///     Check and returns if a specified dll is registered
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool IsAmyuniRegistered(string name)
        {
            // Scans every COM class registered under CLSID. For each key whose name has a brace,
            // it reads the default value of its InprocServer32 subkey and returns true as soon as
            // that path contains the given name.
            string[] listOfSubKeys = Registry.ClassesRoot.OpenSubKey("CLSID").GetSubKeyNames();

            string subKey = "";
            for (int i = 0; i < listOfSubKeys.Length; i++)
            {
                subKey = listOfSubKeys[i];

                if (subKey.Contains("{"))
                {
                    try
                    {
                        // Classes without an in-process server subkey come back as null and are
                        // skipped.
                        RegistryKey tmpReg = Registry.ClassesRoot.OpenSubKey("CLSID\\" + subKey + "\\InprocServer32");
                        // Continue if result null
                        if (tmpReg == null)
                        {
                            continue;
                        }

                        // GetValue with an empty name reads the key's default value, and the ""
                        // fallback keeps a missing default from giving null.
                        if (tmpReg.GetValue("", "").ToString().Contains(name))
                        {
                            return true;
                        }
                    }
                    catch
                    {
                        // Any exception while reading one class ends the whole scan with false;
                        // later classes are not checked.
                        return false;
                    }
                }
            }
            return false;
        }
        public bool IsFrameWork45()
        {
            RegistryKey installed_versions = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full");
            string[] version_names = installed_versions.GetValueNames();
            for (int i = 0; i < version_names.Length; i++)
            {
                RegistryValueKind typeOfValue = installed_versions.GetValueKind(version_names[i]);
                if (version_names[i] == "Release" && typeOfValue == RegistryValueKind.DWord)
                {
                    int value = (int)installed_versions.GetValue(version_names[i]);
                }
                // The result depends only on a value named Release existing under the v4 Full key;
                // its number is not compared.
                if (version_names[i] == "Release")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        ///     Registers a specified dll silently
        /// </summary>
        /// <param name="filePath"></param>
        public static void RegisterDLL(string filePath)
        {
            try
            {
                Process p;
                p = new Process();
                // Embedded quotes are stripped and the path is wrapped in one pair of quotes, so a
                // path with spaces reaches regsvr32 as a single argument. A null path becomes an
                // empty one. /s suppresses regsvr32's own message boxes.
                string Arguments = "/s \"" + (filePath ?? "").Replace("\"", "") + "\"";
                p.StartInfo.FileName = "regsvr32.exe";
                p.StartInfo.Arguments = Arguments;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.Start();
                // Blocks the calling thread until regsvr32 finishes. Start-up or run failures are
                // swallowed, so the caller gets no sign of success.
                p.WaitForExit();
                p.Close();
            }
            catch 
            {

            }
        }
        /// <summary>
        /// local help command event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnApplicationHelpExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Starts from the general help page. A ribbon button's screen tip or an open dialog
            // can replace it.
            string helpURL = "https://start.vendor.example/artiklar/allmant/hjalp-med-bl-skatt/";

            if (ScreenTipService.CurrentScreenTip != null && ScreenTipService.CurrentScreenTip.OwnerElement != null)
            {
                // The types are compared exactly, so only a plain ribbon Button or PopupButton
                // counts, not a subclass. The button's Uid is used as its help address when it is
                // not empty.
                if (ScreenTipService.CurrentScreenTip.OwnerElement.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Button))
                {
                    ActiproSoftware.Windows.Controls.Ribbon.Controls.Button owner = ScreenTipService.CurrentScreenTip.OwnerElement as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;
                    if (owner.Uid != "")
                    {
                        helpURL = owner.Uid;
                    }
                }
                else if (ScreenTipService.CurrentScreenTip.OwnerElement.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton))
                {
                    ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton owner = ScreenTipService.CurrentScreenTip.OwnerElement as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton;
                    if (owner.Uid != "")
                    {
                        helpURL = owner.Uid;
                    }
                }
            }
            else
            {

                // These checks run one after another, and each match overwrites the previous one.
                // If several dialogs are open, the last match wins in this order: the active form
                // dialog with form number 3, then the print dialog, then the file-import guide,
                // then the SRU export. Other form numbers keep whatever address was chosen before.
                if (WinSkattDialogs.ExportSRU.instance != null)
                {
                    helpURL = "https://start.vendor.example/artiklar/allmant/export-sru-filoverforing/";
                }
                if (global::WinSkatt.Guides.ImportFranFil.GuideImportFranFil.instance != null)
                {
                    helpURL = "https://start.vendor.example/artiklar/allmant/importera-blankett-fran-annan-deklaration/";
                }
                if (WinSkattDialogs.Utskriftsdialog.instance != null)
                {
                    helpURL = "https://start.vendor.example/artiklar/allmant/utskriftshanteraren/";
                }
                if (WinSkattMain.Instance.ActiveFormDialog != null)
                {
                    Int64 activeform = WinSkattMain.Instance.ActiveFormDialog.FormNo;
                    switch (activeform)
                    {
                        case 3:
                            {
                                helpURL = "https://start.vendor.example/artiklar/basuppgifter/basuppgifter/";
                                break;
                            }
                        
                    }
                }
            }
            if (helpURL != "")
            {
                CoreHelpManager.HelpManager.Show(helpURL);
            }
        }

        #endregion

        #region Eventmethods and GUI-methods

        /// <summary>
        ///     This method is used to solve the Orb-bug, a visual artifact on big displays with
        ///     the default theme Silver.   See http://activepressecommunity.helpserve.com/Default.asp?WEB369.
        /// </summary>
        private void FixOrbBug()
        {
            // The activity and support-forum panels are made visible and the support panel is laid
            // out once. The declaration panel is then shown and the activity panel collapsed
            // again, so each panel gets rendered once before the final layout is settled.
            ribbonAktivitetspanel.Visibility = Visibility.Visible;

            ribbonSupportforumpanel.Visibility = Visibility.Visible;
            ribbonSupportforumpanel.UpdateLayout();

            //Deklarationsfliken
            ribbonPanel.Visibility = Visibility.Visible;
            ribbonAktivitetspanel.Visibility = Visibility.Collapsed;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Hands the cloud manager its loading images, the Storyboard1 resource, a separator
            // and both save buttons, so it can animate cloud activity and drive save-button state.
            // FindResource throws if the storyboard resource is missing.
            WinSkattCloudManager.Instance.Initialize(CloudImageLoading, CloudImageLoadingChange,
                FindResource("Storyboard1") as Storyboard, CloudImageSeparator, rbSave, qatBtnSave);

            FixOrbBug();

            SetupRibbonSizes();

            //Streckkodslicens
            Neodynamic.WPF.BarcodeProfessional.LicenseOwner =
                "YOUR_BARCODE_LICENSE_OWNER";
            Neodynamic.WPF.BarcodeProfessional.LicenseKey = "YOUR_BARCODE_LICENSE_KEY";

            // Restores the main window's size and position from the stored registry settings.
            GeneralDialogFunctions.UpdateWindowFromRegistry(GeneralDialogFunctions.Registry.MAIN_WINDOW, this, true);
            // The core layer keeps a reference to the quick-access save button so it can update it
            // directly.
            CoreMain.MainCore.ButtonSaveQAT = qatBtnSave;

            // A zero time span closes the splash screen at once instead of fading it out.
            App.splashScreen.Close(TimeSpan.FromMilliseconds(0));

            CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, OnApplicationHelpExecute));

            // From here on, a new construction of the window skips the one-time setup block in the
            // constructor.
            MainWindowLoaded = true;

            ModifyRegistry reg = WinSkattMain.GetRegistry();
            // A missing setting is written as "1", so a first run checks for updates.
            if (reg.Read("checkforupdates") == null)
            {
                reg.Write("checkforupdates", "1");
            }
            if (reg.Read("checkforupdates") == "1")
            {
                string latestversion = GetLatestWebVersion();
                // Versions are compared as whole numbers after removing the dots: a web version
                // "3.4.1" becomes 341, and an empty reply becomes 0. The running program's version
                // constant goes through the same conversion.
                long webversion = latestversion != "" ? long.Parse(latestversion.Replace(".", "")) : 0;
                if (WinSkattMain.Instance.CheckIfNewVersionExist(long.Parse(WinSkattConstants.Constants.PROGRAM_VERSION.Replace(".", "")), webversion))
                {
                    if (VersionDlg.Show() == VersionDlg.ReturnValue.Yes)
                    {
                        // The updater runs only after the user accepts the version dialog. If it
                        // is not cancelled, the user confirms again before the installer starts.
                        AutoUpdateProgram.Open(false);
                        if (!AutoUpdateProgram.Cancel)
                        {
                            try
                            {
                                if (QuickMessage.Show(
                                                "Installationsprogrammet kommer att stänga ner BL Skatt innan det startas.\nHar du något öppet i programmet kan du klicka Nej för att gå tillbaka och stänga programmet.\nVill du starta installationen ?",
                                                "", QuickMessage.Type.YESNO, QuickMessage.Image.QUESTION) == QuickMessage.ReturnValue.YES)
                                {
                                    // The installer is looked for at a fixed place under the
                                    // user's documents folder. If the file is missing, nothing
                                    // starts and start-up continues.
                                    var setupfile = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create) +
                                        "\\BL\\Temp\\versionBLS\\BLSsetup.exe";
                                    if (File.Exists(setupfile))
                                    {
                                        Process.Start(setupfile);
                                        // Runs the normal close handling once the installer has
                                        // started. Any exception in this confirm-and-start step
                                        // only shows a failure message.
                                        WindowClosed(null, null);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                QuickMessage.Show("Installation misslyckades");
                            }
                        }
                    } 
                }
            }
            // The license folder comes from a per-user registry value, and the license file sits
            // directly inside it.
            InitPaths();
            reg.BaseRegistryKey = Registry.CurrentUser;
            reg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\licens";
            string licenspath = reg.Read("licens");

            if (File.Exists(licenspath + "\\BLS2017_license.lc"))
            {
                // The file is decrypted into a stream and read as code page 437.
                StreamReader sr =
                    new StreamReader(FileUtilities.DecryptFile(licenspath + "\\BLS2017_license.lc"),
                                     Encoding.GetEncoding(437));

                
                string line = sr.ReadLine();
                string[] splitLine = null;
                while (line != null)
                {
                    // Each line with a semicolon is trimmed and split. Only lines with exactly two
                    // fields are used: "Deklarationer;25" sets the license limit to 25, while a
                    // line with a second semicolon is skipped. Keys and the True and False values
                    // are case-sensitive, so "Faab;true" leaves that flag unchanged.
                    if (line.Length != 0 && line.Contains(";"))
                    {
                        line = line.Trim();
                        splitLine = line.Split(';');
                        if (splitLine != null && splitLine.Length == 2)
                        {
                            // Kundnr is checked on its own, and the remaining keys form one
                            // else-if chain. A line sets at most one value from that chain.
                            if (splitLine[0] == "Kundnr")
                            {
                                WinSkattMain.Instance.LicenseUID = splitLine[1];
                            }
                            if (splitLine[0] == "Licenstagare")
                            {
                                WinSkattMain.Instance.LicenseName = splitLine[1];
                            }
                            else if (splitLine[0] == "Deklarationer")
                            {
                                // The declaration limit and user count go through
                                // FormatString.StringToLong and are narrowed to int.
                                WinSkattMain.Instance.LicenseLimit = (int) FormatString.StringToLong(splitLine[1]);
                            }
                            else if (splitLine[0] == "Privat")
                            {
                                WinSkattMain.Instance.LicensePrivat = true;
                            }
                            else if (splitLine[0] == "Faab" && splitLine[1] == "True")
                            {
                                WinSkattMain.Instance.LicenseFaab = true;
                            }
                            else if (splitLine[0] == "Faab" && splitLine[1] == "False")
                            {
                                WinSkattMain.Instance.LicenseFaab = false;
                            }
                            else if (splitLine[0] == "Vardepapper" && splitLine[1] == "True")
                            {
                                WinSkattMain.Instance.LicenseVardepapper = true;
                            }
                            else if (splitLine[0] == "Vardepapper" && splitLine[1] == "False")
                            {
                                WinSkattMain.Instance.LicenseVardepapper = false;
                            }
                            else if (splitLine[0] == "Demo" && splitLine[1] == "True")
                            {
                                WinSkattMain.Instance.LicenseDemo = true;
                            }
                            else if (splitLine[0] == "Demo" && splitLine[1] == "False")
                            {
                                WinSkattMain.Instance.LicenseDemo = false;
                            }
                            else if (splitLine[0] == "Demodagar")
                            {
                                WinSkattMain.Instance.LicenseDemoDagar = 30;
                            }
                            else if (splitLine[0] == "LicensGTD")
                            {
                                WinSkattMain.Instance.LicenseGTD = splitLine[1];
                            }
                            else if (splitLine[0] == "AntalAnvandare")
                            {
                                WinSkattMain.Instance.LicenseUsers = (int)FormatString.StringToLong(splitLine[1]);
                            }
                            else if (splitLine[0] == "BLS")
                            {
                                WinSkattMain.Instance.LicenseBesk = splitLine[1];
                            }
                            else if (splitLine[0] == "Molndatabas" && splitLine[1] == "True")
                            {
                                WinSkattMain.Instance.LicenseMoln = true;
                            }
                            else if (splitLine[0] == "Molndatabas" && splitLine[1] == "False")
                            {
                                WinSkattMain.Instance.LicenseMoln = false;
                            }
                        }
                    }
                    line = sr.ReadLine();
                }
                sr.Close();
            }
            else
            {
                // Without a license file the program runs as a demo: 30 days, with the Faab and
                // securities parts on and the cloud database off.
                WinSkattMain.Instance.LicenseDemo = true;
                WinSkattMain.Instance.LicenseDemoDagar = 30;
                WinSkattMain.Instance.LicenseFaab = true;
                WinSkattMain.Instance.LicenseVardepapper = true;
                WinSkattMain.Instance.LicenseMoln = false;
            }
            // The file check is repeated here, so the activation offer appears only when the
            // program started without a license file.
            if (!File.Exists(licenspath + "\\BLS2017_license.lc"))
            {
                if (QuickMessage.Show("Programmet är i demoläge. Har du en giltig licens så kan du nu aktivera den.\nVill du aktivera din licens?", "", QuickMessage.Type.YESNO, QuickMessage.Image.QUESTION) == QuickMessage.ReturnValue.YES)
                {
                    Licensuppgifter lu = new Licensuppgifter();
                    lu.ShowDialog();
                    // The dialog updates the license fields on WinSkattMain. If it is still a
                    // demo, the user gets instructions for activating over the internet. Otherwise
                    // the stored BilagorZoom2 setting is deleted.
                    if (WinSkattMain.Instance.LicenseDemo)
                    {
                        QuickMessage.Show("Programmet är fortfarande i demoläge. För att aktivera din licens, gå till Arkiv/Licensuppgifter, välj där knappen Licensuppdatering över internet. Lägg där in Kundnummer och det lösenord du har på vår hemsida.");
                    }
                    else
                    {
                        reg = WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
                        reg.DeleteKey("BilagorZoom2");
                    }
                    HandleLicenseGUI();
                    WinSkattMain.Instance.UpdateApplicationTitle(WinSkattMain.Instance.FileName);
                }
            }
            CheckIsDemoExpired();
            // A full license must name this edition string. An empty value asks for re-activation,
            // and any other value is treated as an expired license. Declining, or still not
            // matching after the license dialog, asks the window to close.
            string licensBeskString = "besk2017";
            if (!WinSkattMain.Instance.LicenseDemo)
            {
                if (WinSkattMain.Instance.LicenseBesk == "" || (WinSkattMain.Instance.LicenseBesk != "" && WinSkattMain.Instance.LicenseBesk != licensBeskString))
                {
                    string reason = "";
                    if (WinSkattMain.Instance.LicenseBesk == "")
                    {
                        reason = "Omfattande förändringar har skett i programmet som kräver att du aktiverar din licens på nytt.\nVill du aktivera din licens?";
                    }
                    else if (WinSkattMain.Instance.LicenseBesk != "" && WinSkattMain.Instance.LicenseBesk != licensBeskString)
                    {
                        reason = "Licenstiden har gått ut. Har du en giltig licens så kan du nu aktivera den för att fortsätta använda programmet.\nVill du aktivera din licens?";
                    }
                    if (QuickMessage.Show(reason, "", QuickMessage.Type.YESNO, QuickMessage.Image.QUESTION) == QuickMessage.ReturnValue.YES)
                    {
                        Licensuppgifter lu = new Licensuppgifter();
                        lu.ShowDialog();
                        if (WinSkattMain.Instance.LicenseBesk == licensBeskString)
                        {
                            HandleLicenseGUI();
                            WinSkattMain.Instance.UpdateApplicationTitle(WinSkattMain.Instance.FileName);
                        }
                        else
                        {
                            Close();
                        }
                    }
                    else
                    {
                        Close();
                    }
                }
            }
            // The license GUI and window title are refreshed again after all license prompts,
            // whatever path was taken.
            HandleLicenseGUI();
            WinSkattMain.Instance.UpdateApplicationTitle(WinSkattMain.Instance.FileName);
            if (WinSkattMain.Instance.LicenseDemo)
            {
                // In demo mode, saved cloud login settings and stored credentials are cleared, so
                // a demo cannot log in to the cloud automatically. Flags are reset only when they
                // hold a true value, and strings only when they are not empty.
                ModifyRegistry regWs = WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
                string saveLoginAuto = regWs.Read("SaveCloudLoginAuto");
                if (saveLoginAuto != null && saveLoginAuto.Length > 0 && bool.Parse(saveLoginAuto))
                {
                    regWs.Write("SaveCloudLoginAuto", false);
                }
                string saveLogin = regWs.Read("SaveCloudLogin");
                if (saveLogin != null && saveLogin.Length > 0 && bool.Parse(saveLogin))
                {
                    regWs.Write("SaveCloudLogin", false);
                }
                string savedLoginAccount = regWs.Read("SavedCloudLoginAccount");
                if (savedLoginAccount != null && savedLoginAccount.Length > 0)
                {
                    regWs.Write("SavedCloudLoginAccount", "");
                }
                string savedLoginPassword = regWs.Read("SavedCloudLoginLosenord");
                if (savedLoginPassword != null && savedLoginPassword.Length > 0)
                {
                    regWs.Write("SavedCloudLoginLosenord", "");
                }
            }
            // AutoLogin check 
            LoginAutoToCloud();
            
            // With no arguments the start page opens in the built-in browser. An argument
            // containing ".sk7" opens that file. A temporary SRU or SE file starts an import, and
            // any other arguments go to OpenFromByrostod.
            if (App.StartupArgs.Length == 0)
            {
                WinSkattMain.Instance.InitWebBrowser("https://start.vendor.example/");
            }

            else
            {
                if (App.StartupArgs[0].Contains(".sk7"))
                {
                    WinSkattMain.Instance.Open(App.StartupArgs[0]);
                }
                else if (App.StartupArgs[0].Contains("tmp.SRU") || App.StartupArgs[0].Contains("tmp.se"))
                {
                    // An import needs seven positional arguments: import file, declaration name,
                    // organisation number, cloud flag, target file or "EMPTY", fiscal year or
                    // "EMPTY", and a previous-year flag. Quotes are stripped from the names and
                    // paths.
                    bool isCloudSave = App.StartupArgs[3].ToUpper() == "TRUE";
                    string importFile = App.StartupArgs[0].Replace("\"", "");
                    string skFile = App.StartupArgs[4].Replace("\"", "");
                    string orgno = App.StartupArgs[2];
                    string deklName = App.StartupArgs[1].Replace("\"", "");
                    string rakenar = App.StartupArgs[5];
                    bool prevYear = App.StartupArgs[6].ToUpper() == "TRUE";
                    bool openedAfterImport = false;
                    bool isBLB = importFile.EndsWith(".se");
                    // A cloud import makes sure a cloud session exists, asking for a login if
                    // needed. A local import ends any open cloud session and resets the file list
                    // and login status, so the target opens from disk.
                    if (isCloudSave)
                    {
                        if(!WinSkattCloudManager.Instance.IsConnected())
                         {
                             CloudLogin.Open();
                         }
                    }
                    else
                    {
                        if(WinSkattCloudManager.Instance.IsConnected())
                         {
                             WinSkattCloudManager.Instance.Disconnect();
                             WinSkattMain.Instance.SetFileList(false, false);
                             SetLoginStatus("");
                         }
                    }
                     
                    if (skFile.ToUpper() != "EMPTY")
                    {
                        // Looks for another running instance by process-name prefix and handles
                        // only the first one found. For a local target it asks that instance to
                        // close and polls for up to 10 seconds so the target file is free. For a
                        // cloud target it leaves the instance alone.
                        foreach (Process pr in Process.GetProcesses())
                        {
                            if (pr.ProcessName.StartsWith("FenraRex") && pr.Id != Process.GetCurrentProcess().Id)
                            {
                                if (isCloudSave)
                                {
                                    break;  // Cloud save should not bother about locked files (but still need to import)
                                }
                                else
                                {
                                    QuickMessage.Show(
                                        "BL Skatt är redan uppstartad. Programmet kommer nu att avslutas. Importen kommer sedan att fortsätta.",
                                        "Fil stängs", QuickMessage.Type.OK, QuickMessage.Image.ERROR);
                                    pr.CloseMainWindow();
                                    DateTime now = DateTime.Now;
                                    DateTime timeoutAfter = DateTime.Now.AddMilliseconds(10000);
                                    while (now < timeoutAfter)
                                    {
                                        if (pr.HasExited)
                                            break;
                                        now = DateTime.Now;
                                    }
                                    break;
                                }
                            }
                        }
                        if (isCloudSave)
                        {
                            if (prevYear)
                            {
                                // The previous-year flag points the cloud manager at the prior
                                // year's base folder only for this open; the override and flag are
                                // reset right after.
                                CloudHandler.isPrevYear = true;
                                WinSkattCloudManager.Instance.SetBaseFolderOverride("BL Skatt 2016");
                            }
                            CloudHandler.Open(true);
                            CloudHandler.isPrevYear = false;
                            WinSkattCloudManager.Instance.SetBaseFolderOverride("");
                        }
                        else
                        {
                            WinSkattMain.Instance.Open(skFile);
                        }
                        // For imports that are not SIE, ClearR2 runs on the file that was just
                        // opened, before the data is imported into it.
                        if (!isBLB)
                        {
                            ClearR2();
                        }
                        openedAfterImport = true;
                    }
                    try
                    {
                        // Only when a target file was opened and has a fiscal year: an
                        // organisation number that differs from the import's must be confirmed.
                        // Any answer but Yes closes the window and returns, so the temporary
                        // import file is not deleted.
                        if (openedAfterImport && WinSkattMain.Instance.AppData.RakenAr.Length > 0 && WinSkattMain.Instance.BasInfo.PersonNo != orgno)
                        {
                            if (QuickMessage.Show("Du håller på att importera till en fil med ett annat organisationsnummer. Vill du fortsätta?",
                                "", QuickMessage.Type.YESNOCANCEL) != QuickMessage.ReturnValue.YES)
                            {
                                Close();
                                return;
                            }
                        }
                        // Without a target file, a given fiscal year is set on the new data and
                        // the period is recalculated from it.
                        if (rakenar != "EMPTY" && skFile == "EMPTY")
                        {
                            WinSkattMain.Instance.AppData.RakenAr = rakenar;
                            WinSkattMain.Instance.Period = WinSkattMain.GetPeriod();
                        }
                        // For an SIE import into a new file, the organisation number is stored,
                        // and the declaration name is stored unless that number gives declaration
                        // type P1.
                        if (isBLB && skFile == "EMPTY")
                        {
                            WinSkattMain.Instance.BasInfo.PersonNo = orgno;
                            if (WinSkattMain.GetTypeOfDeclaration(orgno) != WinSkattMain.DeclarationType.P1)
                                WinSkattMain.Instance.BasInfo.Name = deklName;
                        }
                        
                        if (!isBLB)
                        {
                            
                            ImportBLB_BLS(importFile, orgno, deklName);
                        }
                        else
                        {
                            // This is what happens when you open a '.se'-file
                            WinSkattMain.Instance.SIE_FileImport(null, true, importFile, rakenar, orgno);
                            // After an SIE import, form 800 is shown when showCHKSRU is set.
                            if (WinSkattMain.Instance.showCHKSRU)
                                WinSkattMain.Instance.ShowForm(800, 1);
                        }
                    }
                    catch (Exception ex)
                    {
                        QuickMessage.Show("Något gick fel vid importen från BLB. Loggfil har skapats");
                        // The error message and stack trace are appended to errorlog.txt in the
                        // user's documents folder, written as ISO-8859-1.
                        StreamWriter sw = new StreamWriter(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\errorlog.txt", true, Encoding.GetEncoding("ISO-8859-1"));
                        sw.Write(ex.Message);
                        sw.Write(Environment.NewLine);
                        sw.Write(Environment.NewLine);
                        sw.Write(ex.StackTrace);
                        sw.Close();
                    }
                    try
                    {
                        // The temporary import file is removed after an import, whether it worked
                        // or not; an IOException here is ignored.
                        File.Delete(importFile);
                    }
                    catch (IOException)
                    {

                    }
                }
                else
                {
                    // Any other arguments show the start page and pass the full argument list to
                    // OpenFromByrostod.
                    WinSkattMain.Instance.InitWebBrowser("https://start.vendor.example/");
                    WinSkattMain.Instance.OpenFromByrostod(App.StartupArgs);
                }
            }
        }

        #endregion
    }
}
