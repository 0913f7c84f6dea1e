/*
 * Connects a resource dictionary's canvas load and unload events to one form object held in a
 * static field. On load, when the selected sub-tab's tag matches this sheet's value, it derives
 * the worksheet context and root post id, then lets GeneralFunctions create the form and apply the
 * last focus. On unload it hands the form back to GeneralFunctions unless the guide dialog flag is
 * set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using CoreFormModel;
using CoreTableModel;
using CoreCommonTypes;
using CoreSharedResources;
using CoreInfo;
using CoreEventManager;
using WorksheetInit;
using Forms;

namespace FormsInit
{
    public partial class P_KAPITALVINSTFAAB_1_Init : ResourceDictionary
    {

        public P_KAPITALVINSTFAAB_1_Init()
        {

        }

        #region Canvas events
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {

            TabItem rootTabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();


            // The sub-tab and its Tag must be non-null and numeric text for long.Parse to succeed;
            // any other tag value skips the whole setup.
            if (rootTabItem != null && long.Parse(subTabItem.Tag.ToString()) == 786000)
            {
                long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                // Context is the worksheet number scaled by 1000, for example worksheet 12 gives
                // 12000.
                long worksheetContext = worksheetNo * 1000;

                long rotpostID = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0; //rootpostidet innehåller alla collections man skapar vid formens tillkomst

                // Fetched before the form exists so OnLoaded can be told which element held focus
                // last.
                long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, rotpostID, worksheetContext);

                // The current form goes in so the helper sees any earlier instance; the as cast
                // yields null when the result is another type, and OnLoaded is then skipped.
                form = GeneralFunctions.OnLoadedCreateInstance(worksheetContext, rotpostID, form, sender) as P_KAPITALVINSTFAAB_1;

                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(worksheetContext, rotpostID, lastFocusedElement, form, sender, e) as P_KAPITALVINSTFAAB_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While the dialog flag is set, an unload leaves the form field untouched.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
                return;

            // Whatever OnUnloaded returns, null included, becomes the form the next load passes
            // in.
            form = GeneralFunctions.OnUnloaded(form) as P_KAPITALVINSTFAAB_1;
            return;
        }

        #endregion

        /// <summary>
        /// Static, so every instance of this dictionary shares one model and one form, which Model
        /// and ActiveForm read and write.
        /// </summary>
        private static FormModel model;
        private static P_KAPITALVINSTFAAB_1 form;


        public P_KAPITALVINSTFAAB_1 ActiveForm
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
