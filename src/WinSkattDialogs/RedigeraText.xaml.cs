/*
 * A modal WPF dialog that edits a group of up to fifteen text fields on the active form, with the
 * group chosen by a control number passed to Open. Open builds the window, and Initialize hooks
 * the textbox events, stores the control number, hides the boxes that number does not use and
 * fills the rest through GetXField. When the layout root loads, UpdateCanvas sizes the window to
 * its visible content and sets its vertical position. Ok writes the boxes back through SetField
 * under the same field ids and clears the static Cancel flag, any other way of closing leaves
 * Cancel true, and WindowClosed removes the textbox events added at the start.
 */
using System.Windows;
using System.Windows.Input;
using WinSkattMainClass;
using CoreTableModel;

namespace WinSkattDialogs
{
    public partial class RedigeraText : Window
    {
        /// <summary>
        /// Control number given to Open; CollapseTextBoxes, GetTexts and SetTexts all switch on it,
        /// so it must be set before any of them runs.
        /// </summary>
        private long ControlNo;

        /// <summary>
        /// Static, so the caller of Open can still read it after the modal window has closed and
        /// the instance is gone; every new instance resets it to true.
        /// </summary>
        public static bool Cancel = true; // om det sätts via knappar eller stängningskryss (om true avbryter räkningen av text)


        /// <summary>
        /// Only Open constructs the dialog in this code, and it calls Initialize before ShowDialog,
        /// so the boxes are filled before the window is shown.
        /// </summary>
        public RedigeraText ()
        {
            InitializeComponent();
            Cancel = true; //Om inte knapparna för godkänn används av användaren är denna booleska sann (så räkningen avbryts).
        }

        //Initiering av fönstret.
        private void WindowLoaded (object sender, RoutedEventArgs e) {}


        /// <summary>
        /// Runs during window initialization, before the window is shown, so Owner is assigned
        /// early enough to keep the dialog above its owner.
        /// </summary>
        private void WindowInitialized (object sender, System.EventArgs e)
        {
            // Ägarfönster: huvudfönstret eller det senast öppnade fönstret som det äger.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                // No dialog is open yet, so the main window becomes the owner.
                Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                // Another window owned by the main window is already open, so the last entry in
                // OwnedWindows (index Count - 1) becomes the owner and this dialog stacks on top
                // of it.
                Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }

            // Sizing waits for the Loaded event of LayoutRoot, because the actual sizes that
            // UpdateCanvas reads are only known after layout; WindowClosed removes this handler
            // again.
            LayoutRoot.Loaded += GridInitialized;
        }


        /// <summary>
        /// Undoes what SetupEvents and WindowInitialized attached, one call per box, so all fifteen
        /// boxes are released whether or not they were shown.
        /// </summary>
        private void WindowClosed (object sender, System.EventArgs e)
        {
            // Each call pairs with the matching SetupDialogTextboxEvents call in SetupEvents;
            // adding a text box there means adding it here as well.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text10);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text11);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text12);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text13);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text14);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text15);

            // Detaches the handler added in WindowInitialized so the window does not keep a
            // subscription on its own layout root after closing.
            LayoutRoot.Loaded -= GridInitialized;
        }



        /// <summary>
        /// ShowDialog blocks until the window closes, so when Open returns, the fields have been
        /// written (Ok) or left unchanged, and Cancel tells which.
        /// </summary>
        public static void Open (long controlNo)
        {
            RedigeraText form = new RedigeraText();
            form.Initialize(controlNo);
            form.ShowDialog();
        }


        /// <summary>
        /// Hooks events first, then stores the control number, because CollapseTextBoxes and
        /// GetTexts both depend on ControlNo being set.
        /// </summary>
        private void Initialize (long controlNo)
        {
            SetupEvents();

            ControlNo = controlNo;
            // Asks for focus on the first box before the window is shown.
            Text1.Focus();

            // A control number with no case in either switch collapses nothing and fills nothing,
            // so all fifteen boxes appear empty.
            CollapseTextBoxes();
            GetTexts();
        }

        /// <summary>
        /// (För dialogens events.) Dessa kan inte kompileras med [WinSkattMain.WinSkattMain.Instance.ActiveForm.SetupDialogTextboxEvents] som i VBA så används ett statiskt set här.
        /// </summary>
        private void SetupEvents ()
        {
            // Registers the shared dialog textbox events for each of the fifteen boxes, visible or
            // not.
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text10);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text11);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text12);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text13);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text14);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text15);
        }


        private void CollapseTextBoxes ()
        {
            // Each case hides the boxes after the last one GetTexts fills for that number, so the
            // visible count matches the data; for example 647000904 hides Text6 to Text15 and
            // leaves Text1 to Text5, which GetTexts fills.
            switch (ControlNo) // dont need to do table selections since they will never come here always user controls.
            {
                // Leaves Text1 to Text4 visible.
                case 647000900:
                    Text5.Visibility = Visibility.Collapsed; Text6.Visibility = Visibility.Collapsed;
                    Text7.Visibility = Visibility.Collapsed; Text8.Visibility = Visibility.Collapsed;
                    Text9.Visibility = Visibility.Collapsed; Text10.Visibility = Visibility.Collapsed;
                    Text11.Visibility = Visibility.Collapsed; Text12.Visibility = Visibility.Collapsed;
                    Text13.Visibility = Visibility.Collapsed; Text14.Visibility = Visibility.Collapsed;
                    Text15.Visibility = Visibility.Collapsed;
                    break;
                // Both numbers share this case and leave Text1 to Text3 visible, matching the
                // three boxes GetTexts fills for each.
                case 647000901:
                case 647000902:
                    Text4.Visibility = Visibility.Collapsed; Text5.Visibility = Visibility.Collapsed;
                    Text6.Visibility = Visibility.Collapsed; Text7.Visibility = Visibility.Collapsed;
                    Text8.Visibility = Visibility.Collapsed; Text9.Visibility = Visibility.Collapsed;
                    Text10.Visibility = Visibility.Collapsed; Text11.Visibility = Visibility.Collapsed;
                    Text12.Visibility = Visibility.Collapsed; Text13.Visibility = Visibility.Collapsed;
                    Text14.Visibility = Visibility.Collapsed; Text15.Visibility = Visibility.Collapsed;
                    break;
                case 647000904:
                    Text6.Visibility = Visibility.Collapsed; Text7.Visibility = Visibility.Collapsed;
                    Text8.Visibility = Visibility.Collapsed; Text9.Visibility = Visibility.Collapsed;
                    Text10.Visibility = Visibility.Collapsed; Text11.Visibility = Visibility.Collapsed;
                    Text12.Visibility = Visibility.Collapsed; Text13.Visibility = Visibility.Collapsed;
                    Text14.Visibility = Visibility.Collapsed; Text15.Visibility = Visibility.Collapsed;
                    break;
                // Leaves Text1 to Text6 visible.
                case 647000906:
                    Text7.Visibility = Visibility.Collapsed; Text8.Visibility = Visibility.Collapsed;
                    Text9.Visibility = Visibility.Collapsed; Text10.Visibility = Visibility.Collapsed;
                    Text11.Visibility = Visibility.Collapsed; Text12.Visibility = Visibility.Collapsed;
                    Text13.Visibility = Visibility.Collapsed; Text14.Visibility = Visibility.Collapsed;
                    Text15.Visibility = Visibility.Collapsed;
                    break;
                // Both numbers fill only Text1 and Text2, so they share the same collapsing.
                case 647000903:
                case 647000907:
                    Text3.Visibility = Visibility.Collapsed; Text4.Visibility = Visibility.Collapsed;
                    Text5.Visibility = Visibility.Collapsed; Text6.Visibility = Visibility.Collapsed;
                    Text7.Visibility = Visibility.Collapsed; Text8.Visibility = Visibility.Collapsed;
                    Text9.Visibility = Visibility.Collapsed; Text10.Visibility = Visibility.Collapsed;
                    Text11.Visibility = Visibility.Collapsed; Text12.Visibility = Visibility.Collapsed;
                    Text13.Visibility = Visibility.Collapsed; Text14.Visibility = Visibility.Collapsed;
                    Text15.Visibility = Visibility.Collapsed;
                    // 647000905 has no case here, so all fifteen boxes stay visible, which matches
                    // the fifteen fields GetTexts reads for it.
                    break;
            }
        }


        /// <summary>
        /// (Sidan för försäljning och utfört arbete)
        ///
        /// Fyller i alla komponentnamn (som står i Xtexten inlästa) med informationen/räkningen som finns i X-raderna (detta sker av sig självt då xNodes läses in). Allt sker i (vba-UF: frmText vilket blir); redigeratext.xaml.cs.
        /// </summary>
        private void GetTexts ()
        {
            // Each case sets the heading in Text0 and reads each visible box from the active form
            // through GetXField with a fixed field id; an unknown number sets nothing.
            switch (ControlNo)
            {
                // For example, here Text1 to Text4 receive fields 647000150, 647000151, 647000012
                // and 647000014, and the same ids are written back in SetTexts.
                case 647000900:
                    Text0.Text = "R1 Försäljning och utfört arbete samt övriga momspliktiga intäkter";
                    Text1.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000150); Text2.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000151);
                    Text3.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000012); Text4.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000014);
                    break;
                case 647000901:
                    Text0.Text = "R2 Momsfria intäkter";
                    Text1.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000155); Text2.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000156);
                    Text3.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000022);
                    break;
                case 647000902:
                    Text0.Text = "R3 Bil- och bostadsförmån";
                    Text1.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000160); Text2.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000161);
                    Text3.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000032);
                    break;
                case 647000903:
                    Text0.Text = "R4 Ränteintäkter m.m.";
                    Text1.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000165); Text2.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000041);
                    break;
                case 647000904:
                    Text0.Text = "R5 Varor och legoarbeten";
                    Text1.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000170); Text2.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000171);
                    Text3.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000172); Text4.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000063);
                    Text5.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000065);
                    break;
                // The only case that fills all fifteen boxes, with Text15 taking a field outside
                // the consecutive run used for Text1 to Text14.
                case 647000905:
                    Text0.Text = "R6 Övriga externa kostnader";
                    Text1.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000175); Text2.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000176);
                    Text3.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000177); Text4.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000178);
                    Text5.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000179); Text6.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000180);
                    Text7.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000181); Text8.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000182);
                    Text9.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000183); Text10.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000184);
                    Text11.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000185); Text12.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000186);
                    Text13.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000187); Text14.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000188);
                    Text15.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000094);
                    break;
                case 647000906:
                    Text0.Text = "R7 Anställd personal";
                    Text1.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000190); Text2.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000191);
                    Text3.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000192); Text4.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000193);
                    Text5.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000194); Text6.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000105);
                    break;
                case 647000907:
                    Text0.Text = "R8 Räntekostnader m.m.";
                    Text1.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000195); Text2.Text = WinSkattMain.Instance.ActiveForm.GetXField(647000111);
                    break;
            }
        }

        /// <summary>
        /// (Sidan för försäljning och utfört arbete)
        ///
        /// Fyller i informationen i TextX-klassmodulerna (TextX är det man skrivit in) i motsvarande rad som ska ändras. Allt sker i (vba-UF: frmText vilket blir); redigeratext.xaml.cs.
        /// </summary>
        private void SetTexts ()
        {
            // Uses exactly the same field id for each box as GetTexts, so a value read into a box
            // returns to the field it came from; Text0 is a heading and is never written back.
            switch (ControlNo)
            {
                case 647000900:
                    // Every shown box is written, changed or not, so the form receives each field
                    // again even when the user edited nothing.
                    WinSkattMain.Instance.ActiveForm.SetField(647000150, Text1.Text); WinSkattMain.Instance.ActiveForm.SetField(647000151, Text2.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000012, Text3.Text); WinSkattMain.Instance.ActiveForm.SetField(647000014, Text4.Text);
                    break;
                case 647000901:
                    WinSkattMain.Instance.ActiveForm.SetField(647000155, Text1.Text); WinSkattMain.Instance.ActiveForm.SetField(647000156, Text2.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000022, Text3.Text);
                    break;
                case 647000902:
                    WinSkattMain.Instance.ActiveForm.SetField(647000160, Text1.Text); WinSkattMain.Instance.ActiveForm.SetField(647000161, Text2.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000032, Text3.Text);
                    break;
                case 647000903:
                    WinSkattMain.Instance.ActiveForm.SetField(647000165, Text1.Text); WinSkattMain.Instance.ActiveForm.SetField(647000041, Text2.Text);
                    break;
                case 647000904:
                    WinSkattMain.Instance.ActiveForm.SetField(647000170, Text1.Text); WinSkattMain.Instance.ActiveForm.SetField(647000171, Text2.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000172, Text3.Text); WinSkattMain.Instance.ActiveForm.SetField(647000063, Text4.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000065, Text5.Text);
                    break;
                // All fifteen boxes are written here, mirroring the fifteen reads in GetTexts.
                case 647000905:
                    WinSkattMain.Instance.ActiveForm.SetField(647000175, Text1.Text); WinSkattMain.Instance.ActiveForm.SetField(647000176, Text2.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000177, Text3.Text); WinSkattMain.Instance.ActiveForm.SetField(647000178, Text4.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000179, Text5.Text); WinSkattMain.Instance.ActiveForm.SetField(647000180, Text6.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000181, Text7.Text); WinSkattMain.Instance.ActiveForm.SetField(647000182, Text8.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000183, Text9.Text); WinSkattMain.Instance.ActiveForm.SetField(647000184, Text10.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000185, Text11.Text); WinSkattMain.Instance.ActiveForm.SetField(647000186, Text12.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000187, Text13.Text); WinSkattMain.Instance.ActiveForm.SetField(647000188, Text14.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000094, Text15.Text);
                    break;
                case 647000906:
                    WinSkattMain.Instance.ActiveForm.SetField(647000190, Text1.Text); WinSkattMain.Instance.ActiveForm.SetField(647000191, Text2.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000192, Text3.Text); WinSkattMain.Instance.ActiveForm.SetField(647000193, Text4.Text);
                    WinSkattMain.Instance.ActiveForm.SetField(647000194, Text5.Text); WinSkattMain.Instance.ActiveForm.SetField(647000105, Text6.Text);
                    break;
                case 647000907:
                    WinSkattMain.Instance.ActiveForm.SetField(647000195, Text1.Text); WinSkattMain.Instance.ActiveForm.SetField(647000111, Text2.Text);
                    break;
            }
        }


        /// <summary>
        /// Called once the layout root has loaded, after CollapseTextBoxes has run, so the height
        /// it sets reflects only the boxes still visible.
        /// </summary>
        private void UpdateCanvas ()
        {
            // Forces a layout pass first so that ActualHeight and the transformed position below
            // reflect the current visibility of the boxes.
            this.UpdateLayout(); /* Styr upp så fönstret blir läsbart och på rätt ställe, att minska fönster/förstora fönsters/positionera enligt; */

            // Offset of Stacker's top-left corner inside the window Redigera_Text, taken by
            // transforming the point (0, 0).
            Point transformToAncestor = Stacker.TransformToAncestor(Redigera_Text).Transform(new Point(0, 0));
            // Window height is that offset plus the layout root's actual height plus 36; for
            // example an offset of 40 and an actual height of 200 give a height of 276.
            Redigera_Text.Height = transformToAncestor.Y + LayoutRoot.ActualHeight + 36;

            // Position relative to the screen (center of the screen).
            double primaryScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            double windowHeight = Height + Width / 2;
            Top = (primaryScreenHeight - windowHeight) / 2;
            // A second layout pass applies the new height and position before the window is shown.
            this.UpdateLayout();
        }

        /// <summary>
        /// Handler for LayoutRoot.Loaded, attached in WindowInitialized and detached in
        /// WindowClosed.
        /// </summary>
        private void GridInitialized (object sender, System.EventArgs e)
        {
            this.UpdateCanvas();
        }



        /// <summary>
        /// Return, Up and Down are marked handled, so the text box does not also process them; any
        /// other key falls through to normal editing.
        /// </summary>
        private void TextBox_KeyDown (object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    // Return moves focus onward through the children of LayoutRoot instead of
                    // reaching the text box.
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    // Up passes FocusNavigationDirection.Previous; Down below passes no direction
                    // and takes the helper's default.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }


        // Knapp-events.
        private void Ok (object sender, RoutedEventArgs e)
        {
            // Fields are written before Cancel is cleared and the window closes, so the caller of
            // Open sees Cancel false only after SetTexts has finished.
            SetTexts();
            Cancel = false;
            this.Close();
        }

        private void Avbryt (object sender, RoutedEventArgs e)
        {
            // Sets Cancel to true explicitly even though the constructor already did, so the flag
            // is true however it was last set; closing with the window's close button skips this
            // handler and keeps the value set in the constructor.
            Cancel = true;
            this.Close();
        }
    }
}
