/*
 * Fills and recalculates one page of a form whose fields are addressed by numeric ids. On load,
 * PreProcessForm ticks one of two paired check boxes based on the main form number. It then moves
 * any amounts waiting in 970000081 and 970000083 into the first free row of a table, trying a
 * second, shorter range if the first is full, and clears the source fields. It registers a popup
 * menu on 970000014 and ends with SumAll. ProcessControl and ProcessRightMouseButtonDown handle
 * user edits and the popup menu, and each ends with SumAll so it runs after every handled change.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CoreBotManager;
using CoreCommonTypes;
using CoreEventManager;
using CoreFileSerializer;
using CoreFormMode;
using CoreFormModel;
using CoreHelpManager;
using CoreMain;
using CoreTableModel;
using CoreWarningManager;
using System.Web.Script.Serialization;

namespace Forms
{
    /// <summary>
    /// Holds no fields of its own; every override works through the inherited form API (GetField,
    /// SetField, SumAll).
    /// </summary>
    public class P_BSKA_1 : P_BSKA
    {
        /// <summary>
        /// Constructor. When overriding, simply pass the arguments to the parent's constructor.
        /// </summary>
        public P_BSKA_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Called when a form is loaded normally, that is, not at company switch.
        /// </summary>
        /// <returns></returns>
        public override int PreProcessForm()
        {
            // The base load logic runs before any field here is read or written; its return value
            // is ignored.
            base.PreProcessForm();

            // Main form 102 ticks 970000057, while the four numbers below tick 970000058 and clear
            // 970000057, so this code never leaves both boxes set.
            if (GetMainForm() == 102)
            {
                SetField(970000057, "X");
            }

            if (GetMainForm() == 135 || GetMainForm() == 182 || GetMainForm() == 140 || GetMainForm() == 217)
            {
                SetField(970000058, "X");
                SetField(970000057, "");
            }

            // Comparison is exact against 0.0, so any nonzero amount, positive or negative, in
            // either source field triggers the move.
            if (GetField(970000081) != 0.0 || GetField(970000083) != 0.0)
            {
                //
                // We need to move all field values to the left.
                //
                bool numberAdded = false;
                // Becomes true when 970000083 holds a value; each placement then uses two
                // consecutive rows, the second for the negated difference.
                bool differenceVisible = false;
                long fieldLocationForSkogsavdrag = 970000031;
                // Rows are two ids apart, with the amount on an odd id and its year label on the
                // id just below. The first range therefore covers amounts 970000031, 033, ...,
                // 049, which is ten rows.
                long fieldLocationForSkogsavdrag2 = 970000049;
                if (GetField(970000083) != 0.0)
                {
                    // Stopping at 970000047 keeps the difference row inside the range, since 047 +
                    // 2 = 049 is the last amount row.
                    fieldLocationForSkogsavdrag2 = 970000047;
                    differenceVisible = true;
                }
                // Example: with 970000031 filled, 970000033 empty and no difference, the loop
                // writes the label to 970000032 and the amount to 970000033, then ends because
                // numberAdded is set.
                while (fieldLocationForSkogsavdrag <= fieldLocationForSkogsavdrag2 && !numberAdded)
                {
                    // A row counts as free when its amount is zero (and, with the difference, the
                    // following amount too), so a row holding an explicit zero is also overwritten.
                    if (GetField(fieldLocationForSkogsavdrag) == 0.0 && (!differenceVisible || GetField(fieldLocationForSkogsavdrag + 2) == 0.0))
                    {
                        // The label is the literal parsed to a long, reduced by one and turned
                        // back into a string; the same expression repeats at all four label
                        // writes.
                        SetField(fieldLocationForSkogsavdrag - 1, FormatString.LongToString(FormatString.StringToLong("2017") - 1));
                        SetField(fieldLocationForSkogsavdrag, GetField(970000081));
                        if (differenceVisible)
                        {
                            SetField(fieldLocationForSkogsavdrag + 1, FormatString.LongToString(FormatString.StringToLong("2017") - 1));
                            // The difference is stored with its sign flipped, so 200 in 970000083
                            // becomes -200 in the following row.
                            SetField(fieldLocationForSkogsavdrag + 2, GetField(970000083) * -1);
                        }
                        numberAdded = true;
                    }
                    // The index still advances after a placement, but the loop condition then
                    // stops on numberAdded.
                    fieldLocationForSkogsavdrag = fieldLocationForSkogsavdrag + 2;
                }
                if (!numberAdded)
                {
                    // The second range has only two rows, 970000111 and 970000113, and is tried
                    // only when no row in the first range was free.
                    long fieldLocationForSkogsavdrag3 = 970000111;
                    long fieldLocationForSkogsavdrag4 = 970000113;
                    if (differenceVisible)
                    {
                        // With the difference, only 970000111 can start a placement, because its
                        // paired row then takes 970000113.
                        fieldLocationForSkogsavdrag4 = 970000111;
                    }
                    while (fieldLocationForSkogsavdrag3 <= fieldLocationForSkogsavdrag4 && !numberAdded)
                    {
                        if (GetField(fieldLocationForSkogsavdrag3) == 0.0 && (!differenceVisible || GetField(fieldLocationForSkogsavdrag3 + 2) == 0.0))
                        {
                            SetField(fieldLocationForSkogsavdrag3 - 1, FormatString.LongToString(FormatString.StringToLong("2017") - 1));
                            SetField(fieldLocationForSkogsavdrag3, GetField(970000081));
                            if (differenceVisible)
                            {
                                SetField(fieldLocationForSkogsavdrag3 + 1, FormatString.LongToString(FormatString.StringToLong("2017") - 1));
                                SetField(fieldLocationForSkogsavdrag3 + 2, GetField(970000083) * -1);
                            }
                            numberAdded = true;
                        }
                        fieldLocationForSkogsavdrag3 = fieldLocationForSkogsavdrag3 + 2;
                    }

                }

                // Both source fields are zeroed whether or not a row was found, so the move
                // condition above is false on the next load.
                SetField(970000081, 0.0);
                SetField(970000083, 0.0);

            }

            // The popup on 970000014 is handled in ProcessRightMouseButtonDown, which copies
            // 970000013 into it.
            InitializePopupMenu(970000014);

            // Runs after every field write above, so it sees the moved amounts and the check-box
            // states.
            SumAll();

            return 0;
        }

        /// <summary>
        /// Called when a form has been prepared before it's loaded. This is the place to pre-set contents or set
        /// behaviours that are not possible in the ProcessForm function.
        /// </summary>
        /// <returns></returns>
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        // ==========================================================================================================
        // Event area
        // ==========================================================================================================

        /// <summary>
        /// Called when the value of a control has been changed by the user.
        /// </summary>
        /// <param name="controlNo"></param>
        /// <returns></returns>
        public override int ProcessControl(long controlNo)
        {
            // In ProcessControl, we normally call the parents method FIRST so that when finalizing we have the most updated data.
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                // Each check-box pair is passed to ToggleCheckBoxStatusX together with the clicked
                // id, and then SumAll runs.
                case 970000005:
                case 970000006:
                    ToggleCheckBoxStatusX(controlNo, new long[] { 970000005, 970000006 });
                    SumAll();
                    break;

                case 970000022:
                case 970000023:
                    ToggleCheckBoxStatusX(controlNo, new long[] { 970000022, 970000023 });
                    SumAll();
                    break;

                case 970000057:
                case 970000058:
                    ToggleCheckBoxStatusX(controlNo, new long[] { 970000057, 970000058 });
                    SumAll();
                    break;

                // An edit to any of these controls needs no extra handling and only triggers
                // SumAll.
                case 970000001:
                case 970000002:
                case 970000003:
                case 970000004:
                case 970000010:
                case 970000011:
                case 970000012:
                case 970000013:
                case 970000014:
                case 970000015:
                case 970000016:
                case 970000017:
                case 970000018:
                case 970000019:
                case 970000020:
                case 970000021:
                case 970000030:
                case 970000031:
                case 970000032:
                case 970000033:
                case 970000034:
                case 970000035:
                case 970000036:
                case 970000037:
                case 970000038:
                case 970000039:
                case 970000040:
                case 970000041:
                case 970000042:
                case 970000043:
                case 970000044:
                case 970000045:
                case 970000046:
                case 970000047:
                case 970000048:
                case 970000049:
                case 970000050:
                case 970000060:
                case 970000061:
                case 970000062:
                case 970000063:
                case 970000064:
                case 970000111:
                    SumAll();
                    break;
                case 970000113:
                    SumAll();
                    break;

                // These are the odd ids from 970000141 to 970000163, twelve controls, which
                // likewise only trigger SumAll.
                case 970000141:
                case 970000143:
                case 970000145:
                case 970000147:
                case 970000149:
                case 970000151:
                case 970000153:
                case 970000155:
                case 970000157:
                case 970000159:
                case 970000161:
                case 970000163:
                    SumAll();
                    break;
            }

            // Returns 0 for every control id, whether it is handled above or not.
            return 0;
        }

        /// <summary>
        /// Called when a right mouse button has been clicked on a control that has a popup menu.
        /// </summary>
        /// <param name="controlNo"></param>
        /// <param name="choice"></param>
        /// <returns></returns>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // Every right-click is forwarded to the button handler first, before the 970000014
            // case below.
            ProcessButtonClicked(controlNo);

            if (controlNo == 970000014)
            {
                // Choosing the popup entry copies the value of 970000013 into 970000014 and then
                // calls SumAll, matching the menu registered during load.
                SetField(970000014, GetField(970000013));
                SumAll();
            }

            return 0;
        }
    }
}
