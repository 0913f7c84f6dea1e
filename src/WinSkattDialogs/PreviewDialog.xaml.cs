/*
 * Builds WPF FixedDocuments for form pages and for named reports, then shows them in a preview
 * window, prints them, or returns them to a caller. Form pages go through Initialize(pages, ...),
 * which renders them with WPFContent. It can then reshape them for the SKV or förtryckt layout by
 * hiding elements, and finally strips every element left non-Visible, so hiding must happen before
 * that removal pass. Reports are built by constructing DataInformation inside Initialize(report,
 * getDocument), which Show, Print and GetFixedDocument call. Those entry points set the static
 * instance to the new dialog before building and reset it to null afterwards, and returned report
 * documents get a DEMO watermark when the license is a demo.
 */
using CommonWinSkattFunctions;
using CorePrintEngine;
using CoreSharedResources.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using WinSkattMainClass;
using CoreFormModel;
using ActiproSoftware.Windows.Controls.Ribbon;
using System.Xml.Xsl;
using WPFContent = CorePrintEngine.WPFContent;
using Page = CoreFormModel.Page;
using CoreMainForm;
namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for PreviewDialog.xaml
    /// </summary>
    public partial class PreviewDialog : System.Windows.Window
    {
        #region Constructors and Loaded/Closed

        #region Variables

        /// <summary>
        /// Shared by the report path and Show(list): each call replaces it with a new
        /// DataInformation and calls Clear on it once the document reference has been taken out.
        /// </summary>
        static DataInformation dataInformation = null;

        private static double PageThumbnailHeight = 140;

        /// <summary>
        /// Set to the dialog being built by Show, Print and GetFixedDocument and set back to null
        /// once building ends; Show(list) and Print's PDF branch reach the dialog through it.
        /// </summary>
        public static PreviewDialog instance = null;

        public static Object userData = null;

        /// <summary>
        /// Userdata set upp for printdialog
        /// </summary>
        public static Object printDialogUserData = null;
        #endregion

        #region Constructors

        /// <summary>
        /// Shared manager; every DataInformation(report) constructor calls LoadDefaultHeights on it
        /// before building.
        /// </summary>
        public static DefaultHeightManager PreviewDialogDefaultHeightManager = new DefaultHeightManager();
        #endregion

        #region Funktioner för set upp

        /// <summary>
        /// Manipulerar fixedDocument för att förtrycka
        /// </summary>
        /// <param name="pages"></param>
        private FixedDocument Initialize(List<Page> pages, long multNo, bool getDocument, bool SKV, bool IsFörtryckt, bool skipLoadingDlg = false)
        {
            // When getDocument is true the caller only wants the document, so the wait cursor,
            // BaseInitialize and the cursor reset are all skipped.
            if (!getDocument)
                Mouse.SetCursor(Cursors.Wait);

            // For each page, maps its PageNo to a form number and calls WinSkattForm.SetHeader on
            // every form in Formlist that matches both that form number and multNo. Repeated pages
            // or forms cause repeated SetHeader calls. Headers are set before
            // CreateDocumentWithPages renders the pages.
            for (int i = 0; i < pages.Count; i++)
            {
                Int64 formNo = MainForm.PageNoToFormNo(pages[i].PageNo);

                for (int j = 0; j < WinSkattMain.Instance.FormModel.Formlist.Count; j++)
                {
                    if (((WinSkattMain.Instance.FormModel.Formlist[j] as Form).FormNo == formNo) && ((WinSkattMain.Instance.FormModel.Formlist[j] as Form).MultNo == multNo))
                    {
                        WinSkattForm.SetHeader(WinSkattMain.Instance.FormModel.Formlist[j] as Form);
                    }
                }
            }

            // The loading dialog is sized by the page count; skipLoadingDlg suppresses both this
            // open and the close after rendering.
            if (!skipLoadingDlg)
                LoadingDlg.Open(pages.Count);

            var teckenSnittObj = WinSkattMain.CPrintSettingsManager.GetTeckenSnittVariables();
            var footNoteVariables = WinSkattMain.CPrintSettingsManager.GetFootNoteVariables();

            string FootNoteLogoPath = footNoteVariables.logoPath;

            // The footnote logo is used only when foljebrev is set; otherwise an empty path is
            // passed to CreateDocumentWithPages.
            if (!footNoteVariables.foljebrev)
                FootNoteLogoPath = "";


            // Either layout mode turns on compact rendering; for example, SKV false and
            // IsFörtryckt true still gives compact true.
            bool compact = false;
            if (SKV | IsFörtryckt)
                compact = true;

            FixedDocument doc = WPFContent.CreateDocumentWithPages(
                WinSkattMain.Instance.FormModel, 
                WinSkattMain.Instance.MainWindow, pages, multNo, WinSkattMain.CPrintSettingsManager.GetColorFormat(),
                 false, false, compact,
                    teckenSnittObj.isFetStil,
                    teckenSnittObj.isKursiv,
                    teckenSnittObj.textSize,
                   FootNoteLogoPath,
                   Visibility.Visible
                );

            // Closes the loading dialog only if it is still open, and only when this method opened
            // it.
            if (!skipLoadingDlg)
                if (LoadingDlg.IsOpen())
                    LoadingDlg.ForceClose();

            // The SKV and förtryckt passes only set Visibility to Hidden; both may run on the same
            // document, SKV first.
            if (SKV)
                SetupAsSKV(doc);
            if (IsFörtryckt)
                SetupAsFörtryckt(doc);

            // Runs after the layout passes, so everything they hid, and anything rendered
            // non-Visible, is taken out of the visual tree rather than left as invisible elements.
            RemoveHiddenContent(doc);

            if (!getDocument)
                BaseInitialize(doc);

            if (!getDocument)
                Mouse.SetCursor(Cursors.Arrow);
            return doc;
        }

        /// <summary>
        /// Remove hidden text
        /// </summary>
        /// <param name="fixedDocument"></param>
        private static void RemoveHiddenContent(FixedDocument fixedDocument)
        {
            // Walks each page's direct children as Canvas roots; the recursive overload does the
            // actual removal.
            for (int p = 0; p < fixedDocument.Pages.Count; p++)
            {
                FixedPage fixedPage = fixedDocument.Pages[p].Child;

                for (int i = 0; i < fixedPage.Children.Count; i++)
                {
                    RemoveHiddenContent(fixedPage.Children[i] as Canvas);
                }
            }
        }

        /// <summary>
        /// Remove hidden text
        /// </summary>
        /// <param name="obj"></param>
        private static void RemoveHiddenContent_FromParent(Object obj, Object parent)
        {
            // Removes obj only when the parent's exact runtime type is Canvas, Grid or StackPanel;
            // subclasses of those and any other parent type leave the element where it is.
            if (parent.GetType() == typeof(Canvas))
            {
                (parent as Canvas).Children.Remove(obj as UIElement);
            }
            else if (parent.GetType() == typeof(Grid))
            {
                (parent as Grid).Children.Remove(obj as UIElement);
            }
            else if (parent.GetType() == typeof(StackPanel))
            {
                (parent as StackPanel).Children.Remove(obj as UIElement);
            }
        }

        /// <summary>
        /// Remove hidden text
        /// </summary>
        /// <param name="obj"></param>
        private static bool RemoveHiddenContent(Object obj)
        {
            // Returns true only when obj itself was detached from its parent, so the container
            // loops step their index back. Dispatch compares exact runtime types, so subclasses of
            // the listed controls fall through to the final false.
            if (obj.GetType() == typeof(Expander))
            {
                Expander exp = obj as Expander;
                // An Expander tagged "ES" is left untouched together with its whole subtree; other
                // Expanders are descended only when their Content is exactly a Grid.
                if ((exp != null) && (exp.Tag != null) && (exp.Tag.ToString()== "ES"))
                {
                    return false;
                }
                if (exp.Content.GetType() == typeof(Grid))
                {
                    RemoveHiddenContent(exp.Content);
                }
            }
            else if (obj.GetType() == typeof(TabControl))
            {
                TabControl tabControl = obj as TabControl;
                // Items reporting their own removal step i back, as in the Canvas loop below.
                for (int i = 0; i < tabControl.Items.Count; i++)
                {
                    if( RemoveHiddenContent(tabControl.Items[i]))
                        i--;
                }
            }
            else if (obj.GetType() == typeof(TabItem))
            {
                TabItem tabItem = obj as TabItem;
                if (tabItem.Content != null)
                {
                    RemoveHiddenContent(tabItem.Content);
                }
            }
            else if (obj.GetType() == typeof(Canvas))
            {
                Canvas canvas = obj as Canvas;
                // When a child is removed, the following siblings shift down one slot, so i is
                // decremented to revisit the same index. Example: children [hidden A, B]; A is
                // removed at i=0, B moves to index 0, i becomes -1 and the loop increment brings
                // it back to 0 for B.
                for (int i = 0; i < canvas.Children.Count; i++)
                {
                    if( RemoveHiddenContent(canvas.Children[i]))
                    i--;
                }
            }
            else if (obj.GetType() == typeof(Grid))
            {
                Grid grid = obj as Grid;
                // Same index step-back as the Canvas loop.
                for (int i = 0; i < grid.Children.Count; i++)
                {
                    if (RemoveHiddenContent(grid.Children[i]))
                        i--;
                }
            }
            else if (obj.GetType() == typeof(StackPanel))
            {
                StackPanel stackPanel = obj as StackPanel;
                for (int i = 0; i < stackPanel.Children.Count; i++)
                {
                    if (RemoveHiddenContent(stackPanel.Children[i]))
                        i--;
                }
            }
            else if (obj.GetType() == typeof(TextBox))
            {
                TextBox textBox = obj as TextBox;
                // Any Visibility other than Visible, that is Hidden or Collapsed, counts as
                // hidden. The element is detached, and true is returned so the caller's loop does
                // not skip the next sibling. Every leaf type below follows the same rule.
                if (textBox.Visibility != System.Windows.Visibility.Visible)
                {
                    RemoveHiddenContent_FromParent(textBox, textBox.Parent);
                    return true;
                }
            }
            else if (obj.GetType() == typeof(TextBlock))
            {
                TextBlock textblock = obj as TextBlock;
                if (textblock.Visibility != System.Windows.Visibility.Visible)
                {
                    RemoveHiddenContent_FromParent(textblock, textblock.Parent);
                    return true;
                }
            }
            else if (obj.GetType() == typeof(CheckBox))
            {
                CheckBox checkBox = obj as CheckBox;
                if (checkBox.Visibility != System.Windows.Visibility.Visible)
                {
                    RemoveHiddenContent_FromParent(checkBox, checkBox.Parent);
                    return true;
                }
            }
            else if (obj.GetType() == typeof(RadioButton))
            {
                RadioButton radioButton = obj as RadioButton;
                if (radioButton.Visibility != System.Windows.Visibility.Visible)
                {
                    RemoveHiddenContent_FromParent(radioButton, radioButton.Parent);
                    return true;
                }
            }
            else if (obj.GetType() == typeof(Button))
            {
                Button button = obj as Button;
                if (button.Visibility != System.Windows.Visibility.Visible)
                {
                    RemoveHiddenContent_FromParent(button, button.Parent);
                    return true;
                }
            }
            else if (obj.GetType() == typeof(RichTextBox))
            {
                RichTextBox richTextBox = obj as RichTextBox;
                if (richTextBox.Visibility != System.Windows.Visibility.Visible)
                {
                    RemoveHiddenContent_FromParent(richTextBox, richTextBox.Parent);
                    return true;
                }
            }
            else if (obj.GetType() == typeof(Path))
            {
                Path path = obj as Path;
                if (path.Visibility != System.Windows.Visibility.Visible)
                {
                    RemoveHiddenContent_FromParent(path, path.Parent);
                    return true;
                }
            }
            else if (obj.GetType() == typeof(Rectangle))
            {
                Rectangle rectangle = obj as Rectangle;
                if (rectangle.Visibility != System.Windows.Visibility.Visible)
                {
                    RemoveHiddenContent_FromParent(rectangle, rectangle.Parent);
                    return true;
                }
            }
            else if (obj.GetType() == typeof(Glyphs))
            {
                Glyphs glyph = obj as Glyphs;
                if (glyph.Visibility != System.Windows.Visibility.Visible)
                {
                    RemoveHiddenContent_FromParent(glyph, glyph.Parent);
                    return true;
                }
            }
            else if (obj.GetType() == typeof(System.Windows.Controls.Image))
            {
                System.Windows.Controls.Image image = obj as System.Windows.Controls.Image;
                if (image.Visibility != System.Windows.Visibility.Visible)
                {
                    RemoveHiddenContent_FromParent(image, image.Parent);
                    return true;
                }
            }

            // Containers, visible leaves and any type not listed report false and stay in their
            // parent.
            return false;
        }


        /// <summary>
        /// Set up as förtryckt
        /// </summary>
        /// <param name="fixedDocument"></param>
        private static void SetupAsFörtryckt(FixedDocument fixedDocument)
        {
            // Förtryckt pass: the same page walk, treating each page's direct children as Canvas
            // roots.
            for (int p = 0; p < fixedDocument.Pages.Count; p++)
            {
                FixedPage fixedPage = fixedDocument.Pages[p].Child;

                for (int i = 0; i < fixedPage.Children.Count; i++)
                {
                    SetupAsFörtryckt(fixedPage.Children[i] as Canvas);
                }
            }
        }

        /// <summary>
        /// Set up as förtryckt
        /// </summary>
        /// <param name="obj"></param>
        static private void SetupAsFörtryckt(Object obj)
        {
            // Recurses through the same container types as RemoveHiddenContent but never removes
            // anything. It only changes Visibility and leaves removal to the later
            // RemoveHiddenContent pass in Initialize.
            if (obj.GetType() == typeof(Expander))
            {
                Expander exp = obj as Expander;
                // "ES" Expanders are skipped with their subtree, as in the other passes.
                if ((exp != null) && (exp.Tag != null) && (exp.Tag.ToString() == "ES"))
                {
                    return;
                }
                if (exp.Content.GetType() == typeof(Grid))
                {
                    SetupAsFörtryckt(exp.Content);
                }
            }
            else if (obj.GetType() == typeof(TabControl))
            {
                TabControl tabControl = obj as TabControl;
                for (int i = 0; i < tabControl.Items.Count; i++)
                {
                    SetupAsFörtryckt(tabControl.Items[i]);
                }
            }
            else if (obj.GetType() == typeof(TabItem))
            {
                TabItem tabItem = obj as TabItem;
                if (tabItem.Content != null)
                {
                    SetupAsFörtryckt(tabItem.Content);
                }
            }
            else if (obj.GetType() == typeof(Canvas))
            {
                Canvas canvas = obj as Canvas;
                for (int i = 0; i < canvas.Children.Count; i++)
                {
                    SetupAsFörtryckt(canvas.Children[i]);
                }
            }
            else if (obj.GetType() == typeof(Grid))
            {
                Grid grid = obj as Grid;
                for (int i = 0; i < grid.Children.Count; i++)
                {
                    SetupAsFörtryckt(grid.Children[i]);
                }
            }
            else if (obj.GetType() == typeof(StackPanel))
            {
                StackPanel stackPanel = obj as StackPanel;
                for (int i = 0; i < stackPanel.Children.Count; i++)
                {
                    SetupAsFörtryckt(stackPanel.Children[i]);
                }
            }
            else if (obj.GetType() == typeof(TextBox))
            {
                TextBox textBox = obj as TextBox;
                // Every TextBox reached here must carry a Tag, since Tag.ToString() is called
                // without a null check.
                string name = textBox.Tag.ToString();
                // Only TextBoxes tagged XF, LF, CXF or AF are hidden; every other TextBox, and
                // every non-TextBox leaf, keeps its current visibility.
                if (name == "XF" || name == "LF" || name == "CXF" || name == "AF")
                {
                    textBox.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Set up as SKV
        /// </summary>
        /// <param name="fixedDocument"></param>
        private static void SetupAsSKV(FixedDocument fixedDocument)
        {
            // SKV pass: the same page walk as the other passes.
            for (int p = 0; p < fixedDocument.Pages.Count; p++)
            {
                FixedPage fixedPage = fixedDocument.Pages[p].Child;

                for (int i = 0; i < fixedPage.Children.Count; i++)
                {
                    SetupAsSKV(fixedPage.Children[i] as Canvas);
                }
            }
        }

        /// <summary>
        /// Set up as SKV
        /// </summary>
        /// <param name="obj"></param>
        static private void SetupAsSKV(Object obj)
        {
            // Recurses like SetupAsFörtryckt but hides far more. It hides every leaf type it
            // recognises, except kept TextBoxes, Buttons, RichTextBoxes and Paths whose Name
            // contains TemporaryLine.
            if (obj.GetType() == typeof(Expander))
            {
                Expander exp = obj as Expander;
                if ((exp != null) && (exp.Tag != null) && (exp.Tag.ToString() == "ES"))
                {
                    return;
                }

                if (exp.Content.GetType() == typeof(Grid))
                {
                    SetupAsSKV(exp.Content);
                }
            }
            else if (obj.GetType() == typeof(TabControl))
            {
                TabControl tabControl = obj as TabControl;
                for (int i = 0; i < tabControl.Items.Count; i++)
                {
                    SetupAsSKV(tabControl.Items[i]);
                }
            }
            else if (obj.GetType() == typeof(TabItem))
            {
                TabItem tabItem = obj as TabItem;
                if (tabItem.Content != null)
                {
                    SetupAsSKV(tabItem.Content);
                }
            }
            else if (obj.GetType() == typeof(Canvas))
            {
                Canvas canvas = obj as Canvas;
                // A Canvas with a string Tag gets "-SKV" appended before its children are visited,
                // e.g. Tag "P1" becomes "P1-SKV". Null or non-string Tags are left alone, and
                // running the pass twice appends the suffix twice.
                if (canvas.Tag != null)
                    if (canvas.Tag.GetType() == typeof(string))
                        canvas.Tag = canvas.Tag.ToString() + "-SKV";
                for (int i = 0; i < canvas.Children.Count; i++)
                {
                    SetupAsSKV(canvas.Children[i]);
                }
            }
            else if (obj.GetType() == typeof(Grid))
            {
                Grid grid = obj as Grid;
                for (int i = 0; i < grid.Children.Count; i++)
                {
                    SetupAsSKV(grid.Children[i]);
                }
            }
            else if (obj.GetType() == typeof(StackPanel))
            {
                StackPanel stackPanel = obj as StackPanel;
                for (int i = 0; i < stackPanel.Children.Count; i++)
                {
                    SetupAsSKV(stackPanel.Children[i]);
                }
            }
            else if (obj.GetType() == typeof(TextBox))
            {
                TextBox textBox = obj as TextBox;
                // Same Tag precondition as in SetupAsFörtryckt.
                string name = textBox.Tag.ToString();

                bool showTextBox = false;

                // Tags L, LF, D, DD, F and FD are always kept. The second group is kept only when
                // the box holds text: an X box with Text "" is hidden, while one with "1" stays.
                // Any tag in neither group is hidden.
                if (name == "L" || name == "LF" || name == "D" || name == "DD" || name == "F" || name == "FD")
                {
                    showTextBox = true;
                }
                else if (name == "X" || name == "CX" || name == "CXF" || name == "XF" || name == "P" || name == "A" || name == "AF" || name == "Z1" || name == "Z1_S1" || name == "Z2")
                {
                    if (textBox.Text.Length > 0)
                    {
                        showTextBox = true;
                    }
                }
                if (showTextBox == false)
                {
                    textBox.Visibility = System.Windows.Visibility.Hidden;
                    return;
                }
            }
            else if (obj.GetType() == typeof(TextBlock))
            {
                // TextBlocks, CheckBoxes, RadioButtons, Rectangles, Glyphs, Images and barcodes
                // are hidden unconditionally in this layout.
                TextBlock textblock = obj as TextBlock;
                textblock.Visibility = System.Windows.Visibility.Hidden;
                return;
            }
            else if (obj.GetType() == typeof(CheckBox))
            {
                CheckBox checkBox = obj as CheckBox;
                checkBox.Visibility = System.Windows.Visibility.Hidden;
                return;
            }
            else if (obj.GetType() == typeof(RadioButton))
            {
                RadioButton radioButton = obj as RadioButton;
                radioButton.Visibility = System.Windows.Visibility.Hidden;
                return;
            }
            else if (obj.GetType() == typeof(Button))
            {
                // Buttons and RichTextBoxes keep their visibility; RemoveHiddenContent later
                // removes them only if they were already non-Visible.
                return;
            }
            else if (obj.GetType() == typeof(RichTextBox))
            {
                return;
            }
            else if (obj.GetType() == typeof(Path))
            {
                Path path = obj as Path;
                // Paths whose Name contains "TemporaryLine" stay visible; all other Paths are
                // hidden.
                if (!path.Name.Contains("TemporaryLine"))
                {
                    path.Visibility = System.Windows.Visibility.Hidden;
                }
                return;
            }
            else if (obj.GetType() == typeof(Rectangle))
            {
                Rectangle rectangle = obj as Rectangle;
                rectangle.Visibility = System.Windows.Visibility.Hidden;
                return;
            }
            else if (obj.GetType() == typeof(Glyphs))
            {
                Glyphs Glyphs = obj as Glyphs;
                Glyphs.Visibility = System.Windows.Visibility.Hidden;
                return;
            }
            else if (obj.GetType() == typeof(System.Windows.Controls.Image))
            {
                System.Windows.Controls.Image Image = obj as System.Windows.Controls.Image;
                Image.Visibility = System.Windows.Visibility.Hidden;
                return;
            }
            else if (obj.GetType() == typeof(Neodynamic.WPF.BarcodeProfessional))
            {
                Neodynamic.WPF.BarcodeProfessional BarcodeProfessional = obj as Neodynamic.WPF.BarcodeProfessional;
                BarcodeProfessional.Visibility = System.Windows.Visibility.Hidden;
                return;
            }
            else
                QuickMessage.Show("SKV element not valid");
            return;
        }
        #endregion

        #region Funktioner för att närt printa
        /// <summary>
        /// Get fixed document
        /// </summary>
        /// <param name="report"></param>
        /// <returns></returns>
        public static FixedDocument GetFixedDocument(string report)
        {
            // Builds a report document without showing anything: getDocument true skips the cursor
            // changes and BaseInitialize, while instance still points at this dialog during the
            // build.
            PreviewDialog d = new PreviewDialog();
            PreviewDialog.instance = d;
            FixedDocument doc = d.Initialize(report, true);
            // The loading dialog is force-closed whatever the outcome; doc may be null if
            // DataInformation produced no document.
            LoadingDlg.ForceClose();
            PreviewDialog.instance = null;
            return doc;
        }
        #endregion

        #region Initialize kod

        public partial class DataInformation
        {
            public List<Object> dataList = new List<object>();
            public List<Object> headerDataList = new List<object>();
            public List<String> headerDataListBenamning;
            public string report;
            public FixedDocument fixedDocument;
            Text pageNumberInfo = new Text();
            Column headerColumn;
            int CurrentRow;
            int CurrentCarrierRow;
            Boolean usePageNumber = true;
            Boolean useHeader = true;
            public double HeaderYOffsetOfElements = 0;

            /// <summary>
            /// Builds nothing and loads no heights; Show(list) uses it and assigns fixedDocument
            /// directly.
            /// </summary>
            public DataInformation(){}

            public DataInformation(string _report)
            {
                // Load default header sizes and stuff
                PreviewDialog.PreviewDialogDefaultHeightManager.LoadDefaultHeights();

                // The report constructor builds the whole document in order: heights load first,
                // then HorizontalAlignment is chosen from the report name, then footer defaults
                // are set, and Initialize runs last.
                report = _report;
                HorizontalAlignment = false;
                // Only these exact, case-sensitive report names set HorizontalAlignment to true;
                // any other name, e.g. "utd", leaves it false.
                if (report == "SpecifikationLiggande" || report == "UTD" || report == "UTD2" || report == "UTD2005" ||  report == "LISTALIGGANDE"  ||  report == "status" || report == "AnståndStatus")
                {
                    HorizontalAlignment = true;   
                } 

                SetupDefaults();

                Initialize();
            }

            /// <summary>
            /// Setup defaults
            /// </summary>
            public void SetupDefaults()
            {
                // Custom footer settings apply only when IsSkatteberakingReport() is true and the
                // skatteberakning setting is on. Among them a logo wins, then a text-only footer
                // if any of the three texts is non-empty, else the normal footer. For example,
                // showLogotyp false, text1 "" and text2 "x" gives the text-only footer. All other
                // reports get the default footer.
                WinSkattMain.CPrintSettingsManager.FootNoteVariables footNoteVariables = WinSkattMain.CPrintSettingsManager.GetFootNoteVariables();
                if (IsSkatteberakingReport() && footNoteVariables.skatteberakning)
                {
                    usePageNumber = footNoteVariables.showPageNr;

                    if (footNoteVariables.showLogotyp)
                    {
                        SetFooterWithLogo(footNoteVariables);
                    }
                    else if (footNoteVariables.text1.Length > 0 || footNoteVariables.text2.Length > 0 || footNoteVariables.text3.Length > 0)
                    {
                        SetFooterWithTextOnly(footNoteVariables);
                    }
                    else
                    {
                        SetNormalFooter(footNoteVariables);
                    }
                }
                else
                {
                    SetDefaultFooter();
                }
            }

            /// <summary>
            /// Builds fixedDocument from the rows in dataList.
            /// </summary>
            public void Initialize()
            {
                SetupData();
                SetupUI();
            }

        }

        /// <summary>
        /// Initialize fixed document structure for a report
        /// </summary>
        /// <param name="report"></param>

        FixedDocument Initialize(string report, bool getDocument)
        {           
            // The wait cursor, the cancel check and BaseInitialize apply only when the document is
            // for display, i.e. getDocument is false.
            if (!getDocument)
                Mouse.SetCursor(Cursors.Wait);
            
            dataInformation = new DataInformation(report);
            // A cancelled loading dialog returns null with the cursor restored; when getDocument
            // is true, cancellation is not checked here.
            if (!getDocument)
                if (LoadingDlg.Cancel)
                {
                    Mouse.SetCursor(Cursors.Arrow);
                    return null;
                }
            
            // A build that produced no document returns null before BaseInitialize or the demo
            // text run.
            if (dataInformation.fixedDocument == null)
                return null;

            if (!getDocument)
                BaseInitialize(dataInformation.fixedDocument, report);
            
            // The reference is taken before Clear, so the returned document survives the clearing
            // of the shared DataInformation.
            FixedDocument rtnFixedDocument = dataInformation.fixedDocument;
            
            // Set to null for gc
            dataInformation.Clear();

            if (!getDocument)
                Mouse.SetCursor(Cursors.Arrow);
            
            // The watermark is applied to every returned document, displayed or not; SetDemoText
            // does nothing unless the license is a demo.
            InitializeDemoText(rtnFixedDocument);

            return rtnFixedDocument;
        }
        #endregion
        #region Show kod

        public static void Show(List<FixedDocument> precalculatedDocument)
        {
            // An empty list returns before any dialog is created.
            if (precalculatedDocument.Count == 0)
                return;

            PreviewDialog d = new PreviewDialog();
            PreviewDialog.instance = d;

            Mouse.SetCursor(Cursors.Wait);

            // This empty DataInformation only carries the merged document through BaseInitialize
            // and Clear.
            dataInformation = new DataInformation();
            if (LoadingDlg.Cancel)
            {
                Mouse.SetCursor(Cursors.Arrow);
                return;
            }

            FixedDocument fd = null;

            // Documents are merged left to right: for [A, B, C], fd becomes A, then Merge(A, B),
            // then Merge of that with C. A single document is used as is.
            for (int i = 0; i < precalculatedDocument.Count; i++)
            {
                if (fd == null)
                {
                    fd = precalculatedDocument[i];
                }
                else
                {
                    fd = WinSkattMain.Instance.Merge(fd, precalculatedDocument[i]);
                }
            }

            dataInformation.fixedDocument = fd;
            

            // BaseInitialize is called through the static instance, which is d at this point.
            instance.BaseInitialize(dataInformation.fixedDocument);

            // Set to null for gc
            dataInformation.Clear();

            Mouse.SetCursor(Cursors.Arrow);

            PreviewDialog.instance = null;

            // A cancel that arrives after building still stops the dialog from being shown.
            if (LoadingDlg.Cancel)
                return;

            // If any preview dialogs are listed, CloseAllDialogs runs first; the new dialog is
            // then recorded in PreviewDlgList and shown non-modally.
            if (WinSkattMain.Instance.PreviewDlgList.Count > 0)
            {
                WinSkattMain.Instance.CloseAllDialogs();
            }
            
            WinSkattMain.Instance.PreviewDlgList.Add(d);

            d.Show();
        }

        /// <summary>
        /// Show dialog and text
        /// </summary>
        /// <param name="report"></param> 
        static public PreviewDialog Show(string report)
        {
            // PreviewDLGisOpen is true while the document is built; it is reset on cancel and
            // after a successful Show.
            WinSkattMain.Instance.PreviewDLGisOpen = true;
            PreviewDialog d = new PreviewDialog();
            PreviewDialog.instance = d;

            FixedDocument doc = d.Initialize(report, false);
            PreviewDialog.instance = null;

            if (LoadingDlg.Cancel)
            {
                WinSkattMain.Instance.PreviewDLGisOpen = false;
                return null;
            }

            // When the build produced no document, showing is skipped but the unshown dialog is
            // still returned; only a cancel returns null.
            if (doc != null)
            {
                // windows kan stänga om man inte öppnar med ShowModalWindow()  
                d.Show();

                WinSkattMain.Instance.PreviewDLGisOpen = false;
            }

            return d;
        }

        /// <summary>
        /// Open print dialog and text
        /// </summary>
        /// <param name="report"></param>
        static public void Print(string report)
        {
            // Plain printing: the non-PDF branch of the overload below.
            Print(report, false);
        }

        /// <summary>
        /// Open print dialog and text
        /// </summary>
        /// <param name="report"></param>
        static public void Print(string report, bool pdf)
        {
            PreviewDialog d = new PreviewDialog();
            PreviewDialog.instance = d;

            // getDocument false also runs BaseInitialize and applies the demo text. The return
            // value is ignored, because the document is read back from DocumentViewer below.
            d.Initialize(report, false);


            if (LoadingDlg.Cancel)
                return;

            LoadingDlg.ForceClose();

            List<FixedDocument> fdList = new List<FixedDocument>();
            // PDF output passes a one-document list to WinSkattMain.Print with true; otherwise the
            // DocumentViewer prints directly after the demo text is applied again.
            if (pdf)
            {
                FixedDocument fd = PreviewDialog.instance.DocumentViewer.Document as FixedDocument;

                fdList.Add(fd);

                WinSkattMain.Instance.Print(fdList, true);
            }
            else
            {
                // Initialize has already added the watermark, so this second call depends on the
                // Uid "Demo" check in SetDemoText.
                PreviewDialog.InitializeDemoText(d.DocumentViewer.Document as FixedDocument);
                d.DocumentViewer.Print();
            }

            PreviewDialog.instance = null;

            d = null;
        }

        public static void SetDemoText(Object obj, bool @add)
        {
            // Both adding and removing are skipped entirely unless LicenseDemo is set.
            if (WinSkattMain.Instance.LicenseDemo)
            {
                if (obj.GetType() == typeof(Canvas))
                {
                    //make sure headers don't get wrongly removed
                    Canvas canvas = obj as Canvas;
                    // Looks for a Path named "path1"; when one is present, the watermark slot is
                    // the last child instead of the first.
                    Path pathHeader = null;
                    for (int i = 0; i < canvas.Children.Count; i++)
                    {
                        UIElement element = canvas.Children[i];
                        if (element.GetType() == typeof(Path) && (element as Path).Name == "path1")
                        {
                            pathHeader = canvas.Children[i] as Path;
                            break;
                        }
                    }

                    //insert or remove
                    if (@add)
                    {
                        // Example: a canvas with 5 children including path1 uses index 4, and one
                        // without path1 uses index 0. The canvas must have at least one child.
                        // Nothing is inserted when the child already in that slot has Uid "Demo".
                        int childIndex = 0;
                        if (pathHeader != null)
                            childIndex = canvas.Children.Count - 1;

                        if (canvas.Children[childIndex].Uid == "Demo")
                            return;

                        // Bold light-grey Arial text, rotated by a RotateTransform and excluded
                        // from hit testing so it does not intercept clicks on the page beneath.
                        TextBlock textblock = new TextBlock();
                        textblock.IsHitTestVisible = false;
                        textblock.FontWeight = FontWeights.Bold;
                        textblock.Foreground = Brushes.LightGray;
                        textblock.FontSize = 385;
                        textblock.FontFamily = new FontFamily("Arial");
                        textblock.Uid = "Demo";
                        RotateTransform skew1 = new RotateTransform(57.521);
                        TransformGroup transformGrp1 = new TransformGroup();
                        transformGrp1.Children.Add(skew1);
                        textblock.RenderTransform = transformGrp1;
                        textblock.Text = "DEMO";

                        canvas.Children.Insert(childIndex, textblock);

                        // Position is applied through the Canvas attached properties after
                        // insertion.
                        Canvas.SetTop(textblock, -25);
                        Canvas.SetLeft(textblock, 286);
                    }
                    else
                    {
                        // Removal computes the slot the same way and deletes the child there only
                        // if its Uid is "Demo"; otherwise nothing changes.
                        int childIndex = 0;
                        if (pathHeader != null)
                            childIndex = canvas.Children.Count - 1;

                        if (canvas.Children[childIndex].Uid == "Demo")
                            canvas.Children.RemoveAt(childIndex);
                    }

                    // UpdateLayout forces the canvas to re-measure and arrange at once, so the
                    // added or removed watermark is reflected immediately.
                    canvas.UpdateLayout();
                }
                else if (obj.GetType() == typeof(FixedDocument))
                {
                    // fixed document, loop trough pages
                    FixedDocument fd = obj as FixedDocument;
                    // For a FixedDocument, each page's first child is treated as the Canvas that
                    // carries the watermark.
                    for (int i = 0; i < fd.Pages.Count; i++)
                    {
                        SetDemoText(fd.Pages[i].Child.Children[0] as Canvas, @add);
                    }
                }
            }
        }

        public static void InitializeDemoText(Object obj)
        {
            // Adds the watermark to a Canvas or to every page of a FixedDocument; other object
            // types are ignored.
            SetDemoText(obj, true);
        }

        public static void DeinitializeDemoText(Object obj)
        {
            // Removes the watermark using the same slot rule; other object types are ignored.
            SetDemoText(obj, false);
        }

        #endregion

        #endregion

    }
}
