/*
 * Recalculates one page of a form as its controls change. The page has twenty stepped rows whose
 * controls are numbered from 547000008 in steps of 7, plus one extra row at 547000184–547000190.
 * Each row also has a date control in the consecutive block 547000160–547000180. PreProcessForm
 * brings the totals up to date and sets up popup menus on 21 controls. ProcessControl rewrites the
 * changed value, reruns that row's GetAverageValue and ProcessOneRowPage1 steps, and then calls
 * SumAll. SumAll rebuilds four column totals and calls SumLinkedForms only when one of two of
 * those totals changed.
 */
#pragma warning disable 1591

namespace Forms {
    
    
    /// <summary>
    /// P_BAAB_1
    /// </summary>
    public class P_BAAB_1 : global::ObdeLin.P_BAAB {
        
        /// <summary>
        /// Hands both numbers straight to P_BAAB. The class declares no fields, so every value it
        /// reads or writes is a field of the base form.
        /// </summary>
        public P_BAAB_1(long pageNo, long multNo) : 
                base(pageNo, multNo) {
        }
        
        /// <summary>
        /// Prepares the page: base preparation first, then a full SumAll so the stored totals match
        /// the row values before any edit, then popup menus for the 21 controls that the
        /// right-click and dynamic-menu handlers below also list.
        /// </summary>
        public override int PreProcessForm() {
            // Runs before SumAll so the page-specific steps read fields after the base
            // preparation.
            base.PreProcessForm();
            
            #line 63 "..\..\Resources\P_BAAB.xfrm"
            // Gives correct totals even if the user never changes a control. Because SumAll
            // compares 547000153 and 547000154 before and after, opening the page also updates
            // linked forms when those stored totals were stale.
            this.SumAll();
            
            #line default
            #line hidden
            
            #line 64 "..\..\Resources\P_BAAB.xfrm"
            // Set up on its own because 547000187 belongs to the extra row, which lies outside the
            // 547000011–547000144 range of the loop below.
            InitializePopupMenu((long)(547000187));
            
            #line default
            #line hidden
            
            #line 65 "..\..\Resources\P_BAAB.xfrm"
            // Visits 547000011, 547000018, …, 547000144: (144 − 11) / 7 + 1 = 20 controls, the
            // fourth column (b+3) of each stepped row. With 547000187 they make the 21 controls
            // listed in ProcessRightMouseButtonDown and ProcessDynamicContextPopUpMenuItems, so
            // all three lists must change together.
            for (long counter_47 = (long)(547000011); (counter_47 <= (long)(547000144)); counter_47 = (counter_47 + (long)(7))) {
                // The loop variable is already the control number, so no index-to-control
                // conversion is needed.
                InitializePopupMenu((long)(counter_47));
            }
            
            #line default
            #line hidden
            // Returns 0 on every path; nothing in this method reports failure through the return
            // value.
            return 0;
        }
        
        /// <summary>
        /// Adds nothing after the base step, since the page keeps no state of its own to finish or
        /// release.
        /// </summary>
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        
        /// <summary>
        /// Handles one changed control in three ordered passes. The first switch may rewrite the
        /// value (copy from the row above, or check a date). The second switch reruns the affected
        /// row, or rebuilds one total. SumAll then refreshes all four totals. The copy must come
        /// before the row step so GetAverageValue sees the copied value.
        /// </summary>
        public override int ProcessControl(long controlNo) {
            // The base handling runs first; everything below reads fields after it returns.
            base.ProcessControl(controlNo);
            
            #line 77 "..\..\Resources\P_BAAB.xfrm"
            // Copy cases: the second column (b+1) of stepped rows two to twenty, 547000016 to
            // 547000142 in steps of 7, 19 controls. The first row's 547000009 is not listed
            // because it has no row above it.
            switch (controlNo) {
                case (long)(547000016): 
                case (long)(547000023): 
                case (long)(547000030): 
                case (long)(547000037): 
                case (long)(547000044): 
                case (long)(547000051): 
                case (long)(547000058): 
                case (long)(547000065): 
                case (long)(547000072): 
                case (long)(547000079): 
                case (long)(547000086): 
                case (long)(547000093): 
                case (long)(547000100): 
                case (long)(547000107): 
                case (long)(547000114): 
                case (long)(547000121): 
                case (long)(547000128): 
                case (long)(547000135): 
                case (long)(547000142): 
                
                #line default
                #line hidden
                
                #line 78 "..\..\Resources\P_BAAB.xfrm"
                // A lone double-quote character or a plus sign means "same as the row above". For
                // every control listed above, both numeric comparisons are true, so only the typed
                // text decides. Example: typing + into 547000030 replaces it with the X-field of
                // 547000023.
                if (((((base.GetXField(controlNo) == "\"") 
                            || (base.GetXField(controlNo) == "+")) 
                            && (controlNo > 547000009))
                             && (controlNo != 547000009))) {
                    
                    #line default
                    #line hidden
                    
                    #line 79 "..\..\Resources\P_BAAB.xfrm"
                    // Subtracting 7 moves to the same column one row up. The X-field value is
                    // written back through SetField unchanged, and since 547000023, for example,
                    // is a GetAverageValue trigger, the second switch reruns that row with the
                    // copied value.
                    base.SetField(controlNo, base.GetXField((controlNo - 7)));
                    
                    #line default
                    #line hidden
                }
                
                #line default
                #line hidden
                // No fall-through into the next case; any other marker text is left as typed.
                break;
            // The extra row's second column cannot use controlNo − 7, because 547000185 − 7 =
            // 547000178 is a date control. It names the last stepped row's 547000142 instead.
            case (long)(547000185): 
                
                #line default
                #line hidden
                
                #line 81 "..\..\Resources\P_BAAB.xfrm"
                // The same two-marker test as above; for 547000185 both numeric comparisons are
                // true.
                if (((((base.GetXField(controlNo) == "\"") 
                            || (base.GetXField(controlNo) == "+")) 
                            && (controlNo == 547000185))
                             && (controlNo != 547000142))) {
                    
                    #line default
                    #line hidden
                    
                    #line 82 "..\..\Resources\P_BAAB.xfrm"
                    // The copy source is fixed, so this row always follows the twentieth stepped
                    // row, whatever that row holds.
                    base.SetField(controlNo, base.GetXField((long)(547000142)));
                    
                    #line default
                    #line hidden
                }
                
                #line default
                #line hidden
                break;
            // 21 consecutive date controls, one per row: 547000160 + k for stepped row k (0–19)
            // and 547000180 for the extra row.
            case (long)(547000160): 
            case (long)(547000161): 
            case (long)(547000162): 
            case (long)(547000163): 
            case (long)(547000164): 
            case (long)(547000165): 
            case (long)(547000166): 
            case (long)(547000167): 
            case (long)(547000168): 
            case (long)(547000169): 
            case (long)(547000170): 
            case (long)(547000171): 
            case (long)(547000172): 
            case (long)(547000173): 
            case (long)(547000174): 
            case (long)(547000175): 
            case (long)(547000176): 
            case (long)(547000177): 
            case (long)(547000178): 
            case (long)(547000179): 
            case (long)(547000180): 
                
                #line default
                #line hidden
                
                #line 84 "..\..\Resources\P_BAAB.xfrm"
                // Each date is checked here before the second switch passes the same control to
                // GetAverageValue, so the row step sees the result of CheckDate.
                base.CheckDate(controlNo, 0);
                
                #line default
                #line hidden
                break;
            }
            
            #line default
            #line hidden
            
            #line 86 "..\..\Resources\P_BAAB.xfrm"
            // Maps the changed control to its row. Stepped row k starts at b = 547000008 + 7k. A
            // change to b, b+1, b+2 or date 547000160 + k runs GetAverageValue and then
            // ProcessOneRowPage1(b+6). A change to b+3, b+5 or b+6 runs ProcessOneRowPage1(b+6)
            // alone.
            switch (controlNo) {
                case (long)(547000008): 
                case (long)(547000009): 
                case (long)(547000010): 
                case (long)(547000160): 
                
                #line default
                #line hidden
                
                #line 87 "..\..\Resources\P_BAAB.xfrm"
                // Row k = 0, b = 547000008: the arguments go in the order b, b+1, date, b+2, with
                // the date third rather than last. Every later row follows the same order.
                this.GetAverageValue(((long)(547000008)), ((long)(547000009)), ((long)(547000160)), ((long)(547000010)));
                
                #line default
                #line hidden
                
                #line 88 "..\..\Resources\P_BAAB.xfrm"
                // Runs after GetAverageValue in the same case, so the row step reads the fields
                // after the average step has run.
                this.ProcessOneRowPage1(((long)(547000014)));
                
                #line default
                #line hidden
                break;
            // These three controls feed only the row step, so changing them does not rerun
            // GetAverageValue. 547000011 is one of the popup-menu controls.
            case (long)(547000011): 
            case (long)(547000013): 
            case (long)(547000014): 
            
            #line default
            #line hidden
            
            #line 91 "..\..\Resources\P_BAAB.xfrm"
                // The same target 547000014 as the averaging case, so both paths end in the same
                // row step.
                this.ProcessOneRowPage1(((long)(547000014)));
                
                #line default
                #line hidden
                break;
            case (long)(547000015): 
            case (long)(547000016): 
            case (long)(547000017): 
            case (long)(547000161): 
                
                #line default
                #line hidden
                
                #line 94 "..\..\Resources\P_BAAB.xfrm"
                // Row k = 1: b = 547000015, date 547000161, row step on 547000021 = b + 6.
                this.GetAverageValue(((long)(547000015)), ((long)(547000016)), ((long)(547000161)), ((long)(547000017)));
                
                #line default
                #line hidden
                
                #line 95 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000021)));
                
                #line default
                #line hidden
                break;
            // Row k = 1, columns b+3, b+5 and b+6: 547000018, 547000020 and 547000021.
            case (long)(547000018): 
            case (long)(547000020): 
            case (long)(547000021): 
            
            #line default
            #line hidden
            
            #line 98 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000021)));
                
                #line default
                #line hidden
                break;
            case (long)(547000022): 
            case (long)(547000023): 
            case (long)(547000024): 
            case (long)(547000162): 
                
                #line default
                #line hidden
                
                #line 101 "..\..\Resources\P_BAAB.xfrm"
                // Row k = 2: b = 547000022, date 547000162, row step on 547000028.
                this.GetAverageValue(((long)(547000022)), ((long)(547000023)), ((long)(547000162)), ((long)(547000024)));
                
                #line default
                #line hidden
                
                #line 102 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000028)));
                
                #line default
                #line hidden
                break;
            case (long)(547000025): 
            case (long)(547000027): 
            case (long)(547000028): 
            
            #line default
            #line hidden
            
            #line 105 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000028)));
                
                #line default
                #line hidden
                break;
            case (long)(547000029): 
            case (long)(547000030): 
            case (long)(547000031): 
            case (long)(547000163): 
                
                #line default
                #line hidden
                
                #line 108 "..\..\Resources\P_BAAB.xfrm"
                // Row k = 3: b = 547000029, date 547000163, since (29 − 8) / 7 = 3, with the row
                // step on 547000035.
                this.GetAverageValue(((long)(547000029)), ((long)(547000030)), ((long)(547000163)), ((long)(547000031)));
                
                #line default
                #line hidden
                
                #line 109 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000035)));
                
                #line default
                #line hidden
                break;
            case (long)(547000032): 
            case (long)(547000034): 
            case (long)(547000035): 
            
            #line default
            #line hidden
            
            #line 112 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000035)));
                
                #line default
                #line hidden
                break;
            case (long)(547000036): 
            case (long)(547000037): 
            case (long)(547000038): 
            case (long)(547000164): 
                
                #line default
                #line hidden
                
                #line 115 "..\..\Resources\P_BAAB.xfrm"
                // Row k = 4: b = 547000036, date 547000164, row step on 547000042.
                this.GetAverageValue(((long)(547000036)), ((long)(547000037)), ((long)(547000164)), ((long)(547000038)));
                
                #line default
                #line hidden
                
                #line 116 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000042)));
                
                #line default
                #line hidden
                break;
            case (long)(547000039): 
            case (long)(547000041): 
            case (long)(547000042): 
            
            #line default
            #line hidden
            
            #line 119 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000042)));
                
                #line default
                #line hidden
                break;
            case (long)(547000043): 
            case (long)(547000044): 
            case (long)(547000045): 
            case (long)(547000165): 
                
                #line default
                #line hidden
                
                #line 122 "..\..\Resources\P_BAAB.xfrm"
                this.GetAverageValue(((long)(547000043)), ((long)(547000044)), ((long)(547000165)), ((long)(547000045)));
                
                #line default
                #line hidden
                
                #line 123 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000049)));
                
                #line default
                #line hidden
                break;
            case (long)(547000046): 
            case (long)(547000048): 
            case (long)(547000049): 
            
            #line default
            #line hidden
            
            #line 126 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000049)));
                
                #line default
                #line hidden
                break;
            case (long)(547000050): 
            case (long)(547000051): 
            case (long)(547000052): 
            case (long)(547000166): 
                
                #line default
                #line hidden
                
                #line 129 "..\..\Resources\P_BAAB.xfrm"
                // Row k = 6: b = 547000050, date 547000166, row step on 547000056.
                this.GetAverageValue(((long)(547000050)), ((long)(547000051)), ((long)(547000166)), ((long)(547000052)));
                
                #line default
                #line hidden
                
                #line 130 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000056)));
                
                #line default
                #line hidden
                break;
            case (long)(547000053): 
            case (long)(547000055): 
            case (long)(547000056): 
            
            #line default
            #line hidden
            
            #line 133 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000056)));
                
                #line default
                #line hidden
                break;
            case (long)(547000057): 
            case (long)(547000058): 
            case (long)(547000059): 
            case (long)(547000167): 
                
                #line default
                #line hidden
                
                #line 136 "..\..\Resources\P_BAAB.xfrm"
                this.GetAverageValue(((long)(547000057)), ((long)(547000058)), ((long)(547000167)), ((long)(547000059)));
                
                #line default
                #line hidden
                
                #line 137 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000063)));
                
                #line default
                #line hidden
                break;
            case (long)(547000060): 
            case (long)(547000062): 
            case (long)(547000063): 
            
            #line default
            #line hidden
            
            #line 140 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000063)));
                
                #line default
                #line hidden
                break;
            case (long)(547000064): 
            case (long)(547000065): 
            case (long)(547000066): 
            case (long)(547000168): 
                
                #line default
                #line hidden
                
                #line 143 "..\..\Resources\P_BAAB.xfrm"
                this.GetAverageValue(((long)(547000064)), ((long)(547000065)), ((long)(547000168)), ((long)(547000066)));
                
                #line default
                #line hidden
                
                #line 144 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000070)));
                
                #line default
                #line hidden
                break;
            case (long)(547000067): 
            case (long)(547000069): 
            case (long)(547000070): 
            
            #line default
            #line hidden
            
            #line 147 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000070)));
                
                #line default
                #line hidden
                break;
            case (long)(547000071): 
            case (long)(547000072): 
            case (long)(547000073): 
            case (long)(547000169): 
                
                #line default
                #line hidden
                
                #line 150 "..\..\Resources\P_BAAB.xfrm"
                this.GetAverageValue(((long)(547000071)), ((long)(547000072)), ((long)(547000169)), ((long)(547000073)));
                
                #line default
                #line hidden
                
                #line 151 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000077)));
                
                #line default
                #line hidden
                break;
            case (long)(547000074): 
            case (long)(547000076): 
            case (long)(547000077): 
            
            #line default
            #line hidden
            
            #line 154 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000077)));
                
                #line default
                #line hidden
                break;
            case (long)(547000078): 
            case (long)(547000079): 
            case (long)(547000080): 
            case (long)(547000170): 
                
                #line default
                #line hidden
                
                #line 157 "..\..\Resources\P_BAAB.xfrm"
                // Row k = 10: b = 547000078, date 547000170, row step on 547000084.
                this.GetAverageValue(((long)(547000078)), ((long)(547000079)), ((long)(547000170)), ((long)(547000080)));
                
                #line default
                #line hidden
                
                #line 158 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000084)));
                
                #line default
                #line hidden
                break;
            case (long)(547000081): 
            case (long)(547000083): 
            case (long)(547000084): 
            
            #line default
            #line hidden
            
            #line 161 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000084)));
                
                #line default
                #line hidden
                break;
            case (long)(547000085): 
            case (long)(547000086): 
            case (long)(547000087): 
            case (long)(547000171): 
                
                #line default
                #line hidden
                
                #line 164 "..\..\Resources\P_BAAB.xfrm"
                this.GetAverageValue(((long)(547000085)), ((long)(547000086)), ((long)(547000171)), ((long)(547000087)));
                
                #line default
                #line hidden
                
                #line 165 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000091)));
                
                #line default
                #line hidden
                break;
            case (long)(547000088): 
            case (long)(547000090): 
            case (long)(547000091): 
            
            #line default
            #line hidden
            
            #line 168 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000091)));
                
                #line default
                #line hidden
                break;
            case (long)(547000092): 
            case (long)(547000093): 
            case (long)(547000094): 
            case (long)(547000172): 
                
                #line default
                #line hidden
                
                #line 171 "..\..\Resources\P_BAAB.xfrm"
                this.GetAverageValue(((long)(547000092)), ((long)(547000093)), ((long)(547000172)), ((long)(547000094)));
                
                #line default
                #line hidden
                
                #line 172 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000098)));
                
                #line default
                #line hidden
                break;
            case (long)(547000095): 
            case (long)(547000097): 
            case (long)(547000098): 
            
            #line default
            #line hidden
            
            #line 175 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000098)));
                
                #line default
                #line hidden
                break;
            case (long)(547000099): 
            case (long)(547000100): 
            case (long)(547000101): 
            case (long)(547000173): 
                
                #line default
                #line hidden
                
                #line 178 "..\..\Resources\P_BAAB.xfrm"
                this.GetAverageValue(((long)(547000099)), ((long)(547000100)), ((long)(547000173)), ((long)(547000101)));
                
                #line default
                #line hidden
                
                #line 179 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000105)));
                
                #line default
                #line hidden
                break;
            case (long)(547000102): 
            case (long)(547000104): 
            case (long)(547000105): 
            
            #line default
            #line hidden
            
            #line 182 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000105)));
                
                #line default
                #line hidden
                break;
            case (long)(547000106): 
            case (long)(547000107): 
            case (long)(547000108): 
            case (long)(547000174): 
                
                #line default
                #line hidden
                
                #line 185 "..\..\Resources\P_BAAB.xfrm"
                // Row k = 14: b = 547000106, date 547000174, row step on 547000112.
                this.GetAverageValue(((long)(547000106)), ((long)(547000107)), ((long)(547000174)), ((long)(547000108)));
                
                #line default
                #line hidden
                
                #line 186 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000112)));
                
                #line default
                #line hidden
                break;
            case (long)(547000109): 
            case (long)(547000111): 
            case (long)(547000112): 
            
            #line default
            #line hidden
            
            #line 189 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000112)));
                
                #line default
                #line hidden
                break;
            case (long)(547000113): 
            case (long)(547000114): 
            case (long)(547000115): 
            case (long)(547000175): 
                
                #line default
                #line hidden
                
                #line 192 "..\..\Resources\P_BAAB.xfrm"
                this.GetAverageValue(((long)(547000113)), ((long)(547000114)), ((long)(547000175)), ((long)(547000115)));
                
                #line default
                #line hidden
                
                #line 193 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000119)));
                
                #line default
                #line hidden
                break;
            case (long)(547000116): 
            case (long)(547000118): 
            case (long)(547000119): 
            
            #line default
            #line hidden
            
            #line 196 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000119)));
                
                #line default
                #line hidden
                break;
            case (long)(547000120): 
            case (long)(547000121): 
            case (long)(547000122): 
            case (long)(547000176): 
                
                #line default
                #line hidden
                
                #line 199 "..\..\Resources\P_BAAB.xfrm"
                this.GetAverageValue(((long)(547000120)), ((long)(547000121)), ((long)(547000176)), ((long)(547000122)));
                
                #line default
                #line hidden
                
                #line 200 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000126)));
                
                #line default
                #line hidden
                break;
            case (long)(547000123): 
            case (long)(547000125): 
            case (long)(547000126): 
            
            #line default
            #line hidden
            
            #line 203 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000126)));
                
                #line default
                #line hidden
                break;
            case (long)(547000127): 
            case (long)(547000128): 
            case (long)(547000129): 
            case (long)(547000177): 
                
                #line default
                #line hidden
                
                #line 206 "..\..\Resources\P_BAAB.xfrm"
                this.GetAverageValue(((long)(547000127)), ((long)(547000128)), ((long)(547000177)), ((long)(547000129)));
                
                #line default
                #line hidden
                
                #line 207 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000133)));
                
                #line default
                #line hidden
                break;
            case (long)(547000130): 
            case (long)(547000132): 
            case (long)(547000133): 
            
            #line default
            #line hidden
            
            #line 210 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000133)));
                
                #line default
                #line hidden
                break;
            case (long)(547000134): 
            case (long)(547000135): 
            case (long)(547000136): 
            case (long)(547000178): 
                
                #line default
                #line hidden
                
                #line 213 "..\..\Resources\P_BAAB.xfrm"
                // Row k = 18: b = 547000134, date 547000178, row step on 547000140.
                this.GetAverageValue(((long)(547000134)), ((long)(547000135)), ((long)(547000178)), ((long)(547000136)));
                
                #line default
                #line hidden
                
                #line 214 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000140)));
                
                #line default
                #line hidden
                break;
            case (long)(547000137): 
            case (long)(547000139): 
            case (long)(547000140): 
            
            #line default
            #line hidden
            
            #line 217 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000140)));
                
                #line default
                #line hidden
                break;
            case (long)(547000141): 
            case (long)(547000142): 
            case (long)(547000143): 
            case (long)(547000179): 
                
                #line default
                #line hidden
                
                #line 220 "..\..\Resources\P_BAAB.xfrm"
                // Row k = 19, the last stepped row: b = 547000141, date 547000179, row step on
                // 547000147. The extra row below does not continue this numbering.
                this.GetAverageValue(((long)(547000141)), ((long)(547000142)), ((long)(547000179)), ((long)(547000143)));
                
                #line default
                #line hidden
                
                #line 221 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000147)));
                
                #line default
                #line hidden
                break;
            // The last stepped row's b+3, b+5 and b+6. 547000144 is the loop end in
            // PreProcessForm.
            case (long)(547000144): 
            case (long)(547000146): 
            case (long)(547000147): 
            
            #line default
            #line hidden
            
            #line 224 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000147)));
                
                #line default
                #line hidden
                break;
            // The extra row's triggers are its three first columns, 547000184–547000186, and its
            // date 547000180. The date is listed first here but passed third, as for the stepped
            // rows.
            case (long)(547000180): 
            case (long)(547000184): 
            case (long)(547000185): 
            case (long)(547000186): 
                
                #line default
                #line hidden
                
                #line 227 "..\..\Resources\P_BAAB.xfrm"
                // Same argument order as the stepped rows: 547000184, 547000185, date 547000180,
                // then 547000186.
                this.GetAverageValue(((long)(547000184)), ((long)(547000185)), ((long)(547000180)), ((long)(547000186)));
                
                #line default
                #line hidden
                
                #line 228 "..\..\Resources\P_BAAB.xfrm"
                // 547000190 plays the part of b+6 for the extra row.
                this.ProcessOneRowPage1(((long)(547000190)));
                
                #line default
                #line hidden
                break;
            // The extra row's counterparts of b+3, b+5 and b+6. 547000187 is the popup control set
            // up on its own in PreProcessForm.
            case (long)(547000187): 
            case (long)(547000189): 
            case (long)(547000190): 
            
            #line default
            #line hidden
            
            #line 231 "..\..\Resources\P_BAAB.xfrm"
                this.ProcessOneRowPage1(((long)(547000190)));
                
                #line default
                #line hidden
                break;
            // Processing a total control rebuilds just that total here. SumAll at the end rebuilds
            // all four again, so these cases and SumAll must use the same formulas.
            case (long)(547000200): 
            
            #line default
            #line hidden
            
            #line 234 "..\..\Resources\P_BAAB.xfrm"
                // Column b+2 over the stepped rows, 547000010 to 547000143 in steps of 7 (20
                // controls), plus the extra row's 547000186.
                base.SetField(((long)(547000200)), ((this.GetLoopValues(((long)(547000010)), ((long)(547000143)), ((long)(7))) 
                                + base.GetField(((long)(547000186))))));
                
                #line default
                #line hidden
                break;
            case (long)(547000201): 
            
            #line default
            #line hidden
            
            #line 236 "..\..\Resources\P_BAAB.xfrm"
                // Column b+3: 547000011 to 547000144 in steps of 7, plus 547000187. These are the
                // same controls the popup menus are built for.
                base.SetField(((long)(547000201)), ((this.GetLoopValues(((long)(547000011)), ((long)(547000144)), ((long)(7))) 
                                + base.GetField(((long)(547000187))))));
                
                #line default
                #line hidden
                break;
            case (long)(547000153): 
            
            #line default
            #line hidden
            
            #line 238 "..\..\Resources\P_BAAB.xfrm"
                // Column b+5: 547000013 to 547000146, plus 547000189.
                base.SetField(((long)(547000153)), ((this.GetLoopValues(((long)(547000013)), ((long)(547000146)), ((long)(7))) 
                                + base.GetField(((long)(547000189))))));
                
                #line default
                #line hidden
                break;
            case (long)(547000154): 
            
            #line default
            #line hidden
            
            #line 240 "..\..\Resources\P_BAAB.xfrm"
                // Column b+6: 547000014 to 547000147, plus 547000190. These are the row-step
                // targets.
                base.SetField(((long)(547000154)), ((this.GetLoopValues(((long)(547000014)), ((long)(547000147)), ((long)(7))) 
                                + base.GetField(((long)(547000190))))));
                
                #line default
                #line hidden
                break;
            }
            
            #line default
            #line hidden
            
            #line 242 "..\..\Resources\P_BAAB.xfrm"
            // Runs after every call, whether or not a case matched. Linked forms update only if
            // 547000153 or 547000154 changed as a result.
            this.SumAll();
            
            #line default
            #line hidden
            // Always 0, as in the other overrides here.
            return 0;
        }
        
        /// <summary>
        /// For the 21 popup-menu controls, choice 1 writes -1 into the control and reruns
        /// ProcessControl on it; any other choice on those controls does nothing here. Every other
        /// control goes to the shared worksheet handler together with this form.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
            base.ProcessButtonClicked(controlNo);
            
            #line 245 "..\..\Resources\P_BAAB.xfrm"
            // Same 21 controls as the PreProcessForm loop plus 547000187, and as
            // ProcessDynamicContextPopUpMenuItems.
            switch (controlNo) {
                case (long)(547000011): 
                case (long)(547000018): 
                case (long)(547000025): 
                case (long)(547000032): 
                case (long)(547000039): 
                case (long)(547000046): 
                case (long)(547000053): 
                case (long)(547000060): 
                case (long)(547000067): 
                case (long)(547000074): 
                case (long)(547000081): 
                case (long)(547000088): 
                case (long)(547000095): 
                case (long)(547000102): 
                case (long)(547000109): 
                case (long)(547000116): 
                case (long)(547000123): 
                case (long)(547000130): 
                case (long)(547000137): 
                case (long)(547000144): 
                case (long)(547000187): 
                
                #line default
                #line hidden
                
                #line 246 "..\..\Resources\P_BAAB.xfrm"
                // Any choice other than 1 on these controls falls through to the break without
                // changing anything.
                if ((choice == 1)) {
                    
                    #line default
                    #line hidden
                    
                    #line 247 "..\..\Resources\P_BAAB.xfrm"
                    // Written before ProcessControl runs, so the row step and totals below read -1
                    // for this control.
                    base.SetField(controlNo, -1);
                    
                    #line default
                    #line hidden
                    
                    #line 248 "..\..\Resources\P_BAAB.xfrm"
                    // Reruns the full change path. Every listed control is a b+3 column, so this
                    // runs ProcessOneRowPage1 on b+6 and then SumAll, possibly updating linked
                    // forms.
                    this.ProcessControl(controlNo);
                    
                    #line default
                    #line hidden
                }
                
                #line default
                #line hidden
                break;
            default:
                
                #line default
                #line hidden
                
                #line 252 "..\..\Resources\P_BAAB.xfrm"
                // Receives the original control number and choice, plus this form so the shared
                // handler can act on its fields.
                CommonWinSkattFunctions.WinSkattFormWorksheet.ProcessRightMouseButtonDown_External(controlNo, choice, this);
                
                #line default
                #line hidden
                break;
            }
            
            #line default
            #line hidden
            return 0;
        }
        
        /// <summary>
        /// Builds the context menu on demand for the same 21 controls. Each gets exactly one item,
        /// whose text depends on IsUserChangedField for that control. Any other control gets null.
        /// </summary>
        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo) {
            
            #line 258 "..\..\Resources\P_BAAB.xfrm"
            switch (controlNo) {
                case (long)(547000011): 
                case (long)(547000018): 
                case (long)(547000025): 
                case (long)(547000032): 
                case (long)(547000039): 
                case (long)(547000046): 
                case (long)(547000053): 
                case (long)(547000060): 
                case (long)(547000067): 
                case (long)(547000074): 
                case (long)(547000081): 
                case (long)(547000088): 
                case (long)(547000095): 
                case (long)(547000102): 
                case (long)(547000109): 
                case (long)(547000116): 
                case (long)(547000123): 
                case (long)(547000130): 
                case (long)(547000137): 
                case (long)(547000144): 
                case (long)(547000187): 
                
                #line default
                #line hidden
                
                #line 259 "..\..\Resources\P_BAAB.xfrm"
                // True gives the item that offers to switch the automatic handling back on. False
                // gives a text saying it is already on.
                if (this.IsUserChangedField(controlNo)) {
                    
                    #line default
                    #line hidden
                    
                    #line 260 "..\..\Resources\P_BAAB.xfrm"
                    return new string[] {
                            "Koppla på automatiken igen"};
                    
                    #line default
                    #line hidden
                }
                else {
                    
                    #line default
                    #line hidden
                    
                    #line 262 "..\..\Resources\P_BAAB.xfrm"
                    return new string[] {
                            "Automatiken är påslagen..."};
                    
                    #line default
                    #line hidden
                }
                break;
            }
            
            #line default
            #line hidden
            // Callers receive null, not an empty array, for controls without a dynamic menu.
            return null;
        }
        
        /// <summary>
        /// Summerar alla rader på sidan
        /// </summary>
        public override void SumAll() {
            
            #line 252 "..\..\Resources\P_BAAB.xfrm"
            // Snapshots the two totals that decide propagation before they are rebuilt. A change
            // in 547000200 or 547000201 alone never calls SumLinkedForms.
            double val153 = base.GetField(((long)(547000153)));
            
            #line default
            #line hidden
            
            #line 253 "..\..\Resources\P_BAAB.xfrm"
            double val154 = base.GetField(((long)(547000154)));
            
            #line default
            #line hidden
            
            #line 256 "..\..\Resources\P_BAAB.xfrm"
            // The same four formulas as the total cases in ProcessControl. If a row or column is
            // added, both places and the GetLoopValues ranges must change together.
            base.SetField(((long)(547000200)), ((this.GetLoopValues(((long)(547000010)), ((long)(547000143)), ((long)(7))) 
                            + base.GetField(((long)(547000186))))));
            
            #line default
            #line hidden
            
            #line 257 "..\..\Resources\P_BAAB.xfrm"
            base.SetField(((long)(547000201)), ((this.GetLoopValues(((long)(547000011)), ((long)(547000144)), ((long)(7))) 
                            + base.GetField(((long)(547000187))))));
            
            #line default
            #line hidden
            
            #line 258 "..\..\Resources\P_BAAB.xfrm"
            // Rebuilt after the snapshot, so the comparison below sees the old and the new value.
            base.SetField(((long)(547000153)), ((this.GetLoopValues(((long)(547000013)), ((long)(547000146)), ((long)(7))) 
                            + base.GetField(((long)(547000189))))));
            
            #line default
            #line hidden
            
            #line 259 "..\..\Resources\P_BAAB.xfrm"
            base.SetField(((long)(547000154)), ((this.GetLoopValues(((long)(547000014)), ((long)(547000147)), ((long)(7))) 
                            + base.GetField(((long)(547000190))))));
            
            #line default
            #line hidden
            
            #line 261 "..\..\Resources\P_BAAB.xfrm"
            // An exact double comparison: any difference triggers propagation, and an identical
            // result skips it. Example: if 547000153 was 1200 and is rebuilt as 1200, and
            // 547000154 is also unchanged, neither SumLinkedForms call runs.
            if (((val153 != base.GetField(((long)(547000153))))
                        || (val154 != base.GetField(((long)(547000154)))))) {
                
                #line default
                #line hidden
                
                #line 262 "..\..\Resources\P_BAAB.xfrm"
                // Both calls pass 547 as the second argument and false as the third, and they run
                // in this order: 548 first, then 545.
                base.SumLinkedForms(((long)(548)), ((long)(547)), false);
                
                #line default
                #line hidden
                
                #line 263 "..\..\Resources\P_BAAB.xfrm"
                // Runs even if the first call changed other forms; the two calls do not depend on
                // each other's result here.
                base.SumLinkedForms(((long)(545)), ((long)(547)), false);
                
                #line default
                #line hidden
            }
        }
    }
}

#pragma warning restore 1591
