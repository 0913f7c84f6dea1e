/*
 * Reads, checks and writes the fields of a multi-page form model, and keeps the WPF check boxes,
 * radio buttons, hyperlinks and text boxes on the visible page in step with it. Most methods take
 * a control number, split it into form, page and field numbers, and go from the form for a given
 * copy (multNo) to its page and then its field. Passing multNo 0 usually means the current copy,
 * MultNo. Validation helpers read a field's text or number, show a QuickMessage when the value is
 * rejected, and usually clear the field or replace it with a default through SetField. Aggregate
 * helpers sum or test runs of control numbers spaced by a step. Control lookup builds a control
 * name from FormName and the field number, so it only finds controls on the page that is shown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using CoreCommonTypes;
using CoreInfo;
using CoreMainForm;
using CoreFormModel;
using System.Windows.Controls;

using CoreSharedResources.Dialogs;
using Page = CoreFormModel.Page;

namespace CoreMainForm
{
    public partial class MainForm : FormControlEvent
    {
        //Operations on field
        public bool GetIsFieldValid(long formNo, long pageNo, long fieldNo, long multNo, FormModel model = null)
        {
            // The form model passed in takes precedence over the window's own FormModel. This lets
            // callers check a model that is not the one on screen.
            FormModel worksheetModel = FormModel;
            if (model != null)
            {
                worksheetModel = model;
            }
            // Unlike GetXField, a missing form, page or field here only yields false and shows no
            // message. That makes it the silent way to test a field number before reading it.
            Form form = worksheetModel.GetForm(formNo, multNo);
            Page page;
            if (form != null)
            {
                page = form.GetPage(pageNo);
                if (page != null)
                {
                    if (page.GetField(fieldNo) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public string GetXField(long controlNo, FormModel formModel = null)
        {
            // Uses the current copy number. Both this overload and the next split the control
            // number with the numeric ControlNoTo* helpers before delegating.
            long multNo = MultNo;
            return GetXField(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo, formModel);
        }
        public string GetXField(long controlNo, long multNo, FormModel formModel = null)
        {
            return GetXField(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo, formModel);
        }

        /// <summary>
        /// Walks form, then page, then field, and returns the field's current text. Each missing
        /// level shows its own message, and only a missing field adds the MoreInfo details. In
        /// every failing case the result is "", so callers cannot tell an empty field from a
        /// missing one.
        /// </summary>
        public string GetXField(long formNo, long pageNo, long fieldNo, long multNo, FormModel formModel = null)
        {
            Form form;
            if (formModel == null)
            {
                form = FormModel.GetForm(formNo, multNo);
            }
            else
            {
                form = formModel.GetForm(formNo, multNo);
            }
            if (form != null)
            {
                Page page = form.GetPage(pageNo);
                if (page != null)
                {
                    Field field = page.GetField(fieldNo);
                    if (field != null)
                    {
                        // GetCurrent() supplies the entry whose Text is read. The same call is
                        // used for DefaultText, Value and Text elsewhere in this file.
                        return field.GetCurrent().Text;
                    }
                    else
                        QuickMessage.Show("GetXField anropas med icke existerande fältnummer!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
                }
                else
                    QuickMessage.Show("GetXField anropas med icke existerande sidanummer!");
            }
            else
                QuickMessage.Show("GetXField anropas med icke existerande blankett!");
            return "";
        }

        public string GetDefaultText(long controlNo, FormModel formModel = null)
        {
            long multNo = MultNo;
            return GetDefaultText(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo, formModel);
        }
        public string GetDefaultText(long controlNo, long multNo, FormModel formModel = null)
        {
            return GetDefaultText(ControlNoToFormNo(controlNo), ControlNoToPageNo(controlNo), ControlNoToFieldNo(controlNo), multNo, formModel);
        }

        /// <summary>
        /// Same lookup and error reporting as GetXField, but returns the field's DefaultText
        /// instead of the entered text. Returns "" when any level is missing.
        /// </summary>
        public string GetDefaultText(long formNo, long pageNo, long fieldNo, long multNo, FormModel formModel = null)
        {
            Form form;
            if (formModel == null)
            {
                form = FormModel.GetForm(formNo, multNo);
            }
            else
            {
                form = formModel.GetForm(formNo, multNo);
            }
            if (form != null)
            {
                Page page = form.GetPage(pageNo);
                if (page != null)
                {
                    Field field = page.GetField(fieldNo);
                    if (field != null)
                    {
                        return field.GetCurrent().DefaultText;
                    }
                    else
                        QuickMessage.Show("GetDefaultText anropas med icke existerande fältnummer!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
                }
                else
                    QuickMessage.Show("GetDefaultText anropas med icke existerande sidanummer!");
            }
            else
                QuickMessage.Show("GetDefaultText anropas med icke existerande blankett!");
            return "";
        }


        /// <summary>
        /// Passes null to the SetField overload without a copy number for each control number
        /// given. With an empty argument list it does nothing.
        /// </summary>
        public void SetZeroField(params long[] controlNoArray)
        {
            for (int i = 0; i < controlNoArray.Length; ++i)
            {
                SetField(controlNoArray[i], null);
            }
        }
        /// <summary>
        /// Skips empty fields, so a blank date is never rejected. A non-empty value that
        /// Date.ValidateDate refuses is cleared to "" after the warning.
        /// </summary>
        public void CheckDate(long controlNo, long multNo = 0)
        {
            if (multNo == 0)
                multNo = MultNo;
            if (IsAnythingInField(controlNo, multNo))
            {
                if (!Date.ValidateDate(GetXField(controlNo, multNo)))
                {
                    QuickMessage.Show("Felaktigt datum (ÅÅÅÅMMDD).", QuickMessage.Image.Warning);
                    SetField(controlNo, "", multNo);
                }
            }
        }

        /// <summary>
        /// Works on the current copy only. A 13-character value with '-' at index 6, such as
        /// "202401-202412", is passed to CheckYear instead of being checked as a date range.
        /// </summary>
        public void CheckDates(long controlNo)
        {
            string strDates = GetXField(controlNo);
            if (strDates != "")
            {
                if (strDates.Length == 13 && strDates.Substring(6, 1).Contains("-"))
                {
                    CheckYear(controlNo);
                    return;
                }
                // Date.ValidateDates sets greaterThen through ref. It is false when the end date
                // comes before the start date. Either rejection clears the whole field.
                bool greaterThen = true;
                if (!Date.ValidateDates(strDates, ref greaterThen))
                {
                    QuickMessage.Show("Felaktigt datum (ÅÅÅÅMMDD-ÅÅÅÅMMDD).", QuickMessage.Image.Warning);
                    SetField(controlNo, "");
                }
                else if (!greaterThen)
                {
                    QuickMessage.Show("Datum (T.o.m) är före datum (Fr.o.m).).", QuickMessage.Image.Warning);
                    SetField(controlNo, "");
                }
            }
        }

        /// <summary>
        /// Fills a short year out to four digits starting with "20". Numeric fields are changed by
        /// value and text fields by string length. Empty fields are left alone.
        /// </summary>
        public void CheckYear(long controlNo, long multNo = 0)
        {
            if (multNo == 0)
                multNo = MultNo;
            if (GetXField(controlNo, multNo) == "")
            {
                return;//Fält utan innehåll ska inte prövas
            }
            if (IsNumericFld(controlNo, multNo))
            {
                // Numeric path: a value from 1 to 99 gets 2000 added, so 24 becomes 2024. Values
                // from 100 to 9999 are kept. Values above 9999 only produce a warning and are not
                // cleared. Zero and negative values are ignored.
                double tmpValue = GetField(controlNo, multNo);
                if (tmpValue > 0)
                {
                    if (GetField(controlNo, multNo) < 100)
                    {
                        SetField(controlNo, 2000 + tmpValue, multNo);
                    }
                    else if (GetField(controlNo, multNo) > 9999)
                    {
                        QuickMessage.Show("För högt årtal", QuickMessage.Image.Warning);
                    }
                }
            }
            else
            {
                string year = GetXField(controlNo, multNo);
                string tmpYear = "";
                // Text path: non-integer text only produces a warning and stays in the field.
                if (FormatString.IsInteger(year) == false)
                {
                    QuickMessage.Show("Årtalet innehåller icke numeriska värden", QuickMessage.Image.Warning);
                }
                else if (year.Length > 0)
                {//kontrollera om det är ett eller två tecken
                    // "5" becomes "2005" and "24" becomes "2024". Three or four digits are kept as
                    // they are. Five or more digits produce a warning, but the text is kept.
                    switch (year.Length)
                    {
                        case 1:
                            tmpYear = "200";
                            tmpYear += year;
                            SetField(controlNo, tmpYear, multNo);
                            break;
                        case 2:
                            tmpYear = "20";
                            tmpYear += year;
                            SetField(controlNo, tmpYear, multNo);
                            break;
                        case 3:
                        case 4:
                            break;
                        default:
                            QuickMessage.Show("För högt årtal", QuickMessage.Image.Warning);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a brush from XAML text by splitting on spaces and quotes. It is not parsed as
        /// XAML, so the attribute order is fixed. The tokens at index 1 and 2 must be quoted "x,y"
        /// points, and in each GradientStop tag the tokens at index 1 and 2 must be the quoted
        /// colour and offset.
        /// </summary>
        public LinearGradientBrush GetLinearGradientBrushFromString(string xamlCode)
        {
            GradientStopCollection gradientStopObj = new GradientStopCollection();
            // Periods are replaced with commas before double.Parse, so the numbers are read with a
            // comma as the decimal separator under the current culture.
            Point p1 = new Point(double.Parse((xamlCode.Split(' '))[1].Split('"')[1].Split(',')[0].Replace('.', ',')), double.Parse((xamlCode.Split(' '))[1].Split('"')[1].Split(',')[1].Replace('.', ',')));
            Point p2 = new Point(double.Parse((xamlCode.Split(' '))[2].Split('"')[1].Split(',')[0].Replace('.', ',')), double.Parse((xamlCode.Split(' '))[2].Split('"')[1].Split(',')[1].Replace('.', ',')));
            int i = 0;
            // Each stop's tag text is removed from xamlCode once it is read. The next search from
            // the same index then finds the following stop, and the loop ends when no GradientStop
            // is left.
            while ((i = xamlCode.IndexOf("<GradientStop", i)) != -1)
            {
                string GradientStopCode = xamlCode.Substring(i, xamlCode.IndexOf('>', i) + 1 - i);
                // The colour string is read by System.Drawing.ColorTranslator.FromHtml and copied
                // channel by channel, alpha included, into a WPF colour.
                System.Drawing.Color clr = System.Drawing.ColorTranslator.FromHtml((GradientStopCode.Split(' '))[1].Split('"')[1]);
                System.Windows.Media.Color gradientColor = new System.Windows.Media.Color();
                gradientColor.R = clr.R;
                gradientColor.G = clr.G;
                gradientColor.B = clr.B;
                gradientColor.A = clr.A;
                double offset = double.Parse((GradientStopCode.Split(' '))[2].Split('"')[1].Replace('.', ','));

                gradientStopObj.Add(new System.Windows.Media.GradientStop(gradientColor, offset));
                xamlCode = xamlCode.Replace(GradientStopCode, "");
            }
            // The second point is passed as the brush's start point and the first point as its end
            // point.
            return new LinearGradientBrush(gradientStopObj, p2, p1);
        }

        /// <summary>
        /// Removes the stroke, effect and fill from the rectangle named "rectangle1" on the canvas.
        /// The lookup expects that rectangle to exist on Canvas.
        /// </summary>
        public void TerminalServiceThemeOnBlanketter()
        {
            Rectangle tempRect = new Rectangle();
            Rectangle rectangle = this.Canvas.FindName("rectangle1") as Rectangle;
            rectangle.Stroke = null;
            rectangle.Effect = null;
            rectangle.Fill = null;
        }
        /// <summary>
        /// String control names are split on '_'. Element 1 gives the "P_" page name, element 2 the
        /// page number, and element 3, when present, the field number.
        /// </summary>
        public static string ControlNoToPageName(string controlNo)
        {
            string[] ary = controlNo.Split('_');
            return "P_" + ary[1];
        }
        public static long ControlNoToPageNo(string controlNo)
        {
            return long.Parse(controlNo.Split('_')[2]);
        }

        public static long ControlNoToFieldNo(string controlNo)
        {
            string[] ary = controlNo.Split('_');
            if (ary.Length >= 4)
            {
                return long.Parse(ary[3]);
            }
            // A name with fewer than four '_'-separated parts has no field part, and -1 is
            // returned for it.
            return -1;
        }

        /// <summary>
        /// Does nothing when neither a Canvas nor a Grid is loaded. Otherwise it replaces all
        /// inlines of the first Hyperlink inside the control's TextBlock with the given text.
        /// </summary>
        public void SetHyperlinkText(long controlNo, string text)
        {
            if (Canvas == null && Grid == null)
                return;

            Hyperlink link = ((GetControlObject(controlNo, null) as TextBlock).Inlines.FirstInline as Hyperlink);
            (link).Inlines.Clear();
            (link).Inlines.Add(text);
        }

        public string GetHyperlinkText(long controlNo)
        {
            return (GetControlObject(controlNo, null) as TextBlock).Text;
        }

        /// <summary>
        /// Flips the check box and writes the new state to the model: 1 when checked, null when
        /// cleared. The UI and the model change together.
        /// </summary>
        public void CheckBoxSwitchStatus(long controlNo)
        {
            CheckBox checkbox = GetCheckBox((controlNo));
            if (checkbox.IsChecked.Value)
            {
                checkbox.IsChecked = false;
                SetField(controlNo, null);
            }
            else
            {
                checkbox.IsChecked = true;
                SetField(controlNo, 1);
            }
        }

        /// <summary>
        /// Same toggle, but writes the model value to copy multno. The check box itself is still
        /// looked up by control number alone.
        /// </summary>
        public void CheckBoxSwitchStatus(long controlNo, long multno)
        {
            CheckBox checkbox = GetCheckBox(controlNo);
            if (checkbox.IsChecked.Value)
            {
                checkbox.IsChecked = false;
                SetField(controlNo, null, multno);
            }
            else
            {
                checkbox.IsChecked = true;
                SetField(controlNo, 1, multno);
            }
        }

        /// <summary>
        /// The only check box setter that tolerates a missing control. When no check box is found,
        /// the model is still set to 1 or null.
        /// </summary>
        public void CheckBoxSetStatus(long controlNo, bool status = true)
        {
            CheckBox checkbox = GetCheckBox((controlNo));
            if (status == false)
            {
                if (checkbox != null)
                    checkbox.IsChecked = false;
                SetField(controlNo, null);
            }
            else
            {
                if (checkbox != null)
                    checkbox.IsChecked = true;
                SetField(controlNo, 1);
            }
        }

        /// <summary>
        /// Sets the state to the given copy. Here the check box is used without a null check.
        /// </summary>
        public void CheckBoxSetStatus(long controlNo, bool status, long multno)
        {
            CheckBox checkbox = GetCheckBox((controlNo));
            if (status == false)
            {
                checkbox.IsChecked = false;
                SetField(controlNo, null, multno);
            }
            else
            {
                checkbox.IsChecked = true;
                SetField(controlNo, 1, multno);
            }
        }

        /// <summary>
        /// Radio buttons use the same scheme as check boxes: checked stores 1 and unchecked stores
        /// null.
        /// </summary>
        public void RadioButtonSwitchStatus(long controlNo)
        {
            RadioButton radioButton = GetRadioButton(controlNo);
            if (radioButton.IsChecked.Value)
            {
                radioButton.IsChecked = false;
                SetField(controlNo, null);
            }
            else
            {
                radioButton.IsChecked = true;
                SetField(controlNo, 1);
            }
        }
        public void RadioButtonSwitchStatus(long controlNo, long multno)
        {
            RadioButton radioButton = GetRadioButton(controlNo);
            if (radioButton.IsChecked.Value)
            {
                radioButton.IsChecked = false;
                SetField(controlNo, null, multno);
            }
            else
            {
                radioButton.IsChecked = true;
                SetField(controlNo, 1, multno);
            }
        }

        public void RadioButtonSetStatus(long controlNo, bool status)
        {
            RadioButton radioButton = GetRadioButton(controlNo);
            if (status == false)
            {
                radioButton.IsChecked = false;
                SetField(controlNo, null);
            }
            else
            {
                radioButton.IsChecked = true;
                SetField(controlNo, 1);
            }
        }
        public void RadioButtonSetStatus(long controlNo, bool status, long multno)
        {
            RadioButton radioButton = GetRadioButton(controlNo);
            if (status == false)
            {
                radioButton.IsChecked = false;
                SetField(controlNo, null, multno);
            }
            else
            {
                radioButton.IsChecked = true;
                SetField(controlNo, 1, multno);
            }
        }

        /// <summary>
        /// A page number normally carries its form number times 1000, and a control number is that
        /// page number times 1000 plus the field number. Form 102, page 102005, field 17 gives
        /// 102005017. When the page number is not above formNo*1000, such as 102000, the number
        /// falls back to formNo*1000000 + fieldNo, which is 102000017.
        /// </summary>
        public static long FormNoToControlNo(long formNo, long pageNo, long fieldNo)
        {
            if (pageNo - formNo * 1000 > 0)
            {
                return pageNo * 1000 + fieldNo;
            }
            else
            {
                return formNo * 1000000 + fieldNo;
            }
        }
        /// <summary>
        /// Uses the form and page numbers of the page that is currently open.
        /// </summary>
        public long FormNoToControlNo(long fieldNo)
        {
            return FormNoToControlNo(FormNo, PageNo, fieldNo);
        }
        /// <summary>
        /// Removes the three page digits: page 102005 belongs to form 102.
        /// </summary>
        public static long PageNoToFormNo(long pageNo)
        {
            return pageNo / 1000;
        }

        /// <summary>
        /// Removes six digits: 102005017 gives form 102.
        /// </summary>
        public static long ControlNoToFormNo(long controlNo)
        {
            return controlNo / 1000 / 1000;
        }
        /// <summary>
        /// Removes the three field digits, so the page number keeps its form prefix: 102005017
        /// gives 102005.
        /// </summary>
        public static long ControlNoToPageNo(long controlNo)
        {
            return controlNo / 1000;
        }

        /// <summary>
        /// Keeps the last three digits: 102005017 gives field 17. Field numbers of 1000 or more
        /// would overflow into the page part.
        /// </summary>
        public static long ControlNoToFieldNo(long controlNo)
        {
            long localPageNo = controlNo / 1000;
            return controlNo - 1000 * localPageNo;
        }

        // Main form numbers that pages compare GetMainForm() with: the main return 102, or 0 when no main form is known.
        public const long WS2102 = 102;
        /// <summary>
        /// Used together with WS2102 as a main form number.
        /// </summary>
        public const long Unknown = 0;

        /// <summary>
        /// Same page-times-1000-plus-field layout as FormNoToControlNo, but with no fallback for
        /// low page numbers.
        /// </summary>
        public static long MakeControlNo(long pageNo, long fieldNo)
        {
            return pageNo * 1000 + fieldNo;
        }

        /// <summary>
        /// Builds the text appended to error messages: the worksheet name for the form, followed by
        /// the page, field and copy numbers.
        /// </summary>
        public string MoreInfo(long formNo, long pageNo, long fieldNo, long multNo)
        {
            string nameOfWorksheet = ApplicationInfo.FormInfo.GetWorksheetName(formNo);
            return "\n\nBlankett: " + nameOfWorksheet + ", Sida: " + pageNo + ", Fält: " + fieldNo + ", Mult: " + multNo;
        }

        /// <summary>
        /// With multNo 0 the first existing copy of the form is tested, rather than the current
        /// copy.
        /// </summary>
        public bool FormExist(long formNo, long multNo = 0)
        {
            if (multNo == 0)
            {
                multNo = GetFirstMultNoInForm(formNo);
            }

            if (FormModel.GetForm(formNo, multNo) != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        public long GetFirstMultNoInForm(long formNo)
        {
            return FormModel.GetFirstMultNo(formNo);
        }
        public long GetNextMultNoInForm(long formNo, long multNo)
        {
            return FormModel.GetNextMultNo(formNo, multNo);
        }
        public long GetPrevMultNoInForm(long formNo, long multNo)
        {
            return FormModel.GetPrevMultNo(formNo, multNo);
        }
        public long GetLastMultNoInForm(long formNo)
        {
            return FormModel.GetLastMultNo(formNo);
        }
        /// <summary>
        /// The next copy number is one past the last copy, so last copy 3 gives 4. A form with no
        /// copies (last copy 0) or one that is not marked as multiple gets 1, even when copy 1
        /// already exists.
        /// </summary>
        public long GetFirstFreeMultNoInForm(long formNo)
        {
            long lastMultNo = FormModel.GetLastMultNo(formNo);
            if (lastMultNo > 0 && ApplicationInfo.FormInfo.IsMultiple(formNo))
            {
                lastMultNo++;
            }
            else
            {
                lastMultNo = 1;
            }
            return lastMultNo;

        }
        /// <summary>
        /// Counts the copies by walking GetNextMultNoInForm from the first copy. A returned 0 ends
        /// the chain, so a form without copies counts 0.
        /// </summary>
        public long NofMultiples(long formNo)
        {
            long multno = GetFirstMultNoInForm(formNo);
            long nofMultiples = 0;
            while (multno != 0)
            {
                nofMultiples += 1;
                multno = GetNextMultNoInForm(formNo, multno);
            }
            return nofMultiples;
        }

        /// <summary>
        /// Uses the copy from GetMultNo(). When that form copy does not exist, EnclNoInternal is
        /// reported as 0.
        /// </summary>
        public long GetEnclNoInternal(long formNo)
        {
            long tempMultno = GetMultNo();
            return GetEnclNoInternal(formNo, tempMultno);
        }
        public long GetEnclNoInternal(long formNo, long multNo)
        {
            Form tempForm = FormModel.GetForm(formNo, multNo);
            if (tempForm != null)
                return tempForm.EnclNoInternal;
            return 0;
        }

        /// <summary>
        /// Sums every control number from first to last inclusive in the current copy.
        /// </summary>
        public double GetLoopValues(long firstControlNo, long lastControlNo)
        {
            return GetLoopValues(firstControlNo, lastControlNo, 1);
        }

        /// <summary>
        /// Sums GetField over firstControlNo, firstControlNo+step and so on, up to and including
        /// lastControlNo, in the current copy. Step must be positive for the loop to end. From
        /// 102005010 to 102005016 with step 2, fields 10, 12, 14 and 16 are added.
        /// </summary>
        public double GetLoopValues(long firstControlNo, long lastControlNo, long step)
        {
            long multNo = MultNo;
            double sumValues = 0;
            while (firstControlNo <= lastControlNo)
            {
                sumValues = sumValues + GetField(firstControlNo, multNo);
                firstControlNo += step;
            }
            return sumValues;
        }

        /// <summary>
        /// firstCheckBoxControlNo names a check box that moves in step with each value field, so
        /// the two stay a fixed distance apart. With checkBox true, a value counts only when IsXSet
        /// is true for its check box. With checkBox false but a check box number given, a value
        /// counts only when that field's text is "X". Otherwise every value counts.
        /// </summary>
        public double GetLoopValues(long firstControlNo, long lastControlNo, long step, long multNo, long firstCheckBoxControlNo = 0, bool checkBox = false)
        {
            double sumValues = 0;
            // Here copy 0 is resolved through GetMultNo(), not MultNo.
            if (multNo == 0)
            {
                multNo = GetMultNo();
            }
            while (firstControlNo <= lastControlNo)
            {
                if (checkBox)
                {
                    if (IsXSet(firstCheckBoxControlNo, multNo))
                    {
                        sumValues = sumValues + GetField(firstControlNo, multNo);
                    }
                    firstControlNo += step;
                    firstCheckBoxControlNo += step;
                }
                else if (firstCheckBoxControlNo != 0)
                {
                    if (GetXField(firstCheckBoxControlNo, multNo) == "X")
                    {
                        sumValues = sumValues + GetField(firstControlNo, multNo);
                    }
                    firstControlNo += step;
                    firstCheckBoxControlNo += step;
                }
                else
                {
                    sumValues = sumValues + GetField(firstControlNo, multNo);
                    firstControlNo += step;
                }
            }
            return sumValues;
        }

        /// <summary>
        /// Adds up the numeric values of the listed controls in the current copy. An empty list
        /// gives 0.
        /// </summary>
        public double SumFields(params long[] controlNoList)
        {
            long multNo = MultNo;
            double sumAll = 0;
            foreach (long cno in controlNoList)
                sumAll = sumAll + GetField(cno, multNo);
            return sumAll;
        }
        /// <summary>
        /// The copy number comes as text and is parsed with long.Parse, so non-numeric text throws.
        /// </summary>
        public double SumFields(string multNo, params long[] controlNoList)
        {
            double sumAll = 0;
            long tmpMultNo = (long.Parse(multNo));
            foreach (long cno in controlNoList)
                sumAll = sumAll + GetField(cno, tmpMultNo);
            return sumAll;
        }

        /// <summary>
        /// When FormBasic.ValidatePercent rejects the value, it is replaced by 100 rather than
        /// cleared.
        /// </summary>
        public void CheckPercent(long controlNo, long multNo = 0)
        {
            if (multNo == 0)
                multNo = GetMultNo();
            if (!FormBasic.ValidatePercent(GetField(controlNo, multNo)))
            {
                QuickMessage.Show("För hög procentsats.");
                SetField(controlNo, 100.0, multNo);
            }
        }

        /// <summary>
        /// A field counts as numeric when its type code is one of the twelve listed. A missing
        /// form, page or field returns false.
        /// </summary>
        public bool IsNumericFld(long ControlNo, long multNo = 0, FormModel model = null)
        {
            long formNo = ControlNoToFormNo(ControlNo);
            Form form;
            if (multNo == 0)
                form = FormModel.GetForm(formNo, MultNo);
            else
                form = FormModel.GetForm(formNo, multNo);
            // A given model overrides the form picked above and is queried with multNo exactly as
            // passed. A multNo of 0 is not turned into MultNo in that case.
            if (model != null)
                form = model.GetForm(formNo, multNo);
            if (form != null)
            {
                long pageNo = ControlNoToPageNo(ControlNo);
                Page page = form.GetPage(pageNo);
                if (page != null)
                {
                    long fieldNo = ControlNoToFieldNo(ControlNo);
                    Field field = page.GetField(fieldNo);
                    if (field != null)
                    {
                        if (field.Type.Equals("L") || field.Type.Equals("LF") || field.Type.Equals("LS") || field.Type.Equals("D") ||
                            field.Type.Equals("DD") || field.Type.Equals("DDS") || field.Type.Equals("F") || field.Type.Equals("FD") ||
                            field.Type.Equals("LN") || field.Type.Equals("DN") || field.Type.Equals("DS") || field.Type.Equals("FS"))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Checks a single field holding a "YYYYMMDD-YYYYMMDD" financial-year range. An unreadable
        /// range, or an end date before the start date, clears the field. A year that only fails
        /// ValidateAcountYear gets a warning and is kept.
        /// </summary>
        public void CheckRYear(long controlNo)
        {
            bool twelfMonthPeriod = true;
            if (!Date.ValidateDates(GetXField(controlNo), ref twelfMonthPeriod))
            {
                QuickMessage.Show("Felaktigt datum (ÅÅÅÅMMDD-ÅÅÅÅMMDD).");
                SetField(controlNo, null);
            }
            else if (twelfMonthPeriod == false)
            {
                QuickMessage.Show("Räkenskapsårets slutdag är före räkenskapsårets startdag.");
                SetField(controlNo, null);
            }
            else if (!Date.ValidateAcountYear(GetXField(controlNo)))
            {
                QuickMessage.Show("För långt räkenskapsår");
            }
        }

        /// <summary>
        /// Handles a financial year stored in two fields: start in controlNo-1 and end in
        /// controlNo. If the edited field is controlNo-3 and has content, both dates are cleared.
        /// For controlNo 102005020 the trigger field is 102005017 and the start field is 102005019.
        /// </summary>
        public void CheckRYear(long currentControlNo, long controlNo)
        {
            if (IsAnythingInField(currentControlNo) && currentControlNo == (controlNo - 3))
            {
                SetField(controlNo - 1, null);
                SetField(controlNo, null);
            }
            else
                if (IsAnythingInField(controlNo - 1) && IsAnythingInField(controlNo))
            {
                if (!Date.ValidateDate(GetXField(controlNo - 1)))
                {
                    QuickMessage.Show("Felaktigt datum (Fr.o.m) (ÅÅÅÅMMDD).");
                    SetField(controlNo - 1, null);
                }
                else if (!Date.ValidateDate(GetXField(controlNo)))
                {
                    QuickMessage.Show("Felaktigt datum (T.o.m) (ÅÅÅÅMMDD).");
                    SetField(controlNo, null);
                }
                else if (CoreCommonTypes.FormatString.StringToLong(GetXField(controlNo)) < CoreCommonTypes.FormatString.StringToLong(GetXField(controlNo - 1)))
                {
                    QuickMessage.Show("Räkenskapsårets slutdag är före räkenskapsårets startdag.");
                    SetField(controlNo, null);
                }
                else if (!Date.ValidateAcountYear(GetXField(controlNo - 1), GetXField(controlNo)))
                {
                    QuickMessage.Show("För långt räkenskapsår");
                }
                return;
            }
            else if (IsAnythingInField(controlNo - 1))
            {
                if (!Date.ValidateDate(GetXField(controlNo - 1)))
                {
                    QuickMessage.Show("Felaktigt datum (Fr.o.m) (ÅÅÅÅMMDD).");
                    SetField(controlNo - 1, null);
                }
            }
            else if (IsAnythingInField(controlNo) && !Date.ValidateDate(GetXField(controlNo)))
            {
                QuickMessage.Show("Felaktigt datum (T.o.m) (ÅÅÅÅMMDD).");
                SetField(controlNo, null);
            }
        }

        /// <summary>
        /// Returns false at the first empty control. A numeric field holding 0 counts as empty, and
        /// so does a text field holding "". An empty list returns true.
        /// </summary>
        public bool EverythingInFields(params long[] controlNoList)
        {
            foreach (long cno in controlNoList)
            {
                if (IsNumericFld(cno))
                {
                    if (GetField(cno) == 0)
                    {
                        return false;
                    }
                }
                else
                {
                    if (GetXField(cno) == "")
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// GetFieldType codes 0 to 2 are checked as numbers, so 0 counts as empty. Codes 3, 4 and 9
        /// are checked as text. Any other type code always gives false.
        /// </summary>
        public bool IsAnythingInField(long controlNo, long multNo = 0)
        {

            if (multNo == 0)
            {
                multNo = MultNo;
            }


            int field_type = GetFieldType(controlNo, multNo);
            if (field_type == 0 || field_type == 1 || field_type == 2)
            {
                if (GetField(controlNo, multNo) != 0)
                {
                    return true;
                }
            }
            else if (field_type == 3 || field_type == 4 || field_type == 9)
            {
                if (GetXField(controlNo, multNo) != "")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Like IsAnythingInField over a list, with two differences. A numeric field holding 0
        /// still counts as filled when IsShowZero is true for it. Type code 9 is not checked here.
        /// </summary>
        public bool IsAnythingInFields(long multNo, params long[] controlNoList)
        {
            if (multNo == 0)
            {
                multNo = MultNo;
            }

            foreach (long curNo in controlNoList)
            {
                int field_type = GetFieldType(curNo, multNo);
                if (field_type == 0 || field_type == 1 || field_type == 2)
                {
                    if (GetField(curNo, multNo) != 0)
                    {
                        return true;
                    }
                    else
                    {
                        if (IsShowZero(curNo, multNo))
                            return true;
                    }
                }
                else if (field_type == 3 || field_type == 4)
                {
                    if (GetXField(curNo, multNo) != "")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Scans startControlNo to endControlNo inclusive, spaced by step, and returns at the first
        /// field with content. Zero values are never counted as content here, and type 9 is
        /// skipped.
        /// </summary>
        public bool IsAnythingInFields(int step, long startControlNo, long endControlNo, long multNo = 0)
        {
            if (multNo == 0)
            {
                multNo = MultNo;
            }

            for (long curNo = startControlNo; curNo <= endControlNo; curNo += step)
            {
                int field_type = GetFieldType(curNo, multNo);
                if (field_type == 0 || field_type == 1 || field_type == 2)
                {
                    if (GetField(curNo, multNo) != 0)
                    {
                        return true;
                    }
                }
                else if (field_type == 3 || field_type == 4)
                {
                    if (GetXField(curNo, multNo) != "")
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public bool IsXSet(long controlNo)
        {
            return IsXSet(controlNo, MultNo, null);
        }
        /// <summary>
        /// Types C, CS, RB, RBS and CN are set when their current Value is non-null and non-zero.
        /// Types CX, CXS, CXN and CXF are set when their current Text is non-empty. Any other type
        /// shows a message and returns false. A missing form, page or field returns false without a
        /// message.
        /// </summary>
        public bool IsXSet(long controlNo, long multNo, FormModel tmpModel = null)
        {
            long formNo = ControlNoToFormNo(controlNo);
            long pageNo = ControlNoToPageNo(controlNo);
            long fieldNo = ControlNoToFieldNo(controlNo);

            Form tmpForm;
            if (tmpModel == null)
            {
                tmpForm = FormModel.GetForm(formNo, multNo);
            }
            else
            {
                tmpForm = tmpModel.GetForm(formNo, multNo);
            }
            if (tmpForm != null)
            {
                Page page = tmpForm.GetPage(pageNo);
                if (page != null)
                {
                    Field field = page.GetField(fieldNo);
                    if (field != null)
                    {
                        if (field.Type == "C" || field.Type == "CS" || field.Type == "RB" || field.Type == "RBS" || field.Type == "CN")
                            return (field.GetCurrent().Value != null && field.GetCurrent().Value != 0);
                        else if (field.Type == "CX" || field.Type == "CXS" || field.Type == "CXN" || field.Type == "CXF")
                        {
                            if (field.GetCurrent().Text == "")
                                return false;
                            else
                                return true;
                        }
                        else
                        {
                            QuickMessage.Show("Fältet du angett är inget checkbox eller radiobutton fält.");
                        }
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// Finds the WPF element for a control number. With an alternative canvas, the name is that
        /// canvas's name plus "_" plus the field number, and the current page is not checked.
        /// </summary>
        public object GetControlObject(long controlNo, Canvas alternativeCanvas = null)
        {
            if (alternativeCanvas != null)
            {//kurslistans fal
                return alternativeCanvas.FindName(alternativeCanvas.Name + "_" + ControlNoToFieldNo(controlNo));

            }
            if (Canvas != null || Grid != null)
            {
                // Returns null when the control belongs to a different page than the one shown in
                // FormName.
                long pageNo = GetPageNo(FormName.Split('_'));
                long controlPageNo = controlNo / 1000;
                if (pageNo != controlPageNo)
                    return null;//beh?vs inte! control finns inte p? sidan!

                // beroende p? f?rfrestestandardform eller inte, r?knas sid nr p? olika s?tt.
                long pageNoOccurenseInName = (ControlNoToPageNo(controlNo) - (ControlNoToFormNo(controlNo) * 1000)) / 5 + 1;
                string[] splitted = FormName.Split('_');
                string controlName;
                controlName = splitted[0] + "_" + splitted[1] + "_" + pageNoOccurenseInName + "_" + ControlNoToFieldNo(controlNo);
                if (Canvas != null)
                    return Canvas.FindName(controlName);
                else
                    return Grid.FindName(controlName);
            }
            return null;
        }

        /// <summary>
        /// Only an object whose exact type is TextBox gets the brush. Subclasses and other controls
        /// are left unchanged.
        /// </summary>
        public void SetControlForegroundBrush(long controlNo, Brush brush)
        {
            object controlObject = GetControlObject(controlNo);

            if (controlObject == null)
                return;

            if (controlObject.GetType() == typeof(TextBox))
                (controlObject as TextBox).Foreground = brush;

        }

        /// <summary>
        /// Returns null when no control is found on the page. A found object of another type makes
        /// the direct cast throw.
        /// </summary>
        public RadioButton GetRadioButton(long controlNo)
        {
            object controlObject = GetControlObject(controlNo);

            if (controlObject != null)
            {
                return (RadioButton)controlObject;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the source value times the constant to the target field, adding 0.5 before
        /// CTMath.RoundDown is applied.
        /// </summary>
        public void ConstMultiply(long targetControlNo, long sourceControlNo, double constant)
        {
            SetField(targetControlNo, CTMath.RoundDown((GetField(sourceControlNo) * constant) + 0.5));
        }

        /// <summary>
        /// Treats the listed controls as a group in which only the clicked one may stay set. Every
        /// other member that is set is written as null in the model. The clicked one's model value
        /// follows its check box state.
        /// </summary>
        public void ToggleCheckBoxStatus(long clickedControlNo, params long[] controlNos)
        {
            foreach (long cno in controlNos)
            {
                CheckBox cbx = GetControlObject(cno) as CheckBox;
                // The IsChecked state of the other boxes is not changed here. Only their model
                // values are cleared.
                if (cbx != null)
                {
                    if (cno != clickedControlNo)
                    {
                        if (cbx.IsChecked.Value)
                        {
                            SetField(cno, null);
                        }
                    }
                    else if (cno == clickedControlNo)
                    {
                        if (cbx.IsChecked.Value)
                            SetField(cno, 1);
                        else
                            SetField(cno, null);
                    }
                }
                else
                {
                    // When the control is not on the shown page, the model value stands in for the
                    // check box. Other members holding 1 are cleared. The clicked member keeps 1
                    // if it already had it, and is cleared otherwise.
                    if (cno != clickedControlNo)
                    {
                        if (GetField(cno) == 1)
                            SetField(cno, null);
                    }
                    else if (cno == clickedControlNo)
                    {
                        if (GetField(cno) == 1)
                            SetField(cno, 1);
                        else
                            SetField(cno, null);
                    }
                }
            }
        }
    }
}
