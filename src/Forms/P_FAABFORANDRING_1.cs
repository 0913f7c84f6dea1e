/*
 * Edits the list of change rows kept in the "FaabForandring" DataTable, which is taken from the
 * guide's company model or, failing that, from the active company. PreProcessForm builds the list
 * view and default rows, then sums the columns. It then loads the row with the highest unique ID
 * (column 7) into the edit fields. Every ProcessControl call adjusts which fields are enabled and
 * their signs for the chosen event, writes all fields back into the row whose ID equals
 * CurrentUniqueID (adding a row if there is none), and re-sums. Ok sorts by date and publishes the
 * share total. Avbryt puts back the copy taken when the list was built.
 */
using System;
using System.Data;

using System.Windows.Controls;
using System.ComponentModel;
using System.Collections;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreMainForm;
using CoreSharedResources.Dialogs;


namespace Forms
{
    /// <summary>
    /// Worksheet whose eight edit fields show one table row at a time. Rows are matched only by the
    /// integer in column 7, never by position, so sorting or deleting rows does not change which
    /// row the fields write to.
    /// </summary>
    public class P_FAABFORANDRING_1 : WinSkattGeneralFormWorksheet
    {

        #region variables

        /// <summary>
        /// Found on the canvas by InitListView and null until then, so UpdateListViewText,
        /// DeleteSelected and the sort code need PreProcessForm to have run first.
        /// </summary>
        public ListView myListView = null;
        /// <summary>
        /// The table owned by the company model; SetValues writes field edits straight into its
        /// rows, so they are live before Ok is pressed.
        /// </summary>
        private DataTable myMainDataTable = null;
        /// <summary>
        /// Snapshot taken at the end of InitListView, before any edits; Avbryt rebuilds the table
        /// from it.
        /// </summary>
        private DataTable copyOfMyDataTable = null;
        /// <summary>
        /// Unique ID (column 7) of the row the fields belong to. -1 means no row: the fields are
        /// blank and the next StoreCurrent adds a new row.
        /// </summary>
        private int CurrentUniqueID = 0;
        /// <summary>
        /// Set to false by Ok and to true by Avbryt just before the dialog closes, so the caller
        /// can tell how it ended.
        /// </summary>
        public bool Cancel = false;
        /// <summary>
        /// Set by PostProcessForm; once true, MyListView_MouseDoubleClick ignores clicks so no
        /// other row is loaded.
        /// </summary>
        public bool postProcessStarted = false;
        /// <summary>
        /// Read in InitListView from the guide's checkbox or the company's ManuellIngang flag; it
        /// decides where the start year, count and cost come from and how UpdateColumnVisibility
        /// tests the year.
        /// </summary>
        public bool manuelInmatning = false;
        private double antalAktierBolagetStart = 0;
        /// <summary>
        /// Year string set in InitListView; ProcessControl rejects a date whose year is lower. If
        /// either year does not parse as an int, no check is made.
        /// </summary>
        string startYear = "";
        #endregion

        public P_FAABFORANDRING_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public DataTable MyMainDataTable
        {
            get { return myMainDataTable; }
            set { myMainDataTable = value; }
        }

        #region Standard Events

        /// <summary>
        /// InitListView must come first because it assigns MyMainDataTable and myListView, which
        /// SumRows and the search below both use.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            postProcessStarted = false;

            // Initate the main part of the dialog
            InitListView();

            // Summera parametrar i tabellen
            SumRows();



            // finda den högsta uniqueID:n i min tabell, och sätt min target till den.
            CurrentUniqueID = -1;
            // Starting at -1, the loop keeps the largest ID; IDs 0, 2, 1 leave 2. An empty table
            // leaves -1, so SetTarget finds no row and the fields are cleared by ResetValues.
            for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
            {
                DataRow dr = MyMainDataTable.Rows[i];
                if ((int)dr[7] > CurrentUniqueID)
                    CurrentUniqueID = (int)dr[7];
            }

            SetTarget(CurrentUniqueID);

            return 0;
        }

        /// <summary>
        /// Switches the current row and reloads the fields from it. Field values not yet stored are
        /// overwritten, not saved.
        /// </summary>
        public void SetTarget(int targetUniqueID)
        {
            CurrentUniqueID = targetUniqueID;

            // Fyll i informationen, default är tom (både om creatingNew är satt och om vi inte har en tidigare post (nya ska fyllas med -1!!!))
            Recreate();
        }

        /// <summary>
        /// Recreate represents the the mehod that fills in the form datafields from the current row in the table.
        /// </summary>
        /// <returns></returns>
        public void Recreate()
        {
            // Linear search by column 7; the first row with a matching ID is loaded and the search
            // ends.
            for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
            {
                DataRow dr = MyMainDataTable.Rows[i];
                if ((int)dr[7] == CurrentUniqueID)
                {
                    Recreate(dr);
                    return;
                }
            }

            // If we reach this; then there is no match... we will not update the controls; and return here.
            ResetValues();
        }

        /// <summary>
        /// Copies a row into the fields: columns 1, 2 and 4 as text, and columns 3, 5, 6, 8 and 9
        /// parsed as double into fields 773000003, 773000005, 773000006, 773000007 and 773000008.
        /// An empty cell gives 0. Column 0 and the ID in column 7 are not shown.
        /// </summary>
        public void Recreate(DataRow dr)
        {
            this.SetField(773000001, dr[1].ToString());
            this.SetField(773000002, dr[2].ToString());

            // Dessa kan vara null; vilket innebär att det inte blev rätt...
            if (dr[3] != null && dr[3].ToString() != "")
                this.SetField(773000003, double.Parse(dr[3].ToString()));
            else
                this.SetField(773000003, 0);

            this.SetField(773000004, dr[4].ToString());

            if (dr[5] != null && dr[5].ToString() != "")
                this.SetField(773000005, double.Parse(dr[5].ToString()));
            else
                this.SetField(773000005, 0);

            if (dr[6] != null && dr[6].ToString() != "")
                this.SetField(773000006, double.Parse(dr[6].ToString()));
            else
                this.SetField(773000006, 0);

            // Column 8 feeds field 773000007 and column 9 feeds field 773000008; SetValues uses
            // the same pairing in reverse.
            if (dr[8] != null && dr[8].ToString() != "")
                this.SetField(773000007, double.Parse(dr[8].ToString()));
            else
                this.SetField(773000007, 0);

            if (dr[9] != null && dr[9].ToString() != "")
                this.SetField(773000008, double.Parse(dr[9].ToString()));
            else
                this.SetField(773000008, 0);

            // Pushes the values just set into the visible controls.
            this.UpdateCtrls();
        }

        /// <summary>
        /// Sets postProcessStarted so later double-clicks in the list no longer change the loaded
        /// row.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            postProcessStarted = true;
            return 0;
        }

        /// <summary>
        /// Performs ProcessControl.
        /// </summary>
        ///
        /// <param name="controlNo">The control no.</param>
        ///
        /// <returns/>
        public override int ProcessControl(long controlNo)
        {
            // Whatever control changed, the method ends by storing all fields into the current row
            // and re-summing the table. Only the rejected-date path returns before that.
            base.ProcessControl(controlNo);
            if (controlNo == 773000002) // Datum
            {
                string inmatningsDatum = this.GetXField(773000002);
                if (inmatningsDatum != "")
                {
                    // Reduced to a year so it can be compared with startYear. For example, if the
                    // entry converts to "2005" and startYear is "2010", the warning is shown, the
                    // date field is cleared and the return skips StoreCurrent and SumRows.
                    inmatningsDatum = Date.ConvertDateToYear(inmatningsDatum);

                    int inmatningsInt = 0;
                    int manuelltStartInt = 0;
                    if (int.TryParse(inmatningsDatum, out inmatningsInt) && int.TryParse(startYear, out manuelltStartInt) && inmatningsInt < manuelltStartInt)
                    {
                        QuickMessage.Show("Du har angett för tidigt datum.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                        this.SetField(controlNo, "");
                        return 0;
                    }
                }
            }

            // Only the event field and the numeric fields 3, 5, 7 and 8 run the event rules. An
            // event text not matched below leaves the enable states as they were, and the values
            // are stored anyway.
            if (controlNo == 773000001 || controlNo == 773000003 || controlNo == 773000005 || controlNo == 773000007 || controlNo == 773000008) // Händelse (eller parameter) valda
            {

                // Values are read before any field is zeroed, so each sign test below sees what
                // the user entered. antal4 is set to 0 wherever field 8 is cleared, so its sign
                // flip is skipped.
                double antal1 = this.GetField(773000005);
                double antal2 = this.GetField(773000003);
                double antal3 = this.GetField(773000007);
                double antal4 = this.GetField(773000008);

                string event1 = this.GetXField(773000001);
                // Decreasing events: fields 3 and 5 stay enabled and any positive entry is negated
                // (100 becomes -100). Fields 7 and 8 are disabled and set to 0.
                if (event1 == "Förs" || event1 == "Gåva/arv (-)")
                {
                    this.EnableControl(773000003, true);

                    this.EnableControl(773000007, false);
                    this.SetField(773000007, 0);

                    this.EnableControl(773000005, true);

                    this.EnableControl(773000008, false);
                    this.SetField(773000008, 0);
                    antal4 = 0;

                    if (antal1 > 0)
                    {
                        this.SetField(773000005, antal1 * -1);
                        this.UpdateCtrls();
                    }
                    if (antal2 > 0)
                    {
                        this.SetField(773000003, antal2 * -1);
                        this.UpdateCtrls();
                    }
                    if (antal4 > 0)
                    {
                        this.SetField(773000008, antal4 * -1);
                        this.UpdateCtrls();
                    }
                }
                else if (event1 == "Köp" || event1 == "Gåva/arv (+)")
                {
                    this.EnableControl(773000003, true);

                    this.EnableControl(773000007, false);
                    this.SetField(773000007, 0);

                    this.EnableControl(773000005, true);

                    // Field 8 stays editable only for "Gåva/arv (+)"; for "Köp" it is disabled and
                    // zeroed.
                    if (event1 == "Gåva/arv (+)")
                        this.EnableControl(773000008, true);
                    else
                    {
                        this.EnableControl(773000008, false);
                        this.SetField(773000008, 0);
                        antal4 = 0;
                    }

                    if (antal1 < 0)
                    {
                        this.SetField(773000005, antal1 * -1);
                        this.UpdateCtrls();
                    }
                    if (antal2 < 0)
                    {
                        this.SetField(773000003, antal2 * -1);
                        this.UpdateCtrls();
                    }
                    if (antal4 < 0)
                    {
                        this.SetField(773000008, antal4 * -1);
                        this.UpdateCtrls();
                    }
                }
                else if (event1 == "Fondemission")
                {
                    // For "Fondemission", fields 3 and 7 can be edited, while fields 5 and 8 are
                    // disabled and zeroed. Signs are left as entered.
                    this.EnableControl(773000003, true);

                    this.EnableControl(773000007, true);

                    this.EnableControl(773000005, false);
                    this.SetField(773000005, 0);

                    this.EnableControl(773000008, false);
                    this.SetField(773000008, 0);

                }
                else if (event1 == "Nyemission")
                {
                    // For "Nyemission", fields 3, 5 and 7 can be edited and field 8 is disabled
                    // and zeroed. Signs are not changed.
                    this.EnableControl(773000003, true);

                    this.EnableControl(773000007, true);

                    this.EnableControl(773000005, true);

                    this.EnableControl(773000008, false);
                    this.SetField(773000008, 0);
                }
                else if (event1 == "Ovillk. aktieägartillskott")
                {
                    // For "Ovillk. aktieägartillskott", only field 5 stays editable; fields 3, 7
                    // and 8 are disabled and set to 0.
                    this.EnableControl(773000003, false);

                    this.SetField(773000003, 0);

                    this.EnableControl(773000007, false);

                    this.SetField(773000007, 0);

                    this.EnableControl(773000005, true);

                    this.EnableControl(773000008, false);
                    this.SetField(773000008, 0);
                }

            }


            // Store current fields
            this.StoreCurrent();

            // Summera samtliga rader i tabellen, hur roligt
            this.SumRows();

            return 0;
        }

        #endregion

        #region Specific Functions

        /// <summary>
        /// This method stores the current information in the fields to the UniqueID row...
        /// </summary>
        public void StoreCurrent()
        {
            // Searches column 7 for CurrentUniqueID and stores the fields into that row. If none
            // is found, CreateNewRow appends a row and makes its ID current, so later calls update
            // that row instead of adding more.
            for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
            {
                DataRow dr = MyMainDataTable.Rows[i];
                if ((int)dr[7] == CurrentUniqueID)
                {
                    this.SetValues(dr);
                    return;
                }
            }

            // Om vi här kommer; innebär det att det rumpan inte fanns... Alltså är det ett nytt värde, och vi ska skapa en ny rad...
            // Create a new row and add it to the array.
            CreateNewRow();

            // The latest row is the one at the end of the datatable; we have knowledge of the CurrentUniqueID; so this could be used i think
            // Set the values in this row to the corresponding values in the GUI
            this.SetValues(MyMainDataTable.Rows[MyMainDataTable.Rows.Count - 1]);

            // Update the listview...
            this.UpdateListViewText();

            // Klart... inge mer... behöver ej bytesa, det ska ligga i minnet bara.
        }


        /// <summary>
        /// Reverse of Recreate: it writes fields 1 to 8 into columns 1 to 6, 8 and 9, with the date
        /// stored through Date.DateWithHyphen. Columns 0 and 7 are never touched here. It then sets
        /// the core's IsDirty flag so the change counts as unsaved.
        /// </summary>
        public void SetValues(DataRow dr)
        {

            dr[1] = this.GetXField(773000001);
            dr[2] = Date.DateWithHyphen(this.GetXField(773000002));
            dr[3] = this.GetField(773000003);
            dr[4] = this.GetXField(773000004);
            dr[5] = this.GetField(773000005);
            dr[6] = this.GetField(773000006);
            dr[8] = this.GetField(773000007);
            dr[9] = this.GetField(773000008);

            this.UpdateListViewText();
            CoreMain.MainCore.IsDirty = true;

        }

        /// <summary>
        /// Updates the text in the listview, so that the contents are correct, for the currently selected line (which may have been changed)
        /// </summary>
        public void UpdateListViewText()
        {
            // Before the list has generated its item containers, the call returns without
            // refreshing.
            if (myListView.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                // Avoid events to happen... need some items first...
                return;
            }

            // Makes the list re-read its bound rows, so edited cell values show up.
            myListView.Items.Refresh();

        }

        /// <summary>
        /// Double-click on a list row loads that row into the edit fields through SetTarget.
        /// </summary>
        public void MyListView_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (postProcessStarted)
                return;

            // Do not send event upwards...
            e.Handled = true;

            // Only clicks whose source element is a TextBlock, Border or Rectangle continue. Any
            // other click is still marked handled but changes nothing.
            if (e.OriginalSource.GetType() != typeof(TextBlock) && e.OriginalSource.GetType() != typeof(System.Windows.Controls.Border) && e.OriginalSource.GetType() != typeof(System.Windows.Shapes.Rectangle))
            {
                return;
            }


            // The selected row's ID is first confirmed to exist in the table, then loaded as the
            // target.
            if (myListView.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                DataRowView dr = (DataRowView)myListView.SelectedItem;
                for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
                {
                    if ((int)MyMainDataTable.Rows[i][7] == (int)dr[7])
                    {
                        this.SetTarget((int)dr[7]);
                        break;
                    }
                }

            }
            // Do not send event upwards...
            e.Handled = true;
        }

        /// <summary>
        /// Fill the listview to correct amount of ListViewItems with the correct information in the .
        /// </summary>
        private void InitListView()
        {


            #region FAABforandring

            // Ta reda på ett startår från datamängden, kan bli fel som fasen...
            string manuelltStartAr = "";
            // Filled only in the non-manual paths; it becomes the date of the default "Köp" row
            // added to an empty table.
            string antalKopDatum = "";

            // Antal i bolaget från början... måste kollas håret så att stämmer även med sparat utd.utr för manuellt inmatade... annars plaffar
            double antal = 0;
            double kostnad = 0;
            // The guide takes precedence over the active company. If neither exists, no table and
            // no start values are assigned in this block.
            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                this.MyMainDataTable = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabForandring");
                System.Windows.Controls.CheckBox cb_Forenklad = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.FindName("cb_Forenklad") as System.Windows.Controls.CheckBox;
                // The checkbox state on the guide decides manual input here, whereas the active
                // company uses its own ManuellIngang flag.
                manuelInmatning = cb_Forenklad.IsChecked.Value;

                // Do next thing? create a default value here...
                if (manuelInmatning)
                {
                    manuelltStartAr = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.ManuellIngangInkomstAr;
                    // A value that does not parse leaves the count or cost at 0.
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.ManuellIngangDittAntalAktier, out antal);
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.ManuellIngangOmkostnadsbelopp, out kostnad);

                }
                else
                {
                    System.Windows.Controls.TextBox tb_DateForvarvForsta = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.FindName("tb_DateForvarvForsta") as System.Windows.Controls.TextBox;
                    manuelltStartAr = tb_DateForvarvForsta.Text;
                    antalKopDatum = tb_DateForvarvForsta.Text;
                    // The same variable is reused to read the count and then the cost text boxes
                    // from the guide.
                    tb_DateForvarvForsta = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.FindName("tb_AntalForvarv") as System.Windows.Controls.TextBox;
                    double.TryParse(tb_DateForvarvForsta.Text, out antal);
                    tb_DateForvarvForsta = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.FindName("tb_Anskaffningskostnad") as System.Windows.Controls.TextBox;
                    double.TryParse(tb_DateForvarvForsta.Text, out kostnad);


                }
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                this.MyMainDataTable = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");

                manuelInmatning = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngang;

                // Do next thing? create a default value here...
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngang)
                {
                    manuelltStartAr = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangInkomstAr;
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangDittAntalAktier, out antal);
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangOmkostnadsbelopp, out kostnad);
                }
                else
                {
                    manuelltStartAr = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.KopDatumAktier;
                    antalKopDatum = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.KopDatumAktier;
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.KopArAntalAktier, out antal);
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.Anskaffningskostnad, out kostnad);

                }
            }

            // tar alltid bara årtalet av alla...
            manuelltStartAr = CoreCommonTypes.Date.ConvertDateToYear(manuelltStartAr.Replace("-", ""));
            // Only the year of the start date is kept for the early-date check in ProcessControl;
            // hyphens are removed before the conversion.
            startYear = manuelltStartAr;
            if (manuelInmatning)
            {
                // Create a new row in the table with manual input, and the corresponding values. Unless it already exists.
                bool finnsManuell = false;
                // In manual mode, a single row with the event text "Manuellt värde" holds the
                // start count and cost. It is added only if no row already has that text.
                for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
                {
                    if (MyMainDataTable.Rows[i][1].ToString() == "Manuellt värde")
                    {
                        finnsManuell = true;
                        break;
                    }
                }

                if (!finnsManuell)
                {
                    // The date column gets a four-character year padded to the first of January,
                    // so "2015" becomes "20150101". Longer strings are stored unchanged.
                    DataRow dr = MyMainDataTable.NewRow();
                    dr[0] = 1;
                    dr[1] = "Manuellt värde";
                    // Bara årtal
                    dr[2] = manuelltStartAr.Length == 4 ? manuelltStartAr + @"0101" : manuelltStartAr;
                    dr[3] = antal;
                    dr[4] = "";
                    dr[5] = kostnad;
                    dr[6] = 0;
                    // The ID is computed before the insert, so it is one more than every existing
                    // ID.
                    dr[7] = CreateNewUniqueID().ToString();
                    dr[8] = 0;
                    dr[9] = 0;
                    // Inserted at the top, so column 0 of every row is renumbered 1..n.
                    // AcceptChanges then marks the rows unchanged, so this setup is not seen as a
                    // user edit.
                    MyMainDataTable.Rows.InsertAt(dr, 0);

                    for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
                    {
                        //motsvarande index i array
                        MyMainDataTable.Rows[i][0] = i + 1;
                        // Reset modified...
                        MyMainDataTable.Rows[i].AcceptChanges();
                    }

                }
            }
            else
            {
                // ...men jag måste ändå se så att det finns datum för start...
                if (MyMainDataTable.Rows.Count == 0)
                {
                    // Without manual input, a table with no rows is seeded with one "Köp" row
                    // holding the purchase date, count and cost. A table that already has rows is
                    // left as it is.
                    DataRow dr = MyMainDataTable.NewRow();
                    dr[0] = 1;
                    dr[1] = "Köp";
                    dr[2] = antalKopDatum;
                    dr[3] = antal;
                    dr[4] = "";
                    dr[5] = kostnad;
                    dr[6] = 0;
                    dr[7] = CreateNewUniqueID().ToString();
                    dr[8] = 0;
                    dr[9] = 0;
                    MyMainDataTable.Rows.Add(dr);
                }
            }


            // Must be assigned before UpdateColumnVisibility, which resizes this list.
            this.myListView = this.Canvas.FindName("forandringListView") as ListView;
            UpdateColumnVisibility();
            this.myListView.UpdateLayout();


            // Mouseklick
            this.myListView.PreviewMouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(MyListView_MouseDoubleClick);


            // The table becomes the list's data context; from here on the rows shown are the live
            // table rows.
            this.myListView.DataContext = MyMainDataTable;

            myListView.SelectionMode = System.Windows.Controls.SelectionMode.Single;

            this.myListView.UpdateLayout();

            // Copythe main datatable, for later usage...
            this.copyOfMyDataTable = this.MyMainDataTable.Copy();
            #endregion

        }

        /// <summary>
        /// shouldShow is true only when the start date's first four characters parse to a year
        /// below 1990. The manual text needs at least four characters, the purchase date more than
        /// four; for example "19850301" gives 1985 and shows the column. Otherwise the column width
        /// is set to 0, the linked text blocks and text box are collapsed, and the window, buttons,
        /// list and tab control are given fixed narrower sizes.
        /// </summary>
        public void UpdateColumnVisibility()
        {
            bool shouldShow = false;

            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                int isInt;
                if (manuelInmatning)
                {
                    // With the guide, the manual year comes from manuellIngangInkomstAr; with the
                    // active company, from ManuellIngangInkomstAr.
                    if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab.manuellIngangInkomstAr.Length >= 4 && int.TryParse(WinSkattMainClass.WinSkattMain.Instance.GuideFaab.manuellIngangInkomstAr.Substring(0, 4), out isInt) && isInt < 1990)
                        shouldShow = true;
                }
                else
                {
                    // With the guide, the non-manual year is read from the start of the
                    // tb_DateForvarvForsta text box.
                    if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab.tb_DateForvarvForsta.Text.Length > 4 && int.TryParse(WinSkattMainClass.WinSkattMain.Instance.GuideFaab.tb_DateForvarvForsta.Text.Substring(0, 4), out isInt) && isInt < 1990)
                        shouldShow = true;
                }
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                int isInt;
                if (manuelInmatning)
                {
                    if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangInkomstAr.Length >= 4 && int.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangInkomstAr.Substring(0, 4), out isInt) && isInt < 1990)
                        shouldShow = true;
                }
                else
                {
                    if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.KopDatumAktier.Length > 4 && int.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.KopDatumAktier.Substring(0, 4), out isInt) && isInt < 1990)
                        shouldShow = true;
                }
            }

            TextBlock tblock2 = Canvas.FindName("FAABForandringarTbSkillnadsbeloppSumma") as TextBlock;
            TextBlock tblock4 = Canvas.FindName("TblockSkillnadsbelopp") as TextBlock;
            TextBox tbox1 = Canvas.FindName("P_FAABFORANDRING_1_6") as TextBox;


            if (shouldShow)
            {
                (Canvas.FindName("GridColSkillnadsbelopp") as GridViewColumn).Width = 150;
                tblock2.Visibility = System.Windows.Visibility.Visible;
                tblock4.Visibility = System.Windows.Visibility.Visible;
                tbox1.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                (Canvas.FindName("GridColSkillnadsbelopp") as GridViewColumn).Width = 0;
                tblock2.Visibility = System.Windows.Visibility.Collapsed;
                tblock4.Visibility = System.Windows.Visibility.Collapsed;
                tbox1.Visibility = System.Windows.Visibility.Collapsed;

                // justera gui
                ((Canvas.Parent as System.Windows.Controls.ContentControl).Parent as System.Windows.Window).Width = 835;

                (Canvas.FindName("P_FAABFORANDRING_1_902") as Button).SetValue(Canvas.LeftProperty, (double)590);
                (Canvas.FindName("P_FAABFORANDRING_1_903") as Button).SetValue(Canvas.LeftProperty, (double)695);

                // These fixed sizes are applied only when the column is hidden; showing it
                // restores only the column width and visibilities.
                myListView.Width = 825;
                (Canvas.FindName("TabCtrl") as TabControl).Width = 795;
                (Canvas.FindName("P_FAABFORANDRING_1_900") as Button).Margin = new System.Windows.Thickness(570, 0, 0, 0);
            }

            Canvas.UpdateLayout();
        }

        /// <summary>
        /// Adds columns 3, 5, 6, 8 and 9 over all rows, rounding each cell to two decimals first;
        /// empty cells are skipped. The unboxing cast needs each non-empty cell to hold a double.
        /// For example, column 3 values 100 and -40 total 60.
        /// </summary>
        public void SumRows()
        {
            double totaltAntalSum = 0;
            double totaltUtdelningSum = 0;
            double totaltUttagSum = 0;
            double totaltAntalSum2 = 0;
            double totaltSparUtdSum = 0;

            for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
            {
                DataRow dr = MyMainDataTable.Rows[i];

                if (dr[3].ToString() != "")
                    totaltAntalSum += CoreCommonTypes.CTMath.RoundDecimals(2, (double)dr[3]);
                if (dr[5].ToString() != "")
                    totaltUtdelningSum += CoreCommonTypes.CTMath.RoundDecimals(2, (double)dr[5]);
                if (dr[6].ToString() != "")
                    totaltUttagSum += CoreCommonTypes.CTMath.RoundDecimals(2, (double)dr[6]);
                if (dr[8].ToString() != "")
                    totaltAntalSum2 += CoreCommonTypes.CTMath.RoundDecimals(2, (double)dr[8]);
                if (dr[9].ToString() != "")
                    totaltSparUtdSum += CoreCommonTypes.CTMath.RoundDecimals(2, (double)dr[9]);

            }

            TextBlock tblock1 = Canvas.FindName("FAABForandringarTbAntalSumma") as TextBlock;
            TextBlock tblock2 = Canvas.FindName("FAABForandringarTbOmkostnadsbeloppSumma") as TextBlock;
            TextBlock tblock3 = Canvas.FindName("FAABForandringarTbSkillnadsbeloppSumma") as TextBlock;
            TextBlock tblock4 = Canvas.FindName("FAABForandringarTbAntalSummaBolaget") as TextBlock;
            TextBlock tblock5 = Canvas.FindName("FAABForandringarTbSparUtd") as TextBlock;

            // Totals are shown with thousand separators. The column 3 total in
            // FAABForandringarTbAntalSumma is the text that Ok later copies into AntalAktierNu.
            tblock1.Text = FormatString.ThousandSeparator(totaltAntalSum.ToString());
            tblock2.Text = FormatString.ThousandSeparator(totaltUtdelningSum.ToString());
            tblock3.Text = FormatString.ThousandSeparator(totaltUttagSum.ToString());
            tblock4.Text = FormatString.ThousandSeparator(totaltAntalSum2.ToString());
            tblock5.Text = FormatString.ThousandSeparator(totaltSparUtdSum.ToString());
        }

        /// <summary>
        /// Does nothing when no row is selected. Otherwise it asks for confirmation and deletes
        /// only on Yes.
        /// </summary>
        public void DeleteSelected()
        {
            if (myListView.SelectedItems.Count == 0)
                return;

            if (QuickMessage.Show("Är du säker att du vill ta bort den markerade raden?",
                                                    "", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "")
                                                            == QuickMessage.ReturnValue.Yes)
            {

                // Second we need to remove the objects (listview object and the knowledge the array has of it.
                DataRowView dr = (DataRowView)myListView.SelectedItem;

                // Deletes the one row whose ID matches the selected item, then stops searching.
                for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
                {
                    if ((int)MyMainDataTable.Rows[i][7] == (int)dr[7])
                    {
                        // Remove from the DataTable
                        this.MyMainDataTable.Rows.RemoveAt(i);
                        i--;
                        break;
                    }
                }

                this.UpdateListViewText();


                // "Nollställ" GUIt ifall den visade raden inte finns kvar
                bool removed = false;
                // removed ends up true when the current ID is still in the table. If the deleted
                // row was the one being edited, ResetValues blanks the fields and sets the ID to
                // -1.
                for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
                {
                    if ((int)MyMainDataTable.Rows[i][7] == CurrentUniqueID)
                    {
                        removed = true;
                        break;
                    }
                }

                if (!removed)
                    this.ResetValues();

                // Marks the core as having unsaved changes after a confirmed delete.
                CoreMain.MainCore.IsDirty = true;
            }
        }

        /// <summary>
        /// Appends a blank row. Column 0 is the last row's column 0 plus one (3 gives 4), or 1 when
        /// the table is empty. The new ID from CreateNewUniqueID becomes CurrentUniqueID.
        /// AcceptChanges marks the new row unchanged; SetValues fills it right after in
        /// StoreCurrent.
        /// </summary>
        public void CreateNewRow()
        {

            // Create a new row in the DataTable
            if (MyMainDataTable.Rows.Count > 0)
            {
                DataRow dr = MyMainDataTable.NewRow();
                dr[0] = long.Parse(MyMainDataTable.Rows[MyMainDataTable.Rows.Count - 1][0].ToString()) + 1;
                dr[1] = "";
                dr[2] = "";
                dr[3] = 0;
                dr[4] = "";
                dr[5] = 0;
                dr[6] = 0;
                dr[7] = CreateNewUniqueID().ToString();
                dr[8] = 0;
                dr[9] = 0;
                MyMainDataTable.Rows.Add(dr);

                this.CurrentUniqueID = (int)dr[7];
            }
            else
            {
                DataRow dr = MyMainDataTable.NewRow();
                dr[0] = 1;
                dr[1] = "";
                dr[2] = "";
                dr[3] = 0;
                dr[4] = "";
                dr[5] = 0;
                dr[6] = 0;
                dr[7] = CreateNewUniqueID();
                dr[8] = 0;
                dr[9] = 0;

                MyMainDataTable.Rows.Add(dr);
                this.CurrentUniqueID = (int)dr[7];
            }

            // Reset the modified flag
            MyMainDataTable.Rows[MyMainDataTable.Rows.Count - 1].AcceptChanges();

            this.UpdateListViewText();

        }

        /// <summary>
        /// Returns one more than the largest ID in column 7, or 0 for an empty table; IDs 0, 4, 2
        /// give 5.
        /// </summary>
        public int CreateNewUniqueID()
        {
            int targetUniqueID = 0;
            for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
            {

                if ((int)MyMainDataTable.Rows[i][7] >= targetUniqueID)
                    targetUniqueID = (int)MyMainDataTable.Rows[i][7] + 1;


            }

            return targetUniqueID;
        }

        /// <summary>
        /// Blanks all eight fields and sets CurrentUniqueID to -1, so the next stored change
        /// creates a new row. Focus then moves to the event field.
        /// </summary>
        public void ResetValues()
        {
            this.SetField(773000001, "");
            this.SetField(773000002, "");
            this.SetField(773000003, 0);
            this.SetField(773000004, "");
            this.SetField(773000005, 0);
            this.SetField(773000006, 0);
            this.SetField(773000007, 0);
            this.SetField(773000008, 0);
            this.UpdateCtrls();
            this.CurrentUniqueID = -1;

            this.SetFocusOnField(773000001L);
        }

        /// <summary>
        /// Header texts that may be sorted on; a clicked header must match one of these exactly, or
        /// the click is ignored.
        /// </summary>
        private System.Collections.ArrayList headerArray = new System.Collections.ArrayList
                            (new string[] { "Händelse", "Datum", "Antal +/-", "Antal i bolaget +/-", "Omkostnadsbelopp", "Sparat utd.utrymme +/-", "Aktienr/kommentar","Skillnadsbelopp"});

        private System.Windows.Controls.GridViewColumnHeader headerClicked = new System.Windows.Controls.GridViewColumnHeader();
        /// <summary>
        /// Direction of the last sort, used to toggle when the same header is clicked again.
        /// </summary>
        private ListSortDirection lastDirection;
        /// <summary>
        /// Header that carries the sort arrow; its template is cleared when another header is
        /// sorted.
        /// </summary>
        private System.Windows.Controls.GridViewColumnHeader lastHeaderClicked = null;


        /// <summary>
        /// This method is invoked when the user clicks on the header of a column.
        /// </summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">Event arguments.</param>
        public void ForandringGridViewColumnHeaderClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            // OriginalSource is null-checked below, so clicks on other parts of the header area do
            // nothing.
            headerClicked = e.OriginalSource as GridViewColumnHeader;

            // Bara om någon faktiskt klickats på... i en kolumn som vi sorterar på (inget annat heller)
            if (headerClicked != null && headerClicked.Column != null)
            {
                string columnToSort = headerClicked.Column.Header.ToString();
                if (headerClicked != null && headerArray.IndexOf(columnToSort, 0) > -1)
                {
                    // A newly clicked header sorts descending first; clicking the same header
                    // again toggles the direction.
                    ListSortDirection direction;


                    // Om nya sorteras den fallande..
                    if (headerClicked != lastHeaderClicked)
                        direction = ListSortDirection.Descending;
                    else
                    {
                        if (lastDirection == ListSortDirection.Ascending)
                            direction = ListSortDirection.Descending;
                        else
                            direction = ListSortDirection.Ascending;
                    }

                    // The sort is applied before the arrow template is swapped, so the arrow
                    // matches the order now shown.
                    SortUttagenUtdelning(columnToSort, direction);
                    if (direction == ListSortDirection.Ascending)
                    {
                        headerClicked.Column.HeaderTemplate = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindResource("HeaderTemplateArrowUp") as System.Windows.DataTemplate;
                    }
                    else
                    {
                        headerClicked.Column.HeaderTemplate = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindResource("HeaderTemplateArrowDown") as System.Windows.DataTemplate;
                    }

                    // Remove arrow from previously sorted header
                    if (lastHeaderClicked != null && lastHeaderClicked != headerClicked)
                    {
                        // Only one header shows an arrow at a time.
                        lastHeaderClicked.Column.HeaderTemplate = null;
                    }

                    lastHeaderClicked = headerClicked;
                    lastDirection = direction;
                }
            }
        }


        /// <summary>
        /// Replaces any earlier sort with one on a single field, mapping header text to its data
        /// column name; for example "Antal +/-" sorts on "Antal". Each of the eight headers in
        /// headerArray has a branch here. Afterwards the first item in the sorted view is selected.
        /// </summary>
        private void SortUttagenUtdelning(string columnToSort, ListSortDirection direction)
        {
            ICollectionView dataView = System.Windows.Data.CollectionViewSource.GetDefaultView(this.myListView.ItemsSource);

            if (dataView != null)
            {
                // Clear sort descriptions
                dataView.SortDescriptions.Clear();

                // Create sort description
                SortDescription sortDescription = new SortDescription();


                if (columnToSort == "Händelse")
                {
                    sortDescription = new SortDescription("Händelse", direction);
                }
                else if (columnToSort == "Datum")
                {
                    sortDescription = new SortDescription("Datum", direction);
                }
                else if (columnToSort == "Antal +/-")
                {
                    sortDescription = new SortDescription("Antal", direction);
                }
                else if (columnToSort == "Aktienr/kommentar")
                {
                    sortDescription = new SortDescription("Aktienr", direction);
                }
                else if (columnToSort == "Omkostnadsbelopp")
                {
                    sortDescription = new SortDescription("Omkostnadsbelopp", direction);
                }
                else if (columnToSort == "Skillnadsbelopp")
                {
                    sortDescription = new SortDescription("Skillnadsbelopp", direction);
                }
                else if (columnToSort == "Antal i bolaget +/-")
                {
                    sortDescription = new SortDescription("AntalIBolaget", direction);

                }
                else if (columnToSort == "Sparat utd.utrymme +/-")
                {
                    sortDescription = new SortDescription("SparUtd", direction);

                }

                // Commi to CollectionView
                dataView.SortDescriptions.Add(sortDescription);
                // Fetch and refresh dataView
                dataView.Refresh();



            }

            myListView.SelectedIndex = 0;
        }

        #endregion

        #region Special Events

        /// <summary>
        /// Sorts the table by the "Datum" column, ascending, and assigns the sorted copy to
        /// MyMainDataTable. It then copies the displayed count total into AntalAktierNu on the
        /// guide or active company and calls WinSkattFaab.Sum. If form 786000 or 787000 is active,
        /// that form's PreProcessForm is run again. Finally it marks the dialog as not cancelled
        /// and closes it.
        /// </summary>
        public void Ok()
        {
            DataView dataView = this.MyMainDataTable.DefaultView;
            dataView.Sort = "Datum ASC";
            // ToTable builds a new table in the sorted order; later reads of MyMainDataTable in
            // this form see that table.
            this.MyMainDataTable = dataView.ToTable();

            // Put the resulting sum in tema variables, to be picked up by WinSkattMainClass
            TextBlock tblock1 = Canvas.FindName("FAABForandringarTbAntalSumma") as TextBlock;

            // Put the number of stock in the FAABMainClass...
            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
                WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.AntalAktierNu = tblock1.Text;
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.AntalAktierNu = tblock1.Text;

            // Sum any possible other rows that might be in the core (
            WinSkattFaab.WinSkattFaab.Sum();


            // Om vi står i rätt blankett kör vi Ompostningen igen... av gamla vanan...
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null && (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == 786000 || WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == 787000))
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PreProcessForm();


            // No cancel was made
            Cancel = false;

            // Dont know if there are a better way of accomplish this (dont like it at all)
            CloseDialog(this.Canvas);

        }

        /// <summary>
        /// Clears the edited table, then replaces it with a fresh copy of the snapshot and
        /// registers it in the model under "FaabForandring", so the model holds the pre-edit rows
        /// again.
        /// </summary>
        public void Avbryt()
        {
            // Re-fill the main datatable with the initiated Copy taken before edit
            MyMainDataTable.Rows.Clear();
            // Copying again keeps copyOfMyDataTable separate from the table handed to the model.
            MyMainDataTable = copyOfMyDataTable.Copy();


            // Sätt tabellen till kopian igen...
            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
                WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.SetTable("FaabForandring", MyMainDataTable);
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.SetTable("FaabForandring", MyMainDataTable);


            // Marks the dialog as cancelled before it closes.
            Cancel = true;



            CloseDialog(this.Canvas);

        }

        public void UpdateContextPanels()
        {
        }


        #endregion
    }
}
