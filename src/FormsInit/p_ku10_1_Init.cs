/*
 * Creates or restores a worksheet form when its canvas loads and hands it to a shared unload
 * helper when the canvas goes away. The load handler runs only if the sub tab's tag parses to
 * 424000. It derives the instance number and document id from the root tab, fetches the last
 * focused element, and passes all of these to the create and load helpers in that order. The form
 * is stored statically, so it outlives any single dictionary instance.
 */
using System.Windows;
using System.Windows.Controls;

using CoreConversionManager;
using CoreFormModel;
using CoreHelpManager;

using Forms;

namespace FormsInit
{
    /// <summary>
    /// Interaction logic for P_KU10_1_Init
    /// </summary>
    public partial class P_KU10_1_Init : ResourceDictionary
    {
        private static FormModel model;
        private static P_KU10_1 form = null;

        public P_KU10_1_Init()
        {
        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem tabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            if (tabItem != null && long.Parse(subTabItem.Tag.ToString()) == 424000)
            {
                long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(tabItem.Name);
                // Worksheet 12, for example, gives instance 12000.
                long formInstance = worksheetNo * 1000;
                long documentId = tabItem.Tag != null ? (long)tabItem.Tag : 0;
                long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, documentId, formInstance);

                // The result is cast with as, so a result of another type becomes null and
                // OnLoaded is not called.
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(formInstance, documentId, form, sender) as P_KU10_1;

                if (form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(formInstance, documentId, lastFocusedElement, form, sender, e) as P_KU10_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // An open dialog leaves the form untouched.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as P_KU10_1;
        }
        #region Properties

        public P_KU10_1 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }
        
        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }
        #endregion
    }
}
