/*
 * Computes a property-tax worksheet whose rows turn a value, a year and a percentage into one of
 * three tax results, and keeps the sheet's totals in sync with its main form. PreProcessForm
 * configures the link control for the current main form, restores each row's read-only state
 * through LockFields and then totals everything. ProcessControl sends each edited field to its row
 * logic: ProcessRowAfter2008 picks the category with GetTypeOfTax, writes the result and calls
 * SumAll. SumAll writes four totals and recalculates linked forms only when one of them changed.
 * ProcessLeftButtonClicked opens the form named by the link text.
 */
using System;
using System.Collections.Generic;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;
using CoreMainForm;
using CoreEventManager;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreInfo;
using CoreDataBase;
using CoreMain;
using CoreWarningManager;

namespace Forms
{
    /// <summary>
    /// Each of the 17 value rows is anchored on a value field X, such as 560000006. X-1 holds a
    /// year, X+1 a percentage, and X+3, X+203 and X+204 are the result fields for the hel, halv and
    /// ingen categories. The four rate rows anchored on Y (560000124, 130, 136, 142) use Y+1 as the
    /// percentage and Y+3 as the result, and 118/119/121 follows the same layout.
    /// </summary>
    public class P_BUFS_1 : WinSkattFormWorksheet
    {
        public P_BUFS_1(long pageNo, long multNo) : base(pageNo, multNo) {}

        //***************************************************************
        // PreProcessForm
        //***************************************************************
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // The main form number chooses the text of link control 560000900, which
            // ProcessLeftButtonClicked reads back. For any main form not listed, the link is
            // disabled instead.
            switch (GetMainForm())
            {
                case 102:
                    SetHyperlinkText(560000900, "INK1");
                    break;
                case 135:
                    SetHyperlinkText(560000900, "INK2");
                    break;
                case 140:
                    SetHyperlinkText(560000900, "INK4");
                    break;
                case 182:
                    SetHyperlinkText(560000900, "INK2");
                    break;
                case 190:
                    SetHyperlinkText(560000900, "INK3");
                    break;
                case 214:
                    SetHyperlinkText(560000900, "INK3");
                    break;
                case 217:
                    SetHyperlinkText(560000900, "INK4");
                    break;
                default:
                    EnableControl(560000900, false);
                    break;
            }

            // LockFields runs first because it sets read-only states and recomputes filled rows.
            // SumAll then still produces totals when no row has content, since otherwise totals
            // are only written from row processing.
            LockFields();
            SumAll();

            return 0;
        }


        //***************************************************************
        // PostProcessForm
        //***************************************************************
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }


        //***************************************************************
        // ProcessControl
        //***************************************************************
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                // These are the year fields X-1. After CheckYear, the row is recomputed through
                // its value field X = controlNo + 1, because the year decides the category.
                case 560000005:
                case 560000011:
                case 560000017:
                case 560000023:
                case 560000029:
                case 560000035:
                case 560000041:
                case 560000047:
                case 560000055:
                case 560000061:
                case 560000067:
                case 560000073:
                case 560000079:
                case 560000085:
                case 560000091:
                case 560000105:
                case 560000111:
                    CheckYear(controlNo);
                    ProcessRowAfter2008(controlNo + 1);
                    break;
                
                case 560000006:
                case 560000012:
                case 560000018:
                case 560000024:
                case 560000030:
                case 560000036:
                case 560000042:
                case 560000048:
                case 560000056:
                case 560000062:
                case 560000068:
                case 560000074:
                case 560000080:
                case 560000086:
                case 560000092:
                case 560000106:
                case 560000112:
                    // When the value field X is emptied, its three result fields are locked and
                    // given SetField with no value. This happens before the row is recomputed, so
                    // no stale result stays editable.
                    if(!IsAnythingInField(controlNo))
                    {
                        SetReadOnlyOnControls(true, true, controlNo + 3, controlNo + 203, controlNo + 204);
                        SetField(controlNo + 3);
                        SetField(controlNo + 203);
                        SetField(controlNo + 204);
                    }
                    ProcessRowAfter2008(controlNo);
                    break;
                
                case 560000007:
                case 560000013:
                case 560000019:
                case 560000025:
                case 560000031:
                case 560000037:
                case 560000043:
                case 560000049:
                case 560000057:
                case 560000063:
                case 560000069:
                case 560000075:
                case 560000081:
                case 560000087:
                case 560000093:
                case 560000107:
                case 560000113:
                    // These are the percentage fields X+1. The row is recomputed from X =
                    // controlNo - 1.
                    CheckPercent(controlNo);
                    ProcessRowAfter2008(controlNo - 1);
                    break;
                
                case 560000009:
                case 560000015:
                case 560000021:
                case 560000027:
                case 560000033:
                case 560000039:
                case 560000045:
                case 560000051:
                case 560000059:
                case 560000065:
                case 560000071:
                case 560000077:
                case 560000083:
                case 560000089:
                case 560000095:
                case 560000109:
                case 560000115:
                case 560000127:
                case 560000133:
                case 560000139:
                case 560000145:
                    // The hel results X+3 and the rate results Y+3 may not exceed the field three
                    // numbers below. For example, if 560000006 holds 500000 and 600000 is typed
                    // into 560000009, a message is shown and 560000009 is set to 500000.
                    if(GetField(controlNo) > GetField(controlNo - 3))
                    {
                        QuickMessage.Show("Du har lagt in ett för högt värde, det ändras till taxeringsvärdet.", "", default(QuickMessage.Type));
                        SetField(controlNo, GetField(controlNo - 3));
                    }
                    SumAll();
                    break;
                
                // These results have no field derived from them on this sheet, so an edit only
                // needs new totals.
                case 560000121:
                case 560000154:
                case 560000321:
                case 560000322:
                    SumAll();
                    break;

                case 560000118:
                case 560000119:
                    CheckPercent(560000119);
                    // Both 118 and 119 trigger this case, but the percentage check always targets
                    // 119. 121 is derived only while the user has not overwritten it. For example,
                    // 200000 and 1.5 give 200000 × 1.5 / 100 = 3000.
                    if (!IsUserChangedField(560000121))
                    {
                        SetField(560000121, GetField(560000118) * GetField(560000119) / 100);
                    }
                    SumAll();
                    break;

                case 560000124:
                case 560000130:
                case 560000136:
                case 560000142:
                    // This is a rate value Y. The result Y+3 is recomputed unless it was
                    // user-changed. Its editability then follows whether Y has content: an empty Y
                    // locks Y+3 and resets it even though it was just computed.
                    if (!IsUserChangedField(controlNo + 3))
                    {
                        SetField(controlNo + 3, GetField(controlNo) * GetField(controlNo + 1) / 100);
                    }
                    if (IsAnythingInField(controlNo))
                    {
                        SetReadOnlyOnControl(controlNo + 3, false);
                    }
                    else
                    {
                        SetReadOnlyOnControl(controlNo + 3, true, true);
                        SetField(controlNo + 3);
                    }
                    SumAll();
                    break;

                case 560000125:
                case 560000131:
                case 560000137:
                case 560000143:
                    // This is a rate percentage Y+1. The result is two numbers above (Y+3) and
                    // comes from Y (controlNo - 1) times this percentage.
                    CheckPercent(controlNo);
                    if (!IsUserChangedField(controlNo + 2))
                    {
                        SetField(controlNo + 2, GetField(controlNo - 1) * GetField(controlNo) / 100);
                    }
                    SumAll();
                    break;
                
                case 560000152:
                case 560000153:
                    // Same rule for 152/153. Here the result 154 is two numbers above 152, not
                    // three, so the general rate-row arithmetic does not apply.
                    CheckPercent(560000153);
                    if (!IsUserChangedField(560000154))
                    {
                        SetField(560000154, GetField(560000152) * GetField(560000153) / 100);
                    }
                    SumAll();
                    break;
                
                case 560000209:
                case 560000215:
                case 560000221:
                case 560000227:
                case 560000233:
                case 560000239:
                case 560000245:
                case 560000251:
                case 560000259:
                case 560000265:
                case 560000271:
                case 560000277:
                case 560000283:
                case 560000289:
                case 560000295:
                case 560000309:
                case 560000315:
                    // The halv results X+203 are capped at the value field 203 numbers below,
                    // which is the same X the hel result is capped against.
                    if(GetField(controlNo) > GetField(controlNo - 203))
                    {
                        QuickMessage.Show("Du har lagt in ett för högt värde, det ändras till taxeringsvärdet.", "", default(QuickMessage.Type));
                        SetField(controlNo, GetField(controlNo - 203));
                    }
                    SumAll();
                    break;
                
                case 560000210:
                case 560000216:
                case 560000222:
                case 560000228:
                case 560000234:
                case 560000240:
                case 560000246:
                case 560000252:
                case 560000260:
                case 560000266:
                case 560000272:
                case 560000278:
                case 560000284:
                case 560000290:
                case 560000296:
                case 560000310:
                case 560000316:
                    // The ingen results X+204 are capped at X, 204 numbers below.
                    if (GetField(controlNo) > GetField(controlNo - 204))
                    {
                        QuickMessage.Show("Du har lagt in ett för högt värde, det ändras till taxeringsvärdet.", "", default(QuickMessage.Type));
                        SetField(controlNo, GetField(controlNo - 204));
                    }
                    SumAll();
                    break;
            }
            return 0;
        }


        //***************************************************************
        // ProcessLeftButtonClicked
        //***************************************************************
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            if (controlNo == 560000900)
            {
                // The switch below covers the same seven main forms that PreProcessForm gives a
                // link text.
                string inkText = GetHyperlinkText(controlNo);
                long fieldNo = 0;

                switch (GetMainForm())
                {
                    case 102:
                        // Only the last character of the link text is kept. For example, "INK2"
                        // becomes "2", and GetFormNoFromHyperlinkText maps it to a form number.
                        // fieldNo is the control on the main form to land on. For unlisted main
                        // forms, the full text is passed on and fieldNo stays 0.
                        inkText = inkText.Substring(inkText.Length - 1, 1);
                        fieldNo = 102000006;
                        break;
                    case 135:
                        inkText = inkText.Substring(inkText.Length - 1, 1);
                        fieldNo = 135000034;
                        break;
                    case 182:
                        inkText = inkText.Substring(inkText.Length - 1, 1);
                        fieldNo = 182000034;
                        break;
                    case 190:
                        inkText = inkText.Substring(inkText.Length - 1, 1);
                        fieldNo = 190000022;
                        break;
                    case 214:
                        inkText = inkText.Substring(inkText.Length - 1, 1);
                        fieldNo = 214000022;
                        break;
                    case 140:
                        inkText = inkText.Substring(inkText.Length - 1, 1);
                        fieldNo = 140000022;
                        break;
                    case 217:
                        inkText = inkText.Substring(inkText.Length - 1, 1);
                        fieldNo = 217000022;
                        break;
                }

                long inkFormNo = GetFormNoFromHyperlinkText(inkText);

                // By default the target is the first free multiple number of that form. The block
                // below may replace this with an existing instance.
                long multNoToShow = GetFirstFreeMultNoInForm(inkFormNo);
                Form currentForm = FormModel.GetForm(FormNo, MultNo);

                // This applies only to an existing form that is not itself a main form. A form
                // already linked to this worksheet takes precedence. Otherwise, for a
                // multiple-instance form whose first free slot is above 1, the first existing
                // instance is shown rather than a new one.
                if (FormExist(inkFormNo) && !ApplicationInfo.FormInfo.IsMainForm(inkFormNo))
                {
                    if (FormModel.GetFirstFormLinkedToForm(inkFormNo, currentForm) != null)
                        multNoToShow = FormModel.GetFirstFormLinkedToForm(inkFormNo, currentForm).MultNo;
                    else if (ApplicationInfo.FormInfo.IsMultiple(inkFormNo) && multNoToShow > 1)
                        multNoToShow = GetFirstMultNoInForm(inkFormNo);
                }

                // The stored control number is converted to a field number before the form is
                // shown.
                WinSkattMainClass.WinSkattMain.Instance.ShowForm(inkFormNo, 0, CoreMainForm.MainForm.ControlNoToFieldNo(fieldNo), multNoToShow);
            }
            return 0;
        }


        //***************************************************************
        // ProcessRightMouseButtonDown
        //***************************************************************
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // A right-button press is passed to the base class's button-click handling with only
            // the control number; choice is not forwarded.
            base.ProcessButtonClicked(controlNo);
            return 0;
        }


        /// <summary>
        /// Always insert the vardeAr from field 'Forvarvsdatum'
        /// </summary>
        public static void GetTypeOfTax(string vardeAr, ref bool helSkatt, ref bool halvSkatt, ref bool ingenSkatt)
        {
            // All three flags are reset first, so stale values from the caller never survive.
            helSkatt = false;
            halvSkatt = false;
            ingenSkatt = false;

            // With base year 2018, years up to 2006 are hel, 2007 to 2011 are halv, and 2012
            // onward are ingen. For example, "2009" gives halvSkatt. Every whole year falls into
            // exactly one branch, so exactly one flag ends true.
            long baseYear = FormatString.StringToLong("2018");

            // Helskatt
            if (FormatString.StringToLong(vardeAr) <= (baseYear-12))
            {
                helSkatt = true;
            }
            // Halvskatt
            else if (FormatString.StringToLong(vardeAr) >= (baseYear-11) && FormatString.StringToLong(vardeAr) < (baseYear - 6))
            {
                halvSkatt = true;
            }
            // Ingen skatt
            else if (FormatString.StringToLong(vardeAr) >= (baseYear-6) && FormatString.StringToLong(vardeAr) < (baseYear - 2))
            {
                ingenSkatt = true;
            }
            else if (FormatString.StringToLong(vardeAr) >= (baseYear - 2))
            {
                // Years from 2016 on land here, which is also ingen. That makes every year from
                // 2012 upward ingen.
                ingenSkatt = true;
            }
        }


        /// <summary>
        /// Recomputes one row from its value field X. It classifies the row by the year in X-1,
        /// caps the value, writes the result into the matching category and zero into the others,
        /// adjusts read-only states, clears the non-matching fields and updates totals.
        /// </summary>
        public void ProcessRowAfter2008(long controlNo)
        {
            bool helSkatt = false;
            bool halvSkatt   = false;
            bool ingenSkatt  = false;

            // The cap is built from constants through rounding steps. If RoundDecimalsDown keeps
            // four decimals, 1.2812 × 6000 = 7687.2, which rounds down to 7687. Dividing by 0.0075
            // gives about 1024933.3, which rounds up to 1024934.
            var outerLimit = CTMath.RoundUp(CTMath.RoundDown(CTMath.RoundDecimalsDown(4, 1.28125) * 6000.0) / 0.0075);
            // The year is read as text from X-1 and passed to GetTypeOfTax.
            GetTypeOfTax(GetXField(controlNo - 1), ref helSkatt, ref halvSkatt, ref ingenSkatt);
            double value = 0;

            // The value used for the rate is the smaller of X and the cap, so amounts above the
            // cap are taxed as the cap.
            value = CTMath.MinValue(GetField(controlNo), outerLimit);

            if (!IsUserChangedField(controlNo + 204))
            {
                // Each result is written only while the user has not overridden it, and a
                // non-matching category gets 0. For example, X = 800000, percentage 1 and year
                // 2005 give hel, so X+3 = 8000 and X+203 and X+204 are 0.
                SetField(controlNo + 204, ingenSkatt ? value * GetField(controlNo + 1) / 100 : 0);
                // Endast om det finns ett värde i ingen fast skatt
                if(ingenSkatt && IsAnythingInField(controlNo))
                {
                    // Only the matching result field becomes editable, and only when X has
                    // content. The other two are locked.
                    SetReadOnlyOnControl(controlNo + 204, false);
                    SetReadOnlyOnControls(true, true, controlNo + 3, controlNo + 203);
                }
            }
            // Fair fast skatt
            if (!IsUserChangedField(controlNo + 3))
            {
                SetField(controlNo + 3, helSkatt ? value * GetField(controlNo + 1) / 100 : 0); 
                // Endast om det finns ett värde i Fair fast skatt
                if (helSkatt && IsAnythingInField(controlNo))
                {
                    SetReadOnlyOnControl(controlNo + 3, false);
                    SetReadOnlyOnControls(true, true, controlNo + 203, controlNo + 204);
                }
            }
            // Preliminaert fast skatt
            if(!IsUserChangedField(controlNo + 203))
            {
                SetField(controlNo + 203, halvSkatt ? value * GetField(controlNo + 1) / 100 : 0); 
                // Endast om det finns ett värde i preliminaert fast skatt
                if (halvSkatt && IsAnythingInField(controlNo))
                {
                    SetReadOnlyOnControl(controlNo + 203, false);
                    SetReadOnlyOnControls(true, true, controlNo + 3, controlNo + 204);
                }
            }

            //Töm rutorna
            if(helSkatt)
            {
                // This clearing runs regardless of whether the user changed those fields. A manual
                // entry in a category that no longer matches the year is therefore dropped.
                SetField(controlNo + 204);
                SetField(controlNo + 203);
            }
            if (halvSkatt)
            {
                SetField(controlNo + 3);
                SetField(controlNo + 204);
            }
            if (ingenSkatt)
            {
                SetField(controlNo + 3);
                SetField(controlNo + 203);
            }

            // Totals are refreshed after every row recompute, so callers need not call SumAll
            // again.
            SumAll();
        }


        public override void SumAll()
        {
            // The previous totals are captured before recalculation, so a real change can be
            // detected afterwards.
            double OLD = GetField(560000146);
            double MAYBE = GetField(560000147);
            double YES = GetField(560000148);
            double RURforenkling = GetField(560000380);

            // GetLoopValues is called with step 6, matching the six-number spacing of the rows.
            // These two ranges cover the hel results of the value rows, and 109, 115 and 121 are
            // added by hand. The next two totals repeat this for the +203 and +204 results.
            double valueOld = GetLoopValues(560000009, 560000051, 6) + GetLoopValues(560000059, 560000095, 6) + SumFields(new long[] { 560000109, 560000115, 560000121 });
            SetField(560000146, valueOld);

            double valueMaybe = GetLoopValues(560000209, 560000251, 6) + GetLoopValues(560000259, 560000295, 6) + SumFields(new long[] { 560000309, 560000315, 560000321 });
            SetField(560000147, valueMaybe);

            double valueYes = GetLoopValues(560000210, 560000252, 6) + GetLoopValues(560000260, 560000296, 6) + SumFields(new long[] { 560000310, 560000316, 560000322 });
            SetField(560000148, valueYes);

            // 560000380 sums only the rate-row results and 154.
            SetField(560000380, SumFields(new long[] { 560000127, 560000133, 560000139, 560000145, 560000154 }));


            // Linked forms are recalculated only when at least one of the four totals actually
            // changed. This avoids repeated recalculation when SumAll runs once per row during
            // LockFields. The group argument 560 is the prefix shared by this form's control
            // numbers.
            if (OLD != GetField(560000146)
                || MAYBE != GetField(560000147)
                || YES != GetField(560000148)
                || RURforenkling != GetField(560000380)
                )
            {
                SumLinkedForms(GetMainForm(), 560, false);
            }
        }


        private void LockFields()
        {
            // The list holds the 17 value fields X followed by the four rate fields Y. The test
            // against 560000124 separates them because every rate field is numerically larger than
            // every value field.
            List<long> controlTaxNumbers = new List<long>();
            controlTaxNumbers.Add(560000006);
            controlTaxNumbers.Add(560000012);
            controlTaxNumbers.Add(560000018);
            controlTaxNumbers.Add(560000024);
            controlTaxNumbers.Add(560000030);
            controlTaxNumbers.Add(560000036);
            controlTaxNumbers.Add(560000042);
            controlTaxNumbers.Add(560000048);
            controlTaxNumbers.Add(560000056);
            controlTaxNumbers.Add(560000062);
            controlTaxNumbers.Add(560000068);
            controlTaxNumbers.Add(560000074);
            controlTaxNumbers.Add(560000080);
            controlTaxNumbers.Add(560000086);
            controlTaxNumbers.Add(560000092);
            controlTaxNumbers.Add(560000106);
            controlTaxNumbers.Add(560000112);
            controlTaxNumbers.Add(560000124);
            controlTaxNumbers.Add(560000130);
            controlTaxNumbers.Add(560000136);
            controlTaxNumbers.Add(560000142);

            for (int i = 0; i < controlTaxNumbers.Count; i++)
            {
                if (IsAnythingInField(controlTaxNumbers[i]))
                {
                    if (controlTaxNumbers[i] >= 560000124)
                    {
                        SetReadOnlyOnControl(controlTaxNumbers[i] + 3, false);
                        // Rate row results are recomputed on load, unless the user changed them.
                        if (!IsUserChangedField(controlTaxNumbers[i] + 3))
                        {
                            SetField(controlTaxNumbers[i] + 3, GetField(controlTaxNumbers[i]) * GetField(controlTaxNumbers[i] + 1) / 100);
                        }
                    }
                    else
                    {
                        // Fair fast skatt
                        if (IsAnythingInField(controlTaxNumbers[i] + 3))
                        {
                            SetReadOnlyOnControl(controlTaxNumbers[i] + 3, false);
                        }
                        // Preliminaert fast skatt
                        if (IsAnythingInField(controlTaxNumbers[i] + 203))
                        {
                            SetReadOnlyOnControl(controlTaxNumbers[i] + 203, false);
                        }
                        // Ingen fast skatt
                        if (IsAnythingInField(controlTaxNumbers[i] + 204))
                        {
                            SetReadOnlyOnControl(controlTaxNumbers[i] + 204, false);
                        }
                        ProcessRowAfter2008(controlTaxNumbers[i]);
                    }
                }
                else
                {
                    // Empty rows get all their result fields locked, which mirrors what
                    // ProcessControl does when a value field is emptied.
                    if (controlTaxNumbers[i] >= 560000124)
                    {
                        SetReadOnlyOnControl(controlTaxNumbers[i] + 3, true, true);
                    }
                    else
                    {
                        SetReadOnlyOnControls(true, true, controlTaxNumbers[i] + 3, controlTaxNumbers[i] + 203, controlTaxNumbers[i] + 204);
                    }
                }

            }
            controlTaxNumbers.Clear();
        }
    }
}
