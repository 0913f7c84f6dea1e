/*
 * Three page classes of a P_2196 worksheet, where each page recalculates whenever one of its
 * listed control numbers is edited. Page 1, on opening, takes a year-length factor from the first
 * form 187 instance if one exists, writes a fixed year into 184000001 and refreshes the page.
 * Edits on page 1 rerun SumAll, and 184000055 is capped first. Page 2 reruns UpdatePage2 and
 * refreshes warnings. Page 3 holds three identical field blocks starting at 184010010, 184010040
 * and 184010070, and CalcFastighet recomputes one of them from fixed offsets.
 */
using CoreFormModel;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;
using CommonWinSkattFunctions;
using CoreMainForm;
using static CoreCommonTypes.CTMath;
using static CoreCommonTypes.FormatString;
using Skatt2013_2196;

namespace Forms {
  public class P_2196_1 : P_2196 {
    public P_2196_1(long pageNo, long multNo) : base(pageNo, multNo) { }
    public override int PreProcessForm() {
      base.PreProcessForm();
      // rYearLength starts at 1 and is replaced only when form 187 has an instance;
      // RYearLengthExact2196 is then given fields 187000012 and 187000013 of that instance.
      rYearLength = 1;

      // A result of 0 means no instance of form 187 exists, which is what the check below tests.
      long multNo187 = GetFirstMultNoInForm(187);
      if (multNo187 != 0) {
        rYearLength = RYearLengthExact2196(187000012, 187000013, multNo187);
      }

      SetField(184000001, "2017");
      UpdatePage1();
      return 0;
    }

    public override int PostProcessForm() {
      base.PostProcessForm();
      return 0;
    }

    public override int ProcessControl(long controlNo) {
      base.ProcessControl(controlNo);

      switch (controlNo) {
        case 184000030:
        case 184000031:
        case 184000033:
        case 184000040:
        case 184000041:
        case 184000050:
        case 184000051:
        case 184000052:
        case 184000010:
        case 184000011:
        case 184000012:
        case 184000013:
        case 184000014: 
        case 184000015:
        case 184000016:
        case 184000020:
        case 184000021:
        case 184000023:
        case 184000055:
        case 184000019:
          // Only 184000055 is capped. If it exceeds 184000053, the user is warned and it is reset
          // to that value before SumAll runs, so the totals never use the larger figure. For
          // example, 053 = 1000 and 055 = 1500 gives 055 = 1000.
          if (controlNo == 184000055) {
            if (GetField(184000055) > GetField(184000053)) {
              QuickMessage.Show("Utnyttjat fördelningsbelopp överstiger det framräknade värdet vid punkt 15A", QuickMessage.Image.Warning);
              SetField(184000055, GetField(184000053));
            }
          }

          SumAll();
          break;
      }
      return 0;
    }

    public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
      base.ProcessButtonClicked(controlNo);

      return 0;
    }
  }


  public class P_2196_2 : P_2196 {
    public P_2196_2(long pageNo, long multNo) : base(pageNo, multNo) {
    }

    public override int PreProcessForm() {
      base.PreProcessForm();

      return 0;
    }

    public override int PostProcessForm() {
      base.PostProcessForm();
      return 0;
    }

    public override int ProcessControl(long controlNo) {
      base.ProcessControl(controlNo);

      switch (controlNo) {
        case 184005010:
        case 184005011:
        case 184005012:
        case 184005013:
        case 184005014:
        case 184005015:
        case 184005020:
        case 184005021:
        case 184005023:
        case 184005030:
        case 184005031:
        case 184005033:
        case 184005051:
        case 184005060:
        case 184005061:
        case 184005062:
        case 184005040:
        case 184005041:
          UpdatePage2();
          // The warning list for this form instance is refreshed after the page values are
          // recomputed, so it reflects the new figures.
          CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
          break;
      }
      return 0;
    }

    public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
      base.ProcessButtonClicked(controlNo);

      return 0;
    }
  }

  public class P_2196_3 : P_2196 {
    public P_2196_3(long pageNo, long multNo) : base(pageNo, multNo) { }

    public override int PreProcessForm() {
      base.PreProcessForm();
      return 0;
    }

    public override int PostProcessForm() {
      base.PostProcessForm();
      return 0;
    }


    public override int ProcessControl(long controlNo) {
      base.ProcessControl(controlNo);

      // The three groups have the same layout 30 controls apart, and each edit recalculates only
      // its own block by passing that block's first control number.
      switch (controlNo) {
        case 184010010: //FA01
        case 184010011: //FA02
        case 184010013: //FA04
        case 184010014: //FA05
        case 184010015: //FA06
        case 184010017: //FA08
        case 184010018: //FA09
        case 184010020: //FA11
        case 184010021: //FA12
        case 184010022: //FA13
        case 184010024: //FA15
        case 184010025: //FA16
        case 184010026: //FA17
          CalcFastighet(184010010);
          break;
        case 184010040: //FB21
        case 184010041: //FB22
        case 184010043: //FB24
        case 184010044: //FB25
        case 184010045: //FB26
        case 184010047: //FB28
        case 184010048: //FB29
        case 184010050: //FB31
        case 184010051: //FB32
        case 184010052: //FB33
        case 184010054: //FB35
        case 184010055: //FB36
        case 184010056: //FB37
          CalcFastighet(184010040);
          break;
        case 184010070: //FC41
        case 184010071: //FC42
        case 184010073: //FC44
        case 184010074: //FC45
        case 184010075: //FC46
        case 184010077: //FC48
        case 184010078: //FC49
        case 184010080: //FC51
        case 184010081: //FC52
        case 184010082: //FC53
        case 184010084: //FC55
        case 184010085: //FC56
        case 184010086: //FC57
          CalcFastighet(184010070);
          break;
      }
      return 0;
    }

    public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
      base.ProcessButtonClicked(controlNo);
      return 0;
    }

    /// <summary>
    /// controlNo is the first field of a block, and all other fields are addressed by offset. Each
    /// line reads results written by the lines above it (+2 feeds +6, +9 feeds +13, +13 feeds +17),
    /// so the order of the SetField calls must stay as it is.
    /// </summary>
    public void CalcFastighet(long controlNo) {
      // The percentage at offset +8 is read as text with GetXField and converted with
      // StringToDouble rather than read as a number.
      double iAndel = StringToDouble(GetXField(controlNo + 8));
      SetField(controlNo + 2,  PosValue(GetField(controlNo) - GetField(controlNo + 1)));
      SetField(controlNo + 6,  PosValue(GetField(controlNo + 2) + GetField(controlNo + 3) - GetField(controlNo + 4) - GetField(controlNo + 5)));
      // +9 is +7 scaled by the percentage. For example, +7 = 10001 and +8 = "25" gives 10001 *
      // 0.25 = 2500.25, which is passed to RoundDown.
      SetField(controlNo + 9,  RoundDown(GetField(controlNo + 7) * (iAndel / 100)));
      SetField(controlNo + 13, PosValue(GetField(controlNo + 9) - GetField(controlNo + 10) + GetField(controlNo + 11) - GetField(controlNo + 12)));
      SetField(controlNo + 17, PosValue(GetField(controlNo + 13) + GetField(controlNo + 14) - GetField(controlNo + 15) - GetField(controlNo + 16)));
    }
  }
}
