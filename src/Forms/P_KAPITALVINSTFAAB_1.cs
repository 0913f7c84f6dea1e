/*
 * Same worksheet logic for 2017 rows and field numbers 786000xxx. PreProcessForm loads the
 * date-sorted FaabForandring rows, the FaabUtdelningsBerakning rows and the combo box, then calls
 * ProcessControl(786000900) to build the list. While check field 786000900 is set, each 2017
 * change row with negative column 3 (gift or inheritance rows excluded by label) becomes an item
 * whose "¤"-joined Tag carries running totals. Every ProcessControl call ends in Sum, which turns
 * the selected Tag and entered values into the derived fields. The fields omkostnadThisYear and
 * cbIndex link the rebuild to Sum.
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
    public class P_KAPITALVINSTFAAB_1 : WinSkattFormWorksheet
    {
        /// <summary>
        /// Date-sorted copy of the change rows, made in PreProcessForm. Column 2 holds a date
        /// string or is empty, column 1 a label, and columns 3 and 5 doubles.
        /// </summary>
        private DataTable handelser;
        /// <summary>
        /// Rows are matched by InkAr; Sum reads columns 3, 10 and 20.
        /// </summary>
        private DataTable utdelningsberakning;

        private ComboBox cbFsg;
        /// <summary>
        /// Column-5 total over all rows from the latest rebuild. The proportioned loss value must
        /// exceed it to be written to field 786000005.
        /// </summary>
        private double omkostnadThisYear;
        /// <summary>
        /// Combo position kept across rebuilds, -1 until known. This lets clearing and refilling
        /// the list restore the selection.
        /// </summary>
        private int cbIndex = -1;

        public P_KAPITALVINSTFAAB_1(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // Looked up before the first rebuild, which dereferences it.
            cbFsg = GetControlObject(786000001) as ComboBox;

            handelser = WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
            DataView dataView = handelser.DefaultView;
            // Ascending date order matters because the rebuild's Tags hold totals of the preceding
            // rows.
            dataView.Sort = "Datum ASC";
            handelser = dataView.ToTable();

            utdelningsberakning = WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUtdelningsBerakning");

            // Performs the first list build and Sum during form setup.
            ProcessControl(786000900);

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
                // With the checkbox set, a selection copies Tag parts into fields 002 and 003 and
                // 2017 column 10 into 004. Without it, the control is a typed date.
                case 786000001:
                    if (IsXSet(786000900))
                    {
                        if (cbFsg.SelectedItem != null)
                        {
                            ComboBoxItem item = null;
                            item = cbFsg.SelectedItem as ComboBoxItem;
                            String[] str = new String[] { "¤" };
                            // For example, the Tag "-800¤2400¤90" gives 002 = 800 (absolute value)
                            // and 003 = 2400.
                            String[] parts = item.Tag.ToString().Split(str, StringSplitOptions.RemoveEmptyEntries);
                            SetField(786000002, CTMath.AbsValue(FormatString.StringToDouble(parts[0].Trim())));
                            SetField(786000003, FormatString.StringToDouble(parts[1].Trim()));

                            // If several 2017 rows exist, the last one's column 10 remains. If
                            // none exists, field 004 is left unchanged.
                            DataRow[] search = utdelningsberakning.Select("InkAr LIKE '2017'");

                            foreach (DataRow row in search)
                            {
                                SetField(786000004, (double)row[10]);
                            }
                        }
                    }
                    else if (GetXField(786000001) != "")
                    {
                        // The date is normalized to hyphenated form first. The check then only
                        // warns and leaves the value in place.
                        SetField(786000001, Date.DateWithHyphen(GetXField(786000001)));
                        if (!Date.IsValidDate(GetXField(786000001)))
                        {
                            QuickMessage.Show("Felaktigt datum angett!", QuickMessage.Image.Error);
                        }
                    }
                    break;

                case 786000900:
                    if (IsXSet(786000900))
                    {
                        // Cleared because the loop re-adds column 5 of every row.
                        omkostnadThisYear = 0;

                        // These fields are locked while they are driven by the selection and
                        // unlocked in the else branch.
                        EnableControls(false, new long[] { 786000002, 786000003, 786000004, 786000005, 786000009 });

                        // Saved before Items.Clear empties the selection.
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

                            // Only dated rows with positive column 3 contribute column 5 here.
                            // Negative rows contribute in the branch below.
                            if (row[2].ToString() != "" && (double)row[3] > 0)
                            {
                                schabloninkomst += (double)row[5];
                            }

                            String kontroll = row[1].ToString();
                            String år = "";
                            if (row[2].ToString() != "")
                            {
                                // Undated rows leave the year empty, so they never match and fall
                                // to the else branch.
                                år = Date.ConvertDateToYear(row[2].ToString().Replace("-", ""));
                            }

                            // The Tag is built before this row's amounts are added, so it reflects
                            // earlier rows only. For example, an earlier +2400 row with column 5 =
                            // 90, followed by this -800 row, gives "-800¤2400¤90".
                            if (år == "2017" && (double)row[3] < 0 && kontroll != "Gåva/arv (-)")
                            {
                                ComboBoxItem nyA = new ComboBoxItem();
                                nyA.Tag = row[3].ToString() + "¤" + anskaffningsvärde.ToString() + "¤" + schabloninkomst.ToString();
                                nyA.Content = row[2].ToString();

                                cbFsg.Items.Add(nyA);

                                anskaffningsvärde += (double)row[3];
                                schabloninkomst += (double)row[5];
                                omkostnadThisYear += (double)row[5];
                                // The first matching row becomes the default when no earlier
                                // selection exists.
                                if (cbIndex == -1)
                                {
                                    cbIndex = 0;
                                }
                            }
                            else
                            {
                                // Unlisted rows still advance the totals that later Tags carry.
                                if ((double)row[3] < 0)
                                {
                                    schabloninkomst += (double)row[5];
                                }
                                omkostnadThisYear += (double)row[5];
                                anskaffningsvärde += (double)row[3];
                            }
                        }
                        // Remains unselected when the list is empty and no earlier index exists.
                        cbFsg.SelectedIndex = cbIndex;
                    }
                    else
                    {
                        EnableControls(true, new long[] { 786000002, 786000003, 786000004, 786000005, 786000009 });
                        cbFsg.IsEditable = true;
                    }
                    break;
            }

            // Every control change, including the initial call, ends in a full recompute.
            Sum();

            return 0;
        }

        /// <summary>
        /// In list mode this first refreshes the selection-derived fields, then always recomputes
        /// the dependent chain.
        /// </summary>
        private void Sum()
        {
            if (IsXSet(786000900))
            {
                if (cbFsg.SelectedItem != null)
                {
                    ComboBoxItem item = null;
                    item = cbFsg.SelectedItem as ComboBoxItem;
                    String[] str = new String[] { "¤" };
                    String[] parts = item.Tag.ToString().Split(str, StringSplitOptions.RemoveEmptyEntries);
                    SetField(786000002, CTMath.AbsValue(FormatString.StringToDouble(parts[0].Trim())));
                    SetField(786000003, FormatString.StringToDouble(parts[1].Trim()));

                    // For each of the three values, the last 2017 row wins. With none, both locals
                    // stay 0 and field 005 becomes 0.
                    DataRow[] search = utdelningsberakning.Select("InkAr LIKE '2017'");

                    double tidigareRux = 0;
                    double tidigareVp = 0;

                    foreach (DataRow row in search)
                    {
                        SetField(786000004, (double)row[10]);
                        tidigareRux = (double)row[3];
                        tidigareVp = (double)row[20];
                    }

                    // For example, max(1200, 1600) × 800 / 2400 gives about 533.33.
                    double förlustavdrag = CTMath.MaxValue(tidigareRux, tidigareVp) * (CTMath.AbsValue(GetField(786000002)) / GetField(786000003));
                    // Written only when larger than this year's column-5 total; otherwise 0.
                    if (förlustavdrag > omkostnadThisYear)
                    {
                        SetField(786000005, förlustavdrag);
                    }
                    else
                    {
                        SetField(786000005, 0);
                    }

                    // Third Tag part times the same ratio. For example, 90 × 800 / 2400 = 30 into
                    // field 009.
                    double kvoterad_schablonintäkt = FormatString.StringToDouble(parts[2].Trim());
                    SetField(786000009, kvoterad_schablonintäkt * (CTMath.AbsValue(GetField(786000002)) / GetField(786000003)));
                }

            }
            // Runs whether or not the checkbox is set; fields 007, 008 and 026 come from entry.
            SetField(786000006, CTMath.PosValue(GetField(786000005) - GetField(786000009)));
            SetField(786000010, GetField(786000008) - GetField(786000009));

            TextBox felmeddelande = GetControlObject(786000011) as TextBox;

            // For example, 010 = -600 makes the message visible with "…blir 400".
            if (GetField(786000010) < 0)
            {
                felmeddelande.Visibility = System.Windows.Visibility.Visible;
                SetField(786000011, "Kvoterad förlust 2/3 blir " + CTMath.Round(CTMath.AbsValue(GetField(786000010)) * 2 / 3).ToString());
            }
            else
            {
                felmeddelande.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Field 012 is the positive part of 010. Field 004 reduces it to 014, and field 006
            // reduces 014 to 016, each reduction stored negative in 013 and 015.
            SetField(786000012, CTMath.PosValue(GetField(786000010)));
            SetField(786000013, -1 * CTMath.MinValue(GetField(786000004), GetField(786000012)));
            SetField(786000014, CTMath.PosValue(GetField(786000012) + GetField(786000013)));
            SetField(786000015, -1 * CTMath.MinValue(GetField(786000006), GetField(786000014)));
            SetField(786000016, (GetField(786000014) + GetField(786000015)));
            // The reductions restated as positive values.
            SetField(786000020, -1 * (GetField(786000013)));
            SetField(786000021, -1 * (GetField(786000015)));
            // Field 022 is capped at 6150000 less field 007, never below zero and never above 016.
            // For example, 016 = 500 with 007 = 6149700 gives 300.
            SetField(786000022, CTMath.MinValue(GetField(786000016), CTMath.MinValue(6150000, CTMath.PosValue(6150000 - GetField(786000007)))));
            // The part of 016 above the cap; 200 in the example.
            SetField(786000027, CTMath.PosValue((GetField(786000016) - GetField(786000022))));
            // Fields 023 and 024 apply 0.2 and 0.3 with rounding down, and field 025 applies 026
            // as a percentage with rounding. Field 028 totals the three.
            SetField(786000023, CTMath.RoundDown(GetField(786000020) * 0.2));
            SetField(786000025, CTMath.Round((GetField(786000022) * (GetField(786000026) / 100))));
            SetField(786000024, CTMath.RoundDown((GetField(786000021) + GetField(786000027)) * 0.3));
            SetField(786000028, (GetField(786000023) + GetField(786000024) + GetField(786000025)));

        }

        /// <summary>
        /// Treats a right-click as a button click on the control and ignores choice.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
