/*
 * Worksheet for form 241 that gathers amounts from linked forms 548 and 242, balances them in
 * SumAll and pushes changed totals up to forms 216, 213 and 218. PreProcessForm stamps the barcode
 * and the two RakenAr parts, pulls the linked values, runs SumAll and sets up two hyperlink
 * controls. ProcessControl reruns SumAll whenever an amount field changes. Fields filled from a
 * linked form are read-only while the link exists and become editable again once it is gone.
 * ProcessLeftButtonClicked turns a hyperlink click into a jump to a field on the target form,
 * reusing an already linked instance where there is one.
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
  public class P_N3BP4_1 : WinSkattFormWorksheet
  {
    public P_N3BP4_1(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }

    public override int PreProcessForm()
    {
      base.PreProcessForm();

      SetField(241000799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(241, "1"));

      // RakenAr is split at '-' and its first two pieces go to 241000008 and 241000009. For "A-B"
      // these fields get "A" and "B", and any further pieces are dropped.
      if ( WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Length > 0 )
      {
        string[] TmpArr = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Split('-');
        SetField(241000008, TmpArr[0]);
        SetField(241000009, TmpArr[1]);
      }

      // The linked values are fetched before SumAll because SumAll reads 241000016 and 241000017,
      // which only GetValuesFromBAAHB fills.
      GetValuesFromBAAHB();
      GetValuesFromN4();
      SumAll();

      // The N4 link 241000901 always reads "N4" but is enabled only when the main form is not 217.
      SetHyperlinkText(241000901, "N4");

      //
      // Make sure that linkvalues  are set in control as
      // N4 or Order4.
      //
      if (GetMainForm() != 217)
        EnableControl(241000901, true);
      else
        EnableControl(241000901, false);

      //
      // Make sure that linkvalues  are set in control as
      // N4 or Order4.
      //
      EnableControl(241000900, true);
      // The second link is labelled after the main form: 102 shows "K13", 182 shows "INK2" and 217
      // shows "4S". For any other main form the link stays disabled.
      switch (GetMainForm())
      {
        case 102:
          SetHyperlinkText(241000900, "K13");
          break;
        case 182:
          SetHyperlinkText(241000900, "INK2");
          break;
        case 217:
          SetHyperlinkText(241000900, "4S");
          break;
        default:
          EnableControl(241000900, false);
          break;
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

      // 241000004 gets a person-number check and 241000005 a date check. Every other listed field
      // is an amount that feeds the totals, so each one just reruns SumAll. Unlisted controls get
      // only the base processing.
      switch (controlNo)
      {
        case 241000004: //Cell L17
          CheckPersonNumber(controlNo);
          break;
        case 241000005: //Cell L18
          CheckDate(controlNo);
          break;
        case 241000010: //Cell M27
          SumAll();
          break;
        case 241000011: //Cell M28
          SumAll();
          break;
        case 241000014:
          SumAll();
          break;
        case 241000015: //Cell M32
          SumAll();
          break;
        case 241000016: //Cell M33
          SumAll();
          break;
        case 241000017:
          SumAll();
          break;
        case 241000018:
          SumAll();
          break;
        case 241000019: //Cell M40
          SumAll();
          break;
        case 241000020:
          SumAll();
          break;
        case 241000023: //Cell M44
          SumAll();
          break;
        case 241000027: //Cell M56
          SumAll();
          break;
        case 241000028: //Cell M57
          SumAll();
          break;
        case 241000029: //Cell M60
          SumAll();
          break;
        case 241000031: //Cell M66
          SumAll();
          break;
        case 241000032:
          SumAll();
          break;
        case 241000033: //Cell M69
          SumAll();
          break;
        case 241000035: //Cell M71
          SumAll();
          break;
        case 241000037:
          SumAll();
          break;
        case 241000038:
          SumAll();
          break;
        case 241000039:
          SumAll();
          break;
      } //end switch

      return 0;
    }

    public override int ProcessLeftButtonClicked(long controlNo)
    {
      base.ProcessLeftButtonClicked(controlNo);

      // FormNo holds the control to land on in the target form. It stays 0 when the main form is
      // none of 102, 182 or 217, and for those main forms PreProcessForm disables link 241000900.
      if (controlNo == 241000901 || controlNo == 241000900)
      {
        string Link = GetHyperlinkText(controlNo);
        long FormNo = 0;


        switch (controlNo)
        {
          case 241000900:
            switch (GetMainForm())  //Find out if we are in K13, INK2 or 4S
            {
              case 102:
                FormNo = 227000004; //K13
                break;

              case 182:
                // Under main form 182 only the last character of the link text is kept, so "INK2"
                // becomes "2" before it is looked up as a form number.
                Link = Link.Substring(Link.Length - 1, 1);
                FormNo = 182000034; //INK2 S16
                break;

              case 217:
                FormNo = 218000035; //4S
                break;
            }
            break;
          case 241000901:
            FormNo = 242000016; //N4 P4 S13
            break;
        }

        long GotoFormNo = GetFormNoFromHyperlinkText(Link);
        // The target instance defaults to the first free multiple number. If the target is an
        // existing non-main form, the instance already linked to this worksheet takes precedence.
        // Failing that, a multiple form goes back to its first instance whenever the first free
        // number is above 1.
        long MultNo = GetFirstFreeMultNoInForm(GotoFormNo);
        //
        // Get last linked form
        //
        CoreFormModel.Form FormDef = FormModel.GetForm(base.FormNo, base.MultNo);
        if (FormExist(GotoFormNo) && !CoreInfo.ApplicationInfo.FormInfo.IsMainForm(GotoFormNo))
        {
          if (FormModel.GetFirstFormLinkedToForm(GotoFormNo, FormDef) != null)
          {
            MultNo = FormModel.GetFirstFormLinkedToForm(GotoFormNo, FormDef).MultNo;
          }
          else if( CoreInfo.ApplicationInfo.FormInfo.IsMultiple(GotoFormNo) && MultNo > 1)
            MultNo = GetFirstMultNoInForm(GotoFormNo);
        }
        // The stored control number is converted to a field number before ShowForm opens the
        // target at that field.
        WinSkattMain.Instance.ShowForm(GotoFormNo, 0, CoreMainForm.MainForm.ControlNoToFieldNo(FormNo), MultNo);
      }

      return 0;
    }

    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      base.ProcessButtonClicked(controlNo);
      return 0;
    }

    public void GetValuesFromN4()
    {
      // While form 241 is linked to form 242, 241000014 takes the sum of 242000034 over all
      // connected 242 multiples of this instance, and 241000019 the sum of 242000112 and
      // 242000152. Both fields are made read-only. Without the link they are unlocked but keep
      // their current values.
      if (IsLinked(241, 242))
      {
        SetReadOnlyOnControls(true, true, 241000014, 241000019);

        SetField(241000014, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 241, 242, 242000034)); //M41-M38 = N4 P4 S15 C31

        SetField(241000019, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 241, 242, 242000112, 242000152)); //M43,5 + M43,15
      }
      else
      {
        SetReadOnlyOnControls(false, false, 241000014, 241000019);
      }
    }


    public void GetValuesFromBAAHB()
    {
      // Without a link from form 548, fields 241000016 and 241000017 are unlocked but not cleared.
      if (IsLinked(241, 548))
      {
        double Value = 0;
        double Value2 = 0;

        // Value is 548000242 plus 548000444 and goes to 241000016 unchanged.
        Value = GetLinkValue(241, 548, 548000242) + GetLinkValue(241, 548, 548000444);

        // Value2 starts as the smaller of 548000445 and 548000444, taking 548000445 when they are
        // equal. With 300 and 200 it takes 200.
        if (GetLinkValue(241, 548, 548000445) <= GetLinkValue(241, 548, 548000444))
        {
          Value2 = GetLinkValue(241, 548, 548000445);
        }
        else if (GetLinkValue(241, 548, 548000445) > GetLinkValue(241, 548, 548000444))
        {
          Value2 = GetLinkValue(241, 548, 548000444);
        }
        // To that minimum it adds 548000244, 548000253 and PosValue of 548000251 minus 548000252;
        // 241000017 then receives AbsValue of the total.
        Value2 = Value2 + GetLinkValue(241, 548, 548000244) + GetLinkValue(241, 548, 548000253) + CTMath.PosValue(GetLinkValue(241, 548, 548000251) - GetLinkValue(241, 548, 548000252)) ;
        SetReadOnlyOnControls(true, true, 241000016, 241000017);
        SetField(241000016, Value);
        SetField(241000017, CTMath.AbsValue(Value2));
      }
      else
      {
        SetReadOnlyOnControls(false, false, 241000016, 241000017);
      }
    }

    public override void SumAll()
    {
      double Value = 0;
      // The previous 241000024 and 241000025 are saved first, so the parent forms are re-summed at
      // the end only if one of them has changed.
      double OldUtvBelopp = GetField(241000024);
      double OldKBelopp = GetField(241000025);

      // While form 216 is linked, 241000020 is read-only and control 241000889 is disabled;
      // otherwise both are open for input.
      if (IsLinked(216, 241))
      {
        SetReadOnlyOnControl(241000020, true, true);
        EnableControl(241000889, false);
      }
      else
      {
        SetReadOnlyOnControl(241000020, false, false);
        EnableControl(241000889, true);
      }

      GetValuesFromN4();

      // The balance is six added fields minus six subtracted ones, with the N4 fields 241000019
      // and 241000014 on opposite sides. For example, 1000 added and 400 subtracted gives 600.
      Value = SumFields(241000010, 241000015, 241000027, 241000016, 241000019, 241000029) -
					 SumFields(241000011, 241000023, 241000028, 241000017, 241000018, 241000014);
      
      SetField(241000032, Value + CTMath.PosValue(GetField(241000020)));

      // 241000024 and 241000025 receive PosValue and AbsNegValue of the same balance, and these
      // two are what the change test at the end compares.
      SetField(241000024, CTMath.PosValue(Value));
      SetField(241000025, CTMath.AbsNegValue(Value));

      // This branch sets the final 241000032 and 241000037. A balance of 600 with 50 in 241000020
      // gives 650 in 241000032 and zeroes 241000037. A balance of -250 puts AbsNegValue(-250) in
      // 241000037 and zeroes 241000032.
      if (Value >= 0)
      {
        SetField(241000032, Value + GetField(241000020));
        SetField(241000037, 0);
      }
      else
      {
        SetField(241000037, CTMath.AbsNegValue(Value));
        SetField(241000032, 0);
      }

      // The second balance uses the values just written, and 241000038 and 241000039 receive its
      // PosValue and AbsNegValue.
      Value = SumFields(241000031, 241000032, 241000033) - SumFields(241000035, 241000037);
      SetField(241000038, CTMath.PosValue(Value));
      SetField(241000039, CTMath.AbsNegValue(Value));

      // When instance 1 of form 182 exists, the whole second-balance block is zeroed and its
      // inputs 241000031, 241000033 and 241000035 are locked, overriding the results just
      // computed.
      if (FormExist(182, 1))
      {
        SetField(241000031, 0);
        SetField(241000032, 0);
        SetField(241000033, 0);
        SetField(241000035, 0);
        SetField(241000037, 0);
        SetField(241000038, 0);
        SetField(241000039, 0);
        SetReadOnlyOnControls(true, true, 241000031, 241000033, 241000035);
      }
      else
      {
        SetReadOnlyOnControls(false, false, 241000031, 241000033, 241000035);
      }

      // Each existing parent among 216, 213 and 218 is re-summed on its own, so one change can
      // update several of them.
      if (GetField(241000024) != OldUtvBelopp || GetField(241000025) != OldKBelopp)
      {
        if (FormExist(216, 1))
        {
          SumLinkedForms(216, 241, false);
        }
        if (FormExist(213, 1))
        {
          SumLinkedForms(213, 241, false);
        }
        if (FormExist(218, 1))
        {
          SumLinkedForms(218, 241, false);
        }
      }
    }
  }
}
