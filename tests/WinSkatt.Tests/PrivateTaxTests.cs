using System.Globalization;
using System.Threading;
using CommonWinSkattFunctions;
using SkatteberakningMain;
using Xunit;

namespace WinSkatt.Tests
{
    // Rules under the private-person tax calculation and the debit list it feeds.
    public class PrivateTaxTests
    {
        public PrivateTaxTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
        }

        // A sole trader's +50 000 to the expansion fund (900000061) adds 11 000 to the final tax:
        // 139 936 without the box read, 150 936 with it.
        [Fact]
        public void Fysiker_ExpansionsmedelsSkatt_OnIncreaseLessDecrease()
        {
            var fysIn = new Fysiker_Indata { okningExpansionsmedel = 50000 };
            var fysUt = new Fysiker_Utdata();
            var fys = new Fysiker(fysIn, fysUt);

            fys.ExpansionsmedelsSkatt();
            Assert.Equal(11000, fysUt.expansionsmedelsSkatt);

            fysIn.minskningExpansionsmedel = 20000;
            fys.ExpansionsmedelsSkatt();
            Assert.Equal(6600, fysUt.expansionsmedelsSkatt);
        }

        // The debit list (846) spreads the final tax less the supplementary payments, and shows the
        // tax base, from the boxes the company and foundation calculations write.
        [Fact]
        public void DebitList_ReadsTheBoxesTheCalculationsWrite()
        {
            Assert.Equal(new long[] { 905005018, 905010051, 905000001 }, new[] { WinSkattCommonMethods.P905.ResultatEfterSkatt, WinSkattCommonMethods.P905.P_SF_BETALNING, WinSkattCommonMethods.P905.P_UEJBEHALLENINKOMST });
            Assert.Equal(new long[] { 915005018, 915010051, 915000001 }, new[] { WinSkattCommonMethods.P915.ResultatEfterSkatt, WinSkattCommonMethods.P915.P_SF_BETALNING, WinSkattCommonMethods.P915.P_UEJBEHALLENINKOMST });
            Assert.Equal(new long[] { 920005018, 920010051, 920000001 }, new[] { WinSkattCommonMethods.P920.ResultatEfterSkatt, WinSkattCommonMethods.P920.P_SF_BETALNING, WinSkattCommonMethods.P920.P_UEJBEHALLENINKOMST });
            Assert.Equal(new long[] { 925005018, 925010051, 925000001 }, new[] { WinSkattCommonMethods.P925.ResultatEfterSkatt, WinSkattCommonMethods.P925.P_SF_BETALNING, WinSkattCommonMethods.P925.P_UEJBEHALLENINKOMST });
            Assert.Equal(new long[] { 370000201, 375000201 }, new[] { WinSkattCommonMethods.P370.pslfat1, WinSkattCommonMethods.P375.pslfat1 });
        }
    }
}
