/*
 * Recomputes this form's summary fields from other forms in SumAll. If the year field 410000001
 * reads 2018, field 410000050 may be copied and locked from form 910; otherwise form 900 is used.
 * SumAll then walks each instance of forms 661 and 414 that is linked to this form. It sums their
 * amounts into the 410 fields and makes those fields read-only when linked data fills them, or
 * editable again when it does not. At the end an open tax calculation dialog is flagged.
 */
using System;
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CommonWinSkattFunctions;
using WinSkattMainClass;

namespace Forms
{
  /// <summary>
  /// Beskrivning av klassen P_4314
  /// </summary>
  public class P_4314:WinSkattFormWorksheet
  {
    public P_4314(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }

    #region FormProcess-metoder

    #endregion

    #region egna metoder

    public override void SumAll()
    {   
      // Both sides go through StringToLong, so the year field is compared with 2018 as a number;
      // any other value takes the form 900 branch.
      if (CoreCommonTypes.FormatString.StringToLong(GetXField(410000001)) == CoreCommonTypes.FormatString.StringToLong("2018"))
      {
        if (FormExist(910, 1))
        {
          // Field 910010037 of instance 1 is read as "form-mult". The value is taken over only
          // when the form part is 4314 and the mult part equals this instance; the mult part
          // defaults to 1 when absent. A non-numeric mult part makes long.Parse throw.
          String[] s = GetXField(910010037, 1).Split('-');
          long mn = 1;
          if (s.Length > 1)
          {
            mn = long.Parse(s[1]);
          }

          if (s[0].Trim() == "4314" && mn == GetMultNo())
          {            
            SetReadOnlyOnControls(true, true, 410000050);
            SetField(410000050, GetField(910005135, 1));
          }
          else
          {
            SetReadOnlyOnControls(false, false, 410000050);
          }
        }
        else
        {
          SetReadOnlyOnControls(false, false, 410000050);
        }
      }
      else
      {
        if (FormExist(900, 1))
        {
          String[] s = GetXField(900010037, 1).Split('-');
          long mn = 1;
          if (s.Length > 1)
          {
            mn = long.Parse(s[1]);
          }

          if (s[0].Trim() == "4314" && mn == GetMultNo())
          {
            
            SetReadOnlyOnControls(true, true, 410000050);
            SetField(410000050, GetField(900005135, 1));
            
          }
          else
          {
            SetReadOnlyOnControls(false, false, 410000050);
          }
        }
        else
        {
          SetReadOnlyOnControls(false, false, 410000050);
        }
      }

      bool AMH = false, KV = false;

      // The sums run only when form 661 or 414 is linked to this form; otherwise all eight summary
      // fields are made editable.
      if (IsLinked(410, 661) || IsLinked(410, 414))
      {
        double Sum1 = 0;
        double Sum2 = 0;
        double Sum3 = 0;
        double Sum4 = 0;

        double Ctrl20 = 0;
        double Ctrl25 = 0;
        double Ctrl27 = 0;
        double Ctrl28 = 0;

        if (IsLinked(410, 661))
        {
          // All eight fields are locked up front. If no linked instance is found below, the AMH
          // and KV checks unlock them again.
          SetReadOnlyOnControls(true, true, 410000020, 410000021, 410000022, 410000023, 410000024, 410000025, 410000027, 410000028);
          //Visa stängda rader
          long i = 661;
          long j = GetFirstMultNoInForm(i);
          // The walk ends when the next instance number is 0, and only instances linked to this
          // form add to the totals.
          while (j != 0)
          {
            if (FormModel.IsLinkedTo(661, j, 410, GetMultNo()))
            {
              //Bruttolön
              if (IsXSet(661000010, j) && !IsXSet(661000900, j))
              {
                // Rows with 661000010 set add to Sum1 or Sum2, and rows with 661000011 set add to
                // Sum3 or Sum4; 661000900 decides which of each pair. For example, 661000010 set
                // and 661000900 clear adds the amount to Sum1.
                Sum1 += CTMath.PosValue(GetField(661000101, j));
              }
              if (IsXSet(661000010, j) && IsXSet(661000900, j))
              {
                Sum2 += CTMath.PosValue(GetField(661000101, j));
              }
              //Nettolön
              if (IsXSet(661000011, j) && !IsXSet(661000900, j))
              {
                Sum3 += CTMath.PosValue(GetField(661000101, j));
              }
              if (IsXSet(661000011, j) && IsXSet(661000900, j))
              {
                Sum4 += CTMath.PosValue(GetField(661000101, j));
              }

              //Lagstadgad arbetsgivaravgift, Kontrolluppgift 21
              Ctrl20 += GetField(661000098, j);

              //Avdragen A-skatt/F-skatt/S-skatt, Kontrollpunkt 22
              Ctrl25 += GetField(661000056, j);
              //AF Mellanskillnad, Kontrollpunkt 23...
              Ctrl27 += CTMath.AbsNegValue(GetField(661000089, j));

              //...Kontrollpunkt 24
              Ctrl28 += CTMath.PosValue(GetField(661000089, j));

              // AMH records that at least one linked 661 instance was found, and only then are
              // Ctrl25, Ctrl27 and Ctrl28 written below.
              AMH = true;
            }
            j = GetNextMultNoInForm(i, j);

          }
        }
        else
        {
          SetReadOnlyOnControls(false, false, 410000020, 410000021, 410000022, 410000023, 410000024, 410000025, 410000027, 410000028);
        }



        //Har bilagan 414 foten kopplats till 410?

        if (IsLinked(410, 414))
        {
          //Visa data för stängda rader
          long i = 414;
          long j = GetFirstMultNoInForm(i);
          while (j != 0)
          {
            if (FormModel.IsLinkedTo(i, j, 410, GetMultNo()))
            {
              //Bruttolön
              if (!IsXSet(414000900, j) && !IsXSet(414000901, j))
              {
                // For form 414 the flags 414000900 and 414000901 pick the sum. Neither set goes to
                // Sum1, only 901 to Sum2, only 900 to Sum3, and both to Sum4. Form 414 adds to
                // Ctrl20 but not to Ctrl25, Ctrl27 or Ctrl28.
                Sum1 += CTMath.PosValue(GetField(414000075, j));
              }
              if (!IsXSet(414000900, j) && IsXSet(414000901, j))
              {
                Sum2 += CTMath.PosValue(GetField(414000075, j));
              }
              //Nettolön
              if (IsXSet(414000900, j) && !IsXSet(414000901, j))
              {
                Sum3 += CTMath.PosValue(GetField(414000075, j));
              }
              if (IsXSet(414000900, j) && IsXSet(414000901, j))
              {
                Sum4 += CTMath.PosValue(GetField(414000075, j));
              }

              //Lagstadgad arbetsgivaravgift, Kontrollpunkt 21
              Ctrl20 += GetField(414000074, j);

              KV = true;
            }
            j = GetNextMultNoInForm(i, j);

          }
        }

        //LageMellanskillnad
        if (AMH)
        {
          // These three fields come only from form 661, so they are filled and locked only when
          // AMH is true.
          SetReadOnlyOnControls(true, true, 410000025, 410000027, 410000028);
          SetField(410000025, Ctrl25);
          SetField(410000027, Ctrl27);
          SetField(410000028, Ctrl28);
        }
        else
        {
          SetReadOnlyOnControls(false, false, 410000025, 410000027, 410000028);
        }

        //Bruttolön, Kontrollpunkt 17
        if (AMH || KV)
        {
          // Either source is enough to fill and lock the five sum fields.
          SetField(410000020, Sum1);
          SetField(410000021, Sum2);
          SetField(410000022, Ctrl20);
          SetField(410000023, Sum3);
          SetField(410000024, Sum4);
          SetReadOnlyOnControls(true, true, 410000020, 410000021, 410000022, 410000023, 410000024);
        }
        else
        {
          SetReadOnlyOnControls(false, false, 410000020, 410000021, 410000022, 410000023, 410000024);
        }
      }
      else
      {
        SetReadOnlyOnControls(false, false, 410000020, 410000021, 410000022, 410000023, 410000024, 410000025, 410000027, 410000028);
      }

      if (WinSkattMain.Instance.SkatteberakningDialogOpen)
      {
        SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
      }


    }

    #endregion

    #region privata metoder

    #endregion
  }
}
