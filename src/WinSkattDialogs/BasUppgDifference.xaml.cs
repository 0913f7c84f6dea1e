using System.Collections.Generic;
using System.Data;
using System.Windows;

using CoreSharedResources.Dialogs;
using WinSkattMainClass;

namespace WinSkattDialogs
{
  /// <summary>
  /// Compares the basic information of the open file (form 3) with the client database's BASINFO
  /// and APPDATA rows of the client, over the columns GetFTGInfoFromDataBase copies into form 3,
  /// and can list the differences.
  /// </summary>
  public partial class BasUppgDifference : Window
  {
    private class Difference
    {
      public string Uppgift { get; set; }
      public string Fil { get; set; }
      public string Databas { get; set; }
    }

    private static readonly object[,] basInfoFields =
    {
      { "PersonalNo", 3000004L, "Person-/organisationsnummer" },
      { "Name", 3000005L, "Namn" },
      { "ExtraText8", 3000006L, "c/o" },
      { "StreetAddress", 3000007L, "Adress" },
      { "ZipCode", 3000008L, "Postnummer" },
      { "City", 3000009L, "Postort" },
      { "Country", 3000010L, "Land" },
      { "TelephoneNo", 3000011L, "Telefon" },
      { "TelephoneNoArb", 3000033L, "Telefon arbete" },
      { "CustomNo", 3000012L, "Kundnummer" },
      { "Sate", 3000016L, "Säte" },
    };

    private static readonly object[,] appDataFields =
    {
      { "Rakenskapsar", 3000014L, "Räkenskapsår" },
      { "LfkKod", 3000017L, "LKF-kod" },
      { "Forsamling", 3000018L, "Församling" },
      { "Kommun", 3000019L, "Kommun" },
    };

    public BasUppgDifference()
    {
      this.InitializeComponent();
      GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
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
    /// True when the file and the database differ. A missing row counts as no difference, since
    /// there is nothing to compare with. With showDialog the differences found are listed.
    /// askUpdate is false at every caller: the list is only shown, nothing is copied.
    /// </summary>
    public static bool Open(DataRow basInfoRow, DataRow appRow, bool showDialog, bool askUpdate)
    {
      List<Difference> differences = new List<Difference>();
      Compare(basInfoRow, basInfoFields, differences);
      Compare(appRow, appDataFields, differences);

      if (showDialog && differences.Count != 0)
      {
        BasUppgDifference win = new BasUppgDifference();
        win.DifferenceList.ItemsSource = differences;
        win.ShowDialog();
      }
      return differences.Count != 0;
    }

    private static void Compare(DataRow row, object[,] fields, List<Difference> differences)
    {
      if (row == null)
        return;
      for (int i = 0; i < fields.GetLength(0); i++)
      {
        string column = (string)fields[i, 0];
        if (!row.Table.Columns.Contains(column))
          continue;
        string inDatabase = row[column].ToString().Trim();
        string inFile = WinSkattMain.Instance.AnyForm.GetXField((long)fields[i, 1], 1).Trim();
        if (inDatabase != inFile)
          differences.Add(new Difference { Uppgift = (string)fields[i, 2], Fil = inFile, Databas = inDatabase });
      }
    }

    private void Stang(object sender, RoutedEventArgs e)
    {
      this.Close();
    }
  }
}
