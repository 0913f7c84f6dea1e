/*
 * A dialog that edits three numeric fields of form 931 (copy 1) and shows a fourth value derived
 * from the third. Initialize fills the boxes from the form, takes a one-time snapshot of their
 * text in added, and enables or locks the inputs. Each edited box is written back to the form on
 * losing focus, and the current calculation is re-summed. Closing without Ok restores the
 * snapshot, writes it back and re-sums, which undoes edits already saved. Initialize must run
 * before the window closes, because WindowClosed reads four snapshot entries.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WinSkattDialogs;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreFormMode;
using CoreTableModel;
using CoreImportExport;


using CoreMain;
using WinSkattMainClass;
using SkatteberakningMain;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;

namespace SkatteberakningDialogs 
{
    public partial class ExpansionsfondNew : Window
    {
        /// <summary>
        /// Static, so every instance shares it. The constructor resets it to true and only Ok sets
        /// it false, so Avbryt or closing the window by any other means takes the restore path in
        /// WindowClosed.
        /// </summary>
        public static bool Cancel = true;

        /// <summary>
        /// Snapshot of Text1 to Text4 taken on the first Initialize. WindowClosed reads indexes 0
        /// to 3, so it throws if Initialize never ran.
        /// </summary>
        private List<string> added = new List<string>();
        /// <summary>
        /// Gates both SetupEvents and the snapshot, so each happens once per open. WindowClosed
        /// resets it to true.
        /// </summary>
        private bool AddDefaultValues = true;
        /// <summary>
        /// Numeric value of the box that last got keyboard focus. TextBox_LostFocus compares
        /// against it to skip writes when nothing changed.
        /// </summary>
        private double oldValue;

        private bool enableControls;

        //------------------------------------------------------------------------
        //   Expansionsfond konstruktor
        //------------------------------------------------------------------------
        public ExpansionsfondNew(Window tmpWindow)
        {
            InitializeComponent();

            // Centres the dialog over tmpWindow using fixed half-dimensions rather than this
            // window's own measured size.
            Top = tmpWindow.Top + tmpWindow.ActualHeight / 2 - 117.5;
            Left = tmpWindow.Left + tmpWindow.ActualWidth / 2 - 165.8;

            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            // Clears any false value left in the static flag by an earlier Ok.
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Owns the dialog by SkatteBerakning when it has no owned windows, otherwise by its
            // most recently owned window, so nested dialogs stack.
            if(WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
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
            // Removes the handlers registered by SetupEvents.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            // The restore path: edits already written by LostFocus are overwritten with the
            // snapshot, saved back, and the totals are recomputed.
            if (Cancel)
            {
                Text1.Text = added[0];
                Text2.Text = added[1];
                Text3.Text = added[2];
                Text4.Text = added[3];

                ProcessDialog((int)Skatteberakning.Instance.typeOfBerakning);

                Skatteberakning.Instance.SumCurrentBerakning(false);
            }

            // After clearing, the next Initialize on this instance registers events again and
            // takes a fresh snapshot.
            added.Clear();

            AddDefaultValues = true;

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }


        /// <summary>
        /// Only typeOfBerakning 1 loads data; setupControls decides whether Text1 to Text3 are
        /// editable.
        /// </summary>
        public void Initialize(int typeOfBerakning, bool setupControls)
        {
            if(AddDefaultValues)
            {
                SetupEvents();
            }

             enableControls = setupControls;

            //Specificera fälten med skrivskyddad, enableControls = false
            if(typeOfBerakning == 1)
            {
                // If the form is missing, the boxes keep their current text, and that text becomes
                // the snapshot.
                if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                {
                    Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010023, 1, null));
                    Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010022, 1, null));

                    Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931015022, 1, null));
                    // Text4 is derived here, not read from a field. For example, Text3 "100000"
                    // gives 100000 * 0.043 = 4300, then RoundDown.
                    double value = CTMath.RoundDown(FormatString.StringToDouble(Text3.Text) * 0.043);
                    Text4.Text = WinSkattForm.FormatInput(value);
                }
            }

            // The snapshot is taken after loading, so a cancel restores the values the form held
            // when the dialog opened.
            if(AddDefaultValues)
            {
                added.Add(Text1.Text);
                added.Add(Text2.Text);
                added.Add(Text3.Text);
                added.Add(Text4.Text);
                AddDefaultValues = false;
            }

            SetupControls();
        }

        /// <summary>
        /// Writes only Text1 to Text3 back to the form; Text4 is never stored. Any type other than
        /// 1 writes nothing.
        /// </summary>
        public void ProcessDialog(int typeOfBerakning)
        {
            if (typeOfBerakning == 1)
            {
                if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
                {
                    WinSkattMain.Instance.AnyForm.SetField(931010023, FormatString.StringToDouble(Text1.Text), 1, null);
                    WinSkattMain.Instance.AnyForm.SetField(931010022, FormatString.StringToDouble(Text2.Text), 1, null);
                    WinSkattMain.Instance.AnyForm.SetField(931015022, FormatString.StringToDouble(Text3.Text), 1, null);
                }
            }
        }

        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
        }

        private void SetupControls()
        {
                Text1.IsEnabled = enableControls;
                Text2.IsEnabled = enableControls;
                Text3.IsEnabled = enableControls;
                // Text4 is always read-only because it is recomputed from Text3.
                Text4.IsEnabled = false;

                if (enableControls) 
                {
                    Text3.Focus();
                }
                else 
                {
                    Ok_Button.Focus();
                }
        }

        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox tmpTextbox = sender as TextBox;

            if (tmpTextbox == null)
            {
                return;
            }

            switch (e.Key)
            {
                // Return, Up and Down move focus between controls and are marked handled so the
                // TextBox ignores them. Other keys pass through.
                case Key.Return:
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, System.Windows.Input.FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tmpTextbox = sender as TextBox;

            if (tmpTextbox != null)
            {
                // Values are compared numerically, so the write and re-sum run only when the
                // parsed number differs from the one recorded when focus arrived.
                if (oldValue != FormatString.StringToDouble(tmpTextbox.Text))
                {
                    // Text4 is refreshed before ProcessDialog so the displayed derived value
                    // matches the new Text3.
                    if(tmpTextbox == Text3)
                    {
                        Text4.Text = WinSkattForm.FormatInput(CTMath.RoundDown(FormatString.StringToDouble(tmpTextbox.Text) * 0.043));
                    }

                    ProcessDialog((int)Skatteberakning.Instance.typeOfBerakning);

                    Skatteberakning.Instance.SumCurrentBerakning(false);
                }
            }
        }
        private void TextBox_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            TextBox tmpTextbox = sender as TextBox;

            if (tmpTextbox == null)
            {
                return;
            }

            // Records the baseline that TextBox_LostFocus compares against.
            oldValue = FormatString.StringToDouble(tmpTextbox.Text);
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // A false Cancel makes WindowClosed skip the restore and keep the values already
            // written.
            Cancel = false;
            Close();
        }
    }
}
