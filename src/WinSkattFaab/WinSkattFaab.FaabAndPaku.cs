/*
 * Computes per-year amounts, share counts and year-keyed constants from a company's tables, and a
 * chain of AnyForm fields. Each FAAB helper reads FaabForandring, FaabUttagenUtdelning or
 * FaabIndexUppraknat from GuideFaab.ftg when GuideFaab is set, and otherwise from
 * ActiveForetagFAAB. Several helpers take a previous-year row by matching column 1 to year - 1.
 * SetIndexUppraknadAnsUtgift rebuilds FaabIndexUppraknat, which GetIngaendeAnskKostIndex and
 * GetIngaendeSkillnadsbeloppIndex then sum, so it must run before them. The PAKU methods fill
 * AnyForm fields in a fixed order, with each step reading fields set earlier in the same call.
 */
namespace WinSkattFaab
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Linq;
    using System.Data;

    using CTM = CoreCommonTypes.CTMath;
    using CD = CoreCommonTypes.Date;


    public partial class WinSkattFaab
    {

        #region FAAB

        /// <summary>
        /// Returns the larger of two percentages of this row: column 3 and column 20, each
        /// multiplied by the rate in column 21 and divided by 100. Years before 2006 give 0, and
        /// from 2016 the larger value also passes through CTM.TruncValue.
        /// </summary>
        private static double GetMaxEK93Anskaffning(DataRow dr, int loopYear)
        {
            double lastPayedTnm = 0;
            double paymentValue = 0;
            double avkastning = 0;

            if (loopYear < 2006)
            {
                return 0;
            }

            // All three inputs are rounded to two decimals first, so the products are computed on
            // the amounts as two-decimal values, not on whatever extra precision the cells hold.
            lastPayedTnm = CTM.RoundDecimals(2, (double)dr[20]);
            paymentValue = CTM.RoundDecimals(2, (double)dr[3]);
            avkastning = CTM.RoundDecimals(2, (double)dr[21]);

            //Huvudregel regeln till och med 2015
            if (loopYear < 2016)
            {
                // Example for 2015: column 3 = 100000, column 20 = 120000 and rate 9.65 give 9650
                // and 11580, so 11580 is returned as is; the same inputs from 2016 on go through
                // TruncValue.
                return CTM.MaxValue(paymentValue * avkastning / 100, lastPayedTnm * avkastning / 100);
            }

            //Huvudregel regeln från och med 2016
            return CTM.TruncValue(CTM.MaxValue(paymentValue * avkastning / 100, lastPayedTnm * avkastning / 100));
        }

        /// <summary>
        /// Returns a share of the column 13 amount, scaled by the ratio of column 15 to column 16
        /// and capped at column 13 itself. The rule depends on the year band: before 2006 the
        /// result is 0, before 2012 column 14 is ignored, from 2012 any nonzero column 14 gives 0,
        /// and from 2016 the result also passes through CTM.TruncValue.
        /// </summary>
        private static double GetMinDelSchablon(DataRow dr, int loopYear)
        {
            double belopp = 0;
            double betaltBelopp = 0;
            double summaTotalt = 0;
            double kvotVar = 0;

            if (loopYear < 2006)
            {
                return 0;
            }
            else
            {
                belopp = CTM.RoundDecimals(2, (double)dr[13]);
                // kvotVar is not rounded like its neighbours, so the kvotVar == 0 tests below
                // compare the raw stored value exactly.
                kvotVar = (double)dr[14];
                betaltBelopp = CTM.RoundDecimals(2, (double)dr[15]);
                summaTotalt = CTM.RoundDecimals(2, (double)dr[16]);

                // Before 2012 only a zero total in column 16 gives 0; column 14 plays no part.
                if (loopYear < 2012)
                {
                    // The zero test keeps the division from running with a zero divisor, so a
                    // missing total gives 0 instead of an infinite or undefined share.
                    if (summaTotalt != 0)
                    {
                        // Example: belopp 159775, paid 50000, total 200000 give 39943.75. If paid
                        // exceeds the total, say 300000, the product 239662.5 is capped at 159775.
                        return CTM.MinValue(belopp * (betaltBelopp / summaTotalt), belopp);
                    }
                    else
                    {
                        return 0;
                    }
                }
                else if (loopYear < 2016)
                {
                    // From 2012 a nonzero column 14 switches this share off completely, whatever
                    // the amounts are.
                    if (kvotVar == 0 && summaTotalt != 0)
                    {
                        return CTM.MinValue(belopp * betaltBelopp / summaTotalt, belopp);
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    if (kvotVar == 0 && summaTotalt != 0)
                    {
                        // Same formula as the 2012–2015 band, with the capped value passed through
                        // CTM.TruncValue.
                        return CTM.TruncValue(CTM.MinValue(belopp * betaltBelopp / summaTotalt, belopp));
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }

        /// <summary>
        /// Resets all 28 columns, 0 to 27, of a result row: columns 1 and 25 get empty strings and
        /// every other column gets 0. The other helpers read several of these columns by index (3,
        /// 13 to 16, 18, 20, 21, 23 and 26), so whatever a caller writes after this reset is what
        /// they see.
        /// </summary>
        private static void SetDefaultValues(DataRow dr)
        {
            dr[0] = 0; //ResulatFastighet
            dr[1] = ""; //RegelNr
            dr[2] = 0; //UtgiftResultat
            dr[3] = 0; //Ursprl
            dr[4] = 0; //TillkomstUrs
            dr[5] = 0; //Aterforing
            dr[6] = 0; //AnskdelSchablon
            dr[7] = 0; //AnskudelSchablon
            dr[8] = 0; //OmkFondSchablon
            dr[9] = 0; //Ombskrivning
            dr[10] = 0; //Avyttring
            dr[11] = 0; //Sparat
            dr[12] = 0; //OmkDelEKSchablon
            dr[13] = 0; //BeloppschablonDel
            dr[14] = 0; //KvotAnsk
            dr[15] = 0; //BetaltTomall
            dr[16] = 0; //Totalt
            dr[17] = 0; //AnskkostnadTotalt
            dr[18] = 0; //LastPayedTnm
            dr[19] = 0; //PaymentValue
            dr[20] = 0; //MaxEK93
            dr[21] = 0; //Avkastning
            dr[22] = 0; //UberSchablon
            dr[23] = 0; //UberAnsk
            dr[24] = 0; //RaknaEjFord
            dr[25] = ""; //VidAvyttring
            dr[26] = 0; //OmkDelAnsk
            dr[27] = 0; //ErhallEjAnsk
        }

        /// <summary>
        /// Fixed amount per year from 2006 to 2018. Any other year, including years after 2018,
        /// gives 0, so callers get a zero amount instead of an error when the year is outside the
        /// table.
        /// </summary>
        private static double GetSchablonBelopp(int loopYear)
        {
            if (loopYear < 2006)
            {
                return 0;
            }
            else
            {
                switch (loopYear)
                {
                    case 2006: return 64950;
                    case 2007: return 89000;
                    case 2008: return 91800;
                    case 2009: return 120000;
                    case 2010: return 127250;
                    case 2011: return 127750;
                    case 2012: return 143275;
                    case 2013: return 150150;
                    case 2014: return 155650;
                    case 2015: return 156475;
                    case 2016: return 159775;
                    case 2017: return 163075;
                    case 2018: return 169125;
                    default: return 0;
                }
            }
        }

        /// <summary>
        /// Sums column 4 over every row of FaabIndexUppraknat, rounding each value to two decimals.
        /// SetIndexUppraknadAnsUtgift writes that column as the uplifted sum for years before 1990
        /// and the plain sum for 1990. The result is 0 when that method left the table empty.
        /// </summary>
        private static double GetIngaendeAnskKostIndex()
        {
            DataTable dt = null;
            double indexIngaende = 0;

            // GuideFaab takes precedence: ActiveForetagFAAB is used only when no guide company is
            // set.
            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                dt = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabIndexUppraknat");
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                dt = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabIndexUppraknat");
            }

            for (int j = 0; j < dt.Rows.Count; j++)
            {
                DataRow dr = dt.Rows[j];
                // An unset cell holds DBNull, whose ToString is an empty string, so this test
                // skips it before the double cast would fail.
                if (dr[4].ToString() != "")
                {
                    indexIngaende += CTM.RoundDecimals(2, (double)dr[4]);
                }
            }

            return indexIngaende;
        }

        /// <summary>
        /// Same scan as GetIngaendeAnskKostIndex, over column 5, the difference between the
        /// uplifted and the plain sum. For example, rows with 5000 and 2500 give 7500, and 1990
        /// rows add 0.
        /// </summary>
        private static double GetIngaendeSkillnadsbeloppIndex()
        {
            DataTable dt = null;
            double skillnadsIngaende = 0;

            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                dt = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabIndexUppraknat");
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                dt = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabIndexUppraknat");
            }

            for (int j = 0; j < dt.Rows.Count; j++)
            {
                DataRow dr = dt.Rows[j];
                if (dr[5].ToString() != "")
                {
                    skillnadsIngaende += CTM.RoundDecimals(2, (double)dr[5]);
                }
            }

            return skillnadsIngaende;
        }

        /// <summary>
        /// Finds the first row whose column 1 holds year - 1 and returns its column 11, rounded to
        /// two decimals. For example, year 2017 looks for the 2016 row. It returns 0 when no row
        /// matches.
        /// </summary>
        private static double GetSparUtdFG(DataTable dt, int year)
        {
            double sparUtd = 0;
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                DataRow dr = dt.Rows[j];
                // The empty-string test runs before int.Parse, so rows without a year are skipped.
                // A non-empty column 1 that is not an integer makes int.Parse throw.
                if (dr[1] != null && dr[1].ToString() != "" && int.Parse(dr[1].ToString()) == year - 1)
                {
                    if (dr[11] != null)
                    {
                        sparUtd = CTM.RoundDecimals(2, (double)dr[11]);
                    }
                    // Returning on the first match means any later row for the same year is
                    // ignored.
                    return sparUtd;
                }
            }

            return sparUtd;
        }

        /// <summary>
        /// Adds three amounts: columns 3 and 12 of the previous-year row of dt, plus column 26 of
        /// the given row. Example: 100000 + 5000 + 2000 = 107000. Without a previous-year row, only
        /// column 26 remains.
        /// </summary>
        private static double GetAnskKostnad(DataTable dt, DataRow dr, int year)
        {
            double lastPayedTnm = 0;
            double summa = 0;
            double erhallEjAnsk = 0;

            for (int j = 0; j < dt.Rows.Count; j++)
            {
                DataRow drow = dt.Rows[j];
                // The loop has no break, so when several rows hold year - 1 the last one's values
                // are used, unlike GetSparUtdFG, which takes the first.
                if (drow[1] != null && drow[1].ToString() != "" && int.Parse(drow[1].ToString()) == year - 1)
                {
                    if (drow[3] != null)
                    {
                        lastPayedTnm = CTM.RoundDecimals(2, (double)drow[3]);
                    }
                    if (drow[12] != null)
                    {
                        summa = CTM.RoundDecimals(2, (double)drow[12]);
                    }
                }
            }

            erhallEjAnsk = CTM.RoundDecimals(2, (double)dr[26]);

            return lastPayedTnm + summa + erhallEjAnsk;
        }

        /// <summary>
        /// Picks a base amount by year band. The given row supplies columns 3, 18, 20, 23 and 26,
        /// and the previous-year row of dt supplies columns 4 and 12; the last matching row wins,
        /// as in GetAnskKostnad. Years from 2006 on match no branch and return 0.
        /// </summary>
        private static double GetUnderlag(DataTable dt, DataRow drow, int year, int startAr)
        {
            double belopp = 0;
            double tillkomstUrspr = 0;
            double underlag = 0;
            double slrUppraknat = 0;
            double lastPayedTnm = 0;
            double avskrivningNu = 0;
            double borttagenAvskrivning = 0;
            double avskrivningenNuE = 0;
            double omkostningDelForEkonomiskPlan = 0;

            for (int j = 0; j < dt.Rows.Count; j++)
            {
                DataRow dr = dt.Rows[j];
                if (dr[1] != null && dr[1].ToString() != "" && int.Parse(dr[1].ToString()) == year - 1)
                {
                    if (dr[4] != null)
                    {
                        slrUppraknat = CTM.RoundDecimals(2, (double)dr[4]);
                    }

                    if (dr[12] != null)
                    {
                        avskrivningenNuE = CTM.RoundDecimals(2, (double)dr[12]);
                    }
                }
            }

            belopp = CTM.RoundDecimals(2, (double)drow[3]);
            tillkomstUrspr = CTM.RoundDecimals(2, (double)drow[5]);
            lastPayedTnm = CTM.RoundDecimals(2, (double)drow[18]);
            avskrivningNu = CTM.RoundDecimals(2, (double)drow[20]);
            borttagenAvskrivning = CTM.RoundDecimals(2, (double)drow[23]);
            omkostningDelForEkonomiskPlan = CTM.RoundDecimals(2, (double)drow[26]);

            if (year == 1991)
            {
                // For 1991 only the given row matters: the larger of column 3 and column 18.
                underlag = CTM.MaxValue(belopp, lastPayedTnm);
            }
            else if (year > 1991 && year < 1994)
            {
                // For 1992 and 1993 column 26 is added to both candidates. Example: 50000 + 10000
                // + 2000 = 62000 against 55000 + 2000 = 57000 gives 62000.
                underlag = CTM.MaxValue(slrUppraknat + avskrivningenNuE + omkostningDelForEkonomiskPlan, lastPayedTnm + omkostningDelForEkonomiskPlan);
            }
            else if (year < 1997)
            {
                // Reached for any year before 1997 not caught above, including years before 1991.
                // It picks the larger of column 3 plus column 23 and column 20, with ties keeping
                // the sum. For example, 80000 + 5000 = 85000 against 90000 gives 90000.
                if (belopp + borttagenAvskrivning >= avskrivningNu)
                {
                    underlag = belopp + borttagenAvskrivning;
                }
                else
                {
                    underlag = avskrivningNu;
                }
            }

            else if (year < 2006)
            {
                // For 1997 to 2005 column 23 is added on both sides, so the result is the larger
                // of column 3 and column 20, plus column 23.
                underlag = CTM.MaxValue(belopp + borttagenAvskrivning, avskrivningNu + borttagenAvskrivning);
            }

            return underlag;
        }

        /// <summary>
        /// Year table for 1991 to 2018. Any other year falls to the default and returns the initial
        /// 0 of slrUppraknat.
        /// </summary>
        private static double GetSLRUppraknat(int year)
        {
            double slrUppraknat = 0;

            switch (year)
            {
                case 1991:
                    return 17.56;
                case 1992:
                    return 14.99;
                case 1993:
                    return 15.12;
                case 1994:
                    return 12.56;
                case 1995:
                    return 15.86;
                case 1996:
                    return 13.88;
                case 1997:
                    return 12.02;
                case 1998:
                    return 11.17;
                case 1999:
                    return 9.38;
                case 2000:
                    return 10.57;
                case 2001:
                    return 10.06;
                case 2002:
                    return 9.94;
                case 2003:
                    return 9.85;
                case 2004:
                    return 11.71;
                case 2005:
                    return 10.95;
                case 2006:
                    return 6.26;
                case 2007:
                    return 6.54;
                case 2008:
                    return 7.16;
                case 2009:
                    return 5.89;
                case 2010:
                    return 6.20;
                case 2011:
                    return 5.84;
                case 2012:
                    return 4.65;
                case 2013:
                    return 4.49;
                case 2014:
                    return 5.09;
                case 2015:
                    return 3.90;
                case 2016:
                    return 3.65;
                case 2017:
                    return 3.27;
                case 2018:
                    return 3.49;
                default:
                    return slrUppraknat;
            }
        }

        /// <summary>
        /// Same year range as GetSLRUppraknat, and 0 outside it. Up to 2005 it delegates to that
        /// method, so both return identical values for those years.
        /// </summary>
        private static double GetSLRUppraknatHuvudRegel(int year)
        {
            double slrUppraknat = 0;

            switch (year)
            {
                case 1991:
                case 1992:
                case 1993:
                case 1994:
                case 1995:
                case 1996:
                case 1997:
                case 1998:
                case 1999:
                case 2000:
                case 2001:
                case 2002:
                case 2003:
                case 2004:
                case 2005:
                    return GetSLRUppraknat(year);
                // From 2006 to 2018 every value is exactly 6 above GetSLRUppraknat for the same
                // year; for example, 2016 gives 9.65 against 3.65.
                case 2006:
                    return 12.26;
                case 2007:
                    return 12.54;
                case 2008:
                    return 13.16;
                case 2009:
                    return 11.89;
                case 2010:
                    return 12.20;
                case 2011:
                    return 11.84;
                case 2012:
                    return 10.65;
                case 2013:
                    return 10.49;
                case 2014:
                    return 11.09;
                case 2015:
                    return 9.9;
                case 2016:
                    return 9.65;
                case 2017:
                    return 9.27;
                case 2018:
                    return 9.49;
                default:
                    return slrUppraknat;
            }
        }

        /// <summary>
        /// Sums column 3 over every FaabUttagenUtdelning row whose column 1 equals the given year
        /// itself, not year - 1 as in the helpers above. Each value is rounded to two decimals, and
        /// the result is 0 when nothing matches. For example, entries of 20000 and 15000 for 2017
        /// give 35000.
        /// </summary>
        private static double GetUttagenUtdelning(int year)
        {
            DataTable dt = null;
            double belopp = 0;

            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                dt = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabUttagenUtdelning");
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                dt = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUttagenUtdelning");
            }

            for (int j = 0; j < dt.Rows.Count; j++)
            {
                DataRow dr = dt.Rows[j];
                if (dr[1] != null && dr[1].ToString() != "" && int.Parse(dr[1].ToString()) == year)
                {
                    if (dr[3] != null)
                    {
                        belopp += CTM.RoundDecimals(2, (double)dr[3]);
                    }
                }
            }
            return belopp;
        }

        /// <summary>
        /// Rebuilds FaabIndexUppraknat from FaabForandring, with one row per year from the start
        /// year through 1990. The start year is the manual income year when ManuellIngang is set,
        /// and otherwise KopDatumAktier. Each row holds a running number, the year, the year's
        /// column 5 sum from GetAnskaffningsUtgift, GetIndex for the year, the uplifted sum and the
        /// difference. These last two are what the two GetIngaende sum methods read.
        /// </summary>
        private static void SetIndexUppraknadAnsUtgift()
        {
            DataTable dt = null;
            DataTable indexDataTable = null;
            string kopDatum = "";

            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                dt = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabForandring");
                indexDataTable = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabIndexUppraknat");
                // With manual entry the start comes from ManuellIngangInkomstAr, so both paths end
                // as a date or year string converted below.
                if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.ManuellIngang)
                {
                    kopDatum = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.ManuellIngangInkomstAr;
                }
                else
                {
                    kopDatum = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.KopDatumAktier;
                }
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                dt = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
                indexDataTable = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabIndexUppraknat");
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngang)
                {
                    kopDatum = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangInkomstAr;
                }
                else
                {
                    kopDatum = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.KopDatumAktier;
                }
            }

            // The table is cleared before the start year is checked. A start year after 1990, or
            // one that cannot be parsed, therefore leaves FaabIndexUppraknat empty, and the sum
            // methods return 0.
            indexDataTable.Rows.Clear();

            // Dashes are removed before CD.ConvertDateToYear, so a value such as 1987-06-30 is
            // passed as 19870630.
            kopDatum = CD.ConvertDateToYear(kopDatum.Replace("-", ""));
            int startYear = 0;
            if (kopDatum != "" && int.TryParse(kopDatum, out startYear) && startYear <= 1990) //Bara 1990-sregeln
            {
                // Sorting the default view by Datum and copying it with ToTable makes the rows run
                // in date order, so the new rows and their numbers in column 0 follow ascending
                // years. This also leaves that sort set on the stored table's default view.
                DataView dataView = dt.DefaultView;
                dataView.Sort = "Datum ASC";
                dt = dataView.ToTable();

                double acqcost = 0;
                int radNr = 1;
                string ar = "";
                int arNu = 0;

                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    if (dt.Rows[j] != null)
                    {
                        DataRow dr = dt.Rows[j];
                        if (dr[2] != null && dr[2].ToString() != "")
                        {
                            ar = dr[2].ToString();
                            ar = CD.ConvertDateToYear(ar.Replace("-", ""));
                            // Only change rows dated from the start year through 1990 count; for
                            // example, start year 1987 covers 1987, 1988, 1989 and 1990.
                            if (int.TryParse(ar, out arNu) && arNu >= startYear && arNu <= 1990)
                            {
                                //Kolla om raden redan finns?
                                string filter = "AnskAr LIKE '" + ar + "'";
                                // Several change rows can share one year, and
                                // GetAnskaffningsUtgift already sums all of them, so this filter
                                // on the year makes each year add a single row.
                                if (indexDataTable.Select(filter).Length == 0)
                                {
                                    //Räkna ut anskaffningsutgiften för året
                                    acqcost = GetAnskaffningsUtgift(dt, ar);
                                    // Example: a sum of 10000 for 1987 and an index of 1.5 give
                                    // 15000 as the uplifted sum and 5000 as the difference.
                                    double indexTal = GetIndex(ar);
                                    double summaUppr = acqcost * indexTal;
                                    double skill = summaUppr - acqcost;

                                    //Nu ska vi starta med allt till en ny rad
                                    DataRow row = indexDataTable.NewRow();
                                    row[0] = radNr;
                                    row[1] = ar;
                                    row[2] = acqcost;
                                    // GetIndex is called a second time for the same year to fill
                                    // column 3, instead of reusing indexTal.
                                    row[3] = GetIndex(ar);

                                    //Behöver vi göra någon uppräkning?
                                    if (arNu < 1990)
                                    {
                                        // Years before 1990 store the uplifted sum and the
                                        // difference. In the else branch, 1990 stores the plain
                                        // sum and 0, whatever its index is.
                                        row[4] = summaUppr;
                                        row[5] = skill;
                                    }
                                    else
                                    {
                                        row[4] = acqcost;
                                        row[5] = 0;
                                    }

                                    radNr += 1;
                                    acqcost = 0;

                                    indexDataTable.Rows.Add(row);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts shares for a year by adding column 3 of FaabForandring rows in Datum order. From
        /// 2009 only changes dated in earlier years count, and when isStartYear and isManuell are
        /// both true, manuellDittAntalAktier replaces the sum. Up to 2008 changes through the year
        /// count, but those within the year itself count only if dated before the earliest
        /// FaabUttagenUtdelning date for that year.
        /// </summary>
        private static double GetAntalAktierSchablon(int year, bool isManuell, bool isStartYear, double manuellDittAntalAktier)
        {
            double dittAntalAktie = 0;
            DataTable dt = null;
            DataTable dtUtdelning = null;
            int minDatum = 0;

            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                dt = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabForandring");
                dtUtdelning = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabUttagenUtdelning");
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                dt = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
                dtUtdelning = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUttagenUtdelning");
            }

            // Both tables are copied in date order. The Utdelning sort is what lets the break
            // below keep the earliest dated entry of the year.
            DataView dataView = dt.DefaultView;
            dataView.Sort = "Datum ASC";
            dt = dataView.ToTable();

            DataView dataViewUtdelning = dtUtdelning.DefaultView;
            dataViewUtdelning.Sort = "DatumUtdelning ASC";
            dtUtdelning = dataViewUtdelning.ToTable();

            // The Utdelning date is looked up only for years up to 2008, the only years whose
            // branch compares against it.
            if (year <= 2008)
            {
                //Ta fram exakt datum för utdelningen
                int currentYear = 0;
                for (int j = 0; j < dtUtdelning.Rows.Count; j++)
                {
                    if (dtUtdelning.Rows[j] != null)
                    {
                        DataRow dr = dtUtdelning.Rows[j];
                        if (dr[1] != null && dr[1].ToString() != "" && int.TryParse(dr[1].ToString(), out currentYear) && currentYear == year)
                        {
                            //Här kolla först om vi har inlagt ett datum i uttag & utdelning
                            if (dr[2] != null && dr[2].ToString() != "" && int.TryParse(dr[2].ToString().Replace("-", ""), out minDatum))
                            {
                                break;
                            }
                        }
                    }
                }
            }

            for (int j = 0; j < dt.Rows.Count; j++)
            {
                if (dt.Rows[j] != null)
                {
                    DataRow dr = dt.Rows[j];
                    if (dr[2] != null && dr[2].ToString() != "")
                    {
                        string currentDatum = CD.ConvertDateToYear(dr[2].ToString().Replace("-", ""));
                        int datum = 0;
                        if (int.TryParse(currentDatum, out datum))
                        {
                            if (year >= 2009)
                            {
                                // datum holds only the year, so datum < year leaves out every
                                // change made during the year itself.
                                if (datum < year)
                                {
                                    if (dr[3] != null)
                                    {
                                        dittAntalAktie += (double)dr[3];
                                    }
                                }

                                // This replacement runs on the first row whose year parses and
                                // then ends the loop. The manual count is therefore returned only
                                // when at least one such row exists; with none, the result stays
                                // 0.
                                if (isStartYear && isManuell)
                                {
                                    dittAntalAktie = manuellDittAntalAktier;
                                    break;
                                }
                            }
                            else //Gamla regeln
                            {
                                // Up to 2008 changes in earlier years always count; changes within
                                // the year go through the date comparison below.
                                if (datum <= year)
                                {
                                    if (dr[3] != null)
                                    {
                                        if (datum == year)
                                        {
                                            //Kolla datumet för förändringen jämfört med datumet för utdelningen
                                            if (minDatum != 0)
                                            {
                                                string currentDatumForandring = dr[2].ToString().Replace("-", "");
                                                int currDatumForandring = 0;
                                                if (int.TryParse(currentDatumForandring, out currDatumForandring) && currDatumForandring < minDatum)
                                                {
                                                    dittAntalAktie += (double)dr[3];
                                                }
                                            }
                                            else
                                            {
                                                // With no dated Utdelning entry for the year, every
                                                // change within the year counts.
                                                dittAntalAktie += (double)dr[3];
                                            }
                                        }
                                        else
                                        {
                                            dittAntalAktie += (double)dr[3];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return dittAntalAktie;
        }

        /// <summary>
        /// Returns a total share count for a year. It starts from ManuellIngangTotaltAntalAktier or
        /// KopArAntalAktierTotalt, both parsed with double.TryParse, which leaves 0 when the text
        /// is not a number. It then adds column 8 of each Fondemission or Nyemission row. From 2009
        /// only issues dated in earlier years count; up to 2008 issues through the year count. The
        /// table is not sorted here because a plain sum does not depend on row order.
        /// </summary>
        private static double GetAntalAktierTotalt(int year)
        {
            DataTable dt = null;
            double totaltAntal = 0;

            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                dt = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabForandring");
                if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.ManuellIngang)
                {
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.ManuellIngangTotaltAntalAktier, out totaltAntal);
                }
                else
                {
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.KopArAntalAktierTotalt, out totaltAntal);
                }
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                dt = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngang)
                {
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangTotaltAntalAktier, out totaltAntal);
                }
                else
                {
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.KopArAntalAktierTotalt, out totaltAntal);
                }
            }

            //ta fram totala antalet aktier i bolaget
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                if (dt.Rows[j] != null)
                {
                    DataRow dr = dt.Rows[j];
                    // Only these two values in column 1 change the total; rows of any other kind
                    // are skipped.
                    if (dr[1].ToString() == "Fondemission" || dr[1].ToString() == "Nyemission")
                    {
                        if (dr[2] != null && dr[2].ToString() != "")
                        {
                            string currentDatum = CD.ConvertDateToYear(dr[2].ToString().Replace("-", ""));
                            int datum = 0;
                            if (int.TryParse(currentDatum, out datum))
                            {
                                if (year >= 2009)
                                {
                                    if (datum < year)
                                    {
                                        if (dr[8] != null)
                                        {
                                            totaltAntal += (double)dr[8];
                                        }
                                    }
                                }
                                else
                                {
                                    if (datum <= year)
                                    {
                                        if (dr[8] != null)
                                        {
                                            // Within the year an issue is added only if its full
                                            // date, with dashes removed, parses as an integer. No
                                            // comparison with an Utdelning date is made here,
                                            // unlike GetAntalAktierSchablon.
                                            if (datum == year)
                                            {
                                                string currentDatumNyEmission = dr[2].ToString().Replace("-", "");
                                                int currDatumNyemission = 0;
                                                if (int.TryParse(currentDatumNyEmission, out currDatumNyemission))
                                                {
                                                    totaltAntal += (double)dr[8];
                                                }
                                            }
                                            else
                                            {
                                                totaltAntal += (double)dr[8];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return totaltAntal;
        }

        /// <summary>
        /// Sums column 5 over every row of dt whose column 2 date, with dashes removed and passed
        /// through CD.ConvertDateToYear, equals the given year string. The match is a string
        /// comparison, so year must be in the form that conversion returns;
        /// SetIndexUppraknadAnsUtgift passes exactly such a converted string. Rows with an empty
        /// date are skipped.
        /// </summary>
        private static double GetAnskaffningsUtgift(DataTable dt, string year)
        {
            double summa = 0;

            for (int j = 0; j < dt.Rows.Count; j++)
            {
                if (dt.Rows[j] != null)
                {
                    DataRow dr = dt.Rows[j];
                    if (dr[2] != null && dr[2].ToString() != "")
                    {
                        if (CD.ConvertDateToYear(dr[2].ToString().Replace("-", "")) == year)
                        {
                            if (dr[5] != null)
                            {
                                summa += (double)dr[5];
                            }
                        }
                    }
                }
            }

            return summa;
        }

        #endregion

        #region PAKU

        /// <summary>
        /// Fills AnyForm fields 774000006 to 774000008, 774000011, 774000012 and 774000015 to
        /// 774000018 from the other fields of the 774000 group. Every read and write uses the same
        /// mult. Each step reads fields set by earlier steps in this call, so reordering the
        /// SetField calls would make a step read a value from before the call.
        /// </summary>
        private static void SumLoneunderlag1993(long mult)
        {
            // Field 6 needs both field 4 and field 5 to be positive; otherwise it is 0, which also
            // keeps a zero field 5 from being used as a divisor.
            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000004, mult) > 0 && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000005, mult) > 0)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000006, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000004, mult) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000005, mult) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000003, mult), mult);
            }
            else
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000006, 0, mult);
            }

            // Field 7 is overwritten with the fixed amount 344000 on every call. Field 8 then
            // takes CTM.PosValue of field 1 minus field 2 plus field 6 minus field 7; for example,
            // 500000, 0 and 0 give the argument 156000.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000007, 344000L, mult);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000008, CTM.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000001, mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000002, mult) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000006, mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000007, mult)), mult);
            // Field 12 copies field 8 from the step above, and field 11 is field 10 times 1.5.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000012, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000008, mult), mult);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000011, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000010, mult) * 1.5, mult);

            // Field 15 is 0.1 times field 13 divided by field 14, times field 12, but only when
            // fields 13 and 14 are both positive. For example, 200000 and 100000 with field 12 at
            // 156000 give 31200.
            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000014, mult) > 0 && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000013, mult) > 0)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000015, 0.1 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000013, mult) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000014, mult) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000012, mult), mult);
            }
            else
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000015, 0, mult);
            }

            // Field 11 was set above, so this test uses this call's value. When 1.5 times field 10
            // reaches field 9, field 15 is discarded; for example, field 10 = 1000 gives 1500,
            // which is below a field 9 of 3000, so 31200 stays.
            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000011, mult) >= WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000009, mult))
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000015, 0, mult);
            }

            // With field 15 at 31200 this gives 31200 × 0.1256 = 3918.72.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000016, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000015, mult) * 0.1256, mult);

            // Field 17 is all or nothing: it takes field 9 in full when field 16 reaches it, and 0
            // otherwise. With field 9 at 3000, 3918.72 gives 3000.
            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000016, mult) >= WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000009, mult))
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000017, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000009, mult), mult);
            }
            else
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000017, 0, mult);
            }

            // Field 18 divides field 17 by the same factor, giving 3000 / 0.1256 ≈ 23885.35 in the
            // example, and 0 whenever field 17 is 0.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774000018, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774000017, mult) / 0.1256, mult);
        }

        /// <summary>
        /// Same rule for 1994, with 352000 as the fixed deduction and 0.1586 as the factor. Field 15
        /// is computed right after field 12 is set, so it reads the value set in this call.
        /// </summary>
        private static void SumLoneunderlag1994(long mult)
        {
            // Field 774005006 follows the same guard: fields 774005004 and 774005005 must both be
            // positive, otherwise it is 0.
            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005004, mult) > 0 && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005005, mult) > 0)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005006, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005004, mult) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005005, mult) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005003, mult), mult);
            }
            else
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005006, 0, mult);
            }

            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005007, 352000L, mult);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005008, CTM.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005001, mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005002, mult) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005006, mult) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005007, mult)), mult);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005012, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005008, mult), mult);
            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005014, mult) > 0 && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005013, mult) > 0)
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005015, 0.1 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005013, mult) / WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005014, mult) * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005012, mult), mult);
            }
            else
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005015, 0, mult);
            }
            // Field 11 is set after field 15 is computed but still before the test below, so that
            // test sees this call's value, just as in the 1993 method.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005011, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005010, mult) * 1.5, mult);

            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005011, mult) >= WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005009, mult))
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005015, 0, mult);
            }

            // Example: field 15 at 31200 gives 31200 × 0.1586 = 4948.32, and field 17 then takes
            // field 9 in full if that reaches it.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005016, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005015, mult) * 0.1586, mult);

            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005016, mult) >= WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005009, mult))
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005017, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005009, mult), mult);
            }
            else
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005017, 0, mult);
            }

            // Dividing by the same factor, a field 17 of 3000 gives 3000 / 0.1586 ≈ 18915.51, and
            // a field 17 of 0 gives 0.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(774005018, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(774005017, mult) / 0.1586, mult);
        }
        #endregion
    }
}
