/*
 * Computes a worksheet of 23 identical rows, each with a base value, a percentage one field later
 * and an amount three fields after the base equal to base times percent divided by 100, kept as
 * typed when the user has edited it. PreProcessForm labels or disables the single hyperlink button
 * for the current main form, then LockFields sets which amounts are editable and fills them in
 * before SumAll totals them into 570000147. ProcessControl handles edits of a base, a percentage
 * or an amount, and every handled case ends with SumAll, which re-sums linked forms with 570 only
 * when the total changed. Clicking the hyperlink opens the linked form at a field chosen per main
 * form.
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

    public partial class P_BUFL_1 : WinSkattFormWorksheet
    {
        #region Public Methods

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            long mainFormNo = GetMainForm(null);

            // Each pair of main form numbers shares one label, and any other main form disables
            // the button; the click handler later keeps only the label's last character.
            switch (mainFormNo)
            {
                case 102: // INK 1
                    SetHyperlinkText(570000900, "INK1");
                    break;

                case 135:
                case 182: // INK 2
                    SetHyperlinkText(570000900, "INK2");
                    break;

                case 190:
                case 214: // INK 3
                    SetHyperlinkText(570000900, "INK3");
                    break;

                case 140:
                case 217: // INK 4
                    SetHyperlinkText(570000900, "INK4");
                    break;

                default: // Returnera ej länk annars
                    EnableControl(570000900, false);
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
        /// An edit to a control outside the cases below leaves the total alone, since SumAll is
        /// only called inside those cases.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch ( controlNo )
            {
                // Taxeringsvärde + belopp
                case 570000006: 
                case 570000012:
                case 570000018:
                case 570000024:
                case 570000030:
                case 570000036:
                case 570000042:
                case 570000048:
                case 570000054:
                case 570000060:
                case 570000066:
                case 570000072:
                case 570000078:
                case 570000084:
                case 570000090:
                case 570000096:
                case 570000102:
                case 570000108:
                case 570000114:
                case 570000120:
                case 570000126:
                case 570000132:
                case 570000138:
                    // For example, a base of 800000 in 570000012 with 30 in 570000013 gives 240000
                    // in 570000015, written only if the user has not typed that amount.
                    if (!IsUserChangedField(controlNo + 3, null))
                        SetField(controlNo + 3, GetField(controlNo, null) * GetField(controlNo + 1, null) / 100);

                    // Clearing the base locks its amount and blanks it, so the following SumAll
                    // drops that row from the total.
                    if (IsAnythingInField(controlNo, 0))
                    {
                        SetReadOnlyOnControl(controlNo + 3, false);
                    }
                    else
                    {
                        SetReadOnlyOnControl(controlNo + 3, true, true);
                        SetField(controlNo + 3, null);
                    }

                    SumAll();
                    break;

                case 570000007: 
                case 570000013:
                case 570000019:
                case 570000025:
                case 570000031:
                case 570000037:
                case 570000043:
                case 570000049:
                case 570000055:
                case 570000061:
                case 570000067:
                case 570000073:
                case 570000079:
                case 570000085:
                case 570000091:
                case 570000097:
                case 570000103:
                case 570000109:
                case 570000115:
                case 570000121:
                case 570000127:
                case 570000133:
                case 570000139:
                    // CheckPercent is applied first; the base is one field below the percentage
                    // and the amount two above.
                    CheckPercent(controlNo, 0);
                    if (!IsUserChangedField(controlNo + 2, null))
                        SetField(controlNo + 2, GetField(controlNo - 1, null) * GetField(controlNo, null) / 100);

                    SumAll();
                    break;

                case 570000009: case 570000015: case 570000021: case 570000027: 
                case 570000033: case 570000039: case 570000045: case 570000051: 
                case 570000057: case 570000063: case 570000069: case 570000075: 
                case 570000081: case 570000087: case 570000093: case 570000099: 
                case 570000105: case 570000111: case 570000117: case 570000123: 
                case 570000129: case 570000135: case 570000141:
                    // An amount above its base three fields below is replaced by the base after a
                    // message, e.g. 300000 typed against a base of 250000 becomes 250000.
                    if (GetField(controlNo, null) > GetField(controlNo - 3, null))
                    {
                        QuickMessage.Show("Du har lagt in ett för högt värde, det ändras till taxeringsvärdet.", "",
                            QuickMessage.Type.OK_OPTIONAL);
                        SetField(controlNo, GetField(controlNo - 3, null));
                    }

                    SumAll();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Opens the form named by the hyperlink; the last character of its label, e.g. "4" from
        /// "INK4", identifies that form, and the main form number selects the field to position at.
        /// </summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            // INK 1 & 2
            if (controlNo == 570000900)
            {
                string hyperlinkText = GetHyperlinkText(controlNo);
                // Left at 0 when the main form is not listed, in which case the full label is
                // passed on.
                long controlNoForMainForm = 0;

                switch (GetMainForm(null))
                {
                    case 102: // INK 1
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
                // Starts from the first free instance; for an existing non-main form, an instance
                // already linked to this worksheet is preferred, otherwise a multiple-instance
                // form whose free number is above 1 falls back to GetFirstMultNoInForm's number.
                long linkedMultNo = GetFirstFreeMultNoInForm(linkedFormNo);
                Form currentForm = FormModel.GetForm(FormNo, MultNo);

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
        /// Only the total is recomputed here, since row amounts are derived in ProcessControl and
        /// LockFields; it is read before and after so linked forms are re-summed only when it
        /// moved.
        /// </summary>
        public override void SumAll()
        {
            double tns = GetField(570000147, null);

            SetField(570000147, SumFields(570000009, 570000015, 570000021, 570000027, 570000033, 570000039, 
                570000045, 570000051, 570000057, 570000063, 570000069, 570000075, 570000081, 570000087, 
                570000093, 570000099, 570000105, 570000111, 570000117, 570000123, 570000129, 570000135, 
                570000141));

            if (tns != GetField(570000147, null))
                SumLinkedForms(GetMainForm(null), 570, false);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each listed field is an amount whose base is three fields earlier and whose percentage
        /// is two earlier; it is editable only while that base has content.
        /// </summary>
        private void LockFields()
        {
            List<long> lockFields = new List<long>();
            lockFields.Add(570000009);
            lockFields.Add(570000015);
            lockFields.Add(570000021);
            lockFields.Add(570000027);
            lockFields.Add(570000033);
            lockFields.Add(570000039);
            lockFields.Add(570000045);
            lockFields.Add(570000051);
            lockFields.Add(570000057);
            lockFields.Add(570000063);
            lockFields.Add(570000069);
            lockFields.Add(570000075);
            lockFields.Add(570000081);
            lockFields.Add(570000087);
            lockFields.Add(570000093);
            lockFields.Add(570000099);
            lockFields.Add(570000105);
            lockFields.Add(570000111);
            lockFields.Add(570000117);
            lockFields.Add(570000123);
            lockFields.Add(570000129);
            lockFields.Add(570000135);
            lockFields.Add(570000141);

            for (int i = 0; i < lockFields.Count; i++)
            {
                // Like ProcessControl, opening the worksheet recomputes every amount that has a
                // base, unless the user entered it manually. For example, 500000 at 50 % gives
                // 250000.
                if (IsAnythingInField(lockFields[i] - 3, 0))
                {
                    SetReadOnlyOnControl(lockFields[i], false);
                    if (!IsUserChangedField(lockFields[i], null))
                        SetField(lockFields[i], GetField(lockFields[i] - 3, null) * GetField(lockFields[i] - 2, null) / 100);
                }
                else
                    SetReadOnlyOnControl(lockFields[i], true, true);
            }

            lockFields.Clear();
        }

        #endregion

    }
}
