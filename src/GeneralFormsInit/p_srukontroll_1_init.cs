/*
 * Handles keyboard navigation and focus events for the P_SRUKONTROLL_1 form's main data grid. The
 * custom DataGrid turns Return and Tab into repeated focus moves that stop on the next TextBox
 * still inside the grid and select its text. The Init class keeps the form and model in static
 * fields, wires a GotFocus handler on grid TextBoxes, and keeps the grid's selected row in step
 * with the focused TextBox or context menu. After focus changes it refreshes row sums and context
 * panels. A shared static flag, set whenever focus moves backward, makes the next
 * FocusInGridChanged call return early; CanvasLoaded clears it.
 */
using System.Data;
using System.Windows;
using System.Windows.Input;

using WinSkattMainClass;

using EventManager = CoreEventManager.EventManager;
using WorksheetInit;

using FormModel = CoreFormModel.FormModel;
using ApplicationInfo = CoreInfo.ApplicationInfo;
using System.Windows.Controls;
using CoreInfo;
using WinSkatt.Guides.VerktygInstallningar;

// *************************************
//               COMPONENT
// *************************************


namespace GeneralFormsInit
{
    using Forms;

    /// <summary>
    /// DataGrid whose Return and Tab keys walk focus element by element until a TextBox inside the
    /// form's main grid is reached.
    /// </summary>
    public class P_SRUKONTROLL_1_DataGrid : DataGrid
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // ActiveForm is backed by a static field, so this fresh instance sees the form stored
            // by CanvasLoaded.
            P_SRUKONTROLL_1_Init init = new P_SRUKONTROLL_1_Init();

            if (e.Key == Key.Return)
            {
                // Used only for its type in the comparison below, which is exact, so subclasses of
                // TextBox do not match.
                TextBox currentTextbox = new TextBox();

                // Each pass moves focus one step; it ends either on a TextBox inside the grid,
                // marking the key handled, or once focus has left the grid, leaving the key
                // unhandled.
                while (true)
                {
                    Tab(FocusNavigationDirection.Next);

                    UIElement focusedElement = Keyboard.FocusedElement as UIElement;
                    if (focusedElement.GetType() == currentTextbox.GetType() && init.ActiveForm.MyMainDataGrid.IsKeyboardFocusWithin)
                    {
                        currentTextbox = focusedElement as TextBox;

                        currentTextbox.Focus();
                        currentTextbox.SelectAll();

                        e.Handled = true;
                        return;
                    }
                    if (init.ActiveForm.MyMainDataGrid.IsKeyboardFocusWithin == false)
                    {
                        break;
                    }
                }
            }
            else if (e.Key == Key.Tab)
            {
                // Shift with Tab walks backward through the grid, plain Tab forward.
                bool shiftIsDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

                TextBox currentTextbox = new TextBox();

                while (true)
                {
                    if (shiftIsDown)
                    {
                        Tab(FocusNavigationDirection.Previous);
                    }
                    else
                    {
                        Tab(FocusNavigationDirection.Next);
                    }
                    UIElement focusedElement = Keyboard.FocusedElement as UIElement;
                    if (focusedElement.GetType() == currentTextbox.GetType() && init.ActiveForm.MyMainDataGrid.IsKeyboardFocusWithin)
                    {
                        currentTextbox = focusedElement as System.Windows.Controls.TextBox;

                        // Re-arms the skip flag right before Focus, so the FocusInGridChanged call
                        // that follows returns early instead of moving on with FocusNextCell.
                        if (shiftIsDown)
                        {
                            P_SRUKONTROLL_1_Init.skipNextFocusInGridChangedEvent = true;
                        }

                        currentTextbox.Focus();
                        currentTextbox.SelectAll();

                        e.Handled = true;
                        return;
                    }
                    if (init.ActiveForm.MyMainDataGrid.IsKeyboardFocusWithin == false)
                    {
                        break;
                    }
                }
            }
            else
            {
                // All other keys keep the default DataGrid behaviour.
                base.OnKeyDown(e);
            }

        }

        /// <summary>
        /// Moves focus one step from the currently focused element; a backward move first sets the
        /// skip flag so the next FocusInGridChanged call does not advance focus again.
        /// </summary>
        private void Tab(FocusNavigationDirection direction)
        {
            FocusNavigationDirection focusDirection = direction;
            if (direction == FocusNavigationDirection.Previous)
            {
                P_SRUKONTROLL_1_Init.skipNextFocusInGridChangedEvent = true;
            }
            TraversalRequest request = new TraversalRequest(focusDirection);
            UIElement elementWithFocus = Keyboard.FocusedElement as System.Windows.UIElement;

            elementWithFocus.MoveFocus(request);
        }
    }



    public partial class P_SRUKONTROLL_1_Init : ResourceDictionary
    {
        #region Fields

        static FormModel model;
        static P_SRUKONTROLL_1 form;

        /// <summary>
        /// Public and static so the DataGrid subclass can set it; FocusInGridChanged clears it on
        /// the first call that finds it set.
        /// </summary>
        public static bool skipNextFocusInGridChangedEvent = false;

        #endregion


        /// <summary>
        /// When focus moves to a ContextMenu opened on a grid TextBox, that TextBox's row becomes
        /// the selected row; a DataContext other than a DataRowView clears the selection.
        /// </summary>
        public void LostGridKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus != null && e.NewFocus.GetType() == typeof(ContextMenu))
            {
                TextBox targetTextbox = (((System.Windows.Controls.ContextMenu)e.NewFocus).PlacementTarget as System.Windows.Controls.TextBox);

                if (targetTextbox != null)
                {
                    DataRowView currentDataGridRow = targetTextbox.DataContext as DataRowView;

                    ActiveForm.MyMainDataGrid.SelectedItem = currentDataGridRow;
                }
            }

        }

        /// <summary>
        /// Returns early with no form, with the skip flag set (consuming it), or while
        /// post-processing has started; otherwise saves the selected row, may advance focus, then
        /// recomputes sums and panels.
        /// </summary>
        public void FocusInGridChanged(object sender, RoutedEventArgs e)
        {
            if (ActiveForm == null) { return; }
            if (skipNextFocusInGridChangedEvent == true)
            {
                skipNextFocusInGridChangedEvent = false;
                return;
            }

            if (ActiveForm.postProcessStarted == true) { return; }

            // The exact type check means only DataRowView selections replace the saved item;
            // anything else leaves the previous one in place.
            if (ActiveForm.MyMainDataGrid.SelectedItem != null && ActiveForm.MyMainDataGrid.SelectedItem.GetType() == typeof(DataRowView))
            {
                ActiveForm.MyMainDataGrid_SavedCurrentItem = ActiveForm.MyMainDataGrid.SelectedItem as DataRowView;
            }

            // Only when the cell itself holds focus in display columns 0 to 5 does focus advance,
            // e.g. column 2 moves on, column 6 stays.
            if ((Keyboard.FocusedElement.GetType() == typeof(DataGridCell)) && ActiveForm.MyMainDataGrid.CurrentColumn.DisplayIndex < 6)
            {
                GeneralFunctions.FocusNextCell();
            }

            ActiveForm.SumRows();
            ActiveForm.UpdateContextPanels();
        }

        public void LostGridFocus(object sender, RoutedEventArgs e)
        {
            if (ActiveForm == null || ActiveForm.postProcessStarted == true) { return; }

            ActiveForm.UpdateContextPanels();
        }


        public void DataGridElement_Initialized(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ActiveForm == null) { return; }

            // Only TextBox senders are wired: the form sets up its own events and this class adds
            // a GotFocus handler.
            if (sender.GetType() == typeof(System.Windows.Controls.TextBox))
            {
                System.Windows.Controls.TextBox clickedBox = sender as System.Windows.Controls.TextBox;
                ActiveForm.SetupDataGridTextboxEvents(clickedBox);

                // Removing first means repeated calls from this same Init instance leave a single
                // GotFocus subscription.
                clickedBox.GotFocus -= new System.Windows.RoutedEventHandler(DataGridTextBox_GotFocus);
                clickedBox.GotFocus += new System.Windows.RoutedEventHandler(DataGridTextBox_GotFocus);
            }
        }
        public void DataGridElement_Unloaded(object sender, RoutedEventArgs e)
        {
            if (ActiveForm == null) { return; }

            if (sender.GetType() == typeof(System.Windows.Controls.TextBox))
            {
                System.Windows.Controls.TextBox clickedBox = sender as System.Windows.Controls.TextBox;
                ActiveForm.ClearDataGridTextboxEvents(clickedBox);
                // The delegate targets this instance, so only a handler added by this same Init
                // object is removed.
                clickedBox.GotFocus -= new System.Windows.RoutedEventHandler(DataGridTextBox_GotFocus);
            }
        }

        /// <summary>
        /// When the form has the callback enabled, selects the row the focused TextBox is bound to.
        /// </summary>
        private void DataGridTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (ActiveForm.DataGridTextBoxCallbackEnabled == false) { return; }
            ActiveForm.MyMainDataGrid.SelectedItem = (sender as System.Windows.Controls.TextBox).DataContext;
        }


        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem activeTopTab = WinSkattMain.Instance.GetRootTabItem();
            TabItem activeSubTab = WinSkattMain.Instance.GetSubTabItem();

            // Only loads whose sub tab tag parses to 800000 are handled.
            if (activeTopTab != null && long.Parse(activeSubTab.Tag.ToString()) == 800000)
            {
                long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(activeTopTab.Name);
                // E.g. worksheet 5 gives the table row base 5000.
                long tableRowNo = worksheetNo * 1000;
                long rowNoOfSender = (activeTopTab.Tag != null) ? (((long)(activeTopTab.Tag))) : 0;
                long rowNoOfList = EventManager.Instance.GetLastFocusedElement(worksheetNo, rowNoOfSender, tableRowNo);

                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(tableRowNo, rowNoOfSender, form, sender) as P_SRUKONTROLL_1;

                if (form != null)
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(tableRowNo, rowNoOfSender, rowNoOfList, form, sender, e) as P_SRUKONTROLL_1;
                }
                // Clears the flag on each handled load so a value left from earlier backward
                // navigation cannot swallow the first focus change.
                skipNextFocusInGridChangedEvent = false;
            }

        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While GuideInstallningar.isDialogOpen is set, the unload is skipped and the form is
            // kept.
            if (GuideInstallningar.isDialogOpen) { return; }

            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as P_SRUKONTROLL_1;
        }


        /// <summary>
        /// Static counterpart of ActiveForm, usable without an instance of this dictionary.
        /// </summary>
        public static P_SRUKONTROLL_1 GetActiveForm()
        {
            return form;
        }

        #region Properties

        public P_SRUKONTROLL_1 ActiveForm { get { return form; } set { form = value; } }
        public CoreFormModel.FormModel Model { get { return model; } set { model = value; } }
        #endregion
    }
}
