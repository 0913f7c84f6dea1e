/*
 * Shows a modal dialog that loads one company's payroll-based valuation figures for calendar year
 * 2011 or 2012 from the shared form model, derives totals and proportional amounts, and writes
 * edits back. Open sets the static year and the multiple index (Mult) before Initialize, because
 * every field read and write goes through AnyForm with that index. Each committed edit or checkbox
 * click runs the same cycle: PostProcessDialog copies text boxes into form fields,
 * WinSkattFaab.Sum recalculates, and PreProcessDialog reloads every control. Text box key and
 * focus events are wired on open and removed on close through AnyForm, and the two lists of boxes
 * must stay identical.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;

using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;
using CoreFormModel;
using WinSkattMainClass;
using WinSkattFaab;
using WinSkattInfo;


namespace WinSkattDialogs
{

  /// <summary>
  /// Interaction logic for FAAB47Loneunderlag.xaml
  /// </summary>

  public partial class FAAB47Loneunderlag : Window
  {
    /// <summary>
    /// Static so the caller can read the outcome after ShowDialog returns; false only after Ok, and
    /// reset to true by each new instance.
    /// </summary>
    public static bool Cancel = true;
    /// <summary>
    /// Picks which block of field numbers PreProcessDialog and PostProcessDialog use; only 2011 and
    /// 2012 load or save any fields.
    /// </summary>
    public static int KalenderAr = 0;
    /// <summary>
    /// Index passed with every field number to AnyForm and FormModel. Open sets it from GuideFaab
    /// first, then ActiveForetagFAAB, and leaves the previous value when both are null.
    /// </summary>
    public static long Mult = 0;

    public FAAB47Loneunderlag()
    {
      InitializeComponent();

      // Registered here and deregistered in WindowClosed, so each dialog instance is paired with
      // exactly one zoom registration.
      GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
      // Starts as cancelled so that closing by any route other than Ok reports a cancel.
      Cancel = true;
    }

    #region Event Handlers
    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
      CoreDialogFunctions.DialogInitializeManager.Add(this);
    }

    private void WindowInitialized(object sender, System.EventArgs e)
    {
      // With no owned windows the main window becomes the owner. Otherwise the most recently owned
      // window does, so the dialog stacks over an already open dialog.
      if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
      {
        Owner = WinSkattMain.Instance.MainWindow;
      }
      else
      {
        Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
      }
    }

    private void WindowClosed(object sender, System.EventArgs e)
    {
      // Clear all textboxevents to prevent the parent form from permanently
      // interpreting the checkboxkeypress and returnpress - event from inside the dialog.
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text7);
      // Same boxes, in the same order, as SetupEvents. A box added to one list but not the other
      // would keep the parent form handling its key events after the dialog closes.
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text12);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text13);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text11);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text9);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text8);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text14);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text2);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text15);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text16);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text17);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text18);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text20);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text21);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text22);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text23);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text25);
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text39);

      // Undoes the zoom registration made in the constructor.
      GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
    }
    #endregion

    #region Open
    public static void Open(int kalenderAr)
    {
      // The instance is created first, but KalenderAr and Mult are assigned before Initialize.
      // This order is needed because PreProcessDialog reads both statics while filling controls.
      FAAB47Loneunderlag dialog = new FAAB47Loneunderlag();      

      KalenderAr = kalenderAr;

      if (WinSkattMain.Instance.GuideFaab != null)
      {
        Mult = WinSkattMain.Instance.GuideFaab.ftgMultNo;
      }
      else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
      {
        Mult = WinSkattMain.Instance.ActiveForetagFAAB.MultNo;
      }

      // ShowDialog blocks until the window closes, so when Open returns, Cancel and the form
      // fields already hold the result.
      dialog.Initialize();
      dialog.ShowDialog();
    }
    #endregion

    #region Methods
    private void Initialize()
    {
      // Events are attached before the controls are filled; the field values themselves come from
      // PreProcessDialog.
      SetupEvents();

      PreProcessDialog();
    }

    private void SetupEvents()
    {
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text7);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text12);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text13);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text11);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text9);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text8);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text14);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text2);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text15);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text16);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text17);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text18);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text20);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text21);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text22);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text23);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text25);
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text39);
    }

    private void setField(TextBlock tb, long field)
    {
      // A stored zero is shown as an empty box, and any other value gets thousand separators. For
      // example, 1250000 is shown with separators, while 0 is shown as "".
      tb.Text = WinSkattMain.Instance.AnyForm.GetField(field,Mult).ToString() == "0" ? "" : FormatString.ThousandSeparator(WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString());
    }

    private void setField(TextBox tb, long field)
    {
      tb.Text = WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString() == "0" ? "" : FormatString.ThousandSeparator(WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString());
    }

    private void setXField(TextBox tb, long field)
    {
      // Same zero-to-empty rule for the text-valued X fields, but the text is shown without
      // thousand separators.
      tb.Text = WinSkattMain.Instance.AnyForm.GetXField(field, Mult) == "0" ? "" : WinSkattMain.Instance.AnyForm.GetXField(field, Mult);
    }

    private void setField(TextBox tb, TextBox tb2)
    {
      // Copies display text as it stands, including any thousand separators already present.
      tb.Text = tb2.Text;
    }

    private void setField(long field, TextBox tb)
    {
      // An empty box is stored as "0", which mirrors the reading side, where zero is shown as
      // empty.
      WinSkattMain.Instance.AnyForm.SetField(field, tb.Text == "" ? "0" : tb.Text,Mult);
    }

    private double getField(TextBox tb)
    {
      double tv = 0;

      double.TryParse(tb.Text, out tv);

      // Both an empty box and an unparsable box yield 0, since TryParse leaves tv at 0 on failure.
      return tb.Text == "" ? 0 : tv;
    }

    private double getField(TextBlock tb)
    {
      double tv = 0;

      double.TryParse(tb.Text, out tv);

      return tb.Text == "" ? 0 : tv;
    }

    private double getField(long field)
    {
      // Reads the stored numeric value for the current Mult directly, bypassing any control.
      return WinSkattMain.Instance.AnyForm.GetField(field,Mult);
    }

    

    private void PreProcessDialog()
    {
      // Titles and headings include the year for every year, even those with no field block.
      Title = "Löneunderlagsregel, löner under kalenderåret " + KalenderAr.ToString();

      tbRub1.Text = "För andelar ägda under hela " + KalenderAr.ToString();
      tbRub2.Text = "Kontant ersättning till samtliga anställda i företaget under " + KalenderAr.ToString();
      tbRub3.Text = "Ägda andelar under hela " + KalenderAr.ToString();

      tbRub4.Text = "Aktieägarens lönebaserade utrymme för andelar ägda under hela " + KalenderAr.ToString() + ":";
      btnRub1.Content = "Aktieägarens lönebaserade utrymme för andelar förvärvade under " + KalenderAr.ToString();

      // The simulation button is visible only for 2017. For 2011 and 2012 it is always collapsed.
      if (KalenderAr != int.Parse("2017"))
      {
        btnSimulering.Visibility = Visibility.Collapsed;
      }
      
      if (KalenderAr == 2011)
      {
        // A checkbox is checked only when its stored flag equals exactly 1. PostProcessDialog
        // writes the flag back as 1 or 0.
        Cb1.IsChecked = getField(774090150) == 1 ? true : false;
        Cb2.IsChecked = getField(774090151) == 1 ? true : false;
        setXField(Text7, 774090152);

        setField(Text15, 774090053);
        setField(Text16, 774090009);
        setField(Text17, 774090010);

        // Värderingsregler - lönebaserat utrymme
        setField(Text8, 774090039);
        setField(Text1, 774090001);
        setField(Text12, 774090007);
        // Text13 is computed from Text1 plus Text12 and is never written back to the form. For
        // example, Text1 = 200000 and Text12 = 50000 gives 250000.
        Text13.Text = (getField(Text1) + getField(Text12)).ToString() == "0" ? "" : FormatString.ThousandSeparator((getField(Text1) + getField(Text12)).ToString());

        double value = getField(Text13);

        Value_1.Text = 312600.ToString();
        Value_5.Text = Text13.Text;

        setField(Text9, 774090040);
        setField(Text11, 774090041);

        // The border colour is set only when the sum is positive. Text8 below the smaller of Text9
        // and Text11 turns the border orange-red, otherwise it turns light green. For example,
        // Text8 = 300000 with Text9 = 350000 and Text11 = 400000 gives orange-red.
        if (value > 0)
        {
          if (getField(Text8) < CTMath.MinValue(getField(Text9), getField(Text11)))
          {
            Text8.BorderBrush = Brushes.OrangeRed;
          }
          else
          {
            Text8.BorderBrush = Brushes.LightGreen;
          }
        }

        // Värderingsregler - ordinär värdering
        setField(Text14, Text1);
        setField(Text16, 774090009);
        setField(Text17, 774090010);
        setField(Text18, 774090011);
        setField(Text2, 774090002);

        // Värderingsregler - schablonmetoden
        double k = 25;
        double j = 25;

        setField(Value_2, 774090054);
        setField(Value_3, 774090055);
        Value_4.Text = 3126000.ToString();
        // The standard amount is 25% of Value_2 plus 25% of the part of Value_3 above the
        // constant, rounded to whole units. For example, Value_2 = 100000 and Value_3 = 4000000
        // give 25000 + 0.25 × 874000 = 243500.
        Text25.Text = (CTMath.RoundDecimals(0, (getField(Value_2) * (k / 100)) + ((j / 100) * CTMath.PosValue(getField(Value_3) - 3126000)))).ToString() == "0" ? "" : FormatString.ThousandSeparator((CTMath.RoundDecimals(0, (getField(Value_2) * (k / 100)) + ((j / 100) * CTMath.PosValue(getField(Value_3) - 3126000)))).ToString());
        // Text20 mirrors Text25, so the proportional calculation below uses the freshly computed
        // standard amount.
        setField(Text20, Text25);

        setField(Text21, 774090015);
        setField(Text22, 774090016);
        setField(Text23, 774090017);

        // The zero check on Text22 guards the division. If Text22 is zero, or the threshold
        // condition fails with Cb1 unchecked, Text23 keeps the stored value loaded just above.
        if (getField(Text22) != 0)
        {
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            // Text20 is scaled by the ratio Text21 / Text22 and rounded to whole units. For
            // example, 243500 × 40 / 100 gives 97400.
            Text23.Text = (CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)))).ToString() == "0" ? "" : (CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)))).ToString();
          }
        }

        // Cleared first so that a failed guard leaves Text40 empty, and the save below then stores
        // 0.
        Text40.Text = "";

        if (getField(774090137) != 0)
        {
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            // The same proportional formula as Text23, but every operand is read from stored
            // fields rather than from dialog controls.
            Text40.Text = (CTMath.RoundDecimals(0, getField(774090135) * (getField(774090136) / getField(774090137)))).ToString() == "0" ? "" : (CTMath.RoundDecimals(0, getField(774090135) * (getField(774090136) / getField(774090137)))).ToString();
          }
        }

        // Text40 is written back immediately, not in PostProcessDialog. Text39 then adds it to
        // another stored field.
        setField(774090138, Text40);
        Text39.Text = (getField(774090019) + getField(Text40)).ToString() == "0" ? "" : FormatString.ThousandSeparator((getField(774090019) + getField(Text40)).ToString());

        // Sätt 'Bolagsnamn' på blankett.
        if (WinSkattMain.Instance.GuideFaab != null)
        {
          // The company name is taken from the guide when it is open, otherwise from the active
          // company, and is stored on the form.
          WinSkattMain.Instance.AnyForm.SetField(774090900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
        }
        else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
        {
          WinSkattMain.Instance.AnyForm.SetField(774090900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);
        }

        ((WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "18";
      }
      else if (KalenderAr == 2012)
      {
        // The 2012 branch follows the 2011 steps in the same order, using its own block of field
        // numbers and its own constants.
        Cb1.IsChecked = getField(774095150) == 1 ? true : false;
        Cb2.IsChecked = getField(774095151) == 1 ? true : false;
        setXField(Text7, 774095152);

        setField(Text15, 774095053);
        setField(Text16, 774095009);
        setField(Text17, 774095010);

        // Värderingsregler - lönebaserat utrymme
        setField(Text8, 774095039);
        setField(Text1, 774095001);
        setField(Text12, 774095007);
        Text13.Text = (getField(Text1) + getField(Text12)).ToString() == "0" ? "" : FormatString.ThousandSeparator((getField(Text1) + getField(Text12)).ToString());

        double value = getField(Text13);

        Value_1.Text = 327600.ToString();
        Value_5.Text = Text13.Text;

        setField(Text9, 774095040);
        setField(Text11, 774095041);

        if (value > 0)
        {
          if (getField(Text8) < CTMath.MinValue(getField(Text9), getField(Text11)))
          {
            Text8.BorderBrush = Brushes.OrangeRed;
          }
          else
          {
            Text8.BorderBrush = Brushes.LightGreen;
          }
        }

        // Värderingsregler - ordinär värdering
        setField(Text14, Text1);
        setField(Text16, 774095009);
        setField(Text17, 774095010);
        setField(Text18, 774095011);
        setField(Text2, 774095002);

        // Värderingsregler - schablonmetoden
        double k = 25;
        double j = 25;

        setField(Value_2, 774095054);
        setField(Value_3, 774095055);
        Value_4.Text = 3276000.ToString();
        // The same 25% + 25% formula as 2011, but with the 2012 threshold constant subtracted from
        // Value_3.
        Text25.Text = (CTMath.RoundDecimals(0, (getField(Value_2) * (k / 100)) + ((j / 100) * CTMath.PosValue(getField(Value_3) - 3276000)))).ToString() == "0" ? "" : FormatString.ThousandSeparator((CTMath.RoundDecimals(0, (getField(Value_2) * (k / 100)) + ((j / 100) * CTMath.PosValue(getField(Value_3) - 3276000)))).ToString());
        setField(Text20, Text25);

        setField(Text21, 774095015);
        setField(Text22, 774095016);
        setField(Text23, 774095017);

        if (getField(Text22) != 0)
        {
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            Text23.Text = (CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)))).ToString() == "0" ? "" : (CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)))).ToString();
          }
        }

        Text40.Text = "";

        if (getField(774095137) != 0)
        {
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            Text40.Text = (CTMath.RoundDecimals(0, getField(774095135) * (getField(774095136) / getField(774095137)))).ToString() == "0" ? "" : (CTMath.RoundDecimals(0, getField(774095135) * (getField(774095136) / getField(774095137)))).ToString();
          }
        }

        setField(774095138, Text40);
        Text39.Text = (getField(774095019) + getField(Text40)).ToString() == "0" ? "" : FormatString.ThousandSeparator((getField(774095019) + getField(Text40)).ToString());

        // Sätt 'Bolagsnamn' på blankett.
        if (WinSkattMain.Instance.GuideFaab != null)
        {
          WinSkattMain.Instance.AnyForm.SetField(774095900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
        }
        else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
        {
          WinSkattMain.Instance.AnyForm.SetField(774095900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);
        }

        ((WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "19";
      }
    }

    private void PostProcessDialog()
    {
      // Only input boxes and checkboxes are saved here. Derived displays such as Text13, Text14,
      // Text20 and Text39 are recomputed on load and never stored from this method.
      if (KalenderAr == 2011)
      {
        WinSkattMain.Instance.AnyForm.SetField(774090150, Cb1.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774090151, Cb2.IsChecked.Value ? 1 : 0, Mult);
        setField(774090152, Text7);

        // Avstämningsbelopp
        setField(774090001, Text1);
        setField(774090002, Text2);

        // Värderingsregler - lönebaserat utrymme
        setField(774090039, Text8);
        setField(774090040, Text9);
        setField(774090041, Text11);
        setField(774090007, Text12);

        // Värderingsregler - schablonmetoden
        setField(774090009, Text16);
        setField(774090010, Text17);
        setField(774090011, Text18);
        // The computed standard amount is stored as text, so separators in Text25 are passed to
        // SetField unchanged.
        setField(774090014, Text25);
        setField(774090015, Text21);
        setField(774090016, Text22);
        setField(774090017, Text23);
        setField(774090053, Text15);
      }
      else if (KalenderAr == 2012)
      {
        WinSkattMain.Instance.AnyForm.SetField(774095150, Cb1.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774095151, Cb2.IsChecked.Value ? 1 : 0, Mult);
        setField(774095152, Text7);

        // Avstämningsbelopp
        setField(774095001, Text1);
        setField(774095002, Text2);

        // Värderingsregler - lönebaserat utrymme
        setField(774095039, Text8);
        setField(774095040, Text9);
        setField(774095041, Text11);
        setField(774095007, Text12);

        // Värderingsregler - schablonmetoden
        setField(774095009, Text16);
        setField(774095010, Text17);
        setField(774095011, Text18);
        setField(774095014, Text25);
        setField(774095015, Text21);
        setField(774095016, Text22);
        setField(774095017, Text23);
        setField(774095053, Text15);
      }
    }

    private void ProcessField(TextBox tb)
    {
      // Save, recalculate, reload, in that order. Sum works only on stored fields, so the edit
      // must be saved first, and the reload is what makes recalculated values visible.
      PostProcessDialog();

      WinSkattFaab.WinSkattFaab.Sum();

      PreProcessDialog();
    }
    #endregion

    #region Validate
    private void ProcessDialog(object sender, RoutedEventArgs e)
    {
      // Only text boxes trigger processing. Any other sender returns without touching the form.
      TextBox tb = sender as TextBox;

      if (tb == null)
      {
        return;
      }
      
      // Every field in the dialog is saved and reloaded, not just tb, so values in other boxes can
      // change as well.
      ProcessField(tb);

      if (tb.Text != "")
      {
        try
        {
          // After the reload rewrites the text, the caret moves to the start of a non-empty box
          // with nothing selected.
          tb.Select(0, 0);
        }
        catch (System.NullReferenceException)
        {
          e.Handled = true;
        }
      }
    }
    #endregion

    #region TextBox_KeyDown
    private void TextBox_KeyDown(object sender, KeyEventArgs e)
    {
      if (!(sender is TextBox))
      {
        return;
      }

      switch (e.Key)
      {
        // Return and Down both move focus forward, and Up moves it back. Marking the event handled
        // stops the key from reaching other handlers.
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
    #endregion

    #region Buttons
    private void Ok(object sender, RoutedEventArgs e)
    {
      // Only Ok saves on close and clears Cancel. Values already committed through ProcessField or
      // Cb_Click remain in the form model even after Avbryt.
      PostProcessDialog();

      Cancel = false;
      Close();
    }

    private void Avbryt(object sender, RoutedEventArgs e)
    {
      // Closes without saving. WindowClosed still runs and removes the text box events.
      Cancel = true;
      Close();
    }

    private void Print(object sender, RoutedEventArgs e)
    {
      List<Form> printForms = new List<Form>();

      // Fetches form 774 for the current Mult and passes it as a one-element list to the main
      // print routine.
      Form form = WinSkattMain.Instance.FormModel.GetForm(774, Mult);

      printForms.Add(form);

      WinSkattMain.Instance.Print(printForms, true, true, false);

      printForms.Clear();
    }

    private void ShowSimulering(object sender, RoutedEventArgs e)
    {
      FAAB48Simulering.Open(KalenderAr);

      // The dialog reloads only if the simulation dialog reports that its values should be used.
      // Otherwise the controls are left as they are.
      if (FAAB48Simulering.UseSimulated == false)
      {
        return;
      }

      PreProcessDialog();
    }

    private void ShowAktieLone(object sender, RoutedEventArgs e)
    {
      FAAB47ALoneunderlag.Open(KalenderAr);

      // A cancelled sub-dialog leaves Text40 and Text39 unchanged.
      if (FAAB47ALoneunderlag.Cancel == true)
      {
        return;
      }

      // Only Text40 and Text39 are recomputed here, with the same guard and formula as in
      // PreProcessDialog. Sum is not run, so other totals wait for the next processing cycle.
      if (KalenderAr == 2011)
      {
        Text40.Text = "";
        if (getField(774090137) != 0)
        {
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            Text40.Text = (CTMath.RoundDecimals(0, getField(774090135) * (getField(774090136) / getField(774090137)))).ToString() == "0" ? "" : (CTMath.RoundDecimals(0, getField(774090135) * (getField(774090136) / getField(774090137)))).ToString();
          }
        }

        setField(774090138, Text40);

        Text39.Text = (getField(774090019) + getField(Text40)).ToString() == "0" ? "" : FormatString.ThousandSeparator((getField(774090019) + getField(Text40)).ToString());
      }
      else if (KalenderAr == 2012)
      {
        Text40.Text = "";
        if (getField(774095137) != 0)
        {
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            Text40.Text = (CTMath.RoundDecimals(0, getField(774095135) * (getField(774095136) / getField(774095137)))).ToString() == "0" ? "" : (CTMath.RoundDecimals(0, getField(774095135) * (getField(774095136) / getField(774095137)))).ToString();
          }
        }

        setField(774095138, Text40);

        Text39.Text = (getField(774095019) + getField(Text40)).ToString() == "0" ? "" : FormatString.ThousandSeparator((getField(774095019) + getField(Text40)).ToString());
      }
    }
    #endregion

    private void Cb_Click(object sender, RoutedEventArgs e)
    {
      // The handler relies on the sender being Cb1 or Cb2, and it distinguishes them by control
      // name.
      CheckBox tb = sender as CheckBox;

      // 50% regeln.
      if (tb.Name == "Cb1" && Cb1.IsChecked.Value)
      { Cb2.IsChecked = false; }

      if (tb.Name == "Cb2" && Cb2.IsChecked.Value)
      { Cb1.IsChecked = false; }

      // The flags affect the Text23 and Text40 guards, so a click runs the full save, recalculate
      // and reload cycle.
      PostProcessDialog();

      WinSkattFaab.WinSkattFaab.Sum();

      PreProcessDialog();
    }
  }
}
