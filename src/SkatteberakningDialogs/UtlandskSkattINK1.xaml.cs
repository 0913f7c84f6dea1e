/*
 * Runs a small WPF dialog that shows three amounts from form 931 or form 933 for editing and
 * writes them back. The caller constructs it next to a parent window, calls Initialize to load the
 * text boxes and attach input checking, and shows it modally. After the dialog closes, the caller
 * reads the static Cancel flag and, if it is false, calls ProcessDialog with the same two
 * arguments to store the edited values. A button opens the advanced dialog, which follows the same
 * pattern, and then recalculates the current computation.
 */
using CommonWinSkattFunctions;

using CoreCommonTypes;

using CoreSharedResources;

using System.Windows;
using System.Windows.Controls;

using SkatteberakningMain;
using WinSkattDialogs;
using WinSkattMainClass;
using System;
using System.Windows.Input;

namespace SkatteberakningDialogs
{
	/// <summary>
	/// Interaction logic for UtlandskSkattINK1.xaml
	/// </summary>
	public partial class UtlandskSkattINK1 : Window
	{
		/// <summary>
		/// Static, so one flag is shared by every instance and stays readable after the window is
		/// gone; Avbryt sets it to true and Ok sets it to false.
		/// </summary>
		public static bool Cancel = true;

		/// <summary>
		/// Centers the dialog on tmpWindow. For example, with Top 100 and ActualHeight 600 the
		/// result is 100 + 300 - 105 = 295. Cancel is reset so a flag left by an earlier dialog is
		/// not read as this one's answer.
		/// </summary>
		public UtlandskSkattINK1(Window tmpWindow)
		{
			this.InitializeComponent();
			this.Top = (tmpWindow.Top + (tmpWindow.ActualHeight / 2)) - (210 / 2);
			this.Left = (tmpWindow.Left + (tmpWindow.ActualWidth / 2)) - (320 / 2);
			GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
			Cancel = true;
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			// Add the window to the list
			CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
		}

		/// <summary>
		/// Sets the owner to the most recently opened window owned by SkatteBerakning, or to
		/// SkatteBerakning itself if it owns none. This keeps the dialog above whatever popup
		/// opened it.
		/// </summary>
		private void WindowInitialized(object sender, System.EventArgs e)
		{
			// This is used for popups since we need to properly set the owning window for the dialogs
			if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
			{
				Owner = WinSkattMain.Instance.SkatteBerakning;
			}
			else
			{
				Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
			}
		}

		/// <summary>
		/// Removes the handlers that SetupEvents attached to the three text boxes and releases the
		/// zoom registration made in the constructor.
		/// </summary>
		private void WindowClosed(object sender, System.EventArgs e)
		{
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
			GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
		}

		/// <summary>
		/// A typeOfBerakning of 1 reads form 931 and 2 reads form 933. Any other value, or a
		/// missing form, leaves the boxes with their XAML contents. A typeOfDebitering of 1 picks
		/// the field group ending 0202/0203/0201 and changes the title; other values pick
		/// 0102/0103/0101 and keep the XAML title.
		/// </summary>
		public void Initialize(int typeOfBerakning, int typeOfDebitering, bool setupEvents = true)
		{
			if (setupEvents)
			{
				this.SetupEvents();
			}

			switch (typeOfBerakning)
			{
				case 1:
					if (WinSkattMain.Instance.AnyForm.FormExist(931))
					{
						if (typeOfDebitering == 1)
						{
							this.Title = "Avräkning utländsk skatt PD 4314";
							this.Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030202));
							this.Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030203));
							this.Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030201));
						}
						else
						{
							this.Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030102));
							this.Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030103));
							this.Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030101));
						}
					}
					break;
				case 2:
					if (WinSkattMain.Instance.AnyForm.FormExist(933))
					{
						if (typeOfDebitering == 1)
						{
							this.Title = "Avräkning utländsk skatt PD 4314";
							this.Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030202));
							this.Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030203));
							this.Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030201));
						}
						else
						{
							this.Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030102));
							this.Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030103));
							this.Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030101));
						}
					}
					break;
			}
			// Focus is set even when nothing was loaded, so the user always starts in the first
			// box.
			this.Text1.Focus();
		}

		/// <summary>
		/// Mirrors the mapping in Initialize, with Text1 to ..02, Text2 to ..03 and Text3 to ..01.
		/// Pass the same two arguments used for Initialize so each value returns to the field it
		/// came from. If the form does not exist, nothing is written.
		/// </summary>
		public void ProcessDialog(int typeOfBerakning, int typeOfDebitering)
		{
			switch (typeOfBerakning)
			{
				case 1:
					if (WinSkattMain.Instance.AnyForm.FormExist(931))
					{
						if (typeOfDebitering == 1)
						{
							WinSkattMain.Instance.AnyForm.SetField(931030202, FormatString.StringToDouble(this.Text1.Text));
							WinSkattMain.Instance.AnyForm.SetField(931030203, FormatString.StringToDouble(this.Text2.Text));
							WinSkattMain.Instance.AnyForm.SetField(931030201, FormatString.StringToDouble(this.Text3.Text));
						}
						else
						{
							WinSkattMain.Instance.AnyForm.SetField(931030102, FormatString.StringToDouble(this.Text1.Text));
							WinSkattMain.Instance.AnyForm.SetField(931030103, FormatString.StringToDouble(this.Text2.Text));
							WinSkattMain.Instance.AnyForm.SetField(931030101, FormatString.StringToDouble(this.Text3.Text));
						}
					}
					break;
				case 2:
					if (WinSkattMain.Instance.AnyForm.FormExist(933))
					{
						if (typeOfDebitering == 1)
						{
							WinSkattMain.Instance.AnyForm.SetField(933030202, FormatString.StringToDouble(this.Text1.Text));
							WinSkattMain.Instance.AnyForm.SetField(933030203, FormatString.StringToDouble(this.Text2.Text));
							WinSkattMain.Instance.AnyForm.SetField(933030201, FormatString.StringToDouble(this.Text3.Text));
						}
						else
						{
							WinSkattMain.Instance.AnyForm.SetField(933030102, FormatString.StringToDouble(this.Text1.Text));
							WinSkattMain.Instance.AnyForm.SetField(933030103, FormatString.StringToDouble(this.Text2.Text));
							WinSkattMain.Instance.AnyForm.SetField(933030101, FormatString.StringToDouble(this.Text3.Text));
						}
					}
					break;
			}
		}

		#region Setup Events For Input Checking
		private void SetupEvents()
		{
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
		}
		#endregion

		#region Custom Event Handlers
		/// <summary>
		/// Enter moves to the next control in LayoutRoot. Up and Down move backward and forward
		/// using the limited variant. Marking the event handled stops the text box from processing
		/// these keys itself.
		/// </summary>
		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (sender is TextBox)
			{
				switch (e.Key)
				{
					case Key.Enter:
						{
							GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
							e.Handled = true;
							break;
						}
					case Key.Up:
						{
							GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
							e.Handled = true;
							break;
						}
					case Key.Down:
						{
							GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
							e.Handled = true;
							break;
						}
				}
			}
		}
		#endregion

		#region Button Events
		/// <summary>
		/// Passes the type values from the shared Skatteberakning state to the advanced dialog. Its
		/// fields are written back and the totals are recomputed only when that dialog's own static
		/// Cancel is false.
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			UtlandskskattAdvINK1 utlandskskattAdvINK1 = new UtlandskskattAdvINK1(this);
			utlandskskattAdvINK1.Initialize((int)SkatteberakningMain.Skatteberakning.Instance.typeOfBerakning, (int)SkatteberakningMain.Skatteberakning.typeOfdebitering);
			utlandskskattAdvINK1.ShowDialog();
			if (UtlandskskattAdvINK1.Cancel == false)
			{
				utlandskskattAdvINK1.ProcessDialog((int)SkatteberakningMain.Skatteberakning.Instance.typeOfBerakning, (int)SkatteberakningMain.Skatteberakning.typeOfdebitering);
				SkatteberakningMain.Skatteberakning.Instance.SumCurrentBerakning(false);
			}
			utlandskskattAdvINK1 = null;
			this.Text1.Focus();
		}

		private void Avbryt(object sender, RoutedEventArgs e)
		{
			Cancel = true;
			Close();
		}

		/// <summary>
		/// Only closes the window; the caller does the saving through ProcessDialog after checking
		/// Cancel.
		/// </summary>
		private void Ok(object sender, RoutedEventArgs e)
		{
			Cancel = false;
			Close();
		}
		#endregion
	}
}
