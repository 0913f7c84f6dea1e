/*
 * Builds a worksheet page that shows rows of the active company's FaabUtdelningsBerakning table in
 * two grids and lets the user toggle a per-row flag with checkboxes. PreProcessForm runs
 * WinSkattFaab.Sum first. Unless IsFarProcess is set, it then fills the company name and calls
 * InitializeDataGrid. InitializeDataGrid picks a start year from the FaabForandring table and
 * copies matching rows into DataTable1, which both grids share. Cb_Clicked writes a checkbox
 * change back into the stored table, recalculates and reruns PreProcessForm, so the grids are
 * rebuilt from stored data after every click. IsValidForSchablonRegelnConverter maps a year value
 * to 1 or 0 for bindings.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Data;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon;
using WinSkattMainClass;
using WinSkattFaab;
using CoreTableModel;
using CoreFormModel;
using CoreCommonTypes;
using CoreWarningManager;
using CoreConversionManager;
using CoreMain;

namespace Forms
{
    public class P_UTD_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        private DataGrid dataGrid1;
        private DataGrid dataGrid2;
        private DataTable dataTable1;
        private DataRowView dataGrid1_SavedCurrentItem;
        private DataRowView dataGrid2_SavedCurrentItem;
        public bool DataGridTextBoxCallbackEnabled = true;
        /// <summary>
        /// Cleared at the start of PreProcessForm and set by PostProcessForm.
        /// </summary>
        public bool postProcessStarted = false;
        /// <summary>
        /// False while PreProcessForm runs and true once it finishes, including when a checkbox
        /// click reruns it.
        /// </summary>
        public bool preProcessDone = false;

        public P_UTD_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// The base call comes first, then the recalculation, so InitializeDataGrid reads the
        /// stored table only after WinSkattFaab.Sum has run; the wait cursor is restored at the
        /// end.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            this.preProcessDone = false;
            Mouse.SetCursor(Cursors.Wait);

            // Beräkna underag till sump
            WinSkattFaab.WinSkattFaab.Sum();

            this.postProcessStarted = false;
            
            if (!this.IsFarProcess)
            {
                TextBlock tb;
                tb = GetControlObject(772000001, null) as TextBlock;

                // The name label is only filled when this page belongs to the active company,
                // matched on MultNo; otherwise it keeps its previous text.
                if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                    if (this.MultNo == WinSkattMain.Instance.ActiveForetagFAAB.MultNo)
                    {
                        tb.Text = WinSkattMain.Instance.ActiveForetagFAAB.Namn;
                    }

                InitializeDataGrid();
                Canvas.UpdateLayout();

                UpdateContextPanels();

                DataGrid1.UpdateLayout();
                DataGrid2.UpdateLayout();
            }

            Mouse.SetCursor(Cursors.Arrow);
            this.preProcessDone = true;
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            this.postProcessStarted = true;
            return 0;
        }

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            return 0;
        }

        public override int ProcessButtonClicked(long controlNo)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        // Till checkboxesen
        public void Cb_Clicked(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox cb = sender as System.Windows.Controls.CheckBox;
            DataTable dt = WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUtdelningsBerakning");
            // Column 0 is made the primary key so Rows.Find can look rows up by it, which needs
            // the column 0 values to be unique.
            dt.PrimaryKey = new[] { dt.Columns[0] };

            // Grid rows come from DataTable1, which holds imported copies of stored rows, so their
            // column 0 value matches a row in the stored table.
            DataRowView uObj = cb.DataContext as DataRowView;
            dt.Rows.Find(uObj[0])[14] = cb.IsChecked.Value ? "1" : "0";

            WinSkattMain.Instance.ActiveForetagFAAB.TableModel.SetTable("FaabUtdelningsBerakning", dt);
            WinSkattFaab.WinSkattFaab.Sum();
            PreProcessForm();
        }

        public void UpdateContextPanels()
        {
        }

        public void ChangedRow()
        {

        }

        /// <summary>
        /// Binds both grids to a fresh DataTable1 that holds the stored rows from the start year
        /// through 2017, with column 10 sign-flipped for display.
        /// </summary>
        public void InitializeDataGrid()
        {
            DataGrid1 = Canvas.FindName("DataGrid1") as DataGrid;
            DataGrid1.UpdateLayout();

            // Analysera intervallen 
            DataTable dtt = WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
            DataView dv = dtt.DefaultView;
            dv.Sort = "Datum ASC";
            dtt = dv.ToTable();

            string fromAr = "";
            for (int i = 0; i < dtt.Rows.Count; i++)
            {
                var row = dtt.Rows[i];

                if (row[2].ToString() != "" && (double)row[3] > 0)
                {
                    fromAr = row[2].ToString();
                    break;
                }
            }
            fromAr = Date.ConvertDateToYear(fromAr.Replace("-", ""));

            // Hämta utdelningslista:n
            DataTable dt = WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUtdelningsBerakning");
            // Copy followed by Clear gives an empty table with the stored schema, so DataTable1
            // never shares row objects with the stored table.
            DataTable1 = dt.Copy();
            DataTable1.Clear();

            int fromArInt = 0;
            if (WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngang)
                fromAr = WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangInkomstAr;

            // Beräkningen ska börja tidigast från 2006
            if (int.TryParse(fromAr, out fromArInt))
            {
                fromArInt = (int)CTMath.MaxValue(fromArInt, 2006);
                // Ta med allt från och med fromAr
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    var row = dt.Rows[i];

                    int arInt = 0;
                    // A row is kept when column 1 parses as a year from fromArInt through 2017
                    // inclusive. For example, with fromArInt 2009 the years 2009 to 2017 are
                    // imported and all other rows are skipped.
                    if (row[1] != null && int.TryParse(row[1].ToString(), out arInt) && arInt >= fromArInt &&
                        arInt <= int.Parse("2017"))
                    {
                        DataTable1.ImportRow(row);

                        // Sätt borta/kvarv för aktualiseringen
                        if (arInt == int.Parse("2017"))
                        {
                            SetField(772000002, (double)row[8]);
                            SetField(772000003, (double)row[11]);
                        }

                        // Column 10 is negated in the displayed copy only; the stored table keeps
                        // its sign. A DBNull there is left as it is.
                        DataRow rowLast = DataTable1.Rows[DataTable1.Rows.Count - 1];
                        if (rowLast[10] != null && !rowLast.IsNull(10))
                        {
                            double val = (double)rowLast[10];
                            rowLast[10] = val * -1;
                        }
                    }

                    // Runs once per stored row, so imported and negated rows are marked unchanged
                    // before the grids are bound.
                    DataTable1.AcceptChanges();
                }
            }

            // Both grids are bound to the same DataTable1 and start with no selection.
            DataGrid1.DataContext = DataTable1;
            DataGrid1.SelectionMode = DataGridSelectionMode.Single;
            DataGrid1.SelectedItem = null;
            DataGrid1.UpdateLayout();

            DataGrid2 = Canvas.FindName("DataGrid2") as DataGrid;
            DataGrid2.UpdateLayout();
            DataGrid2.DataContext = DataTable1;
            DataGrid2.SelectionMode = DataGridSelectionMode.Single;
            DataGrid2.SelectedItem = null;
            DataGrid2.UpdateLayout();
            UpdateCtrls();
        }

        /// <summary>
        /// Detaches both grids from their data without touching DataTable1.
        /// </summary>
        public void Reinitialize()
        {
            DataGrid1.DataContext = null;
            DataGrid1.UpdateLayout();
            DataGrid1.UpdateLayout();

            DataGrid2.DataContext = null;
            DataGrid2.UpdateLayout();
            DataGrid2.UpdateLayout();
        }

        public DataRowView DataGrid1_SavedCurrentItem
        {
            get { return dataGrid1_SavedCurrentItem; }
            set { dataGrid1_SavedCurrentItem = value; }
        }

        public DataRowView DataGrid2_SavedCurrentItem
        {
            get { return dataGrid2_SavedCurrentItem; }
            set { dataGrid2_SavedCurrentItem = value; }
        }

        public DataGrid DataGrid1
        {
            get { return dataGrid1; }
            set { dataGrid1 = value; }
        }

        public DataGrid DataGrid2
        {
            get { return dataGrid2; }
            set { dataGrid2 = value; }
        }

        public DataTable DataTable1
        {
            get { return dataTable1; }
            set { dataTable1 = value; }
        }

    }

    /// <summary>
    /// Returns int 1 when the value, turned into a string, parses as a year of 2012 or later, and 0
    /// otherwise. For example, "2011" gives 0 and "2012" gives 1, while null or non-numeric text
    /// gives 0.
    /// </summary>
    public class IsValidForSchablonRegelnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int ar;
            if (int.TryParse((string)System.Convert.ChangeType(value, typeof(string)), out ar))
            {
                if (ar >= 2012)
                    return 1;
                else
                    return 0;
            }
            else
                return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
