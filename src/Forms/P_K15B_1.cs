/*
 * Worksheet form 210 has two calculation chains. The first takes 210000008 minus 210000009 into
 * 210000010 and 210000011, then carries those into 210000018, 210000020 and 210000021. The second
 * takes 210000026 minus 210000027 into 210000028 and 210000029, which are copied to 210000036 and
 * 210000037. ProcessControl reruns the chain an edited control belongs to, then calls
 * SumLinkedForms for form 102 when 210000036 or 210000021 changed, and for form 196 when 210000020
 * changed. SumAll runs both chains when the form is prepared, and right-click choices from form
 * 196 copies fill one chain's inputs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using WinSkattMainClass;
using CoreHelpManager;

namespace Forms
{
    public class P_K15B_1 : WinSkattFormWorksheet
    {
        public P_K15B_1(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(210000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(210, "1"));

            SetBeskattningsAr(210000004, false);

            // Popup menues
            InitializePopupMenu(210000006);
            InitializePopupMenu(210000009);
            InitializePopupMenu(210000024);
            InitializePopupMenu(210000027);
            InitializePopupMenu(210000040);
            InitializePopupMenu(210000041);
            
            SetHyperlinkText(210000901, "N3A");
            SetHyperlinkText(210000902, "N3A");
            SetHyperlinkText(210000903, "8.4");
            SetHyperlinkText(210000904, "7.5");
            SetHyperlinkText(210000905, "8.4");
            SetHyperlinkText(210000906, "8.4");
            
            // All six hyperlinks are enabled only when the main form is 102; their texts are set
            // in either case.
            if (GetMainForm() == 102)
            {
                EnableControls(true, new long[] { 210000903, 210000906, 210000904, 210000905, 210000901, 210000902 });
            }
            else
            {
                EnableControls(false, new long[] { 210000903, 210000906, 210000904, 210000905, 210000901, 210000902 });
            }

            // SumAll runs last, so the derived fields are recomputed every time the form is
            // prepared.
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

            double fieldA76 = 0;
            // These three values are read before the switch so the linked-form calls at the end
            // fire only when one of them actually changes.
            double oldAmountA44 = GetField(210000036);
            double oldAmountA17 = GetField(210000021);
            double oldAmountA16 = GetField(210000020);

            // Controls are matched by offset from 210000007; for example, 210000009 is offset 2.
            switch ((int)(controlNo-210000007))
            {
                // Offsets 33 and 34 are 210000040 and 210000041; offsets 0 and 18 below are
                // 210000007 and 210000025.
                case 33:
                case 34:
                    CheckPersonNumber(controlNo);
                    break;
                case 0:
                case 18:
                    CheckDate(controlNo);
                    break;
                // Offsets 1 to 4 (210000008 to 210000011) rerun the first chain. Example: 10000
                // and 4000 give fieldA76 = 6000, which goes through CTMath.PosValue into 210000010
                // and through AbsNegValue, rounded down, into 210000011. 210000018 and 210000021
                // then copy those, and 210000020 becomes 210000018 plus 210000019.
                case 1:
                case 2:
                case 3:
                case 4:
                    fieldA76 = GetField(210000008) - GetField(210000009);
                    SetField(210000010, CTMath.PosValue(fieldA76));
                    SetField(210000011, CTMath.RoundDown(CTMath.AbsNegValue(fieldA76)));
                    SetField(210000018, GetField(210000010));
                    SetField(210000020, SumFields(new long[] { 210000018, 210000019 }));
                    SetField(210000021, GetField(210000011));
                    break;
                // Offsets 11 to 14 and 16 (210000018 to 210000021 and 210000023) redo only the
                // copy and sum steps. A typed value in 210000018 or 210000021 is therefore
                // replaced from 210000010 or 210000011.
                case 11:
                case 12:
                case 13:
                case 14:
                case 16:
                    SetField(210000018, GetField(210000010));
                    SetField(210000020, SumFields(new long[] { 210000018, 210000019 }));
                    SetField(210000021, GetField(210000011));
                    break;
                // Offsets 19 to 22 (210000026 to 210000029) rerun the second chain. Here, unlike
                // 210000011, the value for 210000029 is not passed through RoundDown.
                case 19:
                case 20:
                case 21:
                case 22:
                    fieldA76 = GetField(210000026) - GetField(210000027);
                    SetField(210000028, CTMath.PosValue(fieldA76));
                    SetField(210000029, CTMath.AbsNegValue(fieldA76));
                    SetField(210000036, GetField(210000028));
                    SetField(210000037, GetField(210000029));
                    break;
                // Offsets 29 and 30 (210000036 and 210000037) are restored from 210000028 and
                // 210000029 after any edit to them.
                case 29:
                case 30:
                    SetField(210000036, GetField(210000028));
                    SetField(210000037, GetField(210000029));
                    break;
            }
            

            // Additional linked form(s) exists
            if ((oldAmountA44 != GetField(210000036)) || (oldAmountA17 != GetField(210000021)))
            {
                SumLinkedForms(102, 210, false);
            }
            // Additional linked form(s) exists
            if (oldAmountA16 != GetField(210000020))
            {
                // This check is independent of the one above, so one edit can trigger both calls,
                // either one, or neither.
                SumLinkedForms(196, 210, false);
            }

            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            // 210000901 and 210000902 keep their own hyperlink text and target 196000008. The
            // other four replace the text with "P_1" and target 102000064 or 102000048.
            switch (controlNo)
            {
                case 210000901:
                case 210000902:
                case 210000903:
                case 210000904:
                case 210000905:
                case 210000906:
                    string hyperLinkText = GetHyperlinkText(controlNo);
                    long targetControlNo = 0;

                    switch (controlNo)
                    {
                        case 210000901:
                            targetControlNo = 196000008;
                            break;

                        case 210000902:
                            targetControlNo = 196000008;
                            break;

                        case 210000903:
                            hyperLinkText = "P_1";
                            targetControlNo = 102000064;
                            break;

                        case 210000904:
                            hyperLinkText = "P_1";
                            targetControlNo = 102000048;
                            break;

                        case 210000905:
                            hyperLinkText = "P_1";
                            targetControlNo = 102000064;
                            break;

                        case 210000906:
                            hyperLinkText = "P_1";
                            targetControlNo = 102000064;
                            break;
                    }

                    // The hyperlink text is resolved to a form number, and that form's first free
                    // multiple number is the default copy to open.
                    long formNo = GetFormNoFromHyperlinkText(hyperLinkText);
                    long multNo = GetFirstFreeMultNoInForm(formNo);

                    Form thisForm = FormModel.GetForm(this.FormNo, this.MultNo);

                    // For an existing form that is not a main form, a copy already linked to this
                    // worksheet wins. Failing that, a multiple form whose first free number is
                    // above 1 opens its first existing copy. A main form, or one not yet present,
                    // keeps the first free number.
                    if (FormExist(formNo) && !ApplicationInfo.FormInfo.IsMainForm(formNo))
                    {
                        if (FormModel.GetFirstFormLinkedToForm(formNo, thisForm) != null)
                        {
                            multNo = FormModel.GetFirstFormLinkedToForm(formNo, thisForm).MultNo;
                        }
                        else if (ApplicationInfo.FormInfo.IsMultiple(formNo) && (multNo > 1))
                        {
                            multNo = GetFirstMultNoInForm(formNo);
                        }
                    }

                    WinSkattMain.Instance.ShowForm(formNo, 0, MainForm.ControlNoToFieldNo(targetControlNo), multNo);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// choice is the 1-based position in the menu from ProcessDynamicContextPopUpMenuItems,
        /// which lists the form 196 copies with a nonempty 196000003 in the same order as the list
        /// built here.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            double field_value;
            string namn;
            // Gather all namns of all N3A forms
            var arbetsgivareNamnList = new List<long>();
            for (long multNo = GetFirstMultNoInForm(196); multNo != 0; multNo = GetNextMultNoInForm(196, multNo))
            {
                if (GetXField(196000003, multNo).Length > 0)
                {
                    arbetsgivareNamnList.Add(multNo);
                }
            }
            // User chose a name from the list
            if (arbetsgivareNamnList.Count == 0)
            {
                // No named copy means the menu held only the placeholder, so nothing is copied.
                return 0;
            }
            // Example: choice 2 selects arbetsgivareNamnList[1].
            long choosenMultNo = arbetsgivareNamnList[(int)(choice - 1)];

            switch (controlNo)
            {
                case 210000006:
                case 210000009:
                case 210000040:
                    namn = GetXField(196000003, choosenMultNo);
                    // A nonzero 196010036 is used negated; otherwise 196010035 is used unchanged.
                    if (GetField(196010036, choosenMultNo) != 0)
                    {
                        field_value = -GetField(196010036, choosenMultNo);
                    }
                    else
                    {
                        field_value = GetField(196010035, choosenMultNo);
                    }
                    if (namn.Length > 0)
                    {
                        SetField(210000006, namn);
                        SetField(210000009, field_value);
                        SetField(210000040, GetXField(196000004, choosenMultNo));
                    }
                    // 210000009 is offset 2, so this reruns the first chain and may trigger the
                    // linked-form sums.
                    ProcessControl(210000009);
                    break;
                case 210000024:
                case 210000027:
                case 210000041:
                    // Second chain: the name goes to 210000024, the amount to 210000027 and the
                    // 196000004 text to 210000041.
                    namn = GetXField(196000003, choosenMultNo);
                    if (GetField(196010036, choosenMultNo) != 0)
                    {
                        field_value = -GetField(196010036, choosenMultNo);
                    }
                    else
                    {
                        field_value = GetField(196010035, choosenMultNo);
                    }
                    if (namn.Length > 0)
                    {
                        SetField(210000024, namn);
                        SetField(210000027, field_value);
                        SetField(210000041, GetXField(196000004, choosenMultNo));
                    }
                    // 210000027 is offset 20, which reruns the second chain.
                    ProcessControl(210000027);
                    break;
            }
            return 0;
        }

        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            long namnMultNo = GetFirstMultNoInForm(196);
            string namn = "";
            string förmån = "";
            int itemCount = 0;
            List<string> popupMenuItems = new List<string>();

            switch (controlNo)
            {
                case 210000006:
                case 210000009:
                case 210000024:
                case 210000027:
                case 210000040:
                case 210000041:
                    // Order and the nonempty-name filter match ProcessRightMouseButtonDown, so
                    // menu position n selects element n - 1 there; controls outside these six get
                    // an empty array.
                    namnMultNo = GetFirstMultNoInForm(196);
                    while (namnMultNo != 0)
                    {
                        namn = GetXField(196000003, namnMultNo);
                        if (GetField(196010036, namnMultNo) != 0)
                        {
                            förmån = FormatString.DoubleToString(-GetField(196010036, namnMultNo));
                        }
                        else
                        {
                            förmån = FormatString.DoubleToString(GetField(196010035, namnMultNo));
                        }

                        if (namn.Length > 0)
                        {
                            popupMenuItems.Add("Från N3A: " + namn + " : " + FormatString.ThousandSeparator(förmån) + " kr");
                            itemCount++;
                        }

                        namnMultNo = GetNextMultNoInForm(196, namnMultNo);
                    }

                    // No name foun in N3A, empty popup menu
                    if (itemCount == 0)
                    {
                        // The placeholder is the only entry when no copy of form 196 has a name.
                        popupMenuItems.Add("Inga namn inmatade på N3A blanketten/blanketterna.");
                    }
                    break;
            }

            return popupMenuItems.ToArray();
        }

        public override void SumAll()
        {
            // Recomputes both chains in the same steps ProcessControl uses, but compares no old
            // values and never calls SumLinkedForms.
            double fieldA76 = 0;

            fieldA76 = GetField(210000008) - GetField(210000009);
            SetField(210000010, CTMath.PosValue(fieldA76));
            SetField(210000011, CTMath.RoundDown(CTMath.AbsNegValue(fieldA76)));

            SetField(210000018, GetField(210000010));
            SetField(210000020, SumFields(new long[] { 210000018, 210000019 }));
            SetField(210000021, GetField(210000011));

            SetField(210000018, GetField(210000010));
            SetField(210000020, SumFields(new long[] { 210000018, 210000019 }));
            SetField(210000021, GetField(210000011));

            // Second chain: 210000026 minus 210000027 is split into 210000028 and 210000029, then
            // copied to 210000036 and 210000037.
            fieldA76 = GetField(210000026) - GetField(210000027);
            SetField(210000028, CTMath.PosValue(fieldA76));
            SetField(210000029, CTMath.AbsNegValue(fieldA76));
            SetField(210000036, GetField(210000028));
            SetField(210000037, GetField(210000029));

            SetField(210000036, GetField(210000028));
            SetField(210000037, GetField(210000029));
        }
    }
}
