using System;
using System.Globalization;
using System.IO;
using CoreUtilities;

namespace CoreCommonTypes
{
    /// <summary>
    /// Dates as the forms hold them: a date is "YYYYMMDD" (shown "YYYY-MM-DD"), an accounting
    /// year is "YYYYMMDD-YYYYMMDD", a short month range "YYMM-YYMM".
    /// </summary>
    public static class Date
    {
        static bool TryParse(string s, out DateTime d)
        {
            d = DateTime.MinValue;
            if (s == null)
                return false;
            s = s.Trim().Replace("-", "");
            return s.Length == 8 && DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
        }

        static string ToText(DateTime d)
        {
            return d.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>"20170315" gives "2017-03-15"; any other text is returned as it is.</summary>
        public static string DateWithHyphen(string s)
        {
            if (s != null && s.Length == 8 && long.TryParse(s, out long l))
                return s.Substring(0, 4) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2);
            return s;
        }

        /// <summary>"2017-03-15" gives "20170315", the form the SRU files take.</summary>
        public static string FormatedDateToLongDate(string s)
        {
            return s.Replace("-", "");
        }

        /// <summary>A date in the day count that GetNoOfDaysBetweenTwoDates works on; 0 if not a date.</summary>
        public static double XDate2dDate(string s)
        {
            DateTime d;
            return TryParse(s, out d) ? d.ToOADate() : 0;
        }

        public static double GetNoOfDaysBetweenTwoDates(double firstDate, double lastDate)
        {
            return lastDate - firstDate;
        }

        /// <summary>A valid date written YYYYMMDD (also YYYY-MM-DD).</summary>
        public static bool ValidateDate(string s)
        {
            DateTime d;
            return TryParse(s, out d);
        }

        public static bool IsValidDate(string s)
        {
            return ValidateDate(s);
        }

        /// <summary>A valid date that is exactly length characters long.</summary>
        public static bool IsValidDate(string s, int length)
        {
            return s != null && s.Length == length && ValidateDate(s);
        }

        /// <summary>
        /// Splits "YYYYMMDD-YYYYMMDD" into its two dates. Text without the dash leaves both as
        /// they were.
        /// </summary>
        public static void SplitDates(string period, ref string from, ref string to)
        {
            if (period == null)
                return;
            int i = period.IndexOf('-');
            if (i < 0)
                return;
            from = period.Substring(0, i).Trim();
            to = period.Substring(i + 1).Trim();
        }

        /// <summary>Splits "YYYYMMDD" into "YYYY", "MM", "DD".</summary>
        public static void SplitDates(string date, ref string year, ref string month, ref string day)
        {
            date = date.Replace("-", "");
            if (date.Length != 8)
                return;
            year = date.Substring(0, 4);
            month = date.Substring(4, 2);
            day = date.Substring(6, 2);
        }

        public static string GetYearFromFullDate(string date)
        {
            return date.Length >= 4 ? date.Substring(0, 4) : "";
        }

        public static string ConvertDateToYear(string date)
        {
            return date.Length >= 4 ? date.Substring(0, 4) : "";
        }

        public static string ConvertDateToMonth(string date)
        {
            return date.Length >= 6 ? date.Substring(4, 2) : "";
        }

        public static string ConvertDateToDay(string date)
        {
            return date.Length >= 8 ? date.Substring(6, 2) : "";
        }

        /// <summary>"20171231" plus 1 day gives "20180101". Text that is not a date is returned as it is.</summary>
        public static string AddXNoOfDays(string date, int days)
        {
            DateTime d;
            return TryParse(date, out d) ? ToText(d.AddDays(days)) : date;
        }

        static bool TrySplit(string period, out DateTime from, out DateTime to)
        {
            string f = "", t = "";
            SplitDates(period, ref f, ref t);
            to = DateTime.MinValue;
            return TryParse(f, out from) & TryParse(t, out to);
        }

        /// <summary>Days from the first to the last day of the period, both counted; 0 if unreadable.</summary>
        public static double GetNoOfExactDaysBetweenDays(string period)
        {
            DateTime from, to;
            return TrySplit(period, out from, out to) ? (to - from).TotalDays + 1 : 0;
        }

        /// <summary>
        /// Whole calendar months the period touches, both end months counted:
        /// 20170101-20171231 gives 12, 20170101-20180630 gives 18.
        /// </summary>
        public static double GetNoOfMonthsBetweenDates(string from, string to)
        {
            DateTime f, t;
            if (!TryParse(from, out f) || !TryParse(to, out t))
                return 0;
            return (t.Year - f.Year) * 12 + t.Month - f.Month + 1;
        }

        /// <summary>
        /// The length of the period in years: days (both end days counted) / 365. When
        /// fullYearIsOne, a period of exactly one year (also a leap year) gives 1. Text that is
        /// not a period gives 0.
        /// </summary>
        public static double GetExactAccountYearLength(string period, bool fullYearIsOne = true)
        {
            string f = "", t = "";
            SplitDates(period, ref f, ref t);
            return GetExactAccountYearLength(f, t, fullYearIsOne);
        }

        public static double GetExactAccountYearLength(string from, string to, bool fullYearIsOne = true)
        {
            DateTime f, t;
            if (!TryParse(from, out f) || !TryParse(to, out t))
                return 0;
            if (fullYearIsOne && f.AddYears(1).AddDays(-1) == t)
                return 1;
            return ((t - f).TotalDays + 1) / 365;
        }

        /// <summary>
        /// The year factor of an accounting year: close to half or a whole year snaps to 0.5 or
        /// 1.0, more than 540 days gives 1.5, otherwise days / 365 (both end days counted).
        /// </summary>
        public static double GetAccountYearLength(string period)
        {
            double noOfDays = GetNoOfExactDaysBetweenDays(period);
            if (noOfDays > 180 && noOfDays < 185)
                return 0.5;
            else if (noOfDays > 360 && noOfDays < 370)
                return 1.0;
            else if (noOfDays > 540)
                return 1.5;
            return noOfDays / 365;
        }

        /// <summary>
        /// A period "YYYYMMDD-YYYYMMDD" of two valid dates. ordered tells whether the end date
        /// is on or after the start date.
        /// </summary>
        public static bool ValidateDates(string period, ref bool ordered)
        {
            DateTime from, to;
            if (period == null || period.Length != 17 || !TrySplit(period, out from, out to))
                return false;
            ordered = to >= from;
            return true;
        }

        /// <summary>An accounting year is at most 18 months long.</summary>
        public static bool ValidateAcountYear(string period)
        {
            string f = "", t = "";
            SplitDates(period, ref f, ref t);
            return ValidateAcountYear(f, t);
        }

        public static bool ValidateAcountYear(string from, string to)
        {
            DateTime f, t;
            if (!TryParse(from, out f) || !TryParse(to, out t))
                return false;
            return t < f.AddMonths(18);
        }

        /// <summary>
        /// A range "YYMM-YYMM" of two valid months; smallerValue tells whether the start month
        /// is on or before the end month.
        /// </summary>
        public static bool ValidateMonthDatesShort(string s, out bool smallerValue)
        {
            smallerValue = true;
            if (s == null || s.Length != 9 || s[4] != '-')
                return false;
            int from, to;
            if (!int.TryParse(s.Substring(0, 4), out from) || !int.TryParse(s.Substring(5, 4), out to))
                return false;
            if (from % 100 < 1 || from % 100 > 12 || to % 100 < 1 || to % 100 > 12)
                return false;
            smallerValue = from <= to;
            return true;
        }

        /// <summary>The last date of the accounting year ("" if it is not a period).</summary>
        public static string GetTaxYear(string period)
        {
            DateTime from, to;
            return TrySplit(period, out from, out to) ? ToText(to) : "";
        }

        /// <summary>
        /// The town of a postcode, looked up in the program's encrypted postcode file (lines
        /// "12345;ORT"). "" when the file or the code is missing.
        /// </summary>
        public static string GetPostAdress(string zipCode, string path)
        {
            if (!File.Exists(path))
                return "";
            using (var sr = new StreamReader(FileUtilities.DecryptFile(path)))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] parts = line.Split(';');
                    if (parts.Length >= 2 && parts[0].Replace(" ", "") == zipCode)
                        return parts[1].Trim();
                }
            }
            return "";
        }
    }
}
