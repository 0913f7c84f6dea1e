/*
 * Worksheet pages for forms 195 (page 2), 115 and 245. On opening, each page writes its worksheet
 * barcode plus either the person number or the tax year, sets up its controls and recomputes.
 * Edits are dispatched to date checks, paired checkbox handling, percent checks or SumAll. P_K7_1
 * and P_K8_1 share a structure. Their hyperlinks to other forms are enabled only when the main
 * form is 102, and clicking one opens the linked instance at a target field. Their SumAll runs a
 * chain of derived fields and pushes totals into the first existing form among 137, 216 and 102,
 * but only when either of its two final results changed.
 */
using CoreFormModel;
using WinSkattMainClass;
using CommonWinSkattFunctions;
using CoreMainForm;
using CoreSharedResources.Dialogs;
using static CoreInfo.ApplicationInfo;
using static CoreCommonTypes.CTMath;
using static CoreCommonTypes.FormatString;
using Skatt2017_2197;

namespace Forms {
  public class P_K6_2 : P_K6 {
    public P_K6_2(long pageNo, long multNo) : base(pageNo, multNo) { }

    public override int PreProcessForm() {
      base.PreProcessForm();

      // The barcode for worksheet 195 page "2" and the person number from the basic info are
      // written on every opening, before SumAll.
      SetField(195005799, FormInfo.GetWorkSheetBarCode(195, "2"));
      SetField(195005005, WinSkattMain.Instance.BasInfo.PersonNo);
      SumAll();
      return 0;
    }

    public override int PostProcessForm() {
      base.PostProcessForm();
      return 0;
    }

    public override int ProcessControl(long controlNo) {
      base.ProcessControl(controlNo);

      switch (controlNo) {
        case 195005011:
        case 195005012:
        case 195005023:
        case 195005024:
          CheckDate(controlNo);
          break;
        case 195005013:
        case 195005014:
        case 195005016:
        case 195005025:
        case 195005026:
          UpdatePage2();
          break;
        case 195005053:
        case 195005054:
          // The edited box is passed together with the pair it belongs to, so
          // ToggleCheckBoxStatusX sees both boxes.
          ToggleCheckBoxStatusX(controlNo, new long[] { 195005053, 195005054 });
          break;
        case 195005074:
        case 195005075:
          ToggleCheckBoxStatusX(controlNo, new long[] { 195005074, 195005075 });
          break;
        case 195005092:
          CheckCountryCodeEES(controlNo);
          break;
      }

      return 0;
    }

    public override int ProcessLeftButtonClicked(long controlNo) {
      base.ProcessLeftButtonClicked(controlNo);

      if (controlNo == 195000901) {
        // Control 195000901 opens form 102 at the field belonging to control 102000047, converted
        // with ControlNoToFieldNo, in instance 1.
        WinSkattMain.Instance.ShowForm(102, 0, MainForm.ControlNoToFieldNo(102000047), 1);
      }
      return 0;
    }
  }


  //--------------------------------------------------------------------------------------

  public class P_K7_1 : WinSkattFormWorksheet {
    public P_K7_1(long pageNo, long multNo) : base(pageNo, multNo) { }

    public override int PreProcessForm() {
      base.PreProcessForm();

      SetField(115000799, FormInfo.GetWorkSheetBarCode(115, "1"));
      SetBeskattningsAr(115000004);
      SumAll();

      // Hyperlinks 115000901, 903 and 904 are usable only when the main form is 102, and their
      // texts are set only in that case. The text of 115000902 is also set here, but whether it is
      // enabled is decided separately below.
      if (GetMainForm() == 102) {
        EnableControl(115000901, true);
        EnableControl(115000903, true);
        EnableControl(115000904, true);
        SetHyperlinkText(115000902, "2197");
        SetHyperlinkText(115000901, "NE");
        SetHyperlinkText(115000903, "7.7");
        SetHyperlinkText(115000904, "8.6");
      } else {
        EnableControl(115000901, false);
        EnableControl(115000903, false);
        EnableControl(115000904, false);
      }

      // 115000902 stays enabled for every main form except 135 and 182.
      if (GetMainForm() != 135 && GetMainForm() != 182) { EnableControl(115000902, true); } else { EnableControl(115000902, false); }
      // When form 135 or 182 exists, 115000061 and 115000021 are made read-only; otherwise they
      // are editable again.
      if (FormExist(135) || FormExist(182)) {
        SetReadOnlyOnControl(115000061, true, true);
        SetReadOnlyOnControl(115000021, true, true);
      } else {
        SetReadOnlyOnControl(115000061, false);
        SetReadOnlyOnControl(115000021, false);
      }

      return 0;
    }

    public override int PostProcessForm() {
      base.PostProcessForm();
      return 0;
    }

    public override int ProcessControl(long controlNo) {
      base.ProcessControl(controlNo);

      switch (controlNo) {
        case 115000006:
        case 115000007:
        case 115000010:
        case 115000011:
        case 115000012:
        case 115000013:
        case 115000021:
          SumAll();
          break;
        case 115000032:
          CheckPercent(controlNo);
          SumAll();
          break;
        case 115000060:
        case 115000061:
          // A negative entry in 115000060 or 115000061 is replaced by its AbsNegValue before the
          // totals are recomputed.
          if (GetField(controlNo) < 0) {
            SetField(controlNo, AbsNegValue(GetField(controlNo)));
          }
          SumAll();
          break;
        case 115000005:
        case 115000040:
        case 115000050:
          CheckDate(controlNo);
          break;
        case 115000055:
        case 115000056:
          ToggleCheckBoxStatusX(controlNo, new long[] { 115000055, 115000056 });
          SumAll();
          break;
        case 115000003:
          CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
          break;
      }

      return 0;
    }

    public override int ProcessLeftButtonClicked(long controlNo) {
      base.ProcessLeftButtonClicked(controlNo);

      // The four hyperlinks each map to a target control in another form. For 115000903 and
      // 115000904, the form is forced to "P_1" whatever the hyperlink text says.
      if (controlNo >= 115000901 && controlNo <= 115000904) {
        string sFormNo = GetHyperlinkText(controlNo);
        long iMotpartControlNo = 0;
        switch (controlNo) {
          case 115000901:
            iMotpartControlNo = 187000070;
            break;
          case 115000902:
            iMotpartControlNo = 181000010;
            break;
          case 115000903:
            sFormNo = "P_1";
            iMotpartControlNo = 102000052;
            break;
          case 115000904:
            sFormNo = "P_1";
            iMotpartControlNo = 102000067;
            break;
        }
        long iComingFormNo = GetFormNoFromHyperlinkText(sFormNo);
        // The default target instance is the first free multiple of the target form. If the target
        // form exists and is not a main form, the instance already linked to this form is used
        // instead. If none is linked and the form allows multiples, the first existing instance
        // replaces any free number above 1.
        long iFirstComingMultNo = GetFirstFreeMultNoInForm(iComingFormNo);
        Form form = FormModel.GetForm(FormNo, MultNo);
        if (FormExist(iComingFormNo) && !FormInfo.IsMainForm(iComingFormNo)) {
          if (FormModel.GetFirstFormLinkedToForm(iComingFormNo, form) != null) {
            iFirstComingMultNo = FormModel.GetFirstFormLinkedToForm(iComingFormNo, form).MultNo;
          } else {
            if (FormInfo.IsMultiple(iComingFormNo)) {
              if (iFirstComingMultNo > 1) {
                iFirstComingMultNo = GetFirstMultNoInForm(iComingFormNo);
              }
            }
          }
        }
        WinSkattMain.Instance.ShowForm(iComingFormNo, 0, MainForm.ControlNoToFieldNo(iMotpartControlNo), iFirstComingMultNo);
      }
      return 0;
    }

    public override void SumAll() {
      // The old values of 115000022 and 115000063 are kept so the end of SumAll can tell whether
      // either result changed.
      double iIntakterFamForSummaUtanKap = GetField(115000022);
      double iOverskottAttForderas = GetField(115000063);

      // When linked to form 181, 115000011 and 115000012 become sums of fields 181000262 and
      // 181005293 over the connected 181 multiples and are locked. When not linked, they are
      // unlocked for manual entry.
      if (IsLinked(115, 181)) {
        SetField(115000011, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 115, 181, 181000262));
        SetField(115000012, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 115, 181, 181005293));
        SetReadOnlyOnControls(true, true, 115000011, 115000012);
      } else {
        SetReadOnlyOnControls(false, false, 115000011, 115000012);
      }

      // 020 = 006 - 007 - 010 - 011 - 012 + 013 + 060.
      SetField(115000020, GetField(115000006)
                               - GetField(115000007)
                               - GetField(115000010)
                               - GetField(115000011)
                               - GetField(115000012)
                               + GetField(115000013)
                               + GetField(115000060));

      // A negative percentage in 115000032 passes 020 through unchanged; otherwise 030 is 020
      // times the percentage divided by 100. For example, 020 = 80000 and 032 = 50 gives 030 =
      // 40000, and 032 = 0 gives 0.
      if (GetField(115000032) < 0) {
        SetField(115000030, GetField(115000020));
      } else {
        SetField(115000030, GetField(115000020) * GetField(115000032) / 100);
      }

      // 062 combines 030 with 061. It is then split into 022, the PosValue of 062 minus 021, and
      // 063, the AbsNegValue of 062.
      SetField(115000062, GetField(115000030) + GetField(115000061));
      SetField(115000022, PosValue(GetField(115000062) - GetField(115000021)));
      SetField(115000063, AbsNegValue(GetField(115000062)));

      // Linked sums are pushed only when 022 or 063 changed, and only to the first existing form
      // in the order 137, 216, 102.
      if (GetField(115000022) != iIntakterFamForSummaUtanKap || GetField(115000063) != iOverskottAttForderas) {
        if (FormExist(137)) {
          SumLinkedForms(137, 115);
        } else if (FormExist(216)) {
          SumLinkedForms(216, 115);
        } else if (FormExist(102)) {
          SumLinkedForms(102, 115);
        }
      }
    }
  }
  public class P_K8_1 : WinSkattFormWorksheet {
    public P_K8_1(long pageNo, long multNo) : base(pageNo, multNo) { }

    public override int PreProcessForm() {
      base.PreProcessForm();

      SetField(245000799, FormInfo.GetWorkSheetBarCode(245, "1"));
      SetBeskattningsAr(245000001);

      // Fields 245000042 and 245000044 are locked whenever form 135 has an instance.
      if (WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(135) != 0) {
        SetReadOnlyOnControls(true, true, 245000042, 245000044);
      } else {
        SetReadOnlyOnControls(false, false, 245000042, 245000044);
      }

      // SumAll runs before the hyperlink setup, so the totals are current whatever main form is
      // open.
      SumAll();

      // These lines mirror the hyperlink setup in P_K7_1, with the controls renumbered so that
      // 245000900 carries "2197".
      if (GetMainForm() == 102) {
        EnableControl(245000902, true);
        EnableControl(245000901, true);
        EnableControl(245000903, true);
        SetHyperlinkText(245000900, "2197");
        SetHyperlinkText(245000902, "NE");
        SetHyperlinkText(245000901, "7.7");
        SetHyperlinkText(245000903, "8.6");
      } else {
        EnableControl(245000902, false);
        EnableControl(245000901, false);
        EnableControl(245000903, false);
      }

      if (GetMainForm() != 135 && GetMainForm() != 182) { EnableControl(245000900, true); } else { EnableControl(245000900, false); }

      return 0;
    }

    public override int PostProcessForm() {
      base.PostProcessForm();
      return 0;
    }

    public override int ProcessControl(long controlNo) {
      base.ProcessControl(controlNo);

      switch (controlNo) {
        case 245000020:
          CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
          break;
        case 245000012:
        case 245000021:
        case 245000024:
          CheckDate(controlNo);
          break;
        case 245000022:
        case 245000023:
          ToggleCheckBoxStatusX(controlNo, new long[] { 245000022, 245000023 });
          break;
        case 245000030:
        case 245000031:
        case 245000032:
        case 245000033:
        case 245000034:
        case 245000035:
        case 245000036:
        case 245000038:
        case 245000040:
          // Whichever of these controls changed, only 245000040 is passed to CheckPercent, and
          // then everything is recomputed.
          CheckPercent(245000040);
          SumAll();
          break;
        case 245000042:
        case 245000044:
          SumAll();
          break;
      }

      return 0;
    }

    public override int ProcessLeftButtonClicked(long controlNo) {
      base.ProcessLeftButtonClicked(controlNo);

      // These lines mirror the navigation in P_K7_1. Here 245000900 leads to 181000010, 245000902
      // to 187000070, and 245000901 and 245000903 to "P_1" at 102000052 and 102000067.
      if (controlNo >= 245000900 && controlNo <= 245000903) {
        string sFormNo = GetHyperlinkText(controlNo);
        long iMotpartControlNo = 0;
        switch (controlNo) {
          case 245000900:
            iMotpartControlNo = 181000010;
            break;
          case 245000901:
            sFormNo = "P_1";
            iMotpartControlNo = 102000052;
            break;
          case 245000902:
            iMotpartControlNo = 187000070;
            break;
          case 245000903:
            sFormNo = "P_1";
            iMotpartControlNo = 102000067;
            break;
        }
        long iComingFormNo = GetFormNoFromHyperlinkText(sFormNo);
        long iFirstComingMultNo = GetFirstFreeMultNoInForm(iComingFormNo);
        Form form = FormModel.GetForm(FormNo, MultNo);
        if (FormExist(iComingFormNo) && !FormInfo.IsMainForm(iComingFormNo)) {
          if (FormModel.GetFirstFormLinkedToForm(iComingFormNo, form) != null) {
            iFirstComingMultNo = FormModel.GetFirstFormLinkedToForm(iComingFormNo, form).MultNo;
          } else {
            if (FormInfo.IsMultiple(iComingFormNo)) {
              if (iFirstComingMultNo > 1) {
                iFirstComingMultNo = GetFirstMultNoInForm(iComingFormNo);
              }
            }
          }
        }
        WinSkattMain.Instance.ShowForm(iComingFormNo, 0, MainForm.ControlNoToFieldNo(iMotpartControlNo), iFirstComingMultNo);
      }
      return 0;
    }


    public override void SumAll() {
      // The old values of 245000045 and 245000048 are kept so the end of SumAll can detect a
      // change.
      double iIntakterFamForSummaUtanKap = GetField(245000045);
      double iOverskottAttForderas = GetField(245000048);

      if (IsLinked(245, 181)) {
        // When linked to form 181, 245000038 and 245000034 hold the sums of 181000262 and
        // 181005293 over the connected multiples and are locked.
        SetField(245000038, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 245, 181, 181000262));
        SetField(245000034, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 245, 181, 181005293));
        SetReadOnlyOnControls(true, true, 245000038, 245000034);
      } else {
        SetReadOnlyOnControls(false, false, 245000038, 245000034);
      }

      // 037 = 030 - 031 - 032 - 038 - 033 - 034 + 035 - 036.
      SetField(245000037, GetField(245000030)
                          - GetField(245000031)
                          - GetField(245000032)
                          - GetField(245000038)
                          - GetField(245000033)
                          - GetField(245000034)
                          + GetField(245000035)
                          - GetField(245000036));

      // 041 is 037 scaled by the percentage in 040, with no separate case for a negative
      // percentage. For example, 040 = 30 and 037 = 100000 gives 041 = 30000.
      SetField(245000041, GetField(245000040) / 100 * GetField(245000037));

      SetField(245000043, GetField(245000041)
                          + GetField(245000042));

      // 043 is split into 045, the PosValue of 043 minus 044, and 048, the AbsNegValue of 043;
      // these are the two results compared below.
      SetField(245000045, PosValue(GetField(245000043) - GetField(245000044)));
      SetField(245000048, AbsNegValue(GetField(245000043)));

      // Totals are pushed only when 045 or 048 changed, and only to the first existing form in the
      // order 137, 216, 102.
      if (GetField(245000045) != iIntakterFamForSummaUtanKap || GetField(245000048) != iOverskottAttForderas) {
        if (FormExist(137)) {
          SumLinkedForms(137, 245);
        } else if (FormExist(216)) {
          SumLinkedForms(216, 245);
        } else if (FormExist(102)) {
          SumLinkedForms(102, 245);
        }
      }
    }
  }
}
