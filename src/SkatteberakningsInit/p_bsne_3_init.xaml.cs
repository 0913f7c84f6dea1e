/*
 * Sets up the P_BSNE_3 form when its canvas loads, using the worksheet and instance of the root
 * tab, and passes it through the unload step when the canvas unloads. If there is no root tab
 * item, loading does nothing.
 */
using System.Windows;
using CoreCommonTypes;
using System.Windows.Controls;
using ApplicationInfo=CoreInfo.ApplicationInfo;
namespace SkatteberakningsInit
{
    /// <summary>
    /// Interaction logic for p_bsne_3.xaml
    /// </summary>
    public partial class P_BSNE_3_Init : ResourceDictionary
    {
        static CoreFormModel.FormModel model = null;
        /// <summary>
        /// Shared by all instances; each load or unload overwrites it, and ActiveForm reads and
        /// writes the same field.
        /// </summary>
        static Forms.P_BSNE_3 form = null;
        public P_BSNE_3_Init()
        {
        }

        #region Events

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem tabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();   
            if(tabItem != null)
            {
                long ws_no = ApplicationInfo.FormInfo.GetWorksheetNo(tabItem.Name);
                // Offset 10 from the worksheet base: worksheet 4 gives 4 * 1000 + 10 = 4010.
                long start_addr = ws_no * 1000 + 10;
                // A Tag that is not a boxed long makes this cast throw; a null Tag gives 0.
                long blankettinstans = tabItem.Tag != null ? (long)tabItem.Tag : 0;
                long last_focused_element = CoreEventManager.EventManager.Instance.GetLastFocusedElement(ws_no, blankettinstans, start_addr);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(start_addr, blankettinstans, form, sender) as Forms.P_BSNE_3;
                // Skipped when the cast above gave null.
                if(form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(start_addr, blankettinstans, last_focused_element, form, sender, e) as Forms.P_BSNE_3;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BSNE_3;
        }
        #endregion

        #region Properties
        public Forms.P_BSNE_3 ActiveForm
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
