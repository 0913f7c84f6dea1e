/*
 * Shows rows from the active company's FaabUtdelningsBerakning table whose year runs from a start
 * year through 2018. It binds the same detached copy to two grids on the page. PreProcessForm
 * reruns the company sums, shows the company name when this page belongs to the active company,
 * and rebuilds both grids through InitializeDataGrid. There the start year comes from the first
 * dated change with a positive amount, or from a manual entry. The row for 2018 also fills two
 * page fields. Cb_Clicked writes a check box change back into the model table and then reruns
 * PreProcessForm, so the grids always reflect the stored data.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using CommonWinSkattFunctions;

namespace Forms
{
    /// <summary>
    /// ;Blankett UTD2 (1/3);"VD DIR";"Utdelning från aktiebolag i avslutad likvidation på visst förenklat sätt" "4330AB" "4770" "00" "00009" "00009" "00010" "00010"  "5-11-1" "GRU"
    /// </summary>
    public class P_UTD2_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        private System.Windows.Controls.DataGrid dataGrid1; //used
        private System.Windows.Controls.DataGrid dataGrid2; //used

        private DataTable dataTable1;
        private DataRowView dataGrid1_SavedCurrentItem;
        private DataRowView dataGrid2_SavedCurrentItem;

        public bool postProcessStarted = false;
        public bool preProcessDone = false;

        public bool DataGridTextBoxCallbackEnabled = true;

        public P_UTD2_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // Cleared here and set only after the grids are rebuilt, so other code can tell
            // preprocessing is still running.
            preProcessDone = false;
            Mouse.SetCursor(Cursors.Wait);
            
            WinSkattFaab.WinSkattFaab.Sum();

            postProcessStarted = false;
            // Under IsFarProcess the company name and grid rebuild are skipped, but the sums above
            // still run.
            if (!IsFarProcess)
            {
                #region Visa aktuellt företag

                // Visa aktuellt företag
                TextBlock tbAktFtg = GetControlObject(775000001, null) as TextBlock;
                // The name is set only when this page's MultNo equals the active company's MultNo.
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null && this.MultNo == WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.MultNo)
                    tbAktFtg.Text = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.Namn;
                #endregion

                // Update DataGrid
                InitializeDataGrid();
                Canvas.UpdateLayout();

                UpdateContextPanels();
                DataGrid1.UpdateLayout();
                DataGrid2.UpdateLayout();
            }

            //Set Cursor back to normal
            Mouse.SetCursor(Cursors.Arrow);
            preProcessDone = true;
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            postProcessStarted = true; //Indicate that Post Processing has been started.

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

        /// <summary>
        /// Handler for a check box inside a grid row. The grid rows are copies, so the change is
        /// written to the model row that has the same column 0 value. The model table is then
        /// stored back, the sums are rerun, and PreProcessForm rebuilds both grids from the updated
        /// data.
        /// </summary>
        public void Cb_Clicked(object sender, RoutedEventArgs e)
        {
            var chk = sender as CheckBox;

            var tableModelFaabUtdelningsberakning = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUtdelningsBerakning");
            DataColumn[] columns = new DataColumn[1];
            columns[0] = tableModelFaabUtdelningsberakning.Columns[0];
            // Rows.Find requires a primary key, so column 0 is set as the key before the lookup on
            // every click.
            tableModelFaabUtdelningsberakning.PrimaryKey = columns;

            var drv = chk.DataContext as DataRowView;
            var dr = tableModelFaabUtdelningsberakning.Rows.Find(drv[0]);
            // Column 14 holds the flag as the string "1" for checked or "0" for unchecked.
            dr[14] = (chk.IsChecked.Value) ? ("1"):("0");

            WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.SetTable("FaabUtdelningsBerakning", tableModelFaabUtdelningsberakning);
            WinSkattFaab.WinSkattFaab.Sum();
            this.PreProcessForm();
        }
        public void UpdateContextPanels()
        {
        }

        public void ChangedRow()
        {
        }
        #region DataBinding Methods

        public void InitializeDataGrid()
        {

            DataGrid1 = Canvas.FindName("DataGrid1") as System.Windows.Controls.DataGrid;
            DataGrid1.UpdateLayout();

            // Sortering av tabellen FaabForandring
            DataTable dt1 = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
            DataView dv = dt1.DefaultView;
            dv.Sort = "Datum ASC";
            // ToTable on the sorted view gives a new table in Datum order and leaves the model
            // rows where they are.
            dt1 = dv.ToTable();

            string aktieUtdatum = "";
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                DataRow rad = dt1.Rows[i];

                // The first row with a non-empty column 2 and a column 3 above zero supplies the
                // date. Column 3 must hold a double for the cast.
                if (rad[2].ToString() != "" && (double) rad[3] > 0)
                {
                    aktieUtdatum = rad[2].ToString();
                    break;
                }
            }


            aktieUtdatum = CoreCommonTypes.Date.ConvertDateToYear(aktieUtdatum.Replace("-", ""));

            // Tabellen utan text
            DataTable dtUtan = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUtdelningsBerakning");

            // Tabellen med text
            DataTable1 = dtUtan.Copy();
            // An empty table with the model's columns. It is kept in DataTable1 so both grids
            // share one instance.
            DataTable1.Clear();
            int inkomstAr = 0;
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngang)
                aktieUtdatum = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangInkomstAr;
            // If the year text does not parse, DataTable1 stays empty and both grids show no rows.
            if (Int32.TryParse(aktieUtdatum, out inkomstAr))
            {
                // The parsed year passes through CTMath.MaxValue with 2006 before it is used as
                // the lower limit.
                inkomstAr = (int)CoreCommonTypes.CTMath.MaxValue(inkomstAr, 2006);

                for (int i = 0; i < dtUtan.Rows.Count; i++)
                {
                    DataRow rad = dtUtan.Rows[i];

                    int gammalRadInkomstAr = 0;
                    // Copies rows whose column 1 year lies from inkomstAr through 2018, both
                    // inclusive. For example, inkomstAr 2010 keeps the rows for 2010 to 2018.
                    if (rad[1] != null && Int32.TryParse(rad[1].ToString(), out gammalRadInkomstAr) && gammalRadInkomstAr >= inkomstAr && gammalRadInkomstAr <= Int32.Parse("2018"))
                    {


                        DataTable1.ImportRow(rad);

                        // Only the 2018 row sets fields 775000002 and 775000003, from columns 8
                        // and 11. Without such a row, those fields keep their earlier values.
                        if (gammalRadInkomstAr == Int32.Parse("2018"))
                        {
                            SetField(775000002, (double)rad[8], null);
                            SetField(775000003, (double)rad[11], null);
                        }
                        // The row just imported is the last one, so column 10 of every kept row
                        // has its sign flipped in the copy; 150 becomes -150.
                        DataRow dr1 = DataTable1.Rows[DataTable1.Rows.Count - 1];
                        if (dr1[10] != null && dr1[10] != DBNull.Value)
                        {
                            double difSchablon = (double)dr1[10];
                            dr1[10] = difSchablon * -1; //Gör om till tecknad siffra.

                        }
                    }


                    DataTable1.AcceptChanges();
                }
            }


            DataGrid1.DataContext = DataTable1;

            DataGrid1.SelectionMode = DataGridSelectionMode.Single;
            DataGrid1.SelectedItem = null;
            DataGrid1.UpdateLayout();

            DataGrid2 = Canvas.FindName("DataGrid2") as System.Windows.Controls.DataGrid;
            DataGrid2.UpdateLayout();


            // DataGrid2 gets the same table instance as DataGrid1, so both grids show the same
            // rows.
            DataGrid2.DataContext = this.DataTable1;



            DataGrid2.SelectionMode = DataGridSelectionMode.Single;
            DataGrid2.SelectedItem = null;
            DataGrid2.UpdateLayout();

            UpdateCtrls();
        }

        /// <summary>
        /// Unbinds both grids, which stay empty until InitializeDataGrid runs again.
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

        public System.Windows.Controls.DataGrid DataGrid1
        {
            get { return dataGrid1; }
            set { dataGrid1 = value; }
        }
        public System.Windows.Controls.DataGrid DataGrid2
        {
            get { return dataGrid2; }
            set { dataGrid2 = value; }
        }

        public DataTable DataTable1
        {
            get { return dataTable1; }
            set { dataTable1 = value; }
        }

        #endregion
    }
}
