/*
 * Worksheet built from detail rows of eight consecutive control numbers in the 547005xxx range and
 * summary rows spaced seven apart in the 547000xxx range. UpdateIB seeds the first detail row from
 * the last filled row of the previous instance of form 547. GetAverageValue and UpdateAnskaffVarde
 * match detail rows by identifier and date and derive a value that is at least 20% of another
 * field. UpdateAnskaffVarde ends by calling UpdateSumFields, which splits each summary row's
 * difference into a positive or a negative column and writes the column totals.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreTableModel;
using CoreWarningManager;
using System;
using System.Data.SqlClient;
using System.Linq;
using WinSkattMainClass;

namespace ObdeLin
{
    public class P_BAAB : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_BAAB(long pageNo,
            long multNo)
            : base(pageNo, multNo)
        { }

        /// <summary>
        /// controlNo is the last field of a row: controlNo - 4 is the base amount, controlNo - 3 a
        /// derived amount, and the difference of the two lands in controlNo - 1 or controlNo.
        /// </summary>
        public void ProcessOneRowPage1(long controlNo)
        {
            // A negative derived value loses its user-changed mark, and a zero keeps the mark only
            // if the field shows zero, so such entries are recomputed.
            if (GetField(controlNo - 3) < 0)
                SetUserChangedField(controlNo - 3, false);
            if (GetField(controlNo - 3) == 0)
            {
                if (IsShowZero(controlNo - 3))
                    SetUserChangedField(controlNo - 3, true);
                else
                    SetUserChangedField(controlNo - 3, false);
            }

            // Unless the user set it, the derived value becomes CTMath.MaxValue of itself and 20%
            // of the base. For example, a base of 1000 with an empty field gives 200, and then
            // dTemp = 800.
            if (!IsUserChangedField(controlNo - 3))
                SetField(controlNo - 3, CTMath.MaxValue(GetField(controlNo - 3),
                            GetField(controlNo - 4) * 0.2));

            double dTemp = GetField(controlNo - 4) - GetField(controlNo - 3);

            // Both halves are rounded down and cast to long before they are stored.
            SetField(controlNo - 1, (long)CTMath.RoundDown(CTMath.PosValue(dTemp)));
            SetField(controlNo, (long)CTMath.RoundDown(CTMath.AbsNegValue(dTemp)));

        }

        /// <summary>
        /// Scans 27 detail rows, stepping firstControlNo by 8 from 547005008 to 547005216. A row
        /// qualifies when its identifier and date match and its quantity at offset -4 is negative
        /// with the same magnitude as noVal.
        /// </summary>
        public bool GetAverageValue(long noFld, long idFld, long dateFld, long fsgFld, long fieldNoToSet = 0)
        {
            bool response = false;
            long firstControlNo = 547005008;
            long lastControlNo = 547005216;

            double noVal = GetField(noFld);
            string idVal = GetXField(idFld);
            string dateVal = GetXField(dateFld);

            // Without an explicit target, the field right after fsgFld is set.
            if (fieldNoToSet == 0)
                fieldNoToSet = fsgFld + 1;

            // A missing quantity, identifier or date returns false before any row is read.
            if (noVal == 0 || idVal.Length == 0 || dateVal.Length == 0)
                return response;

            while (firstControlNo <= lastControlNo)
            {
                if (GetXField(firstControlNo - 7) == idVal && GetXField(firstControlNo - 6) == dateVal && (GetField(firstControlNo - 4) < 0) && (CTMath.AbsValue(GetField(firstControlNo - 4)) == noVal))
                {
                    response = true;
                    // Every matching row writes the target, so the last match wins. The value
                    // written is the larger of the row's magnitude at offset -2 and 20% of fsgFld.
                    SetField(fieldNoToSet, System.Math.Max(CTMath.AbsValue(GetField(firstControlNo - 2)), GetField(fsgFld) * 0.2));
                }
                firstControlNo += 8;
            }
            return response;
        }

        /// <summary>
        /// Visits 21 summary rows: 547000008 upward by 7 through 547000141, then 547000184.
        /// resControlNo steps from 547000160 alongside them and supplies each row's date.
        /// </summary>
        public void UpdateAnskaffVarde()
        {
            long fromControlNo = 547000008;
            long controlNo = 547005001;
            long resControlNo = 547000160;
            double val = 0;
            double resVal = 0;
            while (fromControlNo < 547000185)
            {
                controlNo = 547005001;

                val = GetField(fromControlNo);
                string valID = GetXField(fromControlNo + 1);
                string valDate = GetXField(resControlNo);

                // The inner loop covers 27 detail rows starting at 547005001. A row matches when
                // its type code, upper-cased, is "FÖRS", its amount's magnitude equals the summary
                // value, and identifier and date agree.
                while (controlNo < 547005210)
                {
                    resVal = GetField(controlNo + 3);
                    if ((GetXField(controlNo + 2).ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "FÖRS" && val == CTMath.AbsValue(resVal)) &&
                        (valID == GetXField(controlNo) && valDate == GetXField(controlNo + 1)))
                    {
                        // Sets the summary row's offset +3 to CTMath.MaxValue of the detail row's
                        // magnitude at +5 and 20% of offset +2; later matches overwrite earlier
                        // ones.
                        SetField(fromControlNo + 3, CTMath.MaxValue(CTMath.AbsValue(GetField(controlNo + 5)), GetField(fromControlNo + 2) * 0.2));
                    }
                    controlNo = controlNo + 8;
                }
                resControlNo = resControlNo + 1;
                // Past 547000141 the step jumps to 43, so the next and last row is 547000184.
                if (fromControlNo < 547000141)
                    fromControlNo = fromControlNo + 7;
                else
                    fromControlNo = fromControlNo + 43;
            }
            UpdateSumFields();
        }

        /// <summary>
        /// Copies the last filled detail row of the previous instance of form 547 into row one as
        /// an "IB" row. The copy happens only when that row's identifier equals the one already in
        /// 547005001.
        /// </summary>
        public void UpdateIB()
        {
            bool blnFound = false;
            long controlNo = 0;
            long lastMultNo = 0;

            long MultNo = GetMultNo();
            lastMultNo = GetPrevMultNoInForm(547, MultNo);
            if (lastMultNo != 0)
            {
                controlNo = 547005208 + 1; //This is last controlNo + 1
                // Walks backward from row 547005209. The decrement also runs after a match, so the
                // +8 below restores the found row. With no filled row, controlNo ends at
                // 547005001, whose empty identifier blocks the copy.
                while (!blnFound && controlNo >= 547005001)
                {
                    if (GetXField(controlNo, lastMultNo).Length != 0)
                        blnFound = true;
                    controlNo = controlNo - 8;
                }
                controlNo = controlNo + 8;
                if (FormatString.DoubleToBool(CTMath.PosValue(controlNo)) && GetXField(controlNo, lastMultNo).Length != 0 && GetXField(controlNo, lastMultNo) == GetXField(547005001, MultNo))
                {
                    SetField(547005001, GetXField(controlNo, lastMultNo));
                    SetField(547005002, GetXField(controlNo + 1, lastMultNo));
                    SetField(547005003, "IB");
                    SetField(547005004, GetField(controlNo + 4, lastMultNo));
                    SetField(547005006, GetField(controlNo + 6, lastMultNo));
                }
            }
        }

        /// <summary>
        /// For each summary row whose first column is non-zero, a positive difference of the first
        /// two columns goes to +3 with +4 zeroed; otherwise its magnitude goes to +4. For example,
        /// 500 and 300 give 200 and 0. Rows whose first column is zero keep their old split.
        /// </summary>
        public void UpdateSumFields()
        {
            double dVal = 0;

            for (long columnNo = 547000010; columnNo <= 547000143; columnNo = columnNo + 7)
            {
                dVal = 0;
                if (GetField(columnNo) != 0)
                {
                    dVal = GetField(columnNo) - GetField(columnNo + 1);
                    if (dVal > 0)
                    {
                        SetField(columnNo + 3, CTMath.AbsValue(dVal));
                        SetField(columnNo + 4, 0);
                    }
                    else
                    {
                        SetField(columnNo + 4, CTMath.AbsValue(dVal));
                        SetField(columnNo + 3, 0);
                    }
                }
            }

            // The 547000186 row is handled on its own and is always written: a zero first column
            // leaves dVal at 0, so 547000189 becomes 0 and 547000190 gets CTMath.AbsValue(0).
            dVal = 0;
            if (GetField(547000186) != 0)
                dVal = GetField(547000186) - GetField(547000187);

            if (dVal > 0)
            {
                SetField(547000189, CTMath.AbsValue(dVal));
                SetField(547000190, 0);
            }
            else
            {
                SetField(547000190, CTMath.AbsValue(dVal));
                SetField(547000189, 0);
            }


            // GetLoopValues with step 7 covers the regular rows, and the 547000186 row is added
            // separately because it lies outside that range.
            SetField(547000200, GetLoopValues(547000010, 547000143, 7) + GetField(547000186));
            SetField(547000201, GetLoopValues(547000011, 547000144, 7) + GetField(547000187));

            SetField(547000153, GetLoopValues(547000013, 547000146, 7) + GetField(547000189));
            SetField(547000154, GetLoopValues(547000014, 547000147, 7) + GetField(547000190));
        }
    }
}
