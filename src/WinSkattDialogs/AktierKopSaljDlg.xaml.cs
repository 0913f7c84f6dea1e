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
    /// Registers a buy or a sale of a security as one row of the "Transaktioner" table, or changes
    /// the row whose GUID the caller gives (Specifikation fills the fields from that row and sets
    /// DisableButtons, so the kind of transaction stays as it is).
    /// </summary>
    public partial class AktierKopSaljDlg : Window
    {
        /// <summary>
        /// Static values set by the caller before Open. Cancel is read after Open: it is false only
        /// when a transaction was saved. The security (Namn, Typ, Isin) and the transaction values
        /// (GUID to Kommentar) are emptied when Open returns, so the next registration starts blank;
        /// an empty GUID means a new row.
        /// </summary>
        public static bool Cancel = true;
        public static bool DisableButtons = false;
        public static string WindowTitle = "Registrera transaktion";
        public static string TransaktionsTyp = "Köp";
        public static string Namn = "";
        public static string Typ = "";
        public static string Isin = "";
        public static string Depa = "Värdepappersdepå";
        public static string GUID = "";
        public static string Datum = "";
        public static string Tidpunkt = "";
        public static string PrisSt = "";
        public static string Antal = "";
        public static string Courtage = "";
        public static string Summa = "";
        public static string Kommentar = "";

        public AktierKopSaljDlg()
        {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        #region Standard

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
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }
        #endregion

        public static void Open()
        {
            Cancel = true;
            if (WinSkattMain.Instance.TableModel.GetTable("Vardepapper") == null)
            {
                WinSkattMain.Instance.CreateVardePapperTables();
            }

            AktierKopSaljDlg diag = new AktierKopSaljDlg();
            diag.Initialize();
            diag.ShowDialog();

            Namn = "";
            Typ = "";
            Isin = "";
            GUID = "";
            Datum = "";
            Tidpunkt = "";
            PrisSt = "";
            Antal = "";
            Courtage = "";
            Summa = "";
            Kommentar = "";
        }

        private void Initialize()
        {
            Title = WindowTitle;
            RBKOP.IsChecked = TransaktionsTyp == "Köp";
            RBSALJ.IsChecked = TransaktionsTyp == "Sälj";
            RBKOP.IsEnabled = !DisableButtons;
            RBSALJ.IsEnabled = !DisableButtons;

            // The securities come from the "Vardepapper" table; a name picked from the share list
            // that is not there yet is added to the box and to the table on Spara.
            DataTable vpTable = WinSkattMain.Instance.TableModel.GetTable("Vardepapper");
            foreach (DataRow row in vpTable.Select("", "Namn ASC"))
            {
                if (!CBOXNAMN.Items.Contains(row[0].ToString()))
                    CBOXNAMN.Items.Add(row[0].ToString());
            }
            if (Namn != "" && !CBOXNAMN.Items.Contains(Namn))
                CBOXNAMN.Items.Add(Namn);
            string typ = Typ;
            string isin = Isin;
            CBOXNAMN.SelectedItem = Namn != "" ? Namn : null;
            TXTTYP.Text = typ;
            TXTISIN.Text = isin;

            // Depåer are stored as "percent_name"; transactions hold the name alone.
            foreach (string depa in WinSkattMain.Instance.GetDepaer())
            {
                string name = depa.Substring(depa.IndexOf('_') + 1);
                if (name != "" && !CBOXDEPA.Items.Contains(name))
                    CBOXDEPA.Items.Add(name);
            }
            if (Depa != "" && !CBOXDEPA.Items.Contains(Depa))
                CBOXDEPA.Items.Add(Depa);
            CBOXDEPA.SelectedItem = Depa;

            TXTDATUM.Text = Datum != "" ? Datum : DateTime.Now.ToString("yyyy-MM-dd");
            TXTTID.Text = Tidpunkt != "" ? Tidpunkt : DateTime.Now.ToString("HH:mm");
            TXTPRIS.Text = PrisSt;
            TXTANTAL.Text = Antal;
            TXTCOURTAGE.Text = Courtage;
            TXTKOMMENTAR.Text = Kommentar;
            TXTSUMMA.Text = Summa;
        }

        private void TypClicked(object sender, RoutedEventArgs e)
        {
            TransaktionsTyp = RBSALJ.IsChecked == true ? "Sälj" : "Köp";
            BeloppChanged(sender, null);
        }

        private void NamnChanged(object sender, SelectionChangedEventArgs e)
        {
            // Type and ISIN follow the security picked from the table.
            string namn = CBOXNAMN.SelectedItem as string;
            if (namn == null)
                return;
            DataTable vpTable = WinSkattMain.Instance.TableModel.GetTable("Vardepapper");
            foreach (DataRow row in vpTable.Select("Namn LIKE '" + namn.Replace("'", "''") + "'"))
            {
                TXTTYP.Text = row[1].ToString();
                TXTISIN.Text = row[2].ToString();
                break;
            }
        }

        private void NyttVardepapper(object sender, RoutedEventArgs e)
        {
            NewVardepapperDlg.Open();
            if (NewVardepapperDlg.Beteckning == "")
                return;
            if (!CBOXNAMN.Items.Contains(NewVardepapperDlg.Beteckning))
                CBOXNAMN.Items.Add(NewVardepapperDlg.Beteckning);
            CBOXNAMN.SelectedItem = NewVardepapperDlg.Beteckning;
            TXTTYP.Text = NewVardepapperDlg.Typ;
            TXTISIN.Text = NewVardepapperDlg.ISIN;
        }

        private void BeloppChanged(object sender, TextChangedEventArgs e)
        {
            if (TXTSUMMA == null)
                return;
            // A buy's sum includes courtage, any other transaction has it deducted, as in
            // Specifikation.ChangeDetails.
            double pris = FormatString.StringToDouble(TXTPRIS.Text);
            double antal = Math.Abs(FormatString.StringToDouble(TXTANTAL.Text));
            double courtage = FormatString.StringToDouble(TXTCOURTAGE.Text);
            double summa = TransaktionsTyp == "Köp" ? pris * antal + courtage : pris * antal - courtage;
            TXTSUMMA.Text = FormatString.SetNoOfDecimals(summa.ToString(), 2);
        }

        private void Spara(object sender, RoutedEventArgs e)
        {
            string namn = CBOXNAMN.SelectedItem as string ?? "";
            string depa = CBOXDEPA.SelectedItem as string ?? "";
            string datum = Date.DateWithHyphen(TXTDATUM.Text.Trim());
            string tid = TXTTID.Text.Trim();
            double antal = FormatString.StringToDouble(TXTANTAL.Text);

            if (namn == "" || depa == "" || antal == 0)
            {
                QuickMessage.Show("Samtliga uppgifter måste fyllas i!", "Uppgifter saknas");
                return;
            }
            if (!Date.ValidateDate(datum))
            {
                QuickMessage.Show("Felaktigt datum, ange ÅÅÅÅ-MM-DD.", "Datum");
                return;
            }
            TimeSpan time;
            if (!TimeSpan.TryParse(tid, out time))
            {
                QuickMessage.Show("Felaktig tid, ange TT:MM.", "Tid");
                return;
            }
            tid = time.ToString("hh\\:mm");

            // Only a split keeps the sign of its quantity; GetNoOfShares adds every buy and takes
            // away every sale by the stored quantity.
            if (TransaktionsTyp != "Split")
                antal = Math.Abs(antal);

            // A sale may not take more than was held just before it.
            if (TransaktionsTyp == "Sälj" && antal > WinSkattMain.Instance.GetNoOfShares(namn, depa, GUID, datum + tid))
            {
                QuickMessage.Show("Du kan inte sälja fler värdepapper än du innehar vid denna tidpunkt.", "Sälj");
                return;
            }

            DataTable table = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
            DataRow row = null;
            if (GUID != "")
            {
                DataRow[] rows = table.Select("GUID LIKE '" + GUID.Replace("'", "''") + "'");
                if (rows.Length == 1)
                    row = rows[0];
            }
            if (row == null)
            {
                row = table.NewRow();
                for (int i = 0; i < table.Columns.Count; i++)
                    row[i] = "";
                row[0] = Guid.NewGuid().ToString();
                table.Rows.Add(row);
            }

            string summa = TXTSUMMA.Text;
            row[1] = TXTISIN.Text;
            row[2] = namn;
            row[3] = datum;
            row[4] = TransaktionsTyp;
            row[5] = FormatString.SetNoOfDecimals(TXTPRIS.Text, 2);
            row[6] = FormatString.DoubleToString(antal);
            row[7] = FormatString.SetNoOfDecimals(TXTCOURTAGE.Text, 2);
            row[8] = TXTTYP.Text;
            row[9] = depa;
            row[10] = tid;
            row[11] = TXTKOMMENTAR.Text;
            // "Anskaffningspris" is what a buy cost, courtage included, and "Försäljningsintäkt"
            // what a sale brought in; CalculateAnskaffningsPris adds the former to the holding.
            if (TransaktionsTyp == "Köp")
                row[12] = summa;
            else if (TransaktionsTyp == "Sälj")
                row[13] = summa;
            // The depå's share, as DepaDlg keeps it on the depå's transactions.
            row[32] = WinSkattMain.Instance.GetProcFordelning(depa);
            table.AcceptChanges();

            WinSkattMain.AddToVardepapper(namn, TXTTYP.Text, TXTISIN.Text);
            CoreMain.MainCore.IsDirty = true;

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
