/*
 * Worksheet for form 223 that keeps 223000081 as the sum of 223000071 and 223000076 and re-sums
 * each existing parent form among 216, 212 and 218 whenever a value they depend on changes.
 * Opening stamps the barcode and the RakenAr parts. SumAll repeats the edit-time calculation when
 * a full recalculation is requested.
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
  public class P_N8P4_1 : WinSkattFormWorksheet
  {
    public P_N8P4_1(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }

    public override int PreProcessForm()
    {
      base.PreProcessForm();

      SetField(223000799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(223, "1"));

      if ( WinSkattMain.Instance.AppData.RakenAr.Length > 0 )
      {
        string[] TmpArr = WinSkattMain.Instance.AppData.RakenAr.Split('-');
        SetField(223000003, TmpArr[0]);
        SetField(223000004, TmpArr[1]);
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
        case 223000003: //Cell M12
        case 223000004: //Cell L14
          // Both year fields are checked with 223000004 as the second argument; an emptied field
          // loses its user-changed mark and a filled one gets it.
          CheckRYear(controlNo, 223000004);
          if (EmptyField(controlNo))
          {
            SetUserChangedField(controlNo, false);
          }
          else
          {
            SetUserChangedField(controlNo);
          }
          break;
        case 223000071:
        case 223000076:
          // With 1200 and 300 entered, 223000081 becomes 1500. The total is written before the
          // parents are re-summed so that they see the new value. Each existing parent is
          // re-summed, not only the first one found.
          SetField(223000081, GetField(223000071) + GetField(223000076));
          if (FormExist(216))
            SumLinkedForms(216, 223, false);
          if (FormExist(212))
            SumLinkedForms(212, 223, false);
          if (FormExist(218))
            SumLinkedForms(218, 223, false);
          break;
        // These fields do not feed 223000081, so only the parent forms are re-summed.
        case 223000091: //Cell L21
        case 223000111: //Cell L23
          if (FormExist(216))
            SumLinkedForms(216, 223, false);
          if (FormExist(212))
            SumLinkedForms(212, 223, false);
          if (FormExist(218))
            SumLinkedForms(218, 223, false);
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

      // Same steps as the edit of 223000071 or 223000076: recompute the total first, then re-sum
      // each existing parent among 216, 212 and 218.
      SetField(223000081, GetField(223000071) + GetField(223000076));
      if (FormExist(216))
        SumLinkedForms(216, 223, false);
      if (FormExist(212))
        SumLinkedForms(212, 223, false);
      if (FormExist(218))
        SumLinkedForms(218, 223, false);
    }
  }
}
