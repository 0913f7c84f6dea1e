/*
 * A modal dialog for editing one folder path that is kept under the current user's registry key.
 * Open builds the dialog, then Initialize wires the textbox events and loads the stored path
 * before ShowDialog blocks. Ok writes the text back to the same key and clears the static Cancel
 * flag, while Avbryt closes without saving. The caller reads Cancel after Open returns, and
 * WindowClosed removes the textbox events that SetupEvents added.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using CoreUtilities;
using CoreSharedResources;
using Microsoft.Win32;

namespace WinSkattDialogs
{
    public partial class ExportSRUAnnanEnhet : Window
    {
        /// <summary>
        /// Static, so it is shared by every instance. The constructor resets it to true, so a
        /// dialog closed any way other than Ok reads as cancelled.
        /// </summary>
        public static bool Cancel = true;

        public ExportSRUAnnanEnhet()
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
            // The owner is the main window or, if that already owns windows, the last one it owns,
            // so this dialog sits on top of an already open dialog.
            if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            else
                Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
        }

        private void WindowClosed(object sender, System.EventArgs e)
        {
            // Undoes the handlers that SetupEvents attached to the same textbox.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Text1);

            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        public static void Open()
        {
            ExportSRUAnnanEnhet dlg = new ExportSRUAnnanEnhet();
            
            // Must run before ShowDialog, which blocks until the window closes.
            dlg.Initialize();
            
            dlg.ShowDialog();
        }


        void Initialize()
        {
            SetupEvents();
            PreProcessDialog();
        }

        void SetupEvents()
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Text1);
        }

        string GetRegValue(ModifyRegistry reg, string subkey, string key)
        {
            reg.SubKey = subkey;

            // A missing value gives null, so it is mapped to an empty string to keep the textbox
            // text non-null.
            return (reg.Read(key) == null ? "" : reg.Read(key));
        }

        void SetRegValue(ModifyRegistry reg, string subkey, string key, string value)
        {
            reg.SubKey = subkey;
            
            reg.Write(key, value);
        }

        void PreProcessDialog()
        {
            ModifyRegistry reg = new ModifyRegistry();
            reg.BaseRegistryKey = Registry.CurrentUser;

            // The subkey and value name must match those in PostProcessDialog, or the saved path
            // would not be read back.
            Text1.Text = GetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\enhet", "enhet");
        }

        void PostProcessDialog()
        {
            ModifyRegistry reg = new ModifyRegistry();
            reg.BaseRegistryKey = Registry.CurrentUser;

            SetRegValue(reg, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\enhet", "enhet", Text1.Text);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
                return;

            switch (e.Key)
            {
                case Key.Enter:
                    // Enter moves focus to the next control. Handled stops the textbox from also
                    // processing the key.
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    // Up and Down use limited navigation, backwards for Up and forwards for Down.
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
            }
        }

        private void btn_mapp_etjanst_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
            // The folder browser opens at the path currently typed in the textbox.
            fbd.SelectedPath = Text1.Text;

            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The typed text is replaced only on OK, so cancelling the browser keeps it.
                Text1.Text = fbd.SelectedPath;
            }

        }

        private void Ok(object sender, RoutedEventArgs e)
        {
            // Saving happens only here, before Close, so Avbryt or closing the window leaves the
            // stored path unchanged.
            PostProcessDialog();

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
