/*
 * Fills a printable page from a Berakningshjalp calculation in one of two ways. PreProcessForm
 * reads the Berakningshjalp dialog instance: the heading, the formula, the sum, the notes and, in
 * table mode, the grid rows. PrepareForPrint reads the same items from a BerakningshjalpObject
 * located by four columns of a DataRow. Both write to the same field numbers and share one row
 * layout. Each non-empty row puts its specification at ctrlNr and its amount at ctrlNr + 1,
 * starting at 193000020, with ctrlNr moving ten per row, so at most twenty rows fit.
 */
using System;


namespace Forms
{
    public class P_BERAKNINGSHJALP_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {

        public P_BERAKNINGSHJALP_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // The dialog is read only when IsFarProcess is false. Otherwise this page does nothing
            // beyond the base load step.
            if (IsFarProcess == false)
            {
                SetField(193000010L, WinSkattDialogs.Berakningshjalp.instance.TextBox_Rubrik.Text);
                // Comparing IsChecked with true treats a null state as unchecked, so the formula
                // is written only when the formula option is definitely selected.
                if (WinSkattDialogs.Berakningshjalp.instance.RadioButton_Formelfalt.IsChecked == true)
                {
                    SetField(193000280L, WinSkattDialogs.Berakningshjalp.instance.TextBox_Formel.Text);
                }
                SetField(193000281L, WinSkattDialogs.Berakningshjalp.instance.TextBox_Summa.Text);

                // The notes come from the rich text box through GetRichTextBoxText rather than
                // from a Text property.
                SetField(193000300L, CoreMain.MainCore.GetRichTextBoxText(WinSkattDialogs.Berakningshjalp.instance.RichTextBox_Anteckningar));

                int Nrrows = WinSkattDialogs.Berakningshjalp.instance.dataGrid.Items.Count;
                string spec = "";
                string bel = "";
                long ctrlNr = 193000020L;
                // Grid rows are copied only when the summation-table option is checked. In formula
                // mode the grid is ignored.
                if (WinSkattDialogs.Berakningshjalp.instance.RadioButton_Summeringstabell.IsChecked == true)
                {
                    for (int i = 0; i < Nrrows; i++)
                    {
                        System.Data.DataRowView dataRowView = WinSkattDialogs.Berakningshjalp.instance.dataGrid.Items[i] as System.Data.DataRowView;
                        spec = dataRowView.Row[0].ToString().Trim();
                        bel = dataRowView.Row[1].ToString().Trim();
                        // A row whose two cells are both blank after Trim is skipped and uses no
                        // field pair, so later rows move up. A row that has only an amount still
                        // writes an empty specification.
                        if (spec.Length > 0 || bel.Length > 0)
                        {
                            SetField(ctrlNr, spec);
                            // With an empty amount, SetField is not called for ctrlNr + 1.
                            if (bel.Length > 0)
                            {
                                SetField(ctrlNr + 1, bel);
                            }
                            ctrlNr += 10;
                            // The twentieth written row uses 193000210 and 193000211 and leaves
                            // ctrlNr at 193000220, which is past the limit. If any grid row is
                            // still unread, even a blank one, the warning is shown and the loop
                            // stops. If the twentieth row was the last one, the loop simply ends
                            // without a warning.
                            if (ctrlNr > 193000210 && i < Nrrows - 1)
                            {
                                CoreSharedResources.Dialogs.QuickMessage.Show("Alla rader får inte plats på utskriften", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                                break;
                            }
                        }
                    }
                }
            }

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
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }

        public override void PrepareForPrint(System.Data.DataRow dr)
        {
            CoreMain.MainCore.Instance.TableModel.GetTable("Berakningshjalp");

            CoreMain.MainCore.BerakningshjalpObject bHjalp = null;

            // Columns 1 to 4 of dr are parsed as long and passed to GetBerakningshjalp. long.Parse
            // throws if any of them is not a whole number.
            bHjalp = CoreMain.MainCore.BerakningshjalpObject.GetBerakningshjalp(long.Parse(dr[1].ToString()), long.Parse(dr[2].ToString()), long.Parse(dr[3].ToString()), long.Parse(dr[4].ToString()));

            SetField(193000010L, bHjalp.Rubrik);
            // A non-zero RadioButtonStatus writes the formula, and zero writes the row table
            // below, so only one of the two is filled.
            if (bHjalp.RadioButtonStatus != 0)
            {
                SetField(193000280L, bHjalp.Formel);
            }
            SetField(193000281L, bHjalp.Summa);

            SetField(193000300L, bHjalp.Anteckningar);

            string spec = "";
            string bel = "";
            long ctrlNr = 193000020L;
            if (bHjalp.RadioButtonStatus == 0)
            {
                for (int i = 0; i < bHjalp.BeloppRowList.Count; i++)
                {
                    spec = bHjalp.BeloppRowList[i].Specifikation;
                    bel = bHjalp.BeloppRowList[i].Belopp;
                    // The skip rule matches PreProcessForm, except that the values are not trimmed
                    // first.
                    if (spec.Length > 0 || bel.Length > 0)
                    {
                        SetField(ctrlNr, spec);
                        if (bel.Length > 0)
                        {
                            SetField(ctrlNr + 1, bel);
                        }
                        ctrlNr += 10;
                        // This check does not look at whether rows remain. The warning shows as
                        // soon as a twentieth non-empty row has been written, even if that was the
                        // last row.
                        if (ctrlNr > 193000210)
                        {
                            CoreSharedResources.Dialogs.QuickMessage.Show("Alla rader får inte plats på utskriften", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                            break;
                        }
                    }
                }
            }
        }

    }
}
