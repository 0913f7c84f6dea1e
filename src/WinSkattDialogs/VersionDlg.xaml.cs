using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreImportExport;
using CoreWarningManager;
using CoreUtilities;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    public partial class VersionDlg: Window
    {
        public bool ignoreBotManager=false;

        public enum ReturnValue
        {
            Yes,
            No,
            Cancel,
            NeverShown
        };

        /// <summary>
        /// The result is static and shared by every instance. Show resets it to NeverShown before
        /// each display.
        /// </summary>
        static VersionDlg.ReturnValue Return = VersionDlg.ReturnValue.NeverShown;

        /// <summary>
        /// Initializes the <see cref="VersionDlg"/> class.
        /// </summary>
        public VersionDlg()
        {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        //***************************************************************************
        // Window events
        //***************************************************************************
        /// <summary>
        /// Handles the Loaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            if (ignoreBotManager)
                return;

            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Static, so a second instance created while one is open skips the owner setup.
        /// WindowClosed resets it.
        /// </summary>
        static bool HasBeenInitialized = false;//save so that the windows does not initialize twise

        /// <summary>
        /// Handles the Initialized event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void WindowInitialized(object sender, EventArgs e)
        {
            if (HasBeenInitialized)
                return;
            try
            {
                if (ApplicationRoot.MainWindow != null)
                {
                    //This will protect if a new info window opens (which has been brought forward to owner)
                  if ((ApplicationRoot.MainWindow.OwnedWindows.Count == 0) || ((ApplicationRoot.MainWindow.OwnedWindows.Count >0) && (ApplicationRoot.MainWindow.OwnedWindows[ApplicationRoot.MainWindow.OwnedWindows.Count - 1].IsLoaded == false)))
                    {
                        if (ApplicationRoot.MainWindow.IsActive)
                            Owner = ApplicationRoot.MainWindow;
                    }
                    else
                    {
                        Owner = ApplicationRoot.MainWindow.OwnedWindows[ApplicationRoot.MainWindow.OwnedWindows.Count - 1];
                    }
                }
            }
            catch
            {
            }
            HasBeenInitialized = true;
        }

        /// <summary>
        /// Handles the Closed event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void WindowClosed(object sender, EventArgs e)
        {
            // Closed runs inside Close(), so the button handlers write their result afterwards and
            // overwrite this Cancel. Closing by any other means leaves Cancel.
            Return = VersionDlg.ReturnValue.Cancel;
            HasBeenInitialized = false;

            //Zoom close
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Initialize()
        {
            Topmost = true;
            ModifyRegistry reg = new ModifyRegistry();

            String val = WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar").Read("checkforupdates");
            // The stored value "0" means the box is checked. A missing value leaves the checkbox
            // at its XAML default.
            if (val != null)
                CheckForUpdates_CheckBox.IsChecked = (val == "0");
        }

        //***************************************************************************
        // Public static functions
        //***************************************************************************
        /// <summary>
        /// Shows this instance.
        /// </summary>
        /// <returns></returns>
        static public VersionDlg.ReturnValue Show()
        {
            VersionDlg voucherNoDlg = new VersionDlg();
            Return = VersionDlg.ReturnValue.NeverShown;
            voucherNoDlg.Initialize();
            voucherNoDlg.ShowDialog();
            return Return;
        }

        /// <summary>
        /// Manages key down events for the dialog arrow keys
        /// </summary>
        private void ArrowKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if ((e.Key == Key.Right) ||
                (e.Key == Key.Left))
            {
                if (e.Key == Key.Right)
                {
                    if (Button_Set3_Ja.IsFocused)
                        Button_Set3_Nej.Focus();
                }
                if (e.Key == Key.Left)
                {
                    if (Button_Set3_Nej.IsFocused)
                        Button_Set3_Ja.Focus();
                }
                // Both arrow keys are always marked handled, even when focus does not move, so
                // they never reach other controls.
                e.Handled = true;
            }
        }
        //***************************************************************************
        // Button events
        //***************************************************************************
        /// <summary>
        /// SET BUTTON YES CLICKED
        /// </summary>
        private void ButtonJa(object sender, RoutedEventArgs e)
        {
            // Close triggers WindowClosed, which sets Cancel, so the result must be assigned after
            // Close.
            Close();
            Return = VersionDlg.ReturnValue.Yes;
        }
        
        /// <summary>
        /// SET BUTTON NO CLICKED
        /// </summary>
        private void ButtonNej(object sender, RoutedEventArgs e)
        {
            Close();
            Return = VersionDlg.ReturnValue.No;
        }

        private void CheckForUpdates_CheckBox_Click(object sender, RoutedEventArgs e)
        {
            ModifyRegistry reg = new ModifyRegistry();
            // Written as soon as the box is clicked, with checked stored as "0" and unchecked as
            // "1", independent of which button closes the dialog.
            WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar").Write("checkforupdates", (CheckForUpdates_CheckBox.IsChecked.Value == true) ? "0" : "1");
        }
    }
}
