/*
 * Window that shows four fields of form 931 or 933, chosen by typeOfBerakning, lets them be edited
 * and writes them back through ProcessDialog. The constructor places it and resets the static
 * Cancel flag, and Initialize wires the box events and fills the boxes. Ok or Avbryt set Cancel
 * before closing, and WindowClosed releases the box events and the zoom setup.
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
	/// Interaction logic for SpecKommunalskatter.xaml (the tax calculation's KommunalInkomstskatt dialog)
	/// </summary>
	public partial class KommunalInkomstskatt : Window
	{
		/// <summary>
		/// Static and shared by all instances. Each constructor resets it to true, so it reads
		/// false only after Ok in the latest dialog.
		/// </summary>
		public static bool Cancel = true;

		public KommunalInkomstskatt(Window tmpWindow)
		{
			this.InitializeComponent();
			// tmpWindow is dereferenced without a check, so it must be given. The dialog sits at
			// fixed offsets from its middle.
			this.Top = tmpWindow.Top + tmpWindow.ActualHeight / 2 - 99;
			this.Left = tmpWindow.Left + tmpWindow.ActualWidth / 2 - 179.5;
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
			// SkatteBerakning itself when it owns none.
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
			DialogZoomManager.Instance.Deinitialize(this);
		}

		public void Initialize(int typeOfBerakning)
		{
			this.SetupEvents();
			switch (typeOfBerakning)
			{
				case 1:
					{
						// Boxes one to four take fields ending 007, 006, 004 and 005.
						// ProcessDialog must keep that same pairing, or values would land in the
						// wrong fields.
						if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
						{
							Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025007, 1));
							Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025006, 1));
							Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025004, 1));
							Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931025005, 1));
						}
					} break;
				case 2:
					{
						if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
						{
							Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025007, 1));
							Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025006, 1));
							Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025004, 1));
							Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933025005, 1));
						}
					} break;
			}

			Ok_Button.Focus();
		}

		/// <summary>
		/// Writes the four boxes back to the fields Initialize read them from.
		/// </summary>
		public void ProcessDialog(int typeOfBerakning)
		{
			// Nothing here reads Cancel, so the caller decides whether a cancelled dialog still
			// writes. An absent form or another type writes nothing.
			switch (typeOfBerakning)
			{
				case 1:
					{
						if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
						{
							// Each box is parsed with StringToDouble, so what is stored is
							// whatever text the box holds, edited or not.
							WinSkattMain.Instance.AnyForm.SetField(931025007, FormatString.StringToDouble(Text1.Text), 1);
							WinSkattMain.Instance.AnyForm.SetField(931025006, FormatString.StringToDouble(Text2.Text), 1);
							WinSkattMain.Instance.AnyForm.SetField(931025004, FormatString.StringToDouble(Text3.Text), 1);
							WinSkattMain.Instance.AnyForm.SetField(931025005, FormatString.StringToDouble(Text4.Text), 1);
						}
					} break;
				case 2:
					{
						if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
						{
							WinSkattMain.Instance.AnyForm.SetField(933025007, FormatString.StringToDouble(Text1.Text), 1);
							WinSkattMain.Instance.AnyForm.SetField(933025006, FormatString.StringToDouble(Text2.Text), 1);
							WinSkattMain.Instance.AnyForm.SetField(933025004, FormatString.StringToDouble(Text3.Text), 1);
							WinSkattMain.Instance.AnyForm.SetField(933025005, FormatString.StringToDouble(Text4.Text), 1);
						}
					} break;
			}
		}

		private void SetupEvents()
		{
			// Every box registered here is cleared again in WindowClosed; add or remove boxes in
			// both places.
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
		}

		private void Avbryt(object sender, RoutedEventArgs e)
		{
			Cancel = true;
			this.Close();
		}

		private void Ok(object sender, RoutedEventArgs e)
		{
			// Ok only clears Cancel and closes; storing the values is left to a separate
			// ProcessDialog call.
			Cancel = false;
			this.Close();
		}
	}
}
