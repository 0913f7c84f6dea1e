using System.Windows;

namespace WinSkattDialogs
{
    /// <summary>
    /// Summary description for ChooseDateDlg Window.
    /// </summary>
    public partial class ChooseDateDlg : Window
    {
        /// <summary>
        /// Stays true unless OK was pressed. OK sets it to false even with no date picked, so
        /// callers must also check selectedTime for an empty string.
        /// </summary>
        public static bool Cancel = true;

        // Date return value when OK is pushed, set in Ok
        public static string selectedTime = string.Empty;

        /// <summary>
        /// Contructor.
        /// </summary>
        public ChooseDateDlg()
        {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Set as canceled by default, overridden in Ok
            Cancel = true;
        }

        /// <summary>
        /// OnLoaded.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Avoid focus problems resulting from Windows metro theme focus handling.
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }


        /// <summary>
        /// Set the owner of the dialog.
        /// </summary>
        private void WindowInitialized(object sender, System.EventArgs e)
        {
            // Only set the main window as parent if the dialog has no active parent
            if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            else
                // find the highest open modal form from winskatt and set as parent.
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        // Perform necessary cleanups when closing window
        private void WindowClosed(object sender, System.EventArgs e)
        {

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }


        /// <summary>
        /// Call this one to show the dialog.
        /// </summary>
        public static void Open()
        {
            ChooseDateDlg dlg = new ChooseDateDlg();
            dlg.Initialize();
            dlg.ShowDialog();
        }

        /// <summary>
        /// Perform the necessary preprocessing of dialog.
        /// </summary>
        private void Initialize()
        {

            // Cleared on each open so a date from an earlier use is not returned.
            selectedTime = string.Empty;

            // Set this so you cant choose future dates
            datepicker.DisplayDateEnd = System.DateTime.Today;
        }

        /// <summary>
        /// OK.
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {

            if (datepicker.SelectedDate.HasValue)
            {
                // Two-digit year, month and day, e.g. 5 March 2017 gives "170305".
                selectedTime = datepicker.SelectedDate.Value.ToString("yyMMdd");
            }

            Cancel = false;
            Close();
        }

        /// <summary>
        /// Cancel.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }
    }
}
