/*
 * Loads a group of rate, percentage and date values from one of several forms in
 * WinSkattMain.Instance.AnyForm into this WPF window, and writes the edited values back.
 * Initialize fills the controls and hooks the shared text-box behaviour. ProcessDialog writes the
 * controls back to the same form and field ids. Both methods pick these ids from the same
 * typeOfBerakning code, so the two switches must be kept in step case by case. The Ok and Avbryt
 * handlers only set the static Cancel flag and close, leaving the choice of calling ProcessDialog
 * to whoever reads Cancel. Closing the window unhooks the text-box events and the zoom
 * registration made by the constructor and SetupEvents.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;
using WinSkattDialogs;

namespace SkatteberakningDialogs
{
    public partial class Ranta : Window
    {

        /// <summary>
        /// Static, so one flag is shared by every Ranta instance and stays readable after the
        /// window has closed. The constructor resets it to true and only the Ok handler sets it
        /// false, so closing the window any other way, by Avbryt or by the title bar, leaves it
        /// true.
        /// </summary>
        public static bool Cancel = true;

        /// <summary>
        /// tmpWindow is used only to centre the dialog. The Owner is chosen separately in
        /// WindowInitialized, not from this argument.
        /// </summary>
        public Ranta(Window tmpWindow)
        {
            // Must come first, because the named text boxes used by every other method exist only
            // after this call.
            InitializeComponent();

            // Centres the dialog over tmpWindow using a fixed height of 285 and width of 464
            // rather than the dialog's own size, which has not been measured yet. Example: a
            // parent Top of 100 and ActualHeight of 700 give 100 + (350 − 142.5) = 307.5.
            Top = tmpWindow.Top + ((tmpWindow.ActualHeight / 2) - (285 / 2.0));
            // 464 / 2 is integer division, but 464 is even, so it is exactly 232. Example: a
            // parent Left of 50 and ActualWidth of 1000 give 50 + (500 − 232) = 318. An odd width
            // here would drop the half unit, unlike the height line, which divides by 2.0.
            Left = tmpWindow.Left + ((tmpWindow.ActualWidth / 2) - (464 / 2));
            // Registers this window with the shared zoom manager singleton. WindowClosed calls
            // Deinitialize with the same window, so the two calls must stay paired.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Resets the shared flag for this showing, since an earlier Ranta may have left it
            // false after Ok.
            Cancel = true;
        }

        /// <summary>
        /// Runs on the Loaded event, after layout, and hands the window to the shared
        /// dialog-initialize manager.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Chooses the Owner from WinSkattMain.Instance.SkatteBerakning. If that window owns no
        /// windows yet, it becomes the owner directly. Otherwise the last entry of its
        /// OwnedWindows, at index Count − 1, is the owner, so a Ranta opened over another dialog is
        /// owned by that dialog. Example: with two owned windows, the owner becomes
        /// OwnedWindows[1].
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMain.Instance.SkatteBerakning;
            }
            else
            {
                Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
            }
        }

        /// <summary>
        /// Undoes what was attached for this dialog. The seven text boxes cleared here are the same
        /// seven hooked in SetupEvents, and the zoom registration is the one made in the
        /// constructor. A text box added to SetupEvents needs a matching line here.
        /// </summary>
        private void WindowClosed(object sender, EventArgs e)
        {
            // Clear events
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(BasrantaDatum);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(BasrantaAndrad);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Beslutsdatum);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Betalningsdag);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Intaksranta);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(BasrantaProcent);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(BasrantaAndradProcent);

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Fills every control from the form selected by typeOfBerakning. It must run before the
        /// user edits, because it also hooks the text-box events through SetupEvents. Each case
        /// first checks FormExist for its form number. If that form is missing, or the code is not
        /// 1 to 8, the controls keep whatever they held before, and only the steps after the switch
        /// run.
        /// </summary>
        public void Initialize(Int32 typeOfBerakning)
        {
            // Scratch outputs for Date.SplitDates, reused for all four date fields within a case.
            string year, day, month;

            // They must be definitely assigned before they can be passed by ref, as C# requires.
            year = day = month = "";

            // Hooked before the fields are filled, so the text assignments below already happen
            // with the shared text-box handlers attached.
            SetupEvents();

            // Each case reads the same nine values from a different form with its own field ids.
            // ProcessDialog writes to exactly these ids for the same code, so a change on one side
            // needs the same change on the other.
            switch (typeOfBerakning)
            {
                // 3: Slutlig K10
                case 3:
                    // Nothing is read when form 935 is missing, so the controls stay unchanged.
                    if (WinSkattMain.Instance.AnyForm.FormExist(935, 1))
                    {
                        // A button is checked only when its stored value is exactly 1; any other
                        // value, including 0, leaves it unchecked. The auto and manual states come
                        // from two separate fields here, so they are not forced to be opposites.
                        BeraknasAuto.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(935005112, 1) == 1) ? true : false;
                        BeraknasManuellt.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(935005111, 1) == 1) ? true : false;
                        // GetXField returns the stored text. Only an 8-character value is
                        // reformatted below; anything else, such as empty text, "0" or text that
                        // already has hyphens, is shown as stored.
                        BasrantaDatum.Text = WinSkattMain.Instance.AnyForm.GetXField(935005001, 1);
                        if (BasrantaDatum.Text.Length == 8)
                        {
                            // SplitDates fills year, day and month from the 8-character text, and
                            // the parts are joined with hyphens in that variable order, turning an
                            // 8-character value into a 10-character one.
                            Date.SplitDates(BasrantaDatum.Text, ref year, ref day, ref month);
                            BasrantaDatum.Text = year + "-" + day + "-" + month;
                        }
                        // Numeric fields are read with GetField and formatted for display with
                        // FormatInput. ProcessDialog parses them back with
                        // FormatString.StringToDouble.
                        BasrantaProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935005002, 1));
                        BasrantaAndrad.Text = WinSkattMain.Instance.AnyForm.GetXField(935005003, 1);
                        if (BasrantaAndrad.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaAndrad.Text, ref year, ref day, ref month);
                            BasrantaAndrad.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaAndradProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935005004, 1));
                        Beslutsdatum.Text = WinSkattMain.Instance.AnyForm.GetXField(935005005, 1);
                        if (Beslutsdatum.Text.Length == 8)
                        {
                            Date.SplitDates(Beslutsdatum.Text, ref year, ref day, ref month);
                            Beslutsdatum.Text = year + "-" + day + "-" + month;
                        }
                        // Betalningsdag is loaded from its own stored field here. It is
                        // recalculated from Beslutsdatum only when that box loses focus.
                        Betalningsdag.Text = WinSkattMain.Instance.AnyForm.GetXField(935005006, 1);
                        if (Betalningsdag.Text.Length == 8)
                        {
                            Date.SplitDates(Betalningsdag.Text, ref year, ref day, ref month);
                            Betalningsdag.Text = year + "-" + day + "-" + month;
                        }
                        // The interest value uses FormatInput with a second argument of true,
                        // unlike the two percentages. The box is disabled after the switch, so the
                        // value is for display, although ProcessDialog still writes its text back.
                        Intaksranta.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935005007, 1), true);

                        // The IR label depends on a flag in a second form, 905, not in the form
                        // read above. If that form is missing, the label keeps its previous text.
                        // A flag of 1 shows "Intäktsränta"; any other value shows "Kostnadsränta".
                        if (WinSkattMain.Instance.AnyForm.FormExist(905, 1))
                        {
                            if (WinSkattMain.Instance.AnyForm.GetField(905005114, 1) == 1)
                            {
                                IR.Text = "Intäktsränta";
                            }
                            else
                            {
                                IR.Text = "Kostnadsränta";
                            }
                        }
                    }
                    break;
                // 4: Slutlig K10 EF
                case 4:
                    // Same steps as case 3, with form 937 for the values and form 915 for the
                    // label flag.
                    if (WinSkattMain.Instance.AnyForm.FormExist(937, 1))
                    {
                        BeraknasAuto.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(937005112, 1) == 1) ? true : false;
                        BeraknasManuellt.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(937005111, 1) == 1) ? true : false;
                        BasrantaDatum.Text = WinSkattMain.Instance.AnyForm.GetXField(937005001, 1);
                        if (BasrantaDatum.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaDatum.Text, ref year, ref day, ref month);
                            BasrantaDatum.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937005002, 1));
                        BasrantaAndrad.Text = WinSkattMain.Instance.AnyForm.GetXField(937005003, 1);
                        if (BasrantaAndrad.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaAndrad.Text, ref year, ref day, ref month);
                            BasrantaAndrad.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaAndradProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937005004, 1));
                        Beslutsdatum.Text = WinSkattMain.Instance.AnyForm.GetXField(937005005, 1);
                        if (Beslutsdatum.Text.Length == 8)
                        {
                            Date.SplitDates(Beslutsdatum.Text, ref year, ref day, ref month);
                            Beslutsdatum.Text = year + "-" + day + "-" + month;
                        }
                        Betalningsdag.Text = WinSkattMain.Instance.AnyForm.GetXField(937005006, 1);
                        if (Betalningsdag.Text.Length == 8)
                        {
                            Date.SplitDates(Betalningsdag.Text, ref year, ref day, ref month);
                            Betalningsdag.Text = year + "-" + day + "-" + month;
                        }
                        Intaksranta.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937005007, 1), true);

                        if (WinSkattMain.Instance.AnyForm.FormExist(915, 1))
                        {
                            if (WinSkattMain.Instance.AnyForm.GetField(915005114, 1) == 1)
                            {
                                IR.Text = "Intäktsränta";
                            }
                            else
                            {
                                IR.Text = "Kostnadsränta";
                            }
                        }
                    }
                    break;
                // 5: Slutlig K10 AB
                case 5:
                    // Same steps as case 3, with form 939 for the values and form 920 for the
                    // label flag.
                    if (WinSkattMain.Instance.AnyForm.FormExist(939, 1))
                    {
                        BeraknasAuto.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(939005112, 1) == 1) ? true : false;
                        BeraknasManuellt.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(939005111, 1) == 1) ? true : false;
                        BasrantaDatum.Text = WinSkattMain.Instance.AnyForm.GetXField(939005001, 1);
                        if (BasrantaDatum.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaDatum.Text, ref year, ref day, ref month);
                            BasrantaDatum.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939005002, 1));
                        BasrantaAndrad.Text = WinSkattMain.Instance.AnyForm.GetXField(939005003, 1);
                        if (BasrantaAndrad.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaAndrad.Text, ref year, ref day, ref month);
                            BasrantaAndrad.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaAndradProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939005004, 1));
                        Beslutsdatum.Text = WinSkattMain.Instance.AnyForm.GetXField(939005005, 1);
                        if (Beslutsdatum.Text.Length == 8)
                        {
                            Date.SplitDates(Beslutsdatum.Text, ref year, ref day, ref month);
                            Beslutsdatum.Text = year + "-" + day + "-" + month;
                        }
                        Betalningsdag.Text = WinSkattMain.Instance.AnyForm.GetXField(939005006, 1);
                        if (Betalningsdag.Text.Length == 8)
                        {
                            Date.SplitDates(Betalningsdag.Text, ref year, ref day, ref month);
                            Betalningsdag.Text = year + "-" + day + "-" + month;
                        }
                        Intaksranta.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939005007, 1), true);

                        if (WinSkattMain.Instance.AnyForm.FormExist(920, 1))
                        {
                            if (WinSkattMain.Instance.AnyForm.GetField(920005114, 1) == 1)
                            {
                                IR.Text = "Intäktsränta";
                            }
                            else
                            {
                                IR.Text = "Kostnadsränta";
                            }
                        }
                    }
                    break;
                // 6: Slutlig K10 HB/KB
                case 6:
                    // Same steps as case 3, with form 941 for the values and form 925 for the
                    // label flag.
                    if (WinSkattMain.Instance.AnyForm.FormExist(941, 1))
                    {
                        BeraknasAuto.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(941005112, 1) == 1) ? true : false;
                        BeraknasManuellt.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(941005111, 1) == 1) ? true : false;
                        BasrantaDatum.Text = WinSkattMain.Instance.AnyForm.GetXField(941005001, 1);
                        if (BasrantaDatum.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaDatum.Text, ref year, ref day, ref month);
                            BasrantaDatum.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941005002, 1));
                        BasrantaAndrad.Text = WinSkattMain.Instance.AnyForm.GetXField(941005003, 1);
                        if (BasrantaAndrad.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaAndrad.Text, ref year, ref day, ref month);
                            BasrantaAndrad.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaAndradProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941005004, 1));
                        Beslutsdatum.Text = WinSkattMain.Instance.AnyForm.GetXField(941005005, 1);
                        if (Beslutsdatum.Text.Length == 8)
                        {
                            Date.SplitDates(Beslutsdatum.Text, ref year, ref day, ref month);
                            Beslutsdatum.Text = year + "-" + day + "-" + month;
                        }
                        Betalningsdag.Text = WinSkattMain.Instance.AnyForm.GetXField(941005006, 1);
                        if (Betalningsdag.Text.Length == 8)
                        {
                            Date.SplitDates(Betalningsdag.Text, ref year, ref day, ref month);
                            Betalningsdag.Text = year + "-" + day + "-" + month;
                        }
                        Intaksranta.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941005007, 1), true);

                        if (WinSkattMain.Instance.AnyForm.FormExist(925, 1))
                        {
                            if (WinSkattMain.Instance.AnyForm.GetField(925005114, 1) == 1)
                            {
                                IR.Text = "Intäktsränta";
                            }
                            else
                            {
                                IR.Text = "Kostnadsränta";
                            }
                        }
                    }
                    break;
                // 1: Skatteberäkning
                case 1:
                    // Same steps again, but the ids sit in a different block, 931025xxx, and do
                    // not follow the control order. The dates are at 010 to 013 while the two
                    // percentages are at 015 and 016, so an id cannot be inferred from its
                    // neighbour. The label flag comes from form 900.
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        BeraknasAuto.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931025112, 1) == 1) ? true : false;
                        BeraknasManuellt.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(931025111, 1) == 1) ? true : false;
                        BasrantaDatum.Text = WinSkattMain.Instance.AnyForm.GetXField(931025010, 1);
                        if (BasrantaDatum.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaDatum.Text, ref year, ref day, ref month);
                            BasrantaDatum.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025015, 1));
                        BasrantaAndrad.Text = WinSkattMain.Instance.AnyForm.GetXField(931025011, 1);
                        if (BasrantaAndrad.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaAndrad.Text, ref year, ref day, ref month);
                            BasrantaAndrad.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaAndradProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025016, 1));
                        Beslutsdatum.Text = WinSkattMain.Instance.AnyForm.GetXField(931025012, 1);
                        if (Beslutsdatum.Text.Length == 8)
                        {
                            Date.SplitDates(Beslutsdatum.Text, ref year, ref day, ref month);
                            Beslutsdatum.Text = year + "-" + day + "-" + month;
                        }
                        Betalningsdag.Text = WinSkattMain.Instance.AnyForm.GetXField(931025013, 1);
                        if (Betalningsdag.Text.Length == 8)
                        {
                            Date.SplitDates(Betalningsdag.Text, ref year, ref day, ref month);
                            Betalningsdag.Text = year + "-" + day + "-" + month;
                        }
                        Intaksranta.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025014, 1), true);

                        if (WinSkattMain.Instance.AnyForm.FormExist(900, 1))
                        {
                            if (WinSkattMain.Instance.AnyForm.GetField(900005114, 1) == 1)
                            {
                                IR.Text = "Intäktsränta";
                            }
                            else
                            {
                                IR.Text = "Kostnadsränta";
                            }
                        }
                    }
                    break;
                // 2: Skatteberäkning EF
                case 2:
                    // Same layout as case 1, with form 933 for the values and form 910 for the
                    // label flag.
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        BeraknasAuto.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(933025112, 1) == 1) ? true : false;
                        BeraknasManuellt.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(933025111, 1) == 1) ? true : false;
                        BasrantaDatum.Text = WinSkattMain.Instance.AnyForm.GetXField(933025010, 1);
                        if (BasrantaDatum.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaDatum.Text, ref year, ref day, ref month);
                            BasrantaDatum.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025015, 1));
                        BasrantaAndrad.Text = WinSkattMain.Instance.AnyForm.GetXField(933025011, 1);
                        if (BasrantaAndrad.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaAndrad.Text, ref year, ref day, ref month);
                            BasrantaAndrad.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaAndradProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025016, 1));
                        Beslutsdatum.Text = WinSkattMain.Instance.AnyForm.GetXField(933025012, 1);
                        if (Beslutsdatum.Text.Length == 8)
                        {
                            Date.SplitDates(Beslutsdatum.Text, ref year, ref day, ref month);
                            Beslutsdatum.Text = year + "-" + day + "-" + month;
                        }
                        Betalningsdag.Text = WinSkattMain.Instance.AnyForm.GetXField(933025013, 1);
                        if (Betalningsdag.Text.Length == 8)
                        {
                            Date.SplitDates(Betalningsdag.Text, ref year, ref day, ref month);
                            Betalningsdag.Text = year + "-" + day + "-" + month;
                        }
                        Intaksranta.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025014, 1), true);

                        if (WinSkattMain.Instance.AnyForm.FormExist(910, 1))
                        {
                            if (WinSkattMain.Instance.AnyForm.GetField(910005114, 1) == 1)
                            {
                                IR.Text = "Intäktsränta";
                            }
                            else
                            {
                                IR.Text = "Kostnadsränta";
                            }
                        }
                    }
                    break;
                // 7: Inkomstår prel skatteberäkning FL
                case 7:
                    // Here a single field, 370000158, drives both buttons. A value of 1 checks
                    // auto, 0 checks manual, and any other value leaves both unchecked.
                    // ProcessDialog writes only the auto state back to this field.
                    if (WinSkattMain.Instance.AnyForm.FormExist(370, 1))
                    {
                        BeraknasAuto.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(370000158, 1) == 1) ? true : false;
                        BeraknasManuellt.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(370000158, 1) == 0) ? true : false;
                        BasrantaDatum.Text = WinSkattMain.Instance.AnyForm.GetXField(370000150, 1);
                        if (BasrantaDatum.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaDatum.Text, ref year, ref day, ref month);
                            BasrantaDatum.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000155, 1));
                        BasrantaAndrad.Text = WinSkattMain.Instance.AnyForm.GetXField(370000151, 1);
                        if (BasrantaAndrad.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaAndrad.Text, ref year, ref day, ref month);
                            BasrantaAndrad.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaAndradProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000156, 1));
                        Beslutsdatum.Text = WinSkattMain.Instance.AnyForm.GetXField(370000152, 1);
                        if (Beslutsdatum.Text.Length == 8)
                        {
                            Date.SplitDates(Beslutsdatum.Text, ref year, ref day, ref month);
                            Beslutsdatum.Text = year + "-" + day + "-" + month;
                        }
                        Betalningsdag.Text = WinSkattMain.Instance.AnyForm.GetXField(370000153, 1);
                        if (Betalningsdag.Text.Length == 8)
                        {
                            Date.SplitDates(Betalningsdag.Text, ref year, ref day, ref month);
                            Betalningsdag.Text = year + "-" + day + "-" + month;
                        }
                        Intaksranta.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000157, 1), true);

                        // Unlike cases 1 to 6, the label flag is read from form 370 itself, so the
                        // label is set whenever that form exists.
                        if (WinSkattMain.Instance.AnyForm.GetField(370000160, 1) == 1)
                        {
                            IR.Text = "Intäktsränta";
                        }
                        else
                        {
                            IR.Text = "Kostnadsränta";
                        }
                    }
                    break;
                // 8: Inkomstår prel skatteberäkning KB/HB
                case 8:
                    // Same as case 7, with form 375 and its fields.
                    if (WinSkattMain.Instance.AnyForm.FormExist(375, 1))
                    {
                        // As in case 7, both buttons are derived from the one field 375000158.
                        BeraknasAuto.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(375000158, 1) == 1) ? true : false;
                        BeraknasManuellt.IsChecked = (WinSkattMain.Instance.AnyForm.GetField(375000158, 1) == 0) ? true : false;
                        BasrantaDatum.Text = WinSkattMain.Instance.AnyForm.GetXField(375000150, 1);
                        if (BasrantaDatum.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaDatum.Text, ref year, ref day, ref month);
                            BasrantaDatum.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000155, 1));
                        BasrantaAndrad.Text = WinSkattMain.Instance.AnyForm.GetXField(375000151, 1);
                        if (BasrantaAndrad.Text.Length == 8)
                        {
                            Date.SplitDates(BasrantaAndrad.Text, ref year, ref day, ref month);
                            BasrantaAndrad.Text = year + "-" + day + "-" + month;
                        }
                        BasrantaAndradProcent.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000156, 1));
                        Beslutsdatum.Text = WinSkattMain.Instance.AnyForm.GetXField(375000152, 1);
                        if (Beslutsdatum.Text.Length == 8)
                        {
                            Date.SplitDates(Beslutsdatum.Text, ref year, ref day, ref month);
                            Beslutsdatum.Text = year + "-" + day + "-" + month;
                        }
                        Betalningsdag.Text = WinSkattMain.Instance.AnyForm.GetXField(375000153, 1);
                        if (Betalningsdag.Text.Length == 8)
                        {
                            Date.SplitDates(Betalningsdag.Text, ref year, ref day, ref month);
                            Betalningsdag.Text = year + "-" + day + "-" + month;
                        }
                        Intaksranta.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000157, 1), true);

                        if (WinSkattMain.Instance.AnyForm.GetField(375000160, 1) == 1)
                        {
                            IR.Text = "Intäktsränta";
                        }
                        else
                        {
                            IR.Text = "Kostnadsränta";
                        }

                    }
                    break;
            }

            // Runs after any case, even when no form was read. A date box whose stored value came
            // back as exactly "0" is emptied so it shows blank. Only the four date boxes are
            // checked; the numeric boxes keep whatever FormatInput produced.
            if (BasrantaDatum.Text == "0")
            {
                BasrantaDatum.Text = "";
            }

            if (BasrantaAndrad.Text == "0")
            {
                BasrantaAndrad.Text = "";
            }

            if (Beslutsdatum.Text == "0")
            {
                Beslutsdatum.Text = "";
            }

            if (Betalningsdag.Text == "0")
            {
                Betalningsdag.Text = "";
            }

            // Disabled in every case, so the user cannot type into it, yet it still holds the
            // loaded value that ProcessDialog writes back.
            Intaksranta.IsEnabled = false;

            // Puts the cursor in the first date box when the dialog is ready for input.
            BasrantaDatum.Focus();
        }

        /// <summary>
        /// Writes the current control values to the same form and field ids that Initialize read
        /// for the same typeOfBerakning. It does not check Cancel itself. A missing form or an
        /// unknown code writes nothing. Date boxes are stored as their text, percentage and
        /// interest boxes are parsed with StringToDouble, and button states become 1 or 0.
        /// </summary>
        public void ProcessDialog(Int32 typeOfBerakning)
        {
            switch (typeOfBerakning)
            {
                // 3: Slutlig K10
                case 3:
                    if (WinSkattMain.Instance.AnyForm.FormExist(935, 1))
                    {
                        // IsChecked is a bool?, so comparing it with true maps both false and null
                        // to 0.
                        WinSkattMain.Instance.AnyForm.SetField(935005112, (BeraknasAuto.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(935005111, (BeraknasManuellt.IsChecked == true) ? 1 : 0, 1);
                        // The date text is stored exactly as displayed, including any hyphens
                        // Initialize inserted or the user typed; no conversion happens on this
                        // side.
                        WinSkattMain.Instance.AnyForm.SetField(935005001, BasrantaDatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(935005002, FormatString.StringToDouble(BasrantaProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(935005003, BasrantaAndrad.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(935005004, FormatString.StringToDouble(BasrantaAndradProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(935005005, Beslutsdatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(935005006, Betalningsdag.Text, 1);
                        // Because Intaksranta is disabled, this writes back the value Initialize
                        // loaded after a FormatInput and StringToDouble round trip.
                        WinSkattMain.Instance.AnyForm.SetField(935005007, FormatString.StringToDouble(Intaksranta.Text), 1);
                    }
                    break;
                // 4: Slutlig K10 EF
                case 4:
                    if (WinSkattMain.Instance.AnyForm.FormExist(937, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(937005112, (BeraknasAuto.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(937005111, (BeraknasManuellt.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(937005001, BasrantaDatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(937005002, FormatString.StringToDouble(BasrantaProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(937005003, BasrantaAndrad.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(937005004, FormatString.StringToDouble(BasrantaAndradProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(937005005, Beslutsdatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(937005006, Betalningsdag.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(937005007, FormatString.StringToDouble(Intaksranta.Text), 1);
                    }
                    break;
                // 5: Slutlig K10 AB
                case 5:
                    if (WinSkattMain.Instance.AnyForm.FormExist(939, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(939005112, (BeraknasAuto.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(939005111, (BeraknasManuellt.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(939005001, BasrantaDatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(939005002, FormatString.StringToDouble(BasrantaProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(939005003, BasrantaAndrad.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(939005004, FormatString.StringToDouble(BasrantaAndradProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(939005005, Beslutsdatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(939005006, Betalningsdag.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(939005007, FormatString.StringToDouble(Intaksranta.Text), 1);
                    }
                    break;
                // 6: Slutlig K10 HB/KB
                case 6:
                    if (WinSkattMain.Instance.AnyForm.FormExist(941, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(941005112, (BeraknasAuto.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(941005111, (BeraknasManuellt.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(941005001, BasrantaDatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(941005002, FormatString.StringToDouble(BasrantaProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(941005003, BasrantaAndrad.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(941005004, FormatString.StringToDouble(BasrantaAndradProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(941005005, Beslutsdatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(941005006, Betalningsdag.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(941005007, FormatString.StringToDouble(Intaksranta.Text), 1);
                    }
                    break;
                // 1: Skatteberäkning
                case 1:
                    // The ids here mirror case 1 of Initialize, with the dates at 010 to 013 and
                    // the percentages at 015 and 016.
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(931025112, (BeraknasAuto.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931025111, (BeraknasManuellt.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931025010, BasrantaDatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931025015, FormatString.StringToDouble(BasrantaProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931025011, BasrantaAndrad.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931025016, FormatString.StringToDouble(BasrantaAndradProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931025012, Beslutsdatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931025013, Betalningsdag.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(931025014, FormatString.StringToDouble(Intaksranta.Text), 1);
                    }
                    break;
                // 2: Skatteberäkning EF
                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(933025112, (BeraknasAuto.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(933025111, (BeraknasManuellt.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(933025010, BasrantaDatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(933025015, FormatString.StringToDouble(BasrantaProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933025011, BasrantaAndrad.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(933025016, FormatString.StringToDouble(BasrantaAndradProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933025012, Beslutsdatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(933025013, Betalningsdag.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(933025014, FormatString.StringToDouble(Intaksranta.Text), 1);
                    }
                    break;
                // 7: Inkomstår prel skatteberäkning FL
                case 7:
                    // Only the auto state is written, to 370000158. The manual button has no field
                    // of its own; Initialize derives it from the same value.
                    if (WinSkattMain.Instance.AnyForm.FormExist(370, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(370000158, (BeraknasAuto.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(370000150, BasrantaDatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(370000155, FormatString.StringToDouble(BasrantaProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(370000151, BasrantaAndrad.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(370000156, FormatString.StringToDouble(BasrantaAndradProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(370000152, Beslutsdatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(370000153, Betalningsdag.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(370000157, FormatString.StringToDouble(Intaksranta.Text), 1);
                    }
                    break;
                // 8: Inkomstår prel skatteberäkning KB/HB
                case 8:
                    // Same as case 7, for form 375.
                    if (WinSkattMain.Instance.AnyForm.FormExist(375, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(375000158, (BeraknasAuto.IsChecked == true) ? 1 : 0, 1);
                        WinSkattMain.Instance.AnyForm.SetField(375000150, BasrantaDatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(375000155, FormatString.StringToDouble(BasrantaProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(375000151, BasrantaAndrad.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(375000156, FormatString.StringToDouble(BasrantaAndradProcent.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(375000152, Beslutsdatum.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(375000153, Betalningsdag.Text, 1);
                        WinSkattMain.Instance.AnyForm.SetField(375000157, FormatString.StringToDouble(Intaksranta.Text), 1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Hooks the shared AnyForm text-box behaviour onto the seven input boxes. Initialize calls
        /// this before filling them, and WindowClosed clears the same seven.
        /// </summary>
        void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(BasrantaDatum);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(BasrantaAndrad);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Beslutsdatum);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Betalningsdag);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Intaksranta);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(BasrantaProcent);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(BasrantaAndradProcent);
        }

        /// <summary>
        /// Makes Return, Up and Down move focus between the controls in LayoutRoot instead of
        /// acting inside the text box. A sender that is not a TextBox returns at once, and every
        /// other key passes through untouched.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return if normal TextBox
            if (sender as TextBox == null)
            {
                return;
            }

            // Key actions
            switch (e.Key)
            {
                // Return
                case Key.Return:
                    // Handled is set so the key press is marked as used, and ordinary handlers
                    // further along the event route ignore it.
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;

                // Up arrow
                case Key.Up:
                    // Up calls the limited focus helper with the Previous direction. Down, below,
                    // calls the same helper with its default direction.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;

                // Down arrow
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Checks dates when a text box loses focus. For Beslutsdatum, a valid non-empty date also
        /// fills Betalningsdag through WinSkattForm.GetFirstPayDate, and an invalid one clears both
        /// boxes. For any other TextBox wired to this handler, an invalid non-empty date shows the
        /// error and clears only that box. Empty text is never checked, so clearing a box is always
        /// accepted.
        /// </summary>
        private void Ranta_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox;

            textBox = sender as TextBox;
            // Exit if not valid TextBox
            if (textBox == null)
            {
                return;
            }

            // Matched by Name rather than by reference, so this branch relies on Beslutsdatum's
            // name not being shared with another box that uses this handler.
            if (textBox.Name == Beslutsdatum.Name)
            {
                if (textBox.Text.Length > 0)
                {
                    // ValidateDate receives the text as it stands, hyphens included.
                    if (Date.ValidateDate(textBox.Text) == false)
                    {
                        QuickMessage.Show("Felaktigt datum (ÅÅÅÅMMDD).", QuickMessage.Image.Error);
                        // Betalningsdag is cleared too, because its value is derived from
                        // Beslutsdatum, which was just rejected.
                        Betalningsdag.Text = "";
                        Beslutsdatum.Text = "";
                    }
                    else
                    {
                        // Hyphens are removed first, so the hyphenated form that Initialize
                        // displays and plain typed digits reach the Convert helpers in the same
                        // shape. Each part is then parsed to long for GetFirstPayDate.
                        long year = FormatString.StringToLong(Date.ConvertDateToYear(Beslutsdatum.Text.Replace("-", "")));
                        long month = FormatString.StringToLong(Date.ConvertDateToMonth(Beslutsdatum.Text.Replace("-", "")));
                        long day = FormatString.StringToLong(Date.ConvertDateToDay(Beslutsdatum.Text.Replace("-", "")));
                        // Overwrites whatever Betalningsdag held, including a value the user
                        // typed, each time Beslutsdatum loses focus with a valid date.
                        Betalningsdag.Text = WinSkattForm.GetFirstPayDate(year, month, day);
                    }
                }
            }
            else if (textBox.Text.Length > 0)
            {
                // This check applies to whichever text box raised the event, other than
                // Beslutsdatum.
                if (Date.ValidateDate(textBox.Text) == false)
                {
                    QuickMessage.Show("Felaktigt datum (ÅÅÅÅMMDD).", QuickMessage.Image.Error);
                    textBox.Text = "";
                }
            }
        }

        /// <summary>
        /// Sets the shared flag and closes the window. Close raises WindowClosed, which does the
        /// event and zoom clean-up.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }

        /// <summary>
        /// The only place Cancel becomes false. Nothing is saved here; writing the values is left
        /// to ProcessDialog.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            Close();
        }
    }
}
