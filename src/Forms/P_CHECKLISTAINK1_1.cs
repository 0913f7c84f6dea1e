/*
 * Checklist worksheet for form page 143. On opening, it fills the date field 143000021 with
 * today's date and field 143000020 with HandlaggareNamn from the application data, in each case
 * only where the user has left the field alone. When a control changes, base processing runs
 * first. A control that belongs to one of ten checkbox pairs is then passed to
 * ToggleCheckBoxStatusX together with both members of its pair.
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
  public class P_CHECKLISTAINK1_1 : WinSkattFormWorksheet
  {
    public P_CHECKLISTAINK1_1(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }

    public override int PreProcessForm()
    {
      base.PreProcessForm();

      // The default is written only when the field is empty and not marked as user-changed, so a
      // stored value and any field the user has edited are both left alone; ToShortDateString
      // formats the date in the current culture.
      if( IsUserChangedField(143000021) == false && EmptyField(143000021))
        SetField(143000021, DateTime.Today.Date.ToShortDateString());

      if (IsUserChangedField(143000020) == false && EmptyField(143000020))
        SetField(143000020, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).HandlaggareNamn);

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

      // Either member of a pair leads to the same call, so changing 143000001 or 143000042 gives
      // an identical ToggleCheckBoxStatusX call. The first pair does not follow the x1/x2
      // numbering of the other nine. Controls outside the pairs get only the base processing.
      switch (controlNo)
      {
        case 143000001:
        case 143000042:
          ToggleCheckBoxStatusX(controlNo, 143000001, 143000042);
          break;
        case 143000031:
        case 143000032:
          ToggleCheckBoxStatusX(controlNo, 143000031, 143000032);
          break;
        case 143000051:
        case 143000052:
          ToggleCheckBoxStatusX(controlNo, 143000051, 143000052);
          break;
        case 143000061:
        case 143000062:
          ToggleCheckBoxStatusX(controlNo, 143000061, 143000062);
          break;
        case 143000071:
        case 143000072:
          ToggleCheckBoxStatusX(controlNo, 143000071, 143000072);
          break;
        case 143000081:
        case 143000082:
          ToggleCheckBoxStatusX(controlNo, 143000081, 143000082);
          break;
        case 143000091:
        case 143000092:
          ToggleCheckBoxStatusX(controlNo, 143000091, 143000092);
          break;
        case 143000101:
        case 143000102:
          ToggleCheckBoxStatusX(controlNo, 143000101, 143000102);
          break;
        case 143000111:
        case 143000112:
          ToggleCheckBoxStatusX(controlNo, 143000111, 143000112);
          break;
        case 143000121:
        case 143000122:
          ToggleCheckBoxStatusX(controlNo, 143000121, 143000122);
          break;
      }

      return 0;
    }

    /// <summary>
    /// A right-button press is handed to the base ProcessButtonClicked handler with the control
    /// number, and the choice argument is ignored.
    /// </summary>
    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      base.ProcessButtonClicked(controlNo);
      return 0;
    }
  }
}
