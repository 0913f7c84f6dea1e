/*
 * Recomputes the totals of a multi-page form worksheet from numbered fields, read with GetField
 * and written with SetField. SumAll runs page two, then page three. Page three hands on to page
 * four, which in turn calls page one, so one SumAll refreshes every page. Later pages build on
 * earlier results: page four takes page three's split result unless the user has edited it, and
 * page one copies page four's positive result into 350000005.
 */
using System.Diagnostics;
using System.Windows;
using System.Data.SqlClient;
using WinSkattMainClass;
using CoreCommonTypes;
using CoreFormModel;
using CoreConversionManager;
using CoreWarningManager;
using CommonWinSkattFunctions;


namespace ObdeLin
{
    public class P_2010 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_2010(long pageNo,
             long multNo)
            :base(pageNo, multNo)
        {
            // For debugging
            Debug.WriteLine("Base P_2010 initialized:" + pageNo.ToString() + " , " + multNo.ToString());

        }


        public override void SumAll()
        {
            // Page two reads no field that the page three chain writes, so running it first does
            // not change the results.
            UpdatePage2();
            UpdatePage3();
        }

        /// <summary>
        /// Clears 350000005 first, so the field stays empty unless 350015066 is above zero; for
        /// example, 350015066 = 0 leaves it null.
        /// </summary>
        public void UpdatePage1()
        {
            SetField(350000005, null);
            if (GetField(350015066) > 0)
                SetField(350000005, GetField(350015066));
        }

        public void UpdatePage2()
        {
            SetField(350005001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);

            // The first total, 350005048, is the plain sum of the 350005010–021 and 350005030–043
            // groups. The second, 350005098, sums four groups starting at 350005060.
            double vsum = SumFields(350005010, 350005011, 350005012, 350005013, 350005014, 350005015, 350005016, 350005017, 350005018, 350005019, 350005020, 350005021);
            vsum = vsum + SumFields(350005030, 350005031, 350005032, 350005033, 350005034, 350005035, 350005036, 350005037, 350005038, 350005039, 350005040, 350005041, 350005042, 350005043);
            SetField(350005048, vsum);

            vsum = SumFields(350005060, 350005061);
            vsum = vsum + SumFields(350005071, 350005072, 350005073, 350005074, 350005075);
            vsum = vsum + SumFields(350005080, 350005081, 350005082, 350005083, 350005084, 350005085, 350005086, 350005087, 350005088, 350005090);
            vsum = vsum + SumFields(350005091, 350005092, 350005093, 350005094, 350005095, 350005096);
            SetField(350005098, vsum);
        }

        public void UpdatePage3()
        {
            SetField(350010030, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);

            // The net of the first group minus the second is stored twice; for example, added
            // fields totalling 100 and subtracted ones totalling 30 put 70 in both 350010029 and
            // 350010035.
            double vsum = SumFields(350010010, 350010011, 350010013, 350010014, 350010022, 350010024, 350010031) - SumFields(350010012, 350010015, 350010016, 350010017, 350010018, 350010019, 350010020, 350010021, 350010023, 350010025, 350010032);
            SetField(350010029, vsum);
            SetField(350010035, vsum);

            // brut adds that net to further additions and deductions. The result is then spread
            // across 350010055 and 350010056 by CTMath.PosValue and CTMath.AbsNegValue.
            double brut = SumFields(350010026, 350010040, 350010046, 350010047, 350010049, 350010051)
                - SumFields(350010027, 350010041, 350010042, 350010045, 350010050, 350010052, 350010053)
                + vsum;

            SetField(350010055, CTMath.PosValue(brut));
            SetField(350010056, CTMath.AbsNegValue(brut));


            // Called last so that page four reads the freshly written 350010055 and 350010056.
            UpdatePage4();
        }
        public void UpdatePage4()
        {

            SetField(350015001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);

            // A value the user typed into 350015010 or 350015011 is kept; only untouched fields
            // follow page three.
            if (!IsUserChangedField(350015010))
                SetField(350015010, GetField(350010055));
            if (!IsUserChangedField(350015011))
                SetField(350015011, GetField(350010056));
            // Signed running total of the page. Each field is added or subtracted once, so giving
            // a term the wrong sign shifts the result by twice that term's value.
            double vsum = GetField(350015010)
                            - GetField(350015011)
                            + GetField(350015012)
                            + GetField(350015013)
                            + GetField(350015014)
                            - GetField(350015020)
                            - GetField(350015026)
                            - GetField(350015021)
                            - GetField(350015022)
                            - GetField(350015023)
                            + GetField(350015024)
                            + GetField(350015036)
                            + GetField(350015027)
                            + GetField(350015028)
                            + GetField(350015025)
                            - GetField(350015030)
                            + GetField(350015031)
                            - GetField(350015032)
                            + GetField(350015033)
                            + GetField(350015034)
                            - GetField(350015035)
                            - GetField(350015040)
                            + GetField(350015041)
                            + GetField(350015042)
                            - GetField(350015043)
                            + GetField(350015046)
                            - GetField(350015047)
                            + GetField(350015044)
                            - GetField(350015045)
                            - GetField(350015060)
                            + GetField(350015061)
                            + GetField(350015062)
                            - GetField(350015063)
                            - GetField(350015064)
                            + GetField(350015065);

            SetField(350015066, CTMath.PosValue(vsum));
            SetField(350015067, CTMath.AbsNegValue(vsum));

            // UpdatePage1 runs after these writes; it clears 350000005 and sets it again from
            // 350015066 only when that is above zero, so that call decides the final value.
            if (GetField(350015067) == 0)
                SetField(350000005, 0);
            if (GetField(350015066) != 0)
                SetField(350000005, GetField(350015066));

            UpdatePage1();
        }

    }
}
