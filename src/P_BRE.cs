/*
 * Recalculates form 185 (this page) from the linked instances of forms 585, 590, 730 and 187 and
 * from its own inputs. SumAll runs UpdatePage1 and then UpdatePage2, and UpdatePage2 ends by
 * calling UpdatePage1 again, so page 1 is computed twice and the second pass sees what page 2
 * wrote into 185000005 and 185000062. UpdatePage1 starts with GetValuesFromBN6 and
 * GetValuesFromBPF; while a source form supplies values, these overwrite and lock fields, and
 * otherwise they only unlock them. GetValuesFromFN6 does the same for the page-2 block. Links are
 * found by walking instance numbers until GetNextMultNoInForm returns 0, and fatherRYearLength,
 * set while the constructor looks for a linked 187, scales the two automatic amounts.
 */
using CoreCommonTypes;
using CommonWinSkattFunctions;
using CoreFormModel;
using System;
using System.Windows.Controls;

public class P_BRE : WinSkattFormWorksheet
{
    

    /// <summary>
    /// Runs the link checks once, when the page object is built. fatherRYearLength is first set to
    /// 1.0, and IsConnectedToFather may then replace it and write the period text into 185000101.
    /// Because &amp;&amp; short-circuits, IsNEConnectedToBPF is evaluated only when a linked form
    /// 187 instance was found.
    /// </summary>
    public P_BRE(long pageNo, long multNo)
        : base(pageNo, multNo)
    {

        // Must come before IsConnectedToFather, which overwrites it only when a linked 187
        // instance exists. Without it, an unlinked page would keep the default 0 and scale the
        // automatic amounts in UpdatePage1 to 0.
        fatherRYearLength = 1.0;

        if (IsConnectedToFather() && IsNEConnectedToBPF() )
        {
            // 185000067 is also the field GetValuesFromBPF fills from form 730. So when a linked
            // 187 is itself linked from a 730 and 185000092 is unset, the control starts out
            // disabled.
            if ( !IsXSet(185000092))
                EnableControl(185000067, false);
        }

    
    }

    /// <summary>
    /// Multiplier for CONTROL_N0050 and CONTROL_N0051 in UpdatePage1. It is written only by
    /// IsConnectedToFather, so a 187 link made after construction changes it only if that method
    /// runs again.
    /// </summary>
    private double fatherRYearLength;

    /// <summary>
    /// Factor UpdatePage1 passes to ConstMultiply with 185000030 and 185000903 whenever 185000903
    /// is nonzero. As a public mutable field, any holder of the instance can change it before the
    /// next recalculation.
    /// </summary>
    public double procentAvExpansionsfonden = 0.78;

    // Form 185, page 1, as P_BRE_1's: the links to 187 and the two amounts P_BRE keeps automatic (185000050/051).
    public const long CONTROL_N0050 = 185000050;
    public const long CONTROL_N0051 = 185000051;
    public const long CONTROL_N0910 = 185000910;
    public const long CONTROL_N0911 = 185000911;
    public const long CONTROL_N0912 = 185000912;
    public const long CONTROL_N0913 = 185000913;

    
    /// <summary>
    /// One SumAll recalculates page 1 twice, because UpdatePage2 calls UpdatePage1 at its end. Only
    /// the second pass sees the 185000005 and 185000062 values that page 2 has just written.
    /// </summary>
    public override void SumAll()
    {
        UpdatePage1();
        UpdatePage2();
    }

    /// <summary>
    /// Returns true when any form 590 instance is linked to form 185 instance 1, whichever 185
    /// instance this page is. The loop keeps scanning after a hit, and with no 590 instances the
    /// result is false.
    /// </summary>
    public bool FN6isConnectedToBRE()
    {
        bool result = false;

        for ( long i = GetFirstMultNoInForm(590); i != 0; i = GetNextMultNoInForm(590, i) )
        {
            if (FormModel.IsLinkedTo(590, i, 185, 1))
                result = true;
        }

        return result;
    }
    /// <summary>
    /// Same test as FN6isConnectedToBRE, applied to form 585: true when any 585 instance links to
    /// 185 instance 1.
    /// </summary>
    public bool BN6isConnectedToBRE()
    {
        bool result = false;

        for (long i = GetFirstMultNoInForm(585); i != 0; i = GetNextMultNoInForm(585, i))
        {
            if (FormModel.IsLinkedTo(585, i, 185, 1))
                result = true;
        }

        return result;
    }

    /// <summary>
    /// Tests every pair of 590 and 585 instances and returns true if any 590 links to any 585,
    /// whether or not either is linked to this page. With three 585 and four 590 instances, that is
    /// twelve IsLinkedTo calls. It rescans on each call, up to four times in GetValuesFromBN6
    /// alone.
    /// </summary>
    public bool FN6ConnectedToBN6()
    {
        bool result = false;
        long multNoFormBN6 = 0;
        long multNoFormFN6 = 0;
        

        multNoFormBN6 = GetFirstMultNoInForm(585);
        while (multNoFormBN6 != 0)
        {
            multNoFormFN6 = GetFirstMultNoInForm(590);
            while (multNoFormFN6 != 0)
            {
                if (FormModel.IsLinkedTo(590, multNoFormFN6, 585, multNoFormBN6))
                    result = true;
                multNoFormFN6 = GetNextMultNoInForm(590, multNoFormFN6);
            }
            multNoFormBN6 = GetNextMultNoInForm(585, multNoFormBN6);
        }
        return result;
    }


    /// <summary>
    /// Adds up 730000015 and 730000035 over each form 730 instance whose 730000921 box is set. For
    /// example, two marked instances with 730000015 of 1000 and 500 give 1500; unmarked instances
    /// add nothing.
    /// </summary>
    public void GetValuesFromBPF()
    {
        long multNo = GetFirstMultNoInForm(730);
        double ZeroEK = 0;
        double ZeroBokatMer = 0;
        bool foundForm = false;

        while (multNo != 0)
        {
            if (IsXSet(730000921, multNo))
            {
                foundForm = true;
                ZeroEK = ZeroEK + GetField(730000015, multNo);
                ZeroBokatMer = ZeroBokatMer + GetField(730000035, multNo);
            }
            multNo = GetNextMultNoInForm(730, multNo);
        }

        // The totals are written and the two fields locked only when a marked instance exists and
        // IsFarProcess is false. Otherwise both fields are unlocked and keep whatever they already
        // hold, so nothing copied earlier is cleared.
        if (foundForm && !IsFarProcess)
        {
            SetReadOnlyOnControls(true, true, 185000010, 185000067);
            SetField(185000010, ZeroEK);
            SetField(185000067, ZeroBokatMer);
        }
        else
            SetReadOnlyOnControls(false, false, 185000010, 185000067);
    }

    /// <summary>
    /// The main branch runs when any form 585 instance links to 185 instance 1. The other branch
    /// only unlocks the fields and resets nothing. In the main branch the fields are zeroed and
    /// locked first, and then refilled with freshly summed totals.
    /// </summary>
    public void GetValuesFromBN6()
    {
        if (BN6isConnectedToBRE())
        {
            SetZeroField(185000004, 185000006, 185000007, 185000008, 185000009, 185000013, 185000035, 185000061, 185000063, 185000064, 185000065, 185000066, 185000069);
            // 185000062 and 185000005 are touched only when some 590 instance is linked to a 585
            // instance, and 185000062 only while 185000092 is unset. In every other case they keep
            // the value that page 2 or the user gave them.
            if (!IsXSet(185000092) && FN6ConnectedToBN6())
                SetField(185000062, 0);
            SetReadOnlyOnControls(true, true, 185000004, 185000006, 185000007, 185000008, 185000009, 185000013, 185000035, 185000061, 185000063, 185000064, 185000065, 185000066, 185000069);
            SetField(185000035, 100);
            if(FN6ConnectedToBN6())
                SetField(185000005, 0);


            long multNoFormBN6;
            double LockatAvskrAnl = 0;
            double LockatAvskrMtrl = 0;
            double LockatAvsattningKarens = 0;
            double LockatInfKarens = 0;
            double LockatAvskrOvrigt = 0;
            double LockatAvskrInv = 0;
            double LockatManTant = 0;
            double LockatArgMerv = 0;
            double LockatArgMinv = 0;
            double LockatAger68Ekirf = 0;
            double LockatAger68Ecevarde = 0;
            double LockatSarskAvdrag = 0;
            double LockatOvrSarskAvd = 0;
            double LockatForlustavdrag = 0;
            double LockatAvskrSarsk = 0;
            double Lockath95 = 0;

            double lockatAndelEgenBRE = 0;
            double underlagAndelEgenBRE = 0;


            multNoFormBN6 = GetFirstMultNoInForm(585);
            while (multNoFormBN6 != 0)
            {
                // Unlike BN6isConnectedToBRE, which tests links to 185 instance 1, this loop
                // collects only the 585 instances linked to this page's own instance number.
                if (FormModel.IsLinkedTo(585, multNoFormBN6, 185, GetMultNo()))
                {
                    // Both shares are percentages divided by 100. For example, a 585000055 of 50
                    // turns a 585000017 of 20000 into 10000 added to LockatAvskrAnl. The first
                    // eight totals use this share and the last eight use the 585005055 share;
                    // where SumFieldsMultNo is used, the share multiplies the sum.
                    lockatAndelEgenBRE = GetField(585000055, multNoFormBN6) / 100;
                    underlagAndelEgenBRE = GetField(585005055, multNoFormBN6) / 100;

                    #region lockat belopp

                    LockatAvskrAnl = LockatAvskrAnl + GetField(585000017, multNoFormBN6) * lockatAndelEgenBRE;
                    LockatAvskrMtrl =LockatAvskrMtrl + GetField(585000008, multNoFormBN6) * lockatAndelEgenBRE;
                    LockatAvsattningKarens = LockatAvsattningKarens + GetField(585000021, multNoFormBN6) * lockatAndelEgenBRE;
                    LockatInfKarens = LockatInfKarens +  GetField(585000009, multNoFormBN6) * lockatAndelEgenBRE;
                    LockatAvskrOvrigt = LockatAvskrOvrigt + SumFieldsMultNo(multNoFormBN6, 585000005, 585000006, 585000007, 585000010, 585000011, 585000012, 585000013, 585000014, 585000015, 585000019, 585000020, 585000022, 585000023) * lockatAndelEgenBRE;
                    LockatAvskrInv = LockatAvskrInv + SumFieldsMultNo(multNoFormBN6, 585000025, 585000026, 585000027, 585000028, 585000030, 585000031, 585000032) * lockatAndelEgenBRE;
                    LockatManTant = LockatManTant + GetField(585000034, multNoFormBN6) * lockatAndelEgenBRE;
                    LockatArgMerv = LockatArgMerv + SumFieldsMultNo(multNoFormBN6, 585000033, 585000040) * lockatAndelEgenBRE;
                    LockatArgMinv = LockatArgMinv + GetField(585005017, multNoFormBN6) * underlagAndelEgenBRE;
                    LockatAger68Ekirf =LockatAger68Ekirf +  GetField(585005008, multNoFormBN6) * underlagAndelEgenBRE;
                    LockatAger68Ecevarde = LockatAger68Ecevarde + GetField(585005021, multNoFormBN6) * underlagAndelEgenBRE;
                    LockatSarskAvdrag = LockatSarskAvdrag + GetField(585005009, multNoFormBN6) * underlagAndelEgenBRE;
                    LockatOvrSarskAvd = LockatOvrSarskAvd + SumFieldsMultNo(multNoFormBN6, 585005005, 585005006, 585005007, 585005010, 585005011, 585005012, 585005013, 585005014, 585005015, 585005019, 585005020, 585005022, 585005023) * underlagAndelEgenBRE;
                    LockatForlustavdrag = LockatForlustavdrag + SumFieldsMultNo(multNoFormBN6, 585005025, 585005026, 585005027, 585005028, 585005030, 585005031, 585005032) * underlagAndelEgenBRE;
                    LockatAvskrSarsk = LockatAvskrSarsk + GetField(585005034, multNoFormBN6) * underlagAndelEgenBRE;
                    Lockath95 = Lockath95 + SumFieldsMultNo(multNoFormBN6, 585005033, 585005040) * underlagAndelEgenBRE;

                    #endregion

                }
                multNoFormBN6 = GetNextMultNoInForm(585, multNoFormBN6);
            }

            #region lockat belopp
            // A nonzero total locks 185000003 and 185000901 and fills 185000901, and ConstMultiply
            // then works on the pair with factor 0.5. A zero total unlocks both and writes
            // neither, so any earlier contents remain.
            if (LockatAvskrAnl != 0)
            {
                SetReadOnlyOnControls(true, true, 185000003, 185000901);
                SetField(185000901, LockatAvskrAnl);
                ConstMultiply(185000003, 185000901, 0.5);
            }
            else
                SetReadOnlyOnControls(false, false, 185000003, 185000901);

            // These fields were zeroed and locked above. If 585 instances link to 185 instance 1
            // but none to this page, they end up as 0 while still locked.
            SetField(185000004, LockatAvskrMtrl);
            if (FN6ConnectedToBN6())
                SetField(185000005, LockatAvsattningKarens);
            SetField(185000006, LockatInfKarens);
            SetField(185000007, LockatAvskrOvrigt);
            SetField(185000008, LockatAvskrInv);
            SetField(185000009, LockatManTant);
            SetField(185000013, LockatArgMerv);
            #endregion

            #region LOCKAT BELOPP

            if (LockatArgMinv != 0)
            {
                SetReadOnlyOnControls(true, true, 185000060, 185000902);
                SetField(185000902, LockatArgMinv);
               

                ConstMultiply(185000060, 185000902, 0.5);
            }
            else
                SetReadOnlyOnControls(false, false, 185000060, 185000902);

            SetField(185000061, LockatAger68Ekirf);
            // Repeats the condition used when zeroing at the top, so when it fails, 185000062
            // keeps its earlier value.
            if (!IsXSet(185000092) && FN6ConnectedToBN6())
                SetField(185000062, LockatAger68Ecevarde);
            SetField(185000063, LockatSarskAvdrag);
            SetField(185000064, LockatOvrSarskAvd);
            SetField(185000065, LockatForlustavdrag);
            SetField(185000066, LockatAvskrSarsk);
            SetField(185000069, Lockath95);
            #endregion
        }
        else
            SetReadOnlyOnControls(false, false, 185000901, 185000902, 185000003, 185000004, 185000006, 185000007, 185000008, 185000009, 185000013, 185000035, 185000060, 185000061, 185000063, 185000064, 185000065, 185000066, 185000069);
    }

    /// <summary>
    /// Fills the page-2 block from form 590. It zeroes and locks the block, adds each relevant 590
    /// instance into either the Underlag or the Lockat totals, writes those totals and sets the
    /// four type checkboxes. A final step, run even when nothing is linked, copies checkbox states
    /// from the first 590 instance.
    /// </summary>
    public void GetValuesFromFN6()
    {
        long multNoFormFN6 = 0;
        long multNoFormBN6 = 0;

        bool FN6_01 = false;
        bool FN6_02 = false;
        bool FN6_03 = false;
        bool FN6_04 = false;
        bool FN6_05 = false;
        bool FN6_06 = false;

        double UnderlagMark = 0;
        double UnderlagByggn = 0;
        double UnderlagInv = 0;
        double UnderlagMask = 0;
        double UnderlagUtrust = 0;
        double UnderlagForlMask = 0;
        double UnderlagForlUtrust = 0;
        double LockatAvskrAnl = 0;
        double LockatAvskrMtrl = 0;
        double LockatAvsattningKarens = 0;
        double LockatInfKarens = 0;
        double LockatAvskrOvrigt = 0;
        double LockatAvskrInv = 0;
        double LockatManTant = 0;
        double LockatArgMerv = 0;
        double LockatArgMinv = 0;
        double LockatAger68Ekirf = 0;
        multNoFormFN6 = GetFirstMultNoInForm(590);

        // FN6_06 records whether an instance numbered one above the first 590 instance exists.
        // When it does, the checkbox copy at the end of this method is skipped.
        if (FormExist(590, multNoFormFN6 + 1))
            FN6_06 = true;
        
        // 185000001 is editable only while some 590 instance links directly to 185 instance 1, and
        // is locked otherwise.
        if (FN6isConnectedToBRE())
            SetReadOnlyOnControls(false, false, 185000001);
        else
            SetReadOnlyOnControls(true, true, 185000001);

        // Runs when a 590 links straight to 185 instance 1, or when some 590–585 link exists and a
        // 585 links to 185 instance 1. Otherwise the method only unlocks a shorter list of fields
        // and resets none; 185005012, 185005015 and 185005029, among others, keep their lock
        // state.
        if (FN6isConnectedToBRE() || (FN6ConnectedToBN6() && BN6isConnectedToBRE()))
        {
            SetZeroField(185005001, 185005002, 185005003, 185005004, 185005010, 185005011, 185005012, 185005013, 185005014, 185005016, 185005015, 185005020, 185005022, 185005023, 185005024, 185005025, 185005026, 185005027, 185005028, 185005032, 185005029);
            SetReadOnlyOnControls(true, true, 185005001, 185005002, 185005003, 185005004, 185005010, 185005011, 185005012, 185005013, 185005014, 185005016, 185005015, 185005020, 185005022, 185005023, 185005024, 185005025, 185005026, 185005027, 185005028, 185005032, 185005029);

            multNoFormFN6 = GetFirstMultNoInForm(590);
            while (multNoFormFN6 != 0)
            {

                if (FormModel.IsLinkedTo(590, multNoFormFN6, 185, 1))
                {
                    #region Underlag
                    // Each instance adds to one side only. Without the 590000035 box, 590000015 is
                    // compared with 590000029: 300000 against 250000 adds the seven Underlag
                    // amounts, while equal or smaller values add the ten Lockat amounts. With the
                    // box set, 590000012 and 590000026 decide, and only three Underlag or six
                    // Lockat amounts are taken.
                    if (!IsXSet(590000035, multNoFormFN6))
                    {
                        if (GetField(590000015, multNoFormFN6) > GetField(590000029, multNoFormFN6))
                        {
                            UnderlagMark = UnderlagMark + GetField(590000110, multNoFormFN6);
                            UnderlagByggn = UnderlagByggn + GetField(590000111, multNoFormFN6);
                            UnderlagInv = UnderlagInv + GetField(590000112, multNoFormFN6);
                            UnderlagMask = UnderlagMask + GetField(590000113, multNoFormFN6);
                            UnderlagUtrust = UnderlagUtrust + GetField(590000114, multNoFormFN6);
                            UnderlagForlMask = UnderlagForlMask + GetField(590000116, multNoFormFN6);
                            UnderlagForlUtrust = UnderlagForlUtrust + GetField(590000115, multNoFormFN6);


                        }

                        else
                        {
                            LockatAvskrAnl = LockatAvskrAnl + GetField(590000120, multNoFormFN6);
                            LockatAvskrMtrl = LockatAvskrMtrl + GetField(590000122, multNoFormFN6);
                            LockatAvsattningKarens = LockatAvsattningKarens + GetField(590000123, multNoFormFN6);
                            LockatInfKarens = LockatInfKarens + GetField(590000124, multNoFormFN6);
                            LockatAvskrOvrigt = LockatAvskrOvrigt + GetField(590000125, multNoFormFN6);
                            LockatAvskrInv = LockatAvskrInv + GetField(590000126, multNoFormFN6);
                            LockatManTant = LockatManTant + GetField(590000127, multNoFormFN6);
                            LockatArgMerv = LockatArgMerv + GetField(590000128, multNoFormFN6);
                            LockatAger68Ekirf = LockatAger68Ekirf + GetField(590000132, multNoFormFN6);
                            LockatArgMinv = LockatArgMinv + GetField(590000129, multNoFormFN6);
                        }

                    }

                    else
                    {
                        if (GetField(590000012, multNoFormFN6) > GetField(590000026, multNoFormFN6))
                        {
                            UnderlagMark = UnderlagMark + GetField(590000110, multNoFormFN6);
                            UnderlagByggn = UnderlagByggn + GetField(590000111, multNoFormFN6);
                            UnderlagInv = UnderlagInv + GetField(590000112, multNoFormFN6);

                        }

                        else
                        {
                            LockatAvskrAnl = LockatAvskrAnl + GetField(590000120, multNoFormFN6);
                            LockatAvskrMtrl = LockatAvskrMtrl + GetField(590000122, multNoFormFN6);
                            LockatAvsattningKarens = LockatAvsattningKarens + GetField(590000123, multNoFormFN6);
                            LockatInfKarens = LockatInfKarens + GetField(590000124, multNoFormFN6);
                            LockatAvskrOvrigt = LockatAvskrOvrigt + GetField(590000125, multNoFormFN6);
                            LockatAvskrInv = LockatAvskrInv + GetField(590000126, multNoFormFN6);
                        }
                    }
                    #endregion
                    

                }
                multNoFormFN6 = GetNextMultNoInForm(590, multNoFormFN6);
            }
            #region N6

            // Second pass, using the same split, over every 590 instance linked to a 585 instance.
            // It does not test the 585 against this page. A 590 linked to two 585 instances adds
            // once per link, and one also linked straight to 185 instance 1 adds in both passes.
            multNoFormBN6 = GetFirstMultNoInForm(585);
            while (multNoFormBN6 != 0)
            {
                multNoFormFN6 = GetFirstMultNoInForm(590);
                while (multNoFormFN6 != 0)
                {
                    if (FormModel.IsLinkedTo(590, multNoFormFN6, 585, multNoFormBN6))
                    {

                        #region Underlag

                        if (!IsXSet(590000035, multNoFormFN6))
                        {
                            if (GetField(590000015, multNoFormFN6) > GetField(590000029, multNoFormFN6))
                            {
                                UnderlagMark = UnderlagMark + GetField(590000110, multNoFormFN6);
                                UnderlagByggn = UnderlagByggn + GetField(590000111, multNoFormFN6);
                                UnderlagInv = UnderlagInv + GetField(590000112, multNoFormFN6);
                                UnderlagMask = UnderlagMask + GetField(590000113, multNoFormFN6);
                                UnderlagUtrust = UnderlagUtrust + GetField(590000114, multNoFormFN6);
                                UnderlagForlMask = UnderlagForlMask + GetField(590000116, multNoFormFN6);
                                UnderlagForlUtrust = UnderlagForlUtrust + GetField(590000115, multNoFormFN6);


                            }

                            else
                            {
                                LockatAvskrAnl = LockatAvskrAnl + GetField(590000120, multNoFormFN6);
                                LockatAvskrMtrl = LockatAvskrMtrl + GetField(590000122, multNoFormFN6);
                                LockatAvsattningKarens = LockatAvsattningKarens + GetField(590000123, multNoFormFN6);
                                LockatInfKarens = LockatInfKarens + GetField(590000124, multNoFormFN6);
                                LockatAvskrOvrigt = LockatAvskrOvrigt + GetField(590000125, multNoFormFN6);
                                LockatAvskrInv = LockatAvskrInv + GetField(590000126, multNoFormFN6);
                                LockatManTant = LockatManTant + GetField(590000127, multNoFormFN6);
                                LockatArgMerv = LockatArgMerv + GetField(590000128, multNoFormFN6);
                                LockatAger68Ekirf = LockatAger68Ekirf + GetField(590000132, multNoFormFN6);
                                LockatArgMinv = LockatArgMinv + GetField(590000129, multNoFormFN6);
                            }

                        }

                        else
                        {
                            if (GetField(590000012, multNoFormFN6) > GetField(590000026, multNoFormFN6))
                            {
                                UnderlagMark = UnderlagMark + GetField(590000110, multNoFormFN6);
                                UnderlagByggn = UnderlagByggn + GetField(590000111, multNoFormFN6);
                                UnderlagInv = UnderlagInv + GetField(590000112, multNoFormFN6);

                            }

                            else
                            {
                                LockatAvskrAnl = LockatAvskrAnl + GetField(590000120, multNoFormFN6);
                                LockatAvskrMtrl = LockatAvskrMtrl + GetField(590000122, multNoFormFN6);
                                LockatAvsattningKarens = LockatAvsattningKarens + GetField(590000123, multNoFormFN6);
                                LockatInfKarens = LockatInfKarens + GetField(590000124, multNoFormFN6);
                                LockatAvskrOvrigt = LockatAvskrOvrigt + GetField(590000125, multNoFormFN6);
                                LockatAvskrInv = LockatAvskrInv + GetField(590000126, multNoFormFN6);



                            }
                        }
                        #endregion
                                               


                    }
                    multNoFormFN6 = GetNextMultNoInForm(590, multNoFormFN6);
                }
                multNoFormBN6 = GetNextMultNoInForm(585, multNoFormBN6);
            }

            #endregion
            #region underlagBelopp
            // Written unconditionally, so a total with no contributing instance becomes 0.
            // UpdatePage2 always recomputes 185005012 and 185005026 from other page-2 fields,
            // replacing the values written here for those two.
            SetField(185005010, UnderlagMark);
            SetField(185005011, UnderlagByggn);
            SetField(185005012, UnderlagInv);
            SetField(185005013, UnderlagMask);
            SetField(185005014, UnderlagUtrust);
            SetField(185005016, UnderlagForlMask);
            SetField(185005015, UnderlagForlUtrust);
            SetField(185005020, LockatAvskrAnl);
            SetField(185005022, LockatAvskrMtrl);
            SetField(185005023, LockatAvsattningKarens);
            SetField(185005024, LockatInfKarens);
            SetField(185005025, LockatAvskrOvrigt);
            SetField(185005026, LockatAvskrInv);
            SetField(185005027, LockatManTant);
            SetField(185005028, LockatArgMerv);
            SetField(185005032, LockatAger68Ekirf);
            SetField(185005029, LockatArgMinv);
            #endregion

            // The type flags are gathered from every 590 instance, linked or not.
            multNoFormFN6 = GetFirstMultNoInForm(590);
            while (multNoFormFN6 != 0)
            {
                if (IsXSet(590000005, multNoFormFN6))
                    FN6_01 = true;
                if (IsXSet(590000006, multNoFormFN6))
                    FN6_02 = true;
                if (IsXSet(590000007, multNoFormFN6))
                    FN6_03 = true;
                if (IsXSet(590000008, multNoFormFN6))
                    FN6_04 = true;
                multNoFormFN6 = GetNextMultNoInForm(590, multNoFormFN6);
            
            }

            // A checkbox is ticked only when exactly one of the four flags is set across all
            // instances. With none or several, all four stay cleared, because SetZeroField reset
            // them above. For example, one instance with 590000006 and another with 590000007
            // leave all four unticked.
            if (FN6_01 && !FN6_02 && !FN6_03 && !FN6_04)
            {
                CheckBoxSetStatus(185005001, true);
                FN6_05 = true;
            }
            if (!FN6_01 && FN6_02 && !FN6_03 && !FN6_04)
            {
                CheckBoxSetStatus(185005002, true);
                FN6_05 = true;
            }
            if (!FN6_01 && !FN6_02 && FN6_03 && !FN6_04)
            {
                CheckBoxSetStatus(185005003, true);
                FN6_05 = true;
            }
            if (!FN6_01 && !FN6_02 && !FN6_03 && FN6_04)
            {
                CheckBoxSetStatus(185005004, true);
                FN6_05 = true;
            }

            // 185005021 comes from the first 590 instance even if that instance is not linked
            // here, and is 0 whenever no single type was found.
            if (FN6_05)
                SetField(185005021, GetField(590000021, GetFirstMultNoInForm(590)));
            else
                SetField(185005021, 0);


        }
        else
            SetReadOnlyOnControls(false, false, 185005001, 185005002, 185005003, 185005004, 185005010, 185005011, 185005013, 185005014, 185005020, 185005023, 185005024, 185005025, 185005027, 185005028);

        // Aktivera gråaknappar

        multNoFormFN6 = GetFirstMultNoInForm(590);
        // Only the first 590 instance is examined here, and only when FN6_06 is false. For each
        // 585 it is linked to, its four type boxes and its 590000035 box are copied one-to-one
        // onto 185005001–185005004 and 185005035, overriding the exactly-one result above.
        if (multNoFormFN6 != 0)
        {

            if (!FN6_06)
            {
                multNoFormBN6 = GetFirstMultNoInForm(585);

                while (multNoFormBN6 != 0)
                {

                    if (FormModel.IsLinkedTo(590, multNoFormFN6, 585, multNoFormBN6))
                    {

                        if (IsXSet(590000005, multNoFormFN6))
                            CheckBoxSetStatus(185005001, true);
                        else
                            CheckBoxSetStatus(185005001, false);
                        if (IsXSet(590000006, multNoFormFN6))
                            CheckBoxSetStatus(185005002, true);
                        else
                            CheckBoxSetStatus(185005002, false);
                        if (IsXSet(590000007, multNoFormFN6))
                            CheckBoxSetStatus(185005003, true);
                        else
                            CheckBoxSetStatus(185005003, false);
                        if (IsXSet(590000008, multNoFormFN6))
                            CheckBoxSetStatus(185005004, true);
                        else
                            CheckBoxSetStatus(185005004, false);
						// A set 590000035 also zeroes 185005015 and 185005029, as UpdatePage2 does
						// when its own 185005035 box is set.
						if (IsXSet(590000035, multNoFormFN6))
						{
							CheckBoxSetStatus(185005035, true);
							SetField(185005015, 0d);
							SetField(185005029, 0d);
						}
						else
							CheckBoxSetStatus(185005035, false);
						

					}
                    multNoFormBN6 = GetNextMultNoInForm(585, multNoFormBN6);
                }
            }
        }
    }

    /// <summary>
    /// Looks only at the first form 187 instance. It is true when any 730 instance links to that
    /// instance, and false when there is no 187 instance or no such link. The 187 lookup is
    /// repeated for each 730 instance.
    /// </summary>
    public bool IsNEConnectedToBPF()
    {
        for (long multiNo = GetFirstMultNoInForm(730); multiNo != 0; multiNo = GetNextMultNoInForm(730, multiNo))
        {
            long FormNEMultiNo = GetFirstMultNoInForm(187);
            if (FormNEMultiNo != 0)
            {
                if (FormModel.IsLinkedTo(730, multiNo, 187, FormNEMultiNo))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stops at the first 187 instance linked to this page, writing 185000101 and fatherRYearLength
    /// as side effects. When no link exists it returns false and touches neither.
    /// </summary>
    public bool IsConnectedToFather()
    {
        long multNoInNE = GetFirstMultNoInForm(187);
        string tempRYear = string.Empty;

        while (multNoInNE != 0)
        {


            if (FormModel.IsLinkedTo(185, GetMultNo(), 187, multNoInNE))
            {
                // Hyphens are stripped from each part before the parts are joined with one hyphen.
                // For example, parts "1-2" and "3-4" become "12-34", so the stored text has
                // exactly one hyphen.
                tempRYear = GetXField(187000012, multNoInNE).Replace("-", "") + "-" + GetXField(187000013, multNoInNE).Replace("-", "");
                fatherRYearLength = RYearLengthExactBRE(187000012, 187000013, multNoInNE);
                SetField(185000101, tempRYear);
                return true;
            }
            multNoInNE = GetNextMultNoInForm(187, multNoInNE);
        }
        return false;
    }

    /// <summary>
    /// A multNo of 0 means the current instance. When the fields hold nothing, the result is 1.0,
    /// the same neutral multiplier the constructor starts from.
    /// </summary>
    private double RYearLengthExactBRE(long firstControlNo, long lastControlNo, long multNo)
    {
        if (multNo == 0) multNo = GetMultNo();

        // The two field texts are joined with a hyphen so that the string overload can split them
        // again with Date.SplitDates.
        if (IsAnythingInFields(multNo, firstControlNo, lastControlNo))
            return GetAccountYearLengthBRE(GetXField(firstControlNo, multNo) + "-" + GetXField(lastControlNo, multNo));
        else
            return 1.0;
    }

    private static double GetAccountYearLengthBRE(string year)
    {
        string year1 = "";
        string year2 = "";

        Date.SplitDates(year, ref year1, ref year2);

        return GetAccountYearLengthBRE(year1, year2);
    }

    /// <summary>
    /// Converts both dates with Date.XDate2dDate and maps the inclusive day count onto a year
    /// fraction. 181–184 days give 0.5, 361–369 give 1, more than 540 give 1.5, and anything else
    /// gives days / 365. The bounds are strict, so 185 days give about 0.507, 370 about 1.014 and
    /// 273 about 0.748.
    /// </summary>
    private static double GetAccountYearLengthBRE(string date1, string date2)
    {
        double days = GetNoOfDaysBetweenTwoDatesBRE(Date.XDate2dDate(date1), Date.XDate2dDate(date2));

        if (days > 180 && days < 185)
            return 0.5;
        if (days > 360 && days < 370)
            return 1;
        if (days > 540)
            return 1.5;
        return days / 365;
    }

    /// <summary>
    /// Counts both ends, so equal values give 1 and values one apart give 2.
    /// </summary>
    private static double GetNoOfDaysBetweenTwoDatesBRE(double firstDate, double lastDate)
    {
        return lastDate - firstDate + 1.0;
    }

    /// <summary>
    /// GetValuesFromBN6 and GetValuesFromBPF run before any sum, because the sums below read the
    /// fields they fill. The linked 187 instances are totalled through SumLinkedForms only after
    /// every page-1 field has been written.
    /// </summary>
    public void UpdatePage1()
    {

        GetValuesFromBN6();

        GetValuesFromBPF();

        double tempValue = 0;
        long multNoInBRE = GetFirstMultNoInForm(185);
        long multNoInNE = 0;
        // This block uses the first 185 instance and its link to 187 instance 1, while the loops
        // below use this page's instance number. The 187 fields are read with GetField without an
        // instance number.
        if (FormModel.IsLinkedTo(185, multNoInBRE, 187, 1))
        {
            SetField(185000055, GetField(187005040), multNoInBRE);
            // Here 185000056 uses the 185000053 left from the previous run. It is computed again
            // further down, once 185000053 has been updated.
            SetField(185000056, CTMath.PosValue(GetField(185000053, multNoInBRE) - GetField(185000055, multNoInBRE)), multNoInBRE);
            if (!IsXSet(185000092, multNoInBRE))
            {
                SetField(185000086, GetField(187005060), multNoInBRE);
                SetField(185000087, GetField(187005061), multNoInBRE);
            }
        }
        tempValue = 0;

        #region Beräkna AMAT-underlag

        double sumAmat = 0;
        // Adds 187005032 from each 187 instance linked to this page into 185000014, which enters
        // the page-1 sum. With no link, 185000014 becomes 0.
        multNoInNE = GetFirstMultNoInForm(187);
        while (multNoInNE != 0)
        {

            if (FormModel.IsLinkedTo(185, GetMultNo(), 187, multNoInNE))
            {
                sumAmat = sumAmat + GetField(187005032, multNoInNE);
            }

            multNoInNE = GetNextMultNoInForm(187, multNoInNE);
        }

        SetField(185000014, sumAmat);

        #endregion

        // The signed result is split into two non-negative fields. For example, additions of
        // 120000 against deductions of 150000 give -30000, so 185000016 gets 0 and 185000034 gets
        // 30000.
        tempValue = SumFields(185000003, 185000004, 185000005, 185000006, 185000007, 185000014, 185000031, 185000032, 185000033) -
                    SumFields(185000008, 185000009, 185000010, 185000013, 185000015, 185000030);

        SetField(185000016, CTMath.PosValue(tempValue));
        SetField(185000034, CTMath.AbsNegValue(tempValue));

        tempValue = (SumFields(185000003, 185000004, 185000005, 185000006, 185000007) - SumFields(185000008, 185000009, 185000013)) * GetField(185000035) / 100 +
                    SumFields(185000014, 185000031, 185000032, 185000033) - SumFields(185000010, 185000015, 185000030);


        // With no form 196 instance, CONTROL_N0050 and CONTROL_N0051 are locked; with one, they
        // become editable.
        if (GetFirstMultNoInForm(196) == 0)
        {
            SetReadOnlyOnControls(true, true, CONTROL_N0050, CONTROL_N0051);
        }
        else
        {
            SetReadOnlyOnControls(false, false, CONTROL_N0050, CONTROL_N0051);
        }



        // ResultGr rebuilds the signed result from the two split fields, so 0 and 30000 give
        // -30000.
        double ResultGr=GetField(185000016) - GetField(185000034);

        // The amount is recomputed unless the user changed it and NegativeField reports false. The
        // changed flag is then cleared, so the next run recomputes it as well.
        if (!IsUserChangedField(CONTROL_N0050) || NegativeField(CONTROL_N0050, 0))
        {
            
            SetField(CONTROL_N0050, 0d);

            // The test uses the absolute result and is strict, so a result of exactly 50000 or
            // -50000 leaves the amount at 0.
            if (CTMath.AbsValue(ResultGr) > 50000)
            {

                
                // Only the positive part of the scaled result is used, so a negative result gives
                // 0. A result of 100000 with fatherRYearLength 0.5 gives 50000 × 0.0627 = 3135.
                SetField(CONTROL_N0050, CTMath.PosValue(ResultGr * fatherRYearLength) * 0.06269999999999999);

            }
            SetUserChangedField(CONTROL_N0050, false);
        }
        // Follows the CONTROL_N0050 rules, but only the negative side counts, with factor 0.015. A
        // result of -80000 at year length 1 gives 1200; a positive result gives 0.
        if (!IsUserChangedField(CONTROL_N0051) || NegativeField(CONTROL_N0051, 0))
        {

            SetField(CONTROL_N0051, 0d);

            double AGFkoll = 0.0127;

            AGFkoll = 0.015;

            if (CTMath.AbsValue(ResultGr) > 50000)
            {

                SetField(CONTROL_N0051, CTMath.AbsNegValue(ResultGr * fatherRYearLength) * AGFkoll);
            }
            SetUserChangedField(CONTROL_N0051, false);
        }


        // 185000053 and 185000054 split CONTROL_N0050 minus CONTROL_N0051 plus 185000052 into a
        // positive and a negative part. 185000056 is then the part of 185000053 above 185000055,
        // floored at 0.
        SetField(185000052, GetField(185000032));
        SetField(185000053, CTMath.PosValue(GetField(CONTROL_N0050) - GetField(CONTROL_N0051) + GetField(185000052)));
        SetField(185000054, CTMath.AbsNegValue(GetField(CONTROL_N0050) - GetField(CONTROL_N0051) + GetField(185000052)));
        SetField(185000056, CTMath.PosValue(GetField(185000053) - GetField(185000055)));


        //Periodiserad avsättning

        if (!IsXSet(185000092))
        {
            // With 185000092 unset, 185000070 sums 187005076 over the 187 instances linked to this
            // page, and 185000071 copies 185000031. With 185000092 set, both fields are only
            // unlocked and keep their values.
            double SumPER = 0;
            multNoInNE = GetFirstMultNoInForm(187);
            while (multNoInNE != 0)
            {

                if (FormModel.IsLinkedTo(185, GetMultNo(), 187, multNoInNE))
                {
                    SumPER = SumPER + GetField(187005076, multNoInNE);
                }

                multNoInNE = GetNextMultNoInForm(187, multNoInNE);

            }


            SetField(185000070, SumPER);
            SetField(185000071,GetField(185000031));

        }
        else
        {
            SetReadOnlyOnControl(185000070, false);
            SetReadOnlyOnControl(185000071, false);


        }



        // Förändring av bokförd skuld

        tempValue = SumFields(185000060, 185000061, 185000062, 185000063, 185000064, 185000070, 185000071, 185000072) - SumFields(185000065, 185000066, 185000067, 185000069, 185000073);

        



        // This balance reads 185000062, written by page 2 and GetValuesFromBN6, and 185000067,
        // written by GetValuesFromBPF. That dependency is why UpdatePage2 runs this method again.
        SetField(185000074, CTMath.PosValue(tempValue));
        SetField(185000075, CTMath.AbsNegValue(tempValue));


        tempValue = (SumFields(185000060, 185000061, 185000062, 185000063, 185000064)
                    - SumFields(185000065, 185000066, 185000069) 
                    +  SumFields(185000070, 185000071, 185000072) - SumFields(185000067, 185000073));

        // With no 187 instance, the first instance number is 0, and while 185000092 is unset,
        // 185000086 and 185000087 are zeroed rather than left over from an earlier link.
        multNoInNE = GetFirstMultNoInForm(187);
        if (!FormExist(187, multNoInNE) && !IsXSet(185000092))
        {
  
            SetField(185000086,0);
            SetField(185000087,0);
        }

        // A zero 185000903 clears 185000085 but leaves 185000030 untouched.
        if(GetField(185000903)!=0)
        { 
            ConstMultiply(185000030, 185000903, procentAvExpansionsfonden);
            SetField(185000085, GetField(185000903));
         }
        else 
            SetField(185000085,0);
        


        SetField(185000088, CTMath.PosValue(GetField(185000085) + GetField(185000086) - GetField(185000087)));

        // ### 2016 uppgifter
        SetField(185000110, GetField(185000074));
        // 10000 in 185000110 gives 12821 after CTMath.RoundDown.
        SetField(185000111, CTMath.RoundDown(GetField(185000110) * 1.2821));
        SumLinkedForms(187, 185, false);
        
    }

    /// <summary>
    /// The branch taken depends on whether any 590 links to a 585 or directly to 185 instance 1.
    /// Without such links, page 2 is entered by hand and 185000005 and 185000062 are derived from
    /// it. With them, the manual options are cleared and disabled. Page 1 is recomputed at the end.
    /// </summary>
    public void UpdatePage2()
    {
        TextBox options;

        // Runs in both branches and replaces what GetValuesFromFN6 wrote, flooring at 0. For
        // example, 500000 and 200000 give 300000, while 200000 and 500000 give 0.
        SetField(185005012, CTMath.PosValue(GetField(185005010) - GetField(185005011)));
        // The percentage in 185005021 is divided by 100 before ConstMultiply, so 30 becomes 0.3.
        ConstMultiply(185005022, 185005020,GetField(185005021)/100);
        SetField(185005026, CTMath.PosValue(SumFields(185005022, 185005024) - SumFields(185005023, 185005025)));

        if (!FN6ConnectedToBN6() && !FN6isConnectedToBRE())
        {

            SetField(185005939, "Jag önskar ta upp viss del av denna fastighet till mitt underlag");

            // Fastigheten har sålts under året

            
            SetField(185005935, "Fastigheten har sålts under året");
            SetField(185005032, CTMath.PosValue(GetField(185005030) - GetField(185005031)));
            SetField(185005016, GetField(185005017) - GetField(185005018));

            // Förra året justerades det utgående värdet.
            if (GetField(185005232) != 0)
            {
                SetField(185005236, "Förra året justerades det utgående värdet.");
                SetField(185005237, "Kontrollera dina ingående värden");
            }

            if (GetXField(185005135) == "1")
            {
                SetField(185005235, "Förra året såldes denna fastighet. Ta bort värdena manuellt.");
            }

            // With 185005035 set, the closing-value side is dropped: 185005015, 185005029 and the
            // share fields are cleared, and 185000062 is zeroed unless 185000092 is set. Only the
            // opening amounts then decide 185000005.
            if (IsXSet(185005035))
            {
                SetField(185005015, 0d);
                SetField(185005029, 0d);
                SetField(185005050, "");
                SetField(185005052, "");
                SetField(185005053, 0);
                SetField(185005054, "");
                if (!IsXSet(185000092))
                {
                    SetField(185000062, 0);
                }
                if (IsXSet(185005039))
                {
                    // Takes the larger opening amount, capped by 185005045 when 185005039 is set.
                    // For example, 400000 and 300000 with a cap of 200000 give 200000. The
                    // 185005039 block below assigns it again.
                    SetField(185000005, CTMath.MinValue(CTMath.MaxValue(GetField(185005012), GetField(185005026)), GetField(185005045)));
                }
                else
                    SetField(185000005, CTMath.MaxValue(GetField(185005012), GetField(185005026)));
                options = GetControlObject(185005053) as TextBox;
                if (options != null)
                    options.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                // Closing values are opening values plus 185005013 less 185005014 and 185005016,
                // floored at 0. 185000005 and 185000062 then take the larger column, capped by
                // 185005045 and 185005055 when 185005039 is set.
                SetField(185005015, CTMath.PosValue(GetField(185005012) + GetField(185005013) - GetField(185005014) - GetField(185005016)));
                SetField(185005029, CTMath.PosValue(GetField(185005026) + GetField(185005027) - GetField(185005028) - GetField(185005032)));
                if (IsXSet(185005039))
                {
                    SetField(185000005, CTMath.MinValue(CTMath.MaxValue(GetField(185005012), GetField(185005026)), GetField(185005045)));
                    if (!IsXSet(185000092))
                    {
                        SetField(185000062, CTMath.MinValue(CTMath.MaxValue(GetField(185005015), GetField(185005029)), GetField(185005055)));
                    }
                }
                else
                {
                    SetField(185000005, CTMath.MaxValue(GetField(185005012), GetField(185005026)));
                    if (!IsXSet(185000092))
                    {
                        SetField(185000062, CTMath.MaxValue(GetField(185005015), GetField(185005029)));
                    }
                }

            }

            // With 185005039 set, a 185005043 of 0 becomes 100, and shares above 100 are cut to
            // 100. 185005045 and 185005055 are the highest values times their share, so 400000 at
            // 50 gives 200000. 185000005 and 185000062 are then replaced by the smaller of highest
            // value and share, overriding the assignments above.
            if (IsXSet(185005039))
            {
                options = GetControlObject(185005043) as TextBox;
                if (options != null)
                    options.Visibility = System.Windows.Visibility.Visible;
                SetField(185005040, "Högsta värde, årets ingång:");
                SetField(185005042, "Varav min andel:");
                SetField(185005044, "%");
                if (!IsXSet(185005035))
                {
                    SetField(185005050, "Högsta värde, årets utgång:");
                    SetField(185005052, "Varav min andel:");
                    SetField(185005054, "%");
                    options = GetControlObject(185005053) as TextBox;
                    if (options != null)
                        options.Visibility = System.Windows.Visibility.Visible;
                    if (GetField(185005053) == 0)
                        SetField(185005053, 100);

                }
                if (GetField(185005043) == 0)
                    SetField(185005043, 100);
                if (GetField(185005043) > 100)
                    SetField(185005043, 100);
                if (GetField(185005053) > 100)
                    SetField(185005053, 100);
                SetField(185005041, CTMath.MaxValue(GetField(185005012), GetField(185005026)));
                SetField(185005051, CTMath.MaxValue(GetField(185005015), GetField(185005029)));
                SetField(185005045, GetField(185005041) * GetField(185005043) / 100);
                SetField(185005055, GetField(185005051) * GetField(185005053) / 100);
                SetField(185000005, CTMath.MinValue(GetField(185005041), GetField(185005045)));
                if (!IsXSet(185005035) && !IsXSet(185000092))
                    SetField(185000062, CTMath.MinValue(GetField(185005051), GetField(185005055)));
            }
            else
            {
                // Without 185005039, all share fields and labels are cleared and hidden, so a
                // later tick of 185005039 starts from shares of 100.
                options = GetControlObject(185005043) as TextBox;
                if (options != null)
                    options.Visibility = System.Windows.Visibility.Hidden;
                options = GetControlObject(185005053) as TextBox;
                if (options != null)
                    options.Visibility = System.Windows.Visibility.Hidden;
                SetField(185005040, "");
                SetField(185005041, 0);
                SetField(185005042, "");
                SetField(185005043, 0);
                SetField(185005044, "");
                SetField(185005045, 0);
                SetField(185005050, "");
                SetField(185005051, 0);
                SetField(185005052, "");
                SetField(185005053, 0);
                SetField(185005054, "");
                SetField(185005055, 0);
            }
        }
        // When form 590 supplies page 2, both share inputs are hidden and cleared. 185005039 and
        // 185005035 are unticked and then disabled, and they are enabled again only once neither
        // link test holds.
        if (FN6ConnectedToBN6() || FN6isConnectedToBRE())
        {
            options = GetControlObject(185005043) as TextBox;
            if (options != null)
                options.Visibility = System.Windows.Visibility.Hidden;
            options = GetControlObject(185005053) as TextBox;
            if (options != null)
                options.Visibility = System.Windows.Visibility.Hidden;
            SetField(185005939, "");
            CheckBoxSetStatus(185005039, false);

            SetField(185005040, "");
            SetField(185005041, 0);
            SetField(185005042, "");
            SetField(185005043, 0);
            SetField(185005044, "");
            SetField(185005045, 0);
            SetField(185005050, "");
            SetField(185005051, 0);
            SetField(185005052, "");
            SetField(185005053, 0);
            SetField(185005054, "");
            SetField(185005055, 0);

            CheckBoxSetStatus(185005035, false);

            SetField(185005935, "");
            EnableControls(false, 185005039, 185005035);
        }

        else
            EnableControls(true, 185005039, 185005035);

        // 185000005 and 185000062, written above, feed page-1 sums, so page 1 is recalculated
        // after them.
        UpdatePage1();

    }
}
