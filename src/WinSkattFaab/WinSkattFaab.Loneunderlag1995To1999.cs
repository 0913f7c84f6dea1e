/*
 * Computes derived fields of per-year forms by reading and writing numbered fields on
 * WinSkattMain.Instance.AnyForm through GetField and SetField, passing every call the same mult
 * argument the caller gave. Each method works on its own block of field ids and keeps no state of
 * its own, so the form is the only shared state. The four methods after the first share one shape:
 * a ratio-scaled add-on, an amount above a fixed constant passed through CTMath.PosValue, a share
 * of that amount, and a final field chosen by a flag or by threshold tests. Steps run in order
 * because later lines read back fields written earlier in the same call.
 */
using CoreFormModel;
using WinSkattMainClass;
using CoreCommonTypes;

namespace WinSkattFaab
{
    public partial class WinSkattFaab
    {
        /// <summary>
        /// Reads 774010001 to 774010005, 774010009, 774010010, 774010013 and 774010014 as inputs
        /// and writes 774010006 to 774010008, 774010011, 774010012 and 774010015 to 774010018.
        /// Unlike the later methods it has no flag test, and it ends by deriving 774010017 and
        /// 774010018 from comparisons against 774010009.
        /// </summary>
        private static void SumLoneunderlag1995(long mult)
        {
            // Both fields must be positive, and 774010005 is the divisor, so zero or a negative
            // value leaves 774010006 at 0 instead of dividing. Example: 004 = 200000, 005 =
            // 100000, 003 = 5000 gives 2 * 5000 = 10000.
            if (WinSkattMain.Instance.AnyForm.GetField(774010004L, mult) > 0 && WinSkattMain.Instance.AnyForm.GetField(774010005L, mult) > 0)
            {
                WinSkattMain.Instance.AnyForm.SetField(774010006L, WinSkattMain.Instance.AnyForm.GetField(774010004L, mult) / WinSkattMain.Instance.AnyForm.GetField(774010005L, mult) * WinSkattMain.Instance.AnyForm.GetField(774010003L, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774010006L, 0, mult);
            }
            // 774010007 is overwritten with the constant 357000 on every run, so any value stored
            // there is replaced before the next line subtracts it.
            WinSkattMain.Instance.AnyForm.SetField(774010007L, 357000L, mult);
            // Adds 006 to the difference 001 - 002 and subtracts the 357000 in 007, for example
            // 400000 - 20000 + 10000 - 357000 = 33000, then passes the result through
            // CTMath.PosValue into 774010008.
            WinSkattMain.Instance.AnyForm.SetField(774010008L, CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774010001L, mult) - WinSkattMain.Instance.AnyForm.GetField(774010002L, mult) + WinSkattMain.Instance.AnyForm.GetField(774010006L, mult) - WinSkattMain.Instance.AnyForm.GetField(774010007L, mult)), mult);
            // 774010012 is a copy of 774010008 and serves as the multiplier for 774010015 below.
            WinSkattMain.Instance.AnyForm.SetField(774010012L, WinSkattMain.Instance.AnyForm.GetField(774010008L, mult), mult);
            // Both 774010014, the divisor, and 774010013 must be positive, or 774010015 becomes 0.
            // With 013 = 50000, 014 = 100000 and 012 = 33000 the result is 0.10 * 50000 / 100000 *
            // 33000 = 1650.
            if (WinSkattMain.Instance.AnyForm.GetField(774010014L, mult) > 0 && WinSkattMain.Instance.AnyForm.GetField(774010013L, mult) > 0)
            {
                // This reads 774010012 as set just above in this run.
                WinSkattMain.Instance.AnyForm.SetField(774010015L, 0.10 * WinSkattMain.Instance.AnyForm.GetField(774010013L, mult) / WinSkattMain.Instance.AnyForm.GetField(774010014L, mult) * WinSkattMain.Instance.AnyForm.GetField(774010012L, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774010015L, 0, mult);
            }
            // This must run before the comparison below, which reads 774010011 back from the form.
            WinSkattMain.Instance.AnyForm.SetField(774010011L, WinSkattMain.Instance.AnyForm.GetField(774010010L, mult) * 1.5, mult);
            // 774010011 is one and a half times 774010010, for example 200000 gives 300000. When
            // it reaches 774010009, this discards the 774010015 value set above.
            if (WinSkattMain.Instance.AnyForm.GetField(774010011L, mult) >= WinSkattMain.Instance.AnyForm.GetField(774010009L, mult))
            {
                WinSkattMain.Instance.AnyForm.SetField(774010015L, 0, mult);
            }
            // 774010016 is 774010015 scaled by 0.1388, so 015 = 1650 gives about 229.02. Because
            // 015 may have been zeroed just above, these two steps must keep their order.
            WinSkattMain.Instance.AnyForm.SetField(774010016L, WinSkattMain.Instance.AnyForm.GetField(774010015L, mult) * 0.1388, mult);
            // 774010017 is either the whole of 774010009, when 774010016 has reached it, or 0.
            if (WinSkattMain.Instance.AnyForm.GetField(774010016L, mult) >= WinSkattMain.Instance.AnyForm.GetField(774010009L, mult))
            {
                WinSkattMain.Instance.AnyForm.SetField(774010017L, WinSkattMain.Instance.AnyForm.GetField(774010009L, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774010017L, 0, mult);
            }
            // Divides 774010017 by the same 0.1388 used for 774010016, so 017 = 0 gives 0, and 017
            // = 1000 gives about 7204.6.
            WinSkattMain.Instance.AnyForm.SetField(774010018L, WinSkattMain.Instance.AnyForm.GetField(774010017L, mult) / 0.1388, mult);
        }

        /// <summary>
        /// Reads 774015001 to 774015003, 007, 009, 010, 015, 016, 020, 021 and 026 of the 774015
        /// block as inputs and writes the other fields used here. The steps build an add-on in
        /// 774015011, an amount above 362000 in 774015013, a share of it in 774015017 and the
        /// result 774015019.
        /// </summary>
        private static void SumNLoneunderlag1996(long mult)
        {
            // Only a positive 774015010 is used as the divisor, and zero or a negative value gives
            // 0. Multiplication runs first: 007 = 30000, 009 = 4, 010 = 12 gives 30000 * 4 / 12 =
            // 10000.
            if (WinSkattMain.Instance.AnyForm.GetField(774015010L, mult) > 0)
            {
                WinSkattMain.Instance.AnyForm.SetField(774015011L, WinSkattMain.Instance.AnyForm.GetField(774015007L, mult) * WinSkattMain.Instance.AnyForm.GetField(774015009L, mult) / WinSkattMain.Instance.AnyForm.GetField(774015010L, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774015011L, 0, mult);
            }
            // The same 362000 appears again as a literal in the threshold test further down, and
            // the two are not tied together.
            WinSkattMain.Instance.AnyForm.SetField(774015012L, 362000L, mult);
            // Unlike the 1995 method, both 002 and 003 are subtracted here. Example: 500000 -
            // 20000 - 10000 + 10000 - 362000 = 118000, passed through CTMath.PosValue into
            // 774015013.
            WinSkattMain.Instance.AnyForm.SetField(774015013L, CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774015001L, mult) - WinSkattMain.Instance.AnyForm.GetField(774015002L, mult) - WinSkattMain.Instance.AnyForm.GetField(774015003L, mult) + WinSkattMain.Instance.AnyForm.GetField(774015011L, mult) - WinSkattMain.Instance.AnyForm.GetField(774015012L, mult)), mult);
            // 774015014 is only a copy, and the later steps read 774015013 directly.
            WinSkattMain.Instance.AnyForm.SetField(774015014L, WinSkattMain.Instance.AnyForm.GetField(774015013L, mult), mult);
            // This divisor test is != 0, so a negative 774015016 still divides, unlike the > 0
            // test on 774015010. Example: 013 = 118000, 015 = 6, 016 = 12 gives 59000.
            if (WinSkattMain.Instance.AnyForm.GetField(774015016L, mult) != 0)
            {
                WinSkattMain.Instance.AnyForm.SetField(774015017L, WinSkattMain.Instance.AnyForm.GetField(774015013L, mult) * WinSkattMain.Instance.AnyForm.GetField(774015015L, mult) / WinSkattMain.Instance.AnyForm.GetField(774015016L, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774015017L, 0, mult);
            }
            // 774015022 copies 774015021, and 774015023 is 1.2 times that copy, so 100000 gives
            // 120000.
            WinSkattMain.Instance.AnyForm.SetField(774015022L, WinSkattMain.Instance.AnyForm.GetField(774015021L, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774015023L, 1.2 * WinSkattMain.Instance.AnyForm.GetField(774015022L, mult), mult);
            // 774015024 copies 774015020 and 774015025 is 50 times it, so 1000 gives 50000. 025 is
            // the second argument to CTMath.MinValue below.
            WinSkattMain.Instance.AnyForm.SetField(774015024L, WinSkattMain.Instance.AnyForm.GetField(774015020L, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774015025L, 50 * WinSkattMain.Instance.AnyForm.GetField(774015024L, mult), mult);
            // Three cases for 774015019 are checked in order. When IsXSet reports 774015026, it
            // takes 774015017 unchanged. Otherwise, when 774015020 reaches 774015023 or 362000, it
            // takes CTMath.MinValue of 017 and 025. In every other case it is 0. Example: with no
            // X, 020 = 130000 against 023 = 120000 takes the second case.
            if (WinSkattMain.Instance.AnyForm.IsXSet(774015026L, mult))
            {
                WinSkattMain.Instance.AnyForm.SetField(774015019L, WinSkattMain.Instance.AnyForm.GetField(774015017L, mult), mult);
            }
            else if (WinSkattMain.Instance.AnyForm.GetField(774015020L, mult) >= WinSkattMain.Instance.AnyForm.GetField(774015023L, mult) || WinSkattMain.Instance.AnyForm.GetField(774015020L, mult) >= 362000)
            {
                WinSkattMain.Instance.AnyForm.SetField(774015019L, CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField(774015017L, mult), WinSkattMain.Instance.AnyForm.GetField(774015025L, mult)), mult);
            }
            else
            {
                // Reached when no X is set and 774015020 is below both 774015023 and 362000, for
                // example 020 = 50000 against 023 = 120000.
                WinSkattMain.Instance.AnyForm.SetField(774015019L, 0, mult);
            }
        }
        /// <summary>
        /// Runs the same sequence as SumNLoneunderlag1996 on the 774020 block, with 363000 as the
        /// constant. Each method carries its own copy of the logic, so a change made to one is not
        /// carried to the others.
        /// </summary>
        private static void SumNLoneunderlag1997(long mult)
        {
            if (WinSkattMain.Instance.AnyForm.GetField(774020010L, mult) > 0)
            {
                WinSkattMain.Instance.AnyForm.SetField(774020011L, WinSkattMain.Instance.AnyForm.GetField(774020007L, mult) * WinSkattMain.Instance.AnyForm.GetField(774020009L, mult) / WinSkattMain.Instance.AnyForm.GetField(774020010L, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774020011L, 0, mult);
            }
            // This 363000 must match the literal in the threshold test further down, because the
            // two are written separately.
            WinSkattMain.Instance.AnyForm.SetField(774020012L, 363000L, mult);
            WinSkattMain.Instance.AnyForm.SetField(774020013L, CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774020001L, mult) - WinSkattMain.Instance.AnyForm.GetField(774020002L, mult) - WinSkattMain.Instance.AnyForm.GetField(774020003L, mult) + WinSkattMain.Instance.AnyForm.GetField(774020011L, mult) - WinSkattMain.Instance.AnyForm.GetField(774020012L, mult)), mult);
            WinSkattMain.Instance.AnyForm.SetField(774020014L, WinSkattMain.Instance.AnyForm.GetField(774020013L, mult), mult);
            if (WinSkattMain.Instance.AnyForm.GetField(774020016L, mult) != 0)
            {
                WinSkattMain.Instance.AnyForm.SetField(774020017L, WinSkattMain.Instance.AnyForm.GetField(774020013L, mult) * WinSkattMain.Instance.AnyForm.GetField(774020015L, mult) / WinSkattMain.Instance.AnyForm.GetField(774020016L, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774020017L, 0, mult);
            }
            WinSkattMain.Instance.AnyForm.SetField(774020022L, WinSkattMain.Instance.AnyForm.GetField(774020021L, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774020023L, 1.2 * WinSkattMain.Instance.AnyForm.GetField(774020022L, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774020024L, WinSkattMain.Instance.AnyForm.GetField(774020020L, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774020025L, 50 * WinSkattMain.Instance.AnyForm.GetField(774020024L, mult), mult);
            // The case order matches the 1996 method: the flag first, then the two thresholds
            // combined with ||, then 0.
            if (WinSkattMain.Instance.AnyForm.IsXSet(774020026L, mult))
            {
                WinSkattMain.Instance.AnyForm.SetField(774020019L, WinSkattMain.Instance.AnyForm.GetField(774020017L, mult), mult);
            }
            else if (WinSkattMain.Instance.AnyForm.GetField(774020020L, mult) >= WinSkattMain.Instance.AnyForm.GetField(774020023L, mult) || WinSkattMain.Instance.AnyForm.GetField(774020020L, mult) >= 363000)
            {
                WinSkattMain.Instance.AnyForm.SetField(774020019L, CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField(774020017L, mult), WinSkattMain.Instance.AnyForm.GetField(774020025L, mult)), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774020019L, 0, mult);
            }
        }

        /// <summary>
        /// Runs the same sequence as SumNLoneunderlag1996 on the 774025 block, with 364000 as the
        /// constant written to 774025012 and used in the threshold test.
        /// </summary>
        private static void SumNLoneunderlag1998(long mult)
        {
            if (WinSkattMain.Instance.AnyForm.GetField(774025010L, mult) > 0)
            {
                WinSkattMain.Instance.AnyForm.SetField(774025011L, WinSkattMain.Instance.AnyForm.GetField(774025007L, mult) * WinSkattMain.Instance.AnyForm.GetField(774025009L, mult) / WinSkattMain.Instance.AnyForm.GetField(774025010L, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774025011L, 0, mult);
            }
            WinSkattMain.Instance.AnyForm.SetField(774025012L, 364000L, mult);
            // Example: 600000 - 30000 - 10000 + 8000 - 364000 = 204000, passed through
            // CTMath.PosValue into 774025013.
            WinSkattMain.Instance.AnyForm.SetField(774025013L, CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774025001L, mult) - WinSkattMain.Instance.AnyForm.GetField(774025002L, mult) - WinSkattMain.Instance.AnyForm.GetField(774025003L, mult) + WinSkattMain.Instance.AnyForm.GetField(774025011L, mult) - WinSkattMain.Instance.AnyForm.GetField(774025012L, mult)), mult);
            WinSkattMain.Instance.AnyForm.SetField(774025014L, WinSkattMain.Instance.AnyForm.GetField(774025013L, mult), mult);
            if (WinSkattMain.Instance.AnyForm.GetField(774025016L, mult) != 0)
            {
                WinSkattMain.Instance.AnyForm.SetField(774025017L, WinSkattMain.Instance.AnyForm.GetField(774025013L, mult) * WinSkattMain.Instance.AnyForm.GetField(774025015L, mult) / WinSkattMain.Instance.AnyForm.GetField(774025016L, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774025017L, 0, mult);
            }
            WinSkattMain.Instance.AnyForm.SetField(774025022L, WinSkattMain.Instance.AnyForm.GetField(774025021L, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774025023L, 1.2 * WinSkattMain.Instance.AnyForm.GetField(774025022L, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774025024L, WinSkattMain.Instance.AnyForm.GetField(774025020L, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774025025L, 50 * WinSkattMain.Instance.AnyForm.GetField(774025024L, mult), mult);
            // If the 774025026 X is set, 774025019 takes 774025017 even when 774025020 is below
            // both thresholds.
            if (WinSkattMain.Instance.AnyForm.IsXSet(774025026L, mult))
            {
                WinSkattMain.Instance.AnyForm.SetField(774025019L, WinSkattMain.Instance.AnyForm.GetField(774025017L, mult), mult);
            }
            else if (WinSkattMain.Instance.AnyForm.GetField(774025020L, mult) >= WinSkattMain.Instance.AnyForm.GetField(774025023L, mult) || WinSkattMain.Instance.AnyForm.GetField(774025020L, mult) >= 364000)
            {
                WinSkattMain.Instance.AnyForm.SetField(774025019L, CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField(774025017L, mult), WinSkattMain.Instance.AnyForm.GetField(774025025L, mult)), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774025019L, 0, mult);
            }
        }

        /// <summary>
        /// Runs the same sequence on the 774030 block and uses 364000, the same constant as
        /// SumNLoneunderlag1998, both for 774030012 and in the threshold test.
        /// </summary>
        private static void SumNLoneunderlag1999(long mult)
        {
            if (WinSkattMain.Instance.AnyForm.GetField(774030010L, mult) > 0)
            {
                WinSkattMain.Instance.AnyForm.SetField(774030011L, WinSkattMain.Instance.AnyForm.GetField(774030007L, mult) * WinSkattMain.Instance.AnyForm.GetField(774030009L, mult) / WinSkattMain.Instance.AnyForm.GetField(774030010L, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774030011L, 0, mult);
            }
            WinSkattMain.Instance.AnyForm.SetField(774030012L, 364000L, mult);
            WinSkattMain.Instance.AnyForm.SetField(774030013L, CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774030001L, mult) - WinSkattMain.Instance.AnyForm.GetField(774030002L, mult) - WinSkattMain.Instance.AnyForm.GetField(774030003L, mult) + WinSkattMain.Instance.AnyForm.GetField(774030011L, mult) - WinSkattMain.Instance.AnyForm.GetField(774030012L, mult)), mult);
            WinSkattMain.Instance.AnyForm.SetField(774030014L, WinSkattMain.Instance.AnyForm.GetField(774030013L, mult), mult);
            // As in the other years, only zero is excluded as the divisor, so a negative 774030016
            // still produces a share.
            if (WinSkattMain.Instance.AnyForm.GetField(774030016L, mult) != 0)
            {
                WinSkattMain.Instance.AnyForm.SetField(774030017L, WinSkattMain.Instance.AnyForm.GetField(774030013L, mult) * WinSkattMain.Instance.AnyForm.GetField(774030015L, mult) / WinSkattMain.Instance.AnyForm.GetField(774030016L, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(774030017L, 0, mult);
            }
            WinSkattMain.Instance.AnyForm.SetField(774030022L, WinSkattMain.Instance.AnyForm.GetField(774030021L, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774030023L, 1.2 * WinSkattMain.Instance.AnyForm.GetField(774030022L, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774030024L, WinSkattMain.Instance.AnyForm.GetField(774030020L, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField(774030025L, 50 * WinSkattMain.Instance.AnyForm.GetField(774030024L, mult), mult);
            if (WinSkattMain.Instance.AnyForm.IsXSet(774030026L, mult))
            {
                WinSkattMain.Instance.AnyForm.SetField(774030019L, WinSkattMain.Instance.AnyForm.GetField(774030017L, mult), mult);
            }
            else if (WinSkattMain.Instance.AnyForm.GetField(774030020L, mult) >= WinSkattMain.Instance.AnyForm.GetField(774030023L, mult) || WinSkattMain.Instance.AnyForm.GetField(774030020L, mult) >= 364000)
            {
                WinSkattMain.Instance.AnyForm.SetField(774030019L, CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField(774030017L, mult), WinSkattMain.Instance.AnyForm.GetField(774030025L, mult)), mult);
            }
            else
            {
                // Reached when no X is set and 774030020 is below both 774030023 and 364000.
                WinSkattMain.Instance.AnyForm.SetField(774030019L, 0, mult);
            }
        }
    }
}
