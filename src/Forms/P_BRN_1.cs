/*
 * Keeps running totals on a worksheet page. Six-entry columns are summed into column totals, and
 * pairs of those totals are added into the three grand totals N0210, N0211 and N0212.
 * ProcessControl recomputes only the column that the edited control belongs to, while SumAll
 * recomputes all six columns in a fixed order. Both methods snapshot four totals first and call
 * SumLinkedForms(102, 589, false) only when one of those totals changed.
 */
using System;
using System.Windows;
using CoreFormModel;
using CoreMainForm;
using WinSkattMainClass;
using CommonWinSkattFunctions;
using System.Windows.Controls;
using CoreCommonTypes;

namespace Forms
{
    public partial class P_BRN_1 : WinSkattFormWorksheet
    {
        public P_BRN_1(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override Int32 PreProcessForm()
        {
            base.PreProcessForm();

            SetBeskattningsAr(P_BRN_1.CONTROL_N0005, false);

            SumAll();
            
            return 0;
        }

        public override Int32 PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        public override Int32 ProcessControl(Int64 controlNo)
        {
            base.ProcessControl(controlNo);

            // kv1, kv2, kv3 and st are captured before any recalculation, so the end of the method
            // can tell whether N0151, N0152, N0201 or N0052 moved.
            Int64 r = 0;

            Double kv1 = GetField(P_BRN_1.CONTROL_N0151);
            Double kv2 = GetField(P_BRN_1.CONTROL_N0152);
            Double kv3 = GetField(P_BRN_1.CONTROL_N0201);
            Double st = GetField(P_BRN_1.CONTROL_N0052);

            // Each loop starts at a column's first control and runs only while controlNo lies
            // within that column's range and r has not passed controlNo. It steps r by 5, and a
            // column is re-summed only when controlNo equals one of the visited r values.
            for (r = P_BRN_1.CONTROL_N0011; controlNo >= r && controlNo <= P_BRN_1.CONTROL_N0036; r += 5)
            {
                if (controlNo == r)
                {
                    // N0210 is rebuilt from N0051 plus N0151. The N0111 column loop below writes
                    // N0210 with the same formula, so an edit in either column keeps it current.
                    SetField(P_BRN_1.CONTROL_N0051, SumFields(P_BRN_1.CONTROL_N0011, P_BRN_1.CONTROL_N0016, P_BRN_1.CONTROL_N0021, P_BRN_1.CONTROL_N0026, P_BRN_1.CONTROL_N0031, P_BRN_1.CONTROL_N0036)); //summerar med punkt 5.1
                    SetField(P_BRN_1.CONTROL_N0210, (GetField(P_BRN_1.CONTROL_N0051) + GetField(P_BRN_1.CONTROL_N0151))); //Summering punkt 5.2:
                }
            }

            for (r = P_BRN_1.CONTROL_N0012; controlNo >= r && controlNo <= P_BRN_1.CONTROL_N0037; r += 5)
            {
                if (controlNo == r)
                {
                    // N0212 pairs N0052 with N0152, in the same way that N0210 pairs N0051 with
                    // N0151.
                    SetField(P_BRN_1.CONTROL_N0052, SumFields(P_BRN_1.CONTROL_N0012, P_BRN_1.CONTROL_N0017, P_BRN_1.CONTROL_N0022, P_BRN_1.CONTROL_N0027, P_BRN_1.CONTROL_N0032, P_BRN_1.CONTROL_N0037)); //summerar med punkt 5.1
                    SetField(P_BRN_1.CONTROL_N0212, (GetField(P_BRN_1.CONTROL_N0052) + GetField(P_BRN_1.CONTROL_N0152))); //Summering punkt 5.2:
                }
            }

            for (r = P_BRN_1.CONTROL_N0061; controlNo >= r && controlNo <= P_BRN_1.CONTROL_N0086; r += 5)
            {
                if (controlNo == r)
                {
                    // N0211 combines N0101 with N0201, and the N0161 column loop below writes it
                    // with the same formula.
                    SetField(P_BRN_1.CONTROL_N0101, SumFields(P_BRN_1.CONTROL_N0061, P_BRN_1.CONTROL_N0066, P_BRN_1.CONTROL_N0071, P_BRN_1.CONTROL_N0076, P_BRN_1.CONTROL_N0081, P_BRN_1.CONTROL_N0086)); //summerar med punkt 5.1
                    SetField(P_BRN_1.CONTROL_N0211, (GetField(P_BRN_1.CONTROL_N0101) + GetField(P_BRN_1.CONTROL_N0201))); //Summering punkt 5.1:
                }
            }

            for (r = P_BRN_1.CONTROL_N0111; controlNo >= r && controlNo <= P_BRN_1.CONTROL_N0136; r += 5)
            {
                if (controlNo == r)
                {
                    SetField(P_BRN_1.CONTROL_N0151, SumFields(P_BRN_1.CONTROL_N0111, P_BRN_1.CONTROL_N0116, P_BRN_1.CONTROL_N0121, P_BRN_1.CONTROL_N0126, P_BRN_1.CONTROL_N0131, P_BRN_1.CONTROL_N0136)); //summerar med punkt 5.1
                    SetField(P_BRN_1.CONTROL_N0210, (GetField(P_BRN_1.CONTROL_N0051) + GetField(P_BRN_1.CONTROL_N0151))); //Summering punkt 5.2:
                }
            }

            for (r = P_BRN_1.CONTROL_N0112; controlNo >= r && controlNo <= P_BRN_1.CONTROL_N0137; r += 5)
            {
                if (controlNo == r)
                {
                    SetField(P_BRN_1.CONTROL_N0152, SumFields(P_BRN_1.CONTROL_N0112, P_BRN_1.CONTROL_N0117, P_BRN_1.CONTROL_N0122, P_BRN_1.CONTROL_N0127, P_BRN_1.CONTROL_N0132, P_BRN_1.CONTROL_N0137)); //summerar med punkt 5.1
                    SetField(P_BRN_1.CONTROL_N0212, (GetField(P_BRN_1.CONTROL_N0052) + GetField(P_BRN_1.CONTROL_N0152))); //Summering punkt 5.2:
                }
            }

            for (r = P_BRN_1.CONTROL_N0161; controlNo >= r && controlNo <= P_BRN_1.CONTROL_N0186; r += 5)
            {
                if (controlNo == r)
                {
                    SetField(P_BRN_1.CONTROL_N0201, SumFields(P_BRN_1.CONTROL_N0161, P_BRN_1.CONTROL_N0166, P_BRN_1.CONTROL_N0171, P_BRN_1.CONTROL_N0176, P_BRN_1.CONTROL_N0181, P_BRN_1.CONTROL_N0186)); //summerar med punkt 5.1
                    SetField(P_BRN_1.CONTROL_N0211, (GetField(P_BRN_1.CONTROL_N0101) + GetField(P_BRN_1.CONTROL_N0201))); //Summering punkt 5.1:
                }
            }

            // Example: if an edit changes N0152 from 200 to 250, kv2 no longer equals the field
            // and the linked forms are re-summed. An edit in the N0061 column changes none of the
            // four watched totals, so SumLinkedForms is skipped.
            if (kv1 != GetField(P_BRN_1.CONTROL_N0151) || kv2 != GetField(P_BRN_1.CONTROL_N0152) || kv3 != GetField(P_BRN_1.CONTROL_N0201) || st != GetField(P_BRN_1.CONTROL_N0052))
            {
                SumLinkedForms(102, 589, false);
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        /// <summary>
        /// Recomputes every column total and grand total in sequence. N0210 is written twice, first
        /// with the old N0151 and again after N0151 is recomputed; N0212 and N0211 get the same
        /// double write, so the second write in each pair is the value that remains.
        /// </summary>
        public override void SumAll()
        {
            Double kv1 = GetField(P_BRN_1.CONTROL_N0151);
            Double kv2 = GetField(P_BRN_1.CONTROL_N0152);
            Double kv3 = GetField(P_BRN_1.CONTROL_N0201);
            Double st = GetField(P_BRN_1.CONTROL_N0052);


            //sm.12.1    
            SetField(P_BRN_1.CONTROL_N0051, SumFields(P_BRN_1.CONTROL_N0011, P_BRN_1.CONTROL_N0016, P_BRN_1.CONTROL_N0021, P_BRN_1.CONTROL_N0026, P_BRN_1.CONTROL_N0031, P_BRN_1.CONTROL_N0036));
            SetField(P_BRN_1.CONTROL_N0210, (GetField(P_BRN_1.CONTROL_N0051) + GetField(P_BRN_1.CONTROL_N0151)));

            //s.12.1
            SetField(P_BRN_1.CONTROL_N0052, SumFields(P_BRN_1.CONTROL_N0012, P_BRN_1.CONTROL_N0017, P_BRN_1.CONTROL_N0022, P_BRN_1.CONTROL_N0027, P_BRN_1.CONTROL_N0032, P_BRN_1.CONTROL_N0037));
            SetField(P_BRN_1.CONTROL_N0212, (GetField(P_BRN_1.CONTROL_N0052) + GetField(P_BRN_1.CONTROL_N0152)));

            //sm.12.2
            SetField(P_BRN_1.CONTROL_N0101, SumFields(P_BRN_1.CONTROL_N0061, P_BRN_1.CONTROL_N0066, P_BRN_1.CONTROL_N0071, P_BRN_1.CONTROL_N0076, P_BRN_1.CONTROL_N0081, P_BRN_1.CONTROL_N0086));
            SetField(P_BRN_1.CONTROL_N0211, (GetField(P_BRN_1.CONTROL_N0101) + GetField(P_BRN_1.CONTROL_N0201)));

            //sm.13.1
            SetField(P_BRN_1.CONTROL_N0151, SumFields(P_BRN_1.CONTROL_N0111, P_BRN_1.CONTROL_N0116, P_BRN_1.CONTROL_N0121, P_BRN_1.CONTROL_N0126, P_BRN_1.CONTROL_N0131, P_BRN_1.CONTROL_N0136));
            SetField(P_BRN_1.CONTROL_N0210, (GetField(P_BRN_1.CONTROL_N0051) + GetField(P_BRN_1.CONTROL_N0151)));

            //s.13.1
            SetField(P_BRN_1.CONTROL_N0152, SumFields(P_BRN_1.CONTROL_N0112, P_BRN_1.CONTROL_N0117, P_BRN_1.CONTROL_N0122, P_BRN_1.CONTROL_N0127, P_BRN_1.CONTROL_N0132, P_BRN_1.CONTROL_N0137));
            SetField(P_BRN_1.CONTROL_N0212, (GetField(P_BRN_1.CONTROL_N0052) + GetField(P_BRN_1.CONTROL_N0152)));

            //sm.13.2
            SetField(P_BRN_1.CONTROL_N0201, SumFields(P_BRN_1.CONTROL_N0161, P_BRN_1.CONTROL_N0166, P_BRN_1.CONTROL_N0171, P_BRN_1.CONTROL_N0176, P_BRN_1.CONTROL_N0181, P_BRN_1.CONTROL_N0186));
            SetField(P_BRN_1.CONTROL_N0211, (GetField(P_BRN_1.CONTROL_N0101) + GetField(P_BRN_1.CONTROL_N0201)));

            if (kv1 != GetField(P_BRN_1.CONTROL_N0151) || kv2 != GetField(P_BRN_1.CONTROL_N0152) || kv3 != GetField(P_BRN_1.CONTROL_N0201) || st != GetField(P_BRN_1.CONTROL_N0052))
            {
                SumLinkedForms(102, 589, false);
            }
        }
    }
}
