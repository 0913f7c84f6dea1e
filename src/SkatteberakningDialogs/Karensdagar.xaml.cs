/*
 * Shows a dialog with six numeric entry boxes that are loaded from one of two forms in the shared
 * WinSkattMain AnyForm, shows their total in Text6, and can write the entries back to the same
 * fields. The caller builds the window with a parent to center on, then calls Initialize with a
 * calculation type to hook the textbox events and fill the boxes. Afterwards ProcessDialog with
 * the same type stores the values. The static Cancel flag is set false only by Ok, so it can be
 * read after the window closes to tell Ok from Avbryt. oldValue carries a box's value from the
 * moment it gains focus to the moment it loses focus.
 */
namespace SkatteberakningDialogs
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
    using System.Windows.Input;

	using WinSkattDialogs;
	using WinSkattMainClass;
	using CoreCommonTypes;
	using CoreSharedResources.Dialogs;
	using CommonWinSkattFunctions;

	/// <summary>
	/// Interaction logic for Karensdagar.xaml
	/// </summary>
	public partial class Karensdagar : Window
	{
		/// <summary>
		/// Parsed value of the box that last gained keyboard focus; TextBox_LostFocus compares
		/// against it so the total is recomputed only when that entry changed.
		/// </summary>
		private double oldValue;
		/// <summary>
		/// Static, so every instance shares it; the constructor resets it so a previous dialog's Ok
		/// does not carry over.
		/// </summary>
		public static bool Cancel = true;

		public Karensdagar(Window tmpWindow)
		{
			this.InitializeComponent();

			// Offsets from the parent's center, e.g. parent Top 100 and ActualHeight 600 gives Top
			// = 100 + 300 - 137.3 = 262.7.
			this.Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - 137.3;
			this.Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - 117;
			Cancel = true;
		}

		/// <summary>
		/// Events are hooked before any text is loaded. Type 1 reads form 931 and type 2 reads form
		/// 933. Any other type, or a missing form, leaves the boxes as they are, and the total is
		/// still built from their current text.
		/// </summary>
		public void Initialize(int typeOfBerakning)
		{
			SetupEvents();

			switch (typeOfBerakning)
			{
				// Byte 2017
				case 1:
					if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
					{
						this.ByteKarensdagarText.Text = "Byte av karensdagar under 2017";
						// Each box N reads the field whose id ends in 10N. Text0 maps to the id
						// ending in 100, is filled last and gets focus.
						this.Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035101, 1));
						this.Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035102, 1));
						this.Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035103, 1));
						this.Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035104, 1));
						this.Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035105, 1));
						this.Text0.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931035100, 1));
						this.Text0.Focus();
					}
					break;

				// Byte 2018
				case 2:
					if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
					{
						this.ByteKarensdagarText.Text = "Byte av karensdagar under 2018";
						this.Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035101, 1));
						this.Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035102, 1));
						this.Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035103, 1));
						this.Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035104, 1));
						this.Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035105, 1));
						this.Text0.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933035100, 1));
						this.Text0.Focus();
					}
					break;
			}

			// Example: entries 3, 0, 2, 0, 0, 1 give 6 in Text6. Text6 only displays the total and
			// is never written back by ProcessDialog.
			double summera = FormatString.StringToDouble(this.Text0.Text) +
                             FormatString.StringToDouble(this.Text1.Text) +
                             FormatString.StringToDouble(this.Text2.Text) +
                             FormatString.StringToDouble(this.Text3.Text) +
                             FormatString.StringToDouble(this.Text4.Text) +
                             FormatString.StringToDouble(this.Text5.Text);

			this.Text6.Text = WinSkattForm.FormatInput(summera);
		}

		/// <summary>
		/// Mirrors Initialize: each of Text0–Text5 is parsed as a double and stored under the same
		/// field id it was read from. Nothing is written for an unknown type or a missing form.
		/// </summary>
		public void ProcessDialog(int typeOfBerakning)
		{
			switch (typeOfBerakning)
			{
				// Byte 2017
				case 1:
					if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
					{
						WinSkattMain.Instance.AnyForm.SetField(931035101, FormatString.StringToDouble(this.Text1.Text), 1);
						WinSkattMain.Instance.AnyForm.SetField(931035102, FormatString.StringToDouble(this.Text2.Text), 1);
						WinSkattMain.Instance.AnyForm.SetField(931035103, FormatString.StringToDouble(this.Text3.Text), 1);
						WinSkattMain.Instance.AnyForm.SetField(931035104, FormatString.StringToDouble(this.Text4.Text), 1);
						WinSkattMain.Instance.AnyForm.SetField(931035105, FormatString.StringToDouble(this.Text5.Text), 1);
						WinSkattMain.Instance.AnyForm.SetField(931035100, FormatString.StringToDouble(this.Text0.Text), 1);
					}
					break;

				// Byte 2018
				case 2:
					if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
					{
						WinSkattMain.Instance.AnyForm.SetField(933035101, FormatString.StringToDouble(this.Text1.Text), 1);
						WinSkattMain.Instance.AnyForm.SetField(933035102, FormatString.StringToDouble(this.Text2.Text), 1);
						WinSkattMain.Instance.AnyForm.SetField(933035103, FormatString.StringToDouble(this.Text3.Text), 1);
						WinSkattMain.Instance.AnyForm.SetField(933035104, FormatString.StringToDouble(this.Text4.Text), 1);
						WinSkattMain.Instance.AnyForm.SetField(933035105, FormatString.StringToDouble(this.Text5.Text), 1);
						WinSkattMain.Instance.AnyForm.SetField(933035100, FormatString.StringToDouble(this.Text0.Text), 1);
					}
					break;
			}
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Picks the owner: the last entry in OwnedWindows of SkatteBerakning, or of MainWindow
		/// when SkatteBerakning is null. If that collection is empty, the window itself becomes the
		/// owner.
		/// </summary>
		private void WindowInitialized(object sender, EventArgs e)
		{
			if (WinSkattMain.Instance.SkatteBerakning == null)
			{
				if(WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
				{

					this.Owner = WinSkattMain.Instance.MainWindow;
					return;
				}
				this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
				return;
			} 

			if(WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0) 
			{
				this.Owner = WinSkattMain.Instance.SkatteBerakning;
				return;
			}
			this.Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];

		}

		/// <summary>
		/// Removes the handlers that SetupEvents attached. The two lists must name the same boxes,
		/// Text0 through Text5.
		/// </summary>
		private void WindowClosed(object sender, EventArgs e)
		{
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text0);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text1);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text2);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text3);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text4);
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text5);
		}

		private void SetupEvents()
		{
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text0);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
		}
		#region Events


		/// <summary>
		/// Return and Down move focus forward and Up moves it back. Marking the key handled stops
		/// the textbox from acting on it as well.
		/// </summary>
		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			TextBox textBoxActive = sender as TextBox;

			if (textBoxActive == null) return;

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

		private void TextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			TextBox textBoxActive = sender as TextBox;

			// The stored value was parsed as a double but is compared here with a long parse of
			// the current text.
			if ((textBoxActive != null) && (this.oldValue != FormatString.StringToLong(textBoxActive.Text)))
			{
				double summera = FormatString.StringToDouble(this.Text0.Text) +
                                 FormatString.StringToDouble(this.Text1.Text) +
                                 FormatString.StringToDouble(this.Text2.Text) +
                                 FormatString.StringToDouble(this.Text3.Text) +
                                 FormatString.StringToDouble(this.Text4.Text) +
                                 FormatString.StringToDouble(this.Text5.Text);

				this.Text6.Text = WinSkattForm.FormatInput(summera);
				// Only warns when the total exceeds 366. The values are neither clamped nor
				// blocked, and ProcessDialog still saves them.
				if (summera > 366)
				{
					QuickMessage.Show("Du har angivit för många dagar totalt.");
				}
			}
		}

		private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			TextBox textBoxActive = sender as TextBox;

			if (textBoxActive == null) return;
			this.oldValue = FormatString.StringToDouble(textBoxActive.Text);
		}

		/// <summary>
		/// Cancel is set before Close so its value is already final once the window has closed.
		/// </summary>
		private void Avbryt(object sender, RoutedEventArgs e)
		{
			Cancel = true;
			this.Close();
		}

		private void Ok(object sender, RoutedEventArgs e)
		{
			// The only place Cancel becomes false, marking that the entries should be kept.
			Cancel = false;
			this.Close();
		}
		#endregion
	}
}
