/*
 * Computes a worksheet result from income and cost fields and splits it into a positive part
 * (414000075) and a negative part (414000076) for linked form 410. PreProcessForm fills the year
 * field unless the user edited it, prepares the popup menu on 414000073 and runs SumAll.
 * ProcessControl reruns SumAll whenever one of its input fields changes. Field 414000073 stays
 * automatic until the user types a value, and a right click on it through the popup menu hands it
 * back to SumAll.
 */
using CommonWinSkattFunctions;
using CoreBotManager;
using CoreCloudManager;
using CoreCommonTypes;
using CoreConversionManager;
using CoreDataBase;
using CoreEventManager;
using CoreFileSerializer;
using CoreFormModel;
using CoreFormMode;
using CoreHelpManager;
using CoreImportExport;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CorePrintEngine;
using CoreSharedResources;
using CoreTableModel;
using CoreWarningManager;
using WinSkattMainClass;
using System.Windows;

namespace Forms
{
    public class P_4315_1 : WinSkattFormWorksheet
    {
        public P_4315_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // The year in 414000010 is filled only while the user hasn't set it, and SumAll later
            // compares that field's text with "2017".
            if (!IsUserChangedField(414000010))
            {
                SetBeskattningsAr(414000010);
            }
            InitializePopupMenu(414000073);
            SumAll();
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 414000030:
                case 414000031:
                case 414000032:
                case 414000040:
                case 414000041:
                case 414000042:
                case 414000043:
                case 414000044:
                case 414000060:
                case 414000061:
                case 414000062:
                case 414000063:
                case 414000064:
                case 414000065:
                case 414000066:
                case 414000067:
                case 414000068:
                case 414000069:
                case 414000070:
                case 414000072:
                case 414000073:
                case 414000074:
                    SumAll();
                    break;
                case 414000900:
                case 414000901:
                    // The two boxes are handled as one group by ToggleCheckBoxStatus, and neither
                    // of them triggers SumAll here.
                    ToggleCheckBoxStatus(controlNo, 414000900, 414000901);
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            // The flag is cleared before ProcessControl runs. The 414000073 case then reaches
            // SumAll, which overwrites the typed value with the computed one, and that is how the
            // popup item turns the automatic value back on.
            if (controlNo == 414000073)
            {
                SetUserChangedField(controlNo, false);
                ProcessControl(controlNo);
            }
            return 0;
        }

        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            // Only 414000073 gets a menu, and any other control returns null. The single item text
            // shows whether the field currently holds a typed value.
            string[] result = null;
            if (controlNo == 414000073)
            {
                if (IsUserChangedField(controlNo))
                {
                    result = new[] { "Koppla på automatiken igen" };
                }
                else
                {
                    result = new[] { "Automatiken är påslagen..." };
                }
            }
            return result;
        }

        public override void SumAll()
        {
            // The previous outputs are kept so the end of SumAll can tell whether form 410 needs
            // to be recalculated.
            double oldVarde = GetField(414000075);
            double oldUnderskott = GetField(414000076);
            double varde = 0;
            varde = SumFields(414000030, 414000031, 414000032);
            varde = varde - SumFields(414000040, 414000041, 414000042, 414000043, 414000044);
            SetField(414000050, varde);
            SetField(414000060, varde);
            // 060 gets the same subtotal as 050 but takes no part in these adjustments: 062, 065,
            // 066 and 069 add to the subtotal, while 061, 063, 064, 067, 068 and 070 subtract from
            // it.
            varde = varde + SumFields(414000062, 414000065, 414000066, 414000069);
            varde = varde - SumFields(414000061, 414000063, 414000064, 414000067, 414000068, 414000070);
            SetField(414000071, varde);
            // Passes whether the year text in 414000010 is exactly "2017", together with 414000900
            // and the percentage field 414000072.
            SetDefaultEgenavgiftsProcentOneFieldPassiv(414000900, 414000072, GetXField(414000010) == "2017");
            // A typed 414000073 is kept only while it is not negative and not above 071 times the
            // 072 percentage; otherwise it is replaced and marked automatic again. Example: with
            // CTMath.PosValue of 071 at 100000 and 072 at 25, the limit is 25000, so a typed 30000
            // is reset to 25000 while a typed 20000 stays.
            if ((!IsUserChangedField(414000073)) || (GetField(414000073) < 0) || (GetField(414000073) > CTMath.Round(CTMath.PosValue(GetField(414000071)) * GetField(414000072) / 100)))
            {
                SetField(414000073, CTMath.TruncValue(CTMath.PosValue(GetField(414000071)) * GetField(414000072) / 100));
                SetUserChangedField(414000073, false);
            }
            varde = varde - GetField(414000073);
            varde = varde + GetField(414000074);
            // The final amount goes through CTMath.PosValue into 075 and through CTMath.NegValue
            // into 076.
            SetField(414000075, CTMath.PosValue(varde));
            SetField(414000076, CTMath.NegValue(varde));
            // Form 410 is recalculated only when one of the two outputs actually changed, so an
            // edit that leaves both the same does not ripple outward.
            if ((oldVarde != GetField(414000075)) || (oldUnderskott != GetField(414000076)))

            {
                SumLinkedForms(410, 414);
            }
        }

    }
}
