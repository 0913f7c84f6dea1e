/*
 * Shows an informational text and closes on OK without saving anything. Open creates the window,
 * Initialize edits the text, and ShowDialog blocks until the window closes. The window is owned by
 * the last window the main window owns, or by the main window itself when it owns none.
 */
using System;
using System.Windows;
using CoreSharedResources.Dialogs;
using static WinSkattDialogs.GeneralDialogFunctions;

namespace WinSkattDialogs
{
    public partial class InfoAboutBegrasningsregeln : Window
    {
        public InfoAboutBegrasningsregeln()
        {
            InitializeComponent();
            DialogZoomManager.Instance.Initialize(this);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            }
            else
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            DialogZoomManager.Instance.Deinitialize(this);
        }

        public static void Open()
        {
            InfoAboutBegrasningsregeln dialog = new InfoAboutBegrasningsregeln();
            dialog.Initialize();
            dialog.ShowDialog();
        }

        private void Initialize()
        {
            // Every occurrence of 2012 in Text1's text becomes 2017 before the dialog is shown,
            // and text that contains no 2012 is left as it is.
            Text1.Text = Text1.Text.Replace("2012", "2017");
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
