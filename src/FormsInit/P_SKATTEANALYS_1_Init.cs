/*
 * Connects a worksheet canvas's load and unload to shared form helpers, keeping the form in a
 * static field. Load acts only for sub tab 759000, and unload releases the form unless a guide
 * dialog is open. A static accessor also exposes the form to code that has no instance.
 */
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;
using CoreEventManager;
using EventManager = CoreEventManager.EventManager;
using WinSkatt.Guides.VerktygInstallningar;
namespace FormsInit {
    /// <summary>
    /// Interaction logic for p_skatteanalys_1.xaml
    /// </summary>
    public partial class P_SKATTEANALYS_1_Init : ResourceDictionary {

        private static FormModel model;
        private static Forms.P_SKATTEANALYS_1 form;
        public void CanvasLoaded(object sender, RoutedEventArgs e) {
            TabItem root = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem sub = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            if (root != null && long.Parse(sub.Tag.ToString()) == 759000) {
                long blankettNummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(root.Name);
                long curForm = blankettNummer * 1000;
                long tabId = root.Tag != null ? (long)root.Tag : 0;

                long lastFocusedElement = EventManager.Instance.GetLastFocusedElement(blankettNummer, tabId, curForm);

                // The stored form is handed in and replaced by the result. A null or other-typed
                // result skips OnLoaded.
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(curForm, tabId, form, sender) as Forms.P_SKATTEANALYS_1;
                if (form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(curForm, tabId, lastFocusedElement, form, sender, e) as Forms.P_SKATTEANALYS_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e) {
            if (GuideInstallningar.isDialogOpen)
                return;
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_SKATTEANALYS_1;
        }

        /// <summary>
        /// Returns the same static field as ActiveForm without needing an instance, and gives null
        /// until a load or ActiveForm sets it.
        /// </summary>
        public static Forms.P_SKATTEANALYS_1 GetActiveForm() {
            return form;
        }

        public Forms.P_SKATTEANALYS_1 ActiveForm {
            get { return form; }
            set { form = value; }
        }

        /// <summary>
        /// Backed by a static field shared by every instance.
        /// </summary>
        public FormModel Model {
            get { return model; }
            set { model = value; }
        }
    }
}
