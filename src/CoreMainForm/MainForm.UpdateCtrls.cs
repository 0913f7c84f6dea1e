/*
 * Keeps the WPF controls of a form page in step with the form model and handles field-level
 * keyboard input and focus. UpdateCtrls finds each control listed in CtrlList by a name built from
 * the parent Canvas or Grid name, then hands it to UpdateCtrl. UpdateCtrl walks containers
 * recursively and copies enabled, read-only, font and text or value state from the matching model
 * field into each leaf control. Model fields are found by parsing the last underscore-separated
 * segment of a control name as a field number, and tag strings are mapped to integer field types
 * by the static GetFieldType. EnableControl changes a control and then writes the same flag back
 * into the model through EnableControlInModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using CoreMain;
using CoreInfo;
using CoreCommonTypes;
using CoreSharedResources;
using CoreFormMode;

namespace CoreMainForm
{
    public partial class MainForm: FormControlEvent
    {
        #region Form actions

        /// <summary>
        /// Pushes model state for one control, or for every control inside a container, into the
        /// UI. It picks a branch by the object's exact runtime type, so a subclass of TextBox, Grid
        /// and so on matches no branch and is left untouched. Containers call this method again for
        /// each child with childOfChild set to true, and the same page object is passed down the
        /// whole tree.
        /// </summary>
        public void UpdateCtrl(Object obj, ref CoreFormModel.Page page, bool childOfChild)
        {
            // Comparing GetType() with typeof, rather than using "is", means only the exact
            // control class is handled here.
            if (obj.GetType() == typeof(TextBox))
            {
                TextBox txtBox = obj as TextBox;
                // The field number is the text after the last underscore, so a name such as
                // "Canvas1_42" looks up field 42 on the page; a non-numeric last segment makes
                // long.Parse throw.
                string[] nameArr = txtBox.Name.Split('_');
                CoreFormModel.Field field = page.GetField(long.Parse(nameArr[nameArr.Length - 1]));

                if (field != null)
                {
                    int fieldType = 0;
                    // Tag must be set on every text box that reaches this point, because ToString
                    // is called on it directly; the tag string decides which formatting branch
                    // below runs.
                    fieldType = GetFieldType(txtBox.Tag.ToString());

                    // Only writes IsEnabled when it differs from the model, so unchanged controls
                    // are not touched.
                    if (txtBox.IsEnabled != field.GetCurrent().IsEnabled)
                    {
                        txtBox.IsEnabled = field.GetCurrent().IsEnabled;

                        // EnableControl also maps the control name back to a control number and
                        // writes the same IsEnabled value into the model, so the model ends
                        // holding the value it already had.
                        EnableControl(obj, txtBox.IsEnabled);
                    }

                    // Read-only state is applied in three steps: the TextBox property, the shared
                    // read-only styling that also takes the field's ShowTextOnly flag, and the
                    // text-box-specific adjustment.
                    if (txtBox.IsReadOnly != field.GetCurrent().IsReadOnly)
                    {
                        txtBox.IsReadOnly = field.GetCurrent().IsReadOnly;
                        SetReadOnlyOnControl(obj, field.GetCurrent().IsReadOnly, field.GetCurrent().ShowTextOnly);
                        AdjustTextBoxReadOnly(txtBox);
                    }

                    // Font and other element properties are re-applied only when the field's
                    // ElementInfo no longer matches the text box.
                    if (ElementPropertiesChanged(field, txtBox) == true)
                    {
                        // Update font
                        SetFieldElementProperties(txtBox, field.ElementInfo);
                    }

                    // Text fields copy the model text as it is, with no formatting.
                    if (fieldType == 3) // Text field
                    {
                        string changeText = field.GetCurrent().Text;

                        if (txtBox.Text != changeText)
                        {
                            txtBox.Text = changeText;

                            // Only the first hint entry whose target is this control is refreshed,
                            // so the hint shown over the box follows the new text.
                            for (int i = 0; i < MainCore.hintTextList.Count; i++)
                            {
                                if (MainCore.hintTextList[i].target == obj)
                                {
                                    MainCore.UpdateHintText(MainCore.hintTextList[i]);
                                    break;
                                }
                            }
                        }
                    }
                    else if (fieldType == 0) // Decimal number field, no decimals
                    {
                        // For number fields the current box text is parsed back to a number and
                        // compared with the model value, so the box is rewritten only when the
                        // numbers differ, not when only the formatting differs.
                        string thousandedStr = null;
                        double? val = null;

                        if (txtBox.Text != "")
                        {
                            // Spaces are removed first because ThousandSeparator puts them into
                            // the displayed text; for example "1 234" parses as 1234. Any other
                            // non-numeric text makes double.Parse throw.
                            val = double.Parse(txtBox.Text.Replace(" ", ""));

                            // A null model value is unequal to any parsed number, so a filled box
                            // whose model value is null is cleared to the separator-formatted form
                            // of an empty string.
                            if (val != field.GetCurrent().Value)
                            {
                                thousandedStr = (field.GetCurrent().Value == null) ? "" : CTMath.Round((double)field.GetCurrent().Value).ToString();
                                txtBox.Text = FormatString.ThousandSeparator(thousandedStr);
                            }
                        }
                        else
                        {
                            // With an empty box val stays null, so the box is filled only when the
                            // model holds a value; a null model value leaves the empty box as it
                            // is.
                            if (val != field.GetCurrent().Value)
                            {
                                thousandedStr = (field.GetCurrent().Value == null) ? "" : CTMath.Round((double)field.GetCurrent().Value).ToString();
                                txtBox.Text = FormatString.ThousandSeparator(thousandedStr);
                            }
                        }
                    }
                    else if (fieldType == 1) // Decimal number field, 2 decimals
                    {
                        string thousandedStr = null;
                        double? val = null;

                        if (txtBox.Text != "")
                        {
                            val = double.Parse(txtBox.Text.Replace(" ", ""));

                            if (val != field.GetCurrent().Value)
                            {
                                // Tags "D" and "DS" round the value to two decimals through
                                // CTMath, while the other tags of this type use the "0.00" format
                                // string, which writes 2.5 as 2.50 in the current culture's
                                // decimal separator.
                                if (txtBox.Tag.ToString() == "D" || txtBox.Tag.ToString() == "DS")
                                    thousandedStr = (field.GetCurrent().Value == null) ? "" : CTMath.RoundDecimals(2, (double)field.GetCurrent().Value).ToString();
                                else
                                    thousandedStr = string.Format("{0:0.00}", field.GetCurrent().Value);

                                txtBox.Text = FormatString.ThousandSeparator(thousandedStr);
                            }
                        }
                        else
                        {
                            if (val != field.GetCurrent().Value)
                            {
                                if (txtBox.Tag.ToString() == "D" || txtBox.Tag.ToString() == "DS")
                                    thousandedStr = (field.GetCurrent().Value == null) ? "" : CTMath.RoundDecimals(2, (double)field.GetCurrent().Value).ToString();
                                else
                                    thousandedStr = string.Format("{0:0.00}", field.GetCurrent().Value);

                                txtBox.Text = FormatString.ThousandSeparator(thousandedStr);
                            }
                        }
                    }
                    else if (fieldType == 2) // Decimal number field, 4 decimals
                    {
                        string thousandedStr = null;
                        double? val = null;

                        if (txtBox.Text != "")
                        {
                            val = double.Parse(txtBox.Text.Replace(" ", ""));

                            if (val != field.GetCurrent().Value)
                            {
                                // For tag "F" the number of decimals in the value's string form
                                // decides the output: exactly one decimal is padded to two, so 2.5
                                // becomes 2.50, and any other count, such as 1.2345, is shown as
                                // ToString gives it. Other tags of this type always show four
                                // decimals, so 2.5 becomes 2.5000.
                                if (txtBox.Tag.ToString() == "F")
                                {
                                    // 4 or 2 decimals?
                                    int noOfDecimals = (field.GetCurrent().Value == null) ? 0 : FormatString.NoOfDecimals(field.GetCurrent().Value.ToString());

                                    // A null value yields a decimal count of 0 here, so it goes
                                    // through ToString on the null value and the box text is built
                                    // from an empty string.
                                    if (noOfDecimals == 1)
                                        thousandedStr = string.Format("{0:0.00}", field.GetCurrent().Value);
                                    else
                                        thousandedStr = field.GetCurrent().Value.ToString();
                                }
                                else
                                    thousandedStr = string.Format("{0:0.0000}", field.GetCurrent().Value);

                                txtBox.Text = FormatString.ThousandSeparator(thousandedStr);
                            }
                        }
                        else
                        {
                            if (val != field.GetCurrent().Value)
                            {
                                if (txtBox.Tag.ToString() == "F")
                                {
                                    // 4 or 2 decimals?
                                    int noOfDecimals = (field.GetCurrent().Value == null) ? 0 : FormatString.NoOfDecimals(field.GetCurrent().Value.ToString());

                                    if (noOfDecimals == 1)
                                        thousandedStr = string.Format("{0:0.00}", field.GetCurrent().Value);
                                    else
                                        thousandedStr = field.GetCurrent().Value.ToString();
                                }
                                else
                                    thousandedStr = string.Format("{0:0.0000}", field.GetCurrent().Value);

                                txtBox.Text = FormatString.ThousandSeparator(thousandedStr);
                            }
                        }
                    }

                    // Date fields compare the box text with its hyphens removed against the stored
                    // text, so a box that differs from the model only by its hyphens is not
                    // rewritten; the stored text has hyphens added by Date.DateWithHyphen before
                    // it is shown.
                    if (fieldType == 4 && txtBox.Text.Replace("-", "") != field.GetCurrent().Text)
                    {
                        // date field
                        txtBox.Text = Date.DateWithHyphen(field.GetCurrent().Text);

                        for (int i = 0; i < MainCore.hintTextList.Count; i++)
                        {
                            if (MainCore.hintTextList[i].target == obj)
                            {
                                MainCore.UpdateHintText(MainCore.hintTextList[i]);
                                break;
                            }
                        }
                    }

                    // Runs after the box has been written, so it changes only the model value:
                    // with ShowZero a null value becomes 0, and without it a 0 becomes null. The
                    // box reflects this on the next update.
                    if (fieldType == 0 || fieldType == 1 || fieldType == 2) // Number/Numeric field
                    {
                        if (field.GetCurrent().Value == null && field.GetCurrent().ShowZero == true)
                            field.GetCurrent().Value = 0;
                        else if (field.GetCurrent().Value == 0 && field.GetCurrent().ShowZero == false)
                            field.GetCurrent().Value = null;

                        // A number field left null is marked as not changed by the user, and the
                        // method ends here.
                        if (field.GetCurrent().Value == null)
                        {
                            field.GetCurrent().IsUserChangedField = false;
                            return;
                        }
                    }
                    else if (fieldType == 3) // Text field
                    {
                        // An empty text field is likewise marked as not changed by the user.
                        if (field.GetCurrent().Text == "")
                        {
                            field.GetCurrent().IsUserChangedField = false;
                            return;
                        }
                    }
                }
            }
            else if (obj.GetType() == typeof(ActiproSoftware.Windows.Controls.Calendar.DateTimePicker))
            {
                ActiproSoftware.Windows.Controls.Calendar.DateTimePicker dateTimePick = obj as ActiproSoftware.Windows.Controls.Calendar.DateTimePicker;
                // The picker's inner TextBox holds the visible text, so that is what gets compared
                // and written.
                TextBox txtBox = MainCore.DateTimePicker_GetTextBox(dateTimePick);
                string[] nameArr = dateTimePick.Name.Split('_');
                CoreFormModel.Field field = page.GetField(long.Parse(nameArr[nameArr.Length - 1]));

                if (field != null)
                {
                    string formattedFieldText = field.GetCurrent().Text;

                    // The stored text is shown with hyphens by inserting at index 6 first and then
                    // at 4, so the earlier insert does not move the later position: "abcdefgh"
                    // becomes "abcdef-gh" and then "abcd-ef-gh". Stored text shorter than six
                    // characters makes Insert throw.
                    if (formattedFieldText != "")
                    {
                        formattedFieldText = formattedFieldText.Insert(6, "-");
                        formattedFieldText = formattedFieldText.Insert(4, "-");
                    }

                    if (txtBox.Text != formattedFieldText)
                    {
                        txtBox.Text = formattedFieldText;

                        for (int i = 0; i < MainCore.hintTextList.Count; i++)
                        {
                            if (MainCore.hintTextList[i].target == obj)
                            {
                                MainCore.UpdateHintText(MainCore.hintTextList[i]);
                                // Returning here ends the whole call, because nothing else in this
                                // method runs after the picker branch.
                                return;
                            }
                        }
                    }
                }
            }
            else if (obj.GetType() == typeof(Neodynamic.WPF.BarcodeProfessional))
            {
                Neodynamic.WPF.BarcodeProfessional bcode = obj as Neodynamic.WPF.BarcodeProfessional;
                string[] nameArr = bcode.Name.Split('_');
                CoreFormModel.Field field = page.GetField(long.Parse(nameArr[nameArr.Length - 1]));

                // The barcode keeps the field text in both its Text and Code properties, and both
                // are rewritten when either one differs.
                if (bcode.Text != field.GetCurrent().Text || bcode.Code != field.GetCurrent().Text)
                {
                    bcode.Text = field.GetCurrent().Text;
                    bcode.Code = field.GetCurrent().Text;
                }
            }
            else if (obj.GetType() == typeof(Expander))
            {
                Expander expander = obj as Expander;
                string[] nameArr = expander.Name.Split('_');
                // The expander is open only when the field value is exactly 1; any other value,
                // including null, collapses it.
                CoreFormModel.Field field = page.GetField(long.Parse(nameArr[nameArr.Length - 1]));

                // Update IsExpanded
                if (field.GetCurrent().Value == 1)
                    expander.IsExpanded = true;                
                else
                    expander.IsExpanded = false;

                // Update content
                if (expander.Content.GetType() == typeof(Grid))
                {
                    // Only Grid content is walked, so controls inside an expander with any other
                    // kind of content are not updated.
                    UpdateCtrl(expander.Content, ref page, true);
                }
            }
            else if (obj.GetType() == typeof(TabControl))
            {
                TabControl tabControl = obj as TabControl;

                // Each tab item is passed back into this method, which then walks that item's
                // content.
                for (int i = 0; i < tabControl.Items.Count; i++)
                {
                    UpdateCtrl(tabControl.Items[i], ref page, true);                    
                }
            }
            else if (obj.GetType() == typeof(TabItem))
            {
                TabItem tabItem = obj as TabItem;

                if (tabItem.Content != null)
                {
                    UpdateCtrl(tabItem.Content, ref page, true);
                }
            }
            else if (obj.GetType() == typeof(Canvas))
            {
                Canvas childCanvas = obj as Canvas;

                // Canvas, Grid and StackPanel children are walked in order, and each child is
                // dispatched again by its own type.
                for (int i = 0; i < childCanvas.Children.Count; i++)
                {
                    UpdateCtrl(childCanvas.Children[i], ref page, true);
                }
            }
            else if (obj.GetType() == typeof(Grid))
            {
                Grid childGrid = obj as Grid;

                for (int i = 0; i < childGrid.Children.Count; i++)
                {
                    UpdateCtrl(childGrid.Children[i], ref page, true);
                }
            }
            else if (obj.GetType() == typeof(StackPanel))
            {
                StackPanel childPanel = obj as StackPanel;

                for (int i = 0; i < childPanel.Children.Count; i++)
                {
                    UpdateCtrl(childPanel.Children[i], ref page, true);
                }
            }
            else if (obj.GetType() == typeof(CheckBox))
            {
                CheckBox checkBox = obj as CheckBox;
                string[] nameArr = checkBox.Name.Split('_');
                // As with the expander, the box is ticked only when the field value is exactly 1.
                CoreFormModel.Field field = page.GetField(long.Parse(nameArr[nameArr.Length - 1]));

                if (field.GetCurrent().Value == 1)
                    checkBox.IsChecked = true;
                else
                    checkBox.IsChecked = false;
            }
            else if (obj.GetType() == typeof(RadioButton))
            {
                RadioButton radioBtn = obj as RadioButton;
                string[] nameArr = radioBtn.Name.Split('_');
                // Radio buttons follow the same rule, so each button in a group is set from its
                // own field and not from its neighbours.
                CoreFormModel.Field field = page.GetField(long.Parse(nameArr[nameArr.Length - 1]));

                if (field.GetCurrent().Value == 1)
                    radioBtn.IsChecked = true;
                else
                    radioBtn.IsChecked = false;
            }
            else if (obj.GetType() == typeof(RichTextBox))
            {
                RichTextBox richText = obj as RichTextBox;

                string[] nameArr = richText.Name.Split('_');
                CoreFormModel.Field field = page.GetField(long.Parse(nameArr[nameArr.Length - 1]));

                // lf holds a single newline character and is used to decide whether the text needs
                // more than one paragraph.
                string lf = "";
                lf = lf + '\n';

                string fieldText = field.GetCurrent().Text;

                // The document is rebuilt only when the text read back from the rich text box
                // differs from the model text.
                if (MainCore.GetRichTextBoxText(richText) != fieldText)
                {
                    if (field.GetCurrent().Text.Contains(lf))
                    {
                        // Multi-line text becomes one paragraph per line, so "a\nb" gives two
                        // paragraphs, "a" and "b", replacing all existing blocks.
                        richText.Document.Blocks.Clear();

                        var lines = field.GetCurrent().Text.Split('\n');

                        foreach (string line in lines)
                        {
                            Paragraph p = new Paragraph(new Run(line));
                            // A line height of 1 keeps the paragraphs from adding vertical space
                            // between the lines.
                            p.LineHeight = 1d;
                            richText.Document.Blocks.Add(p);
                        }
                    }
                    else
                    {
                        Paragraph p = new Paragraph(new Run(field.GetCurrent().Text));
                        p.LineHeight = 1d;
                        richText.Document.Blocks.Clear();
                        richText.Document.Blocks.Add(p);
                    }
                }
            }
            else if (obj.GetType() == typeof(ComboBox))
            {
                ComboBox comboBox = obj as ComboBox;
                string[] nameArr = comboBox.Name.Split('_');
                CoreFormModel.Field field = page.GetField(long.Parse(nameArr[nameArr.Length - 1]));

                if (field != null)
                {
                    // The editable text is set first, and then the list item whose content string
                    // equals that text is selected.
                    comboBox.Text = field.GetCurrent().Text;

                    // Select item
                    for (int i = 0; i < comboBox.Items.Count; i++)
                    {
                        ComboBoxItem item = comboBox.Items[i] as ComboBoxItem;

                        // The loop does not stop at a match, so when several items share the same
                        // content the last one stays selected. Each item is cast with "as" to
                        // ComboBoxItem, so the list must hold ComboBoxItem objects.
                        if (item.Content.ToString() == comboBox.Text)
                            comboBox.SelectedItem = item;
                    }
                }
            }
        }

        /// <summary>
        /// Updates the page currently shown, using the form's own FormNo, PageNo and MultNo.
        /// </summary>
        public void UpdateCtrls()
        {
            UpdateCtrls(FormNo, PageNo, MultNo);
        }

        /// <summary>
        /// Resolves the form and page from the model, then finds each control listed in CtrlList on
        /// the parent Canvas or Grid and passes it to UpdateCtrl with the same page. Nothing is
        /// updated while MainCore.showDebugInfo is set.
        /// </summary>
        public void UpdateCtrls(long formNo, long pageNo, long multNo)
        {
            // Loop all controls in an array and update them
            if (MainCore.showDebugInfo == true)
                return;

            // Needs either a Canvas or a Grid as the parent, and the Canvas is used when both
            // exist.
            if (this.Canvas == null && this.Grid == null)
                return;

            Canvas parentCanvas = this.Canvas;
            Grid parentGrid = this.Grid;
            int controlsCount = CtrlList.Count;

            // An unnamed parent is skipped, because every control name is built from the parent's
            // name.
            if ((parentCanvas != null && parentCanvas.Name == "") || (parentGrid != null && parentGrid.Name == ""))
                return;

            CoreFormModel.Form form;
            // The parent name is taken from the Canvas when one exists and from the Grid
            // otherwise.
            string parentCanvasName = "";

            if (parentCanvas != null)
                parentCanvasName = parentCanvas.Name;
            else if (parentGrid != null)
                parentCanvasName = parentGrid.Name;

            // A missing FormModel gives a null form, and then nothing is updated.
            form = this.FormModel?.GetForm(formNo, multNo);

            if (form != null)
            {
                CoreFormModel.Page page = form.GetPage(pageNo);

                if (page != null)
                {
                    for (int i = 0; i < controlsCount; i++)
                    {
                        // Builds the lookup name from the parent name and the list entry's name,
                        // for example "Canvas1_42", with the current form mode appended, as in
                        // "Canvas1_42_M", when a mode is set.
                        string name = parentCanvasName + "_" + CtrlList[i].name.ToString();

                        if (FormMode.StaticInstance.CurrentFormMode != "")
                            name = name + "_" + FormMode.StaticInstance.CurrentFormMode;

                        object txtBox = null;

                        if (parentCanvas != null)
                            txtBox = parentCanvas.FindName(name);
                        else if (parentGrid != null)
                            txtBox = parentGrid.FindName(name);

                        // When no control carries the mode-suffixed name, the plain name without
                        // the mode is tried.
                        if (txtBox == null)
                        {
                            name = parentCanvasName + "_" + CtrlList[i].name.ToString();

                            if (parentCanvas != null)
                                txtBox = parentCanvas.FindName(name);
                            else if (parentGrid != null)
                                txtBox = parentGrid.FindName(name);
                        }

                        // The control found, or null when neither name matched, is passed on
                        // together with the page.
                        UpdateCtrl(txtBox, ref page, false);
                    }
                }
            }
        }

        /// <summary>
        /// Records the control's name in ControlNo and a field type code in FieldType. Most types
        /// take their code from the Tag through GetFieldType, while rich text, expander and combo
        /// box use fixed codes. The stored name is then passed through
        /// FormMode.GetNormalControlName; for an unmatched type, ControlNo keeps its earlier value
        /// and is still passed through it.
        /// </summary>
        public void ExtractCtrlData(Object obj)
        {
            if (obj.GetType() == typeof(TextBox))
            {
                TextBox txtBox = obj as TextBox;
                this.ControlNo = txtBox.Name;
                this.FieldType = GetFieldType(txtBox.Tag.ToString());
            }
            else if (obj.GetType() == typeof(ActiproSoftware.Windows.Controls.Calendar.DateTimePicker))
            {
                ActiproSoftware.Windows.Controls.Calendar.DateTimePicker datePicker = obj as ActiproSoftware.Windows.Controls.Calendar.DateTimePicker;
                this.ControlNo = datePicker.Name;
                this.FieldType = GetFieldType(datePicker.Tag.ToString());
            }
            else if (obj.GetType() == typeof(CheckBox))
            {
                CheckBox checkBox = obj as CheckBox;
                this.ControlNo = checkBox.Name;
                this.FieldType = GetFieldType(checkBox.Tag.ToString());
            }
            else if (obj.GetType() == typeof(RadioButton))
            {
                RadioButton radioBtn = obj as RadioButton;
                this.ControlNo = radioBtn.Name;                
                this.FieldType = GetFieldType(radioBtn.Tag.ToString());
            }
            else if (obj.GetType() == typeof(RichTextBox))
            {
                RichTextBox richTextBox = obj as RichTextBox;
                this.ControlNo = richTextBox.Name;
                // Fixed code 7 is set here because rich text boxes are not read through their Tag.
                this.FieldType = 7; // Rich editext box
            }
            else if (obj.GetType() == typeof(Expander))
            {
                Expander expander = obj as Expander;
                this.ControlNo = expander.Name;
                // Expanders and combo boxes also use fixed codes, 8 and 9; the combo box code
                // matches what GetFieldType returns for "CBO".
                this.FieldType = 8; // Expander box
            }
            else if (obj.GetType() == typeof(ComboBox))
            {
                ComboBox comboBox = obj as ComboBox;
                this.ControlNo = comboBox.Name;
                this.FieldType = 9; // Combo box
            }
            else if (obj.GetType() == typeof(Neodynamic.WPF.BarcodeProfessional))
            {
                Neodynamic.WPF.BarcodeProfessional bcode = obj as Neodynamic.WPF.BarcodeProfessional;
                this.ControlNo = bcode.Name;
                this.FieldType = GetFieldType(bcode.Tag.ToString());
            }

            // Clean control name
            this.ControlNo = FormMode.StaticInstance.GetNormalControlName(ControlNo);
        }

        /// <summary>
        /// Splits a control number into form, page and field numbers and returns the type code of
        /// the model field's Type string. It uses this.MultNo, and returns 0 when the form, page or
        /// field is missing.
        /// </summary>
        public int GetFieldType(long controlNo)
        {
            CoreFormModel.Page page;
            CoreFormModel.Field field;
            CoreFormModel.Form form;

            long formNo = ControlNoToFormNo(controlNo);
            long pageNo = ControlNoToPageNo(controlNo);

            int fieldType = 0;

            long multNo = this.MultNo;

            // FormModel is used here without a null check.
            form = FormModel.GetForm(formNo, multNo);

            if (form != null)
            {
                page = form.GetPage(pageNo);

                if (page != null)
                {
                    long fieldNo = ControlNoToFieldNo(controlNo);
                    field = page.GetField(fieldNo);

                    if (field != null)
                    {
                        fieldType = GetFieldType(field.Type);
                    }
                }
            }

            return fieldType;
        }

        /// <summary>
        /// Same lookup as the overload above, but with the caller's multNo in place of the form's
        /// own.
        /// </summary>
        public int GetFieldType(long controlNo, long multNo)
        {
            CoreFormModel.Page page;
            CoreFormModel.Field field;
            CoreFormModel.Form form;

            long formNo = ControlNoToFormNo(controlNo);
            long pageNo = ControlNoToPageNo(controlNo);

            int fieldType = 0;

            form = FormModel.GetForm(formNo, multNo);

            if (form != null)
            {
                page = form.GetPage(pageNo);

                if (page != null)
                {
                    long fieldNo = ControlNoToFieldNo(controlNo);
                    field = page.GetField(fieldNo);

                    if (field != null)
                    {
                        fieldType = GetFieldType(field.Type);
                    }
                }
            }

            return fieldType;
        }
        #endregion

        #region Field and move focus functions
        /// <summary>
        /// Maps a tag or field Type string to an integer code: 1, 2 and 0 are the number fields
        /// handled by UpdateCtrl, 3 is text and 4 is date, while the other codes are only returned
        /// and not formatted here.
        /// </summary>
        public static int GetFieldType(string fieldType)
        {
            switch (fieldType)
            {
                case "D":
                case "DN":
                case "DD":
                case "DS":
                case "DDS":
                    return 1;

                case "F":
                case "FD":
                    return 2;

                case "CX":
                case "CXS":
                case "CXN":
                case "CXF":
                case "X":
                case "XN":
                case "XF":
                case "XS":
                case "HX":
                case "P":
                case "ORG":
                case "ORG2":
                case "Z1":
                case "Z1_S1":
                case "Z2":
                    return 3;

                case "A":
                case "AF":
                    return 4;

                case "C":
                case "CS":
                case "CN":
                    return 5;

                case "RB":
                case "RBS":
                    return 6;

                case "DTP":
                    return 10;
                
                case "IMG":
                    return 12;

                case "CBO":
                    return 9;
                
                case "BCODE":
                    return 11;

                // Unknown strings also return 0, which is the same code as the no-decimals number
                // field, so callers cannot tell the two apart.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Moves keyboard focus in the given direction until it lands on a text box that is not
        /// read-only, then selects all of its text. The loop needs a focused UIElement at the start
        /// and after each move.
        /// </summary>
        public void FocusNextCtrl(FocusNavigationDirection direction)
        {
            bool selectField = true;
            TraversalRequest t = new TraversalRequest(direction);
            // Each pass moves focus one step, then checks the conditions that end the search early
            // without selecting text.
            do
            {
                (Keyboard.FocusedElement as UIElement).MoveFocus(t);

                // Landing on a plain ContentControl stops the search.
                if (Keyboard.FocusedElement.GetType() == typeof(ContentControl))
                {
                    selectField = false;
                    break;
                }

                // Leaving the `canvas` field's subtree stops the search, so focus does not keep
                // moving through the rest of the window.
                if (canvas != null)
                    if (!canvas.IsAncestorOf(Keyboard.FocusedElement as UIElement))
                    {
                        selectField = false;
                        break;
                    }

                // A rich text box is accepted as the target and given focus, but SelectAll is not
                // called on it.
                if (Keyboard.FocusedElement.GetType() == typeof(RichTextBox))
                {
                    RichTextBox txtControl = (RichTextBox)(Keyboard.FocusedElement as UIElement);
                    selectField = false;
                    txtControl.Focus();
                    break;
                }

            } while ((Keyboard.FocusedElement.GetType() != typeof(TextBox)) || ((Keyboard.FocusedElement as TextBox).IsReadOnly == true));

            // This point is reached with selectField still true only after the loop condition
            // found a writable TextBox, so the cast below succeeds.
            if (selectField == true)
            {
                TextBox txtControl = (TextBox)(Keyboard.FocusedElement as UIElement);
                txtControl.SelectAll();
            }
        }

        // Checks the last key pressed against the type of the field
        public bool CheckInput(TextBox txtBox, KeyEventArgs e)
        {
            // Is this a field in a berakningshjalp which has a =-sign in it?
            if (MainCore.BerakningshjalpObject.IsValidForBerakningshjalp(txtBox) == true && txtBox.Text.Contains("="))
                if ((e.Key != Key.Return) && (e.Key != Key.Return) && (e.Key != Key.Tab) && (e.Key != Key.OemBackTab))
                    return true;

            // For the number tags listed, any key that is not a top-row or keypad digit returns
            // true; every other tag returns false, so letters, commas and control keys are
            // reported the same way there.
            string controlType = txtBox.Tag.ToString();
            if (controlType == "L" || controlType == "LF" || controlType == "LS" || controlType == "D" || controlType == "DD" || controlType == "DS" || controlType == "DDS" || controlType == "F" || controlType == "FD" || controlType == "FS")
            {
                // The digit check relies on D0 to D9 and NumPad0 to NumPad9 being consecutive Key
                // values.
                if ((e.Key < Key.D0) || (e.Key > Key.D9))
                {
                    // Neither normal numbers nor number pad numbers
                    if ((e.Key < Key.NumPad0) || (e.Key > Key.NumPad9))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        // Will this field require a decimal?
        public bool CheckIfDecimal(TextBox txtBox, KeyEventArgs e)
        {
            // Is this a field in a berakningshjalp which has a =-sign in it?
            if (MainCore.BerakningshjalpObject.IsValidForBerakningshjalp(txtBox) == true)
                if (txtBox.Text.Contains("="))
                    // This is a field in a berakningshjalp which has an =-sign already. User should be allowed to edit any part of this text, so let all characters to be entered here.
                    return false;

            // For the decimal tags listed, a key typed to the right of the comma overwrites the
            // character at the caret rather than being inserted.
            string controlType = txtBox.Tag.ToString();
            if (controlType == "D" || controlType == "DD" || controlType == "DS" || controlType == "DDS" || controlType == "F" || controlType == "FD")
            {
                // With no comma IndexOf gives -1, and the typed key is left to the normal
                // insert path.
                int index = txtBox.Text.IndexOf(',');

                // The caret must be after the first comma; a caret before it, or text without a
                // comma, leaves the key to the normal insert path.
                if (index >= 0 && txtBox.CaretIndex > index)
                {
                    string newChar = "";

                    // The digit is taken from the key's name: "D7" without its first character
                    // gives "7", and "NumPad7" from index 6 also gives "7". Any other key leaves
                    // newChar empty, so the character at the caret is just removed.
                    if ((e.Key >= Key.D0) && (e.Key <= Key.D9))
                        newChar = e.Key.ToString().Substring(1);

                    if ((e.Key >= Key.NumPad0) && (e.Key <= Key.NumPad9))
                        newChar = e.Key.ToString().Substring(6);

                    string newText = txtBox.Text;

                    // Example: text "12,50" with the caret at 3 and key D7 removes the "5" and
                    // inserts "7", giving "12,70" with the caret moved to 4.
                    try
                    {
                        newText = newText.Remove(txtBox.CaretIndex, 1);
                        newText = newText.Insert(txtBox.CaretIndex, newChar);

                        int newPos = txtBox.CaretIndex + 1;
                        txtBox.Text = newText;
                        txtBox.CaretIndex = newPos;
                    }
                    catch
                    {
                        // With the caret at the end of the text, Remove has no character to take
                        // and throws; the text is left unchanged and true is still returned.
                        return true;
                    }

                    // True reports that the key was already applied to the text here.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the index of the first direct child of the canvas that is exactly a TextBox, or
        /// 0 when there is none. Because 0 is also a valid index, a canvas whose first child is a
        /// TextBox gives the same result as one with no TextBox.
        /// </summary>
        public int GetDefaultFocusField(Canvas canvas)
        {
            int fieldCount = canvas.Children.Count;
            TextBox txtBox = new TextBox();

            for (int i = 0; i < fieldCount; i++)
            {
                if (canvas.Children[i].GetType() == txtBox.GetType())
                    return i;
            }

            return 0;
        }

        #endregion

        #region External functions GUI <-> Model

        /// <summary>
        /// Splits the control number into form, page and field numbers and asks MainCore to show
        /// that form with the form's own MultNo.
        /// </summary>
        public void ShowControl(long controlNo)
        {
            long multNo = this.MultNo;

            MainCore.Instance.ShowForm(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo);                
        }

        /// <summary>
        /// Same as above, but with the caller's multNo.
        /// </summary>
        public void ShowControl(long controlNo, long multNo)
        {
            MainCore.Instance.ShowForm(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo);
        }
        #endregion

        /// <summary>
        /// Returns the form's Status flag, and false when the form is not found.
        /// </summary>
        public bool IsMarkedForPrint(long formNo, long multNo)
        {
            CoreFormModel.Form form = this.FormModel.GetForm(formNo, multNo);

            if (form != null)
                return form.Status;
            else
                return false; // Not found
        }

        /// <summary>
        /// True sets the form's Status to true and false sets it to false; a missing form is
        /// ignored.
        /// </summary>
        public void SetMarkedForPrint(long formNo, long multNo, bool action)
        {
            bool print = true;
            CoreFormModel.Form form = this.FormModel.GetForm(formNo, multNo);

            if (form != null)
                if (action == true)
                {
                    if (action == print)
                        form.Status = true;
                }
                else
                    form.Status = false;
        }

        #region EnableDisableControl
        /// <summary>
        /// Applies the enabled state to a control and then to its model field. TextBox, ComboBox,
        /// Button and RichTextBox use IsEnabled, while CheckBox, RadioButton and TextBlock are
        /// shown or hidden instead. Hidden keeps their layout space, unlike Collapsed. A null
        /// control returns before anything is changed.
        /// </summary>
        public void EnableControl(Object control, bool enableControl)
        {
            Object obj = control;

            if (obj == null)
                return;

            if (obj.GetType() == typeof(TextBox))
            {
                TextBox txtBox = obj as TextBox;
                txtBox.IsEnabled = enableControl;
            }
            else if (obj.GetType() == typeof(ComboBox))
            {
                ComboBox comboBox = obj as ComboBox;
                comboBox.IsEnabled = enableControl;
            }
            else if (obj.GetType() == typeof(CheckBox))
            {
                CheckBox checkBox = obj as CheckBox;

                if (enableControl == true)
                    checkBox.Visibility = System.Windows.Visibility.Visible;
                else
                    checkBox.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (obj.GetType() == typeof(RadioButton))
            {
                RadioButton radioBtn = obj as RadioButton;

                if (enableControl == true)
                    radioBtn.Visibility = System.Windows.Visibility.Visible;
                else
                    radioBtn.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (obj.GetType() == typeof(Button))
            {
                Button btn = obj as Button;
                btn.IsEnabled = enableControl;
            }
            else if (obj.GetType() == typeof(RichTextBox))
            {
                RichTextBox richTextBox = obj as RichTextBox;
                richTextBox.IsEnabled = enableControl;
            }
            else if (obj.GetType() == typeof(TextBlock))
            {
                TextBlock txtBlock = obj as TextBlock;

                if (enableControl == true)
                    txtBlock.Visibility = System.Windows.Visibility.Visible;
                else
                    txtBlock.Visibility = System.Windows.Visibility.Hidden;
            }

            // Any named FrameworkElement is also mirrored into the model, even a type not handled
            // above.
            if (control is FrameworkElement)
            {
                if ((control as FrameworkElement).Name != "")
                {
                    long fieldNo = ControlNoToFieldNo((control as FrameworkElement).Name);

                    if (fieldNo > 0)
                    {
                        // The page number from the name is made zero-based before it is used in
                        // the offset below.
                        long pageNo = ControlNoToPageNo((control as FrameworkElement).Name) - 1;

                        // The number passed to MakeControlNo is the worksheet number times 1000
                        // plus five per earlier page; for example worksheet 3 and page 2 give 3000
                        // + 1 × 5 = 3005.
                        long newControlNo = MakeControlNo((ApplicationInfo.FormInfo.GetWorksheetNo(ControlNoToPageName((control as FrameworkElement).Name)) * 1000) + (pageNo * 5), fieldNo);

                        EnableControlInModel(newControlNo, enableControl);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the control for a control number on the current Canvas or Grid and applies the
        /// same enable or disable path as the object overload.
        /// </summary>
        public void EnableControl(long controlNo, bool enableControl)
        {
            if (Canvas == null && Grid == null)
                return;

            // An unknown control number gives null, and then nothing is changed.
            Object obj = GetControlObject(controlNo, null);

            if (obj != null)
            {
                EnableControl(obj, enableControl);
            }
        }

        /// <summary>
        /// Sets IsEnabled on the model field only; the UI control is not changed here.
        /// </summary>
        public void EnableControlInModel(long controlNo, bool isEnabled)
        {
            CoreFormModel.Page page;

            long pageNo = ControlNoToPageNo(controlNo);
            CoreFormModel.Field field;
            // The form comes from this form's own FormNo and MultNo, and only the page and field
            // are read from controlNo, so a control number for another form still updates a field
            // of this one.
            CoreFormModel.Form form = this.FormModel.GetForm(this.FormNo, this.MultNo);

            if (form != null)
            {
                page = form.GetPage(pageNo);

                if (page != null)
                {
                    long fieldNo = ControlNoToFieldNo(controlNo);
                    field = page.GetField(fieldNo);

                    if (field != null)
                    {
                        field.GetCurrent().IsEnabled = isEnabled;
                    }
                }
            }
        }
        #endregion
    }
}
