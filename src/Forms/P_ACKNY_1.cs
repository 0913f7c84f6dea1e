/*
 * Fills a read-only worksheet with labelled rows of figures. The figures come from instance 1 of
 * form 910 or are derived from it: amounts listed by income year, their sum and average, a
 * "Skiktgränsökning" amount, a calculation base, a 20 percent tax per year and its total.
 * PreProcessForm clears every row through ResetFields. It then moves a control-number cursor down
 * the sheet in steps of 10; each row has a text control at the cursor and a value control one
 * above it. SetRow writes one row and returns the next cursor, and most steps then overwrite that
 * row's text and bold it by addressing the cursor minus 10. Rows are written only for non-zero
 * inputs, so later rows move up when earlier ones are skipped.
 */
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreWarningManager;
using CoreSharedResources;
using CoreCommonTypes;
using CoreMain;
using WinSkattMainClass;

namespace Forms
{
  public class P_ACKNY_1 : WinSkattFormWorksheet
  {
    /// <summary>
    /// Base year for the row labels; earlier years come from parsing it and subtracting 1 to 9,
    /// which gives 2017 down to 2009.
    /// </summary>
    private const string TaxYear = "2018";

    #region Constructors

    public P_ACKNY_1(long pageNo, long multNo) : base(pageNo, multNo)
    {
    }

    #endregion

    #region Actions

    /// <summary>
    /// ResetFields runs before anything is written, so rows left from an earlier run with more
    /// non-zero inputs do not remain below a shorter layout.
    /// </summary>
    public override int PreProcessForm()
    {
      base.PreProcessForm();

      ResetFields();
      SetField(957000001, WinSkattMain.Instance.BasInfo.Name);
      SetField(957000002, WinSkattMain.Instance.BasInfo.PersonNo);
      // All remaining rows depend on form 910 instance 1; without it the sheet shows only name and
      // person number, and 957000011 keeps its reset 0.
      if (FormExist(910, 1))
      {
        SetField(957000011, GetField(910000048, 1)); // Årsbelopp_957000011

        // Cursor for the next row; each row takes ten control numbers, with text at the cursor and
        // the value at cursor + offset.
        long ctrlNo = 957000020;
        int offset = 1;

        if (GetField(910000046, 1) != 0)
        {
          // SetRow gets empty text and the label is written afterwards to ctrlNo - 10, because the
          // returned cursor already points at the next row.
          ctrlNo = SetRow(ctrlNo, "", GetField(910000046, 1), offset);
          (GetControlObject(ctrlNo - 10) as TextBox).FontWeight = FontWeights.Bold;
          SetField(ctrlNo - 10, "Antal fördelningsår bakåt:");
        }

        if (GetField(910000047, 1) != 0)
        {
          ctrlNo = SetRow(ctrlNo, "", GetField(910000047, 1), offset);
          (GetControlObject(ctrlNo - 10) as TextBox).FontWeight = FontWeights.Bold;
          SetField(ctrlNo - 10, "Antal framtida fördelningsår:");
        }

        // Leaves one empty row as a separator, whether or not the rows above were written.
        ctrlNo = ctrlNo + 10;
        
        if (GetField(910000048, 1) != 0)
        {
          if (GetField(910000046, 1) != 0 || GetField(910000047, 1) != 0)
          {
            // The divisor CTMath.MinValue(10, backward + forward) is reused throughout; the guard
            // above requires at least one of the two counts to be non-zero before dividing.
            ctrlNo = SetRow(ctrlNo, "", GetField(910000048, 1) /
                            CTMath.MinValue(10, GetField(910000046, 1) + GetField(910000047, 1)), offset);
            (GetControlObject(ctrlNo - 10) as TextBox).FontWeight = FontWeights.Bold;
            SetField(ctrlNo - 10, "Årsbelopp:");
          }
        }

        ctrlNo = ctrlNo + 10;

        // The income section opens only if at least one of the nine fields 910000037 to 910000045
        // is non-zero; a non-zero 910005002 alone does not open it.
        if (GetField(910000037, 1) != 0 ||
            GetField(910000038, 1) != 0 ||
            GetField(910000039, 1) != 0 ||
            GetField(910000040, 1) != 0 ||
            GetField(910000041, 1) != 0 ||
            GetField(910000042, 1) != 0 ||
            GetField(910000043, 1) != 0 ||
            GetField(910000044, 1) != 0 ||
            GetField(910000045, 1) != 0)
        {
          (GetControlObject(ctrlNo) as TextBox).FontWeight = FontWeights.Bold;
          // The header is written directly rather than through SetRow, so its value control keeps
          // the 0 from ResetFields.
          SetField(ctrlNo, "Beskattningsbar förvärvsinkomst:");
          ctrlNo = ctrlNo + 10;

          double val = 0.0;
          double tot = 0.0;
          // Stays 0 unless a year-count branch below assigns it, so unmatched counts add nothing
          // to the base.
          long skgOkn = 0;
         
          if ((val = GetField(910005002, 1)) != 0)
          {
            // The current-year row excludes field 910000048, the amount shown in 957000011. For
            // example, 400000 minus 50000 shows 350000, and the same difference goes into tot.
            ctrlNo = SetRow(ctrlNo, "Inkomståret " + TaxYear + " (fördelningsbelopp ej medräknat)",
                            GetField(910005002, 1) - GetField(910000048, 1), offset);
            tot += GetField(910005002, 1) - GetField(910000048, 1);
          }
          // This separator is added even when the current-year row is skipped.
          ctrlNo = ctrlNo + 10;

          // Years run from 910000045 (TaxYear - 1) down to 910000037 (TaxYear - 9); a zero year
          // produces no row, and the following years move up.
          if ((val = GetField(910000045, 1)) != 0)
          {
            ctrlNo = SetRow(ctrlNo, "Inkomståret " + FormatString.LongToString(long.Parse(TaxYear) - 1),
                            GetField(910000045, 1), offset);
            tot += val;
          }

          if ((val = GetField(910000044, 1)) != 0)
          {
            ctrlNo = SetRow(ctrlNo, "Inkomståret " + FormatString.LongToString(long.Parse(TaxYear) - 2),
                            GetField(910000044, 1), offset);
            tot += val;
          }

          if ((val = GetField(910000043, 1)) != 0)
          {
            ctrlNo = SetRow(ctrlNo, "Inkomståret " + FormatString.LongToString(long.Parse(TaxYear) - 3),
                            GetField(910000043, 1), offset);
            tot += val;
          }
          
          if ((val = GetField(910000042, 1)) != 0)
          {
            ctrlNo = SetRow(ctrlNo, "Inkomståret " + FormatString.LongToString(long.Parse(TaxYear) - 4),
                            GetField(910000042, 1), offset);
            tot += val;
          }
          
          if ((val = GetField(910000041, 1)) != 0)
          {
            ctrlNo = SetRow(ctrlNo, "Inkomståret " + FormatString.LongToString(long.Parse(TaxYear) - 5),
                            GetField(910000041, 1), offset);
            tot += val;
          }

          if ((val = GetField(910000040, 1)) != 0)
          {
            ctrlNo = SetRow(ctrlNo, "Inkomståret " + FormatString.LongToString(long.Parse(TaxYear) - 6),
                            GetField(910000040, 1), offset);
            tot += val;
          }
          
          if ((val = GetField(910000039, 1)) != 0)
          {
            ctrlNo = SetRow(ctrlNo, "Inkomståret " + FormatString.LongToString(long.Parse(TaxYear) - 7),
                            GetField(910000039, 1), offset);
            tot += val;
          }
          if ((val = GetField(910000038, 1)) != 0)
          {
            ctrlNo = SetRow(ctrlNo, "Inkomståret " + FormatString.LongToString(long.Parse(TaxYear) - 8),
                            GetField(910000038, 1), offset);
            tot += val;
          }
          
          if ((val = GetField(910000037, 1)) != 0)
          {
            ctrlNo = SetRow(ctrlNo, "Inkomståret " + FormatString.LongToString(long.Parse(TaxYear) - 9),
                            GetField(910000037, 1), offset);
            tot += val;
          }
          
          // tot is the current-year difference plus every non-zero earlier year; this Summa row is
          // always written once the section is open.
          ctrlNo = SetRow(ctrlNo, "", tot, offset);
          (GetControlObject(ctrlNo - 10) as TextBox).FontWeight = FontWeights.Bold;
          SetField(ctrlNo - 10, "Summa:");
          ctrlNo = ctrlNo + 10;

          double numYears = GetField(910000046, 1);
          double numYears2 = GetField(910000047, 1);
          
          if (numYears != 0 || numYears2 != 0)
          {
            ctrlNo = SetRow(ctrlNo, "", tot / CTMath.MinValue(10, GetField(910000046, 1) + GetField(910000047, 1)), offset);
            (GetControlObject(ctrlNo - 10) as TextBox).FontWeight = FontWeights.Bold;
            SetField(ctrlNo - 10, "Genomsnittsinkomst:");
          }
          
          // With only backward years, the count's pair picks the field subtracted from 910010007:
          // 3-4 uses 910010004, 5-6 uses 910010003, 7-8 uses 910010002 and 9-10 uses 910010001.
          // Each field is truncated to long before subtracting, and any other count leaves skgOkn
          // at 0.
          if (numYears != 0 && numYears2 == 0)
          {
            if(numYears == 3 || numYears == 4)
              skgOkn = (long) GetField(910010007, 1) - (long) GetField(910010004, 1);
            else if(numYears == 5 ||numYears == 6)
              skgOkn = (long) GetField(910010007, 1) - (long) GetField(910010003, 1);
            else if(numYears == 7 ||numYears == 8)
              skgOkn = (long) GetField(910010007, 1) - (long) GetField(910010002, 1);
            else if(numYears == 9 ||numYears == 10)
              skgOkn = (long) GetField(910010007, 1) - (long) GetField(910010001, 1);
            else if(numYears == 1 ||numYears == 2)
              skgOkn = 0;
            
            ctrlNo = SetRow(ctrlNo, "", skgOkn, offset);
            (GetControlObject(ctrlNo - 10) as TextBox).FontWeight = FontWeights.Bold;
            SetField(ctrlNo - 10, "Skiktgränsökning:");
          }
           else if (numYears == 0 && numYears2 != 0)
          {
            // With only forward years the row value is 0; SetShowZero targets ctrlNo - 9, the
            // value control of the row just written, so the zero is shown.
            ctrlNo = SetRow(ctrlNo, "", 0, offset);
            SetShowZero(true, ctrlNo-9);
            (GetControlObject(ctrlNo - 10) as TextBox).FontWeight = FontWeights.Bold;
            SetField(ctrlNo - 10, "Skiktgränsökning:");
          }
          
          // At most one of these three blocks runs, and none runs when both counts are zero. Here
          // the difference backward minus forward picks the pair: 7 backward and 2 forward give 5,
          // so 910010007 minus 910010003. A difference of zero or less gives 0.
          if (numYears != 0 && numYears2 != 0)
          {
            if(numYears - numYears2 == 3 || numYears - numYears2 == 4)
              skgOkn = (long) GetField(910010007, 1) - (long) GetField(910010004, 1);
            else if(numYears - numYears2 == 5 ||numYears - numYears2 == 6)
              skgOkn = (long) GetField(910010007, 1) - (long) GetField(910010003, 1);
            else if(numYears - numYears2 == 7 ||numYears - numYears2 == 8)
              skgOkn = (long) GetField(910010007, 1) - (long) GetField(910010002, 1);
            else if(numYears - numYears2 == 9 ||numYears - numYears2 == 10)
              skgOkn = (long) GetField(910010007, 1) - (long) GetField(910010001, 1);
            else if(numYears - numYears2 == 1 ||numYears - numYears2 == 2)
              skgOkn = 0;
            else if (numYears-numYears2 <= 0)
              skgOkn = 0;
            
            ctrlNo = SetRow(ctrlNo, "", skgOkn, offset);
            (GetControlObject(ctrlNo - 10) as TextBox).FontWeight = FontWeights.Bold;
            SetField(ctrlNo - 10, "Skiktgränsökning:");
          }

          // Repeats the per-year share row from the upper part, directly above the base that adds
          // it.
          if (GetField(910000048, 1) != 0)
          {
            if (GetField(910000046, 1) != 0 || GetField(910000047, 1) != 0)
            {
              ctrlNo = SetRow(ctrlNo, "", GetField(910000048, 1) /
                              CTMath.MinValue(10, GetField(910000046, 1) + GetField(910000047, 1)), offset);
              (GetControlObject(ctrlNo - 10) as TextBox).FontWeight = FontWeights.Bold;
              SetField(ctrlNo - 10, "Årsbelopp:");
            }
          }

          if (GetField(910000048, 1) != 0)
          {
            if (GetField(910000046, 1) != 0 || GetField(910000047, 1) != 0)
            {
              // Base = average + skgOkn + 910000048 / divisor. For example, tot 300000, divisor 5,
              // skgOkn 20000 and 910000048 = 50000 give 60000 + 20000 + 10000 = 90000.
              double beraknunderlag = (tot / CTMath.MinValue(10, GetField(910000046, 1) + GetField(910000047, 1))) + skgOkn +
                                      ((GetField(910000048, 1) /
                                        CTMath.MinValue(10, GetField(910000046, 1) + GetField(910000047, 1))));
                 
              ctrlNo = SetRow(ctrlNo, "", beraknunderlag, offset);
              (GetControlObject(ctrlNo - 10) as TextBox).FontWeight = FontWeights.Bold;
              SetField(ctrlNo - 10, "Beräkningsunderlag:");
              ctrlNo = ctrlNo + 10;
              
              (GetControlObject(ctrlNo) as TextBox).FontWeight = FontWeights.Bold;
              SetField(ctrlNo, "Skatt per fördelningsår:");
              ctrlNo = ctrlNo + 10;
              
              // Tax per year is 20 percent of the base above field 910010007, passed through
              // CTMath.PosValue; a base of 90000 with 50000 in that field gives 8000. The text
              // shows the rounded base, while the value uses the unrounded one.
              ctrlNo = SetRow(ctrlNo, "20% av (" +
                                      FormatString.DoubleToString(CTMath.Round(beraknunderlag)) + " - " +
                                      FormatString.DoubleToString(GetField(910010007, 1)) + ")",
                CTMath.PosValue(0.2 * (beraknunderlag - GetField(910010007, 1))), offset);
              
              ctrlNo = ctrlNo + 10;

              (GetControlObject(ctrlNo) as TextBox).FontWeight = FontWeights.Bold;
              SetField(ctrlNo, "Total skatt på ackumulerad inkomst:");
              // The next row multiplies the per-year tax by the same divisor, so 8000 x 5 gives
              // 40000. Its text uses the rounded per-year tax, while the value multiplies the
              // unrounded one.
              ctrlNo = ctrlNo + 10;
              
              // The multiplier is the sum of backward and forward years, capped at 10 like the
              // divisors above.
              ctrlNo = SetRow(ctrlNo, FormatString.DoubleToString(CTMath.PosValue(CTMath.Round(0.2 * (beraknunderlag - GetField(910010007, 1)))))+ " x " +
                                      FormatString.DoubleToString(CTMath.MinValue(10, (GetField(910000046, 1) + GetField(910000047, 1)))),
                CTMath.PosValue(0.2 * (beraknunderlag - GetField(910010007, 1))) * CTMath.MinValue(10, (GetField(910000046, 1) + GetField(910000047, 1))), offset);
              
              ctrlNo = ctrlNo + 10;

              // Both writes go to text controls, so the value controls of these rows stay at their
              // reset 0.
              if (GetField(910005008, 1) + GetField(910005085, 1) != 0)
              {
                SetField(ctrlNo, "Om särskild skatteberäkning inte gjorts skulle din statliga skatt ha blivit ");
                ctrlNo = ctrlNo + 10;
                SetField(ctrlNo, FormatString.DoubleToString(GetField(910005008, 1) + GetField(910005085, 1)) + " kr");
                ctrlNo = ctrlNo + 10;
              }
            }
          }
        }

        // This line sits outside the income section, so it also appears when no earlier-year
        // amount is non-zero; it is written at the current cursor without advancing it.
        if (GetField(910005085, 1) != 0)
        {
          SetField(ctrlNo, "Ackumulerad inkomst har sänkt din statliga inkomstskatt med " +
                           FormatString.DoubleToString(GetField(910005085, 1)) + " kr");
        }
      }

      return 0;
    }

    public override int PostProcessForm()
    {
      base.PostProcessForm();

      return 0;
    }

    public override int ProcessControl(long controlNo)
    {
      base.ProcessControl(controlNo);

      return 0;
    }

    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      base.ProcessButtonClicked(controlNo);

      return 0;
    }

    /// <summary>
    /// The two handled buttons run after base handling; any other control number gets only the base
    /// behaviour.
    /// </summary>
    public override int ProcessButtonClicked(long controlNo)
    {
      base.ProcessButtonClicked(controlNo);

      var forms = new List<Form>();

      switch (controlNo)
      {
        case 957000500:
          CloseDialog(Canvas);
          break;
        case 957000501:
          // Fetches this form's own instance by FormNo and MultNo and passes it to Print as a
          // one-item list, which is emptied afterwards.
          var form = WinSkattMain.Instance.FormModel.GetForm(FormNo, MultNo);
          forms.Add(form);
          WinSkattMain.Instance.Print(forms, true, true, false);
          forms.Clear();
          break;
      }

      return 0;
    }

    /// <summary>
    /// Clears the 31 rows from 957000020 to 957000320, setting text to "" and the value at +1 to 0,
    /// which matches the offset of 1 used by every SetRow call; it also clears the header fields
    /// and the text controls 957000330 and 957000340.
    /// </summary>
    private void ResetFields()
    {
      SetField(957000001, "");
      SetField(957000002, "");
      SetField(957000011, 0);

      SetField(957000330, "");
      SetField(957000340, "");

      for (long cNo = 957000020; cNo <= 957000320; cNo = cNo + 10)
      {
        SetField(cNo, "");
        SetField(cNo + 1, 0);
      }
    }

    /// <summary>
    /// Writes text at cNo and the value at cNo + offset, and returns cNo + 10 as the next row;
    /// callers address the filled row as the returned number minus 10.
    /// </summary>
    private long SetRow(long cNo, string text, double value, int offset)
    {
      SetField(cNo, text);
      SetField(cNo + offset, value);
      return cNo = cNo + 10;
    }
    #endregion
  }
}
