/*
 * Sets up and tears down a form page whose controls sit directly in a Canvas or Grid. InitControls
 * walks the container's top-level children, passes each one to InitControl to fill the control,
 * button and link lists, and sorts those lists by name. It then stores the lists and the
 * container, adds hint texts, runs PreProcessForm and UpdateCtrls, and finally moves focus to a
 * requested field or to the first open one. RemoveCtrlEvents later walks the same container, and
 * RemoveCtrlEvent unhooks handlers by exact control type, recursing into expanders, tab controls,
 * panels and scroll viewers. AdjustTextBoxReadOnly hooks text box handlers only on editable boxes
 * and picks the TextChanged handler from the box's Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Shapes;
using CoreMainForm;

namespace CoreMainForm
{
    /// <summary>
    /// Kontrollsida för blankett.
    /// </summary>
    public partial class MainForm : FormControlEvent
    {
        #region Private Variables
        /// <summary>
        /// Variabeln används för att fånga upp joins när en inmatning är klar i ett fält. 
        /// Ett rtf fält anropas två gånger annars efter klar inmatning första gången 
        /// och andra gången vid PreviewKeyDown
        /// </summary>
        private static bool RichTextBox_ModifiedPaste, RichTextBox_SetMaxLength_Event;

        /// <summary>
        /// Det rtb fält som senast hade fokus
        /// </summary>
        private object richTextBoxLastGotFocus = null;
        /// <summary>
        /// TextBox for the last focused textbox
        /// </summary>
        public static TextBox lastFocusedTextBox = null;

        /// <summary>
        /// Instansen av canvasen som underskal finns i
        /// </summary>
        private Canvas canvas;
        /// <summary>
        /// Instansen av gridden som underskal finns i
        /// </summary>
        private Grid grid;

        /// <summary>
        /// Lista med alla kontroller i blanketten
        /// </summary>
        private List<CoreMain.MainCore.ControlObject> ctrlList;

        /// <summary>
        /// Lista med alla knapp kontroller i blanketten
        /// </summary>
        private List<CoreMain.MainCore.ControlObject> buttonCtrlList;

        /// <summary>
        /// Lista med alla länk kontroller i blanketten
        /// </summary>
        private List<CoreMain.MainCore.ControlObject> hyperlinkCtrlList;

        /// <summary>
        /// Blankettnamnet
        /// </summary>
        private string formName;
        /// <summary>
        /// Blankettnumret
        /// </summary>
        private long formNo;
        /// <summary>
        /// Kontroll namnet
        /// </summary>
        private string controlNo;
        /// <summary>
        /// Fält type
        /// </summary>
        private int fieldType;

        /// <summary>
        /// Fält som blir markerat
        /// </summary>
        private bool _shouldSelect = false;

        /// <summary>
        /// Vid tryck på Tab nuckel
        /// </summary>
        private bool tabPressed;

        /// <summary>
        /// _copyPaste
        /// </summary>
        protected bool _copyPaste = false;

        #endregion

        #region Properties
        bool initialized = false;

        bool isFarProcess = false;

        #endregion

        /// <summary>
        /// Konstruktor MainForm
        /// </summary>
        public MainForm() : base()
        {
            // Both constructors end by clearing IsFarProcess. The numbered one first hands the
            // page number and the form number to the base constructor.
            IsFarProcess = false;
        }

        /// <summary>
        /// Konstruktor MainForm med sidnummer och nummer
        /// </summary>
        /// <param name="aPageNo">Syftar på vilken/vilka sidor som blanketten/språket ska skapas på.</param>
        /// <param name="aMultNo">Nummer på aktuell blankett (ex. 03-01) skulle detta nummer anges till 1. </param>
        public MainForm(long aPageNo, long aMultNo) : base(aPageNo, aMultNo)
        {
            IsFarProcess = false;
        }

        /// <summary>
        /// Metod för när canvasen laddas första gången. 
        /// Skapar alla kontroller för blanketten.
        /// </summary>
        /// <param name="sender">Object som triggar eventen</param>
        /// <param name="e">Event argument</param>
        /// <param name="aFieldNo">Fält nummer att sätta fokus på</param>
        public void InitControls(object sender, RoutedEventArgs e, long aFieldNo)
        {
            // Initialized is set before any control is built, so it is already true while
            // InitControl and the later steps run.
            Initialized = true;

            // The sender is either a Canvas or a Grid, and the other cast yields null. If it is
            // neither, loopCounter stays 0, no control is initialized and FormName is not
            // assigned.
            Canvas c = sender as Canvas;
            Grid g = sender as Grid;

            List<CoreMain.MainCore.ControlObject> ctrlL = new List<CoreMain.MainCore.ControlObject>();
            List<CoreMain.MainCore.ControlObject> buttonCtrlL = new List<CoreMain.MainCore.ControlObject>();
            List<CoreMain.MainCore.ControlObject> hyperlinkCtrlL = new List<CoreMain.MainCore.ControlObject>();

            int tabIndex = 1;
            bool foundTab = false;

            int loopCounter = 0;
            object obj = null;
            if (c != null)
                loopCounter = c.Children.Count;
            else if (g != null)
                loopCounter = g.Children.Count;

            // InitControl fills this list through its ref parameter. Hint texts are applied only
            // after every control has been processed.
            List<object> controlsWithHintText = new List<object>();

            for (int i = 0; i < loopCounter; i++)
            {
                if (c != null)
                    obj = c.Children[i];
                else if (g != null)
                    obj = g.Children[i];

                // Don't init rectangles, paths, glyphs and list views
                if (obj.GetType() != typeof(Rectangle) && obj.GetType() != typeof(System.Windows.Shapes.Path) &&
                    obj.GetType() != typeof(System.Windows.Documents.Glyphs) && obj.GetType() != typeof(ListView))
                {
                    // tabIndex starts at 1 and, like foundTab and the three lists, is passed by
                    // ref, so each call continues from where the previous one left off. foundTab
                    // decides further down whether any focus is set at all. c is passed even when
                    // the sender is a Grid, in which case it is null.
                    InitControl(obj, c, ref tabIndex, ref ctrlL, ref hyperlinkCtrlL, ref buttonCtrlL, ref foundTab, i, false, -1, ref controlsWithHintText);
                }
            }

            // Sort the control list
            ctrlL.Sort(delegate (global::CoreMain.MainCore.ControlObject obj0, global::CoreMain.MainCore.ControlObject obj1)
            {
                // string.CompareTo uses a culture-aware character comparison, not a numeric one.
                // For example, "A10" sorts before "A2" because '1' comes before '2'.
                return obj0.name.CompareTo(obj1.name);
            }
            );

            // Sort the children
            for (int i = 0; i < ctrlL.Count; i++)
            {
                // Only one level of children is sorted. Grandchildren keep the order in which
                // InitControl added them.
                if (ctrlL[i].children != null && ctrlL[i].children.Count > 0)
                {
                    ctrlL[i].children.Sort(delegate (global::CoreMain.MainCore.ControlObject obj0, global::CoreMain.MainCore.ControlObject obj1)
                    {
                        return obj0.name.CompareTo(obj1.name);
                    }
                    );
                }
            }

            // The container's Name becomes the prefix used below to build element names for
            // FindName.
            if (c != null)
                FormName = c.Name;
            else if (g != null)
                FormName = g.Name;

            // Both Canvas and Grid are stored, and one of them is null. RemoveCtrlEvents checks
            // Canvas first, which matches the order used here.
            CtrlList = ctrlL;
            HyperlinkCtrlList = hyperlinkCtrlL;
            ButtonCtrlList = buttonCtrlL;
            Canvas = c;
            Grid = g;

            //Here we set hint text depending on the control tag
            foreach (object obj2 in controlsWithHintText)
            {
                // The type comparison is exact, so controls derived from TextBox or DateTimePicker
                // get no hint text here.
                if (obj2.GetType() == typeof(TextBox))
                {
                    TextBox textBox = obj2 as TextBox;
                    // Tag P gets a period pattern, A and AF get a date pattern with the extra
                    // argument 9, and ORG and ORG2 get an organisation-number pattern. Any other
                    // tag gets no hint.
                    if (textBox.Tag.ToString() == "P") CoreMain.MainCore.Instance.SetHintText(textBox, "ÅÅMM-ÅÅMM");
                    else if (textBox.Tag.ToString() == "A" || textBox.Tag.ToString() == "AF") CoreMain.MainCore.Instance.SetHintText(textBox, "ÅÅÅÅMMDD", 9);
                    else if (textBox.Tag.ToString() == "ORG" || textBox.Tag.ToString() == "ORG2") CoreMain.MainCore.Instance.SetHintText(textBox, "XXXXXX-XXXX");
                }
                else if (obj2.GetType() == typeof(ActiproSoftware.Windows.Controls.Calendar.DateTimePicker))
                {
                    ActiproSoftware.Windows.Controls.Calendar.DateTimePicker dtp = obj2 as ActiproSoftware.Windows.Controls.Calendar.DateTimePicker;
                    CoreMain.MainCore.Instance.SetHintText(dtp, "ÅÅÅÅMMDD");
                }
            }

            // The list is only needed for the loop above and is emptied once the hints have been
            // applied.
            controlsWithHintText.Clear();

            // This runs only after the lists, the container and FormName have been assigned, as do
            // PreProcessForm and UpdateCtrls after it.
            CoreMain.MainCore.FixTabItemFocusBugs(sender);

            // Pre process the form
            PreProcessForm();

            UpdateCtrls();

            if (foundTab)
            {

                // An aFieldNo of 0 means no field was requested, so focus goes to the first open
                // field instead.
                if (aFieldNo != 0)
                {
                    for (int i = 0, s = CtrlList.Count; i < s; i++)
                    {
                        // The name is the form name, an underscore and the control name. For
                        // example, form "F" and control "12" give "F_12", or "F_12_M" when the
                        // current form mode is "M".
                        string findName = FormName + "_" + CtrlList[i].name.ToString();

                        //Append the current form mode if there is one
                        if (CoreFormMode.FormMode.StaticInstance.CurrentFormMode != "")
                            findName += "_" + CoreFormMode.FormMode.StaticInstance.CurrentFormMode;

                        object o = null;
                        if (c != null)
                            o = c.FindName(findName);
                        else if (g != null)
                            o = g.FindName(findName);

                        // If no element carries the mode suffix, the lookup is retried with the
                        // plain name.
                        if (o == null)
                        {
                            //Not found with form mode, then we dont use FormMode
                            findName = FormName + "_" + CtrlList[i].name.ToString();
                            if (c != null)
                                o = c.FindName(findName);
                            else if (g != null)
                                o = g.FindName(findName);
                        }

                        // The first element whose Name maps through ControlNoToFieldNo to aFieldNo
                        // gets focus, and the loop stops there. If none matches, no focus is set,
                        // and there is no fallback to the first open field.
                        if (o is FrameworkElement && ControlNoToFieldNo((o as FrameworkElement).Name) == aFieldNo)
                        {
                            SetFocusOnControl(o);
                            break;
                        }
                    }
                }
                else
                    SetFocusOnFirstOpenField();
            }

            // A pending request to show debug info is carried out once, after which the request
            // flag is cleared.
            if (!CoreMain.MainCore.showDebugInfo && CoreMain.MainCore.wantsToShowDebugInfo)
            {
                CoreMain.MainCore.Instance.SetShowDebugInfo(true, false);
                CoreMain.MainCore.wantsToShowDebugInfo = false;
            }

            // e is null when the method is called directly rather than from a Loaded event.
            // Otherwise the routed event is marked handled.
            if (e != null) e.Handled = true;
        }

        /// <summary>
        /// Metod för att avregistrera controller events
        /// </summary>
        public void RemoveCtrlEvents()
        {
            object obj = null;
            int loopCounter = 0;
            // The same container preference and the same type filter as in InitControls are used,
            // so the same top-level children are visited.
            if (Canvas != null)
                loopCounter = Canvas.Children.Count;
            else if (Grid != null)
                loopCounter = Grid.Children.Count;

            for (int i = 0; i < loopCounter; i++)
            {
                if (Canvas != null)
                    obj = Canvas.Children[i];
                else if (Grid != null)
                    obj = Grid.Children[i];

                // Don't handle rectangles, paths, glyphs and list views
                if (obj.GetType() != typeof(Rectangle) && obj.GetType() != typeof(System.Windows.Shapes.Path) &&
                    obj.GetType() != typeof(System.Windows.Documents.Glyphs) && obj.GetType() != typeof(ListView))
                {
                    RemoveCtrlEvent(obj);
                }
            }
        }

        /// <summary>
        /// Metod för att avregistrera controller events
        /// </summary>
        /// <param name="obj"></param>
        public void RemoveCtrlEvent(object obj)
        {
            // Each branch checks the exact type, so an object of a derived type matches no branch
            // and is left untouched.
            if (obj.GetType() == typeof(TextBox))  //TextBox
            {
                TextBox txt_box = obj as TextBox;
                // Removing with a new delegate instance works because delegate equality compares
                // the target and the method. Removing a handler that was never added does nothing,
                // which is why all three TextChanged variants can be removed regardless of the
                // box's tag.
                txt_box.PreviewKeyDown -= new KeyEventHandler(PreviewKeyDown);
                txt_box.GotKeyboardFocus -= new KeyboardFocusChangedEventHandler(GotKeyboardFocus);
                txt_box.MouseEnter -= new MouseEventHandler(MouseEnter);
                txt_box.MouseLeave -= new MouseEventHandler(MouseLeave);
                txt_box.MouseMove -= new MouseEventHandler(MouseMove);
                txt_box.KeyDown -= new KeyEventHandler(KeyButtonDown);
                txt_box.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(LostKeyboardFocus);
                txt_box.LostFocus -= new RoutedEventHandler(LostFocus);
                txt_box.TextChanged -= new TextChangedEventHandler(TextChanged);
                txt_box.TextChanged -= new TextChangedEventHandler(CX_TextChanged);
                txt_box.TextChanged -= new TextChangedEventHandler(Period_TextChanged);
                txt_box.MouseRightButtonUp -= new MouseButtonEventHandler(TxtBoxContextMenu);
                txt_box.MouseDoubleClick -= new MouseButtonEventHandler(CX_MouseDoubleClick);

                // Clearing the menu here means a context menu created for this box does not stay
                // attached to it after teardown.
                if (txt_box.ContextMenu != null)
                    txt_box.ContextMenu = null;
            }
            else if (obj.GetType() == typeof(CheckBox)) //CheckBox
            {
                CheckBox chk_box = obj as CheckBox;
                chk_box.Click -= new RoutedEventHandler(CheckBoxClicked);
            }
            else if (obj.GetType() == typeof(RadioButton)) //RadioButton
            {
                RadioButton opt_btn = obj as RadioButton;
                opt_btn.Click -= new RoutedEventHandler(RadioButtonClicked);
            }
            else if (obj.GetType() == typeof(Button)) //*** The Button controller
            {
                Button btn = obj as Button;
                btn.Click -= new RoutedEventHandler(ButtonClicked);
            }
            else if (obj.GetType() == typeof(ActiproSoftware.Windows.Controls.Calendar.DateTimePicker))
            {
                ActiproSoftware.Windows.Controls.Calendar.DateTimePicker dtp = obj as ActiproSoftware.Windows.Controls.Calendar.DateTimePicker;
                // The picker's handlers live on its inner TextBox, which DateTimePicker_GetTextBox
                // returns, not on the picker itself.
                TextBox txt_box = CoreMain.MainCore.DateTimePicker_GetTextBox(obj as ActiproSoftware.Windows.Controls.Calendar.DateTimePicker);

                txt_box.GotKeyboardFocus -= new KeyboardFocusChangedEventHandler(DateTimePicker_GotKeyboardFocus);
                txt_box.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(DateTimePicker_LostKeyboardFocus);
                txt_box.PreviewLostKeyboardFocus -= new KeyboardFocusChangedEventHandler(DateTimePicker_PreviewLostKeyboardFocus);
                txt_box.KeyDown -= new KeyEventHandler(DateTimePicker_KeyButtonDown);
                txt_box.MouseEnter -= new MouseEventHandler(MouseEnter);
                txt_box.MouseLeave -= new MouseEventHandler(MouseLeave);
                txt_box.MouseMove -= new MouseEventHandler(MouseMove);
                CoreMain.MainCore.DateTimePicker_GetMonthCalendar(dtp).IsVisibleChanged -= new DependencyPropertyChangedEventHandler(MonthCalendar_IsVisibleChanged);
            }
            else if (obj.GetType() == typeof(Expander)) //Expander
            {
                Expander ep = obj as Expander;
                ep.Expanded -= new RoutedEventHandler(ExpanderClicked);
                ep.Collapsed -= new RoutedEventHandler(ExpanderClicked);
                // The expander's content is recursed into only when it is exactly a Grid.
                if (ep.Content.GetType() == typeof(Grid))
                {
                    RemoveCtrlEvent(ep.Content);
                }
            }
            else if (obj.GetType() == typeof(TextBlock))
            {
                TextBlock txt_blck = obj as TextBlock;
                // Only text blocks tagged XHS whose first inline is a Hyperlink have a click
                // handler to remove.
                if (txt_blck.Tag != null && txt_blck.Tag.ToString() == "XHS")
                {
                    if (txt_blck.Inlines.FirstInline is System.Windows.Documents.Hyperlink)
                    {
                        System.Windows.Documents.Hyperlink l = (txt_blck.Inlines.FirstInline as System.Windows.Documents.Hyperlink);
                        l.Click -= new RoutedEventHandler(HyperlinkClicked);
                    }
                }
            }
            else if (obj.GetType() == typeof(RichTextBox))
            {
                RichTextBox txt_box = obj as RichTextBox;
                txt_box.GotKeyboardFocus -= new KeyboardFocusChangedEventHandler(RichTextBox_GotFocus);
                txt_box.LostFocus -= new RoutedEventHandler(RichTextBox_LostFocus);
                txt_box.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(RichTextBox_LostKeyboardFocus);
                // The paste handler is an attached DataObject handler, so it is removed through
                // DataObject rather than with -=.
                DataObject.RemovePastingHandler(obj as RichTextBox, new DataObjectPastingEventHandler(RichTextBox_OnPaste));
            }
            else if (obj.GetType() == typeof(ComboBox)) //ComboBox
            {
                ComboBox cb = obj as ComboBox;
                // Only combo boxes tagged CBO have these handlers removed.
                if (cb.Tag != null && cb.Tag.ToString() == "CBO")
                {
                    cb.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(ComboBox_LostKeyboardFocus);
                    cb.SelectionChanged -= new SelectionChangedEventHandler(ComboBox_ChangedItem);
                    cb.KeyDown -= new KeyEventHandler(ComboBox_KeyDown);
                }
            }
            else if (obj.GetType() == typeof(TabControl))
            {
                TabControl tbControl = (TabControl)obj;
                // Each item falls into the TabItem branch below, which removes its click handler
                // and then recurses into its content.
                for (int i = 0; i < tbControl.Items.Count; i++)
                {
                    RemoveCtrlEvent(tbControl.Items[i]);
                }
            }
            else if (obj.GetType() == typeof(TabItem))
            {
                TabItem tbItem = (TabItem)obj;
                tbItem.PreviewMouseDown -= new MouseButtonEventHandler(TabItem_Clicked);

                if (tbItem.Content != null)
                {
                    RemoveCtrlEvent(tbItem.Content);
                }
            }
            else if (obj.GetType() == typeof(Canvas))
            {
                Canvas canvL = (Canvas)obj;
                for (int i = 0; i < canvL.Children.Count; i++)
                {
                    RemoveCtrlEvent(canvL.Children[i]);
                }
            }
            else if (obj.GetType() == typeof(Grid))
            {
                Grid gridL = (Grid)obj;
                for (int i = 0; i < gridL.Children.Count; i++)
                {
                    RemoveCtrlEvent(gridL.Children[i]);
                }
            }
            else if (obj.GetType() == typeof(ScrollViewer))
            {
                ScrollViewer sv = (ScrollViewer)obj;
                // Scroll viewers whose Name contains "Tuple" are skipped, so handlers on their
                // content stay attached.
                if (sv.Content != null && !sv.Name.Contains("Tuple"))
                {
                    RemoveCtrlEvent(sv.Content);
                }
            }
            else if (obj.GetType() == typeof(StackPanel))
            {
                StackPanel sp = (StackPanel)obj;
                for (int i = 0; i < sp.Children.Count; i++)
                {
                    RemoveCtrlEvent(sp.Children[i]);
                }
            }
        }


        /// <summary>
        /// Method for disabling event handling on txtBox 
        /// when is_read_only is set to true
        /// </summary>
        /// <param name="txtBox">TextBox</param>
        public void AdjustTextBoxReadOnly(TextBox txtBox)
        {
            // Read-only boxes get no handlers at all, only an arrow cursor. Every subscription in
            // this block is made with +=, which does not remove duplicates, so calling this twice
            // on one editable box attaches each handler twice.
            if (!txtBox.IsReadOnly)
            {
                txtBox.PreviewKeyDown += new KeyEventHandler(PreviewKeyDown);
                txtBox.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(GotKeyboardFocus);
                txtBox.MouseEnter += new MouseEventHandler(MouseEnter);
                txtBox.MouseLeave += new MouseEventHandler(MouseLeave);
                txtBox.MouseMove += new MouseEventHandler(MouseMove);
                txtBox.KeyDown += new KeyEventHandler(KeyButtonDown);
                txtBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(LostKeyboardFocus);
                txtBox.LostFocus += new RoutedEventHandler(LostFocus);
                txtBox.MouseRightButtonUp += new MouseButtonEventHandler(TxtBoxContextMenu);

                // A null Tag becomes an empty string, so such a box falls through to the generic
                // TextChanged handler.
                string tagString = txtBox.Tag != null ? txtBox.Tag.ToString() : "";

                // Dropping onto the box is turned off only for these listed tags. Other boxes keep
                // their current AllowDrop value.
                if (tagString == "L" || tagString == "LF" || tagString == "LS" ||
                    tagString == "D" || tagString == "DS" || tagString == "DDS" || tagString == "DD" ||
                    tagString == "F" || tagString == "FD" || tagString == "FS")
                    txtBox.AllowDrop = false;

                // The default style replaces whatever style the box had before this call.
                txtBox.Style = CoreMain.MainCore.GetDefaultTextBoxStyle();
                // Exactly one TextChanged handler is chosen per call: P uses the period handler,
                // ORG and ORG2 the organisation-number handler, and the CX family the CX handler
                // plus a double-click handler. Every other tag uses the generic handler.
                if (tagString == "P")
                    txtBox.TextChanged += new TextChangedEventHandler(Period_TextChanged);
                else if (tagString == "ORG" || tagString == "ORG2")
                    txtBox.TextChanged += new TextChangedEventHandler(OrgNr_TextChanged);
                else if (tagString == "CX" || tagString == "CXS" || tagString == "CXN" || tagString == "CXF")
                {
                    txtBox.TextChanged += new TextChangedEventHandler(CX_TextChanged);
                    txtBox.MouseDoubleClick += new MouseButtonEventHandler(CX_MouseDoubleClick);
                }
                else
                    txtBox.TextChanged += new TextChangedEventHandler(TextChanged);

                if (tagString == "Z1")
                {
                    // The length limit of 8 is applied only to editable boxes tagged Z1, because
                    // read-only boxes never reach this branch.
                    txtBox.MaxLength = 8;
                }
            }
            else
            {
                txtBox.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// This is static, so the value is shared by every MainForm instance. It starts at -1.
        /// </summary>
        private static int buttonValueClicked = -1;
    }
}
