using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Shapes;
using System.Runtime.CompilerServices;
using CoreMain;
using CoreInfo;
using GeneralFormsInit;
using Forms;
using WinSkattMainClass;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreMainForm;
using CoreEventManager;
using WinSkattEventManager;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using WinSkattFaab;

namespace Forms
{
    /// <summary>
    /// Page class built on P_BILAGEHANTERARE. Its visual references are static, so they outlive any
    /// one instance and are shared by every P_BILAGEHANTERARE_4 created for the page until
    /// ResetPage4 nulls them.
    /// </summary>
    public class P_BILAGEHANTERARE_4 : P_BILAGEHANTERARE
    {
        /// <summary>
        /// False until PreProcessForm has found the template elements and built the tree.
        /// PostProcessForm, ResetPage4 and the window-level drag handlers return early while it is
        /// false, because the static references below are null then.
        /// </summary>
        public static bool initialized;
        /// <summary>
        /// Vertical scroll position saved by PostProcessForm and restored by the next
        /// PreProcessForm, so the page reopens where it was left; ResetPage4 sets it back to 0.
        /// </summary>
        public static double startupVerticalOffset;
        /// <summary>
        /// Scroll viewer found by walking up the parents of the page canvas; it takes wheel
        /// scrolling, drag autoscroll and the background brush.
        /// </summary>
        public static ScrollViewer MainScreen_Scroller;
        /// <summary>
        /// Tree control looked up by the name "MyTreeView"; its first item must be the line canvas
        /// and its second the root element.
        /// </summary>
        public static TreeView TreeView1;
        /// <summary>
        /// Root element that every form element is added under; its header is a Button, unlike form
        /// elements, whose header is a StackPanel holding a Button.
        /// </summary>
        public static TreeViewItem TreeViewItem_Forms1;
        /// <summary>
        /// Template element from the markup whose style, margin, header panel and button are copied
        /// by CreateNewElement and CreateNewDragElement; it is removed from the tree on first build
        /// but kept referenced for that copying.
        /// </summary>
        public static TreeViewItem TreeViewItem_DefaultElement;
        /// <summary>
        /// Canvas inside the tree that holds the connector Path objects; DestroyLines removes only
        /// Path children from it.
        /// </summary>
        public static Canvas LineCanvas1;
        /// <summary>
        /// Template line whose geometry, brushes, thickness and caps CreateNewLine copies; it is
        /// removed from the page canvas on first build.
        /// </summary>
        public static Path Path_DefaultElement;
        /// <summary>
        /// Canvas that holds the content control of this page; UpdateCanvasHeight stretches it
        /// together with the page canvas.
        /// </summary>
        public static Canvas MainScreen_Canvas;

        /// <summary>
        /// Passes the page and multiple numbers straight to the base page.
        /// </summary>
        public P_BILAGEHANTERARE_4(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        // This is usefull if you want to override the behaviour of the application. For instance you could not automatically get all the default values
        #region overrides

        /// <summary>
        /// Is called right after the Form Worksheet has been created, before values are set from the file
        /// inparameter: none
        /// return: int error
        /// </summary>
        public override int PreProcessForm() 
        {
            // The base preprocessing runs first, before any tree work.
            base.PreProcessForm();

            if (initialized == false)
            {
                // Walks the parent chain: the page canvas's templated parent is a ContentControl,
                // whose parent is a Canvas inside a Viewbox inside the ScrollViewer. Each step
                // uses an "as" cast, so a different layout yields null and the next member access
                // throws.
                Viewbox vBox = (((this.Canvas.TemplatedParent as ContentControl).Parent) as Canvas).Parent as Viewbox;
                MainScreen_Scroller = vBox.Parent as ScrollViewer;
                // Pins the Viewbox to the top left of the scroll viewer instead of its default
                // stretch alignment.
                vBox.HorizontalAlignment = HorizontalAlignment.Left;
                vBox.VerticalAlignment = VerticalAlignment.Top;
                MainScreen_Canvas = ((this.Canvas.TemplatedParent as ContentControl).Parent) as Canvas;

                // Both lookups depend on the names "MyTreeView" and "DefaultPath" in the page
                // markup; a missing name gives null and the following lines throw.
                TreeView1 = this.Canvas.FindName("MyTreeView") as TreeView;                
                Path_DefaultElement = this.Canvas.FindName("DefaultPath") as Path;                

                // Item order in the markup is required: index 0 is the line canvas, index 1 the
                // root element, and the root's first child is the template element.
                LineCanvas1 = TreeView1.Items[0] as Canvas;

                TreeViewItem_Forms1 = TreeView1.Items[1] as TreeViewItem;
                TreeViewItem_DefaultElement = TreeViewItem_Forms1.Items[0] as TreeViewItem;

                // The templates are taken out of view after their references are kept, so they
                // serve only as style sources and never show as a form element or line.
                RemoveElement(TreeViewItem_DefaultElement);
                this.Canvas.Children.Remove(Path_DefaultElement);
                // SetImages runs before the tree is filled.
                SetImages();

                // RenderingTier 0 gets a plain WhiteSmoke brush; any other tier gets a vertical
                // gradient parsed from the XAML markup string below.
                if (WinSkattMain.Instance.RenderingTier == 0)
                {
                    MainScreen_Scroller.Background = new SolidColorBrush(Colors.WhiteSmoke);
                }
                else
                {
                    MainScreen_Scroller.Background = GetLinearGradientBrushFromString("<LinearGradientBrush EndPoint=\"0.5,1\" StartPoint=\"0.5,0\"><GradientStop Color=\"#CCD0D0FF\" Offset=\"1\"/><GradientStop Color=\"#00000000\" Offset=\"0\"/></LinearGradientBrush>");
                }

                // The flag is set only after the build returns, so a build that throws leaves it
                // false and the next call rebuilds from the start.
                CreateTreeFromForms();                
                initialized = true;
            }
            else
            {
                // Refresh path: adds elements for new list entries and drops elements whose form
                // no longer matches one, then updates messages and texts and clears every
                // selection, so no selection survives a page switch.
                UpdateTree();

                UpdateMessages(TreeViewItem_Forms1);
                UpdateElementTextFaab(TreeViewItem_Forms1);
                ClearAllSelectedElements(TreeViewItem_Forms1);
            }

            // UpdateLayout forces a layout pass after the offset change, so later transforms read
            // current positions.
            MainScreen_Scroller.ScrollToVerticalOffset(startupVerticalOffset);
            MainScreen_Scroller.UpdateLayout();
            // Removing first keeps each handler attached once even when PreProcessForm runs twice
            // without PostProcessForm in between; removing a handler that is not attached does
            // nothing in C#. AddEvents also reaches buttons of elements UpdateTree has just added.
            RemoveEvents();
            AddEvents();

            // Order matters: links and sorting can move items, the canvas layout pass then makes
            // TransformToAncestor return the new positions, and only after that are the height and
            // the lines computed; the old lines are destroyed first so none are drawn twice.
            UpdateConnections(TreeViewItem_Forms1);
            SortByIndex(TreeViewItem_Forms1);
            this.Canvas.UpdateLayout();
            UpdateCanvasHeight();
            DestroyLines();
            UpdateLines();
            UpdateContextPanels();

            return 0;
        }

        /// <summary>
        /// Is called right before the Form Worksheet closes, after values has been saved
        /// inparameter: none
        /// return: int error
        /// </summary>
        public override int PostProcessForm() 
        {
            // The base postprocessing runs first, before the early return below.
            base.PostProcessForm();

            // If the page was never built or was reset, the static references are null, so nothing
            // more is done.
            if (initialized == false)
            {
                return 0;
            }

            // Detaches the handlers, including the per-frame CompositionTarget.Rendering handler
            // and the main-window handlers, so a closed page gets no further calls.
            RemoveEvents();

            // Saved for the next PreProcessForm.
            startupVerticalOffset = MainScreen_Scroller.VerticalOffset;
            WriteToRegristry();
            SetOldWorksheetAppearance();
            // Drops any ghost copies of an unfinished drag.
            DragElements.Clear();

            return 0;
        }

        /// <summary>
        /// Is called after a value has been changed on a field
        /// inparameter: long controlNo - the control number
        /// return: int error
        /// </summary>
        public override int ProcessControl(long controlNo) 
        {
            // Only forwards to the base page and reports 0.
            base.ProcessControl(controlNo);
 
            return 0;
        }
        #endregion

        /// <summary>
        /// Tears down the shared static state so the next PreProcessForm finds the templates again
        /// and rebuilds. When an active instance exists and the active form has FormNo 1,
        /// PostProcessForm runs first, while the references are still valid, to detach handlers and
        /// save the offset; that offset is then set back to 0 at the end.
        /// </summary>
        public static void ResetPage4()
        {
            if (initialized == false)
            {
                return;
            }

            if (P_BILAGEHANTERARE_4_Init.GetActiveForm() != null && WinSkattMain.Instance.ActiveForm != null && WinSkattMain.Instance.ActiveForm.FormNo == 1)
            {
                P_BILAGEHANTERARE_4_Init.GetActiveForm().PostProcessForm();                
            }
            
            // Cleared before the references are nulled, so window-level handlers that check it
            // return early.
            initialized = false;            

            // The item collections are emptied before their references are dropped.
            TreeViewItem_Forms1.Items.Clear();
            TreeView1.Items.Clear();
            TreeViewItem_DefaultElement.Items.Clear();

            TreeView1 = null;
            TreeViewItem_Forms1 = null;
            TreeViewItem_DefaultElement = null;
            Path_DefaultElement = null;
            MainScreen_Scroller = null;

            // Must run before LineCanvas1 is nulled, because DestroyLines reads it.
            DestroyLines();
            LineCanvas1 = null;            
            MainScreen_Canvas = null;
            startupVerticalOffset = 0;
        }

        /// <summary>
        /// Returns true whatever the selection.
        /// </summary>
        public bool CanRemove()
        {
            if (GetNumberOfElementsSelected() == 1)
            {
                List<TreeViewItem> itemList = new List<TreeViewItem>();
                GetSelectedElements(TreeViewItem_Forms1, ref itemList);
            }

            return true;
        }

        /// <summary>
        /// Returns true only when possibleParent is the root element; for any other parent it
        /// returns false. Both items are read through GetElementObject first, so each must carry a
        /// button with an ElementObject tag.
        /// </summary>
        private bool GetCanBeChild(TreeViewItem possibleChild, TreeViewItem possibleParent)
        {
            Form formChild = P_BILAGEHANTERARE.GetElementObject(GetButton(possibleChild)).Form;
            Form formParent = P_BILAGEHANTERARE.GetElementObject(GetButton(possibleParent)).Form;

            if (TreeViewItem_Forms1 == possibleParent)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Depth-first walk that sets the text of every element below the given item; the item
        /// itself is not updated.
        /// </summary>
        private void UpdateElementTextFaab(TreeViewItem treeView)
        {
            for (int i = 0; i < treeView.Items.Count; i++)
            {
                TreeViewItem item = (TreeViewItem)treeView.Items[i];
                UpdateTextOnElements(item);                                
                if (item.Items.Count > 0)
                {
                    UpdateElementTextFaab(item);
                }
            }
        }

        /// <summary>
        /// Builds the element label from the visual form name, a position suffix and the matching
        /// company name, writes it to the button's first TextBlock and widens the element to fit
        /// the measured text.
        /// </summary>
        private void UpdateTextOnElements(TreeViewItem element)
        {
            Form form = P_BILAGEHANTERARE.GetElementObject(GetButton(element)).Form;
            String w_formName = ApplicationInfo.FormInfo.GetVisualFormName((ApplicationInfo.FormInfo.GetWorksheetName(form.FormNo)));
            // Counts the form's position among the mults of its form number. Example: mults 3, 7
            // and 9 with MultNo 7 give counter 2. If MultNo is not in the list, the loop runs to
            // the end and counter equals the number of mults.
            long counter = 0;
            long firstMult = FormModel.GetFirstMultNo(form.FormNo);
            while (firstMult != 0)
            {
                counter++;
                if (firstMult == form.MultNo)
                {
                    break;
                }
                firstMult = FormModel.GetNextMultNo(form.FormNo, firstMult);
            }
            // Position 1 keeps the plain name; position 2 gives "Name - 2".
            w_formName = counter == 1 ? w_formName : (w_formName + " - " + counter.ToString());
            string final_formName = w_formName;
            // Appends the Namn of the first list entry whose MultNo equals the form's MultNo; with
            // no match the label has no company name.
            for (int i = 0; i < WinSkattMain.Instance.ForetagListFAAB.Count; i++)
            {
                ForetagFAAB data = WinSkattMain.Instance.ForetagListFAAB[i];
                if (form.MultNo == data.MultNo)
                {
                    final_formName = final_formName + " " + data.Namn;
                    break;
                }
            }

            (((GetButton(element).Content as StackPanel).Children[0] as TextBlock)).Text = final_formName;
            // The layout pass comes before measuring, so the measurement uses the text that was
            // just set.
            this.Canvas.UpdateLayout();
            double width = MeasureString(final_formName, ((GetButton(element).Content as StackPanel).Children[0] as TextBlock));

            UpdateElementWidth(element, width);
        }

        /// <summary>
        /// Subscribes tree, root header, main window, scroll viewer and per-frame handlers, then
        /// the handlers of every element button. The main window and CompositionTarget outlive the
        /// page, so RemoveEvents must mirror each subscription here.
        /// </summary>
        private void AddEvents()
        {
            (TreeView1).LayoutUpdated += TreeViewLayoutUpdated;

            (TreeView1).PreviewMouseWheel += TreeView_PreviewMouseWheel;

            (TreeViewItem_Forms1.Header as Button).MouseDoubleClick += ToggleExpanded;

            (WinSkattMain.Instance.MainWindow).IsKeyboardFocusWithinChanged += DragWasInterrupted;

            (WinSkattMain.Instance.MainWindow).PreviewMouseRightButtonDown += DragWasInterrupted_RightClick;

            (MainScreen_Scroller).PreviewMouseWheel += MainScreen_Scroller_PreviewMouseWheel;

            // Rendering fires once per displayed frame; Update_Rendering returns at once unless
            // ghost copies exist.
            CompositionTarget.Rendering += Update_Rendering;
            AddEvents(TreeViewItem_Forms1);
        }

        /// <summary>
        /// Exact mirror of AddEvents; a handler left attached here would keep running after the
        /// page closes.
        /// </summary>
        private void RemoveEvents()
        {
            (TreeView1).LayoutUpdated -= TreeViewLayoutUpdated;

            (TreeViewItem_Forms1.Header as Button).MouseDoubleClick -= ToggleExpanded;

            (TreeView1).PreviewMouseWheel -= TreeView_PreviewMouseWheel;

            (WinSkattMain.Instance.MainWindow).IsKeyboardFocusWithinChanged -= DragWasInterrupted;

            (WinSkattMain.Instance.MainWindow).PreviewMouseRightButtonDown -= DragWasInterrupted_RightClick;

            (MainScreen_Scroller).PreviewMouseWheel -= MainScreen_Scroller_PreviewMouseWheel;

            CompositionTarget.Rendering -= Update_Rendering;
            RemoveEvents(TreeViewItem_Forms1);
        }

        /// <summary>
        /// Attaches double-click, click and context-menu handlers to the button of each element
        /// below the item, recursing into elements that have children. A null item is ignored. The
        /// root's own header button is handled in AddEvents().
        /// </summary>
        private void AddEvents(TreeViewItem item)
        {
            if (item == null)
            {
                return;
            }

            for (int i = 0; i < item.Items.Count; i++)
            {
                // GetButton expects a TreeViewItem whose header holds the element button; any
                // other item type in the collection would break this loop.
                Button button = GetButton(item.Items[i]);
                button.MouseDoubleClick += GoToForm;

                button.Click += Element_Click;

                button.ContextMenuOpening += ContextMenuInitialize;

                if (((TreeViewItem)item.Items[i]).Items.Count > 0)
                {
                    AddEvents((TreeViewItem)item.Items[i]);
                }
            }
        }

        /// <summary>
        /// Mirror of AddEvents(TreeViewItem); it must detach the same three handlers from the same
        /// buttons.
        /// </summary>
        private void RemoveEvents(TreeViewItem item)
        {
            if (item == null)
            {
                return;
            }

            for (int i = 0; i < item.Items.Count; i++)
            {
                Button button = GetButton(item.Items[i]);
                button.MouseDoubleClick -= GoToForm;

                button.Click -= Element_Click;

                button.ContextMenuOpening -= ContextMenuInitialize;

                if (((TreeViewItem)item.Items[i]).Items.Count > 0)
                {
                    RemoveEvents((TreeViewItem)item.Items[i]);
                }
            }
        }

        /// <summary>
        /// Adds a root element for each list entry whose form is not yet anywhere in the tree, then
        /// removes the elements that match no entry. The new elements get their handlers later,
        /// when PreProcessForm calls AddEvents.
        /// </summary>
        private void UpdateTree()
        {
            for (int i = 0; i < WinSkattMain.Instance.ForetagListFAAB.Count; i++)
            {
                ForetagFAAB data = WinSkattMain.Instance.ForetagListFAAB[i];
                // Each entry's form is fetched by form number 772 and the entry's MultNo.
                Form form = WinSkattMain.Instance.FormModel.GetForm(772, data.MultNo);
                // CheckForMissingForms returns true when the form is already present, so only
                // forms not found are added.
                if (CheckForMissingForms(form, TreeViewItem_Forms1) == false)
                {
                    // The element name is GetText of the form; the shown text adds a space and the
                    // company name.
                    string prefixName = GetText(form);
                    string sufixName = prefixName + " " + data.Namn;
                    TreeViewItem item = CreateNewElement(sufixName, prefixName, WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal), form);
                    TreeViewItem_Forms1.Items.Add(item);
                }               
            }

            RemoveInvalidItems(TreeViewItem_Forms1);            
        }

        /// <summary>
        /// Removes every element below the parent whose form matches no list entry by both FormNo
        /// and MultNo, first moving that element's children to the top of the root, and recurses
        /// into the elements that are kept.
        /// </summary>
        private void RemoveInvalidItems(TreeViewItem parent)
        {
            bool found = false;
            bool removed = false;
            for (int i = 0; i < parent.Items.Count; i++)
            {
                TreeViewItem item = (TreeViewItem)parent.Items[i];

                // Match rule: both FormNo and MultNo must equal those of the form fetched for some
                // list entry.
                for (int j = 0; j < WinSkattMain.Instance.ForetagListFAAB.Count; j++)
                {
                    ForetagFAAB data = WinSkattMain.Instance.ForetagListFAAB[j];
                    Form form = WinSkattMain.Instance.FormModel.GetForm(772, data.MultNo);

                    if (P_BILAGEHANTERARE.GetElementObject(GetButton(item)).Form.FormNo == form.FormNo &&
                        P_BILAGEHANTERARE.GetElementObject(GetButton(item)).Form.MultNo == form.MultNo)
                    {
                        found = true;
                        break;
                    }
                }                

                if (found == false)
                {
                    // DisconnectChildren with place 0 empties the element into the front of the
                    // root; the loop repeats until no child is left.
                    while (item.Items.Count > 0)
                    {
                        DisconnectChildren(item, 0);
                    }
                    // After this removal the item that moved into this slot is checked next, so
                    // the index is stepped back.
                    RemoveElement(item);
                    removed = true;
                    i--;
                }                
                else
                {
                    // Both flags are reset for each kept item, so a result from one item is not
                    // carried over to the next.
                    found = false;
                    removed = false;
                }

                // Only kept elements are searched further; a removed element has already been
                // emptied.
                if (item.Items.Count > 0 && !removed)
                {
                    RemoveInvalidItems(item);
                }
            }
        }

        // Functions
        #region Functions
        private bool CheckForMissingForms(Form form, TreeViewItem parent)
        {
            bool found = false;
            for (int i = 0; i < parent.Items.Count; i++)
            {
                TreeViewItem item = (TreeViewItem)parent.Items[i];

                if (P_BILAGEHANTERARE.GetElementObject(GetButton(item)).Form.FormNo == form.FormNo &&
                    P_BILAGEHANTERARE.GetElementObject(GetButton(item)).Form.MultNo == form.MultNo)
                {
                    found = true;
                    break;
                }
                else if (item.Items.Count > 0)
                {
                    // A hit in the subtree ends the search, so a later sibling cannot overwrite it.
                    found = CheckForMissingForms(form, item);
                    if (found)
                    {
                        break;
                    }
                }                
            }

            return found;
        }

        /// <summary>
        /// Appends one element per list entry in list order, with no duplicate check, so it is
        /// meant for the first build, when the root holds nothing but the removed template.
        /// </summary>
        private void CreateTreeFromForms()
        {
            for (int i = 0; i < WinSkattMain.Instance.ForetagListFAAB.Count; i++)
            {
                ForetagFAAB data = WinSkattMain.Instance.ForetagListFAAB[i];
                Form form = WinSkattMain.Instance.FormModel.GetForm(772, data.MultNo);

                string prefixName = GetText(form);
                string sufixName = prefixName + " " + data.Namn;

                TreeViewItem item = CreateNewElement(sufixName, prefixName, WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal), form);
                TreeViewItem_Forms1.Items.Add(item);
            }
        }

        /// <summary>
        /// Builds a new element by copying layout from the template element: a StackPanel header
        /// holding a button whose tag is a new ElementObject carrying type, name, print mark and
        /// form, not selected, and whose content is a panel with one Arial TextBlock.
        /// </summary>
        private TreeViewItem CreateNewElement(string text, string name, bool print, Form form)
        {
            // The template's header must be a StackPanel whose first child is the template button;
            // its Tag string becomes the ElementObject Type.
            Button pivotElement = ((TreeViewItem_DefaultElement.Header as StackPanel).Children[0] as Button);
            TreeViewItem tmp = new TreeViewItem();

            tmp.ItemContainerStyle = TreeViewItem_DefaultElement.ItemContainerStyle;
            tmp.Margin = TreeViewItem_DefaultElement.Margin;
            // Expanded, so children show at once; UpdateLines draws connectors only under expanded
            // elements.
            tmp.IsExpanded = true;

            tmp.Header = new StackPanel();
            StackPanel stackPanel = (StackPanel)tmp.Header;
            stackPanel.Children.Add(new Button());
            stackPanel.Orientation = (TreeViewItem_DefaultElement.Header as StackPanel).Orientation;
            stackPanel.HorizontalAlignment = (TreeViewItem_DefaultElement.Header as StackPanel).HorizontalAlignment;
            stackPanel.Height = (TreeViewItem_DefaultElement.Header as StackPanel).Height;
            stackPanel.Width = (TreeViewItem_DefaultElement.Header as StackPanel).Width;

            ((Button)(stackPanel.Children[0])).Tag = new ElementObject();
            ((Button)(stackPanel.Children[0])).Template = pivotElement.Template;
            ((Button)(stackPanel.Children[0])).Height = pivotElement.Height;
            ((Button)(stackPanel.Children[0])).Width = pivotElement.Width;
            ((Button)(stackPanel.Children[0])).ContextMenu = new ContextMenu();
            ((ElementObject)((Button)(stackPanel.Children[0])).Tag).Type = pivotElement.Tag.ToString();
            ((ElementObject)((Button)(stackPanel.Children[0])).Tag).Name = name;
            ((ElementObject)((Button)(stackPanel.Children[0])).Tag).Mark_Print = print;
            ((ElementObject)((Button)(stackPanel.Children[0])).Tag).Form = form;
            ((ElementObject)((Button)(stackPanel.Children[0])).Tag).Is_Selected = false;

            ((Button)(stackPanel.Children[0])).Content = new StackPanel();
            ((StackPanel)((Button)(stackPanel.Children[0])).Content).Background = ((StackPanel)(pivotElement.Content)).Background;
            ((StackPanel)((Button)(stackPanel.Children[0])).Content).Orientation = ((StackPanel)(pivotElement.Content)).Orientation;
            ((StackPanel)((Button)(stackPanel.Children[0])).Content).Height = ((StackPanel)(pivotElement.Content)).Height;
            // Texts under 30 characters get a fixed 200-wide panel, and longer ones the template
            // panel's width. Example: an 18-character text gives 200; a 35-character text gives
            // the template width. UpdateTextOnElements later widens the element to the measured
            // text.
            if (text.Length < 30)
            {
                ((StackPanel)((Button)(stackPanel.Children[0])).Content).Width = 200;
            }
            else
            {
                ((StackPanel)((Button)(stackPanel.Children[0])).Content).Width = ((StackPanel)(pivotElement.Content)).Width;
            }
            ((StackPanel)((Button)(stackPanel.Children[0])).Content).HorizontalAlignment = ((StackPanel)(pivotElement.Content)).HorizontalAlignment;

            // The template content panel's first child must be a TextBlock; its alignment and
            // margin are copied.
            TextBlock pivotTextBlock = ((StackPanel)(pivotElement.Content)).Children[0] as TextBlock;
            TextBlock tmpTextBlock = new TextBlock();
            tmpTextBlock.Text = text;
            tmpTextBlock.FontFamily = new FontFamily("Arial");
            tmpTextBlock.HorizontalAlignment = pivotTextBlock.HorizontalAlignment;
            tmpTextBlock.VerticalAlignment = pivotTextBlock.VerticalAlignment;
            tmpTextBlock.Margin = pivotTextBlock.Margin;
            ((StackPanel)((Button)(stackPanel.Children[0])).Content).Children.Add(tmpTextBlock);

            ((Button)(stackPanel.Children[0])).Cursor = System.Windows.Input.Cursors.Hand;
            // Run last, once tag, template and content are all set on the button.
            InitializeMessages(((Button)(((StackPanel)(tmp.Header)).Children[0]))); 

            return tmp;
        }

        /// <summary>
        /// Removes every Path from the line canvas and keeps all other children. After RemoveAt the
        /// next child moves into the same index, so i is stepped back. Example: children [Path,
        /// Path, Border]: index 0 is removed twice, then the Border at index 0 stays.
        /// </summary>
        public static void DestroyLines()
        {
            for (int i = 0; i < LineCanvas1.Children.Count; i++)
            {
                if (LineCanvas1.Children[i].GetType() == typeof(Path))
                {
                    LineCanvas1.Children.RemoveAt(i--);
                }
            }
        }

        /// <summary>
        /// Redraws the connectors under the root, shifted by the difference between
        /// StartupFirstElementOffset and the root's current position in the tree. Example:
        /// StartupFirstElementOffset (10, 40) and root at (10, 25) give offset (0, 15), which is
        /// added to every line.
        /// </summary>
        public void UpdateLines()
        {
            Point startPoint = TreeViewItem_Forms1.TransformToAncestor(TreeView1).Transform(new Point(0, 0));
            Point offset = new Point();
            offset.X = StartupFirstElementOffset.X - startPoint.X;
            offset.Y = StartupFirstElementOffset.Y - startPoint.Y;

            UpdateLines(TreeViewItem_Forms1, offset);
        }

        /// <summary>
        /// Draws the lines for one expanded element with children, then recurses into each expanded
        /// child that has children. The element's corner is taken relative to the tree if it lies
        /// inside it, otherwise relative to the root; an element in neither gets no lines.
        /// OuterLineTranslate moves the corner to the connector's start.
        /// </summary>
        private void UpdateLines(TreeViewItem rootElement, Point offset)
        {
            GeneralTransform element1Transform = null;

            if (TreeView1.IsAncestorOf(rootElement))
            {
                element1Transform = (rootElement).TransformToAncestor(TreeView1);
            }
            else if (TreeViewItem_Forms1.IsAncestorOf(rootElement))
            {
                element1Transform = (rootElement).TransformToAncestor(TreeViewItem_Forms1);
            }
            else
            {
                return;
            }

            Point elementPoint = element1Transform.Transform(new Point(0, 0));
            elementPoint.X += OuterLineTranslate.X;
            elementPoint.Y += OuterLineTranslate.Y;

            if ((rootElement).IsExpanded && (rootElement).Items.Count > 0)
            {
                // This element's own lines come first, then those of its children.
                CreateLines(elementPoint, rootElement, offset);

                for (int i = 0; i < (rootElement).Items.Count; i++)
                {
                    TreeViewItem loopItem = (TreeViewItem)rootElement.Items[i];
                    if ((loopItem).IsExpanded && (loopItem).Items.Count > 0)
                    {
                        UpdateLines(loopItem, offset);
                    }
                }
            }
        }

        /// <summary>
        /// Draws one vertical line from the parent point down to the last child, then one
        /// horizontal line from the parent's X to each child. Child points are the children's
        /// corners shifted by InnerLineTranslate. Each Path is added to the line canvas with the
        /// offset applied.
        /// </summary>
        private void CreateLines(Point parentPoint, TreeViewItem parentElement, Point offset)
        {
            Path path = CreateNewLine();
            GeneralTransform element1Transform = null;
            // The last child sets how far down the vertical line reaches; the caller ensures the
            // parent has at least one child.
            TreeViewItem lastChildElement = parentElement.Items[parentElement.Items.Count - 1] as TreeViewItem;

            if (TreeView1.IsAncestorOf(lastChildElement))
            {
                element1Transform = (lastChildElement).TransformToAncestor(TreeView1);
            }
            else if (TreeViewItem_Forms1.IsAncestorOf(lastChildElement))
            {
                element1Transform = (lastChildElement).TransformToAncestor(TreeViewItem_Forms1);
            }
            else
            {
                return;
            }

            Point elementPoint = element1Transform.Transform(new Point(0, 0));
            elementPoint.X += InnerLineTranslate.X;
            elementPoint.Y += InnerLineTranslate.Y;

            // The vertical line is one stroke wide. Its height is the gap to the last child plus
            // half a stroke, so it meets the middle of the last horizontal line. Example: stroke
            // 2, parent Y 10, last child Y 60 give height 51.
            path.Width = path.StrokeThickness;
            elementPoint.X -= path.Width * 0.5;
            path.Height = (elementPoint.Y - parentPoint.Y) + (path.Width * 0.5);

            LineCanvas1.Children.Add(path);
            // Placed at the parent point plus the offset.
            Canvas.SetLeft(path, parentPoint.X + offset.X);
            Canvas.SetTop(path, parentPoint.Y + offset.Y);

            LineCanvas1.Children.Remove(path);
            LineCanvas1.Children.Add(path);

            for (int i = 0; i < parentElement.Items.Count; i++)
            {
                // Each child must be inside TreeView1's visual tree here, because this transform
                // is taken without the checks used above.
                element1Transform = ((TreeViewItem)parentElement.Items[i]).TransformToAncestor(TreeView1);
                elementPoint = element1Transform.Transform(new Point(0, 0));
                elementPoint.X += InnerLineTranslate.X;
                elementPoint.Y += InnerLineTranslate.Y;

                path = CreateNewLine();

                // Width runs from the parent's X to the child's connector X, and the left edge is
                // moved back by that width to the parent's X. Example: parent X 20, child X 50,
                // stroke 2 give width 30, left 20, and top at child Y minus 1.
                path.Width = elementPoint.X - parentPoint.X;
                path.Height = path.StrokeThickness;
                elementPoint.X -= path.Width;
                elementPoint.Y -= path.Height * 0.5;

                LineCanvas1.Children.Add(path);
                Canvas.SetLeft(path, elementPoint.X + offset.X);
                Canvas.SetTop(path, elementPoint.Y + offset.Y);

                LineCanvas1.Children.Remove(path);
                LineCanvas1.Children.Add(path);
            }
        }

        /// <summary>
        /// Copies the template line's geometry, fill, stretch, stroke, thickness and caps into a
        /// new Path.
        /// </summary>
        private Path CreateNewLine()
        {
            Path tmp = new Path()
            {
                Data = Path_DefaultElement.Data,
                Fill = Path_DefaultElement.Fill,
                Stretch = Path_DefaultElement.Stretch,
                Stroke = Path_DefaultElement.Stroke,
                StrokeThickness = Path_DefaultElement.StrokeThickness,
                StrokeEndLineCap = Path_DefaultElement.StrokeEndLineCap,
                StrokeStartLineCap = Path_DefaultElement.StrokeStartLineCap
            };

            // ZIndex -1 places the line behind any child of the line canvas that keeps the default
            // ZIndex of 0.
            tmp.SetValue(Panel.ZIndexProperty, -1);

            return tmp;
        }

        /// <summary>
        /// Makes a translucent ghost of one dragged element on the page canvas and adds it to
        /// DragElements. The ghost's button copies the template button's template, size and content
        /// text and carries only the Form in its ElementObject; realbutton keeps the real button
        /// for EndDrag.
        /// </summary>
        private void CreateNewDragElement(Button templateButton, MouseEventArgs e)
        {
            DragElement tmp = new DragElement();

            tmp.stackPanel = new StackPanel();
            StackPanel stackPanel = tmp.stackPanel;
            stackPanel.Children.Add(new Button());
            stackPanel.Orientation = (TreeViewItem_DefaultElement.Header as StackPanel).Orientation;
            stackPanel.HorizontalAlignment = (TreeViewItem_DefaultElement.Header as StackPanel).HorizontalAlignment;
            stackPanel.Height = (TreeViewItem_DefaultElement.Header as StackPanel).Height;
            stackPanel.Width = (TreeViewItem_DefaultElement.Header as StackPanel).Width;

            tmp.realbutton = templateButton;
            tmp.button = ((Button)(stackPanel.Children[0]));
            tmp.button.Template = templateButton.Template;
            // Not focusable and not hit-testable, so mouse input passes through the ghost to the
            // elements under the cursor during the drag.
            tmp.button.Focusable = false;
            tmp.button.Tag = new ElementObject();
            tmp.button.Height = templateButton.Height;
            tmp.button.Width = templateButton.Width;
            ((ElementObject)tmp.button.Tag).Form = ((ElementObject)((templateButton).Tag)).Form;

            tmp.button.Content = new StackPanel();
            ((StackPanel)tmp.button.Content).Background = ((StackPanel)(templateButton.Content)).Background;
            ((StackPanel)tmp.button.Content).Orientation = ((StackPanel)(templateButton.Content)).Orientation;
            ((StackPanel)tmp.button.Content).Height = ((StackPanel)(templateButton.Content)).Height;
            ((StackPanel)tmp.button.Content).Width = ((StackPanel)(templateButton.Content)).Width;
            ((StackPanel)tmp.button.Content).HorizontalAlignment = ((StackPanel)(templateButton.Content)).HorizontalAlignment;

            TextBlock pivotTextBlock = ((StackPanel)(templateButton.Content)).Children[0] as TextBlock;
            TextBlock tmpTextBlock = new TextBlock();
            tmpTextBlock.Text = pivotTextBlock.Text;
            tmpTextBlock.HorizontalAlignment = pivotTextBlock.HorizontalAlignment;
            tmpTextBlock.VerticalAlignment = pivotTextBlock.VerticalAlignment;
            tmpTextBlock.Margin = pivotTextBlock.Margin;
            ((StackPanel)tmp.button.Content).Children.Add(tmpTextBlock);

            tmp.button.IsHitTestVisible = false;            
            InitializeMessages(tmp.button);

            // The panel holds only the new button here, so this sets that button to half opacity.
            for (int i = 0; i < tmp.stackPanel.Children.Count; i++)
            {
                Type type = tmp.stackPanel.Children[i].GetType();
                if (type == typeof(Button))
                {
                    ((Button)tmp.stackPanel.Children[i]).Opacity = 0.5f;
                }
                else if (type == typeof(Image))
                {
                    ((Image)tmp.stackPanel.Children[i]).Opacity = 0.5f;
                }
            }
            this.Canvas.Children.Add(tmp.stackPanel);

            Point CurrentPoint = CurrentDragButton.TransformToAncestor(this.Canvas).Transform(new System.Windows.Point(0, 0));
            Point GotoPoint = templateButton.TransformToAncestor(this.Canvas).Transform(new System.Windows.Point(0, 0));
            // The offset keeps each ghost where its element sits relative to the pressed button.
            // Example: pressed button at (100, 50) and another selected element at (100, 90) give
            // offset (0, 40), so that ghost trails 40 below the first.
            tmp.offset = new Point((GotoPoint.X - CurrentPoint.X), (GotoPoint.Y - CurrentPoint.Y));
            // Position is the mouse position plus StartDragMousePosition plus the offset;
            // UpdateDrag uses the same sum on every move.
            Canvas.SetLeft(tmp.stackPanel, e.GetPosition(this.Canvas).X + StartDragMousePosition.X + tmp.offset.X);
            Canvas.SetTop(tmp.stackPanel, e.GetPosition(this.Canvas).Y + StartDragMousePosition.Y + tmp.offset.Y);
            DragElements.Add(tmp);
        }

        /// <summary>
        /// Clears the selection of the elements below the parent and recurses into those with
        /// children; the parent itself is not changed, and a null parent is ignored.
        /// </summary>
        private void ClearAllSelectedElements(TreeViewItem parent)
        {
            if (parent == null)
            {
                return;
            }

            for (int i = 0; i < parent.Items.Count; i++)
            {
                TreeViewItem child = (TreeViewItem)parent.Items[i];
                SetElementSelected(child, false);
                for (int child_i = 0; child_i < child.Items.Count; child_i++)
                {
                    ClearAllSelectedElements(child);
                }
            }
        }

        /// <summary>
        /// Deletes every selected element whose form is not a main form, recording each deletion
        /// first, then renumbers labels, redraws the lines and refreshes the context panel. The
        /// selected list is reversed so the elements are handled from last to first.
        /// </summary>
        public void DeleteSelectedElements()
        {
            List<TreeViewItem> list = new List<TreeViewItem>();
            GetSelectedElements(TreeViewItem_Forms1, ref list);
            list.Reverse();
            for (int i = 0; i < list.Count; i++)
            {
                Form form = P_BILAGEHANTERARE.GetElementObject(GetButton(list[i])).Form;
                if (!ApplicationInfo.FormInfo.IsMainForm(form.FormNo))
                {
                    List<SavedPageOfForm> savedPages = new List<SavedPageOfForm>();
                    // Snapshot taken while the form still exists: for each page from
                    // GetFirstPageNo through GetNextPageNo until 0, a new Field is built from each
                    // field on the page. A page that returns null still records its page number
                    // with no fields.
                    long pageNo = form.GetFirstPageNo();
                    while (pageNo != 0)
                    {
                        CoreFormModel.Page page = form.GetPage(pageNo);
                        SavedPageOfForm t = new SavedPageOfForm();
                        if (page != null)
                        {
                            for (int j = 0; j < page.FieldList.Count; j++)
                            {
                                t.fields.Add(new Field(page.FieldList[j] as Field));
                            }
                        }
                        t.pageNo = pageNo;
                        pageNo = form.GetNextPageNo(pageNo);
                        savedPages.Add(t);
                    }

                    // Carries the form's number, finished state, link, mult, both enclosure
                    // numbers and print mark, together with the saved pages.
                    FormTree_Object o = new FormTree_Object(
                        form.FormNo,
                        form.Finished,
                        form.Link,
                        form.MultNo,
                        form.EnclNoInternal,
                        form.EnclNoExternal,
                        WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal));

                    // Recorded as FORM_TREE_DELETE against the active form before the form is
                    // deleted below.
                    WinSkattEventManager.WinSkattEventManager.Instance.Add(
                        WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo),
                        new CoreEventManager.Action(ActionType.FORM_TREE_DELETE,
                            new TreeDelete_Value(o, savedPages)));

                    WinSkattMain.Instance.DeleteForm(P_BILAGEHANTERARE.GetElementObject(GetButton(list[i])).Form.FormNo, P_BILAGEHANTERARE.GetElementObject(GetButton(list[i])).Form.MultNo, false);
                    WinSkattMain.Instance.DeleteTabItemToWorksheet(form.FormNo, form.MultNo, false);
                    // Repeats until the deleted element has no children, each pass moving them out
                    // to the root.
                    while (((TreeViewItem)(GetButton(list[i]).Parent as StackPanel).Parent).Items.Count > 0)
                    {
                        DisconnectChildren((TreeViewItem)(GetButton(list[i]).Parent as StackPanel).Parent, list[i].Items.IndexOf(GetFirstParentOfItem((TreeViewItem)(GetButton(list[i]).Parent as StackPanel).Parent)));
                    }

                    RemoveElement((TreeViewItem)(GetButton(list[i]).Parent as StackPanel).Parent);
                }
            }

            list.Clear();
            // The layout pass comes before the label update and the lines, which read positions
            // and renumber mults after the deletions.
            this.Canvas.UpdateLayout();
            UpdateElementTextFaab(TreeViewItem_Forms1);
            DestroyLines();
            UpdateLines();
            UpdateContextPanels();
        }

        /// <summary>
        /// Clears the child's links and moves its element under the root at the given index, or
        /// at its top when the index is outside the root.
        /// </summary>
        public void DisconnectChild(TreeViewItem child, int preferedPlace)
        {
            P_BILAGEHANTERARE.GetElementObject(GetButton(child)).Form.RemoveAllLinks();

            (child.Parent as TreeViewItem).Items.Remove(child);
            Form childObject = P_BILAGEHANTERARE.GetElementObject(GetButton(child)).Form;
            // Example: with 3 root items, place 3 inserts at the end, while -1 (an IndexOf miss)
            // or 5 becomes 0.
            if (preferedPlace < 0 || preferedPlace > TreeViewItem_Forms1.Items.Count)
            {
                preferedPlace = 0;
            }
            TreeViewItem_Forms1.Items.Insert(preferedPlace, child);
            UpdateMessages(TreeViewItem_Forms1);
        }

        /// <summary>
        /// Moves every descendant of the parent to the root at one index, clearing each form's
        /// links. A child's own children are moved before the child, and SortObjects and
        /// UpdateMessages run after each insert. An index of -1, as IndexOf gives for a miss,
        /// becomes 0.
        /// </summary>
        public void DisconnectChildren(TreeViewItem parent, int preferedPlace)
        {
            if (preferedPlace == -1)
            {
                preferedPlace = 0;
            }

            for (int i = 0; i < parent.Items.Count; i++)
            {
                TreeViewItem child = (TreeViewItem)parent.Items[i]; 

                P_BILAGEHANTERARE.GetElementObject(GetButton(child)).Form.RemoveAllLinks();

                DisconnectChildren(child, preferedPlace);

                // Removing the child moves the next sibling into index i, so the index is stepped
                // back to visit it; the recursive call above thereby empties each child too.
                parent.Items.Remove(child);
                i--;
                Form childObject = P_BILAGEHANTERARE.GetElementObject(GetButton(child)).Form;
                // Every move inserts at the same index, so by insertion alone a later-moved
                // element lands before an earlier one. Example: children A then B moved to 0 give
                // root order B, A.
                TreeViewItem_Forms1.Items.Insert(preferedPlace, child);
                P_BILAGEHANTERARE.SortObjects();
                UpdateMessages(TreeViewItem_Forms1);
            }
        }

        /// <summary>
        /// Marks or unmarks one form element through its ElementObject's Is_Selected and the button
        /// Uid, "selected" or empty. The root, whose header is a Button, fails the header test, and
        /// the &amp;&amp; stops GetButton from being called on it; passing the root instead clears
        /// every element below it.
        /// </summary>
        public void SetElementSelected(TreeViewItem element, bool selected = true)
        {
            if (selected)
            {
                if (element.Header.GetType() != typeof(Button) && GetButton(element).Tag.GetType() == typeof(ElementObject))
                {
                    P_BILAGEHANTERARE.GetElementObject(GetButton(element)).Is_Selected = selected;
                    GetButton(element).Uid = "selected";
                }
            }
            else
            {
                if (element.Header.GetType() != typeof(Button) && GetButton(element).Tag.GetType() == typeof(ElementObject))
                {
                    P_BILAGEHANTERARE.GetElementObject(GetButton(element)).Is_Selected = selected;
                    GetButton(element).Uid = "";
                }
            }

            if (TreeViewItem_Forms1 == element)
            {
                ClearAllSelectedElements(TreeViewItem_Forms1);
            }
        }

        /// <summary>
        /// Selects every element from one to the other in tree order, whichever of the two comes
        /// first.
        /// </summary>
        public void SetElementsSelected(TreeViewItem from, TreeViewItem to)
        {
            bool foundFrom = false;
            bool foundTo = false;
            SetElementsSelected(from, to, TreeViewItem_Forms1, ref foundFrom, ref foundTo);
        }

        /// <summary>
        /// Pre-order walk: once either endpoint is met, every child visited is selected, until the
        /// second endpoint is met and true ends every level of the recursion. Example: root
        /// children A (child A1), B, C, range A1 to C: A is skipped, then A1, B and C are selected.
        /// </summary>
        private bool SetElementsSelected(TreeViewItem from, TreeViewItem to, TreeViewItem parent, ref bool foundFrom, ref bool foundTo)
        {
            if (parent == null)
            {
                return false;
            }

            if (from == parent)
            {
                foundFrom = true;
            }

            if (to == parent)
            {
                foundTo = true;
            }
            
            for (int i = 0; i < parent.Items.Count; i++)
            {
                TreeViewItem child = (TreeViewItem)parent.Items[i];
                if (from == child)
                {
                    foundFrom = true;
                }

                if (to == child)
                {
                    foundTo = true;
                }

                if (foundFrom || foundTo)
                {
                    SetElementSelected(child);
                }

                if (to == child || from == child)
                {
                    if (foundTo && foundFrom)
                    {
                        return true;
                    }
                }

                if (SetElementsSelected(from, to, child, ref foundFrom, ref foundTo) == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts selected elements below the root through the overload with a ref counter.
        /// </summary>
        public int GetNumberOfElementsSelected()
        {
            int i = 0;
            GetNumberOfElementsSelected(TreeViewItem_Forms1, ref i);
            return i;
        }

        /// <summary>
        /// Sets the 16 context-panel buttons and the panel label from the selection count. The keys
        /// and values arrays pair by index, so both must keep the same order and length. One
        /// selection shows Go-to and the per-form print actions, several hide Go-to, none hides
        /// all.
        /// </summary>
        public void UpdateContextPanels()
        {
            List<TreeViewItem> list = new List<TreeViewItem>();

            GetSelectedElements(TreeViewItem_Forms1, ref list);

            List<Form> forms = new List<Form>();
            // True or false from CheckIfMarkedToPrint on the whole tree; it sets the two
            // Print_Marked buttons, indexes 13 and 14, for one or several selected elements.
            bool canPrint = CheckIfMarkedToPrint();
            if (list.Count == 1)
            {
                Form form = P_BILAGEHANTERARE.GetElementObject(GetButton(list[0])).Form;
                string formPostfix = "";
                forms.Add(form);
                string[] keys = new string[16] {
                    "rbFormManager_Element_GoTo",
                    "rbFormManager_Element_New",
                    "rbFormManager_Elements_Del",
                    "rbFormManager_Elements_MarkDone",
                    "rbFormManager_Elements_MarkPrint",
                    "rbFormManager_Elements_RemoveLink",
                    "rbFormManager_Elements_UnMarkDone",
                    "rbFormManager_Elements_UnMarkPrint",
                    "rpbFormManager_Elements_Mark",
                    "rbAngra_Bilagehanterare",
                    "rbGorOm_Bilagehanterare",
                    "rbFormManager_Print_Selected",
                    "rbFormManager_Print_Selected_PDF",
                    "rbFormManager_Print_Marked",
                    "rbFormManager_Print_Marked_PDF",
                    "rbContextImportSIE2"
                };

                bool[] values = new bool[16] { true, false, false, false, true, false, false, true, true, false, false, true, true, canPrint, canPrint, false };
                if (!IsMultiple)
                {
                    values[1] = false;
                }
                WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(keys, values);

                // When the form number has more than one mult, the label gets the selected form's
                // position, counted as in UpdateTextOnElements. Example: mults 3, 7 and 9 with
                // MultNo 9 give " - 3".
                if (WinSkattMain.Instance.FormModel.GetNoOfFormMults(form.FormNo) > 1)
                {
                    long counter1 = 0;
                    long firstMult = FormModel.GetFirstMultNo(form.FormNo);
                    while (firstMult != 0)
                    {
                        counter1++;
                        if (firstMult == form.MultNo)
                        {
                            break;
                        }
                        firstMult = FormModel.GetNextMultNo(form.FormNo, firstMult);            
                    }
                    formPostfix = " - " + counter1.ToString();
                }
                
                WinSkattMain.Instance.UpdateContextPanelLabel(ApplicationInfo.FormInfo.GetGeneralFormContextPanelName(1) + "-" + ApplicationInfo.FormInfo.GetVisualFormName((ApplicationInfo.FormInfo.GetWorksheetName(form.FormNo))) + formPostfix);
                WinSkattMain.Instance.UpdateContextPanelButtonLabel(forms);
            }
            else if (list.Count > 1)
            {
                string[] keys = new string[16] {
                    "rbFormManager_Element_GoTo",
                    "rbFormManager_Element_New",
                    "rbFormManager_Elements_Del",
                    "rbFormManager_Elements_MarkDone",
                    "rbFormManager_Elements_MarkPrint",
                    "rbFormManager_Elements_RemoveLink",
                    "rbFormManager_Elements_UnMarkDone",
                    "rbFormManager_Elements_UnMarkPrint",
                    "rpbFormManager_Elements_Mark",
                    "rbAngra_Bilagehanterare",
                    "rbGorOm_Bilagehanterare",
                    "rbFormManager_Print_Selected",
                    "rbFormManager_Print_Selected_PDF",
                    "rbFormManager_Print_Marked",
                    "rbFormManager_Print_Marked_PDF",
                    "rbContextImportSIE2"
                };

                // Same as the single case except that Go-to, index 0, is hidden; every selected
                // form is passed for the button labels.
                bool[] values = new bool[16] { false, false, false, false, true, false, false, true, true, false, false, true, true, canPrint, canPrint, false };
                for (int i = 0; i < list.Count; i++)
                {
                    forms.Add(P_BILAGEHANTERARE.GetElementObject(GetButton(list[i])).Form);
                }

                WinSkattMain.Instance.UpdateContextPanelButtonLabel(forms);
                WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(keys, values);
                WinSkattMain.Instance.UpdateContextPanelLabel(ApplicationInfo.FormInfo.GetGeneralFormContextPanelName(1));
            }
            else if (list.Count == 0)
            {
                string[] keys = new string[16] {
                    "rbFormManager_Element_GoTo",
                    "rbFormManager_Element_New",
                    "rbFormManager_Elements_Del",
                    "rbFormManager_Elements_MarkDone",
                    "rbFormManager_Elements_MarkPrint",
                    "rbFormManager_Elements_RemoveLink",
                    "rbFormManager_Elements_UnMarkDone",
                    "rbFormManager_Elements_UnMarkPrint",
                    "rpbFormManager_Elements_Mark",
                    "rbAngra_Bilagehanterare",
                    "rbGorOm_Bilagehanterare",
                    "rbFormManager_Print_Selected",
                    "rbFormManager_Print_Selected_PDF",
                    "rbFormManager_Print_Marked",
                    "rbFormManager_Print_Marked_PDF",
                    "rbContextImportSIE2"
                };

                // Nothing selected: every button is hidden and only the general panel name is
                // shown.
                bool[] values = new bool[16] { false, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false };

                WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(keys, values);
                WinSkattMain.Instance.UpdateContextPanelLabel(ApplicationInfo.FormInfo.GetGeneralFormContextPanelName(1));
            }
        }

        /// <summary>
        /// While dragging, picks arrow, hand or no-entry from what the cursor is over and sets that
        /// cursor. A drop target is looked for only while the cursor is inside the root's bounds on
        /// the page canvas; otherwise, or when no target is valid, LastValidDraggingElement is
        /// cleared, so EndDrag moves nothing.
        /// </summary>
        public void UpdateDragCursor(Point cursorPoint)
        {
            int changeForCursor = 0; // 0 = arrow,  1 = hand, 2 = no
            // if the drag is active
            if (Dragging == true)
            {
                bool canMoveToElement = false;
                Point framePoint = TreeViewItem_Forms1.TransformToAncestor(this.Canvas).Transform(new Point(0, 0));

                if (framePoint.X < cursorPoint.X && framePoint.X + TreeViewItem_Forms1.ActualWidth > cursorPoint.X &&
                   framePoint.Y < cursorPoint.Y && framePoint.Y + TreeViewItem_Forms1.ActualHeight > cursorPoint.Y)
                {
                    UpdateDragCursorElement(TreeViewItem_Forms1, cursorPoint, ref changeForCursor, ref canMoveToElement);
                }
                
                if (canMoveToElement == false)
                {
                    LastValidDraggingElement = null;
                }
            }

            // The current cursor is compared to avoid setting the same cursor again.
            if (changeForCursor == 0)
            {
                if (Mouse.OverrideCursor != System.Windows.Input.Cursors.Arrow)
                {
                    Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);
                }
            }
            else if (changeForCursor == 1)
            {
                if (Mouse.OverrideCursor != System.Windows.Input.Cursors.Hand)
                {
                    Mouse.SetCursor(System.Windows.Input.Cursors.Hand);
                }

            }
            else
            {
                if (Mouse.OverrideCursor != System.Windows.Input.Cursors.No)
                {
                    Mouse.SetCursor(System.Windows.Input.Cursors.No);
                }
            }
        }

        /// <summary>
        /// Hit-tests the header button of the item and then, if it is expanded, the generated
        /// containers of its children. Over the root's header the cursor becomes no-entry. Over an
        /// element's button it becomes a hand and the element becomes the drop target if
        /// GetCanBeChild accepts any dragged element under it, otherwise no-entry. The first hit
        /// returns.
        /// </summary>
        private void UpdateDragCursorElement(TreeViewItem treeViewItem, Point cursorPoint, ref int changeCursor, ref bool canMoveToElement)
        {
            Point pointOnTreeView = new Point();
            if (treeViewItem == TreeViewItem_Forms1)
            {
                pointOnTreeView = (TreeViewItem_Forms1.Header as Button).TransformToAncestor(this.Canvas).Transform(new Point(0, 0));
                // Items whose top lies below the canvas's actual height are not hit-tested, but
                // their children are still searched.
                if (pointOnTreeView.Y < this.Canvas.ActualHeight)
                {
                    if (cursorPoint.X > pointOnTreeView.X && cursorPoint.X < pointOnTreeView.X + (TreeViewItem_Forms1.Header as Button).ActualWidth &&
                        cursorPoint.Y > pointOnTreeView.Y && cursorPoint.Y < pointOnTreeView.Y + (TreeViewItem_Forms1.Header as Button).ActualHeight)
                    {
                        changeCursor = 2;
                        canMoveToElement = false;
                        return;
                    }
                }
            }
            else
            {
                pointOnTreeView = (((treeViewItem.Header as StackPanel).Children[0] as Button)).TransformToAncestor(this.Canvas).Transform(new Point(0, 0));
                if (pointOnTreeView.Y < this.Canvas.ActualHeight)
                {
                    if (cursorPoint.X > pointOnTreeView.X && cursorPoint.X < pointOnTreeView.X + GetButton(treeViewItem).ActualWidth &&
                        cursorPoint.Y > pointOnTreeView.Y && cursorPoint.Y < pointOnTreeView.Y + GetButton(treeViewItem).ActualHeight)
                    {
                        changeCursor = 2;
                        canMoveToElement = false;
                        for (int i = 0; i < DragElements.Count; i++)
                        {
                            if (GetCanBeChild((DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem, treeViewItem))
                            {
                                changeCursor = 1;
                                LastValidDraggingElement = treeViewItem;
                                canMoveToElement = true;
                                return;
                            }
                        }
                        return;
                    }
                }
            }

            if (treeViewItem.IsExpanded == true)
            {
                int count = treeViewItem.Items.Count;
                
                for (int i = 0; i < count; i++)
                {   
                    // ContainerFromIndex gives null for children whose containers are not
                    // generated; those are skipped.
                    TreeViewItem ti = treeViewItem.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                    if (ti != null)
                    {
                        UpdateDragCursorElement(ti, cursorPoint, ref changeCursor, ref canMoveToElement);
                    }                    
                }
            }

        }

        /// <summary>
        /// Sizes the scrolling canvas and the page canvas to reach 25 past the bottom of the last
        /// visible element, but never below resizeYMinimum; with no visible element the root is
        /// used. Example: element top 400 and height 30 give 455, unless resizeYMinimum is larger.
        /// With FormNo 0 nothing changes.
        /// </summary>
        private void UpdateCanvasHeight()
        {
            if (FormNo == 0)
            {
                return;
            }

            TreeViewItem tmp = null;
            TreeViewItem parent = TreeViewItem_Forms1;
            GetLastVisibleElementOfParent(parent, ref tmp);
            if (tmp == null)
            {
                tmp = parent;
            }
            
            Point point = tmp.TransformToAncestor(MainScreen_Canvas).Transform(new Point(0, 0));
            MainScreen_Canvas.Height = Math.Max(point.Y + tmp.ActualHeight + 25, resizeYMinimum);
            // A layout pass between the two steps, so the second transform sees the first height
            // change.
            MainScreen_Canvas.UpdateLayout();

            point = tmp.TransformToAncestor(this.Canvas).Transform(new Point(0, 0));
            this.Canvas.Height = Math.Max(point.Y + tmp.ActualHeight + 25, resizeYMinimum);
            this.Canvas.UpdateLayout();
        }

        private bool CheckIfMarkedToPrint()
        {
            return CheckIfMarkedToPrint(TreeViewItem_Forms1);
        }

        /// <summary>
        /// Collects forms from the whole tree through the base collector, passing on whether all
        /// forms or only some are wanted.
        /// </summary>
        public List<Form> GetFormsToPrint(bool getAllForms)
        {
            List<Form> forms = new List<Form>();
            GetTreeViewFormsToPrint(TreeViewItem_Forms1, ref forms, getAllForms);

            return forms;
        }

        public void PrintMarkedForms()
        {
            PrintMarkedForms(true);
        }

        /// <summary>
        /// Prints what the collector returns with getAllForms false; the parameterless overload
        /// sends to paper.
        /// </summary>
        public void PrintMarkedForms(bool printToPaper)
        {
            List<Form> forms = new List<Form>();
            bool getAllForms = false;
            forms = GetFormsToPrint(getAllForms);
            WinSkattMain.Instance.Print(forms, printToPaper);

            forms.Clear();
        }

        public void PrintAllForms()
        {
            PrintAllForms(true);
        }

        /// <summary>
        /// Prints what the collector returns with getAllForms true.
        /// </summary>
        public void PrintAllForms(bool printToPaper)
        {
            List<Form> forms = new List<Form>();
            bool getAllForms = true;
            forms = GetFormsToPrint(getAllForms);
            WinSkattMain.Instance.Print(forms, printToPaper);

            forms.Clear();
        }

        public void PrintSelectedForms()
        {
            PrintSelectedForms(true);
        }

        /// <summary>
        /// Prints the forms of the selected elements in the order GetSelectedElements gives them.
        /// </summary>
        public void PrintSelectedForms(bool printToPaper)
        {
            List<Form> forms = new List<Form>();
            List<TreeViewItem> listTreeViewItemForms = new List<TreeViewItem>();
            GetSelectedElements(TreeViewItem_Forms1, ref listTreeViewItemForms);

            for (int i = 0; i < listTreeViewItemForms.Count; i++)
            {
                forms.Add(P_BILAGEHANTERARE.GetElementObject(GetButton(listTreeViewItemForms[i])).Form);
            }

            WinSkattMain.Instance.Print(forms, printToPaper);

            forms.Clear();
        }

        #region Popup Menu
        /// <summary>
        /// The menu is rebuilt on every opening, so its entries follow the current selection and
        /// the form's current print mark and links.
        /// </summary>
        private void ContextMenuInitialize(object sender, ContextMenuEventArgs e)
        {
            CreatePopupMenuOnForm(sender as Button);
        }

        /// <summary>
        /// Fills the button's context menu. The "Mul_" entries appear only when the clicked element
        /// is selected and more than one element is; otherwise the single-form entries do. In both
        /// cases the print entry depends on the clicked form's print mark and the remove-link entry
        /// on whether it has a link. Each item's Name picks the case in HandleMenuItemPressed, and
        /// its Tag holds the button.
        /// </summary>
        private void CreatePopupMenuOnForm(Button button)
        {
            button.ContextMenu.Items.Clear();

            if (GetElementIsSelected((button.Parent as StackPanel).Parent as TreeViewItem) && GetNumberOfElementsSelected() > 1)
            {
                MenuItem m = new MenuItem();
                m.Name = "Goto";
                m.Header = "Gå till blankett";
                m.Tag = button;
                m.Click += new RoutedEventHandler(PopUpMenuClick);
                button.ContextMenu.Items.Add(m);

                // Mark versus unmark is decided by the clicked form alone, even when several are
                // selected.
                if (WinSkattMain.Instance.GetPrintForm(P_BILAGEHANTERARE.GetElementObject(button).Form.FormNo, P_BILAGEHANTERARE.GetElementObject(button).Form.EnclNoInternal))
                {
                    m = new MenuItem();
                    m.Name = "Mul_UnMarkPrint";
                    m.Header = "Markera dessa ej utskrift";
                    m.Tag = button;
                    m.Click += new RoutedEventHandler(PopUpMenuClick);
                    button.ContextMenu.Items.Add(m);
                }
                else
                {
                    m = new MenuItem();
                    m.Name = "Mul_MarkPrint";
                    m.Header = "Markera dessa utskrift";
                    m.Tag = button;
                    m.Click += new RoutedEventHandler(PopUpMenuClick);
                    button.ContextMenu.Items.Add(m);
                }

                m = new MenuItem();
                m.Name = "Mul_Print";
                m.Header = "Skriv ut markerade blanketter";
                m.Tag = button;
                m.Click += new RoutedEventHandler(PopUpMenuClick);
                button.ContextMenu.Items.Add(m);

                if (P_BILAGEHANTERARE.GetElementObject(button).Form.HasLink())
                {
                    m = new MenuItem();
                    m.Name = "Mul_RemoveLink";
                    m.Header = "Ta bort alla kopplingar från markerade blanketter";
                    m.Tag = button;
                    m.Click += new RoutedEventHandler(PopUpMenuClick);
                    button.ContextMenu.Items.Add(m);
                }
            }
            else
            {
                MenuItem m = new MenuItem();
                m.Name = "Goto";
                m.Header = "Gå till blankett";
                m.Tag = button;
                m.Click += new RoutedEventHandler(PopUpMenuClick);
                button.ContextMenu.Items.Add(m);

                if (WinSkattMain.Instance.GetPrintForm(P_BILAGEHANTERARE.GetElementObject(button).Form.FormNo, P_BILAGEHANTERARE.GetElementObject(button).Form.EnclNoInternal))
                {
                    m = new MenuItem();
                    m.Name = "UnMarkPrint";
                    m.Header = "Markera ej utskrift";
                    m.Tag = button;
                    m.Click += new RoutedEventHandler(PopUpMenuClick);
                    button.ContextMenu.Items.Add(m);
                }
                else
                {
                    m = new MenuItem();
                    m.Name = "MarkPrint";
                    m.Header = "Markera utskrift";
                    m.Tag = button;
                    m.Click += new RoutedEventHandler(PopUpMenuClick);
                    button.ContextMenu.Items.Add(m);
                }

                m = new MenuItem();
                m.Name = "Print";
                m.Header = "Skriv ut blankett";
                m.Tag = button;
                m.Click += new RoutedEventHandler(PopUpMenuClick);
                button.ContextMenu.Items.Add(m);

                if (P_BILAGEHANTERARE.GetElementObject(button).Form.HasLink())
                {
                    m = new MenuItem();
                    m.Name = "RemoveLink";
                    m.Header = "Ta bort alla kopplingar";
                    m.Tag = button;
                    m.Click += new RoutedEventHandler(PopUpMenuClick);
                    button.ContextMenu.Items.Add(m);
                }
            }
        }

        /// <summary>
        /// Routes a menu click by the item's Tag: a Button goes to the element overload, anything
        /// else is cast to Connection. UpdateCtrls then refreshes the page, and the event is marked
        /// handled so it goes no further.
        /// </summary>
        public void PopUpMenuClick(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi.Tag.GetType() == typeof(Button))
            {
                HandleMenuItemPressed(mi.Name, (Button)mi.Tag);
            }
            else
            {
                HandleMenuItemPressed(mi.Name, (Connection)mi.Tag);
            }

            UpdateCtrls();
            e.Handled = true;
        }

        /// <summary>
        /// Runs the menu action named by choice for the element's form. Actions that change forms
        /// take a GetCurrentForms snapshot before and after and record the pair as FORM_TREE_CHANGE
        /// against the active form; the batch ("Mul_") actions record one pair for all selected
        /// forms.
        /// </summary>
        public void HandleMenuItemPressed(string choice, Button button)
        {
            switch (choice)
            {
                case "MarkDone":
                    {

                        #region WinSkattEventManager.Action - FormTree_Change

                        object oldCurrentForms = GetCurrentForms();
                        (button.Tag as ElementObject).Form.Finished = true;

                        object newCurrentForms = GetCurrentForms();

                        WinSkattEventManager.WinSkattEventManager.Instance.Add(
                            WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo),
                            new CoreEventManager.Action(ActionType.FORM_TREE_CHANGE,
                                new FormTreeChange_Value(oldCurrentForms, newCurrentForms)));

                        #endregion //WinSkattEventManager.Action - FormTree_Change

                        InitializeMessages(button);

                        // Writes 1 to the field that FormNoToControlNo derives for this form
                        // number, for this form's MultNo, then updates the worksheet tab status;
                        // UnMarkDone writes 0 to the same field.
                        SetField(CoreMainForm.MainForm.FormNoToControlNo(P_BILAGEHANTERARE.GetElementObject(button).Form.FormNo, 1, 888), 1, P_BILAGEHANTERARE.GetElementObject(button).Form.MultNo,null);
                        WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(P_BILAGEHANTERARE.GetElementObject(button).Form);
                    }
                    break;

                case "UnMarkDone":
                    {
                        #region WinSkattEventManager.Action - FormTree_Change

                        object oldCurrentForms = GetCurrentForms();
                        P_BILAGEHANTERARE.GetElementObject(button).Form.Finished = false;

                        object newCurrentForms = GetCurrentForms();

                        WinSkattEventManager.WinSkattEventManager.Instance.Add(
                            WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo),
                            new CoreEventManager.Action(ActionType.FORM_TREE_CHANGE,
                                new FormTreeChange_Value(oldCurrentForms, newCurrentForms)));

                        #endregion //WinSkattEventManager.Action - FormTree_Change

                        InitializeMessages(button);

                        SetField(CoreMainForm.MainForm.FormNoToControlNo(P_BILAGEHANTERARE.GetElementObject(button).Form.FormNo, 1, 888), 0, P_BILAGEHANTERARE.GetElementObject(button).Form.MultNo, null);
                        WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(P_BILAGEHANTERARE.GetElementObject(button).Form);
                    }
                    break;

                case "MarkPrint":
                    {
                        #region WinSkattEventManager.Action - FormTree_Change

                        object oldCurrentForms = GetCurrentForms();
                        // The print mark is set by form number and internal enclosure number, not
                        // on the element.
                        WinSkattMain.Instance.SetPrintForm(P_BILAGEHANTERARE.GetElementObject(button).Form.FormNo, P_BILAGEHANTERARE.GetElementObject(button).Form.EnclNoInternal, true);

                        object newCurrentForms = GetCurrentForms();

                        WinSkattEventManager.WinSkattEventManager.Instance.Add(
                            WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo),
                            new CoreEventManager.Action(ActionType.FORM_TREE_CHANGE,
                                new FormTreeChange_Value(oldCurrentForms, newCurrentForms)));

                        #endregion //WinSkattEventManager.Action - FormTree_Change                     
                        
                        InitializeMessages(button);
                        UpdateContextPanels();
                    }
                    break;

                case "UnMarkPrint":
                    {
                        #region WinSkattEventManager.Action - FormTree_Change

                        object oldCurrentForms = GetCurrentForms();
                        WinSkattMain.Instance.SetPrintForm(P_BILAGEHANTERARE.GetElementObject(button).Form.FormNo, P_BILAGEHANTERARE.GetElementObject(button).Form.EnclNoInternal, false);

                        object newCurrentForms = GetCurrentForms();

                        WinSkattEventManager.WinSkattEventManager.Instance.Add(
                            WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo),
                            new CoreEventManager.Action(ActionType.FORM_TREE_CHANGE,
                                new FormTreeChange_Value(oldCurrentForms, newCurrentForms)));

                        #endregion //WinSkattEventManager.Action - FormTree_Change
                               
                        InitializeMessages(button);
                        UpdateContextPanels();
                    }
                    break;

                case "Goto":
                    {
                        WinSkattMain.Instance.ShowForm(P_BILAGEHANTERARE.GetElementObject(button).Form.FormNo, P_BILAGEHANTERARE.GetElementObject(button).Form.MultNo);
                    }
                    break;

                case "Del":
                    {
                        // Nothing happens unless the confirmation returns Ok.
                        if (QuickMessage.Show("Är du säker på att du vill ta bort blanketten?", "Är du säker på att du vill ta bort blanketten?", QuickMessage.Type.OKCancel) == QuickMessage.ReturnValue.Ok)
                        {
                            #region Memory handling
                            // Same snapshot and FORM_TREE_DELETE record as in
                            // DeleteSelectedElements, taken before the form is deleted.
                            Form form = P_BILAGEHANTERARE.GetElementObject(button).Form;
                            List<SavedPageOfForm> savedPages = new List<SavedPageOfForm>();
                            long pageNo = form.GetFirstPageNo();
                            while (pageNo != 0)
                            {

                                CoreFormModel.Page page = form.GetPage(pageNo);
                                SavedPageOfForm t = new SavedPageOfForm();
                                if (page != null)
                                {
                                    for (int j = 0; j < page.FieldList.Count; j++)
                                    {
                                        t.fields.Add(new Field(page.FieldList[j] as Field));
                                    }
                                }
                                t.pageNo = pageNo;
                                pageNo = form.GetNextPageNo(pageNo);
                                savedPages.Add(t);
                            }

                            FormTree_Object o = new FormTree_Object(
                                form.FormNo,
                                form.Finished,
                                form.Link,
                                form.MultNo,
                                form.EnclNoInternal,
                                form.EnclNoExternal,
                                WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal));

                            WinSkattEventManager.WinSkattEventManager.Instance.Add(
                                WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo),
                                new CoreEventManager.Action(ActionType.FORM_TREE_DELETE,
                                    new TreeDelete_Value(o, savedPages)));
                            #endregion Memory handling

                            #region TreeHandling
                            // The root's first element serves as the list in which the target
                            // index for the children is looked up.
                            TreeViewItem foretagItem = TreeViewItem_Forms1.Items[0] as TreeViewItem;
                                                        
                            WinSkattMain.Instance.DeleteForm(P_BILAGEHANTERARE.GetElementObject(button).Form.FormNo, P_BILAGEHANTERARE.GetElementObject(button).Form.MultNo, false);
                            WinSkattMain.Instance.DeleteTabItemToWorksheet(P_BILAGEHANTERARE.GetElementObject(button).Form.FormNo, P_BILAGEHANTERARE.GetElementObject(button).Form.MultNo, false);
                            // Each pass moves the children to the root; an IndexOf miss gives -1,
                            // which DisconnectChildren turns into 0.
                            while (((TreeViewItem)(button.Parent as StackPanel).Parent).Items.Count > 0)
                            {
                                DisconnectChildren((TreeViewItem)(button.Parent as StackPanel).Parent, foretagItem.Items.IndexOf(GetFirstParentOfItem((TreeViewItem)(button.Parent as StackPanel).Parent)));
                            }

                            RemoveElement((TreeViewItem)(button.Parent as StackPanel).Parent);

                            // Labels are renumbered after the deletion, and the layout pass comes
                            // before the lines are redrawn.
                            UpdateElementTextFaab(TreeViewItem_Forms1);
                            this.Canvas.UpdateLayout();
                            DestroyLines();
                            UpdateLines();
                            UpdateContextPanels();

                            #endregion TreelHandling
                        }
                    }
                    break;

                case "New":
                    {
                        // Only for form numbers that allow multiples: the new mult is the last one
                        // plus 1 (last 3 gives 4), takes over the clicked form's Link and is shown
                        // at once.
                        if (ApplicationInfo.FormInfo.IsMultiple(P_BILAGEHANTERARE.GetElementObject(button).Form.FormNo) == true)
                        {                              
                            long formNo = P_BILAGEHANTERARE.GetElementObject(button).Form.FormNo;

                            long lastMult = FormModel.GetLastMultNo(formNo);
                            long nextMult = lastMult + 1;

                            Form newForm = WinSkattMain.Instance.CreateForm(formNo, nextMult);
                            newForm.Link = P_BILAGEHANTERARE.GetElementObject(button).Form.Link;
                            WinSkattMain.Instance.ShowForm(formNo, nextMult);                            
                        }
                    }
                    break;

                case "RemoveLink":
                    {
                        #region Memory handling

                        object oldCurrentForms = GetCurrentForms();

                        TreeViewItem foretagItem = TreeViewItem_Forms1.Items[0] as TreeViewItem;
                        // The element is moved and a change recorded only when RemoveLinkOfForm
                        // reports that a link was removed.
                        bool removed = RemoveLinkOfForm(P_BILAGEHANTERARE.GetElementObject(button).Form, false);

                        if (removed)
                        {
                            DisconnectChild((TreeViewItem)(button.Parent as StackPanel).Parent, foretagItem.Items.IndexOf(GetFirstParentOfItem((TreeViewItem)(button.Parent as StackPanel).Parent)));

                            object newCurrentForms = GetCurrentForms();

                            WinSkattEventManager.WinSkattEventManager.Instance.Add(
                                WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo),
                                new CoreEventManager.Action(ActionType.FORM_TREE_CHANGE,
                                    new FormTreeChange_Value(oldCurrentForms, newCurrentForms)));

                            this.Canvas.UpdateLayout();

                            DestroyLines();
                            UpdateLines();

                        }
                        #endregion Memory handling
                    }
                    break;

                case "Print":
                    {
                        List<Form> forms = new List<Form>();
                        forms.Add(P_BILAGEHANTERARE.GetElementObject(button).Form);
                        // Sends only the clicked form, to paper.
                        WinSkattMain.Instance.Print(forms, true);

                        forms.Clear();
                    }
                    break;

                case "Mul_MarkDone":
                    {
                        #region WinSkattEventManager.Action - FormTree_Change
                        
                        object oldCurrentForms = GetCurrentForms();

                        List<TreeViewItem> listTreeViewItemForms = new List<TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref listTreeViewItemForms);

                        // Each selected form is marked finished, its field set to 1 and its tab
                        // status updated inside the single before-and-after pair.
                        for (int i = 0; i < listTreeViewItemForms.Count; i++)
                        {
                            Button btn = GetButton(listTreeViewItemForms[i]);
                            P_BILAGEHANTERARE.GetElementObject(btn).Form.Finished = true;
                            InitializeMessages(btn);

                            SetField(CoreMainForm.MainForm.FormNoToControlNo(P_BILAGEHANTERARE.GetElementObject(btn).Form.FormNo, 1, 888), 1, P_BILAGEHANTERARE.GetElementObject(btn).Form.MultNo, null);
                            WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(P_BILAGEHANTERARE.GetElementObject(btn).Form);
                        }

                        listTreeViewItemForms.Clear();

                        object newCurrentForms = GetCurrentForms();

                        WinSkattEventManager.WinSkattEventManager.Instance.Add(
                            WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo),
                            new CoreEventManager.Action(ActionType.FORM_TREE_CHANGE,
                                new FormTreeChange_Value(oldCurrentForms, newCurrentForms)));

                        #endregion //WinSkattEventManager.Action - FormTree_Change                                                   
                    }
                    break;

                case "Mul_UnMarkDone":
                    {
                        #region WinSkattEventManager.Action - FormTree_Change

                        object oldCurrentForms = GetCurrentForms();

                        List<TreeViewItem> listTreeViewItemForms = new List<TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref listTreeViewItemForms);

                        for (int i = 0; i < listTreeViewItemForms.Count; i++)
                        {
                            Button btn = GetButton(listTreeViewItemForms[i]);
                            P_BILAGEHANTERARE.GetElementObject(btn).Form.Finished = false;
                            InitializeMessages(btn);

                            SetField(CoreMainForm.MainForm.FormNoToControlNo(P_BILAGEHANTERARE.GetElementObject(btn).Form.FormNo, 1, 888), 0, P_BILAGEHANTERARE.GetElementObject(btn).Form.MultNo, null);
                            WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(P_BILAGEHANTERARE.GetElementObject(btn).Form);
                        }

                        listTreeViewItemForms.Clear();

                        object newCurrentForms = GetCurrentForms();

                        WinSkattEventManager.WinSkattEventManager.Instance.Add(
                            WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo),
                            new CoreEventManager.Action(ActionType.FORM_TREE_CHANGE,
                                new FormTreeChange_Value(oldCurrentForms, newCurrentForms)));

                        #endregion //WinSkattEventManager.Action - FormTree_Change                        
                    }
                    break;

                case "Mul_MarkPrint":
                    {
                        #region WinSkattEventManager.Action - FormTree_Change

                        object oldCurrentForms = GetCurrentForms();

                        List<TreeViewItem> listTreeViewItemForms = new List<TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref listTreeViewItemForms);

                        for (int i = 0; i < listTreeViewItemForms.Count; i++)
                        {                            
                            WinSkattMain.Instance.SetPrintForm(P_BILAGEHANTERARE.GetElementObject(GetButton(listTreeViewItemForms[i])).Form.FormNo, P_BILAGEHANTERARE.GetElementObject(GetButton(listTreeViewItemForms[i])).Form.EnclNoInternal, true);
                            InitializeMessages(GetButton(listTreeViewItemForms[i]));                            
                        }

                        listTreeViewItemForms.Clear();

                        object newCurrentForms = GetCurrentForms();

                        WinSkattEventManager.WinSkattEventManager.Instance.Add(
                            WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo),
                            new CoreEventManager.Action(ActionType.FORM_TREE_CHANGE,
                                new FormTreeChange_Value(oldCurrentForms, newCurrentForms)));

                        #endregion //WinSkattEventManager.Action - FormTree_Change

                        UpdateContextPanels();
                    }
                    break;

                case "Mul_UnMarkPrint":
                    {
                        #region WinSkattEventManager.Action - FormTree_Change

                        object oldCurrentForms = GetCurrentForms();

                        List<TreeViewItem> listTreeViewItemForms = new List<TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref listTreeViewItemForms);

                        for (int i = 0; i < listTreeViewItemForms.Count; i++)
                        {
                            WinSkattMain.Instance.SetPrintForm(P_BILAGEHANTERARE.GetElementObject(GetButton(listTreeViewItemForms[i])).Form.FormNo, P_BILAGEHANTERARE.GetElementObject(GetButton(listTreeViewItemForms[i])).Form.EnclNoInternal, false);
                            InitializeMessages(GetButton(listTreeViewItemForms[i]));                            
                        }

                        listTreeViewItemForms.Clear();

                        object newCurrentForms = GetCurrentForms();

                        WinSkattEventManager.WinSkattEventManager.Instance.Add(
                            WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo),
                            new CoreEventManager.Action(ActionType.FORM_TREE_CHANGE,
                                new FormTreeChange_Value(oldCurrentForms, newCurrentForms)));

                        #endregion //WinSkattEventManager.Action - FormTree_Change

                        UpdateContextPanels();
                    }
                    break;

                case "Mul_Del":
                    {
                        if (QuickMessage.Show("Är du säker på att du vill ta bort de markerade blanketterna?", "Är du säker på att du vill ta bort de markerade blanketterna?", QuickMessage.Type.OKCancel) == QuickMessage.ReturnValue.Ok)
                        {
                            #region Memory
                            // Confirmation first, then DeleteSelectedElements, which records each
                            // deleted form on its own.
                            DeleteSelectedElements();
                            #endregion Memory
                        }
                    }
                    break;

                case "Mul_RemoveLink":
                    {
                        #region Memory handling

                        object oldCurrentForms = GetCurrentForms();

                        List<TreeViewItem> items = new List<TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref items);
                        bool changed = false;
                        for (int i = 0; i < items.Count; i++)
                        {
                            // Each selected form whose link is removed is moved to the root; a
                            // record is made only if at least one changed.
                            bool removed = RemoveLinkOfForm(P_BILAGEHANTERARE.GetElementObject(GetButton(items[i])).Form, false);

                            if (removed == true)
                            {
                                changed = true;
                                DisconnectChild(items[i], items[i].Items.IndexOf(GetFirstParentOfItem(items[i])));
                            }
                        }

                        items.Clear();
                        if (changed)
                        {
                            this.Canvas.UpdateLayout();

                            DestroyLines();
                            UpdateLines();

                            object newCurrentForms = GetCurrentForms();

                            WinSkattEventManager.WinSkattEventManager.Instance.Add(
                                WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo),
                                new CoreEventManager.Action(ActionType.FORM_TREE_CHANGE,
                                    new FormTreeChange_Value(oldCurrentForms, newCurrentForms)));
                        }
                        #endregion Memory handling
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles the "Koppla" choice: the dragged button's form loses all links and is linked to
        /// the form given by the connection's form and mult numbers, and its element is moved to
        /// index 0 under the root. Links, messages, layout, lines and order are then refreshed,
        /// layout before lines.
        /// </summary>
        public void HandleMenuItemPressed(string choice, Connection con)
        {
            if (choice == "Koppla")
            {
                Form child = P_BILAGEHANTERARE.GetElementObject(con.button).Form;
                child.RemoveAllLinks();

                Form parent = WinSkattMain.Instance.FormModel.GetForm(con.formNo, con.multNo);
                child.AddLink(parent);

                P_BILAGEHANTERARE.MoveElement(0, ((TreeViewItem)(con.button.Parent as StackPanel).Parent), TreeViewItem_Forms1);
                UpdateConnections(TreeViewItem_Forms1);

                UpdateMessages(TreeViewItem_Forms1);
                this.Canvas.UpdateLayout();
                DestroyLines();
                UpdateLines();
                SortByIndex(TreeViewItem_Forms1);
            }
        }

        #endregion Popup Menu

        #region Event handling
        /// <summary>
        /// Selection on click. The clicked form's main-form and multiple flags are kept for the
        /// context panel. Ctrl toggles the element; Shift selects only the range from the last
        /// clicked element, and does nothing to the selection if there is none; a plain click
        /// selects only this element. Ctrl is tested first, so Ctrl+Shift toggles.
        /// </summary>
        public void Element_Click(object sender, RoutedEventArgs e)
        {
            MainForm = ApplicationInfo.FormInfo.IsMainForm(((ElementObject)((sender as Button).Tag)).Form.FormNo);
            IsMultiple = ApplicationInfo.FormInfo.IsMultiple(((ElementObject)((sender as Button).Tag)).Form.FormNo);
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (GetElementIsSelected(P_BILAGEHANTERARE.GetTreeViewItem(sender)))
                {
                    SetElementSelected(P_BILAGEHANTERARE.GetTreeViewItem(sender), false);
                }
                else
                {
                    SetElementSelected(P_BILAGEHANTERARE.GetTreeViewItem(sender), true);
                }
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                if (LastClickedElement != null)
                {
                    ClearAllSelectedElements(TreeViewItem_Forms1);
                    SetElementsSelected(LastClickedElement, P_BILAGEHANTERARE.GetTreeViewItem(sender));
                }
            }
            else
            {
                ClearAllSelectedElements(TreeViewItem_Forms1);
                SetElementSelected(P_BILAGEHANTERARE.GetTreeViewItem(sender), true);
            }

            // Kept even after a toggle, so the next Shift-click starts its range here.
            LastClickedElement = P_BILAGEHANTERARE.GetTreeViewItem(sender);
            UpdateContextPanels();
        }

        /// <summary>
        /// Attached to the main window's preview event, so a right button press anywhere in the
        /// window ends a drag; before the page is built it returns.
        /// </summary>
        private void DragWasInterrupted_RightClick(object sender, MouseButtonEventArgs e)
        {
            if (initialized == false)
              {
                  return;
              }

              InterruptDrag();
        }

        /// <summary>
        /// A change of keyboard focus within the main window also ends a drag, guarded the same
        /// way.
        /// </summary>
        private void DragWasInterrupted(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (initialized == false)
            {
                return;
            }

            InterruptDrag();
        }

        /// <summary>
        /// Removes the ghosts and forgets the drop target without moving elements or recording
        /// anything.
        /// </summary>
        private void InterruptDrag()
        {
            for (int i = 0; i < DragElements.Count; i++)
            {
                this.Canvas.Children.Remove(DragElements[i].stackPanel);
            }

            Dragging = false;
            DragElements.Clear();
            this.Canvas.UpdateLayout();

            LastValidDraggingElement = null;
        }

        /// <summary>
        /// If the pressed element is selected, every selected element gets a ghost; otherwise only
        /// the pressed one does. Offsets are measured from CurrentDragButton, so the ghosts keep
        /// their layout.
        /// </summary>
        private void SetupDragElements(object sender, MouseEventArgs e)
        {
            if (P_BILAGEHANTERARE.GetElementIsSelected((CurrentDragButton.Parent as StackPanel).Parent as TreeViewItem))
            {
                List<TreeViewItem> list = new List<TreeViewItem>();
                GetSelectedElements(TreeViewItem_Forms1, ref list);
                for (int i = 0; i < list.Count; i++)
                {
                    Button button = GetButton(list[i]);
                    CreateNewDragElement(button, e);
                }

                list.Clear();
            }
            else
            {
                CreateNewDragElement(CurrentDragButton, e);
            }

            this.Canvas.UpdateLayout();
        }

        /// <summary>
        /// Handles mouse movement: stores the position relative to the active tab control (read by
        /// Update_Rendering) and to the page canvas, creates the ghosts once the pointer leaves the
        /// pressed button, moves them afterwards and updates the cursor.
        /// </summary>
        public void UpdateDrag(object sender, MouseEventArgs e)
        {
            LastMousePosition = e.GetPosition(WinSkattMain.Instance.GetActiveTabCtrl());
            LastMousePosition2 = e.GetPosition(this.Canvas);

            if (Dragging == false)
            {
                // Outside a drag the autoscroll clock is reset, so the first drag frame does not
                // count the idle time.
                deltaTimeHelper = System.DateTime.Now;
                return;
            }

            if (DragElements.Count == 0)
            {
                Point currentp = e.GetPosition(this.Canvas);
                Point btnp = CurrentDragButton.TransformToAncestor(this.Canvas).Transform(new System.Windows.Point(0, 0));
                // Ghosts appear only when the pointer is outside the pressed button's bounds, so a
                // press that stays on the button does not start a visible drag; after they are
                // created the same call reaches the cursor update below.
                if (btnp.X > currentp.X ||
                    btnp.X + CurrentDragButton.ActualWidth < currentp.X ||
                    btnp.Y > currentp.Y ||
                    btnp.Y + CurrentDragButton.ActualHeight < currentp.Y)
                {
                    SetupDragElements(sender, e);                    
                }
            }
            else
            {
                for (int i = 0; i < DragElements.Count; i++)
                {
                    Canvas.SetLeft(DragElements[i].stackPanel, e.GetPosition(this.Canvas).X + StartDragMousePosition.X + DragElements[i].offset.X);
                    Canvas.SetTop(DragElements[i].stackPanel, e.GetPosition(this.Canvas).Y + StartDragMousePosition.Y + DragElements[i].offset.Y);
                }


                // With CanDropToSort false the ghosts move but the cursor is not updated.
                if (CanDropToSort == false)
                {
                    return;
                }
            }

            if (Dragging == true && DragElements.Count > 0)
            {
                Point cursorPos = e.GetPosition(this.Canvas);
                UpdateDragCursor(cursorPos);
            }
        }  

        /// <summary>
        /// Drops the ghosts. If a drop target is set, each dragged element that GetCanBeChild
        /// accepts is moved under it and relinked to the target's form, and that form's template
        /// worksheet is preprocessed and summed. A change is recorded only if an element moved.
        /// sender and e are not read, so GoToForm calls it with nulls.
        /// </summary>
        private void EndDrag(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);
            // A press that never created ghosts only ends the drag state.
            if (DragElements.Count == 0)
            {
                Dragging = false;
                return;
            }

            bool addToEventManager = false;

            #region WinSkattEventManager.Action - FormTree_Change

            object oldCurrentForms = GetCurrentForms();

            if (Dragging == true && DragElements.Count > 0 && LastValidDraggingElement != null)
            {
                for (int i = 0; i < DragElements.Count; i++)
                {
                    if (GetCanBeChild((DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem, LastValidDraggingElement))
                    {
                        P_BILAGEHANTERARE.MoveElement(0, (DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem, LastValidDraggingElement);
                        // Old links are cleared before the new one is added, so the element ends
                        // with the target as its only link.
                        P_BILAGEHANTERARE.GetElementObject(GetButton((DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem)).Form.RemoveAllLinks();

                        if (((Button)(LastValidDraggingElement.Header as StackPanel).Children[0]).Tag.GetType() == typeof(ElementObject))
                        {
                            Form f = ((ElementObject)(((Button)(LastValidDraggingElement.Header as StackPanel).Children[0]).Tag)).Form;
                            P_BILAGEHANTERARE.GetElementObject(GetButton((DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem)).Form.AddLink(f);

                            WinSkattFormWorksheet tmp = (WinSkattFormWorksheet)WinSkattMain.Instance.CreateTemplateForm(f.GetFirstPageNo(),f.MultNo);
                            tmp.FarPreProcessForm();
                            tmp.FarSumAll();
                        }

                        addToEventManager = true;
                    }
                }
            }

            for (int i = 0; i < DragElements.Count; i++)
            {
                InitializeMessages(GetButton((DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem));
                this.Canvas.Children.Remove(DragElements[i].stackPanel);
            }

            if (addToEventManager == true)
            {
                object newCurrentForms = GetCurrentForms();
                WinSkattEventManager.WinSkattEventManager.Instance.Add(
                    WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo),
                    new CoreEventManager.Action(ActionType.FORM_TREE_CHANGE,
                        new FormTreeChange_Value(oldCurrentForms, newCurrentForms)));
            }
            else
            {
                (oldCurrentForms as List<FormTree_Object>).Clear();
            }

            // Refresh order: layout, links, messages, then lines rebuilt and sorting, and the
            // ghost list is emptied last.
            Dragging = false;
            this.Canvas.UpdateLayout();
            UpdateConnections(TreeViewItem_Forms1);
            LastValidDraggingElement = null;
            UpdateMessages(TreeViewItem_Forms1);
            DestroyLines();
            UpdateLines();
            SortByIndex(TreeViewItem_Forms1);     
            DragElements.Clear();

            #endregion //WinSkattEventManager.Action - FormTree_Change
        }            

        /// <summary>
        /// A press outside the root element clears the selection; the panel is refreshed either
        /// way.
        /// </summary>
        public void MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (TreeViewItem_Forms1.IsMouseOver == false)
            {
                ClearAllSelectedElements(TreeViewItem_Forms1);
            }

            UpdateContextPanels();
        }

        /// <summary>
        /// LayoutUpdated fires on every layout pass, so lines are rebuilt only when the page is
        /// built and NeedLineUpdate is set, and the flag is then cleared.
        /// </summary>
        public void TreeViewLayoutUpdated(object sender, System.EventArgs e)
        {
            if (initialized == true && NeedLineUpdate == true)
            {
                DestroyLines();
                UpdateLines();
                NeedLineUpdate = false;
            }
        }

        /// <summary>
        /// Autoscrolls during a drag from the last pointer position relative to the active tab
        /// control; (-1, -1) or no ghosts means no scrolling. Speed is scrollSpeed times the
        /// seconds since the last frame times a factor for depth into a 75-unit edge zone.
        /// </summary>
        private void Update_Rendering(object sender, EventArgs e)
        {
            if (LastMousePosition.X == -1 && LastMousePosition.Y == -1 || DragElements.Count == 0)
            {
                deltaTimeHelper = System.DateTime.Now;
                return;
            }

            System.DateTime t = System.DateTime.Now;
            double deltaTime = (t - deltaTimeHelper).TotalSeconds;
            double stepY = LastMousePosition.Y;
            // Top zone: Y 15 gives factor 1 - 15/75 = 0.8, scrolling up; a negative Y gives a
            // factor above 1.
            if (stepY < 75)
            {
                stepY = (1 - (stepY / 75.0));
                MainScreen_Scroller.ScrollToVerticalOffset(MainScreen_Scroller.VerticalOffset - scrollSpeed * deltaTime * stepY);
            }

            // Bottom zone: with tab height 600, Y 570 gives (645 - 600) / 75 = 0.6, scrolling
            // down.
            stepY = LastMousePosition.Y + 75;
            if (stepY > WinSkattMain.Instance.GetActiveTabCtrl().ActualHeight)
            {
                stepY = ((stepY - WinSkattMain.Instance.GetActiveTabCtrl().ActualHeight) / 75.0);
                MainScreen_Scroller.ScrollToVerticalOffset(MainScreen_Scroller.VerticalOffset + scrollSpeed * deltaTime * stepY);
            }

            // The clock advances only when time has passed, so frames with the same clock value
            // add up into the next nonzero step.
            if (deltaTime != 0)
            {
                deltaTimeHelper = t;
            }
        }

        /// <summary>
        /// Wheel input over the tree goes to the same scrolling as the page.
        /// </summary>
        private void TreeView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MainScreen_Scroller_PreviewMouseWheel(sender, e);
        }

        private void MainScreen_Scroller_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {            
            // One notch of 120 moves the offset by 30; a positive Delta scrolls up.
            MainScreen_Scroller.ScrollToVerticalOffset(MainScreen_Scroller.VerticalOffset - (e.Delta * 0.25));            
        }

        /// <summary>
        /// Double-click opens the form's company: a pending drag is ended, the list entry with the
        /// form's MultNo becomes the active company (a later match wins), its menu choices are set
        /// up and form 772 with that MultNo is shown.
        /// </summary>
        private void GoToForm(object sender, MouseButtonEventArgs e)
        {            
            Button button = sender as Button;
            if (button == null)
            {
                return;
            }
            EndDrag(null, null);

            Form theForm = GetElementObject(button).Form;
            ForetagFAAB foretag = null;

            for (int i = 0; i < WinSkattMain.Instance.ForetagListFAAB.Count; i++)
            {
                ForetagFAAB foretagstmp = WinSkattMain.Instance.ForetagListFAAB[i];
                if (foretagstmp.MultNo == theForm.MultNo)
                {
                    foretag = foretagstmp;
                }
                // Every entry's flag is cleared during the search, including when no entry matches
                // and the method then returns.
                foretagstmp.IsActiveftg = false;
            }

            if (foretag == null)
            {
                return;
            }

            foretag.IsActiveftg = true;
            WinSkattMain.Instance.ActiveForetagFAAB = foretag;
            WinSkatt.WinSkattMainWindow.InitFaabMenuChoices(WinSkattMain.Instance.ActiveForetagFAAB);

            WinSkattMain.Instance.ShowForm(772, theForm.MultNo);
        }
        #endregion

        #endregion
    }
}
