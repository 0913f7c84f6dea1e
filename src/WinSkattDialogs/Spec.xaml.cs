/*
 * Shows a modal dialog whose nineteen text boxes are tied to form 410 for a given multNo: eight
 * input boxes are loaded from form fields, and the other eleven are derived from them by
 * differences, fixed multipliers and sums. Open builds the dialog, Initialize wires text box
 * events and picks an owner window, and PreProcessDialog fills the inputs and computes the derived
 * boxes before ShowDialog blocks. Each focus change stores the box's value in oldValue, and
 * ProcessDialog recomputes every derived box when it runs for an input box whose value has
 * changed. Ok writes the eight inputs and two totals back to the form, and the static Cancel tells
 * the caller how the dialog closed.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    public partial class Spec : Window
    {
        /// <summary>
        /// Static, so it is shared by every Spec instance; callers read it after Open returns,
        /// because Open itself returns nothing, and it stays true unless Ok ran.
        /// </summary>
        public static bool Cancel = true;

		/// <summary>
		/// Whole-number value of the box at the moment it got keyboard focus, compared in
		/// ProcessDialog so that an unchanged value skips the recompute.
		/// </summary>
		long oldValue;
		/// <summary>
		/// Kept from PreProcessDialog so that PostProcessDialog writes back to the same form
		/// instance it read from.
		/// </summary>
		long MultNo;

        public Spec()
        {
            this.InitializeComponent();
			
			GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
			// Reset on every new dialog, so one closed by any route other than Ok reports
			// cancelled even if an earlier dialog left the flag false.
			Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

		private void WindowInitialized(object sender, EventArgs e)
		{

		}

		private void WindowClosed(object sender, EventArgs e)
		{
		    // Detaches what SetupEvents attached to the same nineteen boxes; a box added to one
		    // list must also be added to the other.
		    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text10);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text11);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text12);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text13);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text14);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text15);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text16);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text17);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text18);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text19);

            // Pairs with the Initialize call in the constructor.
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

		//
		//	Open dialog
		//
		public static void Open(long multNo)
		{
			Spec NewDialog = new Spec();
		    NewDialog.Initialize(multNo);
            // ShowDialog blocks until the window closes, so Cancel and the form fields are final
            // when Open returns.
            NewDialog.ShowDialog();
        }

		//
		//	Dialog pre-processing
		//
		private void Initialize(long multNo)
		{
            // Events are wired and the owner is set before PreProcessDialog fills the boxes with
            // data.
            SetupEvents();
			PreProcessDialog(multNo);
		}

		//
		//	Events
		//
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
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text9);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text10);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text11);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text12);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text13);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text14);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text15);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text16);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text17);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text18);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text19);

            // With no owned windows the main window becomes the owner; otherwise the dialog is
            // owned by the last entry in MainWindow.OwnedWindows.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
				this.Owner = WinSkattMain.Instance.MainWindow;
			else
				this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
		}

		//
		//	Dialog pre-processing
		//
		public void PreProcessDialog(long multNo)
		{
			MultNo = multNo;

            // If form 410 does not exist for multNo, the boxes keep their XAML contents and
            // nothing is computed, and PostProcessDialog later writes nothing either.
            if (WinSkattMain.Instance.AnyForm.FormExist(410, multNo))
            {
                Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(410005920, multNo));
                Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(410005921, multNo));
                Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(410005922, multNo));
                Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(410005923, multNo));
                Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(410005924, multNo));
                Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(410005925, multNo));
                Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(410005926, multNo));
                Text16.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(410005927, multNo));

                // Each derived line parses text written by an earlier line, so the order matters:
                // with Text1 = 1000 and Text2 = 1500, Text3 is -500 and Text4 becomes -500 * 0.7 =
                // -350, which then feeds Text10 and Text18.
                Text3.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text1.Text) - FormatString.StringToDouble(Text2.Text));

                if (FormatString.StringToDouble(Text3.Text) >= 0)
                    Text4.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text3.Text));
                else
                    Text4.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text3.Text) * 0.7);

                // Examples: Text6 = 30 gives Text7 = 22, and Text8 = 100 gives Text9 = 90.
                Text7.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text6.Text) * 22 / 30.0, true);
                Text9.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text8.Text) * 0.9, true);
                Text10.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text4.Text)));

                // The sum parses the already formatted Text5, Text7, Text9 and Text10, so it adds
                // up the values as they are displayed, not the unformatted products.
                Text11.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text5.Text) + FormatString.StringToDouble(Text7.Text) + FormatString.StringToDouble(Text9.Text) + FormatString.StringToDouble(Text10.Text), true);

                // Example: 100 in Text12, Text14 and Text16 gives 70, 50 and 63 in Text13, Text15
                // and Text17.
                Text13.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text12.Text) * 0.7, true);
                Text15.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text14.Text) * 0.5, true);
                Text17.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text16.Text) * 0.63, true);
                Text18.Text = WinSkattForm.FormatInput(CTMath.AbsNegValue(FormatString.StringToDouble(Text4.Text)));

                Text19.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text13.Text) + FormatString.StringToDouble(Text15.Text) + FormatString.StringToDouble(Text17.Text) + FormatString.StringToDouble(Text18.Text));
            }
		}

		//
		//	Dialog processing
		//
		private void ProcessDialog(object sender, RoutedEventArgs e)
		{
			TextBox SenderType = sender as TextBox;

			// Handlers fired by non-TextBox senders are ignored, and so is any box whose value,
			// converted to a long, still equals the one stored when it got focus.
			if (SenderType == null || oldValue == FormatString.StringToLong(SenderType.Text)) return;

			// Only the eight input boxes that map to form fields trigger a recompute; an event
			// from any derived box returns here.
			switch(SenderType.Name)
			{
				case "Text1":
				case "Text2":
				case "Text5":
				case "Text6":
				case "Text8":
				case "Text12":
				case "Text14":
				case "Text16":
					break;
				default: return;
			}

            // Repeats the chain in PreProcessDialog step by step, so a formula changed in one
            // place has to be changed in the other as well.
            Text3.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text1.Text) - FormatString.StringToDouble(Text2.Text));

            if (FormatString.StringToDouble(Text3.Text) >= 0)
                Text4.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text3.Text));
            else
                Text4.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text3.Text) * 0.7, true);

            Text7.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text6.Text) * 22 / 30.0, true);
            Text9.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text8.Text) * 0.9, true);
            Text10.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text4.Text)));

            Text11.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text5.Text) + FormatString.StringToDouble(Text7.Text) + FormatString.StringToDouble(Text9.Text) + FormatString.StringToDouble(Text10.Text));

            Text13.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text12.Text) * 0.7, true);
            Text15.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text14.Text) * 0.5, true);
            Text17.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text16.Text) * 0.63, true);
            Text18.Text = WinSkattForm.FormatInput(CTMath.AbsNegValue(FormatString.StringToDouble(Text4.Text)));

            Text19.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text13.Text) + FormatString.StringToDouble(Text15.Text) + FormatString.StringToDouble(Text17.Text) + FormatString.StringToDouble(Text18.Text));
		}

		//
		//	Dialog post-processing
		//
		public void PostProcessDialog()
		{
            // Runs only from Ok; if the form no longer exists for MultNo, nothing is written, but
            // Cancel is still set to false.
            if (WinSkattMain.Instance.AnyForm.FormExist(410, MultNo))
            {
                WinSkattMain.Instance.AnyForm.SetField(410005920, FormatString.StringToDouble(Text1.Text), MultNo);
                WinSkattMain.Instance.AnyForm.SetField(410005921, FormatString.StringToDouble(Text2.Text), MultNo);
                WinSkattMain.Instance.AnyForm.SetField(410005922, FormatString.StringToDouble(Text5.Text), MultNo);
                WinSkattMain.Instance.AnyForm.SetField(410005923, FormatString.StringToDouble(Text6.Text), MultNo);
                WinSkattMain.Instance.AnyForm.SetField(410005924, FormatString.StringToDouble(Text8.Text), MultNo);
                WinSkattMain.Instance.AnyForm.SetField(410005925, FormatString.StringToDouble(Text12.Text), MultNo);
                WinSkattMain.Instance.AnyForm.SetField(410005926, FormatString.StringToDouble(Text14.Text), MultNo);
                WinSkattMain.Instance.AnyForm.SetField(410005927, FormatString.StringToDouble(Text16.Text), MultNo);

                // The two totals are stored in separate fields of their own, next to the eight raw
                // inputs.
                WinSkattMain.Instance.AnyForm.SetField(410005074, FormatString.StringToDouble(Text11.Text), MultNo);
                WinSkattMain.Instance.AnyForm.SetField(410005077, FormatString.StringToDouble(Text19.Text), MultNo);
            }
        }

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Key handling is limited to text boxes.
			if (!(sender is TextBox)) return;

			switch (e.Key)
			{
				// Enter moves focus to the next control; marking the event handled stops the text
				// box from processing the key itself.
				case Key.Enter:
					GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
					e.Handled = true;
					break;
				// Up and Down move focus backward or forward through LayoutRoot's children using
				// the limited navigation helper.
				case Key.Up:
					GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
					e.Handled = true;
					break;
				case Key.Down:
					GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Next);
					e.Handled = true;
					break;
				default: break;
			}
		}

		private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			TextBox SenderCtrl = sender as TextBox;
			if (SenderCtrl == null) return;
			// Captured on each focus change so that ProcessDialog can tell whether the user
			// actually changed this box.
			oldValue = FormatString.StringToLong(SenderCtrl.Text);
		}

		#region	Dialog Ok/Cancel
		private void Ok(object sender, RoutedEventArgs e)
		{
            // The values are written back before Close, and Cancel is cleared so that the caller
            // of Open sees the dialog as confirmed.
            PostProcessDialog();
            Cancel = false; Close();
		}

		/// <summary>
		/// Closes without calling PostProcessDialog, so edits made in the dialog never reach the
		/// form.
		/// </summary>
		private void Avbryt(object sender, RoutedEventArgs e) { Cancel = true; Close(); }
		#endregion Dialog Ok/Cancel
    }
}
