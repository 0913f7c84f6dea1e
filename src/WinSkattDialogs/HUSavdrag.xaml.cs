/*
 * Shows a modal dialog that reads values from form 900, or form 910 when nextYear is true, and
 * derives a capped amount from them. Open hooks four text boxes, fills them in PreProcessDialog
 * and blocks in ShowDialog; Ok only closes, so nothing is written back. Each derived box is
 * computed from the formatted text of the boxes before it, so Text3 and Text4 follow whatever
 * FormatInput produced for Text1 and Text2.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using WinSkattMainClass;

namespace WinSkattDialogs {
    /// <summary>
    /// HUSavdrag
    /// </summary>
    public partial class HUSavdrag : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// HUSavdrag
        /// </summary>
        public HUSavdrag() {
            this.InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        private void WindowLoaded(object sender, System.Windows.RoutedEventArgs e) {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);

        }

        /// <summary>
        /// Chooses the owner as GrunddataK10 does: the newest window the main window owns, or the
        /// main window itself when it owns none.
        /// </summary>
        private void WindowInitialized(object sender, System.EventArgs e) {
            if ((WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)) {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            }
            else {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[(WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1)];
            }
        }

        /// <summary>
        /// Unhooks the four boxes hooked in SetupEvents and ends zoom handling.
        /// </summary>
        private void WindowClosed(object sender, System.EventArgs e) {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text4);
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// nextYear picks which form the fields are read from; it is passed through Initialize to
        /// PreProcessDialog.
        /// </summary>
        public static void Open(bool nextYear) {
            HUSavdrag dialog = new HUSavdrag();
            dialog.Initialize(nextYear);
            dialog.ShowDialog();
        }

        private void Initialize(bool nextYear) {
            this.SetupEvents();
            this.PreProcessDialog(nextYear);
        }

        private void SetupEvents() {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text4);
        }

        private void PreProcessDialog(bool nextYear) {
            // If the chosen form does not exist, none of the four boxes is filled.
            if (nextYear) {
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(910, 1)) {
                    this.Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(910005061, 1, null), true);
                    // Text2 is field 910005062 minus field 910005075, both read with the same
                    // arguments as Text1.
                    this.Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(910005062, 1, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(910005075, 1, null)), true);
                    // Text3 is Text1 minus Text2, parsed back from their formatted strings; e.g.
                    // 80000 and 35000 give 45000.
                    this.Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput((CoreCommonTypes.FormatString.StringToDouble(Text1.Text) - CoreCommonTypes.FormatString.StringToDouble(Text2.Text)), true);
                    // Text3 divided by 0.3 is passed with 166666 to CTMath.MinValue; e.g. 45000 /
                    // 0.3 = 150000, which is then compared with 166666.
                    this.Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(CoreCommonTypes.CTMath.MinValue((CoreCommonTypes.FormatString.StringToDouble(Text3.Text) / 0.3), 166666d), true);
                }
            }
            else {
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(900, 1)) {
                    this.Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(900005061, 1, null), true);
                    this.Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(900005062, 1, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(900005075, 1, null)), true);
                    this.Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput((CoreCommonTypes.FormatString.StringToDouble(Text1.Text) - CoreCommonTypes.FormatString.StringToDouble(Text2.Text)), true);
                    // For the other form, Text3 doubled is passed with 100000 to CTMath.MinValue;
                    // e.g. 60000 × 2 = 120000 lies above 100000, while 30000 × 2 = 60000 lies
                    // below it.
                    this.Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(CoreCommonTypes.CTMath.MinValue((CoreCommonTypes.FormatString.StringToDouble(Text3.Text) * 2d), 100000d), true);
                }
            }
        }
        
        /// <summary>
        /// Only closes; the displayed values are never written back to any form.
        /// </summary>
        private void Ok(object sender, System.Windows.RoutedEventArgs e) {
            this.Close();
        }
    }
}
