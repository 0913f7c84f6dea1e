using System;

namespace CoreCommonTypes
{
    /// <summary>
    /// The arithmetic of the tax rules: clamping to the positive or negative part, and the
    /// roundings the forms use (down to whole kronor or hundreds, up, to a number of decimals).
    /// Amounts are doubles, so a product like 4.1 * 100 (409.99999999999994) is first brought to
    /// 9 decimals before it is rounded down or up; otherwise a whole krona would be lost.
    /// </summary>
    public static class CTMath
    {
        static double Clean(double d)
        {
            return Math.Round(d, 9);
        }

        /// <summary>The value if above 0, else 0.</summary>
        public static double PosValue(double d)
        {
            return d > 0 ? d : 0;
        }

        /// <summary>The value if below 0, else 0.</summary>
        public static double NegValue(double d)
        {
            return d < 0 ? d : 0;
        }

        public static double AbsValue(double d)
        {
            return Math.Abs(d);
        }

        public static long AbsValue(long l)
        {
            return Math.Abs(l);
        }

        /// <summary>The size of a negative value (a loss as a positive amount); 0 for values of 0 and above.</summary>
        public static double AbsNegValue(double d)
        {
            return d < 0 ? -d : 0;
        }

        public static double MinValue(double a, double b)
        {
            return Math.Min(a, b);
        }

        public static double MaxValue(double a, double b)
        {
            return Math.Max(a, b);
        }

        /// <summary>To whole kronor, halves away from zero: 25500.5 gives 25501, -2.5 gives -3.</summary>
        public static double Round(double d)
        {
            return Math.Round(d, MidpointRounding.AwayFromZero);
        }

        /// <summary>Down to whole kronor: 49.38 gives 49, -0.5 gives -1.</summary>
        public static double RoundDown(double d)
        {
            return Math.Floor(Clean(d));
        }

        /// <summary>Down to a whole multiple of unit: RoundDown(100, 12345) gives 12300.</summary>
        public static double RoundDown(double unit, double d)
        {
            return Math.Floor(Clean(d / unit)) * unit;
        }

        /// <summary>Up to whole kronor: 389473.1 gives 389474.</summary>
        public static double RoundUp(double d)
        {
            return Math.Ceiling(Clean(d));
        }

        /// <summary>Up to a whole multiple of unit: RoundUp(10, 1231) gives 1240.</summary>
        public static double RoundUp(double unit, double d)
        {
            return Math.Ceiling(Clean(d / unit)) * unit;
        }

        /// <summary>To the given number of decimals, halves away from zero.</summary>
        public static double RoundDecimals(int decimals, double d)
        {
            return Math.Round(d, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>Down to the given number of decimals: (4, 1.28125) gives 1.2812.</summary>
        public static double RoundDecimalsDown(int decimals, double d)
        {
            double f = Math.Pow(10, decimals);
            return Math.Floor(Clean(d * f)) / f;
        }

        /// <summary>The whole-krona part, toward zero: 14201.6 gives 14201, -24260.7 gives -24260.</summary>
        public static double TruncValue(double d)
        {
            return Math.Truncate(Clean(d));
        }

        /// <summary>
        /// The number of whole hundreds, rounded down as taxable amounts are: 12345 gives 123
        /// (callers multiply by 100 again).
        /// </summary>
        public static double RoundHoundred(double d)
        {
            return Math.Floor(Clean(d / 100));
        }

        /// <summary>
        /// A depreciation is a maximum allowed amount, so it is rounded down to whole kronor.
        /// </summary>
        public static double RoundAvskr(double d)
        {
            return RoundDown(d);
        }

        /// <summary>The share value * part / whole; 0 when whole is 0.</summary>
        public static double GetAndel(double value, double part, double whole)
        {
            return whole == 0 ? 0 : value * part / whole;
        }

        // A control number is form*1000000 + page-in-form*1000 + field: CoreMainForm.MainForm holds the rule.
        public static long ControlNoToFormNo(long controlNo) => CoreMainForm.MainForm.ControlNoToFormNo(controlNo);

        public static long ControlNoToPageNo(long controlNo) => CoreMainForm.MainForm.ControlNoToPageNo(controlNo);

        public static long ControlNoToFieldNo(long controlNo) => CoreMainForm.MainForm.ControlNoToFieldNo(controlNo);

        public static long PageNoToFormNo(long pageNo)
        {
            return pageNo / 1000;
        }
    }
}
