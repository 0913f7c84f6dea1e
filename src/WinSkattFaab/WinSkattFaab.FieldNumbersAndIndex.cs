/*
 * Turns an income year into form field numbers, reads those fields for the current company through
 * AnyForm.GetField, and returns them formatted as whole numbers with thousand separators. Each
 * value reader picks the company's multNo the same way: GuideFaab.ftgMultNo when a guide is open,
 * otherwise ActiveForetagFAAB.MultNo, otherwise 0. The year decides which fields exist: some
 * lookups only cover 2011 or 2013 onwards and return 0 for other years. GetValueMittUtrymme only
 * reads its own fields once GetValueFTGUtrymme yields a non-empty string. GetIndex returns a fixed
 * multiplier per year from a table.
 */
using CoreFormModel;

using CoreCommonTypes;

namespace WinSkattFaab
{
    public partial class WinSkattFaab
    {
        /// <summary>
        /// Returns the field number for a year from 1993 to 2017, or 0 for any other year. Each
        /// year's number is 5000 above the previous year's, but the last digits change in 1996 and
        /// 2005, so a new year needs its own case rather than arithmetic.
        /// </summary>
        public static long GetFieldNoLoneunderlagFTGUtrymme(int year)
        {
            long fieldNo = 0;
            switch (year)
            {
                case 1993: fieldNo = 774000008; break;
                case 1994: fieldNo = 774005008; break;
                case 1995: fieldNo = 774010008; break;
                case 1996: fieldNo = 774015013; break;
                case 1997: fieldNo = 774020013; break;
                case 1998: fieldNo = 774025013; break;
                case 1999: fieldNo = 774030013; break;
                case 2000: fieldNo = 774035013; break;
                case 2001: fieldNo = 774040013; break;
                case 2002: fieldNo = 774045013; break;
                case 2003: fieldNo = 774050013; break;
                case 2004: fieldNo = 774055013; break;
                case 2005: fieldNo = 774060014; break;
                case 2006: fieldNo = 774065014; break;
                case 2007: fieldNo = 774070014; break;
                case 2008: fieldNo = 774075014; break;
                case 2009: fieldNo = 774080014; break;
                case 2010: fieldNo = 774085014; break;
                case 2011: fieldNo = 774090014; break;
                case 2012: fieldNo = 774095014; break;
                case 2013: fieldNo = 774100014; break;
                case 2014: fieldNo = 774105014; break;
                case 2015: fieldNo = 774110014; break;
                case 2016: fieldNo = 774115014; break;
                case 2017: fieldNo = 774120014; break;
            }

            return fieldNo;
        }

        /// <summary>
        /// Reads the field for the given year and returns it as a formatted string, or an empty
        /// string when it is zero, so callers can test for "" instead of a number.
        /// </summary>
        public static string GetValueFTGUtrymme(int year)
        {
            long multNo = 0;
            if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
            {
                multNo = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftgMultNo;
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                multNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.MultNo;
            }
            double value = 0.0;
            // Before 2011 only the single field exists, so its value is returned with no fallback.
            if (year < 2011)
            {
                value = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(GetFieldNoLoneunderlagFTGUtrymme(year), multNo, null);

                if (value != 0.0)
                {
                    return CoreCommonTypes.FormatString.ThousandSeparator(CoreCommonTypes.FormatString.SetNoOfDecimals(value.ToString(), 0));
                }
                else
                {
                    return "";
                }
            }
            value = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(GetFieldNoLoneunderlagFTGUtrymme(year), multNo,null);
            // From 2011 the part-of-year field is used only when the main field is zero. For
            // example, in 2012 field 774095014 reads 0, so 774095142 is read, and its value, if
            // non-zero, is formatted and returned.
            if (value == 0)
            {
                value += WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(GetFieldNoLoneunderlagFTGUtrymmeDelAvAret(year), multNo,null);
            }
            
            if (value != 0.0)
            {
                return CoreCommonTypes.FormatString.ThousandSeparator(CoreCommonTypes.FormatString.SetNoOfDecimals(value.ToString(), 0));
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns an empty string whenever GetValueFTGUtrymme does for the same year. Otherwise it
        /// returns either the formatted sum of its fields or the fixed text "Klarar ej kravet".
        /// </summary>
        public static string GetValueMittUtrymme(int year)
        {
            if (GetValueFTGUtrymme(year) != "")
            {
                long multNo = 0;
                if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
                {
                    multNo = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftgMultNo;
                }
                else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    multNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.MultNo;
                }

                double value = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(GetFieldNoLoneunderlagMittUtrymme(year), multNo, null);
                // From 2011 a second field is added to the first, so the result is the sum of both
                // fields.
                if (year >= 2011)
                {
                    value += WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(GetFieldNoLoneunderlagMittUtrymme2(year), multNo, null);
                }
                // From 2013 a cleared X box ends the method with "Klarar ej kravet" before any
                // other check. Because it runs before the Narstaende check, a cleared box wins
                // even when that check field is 1.
                if (year >= 2013 && !WinSkattMainClass.WinSkattMain.Instance.AnyForm.IsXSet(GetFieldNoLoneunderlagAger4ProcentCheck(year), multNo, null))
                {
                    return "Klarar ej kravet";
                }
                // A Narstaende check value of exactly 1 returns the sum formatted even when it is
                // zero, skipping the zero test below.
                if (year >= 2011 && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(GetFieldNoLoneunderlagMittUtrymmeNarstaendeCheck(year), multNo, null) == 1)
                {
                    return CoreCommonTypes.FormatString.ThousandSeparator(CoreCommonTypes.FormatString.SetNoOfDecimals(value.ToString(), 0));
                }

                // With no check deciding the result, a zero sum counts as not meeting the
                // requirement.
                if (value == 0)
                    return "Klarar ej kravet";

                return CoreCommonTypes.FormatString.ThousandSeparator(CoreCommonTypes.FormatString.SetNoOfDecimals(value.ToString(), 0));
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the same field sum as GetValueMittUtrymme as a raw number. It does not require a
        /// non-empty GetValueFTGUtrymme and skips both check fields, so it can return 0 where the
        /// string version would return "" or "Klarar ej kravet".
        /// </summary>
        public static double GetValueMittUtrymmeAsDouble(int year)
        {
            {
                long multNo = 0;
                if (WinSkattMainClass.WinSkattMain.Instance.GuideFaab != null)
                {
                    multNo = WinSkattMainClass.WinSkattMain.Instance.GuideFaab.ftgMultNo;
                }
                else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    multNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.MultNo;
                }
                double value = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(GetFieldNoLoneunderlagMittUtrymme(year), multNo, null);
                if (year >= 2011)
                {
                    value += WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(GetFieldNoLoneunderlagMittUtrymme2(year), multNo, null);
                }
                return value;
            }
        }


        /// <summary>
        /// Field numbers exist only for 2011 to 2017; other years give 0. GetValueFTGUtrymme reads
        /// this field only when the main field for the same year is zero.
        /// </summary>
        public static long GetFieldNoLoneunderlagFTGUtrymmeDelAvAret(int year)
        {
            long fieldNo = 0;
            switch (year)
            {
                case 2011: fieldNo = 774090142; break;
                case 2012: fieldNo = 774095142; break;
                case 2013: fieldNo = 774100142; break;
                case 2014: fieldNo = 774105142; break;
                case 2015: fieldNo = 774110142; break;
                case 2016: fieldNo = 774115142; break;
                case 2017: fieldNo = 774120142; break;
            }

            return fieldNo;
        }

        /// <summary>
        /// Covers 1993 to 2017 and returns 0 for other years. The last digits change once, in 1996,
        /// and then stay the same while each year steps by 5000.
        /// </summary>
        public static long GetFieldNoLoneunderlagMittUtrymme(int year)
        {
            long fieldNo = 0;
            switch (year)
            {
                case 1993: fieldNo = 774000015; break;
                case 1994: fieldNo = 774005015; break;
                case 1995: fieldNo = 774010015; break;
                case 1996: fieldNo = 774015019; break;
                case 1997: fieldNo = 774020019; break;
                case 1998: fieldNo = 774025019; break;
                case 1999: fieldNo = 774030019; break;
                case 2000: fieldNo = 774035019; break;
                case 2001: fieldNo = 774040019; break;
                case 2002: fieldNo = 774045019; break;
                case 2003: fieldNo = 774050019; break;
                case 2004: fieldNo = 774055019; break;
                case 2005: fieldNo = 774060019; break;
                case 2006: fieldNo = 774065019; break;
                case 2007: fieldNo = 774070019; break;
                case 2008: fieldNo = 774075019; break;
                case 2009: fieldNo = 774080019; break;
                case 2010: fieldNo = 774085019; break;
                case 2011: fieldNo = 774090019; break;
                case 2012: fieldNo = 774095019; break;
                case 2013: fieldNo = 774100019; break;
                case 2014: fieldNo = 774105019; break;
                case 2015: fieldNo = 774110019; break;
                case 2016: fieldNo = 774115019; break;
                case 2017: fieldNo = 774120019; break;
            }

            return fieldNo;
        }

        /// <summary>
        /// Second field added to the sum from 2011, the same year range as the part-of-year lookup;
        /// other years give 0.
        /// </summary>
        public static long GetFieldNoLoneunderlagMittUtrymme2(int year)
        {
            long fieldNo = 0;
            switch (year)
            {
                case 2011: fieldNo = 774090138; break;
                case 2012: fieldNo = 774095138; break;
                case 2013: fieldNo = 774100138; break;
                case 2014: fieldNo = 774105138; break;
                case 2015: fieldNo = 774110138; break;
                case 2016: fieldNo = 774115138; break;
                case 2017: fieldNo = 774120138; break;
            }

            return fieldNo;
        }

        /// <summary>
        /// Field whose value compared with 1 lets GetValueMittUtrymme return the formatted sum
        /// without the zero check. It is only defined from 2011.
        /// </summary>
        public static long GetFieldNoLoneunderlagMittUtrymmeNarstaendeCheck(int year)
        {
            long fieldNo = 0;
            switch (year)
            {
                case 2011: fieldNo = 774090150; break;
                case 2012: fieldNo = 774095150; break;
                case 2013: fieldNo = 774100150; break;
                case 2014: fieldNo = 774105150; break;
                case 2015: fieldNo = 774110150; break;
                case 2016: fieldNo = 774115150; break;
                case 2017: fieldNo = 774120150; break;
            }

            return fieldNo;
        }

        /// <summary>
        /// Field tested with IsXSet from 2013 only, so years before 2013 never reach this lookup in
        /// the value methods.
        /// </summary>
        public static long GetFieldNoLoneunderlagAger4ProcentCheck(int year)
        {
            long fieldNo = 0;
            switch (year)
            {
                case 2013: fieldNo = 774100003; break;
                case 2014: fieldNo = 774105003; break;
                case 2015: fieldNo = 774110003; break;
                case 2016: fieldNo = 774115003; break;
                case 2017: fieldNo = 774120003; break;
            }

            return fieldNo;
        }

        //Läs in index
        public static double GetIndex(string year)
        {
            // Text that does not parse as an integer gives 1, so "abc" yields 1.0. "1985" parses
            // and yields 1.35 from the integer overload.
            int yearValue = 0;

            if (int.TryParse(year, out yearValue))
                return GetIndex(yearValue);
            else
                return 1;

        }

        //Läs in index
        public static double GetIndex(int year)
        {
            // Years before 1970 get the 1970 value, so 1965 yields 5.04 like 1970 itself.
            if (year < 1970)
            {
                return 5.04;
            }

            // The table falls as the year rises and reaches 1.0 in 1990. Any year after 1990, or
            // any year missing from the cases, falls through to the 1.0 below.
            switch (year)
            {
                case 1970: return 5.04;
                case 1971: return 4.68;
                case 1972: return 4.42;
                case 1973: return 4.14;
                case 1974: return 3.76;
                case 1975: return 3.43;
                case 1976: return 3.11;
                case 1977: return 2.79;
                case 1978: return 2.54;
                case 1979: return 2.37;
                case 1980: return 2.08;
                case 1981: return 1.86;
                case 1982: return 1.71;
                case 1983: return 1.57;
                case 1984: return 1.45;
                case 1985: return 1.35;
                case 1986: return 1.30;
                case 1987: return 1.25;
                case 1988: return 1.18;
                case 1989: return 1.11;
                case 1990: return 1.0;
            }
            return 1.0;
        }
    }
}
