/*
 * Calculates a two-page deferral worksheet. Page 1 derives a gain from 180000011 less deductions
 * and any amounts summed from linked form 181. Page 2 checks the final amount 180000068 against
 * limits; when the amount breaks one, it shows a message and resets the amount. SumAll snapshots
 * the page-1 results 180000070 and 071 before recomputing them, then tells UpdatePage2 whether
 * they moved. UpdatePage2 refreshes linked form 102 when they moved or when the remaining amount
 * 180000067 changed. Checkboxes 180000045 and 180000046 choose the mode.
 */
namespace Skatt2017_2197
{
	using System;
	using System.Windows;
	using System.Globalization;
	using System.Windows.Controls;

	using CoreMainForm;
	using CoreFormModel;
	using CoreCommonTypes;
	using CoreInfo;
	using CommonWinSkattFunctions;
	using CoreSharedResources;
	using CoreSharedResources.Dialogs;
	using CoreMain;
	using CoreDataBase;


public class P_K5 : WinSkattFormWorksheet
{
	public P_K5(long pageNo, long multNo) : base(pageNo, multNo)
	{
	}

/// <summary>
/// Only a single character is translated, regardless of case. Any other length, or an unknown
/// letter, returns the field text unchanged: "t" gives "Tillbyggnad", while "TX" stays "TX".
/// </summary>
public string GetTxt(long controlNo)
		{
		string kod = "";
		string value = GetXField(controlNo);
		if (value.Length == 1)
			{
			kod = value.Substring(0, 1).ToUpper(CultureInfo.InvariantCulture);
			switch (kod)
				{
				case "N":
					return "Nybyggnad";
				case "T":
					return "Tillbyggnad";
				case "O":
					return "Ombyggnad";
				case "V":
					return "Värdehöjande reparationer";
				case "U":
					return "Underhåll";
				}
			}
		return value;
		}

	public override void SumAll()
		{
		double rMaxAmountIncomePreviousPage1 = GetField(180000070);
		double rMaxAmountORIncomePreviousPage1 = GetField(180000071);
		bool bChanged = false;

		if ( !IsXSet(180000045) && !IsXSet(180000046) || IsXSet(180000045) )
			SetField(180000075, 0);

		// Uppskovet belopp från Bostadsförsäljning
		if (IsLinked(180, 181))
			{
			// 180000016 Uppskjuten vinst
			SetField(180000016, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 180, 181, 181000262));
			// 180000017 Uppskovet överskott
			SetField(180000017, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 180, 181, 181005293));
			// When form 181 is linked, both amounts are sums over its connected multiples and are
			// locked; otherwise the user enters them.
			SetReadOnlyOnControls(true, true, 180000016, 180000017);
			}
		else
			SetReadOnlyOnControls(false, false, 180000016, 180000017);

		SetField(180000043, GetField(180000011) - SumFields(180000012, 180000015, 180000016, 180000017));

		// With 180000025 set, only the percentage share in 180000030 counts; for example 200 000
		// at 50 gives 100 000.
		if (IsXSet(180000025))
			SetField(180000042, GetField(180000043) * (GetField(180000030) / 100));
		else
			SetField(180000042, GetField(180000043));

		SetField(180000070, CTMath.PosValue(GetField(180000042) + GetField(180000019)));
		SetField(180000071, CTMath.AbsNegValue(GetField(180000042) + GetField(180000019)));

		// Uppdatera Sida 2 om inkomsten/underskottet på sida 1 har forändrats
		if (rMaxAmountIncomePreviousPage1 != GetField(180000070) || rMaxAmountORIncomePreviousPage1 != GetField(180000071))
			bChanged = true;

		if (IsXSet(180000046))
			SetField(180000075, GetField(180000070));
		else
			SetField(180000075, null);

		UpdatePage2(bChanged);
		}

	public void UpdatePage2(bool updateInk1)
		{
		double rMaxAmountSlutkDep = GetField(180000067);

		// Page 2 is zeroed and 068 is locked unless 045 is set and 046 is not.
		if ( !IsXSet(180000045) && !IsXSet(180000046) || IsXSet(180000046) )
			{
			SetZeroField(180005022, 180005024, 180005037, 180005056, 180005057, 180005061, 180000067, 180000068);
			SetReadOnlyOnControl(180000068, true, true);
			}
		else
			{
			SetReadOnlyOnControl(180000068, false);

			// Summerar fastighetens värden
			SetField(180005022, GetField(180005020) + GetField(180005021));

			//Tillgodoräknad taxeringsvärde (beräknar produkt med antalet av rutan)
			SetField(180005024, GetField(180005022) * GetField(180005023) / 100);

			//Markvärde	(beräknar produkt med antalet av rutan)
			SetField(180005037, GetField(180005035) * GetField(180005036) / 100);

			// Only when the larger weighted value is below page 1's gain base are 056, 057 and 061
			// filled. The gain base is the whole gain when 180000026 is set, otherwise the
			// percentage share. Example: gain 200 000, tempMax 300 000 and tempPage1 500 000 give
			// a quota of 120 000.
			double tempMax = CTMath.MaxValue(GetField(180005024), GetField(180005037));

			double tempPage1 = CTMath.PosValue(((GetField(180000011) - GetField(180000012)) * (GetField(180000030) / 100)));
			if (IsXSet(180000026))
				tempPage1 = CTMath.PosValue(GetField(180000011) - GetField(180000012));

			if (tempMax < tempPage1)
				{
				SetField(180005056, GetField(180000070));
				SetField(180005057, tempMax);
				SetField(180005061, tempPage1);
				}
			else
				{
				SetField(180005056, 0);
				SetField(180005057, 0);
				SetField(180005061, 0);
				}

			//Kvoteringsregel = vinst * viktat taxeringsvärde / nuvärde
			string dateToBeChecked = GetXField(180000035).Replace("-", "");
			bool bDone = false;
			if (dateToBeChecked.Length > 0)
				{
				// When a date is entered, the quota is computed only for dates after 2016-06-20
				// and only with 045 set; with no date it is always computed. bDone records whether
				// it ran, which decides the checks below.
				if (FormatString.StringToLong(dateToBeChecked) > 20160620 && IsXSet(180000045))
					{
					double temp180005070 = GetField(180005056) * GetField(180005057);
					// 180005061 is 0 whenever tempMax >= tempPage1, so the division is then skipped
					// and the quota stays 0.
					if (GetField(180005061) != 0)
						temp180005070 /= GetField(180005061);

					SetField(180005070, temp180005070);
					bDone = true;
					}
				}
			else
				{
				double temp180005070 = GetField(180005056) * GetField(180005057);
				if (GetField(180005061) != 0)
					temp180005070 /= GetField(180005061);

				SetField(180005070, temp180005070);
				bDone = true;
				}

			// Kontroll: Kvotering! 180005070
			if (bDone && IsXSet(180000045))
				{
				// The limit is the page-1 gain unless a nonzero quota exists, in which case the
				// quota is the limit.
				double tempMaxinNames = GetField(180000070);
				// Vi vill använda kvoteringsmetoden
				if (GetField(180005070) != 0)
					tempMaxinNames = GetField(180005070);

				if (GetField(180000068) > tempMaxinNames)
					{
					QuickMessage.Show("Slutligt uppskovsbelopp får högst vara lika med vinsten eller enligt kvoteringsregeln på sidan 2 om den beräkningen är lägre.", "", QuickMessage.Type.OK, QuickMessage.Image.Information);
					SetField(180000068, tempMaxinNames);
					}
				}
			// y matches tempPage1 but without the PosValue clamp. Only the first matching check
			// fires, and it resets 068: first no deduction when the quota is under 50 000 and x <
			// y, then a 50 000 floor, and, only without a quota, a cap at 070.
			double x = GetOneOfTwoValues(180005024, 180005037);
			double y = 0.0;
			if (IsXSet(180000026))
				y = GetField(180000011) - GetField(180000012);
			else
				y = (GetField(180000011) - GetField(180000012)) * (GetField(180000030) / 100);
			if ((GetField(180000068) > 0) && (GetField(180005070) < 50000) && (x < y))
				{
				QuickMessage.Show("Du har inget uppskovsbelopp att göra avdrag för.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning);
				SetField(180000068, 0);
				}
			else if ((GetField(180000068) > 0) && (GetField(180000068) < 50000))
				{
				QuickMessage.Show("Minimala uppskovsbeloppet är 50 000 kr.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning);
				SetField(180000068, 0);
				}
			else if (!bDone && (GetField(180000070) > 0) && (GetField(180000068) > GetField(180000070)))
				{
				QuickMessage.Show("Maximala uppskovsbeloppet är " + FormatString.DoubleToString(GetField(180000070)) + " kr enligt de uppgifter som fyllts i på sidan 2.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning);
				SetField(180000068, GetField(180000070));
				}
			}

		// The remaining amount is gain − 075 − 068; for example 200 000 − 0 − 120 000 gives 80
		// 000. A change in it, or a changed page 1, triggers SumLinkedForms.
		if ( IsXSet(180000045) || IsXSet(180000046) )
			SetField(180000067, GetField(180000070) - GetField(180000075) - GetField(180000068));
		else
			SetField(180000067, 0);

		// Uppdatera sida 1 i Ink 1:3
		if ( rMaxAmountSlutkDep != GetField(180000067) || updateInk1 )
			SumLinkedForms(102, 180);
		}
	}
}
