/*
 * Builds and holds the field records of one form page by walking a WPF control tree. CreateFields
 * loads the page's control template from the main window's resources. CreateField then recurses
 * through panels, tabs, expanders, scroll viewers and list views, turning each recognised input
 * control into a Field numbered pageNo * 1000 + control number and appending it to fieldList,
 * which CreateFields then sorts by FieldNo. The first, last, previous and next field-number
 * methods read that sorted list and use 0 to mean no field. GetAsSaveList walks the list in that
 * order to build a nested, marker-delimited list, and FromSaveList reads such data back.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Xml.Serialization;
using System.Collections.Generic;
using ActiproSoftware.Windows.Controls.Calendar;
using Neodynamic.WPF;
using CoreSharedResources;
using CoreInfo;
using CoreFormMode;
using System.Windows.Documents;

namespace CoreFormModel
{
    /// <summary>
    /// XmlInclude lets XmlSerializer write and read the Field objects held in the untyped ArrayList
    /// that FieldList exposes.
    /// </summary>
    [Serializable()]
    [XmlInclude(typeof(Field))]
    public class Page
    {
        /// <summary>
        /// Forms the thousands part of every field number built by CreateField, so it must be set
        /// before any fields are created.
        /// </summary>
        private long pageNo;
        private long type;
        /// <summary>
        /// Incremented by the field-creating methods and reset only by DeleteFields. FromSaveList
        /// and the NoOfFields setter overwrite it directly.
        /// </summary>
        private long noOfFields;
        /// <summary>
        /// Holds Field objects. CreateFields sorts it by FieldNo, and the navigation methods and
        /// GetAsSaveList depend on that order.
        /// </summary>
        private ArrayList fieldList;

        #region CONSTRUCTORS, METHODS

        /// <summary>
        /// A parameterless constructor is what XmlSerializer needs to rebuild a Page.
        /// </summary>
        public Page()
        {
            pageNo = 0;
            type = 0;
            noOfFields = 0;
            fieldList = new ArrayList();
        }

        public Page(long aPageNo, long aType)
        {
            pageNo = aPageNo;
            type = aType;
            noOfFields = 0;
            fieldList = new ArrayList();
        }

        /// <summary>
        /// pageNo is assigned before CreateFields runs because every field number is built from it.
        /// aFormNo is used only to find the page template.
        /// </summary>
        public Page(long aFormNo, long aPageNo, long aType)
        {
            pageNo = aPageNo;
            type = aType;
            noOfFields = 0;
            fieldList = new ArrayList();
            CreateFields(aFormNo, aPageNo);
        }

        /// <summary>
        /// Only the list reference is copied, so both pages then add to and clear the same
        /// ArrayList.
        /// </summary>
        public Page(Page aPage)
        {
            pageNo = aPage.PageNo;
            type = aPage.Type;
            fieldList = aPage.FieldList;
            noOfFields = aPage.NoOfFields;
        }

        /// <summary>
        /// Returns the first field in list order whose FieldNo or ControlNo equals the argument, or
        /// null if none does. Both numbers are tried on each entry, so on page 3 a lookup of 15
        /// finds the field numbered 3015 through its ControlNo, and 3015 finds it through FieldNo.
        /// </summary>
        public Field GetField(long controlNoOrFieldNo)
        {
            for (var i = 0; i < FieldList.Count; i++)
            {
                var field = (Field)FieldList[i];
                if (field.FieldNo == controlNoOrFieldNo) return field;
                if (field.ControlNo == controlNoOrFieldNo) return field;
            }
            return null;
        }

        /// <summary>
        /// Adds a blank Field and raises the count. The record keeps Field's default numbers, and
        /// the list is not re-sorted.
        /// </summary>
        public Field CreateField()
        {
            noOfFields++;

            var field = new Field();
            FieldList.Add(field);

            return field;
        }

        /// <summary>
        /// Dispatches on the exact runtime type of obj, so subclasses match no branch and are
        /// ignored. Input controls become field records, and containers recurse into their children
        /// with the same formNo, which is otherwise unused. Control names must split on '_' into at
        /// least four parts with a numeric fourth part: a name a_b_c_15 on page 3 gives control 15
        /// and field 3015. Without that, the index or long.Parse throws.
        /// </summary>
        public void CreateField(object obj, long formNo)
        {
            // save marks that field holds a record to append at the end. The container branches
            // leave it false.
            var save = false;
            Field field = null;

            if (obj.GetType() == typeof(TextBox))
            {
                save = true;
                noOfFields++;

                var textBox = obj as TextBox;
                var name = textBox.Name;
                var controlNo = (long.Parse(name.Split('_')[3]));
                String tag = "";
                double? nullableDouble = null;
                // The thousands-based numbering keeps the fields of different pages apart only
                // while control numbers stay below 1000.
                var fieldNo = (pageNo * 1000) + controlNo;
                if (textBox.Tag != null)
                {
                    tag = textBox.Tag.ToString();
                    // For these numeric tags, non-empty text is parsed with double.Parse under the
                    // current culture, and text that is not a number throws FormatException. Empty
                    // text leaves the value null.
                    if (tag == "L" || tag == "LF" || tag == "LS" || tag == "LN" || tag == "D" || tag == "DS" || tag == "DD" || tag == "F" || tag == "FS" || tag == "FD")
                    {
                        if (textBox.Text != "")
                        {
                            nullableDouble = double.Parse(textBox.Text);
                        }
                    }
                }

                // When a field with this number already exists, the control's values are added to
                // it as another FieldObject instead of creating a new Field.
                field = GetField(fieldNo);
                if (field == null)
                {
                    // New fields take the upper-cased tag as their type, plus the box's enabled
                    // and read-only state. The other branches pass a fixed true and false for
                    // these.
                    field = new Field(fieldNo, controlNo, nullableDouble, textBox.Text, tag.ToUpper(), FormMode.StaticInstance.GetModeOfControl(name), textBox.IsEnabled, textBox.IsReadOnly, false, "");
                }
                else
                {
                    field.FieldObjects.Add(new Field.FieldObject(nullableDouble, textBox.Text, FormMode.StaticInstance.GetModeOfControl(name), textBox.IsEnabled, textBox.IsReadOnly, false));
                }
            }
            else if (obj.GetType() == typeof(DateTimePicker))
            {
                save = true;
                noOfFields++;

                var dateTimePicker = obj as DateTimePicker;
                var name = dateTimePicker.Name;
                var controlNo = (long.Parse(name.Split('_')[3]));
                var tag = dateTimePicker.Tag.ToString();
                double? nullableDouble = null;
                var fieldNo = (pageNo * 1000) + controlNo;
                field = GetField(fieldNo);
                if (field == null)
                {
                    // The picker's displayed text is stored, and no numeric value is derived.
                    field = new Field(fieldNo, controlNo, nullableDouble, dateTimePicker.Text, tag.ToUpper(), FormMode.StaticInstance.GetModeOfControl(name), true, false, false, "");
                }
                else
                {
                    field.FieldObjects.Add(new Field.FieldObject(nullableDouble, dateTimePicker.Text, FormMode.StaticInstance.GetModeOfControl(name), true, false, false));
                }
            }
            else if (obj.GetType() == typeof(BarcodeProfessional))
            {
                save = true;
                noOfFields++;

                var barcode = obj as BarcodeProfessional;
                var name = barcode.Name;
                var controlNo = (long.Parse(name.Split('_')[3]));
                var tag = barcode.Tag.ToString();
                double? nullableDouble = null;
                var fieldNo = (pageNo * 1000) + controlNo;
                field = GetField(fieldNo);
                if (field == null)
                {
                    // The barcode's Code string is stored as the field text.
                    field = new Field(fieldNo, controlNo, nullableDouble, barcode.Code, tag.ToUpper(), FormMode.StaticInstance.GetModeOfControl(name), true, false, false, "");
                }
                else
                {
                    field.FieldObjects.Add(new Field.FieldObject(nullableDouble, barcode.Code, FormMode.StaticInstance.GetModeOfControl(name), true, false, false));
                }
            }
            else if (obj.GetType() == typeof(CheckBox))
            {
                save = true;
                noOfFields++;

                var checkBox = obj as CheckBox;
                var name = checkBox.Name;
                var controlNo = (long.Parse(name.Split('_')[3]));
                String tag = "";
                String textValue = "";
                double doubleValue = 0.0;
                var fieldNo = (pageNo * 1000) + controlNo;
                // A checked box stores 1.0 and "X", and an unchecked one 0.0 and an empty string.
                // RadioButton and Expander below use the same encoding, the expander by its
                // expanded state.
                if (checkBox.IsChecked.Value == true)
                {
                    doubleValue = 1.0;
                    textValue = "X";
                }
                if (checkBox.Tag != null)
                {
                    tag = checkBox.Tag.ToString();
                }

                field = GetField(fieldNo);
                if (field == null)
                {
                    field = new Field(fieldNo, controlNo, doubleValue, textValue, tag.ToUpper(), FormMode.StaticInstance.GetModeOfControl(name), true, false, false, "");
                }
                else
                {
                    field.FieldObjects.Add(new Field.FieldObject(doubleValue, textValue, FormMode.StaticInstance.GetModeOfControl(name), true, false, false));
                }
            }
            else if (obj.GetType() == typeof(RadioButton))
            {
                save = true;
                noOfFields++;

                var radioButton = obj as RadioButton;
                var name = radioButton.Name;
                var controlNo = (long.Parse(name.Split('_')[3]));
                string tag = "";
                string textValue = "";
                double doubleValue = 0.0;
                var fieldNo = (pageNo * 1000) + controlNo;
                if (radioButton.IsChecked.Value == true)
                {
                    doubleValue = 1.0;
                    textValue = "X";
                }
                if (radioButton.Tag != null)
                {
                    tag = radioButton.Tag.ToString();
                }

                field = GetField(fieldNo);
                if (field == null)
                {
                    field = new Field(fieldNo, controlNo, doubleValue, textValue, tag.ToUpper(), FormMode.StaticInstance.GetModeOfControl(name), true, false, false, "");
                }
                else
                {
                    field.FieldObjects.Add(new Field.FieldObject(doubleValue, textValue, FormMode.StaticInstance.GetModeOfControl(name), true, false, false));
                }
            }
            else if (obj.GetType() == typeof(RichTextBox))
            {
                save = true;
                noOfFields++;

                var richTextBox = obj as RichTextBox;
                var name = richTextBox.Name;
                var controlNo = (long.Parse(name.Split('_')[3]));
                var fieldNo = (pageNo * 1000) + controlNo;
                String textValue = "";
                IEnumerator<Block> blocks = richTextBox.Document.Blocks.GetEnumerator();
                blocks.Reset();
                // Each block is taken to be a Paragraph, and all of its text is read. Paragraph
                // texts are joined with "\n", for example two paragraphs "A" and "B" give "A\nB".
                // Any other block kind makes the cast throw.
                if (blocks.MoveNext() && richTextBox.Document.Blocks.Count > 0)
                {
                    while (true)
                    {
                        textValue += new TextRange(((Paragraph)blocks.Current).ContentStart, ((Paragraph)blocks.Current).ContentEnd).Text;
                        if (!blocks.MoveNext())
                            break;
                        textValue += "\n";
                    }
                }
                field = GetField(fieldNo);
                if (field == null)
                {
                    // The type is always "X" and the value null, whatever the control's tag.
                    field = new Field(fieldNo, controlNo, null, textValue, "X", FormMode.StaticInstance.GetModeOfControl(name), true, false, false, "");
                }
                else
                {
                    field.FieldObjects.Add(new Field.FieldObject(null, textValue, FormMode.StaticInstance.GetModeOfControl(name), true, false, false));
                }
            }
            else if (obj.GetType() == typeof(ComboBox))
            {
                var comboBox = obj as ComboBox;
                var name = comboBox.Name;
                var nameArray = name.Split('_');
                // Combo boxes whose names have fewer than four parts, or whose tag is not exactly
                // "CBO", are skipped with no record and no count.
                if (nameArray.Length > 3)
                {
                    var controlNo = (long.Parse(nameArray[3]));
                    double? nullableDouble = null;
                    var fieldNo = (pageNo * 1000) + controlNo;
                    if (comboBox.Tag != null && comboBox.Tag.ToString() == "CBO")
                    {
                        field = GetField(fieldNo);
                        if (field == null)
                        {
                            field = new Field(fieldNo, controlNo, nullableDouble, comboBox.Text, comboBox.Tag.ToString().ToUpper(), FormMode.StaticInstance.GetModeOfControl(name), true, false, false, "");
                        }
                        else
                        {
                            field.FieldObjects.Add(new Field.FieldObject(nullableDouble, comboBox.Text, FormMode.StaticInstance.GetModeOfControl(name), true, false, false));
                        }
                        noOfFields++;
                        save = true;
                    }
                }
            }
            else if (obj.GetType() == typeof(Expander))
            {
                var expander = obj as Expander;
                var name = expander.Name;
                var controlNo = (long.Parse(name.Split('_')[3]));
                String tag = "";
                String textValue = "";
                double doubleValue = 0.0;
                var fieldNo = (pageNo * 1000) + controlNo;
                if (expander.IsExpanded == true)
                {
                    doubleValue = 1.0;
                    textValue = "X";
                }
                if (expander.Tag != null)
                {
                    tag = expander.Tag.ToString();
                }

                field = GetField(fieldNo);
                if (field == null)
                {
                    field = new Field(fieldNo, controlNo, doubleValue, textValue, tag.ToUpper(), FormMode.StaticInstance.GetModeOfControl(name), true, false, false, "");
                }
                else
                {
                    field.FieldObjects.Add(new Field.FieldObject(doubleValue, textValue, FormMode.StaticInstance.GetModeOfControl(name), true, false, false));
                }

                noOfFields++;
                save = true;

                // The expander's own record is appended only at the end of this call, after any
                // records its Grid content adds through the recursion, so the list is out of
                // number order until CreateFields sorts it.
                if (expander.Content.GetType() == typeof(Grid))
                {
                    CreateField(expander.Content, formNo);
                }
            }
            else if (obj.GetType() == typeof(TabControl))
            {
                var tabControl = obj as TabControl;
                for (var i = 0; i < tabControl.Items.Count; i++)
                {
                    CreateField(tabControl.Items[i], formNo);
                }
            }
            else if (obj.GetType() == typeof(ScrollViewer))
            {
                var scrollViewer = obj as ScrollViewer;
                // Scroll viewers whose name contains "Tuple" are not descended into, so controls
                // inside them get no fields.
                if ((scrollViewer.Content) != null && !(scrollViewer.Name.Contains("Tuple")))
                    CreateField(scrollViewer.Content, formNo);
            }
            else if (obj.GetType() == typeof(TabItem))
            {
                var tabItem = obj as TabItem;
                if (tabItem.Content != null)
                {
                    CreateField(tabItem.Content, formNo);
                }
            }
            else if (obj.GetType() == typeof(Canvas))
            {
                var canvas = obj as Canvas;
                for (var i = 0; i < canvas.Children.Count; i++)
                {
                    CreateField(canvas.Children[i], formNo);
                }
            }
            else if (obj.GetType() == typeof(Grid))
            {
                var grid = obj as Grid;
                for (var i = 0; i < grid.Children.Count; i++)
                {
                    CreateField(grid.Children[i], formNo);
                }
            }
            else if (obj.GetType() == typeof(StackPanel))
            {
                var stackPanel = obj as StackPanel;
                for (var i = 0; i < stackPanel.Children.Count; i++)
                {
                    CreateField(stackPanel.Children[i], formNo);
                }
            }
            else if (obj.GetType() == typeof(Image))
            {
                save = true;
                noOfFields++;

                var image = obj as Image;
                var name = image.Name;
                // Unnamed images return before any record is appended, although the count has
                // already been incremented above.
                if (name.Length == 0)
                {
                    return;
                }
                var controlNo = (long.Parse(name.Split('_')[3]));
                String tag = "";
                String textValue = "";
                double doubleValue = 0.0;
                var fieldNo = (pageNo * 1000) + controlNo;
                if (image.Tag != null)
                {
                    tag = image.Tag.ToString();
                }

                field = GetField(fieldNo);
                if (field == null)
                {
                    field = new Field(fieldNo, controlNo, doubleValue, textValue, tag.ToUpper(), FormMode.StaticInstance.GetModeOfControl(name), true, false, false, "");
                }
                else
                {
                    field.FieldObjects.Add(new Field.FieldObject(doubleValue, textValue, FormMode.StaticInstance.GetModeOfControl(name), true, false, false));
                }
            }
            else if (obj.GetType() == typeof(ListView))
            {
                // A ListView is reached here only when it is nested, because CreateFields skips
                // ListView children at the top level.
                var listView = obj as ListView;
                for (var i = 0; i < listView.Items.Count; i++)
                {
                    CreateField(listView.Items[i], formNo);
                }
            }
            else if (obj.GetType() == typeof(ListViewItem))
            {
                var lvItem = obj as ListViewItem;
                CreateField(lvItem.Content, formNo);
            }

            // Appends whatever field this call produced, whether it is new or an existing one that
            // was just given another FieldObject.
            if (save == true)
            {
                fieldList.Add(field);
            }
        }

        /// <summary>
        /// Finds the template by the worksheet name of formNo plus "_" plus the computed page
        /// number. For form 2 and aPageNo 2011, GetPageNo gives 3, so the key ends in "_3".
        /// </summary>
        public void CreateFields(long formNo, long aPageNo)
        {
            var window = ApplicationRoot.MainWindow;
            var pageNo = GetPageNo(formNo, aPageNo);
            var pageName = ApplicationInfo.FormInfo.GetWorksheetName(formNo) + "_" + pageNo;
            // FindResource throws if no resource has this key.
            var template = (ControlTemplate)window.FindResource(pageName);
            // LoadContent builds a new tree on each call. Trying both casts with as yields
            // whichever root kind the template has, and the other result is null.
            var grid = template.LoadContent() as Grid;
            var canvas = template.LoadContent() as Canvas;
            if (canvas == null && grid == null)
                return;

            var noOfChildren = 0;
            if (canvas != null)
                noOfChildren = canvas.Children.Count;
            else if (grid != null)
                noOfChildren = grid.Children.Count;
            Object obj = null;
            for (var i = 0; i < noOfChildren; i++)
            {
                if (canvas != null)
                    obj = canvas.Children[i];
                else if (grid != null)
                    obj = grid.Children[i];
                // Shapes, glyph text and top-level list views get no fields. Every other child
                // goes to CreateField, which ignores types it does not know.
                if (obj.GetType() != typeof(Rectangle) &&
                    obj.GetType() != typeof(Path) &&
                    obj.GetType() != typeof(Glyphs) &&
                    obj.GetType() != typeof(ListView))
                {
                    CreateField(obj, formNo);
                }
            }
            // Sorting by FieldNo gives the order that the first, last, previous and next methods
            // and GetAsSaveList rely on.
            FieldList.Sort(new FieldNoListSorter());
        }

        /// <summary>
        /// A TextBox gives a double when its tag is one of the listed numeric tags and its text is
        /// not empty, and its text otherwise. A RichTextBox gives its paragraphs joined by "\n",
        /// read the same way as in CreateField. Any other type gives null. This tag list lacks "LN"
        /// and "FD", so such boxes return their text here.
        /// </summary>
        public static Object GetValue(Object control)
        {
            if (control.GetType() == typeof(TextBox))
            {
                var textBox = control as TextBox;
                if (textBox.Tag != null)
                {
                    var tag = textBox.Tag.ToString();
                    if (tag == "L" || tag == "LF" || tag == "LS" || tag == "D" || tag == "DS" || tag == "DD" || tag == "F" || tag == "FS")
                    {
                        if (textBox.Text != "")
                            return double.Parse(textBox.Text);
                    }
                }
                return textBox.Text;
            }
            else if (control.GetType() == typeof(RichTextBox))
            {
                var richTextBox = control as RichTextBox;
                String textValue = "";
                IEnumerator<Block> blocks = richTextBox.Document.Blocks.GetEnumerator();
                blocks.Reset();
                if (blocks.MoveNext() && richTextBox.Document.Blocks.Count > 0)
                {
                    while (true)
                    {
                        textValue += new TextRange(((Paragraph)blocks.Current).ContentStart, ((Paragraph)blocks.Current).ContentEnd).Text;
                        if (!blocks.MoveNext())
                            break;
                        textValue += "\n";
                    }
                }
                return textValue;
            }
            return null;
        }

        /// <summary>
        /// Subtracts formNo * 1000 to get an offset. Positive offsets are divided by 5 with integer
        /// division and then 1 is added: offsets 1–4 give 1, 5–9 give 2 and 10–14 give 3. An offset
        /// of 0 also gives 1.
        /// </summary>
        public static long GetPageNo(long aFormNo, long aPageNo)
        {
            var nPageNo = aFormNo * 1000;
            var pageNo = aPageNo - nPageNo;
            if (pageNo > 0)
                pageNo = (pageNo / 5) + 1;
            else
                pageNo = pageNo + 1;
            return pageNo;
        }

        /// <summary>
        /// Removes every record and resets the count, unlike the clear methods, which keep the
        /// records.
        /// </summary>
        public void DeleteFields()
        {
            if (fieldList != null)
                fieldList.Clear();
            noOfFields = 0;
        }

        /// <summary>
        /// Blanks Text and Value only in the first FieldObject of every field. Further FieldObjects
        /// and the count are left unchanged.
        /// </summary>
        public void ClearFields()
        {
            if (fieldList != null)
            {
                for (var i = 0; i < fieldList.Count; i++)
                {
                    if (((Field)fieldList[i]).FieldObjects != null &&
                        ((Field)fieldList[i]).FieldObjects.Count > 0)
                    {
                        ((Field)fieldList[i]).FieldObjects[0].Text = "";
                        ((Field)fieldList[i]).FieldObjects[0].Value = null;
                    }
                }
            }
        }

        /// <summary>
        /// Works like ClearFields, but only for fields whose Type is one of the listed codes.
        /// Fields of other types, such as L or D, keep their values.
        /// </summary>
        public void ClearTextFields()
        {
            if (fieldList != null)
            {
                for (var i = 0; i < fieldList.Count; i++)
                {
                    if (((Field)fieldList[i]).FieldObjects != null &&
                        ((Field)fieldList[i]).FieldObjects.Count > 0)
                    {
                        if (((Field)fieldList[i]).Type == "X" ||
                            ((Field)fieldList[i]).Type == "CX" ||
                            ((Field)fieldList[i]).Type == "CXF" ||
                            ((Field)fieldList[i]).Type == "CXS" ||
                            ((Field)fieldList[i]).Type == "CXN" ||
                            ((Field)fieldList[i]).Type == "XF" ||
                            ((Field)fieldList[i]).Type == "XS" ||
                            ((Field)fieldList[i]).Type == "CB" ||
                            ((Field)fieldList[i]).Type == "Z1" ||
                            ((Field)fieldList[i]).Type == "Z1_S1" ||
                            ((Field)fieldList[i]).Type == "Z2" ||
                            ((Field)fieldList[i]).Type == "P" ||
                            ((Field)fieldList[i]).Type == "ORG" ||
                            ((Field)fieldList[i]).Type == "ORG2")
                        {
                            ((Field)fieldList[i]).FieldObjects[0].Text = "";
                            ((Field)fieldList[i]).FieldObjects[0].Value = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads position 0, so the result is the lowest number only when the list is sorted. 0
        /// means the page has no fields.
        /// </summary>
        public long GetFirstFieldNo()
        {
            if (fieldList != null && fieldList.Count > 0)
            {
                return ((Field)fieldList[0]).FieldNo;
            }
            return 0;
        }

        public long GetLastFieldNo()
        {
            if (fieldList != null && fieldList.Count > 0)
            {
                return ((Field)fieldList[fieldList.Count - 1]).FieldNo;
            }
            return 0;
        }

        /// <summary>
        /// Returns the largest FieldNo strictly between the first entry and fieldNo, or 0 when
        /// fieldNo is at or before the first entry. With 3001, 3005 and 3009, an input of 3009
        /// gives 3005, and so does 3006, even though no field has that number.
        /// </summary>
        public long GetPrevFieldNo(long fieldNo)
        {
            if (fieldList != null)
            {
                var firstFieldNo = ((Field)fieldList[0]).FieldNo;
                if (fieldNo <= firstFieldNo)
                    return 0;
                for (var i = 0; i < fieldList.Count; i++)
                {
                    var prevFieldNo = ((Field)fieldList[i]).FieldNo;
                    if (firstFieldNo < prevFieldNo && prevFieldNo < fieldNo)
                        firstFieldNo = prevFieldNo;
                }
                return firstFieldNo;
            }
            return 0;
        }

        /// <summary>
        /// Returns the first entry in list order that lies strictly between fieldNo and the last
        /// entry, or the last entry if none does. It returns 0 when fieldNo is at or past the end.
        /// With 3001, 3005 and 3009, 3001 gives 3005 and 3005 gives 3009. This is the next higher
        /// number only while the list is sorted.
        /// </summary>
        public long GetNextFieldNo(long fieldNo)
        {
            if (fieldList != null)
            {
                var lastFieldNo = ((Field)fieldList[fieldList.Count - 1]).FieldNo;
                if (fieldNo >= lastFieldNo)
                    return 0;
                for (var i = 0; i < fieldList.Count; i++)
                {
                    var nextFieldNo = ((Field)fieldList[i]).FieldNo;
                    if (fieldNo < nextFieldNo && nextFieldNo < lastFieldNo)
                        return lastFieldNo = nextFieldNo;
                }
                return lastFieldNo;
            }
            return 0;
        }

        /// <summary>
        /// Layout: "~&lt;~", count, page number, type, "~&lt;~", a list holding one save list per
        /// field, "~&gt;~", "~&gt;~". The values are stored as strings.
        /// </summary>
        public List<Object> GetAsSaveList()
        {
            var saveList = new List<Object>();
            saveList.Add("~<~");
            saveList.Add(this.NoOfFields.ToString());
            saveList.Add(this.PageNo.ToString());
            saveList.Add(this.Type.ToString());
            var fieldNo = this.GetFirstFieldNo();
            var fieldList = new List<Object>();
            // The walk stops at the 0 that GetNextFieldNo returns after the last field. Several
            // entries sharing one FieldNo are written once, because each step must find a strictly
            // greater number.
            while (fieldNo != 0)
            {
                var field = GetField(fieldNo);
                fieldList.Add(field.GetAsSaveList());
                fieldNo = this.GetNextFieldNo(fieldNo);
            }
            saveList.Add("~<~");
            saveList.Add(fieldList);
            saveList.Add("~>~");
            saveList.Add("~>~");

            return saveList;
        }

        /// <summary>
        /// Reads from index 0 with no marker strings: the count, page number and type as strings,
        /// then a List&lt;Object&gt; of per-field lists. A list in the exact shape GetAsSaveList
        /// produces, which starts with "~&lt;~", would fail the first parse.
        /// </summary>
        public void FromSaveList(List<Object> saveList)
        {
            var i = 0;
            // The count is taken from the data as stored, not from the number of fields read.
            this.NoOfFields = long.Parse((String)saveList[i++]);
            this.PageNo = long.Parse((String)saveList[i++]);
            this.Type = long.Parse((String)saveList[i++]);
            var fieldList = (List<Object>)saveList[i++];
            for (var j = 0; j < fieldList.Count; j++)
            {
                var list2 = (fieldList[j] as List<Object>);
                var field = new Field();
                field.FromSaveList(list2);
                // Fields are appended to the current list without clearing it or re-sorting it.
                this.FieldList.Add(field);
            }
        }

        #endregion

        #region PROPERTIES

        public long PageNo
        {
            get { return pageNo; }
            set { pageNo = value; }
        }

        public long Type
        {
            get { return type; }
            set { type = value; }
        }

        public long NoOfFields
        {
            get { return noOfFields; }
            set { noOfFields = value; }
        }

        /// <summary>
        /// Replacing the list also replaces the one that any page built from this one with the copy
        /// constructor shares.
        /// </summary>
        public ArrayList FieldList
        {
            get { return fieldList; }
            set { fieldList = value; }
        }

        #endregion
    }

    #region CLASS FIELDSORTER

    /// <summary>
    /// Orders Field objects by ascending FieldNo. Any other element type in the list makes the cast
    /// throw during the sort.
    /// </summary>
    public class FieldNoListSorter : IComparer
    {
        int IComparer.Compare(Object x, Object y)
        {
            return (((Field)x).FieldNo.CompareTo(((Field)y).FieldNo));
        }
    }

    #endregion
}
