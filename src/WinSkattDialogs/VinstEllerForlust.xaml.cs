/*
 * Shows a modal dialog with one gain-or-loss row, computed from the single transaction whose GUID
 * equals the static GUID field, using the static Beteckning and Anskaffningspris values. Callers
 * set those statics and then call Open, which builds the window, loads the Transaktioner table,
 * creates an all-string result table, fills it and binds it to the grid. The statics keep their
 * values between openings, while the result table is rebuilt on every Open. Print hands the first
 * result row's fields, in column order, to the preview dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using CoreCommonTypes;
using CoreSharedResources.Dialogs;

namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for VinstEllerForlust.xaml
    /// </summary>
	public partial class VinstEllerForlust : Window
	{
        /// <summary>
        /// Shared across instances: the source table and the result table are replaced on each
        /// Initialize, while GUID, Beteckning and Anskaffningspris must be set before Open.
        /// </summary>
        public static DataTable TransaktionerTable;
        public static string Beteckning = "";
        public static string GUID = "";
        public static double Anskaffningspris = 0.0;
        public static DataTable VinstForlustDataTable;

        public VinstEllerForlust()
		{
            InitializeComponent();
        }

        /// <summary>
		/// Performs specified actions when dialog is loaded 
		/// </summary>
		/// <param name="sender">Object instance that sent the loaded event</param>
		/// <param name="e">The event data</param>
		private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Add dialog to collection of open dialogs
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Performs specified actions when dialog is initialized.  This is needed to define correct owner window.
        /// </summary>
        /// <param name="sender">Object instance that sent the initialized event</param>
        /// <param name="e">The event data</param>
        private void WindowInitialized(object sender, EventArgs e)
        {
            // With no owned windows the main window becomes the owner. Otherwise the last owned
            // window is used, so the dialog stacks on top of the most recently opened dialog.
            if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
                return;
            }

            // Set last open form found in owned window collection
            this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Deinitialize dialog zoom
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        public static void Open()
		{
            VinstEllerForlust vinstEllerForlust = new VinstEllerForlust();
            vinstEllerForlust.Initialize();
            vinstEllerForlust.ShowDialog();
        }

        /// <summary>
        /// The order matters: SetUpDataTable must create the result table before InitList fills and
        /// binds it.
        /// </summary>
        private void Initialize()
        {
            TransaktionerTable = WinSkattMainClass.WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
            SetUpDataTable();
            InitList();
        }

        private void SetUpDataTable()
        {
            VinstForlustDataTable = new DataTable("VinstEllerForlust");

            // Headers and types are paired by index, so both arrays must keep the same length and
            // order. Every column is a string, so numbers are stored already formatted.
            string[] headers = { "Datum", "Antal", "Beteckning", "Pris", "OmkBelopp", "Vinst", "Forlust" };
            object[] types = { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) };

            for (int i = 0; i < types.Length; i++)
                VinstForlustDataTable.Columns.Add(headers[i], (Type)types[i]);

            VinstForlustDataTable.AcceptChanges();
        }

        private void InitList()
        {
            // The grid is unbound while the table is filled and rebound afterwards.
            VinstForlustDatagrid.DataContext = null;
            FillVinstEllerForlustData();
            VinstForlustDatagrid.DataContext = VinstForlustDataTable;
            VinstForlustDatagrid.SelectionMode = DataGridSelectionMode.Single;
            VinstForlustDatagrid.UpdateLayout();
        }

        private void FillVinstEllerForlustData()
		{
            // Single quotes in GUID are doubled so they do not end the filter literal, and a null
            // GUID is treated as an empty string.
            string fromWhere = "GUID LIKE '" + (GUID ?? "").Replace("'", "''") + "'";
            DataRow[] dataRowArray = TransaktionerTable.Select(fromWhere, "");
            // A row is produced only on exactly one match. No match or several matches leaves the
            // table empty, and Print then does nothing.
            if (dataRowArray.Length == 1)
            {
                DataRow dataRow = dataRowArray[0];
                // The quantity comes from column 6. Any minus sign is stripped, so the magnitude
                // is used, dots become commas, and the value is rounded to 4 decimals before
                // parsing.
                double antal = FormatString.StringToDouble(FormatString.SetNoOfDecimals(dataRow[6].ToString().Replace("-", "").Replace(".", ","), 4));
                double transaktionspris = FormatString.StringToDouble(FormatString.SetNoOfDecimals(dataRow[5].ToString(), 2));
                double omkBelopp = FormatString.StringToDouble(FormatString.SetNoOfDecimals(dataRow[7].ToString(), 2));
                // The net proceeds are price × quantity minus costs. For example, a price of 150,
                // a quantity of 10 and costs of 25 give 1475. With an acquisition price of 1200,
                // the gain is 275.
                double totalBelopp = transaktionspris * antal - omkBelopp;
                double vinst = totalBelopp - Anskaffningspris;

                DataRow newrow = VinstForlustDataTable.NewRow();
                newrow[0] = dataRow[3].ToString();
                newrow[1] = antal;
                newrow[2] = Beteckning;
                // A zero amount is shown as an empty cell instead of "0,00".
                newrow[3] = totalBelopp != 0.0 ? FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(FormatString.DoubleToString(totalBelopp), 2)) : "";
                newrow[4] = Anskaffningspris != 0.0 ? FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(FormatString.DoubleToString(Anskaffningspris), 2)) : "";
                // The same signed result is written to the Vinst or the Forlust column, depending
                // on whether CTMath.PosValue or CTMath.NegValue of it is nonzero.
                newrow[5] = CTMath.PosValue(vinst) != 0.0 ? FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(FormatString.DoubleToString(vinst), 2)) : "";
                newrow[6] = CTMath.NegValue(vinst) != 0.0 ? FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(FormatString.DoubleToString(vinst), 2)) : "";

                VinstForlustDataTable.Rows.Add(newrow);
            }
        }

        public void DataGridElement_Initialized(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The exact type comparison skips subclasses of TextBox. Only plain TextBox cells get
            // the shared event handlers, and the Unloaded handler removes them again.
            if (sender.GetType() == typeof(TextBox))
            {
                TextBox element = sender as TextBox;
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDataGridTextboxEvents(element);
            }
        }

        public void DataGridElement_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender.GetType() == typeof(TextBox))
            {
                TextBox element = sender as TextBox;
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDataGridTextboxEvents(element);
            }
        }

        public void Print(object sender, RoutedEventArgs e)
		{
            List<string> dataFieldsList = new List<string>();

            // Nothing is printed when no single transaction matched and the table is empty.
            if (VinstForlustDataTable.Rows.Count == 0)
                return;
            DataRow row = VinstForlustDataTable.Rows[0];
            for (int r = 0; r < row.ItemArray.Length; r++)
            {
                dataFieldsList.Add(row[r].ToString());
            }
            // The preview reads the static field, so it must be assigned before Show. The fields
            // are in the order Datum, Antal, Beteckning, Pris, OmkBelopp, Vinst, Forlust.
            PreviewDialog.printDialogUserData = dataFieldsList;
            PreviewDialog.Show("VinstEllerförlust");
        }

        private void Ok(object sender, RoutedEventArgs e)
		{
            Close();
        }
    }
}
