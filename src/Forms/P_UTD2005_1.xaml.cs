/*
 * Fills a grid with rows from the active company's FaabUtdelningsBerakning table whose year runs
 * from a start year through 2005. PreProcessForm reruns the company sums and shows the company
 * name when this page belongs to the active company. It then calls InitializeDataGrid. That method
 * picks the start year from the first dated change with a positive amount, or from a manual entry.
 * It copies matching rows into a detached table, adjusts columns 4, 10 and 23 in that copy, and
 * binds it to DataGrid1. The two public flags let other code see whether preprocessing has
 * finished and postprocessing has begun.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;


namespace Forms
{
    /// <summary>
    /// ;Blankett UTD2005 (1/3);"VD DIR";"Utdelning från aktiebolag i avslutad likvidation på visst förenklat sätt av medlem som ej själv ska skatta" "4400AB" "4820" "00" "00010" "00010" "00000" "00000"  "5-11-1" "GRU"
    /// </summary>
    public class P_UTD2005_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        private System.Windows.Controls.DataGrid dataGrid1; //used

        private DataTable dataTable1;
        private DataRowView dataGrid1_SavedCurrentItem;

        public bool postProcessStarted = false;
        public bool preProcessDone = false;

        public bool DataGridTextBoxCallbackEnabled = true;

        public P_UTD2005_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // Cleared here and set only at the end, so the flag reads false while the grid is
            // being rebuilt.
            preProcessDone = false;
            Mouse.SetCursor(Cursors.Wait);

            WinSkattFaab.WinSkattFaab.Sum();

            postProcessStarted = false;
            // Under IsFarProcess every UI step below is skipped. The sums above still run.
            if (!IsFarProcess)
            {
                #region Visa aktuellt företag

                // Visa aktuellt företag
                TextBlock tbAktFtg = GetControlObject(785000001, null) as TextBlock;
                // The name is written only when this page's MultNo matches the active company.
                // Otherwise the text block keeps what it showed.
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null && this.MultNo == WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.MultNo)
                    tbAktFtg.Text = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.Namn;
                #endregion

                // Update DataGrid
                InitializeDataGrid();
                Canvas.UpdateLayout();

                UpdateContextPanels();
                DataGrid1.UpdateLayout();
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
            // Sorting the default view and calling ToTable yields a new table in Datum order. The
            // rows of the model table keep their own order.
            DataView dv = dt1.DefaultView;
            dv.Sort = "Datum ASC";
            dt1 = dv.ToTable();

            string aktieUtdatum = "";
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                DataRow rad = dt1.Rows[i];

                // Takes the first row in that order whose column 2 is non-empty and whose column 3
                // is above zero. Column 3 is unboxed as a double, so it must hold one.
                if (rad[2].ToString() != "" && (double) rad[3] > 0)
                {
                    aktieUtdatum = rad[2].ToString();
                    break;
                }
            }

            // Dashes are removed before ConvertDateToYear. If no row qualified, the empty string
            // is what gets passed.
            aktieUtdatum = CoreCommonTypes.Date.ConvertDateToYear(aktieUtdatum.Replace("-", ""));

            // Tabellen utan text
            DataTable dtUtan = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUtdelningsBerakning");

            // Tabellen med text
            DataTable dt = dtUtan.Copy();
            // Copy followed by Clear gives an empty table with the model's columns, so edits below
            // never touch the model table.
            dt.Clear();
            int inkomstAr = 0;
            // A manual entry replaces the year found from the dated changes.
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngang)
                aktieUtdatum = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangInkomstAr;
            // If the year text does not parse, no rows are imported and the grid is bound to an
            // empty table.
            if (Int32.TryParse(aktieUtdatum, out inkomstAr))
            {
                // The parsed year passes through CTMath.MaxValue with 1991 before it is used as
                // the lower limit.
                inkomstAr = (int)CoreCommonTypes.CTMath.MaxValue(inkomstAr, 1991);

                for (int i = 0; i < dtUtan.Rows.Count; i++)
                {
                    DataRow rad = dtUtan.Rows[i];

                    int gammalRadInkomstAr = 0;

                    // Keeps rows whose column 1 parses as a year from inkomstAr through 2005, both
                    // inclusive. For example, with inkomstAr 1993, rows for 1992 and 2006 are
                    // skipped.
                    if (rad[1] != null && Int32.TryParse(rad[1].ToString(), out gammalRadInkomstAr) && gammalRadInkomstAr >= inkomstAr && gammalRadInkomstAr <= 2005)
                    {
                        dt.ImportRow(rad);
                    }
                    dt.AcceptChanges();
                }

                // The loop starts at index 1, so the first imported row keeps its stored values in
                // columns 4, 10 and 23.
                for (int i = 1; i < dt.Rows.Count; i++)
                {
                    DataRow rad = dt.Rows[i];
                    int inkomstAr1 = 0;
                    if (rad[1] != null && Int32.TryParse(rad[1].ToString(), out inkomstAr1))
                    {
                        rad[4] = (double)rad[2] + (double)rad[4]; // Nya året anskaffningsvärde beräkning

                        if (inkomstAr1 == 1991)
                        {
                            rad[23] = 0; // 1991 är alltid schablonen överstigit beloppet

                        }
                        else if (inkomstAr1 < 1994) // 1991 till 1993
                        {
                            rad[23] = 0; // fr 92 har schablon aldrig utnyttjats

                        }
                        else if (inkomstAr1 < 1997 && (double)rad[3] + (double)rad[23] < (double)rad[20]) //92-96
                        {
                            // Example: for year 1995 with column 3 = 100, column 23 = 50 and
                            // column 20 = 200, the sum 150 is below 200, so column 23 becomes 0.
                            // From 1997 on, column 23 is left as stored.
                            rad[23] = 0; // schablonen ej utnyttjat
                        }

                    }
                    if (rad[10] != null && rad[10] != DBNull.Value)
                    {
                        double difSchablon = (double)rad[10];
                        rad[10] = difSchablon * -1; //Gör om till tecknad siffra.


                    }
                    dt.AcceptChanges();
                }
            }


            DataGrid1.DataContext = dt;

            DataGrid1.SelectionMode = DataGridSelectionMode.Single;
            DataGrid1.SelectedItem = null;
            DataGrid1.UpdateLayout();
            UpdateCtrls();
        }

        /// <summary>
        /// Unbinds the grid, which stays empty until InitializeDataGrid binds a new table.
        /// </summary>
        public void Reinitialize()
        {
            DataGrid1.DataContext = null;
            DataGrid1.UpdateLayout();
            DataGrid1.UpdateLayout();
        }

        public DataRowView DataGrid1_SavedCurrentItem
        {
            get { return dataGrid1_SavedCurrentItem; }
            set { dataGrid1_SavedCurrentItem = value; }
        }

        public System.Windows.Controls.DataGrid DataGrid1
        {
            get { return dataGrid1; }
            set { dataGrid1 = value; }
        }

        public DataTable DataTable1
        {
            get { return dataTable1; }
            set { dataTable1 = value; }
        }

        #endregion
    }
}
