/*
 * A modal dialog that shows seven numeric fields and two pairs of either-or flags from the active
 * form, lets the user edit them, and writes them back only when OK is pressed. Open builds the
 * window, attaches the shared text-box handlers, fills the controls from the form's field ids and
 * then blocks in ShowDialog. Ok saves the controls into the same field ids and clears Cancel,
 * while Avbryt or any other close leaves Cancel true. The static Cancel flag holds the outcome
 * after Open returns, and WindowClosed undoes the text-box and zoom setup.
 */
using System;
using System.Data;
using System.Reflection;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Markup;
using System.Windows.Interop;
using System.Windows.Input;

using System.Printing;
using System.Windows.Xps;

using Microsoft.Win32;
using System.Windows.Xps.Packaging;

using CommonWinSkattFunctions;
using CoreCommonTypes;
using WinSkattMainClass;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;

namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for ReseAvdrag
    /// </summary>
    public partial class ReseAvdrag : Window
    {
        /// <summary>
        /// Static, so one value is shared by every instance; it is reset to true in each
        /// constructor, and only Ok sets it to false.
        /// </summary>
        public static bool Cancel = true;

        #region Constructors
        public ReseAvdrag()
        {
            InitializeComponent();
            // Paired with Deinitialize in WindowClosed, so zoom handling lasts exactly as long as
            // this window.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            // Resets the shared result so a false left by an earlier OK does not carry over when
            // this dialog is closed by any means other than Ok.
            Cancel = true;
        }
        #endregion

        #region Events
        void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }

        void WindowInitialized(object sender, EventArgs e)
        {

            // Parents the dialog to the newest window the main window owns, or to the main window
            // when it owns none; for example, if the main window owns one open dialog, that dialog
            // becomes the owner, so this window stacks above it.
            Window ownerWindow = WinSkattMain.Instance.MainWindow;
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count > 0)
                ownerWindow = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            Owner = ownerWindow;
        }

        void WindowClosed(object sender, EventArgs e)
        {
            // Removes the handlers attached in SetupEvents; these seven boxes must match that
            // list, so a text box added to one list must be added to the other.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);

            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        #endregion

        #region Functions
        public static void Open()
        {
            // Initialize has to run before ShowDialog, because ShowDialog blocks until the window
            // closes.
            ReseAvdrag oForm = new ReseAvdrag();
            oForm.Initialize();
            oForm.ShowDialog();
        }

        void Initialize()
        {
            // Handlers are attached before PreProcessDialog assigns any text.
            SetupEvents();
            PreProcessDialog();
        }

        void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text5);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text6);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
        }

        void PreProcessDialog()
        {
            // Each text box mirrors one form field, and PostProcessDialog writes the same field id
            // back.
            Text1.Text = WinSkattForm.FormatInput( WinSkattMain.Instance.ActiveForm.GetField( 102000036L ));
            Text2.Text = WinSkattForm.FormatInput( WinSkattMain.Instance.ActiveForm.GetField( 102000037L ));

            // When both flags are "X", the second test runs last and leaves Box2 checked; when
            // neither is "X", both boxes keep the state set in the XAML.
            if( WinSkattMain.Instance.ActiveForm.GetXField( 102000918L ) == "X" )
            {  
               Box1.IsChecked = true ; 
               Box2.IsChecked = false ; 
            }
  
            if( WinSkattMain.Instance.ActiveForm.GetXField( 102000919L ) == "X" )
            {  
               Box1.IsChecked = false ; 
               Box2.IsChecked = true ; 
            }

            Text3.Text = WinSkattForm.FormatInput( WinSkattMain.Instance.ActiveForm.GetField( 102000038L ));
            Text4.Text = WinSkattForm.FormatInput( WinSkattMain.Instance.ActiveForm.GetField( 102000039L ));

            // The same rule applies to the second pair: 920 checks Box3, 921 checks Box4, and 921
            // wins when both are set.
            if( WinSkattMain.Instance.ActiveForm.GetXField( 102000920L ) == "X" )
            {  
               Box3.IsChecked = true ; 
               Box4.IsChecked = false ; 
            }
  
            if( WinSkattMain.Instance.ActiveForm.GetXField( 102000921L ) == "X" )
            {  
               Box3.IsChecked = false ; 
               Box4.IsChecked = true ; 
            }

            Text5.Text = WinSkattForm.FormatInput( WinSkattMain.Instance.ActiveForm.GetField( 102000136L ));
            Text6.Text = WinSkattForm.FormatInput( WinSkattMain.Instance.ActiveForm.GetField( 102000137L ));
            Text7.Text = WinSkattForm.FormatInput( WinSkattMain.Instance.ActiveForm.GetField( 102000138L ));

        }

        void PostProcessDialog()
        {
            // The text is converted with StringToDouble before it is stored, so the field receives
            // a number rather than the displayed string.
            WinSkattMain.Instance.ActiveForm.SetField( 102000036L , FormatString.StringToDouble(Text1.Text) );
            WinSkattMain.Instance.ActiveForm.SetField( 102000037L , FormatString.StringToDouble(Text2.Text) );

            // Box1 sets 918 and clears 919. The Box2 block runs afterwards and can override this:
            // if both boxes were checked, the result is 918 null and 919 "X". If neither is
            // checked, both fields end up null.
            if (Box1.IsChecked.Value == true)
            {
                WinSkattMain.Instance.ActiveForm.SetField( 102000918L,"X");
                WinSkattMain.Instance.ActiveForm.SetField( 102000919L, null);
            }
            else 
            {
                WinSkattMain.Instance.ActiveForm.SetField( 102000918L,null);
            }

            if (Box2.IsChecked.Value == true)
            {
                WinSkattMain.Instance.ActiveForm.SetField( 102000918L,null);
                WinSkattMain.Instance.ActiveForm.SetField( 102000919L,"X");
            }
            else 
            {
                WinSkattMain.Instance.ActiveForm.SetField( 102000919L , null);
            }

            WinSkattMain.Instance.ActiveForm.SetField( 102000038L , FormatString.StringToDouble(Text3.Text) );
            WinSkattMain.Instance.ActiveForm.SetField( 102000039L , FormatString.StringToDouble(Text4.Text) );

            // The second pair follows the same pattern, so Box4 wins over Box3 and an empty pair
            // clears both 920 and 921.
            if (Box3.IsChecked.Value == true)
            {
                WinSkattMain.Instance.ActiveForm.SetField( 102000920L,"X");
                WinSkattMain.Instance.ActiveForm.SetField( 102000921L, null);
            }
            else 
            {
                WinSkattMain.Instance.ActiveForm.SetField( 102000920L,null);
            }

            if (Box4.IsChecked.Value == true)
            {
                WinSkattMain.Instance.ActiveForm.SetField( 102000920L,null);
                WinSkattMain.Instance.ActiveForm.SetField( 102000921L,"X");
            }
            else 
            {
                WinSkattMain.Instance.ActiveForm.SetField( 102000921L , null);
            }

            WinSkattMain.Instance.ActiveForm.SetField( 102000136L , FormatString.StringToDouble(Text5.Text) );
            WinSkattMain.Instance.ActiveForm.SetField( 102000137L , FormatString.StringToDouble(Text6.Text) );
            WinSkattMain.Instance.ActiveForm.SetField( 102000138L , FormatString.StringToDouble(Text7.Text) );

        }
        #endregion

        #region Window Events

        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Data that is sent with this event.</param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Clicks from anything other than a CheckBox are ignored.
            CheckBox Box = sender as CheckBox;
            if (Box == null) return;

           // Checking one box of a pair unchecks its partner, but unchecking a box leaves the
           // partner alone, so each pair allows at most one checked box and may have none.
           switch (Box.Name)
           {
              case "Box1":
                 if (Box.IsChecked.Value == true ) Box2.IsChecked = false ; 
                 break ;
              case "Box2":
                 if (Box.IsChecked.Value == true ) Box1.IsChecked = false ; 
                 break ;
              case "Box3":
                 if (Box.IsChecked.Value == true ) Box4.IsChecked = false ; 
                 break ;
              case "Box4":
                 if (Box.IsChecked.Value == true ) Box3.IsChecked = false ; 
                 break ;

           }

        }
        #endregion
        #region Events

        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Data that is sent with this event.</param>
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

            // Only key presses from text boxes are handled; other senders pass through unchanged.
            if( !(sender is TextBox) ) return; 

            switch (e.Key)
            {
                case (Key.Return):
                    // Return moves focus to the next control. Marking the event handled stops the
                    // key from going on to further handlers.
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;

                case (Key.Up):
                    // Up and Down use the limited focus helper; Down relies on that helper's
                    // default direction, and Up passes Previous explicitly.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;

                case (Key.Down):
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }

        }
        #endregion
        #region BUTTON EVENTS
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Data that is sent with this event.</param>
        private void Ok(object sender, RoutedEventArgs e)
        {
            // The values are saved before Cancel is cleared and the window closed, so Cancel is
            // false only after the form fields have been written.
            PostProcessDialog();
            Cancel = false; 
            Close();
        }

        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Data that is sent with this event.</param>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Avbryt closes without calling PostProcessDialog, so the form fields keep their
            // earlier values.
            Cancel = true;
            Close();
        }
        #endregion
    }
}
