/*
 * Runs one worksheet page for form 218. When the page opens, it writes the barcode and the two
 * halves of AppData.RakenAr, pulls sums from linked forms 241 and 219, and then runs SumAll. After
 * that, every field change except the check-box pairs runs SumAll again. SumAll first refreshes
 * 218000070 and 218000071 from linked instances of forms 330, 505, 510, 515 and 525. It then adds
 * up amounts from linked instances of form 223 and nets two groups of fields into 218000060 and
 * 218000061. Three hyperlink controls open a target form on a linked or existing instance.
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
  public class P_4SP4_1 : WinSkattFormWorksheet
  {
    public P_4SP4_1(long pageNo, long multNo) : base(pageNo, multNo) { }
    public override int PreProcessForm()
    {
      base.PreProcessForm();
      SetField(218000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(218, "1"));
      // The block is skipped when RakenAr is empty. Otherwise the value needs a '-', because index
      // 1 of the split is read. For "A-B", A goes to 218000002 and B to 218000003.
      if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
      {
        string[] rakenArPartFrom = WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' });
        SetField(218000002, rakenArPartFrom[0]);
        SetField(218000003, rakenArPartFrom[1]);
      }


      // This must run before SumAll, because it fills 218000030, 218000031, 218000044 and
      // 218000045, and all four feed the net total. ProcessControl never calls it, so these four
      // only refresh when the page is opened again.
      GetValuesFromLinkedForms();
      SetUserChangedField(218000080, true);
      SetUserChangedField(218000081, true);
      SetUserChangedField(218000090, true);
      SetUserChangedField(218000091, true);
      SumAll();

      // ProcessLeftButtonClicked later reads these texts back to find the target form number, so
      // 218000900 and 218000901 lead to the same form.
      SetHyperlinkText(218000900, "N3B");
      SetHyperlinkText(218000901, "N3B");
      SetHyperlinkText(218000904, "4DU");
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

      // A check-box click passes the clicked control and both members of its pair to
      // ToggleCheckBoxStatusX, and does not recompute. Any other control reruns the whole SumAll
      // chain.
      switch (controlNo)
      {
        case 218000080:
        case 218000081:
          ToggleCheckBoxStatusX(controlNo, 218000080, 218000081);
          break;

        case 218000090:
        case 218000091:
          ToggleCheckBoxStatusX(controlNo, 218000090, 218000091);
          break;

        default:
          SumAll();
          break;
      }

      return 0;
    }

    /// <summary>
    /// The choice argument is ignored and the base handler is not called; the click is passed
    /// straight to ProcessButtonClicked.
    /// </summary>
    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      ProcessButtonClicked(controlNo);
      return 0;
    }

    public override int ProcessLeftButtonClicked(long controlNo)
    {
      base.ProcessLeftButtonClicked(controlNo);

      // Only the three hyperlink controls navigate. Because of this test, the inner default case
      // is never reached.
      if ((controlNo == 218000900) || (controlNo == 218000901) || (controlNo == 218000904))
      {
        string hyperlinkText = GetHyperlinkText(controlNo);
        long controlToFocus = 0;
        long formNo = GetFormNoFromHyperlinkText(hyperlinkText);
        // The starting target is the first free multiple number of the target form, and the checks
        // below may replace it.
        long focusMultNo = GetFirstFreeMultNoInForm(formNo);

        switch (controlNo)
        {
          case 218000900:
          case 218000901:
            controlToFocus = 241000010;
            break;
          case 218000904:
            controlToFocus = 221000100;
            break;
          default:
            break;
        }

        Form thisForm = FormModel.GetForm(FormNo, MultNo);
        // This applies only to an existing form that is not a main form. A linked instance wins.
        // Failing that, a multiple form whose first free number is above 1 opens its first
        // existing instance instead.
        if (FormExist(formNo) && !ApplicationInfo.FormInfo.IsMainForm(formNo))
        {
          if (FormModel.GetFirstFormLinkedToForm(formNo, thisForm) != null)
            focusMultNo = FormModel.GetFirstFormLinkedToForm(formNo, thisForm).MultNo;
          else if(ApplicationInfo.FormInfo.IsMultiple(formNo) && focusMultNo > 1)
            focusMultNo = GetFirstMultNoInForm(formNo);
        }

        // The focus control is converted to a field number before ShowForm is called.
        WinSkattMain.Instance.ShowForm(formNo, 0, MainForm.ControlNoToFieldNo(controlToFocus), focusMultNo);
      }

      return 0;
    }

    public override void SumAll()
    {
      // 218000070 and 218000071 are refreshed first, so they hold the current linked amounts.
      GetValuesFromAvskrivningsbilagor();
      // The loop walks the instances of form 223 and stops when a multiple number of 0 comes back;
      // if the first call returns 0, nothing is added.
      long multNo = GetFirstMultNoInForm(223);
      bool isLinked = false;
      double tempNr2 = 0;
      double tempNr3 = 0;
      while(multNo != 0)
      {
        if (FormModel.IsLinkedTo(223, multNo, 218, 1))
        {
          isLinked = true;
          // Only instances linked to form 218 count. For example, two linked instances where
          // 223000081 plus 223000111 is 300 and 200 give tempNr2 = 500.
          tempNr2 += GetField(223000081, multNo) + GetField(223000111, multNo);
          tempNr3 += GetField(223000061, multNo) + GetField(223000091, multNo);
        }
        multNo = GetNextMultNoInForm(223, multNo);
      }

      // If any instance is linked, 218000034 is overwritten with tempNr3, and 218000038 becomes
      // tempNr2 plus the entered 218000039 (500 + 50 = 550). With no link, 218000034 is made
      // editable and 218000038 just copies 218000039.
      if(isLinked)
      {
        SetReadOnlyOnControl(218000034);
        SetField(218000038, tempNr2 + GetField(218000039));
        SetField(218000034, tempNr3);
      }
      else
      {
        SetReadOnlyOnControl(218000034, false);
        SetField(218000038, GetField(218000039));
      }

      // For example, 218000007 = 250000 gives 218000055 = 1000.
      SetField(218000055, GetField(218000007) * 0.004);

      // Eleven fields are added and eleven are subtracted. For example, additions of 1000 and
      // subtractions of 1500 give tempNr = -500. That value goes through CTMath.PosValue into
      // 218000060 and through CTMath.AbsNegValue into 218000061.
      double tempNr = SumFields(218000030, 218000032, 218000033, 218000038, 218000040, 218000043, 218000044, 218000046, 218000049, 218000051, 218000055) -
        SumFields(218000031, 218000034, 218000035, 218000036, 218000037, 218000041, 218000042, 218000045, 218000047, 218000048, 218000050);
      SetField(218000060, CTMath.PosValue(tempNr));
      SetField(218000061, CTMath.AbsNegValue(tempNr));

      // Each note is cleared to an empty string whenever its trigger field is 0, so it disappears
      // once the amount is removed.
      if (GetField(218000151) != 0)
        SetField(218000902, "Marknadsvärdet av gjorda uttag ska manuellt läggas in på N3A");
      else
        SetField(218000902, "");

      if (GetField(218000041) != 0)
        SetField(218000903, "Ta upp marknadsvärdet på delägarnas N3A kod 803 (ev. 802)");
      else
        SetField(218000903, "");
    }

    /// <summary>
    /// The two blocks run independently. A link to form 241 makes 218000044 and 218000045 read-only
    /// and fills them with 241000024 and 241000025, summed over all connected multiples. A link to
    /// form 219 does the same for 218000030 and 218000031 from 219005052 and 219005053. Without a
    /// link, the pair is made editable and keeps its current values.
    /// </summary>
    public void GetValuesFromLinkedForms()
    {
      double sum1 = 0;
      double sum2 = 0;

      if (IsLinked(218, 241))
      {
        SetReadOnlyOnControls(true, true, 218000044, 218000045);
        sum1 += SumFieldsOnAllConnectedMultiples(218, 241, 241000024);
        sum2 += SumFieldsOnAllConnectedMultiples(218, 241, 241000025);
        SetField(218000044, sum1);
        SetField(218000045, sum2);
      }
      else 
      {
        SetReadOnlyOnControls(false, false, 218000044, 218000045);
      }

      // The sums are reset so the 219 totals do not include the 241 amounts.
      sum1 = 0;
      sum2 = 0;

      if (IsLinked(218, 219))
      {
        SetReadOnlyOnControls(true, true, 218000030, 218000031);
        sum1 += SumFieldsOnAllConnectedMultiples(218, 219, 219005052);
        sum2 += SumFieldsOnAllConnectedMultiples(218, 219, 219005053);
        SetField(218000030, sum1);
        SetField(218000031, sum2);
      }
      else
      {
        SetReadOnlyOnControls(false, false, 218000030, 218000031);
      }
    }

    /// <summary>
    /// Forms 330, 515, 510 and 505 all add into one total for 218000070 and share the flag link.
    /// Form 525 alone feeds 218000071 through link2. Each loop counts only instances linked to form
    /// 218.
    /// </summary>
    private void GetValuesFromAvskrivningsbilagor()
    {

      double tempNr = 0, tempNr2 = 0;
      bool link = false;
      bool link2 = false;
      long multNo = GetFirstMultNoInForm(330);
      while (multNo != 0)
      {
        if (FormModel.IsLinkedTo(330, multNo, 218, 1))
        {
          link = true;
          tempNr += GetField(330000173, multNo);
        }
        multNo = GetNextMultNoInForm(330, multNo);
      }

      multNo = GetFirstMultNoInForm(525);
      while (multNo != 0)
      {
        if (FormModel.IsLinkedTo(525, multNo, 218, 1))
        {
          link2 = true;
          // Each linked 525 instance contributes two fields.
          tempNr2 += GetField(525000327, multNo) + GetField(525005230, multNo);
        }
        multNo = GetNextMultNoInForm(525, multNo);
      }

      multNo = GetFirstMultNoInForm(515);
      while (multNo != 0)
      {
        if (FormModel.IsLinkedTo(515, multNo, 218, 1))
        {
          link = true;
          tempNr += GetField(515000173, multNo);
        }
        multNo = GetNextMultNoInForm(515, multNo);
      }

      multNo = GetFirstMultNoInForm(510);
      while (multNo != 0)
      {
        if (FormModel.IsLinkedTo(510, multNo, 218, 1))
        {
          link = true;
          tempNr += GetField(510000181, multNo);
        }
        multNo = GetNextMultNoInForm(510, multNo);
      }

      multNo = GetFirstMultNoInForm(505);
      while (multNo != 0)
      {
        if (FormModel.IsLinkedTo(505, multNo, 218, 1))
        {
          link = true;
          tempNr += GetField(505000179, multNo);
        }
        multNo = GetNextMultNoInForm(505, multNo);
      }

      // A linked total replaces the field and makes it read-only. With no link, the field is made
      // editable and its entered value is left unchanged.
      if (link)
      {
        SetReadOnlyOnControl(218000070, true);
        SetField(218000070, tempNr);
      }
      else
      {
        SetReadOnlyOnControl(218000070, false);
      }

      if (link2)
      {
        SetReadOnlyOnControl(218000071, true);
        SetField(218000071, tempNr2);
      }
      else
      {
        SetReadOnlyOnControl(218000071, false);
      }
    }
  }
}
