/*
 * Computes a percentage share of a net amount on a worksheet page. The net of four inputs goes to
 * 501000014, a percentage limited to 25 times the account-year length goes to 501000015, the
 * resulting share goes to 501000016, and the remainder goes to 501000020. PreProcessForm first
 * settles the period field 501000006: under main form 102 it may be defaulted and stays editable,
 * otherwise it copies AppData.RakenAr and is locked. ProcessControl reruns SumAll whenever the
 * period or any input changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

using CoreCommonTypes;
using CoreFormModel;
using CoreFormMode;
using CoreWarningManager;

using WinSkattMainClass;
using CoreConversionManager;
using CommonWinSkattFunctions;

namespace Forms
{
    public class P_1200R_1 : WinSkattFormWorksheet
    {
        public P_1200R_1(Int64 pageNo, Int64 multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            if (GetMainForm() == 102L)
            { 
                UpdateRakenForInk1();
                SetReadOnlyOnControl(501000006, false, false);
            }
            else
            {
                SetField(501000006, WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr);
                
                this.SetReadOnlyOnControl(501000006, true, true);
               
            }

               


            SumAll();
            WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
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
                // Period edits also rerun SumAll, because the account-year length sets the
                // percentage ceiling.
                case 501000006:
                    CheckRYear(controlNo);
                    WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
                    SumAll();
                    break;
                case 501000010: //övriga obeskatande anm alla av samme typ
                case 501000011: //obeskatta investeringsfonder
                case 501000012:
                case 501000013:
                case 501000015:
                    SumAll();
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Steps run in a fixed order: year factor, net amount, percentage, share, then remainder.
        /// Each step reads the field written by the one before it.
        /// </summary>
        public override void SumAll()
        {
            double exactAccountYear = CoreCommonTypes.Date.GetExactAccountYearLength(GetXField(501000006), false);
            // An empty period that IsKalendarYear rejects resets the factor to 1.
            if (!IsKalendarYear(GetXField(501000006)) && (GetXField(501000006).Length == 0))
            { exactAccountYear = 1; }
            SetField(501000014, CTMath.PosValue(GetField(501000010) + GetField(501000011) - GetField(501000012) - GetField(501000013)));
            // Without a user edit, the percentage becomes 25 times the factor, for example 25 for
            // a factor of 1 or 12.5 for 0.5. A user-entered value is passed with that ceiling to
            // CTMath.MinValue.
            if (!IsUserChangedField(501000015))
            {
                SetField(501000015, 25 * exactAccountYear);
            }
            else
            {
                SetField(501000015, CTMath.MinValue(GetField(501000015), 25 * exactAccountYear));
            }
            // When the percentage is 0, 501000016 is set to 0. The remainder below subtracts
            // that value.
            if (GetField(501000015) != 0)
            {
                // Worked example: 501000014 = 1000 with a percentage of 25 gives 250 here and 750
                // in 501000020.
                SetField(501000016, GetField(501000014) * GetField(501000015) / 100);
            }
            else
            {
                SetField(501000016, 0);
            }
            SetField(501000020, GetField(501000014) - GetField(501000016));
        }
        private void UpdateRakenForInk1()
        {
            // Leaves a user-entered period alone. Otherwise it writes the fixed default string,
            // then replaces it with AppData.RakenAr when that value is non-empty.
            if (!IsUserChangedField(501000006))
            {
                SetField(501000006, "20170101-20171231");
                if (WinSkattMain.Instance.AppData.RakenAr.Length != 0)
                {
                    SetField(501000006, WinSkattMain.Instance.AppData.RakenAr);
                }

            }
            

        }
    }
}
