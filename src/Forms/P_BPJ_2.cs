/*
 * Keeps a worksheet form's computed fields in step with user edits: two rate fields get a default,
 * and single products and a six-field sum are recalculated. Field numbers 50 to 129 form rows of
 * eight, in which two debt parts are kept complementary to the row total. A QuickMessage warns
 * when a part exceeds the total, and the column totals at 616005130 to 616005134 are refreshed. A
 * column total that is edited directly is recomputed from its rows.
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
    using CoreSharedResources.Dialogs;
    using CoreCommonTypes;
    
    /// <summary>
    /// Class P_BPJ_2
    /// </summary>
    public class P_BPJ_2 : WinSkattFormWorksheet {
        public P_BPJ_2(long pageNo,long multNo) : base(pageNo,multNo) {
        }
        /// <summary>
        /// Either rate field holding zero is reset to 185 each time the form is prepared, so an
        /// entered zero does not survive.
        /// </summary>
        public override int PreProcessForm() {
            base.PreProcessForm();
            if (this.GetField(616005016) == 0) {
                SetField(616005016, 185D);
            }
            if (this.GetField(616005019) == 0) {
                SetField(616005019, 185D);
            }
            return 0;
        }
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }
        public override int ProcessControl(long controlNo) {
            base.ProcessControl(controlNo);
            long fNo = MainForm.ControlNoToFieldNo(controlNo);

            switch (controlNo) {
                    //Ramverk 1
                case 616005005:
                case 616005006:
                {
                    this.ToggleCheckBoxStatusX(controlNo,616005005, 616005006);
                    break;
                }
                // For example, 1000 with rate 185 gives 1000 * 185 / 100 = 1850; an edit to
                // 616005017 itself is simply recomputed.
                case 616005015:
                case 616005016:
                case 616005017:
                {
                    //Tillgangar
                    SetField(616005017, GetField(616005015)*GetField(616005016)/100);
                    break;
                }
                case 616005018:
                case 616005019:
                case 616005020:
                {
                    //Foretagskapital
                    SetField(616005020, GetField(616005018)*GetField(616005019)/100);
                    break;
                }
		case 616005035:
		case 616005036:
		case 616005037:
		case 616005038:
		case 616005039:
		case 616005040:
                    {
                    // The sum is written only while the user has not overridden 616005041, and the
                    // flag is cleared after the write so the value keeps following the six inputs.
                    if (!IsUserChangedField(616005041)) {
                        SetField(616005041, GetField(616005035) + GetField(616005036) + GetField(616005037)+ GetField(616005038) + GetField(616005039) + GetField(616005040));
                        SetUserChangedField(616005041, false);
                    }
                    break;
                }
                case 616005041:
                {
                    // An edit to the sum marks it as user-set, and from then on the six inputs no
                    // longer overwrite it.
                    SetUserChangedField(616005041, true);
                    break;
                }
            }

            if (fNo>=50 && fNo<=129)
            {
                // The shift by 30 aligns rows with multiples of eight: 51 gives 21 % 8 = 5, the
                // row total; 54 gives 0, 55 gives 1, 56 gives 2 and 57 gives 3; the next row
                // starts at 59. Other endings change nothing.
                fNo-=30;
                switch (fNo % 8)
                {
                        //Flagfalt
                    case 0:
                        // The parts at offsets 3 and 4 from the total mirror each other: an edit
                        // to one sets the other to the total minus it through CTMath.PosValue, and
                        // warns if the edited part exceeds the total.
                        SetField(controlNo+1,CTMath.PosValue(GetField(controlNo-3)-GetField(controlNo)));
                        if(GetField(controlNo)>GetField(controlNo-3))
                            QuickMessage.Show ("Skuld större än total skuld.", QuickMessage.Image.Stop);

                        SetField(616005131,GetLoopValues(616005054,616005126,8));
                        SetField(616005132,GetLoopValues(616005055,616005127,8));
                        break;
                        //Rut353
                    case 1:
                        SetField(controlNo-1,CTMath.PosValue(GetField(controlNo-4)-GetField(controlNo)));
                        if(GetField(controlNo)>GetField(controlNo-4))
                            QuickMessage.Show ("Skuld större än total skuld.", QuickMessage.Image.Stop);

                        SetField(616005131,GetLoopValues(616005054,616005126,8));
                        SetField(616005132,GetLoopValues(616005055,616005127,8));
                        break;
                        //Rut354 
                    case 2:
                        SetField(616005133,GetLoopValues(616005056,616005128,8));
                        break;
                        //Rut 355
                    case 3:
                        SetField(616005134,GetLoopValues(616005057,616005129,8));

                        break;
                        //Rut 357
                    case 5:
                        // A change to the total keeps the first part and recomputes the second;
                        // for example, total 100 with a first part of 30 gives 70.
                        SetField(controlNo+4,CTMath.PosValue(GetField(controlNo)-GetField(controlNo+3)));
                        if(GetField(controlNo)<GetField(controlNo+3)+GetField(controlNo+4))
                            QuickMessage.Show ("Total skuld är mindre än summan av privat skuld och skuld i rörelse.", QuickMessage.Image.Stop);

                        SetField(616005130,GetLoopValues(616005051,616005123,8));
                        SetField(616005131,GetLoopValues(616005054,616005126,8));
                        SetField(616005132,GetLoopValues(616005055,616005127,8));	
                        break;
                }
            }
            else
            {
                // A column total edited outside the rows is recomputed from its column, stepping
                // eight fields at a time.
                switch(controlNo)
                {
                    case 616005130:
                        SetField(616005130,GetLoopValues(616005051,616005123,8));
                        break;
                    case 616005131:
                        SetField(616005131,GetLoopValues(616005054,616005126,8));
                        break;
                    case 616005132:
                        SetField(616005132,GetLoopValues(616005055,616005127,8));
                        break;
                    case 616005133:
                        SetField(616005133,GetLoopValues(616005056,616005128,8));
                        break;
                    case 616005134:
                        SetField(616005134,GetLoopValues(616005057,616005129,8));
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
    }
}
