/*
 * Shows the shared "SruKontroll" table in a WPF DataGrid and lets the user edit it. Each row holds
 * a running number, an account, an account text, an amount, two SRU codes, a form number, a
 * multiple number and two suggested SRU codes looked up per account. PreProcessForm binds the
 * table, adds and fills the two suggestion columns, sums the amounts into three fields and makes
 * sure at least one row exists. PostProcessForm removes those columns again, renumbers the rows
 * and stores the table back in the table model. In between, public actions copy suggestions into
 * the SRU columns, re-sort rows by account, and (SruKontrollUpdateForm) write the rows of one form
 * as a SIE text file, parse it and import the values into that form.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

using System.Reflection;
using System.IO;
using System.Data;

using CoreCommonTypes;
using CoreFormModel;
using CoreImportExport.SIE;
using CoreSharedResources;

using WinSkattMainClass;
using CommonWinSkattFunctions;
using CoreTableModel;
using CoreSharedResources.Dialogs;

namespace Forms
{
    public partial class P_SRUKONTROLL_1 : WinSkattGeneralFormWorksheet
    {
        #region [ Member Declarations ]

        private DataGrid myMainDataGrid;
        private DataTable myMainDataTable;
        /// <summary>
        /// View of the grid's first item, stored by PreProcessForm only when that item is a
        /// DataRowView; otherwise it keeps its previous value.
        /// </summary>
        private DataRowView myMainDataGrid_SavedCurrentItem;

        #endregion

        #region [ Public Member Variables ]

        /// <summary>
        /// Held false by ChangedRow while it moves keyboard focus from cell to cell, and set back
        /// to true when that walk ends; starts out true.
        /// </summary>
        public bool DataGridTextBoxCallbackEnabled = true;
        /// <summary>
        /// Reset by PreProcessForm and set at the very start of PostProcessForm, before the table
        /// is trimmed.
        /// </summary>
        public bool postProcessStarted = false;
        /// <summary>
        /// False for the whole run of PreProcessForm and true only after all of its steps have
        /// finished.
        /// </summary>
        public bool preProcessDone = false;

        #endregion

        #region [ Constructors ]

        public P_SRUKONTROLL_1(long pageNo, long multNo) : base(pageNo, multNo) { }

        #endregion

        #region [ Form Functions ]

        /// <summary>
        /// Prepares the worksheet each time it is shown. The steps depend on each other: the grid
        /// and table must be bound first, the suggestion columns must exist before they are filled,
        /// and the flags bracket the whole run.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            preProcessDone = false;
            postProcessStarted = false;

            // Every later step uses MyMainDataGrid and MyMainDataTable, and this call is what
            // assigns them.
            InitializeDataGrid();

            // A layout pass lets the grid generate its items before one of them is selected.
            Canvas.UpdateLayout();

            MyMainDataGrid.SelectedIndex = 0;
            // A DataGrid that allows new rows can expose a placeholder item that is not a
            // DataRowView, so the type is checked before the item is stored.
            if (MyMainDataGrid.SelectedItem != null && MyMainDataGrid.SelectedItem.GetType() == typeof(DataRowView))
            {
                MyMainDataGrid_SavedCurrentItem = MyMainDataGrid.SelectedItem as DataRowView;
            }

            UpdateContextPanels();

            // The three fields passed here are the totals that SumRows writes.
            SetShowZero(true, 800000001, 800000002, 800000003);

            SumRows();

            // An empty table gets one blank row, numbered 1, so the grid always has a row to type
            // into.
            if (MyMainDataTable.Rows.Count == 0)
            {
                CreateNewRow();
            }

            // Passing -1 fills the suggestion columns of every row. This has to run after
            // InitializeDataGrid has added those columns.
            UpdateSRURapportValues(-1);

            UpdateColumnVisibility();

            MyMainDataGrid.UpdateLayout();

            preProcessDone = true;

            return 0;
        }

        /// <summary>
        /// Undoes what PreProcessForm added before the table is handed back. The two suggestion
        /// columns are dropped, the table is trimmed with a list of column indices, and column 0 is
        /// renumbered.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();

            postProcessStarted = true;

            // Column indices 0 and 2 through 7 go into the list; index 1, the account column, is
            // not in it.
            List<int> temp = new List<int>();
            temp.Add(0);
            temp.Add(2);
            temp.Add(3);
            temp.Add(4);
            temp.Add(5);
            temp.Add(6);
            temp.Add(7);
            // Columns.Add in InitializeDataGrid put SuggestedSRU1 and SuggestedSRU2 last, so
            // removing the last column twice drops exactly those two as long as no other column
            // was added after them.
            MyMainDataTable.Columns.RemoveAt(MyMainDataTable.Columns.Count - 1);
            MyMainDataTable.Columns.RemoveAt(MyMainDataTable.Columns.Count - 1);
            TableModel.TrimTable(WinSkattMainClass.WinSkattMain.Instance.TableModel.GetTable("SruKontroll"), temp);
            temp.Clear();
            // Rows are renumbered 1..n in table order, and each is accepted so the new numbers do
            // not leave rows marked as modified.
            DataTable table = WinSkattMainClass.WinSkattMain.Instance.TableModel.GetTable("SruKontroll");
            for (int i = 0; i < table.Rows.Count; i++)
            {
                table.Rows[i][0] = i + 1;
                table.Rows[i].AcceptChanges();
            }
            WinSkattMainClass.WinSkattMain.Instance.TableModel.SetTable("SruKontroll", table);

            return 0;
        }

        /// <summary>
        /// This and ProcessButtonClicked only forward to the base class and report 0.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            return 0;
        }

        public override int ProcessButtonClicked(long controlNo)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }

        /// <summary>
        /// Adds up the amount column (3) of all rows that have an account. Every such row adds to
        /// the first total, and rows matching each account range also add to the second or third
        /// total. The results are written to fields 800000001–800000003, and then the controls are
        /// refreshed.
        /// </summary>
        public void SumRows()
        {
            double SumRes = 0;
            double SumBalRorelse = 0;
            double SumBalLR = 0;
            double NumVal = 0;
            for (int i = 0, count = MyMainDataTable.Rows.Count; i < count; i++)
            {
                DataRow row = MyMainDataTable.Rows[i];
                // Rows with an empty account are skipped entirely, so a blank row never
                // contributes, even if its amount is set.
                if (row[1].ToString() != "")
                {
                    long AccountNr = long.Parse(row[1].ToString());
                    if (row[3].ToString() != "")
                    {
                        // Each amount is rounded to two decimals before it is added to the totals.
                        NumVal = CTMath.RoundDecimals(2, double.Parse(row[3].ToString()));
                    }
                    // This one should always happend. Period.
                    SumRes += NumVal;
                    // The two range tests are independent, so one row can add to both, one or
                    // neither of these two sums.
                    if (WinSkattMainClass.WinSkattMain.AccountTester.IsAccountInAccounts(row[1].ToString(), "1000-299999"))
                    {
                        SumBalRorelse += NumVal;
                    }
                    if (WinSkattMainClass.WinSkattMain.AccountTester.IsAccountInAccounts(row[1].ToString(), "3000-899999"))
                    {
                        SumBalLR += NumVal;
                    }
                    // The reset matters because NumVal is only assigned when the amount is
                    // non-empty. Example: a row with amount 10 followed by a row with an empty
                    // amount adds 10 and then 0, not 10 twice.
                    NumVal = 0;
                }
            }
            // The totals are rounded again because repeated double additions leave tiny fractions:
            // 0.1 + 0.2 gives 0.30000000000000004, which becomes 0.3.
            SetField(800000001, CTMath.RoundDecimals(2, SumRes));
            SetField(800000002, CTMath.RoundDecimals(2, SumBalRorelse));
            SetField(800000003, CTMath.RoundDecimals(2, SumBalLR));
            UpdateCtrls();
        }

        /// <summary>
        /// Re-applies the column layout and the context panel button state.
        /// </summary>
        public void SRURapport()
        {
            UpdateColumnVisibility();
            UpdateContextPanels();
        }

        /// <summary>
        /// Fills the two last columns of one row with the suggested SRU1 and SRU2 for its account,
        /// using the "SruIndelning" lookups. Rows with an empty account are left unchanged and are
        /// not accepted here.
        /// </summary>
        private void UpdateSRURapportValuesOfRow(int row)
        {
            if (MyMainDataTable.Rows[row][1].ToString() != "")
            {
                string konto = MyMainDataTable.Rows[row][1].ToString();

                string suggestedSRU1 = WinSkattMainClass.WinSkattMain.Instance.GetKontoSru1(konto, "SruIndelning");
                // A lookup result of "0" is shown as empty. Once copied into the SRU columns, an
                // empty SRU1 produces no #SRU line in SruKontrollUpdateForm.
                if (suggestedSRU1 == "0")
                {
                    suggestedSRU1 = "";
                }
                string suggestedSRU2 = WinSkattMainClass.WinSkattMain.Instance.GetKontoSru2(konto, "SruIndelning");
                if (suggestedSRU2 == "0")
                {
                    suggestedSRU2 = "";
                }

                // Count - 2 and Count - 1 are the suggestion columns that InitializeDataGrid
                // appended.
                MyMainDataTable.Rows[row][MyMainDataTable.Columns.Count - 2] = suggestedSRU1;
                MyMainDataTable.Rows[row][MyMainDataTable.Columns.Count - 1] = suggestedSRU2;

                // Accepting the row keeps these computed values from marking it as modified.
                MyMainDataTable.Rows[row].AcceptChanges();
            }
        }

        /// <summary>
        /// A row index of 0 or more refreshes only that row; -1 or any other negative value
        /// refreshes every row in table order.
        /// </summary>
        private void UpdateSRURapportValues(int row)
        {
            if (row > -1)
            {
                UpdateSRURapportValuesOfRow(row);
                return;
            }
            for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
            {
                UpdateSRURapportValuesOfRow(i);
            }
        }


        /// <summary>
        /// Copies the suggested codes of the grid's current row into its SRU columns. With no
        /// current row, it only shows a warning.
        /// </summary>
        public void UseCurrentRowsSRURapport()
        {
            if ((DataRowView)MyMainDataGrid.CurrentItem == null)
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Ingen rad är vald!",
                                                              "Välj en rad",
                                                              CoreSharedResources.Dialogs.QuickMessage.Type.OK,
                                                              CoreSharedResources.Dialogs.QuickMessage.Image.Warning,
                                                              false,
                                                              "");
                return;
            }
            else
            {
                // Columns 8 and 9 are the same columns UpdateSRURapportValuesOfRow fills as Count
                // - 2 and Count - 1 when the table has ten columns, which is the layout
                // CreateNewRow writes. The values go into SRU1 (4) and SRU2 (5).
                DataRow row = ((DataRowView)MyMainDataGrid.CurrentItem).Row;
                row[4] = row[8];
                row[5] = row[9];
            }
        }

        /// <summary>
        /// After a Yes/No confirmation, copies the suggested codes into the SRU columns of every
        /// row, including rows of other forms and blank rows.
        /// </summary>
        public void UseAllSRURapports()
        {
            if (CoreSharedResources.Dialogs.QuickMessage.Show("Är du säker att du vill ändra SRU1 och SRU2 till föreslagen SRU1 och SRU2 på alla rader?",
                                                              "",
                                                              CoreSharedResources.Dialogs.QuickMessage.Type.YesNo,
                                                              CoreSharedResources.Dialogs.QuickMessage.Image.Question,
                                                              false,
                                                              "") == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes)
            {
                for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
                {
                    DataRow row = MyMainDataTable.Rows[i];
                    row[4] = row[8];
                    row[5] = row[9];
                }
                // A second question decides whether the form is updated. SruKontrollUpdateForm
                // then asks its own overwrite question before it changes anything.
                if (CoreSharedResources.Dialogs.QuickMessage.Show("Vill du uppdatera blankett?",
                    "",
                    CoreSharedResources.Dialogs.QuickMessage.Type.YesNo,
                    CoreSharedResources.Dialogs.QuickMessage.Image.Question,
                    false,
                    "") == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes)
                {
                    SruKontrollUpdateForm();
                }
            }
        }

        /// <summary>
        /// Rebuilds the target form from the rows whose columns 6 and 7 match the form and multiple
        /// number held in fields 800000004 and 800000005. The rows are written to a temporary SIE
        /// text file, the file is parsed, the form's pages or fields are reset, and the parsed
        /// values are imported. The form is shown whenever parsing succeeds.
        /// </summary>
        public void SruKontrollUpdateForm()
        {
            CoreSharedResources.Dialogs.QuickMessage.ReturnValue ret = CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes;
            // For form number 188 the question also names the multiple number; every other form
            // number gets the shorter text.
            if ((long)GetField(800000004) != 188)
            {
                ret = CoreSharedResources.Dialogs.QuickMessage.Show("Vill du skriva över befintlig " + CoreInfo.ApplicationInfo.FormInfo.GetVisualFormName(CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName((long)GetField(800000004))) + "? Annars avbryts uppdateringen.",
                    "",
                    CoreSharedResources.Dialogs.QuickMessage.Type.YesNo,
                    CoreSharedResources.Dialogs.QuickMessage.Image.Question,
                    false,
                    "");
            }
            else
            {
                ret = CoreSharedResources.Dialogs.QuickMessage.Show("Vill du skriva över befintlig " + CoreInfo.ApplicationInfo.FormInfo.GetVisualFormName(CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName((long)GetField(800000004))) + " nummer " + GetField(800000005).ToString() + "? Annars avbryts uppdateringen.",
                    "",
                    CoreSharedResources.Dialogs.QuickMessage.Type.YesNo,
                    CoreSharedResources.Dialogs.QuickMessage.Image.Question,
                    false,
                    "");
            }
            // Any answer other than Yes stops here, before any file is written or any field is
            // cleared.
            if (ret != CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes)
            {
                return;
            }
            WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data");
            // The folder comes from the "sie" value of that registry key. The temporary file name
            // is joined to it with a backslash.
            string bjFolder = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\sie").Read("sie");

            // The file is overwritten on each call (append is false) and written in code page 437,
            // the character set that the "#FORMAT PC8" header below declares.
            StreamWriter sw = new StreamWriter(bjFolder + "\\tmpFenraRex.pg", false, Encoding.GetEncoding(437));
            sw.WriteLine("#FLAGGA 0");
            sw.WriteLine("#PROGRAM \"EldaTia: FenraRex\" \"FenraRex 2017.7.103\"");
            sw.WriteLine("#FORMAT PC8");
            // The date is the current culture's short date with dashes removed, so a
            // dash-separated date becomes a run of digits.
            sw.WriteLine("#GEN " + DateTime.Now.ToShortDateString().Replace("-", ""));

            // The same two fields are stamped into columns 6 and 7 of every row created by
            // CreateNewRow, which ties those rows to this form.
            long formNo = (long)GetField(800000004);
            long multNo = (long)GetField(800000005);

            DataRow row = null;

            for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
            {
                row = MyMainDataTable.Rows[i];
                // Both values are compared as strings, so "5" in the row matches the number 5.
                if (formNo.ToString() == row[6].ToString() && multNo.ToString() == row[7].ToString())
                {
                    // Writes for example: #KONTO 1910   "Cash", with the account from column 1 and
                    // its text from column 2 in quotes.
                    sw.WriteLine("#KONTO " + row[1].ToString() + "   \"" + row[2].ToString() + "\"");
                    if (row[4].ToString() != "")
                    {
                        sw.WriteLine("#SRU " + row[1].ToString() + " " + row[4].ToString());
                    }
                    if (row[5].ToString() != "" && row[6].ToString() != "0")
                    {
                        sw.WriteLine("#SRU " + row[1].ToString() + " " + row[5].ToString());
                    }
                    // Accounts that IsAccountRR accepts get a #RES line and all others a #UB line,
                    // both for period 0. The amount has its spaces removed first, so "1 234,50" is
                    // passed to ComToDecOrDecToCom as "1234,50".
                    if (WinSkattMainClass.WinSkattMain.AccountTester.IsAccountRR(row[1].ToString()))
                    {
                        sw.WriteLine("#RES 0 " + row[1].ToString() + " " + CoreCommonTypes.FormatString.ComToDecOrDecToCom(row[3].ToString().Replace(" ", "")));
                    }
                    else
                    {
                        sw.WriteLine("#UB 0 " + row[1].ToString() + " " + CoreCommonTypes.FormatString.ComToDecOrDecToCom(row[3].ToString().Replace(" ", "")));
                    }
                }
            }
            // The writer must be closed so the file is complete before the parser opens it.
            sw.Close();
            sw = null;

            SieImport import = new SieImport();
            SieParser parser = new SieParser(import, bjFolder + "\\tmpFenraRex.pg", true);
            // Only a successful Compile leads on. ShowForm at the end runs even when the import
            // was cancelled or the form does not exist.
            if (parser.Compile(false))
            {
                if (!parser.CancelImport)
                {
                    if (FormModel.GetForm((int)formNo, multNo) != null)
                    {
                        // For these form numbers, whole pages are cleared while a few values are
                        // read before ClearFields and written back after it. Those reads and
                        // writes use multiple number 1.
                        switch ((int)formNo)
                        {
                            case 136:
                                string s1 = GetXField(136000052, 1);
                                double d1 = GetField(136000888, 1);
                                double d2 = GetField(136000950, 1);
                                string s2 = GetXField(136000989, 1);
                                string s3 = GetXField(136005003, 1);
                                FormModel.GetForm((int)formNo, (int)multNo).GetPage(136000).ClearFields();
                                FormModel.GetForm((int)formNo, (int)multNo).GetPage(136005).ClearFields();
                                SetField(136000052, s1, 1);
                                SetField(136000989, s2, 1);
                                SetField(136000888, d1, 1);
                                SetField(136000950, d2, 1);
                                SetField(136005003, s3, 1);
                                break;
                            case 191:
                                double d4 = GetField(191000950, 1);
                                string s4 = GetXField(191000989, 1);
                                FormModel.GetForm((int)formNo, (int)multNo).GetPage(191000).ClearFields();
                                SetField(191000950, d4, 1);
                                SetField(191000989, s4, 1);
                                FormModel.GetForm((int)formNo, (int)multNo).GetPage(191005).ClearFields();
                                break;
                            case 141:
                                double d5 = GetField(141000950, 1);
                                string s5 = GetXField(141000989, 1);
                                FormModel.GetForm((int)formNo, (int)multNo).GetPage(141000).ClearFields();
                                SetField(141000950, d5, 1);
                                SetField(141000989, s5, 1);
                                FormModel.GetForm((int)formNo, (int)multNo).GetPage(141005).ClearFields();
                                break;
                            case 183:
                                string s6 = GetXField(183000052, 1);
                                double d6 = GetField(183000888, 1);
                                double d7 = GetField(183000950, 1);
                                string s7 = GetXField(183005003, 1);
                                string s8 = GetXField(183000989, 1);
                                FormModel.GetForm((int)formNo, (int)multNo).GetPage(183000).ClearFields();
                                FormModel.GetForm((int)formNo, (int)multNo).GetPage(183005).ClearFields();
                                SetField(183000052, s6, 1);
                                SetField(183000989, s8, 1);
                                SetField(183000888, d6, 1);
                                SetField(183000950, d7, 1);
                                SetField(183005003, s7, 1);
                                break;
                            case 194:
                                double d8 = GetField(194000950, 1);
                                string s9 = GetXField(194000989, 1);
                                FormModel.GetForm((int)formNo, (int)multNo).GetPage(194000).ClearFields();
                                SetField(194000950, d8, 1);
                                SetField(194000989, s9, 1);
                                FormModel.GetForm((int)formNo, (int)multNo).GetPage(194005).ClearFields();
                                break;
                            case 219:
                                double d9 = GetField(219000950, 1);
                                string s10 = GetXField(219000989, 1);
                                FormModel.GetForm((int)formNo, (int)multNo).GetPage(219000).ClearFields();
                                SetField(219000950, d9, 1);
                                SetField(219000989, s10, 1);
                                FormModel.GetForm((int)formNo, (int)multNo).GetPage(219005).ClearFields();
                                break;

                            // Forms 187 and 188 are not cleared page by page; instead, the listed
                            // fields of the target multiple number are set to 0 through AnyForm.
                            case 187:
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000030, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000031, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000032, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000033, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000034, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000040, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000041, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000042, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000043, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000050, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000051, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000052, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000053, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000060, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000061, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000062, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000063, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000070, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000080, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000090, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000100, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000101, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000102, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000103, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000110, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000111, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000120, 0d, (int)multNo);

                                break;
                            case 188:
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000030, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000031, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000032, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000033, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000034, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000040, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000041, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000042, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000043, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000050, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000051, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000052, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000053, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000060, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000061, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000062, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000063, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000070, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000080, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000090, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000100, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000101, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000102, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000103, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000110, 0d, (int)multNo);
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000111, 0d, (int)multNo);

                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000120, 0d, (int)multNo);
                                break;
                        }

                        // The import array is chosen by the form's visual name. Forms 183, 194 and
                        // 219 use that name with "P4" appended.
                        string tempStr = CoreInfo.ApplicationInfo.FormInfo.GetVisualFormName(CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(formNo));
                        if ((int)formNo == 183 || (int)formNo == 194 || (int)formNo == 219)
                        {
                            tempStr = tempStr + "P4";
                        }
                        // Each of the three stages must return true for the next one to run.
                        // import.multNo is set before ImportValues so the values land in the
                        // chosen multiple number.
                        if (WinSkattMainClass.WinSkattMain.Instance.CreateImportArray(import, tempStr, CoreSharedResources.ApplicationRoot.ApplicationPath))
                        {
                            if (import.CreateDataList())
                            {
                                import.multNo = multNo;
                                WinSkattMainClass.WinSkattMain.Instance.ImportValues(import, (int)formNo, multNo);
                                // After import, a negative value in field 52 of forms 141 and 219
                                // is raised to 0; other forms are left as imported.
                                switch ((int)formNo)
                                {
                                    case 141:
                                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(141000052, multNo) < 0)
                                        {
                                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(141000052, 0, multNo);
                                        }
                                        break;
                                    case 219:
                                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(219000052, multNo) < 0)
                                        {
                                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(219000052, 0, multNo);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                WinSkattMainClass.WinSkattMain.Instance.ShowForm((int)formNo, (int)multNo);
            }
        }

        public void PrintSRURapport()
        {
            CoreSharedResources.Dialogs.QuickMessage.Show("This is not yet implemented.",
                                                          "",
                                                          CoreSharedResources.Dialogs.QuickMessage.Type.OK,
                                                          CoreSharedResources.Dialogs.QuickMessage.Image.Warning,
                                                          false,
                                                          "");
        }

        /// <summary>
        /// Appends a blank row whose number is one more than the last row's column 0, and ties it
        /// to the current form and multiple number. Example: if the last row has number 7, the new
        /// row gets 8; an empty table gets 1.
        /// </summary>
        public void CreateNewRow()
        {
            if (MyMainDataTable.Rows.Count > 0)
            {
                DataRow row = MyMainDataTable.NewRow();
                // The next number is taken from the last row, not from the row count. After
                // ChangedRow or PostProcessForm the two agree because both renumber rows 1..n.
                row[0] = long.Parse(MyMainDataTable.Rows[MyMainDataTable.Rows.Count - 1][0].ToString()) + 1;
                row[1] = "";
                row[2] = "";
                // The amount starts as "0,00", matching the comma format the rest of the column
                // uses.
                row[3] = "0,00";
                row[4] = "";
                row[5] = "";
                row[6] = GetField(800000004).ToString();
                row[7] = GetField(800000005).ToString();
                row[8] = "";
                row[9] = "";

                MyMainDataTable.Rows.Add(row);
            }
            else
            {
                // No rows, create first rows
                DataRow row = MyMainDataTable.NewRow();
                row[0] = 1;
                row[1] = "";
                row[2] = "";
                row[3] = "0,00";
                row[4] = "";
                row[5] = "";
                row[6] = GetField(800000004).ToString();
                row[7] = GetField(800000005).ToString();
                row[8] = "";
                row[9] = "";

                MyMainDataTable.Rows.Add(row);
            }

            // Accepting the new row keeps it from being counted as an unsaved addition.
            MyMainDataTable.Rows[MyMainDataTable.Rows.Count - 1].AcceptChanges();
        }

        /// <summary>
        /// Sorts the rows with an account by the account text and puts blank-account rows back at
        /// their old positions. Then it renumbers all rows, restores the selected index and walks
        /// keyboard focus back into the selected row. It does nothing when there is no table or the
        /// table is empty.
        /// </summary>
        public void ChangedRow()
        {
            if (MyMainDataTable == null || MyMainDataTable.Rows.Count == 0)
            {
                return;
            }
            // A copy holds the data while the bound table is emptied and refilled in the new
            // order.
            DataTable copy = MyMainDataTable.Copy();
            int selectedIndex = MyMainDataGrid.SelectedIndex;
            MyMainDataTable.Rows.Clear();

            List<DataRow> deletedRows = new List<DataRow>();
            List<int> deletedRowsIndex = new List<int>();
            for (int i = 0; i < copy.Rows.Count; i++)
            {
                DataRow row = copy.Rows[i];
                if (row[1].ToString() == "")
                {
                    // New rows are made from MyMainDataTable and filled value by value, because a
                    // DataRow that belongs to one table cannot be added to another.
                    DataRow deletedRow = MyMainDataTable.NewRow();
                    for (int j = 0; j < row.ItemArray.Length; j++)
                    {
                        deletedRow[j] = row[j];
                    }
                    deletedRows.Add(deletedRow);
                    deletedRowsIndex.Add(i);
                }
            }
            for (int i = 0; i < copy.Rows.Count; i++)
            {
                // After a RemoveAt the next row moves into index i, so i is stepped back to avoid
                // skipping two blank rows in a row.
                if (copy.Rows[i][1].ToString() == "")
                {
                    copy.Rows.RemoveAt(i);
                    i--;
                }
            }
            List<DataRow> rows = new List<DataRow>();
            for (int i = 0; i < copy.Rows.Count; i++)
            {
                DataRow row = copy.Rows[i];
                rows.Add(row);
            }
            // Accounts are compared as strings, not numbers, so "19300" sorts before "2010" and
            // "1510" before both.
            rows.Sort(delegate (DataRow obj0, DataRow obj1)
            {
                string s1 = obj0[1].ToString();
                string s2 = obj1[1].ToString();
                return s1.CompareTo(s2);
            });
            for (int i = 0; i < rows.Count; i++)
            {
                DataRow row = MyMainDataTable.NewRow();
                for (int j = 0; j < rows[i].ItemArray.Length; j++)
                {
                    row[j] = rows[i][j];
                }
                MyMainDataTable.Rows.Add(row);
            }
            rows.Clear();
            // Each blank row is inserted at its original index, and then the scan restarts from 0.
            // The bound i <= Count lets a blank that was last be appended at the end. Example:
            // rows 3010, blank, 1510 become 1510, 3010, and the blank is then inserted at index 1,
            // giving 1510, blank, 3010.
            for (int i = 0; i <= MyMainDataTable.Rows.Count; i++)
            {
                for (int j = 0; j < deletedRows.Count; j++)
                {
                    if (deletedRowsIndex[j] == i)
                    {
                        DataRow row = MyMainDataTable.NewRow();
                        for (int k = 0; k < deletedRows[j].ItemArray.Length; k++)
                        {
                            row[k] = deletedRows[j][k];
                        }
                        MyMainDataTable.Rows.InsertAt(row, i);
                        deletedRows.RemoveAt(j);
                        deletedRowsIndex.RemoveAt(j);
                        i = -1;
                        break;
                    }
                }
            }
            deletedRows.Clear();
            deletedRowsIndex.Clear();
            // After renumbering, column 0 equals the row's position plus one, which the focus walk
            // below relies on.
            for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
            {
                MyMainDataTable.Rows[i][0] = i + 1;
                MyMainDataTable.Rows[i].AcceptChanges();
            }

            MyMainDataGrid.SelectedIndex = selectedIndex;

            MyMainDataGrid.UpdateLayout();

            // Without a selection, or without any focused element, there is nowhere to move focus,
            // so the method ends here.
            if (MyMainDataGrid.SelectedIndex == -1)
            {
                return;
            }
            if (Keyboard.FocusedElement == null)
            {
                return;
            }
            DataGridTextBoxCallbackEnabled = false;
            Keyboard.Focus(MyMainDataGrid);
            TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
            // Focus moves forward element by element until a TextBox in the selected row has it. A
            // TextBox is matched to its row through the DataRowView of its parent Grid.
            while (true)
            {
                ((UIElement)Keyboard.FocusedElement).MoveFocus(request);
                if (Keyboard.FocusedElement.GetType() == typeof(TextBox))
                {
                    TextBox tb = (TextBox)(Keyboard.FocusedElement as UIElement);
                    Grid myGrid = (Grid)tb.Parent;
                    if ((int.Parse((((DataRowView)myGrid.DataContext).Row[0].ToString())) - 1) == MyMainDataGrid.SelectedIndex)
                    {
                        break;
                    }
                    else
                    {
                        // TextBoxes in other rows that the walk passes through have their text
                        // selected.
                        tb.SelectAll();
                    }
                }
            }
            DataGridTextBoxCallbackEnabled = true;
        }

        /// <summary>
        /// Shows the two suggestion columns, assumed to be the grid's last two, and sets fixed
        /// widths for grid columns 0–7, then runs a layout pass.
        /// </summary>
        public void UpdateColumnVisibility()
        {
            MyMainDataGrid.Columns[MyMainDataGrid.Columns.Count - 2].Visibility = Visibility.Visible;
            MyMainDataGrid.Columns[MyMainDataGrid.Columns.Count - 1].Visibility = Visibility.Visible;

            MyMainDataGrid.Columns[0].Width = 38;
            MyMainDataGrid.Columns[1].Width = 48;
            MyMainDataGrid.Columns[2].Width = 271;
            MyMainDataGrid.Columns[3].Width = 140;
            MyMainDataGrid.Columns[4].Width = 50;
            MyMainDataGrid.Columns[5].Width = 50;
            MyMainDataGrid.Columns[6].Width = 87;
            MyMainDataGrid.Columns[7].Width = 87;

            Canvas.UpdateLayout();
        }

        /// <summary>
        /// Sets the visibility of the three context panel buttons in two steps. First the row
        /// button is hidden and the others are shown; then, if the grid has a current item, all
        /// three are shown. So "rbSruKontrollUpdateRow" is visible only while a row is current.
        /// </summary>
        public void UpdateContextPanels()
        {
            string[] buttonNames = new string[]
            {
                "rbSruKontrollUpdateAll",
                "rbSruKontrollUpdateRow",
                "rbSruKontrollUpdateForm"
            };
            bool[] buttonVisibility = new bool[]
            {
                true,
                false,
                true
            };

            WinSkattMainClass.WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(buttonNames, buttonVisibility);

            if (MyMainDataGrid.CurrentItem != null)
            {
                string[] buttonNames2 = new string[]
                {
                    "rbSruKontrollUpdateAll",
                    "rbSruKontrollUpdateRow",
                    "rbSruKontrollUpdateForm"
                };
                bool[] buttonVisibility2 = new bool[]
                {
                    true,
                    true,
                    true
                };

                WinSkattMainClass.WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(buttonNames2, buttonVisibility2);
            }
        }

        /// <summary>
        /// Looks up the grid named "dataGrid" on the canvas, fetches the "SruKontroll" table, adds
        /// the two suggestion columns if they are missing, reformats the amount column and binds
        /// the table as the grid's DataContext.
        /// </summary>
        public void InitializeDataGrid()
        {
            MyMainDataGrid = (Canvas.FindName("dataGrid") as DataGrid);

            MyMainDataGrid.UpdateLayout();

            MyMainDataTable = WinSkattMainClass.WinSkattMain.Instance.TableModel.GetTable("SruKontroll");

            // The existence checks keep repeated PreProcessForm calls from adding the columns
            // twice.
            if (MyMainDataTable.Columns.IndexOf("SuggestedSRU1") == -1)
            {
                MyMainDataTable.Columns.Add("SuggestedSRU1", typeof(string));
            }
            if (MyMainDataTable.Columns.IndexOf("SuggestedSRU2") == -1)
            {
                MyMainDataTable.Columns.Add("SuggestedSRU2", typeof(string));
            }

            for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
            {
                // Spaces are removed before ThousandSeparator is applied, so an amount that was
                // already formatted is not given a second set of separators.
                MyMainDataTable.Rows[i][3] = CoreCommonTypes.FormatString.ThousandSeparator(MyMainDataTable.Rows[i][3].ToString().Replace(" ", ""));
            }

            MyMainDataGrid.DataContext = MyMainDataTable; // Data binding
            MyMainDataGrid.SelectionMode = DataGridSelectionMode.Single;

            MyMainDataGrid.UpdateLayout();
        }

        /// <summary>
        /// Finds the given row by reference and refreshes its suggestion columns. The explicit
        /// AcceptChanges also covers rows with an empty account, which UpdateSRURapportValuesOfRow
        /// leaves untouched.
        /// </summary>
        public void UpdateRow(DataRow row)
        {
            for (int i = 0; i < MyMainDataTable.Rows.Count; i++)
            {
                if (MyMainDataTable.Rows[i] == row)
                {
                    UpdateSRURapportValuesOfRow(i);
                    MyMainDataTable.Rows[i].AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Setting DataContext to null and back, each time followed by a layout pass, makes the
        /// grid rebind to MyMainDataTable and redraw every row.
        /// </summary>
        public void Reinitialize()
        {
            MyMainDataGrid.DataContext = null;
            MyMainDataGrid.UpdateLayout();
            MyMainDataGrid.DataContext = MyMainDataTable;
            MyMainDataGrid.UpdateLayout();
        }

        public DataRowView MyMainDataGrid_SavedCurrentItem
        {
            get { return myMainDataGrid_SavedCurrentItem; }
            set { myMainDataGrid_SavedCurrentItem = value; }
        }

        public DataTable MyMainDataTable
        {
            get { return myMainDataTable; }
            set { myMainDataTable = value; }
        }

        public DataGrid MyMainDataGrid
        {
            get { return myMainDataGrid; }
            set { myMainDataGrid = value; }
        }

        #endregion
    }
}
