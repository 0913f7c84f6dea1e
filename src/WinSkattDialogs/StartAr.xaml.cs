/*
 * Lets the user pick the first year of the yearly worksheet and saves it in the app data: to
 * StartYearBR when the active form is P_BR, otherwise to StartYearBJA. Open fills the list before
 * showing the dialog. Afterwards, Cancel tells the caller whether a year was saved.
 */
using System.Windows;

using CoreSharedResources.Dialogs;
using WinSkattInfo;
using WinSkattMainClass;

namespace WinSkattDialogs
{
  /// <summary>
  /// Asks for the first year shown on the yearly worksheets P_BR and P_BJA (1995 to 2017, the
  /// years their pages cover) and stores it in AppData.StartYearBR or StartYearBJA, by the active
  /// worksheet.
  /// </summary>
  public partial class StartAr : Window
  {
    /// <summary>
    /// This is static. The constructor resets it to true and only Ok sets it to false, so the
    /// caller reads it after Open returns.
    /// </summary>
    public static bool Cancel = true;

    public StartAr()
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

    public static void Open()
    {
      StartAr win = new StartAr();
      win.Initialize();
      win.ShowDialog();
    }

    private static bool IsBR
    {
      get { return WinSkattMain.Instance.ActiveForm is global::P_BR; }
    }

    private void Initialize()
    {
      // Adds 23 entries, 1995 to 2017, as strings, so a stored year string can match an item.
      for (int year = 1995; year <= 2017; year++)
        cBoxAr.Items.Add(year.ToString());
      WinSkattAppData appData = (WinSkattAppData)WinSkattMain.Instance.AppData;
      string stored = IsBR ? appData.StartYearBR : appData.StartYearBJA;
      // An empty stored value selects 1995.
      cBoxAr.SelectedItem = stored.Length != 0 ? stored : "1995";
      cBoxAr.Focus();
    }

    private void Ok(object sender, RoutedEventArgs e)
    {
      // With nothing selected, the dialog stays open and nothing is stored.
      if (cBoxAr.SelectedItem == null)
        return;
      WinSkattAppData appData = (WinSkattAppData)WinSkattMain.Instance.AppData;
      if (IsBR)
        appData.StartYearBR = cBoxAr.SelectedItem.ToString();
      else
        appData.StartYearBJA = cBoxAr.SelectedItem.ToString();
      Cancel = false;
      this.Close();
    }

    private void Avbryt(object sender, RoutedEventArgs e)
    {
      Cancel = true;
      this.Close();
    }
  }
}
