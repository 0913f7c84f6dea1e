/*
 * Fills a worksheet form that spreads a remaining tax amount over twelve payment slots.
 * PreProcessForm copies identity and municipal data onto the form, picks a multiple number from a
 * field chosen by the debit type, and calls Set4314Values to pull figures from one of two
 * tax-calculation forms and run the tax engine. It then derives the amount to distribute into
 * field 840000171 and lays out the plan. ProcessControl reruns validation and layout when the
 * payment count, the payment amount, a slot or the preliminary tax changes. Set4314Values must run
 * before the amount is derived, because it writes fields 840000023, 840000024 and 840000170, which
 * that calculation reads.
 */
using System;
using CoreCommonTypes;
using CoreFormModel;
using CommonWinSkattFunctions;
using CoreInfo;
using CoreMain;
using CoreSharedResources.Dialogs;
using SkatteberakningMain;
using WinSkattInfo;
using WinSkattMainClass;

namespace Forms{
	/// <summary>
	/// Worksheet whose twelve payment slots are fields 840000030 to 840000041, with due-date labels
	/// in 840000070 to 840000081.
	/// </summary>
	public class P_DEBFYS_1:WinSkattFormWorksheet{
		public P_DEBFYS_1(Int64 pageNo, Int64 multNo) : base(pageNo, multNo){
		}

		#region Events

		/// <summary>
		/// Fills the form in a fixed order: identity fields, source figures from Set4314Values,
		/// date labels, the amount to distribute, and finally the plan.
		/// </summary>
		public override int PreProcessForm(){
			base.PreProcessForm();

			// Context menu on the preliminary tax field, served by
			// ProcessDynamicContextPopUpMenuItems and ProcessRightMouseButtonDown.
			base.InitializePopupMenu(840000024);

			base.SetField(840000001,WinSkattMain.Instance.BasInfo.PersonNo);
			base.SetField(840000002,WinSkattMain.Instance.BasInfo.Name);
			base.SetField(840000003,WinSkattMain.Instance.BasInfo.StreetAdress);
			// Zip code and city share one field, joined by a single space.
			base.SetField(840000004,WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City);

			base.SetField(840000006,((WinSkattAppData)WinSkattMain.Instance.AppData).Kommun);
			base.SetField(840000007,((WinSkattAppData)WinSkattMain.Instance.AppData).Forsamling);
			base.SetField(840000008,((WinSkattAppData)WinSkattMain.Instance.AppData).KommunSkatt);
			base.SetField(840000009,((WinSkattAppData)WinSkattMain.Instance.AppData).ForsamlingsSkatt);
			base.SetField(840000005,((WinSkattAppData)WinSkattMain.Instance.AppData).BegravningsSkatt);


			// Stays null when the debit type matches neither branch; then no source figures are
			// copied and Set4314Values is not called.
			String[] multNos = null;
			if (Skatteberakning.typeOfdebitering == Skatteberakning.DebiteringsForteckning.DebiteringThisYear){
				// The text is split on '-' and the second part is read as the multiple number, so
				// "x-3" selects multiple 3. Int64.Parse throws if that part is not numeric.
				multNos = base.GetXField(900010037,1).Split('-');
			}
			else if (Skatteberakning.typeOfdebitering == Skatteberakning.DebiteringsForteckning.DebiteringNextYear){
				multNos = base.GetXField(910010037,1).Split('-');
			}
			if (multNos!=null){
				long beraknaFysiskPersonMultNo = 1;
				// Text without a dash keeps the default multiple 1.
				if (multNos.Length>1){
					beraknaFysiskPersonMultNo = Int64.Parse(multNos[1]);
				}
				// Copies the year text from form 410 of the chosen multiple into 840000090, which
				// SetTextFields, Set4314Values and ProcessControl all branch on.
				base.SetField(840000090,base.GetXField(410000001,beraknaFysiskPersonMultNo));
				this.Set4314Values(beraknaFysiskPersonMultNo);
			}

			base.SetShowZero(true,840000028);

			this.SetTextFields(base.GetXField(840000090));

			// Amount to distribute = 840000023 − 840000024 − 840000170; for example 30000 − 20000
			// − 5000 = 5000. That is at least 2400, so 5000 goes into 840000171.
			double skattenAttFordela=base.GetField(840000023)-base.GetField(840000024)-base.GetField(840000170);
			// Below the 2400 threshold the amount becomes 0 and the slots are cleared.
			// SetBetalningsPlan then fills only the user's installments, with no even baseline.
			if (CTMath.PosValue(skattenAttFordela)<2400){
				skattenAttFordela = 0;
				base.SetField(840000060,"Underlaget att fördela understiger 2000 kr, ingen fördelning kommer att ske");
				this.EmptyBetalningsPlan();
			}
			else{
				base.SetField(840000060,"");
			}
			base.SetField(840000171,CTMath.PosValue(skattenAttFordela));
			this.SetBetalningsPlan();

			return 0;
		}


		public override int PostProcessForm(){
			base.PostProcessForm();

			return 0;
		}

		/// <summary>
		/// The base handler runs first; each case then revalidates its input and rebuilds the plan.
		/// </summary>
		public override int ProcessControl(Int64 controlNo){
			base.ProcessControl(controlNo);
			switch (controlNo){
				// Clamps the payment count to 0..12. The break after a clamp skips storing the
				// count and rebuilding the plan on that call; entering 15 shows 12, but the slots
				// are not redrawn.
				case 840000027:  // Antal uppbörder
					if (base.GetField(controlNo)<0){
						QuickMessage.Show("Antal uppbörder kan ej vara negativt.");
						base.SetField(controlNo,0);
						break;
					}
					else if (base.GetField(controlNo)>12){
						QuickMessage.Show("Antal uppbörder kan ej vara fler än 12.");
						base.SetField(controlNo,12);
						break;
					}
					// Keeps the count in a backing field for the year in 840000090: 840000702 for
					// the earlier year, 840000700 otherwise. Set4314Values reads these back into
					// 840000027 on the next preprocess.
					if (base.GetXField(840000090)=="2017"){
						base.SetField(840000702,base.GetField(controlNo));
					}
					else{
						base.SetField(840000700,base.GetField(controlNo));
					}
					this.SetBetalningsPlan();
					break;
				case 840000028:  // Uppbördsbelopp
					// A negative amount is reset to 0. Unlike the count case there is no break, so
					// the zero is still stored and the plan is rebuilt. The wording of the message
					// depends on whether more than one payment is planned.
					if (base.GetField(controlNo)<0){							
						if (base.GetField(840000027)>1){
							QuickMessage.Show("Uppbördesbeloppen kan ej vara negativa.");
						}
						else{
							QuickMessage.Show("Uppbördesbeloppet kan ej vara negativt.");
						}
						base.SetField(controlNo,0);

					}
					if (base.GetXField(840000090)=="2017"){
						base.SetField(840000703,base.GetField(controlNo));
					}
					else{
						base.SetField(840000701,base.GetField(controlNo));
					}
					this.SetBetalningsPlan();
					break;
				// Editing any slot triggers a rebuild, which overwrites the slots from the count,
				// the amount and 840000171.
				case 840000030:
				case 840000031:
				case 840000032:
				case 840000033:
				case 840000034:
				case 840000035:
				case 840000036:
				case 840000037:
				case 840000038:
				case 840000039:
				case 840000040:
				case 840000041:
					this.SetBetalningsPlan();
					break;
				// Repeats the distribution calculation from PreProcessForm after the user edits
				// the preliminary tax, so the threshold and plan follow the new value.
				case 840000024:
					double skattenAttFordela=base.GetField(840000023)-base.GetField(840000024)-base.GetField(840000170);
					if (CTMath.PosValue(skattenAttFordela)<2400){
						skattenAttFordela = 0;
						base.SetField(840000060,"Underlaget att fördela understiger 2000 kr, ingen fördelning kommer att ske");
						this.EmptyBetalningsPlan();
					}
					else{
						base.SetField(840000060,"");
					}
					base.SetField(840000171,CTMath.PosValue(skattenAttFordela));
					this.SetBetalningsPlan();
					break;
			}

			return 0;
		}

		/// <summary>
		/// Right-clicking the preliminary tax field zeroes it and clears its user-changed flag.
		/// Rerunning PreProcessForm then lets Set4314Values write the automatic value again,
		/// because it only writes when that flag is false.
		/// </summary>
		public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice){
			base.ProcessButtonClicked(controlNo);

			if (controlNo==840000024){  // Preliminär skatt inkl jobbskatteavdrag
				base.SetField(controlNo,0);
				base.SetUserChangedField(controlNo, false);

				this.PreProcessForm();
			}

			return 0;
		}

		/// <summary>
		/// Returns one menu entry for field 840000024, with text chosen by its user-changed flag,
		/// and null for every other control.
		/// </summary>
		public override String[] ProcessDynamicContextPopUpMenuItems(Int64 controlNo){
			String[] menuTexts = null;

			if (controlNo==840000024){
				if (base.IsUserChangedField(controlNo)==true){
					menuTexts = new String[]{"Koppla på automatiken igen"};
				}
				else{
					menuTexts = new String[]{"Automatiken är påslagen..."};
				}

			}
			return menuTexts;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Builds the twelve slots. It first splits 840000171 evenly, then overwrites the first N
		/// slots with the user's amount and spreads the rest over the remaining slots. Example:
		/// 12000 to distribute, 3 payments of 1500 gives 1000 per slot at first, then 1500, 1500,
		/// 1500, and 7500 / 9 = 833.33 in each of the other nine.
		/// </summary>
		private void SetBetalningsPlan(){
			Int64 nrOfPayments = (Int64)base.GetField(840000027);
			double betalningsPlan = 0;
			double slutsummaBetalningsPlan = 0;

			for (Int64 i = 0; i<12; i++){
				// All twelve slots become read-only each time, so their values come only from this
				// method.
				base.SetReadOnlyOnControl(840000030 + i,true,true);
			}
			// The even baseline is written only when there is a positive amount; otherwise slots
			// beyond N keep their earlier values.
			if (base.GetField(840000171)>0){
				betalningsPlan = base.GetField(840000171)/12;
				for (Int64 i = 0; i<12; i++){
					base.SetField(840000030 + i,betalningsPlan);
				}
			}
			// With a count of zero only the baseline applies and no totals are compared.
			if (nrOfPayments>0){
				Int64 actPayment;
				for (actPayment = 0;actPayment< nrOfPayments; actPayment ++){
					slutsummaBetalningsPlan += base.GetField(840000028);
					base.SetField(840000030 + actPayment,base.GetField(840000028));
				}
				// The remainder is spread only when fewer than 12 payments are fixed and there is
				// a positive amount to distribute.
				if ((base.GetField(840000171)>0) && (nrOfPayments<12)){
					betalningsPlan = base.GetField(840000171) - slutsummaBetalningsPlan;
					// Example: 12000 with 3 × 5000 leaves −3000. The user's slots stay, the other
					// nine are zeroed, and a warning is shown.
					if (betalningsPlan<0){
						QuickMessage.Show("Summa enligt betalningsplanen överstiger den slutliga skatten.",QuickMessage.Image.Warning);
						for (actPayment = nrOfPayments;actPayment< 12; actPayment ++){
							base.SetField(840000030 + actPayment,0);
						}
						return;
					}
					betalningsPlan = betalningsPlan/(12-nrOfPayments);
					for (actPayment = nrOfPayments;actPayment< 12; actPayment ++){
						base.SetField(840000030 + actPayment,betalningsPlan);
					}
					return;
				}
				else if (slutsummaBetalningsPlan>base.GetField(840000171)){
					QuickMessage.Show("Summa enligt betalningsplanen överstiger den slutliga skatten.",QuickMessage.Image.Warning);
					return;
				}
				else if (slutsummaBetalningsPlan<base.GetField(840000171)){
					QuickMessage.Show("Den slutliga skatten överstiger summa enligt betalningsplanen.",QuickMessage.Image.Warning);
				}
			}
		}
		private void EmptyBetalningsPlan(){
			for (Int64 i = 0; i<12; i++){
				base.SetField(840000030 + i,0);
			}
		}

		/// <summary>
		/// Fills the twelve due-date labels for the year text. An empty year uses the earlier-year
		/// set, and any year other than the two handled leaves the labels unchanged.
		/// </summary>
		private void SetTextFields(String year){
			if ((year=="2017") || (year.Length==0)){
				base.SetField(840000070,"13 feb 2017");  //769
				base.SetField(840000071,"13 mar 2017");  //770
				base.SetField(840000072,"12 apr 2017");  //771
				base.SetField(840000073,"12 maj 2017");  //772
				base.SetField(840000074,"12 jun 2017");  //773
				base.SetField(840000075,"12 jul 2017");  //774
				base.SetField(840000076,"17 aug 2017");  //775
				base.SetField(840000077,"12 sep 2017");  //776
				base.SetField(840000078,"12 okt 2017");  //777
				base.SetField(840000079,"13 nov 2017");  //778
				base.SetField(840000080,"12 dec 2017");  //779
				base.SetField(840000081,"17 jan 2018");  //780
			}
			else if (year=="2018"){
				base.SetField(840000070,"12 feb " + year);  //769
				base.SetField(840000071,"12 mar " + year);  //770
				base.SetField(840000072,"12 apr " + year);  //771
				base.SetField(840000073,"14 maj " + year);  //772
				base.SetField(840000074,"12 jun " + year);  //773
				base.SetField(840000075,"12 jul " + year);  //774
				base.SetField(840000076,"17 aug " + year);  //775
				base.SetField(840000077,"12 sep " + year);  //776
				base.SetField(840000078,"12 okt " + year);  //777
				base.SetField(840000079,"12 nov " + year);  //778
				base.SetField(840000080,"12 dec " + year);  //779
				// The last label falls in the following year, computed by converting the year text
				// to a number, adding 1 and converting back.
				base.SetField(840000081,"17 jan " + FormatString.LongToString(FormatString.StringToLong(year) + 1));  //780
			}
		}
		/// <summary>
		/// Chooses the source by the year in 840000090: form 910 for the later year, form 900 for
		/// the earlier one. It runs the matching tax engine on the person's data and copies the
		/// summary figures. It then sets 840000025, 840000170, and, unless the user overrode it,
		/// 840000024.
		/// </summary>
		private void Set4314Values(Int64 multNo){
			double tillagganAPreliminarSkatt = 0;

			//set to singel
			bool inkomstAr2300 = true;  //if their income is more than 34% of the inkomst brytpunkt (which is 2300 kr + basbelopp)
			bool dodsbo = false;
			bool dodsbo1991EllerTidigare =false;
			if (FormExist(910,1) && base.GetXField(840000090) == "2018"){
				Fysiker_Indata_New fysPersonData = new Fysiker_Indata_New();
				Fysiker_Utdata_New fysPersonDataOut = new Fysiker_Utdata_New();
				Fysiker_New fysPerson = new Fysiker_New(fysPersonData, fysPersonDataOut);
				if ((fysPersonData!=null) && (fysPersonDataOut!=null) && (fysPerson!=null)){
					// Death year relative to the reference year: above reference − 4 and below
					// reference sets dodsbo, while reference − 4 or earlier sets the other flag.
					// With reference Y, Y − 2 gives dodsbo, and a death year of Y or later sets
					// neither flag here.
					double year = Double.Parse("2017");
					if (WinSkattMain.Instance.BasInfo.DodsAr != 0){
						if (WinSkattMain.Instance.BasInfo.DodsAr >year - 4
							&& WinSkattMain.Instance.BasInfo.DodsAr < year){
							dodsbo = true;
						}
						else if (WinSkattMain.Instance.BasInfo.DodsAr <= year - 4
							&& WinSkattMain.Instance.BasInfo.DodsAr < year){
							dodsbo1991EllerTidigare =true;
						}
					}
					fysPersonData.namn = WinSkattMain.Instance.BasInfo.Name;
					fysPersonData.pNr = WinSkattMain.Instance.BasInfo.PersonNo;
					fysPersonData.streetAdress = WinSkattMain.Instance.BasInfo.StreetAdress;
					fysPersonData.postAdress = WinSkattMain.Instance.BasInfo.ZipCode;
					fysPersonData.lkfKod = ((WinSkattAppData)WinSkattMain.Instance.AppData).LkfKod;
					fysPersonData.medlemISvenskaKyrkan = ((WinSkattAppData)WinSkattMain.Instance.AppData).MedlemISvenskaKyrkan;
					fysPersonData.kommunalSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).KommunSkatt;
					fysPersonData.forsamlingsSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).ForsamlingsSkatt;
					fysPersonData.begravningsSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).BegravningsSkatt;
					fysPersonData.singel = inkomstAr2300;
					fysPersonData.dodsbo = dodsbo;
					fysPersonData.dodsbo1991EllerTidigare =dodsbo1991EllerTidigare;

					fysPersonData.kommun = ((WinSkattAppData)WinSkattMain.Instance.AppData).Kommun;
					fysPersonData.forsamling = ((WinSkattAppData)WinSkattMain.Instance.AppData).Forsamling;

					// Income inputs are filled only when form 410 exists for the multiple;
					// otherwise the engine runs on the input object as constructed.
					if (FormExist(410,multNo)){
						fysPersonData.preliminarASkatt = base.GetField(410000042,multNo) + base.GetField(410000106,multNo);
						fysPersonData.preliminarKSkatt = base.GetField(410005070,multNo) * 0.3;
						// Sums eight income fields and subtracts deductions. Fields 410005050 and
						// 410005053 count only the part above 11000 and 5000; for example, 15000
						// in 410005050 deducts 4000.
						fysPersonData.inkomstTjanst = base.GetField(410000101,multNo) + base.GetField(410000102,multNo) + base.GetField(410000103,multNo) + base.GetField(410000104,multNo) + base.GetField(410000105,multNo)
							+ base.GetField(410000115,multNo) + base.GetField(410000118,multNo) + base.GetField(410000119,multNo) - (CTMath.PosValue(base.GetField(410005050,multNo) - 11000) +
							base.GetField(410005051,multNo) + base.GetField(410005052,multNo) + CTMath.PosValue(base.GetField(410005053,multNo) - 5000) + base.GetField(410005060,multNo));
						/*I need to add the amounts that can be lowered with jobbskatteavdrag*/
						fysPersonData.underlagJobbSkatteavdrag = CTMath.PosValue(base.GetField(410000101,multNo) + base.GetField(410000112,multNo) - CTMath.MaxValue(0,base.GetField(410005050,multNo) - 11000) - 
							base.GetField(410005051,multNo) - base.GetField(410005052,multNo) - CTMath.MaxValue(0,base.GetField(410005053,multNo) - 5000) - base.GetField(410005060,multNo)) ;
					}

					// Runs the engine after every input is set; its result is then read from the
					// output object.
					fysPerson.Compute();

					// Engine tax plus 0.3 × 410005070, which is subtracted from 910005018 below.
					tillagganAPreliminarSkatt = fysPersonDataOut.slutligSkatt + fysPersonData.preliminarKSkatt;
				}

				base.SetField(840000010,base.GetField(910000017,1));
				base.SetField(840000011,base.GetField(910000018,1));
				base.SetField(840000012,base.GetField(910000019,1));
				base.SetField(840000013,base.GetField(910000020,1));
				base.SetField(840000015,base.GetField(910005003,1));
				base.SetField(840000016,base.GetField(910000022,1));
				base.SetField(840000020,base.GetField(910000061,1) - base.GetField(910000074,1));
				base.SetField(840000021,base.GetField(910005012,1));
				base.SetField(840000022,base.GetField(910000025,1) + base.GetField(910000026,1));
				// Below 2400, 840000025 is zeroed and the no-distribution message is shown.
				if ((base.GetField(910005018,1) - tillagganAPreliminarSkatt)<2400){
					base.SetField(840000025,0);
					base.SetField(840000060,"Underlaget att fördela understiger 2000 kr, ingen fördelning kommer att ske");
				}
				else{
					double skattenUtanJobbAvdr = base.GetField(910005018,1);
					double forskottOchUtskott = base.GetField(910000017,1);
					// If 910000017 is non-zero, the engine-based amount is subtracted. Otherwise
					// only 0.3 × 410005070 is subtracted, provided form 410 exists. If neither
					// applies, 840000025 keeps its previous value.
					if (base.GetField(910000017,1)!=0){
						base.SetField(840000025,(base.GetField(910005018,1) - tillagganAPreliminarSkatt));
					}
					else if (FormExist(410,multNo)){
						base.SetField(840000025,(base.GetField(910005018,1) - (base.GetField(410005070,multNo) * 0.3)));
					}

					base.SetField(840000060,"");
				}
				base.SetField(840000023,base.GetField(910005018,1));
				// Restores the payment count and amount from the later-year backing fields, which
				// ProcessControl writes.
				base.SetField(840000027,base.GetField(840000700));
				base.SetField(840000028,base.GetField(840000701));
			}
			else if (FormExist(900,1) && base.GetXField(840000090) == "2017"){
				Fysiker_Indata fysPersonData = new Fysiker_Indata();
				Fysiker_Utdata fysPersonDataOut = new Fysiker_Utdata();
				Fysiker fysPerson = new Fysiker(fysPersonData, fysPersonDataOut);
				if ((fysPersonData!=null) && (fysPersonDataOut!=null) && (fysPerson!=null)){
					double year = Double.Parse("2017");
					if (WinSkattMain.Instance.BasInfo.DodsAr != 0){
						// Unlike the later-year branch there is no upper bound, so a death year at
						// or after the reference year also sets dodsbo.
						if (WinSkattMain.Instance.BasInfo.DodsAr >year - 4){
							dodsbo = true;
						}
						else if (WinSkattMain.Instance.BasInfo.DodsAr <= year - 4){
							dodsbo1991EllerTidigare =true;
						}
					}
					fysPersonData.namn = WinSkattMain.Instance.BasInfo.Name;
					fysPersonData.pNr = WinSkattMain.Instance.BasInfo.PersonNo;
					fysPersonData.streetAdress = WinSkattMain.Instance.BasInfo.StreetAdress;
					fysPersonData.postAdress = WinSkattMain.Instance.BasInfo.ZipCode;
					fysPersonData.lkfKod = ((WinSkattAppData)WinSkattMain.Instance.AppData).LkfKod;
					fysPersonData.medlemISvenskaKyrkan = ((WinSkattAppData)WinSkattMain.Instance.AppData).MedlemISvenskaKyrkan;
					fysPersonData.kommunalSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).KommunSkatt;
					fysPersonData.forsamlingsSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).ForsamlingsSkatt;
					fysPersonData.begravningsSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).BegravningsSkatt;
					fysPersonData.singel = inkomstAr2300;
					fysPersonData.dodsbo = dodsbo;
					fysPersonData.dodsbo1991EllerTidigare =dodsbo1991EllerTidigare;

					fysPersonData.kommun = ((WinSkattAppData)WinSkattMain.Instance.AppData).Kommun;
					fysPersonData.forsamling = ((WinSkattAppData)WinSkattMain.Instance.AppData).Forsamling;

					if (FormExist(410,multNo)){
						fysPersonData.preliminarASkatt = base.GetField(410000042,multNo) + base.GetField(410000106,multNo);
						fysPersonData.preliminarKSkatt = base.GetField(410005070,multNo) * 0.3;
						fysPersonData.inkomstTjanst = base.GetField(410000101,multNo) + base.GetField(410000102,multNo) + base.GetField(410000103,multNo) + base.GetField(410000104,multNo) + base.GetField(410000105,multNo)
							+ base.GetField(410000115,multNo) + base.GetField(410000118,multNo) + base.GetField(410000119,multNo) - (CTMath.PosValue(base.GetField(410005050,multNo) - 11000) +
							base.GetField(410005051,multNo) + base.GetField(410005052,multNo) + CTMath.PosValue(base.GetField(410005053,multNo) - 5000) + base.GetField(410005060,multNo));
						/*I need to add the amounts that can be lowered with jobbskatteavdrag*/
						fysPersonData.underlagJobbSkatteavdrag = CTMath.PosValue(base.GetField(410000101,multNo) + base.GetField(410000112,multNo) - CTMath.MaxValue(0,base.GetField(410005050,multNo) - 11000) - 
							base.GetField(410005051,multNo) - base.GetField(410005052,multNo) - CTMath.MaxValue(0,base.GetField(410005053,multNo) - 5000) - base.GetField(410005060,multNo)) ;
					}

					fysPerson.Compute();

					tillagganAPreliminarSkatt = fysPersonDataOut.slutligSkatt + fysPersonData.preliminarKSkatt;
				}

				base.SetField(840000010,base.GetField(900000017,1));
				base.SetField(840000011,base.GetField(900000018,1));
				base.SetField(840000012,base.GetField(900000019,1));
				base.SetField(840000013,base.GetField(900000020,1));
				base.SetField(840000015,base.GetField(900005003,1));
				base.SetField(840000016,base.GetField(900000022,1));
				base.SetField(840000020,base.GetField(900000061,1) - base.GetField(900000074,1));
				base.SetField(840000021,base.GetField(900005012,1));
				base.SetField(840000022,base.GetField(900000025,1) + base.GetField(900000026,1));
				if ((base.GetField(900005018,1) - tillagganAPreliminarSkatt)<2400){
					base.SetField(840000025,0);
					base.SetField(840000060,"Underlaget att fördela understiger 2000 kr, ingen fördelning kommer att ske");
				}
				else{
					double skattenUtanJobbAvdr = base.GetField(900005018,1);
					double forskottOchUtskott = base.GetField(900000017,1);
					if (base.GetField(900000017,1)!=0){
						base.SetField(840000025,(base.GetField(900005018,1) - tillagganAPreliminarSkatt));
					}
					else if (FormExist(410,multNo)){
						base.SetField(840000025,(base.GetField(900005018,1) - (base.GetField(410005070,multNo) * 0.3)));
					}

					base.SetField(840000060,"");
				}
				base.SetField(840000023,base.GetField(900005018,1));
				// Restores the count and amount from the earlier-year backing fields 840000702 and
				// 840000703.
				base.SetField(840000027,base.GetField(840000702));
				base.SetField(840000028,base.GetField(840000703));
			}
			else{
				// With no matching tax form, only this message is shown; the steps below still run
				// on the fields' current values.
				QuickMessage.Show("Ingen skatteberäkning för fysiska personer är skapad, överföring är ej möjligt.");
			}

			if (FormExist(410,multNo)){
				base.SetField(840000170,base.GetField(410000042,multNo));
			}

			// The automatic preliminary tax is the larger of 840000023 − 840000025 and 410000106 +
			// 0.3 × 410005070. For example, 20000 − 5000 = 15000 against 3000 + 0.3 × 10000 = 6000
			// stores 15000.
			double beraknadSkatt = base.GetField(840000023)-base.GetField(840000025);
			double minimJobbskatteavdrag = 0;
			if (FormExist(410,multNo)){
				minimJobbskatteavdrag = base.GetField(410000106,multNo) + (0.3 * base.GetField(410005070,multNo));
			}
			// A user-entered value is left untouched; the right-click menu clears this flag so the
			// automatic value returns.
			if (base.IsUserChangedField(840000024)==false){
				if (beraknadSkatt<minimJobbskatteavdrag){
					base.SetField(840000024,minimJobbskatteavdrag);
				}
				else{
					base.SetField(840000024,beraknadSkatt);
				}
			}
		}

		#endregion
	}
}
