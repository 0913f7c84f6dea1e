/*
 * Loads and unloads the P_BSNYD_2 form for the worksheet in the root tab, delegating the work to
 * WorksheetInit.GeneralFunctions. Because the form and model fields are static, whatever one
 * instance stores is seen by all others.
 */
using System.Windows;
using CoreCommonTypes;
using System.Windows.Controls;
using ApplicationInfo=CoreInfo.ApplicationInfo;
namespace SkatteberakningsInit
{
    /// <summary>
    /// Interaction logic for p_bsnyd_2.xaml
    /// </summary>
    public partial class P_BSNYD_2_Init : ResourceDictionary
    {
        static CoreFormModel.FormModel model = null;
        static Forms.P_BSNYD_2 form = null;
        public P_BSNYD_2_Init()
        {
        }

        #region Events

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem tabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();   
            if(tabItem != null)
            {
                long ws_no = ApplicationInfo.FormInfo.GetWorksheetNo(tabItem.Name);
                // Worksheet number times 1000 plus offset 5; worksheet 12 gives 12005.
                long start_addr = ws_no * 1000 + 5;
                long blankettinstans = tabItem.Tag != null ? (long)tabItem.Tag : 0;
                // Looked up before the form is created and passed on to OnLoaded, keyed by
                // worksheet, instance and start address.
                long last_focused_element = CoreEventManager.EventManager.Instance.GetLastFocusedElement(ws_no, blankettinstans, start_addr);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(start_addr, blankettinstans, form, sender) as Forms.P_BSNYD_2;
                // Guards against a null form from the creation call or from the as-cast.
                if(form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(start_addr, blankettinstans, last_focused_element, form, sender, e) as Forms.P_BSNYD_2;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // The shared form becomes whatever OnUnloaded returns, or null if that is not a
            // P_BSNYD_2.
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BSNYD_2;
        }
        #endregion

        #region Properties
        public Forms.P_BSNYD_2 ActiveForm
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
