/*
 * Does the same two-page deferral calculation as P_K5 for form 195, with its own field layout.
 * Here 195000046 enables page 2's checks, and 195000047 copies the gain into 195000067. SumAll
 * snapshots 062 and 063 and tells UpdatePage2 whether they changed. UpdatePage2 recomputes the
 * remaining amount 069 and refreshes form 102 when that amount or page 1 changed.
 */
namespace Skatt2017_2197
{
	using System;
	using System.Windows;

	using CoreMainForm;
	using CoreFormModel;
	using CoreCommonTypes;
	using CoreSharedResources;
	using CoreSharedResources.Dialogs;
	using CoreMain;
	using CoreDataBase;
	using CommonWinSkattFunctions;
	using CoreInfo;

public class P_K6 : WinSkattFormWorksheet
{
	public P_K6(long pageNo, long multNo) : base(pageNo, multNo)
	{
	}

	public override void SumAll()
		{
		double rMaxAmountIncomePreviousPage1 = GetField(195000062);
		double rMaxAmountORIncomePreviousPage1 = GetField(195000063);

		// Uppskovet belopp från Bostadsförsäljning
		if (IsLinked(195, 181))
			{
			// 195000060 Uppskjuten vinst
			SetField(195000060, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 195, 181, 181000262));
			// 195000061 Uppskovet överskott
			SetField(195000061, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 195, 181, 181005293));
			SetReadOnlyOnControls(true, true, 195000060, 195000061);
			}
		else
			SetReadOnlyOnControls(false, false, 195000060, 195000061);

		// Six fields, including the form-181 amounts, are subtracted from 195000013 before
		// 195000026 is added back.
		SetField(195000043, GetField(195000013) - SumFields(195000016, 195000015, 195000020, 195000060, 195000061, 195000025) + GetField(195000026));

		if(IsXSet(195000050))
			SetField(195000044, GetField(195000043) * (GetField(195000039) / 100));
		else
			SetField(195000044, GetField(195000043));

		SetField(195000062, CTMath.PosValue(GetField(195000044) + GetField(195000027)));
		SetField(195000063, CTMath.AbsNegValue(GetField(195000044) + GetField(195000027)));

		// Uppdatera Sida 2 om inkomsten/underskottet på sida 1 har forändrats
		bool bNeedCorrection = false;
		if(rMaxAmountIncomePreviousPage1 != GetField(195000062) || rMaxAmountORIncomePreviousPage1 != GetField(195000063))
			bNeedCorrection = true;

		UpdatePage2(bNeedCorrection);
		
		}

	/// <summary>
	/// When called without an argument, form 102 is refreshed only if 069 changes.
	/// </summary>
	public void UpdatePage2(bool updateInk1 = false)
			{
		double rPreviousRemaining = GetField(195000069);

		// Kolla om kvoteringsregeln ska användas
		bool bKV = false;
		// The quota rule applies when no date is entered, or when the date is after 2016-06-20
		// with either mode box set and a year of at least 2016.
		string dateToBeChecked = GetXField(195000012).Replace("-", "");
		if (dateToBeChecked.Length > 0)
			{
			long year = FormatString.StringToLong(dateToBeChecked.Substring(0, Math.Min(4, dateToBeChecked.Length)));
			if (FormatString.StringToLong(dateToBeChecked) > 20160620 && (IsXSet(195000047) || IsXSet(195000046)) && year >= 2016)
				bKV = true;
			}
		else
			bKV = true;

			// By operator precedence, 067 receives the gain only when 047 is set and 046 is not.
			if (!IsXSet(195000046) && !IsXSet(195000047) || IsXSet(195000046))
				SetField(195000067, 0);
			else
				SetField(195000067, GetField(195000062));

		// Page 2 is computed only when 046 is set and 047 is not; otherwise it is zeroed and 068
		// is locked.
		if (!IsXSet(195000046) && !IsXSet(195000047) || IsXSet(195000047))
			{
			SetZeroField(195005015, 195005017, 195005027, 195005051, 195005052, 195005056, 195000068);
			SetReadOnlyOnControl(195000068,true, true);
			}
		else
			{
			SetReadOnlyOnControl(195000068, false);

			//Ifyllt taxeringsvärde byggnad
			SetField(195005015, GetField(195005013) + GetField(195005014));
			SetField(195005017, GetField(195005015) * GetField(195005016) / 100);

				//Ifyllt taxeringsvärde tomt
			SetField(195005027, GetField(195005025) * GetField(195005026) / 100);


			//Maximalt uppskovsbelopp
			double tempMax = CTMath.MaxValue(GetField(195005017), GetField(195005027));
			double tempPage1 = CTMath.PosValue(((GetField(195000013) - GetField(195000016) - GetField(195000015)) * (GetField(195000039) / 100)));
			//omsättning
				if (IsXSet(195000051))
					tempPage1 = CTMath.PosValue(GetField(195000013) - GetField(195000016) - GetField(195000015));

			if (tempMax < tempPage1)
				{
				SetField(195005051, GetField(195000062));
				SetField(195005052, tempMax);
				SetField(195005056, tempPage1);
				}
			else
				{
				SetField(195005051, 0);
				SetField(195005052, 0);
				SetField(195005056, 0);
				}

			if (bKV)
				{
				// Kvoteringsregeln
				double rt = GetField(195005051) * GetField(195005052);
				// 195005056 is zeroed when tempMax >= tempPage1; the quota is then 0.
				rt = GetField(195005056) != 0 ? rt / GetField(195005056) : 0;
				SetField(195005070, rt);
				}

			// When the quota is nonzero it replaces the gain as the ceiling for 068.
			if(bKV && IsXSet(195000046))
				{
				double tempMaxinNames = GetField(195000062);
				// Vi vill använda kvoteringsmetoden
				if(GetField(195005070) != 0)
					tempMaxinNames = GetField(195005070);

				if(GetField(195000068) > tempMaxinNames)
					{
					QuickMessage.Show("Slutligt uppskovsbelopp får högst vara lika med vinsten eller enligt kvoteringsregeln på sidan 2 om den beräkningen är lägre.", "", QuickMessage.Type.OK, QuickMessage.Image.Information);
					SetField(195000068, tempMaxinNames);
					}
				}

			double x = GetOneOfTwoValues(195005017, 195005027);
			double y = 0.0;
			if (IsXSet(195000051))
				y = GetField(195000013) - GetField(195000016);
			else
				y = (GetField(195000013) - GetField(195000016)) * (GetField(195000039) / 100);
			// Only the first matching check fires: no deduction when the quota is under 50 000 and
			// x < y, then the 50 000 floor, then the cap at the gain when no quota applies.
			if((GetField(195000068) > 0) && (GetField(195005070) < 50000) && (x < y))
				{
				QuickMessage.Show("Du har inget uppskovsbelopp att göra avdrag för.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning);
				SetField(195000068, 0);
				}
			else if((GetField(195000068) > 0) && (GetField(195000068) < 50000))
				{
				QuickMessage.Show("Minimala uppskovsbeloppet är 50 000 kr.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning);
				SetField(195000068, 0);
				}
			else if(!bKV && (GetField(195000062) > 0) && (GetField(195000068) > GetField(195000062)))
				{
				QuickMessage.Show("Maximala uppskovsbeloppet är " + FormatString.DoubleToString(GetField(195000062)) + " kr enligt de uppgifter som fyllts i på sidan 2.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning);
				SetField(195000068, GetField(195000062));
				}
			}

			// 069 is what remains of the gain after 067 and 068, and it is 0 when neither mode box
			// is set.
			if (IsXSet(195000046) || IsXSet(195000047))
				SetField(195000069, GetField(195000062) - GetField(195000067) - GetField(195000068));
			else
				SetField(195000069, 0);

			// Uppdatera sida 1 i Ink 1:3
			if (rPreviousRemaining != GetField(195000069) || updateInk1 )
				SumLinkedForms(102, 195);
			}

	}
}
