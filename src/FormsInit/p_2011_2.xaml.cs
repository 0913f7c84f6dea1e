/*
 * Sets up the P_2011_2 form when its canvas loads and releases it when the canvas unloads. On
 * load, the handler goes on only if the selected sub tab's Tag parses to 360005. It then builds a
 * form ID from the worksheet number plus an offset of 5 and has GeneralFunctions create and
 * prepare the form. On unload, it hands the form back unless a guide dialog is open. The form and
 * model are kept in static fields.
 */
using System.Windows;
using System.Windows.Controls;
using Forms;
using WinSkatt.Guides.VerktygInstallningar;
using WorksheetInit;
using WinSkattMainClass;

namespace FormsInit
{
    public partial class P_2011_2_Init : ResourceDictionary
    {
        #region Members
        private static CoreFormModel.FormModel model;
        /// <summary>
        /// Static, so one form is shared by all instances and overwritten by each load and unload.
        /// </summary>
        private static P_2011_2 form;     
        #endregion

        public P_2011_2_Init()
        {
        }

        #region Event Handlers

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {

            TabItem rootTabItem = WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMain.Instance.GetSubTabItem();
            // Setup needs a root tab and a sub tab whose Tag text parses to 360005; any other tab
            // changes nothing.
            if (rootTabItem != null && long.Parse(subTabItem.Tag.ToString()) == 360005)
            {
                long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                // The offset 5 is added to the scaled worksheet number: worksheet 9 gives 9005.
                long FormID = worksheetNo * 1000 + 5;
                // A root tab with no Tag is treated as instance 0.
                long worksheetInstanceNo = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
                long activeFormID = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, worksheetInstanceNo, FormID);

                // The held form goes in and the result replaces it; a result that is not a
                // P_2011_2 becomes null through the as cast, and OnLoaded is then skipped.
                form = GeneralFunctions.OnLoadedCreateInstance(FormID, worksheetInstanceNo, form, sender) as P_2011_2;
                if (form != null)
                    form = GeneralFunctions.OnLoaded(FormID, worksheetInstanceNo, activeFormID, form, sender, e) as P_2011_2;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // An open guide dialog makes the unload return early, so the form stays held.
            if (GuideInstallningar.isDialogOpen)
                return;

            form = GeneralFunctions.OnUnloaded(form) as P_2011_2;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Uses the same static field as the handlers, so an assigned value reaches the next load
        /// or unload.
        /// </summary>
        public P_2011_2 ActiveForm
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

        public CoreFormModel.FormModel Model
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
        #endregion
    }
}
