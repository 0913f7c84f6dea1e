namespace WinSkattDialogs
{
    using System;
    using System.Windows;
    using WinSkattMainClass;

    /// <summary>
    /// Interaction logic for ExportBSDialog.xaml.
    /// </summary>
    public partial class ExportBSDialog : Window
    {
        public ExportBSDialog()
        {
            this.InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        /// <summary>
        /// Metoden ska vara den första som anropas
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Lägg fönstret i det senaste skapade fönstret
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            // The dialog is owned by the most recently created owned window, so it opens above any
            // dialog already open instead of behind it.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        /// <summary>
        /// Metoden ska vara den sista som anropas
        /// </summary>
        private void WindowClosed(object sender, EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Open path for the export directory
        /// </summary>
        public static void Open(string path)
        {
            ExportBSDialog exportBSDialog = new ExportBSDialog();
            exportBSDialog.Initialize(path);
            exportBSDialog.ShowDialog();
        }

        /// <summary>
        /// Used to initialize everything behind the form needed to work.
        /// </summary>
        private void Initialize(string path)
        {
            // The path is shown exactly as given; nothing checks that the folder exists.
            Sokvag.Text = path;
        }

        /// <summary>
        /// Clickevent
        /// </summary>
        private void CopySearchPath(object sender, RoutedEventArgs e)
        {
            // SetDataObject without a copy flag places the text on the clipboard for this
            // application's lifetime only, which can make it unavailable after the application
            // exits.
            Clipboard.SetDataObject(Sokvag.Text);
        }

        /// <summary>
        /// Ok button pushed
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
