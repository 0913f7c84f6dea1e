/*
 * Binds a canvas to its P_K2_1 form on load and unload, and keeps the form and model in static
 * fields shared by every instance of this class. Loading checks the selected tabs and derives the
 * form number from the root tab's worksheet. It then reads the last focused element and asks
 * GeneralFunctions first to create the form and then to load it. Unloading hands the form to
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
    public partial class P_K2_1_Init : ResourceDictionary
    {
        // Variabler
        private static FormModel model;
        private static P_K2_1 form;
        // Konstruktor
        public P_K2_1_Init()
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
                // Only a sub-tab whose Tag parses to 240000 goes on, and long.Parse throws on
                // non-numeric text.
                if (long.Parse(tabItem.Tag.ToString()) == 240000)
                {
                    long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                    // The form number is the worksheet number times 1000, so worksheet 12 gives
                    // 12000.
                    long no = worksheetNo * 1000;
                    // The Tag must box a long for this unboxing cast to work, and a null Tag gives
                    // 0.
                    long multNo = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
                    long focusedElementNo = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, multNo, no);
                    form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(no, multNo, form, sender) as P_K2_1;
                    // The as-cast yields null for any other type, and then OnLoaded is skipped and
                    // form stays null.
                    if (form != null)
                        form = GeneralFunctions.OnLoaded(no, multNo, focusedElementNo, form, sender, e) as P_K2_1;
                }
            }
        }
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While the dialog is open, the stored form is kept unchanged.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
                return;

            form = GeneralFunctions.OnUnloaded(form) as P_K2_1;
        }
        #region PROPERTIES

        public P_K2_1 ActiveForm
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
