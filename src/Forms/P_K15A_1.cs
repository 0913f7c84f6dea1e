/*
 * Worksheet form 120 has six entry lines, each with a name, two inputs and two results, and their
 * results add into totals 120000030 and 120000031. ProcessControl sends each edited control to a
 * date or person-number check, or to ProcessOneLine for the line it belongs to. ProcessOneLine
 * recalculates that line, rebuilds both totals and calls SumLinkedForms only when a total changed.
 * Right-click menus on 18 line controls list the named copies of form 196. Choosing an entry
 * copies that copy's name, amount and 196000004 text into the line and reprocesses it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using WinSkattMainClass;
using ActiproSoftware.Windows.Controls.Wizard;

namespace Forms
{
    public class P_K15A_1 : WinSkattFormWorksheet
    {
        public P_K15A_1(long pageNo, long multNo): base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetField(120000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(120, "1"));
            SetBeskattningsAr(120000004, false);
            
            // Hyperlink 120000901 is enabled only when the main form is 102, the form both
            // hyperlinks open in ProcessLeftButtonClicked. 120000902 gets its text here but is
            // neither enabled nor disabled.
            if (GetMainForm() == 102)
            {
                EnableControl(120000901, true);
                SetHyperlinkText(120000901, "8.4");
                SetHyperlinkText(120000902, "7.5");
            }
            else
            {
                EnableControl(120000901, false);
            }

            // These 18 controls are exactly the name, amount and 196000004-target controls of the
            // six lines that ProcessDynamicContextPopUpMenuItems and ProcessRightMouseButtonDown
            // handle.
            InitializePopupMenu(120000006);
            InitializePopupMenu(120000040);
            InitializePopupMenu(120000009);
            InitializePopupMenu(120000012);
            InitializePopupMenu(120000041);
            InitializePopupMenu(120000015);
            InitializePopupMenu(120000018);
            InitializePopupMenu(120000042);
            InitializePopupMenu(120000021);
            InitializePopupMenu(120000024);
            InitializePopupMenu(120000043);
            InitializePopupMenu(120000027);
            InitializePopupMenu(120000045);
            InitializePopupMenu(120000046);
            InitializePopupMenu(120000049);
            InitializePopupMenu(120000055);
            InitializePopupMenu(120000056);
            InitializePopupMenu(120000059);

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            // Controls are matched by offset from 120000006. For example, editing 120000015 gives
            // offset 9, which runs ProcessOneLine(120000017).
            switch ((int)(controlNo-120000006))
            {
                case 0:
                    break;
                // Date fields of the six lines: 120000007, 013, 019, 025, 047 and 057.
                case 1:
                case 7:
                case 13:
                case 19:
                case 41:
                case 51:
                    CheckDate(controlNo);
                    break;
                // Person-number fields: 120000040 to 043, 046 and 056.
                case 34:
                case 35:
                case 36:
                case 37:
                case 40:
                case 50:
                    CheckPersonNumber(controlNo);
                    break;
                // Each group of four offsets covers one line's two inputs and two results, so
                // editing any of them recalculates that whole line.
                case 2:
                case 3:
                case 4:
                case 5:
                    ProcessOneLine(120000011);
                    break;
                case 8:
                case 9:
                case 10:
                case 11:
                    ProcessOneLine(120000017);
                    break;
                case 14:
                case 15:
                case 16:
                case 17:
                    ProcessOneLine(120000023);
                    break;
                case 20:
                case 21:
                case 22:
                case 23:
                    ProcessOneLine(120000029);
                    break;
                case 42:
                case 43:
                case 44:
                case 45:
                    ProcessOneLine(120000051);
                    break;
                // Offsets 24 and 25 are the totals 120000030 and 120000031 themselves. Editing
                // either reruns the last line, whose ProcessOneLine call rewrites both totals from
                // the line results.
                case 24:
                case 25:
                case 52:
                case 53:
                case 54:
                case 55:
                    ProcessOneLine(120000061);
                    break;
            }
            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            // Both hyperlinks open the first copy of form 102, at the field of control 102000064
            // or 102000047. Other controls do nothing here.
            if (controlNo == 120000901)
            {
                WinSkattMain.Instance.ShowForm(102, 0, MainForm.ControlNoToFieldNo(102000064), 1);
            }
            else if (controlNo == 120000902)
            {
                WinSkattMain.Instance.ShowForm(102, 0, MainForm.ControlNoToFieldNo(102000047), 1);
            }

            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            double field_value;
            string namn;
            // Gather all namns of all N3A forms
            var arbetsgivareNamnList = new List<long>();
            // Walks the copies of form 196 until GetNextMultNoInForm returns 0 and keeps only
            // those with a nonempty 196000003. This is the same order and filter the menu builder
            // uses, so menu entry n maps to element n - 1.
            for (long multNo = GetFirstMultNoInForm(196); multNo != 0; multNo = GetNextMultNoInForm(196, multNo))
            {
                if (GetXField(196000003, multNo).Length > 0)
                {
                    arbetsgivareNamnList.Add(multNo);
                }
            }
            // User chose a name from the list
            if (arbetsgivareNamnList.Count == 0)
            {
                // With no named copy the menu held only the placeholder entry, so nothing is
                // copied into the form.
                return 0;
            }
            // choice is 1-based; picking the third menu entry gives choice 3 and
            // arbetsgivareNamnList[2].
            long choosenMultNo = arbetsgivareNamnList[(int)(choice - 1)];

            // Each case group lists one line's name, amount and 196000004-target controls, so
            // right-clicking any of the three fills the whole line.
            switch (controlNo)
            {
                case 120000006:
                case 120000009:
                case 120000040:
                    namn = GetXField(196000003, choosenMultNo);
                    // A nonzero 196010036 takes precedence and is stored negated; otherwise
                    // 196010035 is copied unchanged. Example: 196010036 = 1500 puts -1500 into
                    // 120000009.
                    if (GetField(196010036, choosenMultNo) != 0)
                    {
                        field_value = -GetField(196010036, choosenMultNo);
                    }
                    else
                    {
                        field_value = GetField(196010035, choosenMultNo);
                    }
                    SetField(120000006, namn);
                    SetField(120000009, field_value);
                    SetField(120000040, GetXField(196000004, choosenMultNo));
                    // 120000009 is offset 3, so this runs ProcessOneLine(120000011), carrying the
                    // new amount into the line results, the totals and possibly the linked-form
                    // sum.
                    ProcessControl(120000009);
                    break;
                // Lines two to four repeat this pattern: their amounts 120000015, 021 and 027 are
                // offsets 9, 15 and 21, which reprocess the lines ending at 120000017, 023 and
                // 029.
                case 120000012:
                case 120000015:
                case 120000041:
                    namn = GetXField(196000003, choosenMultNo);
                    if (GetField(196010036, choosenMultNo) != 0)
                    {
                        field_value = -GetField(196010036, choosenMultNo);
                    }
                    else
                    {
                        field_value = GetField(196010035, choosenMultNo);
                    }
                    SetField(120000012, namn);
                    SetField(120000015, field_value);
                    SetField(120000041, GetXField(196000004, choosenMultNo));
                    ProcessControl(120000015);
                    break;
                case 120000018:
                case 120000021:
                case 120000042:
                    namn = GetXField(196000003, choosenMultNo);
                    if (GetField(196010036, choosenMultNo) != 0)
                    {
                        field_value = -GetField(196010036, choosenMultNo);
                    }
                    else
                    {
                        field_value = GetField(196010035, choosenMultNo);
                    }
                    SetField(120000018, namn);
                    SetField(120000021, field_value);
                    SetField(120000042, GetXField(196000004, choosenMultNo));
                    ProcessControl(120000021);
                    break;
                case 120000024:
                case 120000027:
                case 120000043:
                    namn = GetXField(196000003, choosenMultNo);
                    if (GetField(196010036, choosenMultNo) != 0)
                    {
                        field_value = -GetField(196010036, choosenMultNo);
                    }
                    else
                    {
                        field_value = GetField(196010035, choosenMultNo);
                    }
                    SetField(120000024, namn);
                    SetField(120000027, field_value);
                    SetField(120000043, GetXField(196000004, choosenMultNo));
                    ProcessControl(120000027);
                    break;
                // Fifth line: the name goes to 120000045, the amount to 120000049 and the
                // 196000004 text to 120000046. 120000049 is offset 43, which reprocesses the line
                // ending at 120000051.
                case 120000045:
                case 120000049:
                case 120000046:
                    namn = GetXField(196000003, choosenMultNo);
                    if (GetField(196010036, choosenMultNo) != 0)
                    {
                        field_value = -GetField(196010036, choosenMultNo);
                    }
                    else
                    {
                        field_value = GetField(196010035, choosenMultNo);
                    }
                    SetField(120000045, namn);
                    SetField(120000049, field_value);
                    SetField(120000046, GetXField(196000004, choosenMultNo));
                    ProcessControl(120000049);
                    break;
                // Sixth line: 120000059 is offset 53, which reprocesses the line ending at
                // 120000061.
                case 120000055:
                case 120000059:
                case 120000056:
                    namn = GetXField(196000003, choosenMultNo);
                    if (GetField(196010036, choosenMultNo) != 0)
                    {
                        field_value = -GetField(196010036, choosenMultNo);
                    }
                    else
                    {
                        field_value = GetField(196010035, choosenMultNo);
                    }
                    SetField(120000055, namn);
                    SetField(120000059, field_value);
                    SetField(120000056, GetXField(196000004, choosenMultNo));
                    ProcessControl(120000059);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Builds menu text for the same 18 controls; any other control gets an empty array.
        /// </summary>
        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            long namnMultNo = GetFirstMultNoInForm(196);
            string namn = "";
            string förmån = "";
            int itemCount = 0;
            List<string> popupMenuItems = new List<string>();

            switch (controlNo)
            {
                case 120000006:
                case 120000009:
                case 120000040:
                case 120000012:
                case 120000015:
                case 120000041:
                case 120000018:
                case 120000021:
                case 120000042:
                case 120000024:
                case 120000027:
                case 120000043:
                case 120000045:
                case 120000049:
                case 120000046:
                case 120000055:
                case 120000059:
                case 120000056:
                    // Entries follow form 196 multiple-number order and skip empty names, matching
                    // the list in ProcessRightMouseButtonDown. The amount shown uses the same
                    // negated-196010036-or-196010035 rule as the value that gets copied.
                    namnMultNo = GetFirstMultNoInForm(196);
                    while (namnMultNo != 0)
                    {
                        namn = GetXField(196000003, namnMultNo);
                        if (GetField(196010036, namnMultNo) != 0)
                        {
                            förmån = FormatString.DoubleToString(-GetField(196010036, namnMultNo));
                        }
                        else
                        {
                            förmån = FormatString.DoubleToString(GetField(196010035, namnMultNo));
                        }

                        if (namn.Length > 0)
                        {
                            popupMenuItems.Add("Från N3A: " + namn + " : " + FormatString.ThousandSeparator(förmån) + " kr");
                            itemCount++;
                        }
                        namnMultNo = GetNextMultNoInForm(196, namnMultNo);
                    }

                    // No name foun in N3A, empty popup menu
                    if (itemCount == 0)
                    {
                        // This placeholder is the only entry when no copy has a name; choosing it
                        // reaches ProcessRightMouseButtonDown with an empty list, which returns
                        // early.
                        popupMenuItems.Add("Inga namn inmatade på N3A blanketten/blanketterna.");
                    }

                    break;
            }
            return popupMenuItems.ToArray();
        }

        /// <summary>
        /// controlNo is a line's last result control: controlNo - 3 and controlNo - 2 are the
        /// inputs, and controlNo - 1 and controlNo are the results. For example,
        /// ProcessOneLine(120000011) reads 120000008 and 120000009 and writes 120000010 and
        /// 120000011.
        /// </summary>
        public void ProcessOneLine(long controlNo)
        {
            // Both totals are read before recalculating so the linked-form call below runs only on
            // a real change.
            double oldG40Value = GetField(120000030);
            double oldG41Value = GetField(120000031);

            // When NegativeField flags the second input, CTMath.AbsValue of it is added to the
            // first input and the second result is set to 0. Otherwise the inputs' difference goes
            // through CTMath.PosValue and CTMath.AbsNegValue into the two results, each rounded
            // down.
            if (NegativeField(controlNo - 2))
            {
                SetField(controlNo - 1, CTMath.RoundDown(GetField(controlNo - 3) + CTMath.AbsValue(GetField(controlNo - 2))));
                SetField(controlNo, 0);
            }
            else
            {
                SetField(controlNo - 1, CTMath.RoundDown(CTMath.PosValue(GetField(controlNo - 3) - GetField(controlNo - 2))));
                SetField(controlNo, CTMath.RoundDown(CTMath.AbsNegValue(GetField(controlNo - 3) - GetField(controlNo - 2))));
            }

            // Both totals are rebuilt from all six lines on every call rather than adjusted by the
            // edited line, so they hold whichever line changed.
            SetField(120000030, SumFields(new long[] { 120000010, 120000016, 120000022, 120000028, 120000050, 120000060 })); // ALL 
            SetField(120000031, SumFields(new long[] { 120000011, 120000017, 120000023, 120000029, 120000051, 120000061 })); // AVG

            // Additional linked form(s) exists
            if ((oldG40Value != GetField(120000030)) || (oldG41Value != GetField(120000031)))
            {
                // An edit that leaves both totals equal never reaches SumLinkedForms for forms 102
                // and 120.
                SumLinkedForms(102, 120, false);
            }
        }
    }
}
