using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using CoreFileSerializer;

namespace CoreCommonTypes
{
    /// <summary>
    /// Conversions between the text in form fields and numbers. Fields show amounts the Swedish
    /// way: a space between thousands and a comma before the decimals ("1 234 567,50").
    /// </summary>
    public static class FormatString
    {
        /// <summary>
        /// Reads an amount as typed in a field. Spaces (also the thousand spaces of
        /// ThousandSeparator) are ignored and both "," and "." are read as the decimal sign, so
        /// "1 234,50" and "1234.50" both give 1234.5. Empty or unreadable text gives 0.
        /// </summary>
        public static double StringToDouble(string s)
        {
            if (string.IsNullOrEmpty(s))
                return 0;
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (char.IsWhiteSpace(c))
                    continue;
                sb.Append(c == ',' ? '.' : c == '\u2212' ? '-' : c);
            }
            double d;
            return double.TryParse(sb.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        /// <summary>
        /// Reads a whole number the way StringToDouble reads an amount; decimals are cut off, so
        /// "12,9" gives 12.
        /// </summary>
        public static long StringToLong(string s)
        {
            return (long)StringToDouble(s);
        }

        public static int StringToInt(string s)
        {
            return (int)StringToLong(s);
        }

        /// <summary>The save files store flags as "1" and "0".</summary>
        public static bool StringToBool(string s)
        {
            return FileSerializer.Constants.StringToBool(s);
        }

        public static string FixNewlineSigns(string s)
        {
            return FileSerializer.Constants.FixNewlineSigns(s);
        }

        /// <summary>A check box field is ticked when its value is not 0.</summary>
        public static bool DoubleToBool(double d)
        {
            return d != 0;
        }

        public static string LongToString(long l)
        {
            return l.ToString(CultureInfo.CurrentCulture);
        }

        public static string DoubleToString(double d)
        {
            return d.ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The amount with exactly the given number of decimals, rounded half away from zero, in
        /// the current culture ("2,50" under sv-SE). Empty text stays empty.
        /// </summary>
        public static string SetNoOfDecimals(string s, int decimals)
        {
            if (string.IsNullOrWhiteSpace(s))
                return "";
            return Double2String(Math.Round(StringToDouble(s), decimals, MidpointRounding.AwayFromZero), decimals);
        }

        public static string Double2String(double d, int decimals)
        {
            return d.ToString("F" + decimals, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Puts a space between each group of three digits of the whole part: "1234567,5" gives
        /// "1 234 567,5", "-1234" gives "-1 234". Text that is not a number is returned as it is.
        /// </summary>
        public static string ThousandSeparator(string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            string t = s.Replace(" ", "").Replace("\u00A0", "");
            string sign = "";
            if (t.StartsWith("-") || t.StartsWith("\u2212"))
            {
                sign = "-";
                t = t.Substring(1);
            }
            int dec = t.IndexOfAny(new[] { ',', '.' });
            string whole = dec < 0 ? t : t.Substring(0, dec);
            string rest = dec < 0 ? "" : t.Substring(dec);
            if (whole.Length == 0 || !whole.All(char.IsDigit) || !rest.Skip(1).All(char.IsDigit))
                return s;
            var sb = new StringBuilder();
            for (int i = 0; i < whole.Length; i++)
            {
                if (i > 0 && (whole.Length - i) % 3 == 0)
                    sb.Append(' ');
                sb.Append(whole[i]);
            }
            return sign + sb + rest;
        }

        /// <summary>Number of digits after the decimal sign; "12,50" gives 2, "12" gives 0.</summary>
        public static int NoOfDecimals(string s)
        {
            int dec = s.IndexOfAny(new[] { ',', '.' });
            return dec < 0 ? 0 : s.Length - dec - 1;
        }

        /// <summary>
        /// Number of significant decimals of a value, at most maxDecimals: 0.5 gives 1, 0.25
        /// gives 2, 0.123456 with max 4 gives 4.
        /// </summary>
        public static int NoOfDecimals(int maxDecimals, double value)
        {
            for (int i = 0; i < maxDecimals; i++)
            {
                double scaled = value * Math.Pow(10, i);
                if (Math.Abs(scaled - Math.Round(scaled)) < 1e-9)
                    return i;
            }
            return maxDecimals;
        }

        /// <summary>Decimal comma to decimal point, as files for the tax agency want it.</summary>
        public static string ComToDec(string s)
        {
            return s.Replace(",", ".");
        }

        /// <summary>
        /// Gives the amount text the decimal sign of the current culture, so double.Parse reads
        /// a file amount like "1234.50" under sv-SE ("1234,50") and under a point culture alike.
        /// </summary>
        public static string ComToDecOrDecToCom(string s)
        {
            string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            return sep == "," ? s.Replace(".", ",") : s.Replace(",", ".");
        }

        public static bool IsInteger(string s)
        {
            long l;
            return long.TryParse(s, out l);
        }

        public static bool IsNumericOrLetter(string s)
        {
            return s.All(char.IsLetterOrDigit);
        }

        /// <summary>The digits of a person or organisation number: "560101-1234" gives "5601011234".</summary>
        public static string GetPersonNumberRawData(string s)
        {
            return s.Replace("-", "").Replace("+", "").Replace(" ", "");
        }

        /// <summary>Ten digits as "YYMMDD-NNNN"; other text is returned as it is.</summary>
        public static string FormatPersonNumber(string s)
        {
            return s.Length == 10 ? s.Insert(6, "-") : s;
        }

        /// <summary>
        /// A postal line starts with the 7-character postcode ("123 45 Ort"). Anything shorter
        /// gives "".
        /// </summary>
        public static string ExtractZipCode(string s)
        {
            if (s.Length > 7)
                return s.Trim().Substring(0, 7);
            return s.Length == 7 ? s : "";
        }

        public static string ExtractCity(string s)
        {
            return ExtractZipCode(s).Length == 7 ? s.Substring(7).Trim() : "";
        }

        /// <summary>Splits on a separator of any length: "a->b".LowMemSplit("->") gives a, b.</summary>
        public static List<string> LowMemSplit(string s, string separator)
        {
            var list = new List<string>();
            int start = 0, pos;
            while ((pos = s.IndexOf(separator, start, StringComparison.Ordinal)) >= 0)
            {
                list.Add(s.Substring(start, pos - start));
                start = pos + separator.Length;
            }
            list.Add(s.Substring(start));
            return list;
        }
    }
}
