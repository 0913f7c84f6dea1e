/*
 * Asks, through the ny choice, whether an SRU import should create something new. The answer goes
 * into two static flags, which the caller reads after Open returns, because ShowDialog blocks
 * until the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CoreSharedResources.Dialogs;

namespace WinSkattDialogs
{
    public partial class ImportSRUChoose : Window
    {
        //True if chosed new
        public static bool createNew = true;
        /// <summary>
        /// Cancel starts true and is set back to true in every constructor, so closing the window
        /// any way other than OK leaves it true.
        /// </summary>
        public static bool Cancel = true;

        public ImportSRUChoose()
        {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            Cancel = true;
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
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        public static void Open()
        {
            ImportSRUChoose dialog = new ImportSRUChoose();
            dialog.ShowDialog();
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            //Avbryt
            Cancel = true;
            Close();
        }

        /// <summary>
        /// createNew is set only here and is not reset when the dialog opens, so after a cancel it
        /// still holds the choice from the last OK.
        /// </summary>
        private void OK(object sender, RoutedEventArgs e)
        {
            //Skapa ny
            if(ny.IsChecked == true)
                createNew = true;
            else
                createNew = false;

            Cancel = false;
            Close();
        }


    }
}
