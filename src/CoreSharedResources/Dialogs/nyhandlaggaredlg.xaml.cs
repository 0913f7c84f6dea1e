/*
 * Dialog that collects initials, name, e-mail and phone and hands them back through static fields
 * rather than instance properties. OK copies all four boxes into the fields and closes, but only
 * when the initials box is not empty. Cancel clears Initialer, so the caller reads Initialer after
 * the window closes and treats an empty value as cancelled. Enter and the arrow keys move focus
 * around a fixed cycle of the four boxes and the OK button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CoreSharedResources.Dialogs
{
    public partial class NyhandlaggareDlg : Window
    {
        public NyhandlaggareDlg(string initialer="", string name="")
        {
            InitializeComponent();
            // Reset here so that closing without OK, by Cancel or the title bar, leaves Initialer
            // empty; Namn, Epost and Telefon keep values from any earlier use of the dialog.
            Initialer = "";
            tBoxInitialer.Text = initialer;
            tBoxNamn.Text = name;
        }

        /// <summary>
        /// Static, so every instance shares these values and they outlive the window; the caller
        /// reads them after closing.
        /// </summary>
        public static string Initialer = "";
        public static string Namn = "";
        public static string Epost = "";
        public static string Telefon = "";
        public static bool Default = false;

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            this.Topmost = true;

            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }
        
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
            tBoxInitialer.Focus();
        }

        private void OK_Clicked(object sender, RoutedEventArgs e)
        {
            // Only the initials are required; name, e-mail and phone may be empty. With empty
            // initials the dialog stays open.
            if (tBoxInitialer.Text != "")
            {
                Initialer = tBoxInitialer.Text;
                Namn = tBoxNamn.Text;
                Epost = tBoxEpost.Text;
                Telefon = tBoxTelefon.Text;

                this.Close();
            }
            else
            {
                QuickMessage.Show("Inga initialer angivna!", "Fel");
            }
        }

        private void Avbryt_Clicked(object sender, RoutedEventArgs e)
        {
            Initialer = "";
            this.Close();
        }

        private void PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Forward cycle: Initialer, Namn, Epost, Telefon, OK, then back to Initialer.
                // Marking the key handled stops arrows from moving the caret inside a text box.
                case Key.Enter:
                case Key.Down:
                case Key.Right:
                    if (tBoxInitialer.IsFocused)
                        tBoxNamn.Focus();
                    else if (tBoxNamn.IsFocused)
                        tBoxEpost.Focus();
                    else if (tBoxEpost.IsFocused)
                        tBoxTelefon.Focus();
                    else if (tBoxTelefon.IsFocused)
                        btnOK.Focus();
                    else if (btnOK.IsFocused)
                        tBoxInitialer.Focus();
                    Canvas.UpdateLayout();
                    e.Handled = true;
                    
                    break;

                // Reverse of the forward cycle: from Initialer focus wraps to the OK button.
                case Key.Up:
                case Key.Left:
                    if (tBoxInitialer.IsFocused)
                        btnOK.Focus();
                    else if (tBoxNamn.IsFocused)
                        tBoxInitialer.Focus();
                    else if (tBoxEpost.IsFocused)
                        tBoxNamn.Focus();
                    else if (tBoxTelefon.IsFocused)
                        tBoxEpost.Focus();
                    else if (btnOK.IsFocused)
                        tBoxTelefon.Focus();
                    Canvas.UpdateLayout();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// The box still shows the initials passed to the constructor, and OK still copies them
        /// into Initialer.
        /// </summary>
        public void DisableInitialer()
        {
            tBoxInitialer.IsEnabled = false;
        }
    }
}
