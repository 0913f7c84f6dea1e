/*
 * Worksheet for form 242, whose fields the form 241 worksheet sums through its N4 link. Opening
 * stamps the barcode and the RakenAr parts. Edits trigger person-number and year checks, the
 * division in SumAll and, for fields that parent forms use, a re-sum through SumFatherForm.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;

using WinSkattMainClass;
using CommonWinSkattFunctions;
using WinSkattInfo;

namespace Forms
{
  public class P_N4P4_1 : WinSkattFormWorksheet
  {
    public P_N4P4_1(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }

    public override int PreProcessForm()
    {
      base.PreProcessForm();

      SetField(242000799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(242, "1"));

      // The first two '-'-separated pieces of RakenAr fill 242000008 and 242000009 on every open.
      if ( WinSkattMain.Instance.AppData.RakenAr.Length > 0 )
      {
        string[] TmpArr = WinSkattMain.Instance.AppData.RakenAr.Split('-');
        SetField(242000008, TmpArr[0]);
        SetField(242000009, TmpArr[1]);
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

      switch (controlNo)
      {
        case 242000003:
        case 242000032:
        case 242000062: //Cell L19
          CheckPersonNumber(controlNo);
          break;
        case 242000008:
        case 242000009: //Cell L21
          // Both year fields are checked with 242000009 as the second argument. An emptied field
          // then loses its user-changed mark, and any other value sets it.
          CheckRYear(controlNo, 242000009);
          if (EmptyField(controlNo))
          {
            SetUserChangedField(controlNo, false);
          }
          else
          {
            SetUserChangedField(controlNo);
          }
          break;
        case 242000033:
        case 242000034:
        // These fields feed SumAll and also parent totals; 242000034 and 242000112 are among the
        // fields summed into form 241, so both updates are needed.
        case 242000112: //Cell M43,5
          SumAll();
          SumFatherForm();
          break;
        case 242000004:
        case 242000005:
        case 242000030:
        case 242000031:
        case 242000035:
        case 242000110:
        case 242000111:
        case 242000113:
          SumAll();
          break;
        // 242000152 is not used by SumAll, so only the parents are re-summed.
        case 242000152: //Cell M43,15
          SumFatherForm();
          break;
      } //end switch

      return 0;
    }

    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      base.ProcessButtonClicked(controlNo);
      return 0;
    }

    public override void SumAll()
    {
      // 242000035 is DivideraMedAntal of 242000034 by 242000030 when 242000034 holds anything,
      // otherwise of 242000033 by 242000030, so 242000034 takes precedence.
      if( IsAnythingInField(242000034))
        SetField(242000035, DivideraMedAntal(242000034, 242000030));
      else
        SetField(242000035, DivideraMedAntal(242000033, 242000030));
    }

    private void SumFatherForm()
    {
      // Only the first existing form among 216, 213 and 196 is re-summed, checked in that order.
      // Form 241 is re-summed separately whenever it exists.
      if( FormExist(216))
        SumLinkedForms(216, 242, false);
      else if( FormExist(213))
        SumLinkedForms(213, 242, false);
      else if (FormExist(196))
        SumLinkedForms(196, 242, false);

      if (FormExist(241))
        SumLinkedForms(241, 242, false);
    }
  }

}
