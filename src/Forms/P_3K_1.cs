/*
 * Drives the worksheet for form 203. On opening it stamps the barcode and income period, seeds
 * field 203000104 from a year-dependent rate, copies totals from linked forms 197, 265, 545, 546
 * and 198, then runs SumAll. SumAll nets additions and subtractions into 203000050 and 203000051,
 * and pushes the result on to form 190 through SumLinkedForms only when either of them changes.
 * Edits to listed inputs rerun SumAll. An edit to 203000022 first re-imports linked values,
 * because 203000036 is built from it. Three fields get a right-click menu whose items
 * ProcessDynamicContextPopUpMenuItems supplies and ProcessRightMouseButtonDown carries out.
 */
using CoreCommonTypes;
using CoreInfo;
using CoreMainForm;
using CoreTableModel;
using CoreWarningManager;
using CommonWinSkattFunctions;
using System;
using System.Windows;
using System.Windows.Forms;
using WinSkattMainClass;

namespace Forms
{
	public class P_3K_1 : WinSkattFormWorksheet
	{
		public P_3K_1(Int64 pageNo, Int64 multNo)
			: base(pageNo, multNo)
		{
		}

		public override int PreProcessForm()
		{
            base.PreProcessForm();

			// Streckkod
			SetField(203000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(203, "1"));

			// A non-empty RakenAr must contain a hyphen, since periodDates[1] is read
			// unconditionally; any text after a second hyphen is ignored.
			if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
			{
				String[] periodDates = WinSkattMain.Instance.AppData.RakenAr.Split('-');
				SetField(203000002, periodDates[0]); //Inkomstperioden från åååå-mm-dd
				SetField(203000003, periodDates[1]); //Inkomstperioden till åååå-mm-dd
			}

            // The year is parsed from the first four characters of RakenAr, so they must be digits
            // or long.Parse throws; an empty RakenAr gives 0, which the next test treats like a
            // year from 2017 on.
            long AccYearEnd =
            WinSkattMain.Instance.AppData.RakenAr.Length > 0 ?
                 long.Parse(WinSkattMain.Instance.AppData.RakenAr.Substring(0, 4)) : 0;

            // Up to 2016 the rate stays 0.0027; otherwise it is CTMath.MaxValue(0.0027, 0.005).
            // Traced through the next step, 0.005 * 0.72 * 100 = 0.36 and 0.0027 * 0.72 * 100 =
            // 0.1944, before CTMath.RoundDecimals.
            double tempPfPercentage = 0.0027;
            if (AccYearEnd >= 2017 || AccYearEnd == 0)
            {
                tempPfPercentage = CTMath.MaxValue(0.0027, 0.005);
            }
            // Genomsnittilg förändring av finansieringsskuld
            // Från F 608
            if (!IsUserChangedField(203000104))
            {
                // The default is written only while the user has not edited 203000104, so a manual
                // value survives reopening the form; SumAll later multiplies this field into
                // 203000042.
                SetField(203000104,
                    CTMath.RoundDecimals(2, (tempPfPercentage * 0.72 * 100)));
            }
			// Linked values are fetched before SumAll so the totals include the imported amounts
			// rather than the previous contents of those fields.
			GetValuesFromLinkedForms();
			SumAll();
			
			// Dynamic contect menu on
			InitializePopupMenu(203000037); // Sparad outnyttjade periodiseringsfond
			// Together with 203000037 on the line before, these registrations match the three
			// control numbers for which ProcessDynamicContextPopUpMenuItems returns a menu item.
			InitializePopupMenu(203000038); // Sparad ej kvalificerad pensionsförsäkringspremie
			InitializePopupMenu(203000043); // Maximal avsättning till periodiseringsfond

			return 0;
		}

		public override int PostProcessForm()
		{
            base.PostProcessForm();
			return 0;
		}

		public override int ProcessControl(Int64 controlNo)
		{
			base.ProcessControl(controlNo);

			switch (controlNo)
			{
				// 203000022 is added into 203000036 inside GetValuesFromLinkedForms, so an edit to
				// it must re-import before summing; the fields in the next group only feed SumAll.
				case 203000022:
					GetValuesFromLinkedForms();
					SumAll();
					break;

				case 203000030:
				case 203000031:
				case 203000032:
				case 203000033:
				case 203000034:
				case 203000035:
				case 203000037:
				case 203000038:
				case 203000039:
				case 203000040:
				case 203000041:
				case 203000042:
				case 203000043:
				case 203000044:
				case 203000102:
				case 203000104:
				case 203000105:
				case 203000910:
				case 203000917:
					SumAll();
					break;
			}

			return 0;
		}

		/// <summary>
		/// Copies amounts from linked forms into this form's input fields and locks them where a
		/// link exists; it runs on opening and when 203000022 changes, never from SumAll.
		/// </summary>
		public void GetValuesFromLinkedForms()
		{
			double sumOutnyttjadPF = 0;
			double sumNyttjatPF = 0;

			if (IsLinked(203, 197))
			{
				EnableControls(false, 203000030, 203000031);

                sumOutnyttjadPF = SumFieldsOnAllConnectedMultiples(203, 197, 197000024);
                sumNyttjatPF = SumFieldsOnAllConnectedMultiples(203, 197, 197000025);

                SetField(203000030, sumOutnyttjadPF);
                SetField(203000031, sumNyttjatPF);
			}

            // With form 265 linked, 203000032 and 203000034 are locked and overwritten with sums
            // over all connected multiples; without the link they are unlocked and keep whatever
            // was typed.
            if (IsLinked(203, 265))
            {
                SetReadOnlyOnControls(true, true, 203000032, 203000034);

                SetField(203000032, SumFieldsOnAllConnectedMultiples(203, 265, 265000130, 265005197));
                SetField(203000034, SumFieldsOnAllConnectedMultiples(203, 265, 265010086));
            }
            else
            {
                SetReadOnlyOnControls(false, false, 203000032, 203000034);
            }

            bool isLinkedToK14 = false;
            double sumAktiverade = 0;
            double kvarvarandeAnskaffningsUtgiftDecimals = 0;

            // Kundfordran
            Int64 pageNo = this.GetFirstMultNoInForm(545);
            while (pageNo != 0)
            {
                if (FormModel.IsLinkedTo(545, pageNo, 203, 1))
                {
                    isLinkedToK14 = true;

                    if (GetField(545000244, pageNo) != 0)
                    {
                        kvarvarandeAnskaffningsUtgiftDecimals += GetField(545000244, pageNo);
                    }

                    sumAktiverade += GetField(545000242, pageNo);
                }
                pageNo = this.GetNextMultNoInForm(545, pageNo);
            }
            // Konsument
            pageNo = this.GetFirstMultNoInForm(546);
            while (pageNo != 0)
            {
                if (FormModel.IsLinkedTo(546, pageNo, 203, 1))
                {
                    isLinkedToK14 = true;

                    sumAktiverade += GetField(546000265, pageNo);
                    kvarvarandeAnskaffningsUtgiftDecimals += GetField(546000266, pageNo);
                }
                pageNo = this.GetNextMultNoInForm(546, pageNo);
            }
            // Näringsverksamhet
            pageNo = this.GetFirstMultNoInForm(198);
            while (pageNo != 0)
            {
                if (FormModel.IsLinkedTo(198, pageNo, 203, 1))
                {
                    isLinkedToK14 = true;

                    sumAktiverade += GetField(198000154, pageNo);
                    kvarvarandeAnskaffningsUtgiftDecimals += GetField(198000155, pageNo);
                }
                pageNo = this.GetNextMultNoInForm(198, pageNo);
            }
            //Sätter beloppen från K14 i ni3:an
            if (isLinkedToK14)
            {
                // Any single linked multiple among forms 545, 546 and 198 locks 203000033 to the
                // summed activated amounts; for example two linked 545 pages with 545000244 of 100
                // and 50, and 203000022 of 20, give 203000036 = 170.
                SetReadOnlyOnControls(true, true, 203000033);
                SetField(203000033, sumAktiverade);

                //Avyttringar och privatuttag av näringsfastighet beskattningsåret
                SetField(203000036, kvarvarandeAnskaffningsUtgiftDecimals + GetField(203000022));
            }
            // Vi unlockar vi vi inte finns med på något ställe som kräver kund- eller konsumentfordran.
            else
            {
                // Without those links 203000036 simply mirrors 203000022 and 203000033 is unlocked
                // for manual entry.
                SetField(203000036, GetField(203000022));
                SetReadOnlyOnControls(false, false, 203000033);
            }
        }

		/// <summary>
		/// Reached only from the right-click menu on 203000037 or 203000038; when form 250 is not
		/// linked, both fields keep their current values.
		/// </summary>
		public void GetValuesFromN4()
		{
			if (IsLinked(203, 250))
			{
				SetField(203000037, SumFieldsOnAllConnectedMultiples(203, 250, 250000033));
                SetField(203000038, SumFieldsOnAllConnectedMultiples(203, 250, 250000112, 250000152));
			}
		}

		/// <summary>
		/// Recomputes the derived fields; the two results from before this run are kept so that
		/// linked forms are re-summed only when one of them actually changes.
		/// </summary>
		public override void SumAll()
		{
			// Spara årgång
			Double relGSDiffOld = GetField(203000050);
			Double relGSDiffNew = GetField(203000051);

			#region SumAll

			// Helårsberäkning	av sammanlagda periodiseringsfonden	

			String accountYearNow = WinSkattMain.Instance.AppData.RakenAr;
			// accountYearNowStrings holds just the year only when RakenAr is exactly 17
			// characters; for other lengths it keeps the full text but is then read only behind
			// the Length == 17 test below.
			String accountYearNowStrings = WinSkattMain.Instance.AppData.RakenAr;

			//Only changes the variable if the date is written on the correct format. Should be but just to be safe.
			if (accountYearNow.Length == 17)
			{
				accountYearNowStrings = accountYearNowStrings.Substring(0, 8);
				accountYearNowStrings = Date.GetYearFromFullDate(accountYearNowStrings);
			}

			// For example 203000105 = 10000 gives 203000052 = 40.
			SetField(203000052, GetField(203000105) * 0.004);

			// Skatterådets sammansättningsuträkning. Exakt beräkning
			if (accountYearNow.Length == 1 || accountYearNow.Length == 0)
				SetField(203000042, GetField(203000104) * (GetField(203000102) / 100));
			else if (accountYearNow.Length == 17 && FormatString.StringToLong(accountYearNowStrings) >= 2009)
			{
				// 203000042 depends on RakenAr's length: 0 or 1 characters gives 203000104 *
				// 203000102 / 100 (0.36 and 1000 give 3.6); 17 characters with a year from 2009
				// also multiplies by GetExactAccountYearLength; any other length gives 0.
				double dDaysInAccountYear = Date.GetExactAccountYearLength(accountYearNow, true);
				SetField(203000042, dDaysInAccountYear * GetField(203000104) * (GetField(203000102) / 100));
			}
			else
				SetField(203000042, 0);

			// By last three digits, fields 030, 032, 033, 038, 040, 041, 042 and 052 are added and
			// 031, 034, 035, 036, 037, 039, 043 and 044 subtracted; the net goes to 203000050 and
			// 203000051 through CTMath.PosValue and CTMath.AbsNegValue.
			Double dSumRelResAndInk = SumFields(203000030, 203000032, 203000033, 203000038, 203000040, 203000041, 203000042, 203000052) -
									  SumFields(203000031, 203000034, 203000035, 203000036, 203000037, 203000039, 203000043, 203000044);

			SetField(203000050, CTMath.PosValue(dSumRelResAndInk));
			SetField(203000051, CTMath.AbsNegValue(dSumRelResAndInk));

			//////////////////////////////////////////////////////////////////////////////
			//																			//
			//		5	Justerad anskaffningsutgift, fr.o.m. 2006					//
			//		5.1 I år deklarerad intäkt enligt punkt 2.11					//
			//		5.2 Kvarvarande negativ justerad anskaffningsutgift som			//
			//			ska deklareras senast år 2020								//
			//																			//
			//////////////////////////////////////////////////////////////////////////////

            if (GetField(203000040) != 0 || GetField(203000910) != 0)
            {
                //5.1 I år deklarerad intäkt eneligt punkt 2.11
                SetField(203000911, "I år deklarerad intäkt enligt punkt 2.11");
                //I-ruta vid 5.1
                SetField(203000912, GetField(203000040));
            }
            else
            {
                // The 5.1 label and amount are cleared only when both 203000040 and 203000910 are
                // zero.
                SetField(203000911, "");
                SetField(203000912, 0);
            }

            // Row 5.2 and the editable 203000917 appear only with a non-zero 203000910; its amount
            // is 203000910 less 203000040 and 203000917 through CTMath.PosValue, e.g. 1000 - (200
            // + 300) = 500.
            if (GetField(203000910) != 0)
            {
                //5.2 Kvarvarande negativ justerad anskaffningsutgift som ska deklareras senast år 2020
                SetField(203000913, "Kvarvarande negativ justerad anskaffningsutgift");
                SetField(203000914, "som ska deklareras senast år 2020");
                //I-ruta vid 5.2
                SetField(203000915, CTMath.PosValue(GetField(203000910) - (GetField(203000040) + GetField(203000917))));
                //Tidigare års deklarerade intäkt
                SetField(203000916, "Tidigare års deklarerade intäkt");
                SetReadOnlyOnControl(203000917, false);
            }
            else
            {
                SetField(203000913, "");
                SetField(203000914, "");
                SetField(203000915, 0);
                SetField(203000916, "");
                // When 203000910 is zero, 203000917 is made read-only again, and 203000915, the
                // only place it enters, is set to 0.
                SetReadOnlyOnControl(203000917, true, true);
            }

            // Om userns redigeringar ovan berör nästa års blankett, så sparas värderna.
            if (relGSDiffOld != GetField(203000050) || relGSDiffNew != GetField(203000051))
			{
                // Form 190 is re-summed only when 203000050 or 203000051 differs from its value at
                // the start of this run.
                SumLinkedForms(190, 203, false);
            }
            #endregion
		}

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // ProcessButtonClicked runs first for every right-click; the menu actions below then
            // call ProcessControl so SumAll reflects the new value.
            ProcessButtonClicked(controlNo);

            switch (controlNo)
            {
                case 203000037:
                case 203000038:
                    GetValuesFromN4();
                    ProcessControl(controlNo);
                    break;

                case 203000043:
                    // This net leaves out 203000052, 203000043 and 203000044, so the result does
                    // not depend on the field being computed; e.g. a net of 8000 that
                    // CTMath.PosValue passes unchanged sets 203000043 to 2000.
                    Double relGSDiff =
                        SumFields(203000030, 203000032, 203000033, 203000038, 203000040, 203000041, 203000042) -
                        SumFields(203000031, 203000034, 203000035, 203000036, 203000037, 203000039);

                    SetField(203000043, CTMath.PosValue(relGSDiff) * 0.25);

                    ProcessControl(controlNo);
                    break;
            }

            return 0;
        }

        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            // Stays null for any control other than these three; each of them gets a single-item
            // array.
            String[] callerChoices = null;

            if (controlNo == 203000037 || controlNo == 203000038)
                callerChoices = new String[] { "Hämta belopp från N4" };

            if (controlNo == 203000043)
                callerChoices = new String[] { "Beräkna maximal avsättning till periodiseringsfond" };

            return callerChoices;
        }
    }
}
