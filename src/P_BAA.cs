/*
 * Fills and totals a worksheet of share sales on form 545, whose main table has 21 rows of seven
 * fields each, with a matching run of date fields. MakeFromTransactions rebuilds the table from
 * the sorted transaction table. Sales that do not fit spill into instances of form 547, and every
 * cost can be raised to 20% of its row's price. ProcessOneRowPage1, UpdateSumFields and SumAll
 * keep the row differences and page totals current, while GetValuesFromBAAB and GetValuesFromBAR
 * pull totals from linked instances of forms 547 and 546. A second block of 27 eight-field rows
 * from 545005001 is searched by GetAverageValue and UpdateAnskaffVarde to set costs, and UpdateIB
 * seeds that block from the previous instance.
 */
using System;
using System.Data;
using System.Globalization;
using ActiproSoftware.Windows.Controls.Ribbon;
using CoreCommonTypes;
using CoreFormModel;
using CoreMain;
using CommonWinSkattFunctions;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using WinSkattDialogs;
using WinSkattMainClass;

/// <summary>
/// Fields are addressed by long numbers whose leading digits give the form: 545 here, and 546, 547,
/// 137, 203, 213 and 216 elsewhere. Main-table rows start at 545000008 and step by 7 through
/// 545000141, with a 21st row at 545000184.
/// </summary>
public class P_BAA : WinSkattFormWorksheet
{
    public P_BAA(long pageNo, long multNo) : base(pageNo, multNo)
    {
    }

    /// <summary>
    /// Scans the 27 eight-field rows whose first field runs from 545005001 to 545005209, looking
    /// for the given id and date at offsets 0 and 1 and the negative of the given number at offset
    /// 3. Each match sets the target to the larger of the row's offset-5 magnitude and 20% of
    /// fsgFld, so a later match overwrites an earlier one; 800 against an fsgFld of 5000 gives
    /// 1000. A zero number or an empty id or date skips the scan and returns false.
    /// </summary>
    public bool GetAverageValue(long noFld, long idFld, long dateFld, long fsgFld, long fieldNoToSet = 0)
    {
        bool value = false;
        // numFld points at offset 7 of the current row, so numFld - 7 is the row's first field;
        // 545005216 - 7 = 545005209 is the last row.
        long numFld = 545005008;
        long lastNumFld = 545005216;

        double givenNo = GetField(noFld, null);
        string givenId = GetXField(idFld, null);
        string givenDate = GetXField(dateFld, null);
        if (fieldNoToSet == 0)
        {
            // Without an explicit target, the field right after fsgFld is set.
            fieldNoToSet = fsgFld + 1;
        }

        if (givenNo != 0 && givenId.Length > 0 && givenDate.Length > 0)
        {
            do
            {
                if (GetXField(numFld - 7, null) == givenId && GetXField(numFld - 6, null) == givenDate && GetField(numFld - 4, null) < 0 && CTMath.AbsValue(GetField(numFld - 4, null)) == givenNo)
                {
                    value = true;
                    SetField(fieldNoToSet, CTMath.MaxValue(CTMath.AbsValue(GetField(numFld - 2, null)), GetField(fsgFld, null) * 0.2));
                }
                numFld += 8;

            } while (numFld <= lastNumFld);
        }
        return value;
    }

    public void GetValuesFromBAAB()
    {
        double sum1 = 0;
        double sum2 = 0;
        bool ifNotLinked = false;
        for (long storedMultNo = GetFirstMultNoInForm(547); storedMultNo != 0; storedMultNo = GetNextMultNoInForm(547, storedMultNo))
        {
            if (FormModel.IsLinkedTo(547, storedMultNo, 545, GetMultNo()))
            {
                // Despite its name, the flag becomes true as soon as any form 547 instance is
                // linked to this one.
                ifNotLinked = true;
                sum1 += GetField(547000153, storedMultNo, null);
                sum2 += GetField(547000154, storedMultNo, null);
            }
        }

        SetField(545000310, sum1, null);
        SetField(545000311, sum2, null);
        // Both totals are written in every case; when nothing is linked they are also passed to
        // SetZeroField.
        if (ifNotLinked == false)
        {
            SetZeroField(new long[] {545000310, 545000311});
        }
    }

    /// <summary>
    /// Same pattern as GetValuesFromBAAB, but over form 546, summing its fields 265 and 266 into
    /// 545000312 and 545000313.
    /// </summary>
    public void GetValuesFromBAR()
    {
        double sum1 = 0;
        double sum2 = 0;
        bool ifNotLinked = false;
        for (long storedMultNo = GetFirstMultNoInForm(546); storedMultNo != 0; storedMultNo = GetNextMultNoInForm(546, storedMultNo))
        {
            if (FormModel.IsLinkedTo(546, storedMultNo, 545, GetMultNo()))
            {
                ifNotLinked = true;
                sum1 += GetField(546000265, storedMultNo, null);
                sum2 += GetField(546000266, storedMultNo, null);
            }
        }

        SetField(545000312, sum1, null);
        SetField(545000313, sum2, null);
        if (ifNotLinked == false)
        {
            SetZeroField(new long[] {545000312, 545000313});
        }
    }

    /// <summary>
    /// Recomputes one main-table row after an edit, where controlNo is the row's offset 6
    /// (545000014 for the first row). controlNo - 4 is the price, controlNo - 3 the cost, and
    /// controlNo - 1 and controlNo receive the two sides of price minus cost.
    /// </summary>
    public void ProcessOneRowPage1(long controlNo)
    {
        // A negative cost is not kept as a user entry, so the 20% floor below may replace it.
        if (GetField(controlNo - 3, null) < 0)
        {
            SetUserChangedField(controlNo - 3, false, null);
        }

        /*Fältet kan vara ändrat och detta nollställer fältet*/
        if (GetField(controlNo - 3, null) == 0)
        {
            // A zero cost counts as entered by the user only when IsShowZero holds for the field;
            // otherwise it also falls under the floor.
            if (IsShowZero(controlNo - 3))
            {
                SetUserChangedField(controlNo - 3, true, null);
            }
            else
            {
                SetUserChangedField(controlNo - 3, false, null);
            }
        }
            

        if (IsUserChangedField(controlNo - 3, null) == false)
        {
            // The cost becomes at least 20% of the price: a price of 1000 with a cost of 150 gives
            // 200.
            SetField(controlNo - 3, CTMath.MaxValue(GetField(controlNo - 3, null), GetField(controlNo - 4, null) * 0.2));
        }

        // With price 1000 and cost 200, the difference of 800 goes through PosValue into controlNo
        // - 1 and through AbsNegValue into controlNo, each rounded down.
        double sum = GetField(controlNo - 4, null) - GetField(controlNo - 3, null);
        SetField(controlNo - 1, CTMath.RoundDown(CTMath.PosValue(sum)));
        SetField(controlNo, CTMath.RoundDown(CTMath.AbsNegValue(sum)));
        // Column totals are GetLoopValues over rows 1 to 20 at step 7, plus the 21st row's field
        // at the same offset. 200 collects prices, 201 costs, and 153 and 154 the two difference
        // columns.
        SetField(545000200, GetLoopValues(545000010, 545000143, 7) + GetField(545000186));
        SetField(545000201, GetLoopValues(545000011, 545000144, 7) + GetField(545000187));
        SetField(545000153, GetLoopValues(545000013, 545000146, 7) + GetField(545000189));
        SetField(545000154, GetLoopValues(545000014, 545000147, 7) + GetField(545000190));
    }

    public override void SumAll()
    {
        // The previous 340 and 341 are kept so the end of the method can tell whether linked forms
        // must be resummed.
        double oldVarde1 = GetField(545000340, null);
        double oldVarde2 = GetField(545000341, null);
        
        SetField(545000200, GetLoopValues(545000010, 545000143, 7) + GetField(545000186));
        SetField(545000201, GetLoopValues(545000011, 545000144, 7) + GetField(545000187));
        SetField(545000153, GetLoopValues(545000013, 545000146, 7) + GetField(545000189));
        SetField(545000154, GetLoopValues(545000014, 545000147, 7) + GetField(545000190));
        // 242 takes only the PosValue of the 153 total and includes 302, which 243 does not.
        SetField(545000242,
            CTMath.PosValue(GetField(545000153)) + GetField(545000300) + GetField(545000302) + GetField(545000310) +
            GetField(545000312));
        SetField(545000243,
            CTMath.PosValue(GetField(545000154)) + GetField(545000301) + GetField(545000311) + GetField(545000313));

        // Each of forms 137, 216, 203 and 213 linked at instance 1 locks 244 and overwrites it, so
        // the last linked one in that order decides the value. For 137, with 243 = 1000, 241 =
        // 200, 242 = 5000, 302 = 300, 137000033 = 400 and 137000032 = 100, the minimum is
        // min(1200, 5000) = 1200 before PosValue.
        if (FormModel.IsLinkedTo(545, GetMultNo(), 137, 1))
        {
            SetReadOnlyOnControl(545000244, true);
            SetField(545000244, CTMath.PosValue(CTMath.MinValue(GetField(545000243) + GetField(545000241), GetField(545000242) - GetField(545000302) + GetField(137000033) - GetField(137000032))));
            SumLinkedForms(137, 545);
        }

        if (FormModel.IsLinkedTo(545, GetMultNo(), 216, 1))
        {
            SetReadOnlyOnControl(545000244, true);
            SetField(545000244, CTMath.PosValue(CTMath.MinValue(GetField(545000243) + GetField(545000241), GetField(545000242) - GetField(545000302) + GetField(216000033) - GetField(216000032))));
            SumLinkedForms(216, 545);
        }

        // For 203 and 213 the cap is 242 alone, without the 302 and linked-form adjustments.
        if (FormModel.IsLinkedTo(545, GetMultNo(), 203, 1))
        {
            SetReadOnlyOnControl(545000244, true);
            SetField(545000244, CTMath.PosValue(CTMath.MinValue(GetField(545000243) + GetField(545000241), GetField(545000242))));
            SumLinkedForms(203, 545);
        }

        if (FormModel.IsLinkedTo(545, GetMultNo(), 213, 1))
        {
            SetReadOnlyOnControl(545000244, true);
            SetField(545000244, CTMath.PosValue(CTMath.MinValue(GetField(545000243) + GetField(545000241), GetField(545000242))));
            SumLinkedForms(213, 545);
        }

        /*Om P4 och BAA inte ligger på BEn och att P4 inte heller gör det hämtas inte P4-mallens värde*/
        if (WinSkattMain.Instance.Period == "P4")
        {
            // Under period P4 only links to 216 or 213 keep 244 locked; otherwise only links to
            // 137 or 203 do. A lock set above by a form of the other pair is lifted here.
            if (FormModel.IsLinkedTo(545, GetMultNo(), 216, 1) == false && FormModel.IsLinkedTo(545, GetMultNo(), 213, 1) == false)
            {
                SetReadOnlyOnControl(545000244, false, false);
            }
        }
        else
        {
            if (FormModel.IsLinkedTo(545, GetMultNo(), 137, 1) == false && FormModel.IsLinkedTo(545, GetMultNo(), 203, 1) == false)
            {
                SetReadOnlyOnControl(545000244, false, false);
            }
        }

        // 340 and 341 sum the same parts as 242 and 243, but take 153 and 154 as they are, without
        // PosValue.
        SetField(545000340, SumFields(new long[] { 545000310, 545000312, 545000300, 545000302, 545000153 }));
        SetField(545000341, SumFields(new long[] { 545000311, 545000313, 545000301, 545000154 }));
        // 245 is what remains of 241 + 243 after 244; for example, 200 + 1000 - 1200 = 0 before
        // PosValue.
        SetField(545000245, CTMath.PosValue(GetField(545000241) + GetField(545000243) - GetField(545000244)));

        /*Uppdatera nästa sida*/
        if (oldVarde1 != GetField(545000340) || oldVarde2 != GetField(545000341))
        {
            // Only a change in 340 or 341 triggers the resum: form 216 under P4, form 137
            // otherwise.
            if (WinSkattMain.Instance.Period == "P4")
            {
                SumLinkedForms(216, 545);
            }
            else
            {
                SumLinkedForms(137, 545);
            }
        }
    }

    /// <summary>
    /// For each of the 21 main rows, looks for rows in the 545005001 block that match on three
    /// points: offset 2 reads FÖRS ignoring case, the offset-3 magnitude equals the main row's
    /// first field, and the id and date match. Each match sets the main row's cost to the larger of
    /// that block row's offset-5 magnitude and 20% of the main row's price. Unlike GetAverageValue,
    /// the sign at offset 3 is not checked.
    /// </summary>
    public void UpdateAnskaffVarde()
    {
        long startFld = 545000008;
        long bis = 545005001;
        long otherStartFld = 545000160;
        double currentNumberInAis = 0;
        double givenNumberInAis = 0;
        while (startFld < 545000185)
        {
            bis = 545005001;
            currentNumberInAis = GetField(startFld, null);
            string currentAisId = GetXField(startFld + 1, null);
            // Dates are not in the row but in a parallel run of single fields from 545000160,
            // advanced once per row.
            string currentDate = GetXField(otherStartFld, null);
            // bis runs 545005001, 545005009 and so on up to 545005209, the same 27 rows
            // GetAverageValue scans.
            while(bis < 545005210)
            {
                givenNumberInAis = GetField(bis + 3, null);
                string aisId = GetXField(bis, null);
                string aisDate = GetXField(bis + 1, null);
                if (GetXField(bis + 2, null).ToUpper(CultureInfo.InvariantCulture) == "FÖRS" && currentNumberInAis == CTMath.AbsValue(givenNumberInAis) && currentAisId == aisId && currentDate == aisDate)
                {
                    SetField(startFld + 3, CTMath.MaxValue(CTMath.AbsValue(GetField(bis + 5, null)), GetField(startFld + 2, null) * 0.2));
                }
                bis += 8;
            }
            otherStartFld++;
            // After row 141 the step is 43, which lands on the 21st row at 184; the next step, to
            // 227, ends the loop.
            if (startFld < 545000141)
            {
                startFld += 7;
            } else
            {
                startFld += 43;
            }
        }

        // UpdateSumFields then turns the new costs into difference columns and totals.
        UpdateSumFields();
    }

    /// <summary>
    /// Rewrites the difference columns from price minus cost. A positive difference goes to offset
    /// 3 from the price (offset 5 of the row); anything else goes to offset 6 as a magnitude, and
    /// the other side is set to 0. Rows 1 to 20 with a zero price are left untouched, while the
    /// 21st row is always written, as zeros when its price is 0.
    /// </summary>
    public void UpdateSumFields()
    {
        double dif = 0;
        for (long startFld = 545000010; startFld <= 545000143; startFld += 7)
        {
            dif = 0;
            if (GetField(startFld, null) != 0)
            {
                dif = GetField(startFld, null) - GetField(startFld + 1, null);
                // A price of 1000 with a cost of 1200 gives -200, so offset 6 gets 200 and offset
                // 5 gets 0; an exact 0 also goes to offset 6, as 0.
                if (dif > 0)
                {
                    SetField(startFld + 3, CTMath.AbsValue(dif), null);
                    SetField(startFld + 4, 0, null);
                } 
                else
                {
                    SetField(startFld + 4, CTMath.AbsValue(dif), null);
                    SetField(startFld + 3, 0, null);
                }
            }
        }
        dif = 0;
        if (GetField(545000186, null) != 0)
        {
            dif = GetField(545000186, null) - GetField(545000187, null);
        }
        if (dif > 0)
        {
            SetField(545000189, CTMath.AbsValue(dif), null);
            SetField(545000190, 0, null);
        } else
        {
            SetField(545000190, CTMath.AbsValue(dif), null);
            SetField(545000189, 0, null);
        }

        SetField(545000200, GetLoopValues(545000010, 545000143, 7) + GetField(545000186));
        SetField(545000201, GetLoopValues(545000011, 545000144, 7) + GetField(545000187));
        SetField(545000153, GetLoopValues(545000013, 545000146, 7) + GetField(545000189));
        SetField(545000154, GetLoopValues(545000014, 545000147, 7) + GetField(545000190));

    }

    /// <summary>
    /// Seeds the first row of the 545005001 block from the previous form 545 instance, if one
    /// exists. It takes that instance's last row with a non-empty first field, scanning down from
    /// 545005209 in steps of 8. It copies the row only when that field equals this instance's own
    /// 545005001.
    /// </summary>
    public void UpdateIB()
    {
        bool found = false;
        long row = 0;
        long multNo = GetMultNo();
        long prevMultNo = GetPrevMultNoInForm(545, multNo);
        if (prevMultNo != 0)
        {
            row = 545005209;
            while (found == false && row >= 545005001)
            {
                if (GetXField(row, prevMultNo).Length != 0)
                {
                    found = true;
                }
                // The decrement also runs on the row that sets found, so the += 8 after the loop
                // steps back onto it. When no row is found, the loop ends on 545005001, whose
                // first field is empty, and nothing is copied.
                row -= 8;
            }
            row += 8;
            if (FormatString.DoubleToBool(CTMath.PosValue(row)) && GetXField(row, prevMultNo).Length != 0 && GetXField(row, prevMultNo) == GetXField(545005001, multNo))
            {
                SetField(545005001, GetXField(row, prevMultNo));
                SetField(545005002, GetXField(row + 1, prevMultNo));
                // Offset 2 of the seeded row is set to the literal IB, and the previous row's
                // fields at +4 and +6 go to 545005004 and 545005006.
                SetField(545005003, "IB");
                SetField(545005004, GetField(row + 4, prevMultNo));
                SetField(545005006, GetField(row + 6, prevMultNo));
            }
        }
    }

    /// <summary>
    /// Rebuilds form 545 from the sorted transactions. It deletes every instance, creates instance
    /// 1, clears its rows and dates, then writes each sale within the year into the next free row.
    /// Once the 21 rows are full and table rows remain, the rest go to form 547, and those totals
    /// are pulled back.
    /// </summary>
    public override void MakeFromTransactions()
    {
        long multNoBAR = WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(545);
        // Instances are deleted from the last one down until GetLastMultNoInForm returns 0; only
        // instances above 1 have a tab item removed.
        while (multNoBAR != 0)
        {
            WinSkattMain.Instance.DeleteForm(545, multNoBAR, false);
            if (multNoBAR > 1)
            {
                WinSkattMain.Instance.DeleteTabItemToWorksheet(545, multNoBAR);
            }
            multNoBAR = WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(545);
        }
        
        multNoBAR = 1;
        WinSkattMain.Instance.CreateForm(545, multNoBAR);

        /*Nollställa*/
        for (long currentRow = 545000008; currentRow <= 545000141; currentRow += 7)
        {
            // Offsets 0 to 3, 5 and 6 of rows 1 to 20 are cleared; offset 4 is not touched.
            SetField(currentRow, null, multNoBAR);
            SetField(currentRow + 1, null, multNoBAR);
            SetField(currentRow + 2, null, multNoBAR);
            SetField(currentRow + 3, null, multNoBAR);
			SetField(currentRow + 5, null, multNoBAR);
			SetField(currentRow + 6, null, multNoBAR);
        }

        // The 21st row is cleared by its own field numbers, which skips 188 just as offset 4 is
        // skipped above.
        SetField(545000184, null, multNoBAR);
        SetField(545000185, null, multNoBAR);
        SetField(545000186, null, multNoBAR);
        SetField(545000187, null, multNoBAR);
        SetField(545000189, null, multNoBAR);        
        SetField(545000190, null, multNoBAR);        

        // Clears the 21 date fields, one per row.
        for (long number = 545000160; number <= 545000180; number++)
        {
            SetField(number, null, multNoBAR);
        }

        // A null table leaves the emptied instance 1 in place and returns.
        DataTable transactions = Specifikation.GetAllSortedTransactions("", true);
        if (transactions == null)
        {
            return;
        }

        // transactionsUsed counts table rows consumed in order, whether they are sales or not, so
        // it is the index at which form 547 continues.
        bool warningShown = false;
        bool correctionOmkostnadsBelopp = false;
        long newFld = 545000008;
        long newFldAD01 = 545000160;
        int transactionsUsed = 0;

        for (int i = 0; i < transactions.Rows.Count; i++)
        {
            DataRow currentRow = transactions.Rows[i];
            // Rows whose column-0 date falls outside the year are skipped but still counted.
            if (WinSkattMain.IsWitinRakenYear(currentRow[0].ToString()) == false)
            {
                transactionsUsed++;
                continue;
            }

            if (currentRow[1].ToString() == "Sälj")
            {
                // Column 8 selects the share whose price is looked up. The difference uses the
                // absolute value of column 5, while offset 3 stores column 5 with its sign.
                double fpris = WinSkattMain.Instance.GetFprisForShare(currentRow[8].ToString(), true);
                double dif = fpris - Math.Abs(FormatString.StringToDouble(currentRow[5].ToString()));
                // The 20% question is asked at most once, on the first sale whose cost is under
                // 20% of the price. The answer then applies to every row and to form 547, and a No
                // is not asked again.
                if (fpris * 0.2 > Math.Abs(FormatString.StringToDouble(currentRow[5].ToString())) && (!warningShown))
                {
                    warningShown = true;
                    QuickMessage.ReturnValue ret = QuickMessage.Show("Det förekommer rader där omkostnadsbeloppet understiger 20% av försäljningspriset, vill du ändra dessa så att de motsvarar 20% istället ?", "Lågt värde", QuickMessage.Type.YesNo, QuickMessage.Image.Question);
                    if (ret == QuickMessage.ReturnValue.Yes)
                    {
                        correctionOmkostnadsBelopp = true;
                    }
                }
                // Column 2 loses its hyphens before going to offset 0; column 9 goes to offset 1.
                SetField(newFld, currentRow[2].ToString().Replace("-", ""), multNoBAR);
                SetField(newFld + 1, currentRow[9].ToString(), multNoBAR);
                SetField(newFld + 2, fpris, multNoBAR);
                SetField(newFld + 3, FormatString.StringToDouble(currentRow[5].ToString()), multNoBAR);
                // Exactly one of the three branches runs: a positive difference goes to offset 5,
                // a negative one's magnitude to offset 6, and zero writes zeros to both.
                if (dif > 0)
                {
                    SetField(newFld + 5, Math.Abs(dif), multNoBAR);
                    SetField(newFld + 6, 0, multNoBAR);
                }
                if (dif < 0)
                {
                    SetField(newFld + 5, 0, multNoBAR);
                    SetField(newFld + 6, Math.Abs(dif), multNoBAR);
                }
                if (dif == 0)
                {
                    SetField(newFld + 5, 0, multNoBAR);
                    SetField(newFld + 6, 0, multNoBAR);
                }

                SetField(newFldAD01, Date.DateWithHyphen(currentRow[0].ToString()), multNoBAR);

                // After the 20th row newFld is 148, which is moved to 184. After the 21st row it
                // is 191, which ends the loop with that row counted, so at most 21 sales land
                // here.
                newFld += 7;
                newFldAD01++;

                if (newFld > 545000184)
                {
                    transactionsUsed++;
                    break;
                }

                if (newFld > 545000141)
                {
                    newFld = 545000184;
                }
            }

            transactionsUsed++;
        }

        if (correctionOmkostnadsBelopp)
        {
            // Only instance 1 is corrected here; form 547 instances are corrected inside
            // MakeFromTransactionsBAAB.
            CorrectionOmkBelopp(multNoBAR);
        }

        /*Har och i BAAB kolla*/
        if (transactionsUsed < transactions.Rows.Count)
        {
            // This is reached only after the break, since a full pass counts every row. The
            // remaining rows may hold no sales within the year, in which case form 547 gets an
            // empty instance 1.
            MakeFromTransactionsBAAB(transactionsUsed, transactions, correctionOmkostnadsBelopp);
            multNoBAR = GetFirstMultNoInForm(547);
            while (multNoBAR != 0)
            {
                // Each form 547 instance gets FarPreProcessForm through SetupTemporary before
                // GetValuesFromBAAB reads its fields 153 and 154.
                SetupTemporary(547000, multNoBAR).FarPreProcessForm();
                multNoBAR = GetNextMultNoInForm(547, multNoBAR);
            }
            GetValuesFromBAAB();
        }
    }

    /// <summary>
    /// Raises every cost under 20% of its row's price to exactly 20% and redoes that row's
    /// difference fields. For example, price 1000 and cost 150 become cost 200, with offset 5 = 800
    /// and offset 6 = 0. A row with zero price and zero cost is left alone, since 0 &lt; 0 fails.
    /// </summary>
    private void CorrectionOmkBelopp(long multNo)
    {
        for (long startFld = 545000008; startFld <= 545000184; startFld += 7)
        {
            // Rows run from 008 to 141 and then jump to 184; resetting the loop variable here
            // makes the next step 191, which ends the loop.
            if (startFld > 545000141)
            {
                startFld = 545000184;
            }
            double fpris = GetField(startFld + 2, multNo);
            if (GetField(startFld + 3, multNo) < fpris * 0.2)
            {
                SetField(startFld + 3, fpris * 0.2, multNo);
                double dif = fpris - GetField(startFld + 3, multNo);
                if (dif > 0)
                {
                    SetField(startFld + 5, Math.Abs(dif), multNo);
                    SetField(startFld + 6, 0, multNo);
                }
                if (dif < 0)
                {
                    SetField(startFld + 5, 0, multNo);
                    SetField(startFld + 6, Math.Abs(dif), multNo);
                }
                if (dif == 0)
                {
                    SetField(startFld + 5, 0, multNo);
                    SetField(startFld + 6, 0, multNo);
                }
            }

        }
    }

    /// <summary>
    /// Same row layout and fill as MakeFromTransactions, but on form 547, starting at table row
    /// left, with no dialog. correctionOmkostnadsBelopp carries the caller's answer.
    /// </summary>
    private void MakeFromTransactionsBAAB(int left, DataTable SortedTransactions, bool correctionOmkostnadsBelopp)
    {
        long multNoBAAB = WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(547);
        // Every instance and its tab item are removed; instance 1 is then created with a tab.
        while (multNoBAAB != 0)
        {
            WinSkattMain.Instance.DeleteForm(547, multNoBAAB, false);
            WinSkattMain.Instance.DeleteTabItemToWorksheet(547, multNoBAAB);
            multNoBAAB = WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(547);
        }

        multNoBAAB = 1;
        WinSkattMain.Instance.CreateForm(547, multNoBAAB);
        WinSkattMain.Instance.CreateTabItemToWorksheet(547, multNoBAAB);

        /*Nollställa*/
        for (long currentRow = 547000008; currentRow <= 547000141; currentRow += 7)
        {
            SetField(currentRow, null, multNoBAAB);
            SetField(currentRow + 1, null, multNoBAAB);
            SetField(currentRow + 2, null, multNoBAAB);
            SetField(currentRow + 3, null, multNoBAAB);
            SetField(currentRow + 5, null, multNoBAAB);
            SetField(currentRow + 6, null, multNoBAAB);
        }

        SetField(547000184, null, multNoBAAB);
        SetField(547000185, null, multNoBAAB);
        SetField(547000186, null, multNoBAAB);
        SetField(547000187, null, multNoBAAB);
        SetField(547000189, null, multNoBAAB);
        SetField(547000190, null, multNoBAAB);

        for (long number = 547000160; number <= 547000180; number++)
        {
            SetField(number, null, multNoBAAB);
        }

        long newFld = 547000008;
        long newFldAD01 = 547000160;

        for (int i = left; i < SortedTransactions.Rows.Count; i++)
        {
            DataRow currentRow = SortedTransactions.Rows[i];
            if (WinSkattMain.IsWitinRakenYear(currentRow[0].ToString()) == false)
            {
                continue;
            }

            if (currentRow[1].ToString() == "Sälj")
            {
                double fpris = WinSkattMain.Instance.GetFprisForShare(currentRow[8].ToString(), true);
                double dif = fpris - Math.Abs(FormatString.StringToDouble(currentRow[5].ToString()));

                SetField(newFld, currentRow[2].ToString().Replace("-", ""), multNoBAAB);
                SetField(newFld + 1, currentRow[9].ToString(), multNoBAAB);
                SetField(newFld + 2, fpris, multNoBAAB);
                SetField(newFld + 3, FormatString.StringToDouble(currentRow[5].ToString()), multNoBAAB);
                if (dif > 0)
                {
                    SetField(newFld + 5, Math.Abs(dif), multNoBAAB);
                    SetField(newFld + 6, 0, multNoBAAB);
                }
                if (dif < 0)
                {
                    SetField(newFld + 5, 0, multNoBAAB);
                    SetField(newFld + 6, Math.Abs(dif), multNoBAAB);
                }
                if (dif == 0)
                {
                    SetField(newFld + 5, 0, multNoBAAB);
                    SetField(newFld + 6, 0, multNoBAAB);
                }

                SetField(newFldAD01, Date.DateWithHyphen(currentRow[0].ToString()), multNoBAAB);

                newFld += 7;
                newFldAD01++;

                // A full instance is followed by a new one only if some table row remains after i,
                // even if those rows later prove to be non-sales or outside the year. The full
                // instance is corrected first, then both pointers restart on the instance given by
                // GetFirstFreeMultNoInForm.
                if (newFld > 547000184 && i < SortedTransactions.Rows.Count - 1)
                {
                    if (correctionOmkostnadsBelopp)
                    {
                        CorrectionOmkBeloppBAAB(multNoBAAB);
                    }

                    multNoBAAB = GetFirstFreeMultNoInForm(547);
                    WinSkattMain.Instance.CreateForm(547, multNoBAAB);
                    WinSkattMain.Instance.CreateTabItemToWorksheet(547, multNoBAAB);
                    newFld = 547000008;
                    newFldAD01 = 547000160;
                }

                // Moves the pointer from past row 20 to the 21st row at 547000184; right after a
                // reset to 547000008 this does not apply.
                if (newFld > 547000141)
                {
                    newFld = 547000184;
                }
            }
        }

        // The last instance, full or not, is corrected here; earlier ones were corrected when they
        // filled.
        if (correctionOmkostnadsBelopp)
        {
            CorrectionOmkBeloppBAAB(multNoBAAB);
        }
    }

    /// <summary>
    /// Form 547 counterpart of CorrectionOmkBelopp, with the same row walk, the same jump from 141
    /// to 184 and the same 20% floor.
    /// </summary>
    private void CorrectionOmkBeloppBAAB(long multNo)
    {
        for (long startFld = 547000008; startFld <= 547000184; startFld += 7)
        {
            if (startFld > 547000141)
            {
                startFld = 547000184;
            }
            double fpris = GetField(startFld + 2, multNo);
            if (GetField(startFld + 3, multNo) < fpris * 0.2)
            {
                SetField(startFld + 3, fpris * 0.2, multNo);
                double dif = fpris - GetField(startFld + 3, multNo);
                if (dif > 0)
                {
                    SetField(startFld + 5, Math.Abs(dif), multNo);
                    SetField(startFld + 6, 0, multNo);
                }
                if (dif < 0)
                {
                    SetField(startFld + 5, 0, multNo);
                    SetField(startFld + 6, Math.Abs(dif), multNo);
                }
                if (dif == 0)
                {
                    SetField(startFld + 5, 0, multNo);
                    SetField(startFld + 6, 0, multNo);
                }
            }

        }
    }
}
