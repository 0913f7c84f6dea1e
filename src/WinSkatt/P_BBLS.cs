/*
 * Computes a two-column tax comparison on a worksheet page: one column for income before and one
 * for income after reversing periodisation and expansion fund amounts, plus help texts about the
 * latent tax debt. SumAll drives it. When flag 660000010 is X, SumAll locks the input fields and
 * fills them from forms 102, 535, 187, 196, 730 and 185; otherwise the user types them in. It then
 * derives the page-1 totals and calls Updatepage2, which runs two Fysiker calculations, one on
 * 660000018 and one on 660000019, and writes each result set into paired page-2 fields. Most
 * result fields the user has edited are kept unless flag 660005007 makes ResetValues clear those
 * edits first.
 */
using System.Linq;
using System.Windows;
using CoreCommonTypes;
using CoreDataBase;
using CoreFormMode;
using CommonWinSkattFunctions;
using WinSkattInfo;
using WinSkattMainClass;
using SkatteberakningMain;
using CoreFormModel;
using CoreSharedResources;

namespace WinSkatt
{
    /// <summary>
    /// The class has no fields of its own, so its methods share state only through the page's
    /// numeric fields, read and written via the base-class GetField/SetField family.
    /// </summary>
    public class P_BBLS : WinSkattFormWorksheet
    {
        public P_BBLS(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        // Get values from Näringsfastighetsblanketter
        public void GetValueFromNForms()
        {
            // Running totals, gathered from the first form-187 instance and every form-196,
            // form-730 and form-185 instance, and written to page fields at the end of the method.
            double periodise = 0;
            double expansionsmedel = 0;
            double imp = 0;
            double periodisx = 0;
            double expansionsmedelx = 0;
            double impx = 0;
            double perin = 0;
            double expansionsmedelin = 0;
            double imptg = 0;
            double expansionsmedelokning = 0;

            // Nothing is fetched unless 660000010 is X; otherwise the page fields keep the values
            // the user entered.
            if (IsXSet(660000010))
            {
                // Only the first form-187 instance is read; a mult number of 0 means the form does
                // not exist, and the block is skipped.
                long FARNo = GetFirstMultNoInForm(187);
                if (FARNo != 0)
                {
                    // The percentage field is turned into a fraction, e.g. 22 becomes 0.22; only
                    // when it is 0 do the X fields 660000016 or 660000017 pick a fallback of 0.25
                    // or 0.2.
                    double kalkylranta = GetField(187005070, FARNo) / 100;
                    if (GetField(187005070, FARNo) == 0 && GetXField(660000016, FARNo) == "X")
                    {
                        kalkylranta = 0.25;
                    }
                    else if (GetField(187005070, FARNo) == 0 && GetXField(660000017, FARNo) == "X")
                    {
                        kalkylranta = 0.2;
                    }
                    // Example: fields 066, 061 and 042 of 1000, 200 and 100 with a rate of 0.25
                    // give (700 × 0.75) + 50 + 30 = 605 when fields 072 and 073 hold 50 and 30.
                    periodise = periodise + ((GetField(187005066, FARNo) - GetField(187005061, FARNo) - GetField(187005042, FARNo)) * (1 - kalkylranta) + GetField(187005072, FARNo) + GetField(187005073, FARNo));
                    // Every form-730 instance is visited, but only those linked to this form-187
                    // instance are added; the form-196 loop below adds to the same five totals.
                    for (long NFRNo = GetFirstMultNoInForm(730); NFRNo != 0; NFRNo = GetNextMultNoInForm(730, NFRNo))
                    {
                        if (FormModel.IsLinkedTo(730, NFRNo, 187, FARNo))
                        {
                            impx = impx + GetField(730000011, NFRNo);
                            periodisx = periodisx + GetField(730000012, NFRNo);
                            expansionsmedelx = expansionsmedelx + GetField(730000013, NFRNo);
                            imp = imp + GetField(730000014, NFRNo);
                            imptg = imptg + GetField(730000050, NFRNo);
                        }
                    }
                    perin = perin + GetField(187005050, FARNo);
                    // The two X fields are always set as a pair, one marked and one cleared, so at
                    // most one of them holds X after this step.
                    if (IsXSet(187000023, FARNo))
                    {
                        SetField(660000016, null);
                        SetField(660000017, "X");
                    }
                    else
                    {
                        SetField(660000016, "X");
                        SetField(660000017, null);
                    }
                }
                // Unlike form 187, every form-196 instance is processed. Because each pass
                // rewrites 660000016 and 660000017, the last instance processed decides which flag
                // ends up set.
                FARNo = GetFirstMultNoInForm(196);
                while (FARNo != 0)
                {
                    double kalkylranta = GetField(196000046, FARNo) / 100;
                    if (GetField(196000046, FARNo) == 0 && GetXField(660000016, FARNo) == "X")
                    {
                        kalkylranta = 0.25;
                    }
                    else if (GetField(196000046, FARNo) == 0 && GetXField(660000017, FARNo) == "X")
                    {
                        kalkylranta = 0.2;
                    }
                    // Same shape as the form-187 formula, but with a single added field (048)
                    // instead of two.
                    periodise = periodise + ((GetField(196000045, FARNo) - GetField(196000042, FARNo) - GetField(196000041, FARNo)) * (1 - kalkylranta) + GetField(196000048, FARNo));
                    for (long NFRNo = GetFirstMultNoInForm(730); NFRNo != 0; NFRNo = GetNextMultNoInForm(730, NFRNo))
                    {
                        if (FormModel.IsLinkedTo(730, NFRNo, 196, FARNo))
                        {
                            impx = impx + GetField(730000011, NFRNo);
                            periodisx = periodisx + GetField(730000012, NFRNo);
                            expansionsmedelx = expansionsmedelx + GetField(730000013, NFRNo);
                            imp = imp + GetField(730000014, NFRNo);
                            imptg = imptg + GetField(730000050, NFRNo);
                        }
                    }
                    perin = perin + GetField(196000038, FARNo);
                    // Only form 196 contributes to this total; it is added to the form-185 total
                    // when 660000045 is written below.
                    expansionsmedelin = expansionsmedelin + GetField(196010048, FARNo);
                    if (IsXSet(196000011, FARNo))
                    {
                        SetField(660000016, null);
                        SetField(660000017, "X");
                    }
                    else
                    {
                        SetField(660000016, "X");
                        SetField(660000017, null);
                    }
                    FARNo = GetNextMultNoInForm(196, FARNo);
                }

                FARNo = GetFirstMultNoInForm(185);
                while (FARNo != 0)
                {
                    // Sums field 185000085 over every form-185 instance.
                    expansionsmedelokning = expansionsmedelokning + GetField(185000085, FARNo);
                    FARNo = GetNextMultNoInForm(185, FARNo);
                }
                SetField(660000018, periodise);
                SetField(660000025, expansionsmedel);
                SetField(660000028, impx);
                SetField(660000031, periodisx);
                SetField(660000034, expansionsmedelx);
                SetField(660000037, imp);
                SetField(660000040, imptg);
                SetField(660000043, perin);
                // These three derived fields are also recomputed in SumAll after this method
                // returns, so values the user changes on the page still flow into them.
                SetField(660000050, GetLoopValues(660000025, 660000043, 3));
                SetField(660000051, SumFields(new long[] { 660000026, 660000029, 660000032, 660000035, 660000038, 660000042, 660000044 }));
                SetField(660000041, GetField(660000050) - GetField(660000051));
                // 660000047 is zeroed here and rebuilt by SumAll from 045, 046 and 048.
                SetZeroField(new long[] { 660000045, 660000047 });
                SetField(660000045, expansionsmedelokning + expansionsmedelin);
            }
        }

        // Get values from other forms
        public void GetValuesFromMainForms()
        {
            if (IsXSet(660000010))
            {
                // Only instance 1 of form 102 is read: 660000015 takes one field, and 660005011
                // takes the sum of two others.
                if (FormExist(102, 1))
                {
                    SetField(660000015, GetField(102000960, 1));
                    SetField(660005011, GetField(102000033, 1) + GetField(102005080, 1));
                }
                // This block runs after the form-102 block, so a non-empty form-535 value replaces
                // the 660000015 taken from form 102.
                if (FormExist(535, 1))
                {
                    if (IsAnythingInField(535000066, 1))
                    {
                        SetField(660000015, GetField(535000066));
                    }
                }
            }
        }

        // Reset values
        public void ResetValues()
        {
            // While 660005007 is X, every call clears the user-changed marks and zeroes these
            // page-2 result fields, so Updatepage2 refills each of them from the calculation.
            // 660005007 itself is not cleared here.
            if (IsXSet(660005007))
            {
                SetUserChangedField(660005011, false);
                SetUserChangedField(660005012, false);
                SetUserChangedField(660005060, false);
                SetUserChangedField(660005061, false);
                SetUserChangedField(660005014, false);
                SetUserChangedField(660005015, false);
                SetUserChangedField(660005020, false);
                SetUserChangedField(660005021, false);
                SetUserChangedField(660005023, false);
                SetUserChangedField(660005024, false);
                SetUserChangedField(660005026, false);
                SetUserChangedField(660005027, false);
                SetUserChangedField(660005029, false);
                SetUserChangedField(660005032, false);
                SetUserChangedField(660005030, false);
                SetUserChangedField(660005033, false);
                SetUserChangedField(660005035, false);
                SetUserChangedField(660005036, false);
                SetUserChangedField(660005062, false);
                SetUserChangedField(660005063, false);
                // Zeroing comes after the marks are cleared, so these values are not treated as
                // user edits.
                SetZeroField(new long[] { 660005011, 660005012, 660005060, 660005061, 660005014, 660005015, 660005020, 660005021 });
                SetZeroField(new long[] { 660005023, 660005024, 660005026, 660005027, 660005029, 660005032, 660005030, 660005033, 660005035 });
                SetZeroField(new long[] { 660005036, 660005062, 660005063 });
            }
        }

        public override void SumAll()
        {
            // A user toggle of 660000010 zeroes the fetched fields once and clears the mark, so
            // the switch is handled only on the pass that follows the change.
            if (IsUserChangedField(660000010))
            {
                SetZeroField(new long[] { 660000015, 660000018, 660000019, 660000025, 660000028, 660000031, 660000034, 660000037, 660000040, 660000045, 660000046 });
                SetUserChangedField(660000010, false);
            }
            if (IsXSet(660000010))
            {
                // In automatic mode the input controls are locked and then refilled from the other
                // forms; in manual mode they are unlocked and keep their values.
                SetReadOnlyOnControls(true, true, new long[] { 660000015, 660000016, 660000017, 660000018, 660000019, 660000025, 660000028, 660000031, 660000034, 660000037, 660000040, 660000045 });
                GetValuesFromMainForms();
                GetValueFromNForms();
            }
            else
            {
                SetReadOnlyOnControls(false, false, new long[] { 660000015, 660000016, 660000017, 660000018, 660000019, 660000025, 660000028, 660000031, 660000034, 660000037, 660000040, 660000045 });
            }

            double t1 = 0;
            double ingAktBelopp = 0;

            // Example: 660000018 = 10000 and a seven-field sum of 4000 give 10000 + 4000 × 0.75 =
            // 13000 in 660000019, the amount the second calculation uses.
            t1 = GetField(660000018) + SumFields(new long[] { 660000026, 660000029, 660000032, 660000035, 660000038, 660000042, 660000046 }) * 0.75;
            SetField(660000019, t1);
            // Recomputed here as well as in GetValueFromNForms, so the totals also hold in manual
            // mode.
            SetField(660000050, GetLoopValues(660000025, 660000043, 3));
            SetField(660000051, SumFields(new long[] { 660000026, 660000029, 660000032, 660000035, 660000038, 660000042, 660000044 }));
            ingAktBelopp = GetField(660000050) - GetField(660000051);
            SetField(660000041, ingAktBelopp);

            // Hämta “utgående värde” från blankett 185, Lagstadgade och frivilligt avsatta expansionsmedel
            if (!IsUserChangedField(660000046) && FormExist(185, 1))
            {
                // The form-185 value is copied only while the user has not edited 660000046;
                // clearing the mark afterwards lets later passes keep overwriting it.
                this.SetField(660000046, GetField(185000087));
                this.SetUserChangedField(660000046, false);
            }

            //Kontroll av expansionsmedel
            if (GetField(660000046) > GetField(660000045))
            {
                // A decrease larger than 660000045 is rejected with a message and reset to zero,
                // which also keeps the sum on the next step from being pulled below 045 by 046.
                CoreSharedResources.Dialogs.QuickMessage.Show("Minskningen överstiger ingående värde för expansionsmedel", CoreSharedResources.Dialogs.QuickMessage.Image.Error);
                SetZeroField(new long[] { 660000046 });
            }

            // Hämta “utgående värde” från blankett 185, Ökat värde av expansionsmedel
            if (!IsUserChangedField(660000048) && FormExist(185, 1))
            {
                // Same rule as for 660000046: a user edit of 660000048 blocks the copy from form
                // 185.
                this.SetField(660000048, GetField(185000086));
                this.SetUserChangedField(660000048, false);
            }

            double ink = 0;
            // Example: 045 = 5000, 046 = 2000 and 048 = 1000 give 4000 in 660000047.
            ink = CTMath.PosValue(GetField(660000045) - GetField(660000046) + GetField(660000048));
            SetField(660000047, ink);
            // Page 2 is filled last because it reads 660000041, 660000047, 660000018 and
            // 660000019, all of which are set above.
            Updatepage2();
        }

        // Method for page 2
        public void Updatepage2()
        {
            // Återförd pweriodiseringsfond
            SetField(660005001, GetField(660000041));
            // 660005003 is written only at the end of this method, from the second run's
            // 660005042, so this line uses the rate stored on the previous pass unless the user
            // has entered one.
            SetField(660005002, GetField(660005001) * (GetField(660005003) / 100));

            // Avsättning till expansionsfond
            SetField(660005004, GetField(660000047));
            // Example: 660005004 = 10000 and 660005003 = 40 give 4000 − 2630 = 1370.
            SetField(660005005, CTMath.PosValue(GetField(660005004) * (GetField(660005003) / 100) - GetField(660005004) * 0.263));

            // ResetValues must run before the result fields are written: it clears their
            // user-changed marks, so every conditional write below fills them again.
            ResetValues();

            //Initialisera klasser - beräkningar
            Fysiker_Indata dataIn = new Fysiker_Indata();
            Fysiker_Utdata dataOut = new Fysiker_Utdata();
            // The first calculation uses the unweighted amount in 660000018; the second instance
            // further down uses 660000019.
            Fysiker physICCS = new Fysiker(dataIn, dataOut);

            if (dataIn != null && dataOut != null && physICCS != null)
            {
                // Taxpayer and municipal tax-rate data come from the application instance and are
                // the same for both calculations.
                dataIn.pNr = WinSkattMain.Instance.BasInfo.PersonNo;
                dataIn.kommun = ((WinSkattAppData)WinSkattMain.Instance.AppData).Kommun;
                dataIn.forsamling = ((WinSkattAppData)WinSkattMain.Instance.AppData).Forsamling;
                dataIn.kommunalSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).KommunSkatt;
                dataIn.forsamlingsSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).ForsamlingsSkatt;
                dataIn.begravningsSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).BegravningsSkatt;
                dataIn.inkomstTjanst = GetField(660000015);
                // Example: 660000015 = 300000 and 660000018 = 50000 give 350000 as this column's
                // income base.
                SetField(660005008, GetField(660000015) + GetField(660000018));
                // If neither 660000016 nor 660000017 holds X, none of these inputs is assigned and
                // Fysiker gets whatever Fysiker_Indata holds by default.
                if (GetXField(660000016) == "X")
                {
                    dataIn.aktivNVH = GetField(660000018);
                    dataIn.passivNVH = 0;
                    dataIn.inkomstAnstallning = GetField(660000015) + GetField(660000018);
                }
                if (GetXField(660000017) == "X")
                {
                    dataIn.aktivNVH = 0;
                    dataIn.passivNVH = GetField(660000018);
                    if (GetField(660000015) != 0)
                        dataIn.inkomstAnnatForvarv = GetField(660000015);
                    else
                        dataIn.inkomstAnnatForvarv = 0;
                }

                //Avdrag som hänförs till förvärvskällan
                dataIn.allmannaAvdrag = GetField(660005011);

                dataIn.okningExpansionsmedel = GetField(660000048);

                // Compute reads dataIn and fills dataOut; every dataOut value used below is read
                // only after this call.
                physICCS.Compute();

                // Pensionavgiften ska minskas 75 procent
                if (GetXField(660000017) != "X")
                {
                    // The pattern repeats for each result: copy the computed value unless the user
                    // changed it, then clear the mark so the next pass can update it again.
                    if (!IsUserChangedField(660005060))
                    {
                        SetField(660005060, dataOut.pensionsAvgift75Procent);
                        SetUserChangedField(660005060, false);
                    }
                }
                else
                {
                    SetZeroField(new long[] { 660005060 });
                }

                // Grundavdrag
                if (!IsUserChangedField(660005014))
                {
                    SetField(660005014, dataOut.grundAvdrag);
                    SetUserChangedField(660005014, false);
                }

                // Example: 350000 minus 5000 + 10000 + 20000 leaves 315000 in 660005017.
                SetField(660005017, CTMath.PosValue(GetField(660005008) - SumFields(new long[] { 660005060, 660005011, 660005014 })));

                //Kommunalskatt
                if (!IsUserChangedField(660005020))
                {
                    // Municipal tax is taken from the result only when 660005017 holds something;
                    // otherwise it is zeroed.
                    if (IsAnythingInField(660005017))
                        SetField(660005020, dataOut.KommunalSkatt);
                    else
                        SetZeroField(new long[] { 660005020 });

                    SetUserChangedField(660005020, false);
                }

                //Statlig skatt
                if (!IsUserChangedField(660005023))
                {
                    SetField(660005023, dataOut.statligInkomstSkatt);
                    SetUserChangedField(660005023, false);
                }

                // Fees from field 660005026 apply only when 660000016 is X, and wage tax
                // (660005029) only when 660000017 is X. The field that does not apply is zeroed,
                // so it adds nothing to the sum at 660005038.
                if (GetXField(660000016) == "X")
                {
                    if (!IsUserChangedField(660005026))
                    {
                        SetField(660005026, dataOut.egenAvgifter);
                        SetUserChangedField(660005026, false);
                    }
                }
                else
                {
                    SetZeroField(new long[] { 660005026 });
                }

                if (GetXField(660000017) == "X")
                {
                    if (!IsUserChangedField(660005029))
                    {
                        SetField(660005029, dataOut.loneSkatt);
                        SetUserChangedField(660005029, false);
                    }
                }
                else
                {
                    SetZeroField(new long[] { 660005029 });
                }

                if (!IsUserChangedField(660005032))
                {
                    SetField(660005032, dataOut.expansionsmedelsSkatt);
                    SetUserChangedField(660005032, false);
                }

                if (GetXField(660000017) != "X")
                {
                    if (!IsUserChangedField(660005035))
                    {
                        SetField(660005035, dataOut.pensionsAvgift);
                        SetUserChangedField(660005035, false);
                    }
                }
                else
                {
                    SetZeroField(new long[] { 660005035 });
                }

                if (!IsUserChangedField(660005062))
                {
                    SetField(660005062, dataOut.skatteReduktion);
                    SetUserChangedField(660005062, false);
                }
                // The total tax is the six tax fields minus the reduction in 660005062.
                SetField(660005038, SumFields(new long[] { 660005020, 660005023, 660005026, 660005029, 660005032, 660005035 }) - GetField(660005062));
                // Example: 105000 / 350000 × 100 = 30, stored in 660005041. A zero income base
                // gives 0 instead of a division by zero.
                if (GetField(660005008) != 0)
                    SetField(660005041, CTMath.PosValue(GetField(660005038) / GetField(660005008) * 100));
                else
                    SetField(660005041, 0);

                // At this point 660005042 still holds the previous pass's value, because the
                // second calculation below rewrites it.
                if (!IsUserChangedField(660005003))
                {
                    SetField(660005003, GetField(660005042));
                    SetUserChangedField(660005003, false);
                }
            }

            // Instans 2 - då det finns pensionsavgift som ska redovisas seperat
            Fysiker_Indata dataIn2 = new Fysiker_Indata();
            Fysiker_Utdata dataOut2 = new Fysiker_Utdata();
            // The second calculation works on 660000019 and also receives the decrease in
            // 660000046, which the first calculation never gets; its results go to the fields one
            // number above their first-run counterparts.
            Fysiker physICCS2 = new Fysiker(dataIn2, dataOut2);
            if (dataIn2 != null && dataOut2 != null && physICCS2 != null)
            {
                dataIn2.pNr = WinSkattMain.Instance.BasInfo.PersonNo;
                dataIn2.kommun = ((WinSkattAppData)WinSkattMain.Instance.AppData).Kommun;
                dataIn2.forsamling = ((WinSkattAppData)WinSkattMain.Instance.AppData).Forsamling;
                dataIn2.kommunalSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).KommunSkatt;
                dataIn2.forsamlingsSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).ForsamlingsSkatt;
                dataIn2.begravningsSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).BegravningsSkatt;
                dataIn2.inkomstTjanst = GetField(660000015);
                // Example: 660000015 = 300000 and 660000019 = 13000 give 313000 as the second
                // column's income base.
                SetField(660005009, GetField(660000015) + GetField(660000019));
                if (GetXField(660000016) == "X")
                {
                    dataIn2.aktivNVH = GetField(660000019);
                    dataIn2.passivNVH = 0;
                    dataIn2.inkomstAnstallning = GetField(660000015) + GetField(660000019);
                }
                if (GetXField(660000017) == "X")
                {
                    dataIn2.aktivNVH = 0;
                    dataIn2.passivNVH = GetField(660000019);
                    if (GetField(660000015) != 0)
                        dataIn2.inkomstAnnatForvarv = GetField(660000015);
                    else
                        dataIn2.inkomstAnnatForvarv = 0;
                }
                dataIn2.minskningExpansionsmedel = GetField(660000046);
                dataIn2.okningExpansionsmedel = GetField(660000048);
                // The general deduction for the second run is copied from the first before
                // Compute uses 660005012.
                if (!IsUserChangedField(660005012))
                {
                    SetField(660005012, GetField(660005011));
                    SetUserChangedField(660005012, false);
                }
                dataIn2.allmannaAvdrag = GetField(660005012);
                physICCS2.Compute();

                // Pensionavgiften ska minskas 75 procent
                if (GetXField(660000017) != "X")
                {
                    if (!IsUserChangedField(660005061))
                    {
                        SetField(660005061, dataOut2.pensionsAvgift75Procent);
                        SetUserChangedField(660005061, false);
                    }
                }
                else
                {
                    SetZeroField(new long[] { 660005061 });
                }

                // Grundavdrag
                if (!IsUserChangedField(660005015))
                {
                    SetField(660005015, dataOut2.grundAvdrag);
                    SetUserChangedField(660005015, false);
                }

                // Same deduction step as 660005017, applied to the second column's fields.
                SetField(660005018, CTMath.PosValue(GetField(660005009) - SumFields(new long[] { 660005012, 660005061, 660005015 })));
                if (!IsUserChangedField(660005021))
                {
                    if (IsAnythingInField(660005018))
                        SetField(660005021, dataOut2.KommunalSkatt);
                    else
                        SetZeroField(new long[] { 660005021 });

                    SetUserChangedField(660005021, false);
                }

                if (!IsUserChangedField(660005024))
                {
                    SetField(660005024, dataOut2.statligInkomstSkatt);
                    SetUserChangedField(660005024, false);
                }

                if (GetXField(660000016) == "X")
                {
                    if (!IsUserChangedField(660005027))
                    {
                        SetField(660005027, dataOut2.egenAvgifter);
                        SetUserChangedField(660005027, false);
                    }
                }
                else
                {
                    SetZeroField(new long[] { 660005027 });
                }

                if (GetXField(660000017) == "X")
                {
                    if (!IsUserChangedField(660005030))
                    {
                        SetField(660005030, dataOut2.loneSkatt);
                        SetUserChangedField(660005030, false);
                    }
                }
                else
                {
                    SetZeroField(new long[] { 660005030 });
                }

                if (!IsUserChangedField(660005033))
                {
                    SetField(660005033, dataOut2.expansionsmedelsSkatt);
                    SetUserChangedField(660005033, false);
                }

                if (GetXField(660000017) != "X")
                {
                    if (!IsUserChangedField(660005036))
                    {
                        SetField(660005036, dataOut2.pensionsAvgift);
                        SetUserChangedField(660005036, false);
                    }
                }
                else
                {
                    SetZeroField(new long[] { 660005036 });
                }

                // Skattereduktion
                if (!IsUserChangedField(660005063))
                {
                    SetField(660005063, dataOut2.skatteReduktion);
                    SetUserChangedField(660005063, false);
                }
                // Mirrors 660005038 for the second column, with the reduction taken from
                // 660005063.
                SetField(660005039, SumFields(new long[] { 660005021, 660005024, 660005027, 660005030, 660005033, 660005036 }) - GetField(660005063));
                // Example: 90000 / 313000 × 100 gives about 28.75 in 660005042; a zero base gives
                // 0.
                if (GetField(660005009) != 0)
                    SetField(660005042, CTMath.PosValue(GetField(660005039) / GetField(660005009) * 100));
                else
                    SetField(660005042, 0);

                // Overwrites 660005003 with the fresh 660005042, unless the user entered a rate;
                // 660005002 and 660005005 only pick it up on the next call.
                if (!IsUserChangedField(660005003))
                {
                    SetField(660005003, GetField(660005042));
                    SetUserChangedField(660005003, false);
                }
            }
            
            // Hjälptexter
            // Hjälptext 1 - Den latenta skatteskulden före återföring
            string tmp1 = "";
                // The first help text applies the first column's rate (660005041) to eight page-1
                // fields, subtracts 660000045 × 0.28, then passes the result through RoundDown and
                // PosValue and converts it to long. An empty string from LongToString clears the
                // text.
                tmp1 = FormatString.LongToString((long)CTMath.PosValue(CTMath.RoundDown(100, SumFields(new long[] { 660000025, 660000028, 660000031, 660000034, 660000037, 660000040, 660000043, 660000045 }) * (GetField(660005041) / 100)) - GetField(660000045) * 0.28));
                if (tmp1.Length != 0)
                    { SetField(660005045, "Den latenta skatteskulden före återföring är " + tmp1 + " kr"); }
                    else { SetField(660005045, ""); }

            // Hjälptext 2 - Den latenta skatteskulden efter återföring
            string tmp2 = "";
            // The second help text applies the second column's rate (660005042) to 660005001 +
            // 660005004 and subtracts 660005004 × 0.28.
            tmp2 = FormatString.LongToString((long)CTMath.PosValue(CTMath.RoundDown(100, (SumFields(new long[] { 660005001, 660005004 })) * (GetField(660005042) / 100)) - GetField(660005004) * 0.28));
            if (tmp2.Length != 0)
                { SetField(660005046, "Den latenta skatteskulden efter återföring är " + tmp2 + " kr"); }
                else { SetField(660005046, ""); }

            // Hjälptext 3 - Periodiseringsfond ska återföras med...
            string tmp3 = "";
            // The third help text shows the difference 660000025 − 660000026, passed through
            // RoundDown and PosValue.
            tmp3 = FormatString.LongToString((long)CTMath.PosValue(CTMath.RoundDown(100, (GetField(660000025) - GetField(660000026)))));
            if (tmp3.Length != 0)
                { SetField(660005047, "Periodiseringsfond måste återföras med " + tmp3 + " kr"); }
            else { SetField(660005047, ""); }
            }
        }
    }
