/*
 * Car-benefit worksheet. Every time it loads, control 855000004 is enabled. When that control
 * changes, its text for this instance is passed to UpdateBilBilagor.
 */
using CoreFormModel;
using CoreCommonTypes;
using CommonWinSkattFunctions;

namespace Forms
{
	public class P_DRIVMEDELSFORMAN_1 : WinSkattFormWorksheet
	{
		//Constructor of the class.
		public P_DRIVMEDELSFORMAN_1(long pageNo, long multNo) : base(pageNo, multNo)
		{
		}
		public override int PreProcessForm()
		{
			base.PreProcessForm();
			
			EnableControl(855000004, true);
			
			
			
			return 0;
		}
		public override int PostProcessForm()
		{
			base.PostProcessForm();
			return 0;
		}
		public override int ProcessControl(long controlNo)
		{
			base.ProcessControl(controlNo);
			if (controlNo == 855000004)
				UpdateBilBilagor(GetXField(controlNo, MultNo));
			return 0;
		}
		public override int ProcessRightMouseButtonDown(long controlNo, long choice)
		{
			ProcessButtonClicked(controlNo);
			return 0;
		}
	}
}
