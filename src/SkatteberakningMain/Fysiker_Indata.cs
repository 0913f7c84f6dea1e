/*
 * Holds the inputs, rates and results of one tax calculation as public, writable fields on a
 * single object. The only member with code is a parameterless constructor that seeds defaults. It
 * first sets the upper-case rates and thresholds, then copies several of those rates into
 * lower-case working and saved fields, then resets the per-case fields to zero, false or empty
 * strings, with a few non-zero defaults. Since every field is public, callers read and write state
 * directly, and creating a new instance is the only reset the class provides.
 */
namespace SkatteberakningMain
{
    /// <summary>
    /// Instance fields only and no static members, so two instances never share values. Editing a
    /// rate on one instance leaves every other instance unchanged.
    /// </summary>
    public class Fysiker_Indata
    {
        /// <summary>
        /// Thresholds are typed long, unlike the double rates below, so arithmetic that mixes them
        /// promotes to double. Each *_INKL_GRUNDAVDRAG value is its counterpart plus 13200: 438900
        /// + 13200 = 452100 and 638500 + 13200 = 651700. Only the literals in the constructor keep
        /// this gap, so editing one value leaves its partner as it was.
        /// </summary>
        public long BRYTPUNKT_TAX_AR_MINUS_4, BRYTPUNKT_TAX_AR_MINUS_3, BRYTPUNKT_TAX_AR_MINUS_2, BRYTPUNKT_TAX_AR_MINUS_1,
            BASBELOPP, INKOMSTBASBELOPP, BRYTPUNKT_HIGH, BRYTPUNKT, BRYTPUNKT_HIGH_INKL_GRUNDAVDRAG,
            BRYTPUNKT_INKL_GRUNDAVDRAG;

        public double  BASBELOPP_VIKT, GRUNDAVDRAG_BAS_VIKT,
         GRUNDAVDRAG_PENSIONARS_VIKT, KOD_11_13_VIKT, KOD_21_23_VIKT, HUNDRA_AVRUNDNING,
         STATSLANERANTA, KAPSKATT, FORMOGENHETS_PROCENT, INKOMST_PROCENT, INKOMST_PROCENT_HIGH, EXPANSIONSMEDEL_PROCENT;

        /// <summary>
        /// Held as strings rather than numbers, so any comparison with a year or count needs
        /// parsing or a textual compare.
        /// </summary>
        public string PENSIONARSAR, PENSIONARSAR_GAMLA_SYSTEMET, BESKATTNINGSAR;
        public double PENSIONSAVGIFT, MAX_SJUKFORSAKRINGS_PROCENT_NY, SJUKFORSAKRINGS_PROCENT_NY, SJUK_FJORTON_KARENSDAGAR, SJUK_TRETTIO_KARENSDAGAR_NY,
            SJUK_SEXTIO_KARENSDAGAR, SJUK_NITTIO_KARENSDAGAR, SJUK_EN_KARENSDAG, 
            LONESKATTS_PROCENT, LOWER_LONESKATTS_PROCENT, ARBETSSKADE_PROCENT, ARBETSMARKNADSAVGIFT_PROCENT, LONEAVGIFT_PROCENT,
            EFTERLEVANDE_PROCENT, ALDER_PROCENT, FORALDRAFORSAKRING_PROCENT, LONEAVGIFT_PROCENT_PENSIONARER;

        /// <summary>
        /// Set to empty strings by the constructor, so a new instance never holds null in these.
        /// </summary>
        public string namn, pNr, streetAdress, postAdress;
        /// <summary>
        /// pensionskod is a double that the constructor never assigns, so it stays at the language
        /// default of 0.
        /// </summary>
        public double manaderISverige, ersattningarFranFAAB, pensionskod, erhallenPension;
        public bool singel, dodsbo, dodsbo1991EllerTidigare, medlemISvenskaKyrkan;
        public string kommun, forsamling, lkfKod;
        public double kommunalSkatteSats, forsamlingsSkatteSats, begravningsSkatteSats;
        public double inkomstTjanst, aktivNVH, passivNVH, aktivNVHiHB, allmannaAvdrag, beskattningsbarInkomstKap;
        /// <summary>
        /// grundavdragStodomradeA and transportVerksamhet are never assigned in the constructor, so
        /// they start false by language default.
        /// </summary>
        public bool aldersPension, utlandskNyckelperson, inflyttadJanuariBeskAr, grundavdragStodomradeA, transportVerksamhet;

        /// <summary>
        /// uppskovsBeloppIAktivNVH is not set in the constructor and starts at 0. The constructor
        /// explicitly zeroes the other fields here.
        /// </summary>
        public double underlagNyckelPerson, privatPensionForsakring, uppdragsBeloppINVH, uppskovsBeloppIAktivNVH, sjukpenningIAktivNVH,
            sjukpenningIPassivNVH, annatForvarvsArbete, underlagPensionsPremieSkatt, underlagPensionskostnader,
            inkomstUtanSjukpenning, karensdagar_NY, stodOmradesProcent, underlagForetagsStod;
        /// <summary>
        /// All five flags start false, with useEgnaKommSkatter set explicitly in the constructor.
        /// </summary>
        public bool ingaEgenAvgifter, helAldersPension, fortidsPension, avliditUnderAret, useEgnaKommSkatter;
        public double erhallenYrkesskadelivranta, under1000kr;

        //Egna procentsatser
        public double sjukforsakringsProcent_NY, arbetsSkadeProcent, arbetsmarknadsAvgiftsProcent, loneAvgiftsProcent;

        /// <summary>
        /// Start at 0. raknarGenerellNedsAuto on the next line starts true, unlike most flags.
        /// </summary>
        public double nedsGenerellDelagare, nedsGenerellDelagareHB;
        public bool raknarGenerellNedsAuto;
        public double nedsGenerellSjalvSumma, nedsStodomradeArbAvg, nedsStodomradeEgenavg;
        /// <summary>
        /// Never assigned in the constructor, so it starts false.
        /// </summary>
        public bool delagareHB_EnkeltBolag;
        /// <summary>
        /// These working rates start equal to the matching upper-case constants. The sparad* fields
        /// below start with the same values, so working and saved copies agree on a fresh instance.
        /// </summary>
        public double efterlevandeProcent, aldersProcent, foraldraForsakringsProcent;

        //Sparade procentsatser
        public double sparadSjukforsakringsProcent_NY, sparadArbetsSkadeProcent, sparadArbetsmarknadsAvgiftsProcent, sparadLoneAvgiftsProcent, sparadEfterlevandeProcent, sparadAldersProcent, sparadForaldraForsakringsProcent;

        /// <summary>
        /// One field per day count named in the SJUK_* constants, plus 7, all zeroed on
        /// construction.
        /// </summary>
        public double karensdagar_1, karensdagar_7, karensdagar_14, karensdagar_30, karensdagar_60, karensdagar_90;

        public double preliminarASkatt, preliminarFSkatt, preliminarKSkatt, tillgodofordRedHUS, jamstalldhetsBonus;

        /// <summary>
        /// Nine ackInk fields plus three distribution fields, all zeroed by the constructor.
        /// </summary>
        public double ackInk1, ackInk2, ackInk3, ackInk4, ackInk5, ackInk6, ackInk7, ackInk8, ackInk9, fordelningsAr, framtidaFordelningsAr, inkomstAttFordela;

        //Brukaravgift
        public double smahusFullSkatt, smahusHalvSkatt, hyreshusFullSkatt, hyreshusHalvSkatt, industri, lokaler, elproduktionsenhet, vattenkraft, vattenkraft221, vindkraftverk,
            smahusFullAvgift, smahusHalvAvgift, tomtSmahusHusUnderUppforande,
            hyreshusFullAvgift, hyreshusHalvAvgift, industriNy, lokalerNy, vattenkraftNy, vindkraftverkNy, tomtHyreshusUnderUppforande;

        /// <summary>
        /// Payment amounts grouped by the deadline in their names, all starting at 0.
        /// </summary>
        public double betaltSenastFeb10, betaltSenastMaj03, betaltSenastJun30;

        public double saldoPaSkattekonto, okningExpansionsmedel, minskningExpansionsmedel, expansionsfondSkatt;


                //Anstallning
        public double inkomstAnstallning, avgarAnstallning, underlagPensionAnstallning;
        public bool isHamtaEjAvgarAnstallning;

        //AnnatForvarv
        public double inkomstAnnatForvarv, avgarAnnatForvarv, underlagPensionAnnatForvarv;
        public bool isHamtaEjAvgarAnnatForvarv;

        public double kod120;

        public double MarginalskattBeraknaTjanst;
                /*--------------UTLANDSKA INKOMSTER-------------*/

        public double utlForvarsInk, utlKapitalInk, utlBetKapitalSkatt, utlBetOvrigSkatt;
        public bool utlMetodCredit;


        /*Tillgodoförande i Nya RP skatteverket*/
            public double utlManBeloppOvrigSkatt, utlManBeloppKapitalSkatt, utlManBeloppAvkastningsSkatt;

            /*----------Specifikation av Arbetsinkomst m.m. (5.1.2-5.1.4)-----------*/
            public double specInkomstTjanst, specToFArbete, specTjansteresor, specTillfalligtArbete,
            specOvrigaUtgifter;

            /// <summary>
            /// The 20 and 25 in these names mirror INKOMST_PROCENT (0.20) and INKOMST_PROCENT_HIGH
            /// (0.25). All four start at 0.
            /// </summary>
            public double statligSkatt20Underlag, statligSkatt20Skatt, statligSkatt25Underlag, statligSkatt25Skatt;

            /*-------------------UNDERLAG FÖR BERÄKNING-----------------*/
            public double underlagRiskKapital, underlagByggnadsArbeten,
            antalVardeEnheterFastighetsAvgift, underlagFastighetsSkatt,
            helEllerHalvFastighetSkatt, underlagInstallation;
            /// <summary>
            /// energifonster starts true and biouppvarmingsystem false.
            /// </summary>
            public bool energifonster, biouppvarmingsystem;

            /// <summary>
            /// reduktionGava and reduktionMikroEl are not assigned in the constructor and start at
            /// 0. The others are zeroed explicitly.
            /// </summary>
            public double  underlagJobbSkatteavdrag, prelReduktionROTRUT, reduktionSarskild,
                reduktionGava, reduktionMikroEl;

            public double underlagAvkastningsSkatt_15, underlagAvkastningsSkatt_27, forseningsAvgift;

            /*-------------------RÄNTA--------------------*/
            public double kiRanta;

    

            /// <summary>
            /// manuelTransfer starts true and the rest start false.
            /// </summary>
            public bool Gd, manuelTransfer, mainFormIsFD, getFromPreliminar;


            /*--------------SKATT-----------------*/
            public double kommunalInkomstSkatt, kyrkoavgift,
            begravningsavgift, samboKommunalSkatt, samboStatligInkomstSkatt,
            samboStatligSkattKap, samboSkattepliktigInkomst, samboInkomstKap,

            kommunalSkatt1, statligInkomstSkatt1, statligSkattKap1,
            skattepliktigInkomst1, inkomstKap1, kommunalSkatt2, statligInkomstSkatt2,
            statligSkattKap2, skattepliktigInkomst2, inkomstKap2, kommunalSkatt3, statligInkomstSkatt3,
            statligSkattKap3, skattepliktigInkomst3, inkomstKap3, kommunalSkatt4, statligInkomstSkatt4,
            statligSkattKap4, skattepliktigInkomst4, inkomstKap4, kommunalSkatt5, statligInkomstSkatt5,
            statligSkattKap5, skattepliktigInkomst5, inkomstKap5, kommunalSkatt6, statligInkomstSkatt6,
            statligSkattKap6, skattepliktigInkomst6, inkomstKap6;

            public string kiRantaBasRantaDatum, kiRantaBasRantaDatumAndrat, kiRantaBeslutsDatum, kiRantaBetalningDatum;
            /// <summary>
            /// kiRantaBasRanta has a non-zero default of 1.25, while the other two start at 0.
            /// </summary>
            public double kiRantaBasRanta, kiRantaBasRantaAndrat, kiRantaBeraknad;
            public bool kiRantaAutoCalculate;
            public string kiRantaKomplDatum2;

            /// <summary>
            /// sjoIsNarfart and sjoIsHelaAret start true, and sjoIsSjoinkomst starts false.
            /// </summary>
            public bool sjoIsSjoinkomst, sjoIsNarfart, sjoIsHelaAret;
            public double sjoAntaldagar, sjoSjoinkomstAvdrag, sjoSjoinkomstReduktion;

            //Summeringsruta

            public double PositivRanta, NegativRanta, Fskatt, SAskatt, KU_KLskatt, RUFR_KUskatt, ovrigPrelskatt, investerarAvdrag;

            public bool isVuxen;

            /// <summary>
            /// Not assigned in the constructor, so it starts at 0.
            /// </summary>
            public double orgYear;

        public double aktivNVH_Pensionarer;

        /// <summary>
        /// Takes no arguments and performs no validation. It assigns fixed literals in a fixed
        /// order and leaves unlisted fields at language defaults (0, false).
        /// </summary>
        public Fysiker_Indata()
        {
            // BRYTPUNKT_TAX_AR_MINUS_2 and BRYTPUNKT_TAX_AR_MINUS_1 receive the same value,
            // 430200.
            BRYTPUNKT_TAX_AR_MINUS_4 = 413200;
            BRYTPUNKT_TAX_AR_MINUS_3 = 420800;
            BRYTPUNKT_TAX_AR_MINUS_2 = 430200;
            BRYTPUNKT_TAX_AR_MINUS_1 = 430200;
            BASBELOPP = 44800;
            INKOMSTBASBELOPP = 61500;
            BRYTPUNKT = 438900;
            BRYTPUNKT_HIGH = 638500;
            INKOMST_PROCENT = 0.20;
            INKOMST_PROCENT_HIGH = 0.25;

            // Both values sit 13200 above BRYTPUNKT and BRYTPUNKT_HIGH, set just above.
            BRYTPUNKT_INKL_GRUNDAVDRAG = 452100;
            BRYTPUNKT_HIGH_INKL_GRUNDAVDRAG = 651700;
            BASBELOPP_VIKT = 0.98;
            GRUNDAVDRAG_BAS_VIKT = 0.423;
            GRUNDAVDRAG_PENSIONARS_VIKT = 0.665;
            KOD_11_13_VIKT = 1.5749;
            KOD_21_23_VIKT = 1.3969;
            HUNDRA_AVRUNDNING = 49.99999;
            STATSLANERANTA = 0.0027;
            KAPSKATT = 0.30;
            FORMOGENHETS_PROCENT = 0.015;
            EXPANSIONSMEDEL_PROCENT = 0.22;


            // String literals, so these fields are compared or parsed as text by whatever reads
            // them.
            PENSIONARSAR = "1952";
            PENSIONARSAR_GAMLA_SYSTEMET = "1937";
            BESKATTNINGSAR = "2017";


            PENSIONSAVGIFT = 0.07;
            MAX_SJUKFORSAKRINGS_PROCENT_NY = 4.44;  /*Högsta sjukperiod (7-90 dag).*/
            // Matches MAX_SJUKFORSAKRINGS_PROCENT_NY on the line above. sjukforsakringsProcent_NY
            // is then copied from this field, not from the MAX field.
            SJUKFORSAKRINGS_PROCENT_NY = 4.44;
            SJUK_EN_KARENSDAG = 4.76;
            SJUK_FJORTON_KARENSDAGAR = 4.35;
            SJUK_TRETTIO_KARENSDAGAR_NY = 4.09;
            SJUK_SEXTIO_KARENSDAGAR = 3.78;
            SJUK_NITTIO_KARENSDAGAR = 3.56;
            LONESKATTS_PROCENT = 24.26;
            LONEAVGIFT_PROCENT_PENSIONARER = 6.15;
            LOWER_LONESKATTS_PROCENT = 0;
            ARBETSSKADE_PROCENT = 0.20;
            LONEAVGIFT_PROCENT = 10.72;
            ARBETSMARKNADSAVGIFT_PROCENT = 0.10;
            EFTERLEVANDE_PROCENT = 0.70;
            ALDER_PROCENT = 10.21;
            FORALDRAFORSAKRING_PROCENT = 2.60;

            sjukforsakringsProcent_NY = SJUKFORSAKRINGS_PROCENT_NY;
            arbetsSkadeProcent = ARBETSSKADE_PROCENT;
            arbetsmarknadsAvgiftsProcent = ARBETSMARKNADSAVGIFT_PROCENT;
            loneAvgiftsProcent = LONEAVGIFT_PROCENT;
            efterlevandeProcent = EFTERLEVANDE_PROCENT;
            aldersProcent = ALDER_PROCENT;
            foraldraForsakringsProcent = FORALDRAFORSAKRING_PROCENT;
            // Saved rates start equal to the working rates, so a comparison between the two finds
            // no difference on a fresh instance.
            sparadEfterlevandeProcent = EFTERLEVANDE_PROCENT;
            sparadAldersProcent = ALDER_PROCENT;
            sparadForaldraForsakringsProcent = FORALDRAFORSAKRING_PROCENT;
            sparadSjukforsakringsProcent_NY = SJUKFORSAKRINGS_PROCENT_NY;
            sparadArbetsSkadeProcent = ARBETSSKADE_PROCENT;
            sparadArbetsmarknadsAvgiftsProcent = ARBETSMARKNADSAVGIFT_PROCENT;
            sparadLoneAvgiftsProcent = LONEAVGIFT_PROCENT;

            // Empty strings here keep string reads free of null on a new instance.
            namn = "";
            pNr = "";
            streetAdress = "";
            postAdress = "";
            // Non-zero defaults: 12 months, single, church member set to true.
            manaderISverige = 12;
            ersattningarFranFAAB = 0;
            erhallenPension = 0;
            singel = true;
            dodsbo = false;
            dodsbo1991EllerTidigare = false;
            medlemISvenskaKyrkan = true;
            kommun = "";
            forsamling = "";
            lkfKod = "";
            // Default tax rates of 31 and 1 apply until a caller overwrites them.
            // useEgnaKommSkatter starts false.
            kommunalSkatteSats = 31;
            forsamlingsSkatteSats = 1;
            begravningsSkatteSats = 0;
            inkomstTjanst = 0;
            aktivNVH = 0;
            passivNVH = 0;
            aktivNVHiHB = 0;
            allmannaAvdrag = 0;
            beskattningsbarInkomstKap = 0;
            aldersPension = false;
            utlandskNyckelperson = false;
            inflyttadJanuariBeskAr = false;
            underlagNyckelPerson = 0;
            privatPensionForsakring = 0;
            kod120 = 0;
            preliminarASkatt = 0;
            preliminarFSkatt = 0;
            preliminarKSkatt = 0;
            tillgodofordRedHUS = 0;
            jamstalldhetsBonus = 0;
            smahusFullSkatt = 0;
            smahusHalvSkatt = 0;
            hyreshusFullSkatt = 0;
            hyreshusHalvSkatt = 0;
            industri = 0;
            lokaler = 0;
            elproduktionsenhet = 0;
            vattenkraft = 0;
            vindkraftverk = 0;
            smahusFullAvgift = 0;
            smahusHalvAvgift = 0;
            tomtSmahusHusUnderUppforande = 0;
            tomtHyreshusUnderUppforande = 0;
            hyreshusFullAvgift = 0;
            hyreshusHalvAvgift = 0;
            industriNy = 0;
            lokalerNy = 0;
            vattenkraftNy = 0;
            vindkraftverkNy = 0;
            uppdragsBeloppINVH = 0;
            sjukpenningIAktivNVH = 0;
            sjukpenningIPassivNVH = 0;
            annatForvarvsArbete = 0;
            underlagPensionsPremieSkatt = 0;
            underlagPensionskostnader = 0;
            inkomstUtanSjukpenning = 0;
            karensdagar_NY = 7;
            stodOmradesProcent = 0;
            ingaEgenAvgifter = false;
            helAldersPension = false;
            fortidsPension = false;
            avliditUnderAret = false;
            underlagForetagsStod = 0;
            useEgnaKommSkatter = false;

            erhallenYrkesskadelivranta = 0;
            under1000kr = 0;

            // Repeats the earlier assignments with the same constants, so the fields end with the
            // same values either way.
            sjukforsakringsProcent_NY = SJUKFORSAKRINGS_PROCENT_NY;
            arbetsSkadeProcent = ARBETSSKADE_PROCENT;
            arbetsmarknadsAvgiftsProcent = ARBETSMARKNADSAVGIFT_PROCENT;
            loneAvgiftsProcent = LONEAVGIFT_PROCENT;

            nedsGenerellDelagare = 0;
            nedsGenerellDelagareHB = 0;
            // True by default, unlike the surrounding flags.
            raknarGenerellNedsAuto = true;
            nedsGenerellSjalvSumma = 0;
            nedsStodomradeArbAvg = 0;
            nedsStodomradeEgenavg = 0;
            sparadSjukforsakringsProcent_NY = SJUKFORSAKRINGS_PROCENT_NY;
            sparadArbetsSkadeProcent = ARBETSSKADE_PROCENT;
            sparadArbetsmarknadsAvgiftsProcent = ARBETSMARKNADSAVGIFT_PROCENT;
            sparadLoneAvgiftsProcent = LONEAVGIFT_PROCENT;

            karensdagar_1 = 0;
            karensdagar_7 = 0;
            karensdagar_14 = 0;
            karensdagar_30 = 0;
            karensdagar_60 = 0;
            karensdagar_90 = 0;


            // All nine ackInk fields and the distribution fields start at 0.
            ackInk1 = 0;
            ackInk2 = 0;
            ackInk3 = 0;
            ackInk4 = 0;
            ackInk5 = 0;
            ackInk6 = 0;
            ackInk7 = 0;
            ackInk8 = 0;
            ackInk9 = 0;
            fordelningsAr = 0;
            framtidaFordelningsAr = 0;
            inkomstAttFordela = 0;

            betaltSenastFeb10 = 0;
            betaltSenastMaj03 = 0;
            betaltSenastJun30 = 0;

            saldoPaSkattekonto = 0;
            okningExpansionsmedel = 0;
            minskningExpansionsmedel = 0;
            expansionsfondSkatt = 0;

            utlForvarsInk = 0;
            utlKapitalInk = 0;
            utlBetKapitalSkatt = 0;
            utlBetOvrigSkatt = 0;
            // utlMetodCredit starts true, while the foreign amounts start at 0.
            utlMetodCredit = true;

            utlManBeloppOvrigSkatt = 0;
            utlManBeloppKapitalSkatt = 0;
            utlManBeloppAvkastningsSkatt = 0;
            specInkomstTjanst = 0;
            specToFArbete = 0;
            specTjansteresor = 0;
            specTillfalligtArbete = 0;
            specOvrigaUtgifter = 0;

            statligSkatt20Underlag = 0;
            statligSkatt20Skatt = 0;
            statligSkatt25Underlag = 0;
            statligSkatt25Skatt = 0;
            underlagRiskKapital = 0;
            underlagByggnadsArbeten = 0;
            // Starts at 1, not 0, unlike the other amounts in this block.
            antalVardeEnheterFastighetsAvgift = 1;
            underlagFastighetsSkatt = 0;
            helEllerHalvFastighetSkatt = 0;
            underlagInstallation = 0;
            // energifonster starts true and biouppvarmingsystem false.
            energifonster = true;
            biouppvarmingsystem = false;
            underlagJobbSkatteavdrag = 0;
            prelReduktionROTRUT = 0;
            reduktionSarskild = 0;
            underlagAvkastningsSkatt_15 = 0;
            underlagAvkastningsSkatt_27 = 0;
            forseningsAvgift = 0;

            kiRanta = 0;
            Gd = false;
            // manuelTransfer is the only one of these four flags that starts true.
            manuelTransfer = true;
            mainFormIsFD = false;
            getFromPreliminar = false;
            kommunalInkomstSkatt = 0;
            kyrkoavgift = 0;
            begravningsavgift = 0;
            samboKommunalSkatt = 0;
            samboStatligInkomstSkatt = 0;
            samboStatligSkattKap = 0;
            samboSkattepliktigInkomst = 0;
            samboInkomstKap = 0;

            // Six numbered groups, each of five fields, all zeroed. Index n in every field name
            // refers to the same group.
            kommunalSkatt1 = 0;
            statligInkomstSkatt1 = 0;
            statligSkattKap1 = 0;
            skattepliktigInkomst1 = 0;
            inkomstKap1 = 0;
            kommunalSkatt2 = 0;
            statligInkomstSkatt2 = 0;
            statligSkattKap2 = 0;
            skattepliktigInkomst2 = 0;
            inkomstKap2 = 0;
            kommunalSkatt3 = 0;
            statligInkomstSkatt3 = 0;
            statligSkattKap3 = 0;
            skattepliktigInkomst3 = 0;
            inkomstKap3 = 0;
            kommunalSkatt4 = 0;
            statligInkomstSkatt4 = 0;
            statligSkattKap4 = 0;
            skattepliktigInkomst4 = 0;
            inkomstKap4 = 0;
            kommunalSkatt5 = 0;
            statligInkomstSkatt5 = 0;
            statligSkattKap5 = 0;
            skattepliktigInkomst5 = 0;
            inkomstKap5 = 0;
            kommunalSkatt6 = 0;
            statligInkomstSkatt6 = 0;
            statligSkattKap6 = 0;
            skattepliktigInkomst6 = 0;
            inkomstKap6 = 0;

            kiRantaBasRantaDatum = "";
            kiRantaBasRantaDatumAndrat = "";
            kiRantaBeslutsDatum = "";
            kiRantaBetalningDatum = "";
            // The only non-zero kiRanta default.
            kiRantaBasRanta = 1.25;
            kiRantaBasRantaAndrat = 0;
            kiRantaBeraknad = 0;
            kiRantaAutoCalculate = false;
            kiRantaKomplDatum2 = "";

            sjoIsSjoinkomst = false;
            // sjoIsNarfart and sjoIsHelaAret default true, while sjoIsSjoinkomst stays false.
            sjoIsNarfart = true;
            sjoIsHelaAret = true;
            sjoAntaldagar = 0;
            sjoSjoinkomstAvdrag = 0;
            sjoSjoinkomstReduktion = 0;

            // Both income groups start with zero amounts and with their isHamtaEj* flags false.
            inkomstAnstallning = 0;
            avgarAnstallning = 0;
            isHamtaEjAvgarAnstallning = false;
            underlagPensionAnstallning = 0;
            inkomstAnnatForvarv = 0;
            avgarAnnatForvarv = 0;
            isHamtaEjAvgarAnnatForvarv = false;
            underlagPensionAnnatForvarv = 0;
            MarginalskattBeraknaTjanst = 0;

            investerarAvdrag = 0;

            aktivNVH_Pensionarer = 0;

            // Starts false.
            isVuxen = false;
        }
    }
}
