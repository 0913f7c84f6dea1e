/*
 * Keeps the main window's ribbon in step with state held on the WinSkattMain singleton, and routes
 * ribbon clicks to that singleton. Static methods look up named controls and push state into them:
 * the worksheet appearance radio buttons and their saved setting, and which Fåab items are enabled
 * or visible for the selected company and its share purchase year. Click handlers for Fåab and
 * Värdepapper check a license flag, or a demo period through CheckIsDemoVardePapperOrFAABExpired,
 * before they open forms or dialogs. IsMinimizedChanged links the minimized state of four ribbons.
 * SimulateClickEvent raises synthetic clicks, and GetChildren collects the controls of one exact
 * type from a tree of panels.
 */
#pragma warning disable 1591

namespace WinSkatt {
    
    
    /// <summary>
    /// WinSkattMainWindow
    /// </summary>
    public partial class WinSkattMainWindow : ActiproSoftware.Windows.Controls.Ribbon.RibbonWindow {

        /// <summary>
        /// WorksheetAppearanceInitializing is true from the first step until the last, so any code
        /// that reads it during the radio button changes and the property assignment below sees it
        /// set.
        /// </summary>
        public static void WorksheetAppearance_UpdateFromCurrentStatus() {
            WorksheetAppearanceInitializing = true;
            System.Windows.Controls.RadioButton rbBredd, rbCenter, rbVanster, rbHoger;
            // FindName returns null for an unknown name, and the as-cast gives null for a control
            // of another type. All four radio buttons must therefore exist under these exact
            // names, or the assignments below throw NullReferenceException.
            rbBredd = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rpbWorksheetAppearanceRadioButton_Bredd") as System.Windows.Controls.RadioButton;
            rbCenter = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rpbWorksheetAppearanceRadioButton_Center") as System.Windows.Controls.RadioButton;
            rbVanster = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rpbWorksheetAppearanceRadioButton_Vänster") as System.Windows.Controls.RadioButton;
            rbHoger = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rpbWorksheetAppearanceRadioButton_Höger") as System.Windows.Controls.RadioButton;
            // All four are cleared first, so that at most one ends up checked. If the current
            // value matches none of the four cases, none stays checked.
            rbBredd.IsChecked = false;
            rbCenter.IsChecked = false;
            rbVanster.IsChecked = false;
            rbHoger.IsChecked = false;
            if(WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance == CoreMain.MainCore.WorksheetAppearanceEnum.BREDD){
                rbBredd.IsChecked = true;
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance == CoreMain.MainCore.WorksheetAppearanceEnum.CENTER) {
                rbCenter.IsChecked = true;
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance == CoreMain.MainCore.WorksheetAppearanceEnum.VÄNSTER) {
                rbVanster.IsChecked = true;
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance == CoreMain.MainCore.WorksheetAppearanceEnum.HÖGER) {
                rbHoger.IsChecked = true;
            }
            // The enum value is mapped to the text "0" to "3", and the same text is written to the
            // registry and cast back at the end. For example, VÄNSTER gives "2", which is
            // stored and then read back as enum value 2. The round trip keeps the setting
            // unchanged only while the enum's numeric values match these strings.
            string appearanceText = "";   
            if(WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance == CoreMain.MainCore.WorksheetAppearanceEnum.BREDD){
                appearanceText = "0";
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance == CoreMain.MainCore.WorksheetAppearanceEnum.CENTER) {
                appearanceText = "1";
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance == CoreMain.MainCore.WorksheetAppearanceEnum.VÄNSTER) {
                appearanceText = "2";
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance == CoreMain.MainCore.WorksheetAppearanceEnum.HÖGER) {
                appearanceText = "3";
            }
            CoreUtilities.ModifyRegistry modifyRegistry = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
            // A value that matched none of the four cases falls back to "1". That is the same text
            // CENTER maps to above. Writing it back keeps the registry and the instance in
            // agreement.
            if (appearanceText == ""){
                appearanceText = "1";
            }
            // The value is written on every call, even when nothing changed, so the registry
            // always holds the text that was just chosen.
            modifyRegistry.Write("WorksheetAppearance", appearanceText);
            // Convert.ToInt32 gets only "0" to "3" here, because of the fallback above, so the
            // parse cannot fail.
            WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance = (CoreMain.MainCore.WorksheetAppearanceEnum)System.Convert.ToInt32(appearanceText);
            // The flag is cleared only after the instance property is reassigned, so that
            // assignment also runs while the flag is true.
            WorksheetAppearanceInitializing = false;
        }
        
        
        /// <summary>
        /// aFtg null means no company is selected. The three popup buttons are then disabled, and
        /// every company-specific button collapses. With a company, three buttons also depend on
        /// the purchase year. Year 1989 sets both flags, so rbAnskaffningIndexFAAB, rbSubstansFAAB
        /// and rbBeskEgetKapFAAB are Visible. Year 1992 sets only becomeCompletelyInvisible, so
        /// only rbBeskEgetKapFAAB is Visible. Year 1993 or later, or an invalid date, leaves both
        /// flags false and all three Collapsed. When a flag is true, its buttons are made Visible.
        /// </summary>
        public static void InitFaabMenuChoices(WinSkattFaab.ForetagFAAB aFtg) {
            bool becomeInvisible = false;
            bool becomeCompletelyInvisible = false;
            // IsValidDate is checked before Substring(0, 4) and ToInt32 run, because both would
            // throw on a short or non-numeric string. The first four characters are read as the
            // year.
            if (aFtg != null && CoreCommonTypes.Date.IsValidDate(aFtg.KopDatumAktier)) {
                if (System.Convert.ToInt32(aFtg.KopDatumAktier.Substring(0, 4)) < 1991) {
                    becomeInvisible = true;
                    becomeCompletelyInvisible = true;
                }
                else if (System.Convert.ToInt32(aFtg.KopDatumAktier.Substring(0, 4)) < 1993) {
                    becomeInvisible = false;
                    becomeCompletelyInvisible = true;
                }
            }
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rpbUtdelningFAAB"))).IsEnabled = aFtg != null;
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rpbKapitalvinstFAAB"))).IsEnabled = aFtg != null;
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rpbFramtidaBerakningFAAB"))).IsEnabled = aFtg != null;
            (WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("framtidaBerTooltip") as System.Windows.Controls.TextBlock).Text = "Gäller inkomstår 2018";
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbBasuppgifterFAAB"))).IsEnabled = (WinSkattMainClass.WinSkattMain.Instance.ForetagListFAAB != null && WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null && WinSkattMainClass.WinSkattMain.Instance.ForetagListFAAB.Count > 0);
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbValjFAAB"))).IsEnabled = (WinSkattMainClass.WinSkattMain.Instance.ForetagListFAAB != null && WinSkattMainClass.WinSkattMain.Instance.ForetagListFAAB.Count > 0);
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbUtdelningFAAB"))).Visibility = (aFtg != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbAnskaffningFAAB"))).Visibility = (aFtg != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbAnskaffningIndexFAAB"))).Visibility = ((aFtg != null && becomeInvisible) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbUttagnaUtdFAAB"))).Visibility = (aFtg != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbLoneunderlagFAAB"))).Visibility = (aFtg != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbBeskEgetKapFAAB"))).Visibility = ((aFtg != null && becomeCompletelyInvisible) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbSubstansFAAB"))).Visibility = ((aFtg != null && becomeInvisible) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbIngaendeVardenFAAB"))).Visibility = (aFtg != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbKapitalFAAB"))).Visibility = (aFtg != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbUtdelningFramtidaFAAB"))).Visibility = (aFtg != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            (WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbUtdelningFramtidaFAAB") as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button).Label = "Utdelningsberäkning inkomstår 2018";
            ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)(WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbKapitalvinstFramtidaFAAB"))).Visibility = (aFtg != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);
            (WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rbKapitalvinstFramtidaFAAB") as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button).Label = "Kapitalvinstberäkning inkomstår 2018";
            (WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rgFaabBerakningar") as ActiproSoftware.Windows.Controls.Ribbon.Controls.Group).Label = (aFtg != null ? WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.Namn : "");
        }
        
        /// <summary>
        /// Forwards the ribbon event unchanged, with the same sender and arguments, to the
        /// singleton's method of the same name.
        /// </summary>
        private void ShowFormFaab(object sender, System.Windows.RoutedEventArgs e) {
                    WinSkattMainClass.WinSkattMain.Instance.ShowFormFaab(sender, e);
                }
        
        /// <summary>
        /// The checklist form is chosen from the main form that GetMainForm returns, not from the
        /// active form. For example, main form 135 or 182 both give 144. If 144 is already the
        /// active form, nothing reopens. Any main form not listed leaves checklistForm at -1, and
        /// the handler does nothing.
        /// </summary>
        private void ShowChecklist(object sender, System.Windows.RoutedEventArgs e) {
            // With no active form, formNo is 0. It can never equal a mapped checklist number, so
            // the checklist opens.
            long formNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null ? WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo : 0;
            long checklistForm = -1;
            long mainForm = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetMainForm(null);
            switch (mainForm) {
            case 102:
                checklistForm = 143;
                break;
            case 135:
                checklistForm = 144;
                break;
            case 182:
                checklistForm = 144;
                break;
            case 140:
                checklistForm = 147;
                break;
            case 190:
                checklistForm = 146;
                break;
            case 214:
                checklistForm = 146;
                break;
            case 217:
                checklistForm = 147;
                break;
            }
            if (checklistForm > 0 && checklistForm != formNo){
                WinSkattMainClass.WinSkattMain.Instance.ShowForm(checklistForm, 1);
            }
        }

        /// <summary>
        /// Passing null to NewRedigeraForetagFAAB starts a new company, whereas ClickedRedigeraFAAB
        /// passes the active company to edit it.
        /// </summary>
        private void ClickedNewForetagFAAB(object sender, System.Windows.RoutedEventArgs e) {
            WinSkattMainClass.WinSkattMain.Instance.NewRedigeraForetagFAAB(null);
        }
        
        /// <summary>
        /// Without the Fåab license, the first click finds no stored registry value and asks
        /// whether to start the demo. Yes runs the demo check and continues to the form, whatever
        /// the check returns. No returns without opening anything. Once the value exists, the
        /// check's result decides: when it reports expiry, a message is shown and the form stays
        /// closed. With the license, form 771 opens directly.
        /// </summary>
        private void ClickedBasuppgifterFAAB(object sender, System.Windows.RoutedEventArgs e) {
            if (!WinSkattMainClass.WinSkattMain.Instance.LicenseFaab) {
                CoreUtilities.ModifyRegistry ModifyRegistry = new CoreUtilities.ModifyRegistry();
                System.TimeSpan daysSinceFirstStart;
                if (WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\winsystem\\internet\\key_f").Read("") == null) {
                    if (CoreSharedResources.Dialogs.QuickMessage.Show("I din licens ingår inte Fåab. Vill du starta denna del som en demo i 30 dagar?", "", CoreSharedResources.Dialogs.QuickMessage.Type.YesNo, CoreSharedResources.Dialogs.QuickMessage.Image.Information, false, "") == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes) {
                        // The first argument is true in the Fåab handlers and false in the
                        // Värdepapper handler below. The daysSinceFirstStart result is not used
                        // after any call.
                        WinSkattMainClass.WinSkattMain.Instance.CheckIsDemoVardePapperOrFAABExpired(true, out daysSinceFirstStart);
                    }
                    else {
                        return;
                    }
                }
                else if (WinSkattMainClass.WinSkattMain.Instance.CheckIsDemoVardePapperOrFAABExpired(true, out daysSinceFirstStart)) {
                    CoreSharedResources.Dialogs.QuickMessage.Show("Demotiden har gått ut. För att kunna arbeta vidare kan du göra en beställning. Du kan kontakta oss på telefon 000-00 00 00 eller maila på order@vendor.example");
                    return;
                }
            }
            WinSkattMainClass.WinSkattMain.Instance.ShowForm(771, 1);
        }

        /// <summary>
        /// Runs the same license and demo steps as ClickedBasuppgifterFAAB. It then opens the
        /// editor only when an active company exists, so a click with no company and a passing
        /// check does nothing.
        /// </summary>
        private void ClickedRedigeraFAAB(object sender, ActiproSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs e)
        {
            if (!WinSkattMainClass.WinSkattMain.Instance.LicenseFaab) {
                CoreUtilities.ModifyRegistry ModifyRegistry = new CoreUtilities.ModifyRegistry();
                System.TimeSpan daysSinceFirstStart;
                if (WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\winsystem\\internet\\key_f").Read("") == null) {
                    if (CoreSharedResources.Dialogs.QuickMessage.Show("I din licens ingår inte Fåab. Vill du starta denna del som en demo i 30 dagar?", "", CoreSharedResources.Dialogs.QuickMessage.Type.YesNo, CoreSharedResources.Dialogs.QuickMessage.Image.Information, false, "") == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes) {
                        WinSkattMainClass.WinSkattMain.Instance.CheckIsDemoVardePapperOrFAABExpired(true, out daysSinceFirstStart);
                    }
                    else {
                        return;
                    }
                }
                else if (WinSkattMainClass.WinSkattMain.Instance.CheckIsDemoVardePapperOrFAABExpired(true, out daysSinceFirstStart)) {
                    CoreSharedResources.Dialogs.QuickMessage.Show("Demotiden har gått ut. För att kunna arbeta vidare kan du göra en beställning. Du kan kontakta oss på telefon 000-00 00 00 eller maila på order@vendor.example");
                    return;
                }
            }
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null) {
                WinSkattMainClass.WinSkattMain.Instance.NewRedigeraForetagFAAB(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB);
            }
        }

        /// <summary>
        /// If CheckVPDemoExpired reports expiry, e.Handled stops the click from routing further,
        /// and no dialog opens. The sender must be a ribbon Button, or reading Name throws. A name
        /// containing "Aktier" gives the share title, and any other name gives the bond title. The
        /// transaction type is always "Köp".
        /// </summary>
        private void ClickedValjBefintligt(object sender, System.Windows.RoutedEventArgs e)
        {
            if (CheckVPDemoExpired()){
                e.Handled = true;
                return;
            }
            if ((sender as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button).Name.Contains("Aktier")){
                // AktierKopSaljDlg is configured through static members that are set before Open,
                // so every value must be assigned before the call.
                WinSkattDialogs.AktierKopSaljDlg.WindowTitle = "Registrera transaktion";
            }
            else {
                WinSkattDialogs.AktierKopSaljDlg.WindowTitle = "Registrera transaktion obligation";
            }
            WinSkattDialogs.AktierKopSaljDlg.DisableButtons = false;
            WinSkattDialogs.AktierKopSaljDlg.TransaktionsTyp = "Köp";
            WinSkattDialogs.AktierKopSaljDlg.Depa = "Värdepappersdepå";
            WinSkattDialogs.AktierKopSaljDlg.Open();
        }

        /// <summary>
        /// The sender's name decides the type. A name containing "Kop" gives "Köp", any other gives
        /// "Sälj", and it is set before the list opens. The Cancel check right after Open(false)
        /// relies on Open returning only once the user has closed the list.
        /// </summary>
        private void ClickedValjFranBorslista(object sender, System.Windows.RoutedEventArgs e)
        {
        WinSkattDialogs.AktierKopSaljDlg.TransaktionsTyp = (sender as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button).Name.Contains("Kop") ? "Köp" : "Sälj";
        WinSkattDialogs.Aktielista.Open(false);
        // The transaction dialog opens only when a security was picked, as a share transaction
        // in the default depå, as ClickedValjBefintligt opens it.
        if (!WinSkattDialogs.Aktielista.Cancel){
        WinSkattDialogs.AktierKopSaljDlg.WindowTitle = "Registrera transaktion";
        WinSkattDialogs.AktierKopSaljDlg.DisableButtons = false;
        WinSkattDialogs.AktierKopSaljDlg.Depa = "Värdepappersdepå";
        // Only the name, type and ISIN of the chosen security are passed to the transaction
        // dialog; other list fields are not copied.
        WinSkattDialogs.AktierKopSaljDlg.Namn = WinSkattDialogs.Aktielista.Beteckning;
        WinSkattDialogs.AktierKopSaljDlg.Typ = WinSkattDialogs.Aktielista.Typ;
        WinSkattDialogs.AktierKopSaljDlg.Isin = WinSkattDialogs.Aktielista.ISIN;
        WinSkattDialogs.AktierKopSaljDlg.Open();
        }
        
        }

        private void ClickedAngeNytt(object sender, System.Windows.RoutedEventArgs e)
        {

        }

        /// <summary>
        /// One handler serves all four ribbons. When minimized, the TabContentInner border takes
        /// the theme's ribbon background brush; when expanded, the brush is cleared to null.
        /// Minimizing ribbonAktivitetspanel copies its state to the other three, and each of the
        /// others copies its state back only to ribbonAktivitetspanel. If those assignments raise
        /// this handler again, the cascade ends, because assigning a dependency property its
        /// current value raises no change.
        /// </summary>
        private void IsMinimizedChanged(object sender, ActiproSoftware.Windows.BooleanPropertyChangedRoutedEventArgs e)
         {
            
            System.Windows.Media.Brush brushBackground = this.FindResource(ActiproSoftware.Windows.Controls.Ribbon.Themes.RibbonCommonDictionary.RibbonBackgroundBrushKey) as System.Windows.Media.Brush;

            // The sender is expected to be a Ribbon. Any other sender makes ribbon null, and
            // reading IsMinimized below then throws.
            ActiproSoftware.Windows.Controls.Ribbon.Ribbon ribbon = sender as ActiproSoftware.Windows.Controls.Ribbon.Ribbon;
            System.Windows.Controls.Border border = this.FindName("TabContentInner") as System.Windows.Controls.Border;
            if (ribbon.IsMinimized)
            {
                border.Background = brushBackground;
            }
            else 
            {
                border.Background = null;
            }

            if (ribbon == ribbonAktivitetspanel)
            {
                ribbonPanel.IsMinimized = ribbonAktivitetspanel.IsMinimized;
                ribbonSupportforumpanel.IsMinimized = ribbonAktivitetspanel.IsMinimized;
                ribbonMoln.IsMinimized = ribbonAktivitetspanel.IsMinimized;
            }
            else if (ribbon == ribbonPanel)
            {
                ribbonAktivitetspanel.IsMinimized = ribbonPanel.IsMinimized;
            }
            else if (ribbon == ribbonSupportforumpanel)
            {
                ribbonAktivitetspanel.IsMinimized = ribbonSupportforumpanel.IsMinimized;

                if (ribbonSupportforumpanel.IsMinimized)
                {
                    // The support forum tab is shown only while its panel is minimized. Hidden,
                    // unlike Collapsed, keeps the tab's layout space when the panel is expanded.
                    this.rtSupportforum.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.rtSupportforum.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else if (ribbon == ribbonMoln)
            {
                ribbonAktivitetspanel.IsMinimized = ribbonMoln.IsMinimized;
                
                if (ribbonMoln.IsMinimized)
                {
                    // Same pattern as the support forum tab: visible while minimized, hidden but
                    // still taking space when expanded.
                    this.rtMoln.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.rtMoln.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Runs during the tunnelling mouse-down on the Värdepapper tab, before the tab reacts.
        /// Without the license, the first click asks about the demo. Yes starts the check and
        /// raises the tab's click, just as SimulateClickEvent does for a ribbon Button. No, or an
        /// expired demo, sets e.Handled. Preview and bubbling mouse events share one argument
        /// object, so the MouseLeftButtonDown that follows also arrives already handled. The sender
        /// must be a ribbon Tab for the raised click.
        /// </summary>
        private void rtVardepapper_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!WinSkattMainClass.WinSkattMain.Instance.LicenseVardepapper){
                CoreUtilities.ModifyRegistry ModifyRegistry = new CoreUtilities.ModifyRegistry();
                System.TimeSpan daysSinceFirstStart;
                // Uses its own registry value, separate from the Fåab one, so the two demos are
                // offered and tracked independently.
                if (WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\winsystem\\internet\\key_v").Read("") == null){
                    if (CoreSharedResources.Dialogs.QuickMessage.Show("I din licens ingår inte Värdepapper. Vill du starta denna del som en demo i 30 dagar?", "", CoreSharedResources.Dialogs.QuickMessage.Type.YesNo, CoreSharedResources.Dialogs.QuickMessage.Image.Information, false, "") == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes){
                        WinSkattMainClass.WinSkattMain.Instance.CheckIsDemoVardePapperOrFAABExpired(false, out daysSinceFirstStart);
                        (sender as ActiproSoftware.Windows.Controls.Ribbon.Controls.Tab).RaiseClickEvent(new ActiproSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs(ActiproSoftware.Windows.Controls.Ribbon.Controls.ExecuteReason.Closed));
                    }
                    else{
                        e.Handled = true;
                        return;
                    }
                }
                else if (WinSkattMainClass.WinSkattMain.Instance.CheckIsDemoVardePapperOrFAABExpired(false, out daysSinceFirstStart)){
                    CoreSharedResources.Dialogs.QuickMessage.Show("Demotiden har gått ut. För att kunna arbeta vidare kan du göra en beställning. Du kan kontakta oss på telefon 000-00 00 00 eller maila på order@vendor.example");
                    e.Handled = true;
                    return;
                }
            }
        }
        /// <summary>
        /// For a PopupButton or Group it raises four left-button events, each with new arguments on
        /// the primary mouse device and timestamp 0: preview down, preview up, down, up. For a
        /// ribbon Button it raises the click with ExecuteReason.Closed instead. Any other type, and
        /// null, do nothing.
        /// </summary>
        void SimulateClickEvent(System.Windows.UIElement element) {
            if (element == null) {
                return;
            }

            // GetType() == typeof(...) matches only the exact runtime type, so a subclass of
            // PopupButton, Group or Button is ignored.
            if (element.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton)){
                System.Windows.UIElement simulatedUIElement = element as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton;
                System.Windows.Input.MouseButtonEventArgs PreviewMouseLeftButtonDown = new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0, System.Windows.Input.MouseButton.Left);
                PreviewMouseLeftButtonDown.RoutedEvent = System.Windows.UIElement.PreviewMouseLeftButtonDownEvent;
                simulatedUIElement.RaiseEvent(PreviewMouseLeftButtonDown);
                System.Windows.Input.MouseButtonEventArgs PreviewMouseLeftButtonUp = new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0, System.Windows.Input.MouseButton.Left);
                PreviewMouseLeftButtonUp.RoutedEvent = System.Windows.UIElement.PreviewMouseLeftButtonUpEvent;
                simulatedUIElement.RaiseEvent(PreviewMouseLeftButtonUp);
                System.Windows.Input.MouseButtonEventArgs MouseLeftButtonDown = new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0, System.Windows.Input.MouseButton.Left);
                MouseLeftButtonDown.RoutedEvent = System.Windows.UIElement.MouseLeftButtonDownEvent;
                simulatedUIElement.RaiseEvent(MouseLeftButtonDown);
                System.Windows.Input.MouseButtonEventArgs MouseLeftButtonUp = new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0, System.Windows.Input.MouseButton.Left);
                MouseLeftButtonUp.RoutedEvent = System.Windows.UIElement.MouseLeftButtonUpEvent;
                simulatedUIElement.RaiseEvent(MouseLeftButtonUp);
                return;
            }
            else if (element.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Group)){
                System.Windows.UIElement simulatedUIElement = element as ActiproSoftware.Windows.Controls.Ribbon.Controls.Group;
                System.Windows.Input.MouseButtonEventArgs PreviewMouseLeftButtonDown = new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0, System.Windows.Input.MouseButton.Left);
                PreviewMouseLeftButtonDown.RoutedEvent = System.Windows.UIElement.PreviewMouseLeftButtonDownEvent;
                simulatedUIElement.RaiseEvent(PreviewMouseLeftButtonDown);
                System.Windows.Input.MouseButtonEventArgs PreviewMouseLeftButtonUp = new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0, System.Windows.Input.MouseButton.Left);
                PreviewMouseLeftButtonUp.RoutedEvent = System.Windows.UIElement.PreviewMouseLeftButtonUpEvent;
                simulatedUIElement.RaiseEvent(PreviewMouseLeftButtonUp);
                System.Windows.Input.MouseButtonEventArgs MouseLeftButtonDown = new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0, System.Windows.Input.MouseButton.Left);
                MouseLeftButtonDown.RoutedEvent = System.Windows.UIElement.MouseLeftButtonDownEvent;
                simulatedUIElement.RaiseEvent(MouseLeftButtonDown);
                System.Windows.Input.MouseButtonEventArgs MouseLeftButtonUp = new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0, System.Windows.Input.MouseButton.Left);
                MouseLeftButtonUp.RoutedEvent = System.Windows.UIElement.MouseLeftButtonUpEvent;
                simulatedUIElement.RaiseEvent(MouseLeftButtonUp);
                return;
            }
            else if (element.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)){
                (element as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button).RaiseClickEvent(new ActiproSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs(ActiproSoftware.Windows.Controls.Ribbon.Controls.ExecuteReason.Closed));
            }
        }

        /// <summary>
        /// Walks the tree depth-first and appends to objList, in visit order, every object whose
        /// runtime type is exactly type. The list belongs to the caller and is never cleared, so a
        /// second call adds duplicates. Only the containers listed below are entered, and any other
        /// object ends its branch. Example: a Grid holding a Border around Button A and a
        /// StackPanel with Buttons B and C gives [A, B, C] for type Button.
        /// </summary>
        void GetChildren(object obj, System.Collections.Generic.List<object> objList, System.Type type){
            if (obj == null){
                return;
            }

            // The match is tested first, so an object of the sought type is added and its own
            // contents are not searched. Matches nested inside it are never reached.
            if (obj.GetType() == type){
                objList.Add(obj);
                return;
            }

            // An Expander is entered only when its content is exactly a Grid. With other content
            // it matches none of the later checks and ends the branch.
            if (obj.GetType() == typeof(System.Windows.Controls.Expander)){
                System.Windows.Controls.Expander underObj = obj as  System.Windows.Controls.Expander;
                if (underObj.Content.GetType() == typeof(System.Windows.Controls.Grid)) {
                    GetChildren(underObj.Content, objList, type);
                    return;
                }
            }
            if (obj.GetType() == typeof(System.Windows.Controls.TabControl)) {
                System.Windows.Controls.TabControl underObj = obj as System.Windows.Controls.TabControl;
                // Items may hold data objects rather than controls when the TabControl is bound.
                // Such objects match no check and add nothing.
                for (int i = 0; i < underObj.Items.Count; i++) {
                    GetChildren(underObj.Items[i], objList, type);
                }
                return;
            }
            if (obj.GetType() == typeof(System.Windows.Controls.TabItem)) {
                System.Windows.Controls.TabItem underObj = obj as System.Windows.Controls.TabItem;
                // A TabItem with null content falls through the remaining checks and ends the
                // branch.
                if (underObj.Content != null){
                    GetChildren(underObj.Content, objList, type);
                    return;    
                }
                
            }
            if (obj.GetType() == typeof(System.Windows.Controls.Canvas)) {
                System.Windows.Controls.Canvas underObj = obj as System.Windows.Controls.Canvas;
                for (int i = 0; i < underObj.Children.Count; i++) {
                    GetChildren(underObj.Children[i], objList, type);
                }
                return;
            }
            if (obj.GetType() == typeof(System.Windows.Controls.Grid)) {
                System.Windows.Controls.Grid underObj = obj as System.Windows.Controls.Grid;
                for (int i = 0; i < underObj.Children.Count; i++) {
                    GetChildren(underObj.Children[i], objList, type);
                }
                return;
            }
            if (obj.GetType() == typeof(System.Windows.Controls.StackPanel)) {
                System.Windows.Controls.StackPanel underObj = obj as System.Windows.Controls.StackPanel;
                for (int i = 0; i < underObj.Children.Count; i++) {
                    GetChildren(underObj.Children[i], objList, type);
                }
                return;
            }
            if (obj.GetType() == typeof(System.Windows.Controls.ScrollViewer)) {
                System.Windows.Controls.ScrollViewer underObj = obj as System.Windows.Controls.ScrollViewer;
                // A ScrollViewer's Content or a Border's Child may be null; the null check at the
                // top of the next call then ends the branch.
                GetChildren(underObj.Content, objList, type);
                return;
            }
            if (obj.GetType() == typeof(ActiproSoftware.Windows.Controls.DropShadowChrome)) {
                ActiproSoftware.Windows.Controls.DropShadowChrome underObj = obj as ActiproSoftware.Windows.Controls.DropShadowChrome;
                GetChildren(underObj.Child, objList, type);
                return;
            }
            if (obj.GetType() == typeof(System.Windows.Controls.Border)) {
                System.Windows.Controls.Border underObj = obj as System.Windows.Controls.Border;
                GetChildren(underObj.Child, objList, type);
                return;
            }
            // Both ribbon group types are walked through Items, while the panel types are walked
            // through Children. A ribbon control held outside these containers is not found.
            if (obj.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives.GroupPresenter)) {
                ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives.GroupPresenter underObj = obj as ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives.GroupPresenter;
                for (int i = 0; i < underObj.Items.Count; i++) {
                    GetChildren(underObj.Items[i], objList, type);
                }
                return;
            }
            if (obj.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Group)) {
                ActiproSoftware.Windows.Controls.Ribbon.Controls.Group underObj = obj as ActiproSoftware.Windows.Controls.Ribbon.Controls.Group;
                for (int i = 0; i < underObj.Items.Count; i++) {
                    GetChildren(underObj.Items[i], objList, type);
                }
                return;
            }
            if (obj.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.StackPanel))
            {
                ActiproSoftware.Windows.Controls.Ribbon.Controls.StackPanel underObj = obj as ActiproSoftware.Windows.Controls.Ribbon.Controls.StackPanel;
                for (int i = 0; i < underObj.Children.Count; i++)
                {
                    GetChildren(underObj.Children[i], objList, type);
                }
                return;
            }
            if (obj.GetType() == typeof(System.Windows.Controls.WrapPanel))
            {
                System.Windows.Controls.WrapPanel underObj = obj as System.Windows.Controls.WrapPanel;
                for (int i = 0; i < underObj.Children.Count; i++)
                {
                    GetChildren(underObj.Children[i], objList, type);
                }
                return;
            }
        }
    }
}

#pragma warning restore 1591
