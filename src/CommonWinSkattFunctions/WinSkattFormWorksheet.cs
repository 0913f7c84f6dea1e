/*
 * Adds worksheet behaviour on top of WinSkattForm. On page entry it registers the
 * insert/delete-row popup menus for the current form and page, and refreshes warnings, helper
 * elements and cross-over lines. On exit it clears the lines and updates the tab status. A
 * right-click is matched against up to three registered popup menus to insert or delete a row, and
 * a temporary worksheet built from the active form then recomputes sums. Each SetupTemporary
 * variant saves the shared static MainForm.InitializePopupMenuTargetManager.mainFormInstance in
 * setupTemporaryHelper, and CleanTemporary must follow to restore it. A separate tool lets a user
 * mark text boxes as row elements, a counter and an end, then writes the matching
 * InitializePopupMenu call as text to a desktop file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using CoreFormModel;

using CoreMainForm;

using WinSkattMainClass;


namespace CommonWinSkattFunctions
{
    /// <summary>
    /// Holds the popup-menu configuration that row insert and delete need. The static
    /// SetupTemporary methods also create short-lived copies of this class, which is why that
    /// configuration lives in public fields those methods copy by reference.
    /// </summary>
    public class WinSkattFormWorksheet : WinSkattForm
    {
        #region Public fields


        /// <summary>
        /// Text box picked as the counter element, shown with a green border. Its trailing number
        /// minus that of the first picked element gives the step size that CreatePopupMenuString
        /// writes.
        /// </summary>
        public object PopupMenuString_CounterElement;
        /// <summary>
        /// Text boxes picked as row elements, in click order; clicking a picked box again removes
        /// it. The first entry is the one the step size is measured from.
        /// </summary>
        public List<object> PopupMenuString_ElementList = new List<object>();
        
        /// <summary>
        /// Text box picked as the end element, shown with a blue border; its name becomes the end
        /// argument in the generated call.
        /// </summary>
        public object PopupMenuString_EndElement;

        /// <summary>
        /// Control numbers for the first popup menu, which is checked before menus 2 and 3.
        /// IsControlNoIn, InsertRow and DeleteRow receive them together with the matching step
        /// sizes and end element.
        /// </summary>
        public long[] PopupMenu1Elements;
        public long PopupMenu1EndElement;
        public long[] PopupMenu1StepSize;
        public bool PopupMenu1Used;

        /// <summary>
        /// Same layout as menu 1, consulted only when a control is not in menu 1.
        /// </summary>
        public long[] PopupMenu2Elements;

        public long PopupMenu2EndElement;
        public long[] PopupMenu2StepSize;
        public bool PopupMenu2Used;

        /// <summary>
        /// Consulted only when a control is in neither menu 1 nor menu 2.
        /// </summary>
        public long[] PopupMenu3Elements;
        public long PopupMenu3EndElement;
        public long[] PopupMenu3StepSize;
        public bool PopupMenu3Used;


        #endregion

        #region Private Members

        /// <summary>
        /// Holds mainFormInstance as it was before the latest SetupTemporary* call, so
        /// CleanTemporary can put it back. It is a single static slot, so a second setup before
        /// cleaning overwrites the first saved value.
        /// </summary>
        private static MainForm setupTemporaryHelper;

        #endregion

        #region Constructor

        public WinSkattFormWorksheet(long pageNo, long multNo) : base(pageNo, multNo)
        {
            // Every new instance, temporary copies included, becomes the shared popup target;
            // SetupTemporaryLower and SetupTemporary reassign the target right after creating
            // their copy for this reason.
            MainForm.InitializePopupMenuTargetManager.mainFormInstance = this;
        }

        #endregion

        #region Processing methods

        /// <summary>
        /// Runs the base setup and the header. Then, unless IsFarProcess is set, it rebuilds the
        /// page-bound UI: zoom, popup menus for this form and page, warnings, helper elements and
        /// cross-over lines. Always returns 0.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetHeader();

            if (!IsFarProcess)
            {
                WinSkattMain.Instance.UpdateZoom();

                // Clears and re-registers the row menus for this FormNo and PageNo only, so menus
                // from a previously shown page do not remain.
                this.SetupInfogaTaBortPopupMenu(FormNo, PageNo);
                // Forms 510, 515, 525, 500, 526, 527, 501, 505 and 330 skip the warning refresh;
                // every other form number updates the warning manager for this form, copy and
                // page.
                if (FormNo != 510 && FormNo != 515 && FormNo != 525 && FormNo != 500 && FormNo != 526 && FormNo != 527 && FormNo != 501 && FormNo != 505 && FormNo != 330)
                {
                    CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
                }

                WinSkattMain.Instance.SetupBerakningshjalpUIElements(Canvas);

                // Draws the cross-over lines for the current page. PostProcessForm clears them,
                // and ProcessControl redraws them when a linked control changes.
                WinSkattMain.CCrossOverLineUIElementManager.Setup(this, Canvas, WinSkattMain.Instance.FormModel.GetForm(FormNo, MultNo).GetPage(PageNo), false);
            }
            return 0;
        }

        /// <summary>
        /// Counterpart of PreProcessForm: it removes the cross-over lines from the canvas and
        /// refreshes the worksheet's tab status. Returns 0.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();

            WinSkattMain.CCrossOverLineUIElementManager.Clear(Canvas, null);

            WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(FormNo, MultNo);

            return 0;
        }



        /// <summary>
        /// Handles a changed control, but only on the form's first page. The finished checkbox
        /// updates the finished flag, and a change to either end of a cross-over line redraws the
        /// lines.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            // Only a page number equal to FormNo * 1000 passes. For form 545, page 545000
            // continues while page 545005 returns here.
            if (FormNo * 1000 != PageNo)
            {
                return 0;
            }

            // Control numbers are PageNo * 1000 plus a field number. For example, control
            // 510000888 on page 510000 gives 510000888 - 510000000 = 888, the field handled as the
            // finished checkbox.
            long fieldNo = controlNo - PageNo * 1000;
            if (fieldNo == 888)
            {
                FormFinishedCheckboxClicked(controlNo);
            }

            // Each entry holds two control numbers, the ends of a line. A match on either end
            // triggers a full redraw, once per matching entry, since the loop does not stop at the
            // first match.
            var lineArray = WinSkattMain.CCrossOverLineUIElementManager.GetList();
            for (int i = 0; i < lineArray.Count; i++)
            {
                if (lineArray[i][0] == controlNo || lineArray[i][1] == controlNo)
                {
                    WinSkattMain.CCrossOverLineUIElementManager.Setup(this, Canvas, WinSkattMain.Instance.FormModel.GetForm(FormNo, MultNo).GetPage(PageNo), false);
                }
            }
            lineArray.Clear();

            return 0;
        }

        /// <summary>
        /// Matches controlNo against popup menus 1, 2 and 3 in that order, and only the first menu
        /// that contains it acts. Choice 1 inserts a row, choice 2 deletes one, and other choices
        /// change nothing. Returns InsertRow's result after an insert and 1 in every other case.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            int returnState = 1;
            // Control number 0 skips the menus but still runs the summation below.
            if (controlNo != 0)
            {
                if (IsControlNoIn(controlNo, PopupMenu1StepSize, PopupMenu1EndElement, PopupMenu1Elements))
                {
                    if (choice == 1)
                    {
                        // Insert row, at the location of the control number.
                        returnState = InsertRow(PopupMenu1Elements, controlNo, PopupMenu1StepSize, PopupMenu1EndElement);
                    }
                    else if (choice == 2)
                    {
                        // Delete row, at the location of the control number.
                        DeleteRow(PopupMenu1Elements, controlNo, PopupMenu1StepSize, PopupMenu1EndElement);
                    }
                }
                else if (IsControlNoIn(controlNo, PopupMenu2StepSize, PopupMenu2EndElement, PopupMenu2Elements))
                {
                    if (choice == 1)
                    {
                        //controlNo is in the asegmented ctrolNo_Array.
                        returnState = InsertRow(PopupMenu2Elements, controlNo, PopupMenu2StepSize, PopupMenu2EndElement);
                    }
                    else if (choice == 2)
                    {
                        //controlNo is in the asegmented ctrolNo_Array.
                        DeleteRow(PopupMenu2Elements, controlNo, PopupMenu2StepSize, PopupMenu2EndElement);
                    }
                }
                else if (IsControlNoIn(controlNo, PopupMenu3StepSize, PopupMenu3EndElement, PopupMenu3Elements))
                {
                    if (choice == 1)
                    {
                        //controlNo is in the asegmented ctrolNo_Array.
                        returnState = InsertRow(PopupMenu3Elements, controlNo, PopupMenu3StepSize, PopupMenu3EndElement);
                    }
                    else if (choice == 2)
                    {
                        //controlNo is in the asegmented ctrolNo_Array.
                        DeleteRow(PopupMenu3Elements, controlNo, PopupMenu3StepSize, PopupMenu3EndElement);
                    }
                }
            }

            // Generate a housekeeping worksheet to sum all.
            var tmpWorkhseet = WinSkattFormWorksheet.SetupTemporary(WinSkattMain.Instance.ActiveForm as WinSkattFormWorksheet);
            
            // The sum runs on a temporary worksheet built from the active form, which shares that
            // form's popup arrays. CleanTemporary afterwards restores the popup target saved by
            // SetupTemporary; without it the target would stay set to the active form.
            tmpWorkhseet.SumAll();

            CleanTemporary(tmpWorkhseet);

            return returnState;
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Empty hook here; it does nothing unless a derived worksheet overrides it.
        /// </summary>
        public virtual void GetValueFromForm(long index)
        {
        }

        /// <summary>
        /// Returns null here, meaning no context items, unless overridden.
        /// </summary>
        public virtual string[] GetContextButtonPopupItems()
        {
            return null;
        }

        /// <summary>
        /// Empty here, so a plain WinSkattFormWorksheet, such as the copy made by
        /// SetupTemporaryLower, sums nothing. The summation in ProcessRightMouseButtonDown has an
        /// effect only through an override on the created form's type.
        /// </summary>
        public override void SumAll()
        {
        }

        /// <summary>
        /// Turns a hyperlink's form name into a form number for the current period. The name gets
        /// the P_ prefix when it lacks one, is looked up as a worksheet number, and is then mapped
        /// through GetPeriodFormNo with WinSkattMain.Instance.Period.
        /// </summary>
        public long GetFormNoFromHyperlinkText(string formName)
        {
            // Add leading P_, needed by FormInfo.GetWorksheetNo.
            if (!formName.Contains("P_"))
            {
                // Contains checks the whole name, so a name with P_ anywhere is passed unchanged,
                // while "K4" becomes "P_K4".
                formName = formName.Insert(0, "P_");
            }

            // Get FormNo with current period number extract.
            long formNoTmp = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(formName);
            formNoTmp = CoreInfo.ApplicationInfo.FormInfo.GetPeriodFormNo(formNoTmp, WinSkattMain.Instance.Period);

            return formNoTmp;
        }

        /// <summary>
        /// Copies the finished checkbox into the form model and then refreshes the tab header to
        /// show the status. A field value of exactly 1 marks the form finished, and any other value
        /// clears it.
        /// </summary>
        public void FormFinishedCheckboxClicked(long controlNo)
        {
            Form thisForm = this.FormModel.GetForm(FormNo, MultNo);

            // Update finished based on the current field value.
            if (this.GetField(controlNo, this.MultNo, null) == 1)
            {
                thisForm.Finished = true;
            }
            else
            {
                thisForm.Finished = false;
            }

            // Update the header.
            WinSkattMain.Instance.UpdateTabItemToWorksheetStatus(FormNo, MultNo);
        }

        /// <summary>
        /// Specific process pre print function. Override made by the worksheet that needs it.
        /// </summary>
        /// <param name="dr">DataRow with all values.</param>
        public virtual void PrepareForPrint(System.Data.DataRow dr)
        {
        }

        /// <summary>
        /// Generates the worksheets from transactions.
        /// </summary>
        public virtual void MakeFromTransactions()
        {
        }

        /// <summary>
        /// Generates the K4 worksheets.
        /// </summary>
        public virtual void MakeK4FromBAT()
        {
        }
        
        public virtual void SetPrelSkatt()
        {
        }

        /// <summary>
        /// Get the vardepapper collection, if it exists.
        /// </summary>
        /// <returns>Returns null if there is no vardepapper collection on this page.</returns>
        public virtual System.Collections.ObjectModel.ObservableCollection<Forms.VardepapperCollectionObject> GetVardepapperCollection()
        {
            return null;
        }

        #endregion

        #region Popup methods



        /// <summary>
        /// Set as start element in the popup menu string. 
        /// </summary>
        public void AddElementToPopupMenuString(bool setAsEndElement, bool setAsCounterElement)
        {
            // Get the current element.
            FrameworkElement sourceElement = Mouse.DirectlyOver as FrameworkElement;
            // The element under the mouse is preferred. The focused element is used when the mouse
            // is not over a FrameworkElement.
            if (sourceElement == null)
            {
                sourceElement = Keyboard.FocusedElement as FrameworkElement;
            }


            if (sourceElement == null)
            {
                return;
            }

            var tmp = sourceElement as DependencyObject;
            // Walks up the visual tree to the nearest TextBox whose name contains P_, or to a
            // RichTextBox or DataGrid, so clicking an inner part of a field selects the field
            // itself. If none is found, the original element is kept.
            while (tmp != null)
            {
                if (tmp is TextBox && (tmp as TextBox).Name.Contains("P_"))
                {
                    break;
                }
                else if (tmp is RichTextBox)
                {
                    break;
                }
                else if (tmp is DataGrid)
                {
                    break;
                }
                tmp = VisualTreeHelper.GetParent(tmp);
            }
            if (tmp != null)
            {
                sourceElement = tmp as FrameworkElement;
            }


            // Check if type is textbox.
            if (sourceElement != null && sourceElement.GetType() == typeof(TextBox))
            {
                // Only an element whose exact type is TextBox is picked, since a subclass fails
                // the GetType test. The end flag wins over the counter flag when both are set;
                // with neither flag set, the box is toggled in the element list.
                if (setAsEndElement)
                {
                    // Only one end element is kept: the previous one's border goes back to white
                    // before the new one is marked blue.
                    if (PopupMenuString_EndElement != null && PopupMenuString_EndElement.GetType() == typeof(TextBox))
                    {
                        (PopupMenuString_EndElement as TextBox).BorderBrush = Brushes.White;
                    }
                    PopupMenuString_EndElement = sourceElement;
                    if (sourceElement.GetType() == typeof(TextBox))
                    {
                        (sourceElement as TextBox).BorderBrush = Brushes.Blue;
                    }
                }
                else if (setAsCounterElement)
                {
                    // Same single-slot rule for the counter element, which is marked green.
                    if (PopupMenuString_CounterElement != null && PopupMenuString_CounterElement.GetType() == typeof(TextBox))
                    {
                        (PopupMenuString_CounterElement as TextBox).BorderBrush = Brushes.White;
                    }
                    PopupMenuString_CounterElement = sourceElement;
                    if (sourceElement.GetType() == typeof(TextBox))
                    {
                        (sourceElement as TextBox).BorderBrush = Brushes.Green;
                    }
                }
                else
                {


                    // Clicking a box twice removes it, so the list never holds duplicates; a red
                    // border marks membership and white clears it.
                    if (!PopupMenuString_ElementList.Contains(sourceElement))
                    {
                        // Check if it does not exist in the list. Then add.
                        PopupMenuString_ElementList.Add(sourceElement);
                        if (sourceElement.GetType() == typeof(TextBox))
                {
                            (sourceElement as TextBox).BorderBrush = Brushes.Red;
                        }
                    }
                    else
                {
                        // Remove if it already exists.
                        PopupMenuString_ElementList.Remove(sourceElement);
                        if (sourceElement.GetType() == typeof(TextBox))
                        {
                            (sourceElement as TextBox).BorderBrush = Brushes.White;

                        }

                    }
                }
            }
        }

        /// <summary>
        /// Builds the source text of one InitializePopupMenu case from the picked boxes and saves
        /// it to the desktop. Nothing happens unless an end element, a counter element and at least
        /// one row element are picked.
        /// </summary>
        public void CreatePopupMenuString()
        {
            if (PopupMenuString_EndElement == null || PopupMenuString_CounterElement == null || PopupMenuString_ElementList.Count == 0)
            {
                return;
            }

            // Create list of all element id:s.
            List<string> elementList = new List<string>();
            string leftTop = null;
            // The TextBox cast holds because AddElementToPopupMenuString adds only exact TextBox
            // instances. leftTop ends up as the name of the first box added to the list, by click
            // order.
            foreach (TextBox tb in PopupMenuString_ElementList)
            {
                var id = tb.Name;

                if (leftTop == null)
                {
                    leftTop = id;
                }

                elementList.Add(id);
            }

            // Get the end element.
            var endElement = (PopupMenuString_EndElement as TextBox).Name;

            // Get the counter element.
            var counterElement = (PopupMenuString_CounterElement as TextBox).Name;

            // Calculate the step size
            string[] leftTopElements = leftTop.Split(new char[] {'_'});

            // The step is the trailing '_'-separated number of the counter name minus that of
            // leftTop. Counter "P_510000018" and first element "P_510000010" give 510000018 -
            // 510000010 = 8. A trailing part that is not a number makes long.Parse throw.
            string[] counterElementElements = counterElement.Split(new char[] {'_'});

            // Finally create the step size.
            long stepSize = long.Parse(counterElementElements[counterElementElements.Length - 1]) - long.Parse(leftTopElements[leftTopElements.Length - 1]);

            // Now create the element list.

            string newPopupString = "";
            // The produced text has the same shape as the calls in SetupInfogaTaBortPopupMenu: a
            // case line for the worksheet name, then InitializePopupMenu(step, C.end,
            // tmpDefaultArray, followed by each element in click order, then break.
            newPopupString += "case C." + CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(FormNo) + ":\n";
            newPopupString += "WinSkattMain.Instance.InitializePopupMenu(" + stepSize + ", C." + endElement + ", tmpDefaultArray";

            for (int i = 0; i < elementList.Count; i++)
            {
                // Add the element to the string.
                newPopupString += ", ";
                newPopupString += "C." + elementList[i];

            }

            newPopupString += ");\n";

            newPopupString += "break;";

            elementList.Clear();

            // Save a copy in the desktop.
            var path = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\Popup menu information";
            // The file is named after the worksheet, so running this again for the same form
            // replaces the earlier file; CreateDirectory leaves an existing folder as it is.
            var file = path + "\\" + CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(FormNo) + ".txt";

            // Ensure it exists.
            var dirinfo = System.IO.Directory.CreateDirectory(path);
            System.IO.StreamWriter sw = new System.IO.StreamWriter(file);

            // Write a line of text
            sw.Write(newPopupString);

            // Close the file
            sw.Close();

            // Notify the user.
            CoreSharedResources.Dialogs.QuickMessage.Show("Popup menu string initialized, created on the desktop.", "Popup menu string initialized, created on the desktop.");
        }

        /// <summary>
        /// Setup the standard three choices popup.
        /// </summary>
        public void SetupInfogaTaBortPopupMenu(long formNo, long pageNo)
        {
            // Clearing first means that a form or page not listed below ends up with no row menu
            // registered.
            MainForm.InitializePopupMenuTargetManager.Instance.Clear();
            // The two entries offered by every menu registered below.
            string[] defaultPopupStrings = ToArray("Infoga rad", "Ta bort rad");

            if (formNo == 510)
            {
                // Arguments are the step size, the end control, the menu strings and the listed
                // control numbers. Control numbers follow PageNo * 1000 + field, so 510000010 is
                // field 10 on page 510000.
                WinSkattMain.Instance.InitializePopupMenu(8, 510000162, defaultPopupStrings, new long[] {
                    510000010,
                    510000011,
                    510000012,
                    510000013,
                    510000014,
                    510000015,
                    510000016,
                    510000017});
            }
            else if (formNo == 540)
            {    //010
                WinSkattMain.Instance.InitializePopupMenu(3, 540000072, defaultPopupStrings, new long[] {540000006,540000007});
            }
            else if (formNo == 542)
            {    //010
                WinSkattMain.Instance.InitializePopupMenu(3, 542000072, defaultPopupStrings, new long[] {542000006,542000007,542000008});
            }
            else if (formNo == 545)
            {    //010
                if (pageNo == 545000)
                {
                    // The step can also be given per element, one value per control in the same
                    // order. Here 545000160 gets 1 while the other six controls get 7.
                    WinSkattMain.Instance.InitializePopupMenu(
                        ToArray<long>(7, 7, 1, 7, 7, 7, 7), 
                        545000141,
                        defaultPopupStrings, 
                        new long[] {545000008, 545000009, 545000160, 545000010, 545000011, 545000013, 545000014});

                }
                else if (pageNo == 545005)
                {
                    WinSkattMain.Instance.InitializePopupMenu(
                        8, 
                        545005209,
                        defaultPopupStrings, 
                        new long[] {545005001, 545005002, 545005003, 545005004, 545005005, 545005006, 545005007, 545005008});
                }

            }
            else if (formNo == 546)
            {    //010
                WinSkattMain.Instance.InitializePopupMenu(
                    10, 
                    546000250, 
                    defaultPopupStrings, 
                    new long[] {546000010, 546000011, 546000012, 546000013, 546000014, 546000015, 546000016});
            }
            else if (formNo == 547)
            {    //010&5
                if (pageNo == 547000)
                {
                    WinSkattMain.Instance.InitializePopupMenu(
                        ToArray<long>(7, 7, 1, 7, 7, 7, 7), 
                        547000141, 
                        defaultPopupStrings, 
                        new long[] {547000008, 547000009, 547000160, 547000010, 547000011, 547000013, 547000014});
                }
                else if (pageNo == 547005)
                {
                    WinSkattMain.Instance.InitializePopupMenu(
                        ToArray<long>(8, 8, 8, 8, 8, 8, 8, 8), 
                        547005209, 
                        defaultPopupStrings, 
                        new long[] {547005001, 547005002, 547005003, 547005004, 547005005, 547005006, 547005007, 547005008});
                }
            }
            else if (formNo == 548)
            {    //010&5
                if (pageNo == 548000)
                {
                    WinSkattMain.Instance.InitializePopupMenu(
                        ToArray<long>(7, 7, 1, 7, 7, 7, 7), 
                        548000064, 
                        defaultPopupStrings, 
                        new long[] {548000008, 548000009, 548000160, 548000010, 548000011, 548000013, 548000014});

                    // Page 548000 registers two separate menus, each with its own end element.
                    WinSkattMain.Instance.InitializePopupMenu(
                        ToArray<long>(7, 7, 1, 7, 7, 7, 7), 
                        548000106, 
                        defaultPopupStrings, 
                        new long[] {548000071, 548000072, 548000169, 548000073, 548000074, 548000076, 548000077});
                }
                else if (pageNo == 548005)
                {
                    WinSkattMain.Instance.InitializePopupMenu(
                        8, 
                        548005209, 
                        defaultPopupStrings, 
                        new long[] {548005001, 548005002, 548005003, 548005004, 548005005, 548005006, 548005007, 548005008});
                }
            }
            else if (formNo == 613)
            {    // 1
                WinSkattMain.Instance.InitializePopupMenu(10, 613000359, defaultPopupStrings, new long[] { 613000009, 613000010, 613000011, 613000012, 613000014, 613000013 });
            }
            else if (formNo == 505)
            {    //010
                WinSkattMain.Instance.InitializePopupMenu(
                    ToArray<long>(7, 7, 7, 7, 7, 7, 1, 7), 
                    505000136, 
                    defaultPopupStrings, 
                    new long[] {505000010, 505000011, 505000012, 505000013, 505000014, 505000015, 505000160, 505000016});

            }
            else if (formNo == 515)
            {   
                WinSkattMain.Instance.InitializePopupMenu(7, 515000150, defaultPopupStrings, new long[] {515000017,515000018,515000019,515000020,515000021,515000022,515000023});
            }
            else if (formNo == 525)
            {   
                if (pageNo == 525000)
                {
                    WinSkattMain.Instance.InitializePopupMenu(10, 525000311, defaultPopupStrings, new long[] {525000101, 525000102, 525000104, 525000105, 525000106, 525000107, 525000108, 525000109});
                }
                // This is a separate if rather than else if; because pageNo cannot equal both
                // values, at most one menu is registered.
                if (pageNo == 525005)
                {
                    WinSkattMain.Instance.InitializePopupMenu(8, 525005210, defaultPopupStrings, new long[] { 525005010, 525005011, 525005013, 525005014, 525005015, 525005016, 525005017 });
                }
            }
            else if (formNo == 527)
            {
                WinSkattMain.Instance.InitializePopupMenu(10, 527000245, defaultPopupStrings, new long[] { 527000010, 527000011, 527000012, 527000013, 527000014, 527000015 });
            }
            else if (formNo == 330)
            {  
                WinSkattMain.Instance.InitializePopupMenu(7, 330000150, defaultPopupStrings, new long[] {330000017,330000018,330000019,330000020,330000021,330000022,330000023});
            }
            else if (formNo == 265)
            {  
                if (pageNo == 265000)
                {
                    WinSkattMain.Instance.InitializePopupMenu(5, 265000115, defaultPopupStrings,
                        new long[] { 265000070, 265000071, 265000072, 265000073 });
                }
                else if (pageNo == 265005)
                {
                    WinSkattMain.Instance.InitializePopupMenu(10, 265005191, defaultPopupStrings,
                        new long[] { 265005001, 265005002, 265005003, 265005004, 265005005, 265005006, 265005306 });
                }
                else if (pageNo == 265010)
                {
                    WinSkattMain.Instance.InitializePopupMenu(4, 265010073, defaultPopupStrings,
                        new long[] { 265010001, 265010002, 265010003 });
                }
            }
            else if (formNo == 272)
            {  
                WinSkattMain.Instance.InitializePopupMenu(10, 272000220, defaultPopupStrings, new long[] {272000020,272000021,272000022,272000023,272000024,272000025,272000026,272000027});
            }
            else if (formNo == 850)
            {  
                WinSkattMain.Instance.InitializePopupMenu(10, 850000220, defaultPopupStrings, new long[] {850000010,850000011,850000012,850000013,850000014,850000015,850000016});
            }
            else if (formNo == 865)
            {  
                WinSkattMain.Instance.InitializePopupMenu(10, 865000220, defaultPopupStrings, new long[] {865000010,865000011,865000012,865000013,865000014,865000015,865000016});
            }
            else if (formNo == 225)
            {
                if (pageNo == 225000)
                {
                    WinSkattMain.Instance.InitializePopupMenu(7, 225000064, defaultPopupStrings, new long[] { 225000008, 225000009, 225000010, 225000011, 225000013, 225000014 });
                }
                else if (pageNo == 225005)
                {
                    // Two menus on page 225005, as on page 548000.
                    WinSkattMain.Instance.InitializePopupMenu(7, 225005211, defaultPopupStrings, new long[] { 225005169, 225005170, 225005172, 225005173, 225005174, 225005175 });
                    WinSkattMain.Instance.InitializePopupMenu(7, 225005320, defaultPopupStrings, new long[] { 225005278, 225005279, 225005281, 225005282, 225005283, 225005284 });
                }
            }
            else if (formNo == 228)
            {
                if (pageNo == 228000)
                {
                    WinSkattMain.Instance.InitializePopupMenu(8, 228000169, defaultPopupStrings, new long[] { 228000001, 228000002, 228000003, 228000004, 228000005, 228000006, 228000007, 228000008 });
                }
                else if (pageNo == 228005)
                {
                    WinSkattMain.Instance.InitializePopupMenu(8, 228005209, defaultPopupStrings, new long[] { 228005001, 228005002, 228005003, 228005004, 228005005, 228005006, 228005007, 228005008 });
                }
            }
        }

        /// <summary>
        /// Builds a plain WinSkattFormWorksheet that carries the template's page, copy number and
        /// popup configuration. It does not go through CreateTemplateForm, so the copy runs this
        /// class's virtual methods, not those of the template's own type.
        /// </summary>
        public static WinSkattFormWorksheet SetupTemporaryLower(WinSkattFormWorksheet template)
        {
            // Saved before construction, because the constructor replaces the shared target with
            // the new form.
            setupTemporaryHelper = MainForm.InitializePopupMenuTargetManager.mainFormInstance;

            var newForm = new WinSkattFormWorksheet(template.PageNo, template.MultNo);
            // Puts the template back as the shared target after the constructor set it to newForm;
            // CleanTemporary later restores the value saved above.
            MainForm.InitializePopupMenuTargetManager.mainFormInstance = template;
            newForm.FormNo = MainForm.PageNoToFormNo(template.PageNo);
            newForm.PageNo = template.PageNo;
            newForm.MultNo = template.MultNo;

            // These assignments copy references, so the copy and the template share the same list
            // and arrays. Changes made through the copy's list or arrays appear in the template's,
            // while nulling the copy's fields in CleanTemporary leaves the template untouched.
            newForm.PopupMenuString_ElementList = template.PopupMenuString_ElementList;
            newForm.PopupMenuString_CounterElement = template.PopupMenuString_CounterElement;
            newForm.PopupMenuString_EndElement = template.PopupMenuString_EndElement;

            // This following is needed by ProcessRightMouseButtonDown. For now we just copy the needed information manually, but this should be fixed at a higher level later on if possible.
            newForm.PopupMenu1Elements = template.PopupMenu1Elements;
            newForm.PopupMenu1EndElement = template.PopupMenu1EndElement;
            newForm.PopupMenu1StepSize = template.PopupMenu1StepSize;
            newForm.PopupMenu1Used = template.PopupMenu1Used;

            newForm.PopupMenu2Elements = template.PopupMenu2Elements;
            newForm.PopupMenu2EndElement = template.PopupMenu2EndElement;
            newForm.PopupMenu2StepSize = template.PopupMenu2StepSize;
            newForm.PopupMenu2Used = template.PopupMenu2Used;

            newForm.PopupMenu3Elements = template.PopupMenu3Elements;
            newForm.PopupMenu3EndElement = template.PopupMenu3EndElement;
            newForm.PopupMenu3StepSize = template.PopupMenu3StepSize;
            newForm.PopupMenu3Used = template.PopupMenu3Used;

            return newForm;
        }


        /// <summary>
        /// Same as SetupTemporaryLower, but the copy comes from
        /// WinSkattMain.Instance.CreateTemplateForm, so overrides such as SumAll on that created
        /// type apply.
        /// </summary>
        public static WinSkattFormWorksheet SetupTemporary(WinSkattFormWorksheet template)
        {
            setupTemporaryHelper = MainForm.InitializePopupMenuTargetManager.mainFormInstance;

            var newForm = WinSkattMain.Instance.CreateTemplateForm(template.PageNo, template.MultNo) as WinSkattFormWorksheet;
            // The target is set to the template, not to newForm; the previous value stays in
            // setupTemporaryHelper until CleanTemporary runs.
            MainForm.InitializePopupMenuTargetManager.mainFormInstance = template;
            newForm.FormNo = MainForm.PageNoToFormNo(template.PageNo);
            newForm.PageNo = template.PageNo;
            newForm.MultNo = template.MultNo;

            newForm.PopupMenuString_ElementList = template.PopupMenuString_ElementList;
            newForm.PopupMenuString_CounterElement = template.PopupMenuString_CounterElement;
            newForm.PopupMenuString_EndElement = template.PopupMenuString_EndElement;

            // This following is needed by ProcessRightMouseButtonDown. For now we just copy the needed information manually, but this should be fixed at a higher level later on if possible.
            newForm.PopupMenu1Elements = template.PopupMenu1Elements;
            newForm.PopupMenu1EndElement = template.PopupMenu1EndElement;
            newForm.PopupMenu1StepSize = template.PopupMenu1StepSize;
            newForm.PopupMenu1Used = template.PopupMenu1Used;

            newForm.PopupMenu2Elements = template.PopupMenu2Elements;
            newForm.PopupMenu2EndElement = template.PopupMenu2EndElement;
            newForm.PopupMenu2StepSize = template.PopupMenu2StepSize;
            newForm.PopupMenu2Used = template.PopupMenu2Used;

            newForm.PopupMenu3Elements = template.PopupMenu3Elements;
            newForm.PopupMenu3EndElement = template.PopupMenu3EndElement;
            newForm.PopupMenu3StepSize = template.PopupMenu3StepSize;
            newForm.PopupMenu3Used = template.PopupMenu3Used;

            return newForm;
        }

        /// <summary>
        /// Creates a worksheet for a page and copy number without a template. The new form itself
        /// becomes the shared target, and no popup configuration is copied.
        /// </summary>
        public static WinSkattFormWorksheet SetupTemporary(long pageNo, long multNo)
        {
            setupTemporaryHelper = MainForm.InitializePopupMenuTargetManager.mainFormInstance;

            var newForm = WinSkattMain.Instance.CreateTemplateForm(pageNo, multNo) as WinSkattFormWorksheet;
            MainForm.InitializePopupMenuTargetManager.mainFormInstance = newForm;
            newForm.FormNo = MainForm.PageNoToFormNo(pageNo);
            newForm.PageNo = pageNo;
            newForm.MultNo = multNo;

            return newForm;
        }

        /// <summary>
        /// Removes references and family to other properties that may not need to be kept. Call this function after the worksheet is not needed anymore.
        /// </summary>
        public static void CleanTemporary(WinSkattFormWorksheet worksheet)
        {
            // Restores the target saved by the most recent SetupTemporary* call. Each setup has to
            // be paired with one clean, in order, for the shared target to end up where it
            // started.
            MainForm.InitializePopupMenuTargetManager.mainFormInstance = setupTemporaryHelper;

            // Only the copy's references are dropped; the template keeps its own list and arrays.
            worksheet.PopupMenuString_ElementList = null;
            worksheet.PopupMenuString_CounterElement = null;
            worksheet.PopupMenuString_EndElement = null;
            worksheet.PopupMenu1Elements = null;
            worksheet.PopupMenu2Elements = null;
            worksheet.PopupMenu3Elements = null;
        }

        // A simple shortcut... This method of calling is a bit more complicated, so let's wrap it up in a single simple function to avoid confusion later on.
        public static int ProcessRightMouseButtonDown_External(long controlNo, long choice, WinSkattFormWorksheet worksheet)
        {
            // Runs this class's right-click handling against a copy of worksheet that carries its
            // popup configuration.
            var temp = WinSkattFormWorksheet.SetupTemporaryLower(worksheet);
            // ProcessRightMouseButtonDown calls SetupTemporary itself, which overwrites
            // setupTemporaryHelper with the worksheet set as target just above. Saving and
            // restoring the slot here lets the final CleanTemporary put back the target that was
            // in place before this call.
            var savedHelper = setupTemporaryHelper;
            int retVal = temp.ProcessRightMouseButtonDown(controlNo, choice);
            setupTemporaryHelper = savedHelper;
            WinSkattFormWorksheet.CleanTemporary(temp);
            return retVal;
        }

        #endregion
    }
}
