using System;
using System.Windows;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    /// <summary>
    /// The licence dialog (Arkiv/Licensuppgifter): shows the licence the program runs under, read
    /// from the licence file at start, and takes Kundnummer and Lösenord for a licence update over
    /// internet. The maker's licence server can't be had, so an update is always refused and the
    /// licence stays as it is (a demo stays a demo).
    /// </summary>
    public partial class Licensuppgifter : Window
    {
        public Licensuppgifter()
        {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                this.Owner = WinSkattMain.Instance.MainWindow;
            else
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];

            WinSkattMain main = WinSkattMain.Instance;
            tbLicens.Text = main.LicenseDemo
                ? "Programmet är i demoläge."
                : "Kundnummer: " + main.LicenseUID + "\nLicenstagare: " + main.LicenseName +
                  "\nAntal deklarationer: " + main.LicenseLimit + "\nAntal användare: " + main.LicenseUsers +
                  "\nFÅAB: " + (main.LicenseFaab ? "Ja" : "Nej") + "\nVärdepapper: " + (main.LicenseVardepapper ? "Ja" : "Nej") +
                  "\nMolndatabas: " + (main.LicenseMoln ? "Ja" : "Nej");
            tbKundnummer.Text = main.LicenseUID;
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        private void UppdateraClicked(object sender, RoutedEventArgs e)
        {
            QuickMessage.Show("Licensservern kunde inte nås. Licensen har inte uppdaterats.", "Licensuppdatering", QuickMessage.Type.OK, QuickMessage.Image.Error);
        }

        private void StangClicked(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
