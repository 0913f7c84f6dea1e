/*
 * Runs one balance-report page. On load it sets up control 586105925 from the start-year count,
 * then recalculates the page with UpdatePage22. Whenever one of the listed inputs or choice boxes
 * changes, it recalculates again. The enable state is set before base.PreProcessForm, and
 * UpdatePage22 runs after it.
 */
using CoreFormModel;
using CoreCommonTypes;
using CommonWinSkattFunctions;
namespace Forms
{
	public class P_BR_22 : P_BR
	{
		//Constructor of the class.
		public P_BR_22(long pageNo, long multNo) : base(pageNo, multNo)
		{
		}
		public override int PreProcessForm()
		{
			// When IsFarProcess is set this block is skipped and 586105925 keeps its current
			// state. Otherwise SetStartYear fills countBR, and if that count equals this page's
			// number the box is unchecked and locked.
			if (!IsFarProcess)
			{
				long countBR = 0;
				SetStartYear(ref countBR);
				
				if (countBR == PageNo)
				{
					CheckBoxSetStatus(586105925, false);
					EnableControl(586105925, false);
					
				}
				else //sista året
				{			
					EnableControl(586105925, true);
				}
			}
			base.PreProcessForm();
			UpdatePage22();
			return 0;
		}
		public override int PostProcessForm()
		{	
			base.PostProcessForm();
			return 0;
		}

		public override int ProcessControl(long controlNo)
		{
			// Base handling always runs first. Only the cases below add a recalculation; any other
			// control gets base handling alone.
			base.ProcessControl(controlNo);
			switch (controlNo)
			{
				case 586105003:  //calculated
				case 586105004:  //saved
					// The clicked box and its whole group are passed to ToggleCheckBoxStatusX
					// before the page is recalculated.
					ToggleCheckBoxStatusX(controlNo, new long[] {586105003, 586105004});
					UpdatePage22();
					break;
                case 586105010:
                case 586105011:
                case 586105013:
                case 586105014:
                case 586105015:
				case 586105016:
				case 586105017:
				case 586105019:
				case 586105020:
				case 586105021:
				case 586105022:
				case 586105023:
				case 586105024:
				case 586105025:
				case 586105036:
				case 586105050:
				case 586105051:
				case 586105053:
				case 586105054:
				case 586105056:
				case 586105057:
				case 586105058:
					UpdatePage22();
					break;

				case 586105045:  //calculated
				case 586105046:  //saved
				case 586105047:  //return to INKBR
				case 586105048:  //return to INK2S
					ToggleCheckBoxStatusX(controlNo, new long[] {586105045, 586105046, 586105047, 586105048});
					UpdatePage22();
					break;

				case 586105925:
					UpdatePage22();
					break;
					
			}
			return 0;
		}
		public override int ProcessRightMouseButtonDown(long controlNo, long choice)
		{
			// A right-click goes down the same path as a button click; choice is ignored.
			ProcessButtonClicked(controlNo);
			return 0;
		}

	}
}
