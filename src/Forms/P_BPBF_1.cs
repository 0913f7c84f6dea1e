/*
 * Runs a worksheet that nets several entry fields into one signed result. The result is split into
 * a positive field and a negative field. When either of those changes, forms 135 and 182 are
 * updated through SumLinkedForms.
 */
using CoreInfo;
using CoreCommonTypes;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreMainForm;


namespace Forms
{
  public class P_BPBF_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
  {
    #region constructor(s)
    public P_BPBF_1(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }
    #endregion

    #region public method(s)
    /// <summary>
    ///  Preprocesses the Form.
    /// </summary>
    public override int PreProcessForm()
    {
      base.PreProcessForm();

      return 0;
    }

    /// <summary>
    ///  Postprocesses the Form.
    /// </summary>
    public override int PostProcessForm()
    {
      base.PostProcessForm();

      return 0;
    }

    /// <summary>
    ///  Processes the Control.
    /// </summary>
    public override int ProcessControl(long controlNo)
    {
      base.ProcessControl(controlNo);
      switch (controlNo)
      {
        case 604000020: //Summering
        case 604000021: //Summering
        case 604000022: //Summering
        case 604000023: //Summering
        case 604000024: //Summering
        case 604000025: //Summering
        case 604000027: //Summering
          SumAll();
          break;
        default:
          break;
      }
      return 0;
    }

    /// <summary>
    ///  Processes a right button mouse event (button up/down or double click
    /// </summary>
    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      base.ProcessButtonClicked(controlNo);

      return 0;
    }
    public override void SumAll()
    {
      // The previous values are kept so the linked forms are resummed only when the split actually
      // changes.
      double vFOverskottTidigare = GetField(604000030);
      double vFUnderskottTidigare = GetField(604000031);

      // Fields 020, 021, 025 and 027 are added and 022, 023 and 024 are subtracted. For example,
      // 500 − 800 gives −300.
      double sum = SumFields(new long[]
      {
        604000020,
        604000021,
        604000025,
        604000027
      })
      - SumFields(new long[] {
        604000022,
        604000023,
        604000024
      });

      // The net sum goes through CTMath.PosValue into 604000030 and through CTMath.AbsNegValue
      // into 604000031.
      SetField(604000030, CTMath.PosValue(sum));
      SetField(604000031, CTMath.AbsNegValue(sum));

      // Checking for a change avoids updating forms 135 and 182 when an edit leaves both result
      // fields the same.
      if (GetField(604000030) != vFOverskottTidigare || GetField(604000031) != vFUnderskottTidigare)
      {
        SumLinkedForms(135, 604, false);
        SumLinkedForms(182, 604, false);
      }
    }
    #endregion
  }
}
