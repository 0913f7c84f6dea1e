/*
 * Manages one static P_2_1 form for a canvas across its Loaded and Unloaded events. Loading goes
 * ahead only for the matching sub tab. It computes a form id and a repetition id from the root
 * tab, takes the last focused element, and passes them to GeneralFunctions to create and then load
 * the form. Unloading passes the form back unless a dialog is open. GetActiveForm exposes the form
 * statically.
 */
namespace FormsInit
{
    using System.Windows;
    using System.Windows.Controls;

    using CoreEventManager;
    using EventManager = CoreEventManager.EventManager;
    using CoreFormModel;
    using CoreInfo;


    using WinSkattMainClass;
    using Forms;
    using WorksheetInit;

    public partial class P_2_1_Init : ResourceDictionary
    {
        public P_2_1_Init()
        {
        }

        /// <summary>
        /// Static fields, so all instances and the static GetActiveForm see one form and one model.
        /// </summary>
        static private FormModel model;
        static private Forms.P_2_1 form;

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            var rootItem = WinSkattMain.Instance.GetRootTabItem();

            var subItem = WinSkattMain.Instance.GetSubTabItem();
            // The sub tab tag must parse to 135000, and a non-numeric tag throws in long.Parse. A
            // null root tab item stops loading.
            if ((rootItem != null) && (long.Parse(subItem.Tag.ToString()) == 135000))
            {
                var worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootItem.Name);
                // The form id is the worksheet number times 1000, so worksheet 3 gives 3000.
                var blankettFormId = (worksheetNo * 1000);
                // A null root tag means repetition 0. Otherwise the tag must be a boxed long.
                var blankettRepetitionsId = rootItem.Tag != null ? (long)rootItem.Tag : 0;


                var elementName = EventManager.Instance.GetLastFocusedElement(worksheetNo, blankettRepetitionsId, blankettFormId);

                // If GeneralFunctions returns something other than a P_2_1, the as cast stores
                // null and OnLoaded is skipped.
                form = GeneralFunctions.OnLoadedCreateInstance(blankettFormId, blankettRepetitionsId, form, sender) as Forms.P_2_1;

                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(blankettFormId, blankettRepetitionsId, elementName, form, sender, e) as Forms.P_2_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // Skips unloading while GuideInstallningar.isDialogOpen is set, keeping the current
            // form.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }

            form = GeneralFunctions.OnUnloaded(form) as Forms.P_2_1;
        }

        /// <summary>
        /// Static access to the form, matching the ActiveForm getter.
        /// </summary>
        public static Forms.P_2_1 GetActiveForm()
        {
            return form;
        }

        public Forms.P_2_1 ActiveForm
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
