/*
 * Asks whether data for the previous year should come from the cloud or from local storage. The
 * answer is kept in static fields that the caller reads after Open returns. Initialize resets them
 * to a cancelled state with the cloud option preselected. Ok copies both radio buttons and clears
 * IsCancel; any other close leaves IsCancel true.
 */
using System;
using System.Windows;
using WinSkattMainClass;

namespace WinSkattDialogs {
    /// <summary>
    /// Interaction logic for CloudPreviousYear.xaml
    /// </summary>
    public partial class CloudPreviousYear : System.Windows.Window {

        /// <summary>
        /// Static, so values remain between calls; Initialize resets all three before each show.
        /// </summary>
        public static Boolean IsCancel = true;
        public static Boolean UseCloud = false;
        public static Boolean USeNormal = false;

        public CloudPreviousYear() {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e) {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e) {

            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0) {
                this.Owner = WinSkattMain.Instance.MainWindow;
            } else {
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, EventArgs e) {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        public static void Open() {
            CloudPreviousYear wnd = new CloudPreviousYear();
            wnd.Initialize();
            wnd.ShowDialog();

           
        }

        private void Initialize() {
            this.franMolnet.IsChecked = true;
            UseCloud = false;
            USeNormal = false;
            IsCancel = true;

        }

        private void Ok_Click(object sender, RoutedEventArgs e) {
            // The casts rely on the radio buttons' IsChecked being non-null.
            UseCloud  = (bool)franMolnet.IsChecked;
            USeNormal = (bool)franLokalt.IsChecked;
            IsCancel = false;
            Close();
        }

        private void Avbryt_Click(object sender, RoutedEventArgs e) {
            IsCancel = true;
            Close();
        }
    }
}
