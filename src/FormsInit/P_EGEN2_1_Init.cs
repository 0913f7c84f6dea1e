/*
 * Binds a form page to the main window's tabs. On canvas load it goes ahead only for the sub tab
 * tagged 201000, derives the form number and instance from the root tab, and fetches the last
 * focused element. The shared helpers then create and load the form, which is kept in a static
 * field shared by all instances. Unload passes the form back to the helpers unless
 * GuideInstallningar.isDialogOpen is set.
 */
namespace FormsInit
{
    using System.Windows;
    using System.Windows.Controls;
    using CoreEventManager;
    using CoreFormModel;
    using CoreInfo;
    using WorksheetInit;
    using WinSkattMainClass;
    using Forms;

    /// <summary>
    /// Interaction logic for P_EGEN2_1.xaml
    /// </summary>
    public partial class P_EGEN2_1_Init : ResourceDictionary
    {
        private static FormModel model;
        private static P_EGEN2_1 form;

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            var rootTabItem = WinSkattMain.Instance.GetRootTabItem();
            var subTabItem = WinSkattMain.Instance.GetSubTabItem();

            if (rootTabItem == null)
                return;

            // The Tag is parsed from its text, so it must hold a number.
            if (long.Parse(subTabItem.Tag.ToString()) != 201000)
                return;

            var parentFormNumber = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
            // Worksheet number times 1000; worksheet 4 gives form number 4000.
            var formNumber = parentFormNumber * 1000;
            var formInstance = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
            var lastElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(parentFormNumber, formInstance, formNumber);

            form = GeneralFunctions.OnLoadedCreateInstance(formNumber, formInstance, form, sender) as P_EGEN2_1;

            // The as casts leave form null if a helper returns another type, and then OnLoaded is
            // skipped.
            if (form != null)
                form = GeneralFunctions.OnLoaded(formNumber, formInstance, lastElement, form, sender, e) as P_EGEN2_1;
        }
        public void CanvasUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
                return;

            form = GeneralFunctions.OnUnloaded(form) as P_EGEN2_1;
        }


        public P_EGEN2_1 ActiveForm
        {
            get
            {
                return form;
            }

            set
            {
                form = value;
            }
        }
        public FormModel Model
        {
            get
            {
                return model;
            }

            set
            {
                model = value;
            }
        }
    }
}
