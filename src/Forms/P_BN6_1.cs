/*
 * Runs one page of the P_BN6 worksheet. On load it takes values from FN6, recomputes totals and
 * labels two navigation links. On each control change it recalculates or copies values.
 * PreProcessForm must run before any link click, because ProcessLeftButtonClicked reads the link
 * text it sets to find the target form. Every override calls its base first and returns 0.
 */
using CoreInfo;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreMainForm;

using WinSkattMainClass;

namespace Forms
{
  public class P_BN6_1 : P_BN6
  {
    public P_BN6_1(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }

    public override int PreProcessForm()
    {
      base.PreProcessForm();

      GetValuesFromFN6();
      SumAll();

      SetHyperlinkText(585000901, "BRE");
      SetHyperlinkText(585000902, "FN6");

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
        case 585000002:
          // Copies the text of control 585000002 unchanged into field 585005002, with no
          // resumming.
          SetField(585005002, GetXField(controlNo));
          break;
        case 585000018:
          // Calls ConstMultiply on the pair 585000017/585000018 with factor 2, the reverse of the
          // 0.5 call made for 585000017, and then resums.
          ConstMultiply(585000017, 585000018, 2);
          SumAll();
          break;
        case 585000017:
          ConstMultiply(585000018, 585000017, 0.5);
          SumAll();
          break;
        case 585000005:
        case 585000006:
        case 585000007:
        case 585000008:
        case 585000009:
        case 585000010:
        case 585000011:
        case 585000012:
        case 585000013:
        case 585000014:
        case 585000015:
        case 585000019:
        case 585000020:
        case 585000021:
        case 585000022:
        case 585000023:
        case 585000024:
        case 585000025:
        case 585000026:
        case 585000027:
        case 585000028:
        case 585000030:
        case 585000031:
        case 585000032:
        case 585000033:
        case 585000034:
        case 585000040:
        case 585000041:
        case 585000043:
        case 585000056:
          SumAll();
          break;
        case 585000055:
          SumAll();
          // Here a resum alone is not enough: FN6 is updated too, and SumLinkedForms runs for
          // forms 585 and 590.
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
        case 585000901: //BRE-länk
        case 585000902: //FN6-länk
          string formNoFromLink = GetHyperlinkText(controlNo);
          fromControlNo = 0;
          toFormNo = 0;
          toMultNo = 0;

          if (controlNo == 585000901)
          {
            fromControlNo = 185000001;
          }
          else
          {
            fromControlNo = 590000001;
          }

          // The form number is parsed from the label PreProcessForm gave the link. The instance
          // starts as GetFirstFreeMultNoInForm's result, which opens a new instance unless the
          // check below replaces it.
          toFormNo = GetFormNoFromHyperlinkText(formNoFromLink);
          toMultNo = GetFirstFreeMultNoInForm(toFormNo); //Senaste/Nya
          Form currentForm = FormModel.GetForm(FormNo, MultNo);

          // For an existing form that is not a main form, an instance already linked to this page
          // wins. Otherwise, for a multiple form whose first free number is above 1 (for example
          // 3), the first existing instance is opened.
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

          // fromControlNo is 185000001 for the BRE link and 590000001 for the FN6 link. It is
          // converted to a field number and handed to ShowForm with the chosen instance.
          WinSkattMain.Instance.ShowForm(toFormNo, 0, MainForm.ControlNoToFieldNo(fromControlNo), toMultNo);
          break;
      }

      return 0;
    }
  }
}
