/*
 * Second page of the K10 worksheet. On open it locks
 * ID_Beskattningsbart_lagenhetsandel_av_taxvardeandrintressen, runs SumAll, and enables the WS2102
 * links when the main form is WS2102 or Unknown. Editing ID_Tax_ok branches on ID_Au_ja32. When it
 * is ticked, the value goes into three fields and pages 2 and 1 are refreshed. Otherwise ID_Tax_ok
 * is marked user-changed, copied into ID_Taxeringsvarde_ok only, and page 2 is refreshed.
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
    public partial class P_K10_2 : P_K10
    {
        public P_K10_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        #region Build In

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetReadOnlyOnControl(C.ID_Beskattningsbart_lagenhetsandel_av_taxvardeandrintressen, true, true);

            SumAll();

            if (GetMainForm() == MainForm.WS2102 || GetMainForm() == MainForm.Unknown)
            {
                base.EnableControls(true, C.ID_OpenL1, C.ID_OpenA2);
                SetHyperlinkText(C.ID_OpenL1, "1.7");
                SetHyperlinkText(C.ID_OpenA2, "7.2");
            }
            else
            {
                base.EnableControls(false, C.ID_OpenL1, C.ID_OpenA2);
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
                case C.ID_Au_ja32:
                    {
                        // Toggling ID_Au_ja32 refreshes page 2 only.
                        UpdatePage2();
                    }
                    break;

                case C.ID_Tax_ok:
                    {
                        if (IsXSet(C.ID_Au_ja32))
                        {
                            // Chained copy: ID_Ad_ingangsvarde reads ID_Ad_arligen_forvarvat just
                            // after it is set, so all three fields end up equal to ID_Tax_ok. This
                            // branch also refreshes page 1.
                            SetField(C.ID_Taxeringsvarde_ok, GetField(C.ID_Tax_ok), null);
                            SetField(C.ID_Ad_arligen_forvarvat, GetField(C.ID_Tax_ok), null);
                            SetField(C.ID_Ad_ingangsvarde, GetField(C.ID_Ad_arligen_forvarvat), null);

                            UpdatePage2();
                            UpdatePage1();
                        }
                        else
                        {
                            // The typed value is marked user-changed before it is copied and page
                            // 2 is refreshed.
                            SetUserChangedField(C.ID_Tax_ok, true, null);
                            SetField(C.ID_Taxeringsvarde_ok, GetField(C.ID_Tax_ok), null);

                            UpdatePage2();
                        }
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
            if (controlNo == C.ID_OpenL1 || controlNo == C.ID_OpenA2)
            {
                long fieldNo = 0;

                // L1 here points to a different WS2102 field than the L1 link on page 1; A2 uses
                // the same field as page 1.
                if (controlNo == C.ID_OpenL1)
                {
                    fieldNo = 102000027;
                }
                else
                {
                    fieldNo = 102000040;
                }

                WinSkattMain.Instance.ShowForm(MainForm.WS2102, 0, MainForm.ControlNoToFieldNo(fieldNo), 1);
            }

            return RET_OK;
        }

        #endregion

    }
}
