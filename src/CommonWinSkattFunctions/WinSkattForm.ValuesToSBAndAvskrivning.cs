/*
 * Copies basic personal and municipality data held by WinSkattMain into fixed control numbers of a
 * year-specific form chosen by a page number, replacing listed LKF codes before a municipality
 * lookup for form 910. A group of birth-year tests build a four-digit year from the first two
 * digits of a personal number, using BornAfter2000 for the century in most of them, and compare it
 * with fixed years. GetAvskrValues gathers depreciation totals by walking the multiples of a child
 * form linked to the current multiple and handing each to a form-specific reader. Those readers
 * split row amounts by IsCurrentBeskattningsArBasUpg, which tests a date against the period in
 * AppData.RakenAr or against calendar year 2017. The Sum methods add numeric fields over one
 * multiple or over multiples linked to a father form.
 */
using CoreFormModel;
using CoreMainForm;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;
using System;
using System.Runtime;
using WinSkattMainClass;
using WinSkattInfo;

namespace CommonWinSkattFunctions
{
	public partial class WinSkattForm : MainForm
	{
		/// <summary>
		/// Skriver ut redigerbar data till B1/B2 (inkomstår 2017) och F1/F2 (inkomstår 2018)
		/// </summary>
		/// <param name="aPageNo"></param>
		public void SetValuesToSB(long aPageNo)
		{
			string sName, sPno, sAddress, sZipcode, sKommun, sForsamling,sLkfKod, raken;
			double dGultBarn = 0, dSGultBarn = 0, dYGultBarn = 0, doGultBarn = 0, deceased = 0;
			bool oSwKyrkan = true;

			// All values are read once before the switch; pages 3 to 6 use only the name, the
			// personal number and raken.
			sName = WinSkattMain.Instance.BasInfo.Name;
			sPno = WinSkattMain.Instance.BasInfo.PersonNo;
			sAddress = WinSkattMain.Instance.BasInfo.StreetAdress;
			sZipcode = WinSkattMain.Instance.BasInfo.ZipCode;
			sKommun = ((WinSkattAppData)WinSkattMain.Instance.AppData).Kommun;
			sForsamling = ((WinSkattAppData)WinSkattMain.Instance.AppData).Forsamling;
			sLkfKod = ((WinSkattAppData)WinSkattMain.Instance.AppData).LkfKod;
			// doGultBarn is 1 when UseEgenKommunalSkatt is true, else 0; page 2 uses it to choose
			// between the dialog rates and the rates stored in AppData.
			doGultBarn = ((WinSkattAppData)WinSkattMain.Instance.AppData).UseEgenKommunalSkatt == true ? 1 : 0;
			oSwKyrkan = ((WinSkattAppData)WinSkattMain.Instance.AppData).MedlemISvenskaKyrkan;

			raken = WinSkattMain.Instance.AppData.RakenAr; // beräkningsår i omvandlad basuppg
			// aPageNo picks one form: 1 is 900, 2 is 910, 3 is 905, 4 is 915, 5 is 920, 6 is 925,
			// and any other value writes nothing. Each branch first checks FormExist, so a form
			// that does not exist is skipped without a message.
			switch (aPageNo)
			{
				case 1:

					if (FormExist(900, 1))
					{
						double dYear = Double.Parse("2017");
						// With dYear 2017: a DodsAr of 2017 sets deceased, 2014 to 2016 sets
						// dYGultBarn, 2013 or earlier sets dSGultBarn, and a year after 2017 sets
						// none of them. A DodsAr of 0 skips the whole classification.
						if (WinSkattMain.Instance.BasInfo.DodsAr != 0)
						{
							if (WinSkattMain.Instance.BasInfo.DodsAr == dYear)
								deceased = 1;  // förnamn med X
							else if (WinSkattMain.Instance.BasInfo.DodsAr > (dYear - 4) && WinSkattMain.Instance.BasInfo.DodsAr < dYear)
								dYGultBarn = 1; // förnamn med x
							else if (WinSkattMain.Instance.BasInfo.DodsAr <= (dYear - 4) && WinSkattMain.Instance.BasInfo.DodsAr < dYear)
								dSGultBarn = 1;
						}

						SetField(900000001, sName, 1);
						SetField(900000002, sPno, 1);
						SetField(900000003, sAddress, 1);
						SetField(900000004, sZipcode, 1);
						SetField(900000005, sKommun, 1);
						SetField(900000006, sForsamling, 1);
						SetField(900000007, sLkfKod, 1);
						SetField(900000065, doGultBarn, 1);
						// Church membership is written as 1 or 0.
						SetField(900000016, oSwKyrkan ? 1 : 0, 1);
						SetField(900000014, dGultBarn, 1);
						SetField(900000015, dSGultBarn, 1);
						SetField(900000092, dYGultBarn, 1);
						SetField(900000031, deceased, 1);

						SetField(900000008, ((WinSkattAppData)WinSkattMain.Instance.AppData).KommunSkatt, 1);
						SetField(900000105, ((WinSkattAppData)WinSkattMain.Instance.AppData).ForsamlingsSkatt, 1);
						SetField(900000104, ((WinSkattAppData)WinSkattMain.Instance.AppData).BegravningsSkatt, 1);
					}
					break;

				case 2:

					if (FormExist(910, 1))
					{
						double dYear = Double.Parse("2018");
						// Same classification with dYear 2018: 2018 sets deceased, 2015 to 2017
						// sets dYGultBarn, and 2014 or earlier sets dSGultBarn.
						if (WinSkattMain.Instance.BasInfo.DodsAr != 0)
						{
							if (WinSkattMain.Instance.BasInfo.DodsAr == dYear)
								deceased = 1;  // förnamn med X
							else if (WinSkattMain.Instance.BasInfo.DodsAr > (dYear - 4) && WinSkattMain.Instance.BasInfo.DodsAr < dYear)
								dYGultBarn = 1; // förnamn med x
							else if (WinSkattMain.Instance.BasInfo.DodsAr <= (dYear - 4) && WinSkattMain.Instance.BasInfo.DodsAr < dYear)
								dSGultBarn = 1;
						}

						SetField(910000001, sName, 1);
						SetField(910000002, sPno, 1);
						SetField(910000003, sAddress, 1);
						SetField(910000004, sZipcode, 1);


						SetField(910000014, dGultBarn, 1);
						SetField(910000015, dSGultBarn, 1);
						SetField(910000092, dYGultBarn, 1);
						SetField(910000031, deceased, 1);

						// The municipality, parish, church and tax-rate fields of form 910 are
						// only written when field 910010053 on multiple 1 holds 1; otherwise this
						// method leaves them as they are.
						if (GetField(910010053, 1) == 1)
						{
							SetField(910000005, sKommun, 1);
							SetField(910000006, sForsamling, 1);
							SetField(910000065, doGultBarn, 1);
							SetField(910000016, oSwKyrkan ? 1 : 0, 1);

							// The stored LKF code goes through CheckValidLkfKod first, so a listed
							// code is replaced or cleared before the KommunSkatt dialog searches
							// on it.
							string lkfKod = CheckValidLkfKod(((WinSkattAppData)WinSkattMain.Instance.AppData).LkfKod);
							// A failed search only warns when the stored code is non-empty. Either
							// way the method goes on and reads the rates and LKFkod from the
							// dialog afterwards.
							if (!WinSkattDialogs.KommunSkatt.SearchDataTable(sKommun, "", lkfKod,
								true, true, false, true) &&
								((WinSkattAppData)WinSkattMain.Instance.AppData).LkfKod.Length != 0)
								QuickMessage.Show(
										"LKF-kod kan inte hämtas från Basuppgifterna till dialogen för Kommun och grunddata för inkomstår 2018 " +
										"Det kan bero på att församlingen delats upp i flera. Du måste välja ny kommun och församling under knappen Kommun/Grunddata",
										"Deklarationsprogram 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.WARNING);

							double skattesats = FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.Skattesats);
							double kyrkoAvgift = FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.KyrkoAvgift);
							double begravningsAvgift = FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.Begravningsavgift);

							// The code written here is the dialog's LKFkod, not the stored one.
							SetField(910000007, WinSkattDialogs.KommunSkatt.LKFkod, 1);
							// Without an own municipal rate, the municipal part is the dialog
							// total minus both fees, e.g. 32.50 - 1.00 - 0.25 = 31.25. With one,
							// the three rates stored in AppData are written instead.
							if (doGultBarn == 0)
							{
								SetField(910000008, (skattesats - kyrkoAvgift - begravningsAvgift), 1);
								SetField(910000105, kyrkoAvgift, 1);
								SetField(910000104, begravningsAvgift, 1);
							}
							else
							{
								SetField(910000008, ((WinSkattAppData)WinSkattMain.Instance.AppData).KommunSkatt, 1);
								SetField(910000105, ((WinSkattAppData)WinSkattMain.Instance.AppData).ForsamlingsSkatt, 1);
								SetField(910000104, ((WinSkattAppData)WinSkattMain.Instance.AppData).BegravningsSkatt, 1);
							}
						}
					}
					break;

				case 3:

					if (FormExist(905, 1))
					{
						SetField(905000013, sName, 1);
						SetField(905000014, sPno, 1);

						// The first eight characters of RakenAr are written as a number, e.g.
						// "20170101..." writes 20170101; a shorter value leaves the field
						// unwritten.
						if (raken.Length >= 8) // Sänd till rätt ruta i B2
						{
							string fromDate = raken.Substring(0, 8);
							SetField(905000021, FormatString.StringToDouble(fromDate) /* Rakenfrom */, 1);
						}
					}
					break;

				// Pages 4 to 6 repeat page 3's steps on forms 915, 920 and 925, each with its own
				// control numbers.
				case 4:

					if (FormExist(915, 1))
					{
						SetField(915000013, sName, 1);
						SetField(915000014, sPno, 1);

						if (raken.Length >= 8) // Sänd till rätt ruta i B2
						{
							string fromDate = raken.Substring(0, 8);
							SetField(915000021, FormatString.StringToDouble(fromDate) /* Rakenfrom */, 1);
						}
					}
					break;


				// F1 - F2 För kommande 2018

				case 5:

					if (FormExist(920, 1))
					{
						SetField(920000013, sName, 1);
						SetField(920000014, sPno, 1);

						if (raken.Length >= 8) // Sänd till rätt ruta i B2
						{
							string fromDate = raken.Substring(0, 8);
							SetField(920000021, FormatString.StringToDouble(fromDate) /* Rakenfrom */, 1);
						}
					}
					break;

				case 6:

					if (FormExist(925, 1))
					{
						SetField(925000013, sName, 1);
						SetField(925000014, sPno, 1);

						if (raken.Length >= 8) // Sänd till rätt ruta i B2
						{
							string fromDate = raken.Substring(0, 8);
							SetField(925000021, FormatString.StringToDouble(fromDate) /* Rakenfrom */, 1);
						}
					}
					break;
			}
		}

		/// <summary>
		/// Looks LkfKod up in a fixed table. Codes in the first group return an empty string, the
		/// others return a replacement code, and any code not listed comes back unchanged; a null
		/// argument returns null. isPreviousYear picks which of two switch tables is used.
		/// </summary>
		public string CheckValidLkfKod(string LkfKod, bool isPreviousYear = false)
		{
			if (!isPreviousYear) // future year
			{
				switch (LkfKod)
				{
					// No LKF within church - remove LKF
					case "078017": return "";
					case "108303": return "";
					case "128001": return "";
					case "128004": return "";
					case "128005": return "";
					case "128021": return "";
					case "128017": return "";
					case "128018": return "";
					case "128019": return "";
					case "128003": return "";
					case "128009": return "";
					case "128014": return "";

					case "048001": return "048002";
					case "058006": return "058005";
					case "058007": return "058005";
					case "066212": return "066210";
					case "066213": return "066210";
					case "066214": return "066216";
					case "066215": return "066216";
					case "066504": return "066503";
					case "066505": return "066503";
					case "078028": return "078001";
					case "078009": return "078008";
					case "078029": return "078001";
					case "078010": return "078008";
					case "078030": return "078001";
					case "078011": return "078008";
					case "078027": return "078018";
					case "125605": return "125606";
					case "126611": return "128002";
					case "129036": return "129029";
					case "129303": return "131501";
					case "129309": return "131501";
					case "131502": return "131501";
					case "131503": return "131501";
					case "138321": return "138320";
					case "145202": return "145201";
					case "145203": return "145201";
					case "145205": return "145206";
					case "145204": return "145201";
					case "145207": return "145206";
					case "146502": return "146503";
					case "148026": return "148034";
					case "148027": return "148034";
					case "149004": return "149006";
					case "149005": return "149006";
					case "149603": return "149601";
					case "149604": return "149601";
					case "188018": return "188016";
					case "190702": return "190701";
					case "196103": return "196101";
					case "213206": return "213205";
					case "213201": return "213205";
					case "218403": return "218401";
					case "228413": return "228411";
					case "238011": return "238002";
					case "238003": return "238002";


					// Resten är gamla

					case "078002": return "078007";
					case "038205": return "038211";
					case "036004": return "036003";
					case "018018": return "018019";
					case "018028": return "018019";
					case "018802": return "018803";
					case "038119": return "038117";
					case "056202": return "056201";
					case "056203": return "056201";
					case "056204": return "056201";
					case "068314": return "068313";
					case "138004": return "138003";
					case "138008": return "138003";
					case "138413": return "138401";
					case "138411": return "138412";
					case "176302": return "176301";
					case "218208": return "218209";
					case "231302": return "231301";
				}
			}
			else // prev year
			{
				// This table maps the same codes to the same results as the one above.
				switch (LkfKod)
				{
					// No LKF within church - remove LKF
					case "078017": return "";
					case "108303": return "";
					case "128001": return "";
					case "128004": return "";
					case "128005": return "";
					case "128021": return "";
					case "128017": return "";
					case "128018": return "";
					case "128019": return "";
					case "128003": return "";
					case "128009": return "";
					case "128014": return "";

					case "048001": return "048002";
					case "058006": return "058005";
					case "058007": return "058005";
					case "066212": return "066210";
					case "066213": return "066210";
					case "066214": return "066216";
					case "066215": return "066216";
					case "066504": return "066503";
					case "066505": return "066503";
					case "078028": return "078001";
					case "078009": return "078008";
					case "078029": return "078001";
					case "078010": return "078008";
					case "078030": return "078001";
					case "078011": return "078008";
					case "078027": return "078018";
					case "125605": return "125606";
					case "126611": return "128002";
					case "129036": return "129029";
					case "129303": return "131501";
					case "129309": return "131501";
					case "131502": return "131501";
					case "131503": return "131501";
					case "138321": return "138320";
					case "145202": return "145201";
					case "145203": return "145201";
					case "145205": return "145206";
					case "145204": return "145201";
					case "145207": return "145206";
					case "146502": return "146503";
					case "148026": return "148034";
					case "148027": return "148034";
					case "149004": return "149006";
					case "149005": return "149006";
					case "149603": return "149601";
					case "149604": return "149601";
					case "188018": return "188016";
					case "190702": return "190701";
					case "196103": return "196101";
					case "213206": return "213205";
					case "213201": return "213205";
					case "218403": return "218401";
					case "228413": return "228411";
					case "238011": return "238002";
					case "238003": return "238002";


					// Resten är gamla

					case "078002": return "078007";
					case "038205": return "038211";
					case "036004": return "036003";
					case "018018": return "018019";
					case "018028": return "018019";
					case "018802": return "018803";
					case "038119": return "038117";
					case "056202": return "056201";
					case "056203": return "056201";
					case "056204": return "056201";
					case "068314": return "068313";
					case "138004": return "138003";
					case "138008": return "138003";
					case "138413": return "138401";
					case "138411": return "138412";
					case "176302": return "176301";
					case "218208": return "218209";
					case "231302": return "231301";
				}
			}

			return LkfKod;
		}

		/// <summary>
		/// Kollar om anmälaren är pensionär, dvs fyllt 65 år. Kollar också om anmälaren
		/// är äldre än 100 år.
		/// </summary>
		/// <param name="pNo">Personnumret som skall kontrolleras</param>
		/// <returns>true om anmälaren är pensionär</returns>
		public bool IsPensionar(string pNo = "")
		{
			// An empty argument falls back to the stored personal number. Only the first two
			// digits are used as the birth year, and the century comes from BornAfter2000.
			if (pNo.Length == 0)
			{
				pNo = WinSkattMain.Instance.BasInfo.PersonNo;
			}

			// Anyone OverHundredYearsOld counts as a pensioner before the birth-year test runs.
			if (OverHundredYearsOld(pNo))
				return true;

			// Birth years before 1952 count: "510101..." gives 1951 and true, "520101..." gives
			// 1952 and false. A pNo of two characters or fewer returns false.
			return (pNo.Length > 2 && FormatString.StringToDouble((BornAfter2000(pNo) ? "20" : "19") + pNo.Substring(0, 2)) < FormatString.StringToDouble("1952"));
		}

		/// <summary>
		/// Being static, it reaches BornAfter2000 through WinSkattMain.Instance.AnyForm. A year of
		/// 1937 or earlier returns true, e.g. "37..." gives 1937; there is no over-hundred check
		/// here.
		/// </summary>
		public static bool IsGamlaSystemet(string pNo = "")
		{
			if (pNo.Length == 0)
			{
				pNo = WinSkattMain.Instance.BasInfo.PersonNo;
			}

			// returnera true om man är född 1937 eller tidigare
			return (pNo.Length > 2 && FormatString.StringToDouble((WinSkattMain.Instance.AnyForm.BornAfter2000(pNo) ? "20" : "19") + pNo.Substring(0, 2)) <= FormatString.StringToDouble("1937"));
		}

		/// <summary>
		/// The century is always 19 here, whatever BornAfter2000 would say, so "45..." gives 1945
		/// and true while "37..." gives 1937 and false.
		/// </summary>
		public static bool IsUndantagPension(string pNo = "")
		{
			if (pNo.Length == 0)
			{
				pNo = WinSkattMain.Instance.BasInfo.PersonNo;
			}

			if (pNo.Length > 2)
			{
				double dYear = FormatString.StringToDouble("19" + pNo.Substring(0, 2));
				double dSpecial = FormatString.StringToDouble("1952");
				double dMinAge = FormatString.StringToDouble("1937");

				// returnerar true om födelseåret är mellan 1938 och 1952
				return (dYear < dSpecial && dYear > dMinAge);
			}
			return false;
		}


		public bool IsUngdom(string pNo = "")
		{

			if (pNo.Length == 0)
			{
				pNo = WinSkattMain.Instance.BasInfo.PersonNo;
			}

			/* Kontrollera om anmälaren var under 26 år d.v.s om han/hon var under 18 år och skall beskattas med 14 %*/

			if (OverHundredYearsOld(pNo))
				return false;

			string fullYear = "";
			if (pNo.Length > 2)
			{
				// The century comes from BornAfter2000.
				if (BornAfter2000(pNo))
					fullYear = "20";
				else
					fullYear = "19";

				fullYear = fullYear + pNo.Substring(0, 2);
				double dYear = FormatString.StringToLong(fullYear);
				// The cutoff is 2017 - 25 = 1992: "920101..." gives 1992 and true, "910101..."
				// gives 1991 and false.
				double dSpecial = (FormatString.StringToLong("2017") - 25);
				return (dYear >= dSpecial);
			}
			return false;
		}

		/// <summary>
		/// Works like IsPensionar but always uses the stored personal number and moves the limit to
		/// born before 1953, so 1952 now counts.
		/// </summary>
		public bool IsPensionarNextYear()
		{
			string pNo = WinSkattMain.Instance.BasInfo.PersonNo;

			if (OverHundredYearsOld(pNo))
				return true;

			return (pNo.Length > 2 && FormatString.StringToLong((BornAfter2000(pNo) ? "20" : "19") + pNo.Substring(0, 2)) < FormatString.StringToLong("1953"));
		}

		/// <summary>
		/// Uses the same fixed 19 century as IsUndantagPension, but with the upper limit at 1953,
		/// so "52..." now returns true.
		/// </summary>
		public static bool IsUndantagPensionNextYear()
		{
			string pNo = WinSkattMain.Instance.BasInfo.PersonNo;

			if (pNo.Length > 2)
			{
				double dYear = FormatString.StringToDouble("19" + pNo.Substring(0, 2));
				double dSpecial = FormatString.StringToDouble("1953");
				double dMinAge = FormatString.StringToDouble("1937");

				// returnerar true om födelseåret är mellan 1938 och 1952
				return (dYear < dSpecial && dYear > dMinAge);
			}
			return false;
		}

		/// <summary>
		/// Always uses the stored personal number; over-hundred returns false before the year test.
		/// </summary>
		public bool IsUngdomNextYear()
		{
			string pNo = WinSkattMain.Instance.BasInfo.PersonNo;

			if (OverHundredYearsOld(pNo))
				return false;

			/* Kontrollera om anmälaren var under 26 år d.v.s om han/hon var under 18 år och skall beskattas med 14 %*/
			if (pNo.Length > 2)
			{
				string fullYear;
				if (BornAfter2000(pNo))
					fullYear = "20" + pNo.Substring(0, 2);
				else
					fullYear = "19" + pNo.Substring(0, 2);

				double dYear = FormatString.StringToLong(fullYear);
				// For 2018 the cutoff is 2018 - 25 = 1993, one year later than for 2017.
				double dSpecial = (FormatString.StringToLong("2018") - 25);
				return (dYear >= dSpecial);
			}
			return false;
		}

		/// <summary>
		/// Hämtar ut avskrivningsbeloppen markerade som journalfört, dvs 2, 3 och 4 (fördelade och ej fördelade)
		/// från antingen näringsverksamhet eller samfällighet
		/// </summary>
		public void GetAvskrValues(long FatherFormNo, long ChildFormNo, ref double d1, ref double d2, ref double d3, ref double d4, ref double d5)
		{
			long multNo;
			double e = 0, ov = 0, ja = 0, ji = 0, ii = 0;

			// The five totals are reset before the loop, so values passed in by the caller are
			// discarded; with no linked multiples all stay 0.
			d1 = 0;
			d2 = 0;
			d3 = 0;
			d4 = 0;
			d5 = 0;

			// Only child multiples linked to this form's current multiple (GetMultNo) are read.
			// Child form numbers other than 510, 515 and 525 add nothing.
			for (multNo = GetFirstMultNoInForm(ChildFormNo); multNo != 0; multNo = GetNextMultNoInForm(ChildFormNo, multNo))
			{
				// kontrollera att blanketten hanterar företaget
				if (FormModel.IsLinkedTo(ChildFormNo, multNo, FatherFormNo, GetMultNo()))
				{
					switch (ChildFormNo)
					{
						case 510:
							// The reader zeroes its outputs on each call, so reusing e, ji, ja and
							// ii across iterations adds only this multiple's amounts.
							GetAvskrValues1110J(multNo, ref e, ref ji, ref ja, ref ii);
							d1 += e;
							d2 += ji;
							d3 += ja;
							d4 += ii;
							break;

						case 515:
							GetAvskrValues1110R(multNo, ref e, ref ji, ref ja, ref ii);
							d1 += e;
							d2 += ji;
							d3 += ja;
							d4 += ii;
							break;

						case 525:
							// Only form 525 supplies a fifth amount, so d5 stays 0 for 510 and
							// 515.
							GetAvskrValues1150(multNo, ref e, ref ji, ref ja, ref ii, ref ov);
							d1 += e;
							d2 += ji;
							d3 += ja;
							d4 += ii;
							d5 += ov;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Hämtar ut avskrivningsbeloppet i blankett 1110J
		/// </summary>
		public void GetAvskrValues1110J(long multNo, ref double d1, ref double d2, ref double d3, ref double d4)
		{
			int i;
			bool kalenderAr = false;
			string date;
			d1 = 0;
			d2 = 0;
			d3 = 0;
			d4 = 0;
			date = "";

			// IsKalendarYear decides whether rows are tested against calendar year 2017 or against
			// the RakenAr period.
			if (IsKalendarYear(""))
			{
				kalenderAr = true;			
			}

			// Twenty rows, eight control numbers apart: row 1 starts at 510000011 and row 20 at
			// 510000163. Each row has its date at the start and two amounts at start + 2 and start
			// + 3.
			long controlStart = 510000011;
			for (i = 1; i < 21; i++)
			{
				date = GetXField(controlStart, multNo); 

				// A bare year becomes its first day, so "2017" becomes "2017-01-01" and then
				// "20170101". Any length other than 4 or 10 gives an empty date string.
				if (date.Length == 4)
					date = date + "-01-01"; // add first day of year

				string BeskattningsDatum;
				if (date.Length == 10)
					BeskattningsDatum = date.Substring(0, 4) + date.Substring(5, 2) + date.Substring(8, 2);
				else
					BeskattningsDatum = "";

				// Both amounts of a row dated in the current tax year go to d2; otherwise they go
				// to d1.
				if (IsCurrentBeskattningsArBasUpg(BeskattningsDatum, kalenderAr))
					{
						d2 += GetField(controlStart + 2, multNo) + GetField(controlStart + 3, multNo);
					}
					else
					{
					d1 += GetField(controlStart + 2, multNo) + GetField(controlStart + 3, multNo);
				}

				controlStart += 8;	// ändrad från 7
			}

			// d3 and d4 are single fields outside the rows, read after the loop.
			d3 = GetField(510000172, multNo);
			d4 = GetField(510000173, multNo);
		}

		/// <summary>
		/// Hämtar ut avskrivningsbeloppet i blankett 1110R
		/// </summary>
		public void GetAvskrValues1110R(long multNo, ref double d1, ref double d2, ref double d3, ref double d4)
		{
			int i;
			bool kalenderAr = false;
			d1 = 0;
			d2 = 0;
			d3 = 0;
			d4 = 0;

			if (IsKalendarYear(""))
			{
				kalenderAr = true;
			}

			// Twenty rows seven apart, from 515000018 to 515000151. The date at the row start is
			// passed without reformatting, and the single amount sits at start + 1.
			long controlStart = 515000018;
			for (i = 1; i < 21; i++)
			{
				if (IsCurrentBeskattningsArBasUpg(GetXField(controlStart, multNo), kalenderAr))
				{
					d2 += GetField(controlStart + 1, multNo);
				}
				else
				{
					d1 += GetField(controlStart + 1, multNo);
				}

				controlStart += 7;
			}

			d3 = GetField(515000171, multNo);
			d4 = GetField(515000172, multNo);
		}

		/// <summary>
		/// Hämtar ut avskrivningsbeloppet i blankett 1150
		/// </summary>
		public void GetAvskrValues1150(long multNo, ref double d1, ref double d2, ref double d3, ref double d4, ref double d5) // samfällighet
		{
			int i;
			bool kalenderAr = false;
			d1 = 0;
			d2 = 0;
			d3 = 0;
			d4 = 0;
			d5 = 0;

			if (IsKalendarYear(""))
			{
				kalenderAr = true;
			}

			// Twenty-two rows ten apart, from 525000102 to 525000312, with the date at the start
			// and two amounts at start + 2 and start + 3.
			long controlStart = 525000102;
			for (i = 1; i < 23; i++)
			{
				// Current-year rows keep the two amounts apart, adding start + 2 to d2 and start +
				// 3 to d5. Other rows add their difference to d1, e.g. 10000 and 2500 add 7500.
				if (IsCurrentBeskattningsArBasUpg(GetXField(controlStart, multNo), kalenderAr))
				{
					d2 += GetField(controlStart + 2, multNo);
					d5 += GetField(controlStart + 3, multNo);
				}
				else
				{
					d1 += (GetField(controlStart + 2, multNo) - GetField(controlStart + 3, multNo));
				}

				controlStart += 10;	// ändrad från 7
			}

			d3 = GetField(525000324, multNo);
			d4 = GetField(525000325, multNo);
		}

		public bool IsStatusChanged(string contextPanelCtrl, long index)
		{
			// Gets the context popup button status for the form and multiple this form instance
			// currently has.
			long multNo = GetMultNo();
			long formNo = GetFormNo();
			return WinSkattMain.Instance.AppData.GetContextPopupButtonStatus(formNo, multNo, contextPanelCtrl, index);
		}

		public static bool IsCurrentBeskattningsArBasUpg(string date, bool kalenderAr)
		{
			string year = Date.ConvertDateToYear(date);

			string raken = WinSkattMain.Instance.AppData.RakenAr;
			string rakenFrom = "";
			string rakenTo = "";
			// A RakenAr longer than 16 characters is read as two eight-digit dates split by one
			// character, e.g. "20170501-20180430" gives 20170501 and 20180430. A date of 20171231
			// then passes, because both ends of the range are included.
			if (raken.Length > 16 && !kalenderAr)
			{
				rakenFrom = raken.Substring(0, 8);
				rakenTo = raken.Substring(9, 8);

				if (FormatString.StringToLong(date) >= FormatString.StringToLong(rakenFrom) &&
						FormatString.StringToLong(date) <= FormatString.StringToLong(rakenTo))
						{
					return true;
				}
			}
			else if ((year == "2017") & kalenderAr)
			{
				return true;
			}

			return false;
		}

		public double SumFieldsMultNo(long multNo, params long[] controlNos)
		{
			// Adds the listed controls of one multiple and skips any that are not numeric without
			// a message; passing no control numbers returns 0.
			double retVal = 0;
			for (int i = 0; i < controlNos.Length; i++)
			{
				if (IsNumericFld(controlNos[i], multNo))
				{
					retVal += GetField(controlNos[i], multNo);
				}
			}
			return retVal;
		}

		public double SumFieldsOnAllConnectedMultiples(long fatherFormNo, long formNo, params long[] controlNos)
		{
			double total = 0;
			// For each father multiple that has a form, each child multiple linked to it adds its
			// numeric controls. A child linked to two father multiples is therefore counted twice.
			for (long fatherMultNo = GetFirstMultNoInForm(fatherFormNo); fatherMultNo != 0; fatherMultNo = GetNextMultNoInForm(fatherFormNo, fatherMultNo))
			{
				if (FormModel.GetForm(fatherFormNo, fatherMultNo) != null)
				{
					for (long multNo = GetFirstMultNoInForm(formNo); multNo != 0; multNo = GetNextMultNoInForm(formNo, multNo))
					{
						if (FormModel.IsLinkedTo(formNo, multNo, fatherFormNo, fatherMultNo))
						{
							for (int i = 0; i < controlNos.Length; i++)
							{
								long controlNo = controlNos[i];
								if (IsNumericFld(controlNo, multNo))
								{
									total += GetField(controlNo, multNo);
								}
							}
						}
					}
				}
			}
			return total;
		}

		/// <summary>
		/// summerar alla förekomster av ett visst fält i en blankett
		/// </summary>
		public double SumFieldsOnAllConnectedMultiplesFatherMultNo(long fatherMultNo, long fatherFormNo, long formNo, params long[] controlNos)
		{
			double total = 0;
			// A fatherMultNo of 0 picks the father form's first multiple; if the father form has
			// none, the result is 0.
			if (fatherMultNo == 0)
			{
				fatherMultNo = GetFirstMultNoInForm(fatherFormNo);
			}
			if (fatherMultNo != 0 && FormModel.GetForm(fatherFormNo, fatherMultNo) != null)
			{
				for (long multNo = GetFirstMultNoInForm(formNo); multNo != 0; multNo = GetNextMultNoInForm(formNo, multNo))
				{
					if (FormModel.IsLinkedTo(formNo, multNo, fatherFormNo, fatherMultNo))
					{
						for (int i = 0; i < controlNos.Length; i++)
						{
							long controlNo = controlNos[i];
							if (IsNumericFld(controlNo, multNo))
							{
								total += GetField(controlNo, multNo);
							}

						}
					}
				}
			}
			return total;
		}

		public double SumSpecialFieldsOnAllMultiples(long fatherFormNo, long formNo, long CheckControlNo, long ControlNo)
		{
			double retVal = 0;
			for (long fatherMultNo = GetFirstMultNoInForm(fatherFormNo); fatherMultNo != 0; fatherMultNo = GetNextMultNoInForm(fatherFormNo, fatherMultNo))
			{
				if (FormModel.GetForm(fatherFormNo, fatherMultNo) != null)
				{
					for (long multNo = GetFirstMultNoInForm(formNo); multNo != 0; multNo = GetNextMultNoInForm(formNo, multNo))
					{
						if (FormModel.IsLinkedTo(formNo, multNo, fatherFormNo, fatherMultNo))
						{
							// The numeric test runs on each linked multiple before the "X" check.
							// A non-numeric ControlNo on any linked multiple shows an error and
							// returns 0, dropping what was summed so far.
							if (IsNumericFld(ControlNo, multNo))
							{
								// Only an exact "X" in CheckControlNo lets the amount count.
								if ((GetXField(CheckControlNo, multNo) == "X"))
									retVal += GetField(ControlNo, multNo);
							}
							else
							{
								QuickMessage.Show("En eller fler av parametrarna till sumSpecialFieldsOnAllMultiples är icke numerisk.", QuickMessage.Image.ERROR);
								return 0;
							}
						}
					}
				}
			}
			return retVal;
		}
	}
}
