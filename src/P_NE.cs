/*
 * Recalculates a two-page worksheet whose fields are numbered 187xxxxxx, pulling totals from
 * linked forms and pushing changes back out to other forms. SumAll runs UpdatePage1, which gathers
 * BNE and depreciation values, totals page 1 and then calls UpdatePage2. UpdatePage2 gathers BRE,
 * BPN and NEA values and works through the page 2 chain of fields. It ends by reprocessing or
 * re-summing other forms, but only those whose source fields changed since the method began.
 * GetValuesFromBRE sets IsConnected, minMinskningExpMedel and maxMinskningExpMedel, and
 * UpdatePage2 reads them later, so GetValuesFromBRE has to run before those reads.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using CoreSharedResources.Dialogs;
using System;
using WinSkattMainClass;

/// <summary>
/// Worksheet behind the 187xxxxxx fields. Almost every method here follows one pattern: when a
/// linked source form exists, the target field is written from it and locked. Otherwise the field
/// is unlocked and keeps whatever the user typed.
/// </summary>
public class P_NE : WinSkattFormWorksheet
{
    /// <summary>
    /// Backing store for IsConnected. It is set only in GetValuesFromBRE, which clears it first and
    /// sets it again whenever a form 185 is found linked.
    /// </summary>
    bool BREIsConnected;
    /// <summary>
    /// Lower bound for field 187005061, set by GetValuesFromBRE. It equals the PosValue of
    /// sumUtdelning minus sumTotaltUnderlagForUtdelning. It is recomputed at the end of that method
    /// even when no form 185 is linked, so without a link it falls back to 0. UpdatePage2 reuses it
    /// when it resets 187005061.
    /// </summary>
    public double minMinskningExpMedel;
    /// <summary>
    /// Upper bound for field 187005061. It equals sumUtdelning from the linked form 185, and is 0
    /// when no linked form 185 is found.
    /// </summary>
    public double maxMinskningExpMedel;
    #region Constructor
    public P_NE(long pageNo, long multNo)
        : base(pageNo, multNo)
    {
    }
    #endregion
    /// <summary>
    /// The full recalculation goes through UpdatePage1, which calls UpdatePage2 at its end, so this
    /// one call covers both pages.
    /// </summary>
    public override void SumAll()
    {
        UpdatePage1();
    }
    /// <summary>
    /// Reads only the first instance of form 185, and only when it is linked to form 187 instance
    /// 1. Copies its values into page 2 fields and locks them. It also keeps 187005061 between
    /// minMinskningExpMedel and maxMinskningExpMedel. When nothing is linked, the sums stay 0, so
    /// 187005904 and 187005905 are written as 0.
    /// </summary>
    public void GetValuesFromBRE()
    {
        double kval = 0;
        double sumLagerUtgifterAktieagare = 0;
        double sumTotaltUnderlagForUtdelning = 0;
        double sumUtdelning = 0;
        double sumOverkapital = 0;

        // Cleared before the lookup so that a link removed since the last run does not leave
        // IsConnected true.
        IsConnected = false;
        long fsbNo = GetFirstMultNoInForm(185);
        if (fsbNo != 0)
        {
            if (FormModel.IsLinkedTo(185, fsbNo, 187, 1))
            {
                IsConnected = true;
                // The accumulators start at 0 and only one instance is read, so each sum equals
                // that instance's field.
                kval += GetField(185000053, fsbNo);
                sumLagerUtgifterAktieagare += GetField(185000054, fsbNo);
                sumTotaltUnderlagForUtdelning += GetField(185000111, fsbNo);
                sumUtdelning += GetField(185000085, fsbNo);
                // Overkapital is PosValue of field 185000111 minus field 185000085, the same two
                // fields that feed sumTotaltUnderlagForUtdelning and sumUtdelning.
                sumOverkapital += CTMath.PosValue(GetField(185000111, fsbNo) - GetField(185000085, fsbNo));
                SetField(187005041, sumLagerUtgifterAktieagare);
                if (IsXSet(185000092, fsbNo))
                {
                    // FSBkArbetad = 'Ja'
                    SetField(187005100, 0);
                    SetField(187005101, 0);
                    SetField(187005102, 0);
                }
                else
                {
                    SetField(187005100, GetField(185000016, fsbNo));
                    SetField(187005101, GetField(185000034, fsbNo));
                    SetField(187005102, GetField(185000056, fsbNo));
                }
                if (IsXSet(185000076, fsbNo) || IsXSet(185000092, fsbNo))
                {
                    // Endast TP Extern. ELLER FSBkArbetad = 'Ja'
                    SetField(187005103, 0);
                }
                else
                {
                    SetField(187005103, GetField(185000074, fsbNo));
                }
                SetReadOnlyOnControls(true, true, 187005041, 187005100, 187005101, 187005102, 187005103);

                 if (GetField(185000111, fsbNo) > 0)
                {
                    SetReadOnlyOnControl(187005061, false);
                }
                else
                {
                    SetReadOnlyOnControl(187005061, true, true);
                }

                // Om inte FSBkArbetad inte = 'Ja' så fylls omfördelning exp.medel på minst sättet...
                if (IsXSet(185000092, fsbNo) == false)
                {
                    if (sumTotaltUnderlagForUtdelning == 0)
                    {
                        SetReadOnlyOnControl(187005061, true, true);
                    }
                    minMinskningExpMedel = CTMath.PosValue(sumUtdelning - sumTotaltUnderlagForUtdelning);
                    maxMinskningExpMedel = sumUtdelning;
                    // The field is reset to the minimum in two cases. The first is an automatic
                    // value below the minimum. The second is any value above the maximum, even one
                    // the user typed. For example, with minimum 20 and maximum 100, a typed 150
                    // becomes 20, not 100.
                    if ((!IsUserChangedField(187005061) && GetField(187005061) < minMinskningExpMedel) || GetField(187005061) > maxMinskningExpMedel)
                    {
                        SetField(187005061, minMinskningExpMedel);
                        SetUserChangedField(187005061, false);
                    }
                    // A second pass pulls every value at or below the minimum up to it,
                    // user-changed or not. It also clears the user-changed flag. With minimum 20,
                    // a typed 10 becomes 20, while a typed 50 stays as it is.
                    if (GetField(187005061) <= minMinskningExpMedel)
                    {
                        SetField(187005061, minMinskningExpMedel);
                        SetUserChangedField(187005061, false);
                    }
                }
                else
                {
                    // When field 185000092 is X-marked, the value is left to the user and not
                    // clamped.
                    SetReadOnlyOnControl(187005061, false);
                }
            }
            else
            {
                // Linked form missing: all seven fields, including 187005061, return to manual
                // entry with their current values.
                SetReadOnlyOnControls(false, false, 187005041, 187005100, 187005101, 187005102, 187005103, 187005061);
            }
        }
        else
        {
            SetReadOnlyOnControls(false, false, 187005041, 187005100, 187005101, 187005102, 187005103, 187005061);
        }
        // kval nedan är i grunden 187005904
        minMinskningExpMedel = CTMath.PosValue(sumUtdelning - sumTotaltUnderlagForUtdelning);
        maxMinskningExpMedel = sumUtdelning;
        // 187005904 caps 187005040 in UpdatePage2, and 187005905 caps 187005060 there.
        SetField(187005904, kval);
        SetField(187005905, sumOverkapital);
    }
    /// <summary>
    /// Uses only the first form 650. When it is linked to 187 instance 1 and field 650000142 is
    /// X-marked, 187005062 is copied from field 650000139 and locked. Every other case unlocks the
    /// field without clearing it.
    /// </summary>
    public void GetValuesFromBPN()
    {
        long bpnNo = GetFirstMultNoInForm(650);
        if (bpnNo != 0)
        {
            if (FormModel.IsLinkedTo(650, bpnNo, 187, 1))
            {
                if (IsXSet(650000142, bpnNo))
                {
                    SetField(187005062, GetField(650000139, bpnNo));
                    SetReadOnlyOnControl(187005062, true, true);
                }
                else
                {
                    SetReadOnlyOnControl(187005062, false);
                }
            }
            else
            {
                SetReadOnlyOnControl(187005062, false);
            }
        }
        else
        {
            SetReadOnlyOnControl(187005062, false);
        }
    }
    /// <summary>
    /// Combines the totals of fields 188005030 and 188005031 taken from form 188 links with field
    /// 187005020. PosValue of 187005020 is added to 187005021, and AbsNegValue of it to 187005022.
    /// The method has to run after UpdatePage2 has written 187005020.
    /// </summary>
    public void GetValuesFromNEAForms()
    {
        double sumElEgenavgifter = 0;
        double sumElEjAvdragsgillEgenavgifter = 0;


        sumElEgenavgifter += GetLinkValue(187, 188, 188005030);
        sumElEjAvdragsgillEgenavgifter += GetLinkValue(187, 188, 188005031);

        SetField(187005021, sumElEgenavgifter + CTMath.PosValue(GetField(187005020)));
        SetField(187005022, sumElEjAvdragsgillEgenavgifter + CTMath.AbsNegValue(GetField(187005020)));
    }
    /// <summary>
    /// Walks every instance of form 647 and sums eight fields, counting only instances linked to
    /// form 187 instance 1. Two linked instances with 100 and 50 in field 647000018 give 150 in
    /// 187000050.
    /// </summary>
    public void GetValuesFromBNE()
    {
        double sumEjAvdrRantorRantefordelning = 0;
        double sumRantefordelning = 0;
        double sumPeriodiseringsFond = 0;
        double sumOvrigaPeriodiseringsPoster = 0;
        double sumAterfordelatExpMedel = 0;
        double sumAterfordelatExpMedelEj = 0;
        double sumIP3forpl = 0;
        double sumAvsLagerreserven = 0;
        bool linkOk = false;
        long bneNo = GetFirstMultNoInForm(647);
        while (bneNo != 0)
        {
            if (FormModel.IsLinkedTo(647, bneNo, 187, 1))
            {
                linkOk = true;
                sumEjAvdrRantorRantefordelning += GetField(647000018, bneNo);
                sumRantefordelning += GetField(647000025, bneNo);
                sumPeriodiseringsFond += GetField(647000035, bneNo);
                sumOvrigaPeriodiseringsPoster += GetField(647000045, bneNo);
                sumAterfordelatExpMedel += GetField(647000069, bneNo);
                sumAterfordelatExpMedelEj += GetField(647000097, bneNo);
                sumIP3forpl += GetField(647000108, bneNo);
                sumAvsLagerreserven += GetField(647000114, bneNo);
            }
            bneNo = GetNextMultNoInForm(647, bneNo);
        }
        // The fields are locked and overwritten only when at least one instance is linked. Without
        // a link they are unlocked but keep their previous values, not reset to 0.
        if (linkOk)
        {
            SetReadOnlyOnControls(true, true, 187000050, 187000051, 187000052, 187000053, 187000060, 187000061, 187000062, 187000063);
            SetField(187000050, sumEjAvdrRantorRantefordelning);
            SetField(187000051, sumRantefordelning);
            SetField(187000052, sumPeriodiseringsFond);
            SetField(187000053, sumOvrigaPeriodiseringsPoster);
            SetField(187000060, sumAterfordelatExpMedel);
            SetField(187000061, sumAterfordelatExpMedelEj);
            SetField(187000062, sumIP3forpl);
            SetField(187000063, sumAvsLagerreserven);
        }
        else
        {
            SetReadOnlyOnControls(false, false, 187000050, 187000051, 187000052, 187000053, 187000060, 187000061, 187000062, 187000063);
        }
    }
    /// <summary>
    /// Walks the depreciation forms 330, 525, 515, 510 and 505. For each instance it also walks
    /// every form 188. Values are added once for a direct link to form 187 instance 1, and once
    /// more for each form 188 that is linked to both 187 instance 1 and that instance. Forms 526
    /// and 500 are then read for direct links only. The link flags then decide which page 1 fields
    /// are written and locked, and which are released.
    /// </summary>
    public void GetValuesFromAvskrivningBilagor()
    {
        bool isPepLinked = false;
        bool isOAPLinked = false;
        bool isPDLinked = false;
        bool isLagervarLinked = false;
        bool isBordPaSLOeLinked = false;
        bool isGoodwillLinked = false;
        bool isPepBilagaLinked = false;
        bool isOAPBilagaLinked = false;
        bool isPDBilagaLinked = false;
        bool isLagervarBilagaLinked = false;
        bool isBordPaSLOeBilagaLinked = false;
        double sumAvbetalningAvdragsgillt = 0;
        double sumGoodwillAvdrag = 0;
        double sumForbrukningsInventarier = 0;
        double sumAnskaffningEjAvdragsgillt = 0;
        double sumAnskaffningAvdragsgillt = 0;
        double sumAntalManader = 0;
        double sumForandringPlaceringsMomsKvar = 0;

        // The form 188 cursor is re-read at the top of each outer loop, so every depreciation
        // instance is checked against all forms 188.
        long avskrBilagaNo = GetFirstMultNoInForm(188);
        long avskrForm = GetFirstMultNoInForm(330);
        while (avskrForm != 0)
        {
            avskrBilagaNo = GetFirstMultNoInForm(188);
            if (FormModel.IsLinkedTo(330, avskrForm, 187, 1))
            {
                isPepLinked = true;
                sumAvbetalningAvdragsgillt += GetField(330000172, avskrForm);
                // The second field is a percentage. For example, 10000 in field 330000173 with 25
                // in field 330000183 adds 2500.
                sumForbrukningsInventarier += GetField(330000173, avskrForm) * (GetField(330000183, avskrForm) / 100);
                sumAnskaffningAvdragsgillt += GetField(330000174, avskrForm);
            }
            if (avskrBilagaNo != 0)
            {
                while (avskrBilagaNo != 0)
                {
                    if (FormModel.IsLinkedTo(188, avskrBilagaNo, 187, 1) && FormModel.IsLinkedTo(330, avskrForm, 188, avskrBilagaNo))
                    {
                        isPepBilagaLinked = true;
                        // This adds the same product once for each matching form 188. An instance
                        // linked directly and through two forms 188 therefore contributes three
                        // times.
                        sumForbrukningsInventarier += GetField(330000173, avskrForm) * (GetField(330000183, avskrForm) / 100);
                    }
                    avskrBilagaNo = GetNextMultNoInForm(188, avskrBilagaNo);
                }
            }
            avskrForm = GetNextMultNoInForm(330, avskrForm);
        }

        avskrForm = GetFirstMultNoInForm(525);
        while (avskrForm != 0)
        {
            avskrBilagaNo = GetFirstMultNoInForm(188);
            if (FormModel.IsLinkedTo(525, avskrForm, 187, 1))
            {
                isOAPLinked = true;
                sumAvbetalningAvdragsgillt += GetField(525000325, avskrForm) + GetField(525005223, avskrForm);
                sumAnskaffningAvdragsgillt += GetField(525000326, avskrForm) + GetField(525005224, avskrForm);
                // Both fields 525000327 and 525005230 are scaled by the same percentage in field
                // 525000010. For example, 1000 and 500 at 40 add 600.
                sumAnskaffningEjAvdragsgillt += GetField(525000327, avskrForm) * (GetField(525000010, avskrForm) / 100) + GetField(525005230, avskrForm) * (GetField(525000010, avskrForm) / 100);
            }
            if (avskrBilagaNo != 0)
            {
                while (avskrBilagaNo != 0)
                {
                    if (FormModel.IsLinkedTo(188, avskrBilagaNo, 187, 1) && FormModel.IsLinkedTo(525, avskrForm, 188, avskrBilagaNo))
                    {
                        isOAPBilagaLinked = true;
                        sumAnskaffningEjAvdragsgillt += GetField(525000327, avskrForm) * (GetField(525000010, avskrForm) / 100) + GetField(525005230, avskrForm) * (GetField(525000010, avskrForm) / 100);
                    }
                    avskrBilagaNo = GetNextMultNoInForm(188, avskrBilagaNo);
                }
            }
            avskrForm = GetNextMultNoInForm(525, avskrForm);
        }

        avskrForm = GetFirstMultNoInForm(515);
        while (avskrForm != 0)
        {
            avskrBilagaNo = GetFirstMultNoInForm(188);
            if (FormModel.IsLinkedTo(515, avskrForm, 187, 1))
            {
                isPDLinked = true;
                sumAvbetalningAvdragsgillt += GetField(515000172, avskrForm);
                sumForbrukningsInventarier += GetField(515000173, avskrForm) * (GetField(515000183, avskrForm) / 100);
                sumAnskaffningAvdragsgillt += GetField(515000174, avskrForm);
            }
            if (avskrBilagaNo != 0)
            {
                while (avskrBilagaNo != 0)
                {
                    if (FormModel.IsLinkedTo(188, avskrBilagaNo, 187, 1) && FormModel.IsLinkedTo(515, avskrForm, 188, avskrBilagaNo))
                    {
                        isPDBilagaLinked = true;
                        sumForbrukningsInventarier += GetField(515000173, avskrForm) * (GetField(515000183, avskrForm) / 100);
                    }
                    avskrBilagaNo = GetNextMultNoInForm(188, avskrBilagaNo);
                }
            }
            avskrForm = GetNextMultNoInForm(515, avskrForm);
        }
        avskrForm = GetFirstMultNoInForm(510);
        while (avskrForm != 0)
        {
            avskrBilagaNo = GetFirstMultNoInForm(188);
            if (FormModel.IsLinkedTo(510, avskrForm, 187, 1))
            {
                isLagervarLinked = true;
                sumAvbetalningAvdragsgillt += GetField(510000173, avskrForm);
                sumForbrukningsInventarier += GetField(510000181, avskrForm) * (GetField(510000183, avskrForm) / 100);
                sumAnskaffningAvdragsgillt += GetField(510000174, avskrForm);
            }
            if (avskrBilagaNo != 0)
            {
                while (avskrBilagaNo != 0)
                {
                    if (FormModel.IsLinkedTo(188, avskrBilagaNo, 187, 1) && FormModel.IsLinkedTo(510, avskrForm, 188, avskrBilagaNo))
                    {
                        isLagervarBilagaLinked = true;
                        sumForbrukningsInventarier += GetField(510000181, avskrForm) * (GetField(510000183, avskrForm) / 100);
                    }
                    avskrBilagaNo = GetNextMultNoInForm(188, avskrBilagaNo);
                }
            }
            avskrForm = GetNextMultNoInForm(510, avskrForm);
        }
        avskrForm = GetFirstMultNoInForm(505);
        while (avskrForm != 0)
        {
            avskrBilagaNo = GetFirstMultNoInForm(188);
            if (FormModel.IsLinkedTo(505, avskrForm, 187, 1))
            {
                isBordPaSLOeLinked = true;
                sumForbrukningsInventarier += GetField(505000179, avskrForm) * (GetField(505000183, avskrForm) / 100);
                sumAnskaffningAvdragsgillt += GetField(505000146, avskrForm);
                sumAvbetalningAvdragsgillt += GetField(505000145, avskrForm);
            }
            if (avskrBilagaNo != 0)
            {
                while (avskrBilagaNo != 0)
                {
                    if (FormModel.IsLinkedTo(188, avskrBilagaNo, 187, 1) && FormModel.IsLinkedTo(505, avskrForm, 188, avskrBilagaNo))
                    {
                        isBordPaSLOeBilagaLinked = true;
                        sumForbrukningsInventarier += GetField(505000179, avskrForm) * (GetField(505000183, avskrForm) / 100);
                    }
                    avskrBilagaNo = GetNextMultNoInForm(188, avskrBilagaNo);
                }
            }
            avskrForm = GetNextMultNoInForm(505, avskrForm);
        }
        // Forms 526 supply the months, in field 526000104, and the goodwill deduction, in field
        // 526000114, for 187000033 and 187000111.
        avskrForm = GetFirstMultNoInForm(526);
        while (avskrForm != 0)
        {
            if (FormModel.IsLinkedTo(526, avskrForm, 187, 1))
            {
                isGoodwillLinked = true;
                sumAntalManader += GetField(526000104, avskrForm);
                sumGoodwillAvdrag += GetField(526000114, avskrForm);
                sumForandringPlaceringsMomsKvar += GetField(526000013, avskrForm);
            }
            avskrForm = GetNextMultNoInForm(526, avskrForm);
        }
        avskrForm = GetFirstMultNoInForm(500);
        while (avskrForm != 0)
        {
            if (FormModel.IsLinkedTo(500, avskrForm, 187, 1))
            {
                sumForandringPlaceringsMomsKvar += GetField(500000013, avskrForm);
            }
            avskrForm = GetNextMultNoInForm(500, avskrForm);
        }

        // Both this block and the next write 187000110 and 187000031 from the same sums, so the
        // order of the two blocks has no effect on the result.
        if (isOAPLinked)
        {
            SetReadOnlyOnControls(true, true, 187005096, 187000110, 187000031);
            SetField(187005096, sumAnskaffningEjAvdragsgillt);
            SetField(187000110, sumAvbetalningAvdragsgillt);
            SetField(187000031, sumAnskaffningAvdragsgillt);
        }
        if ((isPDLinked | isLagervarLinked | isPepLinked | isBordPaSLOeLinked))
        {
            SetReadOnlyOnControls(true, true, 187000110, 187005095, 187000031);
            SetField(187000110, sumAvbetalningAvdragsgillt);
            SetField(187005095, sumForbrukningsInventarier);
            SetField(187000031, sumAnskaffningAvdragsgillt);
        }
        if (isGoodwillLinked)
        {
            SetReadOnlyOnControls(true, true, 187000033, 187000111);
            SetField(187000033, sumAntalManader);
            SetField(187000111, sumGoodwillAvdrag);
        }
        if (isPepLinked | isBordPaSLOeLinked | isPDLinked | isLagervarLinked | isPepBilagaLinked | isPDBilagaLinked | isLagervarBilagaLinked | isBordPaSLOeBilagaLinked)
        {
            SetReadOnlyOnControl(187005095, true, true);
            SetField(187005095, sumForbrukningsInventarier);
        }

        if (isOAPLinked | isOAPBilagaLinked)
        {
            SetReadOnlyOnControl(187005096, true, true);
            SetField(187005096, sumAnskaffningEjAvdragsgillt);
        }
        // The release conditions below mirror the lock conditions above. A field is unlocked only
        // when no form that could fill it is linked, and its value is left unchanged.
        if (!isOAPLinked && !isOAPBilagaLinked)
        {
            SetReadOnlyOnControl(187005096, false);
        }

        if (!isGoodwillLinked)
        {
            SetReadOnlyOnControl(187000111, false);
            SetReadOnlyOnControl(187000033, false);
        }
        if (!isPDLinked && !isLagervarLinked && !isPepLinked && !isBordPaSLOeLinked && !isOAPLinked)
        {
            SetReadOnlyOnControl(187000031, false);
            SetReadOnlyOnControl(187000110, false);
        }
        if (!isPepLinked && !isBordPaSLOeLinked && !isPDLinked && !isLagervarLinked && !isPepBilagaLinked && !isPDBilagaLinked && !isLagervarBilagaLinked && !isBordPaSLOeBilagaLinked)
        {
            SetReadOnlyOnControl(187005095, false);
        }
    }
    /// <summary>
    /// Opens the form named in a hyperlink text at the page and field encoded in controlNo. By
    /// default it opens the first free instance number. For a form that exists and is not a main
    /// form, it prefers the instance linked to this worksheet's own form. Failing that, it uses the
    /// first instance of a multiple form.
    /// </summary>
    public void GoToHyperLink(string text, long controlNo)
    {
        long formNo = GetFormNoFromHyperlinkText(text);
        long multNo = GetFirstFreeMultNoInForm(formNo);
        // FormNo and MultNo, capitalised, belong to this worksheet. The lower-case locals refer to
        // the target form.
        Form callForm = FormModel.GetForm(FormNo, MultNo);

        if (FormExist(formNo, 0) && (!ApplicationInfo.FormInfo.IsMainForm(formNo)))
        {
            // Länkat par - Hämta flerbladsformuläret som är ihopkopplat med blankettsformuläret
            Form firstLinkedForm = FormModel.GetFirstFormLinkedToForm(formNo, callForm);

            if (firstLinkedForm != null)
            {
                multNo = firstLinkedForm.MultNo;
            }
            else if (ApplicationInfo.FormInfo.IsMultiple(formNo) && (multNo > 1)) // Hitta första förekomsten av ett flerbladsformulär
            {
                multNo = GetFirstMultNoInForm(formNo);
            }
        }
        long pageNo = MainForm.ControlNoToPageNo(controlNo);
        WinSkattMain.Instance.ShowForm(formNo, pageNo, MainForm.ControlNoToFieldNo(controlNo), multNo);
    }//GoToHyperLink
    /// <summary>
    /// Only warns and changes no field. The warning appears when 187005042 exceeds the form 730
    /// link value of field 730000015, the worksheet is linked to form 730, and IsFarProcess is
    /// false.
    /// </summary>
    public void UpdatePFond()
    {
        double atforingPFond = GetField(187005042);
        if (IsLinked(187, 730))
        {
            double ingPFond = GetLinkValue(187, 730, 730000015);
            if (!this.IsFarProcess && (atforingPFond > ingPFond))
            {
                QuickMessage.Show("Återföringen av periodiseringfonden överstiger summan av ingångsvärdena på BPF.", QuickMessage.Image.warning);
            }
        }
    }
    /// <summary>
    /// Page 1 totals. The BNE and depreciation values are fetched first because the sums below read
    /// the fields those methods write. It ends by running UpdatePage2 in quiet mode.
    /// </summary>
    public void UpdatePage1()
    {
        GetValuesFromBNE();
        GetValuesFromAvskrivningBilagor();
        double summaAvdrag = this.SumFields(187000030, 187000031, 187000032, 187000033, 187000034, 187000040, 187000041, 187000042, 187000043);
        this.SetField(187000044, summaAvdrag);
        // Sum of 187000050 to 187000053 minus the sum of 187000060 to 187000063. All eight fields
        // may have just been filled in by GetValuesFromBNE.
        double frivDispForAvdrag = this.SumFields(187000050, 187000051, 187000052, 187000053) - this.SumFields(187000060, 187000061, 187000062, 187000063);
        this.SetField(187000064, frivDispForAvdrag);
        double avdrPepEj_Oap = this.SumFields(187000080, 187000090, 187000100, 187000101, 187000102, 187000103);
        // With 187000069 X-marked, 187000070 is derived so that 187000104 equals 187000044. For
        // example, summaAvdrag 1000 and avdrPepEj_Oap 300 give 700 in 187000070 and 1000 in
        // 187000104.
        if (IsXSet(187000069))
        {
            SetReadOnlyOnControl(187000070, true, true);
            SetField(187000070, summaAvdrag - avdrPepEj_Oap);
        }
        else
        {
            SetReadOnlyOnControl(187000070, false);
        }
        SetField(187000104, GetField(187000070) + avdrPepEj_Oap);
        // 187000120 is the page 1 result that UpdatePage2 copies into 187005010.
        SetField(187000120, frivDispForAvdrag - (GetField(187000110) + GetField(187000111)));
        System.Windows.Media.SolidColorBrush colorSBrush = null;
        // Both totals turn red when they disagree and return to a fixed grey (ARGB 255, 103, 103,
        // 103) when they match.
        if (GetField(187000044) != GetField(187000104))
        {
            colorSBrush = System.Windows.Media.Brushes.Red;
        }
        else
        {
            colorSBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 103, 103, 103));
        }
        SetControlForegroundBrush(187000044, colorSBrush);
        SetControlForegroundBrush(187000104, colorSBrush);
        CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
        // Passes quiet as true, so the yes/no prompt about changed egenavgifter never appears on
        // this path.
        UpdatePage2(true);
    }

    /// <summary>
    /// Page 2 chain. It snapshots eleven fields first, then fetches the linked values and computes
    /// each field from the ones above it. At the end it compares the snapshots with the new values
    /// to decide which dependent forms must be reprocessed or re-summed. When quiet is true, the
    /// prompt about user-changed 187005071 is suppressed.
    /// </summary>
    public void UpdatePage2(bool quiet = true)
    {
        double formerInkomstInkomstDef = GetField(187005075);
        double formerInkomstUnderskottDef = GetField(187005076);
        double tidigareAvsattningPFDef = GetField(187005062);
        double ackumUnderskottPrevYearsDef = GetField(187005037);
        double atforingPFDef = GetField(187005042);
        double sarskildLoneskattDef = GetField(187005050);
        double enskildEgenavgiftAvdr25procDef = GetField(187005071);
        double omfordelatExpMedelDef = GetField(187005063);
        double raforforde2000DR8Def = GetField(187005040);
        double avsattningPFDef = GetField(187005060);
        double berakdAvsattPF20procDef = GetField(187005061);

        UpdatePFond();
        GetValuesFromAvskrivningBilagor();
        GetValuesFromBRE();
        GetValuesFromBPN();
        SetField(187005010, GetField(187000120));
        // For example, 1000 + 200 − 100 + 0 − 50 gives 1050.
        SetField(187005015, GetField(187005010) + GetField(187005011) - GetField(187005012) + GetField(187005013) - GetField(187005014));
        // ConstMultiply receives 187005015 and the factor −(187005019 / 100). For example, 50 in
        // 187005019 gives a factor of −0.5.
        if (GetField(187005019) != 0 || IsShowZero(187005019, 0))
        {
            ConstMultiply(187005020, 187005015, GetField(187005019) / 100 * -1);
        }
        GetValuesFromNEAForms();
        // Runs after GetValuesFromNEAForms because it reads 187005021 and 187005022 as that method
        // just adjusted them.
        SetField(187005023, GetField(187005015) - GetField(187005022) + GetField(187005021) + GetField(187005001) - GetField(187005002));
        double disponibelInkomstNEA = 0;
        double disponibelUnderskottNEA = 0;
        bool NOK = false;
        long bnaNo = 0;
        // Period "P4" switches the source from form 189 to form 223. Both are read at the same
        // field offsets.
        if (WinSkattMain.Instance.Period == "P4")
        {
            bnaNo = GetFirstMultNoInForm(223);
            while (bnaNo != 0)
            {
                if (FormModel.IsLinkedTo(223, bnaNo, 187, 1))
                {
                    NOK = true;
                    disponibelInkomstNEA += GetField(223000061, bnaNo) + GetField(223000091, bnaNo);
                    disponibelUnderskottNEA += GetField(223000081, bnaNo) + GetField(223000111, bnaNo);
                }
                bnaNo = GetNextMultNoInForm(223, bnaNo);
            }
        }
        else
        {
            bnaNo = GetFirstMultNoInForm(189);
            while (bnaNo != 0)
            {
                if (FormModel.IsLinkedTo(189, bnaNo, 187, 1))
                {
                    NOK = true;
                    disponibelInkomstNEA += GetField(189000061, bnaNo) + GetField(189000091, bnaNo);
                    disponibelUnderskottNEA += GetField(189000081, bnaNo) + GetField(189000111, bnaNo);
                }
                bnaNo = GetNextMultNoInForm(189, bnaNo);
            }

        }
        // When no form is linked, 187005033 becomes 0 and 187005034 keeps only the value of
        // 187005038.
        if (NOK)
        {
            SetField(187005033, disponibelInkomstNEA);
            SetField(187005034, disponibelUnderskottNEA + GetField(187005038));
        }
        else
        {
            SetField(187005033, 0);
            SetField(187005034, GetField(187005038));
        }
        SetField(187005037, GetField(187005023) - GetField(187005030) + GetField(187005031) - GetField(187005032) - GetField(187005033) + GetField(187005034) + GetField(187005035) - GetField(187005036));
        // When 187005079 is not X-marked, 187005040 is capped at MinValue of 187005904 and
        // PosValue of 187005037. The cap is applied when 187005910 is X-marked, or when a form 185
        // is connected and the field exceeds the cap.
        if (!IsXSet(187005079))
        {
            if (IsXSet(187005910) || (IsConnected && GetField(187005040) > CTMath.MinValue(GetField(187005904), CTMath.PosValue(GetField(187005037)))))
            {
                SetField(187005040, CTMath.MinValue(GetField(187005904), CTMath.PosValue(GetField(187005037))));
            }
        }
        // When 187005079 is X-marked, only 187005904 limits the field, and only when a form 185 is
        // connected.
        if (IsXSet(187005079) && (IsConnected && GetField(187005040) > GetField(187005904)))
        {
            SetField(187005040, GetField(187005904));
        }
        SetField(187005043, GetField(187005037) - GetField(187005040) + GetField(187005041) + GetField(187005042));
        // The field is replaced by Round of PosValue(187005043) × 0.3 in three cases: 187005911 is
        // X-marked, the value is negative, or it exceeds that amount.
        if (IsXSet(187005911) || GetField(187005050) < 0 || GetField(187005050) > CTMath.Round(CTMath.PosValue(GetField(187005043)) * 0.3))
        {
            SetField(187005050, CTMath.Round(CTMath.PosValue(GetField(187005043)) * 0.3));
        }
        SetField(187005051, GetField(187005043) - GetField(187005050));
        // Same capping pattern, using 187005905 from GetValuesFromBRE and 187005051.
        if (IsXSet(187005912) || (IsConnected && GetField(187005060) > CTMath.MinValue(GetField(187005905), CTMath.PosValue(GetField(187005051)))))
        {
            SetField(187005060, CTMath.MinValue(GetField(187005905), CTMath.PosValue(GetField(187005051))));
            // The reset is skipped when the user changed 187005061, when no form 185 is connected,
            // or when field 185000092 of the first form 185 is X-marked. In that last case
            // GetValuesFromBRE also left the field to the user.
            if (!IsUserChangedField(187005061) && IsConnected && !IsXSet(185000092, GetFirstMultNoInForm(185)))
            {
                SetField(187005061, minMinskningExpMedel);
                SetUserChangedField(187005061, false);
            }
        }
        // Recomputed unless the user set a value of 0 or more. The factor 0.2426 is applied to
        // 187005062 before PosValue and RoundDown.
        if (!IsUserChangedField(187005063) || GetField(187005063) < 0)
        {
            SetField(187005063, CTMath.RoundDown(1, CTMath.PosValue(GetField(187005062) * 0.2426)));
            SetUserChangedField(187005063, false);
        }
        SetField(187005066, GetField(187005051) - GetField(187005060) + GetField(187005061) - GetField(187005062) - GetField(187005063) + GetField(187005064) - GetField(187005065));
        // For main forms 190 and 214, 187005071 is forced to 0 and the percentage logic is skipped
        // entirely.
        if (GetMainForm(null) == 190 || GetMainForm(null) == 214)
        {
            SetField(187005071, 0);
        }
        else
        {
            SetDefaultEgenavgiftsProcentOneFieldPassiv(187000023, 187005070, true);

            // A base below 1000 yields 0 egenavgifter, whatever the user entered.
            if (GetField(187005066) < 1000)
            {
                SetField(187005071, 0);
            }
            else
            {
                if (CTMath.AbsValue(GetField(187005071)) > CTMath.AbsValue(GetField(187005066)))
                {
                    SetUserChangedField(187005071, false);
                }

                // The prompt only appears when the caller passes quiet as false and the user value
                // exceeds the rounded percentage of 187005066. Answering Yes returns the field to
                // automatic mode.
                if (quiet == false && IsUserChangedField(187005071) && GetField(187005071) > CTMath.Round(GetField(187005066) * GetField(187005070) / 100))
                {

                    string userMessage = "Du har själv ändrat egenavgifterna på sidan NE-2,"
                            + " de överstiger nu "
                            + FormatString.DoubleToString(GetField(187005070))
                            + " % av underlaget (" + FormatString.DoubleToString(GetField(187005066)) + ")."
                            + " Vill du att programmet automatiskt ska ändra detta ?";
                    if (QuickMessage.Show(userMessage,
                                            "BL Skatt 2017.7.103",
                                            QuickMessage.Type.YesNo,QuickMessage.Image.question,false,"")
                                            == QuickMessage.ReturnValue.Yes)
                    {
                        SetUserChangedField(187005071, false);
                    }
                }

                if (!IsUserChangedField(187005071))
                {
                    // Automatic value. For example, 200000 in 187005066 at 25 in 187005070 gives
                    // 50000.
                    SetField(187005071, CTMath.TruncValue(GetField(187005066) * GetField(187005070) / 100));
                }
            }
        }
        double fa3em1 = GetField(187005066) - GetField(187005071) + GetField(187005072) + GetField(187005073) + GetField(187005074);
        // The result is split so that exactly one field is non-zero. For example, −5000 gives 0 in
        // 187005075 and 5000 in 187005076.
        if (fa3em1 >= 0)
        {
            SetField(187005075, fa3em1);
            SetField(187005076, 0);
        }
        else
        {
            SetField(187005075, 0);
            SetField(187005076, CTMath.AbsValue(fa3em1));
            // Offers to create form 591 instance 1 and its tab, but only when that form is
            // missing, 187005079 is X-marked and IsFarProcess is false.
            if (!this.FormExist(591, 1) &&
                IsXSet(187005079) &&
                !IsFarProcess)
            {
                // Kryssat verksamhet som upphört i fält 187005079, men saknar aktuell bilaga BSLUT förmedla detta!
                if (QuickMessage.Show(
                    "Du har kryssat att verksamheten har upphört. Du har ingen BSLUT, slutligt uppskov, skapad. Den bilagan är bra för att ha kontroll på det slutliga underskottet som är avdragsgillt fr.o.m nästa år. Vill du att programmet ska skapa en sådan bilaga?",
                    string.Empty,
                        QuickMessage.Type.YesNo,
                        QuickMessage.Image.question,
                        false,
                        "") == QuickMessage.ReturnValue.Yes)
                {
                    WinSkattMain.Instance.CreateForm(591, 1);
                    WinSkattMain.Instance.CreateTabItemToWorksheet(591, 1);
                }
            }
        }
        double inkomstUnderskottEnlNE = ((GetField(187005032) + CTMath.NegValue(GetField(187005066))) * ((100 - GetField(187005070)) / 100)) + CTMath.AbsValue(CTMath.NegValue(GetField(187005066)));
        double fa4em1 = GetField(187005042) + GetField(187005035) - GetField(187005050) + GetField(187005061) - GetField(187005060) - GetField(187005036) - inkomstUnderskottEnlNE;

        // 187005110 receives text, not a number. The figure is capped at 336000 by MinValue and
        // shown as 0 kr when negative. The text is cleared when fa4em1 is 0 or 187000023 is
        // X-marked.
        if (fa4em1 != 0 && !IsXSet(187000023))
        {
            double hjalpEgenavg2 = GetField(187005042) + GetField(187005035) - GetField(187005050) + GetField(187005061) - GetField(187005060) - GetField(187005036);
            hjalpEgenavg2 *= GetField(187005070) / 100;
            fa4em1 = GetField(187005075) - GetField(187005076) - (GetField(187005042) + GetField(187005035) - (GetField(187005050) + GetField(187005036)) + GetField(187005061) - GetField(187005060) - inkomstUnderskottEnlNE) - GetField(187005073) - GetField(187005074);
            fa4em1 += hjalpEgenavg2;
            fa4em1 = CTMath.MinValue(fa4em1, 336000);

            if (fa4em1 < 0)
            {
                SetField(187005110, "Din sjukpenninggrundande inkomst enl NE är 0 kr");
            }
            else
            {
                SetField(187005110, "Din sjukpenninggrundande inkomst enl NE är " + CTMath.TruncValue(fa4em1).ToString() + " kr");
            }
        }
        else
        {
            SetField(187005110, string.Empty);
        }
        // Form 591 instance 1 is reprocessed only when 187005075 or 187005076 changed during this
        // run.
        if (formerInkomstUnderskottDef != GetField(187005076) || formerInkomstInkomstDef != GetField(187005075))
        {
            if (FormExist(591, 1))
            {
                Form ntDep = FormModel.GetForm(591, 1);
                FormControlEvent fce = WinSkattMain.Instance.CreateTemplateForm(ntDep.GetFirstPageNo(), ntDep.MultNo);
                fce.PreProcessForm();
            }
        }
        // The snapshots taken at the top decide which linked forms are re-summed. Unchanged inputs
        // skip that work.
        if (formerInkomstInkomstDef != GetField(187005075) || formerInkomstUnderskottDef != GetField(187005076) || tidigareAvsattningPFDef != GetField(187005062) || raforforde2000DR8Def != GetField(187005040) || avsattningPFDef != GetField(187005060))
        {
            SumLinkedForms(102, 187, false);
        }
        if (avsattningPFDef != GetField(187005060) || berakdAvsattPF20procDef != GetField(187005061))
        {
            SumLinkedForms(187, 185, true);
        }

        // Form 660 instance 1 is reprocessed and summed on every run whenever it exists, with no
        // change check.
        if (FormExist(660, 1))
        {
            Form f660 = FormModel.GetForm(660, 1);
            FormControlEvent fce = WinSkattMain.Instance.CreateTemplateForm(f660.GetFirstPageNo(), f660.MultNo);
            fce.PreProcessForm();
            fce.SumAll();
        }
        if (ackumUnderskottPrevYearsDef != GetField(187005037) || atforingPFDef != GetField(187005042) || sarskildLoneskattDef != GetField(187005050))
        {
            SumLinkedForms(187, 730, true);
        }
        if (formerInkomstInkomstDef != GetField(187005075) || enskildEgenavgiftAvdr25procDef != GetField(187005071) || tidigareAvsattningPFDef != GetField(187005062) ||omfordelatExpMedelDef != GetField(187005063))
        {
            SumLinkedForms(187, 650, true);		// BPN
        }
    }
    /// <summary>
    /// Returns the context-menu texts for five page 2 controls and null for any other control. The
    /// items for 187005063 and 187005071 depend on whether the user has overridden the field,
    /// matching the user-changed flags cleared elsewhere in this class.
    /// </summary>
    public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
    {
        string[] textArray = null;
        if ((controlNo == 187005020))
        {
            textArray = new string[] { "ingen gemensam verksamhet", "avgår 50 %", "avgår 33 %", "avgår 25 %" };
        }
        if ((controlNo == 187005050))
        {
            textArray = new string[] { "Beräkna maximal avsättning" };
        }
        if ((controlNo == 187005040))
        {
            textArray = new string[] { "Beräkna maximal räntefördelning" };
        }
        if ((controlNo == 187005060))
        {
            textArray = new string[] { "Beräkna maximal avsättning" };
        }
        if ((controlNo == 187005063 || controlNo == 187005071))
        {
            if ((IsUserChangedField(controlNo)))
            {
                textArray = new string[] { "Koppla på automatiken igen" };
            }
            else
            {
                textArray = new string[] { "Automatiken är påslagen..." };
            }
        }
        return textArray;
    }
/// <summary>
/// UpdatePage2 reads this flag when it caps 187005040 and 187005060 and when it resets 187005061,
/// so it reflects the last GetValuesFromBRE run.
/// </summary>
public bool IsConnected { get => BREIsConnected; set => BREIsConnected = value; }
}
