/*
 * Runs a Forms.P_BR_19 form through GeneralFunctions when its canvas loads and unloads. On load it
 * checks the sub tab, derives a form manager id from the root tab, gets the last focused element,
 * and then creates and loads the form. On unload it passes the form back to GeneralFunctions.
 */
namespace FormsInit
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using CoreEventManager;
    using EventManager = CoreEventManager.EventManager;
    using CoreFormModel;
    using CoreInfo;
    using CoreTableModel;
    using Forms;
    using WinSkattMainClass;
    using WinSkatt.Guides.VerktygInstallningar;
    using WorksheetInit;

    /// <summary>
    /// Interaction logic for P_BR_19.xaml
    /// </summary>
    public partial class P_BR_19_Init : ResourceDictionary
    {
        /// <summary>
        /// These fields are static, so every instance of this class shares one model and one form.
        /// </summary>
        private static FormModel model;
        private static Forms.P_BR_19 form;
        public P_BR_19_Init()
        {
        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            var rti = WinSkattMain.Instance.GetRootTabItem();
            var s_dada_001 = WinSkattMain.Instance.GetSubTabItem();
            // Continues only when there is a root tab and the sub tab's Tag parses to 586090.
            if (rti != null && long.Parse(s_dada_001.Tag.ToString()) == 586090)
            {
                var worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rti.Name);
                // For example, worksheet 3 gives 3 * 1000 + 90 = 3090.
                var formManagerId = (worksheetNo * 1000) + 90;
                var instanceNumber = rti.Tag != null ? (long)rti.Tag : 0;
                var elementUniqueId = EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNumber, formManagerId);
                form = GeneralFunctions.OnLoadedCreateInstance(formManagerId, instanceNumber, form, sender) as Forms.P_BR_19;
                // Loading runs only if creation returned a P_BR_19; the as cast turns any other
                // type into null.
                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(formManagerId, instanceNumber, elementUniqueId, form, sender, e) as Forms.P_BR_19;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While this flag is set, the form is kept as it is.
            if (GuideInstallningar.isDialogOpen)
                return;

            form = GeneralFunctions.OnUnloaded(form) as Forms.P_BR_19;
        }

        public Forms.P_BR_19 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }
    }
}
