/*
 * Shows ten property-value text boxes, loads them from one stored form chosen by a calculation
 * type, and writes the edited numbers back to that form. The caller builds the window, calls
 * Initialize to fill and enable or lock the boxes, and after the window closes reads the static
 * Cancel flag to learn whether Ok was pressed. ProcessDialog uses the same type-to-field mapping
 * as Initialize to store the values. The constructor and WindowClosed pair up the zoom manager,
 * and SetupEvents and WindowClosed pair up the text box events. Cancel is static, so every
 * instance shares it, and the constructor resets it to true.
 */
using System.Windows.Input;
using WinSkattDialogs;
using WinSkattMainClass;
using System;
using System.Windows;
using CommonWinSkattFunctions;
using CoreCommonTypes;

namespace SkatteberakningDialogs
{
    /// <summary> 
    /// Interaction logic for Fastighetsskatt.xaml 
    /// </summary> 
    public partial class Fastighetsskatt : System.Windows.Window
    {
        // Used outside dialog to set what the user chooses
        public static bool Cancel = true;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tmpWindow"></param>
        public Fastighetsskatt(Window tmpWindow)
        {
            // Required to initialize variables
            this.InitializeComponent();

            // Inset window in parent
            Top = tmpWindow.Top + tmpWindow.ActualHeight / 2 - 254.2;
            // The dialog's top-left corner is placed at the parent's centre minus fixed offsets.
            // For example, a parent with Top 100 and ActualHeight 800 gives Top = 100 + 400 -
            // 254.2 = 245.8. A parent with Left 50 and ActualWidth 1000 gives Left = 50 + 500 -
            // 194.2 = 355.8. ActualHeight and ActualWidth are used, so the parent must already be
            // laid out for the result to be centred.
            Left = tmpWindow.Left + tmpWindow.ActualWidth / 2 - 194.2;

            // Adds zoom manager functionality for this window
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            
            // Set default value
            Cancel = true;

        }

        /// <summary>
        /// On window loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Add this dialog to be intialized
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Initialized
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowInitialized(object sender, EventArgs e)
        {
            // Make this form always be the top window
            if ( WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0 )
                Owner = WinSkattMain.Instance.SkatteBerakning;
            else
                Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count-1];

        }

        /// <summary>
        /// Closing window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowClosed(object sender, EventArgs e)
        {
            // Remove key events
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Lokaler);
            // The same ten boxes that SetupEvents registers are cleared here, one call per box. A
            // box added to or removed from one list must change in the other too, or its handlers
            // are left attached after the window closes.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Industrienhet);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Elproduktion);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Smahus_hel_avgift);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Smahus_halv_avgift);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Tomt_smahus);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Tomt_hyreshus);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Hyreshus_bostader_hel);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Hyreshus_bostager_halv);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Elproduktionsenhet);

            // Clean up zoom manager for this window
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);

        }

        /// <summary>
        /// Initialize datalist with stored node values
        /// </summary>
        /// <param name="enableControls"></param>
        public void Initialize(bool enableControls, int typeOfBerakning)
        {
            // When the boxes will be editable, focus starts on the first value field. Otherwise it
            // goes to the Ok button, because SetupEvents is about to disable every text box and a
            // disabled box cannot hold focus.
            if (enableControls) {                
                Smahus_hel_avgift.Focus();
            } else {
                Ok_Button.Focus();
            }
            // Events are registered and IsEnabled is set before any value is loaded, so the boxes
            // are locked or unlocked whichever branch of the switch below runs.
            SetupEvents(enableControls);

            // Each case reads one stored form, and ProcessDialog must use the same case-to-field
            // mapping. A type with no case, such as 0 or 9, loads nothing and leaves every box and
            // label at its XAML content. Unlike cases 1 and 2, cases 3 to 8 change nothing at all
            // when their form does not exist.
            switch (typeOfBerakning)
            {
	            // Every field id here starts with the digits of the form number checked by
	            // FormExist, so 935 leads to ids such as 935000016. The guard keeps GetField from
	            // being called on a form that has not been created.
	            case 3: //Prod 2011                   
                    if (WinSkattMain.Instance.AnyForm.FormExist(935)) {   
                        // The heading is set only inside the guard. If form 935 is missing, the
                        // heading keeps its XAML text.
                        Run_fastigheter.Text                =  "Fastigheter som ägdes 1 jan 2017";
                        // Each stored value is passed through FormatInput before it becomes the
                        // box text. ProcessDialog turns that text back with StringToDouble, so the
                        // two conversions form the round trip for every field.
                        Lokaler.Text                        =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000016));
                        Industrienhet.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000006));
                        Elproduktion.Text                   =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000012));
                        Smahus_hel_avgift.Text              =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000002));
                        Smahus_halv_avgift.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000009));
                        Tomt_smahus.Text                    =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000003));
                        Tomt_hyreshus.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000014));
                        Hyreshus_bostader_hel.Text          =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000004));
                        Hyreshus_bostager_halv.Text         =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000005));
                        Elproduktionsenhet.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000008));
                    }
	                break;
	            // Same layout as case 3 with form 937, the same field suffixes for every box, and
	            // a different heading text.
	            case 4: //Prod 2012                   
                    if (WinSkattMain.Instance.AnyForm.FormExist(937)) {   
                        Run_fastigheter.Text                =  "Fastigheter som ägdes 1 jan 2018";
                        Lokaler.Text                        =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000016));
                        Industrienhet.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000006));
                        Elproduktion.Text                   =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000012));
                        Smahus_hel_avgift.Text              =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000002));
                        Smahus_halv_avgift.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000009));
                        Tomt_smahus.Text                    =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000003));
                        Tomt_hyreshus.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000014));
                        Hyreshus_bostader_hel.Text          =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000004));
                        Hyreshus_bostager_halv.Text         =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000005));
                        Elproduktionsenhet.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000008));
                    }
	                break;
                // Uses the same suffixes as case 3 except Elproduktionsenhet, which reads suffix
                // 000001 here instead of 000008. ProcessDialog case 5 writes to that same field,
                // so the mapping stays consistent in both directions.
                case 5: //Vindkraft 2011
                    if (WinSkattMain.Instance.AnyForm.FormExist(939)) {
                        Run_fastigheter.Text                =  "Fastigheter som ägdes 1 jan 2017";
                        Lokaler.Text                        =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000016));
                        Industrienhet.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000006));
                        Elproduktion.Text                   =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000012));
                        Smahus_hel_avgift.Text              =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000002));
                        Smahus_halv_avgift.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000009));
                        Tomt_smahus.Text                    =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000003));
                        Tomt_hyreshus.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000014));
                        Hyreshus_bostader_hel.Text          =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000004));
                        Hyreshus_bostager_halv.Text         =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000005));
                        // This is the one line where the field id differs in pattern from cases 3
                        // and 4. Any change to it must be mirrored in ProcessDialog case 5.
                        Elproduktionsenhet.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000001));
                    }
                    break;
                // Mirrors case 5 for form 941, including suffix 000001 for Elproduktionsenhet,
                // which ProcessDialog case 6 also uses.
                case 6: //Vindkraft 2012                   
                    if (WinSkattMain.Instance.AnyForm.FormExist(941)) {   
                        Run_fastigheter.Text                =  "Fastigheter som ägdes 1 jan 2018";
                        Lokaler.Text                        =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000016));
                        Industrienhet.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000006));
                        Elproduktion.Text                   =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000012));
                        Smahus_hel_avgift.Text              =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000002));
                        Smahus_halv_avgift.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000009));
                        Tomt_smahus.Text                    =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000003));
                        Tomt_hyreshus.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000014));
                        Hyreshus_bostader_hel.Text          =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000004));
                        Hyreshus_bostager_halv.Text         =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000005));
                        Elproduktionsenhet.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000001));
                    }
	                break;

                // Unlike cases 3 to 8, this case clears the heading and relabels two captions
                // before the form check. The captions change even when form 931 does not exist.
                // The field ids follow a different numbering than the 93x000nnn cases, for example
                // 931010029 for Lokaler.
                case 1: //Prod
                    Run_fastigheter.Text    =  "";
                    // Industri_Text and Vatten_Text are changed only in cases 1 and 2. The other
                    // cases keep whatever captions the XAML defines.
                    Industri_Text.Text      =  "Industrienhet\nvärmekraftverk 0,5%";
                    Vatten_Text.Text        =  "Elproduktionsenhet\nvattenkraftverk 2,2%";
                    if (WinSkattMain.Instance.AnyForm.FormExist(931)) {   
                        Lokaler.Text                        =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010029));
                        Industrienhet.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010028));
                        Elproduktion.Text                   =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010031));
                        Smahus_hel_avgift.Text              =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010002));
                        Smahus_halv_avgift.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010009));
                        Tomt_smahus.Text                    =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010030));
                        Tomt_hyreshus.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010018));
                        Hyreshus_bostader_hel.Text          =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010019));
                        Hyreshus_bostager_halv.Text         =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010020));
                        Elproduktionsenhet.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010008));
                    }
                    break;

                // Same as case 1 with form 933 and the same 010-based suffixes. The headings and
                // captions are again set whether or not the form exists.
                case 2: //Vindkraft
                    Run_fastigheter.Text    =  "";
                    Industri_Text.Text      =  "Industrienhet\nvärmekraftverk 0,5%";
                    Vatten_Text.Text        =  "Elproduktionsenhet\nvattenkraftverk 2,2%";
                    if (WinSkattMain.Instance.AnyForm.FormExist(933)) {   
                        Lokaler.Text                        =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010029));
                        Industrienhet.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010028));
                        Elproduktion.Text                   =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010031));
                        Smahus_hel_avgift.Text              =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010002));
                        Smahus_halv_avgift.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010009));
                        Tomt_smahus.Text                    =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010030));
                        Tomt_hyreshus.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010018));
                        Hyreshus_bostader_hel.Text          =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010019));
                        Hyreshus_bostager_halv.Text         =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010020));
                        Elproduktionsenhet.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010008));
                    }
	                break;

                // Form 370 uses its own suffix set, 000060 to 000068, plus 000170 for
                // Tomt_hyreshus, which does not follow the run of the other nine. The same ids
                // appear in ProcessDialog case 7.
                case 7: //Upply Prod 2011
                    if (WinSkattMain.Instance.AnyForm.FormExist(370)) {
                        Run_fastigheter.Text                =  "Fastigheter som ägdes 1 jan 2017";
                        Lokaler.Text                        =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000065));
                        Industrienhet.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000066));
                        Elproduktion.Text                   =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000068));
                        Smahus_hel_avgift.Text              =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000060));
                        Smahus_halv_avgift.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000061));
                        Tomt_smahus.Text                    =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000062));
                        Tomt_hyreshus.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000170));
                        Hyreshus_bostader_hel.Text          =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000063));
                        Hyreshus_bostager_halv.Text         =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000064));
                        Elproduktionsenhet.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000067));
                    }
	                break;
	            // Same suffixes as case 7, applied to form 375, with a different heading text.
	            case 8: //Upply Prod 2012                   
                    if (WinSkattMain.Instance.AnyForm.FormExist(375)) {
                        Run_fastigheter.Text                =  "Fastigheter som ägdes 1 jan 2018";
                        Lokaler.Text                        =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000065));
                        Industrienhet.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000066));
                        Elproduktion.Text                   =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000068));
                        Smahus_hel_avgift.Text              =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000060));
                        Smahus_halv_avgift.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000061));
                        Tomt_smahus.Text                    =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000062));
                        Tomt_hyreshus.Text                  =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000170));
                        Hyreshus_bostader_hel.Text          =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000063));
                        Hyreshus_bostager_halv.Text         =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000064));
                        Elproduktionsenhet.Text             =  WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000067));
                    }
	                break;
            }
        }

        /// <summary>
        /// Process data in dialog
        /// </summary>
        public void ProcessDialog(int typeOfBerakning)
        {
            // Writes the box contents back using exactly the ids Initialize read for the same
            // type. This method does not look at Cancel or at whether the boxes were enabled, so
            // the caller decides whether it runs at all. An unknown type writes nothing.
            switch (typeOfBerakning)
            {
                case 3: //Prod 2011                   
                    // If the form does not exist, no field is written and the typed values are
                    // dropped.
                    if (WinSkattMain.Instance.AnyForm.FormExist(935))
                    {
                        // Every box is converted with StringToDouble and stored, including boxes
                        // the user never touched. Even a read-only dialog therefore rewrites all
                        // ten fields with their round-tripped values.
                        WinSkattMain.Instance.AnyForm.SetField(935000016, FormatString.StringToDouble(Lokaler.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935000006, FormatString.StringToDouble(Industrienhet.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935000012, FormatString.StringToDouble(Elproduktion.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935000002, FormatString.StringToDouble(Smahus_hel_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935000009, FormatString.StringToDouble(Smahus_halv_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935000003, FormatString.StringToDouble(Tomt_smahus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935000014, FormatString.StringToDouble(Tomt_hyreshus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935000004, FormatString.StringToDouble(Hyreshus_bostader_hel.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935000005, FormatString.StringToDouble(Hyreshus_bostager_halv.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935000008, FormatString.StringToDouble(Elproduktionsenhet.Text));
                    }
                    break;
                case 4: //Prod 2012                   
                    if (WinSkattMain.Instance.AnyForm.FormExist(937))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(937000016, FormatString.StringToDouble(Lokaler.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937000006, FormatString.StringToDouble(Industrienhet.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937000012, FormatString.StringToDouble(Elproduktion.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937000002, FormatString.StringToDouble(Smahus_hel_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937000009, FormatString.StringToDouble(Smahus_halv_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937000003, FormatString.StringToDouble(Tomt_smahus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937000014, FormatString.StringToDouble(Tomt_hyreshus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937000004, FormatString.StringToDouble(Hyreshus_bostader_hel.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937000005, FormatString.StringToDouble(Hyreshus_bostager_halv.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937000008, FormatString.StringToDouble(Elproduktionsenhet.Text));
                    }
                    break;
                // Elproduktionsenhet is written to suffix 000001, matching the field Initialize
                // case 5 read, not 000008 as in cases 3 and 4.
                case 5: //Vindkraft 2011
                    if (WinSkattMain.Instance.AnyForm.FormExist(939))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(939000016, FormatString.StringToDouble(Lokaler.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939000006, FormatString.StringToDouble(Industrienhet.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939000012, FormatString.StringToDouble(Elproduktion.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939000002, FormatString.StringToDouble(Smahus_hel_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939000009, FormatString.StringToDouble(Smahus_halv_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939000003, FormatString.StringToDouble(Tomt_smahus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939000014, FormatString.StringToDouble(Tomt_hyreshus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939000004, FormatString.StringToDouble(Hyreshus_bostader_hel.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939000005, FormatString.StringToDouble(Hyreshus_bostager_halv.Text));
                        // Must stay paired with the 939000001 read in Initialize, or the value
                        // shown and the value saved would come from different fields.
                        WinSkattMain.Instance.AnyForm.SetField(939000001, FormatString.StringToDouble(Elproduktionsenhet.Text));
                    }
                    break;
                case 6: //Vindkraft 2012                   
                    if (WinSkattMain.Instance.AnyForm.FormExist(941))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(941000016, FormatString.StringToDouble(Lokaler.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941000006, FormatString.StringToDouble(Industrienhet.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941000012, FormatString.StringToDouble(Elproduktion.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941000002, FormatString.StringToDouble(Smahus_hel_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941000009, FormatString.StringToDouble(Smahus_halv_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941000003, FormatString.StringToDouble(Tomt_smahus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941000014, FormatString.StringToDouble(Tomt_hyreshus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941000004, FormatString.StringToDouble(Hyreshus_bostader_hel.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941000005, FormatString.StringToDouble(Hyreshus_bostager_halv.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941000001, FormatString.StringToDouble(Elproduktionsenhet.Text));
                    }
                    break;

                // Uses the 931010nnn ids from Initialize case 1. This branch changes no labels,
                // since those affected only the display.
                case 1: //Prod
                    if (WinSkattMain.Instance.AnyForm.FormExist(931))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(931010029, FormatString.StringToDouble(Lokaler.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931010028, FormatString.StringToDouble(Industrienhet.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931010031, FormatString.StringToDouble(Elproduktion.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931010002, FormatString.StringToDouble(Smahus_hel_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931010009, FormatString.StringToDouble(Smahus_halv_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931010030, FormatString.StringToDouble(Tomt_smahus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931010018, FormatString.StringToDouble(Tomt_hyreshus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931010019, FormatString.StringToDouble(Hyreshus_bostader_hel.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931010020, FormatString.StringToDouble(Hyreshus_bostager_halv.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931010008, FormatString.StringToDouble(Elproduktionsenhet.Text));
                    }
                    break;

                case 2: //Vindkraft
                    if (WinSkattMain.Instance.AnyForm.FormExist(933))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(933010029, FormatString.StringToDouble(Lokaler.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933010028, FormatString.StringToDouble(Industrienhet.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933010031, FormatString.StringToDouble(Elproduktion.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933010002, FormatString.StringToDouble(Smahus_hel_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933010009, FormatString.StringToDouble(Smahus_halv_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933010030, FormatString.StringToDouble(Tomt_smahus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933010018, FormatString.StringToDouble(Tomt_hyreshus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933010019, FormatString.StringToDouble(Hyreshus_bostader_hel.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933010020, FormatString.StringToDouble(Hyreshus_bostager_halv.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933010008, FormatString.StringToDouble(Elproduktionsenhet.Text));
                    }
                    break;

                // Writes form 370 with the same ten ids read in Initialize case 7, including
                // 370000170 for Tomt_hyreshus.
                case 7: //Upply Prod 2011
                    if (WinSkattMain.Instance.AnyForm.FormExist(370))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(370000065, FormatString.StringToDouble(Lokaler.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000066, FormatString.StringToDouble(Industrienhet.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000068, FormatString.StringToDouble(Elproduktion.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000060, FormatString.StringToDouble(Smahus_hel_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000061, FormatString.StringToDouble(Smahus_halv_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000062, FormatString.StringToDouble(Tomt_smahus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000170, FormatString.StringToDouble(Tomt_hyreshus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000063, FormatString.StringToDouble(Hyreshus_bostader_hel.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000064, FormatString.StringToDouble(Hyreshus_bostager_halv.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000067, FormatString.StringToDouble(Elproduktionsenhet.Text));
                    }
                    break;
                // Mirrors case 7 for form 375, including 375000170 for Tomt_hyreshus.
                case 8: //Upply Prod 2012                   
                    if (WinSkattMain.Instance.AnyForm.FormExist(375))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(375000065, FormatString.StringToDouble(Lokaler.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000066, FormatString.StringToDouble(Industrienhet.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000068, FormatString.StringToDouble(Elproduktion.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000060, FormatString.StringToDouble(Smahus_hel_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000061, FormatString.StringToDouble(Smahus_halv_avgift.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000062, FormatString.StringToDouble(Tomt_smahus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000170, FormatString.StringToDouble(Tomt_hyreshus.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000063, FormatString.StringToDouble(Hyreshus_bostader_hel.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000064, FormatString.StringToDouble(Hyreshus_bostager_halv.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000067, FormatString.StringToDouble(Elproduktionsenhet.Text));
                    }
                    break;
            }

        }

        #region edit
        /// <summary>
        /// Reaction to certain keys being pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Return, Up and Down are handled. Every other key is left unhandled and reaches
            // the text box as normal input.
            switch (e.Key)
            {
                // Return moves focus to the next control in LayoutRoot. Setting Handled stops the
                // key from also being processed by the text box.
                case Key.Return: GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children); e.Handled = true; break;
                // Up moves to the previous control through the limited navigation helper, so arrow
                // keys step between fields instead of moving the caret.
                case Key.Up: GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, System.Windows.Input.FocusNavigationDirection.Previous); e.Handled = true; break;
                // Down is the forward counterpart of Up and uses the limited helper's default
                // direction.
                case Key.Down: GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children); e.Handled = true; break;
            }
        }

        /// <summary>
        /// Disables or enables row edit
        /// </summary>
        /// <param name="enableControls"></param>
        private void SetupEvents(bool enableControls)
        {
            // Setup the navigation events for the dialog, needed so they can be cleared regardless if they are used or not
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Lokaler);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Industrienhet);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Elproduktion);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Smahus_hel_avgift);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Smahus_halv_avgift);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Tomt_smahus);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Tomt_hyreshus);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Hyreshus_bostader_hel);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Hyreshus_bostager_halv);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Elproduktionsenhet);
            // Enables or disables controls
            Lokaler.IsEnabled = enableControls;
            // All ten boxes get the same state. Passing false gives a read-only view whose values
            // can still be confirmed with Ok, and ProcessDialog will still write them back.
            Industrienhet.IsEnabled = enableControls;
            Elproduktion.IsEnabled = enableControls;
            Smahus_hel_avgift.IsEnabled = enableControls;
            Smahus_halv_avgift.IsEnabled = enableControls;
            Tomt_smahus.IsEnabled = enableControls;
            Tomt_hyreshus.IsEnabled = enableControls;
            Hyreshus_bostader_hel.IsEnabled = enableControls;
            Hyreshus_bostager_halv.IsEnabled = enableControls;
            Elproduktionsenhet.IsEnabled = enableControls;
        }
        #endregion

        /// <summary>
        /// Cancel button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // The flag is set to true explicitly, even though the constructor already sets that
            // default. Closing from the title bar skips this handler and still leaves Cancel at
            // true.
            Cancel = true;
            Close();
        }


        /// <summary>
        /// Ok button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ok(object sender, RoutedEventArgs e)
        {
            // Ok is the only path that sets Cancel to false. It does so before Close, so code that
            // checks the flag once the window has closed sees the confirmation. The flag is static
            // and shared, so a later dialog's constructor resets it.
            Cancel = false;
            Close();
        }
    }
}
