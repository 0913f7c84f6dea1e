/*
 * Hooks a worksheet canvas's load and unload to the WorksheetInit helpers, tracking the form in a
 * static field shared by all instances. On load it derives a form id and a tab id from the root
 * tab and passes them to the helpers. On unload it releases the form.
 */
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;
using CoreEventManager;
using EventManager = CoreEventManager.EventManager;
using WinSkatt.Guides.VerktygInstallningar;
using CoreInfo;

namespace FormsInit {
    /// <summary>
    /// Interaction logic for p_5319_1.xaml
    /// </summary>
    public partial class P_5319_1_Init : ResourceDictionary {

        private static FormModel model;
        /// <summary>
        /// Shared across instances, and load, unload and ActiveForm all read and replace it.
        /// </summary>
        private static Forms.P_5319_1 form;
        public void CanvasLoaded(object sender, RoutedEventArgs e) {
            TabItem root = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem sub = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            if (root != null && long.Parse(sub.Tag.ToString()) == 387000) {
                long blankettNummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(root.Name);
                // The form id is the worksheet number times 1000, so 7 becomes 7000.
                long curForm = blankettNummer * 1000;
                // Root's Tag must box a long for this cast to succeed, and a null Tag yields tab
                // id 0.
                long tabId = root.Tag != null ? (long)root.Tag : 0;

                long lastFocusedElement = EventManager.Instance.GetLastFocusedElement(blankettNummer, tabId, curForm);

                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(curForm, tabId, form, sender) as Forms.P_5319_1;
                if (form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(curForm, tabId, lastFocusedElement, form, sender, e) as Forms.P_5319_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e) {
            if (GuideInstallningar.isDialogOpen)
                return;
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_5319_1;
        }

        public Forms.P_5319_1 ActiveForm {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model {
            get { return model; }
            set { model = value; }
        }
    }
}
