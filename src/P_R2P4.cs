/*
 * Totals two groups of first-page fields into 183000048 and 183000098 and colours both totals red
 * when they differ, then recomputes a second-page net. UpdatePage2 builds 183005029 as one sum
 * less another and copies it into 183005035. It then folds that value into a second net and splits
 * the net into 183005055 and 183005056 through CTMath.PosValue and CTMath.AbsNegValue. Finally it
 * runs SumLinkedForms(216, 183).
 */
using System;
using System.Windows.Media;
using System.Drawing;
using CoreCommonTypes;
using CoreInfo;
using CoreDataBase;
using CoreCloudManager;
using CoreFormModel;
using CoreMain;
using CoreUtilities;
using CommonWinSkattFunctions;
using CoreHelpManager;
using CoreFileSerializer;

public class P_R2P4 : WinSkattFormWorksheet
{
    public P_R2P4(Int64 pageNo, Int64 multNo) : base(pageNo, multNo)
    {
    }

    public override void SumAll()
    {
        //Task 7475
        SetField(183000048, SumFields(183000010, 183000011, 183000012, 183000013, 183000014,
            183000015, 183000016, 183000017, 183000018, 183000019, 183000020, 183000021,
            183000030, 183000031, 183000032, 183000033, 183000034, 183000035, 183000036,
            183000037, 183000038, 183000039, 183000040, 183000041, 183000042, 183000043));
        SetField(183000098, SumFields(183000060, 183000061, 183000070, 183000071, 183000072,
            183000073, 183000074, 183000075, 183000080, 183000081, 183000082, 183000083,
            183000084, 183000085, 183000086, 183000087, 183000088, 183000090, 183000091,
            183000092, 183000093, 183000094, 183000095, 183000096));

        System.Windows.Media.SolidColorBrush br = null;
        // Exact double comparison: any difference turns both totals red. Equal totals get opaque
        // grey (alpha 255, RGB 103,103,103).
        if (GetField(183000098) != this.GetField(183000048))
        {
            br = System.Windows.Media.Brushes.Red;
        }
        else
        {
            br = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 103, 103, 103));
        }
        this.SetControlForegroundBrush(183000048, br);
        this.SetControlForegroundBrush(183000098, br);

        UpdatePage2();
    }
    public void UpdatePage2()
    {
        double kontantBetStatligInkomstskatt = this.GetField(183005055);
        double kontantBetStatligKretsskatt = this.GetField(183005056);

        SetField(183005029, (SumFields(183005010, 183005011, 183005013, 183005014, 183005022, 183005024, 183005026, 183005031) -
                             SumFields(183005012, 183005015, 183005016, 183005017, 183005018, 183005019, 183005020, 183005021, 183005023,
183005025, 183005027, 183005032)));
        // Must come after the line above and before the next sum, because 183005035 is one of the
        // fields that sum adds.
        SetField(183005035, GetField(183005029));
        double kontantBetStatligSkatt = SumFields(183005035, 183005040, 183005046, 183005047, 183005049, 183005051) -
                                        SumFields(183005041, 183005042, 183005045, 183005048, 183005050, 183005052, 183005053);
        SetField(183005055, CTMath.PosValue(kontantBetStatligSkatt));
        SetField(183005056, CTMath.AbsNegValue(kontantBetStatligSkatt));
        // Runs on every call, after both result fields have been written.
        this.SumLinkedForms(216, 183);
    }
}
