/*
 * Totals two groups of amount fields into column sums and group totals. Check box 650000023 then
 * decides which group total is copied into 650000025. Updatepage2 derives a second set of fields
 * from 650000025. When 650000050 or 650000051 is set, GetValueFromNForms fills the first group's
 * inputs by adding fields over every instance of form 187 or form 196, and SumAll locks those
 * inputs. PreProcessForm and the handlers for those two boxes import before totalling. Updatepage2
 * closes SumAll and every ProcessControl branch except 650000142, and calls SumLinkedForms for
 * forms 187 and 196 when 650000139 changes while 650000142 is set.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreMainForm;

namespace Forms
{
    public class P_BPN_1 : WinSkattFormWorksheet
    {

        public P_BPN_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Importing runs before SumAll so that the totals, 650000025 and the Updatepage2 fields
        /// are built from the amounts just pulled from forms 187 and 196.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            GetValueFromNForms();
            SumAll();
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        /// <summary>
        /// Each branch recomputes only what lies downstream of the edited control, then reapplies
        /// the 650000025 choice and Updatepage2. Order matters inside a branch because 650000011
        /// and 650000022 read the column sums written just before them.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 650000050:
                case 650000051:
                    {
                        // The user-changed flag lets SumAll tell a box the user has just cleared,
                        // so it can zero the imported inputs once.
                        SetUserChangedField(controlNo, true);
                        GetValueFromNForms();
                        SumAll();
                        break;
                    }
                case 650000024:
                case 650000023:
                    {
                        // After the pair is toggled, 650000025 takes 650000011 when 650000023 is
                        // marked and 650000022 otherwise, which also covers neither box being
                        // marked.
                        ToggleCheckBoxStatusX(controlNo, 650000023, 650000024);
                        if (GetXField(650000023) == "X")
                        {
                            SetField(650000025, GetField(650000011));
                        }
                        else
                        {
                            SetField(650000025, GetField(650000022));
                        }
                        Updatepage2();
                        break;
                    }
                case 650000001:
                case 650000003:
                case 650000005:
                case 650000007:
                case 650000009:
                    {
                        // 650000009 is one of the cases, so a value typed into it is replaced by
                        // the sum of the four inputs. The group total 650000011 is then rebuilt
                        // from 650000009 and 650000010.
                        SetField(650000009, CTMath.PosValue(SumFields(650000001, 650000003, 650000005, 650000007)));
                        SetField(650000011, CTMath.PosValue(SumFields(650000009, 650000010)));
                        if (GetXField(650000023) == "X")
                        {
                            SetField(650000025, GetField(650000011));
                        }
                        else
                        {
                            SetField(650000025, GetField(650000022));
                        }
                        Updatepage2();
                        break;
                    }
                case 650000002:
                case 650000004:
                case 650000006:
                case 650000008:
                case 650000010:
                    {
                        // Second column of the first group, mirroring the branch above: 650000010
                        // from the four inputs, then 650000011.
                        SetField(650000010, CTMath.PosValue(SumFields(650000002, 650000004, 650000006, 650000008)));
                        SetField(650000011, CTMath.PosValue(SumFields(650000009, 650000010)));
                        if (GetXField(650000023) == "X")
                        {
                            SetField(650000025, GetField(650000011));
                        }
                        else
                        {
                            SetField(650000025, GetField(650000022));
                        }
                        Updatepage2();
                        break;
                    }
                case 650000012:
                case 650000014:
                case 650000016:
                case 650000018:
                case 650000020:
                    {
                        // Second group, first column: 650000020 from its four inputs, then the
                        // group total 650000022 from 650000020 and 650000021.
                        SetField(650000020, CTMath.PosValue(SumFields(650000012, 650000014, 650000016, 650000018)));
                        SetField(650000022, CTMath.PosValue(SumFields(650000020, 650000021)));
                        if (GetXField(650000023) == "X")
                        {
                            SetField(650000025, GetField(650000011));
                        }
                        else
                        {
                            SetField(650000025, GetField(650000022));
                        }
                        Updatepage2();
                        break;
                    }
                case 650000013:
                case 650000015:
                case 650000017:
                case 650000019:
                case 650000021:
                    {
                        // Second group, second column: 650000021 from its four inputs, then
                        // 650000022 again.
                        SetField(650000021, CTMath.PosValue(SumFields(650000013, 650000015, 650000017, 650000019)));
                        SetField(650000022, CTMath.PosValue(SumFields(650000020, 650000021)));
                        if (GetXField(650000023) == "X")
                        {
                            SetField(650000025, GetField(650000011));
                        }
                        else
                        {
                            SetField(650000025, GetField(650000022));
                        }
                        Updatepage2();
                        break;
                    }
                case 650000011:
                    {
                        // A value typed into a group total does not stay, because it is recomputed
                        // from its two column sums.
                        SetField(650000011, CTMath.PosValue(SumFields(650000009, 650000010)));
                        if (GetXField(650000023) == "X")
                        {
                            SetField(650000025, GetField(650000011));
                        }
                        else
                        {
                            SetField(650000025, GetField(650000022));
                        }
                        Updatepage2();
                        break;
                    }
                case 650000022:
                    {
                        // Same for the second group total, rebuilt from 650000020 and 650000021.
                        SetField(650000022, CTMath.PosValue(SumFields(650000020, 650000021)));
                        if (GetXField(650000023) == "X")
                        {
                            SetField(650000025, GetField(650000011));
                        }
                        else
                        {
                            SetField(650000025, GetField(650000022));
                        }
                        Updatepage2();
                        break;
                    }
                case 650000025:
                    {
                        // A value typed into 650000025 is reset to 650000011 or 650000022 by the
                        // same check box rule.
                        if (GetXField(650000023) == "X")
                        {
                            SetField(650000025, GetField(650000011));
                        }
                        else
                        {
                            SetField(650000025, GetField(650000022));
                        }
                        Updatepage2();
                        break;
                    }
                // These are the fields Updatepage2 writes or reads. Edits to 650000136 or
                // 650000141 reach 650000139, 650000150 and 650000140, while the values that
                // Updatepage2 derives are rewritten.
                case 650000133:
                case 650000134:
                case 650000136:
                case 650000139:
                case 650000140:
                case 650000141:
                case 650000150:
                case 650000151:
                    {
                        Updatepage2();
                        break;
                    }
                case 650000142:
                    {
                        // Forms 187 and 196 are resummed only when the box is set; clearing it
                        // does nothing here.
                        if (IsXSet(controlNo))
                        {
                            SumLinkedForms(187, 650, false);
                            SumLinkedForms(196, 650, false);
                        }
                        break;
                    }
            }

            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // The choice argument is ignored, so every right click is handled as a button click on
            // the control.
            ProcessButtonClicked(controlNo);
            return 0;
        }

        public override void SumAll()
        {

            #region Summera

            // Inputs filled by import are read-only while their check box is set, so typed values
            // cannot replace the summed amounts.
            if (IsXSet(650000050))
            {
                SetReadOnlyOnControls(true, true, 650000001, 650000003, 650000005, 650000007);
            }
            else
            {
                SetReadOnlyOnControls(false, false, 650000001, 650000003, 650000005, 650000007);
            }

            if (IsXSet(650000051))
            {
                SetReadOnlyOnControls(true, true, 650000002, 650000004, 650000006, 650000008);
            }
            else
            {
                SetReadOnlyOnControls(false, false, 650000002, 650000004, 650000006, 650000008);
            }

            // Reached only after the user clears a box. The imported amounts are zeroed once, and
            // then the flag is reset so later passes keep what the user types into the unlocked
            // inputs.
            if ((!IsXSet(650000050)) & (IsUserChangedField(650000050)))
            {
                SetZeroField(650000001, 650000003, 650000005, 650000007);
                SetUserChangedField(650000050, false);
            }

            if ((!IsXSet(650000051)) & (IsUserChangedField(650000051)))
            {
                SetZeroField(650000002, 650000004, 650000006, 650000008, 650000010);
                SetUserChangedField(650000051, false);
            }

            // Column sums are written before the group totals that read them. Reordering these
            // lines would build 650000011 and 650000022 from stale sums.
            SetField(650000009, CTMath.PosValue(SumFields(650000001, 650000003, 650000005, 650000007)));
            SetField(650000010, CTMath.PosValue(SumFields(650000002, 650000004, 650000006, 650000008)));
            SetField(650000011, CTMath.PosValue(SumFields(650000009, 650000010)));
            SetField(650000020, CTMath.PosValue(SumFields(650000012, 650000014, 650000016, 650000018)));
            SetField(650000021, CTMath.PosValue(SumFields(650000013, 650000015, 650000017, 650000019)));
            SetField(650000022, CTMath.PosValue(SumFields(650000020, 650000021)));

            // For example, with 650000023 marked, 650000025 copies 650000011; unmarked, it copies
            // 650000022.
            if (GetXField(650000023) == "X")
            {
                SetField(650000025, GetField(650000011));
            }
            else
            {
                SetField(650000025, GetField(650000022));
            }

            Updatepage2();

            #endregion
        }

        /// <summary>
        /// Walks instances with GetFirstMultNoInForm and GetNextMultNoInForm until the number
        /// returned is 0, adding four fields per instance. With no instance the loop never runs and
        /// the inputs are set to 0. For example, two instances of form 187 holding 1000 and 500 in
        /// 187005075 give 650000001 = 1500. A box that is not set leaves its inputs as they are.
        /// </summary>
        public void GetValueFromNForms()
        {
            var Rsm = 0.0;
            var Rsf = 0.0;
            var Ssm = 0.0;
            var Ssf = 0.0;
            var Rrm = 0.0;
            var Rrf = 0.0;
            var Srm = 0.0;
            var Srf = 0.0;
            if (IsXSet(650000050))
            {
                var mult = GetFirstMultNoInForm(187);
                while (mult != 0)
                {
                    Rsm = Rsm + GetField(187005075, mult);
                    Ssm = Ssm + GetField(187005071, mult);
                    Rrm = Rrm + GetField(187005062, mult);
                    Srm = Srm + GetField(187005063, mult);
                    mult = GetNextMultNoInForm(187, mult);
                }
                SetField(650000001, Rsm);
                SetField(650000003, Ssm);
                SetField(650000005, Rrm);
                SetField(650000007, Srm);
            }
            if (IsXSet(650000051))
            {
                var mult = GetFirstMultNoInForm(196);
                while (mult != 0)
                {
                    Rsf = Rsf + GetField(196000049, mult);
                    Ssf = Ssf + GetField(196000047, mult);
                    Rrf = Rrf + GetField(196000026, mult);
                    Srf = Srf + GetField(196000027, mult);
                    mult = GetNextMultNoInForm(196, mult);
                }
                SetField(650000002, Rsf);
                SetField(650000004, Ssf);
                SetField(650000006, Rrf);
                SetField(650000008, Srf);
            }
        }


        /// <summary>
        /// Each line reads fields written above it. 650000133 copies 650000025. 650000134 applies
        /// CTMath.MinValue to 0.35 times 650000133 and 448000. 650000139 applies it to 650000141
        /// plus 650000136 and 650000134. 650000150 holds that same sum and 650000151 copies
        /// 650000134. 650000140 applies CTMath.PosValue to 650000150 minus 650000151. For example,
        /// 650000025 = 100000 passes 35000 and 448000 to MinValue.
        /// </summary>
        public void Updatepage2()
        {
            // The previous 650000139 is kept so the linked forms are resummed only when this pass
            // changes it.
            var beraknas = GetField(650000139);
            SetField(650000133, GetField(650000025));
            SetField(650000134, CTMath.MinValue(GetField(650000133) * 0.35, 448000));
            SetField(650000139, CTMath.MinValue((GetField(650000141) + GetField(650000136)), GetField(650000134)));
            SetField(650000150, GetField(650000141) + GetField(650000136));
            SetField(650000151, GetField(650000134));
            SetField(650000140, CTMath.PosValue(GetField(650000150) - GetField(650000151)));
            // Both conditions must hold: a changed 650000139 and a set 650000142.
            if ((beraknas != GetField(650000139)) & (IsXSet(650000142)))
            {
                SumLinkedForms(187, 650, false);
                SumLinkedForms(196, 650, false);
            }
        }
    }
}
