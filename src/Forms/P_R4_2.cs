/*
 * Second page of worksheet 141. It fills its header, reruns UpdatePage2 after any control change
 * and opens a related form from one hyperlink. On a click, the link text set on open is turned
 * back into a form number. The form then opens at field 209000012, in an instance linked to this
 * form when one exists.
 */
using CommonWinSkattFunctions;
using CorePrintEngine;
using WinSkattMainClass;

namespace Forms
{
    public class P_R4_2 : P_R4
    {
        public P_R4_2(long pageNo, long multNo) : base(pageNo, multNo) {}
        
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(141005799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(141, "2"));
            SetField(141005020, WinSkattMain.Instance.BasInfo.PersonNo);
            // The click handler turns this code into a form number through
            // GetFormNoFromHyperlinkText.
            SetHyperlinkText(141005900, "4S");

            SumAll();
            return(0);
        }
        
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return(0);
        }
        
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            UpdatePage2();
            return(0);
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return(0);
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            if (controlNo == 141005900)
            {
                string hyperlinkText = GetHyperlinkText(controlNo);
                long controlNo2 = 209000012;
                long formNo = GetFormNoFromHyperlinkText(hyperlinkText);
                long multNo = GetFirstFreeMultNoInForm(formNo);
                CoreFormModel.Form currentForm = FormModel.GetForm(FormNo, MultNo);
                // The instance is chosen as in P_4_1: a linked instance first; else the first
                // instance of a multiple form whose first free number is above 1; else the first
                // free number.
                if (FormExist(formNo, 0) && !CoreInfo.ApplicationInfo.FormInfo.IsMainForm(formNo))
                {
                    if (FormModel.GetFirstFormLinkedToForm(formNo, currentForm) != null)
                        multNo = FormModel.GetFirstFormLinkedToForm(formNo, currentForm).MultNo;
                    else if (CoreInfo.ApplicationInfo.FormInfo.IsMultiple(formNo) && multNo > 1)
                        multNo = GetFirstMultNoInForm(formNo);
                }
                WinSkattMain.Instance.ShowForm(formNo, 0, CoreMainForm.MainForm.ControlNoToFieldNo(controlNo2), multNo);
            }

            return 0;
        }
    }
}
