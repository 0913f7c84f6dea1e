/*
 * Converts each page of a WPF FixedDocument into an Excel worksheet through OfficeOpenXml or into
 * a Word document through Word interop. It reads the position, measured size, text and font of the
 * TextBlock, TextBox, RichTextBox and Image children on each page's canvas. Column widths come
 * either from a layout saved per form and page or from grouping the left edges of text elements;
 * rows come from a saved layout or from vertical gaps between elements. For each page, the
 * exporters first get the columns, then measure the elements, then compute the real canvas size,
 * and only then place content. A toggle lets the user draw red column and row markers on the
 * active form; their positions are saved to a text file and read back as widths.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace WinSkattExcelExport
{
    /// <summary>
    /// Shared single instance reached through Instance. It holds the saved-layout manager, which
    /// loads from disk when the instance is built, and the on/off state of the marker overlay.
    /// </summary>
    public class WinSkattExcelExport
    {
        //Singleton Skapar bara 1 instans
        private static WinSkattExcelExport instance = null;

        public static WinSkattExcelExport Instance
        {
            // Lazily creates the instance on first access. Building it runs the field
            // initializers, so the WorksheetInfoManager constructor reads the layout file during
            // that first call.
            get { if (instance == null) { instance = new WinSkattExcelExport(); } return instance; }
        }

        /// <summary>
        /// Margin in canvas units for pages that are neither reports nor worksheets. It is
        /// subtracted from candidate column lefts and twice from the canvas width, so an 800-wide
        /// canvas gives a usable width of 800 - 75 - 75 = 650.
        /// </summary>
        double DefaultPageXOffset = 75.0;

        /// <summary>
        /// Subtracted twice in GetRealCanvasDimensions, once for the top margin and once for the
        /// bottom margin, before the height is compared with the span of the content.
        /// </summary>
        double DefaultPageYOffset = 75.0;

        /// <summary>
        /// Layout store of saved column lefts and row tops per form and page number.
        /// GetLogicalColumnsOfPage and GetSavedRows read it during export, and
        /// ToggleWorksheetDebugInfo rewrites it when the overlay is switched off.
        /// </summary>
        WorksheetInfoManager WorksheetInfo_Manager = new WorksheetInfoManager();

        /// <summary>
        /// True while marker rectangles are shown and the click handlers are attached to the active
        /// canvas.
        /// </summary>
        private bool WorksheetDebugInfoEnabled = false;

        /// <summary>
        /// Switching on reloads the saved layout, attaches both click handlers and draws markers
        /// for the active form and page. Switching off detaches the handlers, collects the markers
        /// and writes their positions into the matching form and page entry, creating entries that
        /// are missing. It then removes the markers from the canvas and saves and reloads the file.
        /// </summary>
        public void ToggleWorksheetDebugInfo()
        {
            // Forms whose series is not 1 are ignored completely, and the flag is not flipped for
            // them.
            if (CoreInfo.ApplicationInfo.FormInfo.GetSerie(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo) != 1)
            {
                return;
            }

            WorksheetDebugInfoEnabled = !WorksheetDebugInfoEnabled;

            Canvas Canvas = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas;

            if (WorksheetDebugInfoEnabled == true)
            {
                // Reloading makes the markers drawn below match the file on disk, because Load
                // clears the in-memory lists first.
                WorksheetInfo_Manager.Load();

                // Both handlers receive every left click on the canvas. AddColumn returns when
                // Ctrl is held and AddRow returns when it is not, so a plain click adds a vertical
                // line and a Ctrl+click adds a horizontal line.
                Canvas.MouseLeftButtonDown += AddColumn;
                Canvas.MouseLeftButtonDown += AddRow;

                for (int i = 0; i < WorksheetInfo_Manager.WorksheetInfoObjects.Count; ++i)
                {
                    for (int j = 0; j < WorksheetInfo_Manager.WorksheetInfoObjects[i].pages.Count; ++j)
                    {
                        if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == WorksheetInfo_Manager.WorksheetInfoObjects[i].formNo && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo == WorksheetInfo_Manager.WorksheetInfoObjects[i].pages[j].pageNo)
                        {
                            for (int m = 0; m < WorksheetInfo_Manager.WorksheetInfoObjects[i].pages[j].columns.Count; ++m)
                            {
                                // Passing the saved position as a double sender tells AddColumn to
                                // use it instead of a mouse position; the null event args are not
                                // read on that path.
                                AddColumn(WorksheetInfo_Manager.WorksheetInfoObjects[i].pages[j].columns[m], null);
                            }

                            for (int n = 0; n < WorksheetInfo_Manager.WorksheetInfoObjects[i].pages[j].rows.Count; ++n)
                            {
                                AddRow(WorksheetInfo_Manager.WorksheetInfoObjects[i].pages[j].rows[n], null);
                            }
                        }
                    }
                }
            }
            else
            {
                Canvas.MouseLeftButtonDown -= AddColumn;
                Canvas.MouseLeftButtonDown -= AddRow;

                List<Rectangle> columsList = new List<Rectangle>();

                for (int i = 0; i < Canvas.Children.Count; ++i)
                {
                    if (Canvas.Children[i].GetType() == typeof(Rectangle))
                    {
                        Rectangle tmp = Canvas.Children[i] as Rectangle;

                        if (tmp.Uid == "WorksheetExcelInfoColumn")
                        {
                            columsList.Add(tmp);
                        }
                    }
                }

                // Sorting by left keeps the saved offsets ascending. GetColumns turns offsets into
                // widths by subtracting neighbours, so unsorted offsets would give negative
                // widths.
                columsList.Sort(delegate (Rectangle obj0, Rectangle obj1)
               {
                   return Canvas.GetLeft(obj0).CompareTo(Canvas.GetLeft(obj1));
               });

                List<Rectangle> rowList = new List<Rectangle>();

                for (int i = 0; i < Canvas.Children.Count; ++i)
                {
                    if (Canvas.Children[i].GetType() == typeof(Rectangle))
                    {
                        Rectangle tmp = Canvas.Children[i] as Rectangle;

                        if (tmp.Uid == "WorksheetExcelInfoRow")
                        {
                            rowList.Add(tmp);
                        }
                    }
                }

                // Rows are sorted by top for the same reason, because GetRows also subtracts
                // neighbours.
                rowList.Sort(delegate (Rectangle obj0, Rectangle obj1)
               {
                   return Canvas.GetTop(obj0).CompareTo(Canvas.GetTop(obj1));
               });


                // Set to true when any entry for the active form exists. If it stays false, a new
                // form entry is created below.
                bool kl = false;
                for (int i = 0; i < WorksheetInfo_Manager.WorksheetInfoObjects.Count; ++i)
                {
                    if (WorksheetInfo_Manager.WorksheetInfoObjects[i].formNo == WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo)
                    {
                        bool found = false;
                        for (int j = 0; j < WorksheetInfo_Manager.WorksheetInfoObjects[i].pages.Count; ++j)
                        {
                            if (WorksheetInfo_Manager.WorksheetInfoObjects[i].pages[j].pageNo == WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo)
                            {
                                // The page's offsets are replaced, not merged. If the user removed
                                // every marker, the page ends up empty and Save drops it.
                                WorksheetInfo_Manager.WorksheetInfoObjects[i].pages[j].columns.Clear();

                                for (int m = 0; m < columsList.Count; ++m)
                                {
                                    double left = Canvas.GetLeft(columsList[m]);
                                    WorksheetInfo_Manager.WorksheetInfoObjects[i].pages[j].columns.Add(left);
                                }

                                WorksheetInfo_Manager.WorksheetInfoObjects[i].pages[j].rows.Clear();
                                for (int n = 0; n < rowList.Count; ++n)
                                {
                                    double top = Canvas.GetTop(rowList[n]);
                                    WorksheetInfo_Manager.WorksheetInfoObjects[i].pages[j].rows.Add(top);
                                }

                                found = true;
                            }
                        }

                        // The form has an entry but not for this page number, so a new page is
                        // appended to it.
                        if (found == false)
                        {
                            WorksheetInfoManager.WorksheetInfo.InfoPage newPage = new WorksheetInfoManager.WorksheetInfo.InfoPage();
                            newPage.pageNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo;
                            WorksheetInfo_Manager.WorksheetInfoObjects[i].pages.Add(newPage);

                            for (int m = 0; m < columsList.Count; ++m)
                            {
                                double left = Canvas.GetLeft(columsList[m]);
                                newPage.columns.Add(left);
                            }

                            for (int n = 0; n < rowList.Count; ++n)
                            {
                                double top = Canvas.GetTop(rowList[n]);
                                newPage.rows.Add(top);
                            }
                        }

                        kl = true;
                    }
                }

                // No entry exists for the active form yet, so one is created with a single page
                // holding the marker positions.
                if (kl == false)
                {
                    WorksheetInfoManager.WorksheetInfo newInfopage = new WorksheetInfoManager.WorksheetInfo();
                    newInfopage.formNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo;
                    WorksheetInfo_Manager.WorksheetInfoObjects.Add(newInfopage);

                    WorksheetInfoManager.WorksheetInfo.InfoPage newPage = new WorksheetInfoManager.WorksheetInfo.InfoPage();
                    newPage.pageNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo;
                    newInfopage.pages.Add(newPage);

                    for (int m = 0; m < columsList.Count; ++m)
                    {
                        double left = Canvas.GetLeft(columsList[m]);
                        newPage.columns.Add(left);
                    }

                    for (int n = 0; n < rowList.Count; ++n)
                    {
                        double top = Canvas.GetTop(rowList[n]);
                        newPage.rows.Add(top);
                    }
                }

                // Removes every rectangle whose Uid contains the marker prefix, which covers both
                // columns and rows. The decrement after RemoveAt re-examines the child that
                // shifted into the freed index, so no marker is skipped.
                for (int newIndex = 0; newIndex < Canvas.Children.Count; ++newIndex)
                {
                    if (Canvas.Children[newIndex].GetType() == typeof(Rectangle) && (Canvas.Children[newIndex] as Rectangle).Uid.Contains("WorksheetExcelInfo") == true)
                    {
                        Canvas.Children.RemoveAt(newIndex--);
                    }
                }

                // Save first prunes pages that have no columns and no rows, and forms left with no
                // pages. Load then rereads the file, so the in-memory layout matches what was
                // written.
                WorksheetInfo_Manager.Save();
                WorksheetInfo_Manager.Load();
            }
        }

        /// <summary>
        /// Draws a 2-unit-wide red vertical line the full canvas height. It is placed at the double
        /// passed as sender, or at the click's X position when called from a mouse event. Clicking
        /// the line later removes it through RemoveColumn.
        /// </summary>
        public void AddColumn(object sender, MouseButtonEventArgs e)
        {
            // A double sender means a saved position is being restored, so the Ctrl check is
            // skipped. For a real click, Ctrl belongs to AddRow.
            if (sender.GetType() != typeof(double))
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) == true || Keyboard.IsKeyDown(Key.RightCtrl) == true) { return; }
            }

            Canvas Canvas = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas;

            Rectangle rec = new Rectangle();
            rec.Fill = Brushes.Red;
            rec.Width = 2;
            rec.Height = Canvas.Height;
            // A Z-index of 100 keeps the marker above the form content so it can be seen and
            // clicked.
            rec.SetValue(Panel.ZIndexProperty, 100);
            rec.Uid = "WorksheetExcelInfoColumn";
            // The -1 left margin centers the 2-wide line on the position. Canvas.GetLeft still
            // returns the unshifted value, which is what gets saved.
            rec.Margin = new Thickness(-1, 0, 0, 0);

            Canvas.Children.Add(rec);

            if (sender.GetType() == typeof(double))
            {
                Canvas.SetLeft(rec, (double)sender);
            }
            else
            {
                Canvas.SetLeft(rec, e.GetPosition(Canvas).X);
            }

            Canvas.SetTop(rec, 0);

            // RemoveColumn marks the click as handled, so clicking a marker deletes it instead of
            // letting the click bubble to the canvas and add a new line.
            rec.MouseLeftButtonDown += RemoveColumn;
        }

        /// <summary>
        /// Mirror of AddColumn for horizontal lines. It runs only for Ctrl+click or a restored
        /// double position and uses the Y position and a -1 top margin.
        /// </summary>
        public void AddRow(object sender, MouseButtonEventArgs e)
        {
            if (sender.GetType() != typeof(double))
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) == false && Keyboard.IsKeyDown(Key.RightCtrl) == false) { return; }
            }

            Canvas Canvas = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas;

            Rectangle rec = new Rectangle();
            rec.Fill = Brushes.Red;
            rec.Width = Canvas.Width;
            rec.Height = 2;
            rec.SetValue(Panel.ZIndexProperty, 100);
            rec.Uid = "WorksheetExcelInfoRow";
            rec.Margin = new Thickness(0, -1, 0, 0);

            Canvas.Children.Add(rec);

            if (sender.GetType() == typeof(double))
            {
                Canvas.SetTop(rec, (double)sender);
            }
            else
            {
                Canvas.SetTop(rec, e.GetPosition(Canvas).Y);
            }

            Canvas.SetLeft(rec, 0);

            rec.MouseLeftButtonDown += RemoveRow;
        }

        /// <summary>
        /// Detaches its own handler and removes the clicked marker. Setting Handled stops the click
        /// from reaching the canvas handlers that would draw a replacement.
        /// </summary>
        public void RemoveColumn(object sender, MouseButtonEventArgs e)
        {
            Rectangle rec = sender as Rectangle;
            Canvas Canvas = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas;

            rec.MouseLeftButtonDown -= RemoveColumn;
            Canvas.Children.Remove(rec);
            e.Handled = true;
        }

        public void RemoveRow(object sender, MouseButtonEventArgs e)
        {
            Rectangle rec = sender as Rectangle;
            Canvas Canvas = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas;

            rec.MouseLeftButtonDown -= RemoveRow;
            Canvas.Children.Remove(rec);
            e.Handled = true;
        }

        /// <summary>
        /// Returns a 1-based column by adding up widths until the running sum exceeds the left
        /// edge. Non-worksheet pages, reports included, compare left minus 75 instead. Example:
        /// widths [100, 200, 150] and left 250 on such a page give 175; the sums are 100 (no) and
        /// 300 (yes), so the result is 2. A left beyond every boundary returns the column count,
        /// and an empty list returns 0.
        /// </summary>
        private int GetColumnOfLeft(string pageType, ref List<double> columns, double left, double width)
        {
            if (pageType.Contains("Worksheet") == false)
            {
                double count = 0.0;

                for (int i = 0; i < columns.Count; ++i)
                {
                    count += columns[i];

                    if (left - DefaultPageXOffset < count) //column
                    {
                        return i + 1;
                    }
                }
            }
            else
            {
                double count = 0.0;
                for (int i = 0; i < columns.Count; ++i)
                {
                    count += columns[i];
                    if (left < count)
                    {
                        return i + 1;
                    }
                }
            }

            return columns.Count;
        }

        /// <summary>
        /// Returns the width at a zero-based index, or 0 when the index is past the end of the
        /// list.
        /// </summary>
        private double GetColumnWidth(ref List<double> columns, int column)
        {
            double namnWidth = 0.0;

            if (columns.Count > column)
            {
                namnWidth = columns[column];
            }

            return namnWidth;
        }

        /// <summary>
        /// Produces the page's column widths in canvas units. A worksheet page with a saved layout
        /// uses the saved widths plus a final remainder column. Any other page groups the left
        /// edges of text elements, drops rarely used edges, sorts the rest and turns each gap to
        /// the next edge into a width.
        /// </summary>
        private List<double> GetLogicalColumnsOfPage(string pageType, Canvas canvas)
        {
            List<double> columns = new List<double>();

            if (pageType.StartsWith("Worksheet") == true)
            {
                // The page type is expected as "Worksheet-<form>-<page>"; long.Parse throws if
                // either number is missing or not numeric.
                string[] tmp = pageType.Split('-');
                long num_0 = long.Parse(tmp[1]);
                long num_1 = long.Parse(tmp[2]);
                List<double> savedCol = WorksheetInfo_Manager.GetColumns(num_0, num_1);
                if (savedCol != null)
                {
                    double sum = 0.0;

                    for (int i = 0; i < savedCol.Count; ++i)
                    {
                        sum += savedCol[i];
                    }

                    // The last column takes whatever width is left. Saved offsets [100, 250]
                    // arrive as widths [100, 150]; on an 800-wide canvas the sum is 250, so 550 is
                    // appended, giving [100, 150, 550].
                    sum = canvas.Width - sum;

                    savedCol.Add(sum);
                    return savedCol;
                }
            }

            // Worksheet pages without a saved layout also fall through to this grouping.
            List<PossibleColumn> possibleColumns = new List<PossibleColumn>();
            for (int i = 0; i < canvas.Children.Count; ++i)
            {
                UIElement child = canvas.Children[i];

                if ((child.GetType() == typeof(TextBlock) || child.GetType() == typeof(TextBox) || child.GetType() == typeof(RichTextBox)))
                {
                    double left = Canvas.GetLeft(child);

                    // Page-number text boxes on report pages are skipped so they do not create a
                    // column of their own.
                    if (IsReport(pageType) == true && child is TextBox && (child as TextBox).Tag != null && (child as TextBox).Tag.ToString() == "PageNumber")
                    {
                        continue;
                    }

                    PossibleColumn newColumn = new PossibleColumn(left);
                    bool found = false;

                    // Lefts are grouped only on exact equality, so edges that differ by a fraction
                    // of a unit become separate candidates. Because duplicates are never added, at
                    // most one candidate matches.
                    for (int j = 0; j < possibleColumns.Count; ++j)
                    {
                        if (possibleColumns[j].IsCopy(newColumn) == true)
                        {
                            found = true;
                            possibleColumns[j].numOfElements++;
                        }
                    }

                    if (found == false)
                    {
                        possibleColumns.Add(newColumn);
                    }
                }
            }

            int count = 0;
            for (int i = 0; i < possibleColumns.Count; ++i)
            {
                count += possibleColumns[i].numOfElements;
            }

            // Drops candidates holding under 5% of all text elements, or under 7% on worksheet
            // pages. With 40 elements, an edge shared by 2 (5%) stays on ordinary pages but is
            // dropped on worksheet pages, where it needs 3 (7.5%). The decrement re-checks the
            // item that shifted into the removed slot.
            for (int i = 0; i < possibleColumns.Count; ++i)
            {
                double procent = possibleColumns[i].numOfElements / (double)count;

                if (procent < 0.05 || (pageType.StartsWith("Worksheet") && procent < 0.07))
                {
                    possibleColumns.RemoveAt(i--);
                }
            }

            possibleColumns.Sort(delegate (PossibleColumn obj0, PossibleColumn obj1)
            {
                return obj0.left.CompareTo(obj1.left);
            });

            // Reports and worksheets measure columns across the full canvas. Other pages shift
            // every left by the margin and use the width inside both margins.
            double finalWidth = 0.0;

            if (IsReport(pageType) == true)
            {
                finalWidth = canvas.Width;
            }
            else if (pageType.StartsWith("Worksheet") == false)
            {
                for (int i = 0; i < possibleColumns.Count; ++i)
                {
                    possibleColumns[i].left -= DefaultPageXOffset;
                }

                finalWidth = canvas.Width - DefaultPageXOffset - DefaultPageXOffset;
            }
            else
            {
                finalWidth = canvas.Width;
            }

            // Each width is the distance to the next left; the last one runs to finalWidth.
            // Example: lefts 75, 175 and 375 on an 800-wide ordinary page become 0, 100 and 300
            // with a final width of 650, giving widths [100, 200, 350].
            for (int i = 0; i < possibleColumns.Count; ++i)
            {
                if (i == possibleColumns.Count - 1)
                {
                    columns.Add(finalWidth - possibleColumns[i].left);
                }
                else
                {
                    columns.Add(possibleColumns[i + 1].left - possibleColumns[i].left);
                }
            }

            possibleColumns.Clear();

            return columns;
        }

        /// <summary>
        /// Returns row heights only for worksheet pages with saved rows; otherwise it returns null,
        /// which makes CreateExcelElements derive rows from element gaps. The last entry is the
        /// canvas height minus all saved heights.
        /// </summary>
        private List<double> GetSavedRows(string pageType, Canvas canvas)
        {
            if (pageType.Contains("Worksheet") == false)
            {
                return null;
            }

            string[] tmp = pageType.Split('-');
            long num_0 = long.Parse(tmp[1]);
            long num_1 = long.Parse(tmp[2]);
            List<double> savedRows = WorksheetInfo_Manager.GetRows(num_0, num_1);
            if (savedRows != null)
            {
                double sum = 0.0;

                for (int i = 0; i < savedRows.Count; ++i)
                {
                    sum += savedRows[i];
                }

                sum = canvas.Height - sum;

                savedRows.Add(sum);
                return savedRows;
            }

            return null;
        }

        /// <summary>
        /// Measures each element with unlimited space so DesiredSize holds its natural size.
        /// GetRealCanvasDimensions, CreateExcelElements and ExportToWord all read DesiredSize
        /// afterwards, so this must run first on each page.
        /// </summary>
        private void MeasureElements(Canvas canvas, string pageType)
        {
            for (int i = 0; i < canvas.Children.Count; ++i)
            {
                UIElement child = canvas.Children[i];

                if ((child.GetType() == typeof(TextBlock) || child.GetType() == typeof(TextBox) || child.GetType() == typeof(Image) || child.GetType() == typeof(RichTextBox)))
                {
                    if (child.GetType() == typeof(TextBlock))
                    {
                        TextBlock tmp = child as TextBlock;
                        tmp.UpdateLayout();
                        tmp.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    }
                    else if (child.GetType() == typeof(TextBox))
                    {
                        TextBox tmp = child as TextBox;

                        // On report pages each text box loses its border, and its top and height
                        // are adjusted so the text stays where it was drawn. With 1-unit borders,
                        // top 100 and height 20, the box becomes top 101.26 and height 17.48. This
                        // changes the document's own controls.
                        if (IsReport(pageType) == true)
                        {
                            double boukslutReportPushOffsetDueToBorder = 0.26;
                            Vector pos = new Vector(Canvas.GetLeft(tmp), Canvas.GetTop(tmp));
                            Vector size = new Vector(tmp.Width, tmp.Height);

                            pos.Y = pos.Y + (tmp.BorderThickness.Top + boukslutReportPushOffsetDueToBorder);
                            size.Y = size.Y - (tmp.BorderThickness.Top + tmp.BorderThickness.Bottom + boukslutReportPushOffsetDueToBorder * 2);

                            tmp.BorderThickness = new Thickness(0, 0, 0, 0);

                            Canvas.SetLeft(tmp, pos.X);
                            Canvas.SetTop(tmp, pos.Y);
                            tmp.Width = size.X;
                            tmp.Height = size.Y;
                        }

                        tmp.UpdateLayout();
                        tmp.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    }
                    else if (child.GetType() == typeof(RichTextBox))
                    {
                        RichTextBox tmp = child as RichTextBox;
                        tmp.UpdateLayout();
                        tmp.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    }
                    else if (child.GetType() == typeof(Image))
                    {
                        Image tmp = child as Image;
                        tmp.UpdateLayout();
                        tmp.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the canvas size that scale factors are based on. Worksheets and reports use the
        /// canvas size unchanged. Other pages start from the canvas width minus 75 and the height
        /// inside both margins, then widen to the rightmost text edge and grow to the vertical span
        /// of the text.
        /// </summary>
        public void GetRealCanvasDimensions(ref double width, ref double height, Canvas canvas, ref List<double> columns, string pageType)
        {
            if (pageType.StartsWith("Worksheet") == true)
            {
                width = canvas.Width;
                height = canvas.Height;
                return;
            }

            if (IsReport(pageType) == true)
            {
                width = canvas.Width;
                height = canvas.Height;
                return;
            }

            width = canvas.Width - DefaultPageXOffset;
            height = canvas.Height - (DefaultPageYOffset + DefaultPageYOffset);

            // With no text elements the span stays negative, so Math.Max keeps the trimmed canvas
            // height.
            double minHeight = double.MaxValue;
            double maxHeight = double.MinValue;

            for (int i = 0; i < canvas.Children.Count; ++i)
            {
                UIElement child = canvas.Children[i];

                if ((child.GetType() == typeof(TextBlock) || child.GetType() == typeof(TextBox) || child.GetType() == typeof(RichTextBox)))
                {
                    double _left = 0.0;
                    double _top = 0.0;
                    double _width = 0.0;
                    double _height = 0.0;

                    if (child.GetType() == typeof(TextBlock))
                    {
                        TextBlock tmp = child as TextBlock;
                        _top = Canvas.GetTop(tmp);
                        _left = Canvas.GetLeft(tmp);
                        _width = tmp.DesiredSize.Width;
                        _height = tmp.DesiredSize.Height;
                    }
                    else if (child.GetType() == typeof(TextBox))
                    {
                        TextBox tmp = child as TextBox;
                        _top = Canvas.GetTop(tmp);
                        _left = Canvas.GetLeft(tmp);
                        _width = tmp.DesiredSize.Width;
                        _height = tmp.DesiredSize.Height;
                    }
                    else if (child.GetType() == typeof(RichTextBox))
                    {
                        RichTextBox tmp = child as RichTextBox;
                        _top = Canvas.GetTop(tmp);
                        _left = Canvas.GetLeft(tmp);
                        _width = tmp.DesiredSize.Width;
                        _height = tmp.DesiredSize.Height;
                    }

                    if (_top < minHeight) { minHeight = _top; }
                    if (_top + _height > maxHeight) { maxHeight = _top + _height; }

                    double right = _left + _width;
                    if (right > width)
                    {
                        width = right;
                    }
                }
            }

            // Example: on an 800 by 1100 canvas whose text runs from top 80 to bottom 1030 and
            // whose widest right edge is 700, the height is max(950, 950) = 950. The width stays
            // 725, drops to 650, and with three columns ends at 650.75.
            height = Math.Max(maxHeight - minHeight, height);

            width = width - DefaultPageXOffset;

            width = width + (columns.Count * 0.25);
        }

        /// <summary>
        /// Writes every non-empty text element into a cell at its computed row and column, with a
        /// font scaled from canvas units. Images are collected and placed as pictures after all
        /// text is written. Rows come from the saved heights when rows is not null, and otherwise
        /// from the vertical gaps between elements.
        /// </summary>
        private void CreateExcelElements(Canvas canvas, double excelPageHeight, double realCanvasHeight, string pageType, ref List<double> columns, ref List<double> rows, ref OfficeOpenXml.ExcelWorksheet excelWorksheet)
        {
            if (rows != null)
            {
                for (int i = 0; i < rows.Count; ++i)
                {
                    // Saved row heights are scaled by the page ratio. A 50-unit row on a 1000-high
                    // canvas with a 750 page height becomes 750 * 50 / 1000 = 37.5.
                    excelWorksheet.Row(i + 1).Height = excelPageHeight * (rows[i] / realCanvasHeight);
                    excelWorksheet.Cells[i + 1, 1].Value = "";
                }
            }

            int rowIndex = 1;
            List<Image> images = new List<Image>();

            // prevTop holds the lowest bottom edge seen so far, not the previous element's top.
            // isRowEmpty is true once the current row's height has been set from an element.
            double prevTop = 0.0;
            bool isRowEmpty = false;

            for (int i = 0; i < canvas.Children.Count; ++i)
            {
                UIElement child = canvas.Children[i];

                if ((child.GetType() == typeof(TextBlock) || child.GetType() == typeof(TextBox) || child.GetType() == typeof(Image) || child.GetType() == typeof(RichTextBox)))
                {
                    double left = 0.0;
                    double top = 0.0;
                    double _width = 0.0;
                    double _height = 0.0;

                    string text = "";

                    double fontSize = 0.0;
                    string fontFamily = "";
                    bool fontItalic = false;
                    bool fontBold = false;

                    OfficeOpenXml.Style.ExcelHorizontalAlignment textAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;
                    OfficeOpenXml.Style.ExcelVerticalAlignment textVertAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;

                    if (child.GetType() == typeof(TextBlock))
                    {
                        TextBlock tmp = child as TextBlock;
                        top = Canvas.GetTop(tmp);
                        left = Canvas.GetLeft(tmp);
                        _width = tmp.DesiredSize.Width;
                        _height = tmp.DesiredSize.Height;

                        text = tmp.Text;

                        // Fonts use the same ratio as rows: 12-unit text with a page height of 750
                        // on a 1000-high canvas becomes 9 points.
                        fontSize = excelPageHeight * (tmp.FontSize / realCanvasHeight);
                        fontFamily = tmp.FontFamily.Source;
                        fontItalic = tmp.FontStyle == FontStyles.Italic ? true : false;
                        fontBold = tmp.FontWeight == FontWeights.Normal ? false : true;

                        TextWrapping t = tmp.TextWrapping;

                        if (tmp.TextAlignment == TextAlignment.Center) { textAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center; }
                        else if (tmp.TextAlignment == TextAlignment.Left) { textAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left; }
                        else if (tmp.TextAlignment == TextAlignment.Right) { textAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right; }
                    }
                    else if (child.GetType() == typeof(TextBox))
                    {
                        TextBox tmp = child as TextBox;
                        top = Canvas.GetTop(tmp);
                        left = Canvas.GetLeft(tmp);
                        _width = tmp.DesiredSize.Width;
                        _height = tmp.DesiredSize.Height;

                        text = tmp.Text;

                        fontSize = excelPageHeight * (tmp.FontSize / realCanvasHeight);
                        fontFamily = tmp.FontFamily.Source;
                        fontItalic = tmp.FontStyle == FontStyles.Italic ? true : false;
                        fontBold = tmp.FontWeight == FontWeights.Normal ? false : true;

                        TextWrapping t = tmp.TextWrapping;

                        if (tmp.TextAlignment == TextAlignment.Center) { textAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center; }
                        else if (tmp.TextAlignment == TextAlignment.Left) { textAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left; }
                        else if (tmp.TextAlignment == TextAlignment.Right) { textAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Right; }
                    }
                    else if (child.GetType() == typeof(RichTextBox))
                    {
                        RichTextBox tmp = child as RichTextBox;
                        top = Canvas.GetTop(tmp);
                        left = Canvas.GetLeft(tmp);
                        _width = tmp.DesiredSize.Width;
                        _height = tmp.DesiredSize.Height;

                        text = CoreMain.MainCore.GetRichTextBoxText(tmp);

                        fontSize = excelPageHeight * (tmp.FontSize / realCanvasHeight);
                        fontFamily = tmp.FontFamily.Source;
                        fontItalic = tmp.FontStyle == FontStyles.Italic ? true : false;
                        fontBold = tmp.FontWeight == FontWeights.Normal ? false : true;

                        textAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Left;
                    }
                    else if (child.GetType() == typeof(Image))
                    {
                        // Images are gathered and placed after the loop, and they do not affect
                        // the row tracking.
                        images.Add(child as Image);
                        continue;
                    }

                    text = text.Replace("\r", "");

                    // Empty texts are skipped before the row logic, so they neither move rows nor
                    // change prevTop.
                    if (text == "")
                    {
                        continue;
                    }

                    // The first text element (prevTop 0) stays on row 1. Text starting exactly at
                    // the previous bottom moves to the next row. Without saved rows, a gap adds a
                    // spacer row whose height is the scaled gap: prevTop 120, top 150 and ratio
                    // 0.75 make row 2 a 22.5 spacer and place the text on row 3. Overlapping text
                    // stays on the same row, except reports overlapping by under 2 units and
                    // worksheets by under 1.
                    if (prevTop != 0.0)
                    {
                        double diff = top - prevTop;
                        if (diff == 0.0)
                        {
                            rowIndex++;
                            isRowEmpty = false;
                        }
                        else if (diff > 0.0)
                        {
                            if (rows == null)
                            {
                                rowIndex++;
                                double height = excelPageHeight * (diff / realCanvasHeight);
                                excelWorksheet.Row(rowIndex).Height = height;
                                excelWorksheet.Cells[rowIndex, 1].Value = "";
                                rowIndex++;
                                isRowEmpty = false;
                            }
                        }
                        else
                        {
                            if (IsReport(pageType) == true && diff > -2) //Boukslut reports won't have a lot of different tops.
                            {
                                rowIndex++;
                                isRowEmpty = false;
                            }

                            if (pageType.StartsWith("Worksheet") && diff > -1)
                            {
                                rowIndex++;
                                isRowEmpty = false;
                            }
                        }
                    }

                    // The first text placed on a new row sets that row's height from its own
                    // measured height. This happens only when there are no saved rows.
                    if (isRowEmpty == false && rows == null)
                    {
                        double height2 = excelPageHeight * (_height / realCanvasHeight);
                        excelWorksheet.Row(rowIndex).Height = height2;
                        isRowEmpty = true;
                    }

                    // Math.Max keeps the lowest bottom, so a shorter element on the same line does
                    // not pull prevTop back up.
                    prevTop = Math.Max(prevTop, top + _height);

                    int column = GetColumnOfLeft(pageType, ref columns, left, _width);

                    // Saved rows override the heuristic: the row is the first one whose running
                    // height sum exceeds the top. With rows [40, 60, 900] and top 70, the sums 40
                    // and 100 give row 2. A top beyond every sum keeps the previous row index.
                    if (rows != null)
                    {
                        double sum = 0;

                        for (int j = 0; j < rows.Count; ++j)
                        {
                            sum += rows[j];

                            if (top < sum)
                            {
                                rowIndex = j + 1;
                                break;
                            }
                        }
                    }

                    if (pageType.Contains("-") == true)
                    {
                        long test = CoreCommonTypes.FormatString.StringToLong(pageType.Split('-').ElementAt(1));
                    }

                    // When two elements map to the same row and column, the later one overwrites
                    // both the text and the style of that cell.
                    excelWorksheet.Cells[rowIndex, column].Value = text;

                    excelWorksheet.Cells[rowIndex, column].Style.Font.Bold = fontBold;
                    excelWorksheet.Cells[rowIndex, column].Style.Font.Italic = fontItalic;
                    excelWorksheet.Cells[rowIndex, column].Style.Font.Size = (float)fontSize;
                    excelWorksheet.Cells[rowIndex, column].Style.Font.Name = fontFamily;

                    excelWorksheet.Cells[rowIndex, column].Style.HorizontalAlignment = textAlignment;
                    excelWorksheet.Cells[rowIndex, column].Style.VerticalAlignment = textVertAlignment;
                }
            }

            // Only BitmapImage sources backed by a FileStream can be embedded, because the picture
            // is loaded from that stream's file path. Top and height are scaled by the page ratio,
            // while left and width are passed in pixels unscaled.
            for (int i = 0; i < images.Count; ++i)
            {
                Image img = images[i];
                if (img != null && img.Source != null)
                {
                    BitmapImage bitmap = img.Source as BitmapImage;
                    if (bitmap != null)
                    {
                        FileStream stream = bitmap.StreamSource as FileStream;
                        if (stream != null)
                        {
                            FileInfo fileInfo = new FileInfo(stream.Name.Replace("/", "\\"));
                            OfficeOpenXml.Drawing.ExcelPicture pic = excelWorksheet.Drawings.AddPicture(img.Name, fileInfo);

                            double left = Canvas.GetLeft(img);
                            double top = Canvas.GetTop(img);
                            double width = img.DesiredSize.Width;
                            double height = img.DesiredSize.Height;

                            top = excelPageHeight * (top / realCanvasHeight);
                            height = excelPageHeight * (height / realCanvasHeight);

                            pic.SetPosition((int)top, (int)left);
                            pic.SetSize((int)width, (int)height);
                        }
                    }
                }
            }

            images.Clear();
        }

        /// <summary>
        /// Builds a Word document page by page. Texts that share a visual line are joined with tab
        /// characters up to their column, and each text that falls in column 1 ends the pending
        /// line and starts a new paragraph. Pages are separated by breaks, and a footer is added.
        /// The file is saved as fileName plus ".doc" and Word is left visible. Cancelling quits
        /// Word without saving.
        /// </summary>
        public void ExportToWord(FixedDocument fixedDocument, string fileName)
        {
            Microsoft.Office.Interop.Word._Application oWord = new Microsoft.Office.Interop.Word.Application();
            Microsoft.Office.Interop.Word._Document oDoc = null;

            object missing = System.Type.Missing;

            oDoc = oWord.Documents.Add(ref missing, ref missing, ref missing, ref missing);

            oWord.ActiveWindow.Selection.ParagraphFormat.LineSpacingRule = Microsoft.Office.Interop.Word.WdLineSpacing.wdLineSpaceSingle;
            oWord.ActiveWindow.Selection.ParagraphFormat.SpaceAfter = 2.0f;

            oWord.ActiveWindow.Selection.PageSetup.HeaderDistance = 0;
            oWord.ActiveWindow.Selection.PageSetup.TopMargin = 0;
            oWord.ActiveWindow.Selection.PageSetup.BottomMargin = 20;

            // "noAdd" means nothing is pending on this page yet, while an empty string means the
            // pending line has no text.
            string rowString = "noAdd";
            float lastRowFontSize = 0.0f;
            bool lastRowBold = false;
            bool lastRowItalic = false;
            int lastIndex = 1;

            object start = 0;
            object end = 0;
            Microsoft.Office.Interop.Word.Range rng = oDoc.Range(ref start, ref end);

            CoreSharedResources.Dialogs.LoadingDlg.Open(fixedDocument.Pages.Count, true, "Utskrift");
            CoreSharedResources.Dialogs.LoadingDlg.SetText("Konverterar sidor");

            List<double> columnsSaved = null;
            string pageTypeSaved = null;
            for (int page = 0; page < fixedDocument.Pages.Count; ++page)
            {
                rowString = "noAdd";
                // Uses the same 750 reference height as a portrait Excel page when scaling font
                // sizes.
                double excelPageHeight = 7.5 * 100;

                CoreSharedResources.Dialogs.LoadingDlg.SetCurrentElement(page);
                CoreSharedResources.Dialogs.LoadingDlg.SetText("Konverterar sida " + (page + 1));
                if (CoreSharedResources.Dialogs.LoadingDlg.Cancel == true)
                {
                    object doNotSave = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                    oWord.Quit(ref doNotSave, ref missing, ref missing);
                    return;
                }
                // The first child of each fixed page is taken as the page canvas; the as-cast
                // yields null if it is some other type.
                Canvas canvas = fixedDocument.Pages[page].Child.Children[0] as Canvas;

                string pageType = "";
                if (canvas.Tag != null && canvas.Tag.ToString() != "")
                {
                    pageType = canvas.Tag.ToString();
                }

                // Columns are recomputed when the page type changes, and always for worksheet
                // pages, whose saved layout depends on the page number. Otherwise the previous
                // page's columns are reused.
                if (pageType != pageTypeSaved || pageType.Contains("Worksheet"))
                {
                    if (columnsSaved != null)
                    {
                        columnsSaved.Clear();
                    }

                    columnsSaved = GetLogicalColumnsOfPage(pageType, canvas);
                }

                Microsoft.Office.Interop.Word.ParagraphFormat tab = rng.ParagraphFormat;
                // Clearing the tab stops leaves Word's default tab stops to separate the columns.
                SetUpTabs(ref oWord, tab, pageType, columnsSaved);

                pageTypeSaved = pageType;

                MeasureElements(canvas, pageType);

                double tmpWidth = 0.0;
                double tmpHeight = 0.0;
                GetRealCanvasDimensions(ref tmpWidth, ref tmpHeight, canvas, ref columnsSaved, pageType);

                for (int i = 0; i < canvas.Children.Count; ++i)
                {
                    UIElement child = canvas.Children[i];

                    // Rectangles are included but no branch fills their text or position. They
                    // therefore reach GetColumnOfLeft with a left of 0 and empty text.
                    if ((child.GetType() == typeof(TextBlock) || child.GetType() == typeof(Rectangle) || child.GetType() == typeof(TextBox) || child.GetType() == typeof(RichTextBox)))
                    {
                        double left = 0.0;
                        double top = 0.0;

                        string text = "";

                        float fontSize = 0.0f;
                        string fontFamily = "";
                        bool fontItalic = false;
                        bool fontBold = false;

                        double _width = 0.0;
                        double _height = 0.0;

                        if (child.GetType() == typeof(TextBlock))
                        {
                            TextBlock tmp = child as TextBlock;
                            left = Canvas.GetLeft(tmp);
                            top = Canvas.GetTop(tmp);
                            _width = tmp.DesiredSize.Width;
                            _height = tmp.DesiredSize.Height;

                            text = tmp.Text;

                            fontSize = (float)(excelPageHeight * (tmp.FontSize / tmpHeight));
                            fontFamily = tmp.FontFamily.Source;
                            fontItalic = tmp.FontStyle == FontStyles.Italic ? true : false;
                            fontBold = tmp.FontWeight == FontWeights.Normal ? false : true;

                            TextWrapping t = tmp.TextWrapping;
                        }
                        else if (child.GetType() == typeof(TextBox))
                        {
                            TextBox tmp = child as TextBox;
                            left = Canvas.GetLeft(tmp);
                            top = Canvas.GetTop(tmp);
                            _width = tmp.DesiredSize.Width;
                            _height = tmp.DesiredSize.Height;

                            text = tmp.Text;

                            fontSize = (float)(excelPageHeight * (tmp.FontSize / tmpHeight));
                            fontFamily = tmp.FontFamily.Source;
                            fontItalic = tmp.FontStyle == FontStyles.Italic ? true : false;
                            fontBold = tmp.FontWeight == FontWeights.Normal ? false : true;

                            TextWrapping t = tmp.TextWrapping;
                        }
                        else if (child.GetType() == typeof(RichTextBox))
                        {
                            RichTextBox tmp = child as RichTextBox;
                            left = Canvas.GetLeft(tmp);
                            top = Canvas.GetTop(tmp);
                            _width = tmp.DesiredSize.Width;
                            _height = tmp.DesiredSize.Height;

                            text = CoreMain.MainCore.GetRichTextBoxText(tmp);

                            fontSize = (float)(excelPageHeight * (tmp.FontSize / tmpHeight));
                            fontFamily = tmp.FontFamily.Source;
                            fontItalic = tmp.FontStyle == FontStyles.Italic ? true : false;
                            fontBold = tmp.FontWeight == FontWeights.Normal ? false : true;
                        }

                        text = text.Replace("\r", "");

                        int column = GetColumnOfLeft(pageType, ref columnsSaved, left, _width);

                        // A column-1 element flushes the pending line as a paragraph, using the
                        // style of the last element added. Lines containing "s:a" or "summa" are
                        // followed by an extra empty paragraph. While the pending line contains
                        // "bl bokslut", column-1 elements neither flush it nor get added to it.
                        if (column == 1 && !rowString.ToLower().Contains("bl bokslut"))
                        {
                            if (rowString != "" && rowString != "noAdd")
                            {
                                rng.InsertParagraphAfter();
                                rng.SetRange(rng.End, rng.End);
                                rng.Text = rowString;
                                rng.Font.Name = fontFamily;
                                rng.Font.Size = lastRowFontSize;
                                rng.Font.Bold = (lastRowBold == true ? 1 : 0);
                                rng.Italic = (lastRowItalic == true ? 1 : 0);

                                if (rowString.ToLower().Contains("s:a") == true || rowString.ToLower().Contains("summa") == true)
                                {
                                    rng.InsertParagraphAfter();
                                    rng.SetRange(rng.End, rng.End);
                                    rng.Text = "";
                                    rng.Font.Size = lastRowFontSize;
                                }
                            }
                            else if (rowString != "noAdd")
                            {
                                // A pending line that is empty, but not the sentinel, becomes a
                                // bare line break with 12-point spacing.
                                rng.Paragraphs.LineSpacing = 12;
                                rng.SetRange(rng.End, rng.End);
                                rng.Text = "\n";
                            }

                            rowString = text;
                        }

                        // When the first element on a page is not in column 1, the sentinel is
                        // replaced by an empty line so that tab padding can start from it.
                        if (rowString == "noAdd")
                        {
                            rowString = "";
                        }

                        // Pads with one tab per column step since the last element: from column 1
                        // to column 3 adds two tabs. If the column does not advance, no tab is
                        // added and the text joins the previous text directly.
                        if (column != 1)
                        {
                            for (int tabs = lastIndex; tabs < column; ++tabs)
                            {
                                rowString += "\t";
                            }

                            rowString += text;
                        }

                        // Each paragraph's font size, bold and italic come from the last element
                        // added to it.
                        lastRowFontSize = fontSize;
                        lastRowBold = fontBold;
                        lastRowItalic = fontItalic;
                        lastIndex = column;

                        rng.Paragraphs.LineSpacing = 12;
                    }
                }

                // Flushes the last pending line of the page. Unlike the flush above, this one does
                // not set the font name.
                if (rowString != "" && rowString != "noAdd")
                {
                    rng.InsertParagraphAfter();
                    rng.SetRange(rng.End, rng.End);
                    rng.Text = rowString;
                    rng.Font.Size = lastRowFontSize;
                    rng.Font.Bold = (lastRowBold == true ? 1 : 0);
                    rng.Italic = (lastRowItalic == true ? 1 : 0);
                }

                rowString = "";

                // Inserts a break after every page except the last.
                if (page < fixedDocument.Pages.Count - 1)
                {
                    rng.SetRange(rng.End, rng.End);
                    rng.InsertBreak();
                }
            }

            // Switches the selection to the page footer and types a fixed label, a tab, today's
            // short date, a tab, then a PAGE field followed by a NUMPAGES field in parentheses.
            oDoc.ActiveWindow.ActivePane.View.SeekView = Microsoft.Office.Interop.Word.WdSeekView.wdSeekCurrentPageFooter;
            oDoc.ActiveWindow.ActivePane.Selection.Paragraphs.Alignment = Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphLeft;
            oDoc.ActiveWindow.Selection.Font.Name = "Arial";
            oDoc.ActiveWindow.Selection.Font.Size = 10;
            oDoc.ActiveWindow.Selection.TypeText("BL Bokslut 2017.7.103");
            oDoc.ActiveWindow.Selection.TypeText("\t");

            string sDateTime = DateTime.Now.ToShortDateString();
            oDoc.ActiveWindow.Selection.TypeText(sDateTime);
            oDoc.ActiveWindow.Selection.TypeText("\t");

            object CurrentPage = Microsoft.Office.Interop.Word.WdFieldType.wdFieldPage;
            oDoc.ActiveWindow.Selection.Fields.Add(oDoc.ActiveWindow.Selection.Range, ref CurrentPage, ref missing, ref missing);

            oDoc.ActiveWindow.Selection.TypeText(" ( ");
            object TotalPages = Microsoft.Office.Interop.Word.WdFieldType.wdFieldNumPages;
            oDoc.ActiveWindow.Selection.Fields.Add(oDoc.ActiveWindow.Selection.Range, ref TotalPages, ref missing, ref missing);
            oDoc.ActiveWindow.Selection.TypeText(" ) ");

            CoreSharedResources.Dialogs.LoadingDlg.ForceClose();

            columnsSaved.Clear();

            CoreSharedResources.Dialogs.LoadingDlg.SetCurrentElement(CoreSharedResources.Dialogs.LoadingDlg.GetNumberOfElements());
            CoreSharedResources.Dialogs.LoadingDlg.SetText("Skapar upp Word-dokumentet");

            CoreSharedResources.Dialogs.LoadingDlg.SetCurrentElement(CoreSharedResources.Dialogs.LoadingDlg.GetNumberOfElements());
            CoreSharedResources.Dialogs.LoadingDlg.SetText("Konvertering klar, startar applikation");

            // ".doc" is appended to fileName whatever extension it already has.
            object SaveAs = fileName + ".doc";

            oDoc.SaveAs(ref SaveAs, ref missing,
                ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing);

            // Word is made visible and left running with the saved document open.
            oWord.Visible = true;
        }

        /// <summary>
        /// Clears every tab stop on the given paragraph format.
        /// </summary>
        private void SetUpTabs(ref Microsoft.Office.Interop.Word._Application oWord, Microsoft.Office.Interop.Word.ParagraphFormat tab, string tmpPageType, List<double> tmpColumns)
        {
            tab.TabStops.ClearAll();
        }

        #region excel

        /// <summary>
        /// Builds an Excel workbook with one A4 worksheet per page, set to landscape when the page
        /// is horizontal. Column widths and row heights are scaled from canvas units to Excel
        /// units. The workbook is written to fileName and opened with the associated application.
        /// Cancelling returns before anything is written.
        /// </summary>
        public void Export(FixedDocument fixedDocument, string fileName)
        {
            CoreSharedResources.Dialogs.LoadingDlg.Open(fixedDocument.Pages.Count, true, "Utskrift");
            CoreSharedResources.Dialogs.LoadingDlg.SetText("Konverterar sidor");

            OfficeOpenXml.ExcelPackage package = new OfficeOpenXml.ExcelPackage();
            package.Workbook.Properties.Author = "Nordvik Programvara";
            package.Workbook.Properties.Title = System.IO.Path.GetFileNameWithoutExtension(fileName);

            List<double> columnsSaved = null;
            string pageTypeSaved = null;
            for (int page = 0; page < fixedDocument.Pages.Count; ++page)
            {
                // Target totals for a page: 87 Excel width units across and 750 points down in
                // portrait, or 130 and 500 in landscape. For example, a 200-unit column on a
                // 650-unit real width becomes 87 * 200 / 650, about 26.8.
                double excelPageWidth = 87;
                double excelPageHeight = 7.5 * 100;

                CoreSharedResources.Dialogs.LoadingDlg.SetCurrentElement(page);
                CoreSharedResources.Dialogs.LoadingDlg.SetText("Konverterar sida " + (page + 1));
                if (CoreSharedResources.Dialogs.LoadingDlg.Cancel == true)
                {
                    return;
                }
                Canvas canvas = fixedDocument.Pages[page].Child.Children[0] as Canvas;

                bool isHorizontal = WinSkattDialogs.PreviewDialog.IsPageHorizontal(canvas);

                if (isHorizontal)
                {
                    excelPageWidth = 130;
                    excelPageHeight = 500;
                }

                string pageType = "";
                if (canvas.Tag != null && canvas.Tag.ToString() != "")
                {
                    pageType = canvas.Tag.ToString();
                }

                // Unlike the Word export, report pages also recompute their columns on every page.
                if (pageType != pageTypeSaved || IsReport(pageType) == true || pageType.Contains("Worksheet"))
                {
                    if (columnsSaved != null)
                    {
                        columnsSaved.Clear();
                    }

                    columnsSaved = GetLogicalColumnsOfPage(pageType, canvas);
                }
                // Null unless this is a worksheet page with saved rows, which switches
                // CreateExcelElements to fixed rows.
                List<double> rowsSaved = GetSavedRows(pageType, canvas);

                pageTypeSaved = pageType;

                MeasureElements(canvas, pageType);

                double realCanvasWidth = 0.0;
                double realCanvasHeight = 0.0;
                // This must follow MeasureElements, because non-report, non-worksheet pages size
                // themselves from DesiredSize.
                GetRealCanvasDimensions(ref realCanvasWidth, ref realCanvasHeight, canvas, ref columnsSaved, pageType);

                string excelPageName = "";
                // The first sheet gets a label carrying page number 1, and the following sheets
                // are named by their bare page number.
                if (page == 0) { excelPageName = "Sida 1"; }
                else { excelPageName = (page + 1).ToString(); }

                OfficeOpenXml.ExcelWorksheet excelWorksheet = package.Workbook.Worksheets.Add(excelPageName);

                // Setting both fit values to 0 leaves the page count unconstrained in that
                // direction when the sheet is printed.
                excelWorksheet.PrinterSettings.FitToHeight = 0;
                excelWorksheet.PrinterSettings.FitToWidth = 0;
                excelWorksheet.PrinterSettings.PaperSize = OfficeOpenXml.ePaperSize.A4;

                if (isHorizontal == true)
                {
                    excelWorksheet.PrinterSettings.Orientation = OfficeOpenXml.eOrientation.Landscape;
                }

                // Each width is that column's share of the real canvas width applied to the target
                // page width.
                for (int i = 0; i < columnsSaved.Count; ++i)
                {
                    double columnWidth = excelPageWidth * (columnsSaved[i] / realCanvasWidth);
                    excelWorksheet.Column(i + 1).Width = columnWidth;
                }

                CreateExcelElements(canvas, excelPageHeight, realCanvasHeight, pageType, ref columnsSaved, ref rowsSaved, ref excelWorksheet);
            }

            columnsSaved.Clear();

            CoreSharedResources.Dialogs.LoadingDlg.SetCurrentElement(CoreSharedResources.Dialogs.LoadingDlg.GetNumberOfElements());
            CoreSharedResources.Dialogs.LoadingDlg.SetText("Skapar upp excel dokumentet");

            File.WriteAllBytes(fileName, package.GetAsByteArray());

            CoreSharedResources.Dialogs.LoadingDlg.SetCurrentElement(CoreSharedResources.Dialogs.LoadingDlg.GetNumberOfElements());
            CoreSharedResources.Dialogs.LoadingDlg.SetText("Konvertering klar, startar applikation");

            // A failure to launch the file is ignored, and the dialog is still closed afterwards.
            try
            {
                Process.Start(new ProcessStartInfo(fileName));
            }
            catch { }

            CoreSharedResources.Dialogs.LoadingDlg.ForceClose();
        }

        #endregion



        /// <summary>
        /// Exact, case-sensitive page-type tags that get report treatment. Report pages use the
        /// full canvas width for columns, skip page-number boxes, have their text-box borders
        /// stripped during measuring and use a looser overlap rule when grouping rows.
        /// </summary>
        private bool IsReport(string tmpPageType)
        {
            switch (tmpPageType)
            {
                case "Stiftelse_skriv_utNY":
                case "Stiftelse_skriv_ut":
                case "Fysiker_Utskrift_Komplett":
                case "Fysiker_Utskrift_kund":
                case "FysikerNY_Utskrift_Komplett":
                case "FysikerNY_Utskrift_kund":
                case "Aktiebolag_skriv_utNY":
                case "Aktiebolag_skriv_ut":
                case "HB_skriv_utNY":
                case "HB_skriv_ut":
                case "SRUkontroll":
                case "LISTA":
                case "LISTALIGGANDE":
                case "K4Total":
                case "Aktielista":
                case "AktierKopSaljDlg":
                case "UTD2":
                case "UTD":
                case "UTD2005":
                case "Specifikation":
                case "SpecifikationLiggande":
                case "VinstEllerförlust":
                case "Innehav":
                case "K4":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Keeps absolute column lefts and row tops per form number and page number. They are
        /// persisted as lines "new Worksheet-&lt;form&gt;", "new Page-&lt;page&gt;", "new
        /// Column-&lt;x&gt;" and "new Row-&lt;y&gt;", and each value is read from after the first
        /// '-'.
        /// </summary>
        private class WorksheetInfoManager
        {
            public class WorksheetInfo
            {
                public long formNo = -1;

                public List<InfoPage> pages = new List<InfoPage>();

                public class InfoPage
                {
                    public long pageNo = -1;

                    public List<double> rows = new List<double>();
                    public List<double> columns = new List<double>();
                }
            }

            public List<WorksheetInfo> WorksheetInfoObjects = new List<WorksheetInfo>();

            /// <summary>
            /// Loading in the constructor means the layout is available as soon as the owning
            /// singleton exists.
            /// </summary>
            public WorksheetInfoManager()
            {
                Load();
            }

            /// <summary>
            /// Row lists are not cleared one by one but are released along with their pages.
            /// </summary>
            public void Clear()
            {
                for (int i = 0; i < WorksheetInfoObjects.Count; ++i)
                {
                    for (int j = 0; j < WorksheetInfoObjects[i].pages.Count; ++j)
                    {
                        WorksheetInfoObjects[i].pages[j].columns.Clear();
                    }
                    WorksheetInfoObjects[i].pages.Clear();
                }
                WorksheetInfoObjects.Clear();
            }

            /// <summary>
            /// Reads the layout file from the application's Resources\Textfiles folder as
            /// ISO-8859-1. Each "new Worksheet" line starts a form entry; the following lines fill
            /// its pages until the next such line or the end of the stream. Column and row lines go
            /// to the most recent page. Numbers are parsed in the current culture, the same format
            /// Save writes.
            /// </summary>
            public void Load()
            {
                Clear();

                string wsPath = WinSkattMainClass.WinSkattMain.Instance.ApplicationPath + "\\Resources\\Textfiles\\ExcelWorksheetColumns.txt";
                if (File.Exists(wsPath))
                {
                    StreamReader inputFile = new StreamReader(wsPath, System.Text.Encoding.GetEncoding("ISO-8859-1"));
                    
                    string str = inputFile.ReadLine();
                    while (inputFile.EndOfStream == false)
                    {
                        if (str.Contains("new Worksheet"))
                        {
                            long formNo = long.Parse(str.Split('-')[1]);
                            WorksheetInfo.InfoPage newPage = null;

                            WorksheetInfo newInfopage = new WorksheetInfo();
                            newInfopage.formNo = formNo;
                            WorksheetInfoObjects.Add(newInfopage);

                            str = inputFile.ReadLine();
                            while (str.Contains("new Worksheet") == false && inputFile.EndOfStream == false)
                            {
                                if (str.Contains("new Page"))
                                {
                                    long pageNo = long.Parse(str.Split('-')[1]);

                                    newPage = new WorksheetInfo.InfoPage();
                                    newPage.pageNo = pageNo;
                                    newInfopage.pages.Add(newPage);
                                }
                                else if (str.Contains("new Column"))
                                {
                                    double column = double.Parse(str.Split('-')[1]);
                                    newPage.columns.Add(column);
                                }
                                else if (str.Contains("new Row"))
                                {
                                    double row = double.Parse(str.Split('-')[1]);
                                    newPage.rows.Add(row);
                                }

                                str = inputFile.ReadLine();
                            }
                        }
                    }

                    inputFile.Close();
                }
            }

            /// <summary>
            /// Overwrites the layout file. It first removes pages with no columns and no rows, then
            /// forms with no pages, and those removals change the in-memory list as well.
            /// </summary>
            public void Save()
            {
                StreamWriter file = new StreamWriter(WinSkattMainClass.WinSkattMain.Instance.ApplicationPath + "\\Resources\\Textfiles\\ExcelWorksheetColumns.txt");

                for (int i = 0; i < WorksheetInfoObjects.Count; ++i)
                {
                    for (int j = 0; j < WorksheetInfoObjects[i].pages.Count; ++j)
                    {
                        if (WorksheetInfoObjects[i].pages[j].columns.Count == 0 && WorksheetInfoObjects[i].pages[j].rows.Count == 0)
                        {
                            WorksheetInfoObjects[i].pages.RemoveAt(j--);
                        }
                    }

                    if (WorksheetInfoObjects[i].pages.Count == 0)
                    {
                        WorksheetInfoObjects.RemoveAt(i--);
                    }
                }

                for (int i = 0; i < WorksheetInfoObjects.Count; ++i)
                {
                    file.WriteLine("new Worksheet-" + WorksheetInfoObjects[i].formNo);

                    for (int j = 0; j < WorksheetInfoObjects[i].pages.Count; ++j)
                    {
                        file.WriteLine("new Page-" + WorksheetInfoObjects[i].pages[j].pageNo);

                        for (int m = 0; m < WorksheetInfoObjects[i].pages[j].columns.Count; ++m)
                        {
                            file.WriteLine("new Column-" + WorksheetInfoObjects[i].pages[j].columns[m]);
                        }

                        for (int n = 0; n < WorksheetInfoObjects[i].pages[j].rows.Count; ++n)
                        {
                            file.WriteLine("new Row-" + WorksheetInfoObjects[i].pages[j].rows[n]);
                        }
                    }
                }

                // Load leaves its loops once EndOfStream is true without handling the line just
                // read, so this trailing blank line is the one left unread and the last real entry
                // still loads.
                file.WriteLine("");
                file.Close();
            }

            /// <summary>
            /// Returns row heights for the first matching form and page, or null when there is no
            /// match or no rows. It works on a copy, so GetSavedRows can append its remainder
            /// without touching the stored tops. Tops [40, 100, 250] become heights [40, 60, 150].
            /// </summary>
            public List<double> GetRows(long formNo, long pageNo)
            {
                for (int i = 0; i < WorksheetInfoObjects.Count; ++i)
                {
                    for (int j = 0; j < WorksheetInfoObjects[i].pages.Count; ++j)
                    {
                        if (formNo == WorksheetInfoObjects[i].formNo && pageNo == WorksheetInfoObjects[i].pages[j].pageNo)
                        {
                            List<double> rows = new List<double>();

                            for (int m = 0; m < WorksheetInfoObjects[i].pages[j].rows.Count; ++m)
                            {
                                rows.Add(WorksheetInfoObjects[i].pages[j].rows[m]);
                            }

                            // Runs from the end toward the start so that each subtraction still
                            // uses the untouched previous top.
                            for (int row = rows.Count - 1; row > 0; --row)
                            {
                                rows[row] -= rows[row - 1];
                            }

                            if (rows.Count == 0) { return null; }

                            return rows;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Column counterpart of GetRows: offsets [100, 250] become widths [100, 150], and it
            /// returns null when there is no match or no columns.
            /// </summary>
            public List<double> GetColumns(long formNo, long pageNo)
            {
                for (int i = 0; i < WorksheetInfoObjects.Count; ++i)
                {
                    for (int j = 0; j < WorksheetInfoObjects[i].pages.Count; ++j)
                    {
                        if (formNo == WorksheetInfoObjects[i].formNo && pageNo == WorksheetInfoObjects[i].pages[j].pageNo)
                        {
                            List<double> columns = new List<double>();

                            for (int m = 0; m < WorksheetInfoObjects[i].pages[j].columns.Count; ++m)
                            {
                                columns.Add(WorksheetInfoObjects[i].pages[j].columns[m]);
                            }

                            for (int column = columns.Count - 1; column > 0; --column)
                            {
                                columns[column] -= columns[column - 1];
                            }

                            if (columns.Count == 0) { return null; }

                            return columns;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Candidate column edge used by GetLogicalColumnsOfPage: a left position and how many text
        /// elements start exactly there.
        /// </summary>
        private class PossibleColumn
        {

            public double left;
            public int numOfElements;

            public PossibleColumn(double _left)
            {
                left = _left;
                numOfElements = 1;
            }

            /// <summary>
            /// Exact equality of lefts is what decides whether two elements share a column
            /// candidate.
            /// </summary>
            public bool IsCopy(PossibleColumn column)
            {
                return left == column.left;
            }
        }
    }
}
