/*
 * Shows a tree of form elements in a WPF TreeView, one root child per entry in depaer, with
 * connector lines, selection, drag-and-drop linking, context menus, and delete and print actions.
 * Every visual it needs is held in static fields. PreProcessForm fills them on its first run and
 * builds the tree. Later runs reconcile the existing tree with depaer. Both paths then reattach
 * handlers, sort, resize the canvas and redraw the lines, in that order. PostProcessForm saves the
 * scroll position. ResetPage3 tears the static state down so the next PreProcessForm starts again
 * from scratch. Tree changes are recorded as before-and-after snapshots with the event manager.
 */
#pragma warning disable 1591

namespace Forms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Input;
    using System.Windows.Shapes;
    using Microsoft.Win32;

    using CoreSharedResources.Dialogs;
    using CoreDataBase;
    using FormModel = CoreFormModel.FormModel;
    using Form = CoreFormModel.Form;
    using static CoreInfo.ApplicationInfo;

    public class P_BILAGEHANTERARE_3 : P_BILAGEHANTERARE
    {
        /// <summary>
        /// Shared by every instance of the page. It is false until the first PreProcessForm has
        /// found the controls and built the tree, and ResetPage3 sets it back to false. Event
        /// handlers and PostProcessForm check it so they do nothing while the static references are
        /// unset.
        /// </summary>
        public static bool initialized = false;

        /// <summary>
        /// Holds the scroll position across visits. PostProcessForm stores it, PreProcessForm
        /// scrolls back to it, and ResetPage3 returns it to 0.
        /// </summary>
        public static double startupVerticalOffset = 0.0;
        /// <summary>
        /// The ScrollViewer four levels above the page canvas, found by walking parents in
        /// PreProcessForm. Both mouse-wheel scrolling and drag auto-scroll move it.
        /// </summary>
        public static System.Windows.Controls.ScrollViewer MainScreen_Scroller;
        /// <summary>
        /// Looked up by the name "MyTreeView". Its item 0 is the line canvas and its item 1 is the
        /// forms root.
        /// </summary>
        public static System.Windows.Controls.TreeView TreeView1;
        /// <summary>
        /// Root item of the tree; every form element is a descendant of it. Its Header is a Button
        /// directly, unlike form elements, whose Header is a StackPanel that holds a Button.
        /// </summary>
        public static System.Windows.Controls.TreeViewItem TreeViewItem_Forms1;
        /// <summary>
        /// Template item taken from the root's first child. It is removed from the tree at start-up
        /// but kept here so CreateNewElement and CreateNewDragElement can copy its header layout.
        /// </summary>
        public static System.Windows.Controls.TreeViewItem TreeViewItem_DefaultElement;
        /// <summary>
        /// The canvas that sits as TreeView1's first item; every connector Path is added to and
        /// removed from its children.
        /// </summary>
        public static System.Windows.Controls.Canvas LineCanvas1;
        /// <summary>
        /// Template connector shape. It is taken off the page canvas at start-up, and CreateNewLine
        /// copies its geometry and stroke settings.
        /// </summary>
        public static System.Windows.Shapes.Path Path_DefaultElement;
        /// <summary>
        /// The canvas that holds the page's Viewbox. UpdateCanvasHeight sets its height together
        /// with the page Canvas.
        /// </summary>
        public static System.Windows.Controls.Canvas MainScreen_Canvas;

        /// <summary>
        /// Only passes the page and multiple numbers to the base constructor. All shared state
        /// lives in the static fields, so creating another instance does not rebuild the tree.
        /// </summary>
        public P_BILAGEHANTERARE_3(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Prepares the page each time it is shown and always returns 0. On the first call it
        /// locates the controls and builds the tree; on later calls it reconciles the tree. Both
        /// paths then scroll, rewire, sort, size and redraw, in that order.
        /// </summary>
        public override int PreProcessForm()
        {
            // The base preparation runs before any of the tree work below.
            base.PreProcessForm();

            // The first-time path. It runs after start-up and again after ResetPage3 has cleared
            // the flag.
            if (!initialized)
            {
                // The walk up the parents assumes a fixed nesting: ContentControl, then Canvas,
                // then Viewbox, then ScrollViewer. Each step uses an as cast, so a different
                // nesting gives null and the next member access throws.
                System.Windows.Controls.ContentControl cControl = Canvas.TemplatedParent as System.Windows.Controls.ContentControl;
                System.Windows.Controls.Canvas canvas = cControl.Parent as System.Windows.Controls.Canvas;
                System.Windows.Controls.Viewbox viewbox = canvas.Parent as System.Windows.Controls.Viewbox;
                MainScreen_Scroller = viewbox.Parent as System.Windows.Controls.ScrollViewer;
                // Anchors the Viewbox to the top-left so the content stays pinned there when the
                // scroller is larger.
                viewbox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                viewbox.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                MainScreen_Canvas = canvas;
                // FindName searches the name scope of the page canvas, so these two names must be
                // declared in that scope.
                TreeView1 = Canvas.FindName("MyTreeView") as System.Windows.Controls.TreeView;
                Path_DefaultElement = Canvas.FindName("DefaultPath") as System.Windows.Shapes.Path;
                // Relies on the item order in the tree markup: index 0 is the line canvas and
                // index 1 is the forms root, whose first child is the element template.
                LineCanvas1 = TreeView1.Items[0] as System.Windows.Controls.Canvas;
                TreeViewItem_Forms1 = TreeView1.Items[1] as System.Windows.Controls.TreeViewItem;
                TreeViewItem_DefaultElement = TreeViewItem_Forms1.Items[0] as System.Windows.Controls.TreeViewItem;
                // The template leaves the visible tree but stays in TreeViewItem_DefaultElement so
                // new elements can copy its styling.
                RemoveElement(TreeViewItem_DefaultElement);

                // The template path is also taken off the canvas so it is never drawn itself.
                // CreateNewLine still reads its properties.
                Canvas.Children.Remove(Path_DefaultElement);
                SetImages();

                // When the main application instance reports rendering tier 0, a solid background
                // replaces the gradient brush built from markup in the else branch.
                if (WinSkattMainClass.WinSkattMain.Instance.RenderingTier == 0)
                {
                    MainScreen_Scroller.Background = new SolidColorBrush(Colors.WhiteSmoke);
                }
                else
                {
                    // The gradient runs vertically, from fully transparent at the top (offset 0)
                    // to a partly transparent tint at the bottom (offset 1).
                    MainScreen_Scroller.Background = GetLinearGradientBrushFromString("<LinearGradientBrush EndPoint=\"0.5,1\" StartPoint=\"0.5,0\"><GradientStop Color=\"#CCD0D0FF\" Offset=\"1\"/><GradientStop Color=\"#00000000\" Offset=\"0\"/></LinearGradientBrush>");
                }

                // Builds one element per depaer entry under the root. The sorting and line drawing
                // below then order and connect them.
                CreateTreeFromForms();

                // Set only after the tree is built, so later calls take the reconcile branch.
                initialized = true;
            }
            else
            {
                // On later visits, elements for new depaer entries are added and elements whose
                // text no longer matches any entry are removed. Their message state is then
                // refreshed and all selection is cleared.
                UpdateTree();
                UpdateMessages(TreeViewItem_Forms1);
                ClearAllSelectedElements(TreeViewItem_Forms1);
            }

            // Restores the offset PostProcessForm saved when the page was last left; after a reset
            // it is 0.
            MainScreen_Scroller.ScrollToVerticalOffset(startupVerticalOffset);
            MainScreen_Scroller.UpdateLayout();

            // Removal comes first so handlers are not attached twice. Delegates compare equal by
            // method and target, so -= removes only subscriptions this same object made earlier.
            RemoveEvents();
            AddEvents();

            // Sorts every level of the tree alphabetically by button text. It also sets
            // CanDropToSort, which UpdateDrag checks.
            SortByDepa(TreeViewItem_Forms1);

            // A layout pass must run before UpdateCanvasHeight and UpdateLines. Both read
            // ActualHeight and TransformToAncestor positions, which are stale until layout has
            // run.
            Canvas.UpdateLayout();
            UpdateCanvasHeight();

            // The old connector paths are removed before new ones are drawn; without this, lines
            // from earlier layouts would pile up on the line canvas.
            DestroyLines();
            UpdateLines();
            // Refreshes the ribbon buttons and label for the current selection, which is empty
            // after the reconcile branch cleared it.
            UpdateContextPanels();

            return 0;
        }

        /// <summary>
        /// Saves page state when the page is left. It always returns 0.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();

            // Before the first PreProcessForm, or after ResetPage3, the statics are null and there
            // is nothing to save.
            if (!initialized)
            {
                return 0;
            }

            // Read here so that the next PreProcessForm can scroll back to the same place.
            startupVerticalOffset = MainScreen_Scroller.VerticalOffset;

            WriteToRegristry();
            SetOldWorksheetAppearance();
            // Drops any drag ghosts left in the list. The shapes themselves stay on the canvas
            // until InterruptDrag or EndDrag removes them.
            DragElements.Clear();

            return 0;
        }

        // val anvandare gjort i en kontroll
        public override int ProcessControl(System.Int64 controlNo)
        {
            // Only the base handling runs for a chosen control; this page adds nothing of its own
            // and always returns 0.
            base.ProcessControl(controlNo);

            return 0;
        }

        /// <summary>
        /// Tears down the shared tree state so the next PreProcessForm rebuilds everything. It
        /// returns at once if the page was never set up.
        /// </summary>
        public static void ResetPage3()
        {
            if (!initialized) { return; }

            // If the active form has number 1 and an active page object exists, that page's
            // PostProcessForm runs first. This saves the scroll offset and the other state before
            // the references are cleared below.
            if (GeneralFormsInit.P_BILAGEHANTERARE_3_Init.GetActiveForm() != null && WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null &&
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == 1)
            {
                GeneralFormsInit.P_BILAGEHANTERARE_3_Init.GetActiveForm().PostProcessForm();
            }

            // Cleared before the teardown, so handlers that check initialized do nothing while the
            // items are being removed.
            initialized = false;
            // Remove all items manually to remove events
            TreeViewItem_Forms1.Items.Clear();
            // Clears the line canvas and the root out of the tree view; both were its items.
            TreeView1.Items.Clear();

            // The template item is no longer in the tree, so its own children are cleared
            // separately.
            TreeViewItem_DefaultElement.Items.Clear();

            TreeView1 = null;
            TreeViewItem_Forms1 = null;
            TreeViewItem_DefaultElement = null;
            Path_DefaultElement = null;
            MainScreen_Scroller = null;

            // DestroyLines reads LineCanvas1, so it must run before that field is set to null
            // below.
            DestroyLines();
            LineCanvas1 = null;
            MainScreen_Canvas = null;

            // After a reset the next visit starts scrolled to the top.
            startupVerticalOffset = 0.0;
        }

        /// <summary>
        /// Tells whether the current selection may be deleted. It is false only when exactly one
        /// element is selected and its form is a main form. With no selection, or several selected,
        /// it is true.
        /// </summary>
        public bool CanRemove()
        {
            if (GetNumberOfElementsSelected() == 1)
            {
                List<System.Windows.Controls.TreeViewItem> elements = new List<System.Windows.Controls.TreeViewItem>();
                // Fills elements with the selected items; the count check above guarantees that
                // index 0 exists.
                GetSelectedElements(TreeViewItem_Forms1, ref elements);

                if (CoreInfo.ApplicationInfo.FormInfo.IsMainForm(GetElementObject(GetButton(elements[0])).Form.FormNo))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Decides whether a dragged element may be dropped onto a target. The answer depends only
        /// on whether possibleParent is the root forms item: true for the root and false for every
        /// other item.
        /// </summary>
        private bool GetCanBeChild(System.Windows.Controls.TreeViewItem possibleChild, System.Windows.Controls.TreeViewItem possibleParent)
        {
            // The forms of both items are looked up before the test, so GetElementObject and
            // GetButton must accept both items.
            Form child = GetElementObject(GetButton(possibleChild)).Form;
            Form parent = GetElementObject(GetButton(possibleParent)).Form;

            if (TreeViewItem_Forms1 == possibleParent)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Walks every descendant of the given item depth-first and recomputes the displayed name
        /// of each one.
        /// </summary>
        private void UpdateElementTextVardePapper(System.Windows.Controls.TreeViewItem treeView)
        {
            for (int i = 0; i < treeView.Items.Count; i++)
            {
                System.Windows.Controls.TreeViewItem treeViewItem = (System.Windows.Controls.TreeViewItem)treeView.Items[i];

                UpdateTextOnElements(treeViewItem);


                if (treeViewItem.Items.Count > 0)
                {
                    // Recurses only into items that have children, so leaves end the descent.
                    UpdateElementTextVardePapper(treeViewItem);
                }
            }
        }

        /// <summary>
        /// Rebuilds an element's label from its form's visual name plus its 1-based position among
        /// that form's multiples. It then resizes the element to fit the new text.
        /// </summary>
        private void UpdateTextOnElements(System.Windows.Controls.TreeViewItem element)
        {
            CoreFormModel.Form form = GetElementObject(GetButton(element)).Form;
            string name = CoreInfo.ApplicationInfo.FormInfo.GetVisualFormName
                        (CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(form.FormNo));


            long multNr = 0;

            // Walks the chain of multiple numbers until form.MultNo is reached, counting
            // positions. Example: chain 3, 5, 9 and MultNo 5 gives multNr 2. If MultNo is absent,
            // multNr ends as the chain length; an empty chain (first number 0) gives 0.
            long temp = FormModel.GetFirstMultNo(form.FormNo);
            while (temp != 0)
            {
                multNr++;
                if (temp == form.MultNo)
                {
                    break;
                }
                temp = FormModel.GetNextMultNo(form.FormNo, temp);
            }

            // Only the first multiple keeps the bare name. Example: position 2 gives "Name - 2",
            // and position 0 from an empty chain gives "Name - 0".
            name = (multNr == 1) ? name : (name + " - " + multNr.ToString());

            string text = name;


            ((TextBlock)((StackPanel)GetButton(element).Content).Children[0]).Text = text;
            // A layout pass runs before measuring so the new text is applied to the TextBlock that
            // MeasureString reads.
            Canvas.UpdateLayout();
            double buttonWidth = MeasureString(text, ((TextBlock)((StackPanel)GetButton(element).Content).Children[0]));
            // The element width follows the measured text width, so longer names widen the button.
            UpdateElementWidth(element, buttonWidth);
        }

        /// <summary>
        /// Sorts the children of parent by their button text and then sorts each child's subtree
        /// the same way. A null parent is ignored.
        /// </summary>
        public void SortByDepa(System.Windows.Controls.TreeViewItem parent)
        {
            if (parent == null)
            {
                return;
            }
            // Set on every sort. UpdateDrag checks it before updating the drag cursor.
            CanDropToSort = true;
            List<System.Windows.Controls.TreeViewItem> children = new List<System.Windows.Controls.TreeViewItem>();

            for (int i = 0; i < parent.Items.Count; i++)
            {
                children.Add((System.Windows.Controls.TreeViewItem)parent.Items[i]);
            }


            // Uses string.CompareTo, a culture-sensitive comparison. List.Sort is not stable, so
            // elements with equal text may change places between sorts.
            children.Sort(delegate (System.Windows.Controls.TreeViewItem object1, System.Windows.Controls.TreeViewItem object2)
            {
                System.Windows.Controls.Button button1 = GetButton(object1);
                System.Windows.Controls.Button button2 = GetButton(object2);
                return ((TextBlock)((StackPanel)button1.Content).Children[0]).Text.CompareTo(((TextBlock)((StackPanel)button2.Content).Children[0]).Text);
            });

            // The items are cleared and the same objects are added back in sorted order. The
            // handlers attached to their buttons therefore remain in place.
            parent.Items.Clear();

            for (int i = 0; i < children.Count; i++)
            {
                parent.Items.Add(children[i]);
            }
            parent.Items.Refresh();

            // Recursion runs after the parent's own reorder, so every level ends up sorted.
            for (int i = 0; i < parent.Items.Count; i++)
            {
                SortByDepa((System.Windows.Controls.TreeViewItem)parent.Items[i]);
            }
        }

        /// <summary>
        /// Wires the page-level handlers and then the handlers of every element button. Rendering
        /// runs once per frame and drives auto-scroll while dragging; the two main-window events
        /// end a drag on focus change or right-click.
        /// </summary>
        private void AddEvents()
        {
            TreeView1.LayoutUpdated += new EventHandler(TreeViewLayoutUpdated);
            TreeView1.PreviewMouseWheel += new MouseWheelEventHandler(TreeView_PreviewMouseWheel);
            ((Button)TreeViewItem_Forms1.Header).MouseDoubleClick += new MouseButtonEventHandler(ToggleExpanded);
            WinSkattMainClass.WinSkattMain.Instance.MainWindow.IsKeyboardFocusWithinChanged += new DependencyPropertyChangedEventHandler(DragWasInterrupted);
            WinSkattMainClass.WinSkattMain.Instance.MainWindow.PreviewMouseRightButtonDown += new MouseButtonEventHandler(DragWasInterrupted_RightClick);
            MainScreen_Scroller.PreviewMouseWheel += new System.Windows.Input.MouseWheelEventHandler(MainScreen_Scroller_PreviewMouseWheel);
            CompositionTarget.Rendering += new EventHandler(Update_Rendering);

            // The overload taking a tree item attaches click, double-click and context-menu
            // handlers to every element below the root.
            AddEvents(TreeViewItem_Forms1);
        }

        /// <summary>
        /// Mirrors AddEvents handler for handler. Anything added there must also be removed here,
        /// or repeated PreProcessForm calls would stack duplicate handlers.
        /// </summary>
        private void RemoveEvents()
        {
            TreeView1.LayoutUpdated -= new EventHandler(TreeViewLayoutUpdated);

            ((Button)TreeViewItem_Forms1.Header).MouseDoubleClick -= new MouseButtonEventHandler(ToggleExpanded);
            TreeView1.PreviewMouseWheel -= new MouseWheelEventHandler(TreeView_PreviewMouseWheel);
            WinSkattMainClass.WinSkattMain.Instance.MainWindow.IsKeyboardFocusWithinChanged -= new DependencyPropertyChangedEventHandler(DragWasInterrupted);
            WinSkattMainClass.WinSkattMain.Instance.MainWindow.PreviewMouseRightButtonDown -= new MouseButtonEventHandler(DragWasInterrupted_RightClick);
            MainScreen_Scroller.PreviewMouseWheel -= new System.Windows.Input.MouseWheelEventHandler(MainScreen_Scroller_PreviewMouseWheel);
            CompositionTarget.Rendering -= new EventHandler(Update_Rendering);

            // Detaches the per-element handlers from every descendant of the root.
            RemoveEvents(TreeViewItem_Forms1);
        }

        /// <summary>
        /// Recursively attaches GoToForm, Element_Click and ContextMenuInitialize to the button of
        /// every descendant. A null item does nothing.
        /// </summary>
        private void AddEvents(System.Windows.Controls.TreeViewItem item)
        {
            if (item == null)
            {
                return;
            }

            for (int i = 0; i < item.Items.Count; i++)
            {
                // GetButton is given the raw item object, so every item under a form element must
                // be a tree item whose button GetButton can find.
                System.Windows.Controls.Button button = GetButton(item.Items[i]);
                button.MouseDoubleClick += new MouseButtonEventHandler(GoToForm);
                button.Click += new System.Windows.RoutedEventHandler(Element_Click);
                button.ContextMenuOpening += new System.Windows.Controls.ContextMenuEventHandler(ContextMenuInitialize);

                if (((System.Windows.Controls.TreeViewItem)item.Items[i]).Items.Count > 0)
                {
                    AddEvents((System.Windows.Controls.TreeViewItem)item.Items[i]);
                }
            }
        }

        /// <summary>
        /// Recursive counterpart of AddEvents(item). It removes the same three handlers from every
        /// descendant's button.
        /// </summary>
        private void RemoveEvents(System.Windows.Controls.TreeViewItem item)
        {
            if (item == null)
            {
                return;
            }

            for (int i = 0; i < item.Items.Count; i++)
            {
                System.Windows.Controls.Button button = GetButton(item.Items[i]);
                button.MouseDoubleClick -= new MouseButtonEventHandler(GoToForm);
                button.Click -= new System.Windows.RoutedEventHandler(Element_Click);
                button.ContextMenuOpening -= new System.Windows.Controls.ContextMenuEventHandler(ContextMenuInitialize);

                if (((System.Windows.Controls.TreeViewItem)item.Items[i]).Items.Count > 0)
                {
                    RemoveEvents((System.Windows.Controls.TreeViewItem)item.Items[i]);
                }
            }
        }

        /// <summary>
        /// Brings the existing tree in line with depaer without rebuilding it. It adds a root child
        /// for each entry whose computed name is not yet a direct child's text, then prunes
        /// children that match no entry.
        /// </summary>
        private void UpdateTree()
        {
            // Every element refers to this same form object (number 750, multiple 1); depaer
            // entries differ only in their label text.
            Form tempTextForm = FormModel.GetForm(750, 1);

            for (int i = 0; i < depaer.Count(); i++)
            {
                string text = GetText(tempTextForm);

                // Entries have the form percent_value. Example: "25_Foo" gives "Foo 25%" and
                // "_Foo" gives "Foo". A non-empty entry with no underscore has no alpha[1], so
                // indexing it throws.
                string[] alpha = depaer[i].Split(new char[] { '_' });
                string depaVarde = string.Empty;
                if (depaer[i] != "")
                {
                    if (alpha[0] != "")
                    {
                        depaVarde = alpha[1] + " " + alpha[0] + "%";
                    }
                    else
                    {
                        depaVarde = alpha[1];
                    }
                }


                // An empty entry yields the name "text: " with nothing after the colon.
                string name = text + ": " + depaVarde;



                // CheckForMissingForms returns true when a direct child already has this text, so
                // a new element is created only when none does. Deeper levels are not searched.
                if (!CheckForMissingForms(name, TreeViewItem_Forms1))
                {
                    System.Windows.Controls.TreeViewItem newElement = CreateNewElement(name, text,
                                    WinSkattMainClass.WinSkattMain.Instance.GetPrintForm(tempTextForm.FormNo, tempTextForm.EnclNoInternal), tempTextForm);
                    TreeViewItem_Forms1.Items.Add(newElement);
                }
            }

            // Runs after the additions, so newly added elements already match an entry and survive
            // the pruning.
            RemoveInvalidItems(TreeViewItem_Forms1);
        }

        /// <summary>
        /// Removes every item under parent whose text matches no name built from depaer, and
        /// recurses into the items it keeps. The names are rebuilt for each item, exactly as in
        /// UpdateTree.
        /// </summary>
        private void RemoveInvalidItems(System.Windows.Controls.TreeViewItem parent)
        {
            bool treeNotInList = false;
            bool removedElement = false;

            Form tempTextForm = FormModel.GetForm(750, 1);

            for (int i = 0; i < parent.Items.Count; i++)
            {
                System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)parent.Items[i];

                string itemText = ((TextBlock)((StackPanel)GetButton(item).Content).Children[0]).Text;
                for (int j = 0; j < depaer.Count(); j++)
                {
                    string text = GetText(tempTextForm);

                    string[] alpha = depaer[j].Split(new char[] { '_' });
                    string depaVarde = string.Empty;
                    if (depaer[j] != "")
                    {
                        if (alpha[0] != "")
                        {
                            depaVarde = alpha[1] + " " + alpha[0] + "%";
                        }
                        else
                        {
                            depaVarde = alpha[1];
                        }
                    }


                    string name = text + ": " + depaVarde;

                    // treeNotInList becomes true when a match is found, so true means "keep this
                    // item".
                    if (itemText == name)
                    {
                        treeNotInList = true;
                        break;
                    }
                }

                if (treeNotInList == false)
                {
                    // The item's whole subtree is first moved up to the root at index 0, so
                    // removing the item does not drop its descendants.
                    DisconnectChildren(item, 0);
                    RemoveElement(item);
                    removedElement = true;
                    // The removal shifted the next sibling into index i, so the index steps back
                    // to visit it.
                    i--;
                }
                else
                {
                    // Both flags are reset for the next item, because they are declared once
                    // outside the loop.
                    treeNotInList = false;
                    removedElement = false;
                }

                // Only kept items are searched deeper; a removed item has already given its
                // children to the root.
                if (item.Items.Count > 0 && !removedElement)
                {
                    RemoveInvalidItems(item);
                }
            }
        }

        /// <summary>
        /// Returns true when some direct child of parent has exactly this button text, and false
        /// otherwise, including when parent has no children.
        /// </summary>
        private bool CheckForMissingForms(string text, System.Windows.Controls.TreeViewItem parent)
        {
            bool treeIsMissing = false;

            for (int i = 0; i < parent.Items.Count; i++)
            {
                System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)parent.Items[i];

                if (((TextBlock)((StackPanel)GetButton(item).Content).Children[0]).Text == text)
                {
                    treeIsMissing = true;
                    break;
                }
            }

            return treeIsMissing;
        }

        /// <summary>
        /// Sets the ribbon buttons and label from the current selection. One selected element shows
        /// only the first button and labels the panel with its text. Two or more, or none, hide
        /// every button and use the plain panel label.
        /// </summary>
        public void UpdateContextPanels()
        {
            List<System.Windows.Controls.TreeViewItem> selectedElements = new List<System.Windows.Controls.TreeViewItem>();
            GetSelectedElements(TreeViewItem_Forms1, ref selectedElements);

            List<Form> selectedForms = new List<Form>();

            if (selectedElements.Count == 1)
            {
                Form form = GetElementObject(GetButton(selectedElements[0])).Form;

                selectedForms.Add(form);

                // Each name is paired by index with the flag at the same index in
                // buttonsVisibility; the lists hold 19 entries each and must keep the same length
                // and order.
                string[] nameOfButtons = new string[]{  "rbFormManager_Element_GoTo",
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
                                                        "rbContextImportSIE2",
                                                        "rbFormManager_Print_All",
                                                        "rbFormManager_Print_All_PDF",
                                                        "rpbFormManager_Print",
                                                       };
                bool[] buttonsVisibility = new bool[] { true,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false};
                // For a form that does not allow multiples, the second flag (New) is explicitly
                // set to false.
                if (IsMultiple == false)
                {
                    buttonsVisibility.SetValue(false, 1);
                }

                WinSkattMainClass.WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(nameOfButtons, buttonsVisibility);

                string text = ((TextBlock)((StackPanel)GetButton(selectedElements[0]).Content).Children[0]).Text;

                // The panel label becomes the general panel name, a hyphen and the element text.
                // Example: "Panel-Label: Foo 25%".
                WinSkattMainClass.WinSkattMain.Instance.UpdateContextPanelLabel(CoreInfo.ApplicationInfo.FormInfo.GetGeneralFormContextPanelName(1) + "-" + text);

                WinSkattMainClass.WinSkattMain.Instance.UpdateContextPanelButtonLabel(selectedForms);
            }
            else if (selectedElements.Count > 1)
            {
                // With several elements selected, every button is hidden and the labels are built
                // from all selected forms.
                string[] nameOfButtons = new string[]{  "rbFormManager_Element_GoTo",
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
                                                        "rbContextImportSIE2",
                                                        "rbFormManager_Print_All",
                                                        "rbFormManager_Print_All_PDF",
                                                        "rpbFormManager_Print",
                                                       };
                bool[] buttonsVisibility = new bool[] { false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false, 
                                                        false };

                // Collects the form of every selected element, in the order GetSelectedElements
                // returns them, for the button labels.
                for (int i = 0; i < selectedElements.Count; i++)
                {
                    selectedForms.Add(GetElementObject(GetButton(selectedElements[i])).Form);
                }

                WinSkattMainClass.WinSkattMain.Instance.UpdateContextPanelButtonLabel(selectedForms);
                WinSkattMainClass.WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(nameOfButtons, buttonsVisibility);
                WinSkattMainClass.WinSkattMain.Instance.UpdateContextPanelLabel(CoreInfo.ApplicationInfo.FormInfo.GetGeneralFormContextPanelName(1));
            }
            else if (selectedElements.Count == 0)
            {
                // With nothing selected, every button is hidden. The button labels are not updated
                // in this branch.
                string[] nameOfButtons = new string[]{  "rbFormManager_Element_GoTo",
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
                                                        "rbContextImportSIE2",
                                                        "rbFormManager_Print_All",
                                                        "rbFormManager_Print_All_PDF",
                                                        "rpbFormManager_Print"
                                                       };
                bool[] buttonsVisibility = new bool[] { false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        false };

                WinSkattMainClass.WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(nameOfButtons, buttonsVisibility);
                WinSkattMainClass.WinSkattMain.Instance.UpdateContextPanelLabel(CoreInfo.ApplicationInfo.FormInfo.GetGeneralFormContextPanelName(1));
            }
        }

        /// <summary>
        /// Chooses the mouse cursor during a drag from the status that UpdateDragCursorElement
        /// finds. Status 0 gives the arrow, 1 the hand (valid drop) and any other value the
        /// no-entry cursor.
        /// </summary>
        public void UpdateDragCursor(System.Windows.Point cursorPoint)
        {
            int cursorStatus = 0;

            if (Dragging)
            {
                bool canMoveToElement = false;

                // The root is searched only when the cursor lies inside its bounds in page-canvas
                // coordinates; otherwise the status stays 0 and the arrow is shown.
                System.Windows.Point rootPoint = TreeViewItem_Forms1.TransformToAncestor(Canvas).Transform(new System.Windows.Point(0, 0));
                if (rootPoint.X < cursorPoint.X && rootPoint.X + TreeViewItem_Forms1.ActualWidth > cursorPoint.X &&
                    rootPoint.Y < cursorPoint.Y && rootPoint.Y + TreeViewItem_Forms1.ActualHeight > cursorPoint.Y)
                {
                    UpdateDragCursorElement(TreeViewItem_Forms1, cursorPoint, ref cursorStatus, ref canMoveToElement);
                }

                // Clearing the last valid target here means EndDrag will not move anything if the
                // drag is released over a non-drop spot.
                if (!canMoveToElement)
                {
                    LastValidDraggingElement = null;
                }
            }

            if (cursorStatus == 0)
            {
                if (System.Windows.Input.Mouse.OverrideCursor != System.Windows.Input.Cursors.Arrow)
                {
                    System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);
                }
            }
            else if (cursorStatus == 1)
            {
                if (System.Windows.Input.Mouse.OverrideCursor != System.Windows.Input.Cursors.Hand)
                {
                    System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Hand);
                }
            }
            else
            {

                if (System.Windows.Input.Mouse.OverrideCursor != System.Windows.Input.Cursors.No)
                {
                    System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.No);
                }
            }
        }

        // Adjusts the corsor layout depending on mouse position and selected element
        private void UpdateDragCursorElement(System.Windows.Controls.TreeViewItem treeViewItem, System.Windows.Point cursorPoint, ref int changeCursor, ref bool canMoveToElement)
        {
            if (treeViewItem == TreeViewItem_Forms1)
            {
                System.Windows.Point headerPos = ((Button)TreeViewItem_Forms1.Header).TransformToAncestor(Canvas).Transform(new System.Windows.Point(0, 0));

                // The header counts only when its top lies above the canvas's actual height, so a
                // header positioned below the visible canvas is ignored.
                if (headerPos.Y < Canvas.ActualHeight &&
                    cursorPoint.X > headerPos.X && cursorPoint.X < headerPos.X + ((Button)TreeViewItem_Forms1.Header).ActualWidth &&
                    cursorPoint.Y > headerPos.Y && cursorPoint.Y < headerPos.Y + ((Button)TreeViewItem_Forms1.Header).ActualHeight)
                {
                    changeCursor = 2;
                    canMoveToElement = false;
                    return;
                }
            }
            else
            {
                // Form elements keep their button inside a StackPanel header, so the position is
                // taken from that first child and not from the item itself.
                System.Windows.Point elementPos = ((Button)((StackPanel)treeViewItem.Header).Children[0]).TransformToAncestor(Canvas).Transform(new System.Windows.Point(0, 0));

                if (elementPos.Y < Canvas.ActualHeight &&
                    cursorPoint.X > elementPos.X && cursorPoint.X < elementPos.X + GetButton(treeViewItem).ActualWidth &&
                    cursorPoint.Y > elementPos.Y && cursorPoint.Y < elementPos.Y + GetButton(treeViewItem).ActualHeight)
                {
                    changeCursor = 2;
                    canMoveToElement = false;

                    // One dragged element that may be dropped is enough to accept the target; the
                    // search stops there.
                    for (int i = 0; i < DragElements.Count; i++)
                    {
                        if (GetCanBeChild((System.Windows.Controls.TreeViewItem)((System.Windows.Controls.StackPanel)DragElements[i].realbutton.Parent).Parent, treeViewItem))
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

            // Collapsed items are skipped, and so are indices without a generated container (null
            // from ContainerFromIndex), since their children are not on screen.
            if (treeViewItem.IsExpanded)
                for (int i = 0, count = treeViewItem.Items.Count; i < count; i++)
                {
                    System.Windows.Controls.TreeViewItem item = treeViewItem.ItemContainerGenerator.ContainerFromIndex(i) as System.Windows.Controls.TreeViewItem;
                    if (item != null)
                        UpdateDragCursorElement(item, cursorPoint, ref changeCursor, ref canMoveToElement);
                }
        }

        /// <summary>
        /// Sets both canvas heights to reach 25 units below the last visible element, but never
        /// below resizeYMinimum. It does nothing when FormNo is 0.
        /// </summary>
        private void UpdateCanvasHeight()
        {
            if (FormNo == 0)
            {
                return;
            }

            System.Windows.Controls.TreeViewItem lastElement = null;
            System.Windows.Controls.TreeViewItem root = TreeViewItem_Forms1;

            // If no visible descendant is found, the root itself sets the height.
            GetLastVisibleElementOfParent(root, ref lastElement);

            if (lastElement == null)
            {
                lastElement = root;
            }

            System.Windows.Point lastElementPos = lastElement.TransformToAncestor(MainScreen_Canvas).Transform(new System.Windows.Point(0, 0));
            // Example: the last element's top at 400 with height 30 gives 455, unless
            // resizeYMinimum is larger.
            MainScreen_Canvas.Height = Math.Max((lastElementPos.Y + (lastElement.ActualHeight) + 25.0), resizeYMinimum);
            // The outer canvas is laid out before the second measurement so the position relative
            // to the page canvas reflects the new outer height.
            MainScreen_Canvas.UpdateLayout();

            lastElementPos = lastElement.TransformToAncestor(Canvas).Transform(new System.Windows.Point(0, 0));
            Canvas.Height = Math.Max(lastElementPos.Y + (lastElement.ActualHeight) + 25.0, resizeYMinimum);
            Canvas.UpdateLayout();
        }




        /// <summary>
        /// Builds the first tree: one new root child per depaer entry, in depaer order, with no
        /// duplicate check. SortByDepa in PreProcessForm orders them afterwards.
        /// </summary>
        private void CreateTreeFromForms()
        {
            Form tempTextForm = FormModel.GetForm(750, 1);

            for (int i = 0; i < depaer.Count(); i++)
            {
                // The label prefix comes from the shared form; each entry contributes only the
                // part after ": ".
                string text = GetText(tempTextForm);

                string[] alpha = depaer[i].Split(new char[] { '_' });
                string depaVarde = string.Empty;
                if (depaer[i] != "") {
                    if (alpha[0] != "") {
                        depaVarde = alpha[1] + " " + alpha[0] + "%";
                    }
                    else {
                        depaVarde = alpha[1];
                    }
                }


                string name = text + ": " + depaVarde;

                // The print mark is read from the application's stored print flag for this form
                // and attachment number when the element is created.
                System.Windows.Controls.TreeViewItem newElement = CreateNewElement(name, text, WinSkattMainClass.WinSkattMain.Instance.GetPrintForm(tempTextForm.FormNo, tempTextForm.EnclNoInternal), tempTextForm);
                TreeViewItem_Forms1.Items.Add(newElement);
            }
        }

        /// <summary>
        /// Creates an element by copying the template's header layout and button look. The first
        /// argument is the displayed text and the second is stored as ElementObject.Name. Callers
        /// pass the combined "text: value" label first and the bare text second.
        /// </summary>
        private System.Windows.Controls.TreeViewItem CreateNewElement(string text, string name, bool print, Form form)
        {
            // The template button; its Template, sizes, Tag text and content layout are copied
            // onto the new button.
            Button den = ((StackPanel)TreeViewItem_DefaultElement.Header).Children[0] as Button;



            System.Windows.Controls.TreeViewItem newElement = new System.Windows.Controls.TreeViewItem();

            // Seting Styling
            newElement.ItemContainerStyle = TreeViewItem_DefaultElement.ItemContainerStyle;
            newElement.Margin = TreeViewItem_DefaultElement.Margin;
            // Starts expanded, because UpdateLines draws connectors only for expanded items that
            // have children.
            newElement.IsExpanded = true;

            newElement.Header = new StackPanel();
            // Setting layout : Button on left, StackPanel on right

            StackPanel stackPanel = (StackPanel)newElement.Header;
            stackPanel.Children.Add(new Button());
            stackPanel.Orientation = ((StackPanel)TreeViewItem_DefaultElement.Header).Orientation;
            stackPanel.HorizontalAlignment = ((StackPanel)TreeViewItem_DefaultElement.Header).HorizontalAlignment;
            stackPanel.Height = ((StackPanel)TreeViewItem_DefaultElement.Header).Height;
            stackPanel.Width = ((StackPanel)TreeViewItem_DefaultElement.Header).Width;

            // Creating button
            ((Button)stackPanel.Children[0]).Tag = new ElementObject();
            ((Button)stackPanel.Children[0]).Template = den.Template;
            ((Button)stackPanel.Children[0]).Height = den.Height;
            ((Button)stackPanel.Children[0]).Width = den.Width;
            ((Button)stackPanel.Children[0]).ContextMenu = new ContextMenu();
            ((ElementObject)((Button)stackPanel.Children[0]).Tag).Type = den.Tag.ToString();
            ((ElementObject)((Button)stackPanel.Children[0]).Tag).Name = name;
            ((ElementObject)((Button)stackPanel.Children[0]).Tag).Mark_Print = print;
            ((ElementObject)((Button)stackPanel.Children[0]).Tag).Form = form;
            ((ElementObject)((Button)stackPanel.Children[0]).Tag).Is_Selected = false;

            // Creating content in button
            ((Button)stackPanel.Children[0]).Content = new StackPanel();
            ((StackPanel)((Button)stackPanel.Children[0]).Content).Background = ((StackPanel)den.Content).Background;
            ((StackPanel)((Button)stackPanel.Children[0]).Content).Orientation = ((StackPanel)den.Content).Orientation;
            ((StackPanel)((Button)stackPanel.Children[0]).Content).Height = ((StackPanel)den.Content).Height;

            // Short labels get a fixed width of 200 and longer ones take the template's width.
            // Example: a label of 12 characters gets 200; one of 35 gets the template width.
            if (text.Length < 30)
            {
                ((StackPanel)((Button)stackPanel.Children[0]).Content).Width = 200.0;
            }
            else
            {
                ((StackPanel)((Button)stackPanel.Children[0]).Content).Width = ((StackPanel)den.Content).Width;
            }

            ((StackPanel)((Button)stackPanel.Children[0]).Content).HorizontalAlignment = ((StackPanel)den.Content).HorizontalAlignment;

            TextBlock origTextBlock = (TextBlock)((StackPanel)den.Content).Children[0];
            // Creating text in content
            TextBlock textBlock = new TextBlock();
            textBlock.Text = text;
            // The font is set explicitly here and not copied from the template. MeasureString
            // later measures text on this TextBlock.
            textBlock.FontFamily = new FontFamily("Arial");
            textBlock.HorizontalAlignment = origTextBlock.HorizontalAlignment;
            textBlock.VerticalAlignment = origTextBlock.VerticalAlignment;
            textBlock.Margin = origTextBlock.Margin;
            ((StackPanel)((Button)stackPanel.Children[0]).Content).Children.Add(textBlock);

            ((Button)stackPanel.Children[0]).Cursor = Cursors.Hand;

            // Sets up the button's message state as soon as it is created.
            InitializeMessages(((Button)((StackPanel)newElement.Header).Children[0]));

            return newElement;
        }

        /// <summary>
        /// Builds a half-transparent copy of one element that follows the mouse while dragging. Its
        /// offset from CurrentDragButton keeps several dragged elements in the same relative layout
        /// they had in the tree.
        /// </summary>
        private void CreateNewDragElement(System.Windows.Controls.Button templateButton, System.Windows.Input.MouseEventArgs e)
        {
            DragElement dragElem = new DragElement();

            dragElem.stackPanel = new StackPanel();

            // Setting layout : Button on left, StackPanel on right

            StackPanel stackPanel = dragElem.stackPanel;
            stackPanel.Children.Add(new Button());
            stackPanel.Orientation = ((StackPanel)TreeViewItem_DefaultElement.Header).Orientation;
            stackPanel.HorizontalAlignment = ((StackPanel)TreeViewItem_DefaultElement.Header).HorizontalAlignment;
            stackPanel.Height = ((StackPanel)TreeViewItem_DefaultElement.Header).Height;
            stackPanel.Width = ((StackPanel)TreeViewItem_DefaultElement.Header).Width;

            // realbutton links the ghost back to its tree element; the drop check and EndDrag
            // reach the real item through it.
            dragElem.realbutton = templateButton;
            dragElem.button = (Button)stackPanel.Children[0];

            // Creating button
            dragElem.button.Template = templateButton.Template;
            // The ghost must not take focus. Together with the hit-test setting below, this keeps
            // it from intercepting input under the cursor.
            dragElem.button.Focusable = false;
            dragElem.button.Tag = new ElementObject();
            dragElem.button.Height = templateButton.Height;
            dragElem.button.Width = templateButton.Width;
            ((ElementObject)dragElem.button.Tag).Form = ((ElementObject)templateButton.Tag).Form;

            // Creating content in button
            dragElem.button.Content = new StackPanel();
            ((StackPanel)dragElem.button.Content).Background = ((StackPanel)templateButton.Content).Background;
            ((StackPanel)dragElem.button.Content).Orientation = ((StackPanel)templateButton.Content).Orientation;
            ((StackPanel)dragElem.button.Content).Height = ((StackPanel)templateButton.Content).Height;
            ((StackPanel)dragElem.button.Content).Width = ((StackPanel)templateButton.Content).Width;
            ((StackPanel)dragElem.button.Content).HorizontalAlignment = ((StackPanel)templateButton.Content).HorizontalAlignment;

            TextBlock origTextBlock = (TextBlock)((StackPanel)templateButton.Content).Children[0];
            // Creating text in content
            TextBlock textBlock = new TextBlock();
            textBlock.Text = origTextBlock.Text;
            textBlock.HorizontalAlignment = origTextBlock.HorizontalAlignment;
            textBlock.VerticalAlignment = origTextBlock.VerticalAlignment;
            textBlock.Margin = origTextBlock.Margin;
            ((StackPanel)dragElem.button.Content).Children.Add(textBlock);

            // Disable hover effect on elements
            dragElem.button.IsHitTestVisible = false;
            // Update the text on the element
            InitializeMessages(dragElem.button);
            // Set transparency of the element to dragging
            for (int i = 0; i < dragElem.stackPanel.Children.Count; i++)
            {
                object child = dragElem.stackPanel.Children[i];
                if (child.GetType() == (typeof(Button)))
                {
                    ((Button)dragElem.stackPanel.Children[i]).Opacity = 0.5;
                }
                else if (child.GetType() == (typeof(Image)))
                {
                    ((Image)dragElem.stackPanel.Children[i]).Opacity = 0.5;
                }
            }

            // The ghost goes on the page canvas, so its coordinates are page-canvas coordinates,
            // like the mouse position used below.
            Canvas.Children.Add(dragElem.stackPanel);
            System.Windows.Point CurrentDragButtonPos = CurrentDragButton.TransformToAncestor(Canvas).Transform(new System.Windows.Point(0, 0));
            System.Windows.Point templateButtonPos = templateButton.TransformToAncestor(Canvas).Transform(new System.Windows.Point(0, 0));
            // Example: the template at (100, 200) and the pressed button at (100, 150) give an
            // offset of (0, 50). The ghost then sits 50 units below the one under the cursor.
            dragElem.offset = new System.Windows.Point(templateButtonPos.X - CurrentDragButtonPos.X, templateButtonPos.Y - CurrentDragButtonPos.Y);
            // Position = mouse + StartDragMousePosition + this ghost's offset; UpdateDrag applies
            // the same formula on every move.
            Canvas.SetLeft(dragElem.stackPanel, e.GetPosition(Canvas).X + StartDragMousePosition.X + dragElem.offset.X);
            Canvas.SetTop(dragElem.stackPanel, e.GetPosition(Canvas).Y + StartDragMousePosition.Y + dragElem.offset.Y);

            DragElements.Add(dragElem);
        }

        /// <summary>
        /// Marks every descendant of parent as not selected. A null parent does nothing.
        /// </summary>
        private void ClearAllSelectedElements(System.Windows.Controls.TreeViewItem parent)
        {
            if (parent != null)
            {

                for (int i = 0; i < parent.Items.Count; i++)
                {
                    System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)parent.Items[i];
                    SetElementSelected(item, false);
                    for (int j = 0; j < item.Items.Count; j++)
                    {
                        // Recursion runs only for items that have children, so leaves end the
                        // descent.
                        ClearAllSelectedElements(item);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes each selected element that is not a main form. For each, it records a
        /// FORM_TREE_DELETE action holding the form's properties and a copy of every page's fields,
        /// then deletes the form and its worksheet tab, moves its subtree to the root and removes
        /// it.
        /// </summary>
        public void DeleteSelectedElements()
        {
            List<System.Windows.Controls.TreeViewItem> selectedElements = new List<System.Windows.Controls.TreeViewItem>();
            GetSelectedElements(TreeViewItem_Forms1, ref selectedElements);

            // Delete selected elements

            selectedElements.Reverse();
            for (int i = 0; i < selectedElements.Count; i++)
            {
                Form form = GetElementObject(GetButton(selectedElements[i])).Form;


                // Main forms are silently skipped, so they stay in the tree even when selected.
                if (!CoreInfo.ApplicationInfo.FormInfo.IsMainForm(form.FormNo))
                {
                    object o = new List<WinSkattEventManager.SavedPageOfForm>();
                    long tempPageNo = form.GetFirstPageNo();
                    // Walks the form's pages until GetNextPageNo returns 0. A page that GetPage
                    // returns as null is still recorded, with its number and no fields.
                    while (tempPageNo != 0)
                    {
                        CoreFormModel.Page page = form.GetPage(tempPageNo);
                        WinSkattEventManager.SavedPageOfForm savedPage = new WinSkattEventManager.SavedPageOfForm();
                        if (page != null)
                        {
                            for (int j = 0; j < page.FieldList.Count; j++)
                            {
                                // Each field is stored as a new Field object built from the
                                // original, so the snapshot is a separate set of Field objects.
                                savedPage.fields.Add(new CoreFormModel.Field(page.FieldList[j] as CoreFormModel.Field));
                            }
                        }
                        savedPage.pageNo = tempPageNo;
                        tempPageNo = form.GetNextPageNo(tempPageNo);
                        ((List<WinSkattEventManager.SavedPageOfForm>)o).Add(savedPage);
                    }

                    // Captures the form's number, finished flag, link, multiple, both attachment
                    // numbers and print mark. This happens before DeleteForm runs.
                    WinSkattEventManager.FormTree_Object ftr = new WinSkattEventManager.FormTree_Object(form.FormNo, form.Finished, form.Link, form.MultNo, form.EnclNoInternal, form.EnclNoExternal, WinSkattMainClass.WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal));
                    // The action is filed against the currently active form, not against the form
                    // being deleted.
                    WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_DELETE, new WinSkattEventManager.TreeDelete_Value(ftr, o)));
                    WinSkattMainClass.WinSkattMain.Instance.DeleteForm(GetElementObject(GetButton(selectedElements[i])).Form.FormNo, GetElementObject(GetButton(selectedElements[i])).Form.MultNo);
                    WinSkattMainClass.WinSkattMain.Instance.DeleteTabItemToWorksheet(form.FormNo, form.MultNo);

                    // Repeats until the element has no children. The target index is the position
                    // of GetFirstParentOfItem's result in the element's own children; -1 when
                    // absent, which DisconnectChildren turns into 0.
                    while (((System.Windows.Controls.TreeViewItem)((StackPanel)(GetButton(selectedElements[i])).Parent).Parent).Items.Count > 0)
                    {
                        DisconnectChildren((System.Windows.Controls.TreeViewItem)((StackPanel)(GetButton(selectedElements[i])).Parent).Parent, selectedElements[i].Items.IndexOf(GetFirstParentOfItem((System.Windows.Controls.TreeViewItem)((StackPanel)(GetButton(selectedElements[i])).Parent).Parent)));
                    }
                    RemoveElement((System.Windows.Controls.TreeViewItem)((StackPanel)(GetButton(selectedElements[i])).Parent).Parent);


                }
            }

            // After all deletions, one layout pass, one line redraw and one panel refresh cover
            // every change.
            selectedElements.Clear();
            Canvas.UpdateLayout();
            DestroyLines();
            UpdateLines();
            UpdateContextPanels();
        }

        /// <summary>
        /// Detaches one element: clears its form's links, takes it from its current parent and
        /// inserts it into the root at preferedPlace. The index must lie between 0 and the root's
        /// count; unlike DisconnectChildren, -1 is not turned into 0 here.
        /// </summary>
        public void DisconnectChild(System.Windows.Controls.TreeViewItem child, int preferedPlace)
        {
            GetElementObject(GetButton(child)).Form.RemoveAllLinks();

            ((System.Windows.Controls.TreeViewItem)child.Parent).Items.Remove(child);

            Form form = GetElementObject(GetButton(child)).Form;
            TreeViewItem_Forms1.Items.Insert(preferedPlace, child);
            // Message state is refreshed across the whole tree, since the moved element's links
            // have changed.
            UpdateMessages(TreeViewItem_Forms1);
        }

        /// <summary>
        /// Moves every descendant of parent to the root at preferedPlace, depth-first, and clears
        /// each moved form's links. -1 is treated as 0.
        /// </summary>
        public void DisconnectChildren(System.Windows.Controls.TreeViewItem parent, int preferedPlace)
        {
            if (preferedPlace == -1)
            {
                preferedPlace = 0;
            }

            for (int i = 0; i < parent.Items.Count; i++)
            {
                System.Windows.Controls.TreeViewItem child = (System.Windows.Controls.TreeViewItem)parent.Items[i];

                GetElementObject(GetButton(child)).Form.RemoveAllLinks();

                // Grandchildren are moved before their parent. Example: A, whose child is C, at
                // index 0 yields C inserted first and then A, so A ends up ahead of C.
                DisconnectChildren(child, preferedPlace);

                parent.Items.Remove(child);
                // The next sibling moved into index i, so the index is stepped back to visit it.
                i--;

                Form form = GetElementObject(GetButton(child)).Form;
                // Each item is inserted at the same index, so later items land before earlier
                // ones. SortObjects then reorders the root.
                TreeViewItem_Forms1.Items.Insert(preferedPlace, child);
                SortObjects();
                // Sorting and the message refresh run once per moved item, not once per call.
                UpdateMessages(TreeViewItem_Forms1);
            }
        }

        // Sets an element to appear as selected
        public void SetElementSelected(System.Windows.Controls.TreeViewItem element, bool selected = true)
        {
            if (selected) {
                if (element.Header.GetType() != typeof(System.Windows.Controls.Button) &&
                    ((System.Windows.Controls.Button)((StackPanel)element.Header).Children[0]).Tag.GetType() == typeof(ElementObject)) {
                    GetElementObject(GetButton(element)).Is_Selected = selected;
                    GetButton(element).Uid = "selected";
                }
            }
            else {
                if (element.Header.GetType() != typeof(System.Windows.Controls.Button) &&
                    ((System.Windows.Controls.Button)((StackPanel)element.Header).Children[0]).Tag.GetType() == typeof(ElementObject)) {
                    GetElementObject(GetButton(element)).Is_Selected = selected;
                    GetButton(element).Uid = "";
                }
            }

            if (TreeViewItem_Forms1 == element) {
                ClearAllSelectedElements(TreeViewItem_Forms1);
            }
        }

        // Selects all elements between the 2 specified elements
        public void SetElementsSelected(System.Windows.Controls.TreeViewItem from, System.Windows.Controls.TreeViewItem to)
        {
            bool foundFrom = false;
            bool foundTo = false;
            // Both flags start false and are filled by the recursive search as it meets either
            // end.
            SetElementsSelected(from, to, TreeViewItem_Forms1, ref foundFrom, ref foundTo);

            // MainForm is true when either end of the range is a main form.
            if (CoreInfo.ApplicationInfo.FormInfo.IsMainForm(GetElementObject(GetButton(from)).Form.FormNo) ||
                CoreInfo.ApplicationInfo.FormInfo.IsMainForm(GetElementObject(GetButton(to)).Form.FormNo))
            {
                MainForm = true;
            }
            else
            {
                MainForm = false;
            }
        }

        // A recursive function that searches forms to match the 2 elements. Once a element is found all forms til is selected
        private bool SetElementsSelected(System.Windows.Controls.TreeViewItem from, System.Windows.Controls.TreeViewItem to, System.Windows.Controls.TreeViewItem parent, ref bool foundFrom, ref bool foundTo)
        {
            if (parent != null)
            {

                // The parent itself only sets the flags; this call never selects it.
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
                    System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)parent.Items[i];

                    if (from == item)
                    {
                        foundFrom = true;
                    }

                    if (to == item)
                    {
                        foundTo = true;
                    }

                    if (foundFrom || foundTo)
                    {
                        SetElementSelected(item, true);
                    }

                    // Returning true ends the search up the whole recursion, so nothing after the
                    // second end is selected.
                    if ((to == item || from == item) && foundFrom && foundTo)
                    {
                        return true;
                    }

                    if (SetElementsSelected(from, to, item, ref foundFrom, ref foundTo))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Counts selected elements across the whole tree, starting from zero at the root.
        /// </summary>
        public int GetNumberOfElementsSelected()
        {
            int selectedElements = 0;
            GetNumberOfElementsSelected(TreeViewItem_Forms1, ref selectedElements);
            return selectedElements;
        }

        /// <summary>
        /// Removes every Path from the line canvas and leaves its other children in place. The i--
        /// after RemoveAt keeps the next child at the same index from being skipped.
        /// </summary>
        public static void DestroyLines()
        {
            for (int i = 0; i < LineCanvas1.Children.Count; i++)
            {
                if (LineCanvas1.Children[i].GetType() == typeof(System.Windows.Shapes.Path))
                {
                    LineCanvas1.Children.RemoveAt(i--);
                }
            }
        }



        /// <summary>
        /// Redraws all connectors. The offset corrects for the root having moved since start-up.
        /// Example: a start-up offset of (20, 40) with the root now at (20, 10) gives (0, 30).
        /// </summary>
        public void UpdateLines()
        {
            System.Windows.Point treePos = TreeViewItem_Forms1.TransformToAncestor(TreeView1).Transform(new System.Windows.Point(0, 0));
            System.Windows.Point offset = new System.Windows.Point(StartupFirstElementOffset.X - treePos.X, StartupFirstElementOffset.Y - treePos.Y);

            UpdateLines(TreeViewItem_Forms1, offset);
        }

        /// <summary>
        /// Draws the connectors for one expanded item and recurses into its expanded children.
        /// Positions are taken relative to TreeView1 when it contains the item, otherwise relative
        /// to the root. Items in neither are skipped.
        /// </summary>
        private void UpdateLines(System.Windows.Controls.TreeViewItem rootElement, System.Windows.Point offset)
        {
            System.Windows.Media.GeneralTransform t = null;

            if (TreeView1.IsAncestorOf(rootElement))
            {
                t = rootElement.TransformToAncestor(TreeView1);
            }
            else if (TreeViewItem_Forms1.IsAncestorOf(rootElement))
            {
                t = rootElement.TransformToAncestor(TreeViewItem_Forms1);
            }
            else
            {
                return;
            }

            System.Windows.Point root = t.Transform(new System.Windows.Point(0, 0));
            // OuterLineTranslate moves the start point from the item's corner to where its
            // vertical line should begin.
            root.X += OuterLineTranslate.X;
            root.Y += OuterLineTranslate.Y;

            // Collapsed items and items without children get no lines, and neither do their
            // subtrees.
            if (rootElement.IsExpanded && rootElement.Items.Count > 0)
            {
                CreateLines(root, rootElement, offset);

                for (int i = 0; i < rootElement.Items.Count; i++)
                {
                    System.Windows.Controls.TreeViewItem item = (System.Windows.Controls.TreeViewItem)rootElement.Items[i];

                    if (item.IsExpanded && item.Items.Count > 0)
                    {
                        UpdateLines(item, offset);
                    }
                }
            }
        }

        /// <summary>
        /// Draws one vertical line from the parent point down to its last child, plus a horizontal
        /// stub into each child. Each path gets its size here and its position through
        /// Canvas.SetLeft and SetTop.
        /// </summary>
        private void CreateLines(System.Windows.Point parentPoint, System.Windows.Controls.TreeViewItem parentElement, System.Windows.Point offset)
        {
            Path line = CreateNewLine();

            System.Windows.Media.GeneralTransform t = null;

            // The last child sets where the vertical line ends.
            System.Windows.Controls.TreeViewItem item = parentElement.Items[parentElement.Items.Count - 1] as System.Windows.Controls.TreeViewItem;

            if (TreeView1.IsAncestorOf(item))
            {
                t = item.TransformToAncestor(TreeView1);
            }
            else if (TreeViewItem_Forms1.IsAncestorOf(item))
            {
                t = item.TransformToAncestor(TreeViewItem_Forms1);
            }
            else
            {
                return;
            }


            System.Windows.Point point = t.Transform(new System.Windows.Point(0, 0));
            point.X += InnerLineTranslate.X;
            point.Y += InnerLineTranslate.Y;

            line.Width = line.StrokeThickness;
            point.X -= line.Width * 0.5;
            // Example: parent Y 10, the last child's Y 110 after InnerLineTranslate, stroke 2.
            // That gives width 2 and height 110 - 10 + 1 = 101.
            line.Height = point.Y - parentPoint.Y + line.Width * 0.5;
            LineCanvas1.Children.Add(line);
            Canvas.SetLeft(line, parentPoint.X + offset.X);
            Canvas.SetTop(line, parentPoint.Y + offset.Y);
            // The line is taken out and added again after positioning, which leaves it as the last
            // child of the line canvas.
            LineCanvas1.Children.Remove(line);
            LineCanvas1.Children.Add(line);

            for (int i = 0; i < parentElement.Items.Count; i++)
            {
                // Child positions in this loop are always taken relative to TreeView1.
                t = ((System.Windows.Controls.TreeViewItem)parentElement.Items[i]).TransformToAncestor(TreeView1);
                point = t.Transform(new System.Windows.Point(0, 0));

                point.X += InnerLineTranslate.X;
                point.Y += InnerLineTranslate.Y;

                line = CreateNewLine();

                // The stub runs from the parent's X to the child's X. Example: parent X 30 and
                // child X 80 give width 50, starting at 30 plus offset.X.
                line.Width = point.X - parentPoint.X;
                line.Height = line.StrokeThickness;

                point.X -= line.Width;
                // Centres the stub on the child's Y. Example: child Y 60 and stroke 2 put its top
                // at 59.
                point.Y -= line.Height * 0.5;

                LineCanvas1.Children.Add(line);
                Canvas.SetLeft(line, point.X + offset.X);
                Canvas.SetTop(line, point.Y + offset.Y);
                LineCanvas1.Children.Remove(line);
                LineCanvas1.Children.Add(line);
            }
        }

        /// <summary>
        /// Creates a connector that copies the template path's geometry, fill, stretch, stroke and
        /// caps.
        /// </summary>
        private System.Windows.Shapes.Path CreateNewLine()
        {
            Path path = new Path
            {
                Data = Path_DefaultElement.Data,
                Fill = Path_DefaultElement.Fill,
                Stretch = Path_DefaultElement.Stretch,
                Stroke = Path_DefaultElement.Stroke,
                StrokeThickness = Path_DefaultElement.StrokeThickness,
                StrokeEndLineCap = Path_DefaultElement.StrokeEndLineCap,
                StrokeStartLineCap = Path_DefaultElement.StrokeStartLineCap
            };
            // A Z-index of -1 puts the line behind siblings that keep the default 0.
            path.SetValue(Canvas.ZIndexProperty, -1);

            return path;
        }

        /// <summary>
        /// Starts the recursive print-mark check at the root.
        /// </summary>
        bool CheckIfMarkedToPrint()
        {
            return CheckIfMarkedToPrint(TreeViewItem_Forms1);
        }

        /// <summary>
        /// Collects forms from the whole tree. getAllForms true takes every form; false is what
        /// PrintMarkedForms passes.
        /// </summary>
        public List<CoreFormModel.Form> GetFormsToPrint(bool getAllForms)
        {
            List<CoreFormModel.Form> printForms = new List<CoreFormModel.Form>();

            GetTreeViewFormsToPrint(TreeViewItem_Forms1, ref printForms, getAllForms);

            return printForms;
        }

        /// <summary>
        /// The parameterless call prints to paper.
        /// </summary>
        public void PrintMarkedForms()
        {
            PrintMarkedForms(true);
        }

        /// <summary>
        /// Passes printToPaper on to the print call, together with the forms that
        /// GetFormsToPrint(false) collects.
        /// </summary>
        public void PrintMarkedForms(bool printToPaper)
        {
            List<CoreFormModel.Form> printForms = new List<CoreFormModel.Form>();
            bool getAllForms = false;

            printForms = GetFormsToPrint(getAllForms);
            WinSkattMainClass.WinSkattMain.Instance.Print(printForms, printToPaper);
            printForms.Clear();
        }

        public void PrintAllForms()
        {
            PrintAllForms(true);
        }

        /// <summary>
        /// Same as PrintMarkedForms, but it collects every form in the tree.
        /// </summary>
        public void PrintAllForms(bool printToPaper)
        {
            List<CoreFormModel.Form> printForms = new List<CoreFormModel.Form>();
            bool getAllForms = true;

            printForms = GetFormsToPrint(getAllForms);
            WinSkattMainClass.WinSkattMain.Instance.Print(printForms, printToPaper);
            printForms.Clear();
        }

        public void PrintSelectedForms()
        {
            PrintSelectedForms(true);
        }

        /// <summary>
        /// Prints the forms of the selected elements, in GetSelectedElements order. With nothing
        /// selected, an empty list is passed to Print.
        /// </summary>
        public void PrintSelectedForms(bool printToPaper)
        {
            List<CoreFormModel.Form> printForms = new List<CoreFormModel.Form>();
            List<System.Windows.Controls.TreeViewItem> selectedElements = new List<System.Windows.Controls.TreeViewItem>();

            GetSelectedElements(TreeViewItem_Forms1, ref selectedElements);

            for (int j = 0; j < selectedElements.Count; j++)
            {
                printForms.Add(GetElementObject(GetButton(selectedElements[j])).Form);
            }
            WinSkattMainClass.WinSkattMain.Instance.Print(printForms, printToPaper);
            printForms.Clear();
        }

        /// <summary>
        /// The context menu is rebuilt each time it opens, so its items follow the current
        /// selection.
        /// </summary>
        private void ContextMenuInitialize(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            CreatePopupMenuOnForm(sender as System.Windows.Controls.Button);
        }

        /// <summary>
        /// Clears the menu and adds a single item named "Goto", whether or not the button belongs
        /// to a multi-selection. Its Tag holds the button so PopUpMenuClick can route the choice.
        /// </summary>
        private void CreatePopupMenuOnForm(System.Windows.Controls.Button button)
        {
            button.ContextMenu.Items.Clear();

            if (GetElementIsSelected((System.Windows.Controls.TreeViewItem)((StackPanel)button.Parent).Parent) && GetNumberOfElementsSelected() > 1)
            {
                System.Windows.Controls.MenuItem goToFormButton = new System.Windows.Controls.MenuItem();
                goToFormButton.Name = "Goto";
                goToFormButton.Header = "Gå till blankett";
                goToFormButton.Tag = button;
                goToFormButton.Click += new System.Windows.RoutedEventHandler(PopUpMenuClick);
                button.ContextMenu.Items.Add(goToFormButton);
            }
            else
            {
                System.Windows.Controls.MenuItem goToFormButton = new System.Windows.Controls.MenuItem();
                goToFormButton.Name = "Goto";
                goToFormButton.Header = "Gå till blankett";
                goToFormButton.Tag = button;
                goToFormButton.Click += new System.Windows.RoutedEventHandler(PopUpMenuClick);
                button.ContextMenu.Items.Add(goToFormButton);
            }
        }

        /// <summary>
        /// Routes a menu choice by the type of the item's Tag. A Button goes to the button
        /// overload; any other Tag is cast to Connection, and a Tag of neither type makes that cast
        /// throw.
        /// </summary>
        public void PopUpMenuClick(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem item = sender as System.Windows.Controls.MenuItem;

            if (item.Tag.GetType() == typeof(System.Windows.Controls.Button))
            {
                HandleMenuItemPressed(item.Name, (System.Windows.Controls.Button)item.Tag);
            }
            else
            {
                HandleMenuItemPressed(item.Name, (Connection)item.Tag);
            }

            // Runs after every choice, including a delete the user declined, because that early
            // return leaves only HandleMenuItemPressed.
            UpdateCtrls();

            // Marks the click as handled so it does not route any further.
            e.Handled = true;
        }

        /// <summary>
        /// Runs one menu action on the clicked button's form, or with a Mul_ prefix on every
        /// selected form. Changing actions take a GetCurrentForms snapshot before and after the
        /// change and record both with FORM_TREE_CHANGE against the active form.
        /// </summary>
        public void HandleMenuItemPressed(string choice, System.Windows.Controls.Button button)
        {
            switch (choice)
            {
                // Mark as done
                case "MarkDone":
                    {
                        // The "before" snapshot must be taken before the flag changes, or the two
                        // recorded states would be the same.
                        object o = GetCurrentForms();
                        GetElementObject(button).Form.Finished = true;
                        object n = GetCurrentForms();
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(o, n)));
                        InitializeMessages(button);
                        // Mirrors the done flag into a field of the form: 1 when done, 0 when not.
                        // The control number is derived from the form number.
                        SetField(CoreMainForm.MainForm.FormNoToControlNo(GetElementObject(button).Form.FormNo, 1, 888), 1, GetElementObject(button).Form.MultNo);
                        // Updates the status shown on the form's worksheet tab.
                        WinSkattMainClass.WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(GetElementObject(button).Form);
                    }
                    break;

                // Unmark as done
                case "UnMarkDone":
                    {
                        object o = GetCurrentForms();
                        GetElementObject(button).Form.Finished = false;
                        object n = GetCurrentForms();
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(o, n)));
                        InitializeMessages(button);
                        SetField(CoreMainForm.MainForm.FormNoToControlNo(GetElementObject(button).Form.FormNo, 1, 888), 0, GetElementObject(button).Form.MultNo);
                        WinSkattMainClass.WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(GetElementObject(button).Form);
                    }
                    break;

                // Mark for print
                case "MarkPrint":
                    {
                        object o = GetCurrentForms();
                        // The print mark is stored by form number and internal attachment number,
                        // not on the element.
                        WinSkattMainClass.WinSkattMain.Instance.SetPrintForm(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.EnclNoInternal, true);
                        object n = GetCurrentForms();
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(o, n)));
                        InitializeMessages(button);
                        // The panels are refreshed because the print mark can change the button
                        // labels.
                        UpdateContextPanels();
                    }
                    break;

                // Unmark for print
                case "UnMarkPrint":
                    {
                        object o = GetCurrentForms();
                        WinSkattMainClass.WinSkattMain.Instance.SetPrintForm(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.EnclNoInternal, false);
                        object n = GetCurrentForms();


                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(o, n)));
                        InitializeMessages(button);
                        UpdateContextPanels();
                    }
                    break;

                // Goto form
                case "Goto":
                    {
                        // Shows the exact form and multiple that the element refers to.
                        WinSkattMainClass.WinSkattMain.Instance.ShowForm(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.MultNo);
                    }
                    break;

                // Delete form
                case "Del":
                    {
                        // Declining leaves this method with nothing changed and nothing recorded.
                        if (QuickMessage.Show("Är du säker på att du vill ta bort blanketten?",
                            "Är du säker på att du vill ta bort blanketten?",
                            QuickMessage.Type.YesNo) !=
                           QuickMessage.ReturnValue.Yes)
                        {
                            return;
                        }

                        CoreFormModel.Form form = GetElementObject(button).Form;

                        // The pages are snapshotted exactly as in DeleteSelectedElements, so the
                        // delete can be recorded before the form is gone.
                        object o = new List<WinSkattEventManager.SavedPageOfForm>();
                        long tempPageNo = form.GetFirstPageNo();
                        while (tempPageNo != 0)
                        {
                            CoreFormModel.Page page = form.GetPage(tempPageNo);
                            WinSkattEventManager.SavedPageOfForm savedPage = new WinSkattEventManager.SavedPageOfForm();
                            if (page != null)
                            {
                                for (int j = 0; j < page.FieldList.Count; j++)
                                {
                                    savedPage.fields.Add(new CoreFormModel.Field(page.FieldList[j] as CoreFormModel.Field));
                                }
                            }
                            savedPage.pageNo = tempPageNo;
                            tempPageNo = form.GetNextPageNo(tempPageNo);
                            ((List<WinSkattEventManager.SavedPageOfForm>)o).Add(savedPage);
                        }

                        WinSkattEventManager.FormTree_Object ftr = new WinSkattEventManager.FormTree_Object(form.FormNo, form.Finished, form.Link, form.MultNo, form.EnclNoInternal, form.EnclNoExternal, WinSkattMainClass.WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal));

                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_DELETE, new WinSkattEventManager.TreeDelete_Value(ftr, o)));
                        // The first child of the root is read before any removal; the clicked
                        // element itself keeps the root from being empty.
                        System.Windows.Controls.TreeViewItem root = (System.Windows.Controls.TreeViewItem)TreeViewItem_Forms1.Items[0];
                        // The form is deleted from the model first. Its reference is still read
                        // afterwards for the tab removal and the tree moves.
                        WinSkattMainClass.WinSkattMain.Instance.DeleteForm(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.MultNo);
                        WinSkattMainClass.WinSkattMain.Instance.DeleteTabItemToWorksheet(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.MultNo);

                        while (((System.Windows.Controls.TreeViewItem)((StackPanel)button.Parent).Parent).Items.Count > 0)
                        {
                            // The index comes from the first root child's own children and becomes
                            // 0 when not found (-1).
                            DisconnectChildren((System.Windows.Controls.TreeViewItem)((StackPanel)button.Parent).Parent, root.Items.IndexOf(GetFirstParentOfItem((System.Windows.Controls.TreeViewItem)((StackPanel)button.Parent).Parent)));
                        }

                        RemoveElement((System.Windows.Controls.TreeViewItem)((StackPanel)button.Parent).Parent);


                        Canvas.UpdateLayout();
                        DestroyLines();
                        UpdateLines();
                        UpdateContextPanels();
                    }
                    break;

                // Add new form
                case "New":
                    {
                        // Only forms that allow multiples get a new copy. Example: the last
                        // multiple 3 creates multiple 4.
                        if (CoreInfo.ApplicationInfo.FormInfo.IsMultiple(GetElementObject(button).Form.FormNo))
                        {
                            long formNo = GetElementObject(button).Form.FormNo;
                            long multNo = FormModel.GetLastMultNo(formNo) + 1;
                            Form tempForm = WinSkattMainClass.WinSkattMain.Instance.CreateForm(formNo, multNo);
                            // The new form copies the source form's link and is then shown. The
                            // tree is not updated here.
                            tempForm.Link = GetElementObject(button).Form.Link;
                            WinSkattMainClass.WinSkattMain.Instance.ShowForm(formNo, multNo);
                        }
                    }
                    break;

                // Delete link to form
                case "RemoveLink":
                    {
                        object o = GetCurrentForms();
                        System.Windows.Controls.TreeViewItem root = (System.Windows.Controls.TreeViewItem)TreeViewItem_Forms1.Items[0];
                        // Elements are moved, and the change recorded, only when RemoveLinkOfForm
                        // reports a removed link. Otherwise the "before" snapshot is dropped.
                        if (RemoveLinkOfForm(GetElementObject(button).Form, false))
                        {
                            // DisconnectChild does not map -1 to 0, so this index must be found in
                            // the first root child's children.
                            DisconnectChild((System.Windows.Controls.TreeViewItem)((StackPanel)button.Parent).Parent, root.Items.IndexOf(GetFirstParentOfItem((System.Windows.Controls.TreeViewItem)((StackPanel)button.Parent).Parent)));
                            object n = GetCurrentForms();
                            WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(o, n)));
                            Canvas.UpdateLayout();
                            DestroyLines();
                            UpdateLines();
                        }
                    }
                    break;

                // Print selected forms
                case "Print":
                    {
                        // Prints only the clicked element's form, to paper.
                        List<CoreFormModel.Form> printForms = new List<CoreFormModel.Form>();
                        printForms.Add(GetElementObject(button).Form);
                        WinSkattMainClass.WinSkattMain.Instance.Print(printForms, true);
                        printForms.Clear();
                    }
                    break;

                // Applies the same changes as MarkDone to every selected form but records a single
                // action covering all of them.
                case "Mul_MarkDone":
                    {
                        object o = GetCurrentForms();
                        List<System.Windows.Controls.TreeViewItem> selectedElements = new List<System.Windows.Controls.TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref selectedElements);
                        for (int j = 0; j < selectedElements.Count; j++)
                        {
                            System.Windows.Controls.Button selButton = GetButton(selectedElements[j]);
                            GetElementObject(selButton).Form.Finished = true;
                            InitializeMessages(selButton);
                            SetField(CoreMainForm.MainForm.FormNoToControlNo(GetElementObject(selButton).Form.FormNo, 1, 888), 1, GetElementObject(selButton).Form.MultNo);
                            WinSkattMainClass.WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(GetElementObject(selButton).Form);
                        }
                        selectedElements.Clear();
                        object n = GetCurrentForms();
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(o, n)));
                    }
                    break;

                // The batch form of UnMarkDone: every selected form becomes not done, with one
                // recorded action.
                case "Mul_UnMarkDone":
                    {
                        object o = GetCurrentForms();
                        List<System.Windows.Controls.TreeViewItem> selected = new List<System.Windows.Controls.TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref selected);
                        for (int j = 0; j < selected.Count; j++)
                        {
                            System.Windows.Controls.Button selButton = GetButton(selected[j]);
                            GetElementObject(selButton).Form.Finished = false;
                            InitializeMessages(selButton);
                            SetField(CoreMainForm.MainForm.FormNoToControlNo(GetElementObject(selButton).Form.FormNo, 1, 888), 0, GetElementObject(selButton).Form.MultNo);
                            WinSkattMainClass.WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(GetElementObject(selButton).Form);
                        }
                        selected.Clear();

                        object n = GetCurrentForms();
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(o, n)));
                    }
                    break;

                // Marks every selected form for print and records one action. The panels are
                // refreshed at the end.
                case "Mul_MarkPrint":
                    {
                        object o = GetCurrentForms();
                        List<System.Windows.Controls.TreeViewItem> selectedElements = new List<System.Windows.Controls.TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref selectedElements);
                        for (int j = 0; j < selectedElements.Count; j++)
                        {
                            WinSkattMainClass.WinSkattMain.Instance.SetPrintForm(GetElementObject(GetButton(selectedElements[j])).Form.FormNo, GetElementObject(GetButton(selectedElements[j])).Form.EnclNoInternal, true);
                            InitializeMessages(GetButton(selectedElements[j]));
                        }
                        selectedElements.Clear();

                        object n = GetCurrentForms();
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(o, n)));
                        UpdateContextPanels();
                    }
                    break;

                case "Mul_UnMarkPrint":
                    {
                        object o = GetCurrentForms();
                        List<System.Windows.Controls.TreeViewItem> selected = new List<System.Windows.Controls.TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref selected);
                        for (int j = 0; j < selected.Count; j++)
                        {
                            WinSkattMainClass.WinSkattMain.Instance.SetPrintForm(GetElementObject(GetButton(selected[j])).Form.FormNo, GetElementObject(GetButton(selected[j])).Form.EnclNoInternal, false);
                            InitializeMessages(GetButton(selected[j]));
                        }
                        selected.Clear();

                        object n = GetCurrentForms();
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(o, n)));
                        UpdateContextPanels();
                    }
                    break;

                case "Mul_Del":
                    {


                        // After confirmation, DeleteSelectedElements skips main forms and records
                        // one delete action per form it removes.
                        if (QuickMessage.Show("Är du säker på att du vill ta bort de markerade blanketterna?",
                            "Är du säker på att du vill ta bort de markerade blanketterna?",
                            QuickMessage.Type.YesNo) !=
                           QuickMessage.ReturnValue.Yes)
                        {
                            return;
                        }

                        DeleteSelectedElements();

                    }
                    break;

                // Unlinks each selected element. The lines are redrawn and one action is recorded
                // only when at least one link was removed.
                case "Mul_RemoveLink":
                    {
                        object disconnectFormsOld = GetCurrentForms();
                        List<System.Windows.Controls.TreeViewItem> selectedElements = new List<System.Windows.Controls.TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref selectedElements);
                        bool disconnectedForms = false;
                        for (int j = 0; j < selectedElements.Count; j++)
                        {
                            if (RemoveLinkOfForm(GetElementObject(GetButton(selectedElements[j])).Form, false))
                            {
                                disconnectedForms = true;
                                // The target index here is searched in the element's own children.
                                DisconnectChild(selectedElements[j], selectedElements[j].Items.IndexOf(GetFirstParentOfItem(selectedElements[j])));
                            }
                        }

                        selectedElements.Clear();

                        if (disconnectedForms)
                        {
                            Canvas.UpdateLayout();
                            DestroyLines();
                            UpdateLines();
                            object disconnectFormsNew = GetCurrentForms();
                            WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(disconnectFormsOld, disconnectFormsNew)));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles choices that carry a Connection. "Koppla" replaces all links of the button's
        /// form with a single link to the form (formNo, multNo). It then moves the element to the
        /// root at index 0 and refreshes messages, lines and the sort order.
        /// </summary>
        public void HandleMenuItemPressed(string choice, Connection con)
        {
            switch (choice)
            {
                // Connect forms
                case "Koppla":
                    {
                        Form parentForm = GetElementObject(con.button).Form;
                        parentForm.RemoveAllLinks();

                        Form childForm = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(con.formNo, con.multNo);


                        parentForm.AddLink(childForm);

                        // The element goes to the start of the root; the sort at the end then puts
                        // it in text order.
                        MoveElement(0, (System.Windows.Controls.TreeViewItem)((StackPanel)con.button.Parent).Parent, TreeViewItem_Forms1);



                        UpdateMessages(TreeViewItem_Forms1);
                        Canvas.UpdateLayout();
                        DestroyLines();
                        UpdateLines();

                        SortByDepa(TreeViewItem_Forms1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles a click on an element. Ctrl toggles the element, Shift selects the range from
        /// the last clicked element, and a plain click makes it the only selection. MainForm and
        /// IsMultiple are set from the clicked form first.
        /// </summary>
        public void Element_Click(object sender, RoutedEventArgs e)
        {
            MainForm = CoreInfo.ApplicationInfo.FormInfo.IsMainForm(GetElementObject(sender).Form.FormNo);
            IsMultiple = CoreInfo.ApplicationInfo.FormInfo.IsMultiple(GetElementObject(sender).Form.FormNo);

            // Ctrl down
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (GetElementIsSelected(GetTreeViewItem(sender)))
                {
                    SetElementSelected(GetTreeViewItem(sender), false);
                }
                else
                {
                    SetElementSelected(GetTreeViewItem(sender));
                }
            }
            // Shift down
            else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                // Without an earlier click, Shift+click changes nothing, but this element still
                // becomes the range start below.
                if (LastClickedElement != null)
                {
                    ClearAllSelectedElements(TreeViewItem_Forms1);
                    SetElementsSelected(LastClickedElement, GetTreeViewItem(sender));
                }
            }
            else
            {
                ClearAllSelectedElements(TreeViewItem_Forms1);
                SetElementSelected(GetTreeViewItem(sender));
            }

            // Updated on every click, including Shift clicks, so each range starts from the most
            // recent click.
            LastClickedElement = GetTreeViewItem(sender);
            UpdateContextPanels();
        }

        /// <summary>
        /// A right-click anywhere in the main window cancels a drag, but only once the page is set
        /// up.
        /// </summary>
        private void DragWasInterrupted_RightClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!initialized) { return; }
            InterruptDrag();
        }

        /// <summary>
        /// A change in keyboard focus within the main window also cancels a drag.
        /// </summary>
        private void DragWasInterrupted(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (!initialized) { return; }
            InterruptDrag();
        }

        /// <summary>
        /// Cancels a drag without changing the tree. It removes the ghosts from the canvas, clears
        /// the drag state and forgets the drop target.
        /// </summary>
        private void InterruptDrag()
        {
            for (int i = 0; i < DragElements.Count; i++)
            {
                Canvas.Children.Remove(DragElements[i].stackPanel);
            }

            Dragging = false;
            DragElements.Clear();
            Canvas.UpdateLayout();
            LastValidDraggingElement = null;
        }

        /// <summary>
        /// Creates the drag ghosts. When the pressed element is selected, every selected element
        /// gets one; otherwise only the pressed element does.
        /// </summary>
        private void SetupDragElements(object sender, MouseEventArgs e)
        {
            if (GetElementIsSelected((System.Windows.Controls.TreeViewItem)((StackPanel)CurrentDragButton.Parent).Parent))
            {
                List<System.Windows.Controls.TreeViewItem> selectedElements = new List<System.Windows.Controls.TreeViewItem>();
                GetSelectedElements(TreeViewItem_Forms1, ref selectedElements);

                for (int j = 0; j < selectedElements.Count; j++)
                {
                    CreateNewDragElement(GetButton(selectedElements[j]), e);
                }

                selectedElements.Clear();
            }
            else
            {
                CreateNewDragElement(CurrentDragButton, e);
            }
            // A layout pass makes the new ghosts measurable before the next move.
            Canvas.UpdateLayout();
        }

        /// <summary>
        /// Handles mouse moves. It records positions for auto-scroll, creates the ghosts once the
        /// cursor has left the pressed button, moves them with the mouse and updates the cursor.
        /// </summary>
        public void UpdateDrag(object sender, MouseEventArgs e)
        {
            LastMousePosition = e.GetPosition(WinSkattMainClass.WinSkattMain.Instance.GetActiveTabCtrl());
            LastMousePosition2 = e.GetPosition(Canvas);

            if (!Dragging)
            {
                // While not dragging, the timer is kept current so the first auto-scroll frame
                // after a drag starts does not see a large time gap.
                deltaTimeHelper = DateTime.Now;
                return;
            }

            if (DragElements.Count == 0)
            {
                System.Windows.Point temp = e.GetPosition(Canvas);
                System.Windows.Point buttonPos = CurrentDragButton.TransformToAncestor(Canvas).Transform(new System.Windows.Point(0, 0));
                // The ghosts are created only after the cursor leaves the pressed button's bounds,
                // so a plain click or double-click never starts a visible drag.
                if (buttonPos.X > temp.X || buttonPos.X + CurrentDragButton.ActualWidth < temp.X ||
                    buttonPos.Y > temp.Y || buttonPos.Y + CurrentDragButton.ActualHeight < temp.Y)
                {
                    SetupDragElements(sender, e);
                }
            }
            else
            {
                for (int i = 0; i < DragElements.Count; i++)
                {
                    Canvas.SetLeft(DragElements[i].stackPanel, e.GetPosition(Canvas).X + StartDragMousePosition.X + DragElements[i].offset.X);
                    Canvas.SetTop(DragElements[i].stackPanel, e.GetPosition(Canvas).Y + StartDragMousePosition.Y + DragElements[i].offset.Y);
                }

                // Cursor feedback is skipped unless CanDropToSort is set.
                if (!CanDropToSort)
                {
                    return;
                }
            }

            // Also runs right after the ghosts are first created, since DragElements is no longer
            // empty then.
            if (Dragging && DragElements.Count > 0)
            {
                System.Windows.Point temp = e.GetPosition(Canvas);
                UpdateDragCursor(temp);
            }
        }

        /// <summary>
        /// Ends a drag. For each ghost it checks whether the real element may be dropped on the
        /// last valid target. If so, it moves the element there, replaces its form's links with a
        /// link to the target's form and recalculates the target's worksheet. It records one change
        /// action if anything moved, then cleans up. It uses neither argument, so GoToForm passes
        /// nulls.
        /// </summary>
        private void EndDrag(object sender, MouseButtonEventArgs e)
        {
            Mouse.SetCursor(Cursors.Arrow);
            // A press and release without leaving the button created no ghosts, so only the flag
            // is reset.
            if (DragElements.Count == 0)
            {
                Dragging = false;
                return;
            }

            bool movedForm = false;

            object moveOldForms = GetCurrentForms();


            if (Dragging && DragElements.Count > 0 && LastValidDraggingElement != null)
            {
                for (int i = 0; i < DragElements.Count; i++)
                {
                    if (GetCanBeChild((System.Windows.Controls.TreeViewItem)((System.Windows.Controls.StackPanel)DragElements[i].realbutton.Parent).Parent, LastValidDraggingElement))
                    {
                        // The real element goes to index 0 under the target before its links are
                        // replaced.
                        MoveElement(0, (System.Windows.Controls.TreeViewItem)((System.Windows.Controls.StackPanel)DragElements[i].realbutton.Parent).Parent, LastValidDraggingElement);
                        GetElementObject(GetButton(((System.Windows.Controls.StackPanel)DragElements[i].realbutton.Parent).Parent)).Form.RemoveAllLinks();

                        if (((Button)((StackPanel)LastValidDraggingElement.Header).Children[0]).Tag.GetType() == typeof(ElementObject))
                        {
                            Form link = ((ElementObject)(((Button)((StackPanel)LastValidDraggingElement.Header).Children[0]).Tag)).Form;
                            GetElementObject(GetButton(((System.Windows.Controls.StackPanel)DragElements[i].realbutton.Parent).Parent)).Form.AddLink(link);
                            // A worksheet for the target form is created from its first page and
                            // multiple, prepared, and summed, so the new link is reflected in the
                            // target's totals.
                            CommonWinSkattFunctions.WinSkattFormWorksheet worksheet = (CommonWinSkattFunctions.WinSkattFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.CreateTemplateForm(link.GetFirstPageNo(), link.MultNo);
                            worksheet.FarPreProcessForm();
                            worksheet.FarSumAll();
                        }

                        movedForm = true;
                    }
                }
            }

            // Every dragged element has its messages refreshed and its ghost removed, whether or
            // not it moved.
            for (int i = 0; i < DragElements.Count; i++)
            {
                InitializeMessages(GetButton(((System.Windows.Controls.StackPanel)DragElements[i].realbutton.Parent).Parent));
                Canvas.Children.Remove(DragElements[i].stackPanel);
            }

            if (movedForm)
            {
                object moveNewForms = GetCurrentForms();
                WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(moveOldForms, moveNewForms)));


            }
            else
            {
                ((List<WinSkattEventManager.FormTree_Object>)moveOldForms).Clear();
            }

            Dragging = false;
            Canvas.UpdateLayout();
            LastValidDraggingElement = null;
            UpdateMessages(TreeViewItem_Forms1);

            DestroyLines();
            UpdateLines();
            SortByDepa(TreeViewItem_Forms1);
            // Cleared last, because the loops above still read realbutton from each ghost.
            DragElements.Clear();
        }

        /// <summary>
        /// A mouse press outside the root clears all selection; the panels are refreshed in either
        /// case.
        /// </summary>
        public void MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!TreeViewItem_Forms1.IsMouseOver)
            {
                ClearAllSelectedElements(TreeViewItem_Forms1);
            }
            UpdateContextPanels();
        }

        /// <summary>
        /// LayoutUpdated fires often. Lines are rebuilt only when NeedLineUpdate has been set, and
        /// the flag is cleared so one request causes one redraw.
        /// </summary>
        public void TreeViewLayoutUpdated(object sender, EventArgs e)
        {
            if (initialized)
            {

                if (NeedLineUpdate)
                {
                    DestroyLines();
                    UpdateLines();
                    NeedLineUpdate = false;
                }
            }
        }

        /// <summary>
        /// Auto-scrolls while dragging when the mouse is within 75 units of the tab's top or bottom
        /// edge. Speed grows as the mouse nears the edge and scales with the time since the last
        /// frame.
        /// </summary>
        private void Update_Rendering(object sender, EventArgs e)
        {
            // (-1, -1) marks an unknown mouse position. With no position or no ghosts, nothing
            // scrolls and the timer is reset.
            if ((LastMousePosition.X == -1 && LastMousePosition.Y == -1) || DragElements.Count == 0)
            {
                deltaTimeHelper = DateTime.Now;
                return;
            }

            DateTime now = DateTime.Now;
            TimeSpan ts = now - deltaTimeHelper;
            double deltaTime = ts.TotalSeconds;

            double normalizer = LastMousePosition.Y;

            if (normalizer < 75)
            {
                // Example: Y 15 gives a factor of 1 - 15/75 = 0.8, so the view scrolls up by
                // scrollSpeed × elapsed seconds × 0.8.
                normalizer = 1 - (normalizer / 75);
                MainScreen_Scroller.ScrollToVerticalOffset(MainScreen_Scroller.VerticalOffset - (scrollSpeed * deltaTime * normalizer));
            }

            normalizer = LastMousePosition.Y + 75;

            if (normalizer > WinSkattMainClass.WinSkattMain.Instance.GetActiveTabCtrl().ActualHeight)
            {
                // Example: tab height 600 and Y 570 give (645 - 600) / 75 = 0.6, so the view
                // scrolls down at 0.6 of full speed.
                normalizer = (normalizer - WinSkattMainClass.WinSkattMain.Instance.GetActiveTabCtrl().ActualHeight) / 75;
                MainScreen_Scroller.ScrollToVerticalOffset(MainScreen_Scroller.VerticalOffset + (scrollSpeed * deltaTime * normalizer));
            }

            // The timer advances only when time has passed, so frames with zero elapsed time add
            // up instead of being lost.
            if (deltaTime != 0)
            {
                deltaTimeHelper = now;
            }
        }

        /// <summary>
        /// Wheel turns over the tree scroll the outer scroller the same way.
        /// </summary>
        private void TreeView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MainScreen_Scroller_PreviewMouseWheel(sender, e);
        }

        private void MainScreen_Scroller_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel unit moves 0.25 of a unit. Example: one notch with Delta 120 scrolls up
            // by 30, and -120 scrolls down by 30.
            MainScreen_Scroller.ScrollToVerticalOffset(MainScreen_Scroller.VerticalOffset - (e.Delta * 0.25));
        }

        /// <summary>
        /// Opens the form behind a double-clicked element. It first ends any drag, then writes the
        /// label text after the colon into a field of that form's multiple.
        /// </summary>
        private void GoToForm(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Button button = sender as Button;

            if (button == null)
            {
                return;
            }

            // EndDrag ignores its arguments, so passing nulls here is enough.
            EndDrag(null, null);
            Form destinationForm = GetElementObject(button).Form;
            string text = ((TextBlock)((StackPanel)button.Content).Children[0]).Text;

            // Labels built by this page contain ": ". Example: "Label: Foo 25%" gives "Foo 25%"
            // after trimming. A label without a colon has no second part, and a colon in the value
            // keeps only the text before it.
            string[] splittText = text.Split(new char[] { ':' });

            SetField(750000003, splittText[1].Trim(), destinationForm.MultNo);

            // The form is shown only after the field has been set.
            WinSkattMainClass.WinSkattMain.Instance.ShowForm(destinationForm.FormNo, destinationForm.MultNo);

        }
    }
}
#pragma warning restore 1591
