/*
 * Edits four numeric fields of the active form in a modal window, shows a running total, and on
 * confirmation sets a show-zero flag and a result field. PreProcessDialog loads the boxes, picks
 * the field behind Text1 and locks Text3 or Text4 according to IsLinked checks. While the user
 * edits, TextBox_GotKeyboardFocus records a box's value in oldValue, and ProcessDialog recomputes
 * Text5 only when that value has changed. Ok runs PostProcessDialog, which writes the boxes back
 * using the same IsLinked choice and then derives field 102000025 from their sum.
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
	/// Interaction logic for Kod16.xaml
	/// </summary>
	public partial class Kod16 : Window
	{
		public Kod16()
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
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);

			DialogZoomManager.Instance.Deinitialize(this);
		}

		public static bool Cancel = true;

		public static void Open()
		{
			var dialog = new Kod16();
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
		}

		private void PreProcessDialog()
		{
			// Text1 is bound to field 102000699 when IsLinked(102, 535) holds and to 102000024
			// otherwise; PostProcessDialog repeats this test, so the value returns to the field it
			// came from.
			if (WinSkattMain.Instance.ActiveForm.IsLinked(102L, 535L))
			{
				Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000699L, 1L, null));
			} else
			{
				Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000024L, 1L, null));
			}

			if (WinSkattMain.Instance.ActiveForm.IsLinked(102L, 235L))
			{
				// A locked box is disabled and taken out of focus, but PostProcessDialog still
				// writes its loaded value back.
				Text3.IsEnabled = false;
				Text3.Focusable = false;
			}

			if (WinSkattMain.Instance.ActiveForm.IsLinked(102L, 220L))
			{
				Text4.IsEnabled = false;
				Text4.Focusable = false;
			}

			Box1.IsChecked = WinSkattMain.Instance.ActiveForm.IsShowZero(102000025L, 0L);
			Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000700L, 1L, null));
			Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000701L, 1L, null));
			Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000702L, 1L, null));
			// The initial total comes from SumFieldsMultNo over the three fields behind Text2 to
			// Text4.
			Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.SumFieldsMultNo(1L, 102000700L, 102000701L, 102000702L));

			// Both labels get the same fixed literal rather than a value from the form.
			YearAvlidenT1.Text = "2017";
			YearAvlidenT2.Text = "2017";
		}

		private void ProcessDialog(object sender, RoutedEventArgs e)
		{
			var textBox = sender as TextBox;

			// If the box parses to the same long as when it gained focus, nothing is recomputed.
			if (textBox == null || oldValue == FormatString.StringToLong(textBox.Text))
			{
				return;
			}

			switch (textBox.Name)
			{
				// Only edits to Text2, Text3 or Text4 refresh the total: Text1=1000, Text2=200,
				// Text3=0 and Text4=50 give Text5 = 1250, while a change to Text1 alone leaves
				// Text5 as it was.
				case "Text2":
				case "Text3":
				case "Text4":
					var xout = FormatString.StringToLong(Text1.Text) +
					           FormatString.StringToLong(Text2.Text) +
					           FormatString.StringToLong(Text3.Text) +
					           FormatString.StringToLong(Text4.Text);
					Text5.Text = WinSkattForm.FormatInput(xout);
					break;
			}
		}

		private void PostProcessDialog()
		{
			// Box1's state becomes the show-zero flag of field 102000025, whose value is set at
			// the end of this method.
			if (Box1.IsChecked.Value)
			{
				WinSkattMain.Instance.ActiveForm.SetShowZero(true, 102000025L);
			} else
			{
				WinSkattMain.Instance.ActiveForm.SetShowZero(false, 102000025L);
			}

			if (WinSkattMain.Instance.ActiveForm.IsLinked(102L, 535L))
			{
				WinSkattMain.Instance.ActiveForm.SetField(102000699L, FormatString.StringToDouble(Text1.Text), null);
			} else
			{
				WinSkattMain.Instance.ActiveForm.SetField(102000024L, FormatString.StringToDouble(Text1.Text), null);
			}

			WinSkattMain.Instance.ActiveForm.SetField(102000700L, FormatString.StringToDouble(Text2.Text), null);
			WinSkattMain.Instance.ActiveForm.SetField(102000701L, FormatString.StringToDouble(Text3.Text), null);
			WinSkattMain.Instance.ActiveForm.SetField(102000702L, FormatString.StringToDouble(Text4.Text), null);

			var xout = CTMath.PosValue(FormatString.StringToLong(Text1.Text) + FormatString.StringToLong(Text2.Text) + FormatString.StringToLong(Text3.Text) + FormatString.StringToLong(Text4.Text));
			// Field 102000024 is read after the writes above, so in the unlinked case it holds
			// Text1. With Text1=1000 and the rest 0, xout equals it and 0 is stored; add Text2=200
			// and 1200 differs, so 1200 is stored.
			if (xout != WinSkattMain.Instance.ActiveForm.GetField(102000024L, 1L, null))
			{
				WinSkattMain.Instance.ActiveForm.SetField(102000025L, xout, 1L, null);
			} else
			{
				WinSkattMain.Instance.ActiveForm.SetField(102000025L, 0, 1L, null);
			}
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (!(sender is TextBox))
			{
				return;
			}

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

		private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var textBox = sender as TextBox;

			if (textBox == null)
			{
				return;
			}

			// Stores the parsed value for the unchanged-value check in ProcessDialog.
			oldValue = FormatString.StringToLong(textBox.Text);
		}

		private void Ok(object sender, RoutedEventArgs e)
		{
			PostProcessDialog();
			Cancel = false;
			Close();
		}

		private void Avbryt(object sender, RoutedEventArgs e)
		{
			Cancel = true;
			Close();
		}

		/// <summary>
		/// One field shared by all boxes; it holds the value of whichever box last gained keyboard
		/// focus.
		/// </summary>
		private long oldValue;
	}
}
