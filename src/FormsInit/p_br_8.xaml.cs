/*
 * Ties the P_BR_8 form to canvas events: loading derives ids from the root tab and lets
 * GeneralFunctions create and then load the form, while unloading hands it back unless the
 * settings dialog flag is set. The form and model are static, so all instances share them.
 */
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls;
using CoreFormModel;
using CoreInfo;
using CoreEventManager;
using System.Windows;
using System.Windows.Controls;
using ObdeLin;
using WorksheetInit;

namespace FormsInit
{
    public partial class P_BR_8_Init : ResourceDictionary
    {
        private static FormModel model = null;
        private static Forms.P_BR_8 form = null;

        public P_BR_8_Init()
            : base()
        {
        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem rootTabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem selectedTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            // Only a sub-tab whose tag parses to 586035 loads this form; on any other tab nothing
            // changes.
            if (rootTabItem != null && long.Parse(selectedTab.Tag.ToString()) == 586035)
            {
                long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                // For example, worksheet number 586 gives 586 * 1000 + 35 = 586035.
                long formId = (worksheetNo * 1000) + 35;

                // Tag must hold a boxed long or the unboxing cast throws; a null Tag gives
                // instance 0.
                long instansId = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
                long lastFocusedElementId = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instansId, formId);
                form = GeneralFunctions.OnLoadedCreateInstance(formId, instansId, form, sender) as Forms.P_BR_8;
                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(formId, instansId, lastFocusedElementId, form, sender, e) as Forms.P_BR_8;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While the dialog flag is set, unloading is skipped and the static form keeps its
            // reference.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
                return;

            form = GeneralFunctions.OnUnloaded(form) as Forms.P_BR_8;
        }

        #region Properties

        public Forms.P_BR_8 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

        #endregion
    }
}
