/*
 * Adds page-one behaviour to P_4314. PreProcessForm prefills the year, name, address and person
 * number, runs SumAll, and sets up hyperlink 410000900 with a two-entry menu. ProcessControl
 * checks the day count in 410000061, totals three advance fields into 410000115 and flags an open
 * tax calculation dialog. Clicking the hyperlink opens a form chosen from its text, going to a
 * linked instance when one exists.
 */
using System;
using CoreFormModel;
using CoreInfo;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using WinSkattDialogs;

namespace Forms
{
  public class P_4314_1:P_4314
  {
    public P_4314_1(long pageNo, long multNo)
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
      // The year is set only while the user has not edited it; name, address and person number are
      // overwritten on every pass.
      if (!IsUserChangedField(410000001))
        SetBeskattningsAr(410000001, false);
      SetField(410000010, WinSkattMain.Instance.BasInfo.Name);

      if (WinSkattMain.Instance.BasInfo.StreetAdress.Length != 0)
        SetField(410000011, WinSkattMain.Instance.BasInfo.StreetAdress + ", " + WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City);
      else
        SetField(410000011, WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City);

      SetField(410000012, WinSkattMain.Instance.BasInfo.PersonNo);
      
      // SumAll runs after the prefills, so its year test on 410000001 sees the value just set.
      SumAll();

      //Sätt hyperlänk för AMH
      SetHyperlinkText(410000900, "BN/4315");

      //Visa ev Lista första gång
      string Table1Str;

      // The menu texts switch between create and go-to depending on whether an instance of 661 or
      // 414 exists. Their order matches the two parts of "BN/4315", which
      // ProcessRightMouseButtonDown selects with choice 1 and 2.
      if (!FormExist(661, 0))
        Table1Str = "Skapa ny bilaga BN";
      else
        Table1Str = "Gå till bilaga BN";

      string Table2Str;

      if (!FormExist(414, 0))
        Table2Str = "Skapa ny bilaga 4315";
      else
        Table2Str = "Gå till bilaga 4315";

      InitializePopupMenu(0, 0, ToArray(new string[] { Table1Str, Table2Str }), true, 410000900);



      if (WinSkattMain.Instance.SkatteberakningDialogOpen)
      {
        SkatteberakningMain.Skatteberakning.UpdateComboBoxItems = true;
        SkatteberakningMain.Skatteberakning.Update_Layout = true;
      }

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
        case 410000061:
          {   
            if (GetXField(410000001) == "2018")
            {
              // Only 1, 7, 14, 30, 60 and 90 are accepted; any other value is reset to 7 with a
              // warning. For example, 10 becomes 7.
              if (GetField(controlNo) != 7 && GetField(controlNo) != 14 && GetField(controlNo) != 30 && GetField(controlNo) != 60 && GetField(controlNo) != 90 && GetField(controlNo) != 1) { 
                SetField(controlNo, 7);
                QuickMessage.Show("Karensdagar måste anges med 1, 7, 14, 30, 60 eller 90 dagar", QuickMessage.Image.Warning);
              }
            }
            else if (GetField(controlNo) != 7 && GetField(controlNo) != 14 && GetField(controlNo) != 30 && GetField(controlNo) != 60 && GetField(controlNo) != 90 && GetField(controlNo) != 1)
            { 
              SetField(controlNo, 7);
              QuickMessage.Show("Karensdagar måste anges med 1, 7, 14, 30, 60 eller 90 dagar", QuickMessage.Image.Warning);
            }
              break;
          }
        //Kvittningsbara förskott...
        case 410000112:
        case 410000113:
        case 410000114:
          {
            // A change to any of the three fields rewrites their sum into 410000115.
            SetField(410000115, GetField(410000112) + GetField(410000113) + GetField(410000114));
            break;
          }

      }
      if (WinSkattMain.Instance.SkatteberakningDialogOpen)
      {
        // A change of the year field 410000001 also rebuilds the dialog's combo box items and
        // layout.
        if (controlNo == 410000001)
        {
          SkatteberakningMain.Skatteberakning.UpdateComboBoxItems = true;
          SkatteberakningMain.Skatteberakning.Update_Layout = true;
        }
        
        SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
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
      base.ProcessButtonClicked(controlNo);  

      if (controlNo == 410000900)
      {
        // The hyperlink text is split on '/'. Choice 1 picks the first part and choice 2 the
        // second; any other choice leaves formNo at 0.
        String[] hlText = GetHyperlinkText(controlNo).Split('/');
        long formNo = 0; ;

        if (choice == 1)
          formNo = GetFormNoFromHyperlinkText(hlText[0]);
        else if (choice == 2)
          formNo = GetFormNoFromHyperlinkText(hlText[1]);

        // multNo starts as the first free instance number. For an existing form that is not a main
        // form, a form linked to f is used instead; f is taken from this form's own FormNo and
        // MultNo. Failing that, a multiple form whose first free number exceeds 1 opens its first
        // instance.
        long multNo = GetFirstFreeMultNoInForm(formNo);
        Form f = FormModel.GetForm(FormNo, MultNo);

        if (FormExist(formNo))
        {
          if (!ApplicationInfo.FormInfo.IsMainForm(formNo))
          {
            if (FormModel.GetFirstFormLinkedToForm(formNo, f) != null)
              multNo = FormModel.GetFirstFormLinkedToForm(formNo, f).MultNo;
            else if (ApplicationInfo.FormInfo.IsMultiple(formNo) && multNo > 1)
              multNo = GetFirstMultNoInForm(formNo); 
          }
        }
        WinSkattMain.Instance.ShowForm(formNo, multNo);
      }
      return 0;
    }

    public override int ProcessLeftButtonClicked(long controlNo)
    {
      if (controlNo == 410000900)
      {
        String hlText = GetHyperlinkText(controlNo);
        // Here the whole hyperlink text goes to GetFormNoFromHyperlinkText, while the right-button
        // path passes one '/' part. The instance choice that follows is the same.
        long formNo = GetFormNoFromHyperlinkText(hlText);

        long multNo = GetFirstFreeMultNoInForm(formNo);
        Form f = FormModel.GetForm(FormNo, MultNo);

        if (FormExist(formNo))
        {
          if (!ApplicationInfo.FormInfo.IsMainForm(formNo))
          {
            if (FormModel.GetFirstFormLinkedToForm(formNo, f) != null)
              multNo = FormModel.GetFirstFormLinkedToForm(formNo, f).MultNo;
            else if (ApplicationInfo.FormInfo.IsMultiple(formNo) && multNo > 1)
              multNo = GetFirstMultNoInForm(formNo);
          }
        }
        WinSkattMain.Instance.ShowForm(formNo, multNo);
      }
      return 0;
    }
    
    #endregion
  }
}
