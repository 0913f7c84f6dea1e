/*
 * Holds plain settings containers for printing, a static helper that draws and removes temporary
 * horizontal lines over paired form fields on a WPF Canvas, and the start of a theme manager. For
 * the lines, Setup scans a root's controls and asks AddLineElement whether each TextBox belongs to
 * a configured field pair whose two values differ. If so, Setup places a Path tagged
 * "TemporaryLine" across the field's text. Clear removes those tagged paths, and the focus
 * handlers reuse the last active form, root and page kept in static fields. The theme manager
 * builds its theme list at construction, then runs three setup steps in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using CoreBotManager;
using CoreMain;
using CoreMainForm;
using CoreFormModel;
using CommonWinSkattFunctions;

using System.Windows.Shapes;

using CoreImportExport;

namespace WinSkattMainClass
{
    public partial class WinSkattMain : MainCore
    {
        #region CPrintSettingsManager Class
        public partial class CPrintSettingsManager
        {
            #region MarginsObject Class
            /// <summary>
            /// Six independent margin values, one Y pair and four X values split by odd and even.
            /// Nothing here checks their ranges.
            /// </summary>
            public class MarginsObject
            {
                public double YMarginsPaper;
                public double YMarginsSKV;
                public double XMarginsPaperOdd;
                public double XMarginsPaperEven;
                public double XMarginsSKVOdd;
                public double XMarginsSKVEven;
                /// <summary>
                /// Leaves every margin at 0, so a fresh instance reports IsEmpty() as true.
                /// </summary>
                public MarginsObject()
                {
                }
                public MarginsObject(double _YMarginsPaper, double _YMarginsSKV, double _XMarginsPaperOdd, double _XMarginsPaperEven, double _XMarginsSKVOdd, double _XMarginsSKVEven)
                {
                    YMarginsPaper = _YMarginsPaper;
                    YMarginsSKV = _YMarginsSKV;
                    XMarginsPaperOdd = _XMarginsPaperOdd;
                    XMarginsPaperEven = _XMarginsPaperEven;
                    XMarginsSKVOdd = _XMarginsSKVOdd;
                    XMarginsSKVEven = _XMarginsSKVEven;
                }
                public Boolean IsEmpty()
                {
                    // Exact comparison with 0, so a margin of 0.0001 already makes the object
                    // non-empty. Negative values also count as non-empty.
                    if (YMarginsPaper == 0 && YMarginsSKV == 0 && XMarginsPaperOdd == 0 && XMarginsPaperEven == 0 && XMarginsSKVOdd == 0 && XMarginsSKVEven == 0)
                        return true;
                    return false;
                }

            }
            #endregion MarginsObject Class

            #region PageDetailsObject Class
            /// <summary>
            /// Page settings kept separately for A4 and A3. The parameterless constructor leaves
            /// each enum field at its first member (Staende, Enkelsidig) and each Fack field at 0.
            /// </summary>
            public class PageDetailsObject
            {
                public enum Orientering
                {
                    Staende,
                    Liggande
                }
                public enum Duplex
                {
                    Enkelsidig,
                    Dubbelsidig_pa_langsida,
                    Dubbelsidig_pa_kortsida
                }
                public enum Fack
                {
                    Fack_1,
                    Fack_2,
                    Kombifack,
                    Manuell
                }
                public Orientering A4_Orientering;
                public Duplex A4_Duplex;
                /// <summary>
                /// Stored as a plain int rather than the Fack enum, so any integer is accepted.
                /// </summary>
                public int A4_Fack;
                public Orientering A3_Orientering;
                public Duplex A3_Duplex;
                public int A3_Fack;
                public PageDetailsObject()
                {
                }
                /// <summary>
                /// The int arguments are cast straight to the enums without a range check. For
                /// example, passing 7 for _A4_Duplex stores an undefined Duplex value rather than
                /// failing.
                /// </summary>
                public PageDetailsObject(int _A4_Orientering, int _A4_Duplex, int _A4_Fack, int _A3_Orientering, int _A3_Duplex, int _A3_Fack)
                {
                    A4_Orientering = (Orientering)_A4_Orientering;
                    A4_Duplex = (Duplex)_A4_Duplex;
                    A4_Fack = _A4_Fack;
                    A3_Orientering = (Orientering)_A3_Orientering;
                    A3_Duplex = (Duplex)_A3_Duplex;
                    A3_Fack = _A3_Fack;

                }
            }
            #endregion PageDetailsObject Class

            #region TeckenSnittObject Class
            /// <summary>
            /// Font options as two flags plus a size. The parameterless constructor leaves both
            /// flags false and textSize at 0.
            /// </summary>
            public class TeckenSnittObject
            {
                public Boolean isFetStil;
                public Boolean isKursiv;
                public int textSize;
                public TeckenSnittObject()
                {
                }
                public TeckenSnittObject(Boolean _isFetStil, Boolean _isKursiv, int _textSize)
                {
                    isFetStil = _isFetStil;
                    isKursiv = _isKursiv;
                    textSize = _textSize;
                }
            }
            #endregion TeckenSnittObject Class

            #region MinorVariablesObject Class
            /// <summary>
            /// Six independent boolean print options, all false when built with the parameterless
            /// constructor.
            /// </summary>
            public class MinorVariablesObject
            {
                public Boolean Foresla_sida_istallet_for_blankett_pa_utskriftsmenyn;
                public Boolean Skriv_ut_pa_A3;
                public Boolean Anvand_skrivarens_installningar;
                public Boolean Manual_duplex;
                public Boolean KombineraSetDuplex;
                public Boolean ForenkladUtskrift;
                public MinorVariablesObject()
                {
                }
                public MinorVariablesObject(Boolean _Foresla_sida_istallet_for_blankett_pa_utskriftsmenyn, Boolean _Skriv_ut_pa_A3, Boolean _Anvand_skrivarens_installningar, Boolean _Manual_duplex, Boolean _KombineraSetDuplex, Boolean _ForenkladUtskrift)
                {
                    Foresla_sida_istallet_for_blankett_pa_utskriftsmenyn = _Foresla_sida_istallet_for_blankett_pa_utskriftsmenyn;
                    Skriv_ut_pa_A3 = _Skriv_ut_pa_A3;
                    Anvand_skrivarens_installningar = _Anvand_skrivarens_installningar;
                    Manual_duplex = _Manual_duplex;
                    KombineraSetDuplex = _KombineraSetDuplex;
                    ForenkladUtskrift = _ForenkladUtskrift;
                }
            }
            #endregion MinorVariablesObject Class
            #region FootNoteVariables Class
            /// <summary>
            /// Footer options: an alignment, a set of show flags, a logo path and three text lines.
            /// </summary>
            public class FootNoteVariables
            {
                /// <summary>
                /// Inside this class, this nested enum hides System.Windows.TextAlignment, so the
                /// name refers to Ingen through Hogerstall here.
                /// </summary>
                public enum TextAlignment
                {
                    Ingen,
                    CenterStall,
                    Vansterstall,
                    Hogerstall
                }
                public TextAlignment alignment;
                public Boolean showVersion;
                public Boolean showDate;
                public Boolean showClock;
                public Boolean showPageNr;
                public Boolean showLogotyp;
                public Boolean skatteberakning;
                public Boolean foljebrev;
                public string logoPath;
                public string text1;
                public string text2;
                public string text3;

                /// <summary>
                /// Leaves logoPath and the three texts null rather than empty, and alignment at
                /// Ingen.
                /// </summary>
                public FootNoteVariables()
                {
                }

                public FootNoteVariables(TextAlignment _alignment, Boolean _showVersion, Boolean _showDate, Boolean _showClock, Boolean _showPageNr, Boolean _showLogotyp, Boolean _skatteberakning, Boolean _foljebrev, string _logoPath, string _text1, string _text2, string _text3)
                {
                    alignment = _alignment;
                    showVersion = _showVersion;
                    showDate = _showDate;
                    showClock = _showClock;
                    showPageNr = _showPageNr;
                    showLogotyp = _showLogotyp;
                    skatteberakning = _skatteberakning;
                    foljebrev = _foljebrev;
                    logoPath = _logoPath;
                    text1 = _text1;
                    text2 = _text2;
                    text3 = _text3;
                }

            }
            #endregion FootNoteVariables Class
        }
        #endregion CPrintSettingsManager Class

        #region CCrossOverLineUIElementManager Class
        /// <summary>
        /// All state here is static, so every caller shares the last form, root and page recorded
        /// by Setup.
        /// </summary>
        public class CCrossOverLineUIElementManager
        {
            /// <summary>
            /// Set only by Setup, and only when the form passed in is the active form. The focus
            /// handlers rebuild from these values.
            /// </summary>
            static CoreMainForm.MainForm lastFormUsed;
            static Object lastRootUsed;
            static CoreFormModel.Page lastpageUsed;

            /// <summary>
            /// Builds a new list on every call of field pairs {first, second}. A second entry of 0
            /// means "the next control number".
            /// </summary>
            public static List<long[]> GetList()
            {
                List<long[]> list = new List<long[]>();
                list.Add(new long[] { 102000010, 0 });
                list.Add(new long[] { 102000012, 0 });
                list.Add(new long[] { 102000020, 0 });
                list.Add(new long[] { 102000022, 0 });
                list.Add(new long[] { 102000024, 0 });
                list.Add(new long[] { 102000027, 0 });

                list.Add(new long[] { 102000030, 0 });
                list.Add(new long[] { 102000040, 0 });
                list.Add(new long[] { 102000042, 0 });
                list.Add(new long[] { 102000047, 0 });

                list.Add(new long[] { 102000050, 0 });
                list.Add(new long[] { 102000057, 0 });

                list.Add(new long[] { 102000064, 0 });

                list.Add(new long[] { 102000061, 0 });

                // The one pair with an explicit second entry, so the loop below leaves it as
                // given.
                list.Add(new long[] { 102000091, 102000063 });

                // Fills in defaulted partners. For example, {102000010, 0} becomes {102000010,
                // 102000011}, while {102000091, 102000063} is left unchanged.
                for (int i = 0; i < list.Count; i++)
                {

                    if (list[i][1] == 0)
                        list[i][1] = list[i][0] + 1;
                }

                return list;
            }

            /// <summary>
            /// A field missing from the page reads as "", which makes AddLineElement skip that
            /// pair.
            /// </summary>
            private static string GetText(long controlNo, CoreFormModel.Page page)
            {
                Field field = page.GetField(controlNo);
                if (field == null)
                    return "";
                else 
                    return field.GetCurrent().Text;
            }

            /// <summary>
            /// Clears the field's value and text, then re-sums the worksheet of the active form so
            /// totals stop including the cleared value. Nothing happens if the field is not on the
            /// page.
            /// </summary>
            private static void Reset(long controlNo, CoreFormModel.Page page)
            {
                Field field = page.GetField(controlNo);
                if (field != null)
                {
                    field.GetCurrent().Value = null;
                    field.GetCurrent().Text = "";

                    // Without an active form, only the field itself is cleared and no re-summing
                    // takes place.
                    if (WinSkattMain.Instance.ActiveForm != null)
                    {
                        Form formData = WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo);

                        if (formData != null)
                        {
                            // Builds a form from the first page number and MultNo of the active
                            // form's data. SumAll is called only when the result is one of the two
                            // worksheet types.
                            WinSkattForm wsForm = WinSkattMain.Instance.CreateTemplateForm((formData.PageList[0] as CoreFormModel.Page).PageNo, formData.MultNo);
                            if (wsForm is WinSkattFormWorksheet)
                                ((wsForm as WinSkattFormWorksheet)).SumAll();
                            else if (wsForm is WinSkattGeneralFormWorksheet)
                                (wsForm as WinSkattGeneralFormWorksheet).SumAll();
                        }
                    }
                }

            }

            /// <summary>
            /// Returns true when the control should get a line. It must be exactly a TextBox
            /// (subclasses fail the type check), have a name, and be the first field of a pair
            /// whose two texts are both non-empty and differ in value.
            /// </summary>
            private static bool AddLineElement(object obj, CoreFormModel.Page page)
            {
                if (obj == null || obj.GetType() != typeof(TextBox))
                    return false;

                TextBox textbox = obj as TextBox;
                if (textbox.Name == "")
                    return false;

                List<long[]> list = GetList();
                // The control number is derived from the TextBox name split on '_', so it matches
                // list entries only if the names follow that pattern.
                long controlNoFromString = WinSkattMain.Instance.AnyForm.GetControlNo(textbox.Name.Split('_'));
                for (int i = 0; i < list.Count; i++)
                {
                    string txt0String = GetText(list[i][0], page);
                    string txt1String = GetText(list[i][1], page);
                    if (list[i][0] == controlNoFromString && txt0String != "" && txt1String != "")
                    {
                        double txt1 = 0;
                        double txt2 = 0;
                        // A TryParse failure leaves the value at 0. For example, texts "x" and "0"
                        // both give 0 and so count as equal.
                        double.TryParse(txt0String, out txt1);
                        double.TryParse(txt1String, out txt2);

                        // Equal values clear the second field of the pair through Reset, and the
                        // loop goes on to the other pairs.
                        if (txt1 == txt2)
                        {
                             Reset(list[i][1], page);
                        }
                        else
                        {
                            // The first pair with differing values ends the search with true.
                            list.Clear();
                            return true;
                        }
                    }
                }
                list.Clear();
                return false;
            }

            /// <summary>
            /// Returns a TextBlock holding the field's current text, styled like the template
            /// TextBox so that measuring it gives the text's on-screen width. Any other exact type
            /// gives null.
            /// </summary>
            public static object GetTemporaryElement(object template, CoreFormModel.Page page)
            {
                if (template.GetType() == typeof(TextBox))
                {
                    TextBox templateTextBox = template as TextBox;
                    TextBlock tbTemp = new TextBlock();

                    // Uses the same name-to-number mapping as AddLineElement, so the text comes
                    // from the field that the TextBox shows.
                    long controlNoFromString = WinSkattMain.Instance.AnyForm.GetControlNo((template as FrameworkElement).Name.Split('_'));
                    tbTemp.Text = GetText(controlNoFromString, page);
                    tbTemp.FontSize = templateTextBox.FontSize;
                    tbTemp.FontStretch = templateTextBox.FontStretch;
                    tbTemp.FontFamily = templateTextBox.FontFamily;
                    tbTemp.FontStyle = templateTextBox.FontStyle;
                    tbTemp.FontWeight = templateTextBox.FontWeight;
                    tbTemp.TextAlignment = templateTextBox.TextAlignment;
                    tbTemp.HorizontalAlignment = templateTextBox.HorizontalAlignment;
                    tbTemp.VerticalAlignment = templateTextBox.VerticalAlignment;
                    return tbTemp;
                }
                else
                    return null;
            }


            /// <summary>
            /// When a lined field gets focus, only that field's line is removed, by its
            /// "&lt;name&gt;_TemporaryLine" name, so the user edits without the line on top.
            /// </summary>
            public static void Element_GotFocus(object sender, System.EventArgs e)
            {
                TextBox tb = sender as TextBox;
                if (lastRootUsed is Canvas && (lastRootUsed as Canvas).FindName(tb.Name) != null)
                    Clear(lastRootUsed, tb.Name + "_TemporaryLine");
            }

            /// <summary>
            /// On losing focus, all lines are rebuilt from the stored form, root and page, because
            /// the edit may have changed which pairs differ.
            /// </summary>
            public static void Element_LostFocus(object sender, System.EventArgs e)
            {
                TextBox tb = sender as TextBox;
                if (lastRootUsed is Canvas && (lastRootUsed as Canvas).FindName(tb.Name) != null)
                    Setup(lastFormUsed, lastRootUsed, lastpageUsed);
            }

            /// <summary>
            /// Removes every existing temporary line first, so repeated calls never stack duplicate
            /// paths.
            /// </summary>
            public static void Setup(CoreMainForm.MainForm formToSetup, Object root, CoreFormModel.Page page, bool print = false)
            {
                Clear(root);
                // Only the active form is remembered. Setting up any other form, including for
                // print, leaves the focus handlers pointed at the previous active form.
                if (formToSetup != null && formToSetup == WinSkattMain.Instance.ActiveForm)
                {
                    lastFormUsed = formToSetup;
                    lastRootUsed = root;
                    lastpageUsed = page;
                }


                List<Object> allControls = new List<object>();
                GetAllControls(root, ref allControls, false);
                for (int i = 0; i < allControls.Count; i++)
                {
                    if (AddLineElement(allControls[i], page))
                    {
                        FrameworkElement fe = allControls[i] as FrameworkElement;

                        // Removing each handler before adding it keeps exactly one subscription
                        // per control, however often Setup runs.
                        fe.GotFocus -= Element_GotFocus;
                        fe.GotFocus += Element_GotFocus;
                        fe.LostFocus -= Element_LostFocus;
                        fe.LostFocus += Element_LostFocus;

                        Path path = new Path();
                        // Stretch.Fill scales this geometry to the Width and Height set below, so
                        // only its horizontal direction matters.
                        path.Data = System.Windows.Media.Geometry.Parse("M118.33333,81.333333 L193.00298,81.333333");
                        path.Stretch = System.Windows.Media.Stretch.Fill;
                        path.Stroke = System.Windows.Media.Brushes.Black;
                        path.StrokeThickness = 0.5;
                        // A line as tall as its stroke.
                        path.Height = path.StrokeThickness;
                        // Not hit-testable and not focusable, so clicks and focus still go to the
                        // TextBox beneath.
                        path.IsHitTestVisible = false;
                        path.Focusable = false;

                        path.Tag = "TemporaryLine";
                        path.Name = fe.Name + "_TemporaryLine";
                        fe.UpdateLayout();
                        fe.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

                        // The field's full measured size, used for vertical centering and for the
                        // print width.
                        Size sc = fe.DesiredSize;


                        

                        double left = 0;
                        double top = 0;

                        // For print, the line spans the whole field less 3 on each side. For
                        // example, a field 80 wide at left 100 gets a line from 103 to 177.
                        if (print)
                        {
                            left = Canvas.GetLeft(fe) + 3;
                            top = Canvas.GetTop(fe) + sc.Height * 0.5;
                            path.Width = sc.Width - 6;
                        }
                        else
                        {
                            // The text is measured in a throwaway Canvas so the line can match the
                            // text width, not the field width.
                            Canvas tempCanvas = new Canvas();
                            TextBlock tb = GetTemporaryElement(fe, page) as TextBlock;
                            tempCanvas.Children.Add(tb);
                            tb.UpdateLayout();
                            tb.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                            Size s = tb.DesiredSize;
                            tempCanvas.Children.Clear();

                            // The line is right-aligned inside the field. With the field at left
                            // 100, width 80 and text width 20: left = 100 + 80 - 4.5 - 20 - 1.5 =
                            // 154, and the width is 23. The line runs from 154 to 177 and extends
                            // 1.5 past the text on each side.
                            left = Canvas.GetLeft(fe) + sc.Width;
                            left -= 4.5;
                            left -= s.Width;
                            left -= 1.5;
                            // Half the field height puts the line through the middle of the text.
                            top = Canvas.GetTop(fe) + sc.Height * 0.5;
                            path.Width = s.Width + 3;
                        }
                        
                        Canvas.SetLeft(path, left);
                        Canvas.SetTop(path, top);
                        // The highest z-index draws the line above every sibling on the Canvas.
                        Panel.SetZIndex(path, Int32.MaxValue);

                        // A root that is not a Canvas gets handlers attached but no line drawn.
                        if (root is Canvas)
                        {
                            (root as Canvas).Children.Add(path);
                        }
                    }

                }
                allControls.Clear();
            }

            /// <summary>
            /// Removes Paths tagged "TemporaryLine", either all of them or only the one whose Name
            /// equals thisNameOnly. Removal happens only when root is a Canvas.
            /// </summary>
            public static void Clear(object root, string thisNameOnly = null)
            {
                List<Object> allControls = new List<object>();
                GetAllControls(root, ref allControls, false);
                for (int i = 0; i < allControls.Count; i++)
                {
                    // The exact type must be Path, so other shapes and derived types are never
                    // removed.
                    if (allControls[i] == null || allControls[i].GetType() != typeof(Path))
                        continue;

                    if ((allControls[i] as Path).Tag == null)
                        continue;

                    if ((allControls[i] as Path).Tag.ToString() != "TemporaryLine")
                        continue;

                    // A null thisNameOnly means every tagged line is removed.
                    if (thisNameOnly != null && (allControls[i] as Path).Name != thisNameOnly)
                        continue;

                    if (root is Canvas)
                        (root as Canvas).Children.Remove(allControls[i] as FrameworkElement);
                }
                allControls.Clear();
            }
        }
        #endregion CCrossOverLineUIElementManager Class


        #region CThemeManager Class
        public partial class CThemeManager
        {
            /// <summary>
            /// Starts at 0, and the theme list below is reordered so that index 0 holds the entry
            /// for CustomDictionaryName when one is found.
            /// </summary>
            public int CurrentTheme = 0;
            public List<object> ResourceKeyRibbonValues = new List<object>();
            public List<object> ResourceKeyExplorerBarValues = new List<object>();
            public List<object> ResourceKeyNavigationBarValues = new List<object>();
            public List<object> ResourceKeyWizardValues = new List<object>();
            public List<System.Windows.ResourceKey> ResourceKeysRibbon = new List<System.Windows.ResourceKey>();
            public List<System.Windows.ResourceKey> ResourceKeysExplorerBar = new List<System.Windows.ResourceKey>();
            public List<System.Windows.ResourceKey> ResourceKeysNavigationBar = new List<System.Windows.ResourceKey>();
            public List<System.Windows.ResourceKey> ResourceKeysWizard = new List<System.Windows.ResourceKey>();
            public List<string> ResourceKeyRibbonNames = new List<string>();
            public List<string> ResourceKeyExplorerBarNames = new List<string>();
            public List<string> ResourceKeyNavigationBarNames = new List<string>();
            public List<string> ResourceKeyWizardNames = new List<string>();

            /// <summary>
            /// Both this list and the resource key lists start empty.
            /// </summary>
            public List<ResourceDictionary> CustomResourceDictionaryList = new List<ResourceDictionary>();

            string CustomDictionaryName = "Office2007Black";
            public List<string> AvailableThemes = new List<string>();

            /// <summary>
            /// Copies the library's theme names, moves the first name containing
            /// CustomDictionaryName to the front, then runs the three setup steps in that order.
            /// </summary>
            public CThemeManager()
            {
                string[] themes = ActiproSoftware.Windows.Themes.ThemeManager.GetThemes();

                for (int i = 0; i < themes.Length; i++)
                {
                    AvailableThemes.Add(themes[i]);
                }

                // The matching entry is removed and the exact CustomDictionaryName is inserted at
                // index 0. The break stops the scan after the first match, and with no match the
                // order stays as given.
                for (int i = 0; i < AvailableThemes.Count; i++)
                {
                    if (AvailableThemes[i].Contains(CustomDictionaryName))
                    {
                        AvailableThemes.RemoveAt(i);
                        AvailableThemes.Insert(0, CustomDictionaryName);
                        break;
                    }
                }

                SetupCustomDictionaryInformation();
                GetValuesFromCustomDictionary();
                SetupCustomDictionaryFromTextFile();

            }

            /// <summary>
            /// Linear search returning the first key whose ResourceId, as a string, equals name, or
            /// null when none matches.
            /// </summary>
            private ResourceKey GetResourceKey(string name, List<ResourceKey> resourceKeyList)
            {
                for (int i = 0; i < resourceKeyList.Count; i++)
                {
                    ComponentResourceKey key = resourceKeyList[i] as ComponentResourceKey;
                    if (key.ResourceId.ToString() == name) return resourceKeyList[i];
                }
                return null;
            }

            /// <summary>
            /// Depth-first, parent before its merged children. For example, D merging A (which
            /// merges B) and then C gives D, A, B, C. The list is appended to, never cleared.
            /// </summary>
            private void GetAllResourceDictionaries(ResourceDictionary resourceDictionary, List<ResourceDictionary> resourceDictionaryList)
            {
                resourceDictionaryList.Add(resourceDictionary);
                for (int i = 0; i < resourceDictionary.MergedDictionaries.Count; i++)
                {
                    GetAllResourceDictionaries(resourceDictionary.MergedDictionaries[i], resourceDictionaryList);
                }
            }
        }
        #endregion CThemeManager Class
    }
}
