/*
 * Keeps the totals on a worksheet page in step with its amount fields and fills its period fields
 * from the application's fiscal year. PreProcessForm sets the period defaults and then calls
 * SumAll. ProcessControl calls SumAll again after any edit to a field that SumAll reads, and after
 * an edit to either date field. SumAll writes four result fields, and it decides whether 354000070
 * is computed and locked or left for the user to type in. The paired Disable/Enable methods switch
 * groups of fields between read-only and editable.
 */
using CommonWinSkattFunctions;
using System;
using CoreCommonTypes;
using CoreConversionManager;
using CoreFileSerializer;
using CoreFormModel;
using CoreImportExport;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CoreSharedResources;
using CoreTableModel;
using CoreWarningManager;
using Microsoft.Win32;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WinSkattMainClass;

namespace Forms
{
	public class P_2150_1 : WinSkattFormWorksheet
	{
			public P_2150_1(long pageNo, long multNo):base(pageNo, multNo)
			{
		}


        public override int PreProcessForm()
        {

            int returnValue = base.PreProcessForm();
            // The year field gets its default "2017" only when all three period fields are blank.
            // Content in any one of them leaves all three untouched.
            if (GetXField(354000009) == "" && GetXField(354000012) == "" && GetXField(354000013) == "")
            {
                SetField(354000009, "2017");
            }
            GetValueFromForm(1); 
            GetValueFromForm(2);

            // RakenAr is split into a start date and an end date, and only the year part of each
            // is compared. A fiscal year that lies inside one calendar year therefore leaves the
            // date fields alone.
            string rakenAr = WinSkattMain.Instance.AppData.RakenAr;
            string fromDate = "";
            string toDate = "";
            Date.SplitDates(rakenAr, ref fromDate, ref toDate);
            long fromYear = FormatString.StringToLong(Date.GetYearFromFullDate(fromDate));
            long toYear = FormatString.StringToLong(Date.GetYearFromFullDate(toDate));
            // A fiscal year that spans two calendar years is shown as explicit start and end
            // dates. Each date is written only if the user has not edited that field, so manual
            // entries survive every reopening. The year field 354000009 is cleared only together
            // with writing the start date.
            if (fromYear != toYear)
            {
                if (!IsUserChangedField(354000012))
                {
                    SetField(354000012, fromDate);
                    SetField(354000009, "");
                }
                if (!IsUserChangedField(354000013))
                {
                    SetField(354000013, toDate);
                }
            }
            
            // Recomputing here makes 354000044, 354000070, 354000104 and 354000120 match the
            // amount fields before the page is shown.
            SumAll();
            return returnValue;
		}
		/// <summary>
		/// The base handling runs first. The case list covers every field SumAll reads, plus the X
		/// field 354000069, so marking or unmarking it re-evaluates 354000070 at once.
		/// </summary>
		public override int ProcessControl(long controlNo)
		{
			int returnValue = base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 354000012:
                case 354000013:
                    // The date is validated with CheckRYear against the end-date field 354000013
                    // before the totals are refreshed.
                    CheckRYear(controlNo, 354000013);
                    SumAll();
				break;
				case 354000030:
				case 354000031:
				case 354000032:
				case 354000033:
				case 354000034:
				case 354000040:
				case 354000041:
				case 354000042:
				case 354000043:
				case 354000050:
				case 354000051:
				case 354000052:
				case 354000053:
				case 354000060:
				case 354000061:
				case 354000062:
				case 354000063:
				case 354000069:
				case 354000070:
				case 354000100:
				case 354000101:
				case 354000102:
				case 354000103:
				case 354000110:
				case 354000111:
                    SumAll();
				break;
			}
			return returnValue;
		}
		/// <summary>
		/// Runs the base handling and returns 0 whatever the base returned.
		/// </summary>
		public override int ProcessButtonClicked(long controlNo)
		{
			 base.ProcessButtonClicked(controlNo);
			return 0;
		}
		public override void GetValueFromForm(long index)
		{
			switch(index)
			{
				case 1:
					break;
				case 2:
					break;

			}
		}

		/// <summary>
		/// Supplies the two entries of the form's context-button popup menu.
		/// </summary>
		public override string[] GetContextButtonPopupItems()
		{
			return new string[] { "värden från saldobalans.", "värden från bilagor avseende obeskattade reserver."};
		}

		public void GetFromValueFrom_NE_or_NEA()
		{
		}

		public void GetValuesFrom_U1_U234()
		{
		}

		/// <summary>
		/// Makes read-only every amount field that SumAll reads, but not the X field 354000069.
		/// EnableFields_A reverses this using the same list, so the two lists must be changed
		/// together.
		/// </summary>
		public void DisableFields_A()
		{
			SetReadOnlyOnControl(354000030, true, true);
			SetReadOnlyOnControl(354000031, true, true);
			SetReadOnlyOnControl(354000032, true, true);
			SetReadOnlyOnControl(354000033, true, true);
			SetReadOnlyOnControl(354000034, true, true);

			SetReadOnlyOnControl(354000040, true, true);
			SetReadOnlyOnControl(354000041, true, true);
			SetReadOnlyOnControl(354000042, true, true);
			SetReadOnlyOnControl(354000043, true, true);

			SetReadOnlyOnControl(354000050, true, true);
			SetReadOnlyOnControl(354000051, true, true);
			SetReadOnlyOnControl(354000052, true, true);
			SetReadOnlyOnControl(354000053, true, true);

			SetReadOnlyOnControl(354000060, true, true);
			SetReadOnlyOnControl(354000061, true, true);
			SetReadOnlyOnControl(354000062, true, true);
			SetReadOnlyOnControl(354000063, true, true);

			SetReadOnlyOnControl(354000070, true, true);

            SetReadOnlyOnControl(354000100, true, true);
            SetReadOnlyOnControl(354000101, true, true);
            SetReadOnlyOnControl(354000102, true, true);
            SetReadOnlyOnControl(354000103, true, true);

            SetReadOnlyOnControl(354000110, true, true);
            SetReadOnlyOnControl(354000111, true, true);
        }
		public void EnableFields_A()
		{
			SetReadOnlyOnControl(354000030, false, false);
			SetReadOnlyOnControl(354000031, false, false);
			SetReadOnlyOnControl(354000032, false, false);
			SetReadOnlyOnControl(354000033, false, false);
			SetReadOnlyOnControl(354000034, false, false);

			SetReadOnlyOnControl(354000040, false, false);
			SetReadOnlyOnControl(354000041, false, false);
			SetReadOnlyOnControl(354000042, false, false);
			SetReadOnlyOnControl(354000043, false, false);

			SetReadOnlyOnControl(354000050, false, false);
			SetReadOnlyOnControl(354000051, false, false);
			SetReadOnlyOnControl(354000052, false, false);
			SetReadOnlyOnControl(354000053, false, false);

			SetReadOnlyOnControl(354000060, false, false);
			SetReadOnlyOnControl(354000061, false, false);
			SetReadOnlyOnControl(354000062, false, false);
			SetReadOnlyOnControl(354000063, false, false);

			SetReadOnlyOnControl(354000070, false, false);

            SetReadOnlyOnControl(354000100, false, false);
            SetReadOnlyOnControl(354000101, false, false);
            SetReadOnlyOnControl(354000102, false, false);
            SetReadOnlyOnControl(354000103, false, false);

            SetReadOnlyOnControl(354000110, false, false);
            SetReadOnlyOnControl(354000111, false, false);

        }

		/// <summary>
		/// Locks 354000130–354000133, which SumAll never reads or writes. EnableFields_B reverses
		/// it.
		/// </summary>
		public void DisableFields_B()
		{
			SetReadOnlyOnControl(354000130, true, true);
			SetReadOnlyOnControl(354000131, true, true);
			SetReadOnlyOnControl(354000132, true, true);
			SetReadOnlyOnControl(354000133, true, true);
		}
		public void EnableFields_B()
		{
            SetReadOnlyOnControl(354000130, false, false);
            SetReadOnlyOnControl(354000131, false, false);
            SetReadOnlyOnControl(354000132, false, false);
            SetReadOnlyOnControl(354000133, false, false);
        }

		/// <summary>
		/// Writes four derived fields from sums of fixed field groups. Any new amount field must be
		/// added both here and to the case list in ProcessControl.
		/// </summary>
		public override void SumAll()
		{
			double sum_1 = SumFields(new Int64[] { 354000030, 354000031, 354000032, 354000033, 354000034, 354000040, 354000041, 354000042, 354000043 });
			SetField(354000044, sum_1);

            // Example: if 354000050–053 total 500 and 354000060–063 total 200, sum_K8 is 300.
            double sum_K8 = SumFields(new Int64[] { 354000050, 354000051, 354000052, 354000053 }) -
                            SumFields(new Int64[] { 354000060, 354000061, 354000062, 354000063 
                        });

            double sum_2 = SumFields(new Int64[] { 354000100, 354000101, 354000102, 354000103 });

            // When 354000069 is marked with X, 354000070 becomes a locked computed value, sum_1 -
            // sum_2. For example, 1000 - 300 = 700. When unmarked, the field is unlocked and keeps
            // whatever value it already holds.
            if (IsXSet(354000069))
            {
                SetReadOnlyOnControl(354000070, true, true);

                SetField(354000070, sum_1 - sum_2);
            }
            else
            {
                SetReadOnlyOnControl(354000070, false);
            }

            // This must run after 354000070 has been set, because it reads that field back. With
            // the X set, 354000104 therefore equals sum_1: 700 + 300 = 1000.
            SetField(354000104, GetField(354000070) + sum_2);

            // Continuing the sum_K8 example, if 354000110 + 354000111 is 100, then 354000120 = 300
            // - 100 = 200.
            SetField(354000120, sum_K8 - (GetField(354000110) + GetField(354000111)));
        }


        
    }

}
