/*
 * Drives page 2 of worksheet 225, whose controls are numbered 225005xxx and laid out as two tables
 * of seven rows, each row spanning seven consecutive control numbers (first table rows start at
 * 225005169, 225005176, up to 225005211; second table rows start at 225005278 up to 225005320).
 * PreProcessForm fills the bar code and person number, registers the insert/remove-row popup menu
 * on four columns of every row, and pulls values from BAR before calling UpdatePage2(true).
 * ProcessControl sends each edited field to its row's handlers, then calls UpdatePage2(false), and
 * rebuilds template form 225005 when column 3 or 4 of a row changes.
 * ProcessDynamicContextPopUpMenuItems returns the menu for the same cells that PreProcessForm
 * registered.
 */
using System;
using System.Windows;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using WinSkattMainClass;

namespace Forms
{
    /// <summary>
    /// Each table cell here is 225005169 + 7 × row + column in the first table, or 225005278 + 7 ×
    /// row + column in the second, with row and column from 0 to 6; for example, 225005184 is row
    /// 2, column 1 of the first table.
    /// </summary>
    public class P_K4_2 : P_K4
    {
        /// <summary>
        /// Only forwards the page and instance numbers to P_K4.
        /// </summary>
        public P_K4_2(long pageNo, long multNo):
            base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Runs base setup first, then fills fixed fields, registers the popup menus, and finally
        /// calls GetInputedValues, GetValuesFromBARtoPage2(0) and UpdatePage2(true) in that order;
        /// always returns 0.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // Writes the bar code for worksheet 225, page "2", into 225005799.
            SetField(225005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(225, "2"));

            // Copies the current person number from BasInfo into 225005010 each time the page is
            // prepared.
            SetField(225005010, WinSkattMain.Instance.BasInfo.PersonNo);

            // Registers the "Infoga rad" / "Ta bort rad" menu for column 0 of the first table with
            // step 7 from 225005169 to 225005211, then the loop registers each cell of that
            // column: 169, 176, 183, 190, 197, 204 and 211, so seven calls.
            InitializePopupMenu(7, 225005211, ToArray("Infoga rad", "Ta bort rad"), 225005169);
            for (long i = 225005169; i <= 225005211; i += 7)
            {
                InitializePopupMenu(i);
            }

            // Same pattern for column 1 of the first table, from 225005170 to 225005212.
            InitializePopupMenu(7, 225005212, ToArray("Infoga rad", "Ta bort rad"), 225005170);
            for (long i = 225005170; i <= 225005212; i += 7)
            {
                InitializePopupMenu(i);
            }

            // Column 3 of the first table; column 2, the date column checked in ProcessControl,
            // gets no menu.
            InitializePopupMenu(7, 225005214, ToArray("Infoga rad", "Ta bort rad"), 225005172);
            for (long i = 225005172; i <= 225005214; i += 7)
            {
                InitializePopupMenu(i);
            }

            // Column 4 of the first table; columns 5 and 6 get no menu either.
            InitializePopupMenu(7, 225005215, ToArray("Infoga rad", "Ta bort rad"), 225005173);
            for (long i = 225005173; i <= 225005215; i += 7)
            {
                InitializePopupMenu(i);
            }

            // The second table repeats the four registrations for columns 0, 1, 3 and 4, starting
            // with column 0 from 225005278 to 225005320.
            InitializePopupMenu(7, 225005320, ToArray("Infoga rad", "Ta bort rad"), 225005278);
            for (long i = 225005278; i <= 225005320; i += 7)
            {
                InitializePopupMenu(i);
            }

            // Column 1 of the second table, from 225005279 to 225005321.
            InitializePopupMenu(7, 225005321, ToArray("Infoga rad", "Ta bort rad"), 225005279);
            for (long i = 225005279; i <= 225005321; i += 7)
            {
                InitializePopupMenu(i);
            }

            // Column 3 of the second table, from 225005281 to 225005323.
            InitializePopupMenu(7, 225005323, ToArray("Infoga rad", "Ta bort rad"), 225005281);
            for (long i = 225005281; i <= 225005323; i += 7)
            {
                InitializePopupMenu(i);
            }

            // Column 4 of the second table, from 225005282 to 225005324.
            InitializePopupMenu(7, 225005324, ToArray("Infoga rad", "Ta bort rad"), 225005282);
            for (long i = 225005282; i <= 225005324; i += 7)
            {
                InitializePopupMenu(i);
            }

            // Loads the entered values, pulls BAR values into the page with 0 as the control
            // argument (ProcessControl passes the edited control number instead), and then
            // refreshes with UpdatePage2(true), whereas edits refresh with UpdatePage2(false).
            GetInputedValues();
            GetValuesFromBARtoPage2(0);
            UpdatePage2(true);

            // The five hyperlinks are enabled and labelled only when GetMainForm() returns 102 or
            // 0. The labels matter: ProcessLeftButtonClicked takes the destination form of the
            // 2198 and BAR links from this text.
            if ((GetMainForm() == 102) || (GetMainForm() == 0))
            {
                EnableControls(true, 225005900, 225005901, 225005902, 225005910, 225005903);
                SetHyperlinkText(225005900, "7.5");
                SetHyperlinkText(225005901, "2198");
                SetHyperlinkText(225005902, "7.2");
                SetHyperlinkText(225005910, "BAR");
                SetHyperlinkText(225005903, "2198");

            }
            else
            {
                EnableControls(false, 225005900, 225005901, 225005902, 225005910, 225005903);
            }

            return 0;
        }

        /// <summary>
        /// Adds nothing to the base post-processing and returns 0.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }


        /// <summary>
        /// Handles an edited field in three passes, after base processing. The first switch checks
        /// or fills in the field itself. The second recalculates the row it belongs to. The final
        /// block refreshes page 2 and, for columns 3 and 4, rebuilds the template form.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                // Column 2 of every row in both tables is checked as a date.
                case 225005171:
                case 225005178:
                case 225005185:
                case 225005192:
                case 225005199:
                case 225005206:
                case 225005213:
                case 225005280:
                case 225005287:
                case 225005294:
                case 225005301:
                case 225005308:
                case 225005315:
                case 225005322:
                {
                    CheckDate(controlNo);
                    break;
                }
                // Column 1 of first-table rows 1 to 6. A double quote or "+" is replaced with the
                // value from the same column one row up (controlNo - 7); for example, "+" typed in
                // 225005184 takes the value of 225005177. Row 0, 225005170, is not listed.
                case 225005177:
                case 225005184:
                case 225005191:
                case 225005198:
                case 225005205:
                case 225005212:
                {
                    if (controlNo > 225005170 && (GetXField(controlNo) == "\"" || GetXField(controlNo) == "+"))
                        SetField(controlNo, GetXField(controlNo - 7));
                    break;
                }
                // The same ditto copy for column 1 of second-table rows 1 to 6; for example,
                // 225005293 takes the value of 225005286.
                case 225005286:
                case 225005293:
                case 225005300:
                case 225005307:
                case 225005314:
                case 225005321:
                {
                    if (controlNo > 225005279 && (GetXField(controlNo) == "\"" || GetXField(controlNo) == "+"))
                        SetField(controlNo, GetXField(controlNo - 7));
                    break;
                }
            }


            // Recalculates the row of the edited field. Columns 0 to 3 call GetAverageValue with
            // the row's first four fields and a last argument of 0, then
            // ProcessOneRowPage2IngenSchablon with the row's column 6. Columns 4 to 6 call only
            // the latter. For first-table row 2 this means 225005183 to 225005186, then 225005189.
            switch (controlNo)
            {
                case 225005169:
                case 225005170:
                case 225005171:
                case 225005172:
                {
                    // Stores columns 3 and 4 of the first row in field172 and field173 before the
                    // row is processed.
                    if (controlNo == 225005172)
                    {
                        field172 = GetField(controlNo);
                    }
                    GetAverageValue(225005169, 225005170, 225005171, 225005172, 0);
                    // Only the first row of the first table and 225005154 to 225005156 also pull
                    // BAR values, and they pass the edited control number.
                    GetValuesFromBARtoPage2(controlNo);
                    ProcessOneRowPage2IngenSchablon(225005175); 
                    break;
                }
                // These three fields lie outside both tables. They recompute 225005158 first and
                // then the first table's row 0 result, 225005175.
                case 225005154:
                case 225005155:
                case 225005156:
                {
                    GetValuesFromBARtoPage2(controlNo);
                    ProcessOneRowPage2IngenSchablon(225005158);
                    ProcessOneRowPage2IngenSchablon(225005175); 
                    break;
                }
                case 225005173:
                case 225005174:
                case 225005175:
                {
                    if (controlNo == 225005173)
                    {
                        field173 = GetField(controlNo);
                    }
                    GetValuesFromBARtoPage2(controlNo);
                    ProcessOneRowPage2IngenSchablon(225005175); 
                    break;
                }
                case 225005176:
                case 225005177:
                case 225005178:
                case 225005179:
                {
                    GetAverageValue(225005176, 225005177, 225005178, 225005179, 0);
                    ProcessOneRowPage2IngenSchablon(225005182);                 
                    break;
                }
                case 225005180:
                case 225005181:
                case 225005182:
                {
                    ProcessOneRowPage2IngenSchablon(225005182);                 
                    break;
                }
                case 225005183:
                case 225005184:
                case 225005185:
                case 225005186:
                {
                    GetAverageValue(225005183, 225005184, 225005185, 225005186, 0);
                    ProcessOneRowPage2IngenSchablon(225005189);
                    break;
                }
                case 225005187:
                case 225005188:
                case 225005189:
                {
                    ProcessOneRowPage2IngenSchablon(225005189);
                    break;
                }
                case 225005190:
                case 225005191:
                case 225005192:
                case 225005193:
                {
                    GetAverageValue(225005190, 225005191, 225005192, 225005193, 0);
                    ProcessOneRowPage2IngenSchablon(225005196);
                    break;
                }
                case 225005194:
                case 225005195:
                case 225005196:
                {
                    ProcessOneRowPage2IngenSchablon(225005196);
                    break;
                }
                case 225005197:
                case 225005198:
                case 225005199:
                case 225005200:
                {
                    GetAverageValue(225005197, 225005198, 225005199, 225005200, 0);
                    ProcessOneRowPage2IngenSchablon(225005203);
                    break;
                }
                case 225005201:
                case 225005202:
                case 225005203:
                {
                    ProcessOneRowPage2IngenSchablon(225005203);
                    break;
                }
                case 225005204:
                case 225005205:
                case 225005206:
                case 225005207:
                {
                    GetAverageValue(225005204, 225005205, 225005206, 225005207, 0);
                    ProcessOneRowPage2IngenSchablon(225005210);
                    break;
                }
                case 225005208:
                case 225005209:
                case 225005210:
                {
                    ProcessOneRowPage2IngenSchablon(225005210);
                    break;
                }
                case 225005211:
                case 225005212:
                case 225005213:
                case 225005214:
                {
                    GetAverageValue(225005211, 225005212, 225005213, 225005214, 0);
                    ProcessOneRowPage2IngenSchablon(225005217);
                    break;
                }
                case 225005215:
                case 225005216:
                case 225005217:
                {
                    ProcessOneRowPage2IngenSchablon(225005217);
                    break;
                }

                // The second table starts here. Its rows call the same pair of methods but never
                // GetValuesFromBARtoPage2.
                case 225005278:
                case 225005279:
                case 225005280:
                case 225005281:
                {
                    GetAverageValue(225005278, 225005279, 225005280, 225005281, 0);
                    ProcessOneRowPage2IngenSchablon(225005284);
                    break;
                }
                case 225005282:
                case 225005283:
                case 225005284:
                {
                    ProcessOneRowPage2IngenSchablon(225005284);
                    break;
                }
                case 225005285:
                case 225005286:
                case 225005287:
                case 225005288:
                {
                    GetAverageValue(225005285, 225005286, 225005287, 225005288, 0);
                    ProcessOneRowPage2IngenSchablon(225005291);
                    break;
                }
                case 225005289:
                case 225005290:
                case 225005291:
                {
                    ProcessOneRowPage2IngenSchablon(225005291);
                    break;
                }
                case 225005292:
                case 225005293:
                case 225005294:
                case 225005295:
                {
                    GetAverageValue(225005292, 225005293, 225005294, 225005295, 0);
                    ProcessOneRowPage2IngenSchablon(225005298);
                    break;
                }
                case 225005296:
                case 225005297:
                case 225005298:
                {
                    ProcessOneRowPage2IngenSchablon(225005298);
                    break;
                }
                case 225005299:
                case 225005300:
                case 225005301:
                case 225005302:
                {
                    GetAverageValue(225005299, 225005300, 225005301, 225005302, 0);
                    ProcessOneRowPage2IngenSchablon(225005305);
                    break;
                }
                case 225005303:
                case 225005304:
                case 225005305:
                {
                    ProcessOneRowPage2IngenSchablon(225005305);
                    break;
                }
                case 225005306:
                case 225005307:
                case 225005308:
                case 225005309:
                {
                    GetAverageValue(225005306, 225005307, 225005308, 225005309, 0);
                    ProcessOneRowPage2IngenSchablon(225005312);
                    break;
                }
                case 225005310:
                case 225005311:
                case 225005312:
                {
                    ProcessOneRowPage2IngenSchablon(225005312);
                    break;
                }
                case 225005313:
                case 225005314:
                case 225005315:
                case 225005316:
                {
                    GetAverageValue(225005313, 225005314, 225005315, 225005316, 0);
                    ProcessOneRowPage2IngenSchablon(225005319);
                    break;
                }
                case 225005317:
                case 225005318:
                case 225005319:
                {
                    ProcessOneRowPage2IngenSchablon(225005319);
                    break;
                }
                case 225005320:
                case 225005321:
                case 225005322:
                case 225005323:
                {
                    GetAverageValue(225005320, 225005321, 225005322, 225005323, 0);
                    ProcessOneRowPage2IngenSchablon(225005326);
                    break;
                }
                case 225005324:
                case 225005325:
                case 225005326:
                {
                    ProcessOneRowPage2IngenSchablon(225005326);
                    break;
                }
            }
            
            // Runs after every edit, whether or not a case above matched.
            UpdatePage2(false);
            // Each range pairs columns 3 and 4 of one row, covering all seven rows of both tables.
            // Editing either recreates template form 225005 for this MultNo and then sets up the
            // insert/remove-row menu for worksheet 225 again. For example, 225005200 is row 4,
            // column 3, so it matches the fifth range.
            if ((controlNo >= 225005172 && controlNo <= 225005173) ||
                (controlNo >= 225005179 && controlNo <= 225005180) ||
                (controlNo >= 225005186 && controlNo <= 225005187) ||
                (controlNo >= 225005193 && controlNo <= 225005194) ||
                (controlNo >= 225005200 && controlNo <= 225005201) ||
                (controlNo >= 225005207 && controlNo <= 225005208) ||
                (controlNo >= 225005214 && controlNo <= 225005215) ||
                (controlNo >= 225005281 && controlNo <= 225005282) ||
                (controlNo >= 225005288 && controlNo <= 225005289) ||
                (controlNo >= 225005295 && controlNo <= 225005296) ||
                (controlNo >= 225005302 && controlNo <= 225005303) ||
                (controlNo >= 225005309 && controlNo <= 225005310) ||
                (controlNo >= 225005316 && controlNo <= 225005317) ||
                (controlNo >= 225005323 && controlNo <= 225005324)
            )
            {
                WinSkattMain.Instance.CreateTemplateForm(225005L, MultNo);
                SetupInfogaTaBortPopupMenu(225, 225005L);
            }
            return 0;
        }

        /// <summary>
        /// Handles clicks on the five hyperlinks; any other control gets only the base handling.
        /// </summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            if (controlNo == 225005900 || //Hyperlänk 7.5
                controlNo == 225005901 || //Hyperlänk 2198
                controlNo == 225005902 || //Hyperlänk 7.2
                controlNo == 225005903 || //Hyperlänk 2198
                controlNo == 225005910)  //Hyperlänk BAR
            {
                // The destination form name starts as the link's label. The 7.5 and 7.2 links
                // replace it with "P_1", while the 2198 and BAR links keep the label set in
                // PreProcessForm.
                String DestFormName = GetHyperlinkText(controlNo);
                
                long DestControNo = 0;
                switch (controlNo)
                {
                    case 225005900: //Hyperlänk 7.5
                    {
                        DestFormName = "P_1";
                        DestControNo = 102000047;
                        break;
                    }
                    case 225005901: //Hyperlänk 2198
                    case 225005903: //Hyperlänk 2198
                    {
                        DestControNo = 228000001;
                        break;
                    }
                    case 225005902: //Hyperlänk 7.2
                    {
                        DestFormName = "P_1";
                        DestControNo = 102000040;
                        break;
                    }
                    case 225005910: //Hyperlänk BAR
                    {
                        DestControNo = 546000010;
                        break;
                    }
                }

                // The default instance to open is the destination form's first free MultNo.
                long DestFormNo = GetFormNoFromHyperlinkText(DestFormName);
                long DestMultNoToShow = GetFirstFreeMultNoInForm(DestFormNo);
                Form form = FormModel.GetForm(FormNo, MultNo);

                // For an existing form that is not a main form, an instance linked to this form
                // takes priority. Failing that, for a multiple form whose first free MultNo is
                // above 1, for example 3, the result of GetFirstMultNoInForm is shown instead.
                if (FormExist(DestFormNo) && (!ApplicationInfo.FormInfo.IsMainForm(DestFormNo)))
                {
                    if (FormModel.GetFirstFormLinkedToForm(DestFormNo, form) != null)
                    {
                        DestMultNoToShow = FormModel.GetFirstFormLinkedToForm(DestFormNo, form).MultNo;
                    } else if (ApplicationInfo.FormInfo.IsMultiple(DestFormNo) && DestMultNoToShow > 1)
                    {
                        DestMultNoToShow = GetFirstMultNoInForm(DestFormNo);
                    }
                }
                // Converts the destination control number with MainForm.ControlNoToFieldNo so the
                // form opens at that field.
                WinSkattMain.Instance.ShowForm(DestFormNo, 0, MainForm.ControlNoToFieldNo(DestControNo), DestMultNoToShow);
            }

            return 0;
        }

        /// <summary>
        /// Passes a right-click and the chosen menu item to the worksheet handler. The active form
        /// is passed only if it is a WinSkattFormWorksheet; otherwise the as cast passes null.
        /// Control number 0 is not passed on.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            if (controlNo != 0)
            {
                WinSkattFormWorksheet.ProcessRightMouseButtonDown_External(controlNo, choice, WinSkattMain.Instance.ActiveForm as WinSkattFormWorksheet);
            }

            return 0;
        }

        /// <summary>
        /// Returns the insert/remove-row items for columns 0, 1, 3 and 4 of every row in both
        /// tables, the same cells registered in PreProcessForm. Any other control gets null,
        /// including the date and result columns inside the ranges.
        /// </summary>
        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            string[] popUpMItems = null;
            // The range test limits the check to the two tables before the switch picks out
            // individual columns.
            if (controlNo >= 225005169 && controlNo <= 225005215 ||
                controlNo >= 225005278 && controlNo <= 225005324)

            {
                switch (controlNo)
                {
                    case 225005169:
                    case 225005170:
                    case 225005172:
                    case 225005173:
                    case 225005176:
                    case 225005177:
                    case 225005179:
                    case 225005180:
                    case 225005183:
                    case 225005184:
                    case 225005186:
                    case 225005187:
                    case 225005190:
                    case 225005191:
                    case 225005193:
                    case 225005194:
                    case 225005197:
                    case 225005198:
                    case 225005200:
                    case 225005201:
                    case 225005204:
                    case 225005205:
                    case 225005207:
                    case 225005208:
                    case 225005211:
                    case 225005212:
                    case 225005214:
                    case 225005215:

                    case 225005278:
                    case 225005279:
                    case 225005281:
                    case 225005282:
                    case 225005285:
                    case 225005286:
                    case 225005288:
                    case 225005289:
                    case 225005292:
                    case 225005293:
                    case 225005295:
                    case 225005296:
                    case 225005299:
                    case 225005300:
                    case 225005302:
                    case 225005303:
                    case 225005306:
                    case 225005307:
                    case 225005309:
                    case 225005310:
                    case 225005313:
                    case 225005314:
                    case 225005316:
                    case 225005317:
                    case 225005320:
                    case 225005321:
                    case 225005323:
                    case 225005324:
                    {
                        popUpMItems = ToArray("Infoga rad", "Ta bort rad");
                        break;
                    }
                }
            }
            return popUpMItems;
        }
    }
}
