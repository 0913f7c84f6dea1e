using System.Collections.Generic;

namespace CoreCommonTypes
{
    /// <summary>
    /// The FormatString, CTMath and Date members that callers also write as calls on the value
    /// itself ("12 345".StringToDouble()). Kept apart because a `using static` of FormatString
    /// or CTMath would not import them as plain names if they were extension methods there.
    /// </summary>
    public static class Extensions
    {
        public static double StringToDouble(this string s) => FormatString.StringToDouble(s);
        public static long StringToLong(this string s) => FormatString.StringToLong(s);
        public static bool StringToBool(this string s) => FormatString.StringToBool(s);
        public static string FixNewlineSigns(this string s) => FormatString.FixNewlineSigns(s);
        public static string ThousandSeparator(this string s) => FormatString.ThousandSeparator(s);
        public static List<string> LowMemSplit(this string s, string separator) => FormatString.LowMemSplit(s, separator);
        public static bool DoubleToBool(this double d) => FormatString.DoubleToBool(d);
        public static double PosValue(this double d) => CTMath.PosValue(d);
        public static string AddXNoOfDays(this string date, int days) => Date.AddXNoOfDays(date, days);
    }
}
