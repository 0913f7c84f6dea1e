/*
 * Handles the third page of the worksheet, where most edits recompute the HB entry value and the
 * net figures shared with page 1. When the page opens, it writes the person number and barcode. It
 * then sets which fields are editable, based on the X field 196010037 on this page and on page 1's
 * 196000903 and 196000940. ProcessControl sends each edited field to CalculateIngangsvardeHB,
 * CalculateExpMedel or both, and then to CalculateNettoIntakten(true). Right-click choices copy
 * two values from page 2 and re-run ProcessControl.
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
using CoreWarningManager;
using CoreMain;
using CoreImportExport;
using CoreInfo;
using System.Printing;
using System.Windows.Threading;

namespace Forms
{
    public class P_N3A_3 : P_N3A
    {
        public P_N3A_3(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }



        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetField(196010010, WinSkattMain.Instance.BasInfo.PersonNo);
            SetField(196010799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(196, "3"));
            // The read-only state of 196010044/045/049/050 is set only here, so marking or
            // unmarking 196010037 takes effect the next time the page is preprocessed. Page 1 also
            // reads 196010037 to skip its warning about 196000033 exceeding 196000031.
            if (IsXSet(196010037) == false)
            {
                SetReadOnlyOnControl(196010044, true, true);
                SetReadOnlyOnControl(196010045, true, true);

                SetReadOnlyOnControl(196010049, true, true);
                SetReadOnlyOnControl(196010050, true, true);
            }
            else
            {
                SetReadOnlyOnControl(196010044, false, false);
                SetReadOnlyOnControl(196010045, false, false);

                SetReadOnlyOnControl(196010049, false, false);
                SetReadOnlyOnControl(196010050, false, false);
            }
            InitializePopupMenu(196010020);
            InitializePopupMenu(196010021);

            // 196010023 and 196010025 are locked only when page 1's 196000903 is marked and
            // 196000940 holds text. 196000940 is kept read-only by page 1.
            if (IsXSet(196000903) && GetXField(196000940) != "")
            {
                SetReadOnlyOnControl(196010023, true, true);
                SetReadOnlyOnControl(196010025, true, true);
            }
            else
            {
                SetReadOnlyOnControl(196010023, false, false);
                SetReadOnlyOnControl(196010025, false, false);
            }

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
                // Every field in this group updates the entry value before the net amounts,
                // because CalculateNettoIntakten(true) follows CalculateIngangsvardeHB.
                case 196010020:
                case 196010021:
                case 196010022:
                case 196010023:
                case 196010024:
                case 196010025:

                case 196010027:
                case 196010028:
                case 196010029:
                case 196010030:
                case 196010031:

                case 196010033:
                case 196010034:
                case 196010035:
                case 196010036:
                case 196010037:

                case 196010044:
                case 196010045:
                case 196010046:

                    CalculateIngangsvardeHB();
                    CalculateNettoIntakten(true);
                    break;

                // This field affects both the entry value and CalculateExpMedel, and it also
                // re-sums the linked forms 102 and 196, as page 1 does for 196000011.
                case 196010048:
                    CalculateIngangsvardeHB();
                    CalculateExpMedel();
                    CalculateNettoIntakten(true);
                    SumLinkedForms(102, 196, false);
                    break;

                case 196010049:
                case 196010050:
                case 196010051:

                    CalculateExpMedel();
                    CalculateNettoIntakten(true);
                    break;

            }



            return 0;
        }
        /// <summary>
        /// Each choice copies a page 2 value (196005019 or 196005020) into the matching field and
        /// then processes it so that the HB and net calculations run.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            switch (controlNo)
            {
                case 196010020:
                    SetField(controlNo, GetField(196005019));
                    ProcessControl(controlNo);
                    break;

                case 196010021:
                    SetField(controlNo, GetField(196005020));
                    ProcessControl(controlNo);
                    break;

                    
                
               
            }
            return 0;
        }
    }
}
