/*
 * Prefills a worksheet page from BasInfo and checks its date and checkbox controls as the user
 * edits them. PreProcessForm sets the tax year field unless the user has changed it, then
 * overwrites name, person number and a one-line address on each call. ProcessControl runs the base
 * handling first, then dispatches on the edited control number: date checks, paired checkbox
 * groups handled by ToggleCheckBoxStatusX, and period fields that are cleared when
 * Date.ValidateDates rejects them.
 */
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using WinSkattDialogs;

namespace Forms
{
  public class P_4303_1:WinSkattFormWorksheet
  {
    public P_4303_1(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }

    #region FormProcess-metoder

    /// <summary>
    /// PreProcessForm
    /// </summary>
    /// <returns>0</returns>
    public override int PreProcessForm()
    {
      base.PreProcessForm();

      // The tax year is written only while the user has not edited 417000002, so a value the user
      // typed survives reprocessing.
      if (!IsUserChangedField(417000002))
        SetBeskattningsAr(417000002, false);

      //Förifyll Namn
      SetField(417000004, WinSkattMain.Instance.BasInfo.Name);

      //Förifyll personnr
      SetField(417000006, WinSkattMain.Instance.BasInfo.PersonNo);
      
      //Förifyll gatuadress
      if (WinSkattMain.Instance.BasInfo.StreetAdress.Length != 0)
        SetField(417000005, WinSkattMain.Instance.BasInfo.StreetAdress + ", " + WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City);
      else
        SetField(417000005, WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City);

      return 0;
    }

    /// <summary>
    /// PostProcessForm
    /// </summary>
    /// <returns>0</returns>
    public override int PostProcessForm()
    {
      base.PostProcessForm();

      return 0;
    }

    /// <summary>
    /// ProcessControl
    /// </summary>
    /// <param name="controlNo">ControllNo</param>
    /// <returns>0</returns>
    public override int ProcessControl(long controlNo)
    {
      base.ProcessControl(controlNo);

      switch (controlNo)
      {
        //Datum
        case 417000001:
          {
            CheckDate(controlNo);

            break;
          }
        //Användningsanpassat bostadstillägg
        case 417000016:
        case 417000017:
          {
            // Passing both numbers lets ToggleCheckBoxStatusX treat 417000016 and 417000017 as one
            // group. The case below does the same for 417000023 and 417000024.
            ToggleCheckBoxStatusX(controlNo, new long[] { 417000016, 417000017 });

            break;
          }
        case 417000023:
        case 417000024:
          {
            ToggleCheckBoxStatusX(controlNo, new long[] { 417000023, 417000024 });

            break;
          }
        case 417000011:
          {
            bool Correct = true;

            // The bool returned by ValidateDates is not used here; the ref flag Correct alone
            // decides whether the period is rejected.
            Date.ValidateDates(GetXField(controlNo), ref Correct);

            if (!Correct)
            {
              QuickMessage.Show("Felaktigt datum (ÅÅÅÅMMDD-ÅÅÅÅMMDD).");
              SetField(controlNo, "");
            }

            break;
          }
          /*Datumperiod [417000029]*/
          case 417000029:
          {
            bool Correct = true;

            // This case tests the return value of ValidateDates instead of the ref flag. On
            // rejection the field is emptied so the entered period is not kept.
            if (!Date.ValidateDates(GetXField(controlNo), ref Correct))
            {
              QuickMessage.Show("Felaktigt datum (ÅÅÅÅMMDD-ÅÅÅÅMMDD).");
              SetField(controlNo, "");
            }

            break;
          }
      }
      return 0;
    }

    /// <summary>
    /// ProcessRightMouseButtonDown
    /// </summary>
    /// <param name="controlNo">ControllNo</param>
    /// <param name="choice">Val</param>
    /// <returns>0</returns>
    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      // A right-click is routed to the base class's button-click handling for the same control,
      // and the menu choice is not used.
      base.ProcessButtonClicked(controlNo);

      return 0;
    }

    #endregion
  }
}
