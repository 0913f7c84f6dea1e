/*
 * Recalculates a four-page worksheet whose values live in numbered fields of the base
 * WinSkattFormWorksheet. Each UpdatePage method reads inputs and checkboxes through GetField,
 * IsXSet and EmptyField, derives amounts, and writes them back with SetField. SumAll drives a
 * pass: it sets the visibility of two text boxes, writes the page barcodes, then calls the pages
 * in the order 1, 3, 2, 4. Pages read each other's fields. Pages 1 and 2 read page 3's
 * 205010022/205010023, page 3 reads 205000018 and 205005009, and page 2 reads 205015160 from page
 * 4, so page 4 ends by rerunning UpdatePage2. Each page calls SumLinkedForms(102, 205) when its
 * tracked totals change.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreSharedResources;
using Dialogs = CoreSharedResources.Dialogs;
using WinSkattMainClass;

/// <summary>
/// Fields are addressed by number, and each page mostly writes its own block: 205000xxx, 205005xxx,
/// 205010xxx and 205015xxx, matching the four barcode fields that SumAll sets.
/// </summary>
public class P_K10 : WinSkattFormWorksheet
{
    public P_K10(long pageNo, long multNo) : base(pageNo, multNo)
    {
    }

    #region Load & Sum
    /// <summary>
    /// The call order matters. UpdatePage3 runs before UpdatePage2, so page 3 sees 205005009 as
    /// left by an earlier pass, or by the UpdatePage2 call inside UpdatePage1 when 205005007 is
    /// set. UpdatePage1 likewise sees page 3's 205010022/205010023 from before this pass.
    /// </summary>
    public override void SumAll()
    {
        // The Canvas passed to GetControlObject stays null, so controls are looked up by field
        // number alone.
        System.Windows.Controls.Canvas myField = null;

        // The text box for 205000150 is hidden when checkbox 205000007 or 205000008 is set, and
        // shown otherwise. A null result, meaning no control or not a TextBox, leaves visibility
        // as it was.
        var myW1 = GetControlObject(205000150, myField) as System.Windows.Controls.TextBox;
        if (myW1 != null)
        {
            if (IsXSet(205000007) || IsXSet(205000008))
            {
                myW1.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                myW1.Visibility = System.Windows.Visibility.Visible;
            }

        }
        // Same rule for the text box of 205005150, driven by the same two checkboxes.
        myW1 = GetControlObject(205005150, myField) as System.Windows.Controls.TextBox;
        if (myW1 != null)
        {
            if (IsXSet(205000007) || IsXSet(205000008))
            {
                myW1.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                myW1.Visibility = System.Windows.Visibility.Visible;
            }
        }

        // Each page's barcode comes from FormInfo, keyed by form 205 and page label "1" to "4",
        // and goes into the x799 field of that page's block.
        SetField(205000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(205, "1"));
        SetField(205005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(205, "2"));
        SetField(205010799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(205, "3"));
        SetField(205015799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(205, "4"));

        UpdatePage1();
        UpdatePage3();
        UpdatePage2();
        UpdatePage4();
    }
    /// <summary>
    /// Captures 205000022 and 205000035 at entry so the end can tell whether they changed. Field
    /// 205000932 is read once as myDelagarrantSum; it is later added either to 205000019 or to
    /// 205000023, depending on checkbox 205000930.
    /// </summary>
    public void UpdatePage1()
    {
        double myPrevSumGivRatt = GetField(205000022);
        double myPrevAmountOwnDist = GetField(205000035);
        double myDelagarrantSum = 0;
        myDelagarrantSum = GetField(205000932);

        // 205000030 mirrors 205000020 and is the base from which 205000031 is subtracted to give
        // 205000033.
        SetField(205000030, GetField(205000020));

        // The ratio of 205000010 to 205000011 scales 163075. With 50 and 200 the product is
        // 40768.75 before CTMath.TruncValue. The emptiness test guards the division, and an empty
        // 205000011 gives 0 instead.
        if (!EmptyField(205000011))
        {
            SetField(205000012, CTMath.TruncValue(163075 * (GetField(205000010) / GetField(205000011))));
        }
        if (EmptyField(205000011))
        {
            SetField(205000012, 0);
        }


        // The condition reduces to checkbox 205000920 being unset, whatever 205000921 holds. In
        // that case both 205000013 and 205000012 are cleared to null, overriding the ratio result
        // above. Otherwise 205000013 is 205000015 times 1.0327 through TruncValue.
        if ((IsXSet(205000921) == true && IsXSet(205000920) == false) || (IsXSet(205000921) == false && IsXSet(205000920) == false))
        {
            SetField(205000013, null);
            SetField(205000012, null);
        }
        else
        {
            SetField(205000013, CTMath.TruncValue(GetField(205000015) * 1.0327));
        }

        // 205000014 is the total that the branches below split: one part goes to 205000018 and the
        // remainder to 205000019.
        SetField(205000014, GetField(205000012) + GetField(205000013));

        double BSK_PAGE2_BOL = GetField(205000905);
        double BSK_PAGE2_BMAX2 = GetField(205000907);
        double BSK_PAGE1_EF_ADJUSTMENT = GetField(205000931);

        // The split depends on checkboxes 205000026 and 205000930, and a nonzero BSK_PAGE2_BMAX2
        // guards every division. In this case (026 set, 930 unset): a negative
        // BSK_PAGE1_EF_ADJUSTMENT scales 014 by its absolute value over BMAX2; a non-negative one
        // gives 0; a zero BMAX2 keeps all of 014.
        if (IsXSet(205000026) == true && IsXSet(205000930) == false)
        {
            if (BSK_PAGE2_BMAX2 != 0 && BSK_PAGE1_EF_ADJUSTMENT < 0)
            {
                SetField(205000018, (GetField(205000014) * CTMath.AbsValue(BSK_PAGE1_EF_ADJUSTMENT)) / BSK_PAGE2_BMAX2);
            }
            else if (BSK_PAGE2_BMAX2 != 0 && BSK_PAGE1_EF_ADJUSTMENT >= 0)
            {
                SetField(205000018, 0);
            }
            else
            {
                SetField(205000018, CTMath.PosValue(GetField(205000014)));
            }


            // A negative 205000932 replaces the result above with its absolute value.
            if (GetField(205000932) < 0)
            {
                SetField(205000018, CTMath.AbsValue(GetField(205000932)));
            }
        }
        else if (IsXSet(205000930) && IsXSet(205000026))
        {
            SetField(205000018, 0);
        }
        else if (IsXSet(205000026) == false && IsXSet(205000930) == false)
        {

            // Example: 014 = 10000, BOL = 30 and BMAX2 = 100 give 10000 × (1 − 0.3) = 7000 before
            // CTMath.PosValue.
            if (BSK_PAGE2_BMAX2 != 0)
            {
                SetField(205000018, CTMath.PosValue(GetField(205000014) * (1 - (BSK_PAGE2_BOL / BSK_PAGE2_BMAX2))));
            }
            else
            {
                SetField(205000018, CTMath.PosValue(GetField(205000014)));
            }
        }
        else if (IsXSet(205000026) == false && IsXSet(205000930) == true)
        {
            // Here the adjustment is subtracted from BOL first. BOL 30 and adjustment −10 give 1 −
            // 40/100 = 0.6 of 014.
            if (BSK_PAGE2_BMAX2 != 0)
            {
                SetField(205000018, CTMath.PosValue(GetField(205000014) * (1 - ((BSK_PAGE2_BOL - BSK_PAGE1_EF_ADJUSTMENT) / BSK_PAGE2_BMAX2))));
            }
            else
            {
                SetField(205000018, CTMath.PosValue(GetField(205000014)));
            }
        }
        else
        {
            SetField(205000018, 0);
        }

        // With 930 unset, PosValue(myDelagarrantSum) is added to the remainder here. With 930 set,
        // it is added to 205000023 further down instead.
        if (IsXSet(205000930) == false)
        {
            SetField(205000019, GetField(205000014) - GetField(205000018) + CTMath.PosValue(myDelagarrantSum));
        }
        else
        {
            SetField(205000019, GetField(205000014) - GetField(205000018));
        }

        SetField(205000021, GetField(205000019));

        // The difference 205000020 − 205000021 decides which field gets a value. A non-negative
        // difference goes to 022, capped at 5535000 minus 205000090, and 023 is cleared. A
        // negative one goes to 023 as its absolute value, and 022 is cleared. Example: 100000 −
        // 40000 with 090 = 5500000 gives min(60000, 35000) = 35000.
        double BSK_PAGE1_DBBEL_TOT = GetField(205000020) - GetField(205000021);

        if (BSK_PAGE1_DBBEL_TOT >= 0)
        {
            SetField(205000022, CTMath.PosValue(CTMath.MinValue(BSK_PAGE1_DBBEL_TOT, 5535000 - GetField(205000090))));
            SetField(205000023, 0);
        }
        else if (BSK_PAGE1_DBBEL_TOT < 0)
        {
            SetField(205000023, CTMath.AbsValue(BSK_PAGE1_DBBEL_TOT));
            SetField(205000022, 0);
        }

        if (IsXSet(205000930))
        {
            SetField(205000023, CTMath.PosValue(myDelagarrantSum) + GetField(205000023));
        }

        // 205000024 follows the same four checkbox combinations as 018. Where MaxValue is used,
        // the result is at least 205010022 + 205010023 from page 3, which in SumAll still hold
        // values from before this pass.
        if (IsXSet(205000026) == true && IsXSet(205000930) == false)
        {
            double BSK_PAGE1_FGANS1 = CTMath.AbsValue(BSK_PAGE2_BOL - BSK_PAGE1_EF_ADJUSTMENT - BSK_PAGE2_BMAX2);
            double BSK_PAGE1_FGRD = BSK_PAGE2_BMAX2 - CTMath.AbsValue(BSK_PAGE1_EF_ADJUSTMENT);

            if (BSK_PAGE2_BMAX2 != 0 && BSK_PAGE1_EF_ADJUSTMENT < 0)
            {
                SetField(205000024, CTMath.PosValue(CTMath.MaxValue(GetField(205010022) + GetField(205010023), GetField(205000023) * (BSK_PAGE1_FGANS1 / BSK_PAGE1_FGRD))));
            }
            else if (BSK_PAGE2_BMAX2 != 0 && BSK_PAGE1_EF_ADJUSTMENT == 0)
            {
                SetField(205000024, CTMath.PosValue(CTMath.MaxValue(GetField(205010022) + GetField(205010023), GetField(205000023) * (BSK_PAGE1_FGANS1 / BSK_PAGE2_BMAX2))));
            }
            else
            {
                SetField(205000024, CTMath.PosValue(GetField(205010022) + GetField(205010023)));
            }
        }
        else if (IsXSet(205000930) == true && IsXSet(205000026) == true)
        {

            if (BSK_PAGE2_BMAX2 != 0)
            {
                SetField(205000024, CTMath.PosValue(CTMath.MaxValue(GetField(205010022) + GetField(205010023), GetField(205000023) * (1 - (BSK_PAGE2_BOL / BSK_PAGE2_BMAX2)))));
            }
            else
            {
                SetField(205000024, CTMath.PosValue(GetField(205010022) + GetField(205010023)));
            }
        }
        else if (IsXSet(205000026) == false && IsXSet(205000930) == false)
        {
            SetField(205000024, 0);
        }
        else if (IsXSet(205000026) == false && IsXSet(205000930) == true)
        {
            // With 026 unset and 930 set, a negative adjustment takes a share of 023 equal to
            // |adjustment| / (|adjustment| + BOL). For example, 023 = 9000, adjustment −10 and BOL
            // 20 give 3000.
            if (BSK_PAGE1_EF_ADJUSTMENT != 0 || BSK_PAGE2_BMAX2 != 0)
            {
                if (BSK_PAGE1_EF_ADJUSTMENT < 0)
                {
                    SetField(205000024, GetField(205000023) * CTMath.AbsValue(BSK_PAGE1_EF_ADJUSTMENT) / (CTMath.AbsValue(BSK_PAGE1_EF_ADJUSTMENT) + BSK_PAGE2_BOL));
                }
                else
                {
                    SetField(205000024, CTMath.PosValue(GetField(205010022) + GetField(205010023)));
                }
            }
            else
            {
                SetField(205000024, CTMath.PosValue(GetField(205010022) + GetField(205010023)));
            }

            if (GetField(205000932) < 0)
            {
                SetField(205000024, CTMath.AbsValue(GetField(205000932)));
            }
        }
        else
        {
            SetField(205000024, 0);
        }

        // 025 is 023 less 024 through PosValue. 022 is copied to 031 and subtracted from 030 to
        // give 033.
        SetField(205000025, CTMath.PosValue(GetField(205000023) - GetField(205000024)));
        SetField(205000031, GetField(205000022));

        SetField(205000033, CTMath.PosValue(GetField(205000030) - GetField(205000031)));

        // 040 is two thirds of the smaller of 019 and 033: with 900 and 600 it is min(600, 400) =
        // 400. 041 is 033 less 019 through PosValue, and 035 is 040 plus 041.
        SetField(205000040, CTMath.MinValue(CTMath.TruncValue(GetField(205000019) * 2 / 3), CTMath.TruncValue(GetField(205000033) * 2 / 3)));

        SetField(205000041, CTMath.PosValue(GetField(205000033) - GetField(205000019)));

        SetField(205000035, GetField(205000040) + GetField(205000041));

        // With 205005007 set, a nonzero 205000020 is copied into page 2's 205005050 and 205005060,
        // and page 2 is recalculated at once.
        if (IsXSet(205005007))
        {
            if (GetField(205000020) != 0)
            {
                SetField(205005050, GetField(205000020));
            }
            if (GetField(205000020) != 0)
            {
                SetField(205005060, GetField(205000020));
            }

            UpdatePage2();

        }

        // Linked forms are resummed only when 022 or 035 differ from their values at entry.
        if (myPrevSumGivRatt != GetField(205000022) ||
            myPrevAmountOwnDist != GetField(205000035))
        {
            SumLinkedForms(102, 205);
        }

    }

    /// <summary>
    /// Follows page 1's chain with 205005004 as the total, 009 as the split part, 010 as the
    /// remainder, 052/053 from the difference and 054 from page 3 fields. It reads page 1, page 3
    /// and page 4 fields, so its result depends on when it runs; it can run up to three times per
    /// SumAll.
    /// </summary>
    public void UpdatePage2()
    {
        SetField(205005005, WinSkattMain.Instance.BasInfo.PersonNo);
        double myPrevBSK_PAGE2_GIVRTOT = GetField(205005052);
        double myPrevAmountOwnDist = GetField(205005064);
        long MyInkomstbasbelopp = WinSkattConstants.Constants.INKOMSTBASBELOPP_2016;

        SetField(205005006, GetField(205000306));
        double BSK_PAGE1_DBBEL_TOT = 0;

        // BSK_PAGE1_DBBEL_TOT is 205000932 only when checkbox 205000921 is set. Otherwise it is 0
        // and adds nothing to 010 or 053.
        if (IsXSet(205000921) == true)
        {
            BSK_PAGE1_DBBEL_TOT = GetField(205000932);
        }
        double BSK_KRED_P3_SALDOGODK = 0;

        // 205005001 is 205005006 × 927 / 10000 through TruncValue, so 100000 gives 9270. Copying
        // 205000020 clears 050's user-changed flag, so 050 counts as computed.
        if (IsXSet(205005007))
        {
            BSK_KRED_P3_SALDOGODK = GetField(205005006) * 927;
            BSK_KRED_P3_SALDOGODK /= 10000;
            SetField(205005001, CTMath.TruncValue(BSK_KRED_P3_SALDOGODK));

            if (GetField(205000020) != 0)
            {
                SetField(205005050, GetField(205000020));
                SetField(205005060, GetField(205000020));
                SetUserChangedField(205005050, false);
            }
        }

        // With 205005007 unset, 001 is 0. 050 and 060 are zeroed only if the user has not edited
        // 050, so a user-entered value is kept.
        if (IsXSet(205005007) == false)
        {
            SetField(205005001, 0);
            if (IsUserChangedField(205005050) == false)
            {
                SetField(205005050, 0);
                SetField(205005060, 0);
                SetUserChangedField(205005050, false);
            }
        }

        // 205005002 takes page 4's 205015160 when text field 205015002 is non-empty and checkbox
        // 205015004 is set. Failing that, it needs a nonzero 205015010 that reaches 205015013 or
        // 9.6 × MyInkomstbasbelopp, with 205015004 set. Every other case gives 0.
        if (GetXField(205015002) != "" && IsXSet(205015004) == true)
        {
            SetField(205005002, GetField(205015160));
        }
        else
        {
            if (GetField(205015010) != 0)
            {
                if ((GetField(205015010) >= GetField(205015013)) || GetField(205015010) >= MyInkomstbasbelopp * 9.6)
                {
                    if (IsXSet(205015004) == true)
                    {
                        SetField(205005002, GetField(205015160));
                    }
                    else
                    {
                        SetField(205005002, 0);
                    }
                }
                else
                {
                    SetField(205005002, 0);
                }
            }
            else
            {
                SetField(205005002, 0);
            }
        }

        // Uses the same 1.0327 factor as page 1's 205000013, but gated by checkbox 205005007
        // instead.
        if (IsXSet(205005007))
        {
            SetField(205005003, CTMath.TruncValue(GetField(205000015) * 1.0327));
        }
        else
        {
            SetField(205005003, 0);
        }

        SetField(205005004, GetField(205005001) + GetField(205005002) + GetField(205005003));

        double BSK_PAGE2_BOL = GetField(205000905);
        double BSK_PAGE2_BMAX2 = GetField(205000907);
        double BSK_PAGE1_EF_ADJUSTMENT = GetField(205000931);

        // 205005009 uses the same four checkbox cases and formulas as page 1's 205000018, applied
        // to 205005004.
        if (IsXSet(205000026) == true && IsXSet(205000930) == false)
        {
            if (BSK_PAGE2_BMAX2 != 0 && BSK_PAGE1_EF_ADJUSTMENT < 0)
            {
                SetField(205005009, (GetField(205005004) * CTMath.AbsValue(BSK_PAGE1_EF_ADJUSTMENT)) / BSK_PAGE2_BMAX2);
            }
            else if (BSK_PAGE2_BMAX2 != 0 && BSK_PAGE1_EF_ADJUSTMENT >= 0)
            {
                SetField(205005009, 0);
            }
            else
            {
                SetField(205005009, CTMath.PosValue(GetField(205005004)));
            }

            if (GetField(205000932) < 0)
            {
                SetField(205005009, CTMath.AbsValue(GetField(205000932)));
            }
        }
        else if (IsXSet(205000930) == true && IsXSet(205000026) == true)
        {
            SetField(205005009, 0);
        }
        else if (IsXSet(205000026) == false && IsXSet(205000930) == false)
        {
            if (BSK_PAGE2_BMAX2 != 0)
            {
                SetField(205005009, CTMath.PosValue(GetField(205005004) * (1 - (BSK_PAGE2_BOL / BSK_PAGE2_BMAX2))));
            }
            else
            {
                SetField(205005009, CTMath.PosValue(GetField(205005004)));
            }
        }
        else if (IsXSet(205000026) == false && IsXSet(205000930) == true)
        {
            if (BSK_PAGE2_BMAX2 != 0)
            {
                SetField(205005009, CTMath.PosValue(GetField(205005004) * (1 - ((BSK_PAGE2_BOL - BSK_PAGE1_EF_ADJUSTMENT) / BSK_PAGE2_BMAX2))));
            }
            else
            {
                SetField(205005009, CTMath.PosValue(GetField(205005004)));
            }
        }
        else
        {
            SetField(205005009, 0);
        }


        if (IsXSet(205000930) == false)
        {
            SetField(205005010, GetField(205005004) - GetField(205005009) + CTMath.PosValue(BSK_PAGE1_DBBEL_TOT));
        }
        else
        {
            SetField(205005010, GetField(205005004) - GetField(205005009));
        }

        SetField(205005051, GetField(205005010));

        // Unlike page 1, checkbox 930 is handled here. With 930 set, PosValue(BSK_PAGE1_DBBEL_TOT)
        // is added to 053 in both sign cases. With a non-negative difference, 053 holds only that
        // amount.
        double KFOR_PAGE2_DIFFERENS = GetField(205005050) - GetField(205005051);

        if (KFOR_PAGE2_DIFFERENS >= 0)
        {

            SetField(205005052, CTMath.PosValue(CTMath.MinValue(KFOR_PAGE2_DIFFERENS, 5535000 - GetField(205000090))));

            if (IsXSet(205000930) == false)
            {
                SetField(205005053, 0);
            }
            else
            {
                SetField(205005053, CTMath.PosValue(BSK_PAGE1_DBBEL_TOT));
            }

        }
        else if (KFOR_PAGE2_DIFFERENS < 0)
        {
            if (IsXSet(205000930) == false)
            {
                SetField(205005053, CTMath.AbsValue(KFOR_PAGE2_DIFFERENS));
            }
            else
            {
                SetField(205005053, CTMath.AbsValue(KFOR_PAGE2_DIFFERENS) + CTMath.PosValue(BSK_PAGE1_DBBEL_TOT));
            }
            SetField(205005052, 0);
        }


        if (IsXSet(205000026) == true && IsXSet(205000930) == false)
        {
            double BSK_PAGE1_FGANS1 = CTMath.AbsValue(BSK_PAGE2_BOL - BSK_PAGE1_EF_ADJUSTMENT - BSK_PAGE2_BMAX2);
            double BSK_PAGE1_FGRD = BSK_PAGE2_BMAX2 - CTMath.AbsValue(BSK_PAGE1_EF_ADJUSTMENT);

            if (BSK_PAGE2_BMAX2 != 0 && BSK_PAGE1_EF_ADJUSTMENT < 0)
            {
                SetField(205005054, CTMath.PosValue(CTMath.MaxValue(GetField(205010022) + GetField(205010023), GetField(205005053) * (BSK_PAGE1_FGANS1 / BSK_PAGE1_FGRD))));
            }
            else if (BSK_PAGE2_BMAX2 != 0 && BSK_PAGE1_EF_ADJUSTMENT == 0)
            {
                SetField(205005054, CTMath.PosValue(CTMath.MaxValue(GetField(205010022) + GetField(205010023), GetField(205005053) * (BSK_PAGE1_FGANS1 / BSK_PAGE2_BMAX2))));
            }
            else
            {
                SetField(205005054, CTMath.PosValue(GetField(205010022) + GetField(205010023)));
            }
        }
        else if (IsXSet(205000930) == true && IsXSet(205000026) == true)
        {
            // This value is used only when BMAX2 is nonzero. Otherwise the page 3 sum 205010022 +
            // 205010023 is used.
            double BSK_KRED_P3_UTNYDDRAG2 = CTMath.PosValue(CTMath.MaxValue(GetField(205010022) + GetField(205010023), GetField(205005053) * (1 - (BSK_PAGE2_BOL / BSK_PAGE2_BMAX2))));

            if (BSK_PAGE2_BMAX2 != 0)
            {
                SetField(205005054, CTMath.PosValue(BSK_KRED_P3_UTNYDDRAG2));
            }
            else
            {
                SetField(205005054, CTMath.PosValue(GetField(205010022) + GetField(205010023)));
            }
        }
        else if (IsXSet(205000026) == false && IsXSet(205000930) == false)
        {
            SetField(205005054, 0);
        }
        else if (IsXSet(205000026) == false && IsXSet(205000930) == true)
        {
            if (BSK_PAGE1_EF_ADJUSTMENT != 0 || BSK_PAGE2_BMAX2 != 0)
            {
                if (BSK_PAGE1_EF_ADJUSTMENT < 0)
                {
                    SetField(205005054, GetField(205005053) * CTMath.AbsValue(BSK_PAGE1_EF_ADJUSTMENT) / (CTMath.AbsValue(BSK_PAGE1_EF_ADJUSTMENT) + BSK_PAGE2_BOL));
                }
                else
                {
                    SetField(205005054, CTMath.PosValue(GetField(205010022) + GetField(205010023)));
                }
            }
            else
            {
                SetField(205005054, CTMath.PosValue(GetField(205010022) + GetField(205010023)));
            }

            if (GetField(205000932) < 0)
            {
                SetField(205005054, CTMath.AbsValue(GetField(205000932)));
            }
        }
        else
        {
            SetField(205005054, 0);
        }

        // The tail mirrors page 1: 055 is the remainder, 061/063 come from 060, 070 is two thirds
        // of the smaller of 010 and 063, and 064 is 070 plus 071.
        SetField(205005055, CTMath.PosValue(GetField(205005053) - GetField(205005054)));
        SetField(205005061, GetField(205005052));

        SetField(205005063, CTMath.PosValue(GetField(205005060) - GetField(205005061)));

        SetField(205005070, CTMath.MinValue(CTMath.TruncValue(GetField(205005010) * 2 / 3), CTMath.TruncValue(GetField(205005063) * 2 / 3)));

        SetField(205005071, CTMath.PosValue(GetField(205005063) - GetField(205005010)));
        SetField(205005064, GetField(205005070) + GetField(205005071));

        // SumLinkedForms runs only if 052 or 064 changed since entry.
        if (myPrevBSK_PAGE2_GIVRTOT != GetField(205005052) ||
            myPrevAmountOwnDist != GetField(205005064))
        {
            SumLinkedForms(102, 205);
        }

    }

    /// <summary>
    /// Splits 205010010 − 205010011 into 012/013, then fills 021 to 023 either from 205010902 or
    /// from pages 1 and 2, and derives a capped amount in 024.
    /// </summary>
    public void UpdatePage3()
    {
        SetField(205010005, WinSkattMain.Instance.BasInfo.PersonNo);
        double MyPrevAmountOwnDist = GetField(205010042);
        double MyPrevKFRAGAM1 = GetField(205010014);
        double MyPrevAmountOwnDist21 = GetField(205010024);

        // 205010001 is derived from 905 − 931 − 907 through NegValue and AbsValue, but only while
        // the user has not edited it. Clearing the flag keeps later passes recomputing it.
        if (IsUserChangedField(205010001) == false)
        {
            SetField(205010001, CTMath.AbsValue(CTMath.NegValue(GetField(205000905) - GetField(205000931) - GetField(205000907))));
            SetUserChangedField(205010001, false);
        }

        // A positive difference goes to 012. Zero or negative goes to 013 as its absolute value.
        double KRED_P3_PAGE1_TOTAL = GetField(205010010) - GetField(205010011);

        if (KRED_P3_PAGE1_TOTAL > 0)
        {
            SetField(205010012, KRED_P3_PAGE1_TOTAL);
            SetField(205010013, 0);

        }
        else if (KRED_P3_PAGE1_TOTAL <= 0)
        {
            SetField(205010012, 0);
            SetField(205010013, CTMath.AbsValue(KRED_P3_PAGE1_TOTAL));
        }

        // 3.0 forces floating division, since integer 2 / 3 would be 0. For example, 013 = 900
        // gives 600.
        SetField(205010014, GetField(205010013) * (2 / 3.0));

        // 020 carries 010 only when 012 is nonzero.
        if (GetField(205010012) != 0)
        {
            SetField(205010020, GetField(205010010));
        }
        else
        {
            SetField(205010020, 0);
        }


        // A nonzero 205010902 becomes 021 and unlocks 022 and 023 for input. Otherwise they are
        // locked and derived below.
        if (GetField(205010902) != 0)
        {
            double KRED_P3_GRUNDNLAGKVIVALENT = GetField(205010902);
            SetField(205010021, KRED_P3_GRUNDNLAGKVIVALENT);
            SetReadOnlyOnControls(false, false, 205010022, 205010023);
        }

        else
        {
            SetReadOnlyOnControls(true, true, 205010022, 205010023);
            double KRED_P3_GRUNDNLAGKVIVALENT = 0;

            if (GetField(205000907) != 0)
            {
                // 021 is 205005006 × (1 − (905 − 931) / 907). It is written only when 907 is
                // nonzero; otherwise 021 keeps its previous value.
                KRED_P3_GRUNDNLAGKVIVALENT = GetField(205005006) * (1 - ((GetField(205000905) - (GetField(205000931))) / GetField(205000907)));
                SetField(205010021, KRED_P3_GRUNDNLAGKVIVALENT);
            }

            // With 026 unset, the amount goes to 023 and 022 is 0. Checkbox 007 takes 018, 008
            // takes 205005009, and neither takes the larger of the two; each is capped by 012.
            if (IsXSet(205000026) == false)
            {
                double KRED_P3_DELGARANTIKVIVALENT = 0;

                double KRED_P3_DELGARANTIKVIVALENT1 = CTMath.MinValue(GetField(205010012), GetField(205000018));
                double KRED_P3_DELGARANTIKVIVALENT2 = CTMath.MinValue(GetField(205010012), GetField(205005009));

                SetField(205010022, 0);

                if (IsXSet(205000007))
                {
                    KRED_P3_DELGARANTIKVIVALENT = KRED_P3_DELGARANTIKVIVALENT1;
                    SetField(205010023, KRED_P3_DELGARANTIKVIVALENT);
                }
                else if (IsXSet(205000008))
                {
                    KRED_P3_DELGARANTIKVIVALENT = KRED_P3_DELGARANTIKVIVALENT2;
                    SetField(205010023, KRED_P3_DELGARANTIKVIVALENT);
                }
                else
                {
                    KRED_P3_DELGARANTIKVIVALENT2 = CTMath.MinValue(GetField(205010012),
                        CTMath.MaxValue(GetField(205000018), GetField(205005009)));
                    SetField(205010023, KRED_P3_DELGARANTIKVIVALENT2);
                }

            }
            else
            {
                // With 026 set, the amount goes to 022 and 023 is 0. The candidates are 205000023
                // and 205005053, each scaled by 1 − (905 − 931) / 907 and capped by 012, and
                // checkboxes 007/008 choose between them as above.
                double KRED_P3_DELGARANTIKVIVALENT = 0;

                double KRED_P3_DELGARANTIKVIVALENT1 = CTMath.MinValue(GetField(205010012),
                    GetField(205000023) * (1 - ((GetField(205000905) - (GetField(205000931))) / GetField(205000907))));
                double KRED_P3_DELGARANTIKVIVALENT2 = CTMath.MinValue(GetField(205010012),
                    GetField(205005053) * (1 - ((GetField(205000905) - (GetField(205000931))) / GetField(205000907))));

                if (IsXSet(205000007))
                {
                    KRED_P3_DELGARANTIKVIVALENT = KRED_P3_DELGARANTIKVIVALENT1;
                }
                else
                    if (IsXSet(205000008))
                {
                    KRED_P3_DELGARANTIKVIVALENT = KRED_P3_DELGARANTIKVIVALENT2;
                }
                else
                {

                    KRED_P3_DELGARANTIKVIVALENT = CTMath.MinValue(GetField(205010012),
                        CTMath.MaxValue(KRED_P3_DELGARANTIKVIVALENT1, KRED_P3_DELGARANTIKVIVALENT2));
                }
                SetField(205010022, KRED_P3_DELGARANTIKVIVALENT);
                SetField(205010023, 0);
            }

            // When 905 − 931 reaches 907, all three fields are zeroed, overriding the branches
            // above.
            if (GetField(205000905) - GetField(205000931) >= (GetField(205000907)))
            {
                SetField(205010021, 0);
                SetField(205010022, 0);
                SetField(205010023, 0);
            }


        }

        // 024 is what is left of 020 after 021 to 023, capped at 100 × 61500 = 6150000 less
        // 205010025. For example, 500000 − 100000 − 0 − 50000 = 350000.
        double KRED_P3_ZRED = CTMath.PosValue(GetField(205010020) - GetField(205010021) - GetField(205010022) - GetField(205010023));
        double KVA_P3_BELOPP_TAK_BARAV = 61500;

        SetField(205010024, CTMath.PosValue(CTMath.MinValue(KRED_P3_ZRED, 100 * KVA_P3_BELOPP_TAK_BARAV - GetField(205010025))));

        SetField(205010030, GetField(205010012));
        SetField(205010032, GetField(205010024));

        SetField(205010033, CTMath.PosValue(GetField(205010030) - GetField(205010032)));
        // 040 is two thirds of the smaller of 022 + 023 and 033. 041 is the part of 033 above 022
        // + 023.
        SetField(205010040, (2 / 3.0) * CTMath.MinValue(GetField(205010022) + GetField(205010023), GetField(205010033)));
        SetField(205010041, CTMath.PosValue(GetField(205010033) - (GetField(205010022) + GetField(205010023))));
        SetField(205010042, GetField(205010040) + GetField(205010041));

        // Any change in 042, 014 or 024 since entry triggers SumLinkedForms.
        if (MyPrevAmountOwnDist != GetField(205010042) ||
            MyPrevKFRAGAM1 != GetField(205010014) ||
            MyPrevAmountOwnDist21 != GetField(205010024))
        {
            SumLinkedForms(102, 205);
        }

    }
    /// <summary>
    /// Builds the threshold 013, halves of two sums scaled by ownership ratios, and the cap 171,
    /// then sets 160. It reruns page 2 because page 2 reads 205015160, 205015010 and 205015013.
    /// </summary>
    public void UpdatePage4()
    {
        SetField(205015005, WinSkattMain.Instance.BasInfo.PersonNo);

        long MyInkomstbasbelopp = WinSkattConstants.Constants.INKOMSTBASBELOPP_2016;

        // 013 = 011 × 0.05 + 6 × MyInkomstbasbelopp, set only when both 010 and 011 are nonzero.
        if (GetField(205015010) != 0 && GetField(205015011) != 0)
        {
            SetField(205015013, GetField(205015011) * 0.05 + (MyInkomstbasbelopp * 6));
        }
        else
        {
            SetField(205015013, 0);
        }

        SetField(205015125, CTMath.PosValue(GetField(205015120) + GetField(205015124)));

        SetField(205015130, GetField(205015125));

        // 131 is half of 125 through TruncValue.
        SetField(205015131, CTMath.TruncValue(GetField(205015130) * 0.5));

        SetField(205015132, GetField(205015125));

        // 141 and 142 default to page 1's 205000010 and 205000011 unless edited. If 142 < 141, the
        // message appears on every pass, whether the values were defaulted or edited.
        if (IsUserChangedField(205015141) == false)
        {
            SetField(205015141, GetField(205000010));
        }
        if (IsUserChangedField(205015142) == false)
        {
            SetField(205015142, GetField(205000011));

            if (GetField(205015142) < GetField(205015141))
            {
                Dialogs.QuickMessage.Show(
                    "Totala antalet aktier är mindre än antal ägda. Du måste korrigera detta.", "");
            }
        }
        else
        {
            if (GetField(205015142) < GetField(205015141))
            {
                Dialogs.QuickMessage.Show("Totala antalet aktier är mindre än antal ägda. Du måste korrigera detta.",
                    "");
            }
        }
        // For 157/158, the check runs only right after 158 is edited, and clearing the flag limits
        // the message to once per edit.
        if (IsUserChangedField(205015158) == true)
        {
            SetUserChangedField(205015158, false);

            if (GetField(205015158) < GetField(205015157))
            {
                Dialogs.QuickMessage.Show("Totala antalet aktier är mindre än antal ägda. Du måste korrigera detta",
                    "");

            }
        }

        // 143 is 131 scaled by 141/142, so 1000 × 25/100 = 250. It is 0 when 142 is zero or below
        // 141, which also prevents division by zero.
        if (GetField(205015142) >= GetField(205015141) && GetField(205015142) != 0)
        {
            SetField(205015143, GetField(205015131) * (GetField(205015141) / GetField(205015142)));
        }
        else
        {
            SetField(205015143, 0);
        }

        SetField(205015152, GetField(205015150) + GetField(205015151));

        SetField(205015153, CTMath.TruncValue(GetField(205015152) * 0.5));

        // Same rule for 159, using 153 and the ratio 157/158.
        if (GetField(205015158) >= GetField(205015157) && GetField(205015158) != 0)
        {
            SetField(205015159, GetField(205015153) * (GetField(205015157) / GetField(205015158)));
        }
        else
        {
            SetField(205015159, 0);
        }

        // When 205015002 has content but IsAnythingInFields finds nothing for 205015003/205015010,
        // 170 is 6 × MyInkomstbasbelopp / 0.95 through RoundDown. Otherwise it takes a nonzero
        // 003, else 010.
        if (IsAnythingInField(205015002) == true)
        {
            if (!IsAnythingInFields(GetMultNo(), 205015003, 205015010))
            {
                SetField(205015170, CTMath.RoundDown(6 * MyInkomstbasbelopp / 0.95));
            }
            else
            {
                double myControl56 = GetField(205015003);

                if (myControl56 != 0)
                {
                    SetField(205015170, myControl56);
                }
                else
                {
                    SetField(205015170, GetField(205015010));
                }
            }
        }
        else
        {
            SetField(205015170, GetField(205015010));
        }

        // 171 is fifty times 170, and it caps 160, which is otherwise 143 + 159.
        SetField(205015171, GetField(205015170) * 50);

        double KFOR_P4_BEL1 = GetField(205015143) + GetField(205015159);

        SetField(205015160, CTMath.MinValue(KFOR_P4_BEL1, GetField(205015171)));

        // Page 2 is recalculated here so that it picks up the new 205015160.
        UpdatePage2();
    }

    #endregion

}
