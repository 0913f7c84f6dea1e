/*
 * Builds and shows a tax summary kept in form 370 of the shared form store reached through
 * WinSkattMainClass.WinSkattMain.Instance.AnyForm, where each value is read and written by a
 * numeric field id plus a multiple number. In automatic mode, amounts are first copied into form
 * 370 from form 140, form 217 or a numbered form 409, chosen by the attachment text stored in
 * field 370000003. Fixed rates then turn those amounts into tax fields, which are summed, and the
 * remaining or excess tax, interest and amount to pay are derived from them. The results are
 * written back to form 370 and pushed into the window's text boxes, check controls and combo box.
 * Form 846 is refreshed when it is the active form for the same multiple number.
 */
#pragma warning disable 1591

namespace SkatteberakningMain {
    
    
    /// <summary>
    /// Skatteberakning
    /// </summary>
    public partial class Skatteberakning : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// The steps must run in this order: the copy branches fill the input fields, the rate
        /// calculations read them, HandelsbolagSummering(0) runs once the tax fields and their sum
        /// are stored, and the payment figures and controls are set last from what form 370 then
        /// holds. Form 370 is always addressed with multiple number 1; only the form 409 reads use
        /// a parsed number.
        /// </summary>
        private void HandeslbolagSummering() {
            // A new form 370 starts in automatic mode (370000005 = 0, which checks HB_Auto further
            // down). If the combo box has a selection, its attachment text comes from
            // SetRecommendedFromActiveForm. An existing form keeps both values, so a stored manual
            // mode survives reruns.
            if (!WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(370, 1)) {
                WinSkattMainClass.WinSkattMain.Instance.CreateForm(370, 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000005, 0, 1, null);
                if ((HBChooseBilaga.SelectedItem != null)) {
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000003, SetRecommendedFromActiveForm(), 1, null);
                }
            }
            // This branch runs in automatic mode when form 140 exists and the attachment text
            // contains "INK4". It is tested before the form 217 branch, so form 140 wins when both
            // forms exist. It leaves 370000018 and 370000019 untouched, so they keep whatever they
            // held before.
            if (((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000005, 1, null) == 0) 
                        && (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(140, 1) && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(370000003, 1, null).Contains("INK4")))) {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000010, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000112, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000011, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000111, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000015, 0, 1, null);
                // 370000015 takes field 140000110 minus 140000113, passed through PosValue. For
                // example, 50,000 and 20,000 give 30,000, which is later multiplied by 0.2426.
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000015, CoreCommonTypes.CTMath.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000110, 1, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000113, 1, null)), 1, null);
                // The next ten copies fill 370000170 and 370000060 to 370000068. These are the
                // bases that the fee sum below multiplies by per-field rates.
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000170, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000076, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000060, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000130, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000061, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000132, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000062, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000075, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000063, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000073, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000064, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000074, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000065, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000081, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000066, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000086, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000067, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000090, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000068, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000134, 1, null), 1, null);
            }
            else if (((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000005, 1, null) == 0) 
                        && (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(217, 1) && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(370000003, 1, null).Contains("INK4")))) {
                // This does the same copy as the form 140 branch but is reached only when form 140
                // is absent. It also fills 370000018 and 370000019 from 217000114 and 217000115,
                // which feed the second half of the avkastningsskatt sum.
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000010, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000112, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000011, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000111, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000018, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000114, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000019, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000115, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000015, 0, 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000015, CoreCommonTypes.CTMath.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000110, 1, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000113, 1, null)), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000170, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000076, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000060, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000130, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000061, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000132, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000062, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000075, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000063, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000073, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000064, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000074, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000065, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000081, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000066, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000086, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000067, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000090, 1, null), 1, null);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000068, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000134, 1, null), 1, null);
            }
            else if (((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000005, 1, null) == 0) 
                        && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(370000003, 1, null) != "INK4")) {
                // This is the automatic-mode fallback when the attachment text is not exactly
                // "INK4". The text is split on '-': "4313-2" gives "4313" and multiple number 2,
                // while text with no dash keeps multiple number 1. A suffix that long.Parse cannot
                // read makes it throw out of this method.
                var blankettnumret = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(370000003, 1, null).Split(new char[] {
                            '-'});
                long multNo = 1;
                if (blankettnumret.Length > 1) {
                    multNo = long.Parse(blankettnumret[1]);
                }
                // Copying happens only when the trimmed part before the dash is exactly "4313" and
                // form 409 exists with that multiple number. Any other text copies nothing, and
                // the calculations below use the values already in form 370. Unlike the INK4
                // branches, this one sets 370000015 straight from 409000032 with no PosValue step.
                // It also fills 370000032, which is later subtracted as deducted tax.
                if ((WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(409, multNo) 
                            && blankettnumret[0].Trim().Equals("4313"))) {
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000170, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000052, multNo, null), 1, null);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000060, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000057, multNo, null), 1, null);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000061, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000058, multNo, null), 1, null);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000062, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000059, multNo, null), 1, null);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000063, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000050, multNo, null), 1, null);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000064, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000051, multNo, null), 1, null);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000067, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000055, multNo, null), 1, null);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000065, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000053, multNo, null), 1, null);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000066, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000054, multNo, null), 1, null);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000068, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000056, multNo, null), 1, null);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000010, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000034, multNo, null), 1, null);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000011, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000033, multNo, null), 1, null);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000015, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000032, multNo, null), 1, null);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000032, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000035, multNo, null), 1, null);
                }
            }
            // avkastningsskatt applies 0.15 to 370000011 and 370000018 and 0.3 to 370000010 and
            // 370000019, each first passed through RoundDown with 100. The sum itself is stored
            // without further rounding. Any field not filled by the chosen branch contributes
            // whatever value it already holds.
            double avkastningsskatt = 0.15 * CoreCommonTypes.CTMath.RoundDown(100, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000011, 1, null)) 
                        + 0.3 * CoreCommonTypes.CTMath.RoundDown(100, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000010, 1, null)) 
                        + 0.15 * CoreCommonTypes.CTMath.RoundDown(100, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000018, 1, null)) 
                        + 0.3 * CoreCommonTypes.CTMath.RoundDown(100, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000019, 1, null));
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000012, avkastningsskatt, 1, null);
            // 370000016 is 0.2426 times 370000015, passed through RoundDown with 1. For example,
            // 30,000 gives 7,278 before that call.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000016, CoreCommonTypes.CTMath.RoundDown(1, 0.2426 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000015, 1, null)), 1, null);
            // 370000026 sums ten terms, each being one base field times its own rate, passed
            // through RoundDown with 1 before adding, so rounding is applied per term rather than
            // to the total. For example, 1,000,000 in 370000170 at 0.004 gives 4,000, and 200,000
            // in 370000067 at 0.022 gives 4,400.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000026, (CoreCommonTypes.CTMath.RoundDown(1, 0.004 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000170, 1, null)) 
                            + (CoreCommonTypes.CTMath.RoundDown(1, 0.0075 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000060, 1, null)) 
                            + (CoreCommonTypes.CTMath.RoundDown(1, 0.00375 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000061, 1, null)) 
                            + (CoreCommonTypes.CTMath.RoundDown(1, 0.01 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000062, 1, null)) 
                            + (CoreCommonTypes.CTMath.RoundDown(1, 0.003 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000063, 1, null)) 
                            + (CoreCommonTypes.CTMath.RoundDown(1, 0.0015 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000064, 1, null)) 
                            + (CoreCommonTypes.CTMath.RoundDown(1, 0.01 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000065, 1, null)) 
                            + (CoreCommonTypes.CTMath.RoundDown(1, 0.005 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000066, 1, null)) 
                            + (CoreCommonTypes.CTMath.RoundDown(1, 0.022 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000067, 1, null)) 
                            + CoreCommonTypes.CTMath.RoundDown(1, 0.002 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000068, 1, null))))))))))), 1, null);
            // 370000030 is the sum of the three tax fields just written (370000012, 370000016 and
            // 370000026), so it must come after all three.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000030, WinSkattMainClass.WinSkattMain.Instance.AnyForm.SumFields("1", new long[] {
                            370000012, 
                            370000016, 
                            370000026}), 1, null);
            // This is the overload taking an int, not a recursive call to this parameterless
            // method. It runs only after the tax fields and their sum are stored, so it sees the
            // fresh values.
            HandelsbolagSummering(0);
            // kompletteringsbetalning adds 370000034, 370000036 and 370000038. It is shown in the
            // window but never stored in a form field here.
            double kompletteringsbetalning = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000034, 1, null) 
                        + (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000036, 1, null) + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000038, 1, null));
            // 370000158 = 1 means the amount in 370000157 is taken as given, and 370000160 decides
            // its sign: positive when 1, negative otherwise. When 370000158 is 0 and 370000160 is
            // 1, the existing value of 370000159 is made negative in place, so repeated runs give
            // the same result.
            if ((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000158, 1, null) == 1)) {
                if ((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000160, 1, null) == 1)) {
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000159, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000157, 1, null), 1, null);
                }
                else {
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000159, (0 - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000157, 1, null)), 1, null);
                }
            }
            else if (((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000158, 1, null) == 0) 
                        && (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000160, 1, null) == 1))) {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000159, (0 - CoreCommonTypes.CTMath.AbsValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000159, 1, null))), 1, null);
            }
            // ranta is read after the sign handling above, so it may be negative. For example,
            // with 370000158 at 0 and 370000160 at 1, a stored 500 becomes -500.
            double ranta = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000159, 1, null);
            // Remaining or excess tax equals final tax minus deducted tax minus supplementary
            // payments plus 370000069. A value of 0 or more counts as Kvarskatt, below 0 as excess
            // tax.
            double overskKvarSkatt = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000201, 1, null) 
                        - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000032, 1, null) 
                        - kompletteringsbetalning 
                        + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000069, 1, null);
            // For example, final tax 10,000, deducted tax 8,000, kompletteringsbetalning 500 and
            // 370000069 at 0 give 1,500, a Kvarskatt. With ranta 200, attBetala is 1,300 and
            // counts as Att betala; with ranta -200 it is 1,700.
            double attBetala = (overskKvarSkatt - ranta);
            // Both signs are captured before the AbsValue calls below, which would otherwise lose
            // them. The labels chosen later depend only on these two flags, and zero counts as
            // both Kvarskatt and Att betala.
            bool showKvarSkattRed = (overskKvarSkatt >= 0);
            bool isAttBetala = (attBetala >= 0);
            overskKvarSkatt = CoreCommonTypes.CTMath.AbsValue(overskKvarSkatt);
            ranta = CoreCommonTypes.CTMath.AbsValue(ranta);
            attBetala = CoreCommonTypes.CTMath.AbsValue(attBetala);
            // These three result fields hold magnitudes only. Their direction is carried by the
            // label texts stored in 370000053 and 370000052.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000040, overskKvarSkatt, 1, null);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000042, ranta, 1, null);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000044, attBetala, 1, null);
            // The text boxes are filled from stored fields only after all of them were written
            // above, so they show the values just computed rather than earlier ones.
            HB_Loneskatt.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000016, 1, null));
            HB_Avkastningsskatt.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000012, 1, null));
            HB_Fastighetsskatt.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000026, 1, null));
            HB_Summa_skatter.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000030, 1, null));
            HB_Skattereduktion.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000200, 1, null), true);
            HB_Slutlig_skatt.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000201, 1, null));
            HB_Skatteavdrag.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000032, 1, null));
            HB_Kompletteringsbetalning.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(kompletteringsbetalning);
            HB_overskjutandeskatt.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000040, 1, null));
            HB_Ranta.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000042, 1, null), true);
            HB_ATT_fa_betala.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000044, 1, null), true);
            HB_Forseningsavgift.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000069, 1, null));
            // The comments box is cleared and rebuilt with one paragraph holding the text of
            // 370000050, so repeated calls do not stack paragraphs.
            HB_Kommentarer.Document.Blocks.Clear();
            HB_Kommentarer.Document.Blocks.Add(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(370000050, 1, null))));
            HB_Visa_pa_utskrift.IsChecked = CoreCommonTypes.FormatString.DoubleToBool(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000051, 1, null));
            // Only the values 0 and 1 in 370000005 check a control: 0 checks HB_Auto and 1 checks
            // HB_Manuellt.
            HB_Manuellt.IsChecked = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000005, 1, null) == 1);
            HB_Auto.IsChecked = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000005, 1, null) == 0);
            // HB_Ranta is editable only while 370000158 is not 1. When it is 1, the interest value
            // is derived from 370000157 above.
            HB_Ranta.IsEnabled = (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(370000158, 1, null) != 1);
            // This selects the combo box entry whose ComboBoxItem content text equals the stored
            // attachment text, and the first match wins. Each item is cast to ComboBoxItem, so an
            // item of another type throws here.
            string comboboxSelVal = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(370000003, 1, null);
            bool comboBoxItemFound = false;
            for (int cbIdx = 0; (cbIdx < HBChooseBilaga.Items.Count); cbIdx = (cbIdx + 1)) {
                if (comboboxSelVal == ((System.Windows.Controls.ComboBoxItem)(HBChooseBilaga.Items[cbIdx])).Content.ToString()) {
                    HBChooseBilaga.SelectedIndex = cbIdx;
                    comboBoxItemFound = true;
                    break;
                }
            }
            // With no match and a non-empty list, the first entry is selected. The stored field
            // 370000003 is not changed by this.
            if (((HBChooseBilaga.Items.Count > 0) 
                        && (comboBoxItemFound == false))) {
                HBChooseBilaga.SelectedIndex = 0;
            }
            // Each label text is both shown and stored in form 370, so the saved form carries the
            // same wording as the window.
            if (showKvarSkattRed) {
                HB_Overskjutande_KvarSkatt.Text = "Kvarskatt";
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000053, "Kvarskatt", 1, null);
            }
            else {
                HB_Overskjutande_KvarSkatt.Text = "Överskjutande skatt";
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000053, "Överskjutande skatt", 1, null);
            }
            if (isAttBetala) {
                HB_AttFa_AttBetalaBlock.Text = "Att betala";
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000052, "Att betala", 1, null);
            }
            else {
                HB_AttFa_AttBetalaBlock.Text = "Att återfå";
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000052, "Att återfå", 1, null);
            }
            // The attachment text is split again as in the form 409 branch. Here it runs in every
            // mode, so a suffix long.Parse cannot read throws even in manual mode.
            var blankettNrDel = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(370000003, 1, null).Split(new char[] {
                        '-'});
            long multNoBlankettDel = 1;
            if (blankettNrDel.Length > 1) {
                multNoBlankettDel = long.Parse(blankettNrDel[1]);
            }
            // Form 846 is re-prepared and its controls refreshed only when it is the active form,
            // its multiple number matches the suffix, and the part before the dash does not
            // contain "INK4". For "4313-2", the active form must be 846 with multiple number 2.
            if (((WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null) 
                        && ((WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == 846) 
                        && (multNoBlankettDel == WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo)))) {
                if (!blankettNrDel[0].Contains("INK4")) {
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PreProcessForm();
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForm.UpdateCtrls();
                }
            }
        }
    }
}

#pragma warning restore 1591
