/*
 * Runs a three-column tax analysis sheet. Column 1 (field numbers ending in 1) mirrors figures
 * from form 187 and from the tax calculation on form 900, while columns 2 and 3 (ending in 2 and
 * 3) hold editable alternatives. GetValuesFromNE fills the rows, either on open or through
 * GetValueFromForm, and writes texts and column-1 totals that later steps read back.
 * ProcessControl and ProcessRightMouseButtonDown check or propose one cell, then call
 * SumAlternativ2 or SumAlternativ3 to recompute that column, which reads column 1's results
 * already on the sheet. GetValuesFromSkatteberakningen fills a Fysiker_Indata from form 900,
 * overrides it with one column's cells and runs the computation, and the static showWarning flag
 * lets SumAll silence its message for one call.
 */
using System;
using System.Linq;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreMainForm;
using CoreDataBase;
using CoreSharedResources.Dialogs;
using WinSkattInfo;
using WinSkattMainClass;
using SkatteberakningMain;
using CoreInfo;

namespace Forms
{
    /// <summary>
    /// Each row of the sheet is a group of three fields whose numbers differ only in the last
    /// digit, 1 to 3. The column-3 code is the column-2 code with every field number raised by one,
    /// and GetValuesFromSkatteberakningen relies on this when it adds an index to a column-2 field
    /// number.
    /// </summary>
    public class P_SKATTEANALYS_1 : WinSkattFormWorksheet
    {
        /// <summary>
        /// Chooses the column that GetValuesFromSkatteberakningen works on: Alternativ0 is column
        /// 1, Alternativ1 is column 2 and Alternativ2 is column 3. Only Alternativ2 becomes a
        /// field-number offset of 1.
        /// </summary>
        private enum SkatteanalysAlternatv
        {
            Alternativ0,
            Alternativ1,
            Alternativ2
        };

        public P_SKATTEANALYS_1(long pageNo, long multNo) : base(pageNo, multNo) { }

        /// <summary>
        /// Runs when the page opens. The header gets the person number and name, GetValues may load
        /// the whole sheet from form 187, and popup menus are attached to the six cells whose
        /// proposals ProcessRightMouseButtonDown writes.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // The header cells are refreshed from the base information on every open, whether or
            // not the sheet is reloaded.
            SetField(759000010, WinSkattMain.Instance.BasInfo.PersonNo);
            SetField(759000011, WinSkattMain.Instance.BasInfo.Name);
            
            // The row-12 popup menus of 759000122 and 759000123 are not set up here.
            // GetValuesFromNE attaches or removes them depending on the capital base.
            GetValues();

            InitializePopupMenu(759000142);
            InitializePopupMenu(759000143);
            InitializePopupMenu(759000152);
            InitializePopupMenu(759000153);
            InitializePopupMenu(759000232);
            InitializePopupMenu(759000233);
            // ProcessLeftButtonClicked later turns this hyperlink text into the number of the form
            // to open.
            SetHyperlinkText(759000910, "NE");

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        /// <summary>
        /// Reacts after the user changes one cell. It fixes the cell's sign, enforces limits on the
        /// fund cells and recomputes the cell's column: SumAlternativ2 for fields ending in 2 and
        /// SumAlternativ3 for fields ending in 3. The share cell 759000200 feeds every column, so
        /// it triggers SumAll. Any cell not listed here is left as typed and nothing is recomputed.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            double value = 0;
            double value2 = 0;
            // This is the first form 185 instance, or 0 when there is none. With 0 the limits on
            // 759000232 and 759000233 are skipped and the column is only re-summed.
            long multNo = GetFirstMultNoInForm(185);

            switch (controlNo)
            {
                case 759000132:
                    value = GetField(controlNo);
                    // Row 13 of column 2 is stored positive whatever sign the user types.
                    SetField(controlNo, CTMath.AbsValue(value));
                    SumAlternativ2();
                    break;
                case 759000232:
                    value = CTMath.AbsValue(GetField(controlNo));
                    if (multNo != 0)
                    {
                        // Base for the lower limit of row 23: four form-185 fields, plus this
                        // column's row 13, plus the absolute row-14 amount. The same formula
                        // appears in ProcessRightMouseButtonDown and GetValuesFromNE and must stay
                        // in step with them.
                        double pos = GetField(185000074, multNo) - GetField(185000075, multNo) + GetField(185000067, multNo) - GetField(185000010, multNo) + GetField(759000132) + CTMath.AbsValue(GetField(759000142));
                        double max = GetField(185000085, multNo);

                        bool allow = true;
                        // When the base times 1.2821 falls short of max, the shortfall becomes a
                        // floor for this cell, capped at the size of max. Example: base 100000 and
                        // max 200000 give 128210 - 200000 = -71790, a floor of 71790. A base of
                        // -200000 gives -456420, which MaxValue raises to -200000, a floor of
                        // 200000. When the product reaches max, allow stays true and only the
                        // upper bound applies.
                        if (pos * 1.2821 - max < 0)
                        {
                            pos = CTMath.AbsValue(CTMath.MaxValue(CTMath.Round(pos * 1.2821 - max), CTMath.AbsValue(max) * -1));
                            allow = false;
                        }

                        // value is the absolute value of the entry, so a typed -50000 against a
                        // floor of 71790 is raised to 71790. Either correction also clears row 15
                        // of the same column (759000152).
                        if (value < pos && !allow)
                        {
                            SetField(controlNo, pos);
                            SetField(759000152);
                        }
                        else if (value > max)
                        {
                            // An entry above the form-185 max is cut back to max.
                            SetField(controlNo, max);
                            SetField(759000152);
                        }
                    }
                    // The column is re-summed whether or not a form 185 exists.
                    SumAlternativ2();
                    break;
                case 759000142: // avsattning periodiseringsfond
                    value = CTMath.AbsValue(GetField(controlNo));
                    // The limit is 30 % of the column's rows 10 to 13, rounded, and the result is
                    // stored negative. Example: rows summing to 200000 give a limit of 60000. An
                    // entry of 70000 then shows the warning and is stored as -60000, while 50000
                    // is stored as -50000.
                    value2 += GetField(759000102);
                    value2 += GetField(759000112);
                    value2 += GetField(759000122);
                    value2 += GetField(759000132);

                    // A sum below 1 clears the cell and sets the limit to zero. Since value was
                    // read before the clear, any positive entry then shows the warning and the
                    // cell ends at zero.
                    if (value2 < 1)
                    {
                        SetField(controlNo);
                        value2 = 0;
                    }

                    value2 = CTMath.AbsValue(CTMath.Round(value2 * 0.30));
                    if (value > value2)
                    {
                        QuickMessage.Show("Avsättning till periodiseringsfond överstiger 30 % av överskottet.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                        SetField(controlNo, (value2 * -1));
                    }
                    else
                    {
                        SetField(controlNo, (value * -1));
                    }

                    SumAlternativ2();
                    break;
                // When the column-1 cell 759000231 holds an opening expansionsfond, this cell is
                // cleared before its sign is fixed, so it ends at zero. Otherwise the entry is
                // stored negative.
                case 759000152:
                    if (GetField(759000231) != 0)
                    {
                        SetField(controlNo);
                    }
                    value = GetField(controlNo);
                    SetField(controlNo, (CTMath.AbsValue(value) * -1));
                    SumAlternativ2();
                    break;
                // Rows 12 and 17 of column 2 are stored as minus their absolute value, whatever
                // sign is typed.
                case 759000172:
                case 759000122:
                    value = GetField(controlNo);
                    SetField(controlNo, (CTMath.AbsValue(value) * -1));
                    SumAlternativ2();
                    break;
                // From here the cases repeat the column-2 rules for column 3 (field numbers one
                // higher) and call SumAlternativ3. A change to one set of rules must be mirrored
                // in the other.
                case 759000133:
                    value = GetField(controlNo);
                    SetField(controlNo, CTMath.AbsValue(value));
                    SumAlternativ3();
                    break;
                case 759000233:
                    value = CTMath.AbsValue(GetField(controlNo));
                    if (multNo != 0)
                    {
                        double pos = GetField(185000074, multNo) - GetField(185000075, multNo) + GetField(185000067, multNo) - GetField(185000010, multNo) + GetField(759000133) + CTMath.AbsValue(GetField(759000143));
                        double max = GetField(185000085, multNo);

                        bool allow = true;
                        if (pos * 1.2821 - max < 0)
                        {
                            pos = CTMath.AbsValue(CTMath.MaxValue(CTMath.Round(pos * 1.2821 - max), CTMath.AbsValue(max) * -1));
                            allow = false;
                        }

                        if (value < pos && !allow)
                        {
                            SetField(controlNo, pos);
                            SetField(759000153);
                        }
                        else if (value > max)
                        {
                            SetField(controlNo, max);
                            SetField(759000153);
                        }
                    }
                    SumAlternativ3();
                    break;
                // A nonzero 759000231 in column 1 clears row 15 in column 3 just as it does in
                // column 2.
                case 759000153:
                    if (GetField(759000231) != 0)
                    {
                        SetField(controlNo);
                    }
                    value = GetField(controlNo);
                    SetField(controlNo, (CTMath.AbsValue(value) * -1));
                    SumAlternativ3();
                    break;
                case 759000173:
                case 759000123:
                    value = GetField(controlNo);
                    SetField(controlNo, (CTMath.AbsValue(value) * -1));
                    SumAlternativ3();
                    break;
                case 759000143: // avsattning periodiseringsfond
                    value = CTMath.AbsValue(GetField(controlNo));
                    // Same 30 % check as for 759000142, over column 3's rows 10 to 13.
                    value2 += GetField(759000103);
                    value2 += GetField(759000113);
                    value2 += GetField(759000123);
                    value2 += GetField(759000133);

                    if (value2 < 1)
                    {
                        SetField(controlNo);
                        value2 = 0;
                    }

                    value2 = CTMath.AbsValue(CTMath.Round(value2 * 0.30));
                    if (value > value2)
                    {
                        QuickMessage.Show("Avsättning till periodiseringsfond överstiger 30 % av överskottet.", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                        SetField(controlNo, (value2 * -1));
                    }
                    else
                    {
                        SetField(controlNo, (value * -1));
                    }

                    SumAlternativ3();
                    break;

                case 759000200: //utdelning
                    // The share percentage feeds row 20 of all three columns, so every column is
                    // recomputed.
                    SumAll();
                    break;
                default:
                    break;
            }

            return 0;
        }

        public override int ProcessButtonClicked(long controlNo)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        /// <summary>
        /// Handles the popup choice on a cell. It writes a proposed value, usually marks the cell
        /// user-changed so GetValuesFromNE does not overwrite it, and passes the cell through
        /// ProcessControl so the same sign rules, limits and sums apply as for a typed entry. The
        /// choice argument is not read, because each cell has a single item from
        /// ProcessDynamicContextPopUpMenuItems.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            long bilagaNo = GetFirstMultNoInForm(187);  //näringsverksamhet NE/EF
            double value = 0;
            long tjanstMultNo = GetFirstMultNoInForm(185);

            // showButton is set only when a form 185 instance exists, is linked to form 187 under
            // this page's multiple number, and has a nonzero 185000050. It gates the computed
            // row-12 proposal below.
            bool showButton = false;
            if (tjanstMultNo != 0)
            {
                if (FormModel.IsLinkedTo(185, tjanstMultNo, 187, GetMultNo()))
                {
                    if (GetField(185000050, tjanstMultNo) != 0)
                        showButton = true;
                }
            }

            switch (controlNo)
            {
                case 759000122:
                case 759000123:
                    // With the X on 187005079, the cell takes 187005904 as it stands and
                    // ProcessControl then stores it negative. Otherwise, when showButton holds,
                    // the proposal is the smaller of 187005904 and PosValue of 187005037, stored
                    // negative and marked user-changed. If neither applies, the cell keeps its
                    // value but is still normalised and re-summed.
                    if (IsXSet(187005079, bilagaNo))
                    {
                        SetField(controlNo, GetField(187005904, bilagaNo));
                    }
                    else if (showButton)
                    {
                        double value2 = CTMath.MinValue(GetField(187005904, bilagaNo), CTMath.PosValue(GetField(187005037, bilagaNo)));
                        SetField(controlNo, (CTMath.AbsValue(value2) * -1));
                        SetUserChangedField(controlNo, true);
                    }
                    ProcessControl(controlNo);
                    break;
                case 759000142: //avsattning periodiseringsfond
                    // Proposes the full 30 % allowance of the column's rows 10 to 13, so
                    // ProcessControl accepts it without the warning. Example: a sum of 200000
                    // writes -60000. A sum below 1 leaves the cell untouched and skips the re-sum.
                    value = value + GetField(759000102);
                    value = value + GetField(759000112);
                    value = value + GetField(759000122);
                    value = value + GetField(759000132);

                    if (value < 1)
                        return 0;

                    SetField(controlNo, (CTMath.AbsValue(CTMath.Round(value * 0.30)) * -1));
                    SetUserChangedField(controlNo, true);
                    ProcessControl(controlNo);
                    break;
                case 759000143: // avsattning periodiseringsfond
                    value = value + GetField(759000103);
                    value = value + GetField(759000113);
                    value = value + GetField(759000123);
                    value = value + GetField(759000133);

                    if (value < 1)
                        return 0;

                    SetField(controlNo, (CTMath.AbsValue(CTMath.Round(value * 0.30)) * -1));
                    SetUserChangedField(controlNo, true);
                    ProcessControl(controlNo);
                    break;
                case 759000152:
                    if (tjanstMultNo == 0)
                        break;

                    // Proposes row 15 for column 2. When the base times 1.2821 exceeds the
                    // form-185 max, the excess is used, capped by the column's rows 10 to 13 plus
                    // the absolute row 14. Example: base 300000 and max 200000 give 184630, and a
                    // column sum of 150000 makes the cell -150000. This is the opposite case to
                    // the floor on 759000232, which applies when the product is below max.
                    double pos = GetField(185000074, tjanstMultNo) - GetField(185000075, tjanstMultNo) + GetField(185000067, tjanstMultNo) - GetField(185000010, tjanstMultNo) + GetField(759000132) + CTMath.AbsValue(GetField(759000142));

                    // A base of zero or less, or an excess of zero or less, clears the cell
                    // instead.
                    if (pos > 0)
                    {
                        if (pos * 1.2821 - GetField(185000085, tjanstMultNo) > 0)
                        {
                            pos = pos * 1.2821 - GetField(185000085, tjanstMultNo);
                            value = (GetField(759000102) + GetField(759000112) + GetField(759000122) + GetField(759000132) + CTMath.AbsValue(GetField(759000142)));
                            pos = CTMath.MinValue(pos, value);
                            SetField(controlNo, (pos * -1));
                            SetUserChangedField(controlNo, true);
                        }
                        else
                        {
                            SetField(controlNo);
                        }
                    }
                    else if (controlNo == 759000152)
                    {
                        SetField(759000152);
                    }
                    // ProcessControl runs even when the cell was cleared. With an opening fund in
                    // 759000231 it clears the cell again, whatever was proposed.
                    ProcessControl(controlNo);
                    break;
                // Column-3 copy of the case above, using rows 13 and 14 of column 3.
                case 759000153:
                    if (tjanstMultNo == 0)
                        break;
                    double pos2 = GetField(185000074, tjanstMultNo) - GetField(185000075, tjanstMultNo) + GetField(185000067, tjanstMultNo) - GetField(185000010, tjanstMultNo) + GetField(759000133) + CTMath.AbsValue(GetField(759000143));

                    if (pos2 > 0)
                    {
                        if (pos2 * 1.2821 - GetField(185000085, tjanstMultNo) > 0)
                        {
                            pos2 = pos2 * 1.2821 - GetField(185000085, tjanstMultNo);
                            value = (GetField(759000103) + GetField(759000113) + GetField(759000123) + GetField(759000133) + CTMath.AbsValue(GetField(759000143)));
                            pos2 = CTMath.MinValue(pos2, value);
                            SetField(controlNo, (pos2 * -1));
                            SetUserChangedField(controlNo, true);
                        }
                        else
                        {
                            SetField(controlNo);
                        }
                    }
                    else if (controlNo == 759000153)
                    {
                        SetField(759000153);
                    }
                    ProcessControl(controlNo);
                    break;
                // Proposes the form-185 max (185000085) as the reduction and marks it
                // user-changed. The floor in ProcessControl never exceeds the size of max, so a
                // non-negative max passes its checks unchanged before the column is re-summed.
                // Nothing happens when no form 185 exists.
                case 759000232:
                    if (tjanstMultNo != 0)
                    {
                        SetField(controlNo, GetField(185000085, tjanstMultNo));
                        SetUserChangedField(controlNo, true);
                        ProcessControl(controlNo);
                    }
                    break;
                case 759000233:
                    if (tjanstMultNo != 0)
                    {
                        SetField(controlNo, GetField(185000085, tjanstMultNo));
                        SetUserChangedField(controlNo, true);
                        ProcessControl(controlNo);
                    }
                    break;
                default:
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Opens the form named by the hyperlink text on 759000910 ("NE" from PreProcessForm),
        /// positioned on the field derived from 187000070. The instance chosen is the one linked to
        /// this page if there is one. Otherwise, for a form that allows several instances, the
        /// first existing one is used when the first free number is above 1; failing that, the
        /// first free multiple number.
        /// </summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            if (controlNo == 759000910)
            {
                string hyperlinkText = GetHyperlinkText(controlNo);
                long constNo = 187000070;  //s1-nr
                long formNo = GetFormNoFromHyperlinkText(hyperlinkText);
                // This is the default target. It is also used unchanged when the form does not
                // exist or is a main form.
                long multNo = GetFirstFreeMultNoInForm(formNo);
                CoreFormModel.Form form = FormModel.GetForm(FormNo, MultNo);

                if (FormExist(formNo) && !ApplicationInfo.FormInfo.IsMainForm(formNo))
                {
                    // A linked instance wins over every other choice.
                    if (FormModel.GetFirstFormLinkedToForm(formNo, form) != null)
                    {
                        multNo = FormModel.GetFirstFormLinkedToForm(formNo, form).MultNo;
                    }
                    else if (ApplicationInfo.FormInfo.IsMultiple(formNo) && multNo > 1)
                    {
                        // When the first free number is above 1, the first existing instance is
                        // opened instead of the free one.
                        multNo = GetFirstMultNoInForm(formNo);
                    }
                }

                WinSkattMain.Instance.ShowForm(formNo, 0, MainForm.ControlNoToFieldNo(constNo), multNo);
            }

            return 0;
        }

        /// <summary>
        /// Supplies the single popup item text for each cell; the text names the proposal
        /// ProcessRightMouseButtonDown writes. Cells not listed get the same text as the fund
        /// cells.
        /// </summary>
        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            switch (controlNo)
            {
                case 759000121:
                case 759000122:
                case 759000123:
                    {
                        return new string[] { "Beräkna maximal räntefördelning" };
                    }
                case 759000142:
                case 759000143:
                case 759000152:
                case 759000153:
                    {
                        return new string[] { "Beräkna maximal avsättning" };
                    }
                case 759000232:
                case 759000233:
                    {
                        return new string[] { "Minska all ingående expansionsfond" };
                    }
                default:
                    {
                        return new string[] { "Beräkna maximal avsättning" };
                    }
            }
        }
        
        #region Specifika metoder

        /// <summary>
        /// Recomputes the columns in order. Column 1 comes first because SumAlternativ2 and
        /// SumAlternativ3 read its row-22 total 759000221. showWarning is cleared only during
        /// SumAlternativ3, which silences GetValuesFromSkatteberakningen for that call, and is set
        /// back to true afterwards.
        /// </summary>
        public override void SumAll()
        {
            SumAlternativ1();
            SumAlternativ2();

            showWarning = false;
            SumAlternativ3();
            showWarning = true;
        }

        /// <summary>
        /// Offers the from-NE choice only when a form 187 instance exists. GetValueFromForm acts on
        /// index 2 under the same condition.
        /// </summary>
        public override string[] GetContextButtonPopupItems()
        {
            if (FormExist(187, GetFirstMultNoInForm(187)))
            {
                return new string[] { "inget", "från NE" };
            }
            else
            {
                return new string[] { "inget" };
            }
        }

        /// <summary>
        /// Reloads the whole sheet from form 187 when index 2 is chosen and form 187 exists. Any
        /// other index does nothing.
        /// </summary>
        public override void GetValueFromForm(long index)
        {
            if (FormExist(187, GetFirstMultNoInForm(187)))
            {
                if (index == 2)
                {
                    GetValuesFromNE();
                }
            }
        }

        /// <summary>
        /// Called from PreProcessForm. The sheet is loaded from form 187 only when that form exists
        /// and the status "rbHamtaVardenFranBilaga" has been changed to 2, the number
        /// GetValueFromForm also reacts to. Otherwise the stored values stay as they are.
        /// </summary>
        private void GetValues()
        {
            bool useNE = false;
            long neMultNo = GetFirstMultNoInForm(187);

            if (FormExist(187, neMultNo))
            {
                if (IsStatusChanged("rbHamtaVardenFranBilaga", 2))
                {
                    useNE = true;
                }
            }

            if (useNE)
            {
                GetValuesFromNE();
            }
        }
        
        /// <summary>
        /// Rebuilds the sheet from the first form 187 instance. Rows 10 to 23 get form-187 values
        /// in column 1, and in columns 2 and 3 unless a cell is user-changed. The column totals
        /// follow, then, when forms 900 and 102 exist, rows 25 to 37 and the tax computations. A
        /// user-changed cell keeps its value, so a proposal accepted through a popup survives a
        /// reload.
        /// </summary>
        private void GetValuesFromNE()
        {
            long bilagaNo = GetFirstMultNoInForm(187);
            long multNo = GetFirstMultNoInForm(185);
            double imKvotAntal = GetField(187005035, bilagaNo);	// rad 28
            double exKvotAntal = GetField(187005036, bilagaNo);	// rad 29
            // Sum of ForsamlingsSkatt, KommunSkatt and BegravningsSkatt from the application data.
            // It is only shown as text in 759000012.
            double periodenStatligSkatt = ((WinSkattAppData)WinSkattMain.Instance.AppData).ForsamlingsSkatt 
                + ((WinSkattAppData)WinSkattMain.Instance.AppData).KommunSkatt 
                + ((WinSkattAppData)WinSkattMain.Instance.AppData).BegravningsSkatt;

            //uppdatera sammanställningsinformation
            SetField(759000012, "Summa kommunalskattesats " + periodenStatligSkatt + " %");

            string info = "Aktiv näringsverksamhet, NE";
            // GetValuesFromSkatteberakningen reads this wording back and treats the business as
            // passive when 759000013 contains "Passiv", so changing this text changes the tax
            // computation.
            if (IsXSet(187000023, bilagaNo))
            {
                info = info.Replace("Aktiv", "Passiv");
            }
            SetField(759000013, info);

            // sätt textruta med info om att R13-R28
            SetField(759000900, "(R13-R28)");

            // sätt textruta med informat från bpf
            long bpfNo = GetFirstMultNoInForm(730);
            bool foundBpf = false;
            // Finds the first form 730 instance linked to this form 187 instance and shows its
            // 730000015 amount as a limit text. With none linked, the text is cleared.
            while (bpfNo != 0)
            {
                if (FormModel.IsLinkedTo(730, bpfNo, 187, bilagaNo))
                {
                    foundBpf = true;
                    SetField(759000902, "Max " + GetField(730000015, bpfNo) + " kr, enligt NE:s BPF.");
                    break;
                }
                bpfNo = GetNextMultNoInForm(730, bpfNo);
            }
            if (!foundBpf)
            {
                SetField(759000902);
            }

            // The note in 759000903 appears only when form 102 instance 1 exists and 102005029 or
            // 102005035 is positive.
            if (FormExist(102, 1))
            {
                if (GetField(102005029, 1) > 0 || GetField(102005035, 1) > 0)
                {
                    SetField(759000903, "Inkl. överskott fr. N3A");
                }
                else
                {
                    SetField(759000903);
                }
            }
            else
            {
                SetField(759000903);
            }

            // Rows 10, 11 and 16 are written to all three columns without a user-changed check, so
            // any value in columns 2 and 3 of these rows is replaced on each reload.
            double value = GetField(187000120, bilagaNo);	// 0a - allmän/EF
            SetField(759000101, value);
            SetField(759000102, value);
            SetField(759000103, value);

            value = GetField(187005037, bilagaNo) - GetField(187005010, bilagaNo);	// 2a - slutligt överskott från t.ex. bilaga N3A
            SetField(759000111, value);
            SetField(759000112, value);
            SetField(759000113, value);

            // Picks row 12 from the capital base. A nonzero 187005040 gives minus its absolute
            // value and open cells. Otherwise a nonzero 187005041 is taken as it is and locks the
            // cells. With neither, row 12 is 0 and open. changedManualy true means columns 2 and 3
            // stay editable with their popup menus.
            bool changedManualy = false;
            if (GetField(187005040, bilagaNo) != 0)	//positivt kapitaluderlag
            {
                changedManualy = true;
                value = CTMath.AbsValue(GetField(187005040, bilagaNo)) * -1;
            }
            else if (GetField(187005041, bilagaNo) != 0)	//negativt kapitalunderlag
            {
                value = GetField(187005041, bilagaNo);
            }
            else
            {
                value = 0;
                changedManualy = true;
            }

            if (changedManualy)
            {
                InitializePopupMenu(759000122);
                InitializePopupMenu(759000123);
                SetReadOnlyOnControls(false, false, 759000122, 759000123);

                // FormExist is asked with multiple number 0 here. The first form 185 instance then
                // supplies the 185000053 amount shown in 759000901.
                if (FormExist(185, 0))
                {
                    long tjanstMultNo = GetFirstMultNoInForm(185);
                    double tjanstValue = GetField(185000053, tjanstMultNo);
                    SetField(759000901, "Max " + tjanstValue + " kr enligt BRE.");
                }
                else
                {
                    SetField(759000901);
                }

                SetToolTipOnControl(759000122, "", false);
                SetToolTipOnControl(759000123, "", false);
            }
            else
            {
                // With a nonzero 187005041, the row-12 cells of columns 2 and 3 are made
                // read-only, lose their popup and get the tooltip. This happens only to cells that
                // are not user-changed, so a user-changed cell stays editable.
                string toolTipText = "Negativ räntefördelning är obligatorisk om det finns ett negativt kapitalunderlag\npå minst 50 000 kr i näringsverksamheten, se övriga uppgifter punkt 9 på NE.";

                if (!IsUserChangedField(759000122))
                {
                    SetReadOnlyOnControl(759000122, true, true);
                    DeInitializePopupMenu(759000122);
                    SetToolTipOnControl(759000122, toolTipText, true);
                }
                if (!IsUserChangedField(759000123))
                {
                    SetReadOnlyOnControl(759000123, true, true);
                    DeInitializePopupMenu(759000123);
                    SetToolTipOnControl(759000123, toolTipText, true);
                }
            }

            // Column 1 always takes the chosen row-12 value. Columns 2 and 3 take it only when
            // they are not user-changed.
            SetField(759000121, value);
            if (!IsUserChangedField(759000122))
            {
                SetField(759000122, value);
            }
            if (!IsUserChangedField(759000123))
            {
                SetField(759000123, value);
            }

            value = GetField(187005042, bilagaNo);	// 3a - egenskattskrediten
            SetField(759000131, value);
            if (!IsUserChangedField(759000132))
            {
                SetField(759000132, value);
            }
            if (!IsUserChangedField(759000133))
            {
                SetField(759000133, value);
            }

            // Row 14 is stored negative, matching the sign ProcessControl gives 759000142 and
            // 759000143.
            value = CTMath.AbsValue(GetField(187005050, bilagaNo)) * -1;
            SetField(759000141, value);
            if (!IsUserChangedField(759000142))
            {
                SetField(759000142, value);
            }
            if (!IsUserChangedField(759000143))
            {
                SetField(759000143, value);
            }

            // A nonzero 187005060 fills row 15 with minus its absolute value. Without one, the
            // opening fund 187005061 goes to 759000231 and row 15 of column 1 is cleared. When
            // 187005060 is nonzero, 759000231 is not written here and keeps its previous value.
            if (GetField(187005060, bilagaNo) != 0)	//positivt underlag för expansionsfond
            {
                value = CTMath.AbsValue(GetField(187005060, bilagaNo)) * -1;
                SetField(759000151, value);
                if (!IsUserChangedField(759000152))
                {
                    SetField(759000152, value);
                }
                if (!IsUserChangedField(759000153))
                {
                    SetField(759000153, value);
                }
            }
            else
            {
                value = GetField(187005061, bilagaNo);	//ingående expansionsfond
                SetField(759000231, value);
                SetField(759000151);
            }

            // Without 187005060, row 15 of columns 2 and 3 is also cleared unless user-changed.
            if (GetField(187005060, bilagaNo) == 0)
            {
                if (!IsUserChangedField(759000152))
                {
                    SetField(759000152);
                }
                if (!IsUserChangedField(759000153))
                {
                    SetField(759000153);
                }
            }

            // Recomputes the row-23 floor for columns 2 and 3 with the ProcessControl formula,
            // using the rows 13 and 14 just written. Unlike there, pos stays negative after
            // MaxValue. Example: base 100000 and max 200000 give pos -71790. 759000232 becomes
            // 71790 when the user has not changed it, or when -71790 is greater than its current
            // value. Writing it also resets the user-changed flag and clears row 15 of that
            // column.
            if (multNo != 0)
            {
                double pos = GetField(185000074, multNo) - GetField(185000075, multNo) + GetField(185000067, multNo) - GetField(185000010, multNo) + GetField(759000132) + CTMath.AbsValue(GetField(759000142));
                double pos2 = GetField(185000074, multNo) - GetField(185000075, multNo) + GetField(185000067, multNo) - GetField(185000010, multNo) + GetField(759000133) + CTMath.AbsValue(GetField(759000143));
                double max = GetField(185000085, multNo);

                if (pos * 1.2821 - max < 0)
                {
                    pos = CTMath.MaxValue(CTMath.Round(pos * 1.2821 - max), CTMath.AbsValue(max) * -1);
                    if (!IsUserChangedField(759000232) || pos > GetField(759000232))
                    {
                        SetField(759000232, CTMath.AbsValue(pos));
                        SetUserChangedField(759000232, false);
                        SetField(759000152);
                    }
                }
                else
                {
                    // Without a shortfall the floor does not apply, and the cell is cleared unless
                    // the user changed it.
                    if (!IsUserChangedField(759000232))
                    {
                        SetField(759000232);
                    }
                }

                if (pos2 * 1.2821 - max < 0)
                {
                    pos2 = CTMath.MaxValue(CTMath.Round(pos2 * 1.2821 - max), CTMath.AbsValue(max) * -1);
                    if (!IsUserChangedField(759000233) || pos2 > GetField(759000233))
                    {
                        SetField(759000233, CTMath.AbsValue(pos2));
                        SetUserChangedField(759000233, false);
                        SetField(759000153);
                    }
                }
                else
                {
                    if (!IsUserChangedField(759000233))
                    {
                        SetField(759000233);
                    }
                }
            }

            value = GetField(187005064, bilagaNo) - GetField(187005065, bilagaNo);	// 4a
            SetField(759000161, value);
            SetField(759000162, value);
            SetField(759000163, value);

            value = CTMath.AbsValue(GetField(187005062, bilagaNo)) * -1;	// 4b
            SetField(759000171, value);
            if (!IsUserChangedField(759000172))
            {
                SetField(759000172, value);
            }
            if (!IsUserChangedField(759000173))
            {
                SetField(759000173, value);
            }

            // Row 18 of column 1 comes from 187005063. Columns 2 and 3 are 0.2426 times row 17 of
            // the same column, passed through TruncValue; for example, row 17 at -100000 gives
            // -24260. SumAlternativ2 and SumAlternativ3 recompute these cells with RoundDown.
            value = CTMath.AbsValue(GetField(187005063, bilagaNo)) * -1;	// 4c
            SetField(759000181, value);
            SetField(759000182, CTMath.TruncValue(GetField(759000172) * 0.2426));
            SetField(759000183, CTMath.TruncValue(GetField(759000173) * 0.2426));

            // Row 19 totals rows 10 to 18 plus row 23 of each column. The same field lists appear
            // in SumAlternativ1 to SumAlternativ3 and must be kept equal.
            SetField(759000191, SumFields(new long[] {
				759000101,
				759000111,
				759000121,
				759000131,
				759000141,
				759000151,
				759000161,
				759000171,
				759000181,
				759000231 
			}));
            SetField(759000192, SumFields(new long[] {
				759000102,
				759000112,
				759000122,
				759000132,
				759000142,
				759000152,
				759000162,
				759000172,
				759000182,
				759000232
			}));
            SetField(759000193, SumFields(new long[] {
				759000103,
				759000113,
				759000123,
				759000133,
				759000143,
				759000153,
				759000163,
				759000173,
				759000183,
				759000233 
			}));

            // Row 20 is the share percentage times PosValue of row 19, truncated and stored
            // negative. Example: 25 in 759000200 and a row-19 total of 400000 give -100000.
            SetField(759000200, GetField(187005070, bilagaNo));	// 4d
            double value2 = GetField(759000200) / 100;
            SetField(759000201, CTMath.TruncValue(CTMath.AbsValue(value2 * CTMath.PosValue(GetField(759000191))) * -1));
            SetField(759000202, CTMath.TruncValue(CTMath.AbsValue(value2 * CTMath.PosValue(GetField(759000192))) * -1));
            SetField(759000203, CTMath.TruncValue(CTMath.AbsValue(value2 * CTMath.PosValue(GetField(759000193))) * -1));

            value = GetField(187005072, bilagaNo);	// 4e
            SetField(759000211, value);
            SetField(759000212, value);
            SetField(759000213, value);

            // Row 22 is rows 19 + 20 + 21 for each column. 759000221 is the column-1 figure that
            // later steps subtract from the column-2 and column-3 totals.
            SetField(759000221, SumFields(new long[] {
				759000191, 
				759000201,
				759000211
			}));
            SetField(759000222, SumFields(new long[] {
				759000192,
				759000202,
				759000212
			}));
            SetField(759000223, SumFields(new long[] {
				759000193, 
				759000203,
				759000213
			}));

            // Rows 25 to 37 and the marginal figures need form 900 instance 1 and form 102
            // instance 1. Without both, those cells keep their previous values.
            if (FormExist(900, 1) && FormExist(102, 1))
            {
                // basvarde adds 900000019 and 900000018, the same fields the computation receives
                // as passivNVH and aktivNVH.
                double basvarde = (WinSkattMain.Instance.AnyForm.GetField(900000019, 1) + WinSkattMain.Instance.AnyForm.GetField(900000018, 1));
                double footMarks = WinSkattMain.Instance.AnyForm.GetField(900005004, 1);

                double forvarvsSpecifikation;
                // The income base is 900000122 when 900000114 is nonzero and 900000017 otherwise,
                // minus 102005080 in both cases.
                if (WinSkattMain.Instance.AnyForm.GetField(900000114, 1) != 0)	//nyckelperson
                    forvarvsSpecifikation = WinSkattMain.Instance.AnyForm.GetField(900000122, 1) - GetField(102005080, 1);
                else
                    forvarvsSpecifikation = WinSkattMain.Instance.AnyForm.GetField(900000017, 1) - GetField(102005080, 1);

                double hjallpPensionsPremie = WinSkattMain.Instance.AnyForm.GetField(102000033, 1);

                // Row 25 gets PosValue of the income minus 102000033. When that difference is
                // negative, its size is taken off basvarde for row 26. Example: 20000 - 30000
                // gives -10000, so row 26 gets PosValue of basvarde - 10000.
                value = forvarvsSpecifikation - hjallpPensionsPremie;
                SetField(759000251, CTMath.PosValue(value));
                SetField(759000252, CTMath.PosValue(value));
                SetField(759000253, CTMath.PosValue(value));

                if (value < 0)
                {
                    value = basvarde - CTMath.AbsValue(value);
                    SetField(759000261, CTMath.PosValue(value));
                    SetField(759000262, CTMath.PosValue(value));
                    SetField(759000263, CTMath.PosValue(value));
                }
                else
                {
                    SetField(759000261, basvarde);
                    SetField(759000262, basvarde);
                    SetField(759000263, basvarde);
                }

                // Row 26 of columns 2 and 3 then changes by PosValue of the column's row-22 total
                // minus PosValue of column 1's, and the result goes through PosValue. Example: row
                // 26 at 100000 with totals of 350000 and 300000 gives 150000.
                value2 = 0;
                value2 = GetField(759000262);
                value2 += CTMath.PosValue(GetField(759000222)) - CTMath.PosValue(GetField(759000221));
                SetField(759000262, CTMath.PosValue(value2));

                value2 = GetField(759000263);
                value2 += CTMath.PosValue(GetField(759000223)) - CTMath.PosValue(GetField(759000221));
                SetField(759000263, CTMath.PosValue(value2));

                // Row 27 is row 25 plus row 26 for each column.
                SetField(759000271, (GetField(759000251) + GetField(759000261)));
                SetField(759000272, (GetField(759000252) + GetField(759000262)));
                SetField(759000273, (GetField(759000253) + GetField(759000263)));

                // The base for rows 28 and 30 starts the same in every column: 102000928 plus the
                // values GetOneOfTwoValues picks from two field pairs.
                double ratt_nedsattn1 = GetField(102000928, 1) + GetOneOfTwoValues(102000024, 102000025, 1) + GetOneOfTwoValues(102000027, 102000028, 1);
                double ratt_nedsattn2 = ratt_nedsattn1;
                double ratt_nedsattn3 = ratt_nedsattn1;

                // justP stays true when the X on 187000023 marks the business as passive, and then
                // no other amounts are added. For an active business, tmp2 is (187005032 +
                // NegValue(187005066)) times (100 - 187005070) / 100, plus the size of
                // NegValue(187005066). Example: 100000 and 0 at a percentage of 25 give 75000.
                bool justP = true;
                if (!IsXSet(187000023, bilagaNo))
                {
                    justP = false;
                    double tmp = 0;
                    double tmp2 = (GetField(187005032, bilagaNo) + CTMath.NegValue(GetField(187005066, bilagaNo))) * ((100 - GetField(187005070, bilagaNo)) / 100);
                    tmp2 += CTMath.AbsValue(CTMath.NegValue(GetField(187005066, bilagaNo)));
                    // Column 1 adds tmp, built only from form-187 fields. Columns 2 and 3 instead
                    // use their own row 22, row 23 and rows 13 to 15, together with the quota
                    // amounts and tmp2.
                    tmp = GetField(187005075, bilagaNo) - GetField(187005076, bilagaNo) - (GetField(187005042, bilagaNo) + imKvotAntal - (GetField(187005050, bilagaNo) + exKvotAntal) + GetField(187005061, bilagaNo) - GetField(187005060, bilagaNo) - tmp2) - GetField(187005073, bilagaNo) - GetField(187005074, bilagaNo);

                    ratt_nedsattn1 += tmp;
                    ratt_nedsattn2 += GetField(759000222) - GetField(759000232) - imKvotAntal + exKvotAntal + CTMath.AbsValue(GetField(759000152)) + CTMath.AbsValue(GetField(759000142)) - GetField(759000132) + tmp2;
                    ratt_nedsattn3 += GetField(759000223) - GetField(759000233) - imKvotAntal + exKvotAntal + CTMath.AbsValue(GetField(759000153)) + CTMath.AbsValue(GetField(759000143)) - GetField(759000133) + tmp2;
                }

                // bpfNo is reused to walk every form 196 instance. Each one without the X on
                // 196000011 adds a GetOneOfTwoValues amount to column 1's base only.
                bpfNo = GetFirstMultNoInForm(196);
                while (bpfNo != 0)
                {
                    if (!IsXSet(196000011, bpfNo))
                    {
                        ratt_nedsattn1 = ratt_nedsattn1 + GetOneOfTwoValues(196000049, 196000110, bpfNo);
                    }
                    bpfNo = GetNextMultNoInForm(196, bpfNo);
                }

                // brytpunkt1 is read from 900010005, the field GetValuesFromSkatteberakningen
                // passes as BASBELOPP. Rows 28 and 30 are capped at 7.5 and 10 times it; for
                // example, 50000 gives caps of 375000 and 500000.
                double brytpunkt1 = GetField(900010005, 1);
                double value_share = GetField(759000200) / 100;

                // första investeraralternativet
                double value_25 = ratt_nedsattn1;
                double ranta = 0;
                // For an active business, each column adds its rows 13, 14 and 15 and its row-23
                // cell, plus the incoming quota minus the outgoing one, all times the share
                // fraction. A passive business keeps ranta at 0.
                if (!justP)
                {
                    ranta = (GetField(759000131) + imKvotAntal + GetField(759000231) + GetField(759000141) - exKvotAntal + GetField(759000151)) * value_share;
                    value_25 += ranta;
                }
                // Rows 28 and 30 of column 1 take the smaller of their cap and PosValue of the
                // total.
                SetField(759000281, CTMath.MinValue(brytpunkt1 * 7.5, CTMath.PosValue(value_25)));
                SetField(759000301, CTMath.MinValue(brytpunkt1 * 10, CTMath.PosValue(value_25)));

                // andra investeraralternativet
                value_25 = ratt_nedsattn2;
                ranta = 0;
                if (!justP)
                {
                    ranta = (GetField(759000132) + imKvotAntal + GetField(759000232) + GetField(759000142) - exKvotAntal + GetField(759000152)) * value_share;
                    value_25 += ranta;
                }
                SetField(759000282, CTMath.MinValue(brytpunkt1 * 7.5, CTMath.PosValue(value_25)));
                SetField(759000302, CTMath.MinValue(brytpunkt1 * 10, CTMath.PosValue(value_25)));

                // tredje investeraralternativet
                value_25 = ratt_nedsattn3;
                ranta = 0;
                if (!justP)
                {
                    ranta = (GetField(759000133) + imKvotAntal + GetField(759000233) + GetField(759000143) - exKvotAntal + GetField(759000153)) * value_share;
                    value_25 += ranta;
                }
                SetField(759000283, CTMath.MinValue(brytpunkt1 * 7.5, CTMath.PosValue(value_25)));
                SetField(759000303, CTMath.MinValue(brytpunkt1 * 10, CTMath.PosValue(value_25)));

                // The caps are also shown in cells of their own. 759000290 gets the fixed 496305
                // that caps row 29 below.
                SetField(759000280, brytpunkt1 * 7.5);
                SetField(759000290, 496305d);
                SetField(759000300, brytpunkt1 * 10);

                // Row 29 starts from four income fields and subtracts valueToSub, which keeps only
                // what exceeds two thresholds. Example: travel 3000 and other expenses 4000 with
                // underlag_nedsattn 5000 leave 2000. Adding RUT of 4000 gives 6000, and taking off
                // min(6000, 5000) leaves 1000 to subtract.
                double underlag_nedsattn = GetOneOfTwoValues(102000012, 102000013, 1);
                double value_forv_specKap = 0;
                value_forv_specKap += GetField(900010101, 1);
                value_forv_specKap += GetField(900000024, 1);
                value_forv_specKap += GetField(102005039, 1);
                value_forv_specKap += GetField(102005028, 1);
                
                double valueToSub = 0;
                valueToSub += GetField(900000137, 1); //tjänsteresor
                valueToSub += GetField(900000139, 1); //övriga utgifter
                valueToSub -= CTMath.MinValue(valueToSub, underlag_nedsattn); //avrundning till 0 kr
                valueToSub += GetField(102005040, 1); //RUT
                valueToSub -= CTMath.MinValue(valueToSub, 5000); //avrundning till 0 kr

                value_forv_specKap -= valueToSub;

                // From here brytpunkt1 is reused as the fixed cap for row 29.
                brytpunkt1 = 496305d;
                
                // Row 29 is filled only outside the old system. Under IsGamlaSystemet all four of
                // its cells, cap included, are set to 0.
                if (!CommonWinSkattFunctions.WinSkattForm.IsGamlaSystemet())
                {
                    SetField(759000291, CTMath.MinValue(value_forv_specKap, brytpunkt1));

                    double tmpKap = value_forv_specKap;
                    if (!justP)
                    {
                        tmpKap += CTMath.PosValue(GetField(759000222)) - CTMath.PosValue(GetField(759000221));
                    }
                    SetField(759000292, CTMath.MinValue(tmpKap, brytpunkt1));

                    // tmpKap is reset before column 3's difference is added, because it still
                    // holds column 2's adjustment. For a passive business it was never adjusted,
                    // so column 3 also gets the unadjusted amount.
                    if (!justP)
                    {
                        tmpKap = value_forv_specKap;
                        tmpKap += CTMath.PosValue(GetField(759000223)) - CTMath.PosValue(GetField(759000221));
                    }
                    SetField(759000293, CTMath.MinValue(tmpKap, brytpunkt1));
                }
                else
                {
                    SetField(759000290, 0);
                    SetField(759000291, 0);
                    SetField(759000292, 0);
                    SetField(759000293, 0);
                }

                // Rows 31 and 32 of column 1 get one of two fixed pairs, depending on IsPensionar.
                if (IsPensionar())
                {
                    SetField(759000311, 478100L);
                    SetField(759000321, 670600L);
                }
                else
                {
                    SetField(759000311, 452100L);
                    SetField(759000321, 651700L);
                }
                
                // Row 35 starts from 900000022, the field the computation receives as
                // beskattningsbarInkomstKap. Columns 2 and 3 add column 1's row 12 and subtract
                // their own. Example: 50000, with row 12 at -20000 in column 1 and -35000 in
                // column 2, gives 65000 for column 2.
                SetField(759000351, GetField(900000022, 1));
                SetField(759000352, (GetField(900000022, 1) + GetField(759000121) - GetField(759000122)));
                SetField(759000353, (GetField(900000022, 1) + GetField(759000121) - GetField(759000123)));

                // Row 36 of column 1 is 900005018 plus 900000027. Row 37 is 900005019 plus
                // 900005023 in every column. Row 36 of columns 2 and 3 is written by
                // GetValuesFromSkatteberakningen below.
                SetField(759000361, (GetField(900005018, 1) + GetField(900000027, 1)));
                SetField(759000371, (GetField(900005019, 1) + GetField(900005023, 1)));
                SetField(759000372, (GetField(900005019, 1) + GetField(900005023, 1)));
                SetField(759000373, (GetField(900005019, 1) + GetField(900005023, 1)));

                // Alternativ0 writes only column 1's marginal figure 759000391. Alternativ1 and
                // Alternativ2 write row 36 and the marginal figure of columns 2 and 3. The calls
                // come after rows 12 to 23 and row 22 are final, because the computation reads
                // those cells.
                GetValuesFromSkatteberakningen(SkatteanalysAlternatv.Alternativ0);
                GetValuesFromSkatteberakningen(SkatteanalysAlternatv.Alternativ1);
                GetValuesFromSkatteberakningen(SkatteanalysAlternatv.Alternativ2);

                if (GetField(900000027, 1) != 0)
                {
                    SetField(759000904, "(inklusive erhållet prel. husavdrag)");
                }
                else
                {
                    SetField(759000904, "");
                }
            }

            // Row 38 is minus (row 36 - row 37). It runs even when forms 900 or 102 are missing,
            // using what rows 36 and 37 already hold.
            SetField(759000381, (GetField(759000361, 1) - GetField(759000371, 1)) * -1);
            SetField(759000382, (GetField(759000362, 1) - GetField(759000372, 1)) * -1);
            SetField(759000383, (GetField(759000363, 1) - GetField(759000373, 1)) * -1);
        }

        /// <summary>
        /// Static, so every instance of this class shares it. GetValuesFromSkatteberakningen reads
        /// it before showing its message.
        /// </summary>
        private static bool showWarning = true;

        /// <summary>
        /// Acts only on cells whose control is a WPF TextBox; any other control, or none, is left
        /// alone. Enabling also turns on ShowOnDisabled, which in WPF lets the tooltip show while
        /// the control is disabled, and places it at the mouse pointer. Disabling turns
        /// ShowOnDisabled off, removes the text and switches the service off.
        /// </summary>
        private void SetToolTipOnControl(long controlNo, string text, bool enable)
        {
            System.Windows.Controls.TextBox tb = GetControlObject(controlNo) as System.Windows.Controls.TextBox;
            if (tb == null)
                return;

            if (enable)
            {
                System.Windows.Controls.ToolTipService.SetIsEnabled(tb, true);
                System.Windows.Controls.ToolTipService.SetToolTip(tb, text);
                System.Windows.Controls.ToolTipService.SetShowOnDisabled(tb, true);
                System.Windows.Controls.ToolTipService.SetPlacement(tb, System.Windows.Controls.Primitives.PlacementMode.Mouse);
            }
            else 
            {
                System.Windows.Controls.ToolTipService.SetShowOnDisabled(tb, false);
                System.Windows.Controls.ToolTipService.SetToolTip(tb, null);
                System.Windows.Controls.ToolTipService.SetIsEnabled(tb, false);
            }
        }

        /// <summary>
        /// Walks the form 196 instances, then recomputes row 36 and the marginal figures of columns
        /// 2 and 3 through GetValuesFromSkatteberakningen.
        /// </summary>
        private void GetValuesFromN3A()
        {
            long bilagaTypeNo = 196;
            long bilagaNo = GetFirstMultNoInForm(bilagaTypeNo);
            while (bilagaNo != 0)
            {
                bilagaNo = GetNextMultNoInForm(bilagaTypeNo, bilagaNo);
            }

            GetValuesFromSkatteberakningen(SkatteanalysAlternatv.Alternativ1);
            GetValuesFromSkatteberakningen(SkatteanalysAlternatv.Alternativ2);
        }

        public void SendValuesToForm(string form)
        {
            if (form == "NE")
            {

            }
        }
        
        /// <summary>
        /// Recomputes column 1's rows 19, 20 and 22 from cells already on the sheet. Rows 25 onward
        /// are left as GetValuesFromNE wrote them.
        /// </summary>
        private void SumAlternativ1()
        {
            SetField(759000191, SumFields(new long[] {
				759000101, 
				759000111,
				759000121,
				759000131,
				759000141,
				759000151,
				759000161,
				759000171,
				759000181,
				759000231
			}));

            // Under IsGamlaSystemet, row 29 of column 1 is cleared. Otherwise the cell keeps what
            // GetValuesFromNE wrote.
            if (CommonWinSkattFunctions.WinSkattForm.IsGamlaSystemet())
            {
                SetField(759000291);
            }

            // split is the 759000200 percentage as a fraction; for example, 25 gives 0.25.
            double split = GetField(759000200) / 100;
            SetField(759000201, CTMath.TruncValue(CTMath.AbsValue(split * CTMath.PosValue(GetField(759000191))) * -1));
            SetField(759000221, SumFields(new long[] {
				759000191,
				759000201,
				759000211
			}));
        }
        /// <summary>
        /// Recomputes column 2 after one of its cells changed. Rows 18 to 22 come first. Then, when
        /// forms 187, 900 and 102 exist, rows 26 to 29, 35, 36 and 38 and the marginal figure
        /// follow. It reads 759000221, 759000261 and 759000252 as they stand, so those must be
        /// current. Column 3 is not touched.
        /// </summary>
        private void SumAlternativ2()
        {
            // Row 18 uses RoundDown here, while GetValuesFromNE uses TruncValue; both apply the
            // 0.2426 factor to row 17.
            SetField(759000182, CTMath.RoundDown(GetField(759000172) * 0.2426));

            SetField(759000192, SumFields(new long[] {
				759000102,
				759000112,
				759000122,
				759000132,
				759000142,
				759000152,
				759000162,
				759000172,
				759000182,
				759000232}));

            double split = GetField(759000200) / 100;
            SetField(759000202, CTMath.TruncValue(CTMath.AbsValue(split * CTMath.PosValue(GetField(759000192))) * -1));

            SetField(759000222, SumFields(new long[] {
				759000192,
				759000202,
				759000212
            }));

            // fysikerNo is the first form 187 instance. With 0, or without forms 900 and 102, only
            // rows 18 to 22 are updated.
            long fysikerNo = GetFirstMultNoInForm(187);
            if (fysikerNo != 0 && FormExist(900, 1) && FormExist(102, 1))
            {
                double imKvotAntal = GetField(187005035, fysikerNo);	// rad 28
                double exKvotAntal = GetField(187005036, fysikerNo);	// rad 29

                double share = 0;
                // Same base, active-business additions and share as column 2 gets in
                // GetValuesFromNE, now taken from the current cells.
                double ratt_nedsattn2 = GetField(102000928, 1) + GetOneOfTwoValues(102000024, 102000025, 1) + GetOneOfTwoValues(102000027, 102000028, 1);
                if (!IsXSet(187000023, fysikerNo))
                {
                    double tmp = (GetField(187005032, fysikerNo) + CTMath.NegValue(GetField(187005066, fysikerNo))) * ((100 - GetField(187005070, fysikerNo)) / 100);
                    tmp += CTMath.AbsValue(CTMath.NegValue(GetField(187005066, fysikerNo)));
                    ratt_nedsattn2 += GetField(759000222) - imKvotAntal + exKvotAntal - GetField(759000232) + CTMath.AbsValue(GetField(759000152)) + CTMath.AbsValue(GetField(759000142)) - GetField(759000132) + tmp;

                    share = (GetField(759000132) + imKvotAntal - exKvotAntal + GetField(759000232) + GetField(759000142) + GetField(759000152)) * split;
                }

                double brytpunkt1 = GetField(900010005, 1);
                double value_25 = ratt_nedsattn2; value_25 += share;
                SetField(759000282, CTMath.MinValue(brytpunkt1 * 7.5, CTMath.PosValue(value_25)));
                SetField(759000302, CTMath.MinValue(brytpunkt1 * 10, CTMath.PosValue(value_25)));

                // share is reused for row 26: column 1's row 26, plus PosValue of column 2's
                // row-22 total minus PosValue of column 1's, then PosValue.
                share = GetField(759000261);
                share += CTMath.PosValue(GetField(759000222)) - CTMath.PosValue(GetField(759000221));
                SetField(759000262, CTMath.PosValue(share));
                SetField(759000272, (GetField(759000252) + GetField(759000262)));

                // Row 29 of column 2 repeats the GetValuesFromNE steps with the cap written as a
                // literal. Under IsGamlaSystemet the cell is then set to null.
                double underlag_nedsattn = GetOneOfTwoValues(102000012, 102000013, 1);
                double value_forv_specKap = 0;
                value_forv_specKap += GetField(900010101, 1);
                value_forv_specKap += GetField(900000024, 1);
                value_forv_specKap += GetField(102005039, 1);
                value_forv_specKap += GetField(102005028, 1);

                double valueToSub = 0;
                valueToSub += GetField(900000137, 1); //tjänsteresor
                valueToSub += GetField(900000139, 1); //övriga utgifter
                valueToSub -= CTMath.MinValue(valueToSub, underlag_nedsattn); //avrundning till 0 kr
                valueToSub += GetField(102005040, 1); //RUT
                valueToSub -= CTMath.MinValue(valueToSub, 5000); //avrundning till 0 kr

                value_forv_specKap -= valueToSub;
                if (!IsXSet(187000023, fysikerNo))
                {
                    value_forv_specKap += CTMath.PosValue(GetField(759000222)) - CTMath.PosValue(GetField(759000221));
                }

                SetField(759000292, CTMath.MinValue(value_forv_specKap, 496305d));
                if (CommonWinSkattFunctions.WinSkattForm.IsGamlaSystemet())
                {
                    SetField(759000292, null);
                }

                // Row 35 again: 900000022 plus column 1's row 12 minus column 2's.
                SetField(759000352, (GetField(900000022, 1) + GetField(759000121) - GetField(759000122)));

                // Runs the tax computation for column 2 with the new totals, then sets row 38 from
                // rows 36 and 37.
                GetValuesFromSkatteberakningen(SkatteanalysAlternatv.Alternativ1);
                SetField(759000382, (GetField(759000362, 1) - GetField(759000372, 1)) * -1);
            }
        }
        /// <summary>
        /// Column-3 counterpart of SumAlternativ2, with every column-2 field number raised by one
        /// and Alternativ2 passed to the tax computation.
        /// </summary>
        private void SumAlternativ3()
        {
            SetField(759000183, CTMath.RoundDown(GetField(759000173) * 0.2426));

            SetField(759000193, SumFields(new long[] {
				759000103, 
				759000113, 
				759000123,
				759000133,
				759000143,
				759000153,
				759000163,
				759000173,
				759000183,
				759000233 
			}));

            double split = GetField(759000200) / 100;
            SetField(759000203, CTMath.TruncValue(CTMath.AbsValue(split * CTMath.PosValue(GetField(759000193))) * -1));
            SetField(759000223, SumFields(new long[] {
				759000193, 
				759000203, 
				759000213
			}));

            // The tax rows are recomputed only when form 187, form 900 instance 1 and form 102
            // exist.
            long fysikerNo = GetFirstMultNoInForm(187);
            if (fysikerNo != 0 && FormExist(900, 1) && FormExist(102, 0))
            {

                double ratt_nedsattn2 = GetField(102000928, 1) + GetOneOfTwoValues(102000024, 102000025, 1) + GetOneOfTwoValues(102000027, 102000028, 1);
                double share = 0;
                // The quota amounts are read only inside the active-business branch. A passive
                // business keeps the base and a zero share.
                if (!IsXSet(187000023, fysikerNo))
                {
                    double imKvotAntal = GetField(187005035, fysikerNo);	// rad 28
                    double exKvotAntal = GetField(187005036, fysikerNo);	// rad 29

                    double tmp = (GetField(187005032, fysikerNo) + CTMath.NegValue(GetField(187005066, fysikerNo))) * ((100 - GetField(187005070, fysikerNo)) / 100);
                    tmp += CTMath.AbsValue(CTMath.NegValue(GetField(187005066, fysikerNo)));
                    ratt_nedsattn2 += GetField(759000223) - imKvotAntal + exKvotAntal - GetField(759000233) + CTMath.AbsValue(GetField(759000153)) + CTMath.AbsValue(GetField(759000143)) - GetField(759000133) + tmp;

                    share = (GetField(759000133) + imKvotAntal - exKvotAntal + GetField(759000233) + GetField(759000143) + GetField(759000153)) * split;
                }

                double brytpunkt1 = GetField(900010005, 1);
                double value_25 = ratt_nedsattn2; value_25 += share;
                SetField(759000283, CTMath.MinValue(brytpunkt1 * 7.5, CTMath.PosValue(value_25)));
                SetField(759000303, CTMath.MinValue(brytpunkt1 * 10, CTMath.PosValue(value_25)));

                share = GetField(759000261);
                share += CTMath.PosValue(GetField(759000223)) - CTMath.PosValue(GetField(759000221));
                SetField(759000263, CTMath.PosValue(share));

                SetField(759000273, (GetField(759000253) + GetField(759000263)));

                double underlag_nedsattn = GetOneOfTwoValues(102000012, 102000013, 1);
                double value_forv_specKap = 0;
                value_forv_specKap += GetField(900010101, 1);
                value_forv_specKap += GetField(900000024, 1);
                value_forv_specKap += GetField(102005039, 1);
                value_forv_specKap += GetField(102005028, 1);

                double valueToSub = 0;
                valueToSub += GetField(900000137, 1); //tjänsteresor
                valueToSub += GetField(900000139, 1); //övriga utgifter
                valueToSub -= CTMath.MinValue(valueToSub, underlag_nedsattn); //avrundning till 0 kr
                valueToSub += GetField(102005040, 1); //RUT
                valueToSub -= CTMath.MinValue(valueToSub, 5000); //avrundning till 0 kr

                value_forv_specKap -= valueToSub;

                if (!IsXSet(187000023, fysikerNo))
                {
                    value_forv_specKap += CTMath.PosValue(GetField(759000223)) - CTMath.PosValue(GetField(759000221));
                }

                // Row 29 of column 3 has the same fixed cap and is set to null under
                // IsGamlaSystemet.
                SetField(759000293, CTMath.MinValue(value_forv_specKap, 496305d));
                if (CommonWinSkattFunctions.WinSkattForm.IsGamlaSystemet())
                {
                    SetField(759000293, null);
                }

                SetField(759000353, (GetField(900000022, 1) + GetField(759000121) - GetField(759000123)));

                // Tax computation for column 3, then row 38 from rows 36 and 37.
                GetValuesFromSkatteberakningen(SkatteanalysAlternatv.Alternativ2);

                SetField(759000383, (GetField(759000363, 1) - GetField(759000373, 1)) * -1);
            }
        }
        
        /// <summary>
        /// Fills a new Fysiker_Indata from form 900 instance 1 and the application data and
        /// overrides it with one column's cells. It then runs Compute twice for columns 2 and 3
        /// (once for row 36) and once for column 1, the last run each time after lowering the
        /// business income by 1000 to get the marginal figure. Nothing is computed when form 900
        /// instance 1 is missing, and the message then depends on showWarning.
        /// </summary>
        private void GetValuesFromSkatteberakningen(SkatteanalysAlternatv alternativ)
        {
            long skattetableFormNo = 900;
            if (!FormExist(skattetableFormNo, 1))
            {
                if (showWarning)
                {
                    QuickMessage.Show("En skatteberäkning måste ha gjorts innan skatteanalysen kan fungera fullt ut.", QuickMessage.Image.Error);
                }
                return;
            }

            Fysiker_Indata skatte = new Fysiker_Indata();
            Fysiker_Utdata utdata = new Fysiker_Utdata();
            Fysiker suppl = new Fysiker(skatte, utdata);
            // index is the field-number offset: 0 for Alternativ0 and Alternativ1, 1 for
            // Alternativ2. Example: 759000152 + index reads 759000152 for column 2 and 759000153
            // for column 3.
            long index = 0;

            if (alternativ == SkatteanalysAlternatv.Alternativ2)
                index = 1;

            if (skatte != null && utdata != null && suppl != null)
            {
                skatte.namn = WinSkattMain.Instance.BasInfo.Name;
                skatte.pNr = WinSkattMain.Instance.BasInfo.PersonNo;
                skatte.streetAdress = WinSkattMain.Instance.BasInfo.StreetAdress;
                skatte.postAdress = WinSkattMain.Instance.BasInfo.ZipCode;
                skatte.lkfKod = ((WinSkattAppData)WinSkattMain.Instance.AppData).LkfKod;
                // medlemISvenskaKyrkan is assigned again from 900000016 further down, and that
                // later value is the one Compute sees.
                skatte.medlemISvenskaKyrkan = ((WinSkattAppData)WinSkattMain.Instance.AppData).MedlemISvenskaKyrkan;
                skatte.kommunalSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).KommunSkatt;
                skatte.forsamlingsSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).ForsamlingsSkatt;
                skatte.begravningsSkatteSats = ((WinSkattAppData)WinSkattMain.Instance.AppData).BegravningsSkatt;
                skatte.kommun = ((WinSkattAppData)WinSkattMain.Instance.AppData).Kommun;
                skatte.forsamling = ((WinSkattAppData)WinSkattMain.Instance.AppData).Forsamling;
                // getFromPreliminar is true whenever the text field 900010037 is anything other
                // than "INK1".
                skatte.getFromPreliminar = (WinSkattMain.Instance.AnyForm.GetXField(900010037, 1) != "INK1" ? true : false);

                // preliminarSkatt goes into the output object, not the input, before Compute runs.
                utdata.preliminarSkatt = WinSkattMain.Instance.AnyForm.GetField(900005019, 1);
                skatte.investerarAvdrag = WinSkattMain.Instance.AnyForm.GetField(900000190, 1);
                skatte.ovrigPrelskatt = WinSkattMain.Instance.AnyForm.GetField(900005047, 1);
                skatte.RUFR_KUskatt = WinSkattMain.Instance.AnyForm.GetField(900005034, 1);
                skatte.Fskatt = WinSkattMain.Instance.AnyForm.GetField(900005030, 1);
                skatte.SAskatt = WinSkattMain.Instance.AnyForm.GetField(900005031, 1);
                skatte.KU_KLskatt = WinSkattMain.Instance.AnyForm.GetField(900005032, 1);
                skatte.preliminarASkatt = WinSkattMain.Instance.AnyForm.GetField(900000032, 1);
                skatte.preliminarFSkatt = WinSkattMain.Instance.AnyForm.GetField(900000033, 1);
                skatte.preliminarKSkatt = WinSkattMain.Instance.AnyForm.GetField(900000069, 1);

                // From here each input is copied from form 900 instance 1, so the computation
                // starts from the stored tax calculation's figures. Flags become true only when
                // their field equals 1.
                skatte.manaderISverige = WinSkattMain.Instance.AnyForm.GetField(900000009, 1);
                skatte.ersattningarFranFAAB = WinSkattMain.Instance.AnyForm.GetField(900000010, 1);
                skatte.erhallenPension = WinSkattMain.Instance.AnyForm.GetField(900000012, 1);
                skatte.singel = (WinSkattMain.Instance.AnyForm.GetField(900000014, 1) == 1 ? true : false);
                skatte.dodsbo = (WinSkattMain.Instance.AnyForm.GetField(900000015, 1) == 1 ? true : false);
                skatte.medlemISvenskaKyrkan = (WinSkattMain.Instance.AnyForm.GetField(900000016, 1) == 1 ? true : false);
                skatte.inkomstTjanst = WinSkattMain.Instance.AnyForm.GetField(900000017, 1);
                skatte.aktivNVHiHB = WinSkattMain.Instance.AnyForm.GetField(900000021, 1);
                skatte.allmannaAvdrag = WinSkattMain.Instance.AnyForm.GetField(900000020, 1);
                skatte.beskattningsbarInkomstKap = WinSkattMain.Instance.AnyForm.GetField(900000022, 1);

                skatte.annatForvarvsArbete = WinSkattMain.Instance.AnyForm.GetField(900000024, 1);
                skatte.underlagPensionskostnader = WinSkattMain.Instance.AnyForm.GetField(900000026, 1);
                skatte.tillgodofordRedHUS = WinSkattMain.Instance.AnyForm.GetField(900000027, 1);
                skatte.inkomstUtanSjukpenning = WinSkattMain.Instance.AnyForm.GetField(900000028, 1);
                skatte.karensdagar_NY = WinSkattMain.Instance.AnyForm.GetField(900000049, 1);
                skatte.stodOmradesProcent = WinSkattMain.Instance.AnyForm.GetField(900000030, 1);
                skatte.avliditUnderAret = (WinSkattMain.Instance.AnyForm.GetField(900000031, 1) == 1 ? true : false);
                skatte.sjukpenningIPassivNVH = WinSkattMain.Instance.AnyForm.GetField(900000034, 1);
                skatte.expansionsfondSkatt = WinSkattMain.Instance.AnyForm.GetField(900000075, 1);
                skatte.ackInk1 = WinSkattMain.Instance.AnyForm.GetField(900000037, 1);
                skatte.ackInk2 = WinSkattMain.Instance.AnyForm.GetField(900000038, 1);
                skatte.ackInk3 = WinSkattMain.Instance.AnyForm.GetField(900000039, 1);
                skatte.ackInk4 = WinSkattMain.Instance.AnyForm.GetField(900000040, 1);
                skatte.ackInk5 = WinSkattMain.Instance.AnyForm.GetField(900000041, 1);
                skatte.ackInk6 = WinSkattMain.Instance.AnyForm.GetField(900000042, 1);
                skatte.ackInk7 = WinSkattMain.Instance.AnyForm.GetField(900000043, 1);
                skatte.ackInk8 = WinSkattMain.Instance.AnyForm.GetField(900000044, 1);
                skatte.ackInk9 = WinSkattMain.Instance.AnyForm.GetField(900000045, 1);
                skatte.fordelningsAr = WinSkattMain.Instance.AnyForm.GetField(900000046, 1);
                skatte.framtidaFordelningsAr = WinSkattMain.Instance.AnyForm.GetField(900000047, 1);
                skatte.inkomstAttFordela = WinSkattMain.Instance.AnyForm.GetField(900000048, 1);
                skatte.tomtHyreshusUnderUppforande = WinSkattMain.Instance.AnyForm.GetField(900000051, 1);
                skatte.smahusFullSkatt = WinSkattMain.Instance.AnyForm.GetField(900000052, 1);
                skatte.underlagForetagsStod = WinSkattMain.Instance.AnyForm.GetField(900000053, 1);
                skatte.tomtSmahusHusUnderUppforande = WinSkattMain.Instance.AnyForm.GetField(900000054, 1);
                skatte.hyreshusFullSkatt = WinSkattMain.Instance.AnyForm.GetField(900000055, 1);
                skatte.hyreshusHalvSkatt = WinSkattMain.Instance.AnyForm.GetField(900000056, 1);
                skatte.betaltSenastFeb10 = WinSkattMain.Instance.AnyForm.GetField(900000057, 1);
                skatte.betaltSenastMaj03 = WinSkattMain.Instance.AnyForm.GetField(900000058, 1);
                skatte.betaltSenastJun30 = WinSkattMain.Instance.AnyForm.GetField(900000059, 1);
                skatte.underlagAvkastningsSkatt_15 = WinSkattMain.Instance.AnyForm.GetField(900000060, 1);
                skatte.forseningsAvgift = WinSkattMain.Instance.AnyForm.GetField(900000062, 1);
                skatte.aldersPension = (WinSkattMain.Instance.AnyForm.GetField(900000063, 1) == 1 ? true : false);
                skatte.inflyttadJanuariBeskAr = (WinSkattMain.Instance.AnyForm.GetField(900000162, 1) == 1 ? true : false);
                skatte.MarginalskattBeraknaTjanst = WinSkattMain.Instance.AnyForm.GetField(900000064, 1);
                skatte.useEgnaKommSkatter = (WinSkattMain.Instance.AnyForm.GetField(900000065, 1) == 1 ? true : false);
                skatte.ingaEgenAvgifter = (WinSkattMain.Instance.AnyForm.GetField(900000066, 1) == 1 ? true : false);
                skatte.helAldersPension = (WinSkattMain.Instance.AnyForm.GetField(900000067, 1) == 1 ? true : false);
                skatte.fortidsPension = (WinSkattMain.Instance.AnyForm.GetField(900000068, 1) == 1 ? true : false);
                skatte.kiRanta = WinSkattMain.Instance.AnyForm.GetField(900000070, 1);
                skatte.sjukpenningIAktivNVH = WinSkattMain.Instance.AnyForm.GetField(900000071, 1);
                skatte.industri = WinSkattMain.Instance.AnyForm.GetField(900000072, 1);
                skatte.vattenkraft = WinSkattMain.Instance.AnyForm.GetField(900000171, 1);
                skatte.lokaler = WinSkattMain.Instance.AnyForm.GetField(900000073, 1);
                skatte.vindkraftverk = WinSkattMain.Instance.AnyForm.GetField(900000170, 1);
                skatte.utlForvarsInk = WinSkattMain.Instance.AnyForm.GetField(900000077, 1);
                skatte.utlKapitalInk = WinSkattMain.Instance.AnyForm.GetField(900000078, 1);
                skatte.manuelTransfer = (WinSkattMain.Instance.AnyForm.GetField(900000079, 1) == 1 ? true : false);
                skatte.utlBetKapitalSkatt = WinSkattMain.Instance.AnyForm.GetField(900000080, 1);
                skatte.utlBetOvrigSkatt = WinSkattMain.Instance.AnyForm.GetField(900000147, 1);
                skatte.utlMetodCredit = (WinSkattMain.Instance.AnyForm.GetField(900000081, 1) == 1 ? true : false);
                skatte.utlManBeloppOvrigSkatt = WinSkattMain.Instance.AnyForm.GetField(900000163, 1);
                skatte.utlManBeloppKapitalSkatt = WinSkattMain.Instance.AnyForm.GetField(900000164, 1);
                skatte.utlManBeloppAvkastningsSkatt = WinSkattMain.Instance.AnyForm.GetField(900000165, 1);
                skatte.smahusHalvSkatt = WinSkattMain.Instance.AnyForm.GetField(900000082, 1);
                skatte.underlagJobbSkatteavdrag = WinSkattMain.Instance.AnyForm.GetField(900000158, 1);
                skatte.prelReduktionROTRUT = WinSkattMain.Instance.AnyForm.GetField(900000159, 1);
                skatte.sparadSjukforsakringsProcent_NY = WinSkattMain.Instance.AnyForm.GetField(900000084, 1);
                skatte.sparadEfterlevandeProcent = WinSkattMain.Instance.AnyForm.GetField(900000086, 1);
                skatte.sparadAldersProcent = WinSkattMain.Instance.AnyForm.GetField(900000087, 1);
                skatte.sparadForaldraForsakringsProcent = WinSkattMain.Instance.AnyForm.GetField(900000088, 1);
                skatte.sparadArbetsSkadeProcent = WinSkattMain.Instance.AnyForm.GetField(900000089, 1);
                skatte.sparadArbetsmarknadsAvgiftsProcent = WinSkattMain.Instance.AnyForm.GetField(900000090, 1);
                skatte.sparadLoneAvgiftsProcent = WinSkattMain.Instance.AnyForm.GetField(900000091, 1);
                skatte.karensdagar_7 = WinSkattMain.Instance.AnyForm.GetField(900000180, 1);
                skatte.karensdagar_14 = WinSkattMain.Instance.AnyForm.GetField(900000181, 1);
                skatte.karensdagar_30 = WinSkattMain.Instance.AnyForm.GetField(900000182, 1);
                skatte.karensdagar_60 = WinSkattMain.Instance.AnyForm.GetField(900000183, 1);
                skatte.karensdagar_90 = WinSkattMain.Instance.AnyForm.GetField(900000184, 1);
                skatte.karensdagar_1 = WinSkattMain.Instance.AnyForm.GetField(900000168, 1);
                skatte.dodsbo1991EllerTidigare = (WinSkattMain.Instance.AnyForm.GetField(900000092, 1) == 1 ? true : false);
                skatte.mainFormIsFD = (WinSkattMain.Instance.AnyForm.GetField(900000093, 1) == 1 ? true : false);
                skatte.under1000kr = WinSkattMain.Instance.AnyForm.GetField(900000094, 1);
                skatte.underlagAvkastningsSkatt_27 = WinSkattMain.Instance.AnyForm.GetField(900000095, 1);
                skatte.kiRantaBasRanta = WinSkattMain.Instance.AnyForm.GetField(900000096, 1);
                skatte.kiRantaBasRantaAndrat = WinSkattMain.Instance.AnyForm.GetField(900000097, 1);
                skatte.kiRantaBeraknad = WinSkattMain.Instance.AnyForm.GetField(900000098, 1);
                skatte.kiRantaAutoCalculate = (WinSkattMain.Instance.AnyForm.GetField(900000099, 1) == 1 ? true : false);
                skatte.privatPensionForsakring = WinSkattMain.Instance.AnyForm.GetField(900000100, 1);
                skatte.kommunalInkomstSkatt = WinSkattMain.Instance.AnyForm.GetField(900000101, 1);
                skatte.kyrkoavgift = WinSkattMain.Instance.AnyForm.GetField(900000102, 1);
                skatte.begravningsavgift = WinSkattMain.Instance.AnyForm.GetField(900000103, 1);
                skatte.uppdragsBeloppINVH = WinSkattMain.Instance.AnyForm.GetField(900000106, 1);
                skatte.helEllerHalvFastighetSkatt = WinSkattMain.Instance.AnyForm.GetField(900000107, 1);
                skatte.nedsGenerellDelagare = WinSkattMain.Instance.AnyForm.GetField(900000176, 1);
                skatte.nedsGenerellDelagareHB = WinSkattMain.Instance.AnyForm.GetField(900000177, 1);
                skatte.nedsGenerellSjalvSumma = WinSkattMain.Instance.AnyForm.GetField(900000179, 1);
                skatte.raknarGenerellNedsAuto = (WinSkattMain.Instance.AnyForm.GetField(900000178, 1) == 1 ? true : false);
                skatte.nedsStodomradeArbAvg = WinSkattMain.Instance.AnyForm.GetField(900000108, 1);
                skatte.nedsStodomradeEgenavg = WinSkattMain.Instance.AnyForm.GetField(900000109, 1);
                skatte.kiRantaBasRantaDatum = WinSkattMain.Instance.AnyForm.GetXField(900000110, 1);
                skatte.kiRantaBasRantaDatumAndrat = WinSkattMain.Instance.AnyForm.GetXField(900000111, 1);
                skatte.kiRantaBeslutsDatum = WinSkattMain.Instance.AnyForm.GetXField(900000112, 1);
                skatte.kiRantaBetalningDatum = WinSkattMain.Instance.AnyForm.GetXField(900000113, 1);
                skatte.utlandskNyckelperson = (WinSkattMain.Instance.AnyForm.GetField(900000114, 1) == 1 ? true : false);
                skatte.sjoIsSjoinkomst = (WinSkattMain.Instance.AnyForm.GetField(900000115, 1) == 1 ? true : false);
                skatte.sjoIsNarfart = (WinSkattMain.Instance.AnyForm.GetField(900000116, 1) == 1 ? true : false);
                skatte.sjoIsHelaAret = (WinSkattMain.Instance.AnyForm.GetField(900000117, 1) == 1 ? true : false);
                skatte.sjoAntaldagar = WinSkattMain.Instance.AnyForm.GetField(900000118, 1);
                skatte.kiRantaKomplDatum2 = WinSkattMain.Instance.AnyForm.GetXField(900000185, 1);
                skatte.saldoPaSkattekonto = WinSkattMain.Instance.AnyForm.GetField(900000119, 1);
                skatte.sjoSjoinkomstAvdrag = WinSkattMain.Instance.AnyForm.GetField(900000120, 1);
                skatte.sjoSjoinkomstReduktion = WinSkattMain.Instance.AnyForm.GetField(900000121, 1);
                skatte.underlagNyckelPerson = WinSkattMain.Instance.AnyForm.GetField(900000122, 1);
                skatte.inkomstAnstallning = WinSkattMain.Instance.AnyForm.GetField(900000123, 1);
                skatte.avgarAnstallning = WinSkattMain.Instance.AnyForm.GetField(900000124, 1);
                skatte.kod120 = WinSkattMain.Instance.AnyForm.GetField(900000169, 1);
                skatte.underlagPensionAnstallning = WinSkattMain.Instance.AnyForm.GetField(900000125, 1);

                skatte.avgarAnnatForvarv = WinSkattMain.Instance.AnyForm.GetField(900000127, 1);
                skatte.underlagPensionAnnatForvarv = WinSkattMain.Instance.AnyForm.GetField(900000128, 1);

                skatte.underlagFastighetsSkatt = WinSkattMain.Instance.AnyForm.GetField(900000132, 1);
                skatte.antalVardeEnheterFastighetsAvgift = WinSkattMain.Instance.AnyForm.GetField(900000133, 1);
                skatte.specInkomstTjanst = WinSkattMain.Instance.AnyForm.GetField(900000135, 1);
                skatte.specToFArbete = WinSkattMain.Instance.AnyForm.GetField(900000136, 1);
                skatte.specTjansteresor = WinSkattMain.Instance.AnyForm.GetField(900000137, 1);
                skatte.specTillfalligtArbete = WinSkattMain.Instance.AnyForm.GetField(900000138, 1);
                skatte.specOvrigaUtgifter = WinSkattMain.Instance.AnyForm.GetField(900000139, 1);

                skatte.statligSkatt20Underlag = WinSkattMain.Instance.AnyForm.GetField(900000143, 1);
                skatte.statligSkatt20Skatt = WinSkattMain.Instance.AnyForm.GetField(900000144, 1);
                skatte.statligSkatt25Underlag = WinSkattMain.Instance.AnyForm.GetField(900000145, 1);
                skatte.statligSkatt25Skatt = WinSkattMain.Instance.AnyForm.GetField(900000146, 1);

                // These thresholds are cast to long, dropping any fraction. 900010005 is the same
                // field GetValuesFromNE uses for the caps of rows 28 and 30.
                skatte.BRYTPUNKT_TAX_AR_MINUS_4 = (long)WinSkattMain.Instance.AnyForm.GetField(900010001, 1);
                skatte.BRYTPUNKT_TAX_AR_MINUS_3 = (long)WinSkattMain.Instance.AnyForm.GetField(900010002, 1);
                skatte.BRYTPUNKT_TAX_AR_MINUS_2 = (long)WinSkattMain.Instance.AnyForm.GetField(900010003, 1);
                skatte.BRYTPUNKT_TAX_AR_MINUS_1 = (long)WinSkattMain.Instance.AnyForm.GetField(900010004, 1);
                skatte.BASBELOPP = (long)WinSkattMain.Instance.AnyForm.GetField(900010005, 1);
                skatte.BRYTPUNKT = (long)WinSkattMain.Instance.AnyForm.GetField(900010007, 1);
                skatte.BRYTPUNKT_HIGH = (long)WinSkattMain.Instance.AnyForm.GetField(900010008, 1);
                skatte.INKOMST_PROCENT = WinSkattMain.Instance.AnyForm.GetField(900010009, 1);
                skatte.INKOMST_PROCENT_HIGH = WinSkattMain.Instance.AnyForm.GetField(900010010, 1);
                skatte.BASBELOPP_VIKT = WinSkattMain.Instance.AnyForm.GetField(900010013, 1);
                skatte.GRUNDAVDRAG_BAS_VIKT = WinSkattMain.Instance.AnyForm.GetField(900010014, 1);
                skatte.GRUNDAVDRAG_PENSIONARS_VIKT = WinSkattMain.Instance.AnyForm.GetField(900010015, 1);
                skatte.KOD_11_13_VIKT = WinSkattMain.Instance.AnyForm.GetField(900010016, 1);
                skatte.KOD_21_23_VIKT = WinSkattMain.Instance.AnyForm.GetField(900010017, 1);
                skatte.HUNDRA_AVRUNDNING = WinSkattMain.Instance.AnyForm.GetField(900010018, 1);
                skatte.STATSLANERANTA = WinSkattMain.Instance.AnyForm.GetField(900010019, 1);
                skatte.KAPSKATT = WinSkattMain.Instance.AnyForm.GetField(900010020, 1);
                skatte.FORMOGENHETS_PROCENT = WinSkattMain.Instance.AnyForm.GetField(900010021, 1);
                skatte.EXPANSIONSMEDEL_PROCENT = WinSkattMain.Instance.AnyForm.GetField(900010022, 1);
                skatte.PENSIONARSAR = WinSkattMain.Instance.AnyForm.GetXField(900010023, 1);
                skatte.PENSIONSAVGIFT = WinSkattMain.Instance.AnyForm.GetField(900010024, 1);
                skatte.LONESKATTS_PROCENT = WinSkattMain.Instance.AnyForm.GetField(900010027, 1);
                skatte.ARBETSSKADE_PROCENT = WinSkattMain.Instance.AnyForm.GetField(900010031, 1);
                skatte.LONEAVGIFT_PROCENT = WinSkattMain.Instance.AnyForm.GetField(900010032, 1);
                skatte.ARBETSMARKNADSAVGIFT_PROCENT = WinSkattMain.Instance.AnyForm.GetField(900010033, 1);
                skatte.EFTERLEVANDE_PROCENT = WinSkattMain.Instance.AnyForm.GetField(900010034, 1);
                skatte.ALDER_PROCENT = WinSkattMain.Instance.AnyForm.GetField(900010035, 1);
                skatte.FORALDRAFORSAKRING_PROCENT = WinSkattMain.Instance.AnyForm.GetField(900010036, 1);
                skatte.sjukforsakringsProcent_NY = WinSkattMain.Instance.AnyForm.GetField(900010048, 1);
                skatte.arbetsSkadeProcent = WinSkattMain.Instance.AnyForm.GetField(900010040, 1);
                skatte.arbetsmarknadsAvgiftsProcent = WinSkattMain.Instance.AnyForm.GetField(900010041, 1);
                skatte.loneAvgiftsProcent = WinSkattMain.Instance.AnyForm.GetField(900010042, 1);
                skatte.efterlevandeProcent = WinSkattMain.Instance.AnyForm.GetField(900010044, 1);
                skatte.aldersProcent = WinSkattMain.Instance.AnyForm.GetField(900010045, 1);
                skatte.foraldraForsakringsProcent = WinSkattMain.Instance.AnyForm.GetField(900010046, 1);
                skatte.MAX_SJUKFORSAKRINGS_PROCENT_NY = WinSkattMain.Instance.AnyForm.GetField(900010094, 1);
                skatte.SJUKFORSAKRINGS_PROCENT_NY = WinSkattMain.Instance.AnyForm.GetField(900010095, 1);
                skatte.SJUK_FJORTON_KARENSDAGAR = WinSkattMain.Instance.AnyForm.GetField(900010096, 1);
                skatte.SJUK_TRETTIO_KARENSDAGAR_NY = WinSkattMain.Instance.AnyForm.GetField(900010097, 1);
                skatte.SJUK_SEXTIO_KARENSDAGAR = WinSkattMain.Instance.AnyForm.GetField(900010098, 1);
                skatte.SJUK_NITTIO_KARENSDAGAR = WinSkattMain.Instance.AnyForm.GetField(900010099, 1);

                skatte.samboKommunalSkatt = WinSkattMain.Instance.AnyForm.GetField(900010052, 1);
                skatte.samboStatligInkomstSkatt = WinSkattMain.Instance.AnyForm.GetField(900010054, 1);
                skatte.samboStatligSkattKap = WinSkattMain.Instance.AnyForm.GetField(900010055, 1);
                skatte.samboSkattepliktigInkomst = WinSkattMain.Instance.AnyForm.GetField(900010056, 1);
                skatte.samboInkomstKap = WinSkattMain.Instance.AnyForm.GetField(900010057, 1);

                skatte.kommunalSkatt1 = WinSkattMain.Instance.AnyForm.GetField(900010058, 1);
                skatte.statligInkomstSkatt1 = WinSkattMain.Instance.AnyForm.GetField(900010060, 1);
                skatte.statligSkattKap1 = WinSkattMain.Instance.AnyForm.GetField(900010061, 1);
                skatte.skattepliktigInkomst1 = WinSkattMain.Instance.AnyForm.GetField(900010062, 1);
                skatte.inkomstKap1 = WinSkattMain.Instance.AnyForm.GetField(900010063, 1);

                skatte.kommunalSkatt2 = WinSkattMain.Instance.AnyForm.GetField(900010064, 1);
                skatte.statligInkomstSkatt2 = WinSkattMain.Instance.AnyForm.GetField(900010066, 1);
                skatte.statligSkattKap2 = WinSkattMain.Instance.AnyForm.GetField(900010067, 1);
                skatte.skattepliktigInkomst2 = WinSkattMain.Instance.AnyForm.GetField(900010068, 1);
                skatte.inkomstKap2 = WinSkattMain.Instance.AnyForm.GetField(900010069, 1);

                skatte.kommunalSkatt3 = WinSkattMain.Instance.AnyForm.GetField(900010070, 1);
                skatte.statligInkomstSkatt3 = WinSkattMain.Instance.AnyForm.GetField(900010072, 1);
                skatte.statligSkattKap3 = WinSkattMain.Instance.AnyForm.GetField(900010073, 1);
                skatte.skattepliktigInkomst3 = WinSkattMain.Instance.AnyForm.GetField(900010074, 1);
                skatte.inkomstKap3 = WinSkattMain.Instance.AnyForm.GetField(900010075, 1);

                skatte.kommunalSkatt4 = WinSkattMain.Instance.AnyForm.GetField(900010076, 1);
                skatte.statligInkomstSkatt4 = WinSkattMain.Instance.AnyForm.GetField(900010078, 1);
                skatte.statligSkattKap4 = WinSkattMain.Instance.AnyForm.GetField(900010079, 1);
                skatte.skattepliktigInkomst4 = WinSkattMain.Instance.AnyForm.GetField(900010080, 1);
                skatte.inkomstKap4 = WinSkattMain.Instance.AnyForm.GetField(900010081, 1);

                skatte.kommunalSkatt5 = WinSkattMain.Instance.AnyForm.GetField(900010082, 1);
                skatte.statligInkomstSkatt5 = WinSkattMain.Instance.AnyForm.GetField(900010084, 1);
                skatte.statligSkattKap5 = WinSkattMain.Instance.AnyForm.GetField(900010085, 1);
                skatte.skattepliktigInkomst5 = WinSkattMain.Instance.AnyForm.GetField(900010086, 1);
                skatte.inkomstKap5 = WinSkattMain.Instance.AnyForm.GetField(900010087, 1);

                skatte.kommunalSkatt6 = WinSkattMain.Instance.AnyForm.GetField(900010088, 1);
                skatte.statligInkomstSkatt6 = WinSkattMain.Instance.AnyForm.GetField(900010090, 1);
                skatte.statligSkattKap6 = WinSkattMain.Instance.AnyForm.GetField(900010091, 1);
                skatte.skattepliktigInkomst6 = WinSkattMain.Instance.AnyForm.GetField(900010092, 1);
                skatte.inkomstKap6 = WinSkattMain.Instance.AnyForm.GetField(900010093, 1);

                skatte.NegativRanta = WinSkattMain.Instance.AnyForm.GetField(900000155, 1);
                skatte.PositivRanta = WinSkattMain.Instance.AnyForm.GetField(900000154, 1);
                skatte.reduktionGava = WinSkattMain.Instance.AnyForm.GetField(900010109, 1);
                skatte.reduktionMikroEl = WinSkattMain.Instance.AnyForm.GetField(900010089, 1);
                skatte.minskningExpansionsmedel = WinSkattMain.Instance.AnyForm.GetField(900000074, 1);
                skatte.underlagPensionsPremieSkatt = WinSkattMain.Instance.AnyForm.GetField(900000025, 1);
                skatte.aktivNVH = WinSkattMain.Instance.AnyForm.GetField(900000018, 1);
                skatte.passivNVH = WinSkattMain.Instance.AnyForm.GetField(900000019, 1);

                // For columns 2 and 3, the inputs the sheet can change are replaced with that
                // column's cells before the first Compute. Column 1 keeps the form-900 figures and
                // gets no row 36 from here.
                if (alternativ != SkatteanalysAlternatv.Alternativ0)
                {
                    skatte.okningExpansionsmedel = CTMath.AbsValue(GetField(759000152 + index));

                    // nrfrt_ink is the column's row-22 total. It is forced to 0 for a passive
                    // business, so the active-income inputs below do not move.
                    double nrfrt_ink = GetField(759000222 + index);	// 4c
                    if (IsXSet(187000023, GetFirstMultNoInForm(187)))
                    {
                        nrfrt_ink = 0;	// passiv -> ingen förändring på Aktiva Inkomsten
                    }

                    // inkomstAnnatForvarv and underlagJobbSkatteavdrag are rebuilt from nrfrt_ink
                    // and form-102 fields. The same two expressions appear three times in this
                    // method and must match.
                    skatte.inkomstAnnatForvarv = CTMath.MaxValue(nrfrt_ink + GetField(102005029, 1), GetField(900000071, 1)) + CTMath.PosValue(GetOneOfTwoValues(102000027, 102000028, 1));
                    skatte.underlagJobbSkatteavdrag = CTMath.PosValue(nrfrt_ink + GetField(102005029, 1) + GetField(102000929, 1) + GetField(102000928, 1) + CTMath.PosValue(GetOneOfTwoValues(102000027, 102000028, 1) - GetField(102000946, 1)) + CTMath.PosValue(GetOneOfTwoValues(102000024, 102000025, 1) - GetField(102000947, 1)) - CTMath.MaxValue(0, GetField(102000014, 1) - 11000) - GetField(102000016, 1) - GetField(102000017, 1) - CTMath.MaxValue(0, GetField(102000018, 1) - 5000) - GetField(102000033, 1) - (GetField(102005080, 1) + GetField(900000120, 1) + CTMath.MinValue(GetField(900000071, 1), nrfrt_ink + GetField(102005029, 1))));
                    // Capital income adds the column's row 12 with its sign reversed. Example: row
                    // 12 at -20000 raises beskattningsbarInkomstKap by 20000.
                    skatte.beskattningsbarInkomstKap = GetField(102000961, 1) + GetField(102000049, 1) * (11.0 / 15) - GetField(102005070, 1) + GetField(102005071, 1) + GetField(759000122 + index) * -1;

                    // A negative row 12 goes to PositivRanta and anything else to NegativRanta,
                    // and the other of the two is set to 0.
                    if (GetField(759000122 + index) < 0)
                    {
                        skatte.PositivRanta = GetField(759000122 + index);
                        skatte.NegativRanta = 0;
                    }
                    else
                    {
                        skatte.NegativRanta = GetField(759000122 + index);
                        skatte.PositivRanta = 0;
                    }

                    skatte.minskningExpansionsmedel = GetField(759000232 + index);
                    skatte.underlagPensionsPremieSkatt = CTMath.AbsValue(GetField(759000172 + index));

                    // The column's row-22 total replaces aktivNVH for an active business or
                    // passivNVH for a passive one, but only when it is zero or more. A negative
                    // total leaves the form-900 value.
                    long bilagaNo = GetFirstMultNoInForm(187);
                    if (!IsXSet(187000023, bilagaNo))
                    {
                        if (GetField(759000222 + index) >= 0)
                            skatte.aktivNVH = GetField(759000222 + index);
                    }
                    else if (GetField(759000222 + index) >= 0)
                    {
                        skatte.passivNVH = GetField(759000222 + index);
                    }
                    suppl.Compute();

                    // Row 36 of the column is the final tax plus 900000027, the same addition made
                    // for 759000361.
                    SetField(759000362 + index, (utdata.slutligSkatt + GetField(900000027, 1)));
                }
                
                double diff = 0;

                // isNAVH is taken from the text GetValuesFromNE put in 759000013, while nrfrt_ink
                // below checks 187000023 directly.
                bool isNAVH = false;
                if (GetXField(759000013).Contains("Passiv"))
                    isNAVH = true;

                // Marginal figure: the business income is lowered by 1000 and the tax is computed
                // again on the same input object, which still carries every override made above.
                // Example: a reference tax of 150000 and a new tax of 149480 give diff 520, stored
                // as 520 / 1000 * 100 = 52.
                if (alternativ == SkatteanalysAlternatv.Alternativ0)
                {
                    double refVal = GetField(759000361);
                    if (isNAVH)
                    {
                        // Income of 1000 or less is not lowered, so aktivNVH or passivNVH keeps
                        // its earlier value.
                        if (GetField(759000221) > 1000)
                        {
                            skatte.passivNVH = GetField(759000221) - 1000;
                        }
                    }
                    else if (GetField(759000221) > 1000)
                    {
                        skatte.aktivNVH = GetField(759000221) - 1000;
                    }

                    // nrfrt_ink is lowered by 1000 without the check against 1000 made above.
                    double nrfrt_ink = GetField(759000221) - 1000;	// 4c
                    if (IsXSet(187000023, GetFirstMultNoInForm(187)))
                    {
                        nrfrt_ink = 0;	// passiv -> ingen förändring på Aktiva Inkomsten
                    }

                    skatte.inkomstAnnatForvarv = CTMath.MaxValue(nrfrt_ink + GetField(102005029, 1), GetField(900000071, 1)) + CTMath.PosValue(GetOneOfTwoValues(102000027, 102000028, 1));
                    skatte.underlagJobbSkatteavdrag = CTMath.PosValue(nrfrt_ink + GetField(102005029, 1) + GetField(102000929, 1) + GetField(102000928, 1) + CTMath.PosValue(GetOneOfTwoValues(102000027, 102000028, 1) - GetField(102000946, 1)) + CTMath.PosValue(GetOneOfTwoValues(102000024, 102000025, 1) - GetField(102000947, 1)) - CTMath.MaxValue(0, GetField(102000014, 1) - 11000) - GetField(102000016, 1) - GetField(102000017, 1) - CTMath.MaxValue(0, GetField(102000018, 1) - 5000) - GetField(102000033, 1) - (GetField(102005080, 1) + GetField(900000120, 1) + CTMath.MinValue(GetField(900000071, 1), nrfrt_ink + GetField(102005029, 1))));

                    suppl.Compute();
                    double skatt2 = (utdata.slutligSkatt + GetField(900000027, 1));
                    diff = refVal - skatt2;
                    SetField(759000391, diff / 1000 * 100);
                }
                else
                {
                    // For columns 2 and 3, the reference is the row 36 just written by the first
                    // Compute, and the result goes to 759000392 or 759000393.
                    double refVal2 = GetField(759000362 + index);
                    if (isNAVH)
                    {
                        if (GetField(759000222 + index) > 1000)
                        {
                            skatte.passivNVH = GetField(759000222 + index) - 1000;
                        }
                    }
                    else if (GetField(759000222 + index) > 1000)
                    {
                        skatte.aktivNVH = GetField(759000222 + index) - 1000;
                    }

                    double nrfrt_ink = GetField(759000222 + index) - 1000;	// 4c
                    if (IsXSet(187000023, GetFirstMultNoInForm(187)))
                    {
                        nrfrt_ink = 0;	// passiv -> ingen förändring på Aktiva Inkomsten
                    }

                    skatte.inkomstAnnatForvarv = CTMath.MaxValue(nrfrt_ink + GetField(102005029, 1), GetField(900000071, 1)) + CTMath.PosValue(GetOneOfTwoValues(102000027, 102000028, 1));
                    skatte.underlagJobbSkatteavdrag = CTMath.PosValue(nrfrt_ink + GetField(102005029, 1) + GetField(102000929, 1) + GetField(102000928, 1) + CTMath.PosValue(GetOneOfTwoValues(102000027, 102000028, 1) - GetField(102000946, 1)) + CTMath.PosValue(GetOneOfTwoValues(102000024, 102000025, 1) - GetField(102000947, 1)) - CTMath.MaxValue(0, GetField(102000014, 1) - 11000) - GetField(102000016, 1) - GetField(102000017, 1) - CTMath.MaxValue(0, GetField(102000018, 1) - 5000) - GetField(102000033, 1) - (GetField(102005080, 1) + GetField(900000120, 1) + CTMath.MinValue(GetField(900000071, 1), nrfrt_ink + GetField(102005029, 1))));

                    suppl.Compute();
                    double skatt2 = (utdata.slutligSkatt + GetField(900000027, 1));
                    diff = refVal2 - skatt2;
                    SetField(759000392 + index, diff / 1000 * 100);
                }

                skatte = null;
                utdata = null;
                suppl = null;
            }  
        }
        #endregion
    }
}
