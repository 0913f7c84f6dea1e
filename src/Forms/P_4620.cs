/*
 * Shared base for both pages of form 412. SumAll totals three fields into 412000132. When form 412
 * is linked to form 414, it also fills 412005060 from the linked 414 instances and locks that
 * field.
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
    public class P_4620 : WinSkattFormWorksheet
    {
        public P_4620(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override void SumAll()	
        {
            SetField(412000132, GetField(412000092) + GetField(412000102) + GetField(412000112));
            if (IsLinked(412, 414))

            {
                double varde = 0;
                long formNo = 414;
                // Walks every instance of form 414 until GetNextMultNoInForm returns 0, adding
                // 414000075 (the positive result written by P_4315_1.SumAll) from each instance
                // linked to this 412 instance. If none is linked, the field gets 0.
                long multNo2 = GetFirstMultNoInForm(formNo);
                while (multNo2 != 0)
                {
                    if (FormModel.IsLinkedTo(formNo, multNo2, 412, GetMultNo()))
                    {
                        varde = varde + GetField(414000075, multNo2);
                    }
                    multNo2 = GetNextMultNoInForm(formNo, multNo2);
                }
                SetField(412005060, varde);
                SetReadOnlyOnControl(412005060, true, true);
            }
            else
            {
                // Without a link the field is unlocked and keeps whatever was entered.
                SetReadOnlyOnControl(412005060, false);
            }
        }

    }
}
