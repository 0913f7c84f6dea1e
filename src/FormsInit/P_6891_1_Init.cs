/*
 * Binds a worksheet canvas's Loaded and Unloaded handlers to shared form helpers, holding the
 * current form in a static field. Loading proceeds only for sub tab 339000 and passes the stored
 * form and the last focused element to the helpers. Unloading hands the form back for release.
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
    /// Interaction logic for p_6891_1.xaml
    /// </summary>
    public partial class P_6891_1_Init : ResourceDictionary {

        private static FormModel model;
        private static Forms.P_6891_1 form;
        public void CanvasLoaded(object sender, RoutedEventArgs e) {
            TabItem root = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem sub = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            if (root != null && long.Parse(sub.Tag.ToString()) == 339000) {
                long blankettNummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(root.Name);
                long curForm = blankettNummer * 1000;
                long tabId = root.Tag != null ? (long)root.Tag : 0;

                // Looked up from the worksheet number, tab id and form id before the helpers run,
                // then passed to OnLoaded.
                long lastFocusedElement = EventManager.Instance.GetLastFocusedElement(blankettNummer, tabId, curForm);

                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(curForm, tabId, form, sender) as Forms.P_6891_1;
                if (form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(curForm, tabId, lastFocusedElement, form, sender, e) as Forms.P_6891_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e) {
            // While a guide dialog is open, unloading leaves the form field untouched.
            if (GuideInstallningar.isDialogOpen)
                return;
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_6891_1;
        }

        /// <summary>
        /// Setting this replaces the static form seen by every instance and by the next load.
        /// </summary>
        public Forms.P_6891_1 ActiveForm {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model {
            get { return model; }
            set { model = value; }
        }
    }
}
