/*
 * Lets the user choose between printing the current item or all of them, and leaves the answer in
 * the static printChoice as an int of PrintChoice for the caller to read after the window closes.
 * Because the field is static, each new dialog resets it to PrintNone, and it only takes another
 * value once a radio button or OK sets it. The Cancel flag stays true unless OK was pressed, so
 * closing by Avbryt or by the window's own close button ends with PrintNone.
 */
using System;

using System.Windows;
using System.Windows.Controls;

namespace CoreSharedResources.Dialogs
{
    /// <summary>
    /// Interaction logic for PrintMultDlg.xaml
    /// </summary>
    public partial class PrintMultDlg : Window
    {
        public enum PrintChoice { PrintCurrent, PrintAll, PrintNone };
        public static int printChoice;
        private bool Cancel = true;
        
        public PrintMultDlg()
        {
            InitializeComponent();
            rbPrintCurrent.IsChecked = true;
            printChoice = (int)PrintChoice.PrintNone;
            
        }
        
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            if (Cancel)
                printChoice = (int)PrintChoice.PrintNone;
            Close();
        }

        public void SetNames(string formName)
        {
            // For a formName X the labels become "Skriv ut aktuell X" and "Skriv ut alla X", so
            // call this before showing the dialog.
            rbPrintCurrent.Content = "Skriv ut aktuell " + formName;
            rbPrintAll.Content = "Skriv ut alla " + formName;
        }

        private void rbPrintCurrentClicked(object sender, RoutedEventArgs e)
        {
            printChoice = (int)PrintChoice.PrintCurrent;
            rbPrintAll.IsChecked = false;
        }
        private void rbPrintAllClicked(object sender, RoutedEventArgs e)
        {
            printChoice = (int)PrintChoice.PrintAll;
            rbPrintCurrent.IsChecked = false;
        }

        private void btnOKClicked(object sender, RoutedEventArgs e)
        {
            Cancel = false;
            if (rbPrintCurrent.IsChecked.Value)
                printChoice = (int)PrintChoice.PrintCurrent;
            else 
                printChoice = (int)PrintChoice.PrintAll;
            Close();
        }

        private void btnAvbrytClicked(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            printChoice = (int)PrintChoice.PrintNone;
            Close();
        }
        
    }
}
