/*
 * Computes a provision worksheet: a base (Ctrl50_1Debit + Ctrl50_2Debit), its 30 percent ceiling,
 * the provision actually taken and the remainder, then spreads Ctrl50_2Debit as reversals across
 * six earlier-year rows and totals opening, reversed and closing balances. SumAll must run before
 * SetPFond, because SumAll pulls, caps and derives Ctrl50_2Debit, which SetPFond then allocates.
 * When the worksheet is linked to an NE or N3A form, SumAll pushes Field50_60Credit into that form
 * and, if Ctrl50_Transfer is checked, reads the base values back from it and locks them. Edits
 * re-run both methods and may recalculate forms 660 and 185 through template forms. A context menu
 * and a popup hyperlink write the maximum provision and open the linked form.
 */
using CommonWinSkattFunctions;
using CoreMainForm;
using CoreInfo;
using CoreFileSerializer;
using CoreFormModel;
using WinSkattMainClass;
using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using System.Windows.Controls;
using System.Windows.Media;

namespace Forms
{
    public class P_BPF_1 : WinSkattFormWorksheet
    {
        /// <summary>
        /// This worksheet's own form number, used in IsLinkedTo checks. The control constants below
        /// carry their form number in their leading digits, as do those of forms 187 and 196.
        /// </summary>
        private const long CurForm = 730;
        /// <summary>
        /// CheckIfLinked looks for a linked NE or N3A form only when GetMainForm() returns this
        /// number.
        /// </summary>
        private const long PROG_NE = 102;
        private const long BPR_NE_1 = 187;
        private const long BPR_N3A_1 = 196;
        /// <summary>
        /// Target controls that ShowForm jumps to in the NE or N3A form chosen from the hyperlink
        /// menu.
        /// </summary>
        private const long BPR_NE_7 = 187000012;
        private const long N3A_1_1 = 196000001;
        /// <summary>
        /// Fields in the linked NE or N3A form that receive Field50_60Credit in SumAll and are read
        /// back into Ctrl50_2Debit when transfer is on.
        /// </summary>
        private const long FIELD_NE1_WITH_PFOND_ADD = 187005042;
        private const long FIELD_N3A_WITH_PFOND_ADD = 196000041;
        /// <summary>
        /// Hyperlink whose text "NE/N3A" is split on '/' to pick the form to open.
        /// </summary>
        private const long CTRL_PFOND_HYPERLINK = 730000902;
        /// <summary>
        /// When checked on a linked worksheet, SumAll fills Ctrl50_1Debit, Ctrl50_2Debit and
        /// Ctrl50_7Debit from the linked form and makes them read-only.
        /// </summary>
        private const long Ctrl50_Transfer = 730000920;
        /// <summary>
        /// Checkbox that cannot stay checked while the worksheet is linked to any N3A instance.
        /// </summary>
        private const long Ctrl50_50 = 730000921;
        private const long Ctrl50_1Debit = 730000005;
        private const long Ctrl50_2Debit = 730000006;
        private const long Ctrl50_6Debit = 730000007;
        private const long Ctrl50_7Debit = 730000008;
        private const long Ctrl50_9 = 730000009;
        private const long Field50_11Credit = 730000011;
        private const long Field50_12Credit = 730000012;
        private const long Field50_13Credit = 730000013;
        private const long Field50_14Credit = 730000014;
        private const long Field50_15 = 730000015;
        private const long Field50_16Credit = 730000016;
        private const long Field50_8 = 730000017;
        private const long Field50_24Debit = 730000024;
        private const long Field50_25Debit = 730000025;
        private const long Field50_26Debit = 730000026;
        private const long Field50_27Debit = 730000027;
        private const long Field50_28Debit = 730000028;
        private const long Field50_29 = 730000029;
        private const long Field50_30 = 730000030;
        private const long Field50_31 = 730000031;
        private const long Field50_32 = 730000032;
        private const long Field50_33 = 730000033;
        private const long Field50_34 = 730000034;
        private const long Field50_35 = 730000035;
        private const long Field50_50Credit = 730000050;
        private const long Field50_51Debit = 730000051;
        private const long Field50_52Debit = 730000052;
        private const long Field50_60Credit = 730000060;
        private const long Field50_61Debit = 730000061;
        private const long Field50_62Debit = 730000062;

        public P_BPF_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Recalculates, enforces the Ctrl50_50 rule without a message, and builds the hyperlink
        /// popup with labels that depend on whether each target form exists.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // SumAll first, so that SetPFond allocates the already capped Ctrl50_2Debit.
            SumAll();
            SetPFond();
            if (IsXSet(Ctrl50_50))
            {
                // GetNextMultNoInForm returns 0 after the last instance. There is no break, so
                // each linked instance clears the box again.
                for(long multNo=GetFirstMultNoInForm(BPR_N3A_1);multNo!=0;multNo=GetNextMultNoInForm(BPR_N3A_1,multNo))
                {
                    if (FormModel.IsLinkedTo(CurForm,GetMultNo(),BPR_N3A_1,multNo))
                    {
                        CheckBoxSetStatus(Ctrl50_50,false);
                    }
                }
            }
            // ProcessRightMouseButtonDown splits this text on '/' and uses index 0 for NE and
            // index 1 for N3A, so the order must match the menu entries below.
            SetHyperlinkText(CTRL_PFOND_HYPERLINK, "NE/N3A");

            string link1, link2;

            // The label offers to create the form when it has no instance and to go to it
            // otherwise. The same choice is made for N3A below.
            if (!FormExist(BPR_NE_1))
                link1 = "Skapa ny bilaga NE";
            else
                link1 = "Gå till bilaga NE";

            if (!FormExist(BPR_N3A_1))
                link2 = "Skapa ny bilaga N3A";
            else
                link2 = "Gå till bilaga N3A";

            // ProcessRightMouseButtonDown treats choice 1 as NE and any other choice as N3A, so
            // link1 must stay first.
            InitializePopupMenu(0, 0, ToArray(new[] { link1, link2 }), true,new long[]{CTRL_PFOND_HYPERLINK});

            // The entry for this menu comes from ProcessDynamicContextPopUpMenuItems.
            InitializePopupMenu(Ctrl50_7Debit);

            return (int)CWarning.NoError;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return (int)CWarning.NoError;
        }
        /// <summary>
        /// Each handled edit re-runs SumAll then SetPFond. The branches differ only in extra work.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                // Changes to these credit rows also refresh form 660, instance 1. Its template
                // form is built, then PreProcessForm and SumAll are run on it.
                case Field50_11Credit:
                case Field50_12Credit:
                case Field50_13Credit:
                case Field50_14Credit:
                case Field50_50Credit:
                    SumAll();
                    SetPFond();
                    if (FormExist(660))
                    {
                        Form of = FormModel.GetForm(660, 1);
                        FormControlEvent nf = WinSkattMain.Instance.CreateTemplateForm(of.GetFirstPageNo(), of.MultNo);
                        nf.PreProcessForm();
                        nf.SumAll();
                    }
                    break;
                // These inputs only recalculate this worksheet.
                case Ctrl50_1Debit:
                case Ctrl50_2Debit:
                case Ctrl50_6Debit:
                case Ctrl50_7Debit:
                case Field50_15:
                case Field50_16Credit:
                case Field50_24Debit:
                case Field50_25Debit:
                case Field50_26Debit:
                case Field50_27Debit:
                case Field50_28Debit:
                case Field50_29:
                case Field50_30:
                case Field50_31:
                case Field50_32:
                case Field50_33:
                case Field50_34:
                case Field50_35:
                case Field50_51Debit:
                case Field50_52Debit:
                    SumAll();
                    SetPFond();
                    break;
                // Unchecking unlocks the three controls and restores the blue border on
                // Ctrl50_7Debit. Checking locks them, and SumAll then loads the linked form's
                // values.
                case Ctrl50_Transfer:
                    if (!IsXSet(Ctrl50_Transfer))
                    {
                        SetReadOnlyOnControls(false,false,Ctrl50_1Debit,Ctrl50_2Debit,Ctrl50_7Debit);
                        TextBox tbox = GetControlObject(Ctrl50_7Debit,null) as TextBox;
                        if (tbox != null)
                        {
                            // Opaque blue, the same border SumAll sets whenever the controls are
                            // unlocked.
                            tbox.BorderBrush = new SolidColorBrush(Color.FromArgb(255,0,0,255));
                            UpdateCtrls();
                        }

                    }
                    else
                    {
                        SetReadOnlyOnControls(true, true, Ctrl50_1Debit, Ctrl50_2Debit, Ctrl50_7Debit);
                    }
                    SumAll();
                    SetPFond();
                    break;
                // Checking Ctrl50_50 while linked to an N3A instance is undone, with a warning
                // that transfer is not possible.
                case Ctrl50_50:
                    if (IsXSet(Ctrl50_50))
                    {
                        for (long multNo = GetFirstMultNoInForm(BPR_N3A_1); multNo != 0; multNo = GetNextMultNoInForm(BPR_N3A_1, multNo))
                        {
                            if (FormModel.IsLinkedTo(CurForm, GetMultNo(), BPR_N3A_1, multNo))
                            {
                                CheckBoxSetStatus(Ctrl50_50, false);
                                QuickMessage.Show("BPF är kopplad till N3A, överföring till BRE är ej möjlig.", "Nordtax 2017.7.103",
                                                   QuickMessage.Type.OK, QuickMessage.Image.Warning, false, "");
                            }
                        }
                    }
                    break;
            }
            return (int)CWarning.NoError;
        }
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // Choosing "set maximum provision" writes the provision directly, as 30 percent of the
            // non-negative base. This is done only when values are not being taken from a linked form. Unlike
            // Field50_8, this figure is not rounded.
            ProcessButtonClicked(controlNo);
            // Worked example: Ctrl50_6Debit = 100000 gives Ctrl50_7Debit = 30000, Ctrl50_9 = 70000
            // and Field50_62Debit = 30000.
            if (controlNo == Ctrl50_7Debit)
            {
                if (!IsXSet(Ctrl50_Transfer))
                {
                    SetField(Ctrl50_7Debit, CTMath.PosValue(GetField(Ctrl50_6Debit)) * 0.3);
                    SetField(Ctrl50_9, CTMath.PosValue(GetField(Ctrl50_6Debit) - GetField(Ctrl50_7Debit)));
                    SetField(Field50_62Debit, GetField(Ctrl50_7Debit));
                }
                // Runs even when transfer is on, so SumAll and SetPFond still recompute from
                // whatever Ctrl50_7Debit now holds.
                ProcessControl(controlNo);
            }
            else if (controlNo == CTRL_PFOND_HYPERLINK)
            {
                // The "NE/N3A" text becomes ["NE", "N3A"]. GetFormNoFromHyperlinkText turns the
                // chosen part into a form number.
                string[] hyperlink = GetHyperlinkText(controlNo).Split('/');
                long linkTo = 0, formNo = 0;
                if (choice == 1)
                {
                    linkTo = BPR_NE_7;
                    formNo = GetFormNoFromHyperlinkText(hyperlink[0]);
                }
                else
                {
                    linkTo = N3A_1_1;
                    formNo = GetFormNoFromHyperlinkText(hyperlink[1]);
                }

                // By default, a new instance is opened at the first free instance number.
                long multno = GetFirstFreeMultNoInForm(formNo);
                Form fr = FormModel.GetForm(FormNo, MultNo);
                bool exist = FormExist(formNo);
                // A form that is not the main form may have several instances, so the search looks
                // for the one linked to this worksheet.
                if (exist && !ApplicationInfo.FormInfo.IsMainForm(formNo)) // Kolla alla rader för blanketten
                {
                    exist = false;
                    long k = GetFirstMultNoInForm(formNo);
                    while (k != 0)
                    {
                        if (FormModel.IsLinkedTo(FormNo, MultNo, formNo, k))
                        {
                            multno = k;
                            exist = true;
                            break;
                        }
                        k = GetNextMultNoInForm(formNo, k);
                    }
                    // If no instance is linked, a form that allows several instances opens its
                    // first existing instance instead of a new one once the first free number is
                    // above 1.
                    if (!exist && ApplicationInfo.FormInfo.IsMultiple(formNo) && (multno > 1))
                        multno = GetFirstMultNoInForm(formNo);
                }
                // The control constant is converted to a field number so that ShowForm can place
                // the cursor there.
                WinSkattMain.Instance.ShowForm(formNo, 0, MainForm.ControlNoToFieldNo(linkTo), multno);
            }
            

            return (int)CWarning.NoError;
        }

        /// <summary>
        /// Sets the ref outputs only when a link is found, so callers must initialize them. Only
        /// the first NE instance is tested. Every N3A instance is then tested, and a later match
        /// overwrites an earlier NE or N3A match, so the last linked N3A wins.
        /// </summary>
        public void CheckIfLinked(ref long fatherForm, ref long fatherMultNo, ref bool hasFather)
        {
            if (GetMainForm() == PROG_NE)
            {
                long formNo = BPR_NE_1;
                long multNo = GetFirstMultNoInForm(formNo);
                if (multNo != 0 && FormModel.IsLinkedTo(CurForm, GetMultNo(), formNo, multNo))
                {
                    fatherForm = formNo;
                    fatherMultNo = multNo;
                    hasFather = true;
                }

                formNo = BPR_N3A_1;
                multNo = GetFirstMultNoInForm(formNo);
                while (multNo != 0)
                {
                    if (FormModel.IsLinkedTo(CurForm, GetMultNo(), formNo, multNo))
                    {
                        fatherForm = formNo;
                        fatherMultNo = multNo;
                        hasFather = true;
                    }
                    multNo = GetNextMultNoInForm(formNo, multNo);
                }
            }
        }


        /// <summary>
        /// Keeps controlNo1 at min(value, controlNo2) unless the user has entered a value inside
        /// the limits. A negative entry, an entry above value, or an entry above controlNo2 drops
        /// the user-changed flag and is overwritten. Example: value 40000 and controlNo2 25000 give
        /// 25000. A user entry of 10000 is kept.
        /// </summary>
        public void SetDefaultValue(long controlNo1, long controlNo2, double value)
        {
            if ((GetField(controlNo1) < 0 || GetField(controlNo1) > value) ||
                (GetField(controlNo2) < GetField(controlNo1)))
            {
                SetUserChangedField(controlNo1, false);
            }
            if (!IsUserChangedField(controlNo1))
            {
                SetField(controlNo1, CTMath.MinValue(value, GetField(controlNo2)));
            }
        }
        /// <summary>
        /// The old totals are kept so that form 185 is only refreshed when a total actually
        /// changes.
        /// </summary>
        public void SetPFond()
        {
            double fBalans = GetField(Field50_15);
            double fUtgaendeBalans = GetField(Field50_35);

            // Each row takes what remains of Ctrl50_2Debit after the rows before it, capped by its
            // own opening balance. Order matters because each line reads the results of the
            // earlier lines. Example: Ctrl50_2Debit 50000, Field50_16Credit 30000,
            // Field50_11Credit 40000 give 24 = 30000, 25 = 20000, and 0 for the rest.
            SetDefaultValue(Field50_24Debit, Field50_16Credit, CTMath.PosValue(GetField(Ctrl50_2Debit)));
            SetDefaultValue(Field50_25Debit, Field50_11Credit, CTMath.PosValue(GetField(Ctrl50_2Debit) - GetField(Field50_24Debit)));
            SetDefaultValue(Field50_26Debit, Field50_12Credit, CTMath.PosValue(GetField(Ctrl50_2Debit) - GetField(Field50_24Debit) - GetField(Field50_25Debit)));
            SetDefaultValue(Field50_27Debit, Field50_13Credit, CTMath.PosValue(GetField(Ctrl50_2Debit) - GetField(Field50_24Debit) - GetField(Field50_25Debit) - GetField(Field50_26Debit)));
            SetDefaultValue(Field50_28Debit, Field50_14Credit, CTMath.PosValue(GetField(Ctrl50_2Debit) - GetField(Field50_24Debit) - GetField(Field50_25Debit) - GetField(Field50_26Debit) - GetField(Field50_27Debit)));
            SetDefaultValue(Field50_51Debit, Field50_50Credit, CTMath.PosValue(GetField(Ctrl50_2Debit) - GetField(Field50_24Debit) - GetField(Field50_25Debit) - GetField(Field50_26Debit) - GetField(Field50_27Debit) - GetField(Field50_28Debit)));

            // Remaining balance per row: opening credit minus amount reversed.
            SetField(Field50_30, Diff(Field50_16Credit, Field50_24Debit));
            SetField(Field50_31, Diff(Field50_11Credit, Field50_25Debit));
            SetField(Field50_32, Diff(Field50_12Credit, Field50_26Debit));
            SetField(Field50_33, CTMath.PosValue(GetField(Field50_13Credit) - GetField(Field50_27Debit)));
            SetField(Field50_34, GetField(Field50_14Credit) - GetField(Field50_28Debit));
            SetField(Field50_52Debit, GetField(Field50_50Credit) - GetField(Field50_51Debit));


            // Mirrors the provision taken this year into the closing column. SumAll does the same.
            SetField(Field50_62Debit, GetField(Ctrl50_7Debit));
            // The totals include row 60/61/62 (this year's provision), unlike the Ctrl50_2Debit
            // cap in SumAll.
            SetField(Field50_15, SumFields(Field50_16Credit, Field50_11Credit, Field50_12Credit, Field50_13Credit, Field50_14Credit, Field50_50Credit, Field50_60Credit));
            SetField(Field50_29, SumFields(Field50_24Debit, Field50_25Debit, Field50_26Debit, Field50_27Debit, Field50_28Debit, Field50_51Debit, Field50_61Debit));
            SetField(Field50_35, SumFields(Field50_30, Field50_31, Field50_32, Field50_33, Field50_34, Field50_52Debit, Field50_62Debit));
            if ((fBalans != GetField(Field50_15)) || (fUtgaendeBalans != GetField(Field50_35)))
            {
                // Refreshes form 185, instance 1, by running PreProcessForm and SumAll on its
                // template form.
                if (FormExist(185, 1))
                {
                    Form fr = FormModel.GetForm(185, 1);
                    FormControlEvent uf = WinSkattMain.Instance.CreateTemplateForm(fr.GetFirstPageNo(), fr.MultNo);
                    uf.PreProcessForm();
                    uf.SumAll();
                }
            }

        }

        /// <summary>
        /// Syncs with the linked form, derives the base, ceiling and remainder, then warns about
        /// reversals that exceed limits. It shows messages but does not correct the debit rows;
        /// SetPFond does that.
        /// </summary>
        public override void SumAll()
        {
            bool hasFather = false;
            long fatherForm=0, fatherMultNo=0;
            CheckIfLinked(ref fatherForm, ref fatherMultNo, ref hasFather);
            if (hasFather)
            {
                // A non-zero Field50_60Credit is moved into the linked form's add field and then
                // zeroed, so it is passed on once.
                if (GetField(Field50_60Credit)!=0)
                {
                    if (fatherForm==BPR_NE_1)
                    {
                        SetField(FIELD_NE1_WITH_PFOND_ADD, GetField(Field50_60Credit),fatherMultNo);
                    }
                    else if (fatherForm == BPR_N3A_1)
                    {
                        SetField(FIELD_N3A_WITH_PFOND_ADD, GetField(Field50_60Credit), fatherMultNo);
                    }
                    SetField(Field50_60Credit,0);
                }

            }
            // Unless IsFarProcess is set, the field is zeroed even when no linked form exists.
            if (!IsFarProcess && GetField(Field50_60Credit) != 0)
            {
                SetField(Field50_60Credit, 0);
            }

            // With transfer on, the base values come from the linked form. Otherwise, including
            // transfer on without a link, the controls are editable.
            if (hasFather && IsXSet(Ctrl50_Transfer))
            {
                SetReadOnlyOnControls(true, true, Ctrl50_1Debit, Ctrl50_2Debit, Ctrl50_7Debit);
                if (fatherForm == BPR_NE_1)
                {
                    SetField(Ctrl50_1Debit, GetField(187005037, fatherMultNo) - GetField(187005040, fatherMultNo) + GetField(187005041, fatherMultNo));
                    SetField(Ctrl50_2Debit, GetField(FIELD_NE1_WITH_PFOND_ADD, fatherMultNo));
                    SetField(Ctrl50_7Debit, GetField(187005050, fatherMultNo));
                }
                else if (fatherForm == BPR_N3A_1)
                {
                    SetField(Ctrl50_1Debit, GetField(196000052, fatherMultNo));
                    SetField(Ctrl50_2Debit, GetField(FIELD_N3A_WITH_PFOND_ADD, fatherMultNo));
                    SetField(Ctrl50_7Debit, GetField(196000038, fatherMultNo));
                }
            }
            else
            {
                SetReadOnlyOnControls(false, false, Ctrl50_1Debit, Ctrl50_2Debit, Ctrl50_7Debit);
                TextBox tbox = GetControlObject(Ctrl50_7Debit, null) as TextBox;
                if (tbox != null)
                {
                    tbox.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 255));
                    UpdateCtrls();
                }

            }

            // Caps the reversal at the sum of the six opening balances, excluding row 60. Example:
            // 80000 against balances of 50000 becomes 50000.
            if (GetField(Ctrl50_2Debit) > SumFields(Field50_16Credit, Field50_11Credit, Field50_12Credit, Field50_13Credit, Field50_14Credit, Field50_50Credit))
            {
                SetField(Ctrl50_2Debit, SumFields(Field50_16Credit, Field50_11Credit, Field50_12Credit, Field50_13Credit, Field50_14Credit, Field50_50Credit));
            }
            SetField(Ctrl50_6Debit, GetField(Ctrl50_1Debit) + GetField(Ctrl50_2Debit));
            // Ceiling: 30 percent of the non-negative base, rounded. Example: 100000 gives 30000.
            SetField(Field50_8, CTMath.Round(CTMath.PosValue(GetField(Ctrl50_6Debit)) * 0.3));

            // Remainder of the base after the provision taken, kept non-negative.
            SetField(Ctrl50_9, CTMath.PosValue(GetField(Ctrl50_6Debit) - GetField(Ctrl50_7Debit)));
            SetField(Field50_62Debit, GetField(Ctrl50_7Debit));

            // For each row in allocation order, the cumulative reversed amount through that row is
            // checked against Ctrl50_2Debit. Only if that passes is the row checked against its
            // own opening balance. The blocks are independent, so one pass can show several
            // dialogs.
            if (GetField(Field50_24Debit) > GetField(Ctrl50_2Debit))
            {
                QuickMessage.Show("Totalt återfört belopp överstiger återföringen enligt beräkningen ovan.", QuickMessage.Image.Warning);
            }
            else if (GetField(Field50_24Debit) > GetField(Field50_16Credit))
            {
                QuickMessage.Show("Återfört belopp överstiger den ingående balansen för det aktuella året.", QuickMessage.Image.Warning);
            }

            if (GetField(Field50_24Debit) + GetField(Field50_25Debit) > GetField(Ctrl50_2Debit))
            {
                QuickMessage.Show("Totalt återfört belopp överstiger återföringen enligt beräkningen ovan.", QuickMessage.Image.Warning);
            }
            else if (GetField(Field50_25Debit) > GetField(Field50_11Credit))
            {
                QuickMessage.Show("Återfört belopp överstiger den ingående balansen för det aktuella året.", QuickMessage.Image.Warning);
            }

            if (GetField(Field50_24Debit) + GetField(Field50_25Debit) + GetField(Field50_26Debit) > GetField(Ctrl50_2Debit))
            {
                QuickMessage.Show("Totalt återfört belopp överstiger återföringen enligt beräkningen ovan.", QuickMessage.Image.Warning);
            }
            else if (GetField(Field50_26Debit) > GetField(Field50_12Credit))
            {
                QuickMessage.Show("Återfört belopp överstiger den ingående balansen för det aktuella året.", QuickMessage.Image.Warning);
            }
            if (GetField(Field50_24Debit) + GetField(Field50_25Debit) + GetField(Field50_26Debit) + GetField(Field50_27Debit) > GetField(Ctrl50_2Debit))
            {
                QuickMessage.Show("Totalt återfört belopp överstiger återföringen enligt beräkningen ovan.", QuickMessage.Image.Warning);
            }
            else if (GetField(Field50_27Debit) > GetField(Field50_13Credit))
            {
                QuickMessage.Show("Återfört belopp överstiger den ingående balansen för det aktuella året.", QuickMessage.Image.Warning);
            }
            if (GetField(Field50_24Debit) + GetField(Field50_25Debit) + GetField(Field50_26Debit) + GetField(Field50_27Debit) + GetField(Field50_28Debit) > GetField(Ctrl50_2Debit))
            {
                QuickMessage.Show("Totalt återfört belopp överstiger återföringen enligt beräkningen ovan.", QuickMessage.Image.Warning);
            }
            else if (GetField(Field50_28Debit) > GetField(Field50_14Credit))
            {
                QuickMessage.Show("Återfört belopp överstiger den ingående balansen för det aktuella året.", QuickMessage.Image.Warning);
            }
            if (GetField(Field50_24Debit) + GetField(Field50_25Debit) + GetField(Field50_26Debit) + GetField(Field50_27Debit) + GetField(Field50_28Debit) + GetField(Field50_51Debit) > GetField(Ctrl50_2Debit))
            {
                QuickMessage.Show("Totalt återfört belopp överstiger återföringen enligt beräkningen ovan.", QuickMessage.Image.Warning);
            }
            else if (GetField(Field50_51Debit) > GetField(Field50_50Credit))
            {
                QuickMessage.Show("Återfört belopp överstiger den ingående balansen för det aktuella året.", QuickMessage.Image.Warning);
            }

        }

        /// <summary>
        /// Only Ctrl50_7Debit gets an entry, the maximum provision action that
        /// ProcessRightMouseButtonDown handles. Every other control gets null.
        /// </summary>
        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            string[] menuItems = null;
            if (controlNo == Ctrl50_7Debit)
            {
                menuItems = new[] { "Sätt maximal periodiseringsfond" };
            }
            return menuItems;
        }

    }
}
