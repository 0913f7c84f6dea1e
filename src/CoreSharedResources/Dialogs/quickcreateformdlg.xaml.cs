/*
 * Dialog that asks for a form number and resolves it to a worksheet number through
 * ApplicationInfo.FormInfo, leaving the result in formNo. Pressing Return in the text box and
 * clicking OK both run CheckFormNo. A found number closes the dialog; otherwise the user chooses
 * between trying again and giving up. The caller reads formNo after the window closes, and 0 means
 * no form was chosen.
 */
using System;
using System.Windows;
using System.Windows.Input;

using CoreInfo;

namespace CoreSharedResources.Dialogs
{
    public partial class QuickCreateFormDlg : Window
    {
        /// <summary>
        /// Holds the looked-up worksheet number, not the typed text; it is 0 after Escape, Avbryt
        /// or a refused retry.
        /// </summary>
        public long formNo;

        public QuickCreateFormDlg()
        {
            InitializeComponent();
            CoreDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            tBoxFormNo.Focus();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            CoreDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes without setting formNo, so it stays 0 just as with Avbryt.
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }

        private void tBoxEnter(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                CheckFormNo();
            }
        }

        private void btnOKClicked(object sender, RoutedEventArgs e)
        {
            CheckFormNo();
        }

        private void CheckFormNo()
        {
            string formNoString = tBoxFormNo.Text;
            // The typed text is prefixed with "P_" before lookup, so input 12 looks up P_12; a
            // result of 0 is treated as not found.
            long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo("P_" + formNoString);
            if (worksheetNo != 0)
            {
                formNo = worksheetNo;
                Close();
                return;
            }
            else
            {
                QuickMessage.ReturnValue ok = QuickMessage.Show(
                "Bilaga " + formNoString + " existerar inte! Om du vill du prova att skapa en annan bilaga, tryck Ja.",
                    "Bilaga existerar inte",
                    QuickMessage.Type.Yes_No, 
                    QuickMessage.Image.Error);

                formNo = 0;
                // No closes the dialog with formNo 0; Yes clears the box so another number can be
                // typed.
                if (ok == QuickMessage.ReturnValue.No)
                {
                    Close();
                }
                else
                {
                    tBoxFormNo.Text = "";
                }
                tBoxFormNo.Focus();
            }
        }

        private void btnAvbryt(object sender, RoutedEventArgs e)
        {
            this.Close();            
            formNo = 0;
        }
    }
}
