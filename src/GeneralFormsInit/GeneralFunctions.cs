/*
 * Static helpers that tie a general form dialog's lifecycle to the main application and move
 * keyboard focus inside WPF DataGrids. OnLoadedDialog makes a form the application's
 * ActiveFormDialog and initializes its controls, and OnUnloadedDialog clears that reference and
 * tears the form down. The grid helpers share one path: they read a 1-based row number from column
 * 0 of the selected row, and they scroll to generate that row's container if needed. They then use
 * GetVisualChild to reach the cells presenter and step focus across the cells until a suitable
 * TextBox holds it. FocusFirstRow sets the skipNextFocusInGridChangedEvent flag to true around
 * each of its focus moves and back to false after.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CommonWinSkattFunctions;
using CoreInfo;
using WinSkattMainClass;
using WorksheetInit;

namespace GeneralFormsInit
{
    public class GeneralFunctions
    {
        /// <summary>
        /// Reuses the passed form when there is one, otherwise builds a template form from pageNo
        /// and multNo. The form is registered as ActiveFormDialog before InitControls runs with
        /// fieldNo, and the same object is returned.
        /// </summary>
        public static WinSkattGeneralFormWorksheet OnLoadedDialog(CoreFormModel.FormModel model, long pageNo, long multNo, long fieldNo, WinSkattGeneralFormWorksheet activeForm, object sender, RoutedEventArgs e)
        {
            if (activeForm == null)
                activeForm = WinSkattMain.Instance.CreateTemplateForm(pageNo, multNo) as WinSkattGeneralFormWorksheet;
            WinSkattMain.Instance.ActiveFormDialog = activeForm;
            activeForm.InitControls(sender, e, fieldNo);
            return activeForm;
        }

        /// <summary>
        /// Clears the application's ActiveFormDialog first, then removes the control event handlers
        /// before PostProcessForm runs, and returns the same form.
        /// </summary>
        public static WinSkattGeneralFormWorksheet OnUnloadedDialog(WinSkattGeneralFormWorksheet activeForm)
        {
            WinSkattMain.Instance.ActiveFormDialog = null;
            activeForm.RemoveCtrlEvents();
            activeForm.PostProcessForm();
            return activeForm;
        }

        #region Help methods for XAML-files

        /// <summary>
        /// Methods returns visual child
        /// </summary>
        public static T GetVisualChild<T>(System.Windows.Media.Visual parent) where T : System.Windows.Media.Visual
        {
            // Depth-first search in child order: each child is tested before its own subtree, and
            // the first match anywhere ends the search. The parent itself is never tested, and
            // null is returned when no descendant matches.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                System.Windows.Media.Visual v = (System.Windows.Media.Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// Method skip next focus in grid changed event
        /// </summary>
        /// <param name="skip"></param>
        public static void SetSkipNextFocusInGridChangedEvent(bool skip)
        {
            // Writes a static flag on P_FAABFORANDRING_1_Init, so the setting is seen by every
            // user of that class, not just one grid.
            P_FAABFORANDRING_1_Init.skipNextFocusInGridChangedEvent = skip;
        }

        /// <summary>
        /// This method focuses the first editable cell of the selected row
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <returns></returns>
        public static bool FocusFirstRow(DataGrid dataGrid)
        {
            // An empty grid has no row to focus, so false is returned at once.
            if (dataGrid.Items.Count == 0)
                return false;

            System.Data.DataRowView rowView = (System.Data.DataRowView)dataGrid.SelectedItem;
            // Column 0 holds the 1-based row number that FocusInsertedRow writes; a value of 3
            // gives container index 2.
            int rowNoSelected = Int32.Parse(rowView.Row[0].ToString());

            DependencyObject dependencyObject = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowNoSelected - 1);

            // A null container means the row is virtualized and not yet generated. Scrolling it
            // into view and forcing layout creates it, and a second miss returns false.
            if (dependencyObject == null)
            {
                dataGrid.ScrollIntoView(dataGrid.Items[rowNoSelected - 1]);
                dataGrid.UpdateLayout();

                dependencyObject = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowNoSelected - 1);
                if (dependencyObject == null)
                    return false;
            }

            System.Windows.Controls.Primitives.DataGridCellsPresenter presenter = GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>((DataGridRow)dependencyObject);
            if (presenter == null)
                return false;

            // Walks the columns left to right, focusing each cell in turn until focus ends up in a
            // TextBox that is hit-test visible and focusable.
            for (int k = 0; k < dataGrid.Columns.Count; k++)
            {

                DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(k);

                if (cell == null)
                {
                    // Cells outside the horizontal viewport may not be generated, so the column is
                    // scrolled into view before a second lookup.
                    dataGrid.ScrollIntoView((DataGridRow)dependencyObject, dataGrid.Columns[k]);
                    cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(k);
                }

                GeneralFunctions.SetSkipNextFocusInGridChangedEvent(true);
                if (cell != null)
                    cell.Focus();

                // Focus left on the DataGridCell itself is moved on to the next element, such as a
                // TextBox inside the cell.
                if (Keyboard.FocusedElement != null && Keyboard.FocusedElement.GetType() == typeof(DataGridCell))
                {
                    ((Keyboard.FocusedElement as UIElement)).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                GeneralFunctions.SetSkipNextFocusInGridChangedEvent(false);

                if (Keyboard.FocusedElement != null && Keyboard.FocusedElement.GetType() == typeof(TextBox))
                {
                    TextBox box = (Keyboard.FocusedElement as TextBox);
                    if (box.IsHitTestVisible && box.Focusable)
                        break;
                }
            }

            // Reselects the row by its position in the DataView, using the same number minus one.
            // True is returned even when no TextBox took focus.
            dataGrid.SelectedItem = ((System.Data.DataRowView)dataGrid.SelectedItem).DataView[rowNoSelected - 1];

            return true;
        }

        /// <summary>
        /// Method focus inserted row
        /// </summary>
        /// <param name="dataTable"></param>
        /// <param name="dataGrid"></param>
        public static void FocusInsertedRow(System.Data.DataTable dataTable, DataGrid dataGrid)
        {
            // Renumbers column 0 as 1..n in table order and accepts each row, so the new numbers
            // are not left as pending changes; both focus helpers rely on this numbering.
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                dataTable.Rows[i][0] = (i + 1);
                dataTable.Rows[i].AcceptChanges();
            }
            dataGrid.UpdateLayout();
            // The selected number minus 2 is the container index of the row before the selection:
            // a selected row numbered 5 yields index 3, the row numbered 4.
            int rowNoSelected = Int32.Parse(((System.Data.DataRowView)dataGrid.SelectedItem).Row[0].ToString());

            DependencyObject dependencyObject = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowNoSelected - 2);
            // Same virtualization retry as FocusFirstRow; if the row still has no container, the
            // method returns without focusing anything.
            if (dependencyObject == null)
            {
                dataGrid.ScrollIntoView(dataGrid.Items[rowNoSelected - 2]);
                dataGrid.UpdateLayout();
                dependencyObject = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowNoSelected - 2);
                if (dependencyObject == null)
                    return;
            }

            System.Windows.Controls.Primitives.DataGridCellsPresenter presenter = GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>((DataGridRow)dependencyObject);
            if (presenter == null)
                return;

            for (int k = 0; k < dataGrid.Columns.Count; k++)
            {

                DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(k);

                if (cell == null)
                {
                    dataGrid.ScrollIntoView((DataGridRow)dependencyObject, dataGrid.Columns[k]);
                    cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(k);
                }

                if (cell != null)
                    cell.Focus();

                if (Keyboard.FocusedElement != null && Keyboard.FocusedElement.GetType() == typeof(DataGridCell))
                {
                    ((Keyboard.FocusedElement as UIElement)).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                // Unlike FocusFirstRow, only a TextBox whose Name contains "_FocusOnInsert" stops
                // the walk, and the skip flag is not set around these moves.
                if (Keyboard.FocusedElement != null && Keyboard.FocusedElement.GetType() == typeof(TextBox))
                {
                    TextBox box = (Keyboard.FocusedElement as TextBox);
                    if (box.IsHitTestVisible && box.Focusable && box.Name.Contains("_FocusOnInsert"))
                        break;
                }
            }

            // Selection moves to the same index that was used to find the container.
            dataGrid.SelectedItem = ((System.Data.DataRowView)dataGrid.SelectedItem).DataView[rowNoSelected - 2];
        }

        /// <summary>
        /// This method focus on next cell
        /// </summary>
        public static void FocusNextCell()
        {
            TraversalRequest request = null;

            // Moves focus forward until the focused element's exact type is TextBox; types derived
            // from TextBox do not stop the loop.
            do
            {
                request = new TraversalRequest(FocusNavigationDirection.Next);
                (Keyboard.FocusedElement as UIElement).MoveFocus(request);
            }
            while (Keyboard.FocusedElement.GetType() != typeof(TextBox));

            TextBox cell = (TextBox)(Keyboard.FocusedElement as UIElement);
            // Selecting all text lets the next keystroke replace the cell's value.
            cell.Focus();
            cell.SelectAll();

        }

        /// <summary>
        /// This method focus on previous cell
        /// </summary>
        public static void FocusPreviousCell()
        {
            TraversalRequest request = null;

            // Same as FocusNextCell but steps focus backward.
            do
            {
                request = new TraversalRequest(FocusNavigationDirection.Previous);
                (Keyboard.FocusedElement as UIElement).MoveFocus(request);
            }
            while (Keyboard.FocusedElement.GetType() != typeof(TextBox));

            TextBox cell = (TextBox)(Keyboard.FocusedElement as UIElement);
            cell.Focus();
            cell.SelectAll();
        }

        #endregion

        /// <summary>
        /// Two flags, both false at start, shared by all code through this static field.
        /// </summary>
        public static bool[] callbackOverrides = new bool[2];
    }
}
