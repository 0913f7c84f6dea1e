/*
 * Runs page 2 of form 194 on top of P_R3P4. When the page opens, it writes the page-2 barcode, the
 * RakenAr halves and BasInfo.PersonNo, then runs UpdatePage2. Most listed controls rerun
 * UpdatePage2, and 194005069 and 194005070 first call UpdatePFond(true).
 */
using System;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreFormModel;
using CoreCommonTypes;
using CoreInfo;

namespace Forms
{
  public class P_R3P4_2 : P_R3P4
  {
    public P_R3P4_2(long pageNo, long multNo) : base(pageNo, multNo) { }

    public override int PreProcessForm()
    {
      base.PreProcessForm();
      SetField(194005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(194L, "2"));


      // A non-empty RakenAr must contain '-', because element 1 is read; its halves go to
      // 194005004 and 194005005.
      if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
      {
        string RakenArFirstYear = WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' })[0];
        string RakenArSecondYear = WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' })[1];


        SetField(194005004, RakenArFirstYear);
        SetField(194005005, RakenArSecondYear);
      }

      SetField(194005010, WinSkattMain.Instance.BasInfo.PersonNo);

      UpdatePage2();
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

      // Of the first group, only 194005069 and 194005070 call UpdatePFond(true), and they do so
      // before UpdatePage2. The second group reruns UpdatePage2 alone. Unlisted controls such as
      // 194005010 get only the base handling.
      switch (controlNo)
      {
        case 194005020:
        case 194005023:
        case 194005024:
        case 194005025:
        case 194005026:
        case 194005027:
        case 194005028:
        case 194005029:
        case 194005030:
        case 194005031:
        case 194005032:
        case 194005033:
        case 194005034:
        case 194005035:
        case 194005036:
        case 194005039:
        case 194005040:
        case 194005041:
        case 194005042:
        case 194005043:
        case 194005044:
        case 194005045:
        case 194005053:
        case 194005054:
        case 194005055:
        case 194005056:
        case 194005057:
        case 194005058:
        case 194005059:
        case 194005060:
        case 194005061:
        case 194005062:
        case 194005063:
        case 194005064:
        case 194005065:
        case 194005066:
        case 194005069:
        case 194005070:
          if (controlNo == 194005069 || controlNo == 194005070)
            UpdatePFond(true);
          UpdatePage2();
          break;
        case 194005071:
        case 194005072:
        case 194005074:
        case 194005075:
          UpdatePage2();
          break;
        default:
          break;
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
