/*
 * Runs the worksheet for form 202. On opening it stamps the barcode and income period, seeds
 * 202000005 from a year-dependent rate unless the user edited it, imports 202000020 and 202000021
 * from form 191 and runs SumAll. SumAll pulls amounts from linked depreciation forms and form 189,
 * computes 202000025 and 202000033, nets thirteen fields into 202000040 and 202000041 and fills
 * the 7.5 rows. Form 190 is re-summed only when either of those two changed. Input edits rerun
 * SumAll; the form 191 import runs only on opening.
 */
using CoreCommonTypes;
using CoreInfo;
using CoreMainForm;
using CoreTableModel;
using CommonWinSkattFunctions;
using System;
using WinSkattMainClass;

namespace Forms
{
	public class P_3S_1 : WinSkattFormWorksheet
	{
		public P_3S_1(Int64 pageNo, Int64 multNo)
			: base(pageNo, multNo)
		{
		}

		public override int PreProcessForm()
		{
            base.PreProcessForm();
            // Streckkod
            SetField(202000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(202, "1"));

            if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
            {
                String[] periodDates = WinSkattMain.Instance.AppData.RakenAr.Split('-');
                SetField(202000002, periodDates[0]); //Inkomstperioden från åååå-mm-dd
                SetField(202000003, periodDates[1]); //Inkomstperioden till åååå-mm-dd
            }

            // The first four characters of RakenAr must be digits; an empty RakenAr gives 0 and
            // takes the 2017-or-later branch.
            long AccYearEnd =
            WinSkattMain.Instance.AppData.RakenAr.Length > 0 ?
                 long.Parse(WinSkattMain.Instance.AppData.RakenAr.Substring(0, 4)) : 0;

            double tempPfPercentage = 0.0027;
            if (AccYearEnd >= 2017 || AccYearEnd == 0)
            {
                tempPfPercentage = CTMath.MaxValue(0.0027, 0.005);
            }
            // Genomsnittilg förändring av finansieringsskuld
            // Från F 608
            if (!IsUserChangedField(202000005))
            {
                // Left alone once the user edits 202000005; otherwise 0.005 gives 0.36 and 0.0027
                // gives 0.1944 before CTMath.RoundDecimals, and SumAll multiplies this field into
                // 202000025.
                SetField(202000005,
                    CTMath.RoundDecimals(2, (tempPfPercentage * 0.72 * 100)));
            }
            // Form 191 values are imported before SumAll so the residual uses them; ProcessControl
            // never repeats this import.
            GetValuesFromLinkedForms();
			SumAll();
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
                case 202000005:
                case 202000006:
                case 202000020:
                case 202000021:
                case 202000022:
                case 202000023:
                case 202000024:
                case 202000025:
                case 202000026:
                case 202000027:
                case 202000028:
                case 202000029:
                case 202000030:
                case 202000032:
                case 202000035:
					SumAll();
					break;
				case 202000070:
				case 202000071:
					// Each check-box pair is passed together with the clicked control to
					// ToggleCheckBoxStatusX, and these clicks do not trigger SumAll.
					ToggleCheckBoxStatusX(controlNo, 202000070, 202000071);
					break;
				case 202000080:
				case 202000081:
					ToggleCheckBoxStatusX(controlNo, 202000080, 202000081);
					break;
                case 202000105:
                case 202000917:
					SumAll();
					break;
			}
			return 0;
		}

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }

        #region Sida 3S

		public override void SumAll()
		{
            // Spara årgången
            Double dPrevRelGSDiff = this.GetField(202000040);
            Double dPrevRelGSDiffOper = this.GetField(202000041);
			
			// Fills 202000060 and 202000061 from linked forms 330, 525, 515 and 510; it runs again
			// after 202000025 and 202000033 are set, and neither filled field enters the residual
			// below.
			GetValuesFromAvskrivningBilagor();

			#region Ej avdragsgillt förbrukningsmaterial

			Int64 pageNo = this.GetFirstMultNoInForm(189);
			bool isLinkedK10 = false;
			double sumAktiverade = 0;
			double sumAvyttringarPrivatuttag = 0;

			// Only multiples of form 189 linked to form 202 count; activated amounts are 189000061
			// plus 189000091 per page, e.g. 400 + 100 on one page and 50 + 0 on another give 550
			// for 202000029.
			while (pageNo != 0)
			{
				if (FormModel.IsLinkedTo(189, pageNo, 202, 1))
				{
					isLinkedK10 = true;
					/*
					 * I K10 är det split om 81 och 111 samt om 61 och 91... i N3. Därför måste ett litet js till göras i N3. 
					 * Dock ligger detta inte på ett separat multipelställe i N3, Eventuellt borde det det i N3. Men for now järnhåret räcker.
					 */
					sumAvyttringarPrivatuttag += (GetField(189000081, pageNo) + GetField(189000111, pageNo));
					sumAktiverade += (GetField(189000061, pageNo) + GetField(189000091, pageNo));
				}
				pageNo = this.GetNextMultNoInForm(189, pageNo);
			}

			// A single linked form 189 multiple locks 202000029 to the computed total; otherwise
			// it is unlocked and a typed value is kept, and either way it is subtracted in the
			// residual.
			if (isLinkedK10)
			{
				this.SetReadOnlyOnControl(202000029, true, true);
				this.SetField(202000029, sumAktiverade);
			}
			else
			{
				this.SetReadOnlyOnControl(202000029, false);
			}

			#endregion

			#region Avsnitt 3
			String accountYearNow = WinSkattMain.Instance.AppData.RakenAr;
			String accountYearNowStrings = WinSkattMain.Instance.AppData.RakenAr;

			//Only changes the variable if the date is written on the correct format. Should be but just to be safe.
			if (accountYearNow.Length == 17)
			{
				accountYearNowStrings = accountYearNowStrings.Substring(0, 8);
				accountYearNowStrings = Date.GetYearFromFullDate(accountYearNowStrings);
			}


			// Skatterådets sammansättningsuträkning. Gammal uträkning
			if (accountYearNow.Length == 1 || accountYearNow.Length == 0)
				this.SetField(202000025, GetField(202000005) * (GetField(202000006) / 100));
			else if (accountYearNow.Length == 17 && FormatString.StringToLong(accountYearNowStrings) >= 2009)
			{
				// 202000025 follows RakenAr's length: 0 or 1 characters gives 202000005 *
				// 202000006 / 100; 17 characters with a year from 2009 also multiplies by
				// GetExactAccountYearLength; any other length gives 0.
				double dDaysInAccountYear = Date.GetExactAccountYearLength(accountYearNow, true);
				this.SetField(202000025, (dDaysInAccountYear) * GetField(202000005) * (GetField(202000006) / 100));
			}
			else
				this.SetField(202000025, 0);

			// For example 202000105 = 12345 gives 49.38 before CTMath.RoundDown.
			this.SetField(202000033, CTMath.RoundDown(0.004 * GetField(202000105)));


			GetValuesFromAvskrivningBilagor();

			// Residual
			Double dResidual = this.GetField(202000020) -			// bok.års vinst + s 20 - 9 - 10
							   this.GetField(202000021) -
							   this.GetField(202000022) +
							   this.GetField(202000023) -			// + s 20 -12 + 13
							   this.GetField(202000024) +
							   this.GetField(202000025) +
							   this.GetField(202000032) +
						 	   this.GetField(202000033) +			// PSAK 2012				
							   this.GetField(202000026) +			// bok. årets finansiell intäkt
							   this.GetField(202000027) -			// - realisationsvinst
							   this.GetField(202000028) -			// - bok. årets finansiell kostnad
							   this.GetField(202000029) +
							   this.GetField(202000030);

			// The net goes through CTMath.PosValue into 202000040 and CTMath.AbsNegValue into
			// 202000041; these two are compared against the saved values at the end.
			this.SetField(202000040, CTMath.PosValue(dResidual));
			this.SetField(202000041, CTMath.AbsNegValue(dResidual));
			#endregion

			//////////////////////////////////////////////////////////////////////////////
			//																			//
			//		7.5, Justerad anskaffningsutgift, fr.o.m. 2006					   	//
			//		7.5a I år deklarerad intäkt enligt kod 7.5c							//
			//		7.5b Kvarvarande negativ justerad anskaffningsutgift som			//
			//			ska deklareras senast år 2020								    //
			//																			//
			//////////////////////////////////////////////////////////////////////////////

            if (GetField(202000032) != 0 || GetField(202000035) != 0)
            {
                //7.5a I år deklarerad intäkt eneligt kod 7.5c
                SetField(202000911, "I år deklarerad intäkt enligt kod 7.5c");
                //I-ruta vid 7.5a
                SetField(202000912, GetField(202000032));
            }
            else
            {
                // Row 7.5a is cleared only when both 202000032 and 202000035 are zero; otherwise
                // 202000912 mirrors 202000032.
                SetField(202000911, "");
                SetField(202000912, 0);
            }

            // Row 7.5b and the editable 202000917 exist only with a non-zero 202000035; e.g.
            // 202000035 = 900, 202000032 = 100 and 202000917 = 300 give 500 before
            // CTMath.PosValue.
            if (GetField(202000035) != 0)
            {
                //7.5b Kvarvarande negativ justerad anskaffningsutgift som ska deklareras senast år 2020
                SetField(202000913, "Kvarvarande negativ justerad anskaffningsutgift");
                SetField(202000914, "som ska deklareras senast år 2020");
                //I-ruta vid 7.5b
                SetField(202000915, CTMath.PosValue(GetField(202000035) - (GetField(202000032) + GetField(202000917))));
                //Tidigare års deklarerade intäkt
                SetField(202000916, "Tidigare års deklarerade intäkt");
                SetReadOnlyOnControls(false, false, 202000917);
            }
            else
            {
                SetField(202000913, "");
                SetField(202000914, "");
                SetField(202000915, 0);
                SetField(202000916, "");
                SetReadOnlyOnControls(true, true, 202000917);
            }

            // Form 190 is re-summed only when the residual split changed, so recalculations that
            // change nothing do not cascade.
            if (dPrevRelGSDiff != GetField(202000040) || dPrevRelGSDiffOper != GetField(202000041))
            {
                SumLinkedForms(190, 202, false);
            }
        }

        /// <summary>
        /// Fields 330000173, 515000173 and 510000181 from linked multiples are added into one total
        /// for 202000060, and a link from any of those forms locks it; form 525 adds 525000327 plus
        /// 525005230 per linked multiple to 202000061 separately.
        /// </summary>
        public void GetValuesFromAvskrivningBilagor()
		{
			//Ej avdragsgillt värdeminskning enligt plan
			Double dSum = 0;
			Double dSumK4 = 0;

			bool isLinkedK4 = false;
			bool isLinkedK6 = false;
			bool isLinkedK9 = false;

			Int64 pageNo = this.GetFirstMultNoInForm(330);
			while (pageNo != 0)
			{
				if (FormModel.IsLinkedTo(330, pageNo, 202, 1))
				{
					isLinkedK9 = true;
					dSum += this.GetField(330000173, pageNo);
				}
				pageNo = this.GetNextMultNoInForm(330, pageNo);
			}

			pageNo = GetFirstMultNoInForm(525);
			while (pageNo != 0)
			{
				if (FormModel.IsLinkedTo(525, pageNo, 202, 1))
				{
					isLinkedK4 = true;
					dSumK4 += (GetField(525000327, pageNo) + GetField(525005230, pageNo));
				}
				pageNo = GetNextMultNoInForm(525, pageNo);
			}

			pageNo = this.GetFirstMultNoInForm(515);
			while (pageNo != 0)
			{
				if (FormModel.IsLinkedTo(515, pageNo, 202,1))
				{
					isLinkedK6= true;
					dSum += (this.GetField(515000173, pageNo));
				}
				pageNo = this.GetNextMultNoInForm(515, pageNo);
			}

			pageNo = this.GetFirstMultNoInForm(510);
			while (pageNo != 0)
			{
				if (FormModel.IsLinkedTo(510, pageNo, 202,1))
				{
					isLinkedK6 = true;
					dSum += (this.GetField(510000181, pageNo));
				}
				pageNo = this.GetNextMultNoInForm(510, pageNo);
			}

			if (isLinkedK6 || isLinkedK9)
			{
				this.SetReadOnlyOnControl(202000060, true, true);
				this.SetField(202000060, dSum);
			}
			else
			{
				// Without any such link the field is unlocked and its current value is left in
				// place.
				this.SetReadOnlyOnControl(202000060, false);
			}

			//Ej kapitalisa värdeförändring enligt plan
			if (isLinkedK4)
			{
				this.SetReadOnlyOnControl(202000061, true, true);
				this.SetField(202000061, dSumK4);
			}
            else
            {
                this.SetReadOnlyOnControl(202000061, false);
            }
        }
        
		/// <summary>
		/// Called only from PreProcessForm: with form 191 linked, 202000020 and 202000021 are
		/// locked and set to the sums of 191005080 and 191005081; otherwise they are unlocked for
		/// typing.
		/// </summary>
		private void GetValuesFromLinkedForms()
		{
            //Kort regel i jord, och andra tillgångar med begränsad nyttjandeperiod
            double dSum = 0;
            double dSum2 = 0;

            if (IsLinked(202, 191))
            {
                SetReadOnlyOnControls(true, true, 202000020, 202000021);
                dSum += SumFieldsOnAllConnectedMultiples(202, 191, 191005080);
                dSum2 += SumFieldsOnAllConnectedMultiples(202, 191, 191005081);
                SetField(202000020, dSum);
                SetField(202000021, dSum2);
            }
            else
            {
                SetReadOnlyOnControls(false, false, 202000020, 202000021);
            }
		}
		#endregion
	}
}
