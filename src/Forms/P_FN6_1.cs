/*
 * Keeps this worksheet's derived fields in step with its inputs. A group of four checkboxes picks
 * a percentage into 590000021. SumAll builds the totals, caps the two percentages 590000041 and
 * 590000046 at 100, and has HiddenFields store amounts scaled by those percentages. PreProcessForm
 * copies both percentages from any linked form 585 instance before summing, and builds the popup
 * menu behind hyperlink 590000901, which ProcessRightMouseButtonDown uses to open form 185 or 585.
 * SumAll asks linked 585 forms to re-sum only when 590000040 or 590000045 changed.
 */
using System;
using System.Windows.Media.Effects;
using CoreFormModel;
using CoreMainForm;
using CoreInfo;
using CoreTableModel;
using CoreConversionManager;
using WinSkattMainClass;
using CommonWinSkattFunctions;
using CoreCommonTypes;

namespace Forms
{
    public class P_FN6_1 : WinSkattFormWorksheet
    {
		// Constructor
		public P_FN6_1(long pageNo, long multNo)
			: base(pageNo, multNo)
		{
		}

        // Override methods from base class
        public override int PreProcessForm()
        {
            // PreProcess on base class (WinSkattFormWorksheet)
            base.PreProcessForm();

            // S16
            if (IsXSet(590000005))
            {
                // The checks run in order, so the first set box wins; for example, with 590000006
                // set and 590000005 clear, 590000021 becomes 48. With none set, 590000021 keeps
                // its previous value.
                SetField(590000021, 54d);
            }
            else if (IsXSet(590000006))
            {
                SetField(590000021, 48d);
            }
            else if (IsXSet(590000007))
            {
                SetField(590000021, 64d);
            }
            else if (IsXSet(590000008))
            {
                SetField(590000021, 39d);
            }

            // Not editable if it's a Linked form
            long multNoBRE = GetFirstMultNoInForm(585);
            // Unlock first so an unlinked form stays editable; the loop locks the controls again
            // only when a linked 585 instance is found.
            SetReadOnlyOnControls(false, false, 590000040, 590000041, 590000045, 590000046);
            while (multNoBRE != 0)
            {
                // Every instance of form 585 is visited, so if several are linked the last one's
                // percentages are the ones kept.
                if (FormModel.IsLinkedTo(590, MultNo, 585, multNoBRE))
                {  // Make sure link exists between the forms
                    SetReadOnlyOnControls(true, true, 590000040, 590000041, 590000045, 590000046);
                    SetField(590000041, GetField(585000055, multNoBRE));
                    SetField(590000046, GetField(585005055, multNoBRE));
                }
                multNoBRE = GetNextMultNoInForm(585, multNoBRE);
            }

            // Summing after the copy makes the totals use the linked percentages.
            SumAll();

            SetHyperlinkText(590000901, "BRE/BN6");
            // Each menu row's wording depends on whether its target form exists; row 0 refers to
            // form 185 and row 1 to form 585, matching texts[0] and texts[1] in
            // ProcessRightMouseButtonDown.
            string textFirstMenuRow0 = (!FormExist(185, 0) ? "Skapa ny bilaga BRE" : "Gå till bilaga BRE");
            string textSecondMenuRow0 = (!FormExist(585, 0) ? "Skapa ny bilaga BN6" : "Gå till bilaga BN6");
            InitializePopupMenu(0, 0, ToArray(textFirstMenuRow0, textSecondMenuRow0), true, new long[] { 590000901 });

            return 0;
        }
        public override int PostProcessForm()
        {
            // Calculations on base class (WinSkattFormWorksheet)
            base.PostProcessForm();

            return 0;
        }
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 590000005: 
                case 590000006: 
                case 590000007:
                case 590000008: 
                    // The whole group of four is passed so the toggle is handled across all of
                    // them.
                    ToggleCheckBoxStatusX(controlNo, new long[] { 590000005, 590000006, 590000007, 590000008 }); 
                    break;
            }

            // Runs for every control, not only the checkboxes, so any edited input refreshes the
            // totals.
            SumAll();
            return 0;
        }
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            if (controlNo == 590000901)
            {
                // The hyperlink text "BRE/BN6" splits into two parts; choice 1 uses the first
                // part, and any other choice uses the second.
                string[] texts = GetHyperlinkText(controlNo).Split('/');
                long controlNoFromWhichToCopyLastMultNo = 0;
                long formNoToUse = 0;

                if (choice == 1)
                {
                    controlNoFromWhichToCopyLastMultNo = 185000001;
                    formNoToUse = GetFormNoFromHyperlinkText(texts[0]);
                }
                else
                {
                    controlNoFromWhichToCopyLastMultNo = 585000001;
                    formNoToUse = GetFormNoFromHyperlinkText(texts[1]);
                }

                // Starts from the first free instance number, which is replaced only when the
                // target form exists and is not a main form.
                long multNoToUse = GetFirstFreeMultNoInForm(formNoToUse);
                Form currentForm = FormModel.GetForm(FormNo, MultNo);
                if (FormExist(formNoToUse, 0) && !ApplicationInfo.FormInfo.IsMainForm(formNoToUse))
                {
                    // An instance already linked to this form is preferred; failing that, a
                    // multiple-instance form with a first free number above 1 opens its first
                    // existing instance instead of a new one.
                    if (FormModel.GetFirstFormLinkedToForm(formNoToUse, currentForm) != null)
                    {
                        multNoToUse = FormModel.GetFirstFormLinkedToForm(formNoToUse, currentForm).MultNo;
                    }
                    else if (ApplicationInfo.FormInfo.IsMultiple(formNoToUse) && multNoToUse > 1)
                    {
                        multNoToUse = GetFirstMultNoInForm(formNoToUse);
                    }
                }
                // The field number of control 185000001 or 585000001 is passed along with the
                // chosen instance number.
                WinSkattMain.Instance.ShowForm(formNoToUse, 0, MainForm.ControlNoToFieldNo(controlNoFromWhichToCopyLastMultNo), multNoToUse);
            }

            return 0;
        }

        public void HiddenFields()
        {
            // Percentages are divided by 100 before scaling; for example, 10000 in 590000010 with
            // 54 in 590000041 gives 5400. Rows 10 to 12 and 20 to 26 use 590000041, and rows 13 to
            // 16 and 27 to 32 use 590000046.
            SetField(590000110, GetField(590000010) * (GetField(590000041) / 100));
            SetField(590000111, GetField(590000011) * (GetField(590000041) / 100));
            SetField(590000112, GetField(590000012) * (GetField(590000041) / 100));
            SetField(590000113, GetField(590000013) * (GetField(590000046) / 100));
            SetField(590000114, GetField(590000014) * (GetField(590000046) / 100));
            SetField(590000115, GetField(590000015) * (GetField(590000046) / 100));


            // Recomputed here so 590000116 is scaled from the current difference.
            SetField(590000016, GetField(590000017) - GetField(590000018));
            SetField(590000116, GetField(590000016) * (GetField(590000046) / 100));

         
            // The two message fields are written only when 590000232 is nonzero.
            if (GetField(590000232) != 0)
            {
                SetField(590000236, "Förra året justerades det utgående värdet.");
                SetField(590000237, "Kontrollera dina ingående värden");
            }

            SetField(590000120, GetField(590000020) * (GetField(590000041) /100));
            SetField(590000122, GetField(590000022) * (GetField(590000041) / 100));
            SetField(590000123, GetField(590000023) * (GetField(590000041) / 100));
            SetField(590000124, GetField(590000024) * (GetField(590000041) / 100));
            SetField(590000125, GetField(590000025) * (GetField(590000041) / 100));
            SetField(590000126, GetField(590000026) * (GetField(590000041) / 100));

            SetField(590000127, GetField(590000027) * (GetField(590000046) / 100));
            SetField(590000128, GetField(590000028) * (GetField(590000046) / 100));

            SetField(590000132, GetField(590000032) * (GetField(590000046) / 100));
            SetField(590000129, GetField(590000029) * (GetField(590000046) / 100));

          
            // Linked form 185 instances are summed on every pass, unlike the form 585 summing in
            // SumAll, which depends on a change.
            SumLinkedForms(185, 590, false);
            
        }

        public override void SumAll()
        {
            // Save result to check if Child forms should be summed
            double sumB1Old = GetField(590000040);
            // Both totals are captured before recalculation so the end of the method can detect a
            // change.
            double sumB2Old = GetField(590000045);

                if (IsXSet(590000005))
                {
                    SetField(590000021, 54d);
                }
                else if (IsXSet(590000006))
                {
                    SetField(590000021, 48d);
                }
                else if (IsXSet(590000007))
                {
                    SetField(590000021, 64d);
                }
                else if (IsXSet(590000008))
                {
                    SetField(590000021, 39d);
                }


                SetField(590000012, 
                    CTMath.PosValue(GetField(590000010) - GetField(590000011)));
                ConstMultiply(590000022, 590000020, GetField(590000021) / 100);

                SetField(590000026, CTMath.PosValue(
                    SumFields(590000022, 590000024) - 
                    SumFields(590000023, 590000025)));
                SetField(590000032, CTMath.PosValue(
                    GetField(590000033) - 
                    GetField(590000034)));
                
                SetField(590000016, 
                    GetField(590000017) - GetField(590000018));

                // When 590000035 is set, both results are forced to zero instead of being
                // computed.
                if (IsXSet(590000035))
                {
                    SetField(590000015, 0d);
                    SetField(590000029, 0d);
                }
                else
                {
                    SetField(590000015, CTMath.PosValue(
                    GetField(590000012) + 
                    GetField(590000013) -
                    GetField(590000014) - GetField(590000016)));

                    SetField(590000029, CTMath.PosValue(
                        GetField(590000026) + 
                        GetField(590000027) - 
                        GetField(590000028) - GetField(590000032)));
                }

                // 590000040 takes the larger of 590000012 and 590000026, and 590000045 does the
                // same for 590000015 and 590000029.
                SetField(590000040, 
                    CTMath.MaxValue(
                    GetField(590000012), 
                    GetField(590000026)));

                // Only the upper bound is enforced; for example, 120 becomes 100, while values at
                // or below 100 are left as entered.
                if (GetField(590000041) > 100)
                {
                       SetField(590000041, 100);

                }

                // For example, 8000 in 590000040 with 50 in 590000041 gives 4000.
                SetField(590000042,
                    GetField(590000040) * GetField(590000041) / 100);

                SetField(590000045, 
                    CTMath.MaxValue(
                    GetField(590000015), 
                    GetField(590000029)));

                if (GetField(590000046) > 100)
                {
                    SetField(590000046, 100);

                }

                SetField(590000047,
                    GetField(590000045) * GetField(590000046) / 100);

                if (IsXSet(590000135))
                {
                    SetField(590000235, "Förra året såldes denna fastighet. Ta bort bilagan manuellt");
                }

                // Called after the caps so the hidden scaled amounts use the limited percentages.
                HiddenFields();

            // Call child linked form not same as this form
            if ((sumB1Old != GetField(590000040)) || (sumB2Old != GetField(590000045)))
            {
                // Skipped when neither total changed, which avoids re-summing the linked 585 forms
                // on every control change.
                SumLinkedForms(585, 590, false);
            }
        }

    }
}
