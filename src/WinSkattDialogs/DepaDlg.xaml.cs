/*
 * Maintains the list of depots in the model's "Depa" table and keeps the "Transaktioner" table and
 * one form field in step with it. Open builds the window, prepares the table and fills six combo
 * boxes from WinSkattMain.Instance.GetDepaer. Each button handler then edits DataTable rows,
 * commits them with AcceptChanges and calls InitComboBoxes again, so the lists show the new state.
 * A depot label is built from a Depa row's column 0 (a percentage) and column 1 (the name), and
 * that label text is the key used to match combo entries, check boxes and rows. Names typed by the
 * user are pasted into DataTable filter expressions, so the input is screened for special
 * characters first.
 */
namespace WinSkattDialogs
{
    using CoreCommonTypes;
    using CoreSharedResources.Dialogs;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using WinSkattMainClass;

    /// <summary>
    /// Interaction logic for DepaDlg.xaml.
    /// </summary>
    public partial class DepaDlg : Window
    {
        /// <summary>
        /// Id of the form field read with GetXField and written with SetField when a depot is
        /// removed or its percentage changes, so the depot shown in that field follows these edits.
        /// </summary>
        private const long DepaFieldId = 750000003;

        /// <summary>
        /// Depot table from the model. Initialize sets it and FordelaDepaClicked fetches it again,
        /// while InitComboBoxes and TransferTOK4Clicked read the table straight from the model.
        /// </summary>
        private DataTable DepaTable;
        /// <summary>
        /// Number parsed from a text box when it got keyboard focus. ProcessDialog compares against
        /// it to skip its check when the value is unchanged. One field serves every text box, so it
        /// holds the value of the box focused last.
        /// </summary>
        private long oldValue;

        public DepaDlg()
        {
            this.InitializeComponent();
            // Registers the window with the zoom manager. WindowClosed calls Deinitialize for the
            // same window, keeping the two calls paired.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        /// <summary>
        /// Metoden ska vara den första som anropas
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Lägg fönstret i det senaste skapade fönstret
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            // With no owned windows the main window becomes the owner. Otherwise the last entry of
            // OwnedWindows is taken, so the dialog is owned by, and stays above, the most recent
            // dialog.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        /// <summary>
        /// Metoden ska vara den sista som anropas
        /// </summary>
        private void WindowClosed(object sender, EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Open a Depa dialogform
        /// </summary>
        public static void Open()
        {
            // Create and open dialogform
            DepaDlg depaDlg = new DepaDlg();
            // Initialize must run before the boxes are filled and before ShowDialog, because it
            // hooks up the percentage box and sets DepaTable, which the button handlers use.
            depaDlg.Initialize();
            depaDlg.InitComboBoxes();
            // ShowDialog blocks until the window closes, so Open returns only after the user is
            // done.
            depaDlg.ShowDialog();
        }

        /// <summary>
        /// Used to initialize everything behind the form needed to work.
        /// </summary>
        private void Initialize()
        {
            // The Vardepapper tables are created only when the model has none, so opening the
            // dialog again skips this step.
            if (WinSkattMain.Instance.TableModel.GetTable("Vardepapper") == null)
            {
                WinSkattMain.Instance.CreateVardePapperTables();
            }

            SetupEvents();
            DepaTable = WinSkattMain.Instance.TableModel.GetTable("Depa");
        }

        /// <summary>
        /// Hooks the shared dialog text box events onto TXTFORDELADEPA, the only text box passed
        /// here.
        /// </summary>
        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(TXTFORDELADEPA);
        }

        /// <summary>
        /// Init ComboBoxes 
        /// </summary>
        private void InitComboBoxes()
        {
            // Every box is emptied first because this method runs again after each edit. Without
            // the clears, each rebuild would append another copy of every depot.
            CBOXANDRADEPA.Items.Clear();
            CBOXFLYTTATILLDEPA.Items.Clear();
            CBOXFLYTTAFRANDEPA.Items.Clear();
            CBOXTABORTDEPA.Items.Clear();

            CBOXFORDELADEPA.Items.Clear();
            CBOXEJTILLK4DEPA.Items.Clear();

            // Each box starts with a blank entry. It sorts ahead of any nonempty label and is what
            // the boxes select after a rebuild, so no depot is picked by default.
            ComboBoxItem andraDepa = new ComboBoxItem();
            andraDepa.Content = string.Empty;
            CBOXANDRADEPA.Items.Add(andraDepa);

            ComboBoxItem taBortDepa = new ComboBoxItem();
            taBortDepa.Content = string.Empty;
            CBOXTABORTDEPA.Items.Add(taBortDepa);

            ComboBoxItem fordelaDepa = new ComboBoxItem();
            fordelaDepa.Content = string.Empty;
            CBOXFORDELADEPA.Items.Add(fordelaDepa);

            ComboBoxItem flyttaDepaFran = new ComboBoxItem();
            flyttaDepaFran.Content = string.Empty;
            CBOXFLYTTAFRANDEPA.Items.Add(flyttaDepaFran);

            ComboBoxItem flyttaDepaTill = new ComboBoxItem();
            flyttaDepaTill.Content = string.Empty;
            CBOXFLYTTATILLDEPA.Items.Add(flyttaDepaTill);

            ComboBoxItem ejTillK4 = new ComboBoxItem();
            ejTillK4.Content = string.Empty;
            CBOXEJTILLK4DEPA.Items.Add(ejTillK4);

            // A new set of six items is made for each depot string, since a WPF element can belong
            // to only one items collection at a time.
            List<string> taList = WinSkattMain.Instance.GetDepaer();
            for (int i = 0; i < taList.Count; i++)
            {
                andraDepa = new ComboBoxItem();
                taBortDepa = new ComboBoxItem();
                fordelaDepa = new ComboBoxItem();
                flyttaDepaFran = new ComboBoxItem();
                flyttaDepaTill = new ComboBoxItem();
                ejTillK4 = new ComboBoxItem();

                // Create ejTillK4 CheckBox
                CheckBox eCheck = new CheckBox();
                // Removing the handler before adding it keeps one subscription per check box. The
                // handler writes the checked state back to the Depa table.
                eCheck.Click -= this.TransferTOK4Clicked;
                eCheck.Click += this.TransferTOK4Clicked;
                // Create clean string from depa
                string text = string.Empty;
                // The string is split on Common.Char95 into a percentage part and a name part. A
                // nonempty percentage turns name "Fond" with part "30" into "Fond 30" followed by
                // Common.PercentSign, while an empty percentage leaves just the name.
                string[] split = taList[i].Split(
                        new[] { Common.Char95 },
                        StringSplitOptions.None);
                // An empty depot string leaves the label empty, giving one more blank entry in
                // each box.
                if (taList[i] != string.Empty)
                {
                    if (split[Common.IntVar0] != string.Empty)
                    {
                        text = split[Common.IntVar1] + " " + split[Common.IntVar0] + Common.PercentSign;
                    }
                    else
                    {
                        text = split[Common.IntVar1];
                    }
                }

                andraDepa.Content = text;
                taBortDepa.Content = text;
                fordelaDepa.Content = text;
                flyttaDepaFran.Content = text;
                flyttaDepaTill.Content = text;

                // Get the isChecked from database
                DataTable depatable = WinSkattMain.Instance.TableModel.GetTable("Depa");
                // Each Depa row is turned into a label by the same rule, with column 0 as the
                // percentage and column 1 as the name, so the row behind this label can be found.
                // Matching is by label text only, so among rows with equal labels the first one
                // wins.
                for (int x = 0; x < depatable.Rows.Count; x++)
                {
                    string deparow = depatable.Rows[x][0].ToString() + Common.Char95 + depatable.Rows[x][1].ToString();
                    string[] splitdepa = deparow.Split(
                            new[] { Common.Char95 },
                            StringSplitOptions.None);
                    if (deparow != string.Empty)
                    {
                        if (splitdepa[Common.IntVar0] != string.Empty)
                        {
                            deparow = splitdepa[Common.IntVar1] + " " + splitdepa[Common.IntVar0] + Common.PercentSign;
                        }
                        else
                        {
                            deparow = splitdepa[Common.IntVar1];
                        }
                    }

                    if (deparow == text)
                    {
                        // Only the exact lowercase string "true" in column IntVar2 checks the box.
                        // Any other value, including an empty one, leaves it unchecked.
                        // TransferTOK4Clicked writes these same strings.
                        if (depatable.Rows[x][Common.IntVar2].ToString() == "true")
                        {
                            eCheck.IsChecked = true;
                        }

                        // Stops at the first row with this label, whether or not that row was
                        // marked.
                        break;
                    }
                }

                // The EJTILLK4 box shows a check box per depot instead of plain text. Its Content
                // carries the label that TransferTOK4Clicked uses to find the row.
                eCheck.Content = text;

                ejTillK4.Content = eCheck;

                CBOXANDRADEPA.Items.Add(andraDepa);
                CBOXTABORTDEPA.Items.Add(taBortDepa);
                CBOXFORDELADEPA.Items.Add(fordelaDepa);
                CBOXFLYTTAFRANDEPA.Items.Add(flyttaDepaFran);
                CBOXFLYTTATILLDEPA.Items.Add(flyttaDepaTill);
                CBOXEJTILLK4DEPA.Items.Add(ejTillK4);
            }

            // Sortera
            CBOXANDRADEPA.Items.SortDescriptions.Add(
                    new SortDescription("Content", ListSortDirection.Ascending));
            // The five text boxes are sorted by their Content string. CBOXEJTILLK4DEPA, whose
            // items hold check boxes, gets no sort description and keeps the order from GetDepaer.
            CBOXTABORTDEPA.Items.SortDescriptions.Add(
                    new SortDescription("Content", ListSortDirection.Ascending));
            CBOXFORDELADEPA.Items.SortDescriptions.Add(
                    new SortDescription("Content", ListSortDirection.Ascending));
            CBOXFLYTTAFRANDEPA.Items.SortDescriptions.Add(
                    new SortDescription("Content", ListSortDirection.Ascending));
            CBOXFLYTTATILLDEPA.Items.SortDescriptions.Add(
                    new SortDescription("Content", ListSortDirection.Ascending));

            // Set standard value
            CBOXANDRADEPA.SelectedIndex = Common.IntVar0;
            // Ascending order puts the blank entry first in every sorted box. In the unsorted
            // check box list it is also first, because it was added first.
            CBOXTABORTDEPA.SelectedIndex = Common.IntVar0;
            CBOXFORDELADEPA.SelectedIndex = Common.IntVar0;
            CBOXFLYTTAFRANDEPA.SelectedIndex = Common.IntVar0;
            CBOXFLYTTATILLDEPA.SelectedIndex = Common.IntVar0;
            CBOXEJTILLK4DEPA.SelectedIndex = Common.IntVar0;

            // The blank entry is selected at this point, so the percentage box is filled from
            // GetProcFordelning for an empty depot name. FordelaSelectionChanged refreshes it when
            // a depot is picked.
            TXTFORDELADEPA.Text = WinSkattMain.Instance.GetProcFordelning(CBOXFORDELADEPA.Text);
        }

        /// <summary>
        /// Clickevent
        /// </summary>
        private void NyDepaClicked(object sender, RoutedEventArgs e)
        {
            // An empty name does nothing.
            if (TXTNYDEPA.Text == string.Empty)
            {
                return;
            }

            // The name goes between single quotes in a DataTable filter, where an apostrophe ends
            // the literal and the percent sign is a LIKE wildcard. The percent sign also marks the
            // percentage in depot labels.
            if (TXTNYDEPA.Text.Contains(Common.Plus) || TXTNYDEPA.Text.Contains(Common.QuestionMark)
                || TXTNYDEPA.Text.Contains(Common.PercentSign) || TXTNYDEPA.Text.Contains(Common.Hash)
                || TXTNYDEPA.Text.Contains(Common.Apostrofe) || TXTNYDEPA.Text.Contains(Common.Less)
                || TXTNYDEPA.Text.Contains(Common.Greater) || TXTNYDEPA.Text.Contains(Common.Slash))
            {
                QuickMessage.Show(
                        "+/?%#'<> är ej tillåtna tecken",
                        string.Empty,
                        QuickMessage.Type.Ok);
                TXTNYDEPA.Text = string.Empty;
                return;
            }

            // With no wildcard left in the name, LIKE works as a comparison against the existing
            // depot names, so a duplicate finds a row and is not added again.
            string rowFilter = "Depa LIKE '" + TXTNYDEPA.Text + "'";

            DataRow[] dataRows = null;
            try
            {
                // A filter that still fails to parse throws. The input is then cleared and nothing
                // is added, with no message shown.
                dataRows = DepaTable.Select(rowFilter, string.Empty);
            }
            catch (Exception)
            {
                TXTNYDEPA.Text = string.Empty;
                return;
            }

            // Om depån inte redan finns
            if (dataRows != null && dataRows.Length == Common.IntVar0)
            {
                // Only the name column is set. The percentage and check columns keep the new row's
                // default values.
                DataRow newDepaRow = DepaTable.NewRow();
                newDepaRow[Common.IntVar1] = TXTNYDEPA.Text;
                DepaTable.Rows.Add(newDepaRow);
                DepaTable.AcceptChanges();

                // The lists are rebuilt only when a row was added.
                InitComboBoxes();
            }

            TXTNYDEPA.Text = string.Empty;
        }

        /// <summary>
        /// Clickevent
        /// </summary>
        private void AndraDepaClicked(object sender, RoutedEventArgs e)
        {
            // The selected label is reduced to the bare name through GetDepaWithOutProcentSign,
            // matching the name column. The protection check uses Contains, so any name that
            // includes "Värdepappersdepå" is refused, not only that exact depot.
            string andraDepa = WinSkattMain.GetDepaWithOutProcentSign(CBOXANDRADEPA.Text);

            // Depån PAPPERS FÅR INTE ÄNDRAS!
            if (andraDepa.Contains("Värdepappersdepå"))
            {
                QuickMessage.Show("Värdepapperdepån är programmets standarddepå och den går ej att namnändra.");
                CBOXANDRADEPA.Text = string.Empty;
                TXTANDRADEPA.Text = string.Empty;
                return;
            }

            // The protection check runs before this, so choosing that depot with an empty new name
            // still shows its message.
            if (TXTANDRADEPA.Text == string.Empty)
            {
                return;
            }

            if (TXTANDRADEPA.Text.Contains(Common.Plus) || TXTANDRADEPA.Text.Contains(Common.QuestionMark)
                || TXTANDRADEPA.Text.Contains(Common.PercentSign) || TXTANDRADEPA.Text.Contains(Common.Hash)
                || TXTANDRADEPA.Text.Contains(Common.Apostrofe) || TXTANDRADEPA.Text.Contains(Common.Less)
                || TXTANDRADEPA.Text.Contains(Common.Greater) || TXTANDRADEPA.Text.Contains(Common.Slash))
            {
                QuickMessage.Show(
                        "+/?%#'<> är ej tillåtna tecken",
                        string.Empty,
                        QuickMessage.Type.Ok);
                TXTANDRADEPA.Text = string.Empty;
                return;
            }

            DataRow[] dataRows = null;
            DataTable transactiontable = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
            try
            {
                // Ändra i tabellen
                DepaTable.PrimaryKey = new[] { DepaTable.Columns[1] };
                // Column 1 is made the primary key just before this, so Rows.Find searches by
                // depot name. If no row has the name, Find returns null and the indexer throws.
                // Setting the key also throws when two rows share a name. Both land in the catch
                // below, which shows the error message.
                DataRow dataRow = DepaTable.Rows.Find(andraDepa);
                // A row with an empty name is not renamed, but its transactions are still looked
                // up.
                if (dataRow[1].ToString() != string.Empty)
                {
                    // Om depåraden har ett värde i depåenn
                    dataRow[1] = TXTANDRADEPA.Text;
                    DepaTable.AcceptChanges();
                }

                // Transactions are looked up by the old name, which andraDepa still holds after
                // the Depa row was renamed.
                string rowFilter = "Depa LIKE '" + andraDepa + "'";
                dataRows = transactiontable.Select(rowFilter, string.Empty);
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel vid depåhantering!", "Fel");
                return;
            }

            if (dataRows != null)
            {
                foreach (DataRow row in dataRows)
                {
                    // Each selected transaction gets the new name in column IntVar9.
                    // FlyttaDepaClicked and TaBortDepaClicked write depot names to that same
                    // index.
                    row[Common.IntVar9] = TXTANDRADEPA.Text;
                    transactiontable.AcceptChanges();
                }
            }

            // The rebuild shows the new name, and the selection falls back to the blank entry.
            InitComboBoxes();

            TXTANDRADEPA.Text = string.Empty;
        }

        /// <summary>
        /// Clickevent
        /// </summary>
        private void FlyttaDepaClicked(object sender, RoutedEventArgs e)
        {
            // Hämta textvärden
            DepaTable.PrimaryKey = new[] { DepaTable.Columns[1] };
            // The source depot is taken without its percentage part. A blank selection is not
            // stopped here, so the filter becomes LIKE '' and only transactions whose depot is an
            // empty string are moved.
            string rowfilter = "Depa LIKE '"
                + WinSkattMain.GetDepaWithOutProcentSign(CBOXFLYTTAFRANDEPA.Text) + "'";
            DataTable transactiontable = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
            DataRow[] dataRows = null;
            try
            {
                // A filter that fails to parse shows the error message and moves nothing.
                dataRows = transactiontable.Select(rowfilter, string.Empty);
            }
            catch (Exception)
            {
                QuickMessage.Show("Fel vid depåhantering!", "Fel");
                return;
            }

            // Om vi hittade värden
            foreach (DataRow row in dataRows)
            {
                // Each matching transaction gets the target name in column IntVar9, and a blank
                // target gives an empty name. The Depa table itself is not changed, so the source
                // depot stays in the lists.
                row[Common.IntVar9] = WinSkattMain.GetDepaWithOutProcentSign(CBOXFLYTTATILLDEPA.Text);
                transactiontable.AcceptChanges();
            }

            InitComboBoxes();

            TXTANDRADEPA.Text = string.Empty;
        }

        /// <summary>
        /// Clickevent
        /// </summary>
        private void TaBortDepaClicked(object sender, RoutedEventArgs e)
        {
            // Uses the same Contains protection as renaming. Transactions of removed depots are
            // moved to "Värdepappersdepå", so that depot must remain.
            string taBortDepa = WinSkattMain.GetDepaWithOutProcentSign(CBOXTABORTDEPA.Text);

            // Depån PAPPERS FÅR INTE ÄNDRAS!
            if (taBortDepa.Contains("Värdepappersdepå"))
            {
                QuickMessage.Show("Värdepapperdepån är programmets standarddepå och den går ej att ta bort.");
                CBOXTABORTDEPA.Text = string.Empty;
                return;
            }

            // A blank selection does nothing.
            if (taBortDepa == string.Empty)
            {
                return;
            }

            string rowFilter = "Depa LIKE '" + taBortDepa + "'";

            DataTable transactiontable = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
            DataRow[] dataRows = null;
            try
            {
                dataRows = transactiontable.Select(rowFilter, string.Empty);
            }
            catch (Exception)
            {
                // A filter that fails to parse ends the removal silently, before any row is
                // touched.
                return;
            }

            // Om vi hittade värden
            if (dataRows != null && dataRows.Length > Common.IntVar0)
            {
                // The user is asked only when the depot still has transactions. Answering No
                // leaves both tables untouched.
                if (QuickMessage.Show(
                            "Du tar bort en depå som innehåller värdepapper. Dessa kommer att flyttas till att vara utan depå. Vill du fortsätta?",
                            "Depå existerar i transaktioner",
                            QuickMessage.Type.YesNo,
                            QuickMessage.Image.Warning,
                            false,
                            string.Empty) == QuickMessage.ReturnValue.NoClicked)
                {
                    return;
                }
            }

            if (dataRows != null)
            {
                foreach (DataRow row in dataRows)
                {
                    // Transactions of the removed depot are reassigned to "Värdepappersdepå", the
                    // depot the name checks above keep from being renamed or removed.
                    row[Common.IntVar9] = "Värdepappersdepå";
                    transactiontable.AcceptChanges();
                }
            }

            // Ta bort depåraden
            DepaTable.PrimaryKey = new[] { DepaTable.Columns[1] };
            // Find returns null when no row has the name, and the removal is then skipped. The
            // transactions were already moved by that point.
            DataRow dataRow = DepaTable.Rows.Find(taBortDepa);
            if (dataRow != null && dataRow[1].ToString() != string.Empty)
            {
                // Om depåraden har ett värde i depåenn
                DepaTable.Rows.Remove(dataRow);
                DepaTable.AcceptChanges();
            }

            // After the rebuild, field DepaFieldId is reset to "Visa alla depåer" when its depot,
            // stripped of any percentage, contains the removed name. Contains also matches longer
            // names, so removing "Fond" resets a field showing "Fond2".
            InitComboBoxes();

            // Reset the depa in the file tap
            if (WinSkattMain.GetDepaWithOutProcentSign(WinSkattMain.Instance.AnyForm.GetXField(DepaFieldId)).Contains(taBortDepa))
            {
                WinSkattMain.Instance.AnyForm.SetField(DepaFieldId, "Visa alla depåer");
            }
        }

        /// <summary>
        /// Clickevent
        /// </summary>
        private void FordelaDepaClicked(object sender, RoutedEventArgs e)
        {
            // Set värden
            string fordelaDepa = WinSkattMain.GetDepaWithOutProcentSign(CBOXFORDELADEPA.Text);
            // The raw text is kept, and that text, not the parsed number, is what gets stored
            // below.
            string procFordelning = TXTFORDELADEPA.Text;

            // Om depån är tom
            if (fordelaDepa == string.Empty)
            {
                QuickMessage.Show("Ingen depå angiven.", "Fördela depå");
                return;
            }

            // Test om procenten är för stor
            long intProcFordelning = FormatString.StringToInt(procFordelning);
            // Values above IntVar100 are refused without changing anything.
            if (intProcFordelning > Common.IntVar100)
            {
                QuickMessage.Show("Det är ej tillåtet att fördela mer än 100%", string.Empty, QuickMessage.Type.Ok);
                return;
            }

            // Test om procenten 0 eller filfältet tomt = ta bort procent
            if (intProcFordelning == Common.IntVar0 || intProcFordelning == Common.IntVar100)
            {
                // Both 0 and 100 clear the percentage: procFordelning becomes empty and is stored
                // as an empty string. For example, "100" shows the reset message and removes the
                // depot's percentage.
                QuickMessage.Show("Depå " + fordelaDepa + " kommer att återställas.", "Återställ");
                procFordelning = string.Empty;
            }

            string rowFilter = "Depa LIKE '" + fordelaDepa + "'";
            // DepaTable is fetched again from the model before the filter runs.
            DepaTable = WinSkattMain.Instance.TableModel.GetTable("Depa");
            foreach (DataRow row in DepaTable.Select(rowFilter, string.Empty))
            {
                // Column IntVar0 holds the percentage that InitComboBoxes puts into the label. For
                // example, "40" for depot "Fond" gives the label "Fond 40" plus the percent sign.
                row[Common.IntVar0] = procFordelning;
                DepaTable.AcceptChanges();
            }

            DataTable transactiontable = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
            foreach (DataRow row in transactiontable.Select(rowFilter, string.Empty))
            {
                // Every transaction of the depot gets the same text in column IntVar32, so the
                // depot and its transactions carry one percentage.
                row[Common.IntVar32] = procFordelning;
                transactiontable.AcceptChanges();
            }

            InitComboBoxes();

            // With a percentage set, field DepaFieldId is updated only when its depot equals this
            // one exactly, for example to "Fond 40%". After a reset, the looser Contains test is
            // used and the field is set to the bare name.
            if (procFordelning != string.Empty)
            {
                if (WinSkattMain.GetDepaWithOutProcentSign(WinSkattMain.Instance.AnyForm.GetXField(DepaFieldId))
                            == fordelaDepa)
                {
                    WinSkattMain.Instance.AnyForm.SetField(DepaFieldId, fordelaDepa + " " + procFordelning + "%");
                }
            }
            else
            {
                if (WinSkattMain.GetDepaWithOutProcentSign(WinSkattMain.Instance.AnyForm.GetXField(DepaFieldId))
                            .Contains(fordelaDepa))
                {
                    WinSkattMain.Instance.AnyForm.SetField(DepaFieldId, fordelaDepa);
                }
            }
        }

        /// <summary>
        /// Clickevent
        /// </summary>
        private void StangClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// SelectionChanged for Andra valbox
        /// </summary>
        private void AndraDepaSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// SelectionChanged for Ta bort valbox
        /// </summary>
        private void TaBortSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// SelectionChanged for FördelaDepaClicked
        /// </summary>
        private void FordelaSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Write correct value to procentbox
            if (CBOXFORDELADEPA.SelectedValue != null)
            {
                // SelectedValue is the ComboBoxItem, so its Content holds the depot label.
                TXTFORDELADEPA.Text =
                        WinSkattMain.Instance.GetProcFordelning(
                            WinSkattMain.GetDepaWithOutProcentSign(((ComboBoxItem)CBOXFORDELADEPA.SelectedValue).Content.ToString()));
            }
        }

        /// <summary>
        /// TransferK4Clicked for check dialog
        /// </summary>
        private void TransferTOK4Clicked(object sender, RoutedEventArgs e)
        {
            // Only CheckBox senders are handled, which are the check boxes built in
            // InitComboBoxes.
            CheckBox cb = sender as CheckBox;

            if (cb == null)
            {
                return;
            }

            // The check box Content is the depot label, so the row is found by rebuilding each
            // Depa row's label with the same rule as InitComboBoxes.
            string text = cb.Content.ToString();

            // Find correct row to change isChecked
            DataTable depaTable = WinSkattMain.Instance.TableModel.GetTable("Depa");
            for (int x = 0; x < depaTable.Rows.Count; x++)
            {
                string deparow = depaTable.Rows[x][0].ToString() + Common.Char95 + depaTable.Rows[x][1].ToString();
                string[] splitdepa = deparow.Split(
                        new[] { Common.Char95 },
                        StringSplitOptions.None);
                if (deparow != string.Empty)
                {
                    if (splitdepa[Common.IntVar0] != string.Empty)
                    {
                        deparow = splitdepa[Common.IntVar1] + " " + splitdepa[Common.IntVar0] + Common.PercentSign;
                    }
                    else
                    {
                        deparow = splitdepa[Common.IntVar1];
                    }
                }

                if (deparow == text)
                {
                    // The state is stored as the string "true" or "false" in column IntVar2, the
                    // exact values InitComboBoxes tests when rebuilding.
                    if (cb.IsChecked.Value)
                    {
                        // Mark is checked
                        depaTable.Rows[x][Common.IntVar2] = "true";
                    }
                    else
                    {
                        // Mark is not checked
                        depaTable.Rows[x][Common.IntVar2] = "false";
                    }

                    depaTable.AcceptChanges();

                    // Only the first row with a matching label is updated. If no row matches,
                    // nothing is stored.
                    return;
                }
            }
        }

        /// <summary>
        /// Checks a text box after an edit. Values unchanged since focus are ignored, and for
        /// TXTFORDELADEPA a value above IntVar100 shows a message and is replaced by "100".
        /// </summary>
        private void ProcessDialog(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            // Check if the value has changed
            if ((oldValue == FormatString.StringToLong(textBox.Text)))
            {
                return;
            }

            string nameOfTextBox = textBox.Name;

            // Only the percentage box is checked, and other text boxes pass through after the
            // change test. For example, typing 150 shows the message and leaves "100", which
            // FordelaDepaClicked then treats as a reset.
            if (nameOfTextBox == "TXTFORDELADEPA")
            {
                if (FormatString.StringToLong(textBox.Text) > Common.IntVar100)
                {
                    QuickMessage.Show("Det är ej tillåtet att fördela mer än 100%", string.Empty, QuickMessage.Type.Ok);
                    textBox.Text = "100";
                }
            }
        }

        /// <summary>
        /// Store the value that the textbox that had keyboardfocus had before any new value was written into it.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            // Stored as a parsed number, so texts that parse to the same value count as unchanged
            // in ProcessDialog.
            oldValue = FormatString.StringToLong(textBox.Text);
        }
    }
}
