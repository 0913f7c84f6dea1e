/*
 * Runs worksheet form 216. On opening, it fills header fields from the application's fiscal-year
 * string, sets a rate field, labels hyperlinks and builds popup menus. Afterwards, edits to the
 * control numbers listed in ProcessControl lead to SumAll. SumAll pulls totals from linked
 * multiples of other forms into local fields, which are read-only while a link exists. It then
 * nets those fields into one signed total split across 216000066 and 216000067, and re-sums form
 * 182 when that pair changes. The click handlers open a target form, preferring the multiple
 * already linked to this one.
 */
#region Using Directives
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using CoreMainForm;
using CoreCommonTypes;
using CoreDataBase;
using CoreInfo;
using CoreFormModel;
using CoreFormMode;
using CoreTableModel;
using CoreFileSerializer;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreUtilities;
#endregion Using Directives

namespace Forms
	{
		public class P_2SP4_1 : WinSkattFormWorksheet
		{
			public P_2SP4_1(long pageNo, long multNo) : base(pageNo, multNo) { }

			/// <summary>
			/// Process the form when it first opens.
			/// </summary>
			public override int PreProcessForm()
			{
				base.PreProcessForm();

				// Field 216000799 gets the worksheet bar code that ApplicationInfo holds for form
				// 216 with the argument "1".
				SetField(216000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(216, "1"));

				// The guard skips the split for an empty fiscal-year string, leaving 216000002 and
				// 216000003 untouched. For a dash-separated value, the part before the first dash
				// goes to 216000002 and the part after it to 216000003; parts after a second dash
				// are ignored.
				if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
				{
					//Copy the fiscal year to the form
					string[] RakAr = WinSkattMain.Instance.AppData.RakenAr.Split('-');
					SetField(216000002, RakAr[0]);
					if (RakAr.Length > 1)
						SetField(216000003, RakAr[1]);
				}

				// The first four characters of the fiscal year are parsed as the calendar year; a
				// fiscal year shorter than four characters gives 0, which is treated like 2017 and later below.
				long CalendarYear = WinSkattMain.Instance.AppData.RakenAr.Length >= 4 ? long.Parse(WinSkattMain.Instance.AppData.RakenAr.Substring(0, 4)) : 0;

				// For calendar years before 2017, this value is used directly: 0.0027 × 0.72 × 100
				// = 0.1944, which rounds to 0.19 in field 216000005.
				double fEskattFRopp = 0.0027;

				//sänkt max-värde till 0.5%--6d fr.o.m. 2017-01-01
				if (CalendarYear >= 2017|| CalendarYear == 0)
				{
					// If MaxValue yields 0.005, the rate written below becomes 0.005 × 0.72 × 100
					// = 0.36.
					fEskattFRopp = CTMath.MaxValue(0.0027, 0.005);
				}

				// The computed rate is written only when the user has not edited 216000005, so a
				// manual rate survives each reopening of the form.
				if (!IsUserChangedField(216000005))
				{
					//avkastningsskattesatsen i procent X (72% av aktuell R/P-skatt) = skatte-%-satsen att använda i formlär 2SP4-1
                    SetField(216000005, CTMath.RoundDecimals(2, fEskattFRopp * 0.72 * 100));
				}

				// This runs before SumAll so that, while form 241 is linked, 216000041 and
				// 216000043 already carry its values and are locked.
				GetValuesFromN3B();

				// The checkbox pairs 216000130/131 and 216000132/133 are flagged as user-changed
				// before the first sum; ProcessControl later toggles each pair through
				// ToggleCheckBoxStatusX.
				SetUserChangedField(216000130, true);
				SetUserChangedField(216000131, true);
				SetUserChangedField(216000132, true);
				SetUserChangedField(216000133, true);
				
				SumAll();

				// These labels are read back by GetHyperlinkText in the click handlers.
				// GetFormNoFromHyperlinkText turns them into the target form number, so changing a
				// label changes where the link leads.
				SetHyperlinkText(216000902, ("N8"));
				SetHyperlinkText(216000900, ("N4"));
				SetHyperlinkText(216000905, ("BAA"));
				SetHyperlinkText(216000906, ("K7/K8"));
				SetHyperlinkText(216000901, ("N3B"));

				string K7orKform = string.Empty;
				// Each menu entry reads either "create" or "go to", depending on whether form 115
				// or form 245 already exists.
				if (!FormExist(115))
				{
					K7orKform = "Skapa ny bilaga K7";
				}
				else 
				{
					K7orKform = "Gå till bilaga K7";
				}

				string K8orNform = string.Empty;
				if (!FormExist(245))
				{
					K8orNform = "Skapa ny bilaga K8";
				}
				else
				{
					K8orNform = "Gå till bilaga K8";
				}

				// The popup attached to 216000906 has the K7 entry first and the K8 entry second.
				// ProcessRightMouseButtonDown treats choice 1 as K7 and any other choice as K8.
				InitializePopupMenu(0, 0, ToArray(K7orKform, K8orNform), true, new long[] { 216000906 });
				// Control 216000012 gets a dynamic menu whose single item is built in
				// ProcessDynamicContextPopUpMenuItems.
				InitializePopupMenu(216000012);

				return 0;
			}

			/// <summary>
			/// Process the form after it is opened and calculated.
			/// </summary>
			public override int PostProcessForm()
			{
				base.PostProcessForm();

				return 0;
			}
			
			/// <summary>
			/// Process all control logic.
			/// </summary>
			/// <param name="controlNo">ControlNo that has been modified.</param>
			public override int ProcessControl(long controlNo)
			{
				base.ProcessControl(controlNo);

				// Edits to controls not listed here change nothing beyond the base handler.
				switch (controlNo)
				{
					//Sum data in table
					case 216000005:
					case 216000006:
					case 216000007:
					case 216000010:
					case 216000011:
					case 216000012:
					case 216000013:
					case 216000014:
					case 216000020:
					case 216000021:
					case 216000022:
					case 216000023:
					case 216000024:
					case 216000025:
					case 216000026:
					case 216000027:
					case 216000028:
					case 216000030:
					case 216000031:
					case 216000034:
					case 216000035:
					case 216000040:
					case 216000041:
					case 216000042:
					case 216000043:
					case 216000044:
					case 216000045:
					case 216000046:
					case 216000047:
					case 216000060:
					case 216000061:
					case 216000062:
					case 216000063:
					case 216000064:
					case 216000065:
					// 216000115 and 216000917 are in this list because SumAll uses them for the
					// extra text and remainder fields 216000911–216000917.
					case 216000115: //Negative anskaffningsutgift k7
					case 216000917: //Tidigare års deklarerade intäkt
					case 216000952:
					case 216000960:
						SumAll();
						break;

					case 216000032:
					case 216000033:
						SumAll();
						// After the local sum, linked forms are recalculated through
						// SumLinkedForms with 216 and 545.
						SumLinkedForms(216, 545, true);
						break;

					//Check valid date
					case 216000052:
						// CheckDate is run on 216000052 with 0 as its second argument.
						CheckDate(controlNo, 0);
						break;

					case 216000059:
						// 216000059 feeds 216000061; see MoveValues.
						MoveValues();
						break;

					//Save values for N3B
					case 216000130:
					case 216000131:
						// Each pair is passed to ToggleCheckBoxStatusX together with the control
						// that changed.
						ToggleCheckBoxStatusX(controlNo, 216000130, 216000131);
						break;
					case 216000132:
					case 216000133:
						ToggleCheckBoxStatusX(controlNo, 216000132, 216000133);
						break;

					default:
						break;
				}

				return 0;
			}

			/// <summary>
			/// Add items to context popup menu, implement by deriving in specific form 
			/// </summary>
			public override string[] GetContextButtonPopupItems()
			{
				// This single item is the text the base class shows in the context button popup
				// for this form.
				return new string[] { "värden från avskrivningsbilagor." };
			}

			/// <summary>
			/// Process Left single-click button
			/// </summary>
			/// <param name="controlNo">ControlNo that has been modified.</param>
			public override int ProcessLeftButtonClicked(long controlNo)
			{
				base.ProcessLeftButtonClicked(controlNo);

				switch (controlNo)
				{
					case 216000900:
					case 216000901:
					case 216000902:
					case 216000905:
						{
							string blankettNr = GetHyperlinkText(controlNo);
							long fieldNrToJumpTo = 0;

							// 216000901 falls to the default branch and so targets field 241000003
							// on N3B.
							switch (controlNo)
							{
								//N8
								case 216000902: fieldNrToJumpTo = 223000020;
									break;

								//N4
								case 216000900: fieldNrToJumpTo = 242000016;
									break;

								//BAA
								case 216000905: fieldNrToJumpTo = 545000008;
									break;

								//N3B
								default: fieldNrToJumpTo = 241000003;
									break;
							}

							// The target multiple defaults to the first free multiple number,
							// which opens a new instance. If the target form exists and is not a
							// main form, a multiple already linked to this form wins. Failing
							// that, for a multiple form whose first free number is above 1, the
							// first existing multiple is used instead.
							long foreignFormNo = GetFormNoFromHyperlinkText(blankettNr);
							long firstMultNo = GetFirstFreeMultNoInForm(foreignFormNo);
							Form thisForm = FormModel.GetForm(FormNo, MultNo);
							if (FormExist(foreignFormNo) && !ApplicationInfo.FormInfo.IsMainForm(foreignFormNo))
							//Check what kind of a relation foreignform has SE->FR->XX
							{
								//check if foreignform is linked to current
								if (FormModel.GetFirstFormLinkedToForm(foreignFormNo, thisForm) != null)
								{
									firstMultNo = FormModel.GetFirstFormLinkedToForm(foreignFormNo, thisForm).MultNo;
								}
								else if (ApplicationInfo.FormInfo.IsMultiple(foreignFormNo) && firstMultNo > 1)
								{
									firstMultNo = GetFirstMultNoInForm(foreignFormNo);
								}
							}
							// The control number is converted to a field number so ShowForm can
							// scroll to that field.
							WinSkattMain.Instance.ShowForm(foreignFormNo, 0, MainForm.ControlNoToFieldNo(fieldNrToJumpTo), firstMultNo);
						}
						break;
				}

				return 0;
			}

			/// <summary>
			/// Process Right single-click button
			/// </summary>
			/// <param name="controlNo">ControlNo that has been modified.</param>
			public override int ProcessRightMouseButtonDown(long controlNo, long choice)
			{
				//Reset the Button
				ProcessButtonClicked(controlNo);

				// Control 216000012 does not navigate. When form 183 multiple 1 is linked to this
				// form, it copies 183005053 from that multiple and then re-sums.
				if (controlNo == 216000012)
				{
					if (FormModel.IsLinkedTo(183, 1, 216, 1))
					{
						SetField(controlNo, GetField(183005053, 1), 1);
					}
					SumAll();
				}
				else
				{
					string importtext = GetHyperlinkText(controlNo);
					long fieldNrToJumpTo = 0;

					// The label "K7/K8" is split on '/', so index 0 is "K7" and index 1 is "K8";
					// choice 1 selects K7 and its field 115000050.
					string[] hyperlinktexts = importtext.Split('/');

					if (choice == 1)
					{
						fieldNrToJumpTo = 115000050;
						importtext = hyperlinktexts[0];
					}
					else
					{
						fieldNrToJumpTo = 245000012;
						importtext = hyperlinktexts[1];
					}

					// The target multiple is chosen by the same rule as in
					// ProcessLeftButtonClicked.
					long foreignFormNo = GetFormNoFromHyperlinkText(importtext);
					long firstMultNo = GetFirstFreeMultNoInForm(foreignFormNo);
					Form thisForm = FormModel.GetForm(FormNo, MultNo);
					if (FormExist(foreignFormNo) && !ApplicationInfo.FormInfo.IsMainForm(foreignFormNo))
					//Check what kind of a relation foreignform has SE->FR->XX
					{
						//check if foreignform is linked to current
						if (FormModel.GetFirstFormLinkedToForm(foreignFormNo, thisForm) != null)
						{
							firstMultNo = FormModel.GetFirstFormLinkedToForm(foreignFormNo, thisForm).MultNo;
						}
						else if (ApplicationInfo.FormInfo.IsMultiple(foreignFormNo) && firstMultNo > 1)
						{
							firstMultNo = GetFirstMultNoInForm(foreignFormNo);
						}
					}
					WinSkattMain.Instance.ShowForm(foreignFormNo, 0, MainForm.ControlNoToFieldNo(fieldNrToJumpTo), firstMultNo);

				}

				return 0;
			}

			/// <summary>
			/// Add items to dynamic context popup menu
			/// </summary>
			public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
			{
				// Controls other than 216000012 get null, meaning no dynamic items. The item text
				// shows field 183005053 with thousand separators when form 183 exists.
				string[] contextPopUpItemArray = null;
				if (controlNo == 216000012)
				{
					if (FormExist(183))
						contextPopUpItemArray = new string[] { "Hämta skattekostnad (" + FormatString.ThousandSeparator(GetField(183005053).ToString()) + ")" };
					else
						contextPopUpItemArray = new string[] { "R2 finns ej. Inga värden kan hämtas." };
				}
				return contextPopUpItemArray;
			}

			public void MoveValues()
			{
				// SumAll then recomputes 216000061 inside GetValuesFromN8 from 216000059. Without
				// an N8 link this is the same copy; with one, the N8 depreciation sum is added on
				// top.
				SetField(216000061, GetField(216000059));
				SumAll();
			}

			public override void SumAll()
			{
				// The previous result pair is captured before any recalculation. The comparison at
				// the end then triggers the form-182 re-sum only when the result actually changed.
				double positiut = GetField(216000066);
				double negautgift = GetField(216000067);

				// The pulls run before the netting below because they overwrite fields that the
				// sums read, such as 216000952 and 216000034/035.
				GetValuesFromK7K8();
				GetValuesFromBAA();
				GetValuesFromN4();
				GetValuesFromN8();
				//Räkna bara från Periodisering
				GetValueFromForm(1);
				GetValuesFromN3B();

				//if Negautgift > 0
				if (GetField(216000952) - GetField(216000960) > 0)
				{
					SetField(216000044, GetField(216000952) - GetField(216000960));
					SetField(216000045, 0);
				}
				else
				{
					SetField(216000044, 0);
					SetField(216000045, CTMath.AbsNegValue(GetField(216000952) - GetField(216000960)));
				}

				// While form 183 multiple 1 is linked, 216000010 and 216000011 mirror its fields
				// 183005055 and 183005056 and are locked; otherwise they are editable.
				if (FormModel.IsLinkedTo(183, 1, 216, 1))
				{
					SetField(216000010, GetField(183005055, 1));
					SetField(216000011, GetField(183005056, 1));
					SetReadOnlyOnControls(true, true, new long[] { 216000010, 216000011 });
				}
				else
				{
					SetReadOnlyOnControls(false, false, new long[] { 216000010, 216000011 });
				}

				if (FormModel.IsLinkedTo(830, 1, 216, 1))
				{
					SetField(216000006, GetField(830000017));
					//Already calculated in R3B
					SetReadOnlyOnControl(216000006, true, true);
				}
				else
				{
					SetReadOnlyOnControl(216000006, false);
				}

				double ergAvSk = 0;
				string RakarNu = WinSkattMain.Instance.AppData.RakenAr;
				string test2 = WinSkattMain.Instance.AppData.RakenAr;

				//if BFL
				if (RakarNu.Length == 17)
				{
					test2 = test2.Substring(0, 8);
					test2 = Date.GetYearFromFullDate(test2);
				}

				//Enkelt bolag
				if (RakarNu.Length == 1 || RakarNu.Length == 0)
				{
					SetField(216000024, GetField(216000006) * (GetField(216000005) / 100));
				}
				//if BFL
				else if (RakarNu.Length == 17 && FormatString.StringToLong(test2) >= 2008)
				{
					// For 17-character years from 2008 on, the product is multiplied by the exact
					// account-year length from Date.GetExactAccountYearLength. Other lengths, and
					// earlier years, give 0.
					double exactAccountYearLength = Date.GetExactAccountYearLength(RakarNu, true);

					double erg = GetField(216000006) * (GetField(216000005) / 100);
					ergAvSk = exactAccountYearLength * erg;

					SetField(216000024, ergAvSk);
				}
				else
				{
					//Koordinering ska ej använda
					SetField(216000024, 0);
				}

				// Example: 216000007 = 12345 gives 0.004 × 12345 = 49.38, which RoundDown makes
				// 49.
				SetField(216000036, CTMath.RoundDown(0.004 * GetField(216000007)));

				// The first list is added and the second subtracted. The signed result is split by
				// PosValue and AbsNegValue into 216000066 and 216000067.
				double temp = SumFields(new long[] {
                216000010, 216000012,
                216000013, 216000014, 216000024, 216000025,
                216000027, 216000028, 216000031, 216000033,
                216000034, 216000036, 216000041, 216000042,
                216000044, 216000046, 216000061, 216000062,
                216000065
                });

				temp -= SumFields(new long[] {
                216000011, 216000020, 216000026,
                216000021, 216000022, 216000023, 216000030,
                216000032, 216000035, 216000040, 216000043,
                216000045, 216000047, 216000060, 216000063,
                216000064
                });

				SetField(216000066, CTMath.PosValue(temp));
				SetField(216000067, CTMath.AbsNegValue(temp));

				//Add Stridssak2016
				if ((GetField(216000028) != 0) || (GetField(216000115) != 0))
				{
					SetField(216000911, "I år deklarerad intäkt enligt kod 4.6d");
					SetField(216000912, GetField(216000028));
				}
				else
				{
					SetField(216000911, "");
					SetField(216000912, 0);
				}

				if (GetField(216000115) != 0)
				{
					SetField(216000913, "Kvarvarande negativ justerad anskaffningsutgift");
					SetField(216000914, "som ska deklareras senast år 2020");
					// The remainder is 216000115 minus the amounts already declared (216000912 +
					// 216000917), passed through PosValue. Example: 1000 − (300 + 200) gives 500.
					SetField(216000915, (GetField(216000115) - (GetField(216000912) + GetField(216000917))).PosValue());
					
					SetField(216000916, "Tidigare års deklarerade intäkt");
					// 216000917 is editable only while 216000115 is non-zero; otherwise it is
					// locked through SetReadOnlyOnControl.
					SetReadOnlyOnControl(216000917, false);
				}
				else
				{
					SetField(216000913, "");
					SetField(216000914, "");
					SetField(216000915, 0);
					SetField(216000916, "");
					SetReadOnlyOnControl(216000917, true, true);
				}

				//Är formen slutvärd E13 ska den räkna över det förkastade
				if (GetField(216000066) != positiut || GetField(216000067) != negautgift)
				{
					SumLinkedForms(182, 216, false);
				}
			}

			/// <summary>
			/// Get the value from N4. Use in sumFunction
			/// </summary>
			public void GetValuesFromN4()
			{
				// While form 242 is linked, 216000032 is the sum of 242000033 over all connected
				// multiples. 216000033 is the PosValue of the summed 242000112 and 242000152.
				if (IsLinked(216, 242))
				{
					SetReadOnlyOnControls(true, true, new long[] { 216000032, 216000033 });
					SetField(216000032, SumFieldsOnAllConnectedMultiples(216, 242, new long[] { 242000033 }));
					SetField(216000033, SumFieldsOnAllConnectedMultiples(216, 242, new long[] { 242000112, 242000152 }).PosValue());
				}
				else
				{
					SetReadOnlyOnControls(false, false, new long[] { 216000032, 216000033 });
				}
			}

			/// <summary>
			/// Get the value from N8. Use in sumFunction
			/// </summary>
			public void GetValuesFromN8()
			{
				if (IsLinked(216, 223))
				{
					SetReadOnlyOnControl(216000060, true, true);

					//Måste skrivas så här annars ändras även aterstand med
					double avskrivning = SumFieldsOnAllConnectedMultiples(216, 223, new long[] { 223000081, 223000111 });

					// 216000060 sums 223000061 and 223000091 over the connected N8 multiples.
					SetField(216000060, SumFieldsOnAllConnectedMultiples(216, 223, new long[] { 223000061, 223000091 }));
					SetField(216000061, avskrivning + GetField(216000059));
				}
				else
				{
					SetReadOnlyOnControl(216000060, false);
                    SetField(216000061, GetField(216000059));
				}
			}

			/// <summary>
			/// Get the value from N3B. Use in sumFunction
			/// </summary>
			public void GetValuesFromN3B()
			{
				// Without a link to 241, the two fields are unlocked but keep their last values.
				if (IsLinked(216, 241))
				{
					SetReadOnlyOnControls(true, true, new long[] { 216000041, 216000043 });
					SetField(216000041, GetLinkValue(216, 241, 241000024));
					SetField(216000043, GetLinkValue(216, 241, 241000025));
				}
				else
				{
					SetReadOnlyOnControls(false, false, new long[] { 216000041, 216000043 });
				}
			}

			/// <summary>
			/// Get the values from all BAA. Use in sumFunction
			/// </summary>
			public void GetValuesFromBAA()
			{
				// Only multiples of 545 linked to multiple 1 of this form are summed. If none is
				// linked, 216000034 and 216000035 are unlocked and left as they are.
				double B4_15 = 0, B4_31 = 0;
				bool isLinked = false;

				long multNo = GetFirstMultNoInForm(545);
				// GetFirstMultNoInForm and GetNextMultNoInForm use 0 to end the walk. A form with
				// no multiples skips the loop.
				while (multNo != 0)
				{
					if (FormModel.IsLinkedTo(545, multNo, 216, 1))
					{
						SetReadOnlyOnControls(true, true, new long[] { 216000034, 216000035 });
						isLinked = true;

						B4_15 = B4_15 + GetField(545000340, multNo);
						B4_31 = B4_31 + GetField(545000244, multNo);
					}
					multNo = GetNextMultNoInForm(545, multNo);
				}
				if (isLinked)
				{
					SetField(216000035, B4_31);
					//Value should be positive if B4_15 is negative
					SetField(216000034, CTMath.PosValue(B4_15));
				}
				else
				{
					SetReadOnlyOnControls(false, false, new long[] { 216000034, 216000035 });
				}
			}

			/// <summary>
			/// Get the values from K7 and K8. Use in sumFunction
			/// </summary>
			public void GetValuesFromK7K8()
			{
				double summa = 0;

				bool isLinked = false;

				// Each linked multiple of 115 adds 115000022 − 115000063, and each linked multiple
				// of 245 adds 245000045 − 245000048, into one running sum.
				long multNo = GetFirstMultNoInForm(115);
				while (multNo != 0)
				{
					if (FormModel.IsLinkedTo(115, multNo, 216, 1))
					{
						isLinked = true;
						summa = summa + GetField(115000022, multNo) - GetField(115000063, multNo);
					}
					multNo = GetNextMultNoInForm(115, multNo);
				}

				multNo = GetFirstMultNoInForm(245);
				while (multNo != 0)
				{
					if (FormModel.IsLinkedTo(245, multNo, 216, 1))
					{
						isLinked = true;
						summa = summa + GetField(245000045, multNo) - GetField(245000048, multNo);
					}
					multNo = GetNextMultNoInForm(245, multNo);
				}

				// With no linked K7 or K8 multiple, 216000952 is not written, so a value typed by
				// the user is kept.
				if (isLinked)
				{
					SetField(216000952, summa);
				}
			}

			/// <summary>
			/// 216000100 receives the sum from linked multiples of forms 330, 515 and 510.
			/// 216000101 receives the two goodwill fields from linked multiples of 525. Each target
			/// is locked only when at least one source multiple is linked.
			/// </summary>
			public override void GetValueFromForm(long index)
			{
				double temp = 0;
				double temp2 = 0;
				bool posForm = false;
				bool negForm = false;

				long multNo = GetFirstMultNoInForm(330); //P2
				while (multNo != 0)
				{
					if (FormModel.IsLinkedTo(330, multNo, 216, 1))
					{
						posForm = true;
						temp = temp + GetField(330000173, multNo);
					}
					multNo = GetNextMultNoInForm(330, multNo);
				}

				multNo = GetFirstMultNoInForm(525); //B4BA
				while (multNo != 0)
				{
					if (FormModel.IsLinkedTo(525, multNo, 216, 1))
					{
						negForm = true;
						temp2 = temp2 + GetField(525000327, multNo); //Negativ skattemässig goodwill vid årets utgång
						temp2 = temp2 + GetField(525005230, multNo); //Goodwill restavskrivningstid <= 10 år
					}
					multNo = GetNextMultNoInForm(525, multNo);
				}

				multNo = GetFirstMultNoInForm(515); //S3
				while (multNo != 0)
				{
					if (FormModel.IsLinkedTo(515, multNo, 216, 1))
					{
						posForm = true;
						temp = temp + GetField(515000173, multNo);
					}
					multNo = GetNextMultNoInForm(515, multNo);
				}

				multNo = GetFirstMultNoInForm(510); //E7B
				while (multNo != 0)
				{
					if (FormModel.IsLinkedTo(510, multNo, 216, 1))
					{
						posForm = true;
						temp = temp + GetField(510000181, multNo);
					}
					multNo = GetNextMultNoInForm(510, multNo);
				}

				//Set value in field
				if (posForm)// postivt
				{
					// A linked source with a zero total still locks 216000100 and sets it to 0.
					SetReadOnlyOnControl(216000100, true, true);
					SetField(216000100, temp);
				}
				else
				{
					SetReadOnlyOnControl(216000100, false);
				}
				if (negForm)
				{
					SetReadOnlyOnControl(216000101, true, true);
					SetField(216000101, temp2);
				}
				else
				{
					SetReadOnlyOnControl(216000101, false);
				}
			}
		}
	}
