/*
 * Binds a canvas to its P_K4_1 form on load and unload, keeping the form and model in static
 * fields shared by all instances. Loading proceeds only for the matching sub-tab. It builds the
 * form number from the root tab's worksheet, reads the last focused element, and then has
 * GeneralFunctions create the form and load it. Unloading passes the form to
 * GeneralFunctions.OnUnloaded unless a guide dialog is open.
 */
using Forms;
using CoreEventManager;
using CoreFormModel;
using CoreInfo;
using WorksheetInit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using WinSkattMainClass;

namespace FormsInit
{
    public partial class P_K4_1_Init : ResourceDictionary
    {
        // Variabler
        private static FormModel model;
        private static P_K4_1 form;
        // Konstruktor
        public P_K4_1_Init()
        {
        }
        /* ------------------------------------------------------------------------
        * ON CANVAS LOADED / ON CANVAS UNLOADED
        * Event som appliceras med Canvasen i XAML. Allt som rör formuläret
        * sker här.
        * ------------------------------------------------------------------------ */
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem rootTabItem = WinSkattMain.Instance.GetRootTabItem();
            TabItem tabItem = WinSkattMain.Instance.GetSubTabItem();

            //W 2017
            if (rootTabItem != null)
            {
                // Only a sub-tab Tag that parses to 225000 proceeds, and non-numeric text makes
                // long.Parse throw.
                if (long.Parse(tabItem.Tag.ToString()) == 225000)
                {
                    long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                    // Worksheet number times 1000, so worksheet 3 gives 3000.
                    long no = worksheetNo * 1000;
                    // The unboxing cast needs a boxed long in the Tag, and a null Tag gives 0.
                    long multNo = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
                    long focusedElementNo = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, multNo, no);
                    form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(no, multNo, form, sender) as P_K4_1;
                    // The as-cast gives null for another type, and then OnLoaded is skipped.
                    if (form != null)
                        form = GeneralFunctions.OnLoaded(no, multNo, focusedElementNo, form, sender, e) as P_K4_1;
                }
            }
        }
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // An open guide dialog leaves the stored form as it is.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
                return;

            form = GeneralFunctions.OnUnloaded(form) as P_K4_1;
        }
        #region PROPERTIES

        public P_K4_1 ActiveForm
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
    // klass
}
