/*
 * Runs page 1 of the form 204 worksheet. On opening it stamps the barcode and writes the income
 * period into both the 2040000xx and the 2040050xx date fields. Editing 204000060 runs a
 * percentage check; any other control recalculates the two page totals.
 */
using CoreInfo;
using CommonWinSkattFunctions;
using System;
using WinSkattMainClass;

namespace Forms
{
	public class P_3SU_1 : WinSkattFormWorksheet
	{
		public P_3SU_1(Int64 pageNo, Int64 multNo)
			: base(pageNo, multNo)
		{
		}

		public override int PreProcessForm()
		{
            base.PreProcessForm();

			// Streckkod
			this.SetField(204000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(204, "1"));

			//Sätt benämningar
			if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
			{
				String[] periodDates = WinSkattMain.Instance.AppData.RakenAr.Split('-');
                this.SetField(204000002, periodDates[0]);// N3
                this.SetField(204000003, periodDates[1]);
                this.SetField(204005002, periodDates[0]);// N4
                this.SetField(204005003, periodDates[1]);
            }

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
				case 204000060:
					CheckPercent(controlNo, 0);
					break;
				default:
					UpdatePage1();
					break;
			};
			return 0;
		}

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }

        /// <summary>
        /// Totals come from GetLoopValues over 204000070–204000076 and 204000080–204000086; since
        /// every non-percent control lands here, even edits to the total fields recompute them.
        /// </summary>
        private void UpdatePage1()
		{
			//Summera Utnyttjade Omstruktureringskostnader
			SetField(204000077, GetLoopValues(204000070, 204000076, 1));

			//Summera Kvarvarande Omstruktureringsvärden
			SetField(204000087, GetLoopValues(204000080, 204000086, 1));
		}
	}
}
