/*
 * Shows and edits the tax-reduction figures of one calculation, kept in form 931 when the
 * calculation type is 1 and in form 933 when it is 2. Initialize copies form fields into the text
 * boxes and then runs CalculateSum, which hands out one available amount across the reductions in
 * a fixed order. ProcessDialog writes the boxes back with SetField. The spec buttons open
 * sub-dialogs, and after most of them confirm, the handler saves this dialog, reruns the main
 * calculation and reloads the boxes, in that order. Ok and Avbryt only set the static Cancel flag
 * and close the window.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WinSkattDialogs;
using WinSkattMainClass;
using SkatteberakningMain;
using CommonWinSkattFunctions;
using CoreCommonTypes;

namespace SkatteberakningDialogs
{
    /// <summary>
    /// Interaction logic for SkattereduktionNY.xaml
    /// </summary>
    public partial class SkattereduktionNY : Window
    {
        /// <summary>
        /// Static, so one flag is shared by every instance and read by callers after ShowDialog.
        /// The constructor resets it to true, so closing the window any way other than Ok counts as
        /// a cancel.
        /// </summary>
        public static bool Cancel = true;
        #region == Initialize =================================
        /// <summary>
        /// Set by Initialize. The value 1 selects form 931 and 2 selects form 933 in both
        /// Initialize and ProcessDialog. Any other value makes both switches skip their field
        /// copying, though CalculateSum still runs. The value is also passed on to every spec
        /// sub-dialog.
        /// </summary>
        private int   TypeOfBerakning;
        /// <summary>
        /// Read from a flag field of the chosen form: true only when that field equals 1. It is
        /// passed to the SpecKapital and Pensionsavgift dialogs. If the form is missing, it keeps
        /// its previous value.
        /// </summary>
        private bool  IsAuto;
        /// <summary>
        /// Remembered from Initialize and passed to the rot/rut and job-deduction spec dialogs. It
        /// decides whether confirming those spec dialogs saves and recalculates.
        /// </summary>
        private bool  controlsEnabled;
        /// <summary>
        /// When a parent window is given, the dialog is centred over it using a fixed size. Without
        /// one, WPF centres it on the screen.
        /// </summary>
        public SkattereduktionNY(Window tmpWindow)
        {
            InitializeComponent();
            if (tmpWindow != null)
            {
                // Move the window
                double W = tmpWindow.ActualWidth;
                double H = tmpWindow.ActualHeight;
                // Example: a parent with Top 100 and ActualHeight 800 gives 100 + 400 - 221.25 =
                // 278.75. The Left line works the same way, so Left 0 and ActualWidth 1224 gives
                // 612 - 312 = 300.
                this.Top = tmpWindow.Top + H / 2.0 - 442.5 / 2.0;  // Window is 442.5 high
                this.Left = tmpWindow.Left + W / 2.0 - 624.0 / 2.0;// Window is 624.0 wide
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // Registers this window with the shared zoom manager. WindowClosed unregisters it with
            // Deinitialize, so the two calls must stay paired.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Resets the shared flag because a previous instance may have left it false.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Registers the dialog with the shared initialize manager once WPF has loaded it.
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // For modal Dialogs, Prevent parent wih focus -> own dialog bad.
            if (WinSkattMain.Instance.SkatteBerakning == null)
            {
                // Picks an owner before the window is shown. It uses the calculation window when
                // one exists and the main window otherwise.
                if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                {
                    this.Owner = WinSkattMain.Instance.MainWindow;
                }
                else
                {
                    // Takes the most recently added owned window, so this dialog sits on top of a
                    // dialog that is already open over the parent, not behind it.
                    this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
                }
            }
            else
            {
                if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
                {
                    this.Owner = WinSkattMain.Instance.SkatteBerakning;
                }
                else
                {
                    this.Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
                }
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Detaches the text-box events that SetupEvents attached. The list matches SetupEvents
            // box for box, so a box added to one list must be added to the other.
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
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text16);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text17);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text18);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text22);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text23);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text24);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text25);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text26);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text27);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text28);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text29);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text30);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text31);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text32);
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }
        /// <summary>
        /// Fills the dialog from the form chosen by typeOfBerakning, recalculates the derived boxes
        /// and focuses Ok. It is also called again by the spec handlers after a recalculation, to
        /// reload fresh values.
        /// </summary>
        public void Initialize(bool enableControls, int typeOfBerakning)
        {
            // WindowClosed clears these again. Setting them up twice attaches nothing twice.
            SetupEvents();
            TypeOfBerakning = typeOfBerakning;
            controlsEnabled = enableControls;
            // Each case first checks that its form exists. If it does not, the boxes keep whatever
            // text they already had, and CalculateSum still runs on that text.
            switch (typeOfBerakning)
            {
                case 1:
                    // Inkomst
                    if (!WinSkattMain.Instance.AnyForm.FormExist(931, 1)) break;

                    Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020043, 1));     // Charity
                    Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020042, 1));     // Rot och rut
                    Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020080, 1));     // Sjukres och aktivitetsstöd
                    Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020002, 1));     // Skogsskiftesavdrag 
                    Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020033, 1));     // Sjöinkomst 1
                    Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020034, 1));     // Sjöinkomst 2
                    Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020048, 1));     // Allmän pensionsavgift 1
                    Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020049, 1));     // Allmän pensionsavgift 2
                    Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020022, 1));     // Kapital 1
                    Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020026, 1));     // Kapital 2
                    Text16.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020055, 1));     // Jobbskatteavdrag
                    // The two sum boxes are loaded here but are overwritten by CalculateSum right
                    // after, so their stored values only show until then.
                    Text22.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020084, 1));     // Summa sänkt skatt
                    Text23.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020085, 1));     // Summa sänkt skatt
                    Text24.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020030, 1));     // Fastighetsavgift 1
                    Text25.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020031, 1));     // Fastighetsavgift 2
                    Text26.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020032, 1));     // Fastighetsavgift 3
                    Text27.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020086, 1));     // Skattereduktion
                    Text28.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020087, 1));     // Skattereduktion
                    Text29.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020088, 1));     // Skattereduktion
                    Text30.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020089, 1));     // Skattereduktion
                    Text31.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020090, 1));     // Skattereduktion
                    // The flag comes from a field of a different form than the reduction fields.
                    // Case 2 reads its flag from yet another field.
                    IsAuto = (WinSkattMain.Instance.AnyForm.GetField(900010111, 1) == 1);
                    break;
                case 2:
                    // Forvarv
                    if (!WinSkattMain.Instance.AnyForm.FormExist(933, 1)) break;

                    Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020043, 1));     // Charity
                    Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020042, 1));     // Rot och rut
                    Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020080, 1));     // Sjukres och aktivitetsstöd
                    Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020002, 1));     // Skogsskiftesavdrag 
                    Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020033, 1));     // Sjöinkomst 1
                    Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020034, 1));     // Sjöinkomst 2
                    Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020048, 1));     // Allmän pensionsavgift 1
                    Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020049, 1));     // Allmän pensionsavgift 2
                    Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020022, 1));     // Kapital 1
                    Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020026, 1));     // Kapital 2
                    Text16.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020055, 1));     // Jobbskatteavdrag
                    Text22.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020084, 1));     // Summa sänkt skatt
                    Text23.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020085, 1));     // Summa sänkt skatt
                    Text24.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020030, 1));     // Fastighetsavgift 1
                    Text25.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020031, 1));     // Fastighetsavgift 2
                    Text26.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020032, 1));     // Fastighetsavgift 3
                    Text27.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020086, 1));     // Skattereduktion
                    Text28.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020087, 1));     // Skattereduktion
                    Text29.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020088, 1));     // Skattereduktion
                    Text30.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020089, 1));     // Skattereduktion
                    Text31.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020090, 1));     // Skattereduktion
                     IsAuto = (WinSkattMain.Instance.AnyForm.GetField(910010111, 1) == 1);
                    break;
               
            }
            // Must run after the boxes are filled, because it reads Text2, Text5, Text25 and the
            // others to derive the remaining boxes.
            CalculateSum();
            Ok_Button.Focus();
        }

        /// <summary>
        /// Spends the amount in Text25 on eight requested reductions in a fixed priority order.
        /// Each step's granted amount is capped by what is left, then subtracted from what is left.
        /// Text22 gets the sum of the requests and Text23 the sum of the granted amounts. Example,
        /// taking MinValue as the lesser argument and PosValue as the value floored at zero: with l
        /// = 10000, Text2 = 6000, Text5 = 5000 and Text8 = 2000, Text3 = 6000 and l becomes 4000.
        /// Then Text6 = 4000 and l becomes 0, and Text9 = 0.
        /// </summary>
        private void CalculateSum()
        {
            // i= in, l =left
            double l, i;
            // The starting balance comes from Text25 alone. The other boxes only supply the
            // requested amounts.
            l = FormatString.StringToDouble(Text25.Text);
            // Adds up the eight requested amounts, one per step of the chain below, including
            // Text31 and Text28.
            double r1 = FormatString.StringToDouble(Text2.Text) + FormatString.StringToDouble(Text5.Text) + FormatString.StringToDouble(Text8.Text) +
                FormatString.StringToDouble(Text11.Text) + FormatString.StringToDouble(Text31.Text) + FormatString.StringToDouble(Text14.Text) +
                FormatString.StringToDouble(Text16.Text) + FormatString.StringToDouble(Text28.Text);
            Text22.Text = WinSkattForm.FormatInput(r1);
            
            // The first step caps Text2 directly by l, without the PosValue wrapper the later
            // steps use.
            Text3.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text2.Text), l));
            // The granted amount is read back from the box text, not kept as a number. The
            // subtracted value is therefore exactly what FormatInput wrote and the user sees.
            i = FormatString.StringToDouble(Text3.Text);
            l = l - i;
            // PosValue keeps a negative remainder from being passed on as the cap for the next
            // request.
            Text6.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text5.Text), CTMath.PosValue(l)));
            i = FormatString.StringToDouble(Text6.Text);
            l = l - i;
            Text9.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text8.Text), CTMath.PosValue(l)));
            i = FormatString.StringToDouble(Text9.Text);
            l = l - i;
            Text12.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text11.Text), CTMath.PosValue(l)));
            i = FormatString.StringToDouble(Text12.Text);
            l = l - i;
            // Text31 is handled fifth, between Text11 and Text14. Moving a step changes which
            // reductions are granted first when the balance runs out.
            Text32.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text31.Text), CTMath.PosValue(l)));
            i = FormatString.StringToDouble(Text32.Text);
            l = l - i;
            Text15.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text14.Text), CTMath.PosValue(l)));
            i = FormatString.StringToDouble(Text15.Text);
            l = l - i;
            Text18.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text16.Text), CTMath.PosValue(l)));
            i = FormatString.StringToDouble(Text18.Text);
            l = l - i;
            // The last step grants Text29 from what is left, and nothing is subtracted afterwards
            // because no later step uses l.
            Text29.Text = WinSkattForm.FormatInput(CTMath.MinValue(FormatString.StringToDouble(Text28.Text), CTMath.PosValue(l)));

            // Sums the eight granted amounts, again read back from the boxes, so Text23 equals the
            // visible column total.
            double r2 = FormatString.StringToDouble(Text3.Text) + FormatString.StringToDouble(Text6.Text) + FormatString.StringToDouble(Text9.Text) +
                FormatString.StringToDouble(Text12.Text) + FormatString.StringToDouble(Text32.Text) +
                FormatString.StringToDouble(Text15.Text) + FormatString.StringToDouble(Text18.Text) +
                FormatString.StringToDouble(Text29.Text);
            Text23.Text = WinSkattForm.FormatInput(r2);
        }
        #endregion
        #region === ProcessDialog ===
        /// <summary>
        /// Copies the boxes back into the form chosen by TypeOfBerakning. It does nothing when the
        /// type is not 1 or 2 or the form is missing. The Ok button does not call this, so values
        /// reach the form only when ProcessDialog is called.
        /// </summary>
        public void ProcessDialog()
        {
            switch (TypeOfBerakning)
            {
                case 1:
                    // Inkomst
                    if (!WinSkattMain.Instance.AnyForm.FormExist(931, 1)) break;

                    WinSkattMain.Instance.AnyForm.SetField(931020043, FormatString.StringToDouble(Text1.Text), 1);         // Charity
                    WinSkattMain.Instance.AnyForm.SetField(931020042, FormatString.StringToDouble(Text2.Text), 1);         // Rot och rut
                    WinSkattMain.Instance.AnyForm.SetField(931020080, FormatString.StringToDouble(Text4.Text), 1);         // Sjukres och aktivitetsstöd
                    WinSkattMain.Instance.AnyForm.SetField(931020002, FormatString.StringToDouble(Text5.Text), 1);         // Skogsskiftesavdrag 
                    WinSkattMain.Instance.AnyForm.SetField(931020033, FormatString.StringToDouble(Text7.Text), 1);         // Sjöinkomst 1
                    WinSkattMain.Instance.AnyForm.SetField(931020034, FormatString.StringToDouble(Text8.Text), 1);         // Sjöinkomst 2
                    WinSkattMain.Instance.AnyForm.SetField(931020049, FormatString.StringToDouble(Text11.Text), 1);        // Allmän pensionsavgift 2
                    WinSkattMain.Instance.AnyForm.SetField(931020022, FormatString.StringToDouble(Text13.Text), 1);        // Kapital 1
                    WinSkattMain.Instance.AnyForm.SetField(931020026, FormatString.StringToDouble(Text14.Text), 1);        // Kapital 2
                    // The two sums computed by CalculateSum are stored alongside the inputs.
                    WinSkattMain.Instance.AnyForm.SetField(931020084, FormatString.StringToDouble(Text22.Text), 1);        // summa
                    WinSkattMain.Instance.AnyForm.SetField(931020085, FormatString.StringToDouble(Text23.Text), 1);        // summa
                    WinSkattMain.Instance.AnyForm.SetField(931020030, FormatString.StringToDouble(Text24.Text), 1);        // Fastighetsavgift 1
                    WinSkattMain.Instance.AnyForm.SetField(931020031, FormatString.StringToDouble(Text25.Text), 1);        // Fastighetsavgift 2
                    WinSkattMain.Instance.AnyForm.SetField(931020032, FormatString.StringToDouble(Text26.Text), 1);        // Fastighetsavgift 3
                    WinSkattMain.Instance.AnyForm.SetField(931020086, FormatString.StringToDouble(Text27.Text), 1);        // Skattereduktion
                    WinSkattMain.Instance.AnyForm.SetField(931020087, FormatString.StringToDouble(Text28.Text), 1);        // Skattereduktion
                    // Text29 holds the granted amount computed by CalculateSum, so this field
                    // receives the capped result, not what was loaded from it.
                    WinSkattMain.Instance.AnyForm.SetField(931020088, FormatString.StringToDouble(Text29.Text), 1);        // Skattereduktion
                    WinSkattMain.Instance.AnyForm.SetField(931020089, FormatString.StringToDouble(Text30.Text), 1);        // Skattereduktion
                    WinSkattMain.Instance.AnyForm.SetField(931020090, FormatString.StringToDouble(Text31.Text), 1);        // Skattereduktion
                    break;
                case 2:
                    // Forvarv
                    if (!WinSkattMain.Instance.AnyForm.FormExist(933, 1)) break;

                    WinSkattMain.Instance.AnyForm.SetField(933020043, FormatString.StringToDouble(Text1.Text), 1);         // Charity
                    WinSkattMain.Instance.AnyForm.SetField(933020042, FormatString.StringToDouble(Text2.Text), 1);         // Rot och rut
                    WinSkattMain.Instance.AnyForm.SetField(933020080, FormatString.StringToDouble(Text4.Text), 1);         // Sjukres och aktivitetsstöd
                    WinSkattMain.Instance.AnyForm.SetField(933020002, FormatString.StringToDouble(Text5.Text), 1);         // Skogsskiftesavdrag 
                    WinSkattMain.Instance.AnyForm.SetField(933020033, FormatString.StringToDouble(Text7.Text), 1);         // Sjöinkomst 1
                    WinSkattMain.Instance.AnyForm.SetField(933020034, FormatString.StringToDouble(Text8.Text), 1);         // Sjöinkomst 2
                    WinSkattMain.Instance.AnyForm.SetField(933020049, FormatString.StringToDouble(Text11.Text), 1);        // Allmän pensionsavgift 2
                    WinSkattMain.Instance.AnyForm.SetField(933020022, FormatString.StringToDouble(Text13.Text), 1);        // Kapital 1
                    WinSkattMain.Instance.AnyForm.SetField(933020026, FormatString.StringToDouble(Text14.Text), 1);        // Kapital 2
                    WinSkattMain.Instance.AnyForm.SetField(933020084, FormatString.StringToDouble(Text22.Text), 1);        // summa
                    WinSkattMain.Instance.AnyForm.SetField(933020085, FormatString.StringToDouble(Text23.Text), 1);        // summa
                    WinSkattMain.Instance.AnyForm.SetField(933020030, FormatString.StringToDouble(Text24.Text), 1);        // Fastighetsavgift 1
                    WinSkattMain.Instance.AnyForm.SetField(933020031, FormatString.StringToDouble(Text25.Text), 1);        // Fastighetsavgift 2
                    WinSkattMain.Instance.AnyForm.SetField(933020032, FormatString.StringToDouble(Text26.Text), 1);        // Fastighetsavgift 3
                    WinSkattMain.Instance.AnyForm.SetField(933020086, FormatString.StringToDouble(Text27.Text), 1);        // Skattereduktion
                    WinSkattMain.Instance.AnyForm.SetField(933020087, FormatString.StringToDouble(Text28.Text), 1);        // Skattereduktion
                    WinSkattMain.Instance.AnyForm.SetField(933020088, FormatString.StringToDouble(Text29.Text), 1);        // Skattereduktion
                    WinSkattMain.Instance.AnyForm.SetField(933020089, FormatString.StringToDouble(Text30.Text), 1);        // Skattereduktion
                    WinSkattMain.Instance.AnyForm.SetField(933020090, FormatString.StringToDouble(Text31.Text), 1);        // Skattereduktion
                    break;

            }
        }
        #endregion
        /// <summary>
        /// Attaches the shared text-box behaviour to every box on the dialog. It is called from
        /// each Initialize, including the reloads after spec dialogs.
        /// </summary>
        private void SetupEvents()
        {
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
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text16);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text17);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text18);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text22);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text23);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text24);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text25);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text26);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text27);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text28);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text29);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text30);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text31);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text32);
        }

        /// <summary>
        /// Handles Return, Up and Down in the dialog's text boxes and ignores other senders and
        /// keys. Setting Handled stops the key from reaching the box's own handling.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
            {
                return;
            }
            switch (e.Key)
            {
                case Key.Return:
                    // Return moves to the next control among LayoutRoot's children.
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    // Up and Down use the limited focus helper, Up going to the previous control
                    // and Down to the next.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;

            }
        }

        #region == Specs =============
        /// <summary>
        /// Opens the rot/rut spec when form 102 exists, otherwise shows a message. When the spec
        /// reports no cancel and controls are enabled, it saves, recalculates and reloads.
        /// </summary>
        private void Husavdrag_Click(object sender, RoutedEventArgs e)
        {
            // Hus avdrag
            if (WinSkattMain.Instance.AnyForm.FormExist(102))
            {
                WinSkattDialogs.RotochRut.Open(true, controlsEnabled, TypeOfBerakning);
               
            }
            else
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Specifikationen kan bara visas om man har blanketten Inkomstdeklaration 1.");
            }
            // Reads the sub-dialog's static Cancel flag after it has closed.
            if (!WinSkattDialogs.RotochRut.Cancel)
            {
                if (controlsEnabled)
                {
                    // Saves this dialog's current boxes first. Otherwise the reload below would
                    // replace any edits the user has not yet saved with the stored values.
                    ProcessDialog();
                    if (Skatteberakning.Instance != null)
                    {
                        // Reruns the existing calculation. When no calculation instance exists,
                        // one is created from form 102 instead.
                        Skatteberakning.Instance.SumCurrentBerakning(false);            // Don't run back specific part before it's fix
                    }
                    else
                    {
                        Skatteberakning.CreateBerakning(102);
                    }
                    // Reloads the boxes from the form so they show the values produced by the
                    // recalculation.
                    Initialize(controlsEnabled, TypeOfBerakning);
                }
            }
        }

        private void SjukAkt_Click(object sender, RoutedEventArgs e)
        {
            // Sjukres/Aktiv
            if (WinSkattMain.Instance.AnyForm.FormExist(102))
            {
                // Unlike the rot/rut and job-deduction specs, this spec receives neither
                // controlsEnabled nor the calculation type.
                WinSkattDialogs.Kod120.Open(true);
            }
            else
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Specifikationen kan bara visas om man har blanketten Inkomstdeklaration 1.");
            }
            if (!WinSkattDialogs.Kod120.Cancel)
            {
                if (controlsEnabled)
                {
                    ProcessDialog();
                    if (Skatteberakning.Instance != null)
                    {
                        Skatteberakning.Instance.SumCurrentBerakning(false);            // Don't run back specific part before it's fix
                    }
                    else
                    {
                        Skatteberakning.CreateBerakning(102);
                    }
                    Initialize(controlsEnabled, TypeOfBerakning);
                }
            }
        }
        /// <summary>
        /// Opens the capital spec for viewing only. Nothing is saved, recalculated or reloaded
        /// after it closes.
        /// </summary>
        private void Kapital_Click(object sender, RoutedEventArgs e)
        {
            // Kapital
            SkatteberakningDialogs.SpecKapital AnyDialog = new SkatteberakningDialogs.SpecKapital(this);
            AnyDialog.Initialize(IsAuto, TypeOfBerakning);
            AnyDialog.ShowDialog();
        }
        private void Jobbskatteavdrag_Click(object sender, RoutedEventArgs e)
        {
            // Jobbskatte avdrag
            if (WinSkattMain.Instance.AnyForm.FormExist(102))
            {
                WinSkattDialogs.JobbSkatteAvdrag.Open(true, controlsEnabled, TypeOfBerakning);
                
            }
            else
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Specifikationen kan bara visas om man har blanketten Inkomstdeklaration 1.");
            }
            if (!WinSkattDialogs.JobbSkatteAvdrag.Cancel)
            {
                if (controlsEnabled)
                {
                    ProcessDialog();
                    if (Skatteberakning.Instance != null)
                    {
                        Skatteberakning.Instance.SumCurrentBerakning(false);            // Don't run back specific part before it's fix
                    }
                    else
                    {
                        Skatteberakning.CreateBerakning(102);
                    }
                    Initialize(controlsEnabled, TypeOfBerakning);
                }
            }
        }
        /// <summary>
        /// Opens the pension-fee spec with IsAuto. On confirmation it saves, recalculates and
        /// reloads, without checking controlsEnabled.
        /// </summary>
        private void Pensionsavgift_Click(object sender, RoutedEventArgs e)
        {
            // Pensionsavgift
            SkatteberakningDialogs.Pensionsavgift AnyDialog = new SkatteberakningDialogs.Pensionsavgift(this);
            AnyDialog.Initialize(IsAuto, TypeOfBerakning);
            AnyDialog.ShowDialog();
            if (!SkatteberakningDialogs.Pensionsavgift.Cancel)
            {
                ProcessDialog();
                if (Skatteberakning.Instance != null)
                {
                    Skatteberakning.Instance.SumCurrentBerakning(false);            // Don't run back specific part before it's fix
                }
                else
                {
                    Skatteberakning.CreateBerakning(102);
                }
                Initialize(controlsEnabled, TypeOfBerakning);
            }
        }
        /// <summary>
        /// Opens the sea-income spec. On confirmation it saves, recalculates and reloads, without
        /// checking controlsEnabled.
        /// </summary>
        private void Sjoinkomst_Click(object sender, RoutedEventArgs e)
        {
            // Sjöinkomst
            SjoInkomst AnyDialog = new SjoInkomst(this);
            AnyDialog.Initialize(TypeOfBerakning);
            AnyDialog.ShowDialog();
            if (!SjoInkomst.Cancel)
            {
                ProcessDialog();
                if (Skatteberakning.Instance != null)
                {
                    Skatteberakning.Instance.SumCurrentBerakning(false);            // Don't run back specific part before it's fix
                }
                else
                {
                    Skatteberakning.CreateBerakning(102);
                }
                Initialize(controlsEnabled, TypeOfBerakning);
            }
        }
        /// <summary>
        /// Opens the property-fee spec. On confirmation it saves, recalculates and reloads, without
        /// checking controlsEnabled.
        /// </summary>
        private void Fastighetsavgift_Click(object sender, RoutedEventArgs e)
        {
            // Fastighetsavgift
            BegrforFastighetsavgifdt AnyDialog = new BegrforFastighetsavgifdt(this);
            AnyDialog.Initialize(TypeOfBerakning);
            AnyDialog.ShowDialog();
            if (!BegrforFastighetsavgifdt.Cancel)
            {
                ProcessDialog();
                if (Skatteberakning.Instance != null)
                {
                    Skatteberakning.Instance.SumCurrentBerakning(false);            // Don't run back specific part before it's fix
                }
                else
                {
                    Skatteberakning.CreateBerakning(102);
                }
                Initialize(controlsEnabled, TypeOfBerakning);
            }
        }
        #endregion
        /// <summary>
        /// Marks the dialog as cancelled and closes it. WindowClosed then detaches the text-box
        /// events.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }
        /// <summary>
        /// Marks the dialog as accepted and closes it. No fields are written here.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
           
            Cancel = false;
            Close();
        }

    }
}
