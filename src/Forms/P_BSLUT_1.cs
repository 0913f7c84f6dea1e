/*
 * Worksheet that spreads a deficit amount over the four tax years that follow a start year and
 * carries the unused remainder from row to row. SumAll is the core of it. It first pulls a start
 * year and an amount from form 187 through GetValuesFromNE. Then it fills the year fields, clears
 * and locks the rows from year 2018 on, and runs the carry chain. Edits to the start year, the
 * amount and the used amounts 591000051–053 all end in SumAll. A hyperlink opens form P_1 at a set
 * field.
 */
using System;
using CoreFormModel;
using CoreCommonTypes;
using CoreInfo;
using CoreMainForm;
using CoreSharedResources.Dialogs;
using CommonWinSkattFunctions;
using WinSkattMainClass;
namespace Forms
{
	public class P_BSLUT_1 : WinSkattFormWorksheet
	{
		//Constructor of the class.
		public P_BSLUT_1(long pageNo, long multNo) : base(pageNo, multNo)
		{
		}
		public override int PreProcessForm()
		{
			base.PreProcessForm();
			// The hyperlink text is set before SumAll, so it shows even when the sum changes
			// nothing.
			SetHyperlinkText(591000900, "8.4");
			SumAll();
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
			if (controlNo == 591000020)
			{
				// The accepted range is 2014 to 2017. A year of 0 is not checked, since it comes
				// from an empty or unreadable field.
				double minYear = Double.Parse("2017") - 3;
				double maxYear = Double.Parse("2017");
				double compareValue3 = FormatString.StringToDouble(GetXField(controlNo));
				if (compareValue3 != 0)
				{
					if (compareValue3 < minYear)
					{
						QuickMessage.Show("Du har endast nytta av bilagan för underskott fr.o.m. beskattningsår " + minYear, QuickMessage.Image.Warning);
						// A year outside the range is cleared, not clamped. SumAll then sees an
						// empty start year and clears all the rows.
						SetField(controlNo, null);
					}
					else if (compareValue3 > maxYear)
					{
						QuickMessage.Show("Du har angett ett framtida beskattningsår. I den här versionen tillåts endast beskattningsåren " + minYear + "-" + maxYear, QuickMessage.Image.Warning);
						SetField(controlNo, null);
					}
				}
				
				SumAll();
			}
			else if (controlNo == 591000021)
			{
				if (GetField(controlNo) < 0)
				{
					// Only the size of the amount is kept: -50000 is stored as 50000.
					SetField(controlNo, CoreCommonTypes.CTMath.AbsValue(GetField(controlNo)));
				}
				SumAll();
			}
			else if (controlNo >= 591000051 && controlNo <= 591000053)
			{
				SumAll();
			}

			return 0;
		}
		public override int ProcessRightMouseButtonDown(long controlNo, long choice)
		{
			ProcessButtonClicked(controlNo);
			return 0;
		}
		public override int ProcessLeftButtonClicked(long controlNo)
		{
			
			base.ProcessLeftButtonClicked(controlNo);
			
			if (controlNo == 591000900)
			{
				string formname = "P_1";
				long toctrlnr = 102000064;
				// formNo is found from the form name. multNo starts as the first free instance
				// number and is then narrowed below.
				long formNo = GetFormNoFromHyperlinkText(formname);
				long multNo = GetFirstFreeMultNoInForm(formNo);
				CoreFormModel.Form thisForm = FormModel.GetForm(FormNo, MultNo);
				if (FormExist(formNo) && !CoreInfo.ApplicationInfo.FormInfo.IsMainForm(formNo))
				{
					// A P_1 instance already linked to this form is preferred. Otherwise, for a
					// multiple form where the free number is above 1, the first existing instance
					// is used instead of opening a new one.
					if (FormModel.GetFirstFormLinkedToForm(formNo, thisForm) != null)
					{
						multNo = FormModel.GetFirstFormLinkedToForm(formNo, thisForm).MultNo;
					}
					else if (CoreInfo.ApplicationInfo.FormInfo.IsMultiple(formNo) && multNo > 1)
					{
						multNo = GetFirstMultNoInForm(formNo);
					}
				}
				// The target field number is derived from control 102000064.
				WinSkattMainClass.WinSkattMain.Instance.ShowForm(formNo, 0, CoreMainForm.MainForm.ControlNoToFieldNo(toctrlnr), multNo);
			}
			return 0;
		}
		
		public override void SumAll()
		{
			// Runs on every recalculation, so a matching amount on form 187 can fill the empty
			// start year before the rows are built.
			GetValuesFromNE();
			long outputValue = 0;
			
			string taxYearBalancedCarryToField31 = "2018";
			double dblVal = FormatString.StringToDouble(taxYearBalancedCarryToField31);
			// The used-amount fields are unlocked first. The branches below lock only the rows
			// that reach 2018, so a changed start year frees rows that were locked before.
			SetReadOnlyOnControls(false, false, new long[]{591000051, 591000052, 591000053});
			if (!EmptyField(591000020))
			{
				outputValue = FormatString.StringToInt(GetXField(591000020));
				
				// Start year 2015 gives years 2015, 2016, 2017 and 2018 in fields 030 to 033.
				SetField(591000030, outputValue);
				SetField(591000031, outputValue + 1);
				SetField(591000032, outputValue + 2);
				SetField(591000033, outputValue + 3);
				
			}
			// Field 060 holds the deficit amount and is the first input to the carry chain.
			SetField(591000060, GetField(591000021));
			
			// The comparisons are made as text against "2018". Each rows block below (041/051/061,
			// 042/052/062 and 043/053/063) is cleared and locked once its year reaches 2018. Rows
			// are keyed by the years in 031, 032 and 033, and field 030 also catches the start
			// year itself.
			if (GetXField(591000030) == taxYearBalancedCarryToField31 || GetXField(591000031) == taxYearBalancedCarryToField31)
			{
				SetField(591000041, null);
				SetField(591000051, null);
				SetField(591000061, null);
				
				SetField(591000042, null);
				SetField(591000052, null);
				SetField(591000062, null);
				
				SetField(591000043, null);
				SetField(591000053, null);
				SetField(591000063, null);
				SetShowZero(false, new long[]{591000061});
				SetShowZero(false, new long[]{591000062});
				SetShowZero(false, new long[]{591000063});
				SetReadOnlyOnControls(true, true, new long[]{591000051, 591000052, 591000053});
			}
			else if (GetXField(591000032) == taxYearBalancedCarryToField31)	
			{
				SetField(591000042, null);
				SetField(591000052, null);
				SetField(591000062, null);
				
				SetField(591000043, null);
				SetField(591000053, null);
				SetField(591000063, null);
				SetShowZero(false, new long[]{591000062});
				SetShowZero(false, new long[]{591000063});
				SetReadOnlyOnControls(true, true, new long[]{591000052, 591000053});
			}
			else if (GetXField(591000033) == taxYearBalancedCarryToField31)	
			{
				SetField(591000043, null);
				SetField(591000053, null);
				SetField(591000063, null);
				SetShowZero(false, new long[]{591000063});
				SetReadOnlyOnControl(591000053, true, true);

			}
			
			// With no start year every row is emptied. This runs after the lock branches, which
			// have nothing to match in that case.
			if (EmptyField(591000020))
			{
				SetField(591000030, null);
				SetField(591000031, null);
				SetField(591000041, null);
				SetField(591000051, null);
				SetField(591000061, null);
				SetShowZero(false, new long[]{591000061});
				SetField(591000032, null);
				SetField(591000042, null);
				SetField(591000052, null);
				SetField(591000062, null);
				SetShowZero(false, new long[]{591000062});
				SetField(591000033, null);
				SetField(591000043, null);
				SetField(591000053, null);			
				SetField(591000063, null);
				SetShowZero(false, new long[]{591000063});
			}
			else if (!EmptyField(591000021))
			{
				double compareValue1=0;
				double compareField1=FormatString.StringToDouble(GetXField(591000031));
				// Year 1 receives the whole amount as long as its year is at most 2018. A
				// remainder is worked out only for years before 2018.
				if (compareField1 <= dblVal)
				{
					SetField(591000041, GetField(591000060));
					if (compareField1 < dblVal)
					{
						// Remainder = amount in minus amount used. Example: 100000 in and 30000
						// used gives 70000 in field 061.
						compareValue1 = (GetField(591000041) - GetField(591000051));
						if (compareValue1 <= 0)
						{
							// If usage reaches or exceeds the amount, usage is capped at the
							// amount and the remainder shown is 0. Example: 70000 in and 80000
							// used gives usage 70000 and remainder 0.
							SetField(591000051, GetField(591000041));
							compareValue1 = 0;
							SetShowZero(true, new long[]{591000061});
						}
						SetField(591000061, compareValue1);
					}
				}
				double compareValue2=0;
				double compareField2=FormatString.StringToDouble(GetXField(591000032));
				if (compareField2 <= dblVal)
				{
					// Each row starts from the previous rows remainder, so a remainder flows
					// through 041→061→042→062→043→063.
					SetField(591000042, GetField(591000061));
					if (compareField2 < dblVal)					
					{
						compareValue2 = (GetField(591000042) - GetField(591000052));
						if (compareValue2 <= 0)
						{
							SetField(591000052, GetField(591000042));
							compareValue2 = 0;
							SetShowZero(true, new long[]{591000062});
						}
						SetField(591000062, compareValue2);
					}
				}
				double compareValue3=0;
				double compareField3=FormatString.StringToDouble(GetXField(591000033));
				if (compareField3 <= dblVal)
				{
					SetField(591000043, GetField(591000062));
					if (compareField3 < dblVal)
					{
						compareValue3 = (GetField(591000043) - GetField(591000053));
						if (compareValue3 <= 0)
						{
							SetField(591000053, GetField(591000043));
							compareValue3 = 0;
							SetShowZero(true, new long[]{591000063});
						}
						SetField(591000063, compareValue3);
					}
				}			
				// Linked forms are summed only on this path, not when the start year is empty or
				// the amount is empty.
				SumLinkedForms(102, 591, false);
			}
		}
			
		private void GetValuesFromNE()
		{
			long formNo = 187;
			long multNo = GetFirstMultNoInForm(formNo);
			// A new amount is fetched only while the start year is empty, so a year the user
			// entered is never overwritten. A start year of 2017 is let in as well, so that a zero
			// amount can clear the deficit below.
			if (EmptyField(591000020) || GetXField(591000020) == "2017")//Jämför du med tomt värde, det funkar inte. Isåfall EMPTY(591000020)
			{
				if (FormExist(formNo, multNo))
				{
					if (IsXSet(187005079))
					{
						// The amount is read from the first instance of form 187, and only when
						// that form's control 187005079 is set.
						double dblVal = GetField(187005076, multNo, null);
						if (dblVal != 0)
						{
							// With 2017 already entered, a nonzero amount leaves both fields as
							// they are.
							if (!EmptyField(591000020))
								return;
							SetField(591000020, "2017");
							SetField(591000021, dblVal);
						}
						else if (GetXField(591000020) == "2017")
							SetField(591000021, null);
					}
				}
			}
		}
		
		
	}
}
