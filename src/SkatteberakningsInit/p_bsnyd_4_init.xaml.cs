/*
 * Wires the P_BSNYD_4 form to the worksheet shown in the root tab, creating and loading it when
 * the canvas loads and passing it to the unload step when the canvas unloads. The form and model
 * are static fields, so there is one of each for all instances.
 */
using System.Windows;
using CoreCommonTypes;
using System.Windows.Controls;
using ApplicationInfo=CoreInfo.ApplicationInfo;
namespace SkatteberakningsInit
{
    /// <summary>
    /// Interaction logic for p_bsnyd_4.xaml
    /// </summary>
    public partial class P_BSNYD_4_Init : ResourceDictionary
    {
        static CoreFormModel.FormModel model = null;
        static Forms.P_BSNYD_4 form = null;
        public P_BSNYD_4_Init()
        {
        }

        #region Events

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem tabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();   
            if(tabItem != null)
            {
                long ws_no = ApplicationInfo.FormInfo.GetWorksheetNo(tabItem.Name);
                // Offset 15 on the worksheet base, so worksheet 2 gives start address 2015.
                long start_addr = ws_no * 1000 + 15;
                long blankettinstans = tabItem.Tag != null ? (long)tabItem.Tag : 0;
                // Fetched before the form is created and passed to OnLoaded; the lookup uses
                // worksheet, instance and start address.
                long last_focused_element = CoreEventManager.EventManager.Instance.GetLastFocusedElement(ws_no, blankettinstans, start_addr);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(start_addr, blankettinstans, form, sender) as Forms.P_BSNYD_4;
                if(form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(start_addr, blankettinstans, last_focused_element, form, sender, e) as Forms.P_BSNYD_4;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // OnUnloaded's result replaces the form; the as-cast stores null if it is not a
            // P_BSNYD_4.
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BSNYD_4;
        }
        #endregion

        #region Properties
        public Forms.P_BSNYD_4 ActiveForm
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
