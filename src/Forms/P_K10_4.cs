/*
 * Fourth page of the K10 worksheet; it has no links to WS2102. On open it runs SumAll. During
 * editing it validates person numbers in 205015002 and 205015020–205015022, and refreshes the page
 * through UpdatePage4 for the other listed controls. Four of those controls are marked
 * user-changed before the refresh.
 */
using System.Windows;
using System.Windows.Controls;
using WinSkattMainClass;
using CoreCommonTypes;
using CommonWinSkattFunctions;
using CoreInfo;
using CoreMainForm;
using CoreSharedResources.Dialogs;
using System.Web.Script.Serialization;
using CoreFormModel;

namespace Forms
{
    public partial class P_K10_4 : P_K10
    {
        public P_K10_4(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        #region Build In

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SumAll();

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
                case 205015002:
                    
                    // Validation only; the page is not refreshed.
                    CheckPersonNumber(controlNo, 0);

                    break;
                case 205015003:
                case 205015010:
                case 205015011:
                    {                        
                        UpdatePage4();
                    }
                    break;
                case 205015120:
                case 205015124:                                   
                case 205015125:                       
                case 205015130:
                case 205015131:
                case 205015132:
                case 205015143:
                    {
                        UpdatePage4();
                    }
                    break;
                case 205015150:
                case 205015151:
                case 205015159:

                    {                        
                        UpdatePage4();
                    }
                    break;
                case 205015141:
                case 205015142:
                case 205015157:
                case 205015158:
                    {
                        // Unlike the other refresh cases, these four controls are marked
                        // user-changed before UpdatePage4 runs.
                        SetUserChangedField(controlNo, true, null);
                        UpdatePage4();
                    }
                    break;
                case 205015020:
                case 205015021:
                case 205015022:

                    // Three more person-number fields, checked the same way as 205015002.
                    CheckPersonNumber(controlNo, 0);

                    break;
                default:
                    break;
            }

            return RET_OK;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return RET_OK;
        }

        #endregion        
    }
}
