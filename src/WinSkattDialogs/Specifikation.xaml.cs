/*
 * Shows a specification for one security as a grid of its transactions, each annotated with
 * running totals computed from the shared "Transaktioner" table, and lets the user edit, toggle,
 * delete, inspect and print those transactions. GetAllSortedTransactions is the calculation
 * engine: it filters and sorts the transaction rows, walks them once per security while keeping a
 * running holding, remaining cost and average cost, and writes one display row per transaction
 * into SpecificationtDataTable. Every edit handler writes straight into TransaktionerTable, calls
 * AcceptChanges, then rebuilds the grid through InitSpecifikationList or Initialize, which also
 * reloads an open K4 dialog. Callers set the static Beteckning and Depa before calling Open, and
 * read Cancel after the modal dialog returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CoreCommonTypes;
using CoreFileSerializer;
using CoreFormModel;
using CoreSharedResources.Dialogs;
using static WinSkattDialogs.GeneralDialogFunctions;
using GeneralFormsInit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WinSkattMainClass;
using DialogInitializeManager = CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager;

namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for Specifikation.xaml
    /// </summary>
    public partial class Specifikation : Window
    {
        /// <summary>
        /// Stays true unless the user closes with Ok; reset to true by every new instance so a
        /// stale false from an earlier dialog is not read back.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// Name of the security being specified; used as the name filter, in the title, and as the
        /// key for holding checks and printing.
        /// </summary>
        public static string Beteckning = "";
        public static string Depa = "";
        public static string Typ = "";
        public static string ISIN = "";
        /// <summary>
        /// Holds the table object returned by the table model, so edits made through it change the
        /// application's transaction data directly.
        /// </summary>
        public static DataTable TransaktionerTable;
        /// <summary>
        /// Replaced with a new DataTable on every SetUpSpecificationtDataTable call; grid bindings
        /// created earlier keep the previous instance.
        /// </summary>
        public static DataTable SpecificationtDataTable;

        public Specifikation()
        {
            InitializeComponent();
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {          
            // Registers the window with the shared dialog manager once it has loaded; the zoom
            // manager is deinitialized again in WindowClosed.
            DialogInitializeManager.Add(this);
        }
        
        void WindowInitialized(object sender, EventArgs e)
        {
            // Makes the newest window owned by the main window the owner, so this dialog stacks
            // above any dialog already open; with none open the main window owns it.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }
        
        private void WindowClosed(object sender, EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Builds the grid before ShowDialog, so Beteckning and Depa must already be set; the call
        /// blocks until the dialog closes.
        /// </summary>
        public static void Open()
        {
            var dlg = new WinSkattDialogs.Specifikation();
            dlg.Initialize();
            dlg.ShowDialog();
        }

        /// <summary>
        /// Creates a fresh eleven-column, all-string table; the column order is what other code
        /// indexes into, e.g. index 8 is GUID and index 1 is Handelse.
        /// </summary>
        public static void SetUpSpecificationtDataTable()
        {
            SpecificationtDataTable = new DataTable("Specifikation");

            //Namn på kolumnerna.
            string[] columnNames = { "Datum", "Handelse", "Antalaktier", "Totantalaktier", "Anskaffningspris", "Utnyttjatanskaffningsvarde", "Totaltoutnyttjatanskaffningsvardeforkvarvarandevardepapper", "Genomsnittligtanskaffningsvarde", "GUID", "Namn", "Typ"};

            //Kolumnernas typ.
            Type[] columnType = { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) };

            // Both arrays have eleven entries and are paired by index, so a column added to one
            // must be added to the other.
            for (int i = 0; i < columnType.Length; i++)
            {
                SpecificationtDataTable.Columns.Add(columnNames[i], columnType[i]);
            }

            SpecificationtDataTable.AcceptChanges();            
        }

        /// <summary>
        /// Makes sure the security tables exist, then takes the transaction table, sets the title
        /// and rebuilds the grid for Beteckning; LostFocus also calls it to refresh after an edit.
        /// </summary>
        void Initialize() 
        {
            if (WinSkattMain.Instance.TableModel.GetTable("Vardepapper") == null)
            {
                WinSkattMain.Instance.CreateVardePapperTables();
            }

            //Hämta tabellen "Transaktioner"
            TransaktionerTable = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
            
            Title = "Specifikation för " + Beteckning;


            SetUpSpecificationtDataTable();

            InitSpecifikationList(Beteckning);
            
            
        }
        
        /// <summary>
        /// Toggles the chosen transaction between buy and sell: a row shown as Köp becomes Sälj and
        /// loses its column 12 amount, and any other type becomes Köp.
        /// </summary>
        void HandelseComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo box's DataContext is its grid row, so selecting it first makes the edited
            // row the selected item that the rest of the method reads.
            SpecifikationList.SelectedItem = (sender as ComboBox).DataContext;

            //Kolla att man har en transaktion valt
            if (SpecifikationList.SelectedItem == null) return;

            DataRowView dv = SpecifikationList.SelectedItem as DataRowView;

            //Hitta transaktionsraden
            string filter = "GUID LIKE '" + dv[8].ToString() + "'";
            DataRow[] rows = Specifikation.TransaktionerTable.Select(filter, "");

            if (rows.Length == 1)
            {
                DataRow row = rows[0];
                
                //Ändra i tabellen med transaktioner
                if (dv[1].ToString() == "Köp" ? true : false)
                {
                    row[4] = "Sälj";
                    row[12] = "";
                }
                else
                {
                    row[4] = "Köp";
                }

                // Commits so the table has no pending changes before the grid is recomputed from
                // it.
                Specifikation.TransaktionerTable.AcceptChanges();

                InitSpecifikationList(Beteckning);

                e.Handled = true;
            }
        }

        void SpecifikationList_Loaded(object sender, RoutedEventArgs e)
        {          
            SpecifikationList.SelectedIndex = -1;
        }

        /// <summary>
        /// Rebinds the grid to a newly computed table for the given name; clearing DataContext
        /// first forces the grid to drop the old binding even if it would otherwise see no change.
        /// </summary>
        void InitSpecifikationList(string Namn = "")
        {
            SpecifikationList.UpdateLayout();
            
            SpecificationtDataTable.Rows.Clear();

            SpecifikationList.DataContext = null;
            SpecifikationList.DataContext = GetAllSortedTransactions(Namn);
            SpecifikationList.SelectionMode = DataGridSelectionMode.Single;

            SpecifikationList.UpdateLayout();

            // Keeps an open K4 dialog in step with the changed transactions.
            if (WinSkattMain.Instance.IsK4DialogOpen)
            {
                WinSkattMain.Instance.ActiveK4Dialog.Reload();
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted DataTable filter literal; for
        /// example O'Brien becomes O''Brien.
        /// </summary>
        static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Recomputes the display table from the transaction rows that match the name and depot
        /// filter, sorted by Namn, Datum and Tid, and returns it. With checkejK4 true, rows whose
        /// depot appears in the Depa table's flagged list are left out.
        /// </summary>
        public static DataTable GetAllSortedTransactions(string Namn = "", bool checkejK4 = false)
        {
            SetUpSpecificationtDataTable();

            if (WinSkattMain.Instance.TableModel.GetTable("Vardepapper") == null)
            {
                WinSkattMain.Instance.CreateVardePapperTables();
            }

            TransaktionerTable = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");

            SpecificationtDataTable.Rows.Clear();

            // Remove % sign if there
            Depa = WinSkattMain.GetDepaWithOutProcentSign(Depa);

            if (WinSkattMain.Instance.ActiveForm != null)
            {
                // With no name given, the depot filter is only kept when the active form has
                // FormNo 750; otherwise, and when no form is active, every depot is shown.
                if (Namn == "" && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo != 750)
                {
                    Depa = "Visa alla depåer";
                }
            }
            else
            {
                Depa = "Visa alla depåer";
            }

            // The leading space is harmless in a DataTable filter; this clause is dropped below
            // for the "show all" and "All" depot values.
            string filter = " Depa LIKE '" + EscapeFilterValue(Depa) + "'";

            string filter2 = "";

            if (Depa.Contains("Visa alla depåer"))
            {
                filter = "";
            }

            if (Depa == "All") 
            {
                filter = "";
            }

            // Combines the clauses; for example Namn "ABC" and Depa "ISK" give Namn LIKE 'ABC' AND
            // Depa LIKE 'ISK', and an empty Namn leaves only the depot clause, or no filter at
            // all.
            if (Namn != "")
            {
                if (filter != "")
                {
                    filter2 = "Namn LIKE '" + EscapeFilterValue(Namn) + "' AND " + filter;
                }
                else
                {
                    filter2 = "Namn LIKE '" + EscapeFilterValue(Namn) + "'";
                }
            }
            else
            {
                filter2 = filter;
            }

            string sort = "Namn ASC, Datum ASC, Tid ASC";

            DataRow[] rows = null;

            // If the filter expression cannot be evaluated a message is shown and rows stays null,
            // so the method returns an empty table instead of throwing.
            try
            {
                rows = Specifikation.TransaktionerTable.Select(filter2, sort);
            }
            catch
            {

                QuickMessage.Show("Fel vid utskrift av Transaktioner.");
            }

            // Running state for the current security: m_total_Rows is the holding,
            // m_Realisationsforlust the remaining cost of that holding, m_dGSP the average cost
            // per share, and m_dAvyttringsbelopp the cost used by the current row.
            double m_total_Rows = 0;
            double m_dAvyttringsbelopp = 0;
            double m_Realisationsforlust = 0;
            double m_dGSP = 0;
            string purchaseDate = "";
            string earlierNoOfRows = "";

            string earlierStock = "";

            List<string> ReportedStocks = new List<string>();

            DataTable DepaTable = WinSkattMain.Instance.TableModel.GetTable("Depa");

            // Builds the list of depots whose third column is "true", in the same text form as a
            // transaction's depot: first column "50" and second "Konto" give "Konto 50%", and an
            // empty first column gives just "Konto".
            for (int i = 0; i < DepaTable.Rows.Count; i++)
            {
                if (DepaTable.Rows[i][2].ToString() == "true")
                {
                    string Depa2 = DepaTable.Rows[i][0].ToString() + "_" + DepaTable.Rows[i][1].ToString();
                    string[] SplitDepa = Depa2.Split('_');
                    if (Depa2 != "")
                    {
                        if (SplitDepa[0] != "")
                        {
                            Depa2 = SplitDepa[1] + " " + SplitDepa[0] + "%";
                        }
                        else
                        {
                            Depa2 = SplitDepa[1];
                        }
                    }

                    ReportedStocks.Add(Depa2);

                }
            }


            if (rows != null)
            {
                foreach (DataRow row in rows)
                {
                    // The non-short-circuit & still evaluates Contains, but rows are skipped only
                    // when checkejK4 is true.
                    if (ReportedStocks.Contains(row[9].ToString()) & checkejK4)
                    {
                        continue;
                    }

                    // Rows are sorted by Namn, so each security's rows come together; a change of
                    // name in column 2 restarts all running totals. When every depot is shown,
                    // rows for one name from different depots share one set of totals.
                    if (earlierStock != row[2].ToString())
                    {
                        earlierStock = row[2].ToString();
                        m_total_Rows = 0;
                        m_Realisationsforlust = 0;
                        m_dGSP = 0;
                        m_dAvyttringsbelopp = 0;
                    }

                    // Dots are turned into commas before parsing the quantity in column 6; column
                    // 12 is the row's amount and column 13 the amount used by "Split kombinerad
                    // med inlösen".
                    double AntalAktierOrg = FormatString.StringToDouble(row[6].ToString().Replace(".", ","));
                    double m_dSportfolj = FormatString.StringToDouble(row[12].ToString());
                    double SePack = FormatString.StringToDouble(row[13].ToString());

                    // Column 32 is read as a percentage: 100 gives 1, 50 gives 0.5, and an empty,
                    // unparsable, zero or negative value leaves the factor at 1, because a failed
                    // TryParse sets it to 0 and only positive results are kept.
                    double unitPriceMultiplier = 1; 
                    //= 1 kulörta värdepapper
                    double.TryParse(row.ItemArray[32].ToString(), out unitPriceMultiplier);
                    unitPriceMultiplier = unitPriceMultiplier / 100 > 0 ? unitPriceMultiplier / 100 : 1;
                    

                    purchaseDate = row[3].ToString();

                    //Buy
                    if (String.Compare(row[4].ToString(), "Köp") == 0 || String.Compare(row[4].ToString(), "Split") == 0 || String.Compare(row[4].ToString(), "Avknoppning") == 0 || String.Compare(row[4].ToString(), "N") == 0 || String.Compare(row[4].ToString(), "IB") == 0||String.Compare(row[4].ToString(), "Fondemission") == 0 ||String.Compare(row[4].ToString(), "Split kombinerad med inlösen") == 0 && (Namn.Contains("Inlösen") || row[2].ToString().Contains("Inlösen")))
                    {
                        // Splits keep their sign so a negative split lowers the holding; all other
                        // acquisitions use the absolute quantity.
                        if (!row[4].ToString().Contains("Split"))
                        {
                            AntalAktierOrg = Math.Abs(AntalAktierOrg) * unitPriceMultiplier;
                            m_dSportfolj = m_dSportfolj * unitPriceMultiplier;
                        }
                        else {
                            AntalAktierOrg = AntalAktierOrg * unitPriceMultiplier;
                            m_dSportfolj = m_dSportfolj * unitPriceMultiplier;

                        }

                        // A holding that had reached zero starts again with no cost and no
                        // average, so an earlier position does not carry into a new one.
                        if (m_total_Rows == 0)
                        {
                            m_Realisationsforlust = 0;
                            m_dGSP = 0;
                        }
                        
                        m_total_Rows = m_total_Rows + AntalAktierOrg;
                        m_total_Rows = CTMath.RoundDecimals(4, m_total_Rows);

                        if (m_total_Rows != 0)
                        {
                            // Ordinary case, e.g. buying 10 for 1000 gives average (0 + 1000) / 10
                            // = 100, then 10 more for 1400 gives (1000 + 1400) / 20 = 120 with
                            // remaining cost 2400. An Avknoppning with zero quantity instead sets
                            // the remaining cost to its own amount and the average to that amount
                            // over the holding, rounded to 2 decimals.
                            if (row[4].ToString() != "Avknoppning" || AntalAktierOrg != 0)
                            {
                                m_dGSP = Math.Round(((m_Realisationsforlust + m_dSportfolj) / m_total_Rows), 3);
                                m_Realisationsforlust = m_Realisationsforlust + m_dSportfolj;
                            }
                            else
                            {
                                m_dGSP = Math.Round((m_dSportfolj / m_total_Rows), 2);
                                m_Realisationsforlust = m_dSportfolj;
                            }
                        }

                        m_dAvyttringsbelopp = 0;

                    }
                    //Sell
                    else if (String.Compare(row[4].ToString(), "Sälj") == 0 || String.Compare(row[4].ToString(), "Split kombinerad med inlösen") == 0)
                    {
                        // A sale of zero shares is skipped entirely and gets no display row.
                        if (row[4].ToString() == "Sälj" && AntalAktierOrg == 0) continue;

                        AntalAktierOrg = Math.Abs(AntalAktierOrg) * unitPriceMultiplier;


                        // When the sale exceeds the holding, GetAveragePurchasePrice sets the used
                        // cost from the acquisitions that follow the matching row, and average and
                        // remaining cost then restart at zero.
                        if (m_total_Rows - AntalAktierOrg < 0)
                        {
                            GetAveragePurchasePrice(ref m_dGSP, ref (m_dAvyttringsbelopp), row, rows, ref earlierNoOfRows);
                            m_dGSP = 0;
                            m_Realisationsforlust = 0;
                        } 
                        else {
                            // A Sälj uses quantity times average, e.g. 5 × 120 = 600, leaving
                            // 1800. A combined split and redemption uses column 13 as the used
                            // cost and recomputes the average over what is left, e.g. (2400 − 500)
                            // / (20 − 5) ≈ 126.67.
                            if (row[4].ToString() == "Sälj")
                            {
                                m_dAvyttringsbelopp = AntalAktierOrg * m_dGSP;
                            }
                            else 
                            {
                                m_dAvyttringsbelopp = SePack;
                                m_dGSP = (m_Realisationsforlust - m_dAvyttringsbelopp) / (m_total_Rows - AntalAktierOrg);
                            }
                            m_Realisationsforlust = m_Realisationsforlust - m_dAvyttringsbelopp;

                        }

                        // The holding is rounded to 4 decimals so repeated fractional trades do
                        // not leave tiny remainders.
                        m_total_Rows = m_total_Rows - AntalAktierOrg;
                        m_total_Rows = CTMath.RoundDecimals(4, m_total_Rows);
                        m_total_Rows = CTMath.PosValue(m_total_Rows);

                        //bugg visade kvar 0.67
                        if (m_total_Rows == 0)
                        {
                            if (m_Realisationsforlust > 0)
                            {
                                m_dAvyttringsbelopp = m_dAvyttringsbelopp + m_Realisationsforlust;

                            }
                            else
                            {
                                m_dAvyttringsbelopp = m_dAvyttringsbelopp + m_Realisationsforlust;
                            }
                            m_Realisationsforlust = 0;
                        }
                    }

            
                    // Quantities are shown with 4 decimals unless form 750's popup setting picks 2
                    // or 0 decimals; 0 is checked last, so it wins if both report true.
                    int digits = 4;
                    bool useTwoDecimalsInt = WinSkattMain.Instance.AppData.GetContextPopupButtonStatus(750, 1, "rbHamtaVardenFranBilaga", 2);
                    bool useZeroDecimalsInt = WinSkattMain.Instance.AppData.GetContextPopupButtonStatus(750, 1, "rbHamtaVardenFranBilaga", 1);

                    if (useTwoDecimalsInt) digits = 2;
                    if (useZeroDecimalsInt) digits = 0;

                    string AntalAktierString = FormatString.SetNoOfDecimals(AntalAktierOrg.ToString().ToString(), 4);
                    string m_total_RowsString = FormatString.SetNoOfDecimals(m_total_Rows.ToString().ToString(), 4);

                    if (useTwoDecimalsInt || useZeroDecimalsInt) 
                    {
                        AntalAktierString = CTMath.RoundDecimals(digits, FormatString.StringToDouble(AntalAktierString)).ToString();
                        AntalAktierString = FormatString.SetNoOfDecimals(AntalAktierString, digits);

                        m_total_RowsString = CTMath.RoundDecimals(digits, FormatString.StringToDouble(m_total_RowsString)).ToString();
                        m_total_RowsString = FormatString.SetNoOfDecimals(m_total_RowsString, digits);
                    }
                     

                    //bind table
                    DataRow tableRow = Specifikation.SpecificationtDataTable.NewRow();

                    tableRow[0] = purchaseDate;
                    tableRow[1] = row[4];
                    tableRow[2] = AntalAktierString.ThousandSeparator();
                    tableRow[3] = m_total_RowsString.ThousandSeparator();
                    tableRow[4] = (m_dSportfolj != 0 ? FormatString.SetNoOfDecimals(FormatString.DoubleToString(m_dSportfolj), 2).ThousandSeparator() : "");
                    tableRow[5] = (m_dAvyttringsbelopp != 0 ? FormatString.SetNoOfDecimals(FormatString.DoubleToString(m_dAvyttringsbelopp), 2).ThousandSeparator() : "");
                    tableRow[6] = (m_Realisationsforlust != 0 ? FormatString.SetNoOfDecimals(FormatString.DoubleToString(m_Realisationsforlust), 2).ThousandSeparator() : "");
                    tableRow[7] = (m_dGSP != 0 ? FormatString.SetNoOfDecimals(FormatString.DoubleToString(Math.Round(m_dGSP, 2)),2).ThousandSeparator() : "");
                    // GUID, name and type are copied from the transaction row so the edit handlers
                    // can find it again through column 8.
                    tableRow[8] = row[0];
                    tableRow[9] = row[2];
                    tableRow[10] = row[8];

                    SpecificationtDataTable.Rows.Add(tableRow);
                   
                }
            }

            return SpecificationtDataTable;
        }

        //Hjälpmetod till PrintSpecification(). Returnerar genomsnittligt anskaffningspris för en viss rad vid en Split.
        public static void GetAveragePurchasePrice(ref double genomsnittligtAnskPris, ref double utnyttjatAnskVarde, DataRow currentRow, DataRow[] sortedRows, ref string purchaseDate)
        {
            string currentRowDate = currentRow[0].ToString();
            bool dateFound = false;

            double totalTidigarefordelSum = 0;
            double totalTidigareSum = 0;

            foreach (DataRow row in sortedRows)
            {
                if (currentRowDate == row[0].ToString() && dateFound == false)
                {
                    dateFound = true;
                    totalTidigarefordelSum = 0;
                    totalTidigareSum = 0;
                    genomsnittligtAnskPris = 0;
                }
                else
                {
                    if (dateFound == true) // precis som "köp" i rutin.
                    {
                        double TIDIGARERESKP = FormatString.StringToDouble(row[6].ToString().Replace(".", ","));
                        double m_dSportfoljKop = 0; //Anskaffningsvärdet från resultatet
                        
                        string initialVärde = "";

                        //Tidigare värden i trading.post visar ibland på 1375 isället för ett värde
                        //med decimaler, exempelt: 13,7538
                        if (row[4].ToString() == "Köp" && row[12].ToString() != "")
                        {
                            m_dSportfoljKop = double.Parse(row[12].ToString());
                        }

                        initialVärde = FormatString.SetNoOfDecimals(m_dSportfoljKop.ToString(), 4);
                        purchaseDate = row[3].ToString();
                   

                        if (row[4].ToString().Contains("Köp") || row[4].ToString().Contains("Fondemission"))
                        {
                            totalTidigarefordelSum = totalTidigarefordelSum + TIDIGARERESKP;

                            totalTidigareSum = totalTidigareSum + m_dSportfoljKop;

                            genomsnittligtAnskPris = totalTidigareSum / totalTidigarefordelSum;
                            utnyttjatAnskVarde = TIDIGARERESKP * genomsnittligtAnskPris;

                            initialVärde = FormatString.SetNoOfDecimals(initialVärde,4);
                        }
                        else
                        {
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Wires focus handlers onto grid cell controls as they are created; removing each handler
        /// before adding it keeps it attached once even when a control is reused.
        /// </summary>
        public void DataGridElement_Initialized(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender.GetType() == typeof(TextBox))
            {
                TextBox dataGridTextBox = sender as TextBox;

                //Set up textbox properties, but do not clear another controls events if the same textbox object is there
                WinSkattMain.Instance.AnyForm.SetupDataGridTextboxEvents(dataGridTextBox);

                dataGridTextBox.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocus);
                dataGridTextBox.GotFocus += new RoutedEventHandler(DataGridTextBox_GotFocus);
                dataGridTextBox.LostFocus -= new RoutedEventHandler(DataGridTextBox_LostFocus);
                dataGridTextBox.LostFocus += new RoutedEventHandler(DataGridTextBox_LostFocus);

            }

            if (sender.GetType() == typeof(TextBlock))
            {
                TextBlock dataGridTextBlock = sender as TextBlock;
                dataGridTextBlock.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocus);
                dataGridTextBlock.GotFocus += new RoutedEventHandler(DataGridTextBox_GotFocus);
            }

            if (sender.GetType() == typeof(ComboBox))
            {
                ComboBox dataGridComboBox = sender as ComboBox;
                dataGridComboBox.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocus);
                dataGridComboBox.GotFocus += new RoutedEventHandler(DataGridTextBox_GotFocus);
            }

        }

        /// <summary>
        /// Undoes what DataGridElement_Initialized attached, so unloaded cells no longer call back
        /// into the dialog.
        /// </summary>
        public void DataGridElement_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender.GetType() == typeof(TextBox))
            {
                TextBox dataGridTextBox = sender as TextBox;

                //Remove events
                WinSkattMain.Instance.AnyForm.ClearDataGridTextboxEvents(dataGridTextBox);

                dataGridTextBox.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocus);
                dataGridTextBox.LostFocus -= new RoutedEventHandler(DataGridTextBox_LostFocus);
            }

            if (sender.GetType() == typeof(TextBlock))
            {
                TextBlock dataGridTextBlock = sender as TextBlock;
                dataGridTextBlock.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocus);
            }

            if (sender.GetType() == typeof(ComboBox))
            {
                ComboBox dataGridComboBox = sender as ComboBox;
                dataGridComboBox.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocus);
            }
        }

        /// <summary>
        /// Focusing a cell selects its row; a combo box only gets the selection-change handler once
        /// it has focus, which keeps the grid's own initial selection from toggling a transaction.
        /// </summary>
        void DataGridTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender.GetType() == typeof(TextBox))
            {
                SpecifikationList.SelectedItem = (sender as TextBox).DataContext;
            }

            if (sender.GetType() == typeof(TextBlock))
            {
                SpecifikationList.SelectedItem = (sender as TextBlock).DataContext;
            }

            if (sender.GetType() == typeof(ComboBox))
            {
                (sender as ComboBox).SelectionChanged -= new SelectionChangedEventHandler(HandelseComboBox_SelectionChanged);
                (sender as ComboBox).SelectionChanged += new SelectionChangedEventHandler(HandelseComboBox_SelectionChanged);
            }
        }

        /// <summary>
        /// Writes an edited grid row back to its transaction: column 3 gets the date, column 4 the
        /// type, column 6 the quantity and column 12 the amount, then the whole dialog is rebuilt
        /// through Initialize.
        /// </summary>
        void DataGridTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            SpecifikationList.SelectedItem = (sender as TextBox).DataContext;

            //Kolla att man har en transaktion valt
            if (SpecifikationList.SelectedItem == null) return;

            DataRowView dv = SpecifikationList.SelectedItem as DataRowView;

            if (dv == null) return;

            //Hitta transaktionsraden
            string filter = "GUID LIKE '" + dv[8].ToString() + "'";
            DataRow[] rows = Specifikation.TransaktionerTable.Select(filter, "");

            if (rows.Length == 1)
            {
                DataRow row = rows[0];

                row[0] = dv[8];
                row[3] = dv[0];
                row[4] = dv[1];

                // Column 7 is the current courtage, used below to work out the price per share.
                Double antal = FormatString.StringToDouble(row[7].ToString());

                // A negative entered quantity marks a combined split; the magnitude is what gets
                // compared with the holding.
                bool isSplitKomb = FormatString.StringToDouble(dv[2].ToString()) < 0 ? true : false;
                double noOfShares = Math.Abs(FormatString.StringToDouble(dv[2].ToString()));


                // Holding of Beteckning in Depa at this transaction, as reported by GetNoOfShares.
                double antalaktieragiltiga = WinSkattMain.Instance.GetNoOfShares(Beteckning, Depa, row[0].ToString(), "");

                // A sale larger than that holding is refused; for splits the check applies only
                // when the quantity is negative, because && binds tighter than ||. The grid cell
                // is reset to the stored quantity and nothing is written.
                if((antalaktieragiltiga < noOfShares && dv[1].ToString().Contains("Sälj")) || (antalaktieragiltiga < noOfShares && dv[1].ToString().Contains("Split")) && isSplitKomb)
                {
                    QuickMessage.Show("För högt antal angivet.\n Ditt nuvarande innehav vid detta tillfälle är "+antalaktieragiltiga.ToString()+" st.\nAktielån/blankning så är detta inte tillåtet i denna versionen.", Beteckning, QuickMessage.Type.OK, QuickMessage.Image.Warning, false, "");
                    dv[2] = row[6];

                    return;
                }



                // For a purchase the price per share is recomputed as (amount − courtage) /
                // quantity, e.g. (1010 − 10) / 10 gives 100.00.
                if (dv[1].ToString().Contains("Köp"))
                {
                    double summa = FormatString.StringToDouble(dv[4].ToString());
                    double antal2 = FormatString.StringToDouble(dv[2].ToString());

                    row[5] = FormatString.SetNoOfDecimals(((summa - antal) / antal2).ToString(), 2);
                }

                row[6] = dv[2];
                row[12] = dv[4];

                Specifikation.TransaktionerTable.AcceptChanges();

                Initialize();

            }
        }

        /// <summary>
        /// After confirmation, deletes the current transaction. Removing a Köp or IB row is refused
        /// when its quantity exceeds the current holding, so the remaining holding cannot go
        /// negative.
        /// </summary>
        public void DeleteRow(object sender, RoutedEventArgs e)
        {

            QuickMessage.ReturnValue result = QuickMessage.Show("Vill du ta bort angiven transaktion?", "Ta bort", QuickMessage.Type.YesNo, QuickMessage.Image.Alert, false, "");

            if (result == QuickMessage.ReturnValue.Yes)
            {
                DataRowView dv = SpecifikationList.CurrentItem as DataRowView;

                // The depot for the holding check is read from the active form's field and
                // stripped of its percent sign, not taken from the static Depa.
                string Depa2 = WinSkattMain.Instance.ActiveForm.GetXField(750000003);

                double antalaktieragiltiga = WinSkattMain.Instance.GetNoOfShares(dv[9].ToString(), WinSkattMain.GetDepaWithOutProcentSign(Depa2), "", "");

                double antal = 0;

                Double.TryParse(dv[2].ToString(), out antal);

                if (dv[1].ToString() == "Köp" || dv[1].ToString() == "IB")
                {
                    if (antal > antalaktieragiltiga)
                    {
                        QuickMessage.Show("Om du tar bort denna transaktion kommer ditt innehav att bli negativt vilket ej är tillåtet.", "Ta bort", QuickMessage.Type.OK, QuickMessage.Image.Warning, false, "");
                        return;
                    }
                }

                string filter = "GUID LIKE '" + dv[8].ToString() + "'";
                DataRow[] rows = Specifikation.TransaktionerTable.Select(filter, "");

                if (rows.Length == 1)
                {
                    DataRow row = rows[0];

                    // Rows.Remove drops the row from the table, and the grid is recomputed without
                    // it; the first remaining item then becomes current.
                    Specifikation.TransaktionerTable.Rows.Remove(row);

                    Specifikation.TransaktionerTable.AcceptChanges();

                    InitSpecifikationList(Beteckning);

                    e.Handled = true;

                    if (SpecifikationList.Items.Count > 0)
                        SpecifikationList.CurrentItem = SpecifikationList.Items[0];
                }
            }
        }

        /// <summary>
        /// Loads the selected transaction into the static fields of the edit dialog and opens it
        /// modally: AvknoppningDlg for an Avknoppning, otherwise AktierKopSaljDlg. The grid is
        /// rebuilt afterwards so any saved change shows.
        /// </summary>
        public void ChangeDetails(object sender, RoutedEventArgs e)
        {
            string namn = "";

            //Hämta GUID för vald rad
            string GUID = (SpecifikationList.SelectedItem as DataRowView)[8].ToString();

            //Hitta transaktionsraden
            string filter = "GUID LIKE '" + GUID + "'";
            DataRow[] rows = Specifikation.TransaktionerTable.Select(filter, "");

            if (rows.Length == 1)
            {
                DataRow row = rows[0];

                //Fyll i statiska variabler i dialogen
                AktierKopSaljDlg.GUID = row[0].ToString();
                AktierKopSaljDlg.Isin = row[1].ToString();
                AktierKopSaljDlg.Namn = row[2].ToString();
                AktierKopSaljDlg.Datum = row[3].ToString();
                AktierKopSaljDlg.TransaktionsTyp = row[4].ToString();
                AktierKopSaljDlg.PrisSt = FormatString.SetNoOfDecimals(row[5].ToString(), 2);
                AktierKopSaljDlg.Courtage = row[7].ToString() != "" ? FormatString.SetNoOfDecimals(row[7].ToString(), 2) : "";
                AktierKopSaljDlg.Typ = row[8].ToString();
                AktierKopSaljDlg.Depa = row[9].ToString();
                AktierKopSaljDlg.Tidpunkt = row[10].ToString();
                AktierKopSaljDlg.Kommentar = FileSerializer.Constants.FixNewlineSigns(row[11].ToString());

                // Minus signs are stripped from every type except Split, whose sign carries
                // meaning; dots become commas and 4 decimals are kept.
                if (AktierKopSaljDlg.TransaktionsTyp != "Split")
                {
                    //Ta bort minus omkastning. trading.post
                    AktierKopSaljDlg.Antal = FormatString.SetNoOfDecimals(row[6].ToString().Replace("-", "").Replace(".", ","), 4);
                }
                else
                {
                    AktierKopSaljDlg.Antal = FormatString.SetNoOfDecimals(row[6].ToString().Replace(".", ","), 4);
                }


                namn = AktierKopSaljDlg.Namn;

                //Inläsningsformatering
                //Pris/st
                double pris = FormatString.StringToDouble(AktierKopSaljDlg.PrisSt);

                //Antal
                double antal = FormatString.StringToDouble(AktierKopSaljDlg.Antal);

                //Courtage
                double courtage = FormatString.StringToDouble(AktierKopSaljDlg.Courtage);

                //Summan (behåll befintlig)
                double summa = FormatString.StringToDouble(AktierKopSaljDlg.Summa);

                // The sum is price times quantity plus courtage for a purchase and minus courtage
                // otherwise, e.g. 100 × 10 with courtage 15 gives 1015.00 or 985.00.
                if (AktierKopSaljDlg.TransaktionsTyp == "Köp")
                {
                    AktierKopSaljDlg.Summa = FormatString.SetNoOfDecimals((pris * antal + courtage).ToString(), 2);
                }
                else
                {
                    AktierKopSaljDlg.Summa = FormatString.SetNoOfDecimals((pris * antal - courtage).ToString(), 2);
                }

                AktierKopSaljDlg.DisableButtons = true;

                if (AktierKopSaljDlg.TransaktionsTyp != "Avknoppning")
                {
                    AktierKopSaljDlg.Open();
                }
                else 
                {
                    AvknoppningDlg.Open();
                }

                //Avsluta med att göra i ordning transaktioner i rutnätet
                InitSpecifikationList(namn);
                SpecifikationList.UnselectAllCells();
                SpecifikationList.UpdateLayout();
            }

            if (WinSkattMain.Instance.IsK4DialogOpen)
            {
                WinSkattMain.Instance.ActiveK4Dialog.Reload();
            }
        }

        /// <summary>
        /// Opens the gain or loss dialog for a selected sale, passing the security, the GUID and
        /// the used cost from display column 5; other types only get an information message.
        /// </summary>
        public void VinstEllerForlust(object sender, RoutedEventArgs e)
        {
            DataRowView dv = SpecifikationList.SelectedItem as DataRowView;

            if (dv[1].ToString() != "Sälj")
            {
                QuickMessage.Show("Funktionen avser enbart försäljning.", "", QuickMessage.Type.OK, QuickMessage.Image.Info, false, "");
                return;
            }

            WinSkattDialogs.VinstEllerForlust.Beteckning = Beteckning;
            WinSkattDialogs.VinstEllerForlust.GUID = dv[8].ToString();
            WinSkattDialogs.VinstEllerForlust.Anskaffningspris = FormatString.StringToDouble(dv[5].ToString());

            WinSkattDialogs.VinstEllerForlust.Open();
        }

        /// <summary>
        /// Passes the security name to the print preview, plus the current row's GUID when the menu
        /// item's header contains "markerad", so only that transaction is printed.
        /// </summary>
        public void Print(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            DataRowView dv = SpecifikationList.CurrentItem as DataRowView;
            List<string> printDialogUserData = new List<string>();
            printDialogUserData.Add(Beteckning);

            if (item.Header.ToString().Contains("markerad"))
            {
                printDialogUserData.Add(dv[8].ToString());
            }

            PreviewDialog.printDialogUserData = printDialogUserData;
            PreviewDialog.Show("SpecifikationLiggande");

            e.Handled = true;
        }
        
        /// <summary>
        /// The last context menu item is shown only when the grid has rows and a current item,
        /// since its handlers read the current row.
        /// </summary>
        public void DataGridContextMenuOpen(object sender, RoutedEventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;

            if (SpecifikationList.Items.Count < 1 || SpecifikationList.CurrentItem == null)
            {
                (cm.Items[cm.Items.Count - 1] as MenuItem).Visibility = Visibility.Collapsed;
            }
            else
            {
                (cm.Items[cm.Items.Count - 1] as MenuItem).Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Filters the displayed table's default view by substring; option is used as the column
        /// name, so the radio buttons passing their Name must be named after display columns.
        /// </summary>
        void Search(string option)
        {
            string content = Sok.Text;

            if (content.Length != 0)
            {
                string filterExpression = option + " LIKE'%" + EscapeFilterValue(content) + "%'";
                ((DataTable)SpecifikationList.DataContext).DefaultView.RowFilter = filterExpression;
            }
            else
            {
                ((DataTable)SpecifikationList.DataContext).DefaultView.RowFilter = "";
            }
        }

        private void RadioButtonGotFocus(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;

            if (rb == null) return;
            
            Search(rb.Name);
        }

        /// <summary>
        /// The search column follows the checked radio button, with Datum as the default when
        /// neither Handelse nor AntalAktier is checked.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string option = "Datum";

            if (Handelse.IsChecked.Value)
            {
                option = "Handelse";
            }
            else if (AntalAktier.IsChecked.Value)
            {
                option = "Antalaktier";
            }

            Search(option);
        }

        /// <summary>
        /// Return moves focus to the next control, while Up and Down move within the limited
        /// navigation of the layout root; other keys pass through.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Next);
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A button whose name contains "PDF" writes the specification report as a PDF; any other
        /// button opens the print preview with the same data.
        /// </summary>
        void PrintAll(object sender, RoutedEventArgs e)
        {
            Button b = sender as Button;

            if (b == null) return;
            
            List<string> printDialogUserData = new List<string>();
            
            printDialogUserData.Add(Beteckning);

            if (b.Name.Contains("PDF"))
            {
                WinSkattMain.Instance.PrintReportAsPDF("Specifikation", printDialogUserData);
            }
            else
            {

                PreviewDialog.printDialogUserData = printDialogUserData;
                PreviewDialog.Show("Specifikation");
            }
        }
        
        /// <summary>
        /// Cancel is the only result callers get, so it has to be set before Close.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            Close();            
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }
    }
}
