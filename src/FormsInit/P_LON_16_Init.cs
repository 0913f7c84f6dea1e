/*
 * Attaches the P_LON_16 form to a canvas's Loaded and Unloaded events, holding the form and model
 * in static fields that every instance of this class shares. Loading derives a period type from
 * the worksheet number and passes it, with the root tab's ID and the last focused element, to
 * GeneralFunctions. Unloading hands the form back unless GuideInstallningar.isDialogOpen is set.
 */
using System.Windows;
using System.Windows.Controls;
using CoreEventManager;
using EventManager = CoreEventManager.EventManager;
using CoreFormModel;
using CoreMain;
using CoreSharedResources;
using System.Windows.Media.Animation;
using WorksheetInit;
using CoreInfo;
using WinSkattMainClass;

using CoreFormMode;

namespace FormsInit
{
    public partial class P_LON_16_Init : ResourceDictionary
    {
        public P_LON_16_Init()
        {

        }

        #region Variables

        #region Models
        private static FormModel model = null;

        #endregion

        #region Forms
        private static Forms.P_LON_16 form = null;
        #endregion
        #endregion

        #region EventMethods
        #region Loaded
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem rootform = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subform = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            // Acts only when a root tab exists and the sub tab's Tag parses to 774075; the sub tab
            // and its Tag must be non-null text that long.Parse accepts.
            if (rootform != null && long.Parse(subform.Tag.ToString()) == 774075)
            {
                long worksheetnumber = ApplicationInfo.FormInfo.GetWorksheetNo(rootform.Name);
                // Worksheet number times 1000 plus 75, e.g. worksheet 3 gives 3075.
                long periodType = worksheetnumber * 1000 + 75;
                // A non-null Tag must box a long for this unboxing cast; no Tag gives ID 0.
                long uniqueID = rootform.Tag != null ? (long)rootform.Tag : 0;
                long lastFocusedElement = EventManager.Instance.GetLastFocusedElement(worksheetnumber, uniqueID, periodType);

                // The static form is passed in and replaced by the result; a result that is not a
                // P_LON_16 becomes null through the as-cast and skips OnLoaded.
                form = GeneralFunctions.OnLoadedCreateInstance(periodType, uniqueID, form, sender) as Forms.P_LON_16;
                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(periodType, uniqueID, lastFocusedElement, form, sender, e) as Forms.P_LON_16;
                }
            }
        }
        #endregion

        #region Unloaded
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While this flag is true the current form is kept as it is.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }
            form = GeneralFunctions.OnUnloaded(form) as Forms.P_LON_16;
        }
        #endregion
        #endregion


        #region Properties
        /// <summary>
        /// Reads and writes the same static field that the load and unload handlers replace.
        /// </summary>
        public Forms.P_LON_16 ActiveForm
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
        #endregion
    }
}
