/*
 * Handles the Loaded and Unloaded events of a form canvas and keeps the resulting P_K10M_3 in a
 * static field shared by every instance of this class. Loading acts only when the open sub tab is
 * tagged 211010. It builds the canvas ID from the root tab's worksheet number with offset 10,
 * reads the last focused element, and has GeneralFunctions create and then load the form.
 * Unloading passes the form to GeneralFunctions unless the settings guide dialog is open.
 */
using System.Windows;
using System.Windows.Threading;

using System.Windows.Controls;

using CoreInfo;
using CoreFormModel;
using CoreEventManager;
using WorksheetInit;
using CoreFileSerializer;

namespace FormsInit
{
    public partial class P_K10M_3_Init
    {
        private static FormModel model;
        private static Forms.P_K10M_3 form;

        #region Fields
        public P_K10M_3_Init()
        {
        }
        #endregion

        #region SharedCanvasMethods
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            // The root tab must exist, and the sub tab's Tag must be whole-number text, since
            // long.Parse throws otherwise.
            if (WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem() != null && long.Parse(WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem().Tag.ToString()) == 211010)
            {

                long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem().Name);

                // Worksheet 211 gives 211 * 1000 + 10 = 211010, equal to the tab value checked
                // above.
                long canvasID = worksheetNo * 1000 + 10;
                // A set Tag must be a boxed long or the cast throws; no Tag means instance 0.
                long instanceIndex = ((WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem().Tag != null) ? (long)WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem().Tag : 0L);

                long koaID = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceIndex, canvasID);

                // A returned object of any other type becomes null through the as-cast, so
                // OnLoaded is skipped.
                form = GeneralFunctions.OnLoadedCreateInstance(canvasID, instanceIndex, form, sender) as Forms.P_K10M_3;

                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(canvasID, instanceIndex, koaID, form, sender, e) as Forms.P_K10M_3;
                }
            }
        }
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // The form is kept unchanged while the settings guide dialog is open.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen) return;

            form = GeneralFunctions.OnUnloaded(form) as Forms.P_K10M_3;
        }
        #endregion

        #region Get och Set
        /// <summary>
        /// These share the static fields with the canvas handlers.
        /// </summary>
        public Forms.P_K10M_3 ActiveForm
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
}
