/*
 * Keeps a 27-row ledger of share transactions. Each row has eight controls: name, date, action,
 * count change, running count, amount, running amount and average. ProcessControl finds the edited
 * column, checks or corrects the value, then passes the row's last control to ProcessOneRow.
 * ProcessOneRow seeds that row from the row above when both rows share a name. It then updates
 * each following row with that name through UpdateOneRow. Action cells get a right-click menu; a
 * choice writes the action and reruns ProcessControl.
 */
namespace Forms
{
	using System;
	
#region Namespace referenser

using CoreSharedResources.Dialogs;
using System.Windows.Controls;
using CoreFormModel;
using CoreEventManager;
using CorePrintEngine;
using CoreCommonTypes;
using CoreMainForm;
using CommonWinSkattFunctions;

#endregion

public class P_BAAHB_2 : P_BAAHB
{
public P_BAAHB_2(long pageNo, long multNo) : base(pageNo, multNo)
	{
	}

public override int PreProcessForm()
	{
	base.PreProcessForm();

		#region Initialization
		// Registers the popup menu on the action cell of each row: the 27 controls from 548005003
		// to 548005211, eight apart. The same set is listed again in the right-click and menu-item
		// methods, so all three must change together.
		for (long controlNo = 548005003; controlNo <= 548005211; controlNo = controlNo + 8)
			{
			InitializePopupMenu(controlNo);
			}
		#endregion
		
		return 0;
	}

public override int PostProcessForm()
	{
	base.PostProcessForm();

		#region Kontorollntab Initialization	
		UpdateAnskaffVarde();
		#endregion Kontorollntab Initialization
		
		return 0;
	}
//Vid ändring i textfält
public override int ProcessControl(long controlNo)
	{
	base.ProcessControl(controlNo);
	
	long fieldNo = CoreMainForm.MainForm.ControlNoToFieldNo(controlNo);
		
	// Control 548005501 lies past the row grid and gets only base processing.
	if (controlNo == 548005501)
		{
		return 0;
		}

	// The column comes from the field number modulo 8. Fixed offsets on the control number then
	// reach the row's last control; for example, a count edit at 548005012 recalculates from
	// 548005016.
	switch (fieldNo % 8)
		{
		case 1:
			// A name of " or + copies the name from the row above; the first row has no row above
			// to copy from.
			if (controlNo > 548005008 && (GetXField(controlNo) == "\"" || GetXField(controlNo) == "+"))
				{
				SetField(controlNo, GetXField(controlNo - 8));
				}
			ProcessOneRow(controlNo + 7);
			break;

		case 2:
			CheckDate(controlNo);
			break;

		case 3:
			// An unknown action is reported and left in place, and this column starts no
			// recalculation. A bare K is expanded to Köp.
			if (!ValidAction(GetXField(controlNo)))
				{
				QuickMessage.Show("Felaktig händelse", QuickMessage.Image.Exclamation);
				break;
				}

			if (GetXField(controlNo).ToUpper(System.Globalization.CultureInfo.CurrentUICulture) == "K")
				{
				SetField(controlNo, "Köp");
				}
			
			break;
				
		case 4:
			//Köp antal och kurs positivt
			if (GetXField(controlNo - 1).ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "KÖP")
				{
				if (GetField(controlNo) < 0)
					{
					QuickMessage.Show("Eftersom transaktionen är ett 'Köp' kommer WinSkatt att korrigera värdet så att det redovisas positivt.", QuickMessage.Image.Exclamation);
					SetField(controlNo, CTMath.AbsValue(GetField(controlNo)));
					}
				}
			//Försäljning antal och kurs negativt
			if (GetXField(controlNo - 1) == ("Förs") || GetXField(controlNo - 1) == ("förs") || GetXField(controlNo - 1) == ("FÖRS"))
				{
				if (GetField(controlNo) > 0)
					{
					QuickMessage.Show("Eftersom transaktionen är en 'Försäljning' kommer WinSkatt att korrigera värdet så att det redovisas negativt.", QuickMessage.Image.Exclamation);
					SetField(controlNo, -GetField(controlNo));
					}
				}
			ProcessOneRow(controlNo + 4);
			break;
				
		case 5:
			ProcessOneRow(controlNo + 3);
			break;
			

		case 6:
			//Köp antal och belopp positivt
			if (GetXField(controlNo - 3).ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "KÖP")
				{
				if (GetField(controlNo) < 0)
					{
					QuickMessage.Show("Eftersom transaktionen är ett 'Köp' kommer WinSkatt att korrigera värdet så att det redovisas positivt.", QuickMessage.Image.Exclamation);
					SetField(controlNo, CTMath.AbsValue(GetField(controlNo)));
					}
				}
			//Försäljning antal och belopp negativt
			if (GetXField(controlNo - 3).ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "FÖRS")
				{
				if (GetField(controlNo) > 0)
					{
					QuickMessage.Show("Eftersom transaktionen är en 'Försäljning' kommer WinSkatt att korrigera värdet så att det redovisas negativt.", QuickMessage.Image.Exclamation);
					SetField(controlNo, -GetField(controlNo));
					}
				}
			ProcessOneRow(controlNo + 2);
			break;

		case 7:
			ProcessOneRow(controlNo + 1);
			break;
			
		case 0:
			ProcessOneRow(controlNo);
			break;

		default:
			break;
		}
			
	return 0;
	}

//Högerklick
public override int ProcessRightMouseButtonDown(long controlNo, long choice)
	{
	ProcessButtonClicked(controlNo);
	
	// For action cells, choices 1 to 6 follow the item order from
	// ProcessDynamicContextPopUpMenuItems, and the written action is processed as if typed. Other
	// controls go to the shared worksheet handler.
	if (controlNo == 548005003 || controlNo == 548005011 || controlNo == 548005019 || controlNo == 548005027 || controlNo == 548005035 || 
		controlNo == 548005043 || controlNo == 548005051 || controlNo == 548005059 || controlNo == 548005067 || controlNo == 548005075 || 
		controlNo == 548005083 || controlNo == 548005091 || controlNo == 548005099 || controlNo == 548005107 || controlNo == 548005115 || 
		controlNo == 548005123 || controlNo == 548005131 || controlNo == 548005139 || controlNo == 548005147 || controlNo == 548005155 || 
		controlNo == 548005163 || controlNo == 548005171 || controlNo == 548005179 || controlNo == 548005187 || controlNo == 548005195 || controlNo == 548005203 || controlNo == 548005211)
	
		{
		switch (choice)
			{
			case 1:
				SetField(controlNo, "IB");
				ProcessControl(controlNo);
				break;
				
			case 2:
				SetField(controlNo, "Köp");
				ProcessControl(controlNo);
				break;
			
			case 3:
				SetField(controlNo, "Förs");
				ProcessControl(controlNo);
				break;
			
			case 4:
				SetField(controlNo, "Split");
				ProcessControl(controlNo);
				break;
				
			case 5:
				SetField(controlNo, "N");
				ProcessControl(controlNo);
				break;

			case 6:
				SetField(controlNo, "F");
				ProcessControl(controlNo);
				break;
			}
		}
	else
		{
		WinSkattFormWorksheet.ProcessRightMouseButtonDown_External(controlNo, choice, this);
		}

	return 0;
	}

public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
	{
	// Stays null for every control outside the action column.
	string[] contextPopUpMenuItems = null;

	if (controlNo == 548005003 || controlNo == 548005011 || controlNo == 548005019 || controlNo == 548005027 || controlNo == 548005035 || 
		controlNo == 548005043 || controlNo == 548005051 || controlNo == 548005059 || controlNo == 548005067 || controlNo == 548005075 || 
		controlNo == 548005083 || controlNo == 548005091 || controlNo == 548005099 || controlNo == 548005107 || controlNo == 548005115 || 
		controlNo == 548005123 || controlNo == 548005131 || controlNo == 548005139 || controlNo == 548005147 || controlNo == 548005155 || 
		controlNo == 548005163 || controlNo == 548005171 || controlNo == 548005179 || controlNo == 548005187 || controlNo == 548005195 || controlNo == 548005203 || controlNo == 548005211)

		{
		contextPopUpMenuItems = new string[] { "IB - Ingående balans", "Köp", "Förs - Försäljning", "Split", "N - Nyemission", "F - Fondemission" };
		}
	
	return contextPopUpMenuItems;
	}

/// <summary>
/// Takes a row's last control and does nothing for an empty name. Totals carry only through
/// adjacent rows with the same name. The row is seeded from the previous row's running count
/// (controlNo - 11) and running amount (controlNo - 9) when that row has the same name, and from
/// zero otherwise.
/// </summary>
public void ProcessOneRow(long controlNo)
	{
	string currentStockName = GetXField(controlNo - 7);
	double sum_antal = 0;
	double sum_kr = 0;
	
	long firstNo = 548005008;
	long lastNo = 548005216;
	
	if (currentStockName != "")
		{
		string lastStockName;
	
		if (controlNo > firstNo)
			{
			lastStockName = GetXField(controlNo - 15);
			
			if (lastStockName == currentStockName)
				{
				sum_antal = GetField(controlNo - 11);
				sum_kr = GetField(controlNo - 9);
				}
			}
		UpdateOneRow(controlNo, sum_antal, sum_kr);
		
		if (controlNo < lastNo)
			{
			controlNo += 8;
			
			lastStockName = GetXField(controlNo - 7);

			// The loop stops before the last row (548005216), so the check after it updates that
			// row when the run reaches it.
			while (lastStockName == currentStockName && controlNo < lastNo)
				{
				sum_antal = GetField(controlNo - 11);
				sum_kr = GetField(controlNo - 9);
				UpdateOneRow(controlNo, sum_antal, sum_kr);	

				controlNo += 8;

				lastStockName = GetXField(controlNo - 7);
				}
			}

		if (controlNo == lastNo && GetXField(controlNo - 7) == currentStockName && GetXField(controlNo - 15) == currentStockName)
			{
			sum_antal = GetField(controlNo - 11);
			sum_kr = GetField(controlNo - 9);
			
			UpdateOneRow(controlNo, sum_antal, sum_kr);	
			}
		}
	}

public bool IsSold(long controlNo, double lastTotalNo)
	{
	// A row counts as a sale when its action is FÖRS, F or empty, its count change is negative and
	// the earlier running count is positive.
	string action = GetXField(controlNo -5).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
		
	if (action == ("FÖRS") || action == ("F") || action.Length == 0)
		{
		if (GetField(controlNo - 4) < 0 && lastTotalNo > 0)
			{
			return true;
			}
		}
	return false;
	}

public void UpdateOneRow(long controlNo, double lastTotalNo, double lastTotalKr)
	{
	// The running count is the previous total plus this row's change, passed through
	// CTMath.PosValue.
	SetField(controlNo - 3, CTMath.PosValue(lastTotalNo + GetField(controlNo - 4)));

	if (IsSold(controlNo, lastTotalNo))
		{			
		// For a sale, the amount is replaced by its share of the average cost. For example, 100
		// shares costing 5000 and a change of -20 give 5000 / 100 * -20 = -1000, so the running
		// amount becomes 4000, the count 80 and the average 50.
		SetField(controlNo - 2, CTMath.RoundDown(lastTotalKr / lastTotalNo * GetField(controlNo - 4)));
		}
	
	SetField(controlNo - 1, CTMath.PosValue(lastTotalKr + GetField(controlNo - 2)));
	// A zero or negative running count sets the average to 0 instead of dividing by it.
	if (GetField(controlNo - 3) > 0)
		{
		SetField(controlNo, CTMath.PosValue(GetField(controlNo - 1) / GetField(controlNo - 3)));
		}
	else
		{
		SetField(controlNo, 0);
		}
	}

public static bool ValidAction(string s)
	{
	// Accepts K, KÖP, F, FÖRS, IB, SPLIT, N or an empty string, compared in upper case under the
	// invariant culture.
	s = s.ToUpper(System.Globalization.CultureInfo.InvariantCulture);

	if (s == "K" || s == "KÖP" || s == "F" || s == "FÖRS")
		{
		return true;
		}
	else if (s == "IB" || s == "SPLIT" || s == "N" || s == "F" || s == "")
		{
		return true;
		}
	else
		{
		return false;
		}
	}
}
}
