/*
 * Third page of the K10 worksheet. On open it runs SumAll and enables three WS2102 links when the
 * main form is WS2102 or Unknown. Edits to the listed controls refresh the page through
 * UpdatePage3. The disposed-share count is first marked user-changed. Each link opens WS2102 at
 * its own field.
 */
using System.Windows;
using System.Windows.Controls;
using WinSkattMainClass;
using CoreCommonTypes;
using CommonWinSkattFunctions;
using CoreInfo;
using CoreMainForm;
using CoreSharedResources.Dialogs;
using CoreWarningManager;
using CoreFormModel;

namespace Forms
{
    public partial class P_K10_3 : P_K10
    {
        public P_K10_3(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        #region Build In

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SumAll();

            if (GetMainForm() == MainForm.WS2102 || GetMainForm() == MainForm.Unknown)
            {
                base.EnableControls(true, C.ID_OpenL1, C.ID_OpenA2, C.ID_OpenS1);
                SetHyperlinkText(C.ID_OpenL1, "1.7");
                SetHyperlinkText(C.ID_OpenA2, "7.4");
                SetHyperlinkText(C.ID_OpenS1, "8.3");
            }
            else
            {
                base.EnableControls(false, C.ID_OpenL1, C.ID_OpenA2, C.ID_OpenS1);
            }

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
                case C.ID_Am_avyttrat_antal_andelar:                    
                    {
                       // The flag is set before UpdatePage3, so the refresh already sees the count
                       // as user-entered.
                       SetUserChangedField(C.ID_Am_avyttrat_antal_andelar, true, null);
                       UpdatePage3();
                    }
                    break;
                // Other page-3 inputs; editing them only triggers the refresh.
                case 205010010:
                case 205010011:
                case 205010021:
                case 205010022:
                case 205010023:
                    {
                        UpdatePage3();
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

            return RET_OK;
        }


        public override int ProcessLeftButtonClicked(long controlNo)
        {
            if (controlNo == C.ID_OpenL1 || controlNo == C.ID_OpenA2 || controlNo == C.ID_OpenS1)
            {
                long fieldNo = 0;

                // L1, A2 and S1 map to three WS2102 fields. The final else is S1, because the
                // outer test admits only these three controls.
                if (controlNo == C.ID_OpenL1)
                {
                    fieldNo = 102000029;
                }  
                else
                if (controlNo == C.ID_OpenA2)
                {
                    fieldNo = 102000042;
                }
                else
                {
                    fieldNo = 102000057;
                }

                WinSkattMain.Instance.ShowForm(MainForm.WS2102, 0, MainForm.ControlNoToFieldNo(fieldNo), 1);
            }

            return RET_OK;
        }

        #endregion        
    }
}
