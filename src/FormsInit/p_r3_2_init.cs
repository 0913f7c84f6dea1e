/*
 * Drives one shared form from a canvas's Loaded and Unloaded events. On load, and only when the
 * selected sub tab is tagged 191005, it takes a form number and mode from the root tab, asks
 * EventManager for the last focused element, then has GeneralFunctions create and load the form.
 * On unload it passes the form to GeneralFunctions unless a guide dialog is open.
 */
using CoreFormModel;
using CoreEventManager;
using EventManager = CoreEventManager.EventManager;
using CoreInfo;
using Forms;
using WinSkatt.Guides.VerktygInstallningar;
using System.Windows;
using System.Windows.Controls;
using WinSkattMainClass;
using WorksheetInit;

namespace FormsInit
{
    /// <summary>
    /// Interaction logic for p_r3_2.xaml
    /// </summary>
    public partial class P_R3_2_Init
    {
        private static FormModel model;

        /// <summary>
        /// Static, so all instances share one form, and each GeneralFunctions call receives it and
        /// replaces it.
        /// </summary>
        private static P_R3_2 form;

        public P_R3_2_Init() { }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            var rootItem = WinSkattMain.Instance.GetRootTabItem();
            var subItem = WinSkattMain.Instance.GetSubTabItem();

            if (rootItem != null && long.Parse(subItem.Tag.ToString()) == 191005)
            {
                var worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootItem.Name);
                // Offset 5 inside the worksheet, so worksheet 191 gives 191000 + 5 = 191005.
                var fNo = worksheetNo * 1000 + 5;
                var formMode = rootItem.Tag != null ? (long) rootItem.Tag : 0;

                var lastFocusedControl = EventManager.Instance.GetLastFocusedElement(worksheetNo, formMode, fNo);

                form = GeneralFunctions.OnLoadedCreateInstance(fNo, formMode, form, sender) as P_R3_2;

                if (form != null)
                    form = GeneralFunctions.OnLoaded(fNo, formMode, lastFocusedControl, form, sender, e) as P_R3_2;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While the guide dialog is open, unloading keeps the current form.
            if (GuideInstallningar.isDialogOpen)
                return;

            form = GeneralFunctions.OnUnloaded(form) as P_R3_2;
        }

        public P_R3_2 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public  FormModel Model
        {
            get { return model; }
            set { model = value; }
        }
    }
}
