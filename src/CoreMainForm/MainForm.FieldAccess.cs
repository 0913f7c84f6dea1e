/*
 * Reads and writes per-field data in the form model and mirrors read-only state and appearance
 * onto WPF controls. A field is found by splitting a numeric control number into form, page and
 * field numbers, then fetching the form for a copy number (MultNo) from FormModel, then its page,
 * then its field, and each lookup stops at the first level that is missing. Most writers change
 * the field's GetCurrent() entry, and many overloads fall back to this instance's MultNo.
 * Read-only changes are applied to both the live control and the model, while appearance changes
 * go to the model's ElementInfo and are then pushed out through UpdateCtrls. Helpers also convert
 * between numeric control numbers and string names built from a worksheet name, a page index and a
 * field number.
 */
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using Page = CoreFormModel.Page;
using CoreMain;
using CoreSharedResources.Dialogs;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;

namespace CoreMainForm {
	public partial class MainForm : FormControlEvent {
		#region Nytt Formulär 
		/// <summary>
		/// Merges props into the field's stored ElementInfo and creates ElementInfo first if the
		/// field has none. Only values that differ from their "not set" sentinel are copied, so a
		/// caller can change one property and leave the rest as they were.
		/// </summary>
		public void SetElementPropertiesInModel(long controlNo, long mult, ElementProperties props) {
			Form form;
			long pageNo = ControlNoToPageNo(controlNo);
			Field fld;
			long ctrlFldNo;
			Page pge;
			long fldFormNo = ControlNoToFormNo(controlNo);
			form = FormModel.GetForm(fldFormNo, mult);
			if (form != null) {
				pge = form.GetPage(pageNo);
				if (pge != null) {
					ctrlFldNo = ControlNoToFieldNo(controlNo);
					fld = pge.GetField(ctrlFldNo);
					if (fld != null) {
						if (fld.ElementInfo == null) {
							fld.ElementInfo = new ElementProperties();
						}

						// -1 for numbers, "" for strings, NULL for the enums and null for
						// TextDecoration all mean "leave unchanged". For example, props with
						// FontSize 12 and Width -1 change the font size and keep the stored width.
						if (props.FontSize != -1) {
							fld.ElementInfo.FontSize = props.FontSize;
						}

						if (props.Width != -1) {
							fld.ElementInfo.Width = props.Width;
						}

						if (props.Height != -1) {
							fld.ElementInfo.Height = props.Height;
						}

						if (props.TextAlignment != CoreSharedConstants.BL_TextAlignment.NULL) {
							fld.ElementInfo.TextAlignment = props.TextAlignment;
						}

						if (props.VerticalContentAlignment != CoreSharedConstants.BL_VerticalAlignment.NULL) {
							fld.ElementInfo.VerticalContentAlignment = props.VerticalContentAlignment;
						}

						if (props.ForegroundColor != "") {
							fld.ElementInfo.ForegroundColor = props.ForegroundColor;
						}

						if (props.FontName != "") {
							fld.ElementInfo.FontName = props.FontName;
						}

						if (props.FontStyle != CoreSharedConstants.BL_FontStyle.NULL) {
							fld.ElementInfo.FontStyle = props.FontStyle;
						}

						if (props.FontWeight != -1) {
							fld.ElementInfo.FontWeight = props.FontWeight;
						}

						if (props.TextDecoration != null) {
							fld.ElementInfo.TextDecoration = props.TextDecoration;
						}

						if (props.TextWrapping != CoreSharedConstants.BL_TextWrapping.NULL) {
							fld.ElementInfo.TextWrapping = props.TextWrapping;
						}

						if (props.BackgroundColor != "") {
							fld.ElementInfo.BackgroundColor = props.BackgroundColor;
						}

						// Padding has no sentinel check, so the stored padding is replaced on
						// every call.
						_ = props.Padding;
						fld.ElementInfo.Padding = props.Padding;

						// Left and Top are nullable, so here HasValue is the "not set" test.
						if (props.Left.HasValue) {
							fld.ElementInfo.Left = props.Left;
						}

						if (props.Top.HasValue) {
							fld.ElementInfo.Top = props.Top;
						}
					}
				}

				// UpdateCtrls runs whenever the form is found, even when the page or field lookup
				// failed and nothing was written.
				UpdateCtrls();
			}
		}

		/// <summary>
		/// Returns the field's stored ElementInfo. It returns a freshly constructed
		/// ElementProperties when the form, page or field is missing or the field has no
		/// ElementInfo, so callers never receive null.
		/// </summary>
		public ElementProperties GetElementPropertiesInModel(long controlNo, long mult) {
			ElementProperties prop = new ElementProperties();

			long pageNo = ControlNoToPageNo(controlNo);
			Field fld;
			long ctrlFldNo;
			Form form;
			Page pge;
			long fldFormNo = ControlNoToFormNo(controlNo);
			form = FormModel.GetForm(fldFormNo, mult);

			if (form != null) {
				pge = form.GetPage(pageNo);

				if (pge != null) {
					ctrlFldNo = ControlNoToFieldNo(controlNo);
					fld = pge.GetField(ctrlFldNo);

					if (fld != null) {
						if (fld.ElementInfo == null) {
							return prop;
						}

						prop = fld.ElementInfo;
					}
				}
			}

			return prop;
		}

		/// <summary>
		/// Stores the read-only flags on the field's current entry. The form is taken from this
		/// instance's FormNo and MultNo, while only the page and field numbers come from controlNo.
		/// </summary>
		public void SetReadOnlyOnControlInModel(long controlNo, bool readOnly, bool showTextOnly) {
			Page pge;
			long pageNo = ControlNoToPageNo(controlNo);
			Field fld;
			long ctrlFldNo;
			Form form = FormModel.GetForm(FormNo, MultNo);
			if (form != null) {
				pge = form.GetPage(pageNo);
				if (pge != null) {
					ctrlFldNo = ControlNoToFieldNo(controlNo);
					fld = pge.GetField(ctrlFldNo);
					if (fld != null) {
						fld.GetCurrent().IsReadOnly = readOnly;
						fld.GetCurrent().ShowTextOnly = showTextOnly;
					}
				}
			}
		}

		/// <summary>
		/// Shorthand for the three-argument overload with showTextOnly false.
		/// </summary>
		public static void SetReadOnlyOnControl(object control, bool readOnly) {
			SetReadOnlyOnControl(control, readOnly, false);
		}

		/// <summary>
		/// Changes how a single WPF control looks and behaves when it is read-only. Types are
		/// matched exactly with GetType(), so a subclass of one of these controls is left
		/// untouched, and control must not be null because GetType is called on it.
		/// </summary>
		public static void SetReadOnlyOnControl(object control, bool readOnly, bool showTextOnly) {
			object ctrl = control;
			// For a TextBox, the editable state gets focus, an I-beam cursor and the default style
			// and border from MainCore. The read-only state gets an arrow cursor and one of two
			// read-only styles.
			if (ctrl.GetType() == typeof(TextBox)) {
				TextBox tb = ctrl as TextBox;
				if (!readOnly) {
					tb.Focusable = true;
					tb.Cursor = Cursors.IBeam;
					tb.Style = MainCore.GetDefaultTextBoxStyle();
					tb.BorderBrush = MainCore.GetDefaultBorderBrush();
				} else {
					tb.Cursor = Cursors.Arrow;
					// In text-only mode the border brush is also cleared so the box reads as plain
					// text. Plain read-only mode keeps the current border brush.
					if (showTextOnly) {
						tb.Style = MainCore.GetReadOnlyTextOnlyTextBoxStyle();
						tb.BorderBrush = null;
					} else {
						tb.Style = MainCore.GetReadOnlyTextBoxStyle();
					}
				}
			} else if (ctrl.GetType() == typeof(RichTextBox)) {
				RichTextBox rtb = ctrl as RichTextBox;
				if (!readOnly) {
					rtb.Focusable = true;
					rtb.Cursor = Cursors.IBeam;
					rtb.BorderBrush = MainCore.GetDefaultBorderBrush();
				} else {
					rtb.Cursor = Cursors.Arrow;
					rtb.BorderBrush = null;
				}
			} else if (ctrl.GetType() == typeof(CheckBox)) {
				CheckBox cb = ctrl as CheckBox;
				if (!readOnly) {
					cb.Focusable = true;
				} else {
					cb.Focusable = false;
				}
			} else if (ctrl.GetType() == typeof(RadioButton)) {
				RadioButton rb = ctrl as RadioButton;
				if (!readOnly) {
					rb.Focusable = true;
				} else {
					rb.Focusable = false;
				}
			} else if (ctrl.GetType() == typeof(Button)) {
				Button btn = ctrl as Button;
				if (!readOnly) {
					btn.Focusable = true;
				} else {
					btn.Focusable = false;
				}
			}
		}

		/// <summary>
		/// Shorthand that makes the control read-only.
		/// </summary>
		public void SetReadOnlyOnControl(long controlNo) {
			SetReadOnlyOnControl(controlNo, true);
		}
		/// <summary>
		/// Returns early when neither a Canvas nor a Grid is present, which means no control
		/// surface is loaded.
		/// </summary>
		public void SetReadOnlyOnControl(long controlNo, bool readOnly) {
			if (Canvas == null && Grid == null) {
				return;
			}

			SetReadOnlyOnControl(controlNo, readOnly, false);
		}

		/// <summary>
		/// Updates the live control when GetControlObject finds one, and then always updates the
		/// model. The model therefore keeps the state even when no control object exists for
		/// controlNo.
		/// </summary>
		public void SetReadOnlyOnControl(long controlNo, bool readOnly, bool showTextOnly) {
			if (Canvas == null && Grid == null) {
				return;
			}

			object ctrlObj = GetControlObject(controlNo, null);
			if (ctrlObj != null) {
				SetReadOnlyOnControl(ctrlObj, readOnly, showTextOnly);
			}
			SetReadOnlyOnControlInModel(controlNo, readOnly, showTextOnly);
		}

		/// <summary>
		/// Applies the same read-only flags to each listed control in order. An empty list does
		/// nothing.
		/// </summary>
		public void SetReadOnlyOnControls(bool readOnly, bool showTextOnly, params long[] controlNos) {
			if (Canvas == null && Grid == null) {
				return;
			}

			for (int i = 0; i < controlNos.Length; i++) {
				SetReadOnlyOnControl(controlNos[i], readOnly, showTextOnly);
			}
		}

		/// <summary>
		/// Calls EnableControl for each listed control. It has the same early return as the
		/// read-only methods when no Canvas or Grid exists.
		/// </summary>
		public void EnableControls(bool enableControl, params long[] controlNos) {
			if (Canvas == null && Grid == null) {
				return;
			}

			for (int i = 0; i < controlNos.Length; i++) {
				EnableControl(controlNos[i], enableControl);
			}
		}

		/// <summary>
		/// Returns the enabled state as it is expressed by focus and visibility. A TextBox counts
		/// as disabled only when it is both non-focusable and read-only, and the other three types
		/// count as disabled only when Visibility is Hidden, so Collapsed still returns true. Any
		/// other type returns false.
		/// </summary>
		public static bool IsEnabledControl(object control) {
			object ctrl = control;
			if (ctrl.GetType() == typeof(TextBox)) {
				TextBox tb = ctrl as TextBox;
				if (!tb.Focusable && tb.IsReadOnly) {
					return false;
				} else {
					return true;
				}
			} else if (ctrl.GetType() == typeof(CheckBox)) {
				CheckBox cb = ctrl as CheckBox;
				if (cb.Visibility == Visibility.Hidden) {
					return false;
				} else {
					return true;
				}
			} else if (ctrl.GetType() == typeof(RadioButton)) {
				RadioButton rb = ctrl as RadioButton;
				if (rb.Visibility == Visibility.Hidden) {
					return false;
				} else {
					return true;
				}
			} else if (ctrl.GetType() == typeof(Button)) {
				Button btn = ctrl as Button;
				if (btn.Visibility == Visibility.Hidden) {
					return false;
				} else {
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Unlike IsEnabledControl, this reads the WPF IsEnabled property and supports only
		/// TextBox. Every other type returns false.
		/// </summary>
		public static bool IsControlEnabled(object control) {
			object ctrl = control;
			if (ctrl.GetType() == typeof(TextBox)) {
				TextBox tb = ctrl as TextBox;
				if (!tb.IsEnabled) {
					return false;
				} else {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// GetControlObject's result is passed straight on, and the static overload calls GetType()
		/// on it.
		/// </summary>
		public bool IsEnabledControl(long controlNo) {
			return (IsEnabledControl(GetControlObject(controlNo, null)));
		}

		public bool IsControlEnabled(long controlNo) {
			return (IsControlEnabled(GetControlObject(controlNo, null)));
		}

		/// <summary>
		/// Applies ElementProperties directly to a live control, using the same "not set" sentinels
		/// as SetElementPropertiesInModel. Only TextBox is handled, and other control types are
		/// ignored.
		/// </summary>
		public static void SetFieldElementProperties(object control, ElementProperties props) {
			object ctrl = control;
			if (ctrl.GetType() == typeof(TextBox)) {
				TextBox tb = ctrl as TextBox;

				if (props.FontSize != -1) {
					tb.FontSize = props.FontSize;
				}

				if (props.Width != -1) {
					tb.Width = props.Width;
				}

				if (props.Height != -1) {
					tb.Height = props.Height;
				}

				// Maps the model's alignment enum onto the WPF enum. A value outside the four
				// listed cases leaves the alignment unchanged.
				if (props.TextAlignment != CoreSharedConstants.BL_TextAlignment.NULL) {
					if (props.TextAlignment == CoreSharedConstants.BL_TextAlignment.LEFT) {
						tb.TextAlignment = TextAlignment.Left;
					} else if (props.TextAlignment == CoreSharedConstants.BL_TextAlignment.RIGHT) {
						tb.TextAlignment = TextAlignment.Right;
					} else if (props.TextAlignment == CoreSharedConstants.BL_TextAlignment.CENTER) {
						tb.TextAlignment = TextAlignment.Center;
					} else if (props.TextAlignment == CoreSharedConstants.BL_TextAlignment.JUSTIFY) {
						tb.TextAlignment = TextAlignment.Justify;
					}
				}

				if (props.VerticalContentAlignment != CoreSharedConstants.BL_VerticalAlignment.NULL) {
					if (props.VerticalContentAlignment == CoreSharedConstants.BL_VerticalAlignment.TOP) {
						tb.VerticalContentAlignment = VerticalAlignment.Top;
					} else if (props.VerticalContentAlignment == CoreSharedConstants.BL_VerticalAlignment.CENTER) {
						tb.VerticalContentAlignment = VerticalAlignment.Center;
					} else if (props.VerticalContentAlignment == CoreSharedConstants.BL_VerticalAlignment.BOTTOM) {
						tb.VerticalContentAlignment = VerticalAlignment.Bottom;
					} else if (props.VerticalContentAlignment == CoreSharedConstants.BL_VerticalAlignment.STRETCH) {
						tb.VerticalContentAlignment = VerticalAlignment.Stretch;
					}
				}

				// Color strings are converted with ElementProperties.TextToColor before they are
				// assigned as brushes.
				if (props.ForegroundColor != "") {
					tb.Foreground = ElementProperties.TextToColor(props.ForegroundColor);
				}

				if (props.FontName != "") {
					tb.FontFamily = new FontFamily(props.FontName);
				}

				if (props.FontStyle != CoreSharedConstants.BL_FontStyle.NULL) {
					if (props.FontStyle == CoreSharedConstants.BL_FontStyle.ITALIC) {
						// Any style that is neither NULL nor ITALIC becomes Normal.
						tb.FontStyle = FontStyles.Italic;
					} else {
						tb.FontStyle = FontStyles.Normal;
					}
				}

				// The stored weight is an OpenType weight number, such as 400 or 700, and it is
				// converted with FontWeight.FromOpenTypeWeight.
				if (props.FontWeight != -1) {
					tb.FontWeight = FontWeight.FromOpenTypeWeight(props.FontWeight);
				}

				if (props.TextDecoration != null) {
					tb.TextDecorations = props.TextDecoration;
				}

				if (props.TextWrapping != CoreSharedConstants.BL_TextWrapping.NULL) {
					if (props.TextWrapping == CoreSharedConstants.BL_TextWrapping.NOWRAP) {
						tb.TextWrapping = TextWrapping.NoWrap;
					}

					if (props.TextWrapping == CoreSharedConstants.BL_TextWrapping.WRAP) {
						tb.TextWrapping = TextWrapping.Wrap;
					}

					if (props.TextWrapping == CoreSharedConstants.BL_TextWrapping.WRAPWITHOVERFLOW) {
						tb.TextWrapping = TextWrapping.WrapWithOverflow;
					}
				}

				if (props.BackgroundColor != "") {
					tb.Background = ElementProperties.TextToColor(props.BackgroundColor);
				}

				// As in the model setter, padding is always applied.
				tb.Padding = props.Padding;


				// Position is set through Canvas attached properties, which only affect layout
				// when the TextBox sits in a Canvas.
				if (props.Left.HasValue) {
					Canvas.SetLeft(tb, (double)props.Left);
				}

				if (props.Top.HasValue) {
					Canvas.SetTop(tb, (double)props.Top);
				}
			}
		}

		/// <summary>
		/// Writes the properties only to the model, and SetElementPropertiesInModel then calls
		/// UpdateCtrls. A multNo of 0 selects the current MultNo, and tmpCanvas is not read.
		/// </summary>
		public void SetFieldElementProperties(long controlNo, ElementProperties props, Canvas tmpCanvas = null, long multNo = 0) {
			long mult = multNo != 0 ? multNo : GetMultNo();
			SetElementPropertiesInModel(controlNo, mult, props);
		}

		/// <summary>
		/// A multNo of 0 selects the current MultNo, as in the setter.
		/// </summary>
		public ElementProperties GetFieldElementProperties(long controlNo, long multNo = 0) {
			long mult = multNo != 0 ? multNo : GetMultNo();
			return GetElementPropertiesInModel(controlNo, mult);
		}

		public long GetMultNo() {
			return MultNo;
		}

		public long GetFormNo() {
			return FormNo;
		}

		/// <summary>
		/// Builds a string name of the form worksheetName_worksheetNo_fieldNo. Here worksheetNo is
		/// derived from how far pageNo*1000 lies past formNo*1000000, in steps of 5000. For
		/// example, formNo 3 and pageNo 3005 give tmp1 3000000 and tmp2 5000, so worksheetNo is
		/// 5000/5000+1 = 2. A difference of 0 gives 1.
		/// </summary>
		public string GetControlNo(long controlNo) { 
			long formNo = ControlNoToFormNo(controlNo);
			long pageNo = ControlNoToPageNo(controlNo);
			long fieldNo = ControlNoToFieldNo(controlNo);
			long tmp1 = formNo * 1000000;
			long tmp2 = (pageNo * 1000) - tmp1;
			long worksheetNo = tmp2 == 0 ? 1 : (tmp2 / 5000) + 1;
			return ApplicationInfo.FormInfo.GetWorksheetName(formNo) + "_" + worksheetNo.ToString() + "_" + fieldNo.ToString();
		}

		/// <summary>
		/// Resolves a string to a control number on the current form, page and copy. The string may
		/// be a plain field number or, if it contains "_", it is decoded by the string overload of
		/// ControlNoToFieldNo. An empty string or a missing form, page or field yields 0, and
		/// long.Parse throws FormatException on a non-numeric string without "_".
		/// </summary>
		public long GetControlNo(string ctrlNo) {
			if (ctrlNo.Length == 0) {
				return 0;
			}

			long FN = FormNo;
			long PN = PageNo;
			long mult = MultNo;
			long CNo = 0;
			Form form = FormModel.GetForm(FN, mult);
			if (form != null) {
				Page page = form.GetPage(PN);
				if (page != null) {
					long fieldNo = 0;
					if (ctrlNo.Contains("_")) {
						fieldNo = ControlNoToFieldNo(ctrlNo);
					} else {
						fieldNo = long.Parse(ctrlNo);
					}
					Field fld = page.GetField(fieldNo);
					if (fld != null) {
						CNo = fld.ControlNo;
					}
				}
			}


			return CNo;
		}

		/// <summary>
		/// Only the element count is checked. GetPageNo and the string-array GetControlNo read
		/// indexes 0 to 3, so callers need at least four parts.
		/// </summary>
		public bool GetIsControlNoValid(string[] stringArray) {
			if (stringArray.Length >= 4) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Parts 0 and 1 are rejoined with "_" to form the worksheet name, and part 2 is a 1-based
		/// page index. For example, worksheet number 3 and page index 2 give (3000000 + 5000) /
		/// 1000 = 3005.
		/// </summary>
		public long GetPageNo(string[] stringArray) {
			long WorkSheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(stringArray[0] + "_" + stringArray[1]);
			return ((WorkSheetNo * 1000000) + ((long.Parse(stringArray[2]) - 1) * 5000)) / 1000;
		}

		/// <summary>
		/// Uses the same base as GetPageNo but without the division, and adds the field number from
		/// part 3. For example, worksheet 3, page index 2 and field 17 give 3000000 + 5000 + 17 =
		/// 3005017.
		/// </summary>
		public long GetControlNo(string[] stringArray) {
			long WorkSheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(stringArray[0] + "_" + stringArray[1]);
			long BasePageNo = (WorkSheetNo * 1000000) + ((long.Parse(stringArray[2]) - 1) * 5000);
			long FieldNo = long.Parse(stringArray[3]);
			return BasePageNo + FieldNo;
		}

		/// <summary>
		/// Clears the field of the current copy.
		/// </summary>
		public void SetField(long controlNo) {
			SetField(controlNo, null);
		}
		/// <summary>
		/// Uses the current MultNo. When formModel is null, the instance's FormModel is used.
		/// </summary>
		public void SetField(long controlNo, object value, FormModel formModel = null) {
			long multNo = MultNo;
			SetField(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo, value, formModel);
		}
		public void SetField(long controlNo, object value, long multNo, FormModel formModel = null) {
			SetField(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo, value, formModel);
		}

		/// <summary>
		/// Writes data into the field's current entry, and the way the value is stored depends on
		/// the field's type code. A missing form, page or field shows a message through
		/// QuickMessage and changes nothing. A type code not listed in any branch is silently
		/// ignored.
		/// </summary>
		public void SetField(long formNo, long pageNo, long fieldNo, long multNo, object data, FormModel formModel = null) {
			Page pge;
			Form form;
			if (formModel == null) {
				form = FormModel.GetForm(formNo, multNo);
			} else {
				form = formModel.GetForm(formNo, multNo);
			}

			if (form != null) {
				pge = form.GetPage(pageNo);
				if (pge != null) {
					Field fld = pge.GetField(fieldNo);
					if (fld != null) {
						// Text-only types store data.ToString(), and null stores "". Value is left
						// as it was.
						if (fld.Type == "X" || fld.Type == "CX" || fld.Type == "CXF" || fld.Type == "CXS" || fld.Type == "XF" || fld.Type == "XS" || fld.Type == "CB" || fld.Type == "Z1" || fld.Type == "Z1_S1" || fld.Type == "Z2" || fld.Type == "P" || fld.Type == "ORG" || fld.Type == "ORG2" || fld.Type == "XN" || fld.Type == "CXN") {
							if (data != null) {
								fld.GetCurrent().Text = data.ToString();
							} else {
								fld.GetCurrent().Text = "";
							}
						} else if (fld.Type == "D" || fld.Type == "DS" || fld.Type == "DD" || fld.Type == "DDS" || fld.Type == "DN" || fld.Type == "L" || fld.Type == "LF" || fld.Type == "LS" || fld.Type == "LN" || fld.Type == "F" || fld.Type == "FD" || fld.Type == "FS") {
							var tValue = data == null || data.ToString() == "" ? 0.0 : Convert.ToDouble(data);

							// Only a finite non-zero number is stored as both Value and Text. For
							// example, data 0 or NaN falls to the else branch, where ShowZero
							// decides between Value 0 with Text "0" and Value null with Text "".
							if (data != null && !(tValue == 0) && !Double.IsInfinity(tValue) && !Double.IsNaN(tValue) && !Double.IsNegativeInfinity(tValue) && !Double.IsPositiveInfinity(tValue)) {
								// The L family is stored after passing through CTMath.Round, while
								// the other numeric types keep the converted double as it is.
								if (fld.Type == "L" || fld.Type == "LF" || fld.Type == "LS" || fld.Type == "LN") {
									fld.GetCurrent().Value = CTMath.Round(Convert.ToDouble(data));
								} else {
									fld.GetCurrent().Value = Convert.ToDouble(data);
								}

								// Text keeps the caller's string form with spaces removed, so it
								// may differ from the rounded Value.
								fld.GetCurrent().Text = data.ToString().Replace(" ", "");
							} else {
								if (fld.GetCurrent().ShowZero) {
									fld.GetCurrent().Value = 0;
									fld.GetCurrent().Text = "0";
								} else {
									fld.GetCurrent().Value = null;
									fld.GetCurrent().Text = "";
								}

							}
						} else if (fld.Type == "A" || fld.Type == "AF" || fld.Type == "AN") {
							// Hyphens are stripped from the text for the A family.
							if (data != null) {
								fld.GetCurrent().Text = data.ToString().Replace("-", "");
							} else {
								fld.GetCurrent().Text = "";
							}
						} else if (fld.Type == "C" || fld.Type == "CN" || fld.Type == "CS" || fld.Type == "RB" || fld.Type == "RBS") {
							// Check-style types store the number in Value. Null clears both Value
							// and Text.
							if (data != null) {
								fld.GetCurrent().Value = Convert.ToDouble(data);
								// Text is "X" for a value of 1 and empty for any other value.
								if (fld.GetCurrent().Value == 1) {
									fld.GetCurrent().Text = "X";
								} else {
									fld.GetCurrent().Text = "";
								}
							} else {
								fld.GetCurrent().Value = null;
								fld.GetCurrent().Text = "";
							}
						} else if (fld.Type == "CBO") {
							if (data != null) {
								fld.GetCurrent().Text = data.ToString();
							} else {
								fld.GetCurrent().Text = "";
							}
						} else if (fld.Type == "DTP") {
							if (data != null) {
								fld.GetCurrent().Text = data.ToString().Replace("-", "");
							} else {
								fld.GetCurrent().Text = "";
							}
						} else if (fld.Type == "IMG") {
							if (data != null) {
								fld.GetCurrent().Text = data.ToString();
							} else {
								fld.GetCurrent().Text = "";
							}
						} else if (fld.Type == "BCODE") {
							if (data != null) {
								fld.GetCurrent().Text = data.ToString();
							} else {
								fld.GetCurrent().Text = "";
							}
						}
					} else {
						QuickMessage.Show("SetField anropas med icke existerande fältnummer!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
					}
				} else {
					QuickMessage.Show("SetField anropas med icke existerande sidanummer!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
				}
			} else {
				QuickMessage.Show("SetField anropas med icke existerande blankett!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
			}
		}

		/// <summary>
		/// Uses the current MultNo.
		/// </summary>
		public void SetDefaultText(long controlNo, object value) {
			long multNo = MultNo;
			SetDefaultText(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo, value);
		}

		public void SetDefaultText(long controlNo, object value, long multNo) {
			SetDefaultText(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo, value);
		}

		/// <summary>
		/// Sets DefaultText on the field's current entry, storing "" for null. Missing levels are
		/// reported through QuickMessage, as in SetField.
		/// </summary>
		public void SetDefaultText(long formNo, long pageNo, long fieldNo, long multNo, object data) {
			Page pge;
			Form form = FormModel.GetForm(formNo, multNo);
			if (form != null) {
				pge = form.GetPage(pageNo);
				if (pge != null) {
					Field fld = pge.GetField(fieldNo);
					if (fld != null) {
						if (data != null) {
							fld.GetCurrent().DefaultText = data.ToString();
						} else {
							fld.GetCurrent().DefaultText = "";
						}
					} else {
						QuickMessage.Show("SetDefaultText anropas med icke existerande fältnummer!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
					}
				} else {
					QuickMessage.Show("SetDefaultText anropas med icke existerande sidanummer!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
				}
			} else {
				QuickMessage.Show("SetDefaultText anropas med icke existerande blankett!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
			}
		}

		/// <summary>
		/// Uses the current MultNo.
		/// </summary>
		public string GetFieldText(long controlNo) {
			long multNo = MultNo;
			return GetFieldText(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo);
		}

		public string GetFieldText(long controlNo, long multNo) {
			return GetFieldText(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo);
		}

		/// <summary>
		/// Returns "" both for an empty field and, after a message, for a missing form, page or
		/// field. Only the field-level message includes MoreInfo.
		/// </summary>
		public string GetFieldText(long formNo, long pageNo, long fieldNo, long multNo) {
			Page pge;
			Form form = FormModel.GetForm(formNo, multNo);
			if (form != null) {
				pge = form.GetPage(pageNo);
				if (pge != null) {
					Field fld = pge.GetField(fieldNo);
					if (fld != null) {
						// Text is returned when the field holds a Value or non-empty Text. SetField
						// never sets Value for plain text types, so their Text is checked as well.
						if (fld.GetCurrent().Value.HasValue || !string.IsNullOrEmpty(fld.GetCurrent().Text)) {
							return fld.GetCurrent().Text;
						} else {
							return "";
						}
					} else {
						QuickMessage.Show("GetFieldText anropas med icke existerande fältnummer!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
					}
				} else {
					QuickMessage.Show("GetFieldText anropas med icke existerande sidanummer!");
				}
			} else {
				QuickMessage.Show("GetFieldText anropas med icke existerande blankett!");
			}
			return "";
		}

		/// <summary>
		/// Uses the current MultNo.
		/// </summary>
		public Field GetFieldObj(long controlNo) {
			long multNo = MultNo;
			return GetFieldObj(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo);
		}

		/// <summary>
		/// Returnerar Field objektet beroende på controlNo och multNo.
		/// </summary>
		/// <param name="controlNo">ControlNo på Fältet</param>
		/// <param name="multNo">Versionen på blanketten</param>
		/// <returns>Field</returns>
		public Field GetFieldObj(long controlNo, long multNo) {
			return GetFieldObj(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo);
		}

		/// <summary>
		/// Returnerar Field objektet beroende på formNo, pageNo, fieldNo och multNo.
		/// </summary>
		/// <param name="formNo">FormNo på Fältet</param>
		/// <param name="pageNo">PageNo på Fältet</param>
		/// <param name="fieldNo">FiledNo på Fältet</param>
		/// <param name="multNo">Versionen på blanketten</param>
		/// <returns>Field</returns>
		public Field GetFieldObj(long formNo, long pageNo, long fieldNo, long multNo) {
			// Shows a message and returns null when any level is missing, so callers must check
			// for null.
			Page pge;
			Form form = FormModel.GetForm(formNo, multNo);
			if (form != null) {
				pge = form.GetPage(pageNo);
				if (pge != null) {
					Field fld = pge.GetField(fieldNo);
					if (fld != null) {
						return fld;
					} else {
						QuickMessage.Show("GetFieldObj anropas med icke existerande fältnummer!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
					}
				} else {
					QuickMessage.Show("GetFieldObj anropas med icke existerande sidanummer!");
				}
			} else {
				QuickMessage.Show("GetFieldObj anropas med icke existerande blankett!");
			}
			return null;
		}

		/// <summary>
		/// Uses the current MultNo. A null formModel selects the instance's FormModel.
		/// </summary>
		public double GetField(long controlNo, FormModel formModel = null) {
			long multNo = MultNo;
			return GetField(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo, formModel);
		}
		public double GetField(long controlNo, long multNo, FormModel formModel = null) {
			return GetField(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo, formModel);
		}

		/// <summary>
		/// Returns Value, or 0 when it is unset. A missing form, page or field also returns 0 after
		/// a message, so 0 alone does not tell these cases apart.
		/// </summary>
		public double GetField(long formNo, long pageNo, long fieldNo, long multNo, FormModel formModel = null) {
			Page pge;
			Form form;
			if (formModel == null) {
				form = FormModel.GetForm(formNo, multNo);
			} else {
				form = formModel.GetForm(formNo, multNo);
			}
			if (form != null) {
				pge = form.GetPage(pageNo);
				if (pge != null) {
					Field fld = pge.GetField(fieldNo);
					if (fld != null) {
						if (fld.GetCurrent().Value.HasValue) {
							return fld.GetCurrent().Value.Value;
						} else {
							return 0;
						}
					} else {
						QuickMessage.Show("GetField anropas med icke existerande fältnummer!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
					}
				} else {
					QuickMessage.Show("GetField anropas med icke existerande sidanummer!");
				}
			} else {
				QuickMessage.Show("GetField anropas med icke existerande blankett!");
			}

			return 0;
		}

		/// <summary>
		/// Uses the current MultNo.
		/// </summary>
		public bool IsUserChangedField(long ControlNo, FormModel formModel = null) {
			return IsUserChangedField(ControlNo, MultNo, formModel);
		}

		/// <summary>
		/// Returns false without any message when the form, page or field is missing.
		/// </summary>
		public bool IsUserChangedField(long ControlNo, long multNo, FormModel formModel = null) {
			Form form;
			long formNo = ControlNoToFormNo(ControlNo);

			if (formModel == null) {
				form = FormModel.GetForm(formNo, multNo);
			} else {
				form = formModel.GetForm(formNo, multNo);
			}
			if (form != null) {
				long PageNo = ControlNoToPageNo(ControlNo);
				Page page = form.GetPage(PageNo);
				if (page != null) {
					long fieldNo = ControlNoToFieldNo(ControlNo);
					Field fld = page.GetField(fieldNo);
					if (fld != null && fld.GetCurrent().IsUserChangedField) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Marks the field of the current copy as typed in by the user.
		/// </summary>
		public void SetUserChangedField(long controlNo) {
			SetUserChangedField(controlNo, true);
		}
		/// <summary>
		/// Uses GetMultNo(), which returns the current MultNo.
		/// </summary>
		public void SetUserChangedField(long controlNo, bool action, FormModel formModel = null) {
			long mult = GetMultNo();
			SetUserChangedField(controlNo, mult, action, formModel);
		}

		/// <summary>
		/// Sets or clears the user-changed flag on the field's current entry. A missing form, page
		/// or field is skipped silently.
		/// </summary>
		public void SetUserChangedField(long ControlNo, long multNo, bool action, FormModel formModel = null) {
			Form form;
			long formNo = ControlNoToFormNo(ControlNo);

			if (formModel == null) {
				form = FormModel.GetForm(formNo, multNo);
			} else {
				form = formModel.GetForm(formNo, multNo);
			}

			if (form != null) {
				long PageNo = ControlNoToPageNo(ControlNo);
				Page page = form.GetPage(PageNo);

				if (page != null) {
					long fieldNo = ControlNoToFieldNo(ControlNo);
					Field fld = page.GetField(fieldNo);
					if (fld != null) {
						fld.GetCurrent().IsUserChangedField = action;
					}
				}
			}
		}

		/// <summary>
		/// Uses the current MultNo.
		/// </summary>
		public void SetShowZero(bool show, params long[] controlNos) {
			SetShowZero(MultNo, show, controlNos);
		}

		/// <summary>
		/// Sets ShowZero on each listed field and silently skips any that cannot be found.
		/// UpdateCtrls is called once after the loop, even for an empty list. The stored Value and
		/// Text are not changed here; ShowZero only affects later SetField calls that receive zero
		/// or empty data.
		/// </summary>
		public void SetShowZero(long multNo, bool show, params long[] controlNos) {
			for (int i = 0; i < controlNos.Length; i++) {
				long formNo = ControlNoToFormNo(controlNos[i]);
				long pageNo = ControlNoToPageNo(controlNos[i]);
				long fieldNo = ControlNoToFieldNo(controlNos[i]);
				Form form = FormModel.GetForm(formNo, multNo);
				if (form != null) {
					Page page = form.GetPage(pageNo);
					if (page != null) {
						Field fld = page.GetField(fieldNo);
						if (fld != null) {
							fld.GetCurrent().ShowZero = show;
						}
					}
				}
			}
			UpdateCtrls();
		}

		/// <summary>
		/// Kollar om fältet ska visa noll.
		/// </summary> 
		/// <param name="controlNo">ControlNo på fältet</param>
		/// <param name="multNo">Versionen på blanketten, 0 för aktuell</param>
		/// <returns>True om det är ska visas noll i textboxen</returns>
		public bool IsShowZero(long controlNo, long multNo = 0) {
			// A multNo of 0 selects the current MultNo. A missing form, page or field returns
			// false.
			Page page;
			Form form;
			Field fld;
			long formNo = ControlNoToFormNo(controlNo);
			long PageNo = ControlNoToPageNo(controlNo);
			long fieldNo = ControlNoToFieldNo(controlNo);
			if (multNo == 0) {
				form = FormModel.GetForm(formNo, MultNo);
			} else {
				form = FormModel.GetForm(formNo, multNo);
			}
			if (form != null) {
				page = form.GetPage(PageNo);
				if (page != null) {
					fld = page.GetField(fieldNo);
					if (fld != null) {
						if (fld.GetCurrent().ShowZero) {
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Passes the current MultNo to the five-argument overload.
		/// </summary>
		public bool GetIsFieldValid(long controlNo, FormModel model = null) {
			long multNo = MultNo;
			return GetIsFieldValid(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo, model);
		}
		/// <summary>
		/// Splits controlNo into form, page and field numbers and passes them on with the given
		/// multNo.
		/// </summary>
		public bool GetIsFieldValid(long controlNo, long multNo, FormModel model = null) {
			return GetIsFieldValid(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo, model);
		}
		#endregion  
	}
}
