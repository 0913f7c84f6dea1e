/*
 * A modal WPF dialog that works out a value for one form field, either as the sum of the amounts
 * in a two-column table or from a formula, and keeps a heading and notes with it. Open creates the
 * shared static instance and calls Initialize, which builds the table and loads the stored object
 * for the active form, its multiple and page, and a field number taken from the target TextBox's
 * name. UpdateToDialog copies that object into the controls, and UpdateSum recomputes the total
 * whenever focus leaves the grid or the formula box, or the mode changes. Saving copies the
 * controls back with UpdateFromDialog and stores the object. WindowClosed then rebuilds or removes
 * the target's helper element and, only after a save, writes the sum into the field.
 */
namespace WinSkattDialogs
{
    using CommonWinSkattFunctions;
    using CoreCommonTypes;
    using CoreFormModel;
    using CoreInfo;
    using CoreMain;
    using CoreMainForm;
    using CoreSharedResources.Dialogs;
    using static WinSkattDialogs.GeneralDialogFunctions;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using WinSkattMainClass;

    public partial class Berakningshjalp : Window, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Backs the grid. It has two string columns, Specifikation and Belopp, and is created in
        /// Initialize and bound as the grid's DataContext in UpdateToDialog.
        /// </summary>
        public DataTable dataTable;
        /// <summary>
        /// Loaded in Initialize and filled by UpdateFromDialog. WindowClosed uses its form,
        /// multiple, page and field numbers to find the field to update.
        /// </summary>
        public MainCore.BerakningshjalpObject currentBerakningshjalp;
        /// <summary>
        /// Set by Open and cleared in WindowClosed. FocusInsertedRow and InsertRow read the grid's
        /// current cell through it, so they need an open dialog.
        /// </summary>
        public static Berakningshjalp instance;
        /// <summary>
        /// Set only by the save button. It tells WindowClosed to write the sum back into the target
        /// field.
        /// </summary>
        private bool saved;
        /// <summary>
        /// The field the dialog was opened for. Its Name supplies the field number, and a Tag
        /// starting with "L" makes UpdateSum round to whole numbers.
        /// </summary>
        private TextBox target;
        /// <summary>
        /// Static guard so that the TextChanged raised by truncating the notes does not run the
        /// truncation again.
        /// </summary>
        private static bool SkipRichTextBox_Anteckningar_TextChanged_Event = false;

        public Berakningshjalp()
        {
            this.InitializeComponent();
            DialogZoomManager.Instance.Initialize(this);
        }

        public void ButtonPressed(object sender, RoutedEventArgs e)
        {
            if (sender == this.Button_Spara)
            {
                this.saved = true;
                // The controls are copied into the object before it is stored. saved is set before
                // Close because WindowClosed reads it during Close.
                this.UpdateFromDialog(this.currentBerakningshjalp);
                MainCore.BerakningshjalpObject.SaveBerakningshjalp(this.currentBerakningshjalp, null);
                this.Close();
            }
            else if (sender == this.Button_Radera)
            {
                // After removal, BerakningshjalpExist is false in WindowClosed, so the target's
                // helper element is removed and the field is left unchanged.
                MainCore.BerakningshjalpObject.RemoveBerakningshjalp(this.currentBerakningshjalp);
                this.Close();
            }
            else if (sender == this.Button_Utskrift)
            {
                List<Form> list = new List<Form>();
                // The print path creates the form 0xc1L with multiple 1L, prepares a worksheet
                // template for its first page, prints that one form and then deletes it again.
                WinSkattMain.Instance.CreateForm(0xc1L, 1L);
                Form item = WinSkattMain.Instance.FormModel.GetForm(0xc1L, 1L);
                WinSkattFormWorksheet wraperDummy = (WinSkattFormWorksheet) WinSkattMain.Instance.CreateTemplateForm(item.GetFirstPageNo(), item.MultNo);
                wraperDummy.PreProcessForm();
                wraperDummy.UpdateCtrls();
                list.Add(item);
                WinSkattMain.Instance.Print(list, true, true, false);
                WinSkattMain.Instance.DeleteForm(0xc1L, 1L, false, false);
                list.Clear();
            }
            else if (sender == this.Button_Avbryt)
            {
                this.Close();
            }
        }

        public void CreateNewRow()
        {
            DataRow row = this.dataTable.NewRow();
            row[0] = "";
            row[1] = "";
            this.dataTable.Rows.Add(row);
            // AcceptChanges marks the new row as unchanged, so the table holds no pending row
            // states.
            row.AcceptChanges();
        }

        public void DataGridContextMenuOpen(object sender, RoutedEventArgs e)
        {
            ContextMenu menu = sender as ContextMenu;
            // The last menu item is collapsed when the table has fewer than two rows. DeleteRow
            // likewise refuses to remove the only remaining row.
            if (this.dataTable.Rows.Count < 2)
            {
                ((MenuItem) menu.Items[menu.Items.Count - 1]).Visibility = Visibility.Collapsed;
            }
            else
            {
                ((MenuItem) menu.Items[menu.Items.Count - 1]).Visibility = Visibility.Visible;
            }
        }

        public void DeleteRow()
        {
            // Nothing happens without a selection, and the table always keeps at least one row.
            if ((this.dataGrid.SelectedItem != null) && (this.dataTable.Rows.Count > 1))
            {
                this.dataTable.Rows.Remove(((DataRowView) this.dataGrid.SelectedItem).Row);
                this.dataTable.AcceptChanges();
            }
        }

        public void DeleteRow(object sender, RoutedEventArgs e)
        {
            this.DeleteRow();
        }

        public void DataGridElement_Initialized(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This is an exact type check, so subclasses of TextBox are not wired up.
            if (sender.GetType() == typeof (TextBox))
            {
                TextBox target = sender as TextBox;
                WinSkattMain.Instance.AnyForm.SetupDataGridTextboxEvents(target);
                // Each handler is removed before it is added, so initializing the same TextBox
                // twice does not attach it twice.
                target.LostFocus -= new RoutedEventHandler(this.DataGridTextBox_LostFocus);
                target.LostFocus += new RoutedEventHandler(this.DataGridTextBox_LostFocus);
                target.GotFocus -= new RoutedEventHandler(this.DataGridTextBox_GotFocus);
                target.GotFocus += new RoutedEventHandler(this.DataGridTextBox_GotFocus);
            }
        }

        public void DataGridElement_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender.GetType() == typeof (TextBox))
            {
                TextBox target = sender as TextBox;
                WinSkattMain.Instance.AnyForm.ClearDataGridTextboxEvents(target);
                target.LostFocus -= new RoutedEventHandler(this.DataGridTextBox_LostFocus);
                target.GotFocus -= new RoutedEventHandler(this.DataGridTextBox_GotFocus);
            }
        }

        private void DataGridTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing a cell's TextBox selects its row, so the insert and delete commands act on
            // the row being edited.
            this.dataGrid.SelectedItem = (sender as TextBox).DataContext;
        }

        private void DataGridTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            this.UpdateSum();
        }

        public void FocusInGridChanged(object sender, RoutedEventArgs e)
        {
            this.UpdateSum();
        }

        public void LostGridKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // When focus moves to a context menu, the row of the TextBox it was opened on becomes
            // selected, so menu commands apply to that row.
            if ((e.NewFocus != null) && (e.NewFocus.GetType() == typeof (ContextMenu)))
            {
                DataRowView rowView = ((e.NewFocus as ContextMenu).PlacementTarget as TextBox).DataContext as DataRowView;
                this.dataGrid.SelectedItem = rowView;
            }
        }

        public static void FocusInsertedRow(DataTable dataTable, DataGrid dataGrid)
        {
            // Forces layout so that a container for the new row can be generated.
            dataGrid.UpdateLayout();
            // InsertRow places the new row at the current row's index, which pushes the current
            // row down by one. With the current row at index 3, the new row goes in at 3 and the
            // old one moves to 4. So index becomes 4, and index - 1 points at the new row.
            DataRow row = ((DataRowView) instance.dataGrid.CurrentCell.Item).Row;
            int index = dataTable.Rows.IndexOf(row);
            DependencyObject obj2 = dataGrid.ItemContainerGenerator.ContainerFromIndex(index - 1);
            // Rows that are not on screen may have no container yet. Scrolling the row into view
            // and asking again produces one.
            if (obj2 == null)
            {
                dataGrid.ScrollIntoView(dataGrid.Items[index - 1]);
                obj2 = dataGrid.ItemContainerGenerator.ContainerFromIndex(index - 1);
            }
            DataGridCellsPresenter visualChild = GetVisualChild<DataGridCellsPresenter>((DataGridRow) obj2);
            int num2 = 0;
            // Walks the new row's cells from column 0. Each cell is focused, and focus is moved
            // from the cell into its editor. The loop stops at the first TextBox that is hit-test
            // visible, focusable and has "_FocusOnInsert" in its name.
            while (true)
            {
                DataGridCell element = (DataGridCell) visualChild.ItemContainerGenerator.ContainerFromIndex(num2);
                if (element == null)
                {
                    dataGrid.ScrollIntoView((DataGridRow) obj2, dataGrid.Columns[num2]);
                    element = (DataGridCell) visualChild.ItemContainerGenerator.ContainerFromIndex(num2);
                }
                element.Focus();
                if (Keyboard.FocusedElement.GetType() == typeof (DataGridCell))
                {
                    (Keyboard.FocusedElement as UIElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                if ((Keyboard.FocusedElement.GetType() == typeof (TextBox)) && (((Keyboard.FocusedElement as TextBox).IsHitTestVisible && (Keyboard.FocusedElement as TextBox).Focusable) && (Keyboard.FocusedElement as TextBox).Name.Contains("_FocusOnInsert")))
                {
                    break;
                }
                num2++;
            }
            // Selects the inserted row through the view of the currently selected item, at index -
            // 1.
            dataGrid.SelectedItem = ((DataRowView) dataGrid.SelectedItem).DataView[index - 1];
        }

        public double GetFormelValue()
        {
            // The formula text is evaluated by MainCore.Calculation. UpdateSum calls this only
            // when the text is not empty.
            return MainCore.Calculation.GetCalculatedValue(this.TextBox_Formel.Text);
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T. It
        /// returns null when the parent is null or no descendant matches.
        /// </summary>
        private static T GetVisualChild<T>(Visual parent) where T: Visual
        {
            T objA = default(T);
            if (parent != null)
            {
                int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < childrenCount; i++)
                {
                    Visual child = (Visual) VisualTreeHelper.GetChild(parent, i);
                    objA = child as T;
                    if (objA == null)
                    {
                        objA = GetVisualChild<T>(child);
                    }
                    if (objA != null)
                    {
                        return objA;
                    }
                }
            }
            return default(T);
        }

        public void InsertRow()
        {
            // Inserts an empty row above the current cell's row, but only while a row is selected.
            // Focus then moves into the new row.
            if (this.dataGrid.SelectedItem != null)
            {
                DataRow dataRow = this.dataTable.NewRow();
                dataRow[0] = "";
                dataRow[1] = "";
                DataRow dataRow2 = ((System.Data.DataRowView) instance.dataGrid.CurrentCell.Item).Row;
                int rowPos = this.dataTable.Rows.IndexOf(dataRow2);
                this.dataTable.Rows.InsertAt(dataRow, rowPos);
                this.dataTable.AcceptChanges();
                FocusInsertedRow(this.dataTable, this.dataGrid);
            }
        }

        public void InsertRow(object sender, RoutedEventArgs e)
        {
            this.InsertRow();
        }

        public static void Open(TextBox target)
        {
            // Each call builds a fresh window and replaces the static instance. ShowDialog blocks
            // until the window closes.
            instance = new Berakningshjalp();
            instance.Initialize(target);
            GeneralDialogFunctions.UpdateWindowFromRegistry(GeneralDialogFunctions.Registry.BERAKNINGSHJALP, instance, false);
            instance.ShowDialog();
        }

        public void RadioButtonStatusChanged(object sender, RoutedEventArgs e)
        {
            // The two radio buttons are kept exclusive here. Table mode enables the grid and
            // disables the formula box, and formula mode does the reverse. Either way the sum is
            // recomputed.
            if (sender == this.RadioButton_Summeringstabell)
            {
                if (this.RadioButton_Summeringstabell.IsChecked == true)
                {
                    this.RadioButton_Formelfalt.IsChecked = false;
                    this.dataGrid.IsEnabled = true;
                    this.TextBox_Formel.IsEnabled = false;
                }
            }
            else if (this.RadioButton_Formelfalt.IsChecked == true)
            {
                this.RadioButton_Summeringstabell.IsChecked = false;
                this.dataGrid.IsEnabled = false;
                this.TextBox_Formel.IsEnabled = true;
            }
            this.UpdateSum();
        }

        public void RichTextBox_Anteckningar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (SkipRichTextBox_Anteckningar_TextChanged_Event) { return; }
            RichTextBox rtb = sender as RichTextBox;
            string text = MainCore.GetRichTextBoxText(rtb);
            // Notes are capped at 1000 characters. The guard flag is raised around
            // SetRichTextBoxText so the TextChanged it fires returns at once, and the caret is
            // then moved to the end.
            if (text.Length > 1000)
            {
                SkipRichTextBox_Anteckningar_TextChanged_Event = true;
                MainCore.SetRichTextBoxText(rtb, text.Substring(0, 1000));
                SkipRichTextBox_Anteckningar_TextChanged_Event = false;
                rtb.CaretPosition = rtb.Document.ContentEnd;
          }
        }

        public void Rubrik_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the heading moves focus to the first cell of the first row. The row is
                // scrolled into view if it has no container yet.
                DependencyObject obj2 = this.dataGrid.ItemContainerGenerator.ContainerFromIndex(0);
                if ((obj2 == null) && (this.dataGrid.Items.Count > 0))
                {
                    this.dataGrid.ScrollIntoView(this.dataGrid.Items[0]);
                    obj2 = this.dataGrid.ItemContainerGenerator.ContainerFromIndex(0);
                }
                DataGridCellsPresenter visualChild = GetVisualChild<DataGridCellsPresenter>((DataGridRow) obj2);
                // If no cells presenter is found, for example because no row container exists,
                // nothing is focused.
                if (visualChild != null)
                {
                    DataGridCell cell = (DataGridCell) visualChild.ItemContainerGenerator.ContainerFromIndex(0);
                    if (cell == null)
                    {
                        this.dataGrid.ScrollIntoView((DataGridRow) obj2, this.dataGrid.Columns[0]);
                        cell = (DataGridCell) visualChild.ItemContainerGenerator.ContainerFromIndex(0);
                    }
                    cell.Focus();
                }
            }
        }

        public void TextBox_Formel_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.UpdateSum();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Return, Up and Down move focus among the Main_Canvas controls and are marked
            // handled. In the formula box, any other key that IsKeyValidForCalculation rejects is
            // swallowed.
            switch (e.Key)
            {
                case Key.Return:
                    GeneralDialogFunctions.FocusNextCtrl(this.Main_Canvas.Children);
                    e.Handled = true;
                    return;
                case Key.Up:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(this.Main_Canvas.Children, System.Windows.Input.FocusNavigationDirection.Previous);
                    e.Handled = true;
                    return;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(this.Main_Canvas.Children);
                    e.Handled = true;
                    return;
            }
            if (tb == this.TextBox_Formel)
            {
                if (!MainCore.Calculation.IsKeyValidForCalculation(e.Key))
                {
                    e.Handled = true;
                }
            }
        }

        public void Initialize(TextBox target)
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.TextBox_Formel);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.TextBox_Rubrik);
            WinSkattMain.Instance.AnyForm.SetupDialogRichTextBoxEvents(this.RichTextBox_Anteckningar);
            this.target = target;
            this.dataTable = new DataTable("BerakningshjalpDataTable");
            string[] strArray = new string[] { "Specifikation", "Belopp" };
            object[] objArray = new object[] { typeof (string), typeof (string) };
            for (int i = 0; i < objArray.Length; i++)
            {
                this.dataTable.Columns.Add(strArray[i], (Type) objArray[i]);
            }
            this.dataTable.AcceptChanges();
            // The field number is the fourth underscore-separated part of the target's name; for
            // "A_B_C_12" it is 12. A name with fewer than four parts, or a non-numeric fourth
            // part, throws here.
            this.currentBerakningshjalp = MainCore.BerakningshjalpObject.GetBerakningshjalp(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo, WinSkattMain.Instance.ActiveForm.PageNo, long.Parse(target.Name.Split(new char[] { '_' })[3]), null);
            this.UpdateToDialog(this.currentBerakningshjalp);
            // Recomputes the total from the loaded rows or formula, replacing the Summa just
            // copied from the stored object.
            this.UpdateSum();
            // A hint shown in the empty heading. UpdateFromDialog stores an empty heading when the
            // text still equals this hint.
            string hintTextStr = "Rubrik kan anges här";
            WinSkattMain.Instance.SetHintText(this.TextBox_Rubrik, hintTextStr);
            this.TextBox_Rubrik.Focus();
            this.TextBox_Rubrik.SelectAll();
        }

        public void UpdateFromDialog(MainCore.BerakningshjalpObject obj)
        {
            // The stored rows are cleared and rebuilt from the table, so afterwards they mirror
            // the grid row for row, including empty rows.
            obj.BeloppRowList.Clear();
            obj.Rubrik = this.TextBox_Rubrik.Text;
            MainCore.HintText hintText = MainCore.GetHintText(this.TextBox_Rubrik);
            if ((hintText != null) && (obj.Rubrik == hintText.hintText))
            {
                obj.Rubrik = "";
            }
            obj.Summa = this.TextBox_Summa.Text;
            obj.Anteckningar = MainCore.GetRichTextBoxText(this.RichTextBox_Anteckningar);
            obj.Formel = this.TextBox_Formel.Text;
            // 0 means table mode and 1 means formula mode. UpdateToDialog maps 0 back to table
            // mode and any other value to formula mode.
            obj.RadioButtonStatus = (this.RadioButton_Summeringstabell.IsChecked == true) ? 0 : 1;
            for (int i = 0; i < this.dataTable.Rows.Count; i++)
            {
                MainCore.BerakningshjalpObject.BerakningshjalpObject_Row item = new MainCore.BerakningshjalpObject.BerakningshjalpObject_Row();
                item.Specifikation = this.dataTable.Rows[i][0].ToString();
                item.Belopp = this.dataTable.Rows[i][1].ToString();
                obj.BeloppRowList.Add(item);
            }
        }

        public void UpdateSum()
        {
            double num = 0.0;
            if (this.RadioButton_Formelfalt.IsChecked == true)
            {
                // In formula mode an empty formula gives a total of 0.
                if (this.TextBox_Formel.Text != "")
                {
                    num = this.GetFormelValue();
                }
            }
            else
            {
                for (int i = 0; i < this.dataTable.Rows.Count; i++)
                {
                    DataRow row = this.dataTable.Rows[i];
                    double result = 0.0;
                    // Amounts that are empty or do not parse count as 0. For example, rows "100",
                    // "", "abc" and "25" give 125.
                    double.TryParse(row[1].ToString(), out result);
                    num += result;
                }
            }
            // A Tag starting with "L" rounds to a whole number shown without decimals. Otherwise
            // the total is shown with two decimals. Both are formatted with thousand separators,
            // and an empty result becomes "0".
            if ((this.target.Tag != null) && this.target.Tag.ToString().StartsWith("L"))
            {
                num = CTMath.Round(num);
                this.TextBox_Summa.Text = FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(num.ToString(), 0));
            }
            else
            {
                this.TextBox_Summa.Text = FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(num.ToString(), 2));
            }
            if (this.TextBox_Summa.Text == "")
            {
                this.TextBox_Summa.Text = "0";
            }
        }

        public void UpdateToDialog(MainCore.BerakningshjalpObject obj)
        {
            // Rows are cleared first, so loading into an already filled table does not append to
            // the old rows.
            this.dataTable.Rows.Clear();
            this.TextBox_Rubrik.Text = obj.Rubrik;
            this.TextBox_Summa.Text = obj.Summa;
            MainCore.SetRichTextBoxText(this.RichTextBox_Anteckningar, obj.Anteckningar);
            this.TextBox_Formel.Text = obj.Formel;
            this.RadioButton_Formelfalt.IsChecked = false;
            this.RadioButton_Summeringstabell.IsChecked = false;
            if (obj.RadioButtonStatus == 0)
            {
                this.RadioButton_Summeringstabell.IsChecked = true;
            }
            else
            {
                this.RadioButton_Formelfalt.IsChecked = true;
            }
            for (int i = 0; i < obj.BeloppRowList.Count; i++)
            {
                // CreateNewRow adds the row at index i, and the stored values are then written
                // into it.
                this.CreateNewRow();
                this.dataTable.Rows[i][0] = obj.BeloppRowList[i].Specifikation;
                this.dataTable.Rows[i][1] = obj.BeloppRowList[i].Belopp;
            }
            this.dataTable.AcceptChanges();
            // When the stored object has no rows, the grid starts with eight empty rows.
            if (this.dataTable.Rows.Count == 0)
            {
                for (int j = 0; j < 8; j++)
                {
                    this.CreateNewRow();
                }
            }
            this.dataGrid.DataContext = this.dataTable;
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.TextBox_Formel);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.TextBox_Rubrik);
            WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(this.RichTextBox_Anteckningar);
            // If a stored object exists for this field, the target's helper element is rebuilt.
            // Otherwise it is removed, as after deleting or when the dialog was never saved.
            if (MainCore.BerakningshjalpObject.BerakningshjalpExist(this.currentBerakningshjalp.FormNo, this.currentBerakningshjalp.MultNo, this.currentBerakningshjalp.PageNo, this.currentBerakningshjalp.FieldNo))
            {
                WinSkattMain.Instance.RemoveBerakningshjalpUIElement(WinSkattMain.Instance.ActiveForm.Canvas, this.target);
                WinSkattMain.Instance.SetupBerakningshjalpUIElement(this.target);
                if (this.saved)
                {
                    // After a save, the field is set to the parsed sum and marked as changed by
                    // the user. For forms whose series is 1, the control is then processed through
                    // a temporary worksheet before all controls are refreshed.
                    WinSkattMain.Instance.ActiveForm.SetField(this.currentBerakningshjalp.FormNo, this.currentBerakningshjalp.PageNo, this.currentBerakningshjalp.FieldNo, this.currentBerakningshjalp.MultNo, double.Parse(this.currentBerakningshjalp.Summa), null);
                    WinSkattMain.Instance.ActiveForm.SetUserChangedField(MainForm.MakeControlNo(this.currentBerakningshjalp.PageNo, this.currentBerakningshjalp.FieldNo), this.currentBerakningshjalp.MultNo, true, null);
                    if (ApplicationInfo.FormInfo.GetSerie(this.currentBerakningshjalp.FormNo) == 1L)
                    {
                        WinSkattFormWorksheet wraperDummy = WinSkattFormWorksheet.SetupTemporary(new WinSkattFormWorksheet(this.currentBerakningshjalp.PageNo, this.currentBerakningshjalp.MultNo));
                        wraperDummy.ProcessControl(MainForm.MakeControlNo(this.currentBerakningshjalp.PageNo, this.currentBerakningshjalp.FieldNo));
                        WinSkattFormWorksheet.CleanTemporary(wraperDummy);
                    }
                    WinSkattMain.Instance.ActiveForm.UpdateCtrls();
                }
            }
            else
            {
                WinSkattMain.Instance.RemoveBerakningshjalpUIElement(WinSkattMain.Instance.ActiveForm.Canvas, this.target);
            }
            // Clears the shared instance so later static calls do not reach this closed window,
            // then stores the window placement.
            instance = null;
            GeneralDialogFunctions.UpdateWindowToRegistry(GeneralDialogFunctions.Registry.BERAKNINGSHJALP, this);
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Makes the main window the owner as soon as the dialog is initialized, before it is
            // shown.
            this.Owner = WinSkattMain.Instance.MainWindow;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }
    }
}
