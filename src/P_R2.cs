/*
 * Computes two page-one totals from fixed field lists, flags them when they disagree, then
 * recomputes page two. SumAll sums the lists and picks a red brush on any difference or an opaque
 * grey (ARGB 255,103,103,103) on a match. It applies that brush to both totals and finally calls
 * UpdatePage2, which derives the column 5 results and resums linked forms.
 */
using CommonWinSkattFunctions;
using CoreEventManager;
using System.Windows.Media;
using CoreCommonTypes;
using CoreSharedResources.Dialogs;

[EventHandlerClass()]
public class P_R2 : CommonWinSkattFunctions.WinSkattFormWorksheet
{
    public P_R2(long pageNo, long multNo)
        : base(pageNo, multNo)
	{
	}

    public override void SumAll()
    {
        this.SetField(136000048, this.SumFields(136000010, 136000011, 136000012, 136000013, 136000014, 136000015, 136000016, 136000017, 136000018, 136000019,
            136000020, 136000021, 136000030, 136000031, 136000032, 136000033, 136000034, 136000035, 136000036, 136000037, 136000038, 136000039, 136000040, 136000041, 136000042, 136000043));

        this.SetField(136000098, this.SumFields(136000060, 136000061, 136000070, 136000071, 136000072, 136000073, 136000074, 136000075, 136000080, 136000081, 136000082, 136000083, 136000084, 136000085, 136000086, 136000087, 136000088, 136000090, 136000091, 136000092, 136000093, 136000094, 136000095, 136000096));
        SolidColorBrush brush = null;
        // This is an exact double comparison, so totals of 1000 and 999.5 already turn both fields
        // red.
        if (this.GetField(136000098) != this.GetField(136000048))
        {
            brush = Brushes.Red;
        }
        else
        {
            brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 103, 103, 103));
        }

        this.SetControlForegroundBrush(136000048, brush);
        this.SetControlForegroundBrush(136000098, brush);
        UpdatePage2();
    }

    /// <summary>
    /// Row 17 is the difference of two field lists, row 20 copies it, and row 21 adds and subtracts
    /// more fields on top of that; the row 21 result goes to 136005055 and 136005056 through
    /// PosValue and AbsNegValue.
    /// </summary>
    public void UpdatePage2()
    {
        /// INK2 - väljs nollvärdesP2!
        double Col5 = this.GetField(136005055);
        double Col6 = this.GetField(136005056);

        /// Kolumn 5, rad 17
        this.SetField(136005029, this.SumFields(136005010, 136005011, 136005013, 136005014, 136005022, 136005024, 136005026) -
            this.SumFields(136005012, 136005015, 136005016, 136005017, 136005018, 136005019, 136005020, 136005021, 136005023, 136005025, 136005027));

        /// Kolumn 5, rad 20
        this.SetField(136005035, this.GetField(136005029));
        /// Kolumn 5, rad 21
        double Col5rad21 = this.SumFields(136005035, 136005040, 136005043, 136005046, 136005047, 136005049, 136005051) -
            this.SumFields(136005041, 136005042, 136005044, 136005045, 136005048, 136005050, 136005052, 136005053);

        /// Kolumn 5 - Nollvärdesavda eller negativt värde
        this.SetField(136005055, CTMath.PosValue(Col5rad21));
        this.SetField(136005056, CTMath.AbsNegValue(Col5rad21));

        // Linked forms are resummed on every call, without a FormExist check.
        this.SumLinkedForms(137, 136);
    }

}
