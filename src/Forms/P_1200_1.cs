using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreSharedResources.Dialogs;
using CoreWarningManager;
using System;
using WinSkattMainClass;

namespace Forms
{
    /// <summary>
    /// !1200_1
    /// </summary>

  public class P_1200_1 : WinSkattFormWorksheet
  {
    //================================================================
    // Member variables
    //================================================================
    private long multNoNEA;
    private long multNoNE;

    //================================================================
    // Constructors
    //================================================================
    public P_1200_1(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }

    //================================================================
    // Methods
    //================================================================
    public override int PreProcessForm()
    {
      base.PreProcessForm();

      if (this.GetMainForm() == 102) // #INK1
      {
        this.UpdateRakenForInk1();

        // Datum R-året
        this.SetReadOnlyOnControl(500000006, false, false);
      }
      else
      {
        SetField(500000006, WinSkattMain.Instance.AppData.RakenAr);

        this.SetReadOnlyOnControl(500000006, true, true);
      }

      SumAll();

      SetReadOnlyOnControls(true, true, 500000019, 500000024, 500000029, 500000034, 500000039, 500000020);
      this.InitializePopupMenu(500000044);

      // Check if NE exists
      if (this.FormExist(187))
        this.EnableControl(500000889, true);
      else
        this.EnableControl(500000889, false);

      CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);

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

      // The following calculations are based on the number of months in the financial year compared with a calendar year.

      // The number of months in the tax year compared with a calendar year

      string rakenskapsAr = GetXField(500000006);
      string accountDateFrom = "";
      string accountDateTo = "";
      // The period is split and measured on every control change, before the switch, because
      // several cases below use amountInPercentage.
      Date.SplitDates(rakenskapsAr, ref accountDateFrom, ref accountDateTo);
      double dateDifference = Date.GetNoOfMonthsBetweenDates(accountDateFrom, accountDateTo);

      // Uses whole months instead of an exact year length. For example 12 months gives 100 - 30 =
      // 70 percent, and 18 months gives 100 - 45 = 55 percent. More than 40 months would make the
      // value negative.
      double amountInPercentage = 100 - (dateDifference / 12 * 30 ); // The cost value based on the number of months in the financial year compared with a calendar year

        switch ((int)controlNo)
        {
            case 500000006: // 6.Datum, R-året
                CheckRYear(controlNo);
                SumAll();
                CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);

                break;

            case 500000011: // 1.1 Inköpsvärde #BIF
                //Utdata #IB

                SetField(500000017, GetField(500000011));
                // Row 1 is recalculated right after its opening value is copied, and again after
                // the read-only state is set below, so the row always reflects 500000011.
                ProcessRow(500000017); // 1.1 Inköpsvärde
                SetField(500000014, CTMath.PosValue(GetField(500000010) + GetField(500000011) - GetField(500000012) - GetField(500000013))); // #SBFSLVRST
                ConstMultiply(500000015, 500000014, amountInPercentage / 100); // #RIB och #Utdata #RIB		

                SetLowestValue(); // #RSMINMINAV

                // The row-1 opening field stays editable only while 500000011 is zero; once a
                // value is entered, it is copied in and locked.
                if (GetField(500000011) == 0)   //#IB
                {
                    this.SetReadOnlyOnControl(500000017, false);    //#IB korrigering av avskrivning tidigare räkenskaps å
                }
                else
                {
                    this.SetReadOnlyOnControl(500000017, true, true);   //#IB korrigering av avskrivning tidigare räkenskaps å
                }


                SetField(500000017, this.GetField(500000011, this.MultNo), this.MultNo); // #IB
                ProcessRow(500000017); //#Utdata ®IB

                break;

            case 500000012: // 1.2 Omständigheterna har fått förnyad värdering vid förvärv
                SetField(500000014, CTMath.PosValue(GetField(500000010) + GetField(500000011) - GetField(500000012) - GetField(500000013))); // #SBFSLVRST
                ConstMultiply(500000015, 500000014, amountInPercentage / 100); // #RIB och #Utdata #RIB	
                SetLowestValue();
                // The same rule as above, here for the row-1 reduction field 500000018 driven by
                // 500000012.
                if (GetField(500000012) == 0)   //#IB
                {
                    this.SetReadOnlyOnControl(500000018, false);    //#IB korrigering av avskrivning tidigare räkenskaps å
                }
                else
                {
                    this.SetReadOnlyOnControl(500000018, true, true);   //#IB korrigering av avskrivning tidigare räkenskaps å
                }
                SetField(500000018, this.GetField(500000012, this.MultNo), this.MultNo); // #IB
                ProcessRow(500000017); // #Utdata ®IB
                break;

            case 500000010:
            case 500000013: // 1.3 Varaktig stadigvarande värdeminskning eller skada på fastighet
            case 500000014:
            case 500000015: // #RIB
                SetField(500000014, CTMath.PosValue(GetField(500000010) + GetField(500000011) - GetField(500000012) - GetField(500000013))); // #SBFSLVRST
                ConstMultiply(500000015, 500000014, amountInPercentage / 100); // #RIB och #Utdata #RIB										
                SetLowestValue(); // #RSMINMINAV					
                break;

            case 500000016:
                SetLowestValue();  // #RSMINMINAV
                break;

            case 500000017:
            case 500000018:
            case 500000019:
            case 500000020:
            case 500000021:
                ProcessRow(500000017); // #ROW1
                break;
           
            case 500000022:
            case 500000023:
            case 500000024:
            case 500000026:
                ProcessRow(500000022); // #ROW2					
                break;
         
            case 500000027:
            case 500000028:
            case 500000029:
            case 500000031:
                ProcessRow(500000027); // #ROW3				
                break;

            case 500000032:
            case 500000033:
            case 500000034:
            case 500000036:
                ProcessRow(500000032); // #ROW4				
                break;

            case 500000037:
            case 500000038:
            case 500000039:
            case 500000041:
                ProcessRow(500000037); // #ROW5				
                break;

            case 500000025: // #OFA
                SetField(500000030, CTMath.PosValue(GetField(500000025) - 20)); // #OFA1
                SetField(500000035, CTMath.PosValue(GetField(500000030) - 20)); // #OFA2
                SetField(500000040, CTMath.PosValue(GetField(500000035) - 20)); // #OFA3
                ProcessRow(500000022);
                ProcessRow(500000027);
                ProcessRow(500000032);
                ProcessRow(500000037); // #OFA1p1, #OFA1p2, #OFA1p3, #OFA2p1, #OFA2p2, #OFA2p3, #OFA3p1, #OFA3p2, #OFA3p3;					
                break;

            case 500000030: // #OFA1
                SetField(500000035, CTMath.PosValue(GetField(500000030) - 20)); // #OFA2
                SetField(500000040, CTMath.PosValue(GetField(500000035) - 20)); // #OFA3
                ProcessRow(500000027);
                ProcessRow(500000032);
                ProcessRow(500000037); // #OFA2p1, #OFA2p2, #OFA2p3, #OFA3p1, #OFA3p2, #OFA3p3;							
                break;

            case 500000035: // #OFA2
                SetField(500000040, CTMath.PosValue(GetField(500000035) - 20)); // #OFA3
                ProcessRow(500000032);
                ProcessRow(500000037); // #OFA3p1, #OFA3p2, #OFA3p3;														
                break;

            case 500000040: // #OFA3
                ProcessRow(500000037); // #OFA3p1, #OFA3p2, #OFA3p3;														
                break;

            case 500000044: // #REX2x3					
            case 500000046:
              // Check if set value is less than lowest value
                if (GetField(500000044) < GetField(500000043))
                {
                    QuickMessage.Show("Angivet skattemässigt restvärde understiger lägsta tillåtna skattemässiga restvärde.",
                                       QuickMessage.Image.Warning);
                }

                // The difference is floored at zero, so a residual value above 500000046 gives 0.
                SetField(500000047, CTMath.PosValue(GetField(500000046) - GetField(500000044)));
                break;
        }

        return 0;
    }

    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      ProcessButtonClicked(controlNo);

      switch ((int)controlNo)
      {
        case 500000044: // #REX2x3									
          // As with manual entry, 500000047 is recomputed.
          SetField(500000044, GetField(500000043));
          SetField(500000047, CTMath.PosValue(GetField(500000046) - GetField(500000044)));
          break;
      }

      return 0;
    }

    public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
    {
      string[] menyData = null;

      switch ((int)controlNo)
      {
        case 500000044: // #REX2x3									
          menyData = new string[] 
          {
            "Hämta lägsta tillåtna värde (" + FormatString.ThousandSeparator(GetField(500000043).ToString())+ ")"  // #RSMINMINAV
          };
          break;
      }

      return menyData;
    }

    /// <summary>
    /// Process a row
    /// </summary>
    /// <param name="controlNo1">controlNo for IB</param>
    public void ProcessRow(long controlNo1)
    {
      SetField(controlNo1 + 2, CTMath.PosValue(GetField(controlNo1) - GetField(controlNo1 + 1))); // IB - IBA
      // The rate is rounded to four decimals, so 33.33333 percent becomes 0.3333, which keeps the
      // product stable.
      ConstMultiply(controlNo1 + 4, controlNo1 + 2, CTMath.RoundDecimals(4, GetField(controlNo1 + 3) / 100)); // IB - IBA * Avskrivningsprocent    
      // Set sum of AnsamTG
      SetField(500000042, this.GetLoopValues(500000021, 500000041, 5L)); // SIAalla
      SetLowestValue(); // RSMINMINAV
    }

    public void SetLowestValue()
    {
      double storedLowestValue = 0;
      double calculatedLowestValue = GetField(500000015);
      double sumCollectedAmounts = GetField(500000042);

      // When 500000016 is checked, only the cost-based rule applies. Otherwise the smaller of the
      // two rules is taken, and zero in either rule forces zero and shows it as a visible 0.
      if (IsXSet(500000016))
      {
        storedLowestValue = calculatedLowestValue;
        if ((calculatedLowestValue == 0) && (GetField(500000010) != 0))
        {
          storedLowestValue = 0;
          // Set ShowZero property to the value
          SetShowZero(true, 500000043);
        }
      }
      else
      {
        if(calculatedLowestValue >= 0 && sumCollectedAmounts >= 0)
          storedLowestValue = CTMath.MinValue(calculatedLowestValue, sumCollectedAmounts);
        
        if ((calculatedLowestValue == 0) || (sumCollectedAmounts == 0))
        {
          storedLowestValue = 0;
          // Set ShowZero property to the value
          SetShowZero(true, 500000043);
        }
      }

      SetField(500000043, storedLowestValue);
    }

    public override void SumAll()
    {
      // Length of the financial year in exact days

      string rakenskapsAr = GetXField(500000006);
      // The first-row rate uses the exact year length, while the cost-based rule below uses whole
      // months, so the two can differ for broken years.
      double factorToMultiply = Date.GetExactAccountYearLength(rakenskapsAr);

      // Din-721 / Use fiscal year 1 on non existent fiscal year
      if (!IsKalendarYear(GetXField(500000006)) && GetXField(500000006).Length == 0)
        factorToMultiply = 1;

      SetField(500000020, 100.0 - (20 * factorToMultiply)); // #TARAM

      // Rates the user has typed are kept. Only untouched rates follow the chain of 20 points less
      // per row, never below zero.
      if (!IsUserChangedField(500000025))
      {
        SetField(500000025, CTMath.PosValue(GetField(500000020) - 20)); // #2TARAM
      }

      if (!IsUserChangedField(500000030))
      {
        SetField(500000030, CTMath.PosValue(GetField(500000025) - 20)); // #3TARAM
      }

      if (!IsUserChangedField(500000035))
      {
        SetField(500000035, CTMath.PosValue(GetField(500000030) - 20)); // #4TARAM
      }

      if (!IsUserChangedField(500000040))
      {
        SetField(500000040, CTMath.PosValue(GetField(500000035) - 20)); // #5TARAM
      }

      SetField(500000014, CTMath.PosValue(GetField(500000010) + GetField(500000011) - GetField(500000012) - GetField(500000013))); // #SBFSLVRST
      // The number of months in the tax year compared with a calendar year

      string rakenskapsAr2 = GetXField(500000006);
      string accountDateFrom = "";
      string accountDateTo = "";
      Date.SplitDates(rakenskapsAr2, ref accountDateFrom, ref accountDateTo);
      double dateDifference = Date.GetNoOfMonthsBetweenDates(accountDateFrom, accountDateTo);

      double amountInPercentage = 100 - (dateDifference / 12 * 30); // The cost value based on the number of months in the financial year compared with a calendar year

      // The base 500000014 must be set before it is scaled here, and the rows must come after so
      // that SetLowestValue sees the new 500000015.
      ConstMultiply(500000015, 500000014, amountInPercentage / 100); // #RIB och #Utdata #RIB		

      ProcessRow(500000017); // #ROW1
      ProcessRow(500000022); // #ROW2
      ProcessRow(500000027); // #ROW3
      ProcessRow(500000032); // #ROW4
      ProcessRow(500000037); // #ROW5
    }
        private bool IsConnectedToNE()
        {
            for (long neMultNo = GetFirstMultNoInForm(187); neMultNo != 0; neMultNo = GetNextMultNoInForm(187, neMultNo))
            {
                if (FormModel.IsLinkedTo(this.FormNo, GetMultNo(), 187, neMultNo))
                {
                    multNoNE = neMultNo;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check if INK1 is linked to NEA
        /// </summary>
        /// <returns>true if linked</returns>
        private bool IsConnectedToNEA()
        {
            bool neaIsLinked = false;
            long formNoNEA = 188;
            long mNoNEA = GetFirstMultNoInForm(formNoNEA);
            while (mNoNEA != 0)
            {
                if (FormModel.IsLinkedTo(this.FormNo, GetMultNo(), formNoNEA, mNoNEA))
                {
                    neaIsLinked = true;
                    multNoNEA = mNoNEA;
                    break;
                }

                mNoNEA = GetNextMultNoInForm(formNoNEA, mNoNEA);
            }

            return neaIsLinked;
        }

        private void UpdateRakenForInk1()
        {
            // Behovs uppdateras endast om rakenskapsåret inte redan är manuellt ändrat på blanketten
            if (!IsUserChangedField(500000006)) // #RAKAR
            {
                bool formNeIsLinked = IsConnectedToNE();
                bool formNeaIsLinked = IsConnectedToNEA();

                if (formNeIsLinked || formNeaIsLinked)
                {
                    string firstPart = string.Empty;

                    if (formNeIsLinked)
                    {
                        long mNoNe = multNoNE;
                        string RAR1F = GetXField(187000012, mNoNe).Replace("-", "");
                        string RAR1T = GetXField(187000013, mNoNe).Replace("-", "");
                        firstPart = RAR1F + "-" + RAR1T;
                    }

                    if (formNeaIsLinked)
                    {
                        string RAR2F = GetXField(188000012, multNoNEA).Replace("-", "");
                        string RAR2T = GetXField(188000013, multNoNEA).Replace("-", "");
                        firstPart = RAR2F + "-" + RAR2T;
                    }

                    // The joined period always contains "-", so its length is never 1 and this
                    // else branch is never reached.
                    if (firstPart.Length != 1)
                    {
                        SetField(500000006, firstPart);
                    }
                    else
                    {
                        SetField(500000006, "20170101-20171231");
                    }
                }
                else
                {


                    SetField(500000006, "20170101-20171231");

                    if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
                    {
                        SetField(500000006, WinSkattMain.Instance.AppData.RakenAr);
                    }
                }
            }
        }
    }
}
