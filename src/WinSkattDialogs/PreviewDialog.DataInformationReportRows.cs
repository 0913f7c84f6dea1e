using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using CoreCommonTypes;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    public partial class PreviewDialog : Window
    {
        public partial class DataInformation
        {
            /// <summary>
            /// Fills dataList with the rows of the report, taken from the data the report shows on
            /// screen: the securities specification, the K4 table, the share list, the holdings
            /// list, the tables of the callers' Report objects, the FAAB dividend tables and the
            /// tax calculation window. A report name with no source keeps an empty page.
            /// </summary>
            void SetupData()
            {
                List<string> parameters = printDialogUserData as List<string>;
                CorePrintEngine.Report userReport = printDialogUserData as CorePrintEngine.Report;

                switch (report)
                {
                    case Report.SPECIFIKATION:
                    case Report.SPECIFIKATIONLIGGANDE:
                        {
                            // The first parameter is the security, "All" for every security; a
                            // second one is the GUID of the only transaction to print.
                            string namn = (parameters != null && parameters.Count > 0 && parameters[0] != "All") ? parameters[0] : "";
                            string guid = (parameters != null && parameters.Count > 1) ? parameters[1] : null;
                            int[] columns = (report == Report.SPECIFIKATION) ? new[] { 0, 1, 2, 3, 4, 5, 6, 7 } : new[] { 9, 0, 1, 2, 3, 4, 5, 6, 7 };
                            string[] headings = { "Datum", "Händelse", "Antal aktier", "Totalt antal aktier", "Anskaffningspris", "Utnyttjat anskaffningsvärde", "Totalt outnyttjat anskaffningsvärde", "Genomsnittligt anskaffningsvärde" };
                            if (report == Report.SPECIFIKATIONLIGGANDE)
                                headings = new[] { "Beteckning" }.Concat(headings).ToArray();
                            DataTable table = Specifikation.GetAllSortedTransactions(namn);
                            AddTable("Specifikation för " + (namn != "" ? namn : "alla värdepapper"), headings, null,
                                table.Rows.Cast<DataRow>().Where(r => guid == null || r[8].ToString() == guid).Select(r => columns.Select(c => r[c].ToString()).ToArray()));
                        }
                        break;
                    case Report.K4:
                    case Report.K4TOTAL:
                        AddK4((report == Report.K4) ? parameters : null);
                        break;
                    case Report.AKTIELISTA:
                        AddTable("Aktielista", new[] { "Beteckning", "Slutkurs", "Utdelning", "Typ", "ISIN" }, null, GetRows(Aktielista.GetAktieLista()));
                        break;
                    case Report.VINSTELLERFORLUST:
                        AddTable("Vinst eller förlust", new[] { "Datum", "Antal", "Beteckning", "Pris", "Omkostnadsbelopp", "Vinst", "Förlust" }, null, GetRows(VinstEllerForlust.VinstForlustDataTable));
                        break;
                    case Report.INNEHAV:
                        AddInnehav();
                        break;
                    case Report.UTD:
                    case Report.UTD2:
                    case Report.UTD2005:
                        {
                            // The dividend reports print the table that the active FAAB form
                            // (775, 785 or the first dividend form) shows.
                            object form = WinSkattMain.Instance.ActiveForm;
                            DataTable table = (form as Forms.P_UTD_1)?.DataTable1 ?? (form as Forms.P_UTD2_1)?.DataTable1 ?? (form as Forms.P_UTD2005_1)?.DataTable1;
                            if (table != null)
                                AddTable("Utdelningsutrymme", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray(), null, GetRows(table));
                        }
                        break;
                    case Report.LISTA:
                    case Report.LISTALIGGANDE:
                    case Report.STATUS:
                    case Report.ANSTANDSTATUS:
                        if (userReport != null)
                            AddTable(report == Report.LISTA ? "Export SRU" : report == Report.STATUS ? "Deklarationsstatus" : "Anstånd",
                                userReport.Columns.Select(c => c.Rubrik).ToArray(), userReport.Columns.Select(c => c.Bredd).ToArray(),
                                userReport.UserData.Select(d => d.Split('¤')), userReport.Columns.Select(c => c.TextAlignment).ToArray());
                        break;
                    default:
                        if (IsSkatteberakingReport())
                            AddSkatteberakning();
                        break;
                }
            }

            static IEnumerable<string[]> GetRows(DataTable table)
            {
                if (table == null)
                    return new string[0][];
                return table.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(v => v.ToString()).ToArray());
            }

            /// <summary>
            /// Puts the title in the page header, repeated on every page and framed by
            /// SetupHeaderStyle, and moves the rows below it.
            /// </summary>
            void AddTitle(string title, Column headings)
            {
                double y = HorizontalAlignment ? HorizontalPageYOffset : PageYOffset;
                Text titleText = new Text();
                titleText.Content = title;
                titleText.FontSize = 14;
                titleText.FontWeight = FontWeights.Bold;
                titleText.PosX = HorizontalAlignment ? HorizontalPageXOffset : PageXOffset;
                titleText.ForceSetPosY = y;
                headerDataList.Add(titleText);
                HeaderYOffsetOfElements = 30;

                if (headings != null)
                {
                    foreach (Text text in headings.Elements)
                        text.ForceSetPosY = y + 22;
                    headerDataList.Add(headings);
                    HeaderYOffsetOfElements = 50;
                }

                SetupHeaderStyle();
            }

            /// <summary>
            /// A table: the headings go in the page header, each row is a Column placed under
            /// them. Without widths the columns share the page width equally.
            /// </summary>
            void AddTable(string title, string[] headings, double[] widths, IEnumerable<string[]> rows, TextAlignment[] alignments = null)
            {
                double x = HorizontalAlignment ? HorizontalPageXOffset : PageXOffset;
                double pageWidth = HorizontalAlignment ? HorizontalPageSizeX - HorizontalPageXOffset * 2 : PageSizeX - PageXOffset * 2;

                headerColumn = new Column();
                for (int i = 0; i < headings.Length; i++)
                {
                    Text text = new Text();
                    text.Content = headings[i];
                    text.FontSize = 10;
                    text.FontWeight = FontWeights.Bold;
                    text.PosX = x;
                    headerColumn.Elements.Add(text);
                    x += (widths != null) ? widths[i] : pageWidth / headings.Length;
                }
                headerColumn.CalculateAutoWidth();
                if (alignments != null)
                    for (int i = 0; i < headings.Length; i++)
                        (headerColumn.Elements[i] as Text).TextAlignment = alignments[i];

                AddTitle(title, headerColumn);

                foreach (string[] cells in rows)
                {
                    string[] rowTexts = new string[headings.Length];
                    for (int i = 0; i < rowTexts.Length; i++)
                        rowTexts[i] = i < cells.Length ? cells[i] : "";

                    Column row = AddRow("", rowTexts);
                    row.UpdateDefault(headerColumn);
                    foreach (Text text in row.Elements)
                        text.FontSize = 10;
                }
            }

            /// <summary>
            /// K4 lists the sales of WinSkattMain.MakeK4Table with a sum row; one parameter keeps
            /// the sales up to that date, two the sales between the dates. K4Total gives the sums
            /// per part of the K4 form (A, C, D).
            /// </summary>
            void AddK4(List<string> parameters)
            {
                // One date is the end date, two are the start and the end date; text that is not
                // a date leaves that end open.
                DateTime from = DateTime.MinValue, to = DateTime.MaxValue, date;
                if (parameters != null && parameters.Count > 0 && DateTime.TryParse(parameters[Math.Min(1, parameters.Count - 1)], out date))
                    to = date;
                if (parameters != null && parameters.Count > 1 && DateTime.TryParse(parameters[0], out date))
                    from = date;

                List<DataRow> sales = WinSkattMain.MakeK4Table().Rows.Cast<DataRow>()
                    .Where(r => !DateTime.TryParse(r[0].ToString(), out date) || (date >= from && date <= to)).ToList();

                Func<double, string> amount = d => FormatString.SetNoOfDecimals(FormatString.DoubleToString(d), 2).ThousandSeparator();
                Func<IEnumerable<DataRow>, string, string[]> sum = (rows, text) => new[] { text, "", "" }
                    .Concat(new[] { 3, 4, 5, 6 }.Select(c => amount(rows.Sum(r => FormatString.StringToDouble(r[c].ToString()))))).ToArray();

                string[] headings = { "Datum", "Antal", "Beteckning", "Försäljningspris", "Omkostnadsbelopp", "Vinst", "Förlust" };
                if (report == Report.K4TOTAL)
                {
                    AddTable("K4 totalt", new[] { "Del", "", "" }.Concat(headings.Skip(3)).ToArray(), null,
                        new[] { "A", "C", "D" }.Select(part => sum(sales.Where(r => r[7].ToString() == part), "Del " + part)));
                }
                else
                {
                    string title = "Vinst och förlust";
                    if (from != DateTime.MinValue)
                        title += " fr.o.m. " + from.ToShortDateString();
                    if (to != DateTime.MaxValue)
                        title += ((from != DateTime.MinValue) ? " t.o.m. " : " per ") + to.ToShortDateString();
                    AddTable(title, headings, null, sales.Select(r => Enumerable.Range(0, 7).Select(c => (c < 3) ? r[c].ToString() : amount(FormatString.StringToDouble(r[c].ToString()))).ToArray()));
                }

                Column total = AddRow("", sum(sales, "Summa"));
                total.UpdateDefault(headerColumn);
                total.SetAsBold();
                SetIsSum(total);
            }

            /// <summary>
            /// The holdings as form 750's list shows them: its columns and the values they bind.
            /// </summary>
            void AddInnehav()
            {
                ListView listView = (WinSkattMain.Instance.ActiveForm != null) ? WinSkattMain.Instance.ActiveForm.Canvas.FindName("VardepapperListView") as ListView : null;
                GridView view = (listView != null) ? listView.View as GridView : null;
                if (view == null)
                {
                    AddTitle("Innehav", null);
                    return;
                }

                List<GridViewColumn> columns = view.Columns.ToList();
                AddTable("Innehav", columns.Select(c => Convert.ToString(c.Header)).ToArray(), null,
                    listView.Items.Cast<object>().Select(item => columns.Select(c =>
                    {
                        Binding binding = c.DisplayMemberBinding as Binding;
                        object value = (binding != null) ? item.GetType().GetProperty(binding.Path.Path)?.GetValue(item) : null;
                        return (value != null) ? value.ToString() : "";
                    }).ToArray()));
            }

            /// <summary>
            /// The tax calculation printouts show the tab of the calculation window that holds the
            /// print button of the same name: its texts and boxes, row by row as they stand. When the
            /// window is closed, it is built as the main window builds it, without being shown, and
            /// that tab is calculated. The customer printout holds the comments only when "Visa på
            /// utskrift" is checked; the complete one always holds them.
            /// </summary>
            void AddSkatteberakning()
            {
                Window window = SkatteberakningMain.Skatteberakning.Instance;
                SkatteberakningMain.Skatteberakning built = null;
                CoreMain.MainCore.WorksheetAppearanceEnum appearance = WinSkattMain.Instance.WorksheetAppearance;
                if (window == null)
                {
                    built = new SkatteberakningMain.Skatteberakning();
                    built.Initialize(report.StartsWith("Fysiker") ? 102 : report.StartsWith("Aktiebolag") ? 135 : report.StartsWith("Stiftelse") ? 190 : 140);
                    window = built;
                }
                FrameworkElement button = window.FindName(report) as FrameworkElement;
                Canvas canvas = (button != null) ? button.Parent as Canvas : null;

                DependencyObject tab = canvas;
                while (tab != null && !(tab is TabItem))
                    tab = LogicalTreeHelper.GetParent(tab);
                if (built != null && tab != null)
                {
                    (tab as TabItem).IsSelected = true;
                    // A tab is calculated when it gets the focus (TabItem_Focus); Initialize focuses the tab of the preliminary year.
                    System.Windows.Input.FocusManager.SetFocusedElement(built, tab as TabItem);
                }
                AddTitle("Skatteberäkning" + ((tab != null) ? " - " + (tab as TabItem).Header : ""), null);
                if (built != null)
                {
                    built.Close();
                    WinSkattMain.Instance.SkatteberakningDialogOpen = false;
                    // Initialize may switch the worksheet appearance, which only the shown window's Unloaded restores.
                    WinSkattMain.Instance.SetWorksheetAppearanceStatus(appearance);
                }

                if (canvas == null)
                    return;

                double x = PageXOffset;
                bool comments = report.Contains("Komplett") || canvas.Children.OfType<CheckBox>().Any(c => c.Name.EndsWith("Visa_pa_utskrift") && c.IsChecked == true);
                var rows = canvas.Children.OfType<FrameworkElement>()
                    .Where(e => e.Visibility == Visibility.Visible && (e is TextBox || (e is RichTextBox && comments) || (e is TextBlock && !((e as TextBlock).Inlines.FirstInline is Hyperlink))))
                    .GroupBy(e => Canvas.GetTop(e)).OrderBy(g => g.Key);

                foreach (var group in rows)
                {
                    List<FrameworkElement> elements = group.OrderBy(e => Canvas.GetLeft(e)).ToList();
                    string[] texts = elements.Select(e => (e is TextBox) ? (e as TextBox).Text : (e is TextBlock) ? (e as TextBlock).Text
                        : new TextRange((e as RichTextBox).Document.ContentStart, (e as RichTextBox).Document.ContentEnd).Text.Trim()).ToArray();
                    if (texts.All(t => t == ""))
                        continue;

                    Column row = AddDefaultRow(texts);
                    for (int i = 0; i < elements.Count; i++)
                        (row.Elements[i] as Text).PosX = x + Canvas.GetLeft(elements[i]);
                    row.CalculateAutoWidth();

                    // The boxes keep their own width and alignment, so amounts line up.
                    for (int i = 0; i < elements.Count; i++)
                    {
                        Text text = row.Elements[i] as Text;
                        if (elements[i] is TextBox)
                        {
                            text.Width = elements[i].Width;
                            text.TextAlignment = (elements[i] as TextBox).TextAlignment;
                        }
                        else if (elements[i] is RichTextBox)
                        {
                            text.Width = elements[i].Width;
                            text.TextWrapping = TextWrapping.Wrap;
                        }
                    }
                }
            }
        }
    }
}
