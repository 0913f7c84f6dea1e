/*
 * Shows a modal WPF dialog that edits one amount held in a form field, chosen by a calculation
 * type from 3 to 8. The dialog reads the field when it is set up and writes the edited value back
 * on request. A caller constructs the dialog, calls Initialize to fill and enable the text box,
 * and shows it. After it closes, the caller reads the static Cancel flag and calls ProcessDialog
 * to store the text box value. Each field id is used only when its form exists, and negative
 * values are shown as empty and stored as zero.
 */
using System;
using System.Media;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Input;

using CoreSharedResources.Dialogs;
using CommonWinSkattFunctions;
using WinSkattDialogs;


namespace SkatteberakningDialogs
{
      /// <summary>
      /// Interaction logic for Loneskatt.xaml
      /// </summary>
      public partial class Loneskatt : Window
      {

            #region Public Variables

            /// <summary>
            /// Shared by every instance and left set after the window closes, so the caller can
            /// read the outcome afterwards. Only the Ok handler sets it to false; the constructor
            /// and Avbryt set it to true.
            /// </summary>
            public static bool Cancel = true;

            #endregion


            #region Constructor

            /// <summary>
            /// The parent window is used only to place this dialog; ownership is set separately in
            /// WindowInitialized.
            /// </summary>
            public Loneskatt(Window tmpWindow)
            {
                  // The XAML controls must exist before anything below touches the window or the
                  // text box.
                  InitializeComponent();

                  // Sätt position i förhållande till parent form.
                  this.Top = (tmpWindow.Top + tmpWindow.ActualHeight / 2) - 67.5;
                  // The dialog's top-left corner sits 67.5 above and 149 left of the parent's
                  // centre. For example, a parent with Top 100 and ActualHeight 600 gives Top =
                  // 100 + 300 - 67.5 = 332.5. A parent with Left 50 and ActualWidth 800 gives Left
                  // = 50 + 400 - 149 = 301.
                  this.Left = (tmpWindow.Left + tmpWindow.ActualWidth / 2) - 149;

                  // Registers the window with the zoom manager, and WindowClosed deregisters it,
                  // so each dialog instance is registered once and released once.
                  GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

                  // Resets the static flag, so an Ok from an earlier dialog is not carried over. A
                  // window closed any way other than Ok then counts as cancelled.
                  Cancel = true;
            }
            /// <summary>
            /// Hands the loaded window to the shared dialog initialisation manager once its visual
            /// tree exists.
            /// </summary>
            private void WindowLoaded(object sender, RoutedEventArgs e)
            {
                  CoreDialogFunctions.DialogInitializeManager.Add(this);
            }


            /// <summary>
            /// Chooses the owner while the window is initialising, before it is shown. Because this
            /// window is not yet owned, it is not counted in OwnedWindows here.
            /// </summary>
            private void WindowInitialized(object sender, EventArgs e)
            {
                  // If the main calculation window owns nothing, it becomes the owner directly.
                  if (WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
                  {
                        this.Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning;
                  }
                  else
                  {
                        // Otherwise the window added last to OwnedWindows becomes the owner, so
                        // the dialog stacks above the most recently opened child window.
                        this.Owner = WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
                  }
            }

            /// <summary>
            /// Undoes the set-up done in Initialize and in the constructor: the text box handlers
            /// attached by SetupEvents and the zoom registration.
            /// </summary>
            private void WindowClosed(object sender, EventArgs e)
            {

                  // Detaches the handlers that SetupDialogTextboxEvents attached to
                  // LoneskattTextBox.
                  WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(LoneskattTextBox);

                  GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
            }


            // Initiera dialogen.
            public void Initialize(bool enableControls, int typeOfBerakning)
            {
                  // Konfigurera eventhanterare.
                  SetupEvents();

                  // Each case from 3 to 8 checks that its form exists at index 1 and then reads
                  // one field into the text box. Any other type leaves the text box as the XAML
                  // defines it. If the form is missing, the text box also stays unchanged.
                  switch (typeOfBerakning)
                  {
                        case 3:
                              // Examinerande i friskolegymnasium
                              if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(935, 1))
                              {
                                    // A negative stored value, for example -1, is shown as an
                                    // empty box. Zero or more, for example 1500, is formatted with
                                    // WinSkattForm.FormatInput. The same rule applies in cases 4
                                    // to 8.
                                    double income = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(935000034, 1);
                                    if (income < 0)
                                    {
                                          LoneskattTextBox.Text = "";
                                    }
                                    else
                                    {
                                          LoneskattTextBox.Text = WinSkattForm.FormatInput(income);
                                    }
                              }
                              // Break ends case 3; the pattern repeats below with a different form
                              // and field id.
                              break;
                        case 4:
                              // Frivilliga försvarsutbildnigen
                              if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(937, 1))
                              {
                                    // Same read-and-format rule as case 3, using field 937000034
                                    // of form 937.
                                    double income = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(937000034, 1);
                                    if (income < 0)
                                    {
                                          LoneskattTextBox.Text = "";
                                    }
                                    else
                                    {
                                          LoneskattTextBox.Text = WinSkattForm.FormatInput(income);
                                    }
                              }
                              break;
                        case 5:
                              // SOLVIK
                              if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(939,1))
                              {
                                    // Same read-and-format rule as case 3, using field 939000034
                                    // of form 939.
                                    double income = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(939000034, 1);
                                    if (income < 0)
                                    {
                                          LoneskattTextBox.Text = "";
                                    }
                                    else
                                    {
                                          LoneskattTextBox.Text = WinSkattForm.FormatInput(income);
                                    }
                              }
                              break;
                        case 6:
                              // Bildande av resurspersoner
                              if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(941, 1))
                              {
                                    // Same read-and-format rule as case 3, using field 941000034
                                    // of form 941.
                                    double income = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(941000034, 1);
                                    if (income < 0)
                                    {
                                          LoneskattTextBox.Text = "";
                                    }
                                    else
                                    {
                                          LoneskattTextBox.Text = WinSkattForm.FormatInput(income);
                                    }
                              }
                              break;
                        case 7:
                              // Volontärer
                              if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(370,1))
                              {
                                    // Same read-and-format rule, but this form's field id ends in
                                    // 015 rather than 034.
                                    double income = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000015, 1);
                                    if (income < 0)
                                    {
                                          LoneskattTextBox.Text = "";
                                    }
                                    else
                                    {
                                          LoneskattTextBox.Text = WinSkattForm.FormatInput(income);
                                    }
                              }
                              break;
                        case 8:
                              // arvodeslagen
                              if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(375, 1))
                              {
                                    // Same read-and-format rule, using field 375000015 of form
                                    // 375.
                                    double income = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000015, 1);
                                    if (income < 0)
                                    {
                                          LoneskattTextBox.Text = "";
                                    }
                                    else
                                    {
                                          LoneskattTextBox.Text = WinSkattForm.FormatInput(income);
                                    }
                              }
                              break;
                  } // switch

                  // Enable/Disable textbox.
                  DisableEnableControls(enableControls);
            }

            // Process dialog.
            public void ProcessDialog(int typeOfBerakning)
            {
                  // Mirrors the switch in Initialize, case by case, with the same form checks and
                  // field ids, so a value is written back to the field it was read from. An
                  // unknown type writes nothing. If the form no longer exists, the edited text is
                  // dropped.
                  switch (typeOfBerakning)
                  {
                        case 3:
                              // Examinerande i friskolegymnasium
                              if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(935, 1))
                              {
                                    // The text box text is parsed again at save time. A negative
                                    // result is stored as 0, so a field shown as empty can be
                                    // saved as zero rather than as a negative value. For example,
                                    // a parse of -1 stores 0, and 2500 stores 2500.
                                    double income = CoreCommonTypes.FormatString.StringToDouble(LoneskattTextBox.Text);
                                    if (income < 0)
                                    {
                                          WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(935000034, 0, 1);
                                    }
                                    else
                                    {
                                          WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(935000034, income, 1);
                                    }
                              }
                              break;
                        case 4:
                              // Frivilliga försvarsutbildningen
                              if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(937, 1))
                              {
                                    // Same parse-and-store rule as case 3, written to field
                                    // 937000034.
                                    double income = CoreCommonTypes.FormatString.StringToDouble(LoneskattTextBox.Text);
                                    if (income < 0)
                                    {
                                          WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(937000034, 0, 1);
                                    }
                                    else
                                    {
                                          WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(937000034, income, 1);
                                    }
                              }
                              break;
                        case 5:
                              // SOLVIK
                              if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(939, 1))
                              {
                                    // Same parse-and-store rule as case 3, written to field
                                    // 939000034.
                                    double income = CoreCommonTypes.FormatString.StringToDouble(LoneskattTextBox.Text);
                                    if (income < 0)
                                    {
                                          WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(939000034, 0, 1);
                                    }
                                    else
                                    {
                                          WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(939000034, income, 1);
                                    }
                              }
                              break;
                        case 6:
                              // Bildande av resurspersoner
                              if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(941, 1))
                              {
                                    // Same parse-and-store rule as case 3, written to field
                                    // 941000034.
                                    double income = CoreCommonTypes.FormatString.StringToDouble(LoneskattTextBox.Text);
                                    if (income < 0)
                                    {
                                          WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(941000034, 0, 1);
                                    }
                                    else
                                    {
                                          WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(941000034, income, 1);
                                    }
                              }
                              break;
                        case 7:
                              // Volontärer
                              if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(370, 1))
                              {
                                    // Same parse-and-store rule, written to the 015 field of form
                                    // 370.
                                    double income = CoreCommonTypes.FormatString.StringToDouble(LoneskattTextBox.Text);
                                    if (income < 0)
                                    {
                                          WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000015, 0, 1);
                                    }
                                    else
                                    {
                                          WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000015, income, 1);
                                    }
                              }
                              break;
                        case 8:
                              // arvodeslagen
                              if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(375, 1))
                              {
                                    // Same parse-and-store rule, written to field 375000015.
                                    double income = CoreCommonTypes.FormatString.StringToDouble(LoneskattTextBox.Text);
                                    if (income < 0)
                                    {
                                          WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000015, 0, 1);
                                    }
                                    else
                                    {
                                          WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000015, income, 1);
                                    }
                              }
                              break;
                  } // switch
            }

            #endregion


            #region EventHanlder & Eventmethods

            // Konfigurera eventhanterare.
            private void SetupEvents()
            {
                  // Attaches the shared dialog text box handlers. WindowClosed removes them with
                  // ClearDialogTextboxEvents on the same text box.
                  WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(LoneskattTextBox);
            }

            // Enable or disable contorls.
            private void DisableEnableControls(bool enableControls)
            {
                  // When the dialog opens read-only, the box is disabled but still shows the value
                  // loaded in Initialize.
                  LoneskattTextBox.IsEnabled = enableControls;
                  if (enableControls)
                  {
                        // Focus goes to the text box only when it is enabled, because a disabled
                        // control cannot take keyboard focus. Otherwise focus goes to the Ok
                        // button.
                        LoneskattTextBox.Focus();
                  }
                  else
                  {
                        // OK-knapp.
                        Ok_Button.Focus();
                  }
            }
            /// <summary>
            /// Handles navigation keys for the text box. Other keys pass through to normal text
            /// input.
            /// </summary>
            private void TextBox_KeyDown(object sender, KeyEventArgs e)
            {
                  // The handler returns early when the sender is not a TextBox, so only text boxes
                  // are checked and navigated.
                  TextBox tmpTextBox = sender as TextBox;
                  if (tmpTextBox == null)
                  {
                        return;
                  }

                  // Ta bort värde som innehåller inte kan konverteras till double.
                  if (CoreCommonTypes.FormatString.StringToDouble(tmpTextBox.Text) < 0)
                  {
                        // KeyDown fires before the pressed key changes the text, so this check
                        // sees the text as it was before the key. Any text whose parsed value is
                        // negative is cleared here.
                        tmpTextBox.Text = "";
                  }

                  // Only Enter, Up and Down are intercepted. Each one is marked handled, so the
                  // text box and the window do not process it further.
                  switch (e.Key)
                  {
                        case Key.Enter:
                              // Enter moves focus to the next control among the children of
                              // LayoutRoot.
                              GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                              e.Handled = true;
                              break;
                        case Key.Up:
                              // Up moves focus back to the previous control, using the limited
                              // variant of the focus helper.
                              GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                              e.Handled = true;
                              break;
                        case Key.Down:
                              // Down moves forward using the same limited helper, with its default
                              // direction.
                              GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                              e.Handled = true;
                              break;

                  } // switch
            }

            // Avbryt.
            private void Avbryt(object sender, RoutedEventArgs e)
            {
                  // Marks the result as cancelled before closing, so the caller skips saving even
                  // if Ok was pressed earlier.
                  Cancel = true;
                  this.Close();
            }

            // Ok.
            private void Ok(object sender, RoutedEventArgs e)
            {
                  // Setting Cancel to false is the only signal a caller can read to know the
                  // dialog ended with Ok. It must be set before Close, which triggers
                  // WindowClosed.
                  Cancel = false;
                  this.Close();
            }
            #endregion


      }

}
