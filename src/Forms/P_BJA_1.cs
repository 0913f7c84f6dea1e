/*
 * Implements the twelve pages of one multi-page worksheet on top of P_BJA. Each page owns a block
 * of control numbers at 630000000 plus 5000 per page after the first. Every page runs the same
 * cycle: when IsFarProcess is false it calls SetStartYear to get the start sheet, then runs
 * base.PreProcessForm, then its own recalculation (SumAll on page 1, UpdatePageN on pages 2 to
 * 12). On pages 2 to 12, the offset-009 checkbox is cleared and disabled when that page is the
 * start sheet. In ProcessControl, offset 002 goes to UpdateVerksamhet, offsets 003 and 004 form a
 * toggle pair, and the amount offsets rerun the page recalculation. Right-clicks are routed to
 * ProcessButtonClicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using CommonWinSkattFunctions;
using CoreBotManager;
using CoreCommonTypes;
using CoreConversionManager;
using CoreDataBase;
using CoreFormModel;
using CoreInfo;
using WinSkattMainClass;
using CoreWarningManager;

namespace Forms
{
    /// <summary>
    /// First page, using control block 630000xxx. Unlike the later pages, it has no offset-009
    /// checkbox handling and totals with SumAll instead of an UpdatePage method.
    /// </summary>
    public class P_BJA_1 : P_BJA
    {
        public P_BJA_1(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // SetStartYear is called only outside IsFarProcess and before the base setup. The
            // start sheet it reports is not used on this page.
            if (!IsFarProcess)
            {
                Int64 startSheet = 0;
                SetStartYear(ref startSheet);

            }
            base.PreProcessForm();
            // SumAll follows the base call, so it works on whatever the base setup left in the
            // fields.
            SumAll();
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(Int64 controlNo)
        {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                // Offset 002 of the block. The same offset on every page goes to UpdateVerksamhet.
                case 630000002:
                {
                    UpdateVerksamhet(controlNo);
                    break;
                }
                case 630000003:
                case 630000004: 
                {
                    // The clicked control and its partner are passed together. The same pair list
                    // is used whichever of the two fired.
                    ToggleCheckBoxStatusX(controlNo, new long[] { 630000003, 630000004 });
                    break;
                }
                // Page 1 recalculates on offsets 010 to 017, 019 to 021 and 023. Offsets 018 and
                // 022 are not listed and reach only the default branch.
                case 630000010:
                case 630000011:
                case 630000012:
                case 630000013:
                case 630000014:
                case 630000015:
                case 630000016:
                case 630000017:
                case 630000019:
                case 630000020:
                case 630000021:
                case 630000023:
                {
                    SumAll();
                    break;
                }
                default: { break; }
            }
            return 0;
        }

        /// <summary>
        /// A right-click is handled as a button click on the same control. The choice argument is
        /// not used.
        /// </summary>
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// Page 2, using control block 630005xxx (630000000 + 1 × 5000). It recalculates with
    /// UpdatePage2.
    /// </summary>
    public class P_BJA_2 : P_BJA
    {
        public P_BJA_2(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            if (!IsFarProcess)
            {
                // startSheet starts at 0 and is passed by ref to SetStartYear. The value it holds
                // afterwards decides the checkbox state below.
                Int64 startSheet = 0;
                SetStartYear(ref startSheet);
                // When this page is the start sheet, checkbox 630005009 is forced off and
                // disabled. On any other page it is re-enabled but keeps its current check state.
                if (startSheet == PageNo)
                {
                    CheckBoxSetStatus(630005009, false);
                    EnableControl(630005009, false);
                }
                else
                {
                    EnableControl(630005009, true);
                }
                    
            }
            // The base setup and UpdatePage2 run after the checkbox state is settled, so the
            // recalculation sees the forced-off value on the start sheet.
            base.PreProcessForm();
            UpdatePage2();
            return 0;
        }

        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }

        public override int ProcessControl(Int64 controlNo) {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 630005002:
                {
                    UpdateVerksamhet(controlNo);
                    break;
                }
                case 630005003:
                // Offsets 003 and 004 act as a pair through ToggleCheckBoxStatusX. Both ids are
                // always passed, whichever was clicked.
                case 630005004: 
                {
                    ToggleCheckBoxStatusX(controlNo, new long[] { 630005003, 630005004 });
                    break;
                }
                // All 17 offsets from 009 to 025, including the checkbox at 009, rerun
                // UpdatePage2. A checkbox change therefore recalculates the page too.
                case 630005009:
                case 630005010:
                case 630005011:
                case 630005012:
                case 630005013:
                case 630005014:
                case 630005015:
                case 630005016:
                case 630005017:
                case 630005018:
                case 630005019:
                case 630005020:
                case 630005021:
                case 630005022:
                case 630005023:
                case 630005024:
                case 630005025: {
                    UpdatePage2();
                    break;
                }
                default: { break; }
            }
            return 0;
        }
        /// <summary>
        /// Right-clicks reuse the left-click path via ProcessButtonClicked. The choice argument is
        /// not used.
        /// </summary>
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice) {
            ProcessButtonClicked(controlNo);
            return 0;
        }
        
    }

    /// <summary>
    /// Page 3, using control block 630010xxx (630000000 + 2 × 5000). Its flow matches page 2, with
    /// UpdatePage3.
    /// </summary>
    public class P_BJA_3 : P_BJA
    {
        public P_BJA_3(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            if (!IsFarProcess)
            {
                Int64 startSheet = 0;
                SetStartYear(ref startSheet);
                // Worked case: if SetStartYear leaves startSheet at 3 and PageNo is 3, then
                // 630010009 is unchecked and disabled. With startSheet 2 it is only re-enabled.
                if (startSheet == PageNo)
                {
                    CheckBoxSetStatus(630010009, false);
                    EnableControl(630010009, false);
                }
                else
                {
                    EnableControl(630010009, true);
                }
            }
            // This order is required: the checkbox state is set first, then base.PreProcessForm,
            // then UpdatePage3.
            base.PreProcessForm();
            UpdatePage3();
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(Int64 controlNo) {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 630010002:
                {
                    UpdateVerksamhet(controlNo);
                    break;
                }
                // Toggle pair for this page. The ids are this page's block plus 003 and 004.
                case 630010003:
                case 630010004:
                {
                    ToggleCheckBoxStatusX(controlNo, new long[] { 630010003, 630010004 }); // avbockningsbokning vid högerklick
                    break; // mutex, markerar bara en checkbox, kan frigöras för att kunna markera flera, egentligen olagligt
                }
                // Offsets 009 to 025 (17 controls) rerun UpdatePage3, including the start-sheet
                // checkbox.
                case 630010009:
                case 630010010:
                case 630010011:
                case 630010012:
                case 630010013:
                case 630010014:
                case 630010015:
                case 630010016:
                case 630010017:
                case 630010018:
                case 630010019:
                case 630010020:
                case 630010021:
                case 630010022:
                case 630010023:
                case 630010024:
                case 630010025: {
                    UpdatePage3();
                    break;
                }
                default: { break; }
            }
            return 0;
        }
        /// <summary>
        /// Routes a right-click to ProcessButtonClicked for the same control. The choice value is
        /// ignored.
        /// </summary>
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice) {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// Page 4, using control block 630015xxx (630000000 + 3 × 5000). It recalculates with
    /// UpdatePage4.
    /// </summary>
    public class P_BJA_4 : P_BJA
    {
        public P_BJA_4(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            if (!IsFarProcess)
            {
                Int64 startSheet = 0;
                SetStartYear(ref startSheet);
                // The start-sheet check disables 630015009 only on the page whose PageNo equals
                // the value returned through ref. The check is skipped entirely under
                // IsFarProcess.
                if (startSheet == PageNo)
                {
                    CheckBoxSetStatus(630015009, false);
                    EnableControl(630015009, false);
                }
                else
                {
                    EnableControl(630015009, true);
                }
            }
            // The base setup runs after the start-sheet handling, then UpdatePage4 recomputes.
            base.PreProcessForm();
            UpdatePage4();
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(Int64 controlNo) {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 630015002:
                {
                    UpdateVerksamhet(controlNo);
                    break;
                }
                // Pair 630015003/630015004 is handled by ToggleCheckBoxStatusX with both ids.
                case 630015003:
                case 630015004:
                {
                    ToggleCheckBoxStatusX(controlNo, new long[] { 630015003, 630015004 }); // avbockningsbokning vid högerklick
                    break; // mutex, markerar bara en checkbox, kan frigöras för att kunna markera flera, egentligen olagligt
                }
                // Offsets 009 to 025 (17 controls) rerun UpdatePage4.
                case 630015009:
                case 630015010:
                case 630015011:
                case 630015012:
                case 630015013:
                case 630015014:
                case 630015015:
                case 630015016:
                case 630015017:
                case 630015018:
                case 630015019:
                case 630015020:
                case 630015021:
                case 630015022:
                case 630015023:
                case 630015024:
                case 630015025: {
                    UpdatePage4();
                    break;
                }
                default: { break; }
            }
            return 0;
        }
        /// <summary>
        /// The right-click handler delegates to ProcessButtonClicked and ignores choice.
        /// </summary>
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice) {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// Page 5, using control block 630020xxx (630000000 + 4 × 5000). It recalculates with
    /// UpdatePage5.
    /// </summary>
    public class P_BJA_5 : P_BJA
    {
        public P_BJA_5(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            if (!IsFarProcess)
            {
                Int64 startSheet = 0;
                SetStartYear(ref startSheet);
                // On the start sheet, 630020009 is cleared and disabled. Elsewhere it is enabled
                // without changing its state.
                if (startSheet == PageNo)
                {
                    CheckBoxSetStatus(630020009, false);
                    EnableControl(630020009, false);
                }
                else
                {
                    EnableControl(630020009, true);
                }
            }
            // The base setup follows the checkbox handling, and UpdatePage5 runs last.
            base.PreProcessForm();
            UpdatePage5();
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(Int64 controlNo) {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 630020002:
                {
                    UpdateVerksamhet(controlNo);
                    break;
                }
                // Pair 630020003/630020004 is passed together to ToggleCheckBoxStatusX.
                case 630020003:
                case 630020004:
                {
                    ToggleCheckBoxStatusX(controlNo, new long[] { 630020003, 630020004 }); // avbockningsbokning vid högerklick
                    break; // mutex, markerar bara en checkbox, kan frigöras för att kunna markera flera, egentligen olagligt
                }
                // All 17 offsets from 009 to 025 rerun UpdatePage5.
                case 630020009:
                case 630020010:
                case 630020011:
                case 630020012:
                case 630020013:
                case 630020014:
                case 630020015:
                case 630020016:
                case 630020017:
                case 630020018:
                case 630020019:
                case 630020020:
                case 630020021:
                case 630020022:
                case 630020023:
                case 630020024:
                case 630020025: {
                    UpdatePage5();
                    break;
                }
                default: { break; }
            }
            return 0;
        }
        /// <summary>
        /// Right-clicks take the button-click path. The choice argument is unused.
        /// </summary>
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice) {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// Page 6, using control block 630025xxx (630000000 + 5 × 5000). It recalculates with
    /// UpdatePage6.
    /// </summary>
    public class P_BJA_6 : P_BJA
    {
        public P_BJA_6(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            if (!IsFarProcess)
            {
                Int64 startSheet = 0;
                SetStartYear(ref startSheet);
                // The start-sheet test targets 630025009. It is forced off and disabled only when
                // startSheet equals PageNo.
                if (startSheet == PageNo)
                {
                    CheckBoxSetStatus(630025009, false);
                    EnableControl(630025009, false);
                }
                else
                {
                    EnableControl(630025009, true);
                }
            }
            // UpdatePage6 runs after the base setup, with the checkbox already settled.
            base.PreProcessForm();
            UpdatePage6();
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(Int64 controlNo) {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 630025002:
                {
                    UpdateVerksamhet(controlNo);
                    break;
                }
                // Pair 630025003/630025004 is toggled together through ToggleCheckBoxStatusX.
                case 630025003:
                case 630025004:
                {
                    ToggleCheckBoxStatusX(controlNo, new long[] { 630025003, 630025004 }); // avbockningsbokning vid högerklick
                    break; // mutex, markerar bara en checkbox, kan frigöras för att kunna markera flera, egentligen olagligt
                }
                // Offsets 009 to 025 (17 controls) rerun UpdatePage6.
                case 630025009:
                case 630025010:
                case 630025011:
                case 630025012:
                case 630025013:
                case 630025014:
                case 630025015:
                case 630025016:
                case 630025017:
                case 630025018:
                case 630025019:
                case 630025020:
                case 630025021:
                case 630025022:
                case 630025023:
                case 630025024:
                case 630025025: {
                    UpdatePage6();
                    break;
                }
                default: { break; }
            }
            return 0;
        }
        /// <summary>
        /// Delegates a right-click to ProcessButtonClicked. The choice value is ignored.
        /// </summary>
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice) {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// Page 7, using control block 630030xxx (630000000 + 6 × 5000). It recalculates with
    /// UpdatePage7.
    /// </summary>
    public class P_BJA_7 : P_BJA
    {
        public P_BJA_7(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            if (!IsFarProcess)
            {
                Int64 startSheet = 0;
                SetStartYear(ref startSheet);
                // When this page is the start sheet, 630030009 is unchecked and locked. Otherwise
                // it is unlocked.
                if (startSheet == PageNo)
                {
                    CheckBoxSetStatus(630030009, false);
                    EnableControl(630030009, false);
                }
                else
                {
                    EnableControl(630030009, true);
                }
            }
            // The base setup comes after the start-sheet handling, and UpdatePage7 comes last.
            base.PreProcessForm();
            UpdatePage7();
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(Int64 controlNo) {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 630030002:
                {
                    UpdateVerksamhet(controlNo);
                    break;
                }
                // Pair 630030003/630030004 is handled together by ToggleCheckBoxStatusX.
                case 630030003:
                case 630030004:
                {
                    ToggleCheckBoxStatusX(controlNo, new long[] { 630030003, 630030004 }); // avbockningsbokning vid högerklick
                    break; // mutex, markerar bara en checkbox, kan frigöras för att kunna markera flera, egentligen olagligt
                }
                // All 17 offsets from 009 to 025 rerun UpdatePage7.
                case 630030009:
                case 630030010:
                case 630030011:
                case 630030012:
                case 630030013:
                case 630030014:
                case 630030015:
                case 630030016:
                case 630030017:
                case 630030018:
                case 630030019:
                case 630030020:
                case 630030021:
                case 630030022:
                case 630030023:
                case 630030024:
                case 630030025: {
                    UpdatePage7();
                    break;
                }
                default: { break; }
            }
            return 0;
        }
        /// <summary>
        /// Right-click delegates to ProcessButtonClicked. The choice value is unused.
        /// </summary>
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice) {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// Page 8, using control block 630035xxx (630000000 + 7 × 5000). It recalculates with
    /// UpdatePage8.
    /// </summary>
    public class P_BJA_8 : P_BJA
    {
        public P_BJA_8(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            if (!IsFarProcess)
            {
                Int64 startSheet = 0;
                SetStartYear(ref startSheet);
                // On the start sheet, 630035009 is cleared and disabled. On other pages it is
                // re-enabled.
                if (startSheet == PageNo)
                {
                    CheckBoxSetStatus(630035009, false);
                    EnableControl(630035009, false);
                }
                else
                {
                    EnableControl(630035009, true);
                }
            }
            // UpdatePage8 follows the base setup, after the checkbox has been settled.
            base.PreProcessForm();
            UpdatePage8();
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(Int64 controlNo) {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 630035002:
                {
                    UpdateVerksamhet(controlNo);
                    break;
                }
                // Pair 630035003/630035004 goes to ToggleCheckBoxStatusX as one list.
                case 630035003:
                case 630035004:
                {
                    ToggleCheckBoxStatusX(controlNo, new long[] { 630035003, 630035004 }); // avbockningsbokning vid högerklick
                    break; // mutex, markerar bara en checkbox, kan frigöras för att kunna markera flera, egentligen olagligt
                }
                // Offsets 009 to 025 (17 controls) rerun UpdatePage8. This is the last page whose
                // list includes offset 016.
                case 630035009:
                case 630035010:
                case 630035011:
                case 630035012:
                case 630035013:
                case 630035014:
                case 630035015:
                case 630035016:
                case 630035017:
                case 630035018:
                case 630035019:
                case 630035020:
                case 630035021:
                case 630035022:
                case 630035023:
                case 630035024:
                case 630035025: {
                    UpdatePage8();
                    break;
                }
                default: { break; }
            }
            return 0;
        }
        /// <summary>
        /// Routes a right-click to ProcessButtonClicked. The choice value is ignored.
        /// </summary>
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice) {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// Page 9, using control block 630040xxx (630000000 + 8 × 5000). It recalculates with
    /// UpdatePage9.
    /// </summary>
    public class P_BJA_9 : P_BJA
    {
        public P_BJA_9(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            if (!IsFarProcess)
            {
                Int64 startSheet = 0;
                SetStartYear(ref startSheet);
                // If startSheet equals PageNo, 630040009 is unchecked and disabled. Otherwise it
                // is enabled.
                if (startSheet == PageNo)
                {
                    CheckBoxSetStatus(630040009, false);
                    EnableControl(630040009, false);
                }
                else
                {
                    EnableControl(630040009, true);
                }
            }
            // The base setup runs after the checkbox handling, then UpdatePage9.
            base.PreProcessForm();
            UpdatePage9();
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(Int64 controlNo) {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 630040002:
                {
                    UpdateVerksamhet(controlNo);
                    break;
                }
                // Pair 630040003/630040004 is toggled together.
                case 630040003:
                case 630040004:
                {
                    ToggleCheckBoxStatusX(controlNo, new long[] { 630040003, 630040004 }); // avbockningsbokning vid högerklick
                    break; // mutex, markerar bara en checkbox, kan frigöras för att kunna markera flera, egentligen olagligt
                }
                // Sixteen offsets rerun UpdatePage9: 009 to 015 and 017 to 025. 630040016 is not
                // listed, so a change to it reaches only the default branch.
                case 630040009:
                case 630040010:
                case 630040011:
                case 630040012:
                case 630040013:
                case 630040014:
                case 630040015:
                case 630040017:
                case 630040018:
                case 630040019:
                case 630040020:
                case 630040021:
                case 630040022:
                case 630040023:
                case 630040024:
                case 630040025: {
                    UpdatePage9();
                    break;
                }
                default: { break; }
            }
            return 0;
        }
        /// <summary>
        /// A right-click is treated as a button click on the same control. The choice value is
        /// ignored.
        /// </summary>
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice) {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// Page 10, using control block 630045xxx (630000000 + 9 × 5000). It recalculates with
    /// UpdatePage10.
    /// </summary>
    public class P_BJA_10 : P_BJA
    {
        public P_BJA_10(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            if (!IsFarProcess)
            {
                Int64 startSheet = 0;
                SetStartYear(ref startSheet);
                // On the start sheet, 630045009 is forced off and disabled. Elsewhere it is
                // enabled.
                if (startSheet == PageNo)
                {
                    CheckBoxSetStatus(630045009, false);
                    EnableControl(630045009, false);
                }
                else
                {
                    EnableControl(630045009, true);
                }
            }
            // UpdatePage10 runs last, after the base setup.
            base.PreProcessForm();
            UpdatePage10();
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(Int64 controlNo) {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 630045002:
                {
                    UpdateVerksamhet(controlNo);
                    break;
                }
                // Pair 630045003/630045004 is handled by ToggleCheckBoxStatusX with both ids.
                case 630045003:
                case 630045004:
                {
                    ToggleCheckBoxStatusX(controlNo, new long[] { 630045003, 630045004 }); // avbockningsbokning vid högerklick
                    break; // mutex, markerar bara en checkbox, kan frigöras för att kunna markera flera, egentligen olagligt
                }
                // As on page 9, offset 016 is absent: 630045016 does not rerun UpdatePage10 from
                // this switch.
                case 630045009:
                case 630045010:
                case 630045011:
                case 630045012:
                case 630045013:
                case 630045014:
                case 630045015:
                case 630045017:
                case 630045018:
                case 630045019:
                case 630045020:
                case 630045021:
                case 630045022:
                case 630045023:
                case 630045024:
                case 630045025: {
                    UpdatePage10();
                    break;
                }
                default: { break; }
            }
            return 0;
        }
        /// <summary>
        /// Right-click delegates to ProcessButtonClicked. The choice value is unused.
        /// </summary>
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice) {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// Page 11, using control block 630050xxx (630000000 + 10 × 5000). It recalculates with
    /// UpdatePage11.
    /// </summary>
    public class P_BJA_11 : P_BJA
    {
        public P_BJA_11(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            if (!IsFarProcess)
            {
                Int64 startSheet = 0;
                SetStartYear(ref startSheet);
                // When startSheet equals PageNo, 630050009 is cleared and locked. Otherwise it is
                // unlocked.
                if (startSheet == PageNo)
                {
                    CheckBoxSetStatus(630050009, false);
                    EnableControl(630050009, false);
                }
                else
                {
                    EnableControl(630050009, true);
                }
            }
            // The base setup follows the checkbox handling, and UpdatePage11 comes last.
            base.PreProcessForm();
            UpdatePage11();
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(Int64 controlNo) {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 630050002:
                {
                    UpdateVerksamhet(controlNo);
                    break;
                }
                // Pair 630050003/630050004 is passed together to ToggleCheckBoxStatusX.
                case 630050003:
                case 630050004:
                {
                    ToggleCheckBoxStatusX(controlNo, new long[] { 630050003, 630050004 }); // avbockningsbokning vid högerklick
                    break; // mutex, markerar bara en checkbox, kan frigöras för att kunna markera flera, egentligen olagligt
                }
                // Sixteen offsets (009 to 015 and 017 to 025) rerun UpdatePage11. 630050016 is not
                // among them.
                case 630050009:
                case 630050010:
                case 630050011:
                case 630050012:
                case 630050013:
                case 630050014:
                case 630050015:
                case 630050017:
                case 630050018:
                case 630050019:
                case 630050020:
                case 630050021:
                case 630050022:
                case 630050023:
                case 630050024:
                case 630050025: {
                    UpdatePage11();
                    break;
                }
                default: { break; }
            }
            return 0;
        }
        /// <summary>
        /// A right-click is handled as a button click. The choice value is ignored.
        /// </summary>
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice) {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// Page 12 is the last page, using control block 630055xxx (630000000 + 11 × 5000). It
    /// recalculates with UpdatePage12.
    /// </summary>
    public class P_BJA_12 : P_BJA
    {
        public P_BJA_12(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            if (!IsFarProcess)
            {
                Int64 startSheet = 0;
                SetStartYear(ref startSheet);
                // On the start sheet, 630055009 is unchecked and disabled. On other pages it is
                // enabled.
                if (startSheet == PageNo)
                {
                    CheckBoxSetStatus(630055009, false);
                    EnableControl(630055009, false);
                }
                else
                {
                    EnableControl(630055009, true);
                }
            }
            // The base setup runs after the start-sheet check, and UpdatePage12 follows.
            base.PreProcessForm();
            UpdatePage12();
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        public override int ProcessControl(Int64 controlNo) {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 630055002:
                {
                    UpdateVerksamhet(controlNo);
                    break;
                }
                // Pair 630055003/630055004 goes to ToggleCheckBoxStatusX together.
                case 630055003:
                case 630055004:
                {
                    ToggleCheckBoxStatusX(controlNo, new long[] { 630055003, 630055004 }); // avbockningsbokning vid högerklick
                    break; // mutex, markerar bara en checkbox, kan frigöras för att kunna markera flera, egentligen olagligt
                }
                // Offsets 009 to 015 and 017 to 025 rerun UpdatePage12. 630055016 is not listed.
                case 630055009:
                case 630055010:
                case 630055011:
                case 630055012:
                case 630055013:
                case 630055014:
                case 630055015:
                case 630055017:
                case 630055018:
                case 630055019:
                case 630055020:
                case 630055021:
                case 630055022:
                case 630055023:
                case 630055024:
                case 630055025: {
                    UpdatePage12();
                    break;
                }
                default: { break; }
            }
            return 0;
        }
        /// <summary>
        /// Routes a right-click to ProcessButtonClicked for the same control. The choice value is
        /// ignored.
        /// </summary>
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice) {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    
}
