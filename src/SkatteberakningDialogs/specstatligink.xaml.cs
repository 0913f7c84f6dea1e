/*
 * Window that shows four fields of form 931 or 933, plus the sum of the second and fourth in
 * Text5, and writes the four back through ProcessDialog. The constructor places it and resets the
 * static Cancel flag, and WindowInitialized sets the owner. Initialize wires the events and fills
 * the boxes, Ok or Avbryt set Cancel, and WindowClosed releases the box events and the zoom setup.
 */
using System;
using static WinSkattDialogs.GeneralDialogFunctions;
using WinSkattMainClass;
using CommonWinSkattFunctions;
using System.Windows;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;

namespace SkatteberakningDialogs
{
	/// <summary>
	/// Interaction logic for SpecStatligInk.xaml (the tax calculation's StatligInkomstskatt dialog)
	/// </summary>
	public partial class StatligInkomstskatt : Window
	{
		/// <summary>
		/// Shared by all instances and reset to true by each constructor, so only Ok in the latest
		/// dialog leaves it false.
		/// </summary>
		public static bool Cancel = true;

		public StatligInkomstskatt(Window tmpWindow)
		{
			this.InitializeComponent();
			// tmpWindow must not be null, since its position and size are read directly to offset
			// the dialog from its middle.
			this.Top = tmpWindow.Top + tmpWindow.ActualHeight / 2 - 112.5;
			this.Left = tmpWindow.Left + tmpWindow.ActualWidth / 2 - 257.5;
			DialogZoomManager.Instance.Initialize(this);
			Cancel = true;
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			CoreDialogFunctions.DialogInitializeManager.Add(this);
		}

		private void WindowInitialized(object sender, EventArgs e)
		{
			// Expects SkatteBerakning to be set. The owner is its last owned window, or
			// SkatteBerakning when it owns none.
			if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
				this.Owner = WinSkattMain.Instance.SkatteBerakning;
			else
				this.Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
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

		public void Initialize(int typeOfBerakning)
		{
			this.SetupEvents();
			switch (typeOfBerakning)
			{
				case 1:
					{
						// Fields 001 to 004 of the chosen form fill Text1 to Text4 in order;
						// ProcessDialog writes them back in the same order.
						if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
						{
							Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030001, 1));
							Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030002, 1), true);
							Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030003, 1));
							Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931030004, 1));
						}
					} break;
				case 2:
					{
						if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
						{
							Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030001, 1));
							Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030002, 1));
							Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030003, 1));
							Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933030004, 1));
						}
					} break;
			}

			Ok_Button.Focus();
			// Computed after the switch, so for another type or an absent form it sums whatever
			// Text2 and Text4 already hold; 1200 and 800 give 2000. Nothing else in the class sets
			// Text5, so later edits to Text2 or Text4 do not refresh it.
			Text5.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text2.Text) + FormatString.StringToDouble(Text4.Text), true);
		}

		/// <summary>
		/// Writes Text1 to Text4 back to the fields Initialize read them from; Text5 is only their
		/// sum and is not stored.
		/// </summary>
		public void ProcessDialog(int typeOfBerakning)
		{
			// Cancel is not checked here, so the caller decides whether to store after a cancel.
			// An absent form or another type writes nothing.
			switch (typeOfBerakning)
			{
				case 1:
					{
						if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
						{
							WinSkattMain.Instance.AnyForm.SetField(931030001, FormatString.StringToDouble(Text1.Text), 1);
							WinSkattMain.Instance.AnyForm.SetField(931030002, FormatString.StringToDouble(Text2.Text), 1);
							WinSkattMain.Instance.AnyForm.SetField(931030003, FormatString.StringToDouble(Text3.Text), 1);
							WinSkattMain.Instance.AnyForm.SetField(931030004, FormatString.StringToDouble(Text4.Text), 1);
						}
					} break;
				case 2:
					{
						if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
						{
							WinSkattMain.Instance.AnyForm.SetField(933030001, FormatString.StringToDouble(Text1.Text), 1);
							WinSkattMain.Instance.AnyForm.SetField(933030002, FormatString.StringToDouble(Text2.Text), 1);
							WinSkattMain.Instance.AnyForm.SetField(933030003, FormatString.StringToDouble(Text3.Text), 1);
							WinSkattMain.Instance.AnyForm.SetField(933030004, FormatString.StringToDouble(Text4.Text), 1);
						}
					} break;
			}
		}

		private void SetupEvents()
		{
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
			// Text5 is wired like the four stored boxes, and WindowClosed clears all five.
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
		}

		private void Avbryt(object sender, RoutedEventArgs e)
		{
			Cancel = true;
			this.Close();
		}

		/// <summary>
		/// Ok only clears Cancel and closes; the caller must still call ProcessDialog to store the
		/// boxes.
		/// </summary>
		private void Ok(object sender, RoutedEventArgs e)
		{
			Cancel = false;
			this.Close();
		}
	}
}
