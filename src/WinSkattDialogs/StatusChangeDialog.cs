using System.Windows;
using System.Windows.Controls;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    /// <summary>
    /// Asks whether the status of the open declaration should move on: to Påbörjad when a
    /// declaration that is not started is opened or saved, to Klar when it is closed or saved on
    /// the way out of the program. WinSkattMain.ShowStatusDialog decides when it is asked; a yes
    /// sets the status as the status buttons of the main window do.
    /// </summary>
    public static class StatusChangeDialog
    {
        public enum TypeOfStatus { Oppna, Spara, Klar }

        /// <summary>
        /// Set when the file is saved on the way out of the program; ShowStatusDialog clears it.
        /// </summary>
        public static bool IsExit = false;

        public static void Open(TypeOfStatus typeOfStatus)
        {
            bool klar = typeOfStatus == TypeOfStatus.Klar || (typeOfStatus == TypeOfStatus.Spara && IsExit);
            if (QuickMessage.Show("Vill du ändra status på deklarationen till " + (klar ? "Klar" : "Påbörjad") + "?", "Ändra status",
                    QuickMessage.Type.YesNo, QuickMessage.Image.Question) != QuickMessage.ReturnValue.Yes)
                return;

            RadioButton status = WinSkattMain.Instance.MainWindow.FindName(klar ? "rpbInlamnad" : "rpbPaBorjad") as RadioButton;
            status.IsChecked = true;
            WinSkattMain.Instance.Status_Changed(status, new RoutedEventArgs());
        }
    }
}
