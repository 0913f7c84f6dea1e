/*
 * Helpers on the form for reading, comparing, clearing and formatting field values, each field
 * addressed by a control number and a multNo that picks an instance of a form. Several methods
 * treat multNo 0 as the current instance and get it from GetMultNo(), while others use the given
 * multNo as it is. The remaining methods fill fields from the tax office dialog, add up a value
 * across linked child form instances, find the main form, name the declaration type, choose a
 * percentage and compute a payment date string.
 */
using System.Windows.Controls;
using System.Windows;
using CoreCommonTypes;
using CoreDataBase;
using CoreFileSerializer;
using CoreFormModel;
using CoreInfo;
using CoreImportExport;
using CoreMain;
using CoreMainForm;
using CorePrintEngine;
using CoreTableModel;
using CoreWarningManager;
using WinSkattInfo;
using WinSkattMainClass;

namespace CommonWinSkattFunctions
{
public partial class WinSkattForm : MainForm
	{
		// fältvärde 1 - fältvärde 2
		public double Diff(long controlNo1, long controlNo2)
		{
			return GetField(controlNo1) - GetField(controlNo2);
		}

		// fältvärde 1 - fältvärde 2
		public double Diff(long controlNo1, long multNo1, long controlNo2, long multNo2)
		{
			return GetField(controlNo1, multNo1) - GetField(controlNo2, multNo2);
		}

		// fältvärde 1/ antal
		public double DivideraMedAntal(long controlNo, long ettAntal)
		{
			// A zero divisor field returns 0 instead of dividing.
			if(GetField(ettAntal) == 0)
			{
				return 0;
			}
			return GetField(controlNo) / GetField(ettAntal);
		}

		// Control är tom ?
		public bool EmptyField(long ControlNo, long multNo = 0)
		{
			if(multNo == 0)
			{
				multNo = GetMultNo();
			}
			// A numeric field counts as empty when it is zero, so a field that holds 0 counts as
			// empty. A text field counts as empty when its text has length zero.
			if(IsNumericFld(ControlNo, multNo))
			{
				if(GetField(ControlNo, multNo) != 0)
				{
					return false;
				}
			}
			else
			{
				if(GetXField(ControlNo, multNo).Length != 0)
				{
					return false;
				}
			}
			return true;
		}

		// Nollställ 1 control
		public void EmptyOneField(long controlNo, long multNo = 0)
		{
			if(multNo == 0)
			{
				multNo = GetMultNo();
			}
			if(IsNumericFld(controlNo, multNo))
			{
				SetField(controlNo, 0.0, multNo);
			}
			else
			{
				SetField(controlNo, "", multNo);
			}
		}

		// Nollställ flera control
		public void EmptyFields(long multNo, params long[] controlNoList)
		{
			// Unlike EmptyOneField, multNo 0 is passed on as it is and is not replaced by the
			// current instance.
			foreach(long co in controlNoList)
			{
				if(IsNumericFld(co, multNo))
				{
					SetField(co, 0.0, multNo);
				}
				else
				{
					SetField(co, "", multNo);
				}
			}
		}

		public static string FormatInput(double value)
		{
			return FormatInput(value, false, false);
		}

		public static string FormatInput(double value, bool trunkt)
		{
			return FormatInput(value, trunkt, false);
		}

		public static string FormatInput(double value, bool trunkt, bool round)
		{
			// Zero formats as an empty string, so a cleared numeric field shows blank.
			if(value == 0 || value == 0.0)
			{
				return "";
			}
			// trunkt is checked before round, so when both are true only the decimals are cut and
			// no rounding happens.
			if(trunkt)
			{
				return FormatString.SetNoOfDecimals(FormatString.ThousandSeparator(FormatString.DoubleToString(value)), 0);
			}
			if(round)
			{
				return FormatString.ThousandSeparator(FormatString.DoubleToString(CTMath.Round(value)));
			}
			return FormatString.ThousandSeparator(FormatString.DoubleToString(value));
		}

		public void GetAdress()
		{
			WinSkattDialogs.Skattekontor.Open();
			// A cancelled dialog leaves all fields untouched.
			if(WinSkattDialogs.Skattekontor.Cancel)
			{
				return;
			}
			long myControlNo = 0;
			long currentForm = WinSkattMain.Instance.ActiveForm.FormNo;
			// The base control number is set only for form 380. The three dialog values then go
			// into the controls base, base+1 and base+2.
			if(currentForm == 380)
			{
				myControlNo = 380000002;
			}
			SetField(myControlNo, WinSkattDialogs.Skattekontor.Namn);
			SetField(myControlNo + 1, WinSkattDialogs.Skattekontor.GataBox);
			SetField(myControlNo + 2, WinSkattDialogs.Skattekontor.Postadress);
			UpdateCtrls();
		}

		public double GetLinkValue(long FatherFormNo, long ChildFormNo, long ControlNo)
		{
			double returnValue = 0;
			// Walks all instances of the child form until the next multNo is 0. It adds ControlNo
			// only from instances linked to the current instance of the father form. For example,
			// linked instances holding 100 and 50 give 150.
			long i = GetFirstMultNoInForm(ChildFormNo);
			while(i != 0)
			{
				if(FormModel.IsLinkedTo(ChildFormNo, i, FatherFormNo, GetMultNo()))
				{
					returnValue = returnValue + GetField(ControlNo, i);
				}
				i = GetNextMultNoInForm(ChildFormNo, i);
			}
			return returnValue;
		}

		public long GetMainForm(FormModel model = null)
		{
			FormModel _model = FormModel;
			if(model != null)
			{
				_model = model;
			}
			Form form;
			// Returns the first form in the list that is a main form, or 0 when there is none.
			for(int i = 0; i < _model.Formlist.Count; i++)
			{
				form = _model.Formlist[i] as Form;
				if(ApplicationInfo.FormInfo.IsMainForm(form.FormNo))
				{
					return form.FormNo;
				}
			}
			return 0;
		}

		public string GetMainFormString()
		{
			// Declaration types 1 to 4 map to titles, and any other value gives an empty string.
			if(((WinSkattAppData)WinSkattMain.Instance.AppData).TypeOfDeclaration == 1)
			{
				return "Allmän självdeklaration";
			}
			else if(((WinSkattAppData)WinSkattMain.Instance.AppData).TypeOfDeclaration == 2)
			{
				return "Bolagsdeklaration";
			}
			else if(((WinSkattAppData)WinSkattMain.Instance.AppData).TypeOfDeclaration == 3)
			{
				return "Stiftelsedeklaration";
			}
			else if(((WinSkattAppData)WinSkattMain.Instance.AppData).TypeOfDeclaration == 4)
			{
				return "Handelsbolagsdeklaration";
			}
			return "";
		}


		/// <summary>
		/// Returnerar ett av två värden
		/// Om fieldTwo är större än 0 returneras fieldTwo ekskaa
		/// else returneras fieldOne
		/// </summary>
		public double GetOneOfTwoValues(long fieldOne, long fieldTwo)
		{
			return GetOneOfTwoValues(fieldOne, fieldTwo, 0);
		}
		public double GetOneOfTwoValues(long fieldOne, long fieldTwo, long multNo)
		{
			if(multNo == 0)
			{
				multNo = GetMultNo();
			}
			// fieldTwo wins when it is positive or marked to show zero, so a zero shown on purpose
			// overrides fieldOne. A negative value falls back to fieldOne.
			if(GetField(fieldTwo, multNo) > 0 || IsShowZero(fieldTwo, multNo))
			{
				return GetField(fieldTwo, multNo);
			}
			return GetField(fieldOne, multNo);
		}

		/// <summary>
		/// Each field is read with its own multNo, and 0 is not replaced here.
		/// </summary>
		public double GetOneOfTwoValues(long fieldOne, long fieldTwo, long multNofieldOne, long multNoFieldTwo)
		{
			if(GetField(fieldTwo, multNoFieldTwo) > 0 || IsShowZero(fieldTwo, multNoFieldTwo))
			{
				return GetField(fieldTwo, multNoFieldTwo);
			}
			return GetField(fieldOne, multNofieldOne);
		}

		public double GetLoneSkattPercent(long TaxYearCNo, long RYearCNo)
		{
			double loneSkattProcent = 0;
			string taxYear = GetXField(RYearCNo);
			// "X" in the first field picks the higher rate. Otherwise the first four characters of
			// the year field are read as a year, which expects at least four characters when the
			// field is not empty. A year below 1998 picks the lower rate, and an empty year picks
			// the higher rate.
			if(GetXField(TaxYearCNo) == "X")
			{
				loneSkattProcent = 0.2426;
			}
			else if(taxYear.Length != 0 && FormatString.StringToLong(taxYear.Substring(0, 4)) < 1998)
			{
				loneSkattProcent = 0.2242;
			}
			else
			{
				loneSkattProcent = 0.2426;
			}
			return loneSkattProcent;
		}

		public static string GetFirstPayDate(long year, long month, long day)
		{
			// The month moves three ahead, and October to December wrap into January to March of
			// the next year. A month outside 1 to 12 stays unchanged.
			switch(month - 1)
			{
				case 11:
					{
						year = year + 1;
						month = 3;
						break;
					}
				case 10:
					{
						year = year + 1;
						month = 2;
						break;
					}
				case 9:
					{
						year = year + 1;
						month = 1;
						break;
					}
				default:
					{
						if(month >= 1 && month <= 12)
						{
							month = month + 3;
						}
						break;
					}
			}
			// A day before 12 becomes the 12th, or the 17th in months 1 and 8. Any later day
			// becomes the 26th, or the 27th in December.
			if(day < 12)
			{
				if(month == 1 || month == 8)
				{
					day = 17;
				}
				else
				{
					day = 12;
				}
			}
			else
			{
				if(month == 12)
				{
					day = 27;
				}
				else
				{
					day = 26;
				}
			}
			string monthstr;
			// Only the month is padded to two digits, since each possible day already has two. For
			// example, month 11 and day 5 give the next year followed by "-02-12".
			if(month < 10)
			{
				monthstr = "0" + FormatString.LongToString(month);
			}
			else
			{
				monthstr = FormatString.LongToString(month);
			}
			return FormatString.LongToString(year) + "-" + monthstr + "-" + FormatString.LongToString(day);
		}
	}
}
