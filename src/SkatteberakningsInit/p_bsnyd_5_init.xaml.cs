/*
 * Creates and loads the P_BSNYD_5 form for the root tab's worksheet on canvas load, and hands it
 * to the unload step on canvas unload, all via WorksheetInit.GeneralFunctions. The form and model
 * live in static fields that every instance reads and writes.
 */
using System.Windows;
using CoreCommonTypes;
using System.Windows.Controls;
using ApplicationInfo=CoreInfo.ApplicationInfo;
namespace SkatteberakningsInit
{
    /// <summary>
    /// Interaction logic for p_bsnyd_5.xaml
    /// </summary>
    public partial class P_BSNYD_5_Init : ResourceDictionary
    {
        /// <summary>
        /// Static: a model set through one instance's Model property is returned by all.
        /// </summary>
        static CoreFormModel.FormModel model = null;
        static Forms.P_BSNYD_5 form = null;
        public P_BSNYD_5_Init()
        {
        }

        #region Events

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem tabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();   
            if(tabItem != null)
            {
                long ws_no = ApplicationInfo.FormInfo.GetWorksheetNo(tabItem.Name);
                // Offset 20: worksheet 5 gives start address 5 * 1000 + 20 = 5020.
                long start_addr = ws_no * 1000 + 20;
                // Tag has to be a boxed long when present, otherwise the cast throws; a missing
                // Tag means instance 0.
                long blankettinstans = tabItem.Tag != null ? (long)tabItem.Tag : 0;
                long last_focused_element = CoreEventManager.EventManager.Instance.GetLastFocusedElement(ws_no, blankettinstans, start_addr);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(start_addr, blankettinstans, form, sender) as Forms.P_BSNYD_5;
                // OnLoaded is skipped when the creation call or the cast gave null.
                if(form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(start_addr, blankettinstans, last_focused_element, form, sender, e) as Forms.P_BSNYD_5;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BSNYD_5;
        }

        #endregion
        #region Properties
        public Forms.P_BSNYD_5 ActiveForm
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
