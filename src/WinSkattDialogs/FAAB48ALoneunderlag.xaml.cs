using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSkattMainClass;
using CoreFormModel;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;

namespace WinSkattDialogs
    {
    /// <summary>
    /// Interaction logic for FAAB48ALoneunderlag.xaml
    /// </summary>
    public partial class FAAB48ALoneunderlag : Window    
        {
        #region Public properties

        public static bool Cancel = true;
        public static int KalenderAr = 0;

        public static long Mult = 0;
        #endregion

        #region Initialize
        public FAAB48ALoneunderlag()
            {
            InitializeComponent();

            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            Cancel = true;
            }

        void WindowLoaded(object sender, RoutedEventArgs e)
            {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
            }

        void WindowInitialized(object sender, System.EventArgs e)
            {
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                {
                Owner = WinSkattMain.Instance.MainWindow;
                }
            else
                {
                // Owning the most recently owned window keeps this dialog on top when it is opened
                // from another dialog.
                Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
                }
            }

        void WindowClosed(object sender, System.EventArgs e)
            {           
            // These calls must mirror the list in SetupEvents, so that the handlers attached to
            // the boxes are removed when the window closes.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text31);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text32);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text33);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text34);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text35);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text36);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text37);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text38);
                        
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
            }
        
        public static void Open(int kalenderAr)
            {
            // The constructor resets Cancel to true, so a caller sees false only after OK.
            FAAB48ALoneunderlag dialog = new FAAB48ALoneunderlag();

            // KalenderAr and Mult are static and must be set before Initialize, because loading
            // and every recalculation read them. They are shared by all open instances of this
            // dialog.
            KalenderAr= kalenderAr;
            // The guide takes precedence over the company tab. If neither exists, Mult keeps the
            // value from the previous call, or 0 the first time.
            if (WinSkattMain.Instance.GuideFaab != null)
                {
                Mult = WinSkattMain.Instance.GuideFaab.ftgMultNo; //Guide
                }
            else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                Mult = WinSkattMain.Instance.ActiveForetagFAAB.MultNo; //Företagsfliken            
                }
            
            dialog.Initialize();

            dialog.ShowDialog();
            }

        void Initialize()         
            {
            SetupEvents();
            PreProcessDialog();
            }
                        
        void SetupEvents()
            {            
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text31);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text32);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text33);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text34);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text35);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text36);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text37);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text38);        
            }
        #endregion

        #region Get/set - 
        void setField(TextBox tb, long field)
            {            
            // A stored zero is shown as an empty box. Other values get thousand separators.
            tb.Text = WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString() == "0" ? "" : FormatString.ThousandSeparator(WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString());
            }

        void setFieldValue(TextBox tb, double value)
            {            
            // As above, a zero is shown as empty so that blank and zero look the same.
            tb.Text = value == 0 ? "" : FormatString.ThousandSeparator(value.ToString());
            }

        void setField(TextBox tb, TextBox tb2)
            {
            tb.Text = tb2.Text;
            }

        void setField(long field, TextBox tb)
            {            
            // An empty box is written as "0".
            WinSkattMain.Instance.AnyForm.SetField(field, tb.Text == "" ? "0" : tb.Text, Mult);
            }

        double getField(TextBox tb)
            {
            double ret = 0;
            // If parsing fails, TryParse leaves ret at 0, so unreadable text counts as zero in
            // every calculation.
            double.TryParse(tb.Text, out ret);
            // An empty box always counts as zero.
            return tb.Text == "" ? 0 : ret;
            }

        double getField(TextBlock tb)
            {
            double ret = 0;
            double.TryParse(tb.Text, out ret);
            return tb.Text == "" ? 0 : ret;
            } 
        #endregion

        /// <summary>
        /// Läser in tidigare ifyllt och gjorda beräkningar
        /// </summary>
        void PreProcessDialog()
            {
            Title = "Aktieägarens lönebaserade utrymme för andelar förvärvade under " + KalenderAr.ToString();
            tbRub1.Text = "För andelar förvärvade under " + KalenderAr.ToString() + "";
            textBlock1.Text = "under " + KalenderAr.ToString() + ", i förhållande till moderföretagets ägda andel";

            tbRub3.Text = "Företagets lönebaserade utrymme avseende den tid under " + KalenderAr.ToString() + " andelarna ägts:";
            textBlock2.Text = "andelar anskaffade  " + KalenderAr.ToString() + " ";

            tbRub5.Text = "Aktieägarens lönebaserade utrymme för andelar förvärvade under " + KalenderAr.ToString() + ":";
            // Each year's field codes follow the pattern 774100000 + (year − 2013) × 5000 +
            // suffix. Example: 2015 gives 774110000 + 131. For a year outside 2013–2017 nothing is
            // loaded and the boxes stay empty.
            if (KalenderAr == 2013)
                {                
                setField(Text31, 774100131);//BalanseratKapital
                setField(Text32, 774100132);//LonebaseratKapital
                setField(Text33, 774100133);//LonebaseratInk, Ägande i Outnyttjat lönebaserat utrymme                

                setField(Text35, 774100135);//Vald lönesumma
                setField(Text36, 774100136);//Lonebaseratutrymme helt år
                setField(Text37, 774100137);//Upplysning 4. Andelsinnehav under helt år
                setField(Text38, 774100138);//Lönebaserat utrymme med andelsinnehav under helt år

                setField(Text34, 774100142);//Outnyttjat lönebaserat utrymme med laststämpel (skattefria utdelningar), helt år, "Outnyttjat lönebaserat utrymme"
                }
            else if (KalenderAr == 2014)
                {
                setField(Text31, 774105131);//BalanseratKapital
                setField(Text32, 774105132);//LonebaseratKapital
                setField(Text33, 774105133);//LonebaseratInk, Ägande i Outnyttjat lönebaserat utrymme                

                setField(Text35, 774105135);//Vald lönesumma
                setField(Text36, 774105136);//Lonebaseratutrymme helt år
                setField(Text37, 774105137);//Upplysning 4. Andelsinnehav under helt år
                setField(Text38, 774105138);//Lönebaserat utrymme med andelsinnehav under helt år
                
                setField(Text34, 774105142);//Outnyttjat lönebaserat utrymme med laststämpel (skattefria utdelningar), helt år, "Outnyttjat lönebaserat utrymme"
                }
            else if (KalenderAr == 2015)
                {
                setField(Text31, 774110131);//BalanseratKapital
                setField(Text32, 774110132);//LonebaseratKapital
                setField(Text33, 774110133);//LonebaseratInk, Ägande i Outnyttjat lönebaserat utrymme                

                setField(Text35, 774110135);//Vald lönesumma
                setField(Text36, 774110136);//Lonebaseratutrymme helt år
                setField(Text37, 774110137);//Upplysning 4. Andelsinnehav under helt år
                setField(Text38, 774110138);//Lönebaserat utrymme med andelsinnehav under helt år

                setField(Text34, 774110142);//Outnyttjat lönebaserat utrymme med laststämpel (skattefria utdelningar), helt år, "Outnyttjat lönebaserat utrymme"
                }
            else if (KalenderAr == 2016)
                {
                setField(Text31, 774115131);//BalanseratKapital
                setField(Text32, 774115132);//LonebaseratKapital
                setField(Text33, 774115133);//LonebaseratInk, Ägande i Outnyttjat lönebaserat utrymme                

                setField(Text35, 774115135);//Vald lönesumma
                setField(Text36, 774115136);//Lonebaseratutrymme helt år
                setField(Text37, 774115137);//Upplysning 4. Andelsinnehav under helt år
                setField(Text38, 774115138);//Lönebaserat utrymme med andelsinnehav under helt år

                setField(Text34, 774115142);//Outnyttjat lönebaserat utrymme med laststämpel (skattefria utdelningar), helt år, "Outnyttjat lönebaserat utrymme"
                }
            else if (KalenderAr == 2017)
                {
                setField(Text31, 774120131);//BalanseratKapital
                setField(Text32, 774120132);//LonebaseratKapital
                setField(Text33, 774120133);//LonebaseratInk, Ägande i Outnyttjat lönebaserat utrymme                

                setField(Text35, 774120135);//Vald lönesumma
                setField(Text36, 774120136);//Lonebaseratutrymme helt år
                setField(Text37, 774120137);//Upplysning 4. Andelsinnehav under helt år
                setField(Text38, 774120138);//Lönebaserat utrymme med andelsinnehav under helt år

                setField(Text34, 774120142);//Outnyttjat lönebaserat utrymme med laststämpel (skattefria utdelningar), helt år, "Outnyttjat lönebaserat utrymme"
                }
                       
            // Runs after the stored figures are loaded, so the loaded values for Text33, Text34,
            // Text35 and, when Text37 is non-zero, Text38 are replaced by recomputed ones before
            // the user sees them.
            Sum();
            }

        /// <summary>
        /// Spara ifylld information
        /// </summary>
        void PostProcessDialog()
            {
            // Uses the same codes as PreProcessDialog. For a year outside 2013–2017 nothing is
            // saved, even though OK still reports success.
            if (KalenderAr == 2013)
                {
                // StringToDouble reads the formatted display text, which may contain thousand
                // separators, before it is stored under Mult.
                WinSkattMain.Instance.AnyForm.SetField(774100131, FormatString.StringToDouble(Text31.Text), Mult);//BalanseratKapital
                WinSkattMain.Instance.AnyForm.SetField(774100132, FormatString.StringToDouble(Text32.Text), Mult);//LonebaseratKapital
                WinSkattMain.Instance.AnyForm.SetField(774100133, FormatString.StringToDouble(Text33.Text), Mult);//LonebaseratInk, Ägande i Outnyttjat lönebaserat utrymme

                WinSkattMain.Instance.AnyForm.SetField(774100135, FormatString.StringToDouble(Text35.Text), Mult);//Vald lönesumma
                WinSkattMain.Instance.AnyForm.SetField(774100136, FormatString.StringToDouble(Text36.Text), Mult);//Lönebaseratutrymme helt år
                WinSkattMain.Instance.AnyForm.SetField(774100137, FormatString.StringToDouble(Text37.Text), Mult);//Upplysning 4. Andelsinnehav under helt år
                WinSkattMain.Instance.AnyForm.SetField(774100138, FormatString.StringToDouble(Text38.Text), Mult);//Lönebaserat utrymme med andelsinnehav under helt år

                // The value from Text33 is written to two codes, suffix 133 and suffix 140, so
                // both always hold the same figure after a save.
                WinSkattMain.Instance.AnyForm.SetField(774100140, FormatString.StringToDouble(Text33.Text), Mult);//Outnyttjat lönebaserat utrymme utan laststämpel (skattefria utdelningar), helt år
                // Suffix 142 is the one PreProcessDialog loads into Text34. Suffix 140 is written
                // here but never read back in this dialog.
                WinSkattMain.Instance.AnyForm.SetField(774100142, FormatString.StringToDouble(Text34.Text), Mult);//Outnyttjat lönebaserat utrymme med laststämpel (skattefria utdelningar), helt år, "Outnyttjat lönebaserat utrymme"
                }
            else if (KalenderAr == 2014)
                {
                WinSkattMain.Instance.AnyForm.SetField(774105131, FormatString.StringToDouble(Text31.Text), Mult);//BalanseratKapital
                WinSkattMain.Instance.AnyForm.SetField(774105132, FormatString.StringToDouble(Text32.Text), Mult);//LonebaseratKapital
                WinSkattMain.Instance.AnyForm.SetField(774105133, FormatString.StringToDouble(Text33.Text), Mult);//LonebaseratInk, Ägande i Outnyttjat lönebaserat utrymme

                WinSkattMain.Instance.AnyForm.SetField(774105135, FormatString.StringToDouble(Text35.Text), Mult);//Vald lönesumma
                WinSkattMain.Instance.AnyForm.SetField(774105136, FormatString.StringToDouble(Text36.Text), Mult);//Lönebaseratutrymme helt år
                WinSkattMain.Instance.AnyForm.SetField(774105137, FormatString.StringToDouble(Text37.Text), Mult);//Upplysning 4. Andelsinnehav under helt år
                WinSkattMain.Instance.AnyForm.SetField(774105138, FormatString.StringToDouble(Text38.Text), Mult);//Lönebaserat utrymme med andelsinnehav under helt år

                WinSkattMain.Instance.AnyForm.SetField(774105140, FormatString.StringToDouble(Text33.Text), Mult);//Outnyttjat lönebaserat utrymme utan laststämpel (skattefria utdelningar), helt år
                WinSkattMain.Instance.AnyForm.SetField(774105142, FormatString.StringToDouble(Text34.Text), Mult);//Outnyttjat lönebaserat utrymme med laststämpel (skattefria utdelningar), helt år, "Outnyttjat lönebaserat utrymme"
                }
            else if (KalenderAr == 2015)
                {
                WinSkattMain.Instance.AnyForm.SetField(774110131, FormatString.StringToDouble(Text31.Text), Mult);//BalanseratKapital
                WinSkattMain.Instance.AnyForm.SetField(774110132, FormatString.StringToDouble(Text32.Text), Mult);//LonebaseratKapital
                WinSkattMain.Instance.AnyForm.SetField(774110133, FormatString.StringToDouble(Text33.Text), Mult);//LonebaseratInk, Ägande i Outnyttjat lönebaserat utrymme

                WinSkattMain.Instance.AnyForm.SetField(774110135, FormatString.StringToDouble(Text35.Text), Mult);//Vald lönesumma
                WinSkattMain.Instance.AnyForm.SetField(774110136, FormatString.StringToDouble(Text36.Text), Mult);//Lönebaseratutrymme helt år
                WinSkattMain.Instance.AnyForm.SetField(774110137, FormatString.StringToDouble(Text37.Text), Mult);//Upplysning 4. Andelsinnehav under helt år
                WinSkattMain.Instance.AnyForm.SetField(774110138, FormatString.StringToDouble(Text38.Text), Mult);//Lönebaserat utrymme med andelsinnehav under helt år

                WinSkattMain.Instance.AnyForm.SetField(774110140, FormatString.StringToDouble(Text33.Text), Mult);//Outnyttjat lönebaserat utrymme utan laststämpel (skattefria utdelningar), helt år
                WinSkattMain.Instance.AnyForm.SetField(774110142, FormatString.StringToDouble(Text34.Text), Mult);//Outnyttjat lönebaserat utrymme med laststämpel (skattefria utdelningar), helt år, "Outnyttjat lönebaserat utrymme"
                }
            else if (KalenderAr == 2016)
                {
                WinSkattMain.Instance.AnyForm.SetField(774115131, FormatString.StringToDouble(Text31.Text), Mult);//BalanseratKapital
                WinSkattMain.Instance.AnyForm.SetField(774115132, FormatString.StringToDouble(Text32.Text), Mult);//LonebaseratKapital
                WinSkattMain.Instance.AnyForm.SetField(774115133, FormatString.StringToDouble(Text33.Text), Mult);//LonebaseratInk, Ägande i Outnyttjat lönebaserat utrymme

                WinSkattMain.Instance.AnyForm.SetField(774115135, FormatString.StringToDouble(Text35.Text), Mult);//Vald lönesumma
                WinSkattMain.Instance.AnyForm.SetField(774115136, FormatString.StringToDouble(Text36.Text), Mult);//Lönebaseratutrymme helt år
                WinSkattMain.Instance.AnyForm.SetField(774115137, FormatString.StringToDouble(Text37.Text), Mult);//Upplysning 4. Andelsinnehav under helt år
                WinSkattMain.Instance.AnyForm.SetField(774115138, FormatString.StringToDouble(Text38.Text), Mult);//Lönebaserat utrymme med andelsinnehav under helt år

                WinSkattMain.Instance.AnyForm.SetField(774115140, FormatString.StringToDouble(Text33.Text), Mult);//Outnyttjat lönebaserat utrymme utan laststämpel (skattefria utdelningar), helt år
                WinSkattMain.Instance.AnyForm.SetField(774115142, FormatString.StringToDouble(Text34.Text), Mult);//Outnyttjat lönebaserat utrymme med laststämpel (skattefria utdelningar), helt år, "Outnyttjat lönebaserat utrymme"
                }
            else if (KalenderAr == 2017)
                {
                WinSkattMain.Instance.AnyForm.SetField(774120131, FormatString.StringToDouble(Text31.Text), Mult);//BalanseratKapital
                WinSkattMain.Instance.AnyForm.SetField(774120132, FormatString.StringToDouble(Text32.Text), Mult);//LonebaseratKapital
                WinSkattMain.Instance.AnyForm.SetField(774120133, FormatString.StringToDouble(Text33.Text), Mult);//LonebaseratInk, Ägande i Outnyttjat lönebaserat utrymme

                WinSkattMain.Instance.AnyForm.SetField(774120135, FormatString.StringToDouble(Text35.Text), Mult);//Vald lönesumma
                WinSkattMain.Instance.AnyForm.SetField(774120136, FormatString.StringToDouble(Text36.Text), Mult);//Lönebaseratutrymme helt år
                WinSkattMain.Instance.AnyForm.SetField(774120137, FormatString.StringToDouble(Text37.Text), Mult);//Upplysning 4. Andelsinnehav under helt år
                WinSkattMain.Instance.AnyForm.SetField(774120138, FormatString.StringToDouble(Text38.Text), Mult);//Lönebaserat utrymme med andelsinnehav under helt år

                WinSkattMain.Instance.AnyForm.SetField(774120140, FormatString.StringToDouble(Text33.Text), Mult);//Outnyttjat lönebaserat utrymme utan laststämpel (skattefria utdelningar), helt år
                WinSkattMain.Instance.AnyForm.SetField(774120142, FormatString.StringToDouble(Text34.Text), Mult);//Outnyttjat lönebaserat utrymme med laststämpel (skattefria utdelningar), helt år, "Outnyttjat lönebaserat utrymme"
                }
            }

        /// <summary>
        /// Recomputes the derived boxes from what is currently displayed. The order matters:
        /// Text33, then Text34, then Text35, then Text38, because each step reads the box written
        /// before it.
        /// </summary>
        void Sum()
            {
            // Every year from 2013 on takes this branch, so the same calculation also runs for
            // years that have no field block in the load and save methods.
            if (KalenderAr >= 2013) //för 2018 och evigt
                {
                // Text33 is always rebuilt as Text31 + Text32, so any stored or typed value in it
                // is replaced on every recalculation. Example: 100 000 + 50 000 gives 150 000.
                setFieldValue(Text33, getField(Text31) + getField(Text32));
                double percent = 50;
                // The sum goes through the Value_5 text block, so the half is taken from what is
                // shown there and read back by the TextBlock overload of getField.
                Value_5.Text = Text33.Text;
                // Rounded to zero decimals. Example: 150 000 at 50 % gives 75 000.
                double value = CTMath.RoundDecimals(0, getField(Value_5) * (percent / 100d));
                Text34.Text = value == 0 ? "" : FormatString.ThousandSeparator(value.ToString());
                // Vald lönesumma is copied from the computed half every time, so a value typed
                // into Text35 does not survive the next recalculation.
                setField(Text35, Text34);

                // This guard prevents a division by zero. When Text37 is empty or zero, Text38
                // keeps whatever it showed before rather than being cleared.
                if (getField(Text37) != 0)
                    {
                    // Text38 = Text35 × Text36 / Text37, rounded to zero decimals. Example: 75 000
                    // × 200 / 365 ≈ 41 095.9, which gives 41 096.
                    value = CTMath.RoundDecimals(0, (getField(Text35) * (getField(Text36) / getField(Text37))));
                    Text38.Text = value == 0 ? "" : FormatString.ThousandSeparator(value.ToString());
                    }
                }
            }

        void ProcessField(TextBox tb)
            {
            Sum();
            }

        #region Event
        /// <summary>
        /// Runs on LostFocus of every input box, so the totals are refreshed whenever focus leaves
        /// a box, including focus moves made with the arrow and Return keys.
        /// </summary>
        void ProcessDialog(object sender, RoutedEventArgs e)
            {
            TextBox tb = sender as TextBox;
            if (tb == null)
                return;
            ProcessField(tb);
            if (tb.Text != "")
                {
                try
                    {
                    // Moves the caret to the start of the box and drops any selection after the
                    // recalculation. The caught exception only marks the event handled, so the
                    // dialog stays open.
                    tb.Select(0, 0);
                    }
                catch (System.NullReferenceException)
                    {
                    e.Handled = true;
                    }
                }
            }

        void TextBox_KeyDown(object sender, KeyEventArgs e)
            {
            if (!(sender is TextBox))
                return;
            switch (e.Key)
                {
                //Retur
                case Key.Return:
                    // Return moves focus forward instead of pressing the default OK button.
                    // Leaving the box raises LostFocus, which triggers a recalculation.
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                //Pil upp
                case Key.Up:
                    // Up and Down are handled here, so the caret never moves inside a box with
                    // these keys. They move focus between controls instead.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                //Pil ner
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                }
            }
        #endregion

        #region Buttons
        void Ok(object sender, RoutedEventArgs e)
            {
            // Saving happens before Cancel is cleared and the window is closed, so the stored
            // values reflect the last recalculated display.
            PostProcessDialog();
            Cancel = false;
            Close();
            }

        void Avbryt(object sender, RoutedEventArgs e)
            {
            // Closes without calling PostProcessDialog, so edits are discarded.
            Cancel = true;
            Close();
            }

        void ShowSimulering(object sender, RoutedEventArgs e)
            {
            // Passes on the same year so that the simulation uses the figures for the shares
            // acquired in that year.
            FAAB48Simulering.Open(KalenderAr);
            }
        #endregion
        }

    }
