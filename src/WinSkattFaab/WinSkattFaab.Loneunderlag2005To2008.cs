/*
 * Computes derived fields for four yearly variants of one form layout, reading and writing every
 * value in the shared WinSkattMain.Instance.AnyForm through GetField and SetField with the same
 * mult argument. Each method runs the same pipeline in order: a proportional share guarded against
 * a non-positive divisor, then a net amount passed through CTMath.PosValue, then a threshold from
 * a fixed cap and a base plus five percent of two inputs, then a second proportional share kept
 * only when a reference field reaches the lower threshold, and finally copies of results into
 * later fields. The variants differ in their field-number block, their constants, a fixed
 * deduction present only in 2005, and CTMath.Round on the threshold in 2007 and 2008. Later steps
 * read fields written earlier in the same call, so the order of the SetField calls matters.
 */
using CoreCommonTypes;
using CoreFormModel;
using System.Data;
using CoreUtilities;
using WinSkattMainClass;

namespace WinSkattFaab
{
    public partial class WinSkattFaab
    {

        /// <summary>
        /// Works on the 774060xxx block, and every read and write uses the caller's mult. It is the
        /// only variant that writes a fixed amount into 774060012 and subtracts it in the net
        /// amount.
        /// </summary>
        private static void SumNLoneunderlag2005(long mult)
        {

            // The share 774060011 is 774060007 scaled by 774060009 over 774060010, e.g. 100000 * 6
            // / 12 = 50000. A divisor of zero or below skips the division and stores 0.
            if (WinSkattMain.Instance.AnyForm.GetField(774060010, mult) > 0)
                WinSkattMain.Instance.AnyForm.SetField(774060011, WinSkattMain.Instance.AnyForm.GetField(774060007, mult) * WinSkattMain.Instance.AnyForm.GetField(774060009, mult) / WinSkattMain.Instance.AnyForm.GetField(774060010, mult), mult);
            else
                WinSkattMain.Instance.AnyForm.SetField(774060011, 0, mult);

            // The constant must be written before the next statement, which reads 774060012 back
            // from the form rather than using the literal.
            WinSkattMain.Instance.AnyForm.SetField(774060012, 433000L, mult);
            // The net amount is 001 minus 002 minus 003 plus the share from above minus the fixed
            // amount. E.g. 500000 - 20000 - 10000 + 50000 - 433000 = 87000, which is then passed
            // through CTMath.PosValue.
            WinSkattMain.Instance.AnyForm.SetField(774060013, CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774060001, mult) - WinSkattMain.Instance.AnyForm.GetField(774060002, mult) - WinSkattMain.Instance.AnyForm.GetField(774060003, mult) + WinSkattMain.Instance.AnyForm.GetField(774060011, mult) - WinSkattMain.Instance.AnyForm.GetField(774060012, mult)), mult);
            WinSkattMain.Instance.AnyForm.SetField(774060041, 649500L, mult);
            // The second threshold is 259800 plus five percent of 001 plus 007. E.g. 259800 + 0.05
            // * (500000 + 100000) = 289800, stored without rounding in this variant.
            WinSkattMain.Instance.AnyForm.SetField(774060040, 259800 + 0.05 * (WinSkattMain.Instance.AnyForm.GetField(774060001, mult) + WinSkattMain.Instance.AnyForm.GetField(774060007, mult)), mult);
            // Both threshold fields were just written, so the EmptyField checks see this call's
            // values. The branch is taken only when 039 is non-zero and at least the lower of 040
            // and 041. With the example above that is min(289800, 649500) = 289800.
            if (WinSkattMain.Instance.AnyForm.GetField(774060039, mult) != 0 && !WinSkattMain.Instance.AnyForm.EmptyField(774060040, mult) && !WinSkattMain.Instance.AnyForm.EmptyField(774060041, mult) && WinSkattMain.Instance.AnyForm.GetField(774060039, mult) >= CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField(774060040, mult), WinSkattMain.Instance.AnyForm.GetField(774060041, mult)))
            {
                // A zero divisor in 016 skips the assignment, so 017 keeps whatever it already
                // held and that value is copied into 019. Otherwise 017 = 014 * 015 / 016, e.g.
                // 200000 * 3 / 12 = 50000.
                if (WinSkattMain.Instance.AnyForm.GetField(774060016, mult) != 0)
                    WinSkattMain.Instance.AnyForm.SetField(774060017, WinSkattMain.Instance.AnyForm.GetField(774060014, mult) * WinSkattMain.Instance.AnyForm.GetField(774060015, mult) / WinSkattMain.Instance.AnyForm.GetField(774060016, mult), mult);
                WinSkattMain.Instance.AnyForm.SetField(774060019, WinSkattMain.Instance.AnyForm.GetField(774060017, mult), mult);
            }
            else
            {
                // Below the threshold, or with 039 zero, both the share and its copy are forced to
                // 0. This keeps them from carrying a stale value from an earlier calculation.
                WinSkattMain.Instance.AnyForm.SetField(774060017, 0, mult);
                WinSkattMain.Instance.AnyForm.SetField(774060019, 0, mult);
            }
            // 050 must be set before 051 and 060 read it back. The remaining copies publish 001,
            // 007, the net amount, 014 and 039 into the 05x and 06x fields.
            WinSkattMain.Instance.AnyForm.SetField(774060050, WinSkattMain.Instance.AnyForm.GetField(774060001, mult) + WinSkattMain.Instance.AnyForm.GetField(774060007, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774060051, WinSkattMain.Instance.AnyForm.GetField(774060050, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774060052, WinSkattMain.Instance.AnyForm.GetField(774060001, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774060053, WinSkattMain.Instance.AnyForm.GetField(774060007, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774060054, WinSkattMain.Instance.AnyForm.GetField(774060013, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774060055, WinSkattMain.Instance.AnyForm.GetField(774060013, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774060056, WinSkattMain.Instance.AnyForm.GetField(774060014, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774060060, WinSkattMain.Instance.AnyForm.GetField(774060050, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774060061, WinSkattMain.Instance.AnyForm.GetField(774060039, mult), mult);
        }


        /// <summary>
        /// Same pipeline as the 2005 variant on the 774065xxx block, with its own constants. It has
        /// no fixed deduction field and does not write 774065012.
        /// </summary>
        private static void SumNLoneunderlag2006(long mult)
        {

            if (WinSkattMain.Instance.AnyForm.GetField(774065010, mult) > 0)
                WinSkattMain.Instance.AnyForm.SetField(774065011, WinSkattMain.Instance.AnyForm.GetField(774065007, mult) * WinSkattMain.Instance.AnyForm.GetField(774065009, mult) / WinSkattMain.Instance.AnyForm.GetField(774065010, mult), mult);
            else
                WinSkattMain.Instance.AnyForm.SetField(774065011, 0, mult);
            // The net amount here omits the fixed deduction: 001 - 002 - 003 + 011, passed through
            // CTMath.PosValue. E.g. 500000 - 20000 - 10000 + 50000 = 520000.
            WinSkattMain.Instance.AnyForm.SetField(774065013, CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774065001, mult) - WinSkattMain.Instance.AnyForm.GetField(774065002, mult) - WinSkattMain.Instance.AnyForm.GetField(774065003, mult) + WinSkattMain.Instance.AnyForm.GetField(774065011, mult)), mult);
            WinSkattMain.Instance.AnyForm.SetField(774065041, 667500L, mult);
            // The threshold is 267000 + 0.05 * (001 + 007), e.g. 267000 + 30000 = 297000, not
            // rounded. It is written after the cap so that both exist before the comparison.
            WinSkattMain.Instance.AnyForm.SetField(774065040, 267000 + 0.05 * (WinSkattMain.Instance.AnyForm.GetField(774065001, mult) + WinSkattMain.Instance.AnyForm.GetField(774065007, mult)), mult);
            // The branch is taken only when 039 is non-zero and at least min(040, 041), read back
            // from the form after the two writes above.
            if (WinSkattMain.Instance.AnyForm.GetField(774065039, mult) != 0 && !WinSkattMain.Instance.AnyForm.EmptyField(774065040, mult) && !WinSkattMain.Instance.AnyForm.EmptyField(774065041, mult) && WinSkattMain.Instance.AnyForm.GetField(774065039, mult) >= CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField(774065040, mult), WinSkattMain.Instance.AnyForm.GetField(774065041, mult)))
            {
                // With 016 equal to zero, 017 is left as it was and still copied into 019.
                if (WinSkattMain.Instance.AnyForm.GetField(774065016, mult) != 0)
                    WinSkattMain.Instance.AnyForm.SetField(774065017, WinSkattMain.Instance.AnyForm.GetField(774065014, mult) * WinSkattMain.Instance.AnyForm.GetField(774065015, mult) / WinSkattMain.Instance.AnyForm.GetField(774065016, mult), mult);
                WinSkattMain.Instance.AnyForm.SetField(774065019, WinSkattMain.Instance.AnyForm.GetField(774065017, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774065017, 0, mult);
                WinSkattMain.Instance.AnyForm.SetField(774065019, 0, mult);
            }

            // Same copy sequence as the other variants. 050 is the sum 001 + 007 and feeds 051 and
            // 060, so it must be written first.
            WinSkattMain.Instance.AnyForm.SetField(774065050, WinSkattMain.Instance.AnyForm.GetField(774065001, mult) + WinSkattMain.Instance.AnyForm.GetField(774065007, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774065051, WinSkattMain.Instance.AnyForm.GetField(774065050, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774065052, WinSkattMain.Instance.AnyForm.GetField(774065001, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774065053, WinSkattMain.Instance.AnyForm.GetField(774065007, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774065054, WinSkattMain.Instance.AnyForm.GetField(774065013, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774065055, WinSkattMain.Instance.AnyForm.GetField(774065013, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774065056, WinSkattMain.Instance.AnyForm.GetField(774065014, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774065060, WinSkattMain.Instance.AnyForm.GetField(774065050, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774065061, WinSkattMain.Instance.AnyForm.GetField(774065039, mult), mult);
        }


        /// <summary>
        /// Same pipeline on the 774070xxx block. Unlike the 2005 and 2006 variants, the
        /// percentage-based threshold is passed through CTMath.Round before it is stored.
        /// </summary>
        private static void SumNLoneunderlag2007(long mult)
        {

            if (WinSkattMain.Instance.AnyForm.GetField(774070010, mult) > 0)
                WinSkattMain.Instance.AnyForm.SetField(774070011, WinSkattMain.Instance.AnyForm.GetField(774070007, mult) * WinSkattMain.Instance.AnyForm.GetField(774070009, mult) / WinSkattMain.Instance.AnyForm.GetField(774070010, mult), mult);
            else
                WinSkattMain.Instance.AnyForm.SetField(774070011, 0, mult);
            // No fixed deduction in this variant. The net amount is 001 - 002 - 003 + 011, passed
            // through CTMath.PosValue.
            WinSkattMain.Instance.AnyForm.SetField(774070013, CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774070001, mult) - WinSkattMain.Instance.AnyForm.GetField(774070002, mult) - WinSkattMain.Instance.AnyForm.GetField(774070003, mult) + WinSkattMain.Instance.AnyForm.GetField(774070011, mult)), mult);
            WinSkattMain.Instance.AnyForm.SetField(774070041, 688500L, mult);
            // E.g. 275400 + 0.05 * (500000 + 100000) = 305400 before CTMath.Round. Inputs whose
            // five-percent share has a fraction, such as 001 + 007 = 12345, give 275400 + 617.25,
            // which is rounded before it is stored.
            WinSkattMain.Instance.AnyForm.SetField(774070040, CTMath.Round(275400 + 0.05 * (WinSkattMain.Instance.AnyForm.GetField(774070001, mult) + WinSkattMain.Instance.AnyForm.GetField(774070007, mult))), mult);
            // The comparison uses the rounded threshold read back from 040 and the cap of 688500
            // from 041, whichever is lower.
            if (WinSkattMain.Instance.AnyForm.GetField(774070039, mult) != 0 && !WinSkattMain.Instance.AnyForm.EmptyField(774070040, mult) && !WinSkattMain.Instance.AnyForm.EmptyField(774070041, mult) && WinSkattMain.Instance.AnyForm.GetField(774070039, mult) >= CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField(774070040, mult), WinSkattMain.Instance.AnyForm.GetField(774070041, mult)))
            {
                // Skipped when 016 is zero, in which case 019 receives the existing 017 unchanged.
                if (WinSkattMain.Instance.AnyForm.GetField(774070016, mult) != 0)
                    WinSkattMain.Instance.AnyForm.SetField(774070017, WinSkattMain.Instance.AnyForm.GetField(774070014, mult) * WinSkattMain.Instance.AnyForm.GetField(774070015, mult) / WinSkattMain.Instance.AnyForm.GetField(774070016, mult), mult);
                WinSkattMain.Instance.AnyForm.SetField(774070019, WinSkattMain.Instance.AnyForm.GetField(774070017, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774070017, 0, mult);
                WinSkattMain.Instance.AnyForm.SetField(774070019, 0, mult);
            }

            // 050 is written before the fields that copy it. The net amount 013 fills both 054 and
            // 055.
            WinSkattMain.Instance.AnyForm.SetField(774070050, WinSkattMain.Instance.AnyForm.GetField(774070001, mult) + WinSkattMain.Instance.AnyForm.GetField(774070007, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774070051, WinSkattMain.Instance.AnyForm.GetField(774070050, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774070052, WinSkattMain.Instance.AnyForm.GetField(774070001, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774070053, WinSkattMain.Instance.AnyForm.GetField(774070007, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774070054, WinSkattMain.Instance.AnyForm.GetField(774070013, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774070055, WinSkattMain.Instance.AnyForm.GetField(774070013, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774070056, WinSkattMain.Instance.AnyForm.GetField(774070014, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774070060, WinSkattMain.Instance.AnyForm.GetField(774070050, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774070061, WinSkattMain.Instance.AnyForm.GetField(774070039, mult), mult);
        }


        /// <summary>
        /// Same pipeline on the 774075xxx block. Here the fixed cap in 041 is lower than in the
        /// earlier variants, so the cap can be the lower side of the comparison for high inputs.
        /// </summary>
        private static void SumNLoneunderlag2008(long mult)
        {

            // Proportional share as in the other variants. A divisor of zero or below stores 0
            // instead of dividing.
            if (WinSkattMain.Instance.AnyForm.GetField(774075010, mult) > 0)
                WinSkattMain.Instance.AnyForm.SetField(774075011, WinSkattMain.Instance.AnyForm.GetField(774075007, mult) * WinSkattMain.Instance.AnyForm.GetField(774075009, mult) / WinSkattMain.Instance.AnyForm.GetField(774075010, mult), mult);
            else
                WinSkattMain.Instance.AnyForm.SetField(774075011, 0, mult);

            WinSkattMain.Instance.AnyForm.SetField(774075013, CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774075001, mult) - WinSkattMain.Instance.AnyForm.GetField(774075002, mult) - WinSkattMain.Instance.AnyForm.GetField(774075003, mult) + WinSkattMain.Instance.AnyForm.GetField(774075011, mult)), mult);
            // With 001 + 007 = 4000000 the threshold becomes 288000 + 200000 = 488000. The minimum
            // is then this cap, 480000, rather than the computed value.
            WinSkattMain.Instance.AnyForm.SetField(774075041, 480000L, mult);
            // Rounded with CTMath.Round like the 2007 variant. It must be stored before the
            // condition below, which reads it back through GetField.
            WinSkattMain.Instance.AnyForm.SetField(774075040, CTMath.Round(288000 + 0.05 * (WinSkattMain.Instance.AnyForm.GetField(774075001, mult) + WinSkattMain.Instance.AnyForm.GetField(774075007, mult))), mult);
            // Reusing the example, 039 = 485000 passes because it is at least min(488000, 480000)
            // = 480000, even though it is below the computed threshold.
            if (WinSkattMain.Instance.AnyForm.GetField(774075039, mult) != 0 && !WinSkattMain.Instance.AnyForm.EmptyField(774075040, mult) && !WinSkattMain.Instance.AnyForm.EmptyField(774075041, mult) && WinSkattMain.Instance.AnyForm.GetField(774075039, mult) >= CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField(774075040, mult), WinSkattMain.Instance.AnyForm.GetField(774075041, mult)))
            {
                // Only a non-zero 016 recomputes 017. Otherwise the earlier 017 flows into 019.
                if (WinSkattMain.Instance.AnyForm.GetField(774075016, mult) != 0)
                    WinSkattMain.Instance.AnyForm.SetField(774075017, WinSkattMain.Instance.AnyForm.GetField(774075014, mult) * WinSkattMain.Instance.AnyForm.GetField(774075015, mult) / WinSkattMain.Instance.AnyForm.GetField(774075016, mult), mult);
                WinSkattMain.Instance.AnyForm.SetField(774075019, WinSkattMain.Instance.AnyForm.GetField(774075017, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774075017, 0, mult);
                WinSkattMain.Instance.AnyForm.SetField(774075019, 0, mult);
            }

            // Final copies. Only 050 is computed here, and it must precede the reads of it in 051
            // and 060.
            WinSkattMain.Instance.AnyForm.SetField(774075050, WinSkattMain.Instance.AnyForm.GetField(774075001, mult) + WinSkattMain.Instance.AnyForm.GetField(774075007, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774075051, WinSkattMain.Instance.AnyForm.GetField(774075050, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774075052, WinSkattMain.Instance.AnyForm.GetField(774075001, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774075053, WinSkattMain.Instance.AnyForm.GetField(774075007, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774075054, WinSkattMain.Instance.AnyForm.GetField(774075013, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774075055, WinSkattMain.Instance.AnyForm.GetField(774075013, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774075056, WinSkattMain.Instance.AnyForm.GetField(774075014, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774075060, WinSkattMain.Instance.AnyForm.GetField(774075050, mult), mult);
            // 061 mirrors the reference field 039 whether or not the threshold branch was taken.
            WinSkattMain.Instance.AnyForm.SetField(774075061, WinSkattMain.Instance.AnyForm.GetField(774075039, mult), mult);
        }


    }
}
