/*
 * Recalculates a two-page worksheet from its own fields. Each page reads input fields by numeric
 * id, derives the remaining lines using prorations, caps and floors, and writes them back with
 * SetField. SumAll runs page 1 before page 2, because page 2 reads fields 207000013 and 207000024,
 * which page 1 writes. Each page snapshots a few result fields first and calls SumLinkedForms(102,
 * 207) only if one of them changed.
 */
#region Generated

using System.Windows;
using CoreCommonTypes;
using CoreConversionManager;
using CoreFormModel;
using CoreWarningManager;
using CommonWinSkattFunctions;

public class P_K10A : WinSkattFormWorksheet
{
  public P_K10A(long pageNo, long multNo)
    : base(pageNo, multNo)
  {
  }

  #region Calculation

  /// <summary>
  /// Order matters: if UpdatePage2 ran first, it would read stale page 1 values for fields
  /// 207000013 and 207000024.
  /// </summary>
  public override void SumAll()
  {
    UpdatePage1();
    UpdatePage2();
  }

  #region Page 1

  public void UpdatePage1()
  {
    //Store for later variable comparison
    double p1_9 = GetField(207000022); //Kvarvarande underskott
    double p1_18 = GetField(207000033); //Outnyttjat grundavdrag vid underskott


    //1
    SetField(207000010, GetField(207000006) * 0.0127);

    //2
    SetField(207000011, GetField(207000015) * 1.0127);

    //3
    SetField(207000012, GetField(207000010) + GetField(207000011));

    //4
    if (!IsXSet(207000016))
    {
      if (GetField(207000907) != 0)
      {
        SetField(207000013, GetField(207000012) * (1 - GetField(207000905) / GetField(207000907))); //(1.2 * (1-days till 1 jan/days in tax year))
      }
      else
      {
        // This branch also keeps the division above from dividing by zero.
        SetField(207000013, GetField(207000012)); //Same value as 3
      }
    }
    else
    {
      SetField(207000013, 0);
    }

    //5
    SetField(207000014, GetField(207000012) - GetField(207000013));

    //9
    SetField(207000021, GetField(207000014)); //Same value as 5

    //10
    if (GetField(207000020) + GetField(207000021) == 0 || GetField(207000020) == GetField(207000021))
    {
      // A zero sum with unequal values, for example 5 and -5, also lands here and zeroes both
      // fields.
      SetField(207000022, 0);
      SetField(207000023, 0);
    }
    else if (GetField(207000020) > GetField(207000021))
    {
      // The excess is capped at 5535000. For example, 8000000 against 1000000 gives 7000000, which
      // is capped to 5535000.
      SetField(207000022, CTMath.MinValue(5535000, GetField(207000020) - GetField(207000021))); //Kvarvarande underskott
      SetField(207000023, 0); //Nettinäringsinkomst
    }
    else if (GetField(207000020) < GetField(207000021))
    {
      // Equal values, like a zero sum, are caught by the first branch, which sets both fields to
      // 0.
      SetField(207000023, CTMath.AbsNegValue(GetField(207000020) - GetField(207000021))); //Nettinäringsinkomst
      SetField(207000022, 0); //Kvarvarande underskott
    }

    //11
    if (GetField(207000907) > GetField(207000905))
    {
      // If 207000907 is not greater than 207000905, field 207000024 is not written here and keeps
      // its previous value.
      SetField(207000024, GetField(207000023) * (1 - GetField(207000905) / GetField(207000907))); //(16.2 * (1-days till 1 jan/days in tax year))
    }

    //11b
    if (!IsXSet(207000016))
    {
      SetField(207000024, 0);
    }

    //18
    SetField(207000025, CTMath.PosValue(GetField(207000023) - GetField(207000024)));

    //19
    SetField(207000030, GetField(207000020));

    //20
    SetField(207000031, GetField(207000022));

    //21
    SetField(207000032, CTMath.PosValue(GetField(207000030) - GetField(207000031)));

    //22
    if (GetField(207000014) > GetField(207000032))
    {
      SetField(207000040, GetField(207000032) * 2.0 / 3);
    }
    else
    {
      SetField(207000040, GetField(207000014) * 2.0 / 3);
    }

    //23
    SetField(207000041, CTMath.MaxValue(0, GetField(207000032) - GetField(207000014)));

    //24
    SetField(207000033, GetField(207000040) + GetField(207000041));

    // The exact double comparison means any change to either field triggers the linked-form
    // recalculation.
    if (p1_9 != GetField(207000022) || p1_18 != GetField(207000033))
    {
      SumLinkedForms(102, 207);
    }
  }
  #endregion Page 1

  #region Page 2

  public void UpdatePage2()
  {
    //Store for later variable comparison
    double p2_13 = GetField(207005013); //Underskottsavdrag
    double p2_6_24 = GetField(207005024); //Ersättningsfond
    double p2_6_42 = GetField(207005042);

    //1
    if (GetField(207000006) != 0)
    {
      if (GetField(207000907) != 0)
      {
        SetField(207005011, GetField(207000006) * (1 - (GetField(207000905) / GetField(207000907)))); //(15.1 * (1-days till 1 jan/days in tax year))
        SetReadOnlyOnControls(true, true, 207005011);
      }
      else
      {
        // Without proration the field stays editable: it defaults to 207000006 when zero and is
        // then clamped so it never exceeds 207000006.
        if (GetField(207005011) == 0)
        {
          SetField(207005011, GetField(207000006));
        }
        SetField(207005011, CTMath.MinValue(GetField(207000006), GetField(207005011)));
        SetReadOnlyOnControls(false, false, 207005011);
      }
    }

    //2
    double diff = GetField(207005010) - GetField(207005011);
    // Splits the difference so that at most one of 207005012 and 207005013 is nonzero. For
    // example, 500 minus 800 gives 0 and 300.
    if (diff > 0)
    {
      SetField(207005012, diff);
      SetField(207005013, 0);
    }
    else if (diff < 0)
    {
      SetField(207005012, 0);
      SetField(207005013, CTMath.AbsValue(diff));
    }
    else if (diff == 0)
    {
      SetField(207005012, 0);
      SetField(207005013, 0);
    }

    //3
    SetField(207005020, GetField(207005010));

    //4
    SetField(207005021, GetField(207005011));

    //5 Att ta in från P1:12b (16)
    double ejNisLvfFactor = 0;
    if (!IsXSet(207000016))
    {
      ejNisLvfFactor = GetField(207000013);
      SetField(207005022, 0);
      SetField(207005023, ejNisLvfFactor);
    }
    else
    {
      ejNisLvfFactor = GetField(207000024);
      SetField(207005022, ejNisLvfFactor);
      SetField(207005023, 0);
    }

    //6
    double ersFondRaw = CTMath.PosValue(GetField(207005020) - GetField(207005021) - GetField(207005022) - GetField(207005023));
    double kommSkattMax = 61500;
    // The cap is 6150000 minus field 207005025, floored at zero. For example, with 6000000 in
    // 207005025 the result is at most 150000.
    SetField(207005024, CTMath.PosValue(CTMath.MinValue(ersFondRaw, 100 * kommSkattMax - GetField(207005025))));

    //7
    SetField(207005030, GetField(207005012));

    //8
    SetField(207005031, GetField(207005024));

    //9
    SetField(207005032, CTMath.PosValue(GetField(207005030) - GetField(207005031)));

    //10
    SetField(207005041, CTMath.PosValue(GetField(207005032) - GetField(207005022) - GetField(207005023)));

    //11
    if (GetField(207005013) != 0)
    {
      SetField(207005040, 0);
      SetField(207005042, 0);
    }
    else
    {
      double p2_10 = GetField(207005032);
      if (ejNisLvfFactor < p2_10)
      {
        p2_10 = ejNisLvfFactor;
      }
      SetField(207005040, p2_10 * 2.0 / 3);
      SetField(207005042, GetField(207005040) + GetField(207005041));
    }

    // Same change check as page 1, here over three snapshot fields.
    if (p2_13 != GetField(207005013) || p2_6_24 != GetField(207005024) || p2_6_42 != GetField(207005042))
    {
      SumLinkedForms(102, 207);
    }
  }

  #endregion Page 2

  #endregion Calculation
}

#endregion Generated
