/*
 * Window that fills eight text boxes from form 931 or 933 and from figures derived from them, then
 * reports through the static Cancel flag whether Ok or Avbryt closed it. The constructor places
 * the window and resets Cancel. WindowInitialized picks an owner. The caller then calls
 * Initialize, which wires the box events through SetupEvents and computes the boxes. WindowClosed
 * undoes the event wiring and the zoom setup. No method here stores box contents back into a form.
 */
using System;
using static WinSkattDialogs.GeneralDialogFunctions;
using WinSkattMainClass;
using CommonWinSkattFunctions;
using System.Windows;
using CoreSharedResources.Dialogs;
using CoreFormModel;
using System.Windows.Input;
using CoreCommonTypes;
namespace SkatteberakningDialogs
{
	/// <summary>
	/// Interaction logic for SpecKapital.xaml
	/// </summary>
	public partial class SpecKapital : Window
	{
		/// <summary>
		/// Static, so every SpecKapital shares it. The constructor resets it to true, and within
		/// this class only Ok sets it false, so closing by any other route reads as a cancel.
		/// </summary>
		public static bool Cancel = true;

		public SpecKapital(Window tmpWindow)
		{
			this.InitializeComponent();
			// With no tmpWindow the dialog is centred on screen; otherwise it sits at fixed
			// offsets from the middle of tmpWindow's current position and actual size.
			if (tmpWindow != null)
			{
				this.Top = tmpWindow.Top + tmpWindow.ActualHeight / 2 - 140;
				this.Left = tmpWindow.Left + tmpWindow.ActualWidth / 2 - 201;
			}
			else
				this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			DialogZoomManager.Instance.Initialize(this);
			Cancel = true;
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			CoreDialogFunctions.DialogInitializeManager.Add(this);
		}

		private void WindowInitialized(object sender, EventArgs e)
		{
			// The owner is the last entry in OwnedWindows of SkatteBerakning, or of the main
			// window when SkatteBerakning is null. If that window owns none, it becomes the owner
			// itself, so the dialog stacks over the window that was opened last.
			if (WinSkattMain.Instance.SkatteBerakning == null)
			{
				if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
					this.Owner = WinSkattMain.Instance.MainWindow;
				else
					this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
			}
			else
			{
				if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
					this.Owner = WinSkattMain.Instance.SkatteBerakning;
				else
					this.Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
			}
		}

		private void WindowClosed(object sender, EventArgs e)
		{
			// Releases what SetupEvents attached to the same eight boxes, then the zoom setup from
			// the constructor; both box lists must stay in step.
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

		public void Initialize(bool enableControls, int typeOfBerakning)
		{
			// Type 1 reads form 931 and type 2 reads form 933 with the same layout. Any other
			// type, or an absent form, leaves every box as the XAML set it.
			this.SetupEvents();
			switch (typeOfBerakning)
			{
				case 1:
					{
						if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
						{
							double tmpValue = 0;
							// When enableControls is false, Text1 and Text2 are filled and
							// tmpValue is their sum, parsed back from the shown text. When it is
							// true, those boxes are left alone and tmpValue comes straight from
							// one field.
							if (!enableControls)
							{
								Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030100, 1), true);
								Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030021, 1) - WinSkattMain.Instance.AnyForm.GetField(931030022, 1), true);
								tmpValue = FormatString.StringToLong(Text1.Text) + FormatString.StringToLong(Text2.Text);
							}
							else
								tmpValue = WinSkattMain.Instance.AnyForm.GetField(931015017, 1);
							double speg = WinSkattMain.Instance.AnyForm.GetField(931030029, 1);
							// Text7 is speg negated and Text3 is tmpValue minus speg; tmpValue
							// 50000 with speg 20000 gives -20000 and 30000.
							Text7.Text = WinSkattForm.FormatInput(speg * -1);
							Text3.Text = WinSkattForm.FormatInput(tmpValue + speg * -1, true);
							// A negative tmpValue is split at 100000: Text4 takes 0.3 of the part
							// up to 100000 and Text5 takes 0.21 of the rest. If MinValue and
							// PosValue act as their names read, -150000 gives 30000 and 10500.
							// Text8 adds 0.3 of speg, and Text6 totals the three boxes parsed from
							// their text.
							if (tmpValue < 0)
							{
								Text4.Text = WinSkattForm.FormatInput(CTMath.MinValue(CTMath.AbsValue(tmpValue), 100000) * 0.3, true);
								Text5.Text = WinSkattForm.FormatInput(CTMath.PosValue((CTMath.AbsValue(tmpValue) - 100000) * 0.21), true);
								Text8.Text = WinSkattForm.FormatInput(CTMath.AbsValue(speg * 0.3), true);
								tmpValue = FormatString.StringToLong(Text4.Text) + FormatString.StringToLong(Text5.Text) + FormatString.StringToLong(Text8.Text);
								Text6.Text = WinSkattForm.FormatInput(tmpValue, true);
							}
							else
							{
								// Otherwise Text8 and Text6 show the same figure, built from Text3
								// as parsed back from its text and from 0.3 times speg.
								double schablon = CTMath.MinValue(CTMath.AbsNegValue(FormatString.StringToLong(Text3.Text) * 0.3), speg * 0.3);
								Text8.Text = WinSkattForm.FormatInput(schablon, true);
								Text6.Text = Text8.Text;
							}
						}
					} break;
				case 2:
					{
						// Same steps as case 1, with the form 933 field numbers in place of the
						// 931 ones.
						if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
						{
							double tmpValue = 0;
							if (!enableControls)
							{
								Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030100, 1), true);
								Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030021, 1) - WinSkattMain.Instance.AnyForm.GetField(933030022, 1), true);
								tmpValue = FormatString.StringToLong(Text1.Text) + FormatString.StringToLong(Text2.Text);
							}
							else
								tmpValue = WinSkattMain.Instance.AnyForm.GetField(933015017, 1);
							double speg = WinSkattMain.Instance.AnyForm.GetField(933030029, 1);
							Text7.Text = WinSkattForm.FormatInput(speg * -1);
							Text3.Text = WinSkattForm.FormatInput(tmpValue + speg * -1, true);
							if (tmpValue < 0)
							{
								Text4.Text = WinSkattForm.FormatInput(CTMath.MinValue(CTMath.AbsValue(tmpValue), 100000) * 0.3, true);
								Text5.Text = WinSkattForm.FormatInput(CTMath.PosValue((CTMath.AbsValue(tmpValue) - 100000) * 0.21), true);
								Text8.Text = WinSkattForm.FormatInput(CTMath.AbsValue(speg * 0.3), true);
								tmpValue = FormatString.StringToLong(Text4.Text) + FormatString.StringToLong(Text5.Text) + FormatString.StringToLong(Text8.Text);
								Text6.Text = WinSkattForm.FormatInput(tmpValue, true);
							}
							else
							{
								double schablon = CTMath.MinValue(CTMath.AbsNegValue(FormatString.StringToLong(Text3.Text) * 0.3), speg * 0.3);
								Text8.Text = WinSkattForm.FormatInput(schablon, true);
								Text6.Text = Text8.Text;
							}
						}
					} break;
			}

            Ok_Button.Focus();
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

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (!(sender is System.Windows.Controls.TextBox))
				return;

			// Return moves focus to the next control in LayoutRoot, and Down or Up move to the
			// next or previous one through the limited variant. Marking the key handled keeps the
			// TextBox and later handlers from also acting on it.
			switch (e.Key) {
				case Key.Return:
					FocusNextCtrl(this.LayoutRoot.Children);
					e.Handled = true;
					break;
				case Key.Up:
					FocusNextCtrl_Limited(this.LayoutRoot.Children, System.Windows.Input.FocusNavigationDirection.Previous);
					e.Handled = true; 
					break;
				case Key.Down:
					FocusNextCtrl_Limited(this.LayoutRoot.Children);
					e.Handled = true; 
					break;
				default: break;
			}
		}

		/// <summary>
		/// Avbryt and Ok differ only in the Cancel value they leave; WindowClosed runs after
		/// either.
		/// </summary>
		private void Avbryt(object sender, RoutedEventArgs e)
		{
			Cancel = true;
			this.Close();
		}

		private void Ok(object sender, RoutedEventArgs e)
		{
			Cancel = false;
			this.Close();
		}
	}
}
