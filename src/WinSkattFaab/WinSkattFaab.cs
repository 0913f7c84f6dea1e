/*
 * Rebuilds the FaabUtdelningsBerakning table for one company, with one row per year from the start
 * year up to 2018. Every helper reads from the guide's company when a guide is open and from the
 * active company otherwise. Sum runs the yearly summing steps first and then
 * SetMainCalcUtdelningsUtrymme. That method builds each row column by column: some getters read
 * columns already set on the same row, and others read earlier years' rows, which are added to the
 * table before the next year is computed. The FaabForandring table of share changes and the
 * FaabUttagenUtdelning table of dividends taken are re-sorted by date inside each helper that
 * scans them.
 */
using CoreCommonTypes;

using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Documents;
using System.Threading.Tasks; using System.Windows.Forms;


using CoreFormModel;
using CoreMain;
using CoreSharedResources;
using CoreInfo;
using CoreCloudManager;
using CoreWarningManager;
using CoreTableModel;
using CoreHelpManager;
using CorePrintEngine;
using CoreConversionManager;

namespace WinSkattFaab
{
    public partial class WinSkattFaab
    {

        #region Sum

        /// <summary>
        /// Resolves the company number and returns at once when it is 0. That happens when neither
        /// a guide nor an active company is present, or when the number itself is 0. The per-year
        /// summing calls then run in year order from 1993 to 2017, followed by the index step and
        /// finally SetMainCalcUtdelningsUtrymme, which rebuilds the yearly table.
        /// </summary>
        public static void Sum()
        {
            long multNo = 0;

            // The guide takes precedence over the active company. Every helper below repeats this
            // precedence, so all reads in one run come from the same source.
            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                multNo = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftgMultNo;
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                multNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.MultNo;
            }

            if (multNo == 0) { return; }

            SumLoneunderlag1993(multNo);
            SumLoneunderlag1994(multNo);
            SumLoneunderlag1995(multNo);

            SumNLoneunderlag1996(multNo);
            SumNLoneunderlag1997(multNo);
            SumNLoneunderlag1998(multNo);
            SumNLoneunderlag1999(multNo);
            SumNLoneunderlag2000(multNo);
            SumNLoneunderlag2001(multNo);
            SumNLoneunderlag2002(multNo);
            SumNLoneunderlag2003(multNo);
            SumNLoneunderlag2004(multNo);
            SumNLoneunderlag2005(multNo);
            SumNLoneunderlag2006(multNo);
            SumNLoneunderlag2007(multNo);
            SumNLoneunderlag2008(multNo);
            SumNLoneunderlag2009(multNo);
            SumNLoneunderlag2010(multNo);
            SumNLoneunderlag2011(multNo);
            SumNLoneunderlag2012(multNo);
            SumNLoneunderlag2013(multNo);
            SumNLoneunderlag2014(multNo);
            SumNLoneunderlag2015(multNo);
            SumNLoneunderlag2016(multNo);
            SumNLoneunderlag2017(multNo);

            SetIndexUppraknadAnsUtgift();
            SetMainCalcUtdelningsUtrymme();
        }

        /// <summary>
        /// Empties FaabUtdelningsBerakning and writes one row per year. Column 0 holds a running
        /// counter and column 1 holds the year as text. The start year comes from the manual entry
        /// year when ManuellIngang is set, and from the share purchase date otherwise. The getters
        /// that take drOut read columns set earlier in the same iteration, so the order of the
        /// steps in the loop is part of the calculation and cannot be freely rearranged.
        /// </summary>
        private static void SetMainCalcUtdelningsUtrymme()
        {

            string stringAr = "";
            double dittAntalAktier = 0;
            double omkostnadsbelopp = 0;
            double utdelningsutrymme = 0;
            double nuAntalAktier = 0;
            bool isManuellt = false;
            DataTable tab = null;

            // Manual entry supplies the start year, own share count, cost amount, remaining
            // dividend room and total share count as text. Any field that fails to parse stays 0.
            // Without manual entry, only the purchase date and the total share count are read.
            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.ManuellIngang)
                {
                    isManuellt = true;
                    stringAr = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.ManuellIngangInkomstAr;

                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.ManuellIngangDittAntalAktier, out dittAntalAktier);
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.ManuellIngangOmkostnadsbelopp, out omkostnadsbelopp);
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.ManuellIngangUtdelningsutrymme, out utdelningsutrymme);
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.ManuellIngangTotaltAntalAktier, out nuAntalAktier);
                }
                else
                {
                    stringAr = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.KopDatumAktier;
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.KopArAntalAktierTotalt, out nuAntalAktier);
                }

                tab = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabUtdelningsBerakning");
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngang)
                {
                    isManuellt = true;
                    stringAr = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangInkomstAr;

                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangDittAntalAktier, out dittAntalAktier);
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangOmkostnadsbelopp, out omkostnadsbelopp);
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangUtdelningsutrymme, out utdelningsutrymme);
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangTotaltAntalAktier, out nuAntalAktier);
                }
                else
                {
                    stringAr = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.KopDatumAktier;
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.KopArAntalAktierTotalt, out nuAntalAktier);
                }

                tab = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUtdelningsBerakning");
            }

            // Dashes are stripped before Date.ConvertDateToYear, so dashed and undashed dates
            // reach it in the same form.
            stringAr = Date.ConvertDateToYear(stringAr.Replace("-", ""));
            int firstYear = 0;

            // The table is cleared and rebuilt only when the start year parses as an integer.
            // Otherwise the method ends and the existing rows stay as they are.
            if (int.TryParse(stringAr, out firstYear))
            {
                // Without manual entry, every year from 1991 is computed, whatever the purchase
                // year. Only manual entry moves the first loop year.
                int startLoopYear = 1991;
                int loopCounter = 1;
                // The copy keeps the rows from before the clear. This lets GetSchablonEjAnvandas
                // read the per-year value stored in column 14 after the table has been emptied.
                DataTable tmpTable = tab.Copy();
                tab.Rows.Clear();
                int endYear = int.Parse("2018");

                // A start year of 1990 or earlier without manual entry gets an opening 1990 row.
                // Its column 3 holds the incoming cost index and its column 19 the incoming index
                // value; GetKvarstaendIndex then reads that column 19 as the prior year when
                // computing 1991.
                if (firstYear <= 1990 && !isManuellt)
                {
                    double startAskKostIndex = GetIngaendeAnskKostIndex();
                    double slbBelpIndex = GetIngaendeSkillnadsbeloppIndex();
                    DataRow drOut0 = tab.NewRow();
                    SetDefaultValues(drOut0);

                    drOut0[0] = loopCounter;
                    drOut0[1] = "1990";
                    drOut0[3] = startAskKostIndex;
                    drOut0[19] = slbBelpIndex;
                    tab.Rows.Add(drOut0);
                    tab.AcceptChanges();
                    loopCounter++;
                }

                // With manual entry, the loop starts at the entered year. A seed row for the
                // previous year carries the entered remaining room in column 11, the cost amount
                // in column 12 and the share count in column 15. Example: an entered year of 2015
                // gives seed row "2014" with counter 1, then loop rows 2015 to 2018 with counters
                // 2 to 5.
                if (isManuellt)
                {

                    startLoopYear = firstYear;

                    DataRow drOut = tab.NewRow();
                    SetDefaultValues(drOut);

                    drOut[0] = loopCounter;
                    drOut[1] = (firstYear - 1).ToString();
                    drOut[11] = utdelningsutrymme;
                    drOut[12] = omkostnadsbelopp;
                    drOut[15] = dittAntalAktier;


                    tab.Rows.Add(drOut);
                    tab.AcceptChanges();
                    loopCounter++;
                }

                // If the start year is after 2018, no loop rows are written. The table then holds
                // only the manual seed row, or nothing at all without manual entry.
                if (firstYear <= endYear)
                {
                    // These locals are declared outside the loop, so a variable not reassigned in
                    // an iteration keeps the previous year's value. tillkommerAnsKost is the only
                    // one assigned conditionally.
                    double sparatHuv = 0;
                    double ansKost = 0;
                    double anskKostnad = 0;
                    double subsVarde = 0;
                    double underlag = 0;
                    double tillkommerAnsKost = 0;
                    double uppraknatSp = 0;
                    double slrUppraknat = 0;
                    double aretsG = 0;
                    double uttUtd = 0;
                    double utnNvarde = 0;
                    double kvarVarde = 0;
                    double indexVarde = 0;
                    double schablonBelopp = 0;
                    double min1 = 0;
                    double ek93 = 0;
                    double uppHuvud = 0;
                    double maxhuv = 0;
                    double lonebaserat = 0;
                    double aretsHuv = 0;
                    string anvRegel = "";
                    double utdForeFSG = 1;
                    double utdForeKop = 1;

                    for (int loopYear = startLoopYear; loopYear <= endYear; loopYear++)
                    {

                        DataRow drOut = tab.NewRow();
                        SetDefaultValues(drOut);
                        drOut[0] = loopCounter;
                        drOut[1] = loopYear.ToString();

                        // Columns 9 and 27 are 0/1 flags derived from the year's dividends and
                        // share changes. They must be set first, because column 26, column 12 and
                        // GetUtnyttjatSparat all branch on them.
                        utdForeFSG = GetUtdForeFSG(loopYear);
                        drOut[9] = utdForeFSG;

                        utdForeKop = GetUtdForeKop(loopYear);
                        drOut[27] = utdForeKop;

                        bool isStartYear = loopYear == firstYear;

                        // Column 26 is 0 from 2009 onward. Before 2009 it sums the year's share
                        // changes that GetTillkommerAvgarAnskaffKostFore selects by type, by the
                        // column 27 flag and by date relative to the first dated dividend.
                        ansKost = GetTillkommerAvgarAnskaffKostFore(drOut, loopYear, isStartYear);

                        drOut[26] = ansKost;
                        // GetSparUtdFG receives the table itself. At this point it holds every
                        // earlier year's row, already added and accepted.
                        sparatHuv = GetSparUtdFG(tab, loopYear);

                        drOut[2] = sparatHuv;

                        // Column 12 is recomputed only for years after the start year or after
                        // 2008. Because loopYear only increases, the condition can be false only
                        // before its first true case, so tillkommerAnsKost is still 0 in those
                        // years. On a start year up to 2008, the year's purchases are counted
                        // instead in column 26, which includes them whenever isStartYear is true.
                        if (loopYear > firstYear || loopYear > 2008)
                        { 
                            tillkommerAnsKost = GetTillkommerAvgarAnskaffKost(drOut, loopYear);
                        }

                        drOut[12] = tillkommerAnsKost;

                        anskKostnad = GetAnskKostnad(tab, drOut, loopYear);
                        drOut[3] = anskKostnad;
                        subsVarde = GetSubstansVarde(loopYear);
                        drOut[18] = subsVarde;
                        slrUppraknat = GetSLRUppraknat(loopYear);
                        drOut[5] = slrUppraknat;

                        schablonBelopp = GetSchablonBelopp(loopYear);
                        drOut[13] = schablonBelopp;

                        // Column 14 is copied from the pre-clear copy rather than recomputed, so a
                        // value stored there for a year survives the rebuild.
                        indexVarde = GetSchablonEjAnvandas(loopYear, tmpTable);
                        drOut[14] = indexVarde;

                        // Column 15 gets the share count from GetAntalAktierSchablon, which also
                        // receives the manual flag, the start-year flag and the entered own share
                        // count. The variable is then reused for the total share count in column
                        // 16.
                        nuAntalAktier = GetAntalAktierSchablon(loopYear, isManuellt, isStartYear, dittAntalAktier);

                        drOut[15] = nuAntalAktier;

                        nuAntalAktier = GetAntalAktierTotalt(loopYear);

                        drOut[16] = nuAntalAktier;

                        min1 = GetMinDelSchablon(drOut, loopYear);
                        drOut[17] = min1;


                        ek93 = GetEK93(loopYear);
                        drOut[20] = ek93;

                        uppHuvud = GetSLRUppraknatHuvudRegel(loopYear);
                        drOut[21] = uppHuvud;

                        maxhuv = GetMaxEK93Anskaffning(drOut, loopYear);
                        drOut[22] = maxhuv;

                        lonebaserat = GetLonebaseratUtrymme(loopYear);
                        drOut[23] = lonebaserat;

                        // Column 24 is column 22 plus column 23 from 2006 onward, and 0 before
                        // that. It therefore has to follow both of those steps.
                        aretsHuv = GetAretsGransBeloppHuvud(drOut, loopYear);
                        drOut[24] = aretsHuv;

                        underlag = GetUnderlag(tab, drOut, loopYear, firstYear);
                        drOut[4] = underlag;

                        // Column 6 is computed from columns 2, 4 and 5, all of which are set
                        // above.
                        uppraknatSp = GetUppraknatSparat(drOut, loopYear);
                        drOut[6] = uppraknatSp;

                        // Column 7 depends on column 6 before 2006 and on columns 17 and 24 from
                        // 2006 onward, so it comes after all three.
                        aretsG = GetAretsGransBelopp(drOut, loopYear);
                        drOut[7] = aretsG;

                        uttUtd = GetUttagenUtdelning(loopYear);
                        drOut[8] = uttUtd;

                        // Column 10 reads columns 2, 6, 7 and 9 of the current row. Column 11 then
                        // subtracts it, so this step must sit between them.
                        utnNvarde = GetUtnyttjatSparat(drOut, loopYear);
                        drOut[10] = utnNvarde;

                        // Column 11 combines columns 2, 6, 7, 8 and 10, which makes it the last
                        // money column computed for the row.
                        kvarVarde = GetkvarStaendeUtdUtr(drOut, loopYear);
                        drOut[11] = kvarVarde;

                        // Column 19 is based on the previous year's column 19 in tab. This is one
                        // reason each row is added to tab inside the loop.
                        indexVarde = GetKvarstaendIndex(tab, loopYear);
                        drOut[19] = indexVarde;                    

                        anvRegel = GetAnvandRegel(drOut, loopYear);

                        drOut[25] = anvRegel;

                        // Only the rule letter for 2017, the year before the last computed year,
                        // is written back. It goes to the guide's company when a guide exists, and
                        // to the active company otherwise.
                        if (loopYear == endYear - 1)
                        {
                            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
                            {
                                WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.Regel = anvRegel;
                            }
                            else
                            {

                                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                                {
                                    WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.Regel = anvRegel;
                                }
                            }
                        }

                        // Adding and accepting the row now makes it visible to the next
                        // iteration's helpers that receive tab, such as GetKvarstaendIndex looking
                        // up loopYear - 1.
                        tab.Rows.Add(drOut);
                        tab.AcceptChanges();
                        loopCounter++;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Takes the previous year's column 19 from dt, rounded to two decimals; if several rows
        /// carry that year, the last one wins, and without such a row the start is 0. It then
        /// subtracts the column 6 amounts of every FaabForandring row dated in loopYear whose type
        /// is "Förs" or "Gåva/arv (-)". Example: a prior value of 500.456 rounds to 500.46, and a
        /// "Förs" of 120 in the year leaves 380.46 before CTMath.PosValue is applied.
        /// </summary>
        private static double GetKvarstaendIndex(DataTable dt, int loopYear)
        {
            DataTable tbl = null;
            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
               tbl = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabForandring");
            }
            else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    tbl = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
                }
            }

            // The view is sorted by Datum and copied out with ToTable, so the loop works on a
            // separate table in date order. The same pattern appears in each helper that reads the
            // change or dividend tables.
            DataView tmpView = tbl.DefaultView;
            tmpView.Sort = "Datum ASC";
            tbl = tmpView.ToTable();

            double kvarstIndex = 0;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                if (dr[1] != null && dr[1].ToString() != "" && int.Parse(dr[1].ToString()) == loopYear - 1)
                {
                    if (dr[19] != null)
                    {
                        kvarstIndex = CoreCommonTypes.CTMath.RoundDecimals(2, (double)dr[19]);
                    }
                }
            }

            double forandGarvGava = 0;
            for (int i = 0; i < tbl.Rows.Count; i++)
            {
                if (tbl.Rows[i] != null)
                {
                    DataRow dr = tbl.Rows[i];
                    if (dr[2] != null && dr[2].ToString() != "")
                    {
                        string stringAr = Date.ConvertDateToYear(dr[2].ToString().Replace("-", ""));
                        int firstYear = 0;
                        if (int.TryParse(stringAr, out firstYear))
                        {
                            string foreandring = dr[1].ToString();
                            if (loopYear == firstYear)
                            {
                                if (foreandring == "Förs" || foreandring == "Gåva/arv (-)")
                                {
                                    forandGarvGava += (double)dr[6];
                                }
                            }
                        }
                    }

                }
            }

            double result = CTMath.PosValue(kvarstIndex - forandGarvGava);

            return result;
        }

        /// <summary>
        /// Returns a 0/1 flag for loopYear, stored in column 9. It is 0 when the year has no
        /// dividend amount, or when a disposal ("Förs" or "Gåva/arv (-)") is dated before the
        /// year's first dated dividend. In all other cases it is 1.
        /// </summary>
        private static double GetUtdForeFSG(int loopYear)
        {
            double avvecklat = 1;

            DataTable tbl1 = null;
            DataTable tbl2 = null;

            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                tbl1 = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabForandring");
                tbl2 = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabUttagenUtdelning");
            }
            else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    tbl1 = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
                    tbl2 = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUttagenUtdelning");
                }
            }

            DataView tmpView = tbl1.DefaultView;
            tmpView.Sort = "Datum ASC";
            tbl1 = tmpView.ToTable();

            tmpView = tbl2.DefaultView;
            tmpView.Sort = "DatumUtdelning ASC";
            tbl2 = tmpView.ToTable();


            int brytdatum = 0;
            double ut_utd = 0;
            int used_loop_year = 0;

            // Scans dividend rows whose column 1 year equals loopYear, in date order. Undated rows
            // add their column 3 amount and the scan continues. The first row whose date parses
            // stores that date as brytdatum, adds its amount and stops the scan.
            for (int i = 0; i < tbl2.Rows.Count; i++)
            {
                if (tbl2.Rows[i] != null)
                {
                    DataRow dr = tbl2.Rows[i];
                    if (dr[1] != null && dr[1].ToString() != "" && int.TryParse(dr[1].ToString(), out used_loop_year) && used_loop_year == loopYear)
                    {
                        if (dr[2] != null && dr[2].ToString() != "")
                        {
                            // A date that fails to parse skips the row. TryParse has then reset
                            // brytdatum to 0, so a later dated row, or none, decides the cut-off.
                            if (!int.TryParse(dr[2].ToString().Replace("-", ""), out brytdatum))
                            {
                                continue;
                            }

                            if (dr[3] == null)
                            {
                                break;
                            }
                            else
                            {
                                ut_utd += (double)dr[3];
                                break;
                            }

                        }
                        else if (dr[3] != null)
                        {
                            ut_utd += (double)dr[3];
                        }
                    }

                }
            }

            // With no dividend amount in the year, the flag is 0 and the change table is not read.
            if (ut_utd == 0) { return 0; }

            for (int i = 0; i < tbl1.Rows.Count; i++)
            {
                if (tbl1.Rows[i] != null)
                {
                    DataRow dr = tbl1.Rows[i];
                    if (dr[2] != null && dr[2].ToString() != "")
                    {
                        string stringAr = Date.ConvertDateToYear(dr[2].ToString().Replace("-", ""));
                        int foFirstYear = 0;
                        if (int.TryParse(stringAr, out foFirstYear))
                        {
                            string foreandring = dr[1].ToString();
                            if (loopYear == foFirstYear)
                            {
                                if (foreandring == "Förs" || foreandring == "Gåva/arv (-)")
                                {
                                    // Dates are compared as the integers left after removing
                                    // dashes. Example: 20100315 < 20100501, so a disposal on
                                    // 2010-03-15 before a dividend on 2010-05-01 gives 0. When the
                                    // year's dividends are all undated, brytdatum is 0 and
                                    // disposals leave the flag at 1.
                                    if (brytdatum != 0)
                                    {
                                        string udate = dr[2].ToString().Replace("-", "");
                                        int fDate = 0;
                                        if (int.TryParse(udate, out fDate))
                                        {
                                            if (fDate < brytdatum)
                                            {
                                                avvecklat = 0;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        avvecklat = 1;
                                    }
                                }
                            }
                        }
                    }

                }
            }

            return avvecklat;

        }

        /// <summary>
        /// Returns the 0/1 flag stored in column 27 and mirrors GetUtdForeFSG for acquisitions
        /// ("Köp" and "Gåva/arv (+)"). It is 0 when the year has no dividend amount, or when an
        /// acquisition is dated before the first dated dividend.
        /// </summary>
        private static double GetUtdForeKop(int loopYear)
        {
            double avvecklat = 1;

            DataTable tbl1 = null;
            DataTable tbl2 = null;

            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                tbl1 = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabForandring");
                tbl2 = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabUttagenUtdelning");
            }
            else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    tbl1 = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
                    tbl2 = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUttagenUtdelning");
                }
            }

            DataView tmpView = tbl1.DefaultView;
            tmpView.Sort = "Datum ASC";
            tbl1 = tmpView.ToTable();

            tmpView = tbl2.DefaultView;
            tmpView.Sort = "DatumUtdelning ASC";
            tbl2 = tmpView.ToTable();

            int brytdatum = 0;
            double ut_utd = 0;
            int used_loop_year = 0;

            for (int i = 0; i < tbl2.Rows.Count; i++)
            {
                if (tbl2.Rows[i] != null)
                {
                    DataRow dr = tbl2.Rows[i];
                    if (dr[1] != null && dr[1].ToString() != "" && int.TryParse(dr[1].ToString(), out used_loop_year) && used_loop_year == loopYear)
                    {
                        if (dr[2] != null && dr[2].ToString() != "")
                        {
                            if (!int.TryParse(dr[2].ToString().Replace("-", ""), out brytdatum))
                            {
                                continue;
                            }

                            if (dr[3] == null)
                            {
                                break;
                            }
                            else
                            {
                                ut_utd += (double)dr[3];
                                break;
                            }

                        }
                        else if (dr[3] != null)
                        {
                            ut_utd += (double)dr[3];
                        }
                    }

                }
            }

            if (ut_utd == 0) { return 0; }

            for (int i = 0; i < tbl1.Rows.Count; i++)
            {
                if (tbl1.Rows[i] != null)
                {
                    DataRow dr = tbl1.Rows[i];
                    if (dr[2] != null && dr[2].ToString() != "")
                    {
                        string stringAr = Date.ConvertDateToYear(dr[2].ToString().Replace("-", ""));
                        int foFirstYear = 0;
                        if (int.TryParse(stringAr, out foFirstYear))
                        {
                            string foreandring = dr[1].ToString();
                            if (loopYear == foFirstYear)
                            {
                                if (foreandring == "Köp" || foreandring == "Gåva/arv (+)")
                                {
                                    if (brytdatum != 0)
                                    {
                                        string udate = dr[2].ToString().Replace("-", "");
                                        int fDate = 0;
                                        if (int.TryParse(udate, out fDate))
                                        {
                                            if (fDate < brytdatum)
                                            {
                                                avvecklat = 0;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Unlike the disposal flag, any acquisition in a year
                                        // whose dividends are all undated also sets the flag to 0.
                                        avvecklat = 0;
                                    }
                                }
                            }
                        }
                    }

                }
            }

            return avvecklat;

        }

        /// <summary>
        /// From 2009 onward this returns 0. For earlier years it sums column 5 of the
        /// FaabForandring rows dated in loopYear, choosing rows by their column 1 type, by the
        /// current row's column 27 and by the year's first dated dividend. It is called after
        /// column 27 has been set on drUTD.
        /// </summary>
        private static double GetTillkommerAvgarAnskaffKostFore(DataRow drUTD, int loopYear, bool isStartYear)
        {
            if (loopYear >= 2009) { return 0; }

            double tilkMinusAvg = 0;

            DataTable tbl1 = null;
            DataTable tbl2 = null;

            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                tbl1 = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabForandring");
                tbl2 = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabUttagenUtdelning");
            }
            else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    tbl1 = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
                    tbl2 = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUttagenUtdelning");
                }
            }

            DataView tmpView = tbl1.DefaultView;
            tmpView.Sort = "Datum ASC";
            tbl1 = tmpView.ToTable();

            tmpView = tbl2.DefaultView;
            tmpView.Sort = "DatumUtdelning ASC";
            tbl2 = tmpView.ToTable();

            int tmpDate = 0;
            int used_loop_year = 0;

            // Only the first parseable dividend date of the year, in date order, is kept as
            // tmpDate. The dividend amounts themselves are not used here.
            for (int i = 0; i < tbl2.Rows.Count; i++)
            {
                if (tbl2.Rows[i] != null)
                {
                    DataRow dr = tbl2.Rows[i];
                    if (dr[1] != null && dr[1].ToString() != "" && int.TryParse(dr[1].ToString(), out used_loop_year) && used_loop_year == loopYear)
                    {
                        if (dr[2] != null && dr[2].ToString() != "" && int.TryParse(dr[2].ToString().Replace("-", ""), out tmpDate))
                        {
                            break;
                        }
                    }

                }
            }

            for (int i = 0; i < tbl1.Rows.Count; i++)
            {
                if (tbl1.Rows[i] != null)
                {
                    DataRow dr = tbl1.Rows[i];
                    if (dr[2] != null && dr[2].ToString() != "")
                    {

                        string stringAr = Date.ConvertDateToYear(dr[2].ToString().Replace("-", ""));
                        int used_year = 0;

                        if (int.TryParse(stringAr, out used_year) && used_year == loopYear)
                        {
                            if (dr[5] != null)
                            {
                                string foeAnd = dr[1].ToString();
                                // Rows of type "Manuellt värde" never add to the sum.
                                if (foeAnd == "Manuellt värde") {

                                }
                                else if (foeAnd == "Köp" || foeAnd == "Gåva/arv (+)" || foeAnd == "Gåva/arv (-)")
                                {
                                    // Purchases and gifts in either direction count when column 27
                                    // is 0, and always in the start year.
                                    if ((double)drUTD[27] == 0 || isStartYear) 
                                    {
                                        tilkMinusAvg += (double)dr[5];
                                    }
                                }
                                else
                                {

                                    // Every other type counts only when it is dated before
                                    // tmpDate. When the year has no dated dividend, every such row
                                    // counts.
                                    if (tmpDate != 0)
                                    {
                                        string udate = dr[2].ToString().Replace("-", "");
                                        int fDate = 0;
                                        if (int.TryParse(udate, out fDate))
                                        {
                                            if (fDate < tmpDate)
                                            {
                                                tilkMinusAvg += (double)dr[5];
                                            }
                                        }
                                    }
                                    else
                                    {
                                        tilkMinusAvg += (double)dr[5];
                                    }
                                }
                            }
                        }
                    }

                }
            }
           
            return tilkMinusAvg;
        }

        /// <summary>
        /// Computes the part of the saved room used up by reductions in loopYear, stored in column
        /// 10. For each negative column 3 change dated in the year, it takes the remaining room at
        /// that point and adds the share that the reduction forms of the running column 3 total.
        /// This running total is built from the change rows dated up to that point in date order.
        /// </summary>
        private static double GetUtnyttjatSparat(DataRow drIn, int loopYear)
        {
            double kvarvarandeUtrymme = 0;
            double utnyttjatSparat = 0;

            DataTable dt1_ = null;
            DataTable dt2_ = null;

            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                dt1_ = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabForandring");
                dt2_ = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabUttagenUtdelning");
            }
            else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    dt1_ = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
                    dt2_ = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUttagenUtdelning");
                }
            }

            DataView tmpView = dt1_.DefaultView;
            tmpView.Sort = "Datum ASC";
            dt1_ = tmpView.ToTable();

            tmpView = dt2_.DefaultView;
            tmpView.Sort = "DatumUtdelning ASC";
            dt2_ = tmpView.ToTable();

            int i = 0;
            double defAmountArray = 0;
            int tmpYear = 0;
            int used_loop_year = 0;

            // The two lists run in parallel: index ii pairs a dividend amount from column 3 with
            // its date as an integer.
            List<double> amountList = new List<double>();
            List<int> yearList = new List<int>();


            for (i = 0; i < dt2_.Rows.Count; i++)
            {

                if (dt2_.Rows[i] != null)
                {
                    DataRow dr = dt2_.Rows[i];
                    defAmountArray = (double)dr[3];
                    if (dr[1] != null && dr[1].ToString() != "" && int.TryParse(dr[1].ToString(), out used_loop_year) && used_loop_year == loopYear)
                    {
                        if (dr[2] != null && dr[2].ToString() != "" && int.TryParse(dr[2].ToString().Replace("-", ""), out tmpYear))
                        {
                            amountList.Add(defAmountArray);
                            yearList.Add(tmpYear);
                        }
                    }
                }
            }

            double utg_Utd_Amount = 0;
            double loop_amount = 0;
            // ins_loop_amount starts as the current row's column 7. Up to 2008 it is dropped to 0
            // when column 9 is 0.
            double ins_loop_amount = (double)drIn[7];

            if ((double)drIn[9] == 0 && loopYear <= 2008)
            {
                ins_loop_amount = 0;
            }

            // Change rows dated up to loopYear are walked in date order. Rows from earlier years
            // only add to utg_Utd_Amount, so it holds the prior total by the time this year's rows
            // are reached.
            for (i = 0; i < dt1_.Rows.Count; i++)
            {
                if (dt1_.Rows[i] != null)
                {
                    DataRow dr = dt1_.Rows[i];
                    if (dr[2] != null && dr[2].ToString() != "")
                    {
                        string stringAr = Date.ConvertDateToYear(dr[2].ToString().Replace("-", ""));
                        int o_used_year = 0;
                        if (int.TryParse(stringAr, out o_used_year) && o_used_year <= loopYear)
                        {
                            if (o_used_year == loopYear)
                            {
                               
                                string udate = dr[2].ToString().Replace("-", "");
                                int t_Date = 0;
                                if (int.TryParse(udate, out t_Date))
                                {
                                    // A "Gåva/arv (+)" row first lowers the used amount by its
                                    // column 9 value.
                                    if (dr[1].ToString() == "Gåva/arv (+)")
                                    {
                                        utnyttjatSparat -= (double)dr[9];
                                    }

                                    loop_amount = (double)dr[3];
                                    // For a reduction, the year's dividends dated on or before the
                                    // change are summed. The remaining room is then
                                    // PosValue(column 2 + column 6 + ins_loop_amount - those
                                    // dividends - used so far). Example: a total of 100, columns 2
                                    // and 6 of 1000 and 50, an ins_loop_amount of 200, no
                                    // dividends and nothing used gives PosValue(1250). A change of
                                    // -20 then adds that room times AbsNegValue(-20) / 100.
                                    if (loop_amount < 0)
                                    {
                                        defAmountArray = 0;
                                        for (int ii=0; ii <amountList.Count;ii++)
                                        {
                                            if (yearList[ii] <= t_Date)
                                            {
                                                defAmountArray += amountList[ii];
                                            }
                                        }

                                        kvarvarandeUtrymme = CTMath.PosValue((double)drIn[2] + (double)drIn[6] + ins_loop_amount - defAmountArray - utnyttjatSparat);
                                        // With a running total of 0 or less, no share is added,
                                        // which avoids dividing by zero.
                                        if (utg_Utd_Amount > 0)
                                        {
                                            utnyttjatSparat += kvarvarandeUtrymme * (CTMath.AbsNegValue(loop_amount) / utg_Utd_Amount);
                                        }
                                    }

                                    // The row's own column 3 is added after its share is computed,
                                    // so the ratio uses the total as it stood before this change.
                                    utg_Utd_Amount += (double)dr[3];
                                }

                            }
                            else
                            {

                                utg_Utd_Amount += (double)dr[3];
                            }
                        }
                    }
                }
            }

            return utnyttjatSparat;
        }

        /// <summary>
        /// Returns "F" when column 17 exceeds column 24, and "H" otherwise. Years before 2006 get
        /// an empty string. Example: 30000 against 25000 gives "F", and equal values give "H".
        /// </summary>
        private static string GetAnvandRegel(DataRow dr, int loopYear
    )
        {
            string usedRegel = "";

            if (loopYear >= 2006)
            {

                double uppraknat = (double)dr[17];
                double arets = (double)dr[24];
           
                if (uppraknat > arets)
                { 
                    usedRegel = "F";
                }
                else
                {
                    usedRegel = "H";
                }
                 
                
            }

            return usedRegel;
        }

        #region GetSubstans

        /// <summary>
        /// Reads the two stored values only for 1991 to 1993 and returns CTMath.MaxValue of them.
        /// For any other year, or when a value fails to parse, that value stays 0.
        /// </summary>
        private static double GetSubstansVarde(int loopYear)
        {
            double subsValue = 0;
            double fValue = 0;

            if (loopYear <= 1993 && loopYear >= 1991)
            {

                if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
                {
                   
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.Substansunderlag, out subsValue);
                    double.TryParse(WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.AlternativtFVarde, out fValue);
                }
                else
                {
                    if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                    {
                        double.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.Substansunderlag, out subsValue);
                        double.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.AlternativtFVarde, out fValue);
                    }
                }
            }

            return CTMath.MaxValue(subsValue, fValue);
        }

        #endregion GetSubstans

        #region Schablon

        /// <summary>
        /// From 2012 onward, returns 1 when the first row of the pre-clear copy for loopYear holds
        /// "1" in column 14, and 0 otherwise. Earlier years, and years with no row in the copy,
        /// give 0.
        /// </summary>
        private static double GetSchablonEjAnvandas(int loopYear, DataTable dtCopy)
        {
            if (loopYear < 2012)
            {
                return 0;
            }

            for (int i = 0; i < dtCopy.Rows.Count; i++)
            {
                DataRow dr = dtCopy.Rows[i];
                string strAr = dr[1].ToString(); // year
                string strbool = dr[14].ToString();
                int iAr = 0;

                if (int.TryParse(strAr, out iAr) && loopYear == iAr)
                {
                    return strbool == "1" ? 1 : 0;
                }
            }

            return 0;
        }

        #endregion Schablon

        #region GetIngaende  

        /// <summary>
        /// Sums column 5 of the FaabForandring rows dated in loopYear that have one of the six
        /// listed types. After 2008, every such row counts. Up to 2008, acquisition types count
        /// only when the column 27 flag is 1, and "Förs" or "Gåva/arv (-)" rows count only when the
        /// column 9 flag is 1.
        /// </summary>
        private static double GetTillkommerAvgarAnskaffKost(DataRow drUTD, int loopYear)
        {
            double tilkMinusAvg = 0;

            DataTable tbl1 = null;
            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                tbl1 = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabForandring");
            }
            else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    tbl1 = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
                }
            }

            DataView tmpView = tbl1.DefaultView;
            tmpView.Sort = "Datum ASC";
            tbl1 = tmpView.ToTable();
  
            for (int i = 0; i < tbl1.Rows.Count; i++)
            {
                if (tbl1.Rows[i] != null)
                {
                    DataRow dr = tbl1.Rows[i];
                    if (dr[2] != null && dr[2].ToString() != "")
                    {
                        string stringAr = Date.ConvertDateToYear(dr[2].ToString().Replace("-", ""));
                        int used_year = 0;
                        if (int.TryParse(stringAr, out used_year) && loopYear == used_year)
                        {
                            string foeAnd = dr[1].ToString();
                            if (foeAnd == "Förs" || foeAnd == "Gåva/arv (-)" || foeAnd == "Köp" || foeAnd == "Gåva/arv (+)" || foeAnd == "Nyemission" || foeAnd == "Ovillk. aktieägartillskott")
                            {
                                if (loopYear > 2008)
                                {
                                    tilkMinusAvg += (double)dr[5];
                                }
                                else if (foeAnd == "Köp" || foeAnd == "Gåva/arv (+)" || foeAnd == "Nyemission" || foeAnd == "Ovillk. aktieägartillskott")
                                {
                                    if ((double)drUTD[27] == 1)
                                    {
                                        tilkMinusAvg += (double)dr[5];
                                    }
                                }
                                else if ((double)drUTD[9] == 1)
                                {
                                    tilkMinusAvg += (double)dr[5];
                                }

                            }
                        }
                    }

                }
            }

            return tilkMinusAvg;
        }

        #endregion GetIngaende  
      
        #region GetEK

        /// <summary>
        /// After 1993, returns column 6 of the first FaabBesk93 row whose column 1 year equals
        /// loopYear, rounded to two decimals. Earlier years, and years without a matching row,
        /// return 0.
        /// </summary>
        private static double GetEK93(int loopYear)
        {
            DataTable tbl = null;
            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                tbl = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftg.TableModel.GetTable("FaabBesk93");
            }
            else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    tbl = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabBesk93");
                }
            }

            double ek = 0;
            if (loopYear > 1993)
            {
                for (int i = 0; i < tbl.Rows.Count; i++)
                {
                    DataRow dr = tbl.Rows[i];
                    if (dr[1] != null && dr[1].ToString() != "" && int.Parse(dr[1].ToString()) == loopYear)
                    {
                        if (dr[6] != null)
                        {
                            ek = CTMath.RoundDecimals(2, (double)dr[6]);
                        }

                        return ek;
                    }
                }
            }
            return ek;
        }

        #endregion GetEK

        #region GetGrans

        /// <summary>
        /// Before 2006 the year's limit is column 6 passed through CTMath.RoundUp. From 2006 to
        /// 2015 it is CTMath.MaxValue of columns 17 and 24 passed through RoundUp. From 2016 the
        /// same maximum goes through TruncValue instead.
        /// </summary>
        private static double GetAretsGransBelopp(DataRow dr, int loopYear)
        {
            double a_anskafftning = (double)dr[3];
            double tillkommer = (double)dr[5];
            double loneb = (double)dr[23];
            double ek93 = (double)dr[20];

            double uppraknat_s = (double)dr[6];
            double uppraknat_ans_utg = (double)dr[17];
            double aretsHuv = (double)dr[24];

            if (loopYear < 2006)
            {
                return    CTMath.RoundUp(1,uppraknat_s);
            }
            else
            {
                if (loopYear < 2016)
                {
                    return CTMath.RoundUp(1,CTMath.MaxValue(uppraknat_ans_utg, aretsHuv));
                }
                else
                {
                    return CTMath.TruncValue(CTMath.MaxValue(uppraknat_ans_utg, aretsHuv));
                }
            }
           
        }

        #endregion GetGrans

        #region GetUppraknat

        /// <summary>
        /// Multiplies by column 5 divided by 100. Before 2006 the base is column 2 plus column 4;
        /// from 2006 it is column 2 alone. Example: column 2 = 10000 and column 5 = 3.5 gives 350
        /// before rounding or truncation. Years up to 2015 are rounded to zero decimals, and later
        /// years go through TruncValue.
        /// </summary>
        private static double GetUppraknatSparat(DataRow dr, int loopYear)
        {
            if (loopYear < 2006)
            {
                return CTMath.RoundDecimals(0, ((double)dr[2] + (double)dr[4])
            * ((double)dr[5] / 100));
            }
            else
            {
                if (loopYear < 2016)
                {
                    return CTMath.RoundDecimals(0, (double)dr[2] * ((double)dr[5] / 100));
                }
                else
                {
                    return CTMath.TruncValue((double)dr[2] * ((double)dr[5] / 100));
                }
            }
        }
        #endregion GetUppraknat

        private static double GetkvarStaendeUtdUtr(DataRow dr, int loopYear)
        {
            // Before 2006, column 7 is already derived from column 6, so column 6 is not added
            // again. From 2006, column 7 comes from columns 17 and 24 instead, so column 6 is
            // added. Example from 2006: 100 + 1000 + 500 - 300 - 200 = 1100, which then passes
            // through PosValue.
            if (loopYear < 2006)
            {
                
                return CTMath.PosValue((double)dr[2] + (double)dr[7] - (double)dr[8] - (double)dr[10]);
            }
            else
            {
                return CTMath.PosValue((double)dr[6] + (double)dr[2] + (double)dr[7] - (double)dr[8] - (double)dr[10]);
            }
        }

        

        /// <summary>
        /// Combines columns 22 and 23 of the current row from 2006 onward. Before 2006 it returns
        /// 0.
        /// </summary>
        private static double GetAretsGransBeloppHuvud(DataRow dr, int loopYear)
        {
            if (loopYear < 2006)
            {
                return 0;
            }

            return (double)dr[22] + (double)dr[23];
        }


        /// <summary>
        /// Returns 0 before 1994. For later years it uses the previous year's value, loopYear - 1,
        /// and only when form 774 exists for the company number; otherwise it returns 0.
        /// </summary>
        private static double GetLonebaseratUtrymme(int loopYear)
        {
            if (loopYear < 1994)
            {
                return (0);
            }            

            // The return value of this call is discarded; only the call itself is made before the
            // form lookup.
            GetFieldNoLoneunderlagMittUtrymme(loopYear - 1);

            long multNo = 0;

            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                multNo = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftgMultNo;
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                multNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.MultNo;
            }

            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(774, multNo))
            {
                return GetValueMittUtrymmeAsDouble(loopYear - 1);
            }

            return 0;
        }
    }
}
