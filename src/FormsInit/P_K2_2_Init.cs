/*
 * Attaches the P_K2_2 form to a canvas as it loads and unloads, with the form and model held in
 * statics shared by all instances. On load, a matching sub-tab leads to a form number built from
 * the root tab's worksheet. The last focused element is looked up, and GeneralFunctions then
 * creates the form and loads it. On unload, the form goes to GeneralFunctions.OnUnloaded, except
 * while a guide dialog is open.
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
    public partial class P_K2_2_Init : ResourceDictionary
    {
        // Variabler
        private static FormModel model;
        private static P_K2_2 form;
        // Konstruktor
        public P_K2_2_Init()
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
                // The sub-tab's Tag text must parse to 240005, and any other number leaves form
                // untouched.
                if (long.Parse(tabItem.Tag.ToString()) == 240005)
                {
                    long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                    // Worksheet number times 1000 plus 5, so worksheet 12 gives 12005.
                    long no = worksheetNo * 1000 + 5;
                    // A null root Tag gives 0, and a non-null Tag must hold a boxed long.
                    long multNo = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
                    long focusedElementNo = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, multNo, no);
                    form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(no, multNo, form, sender) as P_K2_2;
                    // OnLoaded runs only when the created instance is a P_K2_2.
                    if (form != null)
                        form = GeneralFunctions.OnLoaded(no, multNo, focusedElementNo, form, sender, e) as P_K2_2;
                }
            }
        }
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
                return;

            // The result of OnUnloaded replaces the stored form, and becomes null if it is not a
            // P_K2_2.
            form = GeneralFunctions.OnUnloaded(form) as P_K2_2;
        }
        #region PROPERTIES

        public P_K2_2 ActiveForm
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
