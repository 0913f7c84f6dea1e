/*
 * Shows a modal dialog that loads per-company values for one calendar year from the form model
 * into eight text boxes, recalculates derived amounts whenever a box is processed, and writes the
 * values back only when the user confirms. Open sets the static year and Mult before Initialize
 * runs, because PreProcessDialog and Sum read them to pick field numbers and formulas. Only years
 * 2011 and 2012 have field mappings. For any other year the boxes stay empty, Sum changes nothing
 * and nothing is saved. The static Cancel stays true unless Ok runs, so the caller can read it
 * after Open returns.
 */
namespace WinSkattDialogs
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using CoreMain;
	using CoreHelpManager;
	using CoreCommonTypes;
	using CoreFormModel;
	using static CoreSharedResources.Dialogs.CoreDialogFunctions;
	using WinSkattMainClass;
	
	public partial class FAAB47ALoneunderlag: Window
	{
		/// <summary>
		/// Shared by every instance and read by the caller after Open returns; the constructor
		/// resets it to true and only Ok sets it to false.
		/// </summary>
		public static bool Cancel = true;
		public static int KalenderAr = 0;
		/// <summary>
		/// Passed to every GetField and SetField call; when neither company source is set in Open,
		/// it keeps the value left from the previous opening.
		/// </summary>
		public static long Mult = 0;

		public FAAB47ALoneunderlag()
		{
			InitializeComponent();
			GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
			Cancel = true;
		}

		#region <Window Events>

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			DialogInitializeManager.Add(this);
		}

		private void WindowInitialized(object sender, EventArgs e)
		{
			// Makes the window owned by the last window the main window already owns, so it stacks
			// above an open dialog; with none open, the main window becomes the owner.
			if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0) Owner = WinSkattMain.Instance.MainWindow;
			else Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
		}

		
		private void WindowClosed(object sender, EventArgs e)
		{
			// Must remove all TextBox GotFocus and LostFocus Events created by the function SetupDialogTextboxEvents 
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text31);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text32);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text33);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text34);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text35);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text36);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text37);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text38);

			// Zoom handling is released here after the text box events, pairing with the
			// Initialize call in the constructor.
			GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
		}

		#endregion
		
		public static void Open(int kalenderAr)
		{
			// The dialog is constructed before the statics are set, so the constructor's reset of
			// Cancel happens first; ShowDialog blocks until Ok or Avbryt closes the window.
			FAAB47ALoneunderlag DialogBox = new FAAB47ALoneunderlag();
			
			KalenderAr = kalenderAr;
			
			if (WinSkattMain.Instance.GuideFaab != null) Mult = WinSkattMain.Instance.GuideFaab.ftgMultNo;
			else if (WinSkattMain.Instance.ActiveForetagFAAB != null) Mult = WinSkattMain.Instance.ActiveForetagFAAB.MultNo;

			DialogBox.Initialize();
			DialogBox.ShowDialog();
		}
			
		private void Initialize()
		{
			SetupEvents();
			PreProcessDialog();	
		}

		private void SetupEvents()
		{
			// Must setup all TextBox GotFocus and LostFocus Events manually by the function SetupDialogTextboxEvents 
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text31);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text32);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text33);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text34);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text35);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text36);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text37);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text38);
		}

		/// <summary>
		/// Copies a model value into a box: a value whose text is "0" is shown as blank, and
		/// anything else gets thousand separators.
		/// </summary>
		void setField(TextBox tb, long field)
		{
			tb.Text = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(field, Mult, null).ToString() == "0" ? "" : FormatString.ThousandSeparator(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(field, Mult, null).ToString());
		}

		/// <summary>
		/// Same display rule for a computed value: zero shows blank, and any other value is
		/// formatted with separators.
		/// </summary>
		void setFieldValue(TextBox tb, double value)
		{
			tb.Text = value == 0 ? "" : FormatString.ThousandSeparator(value.ToString());
		}

		void setField(TextBox tb, TextBox tb2)
		{
			tb.Text = tb2.Text;
		}

		/// <summary>
		/// Writes the box text to the model, storing an empty box as "0".
		/// </summary>
		void setField(long field, TextBox tb)
		{
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(field, tb.Text == "" ? "0" : tb.Text, Mult, null);
		}

		/// <summary>
		/// Empty or unparsable text yields 0, since TryParse sets value to 0 when it fails.
		/// </summary>
		double getField(TextBox tb)
		{
			double value = 0;
			
			Double.TryParse(tb.Text, out value);
			
			if (tb.Text != "") return value;
			else return 0;
		}

		double getField(TextBlock tb)
		{
			double value = 0;
			
			Double.TryParse(tb.Text, out value);
			
			if (tb.Text != "") return value;
			else return 0;
		}

		private void PreProcessDialog()
		{
			Title = "Aktieägarens lönebaserade utrymme för andelar förvärvade under " + KalenderAr.ToString();
			tbRub1.Text = "För andelar förvärvade under " + KalenderAr.ToString();
			textBlock1.Text = "under " + KalenderAr.ToString() + ", i förhållande till moderföretagets ägda andel";
			tbRub3.Text = "Företagets lönebaserade utrymme avseende den tid under " + KalenderAr.ToString() + " andelarna ägts:";
			textBlock2.Text = "andelar anskaffade  " + KalenderAr.ToString() + " ";
			tbRub5.Text = "Aktieägarens lönebaserade utrymme för andelar förvärvade under " + KalenderAr.ToString() + ":";

			// Box 34 is loaded from the field numbered with the 142 ending rather than 134, the
			// same field PostProcessDialog writes it back to.
			if (KalenderAr == 2011)
			{
				setField(Text31, 774090131);
				setField(Text32, 774090132);
				setField(Text33, 774090133);

				setField(Text35, 774090135);
				setField(Text36, 774090136);
				setField(Text37, 774090137);
				setField(Text38, 774090138);
				setField(Text34, 774090142);
			}
			else if (KalenderAr == 2012)
			{
				setField(Text31, 774095131);
				setField(Text32, 774095132);
				setField(Text33, 774095133);

				setField(Text35, 774095135);
				setField(Text36, 774095136);
				setField(Text37, 774095137);
				setField(Text38, 774095138);
				setField(Text34, 774095142);
			}
			
			// Recalculates right after loading so the derived boxes match the loaded inputs before
			// the dialog is shown.
			Sum();
		}

		/// <summary>
		/// Box 33 is saved to three fields (the 133, 140 and 141 endings), each getting the same
		/// sum.
		/// </summary>
		private void PostProcessDialog()
		{
			if (KalenderAr == 2011)
			{
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090131, FormatString.StringToDouble(Text31.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090132, FormatString.StringToDouble(Text32.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090133, FormatString.StringToDouble(Text33.Text), Mult, null);

				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090135, FormatString.StringToDouble(Text35.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090136, FormatString.StringToDouble(Text36.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090137, FormatString.StringToDouble(Text37.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090138, FormatString.StringToDouble(Text38.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090140, FormatString.StringToDouble(Text33.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090141, FormatString.StringToDouble(Text33.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774090142, FormatString.StringToDouble(Text34.Text), Mult, null);
			}
			else if (KalenderAr == 2012)
			{
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095131, FormatString.StringToDouble(Text31.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095132, FormatString.StringToDouble(Text32.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095133, FormatString.StringToDouble(Text33.Text), Mult, null);

				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095135, FormatString.StringToDouble(Text35.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095136, FormatString.StringToDouble(Text36.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095137, FormatString.StringToDouble(Text37.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095138, FormatString.StringToDouble(Text38.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095140, FormatString.StringToDouble(Text33.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095141, FormatString.StringToDouble(Text33.Text), Mult, null);
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774095142, FormatString.StringToDouble(Text34.Text), Mult, null);
			}
		}
		void Sum()
		{
			if (KalenderAr == 2011)
			{
				// Box 33 becomes the sum of boxes 31 and 32, and Value_5 and Value_6 mirror it.
				// Box 34 is 25% of that sum plus 25% of any amount above 3126000, rounded to whole
				// units. Example: 1000000 and 3000000 give 4000000, and 1000000 + 0.25 × 874000 =
				// 1218500.
				setFieldValue(Text33, getField(Text31) + getField(Text32));

				double value1 = 25;
				double value2 = 25;

				Value_5.Text = Text33.Text; 		
				Value_6.Text = Text33.Text;
							
				Value_7.Text = 3126000.ToString();

				double sum = CTMath.RoundDecimals(0, (getField(Value_5) * (value1 / 100) + (value2 / 100) * (CTMath.PosValue(getField(Value_6) - 3126000))));

				Text34.Text = sum.ToString() == "0" ? "" : FormatString.ThousandSeparator(sum.ToString());
				// Box 35 takes box 34's formatted text, so any value typed into box 35 is
				// overwritten on each recalculation.
				setField(Text35, Text34);

				// Box 38 is box 35 scaled by box 36 over box 37, without thousand separators. The
				// guard avoids dividing by zero; when box 37 is empty or zero, box 38 keeps its
				// old text. Example: 1218500 × 30 / 100 = 365550.
				if (getField(Text37) != 0)
				{
					sum = CTMath.RoundDecimals(0, getField(Text35) * (getField(Text36) / getField(Text37)));  
					Text38.Text = sum.ToString() == "0" ? "" : sum.ToString();
				}
			}

			if (KalenderAr == 2012)
			{
				setFieldValue(Text33, getField(Text31) + getField(Text32));

				double value1 = 25;
				double value2 = 25;

				Value_5.Text = Text33.Text; 		
				Value_6.Text = Text33.Text;
							
				// Same formula as for 2011, but 3276000 is subtracted before the second 25% is
				// applied.
				Value_7.Text = 3276000.ToString();

				double sum = CTMath.RoundDecimals(0, (getField(Value_5) * (value1 / 100) + (value2 / 100) * (CTMath.PosValue(getField(Value_6) - 3276000))));

				Text34.Text = sum.ToString() == "0" ? "" : FormatString.ThousandSeparator(sum.ToString());
				setField(Text35, Text34);

				if (getField(Text37) != 0)
				{
					sum = CTMath.RoundDecimals(0, getField(Text35) * (getField(Text36) / getField(Text37)));  
					Text38.Text = sum.ToString() == "0" ? "" : sum.ToString();
				}
			}
		}

		private void ProcessField(TextBox tb)
		{
			Sum();
		}

		private void ProcessDialog(object sender, RoutedEventArgs e)
		{
			// Ignores any sender that is not a TextBox; for a TextBox it recalculates everything
			// rather than only the dependent boxes.
			TextBox tb = sender as TextBox;

			if (tb == null) return;

			ProcessField(tb);
			
			if (tb.Text != "")
			{
				try
				{
					// Moves the caret to the start of a non-empty box; a NullReferenceException
					// here is swallowed and marks the event as handled.
					tb.Select(0, 0);
				}
				catch (NullReferenceException exc)
				{
					e.Handled = true;
				}
			}
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (!(sender is TextBox)) return;

			// Return moves focus to the next control in LayoutRoot, and Up and Down use the
			// limited navigation backward and forward. Other keys are left unhandled so normal
			// typing still works.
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
			// Writes the values to the model before Cancel is cleared and the window closes, so
			// WindowClosed runs after saving.
			PostProcessDialog();
			Cancel = false;
			Close();
		}

		private void Avbryt(object sender, RoutedEventArgs e)
		{
			// Closes without calling PostProcessDialog, so edits never reach the model.
			Cancel = true;
			Close();
		}

		private void ShowSimulering(object sender, RoutedEventArgs e)
		{
			// Passes the same year on; this dialog is neither saved nor closed first.
			FAAB48Simulering.Open(KalenderAr);
		}
	}
}
