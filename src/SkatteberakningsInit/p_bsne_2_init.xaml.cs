/*
 * Runs the load and unload steps for the P_BSNE_2 form against the worksheet shown in the root
 * tab. The tab supplies both the worksheet number, looked up from its Name, and the form instance,
 * read from its Tag.
 */
using System.Windows;
using CoreCommonTypes;
using System.Windows.Controls;
using ApplicationInfo=CoreInfo.ApplicationInfo;

namespace SkatteberakningsInit
{
    /// <summary>
    /// Interaction logic for p_bsne_2.xaml
    /// </summary>
    public partial class P_BSNE_2_Init : ResourceDictionary
    {
        /// <summary>
        /// Static, so setting Model through any instance changes it for all.
        /// </summary>
        static CoreFormModel.FormModel model = null;
        static Forms.P_BSNE_2 form = null;
        public P_BSNE_2_Init()
        {
        }

        #region Events

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem tabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            if (tabItem != null)
            {
                long ws_no = ApplicationInfo.FormInfo.GetWorksheetNo(tabItem.Name);
                // Offset 5: worksheet 2 yields start address 2005, which both the focus lookup and
                // the form calls receive.
                long start_addr = ws_no*1000 + 5;
                long blankettinstans = tabItem.Tag != null ? (long) tabItem.Tag : 0;
                long last_focused_element =
                    CoreEventManager.EventManager.Instance.GetLastFocusedElement(ws_no, blankettinstans, start_addr);
                form =
                    WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(start_addr, blankettinstans, form, sender) as
                    Forms.P_BSNE_2;

                // OnLoaded runs only once creation has produced a P_BSNE_2; otherwise the shared
                // form stays null.
                if (form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(start_addr, blankettinstans, last_focused_element,
                                                                   form, sender, e) as Forms.P_BSNE_2;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // The as-cast stores null if OnUnloaded returns anything other than a P_BSNE_2.
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BSNE_2;
        }

        #endregion

        #region Properties

        public Forms.P_BSNE_2 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public CoreFormModel.FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

        #endregion
    }
}
