/*
 * Shows a modal dialog that loads amounts and check states from the active form into text boxes
 * and check boxes, lets the user edit them, and writes them back only when OK is pressed. Open
 * builds the window, hooks shared events on ten text boxes and fills the controls before
 * ShowDialog blocks; WindowClosed unhooks the same ten boxes. Box1 and Box2 decide whether Box3
 * and Box4 are enabled and which of them is ticked, both when loading and on each click. Amounts
 * are range-checked when a box loses focus, compared against the value it held on gaining focus.
 * The static Cancel flag tells the caller whether OK was used.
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
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using WinSkattMainClass;

namespace WinSkattDialogs {
    /// <summary>
    /// GrunddataK10
    /// </summary>
    public partial class GrunddataK10 : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// Holds the parsed text of whichever text box last got keyboard focus; TextBox_LostFocus
        /// compares against it to skip the checks when nothing changed. One field serves all boxes,
        /// so it only holds meaning for the most recently focused one.
        /// </summary>
        private double oldValue;
        
        /// <summary>
        /// Result flag for the caller to read after Open returns: it stays true unless Ok ran.
        /// Because it is static and shared by every instance, the constructor resets it so an
        /// earlier dialog's outcome does not carry over.
        /// </summary>
        public static bool Cancel = true;

        /// <summary>
        /// GrunddataK10
        /// </summary>
        public GrunddataK10() {
            this.InitializeComponent();
            // Registers the window with the shared zoom manager; WindowClosed deinitializes it
            // again.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            GrunddataK10.Cancel = true;
        }

        private void WindowLoaded(object sender, System.Windows.RoutedEventArgs e) {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, System.EventArgs e) {
            // The owner becomes the main window when it owns no windows, otherwise the last window
            // it owns, so the dialog stacks on the newest open dialog; e.g. with two owned
            // windows, OwnedWindows[1] becomes Owner.
            if ((WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)) {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            }
            else {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[(WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1)];
            }
        }

        /// <summary>
        /// Unhooks exactly the boxes SetupEvents hooked; Text7 is in neither list because it only
        /// displays a fixed amount.
        /// </summary>
        private void WindowClosed(object sender, System.EventArgs e) {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text8);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text9);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text10);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text11);
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Initialize runs before ShowDialog so the events and values are in place when the window
        /// appears; ShowDialog then blocks until Ok or Avbryt closes it.
        /// </summary>
        public static void Open() {
            GrunddataK10 dialog = new GrunddataK10();
            dialog.Initialize();
            dialog.ShowDialog();
        }

        private void Initialize() {
            this.SetupEvents();
            this.PreProcessDialog();
        }

        private void SetupEvents() {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text4);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text5);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text6);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text8);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text9);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text10);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text11);
        }

        /// <summary>
        /// Copies each field from the active form through FormatInput into its control;
        /// PostProcessDialog writes the same fields back under the same ids.
        /// </summary>
        private void PreProcessDialog() {
            this.Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(205000015, null));
            this.Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(205000907, null));
            this.Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(205000905, null));
            this.Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(205000306, null));
            this.Text5.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(205010902, null));
            this.Text6.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(205010025, null));
            // Box3 and Box4 are editable only when both flags 205000920 and 205000921 are set, and
            // then mirror their own stored flags. Otherwise both are disabled and cleared, and the
            // two checks below tick exactly one of them when just one of the two flags is set.
            if ((WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsXSet(205000920) && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsXSet(205000921))) {
                this.Box3.IsEnabled = true;
                this.Box4.IsEnabled = true;
                this.Box3.IsChecked = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsXSet(205000007);
                this.Box4.IsChecked = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsXSet(205000008);
            }
            else {
                this.Box3.IsEnabled = false;
                this.Box4.IsEnabled = false;
                this.Box3.IsChecked = false;
                this.Box4.IsChecked = false;
            }
            // Only the first flag set: Box3 is ticked and Box4 cleared, both still disabled from
            // the branch above.
            if ((WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsXSet(205000920) && !WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsXSet(205000921))) {
                this.Box3.IsChecked = true;
                this.Box4.IsChecked = false;
            }
            // Only the second flag set: Box4 is ticked and Box3 cleared, both still disabled.
            if ((!WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsXSet(205000920) && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsXSet(205000921))) {
                this.Box3.IsChecked = false;
                this.Box4.IsChecked = true;
            }
            // Box1 and Box2 show the same two flags that decided Box3 and Box4 above, so
            // CheckBox_Click later starts from a consistent state.
            this.Box1.IsChecked = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsXSet(205000920);
            this.Box2.IsChecked = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsXSet(205000921);
            this.Box5.IsChecked = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsXSet(205000026);
            // Text7 shows the fixed 5535000 limit that TextBox_LostFocus enforces; it is not
            // written back in PostProcessDialog.
            this.Text7.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(5535000d);
            this.Text8.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(205000090, null));
            this.Text9.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(205000931, null));
            this.Text10.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(205000932, null));
            this.Text11.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(205000933, null));
            this.Box6.IsChecked = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsXSet(205000930);
        }

        /// <summary>
        /// Writes every edited value back to the active form, parsing text with StringToDouble; it
        /// runs only from Ok, so Avbryt leaves the form untouched.
        /// </summary>
        private void PostProcessDialog() {
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(205000015, CoreCommonTypes.FormatString.StringToDouble(this.Text1.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(205000907, CoreCommonTypes.FormatString.StringToDouble(this.Text2.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(205000905, CoreCommonTypes.FormatString.StringToDouble(this.Text3.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(205000306, CoreCommonTypes.FormatString.StringToDouble(this.Text4.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(205010902, CoreCommonTypes.FormatString.StringToDouble(this.Text5.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(205010025, CoreCommonTypes.FormatString.StringToDouble(this.Text6.Text), null);
            // IsChecked.Value requires each check box to hold true or false rather than null at
            // this point.
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(205000920, this.Box1.IsChecked.Value);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(205000921, this.Box2.IsChecked.Value);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(205000007, this.Box3.IsChecked.Value);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(205000008, this.Box4.IsChecked.Value);
            // Box2's state is stored a second time under 205005007, in addition to 205000921.
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(205005007, this.Box2.IsChecked.Value);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(205000026, this.Box5.IsChecked.Value);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(205000090, CoreCommonTypes.FormatString.StringToDouble(this.Text8.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(205000931, CoreCommonTypes.FormatString.StringToDouble(this.Text9.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(205000932, CoreCommonTypes.FormatString.StringToDouble(this.Text10.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(205000933, CoreCommonTypes.FormatString.StringToDouble(this.Text11.Text), null);
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(205000930, this.Box6.IsChecked.Value);
        }
        
        private void CheckBox_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Controls.CheckBox cb = (sender as System.Windows.Controls.CheckBox);
            
            if ((cb == null)) {
                return;
            }
            
            string name = cb.Name;

            switch (name) {
                // Box1 has no body and falls through to Box2, so clicking either one recomputes
                // Box3 and Box4 from both boxes.
                case "Box1":

                case "Box2":
                    // Both ticked: Box3 and Box4 become editable and are cleared so the user picks
                    // one. Otherwise they are disabled and cleared before the checks below.
                    if ((Box1.IsChecked.Value 
                                && Box2.IsChecked.Value)) {
                        Box3.IsEnabled = true;
                        Box4.IsEnabled = true;
                        Box3.IsChecked = false;
                        Box4.IsChecked = false;
                    }
                    else {
                        Box3.IsEnabled = false;
                        Box4.IsEnabled = false;
                        Box3.IsChecked = false;
                        Box4.IsChecked = false;
                    }
                    
                    // Only Box1 ticked forces Box3 on; e.g. Box1 true and Box2 false leave Box3
                    // ticked, Box4 clear, both disabled.
                    if (Box1.IsChecked.Value) {
                        if (!Box2.IsChecked.Value) {
                            Box3.IsChecked = true;
                        }
                        
                    }
                    // Only Box2 ticked forces Box4 on; with neither ticked both stay clear and
                    // disabled.
                    if ((!Box1.IsChecked.Value 
                                && Box2.IsChecked.Value)) {
                        Box4.IsChecked = true;
                    }
                    break;
                case "Box3":
                    // Box3 and Box4 act as a pair: ticking one clears the other and unticking one
                    // ticks the other, so exactly one stays ticked.
                    Box4.IsChecked = !cb.IsChecked;
                    break;
                case "Box4":
                    Box3.IsChecked = !cb.IsChecked;
                    break;
            }
        }
        
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            System.Windows.Controls.TextBox tb = (sender as System.Windows.Controls.TextBox);
            
            if ((tb == null)) {
                return;
            }
            
            System.Windows.Input.Key key = e.Key;
            
            // Return moves focus through the whole LayoutRoot, while Up and Down use the limited
            // variant backwards and forwards. Each handled key sets Handled so the text box does
            // not also act on it; other keys pass through untouched.
            if ((key == Key.Return)) {
                GeneralDialogFunctions.FocusNextCtrl(this.LayoutRoot.Children);
                e.Handled = true;
            }
            else {
                if ((key == Key.Up)) {
                    GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                }
                else {
                    if ((key == Key.Down)) {
                        GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children);
                        e.Handled = true;
                    }
                }
            }
        }
        
        private void TextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Controls.TextBox tb = (sender as System.Windows.Controls.TextBox);
			
			if (tb == null)
			{
				return;
			}

			// Leaving a box whose parsed text equals the value captured on focus returns early, so
			// an unchanged box is not warned about again.
			if (oldValue == FormatString.StringToLong(tb.Text)){
				return;
			}

			double curValue_ = FormatString.StringToDouble(tb.Text);
			
			// Amounts above 5535000 trigger a warning and the box is emptied; e.g. 6000000 is
			// cleared, while 5535000 itself passes.
			if (curValue_ > 5535000d) {
				CoreSharedResources.Dialogs.QuickMessage.Show("Beloppet får ej överstiga " + 5535000L + " kr.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
				tb.Text = "";
			}
            else {
                // Negative amounts such as -1 are likewise warned about and cleared.
                if ((CoreCommonTypes.FormatString.StringToDouble(tb.Text) < 0))
                {
                    CoreSharedResources.Dialogs.QuickMessage.Show("Beloppet får ej vara negativt.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                    tb.Text = "";
                }
            }
		}
        
        private void TextBox_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e) {
            System.Windows.Controls.TextBox tb = (sender as System.Windows.Controls.TextBox);

            if ((tb == null))
            {
                return;
            }
            // Captured here on focus so TextBox_LostFocus can tell whether the user changed the
            // value.
            this.oldValue = CoreCommonTypes.FormatString.StringToDouble(tb.Text);
        }
        
        /// <summary>
        /// PostProcessDialog runs before Close, while the controls still hold the user's values and
        /// before WindowClosed unhooks the text box events; Cancel is then set to false so the
        /// caller knows the values were saved.
        /// </summary>
        private void Ok(object sender, System.Windows.RoutedEventArgs e) {
            this.PostProcessDialog();
            GrunddataK10.Cancel = false;
            this.Close();
        }
        
        /// <summary>
        /// Closes without writing anything back, leaving Cancel true for the caller.
        /// </summary>
        private void Avbryt(object sender, System.Windows.RoutedEventArgs e) {
            GrunddataK10.Cancel = true;
            this.Close();
        }
    }
}
