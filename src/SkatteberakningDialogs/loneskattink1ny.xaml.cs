/*
 * A modal WPF dialog for editing seven income values of the current tax calculation. Initialize
 * fills the boxes from form 931 or form 933, picked by the calculation type, and keeps a first
 * snapshot of their texts. Each time a box loses focus with a changed number, the first five boxes
 * are written back to the form, the totals are recalculated and the boxes are reloaded. On a
 * cancelled close, the snapshot is restored and written back the same way. Initialize must run
 * before the window closes, because the Closed handler reads seven snapshot entries.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CoreCommonTypes;
using WinSkattDialogs;
using WinSkattMainClass;
using SkatteberakningMain;
using CommonWinSkattFunctions;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;

namespace SkatteberakningDialogs
{
	public partial class LoneskattINK1NY : System.Windows.Window
	{
		/// <summary>
		/// Shared by all instances through the static field. The constructor sets it to true and
		/// only Ok clears it, so closing with the window's own close button counts as cancel.
		/// Callers read it after ShowDialog returns.
		/// </summary>
		public static bool Cancel = true;
        /// <summary>
        /// The numeric value of a box when it got keyboard focus. LostFocus uses it to skip
        /// recalculation when the number did not change.
        /// </summary>
        private double oldValue;
		/// <summary>
		/// Kept so that repeated Initialize calls from LostFocus and Grunddata_Click keep the same
		/// enabled state for Text2 to Text5.
		/// </summary>
		private bool enableControls;
		/// <summary>
		/// Snapshot of Text1 to Text7 in that order, taken on the first Initialize of a session.
		/// WindowClosed restores from indexes 0 to 6.
		/// </summary>
		private System.Collections.Generic.List<string> added = new System.Collections.Generic.List<string>();
		/// <summary>
		/// While true, the next Initialize attaches the textbox events and takes the snapshot. That
		/// call then sets it to false.
		/// </summary>
		private bool AddDefaultValues = true;

		public LoneskattINK1NY(Window tmpWindow)
		{
			InitializeComponent();

			// Centres the dialog on tmpWindow using a fixed 372 by 235 size. For example, with Top
			// 100 and ActualHeight 600, the result is 100 + 300 - 117.5 = 282.5. The width term
			// uses integer division, so 372/2 gives 186.
			this.Top = tmpWindow.Top + tmpWindow.ActualHeight / 2 - (235 / 2d);
			this.Left = tmpWindow.Left + tmpWindow.ActualWidth / 2 - 372 / 2;

			GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

			Cancel = true;
		}
		
		private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
		}

		private void WindowInitialized(object sender, EventArgs e)
		{
            // The owner is the calculation window itself, or else its last owned window, so the
            // dialog sits above whichever dialog is open at the time.
            if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMain.Instance.SkatteBerakning;
            }
            else
            {
                this.Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1]; ;
            }
		}

		private void WindowClosed(object sender, EventArgs e)
		{
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);

			// Edits have already reached the form through LostFocus, so cancelling must write the
			// snapshot back and recalculate to undo them.
			if (Cancel)
			{
                // Throws if Initialize never ran, because added would be empty.
                Text1.Text = added[0];
                Text2.Text = added[1];
                Text3.Text = added[2];
                Text4.Text = added[3];
                Text5.Text = added[4];
                Text6.Text = added[5];
                Text7.Text = added[6];

                ProcessDialog((int)Skatteberakning.Instance.typeOfBerakning);
                Skatteberakning.Instance.SumCurrentBerakning(false);
			}

			// Resetting the flag makes the next Initialize on this instance attach the events and
			// take a fresh snapshot.
			added.Clear();
			AddDefaultValues = true;

			GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
		}

        /// <summary>
        /// If the form for the type does not exist, or the type is neither 1 nor 2, the boxes keep
        /// their current text. In that case the snapshot records whatever text they already had.
        /// </summary>
        public void Initialize(int typeOfBerakning, bool setupControls)
		{
			if (AddDefaultValues)
			{
				SetupEvents();
			}

			enableControls = setupControls;

			switch (typeOfBerakning)
			{
				case 1:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931))
					{
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010005));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010006));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010007));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010011));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010200));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010201));
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931010202));
					}
					break;
				case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933))
					{
                        Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010005));
                        Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010006));
                        Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010007));
                        Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010011));
                        Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010200));
                        Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010201));
                        Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933010202));
					}
					break;
			}

			// The snapshot is taken only once per session. Without the flag, each reload from
			// LostFocus would overwrite the original values, and cancel could no longer restore
			// them.
			if (AddDefaultValues)
			{
			    added.Add(Text1.Text);
			    added.Add(Text2.Text);
			    added.Add(Text3.Text);
			    added.Add(Text4.Text);
			    added.Add(Text5.Text);
			    added.Add(Text6.Text);
				added.Add(Text7.Text);
				AddDefaultValues = false;
			}

			SetupControls();
		}

		private void SetupControls()
		{
			// Only Text2 to Text5 follow the flag. Text1, Text6 and Text7 keep whatever enabled
			// state they already have.
			Text2.IsEnabled = enableControls;
			Text3.IsEnabled = enableControls;
			Text4.IsEnabled = enableControls;
			Text5.IsEnabled = enableControls;
			
			// Initial focus goes to the first box the flag makes editable, or to OK when those
			// boxes are disabled.
			if (enableControls)
			{
				Text2.Focus();
			}
			else
			{
				Ok_Button.Focus();
			}
		}

		/// <summary>
		/// Only Text1 to Text5 are written back. Text6 and Text7 are read by Initialize but never
		/// stored, so they only show the form's current values. Each text is parsed with
		/// FormatString.StringToDouble before it is stored.
		/// </summary>
		public void ProcessDialog(int typeOfBerakning)
		{
			switch (typeOfBerakning)
			{
				case 1:
                    if (WinSkattMain.Instance.AnyForm.FormExist(931))
					{
						//grundtabl 1.7 Ink1ny  lön egna företag
                        WinSkattMain.Instance.AnyForm.SetField(931010005, FormatString.StringToDouble(Text1.Text));

						//grundtabl 1.7 Ink1ny  lön aktiebolag
                        WinSkattMain.Instance.AnyForm.SetField(931010006, FormatString.StringToDouble(Text2.Text));

						//grundtabl 1.7 Ink1ny  lön handelsbolag
                        WinSkattMain.Instance.AnyForm.SetField(931010007, FormatString.StringToDouble(Text3.Text));

						//grundtabl 1.7 Ink1ny  överskott av tjänst

                        WinSkattMain.Instance.AnyForm.SetField(931010011, FormatString.StringToDouble(Text4.Text));

						// Förvärvsinkomst
                        WinSkattMain.Instance.AnyForm.SetField(931010200, FormatString.StringToDouble(Text5.Text));
					}
					break;
				case 2:
                    if (WinSkattMain.Instance.AnyForm.FormExist(933))
					{
						// Grundtabell 2.7 Ink1ny   Lön egna företag
                        WinSkattMain.Instance.AnyForm.SetField(933010005, FormatString.StringToDouble(Text1.Text));

						// Grundtabell 2.7 Ink1ny   Lön aktiebolag
                        WinSkattMain.Instance.AnyForm.SetField(933010006, FormatString.StringToDouble(Text2.Text));

						// Grundtabell 2.7 Ink1ny   Lön handelsbolag
                        WinSkattMain.Instance.AnyForm.SetField(933010007, FormatString.StringToDouble(Text3.Text));

						// Grundtabell 2.7 Ink1ny   Överskott av tjänst
                        WinSkattMain.Instance.AnyForm.SetField(933010011, FormatString.StringToDouble(Text4.Text));

						// Grundtabell 2.7 Ink1ny   Förvärvsinkomst
                        WinSkattMain.Instance.AnyForm.SetField(933010200, FormatString.StringToDouble(Text5.Text));
					}
					break;
			}
		}

		private void SetupEvents()
		{
			//Grundtabell 1.7 Ink1ny Lön egna företag 
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);

			//Grundtabell 1.7 Ink1ny Lön aktiebolag 
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);

			//Grundtabell 1.7 Ink1ny Lön handelsbolag 
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
			
			//Grundtabell 1.7 Ink1ny Överskott av tjänst 
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);

			//Grundtabell 1.7 Ink1ny Förvärvsinkomst 
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);

			//Grundtabell 1.7 Ink1ny IF
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);

			//Grundtabell 1.7 Ink1ny underskott
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
		}

		/// <summary>
		/// Enter moves focus to the next control. Up and Down move through the limited navigation
		/// order. Setting Handled stops the box from also processing these keys itself.
		/// </summary>
		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			TextBox tb = sender as TextBox;
			
			if (tb == null)
			{
				return;
			}

			switch (e.Key)
			{
				case Key.Enter:
					GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
					e.Handled = true;
					break;
				case Key.Up:
                GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, System.Windows.Input.FocusNavigationDirection.Previous);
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
            TextBox tmpTexBox = sender as TextBox;

            if (tmpTexBox == null)
            {
                return;
            }
            
            // Both sides are parsed numbers, so an edit that leaves the value the same does not
            // trigger a write or a recalculation.
            if (oldValue == FormatString.StringToDouble(tmpTexBox.Text))
            {
                return;
            }
            
            // The order matters here. The form must hold the new input before SumCurrentBerakning
            // runs, and the reload below must come after the sum so it picks up the recalculated
            // fields.
            ProcessDialog((int)Skatteberakning.Instance.typeOfBerakning);
            Skatteberakning.Instance.SumCurrentBerakning(false);

		    // Hantering för att hålla Förvärvsinkomst uppdaterad i dialogen. 
            Initialize((int)Skatteberakning.Instance.typeOfBerakning, enableControls);
		}

		private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			TextBox tb = sender as TextBox;
			
			if (tb == null)
			{
				return ;
			}

			// Records the starting value that TextBox_LostFocus compares against.
			oldValue = FormatString.StringToDouble(tb.Text);
		}

		private void Grunddata_Click(object sender, RoutedEventArgs e)
		{
        	// Only the Fysiker and FysikerNY calculation types open a base-data dialog. For any
        	// other type, the button does nothing.
        	if (Skatteberakning.Instance.typeOfBerakning == Skatteberakning.TypeOfBerakning.Fysiker)
			{
				Grunddata dialog = new Grunddata(this);
                dialog.Initialize((int)Skatteberakning.Instance.typeOfBerakning);
                dialog.ShowDialog();
				
				if (!Grunddata.Cancel)
				{
					// After the base data has been accepted and the totals recalculated, the
					// snapshot is discarded and retaken. A later cancel then restores the values
					// computed from the new base data.
					dialog.ProcessDialog();
					
                    Skatteberakning.Instance.SumCurrentBerakning(false);
					
					added.Clear();
					AddDefaultValues = true;

                    Initialize((int)Skatteberakning.Instance.typeOfBerakning, enableControls);
				}

				dialog = null;
			}

            // This is a separate check rather than an else branch, but typeOfBerakning holds one
            // value, so at most one of the two dialogs opens.
            if (Skatteberakning.Instance.typeOfBerakning == Skatteberakning.TypeOfBerakning.FysikerNY)
			{
				GrunddataNextYear dialog = new GrunddataNextYear(this);
                dialog.Initialize((int)Skatteberakning.Instance.typeOfBerakning);
				dialog.ShowDialog();
				
				if (!GrunddataNextYear.Cancel)
				{
					dialog.ProcessDialog();

                    if (Skatteberakning.Instance != null)
					{
                        Skatteberakning.Instance.SumCurrentBerakning(false);
					}

					added.Clear();
					AddDefaultValues = true;

                    Initialize((int)Skatteberakning.Instance.typeOfBerakning, enableControls);
				}

				dialog = null;
			}
        }
		
		/// <summary>
		/// Closing fires WindowClosed, which sees Cancel as true and rolls the form back to the
		/// snapshot.
		/// </summary>
		private void Avbryt(object sender, RoutedEventArgs e)
		{
			Cancel = true;
			Close();
		}

		/// <summary>
		/// With Cancel false, WindowClosed skips the restore and keeps the values already written
		/// through LostFocus.
		/// </summary>
		private void Ok(object sender, RoutedEventArgs e)
		{
			Cancel = false;
			Close();
		}
	}
}
