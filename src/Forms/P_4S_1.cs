/*
 * Runs the worksheet page for form 209, using the same flow as the form 218 page but with its own
 * field numbers. When the page opens, it stamps the barcode and the two halves of AppData.RakenAr,
 * copies sums from linked forms 197 and 141, and runs SumAll. Any later field change outside the
 * two check-box pairs recomputes the page. SumAll refreshes 209000070 and 209000071 from
 * depreciation forms 330, 505, 510, 515 and 525, gathers linked form 189 amounts, and nets two
 * field groups into 209000060 and 209000061. The hyperlinks open their target form on a linked or
 * existing instance.
 */
using System;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using CoreCommonTypes;

namespace Forms
{
  public class P_4S_1 : WinSkattFormWorksheet
  {
    public P_4S_1(long pageNo, long multNo) : base(pageNo, multNo) { }
    public override int PreProcessForm()
    {
      base.PreProcessForm();
      SetField(209000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(209, "1"));
      // An empty RakenAr leaves the year fields untouched. A non-empty value must contain '-',
      // because element 1 of the split is read. For "A-B", A is written to 209000002 and B to
      // 209000003.
      if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
      {
        string[] rakenArPartFrom = WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' });
        SetField(209000002, rakenArPartFrom[0]);
        SetField(209000003, rakenArPartFrom[1]);
      }

      // The linked sums have to be in place before SumAll, because 209000030, 209000031, 209000044
      // and 209000045 are part of its net. Field changes do not refresh these four; only reopening
      // the page does.
      GetValuesFromLinkedForms();
      SetUserChangedField(209000080, true);
      SetUserChangedField(209000081, true);
      SetUserChangedField(209000090, true);
      SetUserChangedField(209000091, true);
      SumAll();

      // Both 209000900 and 209000901 carry "N3B". ProcessLeftButtonClicked resolves the target
      // form from this text, so they navigate to the same form.
      SetHyperlinkText(209000900, "N3B");
      SetHyperlinkText(209000901, "N3B");
      SetHyperlinkText(209000904, "4DU");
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

      // The pairs 209000080/209000081 and 209000090/209000091 go to ToggleCheckBoxStatusX without
      // a recompute. Every other control reruns SumAll.
      switch (controlNo)
      {
        case 209000080:
        case 209000081:
          ToggleCheckBoxStatusX(controlNo, 209000080, 209000081);
          break;

        case 209000090:
        case 209000091:
          ToggleCheckBoxStatusX(controlNo, 209000090, 209000091);
          break;

        default:
          SumAll();
          break;
      }

      return 0;
    }

    /// <summary>
    /// The base handler is not called and choice is unused; the click goes to ProcessButtonClicked.
    /// </summary>
    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      ProcessButtonClicked(controlNo);
      return 0;
    }

    public override int ProcessLeftButtonClicked(long controlNo)
    {
      base.ProcessLeftButtonClicked(controlNo);

      // Navigation happens only for these three controls, which also makes the inner default case
      // unreachable.
      if ((controlNo == 209000900) || (controlNo == 209000901) || (controlNo == 209000904))
      {
        string hyperlinkText = GetHyperlinkText(controlNo);
        long controlToFocus = 0;
        long formNo = GetFormNoFromHyperlinkText(hyperlinkText);
        // The first free multiple number is the fallback instance when no linked or existing one
        // is chosen below.
        long focusMultNo = GetFirstFreeMultNoInForm(formNo);

        switch (controlNo)
        {
          case 209000900:
          case 209000901:
            controlToFocus = 197000010;
            break;
          case 209000904:
            controlToFocus = 145000100;
            break;
          default:
            break;
        }

        Form thisForm = FormModel.GetForm(FormNo, MultNo);
        // A main form, or one that does not exist, keeps the fallback. Otherwise an instance
        // linked to this page is preferred. If there is none and the form is multiple with a first
        // free number above 1, its first existing instance is shown.
        if (FormExist(formNo) && !ApplicationInfo.FormInfo.IsMainForm(formNo))
        {
          if (FormModel.GetFirstFormLinkedToForm(formNo, thisForm) != null)
            focusMultNo = FormModel.GetFirstFormLinkedToForm(formNo, thisForm).MultNo;
          else if(ApplicationInfo.FormInfo.IsMultiple(formNo) && focusMultNo > 1)
            focusMultNo = GetFirstMultNoInForm(formNo);
        }

        WinSkattMain.Instance.ShowForm(formNo, 0, MainForm.ControlNoToFieldNo(controlToFocus), focusMultNo);
      }

      return 0;
    }

    public override void SumAll()
    {
      // The depreciation totals are refreshed before anything else in the calculation.
      GetValuesFromAvskrivningsbilagor();
      long multNo = GetFirstMultNoInForm(189);
      bool isLinked = false;
      double tempNr2 = 0;
      double tempNr3 = 0;
      // The loop ends when GetNextMultNoInForm yields 0; a first result of 0 means there are no
      // instances to sum.
      while (multNo != 0)
      {
        if (FormModel.IsLinkedTo(189, multNo, 209, 1))
        {
          isLinked = true;
          // Only instances linked to form 209 add to the sums. For example, linked values of 120
          // and 80 for 189000081 plus 189000111 give tempNr2 = 200.
          tempNr2 += GetField(189000081, multNo) + GetField(189000111, multNo);
          tempNr3 += GetField(189000061, multNo) + GetField(189000091, multNo);
        }
        multNo = GetNextMultNoInForm(189, multNo);
      }

      // With a link, 209000038 = tempNr2 + 209000039 (200 + 30 = 230) and 209000034 takes tempNr3.
      // Without one, 209000034 becomes editable and 209000038 equals 209000039.
      if (isLinked)
      {
        SetReadOnlyOnControl(209000034);
        SetField(209000038, tempNr2 + GetField(209000039));
        SetField(209000034, tempNr3);
      }
      else
      {
        SetReadOnlyOnControl(209000034, false);
        SetField(209000038, GetField(209000039));
      }

      // For example, 209000007 = 100000 gives 209000055 = 400.
      SetField(209000055, GetField(209000007) * 0.004);

      // Eleven fields are added and eleven are subtracted. For example, 2000 minus 700 gives
      // tempNr = 1300. CTMath.PosValue writes to 209000060 and CTMath.AbsNegValue writes to
      // 209000061.
      double tempNr = SumFields(209000030, 209000032, 209000033, 209000038, 209000040, 209000043, 209000044, 209000046, 209000049, 209000051, 209000055) -
        SumFields(209000031, 209000034, 209000035, 209000036, 209000037, 209000041, 209000042, 209000045, 209000047, 209000048, 209000050);
      SetField(209000060, CTMath.PosValue(tempNr));
      SetField(209000061, CTMath.AbsNegValue(tempNr));

      // A note is shown only while its trigger field is non-zero; otherwise it is reset to an
      // empty string.
      if (GetField(209000151) != 0)
        SetField(209000902, "Marknadsvärdet av gjorda uttag ska manuellt läggas in på N3A");
      else
        SetField(209000902, "");

      if (GetField(209000041) != 0)
        SetField(209000903, "Ta upp marknadsvärdet på delägarnas N3A kod 803 (ev. 802)");
      else
        SetField(209000903, "");
    }

    /// <summary>
    /// When form 197 is linked, 209000044 and 209000045 become read-only and take 197000024 and
    /// 197000025, summed over connected multiples. When form 141 is linked, 209000030 and 209000031
    /// get the same treatment from 141005052 and 141005053. An unlinked pair is made editable and
    /// keeps what the user entered.
    /// </summary>
    public void GetValuesFromLinkedForms()
    {
      double sum1 = 0;
      double sum2 = 0;

      if (IsLinked(209, 197))
      {
        SetReadOnlyOnControls(true, true, 209000044, 209000045);
        sum1 += SumFieldsOnAllConnectedMultiples(209, 197, 197000024);
        sum2 += SumFieldsOnAllConnectedMultiples(209, 197, 197000025);
        SetField(209000044, sum1);
        SetField(209000045, sum2);
      }
      else
      {
        SetReadOnlyOnControls(false, false, 209000044, 209000045);
      }

      // The sums are cleared so the 141 totals start from zero.
      sum1 = 0;
      sum2 = 0;

      if (IsLinked(209, 141))
      {
        SetReadOnlyOnControls(true, true, 209000030, 209000031);
        sum1 += SumFieldsOnAllConnectedMultiples(209, 141, 141005052);
        sum2 += SumFieldsOnAllConnectedMultiples(209, 141, 141005053);
        SetField(209000030, sum1);
        SetField(209000031, sum2);
      }
      else
      {
        SetReadOnlyOnControls(false, false, 209000030, 209000031);
      }
    }

    /// <summary>
    /// The 330, 515, 510 and 505 loops accumulate into tempNr and set link, which drives 209000070.
    /// The 525 loop alone drives 209000071 through tempNr2 and link2. Only instances linked to form
    /// 209 count.
    /// </summary>
    private void GetValuesFromAvskrivningsbilagor()
    {

      double tempNr = 0, tempNr2 = 0;
      bool link = false;
      bool link2 = false;
      long multNo = GetFirstMultNoInForm(330);
      while (multNo != 0)
      {
        if (FormModel.IsLinkedTo(330, multNo, 209, 1))
        {
          link = true;
          tempNr += GetField(330000173, multNo);
        }
        multNo = GetNextMultNoInForm(330, multNo);
      }

      multNo = GetFirstMultNoInForm(525);
      while (multNo != 0)
      {
        if (FormModel.IsLinkedTo(525, multNo, 209, 1))
        {
          link2 = true;
          // Every linked 525 instance adds two of its fields.
          tempNr2 += GetField(525000327, multNo) + GetField(525005230, multNo);
        }
        multNo = GetNextMultNoInForm(525, multNo);
      }

      multNo = GetFirstMultNoInForm(515);
      while (multNo != 0)
      {
        if (FormModel.IsLinkedTo(515, multNo, 209, 1))
        {
          link = true;
          tempNr += GetField(515000173, multNo);
        }
        multNo = GetNextMultNoInForm(515, multNo);
      }

      multNo = GetFirstMultNoInForm(510);
      while (multNo != 0)
      {
        if (FormModel.IsLinkedTo(510, multNo, 209, 1))
        {
          link = true;
          tempNr += GetField(510000181, multNo);
        }
        multNo = GetNextMultNoInForm(510, multNo);
      }

      multNo = GetFirstMultNoInForm(505);
      while (multNo != 0)
      {
        if (FormModel.IsLinkedTo(505, multNo, 209, 1))
        {
          link = true;
          tempNr += GetField(505000179, multNo);
        }
        multNo = GetNextMultNoInForm(505, multNo);
      }

      // When no instance is linked, the field is only made editable and is not overwritten, so a
      // manual value survives.
      if (link)
      {
        SetReadOnlyOnControl(209000070, true);
        SetField(209000070, tempNr);
      }
      else
      {
        SetReadOnlyOnControl(209000070, false);
      }

      if (link2)
      {
        SetReadOnlyOnControl(209000071, true);
        SetField(209000071, tempNr2);
      }
      else
      {
        SetReadOnlyOnControl(209000071, false);
      }
    }
  }
}
