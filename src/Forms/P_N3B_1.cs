/*
 * Worksheet page that works out an overall surplus or deficit from income and cost fields and
 * passes it on to the parent forms. Some inputs are filled from linked forms: 548 and either 242
 * or 250, depending on the period. PreProcessForm first imports those linked values and then calls
 * SumAll, so the totals are built from current data. SumAll pushes results to forms 137, 203 and
 * 209 only when its two result fields change. Two hyperlinks open the N4 attachment or the main
 * form that fits the current main-form number.
 */
namespace Forms {
    using System;
    using CoreCommonTypes;
    using CoreConversionManager;
    using CoreFormModel;
    using CoreInfo;
    using CoreMain;
    
    
    public class P_N3B_1 : CommonWinSkattFunctions.WinSkattFormWorksheet {
        
        public P_N3B_1(long pageNo, long multNo) : 
                base(pageNo, multNo) {
        }
        
        public override int PreProcessForm() {
            base.PreProcessForm();
            // The barcode field is refreshed every time the page is prepared.
            base.SetField(197000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(197, "1"), null);

            // RakenAr is split at '-'. The first part goes to 197000008 and the second to
            // 197000009. The step is skipped when RakenAr is empty.
            if (WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Length != 0) {
                var startYearMonth = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Split('-');
                base.SetField(197000008, startYearMonth[0], null);
                base.SetField(197000009, startYearMonth[1], null);
            }
            // Fields 197000016 and 197000017 are imported before SumAll runs, because SumAll reads
            // them.
            GetValuesFromBAAHB();

            GetValuesFromN4();
            
            SumAll();

            //Hyperlänk till bilaga N4 i uppställningen
            base.SetHyperlinkText(197000901, "N4");

            // The N4 link is disabled only when the main form is 140.
            if (GetMainForm(null) != 140) {
                base.EnableControl(197000901, true);
            } else {
                base.EnableControl(197000901, false);
            }

            //Hyperlänkanpassad till huvudblankett, K13 = 102, INK2 = 135, eller 4S = 140
            base.EnableControl(197000900, true);
            switch (this.GetMainForm(null)) {
                case 102:
                    base.SetHyperlinkText(197000900, "K13");
                    break;
                case 135:
                    base.SetHyperlinkText(197000900, "INK2");
                    break;
                case 140:
                    base.SetHyperlinkText(197000900, "4S");
                    break;
                default:
                    base.EnableControl(197000900, false);
                    break;
            }
            return 0;
        }
        
        public override int PostProcessForm() {
            base.PostProcessForm();            
            return 0;
        }
        
        public override int ProcessControl(long controlNo) {
            base.ProcessControl(controlNo);
            // Only the listed controls cause a recalculation. These are the inputs SumAll reads,
            // plus 197000020, 197000031–197000039 and the two period fields.
            switch (controlNo) {
                case 197000004:
                    this.CheckPersonNumber(controlNo, 0);
                    break;
                case 197000005:
                    base.CheckDate(controlNo, 0);
                    break;
                case 197000010:
                case 197000011:
                case 197000014:
                case 197000015:
                case 197000016:
                case 197000017:
                case 197000018:
                case 197000019:
                case 197000020:
                case 197000023:
                case 197000027:
                case 197000028:
                case 197000029:
                case 197000031:
                case 197000032:
                case 197000033:
                case 197000035:
                case 197000037:
                case 197000038:
                case 197000039:
                    SumAll();
                    break;
            }
            return 0;
        }
        
        public override int ProcessLeftButtonClicked(long controlNo) {
            base.ProcessLeftButtonClicked(controlNo);
            if (controlNo == 197000901 || controlNo == 197000900) {
                // The link's display text names the target form. GetFormNoFromHyperlinkText turns
                // that text into a form number.
                string linkedForm = base.GetHyperlinkText(controlNo);

                //Hyperlänkanpassad till huvudblankett, K13 = 102, INK2 = 135, eller 4S = 140
                long getControlNo = 0;
                // Each link picks the control that the target form opens on. If the main form is
                // not 102, 135 or 140, getControlNo stays 0, but PreProcessForm disables link
                // 197000900 in that case.
                if(controlNo == 197000900) {
                    switch (this.GetMainForm(null)) {
                        case 102:
                            getControlNo = 227000004;
                            break;
                        case 135:
                            // For INK2 only the last character is kept. For example, "INK2"
                            // becomes "2", and that is the text used to look up the form number.
                            linkedForm = linkedForm.Substring((linkedForm.Length - 1), 1);
                            getControlNo = 135000034;
                            break;
                        case 140:
                            getControlNo = 209000035;
                            break;
                    }
                } else if(controlNo == 197000901) {
                    getControlNo = 250000016;
                }

                long formNo = GetFormNoFromHyperlinkText(linkedForm);

                // The default is the first free instance number of the target form.
                long multNo = base.GetFirstFreeMultNoInForm(formNo);
                
                Form thisForm = FormModel.GetForm(base.FormNo, base.MultNo);
                // When the target form already exists and is not a main form, the code prefers the
                // instance linked to this page. If none is linked and the form allows several
                // instances, it falls back to the first instance so that no new blank one is
                // opened.
                if (FormExist(formNo, 0) && !ApplicationInfo.FormInfo.IsMainForm(formNo)) {
                    var firstLinkedFormToForm = FormModel.GetFirstFormLinkedToForm(formNo, thisForm);
                    if (firstLinkedFormToForm != null) {
                        multNo = firstLinkedFormToForm.MultNo;
                    } else {
                        if (ApplicationInfo.FormInfo.IsMultiple(formNo) == true && multNo > 1)
                            multNo = GetFirstMultNoInForm(formNo);
                    }
                }

                // The control number is turned into a field number before ShowForm is called, so
                // the target form opens at that field.
                WinSkattMainClass.WinSkattMain.Instance.ShowForm(formNo, 0, CoreMainForm.MainForm.ControlNoToFieldNo(getControlNo), multNo);
            }
            return 0;
        }
        
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
        
        public void GetValuesFromN4() {
            // In period "P4" the values come from form 242; otherwise they come from form 250.
            // Both branches fill the same two fields.
            if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4") {
                if (IsLinked(197, 242)) {
                    // While a link exists, fields 197000014 and 197000019 are locked and hold the
                    // sums over every linked instance. Field 014 takes field 034 of the source
                    // form; field 019 takes fields 112 and 152 added together. Without a link,
                    // both fields are editable again.
                    SetReadOnlyOnControls(true, true, 197000014, 197000019);
                    SetField(197000014, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 197, 242, 242000034), null);
                    SetField(197000019, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 197, 242, 242000112, 242000152), null);
                } else {
                    SetReadOnlyOnControls(false, false, 197000014, 197000019);
                }
            } else {
                if (IsLinked(197, 250)) {
                    SetReadOnlyOnControls(true, true, 197000014, 197000019);
                    SetField(197000014, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 197, 250, 250000034), null);
                    SetField(197000019, SumFieldsOnAllConnectedMultiplesFatherMultNo(GetMultNo(), 197, 250, 250000112, 250000152), null);
                } else {
                    SetReadOnlyOnControls(false, false, 197000014, 197000019);
                }
            }
        }

        public void GetValuesFromBAAHB() {
            // Fields 197000016 and 197000017 are filled only when form 548 is linked. Otherwise
            // they are unlocked for manual entry.
            if (IsLinked(197, 548)) {
                double ytter = GetLinkValue(197, 548, 548000242) + GetLinkValue(197, 548, 548000444);

                double inre = 0;
                // The if/else keeps the smaller of 548000445 and 548000444. For example, with 300
                // and 200, inre starts at 200.
                if (GetLinkValue(197, 548, 548000445) <= GetLinkValue(197, 548, 548000444))
                    inre = GetLinkValue(197, 548, 548000445);
                else if (GetLinkValue(197, 548, 548000445) > GetLinkValue(197, 548, 548000444))
                    inre = GetLinkValue(197, 548, 548000444);

                // To this are added 548000244, 548000253 and CTMath.PosValue of 548000251 minus
                // 548000252.
                inre = inre + GetLinkValue(197, 548, 548000244) + GetLinkValue(197, 548, 548000253)
                    + CTMath.PosValue(GetLinkValue(197, 548, 548000251) - GetLinkValue(197, 548, 548000252));
                SetReadOnlyOnControls(true, true, 197000016, 197000017);
                SetField(197000016, ytter, null);
                SetField(197000017, CTMath.AbsValue(inre), null);
            } else {
                SetReadOnlyOnControls(false, false, 197000016, 197000017);
            }
        }

        public override void SumAll() {
            double total = 0;
            // The two result fields are read before recalculation, so the end of the method can
            // tell whether they changed.
            double utomlands = GetField(197000024, null);
            double franskrivning = GetField(197000025, null);
            
            // When form 137 is linked to this page, 197000020 becomes read-only and control
            // 197000889 is disabled.
            if (IsLinked(137, 197) == true) {
                SetReadOnlyOnControl(197000020, true, true);
                EnableControl(197000889, false);
            } else {
                SetReadOnlyOnControl(197000020, false, false);
                EnableControl(197000889, true);
            }

            // The N4 values are refreshed here, because SumAll also runs on field edits and not
            // only from PreProcessForm.
            GetValuesFromN4();

            // The first six fields add to the total and the second six subtract from it.
            total = SumFields(197000010, 197000015, 197000027, 197000016, 197000019, 197000029) - SumFields(197000011, 197000023, 197000028, 197000017, 197000018, 197000014);
            SetField(197000024, CTMath.PosValue(total), null);
            SetField(197000025, CTMath.AbsNegValue(total), null);
            // A non-negative total plus 197000020 goes to 197000032. For example, a total of 1000
            // and 200 in field 020 give 1200, and 197000037 is set to 0. A negative total fills
            // 197000037 and sets 197000032 to 0.
            if (total >= 0) {
                SetField(197000032, (total + GetField(197000020, null)), null);
                SetField(197000037, 0, null);
            } else {
                SetField(197000037, CTMath.AbsNegValue(total), null);
                SetField(197000032, 0, null);
            }
            
            // A second balance is formed from 031, 032 and 033 minus 035 and 037, and it is split
            // into 038 and 039.
            total = SumFields(197000031, 197000032, 197000033) - SumFields(197000035, 197000037);
            SetField(197000038, CTMath.PosValue(total), null);
            SetField(197000039, CTMath.AbsNegValue(total), null);

            // When instance 1 of form 135 exists, the whole second block is zeroed after it is
            // computed, including 038 and 039, and its input fields are locked.
            if (FormExist(135, 1)) {
                SetField(197000031, 0, null);
                SetField(197000032, 0, null);
                SetField(197000033, 0, null);
                SetField(197000035, 0, null);
                SetField(197000037, 0, null);
                SetField(197000038, 0, null);
                SetField(197000039, 0, null);
                SetReadOnlyOnControls(true, true, 197000031, 197000033, 197000035);
            } else {
                SetReadOnlyOnControls(false, false, 197000031, 197000033, 197000035);
            }

            // Linked parent forms are summed again only when 197000024 or 197000025 changed. Each
            // of the three is handled independently when it exists.
            if (GetField(197000024, null) != utomlands || GetField(197000025, null) != franskrivning) {
                if (FormExist(137, 0))
                    SumLinkedForms(137, 197, false);
                if (FormExist(203, 0))
                    SumLinkedForms(203, 197, false);
                if (FormExist(209, 0))
                    SumLinkedForms(209, 197, false);
            }
        }
    }
}
