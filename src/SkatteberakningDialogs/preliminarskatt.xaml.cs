/*
 * Shows a dialog with fourteen amount boxes and twelve month labels for one calculation type,
 * copies the amounts between the boxes and numbered fields on the shared form, and keeps a running
 * total in Text14. A caller constructs the dialog, calls Initialize with the calculation type to
 * choose the owner window, hook the text box events and fill the boxes, and later calls
 * ProcessDialog with the same type to write the edited values back. The month labels come from the
 * end month and years of the period stored in AppData.RakenAr. While the user edits, a changed
 * month box copies its value forward into every later month box up to Text12. The static Cancel
 * flag records whether the dialog was closed with OK.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using static WinSkattDialogs.GeneralDialogFunctions;
using WinSkattMainClass;

namespace SkatteberakningDialogs
{
    public partial class PreliminarSkatt
    {
        /// <summary>
        /// Places the dialog over the middle of the given window, or centres it on screen when no
        /// window is passed, and resets the shared Cancel flag so any close other than OK counts as
        /// cancelled.
        /// </summary>
        public PreliminarSkatt(Window tmpWindow)
        {
            InitializeComponent();

            if (tmpWindow != null)
            {
                // The offsets treat 441 as the dialog height and 315 as its width; for an owner
                // with Top 100 and ActualHeight 800 the dialog Top becomes 100 + 400 - 220.5 =
                // 279.5.
                Top = tmpWindow.Top + tmpWindow.ActualHeight / 2 - (441 / 2f);
                Left = tmpWindow.Left + tmpWindow.ActualWidth / 2 - (315 / 2f);
            }
            else
            {
                // Without a reference window there is nothing to centre on, so WPF places the
                // window in the middle of the screen.
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // Registers the window with the shared zoom manager; WindowClosed calls Deinitialize
            // with the same window so the registration does not outlive the dialog.
            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            // Cancel is static, so this assignment also resets whatever value an earlier instance
            // of the dialog left behind.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Registers the window with DialogInitializeManager once WPF has loaded it, which
            // happens after the constructor and after Initialize if Initialize is called before
            // the window is shown.
            DialogInitializeManager.Add(this);
        }

        private void WindowClosed(object sender, System.EventArgs e)
        {
            // Removes the handlers that SetupEvents attached, box for box in the same order;
            // Text14 is in neither list because it only shows the computed total.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text12);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text10);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text11);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text13);

            // Pairs with the Initialize call in the constructor.
            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Must run before the dialog is shown: it picks the owner, focuses the first box, attaches
        /// the text box events and then loads the values and labels. The typeOfBerakning value
        /// selects which set of form fields PopulateDialog reads.
        /// </summary>
        public void Initialize(int typeOfBerakning)
        {
            // When no SkatteBerakning window exists the dialog is owned by the main window,
            // otherwise by the SkatteBerakning window; in both cases the most recently owned child
            // window is preferred so the dialog stacks above any dialog already open.
            if (WinSkattMain.Instance.SkatteBerakning == null)
            {
                // An owner with no owned windows becomes the owner itself.
                if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                {
                    Owner = WinSkattMain.Instance.MainWindow;
                }
                else
                {
                    // OwnedWindows is indexed with Count - 1, which takes the last entry in the
                    // collection.
                    Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
                }
            }
            else
            {
                // Same rule as above, applied to the SkatteBerakning window.
                if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
                {
                    Owner = WinSkattMain.Instance.SkatteBerakning;
                }
                else
                {
                    Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
                }
            }

            // Focus, event setup and filling run in this order, so the boxes already have their
            // shared events attached when PopulateDialog writes their text.
            Text1.Focus();
            SetupEvents();
            PopulateDialog(typeOfBerakning);
        }

        /// <summary>
        /// Loads fourteen form fields into Text1 to Text14 for types 3 to 8, then sets the month
        /// labels and recomputes the total. Any other type leaves the boxes as they are, but labels
        /// and total are still refreshed.
        /// </summary>
        public void PopulateDialog(int typeOfBerakning, bool skipEvent = true)
        {
            // Each case first checks with FormExist that its form exists and only then reads its
            // fields; if the form is missing the boxes keep their current text.
            switch (typeOfBerakning)
            {
                // Every value goes through WinSkattForm.FormatInput before it is shown, so the
                // boxes hold the same display format that Sum writes into Text14.
                case 3:
                    // The id checked here and the fourteen field ids read below must match the ids
                    // ProcessDialog writes for the same type, or edited values would land in other
                    // fields.
                    if (WinSkattMain.Instance.AnyForm.FormExist(935, 1))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020001, 1));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020002, 1));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020003, 1));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020004, 1));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020005, 1));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020006, 1));
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020007, 1));
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020008, 1));
                        Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020009, 1));
                        Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020010, 1));
                        Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020011, 1));
                        Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020012, 1));
                        Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020013, 1));
                        Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935020014, 1));
                    }
                    break;
                case 4:
                    if (WinSkattMain.Instance.AnyForm.FormExist(937, 1))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020001, 1));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020002, 1));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020003, 1));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020004, 1));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020005, 1));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020006, 1));
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020007, 1));
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020008, 1));
                        Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020009, 1));
                        Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020010, 1));
                        Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020011, 1));
                        Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020012, 1));
                        Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020013, 1));
                        Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937020014, 1));
                    }
                    break;
                case 5:
                    if (WinSkattMain.Instance.AnyForm.FormExist(939, 1))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020001, 1));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020002, 1));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020003, 1));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020004, 1));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020005, 1));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020006, 1));
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020007, 1));
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020008, 1));
                        Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020009, 1));
                        Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020010, 1));
                        Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020011, 1));
                        Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020012, 1));
                        Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020013, 1));
                        Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939020014, 1));
                    }
                    break;
                case 6:
                    if (WinSkattMain.Instance.AnyForm.FormExist(941, 1))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020001, 1));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020002, 1));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020003, 1));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020004, 1));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020005, 1));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020006, 1));
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020007, 1));
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020008, 1));
                        Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020009, 1));
                        Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020010, 1));
                        Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020011, 1));
                        Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020012, 1));
                        Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020013, 1));
                        Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941020014, 1));
                    }
                    break;
                case 7:
                    // In types 7 and 8 the field ids do not follow the box order: Text12 and
                    // Text14 are read from ids outside the run used for the other boxes, and
                    // ProcessDialog writes them back with the same pairing.
                    if (WinSkattMain.Instance.AnyForm.FormExist(370, 1))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000101, 1));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000102, 1));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000103, 1));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000104, 1));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000105, 1));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000106, 1));
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000107, 1));
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000108, 1));
                        Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000109, 1));
                        Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000110, 1));
                        Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000111, 1));
                        Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000100, 1));
                        Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000112, 1));
                        // Text14 is loaded here but Sum, called at the end of PopulateDialog,
                        // replaces it with the total of Text1 to Text13.
                        Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000032, 1));
                    }
                    break;
                case 8:
                    if (WinSkattMain.Instance.AnyForm.FormExist(375, 1))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000101, 1));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000102, 1));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000103, 1));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000104, 1));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000105, 1));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000106, 1));
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000107, 1));
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000108, 1));
                        Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000109, 1));
                        Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000110, 1));
                        Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000111, 1));
                        Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000100, 1));
                        Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000112, 1));
                        Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000032, 1));
                    }
                    break;
            }
            // Labels are set after the values and do not depend on the calculation type.
            SetTextFields();

            // Recomputes Text14 so the shown total always matches the loaded month boxes, even if
            // the stored total differed.
            Sum();
        }

        /// <summary>
        /// Works out which month and year the first label shows from the period in AppData.RakenAr
        /// and passes the result to SetPrelText.
        /// </summary>
        private void SetTextFields()
        {
            // RakenAr is split on '-' and must yield exactly a start part and an end part; any
            // other count leaves all twelve labels unchanged.
            var date = WinSkattMain.Instance.AppData.RakenAr.Split('-');
            if (date.Length == 2)
            
            {
                // Each part is reformatted by Date.DateWithHyphen before parsing. If TryParse
                // fails, the out value is DateTime.MinValue, whose month is 1 and year is 1, so a
                // bad end date leads to month 5 and a bad start date to the last branch of the
                // year choice below.
                DateTime.TryParse(Date.DateWithHyphen(date[1]), out var endDate);
                DateTime.TryParse(Date.DateWithHyphen(date[0]), out var startDate);

                // Only the end date's month and the start date's year are used; the end year only
                // matters for the comparison in the last month range.
                var month = endDate.Month;
                var firstYear = startDate.Year;

                // Set only when the period ends in September to December and spans two calendar
                // years, which moves the label years on by one.
                var nextYearInTextFields = false;
                // Maps the end month to the starting point for SetPrelText: months 1 to 4 give 5,
                // months 5 and 6 give 7, months 7 and 8 give 9, and months 9 to 12 give 1. For
                // example an end date in March gives 5, so the labels run Jun through Dec of the
                // first year and Jan through Maj of the next.
                if (month>= 1 && month <= 4)
                {
                    month = 5;
                }
                else if (month >= 5 && month <= 6)
                {
                    month = 7;
                }
                else if (month >= 7 && month <= 8)
                {
                    month = 9;
                }
                else if (month >= 9 && month <= 12)
                {
                    // Example: a period from one year's July to the next year's October gives
                    // month 1 and a first year one higher than the start year, so the labels run
                    // Feb to Dec of that year and end with Jan of the year after.
                    month = 1;
                    // Compares the calendar years of the two dates; a period inside a single year
                    // keeps the start year.
                    if (endDate.Year != startDate.Year)
                    {
                        nextYearInTextFields = true;
                    }
                }

                if (nextYearInTextFields)
                {
                    // Shifts the year used for the labels; it does not change startDate or
                    // endDate.
                    firstYear++;
                }

                // Only the years 2018 and 2017 get their own label pair; 2018 yields "2018" and
                // "2019", 2017 yields "2017" and "2018".
                if (firstYear == 2018)
                {
                    SetPrelText(month, "2018", FormatString.LongToString(2018 + 1));
                }
                else if(firstYear == 2017)
                {
                    SetPrelText(month, "2017", "2018");
                }
                else
                {
                    // Any other year, including the year 1 left by a failed parse, yields "2016"
                    // and "2017".
                    SetPrelText(month, FormatString.LongToString(2017 - 1), "2017");
                }
            }
        }

        /// <summary>
        /// Fills TextBlock1 to TextBlock12 with twelve consecutive month names, starting at the
        /// month after the given one. Months up to December carry firstYear and months after the
        /// wrap carry nextYear, so month 9 gives Okt, Nov and Dec of firstYear followed by Jan to
        /// Sep of nextYear.
        /// </summary>
        private void SetPrelText(int month, string firstYear, string nextYear)
        {
            // The month names are written with Swedish abbreviations; a value outside 1 to 12
            // leaves the labels untouched.
            switch(month)
            {
                // Month 1 is the only case where eleven labels use firstYear and just the last
                // one, January, uses nextYear.
                case 1:
                    TextBlock1.Text = "Feb " + firstYear;
                    TextBlock2.Text = "Mar " + firstYear;
                    TextBlock3.Text = "Apr " + firstYear;
                    TextBlock4.Text = "Maj " + firstYear;
                    TextBlock5.Text = "Jun " + firstYear;
                    TextBlock6.Text = "Jul " + firstYear;
                    TextBlock7.Text = "Aug " + firstYear;
                    TextBlock8.Text = "Sep " + firstYear;
                    TextBlock9.Text = "Okt " + firstYear;
                    TextBlock10.Text = "Nov " + firstYear;
                    TextBlock11.Text = "Dec " + firstYear;
                    TextBlock12.Text = "Jan " + nextYear;
                    break;
                case 2:
                    TextBlock1.Text = "Mar " + firstYear;
                    TextBlock2.Text = "Apr " + firstYear;
                    TextBlock3.Text = "Maj " + firstYear;
                    TextBlock4.Text = "Jun " + firstYear;
                    TextBlock5.Text = "Jul " + firstYear;
                    TextBlock6.Text = "Aug " + firstYear;
                    TextBlock7.Text = "Sep " + firstYear;
                    TextBlock8.Text = "Okt " + firstYear;
                    TextBlock9.Text = "Nov " + firstYear;
                    TextBlock10.Text = "Dec " + firstYear;
                    TextBlock11.Text = "Jan " + nextYear;
                    TextBlock12.Text = "Feb " + nextYear;
                    break;
                case 3:
                    TextBlock1.Text = "Apr " + firstYear;
                    TextBlock2.Text = "Maj " + firstYear;
                    TextBlock3.Text = "Jun " + firstYear;
                    TextBlock4.Text = "Jul " + firstYear;
                    TextBlock5.Text = "Aug " + firstYear;
                    TextBlock6.Text = "Sep " + firstYear;
                    TextBlock7.Text = "Okt " + firstYear;
                    TextBlock8.Text = "Nov " + firstYear;
                    TextBlock9.Text = "Dec " + firstYear;
                    TextBlock10.Text = "Jan " + nextYear;
                    TextBlock11.Text = "Feb " + nextYear;
                    TextBlock12.Text = "Mar " + nextYear;
                    break;
                case 4:
                    TextBlock1.Text = "Maj " + firstYear;
                    TextBlock2.Text = "Jun " + firstYear;
                    TextBlock3.Text = "Jul " + firstYear;
                    TextBlock4.Text = "Aug " + firstYear;
                    TextBlock5.Text = "Sep " + firstYear;
                    TextBlock6.Text = "Okt " + firstYear;
                    TextBlock7.Text = "Nov " + firstYear;
                    TextBlock8.Text = "Dec " + firstYear;
                    TextBlock9.Text = "Jan " + nextYear;
                    TextBlock10.Text = "Feb " + nextYear;
                    TextBlock11.Text = "Mar " + nextYear;
                    TextBlock12.Text = "Apr " + nextYear;
                    break;
                case 5:
                    TextBlock1.Text = "Jun " + firstYear;
                    TextBlock2.Text = "Jul " + firstYear;
                    TextBlock3.Text = "Aug " + firstYear;
                    TextBlock4.Text = "Sep " + firstYear;
                    TextBlock5.Text = "Okt " + firstYear;
                    TextBlock6.Text = "Nov " + firstYear;
                    TextBlock7.Text = "Dec " + firstYear;
                    TextBlock8.Text = "Jan " + nextYear;
                    TextBlock9.Text = "Feb " + nextYear;
                    TextBlock10.Text = "Mar " + nextYear;
                    TextBlock11.Text = "Apr " + nextYear;
                    TextBlock12.Text = "Maj " + nextYear;
                    break;
                case 6:
                    TextBlock1.Text = "Jul " + firstYear;
                    TextBlock2.Text = "Aug " + firstYear;
                    TextBlock3.Text = "Sep " + firstYear;
                    TextBlock4.Text = "Okt " + firstYear;
                    TextBlock5.Text = "Nov " + firstYear;
                    TextBlock6.Text = "Dec " + firstYear;
                    TextBlock7.Text = "Jan " + nextYear;
                    TextBlock8.Text = "Feb " + nextYear;
                    TextBlock9.Text = "Mar " + nextYear;
                    TextBlock10.Text = "Apr " + nextYear;
                    TextBlock11.Text = "Maj " + nextYear;
                    TextBlock12.Text = "Jun " + nextYear;
                    break;
                case 7:
                    TextBlock1.Text = "Aug " + firstYear;
                    TextBlock2.Text = "Sep " + firstYear;
                    TextBlock3.Text = "Okt " + firstYear;
                    TextBlock4.Text = "Nov " + firstYear;
                    TextBlock5.Text = "Dec " + firstYear;
                    TextBlock6.Text = "Jan " + nextYear;
                    TextBlock7.Text = "Feb " + nextYear;
                    TextBlock8.Text = "Mar " + nextYear;
                    TextBlock9.Text = "Apr " + nextYear;
                    TextBlock10.Text = "Maj " + nextYear;
                    TextBlock11.Text = "Jun " + nextYear;
                    TextBlock12.Text = "Jul " + nextYear;
                    break;
                case 8:
                    TextBlock1.Text = "Sep " + firstYear;
                    TextBlock2.Text = "Okt " + firstYear;
                    TextBlock3.Text = "Nov " + firstYear;
                    TextBlock4.Text = "Dec " + firstYear;
                    TextBlock5.Text = "Jan " + nextYear;
                    TextBlock6.Text = "Feb " + nextYear;
                    TextBlock7.Text = "Mar " + nextYear;
                    TextBlock8.Text = "Apr " + nextYear;
                    TextBlock9.Text = "Maj " + nextYear;
                    TextBlock10.Text = "Jun " + nextYear;
                    TextBlock11.Text = "Jul " + nextYear;
                    TextBlock12.Text = "Aug " + nextYear;
                    break;
                case 9:
                    TextBlock1.Text = "Okt " + firstYear;
                    TextBlock2.Text = "Nov " + firstYear;
                    TextBlock3.Text = "Dec " + firstYear;
                    TextBlock4.Text = "Jan " + nextYear;
                    TextBlock5.Text = "Feb " + nextYear;
                    TextBlock6.Text = "Mar " + nextYear;
                    TextBlock7.Text = "Apr " + nextYear;
                    TextBlock8.Text = "Maj " + nextYear;
                    TextBlock9.Text = "Jun " + nextYear;
                    TextBlock10.Text = "Jul " + nextYear;
                    TextBlock11.Text = "Aug " + nextYear;
                    TextBlock12.Text = "Sep " + nextYear;
                    break;
                case 10:
                    TextBlock1.Text = "Nov " + firstYear;
                    TextBlock2.Text = "Dec " + firstYear;
                    TextBlock3.Text = "Jan " + nextYear;
                    TextBlock4.Text = "Feb " + nextYear;
                    TextBlock5.Text = "Mar " + nextYear;
                    TextBlock6.Text = "Apr " + nextYear;
                    TextBlock7.Text = "Maj " + nextYear;
                    TextBlock8.Text = "Jun " + nextYear;
                    TextBlock9.Text = "Jul " + nextYear;
                    TextBlock10.Text = "Aug " + nextYear;
                    TextBlock11.Text = "Sep " + nextYear;
                    TextBlock12.Text = "Okt " + nextYear;
                    break;
                case 11:
                    TextBlock1.Text = "Dec " + firstYear;
                    TextBlock2.Text = "Jan " + nextYear;
                    TextBlock3.Text = "Feb " + nextYear;
                    TextBlock4.Text = "Mar " + nextYear;
                    TextBlock5.Text = "Apr " + nextYear;
                    TextBlock6.Text = "Maj " + nextYear;
                    TextBlock7.Text = "Jun " + nextYear;
                    TextBlock8.Text = "Jul " + nextYear;
                    TextBlock9.Text = "Aug " + nextYear;
                    TextBlock10.Text = "Sep " + nextYear;
                    TextBlock11.Text = "Okt " + nextYear;
                    TextBlock12.Text = "Nov " + nextYear;
                    break;
                case 12:
                    // Month 12 starts the labels in January, so every label carries nextYear and
                    // firstYear is not used.
                    TextBlock1.Text = "Jan " + nextYear;
                    TextBlock2.Text = "Feb " + nextYear;
                    TextBlock3.Text = "Mar " + nextYear;
                    TextBlock4.Text = "Apr " + nextYear;
                    TextBlock5.Text = "Maj " + nextYear;
                    TextBlock6.Text = "Jun " + nextYear;
                    TextBlock7.Text = "Jul " + nextYear;
                    TextBlock8.Text = "Aug " + nextYear;
                    TextBlock9.Text = "Sep " + nextYear;
                    TextBlock10.Text = "Okt " + nextYear;
                    TextBlock11.Text = "Nov " + nextYear;
                    TextBlock12.Text = "Dec " + nextYear;
                    break;
                default:
                    //Do nothing
                    break;
            }
        }

        /// <summary>
        /// Writes the fourteen boxes back to the form fields chosen by typeOfBerakning, using the
        /// same ids and box pairing as PopulateDialog. Each box is converted with
        /// FormatString.StringToDouble, so Text14 stores whatever total is showing when this runs.
        /// </summary>
        public void ProcessDialog(int typeOfBerakning)
        {
            // Types other than 3 to 8 write nothing, and each case skips all writes when FormExist
            // reports its form missing.
            switch (typeOfBerakning)
            {
                case 3:
                    // SetField is called without the form argument that GetField receives in
                    // PopulateDialog.
                    if (WinSkattMain.Instance.AnyForm.FormExist(935, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(935020001, FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935020002, FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935020003, FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935020004, FormatString.StringToDouble(Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935020005, FormatString.StringToDouble(Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935020006, FormatString.StringToDouble(Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935020007, FormatString.StringToDouble(Text7.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935020008, FormatString.StringToDouble(Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935020009, FormatString.StringToDouble(Text9.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935020010, FormatString.StringToDouble(Text10.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935020011, FormatString.StringToDouble(Text11.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935020012, FormatString.StringToDouble(Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935020013, FormatString.StringToDouble(Text13.Text));
                        WinSkattMain.Instance.AnyForm.SetField(935020014, FormatString.StringToDouble(Text14.Text));
                    }
                    break;
                case 4:
                    if (WinSkattMain.Instance.AnyForm.FormExist(937, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(937020001, FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937020002, FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937020003, FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937020004, FormatString.StringToDouble(Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937020005, FormatString.StringToDouble(Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937020006, FormatString.StringToDouble(Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937020007, FormatString.StringToDouble(Text7.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937020008, FormatString.StringToDouble(Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937020009, FormatString.StringToDouble(Text9.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937020010, FormatString.StringToDouble(Text10.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937020011, FormatString.StringToDouble(Text11.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937020012, FormatString.StringToDouble(Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937020013, FormatString.StringToDouble(Text13.Text));
                        WinSkattMain.Instance.AnyForm.SetField(937020014, FormatString.StringToDouble(Text14.Text));
                    }
                    break;
                case 5:
                    if (WinSkattMain.Instance.AnyForm.FormExist(939, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(939020001, FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939020002, FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939020003, FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939020004, FormatString.StringToDouble(Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939020005, FormatString.StringToDouble(Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939020006, FormatString.StringToDouble(Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939020007, FormatString.StringToDouble(Text7.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939020008, FormatString.StringToDouble(Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939020009, FormatString.StringToDouble(Text9.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939020010, FormatString.StringToDouble(Text10.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939020011, FormatString.StringToDouble(Text11.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939020012, FormatString.StringToDouble(Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939020013, FormatString.StringToDouble(Text13.Text));
                        WinSkattMain.Instance.AnyForm.SetField(939020014, FormatString.StringToDouble(Text14.Text));
                    }
                    break;
                case 6:
                    if (WinSkattMain.Instance.AnyForm.FormExist(941, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(941020001, FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941020002, FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941020003, FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941020004, FormatString.StringToDouble(Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941020005, FormatString.StringToDouble(Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941020006, FormatString.StringToDouble(Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941020007, FormatString.StringToDouble(Text7.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941020008, FormatString.StringToDouble(Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941020009, FormatString.StringToDouble(Text9.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941020010, FormatString.StringToDouble(Text10.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941020011, FormatString.StringToDouble(Text11.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941020012, FormatString.StringToDouble(Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941020013, FormatString.StringToDouble(Text13.Text));
                        WinSkattMain.Instance.AnyForm.SetField(941020014, FormatString.StringToDouble(Text14.Text));
                    }
                    break;
                case 7:
                    if (WinSkattMain.Instance.AnyForm.FormExist(370, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(370000101, FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000102, FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000103, FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000104, FormatString.StringToDouble(Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000105, FormatString.StringToDouble(Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000106, FormatString.StringToDouble(Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000107, FormatString.StringToDouble(Text7.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000108, FormatString.StringToDouble(Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000109, FormatString.StringToDouble(Text9.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000110, FormatString.StringToDouble(Text10.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000111, FormatString.StringToDouble(Text11.Text));
                        // Text12 goes to the id read into it by PopulateDialog, keeping the
                        // out-of-order pairing used for type 7.
                        WinSkattMain.Instance.AnyForm.SetField(370000100, FormatString.StringToDouble(Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000112, FormatString.StringToDouble(Text13.Text));
                        WinSkattMain.Instance.AnyForm.SetField(370000032, FormatString.StringToDouble(Text14.Text));
                    }
                    break;
                case 8:
                    if (WinSkattMain.Instance.AnyForm.FormExist(375, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(375000101, FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000102, FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000103, FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000104, FormatString.StringToDouble(Text4.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000105, FormatString.StringToDouble(Text5.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000106, FormatString.StringToDouble(Text6.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000107, FormatString.StringToDouble(Text7.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000108, FormatString.StringToDouble(Text8.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000109, FormatString.StringToDouble(Text9.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000110, FormatString.StringToDouble(Text10.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000111, FormatString.StringToDouble(Text11.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000100, FormatString.StringToDouble(Text12.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000112, FormatString.StringToDouble(Text13.Text));
                        WinSkattMain.Instance.AnyForm.SetField(375000032, FormatString.StringToDouble(Text14.Text));
                    }
                    break;
            }
        }

        /// <summary>
        /// Attaches the shared text box events from AnyForm to the thirteen editable boxes;
        /// WindowClosed removes them from the same boxes.
        /// </summary>
        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text12);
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
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text13);
        }

        /// <summary>
        /// Adds the thirteen editable boxes as whole numbers via FormatString.StringToLong and
        /// shows the total in Text14 in the same display format as the loaded values. Text14 is
        /// left out of the sum because it holds the result.
        /// </summary>
        private void Sum()
        {
            var sum = (long)0;

            // The initial zero is overwritten here; each box is converted on its own, so one box
            // that fails to parse only affects its own term.
            sum = FormatString.StringToLong(Text1.Text) + FormatString.StringToLong(Text2.Text) + FormatString.StringToLong(Text3.Text) + FormatString.StringToLong(Text4.Text) + FormatString.StringToLong(Text5.Text) + FormatString.StringToLong(Text6.Text) + FormatString.StringToLong(Text7.Text) + FormatString.StringToLong(Text8.Text) + FormatString.StringToLong(Text9.Text) + FormatString.StringToLong(Text10.Text) + FormatString.StringToLong(Text11.Text) + FormatString.StringToLong(Text12.Text) + FormatString.StringToLong(Text13.Text);

            // Called after loading, after a changed box loses focus and when OK is pressed, so
            // Text14 follows every edit before ProcessDialog reads it.
            Text14.Text = WinSkattForm.FormatInput(sum);
        }

        /// <summary>
        /// Handles navigation keys in the text boxes: Return moves to the next control, while Up
        /// and Down move backward and forward with the limited focus helper. Other keys pass
        /// through to the text box.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Events raised by anything other than a TextBox are ignored.
            if (!(sender is TextBox))
            {
                return;
            }

            switch (e.Key)
            {
                // Handled is set so the TextBox does not process the Return key itself after focus
                // has moved.
                case Key.Return:
                    FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                // Up moves to the previous control inside LayoutRoot.
                case Key.Up:
                    FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                // Down uses the helper's default direction, the counterpart of the Previous passed
                // for Up.
                case Key.Down:
                    FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Holds the numeric value of the box that last got keyboard focus; TextBox_LostFocus
        /// compares against it to tell whether the user changed the amount.
        /// </summary>
        private long oldValue;

        /// <summary>
        /// When a box loses focus with a new value, copies that value into every later month box up
        /// to Text12 and then recomputes the total. Example: changing Text3 to 500 sets Text4 to
        /// Text12 to 500, leaves Text1, Text2 and Text13 as they were, and Text14 becomes the new
        /// sum.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;

            if (textBox == null)
            {
                return;
            }

            // The comparison is numeric, so text that parses to the same whole number as before
            // copies nothing and does not even refresh the total.
            if (oldValue == FormatString.StringToLong(textBox.Text))
            {
                return;
            }

            // When the focus leaves because the pointer is on OK or Cancel, only the total is
            // refreshed; the later months keep their values so pressing a button right after an
            // edit does not overwrite them.
            if (OkButton.IsMouseOver || CancelButton.IsMouseOver)
            {
                Sum();
                return;
            }

            // The name of the box decides how far the copy reaches; Text12, Text13 and any other
            // box match no case and copy nothing.
            switch (textBox.Name)
            {
                // Text1 fills all eleven following month boxes with its text as typed, so the
                // copies are not reformatted.
                case "Text1":
                    Text2.Text = textBox.Text;
                    Text3.Text = textBox.Text;
                    Text4.Text = textBox.Text;
                    Text5.Text = textBox.Text;
                    Text6.Text = textBox.Text;
                    Text7.Text = textBox.Text;
                    Text8.Text = textBox.Text;
                    Text9.Text = textBox.Text;
                    Text10.Text = textBox.Text;
                    Text11.Text = textBox.Text;
                    Text12.Text = textBox.Text;
                    break;

                case "Text2":
                    Text3.Text = textBox.Text;
                    Text4.Text = textBox.Text;
                    Text5.Text = textBox.Text;
                    Text6.Text = textBox.Text;
                    Text7.Text = textBox.Text;
                    Text8.Text = textBox.Text;
                    Text9.Text = textBox.Text;
                    Text10.Text = textBox.Text;
                    Text11.Text = textBox.Text;
                    Text12.Text = textBox.Text;
                    break;

                case "Text3":
                    Text4.Text = textBox.Text;
                    Text5.Text = textBox.Text;
                    Text6.Text = textBox.Text;
                    Text7.Text = textBox.Text;
                    Text8.Text = textBox.Text;
                    Text9.Text = textBox.Text;
                    Text10.Text = textBox.Text;
                    Text11.Text = textBox.Text;
                    Text12.Text = textBox.Text;
                    break;

                case "Text4":
                    Text5.Text = textBox.Text;
                    Text6.Text = textBox.Text;
                    Text7.Text = textBox.Text;
                    Text8.Text = textBox.Text;
                    Text9.Text = textBox.Text;
                    Text10.Text = textBox.Text;
                    Text11.Text = textBox.Text;
                    Text12.Text = textBox.Text;
                    break;

                case "Text5":
                    Text6.Text = textBox.Text;
                    Text7.Text = textBox.Text;
                    Text8.Text = textBox.Text;
                    Text9.Text = textBox.Text;
                    Text10.Text = textBox.Text;
                    Text11.Text = textBox.Text;
                    Text12.Text = textBox.Text;
                    break;

                case "Text6":
                    Text7.Text = textBox.Text;
                    Text8.Text = textBox.Text;
                    Text9.Text = textBox.Text;
                    Text10.Text = textBox.Text;
                    Text11.Text = textBox.Text;
                    Text12.Text = textBox.Text;
                    break;

                case "Text7":
                    Text8.Text = textBox.Text;
                    Text9.Text = textBox.Text;
                    Text10.Text = textBox.Text;
                    Text11.Text = textBox.Text;
                    Text12.Text = textBox.Text;
                    break;

                case "Text8":
                    Text9.Text = textBox.Text;
                    Text10.Text = textBox.Text;
                    Text11.Text = textBox.Text;
                    Text12.Text = textBox.Text;
                    break;

                case "Text9":
                    Text10.Text = textBox.Text;
                    Text11.Text = textBox.Text;
                    Text12.Text = textBox.Text;
                    break;

                case "Text10":
                    Text11.Text = textBox.Text;
                    Text12.Text = textBox.Text;
                    break;

                // Text11 only has Text12 after it, the last month box in the chain.
                case "Text11":
                    Text12.Text = textBox.Text;
                    break;
            }

            // Runs for every changed box, including those that copy nothing, so Text14 reflects
            // the edit.
            Sum();
        }

        /// <summary>
        /// Static and public, so the value set by the last dialog to close stays readable after the
        /// window is gone; it is false only after OK.
        /// </summary>
        public static bool Cancel = true;

        /// <summary>
        /// Cancel button: keeps Cancel true and closes without writing anything to the form.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }

        /// <summary>
        /// OK button: refreshes the total first so Text14 matches the boxes, then marks the dialog
        /// as accepted and closes it.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            // Needed because a box edited just before the click may not have gone through the full
            // LostFocus path.
            Sum();
            Cancel = false;
            Close();
        }

        /// <summary>
        /// Records the value of the box that is receiving keyboard focus so the LostFocus handler
        /// can detect a change.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var box = sender as TextBox;

            if (box == null)
            {
                return;
            }

            // Stored as a whole number from FormatString.StringToLong, the same conversion
            // LostFocus uses for its comparison.
            oldValue = FormatString.StringToLong(box.Text);
        }
    }
}
