/*
 * Computes a limited company's taxes on top of the Fysiker calculation pipeline, replacing the
 * steps that differ: corporate tax, yield tax, payroll tax on pension costs, property fee,
 * foreign-tax credit, the micro-generation reduction and the final totals. The input and output
 * holders extend the Fysiker ones with company fields. The calculator keeps typed references to
 * the same objects it passes to its base. Compute runs a fixed sequence in which each step reads
 * values written by earlier ones, so bolagsSkatt and FastighetsSkatt exist before the credit, the
 * reduction and the sums are taken. The _New classes run the identical sequence with nextYear set
 * to true.
 */
namespace SkatteberakningMain
{
    public class Aktiebolag_Indata : Fysiker_Indata
    {
        /// <summary>
        /// Corporate tax rate read by BolagsSkatt. The constructor sets it to 0.22 again, so a
        /// different rate sticks only if assigned after construction.
        /// </summary>
        public double BOLAGSSKATT_PROCENT = 0.22;

        /// <summary>
        /// Yield-tax bases. AvkastningsSkatt weights the 270 and 300_NY bases by 0.3 and the two
        /// 150 bases by 0.15.
        /// </summary>
        public double underlagAvkastningsSkatt270 = 0; //T2023-12-18
        public double underlagAvkastningsSkatt150 = 0; //T2023-12-18
        public double underlagAvkastningsSkatt300_NY = 0; //T2023-12-18
        public double underlagAvkastningsSkatt150_NY = 0; //T2023-12-18

        /// <summary>
        /// Pension-cost bases. EgenAvgifter in this class charges 24.26 % on
        /// underlagPensionskostnader2426.
        /// </summary>
        public double underlagPensionskostnader2426 = 0; //T2023-12-18
        public double underlagPensionskostnader2242 = 0; //T2023-12-18
        public double underlagPensionskostnader2139 = 0; //T2023-12-18
        public double underlagPensionskostnader1789 = 0; //T2023-12-18

        /// <summary>
        /// Profit base for BolagsSkatt; a value below 200 yields no corporate tax.
        /// </summary>
        public double underlagBolagsSkatt = 0; //T2023-12-18
        /// <summary>
        /// Copied unchanged into the output by PreliminarSkatt.
        /// </summary>
        public double preliminarSkatt = 0; //T2023-12-21
        /// <summary>
        /// UtlandskSkatt subtracts utlSummaSkatt from the computed corporate tax.
        /// </summary>
        public double utlSummaSkatt; //T2023-12-21
        public double utlStInkSkatt; //T2023-12-21
        public double utlAvkastskatt; //T2023-12-21
        public double utlSummaStInkSkatt; //T2023-12-21
        public double utlInkomst; //T2023-12-21
        public double utlTotInkomstForeAvdrag; //T2023-12-21
        public double utlSummaSparrbelopp; //T2023-12-21
        public double utlSkattAltSparrBelopp; //T2023-12-21
        public double utlSvenskSkattForeAvdrag; //T2023-12-21
        public double utlSvenskSkattEfterAvdrag; //T2023-12-21
        public double utlAvgarSkatteminskning; //T2023-12-21
        public double utlAterstar; //T2023-12-21
        public double utlSkatt; //T2023-12-21
        public double utlSkattCarryForward; //T2023-12-21
        public double utlSkattInkomstAr; //T2023-12-21
        public double utlSkatteMinskningCarryForward; //T2023-12-21
        public double utlSvenskSkattEfterAvrakning; //T2023-12-21
        public double utlManuellInmatning; //T2023-12-21
        public Aktiebolag_Indata()
            : base()
        {
            BOLAGSSKATT_PROCENT = 0.22;

            underlagAvkastningsSkatt270 = 0; //T2023-12-18
            underlagAvkastningsSkatt150 = 0; //T2023-12-18

            underlagAvkastningsSkatt300_NY = 0; //T2023-12-18
            underlagAvkastningsSkatt150_NY = 0; //T2023-12-18

            underlagPensionskostnader1789 = 0; //T2023-12-18
            underlagPensionskostnader2139 = 0; //T2023-12-18
            underlagPensionskostnader2242 = 0; //T2023-12-18
            underlagPensionskostnader2426 = 0; //T2023-12-18

            underlagBolagsSkatt = 0; //T2023-12-18
            preliminarSkatt = 0; //T2023-12-21	
        }
    }

    /// <summary>
    /// Adds to the Fysiker output the corporate tax before and after the foreign-tax credit, and
    /// the capped micro-generation reduction.
    /// </summary>
    public class Aktiebolag_Utdata : Fysiker_Utdata
    {
        public double bolagsSkatt = 0;
        /// <summary>
        /// Snapshot written by BolagsSkatt before UtlandskSkatt lowers bolagsSkatt, so the
        /// pre-credit amount stays available.
        /// </summary>
        public double bolagsSkattBeforeAvrakning = 0;

        /// <summary>
        /// The reduction Skatter actually subtracts: 60 % of the entered reduction, truncated and
        /// capped at corporate tax plus property fee.
        /// </summary>
        public double maxReduktionMikroEl = 0;

        public Aktiebolag_Utdata()
            : base()
        {
            bolagsSkatt = 0;
            reduktionByggnadsArbeten = 0;
        }
    }

    /// <summary>
    /// Aktiebolaget
    /// </summary>
    public class Aktiebolag : Fysiker
    {
        /// <summary>
        /// Typed references to the objects also handed to the base constructor, giving access to
        /// the company-only fields.
        /// </summary>
        Aktiebolag_Indata indata;
        Aktiebolag_Utdata utdata;

        public Aktiebolag(Aktiebolag_Indata indata, Aktiebolag_Utdata utdata)
            : base(indata, utdata)
        {
            this.indata = indata;
            this.utdata = utdata;
            // The base constructor has already run at this point; this sets the inherited nextYear
            // flag to false for the current-year calculator.
            this.nextYear = false;
        }

        public void UtlandskSkatt()
        {
            // Runs after BolagsSkatt, so bolagsSkattBeforeAvrakning keeps the pre-credit value.
            // The difference goes through PosValue before it replaces bolagsSkatt.
            utdata.bolagsSkatt = CoreCommonTypes.CTMath.PosValue(utdata.bolagsSkatt - indata.utlSummaSkatt); // T2023-12-16
        }


        public override void AvkastningsSkatt()
        {
            // Each base passes through RoundDown(100, …) before weighting, and the weighted sum is
            // stored without further rounding. For example, 10000 in both the 270 and 150 fields,
            // if rounding leaves them as they are, gives 0.3 × 10000 + 0.15 × 10000 = 4500.
            utdata.avkastningsSkatt = (0.3 * CoreCommonTypes.CTMath.RoundDown(100, indata.underlagAvkastningsSkatt270) +
                                           0.15 * CoreCommonTypes.CTMath.RoundDown(100, indata.underlagAvkastningsSkatt150) +
                                           0.3 * CoreCommonTypes.CTMath.RoundDown(100, indata.underlagAvkastningsSkatt300_NY) + //T2023-12-18
                                           0.15 * CoreCommonTypes.CTMath.RoundDown(100, indata.underlagAvkastningsSkatt150_NY)); //T2023-12-18
        }

        public override void BolagsSkatt()
        {
            // Bases under 200 give zero tax outright. Otherwise the base goes through
            // RoundDown(10, …), is multiplied by the rate and is rounded down again, so a base of
            // 1000 gives 0.22 × 1000 = 220.
            if (indata.underlagBolagsSkatt < 200)
            {
                utdata.bolagsSkatt = 0;
            }
            else
            {
                utdata.bolagsSkatt = CoreCommonTypes.CTMath.RoundDown(indata.BOLAGSSKATT_PROCENT * CoreCommonTypes.CTMath.RoundDown(10, indata.underlagBolagsSkatt));
            }
            // Recorded in both branches, before the foreign-tax credit in UtlandskSkatt changes
            // bolagsSkatt.
            utdata.bolagsSkattBeforeAvrakning = utdata.bolagsSkatt;
        }

        public override void Compute()
        {
            Compute(0);
        }

        public override void Compute(long aChoice)
        {
            // The inherited income steps run first. The company steps from FastighetsSkatt onward
            // depend on this order: Skattereduktion caps against the post-credit bolagsSkatt plus
            // FastighetsSkatt, and Skatter sums every charge computed above it.
            TaxeradInkomst();
            InkomstKap();
            PensionsAvgift();
            GrundAvdrag();
            SkattepliktigInkomst();
            StatligSkatt(utdata.SkattepliktigInkomst, ref utdata.statligInkomstSkatt);
            KommunalSkatt();
            StatligSkattKap();
            BastaRegel();
            FastighetsSkatt();
            BolagsSkatt();
            EgenAvgifter();
            AvkastningsSkatt();
            ExpansionsmedelsSkatt();
            UtlandskSkatt();
            Skattereduktion();
            Skatter();
            PreliminarSkatt();
            KIRanta();
            OverskottsRantaEllerKvarSkatteAvgift();

        }

        public override void EgenAvgifter()    //SKV2200 N9
        {
            utdata.egenAvgifter = 0;
            // Payroll tax is 24.26 % of the pension-cost base, passed through RoundDown(1, …); for
            // example, 100000 gives 24260.
            utdata.loneSkatt = CoreCommonTypes.CTMath.RoundDown(1, indata.underlagPensionskostnader2426 * 0.2426);
        }

        public override void FastighetsSkatt()   //SKV2200 N9
        {
            // summaTaxUnderlag is the plain, unweighted sum of the same ten property values that
            // are charged below.
            utdata.summaTaxUnderlag = indata.smahusFullAvgift +
                                           indata.smahusHalvAvgift +
                                           indata.tomtSmahusHusUnderUppforande +
                                           indata.tomtHyreshusUnderUppforande +
                                           indata.hyreshusFullAvgift +
                                           indata.hyreshusHalvAvgift +
                                           indata.industriNy + //T2023-12-21
                                           indata.lokalerNy + //T2023-12-21
                                           indata.vattenkraftNy + //T2023-12-21
                                           indata.vindkraftverkNy; //T2023-12-21

            // Each category is multiplied by its own rate and rounded separately before adding, so
            // the total can differ from rounding the sum once. For example, a smahusFullAvgift of
            // 1000000 adds 0.0075 × 1000000 = 7500.
            utdata.FastighetsSkatt = CoreCommonTypes.CTMath.RoundDown(1, 0.0075 * indata.smahusFullAvgift) +
                                          CoreCommonTypes.CTMath.RoundDown(1, 0.00375 * indata.smahusHalvAvgift) +
                                          CoreCommonTypes.CTMath.RoundDown(1, 0.01 * indata.tomtSmahusHusUnderUppforande) +
                                          CoreCommonTypes.CTMath.RoundDown(1, 0.004 * indata.tomtHyreshusUnderUppforande) +
                                          CoreCommonTypes.CTMath.RoundDown(1, 0.003 * indata.hyreshusFullAvgift) +
                                          CoreCommonTypes.CTMath.RoundDown(1, 0.0015 * indata.hyreshusHalvAvgift) +
                                          CoreCommonTypes.CTMath.RoundDown(1, 0.005 * indata.industriNy) + //T2023-12-21
                                          CoreCommonTypes.CTMath.RoundDown(1, 0.01 * indata.lokalerNy) + //T2023-12-21
                                          CoreCommonTypes.CTMath.RoundDown(1, 0.022 * indata.vattenkraftNy) + //T2023-12-21
                                          CoreCommonTypes.CTMath.RoundDown(1, 0.002 * indata.vindkraftverkNy); //T2023-12-21
        }

        public override void PreliminarSkatt()  // T2023-12-21
        {
            utdata.preliminarSkatt = indata.preliminarSkatt;
        }

        public override void Skatter()  //! SKV2200 N9
        {
            // moms enters as it stands in the output object; none of this class's steps sets it.
            utdata.summaSkatt = utdata.bolagsSkatt + utdata.avkastningsSkatt + utdata.moms + utdata.loneSkatt +
                                      utdata.FastighetsSkatt;
            // Only the capped maxReduktionMikroEl is subtracted, not the uncapped
            // reduktionMikroEl.
            utdata.slutligSkatt = utdata.summaSkatt - utdata.maxReduktionMikroEl;
        }

        public override void Skattereduktion()
        {
            utdata.reduktionMikroEl = 0;
            // Sixty percent of the entered amount: an input of 10000 gives 6000. MinValue then
            // limits it, so if bolagsSkatt plus FastighetsSkatt is 4000, only 4000 is applied.
            utdata.reduktionMikroEl = indata.reduktionMikroEl * 0.6;
            utdata.maxReduktionMikroEl = CoreCommonTypes.CTMath.MinValue(CoreCommonTypes.CTMath.TruncValue(utdata.reduktionMikroEl), utdata.bolagsSkatt + utdata.FastighetsSkatt);

        }
    }

    /// <summary>
    /// Adds no members to the base input holder; Aktiebolag_New takes this type in its constructor.
    /// </summary>
    public class Aktiebolag_Indata_New : Aktiebolag_Indata
    {
        public Aktiebolag_Indata_New()
            : base()
        {
        }
    }

    public class Aktiebolag_Utdata_New : Aktiebolag_Utdata
    {
        public Aktiebolag_Utdata_New()
            : base()
        {
        }
    }

    /// <summary>
    /// Aktiebolaget
    /// </summary>
    public class Aktiebolag_New : Aktiebolag
    {
        /// <summary>
        /// Refer to the same objects as the inherited indata and utdata fields, typed as the _New
        /// holders.
        /// </summary>
        Aktiebolag_Indata_New indataNew;
        Aktiebolag_Utdata_New utdataNew;

        public Aktiebolag_New(Aktiebolag_Indata_New indata, Aktiebolag_Utdata_New utdata)
            : base(indata, utdata)
        {
            this.indataNew = indata;
            this.utdataNew = utdata;
            // Overrides the false set by the base constructor, which has already run.
            this.nextYear = true;
        }

        public override void Compute()
        {
            Compute(0);
        }

        public override void Compute(long aChoice)
        {
            TaxeradInkomst();
            InkomstKap();
            PensionsAvgift();
            GrundAvdrag();
            SkattepliktigInkomst();
            // utdataNew is the same object as the inherited utdata, so the state income tax lands
            // in the shared output.
            StatligSkatt(utdataNew.SkattepliktigInkomst, ref utdataNew.statligInkomstSkatt);
            KommunalSkatt();
            StatligSkattKap();
            BastaRegel();
            FastighetsSkatt();
            BolagsSkatt();
            EgenAvgifter();
            AvkastningsSkatt();
            ExpansionsmedelsSkatt();
            UtlandskSkatt();
            Skattereduktion();
            Skatter();
            PreliminarSkatt();
            KIRanta();
            OverskottsRantaEllerKvarSkatteAvgift();
        }

    }
}
