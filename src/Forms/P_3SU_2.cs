/*
 * Prepares page 2 of the form 204 worksheet on opening: the barcode with page argument "2", the
 * income period split from RakenAr and the taxpayer's PersonNo; control events do nothing beyond
 * the base handling.
 */
using CoreInfo;
using CommonWinSkattFunctions;
using System;
using WinSkattMainClass;

namespace Forms
{
	public class P_3SU_2 : WinSkattFormWorksheet
	{
		public P_3SU_2(Int64 pageNo, Int64 multNo)
			: base(pageNo, multNo)
		{
		}

		public override int PreProcessForm()
		{
            base.PreProcessForm();
			// Streckkod
            this.SetField(204005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(204, "2"));

			//Sätt benämningar
			if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
			{
				// As on page 1, a non-empty RakenAr must contain a hyphen; page 1 writes these
				// same two fields too.
				String[] periodDates = WinSkattMain.Instance.AppData.RakenAr.Split('-');
				this.SetField(204005002, periodDates[0]); //Period ååååmmdd - 
				this.SetField(204005003, periodDates[1]); //Period ååååmmdd
			}

			//Sätt automatiskt personnr, dock utan sekelindikator
			this.SetField(204005020, WinSkattMain.Instance.BasInfo.PersonNo);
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
			return 0;
		}

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }

        private void UpdatePage2()
		{
		}
	}
}
