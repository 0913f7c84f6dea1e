/*
 * A WPF DataGrid subclass that overrides Return and Tab so keyboard focus hops between text
 * editors in the grid. Return calls FocusCell, which reads the grid and table held by
 * Berakningshjalp.instance rather than this control's own state, and appends a row when the
 * current cell is at or past the last visible column on the table's last row. Tab steps focus
 * forward, or backward while either Shift key is down, until a TextBox has it, then selects its
 * text. Other keys go to the base DataGrid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;

namespace WinSkattDialogs
{
    public class BERAKNINGSHJALP_1_DATAGRID : DataGrid
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FocusCell(FocusNavigationDirection.Next);
            }
            else if (e.Key == Key.Tab)
            {  
                    // Single focus steps repeat so non-TextBox elements are skipped; the test
                    // compares the exact type, so a class derived from TextBox does not stop the
                    // loop.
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


                    var _TextBox = ((Keyboard.FocusedElement as UIElement) as TextBox);
                    _TextBox.Focus();
                    _TextBox.SelectAll();
                    // Marking the key handled keeps the base DataGrid from moving focus a second
                    // time for the same Tab.
                    e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }

        }

        /// <summary>
        /// Moves focus one step from whichever element currently has keyboard focus, which need not
        /// be inside this grid.
        /// </summary>
        public void Tab(FocusNavigationDirection direction)
        {
            var e = direction;
            TraversalRequest tRequest = null;
            tRequest = new TraversalRequest(e);
            ((Keyboard.FocusedElement as UIElement)).MoveFocus(tRequest);

        }

        public void FocusCell(FocusNavigationDirection direction)
        {
            //if this is on last row, then needs to add new row
            if (Berakningshjalp.instance.dataGrid.CurrentCell.Column == null) { return; }

            // Ends as the highest collection index of a visible column, e.g. five columns with the
            // fifth hidden gives 3; it is compared against DisplayIndex.
            int lastvisible = 0;

            for (int i = 0; i < Berakningshjalp.instance.dataGrid.Columns.Count; i++)
            {
                var _Column = Berakningshjalp.instance.dataGrid.Columns[i];
                if (_Column.Visibility == Visibility.Visible)
                {
                    lastvisible = i;
                }

            }

            DataRow rowsvalue = ((System.Data.DataRowView)(Berakningshjalp.instance.dataGrid.CurrentCell.Item)).Row;
            var displayindex = Berakningshjalp.instance.dataGrid.CurrentCell.Column.DisplayIndex;

            if (Berakningshjalp.instance.dataTable != null)
            {
                if (Berakningshjalp.instance.dataGrid.CurrentCell.Column.DisplayIndex >= lastvisible)
                {
                    // A row is appended only from the table's last row; row index 1 of 3 rows does
                    // not qualify.
                    if (Berakningshjalp.instance.dataTable.Rows.IndexOf(rowsvalue) == Berakningshjalp.instance.dataTable.Rows.Count - 1)
                    {
                        Berakningshjalp.instance.CreateNewRow();
                        // Rebinding and UpdateLayout run before the focus loop so that it can step
                        // into the new row.
                        Berakningshjalp.instance.dataGrid.DataContext = Berakningshjalp.instance.dataTable;
                        Berakningshjalp.instance.dataGrid.UpdateLayout();
                    }
                }
            }
            
            bool isselected = true;

            var _direction = direction;
            TraversalRequest tRequest = null;
            UIElement focusedElement = null;
            // Each pass moves focus one step; the loop stops on a TextBox, on a RichTextBox
            // (focused but left unselected), or when nothing has keyboard focus.
            do
            {
                tRequest = new TraversalRequest(_direction);
                focusedElement = ((Keyboard.FocusedElement as UIElement));


                if(focusedElement == null)
                {
                    break;
                }
                focusedElement.MoveFocus(tRequest);

                if (Keyboard.FocusedElement.GetType() == typeof(System.Windows.Controls.RichTextBox))
                {
                    System.Windows.Controls.RichTextBox _TextBox = ((Keyboard.FocusedElement as UIElement) as RichTextBox);
                    isselected = false;

                    _TextBox.Focus();
                    break;
                }
                


            } while ((Keyboard.FocusedElement as UIElement).GetType() != typeof(System.Windows.Controls.TextBox));

            if (isselected)
            {
                ((Keyboard.FocusedElement as UIElement) as TextBox).SelectAll();
            }
        }

    }
}
