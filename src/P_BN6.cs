/*
 * Totals two fields across every instance of form 590 that is linked to this form 585 instance,
 * then recomputes this form in two parallel field groups, 585000xxx and 585005xxx. It can also
 * push this form's two percentages back into those linked instances. GetValuesFromFN6 writes its
 * totals into one summed field of each group and then calls SumAll, so collecting must come before
 * summing. SumAll builds each group as a sum, a second sum, their difference and a percentage of
 * that difference, then passes totals on to form 185 if that form exists. UpdateFieldsOnFN6 scales
 * fields of each linked instance by the two percentages.
 */
using System.Windows;
using System.Windows.Controls;

using CoreCommonTypes;
using CoreMain;
using CoreWarningManager;
using CoreInfo;
using CommonWinSkattFunctions;
using WinSkattMainClass;

public class P_BN6 : WinSkattFormWorksheet
{
    public P_BN6(long pageNo, long multNo) : base(pageNo, multNo) {}

    //***********************************************************************
    // Hämtar värden från FN6
    //***********************************************************************
    public void GetValuesFromFN6()
    {
        // Both totals start at zero, so with no linked instance the two target fields are set to 0
        // rather than keeping an older value.
        double ar_delAvnA = 0.00;
        double ar_delAvnK = 0.00;
        // The mult number 0 marks the end of the chain, so a form 590 without instances makes no
        // pass.
        for (long multNo1 = GetFirstMultNoInForm(590); multNo1 != 0; multNo1 = GetNextMultNoInForm(590, multNo1))
        {
            // Instances linked to other 585 instances are skipped; only those tied to this
            // instance's mult number add to the totals.
            if (FormModel.IsLinkedTo(590, multNo1, 585, GetMultNo()))
            {
                ar_delAvnA = ar_delAvnA + GetField(590000040, multNo1);
                ar_delAvnK = ar_delAvnK + GetField(590000045, multNo1);
            }
        }
        // Fields 585000021 and 585005021 are among the inputs of each group's first sum, which is
        // why SumAll is called right after them.
        SetField(585000021, ar_delAvnA);
        SetField(585005021, ar_delAvnK);
        SumAll();
    }

    //***********************************************************************
    //
    // This functions sums all variables in the form. Normally used when
    // values are imported from spreadsheets. The summation functions does
    // not do this because of time, but if a manuell change are made
    // SumAll() are fired. Normally all summation are done on field leave.
    //
    // Summings from sub pages should also normally be done here. 
    //
    //***********************************************************************
    public override void SumAll()
    {
        // Field 585000018 comes from 585000017 with the factor 0.5 and is itself one of the summed
        // fields, so it must be set before the sum on the next line.
        ConstMultiply(585000018, 585000017, 0.5);
        SetField(585000024, SumFields(585000005, 585000006, 585000008, 585000010, 585000011, 585000012, 585000013, 585000014, 585000015, 585000018, 585000007, 585000019, 585000020, 585000022, 585000021, 585000009, 585000023));
        SetField(585000041, SumFields(585000025, 585000026, 585000027, 585000028, 585000030, 585000031, 585000032, 585000033, 585000034, 585000040));
        SetField(585000043, GetField(585000024) - GetField(585000041));
        // Field 585000055 is read as a percent: an entry of 25 is passed as the factor 0.25 and
        // applied to the difference just stored in 585000043.
        ConstMultiply(585000056, 585000043, GetField(585000055) / 100);

        // The same steps repeat for the 585005xxx group; the two groups share no fields.
        ConstMultiply(585005018, 585005017, 0.5);
        SetField(585005024, SumFields(585005005, 585005006, 585005008, 585005010, 585005011, 585005012, 585005013, 585005014, 585005015, 585005018, 585005007, 585005019, 585005020, 585005022, 585005021, 585005009, 585005023));
        SetField(585005041, SumFields(585005025, 585005026, 585005027, 585005028, 585005030, 585005031, 585005032, 585005033, 585005034, 585005040));
        SetField(585005043, GetField(585005024) - GetField(585005041));
        ConstMultiply(585005056, 585005043, GetField(585005055) / 100);

        // Totals are passed on to form 185 only when that form exists.
        if (FormExist(185))
        {
            SumLinkedForms(185, 585, false);
        }
    }

    //***********************************************************************
    // Funktion för att uppdatera fält på FN6
    //***********************************************************************
    public void UpdateFieldsOnFN6()
    {
        for (long multNo1 = GetFirstMultNoInForm(590); multNo1 != 0; multNo1 = GetNextMultNoInForm(590, multNo1))
        {
            if (FormModel.IsLinkedTo(590, multNo1, 585, GetMultNo()))
            {
                // The two percentages are copied into each linked instance first, because the
                // scaling lines below read them back from that instance.
                SetField(590000041, GetField(585000055), multNo1);
                SetField(590000046, GetField(585005055), multNo1);

                // Each result field is its base field times the percent over 100, so 2000 in
                // 590000010 with 590000041 at 30 gives 600; bases 590000013 to 590000015 and
                // 590000027 to 590000029 use the second percent 590000046 instead.
                SetField(590000110, GetField(590000010, multNo1) * (GetField(590000041, multNo1) / 100), multNo1);
                SetField(590000111, GetField(590000011, multNo1) * (GetField(590000041, multNo1) / 100), multNo1);
                SetField(590000112, GetField(590000012, multNo1) * (GetField(590000041, multNo1) / 100), multNo1);
                SetField(590000113, GetField(590000013, multNo1) * (GetField(590000046, multNo1) / 100), multNo1);
                SetField(590000114, GetField(590000014, multNo1) * (GetField(590000046, multNo1) / 100), multNo1);
                SetField(590000115, GetField(590000015, multNo1) * (GetField(590000046, multNo1) / 100), multNo1);

                SetField(590000120, GetField(590000020, multNo1) * (GetField(590000041, multNo1) / 100), multNo1);

                SetField(590000122, GetField(590000022, multNo1) * (GetField(590000041, multNo1) / 100), multNo1);
                SetField(590000123, GetField(590000023, multNo1) * (GetField(590000041, multNo1) / 100), multNo1);
                SetField(590000124, GetField(590000024, multNo1) * (GetField(590000041, multNo1) / 100), multNo1);
                SetField(590000125, GetField(590000025, multNo1) * (GetField(590000041, multNo1) / 100), multNo1);
                SetField(590000126, GetField(590000026, multNo1) * (GetField(590000041, multNo1) / 100), multNo1);
                SetField(590000127, GetField(590000027, multNo1) * (GetField(590000046, multNo1) / 100), multNo1);
                SetField(590000128, GetField(590000028, multNo1) * (GetField(590000046, multNo1) / 100), multNo1);
                SetField(590000129, GetField(590000029, multNo1) * (GetField(590000046, multNo1) / 100), multNo1);

                // This runs after each linked instance is updated, so it repeats once per linked
                // instance.
                SumLinkedForms(585, 590, true);
            }
        }
    }
}
