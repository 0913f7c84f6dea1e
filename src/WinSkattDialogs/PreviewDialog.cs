/*
 * Builds a fixed-page preview of forms, shows it in a window with a thumbnail strip, search, zoom
 * and printing, or hands the document back without showing it. Initialize gathers extra per-form
 * data, asks WPFContent for the document, sorts it, and applies the SKV, pre-printed and
 * hidden-content passes. When the window is shown, BaseInitialize loads the viewer and builds one
 * blank thumbnail per page; each thumbnail is rendered the first time it becomes visible. Before
 * printing, InitializeFixedDocumentForPrint rebuilds documents that have landscape canvases,
 * turning each one a quarter turn onto a portrait page. The page override manager and the search
 * selector are shared by the event handlers and the setup code.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Xps;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CommonWinSkattFunctions;
using CorePrintEngine;
using CoreSharedResources.Dialogs;
using CoreSharedResources;
using CoreUtilities;
using CoreWarningManager;
using Control = System.Windows.Controls.Control;
using Rectangle = System.Windows.Shapes.Rectangle;
using Button = ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;
using TextBox = System.Windows.Controls.TextBox;

namespace WinSkattDialogs
{
    public partial class PreviewDialog 
    {
        #region Static Methods

        /// <summary>
        /// Reorders every page's canvas children top to bottom, then left to right, e.g. (top 10,
        /// left 50), (top 10, left 80), (top 20, left 0). Child order is also drawing order on a
        /// Canvas, so later elements now paint over earlier ones. The page's first FixedPage child
        /// must be a Canvas or the cast throws.
        /// </summary>
        public static void SortElementsInFixedDocument(FixedDocument fixedDocument)
        {
            for (int sheetIndex = 0; sheetIndex < fixedDocument.Pages.Count; sheetIndex++)
            {
                Canvas canvas = (Canvas)fixedDocument.Pages[sheetIndex].Child.Children[0];
                List<UIElement> elements = new List<UIElement>();

                for (int childIndex = 0; childIndex < canvas.Children.Count; childIndex++)
                {
                    UIElement uiElement = canvas.Children[childIndex];
                    elements.Add(uiElement);
                }

                // List.Sort is not stable, so elements at the same top and left may come out in
                // any order.
                elements.Sort((obj0, obj1) =>
                {
                    double UIElementLeft0 = Canvas.GetLeft(obj0);
                    double UIElementTop0 = Canvas.GetTop(obj0);

                    double UIElementLeft1 = Canvas.GetLeft(obj1);
                    double UIElementTop1 = Canvas.GetTop(obj1);

                    if (UIElementTop0 != UIElementTop1)
                        return UIElementTop0.CompareTo(UIElementTop1);

                    return UIElementLeft0.CompareTo(UIElementLeft1);
                });

                // The children are copied out first because the collection is rebuilt from the
                // sorted list.
                canvas.Children.Clear();

                for (int i = 0; i < elements.Count; i++)
                {
                    UIElement uiElement = elements[i];
                    canvas.Children.Add(uiElement);
                }

                elements.Clear();

                canvas.UpdateLayout();
            }
        }

        /// <summary>
        /// Exact double equality against the landscape dimensions, so a canvas that is off by any
        /// fraction counts as not horizontal.
        /// </summary>
        public static bool IsPageHorizontal(Canvas canvas)
        {
            return canvas.Width == DataInformation.HorizontalPageSizeX && canvas.Height == DataInformation.HorizontalPageSizeY;
        }

        /// <summary>
        /// An empty document gives false.
        /// </summary>
        public static bool HasFixedDocumentHorizontalPage(FixedDocument fixedDocument)
        {
            for (int index = 0; index < fixedDocument.Pages.Count; index++)
            {
                if (IsPageHorizontal((Canvas)fixedDocument.Pages[index].Child.Children[0]))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// An empty document gives true, since no page fails the test.
        /// </summary>
        public static bool HasFixedDocumentOnlyHorizontalPages(FixedDocument fixedDocument)
        {
            for (int index = 0; index < fixedDocument.Pages.Count; index++)
            {
                if (!IsPageHorizontal((Canvas)fixedDocument.Pages[index].Child.Children[0]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the same instance when no page is landscape; otherwise builds a new document of
        /// portrait-sized pages. With the default empty type no page is skipped; when type contains
        /// "Word", landscape pages are dropped.
        /// </summary>
        public static FixedDocument InitializeFixedDocumentForPrint(FixedDocument fixedDocument, string type = "")
        {
            if (!HasFixedDocumentHorizontalPage(fixedDocument))
                return fixedDocument;

            var newFixedDocument = new FixedDocument();
            // Every new page uses the portrait size, which is why landscape canvases are rotated
            // below instead of given wider pages.
            newFixedDocument.DocumentPaginator.PageSize = new Size(DataInformation.PageSizeX, DataInformation.PageSizeY);

            for (int index = 0; index < fixedDocument.Pages.Count; index++)
            {
                FixedPage fixedPage = fixedDocument.Pages[index].Child;
                Canvas canvas = (Canvas)fixedPage.Children[0];

                if (IsPageHorizontal(canvas) && type.Contains("Word"))
                    continue;

                PageContent pageContent = new PageContent();
                FixedPage newFixedPage = new FixedPage();

                // Worksheet canvases are copied as a whole, so the source document keeps showing
                // that page.
                if (canvas.Tag != null && canvas.Tag.ToString().Contains("Worksheet"))
                {
                    // Round-tripping through XAML gives a separate canvas tree; a visual can have
                    // only one parent, so the original canvas could not be added here.
                    Canvas canvasCopy = (Canvas)XamlReader.Parse(XamlWriter.Save(canvas));
                    newFixedPage.Children.Add(canvasCopy);
                    ((IAddChild)pageContent).AddChild(newFixedPage);
                    newFixedDocument.Pages.Add(pageContent);

                    continue;
                }

                // Non-worksheet canvases are rebuilt element by element onto a fresh white canvas
                // that keeps the source size and tag.
                Canvas newCanvas = new Canvas();
                newCanvas.Width = canvas.Width;
                newCanvas.Height = canvas.Height;
                newCanvas.Background = Brushes.White;
                newCanvas.Tag = canvas.Tag;
                FixedPage.SetLeft(newCanvas, 0.0);
                FixedPage.SetTop(newCanvas, 0.0);

                newFixedPage.Width = DataInformation.PageSizeX;
                newFixedPage.Height = DataInformation.PageSizeY;
                newFixedPage.Cursor = System.Windows.Input.Cursors.Arrow;
                newFixedPage.Children.Add(newCanvas);

                ((IAddChild)pageContent).AddChild(newFixedPage);
                newFixedDocument.Pages.Add(pageContent);

                // Only children whose exact type is TextBlock or Rectangle are carried over;
                // subclasses and any other element types are left out of the printed page.
                for (int childIndex = 0; childIndex < canvas.Children.Count; childIndex++)
                {
                    UIElement uiElement = canvas.Children[childIndex];

                    // Text, font and layout properties are copied one by one. Text is forced to
                    // end with an ellipsis when it overflows, and its background is dropped.
                    if (uiElement.GetType() == typeof(TextBlock))
                    {
                        TextBlock newTextBlock = new TextBlock();
                        TextBlock thisTextBlock = (TextBlock)uiElement;

                        newTextBlock.Tag = thisTextBlock.Tag;
                        newTextBlock.Background = null;
                        newTextBlock.Text = thisTextBlock.Text;
                        newTextBlock.FontSize = thisTextBlock.FontSize;
                        newTextBlock.Width = thisTextBlock.Width;
                        newTextBlock.Foreground = thisTextBlock.Foreground;
                        newTextBlock.FontFamily = thisTextBlock.FontFamily;
                        newTextBlock.TextDecorations = thisTextBlock.TextDecorations;
                        newTextBlock.FontStyle = thisTextBlock.FontStyle;
                        newTextBlock.FontWeight = thisTextBlock.FontWeight;
                        newTextBlock.TextWrapping = thisTextBlock.TextWrapping;
                        newTextBlock.HorizontalAlignment = thisTextBlock.HorizontalAlignment;
                        newTextBlock.VerticalAlignment = thisTextBlock.VerticalAlignment;
                        newTextBlock.TextAlignment = thisTextBlock.TextAlignment;
                        newTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;

                        // Only the source top is passed on, so placement within the line is left
                        // to AddElementToCanvas.
                        DataInformation.AddElementToCanvas(newTextBlock, newCanvas, Canvas.GetTop(uiElement));
                    }
                    else if (uiElement.GetType() == typeof(Rectangle))
                    {
                        Rectangle newRectangle = new Rectangle();
                        Rectangle thisRectangle = (Rectangle)uiElement;

                        newRectangle.Tag = thisRectangle.Tag;
                        newRectangle.Height = thisRectangle.Height;
                        newRectangle.Width = thisRectangle.Width;
                        newRectangle.Fill = thisRectangle.Fill;

                        DataInformation.AddElementToCanvas(newRectangle, newCanvas, Canvas.GetTop(uiElement));
                    }
                }

                // A 90-degree rotation about the top-left corner moves the content to x from
                // -Height to 0; the left margin of Height moves it back into view. For a canvas
                // 1000 wide and 700 high, the rotated content spans 700 wide and 1000 high from
                // the page origin.
                if (IsPageHorizontal(newCanvas))
                {
                    var rotateTransform = new RotateTransform(90);
                    TransformGroup transGroup = new TransformGroup();
                    transGroup.Children.Add(rotateTransform);
                    newCanvas.RenderTransform = transGroup;
                    newCanvas.Margin = new Thickness(newCanvas.Height, 0.0, 0.0, 0.0);
                }

                newCanvas.UpdateLayout();
            }

            return newFixedDocument;
        }

        #endregion

        #region Members
        /// <summary>
        /// Supplies the page names shown under the thumbnails; it is only initialized while the
        /// thumbnails are built.
        /// </summary>
        public PageOverrideManager pageOverrideManager = new PageOverrideManager();
        /// <summary>
        /// Holds the search state shared by the search box, the next and previous buttons and
        /// printing.
        /// </summary>
        public SearchSelector searchSelector = new SearchSelector();
        #endregion

        #region Constructor
        /// <summary>
        /// Default heights are loaded before InitializeComponent, so they are in place when the
        /// XAML elements are created.
        /// </summary>
        public PreviewDialog()
        {
            PreviewDialogDefaultHeightManager.LoadDefaultHeights();
            InitializeComponent();

            Icon = new BitmapImage(new Uri(@"pack://application:,,,/FenraRex.ico"));
        }
        #endregion

        #region Events

        /// <summary>
        /// Closes the loading dialog left open during setup, brings the window to the front and
        /// registers it with the dialog manager.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            LoadingDlg.ForceClose();
            Activate();
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Thumbnails are released first. The default heights are taken from the viewer before its
        /// document is detached at the end, and the window placement is saved to the registry.
        /// </summary>
        private void WindowClosed(object sender, EventArgs e)
        {
            ClearPageThumbnails();

            PreviewDialogDefaultHeightManager.GenerateDefaultHeights(DocumentViewer);

            Window thisWindow = this;
            GeneralDialogFunctions.UpdateWindowToRegistry(GeneralDialogFunctions.Registry.PREVIEWDLG, thisWindow);

            DocumentViewer.Document = null;
        }

        /// <summary>
        /// Runs a search with empty text and no viewer before printing. Each branch prints the
        /// print-ready copy from InitializeFixedDocumentForPrint, not the displayed document. Any
        /// exception is reported with a message box instead of being thrown.
        /// </summary>
        public void Print_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                searchSelector.Search("", null, null);

                PrintDialog printDialog = new PrintDialog();
                printDialog.UserPageRangeEnabled = true;

                if (printDialog.ShowDialog() == true)
                {
                    // A user page range wraps the paginator, so only the chosen pages reach the
                    // printer.
                    if (printDialog.PageRangeSelection == PageRangeSelection.UserPages)
                    {
                        DocumentPaginator paginator = new UserDocumentPaginator(
                            InitializeFixedDocumentForPrint((FixedDocument) DocumentViewer.Document).DocumentPaginator, printDialog.PageRange);

                        printDialog.PrintDocument(paginator, "Skriv ut");
                    }
                    else if (printDialog.PrintQueue.FullName.Contains("BL Information"))
                    {
                        // For a queue whose full name contains the given text, printing is passed
                        // to the main application's Print with the prepared document in a list,
                        // not sent through the dialog.
                        FixedDocument fixedDocument = (FixedDocument)DocumentViewer.Document;
                        var fixedDocLst = new List<FixedDocument>();
                        fixedDocLst.Add(InitializeFixedDocumentForPrint(fixedDocument));

                        WinSkattMainClass.WinSkattMain.Instance.Print(fixedDocLst, true);
                    }
                    else
                    {
                        DocumentPaginator paginator = InitializeFixedDocumentForPrint((FixedDocument)DocumentViewer.Document).DocumentPaginator;
                        printDialog.PrintDocument(paginator, "Skriv ut");
                    }
                }
            }
            catch (Exception)
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Fel i utskrift.", "Fel", QuickMessage.Type.OK, QuickMessage.Image.ExclamationMark);
            }
        }

        /// <summary>
        /// Clearing the box resets the search and disables next and previous; any text enables
        /// both. Searching itself waits for Enter or a button.
        /// </summary>
        public void SearchTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            ToolBar toolBar = (textBox.Parent as ToolBar);

            // The buttons are found by name in the toolbar that is the text box's parent, so both
            // must stay in that toolbar.
            Button nextButton = toolBar.FindName("PreviewDlgNext") as Button;
            Button previousButton = toolBar.FindName("PreviewDlgPrevious") as Button;

            if (textBox.Text == "")
            {
                searchSelector.Search("", null, null);
                nextButton.IsEnabled = false;
                previousButton.IsEnabled = false;
            }
            else
            {
                nextButton.IsEnabled = true;
                previousButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Only Enter starts a search, using the box text, the viewer and the thumbnail list.
        /// </summary>
        public void SearchTextKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                TextBox textBox = sender as TextBox;

                searchSelector.Search(
                    textBox.Text,
                    DocumentViewer,
                    ThumbnailListBox);
            }
        }

        public void SearchTextNext_Clicked(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = (((Button)sender).Parent as ToolBar);
            TextBox textBox = toolBar.FindName("PreviewDlgSearchTextBox") as TextBox;

            searchSelector.Search(
                    textBox.Text,
                    DocumentViewer,
                    ThumbnailListBox);
        }

        /// <summary>
        /// Differs from the next handler only in passing true as the last argument to Search.
        /// </summary>
        public void SearchTextPrevious_Clicked(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = (((Button)sender).Parent as ToolBar);
            TextBox textBox = toolBar.FindName("PreviewDlgSearchTextBox") as TextBox;

            searchSelector.Search(
                    textBox.Text,
                    DocumentViewer,
                    ThumbnailListBox,
                    true);
        }

        #endregion

        #region Private Methods

        #region Thumbnail

        /// <summary>
        /// Page numbers run from 1 to numOfPages, updating the loading text for each. The first
        /// thumbnail is then made current.
        /// </summary>
        private void SetupPageThumbnails(int numOfPages, string report)
        {
            for (int index = 1; index <= numOfPages; index++)
            {
                LoadingDlg.SetText("Skapar genväg till sida " + index + " av " + numOfPages);

                SetupPageThumbnail(index, report);
            }

            ThumbnailListBox.Items.MoveCurrentToPosition(0);
        }

        /// <summary>
        /// Draws one page into the bitmap its thumbnail already holds. The page's canvases are
        /// moved onto a temporary FixedPage for rendering, because an element can have only one
        /// parent and the original page is still attached to the document. They are moved back
        /// afterwards, in the same order.
        /// </summary>
        private void RenderPageThumbnail(int pageNumber)
        {
            FixedPage inputFixedPage = (FixedPage)((FixedDocument)DocumentViewer.Document).DocumentPaginator.GetPage(pageNumber - 1).Visual;
            FixedPage outputFixedPage = new FixedPage();
            outputFixedPage.Width = inputFixedPage.Width;
            outputFixedPage.Height = inputFixedPage.Height;

            while (inputFixedPage.Children.Count > 0)
            {
                var canvas = (Canvas)inputFixedPage.Children[0];
                inputFixedPage.Children.RemoveAt(0);
                outputFixedPage.Children.Add(canvas);
            }

            // Thumbnail items are in page order, so the item for page n is at index n - 1; the
            // bordered image is the last child of the panel.
            var thumbnailPanel = (System.Windows.Controls.StackPanel)ThumbnailListBox.Items[pageNumber - 1];
            var image = (Image)((Border)thumbnailPanel.Children[thumbnailPanel.Children.Count - 1]).Child;
            var renderedBitmap = (RenderTargetBitmap)image.Source;

            // Measuring and arranging the Viewbox at the bitmap's pixel size scales the page to
            // fill that bitmap before Render draws it.
            Size size = new Size(renderedBitmap.PixelWidth, renderedBitmap.PixelHeight);

            Viewbox viewBox = new Viewbox();
            viewBox.Child = outputFixedPage;

            viewBox.Measure(size);
            viewBox.Arrange(new Rect(0, 0, size.Width, size.Height));
            viewBox.UpdateLayout();

            renderedBitmap.Render(viewBox);

            viewBox.Child = null;
            viewBox = null;

            while (outputFixedPage.Children.Count > 0)
            {
                var canvas = (Canvas)outputFixedPage.Children[0];
                outputFixedPage.Children.RemoveAt(0);
                inputFixedPage.Children.Add(canvas);
            }
        }

        /// <summary>
        /// Adds a thumbnail whose bitmap is left blank; rendering waits until the border first
        /// becomes visible. The border's Tag holds the page number and an empty Uid marks it as not
        /// yet rendered.
        /// </summary>
        private void SetupPageThumbnail(int pageNumber, string report)
        {
            TextBlock pageNumberTextBlock = new TextBlock();
            pageNumberTextBlock.Text = "Sida " + pageNumber;
            pageNumberTextBlock.FontSize = 10;
            pageNumberTextBlock.HorizontalAlignment = HorizontalAlignment.Center;
            pageNumberTextBlock.Margin = new Thickness(0, 10, 0, 3);
            pageNumberTextBlock.Focusable = false;
            pageNumberTextBlock.IsHitTestVisible = false;

            // Names come from the override manager, so it must be initialized before this runs; an
            // empty name leaves only the page number.
            string pageName = pageOverrideManager.GetPageName(pageNumber - 1);
            if (pageName.Length != 0)
                pageNumberTextBlock.Text += ": " + pageName;

            FixedPage inputFixedPage = (FixedPage) ((FixedDocument) DocumentViewer.Document).DocumentPaginator.GetPage(pageNumber - 1).Visual;
            // The bitmap is 15% of the page size at 96 dpi, truncated, e.g. a page of 800 by 1000
            // gives 120 by 150 pixels.
            Size size = new Size(inputFixedPage.Width * 0.15, inputFixedPage.Height * 0.15);
            RenderTargetBitmap renderedBitmap = new RenderTargetBitmap(
                (int)size.Width,
                (int)size.Height,
                96,
                96,
                PixelFormats.Default);

            renderedBitmap.Clear();

            Image image = new Image();
            image.Source = renderedBitmap;
            image.Height = PageThumbnailHeight;

            Border border = new Border();
            border.BorderThickness = new Thickness(2);
            border.Height = PageThumbnailHeight;
            border.BorderBrush = Brushes.Black;
            border.Tag = pageNumber;
            border.IsVisibleChanged += Thumbnail_IsVisibleChanged;
            border.Uid = "";
            border.Child = image;

            System.Windows.Controls.StackPanel stackPanel = new System.Windows.Controls.StackPanel();
            stackPanel.VerticalAlignment = VerticalAlignment.Top;
            stackPanel.Orientation = Orientation.Vertical;
            stackPanel.Children.Add(pageNumberTextBlock);
            stackPanel.Children.Add(border);
            stackPanel.UpdateLayout();

            ThumbnailListBox.Items.Add(stackPanel);
        }

        /// <summary>
        /// Renders a thumbnail the first time its border becomes visible, then marks its Uid so
        /// later visibility changes do not draw it again.
        /// </summary>
        private void Thumbnail_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool isVisible = (bool)e.NewValue;
            if (isVisible)
            {
                Border border = sender as Border;
                if (border.Uid == "")
                {
                    int pageNumber = (int)border.Tag;
                    RenderPageThumbnail(pageNumber);
                    border.Uid = "Rendered";
                }
            }
        }

        /// <summary>
        /// Detaches the visibility handler, empties each bitmap and breaks the panel, border and
        /// image links before clearing the list. The border is assumed to be the second child of
        /// each panel, as SetupPageThumbnail adds it.
        /// </summary>
        private void ClearPageThumbnails()
        {
            for (int itemIndex = 0;
                itemIndex < ThumbnailListBox.Items.Count;
                itemIndex++)
            {
                var stackPanel = (System.Windows.Controls.StackPanel)ThumbnailListBox.Items[itemIndex];
                var border = (Border)stackPanel.Children[1];
                var image = (Image)border.Child;
                var renderedBitmap = (RenderTargetBitmap)image.Source;

                border.IsVisibleChanged -= Thumbnail_IsVisibleChanged;
                renderedBitmap.Clear();
                border.Child = null;
                stackPanel.Children.Clear();
                image.Source = null;

                stackPanel = null;
                border = null;
            }

            ThumbnailListBox.Items.Clear();
        }

        #endregion

        #region Etc
        /// <summary>
        /// Shows the document with no report name.
        /// </summary>
        private void BaseInitialize(FixedDocument fixedDocument)
        {
            BaseInitialize(fixedDocument, "");
        }

        /// <summary>
        /// Lays out every canvas, loads the document into the viewer and builds the thumbnails. The
        /// override manager is initialized before the thumbnails read page names from it and
        /// cleared right after, so it holds its data only during that step.
        /// </summary>
        private void BaseInitialize(FixedDocument fixedDocument, string report)
        {
            LoadingDlg.SetText("Förbereder visning");

            for (int pageIndex = 0; pageIndex < fixedDocument.Pages.Count; pageIndex++)
            {
                FixedPage fixedPage = fixedDocument.Pages[pageIndex].Child;

                for (int childIndex = 0; childIndex < fixedPage.Children.Count; childIndex++)
                {
                    Canvas canvas = (Canvas)fixedPage.Children[childIndex];
                    canvas.UpdateLayout();
                }
            }

            DocumentViewer.Document = fixedDocument;
            // Every call adds another value-changed handler to the viewer's vertical offset.
            var dpd = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(DocumentViewer.VerticalOffsetProperty, typeof(DocumentViewer));
            dpd.AddValueChanged(DocumentViewer, (d, e) => // There are no DocumentViewer ScrollChanged event, this is an way to catch it.
            {
                DocumentViewerVerticalOffsetChanged();
            });

            pageOverrideManager.Initialize(DocumentViewer);
            SetupPageThumbnails(fixedDocument.Pages.Count, report);
            pageOverrideManager.Clear();

            // Moves the loading progress to its last element, marking setup as done.
            LoadingDlg.SetCurrentElement(LoadingDlg.GetNumberOfElements());

            Window thisWindow = this;
            // Restores the window placement saved when the window was last closed.
            GeneralDialogFunctions.UpdateWindowFromRegistry(
                GeneralDialogFunctions.Registry.PREVIEWDLG, thisWindow, true);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                Close();
        }

        /// <summary>
        /// Slider values are zoom factors, e.g. 1.5 gives a viewer zoom of 150. Each change is
        /// written to the registry at once.
        /// </summary>
        public void PreviewDlgScaleSliderFormValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider slider = sender as Slider;

            if (DocumentViewer != null)
                DocumentViewer.Zoom = slider.Value * 100;

            string projectRegistry = @"Software\BL\BL Skatt\BL Skatt besk 2017\installningar";

            ModifyRegistry modifyRegistry = WinSkattMainClass.WinSkattMain.Instance.GetRegistry(projectRegistry);
            modifyRegistry.Write("PreviewDlgZoom", slider.Value);
        }

        /// <summary>
        /// Restores the saved zoom when one exists, then writes the current value back, so the key
        /// exists after the first run. The stored text is read with double.Parse.
        /// </summary>
        public void PreviewDlgScaleSliderInitialized(object sender, EventArgs e)
        {
            Slider slider = sender as Slider;

            string projectRegistry = @"Software\BL\BL Skatt\BL Skatt besk 2017\installningar";

            ModifyRegistry modifyRegistry = WinSkattMainClass.WinSkattMain.Instance.GetRegistry(projectRegistry);
            string valueObj = modifyRegistry.Read("PreviewDlgZoom");
            if (valueObj != null)
            {
                double value = double.Parse(valueObj);
                slider.Value = value;
            }

            modifyRegistry.Write("PreviewDlgZoom", slider.Value);
        }

        /// <summary>
        /// Hovering over a page canvas outlines its thumbnail in red; leaving resets all outlines
        /// to black.
        /// </summary>
        public void Canvas_MouseEnter(object sender, MouseEventArgs e)
        {
            Canvas canvas = sender as Canvas;
            SetThumbnailTarget(canvas);
        }

        public void Canvas_MouseLeave(object sender, MouseEventArgs e)
        {
            SetThumbnailTarget(null);
        }

        /// <summary>
        /// Finds the 1-based page whose first child is this exact canvas, by reference. Throws
        /// NotSupportedException when no document is loaded or the canvas is not in it.
        /// </summary>
        public int GetCanvasPageNumber(Canvas canvas)
        {
            if (DocumentViewer != null && DocumentViewer.Document != null)
            {
                var fixedDocument = DocumentViewer.Document as FixedDocument;

                for (int fixedDocumentIndex = 0;
                    fixedDocumentIndex < fixedDocument.Pages.Count;
                    fixedDocumentIndex++)
                {
                    if ((Canvas)fixedDocument.Pages[fixedDocumentIndex].Child.Children[0] == canvas)
                        return fixedDocumentIndex + 1;
                }
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Walks Column and Carrier elements recursively and collects every Text into textList.
        /// Types are matched exactly, so subclasses and any other types add nothing.
        /// </summary>
        public static void GetTexts(object obj, ref List<Text> textList)
        {
            if (obj.GetType() == typeof(Text))
            {
                var text = obj as Text;
                textList.Add(text);
            }
            else if (obj.GetType() == typeof(Column))
            {
                var column = obj as Column;

                for (int elementIndex = 0; elementIndex < column.Elements.Count; elementIndex++)
                    GetTexts(column.Elements[elementIndex], ref textList);
            }
            else if (obj.GetType() == typeof(Carrier))
            {
                var carrier = obj as Carrier;

                for (int elementIndex = 0; elementIndex < carrier.Elements.Count; elementIndex++)
                    GetTexts(carrier.Elements[elementIndex], ref textList);
            }
        }

        /// <summary>
        /// Outlines in red the thumbnail whose Tag matches the canvas's page, and all others in
        /// black; a null canvas resets all of them. The page lookup runs once per thumbnail and
        /// throws for a canvas not in the document.
        /// </summary>
        public void SetThumbnailTarget(Canvas canvas)
        {
            if (ThumbnailListBox != null)
            {
                for (int itemIndex = 0; itemIndex < ThumbnailListBox.Items.Count; itemIndex++)
                {
                    var thumbnailPanel = ThumbnailListBox.Items[itemIndex] as System.Windows.Controls.StackPanel;
                    var thumbnailBorder = thumbnailPanel.Children[thumbnailPanel.Children.Count - 1] as Border;

                    if (canvas != null && int.Parse(thumbnailBorder.Tag.ToString()) == GetCanvasPageNumber(canvas))
                        thumbnailBorder.BorderBrush = Brushes.Red;
                    else
                        thumbnailBorder.BorderBrush = Brushes.Black;
                }
            }
        }

        /// <summary>
        /// SelectedIndex is 0-based and GoToPage is 1-based, hence the + 1.
        /// </summary>
        public void ThumbnailListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            DocumentViewer.GoToPage(listBox.SelectedIndex + 1);
        }

        private void DocumentViewerVerticalOffsetChanged()
        {
            double documentViewerHeight = DocumentViewer.ExtentHeight;
        }

        #endregion

        #endregion

        #region Public Methods
        /// <summary>
        /// Builds the document in a window that is never shown; getDocument is true, so the viewer
        /// and thumbnails are not set up. The loading dialog is closed here unless the caller asked
        /// to skip it.
        /// </summary>
        public static FixedDocument GetFixedDocument(List<CoreFormModel.Form> forms, bool SKV, bool IsFörtryckt, bool skipLoadingDlg = false)
        {
            var preview = new PreviewDialog();
            FixedDocument fixedDocument = preview.Initialize(forms, true, SKV, IsFörtryckt, skipLoadingDlg);

            if (!skipLoadingDlg)
                LoadingDlg.ForceClose();

            return fixedDocument;
        }

        /// <summary>
        /// Skapar volym i förhandsgranskning. En del av forms.
        /// </summary>
        public static FixedDocument GetFixedDocument(List<CoreFormModel.Page> pages, long multNo, bool SKV, bool IsFörtryckt, bool skipLoadingDlg = false)
        {
            // Passes the pages and multNo to the page-based Initialize overload, also with
            // getDocument true, and closes the loading dialog unless it is skipped.
            var preview = new PreviewDialog();
            FixedDocument fixedDocument = preview.Initialize(pages, multNo, true, SKV, IsFörtryckt, skipLoadingDlg);
            
            if (!skipLoadingDlg)
                LoadingDlg.ForceClose();

            return fixedDocument;
        }

        /// <summary>
        /// Builds the document with no SKV or pre-printed pass and shows the window with the
        /// loading dialog enabled.
        /// </summary>
        public static void Show(List<CoreFormModel.Form> forms)
        {
            var preview = new PreviewDialog();
            preview.Initialize(forms, false, false, false, false);
            preview.Show();
        }
        #endregion

        #region Initialize

        /// <summary>
        /// The wait cursor and BaseInitialize apply only when the document is to be shown
        /// (getDocument false); otherwise the built document is just returned.
        /// </summary>
        private FixedDocument Initialize(List<CoreFormModel.Form> forms, bool getDocument, bool SKV, bool IsFörtryckt, bool skipLoadingDlg)
        {
            if (!getDocument)
                Mouse.SetCursor(Cursors.Wait);

            string StartYearBJA = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).StartYearBJA;
            string StartYearBR = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).StartYearBR;

            List<string> additionalInformationList = null;

            #region Create Additional Information

            // Each form is loaded through a template worksheet and summed before the document is
            // built.
            for (int formIndex = 0; formIndex < forms.Count; formIndex++)
            {
                WinSkattFormWorksheet winSkattWorksheetForm = (WinSkattFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.CreateTemplateForm(forms[formIndex].GetFirstPageNo(), forms[formIndex].MultNo);
                winSkattWorksheetForm.FarPreProcessForm();
                winSkattWorksheetForm.FarSumAll();

                // Forms 630 and 586 get an entry only when their start year is set. Each entry is
                // form number, mult number, start year minus 1995 and page count joined by "¤",
                // e.g. StartYearBJA "2010" on form 630, mult 2 with 3 pages gives "630¤2¤15¤3".
                // The list stays null when no form matches.
                if (forms[formIndex].FormNo == 630 && StartYearBJA != "")
                {
                    if (additionalInformationList == null)
                        additionalInformationList = new List<string>();

                    int startYear = int.Parse(StartYearBJA) - 1995;
                    additionalInformationList.Add(forms[formIndex].FormNo + "¤" + forms[formIndex].MultNo + "¤" + startYear + "¤" + forms[formIndex].NoOfPages);
                }
                else if ((forms[formIndex].FormNo == 586) && StartYearBR != "")
                {
                    if (additionalInformationList == null)
                        additionalInformationList = new List<string>();

                    int startYear = int.Parse(StartYearBR) - 1995;
                    additionalInformationList.Add(forms[formIndex].FormNo + "¤" + forms[formIndex].MultNo + "¤" + startYear + "¤" + forms[formIndex].NoOfPages);
                }
            }

            #endregion

            if (!skipLoadingDlg)
                LoadingDlg.Open(forms.Count);

            var teckenSnittVariables = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetTeckenSnittVariables();
            var footNoteVariables = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetFootNoteVariables();

            // The logo is used only when the foljebrev flag is set; otherwise an empty path is
            // passed.
            var logoPath = footNoteVariables.logoPath;
            if (!footNoteVariables.foljebrev) logoPath = "";

            // Both the SKV and the pre-printed layouts build the document in print mode.
            var isPrint = false;
            if (SKV || IsFörtryckt)
            {
                isPrint = true;
            }         
            FixedDocument fixedDocument = WPFContent.CreateDocumentWithPages(
                WinSkattMainClass.WinSkattMain.Instance.FormModel, WinSkattMainClass.WinSkattMain.Instance.MainWindow, forms,
                WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetColorFormat(),
                false, Visibility.Visible, false, skipLoadingDlg, isPrint,
                teckenSnittVariables.isFetStil, teckenSnittVariables.isKursiv, teckenSnittVariables.textSize, logoPath, additionalInformationList);

            // The document is sorted before the SKV, pre-printed and hidden-content passes run on
            // it.
            fixedDocument = WinSkattMainClass.WinSkattMain.Instance.GetSortedFixedDocument(fixedDocument);

            if (!skipLoadingDlg)
            {
                if (LoadingDlg.IsOpen())
                    LoadingDlg.ForceClose();
            }

            if (SKV)
                SetupAsSKV(fixedDocument);

            if (IsFörtryckt)
                SetupAsFörtryckt(fixedDocument);

            RemoveHiddenContent(fixedDocument);

            // Only a document that is to be shown is loaded into the viewer, with thumbnails and
            // saved window placement.
            if (!getDocument)
                BaseInitialize(fixedDocument);
            

            if (!getDocument)
                Mouse.SetCursor(Cursors.Arrow);

            return fixedDocument;
        }

        #endregion
    }
}
