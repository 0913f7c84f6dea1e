/*
 * Computes a chain of derived values on the shared form
 * WinSkattMainClass.WinSkattMain.Instance.AnyForm. Five methods follow the same step sequence,
 * each on its own block of numeric field IDs (774035, 774040, 774045, 774050, 774055) and with its
 * own constant. Every GetField, SetField and IsXSet call passes the caller's mult through
 * unchanged. Within a method the order of writes matters: 011 feeds 013, 013 feeds 014 and 017,
 * 021 feeds 022 and then 023, 020 feeds 024 and then 025, and the last step combines 017, 020,
 * 023, 025 and the X mark in 026 into 019. The methods keep no state of their own and do not call
 * each other.
 */
using System;
using CoreCommonTypes;
using CoreFormModel;

namespace WinSkattFaab
{
    public partial class WinSkattFaab
    {
		//Handlingen: Sum av N-901/2001-2004 (Skatt)
		private static void SumNLoneunderlag2000(Int64 mult)
		{
			//Beskrivning i sablonen: Beräkna summan av "N-Lön(Umax)*Skatt/Nettolön" och reducera med avgift enligt 12 § SOU-förordningen (Lon_2000_2_%-M)
			if(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035010L, mult, null) > 0)
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035011L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035007L, mult, null) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035009L, mult, null) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035010L, mult, null), mult, null); 
			else
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035011L, 0, mult, null);

			// Field 012 is set to the fixed 366000 before the next line reads it back. The same
			// literal is repeated as the bound on 020 in the final test, so both must change
			// together. The other four methods use 369000, 379000, 386000 and 393000 in the same
			// two places.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035012L, 366000L, mult, null); 
			// Field 013 is 001 − 002 − 003 + 011 − 012, passed through CTMath.PosValue. It relies
			// on 011 from the guarded step above, which is 0 whenever 010 is not above zero, so
			// that division never gets a zero or negative divisor. Example: 001=500000, 002=20000,
			// 003=10000 and 011=0 give 500000−20000−10000−366000 = 104000 before PosValue.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035013L, CTMath.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035001L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035002L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035003L, mult, null) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035011L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035012L, mult, null)), mult, null);
			// Field 014 receives the 013 just written, so both hold the same value after this
			// line. Any change to how 013 is formed also shows up in 014.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035014L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035013L, mult, null), mult, null);

			// Field 017 scales 013 by 015/016 and falls back to 0 when 016 is zero. Unlike the
			// test on 010, this test is != 0, so a negative 016 is still used as a divisor. The
			// product 013*015 is formed before the division. For example, 013=104000, 015=30 and
			// 016=100 give 3120000/100 = 31200.
			if(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035016L, mult, null) != 0)
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035017L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035013L, mult, null) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035015L, mult, null) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035016L, mult, null), mult, null);
			else
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035017L, 0, mult, null);

			//Beskrivning i sablonen: Reducera med avgift enligt 12 § SOU-förordningen (Desamt)
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035022L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035021L, mult, null), mult, null);

			//Beskrivning i sablonen: Aldersreduktion enligt 11 § SOU-förordningen
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035023L, 1.2 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035022L, mult, null), mult, null);

			//Beskrivning i sablonen: Aldersreduktion enligt 13 § SOU-förordningen
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035024L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035020L, mult, null), mult, null);
			// Field 025 is 50 times 024, which was just copied from 020. Above it, 023 is 1.2
			// times 022, which is a copy of 021. The final step then picks 019. If 026 has its X
			// set, 019 is 017 as is. Otherwise, if 020 ≥ 023 or 020 ≥ 366000, 019 is
			// CTMath.MinValue of 017 and 025. In every other case it is 0. Example: 021=5000 and
			// 020=8000 give 023=6000 and 025=400000, and since 8000 ≥ 6000 the MinValue branch is
			// taken.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035025L, 50 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035024L, mult, null), mult, null);

			//Beskrivning i sablonen: Beräkning av uttagbar pensionärsavgift (se anvisningarna).
			if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsXSet(774035026L, mult, null))
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035019L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035017L, mult, null), mult, null);
            else if ((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035020L, mult, null) >= WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035023L, mult, null))
                    || (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035020L, mult, null) >= 366000))
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035019L, CTMath.MinValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035017L, mult, null), WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774035025L, mult, null)), mult, null);
            else
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774035019L, 0, mult, null);
		}

		//Handlingen: Sum av N-901/2001-2004 (Skatt)
		private static void SumNLoneunderlag2001(Int64 mult)
		{
			//Beskrivning i sablonen: Beräkna summan av "N-Lön(Umax)*Skatt/Nettolön" och reducera med avgift enligt 12 § SOU-förordningen (Lon_2000_2_%-M)
			if(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040010L, mult, null) > 0)
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040011L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040007L, mult, null) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040009L, mult, null) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040010L, mult, null), mult, null); 
			else
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040011L, 0, mult, null);

			// This method repeats the sequence of the method above on the 774040 block. Here 012
			// is set to 369000, and 369000 is also the literal that 020 is compared with in this
			// method's final test.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040012L, 369000L, mult, null); 
			// Field 013 is 001 − 002 − 003 + 011 − 012, passed through CTMath.PosValue. With every
			// input field at zero the sum is −369000, so the result in that empty case depends
			// only on what PosValue does with a negative value.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040013L, CTMath.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040001L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040002L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040003L, mult, null) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040011L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040012L, mult, null)), mult, null);
			// Field 014 copies 013, so this line must run after the one above. In the other order
			// it would copy whatever 013 held before this call.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040014L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040013L, mult, null), mult, null);

			// When 016 is zero, 017 is set to 0 instead of dividing. Example: 013=50000, 015=1 and
			// 016=4 give 50000/4 = 12500. A 0 in 017 is what the X branch at the end copies into
			// 019.
			if(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040016L, mult, null) != 0)
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040017L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040013L, mult, null) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040015L, mult, null) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040016L, mult, null), mult, null);
			else
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040017L, 0, mult, null);

			//Beskrivning i sablonen: Reducera med avgift enligt 12 § SOU-förordningen (Desamt)
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040022L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040021L, mult, null), mult, null);

			//Beskrivning i sablonen: Aldersreduktion enligt 11 § SOU-förordningen
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040023L, 1.2 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040022L, mult, null), mult, null);

			//Beskrivning i sablonen: Aldersreduktion enligt 13 § SOU-förordningen
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040024L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040020L, mult, null), mult, null);
			// Field 025 comes from 020 through the copy in 024, so 024 must be written first.
			// Without the X in 026, the MinValue branch needs 020 ≥ 023 or 020 ≥ 369000. For
			// example, 021=10000 gives 023=12000, so 020=11000 falls to the final else and 019
			// becomes 0.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040025L, 50 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040024L, mult, null), mult, null);

			//Beskrivning i sablonen: Beräkning av uttagbar pensionärsavgift (se anvisningarna).
			if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsXSet(774040026L, mult, null))
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040019L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040017L, mult, null), mult, null);
            else if ((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040020L, mult, null) >= WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040023L, mult, null))
                    || (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040020L, mult, null) >= 369000))
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040019L, CTMath.MinValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040017L, mult, null), WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774040025L, mult, null)), mult, null);
            else
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774040019L, 0, mult, null);
		}

		//Handlingen: Sum av N-901/2001-2004 (Skatt)
		private static void SumNLoneunderlag2002(Int64 mult)
		{
			//Beskrivning i sablonen: Beräkna summan av "N-Lön(Umax)*Skatt/Nettolön" och reducera med avgift enligt 12 § SOU-förordningen (Lon_2000_2_%-M)
			if(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045010L, mult, null) > 0)
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045011L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045007L, mult, null) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045009L, mult, null) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045010L, mult, null), mult, null); 
			else
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045011L, 0, mult, null);

			// On the 774045 block the constant is 379000. It is written to 012 here and repeated
			// in the last comparison on 020.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045012L, 379000L, mult, null); 
			// The only term added rather than subtracted is 011, the 007*009/010 result from
			// above. For example, 007=40000, 009=3 and 010=4 give 011=30000, which raises the
			// expression by 30000 before PosValue.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045013L, CTMath.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045001L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045002L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045003L, mult, null) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045011L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045012L, mult, null)), mult, null);
			// Field 014 takes 013 unchanged. Nothing later in the method writes 013 again, so the
			// two stay equal.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045014L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045013L, mult, null), mult, null);

			// Field 017 is 013*015/016 when 016 is non-zero, and 0 otherwise. When 015 equals 016
			// the result is 013 itself.
			if(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045016L, mult, null) != 0)
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045017L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045013L, mult, null) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045015L, mult, null) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045016L, mult, null), mult, null);
			else
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045017L, 0, mult, null);

			//Beskrivning i sablonen: Reducera med avgift enligt 12 § SOU-förordningen (Desamt)
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045022L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045021L, mult, null), mult, null);

			//Beskrivning i sablonen: Aldersreduktion enligt 11 § SOU-förordningen
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045023L, 1.2 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045022L, mult, null), mult, null);

			//Beskrivning i sablonen: Aldersreduktion enligt 13 § SOU-förordningen
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045024L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045020L, mult, null), mult, null);
			// Here is a case where the MinValue branch is reached through the constant alone.
			// 021=400000 gives 023=480000, so 020=380000 is below 023 but at least 379000. Then
			// 019 becomes CTMath.MinValue of 017 and 025, where 025 = 50 × 380000 = 19000000.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045025L, 50 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045024L, mult, null), mult, null);

			//Beskrivning i sablonen: Beräkning av uttagbar pensionärsavgift (se anvisningarna).
			if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsXSet(774045026L, mult, null))
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045019L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045017L, mult, null), mult, null);
            else if ((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045020L, mult, null) >= WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045023L, mult, null))
                    || (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045020L, mult, null) >= 379000))
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045019L, CTMath.MinValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045017L, mult, null), WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774045025L, mult, null)), mult, null);
            else
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774045019L, 0, mult, null);
		}

		//Handlingen: Sum av N-901/2001-2004 (Skatt)
		private static void SumNLoneunderlag2003(Int64 mult)
		{
			//Beskrivning i sablonen: Beräkna summan av "N-Lön(Umax)*Skatt/Nettolön" och reducera med avgift enligt 12 § SOU-förordningen (Lon_2000_2_%-M)
			if(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050010L, mult, null) > 0)
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050011L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050007L, mult, null) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050009L, mult, null) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050010L, mult, null), mult, null); 
			else
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050011L, 0, mult, null);

			// The 774050 block uses 386000, both as the value of 012 and as the second bound on
			// 020 at the end.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050012L, 386000L, mult, null); 
			// PosValue is applied once, to the whole expression and not to each term. So a large
			// 002 or 003 can be offset by 011 before the result reaches PosValue.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050013L, CTMath.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050001L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050002L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050003L, mult, null) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050011L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050012L, mult, null)), mult, null);
			// Field 014 is written only here in this method, always with the current 013.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050014L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050013L, mult, null), mult, null);

			// A negative 016 still divides, so 017 can come out negative. The X branch at the end
			// copies 017 into 019 with its sign as it is.
			if(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050016L, mult, null) != 0)
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050017L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050013L, mult, null) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050015L, mult, null) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050016L, mult, null), mult, null);
			else
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050017L, 0, mult, null);

			//Beskrivning i sablonen: Reducera med avgift enligt 12 § SOU-förordningen (Desamt)
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050022L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050021L, mult, null), mult, null);

			//Beskrivning i sablonen: Aldersreduktion enligt 11 § SOU-förordningen
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050023L, 1.2 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050022L, mult, null), mult, null);

			//Beskrivning i sablonen: Aldersreduktion enligt 13 § SOU-förordningen
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050024L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050020L, mult, null), mult, null);
			// A set X in 026 takes priority over both comparisons. 019 becomes 017 whatever 020,
			// 023 or 025 hold, and neither the ≥ 386000 test nor CTMath.MinValue is evaluated.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050025L, 50 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050024L, mult, null), mult, null);

			//Beskrivning i sablonen: Beräkning av uttagbar pensionärsavgift (se anvisningarna).
			if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsXSet(774050026L, mult, null))
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050019L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050017L, mult, null), mult, null);
            else if ((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050020L, mult, null) >= WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050023L, mult, null))
                    || (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050020L, mult, null) >= 386000))
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050019L, CTMath.MinValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050017L, mult, null), WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774050025L, mult, null)), mult, null);
            else
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774050019L, 0, mult, null);
		}

		//Handlingen: Sum av N-901/2001-2004 (Skatt)
		private static void SumNLoneunderlag2004(Int64 mult)
		{
			//Beskrivning i sablonen: Beräkna summan av "N-Lön(Umax)*Skatt/Nettolön" och reducera med avgift enligt 12 § SOU-förordningen (Lon_2000_2_%-M)
			if(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055010L, mult, null) > 0)
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055011L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055007L, mult, null) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055009L, mult, null) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055010L, mult, null), mult, null); 
			else
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055011L, 0, mult, null);

			// The last block, 774055, has 393000 as its constant, both in 012 and in the final
			// comparison. Pairing each of the five constants with its own ID prefix is what tells
			// the methods apart.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055012L, 393000L, mult, null); 
			// Example for this block: 001=450000, 002=30000, 003=0 and 011=10000 give
			// 450000−30000+10000−393000 = 37000 as the argument to PosValue.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055013L, CTMath.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055001L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055002L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055003L, mult, null) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055011L, mult, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055012L, mult, null)), mult, null);
			// Field 014 gets this 013. Field 017 below reads 013, not 014.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055014L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055013L, mult, null), mult, null);

			// With 013=37000, 015=2 and 016=5, the product 74000 divided by 5 gives 14800 in 017.
			if(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055016L, mult, null) != 0)
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055017L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055013L, mult, null) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055015L, mult, null) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055016L, mult, null), mult, null);
			else
				WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055017L, 0, mult, null);

			//Beskrivning i sablonen: Reducera med avgift enligt 12 § SOU-förordningen (Desamt)
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055022L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055021L, mult, null), mult, null);

			//Beskrivning i sablonen: Aldersreduktion enligt 11 § SOU-förordningen
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055023L, 1.2 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055022L, mult, null), mult, null);

			//Beskrivning i sablonen: Aldersreduktion enligt 13 § SOU-förordningen
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055024L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055020L, mult, null), mult, null);
			// The 1.2 factor on 023 and the 50 factor on 025 are literals written inside this
			// method, as in each of the others. Example: 021=20000 and 020=25000 give 023=24000
			// and 025=1250000. Since 25000 ≥ 24000, 019 becomes CTMath.MinValue of 017 and
			// 1250000, unless 026 carries an X.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055025L, 50 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055024L, mult, null), mult, null);

			//Beskrivning i sablonen: Beräkning av uttagbar pensionärsavgift (se anvisningarna).
			if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsXSet(774055026L, mult, null))
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055019L, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055017L, mult, null), mult, null);
            else if ((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055020L, mult, null) >= WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055023L, mult, null))
                    || (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055020L, mult, null) >= 393000))
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055019L, CTMath.MinValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055017L, mult, null), WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774055025L, mult, null)), mult, null);
            else
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774055019L, 0, mult, null);
		}
    }
}
