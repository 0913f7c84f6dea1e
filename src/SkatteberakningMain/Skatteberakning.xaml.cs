using WinSkattDialogs;
using WinSkattMainClass;
using System;
using System.Windows;
using System.Windows.Media;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using System.ComponentModel;
using CoreMain;


namespace SkatteberakningMain
{
    /// <summary>
    /// Interaction logic for Skatteberakning.xaml
    /// </summary>
    public partial class Skatteberakning : Window
    {       
        bool CanChangefocus;
        

        public static Skatteberakning Instance;
        public TypeOfBerakning typeOfBerakning = TypeOfBerakning.None;
        public static bool Cancel;
        public static bool UpdateBerakning;
        public static bool Update_Layout;
        public static bool UpdateComboBoxItems;
        public static bool UpdateDialogBerakning;
        public static DebiteringsForteckning typeOfdebitering;
        CoreMain.MainCore.WorksheetAppearanceEnum lastWorsheetAppearance = CoreMain.MainCore.WorksheetAppearanceEnum.INVALID;

        
        /// <summary>
        /// Constructor.
        /// </summary>
        public Skatteberakning()
        {
            InitializeComponent();
            GeneralDialogFunctions.UpdateWindowFromRegistry(GeneralDialogFunctions.Registry.SKATTEBERAKNING, this, true);                
        }


        /// <summary>
        /// Initialize DialogInitializeManager for this dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Instance is set here rather than in the constructor, so it is null until the window
            // has loaded.
            Instance = sender as Skatteberakning;

            DialogInitializeManager.Add(this);
        }


        /// <summary>
        /// Sets the SkatteberakningDialogOpen value to true because this dialog is being initialized at this time.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowInitialized(object sender, EventArgs e)
        {
            // Initialized fires before Loaded, so the main window sees the dialog as open before
            // it is shown.
            WinSkattMain.Instance.SkatteberakningDialogOpen = true;
        }


        /// <summary>
        /// The Skatteberakning dialog is closing...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SkatteberakningDialog_Closing(object sender, CancelEventArgs e)
        {
            // Focus is returned while the dialog still exists, before Unloaded runs.
            WinSkattMain.Instance.MainWindow.Focus();           
        }


        /// <summary>
        /// The dialog is unloaded...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SkatteberakningDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            // Clears the static reference so callers checking Instance see the dialog as closed.
            Instance                            = null;

            Window d = sender as Window;

            // The position is saved before the early return so it is stored even when no form is
            // active.
            GeneralDialogFunctions.UpdateWindowToRegistry(GeneralDialogFunctions.Registry.SKATTEBERAKNING, d);
            
            // With no active form there is no worksheet state or navigation bar to restore, so
            // only the other-window flag and the per-frame handler are released.
            if (WinSkattMain.Instance.ActiveForm == null)
            {
                WinSkattMain.Instance.IsOtherWindowOpen = false;
                CompositionTarget.Rendering -= new EventHandler(Update_Rendering);
                return;
            }


            // Only form number 1 rebuilds its Deklarationskontroll when the dialog closes.
            if (WinSkattMain.Instance.ActiveForm.FormNo == 1)
                GeneralFormsInit.P_BILAGEHANTERARE_1_Init.GetActiveForm().CreateDeklarationskontroll();

            
            // INVALID is the field's initial value, so the worksheet appearance is only
            // reapplied when a different state was stored while the dialog was open.
            if (lastWorsheetAppearance != MainCore.WorksheetAppearanceEnum.INVALID)
                WinSkattMain.Instance.SetWorksheetAppearanceStatus(lastWorsheetAppearance);

            WinSkattMain.Instance.IsOtherWindowOpen = false;

            (WinSkattMain.Instance.MainWindow.FindName("nnbRight") as ActiproSoftware.Windows.Controls.Navigation.NavigationBar).IsPopupEnabled = true;

            // Detaches the per-frame handler so a closed dialog is no longer called on every
            // render pass; Update_Rendering must be the same handler that was attached.
            CompositionTarget.Rendering -= new EventHandler(Update_Rendering);
        }
    }
}
