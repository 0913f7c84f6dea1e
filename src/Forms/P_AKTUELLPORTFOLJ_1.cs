/*
 * Shows the current securities portfolio as a sortable list view on a worksheet form. Each
 * security name gets one row computed from the Vardepapper table, and the totals are written to
 * form fields. PreProcessForm fetches the table, fills the depot combo box, orders and sizes the
 * grid columns and builds the list; it runs again after a specification dialog or an import so
 * that everything is rebuilt. InitializeVardepapperListView does the full rebuild, while
 * UpdateVardepapperListView recomputes one security inside the existing collection and adjusts the
 * totals by difference. ImportTransPortfolj swaps in the securities, transaction and depot tables
 * read from another file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.ComponentModel;

using CoreCommonTypes;
using CoreEventManager;
using CoreFormModel;
using CoreInfo;
using CoreMain;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using CoreUtilities;

using Microsoft.Win32;

using WinSkattDialogs;
using WinSkattInfo;
using WinSkattMainClass;
using WinSkattFaab;

using DocumentSettings;
using CommonWinSkattFunctions;

namespace Forms
{
    /// <summary>
    /// Worksheet form for the portfolio page; form fields in the 750000000 range carry the person
    /// number, chosen depot, chosen price date, latest price date and the four totals.
    /// </summary>
    public class P_AKTUELLPORTFOLJ_1 : WinSkattFormWorksheet
    {
        /// <summary>
        /// Looked up by name on the form canvas in PreProcessForm, so it is null until that method
        /// has run.
        /// </summary>
        public ListView VardepapperListView;
        /// <summary>
        /// Replaced by a new instance on every full rebuild; UpdateVardepapperListView edits the
        /// current instance in place.
        /// </summary>
        private ObservableCollection<VardepapperCollectionObject> vardepapperCollection;
        /// <summary>
        /// Expected header order of the grid columns, refilled by UpdateColumnVisibility and used
        /// to find each column's position when widths are set.
        /// </summary>
        private List<string> columnOrderList = new List<string>();
        /// <summary>
        /// Starts as the model's Vardepapper table, but InitializeVardepapperListView replaces it
        /// with a sorted copy made by DataView.ToTable, so later reads see a snapshot until
        /// PreProcessForm fetches the table again.
        /// </summary>
        private DataTable VardepapperTable;
        private ModifyRegistry tmpReg;
        /// <summary>
        /// Set false while UpdateColumnVisibility is moving columns and true once their order is
        /// settled.
        /// </summary>
        private bool initiated;

        /// <summary>
        /// Passes the page number and the multiple number straight to the worksheet base class.
        /// </summary>
        public P_AKTUELLPORTFOLJ_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Prepares the form and builds the list. It runs on first display and again after the
        /// specification dialog closes without cancel and after an import, so every step here must
        /// tolerate being repeated.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // The securities tables are created on demand, so the form can open even when the
            // document has no securities data yet.
            if (WinSkattMain.Instance.TableModel.GetTable("Vardepapper") == null)
                WinSkattMain.Instance.CreateVardePapperTables();

            VardepapperTable = WinSkattMain.Instance.TableModel.GetTable("Vardepapper");
            // Must run before the list is built, because it sets field 750000003 to the all-depots
            // entry when empty, and the build reads that field.
            LoadDepaComboBox();

            VardepapperListView = Canvas.FindName("VardepapperListView") as ListView;

            // Reorders and sizes the columns and also performs a first full rebuild of the list.
            UpdateColumnVisibility();

            #region Sortering i listview
            // The default sort is by name with direction Descending. Sort rebuilds the list again
            // using this column and direction, and the same values are stored as the last-used
            // sort for later rebuilds.
            WinSkattForm.column_LastSortDirection = ListSortDirection.Descending;
            GridViewColumn gridColumn = new GridViewColumn();
            gridColumn.Header = "Beteckning";
            WinSkattForm.column_LastClicked = gridColumn;
            Sort(gridColumn, WinSkattForm.column_LastSortDirection);
            #endregion
            #region Händelser för listview
            // The context menu and the print and specification actions all work on the single
            // SelectedItem.
            VardepapperListView.SelectionMode = System.Windows.Controls.SelectionMode.Single;
            // Handlers are removed before being added because this method runs repeatedly; without
            // the removal each rerun would attach another copy and one double-click would open the
            // dialog several times.
            VardepapperListView.PreviewMouseDoubleClick -= new MouseButtonEventHandler(VardepapperListView_MouseDoubleClick);
            VardepapperListView.PreviewMouseDoubleClick += new MouseButtonEventHandler(VardepapperListView_MouseDoubleClick);
            VardepapperListView.ContextMenu = new ContextMenu();
            VardepapperListView.ContextMenuOpening -= new ContextMenuEventHandler(VardepapperListView_ContextMenuOpening);
            VardepapperListView.ContextMenuOpening += new ContextMenuEventHandler(VardepapperListView_ContextMenuOpening);
            #endregion
            // Shows the person number from the document's basic information in field 750000001.
            SetField(750000001, WinSkattMain.Instance.BasInfo.PersonNo);

            #region Nollställ kolumner
            // Restores the ribbon's hide-zero-rows checkbox from the state saved for this form and
            // multiple number; the checkbox may not exist on the ribbon, hence the null check.
            ActiproSoftware.Windows.Controls.Ribbon.Controls.CheckBox rbCheckBox = WinSkattMain.Instance.GetContextPanelItem("rbDoljNoll") as ActiproSoftware.Windows.Controls.Ribbon.Controls.CheckBox;
            if (rbCheckBox != null)
                rbCheckBox.IsChecked = WinSkattMain.Instance.AppData.GetContextButtonStatus(FormNo, MultNo, "rbDoljNoll");
            #endregion

            return RetCode.SUCCESS;
        }

        /// <summary>
        /// Rebuilds the context menu each time it opens. Opening on anything but a row's text,
        /// border or rectangle, or with no selected row, leaves the menu empty.
        /// </summary>
        void VardepapperListView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            bool mouseOverItem = false;

            VardepapperListView.ContextMenu.Items.Clear();

            // Only these element types count as a click on list content; clicks on scrollbars or
            // empty areas stop here with the menu already cleared.
            if (e.OriginalSource.GetType() != typeof(TextBlock) && e.OriginalSource.GetType() != typeof(Border) && e.OriginalSource.GetType() != typeof(Rectangle))
                return;

            if (VardepapperListView.SelectedItem == null)
            {
                return;
            }
            
            // Checks whether the pointer is over any generated row container; only then is the
            // Specifikation entry offered, while Skriv ut needs only a selected row.
            if (VardepapperListView.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                for (int i = 0; i < VardepapperListView.Items.Count; i++)
                {
                    DependencyObject dobj = VardepapperListView.ItemContainerGenerator.ContainerFromIndex(i);
                    if (dobj != null)
                    {
                        if ((dobj as ListViewItem).IsMouseOver)
                            mouseOverItem = true;
                    }
                }
            }
            #region Skriv ut, Specifikation, Transaktioner
            MenuItem popupItem = new MenuItem();
            popupItem.Header = "Skriv ut";
            // The item is new, so the removal finds nothing; the pair mirrors the handler wiring
            // used elsewhere.
            popupItem.Click -= new RoutedEventHandler(tmpPopupMenuItem_Click);
            popupItem.Click += new RoutedEventHandler(tmpPopupMenuItem_Click);
            VardepapperListView.ContextMenu.Items.Add(popupItem);

            if (mouseOverItem)
            {
                VardepapperListView.ContextMenu.Items.Add(new Separator());
                popupItem = new MenuItem();
                popupItem.Header = "Specifikation";
                popupItem.Click -= new RoutedEventHandler(tmpPopupMenuItem_Click);
                popupItem.Click += new RoutedEventHandler(tmpPopupMenuItem_Click);
                VardepapperListView.ContextMenu.Items.Add(popupItem);
            }
            #endregion
        }

        /// <summary>
        /// Dispatches on the menu header text: a header containing "Skriv" prints the selected
        /// security's specification, and one containing "Spec" opens the specification dialog.
        /// </summary>
        private void tmpPopupMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (sender == null) return;

            if (item.Header.ToString().Contains("Skriv"))
            {
                VardepapperCollectionObject selectedRow = VardepapperListView.SelectedItem as VardepapperCollectionObject;
                if (VardepapperListView.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    // The print preview receives the selected security name and the depot without
                    // its percent part, then renders the "Specifikation" report.
                    PreviewDialog.printDialogUserData = new List<string>() { selectedRow.Namn };
                    Specifikation.Depa = WinSkattMain.GetDepaWithOutProcentSign(GetXField(750000003));
                    PreviewDialog.Show("Specifikation");
                }
            }
            if (item.Header.ToString().Contains("Spec"))
                GoToSpecification();
        }

        /// <summary>
        /// Saves the current grid column widths before the base class finishes with the form.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            WinSkattForm.SetColumnWidthToReg(VardepapperListView.View as GridView);
            return RetCode.SUCCESS;
        }

        /// <summary>
        /// Field 750000003 is the depot combo box and 750000007 the price date; changing either
        /// rebuilds the whole list with the last-used sort.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            if (controlNo == 750000003 || controlNo == 750000007) //Depå, Datumcombo
                InitializeVardepapperListView(null, null);

            return RetCode.SUCCESS;
        }

        /// <summary>
        /// Treats a right-click on a control like a normal button click; the menu choice argument
        /// is not used.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);

            return RetCode.SUCCESS;
        }

        /// <summary>
        /// Fills the depot combo box from the depot list. Entries of the form "percent_number" are
        /// shown as "number percent%": "50_1234" becomes "1234 50%", and "_1234" becomes "1234". An
        /// empty entry still adds a blank item. The list is sorted by its text, and "Visa alla
        /// depåer" is then inserted at the top.
        /// </summary>
        private void LoadDepaComboBox()
        {
            ComboBox combobox3 = Canvas.FindName("P_AKTUELLPORTFOLJ_1_3") as ComboBox;
            // Selection is matched on the item's text, so the string stored in field 750000003
            // selects the matching entry.
            combobox3.SelectedValuePath = "Content";
            List<string> deponr = WinSkattMain.Instance.GetDepaer();
            ComboBoxItem tmp = null;

            combobox3.Items.Clear();
            for (int i = 0; i < deponr.Count; i++)
            {
                tmp = new ComboBoxItem();

                string[] depaSplit = deponr[i].Split(new char[] { '_' });
                if (deponr[i] != "")
                {
                    if (depaSplit[0] != "")
                    {
                        tmp.Content = depaSplit[1] + " " + depaSplit[0] + "%";
                    }
                    else
                    {
                        tmp.Content = depaSplit[1];
                    }
                }
                combobox3.Items.Add(tmp);
            }
            SortDescription depaDescription = new SortDescription("Content", ListSortDirection.Ascending);
            combobox3.Items.SortDescriptions.Add(depaDescription);

            tmp = new ComboBoxItem();
            tmp.Content = "Visa alla depåer";
            combobox3.Items.Insert(0, tmp);

            // With no stored depot choice, the form defaults to showing all depots.
            if (GetXField(750000003) == "")
                SetField(750000003, "Visa alla depåer");
            if (combobox3.SelectedValue == null)
                combobox3.SelectedValue = "Visa alla depåer";
        }

        /// <summary>
        /// Full rebuild for outside callers; it also marks the document as changed.
        /// </summary>
        public void InitializeVardepapperListView()
        {
            InitializeVardepapperListView(null, null);
            MainCore.IsDirty = true;
        }

        /// <summary>
        /// Recomputes the row for one security name and adjusts the total fields by the difference
        /// between its old and new values instead of summing all rows again. If the security now
        /// has zero quantity and is not flagged to stay, its row is removed and its old values are
        /// taken out of the totals.
        /// </summary>
        private void UpdateVardepapperListView(string NamnCurrentShare)
        {
            // Apostrophes are doubled for the DataTable filter syntax, so "O'Neil" becomes Namn
            // LIKE 'O''Neil'; a null name filters on the empty string.
            string filterString = "Namn LIKE '" + (NamnCurrentShare ?? "").Replace("'", "''") + "'";
            DataRow[] drs = null;
            try
            {
                // A filter that fails to parse is ignored; drs then stays null and the row loop is
                // skipped.
                drs = VardepapperTable.Select(filterString, "");
            }
            catch {}

            double TAnskaffningspris = 0;
            double TMarknadsvarde = 0;
            double TForandringkr = 0;
            double Forandringkrvarde = 0;
            double TGenomsnitt_ansk = 0;
            // The running totals start from the values currently shown on the form, since this
            // method only corrects them for one security.
            TAnskaffningspris = GetField(750000890);
            TMarknadsvarde = GetField(750000891);
            TForandringkr = GetField(750000893);
            GetField(750000894);

            VardepapperCollectionObject sharedRow;
            double AktuelltAntal = 0;
            double Anskaffningspris = 0;
            double Marknadsvarde = 0;
            string Forandringkr = "";
            string Forandringprocent = "";
            string PickedDepa = WinSkattMain.GetDepaWithOutProcentSign(GetXField(750000003));
            // The price date is today's short date when the date field is empty or the first-time
            // flag is set; unlike the full rebuild, this does not clear the flag.
            string valdDatumForKurser = ((GetXField(750000007) == "") || WinSkattMain.Instance.SetDateFirstTime) ? DateTime.Now.ToShortDateString().ToString() : GetXField(750000007);
            string tempDate = "";
            string errorMessage = "";
            string lastSelectedDate = "";

            // TryParse writes 0 on failure, so the 100 never survives. The value is then turned
            // into a fraction: "50" gives 0.5, while 0, a negative value or unparsable text gives
            // 1. The all-depots choice always uses 1.
            double depaProcAndel = 100;
            double.TryParse(WinSkattMain.Instance.GetProcFordelning(PickedDepa), out depaProcAndel);
            depaProcAndel = ((depaProcAndel / 100.0) > 0) ? depaProcAndel / 100.0 : 1; //Andel av depåkontot som skall beräknas på
            bool dirtyBit = false;
            if (PickedDepa == "Visa alla depåer")
                depaProcAndel = 1;

            tempDate = "";
            if (drs != null)
            {
                foreach (System.Data.DataRow item in drs)
                {
                    string nameVal = item[0].ToString();
                    double acquisitionVal = 0;
                    // Column 9 holds a per-unit price that is multiplied by the quantity to get
                    // the market value. Dots are replaced with commas before parsing, and an
                    // infinite result counts as 0.
                    double.TryParse(item[9].ToString().Replace(".", ","), out acquisitionVal);
                    acquisitionVal = double.IsInfinity(acquisitionVal) ? 0 : acquisitionVal;
                    string actCodeVal = item[10].ToString();

                    // All matching rows share the one filtered name, so the loop processes only
                    // the first row; a second row with the same name ends it.
                    if (tempDate == nameVal)
                        break;

                    tempDate = nameVal;

                    AktuelltAntal = 0;
                    dirtyBit = true;
                    // Returns the acquisition price and fills in the current quantity, the
                    // keep-row flag and the latest transaction date through ref parameters.
                    // Example: a price of 1000 for 100 units gives an average of 10.
                    Anskaffningspris = WinSkattMain.Instance.CalculateAnskaffningsPris(ref AktuelltAntal, nameVal, PickedDepa, "", valdDatumForKurser, depaProcAndel, ref dirtyBit, ref lastSelectedDate);
                    TGenomsnitt_ansk = AktuelltAntal != 0 ? Anskaffningspris / AktuelltAntal : 0;

                    // With hide-zero-rows on, the keep flag is cleared, so a security whose
                    // quantity is 0 is removed from the list below.
                    if (WinSkattMain.Instance.AppData.GetContextButtonStatus(FormNo, MultNo, "rbDoljNoll")) // "Dölj nollposter"
                        dirtyBit = false;

                    Marknadsvarde = acquisitionVal * AktuelltAntal;

                    // A zero or negative quantity shows no acquisition price or market value, and
                    // the change columns stay empty.
                    if (AktuelltAntal <= 0)
                    {
                        Anskaffningspris = 0;
                        Marknadsvarde = 0;
                        acquisitionVal = 0;
                    }

                    if (acquisitionVal != 0)
                    {
                        Forandringkr = FormatString.SetNoOfDecimals((Marknadsvarde - Anskaffningspris).ToString(), 2);
                        Forandringkrvarde = Marknadsvarde - Anskaffningspris;
                        // The sign comes from comparing market value with price, and the size from
                        // this formula. Example: a price of 1000 with 12 × 100 = 1200 market value
                        // gives −20, the minus is stripped and "20.00" is shown. A market value of
                        // 800 gives 20, shown as "-20.00".
                        double Forandring = 100 * (1 - (acquisitionVal * AktuelltAntal) / Anskaffningspris);
                        if (Marknadsvarde < Anskaffningspris)
                            Forandringprocent = "-" + FormatString.SetNoOfDecimals(Forandring.ToString(), 2);
                        else
                            Forandringprocent = FormatString.SetNoOfDecimals(Forandring.ToString().Replace("-", ""), 2);
                    }
                }
            }
            foreach (VardepapperCollectionObject item in VardepapperCollection)
            {
                if (item.Namn == NamnCurrentShare)
                {
                    // This removal happens before the totals are adjusted, so the old values are
                    // subtracted exactly once.
                    if (!dirtyBit && AktuelltAntal == 0)
                    {
                        TAnskaffningspris -= FormatString.StringToDouble(item.Anskaffningspris);
                        TMarknadsvarde -= FormatString.StringToDouble(item.Marknadsvarde);
                        TForandringkr -= FormatString.StringToDouble(item.Forandringkr);
                        VardepapperCollection.Remove(item);
                        break;
                    }

                    double oldAcqPrice = FormatString.StringToDouble(item.Anskaffningspris);
                    double oldMarketPrice = FormatString.StringToDouble(item.Marknadsvarde);
                    double oldChange = FormatString.StringToDouble(item.Forandringkr);
                    double oldChangePercent = FormatString.StringToDouble(item.Forandringprocent);
                    double oldAverageAcq = FormatString.StringToDouble(item.Genomsnitt_ansk);

                    // Each total swaps the row's old displayed value for the new one. Example: a
                    // total of 5000 with an old row value of 1000 and a new value of 1200 becomes
                    // 5200.
                    TAnskaffningspris = TAnskaffningspris - oldAcqPrice + Anskaffningspris;
                    TMarknadsvarde = TMarknadsvarde - oldMarketPrice + Marknadsvarde;
                    TForandringkr = TForandringkr - oldChange + Forandringkrvarde;

                    // Popup choice 2 of the values-from-attachment button rounds quantities to 2
                    // decimals and choice 1 to 0; choice 1 wins when both are set, and 4 decimals
                    // is the default.
                    bool calcsharesMenuChecked = WinSkattMain.Instance.AppData.GetContextPopupButtonStatus(750, 1, "rbHamtaVardenFranBilaga", 2);
                    bool calcsharesMenuChecked2 = WinSkattMain.Instance.AppData.GetContextPopupButtonStatus(750, 1, "rbHamtaVardenFranBilaga", 1);
                    int decimalCountNr = 4;
                    if (calcsharesMenuChecked)
                        decimalCountNr = 2;
                    if (calcsharesMenuChecked2)
                        decimalCountNr = 0;

                    string tmpTotalAmount = FormatString.SetNoOfDecimals(AktuelltAntal.ToString(), 4);
                    if (calcsharesMenuChecked || calcsharesMenuChecked2)
                    {
                        tmpTotalAmount = CTMath.RoundDecimals(decimalCountNr, FormatString.StringToDouble(tmpTotalAmount)).ToString();
                        tmpTotalAmount = FormatString.SetNoOfDecimals(tmpTotalAmount, decimalCountNr);
                    }

                    item.Aktuelltantal = FormatString.ThousandSeparator(tmpTotalAmount);
                    item.Anskaffningspris = FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(Anskaffningspris.ToString(), 2));
                    // A market value of zero or less is shown as an empty cell.
                    item.Marknadsvarde = Marknadsvarde > 0 ? FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(Marknadsvarde.ToString(), 2)) : "";
                    item.Forandringkr = FormatString.ThousandSeparator(Forandringkr);
                    item.Forandringprocent = FormatString.ThousandSeparator(Forandringprocent);
                    item.Genomsnitt_ansk = FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(FormatString.DoubleToString(Math.Round(TGenomsnitt_ansk, 2)), 2));
                    break;
                }
            }

            // ItemsSource is cleared first so the view re-reads the edited item properties, which
            // are set on an existing object and not announced as a collection change.
            VardepapperListView.ItemsSource = null;
            VardepapperListView.ItemsSource = VardepapperCollection;
            VardepapperListView.UpdateLayout();

            SetField(750000002, errorMessage);
            SetField(750000890, TAnskaffningspris);
            SetField(750000891, TMarknadsvarde);
            SetField(750000893, TForandringkr);
            // Total change percent is the total change over the total price. Example: 500 / 10000
            // × 100 = 5.
            SetField(750000894, 100 * (TForandringkr / TAnskaffningspris));
            UpdateCtrls();
        }

        /// <summary>
        /// Rebuilds the whole list from the table. It groups rows by name, computes each security's
        /// figures, sorts the rows by the given or last-used column, publishes a new collection,
        /// and writes the latest price date and the totals to the form fields.
        /// </summary>
        private void InitializeVardepapperListView(GridViewColumn column, object direction)
        {
            try
            {
                // The loop below groups consecutive rows with the same name, so the table is first
                // sorted by name to make each security's rows adjacent. If sorting fails, the
                // unsorted table is used.
                VardepapperTable.DefaultView.Sort = "Namn ASC";
                VardepapperTable = VardepapperTable.DefaultView.ToTable();
            }
            catch { }
            string PickedDepa = WinSkattMain.GetDepaWithOutProcentSign(GetXField(750000003));
            string selectedDateForKurser = "";

            // After today's date has been used once, it is written to the date field and the
            // first-time flag is cleared, so later rebuilds keep the stored date.
            string valdDatumForKurser = ((GetXField(750000007) == "") || WinSkattMain.Instance.SetDateFirstTime) ?
                DateTime.Now.ToShortDateString().ToString() : GetXField(750000007);
            SetField(750000007, valdDatumForKurser);
            WinSkattMain.Instance.SetDateFirstTime = false;

            string tempDate = "";
            string latestDate = "";

            double depaProcAndel = 100;
            double.TryParse(WinSkattMain.Instance.GetProcFordelning(PickedDepa), out depaProcAndel);
            depaProcAndel = ((depaProcAndel / 100.0) > 0) ? depaProcAndel / 100.0 : 1; //Andel av depåkontot som skall beräknas på
            bool dirtyBit = false;

            double totAcqPrice = 0;
            double totMarketValue = 0;
            double totChange = 0;
            double totChangePercent = 0;

            List<VardepapperCollectionObject> tmpList = new List<VardepapperCollectionObject>();

            // Only the first row of each name is used. Its column 9 price and column 10 date stand
            // for the security, and later rows with the same name are skipped by the name check.
            for (int curRow = 0; curRow < VardepapperTable.Rows.Count; curRow++)
            {
                DataRow tmpRow = VardepapperTable.Rows[curRow];

                string nameVal = tmpRow[0].ToString();
                double acquisitionVal = FormatString.StringToDouble(tmpRow[9].ToString().Replace(".", ","));
                acquisitionVal = double.IsInfinity(acquisitionVal) ? 0 : acquisitionVal;
                string actCodeVal = tmpRow[10].ToString();

                if (tempDate != nameVal)
                {
                    tempDate = nameVal;
                    dirtyBit = false;

                    string Forandringkr = "";
                    string Forandringprocent = "";
                    string lastSelectedDate = "";
                    double Anskaffningspris = 0;
                    double AktuelltAntal = 0;
                    double AnskaffningVal = 0;
                    double ForandringkrDouble = 0;
                    double ForandringprocentDouble = 0;

                    Anskaffningspris = WinSkattMain.Instance.CalculateAnskaffningsPris(ref AktuelltAntal, nameVal, PickedDepa, selectedDateForKurser, valdDatumForKurser, depaProcAndel, ref dirtyBit, ref lastSelectedDate);
                    AnskaffningVal = AktuelltAntal != 0 ? Anskaffningspris / AktuelltAntal : 0;

                    // A security is listed only when the calculation flags it. With hide-zero-rows
                    // on, it also needs a non-zero quantity.
                    if (dirtyBit)
                    {
                        if (AktuelltAntal != 0 || !WinSkattMain.Instance.AppData.GetContextButtonStatus(FormNo, MultNo, "rbDoljNoll")) //"Dölj nollposter"
                        {
                            // Dates are compared as numbers with the hyphens removed: "2020-03-15"
                            // becomes 20200315. The largest date among the listed securities goes
                            // to field 750000002.
                            long lastDate = CoreCommonTypes.FormatString.StringToLong(latestDate.Replace("-", ""));
                            long tmpDate2 = CoreCommonTypes.FormatString.StringToLong(lastSelectedDate.Replace("-", ""));
                            if (lastDate < tmpDate2 || latestDate == "")
                                latestDate = lastSelectedDate;

                            double Marknadsvarde = acquisitionVal * AktuelltAntal;

                            // A zero or negative quantity also clears the price date, so the row
                            // shows no market data.
                            if (AktuelltAntal <= 0)
                            {
                                Anskaffningspris = 0;
                                Marknadsvarde = 0;
                                acquisitionVal = 0;
                                actCodeVal = "";
                            }

                            if (acquisitionVal != 0)
                            {
                                Forandringkr = FormatString.SetNoOfDecimals((Marknadsvarde - Anskaffningspris).ToString(), 2);
                                double Forandring = 100 * (1 - (acquisitionVal * AktuelltAntal) / Anskaffningspris);
                                if (Marknadsvarde < Anskaffningspris)
                                    Forandringprocent = "-" + FormatString.SetNoOfDecimals(Forandring.ToString(), 2);
                                else
                                    Forandringprocent = FormatString.SetNoOfDecimals(Forandring.ToString().Replace("-", ""), 2);
                            }
                            // The formatted change strings are parsed back to numbers so the
                            // totals match what the rows display.
                            ForandringkrDouble = FormatString.StringToDouble(Forandringkr);
                            ForandringprocentDouble = FormatString.StringToDouble(Forandringprocent);

                            totAcqPrice += Anskaffningspris;
                            totMarketValue += Marknadsvarde;
                            totChange += ForandringkrDouble;
                            totChangePercent += ForandringprocentDouble;

                            int decimalCountNr = 4;
                            bool calcshares = WinSkattMain.Instance.AppData.GetContextPopupButtonStatus(750, 1, "rbHamtaVardenFranBilaga", 2);
                            bool calcshares2 = WinSkattMain.Instance.AppData.GetContextPopupButtonStatus(750, 1, "rbHamtaVardenFranBilaga", 1);
                            if (calcshares)
                                decimalCountNr = 2;
                            if (calcshares2)
                                decimalCountNr = 0;

                            // The quantity is first formatted to 4 decimals, then rounded again
                            // when a values-from-attachment choice is active. Example: 12.3456
                            // with choice 2 becomes 12.35.
                            string tmpTotalAmount = FormatString.SetNoOfDecimals(CTMath.PosValue(AktuelltAntal).ToString(), 4);
                            if (calcshares || calcshares2)
                            {
                                tmpTotalAmount = CTMath.RoundDecimals(decimalCountNr, FormatString.StringToDouble(tmpTotalAmount)).ToString();
                                tmpTotalAmount = FormatString.SetNoOfDecimals(tmpTotalAmount, decimalCountNr);
                            }

                            tmpList.Add(new VardepapperCollectionObject
                            {
                                Namn = nameVal,
                                Aktuelltantal = FormatString.ThousandSeparator(tmpTotalAmount),
                                Anskaffningspris = Anskaffningspris != 0 ? FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(Anskaffningspris.ToString(), 2)) : "",
                                Marknadsvarde = Marknadsvarde != 0 ? FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(Marknadsvarde.ToString(), 2)) : "",
                                Datumforsenastekurs = Date.DateWithHyphen(actCodeVal),
                                Forandringkr = FormatString.ThousandSeparator(Forandringkr),
                                Forandringprocent = FormatString.ThousandSeparator(Forandringprocent),
                                Genomsnitt_ansk = FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(FormatString.DoubleToString(Math.Round(AnskaffningVal, 2)), 2))
                            });
                        }
                    }
                }
            }

            // Rebuilds started by a control change or a column reset pass no column, so the last
            // clicked column and direction are reused.
            if (column == null)
            {
                column = WinSkattForm.column_LastClicked;
                direction = WinSkattForm.column_LastSortDirection;
            }

            if (column != null)
            {
                // The numeric columns are compared by the value of their formatted text, so the
                // thousand separators do not decide the order; an empty value counts as 0.
                string header = column.Header.ToString();

                // Each header selects a comparer that sorts ascending. An unknown header leaves
                // the list in table order, which the reversal still applies to.
                if (header == "Beteckning")
                {
                    tmpList.Sort(delegate(VardepapperCollectionObject obj0, VardepapperCollectionObject obj1)
                    {
                        return obj0.Namn.CompareTo(obj1.Namn);
                    });
                }
                else if (header == "Aktuellt antal")
                {
                    tmpList.Sort(delegate(VardepapperCollectionObject obj0, VardepapperCollectionObject obj1)
                    {
                        return FormatString.StringToDouble(obj0.Aktuelltantal).CompareTo(FormatString.StringToDouble(obj1.Aktuelltantal));
                    });
                }
                else if (header == "Anskaffningspris")
                {
                    tmpList.Sort(delegate(VardepapperCollectionObject obj0, VardepapperCollectionObject obj1)
                    {
                        return FormatString.StringToDouble(obj0.Anskaffningspris).CompareTo(FormatString.StringToDouble(obj1.Anskaffningspris));
                    });
                }
                else if (header == "Marknadsvärde")
                {
                    tmpList.Sort(delegate(VardepapperCollectionObject obj0, VardepapperCollectionObject obj1)
                    {
                        return FormatString.StringToDouble(obj0.Marknadsvarde).CompareTo(FormatString.StringToDouble(obj1.Marknadsvarde));
                    });
                }
                else if (header == "Datum för senaste kurs")
                {
                    tmpList.Sort(delegate(VardepapperCollectionObject obj0, VardepapperCollectionObject obj1)
                    {
                        return obj0.Datumforsenastekurs.CompareTo(obj1.Datumforsenastekurs);
                    });
                }
                else if (header == "Förändring (kr)")
                {
                    tmpList.Sort(delegate(VardepapperCollectionObject obj0, VardepapperCollectionObject obj1)
                    {
                        return FormatString.StringToDouble(obj0.Forandringkr).CompareTo(FormatString.StringToDouble(obj1.Forandringkr));
                    });
                }
                else if (header == "Förändring (%)")
                {
                    tmpList.Sort(delegate(VardepapperCollectionObject obj0, VardepapperCollectionObject obj1)
                    {
                        return FormatString.StringToDouble(obj0.Forandringprocent).CompareTo(FormatString.StringToDouble(obj1.Forandringprocent));
                    });
                }
                else if (header == "Snitt ansk.")
                {
                    tmpList.Sort(delegate(VardepapperCollectionObject obj0, VardepapperCollectionObject obj1)
                    {
                        return FormatString.StringToDouble(obj0.Genomsnitt_ansk).CompareTo(FormatString.StringToDouble(obj1.Genomsnitt_ansk));
                    });
                }
                // The list stays in comparer order for Descending and is reversed for Ascending.
                if ((ListSortDirection)direction == ListSortDirection.Ascending)
                    tmpList.Reverse();
            }

            // A new collection is created on each rebuild, so any reference obtained earlier
            // through GetVardepapperCollection no longer reflects the list.
            VardepapperCollection = new ObservableCollection<VardepapperCollectionObject>();
            for (int i = 0; i < tmpList.Count; i++)
                VardepapperCollection.Add(tmpList[i]);

            tmpList.Clear();

            VardepapperListView.ItemsSource = VardepapperCollection;
            VardepapperListView.UpdateLayout();

            SetField(750000002, latestDate);
            SetField(750000890, totAcqPrice);
            SetField(750000891, totMarketValue);
            SetField(750000893, totChange);
            // Total change percent is computed as in UpdateVardepapperListView, from the summed
            // change and summed acquisition price.
            SetField(750000894, 100 * (totChange / totAcqPrice));
            UpdateCtrls();
        }

        /// <summary>
        /// The same element-type filter as the context menu means only double-clicks on row content
        /// open the specification. The event is then marked handled so the list does not process it
        /// further.
        /// </summary>
        public void VardepapperListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource.GetType() != typeof(TextBlock) && e.OriginalSource.GetType() != typeof(Border) && e.OriginalSource.GetType() != typeof(Rectangle))
                return;

            GoToSpecification();
            e.Handled = true;
        }

        /// <summary>
        /// Opens the specification dialog for the selected security in the chosen depot. When the
        /// dialog is not cancelled, the column widths are saved and the form is fully prepared
        /// again, because the dialog may have changed the underlying data.
        /// </summary>
        public void GoToSpecification()
        {
            VardepapperCollectionObject selectedRow = VardepapperListView.SelectedItem as VardepapperCollectionObject;
            if (selectedRow != null && VardepapperListView.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                Specifikation.Beteckning = selectedRow.Namn;
                Specifikation.Depa = WinSkattMain.GetDepaWithOutProcentSign(GetXField(750000003)); 
                Specifikation.Open();
                if (!Specifikation.Cancel)
                {
                    PostProcessForm();
                    PreProcessForm();
                }
            }
        }

        /// <summary>
        /// Full rebuild sorted by the given column and direction, followed by a layout pass.
        /// </summary>
        public void Sort(GridViewColumn column, ListSortDirection direction)
        {
            InitializeVardepapperListView(column, direction);
            VardepapperListView.UpdateLayout();
        }

        /// <summary>
        /// Moves grid columns so their headers follow columnOrderList, applies the saved widths,
        /// stores them and rebuilds the list. A saved width of 0 or less hides a column. A positive
        /// width under 20 is replaced by that column's default: Beteckning stored as 15 becomes 28,
        /// and 150 stays 150.
        /// </summary>
        public void UpdateColumnVisibility()
        {
            GridView gridView = VardepapperListView.View as GridView;
            WinSkattAppData appData = (WinSkattAppData)WinSkattMain.Instance.AppData;
            columnOrderList.Clear();
            columnOrderList.Add("Beteckning"); //0
            columnOrderList.Add("Aktuellt antal"); //1
            columnOrderList.Add("Anskaffningspris"); //2
            columnOrderList.Add("Marknadsvärde"); //3
            columnOrderList.Add("Kursdatum"); //4
            columnOrderList.Add("Förändring (kr)"); //5
            columnOrderList.Add("Förändring (%)"); //6
            columnOrderList.Add("Snitt ansk."); //7
            for (int i = 0; i < columnOrderList.Count; i++)
            {
                // When a header is out of place, the column with the expected header is searched
                // for and moved to that position. A header not found anywhere leaves that position
                // unchanged.
                if (gridView.Columns[i].Header.ToString() != columnOrderList[i])
                {
                    for (int j = 0; j < gridView.Columns.Count; j++)
                    {
                        if (gridView.Columns[j].Header.ToString() == columnOrderList[i])
                        {
                            initiated = false;
                            gridView.Columns.Move(j, i);
                            break;
                        }
                    }
                }
            }
            initiated = true;
            int p = 0;
            // Each width is applied at the position returned for the header, not at a fixed index.
            p = WinSkattForm.GetColumnPosition(columnOrderList, "Beteckning");
            if (appData.Beteckning > 0)
            {
                if (appData.Beteckning < 20)
                    gridView.Columns[p].Width = 28;
                else
                    gridView.Columns[p].Width = appData.Beteckning;
            }
            else
                gridView.Columns[p].Width = 0;

            p = WinSkattForm.GetColumnPosition(columnOrderList, "Aktuellt antal");
            if (appData.Aktuellt_Antal > 0)
            {
                if (appData.Aktuellt_Antal < 20)
                    gridView.Columns[p].Width = 73;
                else
                    gridView.Columns[p].Width = appData.Aktuellt_Antal;
            }
            else
                gridView.Columns[p].Width = 0;

            p = WinSkattForm.GetColumnPosition(columnOrderList, "Anskaffningspris");
            if (appData.Anskaffningspris > 0)
            {
                if (appData.Anskaffningspris < 20)
                    gridView.Columns[p].Width = 33;
                else
                    gridView.Columns[p].Width = appData.Anskaffningspris;
            }
            else
                gridView.Columns[p].Width = 0;

            p = WinSkattForm.GetColumnPosition(columnOrderList, "Marknadsvärde");
            if (appData.Marknadsvarde > 0)
            {
                if (appData.Marknadsvarde < 20)
                    gridView.Columns[p].Width = 90;
                else
                    gridView.Columns[p].Width = appData.Marknadsvarde;
            }
            else
                gridView.Columns[p].Width = 0;

            p = WinSkattForm.GetColumnPosition(columnOrderList, "Kursdatum");
            if (appData.Kursdatum > 0)
            {
                if (appData.Kursdatum < 20)
                    gridView.Columns[p].Width = 70;
                else
                    gridView.Columns[p].Width = appData.Kursdatum;
            }
            else
                gridView.Columns[p].Width = 0;

            p = WinSkattForm.GetColumnPosition(columnOrderList, "Förändring (kr)");
            if (appData.Forandring_Kr > 0)
            {
                if (appData.Forandring_Kr < 20)
                    gridView.Columns[p].Width = 29;
                else
                    gridView.Columns[p].Width = appData.Forandring_Kr;
            }
            else
                gridView.Columns[p].Width = 0;

            p = WinSkattForm.GetColumnPosition(columnOrderList, "Förändring (%)");
            if (appData.Forandring_Procent > 0)
            {
                if (appData.Forandring_Procent < 20)
                    gridView.Columns[p].Width = 70;
                else
                    gridView.Columns[p].Width = appData.Forandring_Procent;
            }
            else
                gridView.Columns[p].Width = 0;

            p = WinSkattForm.GetColumnPosition(columnOrderList, "Snitt ansk.");
            if (appData.Genomsnitt_Ansk > 0)
            {
                if (appData.Genomsnitt_Ansk < 20)
                    gridView.Columns[p].Width = 40;
                else
                    gridView.Columns[p].Width = appData.Genomsnitt_Ansk;
            }
            else
                gridView.Columns[p].Width = 0;

            // The chosen widths are written back before the rebuild, so the next PostProcessForm
            // or reopen sees the same values.
            WinSkattForm.SetColumnWidthToReg(gridView);
            InitializeVardepapperListView(null, null);
        }

        /// <summary>
        /// Importera transaktioner från separat fil
        /// </summary>
        /// <param name="sender"></param>
        public void ImportTransPortfolj(object sender)
        {
            ModifyRegistry myReg = new ModifyRegistry();
            myReg.BaseRegistryKey = Registry.CurrentUser;
            // The dialog starts in the data folder stored in the current user's registry under
            // this key, and falls back to the shared documents folder when that value is empty or
            // the folder does not exist.
            myReg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
            string filter = "Deklarationsfiler (*.sk7)|*.sk7|" + "Alla filer (*.*)|*.*";
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();

            #region Sök efter filer i data katalogen
            string dataDir = myReg.Read("data");
            string commonDocumentFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            if (dataDir != null && dataDir.Length > 0 && Directory.Exists(dataDir))
                dlg.InitialDirectory = dataDir;
            else
                dlg.InitialDirectory = commonDocumentFolder;

            dlg.Filter = filter;
            dlg.FilterIndex = 1;
            dlg.RestoreDirectory = true;
            #endregion
            #region Läs noggrant och importera
            // Only names ending in ".sk7" are read; any other choice shows the cannot-import
            // warning.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fname = dlg.FileName;
                if (fname.EndsWith(".sk7"))
                {
                    BasInfo xBasInfo = new BasInfo();
                    CoreFormModel.FormModel xFormModel = new CoreFormModel.FormModel();
                    WinSkattAppData xAppData = new WinSkattAppData();
                    WinSkattDocSettings xDocSettings = new WinSkattDocSettings();
                    TableModel xTableModel = new TableModel();
                    List<ForetagFAAB> foreignFabsList = new List<ForetagFAAB>();
                    List<P_BILAGEHANTERARE.DeklarationObjects> declarationsList = new List<P_BILAGEHANTERARE.DeklarationObjects>();
                    System.Data.DataTable tmpVardeTable = null;
                    System.Data.DataTable tmpTransTable = null;
                    System.Data.DataTable tmpDepaTable = null;

                    #region Läsa filen
                    try
                    {
                        // The file is loaded into new, separate model objects, so nothing in the
                        // open document changes until the tables are swapped in below.
                        WinSkattMain.Instance.GetObjectsFromFile(fname, ref xBasInfo, ref xFormModel, ref xAppData, ref xDocSettings, ref xTableModel, ref foreignFabsList, ref declarationsList, false);
                        for (int i = 0; i < xTableModel.TableList.Count; i++)
                        {
                            System.Data.DataTable item = xTableModel.TableList[i] as System.Data.DataTable;
                            if (item.TableName == "Vardepapper")
                                tmpVardeTable = item;
                            else if (item.TableName == "Transaktioner")
                                tmpTransTable = item;
                            else if (item.TableName == "Depa")
                                tmpDepaTable = item;
                        }

                        if (tmpVardeTable != null && (tmpTransTable == null || tmpDepaTable == null))
                        {
                            QuickMessage.Show("Det går inte att importera från denna fil. Välj någon annan fil.", QuickMessage.Image.Warning);
                            return;
                        }

                        // A file whose securities table has no rows is rejected. The catch below
                        // turns any read failure, including a missing table, into the
                        // cannot-import warning.
                        if (tmpVardeTable.Rows.Count == 0)
                        {
                            QuickMessage.Show("Den valda filen innehåller inga värdepapperstransaktioner.\nImporten avbröts.", QuickMessage.Image.Error);
                            return;
                        }
                    }
                    catch
                    {
                        QuickMessage.Show("Det går inte att importera från denna fil. Välj någon annan fil.", QuickMessage.Image.Warning);
                        return;
                    }
                    #endregion
                    #region Fråga om att skriva över datatabellerna
                    // Existing rows are replaced only after confirmation; Cancel or No ends the
                    // import with nothing changed.
                    if (VardepapperListView.HasItems)
                    {
                        QuickMessage.ReturnValue answer = QuickMessage.Show("Det finns redan värdepapperstransaktioner, dessa kommer att ersättas.\nVill du fortsätta ?", "Import transaktioner", QuickMessage.Type.OkCancel, QuickMessage.Image.Question);
                        if (answer == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Cancel || answer == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.No)
                            return;
                    }
                    #endregion
                    #region Skriva över datatabellerna
                    // The current rows are cleared before the model's tables are replaced by the
                    // tables read from the file.
                    WinSkattMain.Instance.TableModel.GetTable(tmpVardeTable.TableName).Rows.Clear();
                    WinSkattMain.Instance.TableModel.GetTable(tmpTransTable.TableName).Rows.Clear();
                    WinSkattMain.Instance.TableModel.GetTable(tmpDepaTable.TableName).Rows.Clear();

                    WinSkattMain.Instance.TableModel.SetTable(tmpVardeTable.TableName, tmpVardeTable);
                    WinSkattMain.Instance.TableModel.SetTable(tmpTransTable.TableName, tmpTransTable);
                    WinSkattMain.Instance.TableModel.SetTable(tmpDepaTable.TableName, tmpDepaTable);

                    // Prepares the form again so the list, depot combo box and totals come from
                    // the newly imported tables.
                    PreProcessForm();
                    #endregion
                }
                else
                {
                    QuickMessage.Show("Det går inte att importera från denna fil. Välj någon annan fil.", QuickMessage.Image.Warning);
                }
            }
            #endregion
        }
        #region Properties

        /// <summary>
        /// Private accessor for the collection bound to the list view.
        /// </summary>
        ObservableCollection<VardepapperCollectionObject> VardepapperCollection { get { return vardepapperCollection; } set { vardepapperCollection = value; } }

        /// <summary>
        /// Returns the collection from the last full rebuild, or null before the first one.
        /// </summary>
        public override ObservableCollection<VardepapperCollectionObject> GetVardepapperCollection()
        {
            return vardepapperCollection;
        }
        #endregion
    }
}
