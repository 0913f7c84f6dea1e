/*
 * Connects the P_BSNYD_1 form to the root tab's worksheet. On canvas load it computes a start
 * address, fetches the last focused element, creates the form, then runs the load step; on unload
 * it passes the form to the unload step. Form and model are static, so all instances share them.
 */
using System.Windows;
using System.Windows.Controls;
using CoreCommonTypes;
using ApplicationInfo=CoreInfo.ApplicationInfo;
namespace SkatteberakningsInit
{
    /// <summary>
    /// Interaction logic for p_bsnyd_1.xaml
    /// </summary>
    public partial class P_BSNYD_1_Init : ResourceDictionary
    {
        static CoreFormModel.FormModel model = null;
        static Forms.P_BSNYD_1 form = null;
        public P_BSNYD_1_Init()
        {
        }

        #region Events

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem tabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();   
            if(tabItem != null)
            {
                long ws_no = ApplicationInfo.FormInfo.GetWorksheetNo(tabItem.Name);
                // Offset 0, so worksheet 6 gives start address 6000.
                long start_addr = ws_no * 1000 + 0;
                // The instance number comes from the tab's Tag, which must box a long; without a
                // Tag it is 0.
                long blankettinstans = tabItem.Tag != null ? (long)tabItem.Tag : 0;
                long last_focused_element = CoreEventManager.EventManager.Instance.GetLastFocusedElement(ws_no, blankettinstans, start_addr);
                // The existing shared form is passed in, and the as-cast gives null if the
                // returned object is not a P_BSNYD_1.
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(start_addr, blankettinstans, form, sender) as Forms.P_BSNYD_1;
                if(form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(start_addr, blankettinstans, last_focused_element, form, sender, e) as Forms.P_BSNYD_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BSNYD_1;
        }
        #endregion

        #region Properties
        public Forms.P_BSNYD_1 ActiveForm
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
        #endregion
    }
}
