/*
 * Dialog for the foreign-tax amounts of a company calculation. Initialize fills seventeen text
 * boxes and the Manuell check box from the dialog form chosen by calculation type and debiting
 * list, and ProcessDialog writes them back to the same addresses. Both do nothing for types other
 * than 3 to 6 or when that dialog form does not exist. The static Cancel flag records whether the
 * window was closed through Ok.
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
    /// <summary>
    /// Foreign tax of the companies' tax calculation: fields 114 to 131 of the calculation form
    /// (905 Aktiebolag, 915 Aktiebolag NY, 920 Stiftelse, 925 Stiftelse NY) that Sum reads into the
    /// indata (utlSummaSkatt ... utlManuellInmatning), kept in the dialog form (935, 937, 939, 941)
    /// that Sum copies them from. The private-person types 1 and 2 have UtlandskSkattINK1 instead;
    /// Handelsbolag has no such block.
    /// </summary>
    public partial class UtlandskSkatt : Window
    {
        /// <summary>
        /// Static, so shared by all instances; the constructor resets it to true and only Ok sets
        /// it false.
        /// </summary>
        public static bool Cancel = true;

        public UtlandskSkatt(Window tmpWindow)
        {
            InitializeComponent();
            // Places the window around the middle of tmpWindow: its top edge 300 above and its
            // left edge 220 left of that middle, e.g. Top 100 and height 800 give Top 200.
            Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - 300;
            Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - 220;

            // Paired with Deinitialize in WindowClosed.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            Cancel = true;
        }

        void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        void WindowInitialized(object sender, EventArgs e)
        {
            // The newest window owned by SkatteBerakning becomes the owner, so this dialog stacks
            // over any dialog already open; with none open, SkatteBerakning itself is used.
            Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0
                ? WinSkattMain.Instance.SkatteBerakning
                : WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
        }

        void WindowClosed(object sender, EventArgs e)
        {
            // Removes the events Initialize attached to the same boxes.
            foreach (TextBox tb in Boxes())
                WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(tb);
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>The amounts 114 to 130 in field order; 131 is the Manuell check box.</summary>
        TextBox[] Boxes()
        {
            return new TextBox[] { Text1, Text2, Text3, Text4, Text5, Text6, Text7, Text8, Text9, Text10, Text11, Text12, Text13, Text14, Text15, Text16, Text17 };
        }

        /// <summary>
        /// Maps the calculation type to its calculation form; any other type gives 0, which
        /// Initialize and ProcessDialog treat as having no foreign-tax block.
        /// </summary>
        static long FormNo(int typeOfBerakning)
        {
            switch (typeOfBerakning)
            {
                case 3: return 905;
                case 4: return 915;
                case 5: return 920;
                case 6: return 925;
            }
            return 0;
        }

        /// <summary>
        /// The dialog form's box that Sum copies into field 114 + i (i 17 is 131, Manuell): with
        /// the debiting list of the calculation's own year (this year for 3 and 5, next year for 4
        /// and 6) the block 10020, 10022 to 10037 (131 from 10021), else 10001 to 10018.
        /// </summary>
        static long DialogBox(int typeOfBerakning, int typeOfDebitering, int i)
        {
            // Dialog form number times one million: type 3 gives 935, 4 gives 937, 5 gives 939 and
            // 6 gives 941.
            long dialogForm = (935 + 2 * (typeOfBerakning - 3)) * 1000000L;
            // Odd types expect debiting list 1 and even types list 2; any other list uses the
            // plain block, e.g. type 4, list 1, i 5 gives 937010006.
            if (typeOfDebitering != (typeOfBerakning % 2 == 1 ? 1 : 2))
                return dialogForm + 10001 + i;
            // With the matching list, i 0 is 10020, i 17 is 10021 and i 1 to 16 are 10022 to
            // 10037, e.g. type 4, list 2, i 5 gives 937010026.
            return dialogForm + (i == 17 ? 10021 : i == 0 ? 10020 : 10021 + i);
        }

        public void Initialize(int typeOfBerakning, int typeOfDebitering)
        {
            TextBox[] boxes = Boxes();
            foreach (TextBox tb in boxes)
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(tb);

            // FormNo is tested first, so DialogBox never runs for an unknown type; the dialog form
            // is only checked, not created, and when absent the boxes keep their initial text.
            if (FormNo(typeOfBerakning) != 0 && WinSkattMain.Instance.AnyForm.FormExist(DialogBox(typeOfBerakning, typeOfDebitering, 0) / 1000000, 1))
            {
                for (int i = 0; i < boxes.Length; i++)
                    boxes[i].Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(DialogBox(typeOfBerakning, typeOfDebitering, i), 1));
                // Only a stored 1 checks Manuell.
                Manuell.IsChecked = WinSkattMain.Instance.AnyForm.GetField(DialogBox(typeOfBerakning, typeOfDebitering, 17), 1) == 1;
            }

            Text1.Focus();
        }

        public void ProcessDialog(int typeOfBerakning, int typeOfDebitering)
        {
            // Same guard as Initialize: without the dialog form nothing is written.
            if (FormNo(typeOfBerakning) == 0 || !WinSkattMain.Instance.AnyForm.FormExist(DialogBox(typeOfBerakning, typeOfDebitering, 0) / 1000000, 1))
                return;

            TextBox[] boxes = Boxes();
            // Box i's text is turned into a number with StringToDouble and stored at field i of
            // the same block Initialize read.
            for (int i = 0; i < boxes.Length; i++)
                WinSkattMain.Instance.AnyForm.SetField(DialogBox(typeOfBerakning, typeOfDebitering, i), CoreCommonTypes.FormatString.StringToDouble(boxes[i].Text), 1);
            WinSkattMain.Instance.AnyForm.SetField(DialogBox(typeOfBerakning, typeOfDebitering, 17), Manuell.IsChecked == true ? 1 : 0, 1);
        }

        void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only text boxes are handled; Return moves to the next control and the arrows move
            // within the layout, each marking the key handled so the box does not act on it too.
            if (!(sender is TextBox)) return;

            switch (e.Key)
            {
                case Key.Return:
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

        void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }

        void Ok(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            Close();
        }
    }
}
