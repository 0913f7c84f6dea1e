/*
 * Asks whether to open from the cloud service and returns the choice through the static ok and
 * cloud flags. Open ticks useCloud beforehand when the cloud license flag is set, then shows the
 * window modally. Closing without a button sets ok to false. One handler serves both buttons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using static WinSkattDialogs.GeneralDialogFunctions;

namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for OpenFromBS.xaml
    /// </summary>
    public partial class OpenFromBS : System.Windows.Window
    {
        /// <summary>
        /// Open never resets these statics, so a cloud value of true or an ok value of false stays
        /// from an earlier call.
        /// </summary>
        public static bool cloud=false;
        public static bool ok = true;
        private bool buttonUsed = false;

        public OpenFromBS()
        {
            InitializeComponent();
            DialogZoomManager.Instance.Initialize(this);
        }

        #region Standard
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
            return;
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Save our owner
            if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            }
            else
            {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            DialogZoomManager.Instance.Deinitialize(this);
            return;
        }
        #endregion

        public static void Open()
        {
            OpenFromBS ofb = new OpenFromBS();
            if (WinSkattMainClass.WinSkattMain.Instance.LicenseMoln)
            {
                ofb.useCloud.IsChecked = true;
            }
            ofb.ShowDialog();
            if (!ofb.buttonUsed)
                OpenFromBS.ok = false;
            ofb = null;
            return;
        }

        /// <summary>
        /// Marks that a button closed the window. The cancel button sets ok to false, and a ticked
        /// useCloud sets cloud even when cancelling.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            buttonUsed = true;
            //Cancel
            if ((sender as Button).Name == "btnAvbryt")
                OpenFromBS.ok = false;
            // User went with molntjänsten
            if (useCloud.IsChecked == true)
                OpenFromBS.cloud = true;           
            Close();
        }
    }
}
