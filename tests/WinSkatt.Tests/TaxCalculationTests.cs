/*
 * Runs the Fysiker (person) and Aktiebolag (company) tax calculators on input objects built here.
 * Each calculator is built from an Indata and an Utdata object, and its methods write results into
 * the Utdata object or into a ref parameter. Expected values are worked out from the Indata
 * constants, such as breakpoints and rates, so the tests follow whatever values those constants
 * hold.
 */
using System;
using System.Globalization;
using System.Threading;
using SkatteberakningMain;
using Xunit;

namespace WinSkatt.Tests
{
    // The tax calculators of the Skatteberakning window, run on indata made here. pNr stays empty so
    // the calculation does not look up the birth century through the program's main object.
    public class TaxCalculationTests
    {
        public TaxCalculationTests()
        {
            // xUnit builds a new instance for each test, so this culture is set on the thread
            // before every test. Any number formatting in the calculators then follows Swedish
            // rules, such as the decimal comma.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
        }

        [Fact]
        public void Fysiker_StatligSkatt_TwentyPercentAboveBreakpointTwentyFiveAboveTheHighOne()
        {
            var fysIn = new Fysiker_Indata();
            var fys = new Fysiker(fysIn, new Fysiker_Utdata());
            // Starting at -1 shows that the first call really writes 0 and does not leave the
            // value unchanged.
            double skatt = -1;

            fys.StatligSkatt(fysIn.BRYTPUNKT - 1000, ref skatt);
            Assert.Equal(0, skatt);

            fys.StatligSkatt(fysIn.BRYTPUNKT_HIGH + 10000, ref skatt);
            // Income 10000 above the high breakpoint is taxed at INKOMST_PROCENT between the two
            // breakpoints, plus INKOMST_PROCENT_HIGH on the 10000. The result is compared to 6
            // decimal places.
            Assert.Equal(fysIn.INKOMST_PROCENT * (fysIn.BRYTPUNKT_HIGH - fysIn.BRYTPUNKT) + fysIn.INKOMST_PROCENT_HIGH * 10000, skatt, 6);

            // A zero income must reset skatt to 0 after the non-zero result before it.
            fys.StatligSkatt(0, ref skatt);
            Assert.Equal(0, skatt);
        }

        [Fact]
        public void Fysiker_StatligSkattKap_NoTaxUnder200()
        {
            var fysIn = new Fysiker_Indata();
            // Capital income of 199 is expected to give no tax. Income of 10001 gives KAPSKATT
            // times the whole amount, rounded down to whole kronor.
            var fysUt = new Fysiker_Utdata { InkomstKap = 199 };
            var fys = new Fysiker(fysIn, fysUt);

            fys.StatligSkattKap();
            Assert.Equal(0, fysUt.StatligSkattKap);

            fysUt.InkomstKap = 10001;
            fys.StatligSkattKap();
            Assert.Equal(Math.Floor(fysIn.KAPSKATT * 10001), fysUt.StatligSkattKap);
        }

        [Fact]
        public void Fysiker_UtlSkatt_CapitalPaymentLeavesRestOfCapitalTaxWhenOtherPaymentIsLarge()
        {
            var fysIn = new Fysiker_Indata
            {
                utlMetodCredit = true,
                inkomstTjanst = 100000, utlForvarsInk = 100000,
                beskattningsbarInkomstKap = 10000, utlKapitalInk = 10000,
                utlBetKapitalSkatt = 400, utlBetOvrigSkatt = 2600
            };
            // Expected: the 400 of foreign capital tax leaves 600 of the 1000 capital tax, and
            // property tax goes from 1000 to 900.
            var fysUt = new Fysiker_Utdata { StatligSkattKap = 1000, statligInkomstSkatt = 500, KommunalSkatt = 2000, FastighetsSkatt = 1000 };
            var fys = new Fysiker(fysIn, fysUt);

            fys.UtlSkatt();
            Assert.Equal(600, fysUt.StatligSkattKap);
            Assert.Equal(900, fysUt.FastighetsSkatt);
        }

        [Fact]
        public void Aktiebolag_BolagsSkatt_OnBaseRoundedDownToTensAndForeignTaxCredited()
        {
            // The base 100009 is rounded down to 100000 before the rate is applied, and
            // UtlandskSkatt then subtracts the 5000 of foreign tax.
            var aktIn = new Aktiebolag_Indata { underlagBolagsSkatt = 100009, utlSummaSkatt = 5000 };
            var aktUt = new Aktiebolag_Utdata();
            var akt = new Aktiebolag(aktIn, aktUt);

            akt.BolagsSkatt();
            Assert.Equal(Math.Floor(aktIn.BOLAGSSKATT_PROCENT * 100000), aktUt.bolagsSkatt);

            akt.UtlandskSkatt();
            Assert.Equal(Math.Floor(aktIn.BOLAGSSKATT_PROCENT * 100000) - 5000, aktUt.bolagsSkatt);

            // On a base of 199 the 5000 credit is more than the tax itself, and the result is
            // expected to be 0, not negative.
            aktIn.underlagBolagsSkatt = 199;
            akt.BolagsSkatt();
            akt.UtlandskSkatt();
            Assert.Equal(0, aktUt.bolagsSkatt);
        }
    }
}
