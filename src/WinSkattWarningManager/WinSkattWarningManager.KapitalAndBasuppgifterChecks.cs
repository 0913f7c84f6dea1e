/*
 * Validation checks that read tax-form values from the shared WinSkattMain.Instance.AnyForm store
 * and add a FormMessage to the caller's list for each problem they find. Values are fetched by a
 * long field number plus the number of a form multiple. Loops over multiples start with
 * GetFirstMultNoInForm and advance with GetNextMultNoInForm until it returns 0. Each message
 * carries a title ("Varning" or "Fel"), a long and a short Swedish text, the form to open and the
 * field to point at; basic-info messages pass a null form and field -1. The checks share no state
 * besides the singleton and the list, and they only append to the list.
 */
using System.Collections.Generic;
using CoreFormModel;
using System.Globalization;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreWarningManager;
using CoreDataBase;
using WinSkattInfo;
using WinSkattMainClass;

namespace WinSkattWarningManager
{
	public partial class WinSkattWarningManager : WarningManager 
	{
		/// <summary>
		/// Warns when at least one source has a capital base above 50 000 but the bases added
		/// together stay below 50 000. It runs only when forms 185 and 187 both exist as multiple 1
		/// and are linked to each other, and at least one form 196 exists.
		/// </summary>
		static private void CheckNE_N3A_BRE_kapital(ref List<FormMessage> messageList)
		{
			string titleString, longString, shortString;
			// neFormNo 196 is the N3A form that the loop walks; neNo is the current multiple and
			// ends at 0 once the loop is done.
			long neFormNo = 196, neNo = 0;
			double kapTotal = 0;
			bool hasSetKapForInkomstslag = false;
			double localKap = 0;
			double pinkForskr = 0;
			double pink = 0;
			double pinkTot = 0;
			// pinkFormNo is the field the message points at: the first non-zero field found, in
			// the order 185000050, 185000051, and then 196005028 and 196005030 for each N3A in
			// turn. It stays 0 if all of them are zero.
			long pinkFormNo = 0;
			if (WinSkattMain.Instance.AnyForm.FormExist(185, 1) && WinSkattMain.Instance.AnyForm.FormExist(187, 1) && WinSkattMain.Instance.AnyForm.FormModel.IsLinkedTo(185, 1, 187, 1))
			{
				if (WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(neFormNo) != 0)
				{
					pink = WinSkattMain.Instance.AnyForm.GetField(185000050, 1);
					if (pink != 0)
					{
						pinkFormNo = 185000050;
					}

					pinkForskr = WinSkattMain.Instance.AnyForm.GetField(185000051, 1);
					// The check on pinkFormNo == 0 keeps 185000050 ahead of 185000051 when both
					// are set.
					if (pinkForskr != 0 && pinkFormNo == 0)
					{
						pinkFormNo = 185000051;
					}

					neNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(neFormNo);
					while (neNo != 0)
					{
						// localKap adds 196005026 from every N3A, including negative values, so a
						// loss on one form lowers the total base.
						localKap += WinSkattMain.Instance.AnyForm.GetField(196005026, neNo);

						kapTotal += WinSkattMain.Instance.AnyForm.GetField(196005028, neNo); //kapital 

						pinkTot += WinSkattMain.Instance.AnyForm.GetField(196005030, neNo); //pinkränta
						// Within one form, 196005028 is tested before 196005030, so a form that
						// has both sets pinkFormNo to 196005028.
						if (WinSkattMain.Instance.AnyForm.GetField(196005028, neNo) != 0 && pinkFormNo == 0)
						{
							pinkFormNo = 196005028;
						}
						if (WinSkattMain.Instance.AnyForm.GetField(196005030, neNo) != 0 && pinkFormNo == 0)
						{
							pinkFormNo = 196005030;
						}

						// The first test adds nothing, because any value above 50000 is also above
						// -50000. A base above 50 000 on one N3A sets the flag, and the loop
						// still reads every form into the totals.
						if ((WinSkattMain.Instance.AnyForm.GetField(196005026, neNo) > -50000) && (WinSkattMain.Instance.AnyForm.GetField(196005026, neNo) > 50000))
						{
							hasSetKapForInkomstslag = true;
						}
						neNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(neFormNo, neNo);
					}
					// When no N3A went over the limit, the capital fields on form 185 are tried
					// next. The test on 185000034 is true for any value above 50000. That value
					// is subtracted from localKap.
					if (!hasSetKapForInkomstslag)
					{
						if  ((WinSkattMain.Instance.AnyForm.GetField(185000016, 1)>50000)) 
						{
							hasSetKapForInkomstslag = true;
							localKap += WinSkattMain.Instance.AnyForm.GetField(185000016, 1);
						}
						if  ((WinSkattMain.Instance.AnyForm.GetField(185000034, 1)>50000)) 
						{
							hasSetKapForInkomstslag = true;
							localKap -= WinSkattMain.Instance.AnyForm.GetField(185000034, 1);
						}
					}
					// localKap != 0 && localKap < 50000 also accepts negative totals. For example,
					// bases of 60 000 and -20 000 on two N3A forms give localKap 40 000 with the
					// flag set, so the message is raised.
					if (hasSetKapForInkomstslag && localKap != 0 && localKap < 50000)
					{
						// The warning also needs a non-zero capital or pinkränta amount on some
						// N3A, or a non-zero 185000050 or 185000051. When all of these are zero,
						// no message is added.
						if (kapTotal != 0 || pinkTot != 0 || pink != 0 || pinkForskr != 0)
						{
							titleString = "Varning";
							longString = "Totalt sett blir ditt kapitalunderlag under 50 000 kr";
							shortString = "Du har både en NE och en N3A till din inkomstdeklaration.\nI en av förvärvskällorna överstiger kapitalunderlaget för räntefördelning 50 000 kr,\nmen totalt sett är det under 50 000. Du kan behöva korrigera detta manuellt";
							// neNo is 0 here, because the loop walks every N3A, so the message
							// is not tied to the form that caused the warning.
							messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(neFormNo, neNo), pinkFormNo));
						}
					}
				}
			}

		}

		/// <summary>
		/// Checks the first form 170 twice, each time turning tax amounts back into a base and
		/// comparing it with a sum of other fields. A message is added when the two differ by more
		/// than 10 000 in either direction.
		/// </summary>
		static void CheckArsMoms(ref List<FormMessage> messageList)
		{
			string titleString, longString, shortString;
			// Only the first multiple of form 170 is read. If there is none, x170 is 0 and nothing
			// is checked.
			long x170 = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(170);
			double momsPunkter = 0;
			double utgMomsPuntker = 0;
			if (x170 != 0)
			{
				// Each amount is divided by its rate. For example, 2 500 in 170000050 counts as 10
				// 000, and 600 in 170000051 counts as 5 000.
				momsPunkter = WinSkattMain.Instance.AnyForm.GetField(170000050, x170) / 0.25 + WinSkattMain.Instance.AnyForm.GetField(170000051, x170) / 0.12 +
					WinSkattMain.Instance.AnyForm.GetField(170000052, x170) / 0.06;
				utgMomsPuntker = WinSkattMain.Instance.AnyForm.GetField(170000040, x170) + WinSkattMain.Instance.AnyForm.GetField(170000041, x170) +
					WinSkattMain.Instance.AnyForm.GetField(170000042, x170) + WinSkattMain.Instance.AnyForm.GetField(170000043, x170);
				// When both sums are zero or negative, the comparison is skipped, so an empty form
				// gives no warning.
				if ((momsPunkter > 0) || (utgMomsPuntker > 0))
				{
					// The limit is strict. With momsPunkter 20 000 and utgMomsPuntker 9 000 the
					// difference is 11 000 and a message is added; a difference of exactly 10 000
					// adds none.
					if (((momsPunkter - utgMomsPuntker) > 10000) || ((momsPunkter - utgMomsPuntker) < -10000))
					{
						titleString = "Varning";
						longString = "Kontrollera om momsdeklarationsunderlaget fyllts i korrekt eftersom du har en differens\n(mellan omsättningen och den utgående momsen) som överstiger 10 000 kr i omsättning.";
						shortString = "Du har en differens mellan omsättningen och den utgående momsen som överstiger 10 000 kr i omsättning.\n" +
															"Kontrollera att bilagan fyllts i korrekt. Vanliga fel kan vara att omsättningen är angiven\n" +
															"inklusive moms eller att inventarier har sålts och att föräljningssumman inte tagits med i omsättningen.\n" +
															"När du har kontrollerat bilagan kan du ta bort denna varning genom att klicka\n" +
															"på den med höger musknapp och välja att Visa inte denna varning mer.";
						messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(170, x170), 170000040));

					}
				}
				// The second check uses the same arithmetic on a separate field group, with five
				// fields on the summed side. Its message points at 170000060 instead of 170000040.
				momsPunkter = WinSkattMain.Instance.AnyForm.GetField(170000070, x170) / 0.25 + WinSkattMain.Instance.AnyForm.GetField(170000071, x170) / 0.12 +
					WinSkattMain.Instance.AnyForm.GetField(170000072, x170) / 0.06;
				utgMomsPuntker = WinSkattMain.Instance.AnyForm.GetField(170000060, x170) + WinSkattMain.Instance.AnyForm.GetField(170000061, x170) +
					WinSkattMain.Instance.AnyForm.GetField(170000062, x170) + WinSkattMain.Instance.AnyForm.GetField(170000063, x170) + WinSkattMain.Instance.AnyForm.GetField(170000064, x170);
				if ((momsPunkter > 0) || (utgMomsPuntker > 0))
				{
					if (((momsPunkter - utgMomsPuntker) > 10000) || ((momsPunkter - utgMomsPuntker) < -10000))
					{
						titleString = "Varning";
						longString = "Kontrollera om momsdeklarationsunderlaget fyllts i korrekt eftersom du har en differens (mellan inköp vid omvänd skattskyldighet och\nden utgående momsen) som överstiger 10 000 kr i inköp.";
						shortString = "Du har en differens mellan inköp vid omvänd skattskyldighet och den utgående momsen som överstiger 10 000 kr i inköp.\n" +
															"Kontrollera att bilagan fyllts i korrekt. När du har kontrollerat bilagan kan du ta bort denna varning\n" +
															"genom att klicka på den med höger musknapp och välja att Visa inte denna varning mer.";
						messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(170, x170), 170000060));

					}
				}
			}
		}

		/// <summary>
		/// Flags each NE (187) and each N3A (196) multiple where the field for returned own
		/// contributions has content but the matching contributions field is empty. Content is
		/// judged by IsAnythingInField, not by the value.
		/// </summary>
		static void CheckAterforingEgenavgifter(ref List<FormMessage> messageList)
		{
			string titleString, longString, shortString;
			long neFormNo = 0;

			neFormNo = 187;
			long neNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(neFormNo);
			while (neNo != 0)
			{
				if (WinSkattMain.Instance.AnyForm.IsAnythingInField(187005064, neNo) && !(WinSkattMain.Instance.AnyForm.IsAnythingInField(187005065, neNo)))
				{
					titleString = "Varning";
					longString = "Du har återfört egenavgifter vid kod R40, men har inte påförda egenavgifter vid kod R41 på blankett NE sid 2";
					shortString = "Du har återfört avdragna egenavgifter från föregående års taxering på blankett NE sid 2 kod R40,\nmen du har inte angivit några påförda egenavgifter enligt slutskattsedeln vid kod R41";
					// The NE message points at the empty field 187005065.
					messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(neFormNo, neNo), 187005065));
				}
				neNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(neFormNo, neNo);
			}
			neFormNo = 196;
			neNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(neFormNo);
			while (neNo != 0)
			{
				if (WinSkattMain.Instance.AnyForm.IsAnythingInField(196000043, neNo) && !(WinSkattMain.Instance.AnyForm.IsAnythingInField(196000044, neNo)))
				{
					titleString = "Varning";
					longString = "Du har återfört egenavgifter vid punkt 25, men har inte påförda egenavgifter vid punkt 26 på blankett N3A sid 1";
					shortString = "Du har återfört avdragna egenavgifter från föregående års taxering på blankett N3A sid 1 punkt 25,\nmen du  har inte angivit några påförda egenavgifter enligt slutskattsedeln vid kod punkt 26";
					// The N3A message points at the filled field 196000043, not at the empty
					// 196000044.
					messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(neFormNo, neNo), 196000043));
				}
				neNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(neFormNo, neNo);
			}
		}

		/// <summary>
		/// Compares reserves recorded on form 730 with the amounts returned on NE (187) and N3A
		/// (196). It has three parts: errors for a linked NE, an error for a linked N3A, and a
		/// warning on the totals when no form is linked.
		/// </summary>
		static void CheckLeftOfPF(ref List<FormMessage> messageList)
		{
			string titleString, longString, shortString;

			long pFondFormNo = 0;

			pFondFormNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(730);
			bool hasTaxFPF = false;
			double fPFTotVal = 0;
			while ((pFondFormNo != 0) && !hasTaxFPF)
			{
				// Links to every NE are tested, and the first linked reserve form ends
				// the search.
				long neMultNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(187);
				while ((neMultNo != 0) && !WinSkattMain.Instance.AnyForm.FormModel.IsLinkedTo(730, pFondFormNo, 187, neMultNo))
				{
					neMultNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(187, neMultNo);
				}
				if (neMultNo != 0)
				{
					// Only the value from the first 730 linked to any NE is kept, because
					// hasTaxFPF ends the outer loop.
					fPFTotVal = WinSkattMain.Instance.AnyForm.GetField(730000016, pFondFormNo);

					hasTaxFPF = true;
				}
				pFondFormNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(730, pFondFormNo);
			}
			if (hasTaxFPF)
			{
				// pFondFormNo is reused here to hold NE multiple numbers.
				pFondFormNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(187);
				while (pFondFormNo != 0)
				{
					// Every NE is compared with the same amount, not just the linked one. With
					// fPFTotVal 30 000, an NE showing 25 000 gets an error and one showing 30 000
					// does not.
					if (WinSkattMain.Instance.AnyForm.GetField(187005042, pFondFormNo) < fPFTotVal)
					{
						titleString = "Fel";
						// The year in the text is the number parsed from the string literal, minus
						// five.
						longString = "Du måste återföra periodiseringsfonden från tax " + (FormatString.StringToLong("2017") - 5);
						shortString = "Du måste minst återföra " + FormatString.DoubleToString(fPFTotVal) +
							"kr.\nDet är det belopp du satte av till periodiseringsfond vid " + (FormatString.StringToLong("2017") - 5) + " års taxering.";
						messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(187, pFondFormNo), 187005042));
					}
					pFondFormNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(187, pFondFormNo);
				}

			}
			pFondFormNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(730);
			hasTaxFPF = false;
			fPFTotVal = 0;
			long neFormNo = 0;
			while ((pFondFormNo != 0) && !hasTaxFPF)
			{
				neFormNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(196);
				// Once a link is found, the inner loop stops without advancing, so neFormNo still
				// names the linked N3A when the check after the loops reads it.
				while ((neFormNo != 0) && (!hasTaxFPF))
				{
					if (WinSkattMain.Instance.AnyForm.FormModel.IsLinkedTo(730, pFondFormNo, 196, neFormNo))
					{
						fPFTotVal = WinSkattMain.Instance.AnyForm.GetField(730000016, pFondFormNo);

						hasTaxFPF = true;
					}
					if (!hasTaxFPF)
					{
						neFormNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(196, neFormNo);
					}
				}
				pFondFormNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(730, pFondFormNo);
			}
			if (hasTaxFPF)
			{
				// In this part only the one linked N3A is compared, unlike the NE part, which
				// compares every NE.
				if (WinSkattMain.Instance.AnyForm.GetField(196000041, neFormNo) < fPFTotVal)
				{
					titleString = "Fel";
					longString = "Du måste återföra periodiseringsfonden från tax " + (FormatString.StringToLong("2017") - 5);
					shortString = "Du måste minst återföra " + FormatString.DoubleToString(fPFTotVal) +
						"kr.\nDet är det belopp du satte av till periodiseringsfond vid " + (FormatString.StringToLong("2017") - 5) + " års taxering.";
					messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(196, neFormNo), 196000041));
				}
			}

			// taxerat över för lite
			if (WinSkattMain.Instance.AnyForm.FormExist(730))
			{
				// The total check needs form 730 and at least one NE or N3A. Without any of those
				// it returns before computing anything.
				if ((!WinSkattMain.Instance.AnyForm.FormExist(187)) && (!WinSkattMain.Instance.AnyForm.FormExist(196)))
				{
					return;
				}
				// totalInkomstårFPF adds 730000016 over every multiple of 730. When the total is
				// zero or negative, no warning is possible.
				double totalInkomstårFPF = WinSkattMain.Instance.AnyForm.SumFieldsOnAllMultiples(730000016);
				double totalPFondInk = 0, totalPFondNo = 0;

				long pFondLastMult = 0;
				long pFondLastFormNo = 0;
				long pFondLastFieldNo = 0;
				if (totalInkomstårFPF > 0)
				{
					if (WinSkattMain.Instance.AnyForm.FormExist(187))
					{
						// By default the warning points at field 187005042 on the last NE
						// multiple.
						totalPFondInk = WinSkattMain.Instance.AnyForm.SumFieldsOnAllMultiples(187005042);
						pFondLastFormNo = 187;
						pFondLastMult = WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(187);
						pFondLastFieldNo = 187005042;
					}
					totalPFondNo = WinSkattMain.Instance.AnyForm.SumFieldsOnAllMultiples(196000041);
					// The target moves to the last N3A when N3A forms exist and their sum is at
					// least the NE sum. If no NE exists, totalPFondInk is 0, so any non-negative
					// N3A sum wins.
					if ((WinSkattMain.Instance.AnyForm.FormExist(196)) && (totalPFondNo >= totalPFondInk))
					{
						{
							totalPFondNo = WinSkattMain.Instance.AnyForm.SumFieldsOnAllMultiples(196000041);
							pFondLastFormNo = 196;
							pFondLastMult = WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(196);
							pFondLastFieldNo = 196000041;
						}
					}
					bool NEorN15LinkedToPF = false;
					bool N3ALinkedToPF = false;
					if (WinSkattMain.Instance.AnyForm.IsLinked(187, 730))
					{
						NEorN15LinkedToPF = true;
					}
					if (WinSkattMain.Instance.AnyForm.IsLinked(196, 730))
					{
						N3ALinkedToPF = true;
					}
					// For example, reserves of 50 000 against 20 000 returned on NE and 10 000 on
					// N3A give 50 000 > 30 000, so the warning points at the last NE. The warning
					// is skipped if either form type is linked to 730.
					if ((!NEorN15LinkedToPF) && !(N3ALinkedToPF) && (pFondLastFormNo != 0) && (totalInkomstårFPF > totalPFondInk + totalPFondNo))
					{
						titleString = "Varning";
						longString = "Kontrollera att periodiseringsfonderna är återförda från taxeringsår " + (FormatString.StringToLong("2017") - 5);
						// longString is passed as both the long and the short text.
						messageList.Add(new FormMessage(titleString, longString, longString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(pFondLastFormNo, pFondLastMult), pFondLastFieldNo));
					}

				}
			}
		}

		/// <summary>
		/// Runs three checks on every N3A: an amount above one limit, an amount above the result
		/// (with a separate text for a negative result), and a negative base that calls for a
		/// return.
		/// </summary>
		static void CheckExpN3A(ref List<FormMessage> messageList)
		{
			string titleString, longString, shortString;
			long neFormNo = 196;
			long neNo;
			neNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(neFormNo);
			while (neNo != 0)
			{
				// Raised when 196000040 is non-zero and 196005042 is smaller than it.
				if ((WinSkattMain.Instance.AnyForm.GetField(196000040, neNo) != 0) && (WinSkattMain.Instance.AnyForm.GetField(196005042, neNo) < WinSkattMain.Instance.AnyForm.GetField(196000040, neNo)))
				{
					titleString = "Fel";
					longString = "Avsättning till expansionsmedel överstiger takbelopp på blanketten.";
					shortString = "Korrigera på blankett N3A";
					messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(neFormNo, neNo), 196000040));
				}
				// Both branches point at 196000039. The text is chosen by the sign of 196000039: a
				// negative value means a deficit, so nothing may be set aside.
				if ((WinSkattMain.Instance.AnyForm.GetField(196000040, neNo) != 0) && (WinSkattMain.Instance.AnyForm.GetField(196000040, neNo) > WinSkattMain.Instance.AnyForm.GetField(196000039, neNo)))
				{
					if (WinSkattMain.Instance.AnyForm.GetField(196000039, neNo) < 0)
					{
						titleString = "Fel";
						longString = "Ingen avsättning till expansionsmedel får göras då det finns ett underskott på blanketten.";
						shortString = "Korrigera på blankett N3A";
						messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(neFormNo, neNo), 196000039));
					}
					else
					{
						titleString = "Fel";
						longString = "Avsättning till expansionsmedel överstiger överskott på blanketten.";
						shortString = "Korrigera på blankett N3A";
						messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(neFormNo, neNo), 196000039));
					}
				}
				// For example, 196005042 = -1 000 and 196010048 = 2 000 give |-1 000 × 1.3889| = 1
				// 388.9. The smaller of that and 2 000 is then rounded down by CTMath.RoundDown.
				// The error fires if 196010050 is below that result and not above 196010048.
				if ((WinSkattMain.Instance.AnyForm.GetField(196005042, neNo) < 0) && (WinSkattMain.Instance.AnyForm.GetField(196010048, neNo) > 0) &&
					(CTMath.RoundDown(1, CTMath.MinValue(CTMath.AbsValue(WinSkattMain.Instance.AnyForm.GetField(196005042, neNo) * 1.3889), WinSkattMain.Instance.AnyForm.GetField(196010048, neNo))) >
						WinSkattMain.Instance.AnyForm.GetField(196010050, neNo)) && (WinSkattMain.Instance.AnyForm.GetField(196010048, neNo) -
						WinSkattMain.Instance.AnyForm.GetField(196010050, neNo) >= 0))
				{
					titleString = "Fel";
					// The amount in the text is computed by the same expression as the test, so
					// the message shows the value that was compared.
					longString = "Takbeloppet är negativt. du måste återföra " +
						FormatString.DoubleToString(CTMath.RoundDown(1, CTMath.MinValue(CTMath.AbsValue(WinSkattMain.Instance.AnyForm.GetField(196005042, neNo) * 1.3889), WinSkattMain.Instance.AnyForm.GetField(196010048, neNo)))) +
						" kr på blanketten.";
					shortString = "Korrigera på blankett N3A";
					messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(neFormNo, neNo), 196000042));
				}
				neNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(neFormNo, neNo);
			}
		}

		static void CheckDifferenceInBasuppgifter(ref List<FormMessage> messageList)
		{
			// The four conditions are tested from left to right and stop at the first false one.
			// The database connection is checked only when an app-data check and a non-empty
			// PersonNo have passed, and the DifferenceBasuppgifter flag is read last.
			if (WinSkattMain.Instance.AppData.NotWK && WinSkattMain.Instance.BasInfo.PersonNo != "" && DataBase.IsConnectionOK() && WinSkattMain.Instance.DifferenceBasuppgifter)
			{
				string titleString = "Varning";
				string longString = "Det finns en differens i basuppgifterna mellan deklarationen och Kundregistret.";
				string shortString = "Kontrollera vilka skillnaderna är genom att öppna basuppgiftsdialogen.\nDär kan du synkronisera mellan filen och Kundregistret.";
				messageList.Add(new FormMessage(titleString, longString, shortString, null, -1));
			}
		}

		static void CheckPersonNumber(ref List<FormMessage> messageList)
		{
			// The three basic-info checks form an else-if chain, so at most one of them adds a
			// message. The first rejects the literal masked pattern, or a non-empty number that
			// ValidatePersonNumber refuses. The second reports an empty number when a main form is
			// set. The third rejects a company number whose main form is neither 135 nor 182.
			string titleString, longString, shortString;

			// Basupgifterna
			if (WinSkattMain.Instance.BasInfo.PersonNo == "XXXXXX-XXXX" || (WinSkattMain.Instance.BasInfo.PersonNo.Length != 0 && !WinSkattMain.Instance.AnyForm.ValidatePersonNumber(WinSkattMain.Instance.BasInfo.PersonNo)))
			{
				titleString = "Fel";
				longString = "Felaktigt personnummer/organisationsnummer i basuppgifterna";
				shortString = "Korrigera i basuppgiftsdialogen";
				messageList.Add(new FormMessage(titleString, longString, shortString, null, -1));
			}
			else if (WinSkattMain.Instance.AnyForm.GetMainForm() != 0 && WinSkattMain.Instance.BasInfo.PersonNo.Length == 0)
			{
				titleString = "Fel";
				longString = "Personnummer/Organisationsnummer saknas på huvudblanketten";
				shortString = "Fyll i personnummer/organisationsnummer i basuppgiftsdialogen";
				messageList.Add(new FormMessage(titleString, longString, shortString, null, -1));
			}
			else if (WinSkattMain.Instance.AnyForm.GetMainForm() != 135
				&& WinSkattMain.Instance.AnyForm.GetMainForm() != 182
				&& WinSkattForm.IsBolag(WinSkattMain.Instance.BasInfo.PersonNo))
			{
				titleString = "Fel";
				longString = "Organisationsnummer stämmer ej överens med vald huvudblankett";
				shortString = "Korrigera i basuppgiftsdialogen";
				messageList.Add(new FormMessage(titleString, longString, shortString, null, -1));
			}
			// Handelsbolag

			string organizNo;

			// N3A
			long hbFormNo = 196;
			// Each N3A (196) and each K10 (205) multiple is checked for its own company number,
			// independently of the basic-info result.
			long hbNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(hbFormNo);
			while (hbNo != 0)
			{
				// When 196000942 has text, the number comes from GetPNoFromFile with declaration
				// type P4. Otherwise it is read directly from 196000004.
				if (WinSkattMain.Instance.AnyForm.GetXField(196000942, hbNo) != "")
				{
					organizNo = WinSkattMain.Instance.AnyForm.GetPNoFromFile(WinSkattMain.Instance.AnyForm.GetXField(196000942, hbNo), WinSkattMain.DeclarationType.P4);
				}
				else
				{
					organizNo = WinSkattMain.Instance.AnyForm.GetXField(196000004, hbNo);
				}


				// Bolagets egna organisationsnummer
				if (organizNo == "" || !WinSkattMain.Instance.AnyForm.ValidatePersonNumber(organizNo))
				{
					// An empty number always raises this message, so a form with 196000902 or
					// 196000903 set and an empty number gets up to three messages on field
					// 196000004.
					titleString = "Fel";
					longString = "Handelsbolagets organisationsnummer är felaktigt eller saknas på N3A";
					shortString = "Kontrollera att ni angivit rätt sökväg";
					messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(hbFormNo, hbNo), 196000004));
				}
				// These two checks use the same long text. Only the short text differs, naming
				// which automatic import was selected.
				if (WinSkattMain.Instance.AnyForm.IsXSet(196000902, hbNo) && organizNo == "")
				{
					titleString = "Fel";
					longString = "Handelsbolagsdeklarationen kan inte hittas";
					shortString = "Ni har markerat att överskott/underskott ska hämtas automatiskt från 4DU, men angiven sökväg är inte korrekt.";
					messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(hbFormNo, hbNo), 196000004));
				}
				if (WinSkattMain.Instance.AnyForm.IsXSet(196000903, hbNo) && organizNo == "")
				{
					titleString = "Fel";
					longString = "Handelsbolagsdeklarationen kan inte hittas";
					shortString = "Ni har markerat att tillskott/uttag ska hämtas automatiskt från 4DU, men angiven sökväg är inte korrekt.";
					messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(hbFormNo, hbNo), 196000004));
				}

				hbNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(hbFormNo, hbNo);
			}
			// K10
			hbFormNo = 205;
			hbNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(hbFormNo);
			while (hbNo != 0)
			{
				// K10 takes the number only from field 205000006; there is no file lookup as on
				// N3A.
				organizNo = WinSkattMain.Instance.AnyForm.GetXField(205000006, hbNo);

				// Bolagets egna organisationsnummer
				if (organizNo.Length == 0 || !WinSkattMain.Instance.AnyForm.ValidatePersonNumber(organizNo))
				{
					titleString = "Fel";
					longString = "Företagets organisationsnummer är felaktigt eller saknas på blankett K10.";
					// The K10 message has an empty short text.
					shortString = "";
					messageList.Add(new FormMessage(titleString, longString, shortString, WinSkattMain.Instance.AnyForm.FormModel.GetForm(hbFormNo, hbNo), 205000006));
				}
				hbNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(hbFormNo, hbNo);
			}
		}

		static void CheckKommun(ref List<FormMessage> messageList)
		{
			// Kommun is upper-cased with the invariant culture. Upper-casing never makes an empty
			// string non-empty, so the empty test below is not affected.
			string huvudKommun = ((WinSkattAppData)WinSkattMain.Instance.AppData).Kommun.ToUpper(CultureInfo.InvariantCulture);
			string delKommun = ((WinSkattAppData)WinSkattMain.Instance.AppData).Forsamling.ToUpper(CultureInfo.CurrentCulture);

			long formNo = WinSkattMain.Instance.AnyForm.GetMainForm();

			// The warning applies only when the main form is 102. Other main forms never get it,
			// even with no kommun set.
			if ((huvudKommun == "") && formNo == 102) // Bara huvudblankett 102
			{
				string titleString, longString, shortString;
				titleString = "Varning";
				longString = "Du har inte valt någon kommun/församling i basuppgifterna";
				shortString = "Du har inte angivit någon kommun i basuppgifterna.\nFör fysiska personer kan detta innebära att skatteberäkningen inte blir korrekt";
				messageList.Add(new FormMessage(titleString, longString, shortString, null, -1));
			}
		}
	}
}
