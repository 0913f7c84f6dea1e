/*
 * Creates, loads and releases the P_SBCU_1 form as its worksheet canvas loads and unloads, through
 * the shared WorksheetInit.GeneralFunctions helpers. The form and model sit in static fields, so
 * every instance of this dictionary reads and replaces the same ones. ActiveForm returns whatever
 * the last load, unload or setter call left there.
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
    /// Interaction logic for P_SBCU_1.xaml
    /// </summary>
    public partial class P_SBCU_1_Init : System.Windows.ResourceDictionary 
    {
        /// <summary>
        /// Static, so it is shared by all instances of this class; nothing in this class reads it
        /// except the Model property.
        /// </summary>
        static FormModel model;
        static Forms.P_SBCU_1 form;

        /// <summary>
        /// Initializes a new instance of the <see cref="P_SBCU_1_Init"/> class.
        /// </summary>
        public P_SBCU_1_Init()
        {
        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            // Get the TabItem from the Root SubCanvasControl.
            TabItem ti = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            // Without a root tab nothing runs, and the static form keeps its previous value.
            if(ti != null)
            {
                // Get the worksheet number.
                long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(ti.Name);
                // Offset 0 picks this form's element within the worksheet: worksheet number 12
                // gives 12000.
                long doubleClickElementNo = worksheetNo * 1000 + 0;

                // Get the instance number.
                long instanceNo = ti.Tag != null ? (long)(ti.Tag) : 0;

                // Get last focused element to be focused first.
                long lastFocused = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNo, doubleClickElementNo);
                // The current form is passed in so the helper can reuse or replace it. A result
                // that is not a P_SBCU_1 becomes null through as, and OnLoaded is then skipped.
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(doubleClickElementNo, instanceNo, form, sender) as Forms.P_SBCU_1;
                if (form != null)
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(doubleClickElementNo, instanceNo, lastFocused, form, sender, e) as Forms.P_SBCU_1;
                }

            }

        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_SBCU_1;
        }

        public Forms.P_SBCU_1 ActiveForm
        {
            get { return form; }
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
