/*
 * Runs a worksheet that rolls many entry fields up into subtotals and a final result, and pushes
 * those sums to forms 187 and 188 when they exist. On load it fills the period field from
 * whichever of those two forms this page is linked to, or from the application's default year. It
 * then computes totals and labels eight text-editing links. Field edits trigger SumAll, and link
 * clicks open the RedigeraText editor.
 */
using System;
using System.Windows;
using CoreInfo;
using CoreCommonTypes;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreMainForm;

using WinSkattDialogs;

using WinSkattMainClass;

namespace Forms
{
  public class P_BNE_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
  {
    #region private field(s)
		/// <summary>
		/// Instance numbers of the first linked form 188 and form 187. They are set only when
		/// IsConnectedToNEA or IsConnectedToNE finds a link, and they are read only after that
		/// check has returned true.
		/// </summary>
		private long multNoNEA;
		private long multNoNE;
    #endregion

    #region constructor(s)
    public P_BNE_1(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }
    #endregion

    #region public method(s)
    /// <summary>
    ///  Preprocesses the Form.
    /// </summary>
    public override int PreProcessForm()
    {
      base.PreProcessForm();

      // The period is filled in before SumAll, so the totals are computed with the header already
      // set.
      SetRakenFromConnectedForms();
      SumAll();

      SetHyperlinkText(647000900, "Redigera text");
      SetHyperlinkText(647000901, "Redigera text");
      SetHyperlinkText(647000902, "Redigera text");
      SetHyperlinkText(647000903, "Redigera text");
      SetHyperlinkText(647000904, "Redigera text");
      SetHyperlinkText(647000905, "Redigera text");
      SetHyperlinkText(647000906, "Redigera text");
      SetHyperlinkText(647000907, "Redigera text");

      return 0;
    }

    /// <summary>
    ///  Postprocesses the Form.
    /// </summary>
    public override int PostProcessForm()
    {
      base.PostProcessForm();

      return 0;
    }

    /// <summary>
    ///  Processes the Control.
    /// </summary>
    public override int ProcessControl(long controlNo)
    {
      // retval is returned only on the early path for the 175–188 range. The switch path returns
      // 0.
      int retval = base.ProcessControl(controlNo);
      //Default summering för raderna 175-188 aktiveras vid vart fält som ändras i tabellen
      if (controlNo >= 647000175 && controlNo <= 647000188)
      {
        SumAll();
        return retval;
      }

      switch (controlNo)
      {
        case 647000010:
        case 647000011:
        case 647000012:
        case 647000013:
        case 647000014:
        case 647000015:
        case 647000020:
        case 647000021:
        case 647000022:
        case 647000023:
        case 647000030:
        case 647000031:
        case 647000032:
        case 647000033:
        case 647000040:
        case 647000041:
        case 647000042:
        case 647000060:
        case 647000061:
        case 647000062:
        case 647000063:
        case 647000064:
        case 647000065:
        case 647000066:
        case 647000080:
        case 647000081:
        case 647000082:
        case 647000083:
        case 647000084:
        case 647000085:
        case 647000086:
        case 647000087:
        case 647000088:
        case 647000089:
        case 647000090:
        case 647000091:
        case 647000092:
        case 647000093:
        case 647000094:
        case 647000095:
        case 647000100:
        case 647000101:
        case 647000102:
        case 647000103:
        case 647000104:
        case 647000105:
        case 647000106:
        case 647000110:
        case 647000111:
        case 647000112:
        case 647000150:
        case 647000151:
        case 647000155:
        case 647000156:
        case 647000160:
        case 647000161:
        case 647000165:
        case 647000170:
        case 647000171:
        case 647000172:
        case 647000190:
        case 647000191:
        case 647000192:
        case 647000193:
        case 647000194:
        case 647000195:
          SumAll();
          break;
        default:
          break;
      }

      return 0;
    }

    /// <summary>
    /// Bearbetar vald knapp
    /// </summary>
    /// <param name="controlNo">Kontroll nr</param>
    public override int ProcessLeftButtonClicked(long controlNo)
    {
      base.ProcessLeftButtonClicked(controlNo);
      switch (controlNo)
      {
        case 647000900:
        case 647000901:
        case 647000902:
        case 647000903:
        case 647000904:
        case 647000905:
        case 647000906:
        case 647000907:
          // Opens the editor for the clicked link's control. Controls are refreshed only when the
          // user did not cancel, so a cancelled edit leaves the display as it was.
          RedigeraText.Open(controlNo);
          if (RedigeraText.Cancel == false)
          {
            UpdateCtrls();
          }
          break;
        default:
          break;
      }

      return 0;
    }

    /// <summary>
    ///  Processes a right button mouse event (button up/down or double click
    /// </summary>
    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      // Right clicks are routed to the base ProcessButtonClicked with the control number, and the
      // choice argument is not used.
      base.ProcessButtonClicked(controlNo);

      return 0;
    }

    /// <summary>
    /// Computes subtotals first and then the lines built from them, so the order of the SetField
    /// calls matters. 647000070 and 647000120 read values set earlier in this method.
    /// </summary>
    public override void SumAll()
    {
      SetField(647000018, SumFields(new long[]
      {
          647000010,
          647000011,
          647000013,
          647000015
      }));
      SetField(647000025, SumFields(new long[]
      {
          647000020,
          647000021,
          647000023
      }));
      SetField(647000035, SumFields(new long[]
      {
          647000030,
          647000031,
          647000033
      }));
      SetField(647000045, SumFields(new long[]
      {
          647000040,
          647000042
      }));
      SetField(647000069, SumFields(new long[]
      {
          647000060,
          647000061,
          647000062,
          647000064,
          647000066
      }));
      // Adds the four subtotals and subtracts 647000069. For example, 100 + 50 + 0 + 20 − 30 gives
      // 140.
      SetField(647000070, SumFields(new long[]
          {
              647000018,
              647000025,
              647000035,
              647000045
          }) - GetField(647000069));
      SetField(647000097, SumFields(new long[]
      {
          647000080,
          647000081,
          647000082,
          647000083,
          647000084,
          647000085,
          647000086,
          647000087,
          647000088,
          647000089,
          647000090,
          647000091,
          647000092,
          647000093,
          647000095
      }));
      SetField(647000108, SumFields(new long[]
      {
          647000100,
          647000101,
          647000102,
          647000103,
          647000104,
          647000106
      }));
      SetField(647000114, SumFields(new long[]
      {
          647000110,
          647000112
      }));
      // The result line is 647000070 minus the three cost subtotals. For example, 140 − (60 + 10 +
      // 5) gives 65.
      SetField(647000120, GetField(647000070) - SumFields(new long[]
      {
          647000097,
          647000108,
          647000114
      }));


      // The computed sums are pushed to forms 187 and 188 only when those forms exist. Each form
      // is checked on its own, so either one, both or neither may be updated.
      if (base.FormExist(187, 0))
      {
        SumLinkedForms(187, 647, false);
      }
			if (base.FormExist(188, 0))
			{
				SumLinkedForms(188, 647, false);
			}
		}
    #endregion

    #region private method(s)
    private void SetRakenFromConnectedForms()
    {
      bool connectedToNE = IsConnectedToNE();
      bool connectedToNEA = IsConnectedToNEA();

      // Om NE eller NEA finns ifyllda
      if (connectedToNE == true || connectedToNEA == true)
      {
        // This starting value is always replaced, because at least one of the two branches below
        // runs inside this if.
        string year = "20170101-20171231";

        if (connectedToNE == true)
        {
          long firstMultNoInNE = multNoNE;
          string fromField19_1 = GetXField(187000012, firstMultNoInNE).Replace("-", ""); // Period
          string toField19_2 = GetXField(187000013, firstMultNoInNE).Replace("-", "");

          // Dashes are removed from both period fields, which are then joined with a single dash.
          // For example, "aa-bb" and "cc-dd" become "aabb-ccdd".
          year = fromField19_1 + "-" + toField19_2;
        }
        // NEA is checked after NE, so when this page is linked to both, the NEA period wins.
        if (connectedToNEA == true)
        {
          string fromField19_1 = GetXField(188000012, multNoNEA).Replace("-", ""); // Period
          string toField19_2 = GetXField(188000013, multNoNEA).Replace("-", "");

          year = fromField19_1 + "-" + toField19_2;
        }

        // A length of 1 means both period fields were empty and only the joining dash is left, so
        // the field is cleared.
        if (year.Length == 1)
        {
          year = string.Empty;
        }

        SetField(647000004, year);
      }
      else // Om NE och NEA inte finns ifyllda
      {
        // Without a linked form 187 or 188, the application's RakenAr value is used.
        SetField(647000004, WinSkattMain.Instance.AppData.RakenAr);
      }
    }
    private bool IsConnectedToNE()
    {
      // Like NEA, every NE instance is searched and the first linked one is kept in multNoNE.
      for (long neMultNo = GetFirstMultNoInForm(187); neMultNo != 0; neMultNo = GetNextMultNoInForm(187, neMultNo))
      {
        if (FormModel.IsLinkedTo(FormNo, GetMultNo(), 187, neMultNo))
        {
          multNoNE = neMultNo;
          return true;
        }
      }
      return false;
    }

    private bool IsConnectedToNEA()
    {
      bool returnValue = false;
      long neaFormNo = 188;
      long neaMultNo = GetFirstMultNoInForm(neaFormNo);

      // A first instance number of 0 means form 188 has no instances, so the loop is skipped and
      // false is returned.
      while(neaMultNo != 0)
      {
        if(FormModel.IsLinkedTo(FormNo, GetMultNo(), neaFormNo, neaMultNo) == true)
        {
          returnValue = true;

          multNoNEA = neaMultNo;

          // The search stops at the first linked instance, so multNoNEA holds the lowest linked
          // number in the order GetNextMultNoInForm gives.
          break;
        }

        neaMultNo = GetNextMultNoInForm(neaFormNo, neaMultNo);
      }

      return returnValue;
    }
    #endregion

  }
}
