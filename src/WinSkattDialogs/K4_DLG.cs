/*
 * Shows form 226 in a window. Copy 1 is drawn in two fixed scroll viewers, for pages 226000 and
 * 226005, and every further copy gets its own tab holding a nested tab control with one tab per
 * form page. Further copies first appear as bare placeholder tabs headed "K4-n". A copy is only
 * built when the main tab control gets focus on it, or when a page loads while the form has more
 * copies than there are tabs. The private initiated list holds copy numbers as strings and keeps
 * any copy from being built twice. Each page is a ContentControl whose template is looked up by
 * worksheet name and page number, and whose Loaded handler creates the dialog controls for the
 * copy number taken from its Tag. A separate static path turns the "Transaktioner" table into
 * K4DataTable rows with a running quantity and average cost.
 */
using CoreSharedResources.Dialogs;
using CoreCommonTypes;
using CoreInfo;
using CoreMain;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using CoreCloudManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using CoreImportExport;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for P_K4_DLG.xaml
    /// </summary>
    public partial class K4_DLG : Window
    {
        //--- Private Variables
        private long multNo = 1;

        //--- Private Variables
        private List<string> initiated = new List<string>();

        //--- Public Variables
        public static System.Data.DataTable TransaktionerTable;
        /// <summary>
        /// Shared by all instances. GetAllSortedTransactions assigns a fresh table on every call,
        /// so a caller holding an earlier reference keeps the old rows.
        /// </summary>
        public static System.Data.DataTable K4DataTable;
        public static Canvas Canvas;

        /// <summary>
        /// Primary Constructor
        /// </summary>
        public K4_DLG()
        {

            InitializeComponent();

        }

        //--------------------------------------------------------------------
        //	EVENT
        //--------------------------------------------------------------------

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Parents this window to the last entry of the main window's OwnedWindows, or to the main
        /// window itself when it owns none.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        /// <summary>
        /// "1" goes into initiated before Init runs. This keeps copy 1, which Init draws in the
        /// fixed scroll viewers, from ever being rebuilt as a dynamic tab.
        /// </summary>
        public void Open()
        {
            Canvas = null;
            initiated.Add("1");
            this.WindowStyle = System.Windows.WindowStyle.ToolWindow;
            this.Topmost = true;

            Init();
            Show();

        }

        /// <summary>
        /// Makes sure form 226 copy 1 exists, then fills scrollViewer1 with page 226000 and
        /// scrollViewer2 with page 226005. For each page it sizes the XAML canvas from the template
        /// and sets the template on the canvas's first child.
        /// </summary>
        public void Init()
        {
            WinSkattMain.Instance.CreateForm(226, 1);
            // The resource key is the worksheet name, an underscore and the page number that
            // GetPageNo gives for the page id. FindResource throws if no resource has that key,
            // and the as-cast yields null for a resource that is not a ControlTemplate.
            string templateName = ApplicationInfo.FormInfo.GetWorksheetName(226) + "_" + WinSkattMain.Instance.GetPageNo(226, 226000).ToString();
            //First page
            ControlTemplate tmp = WinSkattMain.Instance.MainWindow.FindResource(templateName) as ControlTemplate;
            //-----------
            string templateName2 = ApplicationInfo.FormInfo.GetWorksheetName(226) + "_" + WinSkattMain.Instance.GetPageNo(226, 226000).ToString();

            // A second copy of the same template is loaded only to read its canvas size.
            Canvas mCanvas = ((ControlTemplate)WinSkattMain.Instance.MainWindow.FindResource(templateName2)).LoadContent() as Canvas;

            // Expects scrollViewer1 to hold a Viewbox, holding a Canvas whose first child is a
            // ContentControl. Any other shape gives a null here and a NullReferenceException
            // below.
            ScrollViewer svFrame = this.FindName("scrollViewer1") as ScrollViewer;
            svFrame.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            svFrame.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;

            Viewbox viewBox = svFrame.Content as Viewbox;
            // Draws the page at half size.
            viewBox.LayoutTransform = new ScaleTransform(0.5, 0.5);
            viewBox.VerticalAlignment = VerticalAlignment.Stretch;
            viewBox.HorizontalAlignment = HorizontalAlignment.Stretch;
            Canvas childCanvas = viewBox.Child as Canvas;

            // The canvas takes the template's own size so the whole page fits inside the Viewbox.
            childCanvas.Width = mCanvas.Width;
            childCanvas.Height = mCanvas.Height;

            ContentControl ctrl = childCanvas.Children[0] as ContentControl;

            ctrl.Template = tmp;
            // If this control has no Tag, the handler treats it as copy 1.
            ctrl.Loaded += new RoutedEventHandler(ProcessCreateFormControl);
            // For second Page
            templateName = ApplicationInfo.FormInfo.GetWorksheetName(226) + "_" + WinSkattMain.Instance.GetPageNo(226, 226005).ToString();
            // The same steps follow for the second page, id 226005, into scrollViewer2.
            tmp = WinSkattMain.Instance.MainWindow.FindResource(templateName) as ControlTemplate;
            //-----------
            templateName2 = ApplicationInfo.FormInfo.GetWorksheetName(226) + "_" + WinSkattMain.Instance.GetPageNo(226, 226005).ToString();

            mCanvas = ((ControlTemplate)WinSkattMain.Instance.MainWindow.FindResource(templateName2)).LoadContent() as Canvas;

            svFrame = this.FindName("scrollViewer2") as ScrollViewer;
            svFrame.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            svFrame.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;

            viewBox = svFrame.Content as Viewbox;
            viewBox.LayoutTransform = new ScaleTransform(0.5, 0.5);
            viewBox.VerticalAlignment = VerticalAlignment.Stretch;
            viewBox.HorizontalAlignment = HorizontalAlignment.Stretch;
            childCanvas = viewBox.Child as Canvas;

            childCanvas.Width = mCanvas.Width;
            childCanvas.Height = mCanvas.Height;

            ctrl = childCanvas.Children[0] as ContentControl;

            ctrl.Template = tmp;
            ctrl.Loaded += new RoutedEventHandler(ProcessCreateFormControl);
            //-----------
            this.K4MainTabCtrl.GotFocus += new RoutedEventHandler(K4MainTabCtrl_GotFocus);
        }

        /// <summary>
        /// Runs each time a page's ContentControl loads, whether it is one of the two fixed pages
        /// or a page that BindTabToTemplate set up.
        /// </summary>
        private void ProcessCreateFormControl(object sender, RoutedEventArgs e)
        {
            // This local hides the field, so loading a page never changes the copy number that
            // K4MainTabCtrl_GotFocus keeps.
            long multNo = 1;
            ContentControl ctrl = sender as ContentControl;
            if (ctrl.Tag != null)
            {
                // Tags have the form "K4-n-p", so element 1 after splitting on '-' is the copy
                // number; for example "K4-3-2" gives 3. A Tag with no '-' would throw
                // IndexOutOfRangeException.
                multNo = long.Parse(ctrl.Tag.ToString().Split('-')[1]);
            }
            // Dialog controls are created for both pages of the copy, whichever page loaded.
            WinSkattMain.Instance.CreateDialogCtrl(226000, 0, multNo);
            WinSkattMain.Instance.CreateDialogCtrl(226005, 0, multNo);
            // Builds missing tabs only while the form's highest copy number is greater than the
            // tab count. For example, copies 1 to 3 with only the "K4" tab give 3 > 1.
            if (WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(226) > this.K4MainTabCtrl.Items.Count)
            {
                // Walks copy numbers starting at this control's copy; GetNextMultNoInForm
                // returning 0 ends the walk. Copies before the starting one are not visited.
                for (long i = multNo; i != 0; i = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(226, i))
                {
                    if (!initiated.Contains(i.ToString()))
                    {
                        // A placeholder goes to the end first. CreateTabMult then puts the built
                        // tab at index i-1 and drops the item after it, which relies on copies 1
                        // to i-1 already sitting at indexes 0 to i-2.
                        CreateNewTab(i.ToString());
                        // Recording the copy stops both later loads and the focus handler from
                        // building it again.
                        initiated.Add(i.ToString());
                        CreateTabMult(226, 226000, 0, i, K4MainTabCtrl);
                    }
                }
            }
        }


        /// <summary>
        /// Create new tabs in main form
        /// </summary>
        /// <param name="multNo"></param>
        private void CreateNewTab(string multNo)
        {
            // The tab has no content. Its header "K4-n" carries the copy number that
            // K4MainTabCtrl_GotFocus reads back.
            TabItem tabItem = new TabItem();
            tabItem.Header = "K4-" + multNo;
            K4MainTabCtrl.Items.Add(tabItem);
        }

        /// <summary>
        /// GotFocus bubbles, so focus anywhere inside the tab control lands here. The selected
        /// copy's pages are built the first time it is focused.
        /// </summary>
        private void K4MainTabCtrl_GotFocus(object sender, RoutedEventArgs e)
        {
            TabItem item = (K4MainTabCtrl.SelectedItem as TabItem);
            string s = item.Header.ToString();
            // A header without '-', such as the plain "K4" tab, stands for copy 1, which is never
            // built here.
            if (!s.Contains("-"))
            {
                multNo = 1;
                return;
            }

            string[] t = s.Split('-');
            // Trim lets both header forms work: "K4-2" from CreateNewTab and "K4 - 2" from
            // CreateTabMult both give "2".
            string z = t[1].Trim();
            // long.Parse throws if the part after '-' is not a number.
            multNo = long.Parse(z);
            if (!initiated.Contains(z))
            {
                initiated.Add(multNo.ToString());
                CreateTabMult(226, 226000, 0, multNo, K4MainTabCtrl);
            }
        }


        #region Create Dynamic Tabs
        /// <summary>
        /// Replaces the tab at index multNo-1 with a built one and selects it. For example, multNo
        /// 3 inserts at index 2, which pushes the old tab to index 3, then removes index 3.
        /// </summary>
        public void CreateTabMult(long formNo, long pageNo, long fieldNo, long multNo, TabControl tabCtrl)
        {
            TabItem tabItem = new TabItem();
            tabItem.Header = "K4 - " + multNo.ToString();
            tabItem.Content = CreateTabPage(formNo, pageNo, fieldNo, multNo);


            // multNo must fit in an int, or int.Parse throws OverflowException.
            int tabIndex = int.Parse(multNo.ToString()) - 1;
            tabCtrl.Items.Insert(tabIndex, tabItem);
            // At least multNo tabs must exist before the call, or RemoveAt throws
            // ArgumentOutOfRangeException.
            tabCtrl.Items.RemoveAt(tabIndex + 1);
            tabCtrl.SelectedIndex = tabIndex;
        }

        /// <summary>
        /// Builds a nested tab control with one "Sida i" tab per form page. Each holds a
        /// ScrollViewer, a half-scale Viewbox, a Canvas and a ContentControl, which is the shape
        /// BindTabToTemplate digs into.
        /// </summary>
        public TabControl CreateTabPage(long formNo, long pageNo, long fieldNo, long multNo)
        {
            TabControl tabControl = new TabControl();
            long pages = WinSkattMain.Instance.GetFormNoOfPages(formNo);
            // Every page's canvas takes the size of the worksheet's "_1" template.
            string templateName2 = ApplicationInfo.FormInfo.GetWorksheetName(formNo) + "_" + "1";

            Canvas mCanvas = ((ControlTemplate)WinSkattMain.Instance.MainWindow.FindResource(templateName2)).LoadContent() as Canvas;

            for (int i = 1; i <= pages; i++)
            {
                ContentControl ctrl2 = new ContentControl();
                // ProcessCreateFormControl splits this tag, "K4-n-i", to get the copy number n.
                ctrl2.Tag = "K4-" + multNo.ToString() + "-" + i.ToString();

                ScrollViewer svFrame2 = new ScrollViewer();
                svFrame2.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                svFrame2.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                // Keeps the scroll viewer itself from taking keyboard focus.
                svFrame2.Focusable = false;
                //------------------------------------------------------------
                TabItem tabItem = new TabItem();
                Viewbox viewBox = new Viewbox();

                Canvas canvas = new Canvas();
                canvas.Width = mCanvas.Width;
                canvas.Height = mCanvas.Height;

                canvas.Children.Add(ctrl2);
                viewBox.Child = canvas;
                viewBox.LayoutTransform = new ScaleTransform(0.5, 0.5);
                viewBox.VerticalAlignment = VerticalAlignment.Stretch;
                viewBox.HorizontalAlignment = HorizontalAlignment.Stretch;

                svFrame2.Content = viewBox;
                tabItem.Content = svFrame2;
                // Page id: for form 226, page 1 gives 226000000/1000 = 226000, page 2 gives
                // 226005000/1000 = 226005, and page 3 gives 226010. The first two match the ids
                // Init uses.
                long forNo = ((formNo * 1000000) + ((i - 1) * 5000)) / 1000;
                tabItem.Tag = forNo;
                tabItem.Header = "Sida " + i.ToString();
                BindTabToTemplate(formNo, (long)tabItem.Tag, fieldNo, multNo, tabItem);
                tabControl.Items.Add(tabItem);
            }
            return tabControl;
        }

        /// <summary>
        /// Turns the page id into a template key through GetPageNo, sets that template on the tab's
        /// ContentControl and hooks the load handler. tmpTabItem must already have the content
        /// shape that CreateTabPage builds.
        /// </summary>
        public void BindTabToTemplate(long formNo, long pageNo, long fieldNo, long multNo, TabItem tmpTabItem)
        {
            string templateName = ApplicationInfo.FormInfo.GetWorksheetName(formNo) + "_" + WinSkattMain.Instance.GetPageNo(formNo, pageNo).ToString();
            ControlTemplate tmp = WinSkattMain.Instance.MainWindow.FindResource(templateName) as ControlTemplate;
            ContentControl ctrl = (((tmpTabItem.Content as ScrollViewer).Content as Viewbox).Child as Canvas).Children[0] as ContentControl;
            ctrl.Template = tmp;
            ctrl.Loaded += new RoutedEventHandler(ProcessCreateFormControl);
        }
        #endregion

        /// <summary>
        /// Setup datatable for the K4 features
        /// </summary>
        static private void SetupK4DataTable()
        {
            // Setup table columns
            K4DataTable = new DataTable("K4");
            // Names pair with the types below by index. The first six columns are string and the
            // last four are object.
            string[] columnNames = { "Namn",
                                      "Antal",
                                      "Forspris",
                                      "Omkostbelopp",
                                      "Vinst",
                                      "Forlust",
                                      "Omkostnad",
                                      "Genomsnittspris",
                                      "Id",
                                      "Vardepapper"};
            // Setup table columns types
            object[] columnTypes = {  typeof(string), typeof(string), typeof(string),
                                      typeof(string), typeof(string), typeof(string),
                                      typeof(object), typeof(object), typeof(object),
                                      typeof(object)};

            // Add columns to the table.
            for (int i = 0; i < columnTypes.Length; i++) K4DataTable.Columns.Add(columnNames[i], (Type)columnTypes[i]);

            K4DataTable.AcceptChanges();
        }

        /// <summary>
        /// Drops every tab after the first, runs MakeK4FromTransactions after CreateForm, and then
        /// adds a placeholder tab for each copy after 1.
        /// </summary>
        public void Reload()
        {

            // Tabs are removed from the last one down to index 1, so the "K4" tab stays. The
            // initiated entry for each removed copy is removed with it, if there is one.
            for (int i = K4MainTabCtrl.Items.Count; i > 1; i--)
            {
                this.K4MainTabCtrl.Items.RemoveAt(i - 1);
                // While tabs are in order, index i-1 holds copy i, so that copy leaves initiated
                // and is rebuilt on its next focus.
                this.initiated.Remove(i.ToString());
            }
            Forms.P_K4DIALOG_1 d1 = new Forms.P_K4DIALOG_1(226000, 1);
            WinSkattMain.Instance.CreateForm(226, 1);

            d1.MakeK4FromTransactions();
            // The field walks copies from 1. Copy 1 keeps its fixed tab, so it gets no
            // placeholder. When the loop ends the field is 0 until a tab gets focus.
            multNo = 1;
            while (multNo != 0)
            {
                if (multNo != 1)
                {
                    CreateNewTab(multNo.ToString());
                }
                multNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(226, multNo);
            }
        }

        public void Initialize()
        {
            TransaktionerTable = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
            this.Title = "K4";
        }

        // Built temporary Sorted datatable of Trandactions
        public static System.Data.DataTable GetAllSortedTransactions()
        {
            // Any exception, such as a failed number parse, shows a message and returns null, so
            // callers must check for null.
            try
            {
                SetupK4DataTable();
                TransaktionerTable = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
                K4DataTable.Rows.Clear();
                string SortKeys = "Namn ASC, Datum ASC, Tid ASC";
                DataRow[] Rows;
                // An empty filter selects every row, ordered by Namn, then Datum, then Tid.
                Rows = TransaktionerTable.Select("", SortKeys);
                double realAntal = 00, realVinst = 00, realForlust = 00;
                double fBelopp = 0, OmkPris = 0;
                string currency = "";
                foreach (DataRow Row in Rows)
                {
                    // För K4 med flera värdepappersslag uppdelad på sidor
                    if (currency != Row[2].ToString())
                    {
                        // Totals restart whenever column 2 differs from the previous row's value.
                        // Because rows are sorted by name, date and time, equal column 2 values
                        // that are not next to each other start over.
                        currency = Row[2].ToString();
                        realAntal = 0;
                        fBelopp = 0;
                        realVinst = 0;
                        realForlust = 0;
                        OmkPris = 0;
                    }
                    DataRow datarow = K4DataTable.NewRow();
                    // Column 6 is the quantity, parsed with the current culture.
                    double Kvant = double.Parse(Row[6].ToString());
                    double Belopp = 0;
                    string BelSt = "";
                    // The amount from column 12 is read only when the type is exactly "Köp" and
                    // column 12 is not empty; every other row keeps 0.
                    if ((Row[4].ToString() == "Köp") && (Row[12].ToString() != ""))
                    {
                        Belopp = double.Parse(Row[12].ToString());
                    }
                    BelSt = FormatString.SetNoOfDecimals(Belopp.ToString(), 2);
                    // The test here is Contains, so any type containing "Köp" counts as a buy,
                    // even one whose amount stayed 0 above.
                    if (Row[4].ToString().Contains("Köp") == true)
                    {
                        realAntal += Kvant;
                        // After a buy, realVinst and realForlust both hold the total cost so far.
                        realVinst = realForlust + Belopp;
                        realForlust += Belopp;
                        // Löpande genomsnitt vid köp av aktien
                        OmkPris = realForlust / realAntal;
                        BelSt = FormatString.SetNoOfDecimals(BelSt, 2);
                    }
                    else
                    {
                        // Försäljning ska för omkbelopp istället för Förlust
                        BelSt = "";
                        // A sale takes quantity times average cost off both totals and leaves the
                        // average as it is. Selling 5 at an average of 120 takes off 600, leaving
                        // 15 shares and a total of 1800.
                        realAntal -= Kvant;
                        fBelopp = Kvant * OmkPris;
                        // Förlust blir omkostnad vid försäljning
                        realVinst -= fBelopp;
                        realForlust -= fBelopp;
                        // The sale row shows negative values, for example -5 and -600.
                        fBelopp = -fBelopp;
                        Kvant = -Kvant;
                    }
                    // Source columns 3, 4, 0 and 2 are copied as stored; columns 2 to 7 are
                    // formatted to two decimals.
                    datarow[0] = Row[3];
                    datarow[1] = Row[4];
                    datarow[2] = FormatString.SetNoOfDecimals(Kvant.ToString(), 2);
                    datarow[3] = FormatString.SetNoOfDecimals(realAntal.ToString(), 2);
                    datarow[4] = BelSt;
                    // Zero values are left blank instead of showing 0.00.
                    datarow[5] = (fBelopp != 0 ? FormatString.SetNoOfDecimals(fBelopp.ToString(), 2) : "");
                    datarow[6] = (realVinst != 0 ? FormatString.SetNoOfDecimals(realVinst.ToString(), 2) : "");
                    datarow[7] = (OmkPris != 0 ? FormatString.SetNoOfDecimals(OmkPris.ToString(), 2) : "");
                    datarow[8] = Row[0];
                    datarow[9] = Row[2];

                    K4DataTable.Rows.Add(datarow);
                }
                return K4DataTable;
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel vid utskrift av Transaktioner.");
                return null;
            }
        }
        #region Textfield handling

        /// <summary>
        /// Does nothing when there is no ActiveForm. The exact type test skips subclasses. Removing
        /// a handler before adding it means repeated calls leave one subscription, not several.
        /// </summary>
        public void DataGridElement_Initialized(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (WinSkattMain.Instance.ActiveForm == null)
                return;

            if (sender.GetType() == typeof(TextBox))
            {
                TextBox textBox = sender as TextBox;
                WinSkattMain.Instance.ActiveForm.SetupDataGridTextboxEvents(textBox);
                textBox.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocus);
                textBox.GotFocus += new RoutedEventHandler(DataGridTextBox_GotFocus);
                textBox.LostFocus -= new RoutedEventHandler(DataGridTextBox_LostFocus);
                textBox.LostFocus += new RoutedEventHandler(DataGridTextBox_LostFocus);
            }
            if (sender.GetType() == typeof(TextBlock))
            {
                TextBlock textBlock = sender as TextBlock;
                textBlock.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocus);
                textBlock.GotFocus += new RoutedEventHandler(DataGridTextBox_GotFocus);
            }
            if (sender.GetType() == typeof(ComboBox))
            {
                ComboBox comboBox = sender as ComboBox;
                comboBox.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocus);
                comboBox.GotFocus += new RoutedEventHandler(DataGridTextBox_GotFocus);
            }
        }

        /// <summary>
        /// Undoes what DataGridElement_Initialized set up, under the same ActiveForm and exact-type
        /// checks.
        /// </summary>
        public void DataGridElement_Unloaded(object sender, RoutedEventArgs e)
        {
            if (WinSkattMain.Instance.ActiveForm == null)
                return;

            if (sender.GetType() == typeof(TextBox))
            {
                TextBox textBox = sender as TextBox;
                WinSkattMain.Instance.ActiveForm.ClearDataGridTextboxEvents(textBox);
                textBox.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocus);
                textBox.LostFocus -= new RoutedEventHandler(DataGridTextBox_LostFocus);
            }
            if (sender.GetType() == typeof(TextBlock))
            {
                TextBlock textBlock = sender as TextBlock;
                textBlock.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocus);
            }
            if (sender.GetType() == typeof(ComboBox))
            {
                ComboBox comboBox = sender as ComboBox;
                comboBox.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocus);
            }
        }

        /// <summary>
        /// Focus in datagrid text box element
        /// </summary>
        void DataGridTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// LostFocus in datagrid text box element
        /// </summary>
        void DataGridTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        public void DeleteRow(object sender, RoutedEventArgs e)
        {
        }

        public void ChangeDetails(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        public void Print(object sender, RoutedEventArgs e)
        {
        }

        public void DataGridContextMenuOpen(object sender, RoutedEventArgs e)
        {
        }

        #region TextBox Events

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Selected field and the keyboard events and translates into Keyboard actions 
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion
        #region Main Program Events


        /// <summary>
        /// The flag is cleared before Close, both here and in Avbryt.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            WinSkattMain.Instance.IsK4DialogOpen = false;

            this.Close();

        }
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            WinSkattMain.Instance.IsK4DialogOpen = false;

            this.Close();

        }
        #endregion
    }
}
