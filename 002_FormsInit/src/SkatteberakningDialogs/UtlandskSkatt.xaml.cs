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
    /// Foreign tax of the companies' tax calculation: the block of fields 114 to 131 of the
    /// calculation form (905 Aktiebolag, 915 Aktiebolag NY, 920 Stiftelse, 925 Stiftelse NY) that
    /// Sum reads into the indata (utlSummaSkatt ... utlManuellInmatning). The private-person types
    /// 1 and 2 have UtlandskSkattINK1 instead; Handelsbolag has no such block.
    /// </summary>
    public partial class UtlandskSkatt : Window
    {
        public static bool Cancel = true;

        public UtlandskSkatt(Window tmpWindow)
        {
            InitializeComponent();
            Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - 300;
            Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - 220;

            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            Cancel = true;
        }

        void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        void WindowInitialized(object sender, EventArgs e)
        {
            Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0
                ? WinSkattMain.Instance.SkatteBerakning
                : WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
        }

        void WindowClosed(object sender, EventArgs e)
        {
            foreach (TextBox tb in Boxes())
                WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(tb);
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>The amounts 114 to 130 in field order; 131 is the Manuell check box.</summary>
        TextBox[] Boxes()
        {
            return new TextBox[] { Text1, Text2, Text3, Text4, Text5, Text6, Text7, Text8, Text9, Text10, Text11, Text12, Text13, Text14, Text15, Text16, Text17 };
        }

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

        /// <summary>The dialog form whose block Sum copies into fields 114 to 131.</summary>
        static long DialogFormNo(int typeOfBerakning)
        {
            switch (typeOfBerakning)
            {
                case 3: return 935;
                case 4: return 937;
                case 5: return 939;
                case 6: return 941;
            }
            return 0;
        }

        /// <summary>
        /// The debiting choice needs nothing here: Sum has already copied the chosen block of the
        /// debiting form into these fields.
        /// </summary>
        public void Initialize(int typeOfBerakning, int typeOfDebitering)
        {
            TextBox[] boxes = Boxes();
            foreach (TextBox tb in boxes)
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(tb);

            long formNo = FormNo(typeOfBerakning);
            if (formNo != 0 && WinSkattMain.Instance.AnyForm.FormExist(formNo, 1))
            {
                for (int i = 0; i < boxes.Length; i++)
                    boxes[i].Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(formNo * 1000000 + 114 + i, 1));
                Manuell.IsChecked = WinSkattMain.Instance.AnyForm.GetField(formNo * 1000000 + 131, 1) == 1;
            }

            Text1.Focus();
        }

        public void ProcessDialog(int typeOfBerakning, int typeOfDebitering)
        {
            long formNo = FormNo(typeOfBerakning);
            if (formNo == 0 || !WinSkattMain.Instance.AnyForm.FormExist(formNo, 1))
                return;

            TextBox[] boxes = Boxes();
            for (int i = 0; i < boxes.Length; i++)
                WinSkattMain.Instance.AnyForm.SetField(formNo * 1000000 + 114 + i, CoreCommonTypes.FormatString.StringToDouble(boxes[i].Text), 1);
            WinSkattMain.Instance.AnyForm.SetField(formNo * 1000000 + 131, Manuell.IsChecked == true ? 1 : 0, 1);

            // Sum reads 114 to 131 from the dialog form: from 010020, 010022 to 010037 and 010021
            // when the debiting is of the calculation's own year, else from 010001 to 010018.
            long dialogFormNo = DialogFormNo(typeOfBerakning);
            if (!WinSkattMain.Instance.AnyForm.FormExist(dialogFormNo, 1))
                return;
            int ownYear = (int)(typeOfBerakning % 2 == 1 ? SkatteberakningMain.Skatteberakning.DebiteringsForteckning.DebiteringThisYear : SkatteberakningMain.Skatteberakning.DebiteringsForteckning.DebiteringNextYear);
            for (int i = 0; i <= boxes.Length; i++)
            {
                long box = typeOfDebitering != ownYear ? 10001 + i : i == 0 ? 10020 : i == boxes.Length ? 10021 : 10021 + i;
                WinSkattMain.Instance.AnyForm.SetField(dialogFormNo * 1000000 + box, WinSkattMain.Instance.AnyForm.GetField(formNo * 1000000 + 114 + i, 1), 1);
            }
        }

        void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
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
