/*
 * Manages a worksheet canvas's load and unload through shared WorksheetInit routines, with one
 * static form held per class. On load, only for sub tab 170000, it builds ids from the root tab
 * and hands over the stored form. On unload it releases the form unless a guide dialog is open.
 */
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;
using CoreEventManager;
using EventManager = CoreEventManager.EventManager;
using WinSkatt.Guides.VerktygInstallningar;
namespace FormsInit {
    /// <summary>
    /// Interaction logic for p_arsmoms_1.xaml
    /// </summary>
    public partial class P_ARSMOMS_1_Init : ResourceDictionary {

        private static FormModel model;
        private static Forms.P_ARSMOMS_1 form;
        public void CanvasLoaded(object sender, RoutedEventArgs e) {
            TabItem root = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem sub = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // long.Parse needs the sub tab's Tag text to be numeric, and other values throw rather
            // than skip the block.
            if (root != null && long.Parse(sub.Tag.ToString()) == 170000) {
                long blankettNummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(root.Name);
                long curForm = blankettNummer * 1000;
                long tabId = root.Tag != null ? (long)root.Tag : 0;

                long lastFocusedElement = EventManager.Instance.GetLastFocusedElement(blankettNummer, tabId, curForm);

                // The stored form goes in and the helper's result replaces it. A result of another
                // type becomes null, which skips OnLoaded.
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(curForm, tabId, form, sender) as Forms.P_ARSMOMS_1;
                if (form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(curForm, tabId, lastFocusedElement, form, sender, e) as Forms.P_ARSMOMS_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e) {
            if (GuideInstallningar.isDialogOpen)
                return;
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_ARSMOMS_1;
        }

        public Forms.P_ARSMOMS_1 ActiveForm {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model {
            get { return model; }
            set { model = value; }
        }
    }
}
