/*
 * Drives page 1 of form 225. It centres on a nine-row part A grid in which each row takes seven
 * consecutive control numbers from 225000008, and each row keeps its date in a separate field from
 * 225000160 to 225000168. Parts C and D are filled only during import. Edits arrive through
 * ProcessControl, which averages values, recomputes the touched row's cost, gain and loss and then
 * recalculates the page. Right-click handlers insert or remove rows and shift the date fields to
 * match. MakeFromTransactions deletes all mults of the form and refills them from the transaction
 * list, using the section cursor fields and opening new mults when a section is full.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO.Packaging;
using System.Data;
using System.Linq;

using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CoreSharedResources.Dialogs;

using CommonWinSkattFunctions;
using WinSkattDialogs;
using WinSkattMainClass;

namespace Forms
{
    /// <summary>
    /// In a part A row, offsets from the row's first control are +0 (the value passed as antal), +1
    /// designation and date-bearing column, +2 sale price, +3 cost amount (omkostnadsbelopp), +5
    /// gain and +6 loss. SetToSectionA writes this layout and ProcessOneRowPage1 reads it.
    /// </summary>
    public class P_K4_1 : P_K4
    {
        //used to calculate the row from Specifikation to be written by MakeFromTransactions
        private long multNo = 1;
        /// <summary>
        /// Next part A row start to fill during import. It advances by 7 per written sale and goes
        /// back to 225000008 once it passes stopControlNoSectA (225000064, the ninth row).
        /// </summary>
        private long startControlNoSectA = 0;
        private long stopControlNoSectA = 0;
        /// <summary>
        /// Base of the part A date fields. countSectA is added to it, so the n-th sale written on a
        /// mult (counting from 0) gets date field 225000160 + n.
        /// </summary>
        private long dateControlNoSectA = 0;
        /// <summary>
        /// Per-section mult counters. multNo is reloaded from one of these before each write, so
        /// parts A, C and D each fill their own run of mults starting at 1.
        /// </summary>
        private long multNoSectA = 1;
        /// <summary>
        /// Part A rows already written on the current mult. It is reset to 0 whenever a new mult is
        /// started.
        /// </summary>
        private long countSectA = 0;
        /// <summary>
        /// Part C rows run from 225005169 to 225005211 in steps of 7, which gives seven rows per
        /// mult. Part D does the same from 225005278 to 225005320.
        /// </summary>
        private long startControlNoSectC = 0;
        private long stopControlNoSectC = 0;
        private long multNoSectC = 1;
        private long startControlNoSectD = 0;
        private long stopControlNoSectD = 0;
        private long multNoSectD = 1;
        /// <summary>
        /// Part chosen for the transaction being imported. All three are reset for each row, and
        /// exactly one is then set.
        /// </summary>
        private bool IsSectionA = false;
        private bool IsSectionC = false;
        private bool IsSectionD = false;
        /// <summary>
        /// warnLowOmkostnadsBelopp makes the low-cost question appear at most once per import.
        /// correctionOmkostnadsBelopp records a Yes answer, so CorrectionOmkBelopp runs after every
        /// row has been placed.
        /// </summary>
        private bool warnLowOmkostnadsBelopp = false;
        private bool correctionOmkostnadsBelopp = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="P_K4_1" /> class.
        /// </summary>
        public P_K4_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Sets the barcodes and taxation year in every case. The popup menus, date markers and
        /// hyperlinks are set up only when IsFarProcess is false. UpdatePage1 runs in both cases.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            //Get the appropriate barcode for GHOST worksheet

            base.SetField(225000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(225, "1"));
            base.SetField(225005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(225, "2"));

            SetBeskattningsAr(225000006);

            if (!IsFarProcess)
            {
                //Create right-click-menu

                InitializePopupMenu(7, 225000064,
                    ToArray("Ange datum", "Ta bort datum"),
                    new long[] { 225000008 });
                // Each of these loops steps by 7 from a control in row 1 to the same column in row
                // 9 (for example 225000008, 225000015 … 225000064), so all nine rows of that
                // column are handled.
                for (long ix = 225000008; ix <= 225000064; ix += 7)
                {
                    InitializePopupMenu(ix);
                }

                InitializePopupMenu(7, 225000065,
                   ToArray("Ange datum", "Ta bort datum"),
                   new long[] { 225000009 });
                // Column +1 is the date-bearing column. The text of its menu is chosen later by
                // ProcessDynamicContextPopUpMenuItems, depending on whether the row has a stored
                // date.
                for (long ix = 225000009; ix <= 225000065; ix += 7)
                {
                    InitializePopupMenu(ix);
                }

                // Column +2 gets the insert/remove row items. ProcessRightMouseButtonDown passes
                // those choices to ProcessRightMouseButtonDown_External and then MoveDateRow.
                InitializePopupMenu(7, 225000066,
                   ToArray("Infoga rad", "Ta bort rad"),
                   new long[] { 225000010 });

                for (long ix = 225000010; ix <= 225000066; ix += 7)
                {
                    InitializePopupMenu(ix);
                }

                // Column +3 (cost amount) gets no fixed item list here. Its single item comes from
                // ProcessDynamicContextPopUpMenuItems and reflects whether the user has overridden
                // the automatic value.
                for (long ix = 225000011; ix <= 225000067; ix += 7)
                {
                    InitializePopupMenu(ix);
                }

                // Removes any old markers and draws one for each date already stored on this mult.
                InitDateNotification();

                GetValuesFromBSA();

                if (GetMainForm() == 102 || GetMainForm() == 0)
                {
                    // Only enable show worksheet for NR forms.
                    EnableControls(true, 225000900, 225000901, 225000902);

                    // ProcessLeftButtonClicked reads these texts back. For 225000901 the text
                    // "2198" picks the target form, while 225000900 and 225000902 are redirected
                    // to "P_1" there whatever their text says.
                    SetHyperlinkText(225000900, "7.4");
                    SetHyperlinkText(225000901, "2198");
                    SetHyperlinkText(225000902, "8.3");
                }
                else
                {
                    EnableControls(false, 225000900, 225000901, 225000902);
                }
            }

            UpdatePage1();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        /// <summary>
        /// Handles a changed control in this order: date validation, then the date column (ditto
        /// copying and the date dialog), then the row recompute, then UpdatePage1. Sale price and
        /// cost changes also rebuild the template form and its menus.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            if (controlNo == 225000004)
            {
                CheckDate(controlNo);
            }
            else if (controlNo == 225000009 | controlNo == 225000016 | controlNo == 225000023
               | controlNo == 225000030 | controlNo == 225000037 | controlNo == 225000044
               | controlNo == 225000051 | controlNo == 225000058 | controlNo == 225000065)
            {
                //A ditto mark copies the value from the row above
                if (controlNo > 225000009)
                {
                    // Either a double quote or a plus sign counts as a ditto mark. controlNo - 7
                    // is the same column one row up; row 1 (225000009) is excluded by the check
                    // above.
                    if (GetXField(controlNo) == "\"" || GetXField(controlNo) == "+")
                    {
                        SetField(controlNo, GetXField(controlNo - 7));
                    }
                }
                // Maps the control to its row's date field by dividing the field number by 7,
                // subtracting 1 and adding 225000160. A field number of 16 gives 16 / 7 = 2, so
                // 225000161. A field number of 65 gives 9 - 1 = 8, so 225000168.
                long idx = (Math.Abs(MainForm.ControlNoToFieldNo(controlNo) / 7)) - 1 + 225000160;

                // The dialog opens only when the rbK4Datum context button is not set for this form
                // and mult.
                if (!WinSkattMain.Instance.AppData.GetContextButtonStatus(FormNo, MultNo, "rbK4Datum"))
                {
                    DateK4Dlg dialog = new DateK4Dlg(false);
                    // Pre-fills the stored date in hyphenated form, or leaves the dialog blank
                    // when no date is stored.
                    dialog.SetDate(Date.DateWithHyphen(GetXField(idx, MultNo)) != "" ? Date.DateWithHyphen(GetXField(idx, MultNo)) : "");
                    dialog.ShowDialog();
                    // The dialog reports through the static DateK4Dlg.Date and DateK4Dlg.Cancel.
                    // An empty date without Cancel means the user cleared it.
                    if (DateK4Dlg.Date != "")
                    {
                        // Fetch the used acquisition value from form 2198.
                        SetField(controlNo + 2, GetUtnyttjatAnskVarde2198(GetXField(controlNo - 1), GetXField(controlNo), DateK4Dlg.Date), MultNo);
                        SetupDateNotification(GetControlObject(controlNo) as TextBox, DateK4Dlg.Date);
                        SetField(idx, DateK4Dlg.Date, MultNo);
                    }
                    else
                    {
                        // Cancel keeps the stored date. Only an explicit clear removes it and
                        // redraws the markers.
                        if (!DateK4Dlg.Cancel)
                        {
                            // Remove date notification
                            InitDateNotification();
                            SetField(idx, "", MultNo);
                        }
                    }
                }
            }
            else if (controlNo >= 225000160 && controlNo <= 225000168)
            {
                CheckDate(controlNo);
            }

            //PROCESS AVERAGE VALUE
            switch (controlNo)
            {
                // A change in column +0, +1 or +2, or in the row's date field, goes through
                // GetAverageValue and then recomputes the row through its +6 control. Columns +3,
                // +5 and +6 need only the recompute. The same pattern repeats for all nine rows, 7
                // control numbers apart.
                case 225000008:
                case 225000009:
                case 225000010:
                case 225000160:
                    GetAverageValue(225000008, 225000009, 225000160, 225000010);
                    ProcessOneRowPage1(225000014);
                    break;
                case 225000011:
                case 225000013:
                case 225000014:
                    ProcessOneRowPage1(225000014);
                    break;
                case 225000015:
                case 225000016:
                case 225000017:
                case 225000161:
                    GetAverageValue(225000015, 225000016, 225000161, 225000017);
                    ProcessOneRowPage1(225000021);
                    break;
                case 225000018:
                case 225000020:
                case 225000021:
                    ProcessOneRowPage1(225000021);
                    break;
                case 225000022:
                case 225000023:
                case 225000024:
                case 225000162:
                    GetAverageValue(225000022, 225000023, 225000162, 225000024);
                    ProcessOneRowPage1(225000028);
                    break;
                case 225000025:
                case 225000027:
                case 225000028:
                    ProcessOneRowPage1(225000028);
                    break;
                case 225000029:
                case 225000030:
                case 225000031:
                case 225000163:
                    GetAverageValue(225000029, 225000030, 225000163, 225000031);
                    ProcessOneRowPage1(225000035);
                    break;
                case 225000032:
                case 225000034:
                case 225000035:
                    ProcessOneRowPage1(225000035);
                    break;
                case 225000036:
                case 225000037:
                case 225000038:
                case 225000164:
                    GetAverageValue(225000036, 225000037, 225000164, 225000038);
                    ProcessOneRowPage1(225000042);
                    break;
                case 225000039:
                case 225000041:
                case 225000042:
                    ProcessOneRowPage1(225000042);
                    break;
                case 225000043:
                case 225000044:
                case 225000045:
                case 225000165:
                    GetAverageValue(225000043, 225000044, 225000165, 225000045);
                    ProcessOneRowPage1(225000049);
                    break;
                case 225000046:
                case 225000048:
                case 225000049:
                    ProcessOneRowPage1(225000049);
                    break;
                case 225000050:
                case 225000051:
                case 225000052:
                case 225000166:
                    GetAverageValue(225000050, 225000051, 225000166, 225000052);
                    ProcessOneRowPage1(225000056);
                    break;
                case 225000053:
                case 225000055:
                case 225000056:
                    ProcessOneRowPage1(225000056);
                    break;
                case 225000057:
                case 225000058:
                case 225000059:
                case 225000167:
                    GetAverageValue(225000057, 225000058, 225000167, 225000059);
                    ProcessOneRowPage1(225000063);
                    break;
                case 225000060:
                case 225000062:
                case 225000063:
                    ProcessOneRowPage1(225000063);
                    break;
                case 225000064:
                case 225000065:
                case 225000066:
                case 225000168:
                    GetAverageValue(225000064, 225000065, 225000168, 225000066);
                    ProcessOneRowPage1(225000070);
                    break;
                case 225000067:
                case 225000069:
                case 225000070:
                    ProcessOneRowPage1(225000070);
                    break;
                default:
                    break;
            }

            if (controlNo == 225000322)
            {
                //SUMMERING
                SumLinkedForms(102, 225);
            }

            // Recalculates page 1 after any control change, including changes the switch above did
            // not match.
            UpdatePage1();

            // Only edits to the sale price (+2) or cost amount (+3) of a row rebuild the template
            // form for this mult.
            if (controlNo == 225000010 | controlNo == 225000011
                 | controlNo == 225000017 | controlNo == 225000018
            | controlNo == 225000024 | controlNo == 225000025
            | controlNo == 225000031 | controlNo == 225000032
            | controlNo == 225000038 | controlNo == 225000039
            | controlNo == 225000045 | controlNo == 225000046
            | controlNo == 225000052 | controlNo == 225000053
            | controlNo == 225000059 | controlNo == 225000060
            | controlNo == 225000066 | controlNo == 225000067)
            {
                WinSkattMain.Instance.CreateTemplateForm(225000, MultNo);

                //Redo the popup menus due to the group delete functionality.
                SetupInfogaTaBortPopupMenu(225, 225000);
            }
            return 0;
        }

        /// <summary>
        /// Scans every mult of form 228, 22 rows per mult, each 8 controls wide from 228000001 to
        /// 228000169. It returns the absolute value of field +5 of the first row whose designation,
        /// date and antal match and whose type starts with "f" in any case. It returns 0 when no
        /// row matches.
        /// </summary>
        private long GetUtnyttjatAnskVarde2198(string antal, string beteckning, string date)
        {
            long inmaningsDatum = 0;
            // Get utnyttjatAnskaffningsVarde from the 2198 form where we have it saved in multiple blobs. 
            for (long mult = GetFirstMultNoInForm(228); mult != 0; mult = GetNextMultNoInForm(228, mult))
            {
                for (long i = 228000001; i <= 228000169; i += 8)
                {
                    // Within each row, +0 is the designation, +1 the date, +2 the type, +3 antal
                    // and +5 the value returned.
                    string accountID = GetXField(i, mult);
                    string dateInfo = GetXField(i + 1, mult);
                    string typInfo = GetXField(i + 2, mult);
                    string antalInfo = GetXField(i + 3, mult);

                    //Kolla med insatt data innan summering av rad
                    if (accountID == beteckning && dateInfo == date.Replace("-", "") && typInfo.ToLower().StartsWith("f") && antalInfo.Replace("-", "") == antal)
                    {
                        // Hyphens are stripped from the dialog date and from the stored antal
                        // before comparing, so a stored "-100" matches antal "100". The sign of
                        // the returned value is dropped.
                        return Math.Abs(FormatString.StringToLong(GetXField(i + 5, mult).ToString()));
                    }
                    
                }
              
            }
            // inmaningsDatum is never changed, so reaching this point returns 0.
            return inmaningsDatum;
        }

        /// <summary>
        /// Builds the right-click item texts for a control and returns null for any control not
        /// listed. ProcessRightMouseButtonDown treats choice 1 as the first item (set or change
        /// date) and choice 2 as the second (remove date), matching the order used here.
        /// </summary>
        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            string[] retStr = null;
            switch (controlNo)
            {
                case 225000009:
                case 225000016:
                case 225000023:
                case 225000030:
                case 225000037:
                case 225000044:
                case 225000051:
                case 225000058:
                case 225000065:

                    // Same date-field mapping as in ProcessControl. The change/remove pair appears
                    // only when this row already has a date; otherwise the only item is to set
                    // one.
                    long idx = (Math.Abs(MainForm.ControlNoToFieldNo(controlNo) / 7)) - 1 + 225000160;
                    if (GetXField(idx, MultNo) != "")
                    {
                        retStr = new string[2] { "Ändra/Visa datum", "Ta bort datum" };
                    }
                    else
                    {
                        retStr = new string[1] { "Ange datum" };
                    }
                    break;
                case 225000011:
                case 225000018:
                case 225000025:
                case 225000032:
                case 225000039:
                case 225000046:
                case 225000053:
                case 225000060:
                case 225000067:
                    // The flag tells whether the user has overridden the cost amount. In that case
                    // the item offers to switch the automatic calculation back on.
                    if (IsUserChangedField(controlNo))
                    {
                        retStr = new string[1] { "Koppla på automatiken igen" };
                    }
                    else
                    {
                        retStr = new string[1] { "Automatiken är påslagen..." };
                    }
                    break;
                case 225000008:
                case 225000010:
                case 225000015:
                case 225000017:
                case 225000022:
                case 225000024:
                case 225000029:
                case 225000031:
                case 225000036:
                case 225000038:
                case 225000043:
                case 225000045:
                case 225000050:
                case 225000052:
                case 225000057:
                case 225000059:
                case 225000064:
                case 225000066:
                    // Columns +0 and +2 of each row offer row insertion and removal.
                    retStr = new string[2] { "Infoga rad", "Ta bort rad" };
                    break;
                default:
                    break;
            }

            return retStr;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            switch (controlNo)
            {
                case 225000011:
                case 225000018:
                case 225000025:
                case 225000032:
                case 225000039:
                case 225000046:
                case 225000053:
                case 225000060:
                case 225000067:
                    // Clearing the override flag lets ProcessOneRowPage1 (controlNo + 3 is the
                    // row's +6 control) apply the rule again that the cost amount is at least 20 %
                    // of the sale price.
                    SetUserChangedField(controlNo, false);
                    ProcessOneRowPage1(controlNo + 3);
                    break;
                case 225000008:
                case 225000015:
                case 225000022:
                case 225000029:
                case 225000036:
                case 225000043:
                case 225000050:
                case 225000057:
                case 225000064:

                    // For column +0 the date field is found through column +1, the same mapping
                    // the date column uses.
                    long idx = (Math.Abs(MainForm.ControlNoToFieldNo(controlNo + 1) / 7)) - 1 + 225000160;

                    // The dates are shifted only when the external row handler returns 1. Any
                    // other result stops here and leaves the dates as they are.
                    if (ProcessRightMouseButtonDown_External(controlNo, choice, this) != 1)
                    {
                        return 0;
                    }
                    // Shifts the date fields so each date stays with its row after the insert or
                    // removal.
                    MoveDateRow(idx, choice);

                    break;
                case 225000009:
                case 225000016:
                case 225000023:
                case 225000030:
                case 225000037:
                case 225000044:
                case 225000051:
                case 225000058:
                case 225000065:

                    idx = (Math.Abs(MainForm.ControlNoToFieldNo(controlNo) / 7)) - 1 + 225000160;
                    if (choice == 1)
                    {
                        DateK4Dlg dialog = new DateK4Dlg(false);
                        // Unlike ProcessControl, this pre-fills today's date when the row has no
                        // stored date.
                        dialog.SetDate(Date.DateWithHyphen(GetXField(idx, MultNo)) != "" ? Date.DateWithHyphen(GetXField(idx, MultNo)) : DateTime.Today.ToShortDateString());
                        dialog.ShowDialog();
                        if (DateK4Dlg.Date != "")
                        {
                            SetupDateNotification(GetControlObject(controlNo) as TextBox, DateK4Dlg.Date);
                            SetField(idx, DateK4Dlg.Date, MultNo);
                        }
                        else
                        {
                            // Cancel leaves the date untouched. Closing with an empty date clears
                            // it and rebuilds the markers.
                            if (!DateK4Dlg.Cancel)
                            {
                                SetField(idx, "", MultNo);
                                InitDateNotification();
                            }
                        }
                    }
                    // Choice 2 removes the date without a dialog.
                    if (choice == 2)
                    {
                        SetField(idx, "", MultNo);
                        InitDateNotification();
                    }
                    break;

                case 225000010:
                case 225000017:
                case 225000024:
                case 225000031:
                case 225000038:
                case 225000045:
                case 225000052:
                case 225000059:
                case 225000066:

                    // For column +2, controlNo - 1 is the row's date column.
                    idx = (Math.Abs(MainForm.ControlNoToFieldNo(controlNo - 1) / 7)) - 1 + 225000160;

                    // Here the external handler receives the active worksheet form rather than
                    // this page.
                    if (ProcessRightMouseButtonDown_External(controlNo, choice, WinSkattMain.Instance.ActiveForm as WinSkattFormWorksheet) != 1)
                    {
                        return 0;
                    }

                    MoveDateRow(idx, choice);
                    break;

                default:
                    // Any other control goes straight to the external handler, and its result is
                    // ignored.
                    ProcessRightMouseButtonDown_External(controlNo, choice, this);

                    break;
            }
            return 0;
        }

        /// <summary>
        /// Shifts the nine date fields 225000160 to 225000168. With toControlNo 225000161, choice 1
        /// copies 167 into 168, 166 into 167 and so on down to 161 into 162, then clears 161, so
        /// the date that was in 168 is lost. Choice 2 copies 162 into 161 and so on through 168
        /// into 167, then clears 168.
        /// </summary>
        private void MoveDateRow(long toControlNo, long choice)
        {
            long lastIdx = 225000168;

            if (choice == 1)
            {
                long lastControlNo = lastIdx - 1;

                while (toControlNo < lastIdx)
                {
                    string value = GetXField(lastControlNo--);
                    SetField(lastIdx--, value);
                }

                SetField(toControlNo, "");
            }

            if (choice == 2)
            {
                for (long i = toControlNo + 1; i <= lastIdx; i++)
                {
                    string value = GetXField(i);
                    SetField(toControlNo, value);
                    toControlNo++;
                }

                SetField(lastIdx, "");
            }

            // Markers and popup menus depend on which date fields are filled, so both are rebuilt
            // after the shift.
            InitDateNotification();
            SetupInfogaTaBortPopupMenu(FormNo, PageNo);
        }

        /// <summary>
        /// Initialize Notification to be displayed next to date that has been changed by user.
        /// </summary>
        public void InitDateNotification()
        {
            // Clears the old markers first so none are duplicated. It then draws one on each
            // date-column text box whose row has a stored date.
            RemoveDateNotification();

            for (long ix = 225000009; ix <= 225000065; ix += 7)
            {
                long idx = Math.Abs(MainForm.ControlNoToFieldNo(ix) / 7) - 1 + 225000160;
                if (GetXField(idx, MultNo) != "")
                {
                    SetupDateNotification(GetControlObject(ix) as TextBox, GetXField(idx, MultNo));
                }
            }
        }

        /// <summary>
        /// Draws a small blue triangle in the top-right corner of the text box and sets a tooltip
        /// with the hyphenated date. A null box is ignored, and the box is expected to sit directly
        /// on a Canvas.
        /// </summary>
        public void SetupDateNotification(TextBox target, string date)
        {
            if (target == null)
            {
                return;
            }

            // The points (0,0), (-5,0) and (0,5) form a right triangle with its right angle at the
            // origin. Placing the origin at left + width - 1 and top + 1 of the box makes it fill
            // the box's corner.
            double triangleSize = 5;

            Polygon triangle = new Polygon();
            triangle.Stroke = System.Windows.Media.Brushes.Black;
            triangle.Fill = System.Windows.Media.Brushes.Blue;
            triangle.StrokeThickness = 0.2;
            Point Point1 = new Point(0, 0);
            Point Point2 = new Point(-triangleSize, 0);
            Point Point3 = new Point(0, triangleSize);
            PointCollection PointCollection1 = new PointCollection();
            PointCollection1.Add(Point1);
            PointCollection1.Add(Point2);
            PointCollection1.Add(Point3);
            triangle.Points = PointCollection1;
            // The triangle is neither hit-testable nor focusable, so clicks and keyboard focus
            // still reach the text box beneath it.
            triangle.IsHitTestVisible = false;
            triangle.Focusable = false;

            Canvas canvas = target.Parent as Canvas;
            canvas.Children.Add(triangle);
            // RemoveDateNotification finds the markers by this name.
            triangle.Name = "DateNotification";

            double bottom = 1;

            Canvas.SetTop(triangle, Canvas.GetTop(target) + bottom);
            Canvas.SetLeft(triangle, Canvas.GetLeft(target) + target.Width - bottom);

            target.ToolTip = "Transaktionsdatum: " + Date.DateWithHyphen(date);

            canvas.UpdateLayout();
        }

        /// <summary>
        /// Walks all controls collected from the page Canvas. It clears the tooltip of every
        /// TextBox, not only the date boxes, and detaches polygons named DateNotification from
        /// their parent Canvas. Exact type comparisons are used, so subclasses of TextBox or
        /// Polygon are not matched.
        /// </summary>
        public void RemoveDateNotification()
        {
            List<object> list = new List<object>();
            MainCore.GetAllControls(Canvas, ref list);

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].GetType() == typeof(TextBox))
                {
                    (list[i] as TextBox).ToolTip = null;
                }

                if (list[i].GetType() == typeof(Polygon))
                {
                    Polygon polygon = list[i] as Polygon;

                    if (polygon.Name == "DateNotification" && polygon.Parent.GetType() == typeof(Canvas))
                        (polygon.Parent as Canvas).Children.Remove(polygon);
                }
            }

            list.Clear();
        }

        /// <summary>
        /// Opens the form behind a hyperlink at a given field. 225000900 and 225000902 go to P_1 at
        /// 102000042 and 102000057. 225000901 goes to the form named by its link text at 228000001.
        /// </summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            switch (controlNo)
            {
                case 225000900:
                case 225000901:
                case 225000902:
                    string hyperlinkText = GetHyperlinkText(controlNo);
                    // inmaningsDatum holds the control number whose field is shown in the target
                    // form.
                    long inmaningsDatum = 0;
                    if (controlNo == 225000900)
                    {
                        hyperlinkText = "P_1";
                        inmaningsDatum = 102000042;
                    }
                    else if (controlNo == 225000902)
                    {
                        hyperlinkText = "P_1";
                        inmaningsDatum = 102000057;
                    }
                    else
                    {
                        inmaningsDatum = 228000001;
                    }
                    long formNo = GetFormNoFromHyperlinkText(hyperlinkText);
                    // The first free mult of the target form is the default target.
                    long multNo = GetFirstFreeMultNoInForm(formNo);

                    //use the same mult for NR attachments 
                    Form form = FormModel.GetForm(FormNo, MultNo);
                    // For an existing form that is not a main form, the mult already linked to
                    // this form is reused. Failing that, a multiple form whose first free mult is
                    // above 1 falls back to its first mult.
                    if (FormExist(formNo) && !(ApplicationInfo.FormInfo.IsMainForm(formNo)))
                    {
                        if(FormModel.GetFirstFormLinkedToForm(formNo, form)!=null)
                        {
                            multNo = FormModel.GetFirstFormLinkedToForm(formNo, form).MultNo;
                        }
                        else if (ApplicationInfo.FormInfo.IsMultiple(formNo) && multNo > 1)
                        {
                            multNo = GetFirstMultNoInForm(formNo);
                        }
                    }

                    WinSkattMain.Instance.ShowForm(formNo, 0, MainForm.ControlNoToFieldNo(inmaningsDatum), multNo);
                    break;

                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Recomputes one part A row, given its +6 control: controlNo - 4 is the sale price,
        /// controlNo - 3 the cost amount, controlNo - 1 the gain and controlNo the loss.
        /// </summary>
        public void ProcessOneRowPage1(long controlNo)
        {
            //adjust omkostnadsbelopp separately if user has changed forsaljingspris
            if (GetField(controlNo - 3) < 0)
            {
                // A negative cost amount is never kept as a user override, so the 20 % minimum
                // below can replace it.
                SetUserChangedField(controlNo - 3, false);
            }

            //set omkostnadsbelopp to default value fprsdbelopp*20% if omkostnadsbelopp==0
            if (GetField(controlNo - 3) == 0)
            {
                // A zero cost amount counts as a deliberate entry only when the field is set to
                // show zero. Otherwise it is treated as empty and recalculated.
                if (IsShowZero(controlNo - 3))
                {
                    SetUserChangedField(controlNo - 3, true);
                }
                else
                {
                    SetUserChangedField(controlNo - 3, false);
                }
            }

            if (IsUserChangedField(controlNo - 3) == false)
            {
                // Example with no override: a sale price of 10000 and a cost of 1500 gives
                // max(1500, 2000) = 2000, while a cost of 3000 stays 3000.
                SetField(controlNo - 3, CTMath.MaxValue(GetField(controlNo - 3), GetField(controlNo - 4) * 0.2));
            }

            // With a sale price of 10000 and a cost of 2000, the difference 8000 goes to the gain
            // and the loss is 0. With a cost of 12000, the difference -2000 leaves the gain at 0
            // and puts 2000 in the loss. Both values are rounded down.
            double temp = GetField(controlNo - 4) - GetField(controlNo - 3);

            SetField(controlNo - 1, CoreCommonTypes.CTMath.RoundDown(CoreCommonTypes.CTMath.PosValue(temp)));
            SetField(controlNo, CoreCommonTypes.CTMath.RoundDown(CoreCommonTypes.CTMath.AbsNegValue(temp)));
        }

        /// <summary>
        /// Rebuilds form 225 from the transaction list. It deletes all mults, recreates a blank
        /// mult 1, resets the section cursors and routes each transaction to part A, C or D. Rows
        /// that fail IsWitinRakenYear are not written. If the user accepted the low-cost question,
        /// CorrectionOmkBelopp runs at the end.
        /// </summary>
        public override void MakeFromTransactions()
        {
            warnLowOmkostnadsBelopp = false;
            correctionOmkostnadsBelopp = false;

            // Deletes from the last mult down until none is left. Worksheet tabs are removed only
            // for mults above 1.
            multNo = WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(225);
            while (multNo != 0)
            {
                WinSkattMain.Instance.DeleteForm(225, multNo, false, false);
                if (multNo > 1)
                    WinSkattMain.Instance.DeleteTabItemToWorksheet(225, multNo, false);
                multNo = WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(225);
            }

            // All section counters start again at mult 1 on the newly created form.
            multNo = 1;
            multNoSectA = 1;
            multNoSectC = 1;
            multNoSectD = 1;
            WinSkattMain.Instance.CreateForm(225, multNo);

            //Rensa raderna och deras datumfält
            for (long controlNo = 225000008; controlNo <= 225000070; controlNo++)
            {
                if (GetIsFieldValid(controlNo, multNo))//is in use
                {
                    SetField(controlNo, null, multNo);
                }

                // Also clears the date field mapped from each grid control, so the stored row
                // dates go together with the grid values.
                long idx = Math.Abs(MainForm.ControlNoToFieldNo(controlNo) / 7) - 1 + 225000160;
                if (GetIsFieldValid(idx, multNo))//is in use
                {
                    SetField(idx, null, multNo);
                }
            }

            //Rensa aktiera fälten
            for (long controlNo = 225005169; controlNo <= 225005217; controlNo++)
            {
                // Part C occupies 225005169 to 225005217, seven rows of 7 controls; part D's range
                // below has the same size.
                if (GetIsFieldValid(controlNo, multNo))//is in use
                {
                    SetField(controlNo, null, multNo);
                }
            }

            //Rensa Andelar fälten
            for (long controlNo = 225005278; controlNo <= 225005326; controlNo++)
            {
                if (GetIsFieldValid(controlNo, multNo))//is in use
                {
                    SetField(controlNo, null, multNo);
                }
            }

            // Part A fills rows 225000008 to 225000064, and its dates start at 225000160.
            startControlNoSectA = 225000008;
            stopControlNoSectA = 225000064;
            dateControlNoSectA = 225000160;
            countSectA = 0;

            startControlNoSectC = 225005169;
            stopControlNoSectC = 225005211;

            startControlNoSectD = 225005278;
            stopControlNoSectD = 225005320;

            IsSectionA = false;
            IsSectionC = false;
            IsSectionD = false;

            DataTable dt = Specifikation.GetAllSortedTransactions("", true);

            // With no transactions the form keeps only the cleared mult 1.
            if (dt == null)
            {
                return;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                IsSectionA = false;
                IsSectionC = false;
                IsSectionD = false;
                DataRow row = dt.Rows[i];

                // Column 10 decides the part. C is checked before D, and anything matching neither
                // goes to part A.
                if (WinSkattForm.IsToSetOnK4PartC(row[10].ToString()))
                {
                    IsSectionC = true;
                }
                else if (WinSkattForm.IsToSetOnK4PartD(row[10].ToString()))
                {
                    IsSectionD = true;
                }
                else
                {
                    IsSectionA = true;
                }

                // Column 0 is the transaction date. A row that fails this check is classified but
                // not written.
                if (WinSkattMain.IsWitinRakenYear(row[0].ToString()))
                {
                    if (IsSectionA)
                    {
                        SetToSectionA(row);
                    }

                    if (IsSectionC)
                    {
                        SetToSectionC(row);
                    }

                    if (IsSectionD)
                    {
                        SetToSectionD(row);
                    }
                    
                }
            }

            // Runs once after all rows are placed, so rows written before the question was
            // answered are corrected as well.
            if (correctionOmkostnadsBelopp)
            {
                CorrectionOmkBelopp();
            }
        }

        /// <summary>
        /// Raises the cost amount to 20 % of the sale price on every part A row where it is lower,
        /// then recomputes gain and loss. The walk starts from the first mult and continues
        /// with the mults after it.
        /// </summary>
        private void CorrectionOmkBelopp()
        {
            multNo = GetFirstMultNoInForm(225);
            while (multNo != 0)
            {
                // Steps through the nine part A rows: +2 sale price, +3 cost amount, +5 gain and
                // +6 loss.
                for (long i = 225000008; i <= 225000064; i += 7)
                {
                    double isTemp = GetField(i + 2, multNo);
                    // Example: a sale price of 10000 with a cost of 1500 gives 1500 < 2000, so the
                    // cost becomes 2000, the gain 8000 and the loss 0.
                    if (GetField(i + 3, multNo) < isTemp * 0.2)
                    {
                        SetField(i + 3, isTemp * 0.2, multNo);
                        double tempDouble = isTemp - GetField(i + 3, multNo);
                        if (tempDouble > 0)
                        {
                            SetField(i + 5, Math.Abs(tempDouble), multNo);
                            SetField(i + 6, 0, multNo);
                        }
                        if (tempDouble < 0)
                        {
                            SetField(i + 5, 0, multNo);
                            SetField(i + 6, Math.Abs(tempDouble), multNo);
                        }
                        if (tempDouble == 0)
                        {
                            SetField(i + 5, 0, multNo);
                            SetField(i + 6, 0, multNo);
                        }
                        if (i == stopControlNoSectA)
                        {
                            i = 225000008;
                        }
                    }
                }
                multNo = GetNextMultNoInForm(225, multNo);
            }
        }

        private void SetToSectionA(DataRow row)
        {
            // multNo is shared by the three sections, so it is reloaded from this section's
            // counter before writing. A row whose column 1 is not "Sälj" is skipped and takes no
            // slot.
            multNo = multNoSectA;
            if (row[1].ToString() == "Sälj")
            {
                double forsaljningspris = WinSkattMain.Instance.GetFprisForShare(row[8].ToString(), true);
                // omkBelopp here is the sale price minus the absolute imported cost, i.e. the gain
                // (or a negative loss), not the cost itself. Example: a price of 10000 and row[5]
                // of -3000 give 7000, written below as gain 7000 and loss 0.
                double omkBelopp = forsaljningspris - Math.Abs(FormatString.StringToDouble(row[5].ToString()));
                // The question is asked at most once per import across all three sections, the
                // first time a cost is below 20 % of the price. A Yes answer is kept for
                // CorrectionOmkBelopp.
                if ((forsaljningspris * 0.2 > Math.Abs(FormatString.StringToDouble(row[5].ToString()))) && warnLowOmkostnadsBelopp == false)
                {
                    warnLowOmkostnadsBelopp = true;
                    QuickMessage.ReturnValue answer = QuickMessage.Show("Det förekommer rader där omkostnadsbeloppet understiger 20% av försäljningspriset, vill du ändra dessa så att de motsvarar 20% istället ?",
                        "Lågt värde", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "");

                    // Only a Yes answer turns on the correction. Any other answer leaves the
                    // imported cost amounts as they are.
                    if (answer == QuickMessage.ReturnValue.Yes)
                    {
                        correctionOmkostnadsBelopp = true;
                    }
                }

                // After the ninth row the cursor has passed 225000064. A new mult is then created,
                // and filling restarts at row 1 with date slot 0.
                if (startControlNoSectA > stopControlNoSectA)
                {
                    startControlNoSectA = 225000008;
                    WinSkattMain.Instance.CreateMult();
                    multNo++;
                    multNoSectA++;
                    countSectA = 0;
                }

                // Column +0 gets row[2] without hyphens, +1 gets row[9], +2 the sale price and +3
                // the imported cost as parsed, with its sign kept.
                SetField(startControlNoSectA, row[2].ToString().Replace("-", ""), multNo);
                SetField(startControlNoSectA + 1, row[9].ToString(), multNo);
                SetField(startControlNoSectA + 2, forsaljningspris, multNo);
                SetField(startControlNoSectA + 3, FormatString.StringToDouble(row[5].ToString()), multNo);
                if (omkBelopp > 0)
                {
                    SetField(startControlNoSectA + 5, Math.Abs(omkBelopp), multNo);
                    SetField(startControlNoSectA + 6, 0, multNo);
                }
                if (omkBelopp < 0)
                {
                    SetField(startControlNoSectA + 5, 0, multNo);
                    SetField(startControlNoSectA + 6, Math.Abs(omkBelopp), multNo);
                }
                if (omkBelopp == 0)
                {
                    SetField(startControlNoSectA + 5, 0, multNo);
                    SetField(startControlNoSectA + 6, 0, multNo);
                }

                // The date goes to this row's separate date field, 225000160 + countSectA, and not
                // into the grid.
                SetField(dateControlNoSectA + countSectA, Date.DateWithHyphen(row[0].ToString()), multNo);
                countSectA++;

                startControlNoSectA += 7;
            }
        }

        /// <summary>
        /// Follows the same flow as SetToSectionA but passes false to GetFprisForShare. The date is
        /// stored inline at +2, so price, cost, gain and loss sit at +3 to +6.
        /// </summary>
        private void SetToSectionC(DataRow row)
        {
            multNo = multNoSectC;
            if (row[1].ToString() == "Sälj")
            {
                double forsaljningspris = WinSkattMain.Instance.GetFprisForShare(row[8].ToString(), false);
                double omkBelopp = forsaljningspris - Math.Abs(FormatString.StringToDouble(row[5].ToString()));
                if ((forsaljningspris * 0.2 > Math.Abs(FormatString.StringToDouble(row[5].ToString()))) && warnLowOmkostnadsBelopp == false)
                {
                    warnLowOmkostnadsBelopp = true;
                    QuickMessage.ReturnValue answer = QuickMessage.Show("Det förekommer rader där omkostnadsbeloppet understiger 20% av försäljningspriset, vill du ändra dessa så att de motsvarar 20% istället ?",
                        "Lågt värde", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "");

                    if (answer == QuickMessage.ReturnValue.Yes)
                    {
                        correctionOmkostnadsBelopp = true;
                    }
                }

                // Part C holds seven rows per mult, so the eighth sale starts a new mult and
                // filling restarts at 225005169.
                if (startControlNoSectC > stopControlNoSectC)
                {
                    startControlNoSectC = 225005169;
                    WinSkattMain.Instance.CreateMult();
                    multNoSectC++;
                    multNo++;
                }
                SetField(startControlNoSectC, row[2].ToString().Replace("-", ""), multNo);
                SetField(startControlNoSectC + 1, row[9].ToString(), multNo);
                SetField(startControlNoSectC + 2, Date.DateWithHyphen(row[0].ToString()), multNo);
                SetField(startControlNoSectC + 3, forsaljningspris, multNo);
                SetField(startControlNoSectC + 4, FormatString.StringToDouble(row[5].ToString()), multNo);
                if (omkBelopp > 0)
                {
                    SetField(startControlNoSectC + 5, Math.Abs(omkBelopp), multNo);
                    SetField(startControlNoSectC + 6, 0, multNo);
                }
                if (omkBelopp < 0)
                {
                    SetField(startControlNoSectC + 5, 0, multNo);
                    SetField(startControlNoSectC + 6, Math.Abs(omkBelopp), multNo);
                }
                if (omkBelopp == 0)
                {
                    SetField(startControlNoSectC + 5, 0, multNo);
                    SetField(startControlNoSectC + 6, 0, multNo);
                }

                startControlNoSectC += 7;
            }
        }

        private void SetToSectionD(DataRow row)
        {
            // Identical to SetToSectionC except for the field range 225005278 to 225005320 and its
            // own counter, multNoSectD.
            multNo = multNoSectD;
            if (row[1].ToString() == "Sälj")
            {
                double forsaljningspris = WinSkattMain.Instance.GetFprisForShare(row[8].ToString(), false);
                double omkBelopp = forsaljningspris - Math.Abs(FormatString.StringToDouble(row[5].ToString()));
                if ((forsaljningspris * 0.2 > Math.Abs(FormatString.StringToDouble(row[5].ToString()))) && warnLowOmkostnadsBelopp == false)
                {
                    warnLowOmkostnadsBelopp = true;
                    QuickMessage.ReturnValue answer = QuickMessage.Show("Det förekommer rader där omkostnadsbeloppet understiger 20% av försäljningspriset, vill du ändra dessa så att de motsvarar 20% istället ?",
                        "Lågt värde", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "");

                    if (answer == QuickMessage.ReturnValue.Yes)
                    {
                        correctionOmkostnadsBelopp = true;
                    }
                }

                if (startControlNoSectD > stopControlNoSectD)
                {
                    startControlNoSectD = 225005278;
                    WinSkattMain.Instance.CreateMult();
                    multNoSectD++;
                    multNo++;
                }
                SetField(startControlNoSectD, row[2].ToString().Replace("-", ""), multNo);
                SetField(startControlNoSectD + 1, row[9].ToString(), multNo);
                SetField(startControlNoSectD + 2, Date.DateWithHyphen(row[0].ToString()), multNo);
                SetField(startControlNoSectD + 3, forsaljningspris, multNo);
                SetField(startControlNoSectD + 4, FormatString.StringToDouble(row[5].ToString()), multNo);
                if (omkBelopp > 0)
                {
                    SetField(startControlNoSectD + 5, Math.Abs(omkBelopp), multNo);
                    SetField(startControlNoSectD + 6, 0, multNo);
                }
                if (omkBelopp < 0)
                {
                    SetField(startControlNoSectD + 5, 0, multNo);
                    SetField(startControlNoSectD + 6, Math.Abs(omkBelopp), multNo);
                }
                if (omkBelopp == 0)
                {
                    SetField(startControlNoSectD + 5, 0, multNo);
                    SetField(startControlNoSectD + 6, 0, multNo);
                }

                startControlNoSectD += 7;
            }
        }

        public override void SumAll()
        {
            //SUMMERINGAR
            UpdatePage1();
            // Recalculates page 1 first, then page 2.
            UpdatePage2(true);
        }
    }
}
