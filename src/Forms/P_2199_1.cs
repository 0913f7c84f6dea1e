/*
 * Worksheet page that works out a chain of amounts in SumAll from the user's inputs and
 * recalculates linked WS2102 forms when the final result changes. PreProcessForm sets the year
 * field, locks the result field ID_allvert, enables the two jump links only when the main form is
 * WS2102 or Unknown, and runs SumAll once so the page opens with current totals. ProcessControl
 * handles each edited control: it keeps checkbox groups exclusive, checks dates and percentages,
 * shows warnings for some amount entries, and reruns SumAll for every input that feeds the
 * calculation. ProcessLeftButtonClicked opens WS2102 at one fixed field for either link.
 */
using System.Windows;
using System.Windows.Controls;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreCommonTypes;
using CoreInfo;
using CoreSharedResources.Dialogs;
using CoreMainForm;
using CoreWarningManager;
using CoreFormModel;
using CoreCloudManager;
using System.Windows.Media.Animation;

namespace Forms
{
    public partial class P_2199_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_2199_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        #region Build In

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetBeskattningsAr(110000004, false);

            // ID_allvert is written by SumAll, so it is made read-only for the user.
            SetReadOnlyOnControl(C.ID_allvert, true, true);

            // The links to WS2102 are enabled when the page is opened under WS2102 or under no
            // known main form, and disabled for any other main form.
            if (GetMainForm() == MainForm.WS2102 || GetMainForm()==MainForm.Unknown)
            {
                base.EnableControls(true, C.ID_OpenB1, C.ID_Open2B);
                SetHyperlinkText(C.ID_OpenB1, "7.3");
                SetHyperlinkText(C.ID_Open2B, "7.3");
            }
            else
            {
                base.EnableControls(false, C.ID_OpenB1, C.ID_Open2B);
            }

            // Recalculates once on open so the derived fields match the stored inputs before the
            // user edits anything.
            SumAll();

            return RET_OK;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return RET_OK;
        }

        public override int ProcessControl(long controlNo)
        {

            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case C.ID_bostadsratt:
                case C.ID_fritidshus:
                case C.ID_alstergard_och_jaktratt:
                case C.ID_ratt_till_fangst_och_fiske:
                case C.ID_ovrigt:
                    {
                        // The five property-type checkboxes form one exclusive group. SumAll
                        // follows because ID_bostadsratt, ID_fritidshus and ID_ovrigt decide
                        // whether SumAll applies the 20 % share.
                        base.ToggleCheckBoxStatusX(controlNo, C.ID_bostadsratt, C.ID_fritidshus, C.ID_alstergard_och_jaktratt, C.ID_ratt_till_fangst_och_fiske, C.ID_ovrigt);
                        SumAll();
                    }
                    break;
                // These two controls are only checked as dates and do not feed SumAll.
                case 110000019:
                case 110000020:

                    base.CheckDate(controlNo);

                    break;
                case C.ID_avyttring:
                case C.ID_ej_avyttring:
                    {
                        base.ToggleCheckBoxStatusX(controlNo, C.ID_avyttring, C.ID_ej_avyttring);

                        // When "no disposal" ends up ticked, the year field is cleared. When
                        // "disposal" is ticked, the year is kept.
                        if (!IsXSet(C.ID_ej_avyttring)) break;
                        SetField(C.ID_uppgift_vilket_ar_aterlamnat, "", null);
                    }
                    break;
                case C.ID_uppgift_vilket_ar_aterlamnat:
                    {
                        // Editing the year field drives the pair of checkboxes. Any content ticks
                        // ID_avyttring and clears ID_ej_avyttring, and an empty field does the
                        // reverse, so the pair follows whether a year was given.
                        base.CheckDate(C.ID_uppgift_vilket_ar_aterlamnat, 0);

                        if (IsAnythingInField(C.ID_uppgift_vilket_ar_aterlamnat))
                        {
                            SetField(C.ID_avyttring, "X");
                            SetField(C.ID_ej_avyttring, "");
                        }
                        else
                        {
                            SetField(C.ID_avyttring, "");
                            SetField(C.ID_ej_avyttring, "X");
                        }
                            
                    }
                    break;

                case C.ID_intaktsbelopp_medlemskap:
                    // Warnings are shown only for a positive amount. They do not block the entry,
                    // and SumAll runs in every case. The second warning fires when ID_intakt is 0
                    // but an amount from ID_intakt_fran_2199_2 exists.
                    if (GetField(C.ID_intaktsbelopp_medlemskap) > 0)
                    {
                        if (GetField(C.ID_intakt) > 0 && !IsXSet(C.ID_alstergard_och_jaktratt))
                        {
                            QuickMessage.Show("Bostadsrätt ej förkryssat.", QuickMessage.Image.Exclamation);
                        }
                        else
                            if (GetField(C.ID_intakt) == 0 && GetField(C.ID_intakt_fran_2199_2) > 0)
                        {
                            QuickMessage.Show("Ej inmatning vid avyttring av alster.", QuickMessage.Image.Exclamation);
                        }

                    }
                    SumAll();
                    break;

                case C.ID_intaktsbelopp_aktier_i_fastighet:
                    if (GetField(C.ID_intaktsbelopp_aktier_i_fastighet) > 0)
                    {
                        if (GetField(C.ID_intakt) > 0 && !IsXSet(C.ID_ratt_till_fangst_och_fiske))
                        {
                            QuickMessage.Show("Hyresrätt ej förkryssat.", QuickMessage.Image.Exclamation);
                        }
                        else
                            if (GetField(C.ID_intakt) == 0 && GetField(C.ID_intakt_fran_2199_2) > 0)
                        {
                            QuickMessage.Show("Ej inmatning vid avyttring av alster.", QuickMessage.Image.Exclamation);
                        }
                            }
                    SumAll();
                    break;

                case C.ID_forsaljningsvarde:
                    // Only one check applies here: no own income while ID_intakt_fran_2199_2 is
                    // positive.
                    if (GetField(C.ID_forsaljningsvarde) > 0)
                    {
                        if (GetField(C.ID_intakt) == 0 && GetField(C.ID_intakt_fran_2199_2) > 0)
                        {
                            QuickMessage.Show("Ej inmatning vid avyttring av alster.", QuickMessage.Image.Exclamation);
                        }                         
                    }
                    SumAll();
                    break;

                case C.ID_andel_i_overskott:
                case C.ID_ovrigt_allvert:
                    {
                        // CheckPercent validates the entry before SumAll divides it by 100 to use
                        // it as a share.
                        base.CheckPercent(controlNo);

                        SumAll();
                    }
                    break;

                // Inputs and intermediate results of the calculation. Editing any of them reruns
                // SumAll.
                case C.ID_intakt:
                case C.ID_intakt_fran_2199_2:
                case C.ID_summa:
                case C.ID_kommunalt_foretagarstod:
                case C.ID_intaktsbelopp_for_alstergard:
                case C.ID_natt_forpaktningstid:
                case C.ID_landskapa_ich_djurskodsel:
                case C.ID_arealen:
                    {
                        SumAll();
                    }
                    break;

                case C.ID_forening_forsamling:
                case C.ID_frivillig_hjalporganisation:
                    {
                        // Exclusive pair that does not feed the totals, so SumAll is not called.
                        base.ToggleCheckBoxStatusX(controlNo, C.ID_forening_forsamling, C.ID_frivillig_hjalporganisation);
                    }
                    break;

                case C.ID_trossamfund:
                case C.ID_annan_samfallighet:
                    {
                        // Another exclusive pair that does not feed the totals.
                        base.ToggleCheckBoxStatusX(controlNo, C.ID_trossamfund, C.ID_annan_samfallighet);
                    }
                    break;

                default:
                    break;
            }

            return RET_OK;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            if (controlNo == C.ID_OpenB1 || controlNo == C.ID_Open2B)
            {
                // Both links open WS2102 at the same field.
                WinSkattMain.Instance.ShowForm(MainForm.WS2102, 0, MainForm.ControlNoToFieldNo(102000046), 1);
            }

            return RET_OK;
        }

        #endregion

        #region Overrides: SumAll
        /// <summary>
        /// Steps run in a fixed order, and each reads fields written by earlier steps. Moving a
        /// step would make it read stale values.
        /// </summary>
        public override void SumAll()
        {
            // Holds the previous result so the end of the method can tell whether linked forms
            // need recalculating.
            double oldSum = GetField(C.ID_allvert);

            // Automatic value is ID_landskapa_ich_djurskodsel × ID_arealen (e.g. 50 × 10 = 500)
            // unless the user typed their own. The flag is cleared after SetField so the value
            // stays automatic and is recalculated on the next run.
            if (!IsUserChangedField(C.ID_kommunalt_foretagarstod))
            {
                SetField(C.ID_kommunalt_foretagarstod, GetField(C.ID_landskapa_ich_djurskodsel) * GetField(C.ID_arealen));                
                SetUserChangedField(C.ID_kommunalt_foretagarstod, false);
            }
            // The difference is passed through CTMath.PosValue. ID_beslutad_andel then treats
            // ID_andel_i_overskott as a percent, e.g. 10 000 × 25 / 100 = 2 500.
            SetField(C.ID_justeratt_forsaljningsvarde, CTMath.PosValue(GetField(C.ID_kommunalt_foretagarstod) - GetField(C.ID_forsaljningsvarde)));
            SetField(C.ID_beslutad_andel, GetField(C.ID_justeratt_forsaljningsvarde) * (GetField(C.ID_andel_i_overskott) / 100));

            // Same override rule: ID_intaktsbelopp_for_alstergard × ID_natt_forpaktningstid unless
            // the user changed ID_intakt.
            if (!IsUserChangedField(C.ID_intakt))
            {
                SetField(C.ID_intakt, GetField(C.ID_intaktsbelopp_for_alstergard) * GetField(C.ID_natt_forpaktningstid));                
                SetUserChangedField(C.ID_intakt, false);
            }

            SetField(C.ID_sum, SumFields(C.ID_intakt, C.ID_intakt_fran_2199_2));

            // CTMath.MinValue of 40 000 and the sum. For example, a sum of 55 000 gives 40 000,
            // while 30 000 stays 30 000.
            SetField(C.ID_intakt_fran_2199_3, CTMath.MinValue(40000, GetField(C.ID_sum)));



            // The 20 % share of ID_intakt applies only when ID_bostadsratt, ID_fritidshus or
            // ID_ovrigt is ticked. Otherwise the share is 0.
            if (GetXField(C.ID_bostadsratt) == "X" || GetXField(C.ID_fritidshus) == "X" || GetXField(C.ID_ovrigt) == "X")
            {
                ConstMultiply(C.ID_ovrigt_andel_i_allvert, C.ID_intakt, 0.20);
            } else
            {
                SetField(C.ID_ovrigt_andel_i_allvert, 0);
            }               

            // ID_sum minus the capped amount, the 20 % share and the two entered amounts, e.g. 55
            // 000 − (40 000 + 2 000 + 3 000 + 0) = 10 000. Then ID_allvert = 10 000 × 30 / 100 = 3
            // 000.
            SetField(C.ID_summa, CTMath.PosValue(GetField(C.ID_sum) - SumFields(C.ID_intakt_fran_2199_3, C.ID_ovrigt_andel_i_allvert, C.ID_intaktsbelopp_medlemskap, C.ID_intaktsbelopp_aktier_i_fastighet)));
            SetField(C.ID_allvert, GetField(C.ID_summa) * (GetField(C.ID_ovrigt_allvert) / 100));
            

            // With a positive total, this condition holds only when the entered percentage is
            // above 100.
            if (GetField(C.ID_allvert) > GetField(C.ID_summa))
            {
                QuickMessage.Show(@"Den skatteskyldiges andel överstiger den totala andelen.", QuickMessage.Image.Exclamation);

                SetField(C.ID_allvert, GetField(C.ID_summa) * (GetField(C.ID_ovrigt_allvert) / 100));
            }

            // Linked WS2102 forms are recalculated only when the result actually changed, so
            // repeated SumAll runs with the same outcome start no recalculation elsewhere.
            if (oldSum != GetField(C.ID_allvert))
            {
                SumLinkedForms(MainForm.WS2102, 110, false);
            }
        }
        #endregion
    }
}
