/*
 * Edits rows of repeated form fields and builds the menus and focus behaviour of the form's text
 * boxes and date pickers. A row group is a set of columns, each a start control number that steps
 * by a per-column amount up to an end control number. InsertRow and DeleteRow find the clicked
 * row, then shift values one row at a time through MoveRow, which also moves attached
 * calculation-help entries. Popup menus are either built once per control or rebuilt from
 * ProcessDynamicContextPopUpMenuItems on every right-button release, and every item click reaches
 * ProcessRightMouseButtonDown through PopUpMenuClick. The focus, mouse and key handlers share the
 * TabPressed and _shouldSelect flags.
 */
using ActiproSoftware.Windows.Controls.Calendar;
using CoreCommonTypes;
using CoreEventManager;
using CoreFormModel;
using CoreMain;
using CoreSharedResources.Dialogs;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CoreMainForm
{
    public partial class MainForm : FormControlEvent
    {
        /// <summary>
        /// Clears the X mark of every listed control except the clicked one, so that at most the
        /// clicked control of the group stays marked. Only fields whose X value is exactly "X" are
        /// cleared.
        /// </summary>
        public void ToggleCheckBoxStatusX(long clickedControlNo, params long[] controlNos)
        {
            foreach (long ctrlNo in controlNos)
            {
                TextBox textBox = GetControlObject(ctrlNo, null) as TextBox;
                if (textBox != null)
                {
                    // A text box with a tag outside the four check-style tags ends the whole
                    // method, so the controls after it in the list are not processed. A text box
                    // with no tag passes this check.
                    if (textBox.Tag != null && textBox.Tag.ToString() != "CX" && textBox.Tag.ToString() != "CXS" && textBox.Tag.ToString() != "CXN" && textBox.Tag.ToString() != "CXF")
                        return;

                    if (ctrlNo != clickedControlNo && GetXField(ctrlNo, MultNo, null) == "X")
                        SetField(ctrlNo, null, null);
                }
                else
                {
                    // Controls that are not text boxes, including numbers for which
                    // GetControlObject finds nothing, get the same clearing rule without the tag
                    // check.
                    String xFieldValue = GetXField(ctrlNo, MultNo, null);
                    if (ctrlNo != clickedControlNo && xFieldValue == "X")
                        SetField(ctrlNo, null, null);
                }
            }
        }

        /// <summary>
        /// Returns null when no control is found. Any other found control goes through a direct
        /// cast, which throws InvalidCastException if it is not a CheckBox.
        /// </summary>
        public CheckBox GetCheckBox(long controlNo)
        {
            Object obj = GetControlObject(controlNo, null);
            if (obj != null)
                return (CheckBox)obj;
            return null;
        }

        /// <summary>
        /// Copies the arguments into a new array of the same length, for example ToArray(1L, 2L)
        /// gives a new long[] holding 1 and 2.
        /// </summary>
        public T[] ToArray<T>(params T[] objList)
        {
            T[] array = new T[objList.Length];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = objList[i];
            }
            return array;
        }

        /// <summary>
        /// Only an object whose exact type is TextBox can count as focusable, because a subclass
        /// fails the GetType comparison. The read-only styles are matched by reference against the
        /// styles MainCore returns.
        /// </summary>
        public bool IsFocusable(object obj)
        {
            if (obj == null)
                return false;

            if (obj.GetType() == typeof(TextBox))
            {
                TextBox textBox = obj as TextBox;
                if (textBox != null && (textBox.Style == CoreMain.MainCore.GetReadOnlyTextBoxStyle() || textBox.Style == CoreMain.MainCore.GetReadOnlyTextOnlyTextBoxStyle()))
                {
                    return false;
                }
                if (!textBox.Focusable || !textBox.IsHitTestVisible)
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a Cut, Copy and Paste menu the first time a text box needs one. The menu items
        /// use the standard application commands, so WPF routes the actual editing to the text box.
        /// TxtBoxContextMenuClick only records which item was used.
        /// </summary>
        private void TxtBoxContextMenu(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (IsFocusable(textBox) == false)
            {
                // A non-focusable box keeps a menu only when that menu has a Tag, as the menu from
                // InitializePopupMenu(long) does. An untagged menu is replaced with a fresh one
                // each time this runs.
                if (textBox.ContextMenu != null && textBox.ContextMenu.Tag != null)
                    return;

                ContextMenu cm = new ContextMenu();
                MenuItem copy = new MenuItem();
                MenuItem paste = new MenuItem();
                MenuItem cut = new MenuItem();

                cut.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                copy.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                paste.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                cut.Header = "Klipp ut  ";
                copy.Header = "Kopiera  ";
                paste.Header = "Klistra in";

                cut.Command = ApplicationCommands.Cut;
                copy.Command = ApplicationCommands.Copy;
                paste.Command = ApplicationCommands.Paste;

                cut.Click += TxtBoxContextMenuClick;
                copy.Click += TxtBoxContextMenuClick;
                paste.Click += TxtBoxContextMenuClick;

                cm.Items.Add(cut);
                cm.Items.Add(copy);
                cm.Items.Add(paste);

                textBox.ContextMenu = cm;
                return;
            }
            else
            {
                // A focusable box that already has any menu keeps it, so the items added below are
                // built only once per box.
                if (textBox.ContextMenu != null)
                    return;

                ContextMenu cm = new ContextMenu();
                MenuItem copy = new MenuItem();
                MenuItem paste = new MenuItem();
                MenuItem cut = new MenuItem();

                cut.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                copy.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                paste.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                cut.Header = "Klipp ut  ";
                copy.Header = "Kopiera  ";
                paste.Header = "Klistra in";

                cut.Command = ApplicationCommands.Cut;
                copy.Command = ApplicationCommands.Copy;
                paste.Command = ApplicationCommands.Paste;

                cut.Click += TxtBoxContextMenuClick;
                copy.Click += TxtBoxContextMenuClick;
                paste.Click += TxtBoxContextMenuClick;

                cm.Items.Add(cut);
                cm.Items.Add(copy);
                cm.Items.Add(paste);

                // Adds the items registered earlier for this box by InitializePopupMenu, which is
                // how text boxes get their form-specific popup entries.
                InitializePopupMenuTargetManager.Instance.AddToContextMenu(textBox, cm);

                // The calculation-help item is recognised later by its header text, so this string
                // and the one in TxtBoxContextMenuClick must stay identical.
                if (CoreMain.MainCore.BerakningshjalpObject.IsValidForBerakningshjalp(textBox))
                {
                    MenuItem newBerakningshjalp = new MenuItem();
                    newBerakningshjalp.Header = "Beräkningshjälp och anteckningar";
                    newBerakningshjalp.Click += TxtBoxContextMenuClick;
                    cm.Items.Add(newBerakningshjalp);
                }

                textBox.ContextMenu = cm;
            }
        }

        /// <summary>
        /// Sets _copyPaste from the 1-based position of the clicked item. With the cut, copy, paste
        /// order built above, position 3 is the paste item.
        /// </summary>
        private void TxtBoxContextMenuClick(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            ContextMenu parent = mi.Parent as ContextMenu;
            int index = parent.Items.IndexOf(mi) + 1;
            if (index == 3)
            {
                _copyPaste = true;
            }
            else
                _copyPaste = false;

            if (mi.Header.ToString() == "Beräkningshjälp och anteckningar")
            {
                // PlacementTarget is the text box the menu was opened on, and calculation help is
                // opened for that box.
                TextBox textBox = parent.PlacementTarget as TextBox;
                CoreMain.MainCore.Instance.OpenBerakningshjalp(textBox);
            }
        }

        /// <summary>
        /// Repeats one step size for every column and calls the array overload, discarding its
        /// success result.
        /// </summary>
        public void InsertRow(long[] lastControlNoArray, long controlNo, long stepSize, long controlNoEnd)
        {
            long[] stepSizeArray = new long[lastControlNoArray.Length];
            for (int i = 0; i < stepSizeArray.Length; i++)
            {
                stepSizeArray[i] = stepSize;
            }
            InsertRow(lastControlNoArray, controlNo, stepSizeArray, controlNoEnd);
        }
        /// <summary>
        /// Opens an empty row at the clicked row by moving that row and every row below it down one
        /// step. Example with start 100, step 10 and end 140: rows are 100 to 140, so rowCount is
        /// 5.
        /// </summary>
        public int InsertRow(long[] lastControlNoArray, long controlNo, long[] stepSizeArray, long controlNoEnd)
        {
            int rowCount = 0;
            int result = 1;
            for (long i = lastControlNoArray[0]; i <= controlNoEnd; i += stepSizeArray[0])
            {
                rowCount++;
            }
            long[] ctrlNoArray = new long[lastControlNoArray.Length];
            for (int i = 0; i < lastControlNoArray.Length; i++)
            {
                ctrlNoArray[i] = lastControlNoArray[i];
            }
            // Finds the column that holds controlNo by walking back from it one row at a time
            // until it equals a column's start number. The code expects a match to be found within
            // rowCount rows, because the index is used directly below.
            int ctrlNoArrayIndex = -1;
            for (int inner = 0; inner <= rowCount; inner++)
            {
                for (int i = 0; i < ctrlNoArray.Length; i++)
                {
                    long ctrlNo = controlNo - (inner * stepSizeArray[i]);
                    if (ctrlNoArray[i] == ctrlNo)
                    {
                        ctrlNoArrayIndex = i;
                        break;
                    }
                }
                if (ctrlNoArrayIndex != -1)
                {
                    break;
                }
            }
            // Moves every column to its last row, 100 plus 4 steps, which is 140 in the example.
            for (int k = 0; k < rowCount - 1; k++)
            {
                for (int i = 0; i < ctrlNoArray.Length; i++)
                {
                    ctrlNoArray[i] += stepSizeArray[i];
                }
            }
            // Counts the rows below the clicked one. With a click on 120, this is (140 - 120) / 10
            // = 2.
            long moveToCtrlNo = (ctrlNoArray[ctrlNoArrayIndex] - controlNo) / stepSizeArray[ctrlNoArrayIndex];
            // Insertion is refused when the last row holds anything, because shifting would push
            // that content past the end of the group.
            if (!IsAnythingInFields(MultNo, ctrlNoArray))
            {
                // Works upward from the bottom so that no row is overwritten before it has moved:
                // first 130 moves to 140, then 120 moves to 130. MoveRow clears each source, which
                // leaves row 120 empty.
                for (int j = 0; j < moveToCtrlNo; j++)
                {
                    for (int i = 0; i < ctrlNoArray.Length; i++)
                    {
                        ctrlNoArray[i] -= stepSizeArray[i];
                    }
                    MoveRow(ctrlNoArray, false, stepSizeArray);
                }
            }
            else
            {
                QuickMessage.Show("Kan inte infoga rad (sista raden är inte tom)", QuickMessage.Image.Error);
                result = 0;
            }

            // The calculation-help markers are placed by field, so after rows move they are
            // rebuilt from scratch on the canvas.
            if (Canvas != null)
            {
                CoreMain.MainCore.Instance.RemoveAllBerakningshjalpUIElements(Canvas);
                CoreMain.MainCore.Instance.SetupBerakningshjalpUIElements(Canvas);
            }

            return result;
        }

        /// <summary>
        /// Repeats one step size for every column and calls the array overload.
        /// </summary>
        public void DeleteRow(long[] lastControlNoArray, long controlNo, long stepSize, long controlNoEnd)
        {
            long[] stepSizeArray = new long[lastControlNoArray.Length];
            for (int i = 0; i < stepSizeArray.Length; i++)
            {
                stepSizeArray[i] = stepSize;
            }
            DeleteRow(lastControlNoArray, controlNo, stepSizeArray, controlNoEnd);
        }
        /// <summary>
        /// Removes the clicked row by pulling every row below it up one step, which leaves the last
        /// row empty. The row count, column search and move to the last row work as in InsertRow.
        /// </summary>
        public void DeleteRow(long[] lastControlNoArray, long controlNo, long[] stepSizeArray, long controlNoEnd)
        {
            int rowCount = 0;
            for (long i = lastControlNoArray[0]; i <= controlNoEnd; i += stepSizeArray[0])
            {
                rowCount++;
            }
            long[] ctrlNoArray = new long[lastControlNoArray.Length];
            for (int i = 0; i < lastControlNoArray.Length; i++)
            {
                ctrlNoArray[i] = lastControlNoArray[i];
            }
            int ctrlNoArrayIndex = -1;
            for (int inner = 0; inner <= rowCount; inner++)
            {
                for (int i = 0; i < ctrlNoArray.Length; i++)
                {
                    long ctrlNo = controlNo - (inner * stepSizeArray[i]);
                    if (ctrlNoArray[i] == ctrlNo)
                    {
                        ctrlNoArrayIndex = i;
                        break;
                    }
                }
                if (ctrlNoArrayIndex != -1)
                {
                    break;
                }
            }
            for (int k = 0; k < rowCount - 1; k++)
            {
                for (int i = 0; i < ctrlNoArray.Length; i++)
                {
                    ctrlNoArray[i] += stepSizeArray[i];
                }
            }
            long moveToCtrlNo = (ctrlNoArray[ctrlNoArrayIndex] - controlNo) / stepSizeArray[ctrlNoArrayIndex];
            // Steps back from the last row to the clicked row, so with 140 last and 120 clicked,
            // every column goes back two steps to 120.
            for (int i = 0; i < ctrlNoArray.Length; i++)
            {
                ctrlNoArray[i] -= moveToCtrlNo * stepSizeArray[i];
            }
            // Works downward from the clicked row so that each row is overwritten only after its
            // content has moved: first 130 moves to 120, then 140 moves to 130.
            for (int j = 0; j < moveToCtrlNo; j++)
            {
                for (int i = 0; i < ctrlNoArray.Length; i++)
                {
                    ctrlNoArray[i] += stepSizeArray[i];
                }
                MoveRow(ctrlNoArray, true, stepSizeArray);
            }
            
            // When the last row is clicked, nothing moves and its fields are cleared directly.
            // This runs only when the first column's last row is exactly controlNoEnd: an end of
            // 140 qualifies, but an end of 145 leaves the last row at 140 and skips the clearing.
            if(moveToCtrlNo == 0 && ctrlNoArray[0] == controlNoEnd)
            {
                for (int i = 0; i < ctrlNoArray.Length; i++)
                {
                    SetField(ctrlNoArray[i], null, null);
                    CoreMain.MainCore.IsDirty = true;

                    if (CoreMain.MainCore.BerakningshjalpObject.BerakningshjalpExist(
                        ControlNoToFormNo(ctrlNoArray[i]),
                        MultNo,
                        ControlNoToPageNo(ctrlNoArray[i]),
                        ControlNoToFieldNo(ctrlNoArray[i])))
                    {
                        CoreMain.MainCore.BerakningshjalpObject.RemoveBerakningshjalp(
                            CoreMain.MainCore.BerakningshjalpObject.GetBerakningshjalp(
                            ControlNoToFormNo(ctrlNoArray[i]),
                            MultNo,
                            ControlNoToPageNo(ctrlNoArray[i]),
                            ControlNoToFieldNo(ctrlNoArray[i]), null));
                    }
                }
            }

            if (Canvas != null)
            {
                CoreMain.MainCore.Instance.RemoveAllBerakningshjalpUIElements(Canvas);
                CoreMain.MainCore.Instance.SetupBerakningshjalpUIElements(Canvas);
            }
        }
        /// <summary>
        /// Moves each column's value and calculation help by one step, down by default and up when
        /// up is set.
        /// </summary>
        private void MoveRow(long[] controlNoArray, bool up, long[] stepSizeArray)
        {
            for (int i = 0; i < controlNoArray.Length; i++)
            {
                long moveDist = stepSizeArray[i];
                if (up)
                {
                    moveDist = -moveDist;
                }

                double value = GetField(controlNoArray[i], null);
                String xValue = GetXField(controlNoArray[i], null);
                // An X value wins over the numeric value. A numeric value of zero is written as
                // blank, not as 0.
                if (xValue != "")
                    SetField(controlNoArray[i] + moveDist, xValue, null);
                else if (value != 0)
                    SetField(controlNoArray[i] + moveDist, value, null);
                else
                    SetField(controlNoArray[i] + moveDist, null, null);
                // The source is cleared after the copy, so after a full shift the row it came from
                // ends empty.
                SetField(controlNoArray[i], null, null);
                CoreMain.MainCore.IsDirty = true;

                // Calculation help already sitting on the target field is removed first, so the
                // moved entry can take its place. Form and page are taken from the source control
                // for both lookups, so the source and target fields are treated as being on the
                // same page.
                if (CoreMain.MainCore.BerakningshjalpObject.BerakningshjalpExist(
                    ControlNoToFormNo(controlNoArray[i]),
                    MultNo,
                    ControlNoToPageNo(controlNoArray[i]),
                    ControlNoToFieldNo(controlNoArray[i] + moveDist)))
                {
                    CoreMain.MainCore.BerakningshjalpObject.RemoveBerakningshjalp(
                        CoreMain.MainCore.BerakningshjalpObject.GetBerakningshjalp(
                        ControlNoToFormNo(controlNoArray[i]),
                        MultNo,
                        ControlNoToPageNo(controlNoArray[i]),
                        ControlNoToFieldNo(controlNoArray[i] + moveDist), null));
                }

                CoreMain.MainCore.BerakningshjalpObject.MoveBerakningshjalp(
                    ControlNoToFormNo(controlNoArray[i]),
                    MultNo,
                    ControlNoToPageNo(controlNoArray[i]),
                    ControlNoToFieldNo(controlNoArray[i]),
                    ControlNoToFieldNo(controlNoArray[i] + moveDist));
            }
        }

        /// <summary>
        /// Repeats one step size for every column and calls the array overload.
        /// </summary>
        public bool IsControlNoIn(long controlNo, long stepSize, long controlNoEnd, long[] controlNoInList)
        {
            long[] stepSizeArray = new long[controlNoInList.Length];
            for (int i = 0; i < stepSizeArray.Length; i++)
            {
                stepSizeArray[i] = stepSize;
            }
            return IsControlNoIn(controlNo, stepSizeArray, controlNoEnd, controlNoInList);
        }
        /// <summary>
        /// Tells whether controlNo is one of the numbers a row group covers. Example with columns
        /// 100 and 105, step 10 and end 140: the numbers checked are 100, 105, 110, 115 and so on
        /// up to 140 and 145.
        /// </summary>
        public bool IsControlNoIn(long controlNo, long[] stepSizeArray, long controlNoEnd, long[] controlNoInList)
        {
            // A null list gives false. A non-null list needs at least one entry, because its first
            // entry sets the row count.
            if (controlNoInList == null)
                return false;

            int rowCount = 0;
            for (long i = controlNoInList[0]; i <= controlNoEnd; i += stepSizeArray[0])
            {
                rowCount++;
            }
            long[] ctrlNoArray = new long[controlNoInList.Length];
            for (int i = 0; i < controlNoInList.Length; i++)
            {
                ctrlNoArray[i] = controlNoInList[i];
            }

            // When the first start already lies past the end, rowCount is 0. The condition still
            // lets the first row be checked once, and the break below stops it there.
            for (int inner = 0; (inner < rowCount || rowCount == 0); inner++)
            {
                for (int i = 0; i < ctrlNoArray.Length; i++)
                {
                    if (controlNo == ctrlNoArray[i])
                    {
                        return true;
                    }
                    ctrlNoArray[i] += stepSizeArray[i];
                }
                if (rowCount == 0)
                {
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// Repeats one step size for every column, and each overload passes leftandright as false
        /// unless it is given.
        /// </summary>
        public void InitializePopupMenu(long stepSize, long controlNoEnd, string[] items, params long[] controlNoList)
        {
            long[] stepSizeArray = new long[controlNoList.Length];
            for (int i = 0; i < stepSizeArray.Length; i++)
            {
                stepSizeArray[i] = stepSize;
            }
            InitializePopupMenu(stepSizeArray, controlNoEnd, items, controlNoList);
        }

        public void InitializePopupMenu(long[] stepSizeArray, long controlNoEnd, string[] items, params long[] controlNoList)
        {
            InitializePopupMenu(stepSizeArray, controlNoEnd, items, false, controlNoList);
        }
        public void InitializePopupMenu(long stepSize, long controlNoEnd, string[] items, bool leftandright, params long[] controlNoList)
        {
            long[] stepSizeArray = new long[controlNoList.Length];
            for (int i = 0; i < stepSizeArray.Length; i++)
            {
                stepSizeArray[i] = stepSize;
            }
            InitializePopupMenu(stepSizeArray, controlNoEnd, items, leftandright, controlNoList);
        }
        /// <summary>
        /// Attaches the given menu items to every element of a row group, row by row. controlNoList
        /// is copied so that stepping through the rows does not change the caller's array.
        /// </summary>
        public void InitializePopupMenu(long[] stepSizeArray, long controlNoEnd, string[] items, bool leftandright, params long[] controlNoList)
        {
            if (Canvas == null && Grid == null)
                return;

            long[] controlNo = new long[controlNoList.Length];
            for (int i = 0; i < controlNoList.Length; i++)
            {
                controlNo[i] = controlNoList[i];
            }
            string[] itemArray = items;
            int inner = 0;

            for (long i = controlNo[0]; i <= controlNoEnd; i += stepSizeArray[0])
            {
                inner++;
            }
            // When the first start lies past the end, one row is still processed.
            if (inner == 0)
                inner = 1;
            for (int x = 0; x < inner; x++)
            {
                for (int i = 0; i < controlNo.Length; i++)
                {
                    // Builds the element name from formName up to its last underscore, a page
                    // number and the field number. For form name "ABC_2", a page number of 12005
                    // and a form number of 12, the page part is (12005 - 12000) / 5 + 1 = 2,
                    // giving "ABC_2_" followed by the field number.
                    String FormName = formName.Substring(0, formName.LastIndexOf('_'));
                    String PageName = ((ControlNoToPageNo(controlNo[i]) - ControlNoToFormNo(controlNo[i]) * 1000) / 5 + 1).ToString();
                    String textBoxCtrlName = FormName + "_" + PageName + "_" + ControlNoToFieldNo(controlNo[i]);
                    TextBox textBox = null;
                    TextBlock textBlock = null;
                    if (Canvas != null)
                    {
                        textBox = Canvas.FindName(textBoxCtrlName) as TextBox;
                        if(textBox == null)
                            textBlock = Canvas.FindName(textBoxCtrlName) as TextBlock;
                    }
                    else
                    {
                        textBox = Grid.FindName(textBoxCtrlName) as TextBox;
                        if (textBox == null)
                            textBlock = Grid.FindName(textBoxCtrlName) as TextBlock;
                    }
                    // A text block gets its menu directly. Each item Name carries its zero-based
                    // index, and PopUpMenuClick turns that index into a 1-based item number.
                    if (textBlock != null)
                    {
                        ContextMenu cm = new ContextMenu();
                        for (int j = 0; j < itemArray.Length; j++)
                        {
                            MenuItem mi = new MenuItem();
                            mi.Name = ("index" + j).ToString();
                            mi.Header = itemArray[j];
                            mi.Tag = controlNo[i];
                            mi.Click += PopUpMenuClick;
                            cm.Items.Add(mi);
                        }
                        textBlock.ContextMenu = cm;
                        if (leftandright)
                            textBlock.PreviewMouseLeftButtonUp += OpenPopupMenu;
                        // A column moves on to its next row only when an element was found, so a
                        // column with a missing element stays on the same control number for the
                        // next row.
                        controlNo[i] += stepSizeArray[i];
                    }
                    else if (textBox != null)
                    {
                        // Text boxes only register their items here. The items are added to a menu
                        // later, when TxtBoxContextMenu builds it through AddToContextMenu.
                        for (int j = 0; j < itemArray.Length; j++)
                        {
                            InitializePopupMenuTarget ipmt = new InitializePopupMenuTarget(
                                textBox, ("index" + j).ToString(), itemArray[j], controlNo[i]);
                            InitializePopupMenuTargetManager.Instance.Add(ipmt);
                        }

                        // When leftandright is set, a left-button release also opens the menu,
                        // through OpenPopupMenu.
                        if (leftandright)
                            textBox.PreviewMouseLeftButtonUp += OpenPopupMenu;
                        controlNo[i] += stepSizeArray[i];
                    }
                }
            }
        }
        /// <summary>
        /// Handles left-button release on elements set up with leftandright, so that a left click
        /// shows the same menu as a right click.
        /// </summary>
        private void OpenPopupMenu(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                // Text blocks and text boxes have their menu opened here. A text box gets its
                // menu built first if it has none yet.
                FrameworkElement target = sender as FrameworkElement;
                if (target is TextBox)
                    TxtBoxContextMenu(target, e);
                if (target != null && target.ContextMenu != null)
                    target.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Gives one text box a fixed menu, found by the name that GetControlNo produces. Unlike
        /// the row-group overload, this sets the menu directly without the target manager. An empty
        /// label list leaves the box's existing menu unchanged.
        /// </summary>
        public void InitializePopupMenu(long controlNo, string[] menuItemLabelList)
        {
            if (Canvas == null && Grid == null)
                return;

            ContextMenu cm = new ContextMenu();

            string ctrlNo = GetControlNo(controlNo);
            TextBox newTextBox = null;
            if (Canvas != null)
            {
                newTextBox = Canvas.FindName(ctrlNo) as TextBox;
            }
            else
            {
                newTextBox = Grid.FindName(ctrlNo) as TextBox;
            }
            int index = 0;

            foreach (String menuItem in menuItemLabelList)
            {
                MenuItem mi = new MenuItem
                {
                    Name = ("index" + index).ToString(),
                    Tag = controlNo,
                    Header = menuItem
                };
                mi.Click += PopUpMenuClick;
                cm.Items.Add(mi);
                index++;
                newTextBox.ContextMenu = cm;
            }
        }

        /// <summary>
        /// Prepares a menu that DynamicPopUpContextMenuOpened fills with fresh items each time. The
        /// Tag holds the control number for that handler, and it also stops the non-focusable path
        /// of TxtBoxContextMenu from replacing this menu.
        /// </summary>
        public void InitializePopupMenu(long controlNo)
        {
            if (Canvas == null && Grid == null)
                return;

            ContextMenu cm = new ContextMenu();
            cm.Tag = controlNo;
            TextBox textBox = GetControlObject(controlNo, null) as TextBox;
            // Unsubscribing before subscribing keeps the handler attached only once when this is
            // called again for the same box.
            textBox.PreviewMouseRightButtonUp -= DynamicPopUpContextMenuOpened;
            textBox.PreviewMouseRightButtonUp += DynamicPopUpContextMenuOpened;
            textBox.ContextMenu = cm;
        }

        /// <summary>
        /// Removes the dynamic menu. A focusable box then gets the standard Cut, Copy and Paste
        /// menu the next time TxtBoxContextMenu runs for it.
        /// </summary>
        public void DeInitializePopupMenu(long controlNo)
        {
            if (Canvas == null && Grid == null)
                return;

            TextBox textBox = GetControlObject(controlNo, null) as TextBox;
            textBox.PreviewMouseRightButtonUp -= DynamicPopUpContextMenuOpened;
            textBox.ContextMenu = null;
        }

        /// <summary>
        /// Rebuilds the menu items on every right-button release, so the list reflects the form's
        /// current state. The old items are cleared first, so a null item list leaves an empty
        /// menu.
        /// </summary>
        private void DynamicPopUpContextMenuOpened(object sender, MouseButtonEventArgs e)
        {
            ContextMenu cm = (sender as TextBox).ContextMenu;
            if (cm == null)
                return;

            // A menu without a tag is treated as control number 0, which PopUpMenuClick resolves
            // in its own way.
            long controlNo = cm.Tag != null ? (long)cm.Tag : 0L;

            cm.Items.Clear();

            String[] itemArray = ProcessDynamicContextPopUpMenuItems(controlNo);
            if (itemArray == null)
                return;

            for (int i = 0; i < itemArray.Length; i++)
            {
                MenuItem newMenuItem = new MenuItem
                {
                    Header = itemArray[i],
                    Tag = controlNo,
                    Name = ("index" + i).ToString()
                };
                newMenuItem.Click += PopUpMenuClick;
                cm.Items.Add(newMenuItem);
            }
        }

        /// <summary>
        /// Turns a menu click into a call to ProcessRightMouseButtonDown, with the control number
        /// and a 1-based item number. UpdateCtrls runs even for an item without a tag.
        /// </summary>
        private void PopUpMenuClick(object sender, RoutedEventArgs e)
        {
            MenuItem clickedMenuItem = sender as MenuItem;
            if (clickedMenuItem.Tag != null)
            {
                long controlNo = (long)clickedMenuItem.Tag;
                // A zero tag means there is no control number, so one is composed as FormNo *
                // 1000000 plus the field number derived from the tag's string form. With FormNo
                // 12, this gives 12000000 plus that field number.
                if (controlNo == 0)
                    controlNo = FormNo * 1000000 + ControlNoToFieldNo(clickedMenuItem.Tag.ToString());

                // Skips the five characters of "index", so Name "index2" gives 2 and then item
                // number 3.
                long menuItemNumber = (long.Parse(clickedMenuItem.Name.Substring(5))) + 1;

                ProcessRightMouseButtonDown(controlNo, menuItemNumber);
                CoreMain.MainCore.IsDirty = true;
            }
            UpdateCtrls();
            // Marking the click as handled stops it from routing further once the menu action has
            // run.
            e.Handled = true;
        }

        public void GotKeyboardFocus_NoStoreCtrlData(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Runs only when focus really moves between two elements. Numeric boxes have their
            // spaces stripped and are left-aligned for editing. D and DS boxes are shown with 2
            // decimals, and F with 4. Text that is not numeric is left as it is.
            if (e.NewFocus != null && e.OldFocus != null && e.NewFocus != e.OldFocus)
            {
                TextBox textBox = sender as TextBox;
                // Records the box so other code can tell which text box was last focused.
                lastFocusedTextBox = textBox;

                string tag = textBox.Tag.ToString();
                if (tag == "L" || tag == "LF" || tag == "LS" || tag == "D" || tag == "DD" || tag == "DS" ||
                    tag == "DDS" || tag == "F" || tag == "FD" || tag == "FS")
                {
                    String text = textBox.Text;
                    text = text.Replace(" ", "");
                    textBox.Text = text;
                    textBox.TextAlignment = System.Windows.TextAlignment.Left;
                }

                // A D or DS box is shown with two decimals, so "1 234" becomes 1234 with two zero
                // decimals, using the current culture's decimal separator. DD, DDS, FD and FS
                // boxes are only stripped of spaces.
                if (tag == "D" || tag == "DS")
                {
                    double i;
                    if (textBox.Text != "" && double.TryParse(textBox.Text, out i))
                    {
                        textBox.Text = String.Format("{0:0.00}", i);
                    }
                }
                else if (tag == "F")
                {
                    double i;
                    if (textBox.Text != "" && double.TryParse(textBox.Text, out i))
                    {
                        textBox.Text = String.Format("{0:0.0000}", i);
                    }
                }

                // Selects all text only when focus arrived by Tab. ComboBox_KeyDown sets the flag,
                // and it is cleared here after one use.
                if (TabPressed)
                {
                    textBox.SelectAll();
                    TabPressed = false;
                }
            }
        }

        /// <summary>
        /// Redirects focus to the scroll viewer for some ribbon and hyperlink targets, then formats
        /// the box's content on the way out.
        /// </summary>
        public void LostKeyboardFocus_NoStoreCtrlData(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            // Focus leaving for nowhere or for a context menu does nothing, so opening a menu on
            // the box does not trigger formatting.
            if (e.NewFocus == null
                || e.NewFocus != null && e.NewFocus.GetType() == typeof(ContextMenu))
                return;
            else if (e.NewFocus.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives.ApplicationButton)
                || e.NewFocus.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton)
                || e.NewFocus.GetType() == typeof(System.Windows.Documents.Hyperlink))
                SetFocusOnScrollViewer();
            else if(e.NewFocus.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Button))
            {
                ActiproSoftware.Windows.Controls.Ribbon.Controls.Button button = ((ActiproSoftware.Windows.Controls.Ribbon.Controls.Button)e.NewFocus);
                // Among plain ribbon buttons, only one tagged "RF" sends focus to the scroll
                // viewer.
                if (button.Tag != null && button.Tag.ToString() == "RF")
                    SetFocusOnScrollViewer();
            }

            // The focus redirection above still happens in debug mode or outside a file. Only the
            // formatting is skipped.
            if (CoreMain.MainCore.showDebugInfo)
                return;

            if (!CoreMain.MainCore.IsInFile)
                return;

            textBox = FormatTxtBoxContentWhenLostFocus(textBox, e);
        }

        public void MouseMove_NoStoreCtrlData(object sender, MouseEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Selects the whole text on the first drag after the pointer enters the box, unless
            // part of it is already selected. MouseEnter sets the flag, and MouseLeave or this
            // first drag clears it.
            if (e.LeftButton == MouseButtonState.Pressed && _shouldSelect)
            {
                if (textBox.Text != "" && textBox.SelectedText == "")
                {
                    textBox.SelectAll();
                }
                _shouldSelect = false;
            }
            e.Handled = true;
        }

        public void MouseEnter_NoStoreCtrlData(object sender, MouseEventArgs e)
        {
            _shouldSelect = true;
            e.Handled = true;
        }

        public void MouseLeave_NoStoreCtrlData(object sender, MouseEventArgs e)
        {
            _shouldSelect = false;
            e.Handled = true;
        }

        public void LostFocus_NoStoreCtrlData(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Collapsing the selection to position 0 keeps a selection from staying visible after
            // focus leaves. A NullReferenceException from Select is caught and the event is marked
            // handled.
            if (textBox.Text != "")
            {
                try
                {
                    textBox.Select(0, 0);
                }
                catch (NullReferenceException)
                {
                    e.Handled = true;
                }
            }
        }

        public void TextChanged_NoStoreCtrlData(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox.Tag == null)
            {
                return;
            }

            string tag = textBox.Tag.ToString();
            string ifBlank = textBox.Text;
            double i = 0;
            // Clears the whole text of a numeric box when it stops parsing as a number, so "12a"
            // becomes "". Empty text and a single "-" are allowed, so the user can start a
            // negative number. Setting Text here raises this handler again with "", which passes.
            if (tag == "L" || tag == "LF" || tag == "LS" || tag == "D" || tag == "DD" || tag == "DS" ||
                tag == "DDS" || tag == "F" || tag == "FD" || tag == "FS")
            {
                if (ifBlank != "" && ifBlank != "-" && !double.TryParse(ifBlank, out i))
                {
                    textBox.Text = "";
                }
            }

        }


        public void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (CoreMain.MainCore.showDebugInfo)
            {
                return;
            }

            Key key = e.Key;
            switch (key)
            {
                // Tab is not handled here. It only sets the flag so that the next focused text box
                // selects all its text.
                case Key.Tab:
                    TabPressed = true;
                    break;
                // Enter moves focus to the next control, the same way Tab does.
                case Key.Return:
                    FocusNextCtrl(FocusNavigationDirection.Next);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Normalizes date input to year-month-day with hyphens. The accepted forms are "D" for
        /// today, six digits as YYMMDD, eight digits as YYYYMMDD, and ten characters as YYYY-MM-DD.
        /// Anything else is cleared and reported, then focus goes back to the box.
        /// </summary>
        public void ValidateDateTextBox(TextBox textBox)
        {
            TextBox textBoxValueText = textBox;
            // Empty text and the "ÅÅÅÅMMDD" placeholder are left as they are, with no message.
            if (textBoxValueText.Text != "" && textBoxValueText.Text != "ÅÅÅÅMMDD")
            {
                bool showErrorMessage = true;
                if (textBoxValueText.Text.ToUpper() == "D")
                {
                    // "D" in either case becomes today's date in the current culture's short
                    // format, not in the hyphenated form.
                    textBoxValueText.Text = DateTime.Today.ToShortDateString();
                    showErrorMessage = false;
                }
                else if (textBoxValueText.Text.Length == 6)
                {
                    long result;
                    if (long.TryParse(textBoxValueText.Text, out result))
                    {
                        string year = "19";
                        // Picks the century from a limit, the last two digits of the current year
                        // plus two. With a limit of 30, input starting with 29 gets prefix 20 and
                        // input starting with 31 gets prefix 19.
                        if (long.Parse(textBoxValueText.Text.Substring(0, 2)) <= long.Parse(((DateTime.Now.Year + 2).ToString()).Substring(2, 2)))
                            year = "20";
                        string inputYear = year + textBoxValueText.Text[0] + textBoxValueText.Text[1];
                        string inputMonth = textBoxValueText.Text[2].ToString() + textBoxValueText.Text[3];
                        string inputDay = textBoxValueText.Text[4].ToString() + textBoxValueText.Text[5];
                        DateTime dateTime;
                        if (DateTime.TryParse(inputYear + "-" + inputMonth + "-" + inputDay, out dateTime))
                        {
                            textBoxValueText.Text = inputYear + "-" + inputMonth + "-" + inputDay;
                            showErrorMessage = false;
                        }
                        else
                        {
                            showErrorMessage = true;
                            textBoxValueText.Text = "";
                        }
                    }
                    else
                    {
                        // Six characters that are not a number are cleared, and showErrorMessage
                        // stays true, so a message follows.
                        textBoxValueText.Text = "";
                    }
                }
                else if (textBoxValueText.Text.Length == 8)
                {
                    long result;
                    if (long.TryParse(textBoxValueText.Text, out result))
                    {
                        string inputYear = textBoxValueText.Text[0].ToString() + textBoxValueText.Text[1] + textBoxValueText.Text[2] + textBoxValueText.Text[3];
                        string inputMonth = textBoxValueText.Text[4].ToString() + textBoxValueText.Text[5];
                        string inputDay = textBoxValueText.Text[6].ToString() + textBoxValueText.Text[7];
                        // The text is set to the hyphenated form before parsing, and cleared again
                        // below if it is not a real date.
                        textBoxValueText.Text = inputYear + "-" + inputMonth + "-" + inputDay;
                        DateTime dateTime;
                        if (DateTime.TryParse(textBoxValueText.Text, out dateTime))
                        {
                            textBoxValueText.Text = inputYear + "-" + inputMonth + "-" + inputDay;
                            showErrorMessage = false;
                        }
                        else
                        {
                            showErrorMessage = true;
                            textBoxValueText.Text = "";
                        }
                    }
                    else
                    {
                        textBoxValueText.Text = "";
                    }
                }
                else if (textBoxValueText.Text.Length == 10)
                {
                    long result;
                    // The year, month and day parts must each parse as numbers, with hyphens at
                    // positions 4 and 7.
                    if (long.TryParse(textBoxValueText.Text.Substring(0, 4), out result) &&
                        long.TryParse(textBoxValueText.Text.Substring(5, 2), out result) &&
                        long.TryParse(textBoxValueText.Text.Substring(8, 2), out result) &&
                        textBoxValueText.Text[4] == '-' &&
                        textBoxValueText.Text[7] == '-')
                    {
                        string inputYear = textBoxValueText.Text.Substring(0, 4);
                        string inputMonth = textBoxValueText.Text.Substring(5, 2);
                        string inputDay = textBoxValueText.Text.Substring(8, 2);
                        DateTime dateTime;
                        if (DateTime.TryParse(inputYear + "-" + inputMonth + "-" + inputDay, out dateTime))
                        {
                            textBoxValueText.Text = inputYear + "-" + inputMonth + "-" + inputDay;
                            showErrorMessage = false;
                        }
                        else
                        {
                            showErrorMessage = true;
                            textBoxValueText.Text = "";
                        }
                    }
                    else
                    {
                        textBoxValueText.Text = "";
                    }
                }
                else
                {
                    textBoxValueText.Text = "";
                }

                if (showErrorMessage)
                {
                    QuickMessage.Show("Felaktig inmatning!");
                    textBoxValueText.Focus();
                }
            }
        }

        /// <summary>
        /// The sender is the text box inside the picker's template, and TemplatedParent gives the
        /// picker. Its Name supplies the field number recorded as the last focused element.
        /// </summary>
        public void DateTimePicker_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus != null)
            {
                TextBox textBoxValueText = sender as TextBox;
                DateTimePicker dateTimePicker = textBoxValueText.TemplatedParent as DateTimePicker;
                CoreEventManager.EventManager.Instance.SetLastFocusedElement(FormNo, MultNo, PageNo,
                    ControlNoToFieldNo(((System.Windows.FrameworkElement)dateTimePicker).Name));
                if (TabPressed)
                {
                    textBoxValueText.SelectAll();
                    TabPressed = false;
                }
            }
        }

        /// <summary>
        /// The preview event fires before LostKeyboardFocus, so the text is validated and
        /// normalized before DateTimePicker_LostKeyboardFocus stores it.
        /// </summary>
        public void DateTimePicker_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textBoxValueText = sender as TextBox;
            ValidateDateTextBox(textBoxValueText);
        }

        /// <summary>
        /// Stores the picker's value when focus moves to another element. Only when StoreCtrlData
        /// reports success does the control get processed, the controls refreshed and the file
        /// marked dirty.
        /// </summary>
        public void DateTimePicker_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textBoxValueText = sender as TextBox;
            DateTimePicker dateTimePicker = textBoxValueText.TemplatedParent as DateTimePicker;

            if (CoreMain.MainCore.showDebugInfo)
            {
                return;
            }

            if (e.NewFocus != null)
            {
                if (StoreCtrlData(dateTimePicker))
                {
                    ProcessControl(GetControlNo(((System.Windows.FrameworkElement)dateTimePicker).Name));
                    UpdateCtrls();
                    CoreMain.MainCore.IsDirty = true;
                }
            }

            e.Handled = true;

        }
    }
}
