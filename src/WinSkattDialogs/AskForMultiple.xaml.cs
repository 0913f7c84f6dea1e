/*
 * Shows a modal list of a form's multiples, labelled "Nr 1", "Nr 2" and so on in the order the
 * form yields them, and keeps the chosen multiple number in static state. Open builds the window,
 * fills the list and blocks until it closes; the caller then reads Cancel and GetMultNo, which
 * keep their values until the next Open.
 */
using System.Windows;
using System.Windows.Controls;

using CoreSharedResources.Dialogs;
using WinSkattMainClass;

namespace WinSkattDialogs
{
  /// <summary>
  /// Lets the user pick one of the copies (multiples) of a form; the caller reads Cancel and
  /// GetMultNo after Open returns.
  /// </summary>
  public partial class AskForMultiple : Window
  {
    public static bool Cancel = true;
    private static long multNo = 0;

    public AskForMultiple()
    {
      this.InitializeComponent();
      GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
      // Reset here so a window closed from its title bar, without OK or Avbryt, reports cancelled.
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

    /// <summary>text is the question shown above the list.</summary>
    public static void Open(long formNo, string text)
    {
      AskForMultiple win = new AskForMultiple();
      win.Initialize(formNo, text);
      win.ShowDialog();
    }

    /// <summary>The multiple chosen with OK; 0 when cancelled.</summary>
    public static long GetMultNo()
    {
      return multNo;
    }

    private void Initialize(long formNo, string text)
    {
      // Cleared first so an earlier choice is not returned when this window closes without OK.
      multNo = 0;
      Fraga.Text = text;
      int count = 1;
      // The loop ends when the next multiple number is 0; e.g. multiples 5 and 9 give "Nr 1"
      // tagged 5 and "Nr 2" tagged 9.
      for (long mult = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo); mult != 0; mult = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(formNo, mult))
      {
        ListBoxItem item = new ListBoxItem();
        item.Content = "Nr " + count++;
        item.Tag = mult;
        MultipelList.Items.Add(item);
      }
      // With no multiples nothing is selected, so OK does nothing.
      MultipelList.SelectedIndex = 0;
      MultipelList.Focus();
    }

    private void Ok(object sender, RoutedEventArgs e)
    {
      ListBoxItem item = MultipelList.SelectedItem as ListBoxItem;
      if (item == null)
        return;
      // The Tag holds the long set in Initialize.
      multNo = (long)item.Tag;
      Cancel = false;
      this.Close();
    }

    private void Avbryt(object sender, RoutedEventArgs e)
    {
      multNo = 0;
      Cancel = true;
      this.Close();
    }
  }
}
