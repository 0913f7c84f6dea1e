/*
 * Routes a form's canvas and checkbox events from a resource dictionary to one form object kept in
 * a static field. When the canvas loads and the sub-tab tag equals this sheet's value, it derives
 * the worksheet context and root post id, gets the form from GeneralFunctions, applies the last
 * focused element and clears the skip flag. Unloading returns the form through GeneralFunctions
 * unless the guide dialog flag is set, and checkbox clicks are consumed and forwarded to the
 * loaded form.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Input;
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
    public partial class P_UTD_1_Init : ResourceDictionary
    {

        public P_UTD_1_Init()
        {

        }

        #region Grid events
        public void FocusInGridChanged_1(object sender, RoutedEventArgs e)
        {
        }

        public void LostGridKeyboardFocus_1(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        public void FocusInGridChanged_2(object sender, RoutedEventArgs e)
        {
        }

        public void LostGridKeyboardFocus_2(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        public void LostGridFocus(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region Element events
        public void DataGridElement_Initialized(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
        }

        public void DataGridElement_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region DataGridERF




        private void DataGridTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region Checkbox events
        /// <summary>
        /// Handled is set first so the click goes no further up the tree, even when no form is
        /// loaded to receive it.
        /// </summary>
        private void Cb_Clicked(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            if (form != null)
                form.Cb_Clicked(sender, e);
        }

        #endregion


        /// <summary>
        /// Shared by all instances of this dictionary and reset to false by every load that passes
        /// the tag check.
        /// </summary>
        public static bool skipNextFocusInGridChangedEvent = false;
        #region Canvas events
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {

            TabItem rootTabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // Requires a non-null sub-tab with numeric Tag text for long.Parse; the setup runs
            // only when a root tab exists and the value matches this sheet.
            if (rootTabItem != null && long.Parse(subTabItem.Tag.ToString()) == 772000)
            {
                long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                // Scales the worksheet number by 1000, so worksheet 8 gives context 8000.
                long worksheetContext = worksheetNo * 1000;

                long rotpostID = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0; //rootpostidet innehåller alla collections man skapar vid formens tillkomst

                // Obtained before the form so it can be passed on to OnLoaded for focus
                // restoration.
                long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, rotpostID, worksheetContext);

                // The existing form is passed in; if the returned object is not this form type the
                // as cast gives null and OnLoaded is skipped.
                form = GeneralFunctions.OnLoadedCreateInstance(worksheetContext, rotpostID, form, sender) as P_UTD_1;

                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(worksheetContext, rotpostID, lastFocusedElement, form, sender, e) as P_UTD_1;
                }
                // Reset after form setup, also when no form was returned.
                skipNextFocusInGridChangedEvent = false;

            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // An unload during an open dialog keeps the current form in place.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
                return;

            // Stores the helper's result, possibly null, for the next load to pass back in.
            form = GeneralFunctions.OnUnloaded(form) as P_UTD_1;
            return;
        }

        #endregion

        /// <summary>
        /// Static, so ActiveForm and Model expose the same form and model from any instance.
        /// </summary>
        private static FormModel model;
        private static P_UTD_1 form;


        public P_UTD_1 ActiveForm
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
