/*
 * Checks that two first-page totals agree and computes second-page nets. SumAll sets 194000040 and
 * 194000090 from single fields and GetLoopValues spans, and colours both totals red when they
 * differ and grey when they match. UpdatePage2 writes 194005049 and splits a second net into
 * 194005080 and 194005081. It calls SumLinkedForms(212, 194) only when either of those two values
 * changed. UpdatePFond shows a warning when 194005069 is positive, but only on request.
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

public class P_R3P4 : WinSkattFormWorksheet
{
    public P_R3P4(Int64 pageNo, Int64 multNo) : base(pageNo, multNo)
    {

    }
    public override void SumAll()
    {
        //Task 7475
        SetField(194000040, GetLoopValues(194000020, 194000025) + GetLoopValues(194000030, 194000034));
        // Adds five single fields to the GetLoopValues result for 194000080 to 194000084.
        SetField(194000090, GetField(194000050) + GetField(194000060) + GetField(194000061) + GetField(194000070) + GetField(194000071) +
            GetLoopValues(194000080, 194000084));

        System.Windows.Media.SolidColorBrush br = null;
        // Exact comparison: equal totals get opaque grey 103,103,103, and anything else gets red.
        if (GetField(194000040) != this.GetField(194000090))
        {
            br = System.Windows.Media.Brushes.Red;
        }
        else
        {
            br = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 103, 103, 103));
        }
        this.SetControlForegroundBrush(194000040, br);
        this.SetControlForegroundBrush(194000090, br);
    }

    public void UpdatePage2()
    {
        // The old values are captured before the writes below so the test at the end can compare
        // against them.
        double kontantBetStatligInkomstskatt = this.GetField(194005080);
        double kontantBetStatligKretsskatt = this.GetField(194005081);
        SetField(194005049,
        this.GetField(194005020) +
        this.GetField(194005044) +
        this.GetField(194005045) +
        this.GetLoopValues(194005023, 194005024) -
        this.GetLoopValues(194005025, 194005029) +
        this.GetField(194005030) -
        this.GetField(194005031) +
        this.GetField(194005032) -
        this.GetField(194005033) +
        this.GetField(194005034) -
        this.GetField(194005035) -
        this.GetField(194005036) +
        this.GetField(194005039) -
        this.GetField(194005040) +
        this.GetField(194005041) -
        this.GetField(194005042) -
        this.GetField(194005043));
        // 194005080 and 194005081 receive the same expression, passed once through CTMath.PosValue
        // and once through CTMath.AbsNegValue.
        SetField(194005080,
            CTMath.PosValue(
                this.GetLoopValues(194005074, 194005075) +
                this.GetLoopValues(194005053, 194005054) -
                this.GetLoopValues(194005055, 194005059) +
                this.GetField(194005060) -
                this.GetField(194005061) +
                this.GetField(194005062) -
                this.GetField(194005063) +
                this.GetField(194005064) -
                this.GetField(194005065) -
                this.GetField(194005066) +
                this.GetField(194005069) -
                this.GetField(194005070) +
                this.GetField(194005071) -
                this.GetField(194005072)));
        SetField(194005081,
            CTMath.AbsNegValue(
                this.GetLoopValues(194005074, 194005075) +
                this.GetLoopValues(194005053, 194005054) -
                this.GetLoopValues(194005055, 194005059) +
                this.GetField(194005060) -
                this.GetField(194005061) +
                this.GetField(194005062) -
                this.GetField(194005063) +
                this.GetField(194005064) -
                this.GetField(194005065) -
                this.GetField(194005066) +
                this.GetField(194005069) -
                this.GetField(194005070) +
                this.GetField(194005071) -
                this.GetField(194005072)));

        // Linked forms are summed again only when either output moved. If both keep their earlier
        // values, no call is made.
        if (kontantBetStatligInkomstskatt != this.GetField(194005080) || kontantBetStatligKretsskatt != this.GetField(194005081))
            this.SumLinkedForms(212, 194);

    }

    /// <summary>
    /// With the default quiet = true nothing is shown. A message also needs IsFarProcess to be
    /// false and 194005069 to be above 0.0, so a value of 0 or below stays silent.
    /// </summary>
    public void UpdatePFond(bool quiet = true)
    {
        double A = GetField(194005069);
        if (!quiet && !IsFarProcess)
        {
            if (A > 0.0)
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Återföringen av periodiseringfonden överstiger summan av ingångsvärden.",
                    CoreSharedResources.Dialogs.QuickMessage.Image.Exclamation);
            }
        }
    }
}
