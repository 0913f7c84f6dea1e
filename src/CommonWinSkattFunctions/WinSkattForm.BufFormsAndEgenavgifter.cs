/*
 * Sums chosen values from linked child forms into a parent return form and picks default
 * egenavgift percentages for a person. SetValuesFromBUF_Forms scans every instance of four child
 * form numbers and keeps nine running totals over the instances linked to the given parent and the
 * current multiple. For the one parent form number it recognises, it clears, locks and fills the
 * target fields of each linked child type, or unlocks them when that type is not linked. The three
 * percentage methods share a chain of person checks plus two flags read from form 900 (this year)
 * or 910 (next year). They write a rate only into a percentage field the user has not changed, and
 * differ in rate table and death-year overrides.
 */
using CoreCommonTypes;
using CoreFormModel;
using CoreMainForm;
using System.Linq;
using System.Windows.Controls;
using WinSkattMainClass;

namespace CommonWinSkattFunctions
{
    public partial class WinSkattForm : MainForm
    {
        /// <summary>
        /// Set values on form from associated tmp epost forms
        /// </summary>
        public void SetValuesFromBUF_Forms(long aFatherFormNo)
        {
            // Every total starts at zero. So if IsLinked later reports a child type as linked but
            // no instance of it passes IsLinkedTo, the value written for that type is 0.
            double aSumAdjSEL = 0;
            double aSumAvdCapitalGainTax = 0;
            double aSumPassiveP = 0;
            double aSumPassiveAdjSEL = 0;
            double aSumPassiveAvdCapitalGainTax = 0;
            double aSumPassiveK = 0;
            double aSumBudgetChange = 0;
            double aPartnerWithdrawalAndInterest = 0;
            double aPartnerSocial = 0;
            // aFormNo is set again before each scan, so the first, link and next calls of one loop
            // all refer to the same child form.
            long aFormNo;

            aFormNo = 565;
            // Multiple numbers are walked as a chain: a first number, then each successor, with 0
            // ending the loop. A child form with no instances skips its loop and leaves its totals
            // at zero.
            long aMNo = GetFirstMultNoInForm(aFormNo);
            while (aMNo != 0)
            {
                // An instance counts only when it is linked to the parent form number and to this
                // form's own multiple from GetMultNo. Example: three instances holding 100, 50 and
                // 30 in the first summed field, of which only the first two are linked, give a
                // total of 150.
                if (FormModel.IsLinkedTo(aFormNo, aMNo, aFatherFormNo, GetMultNo()))
                {
                    aSumAvdCapitalGainTax += GetField(565000146, aMNo);
                    aSumAdjSEL += GetField(565000147, aMNo);
                }

                // The advance sits outside the if, so unlinked instances still move the chain
                // forward; inside the if, the first unlinked instance would loop forever.
                aMNo = GetNextMultNoInForm(aFormNo, aMNo);
            }

            aFormNo = 560;
            aMNo = GetFirstMultNoInForm(aFormNo);
            while (aMNo != 0)
            {
                if (FormModel.IsLinkedTo(aFormNo, aMNo, aFatherFormNo, GetMultNo()))
                {
                    // Four totals come from each linked instance of this child type, against two
                    // for the previous one. Each feeds a separate target field in the parent
                    // sections below.
                    aSumPassiveP += GetField(560000380, aMNo);
                    aSumPassiveK += GetField(560000146, aMNo);
                    aSumPassiveAvdCapitalGainTax += GetField(560000147, aMNo);
                    aSumPassiveAdjSEL += GetField(560000148, aMNo);
                }

                aMNo = GetNextMultNoInForm(aFormNo, aMNo);
            }

            aFormNo = 570;
            aMNo = GetFirstMultNoInForm(aFormNo);
            while (aMNo != 0)
            {
                if (FormModel.IsLinkedTo(aFormNo, aMNo, aFatherFormNo, GetMultNo()))
                {
                    // A single total is kept for this child type, and each parent section writes
                    // it into one field.
                    aSumBudgetChange += GetField(570000147, aMNo);
                }

                aMNo = GetNextMultNoInForm(aFormNo, aMNo);
            }

            aFormNo = 575;
            aMNo = GetFirstMultNoInForm(aFormNo);
            while (aMNo != 0)
            {
                if (FormModel.IsLinkedTo(aFormNo, aMNo, aFatherFormNo, GetMultNo()))
                {
                    // Both partner totals are read from the same instance, so they always cover
                    // the same set of linked instances.
                    aPartnerWithdrawalAndInterest += GetField(575000076, aMNo);
                    aPartnerSocial += GetField(575000126, aMNo);
                }

                aMNo = GetNextMultNoInForm(aFormNo, aMNo);
            }

            #region SE343
            // Each region below is an independent if on one parent form number. A parent number
            // matching none of them gets its totals computed, but nothing is written.
            if (aFatherFormNo == 102)
            {
                // Each child type is decided separately. When linked, its target fields are
                // cleared, made read-only and set to the totals. When not linked, they are only
                // made editable again and keep whatever value they hold.
                if (IsLinked(102, 560))
                {
                    SetZeroField(102000080, 102000083, 102000089);
                    SetReadOnlyOnControls(true, true, 102000080, 102000083, 102000089);

                    // For this parent the passive K total goes into the first field and the
                    // passive P total into the last, the reverse of the INK2R, INK3 and NE layout.
                    SetField(102000080, aSumPassiveK);
                    SetField(102000083, aSumPassiveAvdCapitalGainTax);
                    SetField(102000089, aSumPassiveP);
                }
                else
                {
                    
                    // Unlinking passes false for both flags and writes no value, so totals written
                    // while the link existed stay until the user edits them.
                    SetReadOnlyOnControls(false, false, 102000080, 102000083, 102000089);
                }

                if (IsLinked(102, 570))
                {
                    // For this single field the lock is applied before the field is cleared, while
                    // the 560 block above clears first and locks second.
                    SetReadOnlyOnControl(102005129, true, true);
                    SetZeroField(102005129);
                    SetField(102005129, aSumBudgetChange);
                }
                else
                {
                    SetReadOnlyOnControl(102005129, false);
                }

                // The two partner totals go into their own pair of fields, both cleared before
                // being set.
                if (IsLinked(102, 575))
                {
                    SetReadOnlyOnControls(true, true, 102005132, 102005134);
                    SetZeroField(102005132, 102005134);
                    SetField(102005132, aPartnerWithdrawalAndInterest);
                    SetField(102005134, aPartnerSocial);
                }
                else
                {
                    SetReadOnlyOnControls(false, false, 102005132, 102005134);
                }

                // The capital-gain total and the adjustment total from the first scanned child
                // type fill the last pair handled for this parent.
                if (IsLinked(102, 565))
                {
                    SetReadOnlyOnControls(true, true, 102005120, 102005123);
                    SetZeroField(102005120, 102005123);

                    SetField(102005120, aSumAvdCapitalGainTax);
                    SetField(102005123, aSumAdjSEL);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 102005120, 102005123);
                }
            }
            #endregion

            #region INK2R
            // Unlike SE343, this parent takes the passive totals in P, K, capital-gain order, and
            // it handles the 565 pair before the budget-change field.
            if (aFatherFormNo == 135)
            {
                if (IsLinked(135, 560))
                {
                    SetZeroField(135000064, 135000072, 135000074);
                    SetReadOnlyOnControls(true, true, 135000064, 135000072, 135000074);

                    SetField(135000064, aSumPassiveP);
                    SetField(135000072, aSumPassiveK);
                    SetField(135000074, aSumPassiveAvdCapitalGainTax);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 135000064, 135000072, 135000074);
                }

                // Both target fields are cleared before locking, then filled from the two totals
                // gathered in the first scan.
                if (IsLinked(135, 565))
                {
                    SetZeroField(135000052, 135000062);
                    SetReadOnlyOnControls(true, true, 135000052, 135000062);


                    SetField(135000052, aSumAvdCapitalGainTax);
                    SetField(135000062, aSumAdjSEL);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 135000052, 135000062);
                }

                // The budget-change total fills one field, which is cleared first and then locked
                // with both flags true.
                if (IsLinked(135, 570))
                {
                    SetZeroField(135000077);
                    SetReadOnlyOnControl(135000077, true, true);
                    SetField(135000077, aSumBudgetChange);
                }
                else
                {
                    SetReadOnlyOnControl(135000077, false);
                }

                // The partner totals are written in the same order they were summed: withdrawal
                // and interest first, social second.
                if (IsLinked(135, 575))
                {
                    SetZeroField(135000082, 135000086);
                    SetReadOnlyOnControls(true, true, 135000082, 135000086);
                    SetField(135000082, aPartnerWithdrawalAndInterest);
                    SetField(135000086, aPartnerSocial);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 135000082, 135000086);
                }

            }

            #endregion

            #region INK3
            // INK3 goes through the same steps, in the same order and with the same assignment of
            // totals, as INK2R above, under its own parent number.
            if (aFatherFormNo == 182)
            {
                if (IsLinked(182, 560))
                {
                    SetZeroField(182000064, 182000072, 182000074);
                    SetReadOnlyOnControls(true, true, 182000064, 182000072, 182000074);

                    SetField(182000064, aSumPassiveP);
                    SetField(182000072, aSumPassiveK);
                    SetField(182000074, aSumPassiveAvdCapitalGainTax);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 182000064, 182000072, 182000074);
                }

                if (IsLinked(182, 565))
                {
                    SetZeroField(182000052, 182000062);
                    SetReadOnlyOnControls(true, true, 182000052, 182000062);


                    SetField(182000052, aSumAvdCapitalGainTax);
                    SetField(182000062, aSumAdjSEL);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 182000052, 182000062);
                }

                if (IsLinked(182, 570))
                {
                    SetZeroField(182000077);
                    SetReadOnlyOnControl(182000077, true, true);
                    SetField(182000077, aSumBudgetChange);
                }
                else
                {
                    SetReadOnlyOnControl(182000077, false);
                }

                // As in INK2R, unlinking leaves the two partner fields unlocked with their current
                // values.
                if (IsLinked(182, 575))
                {
                    SetZeroField(182000082, 182000086);
                    SetReadOnlyOnControls(true, true, 182000082, 182000086);
                    SetField(182000082, aPartnerWithdrawalAndInterest);
                    SetField(182000086, aPartnerSocial);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 182000082, 182000086);
                }

            }

            #endregion

            #region NE
            // NE assigns the passive totals in P, K, capital-gain order. It handles the
            // budget-change field before the partner pair.
            if (aFatherFormNo == 190)
            {
                if (IsLinked(190, 560))
                {
                    SetZeroField(190000146, 190000150, 190000160);
                    SetReadOnlyOnControls(true, true, 190000146, 190000150, 190000160);

                    SetField(190000146, aSumPassiveP);
                    SetField(190000150, aSumPassiveK);
                    SetField(190000160, aSumPassiveAvdCapitalGainTax);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 190000146, 190000150, 190000160);
                }

                if (IsLinked(190, 565))
                {
                    // Only the first field of this pair is cleared before both are locked and
                    // written.
                    SetZeroField(190000140);
                    SetReadOnlyOnControls(true, true, 190000140, 190000144);

                    SetField(190000140, aSumAvdCapitalGainTax);
                    SetField(190000144, aSumAdjSEL);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 190000140, 190000144);
                }

                if (IsLinked(190, 570))
                {
                    SetZeroField(190000094);
                    SetReadOnlyOnControl(190000094, true, true);
                    SetField(190000094, aSumBudgetChange);
                }
                else
                {
                    SetReadOnlyOnControl(190000094, false);
                }
                // The partner pair is cleared, locked and then filled with the two partner totals.
                if (IsLinked(190, 575))
                {
                    SetZeroField(190000104, 190000112);
                    SetReadOnlyOnControls(true, true, 190000104, 190000112);

                    SetField(190000104, aPartnerWithdrawalAndInterest);
                    SetField(190000112, aPartnerSocial);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 190000104, 190000112);
                }
            }
            #endregion

            #region Delagare-NE
            // Delagare-NE goes through the same steps as the NE region above, under parent number
            // 214.
            if (aFatherFormNo == 214)
            {
                if (IsLinked(214, 560))
                {
                    SetZeroField(214000146, 214000150, 214000160);
                    SetReadOnlyOnControls(true, true, 214000146, 214000150, 214000160);

                    SetField(214000146, aSumPassiveP);
                    SetField(214000150, aSumPassiveK);
                    SetField(214000160, aSumPassiveAvdCapitalGainTax);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 214000146, 214000150, 214000160);
                }

                if (IsLinked(214, 565))
                {
                    SetZeroField(214000140);
                    SetReadOnlyOnControls(true, true, 214000140, 214000144);

                    SetField(214000140, aSumAvdCapitalGainTax);
                    SetField(214000144, aSumAdjSEL);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 214000140, 214000144);
                }

                if (IsLinked(214, 570))
                {
                    SetZeroField(214000094);
                    SetReadOnlyOnControl(214000094, true, true);
                    SetField(214000094, aSumBudgetChange);
                }
                else
                {
                    SetReadOnlyOnControl(214000094, false);
                }
                if (IsLinked(214, 575))
                {
                    SetZeroField(214000104, 214000112);
                    SetReadOnlyOnControls(true, true, 214000104, 214000112);

                    SetField(214000104, aPartnerWithdrawalAndInterest);
                    SetField(214000112, aPartnerSocial);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 214000104, 214000112);
                }
            }
            #endregion

            #region KB
            // KB writes the passive K and capital-gain totals before the passive P total, though
            // all three fields were cleared and locked together first.
            if (aFatherFormNo == 140)
            {
                if (IsLinked(140, 560))
                {
                    SetZeroField(140000075, 140000130, 140000132);
                    SetReadOnlyOnControls(true, true, 140000075, 140000130, 140000132);

                    SetField(140000130, aSumPassiveK);
                    SetField(140000132, aSumPassiveAvdCapitalGainTax);

                    SetField(140000075, aSumPassiveP);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 140000075, 140000130, 140000132);
                }

                if (IsLinked(140, 565))
                {
                    SetZeroField(140000073, 140000074);
                    SetReadOnlyOnControls(true, true, 140000073, 140000074);

                    SetField(140000073, aSumAvdCapitalGainTax);
                    SetField(140000074, aSumAdjSEL);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 140000073, 140000074);
                }

                if (IsLinked(140, 570))
                {
                    SetZeroField(140000081);
                    SetReadOnlyOnControl(140000081, true, true);
                    SetField(140000081, aSumBudgetChange);
                }
                else
                {
                    SetReadOnlyOnControl(140000081, false);
                }
                if (IsLinked(140, 575))
                {
                    // Only the first partner field is cleared here, while both are locked and set.
                    SetZeroField(140000086);
                    SetReadOnlyOnControls(true, true, 140000086, 140000090);
                    SetField(140000086, aPartnerWithdrawalAndInterest);
                    SetField(140000090, aPartnerSocial);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 140000086, 140000090);
                }
            }
            #endregion

            #region KB österrike
            // KB österrike goes through the same steps as KB above, under parent number 217.
            if (aFatherFormNo == 217)
            {
                if (IsLinked(217, 560))
                {
                    SetZeroField(217000075, 217000130, 217000132);
                    SetReadOnlyOnControls(true, true, 217000075, 217000130, 217000132);

                    SetField(217000130, aSumPassiveK);
                    SetField(217000132, aSumPassiveAvdCapitalGainTax);

                    SetField(217000075, aSumPassiveP);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 217000075, 217000130, 217000132);
                }

                if (IsLinked(217, 565))
                {
                    SetZeroField(217000073, 217000074);
                    SetReadOnlyOnControls(true, true, 217000073, 217000074);

                    SetField(217000073, aSumAvdCapitalGainTax);
                    SetField(217000074, aSumAdjSEL);
                }
                else
                {
                    SetReadOnlyOnControls(false, false, 217000073, 217000074);
                }

                if (IsLinked(217, 570))
                {
                    SetZeroField(217000081);
                    SetReadOnlyOnControl(217000081, true, true);
                    SetField(217000081, aSumBudgetChange);
                }
                else
                {
                    SetReadOnlyOnControl(217000081, false);
                }
                if (IsLinked(217, 575))
                {
                    SetZeroField(217000086);
                    SetReadOnlyOnControls(true, true, 217000086, 217000090);
                    SetField(217000086, aPartnerWithdrawalAndInterest);
                    SetField(217000090, aPartnerSocial);
                }
                else
                {
                    
                    SetReadOnlyOnControls(false, false, 217000086, 217000090);
                }
            }

            #endregion
        }

        #region Default Egenavgifter

        /// <summary>
        /// Chooses a default egenavgift percentage for procentCNo from one of two tables, selected
        /// by whether the field passivCNo is set. This year's checks use BasInfo's personal number
        /// and next year's use the NextYear variants. Afterwards, a death year equal to the parsed
        /// year forces 20, unless form 414 is the active form or no form is active.
        /// </summary>
        public void SetDefaultEgenavgiftsProcentOneFieldPassiv(long passivCNo, long procentCNo, bool thisYear)
        {
            // Every flag starts false, so a missing form 900 or 910 leaves both next-year flags
            // off.
            bool aEgenavgiftNextYearEnskildFirma = false;
            bool aEgenavgiftNextYearHandelsbolag = false;
            bool aPensionar = false;
            bool aUndantagPension = false;
            bool aUngdom = false;
            bool aDead = false;

            // pNr feeds the this-year checks and IsPensionarGamlaSystemet for both years; the
            // next-year checks take no argument.
            string pNr = WinSkattMain.Instance.BasInfo.PersonNo;

            if (thisYear)
            {
                // Only the first instance of form 900 is read, and its two values become flags
                // through DoubleToBool.
                if(FormExist(900, 1))
                {
                    aEgenavgiftNextYearEnskildFirma = FormatString.DoubleToBool(GetField(900000067, 1));
                    aEgenavgiftNextYearHandelsbolag = FormatString.DoubleToBool(GetField(900000068, 1));
                }

                aPensionar = IsPensionar(pNr);
                aUndantagPension = IsUndantagPension(pNr);
                aUngdom = IsUngdom(pNr);
                // aDead holds only for a death year exactly equal to the parsed year; an earlier
                // year or a DodsAr of 0 does not match.
                aDead = WinSkattMain.Instance.BasInfo.DodsAr == FormatString.StringToDouble("2017");
            }
            else
            {
                // For next year the same two flags come from the first instance of form 910
                // instead.
                if(FormExist(910, 1))
                {
                    aEgenavgiftNextYearEnskildFirma = FormatString.DoubleToBool(GetField(910000067, 1));
                    aEgenavgiftNextYearHandelsbolag = FormatString.DoubleToBool(GetField(910000068, 1));
                }

                aPensionar = IsPensionarNextYear();
                aUndantagPension = IsUndantagPensionNextYear();
                aUngdom = IsUngdomNextYear();
                aDead = WinSkattMain.Instance.BasInfo.DodsAr == FormatString.StringToDouble("2017");
            }

            // A percentage the user has edited is never overwritten in this method, including by
            // the death override below.
            if (!IsUserChangedField(procentCNo))
            {
                // An unset passive field selects the first table here; a set one selects the
                // second table in the else branch.
                if (!IsXSet(passivCNo))
                {
                    // In this table the youth rule applies only when thisYear is true, so for next
                    // year a young person falls through to the later checks.
                    if (aUngdom && thisYear)
                    {
                        // The year is parsed from the first four characters of RakenAr, and an
                        // empty string gives 0. A RakenAr shorter than four characters makes
                        // Substring throw, and non-digit text makes int.Parse throw.
                        long aRakenArInt = WinSkattMain.Instance.AppData.RakenAr.Length > 0 ? int.Parse(WinSkattMain.Instance.AppData.RakenAr.Substring(0, 4)) : 0;

                        // A parsed 0 is treated like a year of 2017 or later. Example: RakenAr
                        // starting "2016" gives 21, while "2018" or an empty RakenAr gives 25.
                        if (aRakenArInt >= 2017 || aRakenArInt == 0)
                        {
                            SetField(procentCNo, 25.0);
                        }
                        else
                        {
                            SetField(procentCNo, 21.0);
                        }
                    }
                    else
                    {
                        // The chain runs in this order: flagged non-pensioners get 15, then the
                        // exemption check (15), then the old-system pensioner check (6), and
                        // otherwise 25. Example: a pensioner with a next-year flag set skips this
                        // 15 and continues to the exemption check.
                        if (!aPensionar && (aEgenavgiftNextYearEnskildFirma || aEgenavgiftNextYearHandelsbolag))
                        {
                            SetField(procentCNo, 15.0);
                        }
                        else
                        {
                            if (aUndantagPension)
                            {
                                SetField(procentCNo, 15.0);
                            }
                            else
                            {
                                // IsPensionarGamlaSystemet always receives pNr, even when thisYear
                                // is false.
                                if (IsPensionarGamlaSystemet(pNr))
                                {
                                    SetField(procentCNo, 6.0);
                                }
                                else
                                {
                                    SetField(procentCNo, 25.0);
                                }
                            }
                        }
                    }

                    // The death override runs after the table, so it replaces whatever rate the
                    // table chose. It is skipped when no form is active or form 414 is the active
                    // form.
                    if ((WinSkattMain.Instance.ActiveForm != null) && WinSkattMain.Instance.ActiveForm.FormNo != 414 && aDead)
                    {
                        SetField(procentCNo, 20.0);
                    }
                }
                else
                {
                    // In the passive table the youth rule holds for both years, unlike the first
                    // table.
                    if (aUngdom)
                    {
                        SetField(procentCNo, 20.0);
                    }
                    else
                    {
                        // Non-pensioners with a next-year flag get 10. Every other path through
                        // this table, youth included, ends at 20.
                        if (!aPensionar && (aEgenavgiftNextYearEnskildFirma || aEgenavgiftNextYearHandelsbolag))
                        {
                            SetField(procentCNo, 10.0);
                        }
                        else
                        {
                            if (aUndantagPension)
                            {
                                SetField(procentCNo, 20.0);
                            }
                            else
                            {
                                if (IsPensionarGamlaSystemet(pNr))
                                {
                                    SetField(procentCNo, 20.0);
                                }
                                else
                                {
                                    SetField(procentCNo, 20.0);
                                }
                            }
                        }
                    }

                    // The same death override follows the passive table; its value of 20 matches
                    // most outcomes of this table anyway.
                    if ((WinSkattMain.Instance.ActiveForm != null) && WinSkattMain.Instance.ActiveForm.FormNo != 414 && aDead)
                    {
                        SetField(procentCNo, 20.0);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the active-income default with the same chain as the unset-passive table of the
        /// passive methods, guarded the same way against user edits. It then applies two death
        /// overrides that do not depend on which form is active: a death in the parsed year gives
        /// 20, and an earlier nonzero death year gives 0.
        /// </summary>
        public void SetDefaultEgenavgiftsProcentAktiv(long procentCNo, bool thisYear)
        {
            bool aEgenavgiftNextYearEnskildFirma = false;
            bool aEgenavgiftNextYearHandelsbolag = false;
            bool aPensionar = false;
            bool aUndantagPension = false;
            bool aUngdom = false;
            // aDead2 marks a death in exactly the parsed year, and aDead any earlier nonzero year,
            // so the two are never both true.
            bool aDead2 = false;
            bool aDead = false;

            string pNr = WinSkattMain.Instance.BasInfo.PersonNo;

            if (thisYear)
            {
                if(FormExist(900, 1))
                {
                    aEgenavgiftNextYearEnskildFirma = FormatString.DoubleToBool(GetField(900000067, 1));
                    aEgenavgiftNextYearHandelsbolag = FormatString.DoubleToBool(GetField(900000068, 1));
                }

                aPensionar = IsPensionar(pNr);
                aUndantagPension = IsUndantagPension(pNr);
                aUngdom = IsUngdom(pNr);
                // A DodsAr of 0 is excluded, so only a nonzero year before the parsed one sets
                // aDead.
                if (WinSkattMain.Instance.BasInfo.DodsAr != 0 && WinSkattMain.Instance.BasInfo.DodsAr < FormatString.StringToDouble("2017"))
                    aDead = true;

                aDead2 = WinSkattMain.Instance.BasInfo.DodsAr == FormatString.StringToDouble("2017");
            }
            else
            {
                if(FormExist(910, 1))
                {
                    aEgenavgiftNextYearEnskildFirma = FormatString.DoubleToBool(GetField(910000067, 1));
                    aEgenavgiftNextYearHandelsbolag = FormatString.DoubleToBool(GetField(910000068, 1));
                }

                aPensionar = IsPensionarNextYear();
                aUndantagPension = IsUndantagPensionNextYear();
                aUngdom = IsUngdomNextYear();
                // Both death flags are computed identically for next year; only the person checks
                // and the flag form differ.
                if (WinSkattMain.Instance.BasInfo.DodsAr != 0 && WinSkattMain.Instance.BasInfo.DodsAr < FormatString.StringToDouble("2017"))
                    aDead = true;

                aDead2 = WinSkattMain.Instance.BasInfo.DodsAr == FormatString.StringToDouble("2017");
            }

            // An edited percentage is left untouched, and that includes both death overrides.
            if (!IsUserChangedField(procentCNo))
            {
                // As in the passive methods' first table, the youth rule applies only for this
                // year.
                if(aUngdom && thisYear)
                {
                    long aRakenArInt = WinSkattMain.Instance.AppData.RakenAr.Length > 0 ? int.Parse(WinSkattMain.Instance.AppData.RakenAr.Substring(0, 4)) : 0;

                    if(aRakenArInt >= 2017 || aRakenArInt == 0)
                    {
                        SetField(procentCNo, 25.0);
                    }
                    else
                    {
                        SetField(procentCNo, 21.0);
                    }
                }
                else
                {
                    // Flagged non-pensioners get 15; otherwise the exemption (15), old-system (6)
                    // and default (25) steps follow in that order.
                    if (!aPensionar && (aEgenavgiftNextYearEnskildFirma || aEgenavgiftNextYearHandelsbolag))
                    {
                        SetField(procentCNo, 15.0);
                    }
                    else
                    {
                        if (aUndantagPension)
                        {
                            SetField(procentCNo, 15.0);
                        }
                        else
                        {
                            if (IsPensionarGamlaSystemet(pNr))
                            {
                                SetField(procentCNo, 6.0);
                            }
                            else
                            {
                                SetField(procentCNo, 25.0);
                            }
                        }
                    }
                }

                // The overrides come after the chain and replace its rate. Example: DodsAr 2017
                // gives 20, DodsAr 2015 gives 0, and DodsAr 0 or 2018 keeps the chain's result.
                if(aDead2)
                {
                    SetField(procentCNo, 20.0);
                }

                // This runs after the aDead2 override; because the two flags exclude each other,
                // at most one of these two writes takes effect.
                if(aDead)
                {
                    SetField(procentCNo, 0);
                }
            }
        }

        /// <summary>
        /// Sets the same defaults as the two-argument passive overload, but with no death-year
        /// override. The personal number used here is read from the field pNrCNo; an empty field
        /// falls back to BasInfo in the checks.
        /// </summary>
        public void SetDefaultEgenavgiftsProcentOneFieldPassiv(long pNrCNo, long passivCNo, long procentCNo, bool thisYear)
        {
            // No death-year flag exists in this method, so neither death override runs, whatever
            // DodsAr holds.
            bool aEgenavgiftNextYearEnskildFirma = false;
            bool aEgenavgiftNextYearHandelsbolag = false;
            bool aPensionar = false;
            bool aUndantagPension = false;
            bool aUngdom = false;

            // pNr is read from the field pNrCNo rather than from BasInfo. It reaches the this-year
            // checks and IsPensionarGamlaSystemet, while the next-year checks do not receive it.
            string pNr = GetXField(pNrCNo);

            if (thisYear)
            {
                // Flags come from the first instance of form 900 for this year and form 910 for
                // next year; a missing form leaves them false.
                if(FormExist(900, 1))
                {
                    aEgenavgiftNextYearEnskildFirma = FormatString.DoubleToBool(GetField(900000067, 1));
                    aEgenavgiftNextYearHandelsbolag = FormatString.DoubleToBool(GetField(900000068, 1));
                }

                aPensionar = IsPensionar(pNr);
                aUndantagPension = IsUndantagPension(pNr);
                aUngdom = IsUngdom(pNr);
            }
            else
            {
                if (FormExist(910, 1))
                {
                    aEgenavgiftNextYearEnskildFirma = FormatString.DoubleToBool(GetField(910000067, 1));
                    aEgenavgiftNextYearHandelsbolag = FormatString.DoubleToBool(GetField(910000068, 1));
                }

                aPensionar = IsPensionarNextYear();
                aUndantagPension = IsUndantagPensionNextYear();
                aUngdom = IsUngdomNextYear();
            }

            // The user-edit guard works as in the other methods: an edited percentage stays as it
            // is.
            if (!IsUserChangedField(procentCNo))
            {
                // The passive field again chooses the table: unset takes the 25/21/15/6 table, set
                // takes the 20/10 table.
                if (!IsXSet(passivCNo))
                {
                    if (aUngdom && thisYear)
                    {
                        // RakenAr is parsed here exactly as in the other methods, with the same
                        // behaviour for empty or short values.
                        long aRakenArInt = WinSkattMain.Instance.AppData.RakenAr.Length > 0 ? int.Parse(WinSkattMain.Instance.AppData.RakenAr.Substring(0, 4)) : 0;

                        if (aRakenArInt >= 2017 || aRakenArInt == 0)
                        {
                            SetField(procentCNo, 25.0);
                        }
                        else
                        {
                            SetField(procentCNo, 21.0);
                        }
                    }
                    else
                    {
                        // Flagged non-pensioners get 15 in this table; the exemption, old-system
                        // and default steps follow in that order.
                        if (!aPensionar && (aEgenavgiftNextYearEnskildFirma || aEgenavgiftNextYearHandelsbolag))
                        {
                            SetField(procentCNo, 15.0);
                        }
                        else
                        {
                            if (aUndantagPension)
                            {
                                SetField(procentCNo, 15.0);
                            }
                            else
                            {
                                // The old-system check uses the personal number read from pNrCNo
                                // for both years.
                                if (IsPensionarGamlaSystemet(pNr))
                                {
                                    SetField(procentCNo, 6.0);
                                }
                                else
                                {
                                    SetField(procentCNo, 25.0);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Here youth yields 20 for both years, since thisYear is not tested in this
                    // table.
                    if(aUngdom)
                    {
                        SetField(procentCNo, 20.0);
                    }
                    else
                    {
                        // Only non-pensioners with a next-year flag get 10; the exemption,
                        // old-system and default branches all give 20.
                        if (!aPensionar && (aEgenavgiftNextYearEnskildFirma || aEgenavgiftNextYearHandelsbolag))
                        {
                            SetField(procentCNo, 10.0);
                        }
                        else
                        {
                            if (aUndantagPension)
                            {
                                SetField(procentCNo, 20.0);
                            }
                            else
                            {
                                if (IsPensionarGamlaSystemet(pNr))
                                {
                                    SetField(procentCNo, 20.0);
                                }
                                else
                                {
                                    SetField(procentCNo, 20.0);
                                } 
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
