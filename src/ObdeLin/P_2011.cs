/*
 * Recomputes a worksheet's result pages from numbered fields, casting each signed sum to long
 * before storing it. SumAll runs pages two, three and four in that order. Page four writes its
 * final result into 360005001 or 360005002 and then reruns UpdatePage2, so page two's total
 * reflects it. Both signed results are kept in a pair of fields, and the unused field of the pair
 * is emptied for the current multiple through EmptyOneField.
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
    public class P_2011 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_2011(long pageNo,
             long multNo)
            :base(pageNo, multNo)
        {
            // For debugging
            Debug.WriteLine("Base P_2011 initialized:" + pageNo.ToString() + " , " + multNo.ToString());
        }

        public override void SumAll()
        {
            UpdatePage2();
            UpdatePage3();
            UpdatePage4();
        }

        public void UpdatePage2()
        {

            // The cast to long drops any fractional part, rounding toward zero, before the sign
            // test.
            long vsum = (long)(GetField(360005001) - GetField(360005002) + GetField(360005003) - GetField(360005004) + GetField(360005040) - GetField(360005041) + GetField(360005005) - GetField(360005006) - GetField(360005007) - GetField(360005008) + GetField(360005009) - GetField(360005042) + GetField(360005043)
                - GetField(360005010) + GetField(360005011) + GetField(360005014) - GetField(360005017) + GetField(360005018) + GetField(360005019) - GetField(360005020) + GetField(360005025) - GetField(360005026) - GetField(360005027));

            // A non-negative sum goes to 360005028 and 360000010. A negative one goes to 360005029
            // as its magnitude, so -500 gives 500, while 360000010 is set to 0 and marked to show
            // the zero.
            if (vsum >= 0)
            {
                SetField(360005028, vsum);
                EmptyOneField(360005029, GetMultNo());
                SetField(360000010, GetField(360005028));
            }
            else
            {
                SetField(360005029, CTMath.AbsValue(vsum));
                EmptyOneField(360005028, GetMultNo());
                SetField(360000010, 0);
                SetShowZero(true, 360000010);
            }

            return;
        }

        public void UpdatePage3()
        {

            // 360010034 combines two GetLoopValues ranges for the current multiple. 360010045 is a
            // separate signed total that then feeds 360010066 together with further ranges.
            double allt = GetLoopValues(360010010, 360010017, 1, GetMultNo()) + GetLoopValues(360010025, 360010033, 1, GetMultNo());
            SetField(360010034, allt);


            allt = GetField(360010080) - GetField(360010081) + GetField(360010082) + GetField(360010083) - GetField(360010084);

            SetField(360010045, allt);

            SetField(360010066, GetField(360010045) + GetLoopValues(360010051, 360010052, 1, GetMultNo()) + GetLoopValues(360010055, 360010057, 1, GetMultNo()) + GetField(360010070) + GetLoopValues(360010060, 360010065, 1, GetMultNo()));

            return;
        }


        public void UpdatePage4()
        {
            //Block A
            long vsum = (long)(GetField(360015005) + GetField(360015006) - GetField(360015007) + GetField(360015002) + GetField(360015003) + GetField(360015008) - GetLoopValues(360015010, 360015011, 1, GetMultNo()));

            // Block A stores the six page fields less the 360015010–011 range.
            SetField(360015920, vsum);

            //Block B
            long btsum = (long)(GetLoopValues(360015012, 360015018, 1, GetMultNo()) + GetField(360015020));

            // Block B stores the 360015012–018 range plus 360015020.
            SetField(360015921, btsum);

            // Block C
            long ctsum = (long)(GetField(360015005) + GetField(360015006) - GetField(360015007) + GetField(360015002) + GetField(360015003) + GetField(360015008) - GetLoopValues(360015010, 360015018, 1, GetMultNo()) - GetField(360015020) - GetLoopValues(360015025, 360015027, 1, GetMultNo()) - GetLoopValues(360015029, 360015031, 1, GetMultNo()));

            // Block C repeats Block A's terms less the ranges of Blocks B and D. It reads the
            // source fields again instead of 360015920–922, so any change to those blocks needs a
            // matching change here.
            SetField(360015032, ctsum);


            //Block D
            long dtsum = (long)(GetLoopValues(360015025, 360015027, 1, GetMultNo()) + GetLoopValues(360015029, 360015031, 1, GetMultNo()));
            SetField(360015922, dtsum);

            // Block E, bara en kolumn
            long ftsum = ctsum - (long)(GetField(360015042) + GetField(360015041));
            // The same value fills both 360015036 and 360015040; ghsum and khsum then adjust it
            // step by step.
            SetField(360015036, ftsum);
            SetField(360015040, ftsum);

            //Block F, bara en kolumn
            long ghsum = ftsum - (long)(GetField(360015035) + GetField(360015043) - GetField(360015046) + GetField(360015047));
            SetField(360015044, ghsum);
            long khsum = ghsum + (long)(GetField(360015055) + GetField(360015056) + GetField(360015050) - GetField(360015051) + GetField(360015057) - GetField(360015058) - GetField(360015062) + GetField(360015063) + GetField(360015059) - GetField(360015060));

            SetField(360015061, khsum);

            // The parentheses flip the inner signs, so 360015066 and 360015068 raise the result.
            // For example, khsum 1000 with 360015065 = 100 and 360015066 = 20 gives 1000 - 80 =
            // 920.
            long slutsumma = khsum - (long)(GetField(360015065) - GetField(360015066) - GetField(360015068) + GetField(360015069));

            // Resultat eller underskott
            if (slutsumma >= 0)
            {
                // The result is also copied into page two's 360005001, and the opposite fields are
                // emptied so that only one field of each pair holds a value.
                SetField(360015075, slutsumma);
                SetField(360005001, slutsumma);
                EmptyOneField(360005002, GetMultNo());

                EmptyOneField(360015076, GetMultNo());
            }
            else
            {
                SetField(360015076, CTMath.AbsValue(slutsumma));
                SetField(360005002, CTMath.AbsValue(slutsumma));
                EmptyOneField(360005001, GetMultNo());
                EmptyOneField(360015075, GetMultNo());
            }
            // Rerun because page two's sum reads 360005001 and 360005002, which were just
            // overwritten.
            UpdatePage2();
            return;
        }


    }
}
