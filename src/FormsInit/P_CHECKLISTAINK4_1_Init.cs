/*
 * Handles a worksheet canvas's Loaded and Unloaded events through the WorksheetInit helpers,
 * keeping the current form in a static field. On load, for sub tab 147000, it computes the form
 * and tab ids and looks up the last focused element. It then creates or reuses the form and runs
 * OnLoaded. On unload it releases the form.
 */
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;
using CoreEventManager;
using EventManager = CoreEventManager.EventManager;
using WinSkatt.Guides.VerktygInstallningar;
namespace FormsInit {
    /// <summary>
    /// Interaction logic for p_checklistAink4_1.xaml
    /// </summary>
    public partial class P_CHECKLISTAINK4_1_Init : ResourceDictionary {

        private static FormModel model;
        private static Forms.P_CHECKLISTAINK4_1 form;
        public void CanvasLoaded(object sender, RoutedEventArgs e) {
            TabItem root = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem sub = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // Root is null-checked first, but sub is not, so the sub tab and its Tag must exist.
            if (root != null && long.Parse(sub.Tag.ToString()) == 147000) {
                long blankettNummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(root.Name);
                long curForm = blankettNummer * 1000;
                long tabId = root.Tag != null ? (long)root.Tag : 0;

                long lastFocusedElement = EventManager.Instance.GetLastFocusedElement(blankettNummer, tabId, curForm);

                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(curForm, tabId, form, sender) as Forms.P_CHECKLISTAINK4_1;
                if (form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(curForm, tabId, lastFocusedElement, form, sender, e) as Forms.P_CHECKLISTAINK4_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e) {
            // Returning early keeps the form held while a guide dialog is open.
            if (GuideInstallningar.isDialogOpen)
                return;
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_CHECKLISTAINK4_1;
        }

        public Forms.P_CHECKLISTAINK4_1 ActiveForm {
            get { return form; }
            set { form = value; }
        }

        /// <summary>
        /// Backed by a static field, so the model is shared by every instance.
        /// </summary>
        public FormModel Model {
            get { return model; }
            set { model = value; }
        }
    }
}
