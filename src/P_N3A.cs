/*
 * Recalculates a worksheet page whose cells are addressed by numeric control IDs, read with
 * GetField and written with SetField on the base worksheet class. SumAll drives a chain:
 * CalculateFordelningsUnderlagRF fills the 196005026–196005035 block and calls
 * CalculateNettoIntakten, which computes the main column and then calls
 * CalculatePavarkarIngangsvardet, CalculatePFond and CalculateExpMedel; the first of these
 * continues through CalculateIngangsvardeHB into CalculateFordelningsUnderlagRF2. Several
 * Calculate steps begin with a TransferTo method so copied cells are current before their sums
 * read them. Values from forms 210, 242 or 250, 650 and 730 arrive through link lookups, and
 * user-edited fields keep their value unless a rule below clears the user-changed flag.
 */
using CoreSharedResources.Dialogs;
using CoreCommonTypes;

/// <summary>
/// Page and multiple numbers pass straight to the base class; GetMultNo later returns this multiple
/// when linked forms are summed.
/// </summary>
public class P_N3A : CommonWinSkattFunctions.WinSkattFormWorksheet
{
    #region Constructors

    public P_N3A(long pageNo, long multNo)
        : base(pageNo, multNo)
    {
    }

    #endregion


    #region Sum

    /// <summary>
    /// RF already reaches RF2 through the NettoIntakten chain; the final RF2 call recomputes
    /// 196005042 from whatever 196010031 that chain left.
    /// </summary>
    public override void SumAll()
    {
        CalculateFordelningsUnderlagRF();
        CalculateFordelningsUnderlagRF2();
    }

    #endregion

    #region Dynamic Context-Pop Up meny
    /// <summary>
    /// Returns null for every control not listed, so only these controls get a dynamic menu.
    /// </summary>
    public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
    {
        string[] items = null;
        switch (controlNo)
        {
            case 196000026:
                {
                    items = new string[] { "Överför hela beloppet från BPN",
                                       "Överför halva beloppet från BPN",
                                       "Överför en tredjedel av beloppet från BPN",
                                       "Överför en fjärdedel av beloppet från BPN" }; break;
                }
            case 196000033: // Avsättning till pensionsförsäkring 
            case 196000038: // AVTALSPENSION 
            case 196000040: // MAXIMAL AVSÄTTNING TILL PENSION
                {
                    items = new string[] { "Beräkna maximal avsättning" }; break;
                }
            case 196005040: // Ingångsvärde periodiseringsfonder
                {
                    items = new string[] { "Överför övergångspost från sidan 2" }; break;
                }
            // These fields are filled automatically; the single entry's text depends on
            // IsUserChangedField, showing whether the user has overridden the value.
            case 196000027:
            case 196005028:
            case 196005030:
            case 196000046: // BERÄKNAD EGENAVGIFTSSATS 
            case 196000047: // EGENAVGIFTER (prel)
                {
                    if (IsUserChangedField(controlNo))
                        items = new string[] { "Koppla på automatiken igen" };
                    else
                        items = new string[] { "Automatiken är påslagen..." };
                    break;
                }
            case 196010020: // MARKNADSVÄRDE
                {
                    items = new string[] { "Överför från sidan 2 (punkt 33)" }; break;
                }
            case 196010021: // BOKFÖRT VÄRDE
                {
                    items = new string[] { "Överför från sidan 2 (punkt 34)" }; break;
                }
        }
        return items;
    }
    #endregion

    #region Calculate

    /// <summary>
    /// The three values captured first are compared at the end, so linked forms are re-summed only
    /// when 196000049, 196000054 or 196000050 actually changed. With quiet true (the default) the
    /// confirmation dialog never appears.
    /// </summary>
    public void CalculateNettoIntakten(bool quiet = true)
    {
        double diff = 0.0;
        double tmpinkomstslagforetagsam = GetField(196000049);
        double tmpinkomstslagjordbruksfastigheter = GetField(196000054);
        double tmpinkomstslagnaringsverksamhet = GetField(196000050);

        TransferToNettoIntakten();
        // When a link to form 242 or 250 exists this also writes 196000019, but the next line
        // recomputes that field with 196000058 and 196000059 included.
        GetValuesFromN4();

        SetField(196000019, SumFields(new long[] { 196000013, 196000015, 196000016, 196000022, 196000017, 196000061, 196000058 }) - SumFields(new long[] { 196000014, 196000023, 196000018, 196000060, 196000059 }));
        SetField(196000031, GetField(196000019) - GetField(196000021) - GetField(196000028));

        // Caps 196000033. With 196010037 X-set it is only lowered to 196005032; otherwise it
        // becomes min(196005032, PosValue(196000031)). Example: 5032 = 40000, 031 = 25000, 033 =
        // 30000 gives 25000. With 037 set and 033 at or below 5032 nothing changes.
        if (IsXSet(196000910) || GetField(196000033) > CTMath.MinValue(GetField(196005032), GetField(196000031)))
        {
            if (IsXSet(196010037) && GetField(196000033) > GetField(196005032))
                SetField(196000033, GetField(196005032));
            else if (!IsXSet(196010037))
                SetField(196000033, CTMath.MinValue(GetField(196005032), CTMath.PosValue(GetField(196000031))));
        }

        SetField(196000052, SumFields(new long[] { 196000031, 196000034 }) - SumFields(new long[] { 196000033 }));
        SetField(196000053, GetField(196000052));
        SetField(196000036, SumFields(new long[] { 196000053, 196000041 }));
        // Example: 196000036 = 100000 gives 196000038 = 30000.
        if (IsXSet(196000911))
            SetField(196000038, CTMath.Round(CTMath.PosValue(GetField(196000036)) * 0.3));
        SetField(196000039, GetField(196000036) - GetField(196000038));

        if (IsXSet(196000912))
            SetField(196000040, CTMath.PosValue(CTMath.MinValue(GetField(196000039), GetField(196005042))));

        // A negative user value is treated as invalid and replaced. Example: 196000026 = 10000
        // gives 10000 × 0.2426 = 2426.
        if (!IsUserChangedField(196000027) || GetField(196000027) < 0)
        {
            SetField(196000027, CTMath.RoundDown(1, CTMath.PosValue(GetField(196000026) * 0.2426)));
            SetUserChangedField(196000027, false);
        }

        SetField(196000045, SumFields(new long[] { 196000039, 196000042, 196000043 }) - SumFields(new long[] { 196000040, 196000026, 196000027, 196000044 }));
        SetDefaultEgenavgiftsProcentOneFieldPassiv(196000011, 196000046, true);

        // A base under 1000 forces 196000047 to zero even if the user typed a value.
        if (GetField(196000045) < 1000.0)
            SetField(196000047, 0);
        else
        {
            // An override larger in magnitude than the base itself is discarded, returning the
            // field to automatic.
            if (CTMath.AbsValue(GetField(196000047)) > CTMath.AbsValue(GetField(196000045)))
                SetUserChangedField(196000047, false);
            // Only asks when the override exceeds the rounded automatic amount; choosing Button1
            // returns the field to automatic so the next block recomputes it.
            if (!quiet && IsUserChangedField(196000047) && GetField(196000047) > (CTMath.Round(GetField(196000045) * GetField(196000046) / 100.0)))
            {
                string belopp = FormatString.DoubleToString(GetField(196000045));
                string procent = FormatString.DoubleToString(GetField(196000046));

                if (QuickMessage.Show("Du har själv ändrat egenavgifterna på sidan N3A-1, de överstiger nu " + procent + " % av underlaget (" + belopp +
                                           "). Vill du att programmet automatiskt ska ändra detta ?", "Acme Skatt 2017.7.103") == QuickMessage.ReturnValue.Button1)
                {
                    SetUserChangedField(196000047, false);
                }
            }
            // Example: 196000045 = 200000 and 196000046 = 28.97 give 200000 × 28.97 / 100 = 57940.
            if (!IsUserChangedField(196000047))
                SetField(196000047, CTMath.TruncValue(GetField(196000045) * GetField(196000046) / 100.0));
        }

        // The same difference feeds both 196000049 through PosValue and 196000050 through
        // AbsNegValue, so one result is spread over two fields.
        diff = SumFields(new long[] { 196000045, 196000048 }) - GetField(196000047);

        SetField(196000049, CTMath.PosValue(diff));
        SetField(196000050, CTMath.AbsNegValue(diff));

        SetField(196000054, CTMath.AbsNegValue(GetField(196000051) + GetField(196000057) - GetField(196000050)));

        // Mirrors the tail of CalculateFordelningsUnderlagRF so 196005035 follows the capped
        // 196000033 even when this method is called on its own.
        SetField(196005034, GetField(196000033));
        SetField(196005035, CTMath.PosValue(GetField(196005032) - GetField(196005033) - GetField(196005034)));

        CalculatePavarkarIngangsvardet();
        CalculatePFond();
        CalculateExpMedel();

        if (tmpinkomstslagforetagsam != GetField(196000049) || tmpinkomstslagjordbruksfastigheter != GetField(196000054) || tmpinkomstslagnaringsverksamhet != GetField(196000050))
            SumLinkedForms(102, 196);
    }

    /// <summary>
    /// 196005028 and 196005030 are computed only when |196005026| exceeds 50000; otherwise they are
    /// cleared unless the user set them.
    /// </summary>
    public void CalculateFordelningsUnderlagRF()
    {
        SetField(196005026, SumFields(new long[] { 196005019, 196005025, 196005029 }) - SumFields(new long[] { 196005020, 196005021, 196005022 }));

        double d = 0.0;
        if (CTMath.AbsValue((GetField(196005026))) > 50000.0)
        {
            double avgiftUnderlagRF = 0.0150;
            // The factor scales both amounts by the length of the period held in 196000008 and
            // 196000009; it is 1.0 when those fields are empty.
            d = RYearLengthExactN3A(196000008, 196000009);

            // Example: 196005026 = 100000 and a full year give 100000 × 0.0627 = 6270 here and
            // 100000 × 0.0150 = 1500 for 196005030.
            SetField(196005028, CTMath.RoundDown(CTMath.PosValue((GetField(196005026) * 0.0627 * d))));

            SetField(196005030, CTMath.RoundDown(CTMath.AbsNegValue((GetField(196005026) * avgiftUnderlagRF * d))));
        }
        else
        {
            // A negative value in either field clears both user flags, so the zeroing below then
            // applies.
            if (GetField(196005028) < 0 || GetField(196005030) < 0)
            {
                SetUserChangedField(196005028, false);
                SetUserChangedField(196005030, false);
            }

            // If the user set either field, both are left as they are.
            if (!IsUserChangedField(196005028) && !IsUserChangedField(196005030))
                SetZeroField(new long[] { 196005028, 196005030 });
        }

        SetField(196005031, GetField(196005029));

        d = GetField(196005028) - GetField(196005030) + GetField(196005031);

        SetField(196005032, CTMath.PosValue(d));
        SetField(196005033, CTMath.AbsNegValue(d));
        SetField(196005034, GetField(196000033));
        SetField(196005035, CTMath.PosValue(GetField(196005032) - GetField(196005033) - GetField(196005034)));

        // Called last so the main column sees the new 196005032 and 196005033.
        CalculateNettoIntakten();
    }

    /// <summary>
    /// Joins the two date fields with "-" so the string overload can split them again with
    /// Date.SplitDates.
    /// </summary>
    double RYearLengthExactN3A(long firstControlNo, long lastControlNo)
    {
        long multNo = GetMultNo();

        if (IsAnythingInFields(multNo, new long[] { firstControlNo, lastControlNo }))
            return GetAccountYearLengthN3A(GetXField(firstControlNo, multNo) + "-" + GetXField(lastControlNo, multNo));
        else
            return 1.0;
    }

    static double GetAccountYearLengthN3A(string year)
    {
        string d1 = "";
        string d2 = "";
        Date.SplitDates(year, ref d1, ref d2);
        return GetAccountYearLengthN3A(d1, d2);
    }

    /// <summary>
    /// Near half or full years are snapped; other lengths are a fraction of 365. Examples: 183 days
    /// gives 0.5, 365 gives 1.0, 600 gives 1.5, 200 gives about 0.548, and 450 falls through to
    /// 450/365 ≈ 1.233.
    /// </summary>
    static double GetAccountYearLengthN3A(string date1, string date2)
    {
        double noOfDays = GetNoOfDaysBetweenTwoDatesN3A(Date.XDate2dDate(date1), Date.XDate2dDate(date2));

        if (noOfDays > 180 && noOfDays < 185)
            return 0.5;
        else if (noOfDays > 360 && noOfDays < 370)
            return 1.0;
        else if (noOfDays > 540)
            return 1.5;
        else
            return noOfDays / 365;
    }

    /// <summary>
    /// The +1 counts both end dates, so identical dates give 1 day.
    /// </summary>
    static double GetNoOfDaysBetweenTwoDatesN3A(double firstDate, double lastDate)
    {
        return (lastDate - firstDate) + 1;
    }

    public void CalculateFordelningsUnderlagRF2()
    {
        TransferToFordelningsUnderlagRF2();

        SetField(196005040, GetField(196005025));
        // 196005042 is read by CalculateNettoIntakten and CalculateExpMedel, so both use the value
        // from the last RF2 run.
        SetField(196005042, SumFields(new long[] { 196005036, 196005040, 196005041 }) - SumFields(new long[] { 196005037, 196005038, 196005039 }));
    }


    /// <summary>
    /// Each step takes the previous remainder, subtracts what was used, and passes the result on
    /// through AbsNegValue: 5045 to 5047 to 5049 to 5051 to 5053.
    /// </summary>
    public void CalculatePavarkarIngangsvardet()
    {
        TransferToPavarkarIngangsvardet();

        SetField(196005047, CTMath.AbsNegValue(GetField(196005046) - GetField(196005045)));
        SetField(196005049, CTMath.AbsNegValue(GetField(196005048) - GetField(196005047)));
        SetField(196005051, CTMath.AbsNegValue(GetField(196005050) - GetField(196005049)));
        SetField(196005053, CTMath.AbsNegValue(GetField(196005052) - GetField(196005051)));
        SetField(196005054, GetField(196000050));
        SetField(196005055, SumFields(new long[] { 196005050, 196005052 }));
        SetField(196005056, (GetField(196000057)) + GetField(196000051) - GetField(196005055));
        SetField(196005057, CTMath.AbsValue(GetField(196005053)));
        SetField(196005058, CTMath.AbsNegValue(SumFields(new long[] { 196005055, 196005056, 196005057 }) - GetField(196005054)));

        // Runs afterwards because its transfer reads 196005046, 196005048 and 196005052, which
        // this method has just set.
        CalculateIngangsvardeHB();
    }

    public void CalculateIngangsvardeHB()
    {
        double d = 0.0;

        TransferToIngangsvardeHB();

        SetField(196010031, SumFields(new long[] { 196010020, 196010022, 196010023, 196010029, 196010044 }) - SumFields(new long[] { 196010021, 196010024, 196010025, 196010027, 196010028, 196010030 }));

        // The same 0.22 factor links two source fields to two result fields before the difference
        // below.
        ConstMultiply(196010034, 196010033, 0.22);
        ConstMultiply(196010046, 196010045, 0.22);

        d = SumFields(new long[] { 196010031, 196010034, 196010045 }) - GetField(196010033) - GetField(196010046);

        SetField(196010035, CTMath.PosValue(d));
        SetField(196010036, CTMath.AbsNegValue(d));

        // Refreshes 196005036 and 196005037 from the new 196010031.
        CalculateFordelningsUnderlagRF2();
    }

    public void CalculateExpMedel()
    {
        // Adjusts 196000042 only when 196005042 is negative, 196010048 is positive, and 196000042
        // lies below the computed limit or above 196010048. Example: 5042 = −10000 and 10048 =
        // 20000 give |−13889| = 13889, so 042 becomes 13889.
        if ((GetField(196005042) < 0) && (GetField(196010048) > 0) && ((GetField(196000042) < CTMath.MinValue(CTMath.AbsValue((GetField(196005042) * 1.3889)), GetField(196010048))) || (GetField(196000042) > GetField(196010048))))
        {
            SetField(196000042, CTMath.MinValue(CTMath.AbsValue(CTMath.RoundUp(1, GetField(196005042) * 1.3889)), GetField(196010048)));
        }

        // Transfers run after the adjustment so the copies carry the new 196000042.
        TransferToIngangsvardeHB();
        TransferToExpMedel();

        SetField(196010051, GetField(196010048) + GetField(196010049) - GetField(196010050));
    }

    /// <summary>
    /// Only warns; no field changes. Nothing happens unless form 730 is linked and 196000041
    /// exceeds its 730000015 value.
    /// </summary>
    public void CalculatePFond()
    {
        double p1 = GetField(196000041);

        if (IsLinked(196, 730))
        {
            double p2 = GetLinkValue(196, 730, 730000015);
            if (p1 > p2)
                QuickMessage.Show("Återföringen av periodiseringfonden (sidan 1) överstiger summan av ingångsvärden på BPF.", QuickMessage.Image.Warning);
        }
    }

    #endregion

    #region GetValuesFromForms

    public void GetValuesFromK15B()
    {
        double tmp = 0.0;

        // Adds 210000020 from each form 210 multiple that is linked to this multiple.
        for (long i = GetFirstMultNoInForm(210); i != 0; i = GetNextMultNoInForm(210, i))
            if (FormModel.IsLinkedTo(210, i, 196, GetMultNo()))
                tmp += GetField(210000020, i);

        // A zero total leaves 196000017 untouched rather than clearing it.
        if (tmp != 0)
            SetField(196000017, tmp);
    }

    public void GetValuesFromN4()
    {
        // Period "P4" selects form 242, any other period form 250; the field mapping is the same
        // for both.
        if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
        {
            if (IsLinked(196, 242))
            {
                // While linked, 196000060 and 196000061 are locked and filled from the linked
                // multiples; without a link they are editable again.
                SetReadOnlyOnControls(true, true, 196000060, 196000061);
                SetField(196000060, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 196, 242, new long[] { 242000034 }));
                SetField(196000061, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 196, 242, new long[] { 242000112, 242000152 }));

                SetField(196000019, SumFields(new long[] { 196000013, 196000015, 196000016, 196000022, 196000017, 196000061 }) - SumFields(new long[] { 196000014, 196000023, 196000018, 196000060 }));
            }
            else
            {
                SetReadOnlyOnControls(false, false, 196000060, 196000061);
            }
        }
        else
        {
            if (IsLinked(196, 250))
            {
                SetReadOnlyOnControls(true, true, 196000060, 196000061);
                SetField(196000060, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 196, 250, new long[] { 250000034 }));
                SetField(196000061, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 196, 250, new long[] { 250000112, 250000152 }));

                SetField(196000019, SumFields(new long[] { 196000013, 196000015, 196000016, 196000022, 196000017, 196000061 }) - SumFields(new long[] { 196000014, 196000023, 196000018, 196000060 }));
            }
            else
            {
                SetReadOnlyOnControls(false, false, 196000060, 196000061);
            }
        }
    }

    public void GetValuesFromBPN()
    {

        // Only the first form 650 multiple is checked; with none, neither the value nor the
        // read-only state changes.
        long BPNmultNo = GetFirstMultNoInForm(650);

        if (BPNmultNo != 0)
        {
            // The link is tested against multiple 1 of form 196, not GetMultNo, and the copy also
            // needs 650000142 X-set.
            if (FormModel.IsLinkedTo(650, BPNmultNo, 196, 1) && IsXSet(650000142, BPNmultNo))
            {
                SetField(196000026, GetField(650000139, BPNmultNo));
                SetReadOnlyOnControl(196000026, true, true);
                // Runs the control's own processing on the copied value.
                ProcessControl(196000026);
            }
            else
            {
                SetReadOnlyOnControl(196000026, false);
            }
        }
    }

    #endregion

    #region TransferToOtherPage


    public void TransferToNettoIntakten()
    {
        // Feeds 196005033 from the RF block into the main column sum at 196000034.
        SetField(196000034, GetField(196005033));
    }

    public void TransferToFordelningsUnderlagRF2()
    {
        SetField(196005036, CTMath.PosValue(GetField(196010031)));
        SetField(196005037, CTMath.AbsNegValue(GetField(196010031)));
    }

    public void TransferToPavarkarIngangsvardet()
    {
        SetField(196005045, CTMath.AbsNegValue(GetField(196000019)));
        SetField(196005046, CTMath.MinValue(SumFields(new long[] { 196000034, 196000041, 196000042 }), GetField(196005045)));
        SetField(196005047, CTMath.AbsNegValue(GetField(196005046) - GetField(196005045)));
        // 196005048 cannot exceed what remains in 196005047.
        SetField(196005048, CTMath.MinValue(GetField(196005047), CTMath.PosValue(SumFields(new long[] { 196000043, 196000048 }) - SumFields(new long[] { 196000021, 196000028, 196000026, 196000027, 196000044, 196000047 }))));

        // 196005049 and 196005051 still hold the values from the previous pass here, since
        // CalculatePavarkarIngangsvardet recomputes them only after this transfer returns. A user
        // value is kept only while it stays within the limit.
        if (!IsUserChangedField(196005050) || GetField(196005050) > CTMath.MinValue(GetField(196000051), GetField(196005049)))
        {
            SetField(196005050, CTMath.MinValue(GetField(196000051), GetField(196005049)));
            SetUserChangedField(196005050, false);
        }

        if (!IsUserChangedField(196005052) || GetField(196005052) > CTMath.MinValue(GetField(196000057), GetField(196005051)))
        {
            SetField(196005052, CTMath.MinValue(GetField(196000057), GetField(196005051)));
            SetUserChangedField(196005052, false);
        }
    }

    public void TransferToIngangsvardeHB()
    {
        SetField(196010022, CTMath.PosValue(GetField(196000019)));
        SetField(196010027, CTMath.PosValue(GetField(196000038)));
        // Without the 196010037 X the fields are locked and copied from the main column; with it,
        // the user enters them.
        if (!IsXSet(196010037))
        {
            SetReadOnlyOnControls(true, true, 196010044, 196010045);
            SetField(196010044, GetField(196000041));
            SetField(196010045, GetField(196000042));
        }
        else
            SetReadOnlyOnControls(false, false, 196010044, 196010045);
        SetField(196010028, SumFields(new long[] { 196005046, 196005048, 196005052 }));
        SetField(196010033, GetField(196000040));
    }

    public void TransferToExpMedel()
    {
        // Same switch on 196010037 as TransferToIngangsvardeHB, applied to 196010049 and
        // 196010050.
        if (!IsXSet(196010037))
        {
            SetField(196010049, GetField(196000040));
            SetField(196010050, GetField(196000042));
            SetReadOnlyOnControls(true, true, 196010049, 196010050);
        }
        else
            SetReadOnlyOnControls(false, false, 196010049, 196010050);
    }
    #endregion

    /// <summary>
    /// Writes a text result into 196000110, or an empty string when the first total is zero or
    /// 196000011 is X-set. The first summa only serves that gate; it is recomputed before use.
    /// </summary>
    public void UpdateSGI_Inkomst()
    {
        double subval1 = (GetField(196000018) + CTMath.NegValue(GetField(196000045))) * ((100-GetField(196000046))/100);
        subval1 += CTMath.AbsValue(CTMath.NegValue(GetField(196000045)));
        double summa = GetField(196000041) - GetField(196000038) + GetField(196000042) - GetField(196000040) - subval1 - GetField(196000021);

        if (summa != 0 && !IsXSet(196000011))
        {
            double avdr = GetField(196000041) - GetField(196000038) + GetField(196000042) - GetField(196000040);
            avdr *= (GetField(196000046) / 100);
            //SGI
            summa = GetField(196000049) - GetField(196000054) - (GetField(196000041) - GetField(196000038) + GetField(196000042) - GetField(196000040) - subval1 - GetField(196000021) + GetField(196000051) + GetField(196000057));
            // The cap applies before avdr is added, so the shown amount can exceed 336000.
            // Example: summa 400000 and avdr 5000 give 341000.
            summa = CTMath.MinValue(summa, 336000);
            summa += avdr;
            // A zero or negative total is shown as 0 kr instead of the negative figure.
            if (summa <= 0)
                SetField(196000110, "Din sjukpenninggrundande inkomst enl denna N3A är 0 kr");
            else
                SetField(196000110, "Din sjukpenninggrundande inkomst enl denna N3A är " + CTMath.TruncValue(summa).ToString() + " kr");
        }
        else
            SetField(196000110, "");
    }
}
