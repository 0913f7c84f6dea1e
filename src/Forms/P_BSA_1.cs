/*
 * Gathers results from the instances of form 272 that are linked to this page. SumAll copies a
 * text value from the linked instances into N0004 and locks it. It then walks the rows of every
 * linked instance, using only rows whose text prefix matches N0006, and accumulates counts and
 * amounts that are written to fields N0010 to N0097. When N0013 or N0014 change,
 * SumLinkedForms(225, 270, false) re-sums the linked forms. The hyperlink opens form 272 using the
 * same instance choice as the other pages.
 */
using System;
using System.Windows;
using CoreFormModel;
using CoreMainForm;
using CoreInfo;
using WinSkattMainClass;
using CommonWinSkattFunctions;
using System.Windows.Controls;
using CoreCommonTypes;
using System.Globalization;

namespace Forms
{
    public partial class P_BSA_1 : WinSkattFormWorksheet
    {
        public P_BSA_1(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override Int32 PreProcessForm()
        {
            base.PreProcessForm();
            SumAll();
            SetHyperlinkText(P_BSA_1.CONTROL_N0900, "Bilaga för löpande transaktioner");

            return 0;
        }

        public override Int32 PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        public override Int32 ProcessControl(Int64 controlNo)
        {
            // Edits are handed to the base class only; the totals on this page are refreshed by
            // SumAll when the page is opened.
            base.ProcessControl(controlNo);

            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            switch (controlNo)
            {
                case P_BSA_1.CONTROL_N0900:

                    Int64 controlID = 0;
                    Int64 formNoToShow = 272;
                    Int64 multNoToShow = GetFirstFreeMultNoInForm(formNoToShow);

                    controlID = 272000001;

                    Form currentForm1 = FormModel.GetForm(FormNo, MultNo);

                    // A linked instance of form 272 takes priority, then the first instance of a
                    // multiple form whose first free number is above 1, and otherwise the first
                    // free number.
                    if (FormExist(formNoToShow, 0) && !ApplicationInfo.FormInfo.IsMainForm(formNoToShow))
                    {
                        if (FormModel.GetFirstFormLinkedToForm(formNoToShow, currentForm1) != null)
                        {
                            multNoToShow = FormModel.GetFirstFormLinkedToForm(formNoToShow, currentForm1).MultNo;
                        }
                        else if (ApplicationInfo.FormInfo.IsMultiple(formNoToShow) && multNoToShow > 1) //Om ingen länk finns, visa eller skapa första gemensam ngn
                        {
                            multNoToShow = GetFirstMultNoInForm(formNoToShow);
                        }
                    }

                    WinSkattMainClass.WinSkattMain.Instance.ShowForm(formNoToShow, 0, MainForm.ControlNoToFieldNo(controlID), multNoToShow);

                    break;

                default:
                    break;
            }

            return 0;
        }


        public override void SumAll()
        {
            // N0004 is unlocked first so that it stays editable when no linked instance is found.
            // Each linked instance locks it and overwrites it with that instance's 272000004 text,
            // so the last linked instance in iteration order wins.
            Int64 endFormNo = 272;
            Int64 endMultNo = GetFirstMultNoInForm(endFormNo);
            

            SetReadOnlyOnControl(P_BSA_1.CONTROL_N0004, false);
            while (endMultNo != 0)
            {
                //Lägger in i roten vad man är knuten till
                if (FormModel.IsLinkedTo(endFormNo, endMultNo, 270, GetMultNo()))
                {
                    SetReadOnlyOnControl(P_BSA_1.CONTROL_N0004, true, true);
                    SetField(P_BSA_1.CONTROL_N0004, GetXField(272000004, endMultNo));
                }
                endMultNo = GetNextMultNoInForm(endFormNo, endMultNo);
            }
            

            // N0006 is refilled by SetBeskattningsAr only while the user has not changed it. Its
            // text is then compared with a prefix taken from each row.
            if (!IsUserChangedField(P_BSA_1.CONTROL_N0006))
            {
                SetBeskattningsAr(P_BSA_1.CONTROL_N0006, false);
            }

            Int64 summaUnderskott = 0;
            Int64 antalPost2324 = 0;
            Int64 antalPost2338 = 0;
            Int64 antalPost3295 = 0;
            Int64 antalPost2341 = 0;
            Int64 antalPost2340 = 0;

            Double beraknatGransbelopp = 0;
            Double beraknatOverskjutandeGransbelopp = 0; 
            Double summaMinstaUtdelning = 0;
            Double summaUtdelning = 0;
            Double summaGransbeloppMinsta = 0;
            Double summaGransbelopp = 0;
            Double utdelning2341 = 0;
            Double gransbelopp2342 = 0;
            Double vardeForstaBlankett = 0;
            Double utdelning2335 = 0;
            Int64  rowIndex = 0;
            Double nyttUnderskott = 0;
            String personnummerDelagarruta = "";
            String tempString = "";
            Int64 endLimit = 272000227;
            Boolean forstaBlankett = true;

            Int64 i;
            Int64 j;
            // The outer loop runs once, for form 272 only. The inner loop visits every instance
            // and skips any that are not linked to form 270 with this page's instance number.
            for (j = endFormNo; j <= endFormNo; j++)
            {
                i = GetFirstMultNoInForm(j);
                while (i != 0)
                {
                    if (FormModel.IsLinkedTo(j, i, 270, GetMultNo()))
                    {
                        // Only the first linked instance in iteration order supplies 272000027 for
                        // N0051.
                        if (forstaBlankett)
                        {
                            vardeForstaBlankett = GetField(272000027, i);
                            forstaBlankett = false;
                        }

                        // Rows sit 10 control numbers apart, from 272000017 to 272000227, giving
                        // 22 rows per instance. A row's other fields are read at fixed offsets
                        // below rowIndex: -2, -3, -5, -6 and -7.
                        for (rowIndex = 272000017; rowIndex <= endLimit; rowIndex = rowIndex + 10)
                        {
                            //Läser av tillgängliga värden ifrån rutorna
                            if (GetField(rowIndex, i) != 0 || GetField(rowIndex - 5, i) != 0)
                            {
                                // utdelning2335 is overwritten by every row with a non-zero value
                                // at rowIndex or rowIndex - 5, so it ends up holding the rowIndex
                                // value of the last such row across all linked instances.
                                utdelning2335 = GetField(rowIndex, i);
                            }
                            
                            // Takes at most the first 4 characters of the row's text. An empty
                            // text leaves the previous row's prefix in place, and the prefix is
                            // compared against the whole N0006 text.
                            tempString = GetXField(rowIndex - 7, i);
                            if (tempString.Length != 0)
                            {
                                personnummerDelagarruta = tempString.Substring(0, Math.Min(4, tempString.Length));
                            }

                            // Negative values at rowIndex - 5 in matching rows are counted in
                            // antalPost2324 and add their absolute value to summaUnderskott. The
                            // (Int64) cast drops any fractional part before the addition.
                            if (GetField(rowIndex - 5, i) < 0) //2334
                            {
                                if (GetXField(P_BSA_1.CONTROL_N0006) == personnummerDelagarruta)
                                {
                                    summaUnderskott = summaUnderskott + CTMath.AbsValue((Int64)GetField(rowIndex - 5, i));
                                    antalPost2324++;
                                    gransbelopp2342 = GetField(rowIndex - 2, i);
                                    utdelning2341 = CTMath.AbsValue(GetField(rowIndex - 3, i));

                                    // Utdelning is raised to at least 20% of gransbelopp. With
                                    // gransbelopp 10000 and utdelning 1500, 1500 is below 2000, so
                                    // 2000 is used; the row is counted in antalPost2338 and goes
                                    // into the minimum sums rather than the ordinary ones.
                                    if (utdelning2341 < gransbelopp2342 * 0.2)
                                    {
                                        antalPost2338++;
                                        utdelning2341 = gransbelopp2342 * 0.2;
                                        summaMinstaUtdelning = summaMinstaUtdelning + utdelning2341;
                                        summaGransbeloppMinsta = summaGransbeloppMinsta + gransbelopp2342;
                                    }
                                    else
                                    {
                                        summaUtdelning = summaUtdelning + utdelning2341;
                                        summaGransbelopp = summaGransbelopp + gransbelopp2342;
                                    }
                                    
                                    // Continuing the example, 10000 - 2000 = 8000 is added to
                                    // beraknatGransbelopp and counted in antalPost2341. A negative
                                    // result, such as 10000 - 12000, is added to
                                    // beraknatOverskjutandeGransbelopp and counted in
                                    // antalPost2340.
                                    nyttUnderskott = gransbelopp2342 - utdelning2341;
                                    
                                    if (nyttUnderskott < 0)
                                    {
                                        antalPost2340++;
                                        beraknatOverskjutandeGransbelopp = beraknatOverskjutandeGransbelopp + nyttUnderskott;
                                    }
                                    else
                                    {
                                        antalPost2341++;
                                        beraknatGransbelopp = beraknatGransbelopp + nyttUnderskott;
                                    }
                                }
                            }
                            else if (GetXField(P_BSA_1.CONTROL_N0006) == personnummerDelagarruta)
                            {
                                // No description is read for the first row, so a matching first
                                // row counts whenever its rowIndex - 5 value is positive. Later
                                // rows count only when their upper-cased description is not IB.
                                String egenskapBeskrivning3309 = "";
                                if (rowIndex != 272000017)
                                {
                                    egenskapBeskrivning3309 = GetXField(rowIndex - 6, i);
                                }
                                egenskapBeskrivning3309 = egenskapBeskrivning3309.ToUpper(CultureInfo.InvariantCulture);
                                if (egenskapBeskrivning3309 != "IB" && GetField(rowIndex - 5, i) > 0) //2333 & 2334
                                {
                                    antalPost3295++;
                                }
                            }
                        }
                    }

                    i = GetNextMultNoInForm(j, i);
                }
            }
            // The old N0013 and N0014 values are kept to decide afterwards whether the linked
            // forms need re-summing.
            Double tidigareVarde13 = GetField(P_BSA_1.CONTROL_N0013);
            Double tidigareVarde14 = GetField(P_BSA_1.CONTROL_N0014);

            // The accumulated negative excess is made positive before it is written, so N0015 is
            // beraknatGransbelopp minus that amount. For example, 8000 and -3000 give N0014 = 3000
            // and N0015 = 5000.
            beraknatOverskjutandeGransbelopp = CTMath.AbsValue(beraknatOverskjutandeGransbelopp); 

            SetField(P_BSA_1.CONTROL_N0010, summaUnderskott);
            SetField(P_BSA_1.CONTROL_N0011, summaGransbelopp + summaGransbeloppMinsta);
            SetField(P_BSA_1.CONTROL_N0012, summaUtdelning + summaMinstaUtdelning);
            SetField(P_BSA_1.CONTROL_N0013, beraknatGransbelopp);
            SetField(P_BSA_1.CONTROL_N0014, beraknatOverskjutandeGransbelopp);
            SetField(P_BSA_1.CONTROL_N0015, beraknatGransbelopp - beraknatOverskjutandeGransbelopp);
            SetField(P_BSA_1.CONTROL_N0020, antalPost3295);
            SetField(P_BSA_1.CONTROL_N0021, antalPost2324);
            SetField(P_BSA_1.CONTROL_N0030, antalPost2341);
            SetField(P_BSA_1.CONTROL_N0031, beraknatGransbelopp);
            SetField(P_BSA_1.CONTROL_N0040, antalPost2340);
            SetField(P_BSA_1.CONTROL_N0041, beraknatOverskjutandeGransbelopp);
            SetField(P_BSA_1.CONTROL_N0051, vardeForstaBlankett);
            SetField(P_BSA_1.CONTROL_N0061, utdelning2335);
            // N0071 counts the matching negative rows whose utdelning was not raised to the 20%
            // minimum.
            SetField(P_BSA_1.CONTROL_N0071, antalPost2324 - antalPost2338);
            SetField(P_BSA_1.CONTROL_N0081, summaGransbelopp);
            SetField(P_BSA_1.CONTROL_N0091, summaUtdelning);
            SetField(P_BSA_1.CONTROL_N0095, antalPost2338);
            SetField(P_BSA_1.CONTROL_N0096, summaGransbeloppMinsta);
            SetField(P_BSA_1.CONTROL_N0097, summaMinstaUtdelning);

            if (tidigareVarde13 != GetField(P_BSA_1.CONTROL_N0013) || tidigareVarde14 != GetField(P_BSA_1.CONTROL_N0014))
            {
                SumLinkedForms(225, 270, false);
            }
        }
    }
}
