/*
 * Lets the user edit the day's price and price date of each held security in a grid, and writes
 * the edits back on OK. Open makes sure the Vardepapper table exists. Initialize copies one row
 * per held security into a separate KursTable that the grid binds to. Ok copies Kurs and Kursdatum
 * back into columns 9 and 10 of every Vardepapper row with the same name. Procent and Depa are
 * static, so the caller sets them before Open, and they keep their values for later openings.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    /// <summary>
    /// Takes the day's price and its date for each security the depå holds, into the "Dagenskurs"
    /// and "Dagenskursdatum" columns of the "Vardepapper" table, from which form 750 reckons the
    /// market value. The quantity shown is the holding times the depå's share (Procent, 1 = all).
    /// </summary>
    public partial class MarknadsvardeDlg : Window
    {
        /// <summary>
        /// Each holding is multiplied by this before it is shown; e.g. 200 shares with Procent 0.5
        /// show as 100. A product of zero hides the security.
        /// </summary>
        public static double Procent = 1;
        public static string Depa = "";

        /// <summary>
        /// This is a copy for the grid. Vardepapper is written only in Ok, so Avbryt leaves it as
        /// it was.
        /// </summary>
        private DataTable KursTable;

        public MarknadsvardeDlg()
        {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                // The owner is the last window the main window owns, so the dialog stays above an
                // open dialog.
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        public static void Open()
        {
            if (WinSkattMain.Instance.TableModel.GetTable("Vardepapper") == null)
            {
                WinSkattMain.Instance.CreateVardePapperTables();
            }

            MarknadsvardeDlg diag = new MarknadsvardeDlg();
            // Initialize must run before ShowDialog, since it builds the table the grid binds to.
            diag.Initialize();
            diag.ShowDialog();
        }

        private void Initialize()
        {
            KursTable = new DataTable("Marknadsvarde");
            // Only Kurs and Kursdatum can be edited; Beteckning is the name Ok matches on.
            KursTable.Columns.Add("Beteckning", typeof(string)).ReadOnly = true;
            KursTable.Columns.Add("Antal", typeof(string)).ReadOnly = true;
            KursTable.Columns.Add("Kurs", typeof(string));
            KursTable.Columns.Add("Kursdatum", typeof(string));

            DataTable vpTable = WinSkattMain.Instance.TableModel.GetTable("Vardepapper");
            foreach (DataRow row in vpTable.Select("", "Namn ASC"))
            {
                double antal = WinSkattMain.Instance.GetNoOfShares(row[0].ToString(), Depa) * Procent;
                // Names already in the grid are skipped. Quotes are doubled so that a name with an
                // apostrophe keeps the filter valid.
                if (antal == 0 || KursTable.Select("Beteckning LIKE '" + row[0].ToString().Replace("'", "''") + "'").Length != 0)
                    continue;
                KursTable.Rows.Add(row[0].ToString(), FormatString.SetNoOfDecimals(antal.ToString(), 4), row[9].ToString(), Date.DateWithHyphen(row[10].ToString()));
            }
            KursTable.AcceptChanges();
            KursDatagrid.DataContext = KursTable;
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // Commits the row still being edited; otherwise its last entry would not be copied
            // back.
            KursDatagrid.CommitEdit(DataGridEditingUnit.Row, true);
            DataTable vpTable = WinSkattMain.Instance.TableModel.GetTable("Vardepapper");
            foreach (DataRow kurs in KursTable.Rows)
            {
                foreach (DataRow row in vpTable.Select("Namn LIKE '" + kurs[0].ToString().Replace("'", "''") + "'"))
                {
                    row[9] = kurs[2].ToString();
                    // The date goes back from the hyphenated display form to the stored long form.
                    row[10] = Date.FormatedDateToLongDate(kurs[3].ToString());
                }
            }
            vpTable.AcceptChanges();
            CoreMain.MainCore.IsDirty = true;
            Close();
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
