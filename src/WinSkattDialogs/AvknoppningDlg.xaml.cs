using System;
using System.Data;
using System.Windows;
using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    /// <summary>
    /// Changes a spin-off ("Avknoppning") row of the "Transaktioner" table. Specifikation fills the
    /// static fields of AktierKopSaljDlg from the row (GUID, name, depå, date, time, quantity,
    /// comment) before Open; the acquisition value is read from the row itself. As
    /// CalculateAnskaffningsPris reads it, a spin-off with shares adds them at that value, and one
    /// with no shares sets the remaining acquisition value of the security.
    /// </summary>
    public partial class AvknoppningDlg : Window
    {
        public AvknoppningDlg()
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
            AvknoppningDlg diag = new AvknoppningDlg();
            diag.Initialize();
            diag.ShowDialog();

            // Emptied as AktierKopSaljDlg.Open does, so the next registration starts blank.
            AktierKopSaljDlg.Namn = "";
            AktierKopSaljDlg.Typ = "";
            AktierKopSaljDlg.Isin = "";
            AktierKopSaljDlg.GUID = "";
            AktierKopSaljDlg.Datum = "";
            AktierKopSaljDlg.Tidpunkt = "";
            AktierKopSaljDlg.PrisSt = "";
            AktierKopSaljDlg.Antal = "";
            AktierKopSaljDlg.Courtage = "";
            AktierKopSaljDlg.Summa = "";
            AktierKopSaljDlg.Kommentar = "";
        }

        private DataRow GetRow()
        {
            DataTable table = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
            DataRow[] rows = table.Select("GUID LIKE '" + AktierKopSaljDlg.GUID.Replace("'", "''") + "'");
            return rows.Length == 1 ? rows[0] : null;
        }

        private void Initialize()
        {
            TXTNAMN.Text = AktierKopSaljDlg.Namn;
            TXTDEPA.Text = AktierKopSaljDlg.Depa;
            TXTDATUM.Text = AktierKopSaljDlg.Datum;
            TXTTID.Text = AktierKopSaljDlg.Tidpunkt;
            TXTANTAL.Text = AktierKopSaljDlg.Antal;
            TXTKOMMENTAR.Text = AktierKopSaljDlg.Kommentar;

            DataRow row = GetRow();
            if (row != null)
                TXTANSKAFFNING.Text = FormatString.SetNoOfDecimals(row[12].ToString(), 2);
        }

        private void Spara(object sender, RoutedEventArgs e)
        {
            string datum = Date.DateWithHyphen(TXTDATUM.Text.Trim());
            string tid = TXTTID.Text.Trim();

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

            DataRow row = GetRow();
            if (row == null)
            {
                Close();
                return;
            }

            // A spin-off's quantity is stored without sign, as CalculateAnskaffningsPris takes it.
            row[3] = datum;
            row[6] = FormatString.DoubleToString(Math.Abs(FormatString.StringToDouble(TXTANTAL.Text)));
            row[10] = tid;
            row[11] = TXTKOMMENTAR.Text;
            row[12] = FormatString.SetNoOfDecimals(TXTANSKAFFNING.Text, 2);
            row.Table.AcceptChanges();

            CoreMain.MainCore.IsDirty = true;
            Close();
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
