/*
 * Drives a worksheet of rows that each hold a base value, a percentage one field after it and an
 * amount equal to base times percent divided by 100, which the worksheet fills in unless the user
 * has edited that amount. PreProcessForm labels or disables the two hyperlink buttons for the
 * current main form, sets which amounts are editable and calls SumAll. ProcessControl then reacts
 * to each edited control by checking years and percentages, deriving or capping amounts, and
 * rebuilding the two totals. Whenever a total changes, SumLinkedForms is called for the main form
 * with 575. A hyperlink click opens the linked form at a field chosen per main form.
 */
namespace Forms
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using WinSkattMainClass;
    using CommonWinSkattFunctions;
    using CoreMainForm;
    using CoreFormModel;
    using CoreInfo;
    using CoreEventManager;
    using CoreSharedResources.Dialogs;
    using CoreUtilities;
    using CoreCommonTypes;
    using CoreTableModel;
    using CoreHelpManager;
    using System.Runtime.CompilerServices;

    public partial class P_BUFI_1 : WinSkattFormWorksheet
    {
        #region Public Methods

        /// <summary>
        /// Labels or disables the hyperlink buttons from the main form number, sets which amount
        /// fields are editable, then recomputes every derived amount and both totals.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            long mainFormNo = GetMainForm(null);

            // Main form numbers come in pairs that share one label, e.g. both 135 and 182 give
            // "INK2"; ProcessLeftButtonClicked later keeps only the last character of this label.
            switch (mainFormNo)
            {
                case 102: // INK 1
                    SetHyperlinkText(575000900, "INK1");
                    SetHyperlinkText(575000901, "INK1");
                    break;

                case 135:
                case 182: // INK 2
                    SetHyperlinkText(575000900, "INK2");
                    SetHyperlinkText(575000901, "INK2");
                    break;

                case 190:
                case 214: // INK 3
                    SetHyperlinkText(575000900, "INK3");
                    SetHyperlinkText(575000901, "INK3");
                    break;

                case 217:
                case 140: // INK 4
                    SetHyperlinkText(575000900, "INK4");
                    SetHyperlinkText(575000901, "INK4");
                    break;

                default: // Returnera ej länk annars
                    EnableControl(575000900, false);
                    EnableControl(575000901, false);
                    break;
            }

            LockFields();
            SumAll();
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        /// <summary>
        /// Handles the edited control in the switch, then rebuilds the two totals after every
        /// control, including ones the switch does not list.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch ( controlNo )
            {
                // Årtal
                case 575000005:
                case 575000011:
                case 575000017:
                case 575000023:
                case 575000029:
                case 575000035:
                case 575000041:
                case 575000047:
                case 575000053:
                case 575000059:
                case 575000065:
                case 575000071:
                case 575000079:
                case 575000089:
                case 575000099:
                case 575000109:
                case 575000119:
                    // Each year field is passed to CheckYear together with this worksheet's
                    // instance number.
                    CheckYear(controlNo, GetMultNo()); 
                    break;

                // Taxeringsvärde + belopp
                case 575000006: 
                case 575000012:
                case 575000018:
                case 575000024:
                case 575000030:
                case 575000036:
                case 575000042:
                case 575000048:
                case 575000054:
                case 575000060:
                case 575000066:
                case 575000072:
                case 575000202:
                case 575000222:
                    // For example, a base of 1200000 in 575000006 with 25 in 575000007 writes
                    // 300000 to 575000009, but only if the user has not typed that amount.
                    if (!IsUserChangedField(controlNo + 3, null))
                        SetField(controlNo + 3, GetField(controlNo, null) * GetField(controlNo + 1, null) / 100);

                    // A base with content makes its amount editable; a cleared base locks the
                    // amount and blanks it, so the totals below drop that row.
                    if (IsAnythingInField(controlNo, 0))
                    {
                        SetReadOnlyOnControl(controlNo + 3, false);
                    }
                    else
                    {
                        SetReadOnlyOnControl(controlNo + 3, true, true);
                        SetField(controlNo + 3, null);
                    }

                    // For the rows based at 575000202 and 575000222, the amount three fields on is
                    // computed again without the user-edit check, so it always follows its base
                    // and percentage.
                    if (controlNo == 575000202)
                        SetField(575000205, GetField(575000202, null) * GetField(575000203, null) / 100);

                    if (controlNo == 575000222)
                        SetField(575000225, GetField(575000222, null) * GetField(575000223, null) / 100);

                    break;

                // These five rows use a wider layout where the percentage is one field after the
                // base but the amount is four after, e.g. base 575000080, percentage 575000081,
                // amount 575000084.
                case 575000080:
                case 575000090:
                case 575000100:
                case 575000110:
                case 575000120:
                    if (!IsUserChangedField(controlNo + 4, null))
                        SetField(controlNo + 4, GetField(controlNo, null) * GetField(controlNo + 1, null) / 100);
                    
                    if (IsAnythingInField(controlNo, 0))
                    {
                        SetReadOnlyOnControl(controlNo + 4, false);
                    }
                    else
                    {
                        SetReadOnlyOnControl(controlNo + 4, true, true);
                        SetField(controlNo + 4, null);
                    }
                    break;

                // Taxeringsvärde utl
                case 575000203:
                    // Editing the percentage of these two rows recomputes their amount directly,
                    // with neither CheckPercent nor the user-edit check that the other rows use.
                    SetField(575000205, GetField(575000202, null) * GetField(575000203, null) / 100);
                    break;

                case 575000223:
                    SetField(575000225, GetField(575000222, null) * GetField(575000223, null) / 100);
                    break;

                // Andel (%)
                case 575000007: 
                case 575000013:
                case 575000019:
                case 575000025:
                case 575000031:
                case 575000037:
                case 575000043:
                case 575000049:
                case 575000055:
                case 575000061:
                case 575000067:
                case 575000073:
                    // CheckPercent runs before the amount is derived; the base is one field below
                    // the percentage and the amount two above, e.g. 575000006 × 575000007 / 100
                    // goes to 575000009.
                    CheckPercent(controlNo, 0);
                    if (!IsUserChangedField(controlNo + 2, null))
                        SetField(controlNo + 2, GetField(controlNo - 1, null) * GetField(controlNo, null) / 100);
                    break;

                case 575000081:
                case 575000091:
                case 575000101:
                case 575000111:
                case 575000121:
                    // Wider rows: the base is one field below the percentage and the amount three
                    // above.
                    CheckPercent(controlNo, 0);
                    if (!IsUserChangedField(controlNo + 3, null))
                        SetField(controlNo + 3, GetField(controlNo - 1, null) * GetField(controlNo, null) / 100);
                    break;

                // KR
                case 575000009:
                case 575000015:
                case 575000021:
                case 575000027:
                case 575000033:
                case 575000039:
                case 575000045:
                case 575000051:
                case 575000057:
                case 575000063:
                case 575000069:
                case 575000075:
                case 575000205:
                case 575000225:
                    // An amount larger than its base three fields below is shown a message and
                    // replaced by the base, e.g. 450000 typed against a base of 400000 becomes
                    // 400000.
                    if (GetField(controlNo, null) > GetField(controlNo - 3, null))
                    {
                        QuickMessage.Show("Du har lagt in ett för högt värde, det ändras till taxeringsvärdet.", "",
                            QuickMessage.Type.OK_OPTIONAL);
                        SetField(controlNo, GetField(controlNo - 3, null));
                    }
                    break;

                // Ökning (%)
                case 575000084:
                case 575000094:
                case 575000104:
                case 575000114:
                case 575000124:
                        // Amounts in the wider rows are capped the same way, against their base
                        // four fields below.
                        if (GetField(controlNo, null) > GetField(controlNo - 4, null))
                        {
                            QuickMessage.Show("Du har lagt in ett för högt värde, det ändras till taxeringsvärdet.", "",
                                QuickMessage.Type.OK_OPTIONAL);
                            SetField(controlNo, GetField(controlNo - 4, null));
                        }
                    break;
            }

            // Totals are read before recomputing so the comparison below can tell whether either
            // one changed.
            double tns = GetField(575000076, null);
            double ker = GetField(575000126, null);

            // The first total adds the twelve regular row amounts plus 575000205; the second adds
            // the five wider-row amounts plus 575000225.
            SetField(575000076, SumFields(575000009, 575000015, 575000021, 575000027, 575000033, 575000039, 575000045,
                575000051, 575000057, 575000063, 575000069, 575000075, 575000205));

            SetField(575000126, SumFields(575000084, 575000094, 575000104, 575000114, 575000124, 575000225));

            // Linked forms are re-summed only when at least one total differs from its value
            // before this edit.
            if (tns != GetField(575000076, null) || ker != GetField(575000126, null))
                SumLinkedForms(GetMainForm(null), 575, false);

            return 0;
        }

        /// <summary>
        /// Opens the form named by the clicked hyperlink button, positioned at a field that depends
        /// on the main form.
        /// </summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            // INK 1 & 2
            if (controlNo == 575000900 || controlNo == 575000901)
            {
                string hyperlinkText = GetHyperlinkText(controlNo);
                // Stays 0 when the main form matches none of the cases below; the label is then
                // passed on whole.
                long controlNoForMainForm = 0;

                switch (GetMainForm(null))
                {
                    case 102: // INK 1
                        // Only the last character of the label is kept, e.g. "INK3" becomes "3",
                        // and that character is what GetFormNoFromHyperlinkText maps to the form
                        // to open.
                        hyperlinkText = hyperlinkText.Substring(hyperlinkText.Length - 1, 1);
                        controlNoForMainForm = 102000006;
                        break;
                    case 135: // INK 2
                        hyperlinkText = hyperlinkText.Substring(hyperlinkText.Length - 1, 1);
                        controlNoForMainForm = 135000034;
                        break;
                    case 182: // INK 2
                        hyperlinkText = hyperlinkText.Substring(hyperlinkText.Length - 1, 1);
                        controlNoForMainForm = 182000034;
                        break;
                    case 190: // INK 3
                        hyperlinkText = hyperlinkText.Substring(hyperlinkText.Length - 1, 1);
                        controlNoForMainForm = 190000022;
                        break;
                    case 214: // INK 3
                        hyperlinkText = hyperlinkText.Substring(hyperlinkText.Length - 1, 1);
                        controlNoForMainForm = 214000022;
                        break;
                    case 140: // INK 4
                        hyperlinkText = hyperlinkText.Substring(hyperlinkText.Length - 1, 1);
                        controlNoForMainForm = 140000022;
                        break;
                    case 217: // INK 4
                        hyperlinkText = hyperlinkText.Substring(hyperlinkText.Length - 1, 1);
                        controlNoForMainForm = 217000022;
                        break;
                }

                long linkedFormNo = GetFormNoFromHyperlinkText(hyperlinkText);
                // The instance to open starts as the first free instance number of the linked
                // form.
                long linkedMultNo = GetFirstFreeMultNoInForm(linkedFormNo);
                Form currentForm = FormModel.GetForm(FormNo, MultNo);

                // For an existing form that is not a main form, an instance already linked to this
                // worksheet is preferred; failing that, a multiple-instance form whose first free
                // number is above 1 is opened at GetFirstMultNoInForm's number instead.
                if (FormExist(linkedFormNo))
                    if (!ApplicationInfo.FormInfo.IsMainForm(linkedFormNo))
                    {
                        if (FormModel.GetFirstFormLinkedToForm(linkedFormNo, currentForm) != null)
                            linkedMultNo = FormModel.GetFirstFormLinkedToForm(linkedFormNo, currentForm).MultNo;
                        else
                        {
                            if (ApplicationInfo.FormInfo.IsMultiple(linkedFormNo) && linkedMultNo > 1)
                                linkedMultNo = GetFirstMultNoInForm(linkedFormNo);
                        }
                    }

                // ControlNoToFieldNo turns the chosen main-form control number into the field
                // number handed to ShowForm.
                WinSkattMain.Instance.ShowForm(linkedFormNo, 0, MainForm.ControlNoToFieldNo(controlNoForMainForm),
                    linkedMultNo);
            }

            return 0;
        }

        /// <summary>
        /// Right-button presses are passed to the base class's button-click handler with the
        /// control number; choice is not used.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
		    base.ProcessButtonClicked(controlNo);
            return 0;
        }

        #endregion

        #region Accessible Properties

        #endregion

        #region Public Methods

        /// <summary>
        /// Recomputes every derived amount in both row layouts, skipping amounts the user edited,
        /// then rebuilds both totals and re-sums linked forms if either moved. Unlike
        /// ProcessControl, it changes no read-only state and does not blank amounts whose base is
        /// empty.
        /// </summary>
        public override void SumAll()
        {
            double tns = GetField(575000076, null);
            double ker = GetField(575000126, null);

            // Taxeringsvärde utl
            List<long> controlList = new List<long>();
            controlList.Add(575000006);
            controlList.Add(575000012);
            controlList.Add(575000018);
            controlList.Add(575000024);
            controlList.Add(575000030);
            controlList.Add(575000036);
            controlList.Add(575000042);
            controlList.Add(575000048);
            controlList.Add(575000054);
            controlList.Add(575000060);
            controlList.Add(575000066);
            controlList.Add(575000072);
            controlList.Add(575000202);
            controlList.Add(575000222);

            // Each entry is a base; its percentage is one field after and its amount three after,
            // e.g. 575000012, 575000013 and 575000015.
            for (int i = 0; i < controlList.Count; i++)
                if (!IsUserChangedField(controlList[i] + 3, null))
                    SetField(controlList[i] + 3, GetField(controlList[i], null) * GetField(controlList[i] + 1, null) / 100);

            // Ökning
            controlList.Clear();
            controlList.Add(575000080);
            controlList.Add(575000090);
            controlList.Add(575000100);
            controlList.Add(575000110);
            controlList.Add(575000120);
            
            // Wider rows: the amount is four fields after the base, e.g. 575000080 × 575000081 /
            // 100 goes to 575000084.
            for (int i = 0; i < controlList.Count; i++)
                if (!IsUserChangedField(controlList[i] + 4, null))
                    SetField(controlList[i] + 4, GetField(controlList[i], null) * GetField(controlList[i] + 1, null) / 100);

            // These two amounts are set without the user-edit check, so a value typed there is
            // replaced even though the loop above skipped it.
            SetField(575000205, GetField(575000202, null) * GetField(575000203, null) / 100);
            SetField(575000225, GetField(575000222, null) * GetField(575000223, null) / 100);
            SetField(575000076, SumFields(575000009, 575000015, 575000021, 575000027, 575000033, 575000039, 575000045,
                575000051, 575000057, 575000063, 575000069, 575000075, 575000205));

            SetField(575000126, SumFields(575000084, 575000094, 575000104, 575000114, 575000124, 575000225));

            if (tns != GetField(575000076, null) || ker != GetField(575000126, null))
                SumLinkedForms(GetMainForm(null), 575, false);

            controlList.Clear();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Makes each amount editable only while its base has content and read-only otherwise; the
        /// base is three fields before the amount in the first list and four before in the second.
        /// The amounts' values are left as they are.
        /// </summary>
        private void LockFields()
        {
            List<long> lockFields = new List<long>();
            lockFields.Add(575000009);
            lockFields.Add(575000015);
            lockFields.Add(575000021);
            lockFields.Add(575000027);
            lockFields.Add(575000033);
            lockFields.Add(575000039);
            lockFields.Add(575000045);
            lockFields.Add(575000051);
            lockFields.Add(575000057);
            lockFields.Add(575000063);
            lockFields.Add(575000069);
            lockFields.Add(575000075);
            lockFields.Add(575000205);
            lockFields.Add(575000225);

            for (int i = 0; i < lockFields.Count; i++)
            {
                if (IsAnythingInField(lockFields[i] - 3, 0))
                {
                    SetReadOnlyOnControl(lockFields[i], false);
                }
                else
                    SetReadOnlyOnControl(lockFields[i], true, true);
            }

            lockFields.Clear();
            lockFields.Add(575000084);
            lockFields.Add(575000094);
            lockFields.Add(575000104);
            lockFields.Add(575000114);
            lockFields.Add(575000124);
            for (int i = 0; i < lockFields.Count; i++)
            {
                if (IsAnythingInField(lockFields[i] - 4, 0))
                    SetReadOnlyOnControl(lockFields[i], false);
                else
                    SetReadOnlyOnControl(lockFields[i], true, true);
            }

            lockFields.Clear();
        }

        #endregion

    }
}
