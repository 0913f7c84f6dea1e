using System;
using System.Windows;
using System.Windows.Controls;
using ObdeLin;

namespace Forms {
#region P_NE_1

/// <summary>
/// Page-one handler for this form family. PreProcessForm fills and locks fields when the page
/// opens, ProcessControl reacts to each edited field, and the two click handlers open other forms
/// chosen by the clicked control and, for the right button, the menu choice.
/// </summary>
public class P_NE_1 : P_NE
{
		
	public P_NE_1(long pageNo, long multNo) : base(pageNo, multNo) {
	}
	
	#region Methods

	public override int PreProcessForm()
	{
		base.PreProcessForm();
		// Two worksheet bar codes for form F187, fetched with the keys "1" and "2", are written
		// into their own fields each time the page opens.
		base.SetField(BSFields.F187000799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode((long)BSForms.F187, "1"));
		base.SetField(BSFields.F187005799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode((long)BSForms.F187, "2"));

		// When F187000025 holds "X", the two fields F187000080 and F187000090 are editable.
		// Otherwise they are zeroed before being locked, so no value stays behind in a locked
		// field. ProcessControl repeats this rule for F187000025, so the two copies must be kept
		// alike.
		if (GetXField(BSFields.F187000025) == "X")
		{
			SetReadOnlyOnControls(false, false, new long[2] { BSFields.F187000080, BSFields.F187000090 });
		}
		else
		{
			SetField(BSFields.F187000080, 0);
			SetField(BSFields.F187000090, 0);

			SetReadOnlyOnControls(true, true, new long[2]{ BSFields.F187000080, BSFields.F187000090 });
		}

		// The two year fields are filled automatically only while neither has been changed by the
		// user. ProcessControl clears a field's user-changed flag when it is emptied, so emptying
		// both fields brings the automatic value back.
		if (!IsUserChangedField(BSFields.F187000012) && !IsUserChangedField(BSFields.F187000013))
		{
			SetRYearFromBasUppg(BSFields.F187000012, BSFields.F187000013, GetMultNo());
		}

		// BRE values are read only when IsFarProcess is false; the NEA values are read in every
		// case.
		if (!IsFarProcess) GetValuesFromBRE();
		GetValuesFromNEAForms();

		SetUserChangedField(BSFields.F187000130, true);
		SetUserChangedField(BSFields.F187000131, true);

		// Field F187000120 is set to show zero before UpdatePage1 recalculates the page.
		SetShowZero(true , new long[1]{ BSFields.F187000120 } );
		UpdatePage1();

		// The two hyperlink controls are enabled only when GetMainForm(null) returns F102 or 0.
		// Only in that branch is the right-click menu for F187000902 built.
		if ((GetMainForm(null) == (long)BSForms.F102) || (GetMainForm(null) == 0))
		{
			EnableControls(true, new long[2] { BSFields.F187000901, BSFields.F187000902 });
			SetHyperlinkText(BSFields.F187000901, "BNE (Bilaga för resultatberäkning)");
			SetHyperlinkText(BSFields.F187000902, "Avskrivningsbilagor");
			PopUpMenuChanged();
		}
		else
		{
			EnableControls(false, new long[2] { BSFields.F187000901, BSFields.F187000902 });
		}

		return 0;
	}

	public override int PostProcessForm()
	{
		base.PostProcessForm();
		return 0;
	}

	/// <summary>
	/// The base handler runs first; a control not listed in the switch gets only base processing.
	/// </summary>
	public override int ProcessControl(long controlNo)
	{
		base.ProcessControl(controlNo);
		
		switch(controlNo)
		{
			case BSFields.F187000012:
			case BSFields.F187000013:
				CheckRYear(controlNo, BSFields.F187000013);

				// The user-changed flag follows whether the field is empty, so clearing both year
				// fields lets the check below refill them from SetRYearFromBasUppg.
				if (EmptyField(controlNo)) SetUserChangedField(controlNo, false);
				else SetUserChangedField(controlNo, true);

				if (!IsUserChangedField(BSFields.F187000012) && !IsUserChangedField(BSFields.F187000013))
				{
					SetRYearFromBasUppg(BSFields.F187000012, BSFields.F187000013, GetMultNo());
				}

				// Page one is recalculated only while F187005063 is not user-changed or holds a
				// negative value. The right-click handler on page two writes -1 into that field,
				// which keeps this recalculation running.
				if (!IsUserChangedField(BSFields.F187005063) || GetField(BSFields.F187005063) < 0) UpdatePage1();
				break;

			case BSFields.F187000014:
				CheckDate(controlNo);
				break;

			case BSFields.F187000025:
				// Same editable-or-zeroed rule as in PreProcessForm. The menu is rebuilt
				// afterwards because its sixth entry depends on this field.
				if (GetXField(controlNo) == "X")
				{
					SetReadOnlyOnControls(false, false, new long[2] { BSFields.F187000080, BSFields.F187000090 });
				}
				else
				{
					SetField(BSFields.F187000080, 0);
					SetField(BSFields.F187000090, 0);

					SetReadOnlyOnControls(true, true, new long[2]{ BSFields.F187000080, BSFields.F187000090 });
				}

				PopUpMenuChanged();
				break;

			case BSFields.F187000026:
				CheckPersonNumber(controlNo);
				break;

			case BSFields.F187000023:
				UpdatePage1();
				// After the recalculation, form F102 is summed from linked F187 forms, with false
				// as the last argument.
				SumLinkedForms((long)BSForms.F102, (long)BSForms.F187, false);
				break;
			
			// These input fields only trigger a recalculation of page one.
			case BSFields.F187000030:
			case BSFields.F187000031:
			case BSFields.F187000032:
			case BSFields.F187000033:
			case BSFields.F187000034:
			case BSFields.F187000040:
			case BSFields.F187000041:
			case BSFields.F187000042:
			case BSFields.F187000043:
			case BSFields.F187000050:
			case BSFields.F187000051:
			case BSFields.F187000052:
			case BSFields.F187000053:
			case BSFields.F187000060:
			case BSFields.F187000061:
			case BSFields.F187000062:
			case BSFields.F187000063:
			case BSFields.F187000069:
			case BSFields.F187000070:
			case BSFields.F187000080:
			case BSFields.F187000090:
			case BSFields.F187000100:
			case BSFields.F187000101:
			case BSFields.F187000102:
			case BSFields.F187000103:
			case BSFields.F187000110:
			case BSFields.F187000111:
				UpdatePage1();
				break;

			case BSFields.F187000130:
			case BSFields.F187000131:
				// Both checkbox fields are passed as one group to ToggleCheckBoxStatusX.
				ToggleCheckBoxStatusX(controlNo, new long[2] { BSFields.F187000130, BSFields.F187000131 });
				break;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Only F187000901 is handled here. The hyperlink text read first is replaced by "BNE", and a
	/// fixed form number is used.
	/// </summary>
	public override int ProcessLeftButtonClicked(long controlNo) 
	{
		base.ProcessLeftButtonClicked(controlNo);
		
		if (controlNo == BSFields.F187000901 )
		{
			string buttonStr = GetHyperlinkText(controlNo);
			long formNo = 0;
			
			if (controlNo == BSFields.F187000901)
			{
				buttonStr = "BNE";
				formNo = 647000010;
			}
			
			GoToHyperLink(buttonStr, formNo);
		}
		
		return 0;
	}
	
	/// <summary>
	/// The menu choice numbers follow the order of the labels built in PopUpMenuChanged: choice 1
	/// is the first label, and so on up to 6. A choice outside 1–6 leaves an empty string and 0,
	/// and these are still passed to GoToHyperLink.
	/// </summary>
	public override int ProcessRightMouseButtonDown(long controlNo, long choice) 
	{
    base.ProcessButtonClicked(controlNo);
    if (controlNo == BSFields.F187000902)
    {
			string buttonStr = "";
			long formNo = 0;
			
      if (controlNo == BSFields.F187000902 )
      { 
      	//AV formulär
				switch(choice)
				{
					case 1: //bil - 1150	
						buttonStr = "1150";
						formNo = 525000010;
						break;
					case 2: //InreAvdrag - 1233
						buttonStr = "1233";
						formNo = 330000010;
						break;
					case 3: //För övrigt - 1110R
						buttonStr = "1110R";
						formNo = 515000010;
						break;
					case 4: //Byggn. Port. - 1110J
						buttonStr = "1110J";
						formNo = 510000010;
						break;
					case 5: //maskiner - 1212
						buttonStr = "1212";
						formNo = 505000010;
						break;
					case 6: //Förenklad - 1200
						// Choice 6 picks the same variant as the sixth menu label. If F187000025
						// is "X", it opens "1200" as form 500000010; otherwise it opens "1200F" as
						// form 526000010.
						if (GetXField(BSFields.F187000025) == "X")
						{
							buttonStr = "1200";
							formNo = 500000010;
						}
						else
						{
							buttonStr = "1200F";
							formNo = 526000010;
						}
						break;
				}
      }
     
			GoToHyperLink(buttonStr, formNo);
		}
		
		return 0;
	}
	
	#endregion Methods
	
	#region Helpers

	/// <summary>
	/// Builds the six right-click labels for F187000902. Each label offers to create the attachment
	/// when FormExist is false, and to go to it when FormExist is true. For example, with no F525
	/// form the first entry reads "Skapa ny bilaga 1150", and choice 1 opens 525000010. The order
	/// given to ToArray must match the case numbers in ProcessRightMouseButtonDown.
	/// </summary>
	private void PopUpMenuChanged()
	{
		String _1150 = !FormExist((long)BSForms.F525) ? "Skapa ny bilaga 1150" : "Gå till bilaga 1150";
		String _1233 = !FormExist((long)BSForms.F330) ? "Skapa ny bilaga 1233" : "Gå till bilaga 1233";
		String _1110R = !FormExist((long)BSForms.F515) ? "Skapa ny bilaga 1110R" : "Gå till bilaga 1110R";
		String _1110J = !FormExist((long)BSForms.F510) ? "Skapa ny bilaga 1110J" : "Gå till bilaga 1110J";
		String _1212 = !FormExist((long)BSForms.F505) ? "Skapa ny bilaga 1212" : "Gå till bilaga 1212";
		String _1200 = "";
		
		if (GetXField(BSFields.F187000025) == "X")
		{
			_1200 = !FormExist((long)BSForms.F500) ? "Skapa ny bilaga 1200" : "Gå till bilaga 1200";		
		}
		else
		{
			_1200 = !FormExist((long)BSForms.F526) ? "Skapa ny bilaga 1200F" : "Gå till bilaga 1200F";	
		}
		
		InitializePopupMenu(0, 0, ToArray(_1150, _1233, _1110R, _1110J, _1212, _1200), true, new long[1]{ BSFields.F187000902 });
	}
	
	#endregion
}
#endregion P_NE_1
	
#region P_NE_2
/// <summary>
/// Page-two handler for the same form family. It runs the field checks, the page-two recalculation
/// and the sums into linked forms, and fills fields from right-click menus.
/// </summary>
public class P_NE_2 : P_NE
{
	
	#region Variables

	/// <summary>
	/// Holds the value of F187005050 as it was before the current edit. PreProcessControl stores
	/// it, and ProcessControl compares against it to tell whether the field went from zero to
	/// non-zero.
	/// </summary>
	private double value;
	
	#endregion Variables

	public P_NE_2(long pageNo, long multNo) : base(pageNo, multNo) {
	}
	
	#region Methods

	public override int PreProcessForm()
	{
		base.PreProcessForm();
		
		SetField(BSFields.F187005799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode((long)BSForms.F187, "2"));
		SetField(BSFields.F187005919, 18.5);
		// The person number is copied from BasInfo on every open, so it is not kept as an edit.
		SetField(BSFields.F187005003, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);
		
		GetValuesFromBPN();
		
		// BRE values are read and UpdatePage2(true) runs only outside IsFarProcess. Edits later
		// call UpdatePage2(false).
		if (!IsFarProcess) 
		{
		  GetValuesFromBRE();
		  UpdatePage2(true);
		}

		// The five hyperlinks are enabled only when the main form is F102 or 0.
		if ((GetMainForm(null) == (long)BSForms.F102) || (GetMainForm(null) == 0))
		{
			EnableControls(true, new long[5] { 187005906, 187005913, 187005900, 187005901, 187005907 });
			SetHyperlinkText(BSFields.F187005906, "BRE");
			SetHyperlinkText(BSFields.F187005913, "BPF");
			SetHyperlinkText(BSFields.F187005900, "NEA");
			SetHyperlinkText(BSFields.F187005901, "N8");
			SetHyperlinkText(BSFields.F187005907, "BRE");
		}
		else
		{
			EnableControls(false, new long[5] { 187005906, 187005913, 187005900, 187005901, 187005907 });
		}
		
		// Each of these six fields has a matching case in ProcessRightMouseButtonDown that fills
		// the field from the chosen menu entry.
		InitializePopupMenu(BSFields.F187005020);
		InitializePopupMenu(BSFields.F187005050);
		InitializePopupMenu(BSFields.F187005040);
    InitializePopupMenu(BSFields.F187005060);
    InitializePopupMenu(BSFields.F187005063);
    InitializePopupMenu(BSFields.F187005071);
    
 		return 0;
	}
	
	public override int PostProcessForm()
	{
		base.PostProcessForm();
		
		return 0;
	}
	
	/// <summary>
	/// Captures F187005050 before it is edited; the saved value is read by the F187005050 case in
	/// ProcessControl.
	/// </summary>
	public override int PreProcessControl(long controlNo)
	{
		base.PreProcessControl(controlNo);
		
		if (controlNo == BSFields.F187005050) value = GetField(BSFields.F187005050);
		
		return 0;
	}
	
	public override int ProcessControl(long controlNo)
	{
		base.ProcessControl(controlNo);
		
		switch(controlNo)
		{
			case BSFields.F187005019:
				// CheckPercent runs before the recalculation, so UpdatePage2 sees the checked
				// value.
				CheckPercent(controlNo);
				UpdatePage2(false);
				break;
			
			case BSFields.F187005020:
			case BSFields.F187005030:
			case BSFields.F187005031:
			case BSFields.F187005032:
			case BSFields.F187005033:
			case BSFields.F187005034:
			case BSFields.F187005035:
			case BSFields.F187005036:
			case BSFields.F187005037:
			case BSFields.F187005038:
			case BSFields.F187005040:
			case BSFields.F187005043:
			case BSFields.F187005079:
				
				// All checks below only show warnings, apart from the negative case, which also
				// resets the field to 0. The first two messages test the same comparison under
				// different conditions, so both can appear together. For example, with F187005040
				// = 12000, F187005037 = 10000, F187005079 not set and IsConnected true, both
				// messages are shown.
				if (!IsXSet(BSFields.F187005079) && (controlNo == BSFields.F187005040 && GetField(BSFields.F187005040) > GetField(BSFields.F187005037))) CoreSharedResources.Dialogs.QuickMessage.Show("Positiv räntefördelning överstiger överskott.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
				if (controlNo == BSFields.F187005040 && GetField(BSFields.F187005040) > GetField(BSFields.F187005037) && IsConnected) CoreSharedResources.Dialogs.QuickMessage.Show("Du har en större positiv räntefördelning än överskottet vid punkt R29.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
				if (controlNo == BSFields.F187005040 && IsConnected && GetField(BSFields.F187005040) > GetField(BSFields.F187005904)) CoreSharedResources.Dialogs.QuickMessage.Show("Positiv räntefördelning överstiger fördelningsbeloppet på blankett BRE.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
				if (controlNo == BSFields.F187005040 && GetField(BSFields.F187005040) < 0) 
				{
					CoreSharedResources.Dialogs.QuickMessage.Show("Räntefördelningen kan inte vara negativ.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
					SetField(BSFields.F187005040, 0);
				}
				
				// The recalculation runs after the reset, so a negative entry is counted as 0.
				// Which linked sums follow depends on the edited control: F187005037 feeds F730,
				// and F187005040 feeds F185 and F102.
				UpdatePage2(false);
				
				if (controlNo == BSFields.F187005037) SumLinkedForms((long)BSForms.F187, (long)BSForms.F730, true);
				if (controlNo == BSFields.F187005040)
				{
					SumLinkedForms((long)BSForms.F187, (long)BSForms.F185, true);
					SumLinkedForms((long)BSForms.F102, (long)BSForms.F187, false);
				}
				// When F187005079 changes and form 591 with mult number 1 exists, a template form
				// is created for its first page. Running that form's PreProcessForm then
				// recomputes it from this page.
				if (controlNo == BSFields.F187005079 && FormExist(591, 1))
				{
					CoreFormModel.Form form = FormModel.GetForm(591, 1);
					CommonWinSkattFunctions.WinSkattFormWorksheet formTemplateControl = (CommonWinSkattFunctions.WinSkattFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.CreateTemplateForm(form.GetFirstPageNo(), form.MultNo);
					formTemplateControl.PreProcessForm();
				}
				
				// Refreshes the warning manager for this form, mult number and page after the
				// change.
				CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
				break;
			
			case BSFields.F187005050:
				
				// The upper limit is Round(PosValue(F187005043) * 0.3). For example, with
				// F187005043 = 100000 the limit is 30000, so an entry of 35000 shows the warning
				// and is replaced by 30000. A negative entry is replaced by the same limit.
				if (GetField(BSFields.F187005050) < 0 || GetField(BSFields.F187005050) > CoreCommonTypes.CTMath.Round(CoreCommonTypes.CTMath.PosValue(GetField(BSFields.F187005043)) * 0.3))
				{
				  if (controlNo == BSFields.F187005050) CoreSharedResources.Dialogs.QuickMessage.Show("Avsättning till periodiseringsfond överstiger 30 % av överskottet.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
				  SetField(BSFields.F187005050, CoreCommonTypes.CTMath.Round(CoreCommonTypes.CTMath.PosValue(GetField(BSFields.F187005043)) * 0.3));
				}
				// The question is shown only when the field was 0 before the edit, is non-zero
				// now, and no F730 form exists. The && short-circuit means the dialog does not
				// open unless the first three tests hold. Answering Yes creates F730 with mult
				// number 1 and adds it as a tab.
				if (value == 0 && GetField(controlNo) != 0 && GetFirstMultNoInForm((long)BSForms.F730) == 0 && CoreSharedResources.Dialogs.QuickMessage.Show("Du begär avsättning till periodiseringsfond. Du har ingen bilaga BPF kopplad. Den bilagan är bra för att bättre ha kontroll på dina framtida återföringar. Vill du att programmet ska skapa en sådan bilaga?", "", CoreSharedResources.Dialogs.QuickMessage.Type.YesNo, CoreSharedResources.Dialogs.QuickMessage.Image.Question) == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes)
				{
					WinSkattMainClass.WinSkattMain.Instance.CreateForm((long)BSForms.F730, 1);
					WinSkattMainClass.WinSkattMain.Instance.CreateTabItemToWorksheet((long)BSForms.F730, 1);
				}
					
				UpdatePage2(false);
				SumLinkedForms((long)BSForms.F187, (long)BSForms.F730, true);
				
				CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
				break;
			
			case BSFields.F187005051:
			case BSFields.F187005060:
				
				// Warns, when connected, if F187005060 is larger than the smaller of F187005905
				// and PosValue(F187005051). The value itself is kept.
				if (controlNo == BSFields.F187005060 && IsConnected && GetField(BSFields.F187005060) > CoreCommonTypes.CTMath.MinValue(GetField(BSFields.F187005905), CoreCommonTypes.CTMath.PosValue(GetField(BSFields.F187005051)))) CoreSharedResources.Dialogs.QuickMessage.Show("Avsättning till expansionsmedel överstiger överskott/takbelopp.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);

				UpdatePage2(false);
				
				if (controlNo == BSFields.F187005060)
				{
					SumLinkedForms((long)BSForms.F102, (long)BSForms.F187, false);
					SumLinkedForms((long)BSForms.F187, (long)BSForms.F185, true);
				}
				break;
		
			case BSFields.F187005061:
				// The field is marked as user-changed, and BRE values are reread when connected,
				// before the range check against the min and max limits.
				SetUserChangedField(BSFields.F187005061, true);
				if (IsConnected) GetValuesFromBRE();
				if (IsConnected && (GetField(BSFields.F187005061) < minMinskningExpMedel || GetField(BSFields.F187005061) > maxMinskningExpMedel))
				{
					CoreSharedResources.Dialogs.QuickMessage.Show("Minskningen av expansionmedel ska ligga i intervallet " + CoreCommonTypes.FormatString.DoubleToString(minMinskningExpMedel) + "-" + CoreCommonTypes.FormatString.DoubleToString(maxMinskningExpMedel), CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
					// An out-of-range value is set to the minimum, except when F185000092 is set
					// on the first F185 form. In that case the value is left as entered after the
					// warning.
					if (!IsXSet(BSFields.F185000092, GetFirstMultNoInForm((long)BSForms.F185))) SetField(BSFields.F187005061, minMinskningExpMedel);
				}
				
				UpdatePage2(false);
				SumLinkedForms((long)BSForms.F187, (long)BSForms.F185, true);
				break;
			
			case BSFields.F187005062:
			case BSFields.F187005063:
				// The message appears only when F187000023 is set, but the page is recalculated
				// either way.
				if (IsXSet(BSFields.F187000023)) CoreSharedResources.Dialogs.QuickMessage.Show("Ej för passiv näringsverksamhet.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
				
				UpdatePage2(false);
				CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
				break;
			
			case BSFields.F187005070:
				
				CheckPercent(BSFields.F187005070);
				// A negative result after CheckPercent clears the user-changed flag for
				// F187005070.
				if (GetField(BSFields.F187005070) < 0) SetUserChangedField(BSFields.F187005070, false);
				UpdatePage2(false);
				
				break;
			
			case BSFields.F187005001:
			case BSFields.F187005002:
			case BSFields.F187005011:
			case BSFields.F187005012:
			case BSFields.F187005013:
			case BSFields.F187005014:
			case BSFields.F187005041:
			case BSFields.F187005042:
			case BSFields.F187005064:
			case BSFields.F187005065:
			case BSFields.F187005071:
			case BSFields.F187005072:
			case BSFields.F187005074:
				UpdatePage2(false);
				// Only F187005042 in this group also feeds the linked F730 sum.
				if (controlNo == BSFields.F187005042) SumLinkedForms((long)BSForms.F187, (long)BSForms.F730, true);
				CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
				break;
			
			case BSFields.F187005073:
			case BSFields.F187005910:
			case BSFields.F187005911:
			case BSFields.F187005912:
				UpdatePage2(false);
				SumLinkedForms((long)BSForms.F102, (long)BSForms.F187, false);
				CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
				break;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Each of the five hyperlinks keeps its own displayed text as the target name. F187005906 and
	/// F187005907 both open 185000010.
	/// </summary>
	public override int ProcessLeftButtonClicked(long controlNo) 
	{
		base.ProcessLeftButtonClicked(controlNo);
		
		if (controlNo == BSFields.F187005906 || controlNo == BSFields.F187005913 || controlNo == BSFields.F187005900 || controlNo == BSFields.F187005901 || controlNo == BSFields.F187005907 )
		{
			string buttonStr = GetHyperlinkText(controlNo);
			long formNo = 0;
			
			if (controlNo == BSFields.F187005906 || controlNo == BSFields.F187005907) formNo = 185000010;
			else if (controlNo == BSFields.F187005913) formNo = 730000011;
			else if (controlNo == BSFields.F187005900) formNo = 188005023;
			else if (controlNo == BSFields.F187005901) formNo = 189000010;
			
			GoToHyperLink(buttonStr, formNo);
		}
		
		return 0;
	}
	
	/// <summary>
	/// Each case writes a value and then calls ProcessControl, so the same checks, recalculation
	/// and linked sums run as for a typed entry.
	/// </summary>
	public override int ProcessRightMouseButtonDown(long controlNo , long choice)
	{
		base.ProcessButtonClicked(controlNo);
		
		switch(controlNo)
		{
			case BSFields.F187005020:
				switch(choice)
				{
					case 1:
						// Choice 1 zeroes both fields but shows zero only for F187005019. Choices
						// 2–4 write 50, 33.33 or 25 into F187005019, and reprocessing it runs
						// CheckPercent and UpdatePage2.
						SetField(BSFields.F187005019, 0d);
						SetField(BSFields.F187005020, 0d);
						SetShowZero(BSFields.F187005019, true);
						SetShowZero(BSFields.F187005020, false);
						ProcessControl(BSFields.F187005019);
						break;
					case 2:
						SetField(BSFields.F187005019, 50d);
						ProcessControl(BSFields.F187005019);
						break;
					case 3:
						SetField(BSFields.F187005019, 33.33);
						ProcessControl(BSFields.F187005019);
						break;
					case 4:
						SetField(BSFields.F187005019, 25d);
						ProcessControl(BSFields.F187005019);
						break;
				}
				break;
			
			case BSFields.F187005040:
				
				// When F187005079 is set, the field copies F187005904. Otherwise it is filled only
				// when the first F185 form exists, is linked to this F187 mult number and has a
				// non-zero F185000050. In every case the field is then reprocessed.
				if (IsXSet(BSFields.F187005079)) SetField(controlNo, GetField(BSFields.F187005904));
				else
				{
					long _185000010 = GetFirstMultNoInForm((long)BSForms.F185);
					bool messageExist = false;
					if (_185000010 != 0 && FormModel.IsLinkedTo((long)BSForms.F185, _185000010, (long)BSForms.F187, GetMultNo()) && GetField(BSFields.F185000050, _185000010) != 0) messageExist = true;
					
					if (messageExist) SetField(controlNo, CoreCommonTypes.CTMath.MinValue(GetField(BSFields.F187005904), CoreCommonTypes.CTMath.PosValue(GetField(BSFields.F187005037))));
				}
				
				ProcessControl(controlNo);
				break;
			
			case BSFields.F187005050:
				// Uses the same 30 % formula as the limit in ProcessControl, so this choice fills
				// in the largest value allowed.
				SetField(controlNo, CoreCommonTypes.CTMath.Round(CoreCommonTypes.CTMath.PosValue(GetField(BSFields.F187005043)) * 0.3));
				ProcessControl(controlNo);
				break;
			
			case BSFields.F187005060:
				// Uses the same bound that the F187005060 warning compares against.
				SetField(controlNo, CoreCommonTypes.CTMath.MinValue(GetField(BSFields.F187005905), CoreCommonTypes.CTMath.PosValue(GetField(BSFields.F187005051))));
				ProcessControl(controlNo);
				break;
				
			case BSFields.F187005063:
				// Writing -1 lets page one keep recalculating on year edits (see the F187005063
				// test in P_NE_1).
				SetField(controlNo, -1);
				ProcessControl(controlNo);
				break;

			case BSFields.F187005071:
				// For example, with F187005066 = -250 the field becomes 251.
				SetField(controlNo, CoreCommonTypes.CTMath.AbsValue(GetField(BSFields.F187005066))+1);
				ProcessControl(controlNo);
				break;
		}
		
		return 0;
	}

	public override int ProcessButtonClicked(long controlNo)
	{
		base.ProcessButtonClicked(controlNo);

		if (controlNo == BSFields.F187005990)
		{
			// The R22 dialog opens when F187005990 is clicked. Unless it is cancelled, F187005030
			// is reprocessed and the controls are refreshed.
			WinSkattDialogs.R22.Open();

			if (!WinSkattDialogs.R22.Cancel)
			{
				ProcessControl(BSFields.F187005030);
				UpdateCtrls();
			}
		}

		return 0;
	}
	
	#endregion Methods
}
#endregion P_NE_2
	
#region P_4301_1
/// <summary>
/// Worksheet page that copies the basic personal details into its header fields and sets the year
/// unless the user changed it. While the tax calculation dialog is open, it also raises that
/// dialog's refresh flags.
/// </summary>
public class P_4301_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
{

	public P_4301_1(long pageNo, long multNo) : base(pageNo, multNo) {
	}
	
	#region Methods

	public override int PreProcessForm()
	{
		base.PreProcessForm();
		
		SetField(BSFields.F415000002, WinSkattMainClass.WinSkattMain.Instance.BasInfo.Name);
		SetField(BSFields.F415000003, WinSkattMainClass.WinSkattMain.Instance.BasInfo.StreetAdress);
		// Zip code and city are joined with one space into a single field.
		SetField(BSFields.F415000004, WinSkattMainClass.WinSkattMain.Instance.BasInfo.ZipCode + " " +  WinSkattMainClass.WinSkattMain.Instance.BasInfo.City);
		SetField(BSFields.F415000005, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);
		SetField(BSFields.F415000006, WinSkattMainClass.WinSkattMain.Instance.BasInfo.TelephoneNo);
		
		if (!IsUserChangedField(BSFields.F415000050))
		{
			SetBeskattningsAr(415000050);
		}
		
		// While the calculation dialog is open, its combo boxes and layout are flagged for refresh
		// on every open of this page.
		if (WinSkattMainClass.WinSkattMain.Instance.SkatteberakningDialogOpen)
		{
		  SkatteberakningMain.Skatteberakning.UpdateComboBoxItems = true;
		  SkatteberakningMain.Skatteberakning.Update_Layout = true;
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
		
		switch(controlNo)
		{
			case BSFields.F415000001:
				CheckDate(controlNo);
				break;
			case BSFields.F415000005:
				CheckPersonNumber(controlNo);
				break;
		}
		
		// Any edited field flags the calculation for an update. Only F415000050 also flags the
		// combo boxes and layout.
		if (WinSkattMainClass.WinSkattMain.Instance.SkatteberakningDialogOpen)
		{
			if (controlNo == BSFields.F415000050)
			{
			  SkatteberakningMain.Skatteberakning.UpdateComboBoxItems = true;
			  SkatteberakningMain.Skatteberakning.Update_Layout = true;
			}
		  SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Right-clicks are only forwarded to base.ProcessButtonClicked.
	/// </summary>
	public override int ProcessRightMouseButtonDown(long controlNo, long choice) 
	{
		base.ProcessButtonClicked(controlNo);
		
		return 0;
	}
	
	#endregion Methods
}
#endregion

#region P_4302_1
/// <summary>
/// Page handler built on P_4302. It fills the personal details and year, keeps a sum field up to
/// date, and raises the calculation dialog's refresh flags.
/// </summary>
public class P_4302_1 : P_4302
{
	
	public P_4302_1(long pageNo, long multNo) : base(pageNo, multNo) {
	}
	
	#region Methods
	
	public override int PreProcessForm()
	{
		base.PreProcessForm();
		
		// The year is set on the F265 field only when an F265 form exists for its first mult
		// number.
		if (FormExist((long)BSForms.F265, GetFirstMultNoInForm((long)BSForms.F265)))
		{
			SetBeskattningsAr(265000004);
		}
		
		// The year on F411000001 is set only while the user has not changed it.
		if (!IsUserChangedField(BSFields.F411000001))
		{
			SetBeskattningsAr(BSFields.F411000001);
		}

		SetField(BSFields.F411000002, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);
		SetField(BSFields.F411000003, WinSkattMainClass.WinSkattMain.Instance.BasInfo.Name);
		SetField(BSFields.F411000004, WinSkattMainClass.WinSkattMain.Instance.BasInfo.StreetAdress);
		SetField(BSFields.F411000005, WinSkattMainClass.WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMainClass.WinSkattMain.Instance.BasInfo.City);
		
		if (WinSkattMainClass.WinSkattMain.Instance.SkatteberakningDialogOpen)
		{
		  SkatteberakningMain.Skatteberakning.UpdateComboBoxItems = true;
		  SkatteberakningMain.Skatteberakning.Update_Layout = true;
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
		
		switch(controlNo)
		{
			case BSFields.F411000002:
				CheckPersonNumber(controlNo);
				break;
			
			case BSFields.F411000022:
			case BSFields.F411000023:
			case BSFields.F411000029:
				// F411000024 is recomputed as the sum of three fields whenever one of them
				// changes. For example, 1000 + 2000 + 500 gives 3500.
				SetField(BSFields.F411000024, GetField(BSFields.F411000022) + GetField(BSFields.F411000023) + GetField(BSFields.F411000029));
				break;
		}
		
		
		// Same flag rule as in P_4301_1, with F411000001 as the field that also refreshes the
		// combo boxes and layout.
		if (WinSkattMainClass.WinSkattMain.Instance.SkatteberakningDialogOpen)
		{
			if (controlNo == BSFields.F411000001)
			{
			  SkatteberakningMain.Skatteberakning.UpdateComboBoxItems = true;
			  SkatteberakningMain.Skatteberakning.Update_Layout = true;
			}
		  SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
		}
		
		return 0;
	}
	
	public override int ProcessRightMouseButtonDown(long controlNo, long choice) 
	{
		base.ProcessButtonClicked(controlNo);
		
		return 0;
	}

	#endregion Methods
}
#endregion
	
}
