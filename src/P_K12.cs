/*
 * Recomputes the worksheet's derived fields in two passes: SumAll runs UpdatePage1 and then
 * UpdatePage2, and each reads inputs with GetField and writes results with SetField on the same
 * form. Page 1 splits a difference into a positive and a negative field and routes scaled copies
 * into one of two field pairs depending on a checkbox. It calls SumLinkedForms(102, 206, false)
 * only when one of those four results changed. Page 2 chains a sum, an optional percentage, a
 * positive/negative split, checkbox-dependent allocations and a capped use amount, where each step
 * reads fields written by the step before, so statement order matters.
 */
using System;
using CoreBotManager;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreSharedResources.Dialogs;
using CoreTableModel;

public class P_K12 : WinSkattFormWorksheet
{
    #region Constructor

    public P_K12(long pageNo, long multNo)
        : base(pageNo, multNo)
    {
    }

    #endregion

    public override void SumAll()
    {
        UpdatePage1();
        UpdatePage2();
    }

    #region Kalkylschema sida 1

    public void UpdatePage1()
    {
        // The four output fields are captured before they are recomputed, so the check at the end
        // can tell whether linked forms need refreshing.
        double field10 = GetField(206000074, null);
        double field11 = GetField(206000075, null);
        double field12 = GetField(206000076, null);
        double field13 = GetField(206000077, null);

        // Unless the user has typed a value of their own, 206000016 follows 206000010 times
        // 0.8333333333333334; for example, 1200 gives about 1000.
        if (!IsUserChangedField(206000016, null))
            SetField(206000016, GetField(206000010, null) * 0.8333333333333334, null);

        // The difference is split so that at most one of 206000028 (positive part) and 206000029
        // (size of the negative part) is non-zero; for example, 300 - 500 gives 0 and 200.
        double field5 = GetField(206000025, null) - GetField(206000026, null);

        if (field5 > 0)
        {
            SetField(206000028, field5, null);
            SetField(206000029, 0, null);
        }
        else if (field5 < 0)
        {
            SetField(206000028, 0, null);
            SetField(206000029, CTMath.AbsValue(GetField(206000025, null) - GetField(206000026, null)), null);
        }
        else
        {
            SetField(206000028, 0, null);
            SetField(206000029, 0, null);
        }

        // With the checkbox set, the positive part goes scaled into 206000075 and the negative
        // part goes unscaled into 206000077. Otherwise the positive part goes scaled into
        // 206000074 and the negative part scaled into 206000076. The two unused fields are zeroed
        // either way.
        if (IsXSet(206000060))
        {
            SetField(206000074, 0, null);
            SetField(206000075, GetField(206000028, null) * 0.8333333333333334, null);
            SetField(206000076, 0, null);

            // A zero loss clears 206000077.
            if (GetField(206000029, null) != 0)
                SetField(206000077, GetField(206000029, null), null);
            else
                SetField(206000077, 0, null);
        }
        else
        {
            SetField(206000075, 0, null);
            SetField(206000074, GetField(206000028, null) * 0.8333333333333334, null);
            SetField(206000076, GetField(206000029, null) * 0.8333333333333334, null);
            SetField(206000077, 0, null);
        }

        //Kör uppdatering är fälten är ändrade
        if (field10 != GetField(206000074, null) ||
            field11 != GetField(206000075, null) ||
            field12 != GetField(206000076, null) ||
            field13 != GetField(206000077, null))
            SumLinkedForms(102, 206, false);
    }

    #endregion

    #region Kalkylschema sida 2

    public void UpdatePage2()
    {
        // With 206005063 clear, both 206005056 and 206005057 are locked and emptied, and the
        // surplus formula further down reads them as empty. With it set, only 206005057 is
        // unlocked, and 206005056 is recalculated further down.
        if (!IsXSet(206005063))
        {
            SetReadOnlyOnControls(true, true, 206005056, 206005057);
            SetField(206005056, null, null);
            SetField(206005057, null, null);
        }
        else
        {
            SetReadOnlyOnControls(false, false, 206005057);
        }

        //Skattepliktig vinst 2 Summa
        double field0 = GetField(206005040, null) - SumFields(206005041, 206005042, 206005043, 206005044, 206005045) + GetField(206005046, null);
        // 206005047 is 206005040 minus the five fields 206005041 to 206005045 plus 206005046; for
        // example, 1000 - 300 + 50 = 750.
        SetField(206005047, field0, null);

        // If 206005030 is set, only the percentage in 206005032 of the sum carries on; for
        // example, 750 at 40 gives 300. Otherwise the full sum is used.
        if (IsXSet(206005030))
        {
            SetField(206005048, field0 * (GetField(206005032, null) / 100), null);
        }
        else
            SetField(206005048, field0, null);

        //Skattepliktigt resultat (TOTALT)
        field0 = GetField(206005048, null) + GetField(206005049, null);
        // The total is split into its positive part in 206005050 and, through AbsNegValue, its
        // negative side in 206005051. The tax, deficit and use steps below read these two fields.
        SetField(206005050, CTMath.PosValue(field0), null);
        SetField(206005051, CTMath.AbsNegValue(field0), null);

        //Preliminär skatt
        if (field0 != 0)
        {
            // Checkboxes 206005060 and 206005061 choose which of the two fields takes the scaled
            // positive result, and the other is emptied. If neither box is set, both fields keep
            // their previous values.
            if (IsXSet(206005060))
            {
                SetField(206005053, null, null);
                SetField(206005052, CTMath.PosValue(field0 * 0.8333333333333334), null);
            }
            else if (IsXSet(206005061))
            {
                SetField(206005052, null, null);
                SetField(206005053, CTMath.PosValue(field0 * 0.8333333333333334), null);
            }
        }
        else
        {
            SetField(206005052, null, null);
            SetField(206005053, null, null);
        }

        //Skattemässigt underskott
        if (GetField(206005051, null) != 0)
        {
            // The deficit follows the same choice: with 206005060 it is copied unscaled into
            // 206005054, and with 206005061 it is scaled into 206005055.
            if (IsXSet(206005060))
            {
                SetField(206005055, null, null);
                SetField(206005054, GetField(206005051, null), null);
            }
            else if (IsXSet(206005061))
            {
                SetField(206005054, null, null);
                SetField(206005055, GetField(206005051, null) * 0.8333333333333334, null);
            }
        }
        else
        {
            SetField(206005054, null, null);
            SetField(206005055, null, null);
        }

        // Beräkning nyttjande
        if (IsXSet(206005062) && GetField(206005050, null) > 0)
        {
            // Removing the dashes turns a year-month-day value into an eight-digit number that can
            // be compared with the cutoff. An empty field leaves 0, which is below the cutoff.
            // Text that is still not numeric makes Double.Parse throw.
            string datumString = GetXField(206005020, null).Replace("-", "");
            double datum = 0;

            if (datumString.Length != 0)
                datum = Double.Parse(datumString);

            if (datum < 20160621)
            {
                // Before the cutoff, use is capped at 1450000 times the percentage in 206005032.
                // For example, at 40 the cap is 580000, so a result of 700000 gives 580000. From
                // the cutoff on, the whole positive result is used.
                double value = 1450000 * GetField(206005032, null) / 100;
                SetField(206005056, CTMath.MinValue(GetField(206005050, null), value), null);
            }
            else
                SetField(206005056, GetField(206005050, null), null);
        }
        else
        {
            SetField(206005056, null, null);
        }

        //Beräkning överskott
        if (IsXSet(206005060))
        {
            // Surplus is the positive result minus the use amount and 206005057, then scaled; for
            // example, (1000000 - 580000 - 20000) * 0.8333333333333334 is about 333333.
            double field3 = GetField(206005050, null) - (GetField(206005056, null) + GetField(206005057, null));
            field3 *= 0.8333333333333334;
            SetField(206005058, field3, null);
            SetField(206005059, null, null);
        }
        else
        {
            SetField(206005058, null, null);
        }

        if (IsXSet(206005061))
        {
            // If both checkboxes are set, this block runs after the one above and clears
            // 206005058, so only 206005059 keeps the surplus.
            double field3 = GetField(206005050, null) - (GetField(206005056, null) + GetField(206005057, null));
            field3 *= 0.8333333333333334;
            SetField(206005059, field3, null);
            SetField(206005058, null, null);
        }
        else
        {
            SetField(206005059, null, null);
        }
    }

    #endregion
}
