/*
 * Computes the rows and totals of a two-page worksheet form whose fields are addressed by numeric
 * control numbers. SumAll runs UpdatePage and then UpdatePage2. Each walks its rows at a fixed
 * stride, derives per-row values, caps the row's result through SetThisYearsAvskr or
 * SetThisYearsAvskrPage2, and then writes column totals. The first page's cap is scaled by
 * GetDayFactor, which reads the row's date and the period string in field 525000006;
 * UpdateRakenForInk1 fills that field from a linked form 187 or 188 instance, or from a default.
 * The warning flags are state that UpdatePage toggles around its loop so GetDayFactor shows one
 * combined warning instead of one per row.
 */
using System;
using System.Linq;
using System.Windows.Threading;
using System.Windows;

using CoreCommonTypes;
using CommonWinSkattFunctions;
using CoreTableModel;
using CoreSharedResources.Dialogs;
using CoreFormModel;
using WinSkattMainClass;

public class P_1150 : WinSkattFormWorksheet
{
    /// <summary>
    /// Set once the combined future-date warning has been shown during an UpdatePage pass, so it
    /// appears at most once per pass; UpdatePage clears it after the loop.
    /// </summary>
    private bool WarningShowed = false;
    /// <summary>
    /// multNo of the linked form 188 instance, set by IsConnectedToNEA and read by
    /// UpdateRakenForInk1, so the search must run first.
    /// </summary>
    private long multNoNEA = 0;
    /// <summary>
    /// multNo of the linked form 187 instance, set by IsConnectedToNE and read by
    /// UpdateRakenForInk1.
    /// </summary>
    private long multNoNE = 0;
    /// <summary>
    /// True outside UpdatePage's row loop, where GetDayFactor warns immediately for each date;
    /// false inside it, where the single combined warning is used instead.
    /// </summary>
    private bool showNormalWarning = true;

    /// <summary>
    /// Static, so one value is shared by every instance; SumAll passes it to both page updates.
    /// </summary>
    public static bool AllowLess = true;

    /// <summary>
    /// Form 1150
    /// </summary>
    /// <param name="pageNo"></param>
    /// <param name="multNo"></param>
    public P_1150(long pageNo, long multNo)
        : base(pageNo, multNo)
    {
    }
    
    /// <summary>
    /// Passes allowLess false, so the field is always overwritten with the cap.
    /// </summary>
    public void SetThisYearsAvskr(long controlNo, double v)
    {
        SetThisYearsAvskr(controlNo, v, false);
    }
    public void SetThisYearsAvskrPage2(long controlNo, double v)
    {
        SetThisYearsAvskrPage2(controlNo, v, false);
    }

    public override void SumAll()
    {
        UpdatePage(AllowLess);
        UpdatePage2(AllowLess);
    }

    /// <summary>
    /// Row layout relative to controlNo: controlNo is the base amount, +1 is subtracted to give the
    /// remainder, +2 receives the result, and the date read by GetDayFactor sits at controlNo - 4.
    /// Example: base 10000, +1 at 2000, v 0.3, day factor 1 give a remainder of 8000 and a cap of
    /// RoundAvskr(3000), so +2 gets the smaller of the two.
    /// </summary>
    public void SetThisYearsAvskr(long controlNo, double v, bool allowLess)
    {
        double kvarvarde = CTMath.PosValue(GetField(controlNo) - GetField(controlNo + 1));
        double maxAvskrivning = CTMath.RoundAvskr(GetField(controlNo) * v * GetDayFactor(controlNo - 4));
        // the field controlNo + 2 may be changed by user. Then the avskaffnings-avsättning may not be set automatically
        if (allowLess && (GetField(controlNo + 2) < CTMath.MinValue(maxAvskrivning, kvarvarde)))
        {
            // Writing the field back unchanged keeps an existing amount that is below the cap,
            // when allowLess is set.
            SetField(controlNo + 2, GetField(controlNo + 2));
        }
        else
        {
            SetField(controlNo + 2, CTMath.MinValue(maxAvskrivning, kvarvarde));
        }
    }

    /// <summary>
    /// Uses the same layout as SetThisYearsAvskr, but with no date factor, and writes nothing at
    /// all when the user has changed controlNo + 2.
    /// </summary>
    public void SetThisYearsAvskrPage2(long controlNo, double v, bool allowLess)
    {
        //Read value of field
        double value = GetField(controlNo + 2);

        double kvarvarde = CTMath.PosValue(GetField(controlNo) - GetField(controlNo + 1));

      
        // The rate is scaled by the length of the period in 525000006, falling back to a fixed
        // calendar-year span when that field is empty.
        if (GetXField(525000006) != "")
        v = v * Date.GetExactAccountYearLength(GetXField(525000006));
        else
        v = v*Date.GetExactAccountYearLength("20170101-20171231");

        double maxAvskrivning = CTMath.MinValue(CTMath.RoundAvskr(GetField(controlNo) * v), kvarvarde);

        if (!IsUserChangedField(controlNo + 2))
        {
            // With allowLess, a value above the cap is clamped with a warning and a lower value is
            // kept; without it, the cap is always written.
            if (value > maxAvskrivning & allowLess)
            {
                QuickMessage.Show("Angiven avskrivning överstiger högsta tillåtna avskrivning.", QuickMessage.Image.Warning);
                SetField(controlNo + 2, maxAvskrivning);
            }
            else if (!allowLess)
            {
                SetField(controlNo + 2, maxAvskrivning);
            }
            else
            {
                SetField(controlNo + 2, value);
            }
        }
    }
    
    /// <summary>
    /// Rows of 10 fields start at 525000101 and 525000311 is the last, 22 rows in all. Per row, +5
    /// = +3 - +4 clamped; the capped amount goes into +7 from +5 and +6, dated by +1; +8 is what
    /// remains.
    /// </summary>
    public void UpdatePage(bool allowLess = true)
    {
        long pageNo = 525000101;
        long end = 525000312;
        // The rate field holds a percentage, so 30 becomes 0.3.
        double avskrSats = GetField(525000100) / 100;
        // Switches GetDayFactor to the single deferred warning while the rows are processed.
        showNormalWarning = false;
        while (pageNo < end)
        {
            SetField(pageNo + 5, CTMath.PosValue(GetField(pageNo + 3) - GetField(pageNo + 4)));
            
            SetThisYearsAvskr(pageNo + 5, avskrSats, allowLess);
            SetField(pageNo + 8, CTMath.PosValue(GetField(pageNo + 5) - GetField(pageNo + 6) - GetField(pageNo + 7)));
            pageNo += 10;
        }
        showNormalWarning = true;
        // Cleared so the next pass can show the combined warning again.
        WarningShowed = false;
        
        // Totals of row columns +3 to +8 go into 525000321 to 525000326, and 525000327 adds the
        // column totals for +6 and +7.
        SetField(525000321, GetLoopValues(525000104, 525000314, 10));
        SetField(525000322, GetLoopValues(525000105, 525000315, 10));
        SetField(525000323, GetLoopValues(525000106, 525000316, 10));
        SetField(525000324, GetLoopValues(525000107, 525000317, 10));
        SetField(525000325, GetLoopValues(525000108, 525000318, 10));
        SetField(525000326, GetLoopValues(525000109, 525000319, 10));
        SetField(525000327, GetField(525000324) + GetField(525000325));
        // In period P4, only the first existing form among 216, 212 and 218 is summed; otherwise
        // the first among 137, 202 and 209. Forms 187 and 188 are each handled independently.
        if (WinSkattMain.Instance.Period == "P4")
        {
            if (this.FormExist(216))
                SumLinkedForms(216, 525, false);
            else if (this.FormExist(212))
                SumLinkedForms(212, 525, false);
            else if (this.FormExist(218))
                SumLinkedForms(218, 525, false);
        }
        else
        {
            if (this.FormExist(137))
                SumLinkedForms(137, 525, false);
            else if (this.FormExist(202))
                SumLinkedForms(202, 525, false);
            else if (this.FormExist(209))
                SumLinkedForms(209, 525, false);
        }
        if (this.FormExist(187))
            SumLinkedForms(187, 525, false);
        if (this.FormExist(188))
            SumLinkedForms(188, 525, false);
    }

    /// <summary>
    /// Rows of 8 fields start at 525005010 and 525005210 is the last, 26 rows in all.
    /// </summary>
    public void UpdatePage2(bool allowLess = true)
    {
        long pageNo = 525005010;
        long end = 525005211;
        double avskrSats = GetField(525005008) / 100;

        while (pageNo < end)
        {
            // Field +4 is derived from +3 with the factor 0.75 before the cap reads it.
            ConstMultiply(pageNo + 4, pageNo + 3, 0.75);
            // The cap reads +4 and +5 and writes +6; +7 is then +3 less +5 and +6, clamped.
            SetThisYearsAvskrPage2(pageNo + 4, avskrSats, allowLess);
            SetField(pageNo + 7, CTMath.PosValue(GetField(pageNo + 3) - GetField(pageNo + 5) - GetField(pageNo + 6)));
            pageNo += 8;
        }
        // Totals of row columns +3 to +7 go into 525005220 to 525005224, and 525005230 adds the
        // column totals for +5 and +6.
        SetField(525005220, GetLoopValues(525005013, 525005213, 8));
        SetField(525005221, GetLoopValues(525005014, 525005214, 8));
        SetField(525005222, GetLoopValues(525005015, 525005215, 8));
        SetField(525005223, GetLoopValues(525005016, 525005216, 8));
        SetField(525005224, GetLoopValues(525005017, 525005217, 8));
        SetField(525005230, GetField(525005222) + GetField(525005223));
    }

    /// <summary>
    /// Updates räkenskapsår automatically from NE-page.
    /// Expects only these two cases
    /// 20170101-20171231 alt 2017MMAA-2017MMAA
    /// </summary>
    public void UpdateRakenForInk1()
    {
        // A user-entered period is never overwritten.
        if (IsUserChangedField(525000006) == false)
        {
            // Both searches always run, so both multNo fields are refreshed; if both forms are
            // linked, the NEA dates win because they are assigned last.
            bool NEPage = IsConnectedToNE();
            bool NEAPage = IsConnectedToNEA();
            if (NEPage || NEAPage)
            {
                string finalString = string.Empty;


                if (NEPage)
                {
                    //Get linked multNo from NE
                    long neFormMultNo = multNoNE;
                    // Dashes are stripped, so 2017-07-01 and 2018-06-30 become
                    // "20170701-20180630".
                    string startDate = GetXField(187000012, neFormMultNo).Replace("-", "");
                    string endDate = GetXField(187000013, neFormMultNo).Replace("-", "");
                    finalString = startDate + "-" + endDate;
                }

                if (NEAPage)
                {
                    string startDate = GetXField(188000012, multNoNEA).Replace("-", "");
                    string endDate = GetXField(188000013, multNoNEA).Replace("-", "");
                    finalString = startDate + "-" + endDate;
                }

                // finalString has length 1 only when both dates are empty, leaving just "-", and
                // then the default span is used.
                if (finalString.Length != 1)
                {
                    SetField(525000006, finalString);
                }
                else
                {
                    SetField(525000006, "20170101-20171231");
                }



            }
            else
            {
                // Starts from the default span, replaced by AppData.RakenAr when that is
                // non-empty.
                SetField(525000006, "20170101-20171231");
                if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
                {
                    SetField(525000006, WinSkattMain.Instance.AppData.RakenAr);
                }
                
            }
        }
    }

    /// <summary>
    /// Handles NE-förenklad
    /// </summary>
    /// <returns></returns>
    private bool IsConnectedToNE()
    {
        // Walks the form 187 instances until GetNextMultNoInForm returns 0 and records the first
        // one linked to this form; when none is linked, multNoNE keeps its previous value.
        for (long tmpMultNo = GetFirstMultNoInForm(187); tmpMultNo != 0; tmpMultNo = GetNextMultNoInForm(187, tmpMultNo))
        {
            if (FormModel.IsLinkedTo(FormNo, GetMultNo(), 187, tmpMultNo))
            {
                multNoNE = tmpMultNo;
                return true;
            }
        }
        return false;
    }
   

    /// <summary>
    /// //Handles NEA
    /// There might be none or several NEA.
    /// Find the one that is connected 
    /// </summary>
    /// <returns></returns>
    private bool IsConnectedToNEA()
    {
        // Same search over form 188 instances, recording the match in multNoNEA.
        bool retVal = false;
        long neFormNo = 188;
        long tmpMultNo = GetFirstMultNoInForm(neFormNo);
        while (tmpMultNo != 0)
        {
            if (FormModel.IsLinkedTo(FormNo, GetMultNo(), neFormNo, tmpMultNo))
            {
                retVal = true;
                multNoNEA = tmpMultNo;
                break;
            }

            tmpMultNo = GetNextMultNoInForm(neFormNo, tmpMultNo);
        }
        return retVal;
    }

    /// <summary>
    /// Checks if string is on format YYYYMMDD
    /// </summary>
    /// <param name="controlNo"></param>
    /// <returns></returns>
    public bool IsDate(long controlNo)
    {
        // Only the length is checked after removing dashes, so "2012-09-28" and "20120928" both
        // pass.
        if (GetXField(controlNo).Replace("-", "").Length == 8)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Decides dayFactor.
    /// Tolvmånadersperiod:
    ///      - dayFactor 1
    /// Kortare period kalenderår:  Om datum inte finns i formeln
    ///      - calender year
    /// Kortare period kalenderår:  Om datum finns i formeln
    ///      - Calender year between checked span
    /// Kortare period raka år: Om datum inte finns i formeln
    ///      - räkenskaps
    /// Kortare period raka år: Om datum finns i formeln
    ///      - räkenskaps between checked span
    /// </summary>
    /// <param name="controlNo"></param>
    /// <returns></returns>
    public double GetDayFactor(long controlNo)
    {
        string raken = GetXField(525000006);
        bool isKalendarYear;
        // An empty period is treated as a calendar year.
        if (raken.Length == 0)
        {
            isKalendarYear = true;
        }
        else
        {
            isKalendarYear = IsKalendarYear(raken);
        }
        if (IsDate(controlNo))
        {
            bool allow = true;
            //handles dates like this: 20120928 and 2012-09-28
            string val = GetXField(controlNo).Replace("-", "").Replace("-", "");
            string baseDate = "2017";
            // year holds the first four characters and resten the MMDD part; startDate moves that
            // month and day into 2017.
            string year = val.Substring(0, 4);
            string resten = val.Substring(4, 4);
            string startDate = baseDate + resten;
            string endDate = baseDate + "1231";
            if (isKalendarYear && FormatString.StringToDouble(year) > FormatString.StringToDouble(baseDate))
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Det angivna datumet gäller för ett kommande kalenderår", QuickMessage.Image.Warning);
                allow = false;
            }
            // Substring(9, 8) assumes the layout YYYYMMDD-YYYYMMDD; for "20170701-20180630" it
            // yields 20180630, and any later date warns.
            if (raken.Length > 0 && allow && showNormalWarning &&
                !isKalendarYear && FormatString.StringToDouble(val) > FormatString.StringToDouble(GetXField(525000006).Substring(9, 8)))
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Det angivna datumet gäller för ett kommande räkenskapsår", QuickMessage.Image.Warning);
                allow = false;
            }
            //Varning visas senare om ändring skett efter uppdatering
            if (raken.Length > 0 && !WarningShowed && !showNormalWarning &&
              !isKalendarYear && FormatString.StringToDouble(val) > FormatString.StringToDouble(GetXField(525000006).Substring(9, 8)))
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Ett eller flera anskaffningsdatum på blankett 1150 gäller för kommande räkenskapsår", QuickMessage.Image.Warning);
                WarningShowed = true;
            }

            // A rejected date skips both span cases and falls through to the full-period factor
            // below.
            if (allow)
            {
                // In a calendar year, a 2017 date such as 20170301 gives the span from 20170301 to
                // 20171231.
                if (isKalendarYear && year == baseDate)
                {
                    return Date.GetExactAccountYearLength(startDate, endDate);
                }
                else if (isKalendarYear == false &&
                    FormatString.StringToDouble(val) >= FormatString.StringToDouble(GetXField(525000006).Substring(0, 8)) &&
                    FormatString.StringToDouble(val) <= FormatString.StringToDouble(GetXField(525000006).Substring(9, 8)))
                {
                    return Date.GetExactAccountYearLength(val, GetXField(525000006).Substring(9, 8));
                }
            }
        }

        // Reached for earlier-year or out-of-range dates, rejected dates, or no date: a calendar
        // year gives 1.0, otherwise the length of the whole period.
        if (isKalendarYear)
            return 1.0;
        return Date.GetExactAccountYearLength(GetXField(525000006));


    }

}
