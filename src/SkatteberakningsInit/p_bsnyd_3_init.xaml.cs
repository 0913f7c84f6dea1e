/*
 * Handles canvas load and unload for the P_BSNYD_3 form. On load it reads the worksheet number
 * from the root tab's Name and the instance from its Tag, derives a start address, and creates and
 * loads the form; with no root tab nothing happens. On unload the form goes to the unload step.
 */
using System.Windows;
using CoreCommonTypes;
using System.Windows.Controls;
using ApplicationInfo=CoreInfo.ApplicationInfo;
namespace SkatteberakningsInit
{
    /// <summary>
    /// Interaction logic for p_bsnyd_3.xaml
    /// </summary>
    public partial class P_BSNYD_3_Init : ResourceDictionary
    {
        static CoreFormModel.FormModel model = null;
        /// <summary>
        /// Static and shared by all instances; ActiveForm exposes this same field.
        /// </summary>
        static Forms.P_BSNYD_3 form = null;
        public P_BSNYD_3_Init()
        {
        }

        #region Events

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem tabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();   
            if(tabItem != null)
            {
                long ws_no = ApplicationInfo.FormInfo.GetWorksheetNo(tabItem.Name);
                // Offset 10: worksheet 9 gives 9 * 1000 + 10 = 9010.
                long start_addr = ws_no * 1000 + 10;
                // Unboxing throws unless Tag holds a long; a null Tag yields 0.
                long blankettinstans = tabItem.Tag != null ? (long)tabItem.Tag : 0;
                long last_focused_element = CoreEventManager.EventManager.Instance.GetLastFocusedElement(ws_no, blankettinstans, start_addr);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(start_addr, blankettinstans, form, sender) as Forms.P_BSNYD_3;
                // Only a non-null P_BSNYD_3 reaches the load step.
                if(form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(start_addr, blankettinstans, last_focused_element, form, sender, e) as Forms.P_BSNYD_3;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BSNYD_3;
        }
        #endregion

        #region Properties
        public Forms.P_BSNYD_3 ActiveForm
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
