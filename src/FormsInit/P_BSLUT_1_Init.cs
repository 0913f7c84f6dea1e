/*
 * Ties a worksheet canvas's Loaded and Unloaded events to the shared form helpers, keeping the
 * form in a static field. Load runs only for sub tab 591000 and derives a form id of the worksheet
 * number times 1000, plus the root tab's id. Unload passes the form to OnUnloaded.
 */
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;
using CoreEventManager;
using EventManager = CoreEventManager.EventManager;
using WinSkatt.Guides.VerktygInstallningar;
namespace FormsInit {
    /// <summary>
    /// Interaction logic for p_bslut_1.xaml
    /// </summary>
    public partial class P_BSLUT_1_Init : ResourceDictionary {

        private static FormModel model;
        /// <summary>
        /// Holds one form per class, shared by all instances, so a second load sees the form left
        /// by the first.
        /// </summary>
        private static Forms.P_BSLUT_1 form;
        public void CanvasLoaded(object sender, RoutedEventArgs e) {
            TabItem root = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem sub = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            if (root != null && long.Parse(sub.Tag.ToString()) == 591000) {
                long blankettNummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(root.Name);
                long curForm = blankettNummer * 1000;
                // A null Tag gives 0, and a non-null Tag must hold a boxed long or the cast
                // throws.
                long tabId = root.Tag != null ? (long)root.Tag : 0;

                long lastFocusedElement = EventManager.Instance.GetLastFocusedElement(blankettNummer, tabId, curForm);

                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(curForm, tabId, form, sender) as Forms.P_BSLUT_1;
                if (form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(curForm, tabId, lastFocusedElement, form, sender, e) as Forms.P_BSLUT_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e) {
            if (GuideInstallningar.isDialogOpen)
                return;
            // OnUnloaded's result replaces the field, and anything not of this form type leaves it
            // null.
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BSLUT_1;
        }

        public Forms.P_BSLUT_1 ActiveForm {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model {
            get { return model; }
            set { model = value; }
        }
    }
}
