/*
 * Drives a worksheet that shows the return's forms as a WPF tree. Each TreeViewItem header is a
 * StackPanel whose first child is a Button tagged with an ElementObject, followed by finished,
 * print and message icons. PreProcessForm refreshes shared state (zoom, worksheet appearance,
 * warning messages, the depaer list) and decides which top tabs are visible. The tree helpers nest
 * rows under the form named by each form's link string, sort siblings, label them and attach
 * icons. Unlinking or deleting goes through RemoveLinkOfForm, which may ask the user and then
 * calls ResetValuesOnParentForm to clear what the child wrote into its parent and recalculate that
 * parent. Reset clears the static state.
 */
#region USINGS
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using CoreCommonTypes;
using CoreFileSerializer;
using CoreFormModel;
using CoreInfo;
using CoreMain;
using CoreSharedResources.Dialogs;
using CoreUtilities;
using CoreWarningManager;
using CommonWinSkattFunctions;
using WinSkattEventManager;
using WinSkattWarningManager;
#endregion

namespace Forms
{
	public partial class P_BILAGEHANTERARE : WinSkattGeneralFormWorksheet
	{

		#region CONSTANTS

		public const double YBetweenTwoFormElements1 = 33.0;
		public const double resizeYOffset = 25;
		public const double resizeYMinimum = 550;
		public const double scrollSpeed = 300;
		public const double scrollInterpolationPixels = 75;

		#endregion

		#region VARIABLE DECLARATIONS

		public Point StartupFirstElementOffset = new Point(2, 23); //Be carefull when editing this offset. It is very diverce AS WE ARE USING BOTH BOXCONTROL + WORKSHEETCONTROL!!!

		public Point OuterLineTranslate = new Point(45, 14);
		public Point InnerLineTranslate = new Point(36, 14);
		public DateTime deltaTimeHelper;

		/// <summary>
		/// Offset from the mouse to the dragged button's top-left corner, in Canvas coordinates,
		/// set by StartDrag. For a button at (40, 100) grabbed at (55, 110) it is (-15, -10), so
		/// adding it to any later mouse position gives the corner position for that same grab
		/// point.
		/// </summary>
		public Point StartDragMousePosition;
		/// <summary>
		/// PreProcessForm sets both coordinates to -1 each time the worksheet is prepared, as a
		/// start value before any mouse input arrives.
		/// </summary>
		public Point LastMousePosition;
		public Point LastMousePosition2;
		public Nullable<bool> ShowErrors;
		public Nullable<bool> ShowWarnings;
		public Nullable<bool> ShowTips;
		public Nullable<bool> ShowHidden;

		/// <summary>
		/// Set to true by StartDrag right after the grab offset and the dragged Button are stored.
		/// </summary>
		public bool Dragging;
		public bool NeedLineUpdate;
		public bool MainForm;
		/// <summary>
		/// SortByIndex sets this back to true on every call that gets a non-null parent.
		/// </summary>
		public bool CanDropToSort = true;
		public bool IsMultiple = true;

		public List<DragElement> DragElements = new List<DragElement>();
		public TreeViewItem LastValidDraggingElement;
		/// <summary>
		/// The Button that received the mouse-down in StartDrag; its position relative to the
		/// Canvas fixes StartDragMousePosition.
		/// </summary>
		public Button CurrentDragButton;
		public TreeViewItem LastClickedElement;

		/// <summary>
		/// Zoom slider value from before this worksheet applied its own saved zoom. SetupRegistry
		/// takes it and WriteToRegristry puts it back on the slider; until SetupRegistry runs it is
		/// 0.
		/// </summary>
		private double oldZoomValue;
		/// <summary>
		/// Entries from GetDepaer in the form first_second. PreProcessForm keeps only those whose
		/// display text occurs in column 9 of the Transaktioner table, and tab 1010 is shown only
		/// while any entry remains.
		/// </summary>
		public List<string> depaer;

		/// <summary>
		/// Warning-manager messages shared by all instances. PreProcessForm and SortObjects reload
		/// it right after ReInitialize, InitializeMessages draws one icon for each message whose
		/// form matches a row, and Reset clears it.
		/// </summary>
		public static List<WinSkattWarningManager.WinSkattWarningManager.FormMessage> MessageList = new List<WinSkattWarningManager.WinSkattWarningManager.FormMessage>();
		/// <summary>
		/// Per-message state kept in the same order as MessageList by SortObjects, written out
		/// through GetAsSaveList and read back through DeklarationObjects.FromSaveList; Reset
		/// clears it.
		/// </summary>
		public static List<DeklarationObjects> DeklarationStatus = new List<DeklarationObjects>();
		public static bool CanDeleteHistory = true;
		/// <summary>
		/// Shared icon templates. SetImages gives them their Sources and Reset replaces them with
		/// new empty Images, so SetImages has to run again after a Reset before any icon shows a
		/// picture. Rows copy only the Source, never the template Image itself.
		/// </summary>
		public static Image Default_Image_Hint = new Image();
		public static Image Default_Image_Warning = new Image();
		public static Image Default_Image_Finished = new Image();
		public static Image Default_Image_Print = new Image();
		public static Image Default_Image_Error = new Image();
		/// <summary>
		/// Appearance to restore when the pane closes; Reset returns it to CENTER, the default.
		/// </summary>
		public static MainCore.WorksheetAppearanceEnum oldWorksheetAppearance = MainCore.WorksheetAppearanceEnum.CENTER;
		#endregion

		#region CONSTRUCTOR
		/// <summary>
		/// Passes the page and multiple numbers straight to the base worksheet; all set-up happens
		/// later in PreProcessForm.
		/// </summary>
		public P_BILAGEHANTERARE(long pageNo, long multNo)
			: base(pageNo, multNo)
		{
		}
		#endregion

		#region FORM METHODS
		/// <summary>
		/// Prepares the worksheet: calls the base, applies the saved zoom and forces the pane's own
		/// appearance, reloads warning messages, prunes depaer to entries that occur in the
		/// transactions table, then shows or hides the tabs tagged 1005, 1010 and 1015. The tab
		/// loop reads depaer, so the pruning has to finish before it starts.
		/// </summary>
		public override int PreProcessForm()
		{
			base.PreProcessForm();

			//collect saved values in Registry if they exist
			SetupRegistry();

			//now since we initialize the pane and it has a different zoom value we need to store the old value
			StoreOldWorksheetAppearance();

			LastMousePosition.Y = -1.0;
			LastMousePosition.X = -1.0;

			WinSkattWarningManager.WinSkattWarningManager.Instance.ReInitialize(); //get the latest messages.

			MessageList = WinSkattWarningManager.WinSkattWarningManager.Instance.GetFormMessageList; //Get the latest messages.

			// Each entry is split on '_'. With a non-empty first part the display text is second +
			// space + first + '%', so "12_X" becomes "X 12%"; with an empty first part "_X"
			// becomes "X". An empty entry keeps an empty text. That text is searched for in column
			// 9 of every Transaktioner row, and entries with no match are dropped.
			depaer = WinSkattMainClass.WinSkattMain.Instance.GetDepaer();
			for (int i = 0; i < depaer.Count; i++)
			{
				string[] depaerVal = depaer[i].Split(new[] { '_' });
				string tempStr = string.Empty;
				if (depaer[i] != "")
				{
					if (depaerVal[0] != "")
					{
						tempStr = depaerVal[1] + " " + depaerVal[0] + "%";
					}
					else
					{
						tempStr = depaerVal[1];
					}
				}
				// The table is fetched again for every entry. When it is missing the whole list is
				// cleared, which also ends the loop because Count becomes 0 and tab 1010 is then
				// hidden.
				DataTable dataTable = TableModel.GetTable("Transaktioner");
				bool res = false;
				if (dataTable != null)
				{
					for (int j = 0; j < dataTable.Rows.Count; j++)
					{
						// The cell's ToString must equal the built text exactly, so the match is
						// case-sensitive and a DBNull cell compares as an empty string.
						if (dataTable.Rows[j][9].ToString() == tempStr)
						{
							res = true;
							break;
						}
					}
					if (!res)
					{
						// Stepping i back after RemoveAt makes the loop test the entry that moved
						// into this index instead of skipping it.
						depaer.RemoveAt(i);
						i--;
					}
				}
				else
				{
					depaer.Clear();
				}
			}

			// Tab 1010 below is hidden when this lookup of form 750, instance 1, returns null.
			Form tempForm6 = FormModel.GetForm(750, 1);

			//we need to hide tabs if noe blankettdependent data exists
			TabControl control = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem().Content as TabControl;
			// Each tab's Tag is parsed as a long, so every tab in this control needs a numeric
			// Tag; tabs tagged with numbers other than 1005, 1010 and 1015 keep whatever
			// visibility they had.
			foreach (TabItem tabItem in control.Items)
			{
				long value = long.Parse(tabItem.Tag.ToString());
				// Tab 1005 is shown only when at least one form in series 1 is one that
				// IncludeInTree keeps out of the tree; the search stops at the first such form.
				if (value == 1005)
				{
					bool hasFormsThatRequireNotice = false;
					for (int i = 0; i < FormModel.Formlist.Count; i++)
					{
						Form form = FormModel.Formlist[i] as Form;

						if ((int)ApplicationInfo.FormInfo.GetSerie(form.FormNo) == 1 && !IncludeInTree(form.FormNo))
						{
							hasFormsThatRequireNotice = true;
							break;
						}
					}

					if (hasFormsThatRequireNotice)
					{
						tabItem.Visibility = Visibility.Visible;
					}
					else
					{
						tabItem.Visibility = Visibility.Collapsed;
					}
				}

				if (value == 1010) //F och AB
				{
					// Shown only when depaer still has an entry after pruning and form 750 has
					// instance 1; either one missing collapses the tab.
					if (depaer.Count == 0 || tempForm6 == null)
					{
						tabItem.Visibility = Visibility.Collapsed;
					}
					else
					{
						tabItem.Visibility = Visibility.Visible;
					}
				}
				// Tab 1015 follows whether ForetagListFAAB has any entries: empty collapses it,
				// anything else shows it.
				if (value == 1015)
				{
					if (WinSkattMainClass.WinSkattMain.Instance.ForetagListFAAB.Count == 0)
					{
						tabItem.Visibility = Visibility.Collapsed;
					}
					else
					{
						tabItem.Visibility = Visibility.Visible;
					}
				}
			}

			return 0;//RunNextPreProcess := FALSE, need to be overridden, return 1 for RunNextPreProcess = TRUE.
		}
		/// <summary>
		/// Only forwards to the base and returns 0; no extra work is done after the form is
		/// processed.
		/// </summary>
		public override int PostProcessForm()
		{
			base.PostProcessForm();

			return 0;
		}
		/// <summary>
		/// Forwards the control number to the base and returns 0; this worksheet adds no handling
		/// of its own per control.
		/// </summary>
		public override int ProcessControl(long controlNo)
		{
			base.ProcessControl(controlNo);

			return 0;
		}
		#endregion

		#region CUSTOM METHODS
		/// <summary>
		/// Looks inside the main window's element named FORM, whose content is taken as a
		/// TabControl, and returns the first tab whose Name maps to worksheet number 1 through
		/// GetWorksheetNo. Returns null when no tab maps to it.
		/// </summary>
		public TabItem GetBilageTabItem()
		{
			var header = ((WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("FORM") as TabItem).Content as TabControl);

			foreach (TabItem tabItem in header.Items)
			{
				if (ApplicationInfo.FormInfo.GetWorksheetNo(tabItem.Name) == 1)
				{
					return tabItem;
				}
			}

			return null;
		}

		/// <summary>
		/// Clears every static this worksheet keeps: fresh empty icon Images, an empty MessageList
		/// and DeklarationStatus, and the saved appearance back to CENTER. It then calls the reset
		/// method of each of the four page classes in turn.
		/// </summary>
		public static void Reset()
		{
			P_BILAGEHANTERARE.Default_Image_Hint = new Image();
			P_BILAGEHANTERARE.Default_Image_Warning = new Image();
			P_BILAGEHANTERARE.Default_Image_Finished = new Image();
			P_BILAGEHANTERARE.Default_Image_Print = new Image();
			P_BILAGEHANTERARE.Default_Image_Error = new Image();

			P_BILAGEHANTERARE.MessageList.Clear();

			P_BILAGEHANTERARE.oldWorksheetAppearance = MainCore.WorksheetAppearanceEnum.CENTER;

			P_BILAGEHANTERARE.DeklarationStatus.Clear();

			P_BILAGEHANTERARE_1.ResetPage1();
			P_BILAGEHANTERARE_2.ResetPage2();
			P_BILAGEHANTERARE_3.ResetPage3();
			P_BILAGEHANTERARE_4.ResetPage4();
		}

		/// <summary>
		/// Loads five icons from application resources through pack URIs into the shared template
		/// Images. InitializeMessages later copies their Sources into each row's own Image, so the
		/// templates themselves never appear in the tree.
		/// </summary>
		public void SetImages()
		{
			string absoluteUriError = "pack://application:,,,/Resources/Images/fel_64.png";
			ImageSource myBrushSourceError = new ImageSourceConverter().ConvertFromString(absoluteUriError) as ImageSource;
			P_BILAGEHANTERARE.Default_Image_Error.Source = myBrushSourceError;

			string absoluteUriWarning = "pack://application:,,,/Resources/Images/varning_64.png";
			ImageSource myBrushSourceWarning = new ImageSourceConverter().ConvertFromString(absoluteUriWarning) as ImageSource;
			P_BILAGEHANTERARE.Default_Image_Warning.Source = myBrushSourceWarning;

			string absoluteUriHint = "pack://application:,,,/Resources/Images/tips_64.png";
			ImageSource myBrushSourceHint = new ImageSourceConverter().ConvertFromString(absoluteUriHint) as ImageSource;
			P_BILAGEHANTERARE.Default_Image_Hint.Source = myBrushSourceHint;

			string absoluteUriFinished = "pack://application:,,,/Resources/Images/klar_64.png";
			ImageSource myBrushSourceFinished = new ImageSourceConverter().ConvertFromString(absoluteUriFinished) as ImageSource;
			P_BILAGEHANTERARE.Default_Image_Finished.Source = myBrushSourceFinished;

			string absoluteUriPrint = "pack://application:,,,/Resources/Images/print64.png";
			ImageSource myBrushSourcePrint = new ImageSourceConverter().ConvertFromString(absoluteUriPrint) as ImageSource;
			P_BILAGEHANTERARE.Default_Image_Print.Source = myBrushSourcePrint;
		}

		/// <summary>
		/// Builds a caption from the visual form name and the instance's position among the form's
		/// instances, counting along GetFirstMultNo and GetNextMultNo until the form's MultNo is
		/// reached. With instances 1, 3 and 7, the one with MultNo 7 is third and gets "Name - 3",
		/// while the first instance gets the bare name. A MultNo not in the sequence counts every
		/// instance.
		/// </summary>
		public string GetText(Form form)
		{
			string text = ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(form.FormNo));
			long multNoCounter = 0;
			for (long multNo = FormModel.GetFirstMultNo(form.FormNo); multNo != 0; multNo = FormModel.GetNextMultNo(form.FormNo, multNo))
			{
				multNoCounter++;
				if (multNo == form.MultNo)
				{
					break;
				}
			}

			text = multNoCounter == 1 ? text : text + " - " + multNoCounter;

			return text;
		}

		/// <summary>
		/// Returns false for a fixed set of form numbers. SortFormsByFormManagerOrder puts those
		/// forms after all others instead of into the linked or unlinked groups.
		/// </summary>
		public static bool IncludeInFormManager(long formNo)
		{
			if (formNo == 103 || formNo == 226 || formNo == 211 || formNo == 759 || formNo == 846 || formNo == 770 || formNo == 780 || formNo == 784 || formNo == 840 || formNo == 384 || formNo == 385)
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// Returns false for a fixed set of form numbers that are kept out of the tree;
		/// PreProcessForm shows tab 1005 when any form in series 1 is among them.
		/// </summary>
		public static bool IncludeInTree(long formNo)
		{
			if (formNo == 335 || formNo == 337 || formNo == 338 || formNo == 339 || formNo == 350 || formNo == 380 || formNo == 387 || formNo == 400 || formNo == 409 || formNo == 410 || formNo == 411 || formNo == 412 || formNo == 414 || formNo == 415 || formNo == 416 || formNo == 417 || formNo == 420 || formNo == 421 || formNo == 422 || formNo == 423 || formNo == 424 || formNo == 426 || formNo == 427 || formNo == 429 || formNo == 430 || formNo == 435 || formNo == 440 || formNo == 450 || formNo == 661)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns a row's Button, the first child of its StackPanel header. The type test is
		/// exact, so anything other than a TreeViewItem, a subclass included, throws
		/// NotSupportedException.
		/// </summary>
		public static Button GetButton(object element)
		{
			if (element.GetType() == typeof(TreeViewItem))
			{
				StackPanel stackPanel = (element as TreeViewItem).Header as StackPanel;
				return stackPanel.Children[0] as Button;
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// Reads the ElementObject stored in a row Button's Tag. A non-Button throws
		/// NotSupportedException, and a Tag of another type fails the cast.
		/// </summary>
		public static ElementObject GetElementObject(object element)
		{
			if (element.GetType() == typeof(Button))
			{
				Button buttonElement = element as Button;
				return (ElementObject)buttonElement.Tag;
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// Walks from a row Button up through its StackPanel to the owning TreeViewItem, the
		/// reverse of GetButton. It expects the Button's Parent to be a StackPanel.
		/// </summary>
		public static TreeViewItem GetTreeViewItem(object element)
		{
			if (element.GetType() == typeof(Button))
			{
				Button buttonElement = element as Button;
				StackPanel stackPanel = buttonElement.Parent as StackPanel;
				return stackPanel.Parent as TreeViewItem;
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// Reads Is_Selected from the row's ElementObject by way of GetButton and GetElementObject,
		/// so it fails the same way they do for a row of another shape.
		/// </summary>
		public static bool GetElementIsSelected(TreeViewItem element)
		{
			Button button = P_BILAGEHANTERARE.GetButton(element);
			ElementObject elementObject = P_BILAGEHANTERARE.GetElementObject(button);
			return elementObject.Is_Selected;
		}

		/// <summary>
		/// Reads a display name from the first page of the given instance, from a field chosen by
		/// form number, and returns it with a leading space in double quotes so it can be appended
		/// to a caption: text ABC becomes  "ABC". Unlisted form numbers and empty text both give an
		/// empty string. It reads from the passed model rather than from instance state.
		/// </summary>
		public static string GetNameFromForm(long formNo, long multNo, FormModel model)
		{
			string returnValue = "";
			// Only the first page is read, so each listed field number refers to a field on that
			// page.
			Form tempForm = model.GetForm(formNo, multNo);
			CoreFormModel.Page tempPage = tempForm.GetPage(tempForm.GetFirstPageNo());

			switch (formNo)
			{
				case 500:
				case 501:
				case 525:
				case 526:
				case 585:
					{
						returnValue = tempPage.GetField(2).GetCurrent().Text;
					}
					break;
				case 115:
				case 180:
				case 196:
				case 197:
				case 200:
				case 206:
				case 225:
				case 540:
				case 542:
				case 620:
				case 647:
					{
						returnValue = tempPage.GetField(3).GetCurrent().Text;
					}
					break;
				case 207:
				case 270:
				case 272:
				case 335:
				case 555:
				case 590:
					{
						returnValue = tempPage.GetField(4).GetCurrent().Text;
					}
					break;
				case 205:
					{
						returnValue = tempPage.GetField(5).GetCurrent().Text;
					}
					break;
				case 195:
					{
						returnValue = tempPage.GetField(6).GetCurrent().Text;
					}
					break;
				case 330:
				case 505:
				case 510:
				case 515:
					{
						returnValue = tempPage.GetField(8).GetCurrent().Text;
					}
					break;
				case 420:
				case 421:
				case 423:
				case 424:
				case 426:
				case 427:
					{
						returnValue = tempPage.GetField(10).GetCurrent().Text;
					}
					break;
				case 430:
				case 440:
					{
						returnValue = tempPage.GetField(16).GetCurrent().Text;
					}
					break;
				case 245:
					{
						returnValue = tempPage.GetField(20).GetCurrent().Text;
					}
					break;
				case 187:
				case 188:
				case 354:
					{
						returnValue = tempPage.GetField(22).GetCurrent().Text;
					}
					break;
				case 228:
					{
						returnValue = tempPage.GetField(180).GetCurrent().Text;
					}
					break;
			}

			if (returnValue.Length == 0)
			{
				return "";
			}
			else
			{
				return " \"" + returnValue + "\"";
			}
		}

		/// <summary>
		/// Moves each direct child of item that carries a link beneath the row named by that link,
		/// searched up to four levels below item. A child whose link names no row there has all its
		/// links removed instead. A null item is ignored.
		/// </summary>
		public void UpdateConnections(TreeViewItem item)
		{
			if (item == null)
			{
				return;
			}

			TreeViewItem treeViewToMove = null;
			for (int i = 0; i < item.Items.Count; i++)
			{
				TreeViewItem treeItem = item.Items[i] as TreeViewItem;
				StackPanel stackPanel = treeItem.Header as StackPanel;
				Form form = ((ElementObject)(stackPanel.Children[0] as Button).Tag).Form;

				// Links have the form formNo-EnclNoInternal, as split in FindElementByLink.
				if (form.Link.Length != 0)
				{
					//we want to move this according to its link forming a Tree Structure
					treeViewToMove = FindElementByLink(form.Link, item);
					if (treeViewToMove != null)
					{
						RemoveElement(treeItem); //this means remove it from its current parent
						treeViewToMove.Items.Insert(0, treeItem); //insert at index zero. possible improvements would be where there are multiple elements with same link..
						// The child has left this list, so i is stepped back to test the element
						// that moved into its place.
						i--;
					}
					else
					{
						//our link is incorrect, most likely this is because the link was broken before this "Forms link to forms and not to objects" et cetra...
						((ElementObject)(stackPanel.Children[0] as Button).Tag).Form.RemoveAllLinks();
					}
				}
			}

		}

		/// <summary>
		/// Orders each sibling list, at every depth, by the worksheet index of its form number, and
		/// instances of the same form number by MultNo; two instances of one form with MultNo 2 and
		/// 1 come out as 1, 2.
		/// </summary>
		public void SortByIndex(TreeViewItem parent) //we want siblings to be sorted after their form ID
		{
			if (parent == null)
			{
				return;
			}

			CanDropToSort = true;

			List<TreeViewItem> tempList = new List<TreeViewItem>();
			for (int j = 0; j < parent.Items.Count; j++)
			{
				tempList.Add(parent.Items[j] as TreeViewItem);
			}

			// Different form numbers with the same worksheet index compare equal, and List.Sort is
			// not stable, so their relative order may differ between calls.
			tempList.Sort(delegate (TreeViewItem object1, TreeViewItem object2)
			{
				Form form1 = ((ElementObject)((Button)(object1.Header as StackPanel).Children[0]).Tag).Form;
				Form form2 = ((ElementObject)((Button)(object2.Header as StackPanel).Children[0]).Tag).Form;

				if (form1.FormNo == form2.FormNo)
				{
					return form1.MultNo.CompareTo(form2.MultNo);
				}

				return ApplicationInfo.FormInfo.GetWorksheetIndex(form1.FormNo).CompareTo(ApplicationInfo.FormInfo.GetWorksheetIndex(form2.FormNo));
			});

			// Items are cleared and added back in sorted order, and Refresh makes the view pick up
			// the new order.
			parent.Items.Clear();
			for (int j = 0; j < tempList.Count; j++)
			{
				parent.Items.Add(tempList[j]);
			}

			parent.Items.Refresh();

			// Recursion runs after this level's list is rebuilt, so every depth ends up sorted.
			for (int i = 0; i < parent.Items.Count; i++)
			{
				TreeViewItem item = (TreeViewItem)parent.Items[i];
				SortByIndex(item);
			}
		}

		/// <summary>
		/// Rebuilds the icons after a row's Button: every header child after the Button is removed,
		/// then a finished icon, a print icon and one icon per matching message are appended in
		/// that order. Finished and print icons ignore the mouse; message icons show a screen tip
		/// and call ShowControl for the message's control when clicked.
		/// </summary>
		public void InitializeMessages(Button button)
		{
			int counter = 1;
			// Index 0 of the header is the Button itself, so removing at index 1 until one child
			// remains clears only the icons from an earlier call.
			while ((button.Parent as StackPanel).Children.Count > 1)
			{
				(button.Parent as StackPanel).Children.RemoveAt(1);
				counter++;
			}

			// Added when the form's Finished flag is true.
			if (GetElementObject(button).Form.Finished == true)
			{
				Image imageFinished = new Image();
				imageFinished.Source = P_BILAGEHANTERARE.Default_Image_Finished.Source;
				imageFinished.Margin = new Thickness(10, 0, 0, 0);
				imageFinished.Width = 20;
				imageFinished.Height = 20;
				imageFinished.Cursor = Cursors.Hand;
				imageFinished.Tag = "Finished";
				imageFinished.Focusable = false;
				// Neither focusable nor hit-testable, so these icons never take clicks or focus
				// from the row.
				imageFinished.IsHitTestVisible = false;
				(button.Parent as StackPanel).Children.Add(imageFinished);
			}

			// Added when GetPrintForm, looked up by FormNo and EnclNoInternal, marks the form for
			// printing.
			if (WinSkattMainClass.WinSkattMain.Instance.GetPrintForm(GetElementObject(button).Form.FormNo, GetElementObject(button).Form.EnclNoInternal))
			{
				Image imagePrint = new Image();
				imagePrint.Margin = new Thickness(10, 0, 0, 0);
				imagePrint.Source = P_BILAGEHANTERARE.Default_Image_Print.Source;
				imagePrint.Width = 20;
				imagePrint.Height = 20;
				imagePrint.Cursor = Cursors.Hand;
				imagePrint.Tag = "Print";
				imagePrint.Focusable = false;
				imagePrint.IsHitTestVisible = false;
				(button.Parent as StackPanel).Children.Add(imagePrint);
			}

			// Messages without a form are skipped; the rest are matched to this row's form with
			// ==.
			for (int i = 0; i < P_BILAGEHANTERARE.MessageList.Count; i++)
			{
				if (P_BILAGEHANTERARE.MessageList[i].form != null)
				{
					if (MessageList[i].form == GetElementObject(button).Form)
					{
						string label = "";
						Image image = new Image();
						// The message type picks the template and label prefix: Varning, Tips or
						// Fel. Any other type leaves a new empty Image and no prefix, so that icon
						// has no picture.
						if (P_BILAGEHANTERARE.MessageList[i].type == "Varning")
						{
							image = P_BILAGEHANTERARE.Default_Image_Warning;
							label = "Varning: ";
						}
						else if (P_BILAGEHANTERARE.MessageList[i].type == "Tips")
						{
							image = P_BILAGEHANTERARE.Default_Image_Hint;
							label = "Tips: ";
						}
						else if (P_BILAGEHANTERARE.MessageList[i].type == "Fel")
						{
							image = P_BILAGEHANTERARE.Default_Image_Error;
							label = "Fel: ";
						}
						// A fresh Image is built for every icon because a WPF element can have
						// only one parent, so a shared template cannot be placed in more than one
						// row.
						Image tempImage = new Image();
						tempImage.HorizontalAlignment = image.HorizontalAlignment;
						tempImage.VerticalAlignment = image.VerticalAlignment;
						tempImage.Margin = new Thickness(10, 0, 0, 0);
						tempImage.Source = image.Source;
						tempImage.Width = 20;
						tempImage.Height = 20;
						tempImage.Cursor = Cursors.Hand;

						ActiproSoftware.Windows.Controls.Ribbon.Controls.ScreenTip screenTip = new ActiproSoftware.Windows.Controls.Ribbon.Controls.ScreenTip();
						screenTip.Header = label + P_BILAGEHANTERARE.MessageList[i].message;
						screenTip.Description = P_BILAGEHANTERARE.MessageList[i].description;
						screenTip.Width = screenTip.Width * 1.75;

						tempImage.ToolTip = screenTip;
						ToolTipService.SetShowDuration(tempImage, 3600000); //milliseconds, one hour
						// The message is kept in Tag so WarningTip_MouseLeftButtonDown can tell
						// which control and instance to show.
						tempImage.Tag = MessageList[i];
						tempImage.MouseLeftButtonDown += WarningTip_MouseLeftButtonDown;

						(button.Parent as StackPanel).Children.Add(tempImage);
					}
				}
			}

		}

		/// <summary>
		/// Calls InitializeMessages for every row below parent, depth first; parent's own row is
		/// not redrawn.
		/// </summary>
		public void UpdateMessages(TreeViewItem parent)
		{
			for (int i = 0; i < parent.Items.Count; i++)
			{
				TreeViewItem item = (TreeViewItem)parent.Items[i];
				InitializeMessages(P_BILAGEHANTERARE.GetButton(item));
				if (item.Items.Count > 0)
				{
					UpdateMessages(item);
				}
			}
		}

		/// <summary>
		/// Collects a FormTree_Object for each form in series 1, carrying its number, finished
		/// flag, link, instance, both enclosure numbers and print mark, and returns the list typed
		/// as object.
		/// </summary>
		public object GetCurrentForms()
		{
			List<FormTree_Object> Forms = new List<FormTree_Object>();

			for (int i = 0; i < FormModel.Formlist.Count; i++)
			{
				Form form = FormModel.Formlist[i] as Form;

				if ((int)ApplicationInfo.FormInfo.GetSerie(form.FormNo) == 1)
				{
					Forms.Add(new FormTree_Object(form.FormNo, form.Finished, form.Link, form.MultNo, form.EnclNoInternal, form.EnclNoExternal, WinSkattMainClass.WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal)));
				}
			}

			return Forms;
		}

		/// <summary>
		/// Recomputes caption and width of every row below treeView, depth first, through
		/// UpdateElementText; treeView's own row is left alone.
		/// </summary>
		public void UpdateText(TreeViewItem treeView)
		{
			for (int i = 0; i < treeView.Items.Count; i++)
			{
				TreeViewItem item = (TreeViewItem)treeView.Items[i];
				UpdateElementText(item);
				if (item.Items.Count > 0)
				{
					UpdateText(item);
				}
			}
		}

		/// <summary>
		/// Writes the caption into the TextBlock that is the first child of the Button's content
		/// StackPanel, then measures it and resizes the row. The instance number is counted the
		/// same way as in GetText and GetNameFromForm's quoted name is appended, giving for example
		/// Name - 2 "ABC".
		/// </summary>
		public void UpdateElementText(TreeViewItem element)
		{
			Form form = GetElementObject(GetButton(element)).Form;
			string text = ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(GetElementObject(GetButton(element)).Form.FormNo));

			long multNoCounter = 0;
			for (long multNo = FormModel.GetFirstMultNo(form.FormNo); multNo != 0; multNo = FormModel.GetNextMultNo(form.FormNo, multNo))
			{
				multNoCounter++;
				if (multNo == form.MultNo)
				{
					break;
				}
			}

			text = multNoCounter == 1 ? text : text + " - " + multNoCounter;

			string tempString = text + GetNameFromForm(form.FormNo, form.MultNo, this.FormModel);

			((GetButton(element).Content as StackPanel).Children[0] as TextBlock).Text = tempString;

			Canvas.UpdateLayout();
			double length = MeasureString(tempString, ((GetButton(element).Content as StackPanel).Children[0] as TextBlock));
			UpdateElementWidth(element, length);
		}

		/// <summary>
		/// Sizes a row only when its Button content has exactly two children, the caption TextBlock
		/// and a CheckBox. Captions narrower than 160 get a fixed 200-wide panel with the CheckBox
		/// pushed right by its left margin; wider ones let the panel size itself and give the
		/// CheckBox a right margin of 8. The CheckBox then shows whether the form's control 950
		/// holds 1.
		/// </summary>
		public void UpdateElementWidth(TreeViewItem element, double length)
		{
			StackPanel stackPanel = GetButton(element).Content as StackPanel;
			if (stackPanel.Children.Count == 2)
			{
				Form form = GetElementObject(GetButton(element)).Form;

				CheckBox checkBox = (stackPanel.Children[1] as CheckBox);

				if (length < 160) //maximum length of a single row in a treeview element
				{
					(GetButton(element).Content as StackPanel).Width = 200;
					// For a caption 100 wide the left margin is 200 - 100 - 66 = 34.
					checkBox.Margin = new Thickness(200 - length - 66, 6, 0, 0);
				}
				else
				{

					(GetButton(element).Content as StackPanel).Width = double.NaN;
					checkBox.Margin = new Thickness(0, 6, 8, 0);
				}

				// Form 102 reads control 103000950 instead of the one MakeControlNo would build
				// from 102000 and 950.
				if (form.FormNo == 102)
				{
					checkBox.IsChecked = (this.GetField(103000950, form.MultNo) == 1);
				}
				else
				{
					checkBox.IsChecked = (GetField(CoreMainForm.MainForm.MakeControlNo(form.FormNo * 1000, 950), form.MultNo) == 1);
				}
			}
		}

		/// <summary>
		/// Measures the text's width with the TextBlock's font family, style, weight, stretch and
		/// size in the current UI culture, so the TextBlock need not be laid out first.
		/// </summary>
		public static double MeasureString(string candidate, TextBlock textblock)
		{
			var formattedText = new FormattedText(candidate, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(textblock.FontFamily, textblock.FontStyle, textblock.FontWeight, textblock.FontStretch), textblock.FontSize, Brushes.Black);
			return formattedText.Width;
		}

		/// <summary>
		/// Sets lastElement to parent's first child; with no children lastElement is left as passed
		/// in.
		/// </summary>
		public void GetFirstElementOfParent(TreeViewItem parent, ref TreeViewItem lastElement)
		{
			for (int i = 0; i < parent.Items.Count; i++)
			{
				TreeViewItem item = (TreeViewItem)parent.Items[i];
				lastElement = item;
				break;
			}
		}

		/// <summary>
		/// Leaves lastElement at the last row reached in a depth-first walk below parent, which is
		/// the deepest row along the last branch. With no children lastElement is left as passed
		/// in.
		/// </summary>
		public void GetLastElementOfParent(TreeViewItem parent, ref TreeViewItem lastElement)
		{
			for (int i = 0; i < parent.Items.Count; i++)
			{
				TreeViewItem item = (TreeViewItem)parent.Items[i];
				lastElement = item;

				for (int j = 0; j < item.Items.Count; j++)
				{
					GetLastElementOfParent(item, ref lastElement);
				}
			}
		}


		/// <summary>
		/// Returns true as soon as a form in series 1 that GetPrintForm marks for printing is found
		/// among the rows below treeViewItem, looking at most four levels down. Items that are not
		/// TreeViewItems are skipped, and false means none was found.
		/// </summary>
		public bool CheckIfMarkedToPrint(TreeViewItem treeViewItem)
		{
			for (int i = 0; i < treeViewItem.Items.Count; i++)
			{
				TreeViewItem element = treeViewItem.Items[i] as TreeViewItem;
				if (element != null)
				{
					Form form = P_BILAGEHANTERARE.GetElementObject(P_BILAGEHANTERARE.GetButton(element)).Form;
					if ((int)ApplicationInfo.FormInfo.GetSerie(form.FormNo) == 1 && WinSkattMainClass.WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal))
					{
						return true;
					}

					for (int j = 0; j < element.Items.Count; j++)
					{
						TreeViewItem element2ndLvl = element.Items[j] as TreeViewItem;
						if (element2ndLvl != null)
						{
							form = P_BILAGEHANTERARE.GetElementObject(P_BILAGEHANTERARE.GetButton(element2ndLvl)).Form;

							if ((int)ApplicationInfo.FormInfo.GetSerie(form.FormNo) == 1 && WinSkattMainClass.WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal))
							{
								return true;
							}

							for (int k = 0; k < element2ndLvl.Items.Count; k++)
							{
								TreeViewItem element3rdLvl = element2ndLvl.Items[k] as TreeViewItem;
								if (element3rdLvl != null)
								{
									form = P_BILAGEHANTERARE.GetElementObject(P_BILAGEHANTERARE.GetButton(element3rdLvl)).Form;

									if ((int)ApplicationInfo.FormInfo.GetSerie(form.FormNo) == 1 && WinSkattMainClass.WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal))
									{
										return true;
									}

									for (int m = 0; m < element3rdLvl.Items.Count; m++)
									{
										TreeViewItem element4thLvl = element3rdLvl.Items[m] as TreeViewItem;
										if (element4thLvl != null)
										{
											form = P_BILAGEHANTERARE.GetElementObject(P_BILAGEHANTERARE.GetButton(element4thLvl)).Form;

											if ((int)ApplicationInfo.FormInfo.GetSerie(form.FormNo) == 1 && WinSkattMainClass.WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal))
											{
												return true;
											}
										}
									}
								}
							}

						}
					}
				}

			}

			return false;
		}

		/// <summary>
		/// Appends, depth first, the forms in series 1 below treeViewItem: all of them when
		/// getAllForms is true, otherwise only those marked for printing. Children are visited
		/// whether or not their own parent's form was added, and tmpForms is not cleared first.
		/// </summary>
		public static void GetTreeViewFormsToPrint(TreeViewItem treeViewItem, ref List<Form> tmpForms, bool getAllForms)
		{
			for (int i = 0; i < treeViewItem.Items.Count; i++)
			{
				TreeViewItem element = treeViewItem.Items[i] as TreeViewItem;
				if (element != null)
				{
					Form form = P_BILAGEHANTERARE.GetElementObject(P_BILAGEHANTERARE.GetButton(element)).Form;
					if ((int)ApplicationInfo.FormInfo.GetSerie(form.FormNo) == 1)
					{
						if (getAllForms)
						{
							tmpForms.Add(form);
						}
						else if (WinSkattMainClass.WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal))
						{
							tmpForms.Add(form);
						}
					}
					if (element.Items.Count > 0) //we have children!
					{
						P_BILAGEHANTERARE.GetTreeViewFormsToPrint(element, ref tmpForms, getAllForms); //recursive step 
					}
				}
			}

			// This pass runs at the end of every recursive call and scans the whole list built so
			// far. It replaces the first 102 or 205 it finds, whichever comes first, and then
			// stops, so each call swaps at most one form.
			for (int i = 0; i < tmpForms.Count; i++)
			{
				if (tmpForms[i].FormNo == 102) //this means that we have 102 and we need to put 103 infront since it has calculated values//
				{
					// Creates instance 1 of form 103 and runs a temporary worksheet for it through
					// pre- and post-processing before cleaning it up; the new form then takes
					// 102's place at the same index.
					Form tempForm = WinSkattMainClass.WinSkattMain.Instance.CreateForm(103, 1);

					WinSkattFormWorksheet tempWorksheet6 = WinSkattFormWorksheet.SetupTemporary(new WinSkattFormWorksheet(103000, 1));

					tempWorksheet6.PreProcessForm();
					tempWorksheet6.PostProcessForm();
					WinSkattFormWorksheet.CleanTemporary(tempWorksheet6);

					tmpForms.RemoveAt(i);
					tmpForms.Insert(i, tempForm);

					break;
				}
				else if (tmpForms[i].FormNo == 205)
				{
					// Form 205 is replaced by a new form 211 with the same MultNo, after only
					// PreProcessForm on a temporary worksheet at 211's first page.
					Form tempForm = WinSkattMainClass.WinSkattMain.Instance.CreateForm(211, tmpForms[i].MultNo);

					WinSkattFormWorksheet tempWorksheet7 = WinSkattFormWorksheet.SetupTemporary(new WinSkattFormWorksheet(tempForm.GetFirstPageNo(), tempForm.MultNo));

					tempWorksheet7.PreProcessForm();

					WinSkattFormWorksheet.CleanTemporary(tempWorksheet7);

					tmpForms.RemoveAt(i);
					tmpForms.Insert(i, tempForm);

					break;
				}
			}
		}

		/// <summary>
		/// Climbs from item while its parent TreeViewItem is a form row and returns the topmost
		/// form row. A parent counts as a form row when its Header is a Button tagged with an
		/// ElementObject, or a StackPanel whose first child is such a Button, so both header
		/// layouts are accepted. An item with no Parent is returned unchanged.
		/// </summary>
		public static TreeViewItem GetFirstParentOfItem(TreeViewItem item)
		{
			while (true)
			{
				if (item.Parent == null)
				{
					return item;
				}
				else
				{
					Button buttonElement = (item.Parent as TreeViewItem).Header as Button;
					StackPanel stackPanelElement = (item.Parent as TreeViewItem).Header as StackPanel;

					if ((buttonElement != null && buttonElement.Tag != null && buttonElement.Tag.GetType() == typeof(ElementObject)) || (stackPanelElement != null && (stackPanelElement.Children[0] as Button).Tag is ElementObject))
					{
						item = (item.Parent as TreeViewItem);
					}
					else
					{
						return item;
					}
				}
			}
		}

		/// <summary>
		/// Follows expanded rows: when parent is expanded, each expanded child is stored in
		/// lastElement in turn and searched the same way. Collapsed children are never stored, and
		/// when parent is collapsed lastElement keeps the value passed in.
		/// </summary>
		public static void GetLastVisibleElementOfParent(TreeViewItem parent, ref TreeViewItem lastElement)
		{
			if (parent.IsExpanded)
			{
				for (int i = 0; i < parent.Items.Count; i++)
				{
					TreeViewItem item = (TreeViewItem)parent.Items[i];
					if (item.IsExpanded)
					{
						lastElement = item;

						for (int j = 0; j < item.Items.Count; j++)
						{
							GetLastVisibleElementOfParent(item, ref lastElement);
						}
					}
				}
			}
		}

		/// <summary>
		/// Lists the form numbers that the form numbered child may link to, given the main form
		/// number mainForm. Form 102 has its own table. For any other main form, the period chooses
		/// between paired numbers, the tables for 182/135, 190/214 and 140/217 are picked by
		/// mainForm, and a last table covers every other main form. An unknown child gives an empty
		/// list.
		/// </summary>
		public static ArrayList GetFatherFormNo(long mainForm, long child)
		{
			// Entries are boxed as long, which GetAvalibleFormsToConnectTo depends on when it
			// casts them back with (long); a boxed int added here would make that cast throw
			// InvalidCastException.
			ArrayList returnList = new ArrayList();
			bool isP4 = false;

			switch (mainForm)
			{
				// Table used when the main form is 102; it does not look at the period.
				case 102:
					{
						switch (child)
						{
							case 110:
							case 115:
							case 120:
							case 180:
							case 184:
							case 187:
							case 195:
							case 196:
							case 198:
							case 199:
							case 207:
							case 220:
							case 222:
							case 225:
							case 227:
							case 235:
							case 240:
							case 245:
							case 249:
							case 265:
							case 266:
							case 386:
							case 535:
							case 560:
							case 565:
							case 570:
							case 575:
							case 589:
							case 591:
							case 595:
							case 970:
								returnList.Add(102L);
								break;
							case 185:
							case 188:
							case 223:
								returnList.Add(187L);
								break;
							case 330:
							case 500:
							case 505:
							case 510:
							case 515:
							case 525:
							case 526:
							case 527:
							case 647:
								returnList.Add(187L);
								returnList.Add(188L);
								break;
							case 228:
							case 270:
							case 546:
								returnList.Add(225L);
								break;
							case 210:
								returnList.Add(102L);
								returnList.Add(196L);
								break;
							case 242:
								returnList.Add(187L);
								returnList.Add(196L);
								returnList.Add(188L);
								break;
							case 272:
								returnList.Add(270L);
								break;
							case 414:
								returnList.Add(410L);
								returnList.Add(412L);
								break;
							case 585:
								returnList.Add(185L);
								break;
							case 590:
								returnList.Add(185L);
								returnList.Add(585L);
								break;
							case 613:
								returnList.Add(265L);
								returnList.Add(266L);
								break;
							case 620:
								returnList.Add(205L);
								break;
							case 650:
							case 730:
								returnList.Add(187L);
								returnList.Add(196L);
								break;
							case 661:
								returnList.Add(410L);
								break;
							case 181:
								returnList.Add(180L);
								returnList.Add(195L);
								returnList.Add(115L);
								returnList.Add(245L);
								break;
							case 205:
								returnList.Add(102L);
								returnList.Add(227L);
								break;
							case 206:
								returnList.Add(227L);
								returnList.Add(102L);
								returnList.Add(225L);
								break;
						}

						break;
					}
				default:
					{
						// True only when Period is exactly P4; it selects the first number of each
						// pair below, such as 182 rather than 135.
						isP4 = WinSkattMainClass.WinSkattMain.Instance.Period == "P4";

						if (mainForm == 182 || mainForm == 135) //K4 normal eller K4 VS
						{
							switch (child)
							{
								case 137:
								case 186:
								case 195:
								case 210:
								case 216:
								case 222:
								case 386:
								case 500:
								case 505:
								case 530:
								case 560:
								case 565:
								case 570:
								case 575:
								case 595:
								case 604:
									// With mainForm 135 and child 500, the result is [182] when
									// the period is P4 and [135] otherwise.
									returnList.Add(isP4 ? 182L : 135L);
									break;
								case 115:
								case 136:
								case 183:
								case 189:
								case 197:
								case 223:
								case 241:
								case 245:
								case 330:
								case 510:
								case 515:
								case 525:
								case 545:
								case 830:
									returnList.Add(isP4 ? 216L : 137L);
									break;
								case 181:
									returnList.Add(245L);
									break;
								case 242:
									returnList.Add(216L);
									returnList.Add(241L);
									break;
								case 250:
									returnList.Add(137L);
									returnList.Add(197L);
									break;
								case 546:
									returnList.Add(isP4 ? 216L : 137L);
									returnList.Add(545L);
									break;
								case 547:
									returnList.Add(545L);
									break;
								case 548:
									returnList.Add(isP4 ? 241L : 197L);
									break;
							}
						}
						else if (mainForm == 190 || mainForm == 214)
						{
							// Table used when mainForm is 190 or 214.
							switch (child)
							{
								case 120:
								case 180:
								case 186:
								case 195:
								case 202:
								case 203:
								case 204:
								case 210:
								case 212:
								case 213:
								case 215:
								case 222:
								case 225:
								case 386:
								case 500:
								case 560:
								case 565:
								case 570:
								case 575:
								case 595:
								case 730:
								case 970:
									returnList.Add(isP4 ? 214L : 190L);
									break;
								case 189:
								case 191:
								case 194:
								case 223:
								case 330:
								case 510:
								case 515:
								case 525:
									returnList.Add(isP4 ? 212L : 202L);
									break;
								case 197:
								case 198:
								case 241:
								case 265:
								case 545:
									returnList.Add(isP4 ? 213L : 203L);
									break;
								// Two candidates come back in a fixed order, 213 then 212 for P4,
								// otherwise 203 then 202; GetAvalibleFormsToConnectTo lists their
								// instances in that same order.
								case 115:
								case 245:
									if (isP4)
									{
										returnList.Add(213L);
										returnList.Add(212L);
									}
									else
									{
										returnList.Add(203L);
										returnList.Add(202L);
									}
									break;
								case 181:
									returnList.Add(245L);
									returnList.Add(115L);
									returnList.Add(195L);
									returnList.Add(180L);
									break;
								case 206:
								case 228:
									returnList.Add(225L);
									break;
								case 242:
									returnList.Add(213L);
									returnList.Add(241L);
									break;
								case 250:
									returnList.Add(203L);
									returnList.Add(197L);
									break;
								case 272:
									returnList.Add(270L);
									break;
								case 546:
									returnList.Add(isP4 ? 213L : 203L);
									returnList.Add(545L);
									returnList.Add(225L);
									break;
								case 547:
									returnList.Add(545L);
									break;
								case 613:
									returnList.Add(265L);
									break;
							}
						}
						else if (mainForm == 140 || mainForm == 217)
						{
							// Table used when mainForm is 140 or 217.
							switch (child)
							{
								case 115:
								case 145:
								case 186:
								case 209:
								case 218:
								case 221:
								case 222:
								case 245:
								case 386:
								case 530:
								case 560:
								case 565:
								case 570:
								case 575:
								case 595:
								case 970:
									returnList.Add(isP4 ? 217L : 140L);
									break;
								case 189:
								case 197:
								case 223:
								case 241:
								case 330:
								case 505:
								case 510:
								case 515:
								case 525:
									returnList.Add(isP4 ? 218L : 209L);
									break;
								case 141:
									returnList.Add(140L);
									returnList.Add(209L);
									break;
								case 219:
									returnList.Add(217L);
									returnList.Add(218L);
									break;
								case 2197:
									returnList.Add(115L);
									returnList.Add(245L);
									break;
							}
						}
						else //inkbil
						{
							// Fallback table for every main form other than 102, 135, 182, 190,
							// 214, 140 and 217; several children here list parents drawn from more
							// than one of those groups, with the period choosing within pairs.
							switch (child)
							{
								case 110:
								case 115:
								case 120:
								case 180:
								case 184:
								case 187:
								case 195:
								case 196:
								case 198:
								case 199:
								case 207:
								case 220:
								case 222:
								case 225:
								case 227:
								case 235:
								case 240:
								case 245:
								case 249:
								case 265:
								case 266:
								case 535:
								case 560:
								case 565:
								case 570:
								case 575:
								case 589:
								case 595:
								case 970:
									returnList.Add(102L);
									break;
								case 137:
									returnList.Add(135L);
									break;
								case 136:
									returnList.Add(137L);
									break;
								case 145:
								case 209:
									returnList.Add(140L);
									break;
								case 141:
									returnList.Add(140L);
									returnList.Add(209L);
									break;
								case 183:
									returnList.Add(216L);
									break;
								case 185:
								case 188:
									returnList.Add(187L);
									break;
								case 189:
									returnList.Add(187L);
									returnList.Add(209L);
									break;
								case 191:
									returnList.Add(202L);
									break;
								case 194:
									returnList.Add(212L);
									break;
								case 197:
									returnList.Add(209L);
									break;
								case 202:
								case 203:
								case 204:
									returnList.Add(190L);
									break;
								case 205:
									returnList.Add(102L);
									returnList.Add(227L);
									break;
								case 206:
									returnList.Add(227L);
									returnList.Add(102L);
									returnList.Add(225L);
									break;
								case 210:
									returnList.Add(102L);
									returnList.Add(196L);
									break;
								case 212:
								case 213:
								case 215:
									returnList.Add(214L);
									break;
								case 216:
									returnList.Add(182L);
									break;
								case 218:
								case 221:
									returnList.Add(217L);
									break;
								case 219:
									returnList.Add(217L);
									returnList.Add(218L);
									break;
								case 223:
									returnList.Add(187L);
									returnList.Add(218L);
									break;
								case 228:
								case 270:
									returnList.Add(225L);
									break;
								case 241:
									returnList.Add(218L);
									break;
								case 242:
									returnList.Add(187L);
									returnList.Add(196L);
									returnList.Add(188L);
									returnList.Add(216L);
									returnList.Add(241L);
									break;
								case 250:
									returnList.Add(187L);
									returnList.Add(196L);
									returnList.Add(188L);
									returnList.Add(137L);
									returnList.Add(197L);
									break;
								case 272:
									returnList.Add(270L);
									break;
								case 330:
								case 510:
								case 515:
								case 525:
									returnList.Add(isP4 ? 216L : 137L);
									returnList.Add(187L);
									returnList.Add(188L);
									returnList.Add(isP4 ? 218L : 209L);
									break;
								case 414:
									returnList.Add(410L);
									returnList.Add(412L);
									break;
								case 500:
								case 526:
								case 527:
								case 647:
									returnList.Add(187L);
									returnList.Add(188L);
									break;
								case 505:
									returnList.Add(isP4 ? 182L : 135L);
									returnList.Add(187L);
									returnList.Add(188L);
									returnList.Add(isP4 ? 218L : 209L);
									break;
								case 530:
									returnList.Add(isP4 ? 217L : 140L);
									break;
								case 546:
									returnList.Add(545L);
									returnList.Add(225L);
									break;
								case 547:
									returnList.Add(545L);
									break;
								case 548:
									returnList.Add(isP4 ? 241L : 197L);
									break;
								case 585:
									returnList.Add(185L);
									break;
								case 590:
									returnList.Add(185L);
									returnList.Add(585L);
									break;
								case 613:
									returnList.Add(265L);
									returnList.Add(266L);
									break;
								case 620:
									returnList.Add(205L);
									break;
								case 650:
								case 730:
									returnList.Add(187L);
									returnList.Add(196L);
									break;
								case 661:
									returnList.Add(410L);
									break;
								case 181:
									returnList.Add(180L);
									returnList.Add(195L);
									returnList.Add(115L);
									returnList.Add(245L);
									break;
							}
						}
						break;
					}
			}
			return returnList;
		}

		/// <summary>
		/// Inserts element at toListPosition in parent, removing it from its old parent first. When
		/// it moves down within the same parent, the position is lowered by one to allow for its
		/// own removal. For example, moving from index 1 to position 4 gives 4 &gt; 1, so
		/// it is inserted at 3. The document is marked dirty in every case.
		/// </summary>
		public static void MoveElement(int toListPosition, TreeViewItem element, TreeViewItem parent)
		{
			TreeViewItem userControl = element;
			if (parent.Items.Contains(element))
			{
				if (toListPosition > parent.Items.IndexOf(element))
				{
					toListPosition--;
				}
			}

			RemoveElement(element);
			parent.Items.Insert(toListPosition, userControl);
			MainCore.IsDirty = true;
		}

		/// <summary>
		/// Expects element's Parent to be a TreeViewItem, whose Items the element is removed from.
		/// </summary>
		public static void RemoveElement(TreeViewItem element)
		{
			(element.Parent as TreeViewItem).Items.Remove(element);
		}

		/// <summary>
		/// Unlinks a form from its parent, or readies it for deletion when deleteInsteadOfLink is
		/// true, and returns false when the caller should not go on. Main forms are left untouched
		/// and give true. Depending on the case and the user's answer, the link is removed with or
		/// without clearing the values the form had placed in its parent: Yes keeps them, No clears
		/// them through ResetValuesOnParentForm, Cancel stops with nothing changed.
		/// </summary>
		public static bool RemoveLinkOfForm(Form form, bool deleteInsteadOfLink, bool silent = false)
		{
			if (!ApplicationInfo.FormInfo.IsMainForm(form.FormNo))
			{
				// A form counts as linked when its Link string is non-empty.
				bool linked = form.Link.Length != 0;
				Form oldFather = null;
				bool mainForm = true;
				string text = "";


				if (deleteInsteadOfLink)
				{
					// With only one instance the first and last multiple numbers are equal;
					// deleting it then builds the keep-values question, except for form 225 or
					// when silent, where the method returns false without unlinking anything.
					if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(form.FormNo) == WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(form.FormNo))
					{//if the last instance, unlink values before deleting
						if (form.FormNo != 225 && !silent)
						{
							text = "Du håller på att ta bort blankett " + ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(form.FormNo)) + ". Tänk på att den blankett du tar bort kan innehålla värden som har överförts till andra blanketter. Vill du behålla dessa värden? (Rekommenderas)";
						}
						else
						{
							return false;
						}
					}
					else
					{
						// With more than one instance no question is built and the answer is taken
						// as No below, so a linked instance being deleted clears its values in the
						// parent.
						mainForm = false;
					}
				}
				else if (!silent)
				{
					// A plain unlink builds the same kind of question unless silent.
					text = "Du håller på att frikoppla blankett " + ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(form.FormNo)) + ". Tänk på att den blankett du vill frikoppla kan innehålla värden som har överförts till andra blanketter. Vill du behålla dessa värden? (Rekommenderas)";
				}

				// Forms 540 and 542 are treated as linked to instance 1 of form 102 whenever that
				// instance exists, whatever their Link string says, and their links are never
				// removed below.
				if (form.FormNo == 540 || form.FormNo == 542)
				{
					if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(102, 1))
					{
						linked = true;
						oldFather = WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormModel.GetForm(102, 1);
					}
				}

				QuickMessage.ReturnValue userResult;
				// The question is shown only for a linked form other than 186 while
				// ShowDeleteWarningK4 is set, mainForm is still true and silent is false.
				// Otherwise the answer is No when mainForm was cleared and Yes in every other
				// case, so values are kept.
				if (form.FormNo != 186 && linked && WinSkattMainClass.WinSkattMain.Instance.ShowDeleteWarningK4 && mainForm && !silent)
				{
					userResult = QuickMessage.Show(text, "Vill du behålla värden från bilagan?", QuickMessage.Type.YesNoCancel, QuickMessage.Image.Question, false);
				}
				else if (!mainForm)
				{
					userResult = QuickMessage.ReturnValue.No;
				}
				else
				{
					userResult = QuickMessage.ReturnValue.Yes;
				}

				// Cancel returns before any link or value is touched.
				if (userResult == QuickMessage.ReturnValue.Cancel)
				{
					return false;
				}

				// The parent is looked up from the link's two parts: the form number before the
				// dash and EnclNoInternal after it, with the series taken from that form number.
				if (linked && form.FormNo != 540 && form.FormNo != 542)
				{
					string[] splitted = form.Link.Split(new char[] { '-' });
					oldFather = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFormEnclNoInternal(FormatString.StringToLong(splitted[1]), ApplicationInfo.FormInfo.GetSerie(FormatString.StringToLong(splitted[0])), FormatString.StringToLong(splitted[0]));
				}

				// Links are removed only after the parent lookup above, because that lookup reads
				// the Link string.
				if (form.FormNo != 540 && form.FormNo != 542)
				{
					form.RemoveAllLinks();
				}

				// Only answer No clears the parent's values. oldFather may be null here when the
				// link could not be resolved, which ResetValuesOnParentForm ignores.
				if (userResult == QuickMessage.ReturnValue.No && linked)
				{
					ResetValuesOnParentForm(form.FormNo, oldFather);
				}

			}
			return true;
		}

		/// <summary>
		/// Unlinks a non-main form from the parent named by its link and clears that parent's
		/// values without asking; forms without a link and main forms are left as they are.
		/// </summary>
		public static void ResetParentFormValues(Form Childform)
		{
			if (!ApplicationInfo.FormInfo.IsMainForm(Childform.FormNo))
			{
				bool linked = Childform.Link.Length != 0;
				Form ParentForm = null;
				if (linked)
				{
					string[] splitted = Childform.Link.Split(new char[] { '-' });
					ParentForm = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFormEnclNoInternal(FormatString.StringToLong(splitted[1]), ApplicationInfo.FormInfo.GetSerie(FormatString.StringToLong(splitted[0])), FormatString.StringToLong(splitted[0]));
					// The parent is found before the links are removed, since the lookup reads the
					// Link string.
					Childform.RemoveAllLinks();
					ResetValuesOnParentForm(Childform.FormNo, ParentForm);
				}
			}
		}

		/// <summary>
		/// Clears the values that the form numbered childFormNo had put into father, for instance
		/// father.MultNo, by setting specific controls to null; each control number cleared here
		/// starts with father's form number. Pairs not listed change nothing. When a case sets
		/// needUpdate, father's first page is recalculated through a template worksheet, and father
		/// 227 also has its last page recalculated.
		/// </summary>
		public static void ResetValuesOnParentForm(long childFormNo, Form father)
		{
			bool needUpdate = false;
			bool secondUpdate = false;

			// A missing father, for instance when a link could not be resolved, is ignored.
			if (father == null)
			{
				return;
			}

			switch (father.FormNo)
			{
				// Both children of father 227 set secondUpdate, so its last page is recalculated
				// as well as its first.
				case 227:
					{
						switch (childFormNo)
						{
							case 205:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(227005024, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(227005025, null, father.MultNo);
									needUpdate = true;
									secondUpdate = true;
									break;
								}
							case 206:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(227005024, null, father.MultNo);
									needUpdate = true;
									secondUpdate = true;
									break;
								}
						}
						break;
					}
				case 102://Inkomstberäkning
					{
						switch (childFormNo)
						{
							// Clearing these four fields does not set needUpdate, so no
							// recalculation follows for children 540 and 542.
							case 540:
							case 542:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000014, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000016, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000018, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000709, null, father.MultNo);
									break;
								}
							case 110:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000046, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 560:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000080, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000083, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000089, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 565:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005120, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005123, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 570:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005129, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 575:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005132, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005134, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 265:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000092, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000080, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000083, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000089, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000907, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000917, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000041, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000051, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 235:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000701, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000028, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000715, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 220:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000702, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000028, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000716, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 227:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000902, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000954, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000969, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000958, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000978, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000029, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 205:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000902, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000954, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000969, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000029, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 207:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000909, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000956, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000984, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000029, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 535:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000925, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000928, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000699, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000947, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000929, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000025, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 249:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000718, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000068, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 206:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000906, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000957, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000964, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000970, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000985, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 120:
							case 210:
							case 225:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000953, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000968, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000904, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000912, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000962, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000982, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 240:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000052, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000049, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000066, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000939, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 115:
							case 245:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000052, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000067, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 180:
							case 195:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000049, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000066, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000939, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 266:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000908, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000907, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000917, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000041, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000051, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 589:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000908, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000907, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000917, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 595:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005041, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005059, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 187:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005028, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005032, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005034, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005037, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005070, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005071, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005042, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005080, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005043, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005058, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 196:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005029, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005033, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005035, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005038, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005042, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005080, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005043, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102005058, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 198:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000730, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000731, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 199:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000732, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 591:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(102000937, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 187:
					{
						switch (childFormNo)
						{
							case 185:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187005041, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187005100, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187005101, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187005102, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187005103, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 650:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187005062, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 188:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187005021, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187005022, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 647:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000050, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000051, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000052, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000053, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000060, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000061, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000062, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000063, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 525:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187005096, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000110, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000031, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 330:
							case 505:
							case 510:
							case 515:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000110, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187005095, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000031, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 526:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000033, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187000111, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 189:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187005033, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(187005034, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}

				case 188:
					{
						switch (childFormNo)
						{
							case 330:
							case 505:
							case 510:
							case 515:
							case 525:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000110, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000031, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 526:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000111, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000033, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 647:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000050, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000051, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000052, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000053, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000060, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000061, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000062, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(188000063, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}

						break;
					}
				case 196:
					{
						switch (childFormNo)
						{
							case 210:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(196000017, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 250:
							case 242:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(196000060, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(196000061, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(196000019, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 650:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(196000026, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 245:
					{
						if (childFormNo == 181)
						{
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(245000038, null, father.MultNo);
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(245000034, null, father.MultNo);

							needUpdate = true;
						}
						break;
					}
				case 185:
					{
						switch (childFormNo)
						{
							case 187:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000086, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000087, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000088, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 585:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000006, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000007, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000008, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000009, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000013, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000061, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000062, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000063, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000064, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000065, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000066, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000069, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 590:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005010, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005011, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005012, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005013, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005014, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005016, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005015, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005020, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005022, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005023, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005024, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005025, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005026, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005027, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005028, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005032, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005029, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185005021, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 730:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000010, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(185000067, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}

						break;
					}
				case 270: //Kapitalunderlag
					{
						switch (childFormNo)
						{
							case 272:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000004, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000010, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000011, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000012, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000013, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000014, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000015, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000020, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000021, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000030, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000031, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000040, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000041, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000051, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000061, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000071, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000081, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000091, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000095, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000096, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(270000097, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 115: //Inkomstbilaga
					{
						if (childFormNo == 181)
						{
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(115000011, null, father.MultNo);
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(115000012, null, father.MultNo);

							needUpdate = true;
						}
						break;
					}
				case 195:
					{
						if (childFormNo == 181)
						{
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(195000060, null, father.MultNo);
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(195000061, null, father.MultNo);

							needUpdate = true;
						}
						break;
					}
				case 180:
					{
						if (childFormNo == 181)
						{
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(180000016, null, father.MultNo);
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(180000017, null, father.MultNo);

							needUpdate = true;
						}
						break;
					}
				case 225:
					{
						switch (childFormNo)
						{
							case 228:
								{
									// Clears every seventh control: cntr runs 225000008, 225000015
									// and so on up to 225000064, nine values, and cntr + 3 clears
									// 225000011 through 225000067.
									for (long cntr = 225000008; cntr < 225000065; cntr += 7)
									{
										WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(cntr + 3, null, father.MultNo);
									}
									needUpdate = true;
									break;
								}
							case 546:
								{
									// Takes the child's share out of each total before clearing
									// it: with 1000 in 225005172 and 300 in 225005155, the total
									// becomes 700. The pairs are 155/172, 156/173, 157/174 and
									// 158/175.
									double removedValue = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(225005155, father.MultNo);
									double totalValue = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(225005172, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(225005172, totalValue - removedValue, father.MultNo);

									removedValue = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(225005156, father.MultNo);
									totalValue = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(225005173, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(225005173, totalValue - removedValue, father.MultNo);

									removedValue = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(225005157, father.MultNo);
									totalValue = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(225005174, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(225005174, totalValue - removedValue, father.MultNo);

									removedValue = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(225005158, father.MultNo);
									totalValue = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(225005175, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(225005175, totalValue - removedValue, father.MultNo);

									// The share fields are cleared only after the subtraction
									// above has read them; clearing them first would lose the
									// amounts to subtract.
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(225005155, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(225005156, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(225005157, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(225005158, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(225005154, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(225005170, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 412:
					{
						switch (childFormNo)
						{
							// No field is cleared for child 414, yet father 412 is still
							// recalculated.
							case 414:
								{
									needUpdate = true;
									break;
								}
							case 661:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(412005040, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}

				case 410:
					{
						switch (childFormNo)
						{
							case 661:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(410000025, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(410000027, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(410000028, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(410000020, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(410000021, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(410000022, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(410000023, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(410000024, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 414:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(410000020, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(410000021, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(410000022, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(410000023, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(410000024, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}

				case 265: //Kapitalförsäkring
					{
						if (childFormNo == 613)
						{
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(265005234, null, father.MultNo);
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(265005233, null, father.MultNo);
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(265005235, null, father.MultNo);
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(265005231, null, father.MultNo);

							needUpdate = true;
						}
						break;
					}
				case 266: //Pensionsförsäkring
					{
						if (childFormNo == 613)
						{
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(266005452, null, father.MultNo);
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(266005453, null, father.MultNo);
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(266005454, null, father.MultNo);

							needUpdate = true;
						}
						break;
					}
				case 548:
					{
						if (childFormNo == 547)
						{
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(548000310, null, father.MultNo);
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(548000311, null, father.MultNo);

							needUpdate = true;
						}
						break;
					}
				case 585:
					{
						if (childFormNo == 590)
						{
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(585000021, null, father.MultNo);
							WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(585005021, null, father.MultNo);

							needUpdate = true;
						}
						break;
					}

				case 135:
					{
						switch (childFormNo)
						{
							case 595:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(135000021, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(135000023, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(135000024, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 137:
							case 604:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(135000012, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(135000013, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 560:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(135000064, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(135000072, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(135000074, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 565:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(135000052, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(135000062, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 570:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(135000077, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 575:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(135000082, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(135000086, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 182:
					{
						switch (childFormNo)
						{
							case 595:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(182000021, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(182000023, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(182000024, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 216:
							case 604:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(182000012, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(182000013, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 560:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(182000064, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(182000072, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(182000074, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 565:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(182000052, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(182000062, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 570:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(182000077, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 575:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(182000082, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(182000086, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 137:
					{
						switch (childFormNo)
						{
							case 115:
							case 245:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(137000952, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 545:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(137000035, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(137000034, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 250:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(137000032, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(137000033, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 189:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(137000060, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 197:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(137000041, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(137000043, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 330:
							case 510:
							case 515:
							case 525:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(137000100, null, father.MultNo);
									if (childFormNo == 525)
									{
										WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(137000101, null, father.MultNo);
									}
									needUpdate = true;
									break;
								}
							case 136:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(137000010, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(137000011, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 830:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(137000006, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 216:
					{
						switch (childFormNo)
						{
							case 115:
							case 245:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(216000952, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 545:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(216000035, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(216000034, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 242:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(216000032, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(216000033, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 223:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(216000060, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 241:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(216000041, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(216000043, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 330:
							case 510:
							case 515:
							case 525:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(216000100, null, father.MultNo);

									if (childFormNo == 525)
									{
										WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(216000101, null, father.MultNo);
									}

									needUpdate = true;
									break;
								}
							case 183:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(216000010, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(216000011, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 830:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(216000006, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 197:
					{
						switch (childFormNo)
						{
							case 250:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(197000014, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(197000019, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 548:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(197000016, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(197000017, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 241:
					{
						switch (childFormNo)
						{
							case 242:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(241000014, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(241000019, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 548:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(241000016, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(241000017, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 545:
					{
						switch (childFormNo)
						{
							case 546:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(545000312, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(545000313, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 547:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(545000310, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(545000311, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 190:
					{
						switch (childFormNo)
						{
							case 202:
							case 203:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(190000031, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(190000033, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 560:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(190000146, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(190000150, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(190000160, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 565:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(190000140, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(190000144, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 570:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(190000094, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 575:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(190000104, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(190000112, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 595: //Uthyrning
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(190000036, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(190000037, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(190000039, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 214:
					{
						switch (childFormNo)
						{
							case 212:
							case 213:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(214000031, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(214000033, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 560:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(214000146, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(214000150, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(214000160, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 565:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(214000140, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(214000144, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 570:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(214000094, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 575:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(214000104, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(214000112, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 595: //Uthyrning
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(214000036, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(214000037, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(214000039, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 202:
					{
						switch (childFormNo)
						{
							case 191:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(202000020, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(202000021, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 330:
							case 510:
							case 515:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(202000060, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 525:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(202000061, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 212:
					{
						switch (childFormNo)
						{
							case 194:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(212000020, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(212000021, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 330:
							case 510:
							case 515:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(212000060, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 525:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(212000061, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 203:
					{
						switch (childFormNo)
						{
							case 197:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(203000031, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(203000030, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 250:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(203000037, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(203000038, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 545:
							case 546:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(203000033, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(203000036, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 213:
					{
						switch (childFormNo)
						{
							case 241:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(213000031, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(213000030, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 242:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(213000037, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(213000038, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 545:
							case 546:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(213000033, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(213000036, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 140: //K3 Negativa
					{
						switch (childFormNo)
						{
							case 560:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(140000130, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(140000132, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(140000075, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 565:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(140000073, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(140000074, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 570:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(140000081, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 575:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(140000086, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(140000090, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 595:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(140000110, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(140000111, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(140000112, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 217:
					{
						switch (childFormNo)
						{
							case 560:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(217000130, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(217000132, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(217000075, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 565:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(217000073, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(217000074, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 570:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(217000081, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 575:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(217000086, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(217000090, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 595:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(217000110, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(217000111, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(217000112, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 209:
					{
						switch (childFormNo)
						{
							case 141:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(209000030, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(209000031, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 189:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(209000038, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(209000034, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 197:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(209000044, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(209000045, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
				case 218:
					{
						switch (childFormNo)
						{
							case 219:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(218000030, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(218000031, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 223:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(218000038, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(218000034, null, father.MultNo);
									needUpdate = true;
									break;
								}
							case 241:
								{
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(218000044, null, father.MultNo);
									WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(218000045, null, father.MultNo);
									needUpdate = true;
									break;
								}
						}
						break;
					}
			}


			// Recalculation builds a template worksheet for father's first page and same MultNo,
			// then runs FarPreProcessForm followed by FarSumAll.
			if (needUpdate)
			{
				WinSkattFormWorksheet tempWorksheet = (WinSkattFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.CreateTemplateForm(father.GetFirstPageNo(), father.MultNo);
				tempWorksheet.FarPreProcessForm();
				tempWorksheet.FarSumAll();


				// Only father 227 sets secondUpdate; its last page goes through the same two
				// steps.
				if (secondUpdate)
				{
					WinSkattFormWorksheet tempWorksheet2 = (WinSkattFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.CreateTemplateForm(father.GetLastPageNo(), father.MultNo);
					tempWorksheet2.FarPreProcessForm();
					tempWorksheet2.FarSumAll();
				}

			}
		}

		/// <summary>
		/// Appends every row below parent whose ElementObject has Is_Selected set, parents before
		/// their children. items is not cleared first, and a null parent adds nothing.
		/// </summary>
		public static void GetSelectedElements(TreeViewItem parent, ref List<TreeViewItem> items)
		{
			if (parent == null)
			{
				return;
			}

			for (int i = 0; i < parent.Items.Count; i++)
			{
				TreeViewItem item = (TreeViewItem)parent.Items[i];
				if (P_BILAGEHANTERARE.GetElementIsSelected(item))
				{
					items.Add(item);
				}

				if (item.Items.Count > 0)
				{
					GetSelectedElements(item, ref items);
				}
			}
		}

		/// <summary>
		/// Adds the number of selected rows below parent to counter and returns the new value: two
		/// selected top rows, one with a selected child, add 3.
		/// </summary>
		public static int GetNumberOfElementsSelected(TreeViewItem parent, ref int counter)
		{
			for (int i = 0; i < parent.Items.Count; i++)
			{
				TreeViewItem item = (TreeViewItem)parent.Items[i];
				if (P_BILAGEHANTERARE.GetElementIsSelected(item))
				{
					counter++;
				}

				if (item.Items.Count > 0)
				{
					// Each subtree is counted into a fresh local starting at 0 and added once, so
					// its rows are not added to counter twice.
					int count = 0;
					GetNumberOfElementsSelected(item, ref count);
					counter += count;
				}
			}

			return counter;
		}

		/// <summary>
		/// Returns the first row below treeItem, searched depth first and at most four levels down,
		/// whose form has the link's form number and EnclNoInternal; treeItem itself is not tested.
		/// Returns null when nothing matches.
		/// </summary>
		private static TreeViewItem FindElementByLink(string link, TreeViewItem treeItem)
		{
			string[] splitted = link.Split(new char[] { '-' });
			// The link is split on '-': "205-3" gives form number 205 and EnclNoInternal 3.
			long formNo = long.Parse(splitted[0], CultureInfo.InvariantCulture);
			long EnclNoInternal = long.Parse(splitted[1]);
			for (int i = 0; i < treeItem.Items.Count; i++)
			{
				TreeViewItem item = treeItem.Items[i] as TreeViewItem;
				if (GetElementObject(GetButton(item)).Form.EnclNoInternal == EnclNoInternal && GetElementObject(GetButton(item)).Form.FormNo == formNo)
				{
					return item;
				}
				else
				{
					for (int j = 0; j < item.Items.Count; j++)
					{
						TreeViewItem item2 = item.Items[j] as TreeViewItem;
						if (GetElementObject(GetButton(item2)).Form.EnclNoInternal == EnclNoInternal && GetElementObject(GetButton(item2)).Form.FormNo == formNo)
						{
							return item2;
						}
						else
						{
							for (int k = 0; k < item2.Items.Count; k++)
							{
								TreeViewItem item3 = item2.Items[k] as TreeViewItem;
								if (GetElementObject(GetButton(item3)).Form.EnclNoInternal == EnclNoInternal && GetElementObject(GetButton(item3)).Form.FormNo == formNo)
								{
									return item3;
								}
								else
								{
									for (int m = 0; m < item3.Items.Count; m++)
									{
										TreeViewItem item4 = item3.Items[m] as TreeViewItem;
										if (GetElementObject(GetButton(item4)).Form.EnclNoInternal == EnclNoInternal && GetElementObject(GetButton(item4)).Form.FormNo == formNo)
										{
											return item4;
										}
									}
								}
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Follows the chain of links upward from form and returns true when it reaches a main form
		/// or form 410 or 412. It returns false when form is null, has no link, or names a form
		/// that cannot be found. Each step resolves the link the same way RemoveLinkOfForm does.
		/// </summary>
		public static bool CheckLinkedForms(Form form)
		{
			if (form == null)
			{
				return false;
			}

			// Forms 410 and 412 count as roots just like main forms, so a chain ending at either
			// is linked.
			if (ApplicationInfo.FormInfo.IsMainForm(form.FormNo) || form.FormNo == 410 || form.FormNo == 412)
			{
				return true;
			}
			else if (form.HasLink())
			{
				string[] splitted = form.Link.Split(new char[] { '-' });
				// childForm holds the form the link points to, one step up the chain, and the
				// check repeats from there.
				Form childForm = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFormEnclNoInternal(FormatString.StringToLong(splitted[1]), ApplicationInfo.FormInfo.GetSerie(FormatString.StringToLong(splitted[0])), FormatString.StringToLong(splitted[0]));

				if (childForm == null)
				{
					return false;
				}

				if (ApplicationInfo.FormInfo.IsMainForm(childForm.FormNo) || childForm.FormNo == 410 || childForm.FormNo == 412)
				{
					return true;
				}

				return CheckLinkedForms(childForm);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Lists every existing instance of each form number GetFatherFormNo allows as a parent for
		/// formNo under the current main form, as formNo;multNo strings in GetFatherFormNo's order.
		/// If 187 has instances 1 and 2 and 188 has 1, the result is 187;1, 187;2, 188;1. Parent
		/// numbers without instances add nothing.
		/// </summary>
		public List<string> GetAvalibleFormsToConnectTo(long formNo)
		{
			List<string> returnList = new List<string>();

			long ik = 0;
			long pai = 0;

			ArrayList parentFormNoList = P_BILAGEHANTERARE.GetFatherFormNo(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetMainForm(null), formNo);
			for (int i = 0; i < parentFormNoList.Count; i++)
			{
				ik = (long)parentFormNoList[i];
				pai = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(ik);
				while (pai != 0)
				{
					returnList.Add(FormatString.LongToString(ik) + ";" + FormatString.LongToString(pai));
					pai = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(ik, pai);
				}
			}


			return returnList;
		}
		#endregion

		public enum BlanketTree
		{
			Kopplade = 0,
			Okopplade = 1
		}

		/// <summary>
		/// State for one warning-manager message: its text, description, type, expanded and hidden
		/// flags, its position in MessageList as index, the control it points at, and its form and
		/// instance. SortObjects creates and reorders these objects.
		/// </summary>
		public class DeklarationObjects
		{
			public string message;
			public string desc;
			public string type;
			public bool isExpanded;
			public bool isHidden;
			public int index;
			public long control;
			public long formNo;
			public long multNo;

			public DeklarationObjects()
			{
			}

			/// <summary>
			/// Fills fields from name/value entries found by BasInfo.GetValueByName; a key that is
			/// absent leaves its field unchanged. Message and description go through
			/// FixNewlineSigns, and the numeric fields use int.Parse and long.Parse, which throw on
			/// text that is not a number.
			/// </summary>
			public void FromSaveList(List<object> saveList)
			{

				string value = "";
				value = BasInfo.GetValueByName("_message", saveList);
				if (value != null)
				{
					this.message = FileSerializer.Constants.FixNewlineSigns(value);
				}
				value = BasInfo.GetValueByName("_desc", saveList);
				if (value != null)
				{
					this.desc = FileSerializer.Constants.FixNewlineSigns(value);
				}
				value = BasInfo.GetValueByName("_type", saveList);
				if (value != null)
				{
					this.type = value;
				}
				value = BasInfo.GetValueByName("_isExpanded", saveList);
				if (value != null)
				{
					this.isExpanded = FileSerializer.Constants.StringToBool(value);
				}
				value = BasInfo.GetValueByName("_isHidden", saveList);
				if (value != null)
				{
					this.isHidden = FileSerializer.Constants.StringToBool(value);
				}
				value = BasInfo.GetValueByName("_index", saveList);
				if (value != null)
				{
					this.index = int.Parse(value);
				}
				value = BasInfo.GetValueByName("_control", saveList);
				if (value != null)
				{
					this.control = long.Parse(value);
				}
				value = BasInfo.GetValueByName("_formNo", saveList);
				if (value != null)
				{
					this.formNo = long.Parse(value);
				}
				value = BasInfo.GetValueByName("_multNo", saveList);
				if (value != null)
				{
					this.multNo = long.Parse(value);
				}
			}

			/// <summary>
			/// Writes the same keys FromSaveList reads, as name=value strings between the ~&lt;~
			/// and ~&gt;~ markers, so an object can be saved and read back.
			/// </summary>
			public List<object> GetAsSaveList()
			{
				return new List<object>() { "~<~", "_message=" + FileSerializer.Constants.FixNewlineSigns(this.message), "_desc=" + FileSerializer.Constants.FixNewlineSigns(this.desc), "_type=" + this.type, "_isExpanded=" + FileSerializer.Constants.BoolToString(this.isExpanded), "_isHidden=" + FileSerializer.Constants.BoolToString(this.isHidden), "_index=" + this.index.ToString(), "_control=" + this.control.ToString(), "_formNo=" + this.formNo.ToString(), "_multNo=" + this.multNo.ToString(), "~>~" };
			}

			public DeklarationObjects(string message, string desc, string type, bool isExpanded, bool isHidden, int index, long control, long formNo, long multNo)
			{
				this.message = message;
				this.desc = desc;
				this.type = type;
				this.isExpanded = isExpanded;
				this.isHidden = isHidden;
				this.index = index;
				this.control = control;
				this.formNo = formNo;
				this.multNo = multNo;
			}
		}

		/// <summary>
		/// Data kept in a Button's Tag and read back by GetDeklarationElementObject.
		/// </summary>
		public class DeklarationElements
		{
			public long multNo;
			public long focusControlNo;
			public string type;
			public int index;
			public bool hidden;
		}
	}
}
