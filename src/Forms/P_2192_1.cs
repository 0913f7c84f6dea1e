/*
 * Drives a worksheet page with ten rows. Each row splits the difference of two amounts into a
 * positive or a negative result field. The page then totals the positive results and keeps only
 * the part of that total above 50000. ProcessControl recalculates the edited row and calls SumAll.
 * SumAll writes the total to 199000153 and the excess to 199000163, and calls SumLinkedForms(102,
 * 199, false) only when 199000163 changed. A left click on 199000900 opens form 102, and right
 * clicks go to ProcessButtonClicked.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using WinSkattMainClass;

namespace Forms
{
    /// <summary>
    /// Description of _2192_1.
    /// </summary>
    public class P_2192_1 : WinSkattFormWorksheet
    {
        public P_2192_1(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        /// <summary>
        /// Setting fields as default, loading fields value
        /// </summary>
        public override int PreProcessForm()
        {
            // Setup only runs the base and SetBeskattningsAr; no row or total field is
            // recalculated here, so those fields change only through ProcessControl and SumAll.
            base.PreProcessForm();

            SetBeskattningsAr(199000010);
            
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override int ProcessControl(long controlNo)
        {
            // The base handler runs for every control number before the row logic, whether or not
            // the switch matches.
            base.ProcessControl(controlNo);

            double dbl = 0;

            // Rows step by 10 from 199000031 up to 199000121: inputs end in 1 and 2, and results
            // end in 3 and 4. Editing either input recalculates only that row; other control
            // numbers change nothing here.
            switch (controlNo)
            {
                case 199000031:
                case 199000032:
                    // Worked example: 200000 in 199000031 and 120000 in 199000032 give dbl =
                    // 80000, so 199000033 becomes 80000 and 199000034 becomes 0. Reversed inputs
                    // give 0 and CTMath.AbsValue(-80000).
                    dbl = GetField(199000031) - GetField(199000032);
                    // The test is strict, so equal inputs take the else branch: the positive field
                    // gets 0 and the negative field gets CTMath.AbsValue(0).
                    if (dbl > 0)
                    {
                        SetField(199000033, dbl);
                        SetField(199000034, 0);
                    }
                    else
                    {
                        SetField(199000033, 0);
                        SetField(199000034, CTMath.AbsValue(dbl));
                    }
                    // Each row update is followed by SumAll, so 199000153 and 199000163 reflect
                    // the edit before ProcessControl returns.
                    SumAll();  // Field 199000163
                    break;

                case 199000041:
                case 199000042:
                    dbl = GetField(199000041) - GetField(199000042);
                    if (dbl > 0)
                    {
                        SetField(199000043, dbl);
                        SetField(199000044, 0);
                    }
                    else
                    {
                        SetField(199000043, 0);
                        SetField(199000044, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 199000163
                    break;

                case 199000051:
                case 199000052:
                    dbl = GetField(199000051) - GetField(199000052);
                    if (dbl > 0)
                    {
                        SetField(199000053, dbl);
                        SetField(199000054, 0);
                    }
                    else
                    {
                        SetField(199000053, 0);
                        SetField(199000054, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 199000163
                    break;

                case 199000061:
                case 199000062:
                    dbl = GetField(199000061) - GetField(199000062);
                    if (dbl > 0)
                    {
                        SetField(199000063, dbl);
                        SetField(199000064, 0);
                    }
                    else
                    {
                        SetField(199000063, 0);
                        SetField(199000064, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 199000163
                    break;

                case 199000071:
                case 199000072:
                    dbl = GetField(199000071) - GetField(199000072);
                    if (dbl > 0)
                    {
                        SetField(199000073, dbl);
                        SetField(199000074, 0);
                    }
                    else
                    {
                        SetField(199000073, 0);
                        SetField(199000074, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 199000163
                    break;

                case 199000081:
                case 199000082:
                    dbl = GetField(199000081) - GetField(199000082);
                    if (dbl > 0)
                    {
                        SetField(199000083, dbl);
                        SetField(199000084, 0);
                    }
                    else
                    {
                        SetField(199000083, 0);
                        SetField(199000084, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 199000163
                    break;

                case 199000091:
                case 199000092:
                    dbl = GetField(199000091) - GetField(199000092);
                    if (dbl > 0)
                    {
                        SetField(199000093, dbl);
                        SetField(199000094, 0);
                    }
                    else
                    {
                        SetField(199000093, 0);
                        SetField(199000094, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 199000163
                    break;

                case 199000101:
                case 199000102:
                    dbl = GetField(199000101) - GetField(199000102);
                    if (dbl > 0)
                    {
                        SetField(199000103, dbl);
                        SetField(199000104, 0);
                    }
                    else
                    {
                        SetField(199000103, 0);
                        SetField(199000104, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 199000163
                    break;

                case 199000111:
                case 199000112:
                    dbl = GetField(199000111) - GetField(199000112);
                    if (dbl > 0)
                    {
                        SetField(199000113, dbl);
                        SetField(199000114, 0);
                    }
                    else
                    {
                        SetField(199000113, 0);
                        SetField(199000114, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 199000163
                    break;

                case 199000121:
                case 199000122:
                    dbl = GetField(199000121) - GetField(199000122);
                    if (dbl > 0)
                    {
                        SetField(199000123, dbl);
                        SetField(199000124, 0);
                    }
                    else
                    {
                        SetField(199000123, 0);
                        SetField(199000124, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 199000163
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right mousebutton is clicked. Clear the clicked field 
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            //Clear the clicked field
            ProcessButtonClicked(controlNo);
            return 0;
        }

        /// <summary>
        /// Hyperlink on the form is clicked. Now we open corresponding form
        /// </summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            // Only control 199000900 opens anything: form 102, positioned through
            // ControlNoToFieldNo(102000047), with 1 in the argument where P_R4P4_2 passes a
            // multiple number. Any other left click is ignored and the method still returns 0.
            if (controlNo == 199000900)
            {
                WinSkattMain.Instance.ShowForm(102, 0, MainForm.ControlNoToFieldNo(102000047), 1);
            }
            return 0;
        }

        public override void SumAll()
        {
            // Only the excess is captured for comparison. The plain total in 199000153 is
            // recomputed below but never compared.
            double dblSum1_old = GetField(199000163);

            //====================================================================================================
            // Fält som skall summeras till 199000153, belopp över 50 000 kr skall föras in i 199000163
            SetField(199000153, SumFields(new long[] { 199000033, 199000043, 199000053, 199000063, 199000073, 
                                                       199000083, 199000093, 199000103, 199000113, 199000123 }));

            // Worked example: a total of 62000 gives 199000163 = 12000, while a total of exactly
            // 50000 or anything lower gives 0, so the excess is never negative.
            if (GetField(199000153) <= 50000)
                SetField(199000163, 0);
            else
                SetField(199000163, GetField(199000153) - 50000);

            // Because only the excess is compared, a total that moves while staying at or below
            // 50000, say from 30000 to 40000, does not call SumLinkedForms. Any change that moves
            // the excess does call it.
            if (dblSum1_old != GetField(199000163))
                SumLinkedForms(102, 199, false);
        }
    }
}
