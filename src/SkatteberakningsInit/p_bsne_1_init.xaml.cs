/*
 * Attaches the P_BSNE_1 form to the root tab's worksheet when its canvas loads, and passes it to
 * WorksheetInit.GeneralFunctions on unload. The form and the model sit in static fields shared by
 * all instances, and the two properties read and write those same fields.
 */
using System.Windows;
using CoreCommonTypes;
using ApplicationInfo=CoreInfo.ApplicationInfo;
using System.Windows.Controls;
namespace SkatteberakningsInit
{
    /// <summary>
    /// Interaction logic for p_bsne_1.xaml
    /// </summary>
    public partial class P_BSNE_1_Init : ResourceDictionary
    {
        static CoreFormModel.FormModel model = null;
        static Forms.P_BSNE_1 form = null;
        public P_BSNE_1_Init()
        {
        }

        #region Events

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem tabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();   
            if(tabItem != null)
            {
                long ws_no = ApplicationInfo.FormInfo.GetWorksheetNo(tabItem.Name);
                // This form's offset is 0, so the start address is the worksheet number times
                // 1000; worksheet 7 gives 7000.
                long start_addr = ws_no * 1000 + 0;
                long blankettinstans = tabItem.Tag != null ? (long)tabItem.Tag : 0;
                // The last focused element is fetched before the form is created, keyed by
                // worksheet, instance and start address.
                long last_focused_element = CoreEventManager.EventManager.Instance.GetLastFocusedElement(ws_no, blankettinstans, start_addr);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(start_addr, blankettinstans, form, sender) as Forms.P_BSNE_1;
                if(form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(start_addr, blankettinstans, last_focused_element, form, sender, e) as Forms.P_BSNE_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // The result of OnUnloaded, cast to this form type or null, replaces the shared form.
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BSNE_1;
        }
        #endregion

        #region Properties
        public Forms.P_BSNE_1 ActiveForm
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
