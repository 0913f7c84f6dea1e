/*
 * Edits a single whole-number field of the active form in a modal window that can be opened
 * read-only. Open passes disableControls to Initialize, which attaches the shared textbox handlers
 * to Text1 and loads it from field 102000981. ShowDialog then blocks until Ok stores the box
 * through FormatString.StringToLong, or until Avbryt closes the window without writing.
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
	/// Interaction logic for Kod120.xaml
	/// </summary>
	public partial class Kod120 : Window
	{
		public Kod120()
		{
			InitializeComponent();
			
			DialogZoomManager.Instance.Initialize(this);

			// Reset on every construction because Cancel is static; it is read after Open's
			// ShowDialog returns.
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
			
			DialogZoomManager.Instance.Deinitialize(this);
		}

		public static bool Cancel = true;

		/// <summary>
		/// With disableControls true the box shows the value but cannot be edited, yet Ok still
		/// writes that same value back.
		/// </summary>
		public static void Open(bool disableControls = false)
		{
			var dialog = new Kod120();
			dialog.Initialize(disableControls);
			dialog.ShowDialog();
		}

		private void Initialize(bool disableControls)
		{
			// Paired with the ClearDialogTextboxEvents call in WindowClosed; a box attached here
			// must be detached there.
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);

			Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000981L, 1L, null));

			if (disableControls)
			{
				Text1.IsEnabled = false;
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

		private void Ok(object sender, RoutedEventArgs e)
		{
			// The field is read with the extra argument 1L but written without it, and Cancel is
			// cleared only after the write.
			WinSkattMain.Instance.ActiveForm.SetField(102000981L, FormatString.StringToLong(Text1.Text), null);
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
