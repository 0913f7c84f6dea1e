/*
 * A modal notice shown after an export, displaying the path of the created file or files with a
 * button that copies it to the clipboard. Open builds the dialog, then Initialize sets the path
 * and, depending on the two flags, replaces the title and explanatory texts before ShowDialog
 * blocks. The static Cancel flag reports whether the user pressed Ok, and the constructor resets
 * it to true on each opening.
 */
using System.Windows;

using CoreUtilities;
using CoreSharedResources;

namespace WinSkattDialogs
    {
    public partial class ExportSRUDialog : Window
    {
        public static bool Cancel = true;

        public ExportSRUDialog()
        {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            Cancel = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, System.EventArgs e)
        {
            if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            else
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        private void WindowClosed(object sender, System.EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// With both flags false, the title and texts stay as the window defines them, and only the
        /// path is filled in.
        /// </summary>
        public static void Open(string path, bool isExportInk1Bilaga = false, bool isByraanstand = false)
        {
            ExportSRUDialog dlg = new ExportSRUDialog();

            dlg.Initialize(path, isExportInk1Bilaga, isByraanstand);

            dlg.ShowDialog();
        }

        void Initialize(string path, bool isExportInk1Bilaga, bool isByraanstand)
        {
            SRU_Sokvag.Text = path;
            if (isExportInk1Bilaga)
            {
                this.Title = "Export bilagor till E-tjänsten Inkomstdeklaration 1";
                tb1.Text = "Din exportfil är skapad.\n\nNär du är inloggad på e-tjänsten Inkomstdeklaration 1 finns importmöjlighet för bilagorna\nNE, NEA, N8, K4, K5 och K6";
                tb2.Text = "Din sökväg till exportfilen är:";
                tb3.Text = "Tips! Kopiera sökvägen här. När du sedan ska importera bilagan på E-tjänsten för INK1\nkan du klistra in sökvägen (CTRL + V eller högerklick och klistra in) i fältet för filnamn.";
            }
            // This is checked after the Inkomstdeklaration 1 branch, so when both flags are true
            // the byråansökan texts win.
            if (isByraanstand)
            {
                this.Title = "Export byråansökan till E-tjänst";
                tb1.Text = "Dina exportfiler är skapade.\n\n";
                tb2.Text = "Din sökväg till exportfilerna är:";
                tb3.Text = "Tips! Kopiera sökvägen här. När du sedan ska lägga till bilagorna på e-tjänsten\nkan du klistra in sökvägen (CTRL + V eller högerklick och klistra in) i fältet för filnamn.";
            }
        }

        private void CopySearchPath(object sender, RoutedEventArgs e)
        {
            // Puts the displayed path on the clipboard as text so it can be pasted into the
            // e-service's file name field.
            System.Windows.Clipboard.SetDataObject(SRU_Sokvag.Text);
        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // Ok and Avbryt differ only in the Cancel value the caller sees afterwards.
            Cancel = false;
            Close();
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Cancel = true;
            Close();
        }
    }
    }
