/*
 * Shows a wizard dialog that lists the companies found in SRU form files in a folder and lets the
 * user pick one to open. InitGuide stores the start folder and shows the window; on load, and
 * after each folder change, OppnaFile scans the folder, parses each matching file with
 * ImportSRUGetPersonNoName and fills the list. The list can be filtered from the search box and
 * sorted by clicking a column header, and the last sort is saved in the registry and restored on
 * the next load. Finishing or double-clicking a row copies the chosen name, number and folder into
 * public fields for the caller to read.
 */
using CoreMain;
using CoreFormModel;
using CoreSharedResources.Dialogs;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using CoreUtilities;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Wizard;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WinSkattMainClass;
using System.Collections;
using System.ComponentModel;
using System.Linq;

namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for ImportSRU.xaml
    /// </summary>
    public partial class ImportSRU : RibbonWindow
    {
        /// <summary>
        /// Rows shown in the list. It is cleared and refilled on every scan, and the same instance
        /// stays bound as the ItemsSource.
        /// </summary>
        private ObservableCollection<Foretag> FileCollection = new ObservableCollection<Foretag>();

        /// <summary>
        /// Row last chosen, set by selection change and double-click; File_Finish does nothing
        /// while it is null.
        /// </summary>
        private Foretag FileListSelectedRow;


        /// <summary>
        /// Sort direction last applied; a second click on the same header flips it.
        /// </summary>
        private ListSortDirection lastDirection;
        /// <summary>
        /// Column of the current sort; Sort sets it to the column whose header text matches the
        /// sorted property.
        /// </summary>
        private GridViewColumn headerClicked;
        /// <summary>
        /// Column sorted before the current one, whose arrow template is removed when another
        /// column takes over.
        /// </summary>
        private GridViewColumn lastHeaderClicked;
        /// <summary>
        /// When true, finishing compares the chosen number with the one in the open declaration and
        /// asks before continuing on a mismatch.
        /// </summary>
        private bool checkOrgnr;

        /// <summary>
        /// Default view over the list's ItemsSource, assigned only after a scan finds rows; the
        /// search filter is applied to it.
        /// </summary>
        public ICollectionView _fileListViewCollection;

        /// <summary>
        /// Header texts that may be sorted by clicking; each also names the Foretag property that
        /// Sort passes to its SortDescription.
        /// </summary>
        ArrayList headerArray = new ArrayList(new string[] { "Företag", "Orgnr" });

        /// <summary>
        /// File count and row count from the last scan that found rows.
        /// </summary>
        private int fileCountFolderInnevarande = 0;
        private int fileCountSruFiler = 0;

        /// <summary>
        /// Folder of the chosen file, set on finish for the caller to read.
        /// </summary>
        public string openPath = "";

        /// <summary>
        /// Registry subkey under the current user that holds the saved import folder.
        /// </summary>
        public string regKeyInne;
        /// <summary>
        /// Registry subkey under the current user that holds the saved sort column and direction.
        /// </summary>
        public string regKeySettings;
        public string extensionInne;

        /// <summary>
        /// Name and number of the chosen company, filled on finish.
        /// </summary>
        public string nameToOpen = "";
        public string orgNoToOpen = "";
        /// <summary>
        /// Start folder passed to InitGuide; also the second choice, after the saved folder, for
        /// the folder pickers' start path.
        /// </summary>
        public string pathToFiles = "";

        public ImportSRU()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the guide.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        public void InitGuide(string path, RoutedEventArgs e, bool checkOrgNo = false)
        {
            // regKeyInne and regKeySettings are used as registry subkeys when the window loads, so
            // the caller must set them before this call. ShowDialog blocks until the wizard
            // closes, so the public result fields are ready once this method returns.
            DialogInitializeManager.Add(this);
            pathToFiles = path;
            checkOrgnr = checkOrgNo;
            tBoxSok.Focus();
            ShowDialog();
        }
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Loads the list from the folder given to InitGuide; an empty path makes OppnaFile
            // fall back to the saved or Documents folder.
            OppnaFile(pathToFiles);
        }
        /// <summary>
        /// Lets the user browse to another folder just for this session: the chosen folder is
        /// loaded but not saved. The picker starts at the saved folder, else at pathToFiles, else
        /// at Documents.
        /// </summary>
        private void OppnaAnnan(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog openFileDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            string path = new ModifyRegistry() { BaseRegistryKey = Registry.CurrentUser, SubKey = regKeyInne }.Read("importsrupath");

            if (path != null && path.Length != 0)
                openFileDialog1.SelectedPath = path;
            else
            {
                if (pathToFiles != "")
                    openFileDialog1.SelectedPath = pathToFiles;
                else
                    openFileDialog1.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                path = openFileDialog1.SelectedPath;

                OppnaFile(path);

                e.Handled = true;
            }
        }
        /// <summary>
        /// Same picker as OppnaAnnan, but the chosen folder is written to the registry as the new
        /// default before it is loaded.
        /// </summary>
        private void AndraStandardPlats(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog openFileDialog2 = new System.Windows.Forms.FolderBrowserDialog();

            openFileDialog2.Description = "Markera den mapp du vill öppna filer från";

            ModifyRegistry myRegistry = new ModifyRegistry();
            myRegistry.BaseRegistryKey = Registry.CurrentUser;
            myRegistry.SubKey = regKeyInne;
            string path = myRegistry.Read("importsrupath");

            if (path != null && path.Length != 0)
                openFileDialog2.SelectedPath = path;
            else
            {
                if (pathToFiles != "")
                    openFileDialog2.SelectedPath = pathToFiles;
                else
                    openFileDialog2.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            if (openFileDialog2.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                path = openFileDialog2.SelectedPath;
                myRegistry.SubKey = regKeyInne;
                myRegistry.Write("importsrupath", path);

                OppnaFile(path);
            }
            e.Handled = true;

        }
        /// <summary>
        /// Scans one folder and rebuilds the list. The folder is chosen in this order: the saved
        /// registry folder, then the argument if non-empty, then Documents if the result does not
        /// exist. A folder with no matching rows shows a warning, sends the wizard back to Page1
        /// and disables Finish; otherwise the saved sort is applied and Finish is enabled.
        /// </summary>
        public void OppnaFile(string pathTofiles = "")
        {
            Mouse.SetCursor(System.Windows.Input.Cursors.Wait);

            // Marks the dialog as opening; File_Cancel sets this back to false.
            oppna = true;
            oppnaEgen = false;

            ModifyRegistry myRegistry = new ModifyRegistry();
            myRegistry.BaseRegistryKey = Registry.CurrentUser;
            myRegistry.SubKey = regKeyInne;
            dataFolder = myRegistry.Read("importsrupath");

            string currentpath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (dataFolder == "" || dataFolder == null)
                dataFolder = currentpath;
            if (pathTofiles.Length != 0)
                dataFolder = pathTofiles;

            if (!Directory.Exists(dataFolder))
                dataFolder = currentpath;

            DirectoryInfo d = new DirectoryInfo(dataFolder);
            System.IO.FileInfo[] Files = d.GetFiles();
            List<Foretag> returnList = new List<Foretag>();

            // Unchanged file and row counts since the last scan only re-show the path and count
            // labels here; the folder is still rescanned below.
            if (Files.Length == fileCountFolderInnevarande && fileCountSruFiler == FileCollection.Count)
            {
                tBlockSokvag.Visibility = Visibility.Visible;
                tBlockAntal.Visibility = Visibility.Visible;
                Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);
            }

            FileCollection.Clear();

            // The progress dialog is shown only for folders holding five or more files, and it
            // advances once per file, matching or not.
            if (Files.Length >= 5)
                LoadingDlg.Open(Files.Length, false);

            int i = 0;

            foreach (FileInfo file in Files)
            {
                i++;
                string name = file.DirectoryName + "\\" + file.Name;
                // The match ignores case, so a name such as "Blanketter.SRU" qualifies; only the
                // name is tested, not the content.
                if (file.Name.ToLower().EndsWith("sru") && file.Name.ToLower().Contains("blanketter"))
                {
                    // A file that fails to parse adds no rows and scanning moves on to the next
                    // file.
                    try
                    {
                        returnList = ImportSRUGetPersonNoName(name);
                        for (int j = 0; j < returnList.Count; j++)
                        {
                            FileCollection.Add(new WinSkattDialogs.Foretag()
                            {
                                Företag = returnList[j].Företag,
                                Orgnr = returnList[j].Orgnr
                            });
                        }
                    }
                    catch (Exception)
                    {

                    }

                    if (LoadingDlg.IsOpen())
                        LoadingDlg.SetText(file.Name);
                }

                if (LoadingDlg.IsOpen())
                    LoadingDlg.SetCurrentElement(i);
            }

            // Long paths are cut to their last 40 characters after an ellipsis: a 55-character
            // path shows "..." plus characters 15 to 54. The tooltip always holds the full path.
            if (dataFolder.Length > 40)
            {
                tBlockSokvag.Text = "..." + dataFolder.Substring(dataFolder.Length - 40);
                tBlockSokvag.ToolTip = dataFolder;
            }
            else
            {
                tBlockSokvag.Text = dataFolder;
                tBlockSokvag.ToolTip = dataFolder;
            }
           
            tBlockSokvag.Visibility = Visibility.Visible;
            tBlockAntal.Text = FileCollection.Count.ToString();
            tBlockAntal.Visibility = Visibility.Visible;

            if (FileCollection.Count > 0)
            {
                // Clearing ItemsSource first makes assigning the same collection instance count as
                // a change, so the list rebinds to the refilled rows.
                FileListViewInnevarande.ItemsSource = null;
                FileListViewInnevarande.ItemsSource = FileCollection;

                _fileListViewCollection = CollectionViewSource.GetDefaultView(FileListViewInnevarande.ItemsSource);
                FileListViewInnevarande.SelectedIndex = 0;
                // Stores the counts that the comparison near the start of this method checks on
                // the next scan.
                fileCountFolderInnevarande = Files.Length;
                fileCountSruFiler = FileCollection.Count;

                // Puts the up arrow on the Företag column as the default before the saved sort is
                // applied; Sort removes it if another column is chosen.
                Företag.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;

                if (lastHeaderClicked != null)
                {
                    if (lastHeaderClicked.Header.ToString() != "Företag")
                    {
                        lastHeaderClicked.HeaderTemplate = null;
                    }
                    lastHeaderClicked = headerClicked;
                }

                myRegistry.SubKey = regKeySettings;
                // The saved value has the form "Column-Direction", for example "Orgnr-Descending",
                // which gives column Orgnr sorted descending. A missing value, or one without a
                // dash, falls back to "Företag-Ascending"; any second part other than "Descending"
                // means ascending.
                string toSplit = myRegistry.Read("ImportSRUSavedColumn");
                if (string.IsNullOrEmpty(toSplit) || !toSplit.Contains("-"))
                    toSplit = "Företag-Ascending";

                string path = toSplit.Split('-')[0];
                ListSortDirection direction = ListSortDirection.Ascending;
                if (toSplit.Split('-')[1] == "Descending")
                    direction = ListSortDirection.Descending;

                lastDirection = direction;
                Sort(path, direction);

                wizard.ButtonContainer.FinishButton.IsEnabled = true;
            }
            else
            {
                QuickMessage.Show("Vald mapp innehåller inga filer. Välj en annan mapp!" +
                    "\nFör att nå mappen för etjänst, klicka på knappen Annan plats eller Ändra standardplats och bläddra dig fram till rätt undermapp." +
                    "\nMapparna är namnsatta med datum och klockslag för filöverföringen.",
                                                    "Filer saknas i mappen!",
                                                    QuickMessage.Type.OK,
                                                    QuickMessage.Image.Warning);


                // Sends the wizard back to its first page so the user can choose another folder.
                ActiproSoftware.Windows.Controls.Wizard.WizardCommands.GoToPage.Execute("Page1", wizard);
                wizard.ButtonContainer.FinishButton.IsEnabled = false;
            }

            // Closes the progress dialog on both the rows and the no-rows paths.
            if (LoadingDlg.IsOpen())
                LoadingDlg.ForceClose();

            Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);           
        }

        /// <summary>
        /// Imports the SRU get person no name.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        private List<Foretag> ImportSRUGetPersonNoName(string filePath)
        {
            // Parses one SRU file and returns one row per company found in it. Returns an empty
            // list when Compile reports failure.
            List<Foretag> returnList = new List<Foretag>();

            CoreImportExport.SIE.SieImport import = new CoreImportExport.SIE.SieImport();
            CoreImportExport.SRU.SruParser parser = new CoreImportExport.SRU.SruParser(import, filePath, "0", "0", true, false);
            if (parser.Compile("2016", true))
            {
                // Reads the parallel name and number lists by index and stops at the first empty
                // number, so entries after a gap are not returned.
                for (int i = 0; i < import.personNoList.Count && import.personNoList[i] != ""; i++)
                {
                    Foretag f = new Foretag();

                    f.Företag = import.nameList[i];
                    f.Orgnr = import.personNoList[i];
                    returnList.Add(f);
                }
            }
            return returnList;
        }
        /// <summary>
        /// Keeps FilterString in step with the search box. Text narrows the view by name or number;
        /// empty text removes the filter. Nothing is filtered before the first scan that finds
        /// rows, because the view is still null then.
        /// </summary>
        public void tBoxSokChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox == null)
                return;

            FilterString = textBox.Text;

            if (textBox.Name == "tBoxSok" && _fileListViewCollection != null)
            {
                if (FilterString.Length > 0)
                {
                    _fileListViewCollection.Filter = AllFilter;
                    _fileListViewCollection.Refresh();
                }
                else
                {
                    _fileListViewCollection.Filter = null;
                }
            }
        }

        /// <summary>
        /// Case-insensitive substring match on either column, so "556" keeps every row whose number
        /// contains 556.
        /// </summary>
        private bool AllFilter(object item)
        {
            Foretag record = item as Foretag;

            return record.Företag.ToLower().Contains(FilterString.ToLower()) ||
                   record.Orgnr.ToLower().Contains(FilterString.ToLower());
        }
        /// <summary>
        /// Tracks the selected row and enables Finish on the current page only when the row's
        /// number is not of declaration type P4.
        /// </summary>
        private void FileListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListView listview = sender as ListView;

            if (listview != null)
            {
                FileListSelectedRow = listview.SelectedItem as WinSkattDialogs.Foretag;

                //Code added so that it is not possible to import P4 periods.

                WinSkattMain.DeclarationType declarationType;

                if (FileListSelectedRow != null)
                {
                    declarationType = WinSkattMain.GetTypeOfDeclaration(FileListSelectedRow.Orgnr);
                                        
                    if (declarationType == WinSkattMain.DeclarationType.P4)
                        wizard.SelectedPage.FinishButtonEnabled = false;
                    else
                        wizard.SelectedPage.FinishButtonEnabled = true;
                }
            }
        }
        /// <summary>
        /// Double-click works as a shortcut for Finish: it takes the row under the cursor, runs the
        /// same checks as File_Finish and then jumps to finishPage2 and finishes the wizard.
        /// </summary>
        protected void FileListView_ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListView lView = CoreMain.MainCore.GetParent<ListView>(sender as ListViewItem);

            if (lView == null)
                return;
            if (lView.SelectedItem == null)
                return;

            FileListSelectedRow = lView.SelectedItem as WinSkattDialogs.Foretag;

            // Results are filled only when the finish button text contains "Öppna"; otherwise the
            // wizard finishes without setting them.
            if (wizard.FinishButtonText.Contains("Öppna"))
            {
                orgNoToOpen = FileListSelectedRow.Orgnr;
                nameToOpen = FileListSelectedRow.Företag;

                if (checkOrgnr)
                {
                    var basInfo = WinSkattMainClass.WinSkattMain.Instance.BasInfo;

                    // The check is skipped when the open declaration has no number. Cancelling the
                    // question returns before the wizard finishes, but the name and number fields
                    // have already been overwritten.
                    if(basInfo.PersonNo != "" && basInfo.PersonNo != orgNoToOpen)
                    {
                        if(QuickMessage.Show("Organisationsnummer i filen överrenstämmer inte med det i den deklaration du ha öppen. Vill du ändå fortsätta importen?",
                            "", QuickMessage.Type.OKCancel, QuickMessage.Image.Warning) != QuickMessage.ReturnValue.OK)
                        {
                            return;
                        }
                    }
                }
                
                openPath = dataFolder;
                // Clearing the row makes File_Finish return at once while it is still null.
                FileListSelectedRow = null;
            }

            ActiproSoftware.Windows.Controls.Wizard.WizardCommands.GoToPage.Execute("finishPage2", wizard);
            wizard.ExecuteFinish();
        }
        /// <summary>
        /// Tells the caller that no file was chosen to open.
        /// </summary>
        private void File_Cancel(object sender, RoutedEventArgs e)
        {
            oppna = false;
        }
        /// <summary>
        /// Finish handler: reads the row currently selected in the list, fills the result fields
        /// with the same number check as the double-click path, then goes to finishPage2 and
        /// finishes.
        /// </summary>
        private void File_Finish(object sender, RoutedEventArgs e)
        {
            if (FileListSelectedRow == null)
                return;


            FileListSelectedRow = FileListViewInnevarande.SelectedItem as WinSkattDialogs.Foretag;

            if (wizard.FinishButtonText.Contains("Öppna"))
            {
                orgNoToOpen = FileListSelectedRow.Orgnr;
                nameToOpen = FileListSelectedRow.Företag;

                if (checkOrgnr)
                {
                    var basInfo = WinSkattMain.Instance.BasInfo;

                    if (basInfo.PersonNo != "" && basInfo.PersonNo != orgNoToOpen)
                    {
                        if (QuickMessage.Show("Organisationsnummer i filen överrenstämmer inte med det i den deklaration du ha öppen. Vill du ändå fortsätta importen?",
                            "", QuickMessage.Type.OKCancel, QuickMessage.Image.Warning) != QuickMessage.ReturnValue.OK)
                        {
                            return;
                        }
                    }
                }
                openPath = dataFolder;
            }
            
            ActiproSoftware.Windows.Controls.Wizard.WizardCommands.GoToPage.Execute("finishPage2", wizard);
            wizard.ExecuteFinish();
        }
        /// <summary>
        /// Handles the Clicked event of the GridViewColumnHeader control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void GridViewColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            // Sorts only when the clicked header text is in headerArray; clicks elsewhere in the
            // header row are ignored. A newly clicked column starts descending, and each further
            // click on the same column flips the direction.
            GridViewColumnHeader headerClick = e.OriginalSource as GridViewColumnHeader;

            if (headerClick != null)
            {
                headerClicked = headerClick.Column;

                string path = headerClicked != null ? headerClicked.Header.ToString() : null;

                if (headerClicked != null && headerArray.IndexOf(path, 0) > -1)
                {
                    ListSortDirection direction;
                    if (headerClicked != lastHeaderClicked)
                        direction = ListSortDirection.Descending;
                    else
                    {
                        if (lastDirection == ListSortDirection.Ascending)
                            direction = ListSortDirection.Descending;
                        else
                            direction = ListSortDirection.Ascending;
                    }
                    Sort(path, direction);
                    lastHeaderClicked = headerClicked;
                    lastDirection = direction;
                }
            }
        }
        /// <summary>
        /// Sorts the specified column to sort.
        /// </summary>
        /// <param name="columnToSort">The column to sort.</param>
        /// <param name="direction">The direction.</param>
        private void Sort(string columnToSort, ListSortDirection direction)
        {
            // Applies a one-column sort to the list's default view and saves the choice to the
            // registry as "Column-Direction". It also moves the arrow template to the sorted
            // column, clears it from the previous one and selects the first row. columnToSort must
            // equal a column header text, since that text is also used as the property path of the
            // sort.
            ListView dataList = null;

            dataList = FileListViewInnevarande;
            if (dataList.ItemsSource == null)
                return;

            ICollectionView dataView = CollectionViewSource.GetDefaultView(dataList.ItemsSource);
            if (dataView == null)
                return;

            GridView gridView = FindName("FileGridView") as GridView;
            
            

            // Finds the column whose header matches. On the first sort, with no column clicked
            // yet, it is also recorded as the previous column so that its own arrow is not removed
            // below.
            for (int i = 0; i < gridView.Columns.Count; i++)
            {
                GridViewColumn col = gridView.Columns[i];
                if (col.Header.ToString() == columnToSort)
                {
                    if (headerClicked == null)
                        lastHeaderClicked = col;

                    headerClicked = col;

                    break;
                }
            }

            //Color the column arrow
            if (direction == ListSortDirection.Ascending)
            {

                headerClicked.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
            }
            else
            {
                headerClicked.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
            }
            //Remove arrow from previously sorted header
            if (lastHeaderClicked != null && lastHeaderClicked != headerClicked)
            {
                lastHeaderClicked.HeaderTemplate = null;
            }

            // The load code puts an arrow on the Företag column without recording it as the
            // previous column, so it is cleared here when another column becomes the sort.
            if (Företag.HeaderTemplate != null && headerClicked.Header.ToString() != "Företag")
            {
                Företag.HeaderTemplate = null;
            }

            string direct = "";

            if (direction == ListSortDirection.Ascending)
                direct = "Ascending";
            else
                direct = "Descending";

            ModifyRegistry myRegistry = new ModifyRegistry();
            myRegistry.BaseRegistryKey = Registry.CurrentUser;
            myRegistry.SubKey = regKeySettings;
            myRegistry.Write("ImportSRUSavedColumn", columnToSort + "-" + direct);

            // The old sort is removed first, so only one column sorts the view at a time.
            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(columnToSort, direction);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();

            // After each sort the first row in the new order is selected, which also updates
            // FileListSelectedRow through the selection handler.
            dataList.SelectedIndex = 0;
        }
        #region Fields
        public bool oppna { get; set; }
        public bool oppnaEgen { get; set; }
        public bool oppnaAvancerat { get; set; }
        public bool oppnaEgenOK { get; set; }

        private string _filterString = "";

        /// <summary>
        /// Folder of the last scan, set by OppnaFile; copied to openPath on finish.
        /// </summary>
        private string dataFolder = "";



        #endregion

        /// <summary>
        /// Gets or sets the filterstring for all columns.
        /// </summary>
        /// <value>The filterstring.</value>
        public string FilterString
        {
            get { return _filterString; }
            set { _filterString = value; }
        }
    }     
    /// <summary>
    /// One list row: a company name and its number, as read from an SRU file. The property names
    /// match the sortable header texts, because Sort uses them as property paths.
    /// </summary>
    public class Foretag
    {
        public string foretag;
        public string orgnr;

        /// <summary>
        /// Gets or sets the företag.
        /// </summary>
        /// <value>The företag.</value>
        public string Företag
        {
            get { return foretag; }
            set { foretag = value; }
        }
        /// <summary>
        /// Gets or sets the orgnr.
        /// </summary>
        /// <value>The orgnr.</value>
        public string Orgnr
        {
            get { return orgnr; }
            set { orgnr = value; }
        }
    }        
}
