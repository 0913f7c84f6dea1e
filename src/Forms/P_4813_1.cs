/*
 * Worksheet page that prefills name and person number from the shared BasInfo record until the
 * user edits them. It also treats four checkboxes as one group whose state decides whether fields
 * 12 and 16 keep their content.
 */
using System;
using CoreCommonTypes;
using System.Data;

namespace Forms
{
    public class P_4813_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_4813_1(Int64 pageNo, Int64 multNo): base(pageNo, multNo)
        {

        }
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // The user-changed flag is set in ProcessControl when field 5 or 6 is edited, and that
            // flag is what stops this prefill from replacing the entry on the next open.
            if (!this.IsUserChangedField((Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_5))
            {
                this.SetField((Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_5, WinSkattMainClass.WinSkattMain.Instance.BasInfo.Name);
            }

            if (!this.IsUserChangedField((Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_6))
            {
                this.SetField((Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_6, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);
            }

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
                case (Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_5:
                case (Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_6:
                    this.SetUserChangedField(controlNo);
                    break;

                case (Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_11:
                case (Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_13:
                case (Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_15:
                case (Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_17:
                                        
                    // All four checkboxes go to ToggleCheckBoxStatusX as one group, whichever of
                    // them was clicked.
                    this.ToggleCheckBoxStatusX(controlNo, new Int64[] {
                         (Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_11,
                         (Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_13,
                         (Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_15,
                         (Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_17,
                         });

                    // Fields 12 and 16 keep their content only while both 11 and 15 are set. If
                    // either is clear after the toggle, both fields are emptied for this page's
                    // multiple, as returned by GetMultNo.
                    if (!this.IsXSet((Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_11) ||
                        !this.IsXSet((Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_15))
                    {                        
                        this.EmptyOneField((Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_12, this.GetMultNo());
                        this.EmptyOneField((Int64)RutanR.R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_16, this.GetMultNo());
                    }
                    break;
            }
            return ReturnCode.OK;
        }
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice)
        {
            ProcessButtonClicked(controlNo);
            return ReturnCode.OK;
        }
    }
}
