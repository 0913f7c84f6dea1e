/*
 * Edits eight values of the active form in a modal window and, on Ok, writes them back together
 * with a derived total. Open builds the window, Initialize attaches the shared textbox handlers
 * and loads each box from its form field, and ShowDialog then blocks until Ok or Avbryt closes it.
 * Seven boxes hold numbers formatted with WinSkattForm.FormatInput, while Text6 carries the text
 * of field 102000713. The form is changed only on the Ok path, and WindowClosed detaches the same
 * eight textboxes that SetupEvents attached.
 */
using System;

namespace WinSkattDialogs
{
	using System.Windows;
	using System.Windows.Controls;
	using CommonWinSkattFunctions;
	using CoreCommonTypes;
	using CoreSharedResources.Dialogs;
	using static WinSkattDialogs.GeneralDialogFunctions;
	using System.Windows.Input;
	using WinSkattMainClass;

	/// <summary>
	/// Interaction logic for Kod09.xaml
	/// </summary>
	public partial class Kod09 : Window
	{
		/// <summary>
		/// Cancel is static and shared by every instance, so each new window resets it to true;
		/// closing any way other than Ok leaves it true.
		/// </summary>
		public Kod09()
		{
			InitializeComponent();
			
			DialogZoomManager.Instance.Initialize(this);
			
			Cancel = true;
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			CoreDialogFunctions.DialogInitializeManager.Add(this);
		}

		private void WindowInitialized(object sender, EventArgs e)
		{
			// Parents the dialog to the last entry in the main window's OwnedWindows, or to the
			// main window itself when that collection is empty.
			if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
			{
				Owner = WinSkattMain.Instance.MainWindow;
			} else
			{
				Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
			}
		}

		private void WindowClosed(object sender, EventArgs e)
		{
			// Must mirror SetupEvents box for box, or a textbox attached there keeps its handlers
			// after the window closes.
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);

			DialogZoomManager.Instance.Deinitialize(this);
		}

		/// <summary>
		/// Meant to be read after Open returns; ShowDialog blocks, so by then the value is final.
		/// </summary>
		public static bool Cancel = true;

		public static void Open()
		{
			// Initialize must run before ShowDialog, since ShowDialog does not return until the
			// window has closed.
			var dialog = new Kod09();
			dialog.Initialize();
			dialog.ShowDialog();
		}

		private void Initialize()
		{
			SetupEvents();
			PreProcessDialog();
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
		}

		private void PreProcessDialog()
		{
			Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000709L, null));
			Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000710L, null));
			Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000711L, null));
			Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000712L, null));
			// Text6 is loaded with GetXField and saved as raw text, and it takes no part in the
			// total; note that Text6 maps to 713 and Text5 to 714.
			Text6.Text = WinSkattMain.Instance.ActiveForm.GetXField(102000713L, null);
			Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000714L, null));
			Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000715L, null));
			Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000716L, null));
		}

		private void PostProcessDialog()
		{
			WinSkattMain.Instance.ActiveForm.SetField(102000709L, FormatString.StringToDouble(Text1.Text), null);
			WinSkattMain.Instance.ActiveForm.SetField(102000710L, FormatString.StringToDouble(Text2.Text), null);
			WinSkattMain.Instance.ActiveForm.SetField(102000711L, FormatString.StringToDouble(Text3.Text), null);
			WinSkattMain.Instance.ActiveForm.SetField(102000712L, FormatString.StringToDouble(Text4.Text), null);
			WinSkattMain.Instance.ActiveForm.SetField(102000713L, Text6.Text, null);
			WinSkattMain.Instance.ActiveForm.SetField(102000714L, FormatString.StringToDouble(Text5.Text), null);
			WinSkattMain.Instance.ActiveForm.SetField(102000715L, FormatString.StringToDouble(Text7.Text), null);
			WinSkattMain.Instance.ActiveForm.SetField(102000716L, FormatString.StringToDouble(Text8.Text), null);

			// Text4 is the only subtracted term: with Text1=100, Text2=50, Text3=0, Text4=200 and
			// Text5, Text7 and Text8 at 0, the sum is 100+50+0-200 = -50, and that sum goes
			// through CTMath.PosValue before it is stored.
			var result = CTMath.PosValue(FormatString.StringToDouble(Text1.Text) +
			                               FormatString.StringToDouble(Text2.Text) +
			                               FormatString.StringToDouble(Text3.Text) -
			                               FormatString.StringToDouble(Text4.Text) +
			                               FormatString.StringToDouble(Text5.Text) +
			                               FormatString.StringToDouble(Text7.Text) +
			                               FormatString.StringToDouble(Text8.Text));

			// The same total goes to two fields, both written with the extra argument 1L that the
			// plain SetField calls above omit.
			WinSkattMain.Instance.ActiveForm.SetField(102000717L, result, 1L, null);
			WinSkattMain.Instance.ActiveForm.SetField(102000017L, result, 1L, null);
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (!(sender is TextBox))
			{
				return;
			}

			switch (e.Key)
			{
				// Return moves on to the next control, while Up and Down use the limited variant
				// in either direction. Marking the key handled keeps it from reaching the textbox,
				// and any other key passes through.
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

		private void Ok(object sender, RoutedEventArgs e)
		{
			// The fields are written before Cancel is cleared, so a caller that sees false knows
			// the form already holds the edits.
			PostProcessDialog();
			Cancel = false;
			Close();
		}

		private void Avbryt(object sender, RoutedEventArgs e)
		{
			Cancel = true;
			Close();
		}
	}
}
