/*
 * Handles the second page of the worksheet, whose fields feed limits on page 1 and copy buttons on
 * page 3. When the page opens, it writes the barcode and the person number from the basic data,
 * prepares three popup menus and computes the page totals. Each edited field triggers one of three
 * calculations: SumAll, CalculateFordelningsUnderlagRF2, or CalculatePavarkarIngangsvardet. Some
 * fields first show a warning that leaves the entered value unchanged. Right-click choices reset a
 * field to its computed value or copy another field into it, and then re-run ProcessControl.
 */
using ActiproSoftware.Windows.Controls;
using CommonWinSkattFunctions;
using System.Windows;
using WinSkattMainClass;
using CoreTableModel;
using CoreFormModel;
using CoreCommonTypes;
using CoreSharedResources;


using CoreMainForm;
using System.Xml.Serialization;
using CoreConversionManager;
using Microsoft.Win32;
using CoreFileSerializer;
using CoreSharedResources.Dialogs;
using CoreWarningManager;
using CoreMain;
using CoreImportExport;
using CoreInfo;
using System.Printing;
using System.Windows.Threading;

namespace Forms
{
    public class P_N3A_2 : P_N3A
    {
        public P_N3A_2(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetField(196005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(196, "2"));

            SetField(196005010, WinSkattMain.Instance.BasInfo.PersonNo);

            InitializePopupMenu(196005028);
            InitializePopupMenu(196005030);
            InitializePopupMenu(196005040);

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

            // 196005019 and 196005020 are copied onto page 3 by its menus, and 196005032 is the
            // limit page 1 checks 196000033 against. Both are refreshed through SumAll here.
            switch (controlNo)
            {
                case 196005019:
                case 196005020:
                case 196005021:
                case 196005022:
                case 196005025:
                case 196005026:
                case 196005028:
                case 196005029:
                case 196005030:
                case 196005031:
                case 196005032:
                case 196005033:
                case 196005034:
                case 196005035:

                    SumAll();
                    break;

                // 196005042 is the ceiling that page 1 applies to 196000040. That page re-applies
                // the cap only when 196000039 or 196000040 is processed.
                case 196005036:
                case 196005037:
                case 196005038:
                case 196005039:
                case 196005040:
                case 196005041:
                case 196005042:
                    CalculateFordelningsUnderlagRF2();
                    break;

                case 196005050:
                    // This is a warning only: the amount stays, and the calculation runs either
                    // way.
                    if (GetField(196005050) > GetField(196005049)) QuickMessage.Show("Beloppet överstiger punkt 60", QuickMessage.Image.Exclamation);
                    
                    CalculatePavarkarIngangsvardet();                    
                    break;

                case 196005052:
                    // The controlNo test is always true inside this case. The second check runs
                    // only if the first passes. For example, 60 + 50 > 100 warns when 196005049 =
                    // 60, 196005051 = 50 and 196005019 = 100.
                    if (controlNo == 196005052 && GetField(196005052) > GetField(196005051)) QuickMessage.Show("Beloppet överstiger punkt 62", QuickMessage.Image.Exclamation);
                    else if (GetField(196005049) + GetField(196005051) > GetField(196005019)) QuickMessage.Show("Beloppen i punkt 60 och punkt 62 överstiger punkt 33", QuickMessage.Image.Exclamation);
                    CalculatePavarkarIngangsvardet();                    
                    break;

                case 196005045:
                case 196005046:
                case 196005047:
                case 196005048:
                case 196005049:
                case 196005051:
                case 196005053:
                case 196005054:
                case 196005055:
                case 196005056:
                case 196005057:
                case 196005058:
                    CalculatePavarkarIngangsvardet();
                    break;
                
            }
            return 0;
        }

        /// <summary>
        /// The base button handling runs before any menu choice is applied.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            switch (controlNo)
            {
                case 196005028:
                case 196005030:
                    // Clearing the user-changed flag lets the following calculation overwrite the
                    // field.
                    SetUserChangedField(controlNo, false);
                    ProcessControl(controlNo);
                    break;

                case 196005040:
                    // Copies 196005025 into 196005040, then processes the field so that
                    // CalculateFordelningsUnderlagRF2 runs.
                    SetField(controlNo, GetField(196005025));
                    ProcessControl(controlNo);
                    break;
            }

            return 0;
        }
    }
}
