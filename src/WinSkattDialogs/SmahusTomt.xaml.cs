/*
 * Modal WPF dialog that edits a group of form fields through WinSkattMain.Instance.AnyForm: four
 * checkboxes mirror flag fields and one textbox mirrors a numeric field, with multNo passed on
 * every read and write. Open builds the window, Initialize hooks the textbox events, and
 * PreProcessDialog stores the field ids and loads their current values into the controls. While
 * the dialog is up, ProcessDialog keeps Box1, Box2 and Box3 mutually exclusive; Box4 is
 * independent. Only Ok writes the controls back via PostProcessDialog and clears the static Cancel
 * flag, which callers read after Open returns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for SmahusTomt.xaml
    /// </summary>
    public partial class SmahusTomt : Window
    {
        /// <summary>
        /// These hold field identifiers handed in by Open, not field values; PreProcessDialog reads
        /// and PostProcessDialog writes through them.
        /// </summary>
        private long helAvg;
        private long halvAvg;
        private long tomt;
        private long perm;
        private long perm2;
        private long perm3;
        private long fleraVarde;
        /// <summary>
        /// Passed as the last argument of every IsXSet, GetField and SetField call in this dialog.
        /// </summary>
        private long multNo;

        /// <summary>
        /// Static, so it is shared by all instances; each constructor resets it to true, and only
        /// Ok sets it to false, so closing the window any other way reports cancel.
        /// </summary>
        public static bool Cancel = true;

        public SmahusTomt()
        {
            InitializeComponent();
            // Paired with Deinitialize in WindowClosed.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, System.EventArgs e)
        {
            // Owner becomes the last entry in the main window's OwnedWindows, or the main window
            // itself when it owns none.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, System.EventArgs e)
        {
            // Undoes the hookup made by SetupEvents for the same textbox.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        public static void Open(
            long dhelAvg,
            long dhalvAvg,
            long dtomt,
            long dperm,
            long dperm2,
            long dperm3,
            long dfleraVarde,
            long dmultNo)
        {
            // ShowDialog blocks until the window closes, so when Open returns the caller can
            // inspect Cancel to see whether the fields were written.
            SmahusTomt dialog = new SmahusTomt();
            dialog.Initialize(
                dhelAvg,
                dhalvAvg,
                dtomt,
                dperm,
                dperm2,
                dperm3,
                dfleraVarde,
                dmultNo);
            dialog.ShowDialog();
        }

        private void Initialize(
            long dhelAvg,
            long dhalvAvg,
            long dtomt,
            long dperm,
            long dperm2,
            long dperm3,
            long dfleraVarde,
            long dmultNo)
        {
            // Events are hooked before PreProcessDialog fills Text1 with the loaded value.
            SetupEvents();
            PreProcessDialog(
                dhelAvg,
                dhalvAvg,
                dtomt,
                dperm,
                dperm2,
                dperm3,
                dfleraVarde,
                dmultNo);
        }

        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
        }

        private void PreProcessDialog(
            long dhelAvg,
            long dhalvAvg,
            long dtomt,
            long dperm,
            long dperm2,
            long dperm3,
            long dfleraVarde,
            long dmultNo)
        {
            helAvg = dhelAvg;
            halvAvg = dhalvAvg;
            tomt = dtomt;
            perm = dperm;
            perm2 = dperm2;
            perm3 = dperm3;
            fleraVarde = dfleraVarde;
            multNo = dmultNo;

            // Each of Box1 to Box4 is checked exactly when IsXSet reports its field set; perm2 and
            // perm3 are never read here, only cleared on save.
            if (WinSkattMain.Instance.AnyForm.IsXSet(helAvg, multNo))
            {
                Box1.IsChecked = true;
            }
            else
            {
                Box1.IsChecked = false;
            }
            if (WinSkattMain.Instance.AnyForm.IsXSet(halvAvg, multNo))
            {
                Box2.IsChecked = true;
            }
            else
            {
                Box2.IsChecked = false;
            }
            if (WinSkattMain.Instance.AnyForm.IsXSet(tomt, multNo))
            {
                Box3.IsChecked = true;
            }
            else
            {
                Box3.IsChecked = false;
            }
            if (WinSkattMain.Instance.AnyForm.IsXSet(perm, multNo))
            {
                Box4.IsChecked = true;
            }
            else
            {
                Box4.IsChecked = false;
            }
            // Text1 starts with the current value of the fleraVarde field, formatted by
            // FormatInput.
            Text1.Text = WinSkattForm.FormatInput(
                WinSkattMain.Instance.AnyForm.GetField(fleraVarde, multNo));
        }

        /// <summary>
        /// Handles checkbox clicks: checking any of Box1 to Box3 unchecks the other two, while
        /// unchecking one changes nothing, so zero or one of them stays checked. Example: with Box2
        /// checked, checking Box3 clears Box2 and Box1.
        /// </summary>
        private void ProcessDialog(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckBox tempCtrl = sender as CheckBox;
            if (tempCtrl == null) return;

            if (tempCtrl == Box1)
            {
                if ((bool)Box1.IsChecked)
                {
                    Box2.IsChecked = false;
                    Box3.IsChecked = false;
                }
            }
            if (tempCtrl == Box2)
            {
                if ((bool)Box2.IsChecked)
                {
                    Box1.IsChecked = false;
                    Box3.IsChecked = false;
                }
            }
            if (tempCtrl == Box3)
            {
                if ((bool)Box3.IsChecked)
                {
                    Box2.IsChecked = false;
                    Box1.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Each of Box1 to Box3, when checked, writes 1 to its own field and 0 to the other two;
        /// when unchecked it writes 0 to its own field only. Example with only Box2 checked: helAvg
        /// is zeroed twice, halvAvg gets 1, tomt is zeroed twice. If several boxes were loaded
        /// checked and never clicked, the last checked box in order wins, because its branch runs
        /// last and zeroes the others.
        /// </summary>
        private void PostProcessDialog()
        {
            if ((bool)Box1.IsChecked)
            {
                WinSkattMain.Instance.AnyForm.SetField(
                    helAvg,
                    1,
                    multNo);
                WinSkattMain.Instance.AnyForm.SetField(
                    halvAvg,
                    0,
                    multNo);
                WinSkattMain.Instance.AnyForm.SetField(
                    tomt,
                    0,
                    multNo);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(
                    helAvg,
                    0,
                    multNo);
            }
            if ((bool)Box2.IsChecked)
            {
                WinSkattMain.Instance.AnyForm.SetField(
                    helAvg,
                    0,
                    multNo);
                WinSkattMain.Instance.AnyForm.SetField(
                    halvAvg,
                    1,
                    multNo);
                WinSkattMain.Instance.AnyForm.SetField(
                    tomt,
                    0,
                    multNo);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(
                    halvAvg,
                    0,
                    multNo);
            }
            if ((bool)Box3.IsChecked)
            {
                WinSkattMain.Instance.AnyForm.SetField(
                    helAvg,
                    0,
                    multNo);
                WinSkattMain.Instance.AnyForm.SetField(
                    halvAvg,
                    0,
                    multNo);
                WinSkattMain.Instance.AnyForm.SetField(
                    tomt,
                    1,
                    multNo);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(
                    tomt,
                    0,
                    multNo);
            }
            // Checking Box4 sets perm and clears perm2 and perm3; unchecking it clears perm alone,
            // leaving perm2 and perm3 as they were.
            if ((bool)Box4.IsChecked)
            {
                WinSkattMain.Instance.AnyForm.SetField(
                    perm,
                    1,
                    multNo);
                WinSkattMain.Instance.AnyForm.SetField(
                    perm2,
                    0,
                    multNo);
                WinSkattMain.Instance.AnyForm.SetField(
                    perm3,
                    0,
                    multNo);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(
                    perm,
                    0,
                    multNo);
            }
            // The textbox value is always written, whatever the checkbox states, after conversion
            // by StringToDouble.
            WinSkattMain.Instance.AnyForm.SetField(
                fleraVarde,
                FormatString.StringToDouble(Text1.Text),
                multNo);
        }

        /// <summary>
        /// Return and Down move focus forward among LayoutRoot's children and Up moves it back;
        /// marking the event handled stops the textbox's default handling of these keys.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBox == false) return;

            switch (e.Key)
            {
                case Key.Return:
                    {
                        GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                        e.Handled = true;
                        break;
                    }
                case Key.Up:
                    {
                        GeneralDialogFunctions.FocusNextCtrl_Limited(
                            LayoutRoot.Children,
                            FocusNavigationDirection.Previous);
                        e.Handled = true;
                        break;
                    }
                case Key.Down:
                    {
                        GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                        e.Handled = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Fields are written before Close so WindowClosed runs after the data is saved.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            PostProcessDialog();
            Cancel = false;
            Close();
        }

        /// <summary>
        /// Leaves every form field untouched; only the Cancel flag is set.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }
    }
}
