/*
 * Works out an amount for form 661 from income and deduction fields, with two automatic values the
 * user can override. One is a deduction in 661000059 derived from 661000056, and the other is an
 * allocation in 661000095 derived from the percentage in 661000094. Check box 661000010 sets that
 * percentage to 25 and 661000011 sets it to 20. A right click on 059 or 095 writes -1, which
 * SumAll reads as a request to make the field automatic again. The final amount in 661000101 is
 * pushed to linked forms 410 and 412 whenever it changes.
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
using CoreSharedResources.Dialogs;
using CoreTableModel;
using CoreWarningManager;
using WinSkattMainClass;
using System.Windows;

namespace Forms
{
    public class P_BN_1 : WinSkattFormWorksheet
    {
        public P_BN_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Year, name and person number are overwritten from the main program on every open, so
            // edits to them aren't kept.
            SetField(661000015, WinSkattMain.Instance.AppData.RakenAr);
            SetField(661000001, WinSkattMain.Instance.BasInfo.Name);
            SetField(661000002, WinSkattMain.Instance.BasInfo.PersonNo);
            SumAll();
            InitializePopupMenu(661000059);
            InitializePopupMenu(661000095);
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
                case 661000010:
                case 661000011:
                    ToggleCheckBoxStatusX(controlNo, 661000010, 661000011);
                    // The box that ends up set decides the percentage: 25 for 661000010 and 20 for
                    // 661000011. Form 410 is recalculated here without a SumAll call on this form.
                    if (IsXSet(661000010)) { SetField(661000094, 25d); };
                    if (IsXSet(661000011)) { SetField(661000094, 20d); };
                    SetDefaultEgenavgiftsProcentOneFieldPassiv(661000002, 661000011, 661000094, false);
                    SumLinkedForms(410, 661);
                    break;
                case 661000900:
                    SetDefaultEgenavgiftsProcentOneFieldPassiv(661000002, 661000011, 661000094, false);
                    SumLinkedForms(410, 661);
                    break;
                case 661000020:
                case 661000023:
                case 661000026:
                case 661000029:
                case 661000032:
                case 661000035:
                case 661000038:
                case 661000041:
                case 661000044:
                case 661000047:
                case 661000050:
                case 661000052:
                case 661000053:
                case 661000054:
                case 661000056:
                case 661000059:
                case 661000060:
                case 661000062:
                case 661000065:
                case 661000068:
                case 661000071:
                case 661000074:
                case 661000080:
                case 661000083:
                case 661000086:
                case 661000089:
                case 661000092:
                case 661000098:
                case 661000101:
                    SumAll();
                    break;
                case 661000094:
                    CheckPercent(controlNo);
                    SumAll();
                    break;
                case 661000095:
                    // This is only a warning, and the typed allocation is kept. Example: with 092
                    // = 100000 and 661000010 set, the limit is CTMath.Round(25000), so 30000 warns
                    // but is still used. The -1 written by a right click never warns.
                    if (IsXSet(661000010) && (GetField(661000095) > CTMath.Round(GetField(661000092) * 0.25)))
                    {
                        QuickMessage.Show("Avsättningen överstiger 25 % av underlaget", QuickMessage.Image.Warning);
                    }
                    else if (IsXSet(661000011) && (GetField(661000095) > CTMath.Round(GetField(661000092) * 0.20)))
                    {
                        QuickMessage.Show("Avsättningen överstiger 20 % av underlaget", QuickMessage.Image.Warning);
                    }
                    SumAll();
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            if (controlNo == 661000059 || controlNo == 661000095)
            {
                // -1 marks the field for reset. ProcessControl then reaches SumAll, which treats a
                // negative 059 or 095 as automatic again and recomputes it.
                SetField(controlNo, -1);
                ProcessControl(controlNo);
            }
            return 0;
        }

        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            string[] result = null;
            if (controlNo == 661000059 || controlNo == 661000095)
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
            double oldBelopp = GetField(661000101);
            // 054 is the first two amounts less the nine deduction fields.
            SetField(661000054, SumFields(661000020, 661000023) - SumFields(661000026, 661000029, 661000032, 661000035, 661000038, 661000041, 661000044, 661000047, 661000050));
            // 052 holds a percentage as text. Example: "50" with 054 = 80000 puts 40000 in 053.
            // When 052 is empty, 053 keeps its current value.
            if (IsAnythingInField(661000052))
            {
                ConstMultiply(661000053, 661000054, FormatString.StringToDouble(GetXField(661000052)) / 100);
            }
            SetField(661000071, SumFields(661000053, 661000068) - SumFields(661000062, 661000065));
            SetField(661000080, SumFields(661000071, 661000074));
            SetField(661000086, SumFields(661000080, 661000083));
            if ((!IsUserChangedField(661000059)))
            {
                SetField(661000059, CTMath.RoundDown(1, GetField(661000056) * 0.2426));
            }
            // A negative 059, such as the -1 from a right click, also restores the automatic
            // value. Example: 056 = 100000 gives 100000 * 0.2426 = 24260 before CTMath.RoundDown.
            if ((!IsUserChangedField(661000059)) || NegativeField(661000059))
            {
                SetField(661000059, CTMath.RoundDown(1, GetField(661000056) * 0.2426));
                SetUserChangedField(661000059, false);
            }
            SetField(661000092, SumFields(661000086, 661000089, 661000060) - SumFields(661000056, 661000059));
            // A negative percentage drops its user flag, so it no longer counts as typed.
            if (GetField(661000094) < 0)
            {
                SetUserChangedField(661000094, false);
            }

            if (NegativeField(661000095))
            {
                SetUserChangedField(661000095, false);
                // A typed percentage is left alone by the defaults below, so the zero that the
                // manual allocation wrote there is replaced with the checked box's percentage.
                if (IsUserChangedField(661000094))
                {
                    if (IsXSet(661000010)) { SetField(661000094, 25d); };
                    if (IsXSet(661000011)) { SetField(661000094, 20d); };
                }
            }
            // While the allocation is typed, the percentage is set to zero.
            if (IsUserChangedField(661000095))
            {
                SetField(661000094, 0d);
            }
            if (!IsUserChangedField(661000095))
            {
                // The automatic allocation is zero unless 092 exceeds 1000. Example: 092 = 200000
                // with 094 = 25 gives 50000, while 092 = 900 gives 0. The flag is cleared after
                // writing so the field stays automatic.
                SetField(661000095, 0d);
                if (GetField(661000092) > 1000)
                {
                    SetField(661000095, CTMath.TruncValue(GetField(661000092) * GetField(661000094) / 100));
                }
                SetUserChangedField(661000095, false);
            }
            // Takes the year from the first form 410 instance this form is linked to. With none
            // linked the year stays 0, and the comparison with 2017 is false. This step runs after
            // 095 has been computed, so 095 uses 094 as it stood before
            // SetDefaultEgenavgiftsProcentOneFieldPassiv.
            long beskattningsar = 0;
            long multNo = GetFirstMultNoInForm(410);
            while (multNo != 0)
            {
                if (FormModel.IsLinkedTo(661, GetMultNo(), 410, multNo))
                {
                    beskattningsar = FormatString.StringToLong(GetXField(410000001, multNo));
                    break;
                }
                multNo = GetNextMultNoInForm(410, multNo);
            }
            SetDefaultEgenavgiftsProcentOneFieldPassiv(661000002, 661000011, 661000094, (beskattningsar == long.Parse("2017")));

            // Forms 410 and 412 are recalculated only when 101 changed.
            SetField(661000101, SumFields(661000092, 661000098) - GetField(661000095));
            if (oldBelopp != GetField(661000101))
            {
                SumLinkedForms(410, 661);
                SumLinkedForms(412, 661);
            }
        }

    }
}
