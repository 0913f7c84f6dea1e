/*
 * Binds the P_BSD_5 form to the worksheet of the root tab when its canvas loads, and hands it back
 * through WorksheetInit.GeneralFunctions on unload. The form and the model are held in static
 * fields, so all instances share one of each.
 */
using System.Windows;
using ApplicationInfo=CoreInfo.ApplicationInfo;
using System.Windows.Controls;
using CoreCommonTypes;
namespace SkatteberakningsInit
{
    public partial class P_BSD_5_Init : ResourceDictionary
    {
        static CoreFormModel.FormModel model = null;
        static Forms.P_BSD_5 form = null;

        public P_BSD_5_Init()
        {
        }
        #region Events

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem tabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();   
            if(tabItem != null)
            {
                long ws_no = ApplicationInfo.FormInfo.GetWorksheetNo(tabItem.Name);
                // Offset 20 is added to the worksheet number times 1000, so worksheet 3 gives
                // start address 3020.
                long start_addr = ws_no * 1000 + 20;
                // A set Tag must box a long or the unboxing cast throws; no Tag means instance 0.
                long blankettinstans = tabItem.Tag != null ? (long)tabItem.Tag : 0;
                long last_focused_element = CoreEventManager.EventManager.Instance.GetLastFocusedElement(ws_no, blankettinstans, start_addr);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(start_addr, blankettinstans, form, sender) as Forms.P_BSD_5;
                // The as-cast yields null if creation returned another type, and then the load
                // step is skipped.
                if(form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(start_addr, blankettinstans, last_focused_element, form, sender, e) as Forms.P_BSD_5;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BSD_5;
        }
        #endregion

        #region Properties
        public Forms.P_BSD_5 ActiveForm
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
