using System.Data;
using System.Globalization;
using System.Threading;
using CoreCommonTypes;
using Xunit;

namespace WinSkatt.Tests
{
    public class SecuritiesReportTests
    {
        public SecuritiesReportTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
        }

        // MakeK4Table puts the sale price, gain and loss as doubles into string columns; the K4
        // report (PreviewDialog.AddK4) reads that text back and shows it as its sum row does.
        [Fact]
        public void K4RowAmountsAreShownAsTheSumRow()
        {
            DataTable k4 = new DataTable("K4");
            k4.Columns.Add("Fpris", typeof(string));
            k4.Columns.Add("Forlust", typeof(string));
            DataRow r = k4.NewRow();
            r[0] = 4500.5;
            r[1] = -1500.0;

            Assert.Equal("4 500,50", FormatString.SetNoOfDecimals(FormatString.DoubleToString(FormatString.StringToDouble(r[0].ToString())), 2).ThousandSeparator());
            Assert.Equal("-1 500,00", FormatString.SetNoOfDecimals(FormatString.DoubleToString(FormatString.StringToDouble(r[1].ToString())), 2).ThousandSeparator());
        }
    }
}
