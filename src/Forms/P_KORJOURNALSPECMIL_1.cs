/*
 * Mileage worksheet with 22 rows. Each row subtracts a start reading from an end reading, and the
 * total is multiplied by a rate. Field 865000003 can be filled from the first or second field of
 * an instance of form 700, chosen from a three-item context menu. The field is locked while it
 * holds such a value. On load, the same lock follows from the "rbHamtaVardenFranBilaga" status.
 */
using CoreFormModel;
using CoreCommonTypes;
using CommonWinSkattFunctions;
using WinSkattDialogs;

namespace Forms
{
	public class P_KORJOURNALSPECMIL_1 : WinSkattFormWorksheet
	{
		//Constructor of the class.
		public P_KORJOURNALSPECMIL_1(long pageNo, long multNo) : base(pageNo, multNo)
		{
		}
		public override int PreProcessForm()
		{
			base.PreProcessForm();
			EnableControl(865000004, true);
			// Status 1 or 2 locks 865000003. Any other status unlocks it, the same split that
			// GetValueFromForm makes by index.
			if(IsStatusChanged("rbHamtaVardenFranBilaga",1) || IsStatusChanged("rbHamtaVardenFranBilaga",2))
			{
				SetReadOnlyOnControl(865000003, true, true);
			}
			else
			{
				SetReadOnlyOnControl(865000003, false);
			}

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
			switch (controlNo)
			{
				case 865000004:
					UpdateBilBilagor(GetXField(controlNo, MultNo));
					break;
				case 865000015:
				case 865000014:
					// In every row the third field is the fifth field minus the fourth. Example:
					// 12500 - 12380 gives 120. Either input updates the row.
					SetField(865000016, GetField(865000015)-GetField(865000014));
					break;
				case 865000025:
				case 865000024:
					SetField(865000026, GetField(865000025)-GetField(865000024));
					break;
				case 865000035:
				case 865000034:
					SetField(865000036, GetField(865000035)-GetField(865000034));
					break;
				case 865000045:
				case 865000044:
					SetField(865000046, GetField(865000045)-GetField(865000044));
					break;
				case 865000055:
				case 865000054:
					SetField(865000056, GetField(865000055)-GetField(865000054));
					break;
				case 865000065:
				case 865000064:
					SetField(865000066, GetField(865000065)-GetField(865000064));
					break;
				case 865000075:
				case 865000074:
					SetField(865000076, GetField(865000075)-GetField(865000074));
					break;
				case 865000085:
				case 865000084:
					SetField(865000086, GetField(865000085)-GetField(865000084));
					break;
				case 865000095:
				case 865000094:
					SetField(865000096, GetField(865000095)-GetField(865000094));
					break;
				case 865000105:
				case 865000104:
					SetField(865000106, GetField(865000105)-GetField(865000104));
					break;
				case 865000115:
				case 865000114:
					SetField(865000116, GetField(865000115)-GetField(865000114));
					break;
				case 865000125:
				case 865000124:
					SetField(865000126, GetField(865000125)-GetField(865000124));
					break;
				case 865000135:
				case 865000134:
					SetField(865000136, GetField(865000135)-GetField(865000134));
					break;
				case 865000145:
				case 865000144:
					SetField(865000146, GetField(865000145)-GetField(865000144));
					break;
				case 865000155:
				case 865000154:
					SetField(865000156, GetField(865000155)-GetField(865000154));
					break;
				case 865000165:
				case 865000164:
					SetField(865000166, GetField(865000165)-GetField(865000164));
					break;
				case 865000175:
				case 865000174:
					SetField(865000176, GetField(865000175)-GetField(865000174));
					break;
				case 865000185:
				case 865000184:
					SetField(865000186, GetField(865000185)-GetField(865000184));
					break;
				case 865000195:
				case 865000194:
					SetField(865000196, GetField(865000195)-GetField(865000194));
					break;
				case 865000205:
				case 865000204:
					SetField(865000206, GetField(865000205)-GetField(865000204));
					break;
				case 865000215:
				case 865000214:
					SetField(865000216, GetField(865000215)-GetField(865000214));
					break;
				case 865000225:
				case 865000224:
					SetField(865000226, GetField(865000225)-GetField(865000224));
					break;
			}
			// Called after every control, listed or not, so the totals always follow the latest
			// values.
			SumAll();
			return 0;
		}
		public override int ProcessLeftButtonClicked(long controlNo)
		{
			
			base.ProcessLeftButtonClicked(controlNo);
			
			return 0;
		}
		public override int ProcessRightMouseButtonDown(long controlNo, long choice)
		{
			ProcessButtonClicked(controlNo);
			// Besides the button-click path, the shared right-click handler also runs with this
			// form.
			WinSkattFormWorksheet.ProcessRightMouseButtonDown_External(controlNo, choice, this);
			return 0;
		}
		public override void SumAll()
		{
			double dblSum=0;
			// Steps by 10 from 865000016 to 865000226, which covers the 22 row differences.
			for (long x=865000016; x<=865000226; x+=10)
			{
				dblSum+=GetField(x);
			}
			SetField(865000236, dblSum);
			// Total times the rate in 865000233. Example: total 1200 at 2.5 gives 3000.
			SetField(865000246, GetField(865000233) * dblSum);
		}

		public override void GetValueFromForm(long index)
		{
			long firstMultNo = GetFirstMultNoInForm(700);
			long lastMultNo = GetLastMultNoInForm(700);
			long multNo = 1;
			// Only indexes below 3 pick an instance of form 700. If just one instance exists it is
			// used without asking; otherwise the user picks one, and cancelling leaves everything
			// unchanged.
			if(index < 3)
			{
				if(firstMultNo == lastMultNo)
				{
					multNo = firstMultNo;
				}
				else
				{
								
					ChooseMultNo.Open(index);
					multNo = ChooseMultNo.choosenMult;
					if(ChooseMultNo.Cancel)
					{
						return;
					}
				}
			}

			if(index == 1)
			{
				// The value is read from the chosen instance of form 700 and written into this
				// form's own instance.
				SetField(865000003, GetXField(700000002, multNo), MultNo, null); 
				SetReadOnlyOnControl(865000003, true, true);
			}
			else if(index == 2)
			{
				SetField(865000003, GetXField(700000044, multNo), MultNo, null); 
				SetReadOnlyOnControl(865000003, true, true);
			}
			else
			{
				// Any other index only unlocks the field and keeps its current value.
				SetReadOnlyOnControl(865000003, false);
			}
			
			UpdateCtrls();
		}

		

		 public override string[] GetContextButtonPopupItems()
		 {
			// Three labels in a fixed order.
			return new string[] {"Bil 1 från BBF", "Bil 2 från BBF", "Inget" };
		 }

	}
}
