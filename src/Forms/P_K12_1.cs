/*
 * First page of a K12 worksheet built on P_K12. On open it writes the barcode for worksheet 206,
 * sets the year and refreshes through UpdatePage1. Edited controls are either validated as person
 * numbers or trigger UpdatePage1, and two of them also recalculate linked WS2102 forms.
 * ID_De_invald_automatik can be switched back to automatic from its context menu: a right-click
 * clears its user-changed flag and reruns ProcessControl on it.
 */
using System.Windows;
using System.Windows.Controls;
using WinSkattMainClass;
using CoreCommonTypes;
using CommonWinSkattFunctions;
using CoreInfo;
using CoreMainForm;
using CoreSharedResources.Dialogs;
using CoreFormModel;
using CoreWarningManager;


namespace Forms
{
    public partial class P_K12_1 : P_K12
    {
        public P_K12_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }
        
        #region Build In

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            
            // Barcode for part "1" of worksheet 206, rewritten on every open.
            SetField(C.ID_Barcode, ApplicationInfo.FormInfo.GetWorkSheetBarCode(206, "1"), null);

            SetBeskattningsAr(C.ID_TAR, false);
            UpdatePage1();
            
            return RET_OK;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return RET_OK;
        }

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 206000002:
                case 206000004:

                    CheckPersonNumber(controlNo, 0);

                    break;

                case 206000006:                
                case 206000017:                
                case 206000018:
                case 206000020:                
                case 206000025:                                                                                        
                case 206000026:
                case 206000060:
                    {
                        UpdatePage1();
                    }
                    break;
                
                // These two controls also recalculate the linked WS2102 forms after the page
                // refresh.
                case 206000010:
                case C.ID_De_invald_automatik:
                    {                        
                        UpdatePage1();

                        SumLinkedForms(MainForm.WS2102, 206, false);
                    }
                    break;
                default:
                    break;
            }

            return RET_OK;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            switch (controlNo)
            {
                case C.ID_De_invald_automatik:
                    {
                        // The flag is cleared first, so the ProcessControl call that follows
                        // refreshes page 1 and the linked forms with the field treated as
                        // automatic.
                        SetUserChangedField(controlNo, false);                        
                        ProcessControl(controlNo);
                    }
                    break;

                default:
                    break;
            }
            return RET_OK;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            return RET_OK;
        }


        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {            
            // Any control other than ID_De_invald_automatik returns null.
            string[] menuitems = null;

            switch (controlNo)
            {
                case C.ID_De_invald_automatik:
                    {
                        // Menu text follows the flag. A user-changed field offers "Koppla på
                        // automatiken igen" (turn the automation back on). Otherwise the menu
                        // shows "Automatiken är påslagen..." (the automation is on).
                        if (IsUserChangedField(controlNo))
                        {
                            menuitems = new string[] { "Koppla på automatiken igen" };
                        }
                        else
                        {
                            menuitems = new string[] { "Automatiken är påslagen..." };
                        }
                    }
                    break;
                default:
                    break;
            }

            return menuitems;
        }

        #endregion
    }
}
