/*
 * Collects up to three search terms (municipality, parish and LKF code) in a modal dialog and
 * returns them through static fields read after Open returns. Initialize fills the boxes from the
 * previous values, so reopening shows the last search. Ok stores the texts and sets x to the
 * number of non-empty terms. Avbryt clears the terms and x, so the next opening starts blank.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using CoreSharedResources.Dialogs;
using WinSkattMainClass;

namespace WinSkattDialogs
{
  public partial class SokKommunSkatt : Window
  {
    public static bool Cancel = true;
    public static string Kommun = "";
    public static string Forsamling = "";
    public static string LKFkod = "";
    /// <summary>
    /// The number of non-empty terms from the last Ok; it is zeroed in Initialize and Avbryt.
    /// </summary>
    public static int x = 0;

    public SokKommunSkatt()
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
      SokKommunSkatt win = new SokKommunSkatt();
      win.Initialize();
      win.ShowDialog();
    }

    private void Initialize()
    {
      SokKommun.Focus();
      SokKommun.Text = Kommun;
      SokForsamling.Text = Forsamling;
      SokLKFkod.Text = LKFkod;
      x = 0;
    }

    private void TextBox_KeyDown(object sender, KeyEventArgs e)
    {
      // Only key events from text boxes are handled.
      if (sender is TextBox == false)
        return;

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
        default:
          break;
      }
    }

    private void Ok(object sender, RoutedEventArgs e)
    {
      Kommun = SokKommun.Text;
      Forsamling = SokForsamling.Text;
      LKFkod = SokLKFkod.Text;

      // Starts from the zero set in Initialize; for example, Kommun and LKFkod filled with
      // Forsamling empty gives x = 2.
      if (Kommun.Length > 0)
        x++;
      if (Forsamling.Length > 0)
        x++;
      if (LKFkod.Length > 0)
        x++;

      Cancel = false;
      this.Close();
    }

    private void Avbryt(object sender, RoutedEventArgs e)
    {
      x = 0;
      Kommun = "";
      Forsamling = "";
      LKFkod = "";
      Cancel = true;
      this.Close();
    }
  }
}
