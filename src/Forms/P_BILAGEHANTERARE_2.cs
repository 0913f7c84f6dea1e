/*
 * Shows the forms of the current form model as buttons in two WPF tree views, rooted at
 * TreeViewItem_Forms1 for forms that CheckLinkedForms accepts and at TreeViewItem_Forms2 for the
 * rest, with connector lines, selection, context menus and drag-and-drop linking. PreProcessForm
 * builds the tree once from FormModel.Formlist into static fields; later visits reconcile it with
 * the model, then attach handlers, sort, resize the canvas and redraw lines. PostProcessForm
 * detaches handlers and keeps the scroll offset; ResetPage2 clears the statics so the next visit
 * rebuilds. Marking, deleting, unlinking and dropping record the prior state as an action through
 * the event manager, then refresh the affected parts of the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using CoreCommonTypes;
using CoreFormModel;
using CoreSharedResources.Dialogs;
using CommonWinSkattFunctions;
using WinSkattEventManager;
using WinSkattMainClass;
using static CoreInfo.ApplicationInfo;
using Page = CoreFormModel.Page;
namespace Forms
{
    /// <summary>
    /// All visual references below are static, so every instance of this page shares them and they
    /// outlive any one instance; initialized tells whether they currently point at live controls.
    /// Instance methods act on whichever tree the last first-time PreProcessForm built, until
    /// ResetPage2 sets them to null.
    /// </summary>
    public class P_BILAGEHANTERARE_2 : P_BILAGEHANTERARE
    {
        /// <summary>
        /// False until the first PreProcessForm builds the tree, and false again after ResetPage2.
        /// It chooses between the full build and the reconcile path in PreProcessForm.
        /// PostProcessForm, ResetPage2 and the window-level drag handlers return early while it is
        /// false, because the static controls may then be null.
        /// </summary>
        public static bool initialized = false;
        /// <summary>
        /// Vertical scroll position kept between visits: PostProcessForm stores the scroller's
        /// offset, PreProcessForm scrolls back to it, and ResetPage2 sets it to 0 so a rebuilt page
        /// starts at the top.
        /// </summary>
        public static double startupVerticalOffset;
        /// <summary>
        /// Scroller that hosts the whole page, found by walking up from the page canvas in
        /// PreProcessForm. Both mouse-wheel handlers and the drag auto-scroll in Update_Rendering
        /// move this scroller, and its offset is what startupVerticalOffset saves.
        /// </summary>
        public static ScrollViewer MainScreen_Scroller;
        /// <summary>
        /// Each tree view must hold a Canvas at item 0 for connector lines and the root
        /// TreeViewItem at item 1; PreProcessForm reads them by those indexes.
        /// </summary>
        public static TreeView TreeView1;
        public static TreeView TreeView2;
        public static TreeViewItem TreeViewItem_Forms1;
        public static TreeViewItem TreeViewItem_Forms2;
        /// <summary>
        /// Template element taken from the first child of TreeViewItem_Forms1 and then detached.
        /// CreateNewElement and CreateNewDragElement copy its styles, sizes and header layout from
        /// it, so it must stay non-null for as long as elements are created.
        /// </summary>
        public static TreeViewItem TreeViewItem_DefaultElement;
        /// <summary>
        /// LineCanvas1 and LineCanvas2 are item 0 of each tree view; CreateLines adds the connector
        /// Path objects to them and DestroyLines removes every Path child again.
        /// </summary>
        public static Canvas LineCanvas1;
        public static Canvas LineCanvas2;
        /// <summary>
        /// Style template for connector lines; CreateNewLine copies its geometry, brushes and
        /// stroke settings. It is removed from Canvas during setup so the template itself is never
        /// drawn.
        /// </summary>
        public static Path Path_DefaultElement;
        /// <summary>
        /// Canvas that holds the page's Viewbox chain; UpdateCanvasHeight sizes it together with
        /// the page Canvas.
        /// </summary>
        public static Canvas MainScreen_Canvas;

        /// <summary>
        /// Passes the page and multiple numbers straight to P_BILAGEHANTERARE; all setup happens in
        /// PreProcessForm, because the controls it uses are static and shared.
        /// </summary>
        public P_BILAGEHANTERARE_2(System.Int64 pageNo, System.Int64 multNo) : base(pageNo, multNo)
        {}

        /// <summary>
        /// Runs each time the page is shown. The first call builds the tree and later calls bring
        /// the existing tree in line with the model. Both then go through one refresh sequence
        /// whose order matters: handlers are reattached, elements are nested and sorted, and layout
        /// is updated, and only after that are the canvas height and lines measured, because both
        /// read positions with TransformToAncestor. Always returns 0.
        /// </summary>
        public override System.Int32 PreProcessForm()
        {
            // Base processing runs first so its state is ready before the static tree is touched.
            base.PreProcessForm();
            if (initialized == false)//create and populate the tree with forms.
            {
                // The page canvas is reached through its templated parent, a ContentControl, whose
                // parent is a Canvas inside a Viewbox inside the ScrollViewer. Each step is an as
                // cast, so any change to that visual nesting turns one of these into null and the
                // next member access throws.
                Canvas mainCanvas = ((Canvas.TemplatedParent as ContentControl).Parent) as Canvas;
                Viewbox mainViewBox = ((((Canvas.TemplatedParent as ContentControl).Parent) as Canvas).Parent as Viewbox);
                MainScreen_Scroller = ((((((Canvas.TemplatedParent as ContentControl).Parent) as Canvas).Parent as Viewbox).Parent as ScrollViewer));
                
                // Pinning the Viewbox to the top left keeps the content anchored when
                // UpdateCanvasHeight later changes the canvas height.
                mainViewBox.HorizontalAlignment = HorizontalAlignment.Left;
                mainViewBox.VerticalAlignment = VerticalAlignment.Top;
                MainScreen_Canvas = mainCanvas;

                // Named parts are looked up in the page canvas's name scope, so these names must
                // match the page template.
                TreeView1 = Canvas.FindName("MyTreeView") as TreeView;
                TreeView2 = Canvas.FindName("MyTreeView2") as TreeView;
                Path_DefaultElement = Canvas.FindName("DefaultPath") as Path;
                // Item 0 of each tree view must be the line Canvas and item 1 the root
                // TreeViewItem. The types are not checked, and other content at those indexes
                // leaves these fields null.
                LineCanvas1 = TreeView1.Items[0] as Canvas;
                LineCanvas2 = TreeView2.Items[0] as Canvas;
                TreeViewItem_Forms1 = (TreeView1.Items[1] as TreeViewItem);
                TreeViewItem_Forms2 = (TreeView2.Items[1] as TreeViewItem);
                // The template element is the first child of the first root. It is detached here
                // so only generated elements appear in the tree, but it stays in a field as the
                // source for copies.
                TreeViewItem_DefaultElement = TreeViewItem_Forms1.Items[0] as TreeViewItem;
                RemoveElement(TreeViewItem_DefaultElement);
                Canvas.Children.Remove(Path_DefaultElement);

                SetImages();

                //set background color
                if ((WinSkattMain.Instance.RenderingTier == 0))
                {
                    // With RenderingTier 0 the scroller gets a flat solid brush; otherwise a
                    // two-stop vertical gradient is built from XAML markup through
                    // GetLinearGradientBrushFromString.
                    MainScreen_Scroller.Background = new SolidColorBrush(Colors.WhiteSmoke);
                }else
                {
                    MainScreen_Scroller.Background = GetLinearGradientBrushFromString("<LinearGradientBrush EndPoint=\"0.5,1\" StartPoint=\"0.5,0\"><GradientStop Color=\"#CCD0D0FF\" Offset=\"1\"/><GradientStop Color=\"#00000000\" Offset=\"0\"/></LinearGradientBrush>");
                }

                // The tree is filled before initialized becomes true, so if building throws, the
                // next visit tries the full build again.
                CreateTreeFromForms();
                initialized = true;
            }else
            {
                // Reconcile path: UpdateTree adds elements for forms that have appeared in the
                // model and removes those whose forms are gone. The messages and text of every
                // element are then refreshed and the selection is cleared, so no selection carries
                // over into a new visit.
                UpdateTree();
                UpdateMessages(TreeViewItem_Forms1);
                UpdateMessages(TreeViewItem_Forms2);
                UpdateText(TreeViewItem_Forms1);
                UpdateText(TreeViewItem_Forms2);
                ClearAllSelectedElements(TreeViewItem_Forms1);
                ClearAllSelectedElements(TreeViewItem_Forms2);
            }
           
            // Restores the offset saved by PostProcessForm, or 0 after ResetPage2. UpdateLayout
            // applies it before the positions below are measured.
            MainScreen_Scroller.ScrollToVerticalOffset(startupVerticalOffset);
            MainScreen_Scroller.UpdateLayout();

            // Handlers are removed before they are added, so repeated visits never attach a
            // handler twice; removing a delegate that is not attached does nothing in C#.
            RemoveEvents();
            AddEvents();

            // Both roots go through UpdateConnections and then SortByIndex, the same pair that
            // EndDrag and the link menu action call after a link changes.
            UpdateConnections(TreeViewItem_Forms1);
            UpdateConnections(TreeViewItem_Forms2);
            SortByIndex(TreeViewItem_Forms1);
            SortByIndex(TreeViewItem_Forms2);

            // Layout is forced so UpdateCanvasHeight and UpdateLines read the positions of
            // elements that were just added or moved. Lines are destroyed first because
            // UpdateLines only adds paths.
            Canvas.UpdateLayout();
            UpdateCanvasHeight();
            DestroyLines();
            UpdateLines();
            // The context panel is set for the current selection, which is empty after a
            // reconcile.
            UpdateContextPanels();
            return 0;
        }

        /// <summary>
        /// Runs when the page is left. Nothing is torn down if the tree was never built, because
        /// the static controls would still be null.
        /// </summary>
        public override System.Int32 PostProcessForm()
        {
             base.PostProcessForm();
            if (initialized == false)
            {
                return 0;
            }
            // Detaches every handler attached by AddEvents, including the per-frame Rendering
            // handler and the main window handlers, which would otherwise keep firing while other
            // pages are shown.
            RemoveEvents();

            // Saved so the next PreProcessForm can scroll back to the same position.
            startupVerticalOffset = MainScreen_Scroller.VerticalOffset;
            WriteToRegristry();
            SetOldWorksheetAppearance();
            // Any drag copies left over are forgotten; EndDrag returns early when this list is
            // empty.
            DragElements.Clear();
            return 0;
        }
        /// <summary>
        /// Forwards to the base unchanged and returns 0.
        /// </summary>
        public override System.Int32 ProcessControl(System.Int64 controlNo)
        {
            base.ProcessControl(controlNo);
            return 0; 
        }
        /// <summary>
        /// Returns false only when exactly one element is selected and its form passes
        /// FormInfo.IsMainForm. With no selection, or with several selected, it returns true; in
        /// that case DeleteSelectedElements skips main forms on its own.
        /// </summary>
        public bool CanRemove()
        {
            if (GetNumberOfElementsSelected() == 1)
            {
                List<TreeViewItem> elementsThatAreSelected = new List<TreeViewItem>();
                GetSelectedElements(TreeViewItem_Forms1, ref elementsThatAreSelected);
                GetSelectedElements(TreeViewItem_Forms2, ref elementsThatAreSelected);
                if (FormInfo.IsMainForm(GetElementObject(GetButton(elementsThatAreSelected[0])).Form.FormNo))//Incomestatement can not remove himself.
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Decides whether possibleChild may be dropped under possibleParent. The first root never
        /// accepts drops. The second root accepts any form except one passing IsMainForm;
        /// &amp;&amp; binds tighter than ||, so the first test reads "first root, or a main-form
        /// child going to the second root". Any other parent is accepted only when its FormNo
        /// appears in the list GetFatherFormNo returns for the child. MultNo is not compared, so
        /// every multiple of an allowed father form qualifies.
        /// </summary>
        bool GetCanBeChild(TreeViewItem possibleChild, TreeViewItem possibleParent)
        {
            Form childForm = (GetElementObject(GetButton(possibleChild))).Form;
            Form parentForm = (GetElementObject(GetButton(possibleParent))).Form;
            if (TreeViewItem_Forms1 == possibleParent || FormInfo.IsMainForm(childForm.FormNo) && TreeViewItem_Forms2 == possibleParent)
            {//Main form always stay in the top of Wesheetsblanketter and can never be a child.
                return false;
            }
            if (TreeViewItem_Forms2 == possibleParent)
            {//The rest of the tree. no special rules.
                return true;
            }
            // The list is looked up from the model's main form. Each entry is unboxed as long at
            // the comparison below, so the entries must be boxed Int64 values.
            ArrayList fatherFormNoList = GetFatherFormNo(WinSkattMain.Instance.AnyForm.GetMainForm(null), childForm.FormNo);
            for (int i = 0; i < fatherFormNoList.Count; i++)
            {
                // A list holding the single entry 0 means the child has no father form, so no
                // element can take it. Example: the list {0} returns false here; the list {0, 12}
                // passes over the 0 and still matches a parent whose FormNo is 12.
                if (FormatString.StringToLong(fatherFormNoList[i].ToString()) == 0 && fatherFormNoList.Count == 1)//no father
                {//Can not be connected to higher forms than the main form. But the main form can have no connections.
                    return false;
                }
                if ((long)fatherFormNoList[i] == parentForm.FormNo)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Static reset that forces a full rebuild on the next PreProcessForm. The steps are
        /// ordered. The active instance's PostProcessForm must run before initialized turns false,
        /// because it returns early once that flag is cleared. DestroyLines must run before the
        /// line canvases are set to null, because it dereferences them.
        /// </summary>
        public static void ResetPage2()
        {
            //The position of the scroll view will be forgotten. reset to top.
            if(initialized == false)
            {
                return;
            }
            //To prevent possible errors with item removal after a failed call of postprocessform (unknown why it fails). 
            if(GeneralFormsInit.P_BILAGEHANTERARE_2_Init.GetActiveForm() != null && WinSkattMain.Instance.ActiveForm != null &&
                WinSkattMain.Instance.ActiveForm.FormNo == 1)
            {
                // Runs the instance teardown while the static controls are still live, so handlers
                // come off and DragElements is cleared. This happens only when an active page
                // instance exists and the active form has FormNo 1.
                GeneralFormsInit.P_BILAGEHANTERARE_2_Init.GetActiveForm().PostProcessForm();
            }
            initialized = false;
            // Items are emptied top-down and then every static reference is set to null. The next
            // PreProcessForm finds initialized false and looks all of them up again from the new
            // page.
            TreeViewItem_Forms1.Items.Clear();
            TreeViewItem_Forms2.Items.Clear();
            TreeView1.Items.Clear();
            TreeView2.Items.Clear();
            TreeViewItem_DefaultElement.Items.Clear();
            TreeView1 = null;
            TreeView2 = null;
            TreeViewItem_Forms1 = null;
            TreeViewItem_Forms2 = null;
            TreeViewItem_DefaultElement = null;
            Path_DefaultElement = null;
            MainScreen_Scroller = null;
            DestroyLines();
            LineCanvas1 = null;
            LineCanvas2 = null;
            MainScreen_Canvas = null;
            // The saved scroll position is discarded as well, so a rebuilt page opens at the top
            // even though the PostProcessForm call above stored the current offset.
            startupVerticalOffset = 0.0;
        }
        //--------EVENTS---------
        void AddEvents()
        {
            // Attaches every page handler. RemoveEvents must detach exactly the same set, because
            // both run on each visit and a handler left out of either would pile up or be lost.
            TreeView1.LayoutUpdated += TreeViewLayoutUpdated;
            TreeView2.LayoutUpdated += TreeViewLayoutUpdated;


            // Wheel events over either tree go to the same scrolling as the page scroller, so the
            // whole page scrolls as one.
            TreeView1.PreviewMouseWheel += TreeView_PreviewMouseWheel;
            TreeView2.PreviewMouseWheel += TreeView_PreviewMouseWheel;


            (TreeViewItem_Forms1.Header as Button).MouseDoubleClick += ToggleExpanded;
            (TreeViewItem_Forms2.Header as Button).MouseDoubleClick += ToggleExpanded;

            // Losing keyboard focus in the main window, or pressing the right mouse button
            // anywhere in it, cancels a drag through InterruptDrag.
            WinSkattMain.Instance.MainWindow.IsKeyboardFocusWithinChanged += DragWasInterrupted;
            WinSkattMain.Instance.MainWindow.PreviewMouseRightButtonDown += DragWasInterrupted_RightClick;

            MainScreen_Scroller.PreviewMouseWheel += MainScreen_Scroller_PreviewMouseWheel;

            // CompositionTarget.Rendering is a static WPF event raised once per rendered frame. It
            // drives the auto-scroll while dragging, and because it is static it keeps this
            // instance reachable until RemoveEvents detaches it.
            CompositionTarget.Rendering += Update_Rendering;

            // Per-element handlers are attached recursively to every element button under both
            // roots.
            AddEvents(TreeViewItem_Forms1);
            AddEvents(TreeViewItem_Forms2);
        }
        void RemoveEvents()
        {
            TreeView1.LayoutUpdated -= TreeViewLayoutUpdated;
            TreeView2.LayoutUpdated -= TreeViewLayoutUpdated;
            

            (TreeViewItem_Forms1.Header as Button).MouseDoubleClick -= ToggleExpanded;
            (TreeViewItem_Forms2.Header as Button).MouseDoubleClick -= ToggleExpanded;


            TreeView1.PreviewMouseWheel -= TreeView_PreviewMouseWheel;
            TreeView2.PreviewMouseWheel -= TreeView_PreviewMouseWheel;

            WinSkattMain.Instance.MainWindow.IsKeyboardFocusWithinChanged -= DragWasInterrupted;
            WinSkattMain.Instance.MainWindow.PreviewMouseRightButtonDown -= DragWasInterrupted_RightClick;

            MainScreen_Scroller.PreviewMouseWheel -= MainScreen_Scroller_PreviewMouseWheel;

            CompositionTarget.Rendering -= Update_Rendering;

            RemoveEvents(TreeViewItem_Forms1);
            RemoveEvents(TreeViewItem_Forms2);
        }

        /// <summary>
        /// Walks the subtree depth-first and attaches five handlers to each element button:
        /// double-click navigation, drag start, drop, selection click and context menu building.
        /// Every child is taken as a TreeViewItem whose button GetButton can find. A null item is
        /// ignored.
        /// </summary>
        void AddEvents(TreeViewItem item)
        {
            if (item == null)
            {
                return;
            }
            for (int i = 0; i < item.Items.Count; i++)
            {
                Button tmpElement = GetButton(item.Items[i]);
                tmpElement.MouseDoubleClick += GoToForm;
                tmpElement.PreviewMouseLeftButtonDown += StartDrag;
                tmpElement.PreviewMouseLeftButtonUp += EndDrag;
                tmpElement.Click += Element_Click;
                tmpElement.ContextMenuOpening += ContextMenuInitialize;
                if ((item.Items[i] as TreeViewItem).Items.Count > 0)
                {
                    AddEvents(item.Items[i] as TreeViewItem);
                }
            }
        }
        /// <summary>
        /// Mirror of AddEvents(TreeViewItem). It must remove the same five handlers, or elements
        /// kept across visits would gain one more copy of a handler on each visit.
        /// </summary>
        void RemoveEvents(TreeViewItem item)
        {
            if (item == null)
            {
                return;
            }
            for (int i = 0; i < item.Items.Count; i++)
            {
                Button tmpElement = GetButton(item.Items[i]);
                tmpElement.MouseDoubleClick -= GoToForm;
                tmpElement.PreviewMouseLeftButtonDown -= StartDrag;
                tmpElement.PreviewMouseLeftButtonUp -= EndDrag;
                tmpElement.Click -= Element_Click;
                tmpElement.ContextMenuOpening -= ContextMenuInitialize;
                if ((item.Items[i] as TreeViewItem).Items.Count > 0)
                {
                    RemoveEvents(item.Items[i] as TreeViewItem);
                }
            }
        }
        //-----------------------
        void UpdateTree()
        {
            // Brings an existing tree in line with FormModel.Formlist. The filter (series 1,
            // IncludeInFormManager true, IncludeInTree false) is the same here, in
            // CreateTreeFromForms and in RemoveInvalidItems. If these three ever differ, a form is
            // added here and removed again at once, or the reverse.
            bool ElementExists = false;
            for (int i = 0; i < FormModel.Formlist.Count; i++)
            {
                Form tmpForm = FormModel.Formlist[i] as Form;
                if (FormInfo.GetSerie(tmpForm.FormNo) == 1 &&
                   IncludeInFormManager(tmpForm.FormNo) == true &&
                   IncludeInTree(tmpForm.FormNo) == false)
                {

                    // Elements are identified by FormNo plus MultNo, and both roots are searched
                    // in full, so a form nested anywhere is found. Example: a form with FormNo 12
                    // and MultNo 2 that already sits under some parent in the second root is not
                    // added again.
                    ElementExists = CheckForMissingForms(tmpForm, TreeViewItem_Forms1);
                    if (ElementExists == false)
                    {//Now check TreeViewItem_Forms2
                        ElementExists = CheckForMissingForms(tmpForm, TreeViewItem_Forms2);
                    }
                    if (ElementExists == false)
                    {
                        ElementExists = false;
                        // The displayed text is GetText followed by GetNameFromForm;
                        // CreateNewElement stores the GetText part alone as the element name.
                        string elementNameText = GetText(tmpForm);
                        string elementName = elementNameText + GetNameFromForm(tmpForm.FormNo, tmpForm.MultNo, FormModel);

                        // A new element is always added at the top level of a root: the first root
                        // when CheckLinkedForms accepts the form, otherwise the second.
                        TreeViewItem newElement = CreateNewElement(elementName, elementNameText, (WinSkattMain.Instance.GetPrintForm(tmpForm.FormNo, tmpForm.EnclNoInternal)), tmpForm);
                        if (CheckLinkedForms(tmpForm))
                        { //One form should be connected to a blanket and the other selected blankets.
                            TreeViewItem_Forms1.Items.Add(newElement);
                        }
                        else
                        {
                            TreeViewItem_Forms2.Items.Add(newElement);
                        }
                    }
                }
            }
            // Removal runs after the additions, so it also sees elements added in this pass; those
            // pass the same filter and stay.
            RemoveInvalidItems(TreeViewItem_Forms1);
            RemoveInvalidItems(TreeViewItem_Forms2);
        }
        /// <summary>
        /// Removes from the subtree under parent every element whose form no longer passes the
        /// filter or is no longer in FormModel.Formlist. Each element is compared against the whole
        /// form list by FormNo and MultNo.
        /// </summary>
        void RemoveInvalidItems(TreeViewItem parent)
        {
            bool ElementExists = false;
            bool itemRemoved = false;
            // Items.Count is read on every pass because RemoveElement shrinks the list. The item
            // after a removed one moves down into index i, so i is stepped back to visit it.
            for (int i = 0; i < parent.Items.Count; i++)
            {
                TreeViewItem tmpItem = parent.Items[i] as TreeViewItem;
                for (int j = 0; j < FormModel.Formlist.Count; j++)
                {
                    Form tmpForm = FormModel.Formlist[j] as Form;
                    if (FormInfo.GetSerie(tmpForm.FormNo) == 1 &&
                        IncludeInFormManager(tmpForm.FormNo) == true &&
                        IncludeInTree(tmpForm.FormNo) == false &&
                        GetElementObject(GetButton(tmpItem)).Form.FormNo == tmpForm.FormNo &&
                        GetElementObject(GetButton(tmpItem)).Form.MultNo == tmpForm.MultNo)
                    {
                        ElementExists = true;
                        break;
                    }
                }
                if (ElementExists == false)
                {
                    // Before an element is removed, its children are moved out with
                    // DisconnectChildren, which unlinks them and places them under a root, so
                    // valid forms are not lost along with an invalid parent. The loop repeats
                    // because each call starts at child index 0 until none remain.
                    while (tmpItem.Items.Count > 0)
                    {
                        DisconnectChildren(tmpItem, 0);
                    }
                    RemoveElement(tmpItem);
                    itemRemoved = true;
                    i--;
                }
                else
                {//Reset the ElementExist variable.
                    ElementExists = false;
                    itemRemoved = false;
                }
                // Recursion goes only into an element that stayed; itemRemoved prevents descending
                // into an element that was just taken out of the tree.
                if (tmpItem.Items.Count > 0 && itemRemoved == false)
                {
                    RemoveInvalidItems(tmpItem);
                }
            }
        }
        /// <summary>
        /// Returns true when an element for the same FormNo and MultNo exists anywhere under
        /// parent, searching depth-first. False means no such element is in that subtree, and an
        /// empty parent gives false.
        /// </summary>
        bool CheckForMissingForms(Form form, TreeViewItem parent)
        {
            bool ElementExists = false;
            for (int i = 0; i < parent.Items.Count; i++)
            {
                TreeViewItem tmpItem = parent.Items[i] as TreeViewItem;
                if (GetElementObject(GetButton(tmpItem)).Form.FormNo == form.FormNo &&
                    GetElementObject(GetButton(tmpItem)).Form.MultNo == form.MultNo)
                {
                    ElementExists = true;
                    break;
                }
                if (tmpItem.Items.Count > 0)
                {
                    // A hit in a subtree ends the search, so a later sibling cannot overwrite it.
                    ElementExists = CheckForMissingForms(form, tmpItem);
                    if (ElementExists)
                    {
                        break;
                    }
                }
            }
            return ElementExists;
        }
        /// <summary>
        /// Enables the context panel buttons and sets the panel label for the current selection.
        /// Each branch passes two parallel arrays to UpdateContextPanelButtonsVisibility, where
        /// controlEnable[k] belongs to controlNames[k]. All three branches list the same 16 names
        /// in the same order, so a name added in one branch needs its flag at the same index in
        /// every branch.
        /// </summary>
        public void UpdateContextPanels()
        {
            List<TreeViewItem> elementsThatAreSelected = new List<TreeViewItem>();
            GetSelectedElements(TreeViewItem_Forms1, ref elementsThatAreSelected);
            GetSelectedElements(TreeViewItem_Forms2, ref elementsThatAreSelected);
            List<Form> selectedForms = new List<Form>();
            bool containsFormsToPrint = CheckIfMarkedToPrint();
            bool containsAngraReport = false;
            // The SIE entry, last in each array, is disabled when form 203 exists with MultNo 1 or
            // form 604 exists at its first multiple number.
            if (WinSkattMain.Instance.AnyForm.FormExist(203, 1) ||
               WinSkattMain.Instance.AnyForm.FormExist(604, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(604)))
            {
                containsAngraReport = true;
            }
            // A single selection enables the per-form actions. MainForm and IsMultiple were set by
            // Element_Click for the last clicked element, and New, Delete and RemoveLink are off
            // for a main form.
            if (elementsThatAreSelected.Count == 1)
            {
                Form selectedForm = GetElementObject(GetButton(elementsThatAreSelected[0])).Form;
                string labelText = "";
                selectedForms.Add(selectedForm);

                //Update and set the buttons that is clickable and which is not, depending on what forms that is selected.
                string[] controlNames = { "rbFormManager_Element_GoTo", "rbFormManager_Element_New", "rbFormManager_Elements_Del", 
                                              "rbFormManager_Elements_MarkDone", "rbFormManager_Elements_MarkPrint", "rbFormManager_Elements_RemoveLink",
                                              "rbFormManager_Elements_UnMarkDone", "rbFormManager_Elements_UnMarkPrint", "rpbFormManager_Elements_Mark", 
                                              "rbAngra_Bilagehanterare",
                                              "rbGorOm_Bilagehanterare",
                                              "rbFormManager_Print_Selected",
                                              "rbFormManager_Print_Selected_PDF",
                                              "rbFormManager_Print_Marked",
                                              "rbFormManager_Print_Marked_PDF",
                                              "rbContextImportSIE2"};
                bool[] controlEnable = {true, //Go to form.
                                       !MainForm,//New form.
                                       !MainForm,//Delete selected forms.
                                       true,//Mark selected forms as done.
                                       true,//Mark selected forms to be printed.
                                       !MainForm,//Remove all links to selected forms.
                                       true,//Unmark selected forms to be considered done.
                                       true,//Unmark selected forms to be printed.
                                       true,//Mul buttons
                                        false,//Ver button (the "Ver" button does not work on main and incomestatement.) 
                                        false,//Gör om button (the "GörOm" button does not work on main and incomestatement.)
                                        true,//Print
                                        true,//Print
                                        containsFormsToPrint,//Print Marked
                                        containsFormsToPrint,//Print Marked
                                        !containsAngraReport,};//SIE
                // Only index 1, rbFormManager_Element_New, is turned off when the clicked form is
                // not multiple; the delete entry at index 2 keeps its value.
                if (IsMultiple == false)
                {
                    controlEnable.SetValue(false, 1);//No deletion or creation of new form of the multiple form at 0.
                }
                WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(controlNames, controlEnable);
                // For a form with more than one multiple, the label gets the selected element's
                // position among them, counted by walking the multiple numbers from the first.
                // Example: multiples 1, 4 and 7 with MultNo 7 selected give count 3 and the suffix
                // " - 3". If the selected number is never met, the walk stops when GetNextMultNo
                // returns 0, and the count then equals the number of multiples.
                if (WinSkattMain.Instance.FormModel.GetNoOfFormMults(selectedForm.FormNo)>1)
                {
                    Int64 count = 0;
                    Int64 currentMultNo = FormModel.GetFirstMultNo(selectedForm.FormNo);
                    while(currentMultNo != 0)
                    {                         
                        count++;
                        if(currentMultNo == selectedForm.MultNo)
                        {
                            break;
                        }
                        currentMultNo = FormModel.GetNextMultNo(selectedForm.FormNo, currentMultNo);
                    }
                    labelText = " - " + count.ToString();
                    
                }
                //Text on context panel
                WinSkattMain.Instance.UpdateContextPanelLabel(FormInfo.GetGeneralFormContextPanelName(1)  
                                                              + "-" + FormInfo.GetVisualFormName(FormInfo.GetWorksheetName(selectedForm.FormNo)) + labelText);
                WinSkattMain.Instance.UpdateContextPanelButtonLabel(selectedForms);
            }
            else if (elementsThatAreSelected.Count > 1)
            {
                // With several elements selected, Go To and New are off because both act on one
                // form, and the label shows only the general panel name.
                string[] controlNames = { "rbFormManager_Element_GoTo",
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
                                          "rbContextImportSIE2",};
                bool[] controlEnable = {false, //Go to form.
                                       false,//New form.
                                       !MainForm,//Delete selected forms.
                                       true,//Mark selected forms as done.
                                       true,//Mark selected forms to be printed.
                                       !MainForm,//Remove all links to selected forms.
                                       true,//Unmark selected forms to be considered done.
                                       true,//Unmark selected forms to be printed.
                                       true,//Mul buttons
                                       false,//Ver button (the "Ver" button does not work on main and incomestatement.) 
                                       false,//Gör om button (the "GörOm" button does not work on main and incomestatement.)
                                       true,//Print
                                       true,//Print
                                       containsFormsToPrint,//Print Marked
                                        containsFormsToPrint,//Print Marked
                                       !containsAngraReport,};//SIE

                // The forms are collected in tree order, first root then second, for the button
                // labels.
                for (int i = 0; i < elementsThatAreSelected.Count; i++)
                {
                    selectedForms.Add(GetElementObject(GetButton(elementsThatAreSelected[i])).Form);
                }
                WinSkattMain.Instance.UpdateContextPanelButtonLabel(selectedForms);
                WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(controlNames, controlEnable);
                WinSkattMain.Instance.UpdateContextPanelLabel(FormInfo.GetGeneralFormContextPanelName(1));
            }
            else if (elementsThatAreSelected.Count == 0)
            {
                // With nothing selected every per-form action is off; only the marked-print and
                // SIE entries keep their computed values.
                string[] controlNames = { "rbFormManager_Element_GoTo", "rbFormManager_Element_New", "rbFormManager_Elements_Del", 
                                              "rbFormManager_Elements_MarkDone", "rbFormManager_Elements_MarkPrint", "rbFormManager_Elements_RemoveLink",
                                              "rbFormManager_Elements_UnMarkDone", "rbFormManager_Elements_UnMarkPrint", "rpbFormManager_Elements_Mark",
                                              "rbAngra_Bilagehanterare",
                                              "rbGorOm_Bilagehanterare",
                                              "rbFormManager_Print_Selected",
                                              "rbFormManager_Print_Selected_PDF",
                                              "rbFormManager_Print_Marked",
                                              "rbFormManager_Print_Marked_PDF",
                                              "rbContextImportSIE2"};
                bool[] controlEnable = { false, //Go to form.
                                       false,//New form.
                                       false,//Delete selected forms.
                                       false,//Mark selected forms as to be considered done.
                                       false,//Mark selected forms to be printed.
                                       false,//Remove all links to selected forms.
                                       false,//Unmark selected forms to not be considered done.
                                       false,//Unmark selected forms to not be printed.
                                       false,//Mul buttons
                                       false,//Ver button
                                       false,//Gör om button
                                       false,//Print
                                       false,//Print
                                       containsFormsToPrint,//Print Marked
                                        containsFormsToPrint,//Print Marked
                                       !containsAngraReport,};//SIE

                WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(controlNames, controlEnable);
                WinSkattMain.Instance.UpdateContextPanelLabel(FormInfo.GetGeneralFormContextPanelName(1));
            }
        }
        /// <summary>
        /// Sets the mouse cursor during a drag from what lies under cursorPoint, which is in page
        /// Canvas coordinates. A root is searched only when the point lies inside its bounds, and a
        /// hit in the second root can override a result from the first. When nothing under the
        /// cursor can take the drop, LastValidDraggingElement is cleared so EndDrag makes no link.
        /// When no drag is active the state stays 0 and the cursor becomes the arrow.
        /// </summary>
        public void UpdateDragCursor(Point cursorPoint)
        {
            int cursorState = 0;// 0 - no drag possible without main window resize, 1 - everything ok, 2 - elment is above/beside treeview.
            if (Dragging)
            {
                bool canMoveToElement = false;
                Point tmpPoint;
                tmpPoint = TreeViewItem_Forms1.TransformToAncestor(Canvas).Transform(new Point(0, 0));

                // Bounds test on the root's rendered box: the top-left corner comes from
                // TransformToAncestor, and ActualWidth and ActualHeight are added to it. The
                // comparisons are strict, so a point exactly on an edge counts as outside.
                if (tmpPoint.X < cursorPoint.X && tmpPoint.X +
                TreeViewItem_Forms1.ActualWidth > cursorPoint.X &&
                tmpPoint.Y < cursorPoint.Y && tmpPoint.Y +
                TreeViewItem_Forms1.ActualHeight > cursorPoint.Y)
                {
                    UpdateDragCursorElement(TreeViewItem_Forms1, cursorPoint, ref cursorState, ref canMoveToElement);
                }
                tmpPoint = TreeViewItem_Forms2.TransformToAncestor(Canvas).Transform(new Point(0, 0));
                if (tmpPoint.X < cursorPoint.X && tmpPoint.X +
                    TreeViewItem_Forms2.ActualWidth > cursorPoint.X &&
                    tmpPoint.Y < cursorPoint.Y && tmpPoint.Y +
                    TreeViewItem_Forms2.ActualHeight > cursorPoint.Y)
                {
                    UpdateDragCursorElement(TreeViewItem_Forms2, cursorPoint, ref cursorState, ref canMoveToElement);
                }
                if (canMoveToElement == false)
                {
                    LastValidDraggingElement = null; //if no element is valid to be parent, remove lastvalidelementchecker. 
                }
            }


            // State 0 shows the arrow, 1 the hand (drop allowed) and 2 the no-entry cursor (drop
            // refused).
            if (cursorState == 0)
            {   //No valid element found and not above the canvas.
                if (Mouse.OverrideCursor != Cursors.Arrow)
                {
                    Mouse.SetCursor(Cursors.Arrow);
                }
            }
            else if (cursorState == 1)
            {
                if (Mouse.OverrideCursor != Cursors.Hand)
                {
                    Mouse.SetCursor(Cursors.Hand);
                }
            }
            else//(cursorState == 2)
            {   // cursor is above canvas.
                if (Mouse.OverrideCursor != Cursors.No)
                {
                    Mouse.SetCursor(Cursors.No);
                }
            }
        }
        /// <summary>
        /// Hit-tests the header button of treeViewItem and, if the cursor is not on it, recurses
        /// into the expanded children. A hit on the first root's header always refuses the drop. A
        /// hit on the second root's header allows it unless the pressed button's form passes
        /// IsMainForm; that case sets canMoveToElement but not LastValidDraggingElement, and
        /// EndDrag handles such drops by testing the second root's bounds. A hit on an ordinary
        /// element allows the drop when any dragged element may become its child.
        /// </summary>
        void UpdateDragCursorElement(TreeViewItem treeViewItem, Point cursorPoint, ref int changeCursor, ref bool canMoveToElement)
        {
            if (treeViewItem == TreeViewItem_Forms1)
            {
                Point buttonPoint = (TreeViewItem_Forms1.Header as Button).TransformToAncestor(Canvas).Transform(new Point(0, 0));
                // An element whose top lies below the bottom of the page Canvas is never hit,
                // because buttonPoint.Y must be less than Canvas.ActualHeight.
                if (buttonPoint.Y < Canvas.ActualHeight && cursorPoint.X > buttonPoint.X && cursorPoint.X < buttonPoint.X + (TreeViewItem_Forms1.Header as Button).ActualWidth
                    && cursorPoint.Y > buttonPoint.Y && cursorPoint.Y < buttonPoint.Y + (TreeViewItem_Forms1.Header as Button).ActualHeight)
                {
                    changeCursor = 2;
                    canMoveToElement = false;
                    return;
                }
            }
            else if (treeViewItem == TreeViewItem_Forms2)
            {
                Point buttonPoint = (TreeViewItem_Forms2.Header as Button).TransformToAncestor(Canvas).Transform(new Point(0, 0));
                if (buttonPoint.Y < Canvas.ActualHeight && cursorPoint.X > buttonPoint.X && cursorPoint.X < buttonPoint.X + (TreeViewItem_Forms2.Header as Button).ActualWidth
                    && cursorPoint.Y > buttonPoint.Y && cursorPoint.Y < buttonPoint.Y + (TreeViewItem_Forms2.Header as Button).ActualHeight)
                {
                    if (FormInfo.IsMainForm(GetElementObject(CurrentDragButton).Form.FormNo))//Fat boy(Incomestatement) always stays at top.
                    {
                        changeCursor = 2;
                        canMoveToElement = false;
                        return;
                    }
                    else
                    {
                        changeCursor = 1;
                        canMoveToElement = true;
                        return;
                    }
                }
            }
            else
            {
                Point buttonPoint = ((((treeViewItem.Header as StackPanel).Children[0]) as Button)).TransformToAncestor(Canvas).Transform(new Point(0, 0));
                if (buttonPoint.Y < Canvas.ActualHeight && cursorPoint.X > buttonPoint.X && cursorPoint.X < buttonPoint.X + GetButton(treeViewItem).ActualWidth
                && cursorPoint.Y > buttonPoint.Y && cursorPoint.Y < buttonPoint.Y + GetButton(treeViewItem).ActualHeight)
                {
                    changeCursor = 2;
                    canMoveToElement = false;
                    // One dragged element that may become a child is enough to mark the target
                    // valid. EndDrag checks each dragged element again with GetCanBeChild and
                    // moves only those that pass.
                    for (int i = 0; i < DragElements.Count; i++)
                    {
                        if (GetCanBeChild((DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem, treeViewItem))
                        {
                            changeCursor = 1;
                            LastValidDraggingElement = treeViewItem;
                            canMoveToElement = true;
                            return; //only one element must be a dropable at once.
                        }
                    }
                    return;
                }
            }
            // Only expanded elements are searched. ContainerFromIndex returns null for children
            // whose containers have not been generated, and those children are skipped.
            if (treeViewItem.IsExpanded)
            {
                int childCount = treeViewItem.Items.Count;
                for (int i = 0; i < childCount; ++i)
                {
                    TreeViewItem childElement = treeViewItem.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                    if (childElement != null)
                        UpdateDragCursorElement(childElement, cursorPoint, ref changeCursor, ref canMoveToElement);
                }
            }
        }
        /// <summary>
        /// Makes the page tall enough for the lowest visible element of the second root, with 25
        /// units added below it and never less than resizeYMinimum. Example: a bottom element whose
        /// top is at 900 with height 30 gives 955 when resizeYMinimum is smaller. When the second
        /// root is empty, the root itself is measured.
        /// </summary>
        void UpdateCanvasHeight()
        {
            if (FormNo == 0) //Do not do this if this is pageview2 from painting1, bad things will happen.
            {
                return;
            }
            TreeViewItem itemWithHighestYValue = null;
            TreeViewItem tmpTreeViewEmlenet = TreeViewItem_Forms2;

            GetLastVisibleElementOfParent(tmpTreeViewEmlenet, ref itemWithHighestYValue);

            if (itemWithHighestYValue == null)//Empty wesheetsForms
            {
                itemWithHighestYValue = tmpTreeViewEmlenet;
            }

            // The height is applied to MainScreen_Canvas first and laid out. The position is then
            // read again relative to the page Canvas, so the second height is computed after the
            // first resize has taken effect.
            Point tmpPoint = itemWithHighestYValue.TransformToAncestor(MainScreen_Canvas).Transform(new Point(0, 0));
            MainScreen_Canvas.Height = Math.Max(tmpPoint.Y + itemWithHighestYValue.ActualHeight + 25, resizeYMinimum);
            MainScreen_Canvas.UpdateLayout();
            tmpPoint = itemWithHighestYValue.TransformToAncestor(Canvas).Transform(new Point(0, 0));
            Canvas.Height = Math.Max(tmpPoint.Y + itemWithHighestYValue.ActualHeight + 25, resizeYMinimum);
            Canvas.UpdateLayout();
        }
        /// <summary>
        /// First build: every form that passes the filter gets one element, added in Formlist order
        /// at the top level of the root chosen by CheckLinkedForms. UpdateTree and
        /// RemoveInvalidItems use the same filter.
        /// </summary>
        void CreateTreeFromForms()
        {
            for (int i = 0; i < FormModel.Formlist.Count; i++)
            {
                Form tmpForm = FormModel.Formlist[i] as Form;                               
                if (FormInfo.GetSerie(tmpForm.FormNo) == 1 &&
                   IncludeInFormManager(tmpForm.FormNo) == true &&
                   IncludeInTree(tmpForm.FormNo) == false)
                { 
                    string elementNameText = GetText(tmpForm);
                    string elementName = elementNameText + GetNameFromForm(tmpForm.FormNo, tmpForm.MultNo, FormModel);

                    TreeViewItem newElement = CreateNewElement(elementName, elementNameText, (WinSkattMain.Instance.GetPrintForm(tmpForm.FormNo, tmpForm.EnclNoInternal)), tmpForm);
                    if (CheckLinkedForms(tmpForm))
                    {
                        TreeViewItem_Forms1.Items.Add(newElement);
                    }
                    else
                    {
                        TreeViewItem_Forms2.Items.Add(newElement);
                    }
                }
            }
        }
        /// <summary>
        /// Creates one element by copying styles and sizes from TreeViewItem_DefaultElement. Other
        /// code indexes into this fixed structure: a TreeViewItem whose header is a StackPanel,
        /// whose Children[0] is the Button, whose Content is a StackPanel holding one TextBlock.
        /// The element starts expanded, which UpdateLines requires before it draws lines to the
        /// children.
        /// </summary>
        TreeViewItem CreateNewElement(string text, string name, bool print, Form form)
        {
            Button templateButton = (TreeViewItem_DefaultElement.Header as StackPanel).Children[0] as Button;

            TreeViewItem result = new TreeViewItem();
            result.ItemContainerStyle = TreeViewItem_DefaultElement.ItemContainerStyle;
            result.Margin = TreeViewItem_DefaultElement.Margin;
            result.IsExpanded = true;
            result.Header = new StackPanel();
            StackPanel headerElementStack = (result.Header as StackPanel);
            headerElementStack.Children.Add(new Button());


            // Header sizing and orientation come from the template's header. Below, the button
            // gets a new ElementObject as its Tag, carrying the Form; every handler here uses that
            // Tag to get from a button back to its model form. Type is taken from the template
            // button's Tag text and Mark_Print from the caller's print flag.
            headerElementStack.Orientation = (TreeViewItem_DefaultElement.Header as StackPanel).Orientation;
            headerElementStack.HorizontalAlignment = (TreeViewItem_DefaultElement.Header as StackPanel).HorizontalAlignment;
            headerElementStack.Height = (TreeViewItem_DefaultElement.Header as StackPanel).Height;
            headerElementStack.Width = (TreeViewItem_DefaultElement.Header as StackPanel).Width;

            (headerElementStack.Children[0] as Button).Tag = new ElementObject();
            (headerElementStack.Children[0] as Button).Template = templateButton.Template;
            (headerElementStack.Children[0] as Button).Height = templateButton.Height;
            (headerElementStack.Children[0] as Button).Width = templateButton.Width;
            (headerElementStack.Children[0] as Button).ContextMenu = new ContextMenu();

            ((headerElementStack.Children[0] as Button).Tag as ElementObject).Type = templateButton.Tag.ToString();
            ((headerElementStack.Children[0] as Button).Tag as ElementObject).Name = name;
            ((headerElementStack.Children[0] as Button).Tag as ElementObject).Mark_Print = print;
            ((headerElementStack.Children[0] as Button).Tag as ElementObject).Form = form;
            ((headerElementStack.Children[0] as Button).Tag as ElementObject).Is_Selected = false;

            (headerElementStack.Children[0] as Button).Content = new StackPanel();
            ((headerElementStack.Children[0] as Button).Content as StackPanel).Background = (templateButton.Content as StackPanel).Background;
            ((headerElementStack.Children[0] as Button).Content as StackPanel).Orientation = (templateButton.Content as StackPanel).Orientation;
            ((headerElementStack.Children[0] as Button).Content as StackPanel).Height = (templateButton.Content as StackPanel).Height;
            // Short labels get a fixed content width of 200, while text of 30 characters or more
            // takes the template's width. Example: a 12-character label is 200 wide.
            if (text.Length < 30)
            {
                ((headerElementStack.Children[0] as Button).Content as StackPanel).Width = 200;    
            }
            else
            {
                ((headerElementStack.Children[0] as Button).Content as StackPanel).Width = (templateButton.Content as StackPanel).Width;                
            }
            ((headerElementStack.Children[0] as Button).Content as StackPanel).HorizontalAlignment = (templateButton.Content as StackPanel).HorizontalAlignment;

            TextBlock xTemplateText = ((templateButton.Content as StackPanel).Children[0] as TextBlock);
            TextBlock xText = new TextBlock();
            xText.Text = text;
            xText.FontFamily = new System.Windows.Media.FontFamily("Arial");
            xText.HorizontalAlignment = xTemplateText.HorizontalAlignment;
            xText.VerticalAlignment = xTemplateText.VerticalAlignment;
            xText.Margin = xTemplateText.Margin;

            ((headerElementStack.Children[0] as Button).Content as StackPanel).Children.Add(xText);
            (headerElementStack.Children[0] as Button).Cursor = Cursors.Hand;
            // Called once the Tag and content are complete, as it is for drag copies and after
            // each mark or unmark action.
            InitializeMessages(headerElementStack.Children[0] as Button);
            return result;
        }

        /// <summary>
        /// Builds a half-transparent copy of templateButton that follows the mouse during a drag.
        /// realbutton keeps the original so EndDrag can find the tree element to move, and the copy
        /// cannot take focus.
        /// </summary>
        void CreateNewDragElement(Button templateButton, MouseEventArgs e)
        {
            DragElement tmpDragElement = new DragElement();
            tmpDragElement.stackPanel = new StackPanel();
            StackPanel tmpStackPanel = tmpDragElement.stackPanel;
            tmpStackPanel.Children.Add(new Button());

            tmpStackPanel.Orientation = (TreeViewItem_DefaultElement.Header as StackPanel).Orientation;
            tmpStackPanel.HorizontalAlignment = (TreeViewItem_DefaultElement.Header as StackPanel).HorizontalAlignment;
            tmpStackPanel.Height = (TreeViewItem_DefaultElement.Header as StackPanel).Height;
            tmpStackPanel.Width = (TreeViewItem_DefaultElement.Header as StackPanel).Width;
            tmpDragElement.realbutton = templateButton;
            tmpDragElement.button = tmpStackPanel.Children[0] as Button;
            tmpDragElement.button.Template = templateButton.Template;
            tmpDragElement.button.Focusable = false;
            tmpDragElement.button.Tag = new ElementObject();
            tmpDragElement.button.Height = templateButton.Height;
            tmpDragElement.button.Width = templateButton.Width;
            (tmpDragElement.button.Tag as ElementObject).Form = (templateButton.Tag as ElementObject).Form;

            tmpDragElement.button.Content = new StackPanel();
            (tmpDragElement.button.Content as StackPanel).Background = (templateButton.Content as StackPanel).Background;
            (tmpDragElement.button.Content as StackPanel).Orientation = (templateButton.Content as StackPanel).Orientation;
            (tmpDragElement.button.Content as StackPanel).Height = (templateButton.Content as StackPanel).Height;
            (tmpDragElement.button.Content as StackPanel).Width = (templateButton.Content as StackPanel).Width;
            (tmpDragElement.button.Content as StackPanel).HorizontalAlignment = (templateButton.Content as StackPanel).HorizontalAlignment;

            TextBlock tmpButtonText = ((templateButton.Content as StackPanel).Children[0] as TextBlock);
            TextBlock tmpText = new TextBlock();
            tmpText.Text = tmpButtonText.Text;
            tmpText.HorizontalAlignment = tmpButtonText.HorizontalAlignment;
            tmpText.VerticalAlignment = tmpButtonText.VerticalAlignment;
            tmpText.Margin = tmpButtonText.Margin;
            (tmpDragElement.button.Content as StackPanel).Children.Add(tmpText);
            // With hit testing off, the copy never takes the mouse, so the real elements
            // underneath still get the mouse-up that ends the drag.
            tmpDragElement.button.IsHitTestVisible = false;
            InitializeMessages(tmpDragElement.button);

            //Set the Opacity to something that looks good with green.
            for (int i = 0; i < tmpDragElement.stackPanel.Children.Count; i++)
            {
                if (tmpDragElement.stackPanel.Children[i].GetType() == typeof(Button))
                {
                    (tmpDragElement.stackPanel.Children[i] as Button).Opacity = 0.5;
                }
                else if (tmpDragElement.stackPanel.Children[i].GetType() == typeof(System.Windows.Controls.Image))
                {
                    (tmpDragElement.stackPanel.Children[i] as System.Windows.Controls.Image).Opacity = 0.5;
                }
            }
            //Calculate the offset and set the position in canvas.
            Canvas.Children.Add(tmpDragElement.stackPanel);
            // offset is templateButton's position minus the pressed button's position, so every
            // copy keeps its distance to the pressed one. Example: a pressed button at (10, 100)
            // and another selected one at (10, 140) give offset (0, 40), so that copy follows 40
            // units lower.
            Point zeroPos1 = CurrentDragButton.TransformToAncestor(Canvas).Transform(new Point(0, 0));
            Point zeroPos2 = templateButton.TransformToAncestor(Canvas).Transform(new Point(0, 0));
            tmpDragElement.offset = new Point(zeroPos2.X - zeroPos1.X, zeroPos2.Y - zeroPos1.Y); //Get the offset between the element that is being dragged and the clone of the dragged.        
            // UpdateDrag applies the same formula on every move: mouse position plus
            // StartDragMousePosition plus the copy's offset.
            System.Windows.Controls.Canvas.SetLeft(tmpDragElement.stackPanel, e.GetPosition(Canvas).X + StartDragMousePosition.X + tmpDragElement.offset.X);
            System.Windows.Controls.Canvas.SetTop(tmpDragElement.stackPanel, e.GetPosition(Canvas).Y + StartDragMousePosition.Y + tmpDragElement.offset.Y);

            DragElements.Add(tmpDragElement);
        }
        /// <summary>
        /// Clears the selection flag on every element below parent, depth-first; parent itself
        /// keeps its state. A null parent is ignored.
        /// </summary>
        void ClearAllSelectedElements(TreeViewItem parent)
        {
            if (parent != null)
            {
                for (int i = 0; i < parent.Items.Count; i++)
                {
                    TreeViewItem tmpParent2 = parent.Items[i] as TreeViewItem;
                    SetElementSelected(tmpParent2, false);
                    for (int j = 0; j < tmpParent2.Items.Count; j++)
                    {
                        ClearAllSelectedElements(tmpParent2);
                    }
                }
            }
        }
        /// <summary>
        /// Deletes every selected element whose form does not pass IsMainForm, going through them
        /// in reverse tree order. For each one, the form's page fields are saved and a
        /// FORM_TREE_DELETE action is recorded before the form is deleted. Its children are then
        /// moved to a root and the element is removed. Lines and the context panel are rebuilt once
        /// at the end.
        /// </summary>
        public void DeleteSelectedElements()
        {
           List<TreeViewItem> elementsThatAreSelected = new List<TreeViewItem>();
             GetSelectedElements(TreeViewItem_Forms1, ref elementsThatAreSelected);
             GetSelectedElements(TreeViewItem_Forms2, ref elementsThatAreSelected);
            elementsThatAreSelected.Reverse();//Because of first in last out.
            for (int i = 0; i < elementsThatAreSelected.Count; i++)
            {
                Form form = GetElementObject(GetButton(elementsThatAreSelected[i])).Form;
                if (!FormInfo.IsMainForm(form.FormNo))//Elements selected were removable.
                {   //Returning the form to an older state is save in a list.
                    // The walk starts at GetFirstPageNo and follows GetNextPageNo until it returns
                    // 0. A page number whose page is null is still recorded, with no fields.
                    List<SavedPageOfForm> tmpPages = new List<SavedPageOfForm>();
                    Int64 tmpPageNo = form.GetFirstPageNo();
                    while (tmpPageNo != 0)
                    {
                        Page tmpPage = form.GetPage(tmpPageNo);
                        SavedPageOfForm tmpSavedPageOfForm = new SavedPageOfForm();
                        if (tmpPage!=null)
                        {
                            for (int j=0; j<tmpPage.FieldList.Count; j++)
                            {
                                tmpSavedPageOfForm.fields.Add(new Field(tmpPage.FieldList[j] as Field));
                            }
                        }
                        tmpSavedPageOfForm.pageNo = tmpPageNo;
                        tmpPageNo = form.GetNextPageNo(tmpPageNo);
                        tmpPages.Add(tmpSavedPageOfForm);
                    }
                    // The snapshot is built from the form's number, Finished flag, link, multiple
                    // number, both enclosure numbers and print mark, and it is recorded together
                    // with the saved pages.
                    FormTree_Object callback = new FormTree_Object(form.FormNo, form.Finished, form.Link, form.MultNo, form.EnclNoInternal, form.EnclNoExternal, WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal));
                    CoreEventManager.Action action = new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_DELETE, new TreeDelete_Value(callback, tmpPages));
                    // The action is added under the currently active form, not under the deleted
                    // one.
                    WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), action);// Add event.

                    // The model form is deleted while the tree element still references it through
                    // ElementObject, so the element's children can still be disconnected from that
                    // same element afterwards.
                    WinSkattMain.Instance.DeleteForm(GetElementObject(GetButton(elementsThatAreSelected[i])).Form.FormNo,
                                                          GetElementObject(GetButton(elementsThatAreSelected[i])).Form.MultNo,
                                                          false, false);
                    WinSkattMain.Instance.DeleteTabItemToWorksheet(form.FormNo, form.MultNo, false);

                    // Children are moved out until the element is empty. The preferred place is an
                    // IndexOf lookup that can return -1, which DisconnectChildren turns into 0.
                    while (((GetButton(elementsThatAreSelected[i]).Parent as StackPanel).Parent as TreeViewItem).Items.Count > 0)
                    {
                        DisconnectChildren((GetButton(elementsThatAreSelected[i]).Parent as StackPanel).Parent as TreeViewItem,
                            elementsThatAreSelected[i].Items.IndexOf(GetFirstParentOfItem((GetButton(elementsThatAreSelected[i]).Parent as StackPanel).Parent as TreeViewItem)));
                    }
                    RemoveElement((GetButton(elementsThatAreSelected[i]).Parent as StackPanel).Parent as TreeViewItem);
                }
            }
            elementsThatAreSelected.Clear();
            // Layout is brought up to date so the line positions read below reflect the removals.
            Canvas.UpdateLayout();
            UpdateText(TreeViewItem_Forms1);
            UpdateText(TreeViewItem_Forms2);
            DestroyLines();
            UpdateLines();
            UpdateContextPanels();
        }
        /// <summary>
        /// Unlinks child in the model, then moves it to the linked root at preferedPlace if it
        /// still counts as linked, or to the end of the unlinked root otherwise. A preferedPlace
        /// outside the linked root is treated as 0.
        /// </summary>
        public void DisconnectChild(TreeViewItem child, int preferedPlace)
        {
            (GetElementObject(GetButton(child))).Form.RemoveAllLinks();
            (child.Parent as TreeViewItem).Items.Remove(child);
            // CheckLinkedForms is evaluated after RemoveAllLinks, so it judges the form with no
            // link at all.
            if (CheckLinkedForms((GetElementObject(GetButton(child))).Form))
            {
                if (preferedPlace < 0 || preferedPlace > TreeViewItem_Forms1.Items.Count)
                {
                    preferedPlace = 0;
                }
                TreeViewItem_Forms1.Items.Insert(preferedPlace, child);
            }
            else
            {
                TreeViewItem_Forms2.Items.Add(child);
            }
            // Messages of both roots are refreshed because the child has changed root and link
            // state.
            UpdateMessages(TreeViewItem_Forms1);
            UpdateMessages(TreeViewItem_Forms2);
        }
        /// <summary>
        /// Moves every element of parent's subtree to a root, depth-first, and removes all their
        /// links. Each element goes into the first root at preferedPlace when CheckLinkedForms
        /// accepts it, otherwise to the end of the second root. Inserting at one index puts later
        /// elements before earlier ones: children A then B inserted at 2 leave B at 2 and A at 3,
        /// and SortObjects then reorders them. preferedPlace must not exceed the first root's item
        /// count.
        /// </summary>
        public void DisconnectChildren(TreeViewItem parent, int preferedPlace)
        {
            // -1 is what IndexOf returns when the callers' lookup finds nothing, and it is mapped
            // to the top of the first root.
            if (preferedPlace == -1)
            {
                preferedPlace = 0;
            }
            // Removing tmpItem shifts the next child into index i, so the index is stepped back to
            // visit it; the recursive call thereby empties each child too.
            for (int i = 0; i < parent.Items.Count; i++)
            {
                TreeViewItem tmpItem = parent.Items[i] as TreeViewItem;
                (GetElementObject(GetButton(tmpItem))).Form.RemoveAllLinks();
                DisconnectChildren(tmpItem, preferedPlace);
                parent.Items.Remove(tmpItem);
                i--;
                if (CheckLinkedForms((GetElementObject(GetButton(tmpItem))).Form))
                {
                    TreeViewItem_Forms1.Items.Insert(preferedPlace, tmpItem);
                }
                else
                {
                    TreeViewItem_Forms2.Items.Add(tmpItem);
                }
                SortObjects();
                UpdateMessages(TreeViewItem_Forms1);
                UpdateMessages(TreeViewItem_Forms2);
            }
        }
        /// <summary>
        /// Marks an element as selected or not by setting Is_Selected on its ElementObject and its
        /// button's Uid to "selected" or an empty string. Roots have a Button as their header
        /// rather than a StackPanel, so they are never marked themselves; passing a root clears the
        /// selection of everything under it.
        /// </summary>
        public void SetElementSelected(TreeViewItem element, bool selected = true)
        {
            if (selected == true)
            {
                if (element.Header.GetType() != typeof(Button))
                {
                    if (GetButton(element).Tag.GetType() == typeof(ElementObject))
                    {
                        GetElementObject(GetButton(element)).Is_Selected = selected;
                        GetButton(element).Uid = "selected";
                    }
                }
            }
            else
            {
                if (element.Header.GetType() != typeof(Button))
                {
                    if (GetButton(element).Tag.GetType() == typeof(ElementObject))
                    {
                        GetElementObject(GetButton(element)).Is_Selected = selected;
                        GetButton(element).Uid = "";
                    }
                }
            }
            if (TreeViewItem_Forms1 == element)
            {
                ClearAllSelectedElements(TreeViewItem_Forms1);
            }
            if (TreeViewItem_Forms2 == element)
            {
                ClearAllSelectedElements(TreeViewItem_Forms2);
            }
        }
        /// <summary>
        /// Selects the range between two elements. Each root is walked separately in tree order
        /// with fresh flags, and MainForm is set when either end passes IsMainForm. Callers clear
        /// the old selection first, as Element_Click does.
        /// </summary>
        public void SetElementsSelected(TreeViewItem from, TreeViewItem to)
        {
            bool foundFrom = false, foundTo = false;
            SetElementsSelected(from, to, TreeViewItem_Forms1, ref foundFrom, ref foundTo);
            foundFrom = false; foundTo = false;
            SetElementsSelected(from, to, TreeViewItem_Forms2, ref foundFrom, ref foundTo);
            if (FormInfo.IsMainForm(GetElementObject(GetButton(from)).Form.FormNo) ||
               FormInfo.IsMainForm(GetElementObject(GetButton(to)).Form.FormNo))
            {
                MainForm = true;
            }
            else
            {
                MainForm = false;
            }

        }
        /// <summary>
        /// Pre-order walk under parent. Once either end has been met, every element visited is
        /// selected, and the walk returns true right after it selects the second end. Example:
        /// children A, B, C, D with from = B and to = D select B, C and D. When from and to are the
        /// same element, both flags turn true on it, so only that element is selected and the walk
        /// stops.
        /// </summary>
        bool SetElementsSelected(TreeViewItem from, TreeViewItem to, TreeViewItem parent, ref bool foundFrom, ref bool foundTo)
        {
            if (parent != null)
            {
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
                    TreeViewItem parent2 = parent.Items[i] as TreeViewItem;
                    if (from == parent2)
                    {
                        foundFrom = true;
                    }
                    if (to == parent2)
                    {
                        foundTo = true;
                    }
                    if (foundFrom | foundTo)
                    {
                        SetElementSelected(parent2);
                    }
                    if ((to == parent2 || from == parent2) && foundFrom && foundTo)
                    {
                        return true;
                    }
                    if (SetElementsSelected(from, to, parent2, ref foundFrom, ref foundTo)) //Recursive call.
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Counts the selected elements under both roots; CanRemove and the context menu use it to
        /// tell a single selection from a multiple one.
        /// </summary>
        public int GetNumberOfElementsSelected()
        {
            int result = 0;
            GetNumberOfElementsSelected(TreeViewItem_Forms1, ref result);
            GetNumberOfElementsSelected(TreeViewItem_Forms2, ref result);
            return (result);
        }
        /// <summary>
        /// Removes every Path from both line canvases and leaves their other children.
        /// RemoveAt(i--) steps the index back so the child that slides into the freed slot is
        /// checked too. Both line canvases must be set, which is why ResetPage2 calls this before
        /// setting them to null.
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
            for (int i = 0; i < LineCanvas2.Children.Count; i++)
            {
                if (LineCanvas2.Children[i].GetType() == typeof(Path))
                {
                    LineCanvas2.Children.RemoveAt(i--);
                }
            }
        }
        /// <summary>
        /// Redraws the connectors of both roots. offsetRoot is StartupFirstElementOffset minus the
        /// root's current position in its tree view, and it is added to every line's position.
        /// Example: StartupFirstElementOffset (20, 40) with the root now at (20, 60) gives an
        /// offset of (0, -20).
        /// </summary>
        public void UpdateLines()
        {
            Point rootPoint = TreeViewItem_Forms1.TransformToAncestor(TreeView1).Transform(new Point(0, 0));
            Point offsetRoot = new Point();
            offsetRoot.X = this.StartupFirstElementOffset.X - rootPoint.X;
            offsetRoot.Y = this.StartupFirstElementOffset.Y - rootPoint.Y;
            UpdateLines(TreeViewItem_Forms1, offsetRoot, BlanketTree.Kopplade);
            rootPoint = TreeViewItem_Forms2.TransformToAncestor(TreeView2).Transform(new Point(0, 0));
            offsetRoot.X = this.StartupFirstElementOffset.X - rootPoint.X;
            offsetRoot.Y = this.StartupFirstElementOffset.Y - rootPoint.Y;
            UpdateLines(TreeViewItem_Forms2, offsetRoot, BlanketTree.Okopplade);
        }
        /// <summary>
        /// Draws lines for rootElement if it is expanded and has children, then recurses into those
        /// children that are expanded and have children of their own. The element's origin is taken
        /// relative to the tree view when the tree view is its ancestor, otherwise relative to the
        /// root item. An element in neither returns with no lines drawn. OuterLineTranslate moves
        /// that origin to where the lines start.
        /// </summary>
        void UpdateLines(TreeViewItem rootElement, Point offset, BlanketTree tree)
        {
            GeneralTransform tmpTransfrom = null;
            if (tree == BlanketTree.Kopplade)
            {
                if (TreeView1.IsAncestorOf(rootElement))
                {
                    tmpTransfrom = rootElement.TransformToAncestor(TreeView1);
                }
                else if (TreeViewItem_Forms1.IsAncestorOf(rootElement))
                {
                    tmpTransfrom = rootElement.TransformToAncestor(TreeViewItem_Forms1);
                }
                else
                {
                    return;
                }
            }
            else if (tree == BlanketTree.Okopplade)
            {
                if (TreeView2.IsAncestorOf(rootElement))
                {
                    tmpTransfrom = rootElement.TransformToAncestor(TreeView2);
                }
                else if (TreeViewItem_Forms2.IsAncestorOf(rootElement))
                {
                    tmpTransfrom = rootElement.TransformToAncestor(TreeViewItem_Forms2);
                }
                else
                {
                    return;
                }
            }
            Point parentPoint = tmpTransfrom.Transform(new Point(0, 0));
            parentPoint.X += OuterLineTranslate.X;
            parentPoint.Y += OuterLineTranslate.Y;
            if (rootElement.IsExpanded == true && rootElement.Items.Count > 0)
            {
                CreateLines(parentPoint, rootElement, offset, tree);
                for (int i = 0; i < rootElement.Items.Count; i++)
                {
                    TreeViewItem parentElement = rootElement.Items[i] as TreeViewItem;
                    if (parentElement.IsExpanded == true && parentElement.Items.Count > 0)
                    {
                        UpdateLines(parentElement, offset, tree);
                    }
                }
            }
        }
        /// <summary>
        /// Draws one vertical line from parentPoint down to the last child's row and one horizontal
        /// stub to each child. The vertical line is as wide as the stroke thickness, and its height
        /// is the child's Y minus the parent's Y plus half the thickness. Example: parent at Y 10,
        /// last child at Y 110 and thickness 2 give a height of 101.
        /// </summary>
        private void CreateLines(Point parentPoint, TreeViewItem parentElement, Point offset, BlanketTree tree)
        {
            Path tmpPath = CreateNewLine();
            GeneralTransform tmpTransfrom = null;
            // The last item decides how long the vertical line is, so the children must already be
            // in display order when lines are drawn.
            TreeViewItem childElement = parentElement.Items[parentElement.Items.Count - 1] as TreeViewItem;
            if (tree == BlanketTree.Kopplade)
            {
                if (TreeView1.IsAncestorOf(childElement))
                {
                    tmpTransfrom = childElement.TransformToAncestor(TreeView1);
                }
                else if (TreeViewItem_Forms1.IsAncestorOf(childElement))
                {
                    tmpTransfrom = childElement.TransformToAncestor(TreeViewItem_Forms1);
                }
                else
                {
                    return;
                }
            }
            else if (tree == BlanketTree.Okopplade)
            {
                if (TreeView2.IsAncestorOf(childElement))
                {
                    tmpTransfrom = childElement.TransformToAncestor(TreeView2);
                }
                else if (TreeViewItem_Forms2.IsAncestorOf(childElement))
                {
                    tmpTransfrom = childElement.TransformToAncestor(TreeViewItem_Forms2);
                }
                else
                {
                    return;
                }
            }
            Point childPoint = tmpTransfrom.Transform(new Point(0, 0));
            childPoint.X += InnerLineTranslate.X; //Tune position to fit well with button.
            childPoint.Y += InnerLineTranslate.Y;
            tmpPath.Width = tmpPath.StrokeThickness;
            childPoint.X -= tmpPath.Width * 0.5; //Some fixing so the lines doesnt look to weird.
            // Adding half the thickness makes the vertical line reach down to the bottom edge of
            // the last child's stub, because each stub is centred on its child's row.
            tmpPath.Height = (childPoint.Y - parentPoint.Y) + tmpPath.Width * 0.5;
            if (tree == BlanketTree.Kopplade)
            {
                LineCanvas1.Children.Add(tmpPath);
                System.Windows.Controls.Canvas.SetLeft(tmpPath, parentPoint.X + offset.X);
                System.Windows.Controls.Canvas.SetTop(tmpPath, parentPoint.Y + offset.Y);
                LineCanvas1.Children.Remove(tmpPath);
                LineCanvas1.Children.Add(tmpPath);
            }
            else if (tree == BlanketTree.Okopplade)
            {
                LineCanvas2.Children.Add(tmpPath);
                System.Windows.Controls.Canvas.SetLeft(tmpPath, parentPoint.X + offset.X);
                System.Windows.Controls.Canvas.SetTop(tmpPath, parentPoint.Y + offset.Y);
                LineCanvas2.Children.Remove(tmpPath);
                LineCanvas2.Children.Add(tmpPath);
            }
            // Each stub runs from the parent's X to the child's connection point. Its width is
            // childX minus parentX, and its left edge becomes childX minus that width, which
            // equals parentPoint.X. The top is moved up by half the thickness so the stub is
            // centred on the child's row. Example: parent X 30 and child X 50 give a stub 20 wide
            // starting at 30.
            for (int i = 0; i < parentElement.Items.Count; i++)
            {
                if (tree == BlanketTree.Kopplade)
                {
                    tmpTransfrom = (parentElement.Items[i] as TreeViewItem).TransformToAncestor(TreeView1);
                }
                else if (tree == BlanketTree.Okopplade)
                {
                    tmpTransfrom = (parentElement.Items[i] as TreeViewItem).TransformToAncestor(TreeView2);
                }
                childPoint = tmpTransfrom.Transform(new Point(0, 0));
                childPoint.X += InnerLineTranslate.X;
                childPoint.Y += InnerLineTranslate.Y;
                tmpPath = CreateNewLine();
                tmpPath.Width = childPoint.X - parentPoint.X;
                tmpPath.Height = tmpPath.StrokeThickness;
                childPoint.X -= tmpPath.Width;
                childPoint.Y -= tmpPath.Height * 0.5;
                if (tree == BlanketTree.Kopplade)
                {
                    LineCanvas1.Children.Add(tmpPath);
                    System.Windows.Controls.Canvas.SetLeft(tmpPath, childPoint.X + offset.X);
                    System.Windows.Controls.Canvas.SetTop(tmpPath, childPoint.Y + offset.Y);
                    LineCanvas1.Children.Remove(tmpPath);
                    LineCanvas1.Children.Add(tmpPath);
                }
                else if (tree == BlanketTree.Okopplade)
                {
                    LineCanvas2.Children.Add(tmpPath);
                    System.Windows.Controls.Canvas.SetLeft(tmpPath, childPoint.X + offset.X);
                    System.Windows.Controls.Canvas.SetTop(tmpPath, childPoint.Y + offset.Y);
                    LineCanvas2.Children.Remove(tmpPath);
                    LineCanvas2.Children.Add(tmpPath);
                }
            }
        }
        /// <summary>
        /// Creates a new line Path with the template's geometry, fill, stretch and stroke settings.
        /// ZIndex -1 places it below the other children of the same panel.
        /// </summary>
        private Path CreateNewLine()
        {
            Path result = new Path()
            {
                Data = Path_DefaultElement.Data,
                Fill = Path_DefaultElement.Fill,
                Stretch = Path_DefaultElement.Stretch,
                Stroke = Path_DefaultElement.Stroke,
                StrokeThickness = Path_DefaultElement.StrokeThickness,
                StrokeEndLineCap = Path_DefaultElement.StrokeEndLineCap,
                StrokeStartLineCap = Path_DefaultElement.StrokeStartLineCap
            };
            result.SetValue(Panel.ZIndexProperty, -1);
            return result;
        }
        /// <summary>
        /// True when either root holds an element marked for printing; the marked-print buttons are
        /// enabled from this value.
        /// </summary>
        bool CheckIfMarkedToPrint()
        {
            bool tmpForm = CheckIfMarkedToPrint(TreeViewItem_Forms1);
            bool tmpForm2 = CheckIfMarkedToPrint(TreeViewItem_Forms2);
            if (tmpForm || tmpForm2)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns forms in tree order, first root then second. getAllForms is passed on unchanged:
        /// PrintAllForms sets it and PrintMarkedForms clears it.
        /// </summary>
        public List<Form> GetFormsToPrint(bool getAllForms)
        {
            List<Form> result = new List<Form>();
            GetTreeViewFormsToPrint(TreeViewItem_Forms1, ref result, getAllForms);
            GetTreeViewFormsToPrint(TreeViewItem_Forms2, ref result, getAllForms);
            return result;
        }
        /// <summary>
        /// The parameterless print entry points pass printToPaper as true; Print receives the flag
        /// unchanged.
        /// </summary>
        public void PrintMarkedForms()
        {
            PrintMarkedForms(true);
        }
        public void PrintMarkedForms(bool printToPaper)
        {
            List<Form> formList = new List<Form>();
            bool getAllForms = false;
            formList = GetFormsToPrint(getAllForms);
            WinSkattMain.Instance.Print(formList, printToPaper);
            formList.Clear();
        }
        public void PrintAllForms()
        {
            PrintAllForms(true);
        }
        public void PrintAllForms(bool printToPaper)
        {
            List<Form> formList = new List<Form>();
            bool getAllForms = true;
            formList = GetFormsToPrint(getAllForms);
            WinSkattMain.Instance.Print(formList, printToPaper);
            formList.Clear();
        }
        public void PrintSelectedForms()
        {
            PrintSelectedForms(true);
        }
        /// <summary>
        /// Prints the forms of the selected elements in tree order, first root then second. An
        /// empty selection passes an empty list.
        /// </summary>
        public void PrintSelectedForms(bool printToPaper)
        {
            List<Form> formList = new List<Form>();
            List<TreeViewItem> elementsThatAreSelected = new List<TreeViewItem>();
            GetSelectedElements(TreeViewItem_Forms1, ref elementsThatAreSelected);
            GetSelectedElements(TreeViewItem_Forms2, ref elementsThatAreSelected);
            {
                for (int i = 0; i < elementsThatAreSelected.Count; i++)
                {
                    formList.Add(GetElementObject(GetButton(elementsThatAreSelected[i])).Form);
                }
            }
            WinSkattMain.Instance.Print(formList, printToPaper);
            formList.Clear();

        }
        /// <summary>
        /// The menu is rebuilt every time it opens, so it always matches the form's current state
        /// and the current selection.
        /// </summary>
        void ContextMenuInitialize(object sender, ContextMenuEventArgs e)
        {
            CreatePopupMenuOnForm(sender as Button);
        }
        /// <summary>
        /// Fills the button's context menu. The multi-selection menu is built only when this
        /// element is selected and more than one element is; otherwise the single-form menu is
        /// built. Each item's Name is the key HandleMenuItemPressed switches on, and its Tag is the
        /// button, except link items, whose Tag is a Connection. The mark and unmark entries are
        /// chosen from the clicked form's state alone, even in the multi menu.
        /// </summary>
        void CreatePopupMenuOnForm(Button button)
        {
            button.ContextMenu.Items.Clear();
            {   //Multiple forms selected.
                if (GetElementIsSelected((button.Parent as StackPanel).Parent as TreeViewItem) && GetNumberOfElementsSelected() > 1)
                {
                    MenuItem rightClickMenuItem = new MenuItem();
                    rightClickMenuItem.Name = "Goto";
                    rightClickMenuItem.Header = "Gå till blankett";
                    rightClickMenuItem.Tag = button;
                    rightClickMenuItem.Click += PopUpMenuClick;
                    button.ContextMenu.Items.Add(rightClickMenuItem);
                    // In the multi menu, Goto and New still act only on the clicked button's form.
                    if (FormInfo.IsMultiple((GetElementObject(button)).Form.FormNo))
                    {
                        rightClickMenuItem = new MenuItem();
                        rightClickMenuItem.Name = "New";
                        rightClickMenuItem.Header = "Ny blankett";
                        rightClickMenuItem.Tag = button;
                        rightClickMenuItem.Click += PopUpMenuClick;
                        button.ContextMenu.Items.Add(rightClickMenuItem);
                    }
                    if ((WinSkattMain.Instance.GetPrintForm((GetElementObject(button)).Form.FormNo, (GetElementObject(button)).Form.EnclNoInternal)))
                    {
                        rightClickMenuItem = new MenuItem();
                        rightClickMenuItem.Name = "Mul_UnMarkPrint";
                        rightClickMenuItem.Header = "Markera dessa ej utskrift";
                        rightClickMenuItem.Tag = button;
                        rightClickMenuItem.Click += PopUpMenuClick;
                        button.ContextMenu.Items.Add(rightClickMenuItem);
                    }
                    else
                    {
                        rightClickMenuItem = new MenuItem();
                        rightClickMenuItem.Name = "Mul_MarkPrint";
                        rightClickMenuItem.Header = "Markera dessa utskrift";
                        rightClickMenuItem.Tag = button;
                        rightClickMenuItem.Click += PopUpMenuClick;
                        button.ContextMenu.Items.Add(rightClickMenuItem);
                    }
                    if ((GetElementObject(button)).Form.Finished)
                    {
                        rightClickMenuItem = new MenuItem();
                        rightClickMenuItem.Name = "Mul_UnMarkDone";
                        rightClickMenuItem.Header = "Markera dessa som ej klara";
                        rightClickMenuItem.Tag = button;
                        rightClickMenuItem.Click += PopUpMenuClick;
                        button.ContextMenu.Items.Add(rightClickMenuItem);
                    }
                    else
                    {
                        rightClickMenuItem = new MenuItem();
                        rightClickMenuItem.Name = "Mul_MarkDone";
                        rightClickMenuItem.Header = "Markera dessa som klara";
                        rightClickMenuItem.Tag = button;
                        rightClickMenuItem.Click += PopUpMenuClick;
                        button.ContextMenu.Items.Add(rightClickMenuItem);
                    }
                    rightClickMenuItem = new MenuItem();
                    rightClickMenuItem.Name = "Mul_Print";
                    rightClickMenuItem.Header = "Skriv ut markerade blanketter";
                    rightClickMenuItem.Tag = button;
                    rightClickMenuItem.Click += PopUpMenuClick;
                    button.ContextMenu.Items.Add(rightClickMenuItem);

                    if ((GetElementObject(button)).Form.HasLink())
                    {
                        rightClickMenuItem = new MenuItem();
                        rightClickMenuItem.Name = "Mul_RemoveLink";
                        rightClickMenuItem.Header = "Ta bort alla kopplingar från markerade blanketter";
                        rightClickMenuItem.Tag = button;
                        rightClickMenuItem.Click += PopUpMenuClick;
                        button.ContextMenu.Items.Add(rightClickMenuItem);
                    }
                    rightClickMenuItem = new MenuItem();
                    rightClickMenuItem.Name = "Mul_Del";
                    rightClickMenuItem.Header = "Ta bort markerade blanketter";
                    rightClickMenuItem.Tag = button;
                    rightClickMenuItem.Click += PopUpMenuClick;
                    button.ContextMenu.Items.Add(rightClickMenuItem);
                }
                else
                {
                    MenuItem rightClickMenuItem = new MenuItem();
                    rightClickMenuItem.Name = "Goto";
                    rightClickMenuItem.Header = "Gå till blankett";
                    rightClickMenuItem.Tag = button;
                    rightClickMenuItem.Click += PopUpMenuClick;
                    button.ContextMenu.Items.Add(rightClickMenuItem);

                    if (FormInfo.IsMultiple((GetElementObject(button)).Form.FormNo))
                    {
                        rightClickMenuItem = new MenuItem();
                        rightClickMenuItem.Name = "New";
                        rightClickMenuItem.Header = "Ny blankett";
                        rightClickMenuItem.Tag = button;
                        rightClickMenuItem.Click += PopUpMenuClick;
                        button.ContextMenu.Items.Add(rightClickMenuItem);
                    }
                    if ((WinSkattMain.Instance.GetPrintForm((GetElementObject(button)).Form.FormNo, (GetElementObject(button)).Form.EnclNoInternal)))
                    {
                        rightClickMenuItem = new MenuItem();
                        rightClickMenuItem.Name = "UnMarkPrint";
                        rightClickMenuItem.Header = "Markera ej utskrift";
                        rightClickMenuItem.Tag = button;
                        rightClickMenuItem.Click += PopUpMenuClick;
                        button.ContextMenu.Items.Add(rightClickMenuItem);
                    }
                    else
                    {
                        rightClickMenuItem = new MenuItem();
                        rightClickMenuItem.Name = "MarkPrint";
                        rightClickMenuItem.Header = "Markera utskrift";
                        rightClickMenuItem.Tag = button;
                        rightClickMenuItem.Click += PopUpMenuClick;
                        button.ContextMenu.Items.Add(rightClickMenuItem);
                    }
                    if ((GetElementObject(button)).Form.Finished)
                    {
                        rightClickMenuItem = new MenuItem();
                        rightClickMenuItem.Name = "UnMarkDone";
                        rightClickMenuItem.Header = "Markera som ej klar";
                        rightClickMenuItem.Tag = button;
                        rightClickMenuItem.Click += PopUpMenuClick;
                        button.ContextMenu.Items.Add(rightClickMenuItem);
                    }
                    else
                    {
                        rightClickMenuItem = new MenuItem();
                        rightClickMenuItem.Name = "MarkDone";
                        rightClickMenuItem.Header = "Markera som klar";
                        rightClickMenuItem.Tag = button;
                        rightClickMenuItem.Click += PopUpMenuClick;
                        button.ContextMenu.Items.Add(rightClickMenuItem);
                    }
                    rightClickMenuItem = new MenuItem();
                    rightClickMenuItem.Name = "Print";
                    rightClickMenuItem.Header = "Skriv ut blankett";
                    rightClickMenuItem.Tag = button;
                    rightClickMenuItem.Click += PopUpMenuClick;
                    button.ContextMenu.Items.Add(rightClickMenuItem);                    

                    if ((GetElementObject(button)).Form.HasLink())
                    {
                        rightClickMenuItem = new MenuItem();
                        rightClickMenuItem.Name = "RemoveLink";
                        rightClickMenuItem.Header = "Ta bort alla kopplingar";
                        rightClickMenuItem.Tag = button;
                        rightClickMenuItem.Click += PopUpMenuClick;
                        button.ContextMenu.Items.Add(rightClickMenuItem);
                    }
                    // Delete is offered only for a form that does not pass IsMainForm. The multi
                    // menu always offers Mul_Del, and DeleteSelectedElements then skips main
                    // forms.
                    if (!FormInfo.IsMainForm((GetElementObject(button)).Form.FormNo))
                    {
                        rightClickMenuItem = new MenuItem();
                        rightClickMenuItem.Name = "Del";
                        rightClickMenuItem.Header = "Ta bort blankett";
                        rightClickMenuItem.Tag = button;
                        rightClickMenuItem.Click += PopUpMenuClick;
                        button.ContextMenu.Items.Add(rightClickMenuItem);
                    }
                    // A form without a link gets one link item per entry from
                    // GetAvalibleFormsToConnectTo. Each entry is "formNo;multNo", and the label is
                    // the worksheet name with "P_" removed, a dash and the multiple number.
                    // Example: "12;3" gives formNo 12, multNo 3 and the header "Koppla till <name>
                    // - 3". For a main form the label is "INK" followed by the name, with no
                    // multiple number.
                    if (!(GetElementObject(button)).Form.HasLink())
                    {
                        List<string> possibleConnections = new List<string>();
                        possibleConnections = GetAvalibleFormsToConnectTo((GetElementObject(button)).Form.FormNo);

                        for (int i = 0; i < possibleConnections.Count; i++)
                        {
                            string[] formList = possibleConnections[i].Split(';');
                            Connection tmpConnection = new Connection();
                            tmpConnection.button = button;
                            tmpConnection.formNo = FormatString.StringToLong(formList[0]);
                            tmpConnection.multNo = FormatString.StringToLong(formList[1]);

                            string label = FormInfo.GetWorksheetName(FormatString.StringToLong(formList[0])).Replace("P_", "") + " - " + formList[1];
                            if (FormInfo.IsMainForm(tmpConnection.formNo))
                            {
                                label = "INK" + FormInfo.GetWorksheetName(FormatString.StringToLong(formList[0])).Replace("P_", "");
                            }

                            rightClickMenuItem = new MenuItem();
                            rightClickMenuItem.Name = "Koppla";
                            rightClickMenuItem.Header = "Koppla till " + label;
                            rightClickMenuItem.Tag = tmpConnection;
                            rightClickMenuItem.Click += PopUpMenuClick;
                            button.ContextMenu.Items.Add(rightClickMenuItem);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Routes the click by Tag type: a Button goes to the per-form handler, and anything else
        /// is taken as a Connection. UpdateCtrls runs afterwards, and Handled stops the click from
        /// routing further.
        /// </summary>
        public void PopUpMenuClick(object sender, System.Windows.RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item.Tag.GetType() == typeof(Button))
            {
                HandleMenuItemPressed(item.Name, item.Tag as Button);
            }
            else
            {
                HandleMenuItemPressed(item.Name, item.Tag as Connection);
            }
            UpdateCtrls();
            e.Handled = true;
        }
        /// <summary>
        /// Carries out one menu action on the clicked button's form or, for the Mul_ entries, on
        /// all selected forms. Actions that change the model follow one pattern: snapshot
        /// GetCurrentForms, change the model, snapshot again, and add a FORM_TREE_CHANGE action
        /// holding both snapshots under the active form.
        /// </summary>
        public void HandleMenuItemPressed(string choice, Button button)
        {	//if an element is pressed.
            switch (choice)
            {
                case "MarkDone":
                    {
                        // The snapshot is taken before the change so the recorded action holds
                        // both the old and the new state.
                        object callback = GetCurrentForms();
                        (GetElementObject(button)).Form.Finished = true;
                        object result = GetCurrentForms();
                        CoreEventManager.Action action = new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new FormTreeChange_Value(callback, result));
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), action);// Add event.
                        InitializeMessages(button);
                        // Besides Finished, a field is set to 1 at the control number
                        // FormNoToControlNo returns for the form, on the form's multiple number;
                        // UnMarkDone writes 0 there. The worksheet tab's status is then updated to
                        // match.
                        SetField(CoreMainForm.MainForm.FormNoToControlNo(GetElementObject(button).Form.FormNo, 1, 888), 1, GetElementObject(button).Form.MultNo);
                        WinSkattMain.Instance.UpdateTabItemToWorksheetStatus((GetElementObject(button)).Form);
                    }
                    break;

                case "UnMarkDone":
                    {
                        object callback = GetCurrentForms();
                        (GetElementObject(button)).Form.Finished = false;
                        object result = GetCurrentForms();
                        CoreEventManager.Action action = new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new FormTreeChange_Value(callback, result));
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), action);// Add event.
                        InitializeMessages(button);
                        SetField(CoreMainForm.MainForm.FormNoToControlNo(GetElementObject(button).Form.FormNo, 1, 888), 0, GetElementObject(button).Form.MultNo);
                        WinSkattMain.Instance.UpdateTabItemToWorksheetStatus((GetElementObject(button)).Form);
                    }
                    break;

                case "MarkPrint":
                    {
                        object callback = GetCurrentForms();
                        // SetPrintForm keeps the print mark per form number and internal enclosure
                        // number, not on the element. The context panel is refreshed because the
                        // marked-print buttons depend on this mark.
                        WinSkattMain.Instance.SetPrintForm((GetElementObject(button)).Form.FormNo, (GetElementObject(button)).Form.EnclNoInternal, true);
                        object result = GetCurrentForms();
                        CoreEventManager.Action action = new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new FormTreeChange_Value(callback, result));
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), action);// Add event.
                        InitializeMessages(button);
                        UpdateContextPanels(); 
                    }
                    break;

                case "UnMarkPrint":
                    {
                        object callback = GetCurrentForms();
                        WinSkattMain.Instance.SetPrintForm((GetElementObject(button)).Form.FormNo, (GetElementObject(button)).Form.EnclNoInternal, false);
                        object result = GetCurrentForms();
                        CoreEventManager.Action action = new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new FormTreeChange_Value(callback, result));
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), action);// Add event.
                        InitializeMessages(button);
                        UpdateContextPanels(); 
                    }
                    break;

                case "Goto":
                    {
                        WinSkattMain.Instance.ShowForm(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.MultNo);
                    }
                    break;

                case "Del":
                    {                     
                        // Nothing changes unless the user answers yes.
                        if (QuickMessage.Show("Är du säker på att du vill ta bort blanketten?", "Är du säker på att du vill ta bort blanketten?", QuickMessage.Type.YesOrNo, QuickMessage.Image.Question, false, "") == QuickMessage.ReturnValue.Yes)
                        {
                            Form form = GetElementObject(button).Form;
                            //The page to deleted is saved andd added to the event manager to be able to return  when undo or redo is pressed.
                            List<SavedPageOfForm> tmpPages = new List<SavedPageOfForm>();
                            Int64 tmpPageNo = form.GetFirstPageNo();
                            while (tmpPageNo != 0)
                            {
                                Page tmpPage = form.GetPage(tmpPageNo);
                                SavedPageOfForm tmpSavedPageOfForm = new SavedPageOfForm();
                                if (tmpPage!=null)
                                {
                                    for (int j=0; j<tmpPage.FieldList.Count; j++)
                                    {
                                        tmpSavedPageOfForm.fields.Add(new Field(tmpPage.FieldList[j] as Field));
                                    }
                                }
                                tmpSavedPageOfForm.pageNo = tmpPageNo;
                                tmpPageNo = form.GetNextPageNo(tmpPageNo);
                                tmpPages.Add(tmpSavedPageOfForm);
                            }
                            FormTree_Object callback = new FormTree_Object(form.FormNo, form.Finished, form.Link, form.MultNo, form.EnclNoInternal, form.EnclNoExternal, WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal));
                            CoreEventManager.Action action = new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_DELETE, new TreeDelete_Value(callback, tmpPages));
                            WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), action);// Add event.
                           

                            // tmpitem is the first element of the root the form belongs to. The
                            // preferred index below is looked up among its items and becomes 0
                            // when it is not found.
                            TreeViewItem tmpitem = null;
                            if (CheckLinkedForms(GetElementObject(button).Form))
                            {
                                tmpitem = (TreeViewItem)TreeViewItem_Forms1.Items[0];
                            }
                            else
                            {
                                tmpitem = (TreeViewItem)TreeViewItem_Forms2.Items[0];
                            }

                            // The form and its tab are deleted before the tree is touched. The
                            // element still holds the Form reference, so its children can be
                            // disconnected afterwards.
                            WinSkattMain.Instance.DeleteForm(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.MultNo, false, false);
                            WinSkattMain.Instance.DeleteTabItemToWorksheet(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.MultNo, false);
                            while ((((button.Parent as StackPanel).Parent as TreeViewItem)).Items.Count > 0)
                            {                              
                                DisconnectChildren((((button.Parent as StackPanel).Parent as TreeViewItem)), tmpitem.Items.IndexOf(GetFirstParentOfItem((((button.Parent as StackPanel).Parent as TreeViewItem)))));
                            }
                            RemoveElement((((button.Parent as StackPanel).Parent as TreeViewItem)));

                            UpdateText(TreeViewItem_Forms1);
                            UpdateText(TreeViewItem_Forms2);
                            Canvas.UpdateLayout();//Needed to get the line data elements to update.
                            DestroyLines();
                            UpdateLines();
                            UpdateContextPanels();
                           
                        }
                    }
                    break;

                case "New":
                    {
                        if (FormInfo.IsMultiple(GetElementObject(button).Form.FormNo))
                        {
                            Int64 formNo = GetElementObject(button).Form.FormNo;
                            // The new multiple number is one above the highest in use: with last
                            // multiple 3 the new form gets 4. It takes over the clicked form's
                            // link and is shown at once.
                            Int64 newMultNo = FormModel.GetLastMultNo(formNo) + 1;

                            Form form = WinSkattMain.Instance.CreateForm(formNo, newMultNo);
                            form.Link = GetElementObject(button).Form.Link;
                            WinSkattMain.Instance.ShowForm(formNo, newMultNo);
                        }
                    }
                    break;

                case "RemoveLink":
                    {
                        object callback = GetCurrentForms();
                        TreeViewItem tmpitem = null;
                        if (CheckLinkedForms(GetElementObject(button).Form))
                        {
                            tmpitem = (TreeViewItem)TreeViewItem_Forms1.Items[0];
                        }
                        else
                        {
                            tmpitem = (TreeViewItem)TreeViewItem_Forms2.Items[0];
                        }

                        // The tree and the undo history change only when RemoveLinkOfForm reports
                        // success; otherwise the first snapshot is simply dropped.
                        if (RemoveLinkOfForm(GetElementObject(button).Form, false))
                        {
                            DisconnectChild((((button.Parent as StackPanel).Parent as TreeViewItem)), tmpitem.Items.IndexOf(GetFirstParentOfItem((((button.Parent as StackPanel).Parent as TreeViewItem)))));
                            object result = GetCurrentForms();
                            CoreEventManager.Action action = new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new FormTreeChange_Value(callback, result));
                            WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), action);// Add event.
                            Canvas.UpdateLayout();
                            DestroyLines(); UpdateLines();
                        }
                    }
                    break;

                case "Print":
                    {
                        List<Form> formList = new List<Form>();
                        // Prints only this form, to paper.
                        formList.Add(GetElementObject(button).Form);
                        WinSkattMain.Instance.Print(formList, true);
                        formList.Clear();
                    }
                    break;
                case "Mul_Print":
                    {
                        PrintSelectedForms(true);
                    }
                    break;
                case "Mul_MarkDone":
                    {
                        // All selected forms change in one step and a single action is recorded
                        // with one snapshot before and one after, so the whole batch forms one
                        // step in the event history.
                        object callback = GetCurrentForms();
                        List<TreeViewItem> elementsThatAreSelected = new List<TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref elementsThatAreSelected);
                        GetSelectedElements(TreeViewItem_Forms2, ref elementsThatAreSelected);
                        for (int i = 0; i < elementsThatAreSelected.Count; i++)
                        {
                            Button tmpButton = GetButton(elementsThatAreSelected[i]);
                            (GetElementObject(tmpButton)).Form.Finished = true;
                            InitializeMessages(tmpButton);
                            SetField(CoreMainForm.MainForm.FormNoToControlNo(GetElementObject(tmpButton).Form.FormNo, 1, 888), 1, GetElementObject(tmpButton).Form.MultNo);
                            WinSkattMain.Instance.UpdateTabItemToWorksheetStatus((GetElementObject(tmpButton)).Form);
                        }
                        elementsThatAreSelected.Clear();
                        object result = GetCurrentForms();
                        CoreEventManager.Action action = new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new FormTreeChange_Value(callback, result));
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), action);// Add event.
                    }
                    break;

                case "Mul_UnMarkDone":
                    {
                        object callback = GetCurrentForms();
                        List<TreeViewItem> elementsThatAreSelected = new List<TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref elementsThatAreSelected);
                        GetSelectedElements(TreeViewItem_Forms2, ref elementsThatAreSelected);
                        for (int i = 0; i < elementsThatAreSelected.Count; i++)
                        {
                            Button tmpButton = GetButton(elementsThatAreSelected[i]);
                            (GetElementObject(tmpButton)).Form.Finished = false;
                            InitializeMessages(tmpButton);
                            SetField(CoreMainForm.MainForm.FormNoToControlNo(GetElementObject(tmpButton).Form.FormNo, 1, 888), 0, GetElementObject(tmpButton).Form.MultNo);
                            WinSkattMain.Instance.UpdateTabItemToWorksheetStatus((GetElementObject(tmpButton)).Form);
                        }
                        elementsThatAreSelected.Clear();
                        object result = GetCurrentForms();
                        CoreEventManager.Action action = new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new FormTreeChange_Value(callback, result));
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), action);// Add event.
                    }
                    break;

                case "Mul_MarkPrint":
                    {
                        object callback = GetCurrentForms();
                        List<TreeViewItem> elementsThatAreSelected = new List<TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref elementsThatAreSelected);
                        GetSelectedElements(TreeViewItem_Forms2, ref elementsThatAreSelected);
                        for (int i = 0; i < elementsThatAreSelected.Count; i++)
                        {
                            WinSkattMain.Instance.SetPrintForm((GetElementObject(GetButton(elementsThatAreSelected[i]))).Form.FormNo, (GetElementObject(GetButton(elementsThatAreSelected[i]))).Form.EnclNoInternal, true);
                            InitializeMessages(GetButton(elementsThatAreSelected[i]));
                        }
                        elementsThatAreSelected.Clear();
                        object result = GetCurrentForms();
                        CoreEventManager.Action action = new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new FormTreeChange_Value(callback, result));
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), action);// Add event.
                        UpdateContextPanels();
                        
                    }
                    break;

                case "Mul_UnMarkPrint":
                    {
                        object callback = GetCurrentForms();
                        List<TreeViewItem> elementsThatAreSelected = new List<TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref elementsThatAreSelected);
                        GetSelectedElements(TreeViewItem_Forms2, ref elementsThatAreSelected);
                        for (int i = 0; i < elementsThatAreSelected.Count; i++)
                        {
                            WinSkattMain.Instance.SetPrintForm((GetElementObject(GetButton(elementsThatAreSelected[i]))).Form.FormNo, (GetElementObject(GetButton(elementsThatAreSelected[i]))).Form.EnclNoInternal, false);
                            InitializeMessages(GetButton(elementsThatAreSelected[i]));
                        }
                        elementsThatAreSelected.Clear();
                        object result = GetCurrentForms();
                        CoreEventManager.Action action = new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new FormTreeChange_Value(callback, result));                      
                        WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), action);// Add event.
                        UpdateContextPanels(); 
                    }
                    break;

                case "Mul_Del":
                    {
                        if (QuickMessage.Show("Är du säker på att du vill ta bort de markerade blanketterna?", "Är du säker på att du vill ta bort de markerade blanketterna?", QuickMessage.Type.YesOrNo, QuickMessage.Image.Question, false, "") == QuickMessage.ReturnValue.Yes)
                        {
                            DeleteSelectedElements();                            
                        }
                    }
                    break;

                case "Mul_RemoveLink":
                    {
                        object callback = GetCurrentForms();
                        List<TreeViewItem> elementsThatAreSelected = new List<TreeViewItem>();
                        GetSelectedElements(TreeViewItem_Forms1, ref elementsThatAreSelected);
                        GetSelectedElements(TreeViewItem_Forms2, ref elementsThatAreSelected);
                        // The line redraw and the action happen only if at least one link was
                        // removed.
                        bool removedForms = false;
                        for (int i = 0; i < elementsThatAreSelected.Count; i++)
                        {
                            if (RemoveLinkOfForm((GetElementObject(GetButton(elementsThatAreSelected[i]))).Form, false))
                            {
                                removedForms = true;
                                DisconnectChild(elementsThatAreSelected[i], elementsThatAreSelected[i].Items.IndexOf(GetFirstParentOfItem(elementsThatAreSelected[i])));
                            }
                        }
                        elementsThatAreSelected.Clear();
                        if (removedForms)
                        {
                            Canvas.UpdateLayout();
                            DestroyLines(); UpdateLines();
                            object result = GetCurrentForms();
                            CoreEventManager.Action action = new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new FormTreeChange_Value(callback, result));
                            WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), action);// Add event.
                        }
                    }
                    break;

            }
        }
        /// <summary>
        /// Links the form of con.button to the form given by con.formNo and con.multNo.
        /// RemoveAllLinks runs first, so the form ends up with that single link. The element is
        /// then moved to index 0 of the root CheckLinkedForms picks, and nesting, messages, lines
        /// and sort order are refreshed in the same order EndDrag uses.
        /// </summary>
        public void HandleMenuItemPressed(string choice, Connection con)
        {
            if (choice == "Koppla")
            {
                Form form1 = (GetElementObject(con.button)).Form;
                form1.RemoveAllLinks(); //A form can only have one parent that it is connected to.
                Form form2 = WinSkattMain.Instance.FormModel.GetForm(con.formNo, con.multNo);
                form1.AddLink(form2);
                if (CheckLinkedForms(form1))
                {
                    MoveElement(0, (((con.button.Parent as StackPanel).Parent as TreeViewItem)), TreeViewItem_Forms1);
                }
                else
                {
                    MoveElement(0, (((con.button.Parent as StackPanel).Parent as TreeViewItem)), TreeViewItem_Forms2);
                }
                UpdateConnections(TreeViewItem_Forms1);
                UpdateConnections(TreeViewItem_Forms2);
                UpdateMessages(TreeViewItem_Forms1);
                UpdateMessages(TreeViewItem_Forms2);
                Canvas.UpdateLayout();
                DestroyLines(); UpdateLines();
                SortByIndex(TreeViewItem_Forms1);
                SortByIndex(TreeViewItem_Forms2);
            }
        }

        #region Element, Treeview click, double click and content mouse movement

        /// <summary>
        /// Updates the selection for a click. MainForm and IsMultiple are taken from the clicked
        /// form, and UpdateContextPanels reads them later. Ctrl toggles the clicked element, Shift
        /// clears everything and selects the range from LastClickedElement to it, and a plain click
        /// selects only it. LastClickedElement becomes the clicked element in every case, so the
        /// next Shift-click starts there.
        /// </summary>
        public void Element_Click(object sender, RoutedEventArgs e)
        {
            MainForm = FormInfo.IsMainForm((GetElementObject(sender)).Form.FormNo);
            IsMultiple = FormInfo.IsMultiple((GetElementObject(sender)).Form.FormNo);
            //Add to be selected and removable from selected elements
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {   //selected state is controlled by repeated clicks -> toggling.

                {   //select/deselect with ctrl + click, the element clicked can remain selected/deselected when another element/elements is active.
                    if (GetElementIsSelected(GetTreeViewItem(sender)))
                    {
                        SetElementSelected(GetTreeViewItem(sender), false);
                    }
                    else
                    {
                        SetElementSelected(GetTreeViewItem(sender));
                    }
                }
            }//Add only elements between to be selected.
            else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                {   //first boolean is for checking if the elements in canvas1 to Canvas2 should be removed.
                    if (LastClickedElement != null)
                    {   //do nothing if no element has been clicked earlier.

                        ClearAllSelectedElements(TreeViewItem_Forms1);
                        ClearAllSelectedElements(TreeViewItem_Forms2);
                        SetElementsSelected(LastClickedElement, GetTreeViewItem(sender));
                    }
                }//add element only.
            }
            else
            {
                ClearAllSelectedElements(TreeViewItem_Forms1);
                ClearAllSelectedElements(TreeViewItem_Forms2);
                SetElementSelected(GetTreeViewItem(sender));
            }
            LastClickedElement = GetTreeViewItem(sender);
            UpdateContextPanels();
        }
        /// <summary>
        /// Both interrupt handlers return early when the page is not built, because InterruptDrag
        /// works on Canvas and DragElements.
        /// </summary>
        void DragWasInterrupted_RightClick(object sender, MouseButtonEventArgs e)
        {
            if (initialized == false)
            {
                return;
            }
            InterruptDrag();
        }
        void DragWasInterrupted(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (initialized == false)
            {
                return;
            }
            InterruptDrag();            
        }
        /// <summary>
        /// Cancels a drag without changing the model. The copies are taken off the canvas, the drag
        /// state is reset and no target is kept, so a later EndDrag finds no copies and returns
        /// early.
        /// </summary>
        void InterruptDrag()
        {
            //When dialogs shows when dragging "still alive" button
            for (int i=0; i< DragElements.Count; i++)
            {
                Canvas.Children.Remove(DragElements[i].stackPanel);
            }
            Dragging = false;
            DragElements.Clear();
            Canvas.UpdateLayout();
            LastValidDraggingElement = null;
        }
        /// <summary>
        /// When the pressed element is part of the selection, a copy is made for every selected
        /// element; otherwise only the pressed one gets a copy.
        /// </summary>
        void SetupDragElements(object sender, MouseEventArgs e)
        {//Create dragelements of all selected Elements.
            if (GetElementIsSelected((CurrentDragButton.Parent as StackPanel).Parent as TreeViewItem))
            {
                List<TreeViewItem> elementsThatAreSelected = new List<TreeViewItem>();
                GetSelectedElements(TreeViewItem_Forms1, ref elementsThatAreSelected);
                GetSelectedElements(TreeViewItem_Forms2, ref elementsThatAreSelected);
                for (int i = 0; i < elementsThatAreSelected.Count; i++)
                {
                    CreateNewDragElement(GetButton(elementsThatAreSelected[i]), e);
                }
                elementsThatAreSelected.Clear();
            }
            else
            {
                CreateNewDragElement(CurrentDragButton, e);
            }
            Canvas.UpdateLayout(); //if this is not called the buttons will false on the elements from the treeview.
        }
        /// <summary>
        /// Mouse-move handler for dragging. Copies are created only once the cursor leaves the
        /// pressed button, so a click without movement leaves DragElements empty and EndDrag treats
        /// it as a plain click. Once copies exist, each move repositions them and updates the
        /// cursor, unless CanDropToSort is false.
        /// </summary>
        public void UpdateDrag(object sender, MouseEventArgs e)
        {
            // LastMousePosition, relative to the active tab control, feeds the auto-scroll in
            // Update_Rendering. LastMousePosition2, relative to the page Canvas, is what EndDrag
            // tests against the second root.
            LastMousePosition = e.GetPosition(WinSkattMain.Instance.GetActiveTabCtrl());
            LastMousePosition2 = e.GetPosition(Canvas);
            if (Dragging == false)
            {   //Update the deltatime so when dragging starts the forms not accidentally get scrolled.
                // Resetting the reference time while idle keeps the first auto-scroll step of a
                // new drag small.
                deltaTimeHelper = DateTime.Now;
                return;
            }
            if (DragElements.Count == 0)
            {                
                Point tmpPoint;
                tmpPoint = e.GetPosition(Canvas);//Get the button from the element selected in the tree.                
                Point tmpPoint2 = CurrentDragButton.TransformToAncestor(Canvas).Transform(new Point(0, 0));
                // Strict bounds test: any point outside the pressed button's box starts the drag
                // copies, and the move that creates them then falls through to the cursor update
                // below.
                if (tmpPoint2.X > tmpPoint.X || tmpPoint2.X + CurrentDragButton.ActualWidth < tmpPoint.X
                    || tmpPoint2.Y > tmpPoint.Y || tmpPoint2.Y + CurrentDragButton.ActualHeight < tmpPoint.Y)
                {
                    SetupDragElements(sender, e);
                }
            }
            else
            {
                for (int i = 0; i < DragElements.Count; i++)
                {
                    System.Windows.Controls.Canvas.SetLeft(DragElements[i].stackPanel, e.GetPosition(Canvas).X + StartDragMousePosition.X + DragElements[i].offset.X);
                    System.Windows.Controls.Canvas.SetTop(DragElements[i].stackPanel, e.GetPosition(Canvas).Y + StartDragMousePosition.Y + DragElements[i].offset.Y);
                }
                if (!CanDropToSort)
                {
                    return;
                }
            }

            if (Dragging && DragElements.Count > 0)
            {
                Point cursorPoint = e.GetPosition(Canvas); //get position of cursor
                UpdateDragCursor(cursorPoint);  //update draging curser.
            }

        }
        /// <summary>
        /// Mouse-up on an element button, which finishes a drag. A drop on a valid target moves
        /// each dragged element that GetCanBeChild accepts under it and links its form to the
        /// target's form. With no valid target, a drop inside the second root unlinks every dragged
        /// non-main form that RemoveLinkOfForm frees. One FORM_TREE_CHANGE action is recorded only
        /// if something changed, and the tree is then refreshed as in PreProcessForm.
        /// </summary>
        void EndDrag(object sender, MouseButtonEventArgs e)
        {//aka Drop
            Mouse.SetCursor(Cursors.Arrow);
            if (DragElements.Count == 0)
            {//if "EndDrag" was run without "UpdateDrag" running earlier.
                Dragging = false;
                return;
            }
            bool changes = false;
            // The snapshot is taken before any element moves, so a recorded action holds the tree
            // as it was before the drop.
            object callback = GetCurrentForms(); //save form data (needed for events)

            if (Dragging && DragElements.Count > 0)
            {
                if (LastValidDraggingElement != null)
                {
                    for (int i = 0; i < DragElements.Count; i++)
                    {
                        if (GetCanBeChild((DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem, LastValidDraggingElement))
                        {
                            // The element moves first. Its links are then cleared and a single
                            // link to the target's form is added, provided the target's button
                            // carries an ElementObject.
                            MoveElement(0, (DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem, LastValidDraggingElement);
                            GetElementObject(GetButton(((DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem))).Form.RemoveAllLinks(); // Clean it incase user where able to drag a already connected form (not likely to happen).
                            //Setup link if element now is connected.
                            if (((((LastValidDraggingElement.Header as StackPanel)).Children[0] as Button).Tag).GetType() == typeof(ElementObject))
                            {
                                Form tmpForm = ((GetElementObject((((LastValidDraggingElement.Header as StackPanel)).Children[0]) as Button))).Form;
                                GetElementObject(GetButton((((DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem)))).Form.AddLink(tmpForm);
                                //P_BLANKETT forms must populate tables through the FarSumAll method.
                                WinSkattFormWorksheet worksheet = WinSkattMain.Instance.CreateTemplateForm(tmpForm.GetFirstPageNo(), tmpForm.MultNo) as WinSkattFormWorksheet;
                                worksheet.FarPreProcessForm();
                                worksheet.FarSumAll();
                            }
                            
                            changes = true;
                        
                        }
                        
                    }
                }//End draging but no connection was made, unless you are moving a connected form to Treeview2 then there is a chance for a connection to be broken.
                else
                {
                    // With no valid target, only a drop inside the second root's box has an
                    // effect, and it unlinks the dragged forms; main forms are skipped.
                    Point buttonPoint = TreeViewItem_Forms2.TransformToAncestor(Canvas).Transform(new Point(0, 0));
                    if (buttonPoint.X < LastMousePosition2.X && buttonPoint.X + TreeViewItem_Forms2.ActualWidth > LastMousePosition2.X &&
                        buttonPoint.Y < LastMousePosition2.Y && buttonPoint.Y + TreeViewItem_Forms2.ActualHeight > LastMousePosition2.Y)
                    {
                        for (int i = 0; i < DragElements.Count; i++)
                        {
                            Form formToBeMoved = (GetElementObject(GetButton((DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem))).Form;
                            if (!FormInfo.IsMainForm(formToBeMoved.FormNo))
                            {
                                // The window's interrupt handlers are detached around
                                // RemoveLinkOfForm, so a focus change or right-click during that
                                // call cannot run InterruptDrag, which would clear DragElements
                                // while this loop is still indexing it.
                                WinSkattMain.Instance.MainWindow.IsKeyboardFocusWithinChanged -= DragWasInterrupted;
                                WinSkattMain.Instance.MainWindow.PreviewMouseRightButtonDown -= DragWasInterrupted_RightClick;
                                if (RemoveLinkOfForm(formToBeMoved, false))
                                {
                                    MoveElement(0, (DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem, TreeViewItem_Forms2);
                                    changes = true;
                                }
                                WinSkattMain.Instance.MainWindow.IsKeyboardFocusWithinChanged += DragWasInterrupted;
                                WinSkattMain.Instance.MainWindow.PreviewMouseRightButtonDown += DragWasInterrupted_RightClick;
                            }
                        }
                    }
                }
            }
            //Remove all dragelements        
            for (int i = 0; i < DragElements.Count; i++)
            {
                // Copies are removed whatever the outcome, and InitializeMessages runs again on
                // each real button.
                InitializeMessages(GetButton((DragElements[i].realbutton.Parent as StackPanel).Parent as TreeViewItem));
                Canvas.Children.Remove(DragElements[i].stackPanel);
            }
            // Without changes the snapshot is discarded instead of recorded, and GetCurrentForms
            // must return a List<FormTree_Object> for this cast.
            if (changes)
            {
                object result = GetCurrentForms(); //save form data (needed for events)
                CoreEventManager.Action action = new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new FormTreeChange_Value(callback, result));
                WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), action);// Add event.
            }
            else
            {
                (callback as List<FormTree_Object>).Clear();
            }
            // The drag state is reset before the refresh. Nesting, messages, lines and sorting
            // then run as in PreProcessForm, and DragElements is emptied last because the loop
            // above still read it.
            Dragging = false;
            Canvas.UpdateLayout();
            UpdateConnections(TreeViewItem_Forms1);
            UpdateConnections(TreeViewItem_Forms2);
            LastValidDraggingElement = null;
            UpdateMessages(TreeViewItem_Forms1);
            UpdateMessages(TreeViewItem_Forms2);
            DestroyLines(); UpdateLines(); 
            SortByIndex(TreeViewItem_Forms1);
            SortByIndex(TreeViewItem_Forms2);
            DragElements.Clear();
        }

        
        /// <summary>
        /// A click outside a root clears that root's selection; a click inside it is left to
        /// Element_Click.
        /// </summary>
        public void MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!TreeViewItem_Forms1.IsMouseOver)
            {
                ClearAllSelectedElements(TreeViewItem_Forms1);
            }
            if (!TreeViewItem_Forms2.IsMouseOver)
            {
                ClearAllSelectedElements(TreeViewItem_Forms2);
            }
            UpdateContextPanels();
        }
        /// <summary>
        /// LayoutUpdated fires after every layout pass, so lines are rebuilt only when
        /// NeedLineUpdate is set, and the flag is cleared afterwards.
        /// </summary>
        public void TreeViewLayoutUpdated(Object sender, EventArgs e)
        {
            if (initialized && NeedLineUpdate)
            {
                DestroyLines();
                UpdateLines();
                NeedLineUpdate = false;
            }
        }
        #endregion

        #region CanvasMouseMovementTick and user auto scroll while elements is dragged.
        /// <summary>
        /// Per-frame auto-scroll while copies are dragged, driven by the cursor's Y in the tab
        /// control. Within 75 units of the top, the page scrolls up by scrollSpeed times elapsed
        /// seconds times (1 - Y / 75), so Y 15 gives factor 0.8. When Y + 75 exceeds the tab's
        /// height H, it scrolls down by factor (Y + 75 - H) / 75, so H 600 and Y 570 give 0.6.
        /// Above the tab the factor exceeds 1: Y -30 gives 1.4.
        /// </summary>
        void Update_Rendering(object sender, EventArgs e)
        {
            // (-1, -1) marks that no cursor position is known. In that case, or when there are no
            // copies, only the reference time is moved, so idle time is not counted in the next
            // drag frame.
            if ((LastMousePosition.X == -1 && LastMousePosition.Y == -1) || DragElements.Count == 0)
            {
                deltaTimeHelper = DateTime.Now;
                return;
            }
            DateTime currentTime = DateTime.Now;
            double deltaTime = (currentTime - deltaTimeHelper).TotalSeconds;
            double scrollAmount = (LastMousePosition.Y);

            //Uppåtrullning
            if (scrollAmount < 75) { 
                scrollAmount = ((1 - scrollAmount / 75));
                MainScreen_Scroller.ScrollToVerticalOffset(MainScreen_Scroller.VerticalOffset - (scrollSpeed * deltaTime * scrollAmount));
            }
            //Nerrullning
            scrollAmount = (LastMousePosition.Y + 75);
            if (scrollAmount > WinSkattMain.Instance.GetActiveTabCtrl().ActualHeight)
            {
                scrollAmount = ((scrollAmount - WinSkattMain.Instance.GetActiveTabCtrl().ActualHeight) / 75);
                MainScreen_Scroller.ScrollToVerticalOffset(MainScreen_Scroller.VerticalOffset + (scrollSpeed * deltaTime * scrollAmount));
            }
            
            // The reference time moves only when some time has passed, so frames that read the
            // same clock value add up instead of each giving zero.
            if (deltaTime != 0)
            {   //No need to update this very often.
                deltaTimeHelper = currentTime;
            }
        }
        #endregion

        #region Mouse scroll events, all events go past here.
        void TreeView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MainScreen_Scroller_PreviewMouseWheel(sender, e);               
        }
        /// <summary>
        /// Scrolls by a quarter of the wheel delta: a standard notch of 120 moves 30 units, and a
        /// positive delta scrolls up. The tree views forward their wheel events here, so the page
        /// scrolls the same wherever the wheel is used.
        /// </summary>
        void MainScreen_Scroller_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MainScreen_Scroller.ScrollToVerticalOffset(MainScreen_Scroller.VerticalOffset - (e.Delta * 0.25));
        }
        #endregion

        //if a doubleclick is performed on an element.
        void GoToForm(object sender, MouseButtonEventArgs e)
        {
            Button selectedButton = sender as Button;
            // EndDrag is run with null arguments, which it never reads, to finish any drag left
            // open by the double-click's first press before navigating to the form.
            EndDrag(null, null);
            WinSkattMain.Instance.ShowForm(GetElementObject(selectedButton).Form.FormNo, GetElementObject(selectedButton).Form.MultNo);
        }
        //--------- END OF FUNCTIONS ---------------------------

    }

}
