/*
 * Runs the second page of the P_BN6 worksheet in the same way as the first page, using its own
 * 585005xxx controls. Loading pulls FN6 values, resums and labels the BRE and FN6 links. Field
 * edits trigger SumAll, and some trigger extra work. A link click parses its own label to decide
 * which form and instance to open. Each override calls its base first and returns 0.
 */
using CoreInfo;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreMainForm;

using WinSkattMainClass;

namespace Forms
{
  public class P_BN6_2 : P_BN6
  {
    public P_BN6_2(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }

    public override int PreProcessForm()
    {
      base.PreProcessForm();

      GetValuesFromFN6();
      SumAll();

      // These labels are read back in ProcessLeftButtonClicked by GetFormNoFromHyperlinkText, so
      // they decide which form each link opens.
      SetHyperlinkText(585005901, "BRE");
      SetHyperlinkText(585005902, "FN6");
            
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
        case 585005005:
        case 585005006:
        case 585005007:
        case 585005008:
        case 585005009:
        case 585005010:
        case 585005011:
        case 585005012:
        case 585005013:
        case 585005014:
        case 585005015:
        case 585005019:
        case 585005020:
        case 585005021:
        case 585005022:
        case 585005023:
        case 585005024:
          SumAll();
          break;
        case 585005018:
          // For this control, both ConstMultiply calls on 585005017/585005018 run in this order,
          // factor 2 then 0.5, before the totals are recomputed.
          ConstMultiply(585005017, 585005018, 2);
          ConstMultiply(585005018, 585005017, 0.5);
          SumAll();
          break;
        case 585005017:
          ConstMultiply(585005018, 585005017, 0.5);
          SumAll();
          break;
        case 585005025:
        case 585005026:
        case 585005027:
        case 585005028:
        case 585005030:
        case 585005031:
        case 585005032:
        case 585005033:
        case 585005034:
        case 585005040:
        case 585005041:
        case 585005043:
        case 585005056:
          SumAll();
          break;
        case 585005055:
          SumAll();
          // After resumming, FN6 is updated and SumLinkedForms runs for forms 585 and 590, as on
          // the first page.
          UpdateFieldsOnFN6();
          SumLinkedForms(585, 590, false);
          break;
        default:
          break;
      }

      return 0;
    }

    public override int ProcessLeftButtonClicked(long controlNo)
    {
      base.ProcessLeftButtonClicked(controlNo);

      long toFormNo;
      long toMultNo;
      long fromControlNo;

      switch (controlNo)
      {
        case 585005901: //BRE-länk
        case 585005902: //FN6-länk
          string formNoFromLink = GetHyperlinkText(controlNo);
          fromControlNo = 0;
          toFormNo = 0;
          toMultNo = 0;

          if (controlNo == 585005901)
          {
            fromControlNo = 185000001;
          }
          else
          {
            fromControlNo = 590000001;
          }

          toFormNo = GetFormNoFromHyperlinkText(formNoFromLink);
          // This default is GetFirstFreeMultNoInForm's result and is kept only if the checks below
          // find no better instance.
          toMultNo = GetFirstFreeMultNoInForm(toFormNo); //Senaste/Nya
          Form currentForm = FormModel.GetForm(FormNo, MultNo);

          // An existing, non-main target form first tries the instance already linked to this
          // page. Failing that, a multiple form with a first free number above 1 opens its first
          // instance instead of a new one.
          if (FormExist(toFormNo, 0) == true && !(ApplicationInfo.FormInfo.IsMainForm(toFormNo)))
          {
            if (FormModel.GetFirstFormLinkedToForm(toFormNo, currentForm) != null)
            {
              toMultNo = FormModel.GetFirstFormLinkedToForm(toFormNo, currentForm).MultNo;
            }
            else if (ApplicationInfo.FormInfo.IsMultiple(toFormNo) && toMultNo > 1)
            {
              toMultNo = GetFirstMultNoInForm(toFormNo);
            }
          }

          // The BRE link passes 185000001 and the FN6 link passes 590000001, converted to field
          // numbers, so ShowForm knows where the jump came from.
          WinSkattMain.Instance.ShowForm(toFormNo, 0, MainForm.ControlNoToFieldNo(fromControlNo), toMultNo);
          break;
      }

      return 0;
    }
  }
}
