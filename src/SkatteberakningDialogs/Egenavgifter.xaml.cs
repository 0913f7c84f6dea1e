/*
 * Edits four amounts of one calculation in a modal dialog. Initialize copies them from form 931
 * (calculation type 1) or form 933 (type 2) into Text1 to Text4 and snapshots the opening values.
 * ProcessDialog writes the boxes back into the same fields, and each edited box is written back
 * and the total recomputed as soon as it loses focus. Closing with Cancel still true restores the
 * snapshot and writes it back, which undoes the live edits. Initialize must run before the window
 * closes, because closing reads snapshot entries 0 to 3.
 */
using CommonWinSkattFunctions;
using CoreConversionManager;
using CoreFormMode;
using CoreFormModel;
using CoreMain;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using SkatteberakningMain;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WinSkattDialogs;
using WinSkattMainClass;

namespace SkatteberakningDialogs
{
    public partial class Egenavgifter
    {
        /// <summary>
        /// Static, so every instance shares it and callers read it after the dialog closes. The
        /// constructor resets it to true, so any close other than Ok counts as a cancel.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// The focused box's value, parsed on focus entry and compared on lost focus to detect an
        /// edit.
        /// </summary>
        double oldValue = 0;
        List<string> added = new List<string>();
        /// <summary>
        /// While true, Initialize registers the box events and takes the snapshot. It is reset on
        /// close and after the specification dialog is accepted.
        /// </summary>
        bool AddDefaultValues = true;
        bool enableControls;
        /// <summary>
        /// Stored by Initialize for ProcessDialog. A value other than 1 or 2 leaves both the boxes
        /// and the fields untouched.
        /// </summary>
        int typeBerakning = 0;

        public Egenavgifter(Window tmpWindow)
        {
            InitializeComponent();
            // Centres the dialog over tmpWindow using a fixed height of 267 and a width of 395.
            Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - (267 / 2d);
            Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - (395 / 2d);

            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        //Hämtar senast öppnade dialog
        private void WindowInitialized(object sender, EventArgs e)
        {
            // The owner is the newest window owned by the calculation window, or that window
            // itself when it owns none, so the dialog stacks on top.
            if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMain.Instance.SkatteBerakning;
            }
            else
            {
                Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            // Puts the snapshot back into the boxes and writes it to the form, overwriting values
            // stored by earlier lost-focus edits, then recomputes the total.
            if (Cancel)
            {
                Text1.Text = added[0];
                Text2.Text = added[1];
                Text3.Text = added[2];
                Text4.Text = added[3];
                ProcessDialog();//Återställ / Antingen använd eller ej det man eventuellt angett som avvikande belopp
                Skatteberakning.Instance.SumCurrentBerakning(false);
            }
            // Emptying the snapshot and setting the flag lets a later Initialize on this instance
            // take a fresh snapshot.
            added.Clear();//Rensa listan
            AddDefaultValues = true;

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        public void Initialize(int typeOfBerakning, bool controlsToEnable)
        {
            if (AddDefaultValues)
            {
                SetupEvents();
            }
            enableControls = controlsToEnable;
            typeBerakning = typeOfBerakning;
            switch (typeOfBerakning)
            {
                case 1:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010001));

                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010004));

                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010010));

                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010012), true);
                    }
                    break;
                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010001));

                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010004));

                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010010));

                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010012), true);
                    }
                    break;
            }
            // The snapshot is taken once per opening, so reloads after an edit keep the opening
            // text. For example, if Text2 opened at 500 and was edited to 700, added[1] still
            // holds the 500 text for cancel to restore.
            if (AddDefaultValues)
            {
                added.Clear();
                added.Add(Text1.Text);
                added.Add(Text2.Text);
                added.Add(Text3.Text);
                added.Add(Text4.Text);
                AddDefaultValues = false;
            }
            SetupControls();
        }

        private void SetupControls()
        {
            // Only Text2 and Text3 are toggled here. Focus goes to Text2 when they are editable,
            // otherwise to Ok.
            Text2.IsEnabled = enableControls;
            Text3.IsEnabled = enableControls;
            if (enableControls == true)
            {
                Text2.Focus();
            }
            else
            {
                Ok_Button.Focus();
            }
        }

        public void ProcessDialog()
        {
            // Parses each box with StringToDouble and stores it in the field it was loaded from,
            // only when the matching form exists.
            switch(typeBerakning)
            {
                case 1:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(931010001, CoreCommonTypes.FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931010004, CoreCommonTypes.FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931010010, CoreCommonTypes.FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(931010012, CoreCommonTypes.FormatString.StringToDouble(Text4.Text));
                    }
                    break;
                case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(933010001, CoreCommonTypes.FormatString.StringToDouble(Text1.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933010004, CoreCommonTypes.FormatString.StringToDouble(Text2.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933010010, CoreCommonTypes.FormatString.StringToDouble(Text3.Text));
                        WinSkattMain.Instance.AnyForm.SetField(933010012, CoreCommonTypes.FormatString.StringToDouble(Text4.Text));
                    }
                    break;
            }
        }

        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
        }

        /// <summary>
        /// Builds a four-digit birth year from the first two digits of a personal number and tests
        /// it against a cut-off. An empty argument falls back to BasInfo's number. Someone over a
        /// hundred, or a number of two characters or fewer, gives false.
        /// </summary>
        public bool IsUngdom(string pNo = "")
        {
            if (pNo.Length == 0)
                pNo = WinSkattMain.Instance.BasInfo.PersonNo;

            if (WinSkattForm.OverHundredYearsOld(pNo))
                return false;

            string FullPersonNo = "";

            if (pNo.Length > 2)
            {
                // A century prefix of "20" or "19" plus the first two digits gives the year; for
                // example, "95…" not born after 2000 gives 1995.
                if (WinSkattMain.Instance.AnyForm.BornAfter2000(pNo))
                    FullPersonNo = "20";
                else
                    FullPersonNo = "19";

                FullPersonNo += pNo.Substring(0, 2);
                double year = CoreCommonTypes.FormatString.StringToLong(FullPersonNo);
                double diff = 0;

                // The cut-off is 2017 − 25 = 1992 for Fysiker and 2018 − 25 = 1993 otherwise. It
                // uses the global calculation type, not typeBerakning. So 1992 passes only for
                // Fysiker, while 1995 always passes.
                if(Skatteberakning.Instance.typeOfBerakning == Skatteberakning.TypeOfBerakning.Fysiker)
                    diff = CoreCommonTypes.FormatString.StringToLong("2017") - 25;
                else
                    diff = CoreCommonTypes.FormatString.StringToLong("2018") - 25;

                if (year >= diff)
                    return true;
                else
                    return false;
            }
            return false;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox TB = sender as TextBox;
            if (TB == null)
                return;

            switch (e.Key)
            {
                case Key.Enter:
                    // Enter, Up and Down move focus, and setting Handled stops the text box from
                    // acting on the key. Other keys pass through.
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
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

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox TB = sender as TextBox;
            if (TB == null)
                return;

            // Only a change in the parsed number triggers work, so tabbing through without editing
            // rewrites nothing. Afterwards, Initialize reloads the boxes from the recomputed form.
            // The snapshot and events are kept because the flag is false. For example, with
            // oldValue 1000 and the box now reading 1200, the value is written, summed and
            // reloaded.
            if (oldValue != CoreCommonTypes.FormatString.StringToDouble(TB.Text))
            {
                ProcessDialog();//Återställ / Antingen använd eller ej det man eventuellt angett som avvikande belopp
                Skatteberakning.Instance.SumCurrentBerakning(false);
                Initialize(typeBerakning, enableControls);
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox TB = sender as TextBox;
            if (TB == null)
                return;

            oldValue = CoreCommonTypes.FormatString.StringToDouble(TB.Text);
        }

        //uppdatera
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Opens the specification dialog modally for the same type; its static Cancel tells
            // whether it was accepted.
            SpecEgenavgifter DialogWindow = new SpecEgenavgifter();
            DialogWindow.Initialize(typeBerakning);
            DialogWindow.ShowDialog();

            if (!SpecEgenavgifter.Cancel)
            {
                DialogWindow.ProcessDialog();
                Skatteberakning.Instance.SumCurrentBerakning(false);
                // Re-arming the flag makes Initialize take a new snapshot, so a later cancel
                // restores the specification's results rather than the earlier opening values.
                AddDefaultValues = true;
                Initialize(typeBerakning, enableControls);
            }

            DialogWindow = null;
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Egenavgifter.Cancel = true;
            Close();
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // With Cancel false, WindowClosed keeps what lost-focus edits already stored and
            // writes nothing more.
            Egenavgifter.Cancel = false;
            Close();
        }
    }
}
