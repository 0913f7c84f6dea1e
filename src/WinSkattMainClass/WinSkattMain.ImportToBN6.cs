/*
 * Imports a SIE account file into an instance of form 585, the BN6 target named in the prompts.
 * Opening (IB) and closing (UB) balances are summed per account-number range into instance fields,
 * and each sum is then written to a form field. DoImportToBN6 parses the file and screens the
 * identifier and the current main form. It then picks or confirms the target instance, resets the
 * sums with InitSieDataFields, and feeds every parsed account to one of two range mappers chosen
 * by importBas96. Finally it copies the totals to paired IB and UB fields and, if showCHKSIE ends
 * up set, has CreateCHSKSIE rebuild form 802 from _checkSIE.
 */
using System;
using CommonWinSkattFunctions;
using WinSkattDialogs;
using System.Windows;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;
using CoreFormModel;
using CoreHelpManager;
using CoreImportExport.SIE;

namespace WinSkattMainClass
{
	public partial class WinSkattMain : CoreMain.MainCore
	{
		/// <summary>
		/// multNo is the instance to fill only when no instance of form 585 exists yet. Otherwise
		/// it is replaced by the first existing or user-chosen instance. Every early return happens
		/// before the sums are reset or any form is changed.
		/// </summary>
		public void DoImportToBN6(string filePath, long multNo, bool importBas96)
		{
			Konto kontoo;
			bool error = false;
			bool error2 = false;
			sieImport = new SieKontoImport();
			// The parser writes its results into sieImport, so personNo, name and kontoList below
			// all come from this parse of filePath.
			SieKontoParser pars = new SieKontoParser(sieImport, filePath, true);
			pars.Compile(false);
			// This form object, built with numbers 0 and 0, serves only to query the current main
			// form code and is dropped after that check.
			WinSkattForm f = new WinSkattForm(0L, 0L);
			// A length above 3 guarantees that characters 0 to 2 exist for the Substring calls.
			// error marks an identifier that begins with 5 and whose third character is neither 0
			// nor 1. error2 is set for identifiers beginning with 9 under the combined conditions
			// that follow.
			if (sieImport.personNo.Length > 3)
			{
				if (sieImport.personNo.Substring(0, 1) == "5" && (sieImport.personNo.Substring(2, 1) != "0" && sieImport.personNo.Substring(2, 1) != "1"))
					error = true;
				if (sieImport.personNo.Substring(0, 1) == "9" && (sieImport.personNo.Substring(1, 1) != "0" && sieImport.personNo.Substring(2, 1) != "0" && sieImport.personNo.Substring(2, 1) != "1"))
					error2 = true;
			}
			// While the main form is one of these codes, the import is refused outright and the
			// user is told to switch main form first.
			if (f.GetMainForm(null) == 135 || f.GetMainForm(null) == 214 || f.GetMainForm(null) == 190 || f.GetMainForm(null) == 214 || f.GetMainForm(null) == 140
				|| f.GetMainForm(null) == 217)
			{
				QuickMessage.Show("Du måste byta till: Allmän självdeklaration för att importera denna SIE fil."
				, "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Exclamation, false, "");
				return;
			}
			// f is released here and reassigned later to the chosen form 585 instance for writing.
			f = null;

			// A suspicious identifier only asks for confirmation, and answering No aborts. At most
			// one of the two questions can appear, since the flags require different first digits.
			if ((sieImport.personNo.Length != 0) && error)
			{
				if (QuickMessage.Show("Sie filen är sannolikt för ett AB, BL Skatt importerar till BN6. Vill du fortfarande importera filen till BN6?"
					, "BL Skatt 2017.7.103", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "") == QuickMessage.ReturnValue.No)
					return;
			}
			else if ((sieImport.personNo.Length != 0) && error2)
				if (QuickMessage.Show("Sie filen är sannolikt för ett HB, BL Skatt importerar till BN6. Vill du fortfarande importera filen till BN6?"
				, "BL Skatt 2017.7.103", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "") == QuickMessage.ReturnValue.No)
					return;

			// This resolves which instance of form 585 to use. Example: with instances 1 and 2
			// present, GetFirstMultNo gives 1 and GetNextMultNo gives 2, so the user is asked to
			// choose. On cancel tmpMultNo stays 1 and the import targets instance 1. With no
			// instance present, the caller's multNo is kept.
			long FormNo = 585L;
			long tmpMultNo = 0L;
			if (Instance.FormModel != null)
			{
				if (Instance.FormModel.GetFirstMultNo(FormNo) != 0)
				{
					tmpMultNo = Instance.FormModel.GetFirstMultNo(FormNo);
					if (tmpMultNo != 0L)
					{
						if (Instance.FormModel.GetNextMultNo(FormNo, tmpMultNo) != 0)
						{
							AskForMultiple.Open(FormNo, "Importera till befintlig BN6");
							if (!AskForMultiple.Cancel)
								tmpMultNo = AskForMultiple.GetMultNo();
						}
						multNo = tmpMultNo;
					}
				}
			}
			// Overwriting an existing instance needs confirmation, and No ends the import before
			// anything is changed.
			if (base.FormModel.GetForm(FormNo, multNo) != null)
				if (QuickMessage.Show("Vill du skriva över befintligt BN6? I annat fall avbryts importen.", "BL Skatt 2017.7.103", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "") == QuickMessage.ReturnValue.No)
					return;
			// Nu importerar vi
			InitSieDataFields();
			// Both mappers add with +=, so the sums are zeroed first; otherwise totals left by an
			// earlier import would be added in. The message list is emptied so that CreateCHSKSIE
			// shows only entries from this file.
			_checkSIE.Clear();
			// Each parsed account is cast to Konto and passed with its closing and opening
			// balance. importBas96 selects the ImportSieToBN6 range table; otherwise the EU99
			// variant fills the EU99 sums.
			for (int i = 0; i < sieImport.kontoList.Count; i++)
			{
				kontoo = sieImport.kontoList[i] as Konto;

				if (importBas96)
					ImportSieToBN6(kontoo.kontoNo, kontoo.kontoName, kontoo.UB, kontoo.IB);
				else
					ImportSieToBN6EUBAS99(kontoo.kontoNo, kontoo.kontoName, kontoo.UB, kontoo.IB);
			}
			// Form 102 instance 1 is created when it is missing, both in the model and in the GUI.
			if (base.FormModel.GetForm(102L, 1L) == null)
			{
				CreateForm(102L, 1L);
				Instance.CreateGUIForm(102L, 0L, 0L, 1L, -1);
			}
			// CreateForm and CreateGUIForm run for any positive multNo, whether or not that
			// instance already existed.
			if (multNo > 0)
			{
				CreateForm(FormNo, multNo);
				Instance.CreateGUIForm(FormNo, 0L, 0L, multNo, -1);
			}
			if (base.FormModel.GetForm(FormNo, multNo) != null)
			{
				// Field 585000055 is read before ClearFields empties page 585000 and is written
				// back below as OB. Its value therefore survives the import, while the other
				// fields on the page are replaced.
				double OB = FormatString.StringToDouble(base.FormModel.GetForm(FormNo, multNo).GetPage(585000L).GetField(585000055L).GetCurrent().Value.ToString());
				base.FormModel.GetForm(FormNo, multNo).GetPage(585000L).ClearFields();
				// Both branches write the same field numbers: 5850000xx receives a range's IB
				// total and 5850050xx the UB total of the same range. Each half also gets
				// sieImport.name in its 02 field.
				if (!importBas96)
				{
					f = new WinSkattForm(FormNo, multNo);
					f.SetField(585000002L, sieImport.name);
					f.SetField(585000005L, EU99IBkonto1900_1919);
					f.SetField(585000006L, EU99IBkonto1920_1969);
					f.SetField(585000010L, EU99IBkonto1500_1599);
					f.SetField(585000011L, EU99IBkonto1700_1799);
					f.SetField(585000013L, EU99IBkonto1600_1649__1660_1689);
					f.SetField(585000012L, EU99IBkonto1650_1659);
					f.SetField(585000015L, EU99IBkonto1690_1699);
					f.SetField(585000014L, EU99IBkonto1400_1499);
					f.SetField(585000007L, EU99IBkonto1974_1979);
					f.SetField(585000017L, EU99IBkonto1973);
					f.SetField(585000019L, EU99IBkonto1310_1319__1330_1339__1350_1359);
					f.SetField(585000020L, EU99IBkonto1320_1329__1340_1349__1380_1399);
					f.SetField(585000023L, EU99IBkonto1000_1099);
					f.SetField(585000022L, EU99IBkonto1200_1299);
					f.SetField(585000025L, EU99IBkonto2400_2499);
					f.SetField(585000027L, EU99IBkonto2900_2909__2960_2999);
					f.SetField(585000026L, EU99IBkonto2910_2959);
					f.SetField(585000028L, EU99IBkonto2600_2659);
					f.SetField(585000031L, EU99IBkonto2500_2519__2660_2699__2730_2899);
					f.SetField(585000030L, EU99IBkonto2700_2719);
					f.SetField(585000032L, EU99IBkonto2300_2399);
					f.SetField(585000033L, EU99IBkonto2150_2159);
					f.SetField(585000034L, EU99IBkonto2160_2179);
					f.SetField(585000040L, EU99IBkonto2180_2196__2199);
					f.SetField(585000055L, OB);

					f.SetField(585005002L, sieImport.name);
					f.SetField(585005005L, EU99UBkonto1900_1919);
					f.SetField(585005006L, EU99UBkonto1920_1969);
					f.SetField(585005010L, EU99UBkonto1500_1599);
					f.SetField(585005011L, EU99UBkonto1700_1799);
					f.SetField(585005013L, EU99UBkonto1600_1649__1660_1689);
					f.SetField(585005012L, EU99UBkonto1650_1659);
					f.SetField(585005015L, EU99UBkonto1690_1699);
					f.SetField(585005014L, EU99UBkonto1400_1499);
					f.SetField(585005007L, EU99UBkonto1974_1979);
					f.SetField(585005017L, EU99UBkonto1973);
					f.SetField(585005019L, EU99UBkonto1310_1319__1330_1339__1350_1359);
					f.SetField(585005020L, EU99UBkonto1320_1329__1340_1349__1380_1399);
					f.SetField(585005023L, EU99UBkonto1000_1099);
					f.SetField(585005022L, EU99UBkonto1200_1299);
					f.SetField(585005025L, EU99UBkonto2400_2499);
					f.SetField(585005027L, EU99UBkonto2900_2909__2960_2999);
					f.SetField(585005026L, EU99UBkonto2910_2959);
					f.SetField(585005028L, EU99UBkonto2600_2659);
					f.SetField(585005031L, EU99UBkonto2500_2519__2660_2699__2730_2899);
					f.SetField(585005030L, EU99UBkonto2700_2719);
					f.SetField(585005032L, EU99UBkonto2300_2399);
					f.SetField(585005033L, EU99UBkonto2150_2159);
					f.SetField(585005034L, EU99UBkonto2160_2179);
					f.SetField(585005040L, EU99UBkonto2180_2196__2199);
					// The form object is dropped after its values are written, and the else branch
					// repeats this with the importBas96 sums.
					f.UpdateCtrls();
					f = null;
				}
				else
				{
					f = new WinSkattForm(FormNo, multNo);
					f.SetField(585000002L, sieImport.name);
					f.SetField(585000005L, IBkonto1010_1019);
					f.SetField(585000006L, IBkonto1020_1099);
					f.SetField(585000010L, IBkonto1200_1299);
					f.SetField(585000011L, IBkonto1300_1399);
					f.SetField(585000013L, IBkonto1400_1469);
					f.SetField(585000012L, IBkonto1470_1489);
					f.SetField(585000015L, IBkonto1490_1499);
					f.SetField(585000014L, IBkonto1500_1599);
					f.SetField(585000007L, IBkonto1613_1617__1619);
					f.SetField(585000017L, IBkonto1618);
					f.SetField(585000019L, IBkonto1620_1639);
					f.SetField(585000020L, IBkonto1640_1689);
					f.SetField(585000023L, IBkonto1690_1799__1960_1969__1990_1999);
					f.SetField(585000022L, IBkonto1800_1899);
					f.SetField(585000025L, IBkonto2100_2199);
					f.SetField(585000027L, IBkonto2300_2309__2340_2399);
					f.SetField(585000026L, IBkonto2310_2339);
					f.SetField(585000028L, IBkonto2410_2439__2480_2489);
					f.SetField(585000031L, IBkonto2010_2090__2200_2299__2530_2699);
					f.SetField(585000030L, IBkonto2510_2529);
					f.SetField(585000032L, IBkonto2700_2799);
					f.SetField(585000033L, IBkonto2820_2829);
					f.SetField(585000034L, IBkonto2830_2839);
					f.SetField(585000040L, IBkonto2800_2819__2840_2849__2860_2869__2880_2889);
					f.SetField(585000055L, OB);

					f.SetField(585005002L, sieImport.name);
					f.SetField(585005005L, UBkonto1010_1019);
					f.SetField(585005006L, UBkonto1020_1099);
					f.SetField(585005010L, UBkonto1200_1299);
					f.SetField(585005011L, UBkonto1300_1399);
					f.SetField(585005013L, UBkonto1400_1469);
					f.SetField(585005012L, UBkonto1470_1489);
					f.SetField(585005015L, UBkonto1490_1499);
					f.SetField(585005014L, UBkonto1500_1599);
					f.SetField(585005007L, UBkonto1613_1617__1619);
					f.SetField(585005017L, UBkonto1618);
					f.SetField(585005019L, UBkonto1620_1639);
					f.SetField(585005020L, UBkonto1640_1689);
					f.SetField(585005023L, UBkonto1690_1799__1960_1969__1990_1999);
					f.SetField(585005022L, UBkonto1800_1899);
					f.SetField(585005025L, UBkonto2100_2199);
					f.SetField(585005027L, UBkonto2300_2309__2340_2399);
					f.SetField(585005026L, UBkonto2310_2339);
					f.SetField(585005028L, UBkonto2410_2439__2480_2489);
					f.SetField(585005031L, UBkonto2010_2090__2200_2299__2530_2699);
					f.SetField(585005030L, UBkonto2510_2529);
					f.SetField(585005032L, UBkonto2700_2799);
					f.SetField(585005033L, UBkonto2820_2829);
					f.SetField(585005034L, UBkonto2830_2839);
					f.SetField(585005040L, UBkonto2800_2819__2840_2849__2860_2869__2880_2889);
					f.UpdateCtrls();
					f = null;
				}
			}
			// InitSieDataFields clears showCHKSIE before the loop, so the CHKSIE form is built and
			// announced only when the flag was set again during this import.
			if (showCHKSIE)
			{
				CreateCHSKSIE();
				QuickMessage.Show("Öppna blanketten CHKSIE för information angående SIE inläsningen.",
					"BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Exclamation, false, "");
			}
		}
		/// <summary>
		/// Rebuilds form 802 from _checkSIE: all existing instances are removed first, then the
		/// entries are laid out as rows across as many new instances as they need.
		/// </summary>
		void CreateCHSKSIE()
		{
			long mult = 0;
			// Instances are deleted from the highest number down until GetLastMultNoInForm returns
			// 0. The tab item is removed only for instances above 1.
			for (mult = Instance.AnyForm.GetLastMultNoInForm(802L); mult != 0L; mult = Instance.AnyForm.GetLastMultNoInForm(802L))
			{
				Instance.DeleteForm(802L, mult, false, false);
				if (mult > 1)
					Instance.DeleteTabItemToWorksheet(802L, mult, false);
			}
			string[] delimiters = { "¤" };

			// Entries are paged 35 per instance, rounding up, and there is never less than one
			// instance. Example: 70 entries give 2 instances, 71 give 3, and 0 entries still
			// create instance 1 with no rows.
			int MaxMult = 1;
			if (Instance._checkSIE.Count > 35)
			{
				MaxMult = Instance._checkSIE.Count / 35;
				if ((Instance._checkSIE.Count % 35) != 0)
					MaxMult += 1;
			}
			int m = 1;
			// k carries over across instances, so the rows of instance 2 start at entry 35.
			int k = 0;
			for (; m <= MaxMult; m++)
			{
				Instance.CreateForm(802L, m);
				Instance.CreateGUIForm(802L, 0L, 0L, m, -1);
				// Field numbers run from 802000015 to 802000185 in steps of 5, which gives 35
				// rows, and each row fills four consecutive fields.
				for (long i = 802000015L; k < Instance._checkSIE.Count && i <= 802000185L; i += 5)
				{
					// Each entry is split on ¤, and its first four parts go to the row's fields.
					// An entry with fewer than four parts makes the indexing throw.
					string[] words = Instance._checkSIE[k].ToString().Split(delimiters, StringSplitOptions.None);
					AnyForm.SetField(i, words[0], m, null);
					AnyForm.SetField(i + 1, words[1], m, null);
					AnyForm.SetField(i + 2, words[2], m, null);
					AnyForm.SetField(i + 3, words[3], m, null);
					k++;
				}
			}
		}
		/// <summary>
		/// Sets every range sum of both mappings, IB and UB, to zero and clears showCHKSIE.
		/// DoImportToBN6 calls it before any account is fed to a mapper.
		/// </summary>
		public void InitSieDataFields()
		{
			IBkonto1010_1019 = 0d;
			IBkonto1020_1099 = 0d;
			IBkonto1200_1299 = 0d;
			IBkonto1300_1399 = 0d;
			IBkonto1400_1469 = 0d;
			IBkonto1470_1489 = 0d;
			IBkonto1490_1499 = 0d;
			IBkonto1500_1599 = 0d;
			IBkonto1613_1617__1619 = 0d;
			IBkonto1618 = 0d;
			IBkonto1620_1639 = 0d;
			IBkonto1640_1689 = 0d;
			IBkonto1690_1799__1960_1969__1990_1999 = 0d;
			IBkonto1800_1899 = 0d;
			IBkonto2100_2199 = 0d;
			IBkonto2300_2309__2340_2399 = 0d;
			IBkonto2310_2339 = 0d;
			IBkonto2410_2439__2480_2489 = 0d;
			IBkonto2010_2090__2200_2299__2530_2699 = 0d;
			IBkonto2510_2529 = 0d;
			IBkonto2700_2799 = 0d;
			IBkonto2820_2829 = 0d;
			IBkonto2830_2839 = 0d;
			IBkonto2870_2879 = 0d;
			IBkonto2800_2819__2840_2849__2860_2869__2880_2889 = 0d;

			UBkonto1010_1019 = 0d;
			UBkonto1020_1099 = 0d;
			UBkonto1200_1299 = 0d;
			UBkonto1300_1399 = 0d;
			UBkonto1400_1469 = 0d;
			UBkonto1470_1489 = 0d;
			UBkonto1490_1499 = 0d;
			UBkonto1500_1599 = 0d;
			UBkonto1613_1617__1619 = 0d;
			UBkonto1618 = 0d;
			UBkonto1620_1639 = 0d;
			UBkonto1640_1689 = 0d;
			UBkonto1690_1799__1960_1969__1990_1999 = 0d;
			UBkonto1800_1899 = 0d;
			UBkonto2100_2199 = 0d;
			UBkonto2300_2309__2340_2399 = 0d;
			UBkonto2310_2339 = 0d;
			UBkonto2410_2439__2480_2489 = 0d;
			UBkonto2010_2090__2200_2299__2530_2699 = 0d;
			UBkonto2510_2529 = 0d;
			UBkonto2700_2799 = 0d;
			UBkonto2820_2829 = 0d;
			UBkonto2830_2839 = 0d;
			UBkonto2870_2879 = 0d;
			UBkonto2800_2819__2840_2849__2860_2869__2880_2889 = 0d;
			showCHKSIE = false;
			// EU99
			EU99IBkonto1900_1919 = 0d;
			EU99IBkonto1920_1969 = 0d;
			EU99IBkonto1500_1599 = 0d;
			EU99IBkonto1700_1799 = 0d;
			EU99IBkonto1600_1649__1660_1689 = 0d;
			EU99IBkonto1650_1659 = 0d;
			EU99IBkonto1690_1699 = 0d;
			EU99IBkonto1400_1499 = 0d;
			EU99IBkonto1974_1979 = 0d;
			EU99IBkonto1973 = 0d;
			EU99IBkonto1310_1319__1330_1339__1350_1359 = 0d;
			EU99IBkonto1320_1329__1340_1349__1380_1399 = 0d;
			EU99IBkonto1000_1099 = 0d;
			EU99IBkonto1200_1299 = 0d;
			EU99IBkonto2400_2499 = 0d;
			EU99IBkonto2900_2909__2960_2999 = 0d;
			EU99IBkonto2910_2959 = 0d;
			EU99IBkonto2600_2659 = 0d;
			EU99IBkonto2500_2519__2660_2699__2730_2899 = 0d;
			EU99IBkonto2700_2719 = 0d;
			EU99IBkonto2300_2399 = 0d;
			EU99IBkonto2150_2159 = 0d;
			EU99IBkonto2160_2179 = 0d;
			EU99IBkonto2197 = 0d;
			EU99IBkonto2180_2196__2199 = 0d;

			EU99UBkonto1900_1919 = 0d;
			EU99UBkonto1920_1969 = 0d;
			EU99UBkonto1500_1599 = 0d;
			EU99UBkonto1700_1799 = 0d;
			EU99UBkonto1600_1649__1660_1689 = 0d;
			EU99UBkonto1650_1659 = 0d;
			EU99UBkonto1690_1699 = 0d;
			EU99UBkonto1400_1499 = 0d;
			EU99UBkonto1974_1979 = 0d;
			EU99UBkonto1973 = 0d;
			EU99UBkonto1310_1319__1330_1339__1350_1359 = 0d;
			EU99UBkonto1320_1329__1340_1349__1380_1399 = 0d;
			EU99UBkonto1000_1099 = 0d;
			EU99UBkonto1200_1299 = 0d;
			EU99UBkonto2400_2499 = 0d;
			EU99UBkonto2900_2909__2960_2999 = 0d;
			EU99UBkonto2910_2959 = 0d;
			EU99UBkonto2600_2659 = 0d;
			EU99UBkonto2500_2519__2660_2699__2730_2899 = 0d;
			EU99UBkonto2700_2719 = 0d;
			EU99UBkonto2300_2399 = 0d;
			EU99UBkonto2150_2159 = 0d;
			EU99UBkonto2160_2179 = 0d;
			EU99UBkonto2197 = 0d;
			EU99UBkonto2180_2196__2199 = 0d;
		}

		/// <summary>
		/// Adds one account's balances to the range it belongs to. The if-chain is tested top to
		/// bottom, and only the first matching branch runs. Bounds are written exclusive, so
		/// KontoNo &gt; 1009 &amp;&amp; KontoNo &lt; 1020 means 1010 to 1019. Numbers outside every
		/// branch, such as 3010, are dropped without a message.
		/// </summary>
		public void ImportSieToBN6(long KontoNo, string KontoName, double UB, double IB)
		{
			if (KontoNo > 1009 && KontoNo < 1020)
			{
				IBkonto1010_1019 += IB;
				UBkonto1010_1019 += UB;
			}
			else if (KontoNo > 1019 && KontoNo < 1100)
			{
				IBkonto1020_1099 += IB;
				UBkonto1020_1099 += UB;
			}
			else if (KontoNo > 1199 && KontoNo < 1300)
			{
				IBkonto1200_1299 += IB;
				UBkonto1200_1299 += UB;
			}
			else if (KontoNo > 1299 && KontoNo < 1400)
			{
				IBkonto1300_1399 += IB;
				UBkonto1300_1399 += UB;
			}
			else if (KontoNo > 1399 && KontoNo < 1470)
			{
				IBkonto1400_1469 += IB;
				UBkonto1400_1469 += UB;
			}
			else if (KontoNo > 1469 && KontoNo < 1490)
			{
				IBkonto1470_1489 += IB;
				UBkonto1470_1489 += UB;
			}
			else if (KontoNo > 1489 && KontoNo < 1500)
			{
				IBkonto1490_1499 += IB;
				UBkonto1490_1499 += UB;
			}
			else if (KontoNo > 1499 && KontoNo < 1600)
			{
				IBkonto1500_1599 += IB;
				UBkonto1500_1599 += UB;
			}
			else if ((KontoNo > 1612 && KontoNo < 1618) || (KontoNo == 1619))
			{
				// This range excludes 1618, which the next branch sums on its own.
				IBkonto1613_1617__1619 += IB;
				UBkonto1613_1617__1619 += UB;
			}
			else if (KontoNo == 1618)
			{
				IBkonto1618 += IB;
				UBkonto1618 += UB;
			}
			else if (KontoNo > 1619 && KontoNo < 1640)
			{
				IBkonto1620_1639 += IB;
				UBkonto1620_1639 += UB;
			}
			else if (KontoNo > 1639 && KontoNo < 1690)
			{
				IBkonto1640_1689 += IB;
				UBkonto1640_1689 += UB;
			}
			else if (KontoNo > 1689 && KontoNo < 1800 || (KontoNo > 1959 && KontoNo < 1970)
				|| KontoNo > 1989 && KontoNo < 2000)
			{
				IBkonto1690_1799__1960_1969__1990_1999 += IB;
				UBkonto1690_1799__1960_1969__1990_1999 += UB;
			}
			else if (KontoNo > 1799 && KontoNo < 1900)
			{
				IBkonto1800_1899 += IB;
				UBkonto1800_1899 += UB;
			}
			else if (KontoNo > 2099 && KontoNo < 2200)
			{
				// From here on, accounts in the 2000 range are added with the sign flipped.
				// Example: account 2110 with UB -5000 raises UBkonto2100_2199 by 5000.
				IBkonto2100_2199 += -IB;
				UBkonto2100_2199 += -UB;
			}
			else if ((KontoNo > 2299 && KontoNo < 2310) || (KontoNo > 2339 && KontoNo < 2400))
			{
				IBkonto2300_2309__2340_2399 += -IB;
				UBkonto2300_2309__2340_2399 += -UB;
			}
			else if (KontoNo > 2309 && KontoNo < 2340)
			{
				IBkonto2310_2339 += -IB;
				UBkonto2310_2339 += -UB;
			}
			else if ((KontoNo > 2409 && KontoNo < 2440) || (KontoNo > 2479 && KontoNo < 2490))
			{
				IBkonto2410_2439__2480_2489 += -IB;
				UBkonto2410_2439__2480_2489 += -UB;
			}
			else if ((KontoNo > 2009 && KontoNo < 2091) || (KontoNo > 2199 && KontoNo < 2300)
				|| (KontoNo > 2529 && KontoNo < 2700))
			{
				IBkonto2010_2090__2200_2299__2530_2699 += -IB;
				UBkonto2010_2090__2200_2299__2530_2699 += -UB;
			}
			else if (KontoNo > 2509 && KontoNo < 2530)
			{
				IBkonto2510_2529 += -IB;
				UBkonto2510_2529 += -UB;
			}
			else if (KontoNo > 2699 && KontoNo < 2800)
			{
				IBkonto2700_2799 += -IB;
				UBkonto2700_2799 += -UB;
			}
			else if (KontoNo > 2819 && KontoNo < 2830)
			{
				IBkonto2820_2829 += -IB;
				UBkonto2820_2829 += -UB;
			}
			else if (KontoNo > 2829 && KontoNo < 2840)
			{
				IBkonto2830_2839 += -IB;
				UBkonto2830_2839 += -UB;
			}
			else if (KontoNo > 2869 && KontoNo < 2880)
			{
				IBkonto2870_2879 += -IB;
				UBkonto2870_2879 += -UB;
			}
			else if ((KontoNo > 2799 && KontoNo < 2820) || (KontoNo > 2839 && KontoNo < 2850) || (KontoNo > 2859 && KontoNo < 2870)
				|| (KontoNo > 2879 && KontoNo < 2885) || (KontoNo > 2885 && KontoNo < 2890))
			{
				// 2885 is left out of this range and falls to the message branch below.
				IBkonto2800_2819__2840_2849__2860_2869__2880_2889 += -IB;
				UBkonto2800_2819__2840_2849__2860_2869__2880_2889 += -UB;
			}
			else if ((KontoNo > 999 && KontoNo < 1010) ||
				(KontoNo > 1099 && KontoNo < 1200) ||
				(KontoNo > 1599 && KontoNo < 1610) ||
				(KontoNo > 1899 && KontoNo < 1960) ||
				(KontoNo > 1969 && KontoNo < 1990) ||
				(KontoNo > 2090 && KontoNo < 2100) ||
				(KontoNo > 2439 && KontoNo < 2480) ||
				(KontoNo > 2489 && KontoNo < 2509) ||
				(KontoNo > 2849 && KontoNo < 2855) ||
				(KontoNo > 2854 && KontoNo < 2860) ||
				(KontoNo == 2885))
			{
				// Listed ranges that have no form field only produce a message, and only when
				// either balance is nonzero. A zero-balance account there leaves no trace.
				if (IB != 0 || UB != 0)
				{
					WriteMsgToForm(KontoNo, KontoName, UB, IB);
				}
			}
		}
	}
}
