/*
 * Nested helper types for the preview window that describe report content, lay it out on pages and
 * work with the finished FixedDocument. Static DataInformation values set page sizes and margins.
 * They are read when Text, ImageObject, Separator and Column objects are created or sized, and
 * HorizontalAlignment switches between the landscape and portrait figures. UserDocumentPaginator
 * exposes a page subrange of another paginator. DefaultHeightManager keeps measured single-line
 * text heights per font size in a text file. PageOverrideManager and SearchSelector work on the
 * rendered document, matching TextBlocks whose Tag holds the Text object behind them, so the
 * document must be built first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing.Printing;
using System.Printing;
using System.Windows.Xps;
using System.IO;
using System.IO.Packaging;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Windows.Documents;
using System.Windows.Input;


using WinSkattMainClass;
using CoreWarningManager;
using CorePrintEngine;
using CoreFormModel;
using CoreEventManager;
using CoreFormMode;
using System.Reflection;
using CoreSharedResources.Dialogs;
using System.ComponentModel.Design.Serialization;

namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for PreviewDialog.xaml
    /// </summary>
    public partial class PreviewDialog : Window
    {
       public partial class DataInformation
        {

            /// <summary>
            /// Shared, mutable layout state for every nested type. True selects the landscape
            /// figures (HorizontalPageSizeX and HorizontalPageXOffset) in the Separator and Column
            /// width calculations instead of the portrait ones.
            /// </summary>
            public static bool HorizontalAlignment = false;

            //Just for information about sizes
            public static double HorizontalPageSizeX = 1122.56;
            /// <summary>
            /// Landscape is the portrait A4 size with X and Y swapped. With 75 on both sides the
            /// usable width is 1122.56 - 150 = 972.56.
            /// </summary>
            public static double HorizontalPageSizeY = 793.76;

            //Offsets for horizontal align page size x and y
            public static double HorizontalPageXOffset = 75;
            public static double HorizontalPageYOffset = 75;
            public static double HorizontalPageMaximumYOffset = 75;
            
            //Just for information about A4 page sizes
            public static double PageSizeX = 793.76;
            /// <summary>
            /// Portrait usable width is 793.76 - 2 * 75 = 643.76. This is the default Separator
            /// width and the right limit for the last Text in a Column.
            /// </summary>
            public static double PageSizeY = 1122.56;

            /// <summary>
            /// The A3 figures double the A4 short side: A3 X equals A4 Y, and A3 Y is 2 * 793.76 =
            /// 1587.52.
            /// </summary>
            public static double A3PageSizeX = 1122.56;
            public static double A3PageSizeY = 1587.52;

            //Increments pos for next element
            public static double ElementToNextElementYOffset = 0;

            //Maximum page size
            public static double PageMaximumYOffset = 75;
            /// <summary>
            /// Also the default PosX of new Text and ImageObject objects. The value is read when
            /// each object is created, so later changes leave existing objects where they were.
            /// </summary>
            public static double PageXOffset = 75;
            public static double PageYOffset = 75;

           
            //Dynamic Offsets
            public static double UserYOffset = 0;

        }

        public class Report
        {
            /// <summary>
            /// String identifiers for report layouts. Some values differ in spelling from their
            /// constant names, such as the Swedish letters in VINSTELLERFORLUST and ANSTANDSTATUS,
            /// so the name is not the exact value.
            /// </summary>
            public const string TEST = "TEST_RAPPORT";
            public const string AKTIEBOLAG = "Aktiebolag_skriv_ut";
            public const string AKTIEBOLAGNY = "Aktiebolag_skriv_utNY";
            public const string STIFTELSE = "Stiftelse_skriv_ut";
            public const string STIFTELSENY = "Stiftelse_skriv_utNY";
            public const string SPECIFIKATION = "Specifikation";
            public const string SPECIFIKATIONLIGGANDE = "SpecifikationLiggande";
            public const string AKTIELISTA = "Aktielista";
            public const string K4 = "K4";
            public const string INNEHAV = "Innehav";
            public const string FYSIKER = "Fysiker_Utskrift_kund";
            public const string FYSIKERNY = "FysikerNY_Utskrift_kund";
            public const string HANDELSBOLAG = "HB_skriv_ut";
            public const string HANDELSBOLAGNY = "HB_skriv_utNY";
            public const string UTD = "UTD";
            public const string UTD2 = "UTD2";
            public const string UTD2005 = "UTD2005";
            public const string FYSIKERKOMPLETT = "Fysiker_Utskrift_Komplett";
            public const string FYSIKERKOMPLETTNY = "FysikerNY_Utskrift_Komplett";
            public const string LISTA = "LISTA";
            public const string LISTALIGGANDE = "LISTALIGGANDE";
            public const string K4TOTAL = "K4Total";
            public const string AKTIERKOPSALJDLG = "AktierKopSaljDlg";
            public const string SRUKONTROLL = "SRUkontroll";
            public const string VINSTELLERFORLUST = "VinstEllerförlust";
            public const string STATUS = "status";
            public const string ANSTANDSTATUS = "AnståndStatus";
        }

        /// <summary>
        /// Wraps another paginator and exposes only a range of its pages, renumbered from zero.
        /// </summary>
        public class UserDocumentPaginator : DocumentPaginator
        {
           private DocumentPaginator Paginator;
           /// <summary>
           /// PageRange is a struct, so both members start at zero and the constructor sets them in
           /// place.
           /// </summary>
           private PageRange PageRange;
           
           /// <summary>
           /// pageRange is 1-based. It is stored 0-based, with PageTo clamped to the last inner
           /// page. Example: range 2 to 10 on a 5-page document gives PageFrom 1 and PageTo min(9,
           /// 4) = 4.
           /// </summary>
           public UserDocumentPaginator(DocumentPaginator paginator, PageRange pageRange)
           {
               this.Paginator = paginator; 

               this.PageRange.PageFrom = pageRange.PageFrom - 1;
               this.PageRange.PageTo = Math.Min(pageRange.PageTo - 1, this.Paginator.PageCount - 1);
           }

           public override DocumentPage GetPage(int pageNumber)
           {
               // Outer page 0 maps to inner page PageFrom, so with PageFrom 1 a request for page 2
               // reads inner page 3.
               DocumentPage documentPage = this.Paginator.GetPage(pageNumber + this.PageRange.PageFrom);

               ContainerVisual container = new ContainerVisual();

               if (documentPage.Visual is FixedPage)
               {
                   // A WPF element can have only one visual parent, and the FixedPage already owns
                   // these children. Each child is therefore shallow-copied through the non-public
                   // MemberwiseClone, and its private _parent field is cleared so the copy can
                   // join the new ContainerVisual. When reflection finds no _parent field, that
                   // child is left out of the new page.
                   foreach (object UIElement in ((FixedPage)documentPage.Visual).Children)
                   {
                       UIElement element = UIElement.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(UIElement, null) as UIElement;
                       FieldInfo parentProperty = element.GetType().GetField("_parent", BindingFlags.Instance | BindingFlags.NonPublic);
                       
                       if (parentProperty != null)
                       {
                           parentProperty.SetValue(element, null);
                           container.Children.Add(element);
                       }
                   }

                   // The new page keeps the original size, bleed box and content box, so only the
                   // visual tree is replaced.
                   return new DocumentPage(container, documentPage.Size, documentPage.BleedBox, documentPage.ContentBox);
               }
               else
               {
                   // Pages whose visual is not a FixedPage are passed through unchanged.
                   return documentPage;
               }
           }

           public override int PageCount
           {
               get 
               {
                   // Returns 0 when the start lies past the inner document or after the clamped
                   // end. For example, range 5 to 6 on a 3-page document gives PageFrom 4 and
                   // PageTo 2. Otherwise the 2-to-10 example gives 4 - 1 + 1 = 4.
                   if (this.PageRange.PageFrom > this.Paginator.PageCount - 1 || this.PageRange.PageFrom > this.PageRange.PageTo)
                   {
                       return 0;
                   }
                   else
                   {
                       return this.PageRange.PageTo - this.PageRange.PageFrom + 1;
                   }
               }
           }

           public override bool IsPageCountValid
           {
               // PageCount is worked out from the range stored at construction, so it is reported
               // valid at all times.
               get { return true; }
           }

           public override System.Windows.Size PageSize
           {
               get
               {
                   return Paginator.PageSize;
               }
               set
               {
                   // Setting the size writes through to the wrapped paginator, so both report the
                   // same size.
                   this.Paginator.PageSize = value;
               }
           }

           public override IDocumentPaginatorSource Source
           {
               get { return this.Paginator.Source; }
           }
        }

        /// <summary>
        /// Caches the rendered height of single-line text per font size. The heights are read from
        /// a text file of "height-fontsize" lines, so that SetDefaultHeight can assign a height to
        /// matching Text objects.
        /// </summary>
        public class DefaultHeightManager
        {
            public class DefaultHeight
            {
                public double Height;
                public int FontSizeRequired;

                /// <summary>
                /// Matches only unwrapped text without a newline whose font size is exactly
                /// FontSizeRequired, because one stored height stands for one line at one font
                /// size.
                /// </summary>
                public bool IsValidFor(Text element)
                {
                    if (element.TextWrapping == TextWrapping.NoWrap && !element.Content.Contains("\n") && element.FontSize == this.FontSizeRequired)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            private List<DefaultHeight> DefaultHeightList = new List<DefaultHeight>();

            private bool Loaded = false;

            /// <summary>
            /// Returns the first match in list order. The file can hold several heights for one
            /// font size, and only the first one loaded is ever used.
            /// </summary>
            private DefaultHeight GetValidFor(Text element)
            {
                for (int i = 0; i < DefaultHeightList.Count; i++)
                {
                    if (DefaultHeightList[i].IsValidFor(element))
                    {
                        return DefaultHeightList[i];
                    }
                }

                return null;
            }

            /// <summary>
            /// Loaded is set before the file is read, so each manager reads the file at most once,
            /// even when it is missing. Each line is split on '-' into height and font size: a line
            /// "15-12" gives Height 15 for font size 12. Parsing uses the current culture, as does
            /// the writing in GenerateDefaultHeights.
            /// </summary>
            public void LoadDefaultHeights()
            {
                if (!Loaded)
                {
                    Loaded = true;
                    string FileNamePath = WinSkattMain.Instance.ApplicationPath + "\\Resources\\Textfiles\\PreviewDialogDefaultHeights.txt";
                    if (File.Exists(FileNamePath))
                    {
                        StreamReader Reader = new StreamReader(FileNamePath, Encoding.GetEncoding("ISO-8859-1"));

                        while (!Reader.EndOfStream)
                        {
                            string[] Line = Reader.ReadLine().Split('-');

                            DefaultHeight Height = new DefaultHeight();
                            Height.Height = double.Parse(Line[0]);
                            Height.FontSizeRequired = int.Parse(Line[1]);
                            DefaultHeightList.Add(Height);
                        }

                        Reader.Close();
                    }
                }
            }

            /// <summary>
            /// Regenerates the heights file from the current preview, but only while left Ctrl,
            /// left Shift and left Alt are all held; otherwise it returns at once. Only the first
            /// Canvas child of each page is searched. A TextBlock qualifies when its Tag is a Text
            /// with no wrapping and no newline, the same rule IsValidFor applies when reading.
            /// </summary>
            public void GenerateDefaultHeights(System.Windows.Controls.DocumentViewer documentViewer)
            {
                if(!(Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && Keyboard.IsKeyDown(Key.LeftAlt)))
                {
                    return;
                }

                string FileNamePath = WinSkattMain.Instance.ApplicationPath + "\\Resources\\Textfiles\\PreviewDialogDefaultHeights.txt";

                // The file is truncated here, before any page is read.
                StreamWriter Writer = new StreamWriter(FileNamePath);
                List<DefaultHeight> HeightList = new List<DefaultHeight>();

                FixedDocument fd = documentViewer.Document as FixedDocument;
                for (int pageIndex = 0; pageIndex < fd.Pages.Count; pageIndex++)
                {
                    Canvas backCanvas = (fd.Pages[pageIndex].Child.Children[0] as Canvas);

                    //Search text..
                    for (int i = 0; i < backCanvas.Children.Count; i++)
                    {
                        if (backCanvas.Children[i].GetType() == typeof(TextBlock))
                        {
                            TextBlock textBlock = backCanvas.Children[i] as TextBlock;
                            if (textBlock.Tag.GetType() == typeof(Text))
                            {
                                Text text = textBlock.Tag as Text;
                                if (text.TextWrapping == TextWrapping.NoWrap && !text.Content.Contains("\n"))
                                {
                                    DefaultHeight defaultHeight = new DefaultHeight();
                                    // DesiredSize comes from the last measure pass, so the heights
                                    // reflect how the preview actually rendered each line.
                                    defaultHeight.Height = textBlock.DesiredSize.Height;
                                    defaultHeight.FontSizeRequired = text.FontSize;

                                    bool exists = false;
                                    // A pair is skipped only when both the font size and the
                                    // height already appear, so one font size can end up with
                                    // several heights. If size 12 is measured once as 15 and once
                                    // as 16, both lines are written.
                                    for (int j = 0; j < HeightList.Count; j++)
                                    {
                                        if (HeightList[j].FontSizeRequired == defaultHeight.FontSizeRequired && HeightList[j].Height == defaultHeight.Height)
                                        {
                                            exists = true;
                                            break;
                                        }
                                    }

                                    if(!exists)
                                        HeightList.Add(defaultHeight);
                                }
                            }
                        }
                    }
                }

                for (int i = 0; i < HeightList.Count; i++)
                {
                    Writer.WriteLine(HeightList[i].Height.ToString() + "-" + HeightList[i].FontSizeRequired.ToString());
                }

                HeightList.Clear();
                Writer.Close();

                // The written file is then copied two directories above the application path into
                // that Resources folder, overwriting any copy already there.
                File.Copy(FileNamePath, WinSkattMain.Instance.ApplicationPath + "\\..\\..\\Resources\\Textfiles\\PreviewDialogDefaultHeights.txt", true);

                QuickMessage.Show("New default heights have been created for the preview dialog.", "", QuickMessage.Type.OK, QuickMessage.Image.Information);
            }

            /// <summary>
            /// Does nothing when no heights are loaded or none match. Otherwise it sets DefaultSize
            /// to width 0 with the cached height and leaves the other Text fields unchanged.
            /// </summary>
            public void SetDefaultHeight(Text element)
            {
                if (DefaultHeightList.Count == 0)
                {
                    return;
                }

                DefaultHeight defaultHeight = GetValidFor(element);

                if (defaultHeight != null)
                {
                    element.DefaultSize = new Size(0.0f, defaultHeight.Height);                  
                }
            }
        }

        /// <summary>
        /// Groups content objects of any type in one list.
        /// </summary>
        private class Carrier
        {
            public List<Object> Elements = new List<Object>();
        }

        /// <summary>
        /// Describes one text item. The rendered TextBlock keeps this object in its Tag, which is
        /// how PageOverrideManager, GenerateDefaultHeights and the page scans map a TextBlock back
        /// to it. Defaults are fixed at construction, including PosX.
        /// </summary>
        public class Text
        {
            public double PosX = PreviewDialog.DataInformation.PageXOffset;
            public string Content = "";
            public int FontSize = 12; //12
            /// <summary>
            /// NaN until CalculateAutoWidth or UpdateElementsWidth assigns a value.
            /// CalculateAutoWidth leaves right-aligned items at whatever width they already have.
            /// </summary>
            public double Width = Double.NaN;
            public Brush Foreground = Brushes.Black;
            public string FontName = "Arial"; //Arial
            public System.Windows.FontStyle FontStyle = FontStyles.Normal;
            public FontWeight FontWeight = FontWeights.Normal;
            public TextWrapping TextWrapping = TextWrapping.NoWrap;
            public double? ForceSetPosY = null;
            /// <summary>
            /// SetupPageOverrides looks here for the token PageOverride. Tokens are separated by
            /// '¤', and the token after PageOverride becomes the page name.
            /// </summary>
            public string UserData = "";
            public bool IgnoreHeightOnCalculations = false;
            public TextDecorationCollection TextDecoration = null;
            public System.Windows.HorizontalAlignment HorizontalAlignment;
            public System.Windows.VerticalAlignment VerticalAlignment;
            public System.Windows.TextAlignment TextAlignment;
            /// <summary>
            /// Set by DefaultHeightManager.SetDefaultHeight to width 0 and a cached line height;
            /// stays null when no cached height matched.
            /// </summary>
            public Size? DefaultSize = null;
        }

        /// <summary>
        /// Describes an image item. ValidateImage loads the file to decide whether it is valid and
        /// to fill in its size.
        /// </summary>
        public class ImageObject
        {
            private bool isValid = false;

            public double PosX = PreviewDialog.DataInformation.PageXOffset;
            public string FileName = "";
            public double Width = 0;
            public double Height = 0;
            public double? ForceSetPosY = null;
            public string UserData = "";
            public bool IgnoreHeightOnCalculations = false;
            public double MaxSizeY = 600;

            /// <summary>
            /// Validity requires a non-empty name of an existing file that ImageSourceConverter
            /// turns into an ImageSource. On failure isValid is false, and Width and Height keep
            /// their earlier values.
            /// </summary>
            public void ValidateImage()
            {
                ImageSource tmpImageSource = null;

                if (FileName.Length > 0 && System.IO.File.Exists(FileName))
                {
                    tmpImageSource = new ImageSourceConverter().ConvertFromString(FileName) as ImageSource;
                    if (tmpImageSource != null)
                    {
                        isValid = true;
                    }
                    else
                    {
                        isValid = false;
                        return;
                    }
                }
                else
                {
                    isValid = false;
                    return;
                }

                // Size comes from the image source in device-independent units. Tall images are
                // then scaled down to MaxSizeY with the aspect ratio kept: 800 x 1200 with
                // MaxSizeY 600 gives multiplier 0.5 and 400 x 600. Images 600 high or less keep
                // their size.
                Width = tmpImageSource.Width;
                Height = tmpImageSource.Height;

                if (this.Height > this.MaxSizeY)
                {
                    double multiplier = this.MaxSizeY / this.Height;
                    this.Width *= multiplier;
                    this.Height *= multiplier;
                }
            }

            /// <summary>
            /// False until ValidateImage has succeeded, so ValidateImage must be called after
            /// FileName is set.
            /// </summary>
            public bool IsValid()
            {
                return isValid;
            }


        }

        /// <summary>
        /// Holds items placed side by side by their PosX. Text items can take their widths from
        /// their neighbours or copy widths, alignment and positions from another Column.
        /// </summary>
        private class Column
        {
            /// <summary>
            /// Added to every computed width, leaving a 3-unit gap before the next item.
            /// </summary>
            public static double AutoWidthOffset = -3;

            public bool IgnoreHeightOnCalculations = false;
            public List<Object> Elements = new List<Object>();
            public string UserData = "";

            public Column()
            {
            }

            /// <summary>
            /// Each Text followed directly by another Text gets the distance between their PosX
            /// values. The last item, if it is a Text, extends to the right margin. Portrait
            /// example: PosX 75 then 200 gives 200 - 75 - 3 = 122, and a last Text at PosX 375
            /// gives 643.76 - (375 - 75) - 3 = 340.76. Right-aligned Texts, and Texts followed by a
            /// non-Text, keep their width.
            /// </summary>
            public void CalculateAutoWidth()
            {
                for (int i = 0; i < this.Elements.Count; i++)
                {
                    if (i < this.Elements.Count - 1) //We can calculate it..
                    {
                        if ((this.Elements[i].GetType() == typeof(PreviewDialog.Text)) && (this.Elements[i + 1].GetType() == typeof(PreviewDialog.Text)))
                        {
                            PreviewDialog.Text tmpCurrentElement = (PreviewDialog.Text)this.Elements[i];
                            PreviewDialog.Text tmpNextText = (PreviewDialog.Text)this.Elements[i + 1];

                            if (tmpCurrentElement.TextAlignment == TextAlignment.Right)
                                continue;

                            tmpCurrentElement.Width = tmpNextText.PosX - tmpCurrentElement.PosX;
                            tmpCurrentElement.Width += AutoWidthOffset;
                        }

                    }
                    else //Calculate the rest
                    {
                        if (this.Elements[i].GetType() == typeof(PreviewDialog.Text))
                        {
                            PreviewDialog.Text tmpCurrentElement = (PreviewDialog.Text)this.Elements[i];

                            if (tmpCurrentElement.TextAlignment == TextAlignment.Right)
                                continue;

                            // Landscape uses 972.56 of usable width and its own left offset
                            // instead of the portrait figures.
                            if (PreviewDialog.DataInformation.HorizontalAlignment)
                            {
                                tmpCurrentElement.Width = PreviewDialog.DataInformation.HorizontalPageSizeX - (PreviewDialog.DataInformation.HorizontalPageXOffset * 2) - (tmpCurrentElement.PosX - PreviewDialog.DataInformation.HorizontalPageXOffset);
                            }
                            else
                            {
                                tmpCurrentElement.Width = PreviewDialog.DataInformation.PageSizeX - (PreviewDialog.DataInformation.PageXOffset * 2) - (tmpCurrentElement.PosX - PreviewDialog.DataInformation.PageXOffset);
                            }

                            tmpCurrentElement.Width += AutoWidthOffset;
                        }
                    }
                }
            }

            /// <summary>
            /// Copies width, alignment and PosX index by index from other. other must hold at least
            /// as many items, with a Text at every index where this Column has one; otherwise the
            /// casts or the indexing throw.
            /// </summary>
            public void UpdateDefault(PreviewDialog.Column other)
            {
                this.UpdateElementsWidth(other);
                this.UpdateElementsTextAlignment(other);
                this.UpdateElementsPosition(other);
            }

            /// <summary>
            /// Only Text items change; other items in Elements are left as they are.
            /// </summary>
            public void SetAsBold()
            {
                for (int i = 0; i < this.Elements.Count; i++)
                {
                    if (this.Elements[i].GetType() == typeof(PreviewDialog.Text))
                    {
                        PreviewDialog.Text tmpCurrentElement = (PreviewDialog.Text)this.Elements[i];
                        tmpCurrentElement.FontWeight = FontWeights.Bold;
                    }
                }
            }

            public void UpdateElementsWidth(PreviewDialog.Column other)
            {
                for (int i = 0; i < this.Elements.Count; i++)
                {
                    if (this.Elements[i].GetType() == typeof(PreviewDialog.Text))
                    {
                        PreviewDialog.Text tmpCurrentElement = (PreviewDialog.Text)this.Elements[i];
                        PreviewDialog.Text other_text = (PreviewDialog.Text)other.Elements[i];
                        tmpCurrentElement.Width = other_text.Width;
                    }
                }
            }

            public void UpdateElementsTextAlignment(PreviewDialog.Column other)
            {
                for (int i = 0; i < this.Elements.Count; i++)
                {
                    if (this.Elements[i].GetType() == typeof(PreviewDialog.Text))
                    {
                        PreviewDialog.Text tmpCurrentElement = (PreviewDialog.Text)this.Elements[i];
                        PreviewDialog.Text other_text = (PreviewDialog.Text)other.Elements[i];
                        tmpCurrentElement.TextAlignment = other_text.TextAlignment;
                    }
                }
            }

            public void UpdateElementsPosition(PreviewDialog.Column other)
            {
                for (int i = 0; i < this.Elements.Count; i++)
                {
                    if (this.Elements[i].GetType() == typeof(PreviewDialog.Text))
                    {
                        PreviewDialog.Text tmpCurrentElement = (PreviewDialog.Text)this.Elements[i];
                        PreviewDialog.Text other_text = (PreviewDialog.Text)other.Elements[i];
                        tmpCurrentElement.PosX = other_text.PosX;
                    }
                }
            }
        }

        /// <summary>
        /// Vertical gap item. Height defaults to DefaultNewlineHeight as it stands when the object
        /// is created.
        /// </summary>
        private class Newline
        {
            public static double DefaultNewlineHeight = 10;
            public double Height = DefaultNewlineHeight;

            public Newline()
            {
            }

            public Newline(double height)
            {
                this.Height = height;
            }
        }

        private class Pagebreak
        {
            public Pagebreak()
            {
            }
        }

        /// <summary>
        /// Horizontal rule item whose default width spans the area between the margins. In portrait
        /// it is 643.76 wide from PosX 75; when HorizontalAlignment is true it is 972.56 wide from
        /// the landscape offset.
        /// </summary>
        private class Separator
        {
            public static double DefaultSeparatorWidth
            {
                get
                {
                    if (PreviewDialog.DataInformation.HorizontalAlignment)
                    {
                        return (PreviewDialog.DataInformation.HorizontalPageSizeX - PreviewDialog.DataInformation.HorizontalPageXOffset * 2);
                    }

                    return (PreviewDialog.DataInformation.PageSizeX - PreviewDialog.DataInformation.PageXOffset * 2);
                }
            }

            public static double DefaultSeparatorPosX
            {
                get
                {
                    if (PreviewDialog.DataInformation.HorizontalAlignment)
                    {
                        return PreviewDialog.DataInformation.HorizontalPageXOffset;
                    }

                    return PreviewDialog.DataInformation.PageXOffset;
                }
            }

            public static double DefaultSeparatorHeight = 0.5;

            public bool IgnoreHeightOnCalculations = false;
            public Brush Background = Brushes.Gray;
            public double Height = DefaultSeparatorHeight;
            /// <summary>
            /// Width and PosX are read from the static properties when the Separator is created, so
            /// switching HorizontalAlignment afterwards does not resize existing separators.
            /// </summary>
            public double Width = DefaultSeparatorWidth;
            public double PosX = DefaultSeparatorPosX;
            public double? ForceSetPosY = null;
            public string UserData = "";

            public Separator()
            {
            }
        }

        private class RestartRows
        {
            public string UserData = "";

        }

        /// <summary>
        /// Finds ranges of Text items marked in UserData, works out which preview pages each range
        /// reaches, and gives a page name for any page. Initialize builds the list and must run
        /// after the document is in the viewer. Initialize appends to the list, so Clear must come
        /// first before initializing again.
        /// </summary>
        public class PageOverrideManager
        {
            /// <summary>
            /// One marked range: the start and end Text objects, compared by reference, plus the
            /// 0-based page indexes the range was found on, without duplicates.
            /// </summary>
            private class PageOverride
            {
                private List<int> OnPages = new List<int>();

                public string PageName;
                public object StartElement;
                public object EndElement;

                public PageOverride(object startElement, object endElement, string pageName)
                {
                    this.PageName = pageName;
                    this.StartElement = startElement;
                    this.EndElement = endElement;
                }

                public void AddOnPage(int pageNumber)
                {
                    if (!this.OnPages.Contains(pageNumber))
                    {
                        this.OnPages.Add(pageNumber);
                    }
                }

                public bool IsOnPage(int pageNumber)
                {
                    if (this.OnPages.Contains(pageNumber))
                    {
                        return true;
                    }

                    return false;
                }

                public void Clear()
                {
                    this.OnPages.Clear();
                }
            }

            private List<PageOverride> pageOverrideList = new List<PageOverride>();


            public void Add(object startElement, object endElement, string pageName)
            {
                this.pageOverrideList.Add(new PageOverride(startElement, endElement, pageName));
            }

            /// <summary>
            /// Handles each range in list order, scanning pages from where the previous range
            /// ended. Once the start Text is seen, every page holding it, or any later Text up to
            /// the end Text, is recorded. Ranges follow document order, so a later range never
            /// needs pages before startPageNumber. If the end Text is never found, the scan runs to
            /// the last page and the next range starts from the same page this one did.
            /// </summary>
            public void Initialize(System.Windows.Controls.DocumentViewer documentViewer)
            {
                this.SetupPageOverrides();

                FixedDocument fd = documentViewer.Document as FixedDocument;
                int startPageNumber = 0;

                for (int pageOverrideIndex = 0; pageOverrideIndex < this.pageOverrideList.Count; pageOverrideIndex++)
                {
                    PageOverride pageoverride = this.pageOverrideList[pageOverrideIndex];

                    bool foundStartElement = false;
                    int lastPageNumber = -1;

                    for (int pageIndex = startPageNumber; pageIndex < fd.Pages.Count; pageIndex++)
                    {
                        FixedPage fixedPage = fd.Pages[pageIndex].Child;

                        bool end = false;
                        for (int childIndex = 0; childIndex < fixedPage.Children.Count; childIndex++)
                        {
                            // Every child of the FixedPage is treated as a Canvas of rendered
                            // elements; only TextBlocks whose Tag is a Text take part.
                            Canvas backCanvas = (fixedPage.Children[childIndex] as Canvas);

                            for (int i = 0; i < backCanvas.Children.Count; i++)
                            {

                                Object element = backCanvas.Children[i];
                                if (element.GetType() == typeof(System.Windows.Controls.TextBlock))
                                {
                                    Object tag = (element as TextBlock).Tag;

                                    if (tag.GetType() == typeof(PreviewDialog.Text))
                                    {
                                        PreviewDialog.Text textElement = tag as PreviewDialog.Text;

                                        if (Object.ReferenceEquals(pageoverride.StartElement as PreviewDialog.Text, textElement))
                                        {
                                            // lastPageNumber keeps each page from being added more
                                            // than once per range; AddOnPage also ignores repeats.
                                            if (pageIndex != lastPageNumber)
                                            {
                                                pageoverride.AddOnPage(pageIndex);
                                                lastPageNumber = pageIndex;
                                            }

                                            foundStartElement = true;
                                        }
                                        else if (foundStartElement)
                                        {
                                            if (pageIndex != lastPageNumber)
                                            {
                                                pageoverride.AddOnPage(pageIndex);
                                                lastPageNumber = pageIndex;
                                            }

                                            if (Object.ReferenceEquals(pageoverride.EndElement as PreviewDialog.Text, textElement))
                                            {
                                                end = true;
                                                startPageNumber = pageIndex;
                                                // This break leaves only the element loop. The
                                                // page's remaining canvases are still scanned, which
                                                // adds nothing because the page is already recorded,
                                                // and end then stops the page loop.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (end)
                        {
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// Walks the Text items of every dataInformation.dataList entry in order, as GetTexts
            /// places them in textList. A Text whose UserData contains PageOverride opens a range
            /// that runs until the Text just before the next marker, and the last open range ends
            /// at the final Text of all entries. Example: texts M1, a, b, M2, c give ranges M1 to b
            /// and M2 to c. If M2 follows M1 directly, the first range is M1 to M1.
            /// </summary>
            private void SetupPageOverrides()
            {
                Text startText = null;
                Text endText = null;
                List<Text> textList = new List<Text>();
                Text lastElement = null;

                for (int i = 0; i < dataInformation.dataList.Count; i++)
                {
                    PreviewDialog.GetTexts(dataInformation.dataList[i], ref textList);

                    for (int j = 0; j < textList.Count; j++)
                    {
                        Text textItem = textList[j];

                        if (textItem.UserData.Contains("PageOverride"))
                        {
                            if (startText == null)
                            {
                                startText = textItem;
                            }
                            else
                            {
                                endText = lastElement;

                                // The page name is the token after an exact PageOverride token, so
                                // UserData "PageOverride¤Summary" gives "Summary". If Contains
                                // matched but no token equals PageOverride, the name stays empty.
                                string[] splits = startText.UserData.Split('¤');

                                string pageName = "";
                                for (int k = 0; k < splits.Length; k++)
                                {
                                    if (splits[k] == "PageOverride")
                                    {
                                        pageName = splits[k + 1];
                                        break;
                                    }
                                }

                                this.Add(startText, endText, pageName);

                                startText = null;
                                endText = null;
                                lastElement = null;

                                startText = textItem;
                            }
                        }

                        lastElement = textItem;
                    }

                    // textList is emptied so GetTexts starts from nothing for the next entry.
                    // lastElement and an open startText carry over, so a range can span several
                    // entries.
                    textList.Clear();

                    if (startText != null && endText != null)
                    {
                        string[] splits = startText.UserData.Split('¤');

                        string pageName = "";
                        for (int k = 0; k < splits.Length; k++)
                        {
                            if (splits[k] == "PageOverride")
                            {
                                pageName = splits[k + 1];
                                break;
                            }
                        }

                        this.Add(startText, endText, pageName);

                        startText = null;
                        endText = null;
                        lastElement = null;
                    }
                }

                // A range still open after the last entry is closed at the last Text seen.
                if (startText != null)
                {
                    endText = lastElement;

                    if (startText != null && endText != null)
                    {
                        string[] splits = startText.UserData.Split('¤');

                        string pageName = "";
                        for (int k = 0; k < splits.Length; k++)
                        {
                            if (splits[k] == "PageOverride")
                            {
                                pageName = splits[k + 1];
                                break;
                            }
                        }

                        this.Add(startText, endText, pageName);
                    }
                }
            }

            /// <summary>
            /// Empties every range's page list and then the list itself, ready for a fresh
            /// Initialize.
            /// </summary>
            public void Clear()
            {
                for (int i = 0; i < this.pageOverrideList.Count; i++)
                {
                    this.pageOverrideList[i].Clear();
                }

                this.pageOverrideList.Clear();
            }

            /// <summary>
            /// Joins, in list order and separated by ", ", the names of all ranges found on the
            /// 0-based page. Returns an empty string when no range reaches the page. Example:
            /// ranges A and B both on page 3 give "A, B".
            /// </summary>
            public string GetPageName(int pageNumber)
            {
                string pageName = "";

                for (int i = 0; i < this.pageOverrideList.Count; i++)
                {
                    PageOverride pageoverride = this.pageOverrideList[i];

                    if (pageoverride.IsOnPage(pageNumber))
                    {
                        if (pageName.Length != 0)
                        {
                            pageName += ", ";
                        }

                        pageName += pageoverride.PageName;
                    }
                }

                return pageName;
            }
        }

        /// <summary>
        /// Finds text in the preview and highlights one match at a time. It lays a TextBox that
        /// cannot take focus over the matched TextBlock, with the search term selected, and hides
        /// the TextBlock underneath. Between calls it keeps the last search text, the index of the
        /// current match and the TextBlock now hidden.
        /// </summary>
        public class SearchSelector
        {
            private TextBox textBox = new TextBox();
            private TextBlock lastTextBlock = null;
            private string lastSearch = "";
            private int searchIndex = -1;

            public void Search(string text, System.Windows.Controls.DocumentViewer documentViewer, System.Windows.Controls.ListBox thumbnailListBox)
            {
                this.Search(text, documentViewer, thumbnailListBox, false);
            }

            /// <summary>
            /// An empty search clears the highlight and the stored state. Matches are collected
            /// fresh on each call, in page order, from the first Canvas of every page, comparing
            /// lowercased text. A numeric search also matches its thousand-separated form.
            /// </summary>
            public void Search(string text, System.Windows.Controls.DocumentViewer documentViewer, System.Windows.Controls.ListBox thumbnailListBox, bool searchPrevious)
            {
                if (text.Length == 0)
                {
                    this.UpdateTextBox(null, null, null, null);
                    this.searchIndex = -1;
                    this.lastSearch = "";
                    return;
                }

                FixedDocument fd = documentViewer.Document as FixedDocument;

                List<TextBlock> searchList = new List<TextBlock>();

                string formattedText = "";
                double tmpDouble = 0;
                // formattedText stays empty for non-numeric text, and the extra comparison below
                // is then skipped.
                if (Double.TryParse(text, out tmpDouble))
                    formattedText = CoreCommonTypes.FormatString.ThousandSeparator(text);

                // Only Children[0] of each page is searched. GetPage maps a Canvas back to its
                // page the same way.
                for (int i = 0; i < fd.Pages.Count; i++)
                {
                    //Search the first canvas
                    Canvas backCanvas = (fd.Pages[i].Child.Children[0] as Canvas);

                    //Search text..
                    for (int j = 0; j < backCanvas.Children.Count; j++)
                    {
                        Object element = backCanvas.Children[j];
                        if (element.GetType() != typeof(TextBlock))
                        {
                            continue;
                        }

                        TextBlock textBlock = element as TextBlock;
                        if (textBlock.Text.ToLower().Contains(text.ToLower()))
                        {
                            searchList.Add(textBlock);
                        }
                        else
                        {
                            //Skulle man vilja söka efter 13.125 så ska man skriva 13125
                            //Men de flesta användare tror att de ska skriva 13 124 ( 13124 = 13.124 alltså svenska tal format)
                            //Då måste vi korrigera dem..
                            if (formattedText != "" && textBlock.Text.ToLower().Contains(formattedText.ToLower()))
                            {
                                searchList.Add(textBlock);
                            }
                        }                        
                    }
                }

                // No match clears the highlight and resets the index, so the next successful
                // search starts at the first match.
                if (searchList.Count == 0)
                {
                    this.UpdateTextBox(null, null, null, null);
                    this.searchIndex = -1;
                    this.lastSearch = "";
                    QuickMessage.Show("Det går inte att hitta \"" + text + "\".", "", QuickMessage.Type.OK, QuickMessage.Image.Error);
                    return;
                }

                // A different search text restarts at the first match; repeating the same text
                // steps on from the current one.
                if (this.lastSearch != text)
                {
                    this.searchIndex = -1;
                }

                // Stepping wraps in both directions, and the first step of a new search goes to
                // match 0 either way. With 3 matches, forward gives 0, 1, 2, 0, and backward from
                // 0 gives 2, 1, 0.
                if (searchPrevious)
                {
                    if (this.searchIndex == -1)
                    {
                        this.searchIndex = 0;
                    }
                    else
                    {
                        this.searchIndex--;
                    }

                    if (this.searchIndex < 0)
                    {
                        this.searchIndex = searchList.Count - 1;
                    }
                }
                else
                {
                    if (this.searchIndex == -1)
                    {
                        this.searchIndex = 0;
                    }
                    else
                    {
                        this.searchIndex++;
                    }

                    if (this.searchIndex == searchList.Count)
                    {
                        this.searchIndex = 0;
                    }
                }

                this.UpdateTextBox(searchList[searchIndex], text, documentViewer, thumbnailListBox);
                this.lastSearch = text;

                // Only the chosen TextBlock is kept, through lastTextBlock in UpdateTextBox.
                searchList.Clear();
            }

            /// <summary>
            /// Passing null for textBlock removes the overlay and shows the last hidden TextBlock
            /// again. The TextBox can belong to only one Canvas, so it is taken off its previous
            /// one before anything else.
            /// </summary>
            private void UpdateTextBox(TextBlock textBlock, string text, System.Windows.Controls.DocumentViewer documentViewer, System.Windows.Controls.ListBox thumbnailListBox)
            {
                if (this.textBox.Parent != null)
                {
                    (this.textBox.Parent as Canvas).Children.Remove(this.textBox);
                }

                if (textBlock != null)
                {
                    // Focus only works on a focusable element, so focus and hit testing are turned
                    // on before Focus and the selection. They are turned off again afterwards so
                    // the overlay cannot be clicked or tabbed into.
                    this.textBox.IsHitTestVisible = true;
                    this.textBox.Focusable = true;
                    this.textBox.Width = textBlock.Width;
                    this.textBox.FontFamily = textBlock.FontFamily;
                    this.textBox.FontSize = textBlock.FontSize;
                    this.textBox.FontStyle = textBlock.FontStyle;
                    this.textBox.FontWeight = textBlock.FontWeight;
                    this.textBox.TextWrapping = textBlock.TextWrapping;
                    this.textBox.Width = textBlock.Width;
                    this.textBox.Height = textBlock.Height;
                    this.textBox.Text = textBlock.Text;
                    this.textBox.HorizontalAlignment = textBlock.HorizontalAlignment;
                    this.textBox.VerticalAlignment = textBlock.VerticalAlignment;
                    this.textBox.TextAlignment = textBlock.TextAlignment;
                    this.textBox.BorderThickness = new Thickness(0.0f, 0.0f, 0.0f, 0.0f);
                    this.textBox.Padding = new Thickness(-2, 0, -2, 0);

                    this.textBox.Focus();
                    
                    // The selection starts at the plain term if it is found, otherwise at its
                    // thousand-separated form. The selection length follows whichever form was
                    // used.
                    int foundIndex = textBlock.Text.ToLower().IndexOf(text.ToLower());

                    if (foundIndex == -1)
                    {
                        text = CoreCommonTypes.FormatString.ThousandSeparator(text);
                        foundIndex = textBlock.Text.ToLower().IndexOf(text.ToLower());
                    }

                    this.textBox.Select(foundIndex, text.Length);

                    this.textBox.UndoLimit = 0;
                    this.textBox.IsUndoEnabled = false;
                    // With no background and no border, only the selection shows over the page.
                    this.textBox.Background = null;
                    this.textBox.BorderBrush = null;

                    this.textBox.IsHitTestVisible = false;
                    this.textBox.Focusable = false;

                    (textBlock.Parent as Canvas).Children.Add(this.textBox);

                    // The same Canvas, the same Left and Top, and Z-index 1 put the overlay
                    // exactly over the TextBlock and in front of it.
                    Canvas.SetLeft(this.textBox, Canvas.GetLeft(textBlock));
                    Canvas.SetTop(this.textBox, Canvas.GetTop(textBlock));
                    Panel.SetZIndex(this.textBox, 1);
                    int pageNumber = GetPage(textBlock.Parent as Canvas, documentViewer);

                    // GetPage returns a 0-based index, while GoToPage counts from 1.
                    documentViewer.GoToPage(pageNumber + 1);

                    textBlock.BringIntoView();
                    // Hiding the TextBlock leaves only the overlay's copy of the text visible.
                    textBlock.Visibility = Visibility.Hidden;
                }

                // The previously hidden TextBlock is shown again unless it is the one just hidden,
                // as happens when the same match is found twice.
                if (this.lastTextBlock != null && this.lastTextBlock != textBlock)
                {
                    this.lastTextBlock.Visibility = Visibility.Visible;
                }

                this.lastTextBlock = textBlock;
            }

            /// <summary>
            /// Returns the 0-based index of the page whose first child is this Canvas, or -1 if
            /// there is none.
            /// </summary>
            private int GetPage(Canvas canvas, System.Windows.Controls.DocumentViewer documentViewer)
            {
                FixedDocument fd = documentViewer.Document as FixedDocument;

                for (int i = 0; i < fd.Pages.Count; i++)
                {
                    if ((fd.Pages[i].Child.Children[0] as Canvas) == canvas)
                    {
                        return i;
                    }
                }

                return -1;
            }
        }
    }
}
