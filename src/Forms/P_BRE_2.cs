/*
 * Drives the second page of the P_BRE form. On opening, it pulls FN6 and BN6 values, refreshes the
 * page through UpdatePage2 and labels a hyperlink to form 590. Every control edit ends with
 * UpdatePage2, and the hyperlink opens form 590, choosing a linked or existing instance when one
 * is found.
 */
using System;
using System.Windows;
using CoreFormModel;
using CoreMainForm;
using WinSkattMainClass;
using CommonWinSkattFunctions;
using System.Windows.Controls;
using CoreInfo;
using CoreWarningManager;
using CoreCommonTypes;


namespace Forms
{
    public partial class P_BRE_2 : P_BRE
    {

        public P_BRE_2(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override Int32 PreProcessForm()
        {
            base.PreProcessForm();

            GetValuesFromFN6();
            GetValuesFromBN6();
            UpdatePage2();

            SetHyperlinkText(P_BRE_2.CONTROL_N0901, "FN6");

            return 0;
        }

        public override Int32 PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        public override Int32 ProcessControl(Int64 controlNo)
        {
            base.ProcessControl(controlNo);

            // ToggleCheckBoxStatus makes N0001 to N0004 act as one choice group. The first box
            // found set, checked in the order N0001, N0002, N0003, N0004, decides the value
            // written to N0021: 54, 48, 64 or 39. If no box is set after toggling, N0021 keeps its
            // previous value.
            switch (controlNo)
            {
                case P_BRE_2.CONTROL_N0001:
                case P_BRE_2.CONTROL_N0002:
                case P_BRE_2.CONTROL_N0003:
                case P_BRE_2.CONTROL_N0004:

                    ToggleCheckBoxStatus(controlNo, P_BRE_2.CONTROL_N0001, P_BRE_2.CONTROL_N0002, P_BRE_2.CONTROL_N0003, P_BRE_2.CONTROL_N0004);
                    

                    if (IsXSet(P_BRE_2.CONTROL_N0001))
                    {
                        SetField(P_BRE_2.CONTROL_N0021, 54d);
                    }
                    else if (IsXSet(P_BRE_2.CONTROL_N0002))
                    {
                        SetField(P_BRE_2.CONTROL_N0021, 48d);
                    }
                    else if (IsXSet(P_BRE_2.CONTROL_N0003))
                    {
                        SetField(P_BRE_2.CONTROL_N0021, 64d);
                    }
                    else if (IsXSet(P_BRE_2.CONTROL_N0004))
                    {
                        SetField(P_BRE_2.CONTROL_N0021, 39d);
                    }
                    break;
                case P_BRE_2.CONTROL_N0039:
                    // Flags N0039 as user changed; this is the same flag that IsUserChangedField
                    // reads on the first page.
                    SetUserChangedField(P_BRE_2.CONTROL_N0039, true);
                    break;
            }

            UpdatePage2();

            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // The right-click is passed to the base ProcessButtonClicked only, and no field on
            // this page is changed.
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        public override Int32 ProcessLeftButtonClicked(Int64 controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            switch (controlNo)
            {
                case P_BRE_2.CONTROL_N0901:

                    Int64 controlID = 0;
                    Int64 formNoToShow = 590;
                    Int64 multNoToShow = GetFirstFreeMultNoInForm(formNoToShow);

                    controlID = 590000001;

                    // Uses the same instance choice as the other hyperlinks: a linked instance of
                    // form 590 first, then the first instance of a multiple form whose first free
                    // number is above 1, and otherwise the first free number.
                    Form currentForm2 = FormModel.GetForm(FormNo, MultNo);

                    if (FormExist(formNoToShow, 0) && !ApplicationInfo.FormInfo.IsMainForm(formNoToShow))
                    {
                        if (FormModel.GetFirstFormLinkedToForm(formNoToShow, currentForm2) != null)
                        {
                            multNoToShow = FormModel.GetFirstFormLinkedToForm(formNoToShow, currentForm2).MultNo;
                        }
                        else if (ApplicationInfo.FormInfo.IsMultiple(formNoToShow) && multNoToShow > 1) //Om ingen länk finns, visa eller skapa första gemensam ngn
                        {
                            multNoToShow = GetFirstMultNoInForm(formNoToShow);
                        }
                    }

                    // Page 0 is passed to ShowForm, and only the field number is taken from
                    // controlID.
                    WinSkattMainClass.WinSkattMain.Instance.ShowForm(formNoToShow, 0, MainForm.ControlNoToFieldNo(controlID), multNoToShow);

                    break;

                default:
                    break;
            }
            return 0;
        }
    }
}
