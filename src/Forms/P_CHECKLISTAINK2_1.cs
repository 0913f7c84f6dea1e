/*
 * Checklist worksheet for form page 144, built the same way as its page-143 counterpart but with
 * sixteen checkbox pairs. On opening, the date field 144000021 receives today's short date and
 * field 144000020 receives HandlaggareNamn from the application data, but only when each field is
 * empty and not user-changed. When a control changes, base processing runs first. A control
 * belonging to a pair is then passed with both pair members to ToggleCheckBoxStatusX.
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
  public class P_CHECKLISTAINK2_1 : WinSkattFormWorksheet
  {
    public P_CHECKLISTAINK2_1(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }

    public override int PreProcessForm()
    {
      base.PreProcessForm();

      // Both conditions must hold, so a field that already has a value or that the user has edited
      // keeps its content each time the form opens.
      if( IsUserChangedField(144000021) == false && EmptyField(144000021))
        SetField(144000021, DateTime.Today.Date.ToShortDateString());

      // The HandlaggareNamn value comes from the shared application data and is cast to
      // WinSkattAppData to reach that property.
      if (IsUserChangedField(144000020) == false && EmptyField(144000020))
        SetField(144000020, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).HandlaggareNamn);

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

      // Matching on either member means 144000031 and 144000032 reach the same call. Only the
      // first pair, 144000001 and 144000042, breaks the x1/x2 pattern that the other fifteen pairs
      // follow from 031/032 up to 181/182. Unlisted controls get only the base processing.
      switch (controlNo)
      {
        case 144000001:
        case 144000042:
          ToggleCheckBoxStatusX(controlNo, 144000001, 144000042);
          break;
        case 144000031:
        case 144000032:
          ToggleCheckBoxStatusX(controlNo, 144000031, 144000032);
          break;
        case 144000051:
        case 144000052:
          ToggleCheckBoxStatusX(controlNo, 144000051, 144000052);
          break;
        case 144000061:
        case 144000062:
          ToggleCheckBoxStatusX(controlNo, 144000061, 144000062);
          break;
        case 144000071:
        case 144000072:
          ToggleCheckBoxStatusX(controlNo, 144000071, 144000072);
          break;
        case 144000081:
        case 144000082:
          ToggleCheckBoxStatusX(controlNo, 144000081, 144000082);
          break;
        case 144000091:
        case 144000092:
          ToggleCheckBoxStatusX(controlNo, 144000091, 144000092);
          break;
        case 144000101:
        case 144000102:
          ToggleCheckBoxStatusX(controlNo, 144000101, 144000102);
          break;
        case 144000111:
        case 144000112:
          ToggleCheckBoxStatusX(controlNo, 144000111, 144000112);
          break;
        case 144000121:
        case 144000122:
          ToggleCheckBoxStatusX(controlNo, 144000121, 144000122);
          break;
        case 144000131:
        case 144000132:
          ToggleCheckBoxStatusX(controlNo, 144000131, 144000132);
          break;
        case 144000141:
        case 144000142:
          ToggleCheckBoxStatusX(controlNo, 144000141, 144000142);
          break;
        case 144000151:
        case 144000152:
          ToggleCheckBoxStatusX(controlNo, 144000151, 144000152);
          break;
        case 144000161:
        case 144000162:
          ToggleCheckBoxStatusX(controlNo, 144000161, 144000162);
          break;
        case 144000171:
        case 144000172:
          ToggleCheckBoxStatusX(controlNo, 144000171, 144000172);
          break;
        case 144000181:
        case 144000182:
          ToggleCheckBoxStatusX(controlNo, 144000181, 144000182);
          break;
      }

      return 0;
    }

    /// <summary>
    /// The right-button press goes to the base ProcessButtonClicked handler with only the control
    /// number; choice is not passed on.
    /// </summary>
    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      base.ProcessButtonClicked(controlNo);
      return 0;
    }
  }
}
