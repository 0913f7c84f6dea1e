/*
 * Fetches the open client's base data from the agency support web service and lists it as label
 * and value pairs. The constructor runs Initialize, so the fetch happens before the window is
 * shown. A null answer shows an error text and leaves the list empty; closing stores nothing.
 */
using System.Collections.Generic;
using System.Windows;

using CoreSharedResources.Dialogs;
using CoreUtilities;
using WinSkattInfo;
using WinSkattMainClass;

namespace WinSkattDialogs
{
  /// <summary>
  /// Shows what the agency support holds on the open client, fetched with the client's program
  /// key (AppData.ClientAPIKey; the caller opens this only when there is one).
  /// </summary>
  public partial class StateBS : Window
  {
    /// <summary>
    /// One row of the list: a Swedish label and the value the service returned for it.
    /// </summary>
    private class Uppgift
    {
      public string Namn { get; set; }
      public string Varde { get; set; }
    }

    public StateBS()
    {
      this.InitializeComponent();
      GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
      // Runs after InitializeComponent, since it fills Meddelande and UppgiftList.
      Initialize();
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

    private void Initialize()
    {
      // The service is queried with the ClientAPIKey held in the open client's app data.
      WebServices.BasuppgifterBS bs = new WebServices().GetBasuppgifterByraStod(((WinSkattAppData)WinSkattMain.Instance.AppData).ClientAPIKey);
      if (bs == null)
      {
        Meddelande.Text = "Uppgifterna kunde inte hämtas från byråstödet.";
        return;
      }
      Meddelande.Text = "Uppgifter i byråstödet för klienten:";
      // Thirteen fixed rows in display order. Each value is shown as the service gave it,
      // including empty or null ones.
      UppgiftList.ItemsSource = new List<Uppgift>
      {
        new Uppgift { Namn = "Namn", Varde = bs.name },
        new Uppgift { Namn = "Person-/organisationsnummer", Varde = bs.corporateIdentity },
        new Uppgift { Namn = "Kundnummer", Varde = bs.customerNumber },
        new Uppgift { Namn = "Adress", Varde = bs.address },
        new Uppgift { Namn = "Postnummer", Varde = bs.zipCode },
        new Uppgift { Namn = "Postort", Varde = bs.city },
        new Uppgift { Namn = "Land", Varde = bs.country },
        new Uppgift { Namn = "Säte", Varde = bs.residence },
        new Uppgift { Namn = "Telefon", Varde = bs.phone },
        new Uppgift { Namn = "Mobil", Varde = bs.cellphone },
        new Uppgift { Namn = "E-post", Varde = bs.email },
        new Uppgift { Namn = "Firmatecknare", Varde = bs.signatory },
        new Uppgift { Namn = "Arkiverad", Varde = bs.archived },
      };
    }

    private void Stang(object sender, RoutedEventArgs e)
    {
      this.Close();
    }
  }
}
