/*
 * Lets the user view and edit ten numeric amounts and two radio choices stored in one of two forms
 * of the shared WinSkattMain.Instance.AnyForm store. Initialize attaches handlers to the text
 * boxes and loads field values into the controls, and ProcessDialog writes the controls back into
 * the same fields. The same pair of integers picks the form (931 or 933) and one of two field-id
 * sets in both methods, so the two calls must get matching arguments or values land in different
 * fields than they came from. Ok and Avbryt set the static Cancel flag and close the window, and
 * closing detaches the handlers and the zoom registration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CoreSharedResources.Dialogs;
using WinSkattDialogs;
using WinSkattMainClass;

namespace SkatteberakningDialogs
{
    public partial class UtlandskskattAdvINK1 : Window
    {
        /// <summary>
        /// Static, so one value is shared by every instance of this dialog. The constructor resets
        /// it to true and only Ok sets it to false, so after the window closes a caller can read it
        /// to tell whether the user confirmed. Constructing a second instance resets it for
        /// everyone.
        /// </summary>
        public static bool Cancel = true;

        /// <summary>
        /// Positions the dialog by taking the centre of tmpWindow and subtracting fixed offsets.
        /// For example, Top 100 and ActualHeight 800 give 100 + 400 - 246 = 254. ActualHeight and
        /// ActualWidth are used, so tmpWindow must already be laid out; otherwise both are zero and
        /// the dialog is placed above and left of tmpWindow's corner.
        /// </summary>
        public UtlandskskattAdvINK1(Window tmpWindow)
        {
            InitializeComponent();
            Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - 246;
            Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - 198;

            // Registers this window with the zoom manager, which WindowClosed undoes through
            // Deinitialize.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Resets the shared flag so a false left by an earlier instance's Ok does not carry
            // over. Closing by any path other than Ok, including the window's own close button,
            // leaves it true.
            Cancel = true;
        }

        void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Chooses the owner as the last entry in SkatteBerakning's OwnedWindows collection, or
        /// SkatteBerakning itself when that collection is empty. So when another window owned by
        /// SkatteBerakning is open, this dialog is owned by that window rather than by
        /// SkatteBerakning.
        /// </summary>
        void WindowInitialized(object sender, EventArgs e)
        {
            Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0
                ? WinSkattMain.Instance.SkatteBerakning
                : WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
        }

        /// <summary>
        /// Removes what SetupEvents attached to all ten boxes and the zoom registration made in the
        /// constructor. This runs on every close, whether through Ok, Avbryt or otherwise. Any text
        /// box added to SetupEvents needs a matching line here.
        /// </summary>
        void WindowClosed(object sender, EventArgs e)
        {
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
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Loads the controls from one of four field sets: form 931 for case 1 or 933 for case 2,
        /// and within each, one id set when typeOfDebitering matches and another when it does not.
        /// For example, (1, 1) fills Text1 from 931025122, while (1, 0) fills it from 931025022.
        /// </summary>
        public void Initialize(int typeOfBerakning, int typeOfDebitering)
        {
            // Handlers are attached before the switch, so the boxes get them even when no form
            // matches. WindowClosed removes them either way.
            SetupEvents();

            // Any typeOfBerakning other than 1 or 2 skips loading entirely. The boxes keep
            // whatever the XAML gives them and only the focus step below runs.
            switch (typeOfBerakning)
            {
                case 1: //NE
                    // When form 931 does not exist, nothing is read and the title is left
                    // unchanged.
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        if (typeOfDebitering == 1)
                        {
                            // The title is replaced only in this branch; the else branch keeps the
                            // title set in XAML.
                            Title = "Avräkning utländsk skatt PD 4314";

                            // The box-to-id mapping does not follow id order: Text3 reads ...131
                            // and Text8 reads ...130, while the others run through 122 to 129.
                            // ProcessDialog writes back with the same mapping, so any change must
                            // be made in both methods.
                            Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025122, 1));
                            Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025123, 1));
                            Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025131, 1));
                            Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025124, 1));
                            Text5.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025125, 1));
                            Text6.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025126, 1));
                            Text7.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025127, 1));
                            Text8.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025130, 1));
                            Text9.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025128, 1));
                            // Only Text10 passes true as a second argument to FormatInput, so it
                            // is formatted differently from the other nine boxes.
                            Text10.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025129, 1), true);

                            // A stored value of exactly 1 checks the button; any other value
                            // leaves it unchecked.
                            Radio1.IsChecked = WinSkattMain.Instance.AnyForm.GetField(931025401, 1) == 1 ? true : false;
                            Radio2.IsChecked = WinSkattMain.Instance.AnyForm.GetField(931025402, 1) == 1 ? true : false;
                        }

                        else
                        {
                            // This branch is taken for every typeOfDebitering other than 1. It
                            // uses the same box order with the ...0xx ids and radio ids ...101 and
                            // ...102.
                            Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025022, 1));
                            Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025023, 1));
                            Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025031, 1));
                            Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025024, 1));
                            Text5.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025025, 1));
                            Text6.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025026, 1));
                            Text7.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025027, 1));
                            Text8.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025030, 1));
                            Text9.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025028, 1));
                            Text10.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025029, 1), true);

                            Radio1.IsChecked = WinSkattMain.Instance.AnyForm.GetField(931025101, 1) == 1 ? true : false;
                            Radio2.IsChecked = WinSkattMain.Instance.AnyForm.GetField(931025102, 1) == 1 ? true : false;
                        }
                    }
                    break;

                case 2: //HV
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        // In this case the matching value is 2, not 1 as in case 1. Any other
                        // value, including 1, takes the else branch.
                        if (typeOfDebitering == 2)
                        {
                            Title = "Avräkning utländsk skatt PD 4314";

                            Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025122, 1));
                            Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025123, 1));
                            Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025131, 1));
                            Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025124, 1));
                            Text5.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025125, 1));
                            Text6.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025126, 1));
                            Text7.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025127, 1));
                            Text8.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025130, 1));
                            Text9.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025128, 1));
                            Text10.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025129, 1), true);

                            Radio1.IsChecked = WinSkattMain.Instance.AnyForm.GetField(933025401, 1) == 1 ? true : false;
                            Radio2.IsChecked = WinSkattMain.Instance.AnyForm.GetField(933025402, 1) == 1 ? true : false;
                        }
                        else
                        {
                            Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025022, 1));
                            Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025023, 1));
                            Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025031, 1));
                            Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025024, 1));
                            Text5.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025025, 1));
                            Text6.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025026, 1));
                            Text7.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025027, 1));
                            Text8.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025030, 1));
                            Text9.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025028, 1));
                            Text10.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025029, 1), true);

                            Radio1.IsChecked = WinSkattMain.Instance.AnyForm.GetField(933025101, 1) == 1 ? true : false;
                            Radio2.IsChecked = WinSkattMain.Instance.AnyForm.GetField(933025102, 1) == 1 ? true : false;
                        }
                    }
                    
                    break;
            }

            // Text1 gets focus whichever branch ran, including when nothing was loaded.
            Text1.Focus();
        }

        /// <summary>
        /// Writes the controls back using the same branching as Initialize, so it must get the same
        /// two arguments. It does not check Cancel, so calling it after Avbryt still stores the box
        /// contents. It does nothing when the form does not exist or typeOfBerakning is not 1 or 2.
        /// </summary>
        public void ProcessDialog(int typeOfBerakning, int typeOfDebitering)
        {
            switch (typeOfBerakning)
            {
                case 1: //NE
                    if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                    {
                        if (typeOfDebitering == 1)
                        {
                            // Each box's text goes through StringToDouble before it is stored.
                            // Whatever that conversion returns for text it cannot read is what
                            // ends up in the field.
                            WinSkattMain.Instance.AnyForm.SetField(931025122, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025123, CoreCommonTypes.FormatString.StringToDouble(Text2.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025131, CoreCommonTypes.FormatString.StringToDouble(Text3.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025124, CoreCommonTypes.FormatString.StringToDouble(Text4.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025125, CoreCommonTypes.FormatString.StringToDouble(Text5.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025126, CoreCommonTypes.FormatString.StringToDouble(Text6.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025127, CoreCommonTypes.FormatString.StringToDouble(Text7.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025130, CoreCommonTypes.FormatString.StringToDouble(Text8.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025128, CoreCommonTypes.FormatString.StringToDouble(Text9.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025129, CoreCommonTypes.FormatString.StringToDouble(Text10.Text), 1);

                            // IsChecked is a nullable bool, so only true is stored as 1 and both
                            // false and null are stored as 0. This matches the "== 1" test
                            // Initialize uses when reading the value back.
                            WinSkattMain.Instance.AnyForm.SetField(931025401, Radio1.IsChecked == true ? 1 : 0, 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025402, Radio2.IsChecked == true ? 1 : 0, 1);
                            }
                        else
                        {
                            // Mirrors Initialize's else branch field for field, including the
                            // out-of-order ...031 and ...030 ids for Text3 and Text8.
                            WinSkattMain.Instance.AnyForm.SetField(931025022, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025023, CoreCommonTypes.FormatString.StringToDouble(Text2.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025031, CoreCommonTypes.FormatString.StringToDouble(Text3.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025024, CoreCommonTypes.FormatString.StringToDouble(Text4.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025025, CoreCommonTypes.FormatString.StringToDouble(Text5.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025026, CoreCommonTypes.FormatString.StringToDouble(Text6.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025027, CoreCommonTypes.FormatString.StringToDouble(Text7.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025030, CoreCommonTypes.FormatString.StringToDouble(Text8.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025028, CoreCommonTypes.FormatString.StringToDouble(Text9.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025029, CoreCommonTypes.FormatString.StringToDouble(Text10.Text), 1);

                            WinSkattMain.Instance.AnyForm.SetField(931025101, Radio1.IsChecked == true ? 1 : 0, 1);
                            WinSkattMain.Instance.AnyForm.SetField(931025102, Radio2.IsChecked == true ? 1 : 0, 1);
                        }
                    }
                    
                    break;

                case 2: //HV
                    if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
                    {
                        // Uses the same test as Initialize's case 2, so a dialog loaded from the
                        // ...1xx ids is saved back to them.
                        if (typeOfDebitering == 2)
                        {
                            WinSkattMain.Instance.AnyForm.SetField(933025122, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025123, CoreCommonTypes.FormatString.StringToDouble(Text2.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025131, CoreCommonTypes.FormatString.StringToDouble(Text3.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025124, CoreCommonTypes.FormatString.StringToDouble(Text4.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025125, CoreCommonTypes.FormatString.StringToDouble(Text5.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025126, CoreCommonTypes.FormatString.StringToDouble(Text6.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025127, CoreCommonTypes.FormatString.StringToDouble(Text7.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025130, CoreCommonTypes.FormatString.StringToDouble(Text8.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025128, CoreCommonTypes.FormatString.StringToDouble(Text9.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025129, CoreCommonTypes.FormatString.StringToDouble(Text10.Text), 1);

                            WinSkattMain.Instance.AnyForm.SetField(933025401, Radio1.IsChecked == true ? 1 : 0, 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025402, Radio2.IsChecked == true ? 1 : 0, 1);
                        }
                        else
                        {
                            // Fallback for case 2 with any typeOfDebitering other than 2; it
                            // writes the same ids its Initialize counterpart read.
                            WinSkattMain.Instance.AnyForm.SetField(933025022, CoreCommonTypes.FormatString.StringToDouble(Text1.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025023, CoreCommonTypes.FormatString.StringToDouble(Text2.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025031, CoreCommonTypes.FormatString.StringToDouble(Text3.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025024, CoreCommonTypes.FormatString.StringToDouble(Text4.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025025, CoreCommonTypes.FormatString.StringToDouble(Text5.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025026, CoreCommonTypes.FormatString.StringToDouble(Text6.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025027, CoreCommonTypes.FormatString.StringToDouble(Text7.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025030, CoreCommonTypes.FormatString.StringToDouble(Text8.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025028, CoreCommonTypes.FormatString.StringToDouble(Text9.Text), 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025029, CoreCommonTypes.FormatString.StringToDouble(Text10.Text), 1);

                            WinSkattMain.Instance.AnyForm.SetField(933025101, Radio1.IsChecked == true ? 1 : 0, 1);
                            WinSkattMain.Instance.AnyForm.SetField(933025102, Radio2.IsChecked == true ? 1 : 0, 1);
                        }
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// Attaches AnyForm's shared text-box handlers to all ten boxes. It is called from
        /// Initialize, and WindowClosed removes the handlers in the same order.
        /// </summary>
        void SetupEvents()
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
        }

        /// <summary>
        /// Gives the text boxes keyboard navigation. Return moves to the next control, Up moves to
        /// the previous one and Down to the next, the last two through the limited variant. Setting
        /// Handled keeps the TextBox from acting on these keys itself, and all other keys pass
        /// through untouched.
        /// </summary>
        void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Ignores events whose sender is not a TextBox, so this handler can be wired to other
            // controls without effect.
            if (!(sender is TextBox)) return;

            switch (e.Key)
            {
                case Key.Return:
                    // The focus search covers only LayoutRoot.Children, so controls outside that
                    // panel are never reached by these keys.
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

        /// <summary>
        /// Cancel path: sets the flag to true explicitly before closing, then WindowClosed does the
        /// cleanup.
        /// </summary>
        void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }

        /// <summary>
        /// The only place Cancel becomes false. It is set before Close, so it already holds false
        /// while the closing handlers run and when the caller reads it afterwards.
        /// </summary>
        void Ok(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            Close();
        }
    }
}
