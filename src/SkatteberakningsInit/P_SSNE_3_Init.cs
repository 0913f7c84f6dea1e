/*
 * Creates and loads the P_SSNE_3 form when its worksheet canvas loads, and passes it to the shared
 * unload helper when the canvas unloads. The form lives in a static field that both handlers and
 * the ActiveForm property replace, so every instance of this dictionary shares it.
 */
namespace SkatteberakningsInit
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Resources;
    using ActiproSoftware.Windows.Controls.Ribbon;
    using CoreMainForm;
    using CoreFormModel;

    /// <summary>
    /// Interaction logic for P_SSNE_3.xaml
    /// </summary>
    public partial class P_SSNE_3_Init : System.Windows.ResourceDictionary 
    {
        static FormModel model;
        static Forms.P_SSNE_3 form;

        public P_SSNE_3_Init()
        {
        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem ti = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            if(ti != null)
            {
                long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(ti.Name);
                // Offset 10 picks this form's element: worksheet 12 gives element 12010.
                long doubleClickElementNo = worksheetNo * 1000 + 10;

                long instanceNo = ti.Tag != null ? (long)(ti.Tag) : 0;

                // Fetched for this worksheet, instance and element before the form is created,
                // then handed to OnLoaded.
                long lastFocused = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNo, doubleClickElementNo);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(doubleClickElementNo, instanceNo, form, sender) as Forms.P_SSNE_3;
                // OnLoaded runs only when creation yields a P_SSNE_3; otherwise form is left null.
                if (form != null)
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(doubleClickElementNo, instanceNo, lastFocused, form, sender, e) as Forms.P_SSNE_3;
                }

            }

        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_SSNE_3;
        }

        public Forms.P_SSNE_3 ActiveForm
        {
            get { return form; }
            // Writes the static field, so the next CanvasLoaded passes this value to
            // OnLoadedCreateInstance.
            set { form = value; }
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
