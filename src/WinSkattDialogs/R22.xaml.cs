#region Default Initialization (Do not change this part)
// -----------------------------------------------------------------------------------------
// ! IMPORTANT  : Namespace(s)
// -----------------------------------------------------------------------------------------
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreSharedResources.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSkattMainClass;

namespace WinSkattDialogs 
{
   // ------------------------------------------------------------------------------------------
   // Main Dialog class
   // ------------------------------------------------------------------------------------------
   public partial class R22
   {
		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! Default constructor
		// ! </summary>
		// !
		// ! <returns> void </returns>
		public R22()
      {
         // InitializeComponent builds the controls declared in the XAML half of this partial
         // class, so Text1–Text17, Box1–Box4 and LayoutRoot exist only after this call. The zoom
         // manager then registers the window, and WindowClosed undoes that registration with
         // Deinitialize.
         InitializeComponent();
         GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
         // Cancel is static, so all R22 instances share it. Each new dialog therefore starts out
         // as cancelled, and only Ok sets it to false. After Open returns from ShowDialog, a
         // caller can read R22.Cancel to learn how the last dialog was closed.
         Cancel = true;
      }

		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! WindowLoaded - Event Handler 
		// ! Triggered when the Dialog are Loaded
		// ! <param name="Object">sender</param>
		// ! <param name="RoutedEventArgs">e</param>
		// ! </summary>
  		// !
		// ! <returns> void </returns>
		private void WindowLoaded(Object sender, RoutedEventArgs e)
      {
			// ! ------------------------------------------
			// ! Add this dialog window to the shared list                           
			CoreDialogFunctions.DialogInitializeManager.Add(this);
      }

		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! WindowInitialized - Event Handler 
		// ! <param name="Object">sender</param>
		// ! <param name="EventArgs">e</param>
		// ! </summary>
		// !
		// ! <returns> void </returns>
		private void WindowInitialized(Object sender, EventArgs e)
      {
			// ! ------------------------------------------
			// ! Set owner of this dialog
			if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
         	Owner = WinSkattMain.Instance.MainWindow;
         else
         	Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count-1];
      }

		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! WindowClosed - Event Handler 
		// ! <param name="Object">sender</param>
		// ! <param name="EventArgs">e</param>
		// ! </summary>
		// !
		// ! <returns> void </returns>
		private void WindowClosed(Object sender, EventArgs e)
      {
			// ! ------------------------------------------
			// ! Clear dialog textboxes from events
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
			// This Text1–Text17 list must match the one in SetupEvents entry for entry. A textbox
			// hooked there but not unhooked here would keep its shared handlers after the window
			// has closed.
			WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text17);

			// ! ------------------------------------------
			// ! Remove dialog reference                                     
			GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
      }

		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! Opens dialog
		// ! </summary>
		// !
		// ! <returns> void </returns>
		public static void Open()
      {
         // ! ------------------------------------------
         // ! Create dialog                         
         R22 Dialog = new R22();
         // Initialize hooks the textbox events and then fills every control from the active form.
         // It has to run before ShowDialog, because ShowDialog blocks until the window is closed.
         Dialog.Initialize();
         // ShowDialog shows the window modally. Only the Ok handler calls PostProcessDialog, so
         // closing through Avbryt or the window frame writes none of the dialog's values back to
         // the active form.
         Dialog.ShowDialog();
      }

		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! Initializes dialog
		// ! </summary>
		// !
		// ! <returns> void </returns>
		private void Initialize()
      {
         // ! ------------------------------------------
         // ! Setup events
         SetupEvents();

         // ! ------------------------------------------
         // ! Prepare dialog
         PreProcessDialog();
      }
#endregion

#region Setup Textbox Events
		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! Setup textboxes events
		// ! </summary>
		// !
		// ! <returns> void </returns>
		private void SetupEvents()
      {
			// ! ------------------------------------------
			// ! Set up events for all textboxes         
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
			// Initialize calls this before PreProcessDialog. Whatever handlers the shared form
			// code attaches are therefore already in place when PreProcessDialog writes the stored
			// values into the textboxes.
			WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text17);
      }
#endregion

#region Dialog Process
		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! Dialog Preprocessing
		// ! </summary>
		// !
		// ! <returns> void </returns>
		private void PreProcessDialog()
      {
			// ! ------------------------------------------
			// ! Read values from form				
			Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(187005918));
			Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(187005919));
         // When both Text1 and Text2 contain text, Text3 is their product passed through
         // CTMath.RoundUp with 1 as its first argument, and Text3 is locked so it cannot be typed
         // over. For example, 10 and 3 give a product of 30 before rounding. If either box is
         // empty, the stored Text3 value is shown instead and stays editable. Only Length is
         // tested, so any text at all counts as filled.
         if (Text2.Text.Length != 0 && Text1.Text.Length != 0)
         {
            Text3.Text = WinSkattForm.FormatInput(CTMath.RoundUp(1,FormatString.StringToDouble(Text1.Text) * FormatString.StringToDouble(Text2.Text)));
            Text3.IsEnabled = false;
            Text3.Focusable = false;
         }
         else
         {
            Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(187005920));
            Text3.IsEnabled = true;
            Text3.Focusable = true;
         }
			Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(187005921));
			Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(187005922));
			// The boxes are read in the order Box1, Box2, Box3, and each set box overwrites
			// milavdrag. If the stored form has more than one set, the last one wins. If none is
			// set, milavdrag keeps its field default of 18.5.
			if (WinSkattMain.Instance.ActiveForm.IsXSet(187005923))
         {
            Box1.IsChecked = true;
            milavdrag = 18.5;
         }
			else
				Box1.IsChecked = false;
			if (WinSkattMain.Instance.ActiveForm.IsXSet(187005924))
         {
            Box2.IsChecked = true;
            milavdrag = 6.5;
         }
			else
				Box2.IsChecked = false;
			if (WinSkattMain.Instance.ActiveForm.IsXSet(187005925))
         {
            Box3.IsChecked = true;
            milavdrag = 9.5;
         }
			else
				Box3.IsChecked = false;

			// Box4 decides where Text7 comes from. When Box4 is set, Text7 is editable and loaded
			// from the form. When it is not, Text7 is locked at 11000 whatever value was stored.
			if (WinSkattMain.Instance.ActiveForm.IsXSet(187005929))
         {
            Box4.IsChecked = true;
            Text7.IsEnabled = true;
            Text7.Focusable = true;
				Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(187005927));
         }
         else
         {
            Box4.IsChecked = false;
				Text7.IsEnabled = false;
				Text7.Focusable = false;
            Text7.Text = WinSkattForm.FormatInput(11000d);
         }

         // Text6 is always computed here and never read from the form, even though
         // PostProcessDialog saves it. It depends on Text4, Text5 and milavdrag, so those must be
         // set first. Example: Text4 100, Text5 5 and milavdrag 18.5 give 100*2 = 200, then *5 =
         // 1000, then /10 = 100, then *18.5 = 1850.
         Text6.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text4.Text) * 2 * FormatString.StringToDouble(Text5.Text) / 10 * milavdrag);
         // Text8 is Text6 minus Text7 passed through CTMath.PosValue. It must come after Text6 and
         // Text7 are set. With Text6 1850 and Text7 11000, the difference handed to PosValue is
         // -9150.
         Text8.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text6.Text) - FormatString.StringToDouble(Text7.Text)));

			// Text11, Text13 and Text15 are read with GetXField, shown without FormatInput and
			// saved back as strings. They hold text rather than amounts, and they are the only
			// boxes between Text3 and Text16 left out of the Text17 total.
			Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(187005930));
			Text10.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(187005931));
			Text11.Text = WinSkattMain.Instance.ActiveForm.GetXField(187005932);
			Text12.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(187005933));
			Text13.Text = WinSkattMain.Instance.ActiveForm.GetXField(187005934);
			Text14.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(187005935));
			Text15.Text = WinSkattMain.Instance.ActiveForm.GetXField(187005936);
			Text16.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(187005937));

			// Text17 is computed last because it reads the derived Text3 and Text8. It is the
			// PosValue of seven amounts: Text3, Text8, Text9, Text10, Text12, Text14 and Text16.
			// Example: 30 + 100 + 200 + 0 + 0 + 0 + 0 = 330. The same expression is repeated in
			// ProcessDialog and PostProcessDialog, so changing which boxes count means changing
			// every copy.
			Text17.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text3.Text) + FormatString.StringToDouble(Text8.Text) + 
                                                             FormatString.StringToDouble(Text9.Text) + FormatString.StringToDouble(Text10.Text) + 
                                                             FormatString.StringToDouble(Text12.Text) + FormatString.StringToDouble(Text14.Text) +
                                                             FormatString.StringToDouble(Text16.Text)));
      }

		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! Dialog Process
		// ! Needed for events Lost Focus
		// ! <param name="Object">sender</param>
		// ! <param name="RoutedEventArgs">e</param>
		// ! </summary>
		// !
		// ! <returns> void </returns>
		private void ProcessDialog(object sender, RoutedEventArgs e)
      {
			// ! ------------------------------------------
			// ! Initial values
			TextBox text = sender as TextBox;
         // This handler serves both textboxes and checkboxes, and the sender's type picks the
         // branch below. A sender of any other type leaves both references null and does nothing.
         CheckBox check = sender as CheckBox;

			// ! ------------------------------------------
			// ! Process TextBoxes
			if (text != null && oldValue != FormatString.StringToLong(text.Text))
         {
            // A textbox recalculates only when its value as a long from StringToLong differs from
            // oldValue, which was captured when it got keyboard focus. Each case group then
            // updates just the boxes that depend on the edited one, in dependency order, ending
            // with Text17.
            switch (text.Name)
            {
               case "Text1":
               case "Text2":
						// Once both Text1 and Text2 are filled, Text3 is recomputed and locked,
						// and then the total follows. If either is emptied, Text3 is only
						// unlocked; it keeps its last value and Text17 is left unchanged until
						// another box triggers a recalculation.
						if (Text1.Text.Length != 0 && Text2.Text.Length != 0)
						{
							Text3.Text = WinSkattForm.FormatInput(CTMath.RoundUp(1, FormatString.StringToDouble(Text1.Text) * FormatString.StringToDouble(Text2.Text)));
							Text3.IsEnabled = false;
							Text3.Focusable = false;
							Text17.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text3.Text) + FormatString.StringToDouble(Text8.Text) + 
                                                                   FormatString.StringToDouble(Text9.Text) + FormatString.StringToDouble(Text10.Text) + 
                                                                   FormatString.StringToDouble(Text12.Text) + FormatString.StringToDouble(Text14.Text) +
                                                                   FormatString.StringToDouble(Text16.Text)));
						}
						else
						{
							Text3.IsEnabled = true;
                  	Text3.Focusable = true;
						}
                  break;

					case "Text4":
					case "Text5":
						// Text6 uses whichever milavdrag the last Box1–Box3 choice set. Text8 must
						// follow Text6, and Text17 must follow Text8, because each reads the box
						// computed just before it.
						Text6.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text4.Text) * 2 * FormatString.StringToDouble(Text5.Text) / 10 * milavdrag, true);
                  Text8.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text6.Text) - FormatString.StringToDouble(Text7.Text)));
                  Text17.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text3.Text) + FormatString.StringToDouble(Text8.Text) + 
                                                                   FormatString.StringToDouble(Text9.Text) + FormatString.StringToDouble(Text10.Text) + 
                                                                   FormatString.StringToDouble(Text12.Text) + FormatString.StringToDouble(Text14.Text) +
                                                                   FormatString.StringToDouble(Text16.Text)));
                  break;

					case "Text6":
					case "Text7":
						// An edit to Text6 or Text7 changes only Text8 and the total. A value
						// typed into Text6 stands until Text4, Text5 or a Box1–Box3 click
						// recomputes Text6 from the formula.
						Text8.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text6.Text) - FormatString.StringToDouble(Text7.Text)));
						Text17.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text3.Text) + FormatString.StringToDouble(Text8.Text) + 
                                                                   FormatString.StringToDouble(Text9.Text) + FormatString.StringToDouble(Text10.Text) + 
                                                                   FormatString.StringToDouble(Text12.Text) + FormatString.StringToDouble(Text14.Text) +
                                                                   FormatString.StringToDouble(Text16.Text)));
						break;

					case "Text3":
					case "Text8":
					case "Text9":
					case "Text10":
					case "Text12":
					case "Text14":
					case "Text16":
						// These boxes feed Text17 directly, so only the total is recomputed.
						// Text11, Text13, Text15 and Text17 match no case, and editing them
						// changes nothing else.
						Text17.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text3.Text) + FormatString.StringToDouble(Text8.Text) + 
                                                                   FormatString.StringToDouble(Text9.Text) + FormatString.StringToDouble(Text10.Text) + 
                                                                   FormatString.StringToDouble(Text12.Text) + FormatString.StringToDouble(Text14.Text) +
                                                                   FormatString.StringToDouble(Text16.Text)));
						break;
            }
         }
         
      	// ! Process CheckBoxes
      if (check != null)
      {
         // Box1–Box3 behave as a group: checking one clears the other two, sets milavdrag to its
         // own rate (18.5, 6.5 or 9.5) and recomputes Text6, Text8 and Text17. Unchecking a box
         // matches no branch, so milavdrag and the totals keep their previous values.
         switch (check.Name)
         {
            case "Box1":
               if (Box1.IsChecked.Value)
               {
                  Box2.IsChecked = false;
                  Box3.IsChecked = false;
                  milavdrag = 18.5;
                  Text6.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text4.Text) * 2 * FormatString.StringToDouble(Text5.Text) / 10 * milavdrag, true);
                  Text8.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text6.Text) - FormatString.StringToDouble(Text7.Text)));
                  Text17.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text3.Text) + FormatString.StringToDouble(Text8.Text) + 
                                                                   FormatString.StringToDouble(Text9.Text) + FormatString.StringToDouble(Text10.Text) + 
                                                                   FormatString.StringToDouble(Text12.Text) + FormatString.StringToDouble(Text14.Text) +
                                                                   FormatString.StringToDouble(Text16.Text)));
               }
               break;

            case "Box2":
               if (Box2.IsChecked.Value)
               {
                  Box1.IsChecked = false;
                  Box3.IsChecked = false;
                  milavdrag = 6.5;
                  // With Text4 100 and Text5 5, Box2 gives 100*2*5/10*6.5 = 650 for Text6, and
                  // Box3 below gives 950.
                  Text6.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text4.Text) * 2 * FormatString.StringToDouble(Text5.Text) / 10 * milavdrag, true);
                  Text8.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text6.Text) - FormatString.StringToDouble(Text7.Text)));
                  Text17.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text3.Text) + FormatString.StringToDouble(Text8.Text) + 
                                                                   FormatString.StringToDouble(Text9.Text) + FormatString.StringToDouble(Text10.Text) + 
                                                                   FormatString.StringToDouble(Text12.Text) + FormatString.StringToDouble(Text14.Text) +
                                                                   FormatString.StringToDouble(Text16.Text)));
               }
               break;

            case "Box3":
               if (Box3.IsChecked.Value)
               {
                  Box1.IsChecked = false;
                  Box2.IsChecked = false;
                  milavdrag = 9.5;
                  Text6.Text = WinSkattForm.FormatInput(FormatString.StringToDouble(Text4.Text) * 2 * FormatString.StringToDouble(Text5.Text) / 10 * milavdrag, true);
                  Text8.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text6.Text) - FormatString.StringToDouble(Text7.Text)));
                  Text17.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text3.Text) + FormatString.StringToDouble(Text8.Text) + 
                                                                   FormatString.StringToDouble(Text9.Text) + FormatString.StringToDouble(Text10.Text) + 
                                                                   FormatString.StringToDouble(Text12.Text) + FormatString.StringToDouble(Text14.Text) +
                                                                   FormatString.StringToDouble(Text16.Text)));
               }
               break;

            case "Box4":
					// Checking Box4 only unlocks Text7 and keeps its current value, such as 11000,
					// until the user edits it. Unchecking Box4 resets Text7 to 11000, locks it,
					// and recomputes Text8 and Text17, but not Text6.
					if (Box4.IsChecked.Value)
					{
						Text7.IsEnabled = true;
						Text7.Focusable = true;
					}
               else
               {
						Text7.IsEnabled = false;
						Text7.Focusable = false;
						Text7.Text = WinSkattForm.FormatInput(11000d);
						// With Text6 at 1850, the reset makes the difference 1850 - 11000 before
						// PosValue.
						Text8.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text6.Text) - FormatString.StringToDouble(Text7.Text)));
						Text17.Text = WinSkattForm.FormatInput(CTMath.PosValue(FormatString.StringToDouble(Text3.Text) + FormatString.StringToDouble(Text8.Text) + 
                                                                   FormatString.StringToDouble(Text9.Text) + FormatString.StringToDouble(Text10.Text) + 
                                                                   FormatString.StringToDouble(Text12.Text) + FormatString.StringToDouble(Text14.Text) +
                                                                   FormatString.StringToDouble(Text16.Text)));
               }
               break;
         }
      }
      }

		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! Dialog Post Process
		// ! </summary>
		// !
		// ! <returns> void </returns>
		private void PostProcessDialog()
      {
			// ! ------------------------------------------
			// ! Save values in form					
			WinSkattMain.Instance.ActiveForm.SetField(187005918,     FormatString.StringToDouble(Text1.Text));
			// Text1–Text5 go back to the same field numbers PreProcessDialog read them from. Text3
			// is saved even when computed; on the next opening it is recomputed if Text1 and Text2
			// are filled, and otherwise this stored value is shown.
			WinSkattMain.Instance.ActiveForm.SetField(187005919,     FormatString.StringToDouble(Text2.Text));
			WinSkattMain.Instance.ActiveForm.SetField(187005920,     FormatString.StringToDouble(Text3.Text));
			WinSkattMain.Instance.ActiveForm.SetField(187005921,     FormatString.StringToDouble(Text4.Text));
			WinSkattMain.Instance.ActiveForm.SetField(187005922,     FormatString.StringToDouble(Text5.Text));
			
			// Each block writes its own flag, and a checked box also clears the other two. Later
			// blocks overwrite earlier ones, so if several of Box1–Box3 were checked, only the
			// flag of the last checked box stays set. With none checked, all three flags are
			// cleared.
			if (Box1.IsChecked.Value)
			{
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005923, true);
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005924, false);
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005925, false);
			}
			else
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005923, false);
			if (Box2.IsChecked.Value)
			{
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005923, false);
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005924, true);
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005925, false);
			}
			else
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005924, false);
			if (Box3.IsChecked.Value)
			{
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005923, false);
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005924, false);
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005925, true);
			}
			else
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005925, false);

			// Text6 and Text8 are stored even though PreProcessDialog recomputes them instead of
			// reading them back. Text7 is saved as shown, including the 11000 it holds while Box4
			// is unchecked.
			WinSkattMain.Instance.ActiveForm.SetField(187005926,     FormatString.StringToDouble(Text6.Text));
			WinSkattMain.Instance.ActiveForm.SetField(187005927,     FormatString.StringToDouble(Text7.Text));
			WinSkattMain.Instance.ActiveForm.SetField(187005928,     FormatString.StringToDouble(Text8.Text));
			
			if (Box4.IsChecked.Value)
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005929, true);
			else
				WinSkattMain.Instance.ActiveForm.CheckBoxSetStatus(187005929, false);

			WinSkattMain.Instance.ActiveForm.SetField(187005930,     FormatString.StringToDouble(Text9.Text));
			WinSkattMain.Instance.ActiveForm.SetField(187005931,     FormatString.StringToDouble(Text10.Text));

			// These three are written as raw strings, matching GetXField in PreProcessDialog, so
			// no number parsing happens on them.
			WinSkattMain.Instance.ActiveForm.SetField(187005932,     Text11.Text);
			WinSkattMain.Instance.ActiveForm.SetField(187005933,     FormatString.StringToDouble(Text12.Text));
			WinSkattMain.Instance.ActiveForm.SetField(187005934,     Text13.Text);
			WinSkattMain.Instance.ActiveForm.SetField(187005935,     FormatString.StringToDouble(Text14.Text));
			WinSkattMain.Instance.ActiveForm.SetField(187005936,     Text15.Text);
			WinSkattMain.Instance.ActiveForm.SetField(187005937,     FormatString.StringToDouble(Text16.Text));

			// The total is rebuilt from the seven amount boxes rather than taken from Text17, so
			// the text shown in Text17 is not what gets stored.
			Double sum = FormatString.StringToDouble(Text3.Text) + FormatString.StringToDouble(Text8.Text) + 
                         FormatString.StringToDouble(Text9.Text) + FormatString.StringToDouble(Text10.Text) + 
                         FormatString.StringToDouble(Text12.Text) + FormatString.StringToDouble(Text14.Text) +
                         FormatString.StringToDouble(Text16.Text);
			WinSkattMain.Instance.ActiveForm.SetField(187005938, CTMath.PosValue(sum));
         // The same PosValue result is written to two fields of the active form, so both always
         // hold the same total after Ok.
         WinSkattMain.Instance.ActiveForm.SetField(187005030, CTMath.PosValue(sum));
      }
#endregion

#region DialogEvents
		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! Event Handler for Dialog textboxes
		// ! <param name="object">sender</param>
		// ! <param name="KeyEventArgs">e</param>
		// ! </summary>
		// !
		// ! <returns> void </returns>
		private void TextBox_KeyDown(object sender, KeyEventArgs e)
      {
			// ! ------------------------------------------
			// ! We must make sure that the sender is a TextBox         
			if (!(sender is TextBox))
				return;

         // Return moves focus to the next control. Up and Down use the limited navigation; Up
         // passes Previous, while Down relies on the call's default direction. Setting Handled
         // keeps the textbox from also acting on these keys, and every other key passes through
         // untouched.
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

		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! Event Handler for Dialog textboxes
		// ! </summary>
		// ! <param name="object">sender</param>
		// ! <param name="KeyboardFocusChangedEventHandler">e</param>
		// !
		// ! <returns> void </returns>
		private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
      {
			// ! ------------------------------------------
			// ! We must make sure that the sender is a TextBox         
			TextBox t = sender as TextBox;
			// Only textboxes record a starting value. ProcessDialog compares against oldValue to
			// skip recalculation when the long value has not changed.
			if (t == null)
				return;

			// ! ------------------------------------------
			// ! Initial values
			oldValue = FormatString.StringToLong(t.Text);
      }

      /// <summary>
      /// One oldValue is shared by all textboxes. It describes whichever box last got keyboard
      /// focus, so the comparison in ProcessDialog holds only for the box that received focus most
      /// recently.
      /// </summary>
      private long oldValue;

      #endregion

#region Buttons
		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! Ok Button Click Event Handler 
		// ! <param name="Object">sender</param>
		// ! <param name="RoutedEventArgs">e</param>
		// ! </summary>
		// !
		// ! <returns> void </returns>
		private void Ok(Object sender, RoutedEventArgs e)
      {
			// ! ------------------------------------------
			// ! Process dialog and return from dialog   
			PostProcessDialog();
			// PostProcessDialog runs first so the active form holds the dialog's values before
			// Cancel turns false. Close then raises WindowClosed, which unhooks the textbox
			// events.
			Cancel = false;
			Close();
      }

		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! Print Button Click Event Handler 
		// ! <param name="Object">sender</param>
		// ! <param name="RoutedEventArgs">e</param>
		// ! </summary>
		// !
		// ! <returns> void </returns>
		private void Print(Object sender, RoutedEventArgs e)
      {
			// ! ------------------------------------------
			// ! Create print object					
			List<Form> list = new List<Form>();

         // ! ------------------------------------------
         // ! Create form withd desired date
         WinSkattMain.Instance.CreateForm(192, 1);
         // Print creates form 192 with multiple number 1 and fetches it. The same (192, 1) pair
         // addresses every field written below and the DeleteForm call at the end.
         Form NewForm = WinSkattMain.Instance.FormModel.GetForm(192, 1);

         // ! ------------------------------------------
         // ! Get and write basic info on new form
         WinSkattMain.Instance.AnyForm.SetField(192000001, WinSkattMain.Instance.BasInfo.Name, 1);
         // Name and PersonNo come from the shared BasInfo, not from this dialog.
         WinSkattMain.Instance.AnyForm.SetField(192000002, WinSkattMain.Instance.BasInfo.PersonNo, 1);

			// ! ------------------------------------------
			// ! Write desired info to print form      
			WinSkattMain.Instance.AnyForm.SetField(192000010, FormatString.StringToDouble(Text1.Text), 1);
			// Every value is taken from the dialog's current text, not from the active form. A
			// printout therefore shows unsaved edits and works without pressing Ok first.
			WinSkattMain.Instance.AnyForm.SetField(192000011, FormatString.StringToDouble(Text2.Text), 1);
			WinSkattMain.Instance.AnyForm.SetField(192000012, FormatString.StringToDouble(Text3.Text), 1);
			WinSkattMain.Instance.AnyForm.SetField(192000013, FormatString.StringToDouble(Text4.Text), 1);
			WinSkattMain.Instance.AnyForm.SetField(192000014, FormatString.StringToDouble(Text5.Text), 1);

			// The mark fields take "X" or an empty string. If none of Box1–Box3 is checked, none
			// of the three mark fields is written, and Box4's mark is written only when Box4 is
			// checked.
			if (Box1.IsChecked.Value)
			{
				WinSkattMain.Instance.AnyForm.SetField(192000015, "X", 1);
				WinSkattMain.Instance.AnyForm.SetField(192000016, "", 1);
				WinSkattMain.Instance.AnyForm.SetField(192000017, "", 1);
			}

			if (Box2.IsChecked.Value)
			{
				WinSkattMain.Instance.AnyForm.SetField(192000015, "", 1);
				WinSkattMain.Instance.AnyForm.SetField(192000016, "X", 1);
				WinSkattMain.Instance.AnyForm.SetField(192000017, "", 1);
			}
			if (Box3.IsChecked.Value)
			{
				WinSkattMain.Instance.AnyForm.SetField(192000015, "", 1);
				WinSkattMain.Instance.AnyForm.SetField(192000016, "", 1);
				WinSkattMain.Instance.AnyForm.SetField(192000017, "X", 1);
			}
			WinSkattMain.Instance.AnyForm.SetField(192000018, FormatString.StringToDouble(Text6.Text), 1);
			WinSkattMain.Instance.AnyForm.SetField(192000019, FormatString.StringToDouble(Text7.Text), 1);
			WinSkattMain.Instance.AnyForm.SetField(192000020, FormatString.StringToDouble(Text8.Text), 1);
			if (Box4.IsChecked.Value)
				WinSkattMain.Instance.AnyForm.SetField(192000021, "X", 1);
			WinSkattMain.Instance.AnyForm.SetField(192000022, FormatString.StringToDouble(Text9.Text), 1);
			WinSkattMain.Instance.AnyForm.SetField(192000023, FormatString.StringToDouble(Text10.Text), 1);
			WinSkattMain.Instance.AnyForm.SetField(192000024, Text11.Text, 1);
			WinSkattMain.Instance.AnyForm.SetField(192000025, FormatString.StringToDouble(Text12.Text), 1);
			WinSkattMain.Instance.AnyForm.SetField(192000026, Text13.Text, 1);
			WinSkattMain.Instance.AnyForm.SetField(192000027, FormatString.StringToDouble(Text14.Text), 1);
			WinSkattMain.Instance.AnyForm.SetField(192000028, Text15.Text, 1);
			WinSkattMain.Instance.AnyForm.SetField(192000029, FormatString.StringToDouble(Text16.Text), 1);
			// Text17 is printed as displayed, unlike PostProcessDialog, which rebuilds the total
			// from the other boxes.
			WinSkattMain.Instance.AnyForm.SetField(192000030, FormatString.StringToDouble(Text17.Text), 1);

         // ! ------------------------------------------
         // ! Update print form with dynamic controls  
         WinSkattFormWorksheet frm = (WinSkattFormWorksheet)WinSkattMain.Instance.CreateTemplateForm(NewForm.GetFirstPageNo(), NewForm.MultNo);
         // A template form is built from the new form's first page number and MultNo and cast to
         // WinSkattFormWorksheet. Its UpdateCtrls then refreshes the dynamic controls before
         // printing.
         frm.UpdateCtrls();	
			
			// ! ------------------------------------------
			// ! Print								
			list.Add(NewForm);
			// The list holds only this one form. After printing, form (192, 1) is deleted so the
			// temporary copy does not remain among the forms.
			WinSkattMain.Instance.Print(list, true, true, false);
         
         // ! ------------------------------------------
         // ! Remove the temporary print form       
			WinSkattMain.Instance.DeleteForm(192, 1, false, false);
      }

		// ------------------------------------------------------------------------------------------
		// ! <summary>
		// ! Avbryt Button Click Event Handler 
		// ! <param name="Object">sender</param>
		// ! <param name="RoutedEventArgs">e</param>
		// ! </summary>
		// !
		// ! <returns> void </returns>
		public static Boolean Cancel = true; 
		/// <summary>
		/// Avbryt sets Cancel to true and closes without calling PostProcessDialog, so the active
		/// form keeps the values it had when the dialog opened.
		/// </summary>
		private void Avbryt(Object sender, RoutedEventArgs e)
      {
			// ! ------------------------------------------
			// ! Return from dialog                      
			Cancel = true;
			Close();
      }

		/// <summary>
		/// milavdrag is the rate in the Text6 formula. Its initial value of 18.5 equals Box1's
		/// rate, so when no box among Box1–Box3 is set, the formula uses that rate.
		/// PreProcessDialog and checking Box1–Box3 set it to 18.5, 6.5 or 9.5.
		/// </summary>
		private double milavdrag = 18.5;

	#endregion
   }
}
