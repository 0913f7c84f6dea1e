/*
 * Asks the user for a name in a topmost, centered window. The caller can preset FileName before
 * showing it. When the canvas loads, that text is put into the box and fully selected, so typing
 * replaces it. OK or Enter copies the box into FileName and closes, and Cancel empties FileName
 * and closes. The caller reads FileName afterwards, and closing the window any other way leaves
 * the preset value.
 */
using System;
using System.Windows.Input;

namespace CoreSharedResources.Dialogs
{
    /// <summary>
    /// Interaction logic for inputdlg.xaml
    /// </summary>
    public partial class InputDlg : System.Windows.Window
    {
        private System.Windows.Controls.Canvas Canvas;

        private void WindowClosed(object sender, EventArgs e)
        {
            // Undoes the zoom registration made in the constructor.
            CoreDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        #region Attributes
        private String fileName = "";
        #endregion              //  ATTRIBUTES

        #region Konstruktor
        public InputDlg()
        {
            this.InitializeComponent();
            CoreDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            this.Topmost = true;
        }
        #endregion              //  KONSTRUKTOR


        public void CanvasLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Canvas = sender as System.Windows.Controls.Canvas;
            this.tBoxFilename.Text = FileName;
            this.tBoxFilename.Focus();
            this.tBoxFilename.SelectAll();
            this.Title = "Ange namn";
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }
        private void OK_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            // fileName and FileName share one field, so both assignments store the same text.
            FileName = fileName = this.tBoxFilename.Text;
            this.Close();
        }

        private void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FileName = fileName = this.tBoxFilename.Text;
                this.Close();
            }
        }

        private void Cancel_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Cancel leaves FileName empty, the same result as confirming an empty box.
            FileName = "";
            this.Close();
        }

        #region GETTERS N SETTERS

        public String FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        #endregion              //  GETTERS N SETTERS
    }
}
