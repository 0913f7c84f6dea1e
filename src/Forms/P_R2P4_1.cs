/*
 * Runs the first page of form 183 on top of P_R2P4, whose SumAll does the calculation. When the
 * page opens, it writes the barcodes for pages "1" and "2", copies the two RakenAr halves into
 * year fields on both pages, and runs SumAll. After that, a fixed set of amount controls
 * recomputes, and 183000052 goes to CheckDate.
 */
using System;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreFormModel;
using CoreCommonTypes;
using CoreInfo;

namespace Forms
{
  public class P_R2P4_1 : P_R2P4
  {
    public P_R2P4_1(long pageNo, long multNo) : base(pageNo, multNo) { }

    public override int PreProcessForm()
    {
      base.PreProcessForm();
      // Both page barcodes are set here, so page 2's barcode field is filled even when only page 1
      // is processed.
      SetField(183000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(183L, "1"));
      SetField(183005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(183L, "2"));

      // RakenAr is split on '-', and index 1 is read, so a non-empty value must contain a hyphen.
      // For "A-B", A goes to 183000002 and 183005004, and B goes to 183000003 and 183005005.
      if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
      {
        string RakenArFirstYear = WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' })[0];
        string RakenArSecondYear = WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' })[1];

        SetField(183000002, RakenArFirstYear);
        SetField(183000003, RakenArSecondYear);

        SetField(183005004, RakenArFirstYear);
        SetField(183005005, RakenArSecondYear);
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

      // Only the listed controls trigger SumAll, and 183000052 alone is passed to CheckDate. Any
      // other control only gets the base handling.
      switch (controlNo)
      {
        case 183000010:
        case 183000011:
        case 183000012:
        case 183000013:
        case 183000014:
        case 183000015:
        case 183000016:
        case 183000017:
        case 183000018:
        case 183000019:
        case 183000020:
        case 183000021:
        case 183000030:
        case 183000031:
        case 183000032:
        case 183000033:
        case 183000034:
        case 183000035:
        case 183000036:
        case 183000037:
        case 183000038:
        case 183000039:
        case 183000040:
        case 183000041:
        case 183000042:
        case 183000043:
        case 183000060:
        case 183000061:
        case 183000070:
        case 183000071:
        case 183000072:
        case 183000073:
        case 183000074:
        case 183000075:
        case 183000080:
        case 183000081:
        case 183000082:
        case 183000083:
        case 183000084:
        case 183000085:
        case 183000086:
        case 183000087:
        case 183000088:
        case 183000090:
        case 183000091:
        case 183000092:
        case 183000093:
        case 183000094:
        case 183000095:
        case 183000096:
          SumAll();
          break;
        case 183000052:
          CheckDate(controlNo, 0);
          break;
        default:
          break;
      }

      return 0;
    }

    /// <summary>
    /// The choice argument is unused, and the base handler is skipped in favour of
    /// ProcessButtonClicked.
    /// </summary>
    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      ProcessButtonClicked(controlNo);
      return 0;
    }
  }
}
