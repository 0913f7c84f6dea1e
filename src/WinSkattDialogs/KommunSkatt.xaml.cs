using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;

using CoreSharedResources.Dialogs;
using WinSkattMainClass;

namespace WinSkattDialogs
{
  /// <summary>
  /// The municipality table: one row per parish with its LKF code and rates, read from
  /// Resources\Textfiles\KommunSkatt.txt (KommunSkattNextYear.txt for the next income year). Each
  /// line holds six fields separated by "¤": LKF code, municipality, parish, total rate (municipal
  /// and county tax with the church and burial fees included), church fee and burial fee, e.g.
  /// "068002¤JÖNKÖPING¤JÖNKÖPINGS KRISTINA-LJUNGAR¤35,14¤1,01¤0,26". Lines with fewer fields are
  /// skipped.
  /// </summary>
  public partial class KommunSkatt : Window
  {
    /// <summary>
    /// Results are static so the caller reads them after Open or SearchDataTable returns; the
    /// rates are text as in the table and the callers take the municipal part as Skattesats minus
    /// KyrkoAvgift minus Begravningsavgift.
    /// </summary>
    public static bool Cancel = true;
    public static string Kommun = "";
    public static string Forsamling = "";
    public static string LKFkod = "";
    public static string Skattesats = "";
    public static string KyrkoAvgift = "";
    public static string Begravningsavgift = "";

    private static readonly string[] colName = { "LKFkod", "Kommun", "Forsamling", "Skattesats", "KyrkoAvgift", "Begravningsavgift" };

    /// <summary>
    /// Set while the list scrolls and cleared on selection change, so a double-click on the
    /// scrollbar does not count as OK.
    /// </summary>
    private bool IsScrolling;
    private bool nextYear;

    public KommunSkatt()
    {
      this.InitializeComponent();
      GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
      Cancel = true;
    }

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
      CoreDialogFunctions.DialogInitializeManager.Add(this);
    }

    void WindowInitialized(object sender, System.EventArgs e)
    {
      if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
        this.Owner = WinSkattMain.Instance.MainWindow;
      else
        this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
    }

    void WindowClosed(object sender, System.EventArgs e)
    {
      GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
    }

    /// <summary>
    /// Modal: lists the table of the year (nextYear picks the next income year's table), showing
    /// first the rows of the municipality <paramref name="kommun"/> when one is given. Cancel,
    /// and on OK the chosen row's values, can be read when it returns.
    /// </summary>
    public static void Open(bool nextYear, string kommun)
    {
      KommunSkatt win = new KommunSkatt();
      win.nextYear = nextYear;
      win.Initialize(kommun);
      win.ShowDialog();
    }

    private void Initialize(string kommun)
    {
      KommunList.DataContext = LoadTable(nextYear);
      Filter(kommun, "", "");
      KommunList.Focus();
    }

    /// <summary>
    /// Looks up the first row whose used, non-empty terms all equal the row's (case ignored) and
    /// puts its values in the static fields. Without a match, or without any term to look up,
    /// the terms given are kept as the result, the rates are cleared and false is returned.
    /// </summary>
    public static bool SearchDataTable(string kommun, string forsamling, string lkf, bool useLkf, bool useKommun = false, bool useForsamling = false, bool nextYear = false)
    {
      string[] terms = { useLkf ? lkf.Trim() : "", useKommun ? kommun.Trim() : "", useForsamling ? forsamling.Trim() : "" };
      if (terms[0].Length + terms[1].Length + terms[2].Length != 0)
      {
        foreach (DataRow row in LoadTable(nextYear).Rows)
        {
          if (Matches(row, terms, true))
          {
            SetResult(row);
            return true;
          }
        }
      }
      LKFkod = lkf;
      Kommun = kommun;
      Forsamling = forsamling;
      Skattesats = "";
      KyrkoAvgift = "";
      Begravningsavgift = "";
      return false;
    }

    /// <summary>
    /// terms holds LKF code, municipality and parish in that order; an empty term matches every
    /// row. exact false lets a term match the start of the value, as in the search dialog.
    /// </summary>
    private static bool Matches(DataRow row, string[] terms, bool exact)
    {
      for (int i = 0; i < terms.Length; i++)
      {
        if (terms[i].Length == 0)
          continue;
        string value = row[i].ToString();
        if (exact ? !value.Equals(terms[i], StringComparison.CurrentCultureIgnoreCase)
                  : !value.StartsWith(terms[i], StringComparison.CurrentCultureIgnoreCase))
          return false;
      }
      return true;
    }

    private static void SetResult(DataRow row)
    {
      LKFkod = row[0].ToString();
      Kommun = row[1].ToString();
      Forsamling = row[2].ToString();
      Skattesats = row[3].ToString();
      KyrkoAvgift = row[4].ToString();
      Begravningsavgift = row[5].ToString();
    }

    private static DataTable LoadTable(bool nextYear)
    {
      DataTable dt = new DataTable("KommunSkatt");
      foreach (string name in colName)
        dt.Columns.Add(name, typeof(string));

      string path = WinSkattMain.Instance.ApplicationPath + "\\Resources\\Textfiles\\" + (nextYear ? "KommunSkattNextYear" : "KommunSkatt") + ".txt";
      try
      {
        using (TextReader tr = new StreamReader(path, true))
        {
          string line;
          while ((line = tr.ReadLine()) != null)
          {
            string[] words = line.Split('¤');
            if (words.Length < colName.Length)
              continue;
            DataRow row = dt.NewRow();
            for (int i = 0; i < colName.Length; i++)
              row[i] = words[i].Trim();
            dt.Rows.Add(row);
          }
        }
      }
      catch (IOException ioe)
      {
        // Without the table every lookup fails and the list is empty; the message tells why.
        QuickMessage.Show(ioe.Message);
      }
      dt.AcceptChanges();
      return dt;
    }

    /// <summary>
    /// Shows the rows whose values start with the given terms; all terms empty shows every row.
    /// </summary>
    private void Filter(string kommun, string forsamling, string lkf)
    {
      DataTable dt = KommunList.DataContext as DataTable;
      DataTable shown = dt.Clone();
      string[] terms = { lkf.Trim(), kommun.Trim(), forsamling.Trim() };
      foreach (DataRow row in dt.Rows)
        if (Matches(row, terms, false))
          shown.ImportRow(row);
      KommunList.ItemsSource = shown.DefaultView;
      if (shown.Rows.Count != 0)
        KommunList.SelectedIndex = 0;
    }

    private void Sok(object sender, RoutedEventArgs e)
    {
      SokKommunSkatt.Open();
      if (!SokKommunSkatt.Cancel)
        Filter(SokKommunSkatt.Kommun, SokKommunSkatt.Forsamling, SokKommunSkatt.LKFkod);
    }

    private void Ok(object sender, RoutedEventArgs e)
    {
      if (IsScrolling)
        if (Button_Ok.IsMouseOver == false)
          return;

      DataRowView drv = KommunList.SelectedItem as DataRowView;
      // OK without a chosen row is the same as Avbryt: the callers would take empty rates.
      if (drv == null)
        return;
      SetResult(drv.Row);
      Cancel = false;
      this.Close();
    }

    private void Avbryt(object sender, RoutedEventArgs e)
    {
      Cancel = true;
      this.Close();
    }

    private void KommunList_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
      this.IsScrolling = true;
    }

    private void KommunList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      this.IsScrolling = false;
    }
  }
}
