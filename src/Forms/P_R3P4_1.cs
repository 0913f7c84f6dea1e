/*
 * Runs page 1 of form 194 on top of P_R3P4. When the page opens, it writes both page barcodes and
 * the RakenAr halves into year fields on pages 1 and 2, then runs SumAll. Later changes in several
 * control ranges recompute, and 194000012 is checked as a date.
 */
using System;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreFormModel;
using CoreCommonTypes;
using CoreInfo;

namespace Forms
{
  public class P_R3P4_1 : P_R3P4
  {
    public P_R3P4_1(long pageNo, long multNo) : base(pageNo, multNo) { }

    public override int PreProcessForm()
    {
      base.PreProcessForm();
      SetField(194000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(194L, "1"));
      SetField(194005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(194L, "2"));

      // Index 1 of the split is read, so a non-empty RakenAr must contain '-'. For "A-B", A fills
      // 194000002 and 194005004, and B fills 194000003 and 194005005.
      if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
      {
        string RakenArFirstYear = WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' })[0];
        string RakenArSecondYear = WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' })[1];

        SetField(194000002, RakenArFirstYear);
        SetField(194000003, RakenArSecondYear);

        SetField(194005004, RakenArFirstYear);
        SetField(194005005, RakenArSecondYear);
      }

      SumAll();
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
      // The ranges 194000020-025, 030-034, 050, 060-061, 070-071 and 080-084 all run SumAll. A
      // control outside these, other than 194000012, does nothing here.
      if (controlNo == 194000012)
      {
        CheckDate(controlNo, 0);
      }
      else if ((controlNo >= 194000020 && controlNo <= 194000025) || (controlNo >= 194000030 && controlNo <= 194000034) || controlNo == 194000050)
      {
        SumAll();
      }
      else if ((controlNo >= 194000060 && controlNo <= 194000061))
      {
        SumAll();
      }
      else if ((controlNo >= 194000070 && controlNo <= 194000071))
      {
        SumAll();
      }
      else if ((controlNo >= 194000080 && controlNo <= 194000084))
      {
        SumAll();
      }

      return 0;
    }

    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      ProcessButtonClicked(controlNo);
      return 0;
    }
  }
}
