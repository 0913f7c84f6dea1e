/*
 * Computes the worksheet's values in SumAll, which PreProcessForm runs on every preprocessing
 * pass. The calculation type on Skatteberakning.Instance selects the source: form 900 for Fysiker,
 * form 910 otherwise. Both branches follow the same formula shape with different constants.
 * Intermediate results are stored in fields 988000010 to 988000040 and read back with GetField, so
 * each step depends on the fields written before it. The final difference lands in 988000052.
 */
using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using SkatteberakningMain;

namespace Forms
{
    public class P_BRFAVG_1 : WinSkattFormWorksheet
    {
        public P_BRFAVG_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {

        }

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

        public override void SumAll()
        {
            double cVal2 = 0;
            bool cFysiker = (Skatteberakning.Instance.typeOfBerakning == Skatteberakning.TypeOfBerakning.Fysiker) ? true : false;

            /* BERÄKNING */

            if (cFysiker)
            {

                if (FormExist(900, 1))
                {
                    double forratt = GetField(900005002, 1);

                    // Four percent of each source amount, rounded down: 250000 gives 10000. The
                    // second amount also goes through CTMath.PosValue, and their sum is compared
                    // with 988000015 at 988000035, which keeps the larger.
                    SetField(988000010, CTMath.RoundDown(GetField(900005002, 1) * 0.04));
                    SetField(988000011, CTMath.PosValue(CTMath.RoundDown(GetField(900005001, 1) * 0.04)));
                    SetField(988000012, GetField(988000010, 1) + GetField(988000011, 1));

                    double peg = CTMath.RoundDecimals(4, 1.0926829268292684);
                    SetField(988000015, CTMath.RoundDown(2800 * peg));
                    SetField(988000035, CTMath.MaxValue(GetField(988000012, 1), GetField(988000015, 1)));
                    cVal2 = CTMath.RoundUp(CTMath.RoundDown(CTMath.RoundDecimalsDown(4, 1.28125) * 6000) / 0.0075);
                    SetField(988000039, cVal2);
                    // 988000040 becomes the smaller of 988000039 times 900000133 and 900000132
                    // only when 900000132 is nonzero; otherwise it is 0.
                    if (GetField(900000132, 1) != 0)
                        SetField(988000040, CTMath.MinValue(cVal2 * GetField(900000133), GetField(900000132)));
                    else
                        SetField(988000040, 0);

                }
            }
            else
            {

                if (FormExist(910, 1))
                {
                    SetField(988000010, CTMath.RoundDown(GetField(910005002, 1) * 0.04));
                    SetField(988000011, CTMath.PosValue(CTMath.RoundDown(GetField(910005001, 1) * 0.04)));
                    SetField(988000012, GetField(988000010, 1) + GetField(988000011, 1));

                    double peg = CTMath.RoundDecimals(4, 1.1097560975609757);
                    SetField(988000015, CTMath.RoundDown(2800 * peg));
                    SetField(988000035, CTMath.MaxValue(GetField(988000012, 1), GetField(988000015, 1)));
                    cVal2 = CTMath.RoundUp(CTMath.RoundDown(CTMath.RoundDecimals(4, 1.3020833333333333) * 6000) / 0.0075);
                    SetField(988000039, cVal2);
                    if (GetField(910000132, 1) != 0)
                        SetField(988000040, CTMath.MinValue(cVal2 * GetField(910000133), GetField(910000132)));
                    else
                        SetField(988000040, 0);

                }

            }

            // When the selected source form is missing, fields 988000010 to 988000040 are not
            // written in this call, so the steps below read whatever values they already hold.
            if ((cFysiker && FormExist(900, 1) && GetField(900000107, 1) == 1) || (!cFysiker && FormExist(910, 1) && GetField(910000107, 1) == 1))
            {
                // A value of 1 in field 107 marks the first box and applies 0.0075 to 988000040;
                // otherwise the second box is marked and half that rate is used, so 2000000 gives
                // 15000 or 7500.
                SetField(988000041, "X", 1);
                SetField(988000042, "", 1);

                SetField(988000044, CTMath.RoundDown(GetField(988000040, 1) * 0.0075));
            }
            else
            {
                SetField(988000041, "", 1);
                SetField(988000042, "X", 1);

                SetField(988000044, CTMath.RoundDown(GetField(988000040, 1) * 0.00375));

            }

            SetField(988000050, GetField(988000044, 1));
            SetField(988000051, GetField(988000035, 1));
            // The final field is 988000044 minus 988000035, read through their copies at 988000050
            // and 988000051 and passed through CTMath.PosValue.
            SetField(988000052, CTMath.PosValue(GetField(988000050, 1) - GetField(988000051, 1)));

            return;
        }


    }
}
