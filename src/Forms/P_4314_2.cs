/*
 * Adds page-two behaviour to P_4314. The person number is rewritten into 410005032 on every
 * pre-process, and any control change flags an open tax calculation dialog. The specification
 * buttons open Spec with this form's MultNo and, unless it was cancelled, refresh the page through
 * UpdateCtrls. A third button opens HUSavdragExtended.
 */
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreSharedResources.Dialogs;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using WinSkattDialogs;

namespace Forms
{
  public class P_4314_2:P_4314
  {
    public P_4314_2(long pageNo, long multNo)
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

      SetField(410005032, WinSkattMain.Instance.BasInfo.PersonNo);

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
      if (WinSkattMain.Instance.SkatteberakningDialogOpen)
      {
        SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
      }
      return 0;
    }

    /// <summary>
    /// ProcessButtonClicked
    /// </summary>
    /// <param name="controlNo">ControllNo</param>
    /// <returns>0</returns>
    public override int ProcessButtonClicked(long controlNo)
    {
      base.ProcessButtonClicked(controlNo);

      switch (controlNo)
      {
        //Detaljerad specifikation...
        case 410005900:
        case 410005901:
          {
            // Spec.Cancel is read after Open returns, so the refresh and the recalculation flag
            // follow only a dialog that was not cancelled.
            WinSkattDialogs.Spec.Open(MultNo);

            if (!WinSkattDialogs.Spec.Cancel)
            {
              UpdateCtrls();
              if (WinSkattMain.Instance.SkatteberakningDialogOpen)
              {
                SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
              }
            }
            break;
          }
          //Byggnationsförtroekningskontot
        case 410005902:
          {

            // The warning is shown before the dialog opens. HUSavdragExtended.Open gets true only
            // when 410000001 holds exactly "2018".
            QuickMessage.Show("Observera att du måste ha gjort en skatteberäkning på gällande siffror för att avdragsutrymmet ska bli korrekt", QuickMessage.Image.Warning);
            WinSkattDialogs.HUSavdragExtended.Open(GetXField(410000001)=="2018");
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
      // A right-click calls the base class's ProcessButtonClicked, not this class's override, so
      // the Spec and HUSavdragExtended cases above do not run from it.
      base.ProcessButtonClicked(controlNo);

      return 0;
    }

    #endregion
  }
}
