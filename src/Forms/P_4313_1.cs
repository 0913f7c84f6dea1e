/*
 * Prefills a page from AppData and BasInfo and keeps the derived period field 409000001 in step
 * with the start and end fields 409000022 and 409000023. PreProcessForm seeds start and end from
 * AppData.RakenAr while the user has edited neither, then calls UpdateBeskattningsAr. That method
 * picks the period from the end date's month and day, using CheckRYearLength to decide whether the
 * start date can open it. A group of amount controls either flags an open tax calculation dialog
 * or recalculates at once with SumAll(false).
 */
using System;
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreSharedResources.Dialogs;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using WinSkattDialogs;

namespace Forms
{
  public class P_4313_1:WinSkattFormWorksheet
  {
    public P_4313_1(long pageNo, long multNo)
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
      
      // RakenAr is expected as "start-end", so Split('-') yields the two parts; a value without a
      // hyphen leaves no index 1. Seeding stops once either field is user-changed.
      if (!IsUserChangedField(409000022) && !IsUserChangedField(409000023) && WinSkattMain.Instance.AppData.RakenAr.Length != 0)
      {
        String[] RakenData = WinSkattMain.Instance.AppData.RakenAr.Split('-');
        SetField(409000022, RakenData[0]);
        SetField(409000023, RakenData[1]);
      }

      // This runs on every pre-process, so the period follows whatever start and end hold now,
      // whether seeded or typed.
      UpdateBeskattningsAr();

     //Förifyll Namn
      if (WinSkattMain.Instance.BasInfo.COadress.Length != 0)
        SetField(409000010, WinSkattMain.Instance.BasInfo.Name + ", " + WinSkattMain.Instance.BasInfo.COadress);
      else
        SetField(409000010, WinSkattMain.Instance.BasInfo.Name);

      //Förifyll gatuadress
      if (WinSkattMain.Instance.BasInfo.StreetAdress.Length != 0)
        SetField(409000011, WinSkattMain.Instance.BasInfo.StreetAdress + ", " + WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City);
      else
        SetField(409000011, WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City);

      SetField(409000012, WinSkattMain.Instance.BasInfo.PersonNo); 
  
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
        //Starttid
        case 409000022:
        //Sluttid
        case 409000023:
          {
            // An end date whose first four characters are 2019 is refused: the message is shown
            // and the field is cleared before the flag and period update below run.
            if (controlNo == 409000023 && !EmptyField(controlNo) && GetXField(controlNo).Length >= 4 && GetXField(controlNo).Substring(0, 4) == FormatString.LongToString(2019))
            {
              QuickMessage.Show("För beskattningsår som avslutats under " + FormatString.LongToString(2019) + " stöds ej i denna version");
              SetField(controlNo, null);
            }
            // Marking either date as user-changed is enough to stop PreProcessForm from reseeding
            // both dates from RakenAr.
            SetUserChangedField(controlNo, true);
            CheckRYear(controlNo, 409000023);
            UpdateBeskattningsAr();
            break;
          }

        case 409000030:
        case 409000032:
        case 409000033:
        case 409000034:
        case 409000035:
        case 409000050:
        case 409000051:
        case 409000052:
        case 409000053:
        case 409000054:
        case 409000055:
        case 409000056:
        case 409000057:
        case 409000058:
        case 409000059:
          {
            // With the dialog open, only the UpdateBerakning flag is set and the recalculation is
            // left to the dialog. Otherwise SumAll(false) recalculates immediately.
            if (WinSkattMain.Instance.SkatteberakningDialogOpen)
            {
              SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
            }
            else
            {
              SkatteberakningMain.Skatteberakning.SumAll(false);
            }
            break;
          }
      }

      return 0;
    }

    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      base.ProcessButtonClicked(controlNo);

      return 0;
    }

    /// <summary>
    /// Returns true when both strings parse after Date.DateWithHyphen and date2 lies at most 365
    /// days after date1. A start after the end gives a negative span and also passes. For example,
    /// a span of 364 days passes, while 366 days or an unparseable string returns false.
    /// </summary>
    private bool CheckRYearLength(String date1, String date2)
    {
      DateTime Date1, Date2;

      if (!(DateTime.TryParse(CoreCommonTypes.Date.DateWithHyphen(date1), out Date1)))
        return false;
      if (!(DateTime.TryParse(CoreCommonTypes.Date.DateWithHyphen(date2), out Date2)))
        return false;
      TimeSpan diff3 = Date2 - Date1;

      if (diff3.Days > 365)
        return false;
      return true;
    }

    //Används av ProcessControl
    private void UpdateBeskattningsAr()
    {
      // Both start and end must be filled; otherwise the period falls back to the fixed default in
      // the else branch.
      if (GetXField(409000022).Length != 0 && GetXField(409000023).Length != 0)
      {
        String slutDatum = GetXField(409000023).Replace("-", "");
        // With hyphens removed, the end is read as yyyymmdd: ar is the first four digits and datum
        // is the month-day, so "0430" becomes 430. An end shorter than eight characters gives 0
        // for both; that matches no band below and leaves 409000001 unchanged.
        long ar = slutDatum.Length >= 8 ? FormatString.StringToLong(slutDatum.Substring(0, 4)) : 0;
        long datum = slutDatum.Length >= 8 ? FormatString.StringToLong(slutDatum.Substring(4, 4)) : 0;

        // Each month-day band fixes the period's end. Within a band, ar equal to 2017 picks the
        // 2017 end and any other year the 2018 end. If CheckRYearLength accepts the start, the
        // period is the start plus that end; otherwise it is a fixed twelve-month default ending
        // there. For example, month-day 515 in year 2018 falls in the 501–630 band and takes that
        // band's 2018 end.
        if (datum >= 101 && datum <= 430)
        {
          if (ar == 2017)
          {
            if (CheckRYearLength(GetXField(409000022), "20170430"))
              SetField(409000001, GetXField(409000022).Replace("-", "") + "-20170430");
            else
              SetField(409000001, "20160501-20170430");
          }
          else
          {
            if (CheckRYearLength(GetXField(409000022), "20180430"))
              SetField(409000001, GetXField(409000022).Replace("-", "") + "-20180430");
            else
              SetField(409000001, "20170501-20180430");
          }
        }
        else if (datum >= 501 && datum <= 630)
        {
          if (ar == 2017)
          {
            if (CheckRYearLength(GetXField(409000022), "20170630"))
              SetField(409000001, GetXField(409000022).Replace("-", "") + "-20170630");
            else
              SetField(409000001, "20160701-20170630");
          }
          else
          {
            if (CheckRYearLength(GetXField(409000022), "20180630"))
              SetField(409000001, GetXField(409000022).Replace("-", "") + "-20180630");
            else
              SetField(409000001, "20170701-20180630");
          }
        }
        else if (datum >= 701 && datum <= 831)
        {
          if (ar == 2017)
          {
            if (CheckRYearLength(GetXField(409000022), "20170831"))
              SetField(409000001, GetXField(409000022).Replace("-", "") + "-20170831");
            else
              SetField(409000001, "20160901-20170831");
          }
          else
          {
            if (CheckRYearLength(GetXField(409000022), "20180831"))
              SetField(409000001, GetXField(409000022).Replace("-", "") + "-20180831");
            else
              SetField(409000001, "20170901-20180831");
          }
        }
        else if (datum >= 901 && datum <= 1231)
        {
          if (ar == 2017)
          {
            if (CheckRYearLength(GetXField(409000022), "20171231"))
              SetField(409000001, GetXField(409000022).Replace("-", "") + "-20171231");
            else
              SetField(409000001, "20170101-20171231");
          }
          else
          {
            if (CheckRYearLength(GetXField(409000022), "20181231"))
              SetField(409000001, GetXField(409000022).Replace("-", "") + "-20181231");
            else
              SetField(409000001, "20180101-20181231");
          }
        }
      }
      else
      {
        SetField(409000001, "20170101-20171231");
      }

      // An open tax calculation dialog is told to rebuild its combo box items and layout after the
      // period is rewritten.
      if (WinSkattMain.Instance.SkatteberakningDialogOpen)
      {
        SkatteberakningMain.Skatteberakning.UpdateComboBoxItems = true;
        SkatteberakningMain.Skatteberakning.Update_Layout = true;
      }
    }
    
    #endregion
  }
}
