/*
 * Shows a modal WPF dialog that loads numeric fields for one calendar year from the shared field
 * store. From them it derives a sum, a rate-based amount and a proportional share, and it writes
 * the editable values back. Open sets the static year and multiplier, builds the window, hooks the
 * text box events and fills every box through PreProcessDialog before ShowDialog blocks.
 * ProcessDialog, a routed handler for the text boxes, runs ProcessField, which stores all boxes,
 * calls WinSkattFaab.WinSkattFaab.Sum and reloads them. Each year from 2005 to 2010 has its own
 * block of field ids and its own constants, and any other year gets only the title. Ok stores the
 * values and clears Cancel, while Avbryt or a plain close leaves Cancel true for the caller to
 * read.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CoreCommonTypes;
using WinSkattMainClass;


namespace WinSkattDialogs
{
    public partial class FAAB43Loneunderlag : Window
    {
        /// <summary>
        /// Shared by every instance and read by the caller once ShowDialog returns. Only Ok sets it
        /// to false, and the constructor sets it back to true, so an earlier Ok does not carry over
        /// into a new dialog.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// Chooses the branch in both PreProcessDialog and PostProcessDialog. It stays 0 until Open
        /// assigns it, and a value outside 2005 to 2010 matches no branch, so no field is read or
        /// written.
        /// </summary>
        public static int KalenderAr = 0;
        /// <summary>
        /// Passed with every GetField and SetField call and to GetForm in Print. Because it is
        /// static and Open assigns it only when one of its two sources exists, it keeps the
        /// previous dialog's value when both are null.
        /// </summary>
        public static Int64 Mult = 0;
        
        
        // Constructor
        public FAAB43Loneunderlag()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the XAML content already exists; WindowClosed
            // undoes it with Deinitialize.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Starts each new dialog in the cancelled state, whatever an earlier instance left
            // behind.
            Cancel = true;
        }

        void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Registers the window with the shared initialize manager once WPF has loaded it,
            // which is after Open has already filled the boxes.
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        void WindowInitialized(object sender, EventArgs e)
        {
            // Picks the owner so the dialog stacks on the top window. With no owned windows the
            // main window owns it; otherwise the most recently added owned window does, for
            // example a guide window already open over the main window.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        void WindowClosed(object sender, EventArgs e)
        {
            // Unhooks the same twenty boxes that SetupEvents hooked, in the same order, so no
            // handler outlives the window.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text12);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text13);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text11);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text14);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text15);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text16);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text17);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text18);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text24);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text19);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text20);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text21);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text22);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text23);
            // Pairs with the Initialize call in the constructor.
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        public static void Open(Int32 kalenderAr)
        {
            // The instance is created before KalenderAr and Mult are set, which is fine because
            // the constructor reads neither.
            var faab43loneunderlag = new FAAB43Loneunderlag();

            KalenderAr = kalenderAr;

            // The guide's multiplier takes precedence over the active company's. When both are
            // null, Mult is left as it was.
            if (WinSkattMain.Instance.GuideFaab != null)
            {
                Mult = WinSkattMain.Instance.GuideFaab.ftgMultNo;
            }
            else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                Mult = WinSkattMain.Instance.ActiveForetagFAAB.MultNo;
            }

            // Has to come after KalenderAr and Mult are assigned, because PreProcessDialog picks
            // its branch and field ids from them.
            faab43loneunderlag.Initialize();

            // Blocks until the window closes, after which Cancel reports whether Ok was used.
            faab43loneunderlag.ShowDialog();
        }

        void Initialize()
        {
            // Hooks the shared text box events first and then fills the boxes with the stored
            // values.
            SetupEvents();
            PreProcessDialog();
        }

        void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text12);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text13);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text11);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text14);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text15);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text16);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text17);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text18);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text24);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text19);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text20);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text21);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text22);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text23);
        }

        /// <summary>
        /// Fills a read-only TextBlock. A stored value whose text is "0" shows as empty, and any
        /// other value shows in the form ThousandSeparator gives its ToString text. GetField is
        /// called a second time for the formatted value.
        /// </summary>
        void setField(TextBlock tb, Int64 field)
        {
            tb.Text = WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString() == "0" ? "" : tb.Text = CoreCommonTypes.FormatString.ThousandSeparator(WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString());
        }

        void setField(TextBox tb, Int64 field, Boolean round = false)
        {
                // The zero test uses the unrounded value, so a stored 0.4 still goes on to the
                // rounding branch rather than showing as empty.
                if (WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString() == "0") { tb.Text = ""; } else {
                     if (round) { 
                        // With round set, the value first passes through RoundDecimals with 0
                        // decimals, then through ThousandSeparator; without it, the raw ToString
                        // text is formatted.
                        tb.Text = CoreCommonTypes.FormatString.ThousandSeparator(CoreCommonTypes.CTMath.RoundDecimals(0, WinSkattMain.Instance.AnyForm.GetField(field, Mult)).ToString()); } else { tb.Text = CoreCommonTypes.FormatString.ThousandSeparator(WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString()); }
                    }
        }

        void setField(TextBox tb, TextBox tb2)
        {
            // Copies the displayed text exactly, separators included, so the target shows the same
            // figure as the source without reading the store.
            tb.Text = tb2.Text;
        }

        void setField(Int64 field, TextBox tb)
        {
            // An empty box is stored as "0". Any other text goes to SetField exactly as it stands
            // in the box, formatting included.
            WinSkattMain.Instance.AnyForm.SetField(field, tb.Text == "" ? "0" : tb.Text, Mult);
        }

        /// <summary>
        /// Reads a box as a number for the calculations in PreProcessDialog.
        /// </summary>
        Double getField(TextBox tb)
        {
            Double result = 0.0;
            // Double.TryParse leaves result at 0 when parsing fails, so text it cannot parse
            // counts as zero. It uses the current culture, so separators in the text must fit that
            // culture's number format to parse.
            Double.TryParse(tb.Text, out result);
            return tb.Text == "" ? 0.0 : result;
        }

        /// <summary>
        /// Reloads every box from the store and recomputes the derived boxes. Each year branch
        /// returns at its end, so at most one branch runs. It is called on open and again after
        /// every ProcessField, so it must only read stored values and never depend on what the user
        /// typed.
        /// </summary>
        void PreProcessDialog()
        {
            // Set before the year test, so even an unsupported year gets a title.
            Title = "Löneunderlagsregel under kalenderåret " + KalenderAr.ToString();
            if (KalenderAr == 2005) {
                setField(Text15, 774060007, false);
                setField(Text16, 774060009, false);
                setField(Text17, 774060010, false);
                setField(Text8, 774060039, false);
                setField(Text1, 774060001, false);
                setField(Text12, 774060007, false);
                // Adds the two loaded amounts, for example 400,000 in Text1 and 100,000 in Text12
                // give 500,000 in Text13.
                Double SummaLoner = getField(Text1) + getField(Text12);
                Text13.Text = SummaLoner.ToString() == "0" ? "" : CoreCommonTypes.FormatString.ThousandSeparator(SummaLoner.ToString());
                // Parsed back from Text13's formatted text with getField rather than taken from
                // SummaLoner, so it is whatever TryParse makes of that text, and 0 when the box is
                // empty.
                Double SummaLonerCompare = getField(Text13);
                // A literal per year, shown for display only; no calculation reads it.
                Value_1.Text = 259800.ToString();
                Value_3.Text = Text13.Text;
                // Loaded with rounding to whole units, since its value is later compared with
                // Text8.
                setField(Text9, 774060040, true);
                setField(Text11, 774060041, false);
                // The border is coloured only when Text13 is positive. Otherwise it keeps whatever
                // colour an earlier reload gave it.
                if (SummaLonerCompare > 0)
                {
                    // Text8 is red when it is below the smaller of Text9 and Text11, and green
                    // when it reaches that smaller value. For example, Text9 at 300,000 and Text11
                    // at 259,800 give a limit of 259,800.
                    if (getField(Text8) < CTMath.MinValue(getField(Text9), getField(Text11)))
                    {
                        Text8.BorderBrush = Brushes.OrangeRed;
                    } else {
                        Text8.BorderBrush = Brushes.LightGreen;
                    }
                }
                // Text14 and Text15 mirror Text1 and Text12 as displayed. PostProcessDialog stores
                // neither, so they always follow their sources.
                setField(Text14, Text1);
                setField(Text15, Text12);
                setField(Text16, 774060009, false);
                setField(Text17, 774060010, false);
                setField(Text18, 774060011, false);
                setField(Text2, 774060002, false);
                setField(Text24, 774060003, false);
                // Only the 2005 branch loads Text4 and PostProcessDialog stores it. The later
                // years clear and hide it.
                setField(Text4, 774060012, false);
                setField(Text5, 774060013, false);
                // Rates used in the Text19 formula: 20 % on all of Text5 and 30 % on the part
                // above the threshold given to PosValue.
                Double ProcDec1 = 20;
                Double ProcDec2 = 30;
                // These go through the TextBlock overload, so a zero value leaves the label empty.
                setField(Label1, 774060054);
                setField(Label2, 774060055);
                // Shows the same literal that the next line subtracts from Text5.
                Value_2.Text = 2598000.ToString();
                // Text19 is Text5 times 0.20 plus 0.30 times PosValue of Text5 minus 2,598,000,
                // rounded to whole units. For Text5 at 3,000,000 the first part is 600,000 and the
                // second part is 0.30 times PosValue(402,000).
                SummaLoner = CoreCommonTypes.CTMath.RoundDecimals(0, getField(Text5) * (ProcDec1 / 100) + (ProcDec2 / 100) * CoreCommonTypes.CTMath.PosValue(getField(Text5) - 2598000.0));
                // A result of 0 shows as empty, which getField later reads back as 0.
                Text19.Text = SummaLoner.ToString() == "0" ? "" : CoreCommonTypes.FormatString.ThousandSeparator(SummaLoner.ToString());
                // Text20 takes Text19's displayed text, so the share below starts from the
                // formatted, rounded amount.
                setField(Text20, Text19);
                setField(Text21, 774060015, false);
                setField(Text22, 774060016, false);
                // Text23 first shows the stored value, rounded. It is replaced only when the
                // condition below holds.
                setField(Text23, 774060017, true);
                // Requires a nonzero Text22, which keeps the division below from dividing by zero.
                // It also needs Text8 to reach the same limit that turns the border green.
                if (getField(Text22) != 0 && getField(Text8) >= CoreCommonTypes.CTMath.MinValue(getField(Text9), getField(Text11)))
                {
                    // Splits Text20 by the ratio Text21 over Text22. For example, Text20 at
                    // 100,000 with Text21 at 3 and Text22 at 12 gives 25,000.
                    SummaLoner = CoreCommonTypes.CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)));
                    // Unlike the other computed boxes, this one is written without
                    // ThousandSeparator.
                    Text23.Text = SummaLoner.ToString() == "0" ? "" : SummaLoner.ToString();    
                }
                // Stores the company name under the year's name id, taken from the same two
                // sources, in the same order, as Mult in Open. With both null, nothing is stored.
                if (WinSkattMain.Instance.GuideFaab != null)
                {
                    WinSkattMain.Instance.AnyForm.SetField(774060900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                }
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    WinSkattMain.Instance.AnyForm.SetField(774060900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);
                }
                ((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "12";
                // Stops here so no later year test runs.
                return;
            }



            // Same flow as 2005 with its own field block and constants. The differences are a
            // hidden Text4 and 25 % for both rates.
            if (KalenderAr == 2006) {
                setField(Text15, 774065007, false);
                setField(Text16, 774065009, false);
                setField(Text17, 774065010, false);
                setField(Text8, 774065039, false);
                setField(Text1, 774065001, false);
                setField(Text12, 774065007, false);
                Double SummaLoner = getField(Text1) + getField(Text12);
                Text13.Text = SummaLoner.ToString() == "0" ? "" : CoreCommonTypes.FormatString.ThousandSeparator(SummaLoner.ToString());
                Double SummaLonerCompare = getField(Text13);
                Value_1.Text = 267000.ToString();
                Value_3.Text = Text13.Text;
                setField(Text9, 774065040, true);
                setField(Text11, 774065041, false);
                if (SummaLonerCompare > 0)
                {
                    if (getField(Text8) < CTMath.MinValue(getField(Text9), getField(Text11)))
                    {
                        Text8.BorderBrush = Brushes.OrangeRed;
                    }
                    else
                    {
                        Text8.BorderBrush = Brushes.LightGreen;
                    }
                }
                setField(Text14, Text1);
                setField(Text15, Text12);
                setField(Text16, 774065009, false);
                setField(Text17, 774065010, false);
                setField(Text18, 774065011, false);
                setField(Text2, 774065002, false);
                setField(Text24, 774065003, false);
                // Text4 is emptied and hidden together with its two related controls.
                // PostProcessDialog for this year has no line for Text4.
                Text4.Text = "";
                Text4.Visibility = Visibility.Hidden;
                IBB10.Visibility = Visibility.Hidden;
                NegSign10IBB.Visibility = Visibility.Hidden;
                setField(Text5, 774065013, false);
                // The TBproc texts are set alongside the rates so the labels show the percentages
                // the formula uses.
                Double ProcDec1 = 25.0;
                TBproc1.Text = "25 % av";
                Double ProcDec2 = 25.0;
                TBproc2.Text = "+ 25 % av (";
                setField(Label1, 774065054);
                setField(Label2, 774065055);
                Value_2.Text = 2670000.ToString();
                // With both rates at 25 %, Text5 at 3,000,000 gives 750,000 plus 0.25 times
                // PosValue(330,000).
                SummaLoner = CoreCommonTypes.CTMath.RoundDecimals(0, getField(Text5) * (ProcDec1 / 100) + (ProcDec2 / 100) * CoreCommonTypes.CTMath.PosValue(getField(Text5) - 2670000.0));
                Text19.Text = SummaLoner.ToString() == "0" ? "" : CoreCommonTypes.FormatString.ThousandSeparator(SummaLoner.ToString());
                setField(Text20, Text19);
                setField(Text21, 774065015, false);
                setField(Text22, 774065016, false);
                setField(Text23, 774065017, true);
                // Same guard as for 2005: a nonzero Text22 and Text8 at or above the smaller of
                // Text9 and Text11.
                if (getField(Text22) != 0 && getField(Text8) >= CoreCommonTypes.CTMath.MinValue(getField(Text9), getField(Text11)))
                {
                    SummaLoner = CoreCommonTypes.CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)));
                    Text23.Text = SummaLoner.ToString() == "0" ? "" : SummaLoner.ToString();
                }
                if (WinSkattMain.Instance.GuideFaab != null)
                {
                    // Stores the name under this year's name id.
                    WinSkattMain.Instance.AnyForm.SetField(774065900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                }
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    WinSkattMain.Instance.AnyForm.SetField(774065900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);
                }
                ((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "13";
                return;
            }

            // Same layout as 2006, using this year's field block, limit literal and threshold.
            if (KalenderAr == 2007)
            {

                setField(Text15, 774070007, false);
                setField(Text16, 774070009, false);
                setField(Text17, 774070010, false);
                setField(Text8, 774070039, false);
                setField(Text1, 774070001, false);
                setField(Text12, 774070007, false);
                Double SummaLoner = getField(Text1) + getField(Text12);
                Text13.Text = SummaLoner.ToString() == "0" ? "" : CoreCommonTypes.FormatString.ThousandSeparator(SummaLoner.ToString());
                Double SummaLonerCompare = getField(Text13);
                Value_1.Text = 275400.ToString();
                Value_3.Text = Text13.Text;
                setField(Text9, 774070040, true);
                setField(Text11, 774070041, false);
                if (SummaLonerCompare > 0)
                {
                    if (getField(Text8) < CTMath.MinValue(getField(Text9), getField(Text11)))
                    {
                        Text8.BorderBrush = Brushes.OrangeRed;
                    }
                    else
                    {
                        Text8.BorderBrush = Brushes.LightGreen;
                    }
                }
                setField(Text14, Text1);
                setField(Text15, Text12);
                setField(Text16, 774070009, false);
                setField(Text17, 774070010, false);
                setField(Text18, 774070011, false);
                setField(Text2, 774070002, false);
                setField(Text24, 774070003, false);
                Text4.Text = "";
                Text4.Visibility = Visibility.Hidden;
                IBB10.Visibility = Visibility.Hidden;
                NegSign10IBB.Visibility = Visibility.Hidden;
                setField(Text5, 774070013, false);
                Double ProcDec1 = 25.0;
                TBproc1.Text = "25 % av";
                Double ProcDec2 = 25.0;
                TBproc2.Text = "+ 25 % av (";
                setField(Label1, 774070054);
                setField(Label2, 774070055);
                Value_2.Text = 2754000.ToString();
                // The threshold is 2,754,000; for Text5 at 3,000,000 the second term is 0.25 times
                // PosValue(246,000).
                SummaLoner = CoreCommonTypes.CTMath.RoundDecimals(0, getField(Text5) * (ProcDec1 / 100) + (ProcDec2 / 100) * CoreCommonTypes.CTMath.PosValue(getField(Text5) - 2754000.0));
                Text19.Text = SummaLoner.ToString() == "0" ? "" : CoreCommonTypes.FormatString.ThousandSeparator(SummaLoner.ToString());
                setField(Text20, Text19);
                setField(Text21, 774070015, false);
                setField(Text22, 774070016, false);
                setField(Text23, 774070017, true);
                // Only when this holds is the stored Text23 replaced by the computed share.
                if (getField(Text22) != 0 && getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)))
                {
                    SummaLoner = CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)));
                    Text23.Text = SummaLoner.ToString() == "0" ? "" : SummaLoner.ToString();
                }
                if (WinSkattMain.Instance.GuideFaab != null)
                {
                    WinSkattMain.Instance.AnyForm.SetField(774070900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                }
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    WinSkattMain.Instance.AnyForm.SetField(774070900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);
                }
                ((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "14";
                return;
            }

            // Same as 2007 with this year's block and constants, plus a new caption for TB15IBB.
            if (KalenderAr == 2008) {
                setField(Text15, 774075007, false);
                setField(Text16, 774075009, false);
                setField(Text17, 774075010, false);
                TB15IBB.Text = "Lönekrav alternativ 1 = 10 inkomstbasbelopp";
                setField(Text8, 774075039, false);
                setField(Text1, 774075001, false);
                setField(Text12, 774075007, false);
                Double SummaLoner = getField(Text1) + getField(Text12);
                Text13.Text = SummaLoner.ToString() == "0" ? "" : CoreCommonTypes.FormatString.ThousandSeparator(SummaLoner.ToString());
                Double SummaLonerCompare = getField(Text13);
                Value_1.Text = 288000.ToString();
                Value_3.Text = Text13.Text;
                setField(Text9, 774075040, true);
                setField(Text11, 774075041, false);
                if (SummaLonerCompare > 0)
                {
                    if (getField(Text8) < CTMath.MinValue(getField(Text9), getField(Text11)))
                    {
                        Text8.BorderBrush = Brushes.OrangeRed;
                    }
                    else
                    {
                        Text8.BorderBrush = Brushes.LightGreen;
                    }
                }
                setField(Text14, Text1);
                setField(Text15, Text12);
                setField(Text16, 774075009, false);
                setField(Text17, 774075010, false);
                setField(Text18, 774075011, false);
                setField(Text2, 774075002, false);
                setField(Text24, 774075003, false);
                Text4.Text = "";
                Text4.Visibility = Visibility.Hidden;
                IBB10.Visibility = Visibility.Hidden;
                NegSign10IBB.Visibility = Visibility.Hidden;
                setField(Text5, 774075013, false);
                Double ProcDec1 = 25.0;
                TBproc1.Text = "25 % av";
                Double ProcDec2 = 25.0;
                TBproc2.Text = "+ 25 % av (";
                setField(Label1, 774075054);
                setField(Label2, 774075055);
                Value_2.Text = 2880000.ToString();
                // For Text5 at 3,000,000 the first term is 750,000 and the second is 0.25 times
                // PosValue(120,000).
                SummaLoner = CoreCommonTypes.CTMath.RoundDecimals(0, getField(Text5) * (ProcDec1 / 100) + (ProcDec2 / 100) * CoreCommonTypes.CTMath.PosValue(getField(Text5) - 2880000.0));
                Text19.Text = SummaLoner.ToString() == "0" ? "" : CoreCommonTypes.FormatString.ThousandSeparator(SummaLoner.ToString());
                setField(Text20, Text19);
                setField(Text21, 774075015, false);
                setField(Text22, 774075016, false);
                setField(Text23, 774075017, true);
                // With Text22 empty or zero, Text23 keeps its stored value.
                if (getField(Text22) != 0 && getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)))
                {
                    SummaLoner = CoreCommonTypes.CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)));
                    Text23.Text = SummaLoner.ToString() == "0" ? "" : SummaLoner.ToString();    
                }
                if (WinSkattMain.Instance.GuideFaab != null)
                {
                    WinSkattMain.Instance.AnyForm.SetField(774075900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                }
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    WinSkattMain.Instance.AnyForm.SetField(774075900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);
                }
                ((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "15";
                return;
            }

            // Same as 2008 with this year's field block and constants.
            if (KalenderAr == 2009) {
                setField(Text15, 774080007, false);
                setField(Text16, 774080009, false);
                setField(Text17, 774080010, false);
                TB15IBB.Text = "Lönekrav alternativ 1 = 10 inkomstbasbelopp";
                setField(Text8, 774080039, false);
                setField(Text1, 774080001, false);
                setField(Text12, 774080007, false);
                Double SummaLoner = getField(Text1) + getField(Text12);
                Text13.Text = SummaLoner.ToString() == "0" ? "" : CoreCommonTypes.FormatString.ThousandSeparator(SummaLoner.ToString());
                Double SummaLonerCompare = getField(Text13);
                Value_1.Text = 305400.ToString();
                Value_3.Text = Text13.Text;
                setField(Text9, 774080040, true);
                setField(Text11, 774080041, false);
                if (SummaLonerCompare > 0)
                {
                    if (getField(Text8) < CTMath.MinValue(getField(Text9), getField(Text11)))
                    {
                        Text8.BorderBrush = Brushes.OrangeRed;
                    }
                    else
                    {
                        Text8.BorderBrush = Brushes.LightGreen;
                    }
                }
                setField(Text14, Text1);
                setField(Text15, Text12);
                setField(Text16, 774080009, false);
                setField(Text17, 774080010, false);
                setField(Text18, 774080011, false);
                setField(Text2, 774080002, false);
                setField(Text24, 774080003, false);
                Text4.Text = "";
                Text4.Visibility = Visibility.Hidden;
                IBB10.Visibility = Visibility.Hidden;
                NegSign10IBB.Visibility = Visibility.Hidden;
                setField(Text5, 774080013, false);
                Double ProcDec1 = 25.0;
                TBproc1.Text = "25 % av";
                Double ProcDec2 = 25.0;
                TBproc2.Text = "+ 25 % av (";
                setField(Label1, 774080054);
                setField(Label2, 774080055);
                Value_2.Text = 3054000.ToString();
                // For Text5 at 3,000,000 the argument to PosValue is negative (-54,000), so the
                // second term depends entirely on what PosValue returns for a negative value.
                SummaLoner = CoreCommonTypes.CTMath.RoundDecimals(0, getField(Text5) * (ProcDec1 / 100) + (ProcDec2 / 100) * CoreCommonTypes.CTMath.PosValue(getField(Text5) - 3054000.0));
                Text19.Text = SummaLoner.ToString() == "0" ? "" : CoreCommonTypes.FormatString.ThousandSeparator(SummaLoner.ToString());
                setField(Text20, Text19);
                setField(Text21, 774080015, false);
                setField(Text22, 774080016, false);
                setField(Text23, 774080017, true);
                // Same guard as in the other years, against this year's boxes.
                if (getField(Text22) != 0 && getField(Text8) >= CoreCommonTypes.CTMath.MinValue(getField(Text9), getField(Text11)))
                {
                    SummaLoner = CoreCommonTypes.CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)));
                    Text23.Text = SummaLoner.ToString() == "0" ? "" : SummaLoner.ToString();    
                }
                if (WinSkattMain.Instance.GuideFaab != null)
                {
                    WinSkattMain.Instance.AnyForm.SetField(774080900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                }
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    WinSkattMain.Instance.AnyForm.SetField(774080900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);
                }
                ((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "16";
                return;
            }

            // The last branch, so it needs no return of its own.
            if (KalenderAr == 2010)
            {
                setField(Text15, 774085007, false);
                setField(Text16, 774085009, false);
                setField(Text17, 774085010, false);
                TB15IBB.Text = "Lönekrav alternativ 1 = 10 inkomstbasbelopp";
                setField(Text8, 774085039, false);
                setField(Text1, 774085001, false);
                setField(Text12, 774085007, false);
                Double SummaLoner = getField(Text1) + getField(Text12);
                Text13.Text = SummaLoner.ToString() == "0" ? "" : CoreCommonTypes.FormatString.ThousandSeparator(SummaLoner.ToString());
                Double SummaLonerCompare = getField(Text13);
                Value_1.Text = 306600.ToString();
                Value_3.Text = Text13.Text;
                setField(Text9, 774085040, true);
                setField(Text11, 774085041, false);
                if (SummaLonerCompare > 0)
                {
                    if (getField(Text8) < CTMath.MinValue(getField(Text9), getField(Text11)))
                    {
                        Text8.BorderBrush = Brushes.OrangeRed;
                    }
                    else
                    {
                        Text8.BorderBrush = Brushes.LightGreen;
                    }
                }
                setField(Text14, Text1);
                setField(Text15, Text12);
                setField(Text16, 774085009, false);
                setField(Text17, 774085010, false);
                setField(Text18, 774085011, false);
                setField(Text2, 774085002, false);
                setField(Text24, 774085003, false);
                Text4.Text = "";
                Text4.Visibility = Visibility.Hidden;
                IBB10.Visibility = Visibility.Hidden;
                NegSign10IBB.Visibility = Visibility.Hidden;
                setField(Text5, 774085013, false);
                Double ProcDec1 = 25.0;
                TBproc1.Text = "25 % av";
                Double ProcDec2 = 25.0;
                TBproc2.Text = "+ 25 % av (";
                setField(Label1, 774085054);
                setField(Label2, 774085055);
                Value_2.Text = 3066000.ToString();
                // With the threshold at 3,066,000, Text5 at 3,000,000 again passes a negative
                // value (-66,000) to PosValue.
                SummaLoner = CoreCommonTypes.CTMath.RoundDecimals(0, getField(Text5) * (ProcDec1 / 100) + (ProcDec2 / 100) * CoreCommonTypes.CTMath.PosValue(getField(Text5) - 3066000.0));
                Text19.Text = SummaLoner.ToString() == "0" ? "" : CoreCommonTypes.FormatString.ThousandSeparator(SummaLoner.ToString());
                setField(Text20, Text19);
                setField(Text21, 774085015, false);
                setField(Text22, 774085016, false);
                setField(Text23, 774085017, true);
                // Same guard as in the other years.
                if (getField(Text22) != 0 && getField(Text8) >= CoreCommonTypes.CTMath.MinValue(getField(Text9), getField(Text11)))
                {
                    SummaLoner = CoreCommonTypes.CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)));
                    Text23.Text = SummaLoner.ToString() == "0" ? "" : SummaLoner.ToString();    
                }
                if (WinSkattMain.Instance.GuideFaab != null)
                {
                    WinSkattMain.Instance.AnyForm.SetField(774085900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                }
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    // Stores the name under this year's name id.
                    WinSkattMain.Instance.AnyForm.SetField(774085900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);
                }
                ((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "17";
            }
        }

        /// <summary>
        /// Writes the boxes back to the same year's field block that PreProcessDialog read. Text13,
        /// Text14, Text15 and Text20 are never stored. Text19 goes to the id ending 014, which
        /// PreProcessDialog does not read, since it recomputes Text19 each time.
        /// </summary>
        void PostProcessDialog()
        {
            if (KalenderAr == 2005) {
                setField(774060001, Text1);
                setField(774060002, Text2);
                setField(774060003, Text24);
                // Only 2005 stores Text4, to match the branch above that shows it.
                setField(774060012, Text4);
                setField(774060013, Text5);
                setField(774060039, Text8);
                setField(774060040, Text9);
                setField(774060041, Text11);
                setField(774060007, Text12);
                setField(774060009, Text16);
                setField(774060010, Text17);
                setField(774060011, Text18);
                // Stores the computed Text19 so that code outside this dialog can use it.
                setField(774060014, Text19);
                setField(774060015, Text21);
                setField(774060016, Text22);
                setField(774060017, Text23);
                // Stops here so no later year test runs.
                return;
            }
            // Same mapping as 2005 without Text4, in this year's field block.
            if (KalenderAr == 2006) {
                setField(774065001, Text1);
                setField(774065002, Text2);
                setField(774065003, Text24);
                setField(774065013, Text5);
                setField(774065039, Text8);
                setField(774065040, Text9);
                setField(774065041, Text11);
                setField(774065007, Text12);
                setField(774065009, Text16);
                setField(774065010, Text17);
                setField(774065011, Text18);
                setField(774065014, Text19);
                setField(774065015, Text21);
                setField(774065016, Text22);
                setField(774065017, Text23);
                return;
            }

            // Same mapping as 2006, in this year's field block.
            if (KalenderAr == 2007) {
                setField(774070001, Text1);
                setField(774070002, Text2);
                setField(774070003, Text24);
                setField(774070013, Text5);
                setField(774070039, Text8);
                setField(774070040, Text9);
                setField(774070041, Text11);
                setField(774070007, Text12);
                setField(774070009, Text16);
                setField(774070010, Text17);
                setField(774070011, Text18);
                setField(774070014, Text19);
                setField(774070015, Text21);
                setField(774070016, Text22);
                setField(774070017, Text23);
                return;
            }

            // Same mapping as 2006, in this year's field block.
            if (KalenderAr == 2008) {
                setField(774075001, Text1);
                setField(774075002, Text2);
                setField(774075003, Text24);
                setField(774075013, Text5);
                setField(774075039, Text8);
                setField(774075040, Text9);
                setField(774075041, Text11);
                setField(774075007, Text12);
                setField(774075009, Text16);
                setField(774075010, Text17);
                setField(774075011, Text18);
                setField(774075014, Text19);
                setField(774075015, Text21);
                setField(774075016, Text22);
                setField(774075017, Text23);
                return;
            }

            // Same mapping as 2006, in this year's field block.
            if (KalenderAr == 2009) {
                setField(774080001, Text1);
                setField(774080002, Text2);
                setField(774080003, Text24);
                setField(774080013, Text5);
                setField(774080039, Text8);
                setField(774080040, Text9);
                setField(774080041, Text11);
                setField(774080007, Text12);
                setField(774080009, Text16);
                setField(774080010, Text17);
                setField(774080011, Text18);
                setField(774080014, Text19);
                setField(774080015, Text21);
                setField(774080016, Text22);
                setField(774080017, Text23);
                return;
            }

            // Same mapping as 2006, in this year's field block; no return is needed as the last
            // branch.
            if (KalenderAr == 2010)
            {
                setField(774085001, Text1);
                setField(774085002, Text2);
                setField(774085003, Text24);
                setField(774085013, Text5);
                setField(774085039, Text8);
                setField(774085040, Text9);
                setField(774085041, Text11);
                setField(774085007, Text12);
                setField(774085009, Text16);
                setField(774085010, Text17);
                setField(774085011, Text18);
                setField(774085014, Text19);
                setField(774085015, Text21);
                setField(774085016, Text22);
                setField(774085017, Text23);
            }
        }

        /// <summary>
        /// Keeps the dialog and the store in step after an edit.
        /// </summary>
        void ProcessField(TextBox tb)
        {
            // Stores every box first, so the store holds the edit before Sum runs.
            PostProcessDialog();

            // Runs the shared recalculation between the write and the reload.
            WinSkattFaab.WinSkattFaab.Sum();

            // Reloads every box from the store, so the dialog shows whatever the store holds after
            // Sum, including recomputed boxes.
            PreProcessDialog();
        }

        /// <summary>
        /// Handles a routed event from a text box: it stores, recalculates and reloads, then puts
        /// the caret at the start.
        /// </summary>
        void ProcessDialog(object sender, RoutedEventArgs e)
        {
            // Ignores events from any sender other than a TextBox.
            if (!(sender is TextBox tb)) return;
            ProcessField(tb);
            if (tb.Text != "")
            {
                // Places the caret at the start of a non-empty box after the reload has replaced
                // its text. A NullReferenceException from Select is caught and marks the event
                // handled.
                try { tb.Select(0, 0); } catch (NullReferenceException) { e.Handled = true; }
            }
        }

        /// <summary>
        /// Moves focus between the boxes with Return, Up and Down; other keys pass through
        /// untouched.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox tb)) return;
            
            switch (e.Key)
            {
                case Key.Return:
                    // Return moves to the next control, and Handled keeps the key from reaching
                    // the box as input.
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;

                case Key.Up:
                    // Up moves to the previous control within the limited navigation of
                    // LayoutRoot's children.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, System.Windows.Input.FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;

                case Key.Down:
                    // Down moves to the next control within the same limited navigation.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Stores the boxes, marks the dialog as accepted, then closes it, which runs WindowClosed.
        /// </summary>
        void Ok(object sender, RoutedEventArgs e)
        {
            // Has to run before Close, while the boxes still hold the user's values.
            PostProcessDialog();
            Cancel = false;
            Close();
        }

        void Avbryt(object sender, RoutedEventArgs e)
        {
            // Writes nothing itself. Edits already stored by ProcessField stay in the store.
            Cancel = true;
            Close();
        }

        /// <summary>
        /// Prints form 774 for the current Mult.
        /// </summary>
        void Print(object sender, RoutedEventArgs e)
        {
            var forms = new List<CoreFormModel.Form>();
            // Fetched from the shared form model, so it holds whatever was last stored, not the
            // unsaved text in the boxes.
            var form = WinSkattMain.Instance.FormModel.GetForm(774, Mult);
            forms.Add(form);

            WinSkattMain.Instance.Print(forms, true, true, false);
            // Empties the list after printing; the form object itself is left to the model.
            forms.Clear();
        }
    }
}
