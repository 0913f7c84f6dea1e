/*
 * A WPF dialog that, once Initialize is called, loads numeric fields from one of two forms into
 * its text boxes. The form is chosen by calculation type 1 or 2. CalculateSum then spreads the
 * amount in Text25 over seven claimed amounts in a fixed order and shows the claimed and granted
 * totals. ProcessDialog writes the boxes back to the same form. The buttons open sub-dialogs; when
 * one reports OK, this dialog saves its values, has the overall calculation summed or created, and
 * calls Initialize again to show refreshed values. The static Cancel flag tells the caller whether
 * the dialog was closed with Ok or Avbryt.
 */
using System;
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonWinSkattFunctions;
using CoreSharedResources.Dialogs;
using SkatteberakningMain;
using WinSkattMainClass;

using CoreCommonTypes;

namespace SkatteberakningDialogs
{
    /// <summary>
    /// Interaction logic for Skattereduktion.xaml
    /// </summary>
    public partial class Skattereduktion : Window
    {
        /// <summary>
        /// Selects which form Initialize reads and ProcessDialog writes: 1 and 2 each map to their
        /// own form, and any other value reads and writes nothing. It is also passed on to every
        /// sub-dialog.
        /// </summary>
        int TypeOfBerakning;
        /// <summary>
        /// Set from a flag field during Initialize when it equals 1. It keeps its earlier value
        /// when the form is missing, and it is only passed on to the SpecKapital and Pensionsavgift
        /// sub-dialogs.
        /// </summary>
        bool IsAuto;
        /// <summary>
        /// Passed to the Rot/Rut and job-deduction sub-dialogs. After those two dialogs it also
        /// gates whether this dialog saves and reloads.
        /// </summary>
        bool controlsEnabled;

        /// <summary>
        /// Static, so it is shared by every instance. A caller reads it after ShowDialog returns:
        /// false means Ok was pressed, true means Avbryt or any other way of closing.
        /// </summary>
        public static bool Cancel = true;

        #region Loaded/Init/Close events

        /// <summary>
        /// If tmpWindow is null, the dialog is centred on the screen instead of over a parent
        /// window.
        /// </summary>
        public Skattereduktion(Window tmpWindow)
        {          
            InitializeComponent();

            if (tmpWindow != null)
            {
                // Centres the dialog over tmpWindow using a fixed size of 625 by 442.5 rather than
                // its measured size. For example, a parent with Top 100 and ActualHeight 800 gives
                // 100 + 400 - 221.25 = 278.75.
                Top = (tmpWindow.Top + ((tmpWindow.ActualHeight / 2) - 442.5 / 2));
                // 625 / 2 is integer division and yields 312. For example, a parent with Left 0
                // and ActualWidth 1000 gives 500 - 312 = 188.
                Left = (tmpWindow.Left + ((tmpWindow.ActualWidth / 2) - (625 / 2)));
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }


            // Paired with Deinitialize in WindowClosed, so each dialog is registered with the zoom
            // manager only while it is open.
            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            // Resets the shared flag so that a false left by an earlier instance is not read as
            // this dialog's result.
            Cancel = true;
        }
        
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Chooses the owner window. If a SkatteBerakning window exists it is used as the base,
        /// otherwise the main window is. When the base already owns windows, the last entry in its
        /// OwnedWindows becomes the owner, so this dialog is parented to that window rather than to
        /// the base itself.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMain.Instance.SkatteBerakning == null)
            {
                if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                {
                    Owner = WinSkattMain.Instance.MainWindow;
                }
                else
                {
                    Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
                }
            }
            else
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
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Clears handlers on the same boxes that SetupEvents set up: Text1 to Text18 and
            // Text22 to Text29. When a box is added to one list, it must be added to the other as
            // well.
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
                        
            WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Must be called after construction and before ShowDialog; until then the boxes are empty
        /// and TypeOfBerakning is 0. It is called again after each sub-dialog that saves, to reload
        /// the stored values.
        /// </summary>
        public void Initialize(bool enableControls, int typeOfBerakning)
        {
            // WindowClosed clears these again. Setting them up twice attaches nothing twice.
            SetupEvents();
            TypeOfBerakning = typeOfBerakning;
            controlsEnabled = enableControls;

            // Both cases fill the same boxes from the same field suffixes in different forms. If
            // the form does not exist, the boxes keep their current text and CalculateSum still
            // runs on it. Text3, Text6, Text9, Text12, Text15 and Text18 are not loaded here;
            // CalculateSum fills them.
            switch (typeOfBerakning)
            {
                case 1:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020043, 1), true);
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020042, 1), true);
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020080, 1), true);
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020002, 1), true);
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020033, 1), true);
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020034, 1), true);
                        Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020048, 1), true);
                        Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020049, 1), true);
                        Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020022, 1), true);
                        Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020026, 1), true);
                        Text16.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020055, 1), true);
                        Text22.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020084, 1), true);
                        Text23.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020085, 1), true);
                        Text24.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020030, 1), true);
                        Text25.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020031, 1), true);
                        Text26.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020032, 1), true);
                        Text27.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020086, 1), true);
                        Text28.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020087, 1), true);
                        Text29.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931020088, 1), true);

                        // IsAuto becomes true only when the flag field equals exactly 1; any other
                        // value makes it false.
                        IsAuto = WinSkattMain.Instance.AnyForm.GetField(900010111, 1) == 1;
                    }
                    break;
                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020043, 1), true);
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020042, 1), true);
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020080, 1), true);
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020002, 1), true);
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020033, 1), true);
                        Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020034, 1), true);
                        Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020048, 1), true);
                        Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020049, 1), true);
                        Text13.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020022, 1), true);
                        Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020026, 1), true);
                        Text16.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020055, 1), true);
                        Text22.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020084, 1), true);
                        Text23.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020085, 1), true);
                        Text24.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020030, 1), true);
                        Text25.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020031, 1), true);
                        Text26.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020032, 1), true);
                        Text27.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020086, 1), true);
                        Text28.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020087, 1), true);
                        Text29.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933020088, 1), true);

                        IsAuto = WinSkattMain.Instance.AnyForm.GetField(910010111, 1) == 1;
                    }
                    break;
            }

            // Runs after loading, so the granted and total boxes always match the loaded inputs,
            // even when a stored value differs from what the cascade yields.
            CalculateSum();
            // Focus goes to the OK button, not to an input box, so pressing Enter right away can
            // confirm the dialog.
            Ok_Button.Focus();
        }

        #region CalculateSum
        /// <summary>
        /// Computes seven granted amounts in a fixed priority order. The pairs, claimed then
        /// granted, are Text2 to Text3, Text5 to Text6, Text8 to Text9, Text11 to Text12, Text14 to
        /// Text15, Text16 to Text18 and Text28 to Text29. Each granted amount is MinValue of its
        /// claimed amount and PosValue of the amount still left in Fvb, and that granted amount is
        /// then subtracted from Fvb. Earlier rows are served first, so reordering the steps changes
        /// the results.
        /// </summary>
        private void CalculateSum()
        {
            // Fvb starts as the amount available to be spread across the seven rows.
            double Fvb = FormatString.StringToDouble(Text25.Text);
            // Text22 gets the total of all seven claimed amounts, before any limit is applied.
            double sum = FormatString.StringToDouble(Text2.Text) +
                        FormatString.StringToDouble(Text5.Text) +
                        FormatString.StringToDouble(Text8.Text) +
                        FormatString.StringToDouble(Text11.Text) +
                        FormatString.StringToDouble(Text14.Text) +
                        FormatString.StringToDouble(Text16.Text) +
                        FormatString.StringToDouble(Text28.Text);
            Text22.Text = WinSkattForm.FormatInput(sum);

            double outData = 0;
            // The first row is limited by Fvb directly, without the PosValue wrapper used in the
            // later rows.
            Text3.Text = WinSkattForm.FormatInput
                (CTMath.MinValue(FormatString.StringToDouble(Text2.Text), Fvb));

            // The subtraction uses the value read back from the formatted box, so Fvb drops by
            // exactly what is displayed. Example, taking MinValue as the smaller value and
            // PosValue as flooring at zero: with Fvb 10000 and claims of 4000, 8000 and 500, the
            // granted amounts are 4000, then 6000 (leaving Fvb at 0), then 0.
            outData = FormatString.StringToDouble(Text3.Text);
            Fvb = Fvb - outData;

            // Once earlier rows have used up Fvb, PosValue keeps a negative remainder from
            // becoming the limit, so later rows receive 0 under the reading above.
            Text6.Text = WinSkattForm.FormatInput
                (CTMath.MinValue(FormatString.StringToDouble(Text5.Text), CTMath.PosValue(Fvb)));

            outData = FormatString.StringToDouble(Text6.Text);
            Fvb = Fvb - outData;
            Text9.Text = WinSkattForm.FormatInput
                (CTMath.MinValue(FormatString.StringToDouble(Text8.Text), CTMath.PosValue(Fvb)));

            outData = FormatString.StringToDouble(Text9.Text);
            Fvb = Fvb - outData;
            Text12.Text = WinSkattForm.FormatInput
                (CTMath.MinValue(FormatString.StringToDouble(Text11.Text), CTMath.PosValue(Fvb)));

            outData = FormatString.StringToDouble(Text12.Text);
            Fvb = Fvb - outData;
            Text15.Text = WinSkattForm.FormatInput
                (CTMath.MinValue(FormatString.StringToDouble(Text14.Text), CTMath.PosValue(Fvb)));

            outData = FormatString.StringToDouble(Text15.Text);
            Fvb = Fvb - outData;
            Text18.Text = WinSkattForm.FormatInput
                (CTMath.MinValue(FormatString.StringToDouble(Text16.Text), CTMath.PosValue(Fvb)));

            outData = FormatString.StringToDouble(Text18.Text);
            Fvb = Fvb - outData;
            Text29.Text = WinSkattForm.FormatInput
                (CTMath.MinValue(FormatString.StringToDouble(Text28.Text), CTMath.PosValue(Fvb)));

            // Text23 is the total actually granted; it equals Text22 only when Fvb was large
            // enough for every claim.
            sum = FormatString.StringToDouble(Text3.Text) +
                       FormatString.StringToDouble(Text6.Text) +
                       FormatString.StringToDouble(Text9.Text) +
                       FormatString.StringToDouble(Text12.Text) +
                       FormatString.StringToDouble(Text15.Text) +
                       FormatString.StringToDouble(Text18.Text) +
                       FormatString.StringToDouble(Text29.Text);
            Text23.Text = WinSkattForm.FormatInput(sum);
        }
        #endregion

        #region Process
        /// <summary>
        /// Writes the boxes back to the form chosen by TypeOfBerakning, parsing each text with
        /// StringToDouble. It does nothing when the form is missing or the type is neither 1 nor 2.
        /// It also stores the computed totals Text22 and Text23 and the last granted amount,
        /// Text29. Ok does not call this method; it is public, so field values reach the forms only
        /// when something calls it.
        /// </summary>
        public void ProcessDialog()
        {
            switch (TypeOfBerakning)
            {
                case 1:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(931020043, FormatString.StringToDouble(Text1.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020042, FormatString.StringToDouble(Text2.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020080, FormatString.StringToDouble(Text4.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020002, FormatString.StringToDouble(Text5.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020033, FormatString.StringToDouble(Text7.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020034, FormatString.StringToDouble(Text8.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020049, FormatString.StringToDouble(Text11.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020022, FormatString.StringToDouble(Text13.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020026, FormatString.StringToDouble(Text14.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020084, FormatString.StringToDouble(Text22.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020085, FormatString.StringToDouble(Text23.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020030, FormatString.StringToDouble(Text24.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020031, FormatString.StringToDouble(Text25.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020032, FormatString.StringToDouble(Text26.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020086, FormatString.StringToDouble(Text27.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020087, FormatString.StringToDouble(Text28.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(931020088, FormatString.StringToDouble(Text29.Text), 1);
                    }
                    break;
                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(933020043, FormatString.StringToDouble(Text1.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020042, FormatString.StringToDouble(Text2.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020080, FormatString.StringToDouble(Text4.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020002, FormatString.StringToDouble(Text5.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020033, FormatString.StringToDouble(Text7.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020034, FormatString.StringToDouble(Text8.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020049, FormatString.StringToDouble(Text11.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020022, FormatString.StringToDouble(Text13.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020026, FormatString.StringToDouble(Text14.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020084, FormatString.StringToDouble(Text22.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020085, FormatString.StringToDouble(Text23.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020030, FormatString.StringToDouble(Text24.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020031, FormatString.StringToDouble(Text25.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020032, FormatString.StringToDouble(Text26.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020086, FormatString.StringToDouble(Text27.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020087, FormatString.StringToDouble(Text28.Text), 1);
                        WinSkattMain.Instance.AnyForm.SetField(933020088, FormatString.StringToDouble(Text29.Text), 1);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion 
        #endregion

        #region SetupEvents()
        /// <summary>
        /// Attaches the shared text-box handlers to each listed box. Text19, Text20 and Text21 are
        /// not in the list.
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
        }
        #endregion

        #region KeyDown events

        /// <summary>
        /// Handles key presses only when the sender is a TextBox; any other sender is ignored.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox)) return;

            switch (e.Key)
            {
                // Enter moves focus to the next control inside LayoutRoot. Handled stops the key
                // from travelling further along the route.
                case Key.Return:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                // The arrow keys move focus backward and forward through the limited navigation
                // helper in place of the text box's default handling.
                case Key.Up:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Next);
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Click events

        /// <summary>
        /// Opens the Rot/Rut specification only when form 102 exists; otherwise it shows a message.
        /// The following check reads the static Cancel flag left by that sub-dialog.
        /// </summary>
        private void Husavdrag_Click(object sender, RoutedEventArgs e)
        {
            if (WinSkattMain.Instance.AnyForm.FormExist(102, 1))
                WinSkattDialogs.RotochRut.Open(true, controlsEnabled, TypeOfBerakning);
            else
                QuickMessage.Show("Specifikationen kan bara visas om man har blanketten Inkomstdeklaration 1.");

            // The order matters here. Saving first lets the recalculation see this dialog's
            // current edits. Summing updates the stored values, and Initialize then reloads them
            // into the boxes. If no calculation exists yet, one is created with 102 in place of
            // summing.
            if ((WinSkattDialogs.RotochRut.Cancel == false) && (controlsEnabled == true))
            {
                ProcessDialog();
                if (Skatteberakning.Instance != null)
                    Skatteberakning.Instance.SumCurrentBerakning(false);
                else
                    Skatteberakning.CreateBerakning(102);
                Initialize(controlsEnabled, TypeOfBerakning);
            }
        }

        /// <summary>
        /// SpecKapital is only shown. Nothing is saved or reloaded afterwards, whatever its result.
        /// </summary>
        private void Kapital_Click(object sender, RoutedEventArgs e)
        {
            SpecKapital VB = new SpecKapital(this);

            VB.Initialize(IsAuto, TypeOfBerakning);
            VB.ShowDialog();
        }

        /// <summary>
        /// Same flow as Husavdrag_Click, but it opens the job-deduction specification and reads
        /// that dialog's Cancel flag.
        /// </summary>
        private void Jobbskatteavdrag_Click(object sender, RoutedEventArgs e)
        {
            if (WinSkattMain.Instance.AnyForm.FormExist(102, 1))
                WinSkattDialogs.JobbSkatteAvdrag.Open(true, controlsEnabled, TypeOfBerakning);
            else
                QuickMessage.Show("Specifikationen kan bara visas om man har blanketten Inkomstdeklaration 1.");

            if ((WinSkattDialogs.JobbSkatteAvdrag.Cancel == false) && (controlsEnabled == true))
            {
                ProcessDialog();
                if (Skatteberakning.Instance != null)
                    Skatteberakning.Instance.SumCurrentBerakning(false);
                else
                    Skatteberakning.CreateBerakning(102);
                Initialize(controlsEnabled, TypeOfBerakning);
            }
        }

        private void Pensionsavgift_Click(object sender, RoutedEventArgs e)
        {
            Pensionsavgift VB = new Pensionsavgift(this);

            VB.Initialize(IsAuto, TypeOfBerakning);
            VB.ShowDialog();
            // Unlike the two buttons above, this save-and-reload runs whenever the sub-dialog
            // reports OK, whatever controlsEnabled is.
            if (Pensionsavgift.Cancel == false)
            {
                ProcessDialog();
                if (Skatteberakning.Instance != null)
                    Skatteberakning.Instance.SumCurrentBerakning(false);
                else
                    Skatteberakning.CreateBerakning(102);
                Initialize(controlsEnabled, TypeOfBerakning);
            }
        }
         
        /// <summary>
        /// Opens the SjoInkomst dialog with the current type. When it reports OK, this dialog
        /// saves, the calculation is recalculated, and the boxes are reloaded in the same order as
        /// above.
        /// </summary>
        private void Sjoinkomst_Click(object sender, RoutedEventArgs e)
        {
            SjoInkomst VB = new SjoInkomst(this);

            VB.Initialize(TypeOfBerakning);
            VB.ShowDialog();
            if (SjoInkomst.Cancel == false)
            {
                ProcessDialog();
                if (Skatteberakning.Instance != null)
                    Skatteberakning.Instance.SumCurrentBerakning(false);
                else
                    Skatteberakning.CreateBerakning(102);
                Initialize(controlsEnabled, TypeOfBerakning);
            }
        }
        
        /// <summary>
        /// Same flow as Sjoinkomst_Click, but it opens BegrforFastighetsavgifdt and checks that
        /// dialog's static Cancel flag.
        /// </summary>
        private void Fastighetsavgift_Click(object sender, RoutedEventArgs e)
        {
            BegrforFastighetsavgifdt VB = new BegrforFastighetsavgifdt(this);

            VB.Initialize(TypeOfBerakning);
            VB.ShowDialog();
            if (BegrforFastighetsavgifdt.Cancel == false)
            {
                ProcessDialog();
                if (Skatteberakning.Instance != null)
                    Skatteberakning.Instance.SumCurrentBerakning(false);
                else
                    Skatteberakning.CreateBerakning(102);
                Initialize(controlsEnabled, TypeOfBerakning);
            }
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Sets the flag explicitly before closing, so the caller sees true even if Ok had not
            // been pressed first.
            Cancel = true;
            Close();
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // Only marks the result as OK and closes; it saves nothing itself.
            Cancel = false;
            Close();
        }

        #endregion
    }
}
