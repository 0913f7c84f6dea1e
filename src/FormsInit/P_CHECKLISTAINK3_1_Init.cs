/*
 * Routes a worksheet canvas's load and unload through shared helpers, storing the form statically
 * so all instances see one copy. Load acts only when the root tab exists and the sub tab's Tag
 * reads 146000. Unload is skipped while a guide dialog is open.
 */
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;
using CoreEventManager;
using EventManager = CoreEventManager.EventManager;
using WinSkatt.Guides.VerktygInstallningar;

namespace FormsInit {
    public partial class P_CHECKLISTAINK3_1_Init : ResourceDictionary {

        private static FormModel model;
        private static Forms.P_CHECKLISTAINK3_1 form;
        public void CanvasLoaded(object sender, RoutedEventArgs e) {
            TabItem root = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem sub = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            if (root != null && long.Parse(sub.Tag.ToString()) == 146000) {
                long blankettNummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(root.Name);
                // For example, worksheet number 3 yields form id 3000, which is also passed to the
                // focus lookup.
                long curForm = blankettNummer * 1000;
                long tabId = root.Tag != null ? (long)root.Tag : 0;

                long lastFocusedElement = EventManager.Instance.GetLastFocusedElement(blankettNummer, tabId, curForm);

                // A null result here means OnLoaded is not called and the field stays null until
                // the next load.
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(curForm, tabId, form, sender) as Forms.P_CHECKLISTAINK3_1;
                if (form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(curForm, tabId, lastFocusedElement, form, sender, e) as Forms.P_CHECKLISTAINK3_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e) {
            if (GuideInstallningar.isDialogOpen)
                return;
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_CHECKLISTAINK3_1;
        }

        public Forms.P_CHECKLISTAINK3_1 ActiveForm {
            // The getter and setter go straight to the static field, so changes affect every
            // instance.
            get { return form; }
            set { form = value; }
        }

        public FormModel Model {
            get { return model; }
            set { model = value; }
        }
    }
}
