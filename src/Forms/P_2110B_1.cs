/*
 * Worksheet page that turns an entered year into an index factor and multiplies it into row
 * amounts. When one of the three year fields changes, the year is checked and a warning is shown
 * if it is after 1990. The factor from IndexTable3 is then written three fields further on, and
 * SumAll forms each row's rounded product and a combined total. The four static tables are read
 * only through GetIndex, which finds a position by subtracting each table's start year.
 * PreProcessForm runs SumAll so the totals are current when the page opens.
 */
using CommonWinSkattFunctions;
using CorePrintEngine;
using static CoreCommonTypes.FormatString;
using static CoreCommonTypes.CTMath;


namespace Forms
{
    public class P_2110B_1 : WinSkattFormWorksheet
    {
        /// <summary>
        /// Factors are read by offset from the start year that GetIndex pairs with each table. This
        /// table has 31 entries, so with start year 1960 it covers 1960 through 1990.
        /// </summary>
        private static readonly double[] IndexTable1 =
        {
            7.48, 7.29, 6.99, 6.79, 6.57, 6.26, 5.89, 5.64, 5.53, 5.38,
            5.04, 4.68, 4.42, 4.14, 3.76, 3.43, 3.11, 2.79, 2.54, 2.37,
            2.08, 1.86, 1.71, 1.57, 1.45, 1.35, 1.3, 1.25, 1.18, 1.11,
            1.0
        };

        private static readonly double[] IndexTable2 =
        {
            4.5, 4.43, 4.4, 4.26, 4.08, 3.91, 3.73, 3.71, 3.57, 3.48,
            3.34, 3.24, 3.13, 2.98, 2.81, 2.69, 2.64, 2.57, 2.4, 2.23,
            2.11, 1.98, 1.79, 1.63, 1.48, 1.33, 1.21, 1.13, 1.18, 1.11,
            1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0
        };

        private static readonly double[] IndexTable3 =
        {
            5.04, 4.68, 4.42, 4.14, 3.76, 3.43, 3.11, 2.79, 2.54, 2.37,
            2.08, 1.86, 1.71, 1.57, 1.45, 1.35, 1.3, 1.25, 1.18, 1.11
        };

        private static readonly double[] IndexTable4 =
        {
            1.57, 1.45, 1.35, 1.3, 1.25, 1.18, 1.11
        };

        public P_2110B_1(long pageNo, long multNo) : base(pageNo, multNo) {}
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SumAll();
            return(0);
        }
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return(0);
        }        
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            
            switch (controlNo)
            {
                case 208000001:
                case 208000011:
                // A year after 1990 only gives a warning that does not block; the factor is still
                // looked up. The year field plus 3 is the row's factor field: 208000011 writes to
                // 208000014, which SumAll multiplies with 208000013.
                case 208000021: CheckYear(controlNo); if (StringToLong(GetXField(controlNo)) > StringToLong("1990")) CoreSharedResources.Dialogs.QuickMessage.Show("Årtal efter 1990.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning); SetField(controlNo + 3, GetIndex(3, StringToLong(GetXField(controlNo)))); SumAll(); break;
                case 208000002:
                case 208000003:
                case 208000004:
                case 208000012:
                case 208000013:
                case 208000014:
                case 208000022:
                case 208000023:
                case 208000024:
                case 208000035: SumAll(); break;
            }
            return(0);
        }
        
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return(0);
        }
        /// <summary>
        /// Picks a table and its start year by number, then indexes by year minus start year. Years
        /// before the start clamp to the first entry; years past the end and unknown table numbers
        /// give 1.0. For table 3, 1975 is index 5 and gives 3.43, and 1965 gives 5.04. 1990 is
        /// index 20, equal to the length, so it gives 1.0.
        /// </summary>
        public static double GetIndex(int aTable, long year)
        {
            double[] table;
            long firstYear;
            switch (aTable)
            {
                case 1: table = IndexTable1; firstYear = 1960; break;
                case 2: table = IndexTable2; firstYear = 1952; break;
                case 3: table = IndexTable3; firstYear = 1970; break;
                case 4: table = IndexTable4; firstYear = 1975; break;
                default: return 1.0;
            }

            if (year < firstYear)
                return table[0];

            long index = year - firstYear;
            if (index < table.Length)
                return table[index];

            return 1.0;
        }


        /// <summary>
        /// Each row's product goes to the field after its factor (003×004→005, 013×014→015,
        /// 023×024→025) before the total is taken. The total range starts at 208000005 and steps by
        /// 10 up to 208000035, so 208000035 also triggers SumAll.
        /// </summary>
        public override void SumAll()
        {
            SetField(208000005, Round(GetField(208000003) * GetField(208000004)));
            SetField(208000015, Round(GetField(208000013) * GetField(208000014)));
            SetField(208000025, Round(GetField(208000023) * GetField(208000024)));

            SetField(208000065, GetLoopValues(208000005, 208000035, 10));
        }
    }
}
