/*
 * Worksheet page with two checkbox groups resolved through ToggleCheckBoxStatusX, and four entry
 * fields (40 to 43). Whenever one of those four is edited, SumAll copies its X-field text into a
 * matching field, 2_5 to 2_8.
 */
using System;
using CoreCommonTypes;
using System.Data;

namespace Forms
{
    public class P_4350_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_4350_1(Int64 pageNo, Int64 multNo): base(pageNo, multNo)
        {

        }
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            return ReturnCode.OK;
        }
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return ReturnCode.OK;
        }
        public override int ProcessControl(Int64 controlNo)
        {           
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                // These five controls share one group array, so a click on any of them is resolved
                // against all five. 337000023 is not in the group and gets only the base handling.
                case 337000020:
                case 337000021:
                case 337000022:

                case 337000024:
                case 337000025:
                this.ToggleCheckBoxStatusX(controlNo, new Int64[] { 
                                                        337000020, 
                                                        337000021, 
                                                        337000022, 
                                                        337000024,
                                                        337000025 
                                                        });
                break;

                case (Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_40:
                case (Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_41:
                case (Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_42:
                case (Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_43:
                    // These copies run only on edits to fields 40 to 43, not in PreProcessForm.
                    // P_4350_2 makes the same copies when it is pre-processed.
                    SumAll();
                    break;

                case (Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_50:
                case (Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_51:
                // Fields 50 and 51 form a second, separate two-member group, so clicks here never
                // touch the five checkboxes above.
                this.ToggleCheckBoxStatusX(controlNo, new Int64[] { (Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_50, (Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_51});
                break;
            }
            return ReturnCode.OK;
        }
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice)
        {
            ProcessButtonClicked(controlNo);
            return ReturnCode.OK;
        }

        public override void SumAll()
        {
            // The mapping is one to one: 40 goes to 2_5, 41 to 2_6, 42 to 2_7 and 43 to 2_8. Each
            // target gets the text GetXField returns for its source.
            this.SetField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_2_5, GetXField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_40));
            this.SetField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_2_6, GetXField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_41));
            this.SetField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_2_7, GetXField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_42));
            this.SetField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_2_8, GetXField((Int64)RutanR.R5_C1_Avdrag_vid_korttidsarbete_43));
        }
    }
}
