/*
 * Sets up and maintains the main ribbon window: it restores window placement, tooltips, zoom and
 * theme from registry settings, makes sure the working folders exist, checks a time-limited demo
 * license, clears or imports declaration data, and fits four side-by-side ribbons into the window
 * width. Most state lives in the shared application singleton and the registry, which these
 * methods read and write instead of keeping their own. SetupRibbonSizes fills the four static
 * width fields once. Every later UpdateRibbonSizes call from the resize and visibility handlers
 * then depends on them. CheckIsDemoExpired writes the stored expiry on first start before
 * GetIsDemoExpired reads it back, and calls HandleLicenseGUI once a license has been entered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ActiproSoftware.Products.Navigation;
using ActiproSoftware.Windows.Controls.Navigation;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CoreSharedResources.Dialogs;

namespace WinSkatt
{
    public partial class WinSkattMainWindow : RibbonWindow
    {
        /// <summary>
        /// Width of the main ribbon, captured by SetupRibbonSizes and used as its upper limit on
        /// wide windows. While it is still zero, UpdateRibbonSizes returns at once, so resize and
        /// visibility events before setup have no effect. The four fields are static, so every
        /// instance of the window shares them.
        /// </summary>
        private static double ribbonMaximumWidth = 0;
        /// <summary>
        /// Captured width of the support forum ribbon. Each sizing pass restores this width before
        /// shrinking, so a widened window lets the panel grow back.
        /// </summary>
        private static double supportforumPanelRibbonMaximumWidth = 0;
        /// <summary>
        /// Captured width of the activity ribbon, restored in the same way before each shrink pass.
        /// </summary>
        private static double aktivitetsPanelRibbonMaximumWidth = 0;
        /// <summary>
        /// Captured width of the cloud ribbon. It is the last in the shrink order, so it gives up
        /// width first.
        /// </summary>
        private static double molnRibbonMaximumWidth = 0;

        // Global clearing of declaration 2
        private void ClearR2()
        {
            // Holds whichever declaration form is found. The business form (136) is tried first,
            // and the private one (183) only when 136 is absent.
            CoreFormModel.Form form = null;

            // Business
            form = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(136, 1);
            // Fields 136000989 and 136000052 are read before clearing so that they survive it.
            // After the first and last pages are wiped, the two values are written back and
            // 136000950 is set to 1. Pages between the first and last page are not cleared. The
            // return means form 183 is left untouched even when both forms are loaded.
            if (form != null)
            {
                string orgnr = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(136000989, 1);
                string foretagensNamn = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(136000052, 1);

                form.GetPage(form.GetFirstPageNo()).ClearFields();
                form.GetPage(form.GetLastPageNo()).ClearFields();

                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(136000950, 1, 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(136000989, orgnr, 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(136000052, foretagensNamn, 1);
                return;
            }

            // Private
            form = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(183, 1);
            // Same sequence for form 183 with its own field numbers. It is reached only when form
            // 136 is absent. If neither form exists, the method changes nothing.
            if (form != null)
            {
                string personnr = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(183000989, 1);
                string foretagensNamn = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(183000052, 1);

                form.GetPage(form.GetFirstPageNo()).ClearFields();
                form.GetPage(form.GetLastPageNo()).ClearFields();

                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(183000950, 1, 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(183000989, personnr, 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(183000052, foretagensNamn, 1);
                return;
            }
        }

        /// <summary>
        /// Passes importFile, org and name to ImportSRU. Only when that returns true does it
        /// rebuild the window around the imported data. On false, nothing in the window changes.
        /// </summary>
        private void ImportBLB_BLS(string importFile, string org, string name)
        {
            if (WinSkattMainClass.WinSkattMain.Instance.ImportSRU(importFile, org, name, true))
            {
                // nnpArbetsgang and nnpShortCut are hidden, and nnbRight is shown but starts
                // minimized.
                nnpArbetsgang.Visibility = System.Windows.Visibility.Collapsed;
                nnpShortCut.Visibility = System.Windows.Visibility.Collapsed;
                nnbRight.Visibility = System.Windows.Visibility.Visible;
                nnbRight.IsMinimized = true;

                CoreUtilities.ModifyRegistry mr = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
                // The left pane starts minimized only when the stored snabbStartExpanded value is
                // exactly "0". A missing value (null) or any other text leaves it expanded.
                nnbLeft.IsMinimized = (mr.Read("snabbStartExpanded") == "0");

                // The event and warning managers are re-initialized first. Then the GUI, the
                // application GUI and the menu are rebuilt in this order, and form 1, page 1 is
                // shown.
                WinSkattEventManager.WinSkattEventManager.Instance.Initialize();
                WinSkattWarningManager.WinSkattWarningManager.Instance.ReInitialize();

                WinSkattMainClass.WinSkattMain.Instance.UpdateGUI(0, 0);
                WinSkattMainClass.WinSkattMain.Instance.InitApplicationGUI();
                WinSkattMainClass.WinSkattMain.Instance.InitApplicationMenu();
                WinSkattMainClass.WinSkattMain.Instance.SetApplicationMenu();
                WinSkattMainClass.WinSkattMain.Instance.ShowForm(1, 1);

                // Silent bot setup gets its setting from the registry value that MainCore provides
                // for crash-file sending.
                CoreBotManager.CoreBotManager.SilentInstance.SetupSilent(CoreMain.MainCore.Instance.GetRegistryForSkickaKrashfil());

                //Sätt default indelning för SRU
                WinSkattMainClass.WinSkattMain.Instance.LoadSruIndelning(string.Empty);

                // Set IsDirty
                WinSkattMainClass.WinSkattMain.Instance.IsDirty = true;
                // The session is marked dirty so the imported data counts as unsaved.
                // updateExpander is raised along with it.
                WinSkattMainClass.WinSkattMain.Instance.updateExpander = true;
            }
        }
        /// <summary>
        /// Makes Arial the default font for text elements, text blocks and combo boxes by
        /// overriding their dependency property metadata. WPF accepts such an override only once
        /// per type and property in a process. A second run of this handler, for example from a
        /// second window, would throw.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            System.Windows.Media.FontFamily fontFamily = new System.Windows.Media.FontFamily("Arial");

            System.Windows.Documents.TextElement.FontFamilyProperty.OverrideMetadata(typeof(System.Windows.Documents.TextElement), new System.Windows.FrameworkPropertyMetadata(fontFamily));
            System.Windows.Controls.TextBlock.FontFamilyProperty.OverrideMetadata(typeof(System.Windows.Controls.TextBlock), new System.Windows.FrameworkPropertyMetadata(fontFamily));
            System.Windows.Controls.Control.FontFamilyProperty.OverrideMetadata(typeof(System.Windows.Controls.ComboBox), new System.Windows.FrameworkPropertyMetadata(fontFamily));
        }

        /// <summary>
        /// Acts only while the license is a demo. On first start it stores an encrypted expiry date
        /// LicenseDemoDagar days ahead. On later starts it either forces license activation once
        /// that date has passed, or warns when ten days or less remain.
        /// </summary>
        public void CheckIsDemoExpired()
        {
            if (WinSkattMainClass.WinSkattMain.Instance.LicenseDemo)
            {
                CoreUtilities.ModifyRegistry mr = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");

                // A missing value marks the first start. Once written, the value is not rewritten
                // here, so the demo period counts from that first run until a license dialog
                // removes it.
                if (mr.Read("BilagorZoom2") == null) //Endast vid första start
                {
                    // Example: with LicenseDemoDagar 30, the stored text is the short date 30 days
                    // from now. ToShortDateString drops the time of day, so the expiry read back
                    // later is midnight at the start of that date.
                    DateTime utgangsDatum = DateTime.Now.AddDays(WinSkattMainClass.WinSkattMain.Instance.LicenseDemoDagar);
                    string krypteratUtgangsDatum = utgangsDatum.ToShortDateString();
                    mr.Write("BilagorZoom2", WinSkattMainClass.WinSkattMain.SimpleEncrypt(krypteratUtgangsDatum));
                }
                TimeSpan timeLeft;
                // Besides the expired flag, this call returns the remaining time, which the
                // warning branches below use.
                if (GetIsDemoExpired(out timeLeft))
                {
                    if (QuickMessage.Show("Licenstiden för demoversionen har gått ut. Har du en giltig licens så kan du nu aktivera den för att fortsätta använda programmet.\nVill du aktivera din licens?", string.Empty, QuickMessage.Type.OkCancel, QuickMessage.Image.Information, false) == QuickMessage.ReturnValue.Ok)
                    {
                        WinSkattDialogs.Licensuppgifter licensUppgifter = new WinSkattDialogs.Licensuppgifter();
                        licensUppgifter.ShowDialog();

                        // If the dialog leaves the license in demo mode, the window is asked to
                        // close. The steps below still run in either case: they enable the
                        // licensed ribbon parts, refresh the title and delete the stored expiry.
                        if (WinSkattMainClass.WinSkattMain.Instance.LicenseDemo)
                            this.Close();

                        HandleLicenseGUI();
                        WinSkattMainClass.WinSkattMain.Instance.UpdateApplicationTitle(WinSkattMainClass.WinSkattMain.Instance.FileName);

                        // After this delete, a later start that is still in demo mode finds no
                        // value, treats itself as a first start and stores a new date.
                        mr.DeleteKey("BilagorZoom2");
                    }
                    else
                        this.Close();
                }
                else
                {
                    // Under one day, the message shows hours (left out when zero) and then
                    // minutes. Example: 12.5 hours left gives "12 timmar och 30 minuter.", and 40
                    // minutes left gives "40 minuter.". Counts of one or less use the singular
                    // form.
                    if (timeLeft.TotalDays <= 1)
                    {
                        string message = "Licenstiden för demoversionen går ut om ";
                        if (timeLeft.Hours > 0)
                        {
                            message += timeLeft.Hours.ToString();
                            if (timeLeft.Hours > 1)
                                message += " timmar";
                            else
                                message += " timma";
                            message += " och ";
                        }
                        message += timeLeft.Minutes.ToString();
                        if (timeLeft.Minutes > 1)
                            message += " minuter.";
                        else
                            message += " minut.";


                        QuickMessage.Show(message, QuickMessage.Image.Warning);
                    }
                    else if (timeLeft.TotalDays <= 10)
                    {
                        // Between one and ten days, days and hours are shown. Example: 3 days 5
                        // hours left gives "3 dagar och 5 timmar.". More than ten days left shows
                        // no message.
                        string message = "Licenstiden för demoversionen går ut om ";
                        message += timeLeft.Days.ToString();
                        if (timeLeft.Days > 1)
                            message += " dagar";
                        else
                            message += " dag";
                        message += " och ";
                        message += timeLeft.Hours.ToString();
                        if (timeLeft.Hours > 1)
                            message += " timmar.";
                        else
                            message += " timma.";

                        QuickMessage.Show(message, QuickMessage.Image.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the stored value, decrypts it and splits it on '-' into year, month and day. This
        /// only parses when the short date format that wrote the value produces year-month-day with
        /// hyphens. The value must exist, because a null read is passed straight on.
        /// CheckIsDemoExpired guarantees this by writing it first. timeLeft is expiry midnight
        /// minus now.
        /// </summary>
        public bool GetIsDemoExpired(out TimeSpan timeLeft)
        {
            string[] utgangsDatum = WinSkattMainClass.WinSkattMain.SimpleDecrypt(WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar").Read("BilagorZoom2")).Split(new char[] { '-' }); //År, Månad, Dag
            DateTime demoUtgangsDatum = new DateTime(int.Parse(utgangsDatum[0]), int.Parse(utgangsDatum[1]), int.Parse(utgangsDatum[2]));
            DateTime nuDatum = DateTime.Now;
            timeLeft = demoUtgangsDatum.Subtract(nuDatum);
            bool isExpired = false;
            // The demo counts as expired only when the remaining time is negative. It stays valid
            // until the expiry midnight has actually passed.
            if (timeLeft.TotalDays < 0)
            {
                isExpired = true;
            }

            return isExpired;
        }

        /// <summary>
        /// Both this handler and App_Resized recompute the layout through UpdateRibbonSizes. Before
        /// SetupRibbonSizes has run, that call returns without doing anything.
        /// </summary>
        public void RibbonVisibilityChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            UpdateRibbonSizes();
        }

        public void App_Resized(object sender, System.EventArgs e)
        {
            UpdateRibbonSizes();
        }

        /// <summary>
        /// Takes the current Width of each of the four ribbons as its maximum, then lays them out
        /// once. It must run after those widths are set, because later sizing never goes above
        /// them. FindName results are used without a null check, so all four named ribbons must
        /// exist.
        /// </summary>
        public void SetupRibbonSizes()
        {
            var ribbonPanelControl = FindName("ribbonPanel") as Ribbon;
            var ribbonSupportforumpanelControl = FindName("ribbonSupportforumpanel") as Ribbon;
            var ribbonAktivitetspanelControl = FindName("ribbonAktivitetspanel") as Ribbon;
            var ribbonMolnControl = FindName("ribbonMoln") as Ribbon;

            ribbonMaximumWidth = ribbonPanelControl.Width;
            supportforumPanelRibbonMaximumWidth = ribbonSupportforumpanelControl.Width;
            aktivitetsPanelRibbonMaximumWidth = ribbonAktivitetspanelControl.Width;
            molnRibbonMaximumWidth = ribbonMolnControl.Width;

            UpdateRibbonSizes();
        }

        /// <summary>
        /// Fits the main ribbon and up to three side ribbons into the window width. Each call first
        /// restores every ribbon to its maximum. It then shrinks the visible side ribbons from last
        /// to first, down to their MinWidth. Finally it trims the main ribbon if the total still
        /// overflows.
        /// </summary>
        public void UpdateRibbonSizes()
        {
            if (ribbonMaximumWidth == 0)
            {
                return;
            }

            // Width is worked out in menu-zoom units. Example: with menu zoom 1.25, ActualWidth
            // 1600 and a frame border of 4, the available width is 1600/1.25 - 8 = 1272.
            var zoomToApply = 1.0d / scaleSliderMenu.Value;
            var border = (System.Windows.SystemParameters.ResizeFrameVerticalBorderWidth * 2);
            double mainWindowWidth = (ActualWidth * zoomToApply) - border;

            var ribbonControl = FindName("ribbonPanel") as Ribbon;
            var ribbonSupportforumpanelControl = FindName("ribbonSupportforumpanel") as Ribbon;
            var ribbonAktivitetspanelControl = FindName("ribbonAktivitetspanel") as Ribbon;
            var ribbonMolnControl = FindName("ribbonMoln") as Ribbon;

            double ribbonPanelControlModified = mainWindowWidth;

            // Even on wide windows, the main ribbon never exceeds its captured maximum.
            if (ribbonPanelControlModified > ribbonMaximumWidth)
                ribbonPanelControlModified = ribbonMaximumWidth;

            //Sätta alla till maxgräns först för beräkning.
            ribbonControl.Width = ribbonPanelControlModified;
            List<Ribbon> ribbons = new List<Ribbon>();
            ribbons.Add(ribbonControl); ribbons.Add(ribbonSupportforumpanelControl); ribbons.Add(ribbonAktivitetspanelControl); ribbons.Add(ribbonMolnControl);

            List<double> maxVal = new List<double>();
            // Index 0 gets the main width that was just capped, and the side ribbons get their
            // full captured widths. Each call therefore shrinks from a fresh start rather than
            // from the last result.
            maxVal.Add(ribbonControl.Width); maxVal.Add(supportforumPanelRibbonMaximumWidth); maxVal.Add(aktivitetsPanelRibbonMaximumWidth); maxVal.Add(molnRibbonMaximumWidth);

            for (int i = 0; i < maxVal.Count; i++)
            {
                ribbons[i].Width = maxVal[i];
            }


            maxVal.Clear();
            // Walks from the last side ribbon toward the first and stops before index 0, so this
            // loop never shrinks the main ribbon. For each visible ribbon it re-sums the visible
            // widths and takes any overflow from that ribbon, but not below its MinWidth. Example:
            // 1272 available, main 1000, sides 300, 200 and 150, each with MinWidth 50. The last
            // shrinks to 50 (total 1550), the next to 50 (total 1400), and the first to 172, which
            // ends exactly at 1272.
            for (int i = ribbons.Count - 1; i >= 0; i--)
            {
                Ribbon rb = ribbons[i];
                if (i == 0)
                    break;

                if (rb.Visibility == System.Windows.Visibility.Visible)
                {
                    double totWidthAvailable = 0;
                    for (int j = 0; j < ribbons.Count; j++)
                    {
                        if (ribbons[j].Visibility == System.Windows.Visibility.Visible)
                        {
                            totWidthAvailable += ribbons[j].Width;
                        }
                    }

                    if (totWidthAvailable > mainWindowWidth)
                    {
                        double overfLow = totWidthAvailable - mainWindowWidth;
                        if (rb.Width - overfLow < rb.MinWidth)
                            rb.Width = rb.MinWidth;
                        else
                            rb.Width -= overfLow;
                    }
                }
            }

            ribbons.Clear();

            // The main ribbon is counted even if it is not visible. Any overflow left after the
            // side ribbons reach MinWidth is taken from the main ribbon, clamped at zero. Example:
            // main 1000 plus three sides at 50 each in an 1100 window leaves a diff of 50, so main
            // becomes 950.
            double totUsed;
            totUsed = ribbonControl.Width;
            if (ribbonSupportforumpanelControl.Visibility == System.Windows.Visibility.Visible)
                totUsed += ribbonSupportforumpanelControl.Width;
            if (ribbonAktivitetspanelControl.Visibility == System.Windows.Visibility.Visible)
                totUsed += ribbonAktivitetspanelControl.Width;
            if (ribbonMolnControl.Visibility == System.Windows.Visibility.Visible)
                totUsed += ribbonMolnControl.Width;

            var diff = totUsed - mainWindowWidth;

            if (diff > 0)
                ribbonControl.Width = Math.Max(0, ribbonControl.Width - diff);
        }

        /// <summary>
        /// Restores window placement from the registry value DLG5 when it exists. Otherwise the
        /// window opens centred and maximized.
        /// </summary>
        private void InitApplicationScreen()
        {
            WinSkattMainClass.WinSkattMain.Instance.UpdateApplicationTitle("");

            this.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;

            CoreUtilities.ModifyRegistry mr = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
            if (mr.Read("DLG" + 5.ToString()) != null)
            {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                // The value holds five '_' separated numbers: left, top, width and height as
                // fractions of the primary screen bounds, followed by a WindowState number.
                // Example: fractions 0.1, 0.05, 0.8 and 0.9 with state 2 on a 1920x1080 screen
                // give Left 192, Top 54, Width 1536, Height 972, maximized. Any state other than 2
                // gives Normal.
                string[] valueStrings = mr.Read("DLG" + 5.ToString()).Split(new char[] { '_' });
                var screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
                var screenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

                this.Left = CoreCommonTypes.FormatString.StringToDouble(valueStrings[0]) * screenWidth;
                this.Top = CoreCommonTypes.FormatString.StringToDouble(valueStrings[1]) * screenHeight;
                this.Width = CoreCommonTypes.FormatString.StringToDouble(valueStrings[2]) * screenWidth;
                this.Height = CoreCommonTypes.FormatString.StringToDouble(valueStrings[3]) * screenHeight;
                if (CoreCommonTypes.FormatString.StringToDouble(valueStrings[4]) == ((int)System.Windows.WindowState.Maximized))
                    this.WindowState = System.Windows.WindowState.Maximized;
                else
                    this.WindowState = System.Windows.WindowState.Normal;
            }
            else
            {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                this.WindowState = System.Windows.WindowState.Maximized;
            }
        }

        /// <summary>
        /// Sets local-language tooltip texts in the ribbon and navigation libraries, restyles
        /// themes, applies stored zoom levels and theme, and sets the starting enabled state of two
        /// ribbon buttons.
        /// </summary>
        private void InitGUI()
        {
            //Control tooltips
            ribbonPanel.IsMinimized = false;
            ActiproSoftware.Products.Ribbon.SR.SetCustomString(ActiproSoftware.Products.Ribbon.SRName.RibbonQuickAccessMinimize.ToString(), "Minimera menyflikarna");
            ActiproSoftware.Products.Ribbon.SR.SetCustomString(ActiproSoftware.Products.Ribbon.SRName.RibbonQuickAccessCustomize.ToString(), "Inställningar för genvägar och menyflikar");
            ActiproSoftware.Products.Ribbon.SR.SetCustomString(ActiproSoftware.Products.Ribbon.SRName.RibbonQuickAccessLocation1.ToString(), "Visa ovanför menyflikarna");
            ActiproSoftware.Products.Ribbon.SR.SetCustomString(ActiproSoftware.Products.Ribbon.SRName.RibbonQuickAccessLocation2.ToString(), "Visa nedanför menyflikarna");
            ActiproSoftware.Products.Ribbon.SR.SetCustomString(ActiproSoftware.Products.Ribbon.SRName.RibbonQuickAccessMode1.ToString(), @"Visa genvägar ovanför menyflikarna");
            ActiproSoftware.Products.Ribbon.SR.SetCustomString(ActiproSoftware.Products.Ribbon.SRName.RibbonQuickAccessMode2.ToString(), @"Visa genvägar nedanför menyflikarna");
            ActiproSoftware.Products.Ribbon.SR.SetCustomString(ActiproSoftware.Products.Ribbon.SRName.RibbonQuickAccessPinButton.ToString(), @"Lägg till genväg i Quick Access Toolbar");
            ActiproSoftware.Products.Ribbon.SR.SetCustomString(ActiproSoftware.Products.Ribbon.SRName.RibbonQuickAccessRemoveButton.ToString(), @"Ta bort genväg från Quick Access Toolbar");

            SR.SetCustomString(SRName.ControlStateButtonExpandTooltip.ToString(), "Expandera {0}");
            SR.SetCustomString(SRName.ControlStateButtonMinimizeTooltip.ToString(), "Minimera {0}");
            SR.SetCustomString(SRName.ControlStateButtonTextExpand.ToString(), "Klicka för att expandera {0}");

            RestyleThemes();

            //Zoomnivåer
            CoreUtilities.ModifyRegistry mr = WinSkattMainClass.WinSkattMain.GetRegistry();
            string zoomMeny = mr.Read("zoomMeny");
            string zoomBlankett = mr.Read("zoomBlankett");
            string zoomHogerPanel = mr.Read("zoomHögerPanel");
            string zoomVansterPanel = mr.Read("zoomVänsterPanel");
            string zoomDialog = mr.Read("zoomDialog");
            string zoomBredd = mr.Read("zoomBredd");

            // A slider keeps its current value when its setting is missing or empty. double.Parse
            // uses the current culture's number format and throws on text it cannot read.
            if (zoomMeny != null && 0 < zoomMeny.Length)
                scaleSliderMenu.Value = double.Parse(zoomMeny);
            if (zoomBlankett != null && 0 < zoomBlankett.Length)
                scaleSliderForm.Value = double.Parse(zoomBlankett);
            if (zoomHogerPanel != null && 0 < zoomHogerPanel.Length)
                scaleSliderRightNavPane.Value = double.Parse(zoomHogerPanel);
            if (zoomVansterPanel != null && 0 < zoomVansterPanel.Length)
                scaleSliderLeftNavPane.Value = double.Parse(zoomVansterPanel);
            if (zoomDialog != null && 0 < zoomDialog.Length)
                scaleSliderGuideDialoger.Value = double.Parse(zoomDialog);

            // Theme 0 is the fallback. A non-empty stored themeIndex replaces it, and int.Parse
            // throws on non-numeric text. The theme is applied first and the combo box synced
            // afterwards, so both show the same index.
            WinSkattMainClass.WinSkattMain.Instance.ThemeManager.CurrentTheme = 0;
            string themeIndexString = mr.Read("themeIndex");
            if (themeIndexString != null && themeIndexString != "")
                WinSkattMainClass.WinSkattMain.Instance.ThemeManager.CurrentTheme = int.Parse(themeIndexString);

            WinSkattMainClass.WinSkattMain.Instance.ThemeManager.SetTheme(this);
            themeComboBox.SelectedIndex = WinSkattMainClass.WinSkattMain.Instance.ThemeManager.CurrentTheme;

            // Both named buttons must exist in the main window, because the FindName results are
            // used without a null check. rbExportBasuppgifter ends up enabled and rbSkatteanalys
            // disabled.
            System.Windows.UIElement element = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbExportBasuppgifter") as Button;
            element.IsEnabled = true;

            element = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbSkatteanalys") as Button;
            element.IsEnabled = false;
        }

        /// <summary>
        /// Enables rtVärdepapper, rgFoab and rgFaabBerakningar, then rebuilds the application menu
        /// in the order reset, init, set. The method is static, so it reaches the window through
        /// the singleton's MainWindow. Each named element must exist, or the cast yields null and
        /// setting IsEnabled throws.
        /// </summary>
        public static void HandleLicenseGUI()
        {
            System.Windows.UIElement element = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rtVärdepapper") as Tab;
            element.IsEnabled = true;

            element = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rgFoab") as Group;
            element.IsEnabled = true;

            element = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rgFaabBerakningar") as Group;
            element.IsEnabled = true;

            WinSkattMainClass.WinSkattMain.Instance.ResetMenu();
            WinSkattMainClass.WinSkattMain.Instance.InitApplicationMenu();
            WinSkattMainClass.WinSkattMain.Instance.SetApplicationMenu();
        }

        /// <summary>
        /// Resolves the data, SIE, PDF, backup and license folders. It tries the registry first,
        /// then the INI file through GetMapparINI, then up to two rounds of the settings guide.
        /// Finally it creates any of six folders that do not exist.
        /// </summary>
        private void InitPaths()
        {
            string dirData = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data").Read("data");
            string dirSie = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\sie").Read("sie");
            string dirPDF = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\pdf").Read("pdf");
            string dirBackupIntern = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupintern").Read("backupintern");
            CoreUtilities.ModifyRegistry mrBackupExtern = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupextern");
            string dirBackupExtern = mrBackupExtern.Read("backupextern");
            string dirBackupAllExtern = mrBackupExtern.Read("backupexternall");
            string dirLicens = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\licens").Read("licens");

            // If any of the seven values is missing or empty, all of them go through the INI
            // fallback. GetMapparINI may replace them in place through ref.
            if (dirData == null || dirSie == null || dirPDF == null || dirBackupIntern == null || dirBackupExtern == null || dirBackupAllExtern == null || dirLicens == null ||
                dirData.Length == 0 || dirSie.Length == 0 || dirPDF.Length == 0 || dirBackupIntern.Length == 0 || dirBackupExtern.Length == 0 || dirBackupAllExtern.Length == 0 || dirLicens.Length == 0)
            {
                WinSkattMainClass.WinSkattMain.Instance.GetMapparINI(ref dirData, ref dirSie, ref dirPDF, ref dirBackupIntern, ref dirBackupExtern, ref dirBackupAllExtern, ref dirLicens);
                // If the INI is also incomplete, the user is told about the coming dialog and the
                // settings guide is shown. The folders are then read back from the registry, where
                // the guide is expected to store them.
                if (dirData == null || dirSie == null || dirPDF == null || dirBackupIntern == null || dirBackupExtern == null || dirBackupAllExtern == null || dirLicens == null ||
                    dirData.Length == 0 || dirSie.Length == 0 || dirPDF.Length == 0 || dirBackupIntern.Length == 0 || dirBackupExtern.Length == 0 || dirBackupAllExtern.Length == 0 || dirLicens.Length == 0)
                {
                    QuickMessage.Show("I den dialog som kommer att visas föreslår programmet sökvägar till deklarationsfiler, SIE-filer och PDF-dokument.\n\nBekräfta dessa genom att klicka OK eller välj egna sökvägar och sedan OK.", "Ange mappar", QuickMessage.Type.Ok, QuickMessage.Image.Warning);

                    Guides.VerktygInstallningar.GuideInstallningar installningar = new Guides.VerktygInstallningar.GuideInstallningar();
                    installningar.InitMappinstallningar();
                    installningar.ShowDialog();
                    dirData = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data").Read("data");
                    dirSie = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\sie").Read("sie");
                    dirPDF = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\pdf").Read("pdf");
                    dirLicens = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\licens").Read("licens");
                    // After the guide, only data, SIE, PDF and license are checked. If any is
                    // still missing, a second guide is shown once, with no further prompt after
                    // that.
                    if (dirData == null || dirSie == null || dirPDF == null || dirLicens == null || dirData == "" || dirSie == "" || dirPDF == "" || dirLicens == "")
                    {
                        QuickMessage.Show("I den dialog som kommer att visas föreslår programmet sökvägar till deklarationsfiler, SIE-filer och PDF-dokument.\n\nBekräfta dessa genom att klicka OK eller välj egna sökvägar och sedan OK.", "Ange mappar", QuickMessage.Type.Ok, QuickMessage.Image.Warning);

                        Guides.VerktygInstallningar.GuideInstallningar installningar2 = new Guides.VerktygInstallningar.GuideInstallningar();
                        installningar2.InitMappinstallningar();
                        installningar2.ShowDialog();

                        dirData = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data").Read("data");
                        dirSie = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\sie").Read("sie");
                        dirPDF = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\pdf").Read("pdf");
                        dirLicens = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\licens").Read("licens");
                    }

                    // The backup folders come from the data folder, not from the guide. Example:
                    // data folder C:\Deklarationer gives C:\Deklarationer\Intern
                    // Säkerhetskopiering, C:\Deklarationer\Extern Säkerhetskopiering and
                    // C:\Deklarationer\Daglig Säkerhetskopiering alla. All seven paths are then
                    // written to the INI through SetMapparINI.
                    WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupintern").Write("backupintern", dirData + "\\Intern Säkerhetskopiering");
                    CoreUtilities.ModifyRegistry mrBackupExtern2 = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupextern");
                    mrBackupExtern2.Write("backupextern", dirData + "\\Extern Säkerhetskopiering");
                    mrBackupExtern2.Write("backupexternall", dirData + "\\Daglig Säkerhetskopiering alla");

                    WinSkattMainClass.WinSkattMain.Instance.SetMapparINI(dirData, dirSie, dirPDF, dirData + "\\Intern Säkerhetskopiering", dirData + "\\Extern Säkerhetskopiering", dirData + "\\Daglig Säkerhetskopiering alla", dirLicens);
                }
                else
                {
                    // When the INI supplied every value, all seven are copied into the registry,
                    // so the next start finds them there without the fallback.
                    WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data").Write("data", dirData);
                    WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\sie").Write("sie", dirSie);
                    WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\pdf").Write("pdf", dirPDF);
                    WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupintern").Write("backupintern", dirBackupIntern);
                    CoreUtilities.ModifyRegistry mrBackupExtern3 = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupextern");
                    mrBackupExtern3.Write("backupextern", dirBackupExtern);
                    mrBackupExtern3.Write("backupexternall", dirBackupAllExtern);
                    WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\licens").Write("licens", dirLicens);
                }
                // Re-reads the six folders from the registry so the creation step below uses what
                // was actually stored. The license folder is not re-read, because it is not
                // created here.
                dirData = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data").Read("data");
                dirSie = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\sie").Read("sie");
                dirPDF = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\pdf").Read("pdf");
                dirBackupIntern = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupintern").Read("backupintern");
                CoreUtilities.ModifyRegistry mrBackupExtern4 = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupextern");
                dirBackupExtern = mrBackupExtern4.Read("backupextern");
                dirBackupAllExtern = mrBackupExtern4.Read("backupexternall");
            }

            // Each missing folder is created in turn. Any exception, for example from a null or
            // invalid path, is swallowed. The folders after the failing one are then skipped
            // without a message.
            try
            {
                if (Directory.Exists(dirData) == false)
                    Directory.CreateDirectory(dirData);
                if (Directory.Exists(dirSie) == false)
                    Directory.CreateDirectory(dirSie);
                if (Directory.Exists(dirPDF) == false)
                    Directory.CreateDirectory(dirPDF);
                if (Directory.Exists(dirBackupIntern) == false)
                    Directory.CreateDirectory(dirBackupIntern);
                if (Directory.Exists(dirBackupExtern) == false)
                    Directory.CreateDirectory(dirBackupExtern);
                if (Directory.Exists(dirBackupAllExtern) == false)
                    Directory.CreateDirectory(dirBackupAllExtern);
            }
            catch { }
        }
    }
}
