/*
 * Pairs a DataGrid subclass with a resource dictionary that routes a form's canvas and checkbox
 * events to one form object held in a static field. Canvas load, when the sub-tab tag matches this
 * sheet's value, computes the worksheet context and root post id, has GeneralFunctions obtain the
 * form and apply the last focused element, then clears the skip flag. Canvas unload passes the
 * form back to GeneralFunctions unless the guide dialog flag is set. Checkbox clicks are marked
 * handled and passed to the loaded form.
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
    public class P_UTD2_1_DataGrid : DataGrid
    {
        /// <summary>
        /// The override does not call base, so key presses reaching this grid get none of
        /// DataGrid's own key handling.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
        }

        private void Tab(System.Windows.Input.FocusNavigationDirection direction)
        {
        }

        private void FocusCell(System.Windows.Input.FocusNavigationDirection direction)
        {
        }
    }



    public partial class P_UTD2_1_Init : ResourceDictionary
    {

        public P_UTD2_1_Init()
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
        /// Setting Handled stops the routed click from reaching outer handlers; with no form loaded
        /// the click is simply consumed.
        /// </summary>
        private void Cb_Clicked(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            if (form != null)
                form.Cb_Clicked(sender, e);
        }

        #endregion


        /// <summary>
        /// Static and shared by every instance; each load that passes the tag check sets it back to
        /// false, whether or not a form was obtained.
        /// </summary>
        public static bool skipNextFocusInGridChangedEvent = false;
        #region Canvas events
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {

            TabItem rootTabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // The sub-tab must exist and its Tag must parse as a long; only a match with this
            // sheet's value runs the setup.
            if (rootTabItem != null && long.Parse(subTabItem.Tag.ToString()) == 775000)
            {
                long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                // Worksheet number times 1000, for example 3 gives 3000, used with the root post
                // id to key the calls below.
                long worksheetContext = worksheetNo * 1000;

                // Falls back to 0 when the root tab carries no Tag.
                long rotpostID = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0; //rootpostidet innehåller alla collections man skapar vid formens tillkomst

                // Read before the form is obtained so OnLoaded can restore focus to that element.
                long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, rotpostID, worksheetContext);



                // Passing the current form lets the helper see a previous instance; a result of
                // another type becomes null through the as cast and skips OnLoaded.
                form = GeneralFunctions.OnLoadedCreateInstance(worksheetContext, rotpostID, form, sender) as P_UTD2_1;

                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(worksheetContext, rotpostID, lastFocusedElement, form, sender, e) as P_UTD2_1;
                }
                // Cleared after the form setup so the flag's state from an earlier session does
                // not carry into this load.
                skipNextFocusInGridChangedEvent = false;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While the dialog flag is set the form field is left as it is.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
                return;

            // The result, null included, is stored and handed to the helper on the next load.
            form = GeneralFunctions.OnUnloaded(form) as P_UTD2_1;
            return;
        }

        #endregion

        /// <summary>
        /// Static storage shared by all instances; ActiveForm and Model are plain accessors over
        /// these fields.
        /// </summary>
        private static FormModel model;
        private static P_UTD2_1 form;


        public P_UTD2_1 ActiveForm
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
