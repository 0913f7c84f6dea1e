/*
 * Worksheet for form 222 that on opening stamps the barcode into 222000799 and splits RakenAr into
 * 222000003 and 222000004. On edits it checks the two year fields and the two person-number
 * fields; it keeps no totals of its own.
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
  public class P_N7P4_1 : WinSkattFormWorksheet
  {
    public P_N7P4_1(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }

    public override int PreProcessForm()
    {
      base.PreProcessForm();

      SetField(222000799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(222, "1"));
      
      // The split keeps the first two '-'-separated pieces, so "A-B" puts "A" in 222000003 and "B"
      // in 222000004.
      if ( WinSkattMain.Instance.AppData.RakenAr.Length > 0 )
      {
        string[] TmpArr = WinSkattMain.Instance.AppData.RakenAr.Split('-');
        SetField(222000003, TmpArr[0]);
        SetField(222000004, TmpArr[1]);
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
        case 222000003: //Cell M12
        case 222000004: //Cell L14
          // Both year fields are checked with 222000004 as the second argument. Clearing a field
          // drops its user-changed mark, and entering a value sets it.
          CheckRYear(controlNo, 222000004);
          if (EmptyField(controlNo))
          {
            SetUserChangedField(controlNo, false);
          }
          else
          {
            SetUserChangedField(controlNo);
          }
          break;
        case 222000011: //Cell L18
        case 222000021: //Cell L21
          CheckPersonNumber(controlNo);
          break;
      } //end switch

      return 0;
    }

    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      // A right-button press is routed to the base ProcessButtonClicked with the control number
      // only.
      base.ProcessButtonClicked(controlNo);
      return 0;
    }
  }

}
