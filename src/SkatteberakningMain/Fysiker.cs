/*
 * Computes one person's yearly tax result from an indata object and writes the figures into a
 * utdata object. Several steps also write intermediate values back into indata. Compute(long) runs
 * a fixed chain: birth year and GD setup, taxed and taxable income, pension fee and basic
 * deduction, then state, municipal and capital tax. It continues with accumulated-income relief
 * weighed against the limit rule, property tax, reductions, own contributions and foreign tax,
 * then the summed final tax, preliminary tax, interest and the final balance. Each step reads
 * values that earlier steps left in the shared indata and utdata, so reordering the calls changes
 * the results, and the choice field set by Compute alters a few steps.
 */
using System;
using CoreCommonTypes;
using CommonWinSkattFunctions;
using WinSkattMainClass;

namespace SkatteberakningMain
{
    /// <summary>
    /// Skatteberäkning för individuell fysiker
    /// </summary>
    public class Fysiker
    {
        /// <summary>
        /// indata
        /// </summary>
        private Fysiker_Indata indata;
        /// <summary>
        /// utdata
        /// </summary>
        private Fysiker_Utdata utdata;

        /// <summary>
        /// Chooses which of the two sets of default dates KIRanta writes into empty date fields,
        /// and which floor it applies to the base-rate date. The constructor starts it as false,
        /// which selects the first set.
        /// </summary>
        protected bool nextYear;
        
        /// <summary>
        /// Beräkningsval som anges vid Compute.
        /// </summary>
        public long choice;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="indata">indata för beräkningen</param>
        /// <param name="utdata">utdata för beräkningen</param>
        public Fysiker(Fysiker_Indata indata, Fysiker_Utdata utdata)
        {
            // Every method below reads and writes these two objects directly, so one pair
            // accumulates the results of all Compute steps, and values written into indata by one
            // run are seen by the next.
            this.indata = indata;
            this.utdata = utdata;
            nextYear = false;
        }

        /// <summary>
        /// Om personen är född 1938 eller senare.
        /// </summary>
        /// <returns></returns>
        public bool IsBorn1938OrLater()
        {
            // A personal number with two or fewer characters counts as born 1938 or later. The
            // century prefix comes from BornAfter2000.
            if (indata.pNr.Length > 2)
                return (FormatString.StringToDouble((WinSkattMain.Instance.AnyForm.BornAfter2000(indata.pNr) ? "20" : "19") + indata.pNr.Substring(0, 2)) >= 1938);

            return true;
        }

        /// <summary>
        /// Om personen är född före pensionärsåret.
        /// </summary>
        /// <returns></returns>
        public bool IsPensionar()
        {
            // Anyone reported as over a hundred years old counts as a pensioner at once, without
            // looking at the year digits of pNr.
            if (WinSkattForm.OverHundredYearsOld(indata.pNr))
                return true;

            // The birth year is the century prefix chosen by BornAfter2000 plus the first two
            // characters of pNr. For example, "45" with BornAfter2000 false becomes 1945.
            if (indata.pNr.Length > 2)
            {
                string born;
                if (WinSkattMain.Instance.AnyForm.BornAfter2000(indata.pNr))
                    born = "20" + indata.pNr.Substring(0, 2);
                else
                    born = "19" + indata.pNr.Substring(0, 2);

                // The comparison is strict, so a person born in PENSIONARSAR itself is not a
                // pensioner here, while IsPensionarGamlaSystemet compares with <= against its own
                // year. Both sides go through StringToDouble before they are compared.
                return FormatString.StringToDouble(born) < FormatString.StringToDouble(indata.PENSIONARSAR);
            }
            // A pNr of two characters or fewer gives false here, the opposite of the default of
            // true in IsBorn1938OrLater.
            return false;
        }

        /// <summary>
        /// Om en person är 65 år
        /// </summary>
        /// <returns></returns>
        public bool Is65UnderAret()
        {
            // born stays empty unless pNr has more than two characters, and its parsed value is
            // then compared as it is.
            string born = "";
            bool is65UnderAret = false;

            // Only the "19" prefix is applied here; this method makes no BornAfter2000 check,
            // unlike the other birth-year helpers.
            if (indata.pNr.Length > 2)
                born = "19" + indata.pNr.Substring(0, 2);

            double myBorn = FormatString.StringToDouble(born);
            double PENSIONARSAR = FormatString.StringToDouble(indata.PENSIONARSAR);

            // True only for the single birth year just before PENSIONARSAR. With PENSIONARSAR
            // 1957, a birth year of 1956 qualifies and 1955 does not. CalcJobbSkattReduction uses
            // this to let that one year through its non-pensioner bands.
            if (myBorn == PENSIONARSAR - 1)
                is65UnderAret = true;

            return is65UnderAret;
        }

        /// <summary>
        /// Om personen är född senast pensionärsåret enligt gamla systemet.
        /// </summary>
        /// <returns></returns>
        public bool IsPensionarGamlaSystemet()
        {
            // This follows the structure of IsPensionar but compares against
            // PENSIONARSAR_GAMLA_SYSTEMET and includes that year, so birth in that year itself
            // counts. Several fee and pension-fee steps zero their amounts when this is true.
            if (WinSkattForm.OverHundredYearsOld(indata.pNr))
                return true;

            if (indata.pNr.Length > 2)
            {
                string born;
                if (WinSkattMain.Instance.AnyForm.BornAfter2000(indata.pNr))
                    born = "20" + indata.pNr.Substring(0, 2);
                else
                    born = "19" + indata.pNr.Substring(0, 2);

                return FormatString.StringToDouble(born) <= FormatString.StringToDouble(indata.PENSIONARSAR_GAMLA_SYSTEMET);
            }
            return false;
        }

        /// <summary>
        /// Om ingen pensionsavgift ska betalas, dvs om personen är född senast året före pensionärsåret.
        /// </summary>
        /// <returns></returns>
        public bool IsNoPensionsAvgift()
        {
            // Over a hundred years old means no pension fee, the same default as the pensioner
            // checks.
            if (WinSkattForm.OverHundredYearsOld(indata.pNr))
                return true;

            if (indata.pNr.Length > 2)
            {
                string born;
                if (WinSkattMain.Instance.AnyForm.BornAfter2000(indata.pNr))
                    born = "20" + indata.pNr.Substring(0, 2);
                else
                    born = "19" + indata.pNr.Substring(0, 2);

                // For whole years, subtracting one and comparing with <= gives the same answer as
                // the strict < in IsPensionar. For example, born 1956 with PENSIONARSAR 1957 gives
                // 1956 <= 1956, which is true.
                double PENSIONARSAR = FormatString.StringToDouble(indata.PENSIONARSAR) - 1;

                return FormatString.StringToDouble(born) <= PENSIONARSAR;
            }

            return false;
        }

        /// <summary>
        /// Om personen är högst 25 år vid beskattningsårets utgång.
        /// </summary>
        public bool IsUngdom()
        {
            // Over a hundred years old is never youth, the opposite default from the pensioner
            // checks.
            if (WinSkattForm.OverHundredYearsOld(indata.pNr))
                return false;

            if (indata.pNr.Length > 2)
            {
                string born;
                if (WinSkattMain.Instance.AnyForm.BornAfter2000(indata.pNr))
                    born = "20" + indata.pNr.Substring(0, 2);
                else
                    born = "19" + indata.pNr.Substring(0, 2);

                double myBirthYear = FormatString.StringToDouble(born);
                // Youth means a birth year in or after BESKATTNINGSAR minus 25. With
                // BESKATTNINGSAR 2020, 1995 gives 1995 >= 1995 (true) and 1994 gives false.
                // EgenAvgifterNedSattning uses this to keep the old-age fee out of the
                // support-area reduction.
                double beskattningsAr = FormatString.StringToDouble(indata.BESKATTNINGSAR) - 25;
                return myBirthYear >= beskattningsAr;
            }

            // A short pNr gives false.
            return false;
        }

        /// <summary>
        /// Ackumulerad ink
        /// </summary>
        public void AckInk()
        {
            // Decides whether spreading accumulated income over several years lowers the state
            // income tax. It reads utdata.SkattepliktigInkomst and utdata.statligInkomstSkatt from
            // earlier Compute steps and leaves ackInkAnvands and sSkattMedAckInk for BastaRegel.
            double underlag = 0;
            double maxAckInk = 0;
            double pro = 0;
            double antalFordelningsAr;

            // This local count is ten times the distribution years net of future years, divided by
            // at least ten and then passed through RoundDown. With fordelningsAr 5 and
            // framtidaFordelningsAr 0 it is 10*5/10 = 5; with 8 and 4 it is 10*4/12 = 3.33, so 3.
            // It only selects the break-point adjustment further down.
            antalFordelningsAr = CTMath.RoundDown(10 * (indata.fordelningsAr - indata.framtidaFordelningsAr) / CTMath.MaxValue(10, indata.fordelningsAr + indata.framtidaFordelningsAr));
            // The stored count is the total years capped at ten. A zero here turns the relief off
            // below and also protects the two divisions by this count.
            utdata.antalFordelningsAr = CTMath.RoundDown(CTMath.MinValue(10, indata.fordelningsAr + indata.framtidaFordelningsAr));
            // Only as much as the taxable income can be spread: 300000 taxable with 400000 to
            // spread gives 300000.
            utdata.totalInkomstAttFordela = CTMath.MinValue(utdata.SkattepliktigInkomst, indata.inkomstAttFordela);

            // This guards the division. When inkomstAttFordela is zero or less,
            // viktadInkomstAttFordela keeps whatever value it already held.
            if (indata.inkomstAttFordela > 0)
            {
                pro = utdata.totalInkomstAttFordela / indata.inkomstAttFordela;
                // pro times inkomstAttFordela gives back totalInkomstAttFordela, the spreadable
                // amount after the cap.
                utdata.viktadInkomstAttFordela = pro * indata.inkomstAttFordela;
            }

            // Relief is off when there are no distribution years, when the spread income is under
            // 50000, or when taxable income is under BRYTPUNKT plus 50000. In those cases the
            // other outputs of this method keep their earlier values.
            if (utdata.antalFordelningsAr == 0 || indata.inkomstAttFordela < 50000 || utdata.SkattepliktigInkomst < indata.BRYTPUNKT + 50000)
            {
                utdata.ackInkAnvands = false;
            }
            else
            {
                // This is the tax on the income that is not spread. It goes through StatligSkatt
                // into a separate field, which leaves statligInkomstSkatt intact for the
                // comparison below, though statligSkatt20Skatt and statligSkatt25Skatt are
                // overwritten.
                utdata.genomsnittligInkomst = CTMath.RoundDown(100, utdata.SkattepliktigInkomst - utdata.totalInkomstAttFordela);
                StatligSkatt(utdata.genomsnittligInkomst, ref utdata.skattPaInkomstUtanAckInk);

                // The earlier years' accumulated incomes (count minus one, floored at zero) are
                // added and averaged over the distribution years. This gives the yearly base on
                // which each year's share of the spread income is stacked.
                utdata.genomsnittligInkomst += BeskattingsbarAckInkomst(CTMath.PosValue(utdata.antalFordelningsAr - 1));
                utdata.genomsnittligInkomst = CTMath.RoundDown(100, utdata.genomsnittligInkomst / utdata.antalFordelningsAr); //inkomsten för de kommande fordelningsåren

                // The averaged base is raised by the difference between the current break point
                // and an earlier year's break point, chosen by the local count. A count of 3 or 4
                // uses one year back, 5 or 6 two, 7 or 8 three, and 9 or 10 four. Other counts add
                // nothing.
                if (antalFordelningsAr == 3 || antalFordelningsAr == 4)
                    utdata.genomsnittligInkomst = CTMath.RoundDown(100, utdata.genomsnittligInkomst + indata.BRYTPUNKT - indata.BRYTPUNKT_TAX_AR_MINUS_1);
                else if (antalFordelningsAr == 5 || antalFordelningsAr == 6)
                    utdata.genomsnittligInkomst = CTMath.RoundDown(100, utdata.genomsnittligInkomst + indata.BRYTPUNKT - indata.BRYTPUNKT_TAX_AR_MINUS_2);
                else if (antalFordelningsAr == 7 || antalFordelningsAr == 8)
                    utdata.genomsnittligInkomst = CTMath.RoundDown(100, utdata.genomsnittligInkomst + indata.BRYTPUNKT - indata.BRYTPUNKT_TAX_AR_MINUS_3);
                else if (antalFordelningsAr == 9 || antalFordelningsAr == 10)
                    utdata.genomsnittligInkomst = CTMath.RoundDown(100, utdata.genomsnittligInkomst + indata.BRYTPUNKT - indata.BRYTPUNKT_TAX_AR_MINUS_4);

                // Each year's share of the spread income. For example, a viktad amount of 200000
                // over 5 years gives 40000 a year.
                maxAckInk = utdata.viktadInkomstAttFordela / utdata.antalFordelningsAr;
                // The yearly tax is INKOMST_PROCENT on what base plus share exceeds BRYTPUNKT,
                // plus 0.05 on the part of the share above BRYTPUNKT_HIGH. With base 480000, share
                // 40000, BRYTPUNKT 500000 and BRYTPUNKT_HIGH 510000, the first part applies to
                // 20000. The second underlag is 40000 − 30000 = 10000.
                utdata.skattPerArPaAckInk = indata.INKOMST_PROCENT * CTMath.RoundDown(100, CTMath.PosValue(utdata.genomsnittligInkomst + maxAckInk - indata.BRYTPUNKT));

                underlag = maxAckInk - CTMath.PosValue(indata.BRYTPUNKT_HIGH - utdata.genomsnittligInkomst);
                utdata.skattPerArPaAckInk += 0.05 * CTMath.RoundDown(100, CTMath.PosValue(underlag));
                // The yearly tax is multiplied back over the distribution years to give the total
                // tax on the spread part.
                utdata.skattPaAckInk = utdata.skattPerArPaAckInk * utdata.antalFordelningsAr;

                utdata.beSkattningsbarInkomstEjAttFordela = utdata.SkattepliktigInkomst - utdata.totalInkomstAttFordela;

                utdata.totalStatligSkattPaInkomst = utdata.skattPaInkomstUtanAckInk + utdata.skattPaAckInk;
                // Relief is used only when the non-spread tax plus the spread tax is strictly
                // below the ordinary state tax, and the saving is their difference. Equal totals
                // leave relief off.
                if ((utdata.skattPaInkomstUtanAckInk + utdata.skattPaAckInk) < utdata.statligInkomstSkatt)
                {
                    utdata.skatteMinskningMedAckInk = utdata.statligInkomstSkatt - utdata.skattPaInkomstUtanAckInk - utdata.skattPaAckInk;
                    utdata.sSkattMedAckInk = utdata.skattPaInkomstUtanAckInk + utdata.skattPaAckInk;
                    utdata.ackInkAnvands = true;
                }
                else
                    utdata.ackInkAnvands = false;
            }
        }


        /// <summary>
        /// Avdrag utländska nyckelpersoner 25 procent får dras av från grundlönen
        /// </summary>
        public void AvdragNyckelperson()
        {
            // For a key person a quarter of inkomstTjanst is the deduction. In both branches the
            // base written for TaxeradInkomst and KommunalSkatt is 75 percent of inkomstTjanst, so
            // this must run before those two. For example, 400000 gives a deduction of 100000 and
            // a base of 300000.
            if (indata.utlandskNyckelperson)
            {
                utdata.avdragNyckelperson = indata.inkomstTjanst * 0.25;
                indata.underlagNyckelPerson = indata.inkomstTjanst * 0.75;
            }
            else
            {
                // Without the flag there is no deduction. The 75 percent base is still written,
                // but it is read only when utlandskNyckelperson is true.
                utdata.avdragNyckelperson = 0;
                indata.underlagNyckelPerson = indata.inkomstTjanst * 0.75;
            }
        }

        /// <summary>
        /// Reglerar skattelättnaden ackinkomst och begränsningsregeln när båda ska användas.
        /// </summary>
        public void BastaRegel()
        {
            // Chooses between accumulated-income relief from AckInk and the limit rule, whose
            // results it reads from utdata. When both apply, the path with the lower total wins
            // and the other flag is cleared, so at most one of them stays set after this method.
            if (utdata.ackInkAnvands && utdata.begransningsRegelnAnvands)
            {
                // The relief path's state tax plus capital and municipal tax is compared with
                // summaSkattEfterNedS. For example, 40000 + 5000 + 100000 = 145000 against 140000
                // chooses the limit rule, while against 150000 it keeps relief. Equal totals also
                // keep relief.
                if (utdata.sSkattMedAckInk + utdata.StatligSkattKap + utdata.KommunalSkatt > utdata.summaSkattEfterNedS)
                {
                    utdata.ackInkAnvands = false;
                    utdata.statligInkomstSkatt = utdata.statligSkattEfterNedS;
                    utdata.StatligSkattKap = utdata.kapSkattEfterNedS;
                }
                else
                {
                    utdata.begransningsRegelnAnvands = false;
                    utdata.statligInkomstSkatt = utdata.sSkattMedAckInk;
                }
            }
            else if (utdata.ackInkAnvands)
            {
                // With only relief, the state tax becomes the relieved figure and the capital tax
                // is unchanged.
                utdata.statligInkomstSkatt = utdata.sSkattMedAckInk;
            }
            else if (utdata.begransningsRegelnAnvands)
            {
                // With only the limit rule, both state and capital tax take the reduced values.
                // With neither flag set, nothing changes.
                utdata.statligInkomstSkatt = utdata.statligSkattEfterNedS;
                utdata.StatligSkattKap = utdata.kapSkattEfterNedS;
            }
        }

        /// <summary>
        /// Begränsningsregeln innebär att den skatt som ska betalas för ett beskattningsår inte ska uppgå till mer än 60 procent av skattepliktiga intäkt. 
        /// </summary>
        public void Begransningsregel()
        {
            // Applies the 60 percent limit. The summed tax of the person, the cohabitant fields
            // and the six numbered sets of fields is compared with 60 percent of their positive
            // income. Any excess is taken first from capital tax and then from state income tax.
            // It reads statligInkomstSkatt and StatligSkattKap, so it belongs after those are
            // computed, and BastaRegel consumes its outputs.
            double myMax = 0;
            double mySumSkatt = 0;
            double myStatligSkatt = 0; 
            double myKomSkatt = 0;
            double myKapitalSkatt = 0;
            double skattepliktigInkomst = 0;
            double skattepliktigInkomstKapital = 0;
            double count = 0;

            if (indata.kommunalSkatt1 > 0)
                count++;
            if (indata.kommunalSkatt2 > 0)
                count++;
            if (indata.kommunalSkatt3 > 0)
                count++;
            if (indata.kommunalSkatt4 > 0)
                count++;
            if (indata.kommunalSkatt5 > 0)
                count++;
            if (indata.kommunalSkatt6 > 0)
                count++;

            myKomSkatt = indata.kommunalSkatt1 + indata.kommunalSkatt2 + indata.kommunalSkatt3 + indata.kommunalSkatt4 + indata.kommunalSkatt5 + indata.kommunalSkatt6;
            myStatligSkatt = indata.statligInkomstSkatt1 + indata.statligInkomstSkatt2 + indata.statligInkomstSkatt3 + indata.statligInkomstSkatt4 + indata.statligInkomstSkatt5 + indata.statligInkomstSkatt6;
            myKapitalSkatt = indata.statligSkattKap1 + indata.statligSkattKap2 + indata.statligSkattKap3 + indata.statligSkattKap4 + indata.statligSkattKap5 + indata.statligSkattKap6;
            skattepliktigInkomst = indata.skattepliktigInkomst1 + indata.skattepliktigInkomst2 + indata.skattepliktigInkomst3 + indata.skattepliktigInkomst4 + indata.skattepliktigInkomst5 + indata.skattepliktigInkomst6;
            // Negative capital income in each numbered set counts as zero, each set separately, so
            // one deficit does not offset another set's income.
            skattepliktigInkomstKapital = CTMath.PosValue(indata.inkomstKap1) + CTMath.PosValue(indata.inkomstKap2) + CTMath.PosValue(indata.inkomstKap3) + CTMath.PosValue(indata.inkomstKap4) + CTMath.PosValue(indata.inkomstKap5) + CTMath.PosValue(indata.inkomstKap6);

            utdata.begransningsRegelnAnvands = false;
            utdata.summaSkattForeNedS = indata.kommunalInkomstSkatt + indata.samboKommunalSkatt + myKomSkatt + utdata.statligInkomstSkatt + indata.samboStatligInkomstSkatt + myStatligSkatt + utdata.StatligSkattKap + indata.samboStatligSkattKap + myKapitalSkatt + utdata.expansionsmedelsSkatt;
            // The limit base is 0.6 times the positive total of earned and capital incomes. For
            // example, a total of 200000 gives a sparrBelopp of 120000.
            utdata.sparrBelopp = 0.6 * (CTMath.PosValue(utdata.SkattepliktigInkomst + indata.samboSkattepliktigInkomst + skattepliktigInkomst + CTMath.PosValue(utdata.InkomstKap) + CTMath.PosValue(indata.samboInkomstKap) + skattepliktigInkomstKapital));
            // The values before reduction are kept so the size of the reduction can be computed
            // further down.
            utdata.statligSkattForeNedS = utdata.statligInkomstSkatt;
            utdata.kapSkattForeNedS = utdata.StatligSkattKap;

            // choice 1 skips the rule, and it applies only when the tax sum strictly exceeds the
            // limit. Otherwise every output of the rule is zeroed in the else branch.
            if(choice != 1 && utdata.summaSkattForeNedS > utdata.sparrBelopp)
            {
                // The rule also needs at least one month in Sweden; without that, all its outputs
                // are zeroed.
                if (indata.manaderISverige > 0)
                {
                    // A multiplier of 1 leaves the excess unchanged.
                    mySumSkatt = 1;

                    utdata.maxStatligNedS = utdata.statligInkomstSkatt;
                    utdata.maxKapitalNedS = utdata.StatligSkattKap;
                    utdata.summaMaxNedS = utdata.maxStatligNedS + utdata.maxKapitalNedS;
                    // For example, a summaSkattForeNedS of 130000 against a sparrBelopp of 120000
                    // gives an excess of 10000.
                    myMax = CTMath.PosValue((utdata.summaSkattForeNedS - utdata.sparrBelopp) * mySumSkatt);

                    // Capital tax absorbs the excess first. With capital tax 4000, faktiskKapNedS
                    // is 4000 and 6000 is left for state tax, limited to the state tax itself. An
                    // excess larger than both taxes is not applied further.
                    utdata.faktiskKapNedS = CTMath.MinValue(utdata.StatligSkattKap, myMax);
                    myMax = CTMath.PosValue(myMax - utdata.faktiskKapNedS);
                    utdata.faktiskStatligNedS = (CTMath.MinValue(utdata.statligInkomstSkatt, myMax));
                    utdata.summaFaktiskNedS = utdata.faktiskStatligNedS + utdata.faktiskKapNedS;

                    utdata.statligSkattEfterNedS = CTMath.PosValue(utdata.statligInkomstSkatt - CTMath.RoundDown(1, utdata.faktiskStatligNedS));
                    utdata.kapSkattEfterNedS = CTMath.PosValue(utdata.StatligSkattKap - CTMath.RoundDown(1, utdata.faktiskKapNedS));
                    // Only state, capital and the person's municipal tax enter this total.
                    // BastaRegel compares it with the relief path.
                    utdata.summaSkattEfterNedS = utdata.statligSkattEfterNedS + utdata.kapSkattEfterNedS + indata.kommunalInkomstSkatt;

                    // The reduction achieved is the drop in state plus capital tax, for example
                    // 4000 + 6000 = 10000 in the case above.
                    utdata.miskningSkattBegrRegel = utdata.statligSkattForeNedS + utdata.kapSkattForeNedS - utdata.statligSkattEfterNedS - utdata.kapSkattEfterNedS;
                    utdata.begransningsRegelnAnvands = true;
                }
                else
                {
                    // Cleared so that BastaRegel and the output do not carry figures from an
                    // earlier run.
                    utdata.maxStatligNedS = 0;
                    utdata.maxKapitalNedS = 0;
                    utdata.summaMaxNedS = 0;

                    utdata.faktiskKapNedS = 0;
                    utdata.faktiskStatligNedS = 0;
                    utdata.summaFaktiskNedS = 0;

                    utdata.statligSkattEfterNedS = 0;
                    utdata.kapSkattEfterNedS = 0;
                    utdata.summaSkattEfterNedS = 0;

                    utdata.miskningSkattBegrRegel = 0;
                }
            }
            else
            {
                utdata.maxStatligNedS = 0;
                utdata.maxKapitalNedS = 0;
                utdata.summaMaxNedS = 0;

                utdata.faktiskKapNedS = 0;
                utdata.faktiskStatligNedS = 0;
                utdata.summaFaktiskNedS = 0;

                utdata.statligSkattEfterNedS = 0;
                utdata.kapSkattEfterNedS = 0;
                utdata.summaSkattEfterNedS = 0;

                utdata.miskningSkattBegrRegel = 0;
            }
        }

        /// <summary>
        /// Avgift på expansionsmedel
        /// </summary>
        public virtual void ExpansionsmedelsSkatt()
        {
            // The net increase minus decrease is multiplied by the rate. A net decrease gives a
            // negative amount, which is then added as it is in Skatter and in the limit-rule tax
            // sum.
            utdata.expansionsmedelsSkatt = CTMath.RoundDown(indata.EXPANSIONSMEDEL_PROCENT * (indata.okningExpansionsmedel - indata.minskningExpansionsmedel));
        }

        /// <summary>
        /// Räknas skatt för GD, kyrkoavgiftn är 0
        /// </summary>
        public void Gd()
        {
            // GD is recognised only when both kommun and forsamling equal "GD" exactly, since the
            // comparison is case-sensitive. GrundAvdrag, KommunalSkatt, PensionsAvgift and
            // Skattereduktion branch on this flag, so it runs first in Compute.
            indata.Gd = indata.kommun == "GD" && indata.forsamling == "GD";

            if (indata.Gd)
            {
                // These are the rates KommunalSkatt uses for GD: municipal 25 percent, parish and
                // burial zero. When the person is not GD, the existing rates are kept.
                indata.kommunalSkatteSats = 25;
                indata.forsamlingsSkatteSats = 0;
                indata.begravningsSkatteSats = 0;
            }
        }

        
        /// <summary>
        /// Capital income after the investor deduction feeds StatligSkattKap,
        /// CalcFastighetReduction and Skattereduktion. Unless the transfer is manual, SumKapital
        /// takes out positive interest and adds negative interest. Skattereduktion adds them back,
        /// which recovers beskattningsbarInkomstKap.
        /// </summary>
        public void InkomstKap()
        {
            utdata.InkomstKap = indata.beskattningsbarInkomstKap - indata.investerarAvdrag;
            if(!indata.manuelTransfer)
                utdata.SumKapital = indata.beskattningsbarInkomstKap - indata.PositivRanta + indata.NegativRanta;
        }

        /// <summary>
        /// Computes the interest on the final tax balance into indata.kiRantaBeraknad as a
        /// magnitude, and sets utdata.kiRantaIsIntakt when it is a credit to the person. It needs
        /// slutligSkatt and preliminarSkatt from Skatter and PreliminarSkatt, and
        /// OverskottsRantaEllerKvarSkatteAvgift applies the sign afterwards. Each interest term is
        /// amount × rate / 100 × days / 365.
        /// </summary>
        public virtual void KIRanta()
        {
            // Cleared first so that a credit flag from an earlier run cannot carry into a charge
            // result.
            utdata.kiRantaIsIntakt = false;  //reset

            string xBasDatum;
            // The period string selects the default dates. Any value other than P1, P2 and P3
            // falls into the last branch.
            string rLetter = WinSkattMain.GetPeriod("", "", false);

            if (!nextYear)
            {
                // Defaults go only into empty fields and stay in indata, so later runs keep them.
                // The payment date is filled only together with the decision date, so a typed
                // decision date with an empty payment date leaves the payment date empty.
                if (indata.kiRantaBeslutsDatum.Length == 0)
                {
                    if (rLetter == "P1")
                    {
                        indata.kiRantaBeslutsDatum = "20180418";
                        indata.kiRantaBetalningDatum = "20180712";
                    }
                    else if (rLetter == "P2")
                    {
                        indata.kiRantaBeslutsDatum = "20180615";
                        indata.kiRantaBetalningDatum = "20180912";
                    }
                    else if (rLetter == "P3")
                    {
                        indata.kiRantaBeslutsDatum = "20180815";
                        indata.kiRantaBetalningDatum = "20181113";
                    }
                    else
                    {
                        indata.kiRantaBeslutsDatum = "20180911";
                        indata.kiRantaBetalningDatum = "20181212";
                    }
                }
                if (indata.kiRantaBasRantaDatum.Length == 0)
                {
                    if (rLetter == "P1")
                    {
                        indata.kiRantaBasRantaDatum = "20170613";
                    }
                    else if (rLetter == "P2")
                    {
                        indata.kiRantaBasRantaDatum = "20170814";
                    }
                    else if (rLetter == "P3")
                    {
                        indata.kiRantaBasRantaDatum = "20171012";
                    }
                    else
                    {
                        indata.kiRantaBasRantaDatum = "20180213";
                    }
                }
                if (indata.kiRantaKomplDatum2.Length == 0)
                {
                    if (rLetter == "P1")
                    {
                        indata.kiRantaKomplDatum2 = "20170905";
                    }
                    else if (rLetter == "P2")
                    {
                        indata.kiRantaKomplDatum2 = "20171103";
                    }
                    else if (rLetter == "P3")
                    {
                        indata.kiRantaKomplDatum2 = "20180103";
                    }
                    else
                    {
                        indata.kiRantaKomplDatum2 = "20180502";
                    }
                }

                // Dashes are stripped so the date compares as a number. A base date earlier than
                // the floor is replaced by the floor.
                xBasDatum = indata.kiRantaBasRantaDatum.Replace("-", "");
                if (FormatString.StringToDouble(xBasDatum) < FormatString.StringToDouble("20170613"))
                    xBasDatum = "20170613";
            }
            else
            {
                if (indata.kiRantaBeslutsDatum.Length == 0)
                {
                    if (rLetter == "P1")
                    {
                        indata.kiRantaBeslutsDatum = "20190418";
                        indata.kiRantaBetalningDatum = "20190712";
                    }
                    else if (rLetter == "P2")
                    {
                        indata.kiRantaBeslutsDatum = "20190615";
                        indata.kiRantaBetalningDatum = "20190912";
                    }
                    else if (rLetter == "P3")
                    {
                        indata.kiRantaBeslutsDatum = "20190815";
                        indata.kiRantaBetalningDatum = "20191113";
                    }
                    else
                    {
                        indata.kiRantaBeslutsDatum = "20191215";
                        indata.kiRantaBetalningDatum = "20200313";
                    }
                }
                if (indata.kiRantaBasRantaDatum.Length == 0)
                {
                    if (rLetter == "P1")
                    {
                        indata.kiRantaBasRantaDatum = "20180613";
                    }
                    else if (rLetter == "P2")
                    {
                        indata.kiRantaBasRantaDatum = "20180814";
                    }
                    else if (rLetter == "P3")
                    {
                        indata.kiRantaBasRantaDatum = "20181012";
                    }
                    else
                    {
                        indata.kiRantaBasRantaDatum = "20190213";
                    }
                }
                if (indata.kiRantaKomplDatum2.Length == 0)
                {
                    if (rLetter == "P1")
                    {
                        indata.kiRantaKomplDatum2 = "20180905";
                    }
                    else if (rLetter == "P2")
                    {
                        indata.kiRantaKomplDatum2 = "20181103";
                    }
                    else if (rLetter == "P3")
                    {
                        indata.kiRantaKomplDatum2 = "20190103";
                    }
                    else
                    {
                        indata.kiRantaKomplDatum2 = "20190502";
                    }
                }

                xBasDatum = indata.kiRantaBasRantaDatum.Replace("-", "");
                if (FormatString.StringToDouble(xBasDatum) < FormatString.StringToDouble("20180613"))
                    xBasDatum = "20180613";

            }

            // A base rate of zero is replaced by 1.25, and both rates are then floored at 1.25, so
            // neither can fall below it.
            if (indata.kiRantaBasRanta == 0)
                indata.kiRantaBasRanta = 1.25;

            string myBasRantaDatum = indata.kiRantaBasRantaDatumAndrat.Replace("-", "");
            string betalningsDatum = indata.kiRantaBetalningDatum.Replace("-", "");

            double kiRantaBasRanta = CTMath.MaxValue(indata.kiRantaBasRanta, 1.25);
            double kiRantaBasRantaAndrat = CTMath.MaxValue(indata.kiRantaBasRantaAndrat, 1.25);

            // This is the factor for credit interest: 0.45, or 0.0 when both rates sit at the 1.25
            // floor, which makes every credit term zero.
            double myFactor = 0.45;
            if (kiRantaBasRanta == 1.25 && kiRantaBasRantaAndrat == 1.25)
                myFactor = 0.0;

            // z is final tax less preliminary tax, less the positive early payment and the
            // positive account balance, plus the HUS credit; a positive z means tax is still owed.
            // OverskottEllerKvarSkatt also removes the later payment, so it can be negative while
            // z is positive.
            double z = utdata.slutligSkatt - utdata.preliminarSkatt - CTMath.PosValue(indata.betaltSenastFeb10) - CTMath.PosValue(indata.saldoPaSkattekonto) + indata.tillgodofordRedHUS;
            double OverskottEllerKvarSkatt = z - indata.betaltSenastMaj03;

            // There are three cases: z above 30000, z above 0 up to 30000, and z of zero or less.
            if (z > 0)
            {
                if (z > 30000)
                {
                    // A changed-rate date splits the periods. Without one, the single-rate path
                    // further down is used.
                    if (myBasRantaDatum.Length > 0)
                    {
                        double days1 = 0;
                        double days2 = 0;
                        double days3 = 0;
                        double myKiRanta1 = 0;
                        double myKiRanta2 = 0;

                        double myKiRanta = 0;

                        // When the rate changed before the supplement date, the first part on z
                        // minus 30000 uses two rates over two spans. For example, z 40000 at rate
                        // 1.25 for 73 days gives 10000 × 1.25 / 100 × 73 / 365 = 25.
                        if (FormatString.StringToDouble(myBasRantaDatum) < FormatString.StringToDouble(indata.kiRantaKomplDatum2))
                        {
                            days1 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(xBasDatum), Date.XDate2dDate(myBasRantaDatum)));
                            days2 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(myBasRantaDatum), Date.XDate2dDate(indata.kiRantaKomplDatum2)));
                            days3 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(indata.kiRantaKomplDatum2), Date.XDate2dDate(betalningsDatum)));

                            myKiRanta1 = CTMath.PosValue(z - 30000) * kiRantaBasRanta / 100 * days1 / 365 + CTMath.PosValue(z - 30000) * kiRantaBasRantaAndrat / 100 * days2 / 365;

                            // Still owed after the later payment: that remainder is charged at the
                            // changed rate up to the payment date and added to the first part.
                            if (OverskottEllerKvarSkatt > 0) //skall andra
                            {
                                myKiRanta2 = CTMath.PosValue(OverskottEllerKvarSkatt) * kiRantaBasRantaAndrat / 100 * days3 / 365;
                                myKiRanta = myKiRanta1 + myKiRanta2;
                            }
                            else   //skall ha
                            {
                                // Overpaid after the later payment: the credit runs from the
                                // supplement date to the first payback date after the decision
                                // date, at the base rate times the factor, and is netted against
                                // the charge. The larger of the two sets the direction, so the
                                // result is non-negative. With an empty decision date it stays
                                // zero.
                                string betalningsdatumNovember = indata.kiRantaBeslutsDatum;
                                if (betalningsdatumNovember.Length > 0)
                                {
                                    long year = FormatString.StringToLong(Date.ConvertDateToYear(betalningsdatumNovember));
                                    long month = FormatString.StringToLong(Date.ConvertDateToMonth(betalningsdatumNovember));
                                    long day = FormatString.StringToLong(Date.ConvertDateToDay(betalningsdatumNovember));
                                    betalningsdatumNovember = GetFirstPayBackDate(year, month, day);

                                    OverskottEllerKvarSkatt = CTMath.AbsValue(OverskottEllerKvarSkatt);
                                    double days4 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(indata.kiRantaKomplDatum2), Date.XDate2dDate(betalningsdatumNovember)));

                                    myKiRanta2 = OverskottEllerKvarSkatt * kiRantaBasRanta * myFactor / 100 * days4 / 365;

                                    if (myKiRanta2 > myKiRanta1)
                                    {
                                        utdata.kiRantaIsIntakt = true;
                                        myKiRanta = myKiRanta2 - myKiRanta1;
                                    }
                                    else
                                        myKiRanta = myKiRanta1 - myKiRanta2;
                                }
                            }
                        }
                        else
                        {
                            // When the rate changed on or after the supplement date, the first
                            // part runs at the base rate only, and the changed rate applies from
                            // myBasRantaDatum to the payment date.
                            days1 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(xBasDatum), Date.XDate2dDate(indata.kiRantaKomplDatum2)));
                            days2 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(indata.kiRantaKomplDatum2), Date.XDate2dDate(myBasRantaDatum)));
                            days3 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(myBasRantaDatum), Date.XDate2dDate(betalningsDatum)));

                            myKiRanta1 = CTMath.PosValue(z - 30000) * kiRantaBasRanta / 100 * days1 / 365;

                            if (OverskottEllerKvarSkatt > 0) //skall andra
                            {
                                myKiRanta2 = CTMath.PosValue(OverskottEllerKvarSkatt) * kiRantaBasRanta / 100 * days2 / 365 + CTMath.PosValue(OverskottEllerKvarSkatt) * kiRantaBasRantaAndrat / 100 * days3 / 365;
                                myKiRanta = myKiRanta1 + myKiRanta2;
                            }
                            else   //skall ha
                            {
                                string betalningsdatumNovember = indata.kiRantaBeslutsDatum;
                                if (betalningsdatumNovember.Length > 0)
                                {
                                    long year = FormatString.StringToLong(Date.ConvertDateToYear(betalningsdatumNovember));
                                    long month = FormatString.StringToLong(Date.ConvertDateToMonth(betalningsdatumNovember));
                                    long day = FormatString.StringToLong(Date.ConvertDateToDay(betalningsdatumNovember));
                                    betalningsdatumNovember = GetFirstPayBackDate(year, month, day);

                                    OverskottEllerKvarSkatt = CTMath.AbsValue(OverskottEllerKvarSkatt);
                                    // days1 and days2 are reused here for the two credit spans,
                                    // which are split at the rate-change date.
                                    days1 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(indata.kiRantaKomplDatum2), Date.XDate2dDate(myBasRantaDatum)));
                                    days2 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(myBasRantaDatum), Date.XDate2dDate(betalningsdatumNovember)));

                                    // From here OverskottEllerKvarSkatt holds the credit interest
                                    // amount, not the balance.
                                    OverskottEllerKvarSkatt = OverskottEllerKvarSkatt * kiRantaBasRanta * myFactor / 100 * days1 / 365 + OverskottEllerKvarSkatt * kiRantaBasRantaAndrat * myFactor / 100 * days2 / 365;

                                    if (OverskottEllerKvarSkatt > myKiRanta1)
                                    {
                                        utdata.kiRantaIsIntakt = true;
                                        myKiRanta = OverskottEllerKvarSkatt - myKiRanta1;
                                    }
                                    else
                                        myKiRanta = myKiRanta1 - OverskottEllerKvarSkatt;

                                }
                            }
                        }

                        indata.kiRantaBeraknad = myKiRanta;
                    }
                    else if (myBasRantaDatum.Length == 0)
                    {
                        double myKiRanta = 0;
                        double myKiRanta1 = 0;
                        double myKiRanta2 = 0;
                        double days1 = 0;
                        double days2 = 0;

                        // Without a rate-change date, both the charge on z minus 30000 and the
                        // charge on the remainder use the base rate, split at the supplement date.
                        days1 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(xBasDatum), Date.XDate2dDate(indata.kiRantaKomplDatum2)));
                        days2 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(indata.kiRantaKomplDatum2), Date.XDate2dDate(betalningsDatum)));
                        myKiRanta1 = CTMath.PosValue(z - 30000) * kiRantaBasRanta / 100 * days1 / 365;

                        if (OverskottEllerKvarSkatt > 0)
                        {
                            myKiRanta2 = CTMath.PosValue(OverskottEllerKvarSkatt) * kiRantaBasRanta / 100 * days2 / 365;
                            myKiRanta = myKiRanta1 + myKiRanta2;
                        }
                        else
                        {
                            string betalningsdatumNovember = indata.kiRantaBeslutsDatum;
                            if (betalningsdatumNovember.Length > 0)
                            {
                                long year = FormatString.StringToLong(Date.ConvertDateToYear(betalningsdatumNovember));
                                long month = FormatString.StringToLong(Date.ConvertDateToMonth(betalningsdatumNovember));
                                long day = FormatString.StringToLong(Date.ConvertDateToDay(betalningsdatumNovember));
                                betalningsdatumNovember = GetFirstPayBackDate(year, month, day);

                                OverskottEllerKvarSkatt = CTMath.AbsValue(OverskottEllerKvarSkatt);
                                days1 = 0;
                                days2 = 0;

                                if (myBasRantaDatum.Length > 0)
                                {
                                    days1 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(indata.kiRantaKomplDatum2), Date.XDate2dDate(myBasRantaDatum)));
                                    days2 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(myBasRantaDatum), Date.XDate2dDate(betalningsdatumNovember)));

                                    myKiRanta2 = OverskottEllerKvarSkatt * kiRantaBasRanta * myFactor / 100 * days1 / 365 + OverskottEllerKvarSkatt * kiRantaBasRantaAndrat * myFactor / 100 * days2 / 365;
                                }
                                else
                                {
                                    // The credit runs at the base rate times the factor from the
                                    // supplement date to the payback date.
                                    days1 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(indata.kiRantaKomplDatum2), Date.XDate2dDate(betalningsdatumNovember)));
                                    myKiRanta2 = OverskottEllerKvarSkatt * kiRantaBasRanta * myFactor / 100 * days1 / 365;
                                }

                                if (myKiRanta2 > myKiRanta1)
                                {
                                    utdata.kiRantaIsIntakt = true;
                                    myKiRanta = myKiRanta2 - myKiRanta1;
                                }
                                else
                                    myKiRanta = myKiRanta1 - myKiRanta2;
                            }
                        }

                        indata.kiRantaBeraknad = myKiRanta;
                    }
                }
                else
                {
                    // When z is up to 30000, z itself bears no charge and only the balance after
                    // the later payment bears interest. Here days1 is a rate multiplier, not a day
                    // count: 1 for a charge and myFactor for a credit.
                    double days1 = 0;
                    string betalningsdatumNovember = "";
                    string myBetDatum = indata.kiRantaBeslutsDatum.Replace("-", "");

                    if (myBetDatum.Length > 0)
                    {
                        long year = FormatString.StringToLong(Date.ConvertDateToYear(myBetDatum));
                        long month = FormatString.StringToLong(Date.ConvertDateToMonth(myBetDatum));
                        long day = FormatString.StringToLong(Date.ConvertDateToDay(myBetDatum));
                        myBetDatum = GetFirstPayBackDate(year, month, day);
                    }

                    // A zero balance takes the charge side, ending at the payment date. A negative
                    // balance becomes a credit ending at the payback date.
                    if (OverskottEllerKvarSkatt >= 0)
                    {
                        days1 = 1;
                        betalningsdatumNovember = betalningsDatum;
                    }
                    else
                    {
                        OverskottEllerKvarSkatt = CTMath.AbsValue(OverskottEllerKvarSkatt);
                        days1 = myFactor;
                        betalningsdatumNovember = myBetDatum;
                        utdata.kiRantaIsIntakt = true;
                    }

                    // A changed rate on or after the supplement date splits the span at that date.
                    // If it falls after the payment date, the first span runs to the end date
                    // instead, and days3 is floored at zero by PosValue.
                    if (myBasRantaDatum.Length > 0 && FormatString.StringToDouble(myBasRantaDatum) >= FormatString.StringToDouble(indata.kiRantaKomplDatum2))
                    {
                        double days2 = 0;

                        if (FormatString.StringToDouble(myBasRantaDatum) > FormatString.StringToDouble(betalningsDatum))
                            days2 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(indata.kiRantaKomplDatum2), Date.XDate2dDate(betalningsdatumNovember)));
                        else
                            days2 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(indata.kiRantaKomplDatum2), Date.XDate2dDate(myBasRantaDatum)));

                        double days3 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(myBasRantaDatum), Date.XDate2dDate(betalningsdatumNovember)));

                        double myKiRanta = OverskottEllerKvarSkatt * kiRantaBasRanta * days1 / 100 * days2 / 365 + OverskottEllerKvarSkatt * kiRantaBasRantaAndrat * days1 / 100 * days3 / 365;

                        indata.kiRantaBeraknad = myKiRanta;
                    }
                    else
                    {
                        double days2 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(indata.kiRantaKomplDatum2), Date.XDate2dDate(betalningsdatumNovember)));

                        double myKiRanta = OverskottEllerKvarSkatt * kiRantaBasRanta * days1 / 100 * days2 / 365;

                        indata.kiRantaBeraknad = myKiRanta;
                    }
                }
            }
            else
            {
                // z of zero or less means overpaid, so the result is always a credit, with every
                // term scaled by myFactor.
                utdata.kiRantaIsIntakt = true;
                string betalningsdatumNovember = indata.kiRantaBeslutsDatum.Replace("-", "");

                if (betalningsdatumNovember.Length > 0)
                {
                    long year = FormatString.StringToLong(Date.ConvertDateToYear(betalningsdatumNovember));
                    long month = FormatString.StringToLong(Date.ConvertDateToMonth(betalningsdatumNovember));
                    long day = FormatString.StringToLong(Date.ConvertDateToDay(betalningsdatumNovember));
                    betalningsdatumNovember = GetFirstPayBackDate(year, month, day);
                }

                // Both amounts become magnitudes. z bears interest up to the supplement date, and
                // the balance after the later payment bears it from there to the payback date.
                z = CTMath.AbsValue(z);
                OverskottEllerKvarSkatt = CTMath.AbsValue(OverskottEllerKvarSkatt);

                if (myBasRantaDatum.Length > 0)
                {
                    double days1 = 0;
                    double days2 = 0;
                    double days3 = 0;

                    if (FormatString.StringToDouble(myBasRantaDatum) < FormatString.StringToDouble(indata.kiRantaKomplDatum2))
                    {
                        days1 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(xBasDatum), Date.XDate2dDate(myBasRantaDatum)));
                        days2 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(myBasRantaDatum), Date.XDate2dDate(indata.kiRantaKomplDatum2)));
                        days3 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(indata.kiRantaKomplDatum2), Date.XDate2dDate(betalningsdatumNovember)));

                        // Three spans: z at the base rate until the rate change, z at the changed
                        // rate until the supplement date, and the balance at the changed rate
                        // until payback.
                        double myKiRanta = z * kiRantaBasRanta * myFactor / 100 * days1 / 365 + z * kiRantaBasRantaAndrat * myFactor / 100 * days2 / 365 + OverskottEllerKvarSkatt * kiRantaBasRantaAndrat * myFactor / 100 * days3 / 365;

                        indata.kiRantaBeraknad = myKiRanta;
                    }
                    else
                    {
                        days1 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(xBasDatum), Date.XDate2dDate(indata.kiRantaKomplDatum2)));
                        days2 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(indata.kiRantaKomplDatum2), Date.XDate2dDate(myBasRantaDatum)));
                        days3 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(myBasRantaDatum), Date.XDate2dDate(betalningsdatumNovember)));

                        double myKiRanta = z * kiRantaBasRanta * myFactor / 100 * days1 / 365 + OverskottEllerKvarSkatt * kiRantaBasRanta * myFactor / 100 * days2 / 365 + OverskottEllerKvarSkatt * kiRantaBasRantaAndrat * myFactor / 100 * days3 / 365;

                        indata.kiRantaBeraknad = myKiRanta;
                    }
                }
                else
                {
                    // Without a rate-change date, z and then the balance both use the base rate,
                    // split at the supplement date.
                    double days1 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(xBasDatum), Date.XDate2dDate(indata.kiRantaKomplDatum2)));
                    double days2 = CTMath.PosValue(Date.GetNoOfDaysBetweenTwoDates(Date.XDate2dDate(indata.kiRantaKomplDatum2), Date.XDate2dDate(betalningsdatumNovember)));

                    double myKiRanta = z * kiRantaBasRanta * myFactor / 100 * days1 / 365 + OverskottEllerKvarSkatt * kiRantaBasRanta * myFactor / 100 * days2 / 365;

                    indata.kiRantaBeraknad = myKiRanta;
                }
            }
        }

        /// <summary>
        /// Första återbetalningsdag efter angivet datum, som ÅÅÅÅMMDD.
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        public static string GetFirstPayBackDate(long year, long month, long day)
        {
            // Maps a date to the next payback day. In months 1 and 8, a day up to 11 becomes 17,
            // days 12 to 25 become 26, and a later day moves to the 12th of the next month. For
            // example, month 8, day 30 gives month 9, day 12.
            if (month == 1 || month == 8)
            {
                if (day > 25)
                {
                    month++;
                    day = 12;
                }
                else if (day > 11)
                    day = 26;
                else
                    day = 17;
            }
            else if (month == 12)
            {
                // In December, a day after the 26th rolls over to month 1 of the next year, day
                // 17. Days 12 to 26 give 27, and earlier days give 12.
                if (day > 26)
                {
                    year++;
                    month = 1;
                    day = 17;
                }
                else if (day > 11)
                    day = 27;
                else
                    day = 12;
            }
            else
            {
                // In other months, a day after the 25th moves to the next month's 12th, except
                // that moving into month 8 gives 17; month 7, day 28 gives month 8, day 17.
                // November moves to month 12, so month never exceeds 12.
                if (day > 25)
                {
                    month++;
                    if (month == 8)
                        day = 17;
                    else
                        day = 12;
                }
                else if (day > 11)
                    day = 26;
                else
                    day = 12;
            }

            // Every path assigns a day of 12, 17, 26 or 27, so only the month needs a leading
            // zero; month 9 becomes "09".
            string myResultMonth;

            if (month < 10)
                myResultMonth = "0" + FormatString.LongToString(month);
            else
                myResultMonth = FormatString.LongToString(month);

            // The result is year, two-digit month and day run together, the same digit-only shape
            // that the date strings in KIRanta are compared in.
            return FormatString.LongToString(year) + myResultMonth + FormatString.LongToString(day);
        }

        /// <summary>
        /// Computes municipal tax and the church and burial fees. The GD path taxes its own income
        /// base directly. The ordinary path works on utdata.SkattepliktigInkomst, so
        /// SkattepliktigInkomst must run first.
        /// </summary>
        public void KommunalSkatt()
        {
            double myKommunalSkatt = 0;

            if (indata.Gd)
            {
                // Key persons use the 75 percent base from AvdragNyckelperson. For example, a base
                // of 200000 at the GD rate of 25 gives 50000. Church and burial fees are zero for
                // GD.
                if (indata.utlandskNyckelperson == true)
                    myKommunalSkatt = indata.underlagNyckelPerson + indata.aktivNVH + indata.passivNVH - indata.allmannaAvdrag;
                else
                    myKommunalSkatt = indata.inkomstTjanst + indata.aktivNVH + indata.passivNVH - indata.allmannaAvdrag;

                utdata.KommunalSkatt = CTMath.AbsValue(CTMath.RoundDown(100, myKommunalSkatt) * (indata.kommunalSkatteSats / 100));
                indata.kommunalInkomstSkatt = CTMath.AbsValue(CTMath.RoundDown(100, myKommunalSkatt) * (indata.kommunalSkatteSats / 100));
                indata.kyrkoavgift = 0;
                indata.begravningsavgift = 0;
            }
            else
            {
                // On the ordinary path, the tax and each fee are rates on the taxable income. For
                // example, 300000 at 32 percent gives 96000, and a burial rate of 0.25 gives 750.
                indata.kommunalInkomstSkatt = CTMath.RoundDown(1, utdata.SkattepliktigInkomst * indata.kommunalSkatteSats / 100);
                indata.kommun.ToUpper();

                indata.begravningsavgift = CTMath.RoundDown(1, utdata.SkattepliktigInkomst * (indata.begravningsSkatteSats / 100));
                indata.kyrkoavgift = CTMath.RoundDown(1, utdata.SkattepliktigInkomst * (indata.forsamlingsSkatteSats / 100));

                // The church fee is charged only to members of Svenska kyrkan; for others it is
                // zero.
                if (indata.medlemISvenskaKyrkan == false)
                    indata.kyrkoavgift = 0;

                // slutligKommskatt combines tax and both fees, and utdata.KommunalSkatt takes that
                // total. Later steps such as BastaRegel and UtlSkatt read and may reduce it.
                utdata.slutligKommskatt = indata.kommunalInkomstSkatt + indata.kyrkoavgift + indata.begravningsavgift;

                if (utdata.SkattepliktigInkomst == 0)
                    utdata.KommunalSkatt = 0;
                else
                    utdata.KommunalSkatt = utdata.slutligKommskatt;
            }
        }

        /// <summary>
        /// Computes the final balance and folds in the interest. For kiRanta, a positive value is
        /// credited to the person and a negative value is charged.
        /// </summary>
        public void OverskottsRantaEllerKvarSkatteAvgift()
        {
            utdata.summaFyllnadsinbetalningar = indata.betaltSenastFeb10 + indata.betaltSenastMaj03 + indata.saldoPaSkattekonto;
            // A positive value means tax still to pay. The late fee and the HUS credit raise it.
            utdata.overskottEllerKvarSkatt = utdata.slutligSkatt - utdata.preliminarSkatt - utdata.summaFyllnadsinbetalningar + indata.forseningsAvgift + indata.tillgodofordRedHUS;

            // Auto mode copies the magnitude from KIRanta and gives it a minus sign when it is a
            // charge.
            if (indata.kiRantaAutoCalculate)
            {
                if (utdata.kiRantaIsIntakt)
                    indata.kiRanta = indata.kiRantaBeraknad;
                else
                    indata.kiRanta = -indata.kiRantaBeraknad;
            }
            else if (indata.kiRantaAutoCalculate == false && utdata.kiRantaIsIntakt == false)  //manual
            {
                // Manual mode treats the entered value as a charge unless KIRanta flagged a
                // credit, and negates it.
                indata.kiRanta = -indata.kiRanta;
            }

            utdata.overskottsRantaEllerKvarSkatteAvgift = indata.kiRanta;
            // The signed interest is subtracted. A balance of 5000 owed with interest −100 charged
            // gives 5100 to pay. A balance of −5000 with interest +100 credited gives −5100, which
            // is a refund.
            utdata.attBetalaEllerAttAterfa = utdata.overskottEllerKvarSkatt - utdata.overskottsRantaEllerKvarSkatteAvgift;
            // The booleans keep the directions because the three amounts below are stored as
            // magnitudes.
            utdata.kvarSkatt = utdata.overskottEllerKvarSkatt > 0;
            utdata.kvarSkattAvgift = utdata.overskottsRantaEllerKvarSkatteAvgift <= 0;
            utdata.attBetala = utdata.attBetalaEllerAttAterfa > 0;
            utdata.overskottEllerKvarSkatt = CTMath.AbsValue(utdata.overskottEllerKvarSkatt);
            utdata.overskottsRantaEllerKvarSkatteAvgift = CTMath.AbsValue(utdata.overskottsRantaEllerKvarSkatteAvgift);
            utdata.attBetalaEllerAttAterfa = CTMath.AbsValue(utdata.attBetalaEllerAttAterfa);
        }

        /// <summary>
        /// Allmän pensionsavgift
        /// </summary>
        public void PensionsAvgift()
        {
            // Splits the pension-fee base between employment income and other earned income under
            // one shared cap of 8.07 income base amounts, with employment filling the cap first.
            double pensionsUnderlag = 0;
            double pensionsUnderlagAnstallning = 0;
            double pensionsUnderlagAnnatForvarv = 0;

            bool maxPensUnderlag = false;
            double kvarPensUnderlag = 0;

            double pAnstTemp = 0;
            double pFormTemp = 0;

            // Each of the indata bases is capped separately here. The shared cap is applied in the
            // locals below.
            indata.underlagPensionAnstallning = CTMath.MinValue(CTMath.PosValue(indata.inkomstAnstallning + indata.kod120 - indata.avgarAnstallning), 8.07 * indata.INKOMSTBASBELOPP);
            indata.underlagPensionAnnatForvarv = CTMath.MinValue(CTMath.PosValue(indata.inkomstAnnatForvarv - indata.avgarAnnatForvarv), 8.07 * indata.INKOMSTBASBELOPP);

            pAnstTemp = CTMath.RoundDown(100, CTMath.PosValue(indata.inkomstAnstallning + indata.kod120 - indata.avgarAnstallning));
            pFormTemp = CTMath.RoundDown(100, CTMath.PosValue(indata.inkomstAnnatForvarv - indata.avgarAnnatForvarv));

            // Employment income above the cap fills it alone, and other income gets nothing. With
            // INKOMSTBASBELOPP 10000 the cap is 80700; employment of 60000 leaves 20700, so other
            // income of 30000 counts as 20700.
            if (pAnstTemp > 8.07 * indata.INKOMSTBASBELOPP)
            {
                pensionsUnderlagAnstallning = 8.07 * indata.INKOMSTBASBELOPP;
                maxPensUnderlag = true;
                indata.underlagPensionAnnatForvarv = 0;
            }
            else
            {
                pensionsUnderlagAnstallning = pAnstTemp;
                kvarPensUnderlag = (8.07 * indata.INKOMSTBASBELOPP) - pensionsUnderlagAnstallning;
            }
            if (pAnstTemp == 0)
                kvarPensUnderlag = 8.07 * indata.INKOMSTBASBELOPP;

            if (!maxPensUnderlag)
            {
                if (pFormTemp > kvarPensUnderlag)
                    pensionsUnderlagAnnatForvarv = kvarPensUnderlag;
                else
                    pensionsUnderlagAnnatForvarv = pFormTemp;
            }

            pensionsUnderlag = pensionsUnderlagAnstallning + pensionsUnderlagAnnatForvarv;

            // kod120 counts in the base and uses up cap, but it is subtracted before the fee, so
            // no fee is charged on it. These per-part fees are taken before the zeroing checks
            // below, so they keep the unzeroed split.
            long temp1 = (long)(indata.PENSIONSAVGIFT * CTMath.PosValue(pensionsUnderlagAnstallning - indata.kod120));
            utdata.pensionsAvgiftAnstallning = CTMath.RoundDown(100, temp1 + indata.HUNDRA_AVRUNDNING);
            long temp2 = (long)(indata.PENSIONSAVGIFT * pensionsUnderlagAnnatForvarv);
            utdata.pensionsAvgiftAnnatForvarv = CTMath.RoundDown(100, temp2 + indata.HUNDRA_AVRUNDNING);

            // Income under GRUNDAVDRAG_BAS_VIKT base amounts, old-system pensioners, GD and
            // estates get zero bases. The total fee below is then computed from the zeroed bases.
            if (CTMath.RoundDown(indata.inkomstAnstallning + indata.kod120) + CTMath.RoundDown(indata.inkomstAnnatForvarv) - indata.avgarAnstallning < indata.GRUNDAVDRAG_BAS_VIKT * indata.BASBELOPP)
            {
                pensionsUnderlag = 0;
                pensionsUnderlagAnstallning = 0;
                pensionsUnderlagAnnatForvarv = 0;
            }
            if (WinSkattMain.Instance.AnyForm.IsPensionarGamlaSystemet(""))
            {
                pensionsUnderlag = 0;
                pensionsUnderlagAnstallning = 0;
                pensionsUnderlagAnnatForvarv = 0;
            }

            if (indata.Gd || indata.dodsbo || indata.dodsbo1991EllerTidigare)
            {
                pensionsUnderlag = 0;
                pensionsUnderlagAnstallning = 0;
                pensionsUnderlagAnnatForvarv = 0;
            }

            pensionsUnderlag = CTMath.RoundDown(100, pensionsUnderlag);

            if (choice == 4)
                pensionsUnderlag += 1000;

            // Estates get a zero fee outright. Otherwise the two parts are rounded separately and
            // added.
            if (indata.dodsbo || indata.dodsbo1991EllerTidigare)
                utdata.pensionsAvgift = 0;
            else
            {
                temp1 = (long)(indata.PENSIONSAVGIFT * CTMath.PosValue(pensionsUnderlagAnstallning - indata.kod120));
                utdata.pensionsAvgift = CTMath.RoundDown(100, temp1 + indata.HUNDRA_AVRUNDNING);
                temp2 = (long)(indata.PENSIONSAVGIFT * pensionsUnderlagAnnatForvarv);
                utdata.pensionsAvgift += CTMath.RoundDown(100, temp2 + indata.HUNDRA_AVRUNDNING);
            }

            // Always zero here, so SkattepliktigInkomst subtracts nothing for it.
            utdata.pensionsAvgift75Procent = 0;
        }

        /// <summary>
        /// Works on aktivNVH and passivNVH floored at zero, then restores the signed originals at
        /// the end, so later steps such as EgenAvgifter still see negative values.
        /// </summary>
        public void TaxeradInkomst()
        {
            double aktivNVH = indata.aktivNVH;
            double passivNVH = indata.passivNVH;

            indata.aktivNVH = CTMath.PosValue(indata.aktivNVH);
            indata.passivNVH = CTMath.PosValue(indata.passivNVH);

            // Key persons use the 75 percent base instead of the full inkomstTjanst. For example,
            // a base of 300000 plus aktivNVH 50000 minus allmannaAvdrag 10000 gives 340000.
            if (indata.utlandskNyckelperson == true)
                utdata.TaxeradInkomst = CTMath.PosValue(CTMath.RoundDown(100, indata.underlagNyckelPerson + indata.aktivNVH + indata.passivNVH - indata.allmannaAvdrag));
            else
                utdata.TaxeradInkomst = CTMath.PosValue(CTMath.RoundDown(100, indata.inkomstTjanst + indata.aktivNVH + indata.passivNVH - indata.allmannaAvdrag));

            // The GD base leaves out inkomstTjanst entirely.
            utdata.UnderlagGd = indata.aktivNVH + indata.passivNVH - indata.allmannaAvdrag;
            utdata.TaxeradForvarvsInkomst = utdata.TaxeradInkomst;

            // The ceiling for the basic deduction leaves out passivNVH and ersattningarFranFAAB.
            // For key persons the net inkomstTjanst is cut to 75 percent before aktivNVH is added.
            if (indata.utlandskNyckelperson == true)
                utdata.GrundAvdragsTak = (indata.inkomstTjanst - indata.ersattningarFranFAAB) * 0.75 + indata.aktivNVH - indata.allmannaAvdrag;
            else
                utdata.GrundAvdragsTak = indata.inkomstTjanst + indata.aktivNVH - indata.allmannaAvdrag - indata.ersattningarFranFAAB;

            utdata.TaxeradInkomst = CTMath.RoundDown(100, utdata.TaxeradInkomst);

            utdata.GrundAvdragsTak = CTMath.PosValue(CTMath.RoundDown(100, utdata.GrundAvdragsTak));

            indata.aktivNVH = aktivNVH;
            indata.passivNVH = passivNVH;
        }

        public void SjoInkomst()
        {
            // Without sjoinkomst, both amounts are cleared. A full year uses 35000 and 9000 for
            // narfart and 36000 and 14000 otherwise, and part years prorate by days over 365. For
            // example, 73 narfart days give 7000 and 1800.
            if (!indata.sjoIsSjoinkomst)
            {
                indata.sjoSjoinkomstAvdrag = 0;
                indata.sjoSjoinkomstReduktion = 0;
            }
            else if (indata.sjoIsNarfart)
            {
                if (indata.sjoIsHelaAret)
                {
                    indata.sjoSjoinkomstAvdrag = 35000;
                    indata.sjoSjoinkomstReduktion = 9000;
                }
                else
                {
                    indata.sjoSjoinkomstAvdrag = CTMath.RoundDown(100, 35000 * indata.sjoAntaldagar / 365);
                    indata.sjoSjoinkomstReduktion = CTMath.RoundDown(1, 9000 * indata.sjoAntaldagar / 365);
                }
            }
            else
            {
                if (indata.sjoIsHelaAret)
                {
                    indata.sjoSjoinkomstAvdrag = 36000;
                    indata.sjoSjoinkomstReduktion = 14000;
                }
                else
                {
                    indata.sjoSjoinkomstAvdrag = CTMath.RoundDown(100, 36000 * indata.sjoAntaldagar / 365);
                    indata.sjoSjoinkomstReduktion = CTMath.RoundDown(1, 14000 * indata.sjoAntaldagar / 365);
                }
            }
        }

        public void SkattepliktigInkomst()
        {
            // Floored at zero. It needs grundAvdrag from GrundAvdrag and sjoSjoinkomstAvdrag from
            // SjoInkomst, so both must run before it.
            utdata.SkattepliktigInkomst = CTMath.PosValue(utdata.TaxeradInkomst - utdata.grundAvdrag - utdata.allmanSjukforsakringsavgift - utdata.pensionsAvgift75Procent - indata.sjoSjoinkomstAvdrag);
        }

        /// <summary>
        /// The result is written into the ref argument, so AckInk and UtlSkatt can compute state
        /// tax on other incomes without touching utdata.statligInkomstSkatt.
        /// </summary>
        public void StatligSkatt(double skattepliktigInkomst, ref double statligInkomstSkatt)
        {
            // For dodsbo1991EllerTidigare the parameter is not used. The tax comes from
            // TaxeradForvarvsInkomst at INKOMST_PROCENT plus the rate difference above
            // BRYTPUNKT_HIGH.
            if (indata.dodsbo1991EllerTidigare == true && utdata.TaxeradForvarvsInkomst > 0)
                statligInkomstSkatt = CTMath.PosValue(indata.INKOMST_PROCENT * CTMath.RoundDown(100, utdata.TaxeradForvarvsInkomst) + (indata.INKOMST_PROCENT_HIGH - indata.INKOMST_PROCENT) * CTMath.PosValue(utdata.TaxeradForvarvsInkomst - indata.BRYTPUNKT_HIGH));
            else if (skattepliktigInkomst > 0)
                statligInkomstSkatt = GetStatligInkomstSkatt(skattepliktigInkomst);
            else
            {
                // Without positive income the tax is zero, and the two band figures are cleared as
                // well.
                statligInkomstSkatt = 0;
                utdata.statligSkatt25Skatt = 0;
                utdata.statligSkatt20Skatt = 0;
            }
        }

        /// <summary>
        /// Beräkning av statlig skatt på kapitalinkomster om minst 200 kr.
        /// </summary>
        public void StatligSkattKap()
        {
            // Capital income under 200 gives no tax. From 200 up, the whole amount is taxed at
            // KAPSKATT; for example, 1000 at a rate of 0.3 gives 300.
            if (utdata.InkomstKap < 200)
                utdata.StatligSkattKap = 0;
            else
            {
                utdata.StatligSkattKap = CTMath.RoundDown(1, indata.KAPSKATT * utdata.InkomstKap);
            }
        }

        public void StatligSkattSpec()
        {
            // Splits the state-tax base into its two bands. Pensioners measure the upper band on
            // taxable income; others measure it on taxed income against the threshold that
            // includes the basic deduction.
            if (IsPensionar())
            {
                double skatt25Underlag = CTMath.PosValue(utdata.SkattepliktigInkomst - indata.BRYTPUNKT_HIGH);

                utdata.statligSkatt20Underlag = CTMath.PosValue(CTMath.MinValue(utdata.SkattepliktigInkomst, indata.BRYTPUNKT_HIGH) - indata.BRYTPUNKT);
                utdata.statligSkatt25Underlag = skatt25Underlag;
            }
            else
            {
                utdata.statligSkatt20Underlag = CTMath.PosValue(CTMath.MinValue(utdata.SkattepliktigInkomst, indata.BRYTPUNKT_HIGH) - indata.BRYTPUNKT);
                utdata.statligSkatt25Underlag = CTMath.PosValue(utdata.TaxeradInkomst - indata.BRYTPUNKT_HIGH_INKL_GRUNDAVDRAG);
            }
        }

        /// <summary>
        /// Applies foreign tax in one of three modes: entered amounts, exemption, or credit.
        /// Credits reduce capital tax, state income tax, municipal tax and property tax in that
        /// order, and utlAvrakning records what was credited.
        /// </summary>
        public void UtlSkatt()
        {
            double myForvarPro = 0;

            // Entered amounts take priority over both methods.
            if (indata.utlManBeloppOvrigSkatt > 0 || (indata.utlManBeloppKapitalSkatt > 0 || indata.utlManBeloppAvkastningsSkatt > 0) )
            {
                double betalningarOvrigSkatt = indata.utlManBeloppOvrigSkatt + indata.utlManBeloppKapitalSkatt;
                double betalningarAvkSkatt = indata.utlManBeloppAvkastningsSkatt;

                // Return-tax payments reduce the return tax, at most down to zero, and start
                // utlAvrakning.
                if (betalningarAvkSkatt < utdata.avkastningsSkatt)
                {
                    utdata.utlAvrakning = betalningarAvkSkatt;
                    utdata.avkastningsSkatt -= betalningarAvkSkatt;
                    betalningarAvkSkatt = 0;
                }
                else if (betalningarAvkSkatt >= utdata.avkastningsSkatt)
                {
                    utdata.utlAvrakning = utdata.avkastningsSkatt;
                    utdata.avkastningsSkatt = 0;
                    betalningarAvkSkatt = 0;
                }

                // Other payments first reduce capital tax and then the state, municipal and
                // property taxes in turn. For example, 7000 against capital tax 3000 and state tax
                // 10000 leaves capital tax 0 and state tax 6000.
                if (betalningarOvrigSkatt < utdata.StatligSkattKap)
                {
                    utdata.utlAvrakning += betalningarOvrigSkatt;
                    utdata.StatligSkattKap -= betalningarOvrigSkatt;
                    betalningarOvrigSkatt = 0;  //slut
                }
                else if(betalningarOvrigSkatt < utdata.StatligSkattKap + utdata.statligInkomstSkatt)
                {
                    utdata.utlAvrakning += betalningarOvrigSkatt;
                    betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.StatligSkattKap;
                    utdata.StatligSkattKap = 0;
                    utdata.statligInkomstSkatt -= betalningarOvrigSkatt;
                }
                else if (betalningarOvrigSkatt < utdata.StatligSkattKap + utdata.statligInkomstSkatt + utdata.KommunalSkatt)
                {
                    utdata.utlAvrakning += betalningarOvrigSkatt;
                    betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.StatligSkattKap;
                    betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.statligInkomstSkatt;
                    utdata.StatligSkattKap = 0;
                    utdata.statligInkomstSkatt = 0;
                    utdata.KommunalSkatt -= betalningarOvrigSkatt;
                }
                else if (betalningarOvrigSkatt < utdata.StatligSkattKap + utdata.statligInkomstSkatt + utdata.KommunalSkatt + utdata.FastighetsSkatt)
                {
                    utdata.utlAvrakning += betalningarOvrigSkatt;
                    betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.StatligSkattKap;
                    betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.statligInkomstSkatt;
                    betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.KommunalSkatt;
                    utdata.StatligSkattKap = 0;
                    utdata.statligInkomstSkatt = 0;
                    utdata.KommunalSkatt = 0;

                    utdata.FastighetsSkatt -= betalningarOvrigSkatt;
                }
                else
                {
                    utdata.utlAvrakning += utdata.StatligSkattKap + utdata.statligInkomstSkatt + utdata.KommunalSkatt;
                    utdata.StatligSkattKap = 0;
                    utdata.statligInkomstSkatt = 0;
                    utdata.KommunalSkatt = 0;
                    utdata.FastighetsSkatt = 0;
                }
            }
            else if (!indata.utlMetodCredit)
            {
                // In the exemption mode, the credit-method outputs are cleared.
                utdata.utlStFastSkatt = 0;
                utdata.utlStInkSkatt = 0;
                utdata.utlStKomSkatt = 0;
                utdata.utlStKapSkatt = 0;
                utdata.utlSparrBelopp = 0;

                if (indata.utlForvarsInk > 0)
                {
                    // This is the Swedish share of total income. For example, 300000 Swedish and
                    // 100000 foreign gives 0.75. State tax on 400000 times 0.75, minus the current
                    // state tax, is added when the result is positive.
                    if ((utdata.SkattepliktigInkomst + indata.utlForvarsInk) > 0)
                        myForvarPro = utdata.SkattepliktigInkomst / (utdata.SkattepliktigInkomst + indata.utlForvarsInk);

                    double myStatligSkatt = 0;
                    // StatligSkatt also overwrites the two band figures with values for the
                    // combined income.
                    StatligSkatt((utdata.SkattepliktigInkomst + indata.utlForvarsInk), ref myStatligSkatt);

                    utdata.utlExempSkatt = CTMath.PosValue(myStatligSkatt * myForvarPro - utdata.statligInkomstSkatt);
                    if(utdata.utlExempSkatt > 0)
                        utdata.statligInkomstSkatt = utdata.statligInkomstSkatt + utdata.utlExempSkatt;
                }
            }
            else
            {
                utdata.utlExempSkatt = 0;

                // In the credit mode, the cap is each tax's share attributable to foreign income.
                // Earned-income taxes use foreign over Swedish earned income, and capital tax uses
                // foreign over taxable capital income. The property share is zero.
                if ((indata.inkomstTjanst + indata.aktivNVH) > 0)
                    myForvarPro = indata.utlForvarsInk / (indata.inkomstTjanst + indata.aktivNVH);
                
                double myFastighetsSkatt = 0;

                utdata.utlStFastSkatt = myFastighetsSkatt;
                utdata.utlStInkSkatt = utdata.statligInkomstSkatt * myForvarPro;
                utdata.utlStKomSkatt = utdata.KommunalSkatt * myForvarPro;
                myForvarPro = 0;

                if (indata.beskattningsbarInkomstKap > 0)
                    myForvarPro = indata.utlKapitalInk / indata.beskattningsbarInkomstKap;

                utdata.utlStKapSkatt = utdata.StatligSkattKap * myForvarPro;

                utdata.utlSparrBelopp = utdata.utlStFastSkatt + utdata.utlStInkSkatt + utdata.utlStKomSkatt + utdata.utlStKapSkatt;

                // Credited payments never exceed utlSparrBelopp.
                double betalningarOvrigSkatt = CTMath.MinValue(indata.utlBetKapitalSkatt + indata.utlBetOvrigSkatt, utdata.utlSparrBelopp);
                long betalningarKSkatt = (long)indata.utlBetKapitalSkatt;
                long betalningarExpSkatt = (long)indata.utlBetOvrigSkatt;

                // When the cap binds, the capped amount is spread over the taxes in order. Below
                // the cap, the case depends on which payment types were entered.
                if (betalningarOvrigSkatt == utdata.utlSparrBelopp)
                {
                    if (betalningarOvrigSkatt < utdata.StatligSkattKap)
                    {
                        utdata.utlAvrakning = betalningarOvrigSkatt;
                        utdata.StatligSkattKap -= betalningarOvrigSkatt;
                        betalningarOvrigSkatt = 0;
                    }
                    else if (betalningarOvrigSkatt < utdata.StatligSkattKap + utdata.statligInkomstSkatt)
                    {
                        utdata.utlAvrakning = betalningarOvrigSkatt;
                        betalningarOvrigSkatt = betalningarOvrigSkatt - CTMath.MinValue(utdata.StatligSkattKap, betalningarKSkatt);
                        utdata.StatligSkattKap -= CTMath.MinValue(utdata.StatligSkattKap, betalningarKSkatt);

                        utdata.statligInkomstSkatt -= betalningarOvrigSkatt;
                    }
                    else if (betalningarOvrigSkatt < utdata.StatligSkattKap + utdata.statligInkomstSkatt + utdata.KommunalSkatt)
                    {
                        utdata.utlAvrakning = betalningarOvrigSkatt;
                        betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.StatligSkattKap;
                        utdata.StatligSkattKap = 0;

                        betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.statligInkomstSkatt;
                        utdata.statligInkomstSkatt = 0;
                        utdata.KommunalSkatt -= betalningarOvrigSkatt;
                    }
                    else if (betalningarOvrigSkatt < utdata.StatligSkattKap + utdata.statligInkomstSkatt + utdata.KommunalSkatt + utdata.FastighetsSkatt)
                    {
                        utdata.utlAvrakning = betalningarOvrigSkatt;
                        betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.StatligSkattKap;
                        betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.statligInkomstSkatt;
                        betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.KommunalSkatt;
                        utdata.StatligSkattKap = 0;
                        utdata.statligInkomstSkatt = 0;
                        utdata.KommunalSkatt = 0;

                        utdata.FastighetsSkatt -= betalningarOvrigSkatt;
                    }
                }
                else if ((indata.utlBetKapitalSkatt > 0 && indata.utlBetOvrigSkatt == 0) || (indata.utlBetOvrigSkatt > 0 && indata.utlBetKapitalSkatt == 0))
                {
                    // Only one payment type: it is spread over the taxes in the same order as
                    // above.
                    if (betalningarOvrigSkatt < utdata.StatligSkattKap)
                    {
                        utdata.utlAvrakning = betalningarOvrigSkatt;
                        utdata.StatligSkattKap -= betalningarOvrigSkatt;
                        betalningarOvrigSkatt = 0;
                    }
                    else if (betalningarOvrigSkatt < utdata.StatligSkattKap + utdata.statligInkomstSkatt)
                    {
                        utdata.utlAvrakning = betalningarOvrigSkatt;
                        betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.StatligSkattKap;
                        utdata.StatligSkattKap = 0;
                        utdata.statligInkomstSkatt -= betalningarOvrigSkatt;
                    }
                    else if (betalningarOvrigSkatt < utdata.StatligSkattKap + utdata.statligInkomstSkatt + utdata.KommunalSkatt)
                    {
                        utdata.utlAvrakning = betalningarOvrigSkatt;
                        betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.StatligSkattKap;
                        utdata.StatligSkattKap = 0;

                        betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.statligInkomstSkatt;
                        utdata.statligInkomstSkatt = 0;
                        utdata.KommunalSkatt -= betalningarOvrigSkatt;
                    }
                    else if (betalningarOvrigSkatt < utdata.StatligSkattKap + utdata.statligInkomstSkatt + utdata.KommunalSkatt + utdata.FastighetsSkatt)
                    {
                        utdata.utlAvrakning = betalningarOvrigSkatt;
                        betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.StatligSkattKap;
                        betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.statligInkomstSkatt;
                        betalningarOvrigSkatt = betalningarOvrigSkatt - utdata.KommunalSkatt;
                        utdata.StatligSkattKap = 0;
                        utdata.statligInkomstSkatt = 0;
                        utdata.KommunalSkatt = 0;

                        utdata.FastighetsSkatt -= betalningarOvrigSkatt;
                    }
                }
                else if (indata.utlBetKapitalSkatt > 0 && indata.utlBetOvrigSkatt > 0)
                {
                    // Both types: capital payments go only against capital tax, and other payments
                    // go against state, municipal and property tax. The long casts truncate the
                    // amounts to whole numbers.
                    if (betalningarKSkatt < utdata.StatligSkattKap)
                    {
                        utdata.utlAvrakning = betalningarKSkatt;
                        utdata.StatligSkattKap -= betalningarKSkatt;
                        betalningarKSkatt = 0;
                    }
                    else
                    {
                        betalningarKSkatt -= (long)utdata.StatligSkattKap;
                        utdata.StatligSkattKap = 0;
                    }

                    if (betalningarExpSkatt < utdata.statligInkomstSkatt)
                    {
                        utdata.statligInkomstSkatt -= betalningarExpSkatt;
                        betalningarExpSkatt = 0;
                    }
                    else if (betalningarExpSkatt < utdata.statligInkomstSkatt + utdata.KommunalSkatt)
                    {
                        betalningarExpSkatt -= (long)utdata.statligInkomstSkatt;
                        utdata.statligInkomstSkatt = 0;
                        utdata.KommunalSkatt -= betalningarExpSkatt;
                    }
                    else if (betalningarExpSkatt < utdata.statligInkomstSkatt + utdata.KommunalSkatt + utdata.FastighetsSkatt)
                    {
                        betalningarExpSkatt -= (long)utdata.statligInkomstSkatt;
                        betalningarExpSkatt -= (long)utdata.KommunalSkatt;
                        utdata.statligInkomstSkatt = 0;
                        utdata.KommunalSkatt = 0;

                        utdata.FastighetsSkatt -= betalningarExpSkatt;
                    }
                }
            }

            // The flag is set when the exemption produced an amount or a credit-method payment was
            // entered.
            utdata.utlSkattAnvands = ((utdata.utlExempSkatt != 0) || (indata.utlBetKapitalSkatt != 0) || (indata.utlBetOvrigSkatt != 0));
        }

        /// <summary>
        /// Sums the earlier years' accumulated incomes from ackInk9 downward. no 3 gives ackInk9 +
        /// ackInk8 + ackInk7; 0 or less gives 0, and 9 or more takes all nine. A fractional value
        /// counts up, so 2.5 includes three.
        /// </summary>
        public double BeskattingsbarAckInkomst(double no) 
        {
            double myBeskattningsAckInk = 0;

            if (no > 0)
                myBeskattningsAckInk += indata.ackInk9;
            if (no > 1)
                myBeskattningsAckInk += indata.ackInk8;
            if (no > 2)
                myBeskattningsAckInk += indata.ackInk7;
            if (no > 3)
                myBeskattningsAckInk += indata.ackInk6;
            if (no > 4)
                myBeskattningsAckInk += indata.ackInk5;
            if (no > 5)
                myBeskattningsAckInk += indata.ackInk4;
            if (no > 6)
                myBeskattningsAckInk += indata.ackInk3;
            if (no > 7)
                myBeskattningsAckInk += indata.ackInk2;
            if (no > 8)
                myBeskattningsAckInk += indata.ackInk1;

            return myBeskattningsAckInk;
        }

        /// <summary>
        /// This class returns no reduction. An override can return one, and Skattereduktion adds
        /// whatever it returns.
        /// </summary>
        public virtual double CalcSjukAktReduction()
        {
            return 0;
        }

        /// <summary>
        /// Earned-income reduction from underlagJobbSkatteavdrag, scaled by months in Sweden over
        /// 12. A zero base, zero months or an estate gives zero.
        /// </summary>
        public virtual double CalcJobbSkattReduction()
        {
            double myReduction = 0;   
            double underlag = CTMath.RoundDown(100, indata.underlagJobbSkatteavdrag);
            double myUnderlag = 0; 
            double tmp = 0;

            if (underlag != 0 && indata.manaderISverige != 0 && indata.dodsbo == false && indata.dodsbo1991EllerTidigare == false)
            {
                // Non-pensioners and those born in the year before pensioner age use the
                // base-amount bands. When a person is both, the pensioner block below runs next
                // and its result replaces this one.
                if (!(IsPensionar()) || this.Is65UnderAret())
                {
                    // In the lowest band, the base minus the basic deduction is taken at the
                    // municipal rate and limited to the taxes minus the pension fee. For example,
                    // base 40000, basic deduction 15000, rate 32 and a full year give 25000 × 0.32
                    // = 8000.
                    if (underlag <= 0.91 * indata.BASBELOPP)
                    {
                        myUnderlag = CTMath.PosValue(underlag - utdata.grundAvdrag);
                        myReduction = myUnderlag * ((indata.kommunalSkatteSats / 100.0) * (indata.manaderISverige / 12.0));
                        double tmpPensAvg = CTMath.PosValue(CTMath.RoundDown(100, utdata.pensionsAvgift));
                        tmp = utdata.statligInkomstSkatt + indata.kommunalInkomstSkatt + utdata.FastighetsSkatt + utdata.StatligSkattKap;
                        myReduction = CTMath.MinValue(myReduction, CTMath.PosValue(tmp - tmpPensAvg));  
                    }
                    else if (underlag > 0.91 * indata.BASBELOPP && underlag <= 2.94 * indata.BASBELOPP)
                    {
                        // In the middle bands the amount grows slowly with income: 0.91 base
                        // amounts plus 33.2 percent of the excess, then 1.584 plus 11.1 percent
                        // above 2.94. From 8.08 to 13.54 base amounts it is flat. These bands
                        // apply no tax limit.
                        myUnderlag = CTMath.PosValue(0.91 * indata.BASBELOPP + (0.332 * CTMath.PosValue(underlag - 0.91 * indata.BASBELOPP)) - utdata.grundAvdrag);
                        myReduction = myUnderlag * ((indata.kommunalSkatteSats / 100.0) * (indata.manaderISverige / 12.0));
                    }
                    else if (underlag > 2.94 * indata.BASBELOPP && underlag <= 8.08 * indata.BASBELOPP)
                    {
                        myUnderlag = CTMath.PosValue(1.584 * indata.BASBELOPP + (0.111 * CTMath.PosValue(underlag - 2.94 * indata.BASBELOPP)) - utdata.grundAvdrag);
                        myReduction = myUnderlag * ((indata.kommunalSkatteSats / 100.0) * (indata.manaderISverige / 12.0));
                    }
                    else if (underlag > 8.08 * indata.BASBELOPP && underlag <= 13.54 * indata.BASBELOPP)
                    {
                        myUnderlag = CTMath.PosValue(2.155 * indata.BASBELOPP - utdata.grundAvdrag);
                        myReduction = myUnderlag * ((indata.kommunalSkatteSats / 100.0) * (indata.manaderISverige / 12.0));
                    }
                    else if (underlag > 13.54 * indata.BASBELOPP)
                    {
                        // In the top band, the flat reduction is cut by 3 percent of income above
                        // 13.54 base amounts and floored at zero before the months scaling.
                        myUnderlag = CTMath.PosValue(CTMath.PosValue(2.155 * indata.BASBELOPP - utdata.grundAvdrag) * (indata.kommunalSkatteSats / 100.0) - 0.03 * CTMath.PosValue(underlag - 13.54 * indata.BASBELOPP));
                        myReduction = myUnderlag * (indata.manaderISverige / 12.0);
                    }
                }

                // Pensioners get 20 percent up to 100000, 5 percent plus 15000 up to 300000, a
                // flat 30000 up to 600000, and then 30000 minus 3 percent of the excess. For
                // example, 80000 for 12 months gives 16000 before limits, and 200000 gives 25000.
                if (IsPensionar())
                {
                    if (underlag <= 100000)
                    {
                        myUnderlag = underlag;
                        myReduction = myUnderlag * 0.2 * (indata.manaderISverige / 12.0);

                        double tmpPensAvg = CTMath.PosValue(CTMath.RoundDown(100, utdata.pensionsAvgift));

                        tmp = utdata.statligInkomstSkatt + indata.kommunalInkomstSkatt + utdata.FastighetsSkatt + utdata.StatligSkattKap;
                        tmp = CTMath.PosValue(tmp - tmpPensAvg);
                        // Limited both by the taxes less the pension fee and by the municipal tax
                        // itself.
                        tmp = CTMath.MinValue(tmp, indata.kommunalInkomstSkatt);

                        myReduction = CTMath.MinValue(myReduction, tmp);
                    }
                    else if (underlag > 100000 && underlag <= 300000)
                    {
                        myUnderlag = underlag;
                        myReduction = (myUnderlag * 0.05 + 15000) * (indata.manaderISverige / 12.0);

                        double tmpPensAvg = CTMath.PosValue(CTMath.RoundDown(100, utdata.pensionsAvgift));

                        tmp = utdata.statligInkomstSkatt + indata.kommunalInkomstSkatt + utdata.FastighetsSkatt + utdata.StatligSkattKap;
                        tmp = CTMath.PosValue(tmp - tmpPensAvg);
                        tmp = CTMath.MinValue(tmp, indata.kommunalInkomstSkatt);

                        myReduction = CTMath.MinValue(myReduction, tmp);
                    }
                    else if (underlag > 300000 && underlag <= 600000)
                    {
                        myReduction = 30000 * (indata.manaderISverige / 12.0);
                        double tmpPensAvg = CTMath.PosValue(CTMath.RoundDown(100, utdata.pensionsAvgift));

                        tmp = utdata.statligInkomstSkatt + indata.kommunalInkomstSkatt + utdata.FastighetsSkatt + utdata.StatligSkattKap;
                        tmp = CTMath.PosValue(tmp - tmpPensAvg);
                        tmp = CTMath.MinValue(tmp, indata.kommunalInkomstSkatt);

                        myReduction = CTMath.MinValue(myReduction, tmp);
                    }
                    else if (underlag > 600000)
                    {
                        myUnderlag = underlag;
                        // Above 600000 no tax limit is applied. At 1000000 the amount is 30000 −
                        // 12000 = 18000.
                        myReduction = CTMath.PosValue((30000 - (myUnderlag - 600000) * 0.03)) * (indata.manaderISverige / 12.0);

                        myReduction = CTMath.MinValue(30000.0, myReduction);
                    }
                }
            }
            return CTMath.RoundDown(myReduction);
        }

        public virtual void AvkastningsSkatt()
        {
            // Two bases taxed at 15 and 30 percent. UtlSkatt may later reduce the result by
            // credited return-tax payments.
            utdata.avkastningsSkatt = 0.15 * CTMath.RoundDown(100, indata.underlagAvkastningsSkatt_15) + 0.30 * CTMath.RoundDown(100, indata.underlagAvkastningsSkatt_27);
        }

        public virtual void BolagsSkatt()
        {
        }

        /// <summary>
        /// Runs the full calculation with choice 0.
        /// </summary>
        public virtual void Compute()
        {
            Compute(0);
        }

        /// <summary>
        /// The birth year is derived first into indata.orgYear, which EgenAvgifterNedSattning
        /// reads; a short pNr leaves it at 0.
        /// </summary>
        public virtual void Compute(long aChoice)
        {
            string born = "";
            indata.orgYear = 0;

            if (indata.pNr.Length > 2)
            {
                if (WinSkattMain.Instance.AnyForm.BornAfter2000(indata.pNr))
                    born = "20";
                else
                    born = "19";
                born += indata.pNr.Substring(0, 2);
                indata.orgYear = FormatString.StringToLong(born);
            }

            // choice must be set before the steps run, because PensionsAvgift, Skatter and
            // Begransningsregel read it.
            choice = aChoice;

            // GD rates, the sea deductions and the key-person base must come before
            // TaxeradInkomst, whose ceiling GrundAvdrag uses after PensionsAvgift.
            Gd();
            SjoInkomst();
            AvdragNyckelperson();
            TaxeradInkomst();

            InkomstKap();
            PensionsAvgift();
            GrundAvdrag();

            // Taxable income needs the basic deduction, and state and municipal tax both read it.
            SkattepliktigInkomst();

            StatligSkatt(utdata.SkattepliktigInkomst, ref utdata.statligInkomstSkatt);
            KommunalSkatt();

            StatligSkattKap();

            // AckInk compares against the state tax just computed. BastaRegel then settles relief
            // against the limit rule, with municipal and capital tax already set.
            AckInk();
            ExpansionsmedelsSkatt();
            BastaRegel();

            // Property tax comes before Skattereduktion, whose ceiling includes it. Own
            // contributions come after the reductions.
            FastighetsSkatt();
            Skattereduktion();
            EgenAvgifter();

            // Return tax comes before UtlSkatt, which may credit against it, and Skatter then
            // totals everything.
            AvkastningsSkatt();
            UtlSkatt();

            Skatter();

            // KIRanta needs the final and preliminary tax, and the balance step needs the result
            // of KIRanta.
            PreliminarSkatt();

            KIRanta();
            OverskottsRantaEllerKvarSkatteAvgift();

            StatligSkattSpec();
        }

        /// <summary>
        /// Resets the working rates from the saved ones and flags whether any saved rate differs
        /// from its default. It then adjusts the sickness rate for the chosen waiting days. Value 7
        /// keeps the saved rate, and -1 averages the rates weighted by the days entered per waiting
        /// period.
        /// </summary>
        public virtual void EgenAvgifterInit()
        {
            indata.sjukforsakringsProcent_NY = indata.sparadSjukforsakringsProcent_NY;
            indata.efterlevandeProcent = indata.sparadEfterlevandeProcent;
            indata.aldersProcent = indata.sparadAldersProcent;
            indata.arbetsSkadeProcent = indata.sparadArbetsSkadeProcent;
            indata.foraldraForsakringsProcent = indata.sparadForaldraForsakringsProcent;
            indata.loneAvgiftsProcent = indata.sparadLoneAvgiftsProcent;
            indata.arbetsmarknadsAvgiftsProcent = indata.sparadArbetsmarknadsAvgiftsProcent;

            utdata.egenAvgiftsProcentAndrat = (indata.sparadSjukforsakringsProcent_NY != indata.SJUKFORSAKRINGS_PROCENT_NY ||
                indata.sparadEfterlevandeProcent != indata.EFTERLEVANDE_PROCENT ||
                indata.sparadAldersProcent != indata.ALDER_PROCENT ||
                indata.sparadArbetsSkadeProcent != indata.ARBETSSKADE_PROCENT ||
                indata.sparadForaldraForsakringsProcent != indata.FORALDRAFORSAKRING_PROCENT ||
                indata.sparadLoneAvgiftsProcent != indata.LONEAVGIFT_PROCENT ||
                indata.sparadArbetsmarknadsAvgiftsProcent != indata.ARBETSMARKNADSAVGIFT_PROCENT);
            
            if (indata.karensdagar_NY != 7)
            {
                if (indata.karensdagar_NY == 1)
                    indata.sjukforsakringsProcent_NY = indata.SJUK_EN_KARENSDAG;
                else if (indata.karensdagar_NY == 14)
                    indata.sjukforsakringsProcent_NY = indata.SJUK_FJORTON_KARENSDAGAR;
                else if (indata.karensdagar_NY == 30)
                    indata.sjukforsakringsProcent_NY = indata.SJUK_TRETTIO_KARENSDAGAR_NY;
                else if (indata.karensdagar_NY == 60)
                    indata.sjukforsakringsProcent_NY = indata.SJUK_SEXTIO_KARENSDAGAR;
                else if (indata.karensdagar_NY == 90)
                    indata.sjukforsakringsProcent_NY = indata.SJUK_NITTIO_KARENSDAGAR;
                else if (indata.karensdagar_NY == -1)
                {
                    // For example, 100 days at the one-day rate and 300 days at the seven-day rate
                    // weight those two rates 1:3. With no days entered, the default rate is used.
                    double totalaDagar = indata.karensdagar_1 + indata.karensdagar_7 + indata.karensdagar_14 + indata.karensdagar_30 + indata.karensdagar_60 + indata.karensdagar_90;
                    if (totalaDagar != 0)
                        indata.sjukforsakringsProcent_NY = (indata.karensdagar_1 * indata.SJUK_EN_KARENSDAG + indata.karensdagar_7 * indata.SJUKFORSAKRINGS_PROCENT_NY + indata.karensdagar_14 * indata.SJUK_FJORTON_KARENSDAGAR + indata.karensdagar_30 * indata.SJUK_TRETTIO_KARENSDAGAR_NY + indata.karensdagar_60 * indata.SJUK_SEXTIO_KARENSDAGAR + indata.karensdagar_90 * indata.SJUK_NITTIO_KARENSDAGAR) / totalaDagar;
                    else
                        indata.sjukforsakringsProcent_NY = indata.SJUKFORSAKRINGS_PROCENT_NY;
                }
            }

            // This total uses the sickness rate after the waiting-day choice.
            utdata.totalEgenAvgProcent = indata.efterlevandeProcent + indata.foraldraForsakringsProcent + indata.aldersProcent + indata.arbetsSkadeProcent + indata.arbetsmarknadsAvgiftsProcent + indata.loneAvgiftsProcent + indata.sjukforsakringsProcent_NY;

            // Sick pay and uppdragsBelopp are taken out of aktivNVH and passivNVH for the fee
            // calculation. EgenAvgifter restores the original values afterwards.
            indata.aktivNVH = CTMath.PosValue(indata.aktivNVH - indata.sjukpenningIAktivNVH - indata.uppdragsBeloppINVH);
            indata.passivNVH = CTMath.PosValue(indata.passivNVH - indata.sjukpenningIPassivNVH - indata.uppdragsBeloppINVH);
        }

        public virtual void EgenAvgifterCalculate(double underlag)
        {
            // A base under 1000 gives no fees at all, and the reduction step is skipped.
            if (underlag < 1000)
            {
                utdata.egenAvgifter = 0;
                utdata.sjukforsakringsAvgift = 0;
                utdata.efterlevandeAvgift = 0;
                utdata.aldersAvgift = 0;
                utdata.foraldraForsakringsAvgift = 0;
                utdata.arbetsSkadeAvgift = 0;
                utdata.arbetsmarknadsAvgift = 0;
                utdata.loneAvgift = 0;
            }
            else
            {
                if (indata.sjukforsakringsProcent_NY == 0)
                    utdata.sjukforsakringsAvgift = 0;
                else
                {
                    double myUnderlagLagre = 0;
                    double myUnderlagHogre = 0;

                    // When the chosen sickness rate differs from the maximum and income exceeds
                    // 7.5 base amounts, the part above the threshold (less inkomstUtanSjukpenning)
                    // is charged at the maximum rate.
                    if (indata.MAX_SJUKFORSAKRINGS_PROCENT_NY != indata.sjukforsakringsProcent_NY && (indata.aktivNVH + indata.annatForvarvsArbete + indata.inkomstUtanSjukpenning > 7.5 * indata.BASBELOPP))
                    {
                        myUnderlagLagre = CTMath.PosValue(7.5 * indata.BASBELOPP - indata.inkomstUtanSjukpenning);
                        myUnderlagHogre = indata.aktivNVH + indata.annatForvarvsArbete - myUnderlagLagre;
                    }
                    else
                    {
                        myUnderlagLagre = underlag;
                        myUnderlagHogre = 0;
                    }

                    utdata.sjukforsakringsAvgift = CTMath.RoundDown(myUnderlagLagre * indata.sjukforsakringsProcent_NY / 100 + myUnderlagHogre * indata.MAX_SJUKFORSAKRINGS_PROCENT_NY / 100);
                }

                // Each other fee is its rate on the full base, and egenAvgifter is their sum
                // before reductions.
                utdata.efterlevandeAvgift = CTMath.RoundDown(underlag * indata.efterlevandeProcent / 100);
                utdata.aldersAvgift = CTMath.RoundDown(underlag * indata.aldersProcent / 100);
                utdata.foraldraForsakringsAvgift = CTMath.RoundDown(underlag * indata.foraldraForsakringsProcent / 100);
                utdata.arbetsSkadeAvgift = CTMath.RoundDown(underlag * indata.arbetsSkadeProcent / 100);
                utdata.arbetsmarknadsAvgift = CTMath.RoundDown(underlag * indata.arbetsmarknadsAvgiftsProcent / 100);
                utdata.loneAvgift = CTMath.RoundDown(underlag * indata.loneAvgiftsProcent / 100);
                utdata.egenAvgifter = utdata.sjukforsakringsAvgift + utdata.efterlevandeAvgift + utdata.aldersAvgift + utdata.foraldraForsakringsAvgift + utdata.arbetsSkadeAvgift + utdata.arbetsmarknadsAvgift + utdata.loneAvgift;
                // Reductions are computed on the base without annatForvarvsArbete.
                EgenAvgifterNedSattning(CTMath.PosValue(underlag - indata.annatForvarvsArbete));
            }
        }

        /// <summary>
        /// Reduces the own contributions for the support area and the general reduction, and
        /// records each fee after reduction in the current* fields.
        /// </summary>
        public virtual void EgenAvgifterNedSattning(double underlag)
        {
            double born = indata.orgYear;
            double PENSIONARSAR = FormatString.StringToDouble(indata.PENSIONARSAR);
            // Lies between the two pensioner years, exclusive on both sides, using orgYear set by
            // Compute.
            bool is65ar = born < PENSIONARSAR && born > FormatString.StringToDouble(indata.PENSIONARSAR_GAMLA_SYSTEMET);
            double nedSatt = 0;

            bool generallNedsatting = true;
            if (!indata.fortidsPension && !indata.avliditUnderAret)
            {
                utdata.totalEgenAvgKronor = utdata.sjukforsakringsAvgift + utdata.efterlevandeAvgift + utdata.aldersAvgift + utdata.foraldraForsakringsAvgift + utdata.arbetsSkadeAvgift + utdata.arbetsmarknadsAvgift + utdata.loneAvgift;

                utdata.nedsattningStodomrade = 0;
                // The support area applies only at exactly 10 percent: 10 percent of the base, up
                // to 18000. For youth the reduction cannot reach into the old-age fee.
                if (indata.stodOmradesProcent == 10)
                {
                    double avgiftsunderlag = 0;

                    if (indata.underlagForetagsStod > 0)
                        avgiftsunderlag = indata.underlagForetagsStod;
                    else
                        avgiftsunderlag = underlag;

                    if (IsUngdom() == true)
                    {
                        utdata.nedsattningStodomrade = CTMath.MinValue(indata.stodOmradesProcent / 100.0 * avgiftsunderlag, 18000);
                        utdata.nedsattningStodomrade = CTMath.MinValue(utdata.totalEgenAvgKronor - utdata.aldersAvgift, utdata.nedsattningStodomrade);
                    }
                    else
                        utdata.nedsattningStodomrade = CTMath.MinValue(indata.stodOmradesProcent / 100.0 * avgiftsunderlag, 18000);
                }

                // Limited by 85200 minus reductions already used on wage and own contributions.
                // For example, 80000 already used leaves 5200.
                utdata.summaStodomrade = CTMath.PosValue(CTMath.MinValue(85200 - (indata.nedsStodomradeArbAvg + indata.nedsStodomradeEgenavg), utdata.nedsattningStodomrade));
                utdata.totalNedsEgenAvg = utdata.summaStodomrade;

                if (utdata.totalNedsEgenAvg < 0)
                    utdata.totalNedsEgenAvg = 0;

                utdata.egenAvgifter = CTMath.PosValue(utdata.totalEgenAvgKronor - utdata.totalNedsEgenAvg);
            }

            // Those in the near-pensioner years, and those born 1938 or later with full or early
            // pension and earned income, pay only the old-age fee, with no support reduction.
            if ((is65ar) || ((indata.helAldersPension || indata.fortidsPension) && (indata.aktivNVH > 0 || indata.annatForvarvsArbete > 0) && IsBorn1938OrLater()))
            {
                utdata.totalEgenAvgProcent = indata.aldersProcent;
                utdata.totalEgenAvgKronor = utdata.aldersAvgift;
                utdata.nedsattningStodomrade = 0;

                utdata.summaStodomrade = CTMath.PosValue(CTMath.MinValue(85200 - (indata.nedsStodomradeArbAvg + indata.nedsStodomradeEgenavg), utdata.nedsattningStodomrade));
                utdata.totalNedsEgenAvg = utdata.summaStodomrade;
                utdata.egenAvgifter = CTMath.PosValue(utdata.totalEgenAvgKronor - utdata.totalNedsEgenAvg);
            }

            // Starts at zero, so in this first pass each fee after reduction equals its full fee.
            double underlagReducering = 0;

            if (indata.arbetsmarknadsAvgiftsProcent > 0 && !indata.fortidsPension && !is65ar && !indata.helAldersPension && !indata.avliditUnderAret)
            {
                utdata.currentArbetsmarknadsAvgiftEfterNeds = CTMath.PosValue(utdata.arbetsmarknadsAvgift - underlagReducering);
                underlagReducering = CTMath.PosValue(underlagReducering - utdata.arbetsmarknadsAvgift);
            }

            if (indata.sjukforsakringsProcent_NY > 0 && !indata.fortidsPension && !is65ar && !indata.helAldersPension && !indata.avliditUnderAret)
            {
                utdata.currentSjukforsakringsAvgiftEfterNeds = CTMath.PosValue(utdata.sjukforsakringsAvgift - underlagReducering);
                underlagReducering = CTMath.PosValue(underlagReducering - utdata.sjukforsakringsAvgift);
            }

            if (indata.arbetsSkadeProcent > 0 && !indata.fortidsPension && !is65ar && !indata.helAldersPension && !indata.avliditUnderAret)
            {
                utdata.currentArbetsSkadeAvgiftEfterNeds = CTMath.PosValue(utdata.arbetsSkadeAvgift - underlagReducering);
                underlagReducering = CTMath.PosValue(underlagReducering - utdata.arbetsSkadeAvgift);
            }

            if (indata.efterlevandeProcent > 0 && !indata.fortidsPension && !is65ar && !indata.helAldersPension && !indata.avliditUnderAret)
            {
                utdata.currentEfterlevandeAvgiftEfterNeds = CTMath.PosValue(utdata.efterlevandeAvgift - underlagReducering);
                underlagReducering = CTMath.PosValue(underlagReducering - utdata.efterlevandeAvgift);
            }

            if (indata.foraldraForsakringsProcent > 0 && !indata.fortidsPension && !is65ar && !indata.helAldersPension && !indata.avliditUnderAret)
            {
                utdata.currentForaldraForsakringsAvgiftEfterNeds = CTMath.PosValue(utdata.foraldraForsakringsAvgift - underlagReducering);
                underlagReducering = CTMath.PosValue(underlagReducering - utdata.foraldraForsakringsAvgift);
            }

            // The old-age fee is never reduced here.
            if (indata.aldersProcent > 0 && !indata.avliditUnderAret)
                utdata.currentAldersAvgiftEfterNeds = utdata.aldersAvgift;

            if (indata.loneAvgiftsProcent > 0 && !indata.fortidsPension && !is65ar && !indata.helAldersPension && !indata.avliditUnderAret)
                utdata.currentLoneAvgiftEfterNeds = utdata.loneAvgift;

            // The automatic general reduction is 7.5 percent of a base above 40000, capped at
            // 15000; 100000 gives 7500. Manual entries are capped at 15000 as well.
            if (!indata.helAldersPension && !indata.fortidsPension && !indata.avliditUnderAret && !IsPensionar() && !indata.dodsbo && !indata.dodsbo1991EllerTidigare)
            {
                if (indata.raknarGenerellNedsAuto && underlag > 40000.0)
                {
                    utdata.nedsGenerell = CTMath.MinValue(underlag * 0.075, 15000.0);
                    utdata.nedsGenerellSumma = utdata.nedsGenerell;
                    nedSatt = utdata.nedsGenerellSumma;
                    indata.nedsGenerellSjalvSumma = 0.0;
                }
                else if (!indata.raknarGenerellNedsAuto)
                {
                    utdata.nedsGenerellSumma = 0.0;
                    indata.nedsGenerellSjalvSumma = CTMath.MinValue(indata.nedsGenerellSjalvSumma, 15000.0);
                    nedSatt = indata.nedsGenerellSjalvSumma;
                }
            }
            else
                generallNedsatting = false;

            if (nedSatt < 0)
                nedSatt = 0;

            // Added on top of any support-area reduction.
            utdata.totalNedsEgenAvg = utdata.totalNedsEgenAvg + nedSatt;
            utdata.egenAvgifter = CTMath.PosValue(utdata.totalEgenAvgKronor - utdata.totalNedsEgenAvg);

            // This second pass spreads the reduction over the fees in order, each taking what it
            // can and passing the rest on. For example, 7500 against a sickness fee of 3000 leaves
            // that fee at 0 and passes 4500 to the parental-insurance fee.
            if (indata.stodOmradesProcent == 10.0 | generallNedsatting)
            {
                if (generallNedsatting)
                {
                    underlagReducering += nedSatt;
                }

                underlagReducering += utdata.summaStodomrade;
                // Active income with full old-age pension, or the near-pensioner years, get no
                // spreading.
                if ((indata.aktivNVH > 0 && indata.helAldersPension) | is65ar)
                    underlagReducering = 0;

                // The wage fee takes a share only when the general reduction is not in effect.
                if (!generallNedsatting && indata.loneAvgiftsProcent > 0 && !indata.fortidsPension && !is65ar && !indata.helAldersPension && !indata.avliditUnderAret)
                {
                    double myLonReg = CTMath.PosValue(underlagReducering - utdata.currentLoneAvgiftEfterNeds);
                    utdata.currentLoneAvgiftEfterNeds = CTMath.PosValue(utdata.currentLoneAvgiftEfterNeds - underlagReducering);
                    underlagReducering = myLonReg;
                }

                if (indata.sjukforsakringsProcent_NY > 0 && !indata.fortidsPension && !is65ar && !indata.helAldersPension && !indata.avliditUnderAret)
                {
                    double mySjukReg = CTMath.PosValue(underlagReducering - utdata.currentSjukforsakringsAvgiftEfterNeds);
                    utdata.currentSjukforsakringsAvgiftEfterNeds = CTMath.PosValue(utdata.currentSjukforsakringsAvgiftEfterNeds - underlagReducering);
                    underlagReducering = mySjukReg;
                }

                if (indata.foraldraForsakringsProcent > 0 && !indata.fortidsPension && !is65ar && !indata.helAldersPension && !indata.avliditUnderAret)
                {
                    double myForaldraReg = CTMath.PosValue(underlagReducering - utdata.currentForaldraForsakringsAvgiftEfterNeds);
                    utdata.currentForaldraForsakringsAvgiftEfterNeds = CTMath.PosValue(utdata.currentForaldraForsakringsAvgiftEfterNeds - underlagReducering);
                    underlagReducering = myForaldraReg;
                }

                if (indata.arbetsSkadeProcent > 0 && !indata.fortidsPension && !is65ar && !indata.helAldersPension && !indata.avliditUnderAret)
                {
                    double myArbetsSkadeReg = CTMath.PosValue(underlagReducering - utdata.currentArbetsSkadeAvgiftEfterNeds);
                    utdata.currentArbetsSkadeAvgiftEfterNeds = CTMath.PosValue(utdata.currentArbetsSkadeAvgiftEfterNeds - underlagReducering);
                    underlagReducering = myArbetsSkadeReg;
                }

                if (indata.efterlevandeProcent > 0 && !indata.fortidsPension && !is65ar && !indata.helAldersPension && !indata.avliditUnderAret)
                {
                    double myEfterlevReg = CTMath.PosValue(underlagReducering - utdata.currentEfterlevandeAvgiftEfterNeds);
                    utdata.currentEfterlevandeAvgiftEfterNeds = CTMath.PosValue(utdata.currentEfterlevandeAvgiftEfterNeds - underlagReducering);
                    underlagReducering = myEfterlevReg;
                }
            }

            // Old-system pensioners end up with no own contributions.
            if (IsPensionarGamlaSystemet())
                utdata.egenAvgifter = 0;
        }

        /// <summary>
        /// Settles fees and payroll taxes by pension status. Pensioners born 1938 or later, or
        /// those with full old-age pension, lose every fee except the old-age fee and pay payroll
        /// tax on passivNVH and pension costs plus the pensioner rate on active income. Estates,
        /// those deceased during the year and some full-pension cases pay payroll tax only.
        /// </summary>
        public virtual void EgenAvgifterSetValues(double underlag)
        {
            double myMin = 0;
            string born = "";

            if (indata.pNr.Length > 2)
                born = "19" + indata.pNr.Substring(0, 2);

            double myBorn = FormatString.StringToDouble(born);
            double PENSIONARSAR = FormatString.StringToDouble(indata.PENSIONARSAR);
            // Uses the "19" prefix directly, unlike EgenAvgifterNedSattning, which reads orgYear.
            bool is65ar = myBorn < PENSIONARSAR && myBorn > FormatString.StringToDouble(indata.PENSIONARSAR_GAMLA_SYSTEMET);

            // passivNVH under 1000 is ignored.
            if (indata.passivNVH < 1000)
                indata.passivNVH = 0;

            if (IsBorn1938OrLater() && IsPensionar() && !indata.avliditUnderAret || (IsBorn1938OrLater() && indata.helAldersPension && !indata.avliditUnderAret))
            {

                // Old-system pensioners on full pension pay payroll tax on aktivNVH, which is
                // carried into loneSkatt through myMin.
                if (IsPensionarGamlaSystemet() && indata.helAldersPension)
                {
                    myMin = CTMath.RoundDown(1, CTMath.RoundDown(100, indata.aktivNVH) * indata.LONESKATTS_PROCENT / 100);
                }

                indata.sjukforsakringsProcent_NY = 0;
                indata.efterlevandeProcent = 0;
                indata.foraldraForsakringsProcent = 0;
                indata.arbetsSkadeProcent = 0;
                indata.loneAvgiftsProcent = 0;
                indata.arbetsmarknadsAvgiftsProcent = 0;
                utdata.sjukforsakringsAvgift = 0;
                utdata.efterlevandeAvgift = 0;
                utdata.foraldraForsakringsAvgift = 0;
                utdata.arbetsSkadeAvgift = 0;
                utdata.arbetsmarknadsAvgift = 0;
                utdata.loneAvgift = 0;
                indata.aktivNVH_Pensionarer = indata.aktivNVH + indata.annatForvarvsArbete;

                if (indata.aktivNVH_Pensionarer < 1000)
                    indata.aktivNVH_Pensionarer = 0;

                if (!IsBorn1938OrLater() && !indata.helAldersPension || (IsPensionarGamlaSystemet() && indata.helAldersPension))
                    utdata.aldersAvgift = 0;

                if (IsBorn1938OrLater() && indata.helAldersPension)
                    utdata.egenAvgifter = utdata.currentAldersAvgiftEfterNeds;

                // The parameter is overwritten here by passivNVH after RoundDown(100, …).
                underlag = CTMath.RoundDown(100, indata.passivNVH);

                double myAggregat = indata.passivNVH + indata.underlagPensionsPremieSkatt + indata.underlagPensionskostnader;

                myAggregat = myAggregat * indata.LONESKATTS_PROCENT / 100;
                double loneavgiftPensionarer = indata.aktivNVH_Pensionarer * indata.LONEAVGIFT_PROCENT_PENSIONARER / 100;

                // Payroll tax on passivNVH and pension costs, plus the pensioner rate on aktivNVH
                // and annatForvarvsArbete.
                utdata.loneSkatt = myMin + CTMath.RoundDown(1, myAggregat + loneavgiftPensionarer);

                // New-system pensioners without full pension: myMin becomes the pensioner fee on
                // active plus other earned income, and it feeds the special payroll tax.
                if (!IsPensionarGamlaSystemet() && !indata.helAldersPension && IsPensionar())
                {
                    myAggregat = indata.aktivNVH + indata.annatForvarvsArbete;
                    myAggregat = myAggregat * indata.LONEAVGIFT_PROCENT_PENSIONARER / 100;
                    myMin = CTMath.RoundDown(1, myAggregat);
                }

                utdata.sarskildLoneSkatt = myMin + CTMath.RoundDown(1, indata.passivNVH * indata.LONESKATTS_PROCENT / 100);

                // The ingaEgenAvgifter flag clears everything in this branch.
                if (indata.ingaEgenAvgifter)
                {
                    utdata.egenAvgifter = 0;
                    utdata.loneSkatt = 0;
                    utdata.sarskildLoneSkatt = 0;

                    indata.aldersProcent = 0;
                    utdata.aldersAvgift = 0;
                }

            }
            else
            {
                // For those deceased during the year, estates, and full pension outside the
                // near-pensioner and old-system groups, all fees are zero. For the deceased,
                // payroll tax covers passivNVH, aktivNVH and annatForvarvsArbete.
                if (indata.avliditUnderAret || indata.dodsbo || indata.dodsbo1991EllerTidigare || (indata.helAldersPension && !is65ar && !IsPensionarGamlaSystemet()))
                {
                    if (indata.aktivNVH < 1000)
                        indata.aktivNVH = 0;

                    underlag = indata.passivNVH + indata.aktivNVH + CTMath.RoundDown(100, indata.annatForvarvsArbete);
                    utdata.egenAvgifter = 0;
                    indata.sjukforsakringsProcent_NY = 0;
                    indata.efterlevandeProcent = 0;
                    indata.foraldraForsakringsProcent = 0;
                    indata.arbetsSkadeProcent = 0;
                    indata.aldersProcent = 0;
                    indata.loneAvgiftsProcent = 0;
                    indata.arbetsmarknadsAvgiftsProcent = 0;

                    utdata.sjukforsakringsAvgift = 0;
                    utdata.efterlevandeAvgift = 0;
                    utdata.foraldraForsakringsAvgift = 0;
                    utdata.aldersAvgift = 0;
                    utdata.arbetsSkadeAvgift = 0;
                    utdata.arbetsmarknadsAvgift = 0;
                    utdata.loneAvgift = 0;

                    if (indata.avliditUnderAret)
                    {
                        utdata.loneSkatt = CTMath.RoundDown(1, (underlag + indata.underlagPensionsPremieSkatt + indata.underlagPensionskostnader) * indata.LONESKATTS_PROCENT / 100);
                        utdata.sarskildLoneSkatt = utdata.loneSkatt;
                    }
                }
                else
                    underlag = indata.passivNVH;

                indata.aktivNVH_Pensionarer = 0;
                // Others pay payroll tax on the base plus pension costs; the special payroll tax
                // leaves out pension costs.
                if (!indata.avliditUnderAret)
                {
                    utdata.loneSkatt = CTMath.RoundDown(1, (underlag + indata.underlagPensionsPremieSkatt + indata.underlagPensionskostnader) * indata.LONESKATTS_PROCENT / 100);
                    utdata.sarskildLoneSkatt = CTMath.RoundDown(1, underlag * indata.LONESKATTS_PROCENT / 100);
                }
                utdata.summaForvarintakter = indata.sjukpenningIPassivNVH;

                if (!indata.avliditUnderAret && !indata.dodsbo && !indata.dodsbo1991EllerTidigare)
                {
                    // For the near-pensioner or old-system groups, the pensioner rate on active
                    // plus other earned income is added when both NVH values are non-zero, or when
                    // the base is zero.
                    if (is65ar || IsPensionarGamlaSystemet())
                    {
                        myMin = 0;
                        indata.aktivNVH_Pensionarer = indata.aktivNVH + indata.annatForvarvsArbete;

                        if (indata.aktivNVH != 0 && indata.passivNVH != 0)
                        {
                            myMin = CTMath.RoundDown(1, (underlag + indata.underlagPensionsPremieSkatt + indata.underlagPensionskostnader) * indata.LONESKATTS_PROCENT / 100);
                            utdata.loneSkatt = myMin + CTMath.RoundDown(1, indata.aktivNVH_Pensionarer * indata.LONEAVGIFT_PROCENT_PENSIONARER / 100);
                            utdata.sarskildLoneSkatt = utdata.sarskildLoneSkatt + CTMath.RoundDown(1, indata.aktivNVH_Pensionarer * indata.LONEAVGIFT_PROCENT_PENSIONARER / 100);
                        }
                        else if (underlag == 0)
                        {
                            myMin = CTMath.RoundDown(1, (underlag + indata.underlagPensionsPremieSkatt + indata.underlagPensionskostnader) * indata.LONESKATTS_PROCENT / 100);
                            utdata.loneSkatt = myMin + CTMath.RoundDown(1, indata.aktivNVH_Pensionarer * indata.LONEAVGIFT_PROCENT_PENSIONARER / 100);
                            utdata.sarskildLoneSkatt = CTMath.RoundDown(1, indata.aktivNVH_Pensionarer * indata.LONEAVGIFT_PROCENT_PENSIONARER / 100);
                        }
                    }
                }

                // Early pension zeroes every fee except the old-age fee.
                if (indata.fortidsPension)
                {
                    indata.sjukforsakringsProcent_NY = 0;
                    indata.efterlevandeProcent = 0;
                    indata.foraldraForsakringsProcent = 0;
                    indata.arbetsSkadeProcent = 0;
                    indata.loneAvgiftsProcent = 0;
                    indata.arbetsmarknadsAvgiftsProcent = 0;
                    utdata.sjukforsakringsAvgift = 0;
                    utdata.efterlevandeAvgift = 0;
                    utdata.foraldraForsakringsAvgift = 0;
                    utdata.arbetsSkadeAvgift = 0;
                    utdata.arbetsmarknadsAvgift = 0;
                    utdata.loneAvgift = 0;

                }
                else if (indata.ingaEgenAvgifter)
                {
                    utdata.egenAvgifter = 0;
                    utdata.loneSkatt = 0;
                    utdata.sarskildLoneSkatt = 0;

                    indata.sjukforsakringsProcent_NY = 0;
                    indata.efterlevandeProcent = 0;
                    indata.foraldraForsakringsProcent = 0;
                    indata.arbetsSkadeProcent = 0;
                    indata.aldersProcent = 0;
                    indata.loneAvgiftsProcent = 0;
                    indata.arbetsmarknadsAvgiftsProcent = 0;

                    utdata.sjukforsakringsAvgift = 0;
                    utdata.efterlevandeAvgift = 0;
                    utdata.foraldraForsakringsAvgift = 0;
                    utdata.aldersAvgift = 0;
                    utdata.arbetsSkadeAvgift = 0;
                    utdata.arbetsmarknadsAvgift = 0;
                    utdata.loneAvgift = 0;
                }
            }

            // Totals for the forms: sick pay in passivNVH plus the pensioners' active income.
            utdata.summaForvarintakter = indata.sjukpenningIPassivNVH + indata.aktivNVH_Pensionarer;
            utdata.summaPensionskostnader = indata.underlagPensionsPremieSkatt + indata.underlagPensionskostnader;
        }

        public virtual void EgenAvgifter()
        {
            // Runs Init, Calculate and SetValues in that order on temporarily changed inputs,
            // copies rates and fees into the current* fields, and restores four inputs. The base
            // is active plus other earned income, or other earned income alone for old-system
            // pensioners.
            double grundlagEgenAvgifter = 0;
            double myAktivNVH = indata.aktivNVH;
            double myPassivNVH = indata.passivNVH;
            double myAnnatForvarvsArbete = indata.annatForvarvsArbete;
            double mySjukpenningIAktivNVH = indata.sjukpenningIAktivNVH;

            this.EgenAvgifterInit();

            if(!IsPensionarGamlaSystemet())
                grundlagEgenAvgifter = CTMath.RoundDown(1, indata.aktivNVH + indata.annatForvarvsArbete);
            else
                grundlagEgenAvgifter = CTMath.RoundDown(1, indata.annatForvarvsArbete);

            this.EgenAvgifterCalculate(grundlagEgenAvgifter);
            this.EgenAvgifterSetValues(grundlagEgenAvgifter);

            utdata.currentSjukforsakringsProcent_NY = indata.sjukforsakringsProcent_NY;
            utdata.currentEfterlevandeAvgiftProcent = indata.efterlevandeProcent;
            utdata.currentForaldraForsakringsAvgiftProcent = indata.foraldraForsakringsProcent;
            utdata.currentAldersAvgiftProcent = indata.aldersProcent;
            utdata.currentArbetsSkadeProcent = indata.arbetsSkadeProcent;
            utdata.currentLoneAvgiftsProcent = indata.loneAvgiftsProcent;
            utdata.currentArbetsmarknadsAvgiftsProcent = indata.arbetsmarknadsAvgiftsProcent;

            utdata.currentSjukforsakringsAvgift = utdata.sjukforsakringsAvgift;
            utdata.currentEfterlevandeAvgift = utdata.efterlevandeAvgift;
            utdata.currentForaldraForsakringsAvgift = utdata.foraldraForsakringsAvgift;
            utdata.currentAldersAvgift = utdata.aldersAvgift;
            utdata.currentArbetsSkadeAvgift = utdata.arbetsSkadeAvgift;
            utdata.currentArbetsmarknadsAvgift = utdata.arbetsmarknadsAvgift;
            utdata.currentLoneAvgift = utdata.loneAvgift;

            // Restored because Init and SetValues overwrite these inputs during the calculation.
            indata.aktivNVH = myAktivNVH;
            indata.passivNVH = myPassivNVH;
            indata.annatForvarvsArbete = myAnnatForvarvsArbete;
            indata.sjukpenningIAktivNVH = mySjukpenningIAktivNVH;
        }

        public virtual void FastighetsSkatt()
        {
            // Each base is taxed at its own rate and rounded separately before summing, so the
            // result can differ from rounding the total.
            utdata.summaTaxUnderlag = indata.smahusFullSkatt + indata.smahusHalvSkatt + indata.tomtSmahusHusUnderUppforande + indata.tomtHyreshusUnderUppforande + indata.hyreshusFullSkatt + indata.hyreshusHalvSkatt + indata.lokaler + indata.industri + indata.vattenkraft + indata.elproduktionsenhet + indata.vindkraftverk;
            utdata.FastighetsSkatt = CTMath.RoundDown(1, 0.0075 * indata.smahusFullSkatt) + CTMath.RoundDown(1, 0.00375 * (indata.smahusHalvSkatt)) + CTMath.RoundDown(1, 0.01 * (indata.tomtSmahusHusUnderUppforande)) + CTMath.RoundDown(1, 0.004 * (indata.tomtHyreshusUnderUppforande)) + CTMath.RoundDown(1, 0.003 * indata.hyreshusFullSkatt) + CTMath.RoundDown(1, 0.0015 * indata.hyreshusHalvSkatt) + CTMath.RoundDown(1, 0.01 * indata.lokaler) + CTMath.RoundDown(1, 0.005 * indata.industri) + CTMath.RoundDown(1, 0.022 * indata.vattenkraft) + CTMath.RoundDown(1, 0.002 * indata.vindkraftverk);
        }

        public virtual void GrundAvdrag()
        {
            // Estates, zero months in Sweden and GD get no basic deduction.
            if (indata.dodsbo || indata.dodsbo1991EllerTidigare || indata.manaderISverige == 0 || indata.Gd)
            {
                utdata.grundAvdrag = 0;
                return;
            }

            // For those who moved in during January, the deduction is prorated by months and
            // capped by GrundAvdragsTak. For example, BASBELOPP 50000 and 6 months give 7325
            // before RoundUp(100, …).
            if (indata.inflyttadJanuariBeskAr == true)
            {
                double myGA = CTMath.RoundUp(100, indata.BASBELOPP * 0.293 * indata.manaderISverige / 12);
                utdata.grundAvdrag = CTMath.MinValue(utdata.GrundAvdragsTak, myGA);
                return;
            }

            // Both branches take the same amount from GrundAvdragLontagare. This branch also
            // records nedsattPension and whether the deduction is positive.
            if (!IsBorn1938OrLater() || !indata.aldersPension)
            {
                utdata.nedsattPension = indata.GRUNDAVDRAG_PENSIONARS_VIKT * CTMath.PosValue(utdata.TaxeradForvarvsInkomst);
                utdata.vanligtGrundAvdragAnvands = (GrundAvdragLontagare(utdata.TaxeradInkomst, utdata.GrundAvdragsTak, (long)indata.manaderISverige) > 0);
                utdata.grundAvdrag = GrundAvdragLontagare(utdata.TaxeradInkomst, utdata.GrundAvdragsTak, (long)indata.manaderISverige);
            }
            else
                utdata.grundAvdrag = GrundAvdragLontagare(utdata.TaxeradInkomst, utdata.GrundAvdragsTak, (long)indata.manaderISverige);
        }

        public virtual void PreliminarSkatt()
        {
            // Skipped when preliminary tax comes from elsewhere. F-tax is the product of the two
            // fields only when both are non-zero; otherwise preliminarFSkatt keeps its value.
            if (indata.getFromPreliminar == false)
            {
                if (indata.Fskatt != 0 && indata.SAskatt != 0)
                {
                    indata.preliminarFSkatt = indata.Fskatt * indata.SAskatt;
                }

                utdata.SumNRV_KL_KU = indata.KU_KLskatt + indata.preliminarASkatt;
                utdata.SumK10_RU_KU = indata.preliminarKSkatt + indata.RUFR_KUskatt;
                utdata.preliminarSkatt = indata.preliminarFSkatt + utdata.SumK10_RU_KU + utdata.SumNRV_KL_KU + indata.ovrigPrelskatt;
            }
        }

        public virtual void Skatter()
        {
            // The final tax is the sum of all taxes and fees less skatteReduktion. KIRanta and the
            // balance step build on it.
            utdata.summaSkatt = utdata.KommunalSkatt + utdata.statligInkomstSkatt + utdata.StatligSkattKap + utdata.egenAvgifter + utdata.allmanSjukforsakringsavgift + utdata.loneSkatt + utdata.FastighetsSkatt + utdata.avkastningsSkatt + utdata.expansionsmedelsSkatt + utdata.pensionsAvgift;
            utdata.slutligSkatt = utdata.summaSkatt - utdata.skatteReduktion;

            // choice 4 copies the components into the marginal fields. That marginal total leaves
            // out capital, property, return and expansion tax.
            if (choice == 4)
            {
                utdata.marginalSkattKommunalSkatt = utdata.KommunalSkatt;
                utdata.marginalSkattStatligSkatt = utdata.statligInkomstSkatt;
                utdata.marginalSkattEgenavgLoneskatt = utdata.loneSkatt + utdata.egenAvgifter;
                utdata.marginalSkattPensionsavgift = utdata.pensionsAvgift;
                utdata.marginalSkattSkatteReduktion = utdata.skatteReduktion;
                utdata.marginalSkattSlutligSkatt = utdata.KommunalSkatt + utdata.statligInkomstSkatt + utdata.egenAvgifter + utdata.loneSkatt + utdata.pensionsAvgift - utdata.skatteReduktion;
            }
        }

        public virtual void Skattereduktion()
        {
            // Every part is reset, so a GD run, which skips the block below, ends with zero parts.
            utdata.takReduktion = 0;
            utdata.maxReduktion = 0;
            utdata.reduktionKapital = 0;
            utdata.reduktionRiskKapital = 0;
            utdata.reduktionForvarvsInkomst = 0;
            utdata.reduktionFastighetsSkatt = 0;
            utdata.reduktionPensionsAvgift = 0;
            utdata.reduktionForvarvsInkomstPensionar = 0;
            utdata.reduktionSarskild = 0;
            utdata.reduktionJobbSkatteAvdrag = 0;
            utdata.reduktionROTRUT = 0;
            utdata.reduktionGava = 0;
            utdata.reduktionMikroEl = 0;
            utdata.reduktionSjukAkt = 0;

            if (!indata.Gd)
            {
                double myReduktion = 0;
                double faktor = 0;
                double temp = 0;
                double temp1 = 0;

                // A capital deficit gives 30 percent of the first 100000 and 21 percent beyond,
                // plus the investor deduction at KAPSKATT. For example, a deficit of 150000 gives
                // 30000 + 10500 = 40500.
                if (utdata.InkomstKap < 0)
                {
                    double myBeskattningsbarInk = 0;
                    // Both routes recover beskattningsbarInkomstKap, since InkomstKap removed the
                    // interest and this step adds it back.
                    if (!indata.manuelTransfer)
                        myBeskattningsbarInk = utdata.SumKapital + (indata.PositivRanta - indata.NegativRanta);
                    else
                        myBeskattningsbarInk = indata.beskattningsbarInkomstKap;

                    double myInvestAvdrag = indata.investerarAvdrag;
                    if(myBeskattningsbarInk < 0)
                    {
                        temp = CTMath.MinValue(CTMath.AbsValue(myBeskattningsbarInk), 100000) * 0.30;
                        temp1 = CTMath.PosValue((CTMath.AbsValue(myBeskattningsbarInk) - 100000) * 0.21);
                        faktor = CTMath.AbsValue(myInvestAvdrag * indata.KAPSKATT);
                        myReduktion = temp + temp1 + faktor;
                    }
                    else
                    {
                        // When the amount is non-negative before the investor deduction, the
                        // reduction is limited by the deduction's tax value.
                        temp = myBeskattningsbarInk + (myInvestAvdrag * -1.0);
                        myReduktion = CTMath.MinValue(CTMath.AbsNegValue(temp * indata.KAPSKATT), myInvestAvdrag * indata.KAPSKATT);
                    }

                    utdata.reduktionKapital = myReduktion;
                }

                // Risk capital from 10000 up gives 30 percent of at most 100000.
                if (indata.underlagRiskKapital > 9999)
                    utdata.reduktionRiskKapital = CTMath.PosValue(CTMath.RoundDown(1, 0.30 * CTMath.MinValue(100000, indata.underlagRiskKapital)));

                utdata.reduktionJobbSkatteAvdrag = CalcJobbSkattReduction();
                utdata.reduktionSjukAkt = CalcSjukAktReduction();
                utdata.reduktionPensionsAvgift = CTMath.PosValue(CTMath.RoundDown(100, utdata.pensionsAvgift));
                // Scaled from INKOMSTBASBELOPP with the ratio cut to four decimals. The result
                // caps the property base per unit.
                double myBasAvrundat = CTMath.RoundUp(CTMath.RoundDown(CTMath.RoundDecimalsDown(4, ((indata.INKOMSTBASBELOPP) / 48000)) * 6000) / 0.0075);  //Avrundat uppåt till närmast hela 

                utdata.underlagFastighetReduktion = CTMath.MinValue(myBasAvrundat * indata.antalVardeEnheterFastighetsAvgift, indata.underlagFastighetsSkatt);
                utdata.reduktionFastighetsSkatt = CalcFastighetReduction();

                // The ceiling is the taxes that reductions may offset, including the rounded tax
                // on the expansion increase.
                utdata.takReduktion = utdata.statligInkomstSkatt + indata.kommunalInkomstSkatt + utdata.FastighetsSkatt + utdata.StatligSkattKap + CTMath.RoundDown(indata.EXPANSIONSMEDEL_PROCENT * indata.okningExpansionsmedel);
                double temp2 = utdata.reduktionKapital + utdata.reduktionRiskKapital + utdata.reduktionPensionsAvgift + indata.sjoSjoinkomstReduktion + utdata.reduktionFastighetsSkatt + utdata.reduktionSarskild + utdata.reduktionJobbSkatteAvdrag;

                // ROT/RUT fits only in the room left after the other reductions, up to 50000.
                utdata.reduktionROTRUT = CTMath.MinValue(50000, CTMath.MinValue(indata.prelReduktionROTRUT, CTMath.PosValue(utdata.takReduktion - temp2)));
                utdata.reduktionMikroEl = CTMath.MinValue(18000, indata.reduktionMikroEl * 0.6);
                utdata.maxReduktion = utdata.reduktionKapital + utdata.reduktionRiskKapital + utdata.reduktionPensionsAvgift + indata.sjoSjoinkomstReduktion + utdata.reduktionFastighetsSkatt + utdata.reduktionMikroEl + utdata.reduktionSarskild + utdata.reduktionJobbSkatteAvdrag + utdata.reduktionSjukAkt + CTMath.MinValue(50000, indata.prelReduktionROTRUT);

                // The net effect is that skatteReduktion is the smaller of maxReduktion and
                // takReduktion. For example, 30000 against 25000 gives 25000 and a kvatAttUtnytja
                // of 5000.
                if (utdata.maxReduktion > utdata.takReduktion)
                    utdata.skatteReduktion = CTMath.PosValue(utdata.maxReduktion - CTMath.PosValue(utdata.maxReduktion - utdata.takReduktion));
                else
                    utdata.skatteReduktion = utdata.maxReduktion;

                utdata.kvatAttUtnytja = CTMath.PosValue(utdata.maxReduktion - utdata.skatteReduktion);
            }
        }

        public virtual double CalcFastighetReduction()
        {
            // The reduction is the property rate times underlagFastighetReduktion, minus the
            // larger of a scaled floor and 4 percent of taxable income plus 4 percent of capital
            // income (floored at zero), and the result is floored at zero. For example, 1000000 at
            // 0.0075 gives 7500; with income 150000 (6000) and a lower floor, the reduction is
            // 1500.
            double myMin = 0;
            double has = 0;
            double tjana = 0;
            double temp = 0;
            double temp1 = 0;

            temp1 = utdata.SkattepliktigInkomst * 0.04;
            temp = utdata.InkomstKap * 0.04;
            tjana = temp1 + CTMath.PosValue(temp);
            double myBas = indata.BASBELOPP / 41000.0;
            myBas = CTMath.RoundDecimals(4, myBas);
            temp = CTMath.RoundDown(2800.0 * myBas);
            has = CTMath.MaxValue(temp, tjana);

            if (indata.helEllerHalvFastighetSkatt == 1)
                myMin = 0.0075;
            else
                myMin = 0.00375;

            return CTMath.PosValue(CTMath.RoundDown(utdata.underlagFastighetReduktion * myMin) - has);
        }

        public virtual double GetStatligInkomstSkatt(double aSkattepliktigInkomst)
        {
            // With income 800000, BRYTPUNKT 500000, BRYTPUNKT_HIGH 700000 and rates 0.2 and 0.05,
            // skatt20 is 40000 and skatt25 is 5000, a total of 45000. Every call overwrites both
            // utdata band figures.
            double skatt25 = CTMath.PosValue(indata.INKOMST_PROCENT_HIGH * (aSkattepliktigInkomst - indata.BRYTPUNKT_HIGH));
            utdata.statligSkatt25Skatt = skatt25;

            double skatt20 = CTMath.PosValue(indata.INKOMST_PROCENT * (CTMath.MinValue(aSkattepliktigInkomst, indata.BRYTPUNKT_HIGH) - indata.BRYTPUNKT));
            utdata.statligSkatt20Skatt = skatt20;

            return (skatt20 + skatt25);
        }

        public virtual double GrundAvdragLontagare(double totalInkomst, double grundAvdragsTak, long manaderISverige)
        {
            double myGrundAvdrag = 0;
            double nedsattGrundAvdrag = 0;

            // Bands by base amounts. For example, BASBELOPP 50000 and income 100000 (two base
            // amounts) give 11250 + 20000 = 31250.
            if (totalInkomst > 0 && totalInkomst <= 0.99 * indata.BASBELOPP)
                myGrundAvdrag = 0.423 * indata.BASBELOPP;
            else if (totalInkomst > 0.99 * indata.BASBELOPP && totalInkomst <= 2.72 * indata.BASBELOPP)
                myGrundAvdrag = 0.225 * indata.BASBELOPP + totalInkomst * 0.2;
            else if (totalInkomst > 2.72 * indata.BASBELOPP && totalInkomst <= 3.11 * indata.BASBELOPP)
                myGrundAvdrag = 0.77 * indata.BASBELOPP;
            else if (totalInkomst > 3.11 * indata.BASBELOPP && totalInkomst <= 7.88 * indata.BASBELOPP)
                myGrundAvdrag = 1.081 * indata.BASBELOPP - totalInkomst * 0.1;
            else if (totalInkomst > 7.88 * indata.BASBELOPP)
                myGrundAvdrag = 0.293 * indata.BASBELOPP;

            // Pensioners get an extra amount on top, from a finer set of bands.
            if (IsPensionar())
            {
                if (totalInkomst > 0 && totalInkomst <= 0.99 * indata.BASBELOPP)
                    nedsattGrundAvdrag = 0.687 * indata.BASBELOPP;
                else if (totalInkomst > 0.99 * indata.BASBELOPP && totalInkomst <= 1.11 * indata.BASBELOPP)
                    nedsattGrundAvdrag = 0.885 * indata.BASBELOPP - totalInkomst * 0.2;
                else if (totalInkomst > 1.11 * indata.BASBELOPP && totalInkomst <= 2.72 * indata.BASBELOPP)
                    nedsattGrundAvdrag = 0.609 * indata.BASBELOPP + totalInkomst * 0.049;
                else if (totalInkomst > 2.72 * indata.BASBELOPP && totalInkomst <= 3.11 * indata.BASBELOPP)
                    nedsattGrundAvdrag = 0.741 * indata.BASBELOPP;
                else if (totalInkomst > 3.11 * indata.BASBELOPP && totalInkomst <= 3.77 * indata.BASBELOPP)
                    nedsattGrundAvdrag = 0.43 * indata.BASBELOPP + totalInkomst * 0.1;
                else if (totalInkomst > 3.77 * indata.BASBELOPP && totalInkomst <= 5.4 * indata.BASBELOPP)
                    nedsattGrundAvdrag = 0.807 * indata.BASBELOPP;
                else if (totalInkomst > 5.4 * indata.BASBELOPP && totalInkomst <= 7.88 * indata.BASBELOPP)
                    nedsattGrundAvdrag = 0.753 * indata.BASBELOPP + totalInkomst * 0.01;
                else if (totalInkomst > 7.88 * indata.BASBELOPP && totalInkomst <= 12.43 * indata.BASBELOPP)
                    nedsattGrundAvdrag = 1.541 * indata.BASBELOPP - totalInkomst * 0.09;
                else if (totalInkomst > 12.43 * indata.BASBELOPP)
                    nedsattGrundAvdrag = 0.422 * indata.BASBELOPP;
            }

            // For a part year, a flat prorated amount replaces both, so the pensioner extra is
            // dropped. For example, 6 months with BASBELOPP 50000 give 7325 before RoundUp(100, …)
            // and the ceiling.
            if (manaderISverige != 12)
            {
                myGrundAvdrag = 0.293 * indata.BASBELOPP * manaderISverige / 12;
                myGrundAvdrag = CTMath.MinValue(grundAvdragsTak, CTMath.RoundUp(100, myGrundAvdrag));
            }
            else
            {
                myGrundAvdrag = CTMath.PosValue(myGrundAvdrag);
                nedsattGrundAvdrag = CTMath.PosValue(nedsattGrundAvdrag);
                // For a full year, the sum goes through RoundUp(100, …) and is capped by
                // grundAvdragsTak.
                myGrundAvdrag = CTMath.MinValue(grundAvdragsTak, CTMath.RoundUp(100, myGrundAvdrag + nedsattGrundAvdrag));
            }

            return CTMath.PosValue(myGrundAvdrag);
        }

        public virtual double GetTakNedsattningEgenavgifter
        {
            get { return 37080; }
        }
    }
}
