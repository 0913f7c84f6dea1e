/*
 * Checks the shared helpers under the Swedish culture: reading and formatting amounts with space
 * thousand separators and a decimal comma, the rounding functions used in tax calculations, and
 * date and accounting-year checks.
 */
using System.Globalization;
using System.Threading;
using CoreCommonTypes;
using Xunit;

namespace WinSkatt.Tests
{
    public class CoreCommonTypesTests
    {
        public CoreCommonTypesTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
        }

        [Fact]
        public void AmountsAreReadAndShownTheSwedishWay()
        {
            // Spaces group the thousands and the comma marks the decimals, so "1 234 567,50" reads
            // as 1234567.5.
            Assert.Equal(1234567.5, FormatString.StringToDouble("1 234 567,50"));
            Assert.Equal(1234.5, "1234.5".StringToDouble());
            Assert.Equal(0, FormatString.StringToDouble(""));
            // Empty or unreadable text gives 0 rather than an exception.
            Assert.Equal(0, FormatString.StringToDouble("abc"));
            // "12,9" gives 12, so the decimals are cut off, not rounded.
            Assert.Equal(12, FormatString.StringToLong("12,9"));
            Assert.Equal("1 234 567,5", FormatString.ThousandSeparator("1234567,5"));
            Assert.Equal("-1 234", FormatString.ThousandSeparator("-1234"));
            Assert.Equal("123", FormatString.ThousandSeparator("123"));
            Assert.Equal("2,35", FormatString.SetNoOfDecimals("2,345", 2));
            // Rounding 1234,5 to no decimals gives 1235, which is then grouped as "1 235".
            Assert.Equal("1 235", FormatString.ThousandSeparator(FormatString.SetNoOfDecimals("1234,5", 0)));
            // SIE files write a decimal point; the parser reads them with double.Parse under sv-SE.
            Assert.Equal(-1234.5, double.Parse(FormatString.ComToDecOrDecToCom("-1234.50")));
            Assert.Equal("12.50", FormatString.ComToDec(FormatString.Double2String(12.5, 2)));
        }

        [Fact]
        public void RoundingFollowsTheTaxRules()
        {
            // The amount is rounded down to whole hundreds: 12345 gives 12300.
            Assert.Equal(12300, CTMath.RoundDown(100, 12345));
            Assert.Equal(49, CTMath.RoundDown(12345 * 0.004));
            // The product is a hair under 410 in double, yet it gives 410, so small floating-point
            // error is absorbed before rounding down.
            Assert.Equal(410, CTMath.RoundDown(4.1 * 100));   // 409.99999999999994 in double
            // -0.5 gives -1, so RoundDown goes toward minus infinity, while TruncValue cuts toward
            // zero (-24260.7 gives -24260).
            Assert.Equal(-1, CTMath.RoundDown(-0.5));
            Assert.Equal(14201, CTMath.TruncValue(44800 * 0.317));
            Assert.Equal(-24260, CTMath.TruncValue(-24260.7));
            Assert.Equal(25500, CTMath.Round(85001 * 0.3));
            // 2.5 gives 3, so halves round away from zero, not to even. 85001 * 0.3 = 25500.3
            // gives 25500.
            Assert.Equal(3, CTMath.Round(2.5));
            Assert.Equal(1240, CTMath.RoundUp(10, 1231));
            // 1.28125 to four decimals: rounding down gives 1.2812, rounding to nearest gives
            // 1.2813.
            Assert.Equal(1.2812, CTMath.RoundDecimalsDown(4, 1.28125));
            Assert.Equal(1.2813, CTMath.RoundDecimals(4, 1.28125));
            Assert.Equal(0, CTMath.PosValue(-5));
            Assert.Equal(5, CTMath.AbsNegValue(-5));
            Assert.Equal(0, CTMath.AbsNegValue(5));
        }

        [Fact]
        public void DatesAndAccountingYears()
        {
            Assert.Equal("2017-03-15", Date.DateWithHyphen("20170315"));
            Assert.True(Date.ValidateDate("2016-02-29"));
            // 2017 is not a leap year, so 29 February is refused; the hyphenated 2016 date is
            // accepted.
            Assert.False(Date.ValidateDate("20170229"));
            Assert.Equal("20180101", "20171231".AddXNoOfDays(1));

            bool ordered = false;
            // A range is valid either way round, and ordered reports whether the start comes
            // first. A single date is not a range.
            Assert.True(Date.ValidateDates("20170101-20171231", ref ordered));
            Assert.True(ordered);
            Assert.True(Date.ValidateDates("20171231-20170101", ref ordered));
            Assert.False(ordered);
            Assert.False(Date.ValidateDates("2017-01-01", ref ordered));

            Assert.Equal(1, Date.GetExactAccountYearLength("20160101-20161231", true));
            // 1 January to 30 June 2017 is 181 days, taken as a share of 365.
            Assert.Equal(181 / 365.0, Date.GetExactAccountYearLength("20170101-20170630", true), 10);
            Assert.Equal(0, Date.GetExactAccountYearLength("", false));
            Assert.Equal(0.5, Date.GetAccountYearLength("20170101-20170630"));
            Assert.Equal(18, Date.GetNoOfMonthsBetweenDates("20170101", "20180630"));
            Assert.True(Date.ValidateAcountYear("20170101-20180630"));
            // Up to 18 months passes, as 20170101-20180630 does above; one more day fails.
            Assert.False(Date.ValidateAcountYear("20170101-20180701"));
            Assert.Equal("20171231", Date.GetTaxYear("20170101-20171231"));
        }
    }
}
