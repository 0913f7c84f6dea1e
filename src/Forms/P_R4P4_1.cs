/*
 * Runs page 1 of form 219 on top of P_R4P4. When the page opens, it writes both page barcodes,
 * BasInfo.PersonNo into 219000020 and the RakenAr halves into both pages' year fields, then runs
 * SumAll. Every later control change, whatever its number, calls UpdatePage1 after the base
 * handling.
 */
using System;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreFormModel;
using CoreCommonTypes;
using CoreInfo;

namespace Forms
{
  public class P_R4P4_1 : P_R4P4
  {
    public P_R4P4_1(long pageNo, long multNo) : base(pageNo, multNo) { }

    public override int PreProcessForm()
    {
      base.PreProcessForm();

      SetField(219000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(219L, "1"));
      SetField(219005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(219L, "2"));

      SetField(219000020, WinSkattMain.Instance.BasInfo.PersonNo);


      // Index 1 of the split is read, so a non-empty RakenAr must contain a '-'.
      if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
      {
        string RakenArFirstYear = WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' })[0];
        string RakenArSecondYear = WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' })[1];

        SetField(219000002, RakenArFirstYear);
        SetField(219000003, RakenArSecondYear);

        SetField(219005002, RakenArFirstYear);
        SetField(219005003, RakenArSecondYear);
      }

      SumAll();
      return 0;
    }

    public override int PostProcessForm()
    {
      base.PostProcessForm();
      return 0;
    }

    /// <summary>
    /// There is no filtering by control number, so even non-amount fields trigger UpdatePage1.
    /// </summary>
    public override int ProcessControl(long controlNo)
    {
      base.ProcessControl(controlNo);
      UpdatePage1();

      return 0;
    }

    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      ProcessButtonClicked(controlNo);
      return 0;
    }
  }
}
