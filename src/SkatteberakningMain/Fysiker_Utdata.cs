/*
 * Holds a flat set of mutable amounts and flags with no logic of its own. Every double starts at
 * zero, and callers read and write the values directly, so the order in which values get filled in
 * is set entirely by the code that uses the class. Most values are public fields. Nine are private
 * fields reachable only through the pass-through properties at the end, which act exactly like
 * fields. A fresh instance is a zeroed starting state, so a value never assigned reads as 0 rather
 * than marking that it is absent.
 */
namespace SkatteberakningMain
{
    //Klass för att lagra mellanresultat i under beräkning av slutligt resultat för fysiska personer
    public class Fysiker_Utdata
    {
        /// <summary>
        /// statligInkomstSkatt is a public field, while the fields that follow are private and
        /// reached through properties, so callers may use either access style depending on the
        /// value.
        /// </summary>
        public double statligInkomstSkatt = 0;
        /// <summary>
        /// Private fields from here through fastighetsSkatt are the backing stores for the nine
        /// properties at the end of the class, matched one to one by name. Changing an initializer
        /// here changes the value the property returns before it is first set.
        /// </summary>
        private double inkomstKap = 0;
        private double skattepliktigInkomst = 0;
        private double taxeradInkomst = 0;
        private double taxeradForvarvsInkomst = 0;
        private double underlagGd = 0;
        private double grundAvdragsTak = 0; //grundavdrag vid taxering
        private double statligSkattKap = 0;
        private double kommunalSkatt = 0;
        private double fastighetsSkatt = 0;
        public double avkastningsSkatt = 0;
        public double moms = 0;
        public double expansionsmedelsSkatt = 0;


        public double allmanSjukforsakringsavgift = 0;
        public double pensionsAvgift = 0;
        public double pensionsAvgift75Procent = 0;
        public double summaSkatt = 0;
        public double slutligSkatt = 0;
        public double preliminarSkatt = 0;
        public double overskottEllerKvarSkatt = 0;
        public double overskottsRantaEllerKvarSkatteAvgift = 0;
        public double attBetalaEllerAttAterfa = 0;
        public double summaFyllnadsinbetalningar = 0;
        /// <summary>
        /// These three flags start as true, unlike every other bool in the class. Reading
        /// kvarSkatt, kvarSkattAvgift or attBetala on an instance no calculation has touched
        /// therefore yields true.
        /// </summary>
        public bool kvarSkatt = true;
        public bool kvarSkattAvgift = true;
        public bool attBetala = true;
        public double sparrBelopp = 0;
        public double pensionsAvgiftAnstallning = 0;
        public double pensionsAvgiftAnnatForvarv = 0;
        public double underlagFastighetReduktion = 0;
        public double avdragNyckelperson = 0;
        public double slutligKommskatt = 0;
        /*Arbetsgivaravgifter*/
        public double sjukforsakringsAvgift = 0;
        public double arbetsSkadeAvgift = 0;
        public double arbetsmarknadsAvgift = 0;
        public double loneAvgift = 0;
        public double egenAvgifter = 0;
        public double loneSkatt = 0;
        public double sarskildLoneSkatt = 0;

        public double efterlevandeAvgift = 0;
        public double aldersAvgift = 0;
        public double foraldraForsakringsAvgift = 0;
        /// <summary>
        /// Starts false, so an untouched instance reports that the percentage has not been changed.
        /// </summary>
        public bool egenAvgiftsProcentAndrat = false;

        public double marginalSkattSlutligSkatt = 0;
        public double marginalSkattKommunalSkatt = 0;
        public double marginalSkattStatligSkatt = 0;
        public double marginalSkattEgenavgLoneskatt = 0;
        public double marginalSkattPensionsavgift = 0;
        public double marginalSkattSkatteReduktion = 0;


         /*Nedsättning av egenavgifter*/
         public double totalEgenAvgProcent = 0;
         public double totalEgenAvgKronor = 0;
         public double nedsGenerell = 0;
         public double nedsGenerellSumma = 0;
         public double nedsattningStodomrade = 0;
         public double summaStodomrade = 0;
         public double totalNedsEgenAvg = 0;
         public double currentSjukforsakringsProcent_NY = 0; //separat rad för tabellen
         public double currentSjukforsakringsProcent = 0;
         public double currentArbetsSkadeProcent = 0;
         public double currentLoneAvgiftsProcent = 0;
         public double currentArbetsmarknadsAvgiftsProcent = 0;
         public double currentEfterlevandeAvgiftProcent = 0;
         public double currentAldersAvgiftProcent = 0;
         public double currentForaldraForsakringsAvgiftProcent = 0;

         /// <summary>
         /// Seven amount fields parallel the seven percentage fields above, one for one. Nothing
         /// here multiplies a percentage into its amount.
         /// </summary>
         public double currentSjukforsakringsAvgift = 0;
         public double currentArbetsSkadeAvgift = 0;
         public double currentArbetsmarknadsAvgift = 0;
         public double currentLoneAvgift = 0;
         public double currentEfterlevandeAvgift = 0;
         public double currentAldersAvgift = 0;
         public double currentForaldraForsakringsAvgift = 0;

         /// <summary>
         /// A third parallel set of seven, one per charge above. The class keeps no link between a
         /// before value and its after value.
         /// </summary>
         public double currentSjukforsakringsAvgiftEfterNeds = 0;
         public double currentArbetsSkadeAvgiftEfterNeds = 0;
         public double currentArbetsmarknadsAvgiftEfterNeds = 0;
         public double currentLoneAvgiftEfterNeds = 0;
         public double currentEfterlevandeAvgiftEfterNeds = 0;
         public double currentAldersAvgiftEfterNeds = 0;
         public double currentForaldraForsakringsAvgiftEfterNeds = 0;


        /*Beräkning av skattereduktioner*/
        public double takReduktion = 0;
        public double maxReduktion = 0; //max avdrag mht skatt från vissa konkreta reducerande inslag
        /// <summary>
        /// skatteReduktion is not summed from the sixteen reduktion fields below. Each is a
        /// separate stored value that the caller must keep consistent.
        /// </summary>
        public double skatteReduktion = 0;
        public double kvatAttUtnytja = 0;
        public double reduktionKapital = 0;
        public double reduktionRiskKapital = 0;
        public double reduktionByggnadsArbeten = 0;
        public double reduktionFastighetsSkatt = 0;
        public double reduktionForvarvsInkomst = 0;
        public double reduktionPensionsAvgift = 0;
        public double reduktionFackavgift = 0;
        public double reduktionAKassa = 0;
        public double reduktionForvarvsInkomstPensionar = 0;
        public double reduktionInstallation = 0;
        public double reduktionSarskild = 0;
        public double reduktionJobbSkatteAvdrag = 0;
        public double reduktionROTRUT = 0;
        public double reduktionGava = 0;
        public double reduktionMikroEl = 0;
        public double reduktionSjukAkt = 0;

        /*Beräkning av Grund och Särskilt Avdrag*/
        public double grundAvdrag = 0;
        public double sarskiltAvdrag = 0;
        public double nedsattPension = 0;
        public double totaltSarskiltAvdrag = 0;
        /// <summary>
        /// Defaults to false while grundAvdrag defaults to 0, so an untouched instance reads as no
        /// ordinary deduction used.
        /// </summary>
        public bool vanligtGrundAvdragAnvands = false;

        /*Fördelningsberäkning*/
        public double totalInkomstAttFordela = 0;
        /// <summary>
        /// Stored as a double, so a fractional or zero count can be held. The class itself performs
        /// no division by it.
        /// </summary>
        public double antalFordelningsAr = 0;
        public double viktadInkomstAttFordela = 0;
        public double beSkattningsbarInkomstEjAttFordela = 0;

        public double summaForvarintakter = 0;
        public double summaPensionskostnader = 0;
        public bool kiRantaIsIntakt = false;

        /*Summa för taxeringsunderlag*/
        public double summaTaxUnderlag = 0;

        /*Beräkning berörande ackumulationsinkomst*/
        public double genomsnittligInkomst = 0;
        public double skattPaInkomstUtanAckInk = 0;
        public double skattPerArPaAckInk = 0;
        public double skattPaAckInk = 0;
        public double skatteMinskningMedAckInk = 0;
        public double sSkattMedAckInk = 0;
        public double totalStatligSkattPaInkomst = 0;
        /// <summary>
        /// Defaults to false alongside zeroed accumulation amounts, so the flag and the amounts
        /// agree only as long as callers set them together.
        /// </summary>
        public bool ackInkAnvands = false;

        /*Beräkningar berörande nedsättning av statlig skatt*/
        public double statligSkattForeNedS = 0;
        public double kapSkattForeNedS = 0;
        public double summaSkattForeNedS = 0;
        public double maxStatligNedS = 0;
        public double maxKapitalNedS = 0;
        public double summaMaxNedS = 0;
        public double faktiskStatligNedS = 0;
        public double faktiskKapNedS = 0;
        public double summaFaktiskNedS = 0;
        public double statligSkattEfterNedS = 0;
        public double kapSkattEfterNedS = 0;
        public double summaSkattEfterNedS = 0;

        /*Vissa övriga beräkningar*/
        public double miskningSkattBegrRegel = 0;
        /// <summary>
        /// Both flags in this block start false, matching their zeroed amounts.
        /// </summary>
        public bool begransningsRegelnAnvands = false;
        public double utlStFastSkatt = 0;
        public double utlStInkSkatt = 0;
        public double utlStKomSkatt = 0;
        public double utlStKapSkatt = 0;
        public double utlSparrBelopp = 0;
        public double utlExempSkatt = 0;
        public double utlAvrakning = 0;
        public bool utlSkattAnvands = false;


        /*Extra statlig skatt 2017*/
        public double statligSkatt20Underlag = 0;
        public double statligSkatt20Skatt = 0;
        public double statligSkatt25Underlag = 0;
        public double statligSkatt25Skatt = 0;
        /// <summary>
        /// Despite PascalCase names, these three are plain public fields like the others, not
        /// properties.
        /// </summary>
        public double SumKapital = 0;
        public double SumNRV_KL_KU = 0;
        public double SumK10_RU_KU = 0;

        /// <summary>
        /// Each property passes its value straight to and from its backing field, with no rounding
        /// or checks. A negative or NaN amount is stored and returned as given.
        /// </summary>
        public double InkomstKap { get { return inkomstKap; } set { inkomstKap = value; } }
        public double SkattepliktigInkomst { get { return skattepliktigInkomst; } set { skattepliktigInkomst = value; } }
        public double TaxeradInkomst { get { return taxeradInkomst; } set { taxeradInkomst = value; } }
        public double TaxeradForvarvsInkomst { get { return taxeradForvarvsInkomst; } set { taxeradForvarvsInkomst = value; } }
        public double UnderlagGd { get { return underlagGd; } set { underlagGd = value; } }
        public double GrundAvdragsTak { get { return grundAvdragsTak; } set { grundAvdragsTak = value; } }
        public double StatligSkattKap { get { return statligSkattKap; } set { statligSkattKap = value; } }
        public double KommunalSkatt { get { return kommunalSkatt; } set { kommunalSkatt = value; } }
        public double FastighetsSkatt { get { return fastighetsSkatt; } set { fastighetsSkatt = value; } }

    }//END CLASS
}//END NAMESPACE
