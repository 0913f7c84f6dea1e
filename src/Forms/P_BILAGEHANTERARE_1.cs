/*
 * Runs a WPF page that shows tax forms as buttons in two trees, BLANKETTER for forms that
 * CheckLinkedForms accepts and OKOPPLADE for the rest, next to a Deklarationskontroll list of
 * errors, warnings and tips. The first PreProcessForm looks up the XAML elements into static
 * fields and builds the tree from FormModel. Later visits only reconcile that tree, until
 * ResetPage1 clears the fields. Clicks, drags and context menus change links, print marks and done
 * marks through WinSkattMain, record undo steps from GetCurrentForms snapshots, then rebuild
 * messages, connector lines and canvas sizes. PostProcessForm detaches what AddEvents attached and
 * saves the scroll position.
 */
namespace Forms
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Resources;
	using System.Windows.Media.Animation;
	using System.Windows.Shapes;
	using System.ComponentModel.Design;
	using System.IO;
	using System.Windows.Interop;
	using CoreCommonTypes;
	using CoreConversionManager;
	using CoreDataBase;
	using CoreEventManager;
	using CoreFileSerializer;
	using CoreFormModel;
	using CoreHelpManager;
	using CoreImportExport;
	using CoreInfo;
	using CoreMainForm;
	using CorePrintEngine;
	using CoreSharedResources;
	using CoreTableModel;
	using CoreUtilities;
	using CoreWarningManager;
	using CommonWinSkattFunctions;
	using SkatteberakningMain;
	using WinSkattMainClass;

		/*<summary>Class for Form P_Bilagehanterare_1</summary>*/
		public class P_BILAGEHANTERARE_1 :
			P_BILAGEHANTERARE
		{
			#region Variables to make code easier to write and also for better performance

			/// <summary>
			/// Static, so it outlives any one instance of the page. PreProcessForm sets it only
			/// after every element lookup has succeeded. PostProcessForm, the drag interrupt
			/// handlers and TreeViewLayoutUpdated do nothing while it is false. ResetPage1 clears
			/// it, so the next PreProcessForm looks every element up again.
			/// </summary>
			public static bool initialized = false;
			/// <summary>
			/// Scroll position of MainScreen_Scroller. PostProcessForm saves it and PreProcessForm
			/// reapplies it, so returning to the page shows the same part of the tree; ResetPage1
			/// sets it back to zero.
			/// </summary>
			public static double startupVerticalOffset = 0.0;
			/// <summary>
			/// Outer scroller, found by walking up from the page canvas through its Viewbox. Mouse
			/// wheel scrolling and drag-edge scrolling both move this scroller.
			/// </summary>
			public static ScrollViewer MainScreen_Scroller;
			static ScrollViewer DeklarationScroller;
			public static TreeView TreeView1;
			public static TreeView TreeView2;
			public static TreeView TreeView4;
			public static TreeView TreeView5;
			public static TreeView Kommentar_TreeView;
			/// <summary>
			/// Root of the BLANKETTER wing: the second item of TreeView1, holding forms for which
			/// CheckLinkedForms is true. Its Header is a Button, while element items have a
			/// StackPanel Header that holds the Button.
			/// </summary>
			public static TreeViewItem TreeViewItem_Forms1;
			/// <summary>
			/// Root of the OKOPPLADE wing, the second item of TreeView2; forms for which
			/// CheckLinkedForms is false are placed here.
			/// </summary>
			public static TreeViewItem TreeViewItem_Forms2;
			public static TreeViewItem Kommentar_TreeViewItem;
			/// <summary>
			/// Template element read from the XAML and then taken out of the tree.
			/// CreateNewElement, CreateCommentTreeItem, CreateNewDragElement and
			/// CreateNewFormMessageElement copy its style, margin, sizes, button template and text
			/// settings, so it must stay non-null while the page is in use.
			/// </summary>
			public static TreeViewItem TreeViewItem_DefaultElement;
			public static Canvas Deklaration_Canvas;
			/// <summary>
			/// First item of TreeView1. Connector paths are drawn into it, and DestroyLines deletes
			/// only its Path children.
			/// </summary>
			public static Canvas LineCanvas1;
			public static Canvas LineCanvas2;
			/// <summary>
			/// Template path. It is removed from the canvas after lookup but kept so CreateNewLine
			/// can copy its geometry, brushes and stroke settings.
			/// </summary>
			public static System.Windows.Shapes.Path Path_DefaultElement;

			public static Canvas MainScreen_Canvas;
			public static Canvas DeklarationCanvas;

			#endregion Variables to make code easier to write and also for better performance

			/*<summary>Constructor for P_Bilagehanterare_1</summary>*/
			public P_BILAGEHANTERARE_1(
					long pageNo,
					long multNo) :
				base(
					pageNo,
					multNo)
			{
			}
			#region CustomCodeForForm
			/*<summary>Called from CoreFormCommon.PreProcessForm on PreProcessing</summary>*/
			public override int PreProcessForm()
			{		
				// The base class runs first. The four option flags are then read from checkbox
				// controls 1000001 to 1000004, the same controls ProcessControl reacts to when the
				// user toggles them later.
				base.PreProcessForm();

				// Check options
				ShowErrors = IsXSet(1000001);
				ShowWarnings = IsXSet(1000002);
				ShowTips = IsXSet(1000003);
				ShowHidden = IsXSet(1000004);

				// Check if initialized
				if (!initialized)
				{
					// Climbs the visual tree: the page Canvas's TemplatedParent is a
					// ContentControl, whose parent Canvas sits in a Viewbox inside a ScrollViewer.
					// If that nesting changes, these casts throw InvalidCastException.
					MainScreen_Canvas = ((Canvas)((ContentControl)this.Canvas.TemplatedParent).Parent);

					Viewbox v = (Viewbox)MainScreen_Canvas.Parent;
					MainScreen_Scroller = (ScrollViewer)v.Parent;
					// Pinning the Viewbox to the top left makes tree coordinates start at the
					// scroller origin when the canvas is smaller than the view.
					v.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
					v.VerticalAlignment = System.Windows.VerticalAlignment.Top;

					// Get elements
					DeklarationCanvas = this.Canvas;
					// FindName returns null for an unknown name, and later code dereferences these
					// fields without checking, so the XAML names must match exactly.
					Deklaration_Canvas = (Canvas)DeklarationCanvas.FindName("DekCanvas");

					TreeView1 = (TreeView)DeklarationCanvas.FindName("MyTreeView");
					TreeView2 = (TreeView)DeklarationCanvas.FindName("MyTreeView2");
					TreeView4 = (TreeView)DeklarationCanvas.FindName("MyTreeView4");
					TreeView5 = (TreeView)DeklarationCanvas.FindName("MyTreeView5");
					Kommentar_TreeView = (TreeView)DeklarationCanvas.FindName("KommentarTreeView");

					DeklarationScroller = (ScrollViewer)DeklarationCanvas.FindName("DeklarrationViewer");
					Path_DefaultElement = (System.Windows.Shapes.Path)DeklarationCanvas.FindName("DefaultPath");

					// Item positions in the XAML are fixed: index 0 of each of these tree views is
					// the line canvas and index 1 is the wing root. Reordering those items breaks
					// these casts.
					LineCanvas1 = (Canvas)TreeView1.Items[0];
					LineCanvas2 = (Canvas)TreeView2.Items[0];

					TreeViewItem_Forms1 = (TreeViewItem)TreeView1.Items[1];
					TreeViewItem_Forms2 = (TreeViewItem)TreeView2.Items[1];
					Kommentar_TreeViewItem = (TreeViewItem)Kommentar_TreeView.Items[0];
					TreeViewItem_DefaultElement = (TreeViewItem)TreeViewItem_Forms1.Items[0];
					// The default element is taken out of the tree so it never appears as a form,
					// while the field keeps the reference for use as a template.
					RemoveElement(TreeViewItem_DefaultElement);

					// Remove default path element
					DeklarationCanvas.Children.Remove(Path_DefaultElement);

					// Set Option images
					SetImages();

					// The comment tree starts collapsed when BasInfo holds no comment text;
					// UpdateCommentTreeView shows it again once text exists.
					if (WinSkattMain.Instance.BasInfo.Comments.Length == 0)
					{
						Kommentar_TreeView.Visibility = Visibility.Collapsed;
					}

					Kommentar_TreeViewItem.Items.Add(CreateCommentTreeItem());

					if (WinSkattMain.Instance.RenderingTier == 0)
					{
						// Disable background gradient
						MainScreen_Scroller.Background = new SolidColorBrush(Colors.WhiteSmoke);
					}
					else
					{
						// The brush is parsed from XAML markup; its StartPoint and EndPoint run
						// the gradient from the top centre to the bottom centre of the scroller.
						MainScreen_Scroller.Background = GetLinearGradientBrushFromString("<LinearGradientBrush EndPoint=\"0.5,1\" StartPoint=\"0.5,0\"><GradientStop Color=\"#CCD0D0FF\" Offset=\"1\"/><GradientStop Color=\"#00000000\" Offset=\"0\"/></LinearGradientBrush>");
					}

					// Create tree from Forms
					CreateTreeFromForms();

					// Set only after the tree has been built, so an exception during the lookups
					// leaves the page uninitialized and the next PreProcessForm retries the whole
					// setup.
					initialized = true;
				}
				else
				{				
					// On later visits the existing tree is kept and reconciled: comment text,
					// forms added or removed since the last visit, message badges and labels.
					// Every selection is then cleared, so no selection survives leaving the page.
					UpdateCommentTreeView();
					UpdateTree();
					UpdateMessages(TreeViewItem_Forms1);
					UpdateMessages(TreeViewItem_Forms2);
					UpdateText(TreeViewItem_Forms1);
					UpdateText(TreeViewItem_Forms2);

					ClearAllSelectedElements(TreeViewItem_Forms1);
					ClearAllSelectedElements(TreeViewItem_Forms2);
				}

				// SET COMMENT
				{
					// The comment button appears only when form 801 exists and its field 801000001
					// is not empty; its tooltip is built from field 801000880.
					if (WinSkattMain.Instance.FormModel.GetForm(801, 1) != null && GetXField(801000001, 1) != "")
					{
						Button openComments = (Button)DeklarationCanvas.FindName("AnteckningarImage");

						openComments.ToolTip = "Gå till " + GetXField(801000880, 1);
						openComments.Visibility = Visibility.Visible;
					}
				}
				// SET COMMENT - END

				// Check if database is null, in that case there is no connection to the server
				if ((WinSkattMain.Instance.AppData.NotWK) && DataBase.GetGenericConnection(DataBase.GetDataBaseType()) != null)
				{
					// Both rows are read for the current person number before the comparison
					// dialog is opened with them.
					DataRow dr = DataBase.GetBasInfo(WinSkattMain.Instance.BasInfo.PersonNo);
					DataRow winSkattPrefsRow = DataBase.GetAppData(WinSkattMain.Instance.BasInfo.PersonNo, "winskatt");				

					// Form 3 is created when it is missing, and its template worksheet runs
					// GetBasuppgifter, before the comparison below runs.
					if (!WinSkattMain.Instance.AnyForm.FormExist(3, 0))
					{
						WinSkattMain.Instance.CreateForm(3, 1);
						((WinSkattGeneralFormWorksheet)WinSkattMain.Instance.CreateTemplateForm(3000, 1)).GetBasuppgifter();
					}

					// Show ME changes without asking to update basic informaion
					if (WinSkattDialogs.BasUppgDifference.Open(dr, winSkattPrefsRow, false, false))
					{
						// The flag is raised only when the comparison dialog's Open call returns
						// true.
						WinSkattMain.Instance.DifferenceBasuppgifter = true;
					}
				}
				else
				{
					// No data, no way of knowing
					WinSkattMain.Instance.DifferenceBasuppgifter = false;
				}

				// Set name
				SetPersonNameAndNr();

				// Load vertical offset based on last startup
				MainScreen_Scroller.ScrollToVerticalOffset(startupVerticalOffset);

				// Layout is forced so the restored offset, and the element positions read below,
				// are current.
				MainScreen_Scroller.UpdateLayout();
				// Remove events and sort by form number, also update connections
				RemoveEvents();
				// Handlers are removed before they are added. Each += adds another subscription,
				// so adding on every visit without removing would make every handler fire several
				// times.
				AddEvents();

				// Update connections between sub nodes
				UpdateConnections(TreeViewItem_Forms1);
				UpdateConnections(TreeViewItem_Forms2);

				// Sort elements
				SortByIndex(TreeViewItem_Forms1);
				SortByIndex(TreeViewItem_Forms2);

				// UpdateLayout runs before UpdateCanvasHeight and UpdateLines because both read
				// positions through TransformToAncestor and ActualHeight, which stay stale after
				// the sorting until layout has run.
				DeklarationCanvas.UpdateLayout();

				UpdateCanvasHeight();
				// Old connector paths are destroyed before new ones are drawn; drawing alone would
				// stack a second set of lines on the line canvases.
				DestroyLines();
				UpdateLines();

				// Update checklist
				CreateDeklarationskontroll();

				UpdateContextPanels();
				return 0;
			}

			/*<summary>Called from CoreFormCommon.PreProcessForm on PostProcessing</summary>*/
			public override int PostProcessForm()
			{
				// The base class runs first; the page's own cleanup then runs only once
				// PreProcessForm has initialized the static fields.
				base.PostProcessForm();

				// All other initialize stuff should go to CheckFormLogic
				if (!initialized)
				{
					// Nothing has been looked up yet, so there are no handlers to detach and no
					// scroller to read.
					return 0;
				}

				// Pairs with AddEvents in PreProcessForm. The handler on the static
				// CompositionTarget.Rendering event would otherwise keep running on every frame
				// after the page is left.
				RemoveEvents();

				// Saved before anything else changes the layout; PreProcessForm reads it back on
				// the next visit.
				startupVerticalOffset = MainScreen_Scroller.VerticalOffset;

				// Write data to file
				WriteToRegristry();

				// Save to file when going to other worksheets
				SetOldWorksheetAppearance();

				// Drops any drag ghosts left over from a drag that did not finish.
				DragElements.Clear();

				return 0;
			}

			/*<summary>Called from CoreFormCommon.ProcessControl on changed control</summary>*/
			public override int ProcessControl(
					long controlNo)
			{
				// The switch copies the checked state of the changed option checkbox into its
				// flag. Any other control number leaves the flags alone but still refreshes both
				// message trees, the form badges and the panel size.
				base.ProcessControl(controlNo);

				CheckBox c = GetCheckBox(controlNo);

				// Check and update options
				switch (controlNo)
				{
					case 1000001:
						ShowErrors = c.IsChecked;
						break;

					case 1000002:
						c = GetCheckBox(controlNo);
						ShowWarnings = c.IsChecked;
						break;

					case 1000003:
						c = GetCheckBox(controlNo);
						ShowTips = c.IsChecked;
						break;

					case 1000004:
						c = GetCheckBox(controlNo);
						ShowHidden = c.IsChecked;
						break;
				}

				UpdateDeklarationItems(TreeView4);
				UpdateDeklarationItems(TreeView5);

				UpdateMessages(TreeViewItem_Forms1);
				UpdateMessages(TreeViewItem_Forms2);

				UpdateDeklarationCanvas();
				return 0;
			}

			/*<summary>Sets the name and nr on the top of the screen</summary>*/
			public void SetPersonNameAndNr()
			{
				// Example: Name "Name" and PersonNo "123" give "Name (123)". An empty name gives
				// an empty text even when a number exists, because the number is only appended
				// after a name.
				string name = "";
				if (WinSkattMain.Instance.BasInfo.Name.Length != 0)
				{
					name += WinSkattMain.Instance.BasInfo.Name;
				}
				if (WinSkattMain.Instance.BasInfo.PersonNo.Length != 0 && name.Length != 0)
				{
					name += " (" + WinSkattMain.Instance.BasInfo.PersonNo + ")";
				}

				TextBlock t = (TextBlock)DeklarationCanvas.FindName("PersonText");
				t.FontFamily = new FontFamily("Arial");
				t.Text = name;
			}

			public bool CanRemove()
			{
				// Removal is refused only when exactly one element is selected and its form is a
				// main form. With several elements selected, or none, this returns true.
				if (GetNumberOfElementsSelected() == 1)
				{
					List<TreeViewItem> te = new List<TreeViewItem>();
					GetSelectedElements(TreeViewItem_Forms1, ref te);
					GetSelectedElements(TreeViewItem_Forms2, ref te);

					if (ApplicationInfo.FormInfo.IsMainForm(GetElementObject(GetButton(te[0])).Form.FormNo))
					{
						return false;
					}
				}

				return true;
			}

			/*<summary>Checks if the child can be attached to the current parent</summary>*/
			bool GetCanBeChild(
					TreeViewItem possibleChild,
					TreeViewItem possibleParent)
			{
				// Decides whether a drop or connection is allowed. BLANKETTER's root never accepts
				// children, and OKOPPLADE's root accepts anything except main forms. Any other
				// element accepts a child only when its form number appears in the list
				// GetFatherFormNo returns for the main form and the child's form number.
				Form c = GetElementObject(GetButton(possibleChild)).Form;
				Form parent = GetElementObject(GetButton(possibleParent)).Form;

				// The case when you try to check if you can drag to the top "BLANKETTER", or if you try to
				// connect INK to "OKOPPLADE" we return false
				if (TreeViewItem_Forms1 == possibleParent
					|| (ApplicationInfo.FormInfo.IsMainForm(c.FormNo) && (TreeViewItem_Forms2 == possibleParent)))
				{
					return false;
				}

				// If parent = "OKOPPLADE" we canconnect anything.
				if (TreeViewItem_Forms2 == possibleParent)
				{
					return true;
				}

				// A list holding a single 0 means no parent is allowed, which gives false.
				// Otherwise the first entry equal to the parent's FormNo gives true. Example: a
				// list of 101 and 102 accepts a parent with FormNo 102 and refuses one with 103.
				ArrayList arrList = GetFatherFormNo(WinSkattMain.Instance.AnyForm.GetMainForm(), c.FormNo);

				for (int i = 0; i < arrList.Count; i++)
				{
					if (FormatString.StringToLong(arrList[i].ToString()) == 0
						&& arrList.Count == 1)
					{
						return false;
					}

					if ((long)arrList[i] == parent.FormNo)
					{
						return true;
					}
				}

				return false;
			}

			/*<summary>Resets the page to initial state (This happens when we activate a new budget and we need to start from anew)</summary>*/
			public static void ResetPage1()
			{
				// There is nothing to tear down before the first PreProcessForm has run.
				if (!initialized)
				{
					return;
				}
				
				// When this page is the active form 1, PostProcessForm runs first. Its handlers
				// are detached and its state saved while the fields still point at the live
				// elements.
				if (GeneralFormsInit.P_BILAGEHANTERARE_1_Init.GetActiveForm() != null
					&& WinSkattMain.Instance.ActiveForm != null
					&& WinSkattMain.Instance.ActiveForm.FormNo == 1)
				{
					GeneralFormsInit.P_BILAGEHANTERARE_1_Init.GetActiveForm().PostProcessForm();
				}
				
				// Cleared before the elements go away, so handlers that check initialized, such as
				// TreeViewLayoutUpdated and the drag interrupts, stop before they can touch
				// half-cleared fields.
				initialized = false;

				TreeViewItem_Forms1.Items.Clear();
				TreeViewItem_Forms2.Items.Clear();

				TreeView1.Items.Clear();
				TreeView2.Items.Clear();
				TreeView4.Items.Clear();
				TreeView5.Items.Clear();
				Kommentar_TreeViewItem.Items.Clear();

				TreeViewItem_DefaultElement.Items.Clear();

				TreeView1 = null;
				TreeView2 = null;
				TreeView4 = null;
				TreeView5 = null;
				Kommentar_TreeView = null;

				TreeViewItem_Forms1 = null;
				TreeViewItem_Forms2 = null;
				Kommentar_TreeViewItem = null;
				TreeViewItem_DefaultElement = null;

				Deklaration_Canvas = null;
				Path_DefaultElement = null;
				MainScreen_Scroller = null;

				// DestroyLines reads LineCanvas1 and LineCanvas2, so it must run before those
				// fields are set to null.
				DestroyLines();
				LineCanvas1 = null;
				LineCanvas2 = null;

				MainScreen_Canvas = null;
				DeklarationCanvas = null;

				// Overrides the offset PostProcessForm has just saved, so the next build starts at
				// the top of the page.
				startupVerticalOffset = 0;
			}

			/*<summary>Checks if a form of serie 1 exists that is not included in the tree</summary>*/
			public bool PreliminarIsCreated()
			{
				// Scans every form in FormModel. The first serie 1 form for which IncludeInTree is
				// false gives true; an empty list, or no such form, gives false.
				for (int i = 0; i < FormModel.Formlist.Count; i++)
				{
					Form current = (Form)FormModel.Formlist[i];

					if (ApplicationInfo.FormInfo.GetSerie(current.FormNo) == 1)
					{
						if (IncludeInTree(current.FormNo) == false)
						{
							return true;
						}
					}
				}

				return false;
			}
			#endregion CustomCodeForForm

			#region Create TreeView and Elements

			/*<summary>Creates the tree from the available forms, and adds them to the correct parent</summary>*/
			private void CreateTreeFromForms()
			{
				// Only serie 1 forms that pass both IncludeInFormManager and IncludeInTree become
				// elements, added in FormModel order. PreProcessForm sorts them afterwards with
				// SortByIndex.
				for (int i = 0; i < FormModel.Formlist.Count; i++)
				{
					Form current = (Form)FormModel.Formlist[i];
					
					if (ApplicationInfo.FormInfo.GetSerie(current.FormNo) == 1)
					{
						if (IncludeInFormManager(current.FormNo))
						{
							if (IncludeInTree(current.FormNo))
							{
								string name = GetText(current);
								
								// The button text is GetText plus GetNameFromForm, while
								// ElementObject.Name keeps only the GetText part. The print mark
								// comes from WinSkattMain.GetPrintForm for the form's internal
								// enclosure number.
								TreeViewItem g = CreateNewElement(name + GetNameFromForm(current.FormNo, current.MultNo, FormModel),
										   name,
										   WinSkattMain.Instance.GetPrintForm(current.FormNo, current.EnclNoInternal),
										   current);

								// attach element to the correct wing
								if (CheckLinkedForms(current))
								{
									TreeViewItem_Forms1.Items.Add(g);
								}
								else
								{
									TreeViewItem_Forms2.Items.Add(g);
								}
							}
						}
					}
				}
			}

			/*<summary>Creates the element to be seen on the screen</summary>*/
			private TreeViewItem CreateNewElement(
					string text,
					string name,
					bool print,
					Form form)
			{
				// Builds a TreeViewItem whose Header StackPanel holds one Button. The Button's Tag
				// is an ElementObject carrying the Form, and every other method reaches the form
				// through GetElementObject on that Tag.
				double width = 0;

				// Since the StackPanel[0] contains Button we need an extra "tag"
				Button defaultButton = (Button)((StackPanel)TreeViewItem_DefaultElement.Header).Children[0];

				// Create TemplateElement
				TreeViewItem newPanel = new TreeViewItem();
				// Style, margin and sizes are copied from TreeViewItem_DefaultElement, so this can
				// only run between the first PreProcessForm and ResetPage1.
				newPanel.ItemContainerStyle = TreeViewItem_DefaultElement.ItemContainerStyle;
				newPanel.Margin = TreeViewItem_DefaultElement.Margin;
				newPanel.IsExpanded = true;
				newPanel.Header = new StackPanel();

				StackPanel newStackPanel = (StackPanel)newPanel.Header;
				newStackPanel.Children.Add(new Button());

				// Need to set width and height of the parent because of debth
				newStackPanel.Orientation = ((StackPanel)TreeViewItem_DefaultElement.Header).Orientation;
				newStackPanel.HorizontalAlignment = ((StackPanel)TreeViewItem_DefaultElement.Header).HorizontalAlignment;
				newStackPanel.Height = ((StackPanel)TreeViewItem_DefaultElement.Header).Height;
				newStackPanel.Width = ((StackPanel)TreeViewItem_DefaultElement.Header).Width;

				((Button)newStackPanel.Children[0]).Tag = new ElementObject();
				((Button)newStackPanel.Children[0]).Template = defaultButton.Template;
				((Button)newStackPanel.Children[0]).Height = defaultButton.Height;
				((Button)newStackPanel.Children[0]).Width = defaultButton.Width;
				((Button)newStackPanel.Children[0]).ContextMenu = new ContextMenu();

				((ElementObject)((Button)newStackPanel.Children[0]).Tag).Type = defaultButton.Tag.ToString();
				((ElementObject)((Button)newStackPanel.Children[0]).Tag).Name = name;
				((ElementObject)((Button)newStackPanel.Children[0]).Tag).Mark_Print = print;
				((ElementObject)((Button)newStackPanel.Children[0]).Tag).Form = form;
				((ElementObject)((Button)newStackPanel.Children[0]).Tag).Is_Selected = false;

				// Set Button
				((Button)newStackPanel.Children[0]).Content = new StackPanel();
				((StackPanel)((Button)newStackPanel.Children[0]).Content).Background = ((StackPanel)defaultButton.Content).Background;
				((StackPanel)((Button)newStackPanel.Children[0]).Content).Orientation = ((StackPanel)defaultButton.Content).Orientation;
				((StackPanel)((Button)newStackPanel.Children[0]).Content).Height = ((StackPanel)defaultButton.Content).Height;

				// Calculate new width from message length
				TextBlock defaultText = (TextBlock)((StackPanel)defaultButton.Content).Children[0];
				TextBlock tb = new TextBlock();
				tb.Text = text;
				tb.FontFamily = new FontFamily("Arial");
				tb.HorizontalAlignment = defaultText.HorizontalAlignment;
				tb.VerticalAlignment = defaultText.VerticalAlignment;
				tb.Margin = defaultText.Margin;
				tb.TextTrimming = TextTrimming.CharacterEllipsis;
				// MaxWidth 320 together with CharacterEllipsis cuts long form names off with an
				// ellipsis instead of widening the button.
				tb.MaxWidth = 320;

				// The measured text width decides the button width. A text narrower than 160 gives
				// a button 200 wide; otherwise the template's content width is kept, which may be
				// NaN, meaning automatic size.
				double messageWidth = MeasureString(tb.Text, tb);
				width = ((StackPanel)defaultButton.Content).Width;
				if (messageWidth < 160)
				{
					width = 200;
				}

				((StackPanel)((Button)newStackPanel.Children[0]).Content).Width = width;
				((StackPanel)((Button)newStackPanel.Children[0]).Content).HorizontalAlignment = ((StackPanel)defaultButton.Content).HorizontalAlignment;

				((StackPanel)((Button)newStackPanel.Children[0]).Content).Children.Add(tb);

				if (WinSkattMain.Instance.OkCombinationToExportViaSRUELDA(form.FormNo))
				{
					CheckBox t = new CheckBox();
					t.Content = "SRU";
					t.VerticalContentAlignment = VerticalAlignment.Center;
					t.HorizontalContentAlignment = HorizontalAlignment.Left;
					t.FontSize = 11;
					t.Width = 40;

					if (!double.IsNaN(width))
					{
						// Margin example: width 200, messageWidth 100 and the 40 wide checkbox
						// give a left margin of 200 - 100 - 66 = 34, which pushes the checkbox
						// toward the button's right edge. A NaN width takes the fixed margin in
						// the else branch instead.
						t.Margin = new Thickness(width - messageWidth - (t.Width * 1.65), 2, 0, 0);
					}
					else
					{
						t.Margin = new Thickness(0, 2, 8, 0);
					}

					t.Padding = new Thickness(0, 0, 0, 0);
					// The checkbox starts checked when field 950 of the form's control block
					// equals 1 for its MultNo. ExportSRU writes the same field when the box is
					// clicked.
					t.IsChecked = GetField(CoreMainForm.MainForm.MakeControlNo((form.FormNo * 1000), 950), form.MultNo) == 1;

					// Form 102 takes its SRU marking from form 103
					if (form.FormNo == 102)
					{
						if (FormModel.GetForm(103, 1) != null)
						{
							t.IsChecked = GetField(103000950, 1) == 1;
						}
						else
						{
							// Skapa blankett 103, om den inte finns ska blankett 102 inte ha SRU-checkbox checked
							WinSkattMain.Instance.CreateForm(103, 1);

							// A temporary worksheet runs pre-processing and post-processing once
							// on the new form 103 and is then cleaned up. The checkbox keeps the
							// state already read from form 102's own field.
							WinSkattFormWorksheet wfw6 = WinSkattFormWorksheet.SetupTemporary(new WinSkattFormWorksheet(103000, 1));
							wfw6.PreProcessForm();
							wfw6.PostProcessForm();
							WinSkattFormWorksheet.CleanTemporary(wfw6);
						}
					}

					t.Click += ExportSRU;

					((StackPanel)((Button)newStackPanel.Children[0]).Content).Children.Add(t);
				}

				((Button)newStackPanel.Children[0]).Cursor = Cursors.Hand;

				// InitializeMessages gets the finished button, so message badges attach to an
				// element that already has its Tag and content.
				InitializeMessages(((Button)newStackPanel.Children[0]));

				return newPanel;
			}

			/*<summary>Creates the element comment to be seen on the screen</summary>*/
			private TreeViewItem CreateCommentTreeItem()
			{
				// Since the StackPanel[0] contains Button we need an extra "tag"
				Button defaultButton = (Button)((StackPanel)TreeViewItem_DefaultElement.Header).Children[0];

				// Create TemplateElement
				TreeViewItem newPanel = new TreeViewItem();
				// The comment element reuses the template's look but has no ElementObject tag and
				// no selection or drag handlers. Its only handler is the double click, which opens
				// the comment dialog through GoToComments.
				newPanel.Margin = TreeViewItem_DefaultElement.Margin;
				newPanel.ItemContainerStyle = TreeViewItem_DefaultElement.ItemContainerStyle;
				newPanel.IsExpanded = true;
				newPanel.Header = new StackPanel();

				StackPanel newStackPanel = (StackPanel)newPanel.Header;
				newStackPanel.Children.Add(new Button());

				// Need to set width and height of the parent because of debth
				newStackPanel.Orientation = ((StackPanel)TreeViewItem_DefaultElement.Header).Orientation;
				newStackPanel.HorizontalAlignment = ((StackPanel)TreeViewItem_DefaultElement.Header).HorizontalAlignment;

				// Have to remove messages as there is not such whole ability like blanketter tree object
				((Button)newStackPanel.Children[0]).MouseDoubleClick += GoToComments;
				((Button)newStackPanel.Children[0]).Focusable = false;

				// Set Button
				((Button)newStackPanel.Children[0]).Content = new StackPanel();
				((StackPanel)((Button)newStackPanel.Children[0]).Content).Background = ((StackPanel)defaultButton.Content).Background;
				((StackPanel)((Button)newStackPanel.Children[0]).Content).Orientation = ((StackPanel)defaultButton.Content).Orientation;
				((StackPanel)((Button)newStackPanel.Children[0]).Content).MaxWidth = 250;
				((StackPanel)((Button)newStackPanel.Children[0]).Content).HorizontalAlignment = ((StackPanel)defaultButton.Content).HorizontalAlignment;

				TextBlock defaultText = (TextBlock)((StackPanel)defaultButton.Content).Children[0];
				TextBlock tb = new TextBlock();
				tb.Text = WinSkattMain.Instance.BasInfo.Comments.Trim();

				// This means it will be more than 2 lines, if it is 2 lines always set the maxwidth to get more text
				if (tb.Text.Length > 36)
				{
					// Example: a 50 character comment gets width 242 and wraps onto several lines;
					// a 20 character one keeps the template width.
					tb.Width = 242;
				}
				else
				{
					tb.Width = ((StackPanel)defaultButton.Content).Width;
				}
				tb.FontFamily = new FontFamily("Arial");
				tb.HorizontalAlignment = defaultText.HorizontalAlignment;
				tb.VerticalAlignment = defaultText.VerticalAlignment;
				tb.TextWrapping = TextWrapping.Wrap;
				tb.Margin = defaultText.Margin;

				((StackPanel)((Button)newStackPanel.Children[0]).Content).Children.Add(tb);

				return newPanel;
			}
			#endregion

			#region Lines
			/*<summary>Destoyes all lines in the tree</summary>*/
			public static void DestroyLines()
			{
				// Only Path children are removed, so other children of the line canvases stay.
				// RemoveAt(i--) steps the index back, so the child that slides into slot i is
				// checked too.
				for (int i = 0; i < LineCanvas1.Children.Count; i++)
				{
					if (LineCanvas1.Children[i].GetType() == typeof(System.Windows.Shapes.Path))
					{
						LineCanvas1.Children.RemoveAt(i--);
					}
				}

				for (int i = 0; i < LineCanvas2.Children.Count; i++)
				{
					if (LineCanvas2.Children[i].GetType() == typeof(System.Windows.Shapes.Path))
					{
						LineCanvas2.Children.RemoveAt(i--);
					}
				}
			}

			/*<summary>Recreates all lines in the tree</summary>*/
			public void UpdateLines()
			{
				// The offset is the difference between StartupFirstElementOffset and where the
				// wing root's origin now lies inside its TreeView, and every connector is shifted
				// by it. Example: a stored (10, 40) with the root at (10, 25) gives an offset of
				// (0, 15).
				Point p = TreeViewItem_Forms1.TransformToAncestor(TreeView1).Transform(new Point(0, 0));
				Point offset = new Point();
				offset.X = StartupFirstElementOffset.X - p.X;
				offset.Y = StartupFirstElementOffset.Y - p.Y;

				UpdateLines(TreeViewItem_Forms1, offset, BlanketTree.Kopplade);

				p = TreeViewItem_Forms2.TransformToAncestor(TreeView2).Transform(new Point(0, 0));

				offset.X = StartupFirstElementOffset.X - p.X;
				offset.Y = StartupFirstElementOffset.Y - p.Y;

				UpdateLines(TreeViewItem_Forms2, offset, BlanketTree.Okopplade);
			}

			/*<summary>Recreates all lines from a rootelement</summary>*/
			void UpdateLines(
					TreeViewItem rootElement,
					Point offset,
					BlanketTree tree)
			{
				// Chooses the coordinate space: relative to the TreeView when the element is
				// inside it, otherwise relative to the wing root. An element inside neither draws
				// nothing and its subtree is skipped.
				GeneralTransform t = null;

				if (tree == BlanketTree.Kopplade)
				{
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
				}
				else if (tree == BlanketTree.Okopplade)
				{
					if (TreeView2.IsAncestorOf(rootElement))
					{
						t = rootElement.TransformToAncestor(TreeView2);
					}
					else if (TreeViewItem_Forms2.IsAncestorOf(rootElement))
					{
						t = rootElement.TransformToAncestor(TreeViewItem_Forms2);
					}
					else
					{
						return;
					}
				}

				Point parentPoint = t.Transform(new Point(0, 0));

				// OuterLineTranslate moves the start point from the element's top left corner to
				// the point where the vertical connector leaves it.
				parentPoint.X += OuterLineTranslate.X;
				parentPoint.Y += OuterLineTranslate.Y;

				// Collapsed elements, and elements without children, draw nothing and their
				// subtrees are not visited, so hidden children leave no stray lines.
				if (rootElement.IsExpanded && rootElement.Items.Count > 0)
				{
					CreateLines(parentPoint, rootElement, offset, tree);

					for (int i = 0; i < rootElement.Items.Count; i++)
					{
						TreeViewItem child = (TreeViewItem)rootElement.Items[i];

						if (child.IsExpanded && child.Items.Count > 0)
						{
							UpdateLines(child, offset, tree);
						}
					}
				}
			}

			/*<summary>Creates the lines on the screen</summary>*/
			private void CreateLines(
					Point parentPoint,
					TreeViewItem parentElement,
					Point offset,
					BlanketTree tree)
			{
				// Draws one vertical path from the parent point down to the last child. It then
				// draws one horizontal path for each child, joining the vertical line to that
				// child.
				System.Windows.Shapes.Path myPath = CreateNewLine();
				Point childPoint = new Point();
				GeneralTransform t = null;

				// The last child is used because the vertical line has to reach the lowest branch.
				TreeViewItem child = (TreeViewItem)parentElement.Items[parentElement.Items.Count - 1];

				if (tree == BlanketTree.Kopplade)
				{
					if (TreeView1.IsAncestorOf(child))
					{
						t = child.TransformToAncestor(TreeView1);
					}
					else if (TreeViewItem_Forms1.IsAncestorOf(child))
					{
						t = child.TransformToAncestor(TreeViewItem_Forms1);
					}
					else
					{
						return;
					}
				}
				else if (tree == BlanketTree.Okopplade)
				{
					if (TreeView2.IsAncestorOf(child))
					{
						t = child.TransformToAncestor(TreeView2);
					}
					else if (TreeViewItem_Forms2.IsAncestorOf(child))
					{
						t = child.TransformToAncestor(TreeViewItem_Forms2);
					}
					else
					{
						return;
					}
				}

				childPoint = t.Transform(new Point(0, 0));

				childPoint.X += InnerLineTranslate.X;
				childPoint.Y += InnerLineTranslate.Y;

				// Vertical example: stroke thickness 2, parent Y 10 and last child Y 110 after
				// InnerLineTranslate give width 2 and height 110 - 10 + 1 = 101. The path's left
				// and top are the parent point plus the offset.
				myPath.Width = myPath.StrokeThickness;

				childPoint.X -= myPath.Width * 0.5;

				myPath.Height = childPoint.Y - parentPoint.Y + myPath.Width * 0.5;

				if (tree == BlanketTree.Kopplade)
				{
					// Adding, positioning, then removing and adding again moves the path to the
					// end of the Children collection, which sets its drawing order among children
					// that share a ZIndex.
					LineCanvas1.Children.Add(myPath);

					Canvas.SetLeft(myPath, parentPoint.X + offset.X);
					Canvas.SetTop(myPath, parentPoint.Y + offset.Y);

					// To get lines above elements
					LineCanvas1.Children.Remove(myPath);
					LineCanvas1.Children.Add(myPath);
				}
				else if (tree == BlanketTree.Okopplade)
				{
					LineCanvas2.Children.Add(myPath);

					Canvas.SetLeft(myPath, parentPoint.X + offset.X);
					Canvas.SetTop(myPath, parentPoint.Y + offset.Y);

					// to get lines above elements
					LineCanvas2.Children.Remove(myPath);
					LineCanvas2.Children.Add(myPath);
				}

				// Horizontal lines
				for (int i = 0; i < parentElement.Items.Count; i++)
				{
					if (tree == BlanketTree.Kopplade)
					{
						t = ((TreeViewItem)parentElement.Items[i]).TransformToAncestor(TreeView1);
					}
					else if (tree == BlanketTree.Okopplade)
					{
						t = ((TreeViewItem)parentElement.Items[i]).TransformToAncestor(TreeView2);
					}

					childPoint = t.Transform(new Point(0, 0));

					childPoint.X += InnerLineTranslate.X;
					childPoint.Y += InnerLineTranslate.Y;

					myPath = CreateNewLine();

					// Horizontal example: parent X 20 and child X 50 give width 30. Shifting
					// childPoint.X back by that width puts the left edge at 20, and subtracting
					// half the thickness centres the line on the child's Y.
					myPath.Width = childPoint.X - parentPoint.X;
					myPath.Height = myPath.StrokeThickness;

					childPoint.X -= myPath.Width;
					childPoint.Y -= myPath.Height * 0.5;

					if (tree == BlanketTree.Kopplade)
					{
						LineCanvas1.Children.Add(myPath);

						Canvas.SetLeft(myPath, childPoint.X + offset.X);
						Canvas.SetTop(myPath, childPoint.Y + offset.Y);

						// To get lines above elements
						LineCanvas1.Children.Remove(myPath);
						LineCanvas1.Children.Add(myPath);
					}
					else if (tree == BlanketTree.Okopplade)
					{
						LineCanvas2.Children.Add(myPath);

						Canvas.SetLeft(myPath, childPoint.X + offset.X);
						Canvas.SetTop(myPath, childPoint.Y + offset.Y);

						// To get lines above elements
						LineCanvas2.Children.Remove(myPath);
						LineCanvas2.Children.Add(myPath);
					}
				}
			}

			/*<summary>Gets a new line for the tree with all properties</summary>*/
			private System.Windows.Shapes.Path CreateNewLine()
			{
				// Every connector copies the template path's geometry, fill, stretch, stroke and
				// caps, so all lines look alike. ZIndex -1 puts them behind children of the same
				// panel that keep the default ZIndex 0.
				System.Windows.Shapes.Path p = new System.Windows.Shapes.Path();

				p.Data = Path_DefaultElement.Data;
				p.Fill = Path_DefaultElement.Fill;
				p.Stretch = Path_DefaultElement.Stretch;
				p.Stroke = Path_DefaultElement.Stroke;
				p.StrokeThickness = Path_DefaultElement.StrokeThickness;
				p.StrokeEndLineCap = Path_DefaultElement.StrokeEndLineCap;
				p.StrokeStartLineCap = Path_DefaultElement.StrokeStartLineCap;

				p.SetValue(Panel.ZIndexProperty, -1);

				return p;
			}
			#endregion Lines

			#region Events
			/*<summary>Adds Events to the elements in the tree</summary>*/
			private void AddEvents()
			{
				// Events
				TreeView1.LayoutUpdated += TreeViewLayoutUpdated;
				TreeView2.LayoutUpdated += TreeViewLayoutUpdated;
				// Mouse wheel input over either tree view is forwarded to the outer scroller.
				TreeView1.PreviewMouseWheel += TreeView_PreviewMouseWheel;
				TreeView2.PreviewMouseWheel += TreeView_PreviewMouseWheel;

				// Add double click to toggle buttons
				((Button)TreeViewItem_Forms1.Header).MouseDoubleClick += ToggleExpanded;
				((Button)TreeViewItem_Forms2.Header).MouseDoubleClick += ToggleExpanded;
				// Keyboard focus entering or leaving the main window, and any right button press,
				// cancel a running drag through InterruptDrag.
				WinSkattMain.Instance.MainWindow.IsKeyboardFocusWithinChanged += DragWasInterrupted;
				WinSkattMain.Instance.MainWindow.PreviewMouseRightButtonDown += DragWasInterrupted_RightClick;
				MainScreen_Scroller.PreviewMouseWheel += MainScreen_Scroller_PreviewMouseWheel;

				// Add the rendering event, scrolls the screen if we are drag near the edges
				CompositionTarget.Rendering += Update_Rendering;

				// Element handlers are attached recursively to every element in both wings.
				AddEvents(TreeViewItem_Forms1);
				AddEvents(TreeViewItem_Forms2);
			}

			/*<summary>Removes Events to the elements in the tree</summary>*/
			public void RemoveEvents()
			{
				// Events

				TreeView1.LayoutUpdated -= TreeViewLayoutUpdated;
				// Must mirror AddEvents handler for handler. A handler left on the static
				// Rendering event or on the main window keeps calling into this page after it is
				// left.
				TreeView2.LayoutUpdated -= TreeViewLayoutUpdated;

				// Remove double click from toggle buttons
				((Button)TreeViewItem_Forms1.Header).MouseDoubleClick -= ToggleExpanded;
				((Button)TreeViewItem_Forms2.Header).MouseDoubleClick -= ToggleExpanded;

				TreeView1.PreviewMouseWheel -= TreeView_PreviewMouseWheel;
				TreeView2.PreviewMouseWheel -= TreeView_PreviewMouseWheel;
				WinSkattMain.Instance.MainWindow.IsKeyboardFocusWithinChanged -= DragWasInterrupted;
				WinSkattMain.Instance.MainWindow.PreviewMouseRightButtonDown -= DragWasInterrupted_RightClick;
				MainScreen_Scroller.PreviewMouseWheel -= MainScreen_Scroller_PreviewMouseWheel;

				// Remove the rendering event, scrolls the screen if we are drag near the edges
				CompositionTarget.Rendering -= Update_Rendering;

				RemoveEvents(TreeViewItem_Forms1);
				RemoveEvents(TreeViewItem_Forms2);
			}

			/*<summary>Adds Events to all childs in the tree for a specific tree item</summary>*/
			private void AddEvents(
					TreeViewItem item)
			{
				// A null root, as after ResetPage1, is ignored. Each element's button gets double
				// click to open its form, press and release for dragging, click for selection and
				// the context menu builder; then its children are walked.
				if (item == null)
				{
					return;
				}

				for (int i = 0; i < item.Items.Count; i++)
				{
					Button child = GetButton(item.Items[i]);

					// Add context menu
					child.MouseDoubleClick += GoToForm;
					child.PreviewMouseLeftButtonDown += StartDrag;
					child.PreviewMouseLeftButtonUp += EndDrag;
					child.Click += Element_Click;
					child.ContextMenuOpening += ContextMenuInitialize;

					if (((TreeViewItem)item.Items[i]).Items.Count > 0)
					{
						AddEvents((TreeViewItem)item.Items[i]);
					}
				}
			}

			/*<summary>Removes Events to all childs in the tree for a specific tree item</summary>*/
			private void RemoveEvents(
					TreeViewItem item)
			{
				// A null root is ignored. The same five handlers that AddEvents attached are
				// detached from every element, depth first.
				if (item == null)
				{
					return;
				}

				for (int i = 0; i < item.Items.Count; i++)
				{
					Button child = GetButton(item.Items[i]);

					// Remove context menu
					child.MouseDoubleClick -= GoToForm;
					child.PreviewMouseLeftButtonDown -= StartDrag;
					child.PreviewMouseLeftButtonUp -= EndDrag;
					child.Click -= Element_Click;
					child.ContextMenuOpening -= ContextMenuInitialize;

					if (((TreeViewItem)item.Items[i]).Items.Count > 0)
					{
						RemoveEvents((TreeViewItem)item.Items[i]);
					}
				}
			}
			#endregion Events

			#region Update TreeView

			/*<summary>Checks changes to the Forms, and the tree will be updated to match</summary>*/
			private void UpdateTree()
			{
				// Works in two passes. First, every eligible form missing from both wings is added
				// to the wing CheckLinkedForms picks. Then elements whose form no longer qualifies
				// are removed. formExist is reset after each form, so one match does not hide the
				// next form.
				bool formExist = false;

				// Add forms if they don't exist
				for (int i = 0; i < FormModel.Formlist.Count; i++)
				{
					Form current = (Form)FormModel.Formlist[i];
					
					if (ApplicationInfo.FormInfo.GetSerie(current.FormNo) == 1)
					{
						if (IncludeInFormManager(current.FormNo))
						{
							if (IncludeInTree(current.FormNo))
							{
								// BLANKETTER is searched first and OKOPPLADE only when nothing
								// matched. A match means the same FormNo, MultNo and Link.
								CheckForMissingForms(current, TreeViewItem_Forms1, ref formExist);
								if (formExist == false)
								{
									CheckForMissingForms(current, TreeViewItem_Forms2, ref formExist);
								}

								if (formExist == false)
								{
									formExist = false;

									// add
									string name = GetText(current);

									TreeViewItem g = CreateNewElement(name + GetNameFromForm(current.FormNo, current.MultNo, FormModel),
										   name,
										   WinSkattMain.Instance.GetPrintForm(current.FormNo, current.EnclNoInternal),
										   current);

									// attach element to the correct wing
									if (CheckLinkedForms(current))
									{
										TreeViewItem_Forms1.Items.Add(g);
									}
									else
									{
										TreeViewItem_Forms2.Items.Add(g);
									}
								}
								else
								{
									formExist = false;
								}
							}
						}
					}
				}

				// remove
				RemoveInvalidItems(TreeViewItem_Forms1);
				RemoveInvalidItems(TreeViewItem_Forms2);
			}

			/*<summary>Removes elements thats not valid for the tree from the tree parent</summary>*/
			private void RemoveInvalidItems(
					TreeViewItem parent)
			{
				// Children are checked before their parent, so invalid descendants go first. An
				// element is valid when some eligible form in FormModel has the same FormNo,
				// MultNo and Link.
				bool validForm = false;

				for (int i = 0; i < parent.Items.Count; i++)
				{
					TreeViewItem current = (TreeViewItem)parent.Items[i];

					if (current.Items.Count > 0)
					{
						RemoveInvalidItems(current);
					}

					Form currentForm = GetElementObject(GetButton(current)).Form;

					// Check for forms
					for (int j = 0; j < FormModel.Formlist.Count; j++)
					{
						Form g = (Form)FormModel.Formlist[j];
						
						if (ApplicationInfo.FormInfo.GetSerie(g.FormNo) == 1)
						{
							if (IncludeInFormManager(g.FormNo))
							{
								if (IncludeInTree(g.FormNo))
								{
									if (currentForm.FormNo == g.FormNo
										&& currentForm.MultNo == g.MultNo
										&& currentForm.Link == g.Link)
									{
										validForm = true;
										break;
									}
								}
							}
						}
					}

					if (validForm == false)
					{
						// The invalid element's children are moved out with DisconnectChildren
						// before the element is removed, so they stay in the tree elsewhere. i--
						// makes the loop recheck the slot the next item moved into.
						DisconnectChildren(current, 0);
						RemoveElement(current);

						i--;
					}
					else
					{
						validForm = false;
					}
				}
			}

			/*<summary>Checks if a specific form exist in the parent element</summary>*/
			private void CheckForMissingForms(
					Form form,
					TreeViewItem parent,
					ref bool formExist)
			{
				// Depth-first search. On a match it sets formExist and returns, and a hit inside a
				// subtree also stops the loop at this level.
				for (int i = 0; i < parent.Items.Count; i++)
				{
					TreeViewItem newParent = (TreeViewItem)parent.Items[i];
					Form g = GetElementObject(GetButton(newParent)).Form;

					if (g.FormNo == form.FormNo
						&& g.MultNo == form.MultNo
						&& g.Link == form.Link)
					{
						formExist = true;
						return;
					}

					if (newParent.Items.Count > 0)
					{
						CheckForMissingForms(form, newParent, ref formExist);
						if (formExist == true)
						{
							break;
						}
					}
				}
			}
			#endregion Update TreeView

			#region Element Selection

			/*<summary>Deselects alla elements form the tree parent</summary>*/
			private void ClearAllSelectedElements(TreeViewItem parent)
			{
				// Null roots are ignored. Each element is deselected through SetElementSelected,
				// and then its children are walked.
				if (parent == null)
				{
					return;
				}

				for (int i = 0; i < parent.Items.Count; i++)
				{
					TreeViewItem currentElement = (TreeViewItem)parent.Items[i];

					// Deselect element when clicked
					SetElementSelected(currentElement, false);

					for (int j = 0; j < currentElement.Items.Count; j++)
					{
						ClearAllSelectedElements(currentElement);
					}
				}
			}

			/*<summary>Deletes the selected elements in the tree</summary>*/
			public void DeleteSelectedElements()
			{
				// Main forms in the selection are skipped. For each other form, the fields of
				// every page are copied into SavedPageOfForm records. A FORM_TREE_DELETE action
				// holding them and the form's tree data is added against the active form before
				// DeleteForm runs.
				List<TreeViewItem> te = new List<TreeViewItem>();
				GetSelectedElements(TreeViewItem_Forms1, ref te);
				GetSelectedElements(TreeViewItem_Forms2, ref te);

				// Reverse order (We always remove childs first)
				te.Reverse();

				for (int i = 0; i < te.Count; i++)
				{
					// Save away data
					Form f = GetElementObject(GetButton(te[i])).Form;
					
					if (!ApplicationInfo.FormInfo.IsMainForm(f.FormNo))
					{
						List<WinSkattEventManager.SavedPageOfForm> savedFormData = new List<WinSkattEventManager.SavedPageOfForm>();
						long pageNo = f.GetFirstPageNo();

						// Pages are walked from GetFirstPageNo through GetNextPageNo until 0 is
						// returned. A page that GetPage cannot return still gets a record, with no
						// fields.
						while (pageNo != 0)
						{
							CoreFormModel.Page p = f.GetPage(pageNo);
							WinSkattEventManager.SavedPageOfForm sovedPageTemp = new WinSkattEventManager.SavedPageOfForm();

							if (p != null)
							{
								for (int j = 0; j < p.FieldList.Count; j++)
								{
									sovedPageTemp.fields.Add(new Field((Field)p.FieldList[j]));
								}
							}
							sovedPageTemp.pageNo = pageNo;

							pageNo = f.GetNextPageNo(pageNo);

							savedFormData.Add(sovedPageTemp);
						}

						WinSkattEventManager.FormTree_Object treeObject = new WinSkattEventManager.FormTree_Object(f.FormNo, f.Finished, f.Link, f.MultNo, f.EnclNoInternal, f.EnclNoExternal, WinSkattMain.Instance.GetPrintForm(f.FormNo, f.EnclNoInternal));

						WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_DELETE, new WinSkattEventManager.TreeDelete_Value(treeObject, savedFormData)));
						// The form and its worksheet tab are deleted first. Then the element's
						// children are moved out of it, and the element is taken off the tree.
						WinSkattMain.Instance.DeleteForm(GetElementObject(GetButton(te[i])).Form.FormNo, GetElementObject(GetButton(te[i])).Form.MultNo, false, false);
						WinSkattMain.Instance.DeleteTabItemToWorksheet(f.FormNo, f.MultNo, false);

						// Disconnect childs and remove them from the tree
						while (((TreeViewItem)((StackPanel)GetButton(te[i]).Parent).Parent).Items.Count > 0)
						{
							DisconnectChildren((TreeViewItem)((StackPanel)GetButton(te[i]).Parent).Parent, te[i].Items.IndexOf(GetFirstParentOfItem((TreeViewItem)((StackPanel)GetButton(te[i]).Parent).Parent)));
						}

						RemoveElement((TreeViewItem)((StackPanel)GetButton(te[i]).Parent).Parent);
					}
				}
				te.Clear();

				// Layout runs before labels and lines are rebuilt, since UpdateLines needs the
				// positions of the remaining elements.
				DeklarationCanvas.UpdateLayout();

				// Update text as the current selected button might be removed (if it was in INK)
				UpdateText(TreeViewItem_Forms1);
				UpdateText(TreeViewItem_Forms2);
				DestroyLines();
				UpdateLines();

				UpdateContextPanels();

				CreateDeklarationskontroll();
			}

			/*<summary>Disconnects a child from it's parent</summary>*/
			public void DisconnectChild(TreeViewItem child, int preferedPlace, bool doUpdate = true)
			{
				// All links of the child's form are dropped before CheckLinkedForms chooses the
				// wing, so the wing is chosen for the unlinked form.
				GetElementObject(GetButton(child)).Form.RemoveAllLinks();
				((TreeViewItem)child.Parent).Items.Remove(child);

				if (CheckLinkedForms(GetElementObject(GetButton(child)).Form))
				{
					// Linked forms are put at the given place under BLANKETTER, or at its top when
					// the place is outside it; others go to the end of OKOPPLADE.
					if (preferedPlace < 0 || preferedPlace > TreeViewItem_Forms1.Items.Count)
					{
						// Example: with 3 elements under BLANKETTER, place 3 appends at the end,
						// while place 5 or -1 inserts at the top.
						preferedPlace = 0;
					}
					TreeViewItem_Forms1.Items.Insert(preferedPlace, child);
				}
				else
				{
					TreeViewItem_Forms2.Items.Add(child);
				}

				// Callers that move several children can pass false and refresh the messages once
				// afterwards.
				if (doUpdate)
				{
					CreateDeklarationskontroll();
					UpdateMessages(TreeViewItem_Forms1);
					UpdateMessages(TreeViewItem_Forms2);
				}
			}

			/*<summary>Disconnects all children from a parent</summary>*/
			public void DisconnectChildren(
					TreeViewItem parent,
					int preferedPlace)
			{
				// -1, which IndexOf returns for an item it cannot find, is mapped to the top of
				// BLANKETTER.
				if (preferedPlace == -1)
				{
					preferedPlace = 0;
				}

				// We have to make a copy of the form otherwise parent will be empty
				Form parentForm = GetElementObject(GetButton(parent)).Form;

				// remove all links for this form, later we must set the parent the on
				for (int i = 0; i < parent.Items.Count; i--, i++)
				{
					// The step i--, i++ keeps i at 0, and every pass removes the child it took.
					// Each pass therefore handles the current first child, and the loop ends when
					// the parent is empty.
					TreeViewItem item = (TreeViewItem)parent.Items[i];

					// If two forms is linked to each other
					if (GetElementObject(GetButton(item)).Form.IsLinkedTo(parentForm))
					{
						// A child linked to this parent has its own links dropped and its own
						// children moved out first, recursively, so a whole subtree flattens into
						// the two wings.
						GetElementObject(GetButton(item)).Form.RemoveAllLinks();
						DisconnectChildren(item, preferedPlace);
					}

					// Remove child from parent
					parent.Items.Remove(item);

					// Move childs to the list
					if (CheckLinkedForms(GetElementObject(GetButton(item)).Form))
					{
						// Linked children are all inserted at the same place in BLANKETTER, so
						// later ones land before earlier ones. Unlinked children are appended to
						// OKOPPLADE.
						TreeViewItem_Forms1.Items.Insert(preferedPlace, item);
					}
					else
					{
						TreeViewItem_Forms2.Items.Add(item);
					}
				}

				SortObjects();

				// Update checklist
				CreateDeklarationskontroll();
				UpdateMessages(TreeViewItem_Forms1);
				UpdateMessages(TreeViewItem_Forms2);
			}

			/*<summary>Select or deselects a element</summary>*/
			public void SetElementSelected(
					TreeViewItem element,
					bool selected = true)
			{
				// Selection is stored twice, in ElementObject.Is_Selected and in the button's Uid
				// ("selected" or empty), and both are written together. Elements whose Header is a
				// Button, the two wing roots, are skipped; passing a wing root clears its whole
				// subtree instead.
				if (selected)
				{
					if (element.Header.GetType() != typeof(Button)
						&& GetButton(element).Tag.GetType() == typeof(ElementObject))
					{
						GetElementObject(GetButton(element)).Is_Selected = selected;
						GetButton(element).Uid = "selected";
					}
				}
				else
				{
					if (element.Header.GetType() != typeof(Button)
						&& GetButton(element).Tag.GetType() == typeof(ElementObject))
					{
						GetElementObject(GetButton(element)).Is_Selected = selected;
						GetButton(element).Uid = "";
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

			/*<summary>Select or deselects a range of elements, they must be from the same parent</summary>*/
			public void SetElementsSelected(
					TreeViewItem from,
					TreeViewItem to)
			{
				// Each wing is walked with its own found flags, which are reset in between, so a
				// range is looked for within one wing at a time.
				bool fromDone = false;
				bool toDone = false;

				SetElementsSelected(from, to, TreeViewItem_Forms1, ref fromDone, ref toDone);

				fromDone = false;
				toDone = false;

				SetElementsSelected(from, to, TreeViewItem_Forms2, ref fromDone, ref toDone);

				// Need to set gloabl main form bool to check which elemened we can delete, or have to disconnect,
				// this is done by simple method of checking if the first of the two elements is a main elemen we set it to true
				if (ApplicationInfo.FormInfo.IsMainForm(GetElementObject(GetButton(from)).Form.FormNo)
						|| ApplicationInfo.FormInfo.IsMainForm(GetElementObject(GetButton(to)).Form.FormNo))
				{
					// MainForm records whether either end of the range is a main form.
					// UpdateContextPanels reads it to hide deleting and unlinking.
					MainForm = true;
				}
				else
				{
					MainForm = false;
				}
			}

			/*<summary>Select or deselects a range of elements, they must be from the same parent</summary>*/
			bool SetElementsSelected(
					TreeViewItem from,
					TreeViewItem to,
					TreeViewItem parent,
					ref bool foundFrom,
					ref bool foundTo)
			{
				// Walks depth first, a parent before its children. Once either end has been met,
				// every element visited is selected, and the walk stops right after the element
				// that completes the pair, so that element's own children stay unselected.
				// Example: siblings A, B and C with from A and to C select all three.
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
					TreeViewItem currentElement = (TreeViewItem)parent.Items[i];

					if (from == currentElement)
					{
						foundFrom = true;
					}

					if (to == currentElement)
					{
						foundTo = true;
					}

					if (foundFrom == true
							|| foundTo == true)
					{
						SetElementSelected(currentElement);
					}

					// Very important we first select all before we break
					if ((to == currentElement || from == currentElement)
							&& foundFrom
							&& foundTo)
					{
						return true;
					}

					if (SetElementsSelected(from, to, currentElement, ref foundFrom, ref foundTo))
					{
						return true;
					}
				}
				return false;
			}

			/*<summary>Returns number of elements selected</summary>*/
			public int GetNumberOfElementsSelected()
			{
				// Both wings are counted through the recursive overload, which adds to the same
				// counter.
				int i = 0;
				GetNumberOfElementsSelected(TreeViewItem_Forms1, ref i);
				GetNumberOfElementsSelected(TreeViewItem_Forms2, ref i);

				return i;
			}
			#endregion Element Selection

			#region Dragging

			/*<summary>Creates a new drag element on the screen, also initilizes it</summary>*/
			private void CreateNewDragElement(Button templateButton, MouseEventArgs e)
			{
				// Initialize
				DragElement d = new DragElement();

				// Builds a ghost copy of a tree element on DeklarationCanvas: a StackPanel with a
				// Button that shares the template button's form but none of its handlers, drawn at
				// half opacity.
				d.stackPanel = new StackPanel();
				StackPanel s = d.stackPanel;
				s.Children.Add(new Button());

				// Need to set width and height of the parent because of debth
				s.Orientation = ((StackPanel)TreeViewItem_DefaultElement.Header).Orientation;
				s.HorizontalAlignment = ((StackPanel)TreeViewItem_DefaultElement.Header).HorizontalAlignment;
				s.Height = ((StackPanel)TreeViewItem_DefaultElement.Header).Height;
				s.Width = ((StackPanel)TreeViewItem_DefaultElement.Header).Width;

				d.realbutton = templateButton;
				d.button = (Button)s.Children[0];

				d.button.Template = templateButton.Template;
				d.button.Focusable = false;
				d.button.Tag = new ElementObject();
				d.button.Height = templateButton.Height;
				d.button.Width = templateButton.Width;
				((ElementObject)d.button.Tag).Form = ((ElementObject)templateButton.Tag).Form;

				// Setup button
				d.button.Content = new StackPanel();
				((StackPanel)d.button.Content).Background = ((StackPanel)templateButton.Content).Background;
				((StackPanel)d.button.Content).Orientation = ((StackPanel)templateButton.Content).Orientation;
				((StackPanel)d.button.Content).Height = ((StackPanel)templateButton.Content).Height;
				((StackPanel)d.button.Content).Width = ((StackPanel)templateButton.Content).Width;
				((StackPanel)d.button.Content).HorizontalAlignment = ((StackPanel)templateButton.Content).HorizontalAlignment;

				TextBlock defaultText = (TextBlock)((StackPanel)templateButton.Content).Children[0];
				TextBlock tb = new TextBlock();
				tb.Text = defaultText.Text;
				tb.HorizontalAlignment = defaultText.HorizontalAlignment;
				tb.VerticalAlignment = defaultText.VerticalAlignment;
				tb.Margin = defaultText.Margin;

				((StackPanel)d.button.Content).Children.Add(tb);

				// With hit testing off, the ghost never receives the mouse, so presses, releases
				// and cursor checks reach the tree elements under it.
				d.button.IsHitTestVisible = false;

				InitializeMessages(d.button);

				foreach (var child in d.stackPanel.Children)
				{
					if (child.GetType() == typeof(Button))
					{
						((Button)child).Opacity = 0.5f;
					}
					else if (child.GetType() == typeof(Image))
					{
						((Image)child).Opacity = 0.5f;
					}
				}

				// Add new element
				DeklarationCanvas.Children.Add(d.stackPanel);


				// update drag element offset
				Point parentPoint = CurrentDragButton.TransformToAncestor(DeklarationCanvas).Transform(new Point(0, 0));
				// The offset is this button's position relative to CurrentDragButton, so in a
				// multi-selection drag every ghost keeps its distance from the one under the
				// pointer. UpdateDrag adds the same offset on each move.
				Point childPoint = templateButton.TransformToAncestor(DeklarationCanvas).Transform(new Point(0, 0));

				d.offset = new Point(childPoint.X - parentPoint.X, childPoint.Y - parentPoint.Y);
				Canvas.SetLeft(d.stackPanel, e.GetPosition(Canvas).X + StartDragMousePosition.X + d.offset.X);
				Canvas.SetTop(d.stackPanel, e.GetPosition(Canvas).Y + StartDragMousePosition.Y + d.offset.Y);

				DragElements.Add(d);
			}
			
			/*<summary>Updates the drag cursorn (arrow, hand, no)</summary>*/
			public void UpdateDragCursor(Point cursorPoint)
			{
				// 0 = Arrow, 1 = Hand, 2 = No
				int changeCursor = 0;

				// Each wing is first hit-tested by its bounding box, and only a wing under the
				// pointer is searched element by element.
				if (Dragging)
				{
					bool canMoveToElement = false;

					// Check if you can drag to BLANKETTER
					Point p = TreeViewItem_Forms1.TransformToAncestor(DeklarationCanvas).Transform(new Point(0, 0));
					if (p.X < cursorPoint.X
							&& p.X + TreeViewItem_Forms1.ActualWidth > cursorPoint.X
							&& p.Y < cursorPoint.Y
							&& p.Y + TreeViewItem_Forms1.ActualHeight > cursorPoint.Y)
					{
						UpdateDragCursorElement(TreeViewItem_Forms1, cursorPoint, ref changeCursor, ref canMoveToElement);
					}

					// Check if you can drag to OKOPPLADE
					p = TreeViewItem_Forms2.TransformToAncestor(DeklarationCanvas).Transform(new Point(0, 0));
					if (p.X < cursorPoint.X
							&& p.X + TreeViewItem_Forms2.ActualWidth > cursorPoint.X
							&& p.Y < cursorPoint.Y
							&& p.Y + TreeViewItem_Forms2.ActualHeight > cursorPoint.Y)
					{
						UpdateDragCursorElement(TreeViewItem_Forms2, cursorPoint, ref changeCursor, ref canMoveToElement);
					}

					if (canMoveToElement == false)
					{
						// Without a valid target, a release falls through to the OKOPPLADE check
						// in EndDrag, or changes nothing.
						LastValidDraggingElement = null;
					}
				}

				// Update cursor
				if (changeCursor == 0)
				{
					if (System.Windows.Input.Mouse.OverrideCursor != System.Windows.Input.Cursors.Arrow)
					{
						System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);
					}
				}
				else if (changeCursor == 1)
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

			/*<summary>Up date the drag element on the screen</summary>*/
			private void UpdateDragCursorElement(TreeViewItem treeViewItem, Point cursorPoint, ref int changeCursor, ref bool canMoveToElement)
			{
				// Special case where you have to drag, because else, we can't get access to the element
				if (treeViewItem == TreeViewItem_Forms1)
				{
					// The BLANKETTER header refuses every drop and shows the No cursor, and a
					// pointer over it ends the search for that wing.
					Point p = ((Button)TreeViewItem_Forms1.Header).TransformToAncestor(DeklarationCanvas).Transform(new Point(0, 0));
					if (p.Y < DeklarationCanvas.ActualHeight
							&& cursorPoint.X > p.X
							&& cursorPoint.X < p.X + ((Button)TreeViewItem_Forms1.Header).ActualWidth
							&& cursorPoint.Y > p.Y
							&& cursorPoint.Y < p.Y + ((Button)TreeViewItem_Forms1.Header).ActualHeight)
					{
						changeCursor = 2;
						canMoveToElement = false;
						return;
					}
				}
				else if (treeViewItem == TreeViewItem_Forms2)
				{
					// The OKOPPLADE header accepts any dragged form except a main form, judged by
					// CurrentDragButton's form.
					Point p = ((Button)TreeViewItem_Forms2.Header).TransformToAncestor(DeklarationCanvas).Transform(new Point(0, 0));
					if (p.Y < DeklarationCanvas.ActualHeight
							&& cursorPoint.X > p.X
							&& cursorPoint.X < p.X + ((Button)TreeViewItem_Forms2.Header).ActualWidth
							&& cursorPoint.Y > p.Y
							&& cursorPoint.Y < p.Y + ((Button)TreeViewItem_Forms2.Header).ActualHeight)
					{
						// Dont allow to move main forms (DK, SLR, etc)
						if (ApplicationInfo.FormInfo.IsMainForm(GetElementObject(CurrentDragButton).Form.FormNo))
						{
							changeCursor = 2;
							canMoveToElement = false;
						}
						else
						{
							changeCursor = 1;
							canMoveToElement = true;
						}

						return;
					}
				}
				else
				{
					// A regular element is hit-tested by its button's bounds; headers lying at or
					// below the canvas's actual height are ignored.
					Point p = ((Button)((StackPanel)treeViewItem.Header).Children[0]).TransformToAncestor(DeklarationCanvas).Transform(new Point(0, 0));
					if (p.Y < DeklarationCanvas.ActualHeight
							&& cursorPoint.X > p.X
							&& cursorPoint.X < p.X + GetButton(treeViewItem).ActualWidth
							&& cursorPoint.Y > p.Y
							&& cursorPoint.Y < p.Y + GetButton(treeViewItem).ActualHeight)
					{
						changeCursor = 2;
						canMoveToElement = false;

						// Check if the form can be connected
						for (int i = 0; i < DragElements.Count; i++)
						{
							// A single ghost that may be a child of this element makes it a valid
							// target. EndDrag later checks every ghost again and moves only those
							// that pass.
							if (GetCanBeChild((TreeViewItem)((StackPanel)DragElements[i].realbutton.Parent).Parent, treeViewItem))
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

				if (treeViewItem.IsExpanded)
				{
					// Check if childs contains the cursor
					int count = treeViewItem.Items.Count;

					for (int i = 0; i < count; i++)
					{
						// Containers come from the ItemContainerGenerator, which returns null for
						// items whose container has not been generated yet; those items are
						// skipped.
						TreeViewItem item = treeViewItem.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;

						if (item != null)
						{
							UpdateDragCursorElement(item, cursorPoint, ref changeCursor, ref canMoveToElement);
						}
					}
				}
			}
			#endregion Dragging

			#region Update ContextPanels
			/*<summary>Updates the context panels in form manager. Will call the sum function</summary>*/
			public void UpdateContextPanels()
			{
				// The 16 button names and the 16 flags in each branch are matched by position, so
				// both arrays must change together.
				List<TreeViewItem> te = new List<TreeViewItem>();
				GetSelectedElements(TreeViewItem_Forms1, ref te);
				GetSelectedElements(TreeViewItem_Forms2, ref te);

				// Check wich forms to print
				List<Form> l = new List<Form>();																									// Create form list and fill with selected forms
				bool addedPrintMarked = CheckIfMarkedToPrint();
				bool promptSend = false;

				// promptSend is true when form 203 exists or the first instance of form 604
				// exists. It hides rbContextImportSIE2 in every branch.
				if (WinSkattMain.Instance.AnyForm.FormExist(203, 1) || WinSkattMain.Instance.AnyForm.FormExist(604, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(604)))
				{
					promptSend = true;
				}

				// If only one element is selected show and hide buttons depending on the selected element
				if (te.Count == 1)
				{
					Form f = GetElementObject(GetButton(te[0])).Form;
					string multInfo = "";
					l.Add(f);

					string[] nameOfButton = {"rbFormManager_Element_GoTo", "rbFormManager_Element_New", "rbFormManager_Elements_Del", "rbFormManager_Elements_MarkDone", 
													"rbFormManager_Elements_MarkPrint", "rbFormManager_Elements_RemoveLink", "rbFormManager_Elements_UnMarkDone", 
													"rbFormManager_Elements_UnMarkPrint", "rpbFormManager_Elements_Mark", "rbAngra_Bilagehanterare" , "rbGorOm_Bilagehanterare", 
													"rbFormManager_Print_Selected", "rbFormManager_Print_Selected_PDF", "rbFormManager_Print_Marked", 
													"rbFormManager_Print_Marked_PDF", "rbContextImportSIE2"};

					bool[] showOrHide =			{true, !MainForm, !MainForm, true, true, !MainForm, true,
													true, true, false, false, true, true, addedPrintMarked, addedPrintMarked, !promptSend};

					// Some forms can't be added multiple times, so remove "new"
					if (IsMultiple == false)
					{
						// Index 1 is rbFormManager_Element_New, which is hidden for forms that
						// cannot have several instances.
						showOrHide.SetValue(false, 1);
					}

					WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(nameOfButton, showOrHide);

					// Update MultNo information if it exist multiple times
					if (WinSkattMain.Instance.FormModel.GetNoOfFormMults(f.FormNo) > 1)
					{
						// j becomes the 1-based position of this MultNo among the form's
						// instances. Example: MultNos 1, 3 and 4 with f.MultNo 3 give " - 2".
						int j = 0;
						long first = FormModel.GetFirstMultNo(f.FormNo);

						while (first != 0)
						{
							j++;
							if (first == f.MultNo)
							{
								break;
							}

							first = FormModel.GetNextMultNo(f.FormNo, first);
						}

						multInfo = " - " + j;
					}

					WinSkattMain.Instance.UpdateContextPanelLabel(ApplicationInfo.FormInfo.GetGeneralFormContextPanelName(1) + "-" + ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(f.FormNo)) + multInfo);
					WinSkattMain.Instance.UpdateContextPanelButtonLabel(l);
				}
				else if (te.Count > 1)
				{
					string[] nameOfButton = {"rbFormManager_Element_GoTo", "rbFormManager_Element_New", "rbFormManager_Elements_Del", "rbFormManager_Elements_MarkDone", 
													"rbFormManager_Elements_MarkPrint", "rbFormManager_Elements_RemoveLink", "rbFormManager_Elements_UnMarkDone", 
													"rbFormManager_Elements_UnMarkPrint", "rpbFormManager_Elements_Mark", "rbAngra_Bilagehanterare" , "rbGorOm_Bilagehanterare", 
													"rbFormManager_Print_Selected", "rbFormManager_Print_Selected_PDF", "rbFormManager_Print_Marked", 
													"rbFormManager_Print_Marked_PDF", "rbContextImportSIE2"};

					// With several elements selected, GoTo and New are hidden, and delete and
					// unlink follow MainForm as set by the last click or range.
					bool[] showOrHide =			{false, false, !MainForm, true, true, !MainForm, true, true, true, false, false, true, true, addedPrintMarked, addedPrintMarked, !promptSend};

					for (int i = 0; i < te.Count; i++)
					{
						l.Add(GetElementObject(GetButton(te[i])).Form);
					}

					WinSkattMain.Instance.UpdateContextPanelButtonLabel(l);
					WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(nameOfButton, showOrHide);
					WinSkattMain.Instance.UpdateContextPanelLabel(ApplicationInfo.FormInfo.GetGeneralFormContextPanelName(1));
				}
			    else if (te.Count == 0)
				{
					string[] nameOfButton = {"rbFormManager_Element_GoTo", "rbFormManager_Element_New", "rbFormManager_Elements_Del", "rbFormManager_Elements_MarkDone", 
													"rbFormManager_Elements_MarkPrint", "rbFormManager_Elements_RemoveLink", "rbFormManager_Elements_UnMarkDone", 
													"rbFormManager_Elements_UnMarkPrint", "rpbFormManager_Elements_Mark", "rbAngra_Bilagehanterare" , "rbGorOm_Bilagehanterare", 
													"rbFormManager_Print_Selected", "rbFormManager_Print_Selected_PDF", "rbFormManager_Print_Marked", 
													"rbFormManager_Print_Marked_PDF", "rbContextImportSIE2"};

					// With nothing selected, only the two print-marked buttons, when some form is
					// marked, and the SIE import button can show.
					bool[] showOrHide =			{false, false, false, false, false, false, false, false, false, false, false, false, false, addedPrintMarked, addedPrintMarked, !promptSend};

					WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(nameOfButton, showOrHide);
					WinSkattMain.Instance.UpdateContextPanelLabel(ApplicationInfo.FormInfo.GetGeneralFormContextPanelName(1));
				}
			}
			#endregion

			#region TreeUpdate

			/*<summary>Updates the canvas height and breadth</summary>*/
			private void UpdateCanvasHeight()
			{
				if (this.FormNo == 0)
				{
					return;
				}

				// Update height
				TreeViewItem element = null;
				// The height follows the last visible element under OKOPPLADE, or under the
				// comment item when its tree is visible. When that root has no visible element,
				// the root itself is used.
				TreeViewItem root = TreeViewItem_Forms2;

				if (Kommentar_TreeView.Visibility == Visibility.Visible)
				{
					root = Kommentar_TreeViewItem;
				}

				// Get the last element
				GetLastVisibleElementOfParent(root, ref element);

				if (element == null)
				{
					element = root;
				}

				// Update height
				Point p = element.TransformToAncestor(MainScreen_Canvas).Transform(new Point(0, 0));
				// Example: a last element at Y 900 with ActualHeight 30 gives 955, unless
				// resizeYMinimum is larger.
				MainScreen_Canvas.Height = Math.Max(p.Y + element.ActualHeight + 25, resizeYMinimum);
				MainScreen_Canvas.Width = root.ActualWidth + Deklaration_Canvas.ActualWidth;

				// Update width (Using the root element in treeview 2 because treview 1 has 2 root elements)
				MainScreen_Canvas.UpdateLayout();

				// Update height
				p = element.TransformToAncestor(DeklarationCanvas).Transform(new Point(0, 0));
				DeklarationCanvas.Height = Math.Max(p.Y + element.ActualHeight + 25, resizeYMinimum);
				DeklarationCanvas.Width = root.ActualWidth + Deklaration_Canvas.ActualWidth;

				// DekGrid's left edge is placed at half the page canvas width.
				Canvas.SetLeft(((Grid)DeklarationCanvas.FindName("DekGrid")), (base.Canvas.Width / 2.0));

				DeklarationCanvas.UpdateLayout();
			}

			bool CheckIfMarkedToPrint()
			{
				// True when either wing holds a form marked for printing; UpdateContextPanels uses
				// it to show the print-marked buttons.
				bool add_1 = CheckIfMarkedToPrint(TreeViewItem_Forms1);
				bool add_2 = CheckIfMarkedToPrint(TreeViewItem_Forms2);

				if (add_1 || add_2)
				{
					return true;
				}

				return false;
			}

			/*<summary>Gets the forms to print</summary>*/
			public List<Form> GetFormsToPrint(bool getAllForms)
			{
				// BLANKETTER forms are collected before OKOPPLADE forms, which sets the print
				// order. PrintAllForms passes getAllForms as true and PrintMarkedForms as false.
				List<Form> l = new List<Form>();

				GetTreeViewFormsToPrint(TreeViewItem_Forms1, ref l, getAllForms);
				GetTreeViewFormsToPrint(TreeViewItem_Forms2, ref l, getAllForms);

				return l;
			}

			/// <summary>
			/// Prints the marked forms
			/// </summary>
			public void PrintMarkedForms()
			{
				// The overloads without a parameter pass true for printToPaper.
				PrintMarkedForms(true);
			}

			/// <summary>
			/// Prints the marked forms
			/// </summary>
			public void PrintMarkedForms(bool printToPaper)
			{
				List<Form> l = new List<Form>();
				bool getAllForms = false;

				l = GetFormsToPrint(getAllForms);
				WinSkattMain.Instance.Print(l, printToPaper, false, false);

				l.Clear();
			}

			/// <summary>
			/// Prints all forms
			/// </summary>
			public void PrintAllForms()
			{
				PrintAllForms(true);
			}

			/// <summary>
			/// Prints all forms
			/// </summary>
			public void PrintAllForms(bool printToPaper)
			{
				List<Form> l = new List<Form>();
				bool getAllForms = true;

				l = GetFormsToPrint(getAllForms);
				WinSkattMain.Instance.Print(l, printToPaper, false, false);

				l.Clear();
			}

			/// <summary>
			/// Prints the selected forms
			/// </summary>
			public void PrintSelectedForms()
			{
				PrintSelectedForms(true);
			}

			/// <summary>
			/// Prints the selected forms
			/// </summary>
			public void PrintSelectedForms(bool printToPaper)
			{
				// Forms are printed in the tree order of the current selection, BLANKETTER first.
				List<Form> l = new List<Form>();
				List<TreeViewItem> te = new List<TreeViewItem>();

				GetSelectedElements(TreeViewItem_Forms1, ref te);
				GetSelectedElements(TreeViewItem_Forms2, ref te);

				for (int i = 0; i < te.Count; i++)
				{
					l.Add(GetElementObject(GetButton(te[i])).Form);
				}

				WinSkattMain.Instance.Print(l, printToPaper, false, false);

				l.Clear();
			}
			#endregion TreeUpdate

			#region ContextMenu

			/*<summary>Create a context menu</summary>*/
			private void ContextMenuInitialize(object sender, ContextMenuEventArgs e)
			{
				// The menu is rebuilt on every opening, so its entries follow the current
				// selection, print mark, done mark and links.
				CreatePopupMenuOnForm(sender as Button);
			}

			/*<summary>Creates a Form context manu on a forms button</summary>*/
			private void CreatePopupMenuOnForm(Button button)
			{
				// Each entry's Name is the choice string that HandleMenuItemPressed switches on,
				// and its Tag is the button. Connect entries are the exception: their Tag is a
				// Connection.
				button.ContextMenu.Items.Clear();

				// We create a new context menu
				if (GetElementIsSelected((TreeViewItem)((StackPanel)button.Parent).Parent)
						&& GetNumberOfElementsSelected() > 1)
				{
					// Go To
					MenuItem item = new MenuItem();
					// When the clicked element belongs to a selection of two or more, the Mul_
					// entries act on the whole selection. Whether print and done are offered as
					// mark or unmark is still judged from the clicked form alone.
					item.Name = "Goto";
					item.Header = "Gå till blankett";
					item.Tag = button;
					item.Click += PopUpMenuClick;
					button.ContextMenu.Items.Add(item);

					// New
					if (ApplicationInfo.FormInfo.IsMultiple(GetElementObject(button).Form.FormNo))
					{
						item = new MenuItem();
						item.Name = "New";
						item.Header = "Ny blankett";
						item.Tag = button;
						item.Click += PopUpMenuClick;
						button.ContextMenu.Items.Add(item);
					}

					if (WinSkattMain.Instance.GetPrintForm(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.EnclNoInternal))
					{
						item = new MenuItem();
						item.Name = "Mul_UnMarkPrint";
						item.Header = "Markera dessa ej utskrift";
						item.Tag = button;
						item.Click += PopUpMenuClick;
						button.ContextMenu.Items.Add(item);
					}
					else
					{
						item = new MenuItem();
						item.Name = "Mul_MarkPrint";
						item.Header = "Markera dessa utskrift";
						item.Tag = button;
						item.Click += PopUpMenuClick;
						button.ContextMenu.Items.Add(item);
					}

					if (GetElementObject(button).Form.Finished)
					{
						item = new MenuItem();
						item.Name = "Mul_UnMarkDone";
						item.Header = "Markera dessa som ej klara";
						item.Tag = button;
						item.Click += PopUpMenuClick;
						button.ContextMenu.Items.Add(item);
					}
					else
					{
						item = new MenuItem();
						item.Name = "Mul_MarkDone";
						item.Header = "Markera dessa som klara";
						item.Tag = button;
						item.Click += PopUpMenuClick;
						button.ContextMenu.Items.Add(item);
					}

					// Print
					item = new MenuItem();
					item.Name = "Mul_Print";
					item.Header = "Skriv ut markerade blanketter";
					item.Tag = button;
					item.Click += PopUpMenuClick;
					button.ContextMenu.Items.Add(item);

					// Remove link
					if (GetElementObject(button).Form.HasLink())
					{
						item = new MenuItem();
						item.Name = "Mul_RemoveLink";
						item.Header = "Ta bort alla kopplingar från markerade blanketter";
						item.Tag = button;
						item.Click += PopUpMenuClick;
						button.ContextMenu.Items.Add(item);
					}

					// Del
					item = new MenuItem();
					item.Name = "Mul_Del";
					item.Header = "Ta bort markerade blanketter";
					item.Tag = button;
					item.Click += PopUpMenuClick;
					button.ContextMenu.Items.Add(item);

					return;
				}
				else
				{
					// Go To
					MenuItem item = new MenuItem();
					item.Name = "Goto";
					item.Header = "Gå till blankett";
					item.Tag = button;
					item.Click += PopUpMenuClick;
					button.ContextMenu.Items.Add(item);

					// New
					if (ApplicationInfo.FormInfo.IsMultiple(GetElementObject(button).Form.FormNo))
					{
						item = new MenuItem();
						item.Name = "New";
						item.Header = "Ny blankett";
						item.Tag = button;
						item.Click += PopUpMenuClick;
						button.ContextMenu.Items.Add(item);
					}

					// Print menus
					if (WinSkattMain.Instance.GetPrintForm(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.EnclNoInternal))
					{
						item = new MenuItem();
						item.Name = "UnMarkPrint";
						item.Header = "Markera ej utskrift";
						item.Tag = button;
						item.Click += PopUpMenuClick;
						button.ContextMenu.Items.Add(item);
					}
					else
					{
						item = new MenuItem();
						item.Name = "MarkPrint";
						item.Header = "Markera utskrift";
						item.Tag = button;
						item.Click += PopUpMenuClick;
						button.ContextMenu.Items.Add(item);
					}

					if (GetElementObject(button).Form.Finished)
					{
						item = new MenuItem();
						item.Name = "UnMarkDone";
						item.Header = "Markera som ej klar";
						item.Tag = button;
						item.Click += PopUpMenuClick;
						button.ContextMenu.Items.Add(item);
					}
					else
					{
						item = new MenuItem();
						item.Name = "MarkDone";
						item.Header = "Markera som klar";
						item.Tag = button;
						item.Click += PopUpMenuClick;
						button.ContextMenu.Items.Add(item);
					}

					item = new MenuItem();
					item.Name = "Print";
					item.Header = "Skriv ut blankett";
					item.Tag = button;
					item.Click += PopUpMenuClick;
					button.ContextMenu.Items.Add(item);

					// Remove link
					if (GetElementObject(button).Form.HasLink())
					{
						item = new MenuItem();
						item.Name = "RemoveLink";
						item.Header = "Ta bort alla kopplingar";
						item.Tag = button;
						item.Click += PopUpMenuClick;
						button.ContextMenu.Items.Add(item);
					}

					// remove
					if (!ApplicationInfo.FormInfo.IsMainForm(GetElementObject(button).Form.FormNo))
					{
						item = new MenuItem();
						item.Name = "Del";
						item.Header = "Ta bort blankett";
						item.Tag = button;
						item.Click += PopUpMenuClick;
						button.ContextMenu.Items.Add(item);
					}
				}

				// Create list of menus to "connect"
				if (!GetElementObject(button).Form.HasLink())
				{
					// Connect entries are offered only in the single-element menu and only for a
					// form without links. Each string from GetAvalibleFormsToConnectTo is split at
					// ';' into a form number and a MultNo.
					List<string> l = new List<string>();
					l = GetAvalibleFormsToConnectTo(GetElementObject(button).Form.FormNo);

					for (int i = 0; i < l.Count; i++)
					{
						string[] id = l[i].Split(';');

						Connection c = new Connection();
						c.button = button;
						c.formNo = FormatString.StringToLong(id[0]);
						c.multNo = FormatString.StringToLong(id[1]);

						// Label example: worksheet name "P_X" with MultNo 2 gives "X - 2". For a
						// main form the label becomes "INK" followed by the name, without the
						// MultNo.
						string name = ApplicationInfo.FormInfo.GetWorksheetName(FormatString.StringToLong(id[0])).Replace("P_", "") + " - " + id[1];
						if (ApplicationInfo.FormInfo.IsMainForm(c.formNo))
						{
							name = "INK" + ApplicationInfo.FormInfo.GetWorksheetName(FormatString.StringToLong(id[0])).Replace("P_", "");
						}

						MenuItem item = new MenuItem();

						item.Name = "Koppla";
						item.Header = "Koppla till " + name;
						item.Tag = c;
						item.Click += PopUpMenuClick;

						button.ContextMenu.Items.Add(item);
					}
				}
			}

			/*<summary>The click event for the popupmenues on forms</summary>*/
			public void PopUpMenuClick(object sender, RoutedEventArgs e)
			{
				// The Tag type tells the two overloads apart: a Button for element and message
				// entries, a Connection for connect entries. Setting e.Handled stops the event
				// routing once the choice has run.
				MenuItem mi = sender as MenuItem;

				// Check wich one
				if (mi.Tag.GetType() == typeof(Button))
				{
					HandleMenuItemPressed(mi.Name, (Button)mi.Tag);
				}
				else
				{
					HandleMenuItemPressed(mi.Name, (Connection)mi.Tag);
				}

				//	Update form label
				UpdateCtrls();

				e.Handled = true;
			}

			/*<summary>Handles the popup menu book events</summary>*/
			public void HandleMenuItemPressed(
					string choice,
					Button button)
			{
				switch (choice)
				{
					case "MarkDone":
						// Undo steps here follow one pattern: GetCurrentForms snapshots the tree
						// before and after the change, and both snapshots go into a
						// FORM_TREE_CHANGE action recorded against the active form.
						object oldTree_markDone = GetCurrentForms();

						GetElementObject(button).Form.Finished = true;

						object newTree_markDone = GetCurrentForms();
						WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(oldTree_markDone, newTree_markDone)));

						InitializeMessages(button);
						// Field 888 in the form's first control block mirrors the done state for
						// the form's MultNo: 1 when done, 0 when not.
						SetField(CoreMainForm.MainForm.FormNoToControlNo(GetElementObject(button).Form.FormNo, 1, 888), 1, GetElementObject(button).Form.MultNo);
						WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(GetElementObject(button).Form);

						break;

					case "UnMarkDone":
						object oldTree_unMarkDone = GetCurrentForms();

						GetElementObject(button).Form.Finished = false;

						object newTree_unMarkDone = GetCurrentForms();
						WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(oldTree_unMarkDone, newTree_unMarkDone)));

						InitializeMessages(button);
						SetField(CoreMainForm.MainForm.FormNoToControlNo(GetElementObject(button).Form.FormNo, 1, 888), 0, GetElementObject(button).Form.MultNo);
						WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(GetElementObject(button).Form);

						break;

					case "MarkPrint":
						object oldTree_markPrint = GetCurrentForms();

						WinSkattMain.Instance.SetPrintForm(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.EnclNoInternal, true);

						object newTree_markPrint = GetCurrentForms();
						WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(oldTree_markPrint, newTree_markPrint)));

						InitializeMessages(button);
						// Print marks change which print buttons UpdateContextPanels shows, so the
						// panels are refreshed.
						UpdateContextPanels();

						break;

					case "UnMarkPrint":
						object oldTree_unMarkPrint = GetCurrentForms();

						WinSkattMain.Instance.SetPrintForm(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.EnclNoInternal, false);

						object newTree_unMarkPrint = GetCurrentForms();
						WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(oldTree_unMarkPrint, newTree_unMarkPrint)));

						InitializeMessages(button);
						UpdateContextPanels();

						break;

					case "Goto":
						WinSkattMain.Instance.ShowForm(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.MultNo);
						break;

					case "Del":
						// Remove from tree structure
						if (CoreSharedResources.Dialogs.QuickMessage.Show("Är du säker på att du vill ta bort blanketten?", "Är du säker på att du vill ta bort blanketten?", CoreSharedResources.Dialogs.QuickMessage.Type.AbortRetry, CoreSharedResources.Dialogs.QuickMessage.Image.Question) != CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Retry)
						{
							// Any answer other than Retry from the AbortRetry dialog leaves the
							// form untouched.
							return;
						}

						// The page fields are copied into the undo action while the form still
						// holds them, before DeleteForm runs.
						Form f = GetElementObject(button).Form;

						List<WinSkattEventManager.SavedPageOfForm> savedFormData = new List<WinSkattEventManager.SavedPageOfForm>();
						long pageNo = f.GetFirstPageNo();

						while (pageNo != 0)
						{
							CoreFormModel.Page p = f.GetPage(pageNo);
							WinSkattEventManager.SavedPageOfForm sovedPageTemp = new WinSkattEventManager.SavedPageOfForm();

							if (p != null)
							{
								for (int j = 0; j < p.FieldList.Count; j++)
								{
									sovedPageTemp.fields.Add(new Field((Field)p.FieldList[j]));
								}
							}
							sovedPageTemp.pageNo = pageNo;

							pageNo = f.GetNextPageNo(pageNo);

							savedFormData.Add(sovedPageTemp);
						}

						WinSkattEventManager.FormTree_Object treeObject = new WinSkattEventManager.FormTree_Object(f.FormNo, f.Finished, f.Link, f.MultNo, f.EnclNoInternal, f.EnclNoExternal, WinSkattMain.Instance.GetPrintForm(f.FormNo, f.EnclNoInternal));
						
						WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_DELETE, new WinSkattEventManager.TreeDelete_Value(treeObject, savedFormData)));
						TreeViewItem currentParent;

						// Check where to move the children of current "deleted" form, we move them to the first form at "BLANKETTER", or "OKOPPLADE".
						if (CheckLinkedForms(GetElementObject(button).Form))
						{
							// The first element of the form's wing supplies the list in which
							// GetFirstParentOfItem is looked up; that wing must hold at least one
							// element. IndexOf returns -1 when the item is absent, and
							// DisconnectChildren turns -1 into 0.
							currentParent = (TreeViewItem)TreeViewItem_Forms1.Items[0];
						}
						else
						{
							currentParent = (TreeViewItem)TreeViewItem_Forms2.Items[0];
						}

						// Remove linke
						WinSkattMain.Instance.DeleteForm(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.MultNo, false, false);
						WinSkattMain.Instance.DeleteTabItemToWorksheet(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.MultNo, false);

						// Disconnect childs and remove them from the tree
						while (((TreeViewItem)((StackPanel)button.Parent).Parent).Items.Count > 0)
						{
							DisconnectChildren((TreeViewItem)((StackPanel)button.Parent).Parent, currentParent.Items.IndexOf(GetFirstParentOfItem((TreeViewItem)((StackPanel)button.Parent).Parent)));
						}

						RemoveElement((TreeViewItem)((StackPanel)button.Parent).Parent);

						// Update text as the current selected button might be removed (if it was in INK)
						UpdateText(TreeViewItem_Forms1);
						UpdateText(TreeViewItem_Forms2);

						DeklarationCanvas.UpdateLayout();
						DestroyLines();
						UpdateLines();

						UpdateContextPanels();

						CreateDeklarationskontroll();

						break;

					case "New":
						if (ApplicationInfo.FormInfo.IsMultiple(GetElementObject(button).Form.FormNo))
						{
							long formNo = GetElementObject(button).Form.FormNo;
							// Example: with instances up to MultNo 3, the new one gets MultNo 4,
							// inherits the clicked form's Link and is shown at once.
							long multNo = FormModel.GetLastMultNo(formNo) + 1;

							// Create new 
							Form f1 = WinSkattMain.Instance.CreateForm(formNo, multNo);
							f1.Link = GetElementObject(button).Form.Link;

							// Show new form!
							WinSkattMain.Instance.ShowForm(formNo, multNo);
						}

						break;

					case "RemoveLink":
						// We have to remove it from the current parent first
						object oldTree_removeLink = GetCurrentForms();

						TreeViewItem currentParent_removeLink;
						if (CheckLinkedForms(GetElementObject(button).Form))
						{
							currentParent_removeLink = (TreeViewItem)TreeViewItem_Forms1.Items[0];
						}
						else
						{
							currentParent_removeLink = (TreeViewItem)TreeViewItem_Forms2.Items[0];
						}

						// The tree is changed and an undo step recorded only when RemoveLinkOfForm
						// reports a change.
						bool updated = RemoveLinkOfForm(GetElementObject(button).Form, false, false);
						if (updated)
						{
							DisconnectChild((TreeViewItem)((StackPanel)button.Parent).Parent, currentParent_removeLink.Items.IndexOf(GetFirstParentOfItem((TreeViewItem)((StackPanel)button.Parent).Parent)));

							object newTree_removeLink = GetCurrentForms();
							WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(oldTree_removeLink, newTree_removeLink)));

							DeklarationCanvas.UpdateLayout();
							DestroyLines();
							UpdateLines();
						}

						break;

					case "Print":
						List<Form> l = new List<Form>();
						l.Add(GetElementObject(button).Form);

						// A single-form print always goes to paper.
						WinSkattMain.Instance.Print(l, true, false, false);

						l.Clear();

						break;
						
					case "Mul_MarkDone":
						// Undo/Redo
						object oldTree_mulMarkDone = GetCurrentForms();

						List<TreeViewItem> te_markDone = new List<TreeViewItem>();
						GetSelectedElements(TreeViewItem_Forms1, ref te_markDone);
						GetSelectedElements(TreeViewItem_Forms2, ref te_markDone);

						// All selected forms are changed in one loop and recorded as a single undo
						// step.
						for (int i = 0; i < te_markDone.Count; i++)
						{
							Button bt = GetButton(te_markDone[i]);

							GetElementObject(bt).Form.Finished = true;
							InitializeMessages(bt);
							SetField(CoreMainForm.MainForm.FormNoToControlNo(GetElementObject(bt).Form.FormNo, 1, 888), 1, GetElementObject(bt).Form.MultNo);
							WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(GetElementObject(bt).Form);
						}

						te_markDone.Clear();

						// Undo/Redo
						object newTree_mulMarkDone = GetCurrentForms();
						WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(oldTree_mulMarkDone, newTree_mulMarkDone)));

						break;

					case "Mul_UnMarkDone":
						// Undo/Redo
						object oldTree_mulUnMarkDone = GetCurrentForms();

						List<TreeViewItem> te_unMarkDone = new List<TreeViewItem>();
						GetSelectedElements(TreeViewItem_Forms1, ref te_unMarkDone);
						GetSelectedElements(TreeViewItem_Forms2, ref te_unMarkDone);

						for (int i = 0; i < te_unMarkDone.Count; i++)
						{
							Button bt = GetButton(te_unMarkDone[i]);

							GetElementObject(bt).Form.Finished = false;
							InitializeMessages(bt);
							SetField(CoreMainForm.MainForm.FormNoToControlNo(GetElementObject(bt).Form.FormNo, 1, 888), 0, GetElementObject(bt).Form.MultNo);
							WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(GetElementObject(bt).Form);

						}

						te_unMarkDone.Clear();

						// Undo/Redo
						object newTree_mulUnMarkDone = GetCurrentForms();
						WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(oldTree_mulUnMarkDone, newTree_mulUnMarkDone)));

						break;

					case "Mul_MarkPrint":
						// Undo/Redo
						object oldTree_mulMarkPrint = GetCurrentForms();

						List<TreeViewItem> te_markPrint = new List<TreeViewItem>();
						GetSelectedElements(TreeViewItem_Forms1, ref te_markPrint);
						GetSelectedElements(TreeViewItem_Forms2, ref te_markPrint);

						for (int i = 0; i < te_markPrint.Count; i++)
						{
							WinSkattMain.Instance.SetPrintForm(GetElementObject(GetButton(te_markPrint[i])).Form.FormNo, GetElementObject(GetButton(te_markPrint[i])).Form.EnclNoInternal, true);
							InitializeMessages(GetButton(te_markPrint[i]));
						}

						te_markPrint.Clear();

						// Undo/Redo
						object newTree_mulMarkPrint = GetCurrentForms();
						WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(oldTree_mulMarkPrint, newTree_mulMarkPrint)));

						UpdateContextPanels();

						break;

					case "Mul_UnMarkPrint":
						// Undo/Redo
						object oldTree_mulUnMarkPrint = GetCurrentForms();

						List<TreeViewItem> te_unMarkPrint = new List<TreeViewItem>();
						GetSelectedElements(TreeViewItem_Forms1, ref te_unMarkPrint);
						GetSelectedElements(TreeViewItem_Forms2, ref te_unMarkPrint);

						for (int i = 0; i < te_unMarkPrint.Count; i++)
						{
							WinSkattMain.Instance.SetPrintForm(GetElementObject(GetButton(te_unMarkPrint[i])).Form.FormNo, GetElementObject(GetButton(te_unMarkPrint[i])).Form.EnclNoInternal, false);
							InitializeMessages(GetButton(te_unMarkPrint[i]));
						}

						te_unMarkPrint.Clear();

						// Undo/Redo
						object newTree_mulUnMarkPrint = GetCurrentForms();
						WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(oldTree_mulUnMarkPrint, newTree_mulUnMarkPrint)));

						UpdateContextPanels();

						break;

					case "Mul_Del":
						if (CoreSharedResources.Dialogs.QuickMessage.Show("Är du säker på att du vill ta bort de markerade blanketterna?", "Är du säker på att du vill ta bort de markerade blanketterna?", CoreSharedResources.Dialogs.QuickMessage.Type.AbortRetry, CoreSharedResources.Dialogs.QuickMessage.Image.Question) != CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Retry)
						{
							return;
						}

						// DeleteSelectedElements records its own delete action for each form it
						// removes.
						DeleteSelectedElements();
						CreateDeklarationskontroll();

						break;

					case "Mul_RemoveLink":
						// We have to remove it from the current parent first
						object oldTree_removelinkMultiple = GetCurrentForms();

						List<TreeViewItem> te_removeLink = new List<TreeViewItem>();
						GetSelectedElements(TreeViewItem_Forms1, ref te_removeLink);
						GetSelectedElements(TreeViewItem_Forms2, ref te_removeLink);
						bool updateRemoveLink = false;

						for (int i = 0; i < te_removeLink.Count; i++)
						{
							bool updated_removeMultiple = RemoveLinkOfForm(GetElementObject(GetButton(te_removeLink[i])).Form, false, false);
							if (updated_removeMultiple)
							{
								updateRemoveLink = true;

								// Undo/Redo
								DisconnectChild(te_removeLink[i], te_removeLink[i].Items.IndexOf(GetFirstParentOfItem(te_removeLink[i])));
							}
						}

						te_removeLink.Clear();

						// Layout and lines are rebuilt, and an undo step recorded, only when at
						// least one form actually changed.
						if (updateRemoveLink)
						{
							DeklarationCanvas.UpdateLayout();
							DestroyLines();
							UpdateLines();

							object newTree_removelinkMultiple = GetCurrentForms();
							WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(oldTree_removelinkMultiple, newTree_removelinkMultiple)));
						}

						break;

					case "Show":
						// Show a hidden message in "Deklarationskontroll"
						GetDeklarationElementObject(button).hidden = false;
						// The element's tag and the DeklarationStatus entry with the same index
						// both change, so a rebuild through CreateNewFormMessageElement keeps the
						// state. The filters, badges and panel size are then recomputed.
						button.Foreground = Brushes.Black;

						for (int i = 0; i < DeklarationStatus.Count; i++)
						{
							if (DeklarationStatus[i].index == GetDeklarationElementObject(button).index)
							{
								DeklarationStatus[i].isHidden = false;
							}
						}

						UpdateDeklarationItems(TreeView4);
						UpdateDeklarationItems(TreeView5);

						UpdateMessages(TreeViewItem_Forms1);
						UpdateMessages(TreeViewItem_Forms2);

						UpdateDeklarationCanvas();

						break;

					case "Hide":
						// Hide a message in "Deklarationskontroll"
						GetDeklarationElementObject(button).hidden = true;
						// Mirrors Show: the message is greyed and marked hidden in both places,
						// then filtered again, so it disappears unless the show-hidden option is
						// on.
						button.Foreground = Brushes.Gray;

						for (int i = 0; i < DeklarationStatus.Count; i++)
						{
							if (DeklarationStatus[i].index == GetDeklarationElementObject(button).index)
							{
								DeklarationStatus[i].isHidden = true;
							}
						}

						UpdateDeklarationItems(TreeView4);
						UpdateDeklarationItems(TreeView5);

						UpdateMessages(TreeViewItem_Forms1);
						UpdateMessages(TreeViewItem_Forms2);

						UpdateDeklarationCanvas();

						break;
				}
			}

			/// <summary>
			/// Handles menu item press'ed on popup on DK element
			/// </summary>
			/// <param name="choice"></param>
			/// <param name="con"></param>
			public void HandleMenuItemPressed(
					string choice,
					Connection con)
			{
				// After connecting, the form keeps a single link: all old links are removed before
				// AddLink to the chosen form, and the element moves to the wing that
				// CheckLinkedForms now picks.
				if (choice == "Koppla")
				{
					// Disconnect old one
					Form tempCurrent = GetElementObject(con.button).Form;
					tempCurrent.RemoveAllLinks();

					Form tempAdd = WinSkattMain.Instance.FormModel.GetForm(con.formNo, con.multNo);
					tempCurrent.AddLink(tempAdd);

					// If the linked form is main form, this form should be linked under the BLANKETTER tree item
					if (CheckLinkedForms(tempCurrent))
					{
						MoveElement(0, (TreeViewItem)((StackPanel)con.button.Parent).Parent, TreeViewItem_Forms1);
					}
					else
					{
						MoveElement(0, (TreeViewItem)((StackPanel)con.button.Parent).Parent, TreeViewItem_Forms2);
					}

					UpdateConnections(TreeViewItem_Forms1);
					UpdateConnections(TreeViewItem_Forms2);

					CreateDeklarationskontroll();
					UpdateMessages(TreeViewItem_Forms1);
					UpdateMessages(TreeViewItem_Forms2);

					// Layout runs before lines are rebuilt so UpdateLines reads the moved
					// positions.
					DeklarationCanvas.UpdateLayout();
					DestroyLines();
					UpdateLines();

					SortByIndex(TreeViewItem_Forms1);
					SortByIndex(TreeViewItem_Forms2);
				}
			}
			#endregion ContextMenu

			#region Element Click Events
			/*
			 * The element click
			 */
			public void Element_Click(object sender, RoutedEventArgs e)
			{
				// Need to check if the form is a main form or not just to dissalow "ctrl + del" for these forms
				MainForm = ApplicationInfo.FormInfo.IsMainForm(GetElementObject(sender).Form.FormNo);
				// MainForm and IsMultiple describe the clicked form and feed UpdateContextPanels.
				// Ctrl toggles the clicked element, Shift clears and then selects from
				// LastClickedElement to it, and a plain click selects only the clicked element.
				IsMultiple = ApplicationInfo.FormInfo.IsMultiple(GetElementObject(sender).Form.FormNo);

				// If CTRL pressed add identity to TreeViewItem
				if (Keyboard.IsKeyDown(Key.LeftCtrl)
						|| Keyboard.IsKeyDown(Key.RightCtrl))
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
				else if (Keyboard.IsKeyDown(Key.LeftShift)
						 || Keyboard.IsKeyDown(Key.RightShift))
				{
					// Shift without an earlier click leaves the selection as it was.
					if (LastClickedElement != null)
					{
						ClearAllSelectedElements(TreeViewItem_Forms1);
						ClearAllSelectedElements(TreeViewItem_Forms2);

						SetElementsSelected(LastClickedElement, GetTreeViewItem(sender));
					}
				}
				else
				{
					ClearAllSelectedElements(TreeViewItem_Forms1);
					ClearAllSelectedElements(TreeViewItem_Forms2);

					SetElementSelected(GetTreeViewItem(sender));
				}

				// Context
				LastClickedElement = GetTreeViewItem(sender);

				UpdateContextPanels();
			}
			#endregion Event Click Events

			#region Drag Events
			/// <summary>
			/// Until the page is initialized, DragElements and DeklarationCanvas may not be ready,
			/// so the interrupt is ignored.
			/// </summary>
			private void DragWasInterrupted_RightClick(object sender, MouseButtonEventArgs e)
			{
				// Check if some part is not initialized yet
				if (!initialized)
				{
					return;
				}

				InterruptDrag();
			}

			private void DragWasInterrupted(object sender, DependencyPropertyChangedEventArgs e)
			{
				// Check if some part is not initialized yet
				if (!initialized)
				{
					return;
				}
				InterruptDrag();
			}

			/// <summary>
			/// Ghosts are taken off the canvas and dragging stops without changing any link. A
			/// later EndDrag finds no ghosts and only resets Dragging.
			/// </summary>
			private void InterruptDrag()
			{
				// Remove all drag elements and stop dragging
				for (int i = 0; i < DragElements.Count; i++)
				{
					DeklarationCanvas.Children.Remove(DragElements[i].stackPanel);
				}

				Dragging = false;
				DragElements.Clear();

				DeklarationCanvas.UpdateLayout();

				LastValidDraggingElement = null;
			}

			/// <summary>
			/// Pressing on a selected element drags the whole selection from both wings, while
			/// pressing on an unselected element drags only that element.
			/// </summary>
			private void SetupDragElements(object sender, MouseEventArgs e)
			{
				// If element is part of selection we need to create multiple drag elements
				if (GetElementIsSelected((TreeViewItem)((StackPanel)CurrentDragButton.Parent).Parent))
				{
					// Create drag elements
					List<TreeViewItem> te = new List<TreeViewItem>();
					GetSelectedElements(TreeViewItem_Forms1, ref te);
					GetSelectedElements(TreeViewItem_Forms2, ref te);
					
					for (int i = 0; i < te.Count; i++)
					{
						CreateNewDragElement(GetButton(te[i]), e);
					}

					te.Clear();
				}
				else
				{
					// Create a single drag element
					CreateNewDragElement(CurrentDragButton, e);
				}
				DeklarationCanvas.UpdateLayout();
			}

			public void UpdateDrag(object sender, MouseEventArgs e)
			{
				// Positions are kept relative to the active tab control for edge scrolling, and
				// relative to DeklarationCanvas for the OKOPPLADE drop test in EndDrag.
				LastMousePosition = e.GetPosition(WinSkattMain.Instance.GetActiveTabCtrl());
				LastMousePosition2 = e.GetPosition(DeklarationCanvas);

				if (Dragging)
				{
					if (DragElements.Count == 0)
					{
						// Get mouse position
						Point mousePosition = e.GetPosition(DeklarationCanvas);

						// Only hide elements if the current element is not in that position (elements are sorted by height)
						Point p = CurrentDragButton.TransformToAncestor(DeklarationCanvas).Transform(new Point(0, 0));

						// Ghosts are created only after the pointer leaves CurrentDragButton's
						// bounds, so a click or double click without movement never starts a
						// visible drag.
						if (p.X > mousePosition.X
								|| p.X + CurrentDragButton.ActualWidth < mousePosition.X
								|| p.Y > mousePosition.Y
								|| p.Y + CurrentDragButton.ActualHeight < mousePosition.Y)
						{
							// Create drag elements and initialize them
							SetupDragElements(sender, e);
						}
					}
					else
					{
						// Update drag element positions so the cursor is always "above" the drag elements
						for (int i = 0; i < DragElements.Count; i++)
						{
							Canvas.SetLeft(DragElements[i].stackPanel, e.GetPosition(DeklarationCanvas).X + StartDragMousePosition.X + DragElements[i].offset.X);
							Canvas.SetTop(DragElements[i].stackPanel, e.GetPosition(DeklarationCanvas).Y + StartDragMousePosition.Y + DragElements[i].offset.Y);
						}

						// Do not allow to drag and drop if it is linked forever!
						if (CanDropToSort == false)
						{
							// With CanDropToSort false the ghosts still follow the pointer, but
							// the cursor and the drop target are not updated.
							return;
						}
					}

					// Update Drag element cursor
					if (Dragging && DragElements.Count > 0)
					{
						Point mousePosition = e.GetPosition(DeklarationCanvas);
						UpdateDragCursor(mousePosition);
					}
				}
				else
				{
					// Update delta time helper to know how long time it has passed 
					// that way we can scroll at the same speed at any framerate
					deltaTimeHelper = DateTime.Now;
				}
			}

			private void EndDrag(object sender, MouseButtonEventArgs e)
			{
				System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);

				// A release without ghosts is a plain click: only the drag flag is cleared and no
				// tree work runs.
				if (DragElements.Count == 0)
				{
					Dragging = false;
					return;
				}

				// Undo/Redo
				bool didUpdate = false;
				// The snapshot is taken before any move, so a single undo step covers every ghost.
				object oldTree = GetCurrentForms();

				// Move drag elements to the target
				if (Dragging && DragElements.Count > 0)
				{
					if (LastValidDraggingElement != null)
					{
						// Move from Blanketter (0) to Form
						for (int i = 0; i < DragElements.Count; i++)
						{
							if (GetCanBeChild((TreeViewItem)((StackPanel)DragElements[i].realbutton.Parent).Parent, LastValidDraggingElement))
							{
								// Reset forms values before we move them
								Form f = GetElementObject(GetButton(((TreeViewItem)((StackPanel)DragElements[i].realbutton.Parent).Parent))).Form;
								ResetParentFormValues(f);

								// Move child to new parent
								MoveElement(0, (TreeViewItem)((StackPanel)DragElements[i].realbutton.Parent).Parent, LastValidDraggingElement);
								// After the move, the child's links are dropped. When the target's
								// button carries an ElementObject, a single link to the target's
								// form is added.
								GetElementObject(GetButton(((TreeViewItem)((StackPanel)DragElements[i].realbutton.Parent).Parent))).Form.RemoveAllLinks();

								// Setup child link to it's new parent
								if (((Button)((StackPanel)LastValidDraggingElement.Header).Children[0]).Tag.GetType() == typeof(ElementObject))
								{
									Form tempParent = ((ElementObject)((Button)((StackPanel)LastValidDraggingElement.Header).Children[0]).Tag).Form;
									GetElementObject(GetButton(((TreeViewItem)((StackPanel)DragElements[i].realbutton.Parent).Parent))).Form.AddLink(tempParent);

									// Update W1 and W2 if a new correction file is linked
									// also update the parent, because we need to remove the old information from correction files
									// previously linked, else we will get double counting
									WinSkattFormWorksheet wfw = (WinSkattFormWorksheet)WinSkattMain.Instance.CreateTemplateForm(tempParent.GetFirstPageNo(), tempParent.MultNo);
									// The new parent's first-page worksheet reruns
									// FarPreProcessForm and FarSumAll after the link is set.
									wfw.FarPreProcessForm();
									wfw.FarSumAll();

									// For these forms the moved child is recalculated as well
									if (f.FormNo == 500 || f.FormNo == 510 || f.FormNo == 515 || f.FormNo == 525 || f.FormNo == 526 || f.FormNo == 527 || f.FormNo == 505 || f.FormNo == 330)
									{
										((WinSkattFormWorksheet)WinSkattMain.Instance.CreateTemplateForm(f.GetFirstPageNo(), f.MultNo)).FarPreProcessForm();
									}

									// Additional correction page for form 102
									if (tempParent.FormNo == 102)
									{
										WinSkattFormWorksheet wfw2 = (WinSkattFormWorksheet)WinSkattMain.Instance.CreateTemplateForm(tempParent.GetLastPageNo(), tempParent.MultNo);
										wfw2.FarPreProcessForm();
										wfw2.FarSumAll();
									}
								}
								didUpdate = true;
							}
						}
					}
					else
					{
						Point p = TreeViewItem_Forms2.TransformToAncestor(DeklarationCanvas).Transform(new Point(0, 0));

						// Check if mouse was over the "OKOPPLADE" form when we released, because then we can ofcourse disconnect all elements
						if (p.X < LastMousePosition2.X
								&& p.X + TreeViewItem_Forms2.ActualWidth > LastMousePosition2.X
								&& p.Y < LastMousePosition2.Y
								&& p.Y + TreeViewItem_Forms2.ActualHeight > LastMousePosition2.Y)
						{
							for (int i = 0; i < DragElements.Count; i++)
							{
								Form f = GetElementObject(GetButton(((TreeViewItem)((StackPanel)DragElements[i].realbutton.Parent).Parent))).Form;

								if (!ApplicationInfo.FormInfo.IsMainForm(f.FormNo))
								{
									// While RemoveLinkOfForm runs, focus changes and right clicks
									// on the main window cannot call InterruptDrag, which would
									// clear DragElements while this loop still indexes it. The
									// handlers are attached again right after. Main forms are
									// never unlinked by this drop.
									WinSkattMain.Instance.MainWindow.IsKeyboardFocusWithinChanged -= DragWasInterrupted;
									WinSkattMain.Instance.MainWindow.PreviewMouseRightButtonDown -= DragWasInterrupted_RightClick;
									bool removed = RemoveLinkOfForm(f, false, false);
									if (removed)
									{
										MoveElement(0, (TreeViewItem)((StackPanel)DragElements[i].realbutton.Parent).Parent, TreeViewItem_Forms2);
										didUpdate = true;
									}
									WinSkattMain.Instance.MainWindow.IsKeyboardFocusWithinChanged += DragWasInterrupted;
									WinSkattMain.Instance.MainWindow.PreviewMouseRightButtonDown += DragWasInterrupted_RightClick;
								}
							}
						}
					}
				}

				// Remove drag elements and roll back the possible changes for their childrens
				for (int i = 0; i < DragElements.Count; i++)
				{
					// Every ghost's real element gets its badges refreshed, whether it moved or
					// not.
					InitializeMessages(GetButton(((TreeViewItem)((StackPanel)DragElements[i].realbutton.Parent).Parent)));
					DeklarationCanvas.Children.Remove(DragElements[i].stackPanel);
				}

				// Undo/Redo	
				if (didUpdate)
				{
					// Without a change no undo step is recorded, and the unused snapshot list is
					// emptied instead.
					object newTree = GetCurrentForms();
					WinSkattEventManager.WinSkattEventManager.Instance.Add(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo), new CoreEventManager.Action(CoreEventManager.ActionType.FORM_TREE_CHANGE, new WinSkattEventManager.FormTreeChange_Value(oldTree, newTree)));
				}
				else
				{
					((List<WinSkattEventManager.FormTree_Object>)oldTree).Clear();
				}

				// The rest rebuilds in the same order PreProcessForm uses: connections, messages,
				// sorting, layout, canvas height and then lines.
				Dragging = false;
				DeklarationCanvas.UpdateLayout();

				// Update connections between sub nodes
				UpdateConnections(TreeViewItem_Forms1);
				UpdateConnections(TreeViewItem_Forms2);

				LastValidDraggingElement = null;

				CreateDeklarationskontroll();
				UpdateMessages(TreeViewItem_Forms1);
				UpdateMessages(TreeViewItem_Forms2);

				// Sort elements
				SortByIndex(TreeViewItem_Forms1);
				SortByIndex(TreeViewItem_Forms2);

				DeklarationCanvas.UpdateLayout();

				UpdateCanvasHeight();
				DestroyLines();
				UpdateLines();

				DragElements.Clear();
			}
			#endregion Drag Events

			#region Mouse Events
			/*<summary>Removes all selected states on all elements if we click in an area without elements</summary>*/
			public void MouseDown(object sender, MouseButtonEventArgs e)
			{
				// A press outside a wing clears that wing's selection. A press inside keeps it,
				// since clicks on elements go through Element_Click.
				if (TreeViewItem_Forms1.IsMouseOver == false)
				{
					ClearAllSelectedElements(TreeViewItem_Forms1);
				}

				if (TreeViewItem_Forms2.IsMouseOver == false)
				{
					ClearAllSelectedElements(TreeViewItem_Forms2);
				}

				UpdateContextPanels();
			}
			#endregion Mouse Events

			#region CommentEvents
			/*<summary>Opens the comment dialog</summary>*/
			private void GoToComments(object sender, MouseButtonEventArgs e)
			{
				// FocusField is set before dialog 3, 1 opens; afterwards the comment element is
				// refreshed from BasInfo.Comments.
				WinSkattMain.Instance.FocusField = "Comments";
				WinSkattMain.Instance.ShowDialog(3, 1);
				UpdateCommentTreeView();
			}

			/*<summary>Handles the commentary tree element, updates changes if they have been made</summary>*/
			public void UpdateCommentTreeView()
			{
				// A comment of only whitespace counts as empty and collapses both the item and its
				// tree. A NaN width lets a short text size itself; over 36 characters the text
				// gets width 242 and wraps.
				if (WinSkattMain.Instance.BasInfo.Comments.Trim().Length != 0)
				{
					TextBlock tb = (TextBlock)((StackPanel)GetButton(Kommentar_TreeViewItem.Items[0] as TreeViewItem).Content).Children[0];

					Kommentar_TreeViewItem.Visibility = Visibility.Visible;
					Kommentar_TreeView.Visibility = Visibility.Visible;

					tb.Text = WinSkattMain.Instance.BasInfo.Comments.Trim();

					if (tb.Text.Length > 36)
					{
						tb.Width = 242;
					}
					else
					{
						tb.Width = double.NaN;
					}
				}
				else
				{
					Kommentar_TreeViewItem.Visibility = Visibility.Collapsed;
					Kommentar_TreeView.Visibility = Visibility.Collapsed;

					DeklarationCanvas.UpdateLayout();
				}
			}
			#endregion CommentEvents

			/*<summary>Called if the treeviews layout have been updated</summary>*/
			public void TreeViewLayoutUpdated(object sender, EventArgs e)
			{
				// LayoutUpdated fires after every layout pass, so lines are redrawn only when
				// NeedLineUpdate has been set. The flag is then cleared so later passes do not
				// redraw.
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

			#region Events

			/*<summary>Called if we are currently in a drag mode, we check when we have this mouse position we have to scroll so you can drag up or down</summary>*/
			private void Update_Rendering(object sender, EventArgs e)
			{
				// A LastMousePosition of (-1, -1), or no ghosts, means no drag is running.
				// Resetting deltaTimeHelper then keeps the first frame of a later drag from seeing
				// a long gap.
				if ((LastMousePosition.X == -1 && LastMousePosition.Y == -1)
						|| DragElements.Count == 0)
				{
					// Don't wanna create huge delta times if we drag somewhere
					deltaTimeHelper = DateTime.Now;
					return;
				}

				// Check how long time it has passed
				DateTime currentTime = DateTime.Now;
				// Scroll distance is scrollSpeed times the seconds since the last frame times a
				// factor from 0 to 1, so the speed does not depend on the frame rate.
				double deltaTime = (currentTime - deltaTimeHelper).TotalSeconds;

				// Top
				double x = LastMousePosition.Y;
				if (x < 75)
				{
					// Top zone example: a pointer at Y 30 gives 1 - 30/75 = 0.6, and a pointer at
					// Y 0 gives the full factor of 1.
					x = 1 - (x / 75.0);

					// Scroll up
					MainScreen_Scroller.ScrollToVerticalOffset(MainScreen_Scroller.VerticalOffset - (scrollSpeed * deltaTime * x));
				}

				// Bottom
				x = LastMousePosition.Y + 75;
				if (x > WinSkattMain.Instance.GetActiveTabCtrl().ActualHeight)
				{
					// Bottom zone example: a tab control 600 high with the pointer at Y 560 gives
					// (560 + 75 - 600) / 75 ≈ 0.47; at Y 600 the factor is 1.
					x = (x - WinSkattMain.Instance.GetActiveTabCtrl().ActualHeight) / 75.0;

					// Scroll down
					MainScreen_Scroller.ScrollToVerticalOffset(MainScreen_Scroller.VerticalOffset + (scrollSpeed * deltaTime * x));
				}

				// The timestamp moves on only when time has passed, so frames that fall within the
				// clock's resolution add up into the next delta.
				if (deltaTime != 0)
				{
					deltaTimeHelper = currentTime;
				}
			}

			/*<summary>Scroll event</summary>*/
			private void TreeView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
			{
				MainScreen_Scroller_PreviewMouseWheel(sender, e);
			}

			/*<summary>Scroll event</summary>*/
			private void MainScreen_Scroller_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
			{
				// A standard wheel notch of 120 moves the view by 30. A positive Delta, from
				// rolling the wheel away from the user, scrolls up.
				MainScreen_Scroller.ScrollToVerticalOffset(MainScreen_Scroller.VerticalOffset - (e.Delta * 0.25));
			}
			#endregion Events

			#region Various Element Events

			/*<summary>GoTo form event, ends the drag and goes to the selected form</summary>*/
			private void GoToForm(object sender, MouseButtonEventArgs e)
			{
				Button current = sender as Button;
				// EndDrag does not read its arguments, so nulls are passed. It ends any drag the
				// double click's presses began and refreshes the tree before the form is shown.
				EndDrag(null, null);

				WinSkattMain.Instance.ShowForm(GetElementObject(current).Form.FormNo, GetElementObject(current).Form.MultNo);
			}

			/*<summary>Sets marking / non marking SRU (For Preliminar (102 / 103) )</summary>*/
			public void ExportSRU(object sender, RoutedEventArgs e)
			{
				CheckBox current = sender as CheckBox;

				if (current == null)
				{
					return;
				}

				// Unchecking asks for confirmation. Answering No checks the box again and writes
				// nothing.
				if (current.IsChecked == false)
				{
					if (CoreSharedResources.Dialogs.QuickMessage.Show("Om du tar bort SRU-markeringen på denna blankett kommer den INTE att gå med vid en filöverföring. Vill du ta bort SRU-markeringen?",
							"", CoreSharedResources.Dialogs.QuickMessage.Type.YesNo, CoreSharedResources.Dialogs.QuickMessage.Image.Warning) == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.No)
					{
						current.IsChecked = true;
						return;
					}
				}

				// The checkbox sits in the button's content StackPanel, whose parent is the
				// element button that carries the ElementObject.
				Form currentForm = GetElementObject((Button)((StackPanel)current.Parent).Parent).Form;

				// Form 102's mark is stored in field 103000950 of form 103, the same field
				// CreateNewElement reads for form 102.
				if (currentForm.FormNo == 102)
				{
					if (current.IsChecked == true)
					{
						SetField(103000950, 1);
					}
					else
					{
						SetField(103000950, 0);
					}
				}
				else
				{
					if (current.IsChecked == true)
					{
						SetField(CoreMainForm.MainForm.MakeControlNo((currentForm.FormNo * 1000), 950), 1, currentForm.MultNo);
					}
					else
					{
						SetField(CoreMainForm.MainForm.MakeControlNo((currentForm.FormNo * 1000), 950), 0, currentForm.MultNo);
					}
				}

				// IsDirty is set on every path that writes the field.
				WinSkattMain.Instance.IsDirty = true;
			}
			#endregion Various Element Events

			#region Deklarationskontroll

			/*<summary>Creates a "Deklarationskontroll"</summary>*/
			public void CreateDeklarationskontroll()
			{
				// Both message trees are rebuilt from MessageList after SortObjects. Messages
				// without a form go to TreeView4, messages for a form that IncludeInTree accepts
				// go to TreeView5, and the rest are dropped.
				TreeView4.Items.Clear();
				TreeView5.Items.Clear();

				SortObjects();

				for (int i = 0; i < MessageList.Count; i++)
				{
					if (MessageList[i].form == null
						|| IncludeInTree(MessageList[i].form.FormNo))
					{
						Image typeImage = new Image();
						typeImage.Width = 20;
						typeImage.Height = 20;

						// The type "Fel", "Varning" or "Tips" picks the icon; any other type
						// leaves the image without a source.
						if (MessageList[i].type == "Fel")
						{
							typeImage.Source = Default_Image_Error.Source;
						}
						else if (MessageList[i].type == "Varning")
						{
							typeImage.Source = Default_Image_Warning.Source;
						}
						else if (MessageList[i].type == "Tips")
						{
							typeImage.Source = Default_Image_Hint.Source;
						}

						// The index i is used for both MessageList and DeklarationStatus in
						// CreateNewFormMessageElement, so the two lists must have the same order
						// and DeklarationStatus at least as many entries.
						TreeViewItem newPanel = CreateNewFormMessageElement(i, typeImage);

						if (MessageList[i].form != null)
						{
							TreeView5.Items.Add(newPanel);
						}
						else
						{
							TreeView4.Items.Add(newPanel);
						}
					}
				}

				UpdateDeklarationItems(TreeView4);
				UpdateDeklarationItems(TreeView5);

				UpdateMessages(TreeViewItem_Forms1);
				UpdateMessages(TreeViewItem_Forms2);

				// Add events
				CreateEvents();
				UpdateDeklarationCanvas();
				Deklaration_Canvas.UpdateLayout();
			}

			/*<summary>Creates a new form message element (Deklarationscontroll)</summary>*/
			private TreeViewItem CreateNewFormMessageElement(int pos, Image typeImage)
			{
				// Since the StackPanel[0] contains Button we need an extra "tag"
				Button defaultButton = (Button)((StackPanel)TreeViewItem_DefaultElement.Header).Children[0];

				// Create TemplateElement
				TreeViewItem newPanel = new TreeViewItem();
				newPanel.ItemContainerStyle = TreeViewItem_DefaultElement.ItemContainerStyle;
				newPanel.Margin = TreeViewItem_DefaultElement.Margin;
				// The expansion state comes from DeklarationStatus, where UpdateStatus stores it,
				// so a rebuild keeps open messages open.
				newPanel.IsExpanded = DeklarationStatus[pos].isExpanded;
				newPanel.Header = new StackPanel();

				// A controlToSetFocusOn above zero means a control to go to, and below zero a
				// dialog to open. Zero gives no tooltip, and in CreateSubItem no button either.
				if (MessageList[pos].controlToSetFocusOn > 0)
				{
					newPanel.ToolTip = "Dubbelklicka för att gå till";
				}
				else if (MessageList[pos].controlToSetFocusOn < 0)
				{
					newPanel.ToolTip = "Dubbelklicka för att öppna dialogen";
				}

				StackPanel newStackPanel = (StackPanel)newPanel.Header;
				newStackPanel.Children.Add(new Button());

				newStackPanel.Orientation = ((StackPanel)TreeViewItem_DefaultElement.Header).Orientation;
				newStackPanel.HorizontalAlignment = ((StackPanel)TreeViewItem_DefaultElement.Header).HorizontalAlignment;
				newStackPanel.Height = ((StackPanel)TreeViewItem_DefaultElement.Header).Height;
				newStackPanel.Width = ((StackPanel)TreeViewItem_DefaultElement.Header).Width;

				((Button)newStackPanel.Children[0]).Tag = new DeklarationElements();
				((DeklarationElements)((Button)newStackPanel.Children[0]).Tag).hidden = DeklarationStatus[pos].isHidden;
				((DeklarationElements)((Button)newStackPanel.Children[0]).Tag).type = DeklarationStatus[pos].type;
				((DeklarationElements)((Button)newStackPanel.Children[0]).Tag).focusControlNo = DeklarationStatus[pos].control;
				((DeklarationElements)((Button)newStackPanel.Children[0]).Tag).index = DeklarationStatus[pos].index;
				((DeklarationElements)((Button)newStackPanel.Children[0]).Tag).multNo = DeklarationStatus[pos].multNo;

				// Check for multiple forms messages
				if (MessageList[pos].form != null)
				{
					((DeklarationElements)((Button)newStackPanel.Children[0]).Tag).multNo = MessageList[pos].form.MultNo;
				}

				// Check if element is hidden
				if (DeklarationStatus[pos].isHidden)
				{
					((Button)newStackPanel.Children[0]).Foreground = Brushes.Gray;
				}
				else
				{
					((Button)newStackPanel.Children[0]).Background = null;
				}

				((Button)newStackPanel.Children[0]).Width = defaultButton.Width;
				((Button)newStackPanel.Children[0]).MouseDoubleClick += GetWarningControl;
				((Button)newStackPanel.Children[0]).Focusable = false;
				((Button)newStackPanel.Children[0]).ContextMenu = new ContextMenu();
				((Button)newStackPanel.Children[0]).ContextMenuOpening += ContextDekMenuInitialize;

				((Button)newStackPanel.Children[0]).Content = new StackPanel();
				((StackPanel)((Button)newStackPanel.Children[0]).Content).Background = null;
				((StackPanel)((Button)newStackPanel.Children[0]).Content).Orientation = ((StackPanel)defaultButton.Content).Orientation;
				((StackPanel)((Button)newStackPanel.Children[0]).Content).HorizontalAlignment = ((StackPanel)defaultButton.Content).HorizontalAlignment;

				TextBlock defaultText = (TextBlock)((StackPanel)defaultButton.Content).Children[0];
				TextBlock tb = new TextBlock();
				tb.TextWrapping = TextWrapping.Wrap;
				tb.MaxWidth = 450;
				tb.Text = MessageList[pos].message;
				tb.FontFamily = new FontFamily("Arial");
				tb.HorizontalAlignment = defaultText.HorizontalAlignment;
				tb.VerticalAlignment = defaultText.VerticalAlignment;
				tb.Margin = defaultText.Margin;

				((StackPanel)((Button)newStackPanel.Children[0]).Content).Children.Add(typeImage);
				((StackPanel)((Button)newStackPanel.Children[0]).Content).Children.Add(tb);

				((Button)newStackPanel.Children[0]).Cursor = Cursors.Hand;

				// Only a message with a non-empty description gets an expandable sub item.
				if (MessageList[pos].description.Length != 0)
				{
					newPanel.Items.Add(CreateSubItem(pos));
				}

				return newPanel;
			}
			/*<summary>Creates a new sub item element parent </summary>*/
			private TreeViewItem CreateSubItem(int position)
			{
				TreeViewItem newPanel = new TreeViewItem()
				{
					IsExpanded = false,
					Focusable = false,
					FlowDirection = FlowDirection.LeftToRight,
					Header = new StackPanel()
				};

				StackPanel newStackPanel = (StackPanel)newPanel.Header;

				// Add some text
				TextBlock infoText = new TextBlock();
				infoText.Text = MessageList[position].description;
				infoText.FontFamily = new FontFamily("Arial");
				infoText.Width = scrollSpeed;
				infoText.TextWrapping = TextWrapping.Wrap;

				// Add button to goto
				newStackPanel.Children.Add(infoText);

				// The go-to button and the dialog button both route to GetWarningControl. It
				// climbs from the sub item to the message button, whose tag holds the control
				// number.
				if (MessageList[position].controlToSetFocusOn > 0)
				{
					Button goTo = new Button();
					goTo.Cursor = Cursors.Hand;
					goTo.Foreground = Brushes.Black;

					goTo.Content = "Gå till...";
					goTo.FontFamily = new FontFamily("Arial");
					goTo.FontSize = 12;
					goTo.Width = 60;
					goTo.Height = 24;
					goTo.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
					goTo.Template = (ControlTemplate)ApplicationRoot.MainWindow.FindResource("ButtonControlTemplate1");

					goTo.Click += GetWarningControl;

					newStackPanel.Children.Add(goTo);

					return newPanel;
				}
				else if (MessageList[position].controlToSetFocusOn < 0)
				{
					Button openDialog = new Button();
					openDialog.Cursor = Cursors.Hand;
					openDialog.Foreground = Brushes.Black;
					openDialog.FontSize = 12;
					openDialog.FontFamily = new FontFamily("Arial");

					openDialog.Content = "Öppna dialog";
					openDialog.Width = 85;
					openDialog.Height = 24;
					openDialog.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
					openDialog.Template = (ControlTemplate)ApplicationRoot.MainWindow.FindResource("ButtonControlTemplate1");

					openDialog.Click += GetWarningControl;

					newStackPanel.Children.Add(openDialog);
				}

				return newPanel;
			}

			/*<summary>Updates the contextmenu for each element in "Deklarationskontroll"</summary>*/
			private void CreatePopupMenuOnDeklaration(Button button)
			{
				// Builds a single entry: Show for a hidden message, Hide otherwise. The header
				// follows the message type, and an unknown type leaves the header empty. Both
				// entries are handled by the Button overload of HandleMenuItemPressed.
				button.ContextMenu.Items.Clear();

				// Check if shown
				if (GetDeklarationElementObject(button).hidden == true)
				{
					MenuItem item = new MenuItem();
					item.Name = "Show";

					if (GetDeklarationElementObject(button).type == "Fel")
					{
						item.Header = "Visa detta fel:";
					}
					else if (GetDeklarationElementObject(button).type == "Tips")
					{
						item.Header = "Visa detta tips:";
					}
					else if (GetDeklarationElementObject(button).type == "Varning")
					{
						item.Header = "Visa denna varning:";
					}

					item.Tag = button;
					item.Click += PopUpMenuClick;

					button.ContextMenu.Items.Add(item);
				}
				else
				{
					MenuItem item = new MenuItem();
					item.Name = "Hide";

					if (GetDeklarationElementObject(button).type == "Fel")
					{
						item.Header = "Dölj detta fel";
					}
					else if (GetDeklarationElementObject(button).type == "Tips")
					{
						item.Header = "Dölj detta tips";
					}
					else if (GetDeklarationElementObject(button).type == "Varning")
					{
						item.Header = "Dölj denna varning";
					}

					item.Tag = button;
					item.Click += PopUpMenuClick;

					button.ContextMenu.Items.Add(item);
				}
			}

			/*<summary>Creates events on each element (parent and child element)</summary>*/
			private void CreateEvents()
			{
				// Changes to ActualHeight of each message, and of its first sub item, call
				// Update_Element, so expanding or collapsing a message resizes the panel and
				// stores the new expansion state.
				System.ComponentModel.DependencyPropertyDescriptor prop = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(FrameworkElement.ActualHeightProperty, typeof(TreeViewItem));

				for (int i = 0; i < TreeView4.Items.Count; i++)
				{
					// Parent
					TreeViewItem currentParent = TreeView4.Items[i] as TreeViewItem;
					prop.AddValueChanged(currentParent, Update_Element);

					// Childs
					if (currentParent.Items.Count > 0)
					{
						currentParent = currentParent.Items[0] as TreeViewItem;
						prop.AddValueChanged(currentParent, Update_Element);
					}
				}

				for (int i = 0; i < TreeView5.Items.Count; i++)
				{
					// Parent
					TreeViewItem currentParent = TreeView5.Items[i] as TreeViewItem;
					prop.AddValueChanged(currentParent, Update_Element);

					// Childs
					if (currentParent.Items.Count > 0)
					{
						currentParent = currentParent.Items[0] as TreeViewItem;
						prop.AddValueChanged(currentParent, Update_Element);
					}
				}
			}

			/*<summary>Updates all elements in a treeview (deklarationskontroll)</summary>*/
			public void UpdateDeklarationItems(TreeView tree)
			{
				// m_hidden reads the same option as ShowHidden, but acts as an override: while it
				// is set, every message is shown whatever the error, warning and tip options say.
				// Otherwise an item is collapsed when its type's option is off, or when it is
				// hidden and ShowHidden is off.
				bool m_hidden = IsXSet(1000004);

				for (int i = 0; i < tree.Items.Count; i++)
				{
					// Check errors
					if (ShowErrors == false
						&& GetDeklarationElementObject(GetButton((TreeViewItem)tree.Items[i])).type == "Fel"
						&& m_hidden == false)
					{
						((TreeViewItem)tree.Items[i]).Visibility = Visibility.Collapsed;
					}
					else if (ShowWarnings == false
						&& GetDeklarationElementObject(GetButton((TreeViewItem)tree.Items[i])).type == "Varning"
						&& m_hidden == false)
					{
						((TreeViewItem)tree.Items[i]).Visibility = Visibility.Collapsed;
					}
					else if (ShowTips == false
						&& GetDeklarationElementObject(GetButton((TreeViewItem)tree.Items[i])).type == "Tips"
						&& m_hidden == false)
					{
						((TreeViewItem)tree.Items[i]).Visibility = Visibility.Collapsed;
					}
					else if (ShowHidden == false
						&& GetDeklarationElementObject(GetButton((TreeViewItem)tree.Items[i])).hidden == true
						&& m_hidden == false)
					{
						((TreeViewItem)tree.Items[i]).Visibility = Visibility.Collapsed;
					}
					else
					{
						((TreeViewItem)tree.Items[i]).Visibility = Visibility.Visible;
					}
				}


				// Worksheet tabs are refreshed through WarningManager after the visibility
				// changes.
				WarningManager.Instance.UpdateTabItemToWorksheets();
				tree.UpdateLayout();
			}

			/*<summary>Updates the size of the canvas</summary>*/
			public void UpdateDeklarationCanvas()
			{
				Deklaration_Canvas.UpdateLayout();

				double width = 0;
				double height = 0;

				// These flags turn false at the first item that is not collapsed. From then on,
				// that item and every later item in the same tree compete for the widest
				// ActualWidth.
				bool treeViewAllVisible = true;
				bool treeViewAllVisible2 = true;

				for (int i = 0; i < TreeView4.Items.Count; i++)
				{
					if (((TreeViewItem)TreeView4.Items[i]).Visibility != Visibility.Collapsed)
					{
						treeViewAllVisible = false;
					}

					if (((TreeViewItem)TreeView4.Items[i]).ActualWidth > width
						&& treeViewAllVisible == false)
					{
						width = ((TreeViewItem)TreeView4.Items[i]).ActualWidth;
					}
				}

				for (int i = 0; i < TreeView5.Items.Count; i++)
				{
					if (((TreeViewItem)TreeView5.Items[i]).Visibility != Visibility.Collapsed)
					{
						treeViewAllVisible2 = false;
					}

					if (((TreeViewItem)TreeView5.Items[i]).ActualWidth > width
						&& treeViewAllVisible2 == false)
					{
						width = ((TreeViewItem)TreeView5.Items[i]).ActualWidth;
					}
				}

				if (DeklarationScroller.ComputedVerticalScrollBarVisibility == Visibility.Visible)
				{
					// 20 is added to leave room for the vertical scrollbar.
					width += 20;
				}

				// With no messages, or all of them collapsed, only heights are set: the scroller's
				// bottom plus 4, at least 70, with DekGrid and DekRect 2 taller.
				if ((TreeView5.Items.Count == 0 && TreeView4.Items.Count == 0) || (treeViewAllVisible && treeViewAllVisible2))
				{
					Point ancestor = DeklarationScroller.TransformToAncestor(Deklaration_Canvas).Transform(new Point(0, 0));
					Deklaration_Canvas.Height = Math.Max(ancestor.Y + DeklarationScroller.ActualHeight + 4, 70);
					height = Math.Max(ancestor.Y + DeklarationScroller.ActualHeight + 4, 70);

					((Grid)DeklarationCanvas.FindName("DekGrid")).Height = height + 2;
					((System.Windows.Shapes.Rectangle)DeklarationCanvas.FindName("DekRect")).Height = height + 2;
				}
				else
				{
					Point ancestor = DeklarationScroller.TransformToAncestor(Deklaration_Canvas).Transform(new Point(0, 0));
					Deklaration_Canvas.Height = Math.Max(ancestor.Y + DeklarationScroller.ActualHeight + 4, 75);
					height = Math.Max(ancestor.Y + DeklarationScroller.ActualHeight + 4, 75);

					Deklaration_Canvas.Width = width + 8;
					// When the panel would run past the bottom of DeklarationCanvas, it is capped
					// at 80% of that height and the scroller is limited to fit. Example:
					// ActualHeight 1000 gives height 800, and with the scroller at Y 40 its
					// MaxHeight becomes 756.
					if (Deklaration_Canvas.TransformToAncestor(DeklarationCanvas).Transform(new Point(0, 0)).Y + Deklaration_Canvas.ActualHeight > DeklarationCanvas.ActualHeight)
					{
						Deklaration_Canvas.Height = DeklarationCanvas.ActualHeight * 0.8;
						height = DeklarationCanvas.ActualHeight * 0.8;

						DeklarationScroller.MaxHeight = height - ancestor.Y - 4;
					}

					((Grid)DeklarationCanvas.FindName("DekGrid")).Height = height + 2;
					((System.Windows.Shapes.Rectangle)DeklarationCanvas.FindName("DekRect")).Height = height + 2;

					// A width of 0 means no item was measured, so the widths set in XAML are kept.
					if (width != 0)
					{
						((Grid)DeklarationCanvas.FindName("DekGrid")).Width = width + 10;
					}

					if (width != 0)
					{
						((System.Windows.Shapes.Rectangle)DeklarationCanvas.FindName("DekRect")).Width = width + 10;
					}

					if (width != 0)
					{
						((System.Windows.Shapes.Line)DeklarationCanvas.FindName("Line1")).X2 = width + 8;
						((System.Windows.Shapes.Line)DeklarationCanvas.FindName("Line2")).X2 = width + 8;

						// Set Width if it is smaller (force)
						if (TreeView4.Width < width)
						{
							if (DeklarationScroller.ComputedVerticalScrollBarVisibility == Visibility.Visible)
							{
								// The tree views only grow here: to 16 less than the width while
								// the scrollbar shows, and to 4 more otherwise.
								TreeView4.Width = width - 16;
								TreeView5.Width = width - 16;
							}
							else
							{
								TreeView4.Width = width + 4;
								TreeView5.Width = width + 4;
							}
						}
					}
				}

				Deklaration_Canvas.UpdateLayout();
			}

			/*<summary>Contextmenu event</summary>*/
			private void ContextDekMenuInitialize(object sender, ContextMenuEventArgs e)
			{
				CreatePopupMenuOnDeklaration(sender as Button);
			}

			/*<summary>Gets the control for the warning</summary>*/
			private void GetWarningControl(object sender, RoutedEventArgs e)
			{
				Button current = sender as Button;

				if (current == null)
				{
					return;
				}

				TreeViewItem parent = null;

				// From sub element
				if (current.Content.GetType() != typeof(StackPanel))
				{
					// A button whose content is not a StackPanel is a sub item's go-to or dialog
					// button. Its parent StackPanel, then the sub item, then the message item lead
					// to the message button.
					parent = (TreeViewItem)((TreeViewItem)((StackPanel)current.Parent).Parent).Parent;
					GoToControl(GetButton(parent));
				}
				else
				{
					GoToControl(current);
				}
			}

			/*<summary>Goes to a control in a specific form</summary>*/
			public void GoToControl(Button button)
			{
				// -5 runs CreateBerakning(102) and shows the Skattereduktion dialog; unless it was
				// cancelled, it processes the dialog, recalculates and rebuilds the messages. -1
				// opens dialog 3, 1. Any other value is shown through ShowControl with the
				// message's MultNo.
				long controlNo = GetDeklarationElementObject(button).focusControlNo;
				
				if (controlNo == -5)
				{
					SkatteberakningMain.Skatteberakning.CreateBerakning(102);
					SkatteberakningDialogs.Skattereduktion current = new SkatteberakningDialogs.Skattereduktion(null);
					current.Initialize(false, 1);
					current.ShowDialog();
					if (!SkatteberakningDialogs.Skattereduktion.Cancel)
					{
						current.ProcessDialog();
						SkatteberakningMain.Skatteberakning.CreateBerakning(102);
						CreateDeklarationskontroll();
					}
				}
				else if (controlNo == -1)
				{
					WinSkattMain.Instance.ShowDialog(3, 1);
				}
				else
				{
					WinSkattMain.Instance.ShowControl(controlNo, GetDeklarationElementObject(button).multNo);
				}
			}

			/*<summary>Updates the collapse state of a element</summary>*/
			private void UpdateStatus(object sender, EventArgs e)
			{
				// Only messages with a sub item have an expansion state. It is written to every
				// DeklarationStatus entry that has the same index.
				TreeViewItem current = sender as TreeViewItem;

				if (current.Items.Count != 0)
				{
					Button button = GetButton(current);

					for (int i = 0; i < DeklarationStatus.Count; i++)
					{
						if (GetDeklarationElementObject(button).index == DeklarationStatus[i].index)
						{
							DeklarationStatus[i].isExpanded = current.IsExpanded;
						}
					}
				}
			}

			/*<summary>Calls updates the deklaration canvas if the elements actual height is changed</summary>*/
			private void Update_Element(object sender, EventArgs e)
			{
				// The panel is resized before the expansion state is stored, both on each
				// ActualHeight change.
				UpdateDeklarationCanvas();
				UpdateStatus(sender, e);
			}
			#endregion Deklarationskontroll
		}
}
