/*
 * Lists the SIE export files (".se") found in a folder, lets the user pick one, checks the file's
 * organisation number against the current person number and fills in form-type choices from it.
 * The folder path comes from the registry or a folder dialog. OppnaSIE parses the header lines of
 * each file into a six-string array and turns each array into a GuideSieImport row, shown through
 * a collection view that the column headers sort and the search box filters. List selection sets
 * the ImportSIE page's NextPage. PageBlankett_GotFocus then classifies the chosen row, and for
 * three of the declaration types it finishes the wizard at once. The outcome is left in public
 * fields such as finished, the is* flags, filNamn and selectedFileIsBas96.
 */
using ActiproSoftware.Windows.Controls.Wizard;
using CoreSharedResources.Dialogs;
using CoreUtilities;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WinSkattMainClass;

namespace WinSkatt.Guides.SIE
{
    /// <summary>
    /// Interaction logic for GuideSIE.xaml
    /// </summary>
    public partial class GuideSIE
    {
        // Enskilda variabler
        public bool continueImport = true;
        /// <summary>
        /// Set true by both import buttons, by FinishPage_Finish, by CloseWizard on finishPage2 and
        /// by the automatic finish for P2–P4; On_Cancel sets it back to false.
        /// </summary>
        public bool finished = false; // Sätts till true om man inte avbryter installationsguiden och importerar en giltig SIE-fil
        public bool importSIE_SIEMapp = false; // Sätts till true om man ska importera SIE-fil från SIE-mappen
        public bool importSIE_AnnanMapp = false; // Sätts till true om man inte vill importera SIE-fil från SIE-mappen
        public bool sieFileIsImported = false;

        /// <summary>
        /// Of these flags, PageBlankett_GotFocus sets the first five to true according to the
        /// chosen file's declaration type; isNE starts true and the rest start false.
        /// </summary>
        public bool isFysiker = false;
        public bool isAB = false;
        public bool isHB = false;
        public bool isStiftelseIdeell = false;
        public bool isUnknown = false;
        public bool isR2 = false;
        public bool isR3 = false;
        public bool isR4 = false;
        public bool isNE = true;
        public bool isNEA = false;
        public bool isBN6 = false;
        public bool isBNE = false;
        public bool isArsbokslut = false;
        public bool isBas96 = false;

        /// <summary>
        /// Set in FinishPage_Finish when the chosen row's KontoplanTyp is "BAS96", a tag that
        /// OppnaSIE derives from #KONTO lines.
        /// </summary>
        public bool selectedFileIsBas96 = false;

        /// <summary>
        /// Receives the full path of the chosen SIE file in PageBlankett_GotFocus.
        /// </summary>
        public string filNamn = "";

        /// <summary>
        /// The list view is bound to this same instance; OppnaSIE clears it and refills it on every
        /// scan.
        /// </summary>
        ObservableCollection<GuideSieImport> SieImportCollection = new ObservableCollection<GuideSieImport>();
        // generella variabler
        private string folderSIE = "";
        /// <summary>
        /// Only used to build the text of the "no files" warning in OppnaSIE.
        /// </summary>
        private string level = "1";
        public string currentPage = "";
        /// <summary>
        /// Turns true after a scan that yields at least one row, so ImportSIE_Loaded does not
        /// rescan the folder on later loads of the page.
        /// </summary>
        private bool isImportSieLoaded = false;
        /// <summary>
        /// Starts false, so ImportSIE_Loaded does nothing until a selection change, ChoseSieFile,
        /// the back handler or a default-folder change sets it.
        /// </summary>
        private bool okToLoadPageImportSie = false;
        private string _filterString = "";
        /// <summary>
        /// Default view over the bound collection, fetched once rows exist; it stays null before
        /// that, so tBoxSokChanged skips filtering until a folder has loaded.
        /// </summary>
        public ICollectionView _fileListViewCollection = null;
        /// <summary>
        /// Refreshed from the list's SelectedItem by several handlers; PageBlankett_GotFocus,
        /// CloseWizard and FinishPage_Finish read it to act on the chosen file.
        /// </summary>
        public GuideSieImport GuideSieImportSelectedRow = null;

        /// <summary>
        /// Copied from the current person number before each scan; OppnaSIE puts it into the search
        /// box, and CloseWizard runs its year check only when it is empty.
        /// </summary>
        public string defaultOrgNo = "";

        // variabler för Columnsort
        private ListSortDirection lastDirection = ListSortDirection.Ascending;
        /// <summary>
        /// lastHeaderClicked and lastDirection remember the previous sort, so a second click on the
        /// same header reverses the direction and the old header's arrow can be removed.
        /// </summary>
        private GridViewColumnHeader lastHeaderClicked = null;
        /// <summary>
        /// Overwritten on every header click; OppnaSIE also copies it into lastHeaderClicked after
        /// resetting the arrows.
        /// </summary>
        private GridViewColumnHeader headerClicked = new GridViewColumnHeader();

        public bool returnToPageBas = false;

        /// <summary>
        /// Only headers whose text is in this list react to clicks; each text must also match a
        /// GuideSieImport property name, because Sort uses it as the sort property.
        /// </summary>
        private ArrayList headerArray = new ArrayList(new string[] { "Filnamn", "Orgnr", "Namn", "Fildatum", "Räkenår", "SIEnivå" });

        // Funktioner för datagrid mot personuppgiftsblankett
        public long GetFormNo
        {
            // Maps the checked form radio button to a number, testing in a fixed order so that R2,
            // R3 and R4 take precedence over NE and NEA.
            get
            {
                if (rB_R2.IsChecked == true)
                {
                    return 136;
                }
                else if (rB_R3.IsChecked == true)
                {
                    return 191;
                }
                else if (rB_R4.IsChecked == true)
                {
                    return 141;
                }
                // Reached only when none of R2–R4 is checked, because each of those branches has
                // already returned.
                if (rB_NE.IsChecked == true)
                {
                    return 187;
                }
                else if (rB_NEA.IsChecked == true)
                {
                    return 188;
                }
                else
                {
                    // Returned when none of the five buttons is checked, for example when rB_Inget
                    // is selected.
                    return 0;
                }
            }
        }

        public GuideSIE()
        {
            InitializeComponent();
            // GetSieDefaultMall already assigns FolderSIE itself, so this assignment stores the
            // same value again.
            FolderSIE = GetSieDefaultMall();
        }

        // Starta eller fortsätt installationsguide
        public void initGuide()
        {
            WizardPage destination = null;
            // Points the current page's Next button at the ImportSIE page, so the next step of the
            // wizard is the file list.
            destination = (WizardPage)wizard.FindName("ImportSIE");
            wizard.SelectedPage.NextPage = destination;
        }

        public void initGuide(string startPage)
        {
            // Jumps straight to the named page; on ImportSIE, Next is enabled and Back disabled,
            // so the user cannot step back past the start point.
            WizardCommands.GoToPage.Execute(startPage, this.wizard);
            ImportSIE.NextButtonEnabled = true;
            ImportSIE.BackButtonEnabled = false;
        }

        // -------------------------------------------------------------
        // 1. Kör då wizarden öppnas
        // -------------------------------------------------------------
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);

            ModifyRegistry myRegistry = new ModifyRegistry();
            myRegistry.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
            myRegistry.SubKey = @"Software\BL\winsystem\besk2017\isAdmin\enableSIEMappWS";

            // Reads the default (unnamed) value of this key; only the exact string "0" disables
            // the button that changes the default SIE folder, and any other value leaves it
            // enabled.
            if (myRegistry.Read("") == "0")
            {
                btnSieAndraStandardPlats.IsEnabled = false;
            }
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Owns the wizard by the most recently owned window of the main window, or by the main
            // window itself when it owns none, so the wizard sits above the newest dialog.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralGuideFunctions.TextBox_KeyDown(sender, e);
        }

        // Returnera sparad mapp för SIE-filer eller default
        private string GetSieDefaultMall()
        {
            ModifyRegistry myRegistry = new ModifyRegistry();
            myRegistry.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
            myRegistry.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\sie";

            // Besides returning the stored folder, this updates FolderSIE as a side effect; the
            // value may be empty, which OppnaSIE and SIEFileExist treat as having no folder.
            FolderSIE = myRegistry.Read("sie");

            return FolderSIE;
        }

        // --------------------------------------------------------------
        // Knapp i startguide - Öppnar Standard - SIE-mapp / och andra
        // --------------------------------------------------------------
        public void SieImportStandard(object sender, RoutedEventArgs e)
        {
            // Marks the import as coming from the standard folder and rereads that folder from the
            // registry before scanning.
            finished = true;
            importSIE_AnnanMapp = false;
            importSIE_SIEMapp = true;
            FolderSIE = GetSieDefaultMall();
            // Setting defaultOrgNo before OppnaSIE makes the scan prefill the search box with the
            // person number, so the list first shows only that number's files.
            defaultOrgNo = WinSkattMain.Instance.BasInfo.PersonNo;
            OppnaSIE(sender, e);

            e.Handled = true;
        }

        // Knapp i import-sida - Öppnar annan mapp och importerar SIE-fil
        private void SieImportAnnan(object sender, RoutedEventArgs e)
        {
            // The loop reopens the folder dialog until the user picks a folder that contains ".se"
            // files or cancels.
            bool fortsatt = false;
            System.Windows.Forms.FolderBrowserDialog mapp = new System.Windows.Forms.FolderBrowserDialog();
            mapp.SelectedPath = folderSIE;
            while (!fortsatt)
            {
                if (mapp.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Writes the backing field directly; SIEFileExist reads the same value through
                    // FolderSIE.
                    folderSIE = mapp.SelectedPath;
                    if (SIEFileExist())
                    {
                        finished = true;
                        importSIE_SIEMapp = false;
                        importSIE_AnnanMapp = true;
                        e.Handled = true;
                        defaultOrgNo = WinSkattMain.Instance.BasInfo.PersonNo;
                        OppnaSIE(sender, e);
                        // After the scan, moves the wizard to the list page so the freshly loaded
                        // files are shown.
                        WizardCommands.GoToPage.Execute("ImportSIE", this.wizard);
                        fortsatt = true;
                    }
                    else
                    {
                        QuickMessage.Show("Vald mapp innehåller inga SIE-filer. Välj en annan mapp!", "SIE-filer saknas i mappen!", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                        // The new dialog starts at the rejected folder, and only after that is the
                        // field reset to the registry default; the order keeps the user's last
                        // choice as the dialog's starting point.
                        mapp = new System.Windows.Forms.FolderBrowserDialog();
                        mapp.SelectedPath = folderSIE;
                        FolderSIE = GetSieDefaultMall();
                    }
                }
                else
                {
                    // Cancelling the dialog ends the loop and leaves the folder and the import
                    // flags unchanged.
                    fortsatt = true;
                }
            }
        }

        // -----------------------------------------------------
        // Kontrollera att filen importeras från giltig SIE-mapp
        // -----------------------------------------------------
        private bool SIEFileExist()
        {
            // True as soon as one file in the folder's top level ends in ".se", in any letter
            // case; a null or empty folder gives false without touching the disk.
            if (FolderSIE != null && FolderSIE.Length != 0)
            {
                DirectoryInfo sieMappFiles = new DirectoryInfo(FolderSIE);

                foreach (FileInfo sieFile in sieMappFiles.GetFiles())
                {
                    if (sieFile.Name.EndsWith(".se", StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        // ------------------------------------------------------------
        // Sorterar import-listan med SIE-filer då man klickar på någon
        // av rubrikerna i listview
        // ------------------------------------------------------------
        void GridViewColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            // Clicks whose source is not a column header are ignored.
            headerClicked = e.OriginalSource as GridViewColumnHeader;

            if (headerClicked != null)
            {
                // The header text serves both as the key checked against headerArray and as the
                // property name handed to Sort.
                string header = headerClicked.Column.Header.ToString();

                if (headerClicked != null && headerArray.IndexOf(header, 0) > -1)
                {
                    ListSortDirection direction;
                    // A header clicked for the first time sorts descending; clicking the same
                    // header again flips the direction, for example Orgnr gives descending, then
                    // ascending, then descending again.
                    if (headerClicked != lastHeaderClicked)
                    {
                        direction = ListSortDirection.Descending;
                    }
                    else
                    {
                        if (lastDirection == ListSortDirection.Ascending)
                        {
                            direction = ListSortDirection.Descending;
                        }
                        else
                        {
                            direction = ListSortDirection.Ascending;
                        }
                    }

                    Sort(header, direction);

                    if (direction == ListSortDirection.Ascending)
                    {
                        // The arrow template follows the direction just applied: up for ascending,
                        // down for descending.
                        headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
                    }
                    else
                    {
                        headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
                    }

                    // Remove arrow from previously sorted header
                    if (lastHeaderClicked != null && lastHeaderClicked != headerClicked)
                    {
                        // Clears the arrow from the header sorted before, so that only one header
                        // ever shows an arrow.
                        lastHeaderClicked.Column.HeaderTemplate = null;
                    }

                    // Sätter pilen till filnamn om det inte är filnamn man sorterar på
                    if (Filnamn.HeaderTemplate != null && headerClicked.Column.Header.ToString() != "Filnamn")
                    {
                        // OppnaSIE puts the up arrow on Filnamn without always recording it as
                        // lastHeaderClicked, so this arrow is cleared on its own when another
                        // column is sorted.
                        Filnamn.HeaderTemplate = null;
                    }

                    // Stored only after a successful sort, so the next click can compare against
                    // this header and this direction.
                    lastHeaderClicked = headerClicked;
                    lastDirection = direction;
                }
            }
        }

        private void Sort(string columnToSort, ListSortDirection direction)
        {
            // The sort is applied to the default view of the ItemsSource, which is the same view
            // the search filter uses, so sorting and filtering combine.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(SIEImportListView.ItemsSource);

            if (dataView != null)
            {
                // Clearing first keeps a single sort key; without it, earlier keys would stay as
                // primary sort criteria.
                dataView.SortDescriptions.Clear();
                SortDescription sd = new SortDescription(columnToSort, direction);
                dataView.SortDescriptions.Add(sd);
                dataView.Refresh();
            }

            // Selects the first row in the new order even when no view exists, which in turn
            // raises SelectionChanged and recomputes NextPage.
            SIEImportListView.SelectedIndex = 0;
        }

        /// <summary>
        /// Skapar vy listan med SIE-filer
        /// Aktiveras då sidan innehåller visst innehåll (loaded)
        /// </summary>
        private void ImportSIE_Loaded(object sender, RoutedEventArgs e)
        {
            // Scans only if no scan has yet produced rows and some earlier action has allowed
            // loading.
            if (!this.isImportSieLoaded && OkToLoadPageImportSie)
            {
                OppnaSIE(sender, e);
            }
        }

        private void ImportSIE_LostFocus(object sender, RoutedEventArgs e)
        {
            // Keeps the chosen row when focus leaves the page, so later pages can read it.
            GuideSieImportSelectedRow = (GuideSieImport)SIEImportListView.SelectedItem;
        }

        // ------------------------------------------------
        // Läser av förvald mapp efter SIE-filer vid start
        // ------------------------------------------------
        private void OppnaSIE(object sender, RoutedEventArgs e)
        {
            ImportSIE.Caption = "Import av SIE-fil";

            // Each entry is a string[6]: 0 path, 1 org number, 2 company name, 3 fiscal year, 4
            // SIE level, 5 account-plan tag.
            ArrayList SieFileInfoCollection = new ArrayList();
            StreamReader st;
            string filePath = "";
            bool sieMittenAvFil = false;
            string line = "";
            string[] sieFile;
            bool hasFname = false;

            // Clearing first means that a scan of a folder with no usable files leaves the bound
            // list empty.
            SieImportCollection.Clear();

            // With an empty folder the method does nothing more: no scan and no warning.
            if (folderSIE != null && folderSIE.Length != 0)
            {
                // Sätter muspekaren som ett timglas
                Mouse.SetCursor(Cursors.Wait);

                try
                {
                    DirectoryInfo sieMappFiles = new DirectoryInfo(folderSIE);
                    foreach (FileInfo sieFilePath in sieMappFiles.GetFiles())
                    {
                        // A fresh array for every file, with the SIE level defaulting to "1" when
                        // no #SIETYP line sets it.
                        sieFile = new string[] { "", "", "", "", "1", "" };
                        // Lower-cases the name so that ".SE" also matches, in line with
                        // SIEFileExist.
                        if (sieFilePath.Name.ToLower().EndsWith(".se"))
                        {
                            filePath = sieFilePath.DirectoryName + "\\" + sieFilePath.Name;

                            // Läser av sienivån ur SIE-filen
                            st = new StreamReader(filePath, System.Text.Encoding.GetEncoding(437));
                            // sieMittenAvFil stays false inside the loop, so every line of the
                            // file is read until ReadLine returns null.
                            sieMittenAvFil = false;

                            line = st.ReadLine();
                            while (line != null && !sieMittenAvFil)
                            {
                                // Läser av sientivån ur SIE-filen
                                if (line.Contains(@"#SIETYP"))
                                {

                                    //  1 och 4
                                    if (line.Contains("1")  || line.Contains("2") || line.Contains("3") || line.Contains("4"))
                                    {

                                        // The first digit found in the order 1, 2, 3 wins, checked
                                        // anywhere on the line; "#SIETYP 4" contains none of 1–3
                                        // and so gives "4".
                                        if (line.Contains("1"))
                                        {
                                            sieFile[4] = "1";
                                        }
                                        else if (line.Contains("2"))
                                        {
                                            sieFile[4] = "2";
                                        }
                                        else if (line.Contains("3"))
                                        {
                                            sieFile[4] = "3";
                                        }
                                        else {
                                            sieFile[4] = "4";
                                        }
                                    }
                                }

                                // Läser av orgnr
                                if (line.Contains(@"#ORGNR") && line.Length >= 18)
                                {
                                    // Lines without tabs are parsed by position or by quotes;
                                    // lines with tabs are split into fields further down.
                                    if (!line.Contains("\t"))
                                    {
                                        if (line.Contains("-"))
                                        {
                                            // Takes 11 characters starting six before the hyphen;
                                            // for "#ORGNR 123456-7890" the hyphen is at index 13,
                                            // so Substring(7, 11) yields "123456-7890".
                                            int bindestrecksPlats = line.IndexOf("-");
                                            // Guards against a hyphen too close to the end for an
                                            // 11-character slice; in that case the org number
                                            // stays empty.
                                            if (bindestrecksPlats - 6 + 11 <= line.Length)
                                            {
                                                sieFile[1] = line.Substring(bindestrecksPlats - 6, 11);
                                            }
                                            else
                                            {
                                                sieFile[1] = "";
                                            }
                                        }
                                        else
                                        {
                                            line = line.Trim();
                                            // For "#ORGNR \"1234567890\"" the quotes sit at 7 and
                                            // 18, so Substring(8, 10) gives "1234567890", which
                                            // the step below turns into "123456-7890".
                                            int klammer1 = line.IndexOf("\"");
                                            int klammer2 = line.LastIndexOf("\"");
                                            if (klammer1 != -1 && klammer2 != -1)
                                            {
                                                sieFile[1] = line.Substring(klammer1+1, klammer2 - (klammer1+1));
                                            }
                                            else 
                                            {
                                                // Without quotes, the last ten characters of the
                                                // trimmed line are taken as the number.
                                                sieFile[1] = line.Substring(line.Length - 10);
                                            }
                                            // Only a 10-digit result gets the hyphen after its
                                            // sixth character, matching the form of the hyphenated
                                            // branch.
                                            if (sieFile[1].Length == 10)
                                            {
                                                sieFile[1] = sieFile[1].Insert(6, "-");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Replaces each pair of adjacent tabs with one, so that a
                                        // doubled separator does not create an empty field before
                                        // the org number.
                                        line = Regex.Replace(line, @"\t\t", "\t");
                                        string[] lineSplit = line.Split('\t');

                                        sieFile[1] = lineSplit[1].ToString();
                                    }
                                }

                                // Läser av företagsnamn
                                if (line.Contains(@"#FNAMN"))
                                {
                                    // Only files with a #FNAMN line get a path in slot 0 and are
                                    // added to the list; files without one are skipped.
                                    hasFname = true;
                                    sieFile[0] = filePath;

                                    if (!line.Contains("\t"))
                                    {
                                        // Takes everything after the first space and drops the
                                        // quotes, so "#FNAMN \"Exempel AB\"" gives "Exempel AB".
                                        sieFile[2] = (line.Substring(line.IndexOf(" "), line.Length - line.IndexOf(" ")).Trim()).Replace("\"", "");
                                    }
                                    else
                                    {
                                        line = Regex.Replace(line, @"\t\t", "\t");
                                        string[] lineSplit = line.Split('\t');

                                        // In the tab form, field 1 is the name, trimmed and with
                                        // its quotes removed.
                                        sieFile[2] = (lineSplit[1].ToString().Trim()).Replace("\"", "");
                                    }
                                }

                                // Läser av räkenskapsår
                                if (line.Contains(@"#RAR") && !line.Contains("-1") && line.Length >= 18)
                                {
                                    if (!line.Contains("\t"))
                                    {
                                        // Takes the text after the first "0" on the line; for
                                        // "#RAR 0 X Y" this is "X Y", which the split below turns
                                        // into "X-Y".
                                        string rakensar = (line.Substring(line.IndexOf("0") + 1, line.Length - (line.IndexOf("0") + 1)).Trim()).Replace("\"", "");

                                        if (rakensar.Length != 0)
                                        {
                                            string[] rakensarSplit = rakensar.Split(' ');
                                            // Joins the first and last space-separated parts, so
                                            // extra spaces between the start and end dates are
                                            // ignored.
                                            sieFile[3] = rakensarSplit[0].Trim() + "-" + rakensarSplit[rakensarSplit.Length - 1].Trim();
                                        }
                                    }
                                    else
                                    {
                                        line = Regex.Replace(line, @"\t\t", "\t");
                                        string[] lineSplit = line.Split('\t');

                                        // Three tab fields give one date as it stands; four fields
                                        // give the start and end joined by a hyphen; any other
                                        // count leaves the fiscal year empty.
                                        if (lineSplit.Length == 3)
                                        {
                                            sieFile[3] = lineSplit[2].ToString().Trim();
                                        }
                                        if (lineSplit.Length == 4)
                                        {
                                            sieFile[3] = lineSplit[2].ToString().Trim() + "-" + lineSplit[3].ToString().Trim();
                                        }
                                    }

                                }
                                if (line.Contains(@"#KONTO"))
                                {
                                    // Upper-casing lets the account names match in any case; &&
                                    // binds tighter than ||, so this tests (1010 and KASSA) or
                                    // (1020 and either giro name).
                                    line = line.ToUpper();
                                    if (line.Contains("1010") && line.Contains("KASSA") || line.Contains("1020") && (line.Contains("POSTGIRO") || line.Contains("PLUSGIRO")))
                                    {
                                        // Once set, the tag stays for the rest of the file even if
                                        // later #KONTO lines do not match.
                                        sieFile[5] = "BAS96";
                                    }
                                }

                                line = st.ReadLine();
                            }

                            // The reader is closed before the next file is opened.
                            st.Close();

                            // hasFname is reset right after use, so the next file must have its
                            // own #FNAMN line.
                            if (hasFname)
                            {
                                SieFileInfoCollection.Add(sieFile);
                                hasFname = false;
                            }

                        }

                    }
                }
                catch (Exception ex)
                {
                    // A failure while reading stops the scan; files collected before the failure
                    // are still shown below.
                    WinSkattMain.LogException(ex);
                    QuickMessage.Show("Fel vid inläsning av SIE-filer, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", QuickMessage.Type.OK, QuickMessage.Image.Error);
                }

                // Läser in antal filer, filnamn, företagsnamn och orgnr i collection
                foreach (string[] fil in SieFileInfoCollection)
                {

                    // FileInfo is rebuilt from the stored path to get the display name and the
                    // last-write date for each row.
                    FileInfo sieFileInfo = new FileInfo(fil[0]);
                    SieImportCollection.Add(new GuideSieImport
                    {
                        Filnamn = sieFileInfo.Name,
                        Orgnr = fil[1],
                        Namn = fil[2],
                        Fildatum = sieFileInfo.LastWriteTime.Date.ToShortDateString(),
                        Räkenår = fil[3],
                        FilePath = fil[0],
                        SIEnivå = fil[4],
                        KontoplanTyp = fil[5]
                    });
                }

                // Lägger till collection i datagriden
                if (SieImportCollection.Count > 0)
                {
                    // Setting ItemsSource to null first forces the list to rebind to the refilled
                    // collection.
                    SIEImportListView.ItemsSource = null;
                    SIEImportListView.ItemsSource = SieImportCollection;

                    // This view must be taken after binding; tBoxSokChanged applies its filter to
                    // it.
                    _fileListViewCollection = CollectionViewSource.GetDefaultView(SIEImportListView.ItemsSource);
                    SIEImportListView.SelectedIndex = 0;

                    // Evaluates the row just selected, so NextPage is correct before the user
                    // clicks anything.
                    SIEImportCheckPersonNo();

                    isImportSieLoaded = true; // Sätts till true för att köra koden bara en gång

                    // Sätter pilen i datagrid till filnamn
                    Filnamn.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
                    // Clears a previously sorted non-Filnamn arrow and then records headerClicked
                    // as the last header, so the next header click compares against it.
                    if (lastHeaderClicked != null)
                    {
                        if (lastHeaderClicked.Column.Header.ToString() != "Filnamn")
                        {
                            lastHeaderClicked.Column.HeaderTemplate = null;
                        }
                        lastHeaderClicked = headerClicked;
                    }

                    // Each scan restarts with an ascending sort on file name, which matches the
                    // arrow set above.
                    Sort("Filnamn", ListSortDirection.Ascending);

                    // Paths longer than 55 characters show only their last 55 after "...", for
                    // example a 70-character path drops its first 15; the tooltip always holds the
                    // full path.
                    if (folderSIE.Length > 55)
                    {
                        tBlockSokvag.Text = "..." + folderSIE.Substring(folderSIE.Length - 55);
                        tBlockSokvag.ToolTip = folderSIE;
                    }
                    else
                    {
                        tBlockSokvag.Text = folderSIE;
                        tBlockSokvag.ToolTip = folderSIE;
                    }
                    tBlockAntal.Text = SieImportCollection.Count.ToString();
                    // Prefilling the search text raises tBoxSokChanged, which filters the list
                    // down to rows matching the person number unless "show all" is checked.
                    if (tBoxSok.Text.Length == 0 && defaultOrgNo.Length != 0 && chBVisaAlla.IsChecked == false)
                    {
                        tBoxSok.Text = defaultOrgNo;
                    }
                }
                else
                {
                    // Visa informationsinhämtningsproblem
                    QuickMessage.Show("Vald mapp innehåller inga SIE" + level + "-filer . Välj en annan mapp!", "SIE-filer saknas i mappen!", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                    // After the warning the folder goes back to the registry default for the next
                    // attempt.
                    FolderSIE = GetSieDefaultMall();
                }

                // Muspekaren sätts tillbaka till normal symbol
                Mouse.SetCursor(Cursors.Arrow);
            }
        }

        /// <summary>
        /// Inställningar då checkboxen "Alla SIE-filer" klickas i
        /// </summary>
        private void chBVisaAlla_Checked(object sender, RoutedEventArgs e)
        {
            // The same handler serves checking and unchecking: checked clears the search so all
            // files show, unchecked restores the person-number filter, and each text change
            // refilters through tBoxSokChanged.
            if ((sender as CheckBox).IsChecked == true)
            {
                tBoxSok.Text = "";
            }
            else
            {
                tBoxSok.Text = defaultOrgNo;
            }
            e.Handled = true;
        }

        public void tBoxSokChanged(object sender, TextChangedEventArgs e)
        {
            TextBox edit = sender as TextBox;

            if (edit == null)
            {
                return;
            }
            // Saved before filtering, because AllFilter reads FilterString for each row.
            FilterString = edit.Text;

            if (edit.Name == "tBoxSok" && _fileListViewCollection != null) // FilterItems
            {
                if (FilterString.Length != 0)
                {
                    // A non-empty search installs the row filter; an empty one removes it, which
                    // brings every row back.
                    _fileListViewCollection.Filter = new Predicate<object>(AllFilter);
                    _fileListViewCollection.Refresh();
                }
                else
                {
                    _fileListViewCollection.Filter = null;
                }

                // Next is disabled while the filter hides every row, so the wizard cannot move on
                // without a file.
                if (_fileListViewCollection.IsEmpty)
                {
                    wizard.SelectedPage.NextButtonEnabled = false;
                }
                else
                {
                    wizard.SelectedPage.NextButtonEnabled = true;
                }
                if (edit.Text == "")
                {
                    // Clearing the search also clears the selection, so no row stays chosen by
                    // default.
                    SIEImportListView.SelectedItem = null;
                }
            }

        }

        /// <summary>
        /// Filtrerar bort rader som inte innehåller det urvalsord som sökts på
        /// </summary>
        private bool AllFilter(object item)
        {
            // A row stays visible if any of its six display fields contains the search text,
            // ignoring case; searching "7890" keeps a row whose Orgnr is "123456-7890". The file
            // path and KontoplanTyp are not searched.
            GuideSieImport transaction = item as GuideSieImport;
            return (transaction.Filnamn.ToLower().Contains(FilterString.ToLower()) ||
                transaction.Orgnr.ToLower().Contains(FilterString.ToLower()) ||
                transaction.Namn.ToLower().Contains(FilterString.ToLower()) ||
                transaction.Fildatum.ToLower().Contains(FilterString.ToLower()) ||
                transaction.Räkenår.ToLower().Contains(FilterString.ToLower()) ||
                transaction.SIEnivå.ToLower().Contains(FilterString.ToLower())
                );
        }

        // ------------------------------------------------------
        // Funktioner för import av valda filer
        // ------------------------------------------------------
        /// <summary>
        /// Då rad i listview för SIE-import klickas i ska olika saker hända
        /// </summary>
        private void SIEImportListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each new selection recomputes NextPage for that row and allows the page to load
            // later.
            SIEImportCheckPersonNo();
            OkToLoadPageImportSie = true;
        }

        /// <summary>
        /// Två klick: Filen som man markerat ska läsas in - gå till personuppgiftsblanketten, men svara först på frågan om SIE-filens orgnr stämmer överens med personuppgiftsblankettens
        /// Går vidare till Personuppgiftsblankett då radioknappar, orgnr och företagsnamn förifylls
        /// </summary>
        private void SIEImportListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks are handled only when the mouse is captured by a ListView itself;
            // nothing captured means no action.
            if (e.MouseDevice.Captured == null)
            {
                return;
            }
            if (e.MouseDevice.Captured.GetType() == typeof(ListView))
            {
                ChoseSieFile();
            }
        }

        private void SIEImportListView_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the list behaves like a double-click.
            if (e.Key == Key.Return)
            {
                ChoseSieFile();
            }
        }

        private void ChoseSieFile()
        {
            GuideSieImportSelectedRow = (GuideSieImport)SIEImportListView.SelectedItem;

            if (GuideSieImportSelectedRow != null)
            {
                // Kontrollera att orgnr stämmer i SIE-filen hos aktivt blankettnr
                String personNo = WinSkattMain.Instance.BasInfo.PersonNo;


                // A file whose org number differs from a non-empty person number goes to the
                // warning page; with no person number every file goes straight to the form page.
                if (GuideSieImportSelectedRow.Orgnr != personNo && personNo.Length != 0)
                {
                    // The warning page's NextPage names itself.
                    SIEImportPersonNoWarn.NextPage = "SIEImportPersonNoWarn";
                    WizardCommands.GoToPage.Execute("SIEImportPersonNoWarn", this.wizard);
                }
                else
                {
                    ImportSIE.NextPage = "PageBlankett";
                    WizardCommands.GoToPage.Execute("PageBlankett", this.wizard);
                }
            }
            // Set even when no row is selected, so a later load of the list page may scan again.
            OkToLoadPageImportSie = true;
        }

        /// <summary>
        /// Kontroll mot orgnr
        /// </summary>
        private void SIEImportCheckPersonNo()
        {
            GuideSieImportSelectedRow = (GuideSieImport)SIEImportListView.SelectedItem;

            if (GuideSieImportSelectedRow != null)
            {
                // Kontrollera att orgnr stämmer i SIE-filen hos aktivt blankettnr
                String personNo = WinSkattMain.Instance.BasInfo.PersonNo;
                // Same rule as ChoseSieFile but without navigating: only NextPage is set, so the
                // Next button leads to the right page.
                if (GuideSieImportSelectedRow.Orgnr == personNo || personNo.Length == 0)
                {
                    ImportSIE.NextPage = "PageBlankett";
                }
                else
                {
                    ImportSIE.NextPage = "SIEImportPersonNoWarn";
                }
            }
        }

        // Skall orgnr i SIE-filen och i blanketten stämma överens?
        private void SIEImportPersonNoWarn_Click(object sender, RoutedEventArgs e)
        {
            // Då man svarar nej
            if ((sender as CommandButton).Title == "Nej")
            {
                // Any button title other than "Nej" is treated as yes and continues to the form
                // page.
                WizardCommands.GoToPage.Execute("ImportSIE", this.wizard);
            }
            else // Då man svarar ja
            {
                WizardCommands.GoToPage.Execute("PageBlankett", this.wizard);
            }
        }

        private void SIEImportPrevious_GotFocus(object sender, RoutedEventArgs e)
        {
            // Going back clears the imported mark and allows the list page to load again.
            sieFileIsImported = false;
            OkToLoadPageImportSie = true;
        }

        /// <summary>
        /// Om man klickar på cancelknappen i guiden
        /// </summary>
        private void On_Cancel(object sender, RoutedEventArgs e)
        {
            // Avbryter guiden
            finished = false;
        }

        /// <summary>
        /// Klickar man på knappen "Ändra förvald SIE-mapp" visas en dialogruta
        /// </summary>
        private void SieAndraStandardPlats(object sender, RoutedEventArgs e)
        {
            string mallSokMapp;
            System.Windows.Forms.FolderBrowserDialog mapp = new System.Windows.Forms.FolderBrowserDialog();
            // The dialog starts at the stored default folder, or at C:\SIE when none is stored.
            mapp.RootFolder = Environment.SpecialFolder.MyComputer;
            mapp.Description = "Markera den mapp du vill läsa in SIE-filer från";

            ModifyRegistry myRegistry = new ModifyRegistry();
            myRegistry.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
            myRegistry.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\sie";

            mallSokMapp = myRegistry.Read("sie");

            if (mallSokMapp != null && mallSokMapp.Length != 0)
            {
                mapp.SelectedPath = mallSokMapp;
            }
            else
            {
                mapp.SelectedPath = "C:\\SIE";
            }

            if (mapp.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                mallSokMapp = mapp.SelectedPath;

                myRegistry.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\sie";
                // The chosen folder is written to the registry before it is checked for SIE files.
                myRegistry.Write("sie", mallSokMapp);

                FolderSIE = mallSokMapp;

                // Allows ImportSIE_Loaded to rescan when the page is shown again.
                OkToLoadPageImportSie = true;

                // A folder without ".se" files raises the warning, and FolderSIE is then reloaded
                // from the registry key written just above.
                if (!SIEFileExist())
                {
                    QuickMessage.Show("Vald mapp innehåller inga SIE-filer. Välj en annan mapp!", "SIE-filer saknas i mappen!", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                    FolderSIE = GetSieDefaultMall();
                }
                else
                {
                    // Refreshing defaultOrgNo before the scan makes the new list open filtered on
                    // the person number.
                    defaultOrgNo = WinSkattMain.Instance.BasInfo.PersonNo;
                    OppnaSIE(sender, e);
                }

            }
            e.Handled = true;
        }

        // Trycke på enter
        private void keyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // Only Enter is handled, by moving focus to the next control; other keys pass
                    // through.
                    FocusNextCtrl();
                    break;
            }
        }

        // Flytta focus
        private static void FocusNextCtrl()
        {
            // This TextBox is never shown; it is only used to get the TextBox type for the
            // comparison below.
            var dummyCtrl = new TextBox();
            var tRequest = new TraversalRequest(FocusNavigationDirection.Next);

            var elementHasFocus = Keyboard.FocusedElement as UIElement;

            if (elementHasFocus != null)
            {
                elementHasFocus.MoveFocus(tRequest);

                // When focus lands on a plain TextBox, its whole text is selected so the next
                // typing replaces it.
                if ((Keyboard.FocusedElement as UIElement).GetType() == dummyCtrl.GetType())
                {
                    dummyCtrl = (TextBox)(Keyboard.FocusedElement as UIElement);
                    dummyCtrl.SelectAll();
                }
            }
        }

        // Gott fokus på personnuppgiftsblanketten
        private void PageBlankett_GotFocus(object sender, RoutedEventArgs e)
        {
            if (GuideSieImportSelectedRow != null)
            {
                // Hands the chosen file's full path to the caller through filNamn.
                filNamn = GuideSieImportSelectedRow.FilePath;
                // The declaration type is derived from the org number of the chosen row, not from
                // the person number.
                switch (WinSkattMain.GetTypeOfDeclaration(GuideSieImportSelectedRow.Orgnr))
                {
                    case WinSkattMain.DeclarationType.P1:
                        isFysiker = true;

                        // NE is checked only when none of NE, NEA or Inget is checked yet, so an
                        // earlier choice survives a return to this page.
                        if (!rB_NE.IsChecked.Value && !rB_NEA.IsChecked.Value && !rB_Inget.IsChecked.Value)
                        {
                            rB_NE.IsChecked = true;
                        }

                        (wizard.FindName("tbRakenSchema") as TextBlock).Visibility = Visibility.Collapsed;

                        // For P1 the R2–R4 choices are disabled and collapsed, so GetFormNo can
                        // only return the NE or NEA numbers or 0.
                        RadioButton R2 = wizard.FindName("rB_R2") as RadioButton;
                        R2.IsEnabled = false;
                        R2.Visibility = Visibility.Collapsed;
                        RadioButton R3 = wizard.FindName("rB_R3") as RadioButton;
                        R3.IsEnabled = false;
                        R3.Visibility = Visibility.Collapsed;
                        RadioButton R4 = wizard.FindName("rB_R4") as RadioButton;
                        R4.IsEnabled = false;
                        R4.Visibility = Visibility.Collapsed;

                        // With an active form numbered 647, the BNE box is shown and checked and
                        // rB_Inget selected.
                        if (WinSkattMain.Instance.ActiveForm != null && WinSkattMain.Instance.ActiveForm.FormNo == 647)
                        {
                            CheckBox cB_BNE = wizard.FindName("cB_BNE") as CheckBox;
                            cB_BNE.IsEnabled = true;
                            cB_BNE.Visibility = Visibility.Visible;
                            cB_BNE.IsChecked = true;
                            rB_Inget.IsChecked = true;
                        }
                        break;

                    case WinSkattMain.DeclarationType.P2:
                        isAB = true;
                        // P2, P3 and P4 each check their own radio button (so GetFormNo returns
                        // 136, 191 or 141), mark the wizard finished and end it at once without
                        // showing the form choices.
                        rB_R2.IsChecked = true;
                        finished = true;
                        WizardCommands.GoToPage.Execute("finishPage2", this.wizard);
                        this.wizard.ExecuteFinish();
                        break;

                    case WinSkattMain.DeclarationType.P3:
                        isStiftelseIdeell = true;
                        rB_R3.IsChecked = true;
                        finished = true;
                        WizardCommands.GoToPage.Execute("finishPage2", this.wizard);
                        this.wizard.ExecuteFinish();
                        break;

                    case WinSkattMain.DeclarationType.P4:
                        isHB = true;
                        rB_R4.IsChecked = true;
                        finished = true;
                        WizardCommands.GoToPage.Execute("finishPage2", this.wizard);
                        this.wizard.ExecuteFinish();
                        break;

                    case WinSkattMain.DeclarationType.None:
                        // For an unknown type every form choice and check box is enabled and
                        // shown, so the user decides.
                        isUnknown = true;

                        (wizard.FindName("tbRakenSchema") as TextBlock).Visibility = Visibility.Visible;

                        RadioButton R2_ = wizard.FindName("rB_R2") as RadioButton;
                        R2_.IsEnabled = true;
                        R2_.Visibility = Visibility.Visible;
                        RadioButton R3_ = wizard.FindName("rB_R3") as RadioButton;
                        R3_.IsEnabled = true;
                        R3_.Visibility = Visibility.Visible;
                        RadioButton R4_ = wizard.FindName("rB_R4") as RadioButton;
                        R4_.IsEnabled = true;
                        R4_.Visibility = Visibility.Visible;
                        RadioButton rB_NE_ = wizard.FindName("rB_NE") as RadioButton;
                        rB_NE_.IsEnabled = true;
                        rB_NE_.Visibility = Visibility.Visible;
                        RadioButton rB_NEA_ = wizard.FindName("rB_NEA") as RadioButton;
                        rB_NEA_.IsEnabled = true;
                        CheckBox cB_Arbsok_ = wizard.FindName("cB_Arsbokslut") as CheckBox;
                        cB_Arbsok_.IsEnabled = true;
                        cB_Arbsok_.Visibility = Visibility.Visible;
                        rB_NEA_.Visibility = Visibility.Visible;
                        RadioButton rB_Inget_ = wizard.FindName("rB_Inget") as RadioButton;
                        rB_Inget_.IsEnabled = true;
                        rB_Inget_.Visibility = Visibility.Visible;

                        (wizard.FindName("tbBerBilaga") as TextBlock).Visibility = Visibility.Visible;

                        CheckBox cB_BN6 = wizard.FindName("cB_BN6") as CheckBox;
                        cB_BN6.IsEnabled = true;
                        cB_BN6.Visibility = Visibility.Visible;
                        CheckBox cB_Bas96 = wizard.FindName("cB_Bas96") as CheckBox;
                        cB_Bas96.IsEnabled = true;
                        cB_Bas96.Visibility = Visibility.Visible;

                        if (WinSkattMain.Instance.ActiveForm != null && WinSkattMain.Instance.ActiveForm.FormNo == 647)
                        {
                            CheckBox cB_BNE = wizard.FindName("cB_BNE") as CheckBox;
                            cB_BNE.IsEnabled = true;
                            cB_BNE.Visibility = Visibility.Visible;
                            cB_BNE.IsChecked = true;
                            rB_Inget.IsChecked = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Reaching the form page with no row selected shows a message and sends the user
                // back to the list.
                QuickMessage.Show("Ingen fil är vald!");
                WizardCommands.GoToPage.Execute("ImportSIE", this.wizard);
            }
            e.Handled = true;
        }

        // Avsluta guidehanteringen genom guidens meny?
        private void CloseWizard(object sender, WizardSelectedPageChangeEventArgs e)
        {
            // Reaching finishPage2 by any route marks the wizard finished and ends it.
            if (e.NewSelectedPage.Name == "finishPage2")
            {
                finished = true;
                e.Handled = true;
                WizardCommands.GoToPage.Execute("finishPage2", this.wizard);
                this.wizard.ExecuteFinish();
            }
            // The year check runs only for a 17-character rakenAr, that is two 8-digit dates with
            // one separator.
            if (e.NewSelectedPage.Name == "PageBlankett" && GuideSieImportSelectedRow != null && GuideSieImportSelectedRow.rakenAr.Length == 17)
            {
                if (defaultOrgNo.Length == 0)
                {
                    // Substring(9, 8) takes the second 8-digit date, the end of the fiscal year;
                    // its first four characters are parsed as the year.
                    string To = GuideSieImportSelectedRow.rakenAr.Substring("20160101".Length + 1, "20160101".Length);

                    long fromLong = 0;
                    if(long.TryParse(To.Substring(0,"2016".Length), out fromLong))
                    {
                        // A year other than the one in the code only raises a warning; the page
                        // change still goes ahead.
                        if(fromLong != long.Parse("2017"))
                        {
                            QuickMessage.Show("Räkenskapsåret avslutas inte under 2017. I denna version kan man endast göra deklarationer för räkenskapsår som avslutats under 2017.", QuickMessage.Image.Warning);
                        }
                    }
                }
                
            }
            // The page change is marked handled whichever branch ran.
            e.Handled = true;
        }

        // Hantera sista guidesidan
        private void FinishPage_Finish(object sender, RoutedEventArgs e)
        {
            // finished is set even when no row is chosen; the BAS96 mark is added only when a
            // chosen row's tag says so.
            finished = true;
            if (GuideSieImportSelectedRow != null)
            {
                if (GuideSieImportSelectedRow.KontoplanTyp == "BAS96")
                {
                    selectedFileIsBas96 = true;
                }
            }
            e.Handled = true;
        }

        private void ScrollViewer_MouseWheel(object sender, MouseWheelEventArgs e)
        {

        }

        public bool OkToLoadPageImportSie
        {
            get { return okToLoadPageImportSie; }
            set { okToLoadPageImportSie = value; }
        }

        /// <summary>
        /// FolderSIE and folderSIE read and write the same string, so code using either one sees
        /// the same folder.
        /// </summary>
        public string FolderSIE
        {
            get { return folderSIE; }
            set { folderSIE = value; }
        }

        /// <summary>
        /// Holds the current search text for AllFilter; tBoxSokChanged updates it on every change.
        /// </summary>
        public string FilterString
        {
            get { return _filterString; }
            set { _filterString = value; }
        }

    }
}
