/*
 * Copies the value a WPF control shows back into the form model field that the control's number
 * points to, and decides whether anything was stored. StoreCtrlData first lets ExtractCtrlData
 * work on the control, then reads ControlNo and FieldType. It looks up form, page and field, and
 * uses the field type to choose which control kind to read. For most types it adds a SET_FIELD
 * action to the EventManager with the old and new value, and then overwrites the field's current
 * entry. ElementPropertiesChanged is a separate check: it compares a TextBox's look and position
 * with the field's ElementInfo and stops at the first difference.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CoreEventManager;
using CoreFormModel;
using CoreMain;
using CoreSharedConstants;
using CoreSharedResources.Dialogs;
using ActiproSoftware.Windows.Controls.Calendar;
using Neodynamic.WPF;
using Action = CoreEventManager.Action;
using EventManager = CoreEventManager.EventManager;
using Page = CoreFormModel.Page;

namespace CoreMainForm
{
    public partial class MainForm : FormControlEvent
    {
        #region // Help functions //

        /// <summary>
        /// Returns true when the field was written, and for every checkbox, radio button and
        /// expander call. Returns false when nothing changed, when the form, page or field is not
        /// found, or when the control has no number. Text and rich text that are unchanged but
        /// contain both '[' and ']' also return true.
        /// </summary>
        public bool StoreCtrlData(object obj) // Store Ctrl data one time
        {
            // Nothing is stored while the tab item focus workaround is running
            if (MainCore.Internal_FixingTabItemFocusBugs) return false;

            Page page;
            Field field;
            Form form;
            // The form, page and multiple numbers are read once, before ExtractCtrlData runs, and
            // these copies are used for every lookup below.
            long tempFormNo = FormNo;
            long tempPageNo = PageNo;
            long tempMultNo = MultNo;

            // Each cast gives null unless obj is of that type. Only the variable that matches the
            // field type chosen below is read, so the field type has to agree with the kind of
            // control passed in.
            TextBox txtBox = obj as TextBox;
            CheckBox checkBox = obj as CheckBox;
            RadioButton radioButton = obj as RadioButton;
            RichTextBox richTextBox = obj as RichTextBox;
            Expander expander = obj as Expander;
            ComboBox comboBox = obj as ComboBox;
            DateTimePicker datePicker = obj as DateTimePicker;
            BarcodeProfessional barcode = obj as BarcodeProfessional;
            double? storedDouble = null;

            // ControlNo and FieldType are read only after this call, which works from the same
            // obj.
            ExtractCtrlData(obj);

            string controlNo = ControlNo;
            int fieldType = FieldType;

            // An empty control number means the field has no name. The user gets a message and
            // false is returned.
            if (controlNo != "")
            {
                form = FormModel.GetForm(tempFormNo, tempMultNo);
                if (form == null) return false;
                page = form.GetPage(tempPageNo);
                if (page == null) return false;

                // The string control number is turned into the number that GetField uses. A field
                // that is not found falls through to return false without a message.
                long fieldNo = ControlNoToFieldNo(controlNo);

                field = page.GetField(fieldNo);
                if (field != null)
                {
                    // Types 0, 1 and 2 share the numeric handling. Spaces are removed before
                    // parsing, so "1 250" parses as 1250. double.Parse uses the current culture
                    // and throws on text it cannot parse.
                    if (fieldType == 0 ||
                        fieldType == 1 ||
                        fieldType == 2) // Numeric text
                    {
                        if (txtBox.Text != "") storedDouble = double.Parse(txtBox.Text.Replace(@" ", ""));
                        else storedDouble = null;

                        // Parsing "-0" gives 0, so the minus sign is removed and the box shows "0"
                        // instead.
                        if (storedDouble == 0 && txtBox.Text.Contains("-")) txtBox.Text = txtBox.Text.Replace("-", "");

                        // The text is written before the value comparison, so an entry that only
                        // changes format, such as "1 250" after "1250", is saved even when false
                        // is returned.
                        field.GetCurrent().Text = txtBox.Text.Replace(@" ", "");

                        // This is a nullable comparison: null equals null, so clearing a field
                        // that is already empty returns false, while 5 against null counts as a
                        // change.
                        if (storedDouble != field.GetCurrent().Value)
                        {
                            // The action takes the old value before Value is overwritten below, so
                            // this Add has to stay ahead of the assignment. The form is fetched
                            // again with the same saved numbers.
                            EventManager.Instance.Add(form, new Action(ActionType.SET_FIELD,
                                new SetField_Value(field.GetCurrent().Value, storedDouble, GetControlNo(controlNo),
                                   FormModel.GetForm(tempFormNo, tempMultNo))));
                            field.GetCurrent().IsUserChangedField = true;

                            // A stored zero sets ShowZero, an empty entry clears it, and any other
                            // number leaves it as it was.
                            if (storedDouble == 0)
                            {
                                field.GetCurrent().ShowZero = true;
                            }
                            else if (storedDouble == null)
                            {
                                field.GetCurrent().ShowZero = false;
                            }

                            field.GetCurrent().Value = storedDouble;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else if (fieldType == 3) // Text
                    {
                        // Plain text is compared exactly as typed. On a change the old and new
                        // text are recorded, and then the field text is replaced and marked as
                        // changed by the user.
                        if (txtBox.Text != field.GetCurrent().Text)
                        {
                            EventManager.Instance.Add(form, new Action(ActionType.SET_FIELD, new SetField_Value(field.GetCurrent().Text, txtBox.Text, GetControlNo(controlNo), FormModel.GetForm(tempFormNo, tempMultNo))));
                            field.GetCurrent().Text = txtBox.Text;
                            field.GetCurrent().IsUserChangedField = true;
                            return true;
                        }
                        else if (txtBox.Text.Contains("[") && txtBox.Text.Contains("]"))
                        {
                            return true;
                        }
                        return false;
                    }
                    else if (fieldType == 4) // Personal number
                    {
                        // Hyphens are removed before the comparison and before storing, so
                        // "19800101-1234" is stored as "198001011234". An entry that differs only
                        // by a hyphen returns false. The action records the box text as typed,
                        // hyphens included.
                        string text = txtBox.Text.Replace("-", "");

                        if (text != field.GetCurrent().Text)
                        {
                            EventManager.Instance.Add(form, new Action(ActionType.SET_FIELD, new SetField_Value(field.GetCurrent().Text, txtBox.Text, GetControlNo(controlNo), FormModel.GetForm(tempFormNo, tempMultNo))));
                            field.GetCurrent().Text = text;
                            field.GetCurrent().IsUserChangedField = true;
                            return true;
                        }
                        return false;
                    }
                    else if (fieldType == 10) // Date
                    {
                        // The date text is taken from the TextBox inside the picker through a
                        // MainCore helper. It is stored with hyphens removed, so "2020-01-05"
                        // becomes "20200105".
                        TextBox txtDatePickerBox = MainCore.DateTimePicker_GetTextBox(datePicker);

                        if (txtDatePickerBox.Text != field.GetCurrent().Text)
                        {
                            EventManager.Instance.Add(form, new Action(ActionType.SET_FIELD, new SetField_Value(field.GetCurrent().Text, txtDatePickerBox.Text, GetControlNo(controlNo), FormModel.GetForm(tempFormNo, tempMultNo))));
                            field.GetCurrent().Text = txtDatePickerBox.Text.Replace("-","");
                            return true;
                        }
                        return false;
                    }
                    else if (fieldType == 11) // Barcode
                    {
                        // The barcode's Code is compared with the stored text and replaces it when
                        // it differs.
                        string code = barcode.Code;

                        if (code != field.GetCurrent().Text)
                        {
                            EventManager.Instance.Add(form, new Action(ActionType.SET_FIELD, new SetField_Value(field.GetCurrent().Text, barcode.Code, GetControlNo(controlNo), FormModel.GetForm(tempFormNo, tempMultNo))));
                            field.GetCurrent().Text = code;
                            return true;
                        }
                        return false;
                    }
                    else if (fieldType == 5) // CheckBox
                    {
                        // A checked box stores 1 and "X", an unchecked box stores 0 and an empty
                        // text. An action is recorded and true is returned on every call, even
                        // when the state did not change.
                        if (checkBox.IsChecked.Value)
                        {
                            EventManager.Instance.Add(form, new Action(ActionType.SET_FIELD, new SetField_Value(field.GetCurrent().Value, 1, GetControlNo(controlNo), FormModel.GetForm(tempFormNo, tempMultNo))));
                            field.GetCurrent().Value = 1;
                            field.GetCurrent().Text = "X";
                        }
                        else
                        {
                            EventManager.Instance.Add(form, new Action(ActionType.SET_FIELD, new SetField_Value(field.GetCurrent().Value, 0, GetControlNo(controlNo), FormModel.GetForm(tempFormNo, tempMultNo))));
                            field.GetCurrent().Value = 0;
                            field.GetCurrent().Text = "";
                        }
                        return true;
                    }
                    else if (fieldType == 6) // RadioButton
                    {
                        // Radio buttons follow the same 1/"X" and 0/"" scheme as checkboxes and
                        // likewise always record an action and return true.
                        if (radioButton.IsChecked.Value)
                        {
                            EventManager.Instance.Add(form, new Action(ActionType.SET_FIELD, new SetField_Value(field.GetCurrent().Value, 1, GetControlNo(controlNo), FormModel.GetForm(tempFormNo, tempMultNo))));
                            field.GetCurrent().Value = 1;
                            field.GetCurrent().Text = "X";
                        }
                        else
                        {
                            EventManager.Instance.Add(form, new Action(ActionType.SET_FIELD, new SetField_Value(field.GetCurrent().Value, 0, GetControlNo(controlNo), FormModel.GetForm(tempFormNo, tempMultNo))));
                            field.GetCurrent().Value = 0;
                            field.GetCurrent().Text = "";
                        }
                        return true;
                    }
                    else if (fieldType == 7) // RichTextBox
                    {
                        // The rich text content is read as one string through a MainCore helper,
                        // then follows the same compare-and-bracket rule as plain text.
                        string str = MainCore.GetRichTextBoxText(richTextBox);

                        if (str != field.GetCurrent().Text)
                        {
                            EventManager.Instance.Add(form, new Action(ActionType.SET_FIELD, new SetField_Value(field.GetCurrent().Text, str, GetControlNo(controlNo), FormModel.GetForm(tempFormNo, tempMultNo))));
                            field.GetCurrent().Text = str;
                            field.GetCurrent().IsUserChangedField = true;
                            return true;
                        }
                        else if (str.Contains("[") && str.Contains("]"))
                        {
                            return true;
                        }
                        return false;
                    }
                    else if (fieldType == 8) // Expander
                    {
                        // The expander state is written as 1/"X" or 0/"" without any EventManager
                        // action, and true is returned every time.
                        if (expander.IsExpanded)
                        {
                            field.GetCurrent().Value = 1;
                            field.GetCurrent().Text = "X";
                        }
                        else
                        {
                            field.GetCurrent().Value = 0;
                            field.GetCurrent().Text = "";
                        }
                        return true;
                    }
                    else if (fieldType == 9) // ComboBox
                    {
                        if (comboBox.Text != field.GetCurrent().Text)
                        {
                            // A Tag containing "_S1" restricts the accepted text to the items in
                            // the list.
                            if (comboBox.Tag.ToString().Contains("_S1"))
                            {
                                bool visible = false;
                                // The text is accepted only if it equals the Content of a
                                // ComboBoxItem that is both focusable and enabled. The loop stops
                                // at the first match.
                                for (int i = 0; i < comboBox.Items.Count; ++i)
                                {
                                    ComboBoxItem item = comboBox.Items[i] as ComboBoxItem;
                                    if (comboBox.Text == item.Content.ToString() && item.Focusable && item.IsEnabled)
                                    {
                                        visible = true;
                                        break;
                                    }
                                }

                                if (visible)
                                {
                                    EventManager.Instance.Add(form, new Action(ActionType.SET_FIELD, new SetField_Value(field.GetCurrent().Text, comboBox.Text, GetControlNo(controlNo), FormModel.GetForm(tempFormNo, tempMultNo))));
                                    field.GetCurrent().Text = comboBox.Text;
                                    return true;
                                }
                                else
                                {
                                    // Text that matches no allowed item clears both the field and
                                    // the combo box. No action is recorded, but true is returned.
                                    field.GetCurrent().Text = "";
                                    comboBox.Text = "";
                                    return true;
                                }
                            }
                            else
                            {
                                // Combo boxes without "_S1" store any typed text.
                                EventManager.Instance.Add(form, new Action(ActionType.SET_FIELD, new SetField_Value(field.GetCurrent().Text, comboBox.Text, GetControlNo(controlNo), FormModel.GetForm(tempFormNo, tempMultNo))));
                                field.GetCurrent().Text = comboBox.Text;
                                return true;
                            }
                        }
                        return false;
                    }
                }
            }
            else
            {
                // The Swedish message tells the user that the value cannot be stored because the
                // field has no name.
                QuickMessage.Show("Det går inte lagra värdet. Fältet saknar namn!");
            }
            return false;
        }

        // Checks whether some of the field's properties, like font size, differ from the text box
        private bool ElementPropertiesChanged(Field textField, TextBox txtBox)
        {
            // Every check after the first is guarded by !changed, so evaluation stops at the first
            // difference. A null ElementInfo returns false.
            bool changed = false;

            if (textField.ElementInfo != null)
            {
                // The size properties use -1 to mean unset, and unset properties are skipped.
                if (textField.ElementInfo.FontSize != -1 && txtBox.FontSize != textField.ElementInfo.FontSize)
                {
                    changed = true;
                }
                if (!changed && textField.ElementInfo.Width != -1 && txtBox.Width != textField.ElementInfo.Width)
                {
                    changed = true;
                }
                if (!changed && textField.ElementInfo.Height != -1 && txtBox.Height != textField.ElementInfo.Height)
                {
                    changed = true;
                }
                // The stored alignment is mapped to the WPF TextAlignment. Only LEFT, RIGHT,
                // CENTER and JUSTIFY are compared; any other non-NULL value is not counted as a
                // change.
                if (!changed && textField.ElementInfo.TextAlignment != BL_TextAlignment.NULL)
                {
                    if (textField.ElementInfo.TextAlignment == BL_TextAlignment.LEFT && txtBox.TextAlignment != TextAlignment.Left)
                    {
                        changed = true;
                    }
                    else if (textField.ElementInfo.TextAlignment == BL_TextAlignment.RIGHT && txtBox.TextAlignment != TextAlignment.Right)
                    {
                        changed = true;
                    }
                    else if (textField.ElementInfo.TextAlignment == BL_TextAlignment.CENTER && txtBox.TextAlignment != TextAlignment.Center)
                    {
                        changed = true;
                    }
                    else if (textField.ElementInfo.TextAlignment == BL_TextAlignment.JUSTIFY && txtBox.TextAlignment != TextAlignment.Justify)
                    {
                        changed = true;
                    }
                }
                if (!changed && textField.ElementInfo.VerticalContentAlignment != BL_VerticalAlignment.NULL)
                {
                    // The stored vertical value is compared against the box's own
                    // VerticalAlignment. Only the four listed values are compared.
                    if (textField.ElementInfo.VerticalContentAlignment == BL_VerticalAlignment.TOP && txtBox.VerticalAlignment != VerticalAlignment.Top)
                    {
                        changed = true;
                    }
                    else if (textField.ElementInfo.VerticalContentAlignment == BL_VerticalAlignment.CENTER && txtBox.VerticalAlignment != VerticalAlignment.Center)
                    {
                        changed = true;
                    }
                    else if (textField.ElementInfo.VerticalContentAlignment == BL_VerticalAlignment.BOTTOM && txtBox.VerticalAlignment != VerticalAlignment.Bottom)
                    {
                        changed = true;
                    }
                    else if (textField.ElementInfo.VerticalContentAlignment == BL_VerticalAlignment.STRETCH && txtBox.VerticalAlignment != VerticalAlignment.Stretch)
                    {
                        changed = true;
                    }
                }
                // An empty colour string means unset. Otherwise the text is converted with
                // ElementProperties.TextToColor and compared with the box's Foreground.
                if (!changed && textField.ElementInfo.ForegroundColor != "" && txtBox.Foreground != ElementProperties.TextToColor(textField.ElementInfo.ForegroundColor))
                {
                    changed = true;
                }
                if (!changed && textField.ElementInfo.FontName != "")
                {
                    // The stored font name is turned into a FontFamily by FontFamilyConverter
                    // before it is compared with the box's family.
                    FontFamilyConverter fc = new FontFamilyConverter();
                    if (txtBox.FontFamily != (fc.ConvertFromString(textField.ElementInfo.FontName) as System.Windows.Media.FontFamily))
                    {
                        changed = true;
                    }
                }
                if (!changed && textField.ElementInfo.FontStyle != BL_FontStyle.NULL)
                {
                    // Only NORMAL and ITALIC are compared. Any other style value leaves changed
                    // false.
                    if (textField.ElementInfo.FontStyle == BL_FontStyle.NORMAL && txtBox.FontStyle != FontStyles.Normal)
                    {
                        changed = true;
                    }
                    else if (!changed && textField.ElementInfo.FontStyle == BL_FontStyle.ITALIC && txtBox.FontStyle != FontStyles.Italic)
                    {
                        changed = true;
                    }
                }
                if (!changed && textField.ElementInfo.FontWeight != -1)
                {
                    // ToOpenTypeWeight gives the numeric weight, for example 400 for Normal and
                    // 700 for Bold, which is then compared with the stored number.
                    FontWeight fs = txtBox.FontWeight;
                    if (fs.ToOpenTypeWeight() != textField.ElementInfo.FontWeight)
                    {
                        changed = true;
                    }
                }
                if (!changed && textField.ElementInfo.TextDecoration != null)
                {
                    // A null stored decoration means unset. Otherwise the box's TextDecorations
                    // are compared with it.
                    if (txtBox.TextDecorations != textField.ElementInfo.TextDecoration)
                    {
                        changed = true;
                    }
                }
                if (!changed && textField.ElementInfo.TextWrapping != BL_TextWrapping.NULL)
                {
                    // The stored wrapping mode is mapped to the WPF TextWrapping. Only the three
                    // listed modes are compared.
                    if (textField.ElementInfo.TextWrapping == BL_TextWrapping.NOWRAP)
                    {
                        if (txtBox.TextWrapping != TextWrapping.NoWrap)
                        {
                            changed = true;
                        }
                    }
                    else if (!changed && textField.ElementInfo.TextWrapping == BL_TextWrapping.WRAP)
                    {
                        if (txtBox.TextWrapping != TextWrapping.Wrap)
                        {
                            changed = true;
                        }
                    }
                    else if (!changed && textField.ElementInfo.TextWrapping == BL_TextWrapping.WRAPWITHOVERFLOW)
                    {
                        if (txtBox.TextWrapping != TextWrapping.WrapWithOverflow)
                        {
                            changed = true;
                        }
                    }
                }
                // The background uses the same empty-string-means-unset rule and colour conversion
                // as the foreground.
                if (!changed && textField.ElementInfo.BackgroundColor != "" && txtBox.Background != ElementProperties.TextToColor(textField.ElementInfo.BackgroundColor))
                {
                    changed = true;
                }
                if (!changed)
                {
                    // Padding has no unset marker, so it is compared whenever ElementInfo exists.
                    // Thickness.Equals compares all four sides.
                    Thickness thickness = txtBox.Padding;
                    if (!thickness.Equals(textField.ElementInfo.Padding))
                    {
                        changed = true;
                    }
                }
                if (!changed && textField.ElementInfo.Left != null)
                {
                    // Left and Top are nullable and checked only when set. Canvas.GetLeft and
                    // GetTop return NaN when the box has no position, and NaN never equals a
                    // stored number, so an unpositioned box counts as changed.
                    if (Canvas.GetLeft(txtBox) != textField.ElementInfo.Left)
                    {
                        changed = true;
                    }
                }
                if (!changed && textField.ElementInfo.Top != null)
                {
                    if (Canvas.GetTop(txtBox) != textField.ElementInfo.Top)
                    {
                        changed = true;
                    }
                }
            }
            // True means at least one set property differs between the field's stored element info
            // and the box.
            return changed;
        }
        #endregion
    }
}
