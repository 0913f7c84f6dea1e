/*
 * Shows a modal dialog with four pairs of amount fields. Each pair is summed into its own
 * subtotal, and the four subtotals are combined into a grand total. PreProcessDialog loads the
 * eight input amounts from AnyForm and computes the sums. Each time a box gets keyboard focus its
 * value is recorded, and ProcessDialog uses that value to recompute only when the amount has
 * changed. Pressing OK writes the inputs, subtotals and total back through PostProcessDialog,
 * unless the dialog was opened read-only. The static Cancel flag tells the caller whether OK or
 * cancel closed the dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using CoreFormModel;

using WinSkattMainClass;
using CommonWinSkattFunctions;

/* String values, Do not remove this comments !!
CoreStrings BEGIN
CoreStrings END
CoreErrors BEGIN
CoreErrors END */

namespace WinSkattDialogs
{
	public partial class RotochRut : Window
	{
		/// <summary>
		/// Static, so it is shared by every instance. The constructor resets it to true so a new
		/// dialog never reports an earlier OK.
		/// </summary>
		public static bool Cancel = true;
		/// <summary>
		/// Parsed value of the box that last got keyboard focus; ProcessDialog compares against it
		/// to skip recalculation when nothing changed.
		/// </summary>
		private long oldValue;
		private bool ManuellBerakning = false;
		private int TypeOfBerakning = 0;
		/// <summary>
		/// When false, PostProcessDialog writes nothing, so OK leaves the form untouched.
		/// </summary>
		private bool UpdateINK1 = true;

		public RotochRut()
		{
			InitializeComponent();
			GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
			Cancel = true;
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			CoreDialogFunctions.DialogInitializeManager.Add(this);
		}

		private void WindowInitialized(object sender, EventArgs e)
		{
			// Owns the dialog by the most recently opened window of the main window, so it stacks
			// above any dialog already open.
			if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
			{
				Owner = WinSkattMain.Instance.MainWindow;
			}
			else
			{
				Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
			}
		}

		private void WindowClosed(object sender, EventArgs e)
		{
			// Remove textbox events
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);

			GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
		}

		/// <summary>
		/// Initialize runs before ShowDialog so fields and events are ready when the window
		/// appears; ShowDialog blocks until the dialog closes, after which the caller can read
		/// Cancel.
		/// </summary>
		public static void Open(bool disableControls = false, bool IsManuellBeraking = false, int typeOfberakning = -1)
		{
			RotochRut NewForm = new RotochRut();
			NewForm.Initialize(disableControls, IsManuellBeraking, typeOfberakning);
			NewForm.ShowDialog();
		}

		private void Initialize(bool disableControls, bool IsManuellBeraking, int typeOfberakning)
		{
			SetupEvents();
			PreProcessDialog(disableControls, IsManuellBeraking, typeOfberakning);
		}

		private void SetupEvents()
		{
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
		}

		private void PreProcessDialog(bool disableControls, bool IsManuellBeraking, int typeOfberakning)
		{
			ManuellBerakning = false;
			// Opening with disableControls makes the dialog read-only, so OK does not write back.
			UpdateINK1 = disableControls == false;
			TypeOfBerakning = typeOfberakning;

			// ManuellBerakning was just set to false, so this branch disables the four input boxes
			// Text1, Text2, Text4 and Text5 and removes them from the tab order.
			if (disableControls == true)
			{
				// Enable and Disable controls
				Text1.IsEnabled = ManuellBerakning;
				Text2.IsEnabled = ManuellBerakning;
				Text4.IsEnabled = ManuellBerakning;
				Text5.IsEnabled = ManuellBerakning;

				// Disable as focusable controls
				Text1.Focusable = ManuellBerakning;
				Text2.Focusable = ManuellBerakning;
				Text4.Focusable = ManuellBerakning;
				Text5.Focusable = ManuellBerakning;
			}

			// Focus goes to the OK button when the first input is disabled, so keyboard users can
			// still close the dialog.
			if (Text1.IsEnabled == true)
				Text1.Focus();
			else
			{
				Ok_Button.Focus();
			}

			// Only the eight input boxes are loaded; the subtotals and the total are always
			// derived below rather than read from the form.
			if (ManuellBerakning == false)
			{
				Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(102000706L));
				Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(102000034L));
				Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(102000742L));
				Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(102000743L));
				Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(102000744L));
				Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(102000745L));
				Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(102000746L));
				Text11.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(102000747L));
			}

			// Each subtotal is the parsed sum of its pair; for example, 3000 in Text1 and 2000 in
			// Text2 give 5000 in Text3.
			Text3.Text = WinSkattForm.FormatInput(FormatString.StringToLong(Text1.Text) + FormatString.StringToLong(Text2.Text));
			Text6.Text = WinSkattForm.FormatInput(FormatString.StringToLong(Text4.Text) + FormatString.StringToLong(Text5.Text));
			Text9.Text = WinSkattForm.FormatInput(FormatString.StringToLong(Text7.Text) + FormatString.StringToLong(Text8.Text));
			Text12.Text = WinSkattForm.FormatInput(FormatString.StringToLong(Text10.Text) + FormatString.StringToLong(Text11.Text));
			long TotalRotochRut = FormatString.StringToLong(Text3.Text) + FormatString.StringToLong(Text6.Text) + FormatString.StringToLong(Text9.Text) + FormatString.StringToLong(Text12.Text);
			// The sum of the four subtotals is passed with 100000 to CTMath.MinValue, and the
			// result is what Text13 shows.
			Text13.Text = WinSkattForm.FormatInput(CTMath.MinValue(TotalRotochRut, 100000));
		}

		private void ProcessDialog(object sender, RoutedEventArgs e)
		{
			var tb = sender as TextBox;
			if (tb == null) return;

			// Returns early when the box holds the same amount it had on focus, which avoids
			// reformatting untouched fields.
			if (oldValue == FormatString.StringToLong(tb.Text)) return;

			// Apply autocalculations !!
			switch (tb.Name)
			{
				case "Text1":
				case "Text2":
					Text3.Text = WinSkattForm.FormatInput(FormatString.StringToLong(Text1.Text) + FormatString.StringToLong(Text2.Text));
					break;

				case "Text4":
				case "Text5":
					Text6.Text = WinSkattForm.FormatInput(FormatString.StringToLong(Text4.Text) + FormatString.StringToLong(Text5.Text));
					break;

				case "Text7":
				case "Text8":
					Text9.Text = WinSkattForm.FormatInput(FormatString.StringToLong(Text7.Text) + FormatString.StringToLong(Text8.Text));
					break;

				case "Text10":
				case "Text11":
					Text12.Text = WinSkattForm.FormatInput(FormatString.StringToLong(Text10.Text) + FormatString.StringToLong(Text11.Text));
					break;
			}
			long TotalRotochRut = FormatString.StringToLong(Text3.Text) + FormatString.StringToLong(Text6.Text) + FormatString.StringToLong(Text9.Text) + FormatString.StringToLong(Text12.Text);
			Text13.Text = WinSkattForm.FormatInput(CTMath.MinValue(TotalRotochRut, 100000));
		}

		private void PostProcessDialog()
		{
			if (UpdateINK1 == true)
			{
				// Values are written as doubles parsed from the displayed text, so whatever the
				// boxes show at OK time, including derived sums, is what gets stored.
				WinSkattMain.Instance.AnyForm.SetField(102000706L, FormatString.StringToDouble(Text1.Text));
				WinSkattMain.Instance.AnyForm.SetField(102000034L, FormatString.StringToDouble(Text2.Text));
				WinSkattMain.Instance.AnyForm.SetField(102000724L, FormatString.StringToDouble(Text3.Text));
				WinSkattMain.Instance.AnyForm.SetField(102000742L, FormatString.StringToDouble(Text4.Text));
				WinSkattMain.Instance.AnyForm.SetField(102000743L, FormatString.StringToDouble(Text5.Text));
				WinSkattMain.Instance.AnyForm.SetField(102000725L, FormatString.StringToDouble(Text6.Text));
				WinSkattMain.Instance.AnyForm.SetField(102000744L, FormatString.StringToDouble(Text7.Text));
				WinSkattMain.Instance.AnyForm.SetField(102000745L, FormatString.StringToDouble(Text8.Text));
				WinSkattMain.Instance.AnyForm.SetField(102000722L, FormatString.StringToDouble(Text9.Text));
				WinSkattMain.Instance.AnyForm.SetField(102000746L, FormatString.StringToDouble(Text10.Text));
				WinSkattMain.Instance.AnyForm.SetField(102000747L, FormatString.StringToDouble(Text11.Text));
				WinSkattMain.Instance.AnyForm.SetField(102000723L, FormatString.StringToDouble(Text12.Text));
				WinSkattMain.Instance.AnyForm.SetField(102000998L, FormatString.StringToDouble(Text13.Text));
			}
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (sender is TextBox)
			{
				switch (e.Key)
				{
					case Key.Return:
						// Handled stops the text box from also processing the key, so Return moves
						// focus instead of being typed.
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
		}

		private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var tb = sender as TextBox;
			if (tb == null) return;

			oldValue = FormatString.StringToLong(tb.Text);
		}

		// Dialog events
		private void Ok(object sender, RoutedEventArgs e)
		{
			// Values are written before the dialog closes, while the text boxes still hold their
			// contents.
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
