/*
 * Computes two page-one totals with a mismatch colour check, and a page-two result split across
 * two fields. SumAll runs page one before page two. Page two then resums linked form 209 when that
 * form exists.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreEventManager;
using System.Windows.Media;

[EventHandlerClass()]
public class P_R4 : CommonWinSkattFunctions.WinSkattFormWorksheet
{
    public P_R4(long pageNo, long multNo)
        : base(pageNo, multNo)
	{
	}

    public override void SumAll()
    {
        UpdatePage1();
        UpdatePage2();
    }

    public void UpdatePage2()
    {
        // The signed difference of these two field lists feeds both 141005052 and 141005053.
        double val = this.SumFields(141005030, 141005031, 141005033, 141005034, 141005041, 141005043, 141005045, 141005047, 141005050) -
            this.SumFields(141005032, 141005035, 141005036, 141005037, 141005038, 141005039, 141005040, 141005042, 141005044, 141005046, 141005048, 141005049, 141005051);
        this.SetField(141005052, CTMath.PosValue(val));
        this.SetField(141005053, CTMath.AbsNegValue(val));

        if (this.FormExist(209))
        {
            this.SumLinkedForms(209, 141);
        }
    }

    public void UpdatePage1()
    {
        this.SetField(141000048, this.GetLoopValues(141000030, 141000038, 1) + this.GetLoopValues(141000040, 141000047, 1));
        this.SetField(141000054, this.SumFields(141000050, 141000051, 141000052) - this.GetField(141000053));
        // 141000054, set on the line above, is part of this sum, so the two statements must stay
        // in this order.
        this.SetField(141000088, this.SumFields(141000054, 141000060, 141000061, 141000070, 141000071, 141000072) +
                                 this.GetLoopValues(141000080, 141000087, 1)
                                 );

        /// Field to be sure adding up
        SolidColorBrush brush = null;
        // Totals of 500 and 500 give the grey brush; any exact difference gives red on both
        // controls.
        if (this.GetField(141000048) != this.GetField(141000088))
        {
            brush = Brushes.Red;
        }
        else
        {
            brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 103, 103, 103));
        }

        this.SetControlForegroundBrush(141000048, brush);
        this.SetControlForegroundBrush(141000088, brush);
    }
}
