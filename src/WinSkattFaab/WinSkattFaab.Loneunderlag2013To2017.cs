/*
 * Five parallel calculations, one per method, read fields from the shared
 * WinSkattMain.Instance.AnyForm, derive values from them and write the results back into the same
 * form. Each method works on its own block of numeric field ids, with the blocks spaced 5000 apart
 * from 774100000. Every block uses the same suffix for the same role, so the steps line up one to
 * one across the methods. Within a method the order matters: a prorated amount feeds a sum, two
 * threshold fields are written before the condition that reads them, and a total is written before
 * it is copied.
 */
using CoreFormModel;
using CoreTableModel;
using WinSkattMainClass;

namespace WinSkattFaab {
	public partial class WinSkattFaab
	{
		/// <summary>
		/// Runs the calculation on the 7741000xx block. It returns nothing, so callers see results
		/// only through the fields written below. The mult argument is passed unchanged to every
		/// GetField, SetField, IsXSet and EmptyField call.
		/// </summary>
		private static void SumNLoneunderlag2013(long mult) {
			// Field 011 is computed as 053 times 009 divided by 010. The guard means a zero or
			// negative 010 is never used as the divisor; in that case 011 is set to 0. Example:
			// 053 = 60000, 009 = 3 and 010 = 12 give 011 = 15000.
			if (WinSkattMain.Instance.AnyForm.GetField(774100010L, mult) > 0D)
				WinSkattMain.Instance.AnyForm.SetField(774100011L, WinSkattMain.Instance.AnyForm.GetField(774100053L, mult) * WinSkattMain.Instance.AnyForm.GetField(774100009L, mult) / WinSkattMain.Instance.AnyForm.GetField(774100010L, mult), mult);
			else
				WinSkattMain.Instance.AnyForm.SetField(774100011L, 0, mult);
			// This must run after the 011 step because it reads the value just written there.
			// Example: 001 = 400000, 002 = 25000 and 011 = 15000 give 390000 as the argument to
			// CTMath.PosValue.
			WinSkattMain.Instance.AnyForm.SetField(774100013L, CoreCommonTypes.CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774100001L, mult) - WinSkattMain.Instance.AnyForm.GetField(774100002L, mult) + WinSkattMain.Instance.AnyForm.GetField(774100011L, mult)), mult);
			// Both threshold fields are written before the condition below reads them. 041 is a
			// fixed amount that differs between methods, while 040 grows with the inputs.
			WinSkattMain.Instance.AnyForm.SetField(774100041L, 566000L, mult);
			// 040 is a fixed base plus five percent of 001 plus 007, passed through CTMath.Round.
			// Example: 001 = 400000 and 007 = 100000 give 339600 + 25000 = 364600.
			WinSkattMain.Instance.AnyForm.SetField(774100040L, CoreCommonTypes.CTMath.Round(339600D + 0.05 * (WinSkattMain.Instance.AnyForm.GetField(774100001L, mult) + WinSkattMain.Instance.AnyForm.GetField(774100007L, mult))), mult);
			// Because && binds tighter than ||, the condition has two alternatives. The first is
			// that 003 passes IsXSet and 150 equals exactly 1. The second is that 039 is non-zero,
			// neither 040 nor 041 is empty, and 039 is not below CTMath.MinValue of 040 and 041.
			// If the first alternative holds, the second is never evaluated.
			if (WinSkattMain.Instance.AnyForm.IsXSet(774100003L, mult) && WinSkattMain.Instance.AnyForm.GetField(774100150L, mult) == 1D || !(WinSkattMain.Instance.AnyForm.GetField(774100039L, mult) == 0D) && !WinSkattMain.Instance.AnyForm.EmptyField(774100040L, mult) && (!WinSkattMain.Instance.AnyForm.EmptyField(774100041L, mult) && !(WinSkattMain.Instance.AnyForm.GetField(774100039L, mult) < CoreCommonTypes.CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField(774100040L, mult), WinSkattMain.Instance.AnyForm.GetField(774100041L, mult))))) {
				// This guard differs from the one on 010 above: it only excludes a zero divisor,
				// so a negative 016 still produces a quotient. Example: 014 = 200000, 015 = 6 and
				// 016 = 12 give 017 = 100000.
				if (WinSkattMain.Instance.AnyForm.GetField(774100016L, mult) != 0D)
					WinSkattMain.Instance.AnyForm.SetField(774100017L, WinSkattMain.Instance.AnyForm.GetField(774100014L, mult) * WinSkattMain.Instance.AnyForm.GetField(774100015L, mult) / WinSkattMain.Instance.AnyForm.GetField(774100016L, mult), mult);
				// 019 copies whatever 017 holds after the guarded line above.
				WinSkattMain.Instance.AnyForm.SetField(774100019L, WinSkattMain.Instance.AnyForm.GetField(774100017L, mult), mult);
			} else {
				// When neither alternative holds, both 017 and 019 are set to zero, so no result
				// from an earlier run remains in them.
				WinSkattMain.Instance.AnyForm.SetField(774100017L, 0, mult);
				WinSkattMain.Instance.AnyForm.SetField(774100019L, 0, mult);
			}
			// 050 is the same 001 + 007 sum used in the 040 formula, without the base or the five
			// percent factor.
			WinSkattMain.Instance.AnyForm.SetField(774100050L, WinSkattMain.Instance.AnyForm.GetField(774100001L, mult) + WinSkattMain.Instance.AnyForm.GetField(774100007L, mult), mult);
			// This reads 050 back from the form, so it must stay after the line that writes 050.
			WinSkattMain.Instance.AnyForm.SetField(774100051L, WinSkattMain.Instance.AnyForm.GetField(774100050L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774100052L, WinSkattMain.Instance.AnyForm.GetField(774100001L, mult), mult);
			// 013 is final by this point. 014 is only read in this method and never written.
			WinSkattMain.Instance.AnyForm.SetField(774100054L, WinSkattMain.Instance.AnyForm.GetField(774100013L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774100056L, WinSkattMain.Instance.AnyForm.GetField(774100014L, mult), mult);
		}

		/// <summary>
		/// Performs the same steps as the 2013 method on the 7741050xx block. Only the fixed amount
		/// in 041 and the base in 040 differ.
		/// </summary>
		private static void SumNLoneunderlag2014(long mult) {
			if (WinSkattMain.Instance.AnyForm.GetField(774105010L, mult) > 0D)
				WinSkattMain.Instance.AnyForm.SetField(774105011L, WinSkattMain.Instance.AnyForm.GetField(774105053L, mult) * WinSkattMain.Instance.AnyForm.GetField(774105009L, mult) / WinSkattMain.Instance.AnyForm.GetField(774105010L, mult), mult);
			else
				WinSkattMain.Instance.AnyForm.SetField(774105011L, 0, mult);
			WinSkattMain.Instance.AnyForm.SetField(774105013L, CoreCommonTypes.CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774105001L, mult) - WinSkattMain.Instance.AnyForm.GetField(774105002L, mult) + WinSkattMain.Instance.AnyForm.GetField(774105011L, mult)), mult);
			// 569000 and 341400 replace the previous method's 566000 and 339600. With 001 + 007 =
			// 500000, 040 becomes 341400 + 25000 = 366400.
			WinSkattMain.Instance.AnyForm.SetField(774105041L, 569000L, mult);
			WinSkattMain.Instance.AnyForm.SetField(774105040L, CoreCommonTypes.CTMath.Round(341400D + 0.05 * (WinSkattMain.Instance.AnyForm.GetField(774105001L, mult) + WinSkattMain.Instance.AnyForm.GetField(774105007L, mult))), mult);
			// Applies the same two-alternative test as the 2013 method to this block's 003, 150,
			// 039, 040 and 041.
			if (WinSkattMain.Instance.AnyForm.IsXSet(774105003L, mult) && WinSkattMain.Instance.AnyForm.GetField(774105150L, mult) == 1D || !(WinSkattMain.Instance.AnyForm.GetField(774105039L, mult) == 0D) && !WinSkattMain.Instance.AnyForm.EmptyField(774105040L, mult) && (!WinSkattMain.Instance.AnyForm.EmptyField(774105041L, mult) && !(WinSkattMain.Instance.AnyForm.GetField(774105039L, mult) < CoreCommonTypes.CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField(774105040L, mult), WinSkattMain.Instance.AnyForm.GetField(774105041L, mult))))) {

				// As in the previous method, only a zero 016 is excluded here.
				if (WinSkattMain.Instance.AnyForm.GetField(774105016L, mult) != 0D) {
					WinSkattMain.Instance.AnyForm.SetField(774105017L, WinSkattMain.Instance.AnyForm.GetField(774105014L, mult) * WinSkattMain.Instance.AnyForm.GetField(774105015L, mult) / WinSkattMain.Instance.AnyForm.GetField(774105016L, mult), mult);
				}
				WinSkattMain.Instance.AnyForm.SetField(774105019L, WinSkattMain.Instance.AnyForm.GetField(774105017L, mult), mult);
			}
			else
			{
				// This reset matches the 2013 method: both fields become zero.
				WinSkattMain.Instance.AnyForm.SetField(774105017L, 0, mult);
				WinSkattMain.Instance.AnyForm.SetField(774105019L, 0, mult);
			}
			// The trailing copies match the earlier method field for field, with ids shifted by
			// 5000.
			WinSkattMain.Instance.AnyForm.SetField(774105050L, WinSkattMain.Instance.AnyForm.GetField(774105001L, mult) + WinSkattMain.Instance.AnyForm.GetField(774105007L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774105051L, WinSkattMain.Instance.AnyForm.GetField(774105050L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774105052L, WinSkattMain.Instance.AnyForm.GetField(774105001L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774105054L, WinSkattMain.Instance.AnyForm.GetField(774105013L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774105056L, WinSkattMain.Instance.AnyForm.GetField(774105014L, mult), mult);
		}

		/// <summary>
		/// Performs the same steps on the 7741100xx block, with fixed amount 557760 and base
		/// 348600.
		/// </summary>
		private static void SumNLoneunderlag2015(long mult) {
			if (WinSkattMain.Instance.AnyForm.GetField(774110010L, mult) > 0D)
				WinSkattMain.Instance.AnyForm.SetField(774110011L, WinSkattMain.Instance.AnyForm.GetField(774110053L, mult) * WinSkattMain.Instance.AnyForm.GetField(774110009L, mult) / WinSkattMain.Instance.AnyForm.GetField(774110010L, mult), mult);
			else
				WinSkattMain.Instance.AnyForm.SetField(774110011L, 0, mult);
			WinSkattMain.Instance.AnyForm.SetField(774110013L, CoreCommonTypes.CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774110001L, mult) - WinSkattMain.Instance.AnyForm.GetField(774110002L, mult) + WinSkattMain.Instance.AnyForm.GetField(774110011L, mult)), mult);
			// Here 041 is written with a double literal, where the two earlier methods use a long.
			// With 001 + 007 = 500000, the formula below gives 040 = 348600 + 25000 = 373600,
			// which is less than 041.
			WinSkattMain.Instance.AnyForm.SetField(774110041L, 557760D, mult);
			WinSkattMain.Instance.AnyForm.SetField(774110040L, CoreCommonTypes.CTMath.Round(348600D + 0.05 * (WinSkattMain.Instance.AnyForm.GetField(774110001L, mult) + WinSkattMain.Instance.AnyForm.GetField(774110007L, mult))), mult);
			// Example: with 040 = 373600 and 041 = 557760, a 039 of 0 always fails the second
			// alternative, whatever CTMath.MinValue returns.
			if (WinSkattMain.Instance.AnyForm.IsXSet(774110003L, mult) && WinSkattMain.Instance.AnyForm.GetField(774110150L, mult) == 1D || !(WinSkattMain.Instance.AnyForm.GetField(774110039L, mult) == 0D) && !WinSkattMain.Instance.AnyForm.EmptyField(774110040L, mult) && (!WinSkattMain.Instance.AnyForm.EmptyField(774110041L, mult) && !(WinSkattMain.Instance.AnyForm.GetField(774110039L, mult) < CoreCommonTypes.CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField(774110040L, mult), WinSkattMain.Instance.AnyForm.GetField(774110041L, mult))))) {
				if (WinSkattMain.Instance.AnyForm.GetField(774110016L, mult) != 0D)
					WinSkattMain.Instance.AnyForm.SetField(774110017L, WinSkattMain.Instance.AnyForm.GetField(774110014L, mult) * WinSkattMain.Instance.AnyForm.GetField(774110015L, mult) / WinSkattMain.Instance.AnyForm.GetField(774110016L, mult), mult);
				WinSkattMain.Instance.AnyForm.SetField(774110019L, WinSkattMain.Instance.AnyForm.GetField(774110017L, mult), mult);
			} else {
				// This branch also covers 003 passing IsXSet when 150 is anything other than 1.
				WinSkattMain.Instance.AnyForm.SetField(774110017L, 0, mult);
				WinSkattMain.Instance.AnyForm.SetField(774110019L, 0, mult);
			}
			// Writes 050 first, because 051 below reads it back.
			WinSkattMain.Instance.AnyForm.SetField(774110050L, WinSkattMain.Instance.AnyForm.GetField(774110001L, mult) + WinSkattMain.Instance.AnyForm.GetField(774110007L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774110051L, WinSkattMain.Instance.AnyForm.GetField(774110050L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774110052L, WinSkattMain.Instance.AnyForm.GetField(774110001L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774110054L, WinSkattMain.Instance.AnyForm.GetField(774110013L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774110056L, WinSkattMain.Instance.AnyForm.GetField(774110014L, mult), mult);
		}

		/// <summary>
		/// Performs the same steps on the 7741150xx block, with fixed amount 569280 and base
		/// 355800.
		/// </summary>
		private static void SumNLoneunderlag2016(long mult) {
			if (WinSkattMain.Instance.AnyForm.GetField(774115010L, mult) > 0D)
				WinSkattMain.Instance.AnyForm.SetField(774115011L, WinSkattMain.Instance.AnyForm.GetField(774115053L, mult) * WinSkattMain.Instance.AnyForm.GetField(774115009L, mult) / WinSkattMain.Instance.AnyForm.GetField(774115010L, mult), mult);
			else
				WinSkattMain.Instance.AnyForm.SetField(774115011L, 0, mult);
			WinSkattMain.Instance.AnyForm.SetField(774115013L, CoreCommonTypes.CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774115001L, mult) - WinSkattMain.Instance.AnyForm.GetField(774115002L, mult) + WinSkattMain.Instance.AnyForm.GetField(774115011L, mult)), mult);
			// This is also a double literal. The condition below reads 041, so the write has to
			// come first.
			WinSkattMain.Instance.AnyForm.SetField(774115041L, 569280D, mult);
			// Example: 001 = 300000 and 007 = 50000 give 355800 + 17500 = 373300.
			WinSkattMain.Instance.AnyForm.SetField(774115040L, CoreCommonTypes.CTMath.Round(355800D + 0.05 * (WinSkattMain.Instance.AnyForm.GetField(774115001L, mult) + WinSkattMain.Instance.AnyForm.GetField(774115007L, mult))), mult);
			// Both alternatives are tested exactly as in the 2013 method.
			if (WinSkattMain.Instance.AnyForm.IsXSet(774115003L, mult) && WinSkattMain.Instance.AnyForm.GetField(774115150L, mult) == 1D || !(WinSkattMain.Instance.AnyForm.GetField(774115039L, mult) == 0D) && !WinSkattMain.Instance.AnyForm.EmptyField(774115040L, mult) && (!WinSkattMain.Instance.AnyForm.EmptyField(774115041L, mult) && !(WinSkattMain.Instance.AnyForm.GetField(774115039L, mult) < CoreCommonTypes.CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField(774115040L, mult), WinSkattMain.Instance.AnyForm.GetField(774115041L, mult))))) {

				// When 016 is zero, 017 is not written on this path.
				if (WinSkattMain.Instance.AnyForm.GetField(774115016L, mult) != 0D){
					WinSkattMain.Instance.AnyForm.SetField(774115017L, WinSkattMain.Instance.AnyForm.GetField(774115014L, mult) * WinSkattMain.Instance.AnyForm.GetField(774115015L, mult) / WinSkattMain.Instance.AnyForm.GetField(774115016L, mult), mult);
				}
				WinSkattMain.Instance.AnyForm.SetField(774115019L, WinSkattMain.Instance.AnyForm.GetField(774115017L, mult), mult);
			}
			else
			{
				WinSkattMain.Instance.AnyForm.SetField(774115017L, 0, mult);
				WinSkattMain.Instance.AnyForm.SetField(774115019L, 0, mult);
			}
			// 050 and the later copies repeat the pattern of the earlier methods on this block.
			WinSkattMain.Instance.AnyForm.SetField(774115050L, WinSkattMain.Instance.AnyForm.GetField(774115001L, mult) + WinSkattMain.Instance.AnyForm.GetField(774115007L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774115051L, WinSkattMain.Instance.AnyForm.GetField(774115050L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774115052L, WinSkattMain.Instance.AnyForm.GetField(774115001L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774115054L, WinSkattMain.Instance.AnyForm.GetField(774115013L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774115056L, WinSkattMain.Instance.AnyForm.GetField(774115014L, mult), mult);
		}

		/// <summary>
		/// Performs the same steps on the 7741200xx block, with fixed amount 590400 and base
		/// 369000.
		/// </summary>
		private static void SumNLoneunderlag2017(long mult) {
			// Example: 053 = 24000, 009 = 6 and 010 = 12 give 011 = 12000. An empty or zero 010
			// gives 011 = 0.
			if (WinSkattMain.Instance.AnyForm.GetField(774120010L, mult) > 0D)
				WinSkattMain.Instance.AnyForm.SetField(774120011L, WinSkattMain.Instance.AnyForm.GetField(774120053L, mult) * WinSkattMain.Instance.AnyForm.GetField(774120009L, mult) / WinSkattMain.Instance.AnyForm.GetField(774120010L, mult), mult);
			else
				WinSkattMain.Instance.AnyForm.SetField(774120011L, 0, mult);
			WinSkattMain.Instance.AnyForm.SetField(774120013L, CoreCommonTypes.CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(774120001L, mult) - WinSkattMain.Instance.AnyForm.GetField(774120002L, mult) + WinSkattMain.Instance.AnyForm.GetField(774120011L, mult)), mult);
			WinSkattMain.Instance.AnyForm.SetField(774120041L, 590400D, mult);
			// Example: 001 = 450000 and 007 = 150000 give 369000 + 30000 = 399000.
			WinSkattMain.Instance.AnyForm.SetField(774120040L, CoreCommonTypes.CTMath.Round(369000D + 0.05 * (WinSkattMain.Instance.AnyForm.GetField(774120001L, mult) + WinSkattMain.Instance.AnyForm.GetField(774120007L, mult))), mult);
			// The same two-alternative test applies. With the example 040 = 399000 and 041 =
			// 590400, a positive 039 passes only if it is not below CTMath.MinValue of the two.
			if (WinSkattMain.Instance.AnyForm.IsXSet(774120003L, mult) && WinSkattMain.Instance.AnyForm.GetField(774120150L, mult) == 1D || !(WinSkattMain.Instance.AnyForm.GetField(774120039L, mult) == 0D) && !WinSkattMain.Instance.AnyForm.EmptyField(774120040L, mult) && (!WinSkattMain.Instance.AnyForm.EmptyField(774120041L, mult) && !(WinSkattMain.Instance.AnyForm.GetField(774120039L, mult) < CoreCommonTypes.CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField(774120040L, mult), WinSkattMain.Instance.AnyForm.GetField(774120041L, mult))))) {
				// Example: 014 = 120000, 015 = 9 and 016 = 12 give 017 = 90000.
				if (WinSkattMain.Instance.AnyForm.GetField(774120016L, mult) != 0D)
					WinSkattMain.Instance.AnyForm.SetField(774120017L, WinSkattMain.Instance.AnyForm.GetField(774120014L, mult) * WinSkattMain.Instance.AnyForm.GetField(774120015L, mult) / WinSkattMain.Instance.AnyForm.GetField(774120016L, mult), mult);
				WinSkattMain.Instance.AnyForm.SetField(774120019L, WinSkattMain.Instance.AnyForm.GetField(774120017L, mult), mult);
			} else {
				// Zeroing both fields here keeps 019 equal to 017 on every path through the
				// condition.
				WinSkattMain.Instance.AnyForm.SetField(774120017L, 0, mult);
				WinSkattMain.Instance.AnyForm.SetField(774120019L, 0, mult);
			}
			// 050 is the same 001 + 007 sum that entered the 040 formula above, here without
			// rounding.
			WinSkattMain.Instance.AnyForm.SetField(774120050L, WinSkattMain.Instance.AnyForm.GetField(774120001L, mult) + WinSkattMain.Instance.AnyForm.GetField(774120007L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774120051L, WinSkattMain.Instance.AnyForm.GetField(774120050L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774120052L, WinSkattMain.Instance.AnyForm.GetField(774120001L, mult), mult);
			// 054 and 056 copy 013 and 014 as they stand after every earlier step in this method.
			WinSkattMain.Instance.AnyForm.SetField(774120054L, WinSkattMain.Instance.AnyForm.GetField(774120013L, mult), mult);
			WinSkattMain.Instance.AnyForm.SetField(774120056L, WinSkattMain.Instance.AnyForm.GetField(774120014L, mult), mult);
		}
	}
}
