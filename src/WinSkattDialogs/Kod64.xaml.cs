/*
 * A modal WPF dialog that edits eight numeric fields on the active form, shows their total, and
 * writes them back when the user confirms. Open creates the window, attaches the shared textbox
 * handlers, then lets PreProcessDialog lock linked boxes and fill every box from its field id.
 * During editing, GotKeyboardFocus records a box's value and ProcessDialog refreshes the total in
 * Text8 only when that value has changed. Ok saves through PostProcessDialog before closing, while
 * Avbryt closes without saving; the static Cancel flag tells the caller which of the two happened.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using CoreCommonTypes;

namespace WinSkattDialogs {
  public partial class Kod64 : Window {
    /// <summary>
    /// Static, so it is shared by every instance and outlives the window; callers read it after
    /// Open returns, and it stays true unless Ok ran.
    /// </summary>
    public static bool Cancel = true;

    //hantera förändringar i textboxar annars få tillbaka värdet
    private long oldValue;

    public Kod64() {
      InitializeComponent();

      GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

      // Reset here because a previous dialog's Ok may have left the static flag false; closing
      // with the window's close button then still reads as cancelled.
      Cancel = true;
    }

    private void WindowLoaded(object sender, RoutedEventArgs e) {
      CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
    }

    private void WindowInitialized(object sender, System.EventArgs e) {
      // With no owned windows the main window becomes owner; otherwise the last owned window does,
      // so this dialog stays on top of a dialog already opened from the main window.
      if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0) {
        Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
        return;
      }

      Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
    }

    private void WindowClosed(object sender, System.EventArgs e) {
      // Removes the handlers added in SetupEvents for the same nine boxes; both lists must stay in
      // step when a box is added or removed.
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);

      GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
    }

    public static void Open(bool K12IsConnected, bool Is2192Connected) {
      Kod64 dialog = new Kod64();
      // Must run before ShowDialog, which blocks until the window closes, so handlers and values
      // are in place before the user sees the dialog.
      dialog.Initialize(K12IsConnected, Is2192Connected);
      dialog.ShowDialog();
    }

    private void Initialize(bool K12IsConnected, bool Is2192Connected) {
      SetupEvents();
      PreProcessDialog(K12IsConnected, Is2192Connected);
    }

    private void SetupEvents() {
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
      WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text9);
    }

    private void PreProcessDialog(bool K12IsConnected, bool Is2192Connected) {
      // Cant change bankuppgifter
      if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsLinked(102, 225)) {
        Text4.Focusable = false;
        Text4.IsEnabled = false;
      }

      // A disabled box still shows its loaded value, and PostProcessDialog still saves it and
      // counts it in the total.
      if (Is2192Connected) {
        Text9.Focusable = false;
        Text9.IsEnabled = false;
      }

      if (K12IsConnected) {
        Text5.Focusable = false;
        Text5.IsEnabled = false;
      }

      // 7.8.1b
      if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsLinked(102, 120)) {
        Text6.Focusable = false;
        Text6.IsEnabled = false;
      }

      // 7.8.1d
      if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsLinked(102, 210)) {
        Text7.Focusable = false;
        Text7.IsEnabled = false;
      }

      // 7.8.1h
      if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsLinked(102, 240)) {
        Text3.Focusable = false;
        Text3.IsEnabled = false;
      }

      // The checkbox mirrors the show-zero flag of field 102000048, which PostProcessDialog writes
      // back.
      Box1.IsChecked = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsShowZero(102000048);

      Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000047));
      Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000959));
      Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000939));
      Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000962));
      Text5.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000964));
      Text6.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000965));
      Text7.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000966));
      Text9.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000732));

      // Text8 starts as the sum of the same eight field ids loaded above; it has no field of its
      // own and is never saved.
      Text8.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SumFieldsMultNo(1, 102000047, 102000959, 102000939, 102000962, 102000964, 102000965, 102000966, 102000732));
    }

    private void ProcessDialog(object sender, RoutedEventArgs e) {
      TextBox txtBox = sender as TextBox;

      // Exits when the sender is not a TextBox or its parsed value equals the one stored on focus,
      // e.g. a box that held 500 and still parses to 500 triggers no recalculation.
      if ((txtBox == null) || (oldValue == FormatString.StringToLong(txtBox.Text))) {
        return;
      }

      // Only the names listed here trigger a recalculation; any other box falls through to default
      // and leaves Text8 as it is.
      switch (txtBox.Name) {
        case "Text2":
        case "Text3":
        case "Text4":
        case "Text5":
        case "Text6":
        case "Text7":
        case "Text9":
          // Adds all eight input boxes, Text1 included, e.g. 100 in Text1, 200 in Text2, 50 in
          // Text9 and 0 in the rest gives 350.
          long sum = (FormatString.StringToLong(Text1.Text) + FormatString.StringToLong(Text2.Text) + FormatString.StringToLong(Text3.Text) + FormatString.StringToLong(Text4.Text) + FormatString.StringToLong(Text5.Text) + FormatString.StringToLong(Text6.Text) +
                      FormatString.StringToLong(Text7.Text) + FormatString.StringToLong(Text9.Text));

          Text8.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(sum);
          break;
        default:
          break;
      }
    }
    
    private void PostProcessDialog() {
      // Writes the checkbox state back to the show-zero flag of field 102000048.
      if (Box1.IsChecked.Value) {
        WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetShowZero(true, 102000048);
      }
      else {
        WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetShowZero(false, 102000048);
      }

      // Field values are stored as doubles, while the totals below are computed from the same text
      // parsed as long.
      WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000047, FormatString.StringToDouble(Text1.Text));
      WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000959, FormatString.StringToDouble(Text2.Text));
      WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000939, FormatString.StringToDouble(Text3.Text));
      WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000962, FormatString.StringToDouble(Text4.Text));
      WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000964, FormatString.StringToDouble(Text5.Text));
      WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000965, FormatString.StringToDouble(Text6.Text));
      WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000966, FormatString.StringToDouble(Text7.Text));
      WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000732, FormatString.StringToDouble(Text9.Text));

      // Whole-number total of all eight boxes, computed just as in ProcessDialog.
      long F47 = FormatString.StringToLong(Text1.Text) + FormatString.StringToLong(Text2.Text) + FormatString.StringToLong(Text3.Text) + FormatString.StringToLong(Text4.Text) + FormatString.StringToLong(Text5.Text) + FormatString.StringToLong(Text6.Text) +
                  FormatString.StringToLong(Text7.Text) + FormatString.StringToLong(Text9.Text);

      // Field 102000047 was just set from Text1, so this asks whether the other boxes add
      // anything: with Text1 100 and Text2 50, F47 is 150, and if the read-back value is 100,
      // field 102000048 gets 150; with only Text1 filled, it gets 0.
      if (F47 != WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000047, 1)) {
        WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000048, F47);
      }      
      else {
        WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000048, 0);
      }
    }

    /// <summary>
    /// Enter moves focus to the next control the way Tab does, and Up and Down move backward and
    /// forward through LayoutRoot's children; setting Handled keeps the textbox from acting on
    /// these keys itself, and other keys pass through.
    /// </summary>
    private void TextBox_KeyDown(object sender, KeyEventArgs e) {
      if (!(sender is TextBox)) {
        return;
      }

      switch (e.Key) {
        case Key.Enter:
          GeneralDialogFunctions.FocusNextCtrl((LayoutRoot.Children));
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

    private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
      TextBox txtBox = sender as TextBox;
      if (txtBox == null) {
        return;
      }
      // Recorded on every focus change so ProcessDialog can detect whether this box was edited.
      oldValue = FormatString.StringToLong(txtBox.Text);
    }

    private void Ok(object sender, RoutedEventArgs e) {
      // Values are saved before Cancel is cleared and the window closes, so the caller only sees
      // Cancel false once the form holds the new values.
      PostProcessDialog();
      Cancel = false;
      Close();
    }

    private void Avbryt(object sender, RoutedEventArgs e) {
      // Nothing is written to the form on this path; edits are discarded.
      Cancel = true;
      Close();
    }
  }
}
