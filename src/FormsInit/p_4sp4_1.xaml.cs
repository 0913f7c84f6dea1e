/*
 * Manages the P_4SP4_1 form across canvas load and unload events. Loading acts only when a root
 * tab exists and the sub-tab Tag parses to 218000. It turns the root tab's name into worksheet and
 * table numbers and its Tag into a period value, then passes these with the last focused element
 * through the two GeneralFunctions load calls in order. Unloading is skipped while
 * GuideInstallningar.isDialogOpen is set.
 */
using System.Windows;
using System.Windows.Controls;
using WinSkattMainClass;
using CoreFormModel;
using CoreInfo;
using WorksheetInit;
using CoreEventManager;
using EventManager = CoreEventManager.EventManager;
using CoreTableModel;
using WinSkatt.Guides.VerktygInstallningar;

namespace FormsInit
{
    public partial class P_4SP4_1_Init : ResourceDictionary
    {
        private static FormModel model;
        private static Forms.P_4SP4_1 form;

        public P_4SP4_1_Init()
        {
        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            var rootTabItem = WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMain.Instance.GetSubTabItem();
            // This is evaluated only when rootTabItem is non-null; the sub-tab Tag text must then
            // parse as a long, or long.Parse throws.
            if (rootTabItem != null && long.Parse(subTabItem.Tag.ToString()) == 218000)
            {
                long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                // Worksheet 5 yields table 5000.
                long tableNo = worksheetNo * 1000;

                long periodAndYear = (rootTabItem.Tag != null) ? (long)rootTabItem.Tag : 0;

                long lastFocusedElement = EventManager.Instance.GetLastFocusedElement(worksheetNo, periodAndYear, tableNo);
                form = GeneralFunctions.OnLoadedCreateInstance(tableNo, periodAndYear, form, sender) as Forms.P_4SP4_1;
                if (form != null)
                    form = GeneralFunctions.OnLoaded(tableNo, periodAndYear, lastFocusedElement, form, sender, e) as Forms.P_4SP4_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            if (GuideInstallningar.isDialogOpen) {
                return;
            }
            form = GeneralFunctions.OnUnloaded(form) as Forms.P_4SP4_1;            
        }


        public Forms.P_4SP4_1 ActiveForm { get { return form; } set { form = value; } }
        public FormModel Model { get { return model; } set { model = value; } }

    }
}
