/*
 * Shows a modal WPF dialog for one calendar year's wage-based figures, reading and writing
 * numbered fields through WinSkattMain.Instance.AnyForm for the record set selected by Mult. Open
 * sets the static year and Mult, wires the textbox events, and lets PreProcessDialog fill the
 * controls and derive totals before ShowDialog blocks. When a box is committed or a checkbox
 * clicked, the same cycle runs each time: PostProcessDialog stores the controls, WinSkattFaab.Sum
 * recalculates, and PreProcessDialog reloads. Each year from 2013 to 2017 has its own copy of the
 * logic, differing in a field-id block (774100xxx for 2013, rising by 5000 per year), a fixed
 * Value_1 figure and a print page number.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CoreCommonTypes;
using CoreInfo;
using WinSkattFaab;
using WinSkattMainClass;

namespace WinSkattDialogs
{
  public partial class FAAB48Loneunderlag : Window
  {
    /// <summary>
    /// Static, so it is shared by every instance and outlives the window. The constructor resets it
    /// to true and only Ok sets it false, so once Open returns it shows whether the dialog ended
    /// through Ok.
    /// </summary>
    public static bool Cancel = true;
    /// <summary>
    /// Chooses which year block PreProcessDialog, PostProcessDialog and ShowAktieLone run. A year
    /// outside 2013–2017 matches no block, so only the headings are set and no field is loaded or
    /// saved.
    /// </summary>
    public static int KalenderAr = 0;
    /// <summary>
    /// Passed to every GetField, GetXField and SetField call and to GetForm in Print, so it selects
    /// which record set the field ids refer to. It is static and keeps its last value between
    /// openings.
    /// </summary>
    public static long Mult = 0;

    //---------------------------------
    public FAAB48Loneunderlag()
    //---------------------------------
    {
      InitializeComponent();
      // Registers the window with the shared zoom manager; WindowClosed calls Deinitialize to undo
      // this.
      GeneralDialogFunctions.DialogZoomManager.Instance.Initialize( this );

      // Reset on every new dialog so that an Ok from an earlier dialog does not carry over into
      // this one.
      Cancel = true;
    }

    //---------------------------------------------------------------
    private void WindowLoaded(object sender, RoutedEventArgs e)
    //---------------------------------------------------------------
    {
      CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add( this );
    }
    //-------------------------------------------------------------------
    private void WindowInitialized(object sender, EventArgs e)
    //-------------------------------------------------------------------
    {
      // With no owned windows the main window becomes the owner; otherwise the last entry in the
      // main window's OwnedWindows does, such as another dialog that is already open.
      if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
        Owner = WinSkattMain.Instance.MainWindow;
      else
        Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
    }

    //------------------------------------------------------------
    private void WindowClosed(object sender, EventArgs e)
    //------------------------------------------------------------
    {
      // Unhooks the same twenty boxes that SetupEvents hooked, in the same order; a box added to
      // one list has to be added to the other.
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text7 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text1 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text12 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text13 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text11 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text9 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text8 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text14 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text2 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text15 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text16 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text17 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text18 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text20 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text21 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text22 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text23 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text25 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text39 );
      WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents( this.Text70 );

      // Undoes the zoom registration made in the constructor.
      GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize( this );
    }

    //-----------------------------------
    public static void Open(int kalenderAr)
    //-----------------------------------
    {
      // Constructing the window first also resets Cancel to true before the statics below are set.
      FAAB48Loneunderlag dialog = new FAAB48Loneunderlag();

      // Must be set before Initialize, because PreProcessDialog branches on it.
      KalenderAr = kalenderAr;

      // Mult comes from the guide when one is active, otherwise from the active company. If both
      // are null, Mult keeps whatever value an earlier call left.
      if (WinSkattMain.Instance.GuideFaab != null)
        Mult = WinSkattMain.Instance.GuideFaab.ftgMultNo;
      else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
        Mult = WinSkattMain.Instance.ActiveForetagFAAB.MultNo;

      // Controls are wired and filled before the modal loop starts. ShowDialog returns only after
      // the window has closed, so Cancel is final when Open returns.
      dialog.Initialize();
      dialog.ShowDialog();
    }

    //-------------------------
    private void Initialize()
    //-------------------------
    {
      // Hooks the shared textbox handlers first, then loads and derives the values for KalenderAr.
      SetupEvents();
      PreProcessDialog();
    }
    //-------------------------
    private void SetupEvents()
    //-------------------------
    {
      // Applies the shared textbox handlers to all twenty boxes, the derived ones such as Text13
      // and Text39 included; WindowClosed clears the same list.
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text7 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text1 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text12 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text13 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text11 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text9 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text8 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text14 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text2 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text15 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text16 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text17 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text18 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text20 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text21 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text22 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text23 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text25 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text39 );
      WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents( this.Text70 );
    }

    #region Get- och set-Field

    //--------------------------------------------------------------------
    private void setField(TextBlock tb, long field)
    //--------------------------------------------------------------------
    {
      // Reads the stored value twice. A value whose text is "0" shows as an empty block; any other
      // value is passed through FormatString.ThousandSeparator, so 250000 is shown in its
      // separated form.
      tb.Text = (WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString() == "0" ? "" : FormatString.ThousandSeparator(WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString()));
    }
    //--------------------------------------------------------------------
    private void setField(TextBox tb, long field)
    //--------------------------------------------------------------------
    {
      // Same rule as the TextBlock overload: zero is shown as blank, anything else with thousand
      // separators.
      tb.Text = (WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString() == "0" ? "" : FormatString.ThousandSeparator(WinSkattMain.Instance.AnyForm.GetField(field, Mult).ToString()));
    }
    //--------------------------------------------------------------------
    private void setXField(TextBox tb, long field)
    //--------------------------------------------------------------------
    {
      // Shows the text field exactly as stored, with no separators, except that "0" is shown as
      // blank.
      tb.Text = (WinSkattMain.Instance.AnyForm.GetXField(field, Mult) == "0" ? "" : WinSkattMain.Instance.AnyForm.GetXField(field, Mult));
    }
    //--------------------------------------------------------------------
    private void setField(TextBox tb, TextBox tb2)
    //--------------------------------------------------------------------
    {
      // Copies the display text, separators included, from tb2 into tb; nothing is read from or
      // written to the store.
      tb.Text = tb2.Text;
    }
    //--------------------------------------------------------------------
    private void setField(long field, TextBox tb)
    //--------------------------------------------------------------------
    {
      // Writes the box's raw text to the store, so a blank box writes an empty string; how that
      // text is converted is left to AnyForm.SetField.
      WinSkattMain.Instance.AnyForm.SetField(field, tb.Text, Mult);
    }
    //--------------------------------------------------
    private double getField(TextBox tb)
    //--------------------------------------------------
    {
      // Empty text gives 0. Text that double.TryParse rejects also gives 0, because TryParse sets
      // the out value to 0 on failure: "" → 0, "abc" → 0, "1500" → 1500.
      double dummy = 0;
      double.TryParse(tb.Text, out dummy);
      if (tb.Text != "") return dummy;

      return 0;
    }
    //--------------------------------------------------
    private double getField(TextBlock tb)
    //--------------------------------------------------
    {
      // Same parse rule as the TextBox overload, used for labels such as Value_2 that the user
      // cannot edit.
      double dummy = 0;
      double.TryParse(tb.Text, out dummy);
      if (tb.Text != "") return dummy;

      return 0;
    }
    //--------------------------------------------------
    private double getField(long field)
    //--------------------------------------------------
    {
      // Reads the stored number directly and bypasses the controls. It is used for checkbox states
      // and for fields that have no box here, such as the ids ending 019 and 135–137.
      return WinSkattMain.Instance.AnyForm.GetField(field, Mult);
    }

    #endregion

    //-------------------------------------
    private void PreProcessDialog()
    //-------------------------------------
    {
      // The title and headings depend only on KalenderAr and are set for every year, including one
      // with no matching block below.
      this.Title = "Löneunderlagsregel, löner under kalenderåret " + KalenderAr.ToString();
      tbRub1.Text = "För andelar ägda under hela " + KalenderAr.ToString();
      tbRub2.Text = "Kontant ersättning till samtliga anställda i företaget under " + KalenderAr.ToString();
      tbRub3.Text = "Ägda andelar under hela " + KalenderAr.ToString();
      tbRub4.Text = "Aktieägarens lönebaserade utrymme för andelar ägda under hela " + KalenderAr.ToString() + ":";
      tbRub5.Text = "Din eller närståendes kontanta ersättning från företaget och dessa dotterbolag " + KalenderAr.ToString();
      btnRub1.Content = "Aktieägarens lönebaserade utrymme för andelar förvärvade under " + KalenderAr.ToString();

      // int.Parse("2017") is simply 2017, so the simulation button is visible only for that year.
      if (KalenderAr != int.Parse("2017"))
        btnSimulering.Visibility = Visibility.Collapsed;

      // 2013 block, field ids 774100xxx. The later blocks repeat these steps with the ids shifted
      // by 5000 per year.
      if (KalenderAr == 2013)
      {
        // A checkbox is ticked only when its stored value is exactly 1; PostProcessDialog writes 1
        // or 0 back.
        Cb1.IsChecked = getField(774100150) == 1;
        Cb2.IsChecked = getField(774100151) == 1;
        Cb3.IsChecked = getField(774100003) == 1;
        Cb4.IsChecked = getField(774100004) == 1;

        // Text7 is loaded as text, so it appears exactly as stored.
        setXField(Text7, 774100152);
        setField(Text15, 774100053);

        setField(Text16, 774100009);
        setField(Text17, 774100010);
        setField(Text8, 774100039);
        setField(Text1, 774100001);
        setField(Text12, 774100007);
        // Text13 is not a stored field: it is the sum of the two boxes just loaded, and
        // PostProcessDialog never saves it. Example: Text1 400000 and Text12 100000 give 500000,
        // shown with separators.
        double dummy = getField(Text1) + getField(Text12);
        Text13.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        // forskAv only decides whether the indicator below is coloured. When Text13 is blank it is
        // 0 and the border keeps its previous colour.
        double forskAv = getField(Text13);

        // A fixed figure for 2013; each year block writes its own constant here. Value_5 copies
        // Text13's display text.
        Value_1.Text = 339600.ToString();
        Value_5.Text = Text13.Text;

        setField(Text9, 774100040);
        setField(Text11, 774100041);

        // Indikationslampa
        if (forskAv > 0)
        {
          // Example: Text8 300000 with Text9 350000 and Text11 400000 gives a minimum of 350000,
          // so the border turns OrangeRed. With Text8 at 350000 or more it turns LightGreen.
          if (getField(Text8) < CTMath.MinValue(getField(Text9), getField(Text11)))
            Text8.BorderBrush = System.Windows.Media.Brushes.OrangeRed;
          else
            Text8.BorderBrush = System.Windows.Media.Brushes.LightGreen;
        }

        // Text14 copies Text1's display text and is never saved.
        setField(Text14, Text1);

        // Reloads Text16 and Text17 a second time and adds Text18 and Text2 from their stored
        // fields.
        setField(Text16, 774100009);
        setField(Text17, 774100010);
        setField(Text18, 774100011);
        setField(Text2, 774100002);
        double lb50 = 50.00;
        setField(Value_2, 774100054);
        // Text25 is half of Value_2 rounded to whole units, for example 120000 → 60000. Text20
        // then copies Text25's text.
        dummy = CTMath.RoundDecimals(0, getField(Value_2) * (lb50 / 100));
        Text25.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        setField(Text20, Text25);
        setField(Text21, 774100015);
        setField(Text22, 774100016);
        setField(Text23, 774100017);

        // Text23 keeps its stored value unless Cb3 is ticked, Text22 is nonzero (which keeps the
        // division safe) and Text8 reaches min(Text9, Text11) or Cb1 is ticked. In that case
        // Text23 = round(Text20 × Text21 / Text22), for example 60000 × 30 / 100 = 18000.
        if (Cb3.IsChecked.Value && getField(Text22) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)));
            Text23.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        // Cleared first so that Text40 stays blank when the conditions below fail.
        Text40.Text = "";

        // Same gate as Text23, but the product and quotient use the stored fields ending 135, 136
        // and 137. A zero in 137 skips the calculation.
        if (Cb3.IsChecked.Value && getField(774100137) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(774100135) * (getField(774100136) / getField(774100137)));
            Text40.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        // PreProcessDialog itself writes Text40 back to the store, so opening or reloading the
        // dialog already updates that field.
        setField(774100138, Text40);

        // Text70 is first shown with its own stored value ending 070.
        setField(Text70, 774100070);

        // With Cb4 ticked Text70 stays editable. Unticked, it is locked and shows the same stored
        // field as Text8 (ending 039), overwriting the value loaded above.
        if (Cb4.IsChecked.Value)
          Text70.IsEnabled = true;
        else
        {
          Text70.IsEnabled = false;
          setField(Text70, 774100039);
        }
        // Text71 = round(Text70 × 50). Example: Text70 10000 gives 500000.
        dummy = CTMath.RoundDecimals(0, getField(Text70) * lb50);
        Text71.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        // Takes the smaller of (stored field ending 019 + Text40) and Text71. Example: 200000 +
        // 50000 = 250000 against 500000 gives 250000.
        dummy = CTMath.MinValue(getField(774100019) + getField(Text40), getField(Text71));

        // The result is shown only when Cb3 is ticked. Otherwise Text39 gets the literal "0", not
        // a blank.
        if (Cb3.IsChecked.Value)
          Text39.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        else
          Text39.Text = "0";

        // Stores the company name under the id ending 900. The guide's name box takes precedence
        // over the active company's Namn, in the same order Open uses for Mult.
        if (WinSkattMain.Instance.GuideFaab != null)
          WinSkattMain.Instance.AnyForm.SetField(774100900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
        else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
          WinSkattMain.Instance.AnyForm.SetField(774100900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

        ((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "20";
      }
      else if (KalenderAr == 2014)
      {
        // 2014 block, ids 774105xxx. Unlike 2013, it also sets the basBelopp label text.
        basBelopp.Text = "Lönekrav alternativ 1 = 9.6 inkomstbasbelopp";

        Cb1.IsChecked = getField(774105150) == 1;
        Cb2.IsChecked = getField(774105151) == 1;
        Cb3.IsChecked = getField(774105003) == 1;
        Cb4.IsChecked = getField(774105004) == 1;

        setXField(Text7, 774105152);
        setField(Text15, 774105053);

        setField(Text16, 774105009);
        setField(Text17, 774105010);
        setField(Text8, 774105039);
        setField(Text1, 774105001);
        setField(Text12, 774105007);
        double dummy = getField(Text1) + getField(Text12);
        Text13.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        double forskAv = getField(Text13);

        // The fixed figure shown for 2014.
        Value_1.Text = 341400.ToString();
        Value_5.Text = Text13.Text;

        setField(Text9, 774105040);
        setField(Text11, 774105041);

        // Indikationslampa
        if (forskAv > 0)
        {
          if (getField(Text8) < CTMath.MinValue(getField(Text9), getField(Text11)))
            Text8.BorderBrush = System.Windows.Media.Brushes.OrangeRed;
          else
            Text8.BorderBrush = System.Windows.Media.Brushes.LightGreen;
        }

        setField(Text14, Text1);

        setField(Text16, 774105009);
        setField(Text17, 774105010);
        setField(Text18, 774105011);
        setField(Text2, 774105002);
        double lb50 = 50.00;
        setField(Value_2, 774105054);
        dummy = CTMath.RoundDecimals(0, getField(Value_2) * (lb50 / 100));
        Text25.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        setField(Text20, Text25);
        setField(Text21, 774105015);
        setField(Text22, 774105016);
        setField(Text23, 774105017);

        // The same gate and formula as in 2013, applied to the 2014 fields.
        if (Cb3.IsChecked.Value && getField(Text22) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)));
            Text23.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        Text40.Text = "";

        if (Cb3.IsChecked.Value && getField(774105137) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(774105135) * (getField(774105136) / getField(774105137)));
            Text40.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        setField(774105138, Text40);

        // The Cb4 rule again: when Cb4 is unticked, Text70 mirrors the id ending 039.
        setField(Text70, 774105070);

        if (Cb4.IsChecked.Value)
          Text70.IsEnabled = true;
        else
        {
          Text70.IsEnabled = false;
          setField(Text70, 774105039);
        }
        dummy = CTMath.RoundDecimals(0, getField(Text70) * lb50);
        Text71.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        dummy = CTMath.MinValue(getField(774105019) + getField(Text40), getField(Text71));

        if (Cb3.IsChecked.Value)
          Text39.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        else
          Text39.Text = "0";

        if (WinSkattMain.Instance.GuideFaab != null)
          WinSkattMain.Instance.AnyForm.SetField(774105900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
        else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
          WinSkattMain.Instance.AnyForm.SetField(774105900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

        ((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "21";
      }
      else if (KalenderAr == 2015)
      {
        // 2015 block, ids 774110xxx.
        basBelopp.Text = "Lönekrav alternativ 1 = 9.6 inkomstbasbelopp";

        Cb1.IsChecked = getField(774110150) == 1;
        Cb2.IsChecked = getField(774110151) == 1;
        Cb3.IsChecked = getField(774110003) == 1;
        Cb4.IsChecked = getField(774110004) == 1;

        setXField(Text7, 774110152);
        setField(Text15, 774110053);

        setField(Text16, 774110009);
        setField(Text17, 774110010);
        setField(Text8, 774110039);
        setField(Text1, 774110001);
        setField(Text12, 774110007);
        double dummy = getField(Text1) + getField(Text12);
        Text13.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        double forskAv = getField(Text13);

        // The fixed figure shown for 2015.
        Value_1.Text = 348600.ToString();
        Value_5.Text = Text13.Text;

        setField(Text9, 774110040);
        setField(Text11, 774110041);

        // Indikationslampa
        if (forskAv > 0)
        {
          if (getField(Text8) < CTMath.MinValue(getField(Text9), getField(Text11)))
            Text8.BorderBrush = System.Windows.Media.Brushes.OrangeRed;
          else
            Text8.BorderBrush = System.Windows.Media.Brushes.LightGreen;
        }

        setField(Text14, Text1);

        setField(Text16, 774110009);
        setField(Text17, 774110010);
        setField(Text18, 774110011);
        setField(Text2, 774110002);
        double lb50 = 50.00;
        setField(Value_2, 774110054);
        dummy = CTMath.RoundDecimals(0, getField(Value_2) * (lb50 / 100));
        Text25.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        setField(Text20, Text25);
        setField(Text21, 774110015);
        setField(Text22, 774110016);
        setField(Text23, 774110017);

        // The same Text23 gate; Text22 = 0 leaves the stored Text23 value in place.
        if (Cb3.IsChecked.Value && getField(Text22) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)));
            Text23.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        Text40.Text = "";

        if (Cb3.IsChecked.Value && getField(774110137) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(774110135) * (getField(774110136) / getField(774110137)));
            Text40.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        setField(774110138, Text40);

        setField(Text70, 774110070);

        if (Cb4.IsChecked.Value)
          Text70.IsEnabled = true;
        else
        {
          Text70.IsEnabled = false;
          setField(Text70, 774110039);
        }
        dummy = CTMath.RoundDecimals(0, getField(Text70) * lb50);
        Text71.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        dummy = CTMath.MinValue(getField(774110019) + getField(Text40), getField(Text71));

        if (Cb3.IsChecked.Value)
          Text39.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        else
          Text39.Text = "0";

        if (WinSkattMain.Instance.GuideFaab != null)
          WinSkattMain.Instance.AnyForm.SetField(774110900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
        else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
          WinSkattMain.Instance.AnyForm.SetField(774110900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

        ((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "22";
      }
      else if (KalenderAr == 2016)
      {
        // 2016 block, ids 774115xxx.
        basBelopp.Text = "Lönekrav alternativ 1 = 9.6 inkomstbasbelopp";

        Cb1.IsChecked = getField(774115150) == 1;
        Cb2.IsChecked = getField(774115151) == 1;
        Cb3.IsChecked = getField(774115003) == 1;
        Cb4.IsChecked = getField(774115004) == 1;

        setXField(Text7, 774115152);
        setField(Text15, 774115053);

        setField(Text16, 774115009);
        setField(Text17, 774115010);
        setField(Text8, 774115039);
        setField(Text1, 774115001);
        setField(Text12, 774115007);
        double dummy = getField(Text1) + getField(Text12);
        Text13.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        double forskAv = getField(Text13);

        // The fixed figure shown for 2016.
        Value_1.Text = 355800.ToString();
        Value_5.Text = Text13.Text;

        setField(Text9, 774115040);
        setField(Text11, 774115041);

        // Indikationslampa
        if (forskAv > 0)
        {
          if (getField(Text8) < CTMath.MinValue(getField(Text9), getField(Text11)))
            Text8.BorderBrush = System.Windows.Media.Brushes.OrangeRed;
          else
            Text8.BorderBrush = System.Windows.Media.Brushes.LightGreen;
        }

        setField(Text14, Text1);

        setField(Text16, 774115009);
        setField(Text17, 774115010);
        setField(Text18, 774115011);
        setField(Text2, 774115002);
        double lb50 = 50.00;
        setField(Value_2, 774115054);
        dummy = CTMath.RoundDecimals(0, getField(Value_2) * (lb50 / 100));
        Text25.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        setField(Text20, Text25);
        setField(Text21, 774115015);
        setField(Text22, 774115016);
        setField(Text23, 774115017);

        if (Cb3.IsChecked.Value && getField(Text22) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)));
            Text23.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        Text40.Text = "";

        if (Cb3.IsChecked.Value && getField(774115137) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            // The Text40 result for 2016, computed from the stored fields ending 135–137.
            dummy = CTMath.RoundDecimals(0, getField(774115135) * (getField(774115136) / getField(774115137)));
            Text40.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        setField(774115138, Text40);

        setField(Text70, 774115070);

        if (Cb4.IsChecked.Value)
          Text70.IsEnabled = true;
        else
        {
          Text70.IsEnabled = false;
          setField(Text70, 774115039);
        }
        dummy = CTMath.RoundDecimals(0, getField(Text70) * lb50);
        Text71.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        dummy = CTMath.MinValue(getField(774115019) + getField(Text40), getField(Text71));

        if (Cb3.IsChecked.Value)
          Text39.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        else
          Text39.Text = "0";

        if (WinSkattMain.Instance.GuideFaab != null)
          WinSkattMain.Instance.AnyForm.SetField(774115900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
        else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
          WinSkattMain.Instance.AnyForm.SetField(774115900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

        ((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "23";
      }
      else if (KalenderAr == 2017)
      {
        // 2017 block, ids 774120xxx. This is the only year with the simulation button.
        basBelopp.Text = "Lönekrav alternativ 1 = 9.6 inkomstbasbelopp";

        Cb1.IsChecked = getField(774120150) == 1;
        Cb2.IsChecked = getField(774120151) == 1;
        Cb3.IsChecked = getField(774120003) == 1;
        Cb4.IsChecked = getField(774120004) == 1;

        setXField(Text7, 774120152);
        setField(Text15, 774120053);

        setField(Text16, 774120009);
        setField(Text17, 774120010);
        setField(Text8, 774120039);
        setField(Text1, 774120001);
        setField(Text12, 774120007);
        double dummy = getField(Text1) + getField(Text12);
        Text13.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        double forskAv = getField(Text13);

        // The fixed figure shown for 2017.
        Value_1.Text = 369000.ToString();
        Value_5.Text = Text13.Text;

        setField(Text9, 774120040);
        setField(Text11, 774120041);

        // Indikationslampa
        if (forskAv > 0)
        {
          if (getField(Text8) < CTMath.MinValue(getField(Text9), getField(Text11)))
            Text8.BorderBrush = System.Windows.Media.Brushes.OrangeRed;
          else
            Text8.BorderBrush = System.Windows.Media.Brushes.LightGreen;
        }

        setField(Text14, Text1);

        setField(Text16, 774120009);
        setField(Text17, 774120010);
        setField(Text18, 774120011);
        setField(Text2, 774120002);
        double lb50 = 50.00;
        setField(Value_2, 774120054);
        dummy = CTMath.RoundDecimals(0, getField(Value_2) * (lb50 / 100));
        Text25.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        setField(Text20, Text25);
        setField(Text21, 774120015);
        setField(Text22, 774120016);
        setField(Text23, 774120017);

        if (Cb3.IsChecked.Value && getField(Text22) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(Text20) * (getField(Text21) / getField(Text22)));
            Text23.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        Text40.Text = "";

        if (Cb3.IsChecked.Value && getField(774120137) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(774120135) * (getField(774120136) / getField(774120137)));
            Text40.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        setField(774120138, Text40);

        setField(Text70, 774120070);

        if (Cb4.IsChecked.Value)
          Text70.IsEnabled = true;
        else
        {
          Text70.IsEnabled = false;
          setField(Text70, 774120039);
        }
        dummy = CTMath.RoundDecimals(0, getField(Text70) * lb50);
        Text71.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        // The Text39 minimum for 2017, shown only when Cb3 is ticked.
        dummy = CTMath.MinValue(getField(774120019) + getField(Text40), getField(Text71));

        if (Cb3.IsChecked.Value)
          Text39.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        else
          Text39.Text = "0";

        if (WinSkattMain.Instance.GuideFaab != null)
          WinSkattMain.Instance.AnyForm.SetField(774120900, WinSkattMain.Instance.GuideFaab.tb_Name.Text, Mult);
        else if (WinSkattMain.Instance.ActiveForetagFAAB != null)
          WinSkattMain.Instance.AnyForm.SetField(774120900, WinSkattMain.Instance.ActiveForetagFAAB.Namn, Mult);

        ((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).LonPageToPrint = "24";
      }
    }

    //----------------------------------
    private void PostProcessDialog()
    //----------------------------------
    {
      // Writes the checkboxes as 1 or 0 and sixteen boxes back for the current year. Text13,
      // Text14, Text20, Text39 and Text71 are display-only and are not saved, and Text40 is saved
      // by PreProcessDialog instead. Any other year writes nothing.
      if (KalenderAr == 2013)
      {
        WinSkattMain.Instance.AnyForm.SetField(774100150, Cb1.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774100151, Cb2.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774100003, Cb3.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774100004, Cb4.IsChecked.Value ? 1 : 0, Mult);

        // Text7 is saved from its raw text, just as it was shown.
        setField(774100152, Text7);
        setField(774100001, Text1);
        setField(774100002, Text2);
        setField(774100039, Text8);
        setField(774100040, Text9);
        setField(774100041, Text11);
        setField(774100007, Text12);
        setField(774100009, Text16);
        setField(774100010, Text17);
        setField(774100011, Text18);
        // Text25 is computed rather than loaded, and its result is stored under the id ending 014.
        setField(774100014, Text25);
        setField(774100015, Text21);
        setField(774100016, Text22);
        // Text23 is saved whether it was recomputed or only reloaded.
        setField(774100017, Text23);
        setField(774100053, Text15);
        // When Cb4 is unticked, Text70 holds the value ending 039, so that value is copied into
        // the field ending 070.
        setField(774100070, Text70);
      }
      else if (KalenderAr == 2014)
      {
        // The 2014 save, with the same set of fields shifted to 774105xxx.
        WinSkattMain.Instance.AnyForm.SetField(774105150, Cb1.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774105151, Cb2.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774105003, Cb3.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774105004, Cb4.IsChecked.Value ? 1 : 0, Mult);

        setField(774105152, Text7);
        setField(774105001, Text1);
        setField(774105002, Text2);
        setField(774105039, Text8);
        setField(774105040, Text9);
        setField(774105041, Text11);
        setField(774105007, Text12);
        setField(774105009, Text16);
        setField(774105010, Text17);
        setField(774105011, Text18);
        setField(774105014, Text25);
        setField(774105015, Text21);
        setField(774105016, Text22);
        setField(774105017, Text23);
        setField(774105053, Text15);
        setField(774105070, Text70);
      }
      else if (KalenderAr == 2015)
      {
        // The 2015 save, fields 774110xxx.
        WinSkattMain.Instance.AnyForm.SetField(774110150, Cb1.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774110151, Cb2.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774110003, Cb3.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774110004, Cb4.IsChecked.Value ? 1 : 0, Mult);

        setField(774110152, Text7);
        setField(774110001, Text1);
        setField(774110002, Text2);
        setField(774110039, Text8);
        setField(774110040, Text9);
        setField(774110041, Text11);
        setField(774110007, Text12);
        setField(774110009, Text16);
        setField(774110010, Text17);
        setField(774110011, Text18);
        setField(774110014, Text25);
        setField(774110015, Text21);
        setField(774110016, Text22);
        setField(774110017, Text23);
        setField(774110053, Text15);
        setField(774110070, Text70);
      }
      else if (KalenderAr == 2016)
      {
        // The 2016 save, fields 774115xxx.
        WinSkattMain.Instance.AnyForm.SetField(774115150, Cb1.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774115151, Cb2.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774115003, Cb3.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774115004, Cb4.IsChecked.Value ? 1 : 0, Mult);

        setField(774115152, Text7);
        setField(774115001, Text1);
        setField(774115002, Text2);
        setField(774115039, Text8);
        setField(774115040, Text9);
        setField(774115041, Text11);
        setField(774115007, Text12);
        setField(774115009, Text16);
        setField(774115010, Text17);
        setField(774115011, Text18);
        setField(774115014, Text25);
        setField(774115015, Text21);
        setField(774115016, Text22);
        setField(774115017, Text23);
        setField(774115053, Text15);
        setField(774115070, Text70);
      }
      else if (KalenderAr == 2017)
      {
        // The 2017 save, fields 774120xxx.
        WinSkattMain.Instance.AnyForm.SetField(774120150, Cb1.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774120151, Cb2.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774120003, Cb3.IsChecked.Value ? 1 : 0, Mult);
        WinSkattMain.Instance.AnyForm.SetField(774120004, Cb4.IsChecked.Value ? 1 : 0, Mult);

        setField(774120152, Text7);
        setField(774120001, Text1);
        setField(774120002, Text2);
        setField(774120039, Text8);
        setField(774120040, Text9);
        setField(774120041, Text11);
        setField(774120007, Text12);
        setField(774120009, Text16);
        setField(774120010, Text17);
        setField(774120011, Text18);
        setField(774120014, Text25);
        setField(774120015, Text21);
        setField(774120016, Text22);
        setField(774120017, Text23);
        setField(774120053, Text15);
        setField(774120070, Text70);
      }
    }

    #region Events

    //---------------------------------------
    private void ProcessField(TextBox tb)
    //---------------------------------------
    {
      // The order matters: controls are stored first, Sum recalculates from the store, and the
      // reload shows the result. Reloading before storing would overwrite the user's edit with the
      // old value.
      PostProcessDialog();
      WinSkattFaab.WinSkattFaab.Sum();
      PreProcessDialog();
    }
    //---------------------------------------------------------------------
    private void ProcessDialog(object sender, RoutedEventArgs e)
    //---------------------------------------------------------------------
    {
      // Only TextBox senders are processed; other senders return without storing anything.
      TextBox tb = sender as TextBox;
      if (tb == null) return;

      ProcessField(tb);

      // After the reload, the caret is placed at the start of a non-empty box. A
      // NullReferenceException from Select marks the event handled instead of propagating.
      if (tb.Text != "")
        try
        { tb.Select(0, 0); }
        catch (NullReferenceException)
        { e.Handled = true; }
    }
    //---------------------------------------------------------
    void TextBox_KeyDown(object sender, KeyEventArgs e)
    //---------------------------------------------------------
    {
      // Key handling applies only to textboxes.
      if (!(sender is TextBox)) return;
      switch (e.Key)
      {
        // Return moves focus to the next control in LayoutRoot, and Up and Down use the limited
        // navigation backwards or forwards. Setting Handled stops the box from acting on the key
        // itself; other keys pass through unchanged.
        case Key.Return: { GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children); e.Handled = true; } break;
        case Key.Up: { GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous); e.Handled = true; } break;
        case Key.Down: { GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children); e.Handled = true; } break;
      }
    }
    //---------------------------------------------------------
    private void Ok(object sender, RoutedEventArgs e)
    //---------------------------------------------------------
    {
      // Stores the current controls before closing. Sum is not called here; values committed
      // through ProcessField or Cb_Click were already summed then.
      PostProcessDialog();

      // Only this path clears Cancel, which marks the dialog as accepted once Open returns.
      Cancel = false;
      Close();
    }
    //--------------------------------------------------------------
    private void Avbryt(object sender, RoutedEventArgs e)
    //--------------------------------------------------------------
    {
      // Only sets the flag and closes. Values already stored by ProcessField, Cb_Click or the
      // reload in PreProcessDialog remain in the store.
      Cancel = true;
      Close();
    }
    //--------------------------------------------------------------
    private void Print(object sender, RoutedEventArgs e)
    //--------------------------------------------------------------
    {
      // Builds a one-element list holding form 774 for the current Mult and hands it to the shared
      // print routine, then empties the list.
      System.Collections.Generic.List<CoreFormModel.Form> formList = new System.Collections.Generic.List<CoreFormModel.Form>();
      CoreFormModel.Form form = WinSkattMain.Instance.FormModel.GetForm(774, Mult);
      formList.Add(form);

      WinSkattMain.Instance.Print(formList, true, true, false);

      formList.Clear();
    }
    //--------------------------------------------------------------
    private void ShowSimulering(object sender, RoutedEventArgs e)
    //--------------------------------------------------------------
    {
      // Opens the simulation dialog for the same year and reloads the controls only when it
      // reports UseSimulated; otherwise they stay as they were.
      FAAB48Simulering.Open(KalenderAr);

      if (FAAB48Simulering.UseSimulated)
        PreProcessDialog();
    }
    //--------------------------------------------------------------
    private void ShowAktieLone(object sender, RoutedEventArgs e)
    //--------------------------------------------------------------
    {
      // Opens the share-based sub-dialog for the same year and stops here if that dialog was
      // cancelled.
      FAAB48ALoneunderlag.Open(KalenderAr);

      if (FAAB48ALoneunderlag.Cancel) return;

      // Uppdatera ALU

      if (KalenderAr == 2013)
      {
        // Recomputes only Text40, Text70, Text71 and Text39, with the same formulas as the end of
        // PreProcessDialog and a literal 50 as the factor. Other boxes are not reloaded and Sum is
        // not run.
        double dummy = 0;
        Text40.Text = "";

        if (Cb3.IsChecked.Value && getField(774100137) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(774100135) * (getField(774100136) / getField(774100137)));
            Text40.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        // As in PreProcessDialog, Text40 goes to the store immediately.
        setField(774100138, Text40);

        setField(Text70, 774100070);
        if (Cb4.IsChecked.Value)
          Text70.IsEnabled = true;
        else
        {
          Text70.IsEnabled = false;
          setField(Text70, 774100039);
        }
        dummy = CTMath.RoundDecimals(0, getField(Text70) * 50);
        Text71.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        dummy = CTMath.MinValue(getField(774100019) + getField(Text40), getField(Text71));

        if (Cb3.IsChecked.Value)
          Text39.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        else
          Text39.Text = "0";
      }
      else if (KalenderAr == 2014)
      {
        // The 2014 recomputation, fields 774105xxx.
        double dummy = 0;
        Text40.Text = "";

        if (Cb3.IsChecked.Value && getField(774105137) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(774105135) * (getField(774105136) / getField(774105137)));
            Text40.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        setField(774105138, Text40);

        setField(Text70, 774105070);
        if (Cb4.IsChecked.Value)
          Text70.IsEnabled = true;
        else
        {
          Text70.IsEnabled = false;
          setField(Text70, 774105039);
        }
        dummy = CTMath.RoundDecimals(0, getField(Text70) * 50);
        Text71.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        dummy = CTMath.MinValue(getField(774105019) + getField(Text40), getField(Text71));

        if (Cb3.IsChecked.Value)
          Text39.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        else
          Text39.Text = "0";
      }
      else if (KalenderAr == 2015)
      {
        // The 2015 recomputation, fields 774110xxx.
        double dummy = 0;
        Text40.Text = "";

        if (Cb3.IsChecked.Value && getField(774110137) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(774110135) * (getField(774110136) / getField(774110137)));
            Text40.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        setField(774110138, Text40);

        setField(Text70, 774110070);
        if (Cb4.IsChecked.Value)
          Text70.IsEnabled = true;
        else
        {
          Text70.IsEnabled = false;
          setField(Text70, 774110039);
        }
        dummy = CTMath.RoundDecimals(0, getField(Text70) * 50);
        Text71.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        dummy = CTMath.MinValue(getField(774110019) + getField(Text40), getField(Text71));

        if (Cb3.IsChecked.Value)
          Text39.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        else
          Text39.Text = "0";
      }
      else if (KalenderAr == 2016)
      {
        // The 2016 recomputation, fields 774115xxx.
        double dummy = 0;
        Text40.Text = "";

        if (Cb3.IsChecked.Value && getField(774115137) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(774115135) * (getField(774115136) / getField(774115137)));
            Text40.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        setField(774115138, Text40);

        setField(Text70, 774115070);
        if (Cb4.IsChecked.Value)
          Text70.IsEnabled = true;
        else
        {
          Text70.IsEnabled = false;
          setField(Text70, 774115039);
        }
        dummy = CTMath.RoundDecimals(0, getField(Text70) * 50);
        Text71.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        dummy = CTMath.MinValue(getField(774115019) + getField(Text40), getField(Text71));

        if (Cb3.IsChecked.Value)
          Text39.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        else
          Text39.Text = "0";
      }
      else if (KalenderAr == 2017)
      {
        // The 2017 recomputation, fields 774120xxx.
        double dummy = 0;
        Text40.Text = "";

        if (Cb3.IsChecked.Value && getField(774120137) != 0)
          if (getField(Text8) >= CTMath.MinValue(getField(Text9), getField(Text11)) || Cb1.IsChecked.Value)
          {
            dummy = CTMath.RoundDecimals(0, getField(774120135) * (getField(774120136) / getField(774120137)));
            Text40.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
          }

        setField(774120138, Text40);

        setField(Text70, 774120070);
        if (Cb4.IsChecked.Value)
          Text70.IsEnabled = true;
        else
        {
          Text70.IsEnabled = false;
          setField(Text70, 774120039);
        }
        dummy = CTMath.RoundDecimals(0, getField(Text70) * 50);
        Text71.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));

        dummy = CTMath.MinValue(getField(774120019) + getField(Text40), getField(Text71));

        if (Cb3.IsChecked.Value)
          Text39.Text = (dummy.ToString() == "0" ? "" : FormatString.ThousandSeparator(dummy.ToString()));
        else
          Text39.Text = "0";
      }
    }

    #endregion

    //------------------------------------------------------
    private void Cb_Click(object sender, RoutedEventArgs e)
    //------------------------------------------------------
    {
      CheckBox cb = sender as CheckBox;

      // Cb1 and Cb2 exclude each other: ticking one unticks the other, while unticking leaves the
      // other unchanged. Cb3 and Cb4 are not coupled.
      if (cb.Name == "Cb1")
      {
        if (Cb1.IsChecked.Value)
          Cb2.IsChecked = false;
      }
      else if (cb.Name == "Cb2")
      {
        if (Cb2.IsChecked.Value)
          Cb1.IsChecked = false;
      }

      // Runs the same store, Sum and reload cycle as ProcessField, so derived boxes follow the new
      // state; for example, unticking Cb3 turns Text39 into "0".
      PostProcessDialog();
      WinSkattFaab.WinSkattFaab.Sum();
      PreProcessDialog();
    }
  }
}
