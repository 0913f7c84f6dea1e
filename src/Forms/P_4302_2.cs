/*
 * Extends P_4302 with prefills and a recalculation flag. Each pre-process writes the person number
 * from BasInfo into 411005001. It fills 411005076 with the telephone number only until the user
 * edits that field. An edit to 411005076 sets its user-changed flag, which stops later prefills
 * from overwriting it.
 */
using WinSkattMainClass;
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using ObdeLin;

namespace Forms
{
  public class P_4302_2:P_4302
  {
    public P_4302_2(long pageNo, long multNo)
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

      //Förifyll personnummer obegränat med antal gånger
      SetField(411005001, WinSkattMain.Instance.BasInfo.PersonNo);

      //Förifyll telefonnummer en gång
      if (!IsUserChangedField(411005076))
      {
        SetField(411005076, WinSkattMain.Instance.BasInfo.TelephoneNo);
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

    public override int ProcessControl(long controlNo)
    {
      base.ProcessControl(controlNo);   
      
      if (controlNo == 411005076)
      {
        SetUserChangedField(controlNo, true);
      }

      // Any control change marks an open tax calculation dialog for recalculation. When the dialog
      // is closed, nothing is flagged here.
      if (WinSkattMain.Instance.SkatteberakningDialogOpen)
      {
        SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
      }

      return 0;
    }

    public override int ProcessRightMouseButtonDown(long controlNo, long choice)
    {
      base.ProcessButtonClicked(controlNo);

      return 0;
    }

    #endregion
  }
}
