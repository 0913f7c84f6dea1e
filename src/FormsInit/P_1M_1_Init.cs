/*
 * Binds a canvas's Loaded and Unloaded events to one P_1M_1 form held in static fields shared by
 * every instance. Loading creates the form through GeneralFunctions, then loads it with the last
 * focused element; unloading passes it to OnUnloaded unless GuideInstallningar.isDialogOpen is
 * set.
 */
namespace FormsInit
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using CoreEventManager;
    using EventManager = CoreEventManager.EventManager;
    using CoreFormModel;
    using CoreInfo;
    using WinSkattMainClass;
    using WorksheetInit;

    public partial class P_1M_1_Init : ResourceDictionary
    {
        private static FormModel model;
        private static Forms.P_1M_1 form;

        public P_1M_1_Init()
        {
        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem rootTabItem = WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMain.Instance.GetSubTabItem();
            // Only the root tab is null-checked; the sub tab's Tag must be non-null and parse as a
            // long, or this throws.
            if (rootTabItem != null && (long.Parse(subTabItem.Tag.ToString()) == 103000))
            {
                long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                // Form key is the worksheet number times 1000 (0x3e8), so worksheet 7 gives 7000.
                long num2 = worksheetNo * 0x3e8L;
                // A set Tag must hold a boxed long for this unboxing cast; a null Tag gives 0.
                long num3 = (rootTabItem.Tag != null) ? ((long) rootTabItem.Tag) : 0;
                long lastFocusedElement = EventManager.Instance.GetLastFocusedElement(worksheetNo, num3, num2);

                form = GeneralFunctions.OnLoadedCreateInstance(num2, num3, form, sender) as Forms.P_1M_1;
                // The as cast yields null for any other type, so OnLoaded only runs on a P_1M_1
                // form.
                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(num2, num3, lastFocusedElement, form, sender, e) as Forms.P_1M_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While the flag is set, the static form is kept for the next load.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen) return;

            form = GeneralFunctions.OnUnloaded(form) as Forms.P_1M_1;
        }

        public Forms.P_1M_1 ActiveForm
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
