/*
 * Same page logic as P_BR_22 for a second balance-report page, on the 586110xxx controls and
 * UpdatePage23. On load, control 586110925 is unchecked and locked when the start-year count
 * equals this page's number, and enabled otherwise. After base.PreProcessForm the page is
 * recalculated. Edits to the listed inputs and choice groups recalculate it again.
 */
using CoreFormModel;
using CoreCommonTypes;
using CommonWinSkattFunctions;
namespace Forms
{
	public class P_BR_23 : P_BR
	{
		//Constructor of the class.
		public P_BR_23(long pageNo, long multNo) : base(pageNo, multNo)
		{
		}
		public override int PreProcessForm()
		{
			// When IsFarProcess is set this block is skipped and 586110925 keeps its state.
			// countBR comes back from SetStartYear by reference and is compared with PageNo.
			if (!IsFarProcess)
			{
				long countBR = 0;
				SetStartYear(ref countBR);
				
				if (countBR == PageNo)
				{
					CheckBoxSetStatus(586110925, false);
					EnableControl(586110925, false);
					
				}
				else //sista året
				{			
					EnableControl(586110925, true);
				}
			}
			
			base.PreProcessForm();
			UpdatePage23();
			return 0;
		}
		public override int PostProcessForm()
		{	
			base.PostProcessForm();
			return 0;
		}

		public override int ProcessControl(long controlNo)
		{
			// Base handling runs before the switch. Controls not listed get no recalculation here.
			base.ProcessControl(controlNo);
			switch (controlNo)
			{
				case 586110003:  //calculated
				case 586110004:  //saved
					ToggleCheckBoxStatusX(controlNo, new long[] {586110003, 586110004});
					UpdatePage23();
					break;
                case 586110010:
                case 586110011:
                case 586110013:
                case 586110014:
                case 586110015:
				case 586110016:
				case 586110017:
				case 586110019:
				case 586110020:
				case 586110021:
				case 586110022:
				case 586110023:
				case 586110024:
				case 586110025:
				case 586110036:
				case 586110050:
				case 586110051:
				case 586110053:
				case 586110054:
				case 586110056:
				case 586110057:
				case 586110058:
					UpdatePage23();
					break;

				case 586110045:  //calculated
				case 586110046:  //saved
				case 586110047:  //return to INKBR
				case 586110048:  //return to INK2S
					// All four alternatives go to ToggleCheckBoxStatusX as one group, together
					// with the clicked one.
					ToggleCheckBoxStatusX(controlNo, new long[] {586110045, 586110046, 586110047, 586110048});
					UpdatePage23();
					break;

				case 586110925:
					UpdatePage23();
					break;
					
			}
			return 0;
		}
		public override int ProcessRightMouseButtonDown(long controlNo, long choice)
		{
			// Right-click is routed to the button-click handler; choice is not used.
			ProcessButtonClicked(controlNo);
			return 0;
		}

	}
}
