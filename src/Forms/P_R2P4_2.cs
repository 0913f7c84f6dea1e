/*
 * Runs page 2 of form 183 on top of P_R2P4. When the page opens, it writes the page-2 barcode and
 * BasInfo.PersonNo into 183005030, then runs UpdatePage2. Afterwards, the listed controls rerun
 * UpdatePage2, and 183005003 is checked with CheckDate.
 */
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreFormModel;
using CoreCommonTypes;
using CoreInfo;

namespace Forms
{
  public class P_R2P4_2 : P_R2P4
  {
    public P_R2P4_2(long pageNo, long multNo) : base(pageNo, multNo) { }

    public override int PreProcessForm()
    {
      base.PreProcessForm();
      SetField(183005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(183L, "2"));

      // PersonNo is written on every open, before UpdatePage2 runs.
      SetField(183005030, WinSkattMain.Instance.BasInfo.PersonNo);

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

      // 183005030 is not in the list, so changing it does not rerun UpdatePage2. Controls that are
      // not listed get only the base handling.
      switch (controlNo)
      {
        case 183005003: //datum
          CheckDate(controlNo, 0);
          break;
        case 183005010:
        case 183005011:
        case 183005012:
        case 183005013:
        case 183005014:
        case 183005015:
        case 183005016:
        case 183005017:
        case 183005018:
        case 183005019:
        case 183005020:
        case 183005021:
        case 183005022:
        case 183005023:
        case 183005024:
        case 183005025:
        case 183005026:
        case 183005027:
        case 183005031:
        case 183005032:
        case 183005040:
        case 183005041:
        case 183005042:
        case 183005045:
        case 183005046:
        case 183005047:
        case 183005048:
        case 183005049:
        case 183005050:
        case 183005051:
        case 183005052:
        case 183005053:
          UpdatePage2();
          break;
        default:
          break;
      }

      return 0;
    }

    /// <summary>
    /// The click is forwarded to ProcessButtonClicked without the base handler, and choice is
    /// ignored.
    /// </summary>
    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      ProcessButtonClicked(controlNo);
      return 0;
    }
  }
}
