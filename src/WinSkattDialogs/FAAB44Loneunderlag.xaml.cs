/*
 * A modal WPF dialog that loads one calendar year's set of numeric fields from the shared form
 * store into text boxes and a check box, lets the user edit them, and writes them back. Open sets
 * the static KalenderAr and Mult, then Initialize wires the text box handlers and PreProcessDialog
 * fills the controls from field IDs picked by the year. Each event routed to ProcessDialog runs
 * PostProcessDialog to store every control, WinSkattFaab.Sum, and then PreProcessDialog to reload,
 * so the screen shows the store as Sum leaves it. The check box Cb1 blanks and locks part of the
 * inputs through Cb1Status, which both load and store call. Ok stores once more and sets the
 * static Cancel to false, while Avbryt or closing the window leaves it true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Forms = System.Windows.Forms;
using Shapes = System.Windows.Shapes;
using Media = System.Windows.Media;

using DialogZoomManager = WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager;
using CoreCommonTypes;
using CoreDataBase;
using CoreTableModel;
using WinSkattInfo;
using CoreBotManager;
using WinSkattMainClass;
using Microsoft.Win32;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using Shapes2 = System.Windows.Media;

namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for FAAB44Loneunderlag.xaml
    /// </summary>
    public partial class FAAB44Loneunderlag : Window
    {
        /// <summary>
        /// Result flag for the caller, read after ShowDialog returns in Open; the constructor
        /// resets it to true, so only the Ok handler can leave it false.
        /// </summary>
        static public bool Cancel = true;
        /// <summary>
        /// Year chosen in Open; every field ID used in PreProcessDialog and PostProcessDialog is
        /// picked by comparing against this value, and it is static, so all instances share it.
        /// </summary>
        static public int KalenderAr = 0;
        /// <summary>
        /// Passed as the last argument to every GetField and SetField call, and to GetForm in
        /// Print; Open updates it only when a guide or active company object exists, otherwise it
        /// keeps its value from the previous call (0 before any).
        /// </summary>
        static public long Mult = 0;
        /// <summary>
        /// Builds the controls from XAML, hooks the window into the zoom manager, and resets the
        /// shared Cancel flag so a dialog closed without Ok reports cancelled.
        /// </summary>
        public FAAB44Loneunderlag()
        {
            InitializeComponent();
            // Paired with Deinitialize in WindowClosed; both must run for each instance.
            DialogZoomManager.Instance.Initialize(this);
            // Needed because Cancel is static and may still hold false from an earlier dialog that
            // was closed with Ok.
            Cancel = true;
        }

        /// <summary>
        /// Registers the loaded window with DialogInitializeManager; no other work happens at load
        /// time.
        /// </summary>
        void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Chooses the owner window so the dialog is parented either to the main window or to a
        /// window the main window already owns.
        /// </summary>
        void WindowInitialized(object sender, EventArgs e)
        {

            // With no owned windows the main window itself becomes the owner.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                // Otherwise the last entry in the main window's OwnedWindows collection is used,
                // for example index 1 when two windows are owned.
                Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        /// <summary>
        /// Undoes SetupEvents for the same 19 text boxes and then the zoom setup made in the
        /// constructor; the list here must match SetupEvents, or handlers stay attached to a closed
        /// dialog.
        /// </summary>
        void WindowClosed(object sender, EventArgs e)
        {
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text11);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text15);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text13);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text14);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text21);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text22);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text23);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text31);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text32);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text33);
            // Paired with Initialize in the constructor.
            DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Entry point: creates the dialog, sets the shared year and Mult, fills the controls and
        /// blocks in ShowDialog until the window closes; the caller then reads Cancel.
        /// </summary>
        public static void Open(int kalenderAr) 
        {
            FAAB44Loneunderlag faab44Loneunderlag = new FAAB44Loneunderlag();
            // Set after the constructor but before Initialize, because PreProcessDialog reads
            // KalenderAr to choose the field IDs.
            KalenderAr = kalenderAr;

                // The guide object wins over the active company; if both are null, Mult stays
                // unchanged from the last call.
                if (WinSkattMain.Instance.GuideFaab != null)
                    Mult = WinSkattMain.Instance.GuideFaab.ftgMultNo;
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                Mult = WinSkattMain.Instance.ActiveForetagFAAB.MultNo;

            // Must run before ShowDialog, because ShowDialog does not return until the window
            // closes.
            faab44Loneunderlag.Initialize();
            faab44Loneunderlag.ShowDialog();
        }

        /// <summary>
        /// Setup sequence for one instance: text box events first, then the initial load of values
        /// from the store.
        /// </summary>
        void Initialize()
        {
            // Attaches the shared text box handlers before any value is written into the boxes.
            SetupEvents();

            PreProcessDialog();
        }

        /// <summary>
        /// Attaches the shared text box handlers from AnyForm to each of the 19 input boxes;
        /// WindowClosed removes them again, so any box added here must be added there too.
        /// </summary>
        void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text11);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text15);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text13);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text14);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text21);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text22);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text23);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text31);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text32);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text33);
        }

        /// <summary>
        /// Shows a stored value in a read-only TextBlock: a value whose string is "0" shows as
        /// empty text, and any other value is passed through FormatString.ThousandSeparator.
        /// GetField is called twice, once for the test and once for the text.
        /// </summary>
        void setField(System.Windows.Controls.TextBlock tb, Int64 field)
        {
            tb.Text = WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString() == "0" ? "" : FormatString.ThousandSeparator(WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString());
        }

        /// <summary>
        /// TextBox version of the loader above, with the same rule: a stored 0 gives an empty box
        /// and other values are shown with thousand separators. This is the overload
        /// PreProcessDialog uses for every box.
        /// </summary>
        void setField(System.Windows.Controls.TextBox tb, Int64 field)
        {
            tb.Text = WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString() == "0" ? "" : FormatString.ThousandSeparator(WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString());
        }

        /// <summary>
        /// Copies the text of tb2 into tb without going through the store.
        /// </summary>
        void setField(System.Windows.Controls.TextBox tb, System.Windows.Controls.TextBox tb2)
        {
            tb.Text = tb2.Text;
        }

        /// <summary>
        /// Writes a box back to the store: empty text is stored as "0", and any other text,
        /// including separators added on load, is passed unchanged to SetField, which does any
        /// parsing.
        /// </summary>
        void setField(Int64 field, System.Windows.Controls.TextBox tb)
        {
            WinSkattMain.Instance.AnyForm.SetField(field, tb.Text == "" ? "0" : tb.Text, Mult);
        }

        /// <summary>
        /// Reads a box as a number: empty text gives 0, and text that Double.TryParse rejects also
        /// gives 0, because TryParse sets num to 0 on failure.
        /// </summary>
        double getField(System.Windows.Controls.TextBox tb)
        {
            double num = 0;
            // Parsing follows the current culture, so the decimal separator accepted depends on
            // system settings.
            Double.TryParse(tb.Text, out num);

            // The empty check comes after parsing and returns the same 0 that a failed parse
            // would.
            return tb.Text == "" ? 0 : num;
        }

        /// <summary>
        /// Fills all controls from the store for KalenderAr. Each supported year from 1996 to 2004
        /// has its own block with the same layout, and any other year leaves the controls as they
        /// are. It runs once from Initialize and again after every change through ProcessField.
        /// </summary>
        void PreProcessDialog()
        {

            Title = "Löneunderlagsregel under kalenderåret " + KalenderAr.ToString();

            // The 1996 block; later blocks keep the same last three digits for each control, with
            // the rest of the ID 5000 higher per year, for example 774015007 for 1996 and
            // 774020007 for 1997 on Text21.
            if (KalenderAr == 1996)
            {
                // Each call reads one stored value into one box; a stored 0 appears as an empty
                // box.
                setField(Text21, 774015007);
                setField(Text22, 774015009);
                setField(Text23, 774015010);
                setField(Text31, 774015014);
                setField(Text32, 774015015);
                setField(Text33, 774015016);
                setField(Text1, 774015001);
                setField(Text2, 774015003);
                setField(Text3, 774015011);
                setField(Text4, 774015012);
                setField(Text5, 774015013);
                setField(Text6, 774015017);
                setField(Text7, 774015019);
                setField(Text8, 774015020);
                setField(Text9, 774015021);
                setField(Text11, 774015023);
                setField(Text13, 774015024);
                setField(Text14, 774015025);
                // The check box state is stored as a number and turned into a bool through
                // DoubleToBool.
                Cb1.IsChecked = WinSkattMain.Instance.AnyForm.GetField(774015026, Mult).DoubleToBool();
                // Runs after Text8, Text9, Text11, Text13 and Text14 are loaded, so a checked Cb1
                // blanks those boxes again at once; Text15 is loaded after this call and is not
                // affected.
                Cb1Status();
                setField(Text15, 774015002);

                // Writes the company name into the store on every load, from the guide's name box
                // if a guide exists, else from the active company; this write is made even if the
                // dialog is later closed through Avbryt.
                if (WinSkattMain.Instance.GuideFaab != null)
                    WinSkattMain.Instance.AnyForm.SetField(774015900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                    WinSkattMain.Instance.AnyForm.SetField(774015900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

                ((WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "3";

                // The return ends the method after the matching year, so no later branch runs.
                return;
            }
            else if (KalenderAr == 1997)
            {
                // Same layout as 1996, using the 1997 IDs and print page "4".
                setField(Text21, 774020007);
                setField(Text22, 774020009);
                setField(Text23, 774020010);
                setField(Text31, 774020014);
                setField(Text32, 774020015);
                setField(Text33, 774020016);
                setField(Text1, 774020001);
                setField(Text2, 774020003);
                setField(Text3, 774020011);
                setField(Text4, 774020012);
                setField(Text5, 774020013);
                setField(Text6, 774020017);
                setField(Text7, 774020019);
                setField(Text8, 774020020);
                setField(Text9, 774020021);
                setField(Text11, 774020023);
                setField(Text13, 774020024);
                setField(Text14, 774020025);
                Cb1.IsChecked = WinSkattMain.Instance.AnyForm.GetField(774020026, Mult).DoubleToBool();
                Cb1Status();
                setField(Text15, 774020002);

                if (WinSkattMain.Instance.GuideFaab != null)
                    WinSkattMain.Instance.AnyForm.SetField(774020900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                    WinSkattMain.Instance.AnyForm.SetField(774020900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

                ((WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "4";

                return;
            }
            else if (KalenderAr == 1998)
            {
                // Same layout again for 1998; each year block also sets its own LonPageToPrint
                // value, from "3" for 1996 up to "11" for 2004.
                setField(Text21, 774025007);
                setField(Text22, 774025009);
                setField(Text23, 774025010);
                setField(Text31, 774025014);
                setField(Text32, 774025015);
                setField(Text33, 774025016);
                setField(Text1, 774025001);
                setField(Text2, 774025003);
                setField(Text3, 774025011);
                setField(Text4, 774025012);
                setField(Text5, 774025013);
                setField(Text6, 774025017);
                setField(Text7, 774025019);
                setField(Text8, 774025020);
                setField(Text9, 774025021);
                setField(Text11, 774025023);
                setField(Text13, 774025024);
                setField(Text14, 774025025);
                Cb1.IsChecked = WinSkattMain.Instance.AnyForm.GetField(774025026, Mult).DoubleToBool();
                Cb1Status();
                setField(Text15, 774025002);

                if (WinSkattMain.Instance.GuideFaab != null)
                    WinSkattMain.Instance.AnyForm.SetField(774025900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                    WinSkattMain.Instance.AnyForm.SetField(774025900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

                ((WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "5";

                return;
            }
            else if (KalenderAr == 1999)
            {
                setField(Text21, 774030007);
                setField(Text22, 774030009);
                setField(Text23, 774030010);
                setField(Text31, 774030014);
                setField(Text32, 774030015);
                setField(Text33, 774030016);
                setField(Text1, 774030001);
                setField(Text2, 774030003);
                setField(Text3, 774030011);
                setField(Text4, 774030012);
                setField(Text5, 774030013);
                setField(Text6, 774030017);
                setField(Text7, 774030019);
                setField(Text8, 774030020);
                setField(Text9, 774030021);
                setField(Text11, 774030023);
                setField(Text13, 774030024);
                setField(Text14, 774030025);
                Cb1.IsChecked = WinSkattMain.Instance.AnyForm.GetField(774030026, Mult).DoubleToBool();
                Cb1Status();
                setField(Text15, 774030002);

                if (WinSkattMain.Instance.GuideFaab != null)
                    WinSkattMain.Instance.AnyForm.SetField(774030900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                    WinSkattMain.Instance.AnyForm.SetField(774030900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

                ((WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "6";

                return;
            }
            else if (KalenderAr == 2000)
            {
                setField(Text21, 774035007);
                setField(Text22, 774035009);
                setField(Text23, 774035010);
                setField(Text31, 774035014);
                setField(Text32, 774035015);
                setField(Text33, 774035016);
                setField(Text1, 774035001);
                setField(Text2, 774035003);
                setField(Text3, 774035011);
                setField(Text4, 774035012);
                setField(Text5, 774035013);
                setField(Text6, 774035017);
                setField(Text7, 774035019);
                setField(Text8, 774035020);
                setField(Text9, 774035021);
                setField(Text11, 774035023);
                setField(Text13, 774035024);
                setField(Text14, 774035025);
                Cb1.IsChecked = WinSkattMain.Instance.AnyForm.GetField(774035026, Mult).DoubleToBool();
                Cb1Status();
                setField(Text15, 774035002);

                if (WinSkattMain.Instance.GuideFaab != null)
                    WinSkattMain.Instance.AnyForm.SetField(774035900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                    WinSkattMain.Instance.AnyForm.SetField(774035900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

                ((WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "7";

                return;
            }
            else if (KalenderAr == 2001)
            {
                setField(Text21, 774040007);
                setField(Text22, 774040009);
                setField(Text23, 774040010);
                setField(Text31, 774040014);
                setField(Text32, 774040015);
                setField(Text33, 774040016);
                setField(Text1, 774040001);
                setField(Text2, 774040003);
                setField(Text3, 774040011);
                setField(Text4, 774040012);
                setField(Text5, 774040013);
                setField(Text6, 774040017);
                setField(Text7, 774040019);
                setField(Text8, 774040020);
                setField(Text9, 774040021);
                setField(Text11, 774040023);
                setField(Text13, 774040024);
                setField(Text14, 774040025);
                Cb1.IsChecked = WinSkattMain.Instance.AnyForm.GetField(774040026, Mult).DoubleToBool();
                Cb1Status();
                setField(Text15, 774040002);

                if (WinSkattMain.Instance.GuideFaab != null)
                    WinSkattMain.Instance.AnyForm.SetField(774040900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                    WinSkattMain.Instance.AnyForm.SetField(774040900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

                ((WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "8";

                return;
            }
            else if (KalenderAr == 2002)
            {
                setField(Text21, 774045007);
                setField(Text22, 774045009);
                setField(Text23, 774045010);
                setField(Text31, 774045014);
                setField(Text32, 774045015);
                setField(Text33, 774045016);
                setField(Text1, 774045001);
                setField(Text2, 774045003);
                setField(Text3, 774045011);
                setField(Text4, 774045012);
                setField(Text5, 774045013);
                setField(Text6, 774045017);
                setField(Text7, 774045019);
                setField(Text8, 774045020);
                setField(Text9, 774045021);
                setField(Text11, 774045023);
                setField(Text13, 774045024);
                setField(Text14, 774045025);
                Cb1.IsChecked = WinSkattMain.Instance.AnyForm.GetField(774045026, Mult).DoubleToBool();
                Cb1Status();
                setField(Text15, 774045002);

                if (WinSkattMain.Instance.GuideFaab != null)
                    WinSkattMain.Instance.AnyForm.SetField(774045900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                    WinSkattMain.Instance.AnyForm.SetField(774045900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

                ((WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "9";

                return;
            }
            else if (KalenderAr == 2003)
            {
                setField(Text21, 774050007);
                setField(Text22, 774050009);
                setField(Text23, 774050010);
                setField(Text31, 774050014);
                setField(Text32, 774050015);
                setField(Text33, 774050016);
                setField(Text1, 774050001);
                setField(Text2, 774050003);
                setField(Text3, 774050011);
                setField(Text4, 774050012);
                setField(Text5, 774050013);
                setField(Text6, 774050017);
                setField(Text7, 774050019);
                setField(Text8, 774050020);
                setField(Text9, 774050021);
                setField(Text11, 774050023);
                setField(Text13, 774050024);
                setField(Text14, 774050025);
                Cb1.IsChecked = WinSkattMain.Instance.AnyForm.GetField(774050026, Mult).DoubleToBool();
                Cb1Status();
                setField(Text15, 774050002);

                if (WinSkattMain.Instance.GuideFaab != null)
                    WinSkattMain.Instance.AnyForm.SetField(774050900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                    WinSkattMain.Instance.AnyForm.SetField(774050900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

                ((WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "10";

                return;
            }
            else if (KalenderAr == 2004)
            {
                setField(Text21, 774055007);
                setField(Text22, 774055009);
                setField(Text23, 774055010);
                setField(Text31, 774055014);
                setField(Text32, 774055015);
                setField(Text33, 774055016);
                setField(Text1, 774055001);
                setField(Text2, 774055003);
                setField(Text3, 774055011);
                setField(Text4, 774055012);
                setField(Text5, 774055013);
                setField(Text6, 774055017);
                setField(Text7, 774055019);
                setField(Text8, 774055020);
                setField(Text9, 774055021);
                setField(Text11, 774055023);
                setField(Text13, 774055024);
                setField(Text14, 774055025);
                Cb1.IsChecked = WinSkattMain.Instance.AnyForm.GetField(774055026, Mult).DoubleToBool();
                Cb1Status();
                setField(Text15, 774055002);

                if (WinSkattMain.Instance.GuideFaab != null)
                    WinSkattMain.Instance.AnyForm.SetField(774055900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
                else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
                    WinSkattMain.Instance.AnyForm.SetField(774055900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

                ((WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "11";

                return;
            }
        }

        /// <summary>
        /// Writes every control back to the store for KalenderAr, mirroring PreProcessDialog box
        /// for box with the same IDs; for a year outside 1996 to 2004 only Cb1Status runs and
        /// nothing is stored.
        /// </summary>
        void PostProcessDialog()
        {

            // Runs first so that when Cb1 is checked the blanked boxes are written, and through
            // setField become "0" in the store.
            Cb1Status();

            if (KalenderAr == 1996)
            {
                setField(774015007, Text21);
                setField(774015009, Text22);
                setField(774015010, Text23);
                setField(774015014, Text31);
                setField(774015015, Text32);
                setField(774015016, Text33);
                setField(774015001, Text1);
                setField(774015003, Text2);
                setField(774015011, Text3);
                setField(774015012, Text4);
                setField(774015013, Text5);
                setField(774015017, Text6);
                setField(774015019, Text7);
                setField(774015020, Text8);
                setField(774015021, Text9);
                setField(774015023, Text11);
                setField(774015024, Text13);
                setField(774015025, Text14);
                // The check box is stored as 1 when checked and 0 when unchecked or indeterminate
                // (IsChecked null).
                WinSkattMain.Instance.AnyForm.SetField(774015026, Cb1.IsChecked == true ? 1 : 0, Mult);
                setField(774015002, Text15);
            }
            else if (KalenderAr == 1997)
            {
                // Same 19 writes for 1997, using that year's IDs.
                setField(774020007, Text21);
                setField(774020009, Text22);
                setField(774020010, Text23);
                setField(774020014, Text31);
                setField(774020015, Text32);
                setField(774020016, Text33);
                setField(774020001, Text1);
                setField(774020003, Text2);
                setField(774020011, Text3);
                setField(774020012, Text4);
                setField(774020013, Text5);
                setField(774020017, Text6);
                setField(774020019, Text7);
                setField(774020020, Text8);
                setField(774020021, Text9);
                setField(774020023, Text11);
                setField(774020024, Text13);
                setField(774020025, Text14);
                WinSkattMain.Instance.AnyForm.SetField(774020026, Cb1.IsChecked == true ? 1 : 0, Mult);
                setField(774020002, Text15);
            }
            else if (KalenderAr == 1998)
            {
                setField(774025007, Text21);
                setField(774025009, Text22);
                setField(774025010, Text23);
                setField(774025014, Text31);
                setField(774025015, Text32);
                setField(774025016, Text33);
                setField(774025001, Text1);
                setField(774025003, Text2);
                setField(774025011, Text3);
                setField(774025012, Text4);
                setField(774025013, Text5);
                setField(774025017, Text6);
                setField(774025019, Text7);
                setField(774025020, Text8);
                setField(774025021, Text9);
                setField(774025023, Text11);
                setField(774025024, Text13);
                setField(774025025, Text14);
                WinSkattMain.Instance.AnyForm.SetField(774025026, Cb1.IsChecked == true ? 1 : 0, Mult);
                setField(774025002, Text15);
            }
            else if (KalenderAr == 1999)
            {
                setField(774030007, Text21);
                setField(774030009, Text22);
                setField(774030010, Text23);
                setField(774030014, Text31);
                setField(774030015, Text32);
                setField(774030016, Text33);
                setField(774030001, Text1);
                setField(774030003, Text2);
                setField(774030011, Text3);
                setField(774030012, Text4);
                setField(774030013, Text5);
                setField(774030017, Text6);
                setField(774030019, Text7);
                setField(774030020, Text8);
                setField(774030021, Text9);
                setField(774030023, Text11);
                setField(774030024, Text13);
                setField(774030025, Text14);
                WinSkattMain.Instance.AnyForm.SetField(774030026, Cb1.IsChecked == true ? 1 : 0, Mult);
                setField(774030002, Text15);
            }
            else if (KalenderAr == 2000)
            {
                setField(774035007, Text21);
                setField(774035009, Text22);
                setField(774035010, Text23);
                setField(774035014, Text31);
                setField(774035015, Text32);
                setField(774035016, Text33);
                setField(774035001, Text1);
                setField(774035003, Text2);
                setField(774035011, Text3);
                setField(774035012, Text4);
                setField(774035013, Text5);
                setField(774035017, Text6);
                setField(774035019, Text7);
                setField(774035020, Text8);
                setField(774035021, Text9);
                setField(774035023, Text11);
                setField(774035024, Text13);
                setField(774035025, Text14);
                WinSkattMain.Instance.AnyForm.SetField(774035026, Cb1.IsChecked == true ? 1 : 0, Mult);
                setField(774035002, Text15);
            }
            else if (KalenderAr == 2001)
            {
                setField(774040007, Text21);
                setField(774040009, Text22);
                setField(774040010, Text23);
                setField(774040014, Text31);
                setField(774040015, Text32);
                setField(774040016, Text33);
                setField(774040001, Text1);
                setField(774040003, Text2);
                setField(774040011, Text3);
                setField(774040012, Text4);
                setField(774040013, Text5);
                setField(774040017, Text6);
                setField(774040019, Text7);
                setField(774040020, Text8);
                setField(774040021, Text9);
                setField(774040023, Text11);
                setField(774040024, Text13);
                setField(774040025, Text14);
                WinSkattMain.Instance.AnyForm.SetField(774040026, Cb1.IsChecked == true ? 1 : 0, Mult);
                setField(774040002, Text15);
            }
            else if (KalenderAr == 2002)
            {
                setField(774045007, Text21);
                setField(774045009, Text22);
                setField(774045010, Text23);
                setField(774045014, Text31);
                setField(774045015, Text32);
                setField(774045016, Text33);
                setField(774045001, Text1);
                setField(774045003, Text2);
                setField(774045011, Text3);
                setField(774045012, Text4);
                setField(774045013, Text5);
                setField(774045017, Text6);
                setField(774045019, Text7);
                setField(774045020, Text8);
                setField(774045021, Text9);
                setField(774045023, Text11);
                setField(774045024, Text13);
                setField(774045025, Text14);
                WinSkattMain.Instance.AnyForm.SetField(774045026, Cb1.IsChecked == true ? 1 : 0, Mult);
                setField(774045002, Text15);
            }
            else if (KalenderAr == 2003)
            {
                setField(774050007, Text21);
                setField(774050009, Text22);
                setField(774050010, Text23);
                setField(774050014, Text31);
                setField(774050015, Text32);
                setField(774050016, Text33);
                setField(774050001, Text1);
                setField(774050003, Text2);
                setField(774050011, Text3);
                setField(774050012, Text4);
                setField(774050013, Text5);
                setField(774050017, Text6);
                setField(774050019, Text7);
                setField(774050020, Text8);
                setField(774050021, Text9);
                setField(774050023, Text11);
                setField(774050024, Text13);
                setField(774050025, Text14);
                WinSkattMain.Instance.AnyForm.SetField(774050026, Cb1.IsChecked == true ? 1 : 0, Mult);
                setField(774050002, Text15);
            }
            else if (KalenderAr == 2004)
            {
                setField(774055007, Text21);
                setField(774055009, Text22);
                setField(774055010, Text23);
                setField(774055014, Text31);
                setField(774055015, Text32);
                setField(774055016, Text33);
                setField(774055001, Text1);
                setField(774055003, Text2);
                setField(774055011, Text3);
                setField(774055012, Text4);
                setField(774055013, Text5);
                setField(774055017, Text6);
                setField(774055019, Text7);
                setField(774055020, Text8);
                setField(774055021, Text9);
                setField(774055023, Text11);
                setField(774055024, Text13);
                setField(774055025, Text14);
                WinSkattMain.Instance.AnyForm.SetField(774055026, Cb1.IsChecked == true ? 1 : 0, Mult);
                setField(774055002, Text15);
            }
        }

        /// <summary>
        /// Round trip after each change: store all controls, call WinSkattFaab.Sum, then reload, so
        /// the boxes show whatever Sum leaves in the store. The order matters; reloading before Sum
        /// would show the values from before the recompute.
        /// </summary>
        void ProcessField()
        {
            PostProcessDialog();
            // Called between the write and the reload, so it sees every value just stored.
            WinSkattFaab.WinSkattFaab.Sum();
            // Reload also re-applies Cb1Status and rewrites the company name field.
            PreProcessDialog();
        }

        /// <summary>
        /// Shared handler for text boxes and the check box. It compares the exact runtime type, so
        /// a class derived from TextBox does not take the first branch.
        /// </summary>
        private void ProcessDialog(object sender, RoutedEventArgs e)
         {
            if (sender.GetType() == typeof(System.Windows.Controls.TextBox))
            {
                System.Windows.Controls.TextBox tb = sender as System.Windows.Controls.TextBox;
                // Defensive only: the exact type check above already guarantees the cast succeeds.
                if (tb == null) return;

                // Stores and recomputes everything, not only this box, before the caret is reset.
                ProcessField();

                // Empty boxes are skipped, since there is nothing to select in them.
                if (tb.Text != "")
                    try
                    {
                        // Places the caret at the start with no selection after the reload rewrote
                        // the text.
                        tb.Select(0, 0);
                    }
                    catch (NullReferenceException)
                    {
                        // A NullReferenceException from Select marks the event handled instead of
                        // propagating.
                        e.Handled = true;
                    }
           }
           else if (sender is System.Windows.Controls.CheckBox)
           {
                // A check box change also runs the full store, sum and reload cycle.
                ProcessField();
            }
        }

        /// <summary>
        /// Keyboard navigation for the text boxes; only Enter, Up and Down are handled and every
        /// other key passes through untouched.
        /// </summary>
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (!(sender is System.Windows.Controls.TextBox))
                return;

            // Each handled key sets e.Handled so the text box does not also process it.
            switch (e.Key)
            {
                case Key.Enter:
                    // Enter moves focus to the next control among the children of LayoutRoot.
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    // Up moves focus backwards through the limited navigation helper.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, (FocusNavigationDirection.Previous));
                    e.Handled = true;
                    break;
                case Key.Down:
                    // Down uses the same helper with its default direction.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Click handler for Cb1: updates only the enabled and blank state of the boxes; values
        /// reach the store later, through PostProcessDialog.
        /// </summary>
        private void ClickedCb1(object sender, RoutedEventArgs e)
        {
            Cb1Status();
            e.Handled = true;
        }

        /// <summary>
        /// Enforces the check box rule on the screen: when Cb1 is checked, Text8, Text9, Text11,
        /// Text13 and Text14 are emptied and Text8 and Text9 are locked; when not checked, only
        /// Text8 and Text9 are unlocked and the cleared text is not restored.
        /// </summary>
        void Cb1Status()
        {
            // IsChecked is a nullable bool, so the indeterminate state null takes the else branch
            // like false.
            if (Cb1.IsChecked == true)
            {    
                Text8.Text = "";
                Text9.Text = "";
                Text11.Text = "";
                Text13.Text = "";
                Text14.Text = "";
                // Only Text8 and Text9 are disabled; Text11, Text13 and Text14 are emptied but
                // stay editable.
                Text8.IsEnabled = false;
                Text9.IsEnabled = false;
            }
            else
            {
                // Unlocking leaves the boxes empty until the next reload fills them from the
                // store.
                Text8.IsEnabled = true;
                Text9.IsEnabled = true;
            }
        }

        /// <summary>
        /// Stores every control once more, then marks the dialog as accepted before closing.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            // Must run before Close; WindowClosed removes the text box handlers.
            PostProcessDialog();
            Cancel = false;
            Close();
        }

        /// <summary>
        /// Closes without another store pass; changes already written by ProcessField during
        /// editing stay in the store.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }

        /// <summary>
        /// Prints form 774 for the current Mult. The controls are not stored first, so the printout
        /// holds whatever the store held after the last ProcessField or load.
        /// </summary>
        private void Print(object sender, RoutedEventArgs e)
        {
            List<CoreFormModel.Form> list = new List<CoreFormModel.Form>();

            // The form is fetched by its number and the same Mult used for every field access.
            CoreFormModel.Form form = WinSkattMain.Instance.FormModel.GetForm(774, Mult);
            
            list.Add(form);
            // Print takes a list of forms; here the list holds only this one form.
            WinSkattMain.Instance.Print(list, true, true);

            // Empties the local list after the print call returns.
            list.Clear();
        }
    }
}
