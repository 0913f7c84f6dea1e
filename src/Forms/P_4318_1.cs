/*
 * Worksheet page that fills identity and contact fields from the shared BasInfo record when it
 * opens, and keeps field 35 equal to field 10 plus field 11. Checkbox 900 switches fields 10 and
 * 11 between free entry and values copied from form 900, multiple 1. That switch lives in SumAll,
 * so both PreProcessForm and a click on 900 go through the same logic.
 */
using System;
using CoreCommonTypes;
using System.Data;

namespace Forms
{
    public class P_4318_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_4318_1(Int64 pageNo, Int64 multNo): base(pageNo, multNo)
        {

        }
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // The date and year fields are filled only while empty, so they act as defaults. Name,
            // person number, zip code and city below are rewritten on every open. Street address
            // and telephone are written only when BasInfo holds a non-empty value.
            if (!this.IsAnythingInField((Int64)RutanR.R5C1_SkattereduktionR6C1_1, 0))
            {
                // ToShortDateString follows the current culture's short date pattern, so the
                // stored text depends on the machine's regional settings.
                this.SetField((Int64)RutanR.R5C1_SkattereduktionR6C1_1, DateTime.Now.ToShortDateString());
            }

            if (!this.IsAnythingInField((Int64)RutanR.R5C1_SkattereduktionR6C1_2, 0))
            {
                this.SetField((Int64)RutanR.R5C1_SkattereduktionR6C1_2, "2017");
            }

            this.SetField((Int64)RutanR.R5C1_SkattereduktionR6C1_4, WinSkattMainClass.WinSkattMain.Instance.BasInfo.Name);
            this.SetField((Int64)RutanR.R5C1_SkattereduktionR6C1_5, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);
            if (WinSkattMainClass.WinSkattMain.Instance.BasInfo.StreetAdress.Length > 0)
            {
                this.SetField((Int64)RutanR.R5C1_SkattereduktionR6C1_6, WinSkattMainClass.WinSkattMain.Instance.BasInfo.StreetAdress);
            }

            // The telephone number is copied only when BasInfo has one and the field is still
            // blank, so a number already entered is never replaced from here.
            if (WinSkattMainClass.WinSkattMain.Instance.BasInfo.TelephoneNo.Length > 0 && this.GetXField((Int64)RutanR.R5C1_SkattereduktionR6C1_7).Length == 0)
            {
                this.SetField((Int64)RutanR.R5C1_SkattereduktionR6C1_7, WinSkattMainClass.WinSkattMain.Instance.BasInfo.TelephoneNo);
            }
            
            this.SetField((Int64)RutanR.R5C1_SkattereduktionR6C1_8, WinSkattMainClass.WinSkattMain.Instance.BasInfo.ZipCode);
            this.SetField((Int64)RutanR.R5C1_SkattereduktionR6C1_9, WinSkattMainClass.WinSkattMain.Instance.BasInfo.City);
            SumAll();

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
                case (Int64)RutanR.R5C1_SkattereduktionR6C1_1:
                this.CheckDate(controlNo, 0);
                break;

                case (Int64)RutanR.R5C1_SkattereduktionR6C1_5:
                this.CheckPersonNumber(controlNo, 0);
                break;

                case (Int64)RutanR.R5C1_SkattereduktionR6C1_16:
                case (Int64)RutanR.R5C1_SkattereduktionR6C1_22:
                // Each of these checkboxes is passed as a one-member group, so toggling one has no
                // effect on the other.
                this.ToggleCheckBoxStatusX(controlNo, new Int64[] { controlNo });            
                break;

                // Field 35 is listed too, so an edit to the total is replaced at once by 10 plus
                // 11. For example, 10 = 1500 and 11 = 500 writes 2000.
                case (Int64)RutanR.R5C1_SkattereduktionR6C1_10:
                case (Int64)RutanR.R5C1_SkattereduktionR6C1_11:
                case (Int64)RutanR.R5C1_SkattereduktionR6C1_35:
                this.SetField((Int64)RutanR.R5C1_SkattereduktionR6C1_35, this.SumFields(new Int64[] { (Int64)RutanR.R5C1_SkattereduktionR6C1_10, (Int64)RutanR.R5C1_SkattereduktionR6C1_11 }));                
                break;

                case (Int64)RutanR.R5C1_SkattereduktionR6C1_900:
                SumAll();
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
            // Fields 10 and 11 are released first so that unchecking 900 makes them editable
            // again. Only the checked branch below locks them.
            this.SetReadOnlyOnControls(false, false, new Int64[] { (Int64)RutanR.R5C1_SkattereduktionR6C1_10,(Int64)RutanR.R5C1_SkattereduktionR6C1_11 });

            if (this.IsXSet((Int64)RutanR.R5C1_SkattereduktionR6C1_900))
            {
                this.SetReadOnlyOnControls(true, true, new Int64[] { (Int64)RutanR.R5C1_SkattereduktionR6C1_10, (Int64)RutanR.R5C1_SkattereduktionR6C1_11 });

                // With 900 checked and form 900 present, the values come from that form's fields
                // 900005033 and 900005035 in multiple 1. Otherwise, if form 905 exists, only the
                // total is recomputed from whatever 10 and 11 already hold. With neither form
                // present, the two fields stay locked with their previous values.
                if (FormExist(900, 1))
                {
                    this.SetField((Int64)RutanR.R5C1_SkattereduktionR6C1_10,
                        this.GetField(900005033, 1));

                    this.SetField((Int64)RutanR.R5C1_SkattereduktionR6C1_11,
                        this.GetField(900005035, 1));

                    this.SetField((Int64)RutanR.R5C1_SkattereduktionR6C1_35, this.SumFields(new Int64[] { (Int64)RutanR.R5C1_SkattereduktionR6C1_10, (Int64)RutanR.R5C1_SkattereduktionR6C1_11 }));
                }
                else
                {
                    if (FormExist(905, 1))
                    {
                        this.SetField((Int64)RutanR.R5C1_SkattereduktionR6C1_35, this.SumFields(new Int64[] { (Int64)RutanR.R5C1_SkattereduktionR6C1_10, (Int64)RutanR.R5C1_SkattereduktionR6C1_11 }));
                    }
                }
            }
        }
    }
}
