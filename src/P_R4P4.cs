/*
 * Recomputes both pages of a worksheet. SumAll runs UpdatePage1, which builds two first-page
 * totals and colours them red when they are unequal. It then runs UpdatePage2, which splits a
 * second-page net into 219005052 and 219005053 and sums linked form 218 only when that form
 * exists.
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
using System.Windows;

public class P_R4P4 : WinSkattFormWorksheet
{
    public P_R4P4(Int64 pageNo, Int64 multNo) : base(pageNo, multNo)
    {
    }
    public override void SumAll()
    {
        UpdatePage1();
        UpdatePage2();
    }

    public void UpdatePage2()
    {
        double forslagInkomstskatt = SumFields(219005030, 219005031, 219005033, 219005034, 219005041, 219005043, 219005045, 219005047, 219005050) - SumFields(219005032, 219005035, 219005036, 219005037, 219005038, 219005039,
                                                                                   219005040, 219005042, 219005044, 219005046, 219005048, 219005049, 219005051);
        SetField(219005052, CTMath.PosValue(forslagInkomstskatt));
        SetField(219005053, CTMath.AbsNegValue(forslagInkomstskatt));

        // Without form 218 no linked summing happens, but the two result fields are still written.
        if (FormExist(218))
        {
            SumLinkedForms(218, 219);
        }
    }
    public void UpdatePage1()
    {
        //Task 7475
        SetField(219000048, GetLoopValues(219000030, 219000039) + GetLoopValues(219000040, 219000047));
        // Must run before the next line, because 219000054 is added into 219000088 there.
        SetField(219000054, SumFields(219000050, 219000051, 219000052) - GetField(219000053));
        SetField(219000088, SumFields(219000054, 219000060, 219000061, 219000070, 219000071, 219000072) +
            GetLoopValues(219000080, 219000087));
        System.Windows.Media.SolidColorBrush br = null;
        // Exact double comparison: a mismatch gives red, and a match gives opaque grey
        // 103,103,103.
        if (GetField(219000048) != this.GetField(219000088))
        {
            br = System.Windows.Media.Brushes.Red;
        }
        else
        {
            br = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 103, 103, 103));
        }

        this.SetControlForegroundBrush(219000048, br);
        this.SetControlForegroundBrush(219000088, br);
    }
}
