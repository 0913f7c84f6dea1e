/*
 * Shows a modal WPF window that simulates a few form values for one calendar year from 2011 to
 * 2017. The user can either save the four displayed results or write the simulated values back
 * into the source fields. Open stores the year and a Mult number in static fields. Initialize then
 * wires the eight text boxes, and PreProcessDialog reads form fields through AnyForm.GetField to
 * fill them. After an edit, PostProcessDialog, WinSkattFaab.Sum and PreProcessDialog run in that
 * order, and the three closing handlers leave their outcome in the static Cancel and UseSimulated
 * flags, which callers can read once ShowDialog returns.
 */
using CoreCloudManager;
using CoreCommonTypes;
using CoreConversionManager;
using CoreFormModel;
using CoreHelpManager;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Ribbon;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;

namespace WinSkattDialogs
{
    public partial class FAAB48Simulering : Window
    {
        /// <summary>
        /// Static, so it outlives the window and is readable after Open returns. It is reset to
        /// true in the constructor, and only Ok and AnvandSimuleradeClick set it to false.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// True only after AnvandSimuleradeClick has written the simulated values into the source
        /// fields. Ok and Avbryt both reset it to false.
        /// </summary>
        public static bool UseSimulated = false;
        /// <summary>
        /// Picks which per-year block of field ids and constants the dialog uses. Any year outside
        /// 2011–2017 matches no branch, so nothing is shown or written.
        /// </summary>
        public static int KalenderAr = 0;
        /// <summary>
        /// Passed as the second argument to every GetField and SetField call. Open only overwrites
        /// it when one of its two sources is non-null, so otherwise the value from a previous call
        /// stays.
        /// </summary>
        public static long Mult = 0;

        /// <summary>
        /// The constructor resets Cancel so that a window closed without any button (for example
        /// with the title bar) reports a cancel.
        /// </summary>
        public FAAB48Simulering()
        {
            InitializeComponent();
            // Paired with the Deinitialize call in WindowClosed.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Registers the window with DialogInitializeManager once it has loaded.
            DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Chooses the owner so the dialog sits above whatever window is already open on top of the
        /// main window.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            Window mainWindow = WinSkattMainClass.WinSkattMain.Instance.MainWindow;

            // With no owned windows, the main window itself becomes the owner.
            if (mainWindow.OwnedWindows.Count == 0)
            {
                Owner = mainWindow;
                return;
            }

            // Otherwise the last entry in OwnedWindows is taken as owner, for example a dialog
            // that opened this one.
            Owner = mainWindow.OwnedWindows[mainWindow.OwnedWindows.Count - 1];
        }

        /// <summary>
        /// Undoes the per-box registrations made in SetupEvents and the zoom setup from the
        /// constructor, covering all eight boxes in the same order.
        /// </summary>
        private void WindowClosed(object sender, EventArgs e)
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Sets the static state before Initialize runs, because PreProcessDialog reads KalenderAr
        /// and Mult. ShowDialog blocks until the window closes, so the caller can read Cancel and
        /// UseSimulated right after Open returns.
        /// </summary>
        public static void Open(int kalenderAr)
        {
            // The window is created before KalenderAr and Mult are assigned. This works because
            // the constructor reads neither of them.
            FAAB48Simulering dialog = new FAAB48Simulering();
            KalenderAr = kalenderAr;

            // GuideFaab takes precedence over ActiveForetagFAAB when both are set.
            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                Mult = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftgMultNo;
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                Mult = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.MultNo;
            }

            // Must come after the static fields are set and before ShowDialog, so the boxes are
            // already filled when the window appears.
            dialog.Initialize();
            dialog.ShowDialog();
        }

        private void Initialize()
        {
            // Events are wired before the boxes are first filled.
            SetupEvents();
            PreProcessDialog();
        }

        private void SetupEvents()
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
        }

        /// <summary>
        /// Shows a form field in a read-only TextBlock. A value whose text is "0" shows as blank,
        /// and any other value is formatted with a thousand separator.
        /// </summary>
        private void setField(TextBlock tb, long field)
        {
            // GetField is called twice, once for the zero test and once for the formatted text.
            tb.Text = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString() == "0") ? "" : CoreCommonTypes.FormatString.ThousandSeparator(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString());
        }

        /// <summary>
        /// Same display rule as the TextBlock overload, for an editable TextBox.
        /// </summary>
        private void setField(TextBox tb, long field)
        {
            tb.Text = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString() == "0") ? "" : CoreCommonTypes.FormatString.ThousandSeparator(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString());
        }

        /// <summary>
        /// Same blank-for-zero rule, but for a value that is computed here rather than read from a
        /// field.
        /// </summary>
        private void setFieldValue(TextBox tb, double value)
        {
            tb.Text = (value == 0) ? "" : CoreCommonTypes.FormatString.ThousandSeparator(value.ToString());
        }

        /// <summary>
        /// Copies the text of tb2 into tb unchanged.
        /// </summary>
        private void setField(TextBox tb, TextBox tb2)
        {
            tb.Text = tb2.Text;
        }

        /// <summary>
        /// Writes box text to a field as a string, sending "0" when the box is empty.
        /// </summary>
        private void setField(long field, TextBox tb)
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(field, ((tb.Text == "") ? ("0") : (tb.Text)), Mult);
        }

        /// <summary>
        /// Reads a box back as a number for the sums and for the SetField calls.
        /// </summary>
        private double getField(TextBox tb)
        {
            double i = 0;
            // If parsing fails, TryParse leaves i at 0, so text that cannot be parsed counts as
            // zero.
            double.TryParse(tb.Text, out i);
            // An empty box explicitly yields 0.
            return ((tb.Text == "") ? 0 : i);
        }

        /// <summary>
        /// Fills all eight boxes from the fields of the selected year. Every year branch uses the
        /// same steps and differs only in its id block (suffixes 001, 007 and 039 are read) and in
        /// its two constants.
        /// </summary>
        private void PreProcessDialog()
        {
            if (KalenderAr == 2011)
            {
                double Overskottsbelopp = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774090039, Mult);
                // Kapitalunderlag is f001 − f039 + f007. Example: f001 = 800000, f039 = 200000 and
                // f007 = 100000 give 700000.
                double Kapitalunderlag = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774090001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774090039, Mult) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774090007, Mult);

                double Sparat = 0;
                // When Kapitalunderlag is zero or negative, Sparat stays 0.
                if (Kapitalunderlag > 0)
                {
                    // Sparat is (base + 5% of Kapitalunderlag) / 0.95, capped at the year's
                    // maximum. For 2011 the cap is hit once 312600 + 0.05·K exceeds 0.95·521000 =
                    // 494950, that is when K > 3647000.
                    if ((312600 + 0.05 * Kapitalunderlag) / 0.95 > 521000)
                    {
                        Sparat = 521000;
                    }
                    else
                    {
                        // With K = 700000 this gives (312600 + 35000) / 0.95 = 347600 / 0.95 ≈
                        // 365894.74 before RoundUp.
                        Sparat = CoreCommonTypes.CTMath.RoundUp((312600 + 0.05 * Kapitalunderlag) / 0.95);
                    }
                }

                // Text1 equals f001 − f039 + Sparat, so the same f001 and f039 used for
                // Kapitalunderlag appear here, but with Sparat added instead of f007.
                setFieldValue(Text1, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774090001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774090039, Mult) + Sparat);
                setField(Text2, 774090007);
                // Text3 is the sum of Text1 and Text2, read back through getField from the
                // displayed text rather than from the raw doubles, so the order of these calls
                // matters.
                setFieldValue(Text3, getField(Text1) + getField(Text2));
                // Text4 shows Sparat itself, and Text5 to Text8 show the unsimulated source values
                // and their sum for comparison.
                setFieldValue(Text4, Sparat);
                setField(Text5, 774090001);
                setField(Text6, 774090007);
                setFieldValue(Text7, getField(Text5) + getField(Text6));
                setField(Text8, 774090039);
            }

            else if (KalenderAr == 2012)
            {
                double Overskottsbelopp = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774095039, Mult);
                double Kapitalunderlag = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774095001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774095039, Mult) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774095007, Mult);

                double Sparat = 0;
                if (Kapitalunderlag > 0)
                {
                    // In 2012 the base is 327600 and the cap is 546000. The remaining branches
                    // follow the same pattern with their own pair of constants.
                    if ((327600 + 0.05 * Kapitalunderlag) / 0.95 > 546000)
                    {
                        Sparat = 546000;
                    }
                    else
                    {
                        Sparat = CoreCommonTypes.CTMath.RoundUp((327600 + 0.05 * Kapitalunderlag) / 0.95);
                    }
                }

                setFieldValue(Text1, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774095001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774095039, Mult) + Sparat);
                setField(Text2, 774095007);
                setFieldValue(Text3, getField(Text1) + getField(Text2));
                setFieldValue(Text4, Sparat);
                setField(Text5, 774095001);
                setField(Text6, 774095007);
                setFieldValue(Text7, getField(Text5) + getField(Text6));
                setField(Text8, 774095039);
            }

            else if (KalenderAr == 2013)
            {
                double Overskottsbelopp = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774100039, Mult);
                double Kapitalunderlag = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774100001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774100039, Mult) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774100007, Mult);

                double Sparat = 0;
                if (Kapitalunderlag > 0)
                {
                    if ((339600 + 0.05 * Kapitalunderlag) / 0.95 > 566000)
                    {
                        Sparat = 566000;
                    }
                    else
                    {
                        Sparat = CoreCommonTypes.CTMath.RoundUp((339600 + 0.05 * Kapitalunderlag) / 0.95);
                    }
                }

                setFieldValue(Text1, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774100001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774100039, Mult) + Sparat);
                setField(Text2, 774100007);
                setFieldValue(Text3, getField(Text1) + getField(Text2));
                setFieldValue(Text4, Sparat);
                setField(Text5, 774100001);
                setField(Text6, 774100007);
                setFieldValue(Text7, getField(Text5) + getField(Text6));
                setField(Text8, 774100039);
            }

            else if (KalenderAr == 2014)
            {
                double Overskottsbelopp = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774105039, Mult);
                double Kapitalunderlag = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774105001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774105039, Mult) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774105007, Mult);

                double Sparat = 0;
                if (Kapitalunderlag > 0)
                {
                    if ((341400 + 0.05 * Kapitalunderlag) / 0.95 > 569000)
                    {
                        Sparat = 569000;
                    }
                    else
                    {
                        Sparat = CoreCommonTypes.CTMath.RoundUp((341400 + 0.05 * Kapitalunderlag) / 0.95);
                    }
                }

                setFieldValue(Text1, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774105001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774105039, Mult) + Sparat);
                setField(Text2, 774105007);
                setFieldValue(Text3, getField(Text1) + getField(Text2));
                setFieldValue(Text4, Sparat);
                setField(Text5, 774105001);
                setField(Text6, 774105007);
                setFieldValue(Text7, getField(Text5) + getField(Text6));
                setField(Text8, 774105039);
            }

            else if (KalenderAr == 2015)
            {
                double Overskottsbelopp = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774110039, Mult);
                double Kapitalunderlag = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774110001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774110039, Mult) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774110007, Mult);

                double Sparat = 0;
                if (Kapitalunderlag > 0)
                {
                    // In 2015 the cap is 557760 while the base is 348600.
                    if ((348600 + 0.05 * Kapitalunderlag) / 0.95 > 557760)
                    {
                        Sparat = 557760;
                    }
                    else
                    {
                        Sparat = CoreCommonTypes.CTMath.RoundUp((348600 + 0.05 * Kapitalunderlag) / 0.95);
                    }
                }

                setFieldValue(Text1, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774110001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774110039, Mult) + Sparat);
                setField(Text2, 774110007);
                setFieldValue(Text3, getField(Text1) + getField(Text2));
                setFieldValue(Text4, Sparat);
                setField(Text5, 774110001);
                setField(Text6, 774110007);
                setFieldValue(Text7, getField(Text5) + getField(Text6));
                setField(Text8, 774110039);
            }

            else if (KalenderAr == 2016)
            {
                double Overskottsbelopp = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774115039, Mult);
                double Kapitalunderlag = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774115001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774115039, Mult) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774115007, Mult);

                double Sparat = 0;
                if (Kapitalunderlag > 0)
                {
                    if ((355800 + 0.05 * Kapitalunderlag) / 0.95 > 569280)
                    {
                        Sparat = 569280;
                    }
                    else
                    {
                        Sparat = CoreCommonTypes.CTMath.RoundUp((355800 + 0.05 * Kapitalunderlag) / 0.95);
                    }
                }

                setFieldValue(Text1, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774115001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774115039, Mult) + Sparat);
                setField(Text2, 774115007);
                setFieldValue(Text3, getField(Text1) + getField(Text2));
                setFieldValue(Text4, Sparat);
                setField(Text5, 774115001);
                setField(Text6, 774115007);
                setFieldValue(Text7, getField(Text5) + getField(Text6));
                setField(Text8, 774115039);
            }

            else if (KalenderAr == 2017)
            {
                double Overskottsbelopp = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774120039, Mult);
                double Kapitalunderlag = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774120001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774120039, Mult) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774120007, Mult);

                double Sparat = 0;
                if (Kapitalunderlag > 0)
                {
                    // In 2017 the base is 369000 and the cap is 590400, the last year handled
                    // here.
                    if ((369000 + 0.05 * Kapitalunderlag) / 0.95 > 590400)
                    {
                        Sparat = 590400;
                    }
                    else
                    {
                        Sparat = CoreCommonTypes.CTMath.RoundUp((369000 + 0.05 * Kapitalunderlag) / 0.95);
                    }
                }

                setFieldValue(Text1, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774120001, Mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774120039, Mult) + Sparat);
                setField(Text2, 774120007);
                setFieldValue(Text3, getField(Text1) + getField(Text2));
                setFieldValue(Text4, Sparat);
                setField(Text5, 774120001);
                setField(Text6, 774120007);
                setFieldValue(Text7, getField(Text5) + getField(Text6));
                setField(Text8, 774120039);
            }
        }

        /// <summary>
        /// Stores Text1 to Text4 in the selected year's fields with suffixes 062 to 065. For any
        /// other year nothing is written.
        /// </summary>
        private void PostProcessDialog()
        {
            if (KalenderAr == 2011)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090062, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090063, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090064, getField(Text3), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090065, getField(Text4), Mult);
            }
            else if (KalenderAr == 2012)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095062, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095063, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095064, getField(Text3), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095065, getField(Text4), Mult);
            }
            else if (KalenderAr == 2013)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774100062, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774100063, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774100064, getField(Text3), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774100065, getField(Text4), Mult);
            }
            else if (KalenderAr == 2014)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774105062, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774105063, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774105064, getField(Text3), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774105065, getField(Text4), Mult);
            }
            else if (KalenderAr == 2015)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774110062, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774110063, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774110064, getField(Text3), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774110065, getField(Text4), Mult);
            }
            else if (KalenderAr == 2016)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774115062, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774115063, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774115064, getField(Text3), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774115065, getField(Text4), Mult);
            }
            else if (KalenderAr == 2017)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774120062, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774120063, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774120064, getField(Text3), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774120065, getField(Text4), Mult);
            }
        }

        /// <summary>
        /// Puts one edit into effect. The boxes are written first so that Sum recomputes from them,
        /// and then the boxes are refilled from the recomputed fields.
        /// </summary>
        private void ProcessField(TextBox tb)
        {
            PostProcessDialog();
            WinSkattFaab.WinSkattFaab.Sum();
            PreProcessDialog();
        }

        /// <summary>
        /// Runs for a TextBox after an edit. It recomputes everything and then moves the caret to
        /// the start of a non-empty box.
        /// </summary>
        private void ProcessDialog(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            // Any sender that is not a TextBox is ignored.
            if (tb == null)
            {
                return;
            }

            // This writes straight into the form, so a later Avbryt does not take back values
            // already stored here.
            ProcessField(tb);
            
            if (tb.Text != "")
            {
                try
                {
                    // Select(0, 0) puts the caret at position 0 with nothing selected.
                    tb.Select(0, 0);
                }
                catch (NullReferenceException)
                {
                    // A NullReferenceException from Select is swallowed and the routed event is
                    // marked as handled.
                    e.Handled = true; //Ignoring event
                }
            }


        }

        /// <summary>
        /// Turns Return, Up and Down into focus moves among LayoutRoot's children. Other keys pass
        /// through unhandled.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
            {
                return;
            }

            switch (e.Key)
            {
                // Return moves focus to the next control.
                case Key.Return:
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                // Up and Down use the limited navigation helper, with Previous for Up and the
                // helper's default direction for Down.
                case Key.Up:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Ok saves the four results before closing, and the caller sees Cancel false and
        /// UseSimulated false.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            // Without this call, edits made since the last ProcessDialog would not reach the
            // output fields.
            PostProcessDialog();
            Cancel = false;
            UseSimulated = false;
            Close();
        }

        /// <summary>
        /// Avbryt writes nothing itself and reports a cancel.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            UseSimulated = false;
            Close();
        }

        /// <summary>
        /// Overwrites the source fields with simulated values: Text1 goes to suffix 001, Text2 to
        /// 007 and Text4 to 039. The form is then recomputed and the window closes with
        /// UseSimulated true.
        /// </summary>
        private void AnvandSimuleradeClick(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            UseSimulated = true;

            // The same year check as in PreProcessDialog, so an unknown year writes nothing here.
            if (KalenderAr == 2011)
            {
                // Text3 is not written back, because it is derived from Text1 and Text2.
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090001, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090007, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090039, getField(Text4), Mult);
            }
            else if (KalenderAr == 2012)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095001, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095007, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095039, getField(Text4), Mult);
            }
            else if (KalenderAr == 2013)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774100001, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774100007, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774100039, getField(Text4), Mult);
            }
            else if (KalenderAr == 2014)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774105001, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774105007, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774105039, getField(Text4), Mult);
            }
            else if (KalenderAr == 2015)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774110001, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774110007, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774110039, getField(Text4), Mult);
            }
            else if (KalenderAr == 2016)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774115001, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774115007, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774115039, getField(Text4), Mult);
            }
            else if (KalenderAr == 2017)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774120001, getField(Text1), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774120007, getField(Text2), Mult);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774120039, getField(Text4), Mult);
            }

            // PostProcessDialog must follow the three writes, so that the output fields reflect
            // the same text the source fields now hold before Sum runs.
            PostProcessDialog();
            WinSkattFaab.WinSkattFaab.Sum();
            PreProcessDialog();

            // The boxes are refreshed just before closing, and Cancel is already false, so closing
            // keeps that value.
            Close();
        }
    }
}
