/*
 * Lets the user enter or edit a company's manual FAAB starting values: income year, own and total
 * share counts, cost basis, dividend room and difference amount. Open records whether the call
 * came from the guide, and that flag picks both source and target: WinSkattMain.Instance.GuideFaab
 * when true, ActiveForetagFAAB otherwise. Initialize attaches the shared text box handlers, and
 * PreProcessDialog copies stored values into the boxes. Ok validates, PostProcessDialog copies the
 * boxes back, and then the main state is marked dirty and summed. WindowClosed detaches the same
 * four handlers that SetupEvents attached.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;
using WinSkattFaab;

namespace WinSkattDialogs
{
    public partial class FAABManuellRegistrering : Window
    {
        public static bool Cancel = true;
        /// <summary>
        /// Static and set by Open before the window is built, so PreProcessDialog and
        /// PostProcessDialog of that window read the same value.
        /// </summary>
        private static bool openedFromGuide = false;
        public FAABManuellRegistrering()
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
            // Mirrors SetupEvents box for box; the two share count boxes take no part in either.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FAABManuellRegistreringInkomstAr);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FAABManuellRegistreringOmkostnadsbelopp);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FAABManuellRegistreringuUtdelutrymme);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FAABManuellRegistreringSkillnadsbelopp);
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Open blocks in ShowDialog until the window closes, so Cancel is final when it returns
        /// and tells whether the entries were stored.
        /// </summary>
        public static void Open(bool fromGuide)
        {
            openedFromGuide = fromGuide;
            //Create dialog
            FAABManuellRegistrering ud = new FAABManuellRegistrering();
            ud.Initialize();
            ud.ShowDialog();
        }

        private void Initialize()
        {
            SetupEvents();
            PreProcessDialog();
        }

        /// <summary>
        /// Only the year box and the three amount boxes get the AnyForm handlers; the own and total
        /// share count boxes are left without them.
        /// </summary>
        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(FAABManuellRegistreringInkomstAr);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(FAABManuellRegistreringOmkostnadsbelopp);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(FAABManuellRegistreringuUtdelutrymme);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(FAABManuellRegistreringSkillnadsbelopp);
        }

        private void PreProcessDialog()
        {
            // From the guide the boxes are filled from GuideFaab fields, and otherwise from the
            // active company. When there is no active company the boxes are left as the window
            // created them.
            if (openedFromGuide)
            {
                FAABManuellRegistreringInkomstAr.Text = WinSkattMain.Instance.GuideFaab.manuellIngangInkomstAr;
                FAABManuellRegistreringDittAntalAktier.Text = WinSkattMain.Instance.GuideFaab.manuellIngangDittAntalaktier;
                FAABManuellRegistreringTotaltAntalAktier.Text = WinSkattMain.Instance.GuideFaab.manuellIngangTotaltAntalaktier;
                FAABManuellRegistreringOmkostnadsbelopp.Text = WinSkattMain.Instance.GuideFaab.manuellIngangOmkostnadsbelopp;
                FAABManuellRegistreringuUtdelutrymme.Text = WinSkattMain.Instance.GuideFaab.manuellIngangUtdelningsutrymme;
                FAABManuellRegistreringSkillnadsbelopp.Text = WinSkattMain.Instance.GuideFaab.manuellIngangSkillnadsbelopp;
            }
            else if (!openedFromGuide && WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                FAABManuellRegistreringInkomstAr.Text = WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangInkomstAr;
                FAABManuellRegistreringDittAntalAktier.Text = WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangDittAntalAktier;
                FAABManuellRegistreringTotaltAntalAktier.Text = WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangTotaltAntalAktier;
                FAABManuellRegistreringOmkostnadsbelopp.Text = WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangOmkostnadsbelopp;
                FAABManuellRegistreringuUtdelutrymme.Text = WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangUtdelningsutrymme;
                FAABManuellRegistreringSkillnadsbelopp.Text = WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangSkillnadsbelopp;
            }
        }

        /// <summary>
        /// Text is stored as typed, including any spaces, in the same six fields PreProcessDialog
        /// read.
        /// </summary>
        private void PostProcessDialog()
        {
            if (openedFromGuide)
            {
                WinSkattMain.Instance.GuideFaab.manuellIngangInkomstAr = FAABManuellRegistreringInkomstAr.Text;
                WinSkattMain.Instance.GuideFaab.manuellIngangDittAntalaktier = FAABManuellRegistreringDittAntalAktier.Text;
                WinSkattMain.Instance.GuideFaab.manuellIngangTotaltAntalaktier = FAABManuellRegistreringTotaltAntalAktier.Text;
                WinSkattMain.Instance.GuideFaab.manuellIngangOmkostnadsbelopp = FAABManuellRegistreringOmkostnadsbelopp.Text;
                WinSkattMain.Instance.GuideFaab.manuellIngangUtdelningsutrymme = FAABManuellRegistreringuUtdelutrymme.Text;
                WinSkattMain.Instance.GuideFaab.manuellIngangSkillnadsbelopp = FAABManuellRegistreringSkillnadsbelopp.Text;
            }
            else
            {
                WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangInkomstAr = FAABManuellRegistreringInkomstAr.Text;
                WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangDittAntalAktier = FAABManuellRegistreringDittAntalAktier.Text;
                WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangTotaltAntalAktier = FAABManuellRegistreringTotaltAntalAktier.Text;
                WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangOmkostnadsbelopp = FAABManuellRegistreringOmkostnadsbelopp.Text;
                WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangUtdelningsutrymme = FAABManuellRegistreringuUtdelutrymme.Text;
                WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangSkillnadsbelopp = FAABManuellRegistreringSkillnadsbelopp.Text;

                // For the active company only, rows of the FaabForandring table that stand for the
                // manual starting point get the new own share count in column 3. A row matches
                // when the company is in manual mode, column 2 equals the income year followed by
                // 0101, and column 5 equals the cost basis with spaces removed. For example, year
                // "2015" and cost basis "150 000" match a row holding "20150101" and "150000".
                // Matching uses the new values, so a row keyed on an earlier year or cost basis is
                // left as it was.
                System.Data.DataTable myManualCapitalChangeTable = WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
                for (int r = 0; r < myManualCapitalChangeTable.Rows.Count; r++)
                {
                    System.Data.DataRow myRow = myManualCapitalChangeTable.Rows[r];
                    if (WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngang && myRow[2] != null && myRow[2].ToString() == WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangInkomstAr + "0101" && 
                        myRow[5] != null && myRow[5].ToString() == WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangOmkostnadsbelopp.Replace(" ", ""))
                    {
                        myRow[3] = WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangDittAntalAktier;
                    }
                }
            }
        }

        /// <summary>
        /// Return moves focus to the next control in LayoutRoot, and Up and Down move to the
        /// previous or next through the limited variant. Marking the event handled keeps the text
        /// box from acting on these keys; other keys pass through untouched.
        /// </summary>
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (sender is TextBox)
            {
                switch (e.Key)
                {
                    case System.Windows.Input.Key.Return:
                        GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                        e.Handled = true;
                        break;
                    case System.Windows.Input.Key.Up:
                        GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, System.Windows.Input.FocusNavigationDirection.Previous);
                        e.Handled = true;
                        break;
                    case System.Windows.Input.Key.Down:
                        GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                        e.Handled = true;
                        break;
                }
            }
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // A cost basis without both share counts gives a warning only. Ok keeps the dialog open
            // so the user can correct; Avbryt continues and saves without the counts.
            if (FAABManuellRegistreringOmkostnadsbelopp.Text != "" && (FAABManuellRegistreringDittAntalAktier.Text == ""|| FAABManuellRegistreringTotaltAntalAktier.Text == ""))
            {
                if (QuickMessage.Show("Det saknas Antal aktier. För att beräkningen ska bli korrekt krävs detta.\nTryck Ok för att korrigera eller tryck Avbryt för att lämna utan att fylla i antal", "", QuickMessage.Type.OkCancel, QuickMessage.Image.Warning, false, "") == QuickMessage.ReturnValue.Ok)
                {
                    e.Handled = true;
                    return;
                }
            }

            // TryParse leaves inkomstAr at 0 when the text is not a number, so only a parsable
            // year after 2017 is refused: "2018" stops the dialog, while "2017" goes through.
            int inkomstAr;
            Int32.TryParse(FAABManuellRegistreringInkomstAr.Text, out inkomstAr);
            if (FAABManuellRegistreringInkomstAr.Text != "" && inkomstAr > Int32.Parse("2017"))
            {

                // A late year is never saved: the dialog warns and stays open for correction.
                QuickMessage.Show("Startåret får ej vara efter 2017", "Felaktigt startår", QuickMessage.Type.Ok, QuickMessage.Image.Icon, false, "");
                e.Handled = true;
                return;
            }
            // The values are written back before Cancel, IsDirty and WinSkattFaab.Sum are touched,
            // so anything these read already sees the new entries.
            PostProcessDialog();
            Cancel = false;
            WinSkattMain.Instance.IsDirty = true;
            WinSkattFaab.WinSkattFaab.Sum();
            
            Close();
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Nothing is written back, so the boxes' contents are dropped.
            Cancel = true;
            Close();
        }
    }
}
