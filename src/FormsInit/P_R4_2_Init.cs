/*
 * Joins a worksheet page's canvas Loaded and Unloaded events to the GeneralFunctions form
 * lifecycle, keeping the returned P_R4_2 in static state. Loading reads the last focused element
 * before it creates or reuses the form, then hands that element to OnLoaded. Unloading replaces
 * the form with OnUnloaded's result unless the dialog flag is set.
 */
using Forms;
using WinSkattMainClass;
using WorksheetInit;
using CoreEventManager;

namespace FormsInit
{
    public partial class P_R4_2_Init : System.Windows.ResourceDictionary
    {
        #region Instance variables
        //same for all the instances of the class
        private static CoreFormModel.FormModel model = null;
        private static P_R4_2 form = null;
        #endregion

        public P_R4_2_Init()
            : base()
        {
        }

        public void CanvasLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem rootTabItem = WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem rootSubTabItem = WinSkattMain.Instance.GetSubTabItem();
            // The handler returns unless a root tab exists and the sub tab's tag, parsed from its
            // string form, equals 141005.
            if (rootTabItem == null || long.Parse(rootSubTabItem.Tag.ToString()) != 141005)
                return;
            long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
            // Example: if GetWorksheetNo returns 7, worksheetID is 7005.
            long worksheetID = worksheetNo * 1000 + 5;
            long sessionRootTabId = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
            long focusedElement = EventManager.Instance.GetLastFocusedElement(worksheetNo, sessionRootTabId, worksheetID);
            // The as cast yields null for any other type, and OnLoaded below is then skipped.
            form = GeneralFunctions.OnLoadedCreateInstance(worksheetID, sessionRootTabId, form, sender) as P_R4_2;
            if (form != null)
            {
                form = GeneralFunctions.OnLoaded(worksheetID, sessionRootTabId, focusedElement, form, sender, e) as P_R4_2;
            }
        }

        public void CanvasUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }
            // A returned object that is not a P_R4_2 leaves form null.
            form = GeneralFunctions.OnUnloaded(form) as P_R4_2;                    
        }

        public P_R4_2 ActiveForm
        {
            get 
            {
                return form;
            }
            set
            {
                form = value;
            }
        }

        public CoreFormModel.FormModel Model
        {
            get
            {
                return model;
            }
            set
            {
                model = value;
            }
        }
    }
}
