/*
 * Modal About box showing ApplicationInfo.PROGRAM_NAME, owned by the main window or the last
 * window it owns.
 */
using System;
using System.Windows;
using CoreInfo;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    /// <summary>
    /// Hjälp/Om: the program name and version.
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
            // Paired with Deinitialize in WindowClosed, so each About window is registered with
            // the zoom manager only while it is open.
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        public static void Open()
        {
            new About().ShowDialog();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                this.Owner = WinSkattMain.Instance.MainWindow;
            else
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            // Set in Initialized, so the name is in place before the window is first shown.
            tbProgram.Text = ApplicationInfo.PROGRAM_NAME;
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        private void OKClicked(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
