/*
 * Lays out the print-preview footer and turns the preview's model objects into positioned WPF
 * elements. The footer setters each place the shared pageNumberInfo element, then append version,
 * date/time, free-text and logo elements to headerDataList, pinning every one to an absolute row
 * through ForceSetPosY. CreateUIElement converts Text, ImageObject, Column, Separator and Carrier
 * objects into TextBlock, Image, Rectangle or List<object>, and stores the model object in each
 * Tag. GetElementSize, IsElementOutsidePage and AddElementToCanvas read that Tag to measure, test
 * and place the elements. The footer setters dereference pageNumberInfo, so one must be assigned
 * again after Clear before any of them runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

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
            /// Builds a one-row footer: the page number sits flush right, and the optional version
            /// and date/time elements share its row. With PageSizeX 800 and PageXOffset 50, the
            /// page number's PosX is 750 - 50 = 700 (800 - 50 = 750, minus its width of 50). Being
            /// right-aligned in 50 units, it ends at 750.
            /// </summary>
            private void SetNormalFooter(WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables footNoteVariables)
            {
                Text element = null;

                pageNumberInfo.Width = 50;
                //Sidnummer fotnot
                pageNumberInfo.PosX = (PageSizeX - PageXOffset) - pageNumberInfo.Width;
                // Every footer element copies this Y, so all items stay on one row 15 units below
                // the bottom offset.
                pageNumberInfo.ForceSetPosY = PageSizeY - PageYOffset + 15;
                pageNumberInfo.TextAlignment = TextAlignment.Right;
                pageNumberInfo.UserData = "IgnoreForHeaderStyle";

                // The version element gets no PosX here, so it keeps the value a new Text starts
                // with.
                if (footNoteVariables.showVersion == true)
                {
                    element = new Text();
                    element.Content = "BL Skatt 2017.7.103";
                    element.ForceSetPosY = pageNumberInfo.ForceSetPosY;
                    element.UserData = "IgnoreForHeaderStyle";
                    element.Width = 200;
                    headerDataList.Add(element);
                }

                // At least one flag is true inside this block, so one of the three branches below
                // always assigns Content.
                if (footNoteVariables.showDate == true || footNoteVariables.showClock == true)
                {
                    element = new Text();
                    // With a width of 100 and centred alignment, starting 50 left of the half-page
                    // puts the text's centre on PageSizeX / 2. For PageSizeX 800, it spans 350 to
                    // 450.
                    element.PosX = PageSizeX * 0.5 - 50;
                    element.ForceSetPosY = pageNumberInfo.ForceSetPosY;
                    element.UserData = "IgnoreForHeaderStyle";
                    element.Width = 100;
                    element.TextAlignment = TextAlignment.Center;

                    // Both flags give date and time joined by a space. Either flag alone gives
                    // just that part. Both strings use the current culture's short formats.
                    if (footNoteVariables.showDate == true && footNoteVariables.showClock == true)
                    {
                        element.Content = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                    }
                    else if (footNoteVariables.showDate == true)
                    {
                        element.Content = DateTime.Today.ToShortDateString();
                    }
                    else if (footNoteVariables.showClock == true)
                    {
                        element.Content = DateTime.Now.ToShortTimeString();
                    }

                    headerDataList.Add(element);
                }

            }

            /// <summary>
            /// Builds the footer used when no footnote settings are passed. It has the same three
            /// pieces each time, and HorizontalAlignment picks which set of page dimensions they
            /// are laid out on.
            /// </summary>
            private void SetDefaultFooter()
            {
                Text element;

                // The two branches differ only in using the Horizontal* size and offsets, and in
                // the date content for the "Innehav" report.
                if (HorizontalAlignment == true)
                {
                    pageNumberInfo.Width = 50;
                    //Sidnummer fotnot
                    pageNumberInfo.PosX = (HorizontalPageSizeX - HorizontalPageXOffset) - 25 - pageNumberInfo.Width;
                    pageNumberInfo.ForceSetPosY = HorizontalPageSizeY - HorizontalPageYOffset + 15;
                    pageNumberInfo.TextAlignment = TextAlignment.Right;
                    pageNumberInfo.UserData = "IgnoreForHeaderStyle";

                    element = new Text();
                    element.Content = "BL Skatt 2017.7.103";
                    // PosX is shifted relative to the value a new Text starts with, not set
                    // outright. The same holds for the date element below.
                    element.PosX += 10;
                    element.ForceSetPosY = pageNumberInfo.ForceSetPosY;
                    element.UserData = "IgnoreForHeaderStyle";
                    element.Width = 200;
                    headerDataList.Add(element);

                    element = new Text();
                    element.Content = DateTime.Today.ToShortDateString();
                    // The date starts half the inner width in from the start value. With
                    // HorizontalPageSizeX 1100 and offset 50, that is (1100 - 100) * 0.5 = 500.
                    element.PosX += (HorizontalPageSizeX - HorizontalPageXOffset * 2) * 0.5;
                    element.ForceSetPosY = pageNumberInfo.ForceSetPosY;
                    element.UserData = "IgnoreForHeaderStyle";
                    element.Width = 200;
                    headerDataList.Add(element);
                }
                else
                {
                    pageNumberInfo.Width = 50;
                    //Sidnummer fotnot
                    pageNumberInfo.PosX = (PageSizeX - PageXOffset) - 25 - pageNumberInfo.Width;
                    pageNumberInfo.ForceSetPosY = PageSizeY - PageYOffset + 15;
                    pageNumberInfo.TextAlignment = TextAlignment.Right;
                    pageNumberInfo.UserData = "IgnoreForHeaderStyle";

                    element = new Text();
                    element.Content = "BL Skatt 2017.7.103";
                    element.PosX += 10;
                    element.ForceSetPosY = pageNumberInfo.ForceSetPosY;
                    element.UserData = "IgnoreForHeaderStyle";
                    element.Width = 200;
                    headerDataList.Add(element);

                    element = new Text();
                    // Only the "Innehav" report adds the current hour and minute in parentheses
                    // after the date. Every other report shows the date alone.
                    if (report == "Innehav")
                        element.Content = DateTime.Today.ToShortDateString() + " (" + DateTime.Now.Hour + ":" + DateTime.Now.Minute + ")";
                    else
                        element.Content = DateTime.Today.ToShortDateString();

                    element.PosX += (PageSizeX - PageXOffset * 2) * 0.5;
                    element.ForceSetPosY = pageNumberInfo.ForceSetPosY;
                    element.UserData = "IgnoreForHeaderStyle";
                    element.Width = 200;
                    headerDataList.Add(element);
                }

            }

            /// <summary>
            /// Builds a three-row footer: three user text lines in the middle, with version,
            /// date/time and page number stacked in the right column. The page number moves down to
            /// +30 so the three 15-unit rows run from +0 to +30 below the bottom offset.
            /// </summary>
            private void SetFooterWithTextOnly(WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables footNoteVariables)
            {
                Text element = null;
                pageNumberInfo.Width = 50;
                //Sidnummer fotnot
                pageNumberInfo.PosX = (PageSizeX - PageXOffset) - pageNumberInfo.Width;
                pageNumberInfo.ForceSetPosY = PageSizeY - PageYOffset + 30;
                pageNumberInfo.TextAlignment = TextAlignment.Right;
                pageNumberInfo.UserData = "IgnoreForHeaderStyle";

                element = new Text();
                element.Content = footNoteVariables.text1;
                // The text block is 1.75 * 150 = 262.5 wide. Subtracting half of that (131.25)
                // centres it on half the inner width. With PageSizeX 800 and PageXOffset 50 the
                // offset is 350 - 131.25 = 218.75, so the block spans 218.75 to 481.25 past the
                // start value.
                element.PosX += (PageSizeX - PageXOffset * 2) * 0.5 - (1.75 * 75);
                element.ForceSetPosY = pageNumberInfo.ForceSetPosY - 30;
                element.UserData = "IgnoreForHeaderStyle";
                element.Width = 1.75 * 150;
                // The three checks are independent. An alignment value matching none of them
                // leaves the Text's own default alignment in place.
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Hogerstall)
                {
                    element.TextAlignment = TextAlignment.Right;
                }
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Vansterstall)
                {
                    element.TextAlignment = TextAlignment.Left;
                }
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.CenterStall)
                {
                    element.TextAlignment = TextAlignment.Center;
                }
                headerDataList.Add(element);

                element = new Text();
                element.Content = footNoteVariables.text2;
                element.PosX += (PageSizeX - PageXOffset * 2) * 0.5 - (1.75 * 75);
                // The text lines sit at page-number Y minus 30, minus 15 and minus 0, giving rows
                // one, two and three.
                element.ForceSetPosY = pageNumberInfo.ForceSetPosY - 15;
                element.UserData = "IgnoreForHeaderStyle";
                element.Width = 1.75 * 150;
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Hogerstall)
                {
                    element.TextAlignment = TextAlignment.Right;
                }
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Vansterstall)
                {
                    element.TextAlignment = TextAlignment.Left;
                }
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.CenterStall)
                {
                    element.TextAlignment = TextAlignment.Center;
                }
                headerDataList.Add(element);

                element = new Text();
                element.Content = footNoteVariables.text3;
                element.PosX += (PageSizeX - PageXOffset * 2) * 0.5 - (1.75 * 75);
                element.ForceSetPosY = pageNumberInfo.ForceSetPosY;
                element.UserData = "IgnoreForHeaderStyle";
                element.Width = 1.75 * 150;
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Hogerstall)
                {
                    element.TextAlignment = TextAlignment.Right;
                }
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Vansterstall)
                {
                    element.TextAlignment = TextAlignment.Left;
                }
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.CenterStall)
                {
                    element.TextAlignment = TextAlignment.Center;
                }
                headerDataList.Add(element);

                // The version goes in row one of the right column. Its PosX is computed after
                // Width is set because it depends on it.
                if (footNoteVariables.showVersion == true)
                {
                    element = new Text();
                    element.Width = 130;
                    element.Content = "BL Skatt 2017.7.103";
                    element.ForceSetPosY = pageNumberInfo.ForceSetPosY - 30;
                    element.UserData = "IgnoreForHeaderStyle";
                    element.TextAlignment = TextAlignment.Right;
                    // The version is right-aligned so its right edge meets the page number's right
                    // edge, two rows above it, so the right column stacks version, date and page
                    // number. The width is set first and PosX is derived from it.
                    element.PosX = PageSizeX - PageXOffset - element.Width;
                    headerDataList.Add(element);
                }

                // The date/time goes in row two, directly above the page number. It is
                // right-aligned to the same right edge, PageSizeX - PageXOffset.
                if (footNoteVariables.showDate == true || footNoteVariables.showClock == true)
                {
                    element = new Text();
                    element.ForceSetPosY = pageNumberInfo.ForceSetPosY - 15;
                    element.UserData = "IgnoreForHeaderStyle";
                    element.Width = 100;
                    element.TextAlignment = TextAlignment.Right;
                    element.PosX = PageSizeX - PageXOffset - element.Width;

                    if (footNoteVariables.showDate == true && footNoteVariables.showClock == true)
                    {
                        element.Content = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                    }
                    else if (footNoteVariables.showDate == true)
                    {
                        element.Content = DateTime.Today.ToShortDateString();
                    }
                    else if (footNoteVariables.showClock == true)
                    {
                        element.Content = DateTime.Now.ToShortTimeString();
                    }
                    headerDataList.Add(element);
                }
            }

            /// <summary>
            /// Builds a footer with a logo at the left of the first row and three text lines beside
            /// it. The page number is back at +15, so the rows run +0, +15 and +30, and the page
            /// number sits in the middle row.
            /// </summary>
            private void SetFooterWithLogo(WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables footNoteVariables)
            {
                Text element = null;
                pageNumberInfo.Width = 50;
                //Sidnummer fotnot
                pageNumberInfo.PosX = (PageSizeX - PageXOffset) - pageNumberInfo.Width;
                pageNumberInfo.ForceSetPosY = PageSizeY - PageYOffset + 15;
                pageNumberInfo.TextAlignment = TextAlignment.Right;
                pageNumberInfo.UserData = "IgnoreForHeaderStyle";

                // The logo gets only a Y and a height limit of 50. It is added only if
                // ValidateImage accepts the file, so a missing or unreadable logo leaves the text
                // lines in place.
                ImageObject imageObject = new ImageObject();
                imageObject.FileName = footNoteVariables.logoPath;
                imageObject.ForceSetPosY = PageSizeY - PageYOffset;
                imageObject.UserData = "IgnoreForHeaderStyle";
                imageObject.MaxSizeY = 50;
                imageObject.ValidateImage();
                if (imageObject.IsValid() == true)
                {
                    headerDataList.Add(imageObject);
                }

                element = new Text();
                element.Content = footNoteVariables.text1;
                element.PosX += (PageSizeX - PageXOffset * 2) * 0.5 - (1.75 * 75);
                // The text lines here sit at page-number Y minus 15, plus 0 and plus 15, so they
                // line up with the logo's top row.
                element.ForceSetPosY = pageNumberInfo.ForceSetPosY - 15;
                element.UserData = "IgnoreForHeaderStyle";
                element.Width = 1.75 * 150;
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Hogerstall)
                {
                    element.TextAlignment = TextAlignment.Right;
                }
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Vansterstall)
                {
                    element.TextAlignment = TextAlignment.Left;
                }
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.CenterStall)
                {
                    element.TextAlignment = TextAlignment.Center;
                }
                headerDataList.Add(element);

                element = new Text();
                element.Content = footNoteVariables.text2;
                element.PosX += (PageSizeX - PageXOffset * 2) * 0.5 - (1.75 * 75);
                element.ForceSetPosY = pageNumberInfo.ForceSetPosY;
                element.UserData = "IgnoreForHeaderStyle";
                element.Width = 1.75 * 150;
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Hogerstall)
                {
                    element.TextAlignment = TextAlignment.Right;
                }
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Vansterstall)
                {
                    element.TextAlignment = TextAlignment.Left;
                }
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.CenterStall)
                {
                    element.TextAlignment = TextAlignment.Center;
                }
                headerDataList.Add(element);

                element = new Text();
                element.Content = footNoteVariables.text3;
                element.PosX += (PageSizeX - PageXOffset * 2) * 0.5 - (1.75 * 75);
                element.ForceSetPosY = pageNumberInfo.ForceSetPosY + 15;
                element.UserData = "IgnoreForHeaderStyle";
                element.Width = 1.75 * 150;
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Hogerstall)
                {
                    element.TextAlignment = TextAlignment.Right;
                }
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Vansterstall)
                {
                    element.TextAlignment = TextAlignment.Left;
                }
                if (footNoteVariables.alignment == WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.CenterStall)
                {
                    element.TextAlignment = TextAlignment.Center;
                }
                headerDataList.Add(element);

                // Unlike the text-only footer, the version goes under the page number, in the
                // third row.
                if (footNoteVariables.showVersion == true)
                {
                    element = new Text();
                    element.Width = 130;
                    element.TextAlignment = TextAlignment.Right;
                    element.Content = "BL Skatt 2017.7.103";
                    element.PosX = PageSizeX - PageXOffset - element.Width;
                    element.ForceSetPosY = pageNumberInfo.ForceSetPosY + 15;
                    element.UserData = "IgnoreForHeaderStyle";
                    headerDataList.Add(element);
                }

                // The date/time goes in the first row of the right column, above the page number.
                if (footNoteVariables.showDate == true || footNoteVariables.showClock == true)
                {
                    element = new Text();
                    element.Width = 100;
                    element.TextAlignment = TextAlignment.Right;
                    element.PosX = PageSizeX - PageXOffset - element.Width;
                    element.ForceSetPosY = pageNumberInfo.ForceSetPosY - 15;
                    element.UserData = "IgnoreForHeaderStyle";
                    if (footNoteVariables.showDate == true && footNoteVariables.showClock == true)
                    {
                        element.Content = DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                    }
                    else if (footNoteVariables.showDate == true)
                    {
                        element.Content = DateTime.Today.ToShortDateString();
                    }
                    else if (footNoteVariables.showClock == true)
                    {
                        element.Content = DateTime.Now.ToShortTimeString();
                    }
                    headerDataList.Add(element);
                }
            }

            /// <summary>
            /// Matches the report name exactly and case-sensitively against ten fixed names. Any
            /// other value, null included, returns false.
            /// </summary>
            private bool IsSkatteberakingReport()
            {
                switch (report)
                {
                    case "Stiftelse_skriv_ut":
                    case "Stiftelse_skriv_utNY":
                    case "HB_skriv_ut":
                    case "HB_skriv_utNY":
                    case "Fysiker_Utskrift_kund":
                    case "FysikerNY_Utskrift_kund":
                    case "Fysiker_Utskrift_Komplett":
                    case "FysikerNY_Utskrift_Komplett":
                    case "Aktiebolag_skriv_ut":
                    case "Aktiebolag_skriv_utNY":
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Resets the layout state so a new document can be built. Both element lists are
            /// emptied, and the built document and the page-number element are dropped.
            /// </summary>
            public void Clear()
            {
                dataList.Clear();
                headerDataList.Clear();

                fixedDocument = null;

                pageNumberInfo = null;
            }

            /// <summary>
            /// Adds the element to the canvas and positions it. The element's Tag must hold the
            /// model object that CreateUIElement stored, whose PosX becomes Left. The element must
            /// not be null, because GetType is called on it.
            /// </summary>
            public static void AddElementToCanvas(object UIElement, Canvas canvas, double yValue)
            {
                // Types are compared exactly, so subclasses of these types match no branch and are
                // skipped without being added.
                if (UIElement.GetType() == typeof(TextBlock))
                {
                    TextBlock textBlock = UIElement as TextBlock;
                    canvas.Children.Add(textBlock);
                    Text textInfo = textBlock.Tag as Text;
                    Canvas.SetLeft(textBlock, textInfo.PosX);
                    // A forced Y overrides the row position passed in. This is how footer elements
                    // stay at the page bottom whatever yValue is.
                    if (textInfo.ForceSetPosY != null)
                    {
                        Canvas.SetTop(textBlock, (double)textInfo.ForceSetPosY);
                    }
                    else
                    {
                        Canvas.SetTop(textBlock, yValue);
                    }
                }
                else if (UIElement.GetType() == typeof(List<object>))
                {
                    // Each item of a list from a Column or Carrier gets the same yValue, so
                    // unforced items share one row top and differ only by their own PosX.
                    List<object> list = UIElement as List<object>;

                    for (int i = 0; i < list.Count; i++)
                    {
                        AddElementToCanvas(list[i], canvas, yValue);
                    }
                }
                else if (UIElement.GetType() == typeof(Rectangle))
                {
                    Rectangle rectangle = UIElement as Rectangle;
                    canvas.Children.Add(rectangle);
                    Separator separator = rectangle.Tag as Separator;
                    Canvas.SetLeft(rectangle, separator.PosX);
                    if (separator.ForceSetPosY != null)
                    {
                        Canvas.SetTop(rectangle, (double)separator.ForceSetPosY);
                    }
                    else
                    {
                        Canvas.SetTop(rectangle, yValue);
                    }
                }
                else if (UIElement.GetType() == typeof(Image))
                {
                    Image image = UIElement as Image;
                    canvas.Children.Add(image);
                    ImageObject imageInfo = image.Tag as ImageObject;
                    Canvas.SetLeft(image, imageInfo.PosX);
                    if (imageInfo.ForceSetPosY != null)
                    {
                        Canvas.SetTop(image, (double)imageInfo.ForceSetPosY);
                    }
                    else
                    {
                        Canvas.SetTop(image, yValue);
                    }
                }
            }

            /// <summary>
            /// Uses the cached size for text blocks where one exists.
            /// </summary>
            public Size GetElementSize(object UIElement, Canvas canvasToCalculateOn)
            {
                return GetElementSize(UIElement, canvasToCalculateOn, false);
            }
            /// <summary>
            /// Returns the size an element takes up. A null element, or one of an unknown type,
            /// counts as 0 by 0.
            /// </summary>
            public Size GetElementSize(object UIElement, Canvas canvasToCalculateOn, bool forceCalculate)
            {
                if(UIElement == null)
                {
                    return new Size(0,0);
                }

                if (UIElement.GetType() == typeof(TextBlock))
                {
                    TextBlock textBlock = UIElement as TextBlock;
                    Text textInfo = textBlock.Tag as Text;
                    Size? returnSize = null;
                    // The cached DefaultSize is used unless forceCalculate is set. Only a missing
                    // cache or a forced call measures the block.
                    if (textInfo.DefaultSize != null && forceCalculate == false)
                    {
                        returnSize = textInfo.DefaultSize;
                    }
                    else
                    {
                        // Measuring places the block on the given canvas and then clears all of
                        // that canvas's children. That canvas must therefore be a scratch canvas,
                        // and the block must not already have a parent. Because Width is set on
                        // the block, the measured width follows that Width.
                        canvasToCalculateOn.Children.Add(textBlock);
                        textBlock.UpdateLayout();
                        textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        returnSize = textBlock.DesiredSize;
                        canvasToCalculateOn.Children.Clear();
                    }

                    return returnSize.Value;
                }
                else if (UIElement.GetType() == typeof(List<object>))
                {
                    // A list's size is the largest width and the largest height among its items,
                    // not their sum, which fits items laid side by side in one row. Items nested
                    // in the list are measured through the two-argument overload, so they use
                    // cached sizes.
                    List<object> list = UIElement as List<object>;

                    Size returnSize = new Size(0,0);
                    for (int i = 0; i < list.Count; i++)
                    {
                        Size size = GetElementSize(list[i], canvasToCalculateOn);
                        if (size.Height > returnSize.Height)
                        {
                            returnSize.Height = size.Height;
                        }
                        if (size.Width > returnSize.Width)
                        {
                            returnSize.Width = size.Width;
                        }
                    }
                    return returnSize;
                }
                else if (UIElement.GetType() == typeof(Rectangle))
                {
                    // A separator adds height only. Its width is reported as 0, so it never widens
                    // a row.
                    Rectangle rectangle = UIElement as Rectangle;
                    return new Size(0, rectangle.Height);
                }
                else if (UIElement.GetType() == typeof(Image))
                {
                    // An image reports its own Width and Height properties, as CreateUIElement
                    // copied them from the ImageObject.
                    Image image = UIElement as Image;
                    return new Size(image.Width, image.Height);
                }
                else
                {
                    return new Size(0, 0);
                }
            }

            /// <summary>
            /// Returns true when the element's bottom edge would pass the printable bottom limit.
            /// </summary>
            private bool IsElementOutsidePage(double y, double height)
            {
                if (HorizontalAlignment == true)
                {
                    return y + height > HorizontalPageSizeY - HorizontalPageMaximumYOffset - UserYOffset;
                }
                else
                {
                    // With PageSizeY 1100, PageMaximumYOffset 80 and UserYOffset 20, the limit is
                    // 1000. An element at y 980 with height 25 ends at 1005 and is outside. A
                    // bottom exactly at 1000 is still inside.
                    return y + height > PageSizeY - PageMaximumYOffset - UserYOffset;
                }
            }

            /// <summary>
            /// Converts one model object into its WPF form and stores the model in Tag, which the
            /// sizing and placing methods read back. The element must not be null.
            /// </summary>
            public object CreateUIElement(object element)
            {
                if (element.GetType() == typeof(Text))
                {
                    Text textInfo = element as Text;
                    // The default height is set on the Text before its values are copied to the
                    // block.
                    PreviewDialogDefaultHeightManager.SetDefaultHeight(textInfo);
                    TextBlock textBlock = new TextBlock();
                    textBlock.Tag = textInfo;
                    textBlock.Background = null;
                    textBlock.Text = textInfo.Content;
                    textBlock.FontSize = textInfo.FontSize;
                    textBlock.Width = textInfo.Width;
                    textBlock.Foreground = textInfo.Foreground;
                    textBlock.FontFamily = new FontFamily(textInfo.FontName);
                    textBlock.TextDecorations = textInfo.TextDecoration;
                    textBlock.FontStyle = textInfo.FontStyle;
                    textBlock.FontWeight = textInfo.FontWeight;
                    textBlock.TextWrapping = textInfo.TextWrapping;
                    textBlock.HorizontalAlignment = textInfo.HorizontalAlignment;
                    textBlock.VerticalAlignment = textInfo.VerticalAlignment;
                    textBlock.TextAlignment = textInfo.TextAlignment;

                    // The "<bold>" marker is removed everywhere in the text and makes the whole
                    // block bold, not just part of it. For example, "<bold>Summa" becomes "Summa"
                    // in bold.
                    if (textBlock.Text.Contains("<bold>"))
                    {
                        textBlock.Text = textBlock.Text.Replace("<bold>", "");
                        textBlock.FontWeight = FontWeights.Bold;
                    }
                    // Text wider than the block's fixed Width is cut off with an ellipsis. The
                    // footer lines that are 262.5 wide show long user text this way.
                    textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                    return textBlock;
                }
                else if (element.GetType() == typeof(ImageObject))
                {
                    ImageObject imageInfo = element as ImageObject;
                    Image image = new Image();
                    image.Tag = imageInfo;
                    ImageSourceConverter sourceConverter = new ImageSourceConverter();
                    // The file name is turned into an image source by WPF's ImageSourceConverter.
                    // Height and Width come from the ImageObject rather than from the picture
                    // itself.
                    ImageSource imageSource = sourceConverter.ConvertFromString(imageInfo.FileName) as ImageSource;
                    image.Source = imageSource;
                    image.Height = imageInfo.Height;
                    image.Width = imageInfo.Width;
                    return image;
                }
                else if (element.GetType() == typeof(Column))
                {
                    // A Column becomes a list with one converted object per child. A child that is
                    // itself a Column stays nested as an inner list.
                    Column column = element as Column;
                    List <object> list = new List<object>();
                    for (int i = 0; i < column.Elements.Count; i++)
                    {
                        object obj = CreateUIElement(column.Elements[i]);
                        list.Add(obj);
                    }
                    return list;
                }
                else if (element.GetType() == typeof(Separator))
                {
                    Separator separator = element as Separator;
                    Rectangle rectangle = new Rectangle();
                    rectangle.Tag = separator;
                    rectangle.Height = separator.Height;
                    rectangle.Width = separator.Width;
                    rectangle.Fill = separator.Background;
                    return rectangle;
                }
                else if (element.GetType() == typeof(Carrier))
                {
                    // A Carrier flattens one level. When a child converts to a list, such as a
                    // Column, its items are spliced into this list, so the returned list holds its
                    // leaf elements side by side.
                    Carrier carrier = element as Carrier;
                    List<object> list = new List<object>();
                    for (int i = 0; i < carrier.Elements.Count; i++)
                    {
                        object obj = CreateUIElement(carrier.Elements[i]);
                        if (obj.GetType() == typeof(List<object>))
                        {
                            List<object> newList = obj as List<object>;
                            for (int j = 0; j < newList.Count; j++)
                            {
                                list.Add(newList[j]);
                            }
                        }
                        else
                        {
                            list.Add(obj);
                        }

                    }
                    return list;
                }
                else
                {
                    // Any other model type gives null. GetElementSize counts null as 0 by 0.
                    return null;
                }
            }
        }
    }
}
