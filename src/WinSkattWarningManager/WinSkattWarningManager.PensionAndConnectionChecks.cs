/*
 * Runs a set of declaration checks that read field values through WinSkattMain.Instance.AnyForm
 * and add a FormMessage to the caller's list whenever a rule fails. Most checks walk every
 * instance of a form by multiplicity number, and a multiplicity number of 0 ends each walk.
 * Pension premium deductions on forms 187 and 196 are compared with 35% of their summed income and
 * with a fixed 448000 cap, and their combined total is compared with the allowed amount on form
 * 650. The link checks cover three cases: form 546 instances not linked to any form 545 instance,
 * forms 265 and 266 both linked to form 102, and unlinked instances from a fixed list of form ids.
 * All state is local, and the methods share only the messageList they append to.
 */
using System.Collections.Generic;

using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using CoreWarningManager;

using WinSkattMainClass;

namespace WinSkattWarningManager {
	
	public partial class WinSkattWarningManager : WarningManager
	{
		/// <summary>
		/// Premiums and income are summed separately for forms 187 and 196, and each form can raise
		/// its own warning. Because all sums start at 0, a form with no instances never triggers
		/// the 35% or cap warning.
		/// </summary>
		private static void CheckPensionsPremier(ref List<FormMessage> messageList)
		{
			double pensionsPremierN = 0;
			double grndInkN = 0;
			double pensionsPremierNE = 0;
			double grndInkNE = 0;
			double avdragBpn = 0;
			double totPensAvdrag = 0;

            // GetFirstMultNoInForm returns 0 when the form has no instance, so this loop runs once
            // per existing instance of form 187 and not at all when there are none.
            long multNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(187);
            while (multNo != 0)
			{
				pensionsPremierN		+= WinSkattMain.Instance.AnyForm.GetField(187005062, multNo);
				// The income base adds the premium field 187005062 itself to fields 187005066 and
				// 187005063, so premiums are compared with the income before they are deducted.
				grndInkN		+= WinSkattMain.Instance.AnyForm.GetField(187005066, multNo) + WinSkattMain.Instance.AnyForm.GetField(187005062, multNo) + WinSkattMain.Instance.AnyForm.GetField(187005063, multNo);
                multNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(187, multNo);
            }
			
			// Both comparisons are strict, so a premium exactly at 35% of the base or exactly
			// 448000 passes. The warning points at the first instance of form 187 even when the
			// excess comes from summing several instances.
			if (pensionsPremierN > (CTMath.PosValue(grndInkN) * 0.35) || pensionsPremierN > 448000)
			{
				string warningType		= "Varning";
				string warningText		= "Du har gjort ett större avdrag än 35% av näringsinkomsten eller över 10 prisbasbelopp";
				string warningInfo		= "Kontrollera att ditt avdrag för pensionsförsäkring är korrekt.\n" + 
		 									"Avdraget överstiger 35% av din näringsinkomst eller över 10 prisbasbelopp för i år";
				messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(187, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(187)), 187005062));
			}

            // Form 196 keeps its own totals, separate from those of form 187, so each form is
            // tested on its own figures.
            multNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(196);
            while (multNo != 0)
			{
				pensionsPremierNE	+= WinSkattMain.Instance.AnyForm.GetField(196000026, multNo);
                // As for form 187, the premium field 196000026 is added back into the income base,
                // here together with three further fields.
                grndInkNE		+= WinSkattMain.Instance.AnyForm.GetField(196000045, multNo) + WinSkattMain.Instance.AnyForm.GetField(196000026, multNo) + WinSkattMain.Instance.AnyForm.GetField(196000027, multNo) + WinSkattMain.Instance.AnyForm.GetField(196000048, multNo);
                multNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(196, multNo);
            }
			
			if (pensionsPremierNE > (CTMath.PosValue(grndInkNE) * 0.35) || pensionsPremierNE > 448000)
			{
				string warningType		= "Varning";
				string warningText		= "Du har gjort ett större avdrag än 35% av näringsinkomsten eller över 10 prisbasbelopp";
				string warningInfo		= "Kontrollera att ditt avdrag för pensionsförsäkring är korrekt.\n" + 
		 									"Avdraget överstiger 35% av din näringsinkomst eller över 10 prisbasbelopp för i år";
				messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(196, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(196)), 196000026));
			}

            // Only instance 1 of form 650 is consulted; other instances are ignored.
            if (WinSkattMain.Instance.AnyForm.FormExist(650, 1))
			{
				// Hämta tillåtet avdrag enligt BPN
				avdragBpn = WinSkattMain.Instance.AnyForm.GetField(650000139, 1);
				// Premiums from both forms are combined before the comparison. For example, 30000
				// from form 187 plus 25000 from form 196 gives 55000, which exceeds an allowed
				// 50000 and raises the error quoting both amounts.
				totPensAvdrag = pensionsPremierN + pensionsPremierNE;
                // When the allowed-amount field is empty, the check is skipped, so a blank field
                // is not treated as a limit of 0.
                if (WinSkattMain.Instance.AnyForm.EmptyField(650000139, 1) == false && totPensAvdrag > avdragBpn)
				{
					string warningType		= "Fel";
					string warningText		= "Avdragsbeloppen för pensionspremier på N-blanketterna överstiger avdragsbeloppet i BPN blanketten";
					string warningInfo		= "Du har använt dig av beräkningsbilaga BPN för att beräkna fram pensionspremieavdraget.\n" + 
		 									"Du har enligt bilaga BPN kommit fram till att du kan dra av " + FormatString.DoubleToString(avdragBpn) + " kr men du har dragit av " + FormatString.DoubleToString(totPensAvdrag) + " kr.";
					messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(650, 1), 650000139));
				}
			}
		}
		
		/// <summary>
		/// Runs three independent link checks one after another, each adding its own messages to
		/// the same list.
		/// </summary>
		private static void CheckConnections(ref List<FormMessage> messageList)
		{
			string warningType;
			string warningText;
			string warningInfo;
            long form_id;
            long mult_no;

			bool IsLinked = false;

			// mult1 walks all form 545 instances for each form 546 instance. It is reset after
			// every outer pass because the inner loop always runs it down to 0.
			mult_no = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(546);
            long mult1 = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(545);
            while (mult_no != 0)
			{
				// The inner walk does not stop at the first link it finds; it continues to the
				// last form 545 instance.
				if (mult1 != 0 && WinSkattMain.Instance.AnyForm.FormExist(545, mult1))
				{
					while (mult1 != 0)
					{
                        if (WinSkattMain.Instance.AnyForm.FormModel.IsLinkedTo(546, mult_no, 545, mult1))
						{
							IsLinked = true;
						}
                        mult1 = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(545, mult1);
					}
				}
				// A form 546 instance is tested only when it is linked to no form 545 instance. It
				// then warns only when field 546000265 minus 546000266 is negative; for example,
				// 1000 minus 1500 gives -500 and warns.
				if (IsLinked == false)
				{
					if (WinSkattMain.Instance.AnyForm.GetField(546000265, mult_no) - WinSkattMain.Instance.AnyForm.GetField(546000266, mult_no) < 0)
					{
						warningType		= "Varning";
						warningText		= "Kontrollera hur BAR kopplats, kan vara felaktigt då fållan ska tillämpas.";
						warningInfo		= "Då räntebärande papper har sålts som ska ingå i fållan, måste BAR kopplas till BAA för att deklarationen ska bli rätt";
						messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(546, mult_no), 546000014));
					}
				}
				// The flag is cleared for each instance so that a link found for one form 546
				// instance does not exempt the next one.
				IsLinked = false;

                mult_no = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(546, mult_no);
                mult1 = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(545);
			}

			// Kolla om både RU och FR är kopplade
			bool isRUFormConnected = false;
			bool isFRFormConnected = false;

            mult_no = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(265);
            // When instance 1 of form 102 is missing, deklForm is null and both loops below are
            // skipped, so the combined warning cannot fire.
            CoreFormModel.Form deklForm = WinSkattMain.Instance.FormModel.GetForm(102, 1);
            // The loop stops at the first form 265 instance linked to form 102 instance 1, because
            // one link is enough to set the flag.
            while (mult_no != 0 && isRUFormConnected == false && deklForm != null)
			{
                if (WinSkattMain.Instance.AnyForm.FormModel.IsLinkedTo(265, mult_no, 102, 1))
				{
					isRUFormConnected = true;
				}
                mult_no = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(265, mult_no);
			}	
			
            mult_no = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(266);
            while (mult_no != 0 && isFRFormConnected == false && deklForm != null)
			{
                if (WinSkattMain.Instance.AnyForm.FormModel.IsLinkedTo(266, mult_no, 102, 1))
				{
					isFRFormConnected = true;
				}
                mult_no = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(266, mult_no);
			}	
			
			// The warning needs at least one linked instance from each of forms 265 and 266, and
			// it is attached to form 102 instance 1.
			if (isRUFormConnected && isFRFormConnected)
			{
				warningType		= "Varning";
				warningText		= "Om du har både bilaga RU samt FR kopplade är det endast värden från bilaga RU som överförs till Ink 1.";
				warningInfo		= "Om du har både bilaga RU samt FR kopplade är det endast värden från bilaga RU som överförs till Ink 1.\n" +
					"Om du vill ha värden från FR-bilagan överförda måste du frikoppla RU-bilagan." ;
				messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(102, 1), 102000));
			}


			#region check if forms are linked or not
			// Every instance of each form id in this list must have some link; the order of the
			// list only sets the order of the messages.
			List<long> formsIdList = new List<long>();

			formsIdList.Add(136);
			formsIdList.Add(137);
			formsIdList.Add(183);
			formsIdList.Add(216);
			formsIdList.Add(115);
			formsIdList.Add(245);
			formsIdList.Add(545);
			formsIdList.Add(547);
			formsIdList.Add(548);
			formsIdList.Add(546);
			formsIdList.Add(604);
			formsIdList.Add(197);
			formsIdList.Add(241);
			formsIdList.Add(250);
			formsIdList.Add(242);
			formsIdList.Add(186);
			formsIdList.Add(222);
			formsIdList.Add(189);
			formsIdList.Add(223);
			formsIdList.Add(565);
			formsIdList.Add(575);
			formsIdList.Add(570);
			formsIdList.Add(560);
			formsIdList.Add(191);
			formsIdList.Add(202);
			formsIdList.Add(204);
			formsIdList.Add(203);
			formsIdList.Add(194);
			formsIdList.Add(212);
			formsIdList.Add(215);
			formsIdList.Add(213);
			formsIdList.Add(613);
			formsIdList.Add(265);
			formsIdList.Add(198);
			formsIdList.Add(199);
			formsIdList.Add(225);
			formsIdList.Add(187);
			formsIdList.Add(249);

			for (int index = 0; index < formsIdList.Count; index++)
            {
                form_id = formsIdList[index];
				// Existence is tested on the first instance, so form ids with no instances are
				// skipped entirely.
				if (WinSkattMain.Instance.AnyForm.FormExist(form_id, WinSkattMain.Instance.FormModel.GetFirstMultNo(form_id)))				
				{
                    mult_no = WinSkattMain.Instance.FormModel.GetFirstMultNo(form_id);
                    while (mult_no != 0)
					{
                        CoreFormModel.Form tmpForm = WinSkattMain.Instance.FormModel.GetForm(form_id, mult_no);
						// HasLink accepts a link to any form; the target of the link is not
						// checked here.
						if (tmpForm.HasLink() == false)
						{
							// The display name is the worksheet name with "P_" removed, and the
							// message text also drops "P4". Instances other than 1 get " - " and
							// their number appended; for example, instance 3 reads as name - 3.
							string formName = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(form_id).Replace("P_", "");
							warningType = "Varning";
							warningText = formName.Replace("P4", "") + " är okopplad";

							if (mult_no != 1)
							{
								warningText = formName.Replace("P4", "") + " - " + mult_no + " är okopplad";
							}
							
							warningInfo = "";

							// A field id of 0 attaches the message to the form as a whole rather
							// than to a particular field.
							messageList.Add(new FormMessage(warningType, warningText, warningInfo, tmpForm, 0));
						}
						
						mult_no = WinSkattMain.Instance.FormModel.GetNextMultNo(form_id, mult_no);
					}
				}
			}
			#endregion
		}
		
		/// <summary>
		/// Checks the identity number in field 4 of every instance of forms 197 and 241, raising an
		/// error on each instance that fails.
		/// </summary>
		private static void CheckFormN3B(ref List<FormMessage> messageList)
		{
            long form_id;
            long mult_no;
            string personNumber;
            string warningType;
			string warningText;
			string warningInfo;
			
			// Handelsbolagsorgnr
			form_id		= 197;
			mult_no		= WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(form_id);
			
			while (mult_no != 0)
			{	
				personNumber	= WinSkattMain.Instance.AnyForm.GetXField(197000004, mult_no);
				
				// An empty string is rejected without calling ValidatePersonNumber; any other
				// value must pass that validation.
				if (personNumber.Length == 0 || WinSkattMain.Instance.AnyForm.ValidatePersonNumber(personNumber) == false)
				{
					warningType		= "Fel";
					warningText		= "Handelsbolagets organisationsnummer är felaktigt eller saknas på blankett N3B.";
					warningInfo		= "På N3B vid kod 55 ska du ange organisationsnumret för handelsbolaget som företaget äger andel i.";
					messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(form_id, mult_no), 197000004));
				}
				
				mult_no = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(form_id, mult_no);
			}
			
			// Handelsbolagsorgnr
			form_id		= 241;
			mult_no		= WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(form_id);
			
			while (mult_no != 0)
			{	
				personNumber	= WinSkattMain.Instance.AnyForm.GetXField(241000004, mult_no);
				
				if (personNumber.Length == 0 || WinSkattMain.Instance.AnyForm.ValidatePersonNumber(personNumber) == false)
				{
					warningType		= "Fel";
					warningText		= "Handelsbolagets organisationsnummer är felaktigt eller saknas på blankett N3B.";
					warningInfo		= "På N3B vid kod 55 ska du ange organisationsnumret för handelsbolaget som företaget äger andel i.";
					messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(form_id, mult_no), 241000004));
				}
				
				mult_no = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(form_id, mult_no);
			}

		}
		
		/// <summary>
		/// Every check below needs instance 1 of form 102; without it, this method reports nothing.
		/// </summary>
		private static void CheckForm1(ref List<FormMessage> messageList)
		{
			if (WinSkattMain.Instance.AnyForm.FormExist(102, 1))
			{
				string warningType;
				string warningText;
				string warningInfo;
				
				// When form 102 has no link to form 187, each of fields 102005028 and 102005034
				// that holds a value gets its own warning.
				if (WinSkattMain.Instance.AnyForm.IsLinked(102, 187) == false)
				{
					if (WinSkattMain.Instance.AnyForm.IsAnythingInField(102005028, 1))
					{
						warningType		= "Varning";
						warningText		= "Du har ingen blankett NE kopplad till inkomsten för näringsverksamhet";
						warningInfo		= "Du har värde för inkomst från näringsverksamhet angiven på blankett 1 sid 2.\nNormalt är blankett NE kopplad till detta fält, men du har ingen NE blankett kopplad.\nKontrollera att beloppet stämmer.";
						messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(102, 1), 102005028));				
					}

                    if (WinSkattMain.Instance.AnyForm.IsAnythingInField(102005034, 1))
					{
						warningType		= "Varning";
						warningText		= "Du har ingen blankett NE kopplad till inkomsten för näringsverksamhet";
						warningInfo		= "Du har värde för inkomst från näringsverksamhet angiven på blankett 1 sid 2.\nNormalt är blankett NE kopplad till detta fält, men du har ingen NE blankett kopplad.\nKontrollera att beloppet stämmer.";
						messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(102, 1), 102005034));				
					}
				}
				
				// Repeats the same pattern for form 196, this time checking four fields.
				if (WinSkattMain.Instance.AnyForm.IsLinked(102, 196) == false)
				{
					if (WinSkattMain.Instance.AnyForm.IsAnythingInField(102005029, 1))
					{
						warningType		= "Varning";
						warningText		= "Du har ingen bilaga kopplad till inkomsten för näringsverksamhet";
						warningInfo		= "Du har värde för inkomst från näringsverksamhet angiven på blankett 1 sid 2.\nNormalt är underbilaga kopplad till detta fält, men du har ingen bilaga kopplad.\nKontrollera att beloppet stämmer.";
						messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(102, 1), 102005029));				
					}

                    if (WinSkattMain.Instance.AnyForm.IsAnythingInField(102005033, 1))
					{
						warningType		= "Varning";
						warningText		= "Du har ingen bilaga kopplad till inkomsten för näringsverksamhet";
						warningInfo		= "Du har värde för inkomst från näringsverksamhet angiven på blankett 1 sid 2.\nNormalt är underbilaga kopplad till detta fält, men du har ingen bilaga kopplad.\nKontrollera att beloppet stämmer.";
						messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(102, 1), 102005033));				
					}

                    if (WinSkattMain.Instance.AnyForm.IsAnythingInField(102005035, 1))
					{
						warningType		= "Varning";
						warningText		= "Du har ingen bilaga kopplad till inkomsten för näringsverksamhet";
						warningInfo		= "Du har värde för inkomst från näringsverksamhet angiven på blankett 1 sid 2.\nNormalt är underbilaga kopplad till detta fält, men du har ingen bilaga kopplad.\nKontrollera att beloppet stämmer.";
						messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(102, 1), 102005035));				
					}

                    if (WinSkattMain.Instance.AnyForm.IsAnythingInField(102005038, 1))
					{
						warningType		= "Varning";
						warningText		= "Du har ingen bilaga kopplad till inkomsten för näringsverksamhet";
						warningInfo		= "Du har värde för inkomst från näringsverksamhet angiven på blankett 1 sid 2.\nNormalt är underbilaga kopplad till detta fält, men du har ingen bilaga kopplad.\nKontrollera att beloppet stämmer.";
						messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(102, 1), 102005038));				
					}
				}

				// Adds six GetOneOfTwoValues pairs from form 102 and truncates the total to long.
				// This total is the income figure that is compared with the claimed deduction.
				long totAllYrkatAvdrag = (long)(WinSkattMain.Instance.AnyForm.GetOneOfTwoValues(102000010, 102000011, 1) + WinSkattMain.Instance.AnyForm.GetOneOfTwoValues(102000012, 102000013, 1) + WinSkattMain.Instance.AnyForm.GetOneOfTwoValues(102000020, 102000021, 1) + WinSkattMain.Instance.AnyForm.GetOneOfTwoValues(102000022, 102000023, 1) + WinSkattMain.Instance.AnyForm.GetOneOfTwoValues(102000024, 102000025, 1) + WinSkattMain.Instance.AnyForm.GetOneOfTwoValues(102000027, 102000028, 1));
				// The warning below needs two conditions. The claimed amount must exceed the
				// income total, and that total plus field 102000029, minus fields 102000014,
				// 102000016, 102000017 and 102000018, must be at most 448000. For example, income
				// of 80000 against a claim of 90000, with those extra fields at 0, warns.
				long yrkatAllmAvdrag = (long)WinSkattMain.Instance.AnyForm.GetField(102000033, 1);

				// Check if deduction is greater than yrkat deductions
				if (totAllYrkatAvdrag < yrkatAllmAvdrag && ((totAllYrkatAvdrag + WinSkattMain.Instance.AnyForm.GetField(102000029, 1) - (WinSkattMain.Instance.AnyForm.GetField(102000014, 1) + WinSkattMain.Instance.AnyForm.GetField(102000016, 1) + WinSkattMain.Instance.AnyForm.GetField(102000017, 1) + WinSkattMain.Instance.AnyForm.GetField(102000018, 1))) <= 448000))
				{
					warningType		= "Varning";
					warningText		= "Inkomst av tjänst är lägre än yrkat allmänt avdrag";					
					
					// When field 102005028 or 102005029 has content, the text adds that the excess
					// can instead be deducted as a cost in the business activity.
					if (WinSkattMain.Instance.AnyForm.IsAnythingInField(102005028, 1) || WinSkattMain.Instance.AnyForm.IsAnythingInField(102005029, 1))
					{
						warningInfo	= "Du har fyllt i allmänna avdrag m.m. med " + FormatString.LongToString(yrkatAllmAvdrag) + " kr.\nDå inkomst av tjänst uppgår till " + FormatString.LongToString(totAllYrkatAvdrag) + " kr så är högsta tillåtna avdrag m.m motsvarande tjänsteinkomsten (minskat med eventulla avdrag). Överstigande del av avdraget kan dras av som kostnad i näringsverksamheten";
					}
					else
					{
						warningInfo	= "Du har fyllt i allmänna avdrag m.m. med " + FormatString.LongToString(yrkatAllmAvdrag) + " kr.\nDå inkomst av tjänst uppgår till " + FormatString.LongToString(totAllYrkatAvdrag) + " kr så är högsta tillåtna avdrag m.m motsvarande tjänsteinkomsten (minskat med eventulla avdrag).";
					}

					messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(102, 1), 102000033));
				}

				// Only a value strictly above 100000 warns; exactly 100000 does not.
				if (WinSkattMain.Instance.AnyForm.GetField(102005080, 1) > 100000)
				{					
					warningType		= "Varning";
					warningText		= "Du har yrkat avdrag över 100 000 kr på kod 45";
					warningInfo		= "Yrkat allmänt avdrag är över 100 000 kr. Om avdraget avser underskott av aktiv näringsverksamhet\n"	+ 
				 					"så får avdraget vara max 100 000 kr. Om avdraget avser konstnärlig verksamhet så kan du bortse från denna varning.";
					messageList.Add(new FormMessage(warningType, warningText, warningInfo, WinSkattMain.Instance.AnyForm.FormModel.GetForm(102, 1), 102005080));
				}
			}
		}
		
	}
}
