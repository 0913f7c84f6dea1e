/*
 * Computes the derived fields of one multi-page worksheet from its entered fields, reading and
 * writing every value by numeric field id through GetField, SetField and SumFields. SumAll runs
 * the page updates in a fixed order because later pages read results of earlier ones: page 2 reads
 * 383000182 from page 1, page 3 reads 383000170 and 383005070, and page 4 copies page 3's rows.
 * UpdatePage5 ends by running UpdatePage6, which finishes with UpdatePage5LastPart, since that
 * step needs page 6's totals. Many derived values are shares of the form part / whole * amount,
 * with a zero whole giving zero.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;

public class P_2707 : WinSkattFormWorksheet
{
    /// <summary>
    /// Declares no fields of its own; pageNo and multNo go straight to the base constructor.
    /// </summary>
    public P_2707(long pageNo, long multNo) : base(pageNo, multNo) { }

    /// <summary>
    /// Each step reads fields written by the steps before it, so the order is required; moving
    /// UpdatePage2 ahead of UpdatePage1 would make 383005062 copy a stale 383000182.
    /// </summary>
    public override void SumAll()
    {
        UpdatePage1();
        UpdatePage2();
        UpdatePage3();
        UpdatePage4();
        UpdatePage5();
    }

    public void UpdatePage1()
    {
        // Rows keep paired columns: the field ending in 1 is built from inputs ending in 0, and
        // the one ending in 3 from inputs ending in 2.
        SetField(383000061, GetField(383000040) - GetField(383000050));
        SetField(383000063, GetField(383000042) - GetField(383000052));
        SetField(383000101, GetField(383000070) + GetField(383000080) - GetField(383000090));
        SetField(383000103, GetField(383000072) + GetField(383000082) - GetField(383000092));
        // 383000131 totals 101, 111 and 121 and is the whole that the shares below divide by.
        SetField(383000131, GetField(383000101) + GetField(383000111) + GetField(383000121));
        SetField(383000133, GetField(383000103) + GetField(383000113) + GetField(383000123));
        SetField(383000151, GetField(383000131) - GetField(383000141));
        SetField(383000153, GetField(383000133) - GetField(383000143));
        // Only a positive 383000151 yields a value. Example: 151 = 800 and 153 = 300 gives 500,
        // while 151 = -50 gives 0 without evaluating the difference.
        if (GetField(383000151) > 0)
        {
            SetField(383000170, CTMath.MaxValue(0, GetField(383000151) - GetField(383000153)));
        }
        else
        {
            SetField(383000170, 0);
        }

        // Splits 383000151 in proportion to each part's share of 383000131, rounded down. Example:
        // 383000101 = 300, 383000131 = 1000, 383000151 = 500 gives 150. A zero 383000131 gives
        // zero shares.
        if (GetField(383000131) != 0)
        {
            SetField(383000180, CTMath.RoundDown(GetField(383000061) / GetField(383000131) * GetField(383000151)));
            SetField(383000181, CTMath.RoundDown(GetField(383000101) / GetField(383000131) * GetField(383000151)));
            SetField(383000182, CTMath.RoundDown(GetField(383000111) / GetField(383000131) * GetField(383000151)));
            SetField(383000183, CTMath.RoundDown(GetField(383000121) / GetField(383000131) * GetField(383000151)));
        }
        else
        {
            SetField(383000180, 0);
            SetField(383000181, 0);
            SetField(383000182, 0);
            SetField(383000183, 0);
        }
        // Total of the four rounded shares; 383000061 is divided by 383000131 too but is not part
        // of that whole.
        SetField(383000190, GetField(383000180) + GetField(383000181) + GetField(383000182) + GetField(383000183));
    }

    public void UpdatePage2()
    {
        // Overwrites the entered 383005010 with the CTMath.MinValue of itself and 383005020, so
        // the ratio below uses the reduced figure; 383005011 and 383005060 are treated the same
        // way against their own divisors.
        SetField(383005010, CTMath.MinValue(GetField(383005010), GetField(383005020)));
        SetField(383005011, CTMath.MinValue(GetField(383005011), GetField(383005031)));
        SetField(383005012, GetField(383005010) + GetField(383005011));
        SetField(383005022, GetField(383005020));
        SetField(383005032, GetField(383005031));
        SetField(383005042, GetField(383005040) + GetField(383005041));
        // When the divisor is zero the target field is cleared.
        if (GetField(383005020) != 0)
        {
            // Example: 383005010 = 200, 383005020 = 800 and 383005040 = 1000 gives 250. Unlike
            // page 1, this share is not rounded.
            SetField(383005050, GetField(383005010) / GetField(383005020) * GetField(383005040));
        }
        else
        {
            SetField(383005050, 0);
        }
        if (GetField(383005031) != 0)
        {
            SetField(383005051, GetField(383005011) / GetField(383005031) * GetField(383005041));
        }
        else
        {
            SetField(383005051, 0);
        }
        
        SetField(383005052, GetField(383005050) + GetField(383005051));
        SetField(383005060, CTMath.MinValue(GetField(383005060), GetField(383005061)));
        // Takes page 1's share 383000182, so UpdatePage1 must already have run.
        SetField(383005062, GetField(383000182));
        if (GetField(383005061) != 0) 
        {
            SetField(383005063, GetField(383005060) / GetField(383005061) * GetField(383005062));
        }
        else
        {
            SetField(383005063, 0);
        }
          
        // Combined share is passed through CTMath.MinValue with the constant 500.
        SetField(383005070, CTMath.MinValue(500, GetField(383005052) + GetField(383005063)));
        // 383000030 is an entered field that UpdatePage3 also reads.
        SetField(383005080, CTMath.MinValue(GetField(383000030), GetField(383005070)));
    }

    public void UpdatePage3()
    {
        SetField(383010130, GetField(383000030) - GetField(383000031));
        SetField(383010140, GetField(383000031));
        SetField(383010141, GetField(383000170));
        SetField(383010132, GetField(383010130));
        SetField(383010142, GetField(383010140));
        // 383010142 was just copied from 383010140, so for a nonzero divisor the quotient is one
        // and both branches set 383010143 to 383010141. Unlike the other splits, a zero divisor
        // passes the full amount through instead of zero.
        if (GetField(383010140) != 0)
        {
            SetField(383010143, GetField(383010142) / GetField(383010140) * GetField(383010141));
        }
        else
        {
            SetField(383010143, GetField(383010141));
        }

        // The second total takes the proportional part 383010143 from the last row.
        double SumAll1 = SumFields(383010022, 383010032, 383010042, 383010052, 383010062, 383010072, 383010082, 383010092, 383010102, 383010112, 383010132, 383010142);
        double SumAll2 = SumFields(383010033, 383010053, 383010073, 383010093, 383010113, 383010143);

        // Page 2's result 383005070 bounds the first total, so UpdatePage2 must run before this
        // method.
        SetField(383010202, CTMath.MinValue(GetField(383005070), SumAll1));
        SetField(383010203, SumAll2);

        SetField(383010210, GetField(383010202));
        SetField(383010220, GetField(383010202));
        SetField(383010221, GetField(383010203));
        // Net of the bounded first total minus the sum of the proportional parts.
        SetField(383010222, GetField(383010220) - GetField(383010221));
    }

    public void UpdatePage4()
    {
        // Copies page 3's rows; each field ending in 1 is that row's entered amount minus its
        // proportional part ending in 3.
        SetField(383015010, GetField(383010040));
        SetField(383015020, GetField(383010050));
        SetField(383015021, GetField(383010051) - GetField(383010053));
        SetField(383015030, GetField(383010060));
        SetField(383015040, GetField(383010070));
        SetField(383015041, GetField(383010071) - GetField(383010073));
        SetField(383015050, GetField(383010080));
        SetField(383015060, GetField(383010090));
        SetField(383015061, GetField(383010091) - GetField(383010093));
        SetField(383015070, GetField(383010100));
        SetField(383015080, GetField(383010110));
        SetField(383015081, GetField(383010111) - GetField(383010113));
        UpdateLastPartPage4();
    }

    public void UpdateLastPartPage4() 
    {
        // Reads 383010143 from UpdatePage3, so this must run after it.
        SetField(383015090, GetField(383010130));
        SetField(383015100, GetField(383010140));
        SetField(383015101, GetField(383010141) - GetField(383010143));
    }

    public void UpdatePage5()
    {
        // Top values must come first because they are the wholes that CalculateGemensammaUtgifter
        // divides by.
        SetTopValuesPage5();
        CalculateGemensammaUtgifter();
        SumPage5();
        UpdatePage6();
    }

    public void SetTopValuesPage5()
    {
        // Each of the three columns is an entered value minus a deduction; columns 1, 2 and 3 end
        // in 0, 1 and 2.
        SetField(383020030, GetField(383020010) - GetField(383020020));
        SetField(383020031, GetField(383020011) - GetField(383020021));
        SetField(383020032, GetField(383020012) - GetField(383020022));
    }

    public void CalculateGemensammaUtgifter()
    {
        double delat = 0;
        double temp = 0;

        // Splits 383020140 between columns 1 and 3 by size and keeps column 1's part. Example: 030
        // = 600, 032 = 400 and 140 = 1000 gives 141 = 600.
        delat = GetField(383020030) + GetField(383020032);
        if (delat != 0)
        {
            temp = GetField(383020030) / delat * GetField(383020140);
            SetField(383020141, temp);
        }
        else
        {
            SetField(383020141, 0);
        }
      
        // Same split between columns 2 and 3, keeping column 2's part of 383020150.
        delat = GetField(383020031) + GetField(383020032);
        if (delat != 0)
        {
            temp = GetField(383020031) / delat * GetField(383020150);
            SetField(383020151, temp);
        }
        else
        {
            SetField(383020151, 0);
        }
        
        // Three-way split in which columns 1 and 2 each take their share of a separate amount, 160
        // and 170. Example: 030 = 200, 031 = 300, 032 = 500 and 160 = 1000 gives 161 = 200.
        delat = GetField(383020030) + GetField(383020031) + GetField(383020032);
        if (delat != 0)
        {
            temp = GetField(383020030) / delat * GetField(383020160);
            SetField(383020161, temp);
            temp = GetField(383020031) / delat * GetField(383020170);
            SetField(383020171, temp);
        }
        else
        {
            SetField(383020161, 0);
            SetField(383020171, 0);
        }

        // Split between columns 1 and 2 only; column 3 takes no part here.
        delat = GetField(383020030) + GetField(383020031);
        if (delat != 0)
        {
            temp = GetField(383020030) / delat * GetField(383020180);
            SetField(383020181, temp);
            temp = GetField(383020031) / delat * GetField(383020190);
            SetField(383020191, temp);
        }
        else
        {
            SetField(383020181, 0);
            SetField(383020191, 0);
        }
        // Moves the shares into the summary rows, where ids ending in 0 belong to column 1 and ids
        // ending in 1 to column 2.
        SetField(383020050, GetField(383020141));
        SetField(383020061, GetField(383020151));
        SetField(383020070, GetField(383020161));
        SetField(383020081, GetField(383020171));
        SetField(383020090, GetField(383020181));
        SetField(383020101, GetField(383020191));
        
    }

    public void SumPage5()
    {
        double result = 0;

        // Column 1 net after its three shared expenses, and column 2 likewise on the next row.
        result = GetField(383020030) - GetField(383020050) - GetField(383020070) - GetField(383020090);
        SetField(383020110, result);
        result = GetField(383020031) - GetField(383020061) - GetField(383020081) - GetField(383020101);
        SetField(383020111, result);
    }

    public void UpdatePage5LastPart()
    {
        double result = 0;
        // Example: 383025180 = 300, 383025181 = 200, 383020280 = 1000 and 383020270 = 400 gives
        // 383020281 = 200. Both inputs are page 6 totals written by SumPage6.
        if (GetField(383020280) != 0)
        {
            double temp = GetField(383025180) + GetField(383025181);
            temp = temp / GetField(383020280) * GetField(383020270);
            SetField(383020281, temp);
        }   
        else
        {
            SetField(383020281, 0);
        }

        result = 0;
        // Combines entered amounts with the share just computed; 383020251 is the only value
        // subtracted.
        result = GetField(383020241) - GetField(383020251) + GetField(383020261) + GetField(383020281);
        SetField(383020291, result);
    }

    public void UpdatePage6()
    {
        // These column differences are the wholes for both allocation methods below, so they must
        // be set first.
        SetField(383025030, GetField(383025010) - GetField(383025020));
        SetField(383025031, GetField(383025011) - GetField(383025021));
        SetField(383025032, GetField(383025012) - GetField(383025022));

        // Both methods split with the same column ratios; costs draw on the 3x0 amounts 210 to 260
        // and income on 310 to 360.
        CalculateGemensammaKostnader();
        CalculateGemensammaIntakter();
        SumPage6();
        UpdatePage5LastPart();
    }

    public void CalculateGemensammaKostnader()
    {
        double delat = 0;
        double temp = 0;

        delat = GetField(383025030) + GetField(383025032);
        if (delat != 0)
        {
            temp = GetField(383025030) / delat * GetField(383025210);
            SetField(383025211, temp);
        }
        else
        {
            SetField(383025211, 0);
        }

        delat = GetField(383025031) + GetField(383025032);
        if (delat != 0)
        {
            temp = GetField(383025031) / delat * GetField(383025220);
            SetField(383025221, temp);
        }
        else
        {
            SetField(383025221, 0);
        }

        delat = GetField(383025030) + GetField(383025031) + GetField(383025032);
        if (delat != 0)
        {
            temp = GetField(383025030) / delat * GetField(383025230);
            SetField(383025231, temp);
            temp = GetField(383025031) / delat * GetField(383025240);
            SetField(383025241, temp);
        }
        else
        {
            SetField(383025231, 0);
            SetField(383025241, 0);
        }

        delat = GetField(383025030) + GetField(383025031);
        if (delat != 0)
        {
            temp = GetField(383025030) / delat * GetField(383025250);
            SetField(383025251, temp);
            temp = GetField(383025031) / delat * GetField(383025260);
            SetField(383025261, temp);
        }
        else
        {
            SetField(383025251, 0);
            SetField(383025261, 0);
        }
        SetField(383025050, GetField(383025211));
        SetField(383025061, GetField(383025221));
        SetField(383025070, GetField(383025231));
        SetField(383025081, GetField(383025241));
        SetField(383025090, GetField(383025251));
        SetField(383025101, GetField(383025261));

    }

    public void CalculateGemensammaIntakter()
    {
        double delat = 0;
        double temp = 0;

        delat = GetField(383025030) + GetField(383025032);
        if (delat != 0)
        {
            temp = GetField(383025030) / delat * GetField(383025310);
            SetField(383025311, temp);
        }
        else
        {
            SetField(383025311, 0);
        }

        delat = GetField(383025031) + GetField(383025032);
        if (delat != 0)
        {
            temp = GetField(383025031) / delat * GetField(383025320);
            SetField(383025321, temp);
        }
        else
        {
            SetField(383025321, 0);
        }

        delat = GetField(383025030) + GetField(383025031) + GetField(383025032);
        if (delat != 0)
        {
            temp = GetField(383025030) / delat * GetField(383025330);
            SetField(383025331, temp);
            temp = GetField(383025031) / delat * GetField(383025340);
            SetField(383025341, temp);
        }
        else
        {
            SetField(383025331, 0);
            SetField(383025341, 0);
        }

        delat = GetField(383025030) + GetField(383025031);
        if (delat != 0)
        {
            temp = GetField(383025030) / delat * GetField(383025350);
            SetField(383025351, temp);
            temp = GetField(383025031) / delat * GetField(383025360);
            SetField(383025361, temp);
        }
        else
        {
            SetField(383025351, 0);
            SetField(383025361, 0);
        }
        SetField(383025120, GetField(383025311));
        SetField(383025131, GetField(383025321));
        SetField(383025140, GetField(383025331));
        SetField(383025151, GetField(383025341));
        SetField(383025160, GetField(383025351));
        SetField(383025171, GetField(383025361));
    }

    public void SumPage6()
    {
        double result = 0;

        // Column result is its difference minus its shared costs plus its shared income. Example:
        // 030 = 1000, costs totalling 300 and income totalling 100 gives 800.
        result = GetField(383025030) - SumFields(383025050, 383025070, 383025090) + SumFields(383025120, 383025140, 383025160);
        SetField(383025180, result);
        result = GetField(383025031) - SumFields(383025061, 383025081, 383025101) + SumFields(383025131, 383025151, 383025171);
        SetField(383025181, result);
    }
}
