/*
 * Shows the FAAB index-adjusted table in a modal dialog, with column totals under it. Open records
 * fromGuide, and Initialize runs PreProcessDialog. That binds the FaabIndexUppraknat table of the
 * guide's company when GuideFaab is set, and of ActiveForetagFAAB otherwise, then calls SumRows to
 * fill the three total boxes. Ok and Avbryt only set the static Cancel and close, and nothing in
 * the table is written here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;
using WinSkattFaab;
using System.Data;

namespace WinSkattDialogs
{
    public partial class FAABIndexUppraknat : Window
    {
        /// <summary>
        /// Static, so it outlives the window; PreProcessDialog replaces it only when a guide or
        /// active company is present.
        /// </summary>
        private static DataTable MyMainDataTable;
        public static bool Cancel = true;
        private static bool openedFromGuide = false;

        public FAABIndexUppraknat()
        {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                this.Owner = WinSkattMain.Instance.MainWindow;
            else
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        void WindowClosed(object sender, EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        public static void Open(bool fromGuide)
        {
            openedFromGuide = fromGuide;

            //Create dialog
            FAABIndexUppraknat ud = new FAABIndexUppraknat();
            ud.Initialize();
            ud.ShowDialog();
        }

        private void Initialize()
        {
            PreProcessDialog();
        }

        private void PreProcessDialog()
        {
            if (WinSkattMain.Instance.GuideFaab != null)
            {
                MyMainDataTable = WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabIndexUppraknat");
            }
            else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                MyMainDataTable = WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabIndexUppraknat");
            }
            IndexListView.DataContext = MyMainDataTable;
            IndexListView.UpdateLayout();

            SumRows();
        }

        public void SumRows()
        {
            // All three sums start at zero, so an empty table shows zero in each box.
            double Anskaffningsutgift = 0;
            double OmkostnadsBelopp = 0;
            double Skillnadsbelopp = 0;

            // Columns 2, 4 and 5 feed the three totals. A cell whose text is empty, such as
            // DBNull, is skipped, so a row missing column 4 still adds to the other two sums. A
            // non-empty cell is unboxed with (double), which needs a double value, and is passed
            // through RoundDecimals with 2 before it is added.
            for (int r = 0; r < MyMainDataTable.Rows.Count; r++)
            {
                DataRow MyRow = MyMainDataTable.Rows[r];

                if (MyRow[2].ToString() != "")
                    Anskaffningsutgift += CoreCommonTypes.CTMath.RoundDecimals(2, (double)MyRow[2]);

                if (MyRow[4].ToString() != "")
                    OmkostnadsBelopp += CoreCommonTypes.CTMath.RoundDecimals(2, (double)MyRow[4]);

                if (MyRow[5].ToString() != "")
                    Skillnadsbelopp += CoreCommonTypes.CTMath.RoundDecimals(2, (double)MyRow[5]);
            }

            // Totals are turned to text with the default ToString and then given thousand
            // separators for display.
            FAABIndexUppraknatSummaAnskaffningsutgift.Text = FormatString.ThousandSeparator(Anskaffningsutgift.ToString());
            FAABIndexUppraknatSummaOmraknatOmkostnadsbelopp.Text = FormatString.ThousandSeparator(OmkostnadsBelopp.ToString());
            FAABIndexUppraknatSummaVaravSkillnadsbeloppet.Text = FormatString.ThousandSeparator(Skillnadsbelopp.ToString());

        }

        private void Ok(object sender, RoutedEventArgs e)
        {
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
