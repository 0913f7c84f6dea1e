using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Calendar;
using CoreMain;
using ControlObject = CoreMain.MainCore.ControlObject;

namespace CoreMainForm
{
    /// <summary>
    /// Setting up the controls of a form (the counterpart of RemoveCtrlEvent), the focus on open
    /// and the handlers that store a control's data when it is left.
    /// </summary>
    public partial class MainForm : FormControlEvent
    {
        /// <summary>
        /// Wires the handlers of one control (and of the controls inside a container) and lists it.
        /// A control named form_page_field gets a ControlObject named by its field number: a
        /// button goes to buttonCtrlL, a hyperlink text block to hyperlinkCtrlL, the others to
        /// ctrlL, or, inside a named container (parentName not -1), to that container's children,
        /// which UpdateCtrl reaches through the container. Editable controls get the next tab
        /// index; text boxes tagged P, A, AF, ORG, ORG2 and date pickers are queued for a hint text.
        /// </summary>
        private void InitControl(object obj, Canvas canvas, ref int tabIndex, ref List<ControlObject> ctrlL,
            ref List<ControlObject> hyperlinkCtrlL, ref List<ControlObject> buttonCtrlL, ref bool foundTab,
            int index, bool isChild, long parentName, ref List<object> controlsWithHintText)
        {
            FrameworkElement element = obj as FrameworkElement;
            ControlObject ctrlObj = null;
            if (element != null && element.Name.Split('_').Length >= 4)
                ctrlObj = new ControlObject { ctrl = index, name = (int)ControlNoToFieldNo(element.Name) };
            List<ControlObject> list = ctrlL;
            if (isChild && parentName != -1)
            {
                ControlObject parent = ctrlL.Find(c => c.name == parentName);
                if (parent != null)
                    list = parent.children ?? (parent.children = new List<ControlObject>());
            }
            bool editable = false;
            Control childParent = null;

            if (obj.GetType() == typeof(TextBox))
            {
                TextBox txt_box = obj as TextBox;
                AdjustTextBoxReadOnly(txt_box);
                editable = !txt_box.IsReadOnly;
                string tag = txt_box.Tag != null ? txt_box.Tag.ToString() : "";
                if (tag == "P" || tag == "A" || tag == "AF" || tag == "ORG" || tag == "ORG2")
                    controlsWithHintText.Add(txt_box);
            }
            else if (obj.GetType() == typeof(CheckBox))
            {
                (obj as CheckBox).Click += new RoutedEventHandler(CheckBoxClicked);
                editable = true;
            }
            else if (obj.GetType() == typeof(RadioButton))
            {
                (obj as RadioButton).Click += new RoutedEventHandler(RadioButtonClicked);
                editable = true;
            }
            else if (obj.GetType() == typeof(Button))
            {
                (obj as Button).Click += new RoutedEventHandler(ButtonClicked);
                list = buttonCtrlL;
            }
            else if (obj.GetType() == typeof(DateTimePicker))
            {
                DateTimePicker dtp = obj as DateTimePicker;
                // The handlers live on the inner text box, which exists once the template is applied.
                dtp.ApplyTemplate();
                TextBox txt_box = MainCore.DateTimePicker_GetTextBox(dtp);
                txt_box.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(DateTimePicker_GotKeyboardFocus);
                txt_box.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(DateTimePicker_LostKeyboardFocus);
                txt_box.PreviewLostKeyboardFocus += new KeyboardFocusChangedEventHandler(DateTimePicker_PreviewLostKeyboardFocus);
                txt_box.KeyDown += new KeyEventHandler(DateTimePicker_KeyButtonDown);
                txt_box.MouseEnter += new MouseEventHandler(MouseEnter);
                txt_box.MouseLeave += new MouseEventHandler(MouseLeave);
                txt_box.MouseMove += new MouseEventHandler(MouseMove);
                MainCore.DateTimePicker_GetMonthCalendar(dtp).IsVisibleChanged += new DependencyPropertyChangedEventHandler(MonthCalendar_IsVisibleChanged);
                controlsWithHintText.Add(dtp);
                editable = true;
            }
            else if (obj.GetType() == typeof(Expander))
            {
                Expander ep = obj as Expander;
                ep.Expanded += new RoutedEventHandler(ExpanderClicked);
                ep.Collapsed += new RoutedEventHandler(ExpanderClicked);
                childParent = ep;
            }
            else if (obj.GetType() == typeof(TextBlock))
            {
                TextBlock txt_blck = obj as TextBlock;
                if (txt_blck.Tag != null && txt_blck.Tag.ToString() == "XHS" && txt_blck.Inlines.FirstInline is System.Windows.Documents.Hyperlink)
                {
                    (txt_blck.Inlines.FirstInline as System.Windows.Documents.Hyperlink).Click += new RoutedEventHandler(HyperlinkClicked);
                    list = hyperlinkCtrlL;
                }
                else
                    ctrlObj = null;
            }
            else if (obj.GetType() == typeof(RichTextBox))
            {
                RichTextBox txt_box = obj as RichTextBox;
                txt_box.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(RichTextBox_GotFocus);
                txt_box.LostFocus += new RoutedEventHandler(RichTextBox_LostFocus);
                txt_box.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(RichTextBox_LostKeyboardFocus);
                DataObject.AddPastingHandler(txt_box, new DataObjectPastingEventHandler(RichTextBox_OnPaste));
                editable = !txt_box.IsReadOnly;
            }
            else if (obj.GetType() == typeof(ComboBox))
            {
                ComboBox cb = obj as ComboBox;
                if (cb.Tag != null && cb.Tag.ToString() == "CBO")
                {
                    cb.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ComboBox_LostKeyboardFocus);
                    cb.SelectionChanged += new SelectionChangedEventHandler(ComboBox_ChangedItem);
                    cb.KeyDown += new KeyEventHandler(ComboBox_KeyDown);
                }
                editable = true;
            }
            else if (obj.GetType() == typeof(TabItem))
            {
                (obj as TabItem).PreviewMouseDown += new MouseButtonEventHandler(TabItem_Clicked);
                childParent = obj as TabItem;
            }
            else if (obj.GetType() == typeof(ScrollViewer))
            {
                // As in RemoveCtrlEvent, "Tuple" scroll viewers are not walked into.
                if (!(obj as ScrollViewer).Name.Contains("Tuple"))
                    childParent = obj as ScrollViewer;
            }

            if (ctrlObj != null)
                list.Add(ctrlObj);

            if (editable && element is Control && (element as Control).IsTabStop)
            {
                (element as Control).TabIndex = tabIndex++;
                foundTab = true;
            }

            // Containers: their controls become children of a named container, else stay on the list.
            long childParentName = ctrlObj != null && list == ctrlL ? ctrlObj.name : parentName;
            System.Collections.IEnumerable children = null;
            if (childParent is ContentControl && (childParent as ContentControl).Content is UIElement)
                children = new object[] { (childParent as ContentControl).Content };
            else if (obj is Panel && (obj.GetType() == typeof(Canvas) || obj.GetType() == typeof(Grid) || obj.GetType() == typeof(StackPanel)))
                children = (obj as Panel).Children;
            else if (obj.GetType() == typeof(TabControl))
                children = (obj as TabControl).Items;

            if (children != null)
            {
                int i = 0;
                foreach (object child in children)
                    InitControl(child, canvas, ref tabIndex, ref ctrlL, ref hyperlinkCtrlL, ref buttonCtrlL, ref foundTab, i++, true, childParentName, ref controlsWithHintText);
            }
        }

        /// <summary>
        /// Focuses a form control; a date picker through its inner text box.
        /// </summary>
        private void SetFocusOnControl(object o)
        {
            if (o is DateTimePicker)
                o = MainCore.DateTimePicker_GetTextBox(o as DateTimePicker);
            if (o is IInputElement)
                Keyboard.Focus(o as IInputElement);
        }

        public void SetFocusOnField(long controlNo)
        {
            SetFocusOnControl(GetControlObject(controlNo));
        }

        /// <summary>
        /// Focuses the first control of CtrlList, in field number order, that can take input.
        /// </summary>
        private void SetFocusOnFirstOpenField()
        {
            for (int i = 0; i < CtrlList.Count; i++)
            {
                string findName = FormName + "_" + CtrlList[i].name.ToString();
                object o = null;
                if (CoreFormMode.FormMode.StaticInstance.CurrentFormMode != "")
                    o = Canvas != null ? Canvas.FindName(findName + "_" + CoreFormMode.FormMode.StaticInstance.CurrentFormMode) : Grid?.FindName(findName + "_" + CoreFormMode.FormMode.StaticInstance.CurrentFormMode);
                if (o == null)
                    o = Canvas != null ? Canvas.FindName(findName) : Grid?.FindName(findName);

                if (IsFocusable(o) && (o as TextBox).IsEnabled)
                {
                    SetFocusOnControl(o);
                    return;
                }
            }
        }

        /// <summary>
        /// A text box that is left stores its content: formatted as LostKeyboardFocus_NoStoreCtrlData
        /// does, then written to the model; a change runs ProcessControl and marks the document dirty.
        /// </summary>
        public void LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            LostKeyboardFocus_NoStoreCtrlData(sender, e);

            if (e.NewFocus == null || e.NewFocus.GetType() == typeof(ContextMenu) || MainCore.showDebugInfo || !MainCore.IsInFile)
                return;

            TextBox textBox = sender as TextBox;
            if (StoreCtrlData(textBox))
            {
                ProcessControl(GetControlNo(textBox.Name));
                UpdateCtrls();
                MainCore.IsDirty = true;
            }
        }

        /// <summary>
        /// A date chosen in the calendar of a date picker is stored when the calendar closes.
        /// </summary>
        public void MonthCalendar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DateTimePicker dtp = (sender as FrameworkElement).TemplatedParent as DateTimePicker;
            if ((bool)e.NewValue || dtp == null || MainCore.showDebugInfo)
                return;

            if (StoreCtrlData(dtp))
            {
                ProcessControl(GetControlNo(dtp.Name));
                UpdateCtrls();
                MainCore.IsDirty = true;
            }
        }

        /// <summary>
        /// Typed text of a box tagged "MaxLength" is cut to 252 characters when it is left, as a
        /// paste into it is.
        /// </summary>
        private void RichTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            RichTextBox rtb = sender as RichTextBox;
            if (rtb.Tag != null && rtb.Tag.ToString() == "MaxLength")
                RichTextBox_SetMaxLength(sender, null, 252);
        }

        /// <summary>
        /// A tab of the form that is clicked is passed by name to ProcessFocusTab.
        /// </summary>
        private void TabItem_Clicked(object sender, MouseButtonEventArgs e)
        {
            ProcessFocusTab((sender as TabItem).Name);
        }

        /// <summary>
        /// Closes the dialog window that holds the form's canvas or grid.
        /// </summary>
        public void CloseDialog(Panel panel)
        {
            Window dialog = Window.GetWindow(panel);
            if (dialog != null)
                dialog.Close();
        }

        /// <summary>
        /// An account field holds account numbers, and in Z2 fields also ranges "from-to",
        /// separated by commas. Returns the entries that are such, trimmed and joined by ", ";
        /// a range runs from the lower number to the higher.
        /// </summary>
        public string FullyValidateAccounts(string accounts)
        {
            List<string> valid = new List<string>();
            foreach (string part in accounts.Split(','))
            {
                string[] range = part.Split('-');
                long from, to;
                if (range.Length == 1 && long.TryParse(range[0].Trim(), out from) && from > 0)
                    valid.Add(from.ToString());
                else if (range.Length == 2 && long.TryParse(range[0].Trim(), out from) && long.TryParse(range[1].Trim(), out to) && from > 0 && to > 0)
                    valid.Add(Math.Min(from, to) + "-" + Math.Max(from, to));
            }
            return String.Join(", ", valid);
        }

        /// <summary>
        /// True for an account number of the BAS chart: four digits, classes 1 to 8.
        /// </summary>
        public bool AccountExists(string account)
        {
            long no;
            return long.TryParse(account.Trim(), out no) && no >= 1000 && no <= 8999;
        }
    }
}
