/*
 * Shows a modal dialog that loads several numeric fields of the active form into text boxes, keeps
 * Text7 as their running sum, and writes the edited values back when Ok is pressed. Open creates
 * the window, Initialize hooks the shared textbox events and then fills and lays out the controls,
 * and ShowDialog blocks until Ok or Avbryt closes it. The static Cancel flag is reset to true on
 * construction and set to false only by Ok, so callers read it after Open returns. oldValue is
 * shared by the focus and change handlers so the sum is recomputed only when a box's number
 * changed.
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
	/// Interaction logic for Kod50.xaml
	/// </summary>
	public partial class Kod50 : Window
	{
		/// <summary>
		/// Static, so it still holds the outcome of the latest dialog after ShowDialog returns;
		/// closing the window any way other than Ok leaves it true.
		/// </summary>
		public static bool Cancel = true;
		/// <summary>
		/// Number parsed from a text box when it gains keyboard focus; ProcessDialog compares
		/// against it to skip recomputing when the value is unchanged.
		/// </summary>
		private long oldValue;

		public Kod50()
		{
			this.InitializeComponent();

			GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

			// Reset here because Cancel is static and may still hold false from an earlier dialog.
			Cancel = true;
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
		}

		private void WindowInitialized(object sender, EventArgs e)
		{
			// When the main window already owns windows, the last one becomes the owner, so this
			// dialog stacks above a dialog that is already open.
			if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
				this.Owner = WinSkattMain.Instance.MainWindow;
			else
				this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];

		}

		private void WindowClosed(object sender, EventArgs e)
		{
			// Kill events
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);
		}

		public static void Open(bool FRIsConnected, bool RUIsConnected, bool K10IsConnected, bool K12IsConnected, bool Is2191Connected)
		{
			Kod50 window = new Kod50();
			// Initialize must run before ShowDialog, which blocks, so the boxes are filled and the
			// window resized before it appears.
			window.Initialize(FRIsConnected, RUIsConnected, K10IsConnected, K12IsConnected, Is2191Connected);
			window.ShowDialog();
		}

		private void Initialize(bool FRIsConnected, bool RUIsConnected, bool K10IsConnected, bool K12IsConnected, bool Is2191Connected)
		{
			this.SetupEvents();
			this.PreProcessDialog(FRIsConnected, RUIsConnected, K10IsConnected, K12IsConnected, Is2191Connected);
		}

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
		}

		private void PreProcessDialog(bool FRIsConnected, bool RUIsConnected, bool K10IsConnected, bool K12IsConnected, bool Is2191Connected)
		{
			Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000904));
			Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000902));
			Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000906));
			Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000040));
			Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000909));
			Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000730));

			// When either flag is set, Text1 and Text2 are zeroed and hidden, and Text3 moves up
			// into their place; two rows of 19.65 are removed, giving the 39.3 subtracted from
			// each height.
			if (FRIsConnected | RUIsConnected)
			{
				// Zeroing the hidden boxes keeps their old field values out of the sum in Text7.
				Text1.Text = "0";
				Text2.Text = "0";
				Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000907));

				Lab1.Visibility = Visibility.Hidden;
				Lab2.Visibility = Visibility.Hidden;
				Lab3.Visibility = Visibility.Visible;

				Text1.Visibility = Visibility.Hidden;
				Text2.Visibility = Visibility.Hidden;
				Text3.Visibility = Visibility.Visible;

				Canvas.SetTop(Text3, 45.3);
				Canvas.SetTop(Lab3, 47.3);

				Canvas.SetTop(staticCanvas, 64.95);

				LayoutRoot.Height -= 39.3;
				rectangle.Height -= 39.3;
				this.Height -= 39.3;
			}
			else
			{
				// Otherwise Text3 is zeroed and hidden and only one row is removed, so
				// staticCanvas sits 19.65 lower (84.6 against 64.95).
				Text3.Text = "0";
				Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000940));

				Lab1.Visibility = Visibility.Visible;
				Lab2.Visibility = Visibility.Visible;
				Lab3.Visibility = Visibility.Hidden;

				Text1.Visibility = Visibility.Visible;
				Text2.Visibility = Visibility.Visible;
				Text3.Visibility = Visibility.Hidden;

				Canvas.SetTop(staticCanvas, 84.6);

				LayoutRoot.Height -= 19.65;
				rectangle.Height -= 19.65;
				this.Height -= 19.65;
			}

			// The checkbox mirrors the show-zero flag of field 102000041 and is written back in
			// PostProcessDialog.
			Box1.IsChecked = WinSkattMain.Instance.ActiveForm.IsShowZero(102000041);

			// Locked boxes can't be edited, but their values still count in the sum and are still
			// written back on Ok.
			if (WinSkattMain.Instance.ActiveForm.IsLinked(102, 225))
			{
				Text4.Focusable = false;
				Text4.IsEnabled = false;
			}

			if (K10IsConnected)
			{
				Text5.Focusable = false;
				Text5.IsEnabled = false;
			}

			if (Is2191Connected)
			{
				Text9.Focusable = false;
				Text9.IsEnabled = false;
			}

			if (K12IsConnected)
			{
				Text6.Focusable = false;
				Text6.IsEnabled = false;
			}

			if (WinSkattMain.Instance.ActiveForm.IsLinked(102, 207))
			{
				Text8.Focusable = false;
				Text8.IsEnabled = false;
			}

			// Text7 is the sum of every other box, e.g. Text1 = 100, Text4 = 50 and the rest 0
			// gives 150; Text7 is left out so the total never feeds into itself.
			long tmp = FormatString.StringToLong(Text1.Text) +
				FormatString.StringToLong(Text2.Text) +
				FormatString.StringToLong(Text3.Text) +
				FormatString.StringToLong(Text4.Text) +
				FormatString.StringToLong(Text5.Text) +
				FormatString.StringToLong(Text6.Text) +
				FormatString.StringToLong(Text8.Text) +
				FormatString.StringToLong(Text9.Text);

			Text7.Text = WinSkattForm.FormatInput(tmp);
		}

		private void ProcessDialog(object sender, RoutedEventArgs e)
		{
			TextBox textBox = sender as TextBox;

			if (textBox == null)
				return;

			// The number is the same as when the box gained focus, so Text7 already matches.
			if (this.oldValue == FormatString.StringToLong(textBox.Text))
				return;

			// Only these box names trigger a recompute; the sum must stay the same as the one in
			// PreProcessDialog, or Text7 will differ depending on which path last set it.
			switch (textBox.Name)
		    {
				case "Text2":
				case "Text4":
				case "Text5":
				case "Text6":
				case "Text8":
				case "Text9":
					long tmp = FormatString.StringToLong(Text1.Text) + FormatString.StringToLong(Text2.Text) + FormatString.StringToLong(Text3.Text) + FormatString.StringToLong(Text4.Text) + FormatString.StringToLong(Text5.Text) + FormatString.StringToLong(Text6.Text) + FormatString.StringToLong(Text8.Text) + FormatString.StringToLong(Text9.Text);
					Text7.Text = WinSkattForm.FormatInput(tmp);
					break;
		    }
		}

		private void PostProcessDialog()
		{
			if((bool)Box1.IsChecked)
				WinSkattMain.Instance.ActiveForm.SetShowZero(true, 102000041);
			else
				WinSkattMain.Instance.ActiveForm.SetShowZero(false, 102000041);

			// Text3 and Text2 are written only when visible, so the hidden one's stored field
			// keeps its value instead of taking the zero placed in the box; Text1 and Text7 are
			// not written back.
			if (Text3.Visibility == Visibility.Visible)
				WinSkattMain.Instance.ActiveForm.SetField(102000907,  FormatString.StringToDouble(Text3.Text));
			// Saved values are parsed as double, while the on-screen sum uses long.
			WinSkattMain.Instance.ActiveForm.SetField(102000904,  FormatString.StringToDouble(Text4.Text));
			WinSkattMain.Instance.ActiveForm.SetField(102000902,  FormatString.StringToDouble(Text5.Text));
			WinSkattMain.Instance.ActiveForm.SetField(102000906,  FormatString.StringToDouble(Text6.Text));
			
			if (Text2.Visibility == Visibility.Visible)
				WinSkattMain.Instance.ActiveForm.SetField(102000940,  FormatString.StringToDouble(Text2.Text));
			WinSkattMain.Instance.ActiveForm.SetField(102000909,  FormatString.StringToDouble(Text8.Text));
			WinSkattMain.Instance.ActiveForm.SetField(102000730,  FormatString.StringToDouble(Text9.Text));
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if(!(sender is TextBox))
				return;

			// Enter moves to the next control, and Up and Down move to the previous or next
			// control within LayoutRoot; setting Handled keeps the key from also reaching the text
			// box.
			switch (e.Key)
			{
				case Key.Enter:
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
				default:
					break;
			}

			return;
		}

		private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			TextBox textBox = sender as TextBox;

			if (textBox == null)
				return;

			// Stored on focus so ProcessDialog can tell whether this box's number changed.
			this.oldValue = FormatString.StringToLong(textBox.Text);
		}

		private void Ok(object sender, RoutedEventArgs e)
		{
			// Fields are saved before Cancel is cleared and the window closes; closing then runs
			// WindowClosed, which removes the textbox events.
			this.PostProcessDialog();
			Cancel = false;
			this.Close();
		}

		private void Avbryt(object sender, RoutedEventArgs e)
		{
			// Closes without PostProcessDialog, so no field of the active form changes.
			Cancel = true;
			this.Close();
		}
	}
}
