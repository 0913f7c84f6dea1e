/*
 * Lays out a flat list of report items (dataList) onto fixed-size WPF pages and assembles them
 * into a FixedDocument for preview. CreateUI asks CreatePageContent for pages until Continue is
 * cleared; that call goes through CreateFixedPage, and CreateVisual fills one Canvas from the row
 * position kept in CurrentRow and CurrentCarrierRow, so each call resumes where the previous page
 * stopped. Once all pages exist, SetupStaticElements draws page numbers and header items on each
 * page, because only then is the page count known. Beforehand, the Add* helpers, SetIsSum and
 * SetupHeaderStyle fill dataList, Carriers and headerDataList. LoadingDlg shows progress, and its
 * Cancel flag is checked at every level; on cancel dataList is set to null and null is passed back
 * up the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WinSkattMainClass;
using CoreSharedResources.Dialogs;
using System.Windows.Media;
using WinSkattDialogs;
using Microsoft.Win32;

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
            /// Fills one page and returns it when the next item no longer fits, at a Pagebreak, or
            /// when the list is done. Continue is only ever set to false here, when the last item
            /// is placed or the list is empty, so callers must pass it in as true. Returns null
            /// when the user cancels.
            /// </summary>
            public Canvas CreateVisual(ref bool Continue)
            {
                Canvas mainCanvas = new Canvas();

                // The same orientation flag also decides which page height the Carrier fit test
                // uses further down.
                if (HorizontalAlignment == true)
                {
                    mainCanvas.Width = HorizontalPageSizeX;
                    mainCanvas.Height = HorizontalPageSizeY;
                }
                else
                {
                    mainCanvas.Width = PageSizeX;
                    mainCanvas.Height = PageSizeY;
                }

                mainCanvas.Background = Brushes.White;

                // The canvas reports mouse enter and leave to the owning dialog instance.
                mainCanvas.MouseLeave += instance.Canvas_MouseLeave;
                mainCanvas.MouseEnter += instance.Canvas_MouseEnter;

                // SKAPA METADATA-STRÄNG
                string tempTag = report;

                // Om det finns en defnierad lista med data att skicka med som metadata, 
                // lägg till dessa i tag med en trenngare
                if (printDialogUserData != null)
                {
                    // The tag is the report name, then "¤" and the list entries joined with no
                    // separator between them; report "R" with entries {"a","b"} gives "R¤ab". If
                    // the user data is not a List<string>, only "R¤" is stored.
                    tempTag += "¤";
                    List<string> tempList = printDialogUserData as List<string>;
                    if (tempList != null)
                    {
                        for (int i = 0; i < tempList.Count; i++)
                        {
                            tempTag += tempList[i];
                        }
                    }

                }
                mainCanvas.Tag = tempTag;

                // YPos is the next free y on the page, starting below the top margin and the
                // header area; each placed item moves it down by its height plus
                // ElementToNextElementYOffset.
                double YPos = PageYOffset + this.HeaderYOffsetOfElements;
                // Scratch canvas used only to measure items; it is never shown.
                Canvas prepCanvas = new Canvas();

                // CurrentRow is a field, so a page that returns early leaves it pointing at the
                // first item of the next page.
                while (CurrentRow < dataList.Count)
                {
                    // A synchronous invoke at Background priority waits until pending
                    // higher-priority dispatcher work has run, so the UI keeps updating during
                    // long layouts. Writing the window's own background back to it changes nothing
                    // visible.
                    WinSkattMain.Instance.MainWindow.Dispatcher.Invoke(DispatcherPriority.Background, new Action<object>((d) =>
                    {
                        WinSkattMain.Instance.MainWindow.SetValue(Control.BackgroundProperty, WinSkattMain.Instance.MainWindow.Background);
                    }), null);

                    //Hämta och rendra UI för rad
                    object obj = dataList[CurrentRow];
                    double tempHeight = 0;
                    object currentUIObject = null;

                    if (obj.GetType() == typeof(RestartRows))
                    {
                        // RestartRows draws nothing; it moves the write position back to the top
                        // of the content area of the same page, so the items that follow start
                        // again from there.
                        YPos = PageYOffset + this.HeaderYOffsetOfElements;
                    }
                    else if (obj.GetType() == typeof(Carrier)) //Specialare. Om Carrier, dela upp.
                    {
                        Carrier carrier = obj as Carrier;
                        // First pass over the Carrier's remaining elements, from CurrentCarrierRow
                        // on: it only adds up their heights into tempYPos and updates the loading
                        // text, without drawing.
                        double tempYPos = YPos;
                        for (int i = CurrentCarrierRow; i < carrier.Elements.Count; i++)
                        {
                            obj = carrier.Elements[i];
                            currentUIObject = CreateUIElement(obj);
                            tempHeight = GetElementSize(currentUIObject, prepCanvas).Height;

                            if (obj.GetType() == typeof(Newline))
                            {
                                Newline tempNewline = obj as Newline;
                                // A Newline counts with its own Height rather than a measured
                                // size.
                                tempYPos += ElementToNextElementYOffset + tempNewline.Height;
                            }
                            else
                            {
                                tempYPos += ElementToNextElementYOffset + tempHeight;
                            }

                            // TEST kolla om det finns tagg som säger att om dialogrutan visas ska texten i rutan sättas till ...
                            if (obj.GetType() == typeof(Column))
                            {
                                Column theColumn = obj as Column;
                                // UserData is split on '¤', and the token after "SetLoadingText"
                                // becomes the loading text; "x¤SetLoadingText¤Summing" shows
                                // "Summing". If no token equals "SetLoadingText" exactly, an empty
                                // text is set.
                                if ((theColumn.UserData != "") && theColumn.UserData.Contains("SetLoadingText"))
                                {
                                    string[] UserDataList = theColumn.UserData.Split('¤');
                                    string TextToShow = "";
                                    for (int j = 0; j < UserDataList.Length; j++)
                                    {
                                        if (UserDataList[j] == "SetLoadingText")
                                        {
                                            TextToShow = UserDataList[j + 1];
                                            break;
                                        }
                                    }
                                    LoadingDlg.SetText(TextToShow);
                                }
                            }
                            else if (obj.GetType() == typeof(Text))
                            {
                                Text theColumn = obj as Text;
                                if ((theColumn.UserData != "") && theColumn.UserData.Contains("SetLoadingText"))
                                {
                                    string[] UserDataList = theColumn.UserData.Split('¤');
                                    string TextToShow = "";
                                    for (int j = 0; j < UserDataList.Length; j++)
                                    {
                                        if (UserDataList[j] == "SetLoadingText")
                                        {
                                            TextToShow = UserDataList[j + 1];
                                            break;
                                        }
                                    }
                                    LoadingDlg.SetText(TextToShow);
                                }
                            }
                        }

                        // tempYPos - YPos is the height of the rest of the Carrier. If that is
                        // less than a page's content area and its end lies outside the page, the
                        // page ends before drawing, so the whole Carrier moves to the next page. A
                        // Carrier at least one page tall is split instead: it starts a new page
                        // only when it has not begun yet and the current page already holds
                        // content.
                        if (HorizontalAlignment == false)
                        {
                            if (!(tempYPos - YPos >= PageSizeY - PageYOffset * 2 - this.HeaderYOffsetOfElements))
                            {
                                if (IsElementOutsidePage(tempYPos, 0))
                                {
                                    return mainCanvas;
                                }
                            }
                            else if (this.CurrentCarrierRow == 0 && YPos != PageYOffset + this.HeaderYOffsetOfElements)
                            {
                                return mainCanvas;
                            }
                        }
                        else
                        {
                            if (!(tempYPos - YPos >= HorizontalPageSizeY - HorizontalPageYOffset * 2 - this.HeaderYOffsetOfElements))
                            {
                                if (IsElementOutsidePage(tempYPos, 0))
                                {
                                    return mainCanvas;
                                }
                            }
                            else if (this.CurrentCarrierRow == 0 && YPos != PageYOffset + this.HeaderYOffsetOfElements)
                            {
                                return mainCanvas;
                            }
                        }

                        // CurrentRow is reported as progress before drawing. On cancel the list is
                        // dropped, and each caller checks Cancel itself.
                        LoadingDlg.SetCurrentElement(CurrentRow);
                        if (LoadingDlg.Cancel)
                        {
                            dataList = null;
                            return null;
                        }

                        //Skapa UI för carrier
                        for (; CurrentCarrierRow < carrier.Elements.Count; CurrentCarrierRow++)
                        {
                            obj = carrier.Elements[CurrentCarrierRow];
                            currentUIObject = CreateUIElement(obj);
                            tempHeight = GetElementSize(currentUIObject, prepCanvas).Height;

                            // Continue is cleared only at the last element of the last row.
                            if (CurrentRow == dataList.Count - 1 && CurrentCarrierRow == carrier.Elements.Count - 1)
                            {
                                Continue = false;
                            }

                            // Items that produce no UI element are handled by type in the branches
                            // below.
                            if (currentUIObject != null)
                            {
                                AddElementToCanvas(currentUIObject, mainCanvas, YPos);
                                YPos += ElementToNextElementYOffset + tempHeight;
                            }
                            else if (obj.GetType() == typeof(Newline))
                            {
                                Newline tempNewline = obj as Newline;
                                YPos += ElementToNextElementYOffset + tempNewline.Height;
                            }
                            else if (obj.GetType() == typeof(Pagebreak))
                            {
                                // A Pagebreak inside a Carrier ends the page and moves on to the
                                // next row. The Carrier's elements after the break are not drawn,
                                // because CurrentCarrierRow is reset.
                                CurrentRow++;

                                if (CurrentRow == dataList.Count)
                                {
                                    Continue = false;
                                }

                                this.CurrentCarrierRow = 0;


                                return mainCanvas;
                            }

                            // The element has already been drawn, even if it crosses the page end.
                            // Advancing past it makes the next page start with the element after
                            // it.
                            if (IsElementOutsidePage(YPos, 0))
                            {
                                CurrentCarrierRow++;
                                return mainCanvas;
                            }

                        }
                        // Reset so that the next Carrier starts at its first element.
                        this.CurrentCarrierRow = 0;
                    }

                    else
                    {
                        currentUIObject = CreateUIElement(obj);
                        tempHeight = GetElementSize(currentUIObject, prepCanvas).Height;




                        // Items marked this way are drawn at the current YPos, but they neither
                        // cause a page break nor move YPos. SetIsSum uses this to lay thin lines
                        // over the row that follows.
                        bool ignoreHeightOnCalculations = false;
                        if (obj.GetType() == typeof(Text))
                            ignoreHeightOnCalculations = (obj as Text).IgnoreHeightOnCalculations;
                        else if (obj.GetType() == typeof(ImageObject))
                            ignoreHeightOnCalculations = (obj as ImageObject).IgnoreHeightOnCalculations;
                        else if (obj.GetType() == typeof(Column))
                            ignoreHeightOnCalculations = (obj as Column).IgnoreHeightOnCalculations;
                        else if (obj.GetType() == typeof(Separator))
                            ignoreHeightOnCalculations = (obj as Separator).IgnoreHeightOnCalculations;
                        if (!ignoreHeightOnCalculations)
                        {
                            // Returns before CurrentRow++. The element that does not fit is
                            // therefore the first one drawn on the next page. On a page that is
                            // still empty it is drawn anyway, so a too tall element cannot stall.
                            if (IsElementOutsidePage(YPos, tempHeight) && mainCanvas.Children.Count > 0)
                            {
                                return mainCanvas;
                            }
                        }


                        // Progress and the loading-text tag are handled only after the fit test,
                        // so an item pushed to the next page is reported when it is actually
                        // drawn.
                        LoadingDlg.SetCurrentElement(CurrentRow);

                        // TEST kolla om det finns tagg som säger att om dialogrutan visas ska texten i rutan sättas till ...
                        if (obj.GetType() == typeof(Column))
                        {
                            Column theColumn = obj as Column;
                            if ((theColumn.UserData != "") && theColumn.UserData.Contains("SetLoadingText"))
                            {
                                string[] UserDataList = theColumn.UserData.Split('¤');
                                string TextToShow = "";
                                for (int j = 0; j < UserDataList.Length; j++)
                                {
                                    if (UserDataList[j] == "SetLoadingText")
                                    {
                                        TextToShow = UserDataList[j + 1];
                                        break;
                                    }
                                }
                                LoadingDlg.SetText(TextToShow);
                            }
                        }
                        else if (obj.GetType() == typeof(Text))
                        {
                            Text theColumn = obj as Text;
                            if ((theColumn.UserData != "") && theColumn.UserData.Contains("SetLoadingText"))
                            {
                                string[] UserDataList = theColumn.UserData.Split('¤');
                                string TextToShow = "";
                                for (int j = 0; j < UserDataList.Length; j++)
                                {
                                    if (UserDataList[j] == "SetLoadingText")
                                    {
                                        TextToShow = UserDataList[j + 1];
                                        break;
                                    }
                                }
                                LoadingDlg.SetText(TextToShow);
                            }
                        }

                        if (LoadingDlg.Cancel)
                        {
                            dataList = null;
                            return null;
                        }


                        // This is only reached when the item will be drawn on this page, so
                        // clearing Continue here marks the true last item.
                        if (CurrentRow == dataList.Count - 1)
                        {
                            Continue = false;
                        }

                        if (currentUIObject != null)
                        {
                            AddElementToCanvas(currentUIObject, mainCanvas, YPos);
                            if (!ignoreHeightOnCalculations)
                                YPos += ElementToNextElementYOffset + tempHeight;
                        }
                        else if (obj.GetType() == typeof(Newline))
                        {
                            Newline tempNewline = obj as Newline;
                            if (!ignoreHeightOnCalculations)
                                YPos += ElementToNextElementYOffset + tempNewline.Height;
                        }
                        else if (obj.GetType() == typeof(Pagebreak))
                        {
                            // The Pagebreak consumes itself here, because the return skips the
                            // CurrentRow++ below.
                            CurrentRow++;

                            if (CurrentRow == dataList.Count)
                            {
                                Continue = false;
                            }

                            return mainCanvas;
                        }
                    }
                    // Moves on to the next item once it has been placed or has reset YPos.
                    CurrentRow++;
                }

                // With an empty list the loop never runs, so a single blank page is produced.
                if (dataList.Count == 0)
                {
                    Continue = false;
                }

                return mainCanvas;
            }

            /// <summary>
            /// Places the canvas at (0,0) on a FixedPage of the same size. The Cancel check comes
            /// first because CreateVisual returns null on cancel.
            /// </summary>
            FixedPage CreateFixedPage(ref bool Continue)
            {
                FixedPage fixedPage = new FixedPage();

                Canvas tempCanvas = CreateVisual(ref Continue);
                if (LoadingDlg.Cancel)
                {
                    dataList = null;
                    return null;
                }

                FixedPage.SetLeft(tempCanvas, 0);
                FixedPage.SetTop(tempCanvas, 0);

                fixedPage.Width = tempCanvas.Width;
                fixedPage.Height = tempCanvas.Height;

                fixedPage.Cursor = Cursors.Arrow;

                // An empty canvas from a non-empty list is dropped; for example, a Pagebreak that
                // is the first item on a page yields no content. CreateUI skips these null pages,
                // but an empty report still gets its blank page.
                if (tempCanvas.Children.Count == 0 && dataList.Count != 0)
                {
                    tempCanvas = null;
                    return null;
                }

                fixedPage.Children.Add(tempCanvas);
                tempCanvas = null;

                return fixedPage;
            }

            /// <summary>
            /// Wraps the FixedPage in a PageContent through IAddChild. It returns null both on
            /// cancel and for a dropped empty page; CreateUI tells the two apart by checking
            /// Cancel.
            /// </summary>
            PageContent CreatePageContent(ref bool Continue)
            {
                PageContent pageContent = new PageContent();

                FixedPage tempFixedPage = CreateFixedPage(ref Continue);
                if (LoadingDlg.Cancel)
                {
                    dataList = null;
                    return null;
                }

                if (tempFixedPage == null)
                {
                    tempFixedPage = null;
                    return null;
                }

                ((IAddChild)pageContent).AddChild(tempFixedPage);
                tempFixedPage = null;

                return pageContent;
            }

            /// <summary>
            /// Creates an empty document whose paginator page size matches the orientation that
            /// CreateVisual uses for its canvases.
            /// </summary>
            FixedDocument CreateFixedDocument()
            {
                FixedDocument fixedDocument = new FixedDocument();

                if (HorizontalAlignment == true)
                    fixedDocument.DocumentPaginator.PageSize = new Size(HorizontalPageSizeX, HorizontalPageSizeY);
                else
                    fixedDocument.DocumentPaginator.PageSize = new Size(PageSizeX, PageSizeY);

                return fixedDocument;
            }

            /// <summary>
            /// Builds every page, then adds them to the document and draws the per-page static
            /// items. Returns null on cancel.
            /// </summary>
            FixedDocument CreateUI()
            {
                FixedDocument fixedDocument = CreateFixedDocument();

                List<PageContent> pageContents = new List<PageContent>();

                // Pages are built until CreateVisual clears Continue. A null page is skipped, and
                // it ends the loop only when Continue is cleared. Rows keep advancing through the
                // resumable state, so the loop still progresses.
                while (true)
                {
                    // Reset for each page, because CreateVisual can only clear it.
                    bool Continue = true;

                    PageContent pageCont = CreatePageContent(ref Continue);

                    if (LoadingDlg.Cancel)
                    {
                        dataList = null;
                        return null;
                    }

                    if (pageCont == null)
                    {
                        pageCont = null;
                        if (!Continue)
                            break;
                        continue;
                    }

                    pageContents.Add(pageCont);

                    if (!Continue)
                        break;
                }

                // Pages are added only after the loop ends, so SetupStaticElements sees the final
                // count it needs for the total in the page numbers.
                for (int i = 0; i < pageContents.Count; i++)
                {
                    fixedDocument.Pages.Add(pageContents[i]);
                }
                pageContents.Clear();

                SetupStaticElements(fixedDocument);

                return fixedDocument;
            }

            /// <summary>
            /// Each page's first child must be the Canvas added by CreateFixedPage. The page number
            /// reads "current(total)", so page 2 of 5 shows "2(5)". Header items are created anew
            /// for every page, because a WPF element can have only one parent. All of these are
            /// passed a y of 0 rather than the running YPos.
            /// </summary>
            public void SetupStaticElements(FixedDocument fixedDocument)
            {
                for (int i = 0; i < fixedDocument.Pages.Count; i++)
                {
                    Canvas pageCanvas = fixedDocument.Pages[i].Child.Children[0] as Canvas;

                    //Page x distribution
                    if (usePageNumber)
                    {
                        TextBlock block = CreateUIElement(pageNumberInfo) as TextBlock;

                        block.Text = (i + 1) + "(" + fixedDocument.Pages.Count + ")";
                        AddElementToCanvas(block, pageCanvas, 0);
                    }

                    //Header
                    if (useHeader)
                    {
                        for (int j = 0; j < headerDataList.Count; j++)
                        {
                            AddElementToCanvas(CreateUIElement(headerDataList[j]), pageCanvas, 0);
                        }
                    }

                }
            }

            /// <summary>
            /// Opens the loading dialog with the item count as its total and builds the document
            /// into the fixedDocument field. On any exception the list is dropped and the dialog is
            /// force-closed. Only running out of memory shows a message, saying the report will be
            /// stopped.
            /// </summary>
            private void SetupUI()
            {
                LoadingDlg.Open(dataList.Count);
                try
                {
                    fixedDocument = CreateUI();
                }
                catch (Exception e)
                {
                    dataList = null;
                    //Om datorn inte har har för lite minne att generera kvittot.
                    if (e.GetType() == typeof(OutOfMemoryException))
                    {
                        CoreSharedResources.Dialogs.QuickMessage.Show("Minnet på datorn är slut! Rapporten kommer att avbrytas.");
                    }
                    LoadingDlg.ForceClose();
                }
            }

            /// <summary>
            /// Appends a single Text item straight to the main list.
            /// </summary>
            Text AddRow(string text)
            {
                Text tempText = new Text();
                tempText.Content = text;
                dataList.Add(tempText);

                return tempText;
            }

            /// <summary>
            /// Row whose columns are blanked where the header column is blank.
            /// </summary>
            Column AddRow(string text, params string[] columnTexts)
            {
                return AddRow(text, false, columnTexts);
            }

            /// <summary>
            /// Row with no extra text that keeps every column text, whatever the header holds.
            /// </summary>
            Column AddDefaultRow(params string[] columnTexts)
            {
                return AddRow("", true, columnTexts);
            }

            Column AddRow(string text, bool ignoreHeaderColumn, params string[] columnTexts)
            {
                return AddRow(text, ignoreHeaderColumn, null, columnTexts);
            }

            /// <summary>
            /// Builds a Column with one Text per column text, in order, then appends the optional
            /// text as the last element. A column whose header Text is empty gets its own Text
            /// cleared: with header {"Konto","","Belopp"}, the row {"1910","x","500"} becomes
            /// {"1910","","500"}. The row needs at least as many elements as the header column has.
            /// </summary>
            Column AddRow(string text, bool ignoreHeaderColumn, Carrier carrier, params string[] columnTexts)
            {
                Text tempText = null;
                Column tempColumn = new Column();

                //Kolumner
                if (columnTexts != null)
                {
                    foreach (string columnText in columnTexts)
                    {
                        tempText = new Text();
                        tempText.Content = columnText;
                        tempColumn.Elements.Add(tempText);
                    }
                }

                //Text
                if (text != "")
                {
                    tempText = new Text();
                    tempText.Content = text;
                    tempColumn.Elements.Add(tempText);
                }


                //Anpassa efter headerna
                if (!ignoreHeaderColumn)
                {
                    for (int i = 0; i < headerColumn.Elements.Count; i++)
                    {
                        if (headerColumn.Elements[i].GetType() == typeof(Text) && (headerColumn.Elements[i] as Text).Content == "" && tempColumn.Elements[i].GetType() == typeof(Text))
                        {
                            (tempColumn.Elements[i] as Text).Content = "";
                        }
                    }
                }


                // With a Carrier the row becomes part of that Carrier's block; otherwise it goes
                // onto the main list.
                if (carrier != null)
                    carrier.Elements.Add(tempColumn);
                else
                    dataList.Add(tempColumn);

                return tempColumn;
            }

            /// <summary>
            /// Same as the four-argument AddRow, but the column texts come as a List&lt;string&gt;.
            /// </summary>
            Column AddRowBoslutVer(string text, bool ignoreHeaderColumn, Carrier carrier, List<string> columnTexts)
            {
                Text tempText = null;
                Column tempColumn = new Column();

                //Kolumner
                if (columnTexts != null)
                {
                    foreach (string columnText in columnTexts)
                    {
                        tempText = new Text();
                        tempText.Content = columnText;
                        tempColumn.Elements.Add(tempText);
                    }
                }

                //Text
                if (text != "")
                {
                    tempText = new Text();
                    tempText.Content = text;
                    tempColumn.Elements.Add(tempText);
                }

                //Anpassa efter headerna
                if (!ignoreHeaderColumn)
                {
                    for (int i = 0; i < headerColumn.Elements.Count; i++)
                    {
                        if (headerColumn.Elements[i].GetType() == typeof(Text) && (headerColumn.Elements[i] as Text).Content == "" && tempColumn.Elements[i].GetType() == typeof(Text))
                        {
                            (tempColumn.Elements[i] as Text).Content = "";
                        }
                    }
                }

                if (carrier != null)
                    carrier.Elements.Add(tempColumn);
                else
                    dataList.Add(tempColumn);

                return tempColumn;
            }

            void SetIsSum(Column column, Carrier carrier = null)
            {
                for (int i = 0; i < column.Elements.Count; i++)
                {
                    object obj = column.Elements[i];
                    if (obj.GetType() == typeof(Text))
                    {
                        Text text = obj as Text;

                        double value;
                        if (text.Content != "" && double.TryParse(text.Content, out value))
                        {
                            Separator tempSep = new Separator();
                            tempSep.IgnoreHeightOnCalculations = true;
                            tempSep.PosX = text.PosX;
                            tempSep.Width = text.Width;
                            tempSep.Height = 0.5;
                            tempSep.Background = Brushes.Gray;

                            if (carrier != null)
                                carrier.Elements.Insert(carrier.Elements.Count - 1, tempSep);
                            else
                                dataList.Insert(dataList.Count - 1, tempSep);
                        }
                    }
                }
                if (carrier != null)
                    carrier.Elements.Insert(carrier.Elements.Count - 1, new Newline(3));
                else
                    dataList.Insert(dataList.Count - 1, new Newline(3));
            }

            /// <summary>
            /// Walks Text and Separator items, and recursively the insides of Columns and Carriers,
            /// to track the smallest and largest ForceSetPosY. Items with a null ForceSetPosY,
            /// items tagged "IgnoreForHeaderStyle" and other types are skipped. On equal maxima the
            /// first element found is kept.
            /// </summary>
            void SetupHeaderStyle_Recursive(object obj, ref double maximumY, ref double minimumY, ref object maximumYElement)
            {
                if (obj.GetType() == typeof(Text))
                {
                    Text tempText = obj as Text;
                    if (tempText.UserData.Contains("IgnoreForHeaderStyle"))
                        return;

                    if (tempText.ForceSetPosY != null && tempText.ForceSetPosY > maximumY)
                    {
                        maximumY = (double)tempText.ForceSetPosY;
                        maximumYElement = tempText;
                    }
                    if (tempText.ForceSetPosY != null && tempText.ForceSetPosY < minimumY)
                    {
                        minimumY = (double)tempText.ForceSetPosY;
                    }
                }
                else if (obj.GetType() == typeof(Separator))
                {
                    Separator tempSep = obj as Separator;
                    if (tempSep.UserData.Contains("IgnoreForHeaderStyle"))
                        return;

                    if (tempSep.ForceSetPosY != null && tempSep.ForceSetPosY > maximumY)
                    {
                        maximumY = (double)tempSep.ForceSetPosY;
                        maximumYElement = tempSep;
                    }
                    if (tempSep.ForceSetPosY != null && tempSep.ForceSetPosY < minimumY)
                    {
                        minimumY = (double)tempSep.ForceSetPosY;
                    }
                }
                else if (obj.GetType() == typeof(Column))
                {
                    Column tempColumn = obj as Column;
                    for (int i = 0; i < tempColumn.Elements.Count; i++)
                    {
                        SetupHeaderStyle_Recursive(tempColumn.Elements[i], ref maximumY, ref minimumY, ref maximumYElement);
                    }
                }
                else if (obj.GetType() == typeof(Carrier))
                {
                    Carrier tempColumn = obj as Carrier;
                    for (int i = 0; i < tempColumn.Elements.Count; i++)
                    {
                        SetupHeaderStyle_Recursive(tempColumn.Elements[i], ref maximumY, ref minimumY, ref maximumYElement);
                    }
                }
            }

            /// <summary>
            /// Draws a gray frame of four 0.5-thick lines around the header items. The top sits 3
            /// above the highest item, and the bottom sits 3 below the lowest item plus that item's
            /// height. The top and bottom lines are widened by 5 on each side of the Separator's
            /// default position and width. For example, minimum y 20, maximum y 60 and height 12
            /// give a top at 17, a bottom at 75 and sides 58.5 high.
            /// </summary>
            void SetupHeaderStyle()
            {
                double leftExtension = 5;
                double yOffset = 3;
                double maximumY = double.MinValue;
                double minimumY = Double.MaxValue;
                object maximumYElement = null;

                for (int i = 0; i < headerDataList.Count; i++)
                {
                    object tempHeaderObj = headerDataList[i];

                    SetupHeaderStyle_Recursive(tempHeaderObj, ref maximumY, ref minimumY, ref maximumYElement);
                }


                Separator tempSep3 = new Separator();
                tempSep3.IgnoreHeightOnCalculations = true;
                tempSep3.Width += leftExtension * 2;
                tempSep3.PosX -= leftExtension;
                tempSep3.Height = 0.5;
                tempSep3.Background = Brushes.Gray;
                tempSep3.ForceSetPosY = minimumY - yOffset;
                headerDataList.Add(tempSep3);

                Canvas prepCanvas = new Canvas();

                // The lowest item is measured so that the bottom line clears its whole height, not
                // just its top edge.
                double maxElementHeight = GetElementSize(CreateUIElement(maximumYElement), prepCanvas, true).Height;

                Separator tempSep1 = new Separator();
                tempSep1.IgnoreHeightOnCalculations = true;
                tempSep1.Width += leftExtension * 2;
                tempSep1.PosX -= leftExtension;
                tempSep1.Height = 0.5;
                tempSep1.Background = Brushes.Gray;
                tempSep1.ForceSetPosY = maximumY + maxElementHeight + yOffset;
                headerDataList.Add(tempSep1);

                Separator tempSep2 = new Separator();
                tempSep2.IgnoreHeightOnCalculations = true;
                tempSep2.Width = 0.5;
                tempSep2.PosX = tempSep3.PosX;
                // The side height spans top to bottom plus one line thickness, so the corners
                // close.
                tempSep2.Height = (double)tempSep1.ForceSetPosY - (double)tempSep3.ForceSetPosY + tempSep1.Height;
                tempSep2.Background = Brushes.Gray;
                tempSep2.ForceSetPosY = tempSep3.ForceSetPosY;
                headerDataList.Add(tempSep2);

                Separator tempSep4 = new Separator();
                tempSep4.IgnoreHeightOnCalculations = true;
                tempSep4.Width = 0.5;
                // The right side is moved in by one line thickness so that it stays within the top
                // line's width.
                tempSep4.PosX = tempSep3.PosX + tempSep3.Width - tempSep1.Height;
                tempSep4.Height = (double)tempSep1.ForceSetPosY - (double)tempSep3.ForceSetPosY + tempSep1.Height;
                tempSep4.Background = Brushes.Gray;
                tempSep4.ForceSetPosY = tempSep3.ForceSetPosY;
                headerDataList.Add(tempSep4);

            }

            //Add
            Carrier AddCarrier()
            {
                Carrier carrier = new Carrier();
                dataList.Add(carrier);
                return carrier;
            }

            /// <summary>
            /// Adds a Separator with its default settings to the main list.
            /// </summary>
            Separator AddSeparator()
            {
                Separator tempSep = new Separator();
                dataList.Add(tempSep);

                return tempSep;
            }

            Newline AddNewline(double height)
            {
                return AddNewline(height, null);
            }

            /// <summary>
            /// Adds a vertical gap of the given height; CreateVisual advances by it and draws
            /// nothing.
            /// </summary>
            Newline AddNewline(double height, Carrier carrier)
            {
                Newline tempNewline = new Newline(height);
                if (carrier != null)
                    carrier.Elements.Add(tempNewline);
                else
                    dataList.Add(tempNewline);

                return tempNewline;
            }

            /// <summary>
            /// Adds a marker at which CreateVisual ends the current page.
            /// </summary>
            Pagebreak AddPagebreak()
            {
                Pagebreak tempPagebreak = new Pagebreak();
                dataList.Add(tempPagebreak);

                return tempPagebreak;
            }


            /// <summary>
            /// Only for the report named "TEST_RAPPORT": sorts a List&lt;string[]&gt; by its fifth
            /// entry, using string.CompareTo, which depends on the culture. Other reports leave the
            /// list unchanged.
            /// </summary>
            void SortList(object listToSort, string param = "")
            {
                if (this.report == "TEST_RAPPORT")
                {
                    Comparison<string[]> mycomp = delegate(string[] obj0, string[] obj1)
                    {
                        string item0 = obj0[4];
                        string item1 = obj1[4];
                        return item0.CompareTo(item1);
                    };
                    (listToSort as List<string[]>).Sort(mycomp);
                }
            }
        }
    }
}
