/*
 * Shows the FAAB company list in a modal dialog and hands the chosen company back through static
 * fields. Open builds the window, fills the list through InitForetagsLista and blocks in
 * ShowDialog. Ok or Avbryt set Cancel and ftg and close it, so a caller reads both only after Open
 * returns. GetForetagsLista formats share counts on the company objects from
 * WinSkattMain.Instance.ForetagListFAAB themselves, so the shared objects keep the formatted text
 * as well as the list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;
using WinSkattFaab;
using System.Collections.ObjectModel;

namespace WinSkattDialogs
{
    public partial class FAABForetagsLista : Window
    {
        /// <summary>
        /// Reset to true by every constructor, so a window closed with its close box rather than Ok
        /// reports cancel.
        /// </summary>
        public static bool Cancel = true;
        public static ForetagFAAB ftg = null;
        public FAABForetagsLista()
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
            // The dialog is owned by the main window, or by the last window in the main window's
            // OwnedWindows when there is one, so it stacks above a dialog that is already open.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                this.Owner = WinSkattMain.Instance.MainWindow;
            else
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        void WindowClosed(object sender, EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        public static void Open()
        {
            //Create dialog
            FAABForetagsLista ud = new FAABForetagsLista();
            ud.Initialize();
            ud.ShowDialog();
        }

        private void Initialize()
        {
            InitForetagsLista();
        }

        public static ObservableCollection<ForetagFAAB> GetForetagsLista()
        {
            ObservableCollection<ForetagFAAB> manualFAABForetagsLista = new ObservableCollection<ForetagFAAB>();
            for (int i = 0; i < WinSkattMain.Instance.ForetagListFAAB.Count; i++)
            {
                ForetagFAAB f = new ForetagFAAB();
                f = WinSkattMain.Instance.ForetagListFAAB[i];
                // A manually entered company takes its share counts from the manual fields, and
                // the others reformat their existing counts. Spaces are stripped first so the
                // formatter gets bare digits, e.g. "1 500" becomes "1500" before formatting.
                if (f.ManuellIngang)
                {
                    f.KopArAntalAktier = (FormatString.ThousandSeparator(f.ManuellIngangDittAntalAktier.Replace(" ", "")));
                    f.KopArAntalAktierTotalt = (FormatString.ThousandSeparator(f.ManuellIngangTotaltAntalAktier.Replace(" ", "")));
                }
                else
                {
                    f.KopArAntalAktier = (FormatString.ThousandSeparator(f.KopArAntalAktier.Replace(" ", "")));
                    f.KopArAntalAktierTotalt = (FormatString.ThousandSeparator(f.KopArAntalAktierTotalt.Replace(" ", "")));
                }
                f.AntalAktierNu = (FormatString.ThousandSeparator(f.AntalAktierNu.Replace(" ", "")));
                f.Regel = f.Regel;
                manualFAABForetagsLista.Add(f);
            }
            return manualFAABForetagsLista;
        }

        public void InitForetagsLista()
        {
            ForetagFAABList.ItemsSource = GetForetagsLista();
            ForetagFAABList.UpdateLayout();
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // With no row selected there is no company to report, so ftg becomes null and the
            // dialog reports cancel rather than a company left over from an earlier dialog.
            ftg = ForetagFAABList.SelectedItem as ForetagFAAB;
            Cancel = ftg == null;
            Close();
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }
    }
}
