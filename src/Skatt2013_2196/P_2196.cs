/*
 * Computes two pages of a tax worksheet by reading and writing numbered fields through the base
 * worksheet's GetField and SetField. SumAll runs UpdatePage1 before UpdatePage2. Page 2 also reads
 * page 1's input field 184000019. Page 1 scales its percentage rates by the public field
 * rYearLength, which these methods read but do not assign. RYearLengthExact2196 derives such a
 * factor from two date fields by counting the days between them, both ends included.
 */
namespace Skatt2013_2196
	{
	using CommonWinSkattFunctions;
	using CoreCommonTypes;
	using CoreFormModel;
	using CoreInfo;
	using CoreSharedResources;

	public class P_2196 : WinSkattFormWorksheet
		{ 

		/// <summary>
		/// Length of the accounting year in years; it multiplies both rate amounts in UpdatePage1.
		/// Left at its default of 0, both of those amounts come out as 0.
		/// </summary>
		public double rYearLength;

		public P_2196(long pageNo, long multNo) : base(pageNo, multNo)
			{
			}

		public override void SumAll()
			{
			UpdatePage1();
			UpdatePage2();

			}

		public void UpdatePage1()
			{
			// Takes 78 % of 184000019 through CTMath.RoundDown; for example 10 000 gives 7 800.
			// The next line subtracts this value together with 184000015 and 184000016.
			SetField(184000017, CTMath.RoundDown(GetField(184000019) * 0.78));
			SetField(184000018, SumFields(new long[] { 184000010, 184000011, 184000012, 184000013, 184000014 }) - SumFields(new long[] { 184000015, 184000016, 184000017 }));

			SetField(184000022, GetField(184000021) - GetField(184000020));

			SetField(184000023, GetField(184000022));

			SetField(184000032, GetField(184000031) - GetField(184000030));

			SetField(184000033, GetField(184000032));

			// The same net total feeds both PosValue and AbsNegValue, and each part is tested
			// against 50 000 on its own. For example, with field 42 at 100 000 and rYearLength 1,
			// field 50 becomes 100 000 × 1 × 6.27 / 100 = 6 270.
			double rTotalAmount2196 = SumFields(new long[] { 184000018, 184000023, 184000033, 184000041 }) - GetField(184000040);
			SetField(184000042, CTMath.PosValue(rTotalAmount2196));
			SetField(184000043, CTMath.AbsNegValue(rTotalAmount2196));

			//Maximalt schabloniserat avsättningsbelopp (steg 1)
			if (CTMath.PosValue(rTotalAmount2196) > 50000)
				SetField(184000050, GetField(184000042) * rYearLength * 6.27 / 100);
			else
				SetField(184000050, 0);

			//Utlösningsbelopp
			double nInk2196UtlosningCPI = 1.5 / 100;

			// Uses the same 50 000 threshold, but on the AbsNegValue part and at a fixed 1.5 %
			// rate. For example, field 43 at 100 000 with rYearLength 1 gives 1 500.
			if (CTMath.AbsNegValue(rTotalAmount2196) > 50000)
				SetField(184000051, GetField(184000043) * rYearLength * nInk2196UtlosningCPI);
			else
				SetField(184000051, 0);

			SetField(184000052, GetField(184000014));

			//Kontrollberäkning
			rTotalAmount2196 = GetField(184000050) - GetField(184000051) + GetField(184000052);
			SetField(184000053, CTMath.PosValue(rTotalAmount2196));
			SetField(184000054, CTMath.AbsNegValue(rTotalAmount2196));

			SetField(184000056, GetField(184000053) - GetField(184000054) - GetField(184000055));
			}

		public void UpdatePage2()
			{
			SetField(184005016, SumFields(new long[] { 184005010, 184005011, 184005012, 184005013 }) - SumFields(new long[] { 184005014, 184005015 }));
			SetField(184005022, GetField(184005021) - GetField(184005020));
			SetField(184005023, GetField(184005022));
			SetField(184005032, GetField(184005031) - GetField(184005030));
			SetField(184005033, GetField(184005032));
			SetField(184005042, CTMath.PosValue(SumFields(new long[] { 184005016, 184005023, 184005033, 184005041 }) - GetField(184005040)));

			SetShowZero(GetField(184005042) == 0, new long[] { 184005042 });

			//Maximalt schabloniserat avsättningsbelopp (steg 2)
			if (GetField(184005042) > 0)
				{
				// The factor 1.2821 grosses the page-2 total up: 10 000 gives 12 821 before
				// rounding down. When 42 is not positive, both 43 and 50 are forced to 0.
				SetField(184005043, CTMath.RoundDown(GetField(184005042) * 1.2821));
				SetField(184005050, GetField(184005043));
				}
			else
				{
				SetField(184005043, 0);
				SetField(184005050, 0);
				}

			SetField(184005051, GetField(184000019));

			//Kontrollberäkning
			double rTotalAmount2196 = GetField(184005050) - GetField(184005051);
			SetField(184005052, CTMath.PosValue(rTotalAmount2196));
			SetField(184005053, CTMath.AbsNegValue(rTotalAmount2196));

			SetField(184005060, GetField(184005051));

			rTotalAmount2196 = GetField(184005060) + GetField(184005061);
			// Caps 184005062 at 60 + 61 using its own current value, so an entry above that sum is
			// lowered. For example, 40 000 + 10 000 with 70 000 entered gives 62 = 50 000 and 63 =
			// 0.
			SetField(184005062, CTMath.MinValue(rTotalAmount2196, GetField(184005062)));
			SetField(184005063, GetField(184005060) + GetField(184005061) - GetField(184005062));
			}

		/// <summary>
		/// Returns 1 when the two date fields hold nothing, so the period counts as a full year.
		/// Otherwise it joins the two field texts with "-", and the overload splits them apart
		/// again.
		/// </summary>
		public double RYearLengthExact2196(long firstControlNo, long lastControlNo, long multNo)
			{
			if(IsAnythingInFields(multNo, new long[] { firstControlNo, lastControlNo }))
				return GetAccountYearLength2196(GetXField(firstControlNo, multNo) + "-" + GetXField(lastControlNo, multNo));
			else
				return 1;
			}

		static double GetAccountYearLength2196(string year)
			{
			string date1 = "";
			string date2 = "";
			Date.SplitDates(year, ref date1, ref date2);
			return GetAccountYearLength2196(date1, date2);
			}

		/// <summary>
		/// Snaps day counts near half a year, a full year and beyond 540 days to 0.5, 1.0 and 1.5;
		/// any other count gives days / 365. For example, 182 gives 0.5, 365 gives 1.0, 600 gives
		/// 1.5, and 200 gives about 0.548.
		/// </summary>
		static double GetAccountYearLength2196(string date1, string date2)
			{
			double daysBetween = GetNoOfDaysBetweenTwoDates2196(Date.XDate2dDate(date1), Date.XDate2dDate(date2));

			if(daysBetween > 180 && daysBetween < 185)
				return 0.5;
			else if(daysBetween > 360 && daysBetween < 370)
				return 1.0;
			else if(daysBetween > 540)
				return 1.5;

			return daysBetween / 365;
			}
		/// <summary>
		/// Counts both ends of the range, so two equal dates give 1.
		/// </summary>
		static double GetNoOfDaysBetweenTwoDates2196(double firstDate, double lastDate)
			{
			return lastDate - firstDate + 1;
			}

		}
	}
