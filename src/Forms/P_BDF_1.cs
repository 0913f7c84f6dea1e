/*
 * Worksheet logic for three independent calculation blocks, each kept in its own range of numbered
 * fields: 710000010–710000026, 710000030–710000044 and 710000050–710000055. ProcessControl sends
 * each edited input to the block that reads it and reruns only that block, while SumAll reruns all
 * three. The blocks read and write disjoint fields, so the order in which they run doesn't change
 * any result. The checkbox pair 710000014/710000015 decides how block one forms its numerator, and
 * PreProcessForm ticks 710000015 on opening whenever neither box holds "X".
 */
using System;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreDataBase;
using CoreMainForm;
using System.Windows;
using ActiproSoftware.Windows.Controls.Ribbon;

namespace Forms
{
  public class P_BDF_1 : WinSkattFormWorksheet
  {
    public P_BDF_1(
      long pageNo,
      long multNo)
      : base(pageNo, multNo)
    {
    }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // Only the exact value "X" counts as ticked; any other content, empty included, counts
            // as unticked.
            if (GetXField(710000014) != "X" && GetXField(710000015) != "X")
            {
                SetField(710000015, "X");
            }

            return 0;
        }

    public override int PostProcessForm()
    {
      base.PostProcessForm();
      return 0;
    }

    public override int ProcessControl(
      long controlNo)
    {
      base.ProcessControl(controlNo);
      // Every case label is below int.MaxValue, so the cast keeps these numbers intact; a control
      // with no label is passed to the base handler only and triggers no recalculation.
      switch ((int)controlNo)
      {
        case 710000010:
        case 710000011:
        case 710000012:
        case 710000013:
        case 710000020:
        case 710000021:
          UpdateMetod1();
          break;

        case 710000014:
        case 710000015:
          // The toggle runs before UpdateMetod1, so the recalculation reads the checkbox state as
          // it stands after the click.
          ToggleCheckBoxStatusX(controlNo, new long[] { 710000014, 710000015 });
          UpdateMetod1();
          break;

        case 710000030:
        case 710000031:
        case 710000032:
        case 710000035:
        case 710000037:
        case 710000038:
          UpdateMetod2();
          break;

        case 710000050:
        case 710000051:
        case 710000052:
          UpdateMetod3();
          break;
      }
      return 0;
    }

    public override int ProcessRightMouseButtonDown(
      long controlNo,
      long choice)
    {
      // Only controlNo is forwarded, and to the base button-click handler; choice is not used.
      base.ProcessButtonClicked(controlNo);
      return 0;
    }
    /// <summary>
    /// Because block three is included, calling SumAll can show the same warnings an edit to
    /// 710000050–710000052 would.
    /// </summary>
    public override void SumAll()
    {
      UpdateMetod1();
      UpdateMetod2();
      UpdateMetod3();
      

    }

    /// <summary>
    /// Fields 710000017 and 710000018 are copies of the inputs 710000011 and 710000010, and the
    /// guards below test those copies rather than the inputs.
    /// </summary>
    public void UpdateMetod1()
    {

      SetField(710000017, GetField(710000011));
      
      SetField(710000018, GetField(710000010));

      // If neither checkbox is ticked, 710000016 keeps whatever value it held before.
      if (GetXField(710000014) == "X")
      {

        SetField(710000016, GetField(710000012) + GetField(710000013));

      }
      else if (GetXField(710000015) == "X")
      {

      SetField(710000016, GetField(710000012));

      }

      // The guard stops a division by zero. If the divisor is zero or negative, 710000019 is
      // cleared to zero.
      if ( GetField(710000017) > 0)
      {

        // Division runs before multiplication: 710000016 = 200000, 710000017 = 1000000 and
        // 710000018 = 500000 give a ratio of 0.2, so 710000019 becomes 100000.
        SetField(710000019, GetField(710000016) / GetField(710000017) * GetField(710000018));

      }
      else
      {
        SetField(710000019, 0);
      }

      SetField(710000022, GetField(710000020));

      SetField(710000023, GetField(710000021));

      SetField(710000024, GetField(710000019));

      // The same guard applies here: when 710000023 is not positive, 710000025 and the copy made
      // into 710000026 are cleared to zero.
      if (GetField(710000023) > 0)
      {

        // The result of the first proportion, copied into 710000024, is scaled again: 710000022 =
        // 30, 710000023 = 120 and 710000024 = 100000 give 25000.
        SetField(710000025, GetField(710000022) / GetField(710000023) * GetField(710000024));

      }
      else
      {
        SetField(710000025, 0);
      }

      SetField(710000026, GetField(710000025));

     }

    public void UpdateMetod2()
    {
      

      SetField(710000042, GetField(710000030));

      SetField(710000033, GetField(710000031) - GetField(710000032));

      SetField(710000034, GetField(710000033));

      // 710000035 acts as a percentage: 710000034 = 50000 and 710000035 = 25 give 50000 × 0.25 =
      // 12500.
      SetField(710000036, GetField(710000034) * (GetField(710000035) / 100));

      SetField(710000039, GetField(710000037) + GetField(710000038));

      SetField(710000040, GetField(710000038));

      SetField(710000041, GetField(710000039));

      // When 710000041 is not positive, 710000043 and 710000044 are cleared to zero.
      if (GetField(710000041) > 0)
      {

        // This is 710000038's share of the sum 710000037 + 710000038, applied to the copy of
        // 710000030: 300 and 100 give a share of 0.25, so 80000 becomes 20000.
        SetField(710000043, GetField(710000040) / GetField(710000041) * GetField(710000042));

      }
      else
      {
        SetField(710000043, 0);
      }

      SetField(710000044, GetField(710000043));


    }

    /// <summary>
    /// Block three copies 710000052 through 710000053 and 710000054 into 710000055 and then checks
    /// two limits; the warnings change no field and don't undo the copies.
    /// </summary>
    public void UpdateMetod3()
    {
      

      SetField(710000053, GetField(710000052));

      SetField(710000054, GetField(710000053));

      SetField(710000055, GetField(710000054));

      // With 710000051 = 2000000 the limit is 200000, so 710000050 = 250000 warns and exactly
      // 200000 does not.
      if (GetField(710000050) > GetField(710000051) * 0.1 )
      {

        QuickMessage.Show("Metod 3 får inte användas när priset på den avyttrade delen överstiger 10% av fastighetens totala taxeringsvärde.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning, false, "");

      }

      // 710000054 is a copy of 710000052, so this compares the entered value with 710000050; both
      // warnings can appear in the same call.
      if (GetField(710000054) > GetField(710000050) )
      {

        QuickMessage.Show("Omkostnadsbeloppet får inte vara större än priset på den avyttrade delen.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning, false, "");

      }

    }

  }
}
