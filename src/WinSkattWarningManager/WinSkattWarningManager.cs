/*
 * Computes and shows warnings and errors for the tax forms held by the `WinSkattMain.Instance`
 * singleton. Display methods read `Forms.P_BILAGEHANTERARE.DeklarationStatus` after calling
 * `SortObjects` and match each entry to a form by passing its `formNo` and `multNo` to
 * `FormModel.GetForm`. From the matches they derive a form's warning level, the tooltip text and
 * tab status, and the red or orange styling of text boxes on the current canvas. The other half is
 * `ReInitialize`, which empties `Form_MessageList` and refills it by running a fixed chain of
 * `Check...` methods. Each check appends `FormMessage` entries ("Fel" or "Varning") to a temporary
 * list that is then copied in.
 */
using CoreWarningManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Controls;
using System.Windows.Media;
using WinSkattMainClass;

namespace WinSkattWarningManager
{
	public partial class WinSkattWarningManager : WarningManager
	{
		/// <summary>
		/// Filled only by `SetupFormMessages` and handed out as the same instance by
		/// `GetFormMessageList`, so holders of that reference see every rebuild.
		/// </summary>
		private List<FormMessage> Form_MessageList = new List<FormMessage>();
		public WinSkattWarningManager()
		{
		}
		/// <summary>
		/// Walks every form in `Formlist` but refreshes the "form_tab" status only for forms whose
		/// `SerieNo` is 1; all other forms are left untouched.
		/// </summary>
		public override void UpdateTabItemToWorksheets()
		{
			for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
			{
				CoreFormModel.Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as CoreFormModel.Form;
				if (form.SerieNo == 1L)
				{
					WinSkattMainClass.WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(form.FormNo, form.MultNo, "form_tab");
				}
			}
		}
		/// <summary>
		/// Joins the messages of all non-hidden status entries that resolve to the same form object
		/// as `formNo` and `multNo`. Entries are separated by a blank line, so messages "A" and "B"
		/// give "A\n\nB", and a form with no entries gives an empty string.
		/// </summary>
		public override string GetWarningTooltip(long formNo, long multNo)
		{
			CoreFormModel.Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(formNo, multNo);
			// Sorting first makes the order of the joined messages follow the sorted
			// `DeklarationStatus` list.
			Forms.P_BILAGEHANTERARE.SortObjects();
			string text = "";
			for (int i = 0; i < Forms.P_BILAGEHANTERARE.DeklarationStatus.Count; i++)
			{
				Forms.P_BILAGEHANTERARE.DeklarationObjects deklarationObjects = Forms.P_BILAGEHANTERARE.DeklarationStatus[i];
				if (!deklarationObjects.isHidden && WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(deklarationObjects.formNo, deklarationObjects.multNo) == form)
				{
					// The separator goes in only before the second and later messages, so the
					// result never starts with a line break.
					if (text.Length != 0)
					{
						text += "\n\n";
					}
					text += deklarationObjects.message;
				}
			}
			return text;
		}
		/// <summary>
		/// Reduces the status entries of a form to one level, with any "Fel" giving ERROR,
		/// otherwise any "Varning" giving WARNING, otherwise NONE. Hidden entries are ignored, and
		/// so are types that do not match either string exactly.
		/// </summary>
		public override WarningManager.FormWarningType GetWarningType(long formNo, long multNo)
		{
			CoreFormModel.Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(formNo, multNo);
			bool hasWarning = false;
			bool hasError = false;
			// For a form with `SerieNo` 1, every `Formlist` entry with the same `FormNo` and
			// `MultNo` is checked, not only the one object that `GetForm` returned.
			if (form.SerieNo == 1L)
			{
				Forms.P_BILAGEHANTERARE.SortObjects();
				List<CoreFormModel.Form> list = new List<CoreFormModel.Form>();
				for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
				{
					CoreFormModel.Form form2 = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as CoreFormModel.Form;
					if (form2.FormNo == formNo && form2.MultNo == multNo)
					{
						list.Add(form2);
					}
				}
				for (int j = 0; j < list.Count; j++)
				{
					// `form` is reassigned to each collected entry, so the inner loop compares
					// status entries against that entry rather than against the form looked up at
					// the start.
					form = list[j];
					for (int k = 0; k < Forms.P_BILAGEHANTERARE.DeklarationStatus.Count; k++)
					{
						Forms.P_BILAGEHANTERARE.DeklarationObjects deklarationObjects = Forms.P_BILAGEHANTERARE.DeklarationStatus[k];
						if (WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(deklarationObjects.formNo, deklarationObjects.multNo) == form && !deklarationObjects.isHidden)
						{
							if (deklarationObjects.type == "Fel")
							{
								hasError = true;
							}
							else
							{
								if (deklarationObjects.type == "Varning")
								{
									hasWarning = true;
								}
							}
						}
					}
				}
				list.Clear();
			}
			else
			{
				Forms.P_BILAGEHANTERARE.SortObjects();
				for (int l = 0; l < Forms.P_BILAGEHANTERARE.DeklarationStatus.Count; l++)
				{
					Forms.P_BILAGEHANTERARE.DeklarationObjects deklarationObjects2 = Forms.P_BILAGEHANTERARE.DeklarationStatus[l];
					if (WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(deklarationObjects2.formNo, deklarationObjects2.multNo) == form && !deklarationObjects2.isHidden)
					{
						if (deklarationObjects2.type == "Fel")
						{
							hasError = true;
						}
						else
						{
							if (deklarationObjects2.type == "Varning")
							{
								hasWarning = true;
							}
						}
					}
				}
			}
			// Errors take precedence, so a form with both a "Fel" and a "Varning" entry reports
			// ERROR.
			if (hasError)
			{
				return WarningManager.FormWarningType.ERROR;
			}
			if (hasWarning)
			{
				return WarningManager.FormWarningType.WARNING;
			}
			return WarningManager.FormWarningType.NONE;
		}
		/// <summary>
		/// Does nothing when there is no active form; otherwise it forwards the active form's
		/// numbers and its current page.
		/// </summary>
		public override void UpdateCurrentForm()
		{
			if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null)
			{
				this.UpdateCurrentForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo);
			}
		}
		/// <summary>
		/// Repaints the warning styling of the current canvas for one form. Old highlights are
		/// removed first, then the fields of that form's entries are styled, then tab statuses are
		/// refreshed. An unknown form returns before anything is cleared.
		/// </summary>
		public override void UpdateCurrentForm(long formNo, long multNo, long pageNo)
		{
			CoreFormModel.Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(formNo, multNo);
			if (form == null)
			{
				return;
			}
			Forms.P_BILAGEHANTERARE.SortObjects();
			// Clearing before re-styling removes highlights left over from entries that no longer
			// exist. Without it, a fixed field would stay red or orange.
			this.ClearCurrentWorksheet();
			for (int i = 0; i < Forms.P_BILAGEHANTERARE.DeklarationStatus.Count; i++)
			{
				Forms.P_BILAGEHANTERARE.DeklarationObjects deklarationObjects = Forms.P_BILAGEHANTERARE.DeklarationStatus[i];
				// Only entries tied to a field (control greater than zero) are styled. Hidden
				// entries are filtered later inside `UpdateControl`.
				if (WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(deklarationObjects.formNo, deklarationObjects.multNo) == form && deklarationObjects.control > 0L)
				{
					this.UpdateControl(deklarationObjects, pageNo);
				}
			}
			if (form.SerieNo == 1L)
			{
				WinSkattMainClass.WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(form.FormNo, form.MultNo, "form_tab");
			}
			// Showing form 136 or 137 also refreshes the tab of form 135, using its first
			// instance, but only when a 135 form exists.
			if (form.FormNo == 136L || form.FormNo == 137L)
			{
				if (WinSkattMainClass.WinSkattMain.Instance.HasForm(135L))
				{
					WinSkattMainClass.WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(135L, WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(135L), "form_tab");
				}
			}
		}
		/// <summary>
		/// Resets every text box on the current canvas whose border is `Brushes.Red` or
		/// `Brushes.Orange` and removes its tooltip. The brushes are compared by reference, so a
		/// border set with a separately created red brush is not reset. Text boxes with other
		/// borders keep their tooltips.
		/// </summary>
		public void ClearCurrentWorksheet()
		{
			List<TextBox> list = new List<TextBox>();
			WinSkattWarningManager.GetTextBoxes_Recursive(WinSkattMainClass.WinSkattMain.Instance.GetCurrentCanvas(), ref list);
			for (int i = 0; i < list.Count; i++)
			{
				TextBox textBox = list[i];
				if (textBox.BorderBrush == Brushes.Red || textBox.BorderBrush == Brushes.Orange)
				{
					CoreMain.MainCore.SetWarningTextBoxStyle(textBox, WarningManager.FormWarningType.NONE);
					textBox.ToolTip = null;
				}
			}
			list.Clear();
		}
		/// <summary>
		/// Styles the text box of one status entry, but only when all of these hold: the entry is
		/// not hidden, a canvas is shown, the canvas belongs to the same visual form as the page,
		/// and the entry's control is on that page.
		/// </summary>
		public void UpdateControl(Forms.P_BILAGEHANTERARE.DeklarationObjects objectToUpdate, long pagNo)
		{
			if (objectToUpdate.isHidden)
			{
				return;
			}
			if (WinSkattMainClass.WinSkattMain.Instance.GetCurrentCanvas() != null)
			{
				string visualFormName = CoreInfo.ApplicationInfo.FormInfo.GetVisualFormName(CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(CoreCommonTypes.CTMath.PageNoToFormNo(pagNo)));
				// The canvas name is compared after dropping its last two characters, so a name of
				// length 8 is cut to its first 6 characters before lookup.
				string visualFormName2 = CoreInfo.ApplicationInfo.FormInfo.GetVisualFormName(WinSkattMainClass.WinSkattMain.Instance.GetCurrentCanvas().Name.Substring(0, WinSkattMainClass.WinSkattMain.Instance.GetCurrentCanvas().Name.Length - 2));
				if (visualFormName != visualFormName2)
				{
					return;
				}
				if (pagNo == CoreMainForm.MainForm.ControlNoToPageNo(objectToUpdate.control))
				{
					// The text box is found by name: the canvas name, an underscore, then the
					// field number from the control number. A missing box is skipped silently.
					string name = WinSkattMainClass.WinSkattMain.Instance.GetCurrentCanvas().Name + "_" + CoreMainForm.MainForm.ControlNoToFieldNo(objectToUpdate.control);
					TextBox textBox = WinSkattMainClass.WinSkattMain.Instance.GetCurrentCanvas().FindName(name) as TextBox;
					if (textBox != null)
					{
						if (objectToUpdate.type == "Varning")
						{
							CoreMain.MainCore.SetWarningTextBoxStyle(textBox, WarningManager.FormWarningType.WARNING);
						}
						else
						{
							if (objectToUpdate.type == "Fel")
							{
								CoreMain.MainCore.SetWarningTextBoxStyle(textBox, WarningManager.FormWarningType.ERROR);
							}
						}
						// The tooltip is set even when the type is neither "Varning" nor "Fel". In
						// that case the border style is left as it was.
						ActiproSoftware.Windows.Controls.Ribbon.Controls.ScreenTip screenTip = new ActiproSoftware.Windows.Controls.Ribbon.Controls.ScreenTip();
						screenTip.Header = objectToUpdate.type;
						screenTip.Description = objectToUpdate.message;
						textBox.ToolTip = screenTip;
					}
				}
			}
		}
		/// <summary>
		/// Collects text boxes by walking `Canvas`, `Grid` and `StackPanel` children, `TabControl`
		/// items, `TabItem` content and `Expander` content. Types are matched exactly with
		/// `GetType`, so subclasses of these controls are not entered or collected. Containers of
		/// any other type end the walk for that branch.
		/// </summary>
		private static void GetTextBoxes_Recursive(object obj, ref List<TextBox> objList)
		{
			if (obj == null)
			{
				return;
			}
			if (obj.GetType() == typeof(TextBox))
			{
				objList.Add(obj as TextBox);
				return;
			}
			if (obj.GetType() == typeof(Expander))
			{
				Expander expander = obj as Expander;
				// An `Expander` is entered only when its content is exactly a `Grid`; any other
				// content is skipped.
				if (expander.Content != null && expander.Content.GetType() == typeof(Grid))
				{
					WinSkattWarningManager.GetTextBoxes_Recursive(expander.Content, ref objList);
					return;
				}
			}
			else
			{
				if (obj.GetType() == typeof(TabControl))
				{
					TabControl tabControl = obj as TabControl;
					for (int i = 0; i < tabControl.Items.Count; i++)
					{
						WinSkattWarningManager.GetTextBoxes_Recursive(tabControl.Items[i], ref objList);
					}
					return;
				}
				if (obj.GetType() == typeof(TabItem))
				{
					TabItem tabItem = obj as TabItem;
					if (tabItem.Content != null)
					{
						WinSkattWarningManager.GetTextBoxes_Recursive(tabItem.Content, ref objList);
						return;
					}
				}
				else
				{
					if (obj.GetType() == typeof(Canvas))
					{
						Canvas canvas = obj as Canvas;
						for (int j = 0; j < canvas.Children.Count; j++)
						{
							WinSkattWarningManager.GetTextBoxes_Recursive(canvas.Children[j], ref objList);
						}
						return;
					}
					if (obj.GetType() == typeof(Grid))
					{
						Grid grid = obj as Grid;
						for (int k = 0; k < grid.Children.Count; k++)
						{
							WinSkattWarningManager.GetTextBoxes_Recursive(grid.Children[k], ref objList);
						}
						return;
					}
					if (obj.GetType() == typeof(StackPanel))
					{
						StackPanel stackPanel = obj as StackPanel;
						for (int l = 0; l < stackPanel.Children.Count; l++)
						{
							WinSkattWarningManager.GetTextBoxes_Recursive(stackPanel.Children[l], ref objList);
						}
					}
				}
			}
		}
		/// <summary>
		/// Rebuilds the message list from the current form data. Messages are not updated
		/// incrementally.
		/// </summary>
		public override void ReInitialize()
		{
			this.Form_MessageList.Clear();
			this.SetupFormMessages();
		}
		/// <summary>
		/// Returns the live list rather than a copy, so changes by a caller affect this manager's
		/// state until the next rebuild.
		/// </summary>
		public List<FormMessage> GetFormMessageList
		{
			get
			{
				return this.Form_MessageList;
			}
		}
		/// <summary>
		/// Runs every check in a fixed order, so message order in `Form_MessageList` follows the
		/// call order here. `CheckNettoIntakt` and `CheckPF` run once for each argument set given.
		/// </summary>
		private void SetupFormMessages()
		{
			// Clearing first keeps repeated runs from piling up duplicate messages.
			this.Form_MessageList.Clear();
			List<FormMessage> list = new List<FormMessage>();
			CheckDifferenceInBasuppgifter(ref list);
			CheckPersonNumber(ref list);
			CheckKommun(ref list);
			CheckXFields(ref list);
			CheckBeloppUnder1000Kr(ref list);
			CheckN1N2N6(ref list);
			CheckLopNumber(ref list);
			CheckJobbSkatt(ref list);
			CheckLeftOfPF(ref list);
			CheckAterforingEgenavgifter(ref list);
			CheckNE_N3A_BRE_kapital(ref list);
			CheckArsMoms(ref list);
			CheckRSchema(ref list);
			CheckForm1(ref list);
			CheckForm2(ref list);
			CheckForm3(ref list);
			CheckForm4(ref list);
			CheckFormN3B(ref list);
			CheckConnections(ref list);
			CheckPensionsPremier(ref list);
			CheckBN6_FN6(ref list);
			CheckFochASkatt(ref list);
			CheckExpansionsfond(ref list);
			Check4314(ref list);
			CheckSkattLagreAnInkomst(ref list);
			CheckFR(ref list);
			CheckK2K5K6K7K8(ref list);
			CheckK15A(ref list);
			CheckNE(ref list);
			CheckN3A(ref list);
			CheckNettoIntakt(187L, ref list);
			CheckNettoIntakt(196L, ref list);
			CheckEgenavgifter(ref list);
			CheckPF(187005050L, 187005043L, ref list);
			CheckPF(196000038L, 196000036L, ref list);
			CheckAvskrivningsbilagor(ref list);
			CheckFormFaabUtdelutrymme(ref list);
			Check2196(ref list);
			CheckK10(ref list);
			CheckSB(ref list);
			CheckAretsAvdragPaBPN(ref list);
			CheckRU(ref list);
			CheckOvrigSkatt(ref list);
			CheckRaken(ref list);
			this.CheckRakenOnAvskrivningar(ref list);
			this.CheckBPFAB(ref list);
			// Messages are copied only after all checks finish. If a check throws,
			// `Form_MessageList` stays empty because it was cleared above.
			for (int i = 0; i < list.Count; i++)
			{
				FormMessage item = list[i];
				this.Form_MessageList.Add(item);
			}
			list.Clear();
		}
		/// <summary>
		/// Raises at most one warning: form 830 must exist, its field 46 must be nonzero and the
		/// target field 47 must be zero. The target is form 183 when present, otherwise form 136.
		/// Only the first instance of each form is looked at.
		/// </summary>
		private void CheckBPFAB(ref List<FormMessage> tmpMessageList)
		{
			string type = "Varning";
			string titel = "Återföra periodiseringsfond";
			// The year in the text is computed as 2017 minus 5, so the message reads 2012.
			string description = "Bolaget har en periodiseringsfond för taxeringen " + (CoreCommonTypes.FormatString.StringToDouble("2017") - 5.0) + " enligt bilagan BPFAB vilken skulle ha återförts i R2 sidan 2 punkt 3.22.";
			long firstMultNoInForm = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(830L);
			long firstMultNoInForm2 = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(183L);
			long firstMultNoInForm3 = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(136L);
			// A first instance number of 0 means the form is absent, and then nothing is checked.
			if (firstMultNoInForm != 0L)
			{
				if (firstMultNoInForm2 != 0L)
				{
					if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(830000046L, firstMultNoInForm, null) != 0.0 && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(183005047L, firstMultNoInForm2, null) == 0.0)
					{
						tmpMessageList.Add(new FormMessage(type, titel, description, WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormModel.GetForm(183L, firstMultNoInForm2), 183005047L));
						return;
					}
				}
				else
				{
					if (firstMultNoInForm3 != 0L)
					{
						if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(830000046L, firstMultNoInForm, null) != 0.0 && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(136005047L, firstMultNoInForm3, null) == 0.0)
						{
							tmpMessageList.Add(new FormMessage(type, titel, description, WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormModel.GetForm(136L, firstMultNoInForm3), 136005047L));
							return;
						}
					}
				}
			}
		}
		/// <summary>
		/// Walks every instance of form 206 and flags field 50 of each instance where the test
		/// below holds.
		/// </summary>
		private void CheckK12(ref List<FormMessage> tmpMessageList)
		{
			long formNo = 206L;
			long multNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo);
			while (multNo != 0L)
			{
				// difference is field 50 minus field 51, so the test holds exactly when field 51 is
				// positive. No call in SetupFormMessages runs this check.
				double difference = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(206005050L, multNo, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(206005051L, multNo, null);
				if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(206005050L, multNo, null) > difference)
				{
					string type = "Varning";
					string titel = "K12";
					string description = "K12";
					tmpMessageList.Add(new FormMessage(type, titel, description, WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, multNo), 206005050L));
				}
				multNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(formNo, multNo);
			}
		}
		/// <summary>
		/// Compares the accounting period on each instance of the listed forms with a reference
		/// period. The reference is `AppData.RakenAr`, replaced by the dates of a linked NE form
		/// and then by a linked NEA form, so NEA wins when both are linked. A longer or a shorter
		/// period gives a warning on the form's period field.
		/// </summary>
		private void CheckRakenOnAvskrivningar(ref List<FormMessage> messageList)
		{
			List<long> list = new List<long>();
			list.Add(510L);
			list.Add(515L);
			list.Add(525L);
			list.Add(330L);
			list.Add(526L);
			list.Add(500L);
			list.Add(505L);
			list.Add(527L);
			long neaMultNo = 0L;
			long neMultNo = 0L;
			string rakenAr = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr;
			string formRakenAr = string.Empty;
			long rakenArFieldNo = 6L;
			int i = 0;
			while (i < list.Count)
			{
				long formNo = list[i];
				long multNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo);
				// `rakenArFieldNo` is switched to 4 and never switched back, which works only
				// because 527 is the last form in the list. Adding a form after it would make that
				// form read field 4 too.
				if (formNo == 527L)
				{
					rakenArFieldNo = 4L;
				}
				while (multNo != 0L)
				{
					// Reset for every instance so a period taken from one instance's NE link does
					// not carry over to the next instance.
					rakenAr = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr;
					neaMultNo = this.IsConnectedToNEA(formNo, multNo);
					neMultNo = this.IsConnectedToNE(formNo, multNo);
					if (neMultNo != 0L || neaMultNo != 0L)
					{
						if (neMultNo != 0L)
						{
							// Dashes are stripped from each date before the two are joined with a
							// single dash, so "2017-01-01" and "2017-12-31" become
							// "20170101-20171231". The override is used only when both dates are
							// filled in.
							string neFrom = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(187000012L, neMultNo, null).Replace("-", "");
							string neTo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(187000013L, neMultNo, null).Replace("-", "");
							if (neFrom.Length != 0 && neTo.Length != 0)
							{
								rakenAr = neFrom + "-" + neTo;
							}
						}
						if (neaMultNo != 0L)
						{
							string neaFrom = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(188000012L, neaMultNo, null).Replace("-", "");
							string neaTo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(188000013L, neaMultNo, null).Replace("-", "");
							if (neaFrom.Length != 0 && neaTo.Length != 0)
							{
								rakenAr = neaFrom + "-" + neaTo;
							}
						}
					}
					formRakenAr = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(CoreMainForm.MainForm.MakeControlNo(formNo * 1000L, rakenArFieldNo), multNo, null);
					double noOfExactDaysBetweenDays = CoreCommonTypes.Date.GetNoOfExactDaysBetweenDays(rakenAr);
					double noOfExactDaysBetweenDays2 = CoreCommonTypes.Date.GetNoOfExactDaysBetweenDays(formRakenAr);
					// Equal day counts give no message. A zero count on either side suppresses
					// both warnings.
					if (noOfExactDaysBetweenDays2 > noOfExactDaysBetweenDays && noOfExactDaysBetweenDays2 != 0.0 && noOfExactDaysBetweenDays != 0.0)
					{
						string type = "Varning";
						string titel = "Blankett " + CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(formNo).Replace("P_", "") + " har ett längre räkenskapsår än på NE(NEA).";
						string description = "På blankett " + CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(formNo).Replace("P_", "") + " är räkenskapsåret " + formRakenAr + " och påblankett NE är räkenskapsåret " + rakenAr;
						messageList.Add(new FormMessage(type, titel, description, WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, multNo), CoreMainForm.MainForm.MakeControlNo(formNo * 1000L, rakenArFieldNo)));
					}
					else
					{
						if (noOfExactDaysBetweenDays2 < noOfExactDaysBetweenDays && noOfExactDaysBetweenDays2 != 0.0 && noOfExactDaysBetweenDays != 0.0)
						{
							string type = "Varning";
							string titel = "Blankett " + CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(formNo).Replace("P_", "") + " har ett kortare räkenskapsår än på NE(NEA).";
							string description = "På blankett " + CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(formNo).Replace("P_", "") + " är räkenskapsåret " + formRakenAr + " och påblankett NE är räkenskapsåret " + rakenAr;
							messageList.Add(new FormMessage(type, titel, description, WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, multNo), CoreMainForm.MainForm.MakeControlNo(formNo * 1000L, rakenArFieldNo)));
						}
					}
					multNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(formNo, multNo);
				}
				i++;
			}
		}
		/// <summary>
		/// Looks only at the first instance of form 187 and returns its instance number when the
		/// given form is linked to it, otherwise 0.
		/// </summary>
		private long IsConnectedToNE(long formNo, long multNo)
		{
			long firstMultNoInForm = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(187L);
			if (WinSkattMainClass.WinSkattMain.Instance.FormModel.IsLinkedTo(formNo, multNo, 187L, firstMultNoInForm))
			{
				return firstMultNoInForm;
			}
			return 0L;
		}
		/// <summary>
		/// Scans every instance of form 188 and returns the first linked one. When none is linked,
		/// the loop runs until `GetNextMultNoInForm` yields 0, and that 0 is returned.
		/// </summary>
		private long IsConnectedToNEA(long formNo, long multNo)
		{
			long neaFormNo = 188L;
			long neaMultNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(neaFormNo);
			while (neaMultNo != 0L)
			{
				if (WinSkattMainClass.WinSkattMain.Instance.FormModel.IsLinkedTo(formNo, multNo, neaFormNo, neaMultNo))
				{
					break;
				}
				neaMultNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(neaFormNo, neaMultNo);
			}
			return neaMultNo;
		}
		/// <summary>
		/// Validates the period in the base data and then the period fields of forms 197 and 241. A
		/// missing base period is a file-level error (no form, control -1) whenever the main form
		/// is set and is not 102.
		/// </summary>
		private void CheckRaken(ref List<FormMessage> messageList)
		{
			long mainForm = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetMainForm(null);
			string rakenAr = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr;
			if (mainForm != 0L && mainForm != 102L && rakenAr.Length == 0)
			{
				string type = "Fel";
				string titel = "Räkenskapsår saknas i basuppgifterna";
				string description = "Fältet för räkenskapsår i basuppgifterna måste vara ifyllt för att du ska få korrekt streckkod på dina blanketter samt för att få rätt blankettnamn vid export av SRU-uppgifter.";
				messageList.Add(new FormMessage(type, titel, description, null, -1L));
			}
			// Splitting an empty or dash-free period gives one part, so `endYear` becomes "" and
			// the year warning below is skipped.
			string[] rakenArParts = rakenAr.Split(new char[]
			{
				'-'
			});
			string endYear = (rakenArParts.Length > 1) ? rakenArParts[1] : "";
			endYear = CoreCommonTypes.Date.GetYearFromFullDate(endYear);
			// The end year is matched with `Contains`, so any extracted year string holding "2017"
			// passes.
			if (endYear != "" && !endYear.Contains("2017") && mainForm != 0L)
			{
				string type = "Varning";
				string titel = "Räkenskapsåret avslutas inte under 2017";
				string description = "Det räkenskapsår som angivits under Basuppgifter för deklarant avslutas inte under 2017. Denna version av programmet är avsett för inkomstdeklarationer för räkenskapsår som avslutas under 2017. Ska du göra något annat än en inkomstdeklaration kan du bortse från varningen.";
				messageList.Add(new FormMessage(type, titel, description, null, -1L));
			}
			long formNo = 197L;
			long multNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo);
			while (multNo != 0L)
			{
				string xField = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(197000006L, multNo, null);
				string xField2 = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(197000007L, multNo, null);
				string[] array2 = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Split(new char[]
				{
					'-'
				});
				// A late-period warning needs both period fields on the form and a nonempty end in
				// the base period. It fires when the two derived periods differ and the form's end
				// date is numerically later, e.g. 20180430 against 20171231. Both dates must use
				// the same digit layout for this comparison to hold.
				if (xField.Length != 0 && xField2.Length != 0 && array2.Length > 1 && array2[1] != "")
				{
					string period = WinSkattMainClass.WinSkattMain.GetPeriod("", "", false);
					string period2 = WinSkattMainClass.WinSkattMain.GetPeriod(xField + "-" + xField2, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo, true);
					if (period != period2 && CoreCommonTypes.FormatString.StringToDouble(xField2) > CoreCommonTypes.FormatString.StringToDouble(array2[1]))
					{
						string type = "Varning";
						string titel = "Blankett N3B ska inte lämnas nu";
						string description = "Enligt nya regler i IL 1 kap 14 § ska inkomster från ett\nhandelsbolag beskattas hos delägarna det beskattningsår som motsvarar\nhandelsbolagets eller om beskattningsåret inte avser samma period - det\nbeskattningsår som går ut närmaste efter handelsbolagets räkenskapsår.";
						messageList.Add(new FormMessage(type, titel, description, WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, multNo), 197000007L));
					}
				}
				// A missing period points at field 6 unless only field 7 is empty. Both empty
				// gives 6, only 6 empty gives 6, and only 7 empty gives 7.
				if (xField.Length == 0 || xField2.Length == 0)
				{
					long affectedControlNo = 197000006L;
					if (xField2.Length == 0 && xField.Length != 0)
					{
						affectedControlNo = 197000007L;
					}
					string type = "Varning";
					string titel = "Handelsbolagets räkenskapsår saknas på N3B";
					string description = "Handelsbolagets räkenskapsår är en obligatorisk uppgift på blankett N3B";
					messageList.Add(new FormMessage(type, titel, description, WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, multNo), affectedControlNo));
				}
				multNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(formNo, multNo);
			}
			// Repeats the same two checks for form 241, with its own field numbers and the same
			// message texts.
			formNo = 241L;
			multNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo);
			while (multNo != 0L)
			{
				string xField3 = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(241000006L, multNo, null);
				string xField4 = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(241000007L, multNo, null);
				string[] array3 = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Split(new char[]
				{
					'-'
				});
				if (xField3.Length != 0 && xField4.Length != 0 && array3.Length > 1 && array3[1] != "")
				{
					string period = WinSkattMainClass.WinSkattMain.GetPeriod("", "", false);
					string period2 = WinSkattMainClass.WinSkattMain.GetPeriod(xField3 + "-" + xField4, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo, true);
					if (period != period2 && CoreCommonTypes.FormatString.StringToDouble(xField4) > CoreCommonTypes.FormatString.StringToDouble(array3[1]))
					{
						string type = "Varning";
						string titel = "Blankett N3B ska inte lämnas nu";
						string description = "Enligt nya regler i IL 1 kap 14 § ska inkomster från ett\nhandelsbolag beskattas hos delägarna det beskattningsår som motsvarar\nhandelsbolagets eller om beskattningsåret inte avser samma period - det\nbeskattningsår som går ut närmaste efter handelsbolagets räkenskapsår.";
						messageList.Add(new FormMessage(type, titel, description, WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, multNo), 241000007L));
					}
				}
				if (xField3.Length == 0 || xField4.Length == 0)
				{
					long affectedControlNo = 241000006L;
					if (xField4.Length == 0 && xField3.Length != 0)
					{
						affectedControlNo = 241000007L;
					}
					string type = "Varning";
					string titel = "Handelsbolagets räkenskapsår saknas på N3B";
					string description = "Handelsbolagets räkenskapsår är en obligatorisk uppgift på blankett N3B";
					messageList.Add(new FormMessage(type, titel, description, WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, multNo), affectedControlNo));
				}
				multNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(formNo, multNo);
			}
		}
		/// <summary>
		/// Raises a warning for each instance of form 335 whose field 900 is marked while field 47
		/// of form 900 instance 1 is nonzero. Since the form 900 value is shared, every marked
		/// instance gets its own message.
		/// </summary>
		private void CheckOvrigSkatt(ref List<FormMessage> messageList)
		{
			long firstMultNoInForm = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(335L);
			if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(900L, 1L) && firstMultNoInForm != 0L)
			{
				while (firstMultNoInForm != 0L)
				{
					if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsXSet(335000900L, firstMultNoInForm, null) && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(900005047L, 1L, null) != 0.0)
					{
						string type = "Varning";
						string titel = "Ni har fyllt i belopp på övrig preliminär skatt.";
						string description = "Ni har fyllt i belopp på raden övrig preliminär skatt i dialogen preliminär skatt besk. 2017.\nVänligen fyll i dialogen genom att klassificera skatten på rätt inkomstslag så att överföring kan ske";
						messageList.Add(new FormMessage(type, titel, description, WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormModel.GetForm(335L, firstMultNoInForm), 0L));
					}
					firstMultNoInForm = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(335L, firstMultNoInForm);
				}
			}
			// Separately warns at file level when base-data field 5 or 6 has text but field 8 is
			// zero.
			if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(900L, 1L))
			{
				string xField = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(900000005L, 1L, null);
				string xField2 = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(900000006L, 1L, null);
				double field = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(900000008L, 1L, null);
				if ((xField != string.Empty || xField2 != string.Empty) && field == 0.0)
				{
					string type = "Varning";
					string titel = "Kontrollera din kommunalskattesats.";
					string description = "Du har angivit kommun eller församling i dina basuppgifter men det finns ingen kommunalskattesats.\nSök igen efter din kommunen/församlingen i listan.\nDet kan vara så att församlingen har slagits ihop med en annan.";
					messageList.Add(new FormMessage(type, titel, description, null, -1L));
				}
			}
		}
	}
}
