/*
 * Calculates a worksheet page of form 548 that holds two blocks of seven-field rows (nine rows
 * starting at 548000010 and six at 548000073) and a 27-row table of eight-field rows starting at
 * 548005001. ProcessOneRowPage1 and UpdateSumFields turn each row's amount minus deduction into a
 * positive and a negative column, then rebuild the same eight column totals with GetLoopValues.
 * UpdateAnskaffVarde and GetAverageValue find table rows by ID, date or year, and number, and
 * store the larger of the row's value and 20% of an amount. GetValuesFromBAAB writes sums from
 * linked form 547 into 548000310 and 548000311, which SumAll then reads, so it must run first for
 * those figures to count. SumAll and UpdateSumFields call SumLinkedForms for form 197 only when
 * watched totals changed.
 */
using System;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using CoreDataBase;
using CoreTableModel;
using CoreFormModel;
using CoreFormMode;
using CoreCommonTypes;
using CommonWinSkattFunctions;

public class P_BAAHB : CommonWinSkattFunctions.WinSkattFormWorksheet {
    public P_BAAHB(long pageNo, long multNo) : base(pageNo, multNo) {
    }

    /// <summary>
    /// Returns true if any table row matched; a false return leaves the target field untouched.
    /// </summary>
    public bool GetAverageValue(long noFld, long idFld, long dateFld, long fsgFld, long fieldNoToSet = 0L) {
        bool result = false;

        // First, read the No, ID, and Date from the form
        double anskaffNo = GetField(noFld);
        string anskaffId = GetXField(idFld);
        string anskaffDate = GetXField(dateFld);
        // Zero means "not given", so the result defaults to the field right after fsgFld.
        if(fieldNoToSet == 0L) {
            fieldNoToSet = fsgFld+1;
        }

        // A zero number or an empty ID or date ends the search before any table row is read.
        if((anskaffNo == 0) || (anskaffId.Length == 0) || (anskaffDate.Length == 0)) {
            return result;
        }

        // Then search through all Registervärde, to see if a match is found
        long field = 548005008;
        long endField = 548005216;
        while (field <= endField) {
            // if the ID matches, and the No is negative (försäljning), and the No matches the first parameter, it's a match
            if((GetXField(field-7) == anskaffId) && (GetXField(field-6) == anskaffDate) && (GetField(field-4) < 0) && (CTMath.AbsValue(GetField(field-4)) == anskaffNo)) {
                result = true;
                // Then store the "Försålt anskaffningsvärde" in the page field that should receive it
                SetField(fieldNoToSet,CTMath.MaxValue(CTMath.AbsValue(GetField(field-2)),GetField(fsgFld)*0.2));
            }
            field += 8;
        }

        return result;
    }

    public void GetValuesFromBAAB() {
        long multNo = GetFirstMultNoInForm(547);
        double sum1 = 0;
        double sum2 = 0;
        // Summing happens only if the first 547 instance is linked to this page; otherwise both
        // totals are zeroed, even when later instances are linked.
        if (FormModel.IsLinkedTo(547,multNo,548,GetMultNo())) {
            // Looping through all instances of BAAB linked to this page
            while (multNo != 0) {
                // Each instance's link is checked again, so unlinked instances met during the walk
                // add nothing.
                if (FormModel.IsLinkedTo(547,multNo,548,GetMultNo())) {
                    sum1 += GetField(547000153,multNo);
                    sum2 += GetField(547000154,multNo);
                }
                multNo = GetNextMultNoInForm(547,multNo);
            }
            SetField(548000310,sum1);
            SetField(548000311,sum2);
        }
        else {
            SetZeroField(new long[]{548000310,548000311});
        }
    }

    /// <summary>
    /// controlNo is a row's fifth field: controlNo-4 is the amount, controlNo-3 the deduction,
    /// controlNo-1 and controlNo the positive and negative result, matching start+3 and start+4 in
    /// UpdateSumFields.
    /// </summary>
    public void ProcessOneRowPage1(long controlNo) {
        // "Utgift/avdrag"
        if (GetField(controlNo-3) < 0) {
            // A negative deduction is not kept as a user entry, so the 20% floor below replaces
            // it.
            SetUserChangedField(controlNo-3,false);
        }
        if (GetField(controlNo-3) == 0) {
            // A zero that is shown counts as a deliberate entry and is kept; a hidden zero is
            // recalculated.
            if (IsShowZero(controlNo-3)) {
                SetUserChangedField(controlNo-3,true);
            }
            else {
                SetUserChangedField(controlNo-3,false);
            }
        }
        // If field isn't changed
        if (!IsUserChangedField(controlNo-3)) {
            // With amount 10000 and no user-set deduction, the deduction becomes max(0, 2000) =
            // 2000.
            SetField(controlNo-3,CTMath.MaxValue(GetField(controlNo-3),GetField(controlNo-4)*0.2));
        }

        // Only one of the two result fields gets a nonzero value, e.g. 10000 - 2000 = 8000 goes to
        // controlNo-1.
        double temp = GetField(controlNo-4)-GetField(controlNo-3);
        SetField(controlNo-1,CTMath.RoundDown(CTMath.PosValue(temp)));
        SetField(controlNo,CTMath.RoundDown(CTMath.AbsNegValue(temp)));
        // These are the same eight column totals that SumAll and UpdateSumFields rebuild, stepping
        // 7 fields per row.
        SetField(548000200,GetLoopValues(548000010,548000066,7));
        SetField(548000201,GetLoopValues(548000011,548000067,7));
        SetField(548000153,GetLoopValues(548000013,548000069,7));
        SetField(548000154,GetLoopValues(548000014,548000070,7));
        SetField(548000442,GetLoopValues(548000073,548000108,7));
        SetField(548000443,GetLoopValues(548000074,548000109,7));
        SetField(548000444,GetLoopValues(548000076,548000111,7));
        SetField(548000445,GetLoopValues(548000077,548000112,7));
    }

    public override void SumAll() {
        // Five values are saved before recalculation so the end of the method can tell whether
        // anything the group form uses has changed.
        double tempB6 = GetField(548000444); // C14-C17!
        double tempB7 = GetField(548000445); // C15-C18!
        double tempB11 = GetField(548000253); // C57 enkät
        double tempB9 = GetField(548000251); // C48 enkät
        double tempB10 = GetField(548000252); // C48 enkät, till C45
        SetField(548000200,GetLoopValues(548000010,548000066,7));
        SetField(548000201,GetLoopValues(548000011,548000067,7));
        SetField(548000153,GetLoopValues(548000013,548000069,7));
        SetField(548000154,GetLoopValues(548000014,548000070,7));
        SetField(548000442,GetLoopValues(548000073,548000108,7));
        SetField(548000443,GetLoopValues(548000074,548000109,7));
        SetField(548000444,GetLoopValues(548000076,548000111,7));
        SetField(548000445,GetLoopValues(548000077,548000112,7));

        // Fill fields that are added from tables of BAAB
        if((GetField(548000444) != 0) || (GetField(548000445) != 0) || (GetField(548000153) != 0) || (GetField(548000154) != 0 )) {
            SetField(548000242,CTMath.PosValue(GetField(548000153)) + GetField(548000310));
            // 548000243 holds how far 548000445 exceeds 548000444, e.g. 1000 - 4000 = -3000 gives
            // 3000, and zero otherwise.
            if((GetField(548000444) - GetField(548000445)) < 0) {
                SetField(548000243,CTMath.AbsValue(GetField(548000444) - GetField(548000445)));
            }
            else {
                SetField(548000243,0);
            }
            // With 548000242 = 35000, 548000241 = 2000 and 548000243 = 3000, 548000244 = min(5000,
            // 35000) = 5000 and 548000250 = 35000 - 5000 = 30000.
            SetField(548000244,CTMath.PosValue(CTMath.MinValue(GetField(548000243) + GetField(548000241), GetField(548000242))));
            SetField(548000245,CTMath.PosValue(GetField(548000241) + GetField(548000243) - GetField(548000244)));
            SetField(548000250,CTMath.PosValue(GetField(548000242) - (GetField(548000241) + GetField(548000243))));
            SetField(548000251,CTMath.PosValue(GetField(548000154)) + GetField(548000311));
            // Continuing the example with 548000251 = 40000, the difference is -10000, so
            // 548000252 = 10000 and 548000253 = 7000, which is 70% of it.
            if((GetField(548000250) - GetField(548000251)) < 0) {
                SetField(548000252,CTMath.AbsValue(GetField(548000250) - GetField(548000251)));
            }
            else {
                SetField(548000252,0);
            }
            if((GetField(548000250) - GetField(548000251)) < 0) {
                SetField(548000253,CTMath.AbsValue(GetField(548000250) - GetField(548000251))*0.7);
            }
            else {
                SetField(548000253,0);
            }
        }
        else {
            SetField(548000242,0);
            SetField(548000243,0);
            SetField(548000244,0);
            SetField(548000245,0);
            SetField(548000250,0);
            SetField(548000251,0);
            SetField(548000252,0);
            SetField(548000253,0);
        }
        // Update changes to the balance form in the group form.
        if ((tempB6 != GetField(548000444))||(tempB7 != GetField(548000445))||(tempB9 != GetField(548000251))||(tempB10 != GetField(548000252))||(tempB11 != GetField(548000253))) {
            SumLinkedForms(197,548,false);
        }
    }

    public void UpdateAnskaffVarde() {
        // Querying the data, and insert the "Försålt värde" in the correct table row
        long source = 548000008;
        long target = 548005001;
        long anskaffNo = 548000160;        // The "Försålt år" field, to avoid resolving it again

        long noStorage = 0;
        long noIB = 0;
        // Walks the nine first-block rows (548000008 to 548000064 in steps of 7), pairing each
        // with one year field from 548000160 upward.
        while (source < 548000065) {
            // Create the parameters to search with
            target = 548005001;
            noStorage = (long)GetField(source);
            string idStorage = GetXField(source+1);
            string yearStorage = GetXField(anskaffNo);
            // Each row is compared against all 27 table rows, so a later match overwrites an
            // earlier one.
            while (target < 548005210) {
                noIB = (long)GetField(target+3);
                string idIB = GetXField(target);
                string yearIB = GetXField(target+1);
                // The type column must read "FÖRS" in any letter case; the number is cast to long
                // and compared by absolute value.
                bool calc = GetXField(target+2).ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "FÖRS";
                calc = calc && (noStorage == CTMath.AbsValue(noIB));
                calc = calc && (idStorage == idIB);
                calc = calc && (yearStorage == yearIB);
                if(calc) {
                    // source+3 is the row's deduction column and source+2 its amount, so the
                    // deduction becomes the larger of the table value and 20% of the amount.
                    SetField(source+3,CTMath.MaxValue(CTMath.AbsValue(GetField(target+5)),GetField(source+2)*0.2));
                }
                target += 8;
            }
            anskaffNo++;
            source += 7;
        }

        // Sedan kör man en updatera summafälten..
        UpdateSumFields();
    }

    public void UpdateIB() {
        // This fore should update the BAAHB-dialoglist fields "IB"from previous years form (So that historical values are retained).

        bool found = false;
        long field = 0;
        long prevMultNo = 0;
        long multNo = GetMultNo();
        // Nothing happens for the first instance of form 548, which has no previous one.
        prevMultNo = GetPrevMultNoInForm(548,multNo);
        if (prevMultNo != 0) {
            // Find the last line with data for Försålda tillgångar
            field = 548005209;
            // Scans the previous instance's table from its last row upward for the first row with
            // a nonempty ID.
            while (!found && (field >= 548005001)) {
                if (GetXField(field,prevMultNo).Length != 0) {
                    found = true;
                }
                field -= 8;
            }
            // Undoes the extra step taken after the match; if no row is found, field ends at
            // 548005001.
            field += 8;

            // The copy runs only if that row's ID already equals the ID in this page's first row,
            // so an IB row is refreshed, never created.
            if(
            (FormatString.DoubleToBool(CTMath.PosValue(field))) &&
            (GetXField(field,prevMultNo).Length != 0) &&
            (GetXField(field,prevMultNo) == GetXField(548005001, multNo))) {
                // Update IB
                SetField(548005001,GetXField(field,prevMultNo));
                // Fields +1, +4 and +6 of the previous row go to offsets 1, 3 and 5 of the first
                // row, and the type column is set to "IB".
                SetField(548005002,GetXField(field+1,prevMultNo));
                SetField(548005003,"IB");
                SetField(548005004,GetField(field+4,prevMultNo));
                SetField(548005006,GetField(field+6,prevMultNo));
            }
        }
    }
    public void UpdateSumFields() {
        // This function makes sure that sums of fields are added properly. "Summa anskaffningsvärde" kr

        // Do the calculations
        long diff = 0;
        double tempB6 = GetField(548000444); // C14-C17!
        double tempB7 = GetField(548000445); // C15-C18!
        // Rows with a zero amount are skipped and keep whatever results they already hold.
        for (long i = 548000010; i <= 548000066; i+=7) { // k-sum
            diff = 0;
            if(GetField(i) != 0) {
                // Both values are cast to long before subtracting, so 10000.7 - 2000 gives 8000;
                // no 20% floor is applied here.
                diff = (long)GetField(i) - (long)GetField(i+1);
                if(diff > 0) {
                    SetField(i+3,CTMath.AbsValue(diff));
                    SetField(i+4,0);
                }
                else {
                    // A zero difference also takes this branch and clears both result columns.
                    SetField(i+4,CTMath.AbsValue(diff));
                    SetField(i+3,0);
                }
            }
        }
        SetField(548000200,GetLoopValues(548000010,548000066,7));
        SetField(548000201,GetLoopValues(548000011,548000067,7));
        SetField(548000153,GetLoopValues(548000013,548000069,7));
        SetField(548000154,GetLoopValues(548000014,548000070,7));
        diff = 0;
        // Same split for the six rows of the second block, 548000073 to 548000108.
        for (long i = 548000073; i <= 548000108; i+=7) { // m-sum
            diff = 0;
            if(GetField(i) != 0) {
                diff = (long)GetField(i) - (long)GetField(i+1);
                if(diff > 0) {
                    SetField(i+3,CTMath.AbsValue(diff));
                    SetField(i+4,0);
                }
                else {
                    SetField(i+4,CTMath.AbsValue(diff));
                    SetField(i+3,0);
                }
            }
        }
        SetField(548000442,GetLoopValues(548000073,548000108,7));
        SetField(548000443,GetLoopValues(548000074,548000109,7));
        SetField(548000444,GetLoopValues(548000076,548000111,7));
        SetField(548000445,GetLoopValues(548000077,548000112,7));

        // Only the second block's two totals are watched here, unlike the five values SumAll
        // checks.
        if((tempB6 != GetField(548000444))||(tempB7 != GetField(548000445))) {
            SumLinkedForms(197,548,false);
        }
    }
}
