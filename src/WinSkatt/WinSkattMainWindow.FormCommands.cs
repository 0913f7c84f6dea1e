/*
 * Ribbon and left-panel handlers on the main window that decide which forms may be opened, open
 * them, print them, move keyboard focus between editable fields and keep the worksheet layout
 * choice in sync with the registry. Form names are built as "P_" plus a visual form name.
 * TempMenuItemList and IsValidCombo both take such a name: the first decides whether the entry is
 * blocked, and the second decides whether it conflicts with forms already present.
 * QuickCreateNewForm and Button_Loaded run names through these checks before a form is shown or a
 * button is enabled. FocusNextCtrl walks the focus chain and falls back to
 * SetFocusOnFirstOpenField or SetFocusOnLastOpenField when focus leaves the active form's canvas.
 */
using ActiproSoftware.Windows.Controls.Ribbon;
using System;
using System.Windows;
using System.Windows.Controls;
using CoreInfo;
using CoreMain;
using WinSkattMainClass;
using System.Windows.Input;
using CoreMainForm;
using System.Windows.Documents;
using System.Globalization;
using CoreFormMode;
using System.Diagnostics;
using WinSkattDialogs;
using CoreSharedResources;
using CoreUtilities;

namespace WinSkatt
{
	public partial class WinSkattMainWindow : RibbonWindow {

		/// <summary>
		/// Opens the quick-create dialog and, if a form number was chosen (0 means none), runs that
		/// form through three gates before showing it: membership in the menu list, the
		/// TempMenuItemList block list with skip set, and the IsValidCombo conflict check. Each
		/// failed gate shows its own alert and stops.
		/// </summary>
		private void QuickCreateNewForm(object sender, RoutedEventArgs e) {
			CoreSharedResources.Dialogs.QuickCreateFormDlg qcd = new CoreSharedResources.Dialogs.QuickCreateFormDlg();
			qcd.ShowDialog();
		  	if (qcd.formNo != 0) {
				// The membership check just below uses this name as built, so it is
				// case-sensitive. The two later checks receive it upper-cased, because their
				// switch labels are all upper case.
				string shortFormName = "P_" + ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(qcd.formNo));
				if (WinSkattMainClass.WinSkattMain.Instance.ListBilagorInMenues.Contains(shortFormName)) { 
					// skip is true here, so TempMenuItemList leaves out its FormExist-based
					// conflicts for the R3 and 3K groups. IsValidCombo runs next and checks those
					// same forms, reporting them with the "not allowed in this declaration" alert
					// instead.
					if (!TempMenuItemList(shortFormName.ToUpper(), true)) {
						if (IsValidCombo(shortFormName.ToUpper())) {
							// An existing form is detected by testing its first multiple number.
							// If there is none, the form is opened at the first free multiple
							// instead.
							if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(qcd.formNo, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(qcd.formNo))) {
								long use = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(qcd.formNo);
								// The user is asked only when the form has more than one multiple.
								// For example, with first 1 and last 3 the picker opens, and
								// cancelling it keeps use at 1.
								if (use != WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(qcd.formNo)) {
									AskForMultiple.Open(qcd.formNo, "Välj multipel att gå till");
									if (!AskForMultiple.Cancel) {
										use = AskForMultiple.GetMultNo();
									}
								}
								WinSkattMainClass.WinSkattMain.Instance.ShowForm(qcd.formNo, use);
							} else {
								WinSkattMainClass.WinSkattMain.Instance.ShowForm(qcd.formNo, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstFreeMultNoInForm(qcd.formNo));
							}
						} else {
							CoreSharedResources.Dialogs.QuickMessage.Show("Denna blankett är inte tillåten i denna deklaration.", "Fel", CoreSharedResources.Dialogs.QuickMessage.Type.Alert, CoreSharedResources.Dialogs.QuickMessage.Image.WarningBlank);
						}
					} else {
						CoreSharedResources.Dialogs.QuickMessage.Show("Denna blankett är ännu inte tillåten i programmet.", "Fel", CoreSharedResources.Dialogs.QuickMessage.Type.Alert, CoreSharedResources.Dialogs.QuickMessage.Image.WarningBlank);
					}
				} else {
					CoreSharedResources.Dialogs.QuickMessage.Show("Denna blankett är inte tillåten.", "Fel", CoreSharedResources.Dialogs.QuickMessage.Type.Alert, CoreSharedResources.Dialogs.QuickMessage.Image.WarningBlank);
				}
		   }
		}

		/// <summary>
		/// Returns false when the form named by formName conflicts with forms already in the
		/// declaration, and true otherwise. Any name not listed falls to default and is allowed.
		/// Apart from the 604 test, every check looks only at multiple 1 of the other forms.
		/// </summary>
		private bool IsValidCombo(string formName) {
			switch (formName) {
				case "P_2S":
				case "P_R2":
					// This case checks the model (FormModel.GetFirstMultNo) rather than AnyForm.
					// Any nonzero first multiple for 604 blocks the form.
					if (WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(604) != 0) {
						return false;
					}
					// The form is blocked only when both 190 and 214 exist; either one alone still
					// allows it.
					return !(WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(190, 1) && WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(214,1));
				case "P_R3":
				case "P_3S":
				case "P_R3P4":
				case "P_3SP4":
					// A single existing form among 135, 203 and 213 is enough to block this group.
					if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(135, 1) || WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(203, 1) || WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(213, 1)) { 
						return false;
					}
					return true;
				case "P_2":
					return !(WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(190, 1) && WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(214,1));
				case "P_3K":
				case "P_3KP4":
					// Any one of 135, 202, 191, 212 or 194 existing at multiple 1 blocks the 3K
					// variants.
					if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(135, 1) || WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(202, 1) || WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(191, 1) || WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(212, 1) || WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(194, 1)) { 
						return false;
					}
					return true;
				case "P_3":
				case "P_3SU":
					return !WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(135, 1);
				case "P_4314":
				case "P_4301":
				case "P_4302":
					// These three forms are blocked only by the presence of form 409.
					if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(409, 1)) {
						return false;
					}
					return true;
				case "P_4313":
					// Form 4313 is blocked if any of 410, 415 or 411 exists.
					if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(410, 1) || WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(415, 1) || WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(411, 1)) { 
						return false;
					}
					return true;
				default:
					return true;
			}
		}

		/// <summary>
		/// Print current form
		/// </summary>
		/// <param name="sender">Button Print</param>
		/// <param name="e">event arguments</param>
		private void PrintForm(object sender, RoutedEventArgs e) {
			// Printing needs an active form; without one the click is ignored.
			if (null == WinSkattMainClass.WinSkattMain.Instance.ActiveForm) {
				return;
			}
			// Only valid if active form is a worksheet
			long formNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo;
			// Printing is allowed for FORMS-series forms numbered above 2, and for the three
			// listed numbers whatever their series.
			if (((FormInformation.FormInfo.Serie)ApplicationInfo.FormInfo.GetSerie(formNo) == FormInformation.FormInfo.Serie.FORMS && formNo > 2) || formNo == 750 || formNo == 840 || formNo == 846) { 
				// Form 750 goes through the preview dialog's print with a fixed label. All other
				// allowed forms print the active form's current page, with false passed as
				// PrintCurrentForm's first argument.
				if (formNo != 750) {
				WinSkattMainClass.WinSkattMain.Instance.PrintCurrentForm(false, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo);
				} else {
					WinSkattDialogs.PreviewDialog.Print("Innehav");
				}
			}
		}

		/// <summary>
		/// Tries to focus the next control in the specified direction. 
		/// If the focus leaves the content of the form, 
		/// it is moved to the first or last open field of the form.
		/// </summary>
		/// <param name="direction"> specifies in which way the focus should be moved.</param>
			public static void FocusNextCtrl(FocusNavigationDirection direction) {
			// Captured before moving focus, so that the wrap-around helpers can restore it if the
			// form has no open field.
			if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetType() == typeof(long)) {
				return;
			}
			UIElement lastFocusedControl = Keyboard.FocusedElement as UIElement;
			TraversalRequest request = new TraversalRequest(direction);
			UIElement uiElement = null;

			// Moves focus one step at a time in the given direction until it lands on a TextBox
			// that is not read-only. The test compares exact types, so a subclass of TextBox does
			// not end the loop.
			do {
				uiElement = Keyboard.FocusedElement as UIElement;
				// A Hyperlink is a content element rather than a UIElement, so it needs its own
				// MoveFocus call to move on.
				if (uiElement == null) {
					if (Keyboard.FocusedElement.GetType() == typeof(Hyperlink)) { 
						(Keyboard.FocusedElement as Hyperlink).MoveFocus(request);
					}
				} else {
					uiElement.MoveFocus(request);
				}
				// Focus has left the form when it reaches a bare ContentControl or any UIElement
				// that is not inside the active form's Canvas. In that case it wraps to the first
				// field when moving forward and to the last field otherwise, then stops.
				if (Keyboard.FocusedElement.GetType() == typeof(ContentControl) || (Keyboard.FocusedElement is UIElement && !WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.IsAncestorOf((Keyboard.FocusedElement as UIElement)))) {
					if (direction == FocusNavigationDirection.Next) {
						SetFocusOnFirstOpenField(lastFocusedControl);
					} else { 
						SetFocusOnLastOpenField(lastFocusedControl);
					}
					return;
				}

				// A RichTextBox ends the walk at once: it keeps focus and nothing is selected,
				// unlike a TextBox.
				if (Keyboard.FocusedElement.GetType() == typeof(RichTextBox)) {
					(Keyboard.FocusedElement as RichTextBox).Focus();
					return;
				}
			} while (!(Keyboard.FocusedElement.GetType() == typeof(TextBox)) || ((Keyboard.FocusedElement as TextBox).IsReadOnly));
			// Only a writable TextBox gets here. Its whole text is selected, so typing replaces
			// the value.
			TextBox ct = Keyboard.FocusedElement as TextBox;
			ct.Focus();
			ct.SelectAll();
		}

		/// <summary>
		/// Scans every entry of the active form's CtrlList and focuses the visible, editable,
		/// focusable and enabled TextBox or RichTextBox with the highest TabIndex. If none
		/// qualifies, focus returns to lastFocusedControl.
		/// </summary>
		public static void SetFocusOnLastOpenField(UIElement lastFocusedControl) {
			TextBox currentControl = null;
			RichTextBox currentRTB = null;
			// Starts at Int32.MinValue so that the first qualifying control always wins. Because
			// the comparison below is strict, ties keep the earlier entry: with tab indexes 3, 7,
			// 7 the second entry is chosen.
			int maxTabIndex = Int32.MinValue;
			int selectedField = 0;
			bool isTextBox = false;
			bool isRTB = false;
			string current = string.Empty;
			object cObject = null;
			int listLength = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CtrlList.Count;

			for (int i = 0; i < listLength; i++) {
				// A control's name is the canvas name, an underscore and the entry name, with "_"
				// plus the current form mode appended when a mode is set. If no element has the
				// mode-suffixed name, the plain name is tried.
				current = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.Name + "_" + WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CtrlList[i].name.ToString();
				if (FormMode.StaticInstance.CurrentFormMode.Length > 0) {
					current += "_" + FormMode.StaticInstance.CurrentFormMode;
				}
				cObject = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.FindName(current);
				if (cObject == null) {
					current = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.Name + "_" + WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CtrlList[i].name.ToString();
					cObject = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.FindName(current);
				}

				currentControl = cObject as TextBox;
				if (currentControl != null) {
					if (currentControl.IsVisible && !currentControl.IsReadOnly && currentControl.Focusable && currentControl.IsEnabled) {
						int currentIndex = currentControl.TabIndex;
						if (currentIndex > maxTabIndex) { 
							maxTabIndex = currentIndex;
							selectedField = i;
							isTextBox = true;
							isRTB = false;
						}
					}
				}
				// The RichTextBox test runs for every entry as well. A RichTextBox with a higher
				// TabIndex replaces an earlier TextBox choice and clears isTextBox.
				currentRTB = cObject as RichTextBox;
				if (currentRTB != null) {
					if (currentRTB.IsVisible && !currentRTB.IsReadOnly && currentRTB.Focusable && currentRTB.IsEnabled) {
						int currentIndex = currentRTB.TabIndex;
						if (currentIndex > maxTabIndex) {
							maxTabIndex = currentIndex;
							selectedField = i;
							isTextBox = false;
							isRTB = true;
						}
					}
				}
			}

			// cObject still holds the last element scanned, so the chosen entry's control is
			// looked up again by name, using the same mode-then-plain fallback.
			if (isTextBox | isRTB) {
				current = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.Name + "_" + WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CtrlList[selectedField].name.ToString();
				if (FormMode.StaticInstance.CurrentFormMode.Length > 0) {
					current += "_" + FormMode.StaticInstance.CurrentFormMode;
				}

				cObject = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.FindName(current);
				if (cObject == null) {
					current = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.Name + "_" + WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CtrlList[selectedField].name.ToString();
					cObject = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.FindName(current);
				}
			}

			if (isTextBox) {
				currentControl = cObject as TextBox;
				// Focus is called only when the box is not already focused. SelectAll runs either
				// way, so the whole value is always highlighted.
				if (!currentControl.IsFocused) {
					currentControl.Focus();
				}
				currentControl.SelectAll();
			} else { 
				if (isRTB) {
					currentRTB = cObject as RichTextBox;
					currentRTB.Focus();
				} else {
					// No editable field exists on the form, so focus goes back to where it was
					// before the move.
					lastFocusedControl.Focus();
				}
			}
		}

		/// <summary>
		/// Mirror of SetFocusOnLastOpenField that picks the lowest TabIndex. The differences are
		/// that a TextBox must also have a non-null Background to qualify, and that entry names are
		/// formatted with the invariant culture.
		/// </summary>
		public static void SetFocusOnFirstOpenField(UIElement lastFocusedControl) {
			TextBox currentControl = null;
			RichTextBox currentRTB = null;
			// Starts at Int32.MaxValue so that any qualifying control becomes the first candidate.
			// Ties keep the earlier entry.
			int minTabIndex = Int32.MaxValue;
			int selectedField = 0;
			bool isTextBox = false;
			bool isRTB = false;
			string current = string.Empty;
			object cObject = null;
			int listLength = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CtrlList.Count;

			for (int i = 0; i < listLength; i++) {
				current = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.Name + "_" + WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CtrlList[i].name.ToString(CultureInfo.InvariantCulture);
				if (FormMode.StaticInstance.CurrentFormMode.Length > 0) {
					current += "_" + FormMode.StaticInstance.CurrentFormMode;
				}
				cObject = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.FindName(current);
				if (cObject == null) {
					current = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.Name + "_" + WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CtrlList[i].name.ToString(CultureInfo.InvariantCulture);
					cObject = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.FindName(current);
				}
				currentControl = cObject as TextBox;
				if (currentControl != null) {
					if (currentControl.IsVisible && !currentControl.IsReadOnly && currentControl.Focusable && currentControl.IsEnabled && currentControl.Background != null) {
						int currentIndex = currentControl.TabIndex;
						if (currentIndex < minTabIndex) {
							minTabIndex = currentIndex;
							selectedField = i;
							isTextBox = true;
							isRTB = false;
							// A TabIndex of 1 stops the scan at once, so entries later in CtrlList
							// are not examined even if one of them has a lower index.
							if (currentIndex == 1) {
								break;
							}
						}
					}
				}
				currentRTB = cObject as RichTextBox;
				if (currentRTB != null) {
					if (currentRTB.IsVisible && !currentRTB.IsReadOnly && currentRTB.Focusable && currentRTB.IsEnabled) {
						int currentIndex = currentRTB.TabIndex;
						if (currentIndex < minTabIndex) {
							minTabIndex = currentIndex;
							selectedField = i;
							isTextBox = false;
							isRTB = true;
							if (currentIndex == 1) {
								break;
							}
						}
					}
				}
			}

			// The winning entry is resolved again by name because cObject points at the last
			// control visited, not at the selected one.
			if (isTextBox | isRTB) {
				current = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.Name + "_" + WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CtrlList[selectedField].name.ToString(CultureInfo.InvariantCulture);
				if (FormMode.StaticInstance.CurrentFormMode.Length > 0) {
				current += "_" + FormMode.StaticInstance.CurrentFormMode;
				}

				cObject = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.FindName(current);
				if (cObject == null) {
					current = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.Name + "_" + WinSkattMainClass.WinSkattMain.Instance.ActiveForm.CtrlList[selectedField].name.ToString(CultureInfo.InvariantCulture);
					cObject = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.FindName(current);
				}
			}

			if (isTextBox) {
				currentControl = cObject as TextBox;
				if (!currentControl.IsFocused) {
					currentControl.Focus();
				}
				currentControl.SelectAll();
			} else { 
				if (isRTB) {
					currentRTB = cObject as RichTextBox;
					currentRTB.Focus();
				} else {
					// Reached when nothing on the form can take focus; the previously focused
					// control is restored.
					lastFocusedControl.Focus();
				}
			}
		}

		/// <summary>
		/// Show a book PDF file
		/// </summary>
		/// <param name="sender">Image which holds the name of the file to be shown</param>
		/// <param name="e">event arguments</param>
		private void ShowBook(object sender, RoutedEventArgs e) {
			// Demo or unlicensed sessions get an alert and no book.
			if (WinSkattMainClass.WinSkattMain.Instance.LicenseDemo == true) {
				CoreSharedResources.Dialogs.QuickMessage.Show("Du använder en demoversion av programmet (eller en olicensierad version) och därför har du inte tillgång till böckerna.", "", CoreSharedResources.Dialogs.QuickMessage.Type.Alert, CoreSharedResources.Dialogs.QuickMessage.Image.None);
				return;
			}

			// The Image's Tag holds the base file name. The path is built as the application
			// folder, then Resources\PDF, then Tag plus ".pdf", and Process.Start opens it with
			// whatever program the system associates with that file type.
			Image book = sender as Image;
			
			// Every exception is swallowed, including a missing file, a missing viewer and a
			// sender without a Tag, so a failed open leaves no trace.
			try {
				Process.Start(WinSkattMainClass.WinSkattMain.Instance.ApplicationPath + "\\Resources\\PDF\\" + book.Tag.ToString() + ".pdf");
			} catch { }
		}

		/// <summary>
		/// Returns true when the named menu entry must be blocked or disabled, and false when it is
		/// available. Any name not listed reaches default and is blocked. When skip is true, the
		/// FormExist-based conflicts of the R3 and 3K groups are ignored, leaving only the model
		/// and form-198 tests.
		/// </summary>
		private bool TempMenuItemList(string formName, bool skip=false) {
			// Computed once for the cases below: true when form 198 exists at its own first
			// multiple.
			bool isForm198 = WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(198, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(198));

			switch (formName) {
				case "P_SBCU":
				case "P_SBNE":
				case "P_BRFAVG":
				case "P_SLUTLIGSKATT":
				case "P_K10M":
				case "P_BSCU":
				case "P_BSNE":
				case "P_SHCU":
				case "P_SHNE":
				case "P_SSCU":
				case "P_SSNE":
					// These entries, like the other lists that only return false, are always
					// available whatever else is in the declaration.
					return false;
				case "P_2600":
				case "P_2604":
					return false;
				case "P_EGEN":
				case "P_FRI":
				case "P_ARSMOMS":
				case "P_BSLUT":
				case "P_MOMSD":
				case "P_N8":
				case "P_N7":
				case "P_N4":
				case "P_N3B":
				case "P_K8":
				case "P_K7":
				case "P_BUFS":
				case "P_BUFL":
				case "P_BUFI":
				case "P_BUFH":
				case "P_2010":
				case "P_K11":
				case "P_4804":
				case "P_4809":
				case "P_4639":
					return false;
				case "P_2S":
				case "P_R2":
				case "P_2SP4":
				case "P_R2P4":
					// The 2S/R2 group, with and without P4, is blocked when the model has a first
					// multiple for any of 604, 410, 411 or 415, or when form 198 exists.
					if ((WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(604) != 0
						|| WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(410) != 0
						|| WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(411) != 0
						|| WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(415) != 0)
						|| isForm198) { 
						return true;
					}
					return false;
				case "P_QUADETIX":
				case "P_BPBF":
				case "P_BPFAB":
				case "P_BAR":
				case "P_BAAHB":
				case "P_BAAB":
				case "P_1150":
				case "P_1233":
				case "P_1110R":
				case "P_1110J":
				case "P_1212":
				case "P_1200":
				case "P_1200R":
				case "P_BAA":
				case "P_KU10":
				case "P_KUSAM":
				case "P_KU31":
				case "P_KU20":
				case "P_KU25":
				case "P_KU28":
				case "P_UTDELUTRYMME":
				case "P_UTDELUTRYMME2":
				case "P_LONEKRAV":
				case "P_KL":
				case "P_FR":
				case "P_RU":
				case "P_K2":
				case "P_K4":
				case "P_K5":
				case "P_K6":
				case "P_K10":
				case "P_K10A":
				case "P_K12":
				case "P_K13":
				case "P_K15A":
				case "P_K15B":
				case "P_2197":
				case "P_2198":
				case "P_2199":
				case "P_2110B":
				case "P_NE":
				case "P_NEA":
				case "P_2150":
				case "P_N3A":
				case "P_2196":
				case "P_T1":
				case "P_T2":
				case "P_BAT":
				case "P_BSA":
				case "P_BSU":
				case "P_BK10":
				case "P_BFU":
				case "P_BIA":
				case "P_BNE":
				case "P_BRE":
				case "P_FN6":
				case "P_BJB":
				case "P_SB2":
				case "P_SB1":
				case "P_1200F":
				case "P_1200IF":
				case "P_BAAH":
				case "P_BPN":
				case "P_BBLS":
				case "P_BN6":
				case "P_BRN":
				case "P_BPF":
				case "P_4805":
				case "P_BBF":
				case "P_BPR":
				case "P_BPJ":
				case "P_4805NY":
				case "P_LON":
				case "P_BSKA":
				case "P_BSK":
				case "P_BDF":
				case "P_BR":
				case "P_4893":
				case "P_4620":
				case "P_4813":
				case "P_2191":
				case "P_2192":
				case "P_FOLJEBREVREKO":
				case "P_ANVANDARINFO":
				case "P_R22":
				case "P_BJA":
				case "P_DEBABHB":
				case "P_DEBFYS":
				case "P_4305":
				case "P_4318":
				case "P_4350":
				case "P_2705":
				case "P_2703":
				case "P_4303":
				case "P_2320":
				case "P_KOMP":
				case "P_BN":
				case "P_BERAKNINGSHJALP":
				case "P_4311":
				case "P_5319":
				case "P_6891":
				case "P_N4P4":
				case "P_N3BP4":
				return false;
				case "P_3":
				case "P_3SU":
				case "P_3P4":
				case "P_3SUP4":
				case "P_4313":
					// This group, together with 4313, is blocked by any of 410, 411 or 415 in the
					// model. Form 198 does not count here.
					if (WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(410) != 0
						|| WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(411) != 0
						|| WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(415) != 0) {
						return true;
					} 
					return false;
				case "P_1M":
				case "P_1":
				case "P_4314":
				case "P_4301":
				case "P_4302":
				case "P_4315":
					// Blocked only when the model holds a multiple of form 409.
					if (WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(409) != 0)
						return true;
					return false;
				case "P_2":
				case "P_2P4":
				case "P_4":
				case "P_4P4":
				case "P_4S":
				case "P_4SP4":
				case "P_4DU":
				case "P_4DUP4":
				case "P_R4":
				case "P_R4P4":
					// Same test as the 2S group, but form 604 is not part of it.
					if ((WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(410) != 0
						|| WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(411) != 0
						|| WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(415) != 0)
						|| isForm198) {
						return true;
					}
					return false;
				case "P_R3":
				case "P_3S":
				case "P_R3P4":
				case "P_3SP4":
					// Because && binds tighter than ||, the condition reads as ((203 or 213
					// exists) and not skip) or any of 410/411/415 in the model or form 198. For
					// example, with skip true and only form 203 present, the result is false.
					if ((WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(203, 1) 
						|| WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(213, 1)) && !skip ||
						(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(410) != 0
						|| WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(411) != 0
						|| WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(415) != 0)
						|| isForm198) {
						return true;
					}
					return false; 
				case "P_3K":
				case "P_3KP4":
					// Same precedence as the R3 case: the FormExist group counts only when skip is
					// false. Form 198 plays no part for the 3K variants.
					if ((WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(202, 1) 
						|| WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(191, 1) 
						|| WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(212, 1)
						|| WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(194, 1)) && !skip ||
						(WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(410) != 0
						|| WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(411) != 0
						|| WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(415) != 0)) {
						return true;
					}
					return false;

				default:
					return true;
			}
		}

		/// <summary>
		/// Loaded action for buttons in left panel
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">event arguments</param>
		private void Button_Loaded(object sender, RoutedEventArgs e) {
			// Each left-panel button's Tag carries the form name given to TempMenuItemList, with
			// the default skip of false so that every conflict counts.
			ActiproSoftware.Windows.Controls.Ribbon.Controls.Button control = sender as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;
			string tag = control.Tag.ToString();
			if (TempMenuItemList(tag)) {
				// For these three tags a disabled button also gets a tooltip. It is shown on the
				// disabled control and placed at the mouse, so the user can see why the entry is
				// unavailable.
				if (tag == "P_4314" || tag == "P_4315" || tag == "P_BN") {
					ToolTipService.SetIsEnabled(control, true);
					ToolTipService.SetToolTip(control, "Denna aktiveras i höst, tills vidare hänvisar vi till Besk 2014.");
					ToolTipService.SetShowOnDisabled(control, true);
					ToolTipService.SetPlacement(control, System.Windows.Controls.Primitives.PlacementMode.Mouse);
				}
				control.IsEnabled = false;
			} else {
				// An enabled button has its tooltip cleared and turned off. This undoes any
				// tooltip set on an earlier load while it was disabled.
				control.IsEnabled = true;
				ToolTipService.SetShowOnDisabled(control, false);
				ToolTipService.SetToolTip(control, null);
				ToolTipService.SetIsEnabled(control, false);
			}
		}

		private void WorksheetAppearanceInitialized(object sender, EventArgs e) {
			// Raised while this method sets IsChecked below. Those changes fire
			// WorksheetAppearance_Changed, which returns at once while the flag is set, so nothing
			// is written back to the registry.
			WorksheetAppearanceInitializing = true;
			RadioButton rpbWorksheetAppearanceRadioButton_Bredd = this.FindName("rpbWorksheetAppearanceRadioButton_Bredd") as RadioButton;
			RadioButton rpbWorksheetAppearanceRadioButton_Center = this.FindName("rpbWorksheetAppearanceRadioButton_Center") as RadioButton;
			RadioButton rpbWorksheetAppearanceRadioButton_Vänster = this.FindName("rpbWorksheetAppearanceRadioButton_Vänster") as RadioButton;
			RadioButton rpbWorksheetAppearanceRadioButton_Höger = this.FindName("rpbWorksheetAppearanceRadioButton_Höger") as RadioButton;

			// The layout choice is stored as a number string under this settings key. A missing or
			// empty value is first written as "1", which WorksheetAppearance_Changed also uses for
			// the Center button, and is then read back.
			ModifyRegistry key = WinSkattMainClass.WinSkattMain.Instance.GetRegistry(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar");
			string value = key.Read("WorksheetAppearance");
			if (value == null || value == "") {
				key.Write("WorksheetAppearance", "1");
			}
			value = key.Read("WorksheetAppearance");
			// Int32.Parse throws if the stored value is not numeric. The number is cast straight
			// to the enum, so the stored digits must match the enum's values.
			WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance = (CoreMain.MainCore.WorksheetAppearanceEnum)Int32.Parse(value);

			if (WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance == CoreMain.MainCore.WorksheetAppearanceEnum.BREDD) {
				rpbWorksheetAppearanceRadioButton_Bredd.IsChecked = true;
			} else if (WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance == CoreMain.MainCore.WorksheetAppearanceEnum.CENTER) {
				rpbWorksheetAppearanceRadioButton_Center.IsChecked = true;
			} else if (WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance == CoreMain.MainCore.WorksheetAppearanceEnum.VÄNSTER) {
				rpbWorksheetAppearanceRadioButton_Vänster.IsChecked = true;
			} else if (WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance == CoreMain.MainCore.WorksheetAppearanceEnum.HÖGER) {
				rpbWorksheetAppearanceRadioButton_Höger.IsChecked = true;
			}

			// Cleared only after the matching radio button has been checked, so user clicks from
			// here on are persisted.
			WorksheetAppearanceInitializing = false;
		}

		private void StatusInitialized(object sender, EventArgs e) {
			// Forwarded to the main singleton, which owns the status handling.
			WinSkattMainClass.WinSkattMain.Instance.StatusInitialized(sender, e);
		}

		/// <summary>
		/// Persists a layout choice made by the user and applies it at once. It does nothing while
		/// WorksheetAppearanceInitialized is setting the initial state.
		/// </summary>
		private void WorksheetAppearance_Changed(object sender, RoutedEventArgs e) {
			if (WorksheetAppearanceInitializing) { 
				return;
			}
			
			RadioButton selectedRadioButton = sender as RadioButton;
			RadioButton rpbWorksheetAppearanceRadioButton_Bredd = this.FindName("rpbWorksheetAppearanceRadioButton_Bredd") as RadioButton;
			RadioButton rpbWorksheetAppearanceRadioButton_Center = this.FindName("rpbWorksheetAppearanceRadioButton_Center") as RadioButton;
			RadioButton rpbWorksheetAppearanceRadioButton_Vänster = this.FindName("rpbWorksheetAppearanceRadioButton_Vänster") as RadioButton;
			RadioButton rpbWorksheetAppearanceRadioButton_Höger = this.FindName("rpbWorksheetAppearanceRadioButton_Höger") as RadioButton;

			// The handler itself unchecks every button except the sender, so exactly one of the
			// four appears selected.
			if (selectedRadioButton != rpbWorksheetAppearanceRadioButton_Bredd) {
				rpbWorksheetAppearanceRadioButton_Bredd.IsChecked = false;
			}
			if (selectedRadioButton != rpbWorksheetAppearanceRadioButton_Center) {
				rpbWorksheetAppearanceRadioButton_Center.IsChecked = false;
			}
			if (selectedRadioButton != rpbWorksheetAppearanceRadioButton_Vänster) {
				rpbWorksheetAppearanceRadioButton_Vänster.IsChecked = false;
			}
			if (selectedRadioButton != rpbWorksheetAppearanceRadioButton_Höger) {
				rpbWorksheetAppearanceRadioButton_Höger.IsChecked = false;
			}

			// Maps the sender to the stored digit: Bredd 0, Center 1, Vänster 2, Höger 3.
			// WorksheetAppearanceInitialized reads the same digits back into the enum at startup.
			string value = "";
			if (selectedRadioButton == rpbWorksheetAppearanceRadioButton_Bredd) {
				value = "0";
			} else if (selectedRadioButton == rpbWorksheetAppearanceRadioButton_Center) {
				value = "1";
			} else if (selectedRadioButton == rpbWorksheetAppearanceRadioButton_Vänster) {
				value = "2";
			} else if (selectedRadioButton == rpbWorksheetAppearanceRadioButton_Höger) {
				value = "3";
			}

			// Written to the same key that WorksheetAppearanceInitialized reads, so the choice
			// survives a restart.
			ModifyRegistry key = WinSkattMainClass.WinSkattMain.Instance.GetRegistry(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar");
			key.Write("WorksheetAppearance", value);

			WinSkattMainClass.WinSkattMain.Instance.WorksheetAppearance = (CoreMain.MainCore.WorksheetAppearanceEnum)Int32.Parse(value);		
			// The enum is set before UpdateZoom runs, so the zoom is recalculated with the new
			// layout.
			WinSkattMainClass.WinSkattMain.Instance.UpdateZoom();
		}

		private void Status_Changed(object sender, RoutedEventArgs e) {
			// Forwarded unchanged to the main singleton, like StatusInitialized.
			WinSkattMainClass.WinSkattMain.Instance.Status_Changed(sender, e);
		}
	}
}
