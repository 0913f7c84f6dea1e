/*
 * Computes page-one totals with a mismatch colour check, and page-two taxable and non-taxable
 * lines, for a form instance. SumAll handles only page one; UpdatePage2 and UpdatePFond are
 * separate entry points. UpdatePage2 saves the old split values first, so it resums linked form
 * 202 only when they change.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreEventManager;
using CoreSharedResources.Dialogs;
using System.Windows.Media;

[EventHandlerClass()]
public class P_R3 : CommonWinSkattFunctions.WinSkattFormWorksheet
{
    public P_R3(long pageNo, long multNo)
        : base(pageNo, multNo)
	{
	}

    public override void SumAll()
    {
        // Both ranges use step 1, and the total compared with this one mixes single fields with
        // another range.
        this.SetField(191000040, this.GetLoopValues(191000020, 191000025, 1) + this.GetLoopValues(191000030, 191000034, 1));
        this.SetField(191000090, this.GetField(191000050) + this.GetField(191000060) + this.GetField(191000061) + this.GetField(191000070) + this.GetField(191000071) + this.GetLoopValues(191000080, 191000084, 1));

        /// Field to be sure adding up
        SolidColorBrush brush = null;
        if (this.GetField(191000040) != this.GetField(191000090))
        {
            brush = Brushes.Red;
        }
        else
        {
            brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 103, 103, 103));
        }

        this.SetControlForegroundBrush(191000040, brush);
        this.SetControlForegroundBrush(191000090, brush);
    }

    public void UpdatePage2()
    {
        /// Previous value
        double beskAndel = this.GetField(191005080);
        // Both values are read before anything is recomputed, for the change check at the end.
        double ejBeskAndel = this.GetField(191005081);

        // Beskattningsbar andel
        double linje1 = this.GetField(191005020) + this.GetField(191005044) + this.GetField(191005045) + this.GetLoopValues(191005023, 191005024, 1)
            - this.GetLoopValues(191005025, 191005029, 1) + this.GetField(191005030) - this.GetField(191005031) + this.GetField(191005032) - this.GetField(191005033) +
            this.GetField(191005034) - this.GetField(191005035) - this.GetField(191005036) + this.GetField(191005037) - this.GetField(191005038) + this.GetField(191005039) -
            this.GetField(191005040) + this.GetField(191005041) - this.GetField(191005042) - this.GetField(191005043);
        // linje1 is stored signed, while linje2 below is split between two fields.
        this.SetField(191005049, linje1);

        // Ej Beskattningsbar andel
        double linje2 = this.GetLoopValues(191005074, 191005075, 1) + this.GetLoopValues(191005053, 191005054, 1) - this.GetLoopValues(191005055, 191005059, 1) + this.GetField(191005060) - this.GetField(191005061) +
            this.GetField(191005062) - this.GetField(191005063) + this.GetField(191005064) - this.GetField(191005065) - this.GetField(191005066) + this.GetField(191005067) - this.GetField(191005068) + this.GetField(191005069) -
            this.GetField(191005070) + this.GetField(191005071) - this.GetField(191005072);
        this.SetField(191005080, CTMath.PosValue(linje2));
        this.SetField(191005081, CTMath.AbsNegValue(linje2));

        /// UPDATE LINKED FORM(S)
        if (beskAndel != this.GetField(191005080) || ejBeskAndel != this.GetField(191005081))
        {
            // Form 202 is resummed only when either split field changed, so a call with unchanged
            // input leaves linked forms alone.
            SumLinkedForms(202, 191);
        }
    }

    public void UpdatePFond(bool quiet = true)
    {
        double PFond = this.GetField(191005069);
        // quiet defaults to true, so the warning appears only when a caller passes false, the run
        // is not IsFarProcess and 191005069 is above zero.
        if (!quiet && !IsFarProcess)
        {
            if (PFond > 0)
                QuickMessage.Show("Återföringen av periodiseringfonden överstiger summan av ingångsvärden.", QuickMessage.Image.Attention);
        }
    }
}
