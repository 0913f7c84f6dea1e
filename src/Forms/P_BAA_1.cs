/*
 * Drives one page of a form that is laid out as a grid of twenty rows of seven controls each, plus
 * an extra row and several total fields. On preprocessing, the page pulls values from other forms,
 * sums everything, sets up two hyperlinks and wires popup menus onto the column-3 cells. When a
 * field changes, the page resolves ditto marks, recalculates row averages and row results, and
 * then calls SumAll again. Hyperlink clicks jump to a linked form. Right-click menus either reset
 * a cell to automatic calculation or import two values from form N4, choosing which N4 form by the
 * current period.
 */
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreMainForm;
using System;
using System.Windows;
using System.Windows.Forms;
using WinSkattMainClass;

namespace Forms
{
    public class P_BAA_1 : P_BAA
    {
        public P_BAA_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Call of ProcessEvent is generated at FormAct.PreProcessFormIfHideMissingForms if programmer
        /// has clicked the box in the dialog box before. This is the first step during preprocessing the page.
        /// The call can also ProgrammerControll.AddFormToProcessEventList.
        /// </summary>
        public override int PreProcessForm()
        {
            // The base preprocessing runs first, so the value fetches and SumAll below work on an
            // initialized page.
            base.PreProcessForm();

           GetValuesFromBAAB();
           GetValuesFromBAR();
			SumAll();
			base.SetHyperlinkText(545000905, "BAAb");
			base.SetHyperlinkText(545000906, "BAR");
			base.InitializePopupMenu(545000302);
			base.InitializePopupMenu(545000187);
			// This steps by 7 through column 3 of each grid row, 545000011, 545000018 and so on up
			// to 545000144. That is 20 cells, the same ones the right-click and popup handlers
			// list.
			for (long i = 545000011; i <= 545000144; i = i + 7)
			{
				base.InitializePopupMenu(i);
			}

            return 0;
        }

        /// <summary>
        ///  Call of ProcessEvent is generated when form is opened. It is the last step during
        ///  preprocessing. One specific use is to process fields that is based on combinations
        ///  of many pages, that is not accessible when the page is the only uppened page.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        /// <summary>
        /// Method is called when user changes a field, calculated fields, pressed a button and so on,
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

			// Column-1 cells start at 545000016, which is the second row. Typing " or + copies the
			// value from the cell seven numbers back, one row up. Row one has no row above it, so
			// it is excluded.
			if (controlNo >= 545000016 && controlNo <= 545000142 && (controlNo - 545000016) % 7 == 0)
			{
				if (GetXField(controlNo) == "\"" || GetXField(controlNo) == "+")
					SetField(controlNo, GetXField(controlNo - 7));
			}
			else if (controlNo == 545000185)
			{
				// The extra row's column-1 cell copies from the last grid row, 545000142.
				if (GetXField(controlNo) == "\"" || GetXField(controlNo) == "+")
					SetField(controlNo, GetXField(545000142));
			}
			else if (controlNo >= 545000160 && controlNo <= 545000180)
			{
				CheckDate(controlNo, 0);
			}

			// This check is a separate if, not an else-if, so a date control is both date-checked
			// above and recalculated below. For example, 545000023 gives column (15 % 7) = 1 and
			// rowStart 545000022, which is row index 2.
			if (controlNo >= 545000008 && controlNo <= 545000147)
			{
				long column = (controlNo - 545000008) % 7;
				long rowStart = controlNo - column;

				if (column <= 2)
				{
					// Columns 0–2 feed the average. It takes the row's first two cells, its date
					// control (545000160 + row index, here 545000162) and the third cell. The row
					// result in column 6 is then recomputed. Column 4 triggers nothing.
					GetAverageValue(rowStart, rowStart + 1, 545000160 + (rowStart - 545000008) / 7, rowStart + 2, 0);
					ProcessOneRowPage1(rowStart + 6);
				}
				else if (column != 4)
				{
					ProcessOneRowPage1(rowStart + 6);
				}
			}
			else if (controlNo >= 545000160 && controlNo <= 545000179)
			{
				// This maps a date control back to its row. For example, 545000163 gives 545000008
				// + 3*7 = 545000029.
				long rowStart = 545000008 + (controlNo - 545000160) * 7;

				GetAverageValue(rowStart, rowStart + 1, controlNo, rowStart + 2, 0);
				ProcessOneRowPage1(rowStart + 6);
			}
			else if (controlNo == 545000180 || (controlNo >= 545000184 && controlNo <= 545000186))
			{
				// Controls 545000180 and 545000184–186 form the extra row: its date control,
				// columns 0–2, and 545000190 as its column-6 result.
				GetAverageValue(545000184, 545000185, 545000180, 545000186, 0);
				ProcessOneRowPage1(545000190);
			}
			else if (controlNo == 545000187 || controlNo == 545000189 || controlNo == 545000190)
			{
				ProcessOneRowPage1(545000190);
			}
			else if (controlNo == 545000200)
			{
				// Each total sums one column across the twenty grid rows with stride 7, then adds
				// the extra row's cell in that column. This one uses column 2 and 545000186. The
				// total is rewritten only when this total control itself is processed.
				SetField(545000200, GetLoopValues(545000010, 545000143, 7) + GetField(545000186));
			}
			else if (controlNo == 545000201)
			{
				SetField(545000201, GetLoopValues(545000011, 545000144, 7) + GetField(545000187));
			}
			else if (controlNo == 545000153)
			{
				SetField(545000153, GetLoopValues(545000013, 545000146, 7) + GetField(545000189));
			}
			else if (controlNo == 545000154)
			{
				SetField(545000154, GetLoopValues(545000014, 545000147, 7) + GetField(545000190));
			}

			// SumAll runs after every control change, whichever branch handled it.
			SumAll();

			return 0;
        }

         /// <summary>
        /// Method is called when user left click a control.
        /// </summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

			string FormName;
			long GotoFormNo = 0;
			
			if (controlNo >= 545000905 && controlNo <= 545000906)
			{
				// The link text is upper-cased before it is resolved to a form number.
				FormName = this.GetHyperlinkText(controlNo).ToUpper();

				long GotoControlNo = 0;
				GotoFormNo = GetFormNoFromHyperlinkText(FormName);
				// The default target is the first free instance of the target form. For an
				// existing non-main form, an instance already linked to this page is preferred.
				// Failing that, a multiple form falls back to its first instance when the free one
				// is beyond 1.
				long GotoMultNo = this.GetFirstFreeMultNoInForm(GotoFormNo);
				CoreFormModel.Form currentForm = FormModel.GetForm(this.FormNo, this.MultNo);

				if (this.FormExist(GotoFormNo, 0) && !CoreInfo.ApplicationInfo.FormInfo.IsMainForm(GotoFormNo))
				{
					if (FormModel.GetFirstFormLinkedToForm(GotoFormNo, currentForm) != null)
						GotoMultNo = FormModel.GetFirstFormLinkedToForm(GotoFormNo, currentForm).MultNo;
					else if (CoreInfo.ApplicationInfo.FormInfo.IsMultiple(GotoFormNo) && GotoMultNo > 1)
						GotoMultNo = this.GetFirstMultNoInForm(GotoFormNo);
				}

				// Each link lands on a fixed control in the target form, and that control is
				// converted to a field number for ShowForm.
				if (controlNo == 545000905)
					GotoControlNo = 547000008;
				else if (controlNo == 545000906)
					GotoControlNo = 546000001;

				WinSkattMain.Instance.ShowForm(GotoFormNo, 0, MainForm.ControlNoToFieldNo(GotoControlNo), GotoMultNo);

			}

			return 0;
        }

         /// <summary>
        /// Method is called when user presses the right mouse button on a control.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // This calls ProcessButtonClicked on the base, not ProcessRightMouseButtonDown.
            base.ProcessButtonClicked(controlNo);

			switch (controlNo)
			{
                case 545000011:
                case 545000018:
                case 545000025:
                case 545000032:
                case 545000039:
                case 545000046:
                case 545000053:
                case 545000060:
                case 545000067:
                case 545000074:
                case 545000081:
                case 545000088:
                case 545000095:
                case 545000102:
                case 545000109:
                case 545000116:
                case 545000123:
                case 545000130:
                case 545000137:
                case 545000144:
                case 545000187:
                    // Writing -1 into a column-3 cell or 545000187 and rerunning ProcessControl
                    // recalculates that row and the sums. The popup offers this only as the single
                    // menu entry for these cells.
                    this.SetField(controlNo, -1);
                    ProcessControl(controlNo);
                    break;
                case 545000302:
                    // Period "P4" reads from P_N4_1 and any other period reads from P_N4_2. In
                    // both cases the field is set to KVQ4Innskutet plus KVQ3Innskutet from that
                    // form's first instance, and only if that instance exists. SumAll runs either
                    // way.
                    long FirstMultNo = GetFirstMultNoInForm((long)FormNumbers.P_N4_1);

                    if (WinSkattMain.Instance.Period == "P4")
                    {
                        if (this.FormExist((long)FormNumbers.P_N4_1, FirstMultNo))
                            SetField(545000302, this.GetField((long)Forms.P_N4.FieldNumbers.KVQ4Innskutet, FirstMultNo) + this.GetField((long)Forms.P_N4.FieldNumbers.KVQ3Innskutet, FirstMultNo));
                        SumAll();
                    }
                    else
                    {
                        FirstMultNo = GetFirstMultNoInForm((long)FormNumbers.P_N4_2);

                        if (this.FormExist((long)FormNumbers.P_N4_2, FirstMultNo))
                            SetField(545000302, this.GetField((long)Forms.P_N4_2.FieldNumbers.KVQ4Innskutet, FirstMultNo) + this.GetField((long)Forms.P_N4_2.FieldNumbers.KVQ3Innskutet, FirstMultNo));
                        SumAll();
                    }
                    break;
                default:
                    // Controls not listed above are handed to the shared worksheet handler,
                    // together with the chosen menu entry.
                    CommonWinSkattFunctions.WinSkattFormWorksheet.ProcessRightMouseButtonDown_External(controlNo, choice, this);
                    break;
			}
			return 0;
        }
        /// <summary>
        /// This method must return list of texts that shall be showed for selected control in popup-submenu.
        /// </summary>
        /// <param name="controlNo">Control for which a context menu is called</param>
        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            // Controls without a case here return null.
            string[] returnValue = null;

			switch (controlNo)
			{
                case 545000011:
                case 545000018:
                case 545000025:
                case 545000032:
                case 545000039:
                case 545000046:
                case 545000053:
                case 545000060:
                case 545000067:
                case 545000074:
                case 545000081:
                case 545000088:
                case 545000095:
                case 545000102:
                case 545000109:
                case 545000116:
                case 545000123:
                case 545000130:
                case 545000137:
                case 545000144:
                case 545000187:
                    // The label depends on whether the user has overridden the cell. An overridden
                    // cell offers to turn the automatic calculation back on, otherwise the label
                    // reports that it is already on.
                    if (IsUserChangedField(controlNo))
                        returnValue = new string[] { "Koppla på automatiken igen" };
                    else
                        returnValue = new string[] { "Automatiken är påslagen..." };
                    break;
                case 545000302:
                    // The same period rule as the right-click handler picks which N4 form is
                    // checked. The label shows only that form's KVQ4Innskutet value, or says that
                    // N4 is missing.
                    if (WinSkattMain.Instance.Period == "P4")
                    {
                        if (this.FormExist((long)FormNumbers.P_N4_1, this.GetFirstMultNoInForm((long)FormNumbers.P_N4_1)))
                            returnValue = new string[] { "Hämta värden från blankett N4 (" + this.GetField((long)Forms.P_N4.FieldNumbers.KVQ4Innskutet, this.GetFirstMultNoInForm((long)FormNumbers.P_N4_1)).ToString() + ")" };
                        else
                            returnValue = new string[] { "N4 finns ej. Inga värden kan hämtas." };
                    }
                    else
                    {
                        if (this.FormExist((long)FormNumbers.P_N4_2, this.GetFirstMultNoInForm((long)FormNumbers.P_N4_2)))
                            returnValue = new string[] { "Hämta värden från blankett N4 (" + this.GetField((long)Forms.P_N4_2.FieldNumbers.KVQ4Innskutet, this.GetFirstMultNoInForm((long)FormNumbers.P_N4_2)).ToString() + ")" };
                        else
                            returnValue = new string[] { "N4 finns ej. Inga värden kan hämtas." };

                    }
                    break;
            }
            return returnValue;
        }
    }
}
