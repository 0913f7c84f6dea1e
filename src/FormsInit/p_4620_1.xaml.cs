/*
 * Ties a form object to a canvas's load and unload events when the selected sub tab is tagged
 * 412000. Loading derives ids from the root tab and creates, then restores, the form through
 * shared helpers. Unloading hands the form back to those helpers.
 */
namespace FormsInit
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class P_4620_1_Init : ResourceDictionary
    {
        private static CoreFormModel.FormModel model;
        /// <summary>
        /// Static, so all instances of this class share it, and it persists between loads.
        /// </summary>
        private static Forms.P_4620_1 form;

        public P_4620_1_Init()
        {
        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem _rootTabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem _subTabItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // A null root tab short-circuits before the sub tab's Tag is parsed. Any other tag
            // leaves the form alone.
            if (_rootTabItem != null && long.Parse(_subTabItem.Tag.ToString()) == 412000)
            {
                //STARTA MED ATT HÄMTA DEN SENASTE EVENT-FIND
                long worksheetId;
                worksheetId = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(_rootTabItem.Name);
                // For example, worksheet number 12 gives form id 12000.
                long formId = worksheetId * 1000;
                long year = _rootTabItem.Tag != null ? (long)_rootTabItem.Tag : 0;

                long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetId, year, formId);

                // The as cast gives null if the helper returns another type, and OnLoaded is then
                // skipped.
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(formId, year, form, sender) as Forms.P_4620_1;
                if (form != null)
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(formId, year, lastFocusedElement, form, sender, e) as Forms.P_4620_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While this flag is set, the form is kept instead of being unloaded.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }

            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_4620_1;
        }

        public Forms.P_4620_1 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public CoreFormModel.FormModel Model
        {
            get { return model; }
            set { model = value; }
        }
    }
}
