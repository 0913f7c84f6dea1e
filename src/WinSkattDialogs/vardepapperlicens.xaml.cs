/*
 * A Yes/No dialog whose answer the caller reads from OK after it closes. Yes sets OK to true and
 * No sets it to false, and closing it any other way leaves OK false. Its owner is the main
 * window's most recently owned window, or the main window itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WinSkattMainClass;


namespace WinSkattDialogs
{
  /// <summary>
    /// Interaction logic for VardepapperLicens.xaml
  /// </summary>
  public partial class VardepapperLicens : Window
  {
    /// <summary>
    /// Starts false, so a dialog closed without either button counts as No.
    /// </summary>
    public bool OK = false;
    public VardepapperLicens()
    {
      InitializeComponent();
      GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
    }
    //*************************************************
    // WINDOW LOADED
    //*************************************************
    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
      CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
    }

    private void WindowInitialized(object sender, EventArgs e)
    {
      Window mainWindow = WinSkattMain.Instance.MainWindow;
      if (mainWindow.OwnedWindows.Count > 0)
          Owner = mainWindow.OwnedWindows[mainWindow.OwnedWindows.Count - 1];
      else
          Owner = mainWindow;
    }

    private void WindowClosed(object sender, EventArgs e)
    {
      GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
    }
    public void JaClicked(object sender, RoutedEventArgs e)
    {
      OK = true;
      Close();
    }
    
    public void NejClicked(object sender, RoutedEventArgs e)
    {
      OK = false;
      Close();
    }
  }  
}
