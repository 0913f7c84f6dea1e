/*
 * Recomputes a worksheet held in form 595 fields. SumAll reads a range string from field 595000007
 * and derives a share of the year and a year-dependent rate. It then lets
 * SetStatsLaneRantaNovember and SetPage2Values fill rates that later products read, and computes
 * page-two amounts and totals. One of those totals feeds page one, depending on how the range
 * start compares with GetCurrentRYearStart, before the summary is built. Four result fields are
 * snapshotted first, and the main form's linked forms are re-summed only when one of them changed.
 * SetDates separately splits the application's year string into two ranges for four date fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using CoreCommonTypes;
using CoreMain;
using CoreWarningManager;
using CoreInfo;
using CommonWinSkattFunctions;
using WinSkattMainClass;

public class QUADETIX : WinSkattFormWorksheet
{
    public QUADETIX(long pageNo, long multNo) : base(pageNo, multNo) { }

    //***********************************************************************
    //
    // This functions sums all variables in the form. Normally used when
    // values are imported from spreadsheets. The summation functions does
    // not do this because of time, but if a manuell change are made
    // SumAll() are fired. Normally all summation are done on field leave.
    //
    // Summings from sub pages should also normally be done here. 
    //
    //***********************************************************************
    public override void SumAll()
    {
        //------------------------------
        // Find inkomstår
        //------------------------------
        string iar;
        string inkomst_ar_start = string.Empty;
        string slrAr = string.Empty;

        // The income-year string is read twice; an empty value leaves inkomst_ar_start and slrAr
        // empty, so the later year comparison and SLR lookup fall back to their defaults.
        if (GetXField(595000007) != "")
        {
            iar = GetXField(595000007);
            // The first eight characters form the start key that is later compared as a number
            // with GetCurrentRYearStart.
            inkomst_ar_start = iar.Substring(0, 8);
        }
        else
        {
            iar = "";
        }

        //------------------------------
        // Saved variables.
        //------------------------------
        var slutSkattBLSUnderstigande4 = GetField(595000047);
        // These four values are read before anything is recomputed and are compared with the new
        // results at the end of the method.
        var totalkapSkatt = GetField(595000055);
        var totalkapSkatt5 = GetField(595000193);
        var schablinkomstUtdel = GetField(595000060);

        //------------------------------------
        // Percent of the year.
        //------------------------------------
        if (iar.Length > 3)
        {
            // The range splits on '-' into a start and an end part; the month count becomes a
            // share of a year times 0.85, so 12 months gives 0.85, stored as 85, and 6 months
            // gives 42.5.
            string[] result = iar.Split('-');
            double noOfMonth = Date.GetNoOfMonthsBetweenDates(result[0], result[1]);
            noOfMonth = (noOfMonth / 12) * 0.85;

            SetField(595000036, noOfMonth * 100);
  
            // Characters 2-3 of the start part select the SLR year, so "2016..." gives slrAr "16";
            // the results of the next two lines are discarded and only keep their exceptions if
            // the string is too short.
            slrAr = result[0].Substring(2, 2);
            result[1].Substring(2, 2);
            FormatString.StringToLong(iar.Substring(13));
        }
        else
        {
            // A range string of three characters or fewer uses 85, the same value a 12-month range
            // produces.
            SetField(595000036, 85);
        }
        //------------------------------
        // SLR
        //------------------------------
        var slr = 0.34;
        // An unmatched slrAr keeps slr at 0.34, the same value as slrAr "17".
        var minSlr = 0.0;
        if (slrAr == "14")
        {
            slr = 2.01;
        }
        else
        if (slrAr == "15")
        {
            slr = 1.62;
        }
        else
        if (slrAr == "16")
        {
            slr = 0.58;
        }
        else
        if (slrAr == "17")
        {
            slr = 0.34;
        } else
        if (slrAr == "18")
        {
            slr = 0.51;
        }

        // The floor of 0.5 means slrAr "17" (0.34) is stored as 0.5 in 595000054, while slrAr "14"
        // keeps 2.01.
        minSlr = CTMath.MaxValue(slr, 0.5);

        // The unfloored rate in 595000037 feeds the year-share product below, while the floored
        // rate in 595000054 drives 595000055.
        SetField(595000037, slr);
        SetField(595000054, minSlr);

        // Writes the percent in 595000192 that the summary reads later, so it has to run before
        // that product.
        SetStatsLaneRantaNovember(595000192);
        SetShowZero(true, 595005071);
        SetShowZero(true, 595005081);
        SetShowZero(true, 595005091);

        // Defaults for the page-two percents must be written before the products below read them.
        SetPage2Values();

        //------------------------------
        // Page 2
        //------------------------------

        SetField(595005002, GetField(595005001) * (GetField(595005070) / 100));
        // Each page-two amount is its base times a percent over 100; with the default 30 in
        // 595005072, a base of 10000 in 595005003 gives 3000. The total also adds 595005009, which
        // this method does not compute.
        SetField(595005004, GetField(595005003) * (GetField(595005072) / 100));
        SetField(595005006, GetField(595005005) * (GetField(595005071) / 100));
        SetField(595005010, SumFields(595005002, 595005004, 595005006, 595005009));

        // Same pattern; with the default 4.25 in 595005021, a base of 1000 gives 42.5.
        SetField(595005022, GetField(595005020) * (GetField(595005021) / 100));
        SetField(595005037, GetField(595005026) * (GetField(595005080) / 100));
        SetField(595005031, GetField(595005030) * (GetField(595005081) / 100));
        SetField(595005041, GetField(595005040) * (GetField(595005090) / 100));
        SetField(595005043, GetField(595005042) * (GetField(595005092) / 100));
        SetField(595005045, GetField(595005044) * (GetField(595005091) / 100));
        SetField(595005035, SumFields(595005022, 595005037, 595005031, 595005034, 595005041, 595005043, 595005045, 595005046));

        //--------------------------
        // innehållande beskattningsår
        //--------------------------
        if (inkomst_ar_start.Length != 0 && FormatString.StringToLong(inkomst_ar_start) < FormatString.StringToLong(GetCurrentRYearStart))
        {
            // A start earlier than GetCurrentRYearStart takes the second page-two total and
            // 595010054; an empty or later start falls to the other branch, with the first total
            // and 595010016. Both branches set 24.26.
            SetField(595000048, 24.26);
            SetField(595000010, GetField(595005035));
            SetField(595000012, GetField(595010054));
        }
        else
        {
            SetField(595000048, 24.26);
            SetField(595000010, GetField(595005010));
            SetField(595000012, GetField(595010016));
        }

        SetField(595000019, SumFields(595000016, 595000018));
        // 100000 in 595000034 with 85 and 0.34 gives 100000 × 0.85 × 0.0034 = 289, which the next
        // line subtracts from the nine-field sum.
        SetField(595000038, (GetField(595000034) * GetField(595000036) / 100) * (GetField(595000037) / 100));
        SetField(595000047, (SumFields(595000010, 595000012, 595000019, 595000023, 595000025, 595000027, 595000032, 595000042, 595000044) - GetField(595000038)));

        //------------------------------
        //Sammandrag
        //------------------------------
        double ar_prkpSkatt = GetField(595000048) / 100;

        // The percent 24.26 becomes the factor 0.2426 and is applied to three bases in turn.
        SetField(595000043, GetField(595000042) * ar_prkpSkatt);
        SetField(595000045, CTMath.PosValue(GetField(595000044)) * ar_prkpSkatt);
        SetField(595000049, CTMath.RoundDown(1, CTMath.PosValue(GetField(595000047)) * ar_prkpSkatt));
        SetField(595000055, CTMath.RoundDown(100, GetField(595000053) * GetField(595000054) / 100));

        // 15 percent of 595000055; together with 30 percent of 595000193 it forms 595000062.
        SetField(595000056, GetField(595000055) * 0.15);
        // Only half of 595000190 is added, so 1000 in 595000057 and 400 in 595000190 give 1200.
        SetField(595000191, GetField(595000057) + (GetField(595000190) * 0.5));

        // Uses the percent in 595000192 set earlier by SetStatsLaneRantaNovember.
        SetField(595000193, CTMath.RoundDown(100, GetField(595000191) * (GetField(595000192) / 100)));

        SetField(595000194, GetField(595000193) * 0.30);

        SetField(595000062, GetField(595000056) + GetField(595000194));

        SetField(595000065, GetField(595000049));
        SetField(595000066, GetField(595000062));
        SetField(595000069, SumFields(595000065, 595000066, 595000067) - GetField(595000068));

        //------------------------------
        //summera alla delformulät
        //------------------------------
        if (GetField(595000047) != slutSkattBLSUnderstigande4 || GetField(595000055) != totalkapSkatt || GetField(595000060) != schablinkomstUtdel || GetField(595000193) != totalkapSkatt5)
        {
            // Re-summing runs only when at least one of the four snapshot fields changed.
            SumLinkedForms(GetMainForm(), 595, false);
        }
    }

    public void SetPage2Values()
    {
        // Each percent gets its default only while the user has not edited it, so repeated SumAll
        // calls keep typed values; the defaults run 4.25, 30 and 0 in each of three groups.
        if (!IsUserChangedField(595005070))
        {
            SetField(595005070, 4.25);
        }

        if (!IsUserChangedField(595005072))
        {
            SetField(595005072, 30d);
        }

        if (!IsUserChangedField(595005071))
        {
            SetField(595005071, 0d);
        }

        if (!IsUserChangedField(595005021))
        {
            SetField(595005021, 4.25);
        }

        if (!IsUserChangedField(595005080))
        {
            SetField(595005080, 30d);
        }

        if (!IsUserChangedField(595005081))
        {
            SetField(595005081, 0d);
        }

        if (!IsUserChangedField(595005090))
        {
            SetField(595005090, 4.25);
        }

        if (!IsUserChangedField(595005092))
        {
            SetField(595005092, 30d);
        }

        if (!IsUserChangedField(595005091))
        {
            SetField(595005091, 0d);
        }
    }

    /// <summary>
    /// Sets SLR November
    /// </summary>
    /// <param name="controlNo"></param>
    public void SetStatsLaneRantaNovember(long controlNo)
    {
        string iar = WinSkattMain.Instance.AppData.RakenAr;
        // Stays true in every case but one, year code 16 with a number above 631, which switches
        // the labels below.
        bool Standard = true;

        if (iar.Length > 3)
        {
            var ar = iar;
            // Characters at index 11 and 12 form the two-digit year code, and everything from
            // index 13 on becomes the number compared with 631 and 1231.
            iar = ar[11] + ar[12].ToString();
            var xma = FormatString.StringToLong(ar.Substring(13));

            if (iar == "14")
            {
                // Up to 631 takes the first rate, above 631 up to 1231 the second, and above 1231
                // nothing is written for this code. Field 595000195 is written even when the user
                // changed the rate.
                if (xma <= 631)
                {
                    if (!IsUserChangedField(controlNo))
                    {
                        SetField(controlNo, 1.49);
                    }

                    SetField(595000195, "2012-11-30");
                }
                else if (xma > 631 && xma <= 1231)
                {
                    if (!IsUserChangedField(controlNo))
                    {
                        SetField(controlNo, 2.09);
                    }

                    SetField(595000195, "2013-11-30");
                }
            }
            else if (iar == "15")
            {
                if (xma <= 631)
                {
                    if (!IsUserChangedField(controlNo))
                    {
                        SetField(controlNo, 2.09);
                    }

                    SetField(595000195, "2013-11-30");
                }
                else if (xma > 631 && xma <= 1231)
                {
                    if (!IsUserChangedField(controlNo))
                    {
                        SetField(controlNo, 0.9);
                    }

                    SetField(595000195, "2014-11-30");
                }
            }
            else if (iar == "16")
            {
                if (xma <= 631)
                {
                    if (!IsUserChangedField(controlNo))
                    {
                        SetField(controlNo, 0.9);
                    }

                    SetField(595000195, "2014-11-30");
                }
                else
                {
                    // For code 16 this branch has no upper bound, so any number above 631 lands
                    // here.
                    if (!IsUserChangedField(controlNo))
                    {
                        SetField(controlNo, 1.4);
                    }

                    SetField(595000195, "2015-11-30");
                    Standard = false;
                }
            }
            else if (iar == "17")
            {
                if (xma <= 631)
                {
                    if (!IsUserChangedField(controlNo))
                    {
                        SetField(controlNo, 1.4);
                    }

                    SetField(595000195, "2015-11-30");
                }
                else if (xma > 631 && xma <= 1231)
                {
                    if (!IsUserChangedField(controlNo))
                    {
                        SetField(controlNo, 1.25);
                    }

                    SetField(595000195, "2016-11-30");
                }
            }
            else if (iar == "18")
            {
                if (xma <= 631)
                {
                    if (!IsUserChangedField(controlNo))
                    {
                        SetField(controlNo, 1.25);
                    }

                    SetField(595000195, "2016-11-30");
                }
                else if (xma > 631 && xma <= 1231)
                {
                    if (!IsUserChangedField(controlNo))
                    {
                        // 0.75 + SLR 0.49 (SLR_NEXT_YEAR) is below the 1.25 floor, as in 2017.
                        SetField(controlNo, 1.25);
                    }

                    SetField(595000195, "2017-11-30");
                }
            }
        }
        else
        {
            // Without a usable year string the rate is set to 0.9 with no check for a user-changed
            // value.
            SetField(controlNo, 0.9);
        }

        //Set information on TextBlock in RibbonPanel
        if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas != null)
        {
            //Info that SLR is 0.75 + SLR
            TextBlock tempTextBlockSLRNov15 = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.FindName("TextBlockSLRLagst") as TextBlock;
            // Either lookup may return null, and each block is checked before use, so a canvas
            // without these names is left unchanged.
            TextBlock tempTextBlockSLR = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.FindName("TextBlockSLR") as TextBlock;

            // Standard hides the extra label and shows the plain caption; otherwise the extra
            // label is shown and the caption reads 0.75% + SLR.
            if (Standard)
            {
                if (tempTextBlockSLRNov15 != null)
                {
                    tempTextBlockSLRNov15.Visibility = System.Windows.Visibility.Collapsed;
                }

                if (tempTextBlockSLR != null)
                {
                    tempTextBlockSLR.Text = "SLR";
                }
            }
            else
            {
                if (tempTextBlockSLRNov15 != null)
                {
                    tempTextBlockSLRNov15.Visibility = System.Windows.Visibility.Visible;
                }
                if (tempTextBlockSLR != null)
                {
                    tempTextBlockSLR.Text = "0.75% + SLR";
                }
            }
        }
    }

    //Inkomst start-datum för beskattningsåret eller inkomstårets början
    public static string GetCurrentRYearStart
    {
        // Fixed eight-digit start, compared as a number with the first eight characters of the
        // range in SumAll.
        get { return "20170101"; }
    }

    public void SetDates()
    {
        //sätter inkomstår datum för fri och verksamheter
        string datumIAR = WinSkattMain.Instance.AppData.RakenAr;
        string dynDateIon = null;
        string dynDateIverks = null;

        string str1 = "";
        string str2 = "";
        //Split date
        Date.SplitDates(datumIAR, ref str1, ref str2);

        // str1 and str2 hold the two halves from SplitDates; each is reduced to its year to build
        // the range limits.
        string ion_end_verksamhet = Date.ConvertDateToYear(str1);
        string iverks_start_verksamhet = Date.ConvertDateToYear(str2);

        // The first range runs from str1 to the end of str1's year, the second from the start of
        // str2's year to str2.
        dynDateIon = str1 + "-" + ion_end_verksamhet + "1231";
        dynDateIverks = iverks_start_verksamhet + "0101-" + str2;

        if (IsBrokenRYearOnBls())
        {
            SetField(595005018, dynDateIon);
            SetField(595005038, dynDateIverks);
            SetField(595010018, dynDateIon);
            SetField(595010038, dynDateIverks);
        }

        // This check runs after the broken-year write and clears all four fields, so when both
        // checks hold the cleared values remain.
        if (IsKalendarYear(""))
        {
            SetField(595005018, "");
            SetField(595005038, "");
            SetField(595010018, "");
            SetField(595010038, "");
        }
    }
}
