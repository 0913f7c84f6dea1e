/*
 * Attaches a worksheet page's canvas Loaded and Unloaded events to the GeneralFunctions form
 * lifecycle, storing the returned P_2198_1 statically. Loading reads the last focused element
 * before creating or reusing the form, then passes that element to OnLoaded. Unloading replaces
 * the form with whatever OnUnloaded returns.
 */
using Forms;
using WinSkattMainClass;
using WorksheetInit;
using CoreEventManager;

namespace FormsInit
{
    public partial class P_2198_1_Init : System.Windows.ResourceDictionary
    {
        #region Instance variables
        //same for all the instances of the class
        private static CoreFormModel.FormModel model = null;
        private static P_2198_1 form = null;
        #endregion

        public P_2198_1_Init()
            : base()
        {
        }
        
        public void CanvasLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem rootTabItem = WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem rootSubTabItem = WinSkattMain.Instance.GetSubTabItem();
            // The handler proceeds only if a root tab exists and the sub tab's tag parses to
            // exactly 228000.
            if (rootTabItem == null || long.Parse(rootSubTabItem.Tag.ToString()) != 228000)
                return;
            long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
            // Example: if GetWorksheetNo returns 7, worksheetID is 7000.
            long worksheetID = worksheetNo * 1000;
            // The session ID is 0 when Tag is null; otherwise Tag must unbox as a long.
            long sessionRootTabId = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
            long focusedElement = EventManager.Instance.GetLastFocusedElement(worksheetNo, sessionRootTabId, worksheetID);
            // The as cast nulls form for any other returned type, which skips OnLoaded.
            form = GeneralFunctions.OnLoadedCreateInstance(worksheetID, sessionRootTabId, form, sender) as P_2198_1;
            if (form != null)
            {
                form = GeneralFunctions.OnLoaded(worksheetID, sessionRootTabId, focusedElement, form, sender, e) as P_2198_1;
            }
        }

        public void CanvasUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }
            // A result that is not a P_2198_1 leaves form null.
            form = GeneralFunctions.OnUnloaded(form) as P_2198_1;
        }

        public P_2198_1 ActiveForm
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
