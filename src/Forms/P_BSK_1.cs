/*
 * Recalculates a worksheet of account rows as fields are edited. ProcessControl maps each edited
 * control to a field number, and that field's place in a seven-field row decides which row balance
 * and which column and grand totals are rewritten. Two checkboxes, 555000007 and 555000008, select
 * one of two account kinds. The selected kind sets the percentages used to fill the allocation
 * fields from their base amounts, and the minimum deposit that is warned about. Editing rows in
 * field range 27..69 while 555000008 is marked, or rows in 75..88 while 555000007 is marked, shows
 * a warning. Warnings go through QuickMessage and never stop the recalculation that follows them.
 */
using CoreFormModel;
using CoreMainForm;
using CommonWinSkattFunctions;
using CoreSharedResources.Dialogs;

namespace Forms
{
    /// <summary>
    /// Worksheet form whose handlers rely on the base class for field storage and access through
    /// GetField, SetField, IsAnythingInField and related helpers.
    /// </summary>
    public class P_BSK_1 : WinSkattFormWorksheet
    {
        public P_BSK_1( long pageNo, long multNo ) : base ( pageNo, multNo )
        {

        }

        /// <summary>
        /// Runs the base preparation and then returns 0 whatever the base did, so callers always
        /// see 0 from this form.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            return 0;
        }

        /// <summary>
        /// Same pattern as PreProcessForm: the base post-processing runs first, and 0 is always
        /// returned.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        /// <summary>
        /// Handles one edited control. The base handler runs first, then the switch picks the first
        /// case whose guard holds, in textual order. The field-number ranges are therefore tried
        /// before the raw control-number ranges further down. Every path returns 0.
        /// </summary>
        public override int ProcessControl( long controlNo )
        {
            base.ProcessControl( controlNo );

            // The first three cases test this field number, while the later cases test controlNo
            // directly; the bound variable value is not used by any case.
            long fieldNo = MainForm.ControlNoToFieldNo( controlNo );

            switch( fieldNo )
            {
                // Two rows of six used fields each, with year cells at field 28 and field 35.
                // Field 27 and field 34 fall on remainder 6, which has no case, so editing them
                // does nothing beyond the warning check.
                case var value when fieldNo <= 40 && fieldNo >= 27:

                    // Shown when the other checkbox, 555000008, is marked; the edit is still
                    // processed.
                    if( IsAnythingInField( 555000008 ) )
                    {
                        QuickMessage.Show("Skogskonto ej markerad.", QuickMessage.Image.Warning );
                    }

                    // For this block, remainder 0 is the year cell, 1, 2 and 4 are added amounts,
                    // 3 is the subtracted withdrawal and 5 is the row balance. Each case reaches
                    // the balance cell by a fixed offset from the edited control, so every row
                    // shares one formula.
                    switch( ( fieldNo % 7 ) )
                    {
                        case 0:
                            CheckYear(controlNo);
                            break;
                        case 1:
                            // The row balance is first + second − withdrawal + fourth; for example
                            // 10000 + 2000 − 3000 + 500 gives 9500 in the cell four places to the
                            // right.
                            SetField( ( controlNo + 4 ), GetField( controlNo ) + GetField( ( controlNo + 1 ) ) - GetField( ( controlNo + 2 ) ) + GetField( ( controlNo + 3 ) ) );
                            // Column total for this column: rows one and two, plus what
                            // GetLoopValues returns starting at 555000044 with stride 7 up to
                            // 555000066, which covers the later block's rows.
                            SetField( 555000095, GetField( 555000029 ) + GetField( 555000036 ) + GetLoopValues( 555000044, 555000066, 7 ) );
                            // Grand balance total built the same way from the balance column, then
                            // added to 555000071 to give 555000072. Every case in this block
                            // repeats these two lines, so the totals stay current whichever cell
                            // was edited.
                            SetField( 555000070, GetField( 555000033 ) + GetField( 555000040 ) + GetLoopValues( 555000048, 555000069, 7 ) );
                            SetField( 555000072, GetField( 555000070 ) + GetField( 555000071 ) );
                            break;
                        case 2:
                            SetField( ( controlNo + 3 ), GetField( ( controlNo - 1 ) ) + GetField( controlNo ) - GetField( ( controlNo + 1 ) ) + GetField( ( controlNo + 2 ) ) );
                            SetField( 555000096, GetField( 555000030 ) + GetField( 555000037 ) + GetLoopValues( 555000045, 555000066, 7 ) );
                            SetField( 555000070, GetField( 555000033 ) + GetField( 555000040 ) + GetLoopValues( 555000048, 555000069, 7 ) );
                            SetField( 555000072, GetField( 555000070 ) + GetField( 555000071 ) );
                            break;
                        case 3:
                            // Any value below 1000 triggers the warning, but the value is kept and
                            // processing continues.
                            if( GetField( controlNo ) < 1000 )
                            {
                                QuickMessage.Show( "Uttaget ska uppgå till minst 1000 kr.", QuickMessage.Image.Warning );
                            }

                            // The withdrawal is capped by the three added cells of its row: two
                            // before it and one after it. For example 8000 + 2000 + 500 = 10500,
                            // so a withdrawal of 12000 is warned about and reset to 0.
                            if( GetField( controlNo ) > ( GetField( ( controlNo - 1 ) ) + GetField( ( controlNo - 2 ) ) + GetField( ( controlNo + 1 ) ) ) )
                            {
                                QuickMessage.Show( "Uttaget överstiger behållningen.", QuickMessage.Image.Warning );
                                SetField( controlNo, 0 );
                            }

                            // Computed after the possible reset, so a rejected withdrawal leaves
                            // the balance at the plain sum, 10500 in the example above.
                            SetField( ( controlNo + 2 ), GetField( ( controlNo - 2 ) ) + GetField( ( controlNo - 1 ) ) - GetField( controlNo ) + GetField( ( controlNo + 1 ) ) );
                            SetField( 555000097, GetField( 555000031 ) + GetField( 555000038 ) + GetLoopValues( 555000046, 555000067, 7 ) );
                            SetField( 555000070, GetField( 555000033 ) + GetField( 555000040 ) + GetLoopValues( 555000048, 555000069, 7 ) );
                            SetField( 555000072, GetField( 555000070 ) + GetField( 555000071 ) );
                            break;
                        case 4:
                            SetField( ( controlNo + 1 ), GetField( ( controlNo - 3 ) ) + GetField( ( controlNo - 2 ) ) - GetField( ( controlNo - 1 ) ) + GetField( controlNo ) );
                            SetField( 555000098, GetField( 555000032 ) + GetField( 555000039 ) + GetLoopValues( 555000047, 555000068, 7 ) );
                            SetField( 555000070, GetField( 555000033 ) + GetField( 555000040 ) + GetLoopValues( 555000048, 555000069, 7 ) );
                            SetField( 555000072, GetField( 555000070 ) + GetField( 555000071 ) );
                            break;
                        case 5:
                            // Editing the balance cell itself does not keep the typed value; it is
                            // rewritten from the four cells before it.
                            SetField( controlNo, GetField( ( controlNo - 4 ) ) + GetField( ( controlNo - 3 ) ) - GetField( ( controlNo -2 ) ) + GetField( ( controlNo - 1 ) ) );
                            SetField( 555000070, GetField( 555000033 ) + GetField( 555000040 ) + GetLoopValues( 555000048, 555000069, 7 ) );
                            SetField( 555000072, GetField( 555000070 ) + GetField( 555000071 ) );
                            break;
                    }

                    break;

                // Four further rows with year cells at 43, 50, 57 and 64. They sit one field later
                // in their seven-field cycle than the first block, so every remainder below is
                // shifted by one. Field 42 lands on remainder 0, which has no case here.
                case var value when fieldNo <= 69 && fieldNo >= 42:

                if( IsAnythingInField( 555000008 ) )
                    {
                        QuickMessage.Show( "Skogskonto ej markerad.", QuickMessage.Image.Warning );
                    }

                    // Same formulas as the first block. Remainder 1 is the year, 2, 3 and 5 are
                    // added, 4 is the withdrawal and 6 is the balance.
                    switch( ( fieldNo % 7 ) )
                    {
                        case 1:
                            CheckYear( controlNo );
                            break;
                        case 2:
                            SetField( ( controlNo + 4 ), GetField( controlNo ) + GetField( ( controlNo + 1 ) ) - GetField( ( controlNo + 2 ) ) + GetField( ( controlNo + 3 ) ) );
                            // The same column-total formula as in the first block, so both blocks
                            // feed one set of totals at 555000095..555000098 and 555000070.
                            SetField( 555000095, GetField( 555000029 ) + GetField( 555000036 ) + GetLoopValues( 555000044, 555000066, 7 ) );
                            SetField( 555000070, GetField( 555000033 ) + GetField( 555000040 ) + GetLoopValues( 555000048, 555000069, 7 ) );
                            SetField( 555000072, GetField( 555000070 ) + GetField( 555000071 ) );
                            break;
                        case 3:
                            SetField( ( controlNo + 3 ), GetField( ( controlNo - 1 ) ) + GetField( controlNo ) - GetField( ( controlNo + 1 ) ) + GetField( ( controlNo + 2 ) ) );
                            SetField( 555000096, GetField( 555000030 ) + GetField( 555000037 ) + GetLoopValues( 555000045, 555000066, 7 ) );
                            SetField( 555000070, GetField( 555000033 ) + GetField( 555000040 ) + GetLoopValues( 555000048, 555000069, 7 ) );
                            SetField( 555000072, GetField( 555000070 ) + GetField( 555000071 ) );
                            break;
                        case 4:
                            if( GetField( controlNo ) < 1000 )
                            {
                                QuickMessage.Show( "Uttaget ska uppgå till minst 1000 kr.", QuickMessage.Image.Warning );
                            }

                            if( GetField( controlNo ) > ( GetField( ( controlNo - 1 ) ) + GetField( ( controlNo - 2 ) ) + GetField( ( controlNo + 1 ) ) ) )
                            {
                                QuickMessage.Show( "Uttaget överstiger behållningen.", QuickMessage.Image.Warning );
                                SetField( controlNo, 0 );
                            }

                            SetField( ( controlNo + 2 ), GetField( ( controlNo - 2 ) ) + GetField( ( controlNo - 1 ) ) - GetField( controlNo ) + GetField( ( controlNo + 1 ) ) );
                            SetField( 555000097, GetField( 555000031 ) + GetField( 555000038 ) + GetLoopValues( 555000046, 555000067, 7 ) );
                            SetField( 555000070, GetField( 555000033 ) + GetField( 555000040 ) + GetLoopValues( 555000048, 555000069, 7 ) );
                            SetField( 555000072, GetField( 555000070 ) + GetField( 555000071 ) );
                            break;
                        case 5:
                            SetField( ( controlNo + 1 ), GetField( ( controlNo - 3 ) ) + GetField( ( controlNo - 2 ) ) - GetField( ( controlNo - 1 ) ) + GetField( controlNo ) );
                            SetField( 555000098, GetField( 555000032 ) + GetField( 555000039 ) + GetLoopValues( 555000047, 555000068, 7 ) );
                            SetField( 555000070, GetField( 555000033 ) + GetField( 555000040 ) + GetLoopValues( 555000048, 555000069, 7 ) );
                            SetField( 555000072, GetField( 555000070 ) + GetField( 555000071 ) );
                            break;
                        case 6:
                            SetField( controlNo, GetField( ( controlNo - 4 ) ) + GetField( ( controlNo - 3 ) ) - GetField( ( controlNo -2 ) ) + GetField( ( controlNo -1 ) ) );
                            SetField( 555000070, GetField( 555000033 ) + GetField( 555000040 ) + GetLoopValues( 555000048, 555000069, 7 ) );
                            SetField( 555000072, GetField( 555000070 ) + GetField( 555000071 ) );
                            break;
                    }
                    break;

                // Two rows of the other account kind, with year cells at 76 and 83. Field 75 and
                // field 82 give remainder 5, which has no case. The warning appears when 555000007
                // is marked.
                case var value when fieldNo <= 88 && fieldNo >= 75 :

                    if( IsAnythingInField( 555000007 ) )
                    {
                        QuickMessage.Show( "Skogsskadekonto ej markerad.", QuickMessage.Image.Warning );
                    }

                    // Remainder 6 is the year, 0, 1 and 3 are added, 2 is the withdrawal and 4 is
                    // the balance. The row formulas match the earlier blocks.
                    switch( ( fieldNo % 7 ) )
                    {
                        case 6:
                            CheckYear( controlNo );
                            break;
                        case 0:
                            SetField( ( controlNo + 4 ), GetField( controlNo ) + GetField( ( controlNo + 1 ) ) - GetField( ( controlNo + 2 ) ) + GetField( ( controlNo + 3 ) ) );
                            // With only two rows, the column totals are plain sums of the two row
                            // cells, and 555000091 adds 555000090 to the balance total 555000089.
                            SetField( 555000100, GetField( 555000077 ) + GetField( 555000084 ) );
                            SetField( 555000089, GetField( 555000081 ) + GetField( 555000088 ) );
                            SetField( 555000091, GetField( 555000089 ) + GetField( 555000090 ) );
                            break;
                        case 1:
                            SetField( ( controlNo + 3 ), GetField( ( controlNo - 1 ) ) + GetField( controlNo ) - GetField( ( controlNo + 1 ) ) + GetField( ( controlNo + 2 ) ) );
                            SetField( 555000101, GetField( 555000078 ) + GetField( 555000085 ) );
                            SetField( 555000089, GetField( 555000081 ) + GetField( 555000088 ) );
                            SetField( 555000091, GetField( 555000089 ) + GetField( 555000090 ) );
                            break;
                        case 2:
                            if( GetField( controlNo ) < 1000 )
                            {
                                QuickMessage.Show( "Uttaget ska uppgå till minst 1000 kr.", QuickMessage.Image.Warning );
                            }

                            if( GetField( controlNo ) > ( GetField( ( controlNo - 1 ) ) + GetField( ( controlNo - 2 ) ) + GetField( ( controlNo + 1 ) ) ) )
                            {
                                QuickMessage.Show( "Uttaget överstiger behållningen.", QuickMessage.Image.Warning );
                                SetField( controlNo, 0 );
                            }

                            SetField( ( controlNo + 2 ), GetField( ( controlNo - 2 ) ) + GetField( ( controlNo - 1 ) ) - GetField( controlNo ) + GetField( ( controlNo + 1 ) ) );
                            SetField( 555000102, GetField( 555000079 ) + GetField( 555000086 ) );
                            SetField( 555000089, GetField( 555000081 ) + GetField( 555000088 ) );
                            SetField( 555000091, GetField( 555000089 ) + GetField( 555000090 ) );
                            break;
                        case 3:
                            SetField( ( controlNo + 1 ), GetField( ( controlNo - 3 ) ) + GetField( ( controlNo - 2 ) ) - GetField( ( controlNo - 1 ) ) + GetField( controlNo ) );
                            SetField( 555000103, GetField( 555000080 ) + GetField( 555000087 ) );
                            SetField( 555000089, GetField( 555000081 ) + GetField( 555000088 ) );
                            SetField( 555000091, GetField( 555000089 ) + GetField( 555000090 ) );
                            break;
                        case 4:
                            SetField( controlNo, GetField( ( controlNo - 4 ) ) + GetField( ( controlNo - 3 ) ) - GetField( ( controlNo -2 ) ) + GetField( ( controlNo -1 ) ) );
                            SetField( 555000089, GetField( 555000081 ) + GetField( 555000088 ) );
                            SetField( 555000091, GetField( 555000089 ) + GetField( 555000090 ) );
                            break;
                    }
                    break;

                // Covers the checkbox, allocation and deposit fields, selected by their offset
                // from 555000007.
                case var value when controlNo <= 555000072 :
                
                    switch( ( controlNo - 555000007 ) )
                    {
                        // Offsets 0 and 1 are the two checkboxes themselves; both go through
                        // ToggleCheckBoxStatusX with the pair before the allocation is redone.
                        case 0:
                        case 1:
                            ToggleCheckBoxStatusX( controlNo, 555000007, 555000008 );

                            // Only one branch runs. If 555000007 is marked, 555000008 is not
                            // looked at.
                            if( IsAnythingInField( 555000007 ) )
                            {
                                // Clears the other kind's column, then fills 011, 015 and 019 from
                                // bases 010, 014 and 018 at 60, 40 and 40 percent. For example,
                                // bases of 100000, 20000 and 0 give 60000 + 8000 + 0 = 68000 in
                                // 555000022.
                                SetZeroField( 555000012, 555000016, 555000020 );
                                ConstMultiply( 555000011, 555000010, .6 );
                                ConstMultiply( 555000015, 555000014, .4 );
                                ConstMultiply( 555000019, 555000018, .4 );
                                SetField( 555000022, SumFields( 555000011, 555000012, 555000015, 555000016, 555000019, 555000020 ) );
                                // Warns only when the click was on this checkbox and the sum is
                                // present and under 5000.
                                if( ( controlNo == 555000007 ) && IsAnythingInField( 555000022 ) && ( GetField( 555000022 ) < 5000 ) )
                                {
                                    QuickMessage.Show( "Minsta tillåtna avsättning för skogskonto är 5000 kr.", QuickMessage.Image.Warning );
                                }
                            }
                            else if( IsAnythingInField( 555000008 ) )
                            {
                                // Mirror of the branch above. It clears 011, 015 and 019 and fills
                                // 012, 016 and 020 at 80, 50 and 50 percent; the same bases of
                                // 100000 and 20000 give 80000 + 10000 = 90000.
                                SetZeroField( 555000011, 555000015, 555000019 );
                                ConstMultiply( 555000012, 555000010, .8 );
                                ConstMultiply( 555000016, 555000014, .5 );
                                ConstMultiply( 555000020, 555000018, .5 );
                                SetField( 555000022, SumFields( 555000011, 555000012, 555000015, 555000016, 555000019, 555000020 ) );
                                if( ( controlNo == 555000008 ) && IsAnythingInField( 555000022 ) && ( GetField( 555000022 ) < 50000 ) )
                                {
                                    QuickMessage.Show( "Minsta tillåtna avsättning för skogskadeskonto är 50000 kr.", QuickMessage.Image.Warning );
                                }
                            }
                            break;
                        // Offsets 3..5, 7..9, 11..13 and 15 are fields 010..012, 014..016,
                        // 018..020 and 022. Editing any of them reruns the allocation for the
                        // marked kind, so typed results are overwritten. Nothing is filled when
                        // neither checkbox is marked.
                        case 3:
                        case 4:
                        case 5:
                        case 7:
                        case 8:
                        case 9:
                        case 11:
                        case 12:
                        case 13:
                        case 15:
                            if( IsAnythingInField( 555000007 ) )
                            {
                                SetZeroField( 555000012, 555000016, 555000020 );
                                ConstMultiply( 555000011, 555000010, .6 );
                                ConstMultiply( 555000015, 555000014, .4 );
                                ConstMultiply( 555000019, 555000018, .4 );
                                SetField( 555000022, SumFields( 555000011, 555000012, 555000015, 555000016, 555000019, 555000020 ) );
                                if( ( controlNo == 555000007 ) && IsAnythingInField( 555000022 ) && ( GetField( 555000022 ) < 5000 ) )
                                {
                                    QuickMessage.Show( "Minsta tillåtna avsättning för skogskonto är 5000 kr.", QuickMessage.Image.Warning );
                                }
                            }
                            else if( IsAnythingInField( 555000008 ) )
                            {
                                SetZeroField( 555000011, 555000015, 555000019 );
                                ConstMultiply( 555000012, 555000010, .8 );
                                ConstMultiply( 555000016, 555000014, .5 );
                                ConstMultiply( 555000020, 555000018, .5 );
                                SetField( 555000022, SumFields( 555000011, 555000012, 555000015, 555000016, 555000019, 555000020 ) );
                                if( ( controlNo == 555000008 ) && IsAnythingInField( 555000022 ) && ( GetField( 555000022 ) < 50000 ) )
                                {
                                    QuickMessage.Show( "Minsta tillåtna avsättning för skogskadeskonto är 50000 kr.", QuickMessage.Image.Warning );
                                }
                            }
                            break;
                        // Offset 17 is the deposit field 555000024. It is compared against the
                        // computed sum 555000022, then against the minimum of whichever kind is
                        // marked, and only if the deposit field holds something.
                        case 17:
                            if( GetField( 555000024 ) > GetField( 555000022 ) )
                            {
                                QuickMessage.Show( "Insättningen överstiger summan ovan.", QuickMessage.Image.Warning ); 
                            }

                            if( IsAnythingInField( 555000007 ) )
                            {
                                if( IsAnythingInField( 555000024 ) && ( GetField( 555000024 ) < 5000 ) )
                                {
                                    QuickMessage.Show( "Minsta tillåtna avsättning för skogskonto är 5000 kr.", QuickMessage.Image.Warning );
                                }
                            }
                            else if( IsAnythingInField( 555000008 ) && IsAnythingInField( 555000024 ) && ( GetField( 555000024 ) < 50000 ) )
                            {
                                QuickMessage.Show( "Minsta tillåtna avsättning för skogskadeskonto är 50000 kr.", QuickMessage.Image.Warning );

                            }
                            break;
                        // Offsets for 009, 013, 017, 021 and 023 need no recalculation.
                        case 2:
                        case 6:
                        case 10:
                        case 14:
                        case 16:
                            break;
                    }

                    // Runs after the inner switch for any control in 555000070..555000072, so
                    // editing either total input refreshes the balance total and the grand total.
                    if( controlNo >= 555000070 && ( controlNo - 555000070 ) <= 2 )
                    {
                        SetField( 555000070, GetField( 555000033 ) + GetField( 555000040 ) + GetLoopValues( 555000048, 555000069, 7 ) );
                        SetField( 555000072, GetField( 555000070 ) + GetField( 555000071 ) );
                    }
                    break;
                // Any of 555000089..555000091 refreshes the second kind's balance total and its
                // grand total.
                case var value when controlNo >= 555000089 && ( controlNo - 555000089 ) <= 2 :

                        SetField( 555000089, GetField( 555000081 ) + GetField( 555000088 ) );
                        SetField( 555000091, GetField( 555000089 ) + GetField( 555000090 ) );
                        break;
                
                // Standalone sum: 555000107 = 104 + 105 − 106; for example 5000 + 1000 − 2000
                // gives 4000.
                case var value when controlNo >= 555000104 && ( controlNo - 555000104 ) <= 2:

                        SetField( 555000107, GetField( 555000104 ) + GetField( 555000105 ) - GetField( 555000106 ) );
                        break;

                // Same formula one group later: 555000113 = 110 + 111 − 112.
                case var value when controlNo >= 555000110 && ( controlNo - 555000110 ) <= 2:

                        SetField( 555000113, GetField( 555000110 ) + GetField( 555000111 ) - GetField( 555000112 ) );
                        break;
            }
            return 0;
        }

        /// <summary>
        /// A right-button press is handed to the base class's button-click handling for the same
        /// control. The choice argument is not passed on, and 0 is returned.
        /// </summary>
        public override int ProcessRightMouseButtonDown( long controlNo, long choice )
        {
            base.ProcessButtonClicked( controlNo );

            return 0;
        }

    }
}
