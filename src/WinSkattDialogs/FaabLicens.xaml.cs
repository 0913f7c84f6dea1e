/*
 * Asks a yes or no question in a modal window and keeps the answer in the public OK field of the
 * instance. There is no static Open, so the caller builds the window, shows it and reads OK from
 * that same object afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;



namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for FaabLicens.xaml
    /// </summary>
    public partial class FaabLicens : Window
    {
        /// <summary>
        /// False until Ja is clicked; Nej and closing the window any other way both leave it false.
        /// </summary>
        public bool OK;      
        
        public FaabLicens()
        {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                this.Owner = WinSkattMain.Instance.MainWindow;
            else
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        void WindowClosed(object sender, EventArgs e)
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
