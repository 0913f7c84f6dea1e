/*
 * First page of a K10 worksheet built on P_K10. On open it sets the year, locks ID_Ad_summa,
 * reconciles two checkboxes with ID_K_delagare_nr, loads base data through GrunddataK10 when the
 * key amounts are still empty, runs SumAll and enables links to WS2102. ProcessControl reruns
 * SumAll for amount controls, validates an organisation number, keeps a checkbox pair exclusive
 * with a warning refresh, checks a date, and compares two share counts before UpdatePage1. The two
 * links open WS2102 at their own fields.
 */
using System;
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
    public partial class P_K10_1 : P_K10
    {
        public P_K10_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        #region Build In

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetBeskattningsAr(C.ID_Th, false);

            SetReadOnlyOnControl(C.ID_Ad_summa, true, true);

            // Runs unless both checkboxes are set. If ID_UpphovT1 is set, ID_K_delagare_nr takes
            // field 205000901. Else, if ID_Th2938 is set, it takes
            // ID_Ag_korrigerat_arligt_avgiftsbelopp. Otherwise nothing is copied. Every branch
            // then sets both checkboxes' status to true.
            if (!IsXSet(C.ID_UpphovT1) || !IsXSet(C.ID_Th2938))
            {
                if (IsXSet(C.ID_UpphovT1))
                {
                    SetField(C.ID_K_delagare_nr, GetField(205000901));
                    CheckBoxSetStatus(C.ID_UpphovT1, true);
                    CheckBoxSetStatus(C.ID_Th2938, true);
                }
                else
                    if (IsXSet(C.ID_Th2938))
                    {
                        SetField(C.ID_K_delagare_nr, GetField(C.ID_Ag_korrigerat_arligt_avgiftsbelopp));
                        CheckBoxSetStatus(C.ID_UpphovT1, true);
                        CheckBoxSetStatus(C.ID_Th2938, true);
                    }
                    else
                    {
                        CheckBoxSetStatus(C.ID_UpphovT1, true);
                        CheckBoxSetStatus(C.ID_Th2938, true);
                    }
            }

            // Base data is loaded only outside the IsFarProcess case and only when all four
            // amounts are 0. A page with any of them filled skips the load.
            if (!IsFarProcess && GetField(C.ID_Ae_ak_utd_fonden) == 0 && GetField(205000905) == 0 && GetField(C.ID_K_delagare_nr) == 0 && GetField(C.ID_Sj_kapitalandelslan) == 0)
            {
                GrunddataK10();
            }
            
            // SumAll runs after the possible load so the totals include any loaded data.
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
                case C.ID_K_delagare_nr:                                       
                case 205000021:
                case 205000024:                    
                case 205000026:                    
                case 205000905:                    
                case 205000907:
                    {
                        SumAll();
                    }
                    break;

                case 205000006:
                    {
                        // A value accepted by IsBolag goes on to CheckPersonNumber. Otherwise a
                        // warning says the organisation number is incorrect. The form's warnings
                        // are refreshed in both cases.
                        if (WinSkattForm.IsBolag(GetXField(controlNo)))
                        {
                            CheckPersonNumber(controlNo, 0);
                        }
                        else
                        {
                            QuickMessage.Show(@"Organisationsnumret är inte korrekt", "Deklarationshjälpen 2017.7.103", QuickMessage.Type.Information, QuickMessage.Image.Warning, false);
                        }

                        WarningManager.Instance.UpdateCurrentForm(this.FormNo, this.MultNo, this.PageNo);
                    }
                    break;

                case 205000007:
                case 205000008:
                    {
                        // Exclusive pair. The form's warnings are refreshed after the change.
                        base.ToggleCheckBoxStatus(controlNo, 205000007, 205000008);

                        WarningManager.Instance.UpdateCurrentForm(this.FormNo, this.MultNo, this.PageNo);
                    }
                    break;

                case 205000002:
                    {
                        base.CheckDate(controlNo);
                    }
                    break;
                case 205000010:
                case 205000011:
                    // Warns when owned shares (205000010) exceed total shares (205000011), but
                    // only when the total has been entered. For example, 150 of 100 warns, while
                    // 150 with an empty total does not. UpdatePage1 runs either way.
                    if (!EmptyField(205000011) && GetField(205000010) > GetField(205000011))
                    {
                        QuickMessage.Show(@"Antalet ägda aktier överstiger totala antalet aktier", "Deklarationshjälpen 2017.7.103", QuickMessage.Type.Information, QuickMessage.Image.Warning, false);
                    }
                    UpdatePage1();
                    break;

                case C.ID_Ad_aktier_av_serie:
                    UpdatePage1();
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
            // Each of the two links opens WS2102 at its own field. Other controls do nothing here.
            if (controlNo == C.ID_OpenL1 || controlNo == C.ID_OpenA2)
            {
                long fieldNo = 0;

                if (controlNo == C.ID_OpenL1)
                {
                    fieldNo = 102000029;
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
