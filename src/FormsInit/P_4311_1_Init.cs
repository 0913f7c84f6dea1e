/*
 * Connects a worksheet canvas's Loaded and Unloaded events to shared helper routines, keeping one
 * static form per class. Loading runs only for the matching sub tab and reuses the stored form.
 * Unloading releases the form unless a guide dialog is open.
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
    /// Interaction logic for p_4311_1.xaml
    /// </summary>
    public partial class P_4311_1_Init : ResourceDictionary {

        private static FormModel model;
        private static Forms.P_4311_1 form;
        public void CanvasLoaded(object sender, RoutedEventArgs e) {
            TabItem root = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem sub = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // Runs only when the sub tab's Tag text parses to 338000. Root is null-checked, but
            // sub and its Tag must already be set.
            if (root != null && long.Parse(sub.Tag.ToString()) == 338000) {
                long blankettNummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(root.Name);
                long curForm = blankettNummer * 1000;
                long tabId = root.Tag != null ? (long)root.Tag : 0;

                long lastFocusedElement = EventManager.Instance.GetLastFocusedElement(blankettNummer, tabId, curForm);

                // The stored form goes in, and the helper's result replaces it. A result of
                // another type becomes null, so OnLoaded is skipped.
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(curForm, tabId, form, sender) as Forms.P_4311_1;
                if (form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(curForm, tabId, lastFocusedElement, form, sender, e) as Forms.P_4311_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e) {
            if (GuideInstallningar.isDialogOpen)
                return;
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_4311_1;
        }

        public Forms.P_4311_1 ActiveForm {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model {
            get { return model; }
            set { model = value; }
        }
    }
}
