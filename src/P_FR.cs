/*
 * Runs the worksheet for form 265. It looks up Kurs, Utdelning and ISIN values in the Aktielista
 * dialog, imports totals from linked form 613 instances, computes property shares in
 * UpdateTaxValues and rebuilds every total in SumAll. GetValueFromForm and GetValuesFromBFU both
 * finish in SumAll. SumAll then recalculates each form 266 instance, and it calls
 * SumLinkedForms(102, 265) only when one of four watched totals has changed. The three
 * UpdateFormogenhet methods, UpdateTaxValues and GetAktiekurs read the rbHamtaVardenFranBilaga
 * status: option 2 zeroes sections and GetAktiekurs acts only under option 3.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreWarningManager;
using CoreFormModel;
using CoreFormMode;
using CoreFileSerializer;
using CoreEventManager;
using CoreTableModel;
using CoreCommonTypes;
using CoreMainForm;
using WinSkattMainClass;

public class P_FR : CommonWinSkattFunctions.WinSkattFormWorksheet
{
    public P_FR(long pageNo, long multNo) : base(pageNo, multNo) { }

    public override string[] GetContextButtonPopupItems()
    {
        // Four labels for the form's context button popup, returned in a fixed order.
        return new string[] { "Auto. prel.skatt", "Töm förmögenhet", "Använd aktielista", "Hämta ej utdelning" };
    }

    public override void GetValueFromForm(long index)
    {
        // PreProcessForm runs before SumAll so the totals are built from the preprocessed field
        // values.
        PreProcessForm(); //Root 265/265
        SumAll();
    }
    
    //Formaction
    //265/265
    public void GetAktiekurs(long controlNo, bool quiet = false)
    {
        // Nothing happens unless status option 3 of rbHamtaVardenFranBilaga is set; with it, the
        // typed Beteckning is looked up in Aktielista and the row's fields are filled from the
        // match.
        if(IsStatusChanged("rbHamtaVardenFranBilaga", 3))
        {
            // The ISIN field sits 304 positions after the Beteckning field, except for the rows at
            // 265005200 and 265005205, where it sits 302 after; for 265005200 the ISIN is read
            // from 265005502.
            int controlOffset = 304;
            if (controlNo == 265005200 || controlNo == 265005205)
            { 
                controlOffset = 302;
            }
            string beteckning = GetXField(controlNo);
            string isin = GetXField(controlNo + controlOffset);
            bool ACFieldsSet = false;
            // Option 4 turns off the Utdelning update and option 1 turns on the 0.30 step into
            // field +3; both flags are read once, before any field is written.
            bool HamtaAktieutdelning = !IsStatusChanged("rbHamtaVardenFranBilaga", 4);
            bool SetUtdskatt = IsStatusChanged("rbHamtaVardenFranBilaga", 1);
            // A Beteckning longer than 18 characters that starts with '1' and has a '.' at index
            // 18 has every '.' replaced by a space before the search; any other text is searched
            // as typed.
            if (beteckning.Length > 18 && beteckning[0] == '1' && beteckning[18] == '.')
            {
                beteckning = beteckning.Replace(".", " ");
            }
            // An empty Beteckning ends the method with no search and no dialog.
            if (beteckning.Length > 0)
            {
                if (WinSkattDialogs.Aktielista.SearchDataTable(beteckning))
                {
                    // The field is rewritten with the Beteckning from the list, so the stored text
                    // follows the list rather than what was typed.
                    SetField(controlNo, WinSkattDialogs.Aktielista.Beteckning);
                    // Rows above 265005199 only get field +2 as field +1 times Kurs, rounded down,
                    // and no ISIN is written; for example 40 in field +1 at Kurs 12.5 gives 500.
                    if (controlNo > 265005199)
                    {
                        SetField(controlNo + 2, CTMath.RoundDown((GetField(controlNo + 1)) * WinSkattDialogs.Aktielista.Kurs.StringToDouble()));
                    }
                    else if (controlNo < 265005199)
                    {
                        // Rows below 265005199 use field -1 as the multiplier for both Utdelning
                        // and the value in field +4; controlNo 265005199 itself matches neither
                        // branch and gets no field written.
                        if (HamtaAktieutdelning)
                        {
                            // Fields +2 and +1 are only overwritten when IsUserChangedField is
                            // false for them, so values the user typed survive a new lookup, while
                            // field +4 is always recomputed from whatever field +1 then holds.
                            if (!IsUserChangedField(controlNo + 2))
                            {
                                SetField(controlNo + 2, CTMath.RoundDown((GetField(controlNo - 1)) * WinSkattDialogs.Aktielista.Utdelning.StringToDouble()));
                            }
                            // The 0.30 step runs only under option 1 and when field +2 is at least
                            // 200, whether that value came from the list or the user. Example: 150
                            // in field -1 at Utdelning 2 gives 300, so ConstMultiply is called
                            // with 0.30 for field +3.
                            if (SetUtdskatt && GetField(controlNo + 2) >= 200)
                            {
                                ConstMultiply(controlNo + 3, controlNo + 2, 0.30);
                            }
                        }
                        if (!IsUserChangedField(controlNo + 1))
                        {
                            SetField(controlNo + 1, WinSkattDialogs.Aktielista.Kurs);
                        }
                        // Example: 150 in field -1 and 80 in field +1 give 12000 in field +4.
                        SetField(controlNo + 4, CTMath.RoundDown((GetField(controlNo - 1)) * GetField(controlNo + 1)));
                        SetField(controlNo + controlOffset, WinSkattDialogs.Aktielista.ISIN);
                    }
                    // Set whenever the search matched, even for 265005199 where nothing was
                    // written, which keeps the dialog below from opening.
                    ACFieldsSet = true;                    
                }
                // The dialog opens only for a call with quiet false, after a failed search, and
                // when the row has no ISIN yet; a row that already has an ISIN is left as it is.
                if (!quiet && !ACFieldsSet && isin.Length == 0)
                {
                    WinSkattDialogs.Aktielista.Open(true);
                    // On Cancel nothing is written; otherwise the chosen entry is applied with the
                    // same rules as a direct match.
                    if (!WinSkattDialogs.Aktielista.Cancel)
                    {
                        SetField(controlNo, WinSkattDialogs.Aktielista.Beteckning);
                        if (controlNo > 265005199)
                        {
                            SetField(controlNo + 2, CTMath.RoundDown((GetField(controlNo + 1)) * WinSkattDialogs.Aktielista.Kurs.StringToDouble()));
                        }
                        else if (controlNo < 265005199)
                        {
                            if (HamtaAktieutdelning)
                            {
                                if (!IsUserChangedField(controlNo + 2))
                                {
                                    SetField(controlNo + 2, CTMath.RoundDown((GetField(controlNo - 1)) * WinSkattDialogs.Aktielista.Utdelning.StringToDouble()));
                                }
                                if (SetUtdskatt && GetField(controlNo + 2) >= 200)
                                {
                                    ConstMultiply(controlNo + 3, controlNo + 2, 0.30);
                                }
                            }
                            if (!IsUserChangedField(controlNo + 1))
                            {
                                SetField(controlNo + 1, WinSkattDialogs.Aktielista.Kurs);
                            }
                            SetField(controlNo + 4, CTMath.RoundDown((GetField(controlNo - 1)) * GetField(controlNo + 1)));
                            SetField(controlNo + controlOffset, WinSkattDialogs.Aktielista.ISIN);
                        }
                    }
                }
            }
        }        
    }
    /// <summary>
    /// Returns 0 when the field has content and IsSoldDuringThisYear accepts its text, otherwise 1;
    /// CheckDates is called on the same control before the field is read.
    /// </summary>
    public double GetLokalPeriodIndex(long ControlNo)
    {
        //Root 265/265
        CheckDates(ControlNo);
        if (IsAnythingInField(ControlNo, 0) && IsSoldDuringThisYear(GetXField(ControlNo)))
        {
            return 0;
        }
        return 1;
        
    }
    //Formaction
    //265/265
    public void GetValuesFromBFU()
    {
        //Root
        long FirstMultNo = GetFirstMultNoInForm(613);
        // Running totals over the form 613 instances; each stays 0 when the link test fails.
        double UtdForFondsandelar = 0;
        double VinstAvyttr = 0;
        double Ovrigt = 0;
        // The link is tested only between the first form 613 instance and this instance, and when
        // it holds every 613 instance is summed. Each GetLoopValues call covers 36 positions at
        // stride 10, for example 613000014 to 613000364, and a next instance number of 0 ends the
        // loop.
        if (FormModel.IsLinkedTo(613, FirstMultNo,265, GetMultNo()))
        {
            while (FirstMultNo != 0)
            {
                UtdForFondsandelar += GetLoopValues(613000014, 613000364, 10, FirstMultNo);
                VinstAvyttr += GetLoopValues(613000012, 613000362, 10, FirstMultNo);
                Ovrigt += GetLoopValues(613000013, 613000363, 10, FirstMultNo);
                FirstMultNo = GetNextMultNoInForm(613, FirstMultNo);
            }
            // SumAll adds these three fields into the totals 265005197 to 265005199, and 265005231
            // gets a fixed text naming the source.
            SetField(265005234, UtdForFondsandelar);
            SetField(265005233, VinstAvyttr);
            SetField(265005235, Ovrigt);
            SetField(265005231, "Beräkning enligt BFU");
        }
        else
        {
            // Without a link the imported values are zeroed and the text is cleared, so figures
            // from an earlier link do not remain in the totals.
            SetZeroField(265005233, 265005234, 265005235);
            SetField(265005231, "");
        }
        // SumAll runs in both branches so the totals reflect the new values at once.
        SumAll();
    }
    public bool IsSoldDuringThisYear(String date)
    {
        bool b = false;
        // Only a 17-character text is checked: the 8 characters from index 9 are parsed as a
        // number and compared with maxDate, and a smaller value yields true; any other length
        // yields false.
        if (date.Length == (8 + 9))
        {
            String maxDate = "20171231";
            b = date.Substring(9, 8).StringToLong() < maxDate.StringToLong();
        }
        return b;
    }
    public override void SumAll()
    {
        //Root
        double U117;
        double T115;
        double T1134;
        double V199;
        // The four watched totals are captured before any recalculation and compared at the end to
        // decide whether SumLinkedForms is needed.
        U117 = GetField(265000131);
        T115 = GetField(265000130);
        T1134 = GetField(265010086);
        V199 = GetField(265005198);
        
        // Each of these three blocks derives a field from a source field: a nonzero source fills
        // the target and locks it, while a zero source only unlocks the target and keeps what the
        // user typed. Example: 500000 in 265000152 gives 2000 in 265000151.
        if(GetField(265000152) != 0)
        {
            SetField(265000151, GetField(265000152) * 0.004);
            SetReadOnlyOnControl(265000151, true, true);
        }
        else
        {
            SetReadOnlyOnControl(265000151, false);
        }
        if (GetField(265000157) != 0)
        {
            // The product is rounded to four decimals with RoundDecimals and then rounded down
            // with RoundDown.
            SetField(265000156, CTMath.RoundDown(CTMath.RoundDecimals(4, GetField(265000157) * CTMath.MaxValue(0.0102, 0.0125))));
            SetReadOnlyOnControl(265000156, true, true);
        }
        else
        {
            SetReadOnlyOnControl(265000156, false);
        }
        if(GetField(265000119) != 0)
        {
            // Example: 60000 in 265000119 gives 1002 in 265000121.
            SetField(265000121, CTMath.RoundDown(GetField(265000119) * 0.0167));
            SetReadOnlyOnControl(265000121, true, true);
        }
        else
        {
            SetReadOnlyOnControl(265000121, false);
        }

        SetField(265000900, SumFields(265000010, 265000017, 265000033, 265000176));
        SetField(265000901, SumFields(265000024, 265000031));
        SetField(265005910, SumFields(265005202, 265005207));
        SetField(265005911, SumFields(265005221, 265005226));
        SetField(265010915, SumFields(265010101, 265010104));
        // Must run after the three derived fields above: 265000151 and 265000156 are added here,
        // and 265000121 is the last position of the stride-5 range. PosValue is applied to the
        // sum.
        SetField(265000130, CTMath.PosValue(GetLoopValues(265000071, 265000121, 5) + GetField(265000151) + GetField(265000156)));
        SetField(265000131, CTMath.PosValue(GetLoopValues(265000072, 265000122, 5)));
        SetField(265000132, CTMath.PosValue(GetLoopValues(265000073, 265000123, 5)));
        SetField(265000132, SumFields(265000010, 265000017, 265000033, 265000024, 265000031, 265000073, 265000078, 265000083, 265000088, 265000093, 265000098, 265000103, 265000108, 265000113, 265000118, 265000123, 265000176));
        SetField(265000903, SumFields(265000073, 265000078, 265000083, 265000088, 265000093, 265000098, 265000103, 265000108, 265000113, 265000118, 265000123));
        // 265005089 copies 265000132 and is then part of 265005227, so this copy has to come
        // before that sum.
        SetField(265005089, GetField(265000132));

        // Each total adds 20 row values at stride 10 to one of the figures written by
        // GetValuesFromBFU.
        SetField(265005197, GetLoopValues(265005004, 265005194, 10) + GetField(265005233));
        SetField(265005198, GetLoopValues(265005005, 265005195, 10) + GetField(265005234));
        SetField(265005199, GetLoopValues(265005006, 265005196, 10) + GetField(265005235));
        SetField(265005227, SumFields(265005089, 265005199, 265005202, 265005207, 265005211, 265005216, 265005221, 265005226));
        // Stride 4 from 265010002 to 265010074 gives 19 positions, plus the separate 265010089.
        SetField(265010086, (GetLoopValues(265010002, 265010074, 4) + GetField(265010089)));
        SetField(265010087, GetLoopValues(265010003, 265010083, 4));
        SetField(265010110, GetField(265005227));
        SetField(265010105, SumFields(265010087, 265010091, 265010101, 265010104));
        // 265010106 is 265010110, a copy of 265005227, minus 265010105, so both must be set first;
        // 265010111 to 265010113 then repeat the three values.
        SetField(265010106, (GetField(265010110) - GetField(265010105)));
        SetField(265010111, GetField(265010110));
        SetField(265010112, GetField(265010105));
        SetField(265010113, GetField(265010106));
        // SumLinkedForms(102, 265) is called only when a watched total changed, so a recalculation
        // with the same results does not spread to form 102.
        if (U117 != GetField(265000131) || T115 != GetField(265000130) || T1134 != GetField(265010086) || V199 != GetField(265005198))
        {
            SumLinkedForms(102, 265);
        }


        //Formaction
        //Root
        if (FormExist(266))
        {
            CoreFormModel.Form form;
            // Each form 266 instance gets a worksheet from CreateTemplateForm for its first page
            // and multiple number. It is then preprocessed and summed so that it follows the
            // totals just computed here.
            for(long multNo = GetFirstMultNoInForm(266); multNo != 0; multNo = GetNextMultNoInForm(266, multNo))
            {
                
                form = FormModel.GetForm(266, multNo);
                FormControlEvent ru = (WinSkattFormWorksheet)WinSkattMain.Instance.CreateTemplateForm(form.GetFirstPageNo(), form.MultNo);
                ru.PreProcessForm();
                ru.SumAll();
           }
        }
    }
    //265/265
    public void UpdateFormogenhet1() //Kod 1
    {

        // Status 2 empties the property section, so all its values are zeroed and the rows are
        // locked. The else branch unlocks all of these rows again.
        if(IsStatusChanged("rbHamtaVardenFranBilaga", 2))
        {
            SetZeroField(265000010, 265000017, 265000033, 265000166, 265000176, 265000024, 265000031, 265000073, 265000078, 265000083, 265000088, 265000093, 265000098, 265000103, 265000108, 265000113, 265000118, 265000123, 265000132);
            SetReadOnlyOnControls(true, true, 265000073, 265000078, 265000083, 265000088, 265000093, 265000098, 265000103, 265000108, 265000113, 265000118, 265000123);

        }
        else
        {
            // Each field of the section is passed to ProcessControl before the rows are unlocked.
            ProcessControl(265000010);
            ProcessControl(265000017);
            ProcessControl(265000033);
            ProcessControl(265000166);
            ProcessControl(265000176);
            ProcessControl(265000024);
            ProcessControl(265000031);
            // Stride 5 from 265000073 to 265000123 visits the same 11 controls that are unlocked
            // below.
            for (long controlNo = 265000073; controlNo <= 265000123; controlNo += 5)
            {
                ProcessControl(controlNo);
            }
            ProcessControl(265000132);


            SetReadOnlyOnControls(false, false, 265000073, 265000078, 265000083, 265000088, 265000093, 265000098, 265000103, 265000108, 265000113, 265000118, 265000123);
        }
    }
    //265/265
    public void UpdateFormogenhet2() //Kod 2
    {
        if(IsStatusChanged("rbHamtaVardenFranBilaga", 2))
        {
            //Set all fields to 0
            SetZeroField(265005089, 265005006, 265005016, 265005026, 265005036, 265005046, 265005056, 265005066, 265005076, 265005086, 265005096, 265005106, 265005116, 265005126, 265005136, 265005146, 265005156, 265005166, 265005176, 265005186, 265005196, 265005235, 265005199, 265005202, 265005207, 265005211, 265005216, 265005221, 265005226, 265005227);
            
            // These fields are disabled with EnableControls rather than set read-only as in
            // UpdateFormogenhet1.
            EnableControls(false, 265005089, 265005006, 265005016, 265005026, 265005036, 265005046, 265005056, 265005066, 265005076, 265005086, 265005096, 265005106, 265005116, 265005126, 265005136, 265005146, 265005156, 265005166, 265005176, 265005186, 265005196, 265005235, 265005199, 265005202, 265005207, 265005211, 265005216, 265005221, 265005226, 265005227);
        }
        else
        {            
            // Stride 10 visits 20 rows from 265005006 to 265005196. The field at -5 is reprocessed
            // only when both it and the field at -3 are nonzero, while the field at the loop
            // position is always reprocessed.
            for (long controlNo = 265005006; controlNo <= 265005196; controlNo += 10)
            {
                if (GetField(controlNo - 5) != 0 && GetField(controlNo - 3) != 0)
                {
                    ProcessControl(controlNo - 5);
                }
                ProcessControl(controlNo);
            }
            // 265005230 gets the same test against 265005232 as each row.
            if (GetField(265005230) != 0 && GetField(265005232) != 0)
            {
                ProcessControl(265005230);
            }
            ProcessControl(265005235);
            ProcessControl(265005202);
            ProcessControl(265005207);
            ProcessControl(265005211);
            ProcessControl(265005216);
            ProcessControl(265005221);
            ProcessControl(265005226);

            EnableControls(true, 265005089, 265005006, 265005016, 265005026, 265005036, 265005046, 265005056, 265005066, 265005076, 265005086, 265005096, 265005106, 265005116, 265005126, 265005136, 265005146, 265005156, 265005166, 265005176, 265005186, 265005196, 265005235, 265005199, 265005202, 265005207, 265005211, 265005216, 265005221, 265005226, 265005227);
        }
    }
    //265/265
    public void UpdateFormogenhet3() //Kod 3
    {
        if(IsStatusChanged("rbHamtaVardenFranBilaga", 2))
        {
            SetZeroField(265010110, 265010003, 265010007, 265010011, 265010015, 265010019, 265010023, 265010027, 265010031, 265010035, 265010039, 265010043, 265010047, 265010051, 265010055, 265010059, 265010063, 265010067, 265010071, 265010075, 265010079, 265010083, 265010087, 265010091, 265010101, 265010104, 265010105, 265010106);
            EnableControls(false, 265010110, 265010003, 265010007, 265010011, 265010015, 265010019, 265010023, 265010027, 265010031, 265010035, 265010039, 265010043, 265010047, 265010051, 265010055, 265010059, 265010063, 265010067, 265010071, 265010075, 265010079, 265010083, 265010087, 265010091, 265010101, 265010104, 265010105, 265010106);
        }
        else
        {
            ProcessControl(265010110);
            // Stride 4 from 265010003 to 265010091 visits 23 controls, so 265010087 and 265010091
            // are processed as well as the row fields up to 265010083.
            for (long controlNo = 265010003; controlNo <= 265010091; controlNo += 4)
            {
                ProcessControl(controlNo);
            }
            ProcessControl(265010101);
            ProcessControl(265010104); //Ska endast vara ett focusable !!
            ProcessControl(265010105);
            ProcessControl(265010106);
            EnableControls(true, 265010110, 265010003, 265010007, 265010011, 265010015, 265010019, 265010023, 265010027, 265010031, 265010035, 265010039, 265010043, 265010047, 265010051, 265010055, 265010059, 265010063, 265010067, 265010071, 265010075, 265010079, 265010083, 265010087, 265010091, 265010101, 265010104, 265010105, 265010106);
        }
        
    }
    public void UpdateTaxValues()
    {
        //Root 265/265
        double oldAndelA;
        double oldAndelB;
        double oldAndelC;
        // The previous results are kept for the final comparison. The fields are then zeroed, so a
        // result whose conditions below all fail stays 0.
        oldAndelA = GetField(265000916);
        oldAndelB = GetField(265000917);
        oldAndelC = GetField(265000918);
        SetZeroField(265000010, 265000017, 265000033, 265000916, 265000917, 265000918);

        //fasigheter
        double oldSquarePrice;
        // oldSquarePrice depends only on constants, so it is the same cap on every call; the
        // capped results below use the smaller of the first input field and this cap.
        oldSquarePrice = CTMath.RoundUp(
            CTMath.RoundDown(CTMath.RoundDecimalsDown(4, 1.28125) * 6000)
            / 0.0075);
        // Each property group computes two GetAndel results from the same three fields: one from
        // the fields as entered and one with the first field capped.
        double AndelA = CTMath.GetAndel(GetField(265000007), GetField(265000008), GetField(265000009));
        double oldAndelA2;
        oldAndelA2 = CTMath.GetAndel(
            CTMath.MinValue(GetField(265000007), oldSquarePrice),
            GetField(265000008),
            GetField(265000009));
        double AndelBagg = CTMath.GetAndel(GetField(265000014), GetField(265000015), GetField(265000016));
        double oldAndelBagg;
        oldAndelBagg = CTMath.GetAndel(
            CTMath.MinValue(GetField(265000014), oldSquarePrice),
            GetField(265000015),
            GetField(265000016));
        double AndelTomtmark = CTMath.GetAndel(GetField(265000025), GetField(265000026), GetField(265000032));
        double oldAndelTomtmark;
        oldAndelTomtmark = CTMath.GetAndel(
            CTMath.MinValue(GetField(265000025), oldSquarePrice),
            GetField(265000026),
            GetField(265000032));

        // A positive 265000943 is used for 265000916. Otherwise an X on 265000700 or 265000701
        // selects the capped result and an X on 265000702 the uncapped one, and with none of these
        // the field stays 0. 265000010 always gets the uncapped result.
        if (GetField(265000943) > 0)
        {
            SetField(265000916, GetField(265000943));
        }
        else if (IsXSet(265000700) || IsXSet(265000701))
        {
            SetField(265000916, CTMath.PosValue(oldAndelA2));
        }
        else if (IsXSet(265000702))
        {
            SetField(265000916, CTMath.PosValue(AndelA));
        }
        SetField(265000010, CTMath.PosValue(AndelA));

        // 265000917 and 265000918 follow the same order with their own override and X fields.
        if (GetField(265000944) > 0)
        {
            SetField(265000917, GetField(265000944));
        }
        else if (IsXSet(265000704) || IsXSet(265000705))
        {
            SetField(265000917, CTMath.PosValue(oldAndelBagg));
        }
        else if (IsXSet(265000706))
        {
            SetField(265000917, CTMath.PosValue(AndelBagg));
        }
        SetField(265000017, CTMath.PosValue(AndelBagg));

        if (GetField(265000945) > 0)
        {
            SetField(265000918, GetField(265000945));
        }
        else if (IsXSet(265000708) || IsXSet(265000709))
        {
            SetField(265000918, CTMath.PosValue(oldAndelTomtmark));
        }
        else if (IsXSet(265000710))
        {
            SetField(265000918, CTMath.PosValue(AndelTomtmark));
        }
        SetField(265000033, CTMath.PosValue(AndelTomtmark));
        // Option 2 zeroes the three section fields after they were computed, but 265000916 to
        // 265000918 keep their values.
        if (IsStatusChanged("rbHamtaVardenFranBilaga", 2))
        {
            SetZeroField(265000010, 265000017, 265000033);
        }

        //Utlandsk Fast egendom
        SetField(265000166, CTMath.PosValue(CTMath.GetAndel(GetField(265000163), GetField(265000164), GetField(265000165))));
        // 265000166 and 265000920 get the same result, as do 265000176 and 265000990 below;
        // neither pair has an override or a cap.
        SetField(265000920, CTMath.PosValue(CTMath.GetAndel(GetField(265000163), GetField(265000164), GetField(265000165))));

        //Fasighet eller del av Fasighet som innehåller både privatbostad och jordbruksfastighet
        SetField(265000176, CTMath.PosValue(CTMath.GetAndel(GetField(265000173), GetField(265000174), GetField(265000175))));
        SetField(265000990, CTMath.PosValue(CTMath.GetAndel(GetField(265000173), GetField(265000174), GetField(265000175))));
        // Only 265000916 to 265000918 are compared, so a change in 265000010, 265000017 or
        // 265000033 alone does not call SumLinkedForms.
        if (oldAndelA != GetField(265000916) || oldAndelB != GetField(265000917) || oldAndelC != GetField(265000918))
        {
            SumLinkedForms(102, 265);
        }
    }
}
