/*
 * Computes a partnership's final tax in three steps: the micro-generation reduction, the final
 * tax, and the inherited KIRanta. The input holder adds nothing, and the output holder adds the
 * capped reduction. Neither Compute calls a step here that writes summaSkatt or FastighetsSkatt,
 * so both are read as they stand in the output object.
 */
namespace SkatteberakningMain
{
    public class Handelsbolag_Indata : Fysiker_Indata
    {
        public Handelsbolag_Indata()
            : base()
        {
        }
    }

    public class Handelsbolag_Utdata : Fysiker_Utdata
    {
        public double maxReduktionMikroEl = 0;

        public Handelsbolag_Utdata()
            : base()
        {
        }
    }

    /// <summary>
    /// Handelsbolaget
    /// </summary>
    public class Handelsbolag : Fysiker
    {
        /// <summary>
        /// Typed references to the same objects passed to the base constructor.
        /// </summary>
        Handelsbolag_Indata indata;
        Handelsbolag_Utdata utdata;

        public Handelsbolag(Handelsbolag_Indata indata, Handelsbolag_Utdata utdata)
            : base(indata, utdata)
        {
            this.indata = indata;
            this.utdata = utdata;
            this.nextYear = false;
        }

        public override void Compute()
        {
            Skattereduktion();
            Skatter();
            KIRanta();
        }

        public override void Skattereduktion()
        {
            utdata.reduktionMikroEl = 0;
            utdata.reduktionMikroEl = indata.reduktionMikroEl * 0.6;
            // The cap is FastighetsSkatt alone. For example, an input of 5000 becomes 3000 after
            // the 60 % factor, but only 2000 is applied if FastighetsSkatt is 2000.
            utdata.maxReduktionMikroEl = CoreCommonTypes.CTMath.MinValue(CoreCommonTypes.CTMath.TruncValue(utdata.reduktionMikroEl), utdata.FastighetsSkatt);

        }

        public override void Skatter()
        {
            // summaSkatt is used as it stands; only the capped reduction is subtracted from it.
            utdata.slutligSkatt = utdata.summaSkatt - utdata.maxReduktionMikroEl;
        }

    }

    public class Handelsbolag_Indata_New : Handelsbolag_Indata
    {
        public Handelsbolag_Indata_New() : base()
        {
        }
    }

    public class Handelsbolag_Utdata_New : Handelsbolag_Utdata
    {
        public Handelsbolag_Utdata_New() : base()
        {
        }
    }

    /// <summary>
    /// Handelsbolaget
    /// </summary>
    public class Handelsbolag_New : Handelsbolag
    {
        Handelsbolag_Indata_New indataNew;
        Handelsbolag_Utdata_New utdataNew;

        public Handelsbolag_New(Handelsbolag_Indata_New indata, Handelsbolag_Utdata_New utdata)
            : base(indata, utdata)
        {
            this.indataNew = indata;
            this.utdataNew = utdata;
            // Runs after the base constructor, which set nextYear to false, so the _New calculator
            // ends with it true.
            this.nextYear = true;
        }

        public override void Compute()
        {
            Skattereduktion();
            Skatter();
            KIRanta();
        }

    }

}
