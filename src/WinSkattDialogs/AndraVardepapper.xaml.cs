/*
 * A WPF dialog that renames a security and changes its type and ISIN in two tables held by the
 * main program's table model. Opening it creates the "Vardepapper" table if it is missing, then
 * fills a combo box with each name once; choosing a name shows its current type and ISIN. Saving
 * checks the new name, rewrites the matching rows in "Transaktioner" and then "Vardepapper",
 * clears the fields and reloads the list. Afterwards form 750 is reprocessed when it is active,
 * and an open K4 dialog is reloaded.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using static CoreSharedResources.Dialogs.CoreDialogFunctions;

using WinSkattMainClass;
using CoreMainForm;
using CoreSharedResources.Dialogs;

namespace WinSkattDialogs
{
    /// <summary>
    /// Transaction kinds kept as display-string constants.
    /// </summary>
    public class TransaktionsTyp
    {
        public const string KOP = "Köp";
        public const string SALJ = "Sälj";
        public const string SPLIT = "Split";
        public const string SPLITINLOSEN = "Split kombinerad med inlösen";
        public const string IB = "IB";
        public const string AVKN = "Avknoppning";
        public const string NYEMMISION = "N";
        public const string FONDEMISSION = "Fondemission";
    }

    public class Depa
    {
        public const string VISAALLADEPAER = "Visa alla depåer";
        public const string VARDEPAPPERSDEPA = "Värdepappersdepå";
    }

    /// <summary>
    /// Interaction logic for AndraVardepapper.xaml
    /// </summary>
    public partial class AndraVardepapper : Window
    {
        /// <summary>
        /// Fetched again from the table model on each load and selection. Column 0 is the name, 1
        /// the type and 2 the ISIN.
        /// </summary>
        DataTable VardepapperTable;
        /// <summary>
        /// Rows are matched on Namn; column 1 receives the ISIN, 2 the name and 8 the type.
        /// </summary>
        DataTable TransaktionerTable;

        public AndraVardepapper()
        {
            this.InitializeComponent();

            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        private void WindowLoaded(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Owned by the most recently opened window of the main window, so it stacks above any
            // dialog already open; otherwise owned by the main window.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                Owner = WinSkattMain.Instance.MainWindow;
            else
                Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Initialize runs before ShowDialog so the combo box is filled when the modal dialog
        /// appears.
        /// </summary>
        public static void Open()
        {
            AndraVardepapper andravardPapper = new AndraVardepapper();
            andravardPapper.Initialize();

            andravardPapper.ShowDialog();
        }

        void Initialize()
        {
            if (WinSkattMain.Instance.TableModel.GetTable("Vardepapper") == null)
                WinSkattMain.Instance.CreateVardePapperTables();

            LoadBetackningComboBox();
        }

        /// <summary>
        /// In DataTable LIKE filters, * and % are wildcards and brackets are special, so each is
        /// wrapped in brackets, and a quote is doubled to stay inside the literal. Example: "A*B's"
        /// becomes "A[*]B''s". Null gives "".
        /// </summary>
        static string EscapeLikeValue(string value)
        {
            if (value == null)
                return "";

            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    sb.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    sb.Append("''");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        void LoadBetackningComboBox(string betackning = "")
        {
            string current = "";

            BETECKNINGCURRENT.Items.Clear();

            ComboBoxItem cbItem = new ComboBoxItem();

            VardepapperTable = WinSkattMain.Instance.TableModel.GetTable("Vardepapper");
            // Sorting by Namn puts equal names next to each other, so comparing column 0 with the
            // previous name adds each name only once.
            foreach (DataRow row in VardepapperTable.Select("", "Namn ASC"))
            {
                string name = row[0].ToString();

                if (name != current)
                {
                    cbItem = new ComboBoxItem();
                    cbItem.Content = name;
                    BETECKNINGCURRENT.Items.Add(cbItem);
                    current = name;
                }
            }

            BETECKNINGCURRENT.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Content", System.ComponentModel.ListSortDirection.Ascending));

            // A selection is made only when a name is passed; the reload after saving passes none.
            if (betackning != "")
            {
                BETECKNINGCURRENT.SelectedValue = betackning;
            }
        }

        void NamnChanged(object sender, SelectionChangedEventArgs e)
        {
            if (BETECKNINGCURRENT.SelectedItem != null)
            {
                string betackning = (BETECKNINGCURRENT.SelectedItem as ComboBoxItem).Content.ToString();

                VardepapperTable = WinSkattMain.Instance.TableModel.GetTable("Vardepapper");
                // With the escaped value, LIKE works as an exact match on the chosen name.
                string uttryck = "Namn LIKE '" + EscapeLikeValue(betackning) + "'";
                DataRow[] row = VardepapperTable.Select(uttryck, "");

                // The first matching row supplies type and ISIN; with no match the fields keep
                // their old values.
                if (row.Length > 0)
                {
                    TYPCURRENT.Text = row[0][1].ToString();
                    ISINCURRENT.Text = row[0][2].ToString();
                }
            }
        }

        /// <summary>
        /// An empty new field leaves that column unchanged. Both tables are filtered on the old
        /// name, so Transaktioner is updated before the name changes. AcceptChanges marks the
        /// edited rows as unchanged. The method returns true on every path.
        /// </summary>
        bool UpdateTransactions()
        {
            //Uppdatering i transaktionstabellen
            string uttryck = "Namn LIKE '" + EscapeLikeValue(BETECKNINGCURRENT.Text) + "'";
            TransaktionerTable = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
            foreach (DataRow row in TransaktionerTable.Select(uttryck, ""))
            {
                if (ISINNEW.Text.Length > 0)
                    row[1] = ISINNEW.Text;

                if (BETECKNINGNEW.Text.Length > 0)
                    row[2] = BETECKNINGNEW.Text;

                if (TYPNEW.Text.Length > 0)
                    row[8] = TYPNEW.Text;
            }
            TransaktionerTable.AcceptChanges();

            //Uppdatering i vardepapperstabellen
            DataTable VardepapperTable = WinSkattMain.Instance.TableModel.GetTable("Vardepapper"); ;

            uttryck = "Namn LIKE '" + EscapeLikeValue(BETECKNINGCURRENT.Text) + "'";
            // An exception while updating Vardepapper is caught, and the fields are cleared as
            // usual.
            try
            {
                foreach (DataRow row in VardepapperTable.Select(uttryck, ""))
                {
                    if (BETECKNINGNEW.Text.Length > 0)
                        row[0] = BETECKNINGNEW.Text;


                    if (TYPNEW.Text.Length > 0)
                        row[1] = TYPNEW.Text;

                    if (ISINNEW.Text.Length > 0)
                        row[2] = ISINNEW.Text;


                }
                VardepapperTable.AcceptChanges();
            }
            catch (Exception)
            {
            }
            // Clearing and reloading removes the old name from the list and shows the new one.
            BETECKNINGCURRENT.Text = "";
            TYPCURRENT.Text = "";
            ISINCURRENT.Text = "";

            BETECKNINGNEW.Text = "";
            TYPNEW.Text = "";
            ISINNEW.Text = "";

            LoadBetackningComboBox();

            if (WinSkattMain.Instance.ActiveForm == null)
                return true;

            if (WinSkattMain.Instance.ActiveForm.FormNo == 750)
            {
                WinSkattMain.Instance.ActiveForm.PreProcessForm();
            }
            return true;
        }

        void SparaTransaktion(object sender, RoutedEventArgs e)
        {
            // A new name is needed even when only the type or ISIN changes.
            if (BETECKNINGNEW.Text.Length == 0)
            {
                QuickMessage.Show("Den beteckning du vill byta till måste anges");
                return;
            }
            // A name with any of these characters is refused and only the new-name field is
            // cleared.
            if (BETECKNINGNEW.Text.Contains("+") ||
                BETECKNINGNEW.Text.Contains("?") ||
                BETECKNINGNEW.Text.Contains("%") ||
                BETECKNINGNEW.Text.Contains("#") ||
                BETECKNINGNEW.Text.Contains("'") ||
                BETECKNINGNEW.Text.Contains("<") ||
                BETECKNINGNEW.Text.Contains(">") ||
                BETECKNINGNEW.Text.Contains("/"))
            {
                QuickMessage.Show("+/?%#'<> är ej tillåtna tecken");
                BETECKNINGNEW.Text = "";
                return;
            }

            UpdateTransactions();

            if (WinSkattMain.Instance.IsK4DialogOpen)
            {
                WinSkattMain.Instance.ActiveK4Dialog.Reload();
            }
        }


        void Avbryt(object sender, RoutedEventArgs e)
        {
            // Cancelling reprocesses form 750 in the same way as after a save.
            this.Close();
            if (WinSkattMain.Instance.ActiveForm == null)
                return;

            if (WinSkattMain.Instance.ActiveForm.FormNo == 750)
            {
                WinSkattMain.Instance.ActiveForm.PreProcessForm();
            }
        }

    }
}
