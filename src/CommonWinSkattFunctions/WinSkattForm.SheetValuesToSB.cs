/*
 * Copies and derives values from a 410 sheet into summary fields of form 1, choosing the
 * 900-numbered or the 910-numbered target set by the type argument. The single method reads a
 * pointer field on form 1 and splits it at '-' into a sheet code and a form number. It goes on
 * only when a 410 form with that number exists and the code is "4314". Every read uses GetField on
 * that 410 form, and every write goes through SetField to form 1. Some targets are computed from
 * fields written earlier in the same call, so the order of the SetField calls matters.
 */
using System;
using CoreMainForm;

using WinSkattMainClass;
using CoreCommonTypes;
using CoreFormModel;

namespace CommonWinSkattFunctions
{
	public partial class WinSkattForm : MainForm
	{

        /// <summary>
        /// With type "SB" the pointer is read from 900010037 and 900-range fields are written. Any
        /// other value, null included, takes the second branch, which reads 910010037 and does the
        /// same steps on 910-range fields. When the pointer names another sheet or a form that does
        /// not exist, nothing is written and earlier values remain.
        /// </summary>
        public void GetValuesFrom4314toSB(String type)
        {
            // String equality here is by value and case-sensitive, so "sb" takes the 910 branch.
            if (type == "SB")
            {
                // Hämta 4314-blad (lokalt 410-blad)
                String[] splt = GetXField(900010037, 1).Split(new char[] { '-' });
                // Without a '-' in the pointer the form number stays 1. For "4314-3" the split
                // gives ["4314", "3"] and formno becomes 3. Only the second piece is parsed, so
                // "4314-3-9" also yields 3.
                long formno = 1;
                if (splt.Length > 1)
                {
                    // Int64.Parse throws FormatException when the text after the first dash is not
                    // an integer, for example "4314-", which splits into an empty second piece.
                    // Surrounding spaces are accepted by the default number style.
                    formno = Int64.Parse(splt[1]);
                }
                // The form is checked for existence before the sheet code is compared, and only
                // the first piece is trimmed for that comparison.
                if (FormExist(410, formno))
                {
                    if (splt[0].Trim() == "4314")
                    {
                        // Hämta värden från 4314-blad!!
                        double delImp = GetField(410005072, formno) * 1.67 / 100;
                        // Sources come from form formno, but every target is on form 1. 900000018
                        // here and 900000126 further down receive the same sum of 410000020 and
                        // 410000021.
                        SetField(900000018, GetField(410000020, formno) + GetField(410000021, formno), 1);
                        SetField(900000019, GetField(410000023, formno) + GetField(410000024, formno), 1);
                        SetField(900000020, GetField(410000080, formno) + GetField(410005060, formno), 1);
                        SetField(900000106, CTMath.PosValue(GetField(410000040, formno) - GetField(410000041, formno)), 1);
                        // Adds 410005070, 410005071, delImp, 410005073 and 410005074, then
                        // subtracts 410005075 and 410005077. delImp, computed just above, is 1.67
                        // percent of 410005072, so 10000 gives 167. It is reused for 900000148.
                        SetField(900000022, GetField(410005070, formno) + GetField(410005071, formno) + delImp + GetField(410005073, formno) + GetField(410005074, formno) - GetField(410005075, formno) - GetField(410005077, formno), 1);
                        SetField(900000024, GetField(410005040, formno), 1);
                        SetField(900000071, GetField(410000022, formno), 1);
                        SetField(900000025, GetField(410000025, formno), 1);
                        SetField(900000026, GetField(410000026, formno), 1);

                        // 900000049 is written only when 410000061 is not empty, so an empty
                        // source leaves the value already on form 1. The emptiness test goes
                        // through WinSkattMain.Instance.AnyForm rather than through this form.
                        if (!WinSkattMain.Instance.AnyForm.EmptyField(410000061, formno))
                        {
                            SetField(900000049, GetField(410000061, formno), 1);
                        }

                        SetField(900000052, GetField(410005197, formno), 1);
                        SetField(900000082, GetField(410005198, formno), 1);
                        SetField(900000054, GetField(410005199, formno), 1);
                        SetField(900000051, GetField(410005192, formno), 1);
                        SetField(900000055, GetField(410005190, formno), 1);
                        SetField(900000056, GetField(410005191, formno), 1);

                        SetField(900000073, GetField(410005193, formno), 1);
                        SetField(900000072, GetField(410005194, formno), 1);
                        SetField(900000171, GetField(410005195, formno), 1);
                        SetField(900000170, GetField(410005196, formno), 1);
                        
                        SetField(900000061, GetField(410000027, formno), 1);
                        SetField(900000074, GetField(410000028, formno), 1);
                        // Two sources are summed into 900000060, while 410005210 goes alone to
                        // 900000095.
                        SetField(900000060, GetField(410000029, formno) + GetField(410005211, formno), 1);
                        SetField(900000095, GetField(410005210, formno), 1);

                        //Beräkna Utdelningar och Råntor från 4.3
                        SetField(900000123, GetField(410000101, formno) + GetField(410000112, formno) + 
                            GetField(410000104, formno), 1);
                        SetField(900000126, GetField(410000020, formno) + GetField(410000021, formno), 1);
                        // Uträkning Kapitalvinst och Kapitalförlust För Inkomstslaget Kapital
                        SetField(900000135, GetField(410000131, formno) + GetField(410000132, formno) +
                            SumFieldsMultNo(formno, new long[] { 410000101, 410000102, 410000103, 410000104, 410000105, 410000115, 410000118, 410000119, 410005040, 410005041, 410005042 }), 1);
                        SetField(900000136, GetField(410005050, formno), 1);
                        SetField(900000137, GetField(410005051, formno), 1);
                        SetField(900000138, GetField(410005052, formno), 1);
                        SetField(900000139, GetField(410005053, formno), 1);
                        // 900000135, set just above, holds 410000131 plus 410000132 plus
                        // SumFieldsMultNo over eleven 410 fields. This line reads 900000135 to
                        // 900000139 back from form 1, so it must stay after those five writes.
                        // Example: with 135 = 50000, 136 = 15000, 137 = 1000, 138 = 0 and 139 =
                        // 8000, the inner terms are 15000 − 11000 = 4000 and 8000 − 5000 = 3000.
                        // That leaves 50000 − 4000 − 1000 − 0 − 3000 = 42000 before the outer
                        // PosValue.
                        SetField(900000017, CTMath.PosValue(GetField(900000135, 1) - CTMath.PosValue(GetField(900000136, 1) - 11000) -
                            GetField(900000137, 1) - GetField(900000138, 1) - CTMath.PosValue(GetField(900000139, 1) - 5000)), 1);

                        SetField(900000190, GetField(410005078, formno), 1);

                        // Sets the flags 900000115 to 900000118 from the two counts 410005080 and
                        // 410005081. All four are reset together only when both counts are zero.
                        if (GetField(410005080, formno) != 0 || GetField(410005081, formno) != 0)
                        {
                            // The comparison is strict. Equal nonzero counts, such as 120 and 120,
                            // go to the else branch, which sets 900000116 to 0 and takes 900000118
                            // from 410005081.
                            if (GetField(410005080, formno) > GetField(410005081, formno))
                            {
                                SetField(900000115, 1, 1);
                                SetField(900000116, 1, 1);
                                // Example: 410005080 = 200 and 410005081 = 100 give 115 = 1, 116 =
                                // 1, 117 = 0 and 118 = 200. At 365 or more only 117 is set to 1,
                                // and 900000118 is not written, so it keeps whatever value it
                                // already had.
                                if (GetField(410005080, formno) >= 365)
                                {
                                    SetField(900000117, 1, 1);
                                }
                                else
                                {
                                    SetField(900000117, 0, 1);
                                    SetField(900000118, GetField(410005080, formno), 1);
                                }
                            }
                            else
                            {
                                // Reached when 410005081 is at least 410005080. Negative counts
                                // also pass the nonzero test above and can lead here.
                                SetField(900000115, 1, 1);
                                SetField(900000116, 0, 1);
                                if (GetField(410005081, formno) >= 365)
                                {
                                    SetField(900000117, 1, 1);
                                }
                                else
                                {
                                    SetField(900000117, 0, 1);
                                    SetField(900000118, GetField(410005081, formno), 1);
                                }
                            }
                        }
                        else
                        {
                            // Neither count is present. 900000116 is set to 1 here, as in the
                            // first branch, and 900000118 is cleared to 0.
                            SetField(900000115, 0, 1);
                            SetField(900000116, 1, 1);
                            SetField(900000117, 0, 1);
                            SetField(900000118, 0, 1);
                        }

                        // Uträkning Kapitalunderskott och Kapitalöverskott för inkomstslaget Ränta
                        SetField(900000148, GetField(410005070, formno) + GetField(410005071, formno) + delImp, 1);
                        // 900000148, written just above, reuses delImp with 410005070 and
                        // 410005071 but leaves out the other terms that 900000022 includes.
                        SetField(900000149, GetField(410005073, formno), 1);

                        // The next nine copies move fields 410005920 to 410005927 and 410005075
                        // one to one. The target numbers do not follow source order.
                        SetField(900000172, GetField(410005923, formno), 1);
                        SetField(900000173, GetField(410005924, formno), 1);
                        SetField(900000150, GetField(410005075, formno), 1);
                        SetField(900000157, GetField(410005925, formno), 1);
                        SetField(900000174, GetField(410005926, formno), 1);
                        SetField(900000175, GetField(410005927, formno), 1);
                        SetField(900000152, GetField(410005920, formno), 1);
                        SetField(900000153, GetField(410005921, formno), 1);
                        // After this copy, 900000158 is computed directly from 410 fields rather
                        // than from the SB targets. It applies MaxValue(0, …) to 410005050 less
                        // 11000 and to 410005053 less 5000, the same offsets used for 900000017.
                        // 410000106 then feeds both 900005019, added to 410000042, and 900010006.
                        SetField(900000156, GetField(410005922, formno), 1);

                        // Förenklad metod för att beräkna kapital på SB
                        SetField(900000158, CTMath.PosValue(GetField(410000020, formno) + GetField(410000021, formno)
                            - GetField(410000022, formno) - GetField(410000080, formno)
                            + GetField(410000101, formno) + GetField(410000112, formno)
                            - CTMath.MaxValue(0, GetField(410005050, formno) - 11000)
                            - GetField(410005051, formno) - GetField(410005052, formno)
                            - CTMath.MaxValue(0, GetField(410005053, formno) - 5000)
                            - GetField(410005060, formno)), 1);

                        // Ränteunderskott
                        SetField(900005019, GetField(410000042, formno) + GetField(410000106, formno), 1);
                        // Bilförmån
                        SetField(900010006, GetField(410000106, formno), 1);
                    }
                }
            }
            else
            {
                {
                    // Hämta 4314-blad (lokalt 410-blad)
                    String[] splt = GetXField(910010037, 1).Split(new char[] { '-' });
                    // Mirrors the SB branch step for step, with the pointer read from 910010037
                    // and every target in the 910 range. The two target sets are computed alike
                    // only while both branches stay identical.
                    long formno = 1;
                    if (splt.Length > 1)
                    {
                        formno = Int64.Parse(splt[1]);
                    }
                    if (FormExist(410, formno))
                    {
                        if (splt[0].Trim() == "4314")
                        {
                            // Hämta värden från 4314-blad!!
                            double delImp = GetField(410005072, formno) * 1.67 / 100;
                            SetField(910000018, GetField(410000020, formno) + GetField(410000021, formno), 1);
                            SetField(910000019, GetField(410000023, formno) + GetField(410000024, formno), 1);
                            SetField(910000020, GetField(410000080, formno) + GetField(410005060, formno), 1);
                            SetField(910000106, CTMath.PosValue(GetField(410000040, formno) - GetField(410000041, formno)), 1);
                            SetField(910000022, GetField(410005070, formno) + GetField(410005071, formno) + delImp + GetField(410005073, formno) + GetField(410005074, formno) - GetField(410005075, formno) - GetField(410005077, formno), 1);
                            SetField(910000024, GetField(410005040, formno), 1);
                            SetField(910000071, GetField(410000022, formno), 1);
                            SetField(910000025, GetField(410000025, formno), 1);
                            SetField(910000026, GetField(410000026, formno), 1);

                            // As in the SB branch, an empty 410000061 leaves 910000049 unchanged.
                            if (!WinSkattMain.Instance.AnyForm.EmptyField(410000061, formno))
                            {
                                SetField(910000049, GetField(410000061, formno), 1);
                            }

                            SetField(910000052, GetField(410005197, formno), 1);
                            SetField(910000082, GetField(410005198, formno), 1);
                            SetField(910000054, GetField(410005199, formno), 1);
                            SetField(910000051, GetField(410005192, formno), 1);
                            SetField(910000055, GetField(410005190, formno), 1);
                            SetField(910000056, GetField(410005191, formno), 1);

                            SetField(910000073, GetField(410005193, formno), 1);
                            SetField(910000072, GetField(410005194, formno), 1);
                            SetField(910000171, GetField(410005195, formno), 1);
                            SetField(910000170, GetField(410005196, formno), 1);

                            SetField(910000061, GetField(410000027, formno), 1);
                            SetField(910000074, GetField(410000028, formno), 1);
                            SetField(910000060, GetField(410000029, formno) + GetField(410005211, formno), 1);
                            SetField(910000095, GetField(410005210, formno), 1);

                            //Beräkna Utdelningar och Råntor från 4.3
                            SetField(910000123, GetField(410000101, formno) + GetField(410000112, formno) +
                                GetField(410000104, formno), 1);
                            SetField(910000126, GetField(410000020, formno) + GetField(410000021, formno), 1);
                            // Uträkning Kapitalvinst och Kapitalförlust För Inkomstslaget Kapital
                            SetField(910000135, GetField(410000131, formno) + GetField(410000132, formno) +
                            SumFieldsMultNo(formno, new long[] { 410000101, 410000102, 410000103, 410000104, 410000105, 410000115, 410000118, 410000119, 410005040, 410005041, 410005042 }), 1);
                            SetField(910000136, GetField(410005050, formno), 1);
                            SetField(910000137, GetField(410005051, formno), 1);
                            SetField(910000138, GetField(410005052, formno), 1);
                            SetField(910000139, GetField(410005053, formno), 1);
                            // Reads 910000135 to 910000139 back from form 1, so it depends on the
                            // five writes before it.
                            SetField(910000017, CTMath.PosValue(GetField(910000135, 1) - CTMath.PosValue(GetField(910000136, 1) - 11000) -
                                GetField(910000137, 1) - GetField(910000138, 1) - CTMath.PosValue(GetField(910000139, 1) - 5000)), 1);

                            SetField(910000190, GetField(410005078, formno), 1);

                            // Same flag logic as for 900000115 to 900000118. At 365 or more
                            // 910000118 is left unwritten, and equal nonzero counts take the
                            // second branch.
                            if (GetField(410005080, formno) != 0 || GetField(410005081, formno) != 0)
                            {
                                if (GetField(410005080, formno) > GetField(410005081, formno))
                                {
                                    SetField(910000115, 1, 1);
                                    SetField(910000116, 1, 1);
                                    if (GetField(410005080, formno) >= 365)
                                    {
                                        SetField(910000117, 1, 1);
                                    }
                                    else
                                    {
                                        SetField(910000117, 0, 1);
                                        SetField(910000118, GetField(410005080, formno), 1);
                                    }
                                }
                                else
                                {
                                    SetField(910000115, 1, 1);
                                    SetField(910000116, 0, 1);
                                    if (GetField(410005081, formno) >= 365)
                                    {
                                        SetField(910000117, 1, 1);
                                    }
                                    else
                                    {
                                        SetField(910000117, 0, 1);
                                        SetField(910000118, GetField(410005081, formno), 1);
                                    }
                                }
                            }
                            else
                            {
                                SetField(910000115, 0, 1);
                                SetField(910000116, 1, 1);
                                SetField(910000117, 0, 1);
                                SetField(910000118, 0, 1);
                            }

                            // Uträkning Kapitalunderskott och Kapitalöverskott för inkomstslaget Ränta
                            SetField(910000148, GetField(410005070, formno) + GetField(410005071, formno) + delImp, 1);
                            SetField(910000149, GetField(410005073, formno), 1);

                            SetField(910000172, GetField(410005923, formno), 1);
                            SetField(910000173, GetField(410005924, formno), 1);
                            SetField(910000150, GetField(410005075, formno), 1);
                            SetField(910000157, GetField(410005925, formno), 1);
                            SetField(910000174, GetField(410005926, formno), 1);
                            SetField(910000175, GetField(410005927, formno), 1);
                            SetField(910000152, GetField(410005920, formno), 1);
                            SetField(910000153, GetField(410005921, formno), 1);
                            // This is the last one-to-one copy before 910000158, 910005019 and
                            // 910010006, which use the same formulas as their 900 counterparts.
                            SetField(910000156, GetField(410005922, formno), 1);

                            // Förenklad metod för att beräkna kapital på SB
                            SetField(910000158, CTMath.PosValue(GetField(410000020, formno) + GetField(410000021, formno)
                                - GetField(410000022, formno) - GetField(410000080, formno)
                                + GetField(410000101, formno) + GetField(410000112, formno)
                                - CTMath.MaxValue(0, GetField(410005050, formno) - 11000)
                                - GetField(410005051, formno) - GetField(410005052, formno)
                                - CTMath.MaxValue(0, GetField(410005053, formno) - 5000)
                                - GetField(410005060, formno)), 1);

                            // Ränteunderskott
                            SetField(910005019, GetField(410000042, formno) + GetField(410000106, formno), 1);
                            // Bilförmån
                            SetField(910010006, GetField(410000106, formno), 1);
                        }
                    }
                }
            }
        }
	}
}
