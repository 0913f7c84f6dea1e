/*
 * Computes a foundation's taxes on the same Fysiker pipeline as the company calculator, with its
 * own corporate tax, payroll tax, yield tax, property fee, foreign-tax credit and reduction steps.
 * A foundation flagged by StiftelseAllman has GRUNDAVDRAG_ALLMANNYTTIG_STIFTELSE taken off its
 * profit before the 200 threshold and the rate apply. Payroll tax covers two pension-cost bases,
 * and the property fee covers both the current and the Ny property categories. Compute runs a
 * fixed order, so the credit and the reduction see the finished BolagsSkatt and FastighetsSkatt
 * and Skatter sums them last. Stiftelse_New repeats that order with nextYear set to true.
 */
namespace SkatteberakningMain
{
    public class Stiftelse_Indata : Fysiker_Indata
    {
        /// <summary>
        /// Rate applied by BolagsSkatt to the rounded profit base.
        /// </summary>
        public double BOLAGSSKATT_PROCENT = 0.22;
        public double FORMOGENHETS_PROCENT_STIFTELSE = 0.0015;
        public double BRYTPUNKT_FORMOGENHET_STIFTELSE = 25000;
        /// <summary>
        /// Taken off UnderlagBolagsSkatt only when StiftelseAllman is true.
        /// </summary>
        public double GRUNDAVDRAG_ALLMANNYTTIG_STIFTELSE = 15000;
        
        /// <summary>
        /// Chooses the deduction branch in BolagsSkatt.
        /// </summary>
        public bool StiftelseAllman = false; //T2023-12-18
        public double UnderlagAvkastningsSkatt270 = 0; //T2023-12-18
        public double UnderlagAvkastningsSkatt150 = 0; //T2023-12-18
        public double UnderlagAvkastningsSkatt300_NY = 0; //T2023-12-18
        public double UnderlagAvkastningsSkatt150_NY = 0; //T2023-12-18
        /// <summary>
        /// Profit base; BolagsSkatt applies the optional deduction and then the threshold of 200.
        /// </summary>
        public double UnderlagBolagsSkatt = 0; //T2023-12-18
        public double PreliminarSkatt = 0; //T2023-12-21

        /// <summary>
        /// EgenAvgifter charges 24.26 % on the 2426 base and 17.89 % on the 1789 base.
        /// </summary>
        public double UnderlagPensionskostnader2426 = 0; //T2023-12-18
        public double UnderlagPensionskostnader2242 = 0; //T2023-12-18
        public double UnderlagPensionskostnader2139 = 0; //T2023-12-18
        public double UnderlagPensionskostnader1789 = 0; //T2023-12-18

        /// <summary>
        /// UtlandskSkatt subtracts UtlSummaSkatt from BolagsSkatt.
        /// </summary>
        public double UtlSummaSkatt; //T2023-12-18
        public double UtlStInkSkatt; //T2023-12-18
        public double UtlAvkastskatt; //T2023-12-18
        public double UtlSummaStInkSkatt; //T2023-12-18
        public double UtlInkomst; //T2023-12-18
        public double UtlTotInkomstForeAvdrag; //T2023-12-18
        public double UtlSummaSparrbelopp; //T2023-12-18
        public double UtlSkattAltSparrBelopp; //T2023-12-18
        public double UtlSvenskSkattForeAvdrag; //T2023-12-18
        public double UtlSvenskSkattEfterAvdrag; //T2023-12-18
        public double UtlAvgarSkatteminskning; //T2023-12-18
        public double UtlAterstar; //T2023-12-18
        public double UtlSkatt; //T2023-12-18
        public double UtlSkattCarryForward; //T2023-12-18
        public double UtlSkattInkomstAr; //T2023-12-18
        public double UtlSkatteMinskningCarryForward; //T2023-12-18
        public double UtlSvenskSkattEfterAvrakning; //T2023-12-18
        public double UtlManuellInmatning; //T2023-12-18
        
        public Stiftelse_Indata()
            : base()
        {
            StiftelseAllman = false; //T2023-12-18
            UnderlagAvkastningsSkatt270 = 0; //T2023-12-18
            UnderlagAvkastningsSkatt150 = 0; //T2023-12-18
            UnderlagAvkastningsSkatt300_NY = 0; //T2023-12-18
            UnderlagAvkastningsSkatt150_NY = 0; //T2023-12-18
            UnderlagPensionskostnader2426 = 0; //T2023-12-18
            UnderlagPensionskostnader2242 = 0; //T2023-12-18
            UnderlagPensionskostnader2139 = 0; //T2023-12-18
            UnderlagPensionskostnader1789 = 0; //T2023-12-18
            UnderlagBolagsSkatt = 0; //T2023-12-18
            PreliminarSkatt = 0; //T2023-12-21
        }
    }

    public class Stiftelse_Utdata : Fysiker_Utdata
    {
        /// <summary>
        /// Corporate tax after the foreign-tax credit; BolagsSkattBeforeavrakning holds the value
        /// from before the credit.
        /// </summary>
        public double BolagsSkatt = 0;
        public double BolagsSkattBeforeavrakning = 0;

        /// <summary>
        /// The reduction Skatter subtracts: 60 % of the input, truncated and capped at BolagsSkatt
        /// plus FastighetsSkatt.
        /// </summary>
        public double maxReduktionMikroEl = 0;

        public Stiftelse_Utdata()
            : base()
        {
            BolagsSkatt = 0;
            // Resets the inherited reduktionByggnadsArbeten after the base constructor has run.
            reduktionByggnadsArbeten = 0;
        }
    }

    /// <summary>
    /// Stiftelsen
    /// </summary>
    public class Stiftelse : Fysiker
    {
        /// <summary>
        /// Typed references to the objects also given to the base constructor, exposing the
        /// foundation fields.
        /// </summary>
        Stiftelse_Indata indata;
        Stiftelse_Utdata utdata;

        public Stiftelse(Stiftelse_Indata indata, Stiftelse_Utdata utdata)
            : base(indata, utdata)
        {
            this.indata = indata;
            this.utdata = utdata;
            this.nextYear = false;
        }

        public override void BolagsSkatt()
        {
            double lUnderlagBolagsSkatt = 0;
            // For example, a flagged foundation with a base of 20000 is left with 5000, and one
            // with 15150 is left with 150. Other foundations use the base unchanged.
            if (indata.StiftelseAllman) //T2023-12-18
            {
                lUnderlagBolagsSkatt = CoreCommonTypes.CTMath.PosValue(indata.UnderlagBolagsSkatt - indata.GRUNDAVDRAG_ALLMANNYTTIG_STIFTELSE);
            }
            else
            {
                lUnderlagBolagsSkatt = indata.UnderlagBolagsSkatt;
            }

            // The threshold is checked after the deduction, so the 150 above yields zero tax,
            // while 5000 yields 0.22 × 5000 = 1100 when RoundDown leaves 5000 as it is.
            if (lUnderlagBolagsSkatt < 200)
            {
                utdata.BolagsSkatt = 0;
            }
            else
            {
                utdata.BolagsSkatt = CoreCommonTypes.CTMath.RoundDown(indata.BOLAGSSKATT_PROCENT * CoreCommonTypes.CTMath.RoundDown(10, lUnderlagBolagsSkatt));
            }
            // Stored in both branches, before UtlandskSkatt reduces BolagsSkatt.
            utdata.BolagsSkattBeforeavrakning = utdata.BolagsSkatt;
        }

        public override void EgenAvgifter()    //SKV2200 N9
        {
            utdata.egenAvgifter = 0; //T2023-12-18
            // Each part is rounded on its own; pension costs of 100000 in both bases give 24260 +
            // 17890 = 42150.
            utdata.loneSkatt = CoreCommonTypes.CTMath.RoundDown(1, indata.UnderlagPensionskostnader2426 * 0.2426) + CoreCommonTypes.CTMath.RoundDown(1, indata.UnderlagPensionskostnader1789 * 0.1789); //T2023-12-18
        }

        public override void AvkastningsSkatt()
        {
            // Same weighting as the company calculator: 0.3 on the 270 and 300_NY bases, 0.15 on
            // the two 150 bases, each base first going through RoundDown(100, …).
            utdata.avkastningsSkatt = (0.3 * CoreCommonTypes.CTMath.RoundDown(100, indata.UnderlagAvkastningsSkatt270) +
                                          0.15 * CoreCommonTypes.CTMath.RoundDown(100, indata.UnderlagAvkastningsSkatt150) +
                                          0.3 * CoreCommonTypes.CTMath.RoundDown(100, indata.UnderlagAvkastningsSkatt300_NY) + //T2023-12-18
                                          0.15 * CoreCommonTypes.CTMath.RoundDown(100, indata.UnderlagAvkastningsSkatt150_NY)); //T2023-12-18
        }

        public override void FastighetsSkatt()   //SKV2200 N9
        {
            // The base sum includes hydropower, and the fee below has a term for both the current
            // hydropower base and vattenkraftNy.
            utdata.summaTaxUnderlag = indata.industri +
                                           indata.lokaler +
                                           indata.vattenkraft +
                                           indata.vindkraftverk +
                                           indata.smahusFullAvgift +
                                           indata.smahusHalvAvgift +
                                           indata.tomtSmahusHusUnderUppforande +
                                           indata.tomtHyreshusUnderUppforande +
                                           indata.hyreshusFullAvgift +
                                           indata.hyreshusHalvAvgift +
                                           indata.industriNy + //T2023-12-21
                                           indata.lokalerNy + //T2023-12-21
                                           indata.vattenkraftNy + //T2023-12-21
                                           indata.vindkraftverkNy; //T2023-12-21

            // Each current category and its Ny counterpart share a rate (industri 0.005, lokaler
            // 0.01, vattenkraft 0.022, vindkraftverk 0.002), and every term is rounded separately.
            // For example, an industri value of 1000000 adds 5000.
            utdata.FastighetsSkatt = CoreCommonTypes.CTMath.RoundDown(1, 0.005 * indata.industri) +
                                          CoreCommonTypes.CTMath.RoundDown(1, 0.01 * indata.lokaler) +
                                          CoreCommonTypes.CTMath.RoundDown(1, 0.022 * indata.vattenkraft) +
                                          CoreCommonTypes.CTMath.RoundDown(1, 0.002 * indata.vindkraftverk) +
                                          CoreCommonTypes.CTMath.RoundDown(1, 0.0075 * indata.smahusFullAvgift) +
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

        public override void Skattereduktion()
        {
            utdata.reduktionMikroEl = 0;
            utdata.reduktionMikroEl = indata.reduktionMikroEl * 0.6;
            // The cap uses the post-credit BolagsSkatt, so UtlandskSkatt must run first. For
            // example, an input of 10000 gives 6000, which is limited to 4000 when BolagsSkatt
            // plus FastighetsSkatt is 4000.
            utdata.maxReduktionMikroEl = CoreCommonTypes.CTMath.MinValue(CoreCommonTypes.CTMath.TruncValue(utdata.reduktionMikroEl), utdata.BolagsSkatt + utdata.FastighetsSkatt);

        }

        public override void Skatter()   //! SKV2200 N9
        {
            // Gross total of the five charges. moms is taken as it stands, since no step in this
            // class sets it.
            utdata.summaSkatt = utdata.BolagsSkatt + utdata.FastighetsSkatt + utdata.avkastningsSkatt + utdata.loneSkatt + utdata.moms;
            // Only the capped reduction is subtracted from the gross total.
            utdata.slutligSkatt = utdata.summaSkatt - utdata.maxReduktionMikroEl;
        }

        public override void PreliminarSkatt()  // T2023-12-18
        {
            // Passes the entered preliminary tax through unchanged.
            utdata.preliminarSkatt = indata.PreliminarSkatt;
        }

        public void UtlandskSkatt()
        {
            // Must follow BolagsSkatt so that BolagsSkattBeforeavrakning still holds the
            // pre-credit amount. The difference passes through PosValue before it is stored.
            utdata.BolagsSkatt = CoreCommonTypes.CTMath.PosValue(utdata.BolagsSkatt - indata.UtlSummaSkatt); // T2023-12-18
        }

        public override void Compute()
        {
            // The inherited income steps come first. The foundation steps then run in dependency
            // order: property fee and corporate tax, then the credit, then the capped reduction,
            // then the totals.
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

    }

    public class Stiftelse_Indata_New : Stiftelse_Indata
    {
        public Stiftelse_Indata_New()
            : base()
        {
        }
    }

    public class Stiftelse_Utdata_New : Stiftelse_Utdata
    {
        public Stiftelse_Utdata_New()
            : base()
        {
        }
    }

    /// <summary>
    /// Stiftelsen
    /// </summary>
    public class Stiftelse_New : Stiftelse
    {
        /// <summary>
        /// The same objects as the inherited indata and utdata, typed as the _New holders.
        /// </summary>
        Stiftelse_Indata_New indataNew;
        Stiftelse_Utdata_New utdataNew;

        public Stiftelse_New(Stiftelse_Indata_New indata, Stiftelse_Utdata_New utdata)
            : base(indata, utdata)
        {
            this.indataNew = indata;
            this.utdataNew = utdata;
            // Overrides the false set by the base constructor, which has already run.
            this.nextYear = true;
        }

        public override void Compute()
        {
            TaxeradInkomst();
            InkomstKap();
            PensionsAvgift();
            GrundAvdrag();
            SkattepliktigInkomst();
            // utdataNew and the inherited utdata are one object, so the result is visible through
            // either.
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
