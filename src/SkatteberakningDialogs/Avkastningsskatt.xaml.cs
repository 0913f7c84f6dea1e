/*
 * Shows a small window for viewing or editing up to four amounts that belong to one of several tax
 * forms, chosen by an integer code from 1 to 8. Initialize hooks the text box events, copies the
 * chosen form's fields from the shared WinSkattMain.Instance.AnyForm store into the boxes if that
 * form exists, and then enables or locks the boxes. ProcessDialog later writes the box contents
 * back to the same fields as doubles. The static Cancel flag reports whether the window was closed
 * with Ok. Each field id starts with the digits of its form number, so form 935 uses ids such as
 * 935000015.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using WinSkattDialogs;
using WinSkattMainClass;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SkatteberakningDialogs
{
  public partial class Avkastningsskatt : Window
  {
    /// <summary>
    /// Static, so it is shared by every instance and can be read after the window has closed. It
    /// stays true unless the Ok handler runs, which covers closing through the title bar.
    /// </summary>
    public static bool Cancel = true;

    public Avkastningsskatt(Window tmpWindow)
    {
      InitializeComponent();

      // The position is computed from tmpWindow's ActualHeight and ActualWidth. tmpWindow must
      // therefore already be laid out, or both values are 0 and the constant offsets are applied
      // to its top-left corner instead of its center.
      Top = tmpWindow.Top + (tmpWindow.ActualHeight / 2) - 101;
      Left = tmpWindow.Left + (tmpWindow.ActualWidth / 2) - 158.5;

      // Paired with Deinitialize in WindowClosed, so each opened dialog is registered with the
      // zoom manager once and released once.
      GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

      // Cancel is reset on every construction so that an Ok from an earlier dialog does not carry
      // over to this one.
      Cancel = true;
    }

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
      // Registration waits for Loaded, so the window's content exists by the time the manager gets
      // it.
      DialogInitializeManager.Add(this);
    }

    private void WindowInitialized(object sender,EventArgs e)
    {
      // If the SkatteBerakning window owns no windows, it becomes the owner. Otherwise the last
      // entry in its OwnedWindows list does, for example index 1 when two windows are owned, so
      // this dialog is owned by an already open child window instead.
      if (WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count == 0)
        Owner = WinSkattMain.Instance.SkatteBerakning;
      else
        Owner = WinSkattMain.Instance.SkatteBerakning.OwnedWindows[WinSkattMain.Instance.SkatteBerakning.OwnedWindows.Count - 1];
    }

    private void WindowClosed(object sender, EventArgs e)
    {
      // Undoes SetupEvents for the same four boxes. If a box is added to one method, it must be
      // added to the other.
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text3);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text4);

      GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
    }

    /// <summary>
    /// SetupEvents runs before any values are loaded. DisableEnableControls runs for every code,
    /// including codes outside 1 to 8, which load nothing and leave the boxes with their current
    /// text.
    /// </summary>
    public void Initialize(bool enableControls, int typeOfBerakning)
    {
      SetupEvents();

      // The box order does not follow the field order: Text4 receives the lowest-numbered field
      // and Text1 the next. For example, with code 3, Text4 gets 935000015 and Text1 gets
      // 935000017. ProcessDialog uses the same mapping, and the two methods must be kept in step.
      switch (typeOfBerakning)
      {
        case 3: // Blankett N7
          {
            // Only instance 1 of the form is checked. If it is missing, the boxes keep their text
            // and are still enabled or locked as requested.
            if (WinSkattMain.Instance.AnyForm.FormExist(935, 1))
            {
              Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000015, 1));
              Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000017, 1));
              Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000018, 1));
              Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(935000019, 1));
            }

            break;
          }
        case 4: // Blankett N12
          {
            if (WinSkattMain.Instance.AnyForm.FormExist(937, 1))
            {
              Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000015, 1));
              Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000017, 1));
              Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000018, 1));
              Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(937000019, 1));
            }

            break;
          }
        case 5: // Blankett N15
          {
            if (WinSkattMain.Instance.AnyForm.FormExist(939, 1))
            {
              Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000015, 1));
              Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000017, 1));
              Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000018, 1));
              Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(939000019, 1));
            }

            break;
          }
        case 6: // Blankett N18
          {
            if (WinSkattMain.Instance.AnyForm.FormExist(941, 1))
            {
              Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000015, 1));
              Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000017, 1));
              Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000018, 1));
              Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(941000019, 1));
            }

            break;
          }
        // Codes 1 and 2 fill only Text4 and Text1, from fields 26 and 25, so Text2 and Text3 keep
        // whatever text they had.
        case 1: // Blankett N3.1
          {
            if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
            {
              Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000026, 1));
              Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(931000025, 1));
            }

            break;
          }
        case 2: // Blankett N3.2
          {
            if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
            {
              Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000026, 1));
              Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(933000025, 1));
            }

            break;
          }
        // Codes 7 and 8 read fields 10, 11, 18 and 19 instead of the 15 and 17–19 pattern used by
        // codes 3 to 6.
        case 7: // Blankett NE Inkomstförsäkring
          {
            if (WinSkattMain.Instance.AnyForm.FormExist(370, 1))
            {
              Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000010, 1));
              Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000011, 1));
              Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000018, 1));
              Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(370000019, 1));
            }

            break;
          }
        case 8: // Blankett NE Skogsavdrag
          {
            if (WinSkattMain.Instance.AnyForm.FormExist(375, 1))
            {
              Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000010, 1));
              Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000011, 1));
              Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000018, 1));
              Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(375000019, 1));
            }

            break;
          }
      }

      DisableEnableControls(enableControls);
    }

    /// <summary>
    /// Must be given the same typeOfBerakning that was passed to Initialize, or values go into
    /// another form's fields. The method does not check Cancel itself. Each box's text is turned
    /// into a number by FormatString.StringToDouble before it is stored in instance 1.
    /// </summary>
    public void ProcessDialog(int typeOfBerakning)
    {
      switch (typeOfBerakning)
      {
        case 3: // Blankett N7
          {
            // Nothing is written when the form does not exist, which mirrors the check in
            // Initialize.
            if (WinSkattMain.Instance.AnyForm.FormExist(935, 1))
            {
              WinSkattMain.Instance.AnyForm.SetField(935000015, FormatString.StringToDouble(Text4.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(935000017, FormatString.StringToDouble(Text1.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(935000018, FormatString.StringToDouble(Text2.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(935000019, FormatString.StringToDouble(Text3.Text), 1);
            }

            break;
          }
        case 4: // Blankett N12
          {
            if (WinSkattMain.Instance.AnyForm.FormExist(937, 1))
            {
              WinSkattMain.Instance.AnyForm.SetField(937000015, FormatString.StringToDouble(Text4.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(937000017, FormatString.StringToDouble(Text1.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(937000018, FormatString.StringToDouble(Text2.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(937000019, FormatString.StringToDouble(Text3.Text), 1);
            }

            break;
          }
        case 5: // Blankett N15
          {
            if (WinSkattMain.Instance.AnyForm.FormExist(939, 1))
            {
              WinSkattMain.Instance.AnyForm.SetField(939000015, FormatString.StringToDouble(Text4.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(939000017, FormatString.StringToDouble(Text1.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(939000018, FormatString.StringToDouble(Text2.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(939000019, FormatString.StringToDouble(Text3.Text), 1);
            }

            break;
          }
        case 6: // Blankett N18
          {
            if (WinSkattMain.Instance.AnyForm.FormExist(941, 1))
            {
              WinSkattMain.Instance.AnyForm.SetField(941000015, FormatString.StringToDouble(Text4.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(941000017, FormatString.StringToDouble(Text1.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(941000018, FormatString.StringToDouble(Text2.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(941000019, FormatString.StringToDouble(Text3.Text), 1);
            }

            break;
          }
        case 1: // Blankett N3.1
          {
            // Only the two fields that Initialize loaded for this code are written back, so Text2
            // and Text3 are ignored here.
            if (WinSkattMain.Instance.AnyForm.FormExist(931, 1))
            {
              WinSkattMain.Instance.AnyForm.SetField(931000026, FormatString.StringToDouble(Text4.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(931000025, FormatString.StringToDouble(Text1.Text), 1);
            }

            break;
          }
        case 2: // Blankett N3.2
          {
            if (WinSkattMain.Instance.AnyForm.FormExist(933, 1))
            {
              WinSkattMain.Instance.AnyForm.SetField(933000026, FormatString.StringToDouble(Text4.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(933000025, FormatString.StringToDouble(Text1.Text), 1);
            }

            break;
          }
        case 7: // Blankett NE Inkomstförsäkring
          {
            if (WinSkattMain.Instance.AnyForm.FormExist(370, 1))
            {
              WinSkattMain.Instance.AnyForm.SetField(370000010, FormatString.StringToDouble(Text4.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(370000011, FormatString.StringToDouble(Text1.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(370000018, FormatString.StringToDouble(Text2.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(370000019, FormatString.StringToDouble(Text3.Text), 1);
            }

            break;
          }
        case 8: // Blankett NE Skogsavdrag
          {
            if (WinSkattMain.Instance.AnyForm.FormExist(375, 1))
            {
              WinSkattMain.Instance.AnyForm.SetField(375000010, FormatString.StringToDouble(Text4.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(375000011, FormatString.StringToDouble(Text1.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(375000018, FormatString.StringToDouble(Text2.Text), 1);
              WinSkattMain.Instance.AnyForm.SetField(375000019, FormatString.StringToDouble(Text3.Text), 1);
            }

            break;
          }
      }
    }

    /// <summary>
    /// Attaches the shared text box handlers to all four boxes. Initialize calls it each time it
    /// runs, and WindowClosed removes them.
    /// </summary>
    private void SetupEvents()
    {
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text3);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text4);
    }

    /// <summary>
    /// Text1 gets focus when the boxes are editable. When they are locked, the disabled boxes
    /// cannot take focus, so focus goes to Ok_Button instead.
    /// </summary>
    private void DisableEnableControls(bool enableControls)
    {
      Text4.IsEnabled = enableControls;
      Text1.IsEnabled = enableControls;
      Text2.IsEnabled = enableControls;
      Text3.IsEnabled = enableControls;

      if (enableControls)
        Text1.Focus();
      else
        Ok_Button.Focus();
    }

    /// <summary>
    /// Only events raised by a TextBox are handled. Return moves focus forward through LayoutRoot's
    /// children, and Up and Down move backward and forward with the limited helper. Setting Handled
    /// keeps these keys from being processed further by the box. All other keys pass through
    /// untouched.
    /// </summary>
    private void TextBox_KeyDown(Object sender, KeyEventArgs e)
    {
      if (!(sender is TextBox))
        return;

      switch (e.Key)
      {
        case Key.Return:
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
            GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Next);
            e.Handled = true;
            break;
          }
      }
    }

    /// <summary>
    /// Sets Cancel to true before closing, so the caller sees a cancel even if an earlier Ok set it
    /// to false. Close then raises WindowClosed, which runs the cleanup.
    /// </summary>
    private void Avbryt(Object sender, RoutedEventArgs e)
    {
      Cancel = true;

      Close();
    }

    /// <summary>
    /// Ok is the only place that clears Cancel, and it clears it before Close so the flag is
    /// already set when the window shuts.
    /// </summary>
    private void Ok(object sender, RoutedEventArgs e)
    {
      Cancel = false;

      Close();
    }
  }
}
