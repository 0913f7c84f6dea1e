using System;
using System.Windows;
using System.Windows.Threading;

namespace CoreSharedResources.Dialogs
{
    /// <summary>
    /// The progress dialog. One at a time: Open shows it with the number of elements, the caller
    /// steps it with SetCurrentElement and closes it with ForceClose. Cancel tells whether the user
    /// pressed Avbryt since the last Open.
    /// </summary>
    public partial class LoadingDlg : Window
    {
        static LoadingDlg dialog;
        static int numberOfElements;
        static int currentElement;

        public static bool Cancel { get; private set; }

        public LoadingDlg()
        {
            InitializeComponent();
        }

        public static void Open(int numberOfElements, bool canCancel = true, string title = "")
        {
            ForceClose();
            Cancel = false;
            currentElement = 0;
            dialog = new LoadingDlg { Title = title };
            dialog.CancelButton.Visibility = canCancel ? Visibility.Visible : Visibility.Collapsed;
            NumberOfElements = numberOfElements;
            dialog.Show();
            Refresh();
        }

        public static bool IsOpen()
        {
            return dialog != null;
        }

        public static void ForceClose()
        {
            if (dialog == null)
                return;
            dialog.Close();
            dialog = null;
        }

        public static int NumberOfElements
        {
            get { return numberOfElements; }
            set
            {
                numberOfElements = value;
                if (dialog != null)
                    dialog.Progress.Maximum = value;
            }
        }

        public static int CurrentElement
        {
            get { return currentElement; }
        }

        public static void SetNumberOfElements(int value)
        {
            NumberOfElements = value;
        }

        public static int GetNumberOfElements()
        {
            return numberOfElements;
        }

        public static int GetCurrentElement()
        {
            return currentElement;
        }

        public static void SetCurrentElement(int value)
        {
            currentElement = value;
            if (dialog != null)
                dialog.Progress.Value = value;
            Refresh();
        }

        public static void SetText(string text)
        {
            if (dialog != null)
                dialog.Text.Text = text;
            Refresh();
        }

        public static void SetTitle(string title)
        {
            if (dialog != null)
                dialog.Title = title;
        }

        /// <summary>
        /// The callers work on the UI thread: let it draw the dialog and take the Avbryt click.
        /// </summary>
        static void Refresh()
        {
            if (dialog != null)
                dialog.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
        }

        private void CancelClicked(object sender, RoutedEventArgs e)
        {
            Cancel = true;
        }
    }
}
