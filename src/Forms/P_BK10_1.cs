/*
 * Keeps the derived amounts of this page in step with its inputs. ProcessControl recomputes only
 * the fields that depend on the control just changed. SumAll recomputes every derived field and
 * runs both when the form is pre-processed and after some edits. The two year controls, 620000120
 * and 620000130, are read as numbers by Year2NumYear and turned into factors through table 3 of
 * the static GetIndex lookup. Those factors feed the rounded products in 620000124 and 620000134,
 * whose sum 620000140 flows into the total 620000144; SumAll finishes with the base class's
 * UpdatePage2.
 */
using System.Windows;
using System.Windows.Forms;

using CoreCommonTypes;
using CoreSharedResources;
using WinSkattMainClass;
using Dialogs = CoreSharedResources.Dialogs;

namespace Forms
{
    /// <summary>
    /// Field access, year checks and the page 2 update come from the P_BK10 base class; this
    /// subclass adds the page's calculation rules on top of them.
    /// </summary>
    public class P_BK10_1 : P_BK10
    {
        public P_BK10_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
            
        }

        /// <summary>
        /// The base preparation runs first, then SumAll, so every derived field is rebuilt from the
        /// stored inputs whenever the form is pre-processed, even if those inputs were changed
        /// elsewhere.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SumAll();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        /// <summary>
        /// The base handler runs first for every control, and the switch then rebuilds just the
        /// chain that depends on controlNo; unlisted controls get no extra work. Each branch writes
        /// its results in dependency order, because later sums read fields set a few lines earlier.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 620000004L: // FA Boendekostnadsavdrag f
                    CheckPersonNumber(controlNo);
                    break;
                case 620000120L: // FA Arsinkomst
                case 620000130L: // FA Arsinkomst (revid.)
                    #region 620000120, 620000130

                    base.CheckYear(controlNo, GetMultNo());

                    // The warning matches GetIndex table 3, which has entries only up to 1989, so
                    // any later year falls back to a factor of 1.0; 1990 itself also gets 1.0 but
                    // no warning.
                    if (FormatString.StringToLong(GetXField(controlNo, null)) > 1990L)
                        Dialogs.QuickMessage.Show("Årtal efter 1990.", Dialogs.QuickMessage.Image.Warning);

                    // This relies on each year group's fixed layout: year at controlNo, factor at
                    // +3, and product of the +2 field and the factor at +4. For 620000120 with
                    // year 1975 and 12 in 620000122, 620000123 becomes 3.43 and 620000124 becomes
                    // CTMath.Round(41.16).
                    SetField(controlNo + 3L, GetIndex(3, (long)Year2NumYear(controlNo)));
                    SetField(controlNo + 4L, 
                        CTMath.Round(GetField(controlNo + 2L) * GetField(controlNo + 3L)));

                    // Both group products are re-added because either year can change, and
                    // 620000144 must come after 620000140 since it reads the new value.
                    SetField(620000140L,
                        GetField(620000124L) + GetField(620000134L));

                    SetField(620000144L,
                        GetField(620000140L) + GetField(620000141L) + GetField(620000142L) + GetField(620000143L));

                    #endregion

                    break;
                case 620000121L: // FA Redovisningsperiod
                case 620000122L: // FA Antal manader
                case 620000123L: // FA Reduceringstal
                case 620000131L: // FA Redovisningsperiod (revid.)
                case 620000132L: // FA Antal manader (revid.)
                case 620000133L: // FA Reduceringstal (revid.)
                case 620000141L:
                case 620000142L:
                case 620000143L:
                    #region 
                    
                    // None of these inputs touch a year, so the stored factors in 620000123 and
                    // 620000133 are reused. Only the two products and the two sums are rebuilt,
                    // and both groups are recomputed whichever one changed.
                    SetField(620000124L,
                        CTMath.Round(GetField(620000122L) * GetField(620000123L)));

                    SetField(620000134L,
                        CTMath.Round(GetField(620000132L) * GetField(620000133L)));

                    SetField(620000140L,
                        GetField(620000124L) + GetField(620000134L));

                    SetField(620000144L,
                        GetField(620000140L) + GetField(620000141L) + GetField(620000142L) + GetField(620000143L));

                    #endregion

                    break;
                case 620000150L: // FA Arsinkomst
                case 620000151L: // FA Antal manader
                case 620000153L: // FA Resor o traktamenten
                case 620000154L: // FA Extra tillagg
                case 620000160L: // FA Ovrigt tidigare kompl
                    #region

                    // This is a separate chain: 620000152 is the rounded product of 620000150 and
                    // 620000151, and 620000155 adds it to three other amounts. Nothing here feeds
                    // 620000140 or 620000144.
                    SetField(620000152L,
                        CTMath.Round(GetField(620000150L) * GetField(620000151L)));

                    SetField(620000155L,
                        GetField(620000152L) + GetField(620000153L) + GetField(620000154L) + GetField(620000160L));

                    #endregion
                    break;
                case 620000200L: // FA Belopp
                case 620000201L: // FA Skatt
                case 620000202L: // FA Ovrigt avdrag
                case 620000206L: // Manader for avdrag gill premie
                case 620000207L: // Antal manader kalenderar
                    #region
                    
                    // 620000204 is 620000200 less 620000201 and 620000202, passed through
                    // CTMath.PosValue, and 620000205 copies it unchanged.
                    SetField(620000204L,
                        CTMath.PosValue(GetField(620000200L) - GetField(620000201L) - GetField(620000202L)));

                    SetField(620000205L,
                        GetField(620000204L)); // Avdragsgill premie

                    // 620000208 is set only when 620000206 does not exceed 620000207 and 620000207
                    // is positive, which also keeps the division away from zero; otherwise
                    // 620000208 keeps its previous value. Example: 12000 in 620000205, with 6 and
                    // 12, gives 12000 * 0.5 = 6000. The * 1.0 factors leave the value unchanged.
                    if (GetField(620000206L) <= GetField(620000207L) &&
                        GetField(620000207L) > 0.0)
                        SetField(620000208L,
                            GetField(620000205L) * (GetField(620000206L) * 1.0 / GetField(620000207L) * 1.0)); // Avdrag

                    // SumAll repeats every calculation, including the ones just done, and then
                    // refreshes page 2.
                    SumAll();
                    
                    #endregion

                    break;
                case 620000170L: // FA Utbetalning
                    // No formula in this file reads this field; the call only triggers the full
                    // recalculation and UpdatePage2.
                    SumAll();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// A right click is handled like a normal button click on the same control; choice is
        /// ignored.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }

        /// <summary>
        /// Runs the full recalculation in dependency order: factors from the years, then the
        /// products and sums, then the 620000200 chain, and finally UpdatePage2.
        /// </summary>
        public override void SumAll()
        {
            // A factor is refreshed only when its year text is non-empty. With an empty year, the
            // factor already stored in 620000123 stays and is still used in the product below,
            // whereas ProcessControl always overwrites it.
            if (GetXField(620000120L, null).Length > 0)
                SetField(620000123L,
                    GetIndex(3, (long)Year2NumYear(620000120L)));

            if (GetXField(620000130L, null).Length > 0)
                SetField(620000133L,
                    GetIndex(3, (long)Year2NumYear(620000130L)));

            SetField(620000124L,
                        CTMath.Round(GetField(620000122L) * GetField(620000123L)));

            SetField(620000134L,
                CTMath.Round(GetField(620000132L) * GetField(620000133L)));

            SetField(620000140L,
                GetField(620000124L) + GetField(620000134L));

            SetField(620000144L,
                GetField(620000140L) + GetField(620000141L) + GetField(620000142L) + GetField(620000143L));

            SetField(620000152L,
                CTMath.Round(GetField(620000150L) * GetField(620000151L)));

            SetField(620000155L,
                GetField(620000152L) + GetField(620000153L) + GetField(620000154L) + GetField(620000160L));

            SetField(620000204L,
                        CTMath.PosValue(GetField(620000200L) - GetField(620000201L) - GetField(620000202L)));

            SetField(620000205L,
                GetField(620000204L)); // Avdragsgill premie

            if (GetField(620000206L) <= GetField(620000207L) &&
                GetField(620000207L) > 0.0)
                SetField(620000208L,
                    GetField(620000205L) * (GetField(620000206L) * 1.0 / GetField(620000207L) * 1.0)); // Avdrag

            UpdatePage2();
        }

        /// <summary>
        /// Static lookup of a factor by table number (1 to 4) and year. A matching year returns
        /// from the inner switch; any other year breaks out to the fallbacks below. Only table 3 is
        /// used in this file.
        /// </summary>
        public static double GetIndex(int aTable, long year)
        {
            switch (aTable)
            {
                case 1:
                    switch (year)
                    {
                        case 1960L: return 7.48;
                        case 1961L: return 7.29;
                        case 1962L: return 6.99;
                        case 1963L: return 6.79;
                        case 1964L: return 6.57;
                        case 1965L: return 6.26;
                        case 1966L: return 5.89;
                        case 1967L: return 5.64;
                        case 1968L: return 5.53;
                        case 1969L: return 5.38;
                        case 1970L: return 5.04;
                        case 1971L: return 4.68;
                        case 1972L: return 4.42;
                        case 1973L: return 4.14;
                        case 1974L: return 3.76;
                        case 1975L: return 3.43;
                        case 1976L: return 3.11;
                        case 1977L: return 2.79;
                        case 1978L: return 2.54;
                        case 1979L: return 2.37;
                        case 1980L: return 2.08;
                        case 1981L: return 1.86;
                        case 1982L: return 1.71;
                        case 1983L: return 1.57;
                        case 1984L: return 1.45;
                        case 1985L: return 1.35;
                        case 1986L: return 1.3;
                        case 1987L: return 1.25;
                        case 1988L: return 1.18;
                        case 1989L: return 1.11;
                        case 1990L: return 1.0;
                    }
                    break;
                case 2:
                    switch (year)
                    {
                        case 1952L: return 4.5;
                        case 1953L: return 4.43;
                        case 1954L: return 4.4;
                        case 1955L: return 4.26;
                        case 1956L: return 4.08;
                        case 1957L: return 3.91;
                        case 1958L: return 3.73;
                        case 1959L: return 3.71;
                        case 1960L: return 3.57;
                        case 1961L: return 3.48;
                        case 1962L: return 3.34;
                        case 1963L: return 3.24;
                        case 1964L: return 3.13;
                        case 1965L: return 2.98;
                        case 1966L: return 2.81;
                        case 1967L: return 2.69;
                        case 1968L: return 2.64;
                        case 1969L: return 2.57;
                        case 1970L: return 2.4;
                        case 1971L: return 2.23;
                        case 1972L: return 2.11;
                        case 1973L: return 1.98;
                        case 1974L: return 1.79;
                        case 1975L: return 1.63;
                        case 1976L: return 1.48;
                        case 1977L: return 1.33;
                        case 1978L: return 1.21;
                        case 1979L: return 1.13;
                        case 1980L: return 1.18;
                        case 1981L: return 1.11;
                        case 1982L:
                        case 1983L:
                        case 1984L:
                        case 1985L:
                        case 1986L:
                        case 1987L:
                        case 1988L:
                        case 1989L:
                        case 1990L: return 1.0;
                    }
                    break;
                case 3:
                    switch (year)
                    {
                        case 1970L: return 5.04;
                        case 1971L: return 4.68;
                        case 1972L: return 4.42;
                        case 1973L: return 4.14;
                        case 1974L: return 3.76;
                        case 1975L: return 3.43;
                        case 1976L: return 3.11;
                        case 1977L: return 2.79;
                        case 1978L: return 2.54;
                        case 1979L: return 2.37;
                        case 1980L: return 2.08;
                        case 1981L: return 1.86;
                        case 1982L: return 1.71;
                        case 1983L: return 1.57;
                        case 1984L: return 1.45;
                        case 1985L: return 1.35;
                        case 1986L: return 1.3;
                        case 1987L: return 1.25;
                        case 1988L: return 1.18;
                        case 1989L: return 1.11;
                    }
                    break;
                case 4:
                    switch (year)
                    {
                        case 1975L: return 1.57;
                        case 1976L: return 1.45;
                        case 1977L: return 1.35;
                        case 1978L: return 1.3;
                        case 1979L: return 1.25;
                        case 1980L: return 1.18;
                        case 1981L: return 1.11;
                    }
                    break;
            }

            // A year before a table's first entry gets that first entry's value, so GetIndex(3,
            // 1965) returns 5.04 and GetIndex(2, 1950) returns 4.5.
            if ((aTable == 1) && (year < 1960L))
                return 7.48;

            if ((aTable == 2) && (year < 1952L))
                return 4.5;

            if ((aTable == 3) && (year < 1970L))
                return 5.04;

            if ((aTable == 4) && (year < 1975L))
                return 1.57;

            // Everything left over yields 1.0: years after a table's last entry, such as
            // GetIndex(4, 1985), and any table number other than 1 to 4.
            return 1.0;
        }

        /// <summary>
        /// Reads a control as a number. A multNo of 0 stands for the page's current multiple;
        /// numeric fields are read directly, and text fields are parsed with
        /// FormatString.StringToDouble. Callers cast the result to long, which drops any fraction
        /// before the GetIndex lookup.
        /// </summary>
        public double Year2NumYear(long controlNo, long multNo = 0L)
        {
            if (multNo == 0L)
                multNo = GetMultNo();

            if (IsNumericFld(controlNo, multNo))
                return GetField(controlNo, multNo);

            return FormatString.StringToDouble(GetXField(controlNo, multNo))
                ;
        }
    }
}
