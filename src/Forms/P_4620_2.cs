/*
 * Second page of form 412. Opening it runs P_4620.SumAll so that 412000132 and the form 414 total
 * in 412005060 are current. ProcessControl only keeps four groups of check boxes consistent
 * through ToggleCheckBoxStatusX, and changing a field on this page doesn't rerun SumAll.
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
    public class P_4620_2 : P_4620
    {
        public P_4620_2(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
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
                // 412005022, 412005025 and 412005026 form one group even though their numbers
                // aren't consecutive, and 412005023 and 412005024 form a separate pair.
                case 412005022:
                case 412005025:
                case 412005026:
                    ToggleCheckBoxStatusX(controlNo, 412005022, 412005025, 412005026);
                    break;
                case 412005023:
                case 412005024:
                    ToggleCheckBoxStatusX(controlNo, 412005023, 412005024);
                    break;
                case 412005027:
                case 412005028:
                    ToggleCheckBoxStatusX(controlNo, 412005027, 412005028);
                    break;
                case 412005040:
                case 412005041:
                    ToggleCheckBoxStatusX(controlNo, 412005040, 412005041);
                    break;
            }
            return 0;
        }

    }
}
