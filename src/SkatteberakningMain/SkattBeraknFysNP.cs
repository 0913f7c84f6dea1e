/*
 * Sets up one tax year's constants in an input class and runs a fixed chain of inherited
 * calculation steps in a subclass of Fysiker. It also overrides two of those steps: the
 * grundavdrag table and the sjuk/akt reduction. Fysiker_Indata_New's constructor sets the year's
 * amounts and rates, then copies them into the working and sparad* fields. Fysiker_New keeps typed
 * references to the same indata and utdata objects it hands to base. Compute fills utdata step by
 * step, in order, from those values.
 */
using System.Windows;
using CoreCommonTypes;


namespace SkatteberakningMain
{
	#region Indata

	public class Fysiker_Indata_New : Fysiker_Indata
	{
        public Fysiker_Indata_New() : base()
        {
            BRYTPUNKT_TAX_AR_MINUS_4 = 420800;
            BRYTPUNKT_TAX_AR_MINUS_3 = 430200;
            BRYTPUNKT_TAX_AR_MINUS_2 = 430200;
            BRYTPUNKT_TAX_AR_MINUS_1 = 438900;
            BASBELOPP = 45500;
            INKOMSTBASBELOPP = 62500;
            BRYTPUNKT = 455300;
            BRYTPUNKT_HIGH = 662300;
            INKOMST_PROCENT = 0.200;
            INKOMST_PROCENT_HIGH = 0.25;
            // These must follow BRYTPUNKT and BRYTPUNKT_HIGH, because they are derived from them:
            // 455300 + 13400 = 468700 and 662300 + 13400 = 675700.
            BRYTPUNKT_INKL_GRUNDAVDRAG = BRYTPUNKT + 13400;
            BRYTPUNKT_HIGH_INKL_GRUNDAVDRAG = BRYTPUNKT_HIGH + 13400;
            PENSIONARSAR = "1953";
            BESKATTNINGSAR = "2018";
            STATSLANERANTA = 0.0049; // 1 December 2017
            MAX_SJUKFORSAKRINGS_PROCENT_NY = 4.44; // 1 Jan 2019  
 
            SJUKFORSAKRINGS_PROCENT_NY = 4.44; // 1 Jan 2019   
            ARBETSMARKNADSAVGIFT_PROCENT = 0.1; //1 januari 2019  
            EFTERLEVANDE_PROCENT = 0.7; //1 januari 2019 
            ARBETSSKADE_PROCENT = 0.2; //1 januari 2019  

            SJUK_EN_KARENSDAG = 4.76;
            SJUK_FJORTON_KARENSDAGAR = 4.35;
            SJUK_TRETTIO_KARENSDAGAR_NY = 4.09;
            SJUK_SEXTIO_KARENSDAGAR = 3.78;
            SJUK_NITTIO_KARENSDAGAR = 3.56;

            // Sparad Variabler: OBS !! antar samma sats som förra året och uppdateras med rätt procent efter besked från Skatteverket
            sjukforsakringsProcent_NY = SJUKFORSAKRINGS_PROCENT_NY;
            // The working fields and the sparad* fields start from the same constants.
            // ALDER_PROCENT and FORALDRAFORSAKRING_PROCENT are not assigned in this constructor,
            // so whatever values they hold after base() are what gets copied.
            arbetsSkadeProcent = ARBETSSKADE_PROCENT;
            arbetsmarknadsAvgiftsProcent = ARBETSMARKNADSAVGIFT_PROCENT;
            // LONEAVGIFT_PROCENT is set just before it is copied into loneAvgiftsProcent and
            // sparadLoneAvgiftsProcent. If this line moved below those copies, they would take the
            // earlier value.
            LONEAVGIFT_PROCENT = 10.72; //1 jan 2019
            loneAvgiftsProcent = LONEAVGIFT_PROCENT;
            efterlevandeProcent = EFTERLEVANDE_PROCENT;
            aldersProcent = ALDER_PROCENT;
            foraldraForsakringsProcent = FORALDRAFORSAKRING_PROCENT;
            sparadEfterlevandeProcent = EFTERLEVANDE_PROCENT;
            sparadAldersProcent = ALDER_PROCENT;
            sparadForaldraForsakringsProcent = FORALDRAFORSAKRING_PROCENT;
            sparadArbetsSkadeProcent = ARBETSSKADE_PROCENT;
            sparadArbetsmarknadsAvgiftsProcent = ARBETSMARKNADSAVGIFT_PROCENT;
            sparadLoneAvgiftsProcent = LONEAVGIFT_PROCENT;
            kiRantaBasRantaDatum = "";
        }
	}

	#endregion Indata

	#region Utdata

	public class Fysiker_Utdata_New : Fysiker_Utdata
	{
	}

	#endregion Utdata

	#region Beräkning

	public class Fysiker_New : Fysiker
	{
		/// <summary>
		/// These hold the same objects passed to base, typed as the _New classes.
		/// </summary>
		private Fysiker_Indata_New indataNew;
		private Fysiker_Utdata_New utdataNew;

		public Fysiker_New(Fysiker_Indata_New indata, Fysiker_Utdata_New utdata) : base(indata, utdata)
		{
			indataNew = indata;
			utdataNew = utdata;

            // This runs after the base constructor, so it overrides any value base gave nextYear.
            nextYear = true;
		}

		#region Compute

		public override void Compute()
		{
			Compute(0);
		}

		public override void Compute(long aChoice = 0)
		{
            // New from 2018
            string tmpYear = "";
            // orgYear is reset to 0 so that a pNr of two characters or fewer leaves 0, not a value
            // from an earlier run.
            indataNew.orgYear = 0;
            if (indataNew.pNr.Length > 2)
            {
                if( WinSkattMainClass.WinSkattMain.Instance.AnyForm.BornAfter2000(indataNew.pNr))
                {
                    tmpYear = "20";
                }
                else
                {
                    tmpYear = "19";
                }
                // For example, pNr "530101…" not born after 2000 gives "19" + "53", so orgYear is
                // 1953.
                tmpYear += indataNew.pNr.Substring(0, 2);
                indataNew.orgYear = CoreCommonTypes.FormatString.StringToLong(tmpYear);
            }

			choice = aChoice;

			// The order matters, because later steps read utdata filled by earlier ones. For
			// example, StatligSkatt reads SkattepliktigInkomst from the step before it and writes
			// statligInkomstSkatt by ref.
			Gd();
			SjoInkomst();
			AvdragNyckelperson();
			TaxeradInkomst();
			InkomstKap();
			PensionsAvgift();
			GrundAvdrag();
			SkattepliktigInkomst();
			StatligSkatt(utdataNew.SkattepliktigInkomst, ref utdataNew.statligInkomstSkatt);
			KommunalSkatt();
			StatligSkattKap();
			AckInk();
			ExpansionsmedelsSkatt();
			BastaRegel();
			FastighetsSkatt();
			Skattereduktion();
			EgenAvgifter();
			AvkastningsSkatt();
			UtlSkatt();
			Skatter();
			PreliminarSkatt();
			KIRanta();
			OverskottsRantaEllerKvarSkatteAvgift();
			StatligSkattSpec();
		}

		#endregion Compute

 

		#region GrundavdragLontagare

		/// <summary>
		/// The result is piecewise-linear in totalInkomst, with breakpoints at multiples of
		/// BASBELOPP. A pensioner gets a second table added to it. A partial year uses a flat
		/// prorated amount instead. When totalInkomst is 0 or less, no band matches and both parts
		/// stay 0.
		/// </summary>
		public override double GrundAvdragLontagare(double totalInkomst, double grundAvdragsTak, long manaderISverige)
		{
			// New from 2018 calc 
			double maxGrundAvdragLon = 0;
			double maxGrundAvdragPen = 0;

			// Worked case: 100000 lies between 0.99*45500 = 45045 and 2.72*45500 = 123760. It
			// takes the next band, giving 0.225*45500 + 100000*0.2 = 10237.5 + 20000 = 30237.5.
			if (totalInkomst > 0 && totalInkomst <= 0.99 * indataNew.BASBELOPP)
			{
				maxGrundAvdragLon = 0.423 * indataNew.BASBELOPP;
			}
			else if (totalInkomst > 0.99 * indataNew.BASBELOPP && totalInkomst <= 2.72 * indataNew.BASBELOPP)
			{
				maxGrundAvdragLon = 0.225 * indataNew.BASBELOPP + totalInkomst * 0.2;
			}
			else if (totalInkomst > 2.72 * indataNew.BASBELOPP && totalInkomst <= 3.11 * indataNew.BASBELOPP)
			{
				maxGrundAvdragLon = 0.77 * indataNew.BASBELOPP;
			}
			else if (totalInkomst > 3.11 * indataNew.BASBELOPP && totalInkomst <= 7.88 * indataNew.BASBELOPP)
			{
				maxGrundAvdragLon = 1.081 * indataNew.BASBELOPP - totalInkomst * 0.1;
			}
			else if (totalInkomst > 7.88 * indataNew.BASBELOPP)
			{
				maxGrundAvdragLon = 0.293 * indataNew.BASBELOPP;
			}


			// The pension table is added only when IsPensionar() is true; otherwise
			// maxGrundAvdragPen stays 0.
			if (IsPensionar())
			{
				if (totalInkomst > 0 && totalInkomst <= 0.99 * indataNew.BASBELOPP)
				{
					maxGrundAvdragPen = 0.687 * indataNew.BASBELOPP;
				}
				else if (totalInkomst > 0.99 * indataNew.BASBELOPP && totalInkomst <= 1.11 * indataNew.BASBELOPP)
				{
					maxGrundAvdragPen = 0.885 * indataNew.BASBELOPP - totalInkomst * 0.2;
				}
				else if (totalInkomst > 1.11 * indataNew.BASBELOPP && totalInkomst <= 2.72 * indataNew.BASBELOPP)
				{
					maxGrundAvdragPen = 0.609 * indataNew.BASBELOPP + totalInkomst * 0.049;
				}
				else if (totalInkomst > 2.72 * indataNew.BASBELOPP && totalInkomst <= 2.94 * indataNew.BASBELOPP)
				{
					maxGrundAvdragPen = totalInkomst * 0.332 - 0.162 * indataNew.BASBELOPP;
				}
				else if (totalInkomst > 2.94 * indataNew.BASBELOPP && totalInkomst <= 3.11 * indataNew.BASBELOPP)
				{
					maxGrundAvdragPen = 0.482 * indataNew.BASBELOPP + totalInkomst * 0.113;
				}
				else if (totalInkomst > 3.11 * indataNew.BASBELOPP && totalInkomst <= 4.45 * indataNew.BASBELOPP)
				{
					maxGrundAvdragPen = 0.171 * indataNew.BASBELOPP + totalInkomst * 0.213;
				}
				else if (totalInkomst > 4.45 * indataNew.BASBELOPP && totalInkomst <= 7.88 * indataNew.BASBELOPP)
				{
					maxGrundAvdragPen = 1.376 * indataNew.BASBELOPP - totalInkomst * 0.058;
				}
				else if (totalInkomst > 7.88 * indataNew.BASBELOPP && totalInkomst <= 9.15 * indataNew.BASBELOPP)
				{
					maxGrundAvdragPen = 2.164 * indataNew.BASBELOPP - totalInkomst * 0.158;
				}
				else if (totalInkomst > 9.15 * indataNew.BASBELOPP && totalInkomst <= 12.43 * indataNew.BASBELOPP)
				{
					maxGrundAvdragPen = 1.541 * indataNew.BASBELOPP - totalInkomst * 0.09;
				}
				else if (totalInkomst > 12.43 * indataNew.BASBELOPP)
				{
					maxGrundAvdragPen = 0.422 * indataNew.BASBELOPP;
				}
			}

			// For any month count other than 12, both tables are ignored and the pension part is
			// dropped. For example, 6 months gives 0.293*45500*6/12 = 6665.75, which then goes
			// through RoundUp(100, …) and the grundAvdragsTak cap.
			if (manaderISverige != 12)
			{
				maxGrundAvdragLon = 0.293 * indataNew.BASBELOPP * manaderISverige / 12;
				maxGrundAvdragLon = CTMath.MinValue(grundAvdragsTak, CTMath.RoundUp(100, maxGrundAvdragLon));
			}
			else
			{
				// Negative band results are clamped to zero before the two parts are summed,
				// rounded and capped at grundAvdragsTak.
				maxGrundAvdragLon = CTMath.PosValue(maxGrundAvdragLon);
				maxGrundAvdragPen = CTMath.PosValue(maxGrundAvdragPen);
				maxGrundAvdragLon = CTMath.MinValue(grundAvdragsTak, CTMath.RoundUp(100, maxGrundAvdragLon + maxGrundAvdragPen));
			}
			return CTMath.PosValue(maxGrundAvdragLon);
		}

		#endregion GrundavdragLontagare

		#region SjukAktReduction

		/// <summary>
		/// The reduction takes 4.5% of kod120 up to 2.53*BASBELOPP and 2.5% of the part above it.
		/// The sum is scaled by kommunalSkatteSats/100 and by months/12, then rounded down.
		/// </summary>
		public override double CalcSjukAktReduction()
		{
			// konstanten = kommunskattesats / 100 * AktAvd *(0.045 * grundavd +0.025*(sjukpenninggrundande inkomst –prisbasbelopp))

			double avdr = 0;
			double avdrGrund = 0;
			double kod120 = 0;
            kod120 = indataNew.kod120;
			// Example: kod120 = 150000 and the cap is 2.53*45500 = 115115. That gives avdr =
			// 5180.175 and avdrGrund = 0.025*34885 = 872.125, so the sum is 6052.3. At a rate of
			// 32 for 12 months, the result is RoundDown(1936.736).
			avdr = 0.045 * CTMath.MinValue(kod120, 2.53 * indataNew.BASBELOPP);
			avdrGrund = 0.025 * CTMath.PosValue(kod120 - 2.53 * indataNew.BASBELOPP);
			// The 12d makes the month division floating-point, so 6 months scales the result by
			// 0.5.
			return CTMath.RoundDown(indataNew.kommunalSkatteSats / 100 * (indataNew.manaderISverige / 12d) * (avdr + avdrGrund));
		}

		#endregion SjukAktReduction
	}

	#endregion Beräkning
}
