/*
 * Derives a chain of worksheet fields from the active company's FaabForandring and
 * FaabUtdelningsBerakning tables. PreProcessForm fetches the combo box and both tables and then
 * calls ProcessControl(787000900), so it has to run before any other handler. With check field
 * 787000900 set, that handler rebuilds the combo box from the date-sorted change rows, adding one
 * item per 2018 row whose column 3 is negative and whose column 1 is not "Gåva/arv (-)". Each
 * item's Tag holds "¤"-joined running totals. Every ProcessControl call ends in Sum, which reads
 * the selected Tag and then recomputes the result fields up to 787000028.
 */
using System;
using System.Linq;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;
using System.Data;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace Forms
{
    public class P_KAPITALVINSTFAABNY_1 : WinSkattFormWorksheet
    {
        /// <summary>
        /// Change rows, replaced in PreProcessForm by a copy sorted on Datum. Column 1 is compared
        /// to a label, column 2 is a date string (empty when missing), and columns 3 and 5 are read
        /// as doubles.
        /// </summary>
        private DataTable handelser;
        /// <summary>
        /// Rows are picked by InkAr; columns 3, 10 and 20 are read as doubles.
        /// </summary>
        private DataTable utdelningsberakning;

        private ComboBox cbFsg;
        /// <summary>
        /// Sum of column 5 over every row walked in the last rebuild, because both branches add it.
        /// Sum compares the proportioned loss value against it. It is reset only when the rebuild
        /// runs.
        /// </summary>
        private double omkostnadThisYear;
        /// <summary>
        /// Remembered combo position, -1 until something is chosen. It survives the Items.Clear in
        /// each rebuild so the same position is selected again afterwards.
        /// </summary>
        private int cbIndex = -1;

        public P_KAPITALVINSTFAABNY_1(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // Must be assigned before the rebuild and Sum below, since both dereference cbFsg.
            cbFsg = GetControlObject(787000001) as ComboBox;

            handelser = WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
            DataView dataView = handelser.DefaultView;
            // The sort is applied through the view and materialized by ToTable, so the rebuild
            // loop accumulates its running totals in date order.
            dataView.Sort = "Datum ASC";
            handelser = dataView.ToTable();

            utdelningsberakning = WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUtdelningsBerakning");

            // Runs the initial rebuild and Sum as if the check field had just changed.
            ProcessControl(787000900);

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                // In list mode this copies the selected Tag into fields 002 and 003 and a 2018
                // column-10 value into 004, which Sum repeats. Otherwise the control holds a typed
                // date.
                case 787000001:
                    if (IsXSet(787000900))
                    {
                        if (cbFsg.SelectedItem != null)
                        {
                            ComboBoxItem item = null;
                            item = cbFsg.SelectedItem as ComboBoxItem;
                            String[] str = new String[] { "¤" };
                            // The Tag has the form "row amount¤column-3 total before it¤column-5
                            // total". For example, "-500¤1000¤40" yields field 002 = 500 (absolute
                            // value) and field 003 = 1000.
                            String[] parts = item.Tag.ToString().Split(str, StringSplitOptions.RemoveEmptyEntries);
                            SetField(787000002, CTMath.AbsValue(FormatString.StringToDouble(parts[0].Trim())));
                            SetField(787000003, FormatString.StringToDouble(parts[1].Trim()));

                            // With several 2018 rows, the last one's column 10 remains in field
                            // 004. With none, field 004 keeps its previous value.
                            DataRow[] search = utdelningsberakning.Select("InkAr LIKE '2018'");

                            foreach (DataRow row in search)
                            {
                                SetField(787000004, (double)row[10]);
                            }
                        }
                    }
                    else if (GetXField(787000001) != "")
                    {
                        // The date is hyphenated before validation. An invalid date stays in the
                        // field and only triggers the error message.
                        SetField(787000001, Date.DateWithHyphen(GetXField(787000001)));
                        if (!Date.IsValidDate(GetXField(787000001)))
                        {
                            QuickMessage.Show("Felaktigt datum angett!", QuickMessage.Image.Error);
                        }
                    }
                    break;

                case 787000900:
                    if (IsXSet(787000900))
                    {
                        // Reset before the loop adds column 5 of every row again, so repeated
                        // toggling does not double the total.
                        omkostnadThisYear = 0;

                        // These fields are derived from the list while checked, and the else
                        // branch re-enables them for manual entry.
                        EnableControls(false, new long[] { 787000002, 787000003, 787000004, 787000005, 787000009 });

                        // The index is captured before Items.Clear, which empties the selection.
                        if (cbFsg.SelectedIndex != -1)
                        {
                            cbIndex = cbFsg.SelectedIndex;
                        }

                        cbFsg.IsEditable = false;
                        cbFsg.Items.Clear();
                        double anskaffningsvärde = 0;
                        double schabloninkomst = 0;

                        for (int i = 0; i < handelser.Rows.Count; i++)
                        {
                            DataRow row = handelser.Rows[i];

                            // Dated rows with a positive column 3 add column 5 here. Negative rows
                            // add it inside the branch below instead.
                            if (row[2].ToString() != "" && (double)row[3] > 0)
                            {
                                schabloninkomst += (double)row[5];
                            }

                            String kontroll = row[1].ToString();
                            String år = "";
                            if (row[2].ToString() != "")
                            {
                                // Hyphens are stripped before the year is taken. Undated rows keep
                                // an empty year and can never become list items.
                                år = Date.ConvertDateToYear(row[2].ToString().Replace("-", ""));
                            }

                            // The Tag records the totals before this row's own amounts are added,
                            // so each item reflects only earlier rows. For example, row A (+1000,
                            // column 5 = 40) followed by 2018 row B (-500, column 5 = 10) gives B
                            // the Tag "-500¤1000¤40". The totals then become 500 and 50.
                            if (år == "2018" && (double)row[3] < 0 && kontroll != "Gåva/arv (-)")
                            {
                                ComboBoxItem nyA = new ComboBoxItem();
                                nyA.Tag = row[3].ToString() + "¤" + anskaffningsvärde.ToString() + "¤" + schabloninkomst.ToString();
                                nyA.Content = row[2].ToString();

                                cbFsg.Items.Add(nyA);

                                anskaffningsvärde += (double)row[3];
                                schabloninkomst += (double)row[5];
                                omkostnadThisYear += (double)row[5];
                                // When nothing was selected before, the first listed item becomes
                                // the default.
                                if (cbIndex == -1)
                                {
                                    cbIndex = 0;
                                }
                            }
                            else
                            {
                                // Rows that are not listed still feed the running totals, so later
                                // items' Tags include them.
                                if ((double)row[3] < 0)
                                {
                                    schabloninkomst += (double)row[5];
                                }
                                omkostnadThisYear += (double)row[5];
                                anskaffningsvärde += (double)row[3];
                            }
                        }
                        // If no rows matched and nothing was remembered, cbIndex is -1 and the
                        // selection stays empty.
                        cbFsg.SelectedIndex = cbIndex;
                    }
                    else
                    {
                        EnableControls(true, new long[] { 787000002, 787000003, 787000004, 787000005, 787000009 });
                        cbFsg.IsEditable = true;
                    }
                    break;
            }

            // Runs after every control change, so the result fields are always recomputed from
            // current values.
            Sum();

            return 0;
        }

        /// <summary>
        /// In list mode this first refills fields 002–005 and 009 from the selected item and the
        /// 2018 rows. It then always runs the fixed formula chain over both derived and entered
        /// fields.
        /// </summary>
        private void Sum()
        {
            if (IsXSet(787000900))
            {
                if (cbFsg.SelectedItem != null)
                {
                    ComboBoxItem item = null;
                    item = cbFsg.SelectedItem as ComboBoxItem;
                    String[] str = new String[] { "¤" };
                    String[] parts = item.Tag.ToString().Split(str, StringSplitOptions.RemoveEmptyEntries);
                    SetField(787000002, CTMath.AbsValue(FormatString.StringToDouble(parts[0].Trim())));
                    SetField(787000003, FormatString.StringToDouble(parts[1].Trim()));

                    // The last matching row wins for all three values. With no 2018 row,
                    // tidigareRux and tidigareVp stay 0, so the loss value becomes 0.
                    DataRow[] search = utdelningsberakning.Select("InkAr LIKE '2018'");

                    double tidigareRux = 0;
                    double tidigareVp = 0;

                    foreach (DataRow row in search)
                    {
                        SetField(787000004, (double)row[10]);
                        tidigareRux = (double)row[3];
                        tidigareVp = (double)row[20];
                    }

                    // The larger of columns 3 and 20 is scaled by |002| / 003. For example, max
                    // 2000 with 002 = 500 and 003 = 1000 gives 1000.
                    double förlustavdrag = CTMath.MaxValue(tidigareRux, tidigareVp) * (CTMath.AbsValue(GetField(787000002)) / GetField(787000003));
                    // The scaled value is written only when it exceeds this year's column-5 sum;
                    // otherwise field 005 is set to 0.
                    if (förlustavdrag > omkostnadThisYear)
                    {
                        SetField(787000005, förlustavdrag);
                    }
                    else
                    {
                        SetField(787000005, 0);
                    }

                    // The third Tag part is scaled by the same ratio. For example, 40 × 500 / 1000
                    // puts 20 into field 009.
                    double kvoterad_schablonintäkt = FormatString.StringToDouble(parts[2].Trim());
                    SetField(787000009, kvoterad_schablonintäkt * (CTMath.AbsValue(GetField(787000002)) / GetField(787000003)));
                }

            }
            // From here the formulas run in both modes. Fields 007, 008 and 026 are only read,
            // never set, by this form.
            SetField(787000006, CTMath.PosValue(GetField(787000005) - GetField(787000009)));
            SetField(787000010, GetField(787000008) - GetField(787000009));

            TextBox felmeddelande = GetControlObject(787000011) as TextBox;

            // A negative field 010 shows the message with two thirds of its magnitude, rounded.
            // For example, 010 = -300 gives "…blir 200". Otherwise the box is collapsed.
            if (GetField(787000010) < 0)
            {
                felmeddelande.Visibility = System.Windows.Visibility.Visible;
                SetField(787000011, "Kvoterad förlust 2/3 blir " + CTMath.Round(CTMath.AbsValue(GetField(787000010)) * 2 / 3).ToString());
            }
            else
            {
                felmeddelande.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Two successive reductions follow. For example, with 010 = 1000, 004 = 300 and 006 =
            // 200, this gives 012 = 1000, 013 = -300, 014 = 700, 015 = -200 and 016 = 500.
            SetField(787000012, CTMath.PosValue(GetField(787000010)));
            SetField(787000013, -1 * CTMath.MinValue(GetField(787000004), GetField(787000012)));
            SetField(787000014, CTMath.PosValue(GetField(787000012) + GetField(787000013)));
            SetField(787000015, -1 * CTMath.MinValue(GetField(787000006), GetField(787000014)));
            SetField(787000016, (GetField(787000014) + GetField(787000015)));
            // Fields 020 and 021 restate the two reductions as positive amounts.
            SetField(787000020, -1 * (GetField(787000013)));
            SetField(787000021, -1 * (GetField(787000015)));
            // The portion is capped at 6250000 less field 787000007, never below zero, and never
            // above the remaining gain.
            SetField(787000022, CTMath.MinValue(GetField(787000016), CTMath.MinValue(6250000, CTMath.PosValue(6250000 - GetField(787000007)))));
            // Continuing the example: with 007 = 6249800, the cap is 200, so 022 = 200 and 027 =
            // 300.
            SetField(787000027, CTMath.PosValue((GetField(787000016) - GetField(787000022))));
            // Field 023 is 020 × 0.2 rounded down (300 gives 60). Field 025 applies 026 as a
            // percentage to 022. Field 024 is (021 + 027) × 0.3 rounded down (500 gives 150).
            // Field 028 totals the three.
            SetField(787000023, CTMath.RoundDown(GetField(787000020) * 0.2));
            SetField(787000025, CTMath.Round((GetField(787000022) * (GetField(787000026) / 100))));
            SetField(787000024, CTMath.RoundDown((GetField(787000021) + GetField(787000027)) * 0.3));
            SetField(787000028, (GetField(787000023) + GetField(787000024) + GetField(787000025)));
        }

        /// <summary>
        /// A right-click is forwarded as a button click on the same control, and the choice
        /// argument is not used.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
