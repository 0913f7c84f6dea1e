/*
 * Keeps a worksheet form's derived values in step with user edits. PreProcessForm fills one field
 * from application data, and ProcessControl turns the edited control into a field number. In rows
 * repeating every ten fields, it rebuilds two chained percentage products and their column totals.
 * In a switch over ten fixed rows, it multiplies two inputs, applies a percentage, and then calls
 * SumAll for the two grand totals.
 */
namespace Forms {
    using System.Windows;
    using System.Windows.Controls;
    using Forms;
    using CommonWinSkattFunctions;
    using WinSkattMainClass;    
    using CoreWarningManager;
    using CoreHelpManager;
    using CoreConversionManager;
    using CoreMainForm;
    using CoreFormModel;
    using CoreBotManager;
    using CoreTableModel;
    using System.Xml.Serialization;
    using System.Windows.Controls.Primitives;
    /// 
    /// Class P_BPJ_1
    /// 
    public class P_BPJ_1 : WinSkattFormWorksheet {
        public P_BPJ_1(long pageNo,long multNo) : base(pageNo,multNo) {
        }
        /// <summary>
        /// Runs the base step first, then copies AppData.RakenAr into 616000004 only while the user
        /// has not edited that field, so a typed value is kept on later passes.
        /// </summary>
        public override int PreProcessForm() {
            base.PreProcessForm();
            if (!base.IsUserChangedField(616000004L)) {
                base.SetField(616000004L,WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr);
            }
            return 0;
        }
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        public override int ProcessControl(long controlNo) {
            base.ProcessControl(controlNo);
            // fNo picks the row slot, but the arithmetic below reaches neighbouring fields by
            // offsets from controlNo, so both numberings must keep the same spacing.
            long fNo = MainForm.ControlNoToFieldNo(controlNo);
            //Calculate values for the percent fields only, as the brutto fields are updated only when the arrow button is pressed.
            if (fNo >= 80 && fNo <= 184) {
                // An ending of 2, 3 or 4 gives section 0, 1 or 2, and other endings match no case;
                // for example, fNo 93 gives 3 - 2 = 1, the percent column of the row starting at
                // 92.
                long section=(fNo % 10)-2;
                switch (section) {
                        //Property field.
                    case 0:
                        // From the base field, each case rebuilds the same two products of its
                        // row. Tracing controlNo 616000082: 616000084 comes from 616000082 and
                        // 616000083/100, then 616000300 comes from 616000084 and 616000086/100,
                        // the first member of the 616000300 to 616000400 sum.
                        ConstMultiply(controlNo + 2, controlNo, GetField(controlNo + 1) / 100);
                        ConstMultiply(controlNo + 218, controlNo + 2, GetField(controlNo + 4) / 100);
                        //Brutto omdome.
                        SetField(616000190,GetLoopValues(616000082,616000182,10));
                        //Tillkommande mervärde.
                        SetField(616000195,GetLoopValues(616000084,616000184,10));
                        //Investeringsavgifter.
                        SetField(616000196,GetLoopValues(616000300,616000400,10));
                        break;
                        
                        //Rest milj.
                    case 1:
                        // Here the edited field is the percent, so it goes through CheckPercent
                        // before it is read; offsets shift by one from case 0 (base at -1, result
                        // at +1, second percent at +3, 300-range field at +217).
                        CheckPercent(controlNo,0);
                        ConstMultiply(controlNo + 1, controlNo - 1, GetField(controlNo) / 100);
                        ConstMultiply(controlNo + 217, controlNo + 1, GetField(controlNo + 3) / 100);
                        //Brutto omdome.
                        SetField(616000190,GetLoopValues(616000082,616000182,10));
                        //Tillkommande mervärde.
                        SetField(616000195,GetLoopValues(616000084,616000184,10));
                        //Investeringsavgifter.
                        SetField(616000196,GetLoopValues(616000300,616000400,10));
                        break;
                        //Brutto omt.
                    case 2:
                        // An edit to the result field is recalculated from its base and percent,
                        // with offsets shifted by two from case 0.
                        ConstMultiply(controlNo, controlNo - 2, GetField(controlNo - 1) / 100);
                        ConstMultiply(controlNo + 216, controlNo, GetField(controlNo + 2) / 100);
                        //Brutto omdome.
                        SetField(616000190,GetLoopValues(616000082,616000182,10));
                        //Tillkommande mervärde.
                        SetField(616000195,GetLoopValues(616000084,616000184,10));
                        //Investeringsavgifter.
                        SetField(616000196,GetLoopValues(616000300,616000400,10));
                        break;
                }
            }
            if(fNo>=86 && fNo<=186)
            {
                // An ending of 6 is the second percent column: it feeds only its row's 300-range
                // field (86 + 214 = 300), so only 616000196 is refreshed. In the first range its
                // section is 4, which matches no case.
                long sec = fNo % 10;
                if (sec == 6){
                    ConstMultiply(controlNo + 214, controlNo - 2, GetField(controlNo) / 100);
                    //Investeringsavgifter.
                    SetField(616000196,GetLoopValues(616000300,616000400,10));
                }
            }
            // Each group lists one fixed row's inputs and computed fields, so an edit to any of
            // them recomputes the row and then the grand totals.
            switch (controlNo) {
                    //Ramverk1.
                case 616000020:
                case 616000021:
                case 616000022:
                case 616000023:
                case 616000024:
                case 616000200:
                    //Livigt och orenegt byggel1.
                    {
                        // The product is written first because the next line reads it; for
                        // example, 10 * 50 = 500 in 616000023, and with 616000024 = 20, 616000200
                        // becomes 500 * 0.2 = 100.
                        SetField(616000023, this.GetField(616000021) * this.GetField(616000022));
                        SetField(616000200, this.GetField(616000023) * (this.GetField(616000024) / 100.0));
                        this.SumAll();
                        break;
                    }
                case 616000025:
                case 616000026:
                case 616000027:
                case 616000028:
                case 616000029:
                case 616000210:
                    //Livigt och orenegt byggel2.
                    {
                        SetField(616000028, this.GetField(616000026) * this.GetField(616000027));
                        SetField(616000210, this.GetField(616000028) * (this.GetField(616000029) / 100.0));
                        this.SumAll();
                        break;
                    }
                case 616000030:
                case 616000031:
                case 616000032:
                case 616000033:
                case 616000034:
                case 616000220:
                    //Livigt och orenegt byggel3.
                    {
                        SetField(616000033, this.GetField(616000031) * this.GetField(616000032));
                        SetField(616000220, this.GetField(616000033) * (this.GetField(616000034) / 100.0));
                        this.SumAll();
                        break;
                    }
                case 616000035:
                case 616000036:
                case 616000037:
                case 616000038:
                case 616000039:
                case 616000230:
                    //Livigt och orenegt byggel4.
                    {
                        SetField(616000038, this.GetField(616000036) * this.GetField(616000037));
                        SetField(616000230, this.GetField(616000038) * (this.GetField(616000039) / 100.0));
                        this.SumAll();
                        break;
                    }
                // From this row on, the group starts at the second input, so the field just before
                // it, such as 616000040, triggers no recalculation.
                case 616000041:
                case 616000042:
                case 616000043:
                case 616000044:
                case 616000240:
                    //Livigt och orenegt byggel5.
                    {
                        SetField(616000043, this.GetField(616000041) * this.GetField(616000042));
                        SetField(616000240, this.GetField(616000043) * (this.GetField(616000044) / 100.0));
                        this.SumAll();
                        break;
                    }
                case 616000046:
                case 616000047:
                case 616000048:
                case 616000049:
                case 616000250:
                    //Livigt och orenegt byggel6.
                    {
                        SetField(616000048, this.GetField(616000046) * this.GetField(616000047));
                        SetField(616000250, this.GetField(616000048) * (this.GetField(616000049) / 100.0));
                        this.SumAll();
                        break;
                    }
                case 616000051:
                case 616000052:
                case 616000053:
                case 616000054:
                case 616000260:
                    //Livigt och orenegt byggel7.
                    {
                        SetField(616000053, this.GetField(616000051) * this.GetField(616000052));
                        SetField(616000260, this.GetField(616000053) * (this.GetField(616000054) / 100.0));
                        this.SumAll();
                        break;
                    }
                case 616000056:
                case 616000057:
                case 616000058:
                case 616000059:
                case 616000270:
                    //Livigt och orenegt byggel8.
                    {
                        SetField(616000058, this.GetField(616000056) * this.GetField(616000057));
                        SetField(616000270, this.GetField(616000058) * (this.GetField(616000059) / 100.0));
                        this.SumAll();
                        break;
                    }
                case 616000061:
                case 616000062:
                case 616000063:
                case 616000064:
                case 616000280:
                    //Livigt och orenegt byggel9.
                    {
                        SetField(616000063, this.GetField(616000061) * this.GetField(616000062));
                        // The division by 100.0 follows the multiplication here rather than being
                        // grouped with the percent, which gives the same value up to
                        // floating-point rounding.
                        SetField(616000280, this.GetField(616000063) * this.GetField(616000064) / 100.0);
                        this.SumAll();
                        break;
                    }
                case 616000066:
                case 616000067:
                case 616000068:
                case 616000069:
                case 616000290:
                    //Livigt och orenegt byggel10.
                    {
                        SetField(616000068, this.GetField(616000066) * this.GetField(616000067));
                        SetField(616000290, this.GetField(616000068) * this.GetField(616000069) / 100.0);
                        this.SumAll();
                        break;
                    }
            }
            return 0;
        }
        /// <summary>
        /// The choice is ignored, and a right-button press is handled like a click on the same
        /// control.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
            ProcessButtonClicked(controlNo);
            return 0;
        }
        /// <summary>
        /// 616000070 sums the ten product fields and 616000071 the ten percentage results; these
        /// lists must change together with the switch in ProcessControl.
        /// </summary>
        public override void SumAll()
        {
            //Ramverk 1
            //Livigt och orenegt byggel
            SetField(616000070, SumFields(616000023,616000028,616000033,616000038,616000043,616000048,616000053,616000058,616000063,616000068));
            //Tidigare medgivet nedskrivningsutrymme  (ink ÅR)
            SetField(616000071, SumFields(616000200,616000210,616000220,616000230,616000240,616000250,616000260,616000270,616000280,616000290));
        }
    }
}
