/*
 * Changes keyboard navigation in a DataGrid so that Enter and Tab land on text boxes. Enter calls
 * FocusCell. FocusCell reads the current cell from the BeskEgetDataGrid held by
 * WinSkattMain.Instance.GuideFaab, not from this instance. It does nothing when that grid has no
 * current column, and otherwise moves focus forward until a TextBox has it, then selects the text.
 * Tab and Shift+Tab step focus through Tab until a TextBox is reached. Every other key goes to the
 * base DataGrid.
 */
using Microsoft.Win32;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSkattMainClass;

namespace WinSkatt.Guides.NyFåab
{
    public class BESKEK_1_DATAGRID : DataGrid
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {

                // Enter does not reach the base DataGrid, whose own Enter would move down a row
                // after this focus move.
                FocusCell(FocusNavigationDirection.Next);
            }
            else if (e.Key == Key.Tab)
            {
                // Each pass moves focus one element, rechecking Shift every time. The loop stops
                // only when the focused element's exact type is TextBox, because a GetType
                // comparison does not match subclasses.
                do
                {
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        Tab(FocusNavigationDirection.Previous);
                    }
                    else
                    {
                        Tab(FocusNavigationDirection.Next);
                    }

                } while ((Keyboard.FocusedElement as UIElement).GetType() != typeof(System.Windows.Controls.TextBox));

                TextBox t = ((TextBox)(Keyboard.FocusedElement as UIElement));

                t.Focus();
                t.SelectAll();
                // Marking the key handled keeps the base DataGrid from applying its own Tab move
                // on top of the focus already moved here.
                e.Handled = true;
                return;


            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// Performs one traversal step from whatever element currently has keyboard focus, in the
        /// given direction.
        /// </summary>
        public void Tab(FocusNavigationDirection direction)
        {

            FocusNavigationDirection focusDirection = direction;

            TraversalRequest request = new TraversalRequest(focusDirection);

            UIElement elementWithFocus = Keyboard.FocusedElement as UIElement;
            elementWithFocus.MoveFocus(request);

        }

        public void FocusCell(FocusNavigationDirection direction)
        {
            if (WinSkattMain.Instance.GuideFaab.BeskEgetDataGrid.CurrentCell.Column == null)
            {
                return;
            }

            int col = 0;
            while (col < WinSkattMain.Instance.GuideFaab.BeskEgetDataGrid.Columns.Count && WinSkattMain.Instance.GuideFaab.BeskEgetDataGrid.Columns[col].Visibility != Visibility.Visible)
            {
                col++;
            }

            System.Data.DataRow row = ((DataRowView)WinSkattMain.Instance.GuideFaab.BeskEgetDataGrid.CurrentCell.Item).Row;

            int column = WinSkattMain.Instance.GuideFaab.BeskEgetDataGrid.CurrentCell.Column.DisplayIndex;
            bool selectAll = true;

            FocusNavigationDirection focusDirection = direction;

            TraversalRequest request = null;
            UIElement elementWithFocus = null;

            // Steps focus one element per pass and stops at the first element whose exact type is
            // TextBox. If nothing has keyboard focus, the loop breaks out at once.
            do
            {
                request = new TraversalRequest(focusDirection);

                elementWithFocus = Keyboard.FocusedElement as UIElement;

                if (elementWithFocus == null)
                {
                    break;
                }

                elementWithFocus.MoveFocus(request);
            } while ((Keyboard.FocusedElement as UIElement).GetType() != typeof(System.Windows.Controls.TextBox));

            // Selecting all of the text means the next keystroke replaces the cell's whole value
            // instead of inserting into it.
            if (selectAll)
            {
                ((TextBox)(Keyboard.FocusedElement as UIElement)).SelectAll();
            }
        }
    }
}
