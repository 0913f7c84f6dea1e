/*
 * Builds a read-only breakdown of an accumulated-income tax calculation from values on form 900,
 * multiple 1. PreProcessForm first blanks every output field and writes name and personal number.
 * When form 900 exists, it lays out rows with a running control-number cursor cNo: SetRow writes a
 * label at cNo and a value at cNo + 1, then returns cNo + 10, and the caller often relabels and
 * bolds the row just written at cNo - 10. Rows appear only for nonzero inputs, so the layout
 * shifts with the data. ProcessButtonClicked closes the dialog or prints this form.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using CoreFormModel;
using SkatteberakningMain;

using CoreCommonTypes;
using WinSkattMainClass;
using CoreUtilities;
using CoreMainForm;
using CoreMain;
using CommonWinSkattFunctions;

namespace Forms
{
    /// <summary>
    /// Summary description for P_ACK_1.
    /// </summary>
    public class P_ACK_1 : WinSkattFormWorksheet
    {
        public P_ACK_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {

        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // Clearing must come first because the rows below are written only for nonzero inputs;
            // without it, rows from an earlier layout would remain between or after the new ones.
            ResetFields();

            SetField(956000001, WinSkattMain.Instance.BasInfo.Name); // Name
            SetField(956000002, WinSkattMain.Instance.BasInfo.PersonNo); // PersNum on Personnumer

            TextBox cBox = new TextBox();

            // Without form 900 the page shows only name and personal number, and everything else
            // stays blank from ResetFields.
            if (FormExist(900, 1))
            {
                SetField(956000011, GetField(900000048, 1)); // Årsbelopp

                // cNo is the label control of the next free row; offset 1 puts each value in the
                // control right after its label, matching the i and i + 1 pairs that ResetFields
                // clears.
                long cNo = 956000020;
                int offset = 1;

                if (GetField(900000046, 1) != 0)
                {
                    // SetRow gets an empty label and the text is filled in afterwards at cNo - 10,
                    // the row SetRow just advanced past: from 956000020 the value goes to
                    // 956000021, cNo becomes 956000030, and 956000020 gets the bold text.
                    cNo = SetRow(cNo, "", GetField(900000046, 1), offset);
                    (GetControlObject(cNo - 10, null) as TextBox).FontWeight = FontWeights.Bold;
                    SetField(cNo - 10, "Antal fördelningsår bakåt:");
                }

                if (GetField(900000047, 1) != 0)
                {
                    cNo = SetRow(cNo, "", GetField(900000047, 1), offset);
                    (GetControlObject(cNo - 10, null) as TextBox).FontWeight = FontWeights.Bold;

                    SetField(cNo - 10, "Antal framtida fördelningsår:");
                }

                // Advancing by 10 without writing leaves an empty spacer row, already blanked by
                // ResetFields.
                cNo += 10;

                //PART 1-2
                if (GetField(900000048, 1) != 0)
                {
                    // The guard skips the division when both year counts are zero. The amount is
                    // split over back plus forward years, capped at 10: 60000 over 3 + 2 years
                    // gives 12000, while 8 + 4 years divides by 10 and gives 6000.
                    if (GetField(900000046, 1) != 0 || GetField(900000047, 1) != 0)
                    {
                        cNo = SetRow(cNo, "", GetField(900000048, 1) / CTMath.MinValue(10, GetField(900000046, 1) + GetField(900000047, 1)), offset);
                        (GetControlObject(cNo - 10, null) as TextBox).FontWeight = FontWeights.Bold;
                        SetField(cNo - 10, "Årsbelopp:");
                    }
                }

                cNo += 10;

                // The income section appears only when at least one of the nine per-year fields
                // 900000037 to 900000045 is nonzero.
                if (GetField(900000037, 1) != 0 || GetField(900000038, 1) != 0 || GetField(900000039, 1) != 0 ||
                    GetField(900000040, 1) != 0 || GetField(900000041, 1) != 0 || GetField(900000042, 1) != 0 ||
                    GetField(900000043, 1) != 0 || GetField(900000044, 1) != 0 || GetField(900000045, 1) != 0)
                {

                    SetField(cNo, "Beskattningsbar förvärvsinkomst:");
                    (GetControlObject(cNo, null) as TextBox).FontWeight = FontWeights.Bold;

                    cNo += 10;

                    double cVal = 0;
                    double sum = 0;

                    long ovrInkomst = 0;

                    // The first row shows 900005002 minus the 900000048 amount, and that same
                    // difference is what gets added to sum.
                    if ((cVal = GetField(900005002, 1)) != 0)
                    {
                        cNo = SetRow(cNo, "Inkomståret 2017 (fördelningsbelopp ej medräknat)", GetField(900005002, 1) - GetField(900000048, 1), offset);
                        sum = sum + (GetField(900005002, 1) - GetField(900000048, 1));
                    }

                    // This spacer is added whether or not the row above was written.
                    cNo = cNo + 10;

                    // Each following block goes one year further back, from 900000045 labelled one
                    // year before the base year down to 900000037 nine years before; a zero year
                    // is left out and later rows move up.
                    if ((cVal = GetField(900000045, 1)) != 0)
                    {
                        cNo = SetRow(cNo, "Inkomståret " + FormatString.LongToString(FormatString.StringToLong("2017") - 1), GetField(900000045, 1), offset);
                        sum = sum + cVal;
                    }

                    if ((cVal = GetField(900000044, 1)) != 0)
                    {
                        cNo = SetRow(cNo, "Inkomståret " + FormatString.LongToString(FormatString.StringToLong("2017") - 2), GetField(900000044, 1), offset);
                        sum = sum + cVal;
                    }

                    if ((cVal = GetField(900000043, 1)) != 0)
                    {
                        cNo = SetRow(cNo, "Inkomståret " + FormatString.LongToString(FormatString.StringToLong("2017") - 3), GetField(900000043, 1), offset);
                        sum = sum + cVal;
                    }

                    if ((cVal = GetField(900000042, 1)) != 0)
                    {
                        cNo = SetRow(cNo, "Inkomståret " + FormatString.LongToString(FormatString.StringToLong("2017") - 4), GetField(900000042, 1), offset);
                        sum = sum + cVal;
                    }

                    if ((cVal = GetField(900000041, 1)) != 0)
                    {
                        cNo = SetRow(cNo, "Inkomståret " + FormatString.LongToString(FormatString.StringToLong("2017") - 5), GetField(900000041, 1), offset);
                        sum = sum + cVal;
                    }

                    if ((cVal = GetField(900000040, 1)) != 0)
                    {
                        cNo = SetRow(cNo, "Inkomståret " + FormatString.LongToString(FormatString.StringToLong("2017") - 6), GetField(900000040, 1), offset);
                        sum = sum + cVal;
                    }

                    if ((cVal = GetField(900000039, 1)) != 0)
                    {
                        cNo = SetRow(cNo, "Inkomståret " + FormatString.LongToString(FormatString.StringToLong("2017") - 7), GetField(900000039, 1), offset);
                        sum = sum + cVal;
                    }

                    if ((cVal = GetField(900000038, 1)) != 0)
                    {
                        cNo = SetRow(cNo, "Inkomståret " + FormatString.LongToString(FormatString.StringToLong("2017") - 8), GetField(900000038, 1), offset);
                        sum = sum + cVal;
                    }

                    if ((cVal = GetField(900000037, 1)) != 0)
                    {
                        cNo = SetRow(cNo, "Inkomståret " + FormatString.LongToString(FormatString.StringToLong("2017") - 9), GetField(900000037, 1), offset);
                        sum = sum + cVal;
                    }

                    // With a first-row difference of 100000 and year amounts 300000 and 200000,
                    // the total row shows 600000; skipped zero years add nothing.
                    cNo = SetRow(cNo, "", sum, offset);
                    (GetControlObject(cNo - 10, null) as TextBox).FontWeight = FontWeights.Bold;
                    SetField(cNo - 10, "Summa:");

                    cNo += 10;

                    //Part 3-4
                    double bakat = GetField(900000046, 1);
                    double framat = GetField(900000047, 1);

                    if (bakat != 0 || framat != 0)
                    {
                        // Average over the capped year count: a sum of 600000 with 4 back and 1
                        // forward year gives 120000.
                        cNo = SetRow(cNo, "", sum / CTMath.MinValue(10, GetField(900000046, 1) + GetField(900000047, 1)), offset);
                        (GetControlObject(cNo - 10, null) as TextBox).FontWeight = FontWeights.Bold;
                        SetField(cNo - 10, "Genomsnittsinkomst:");
                    }

                    //Part 5
                    if (bakat != 0 && framat == 0)
                    {
                        // With only years back, the count picks which of 900010001 to 900010004 is
                        // subtracted from 900010007, pairing 3-4, 5-6, 7-8 and 9-10; a count of 1
                        // or 2, or any other count, leaves ovrInkomst at 0.
                        if (bakat == 3 || bakat == 4)
                        {
                            ovrInkomst = (long)GetField(900010007, 1) - (long)GetField(900010004, 1); //Basbelopp - SI_BELOPP
                        }
                        else if (bakat == 5 || bakat == 6)
                        {
                            ovrInkomst = (long)GetField(900010007, 1) - (long)GetField(900010003, 1); //Basbelopp - SI_FORLANGT
                        }
                        else if (bakat == 7 || bakat == 8)
                        {
                            ovrInkomst = (long)GetField(900010007, 1) - (long)GetField(900010002, 1); //Basbelopp - SI_KORTT
                        }
                        else if (bakat == 9 || bakat == 10)
                        {
                            ovrInkomst = (long)GetField(900010007, 1) - (long)GetField(900010001, 1); //Basbelopp - SI_MYCKETLANGT
                        }
                        else if (bakat == 1 || bakat == 2)
                        {
                            ovrInkomst = 0;
                        }

                        cNo = SetRow(cNo, "", ovrInkomst, offset);
                        (GetControlObject(cNo - 10, null) as TextBox).FontWeight = FontWeights.Bold;
                        SetField(cNo - 10, "Skiktgränsökning:");
                    }
                    else if (bakat == 0 && framat != 0)
                    {
                        // With only forward years the increase is fixed at 0; SetShowZero targets
                        // cNo - 9, the value control of the row just written (label at cNo - 10
                        // plus offset 1), so this must change if offset does.
                        cNo = SetRow(cNo, "", 0, offset);
                        SetShowZero(true, (cNo - 9));
                        (GetControlObject(cNo - 10, null) as TextBox).FontWeight = FontWeights.Bold;
                        SetField(cNo - 10, "Skiktgränsökning:");
                    }

                    // With both counts set, the same mapping uses back minus forward: 7 back and 2
                    // forward gives 5 and selects 900010003; a difference of 0 or below, or any
                    // unmatched one, gives 0.
                    if (bakat != 0 && framat != 0)
                    {
                        if (bakat - framat == 3 || bakat - framat == 4)
                        {
                            ovrInkomst = (long)GetField(900010007, 1) - (long)GetField(900010004, 1); //Basbelopp - SI_BELOPP
                        }
                        else if (bakat - framat == 5 || bakat - framat == 6)
                        {
                            ovrInkomst = (long)GetField(900010007, 1) - (long)GetField(900010003, 1); //Basbelopp - SI_FORLANGT
                        }
                        else if (bakat - framat == 7 || bakat - framat == 8)
                        {
                            ovrInkomst = (long)GetField(900010007, 1) - (long)GetField(900010002, 1); //Basbelopp - SI_KORTT
                        }
                        else if (bakat - framat == 9 || bakat - framat == 10)
                        {
                            ovrInkomst = (long)GetField(900010007, 1) - (long)GetField(900010001, 1); //Basbelopp - SI_MYCKETLANGT
                        }
                        else if (bakat - framat == 1 || bakat - framat == 2)
                        {
                            ovrInkomst = 0;
                        }
                        else if (bakat - framat <= 0)
                        {
                            ovrInkomst = 0;
                        }

                        cNo = SetRow(cNo, "", ovrInkomst, offset);
                        (GetControlObject(cNo - 10, null) as TextBox).FontWeight = FontWeights.Bold;
                        SetField(cNo - 10, "Skiktgränsökning:");
                    }

                    //PArt 6
                    if (GetField(900000048, 1) != 0)
                    {
                        // This repeats the yearly amount row written before the income section,
                        // with the same capped division.
                        if (GetField(900000046, 1) != 0 || GetField(900000047, 1) != 0)
                        {
                            cNo = SetRow(cNo, "", GetField(900000048, 1) / CTMath.MinValue(10, GetField(900000046, 1) + GetField(900000047, 1)), offset);
                            (GetControlObject(cNo - 10, null) as TextBox).FontWeight = FontWeights.Bold;
                            SetField(cNo - 10, "Årsbelopp:");
                        }




                    }

                    //Part 7
                    if (GetField(900000048, 1) != 0)
                    {
                        if (GetField(900000046, 1) != 0 || GetField(900000047, 1) != 0)
                        {
                            // part7 adds average income, the increase and the yearly amount:
                            // 120000 + 20000 + 12000 = 152000. bakat + framat are the same fields
                            // the guard checks, so the divisor is nonzero here too.
                            double part7 = sum / CTMath.MinValue(10, bakat + framat) + ovrInkomst + GetField(900000048, 1) / CTMath.MinValue(10, bakat + framat);
                            cNo = SetRow(cNo, "", part7, offset);
                            (GetControlObject(cNo - 10, null) as TextBox).FontWeight = FontWeights.Bold;
                            SetField(cNo - 10, "Beräkningsunderlag:");
                            cNo = cNo + 10;

                            (GetControlObject(cNo, null) as TextBox).FontWeight = FontWeights.Bold;
                            SetField(cNo, "Skatt per fördelningsår:");
                            cNo = cNo + 10;

                            // The label shows part7 after CTMath.Round, but the value uses
                            // unrounded part7: with 100000 in 900010007, 0.20 × (152000 − 100000)
                            // = 10400, then passed through CTMath.PosValue.
                            cNo = SetRow(cNo, "20% av (" + FormatString.DoubleToString(CTMath.Round(part7)) + " - " + FormatString.DoubleToString(GetField(900010007, 1)) + ")", CTMath.PosValue(0.20 * (part7 - GetField(900010007, 1))), offset);


                            cNo = cNo + 10;
                            (GetControlObject(cNo, null) as TextBox).FontWeight = FontWeights.Bold;
                            SetField(cNo, "Total skatt på ackumulerad inkomst:");
                            cNo = cNo + 10;

                            // The total multiplies the per-year tax by the year count
                            // 900000046 + 900000047, capped at 10 like the divisor.
                            cNo = SetRow(cNo, FormatString.DoubleToString(CTMath.PosValue(CTMath.Round(0.20 * (part7 - GetField(900010007, 1))))) + " x " + FormatString.DoubleToString(CTMath.MinValue(10, GetField(900000046, 1) + GetField(900000047, 1))), CTMath.PosValue(0.20 * (part7 - GetField(900010007, 1))) * CTMath.MinValue(10, GetField(900000046, 1) + GetField(900000047, 1)), offset);
                            cNo = cNo + 10;



                            // These text-only rows appear when 900005008 plus 900005085 is
                            // nonzero; the second shows that sum in kronor.
                            if (GetField(900005008, 1) + GetField(900005085, 1) != 0)
                            {
                                SetField(cNo, "Om särskild skatteberäkning inte gjorts skulle din statliga skatt ha blivit ");
                                cNo = cNo + 10;

                                SetField(cNo, FormatString.DoubleToString(GetField(900005008, 1) + GetField(900005085, 1)) + " kr");

                                cNo = cNo + 10;
                            }
                        }
                    }

                }

                // Part 8
                if (GetField(900005085, 1) != 0)
                {
                    // This line lies outside the income block, so it lands at the current cursor,
                    // which depends on how many rows were written above.
                    SetField(cNo, "Ackumulerad inkomst har sänkt din statliga inkomstskatt med " + FormatString.DoubleToString(GetField(900005085, 1)) + " kr");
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

        public override int ProcessButtonClicked(long controlNo)
        {
            base.ProcessButtonClicked(controlNo);

            // The list is created on every click but used only by the print button.
            List<Form> forms = new List<Form>();
            switch (controlNo)
            {
                // 956000500 closes the dialog on Canvas; 956000501 prints this worksheet alone,
                // fetched from the form model by its own FormNo and MultNo; other control numbers
                // get only the base handling.
                case 956000500:
                    CloseDialog(Canvas);
                    break;
                case 956000501:
                    {
                        Form form = WinSkattMain.Instance.FormModel.GetForm(FormNo, MultNo);

                        forms.Add(form);
                        WinSkattMain.Instance.Print(forms, true, true, false);
                        forms.Clear();
                    }
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Blanks the 31 label/value pairs from 956000020 to 956000320, with the label at i and the
        /// value at i + 1 set to 0, plus the text fields 956000330 and 956000340.
        /// </summary>
        private void ResetFields()
        {
            SetField(956000001, "");
            SetField(956000002, "");
            SetField(956000011, 0);
            SetField(956000330, "");
            SetField(956000340, "");
            for (long i = 956000020; i <= 956000320; i += 10)
            {
                SetField(i, "");
                SetField(i + 1, 0);
            }
        }

        /// <summary>
        /// Assigning to cNo here only changes the parameter, so callers must take the return value
        /// as their new cursor.
        /// </summary>
        private long SetRow(long cNo, string text, double value, int offset)
        {
            SetField(cNo, text);
            SetField(cNo + offset, value);
            return cNo += 10;
        }
    }
}
