/*
 * Drives the first page of a form derived from P_2197. Before the page is shown, it sets the year
 * field and puts the labels K5 to K8 on four hyperlink controls. When a field changes, the last
 * digit of its field number picks the action. A field ending in 1 stores page-1 text. A field
 * ending in 2 recomputes a total and, only if the total changed, re-sums whichever of four linked
 * forms exist. Clicking a hyperlink maps its label to a form, chooses which instance of that form
 * to open, and shows it with focus on a fixed field.
 */
using System.Windows;
using System.Data.SqlClient;
using CoreMainForm;
using CoreMain;
using CoreFormMode;
using CoreFormModel;
using CoreCommonTypes;
using CommonWinSkattFunctions;
using System.Printing;
using CoreInfo;

using WinSkattMainClass;
using CoreFileSerializer;
using CoreEventManager;
using CoreBotManager;
using CoreCloudManager;
using CoreSharedResources.Dialogs;


namespace Forms 
{
    public class P_2197_1 : P_2197
    {

        public P_2197_1(long pageNo, long multNo) :
            base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetBeskattningsAr(181000001);
            SetHyperlinkText(181000901, "K5");
            SetHyperlinkText(181000902, "K6");
            SetHyperlinkText(181000903, "K7");
            SetHyperlinkText(181000904, "K8");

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
            long fieldNo = MainForm.ControlNoToFieldNo(controlNo);
            // The total is read before it is recomputed, so that linked forms are re-summed only
            // when the value actually changes.
            double oldValue = GetField(181000262);

            // The last digit of the field number stands for the column. Fields ending in 1 and 2
            // are handled, and all other fields are ignored.
            switch (fieldNo % 10)
            {
                case 1:
                    SetField(controlNo, GetTxtPage1(controlNo));
                    break;
                case 2:
                    // The loop values over 181000012 to 181000192 with step 10, minus 181000252,
                    // go through CTMath.PosValue and become the new total in 181000262.
                    SetField(181000262, CTMath.PosValue(GetLoopValues(181000012, 181000192, 10) - GetField(181000252)));
                    // If the total is unchanged, nothing is pushed to the linked forms. This
                    // avoids recalculating other forms on every edit.
                    if (oldValue != GetField(181000262))
                    {
                        // Each target form is re-summed from form 181 only if it exists, and the
                        // checks run in a fixed order: 115, 245, 180, 195.
                        if (FormExist(115))
                        {
                            SumLinkedForms(115, 181); // M7, Inkomst av kapital - "Uppskov av kapitalvinst"
                        }
                        if (FormExist(245))
                        {
                            SumLinkedForms(245, 181); // Inkomst av kapital
                        }
                        if (FormExist(180))
                        {
                            SumLinkedForms(180, 181); // Inkomstdeklaration 1
                        }
                        if (FormExist(195))
                        {
                            SumLinkedForms(195, 181); // Inkomstdeklaration 2
                        }
                    }
                    break;
                default:
                    break;
            }

            return 0;
        }

        ///<summary>
        ///Run this code after the left mouse button have been clicked.
        ///Return code:  0 all ok.
        ///              1 something is wrong.
        ///</summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            //FormNo50 = 180
            //FormNo58 = 195
            //FormNo64 = 115
            //FormNo82 = 245
            base.ProcessLeftButtonClicked(controlNo);

            switch (controlNo)
            {
                case 181000901:
                case 181000902:
                case 181000903:
                case 181000904:
                    // The label read here is the one set in PreProcessForm.
                    // GetFormNoFromHyperlinkText turns that label into the form number to open.
                    string hyperLink = GetHyperlinkText(controlNo);
                    long fieldNo = 0;
                    long formno = GetFormNoFromHyperlinkText(hyperLink);
                    // By default the first free instance number is used, which is the value kept
                    // when the form does not exist yet or is a main form.
                    long multno = GetFirstFreeMultNoInForm(formno);

                     // For an existing non-main form, the instance already linked to this page is
                     // preferred. Failing that, for a multiple form whose first free number is
                     // above 1 (so at least one instance exists), the first instance is opened
                     // instead of a new one.
                     if (FormExist(formno) && !CoreInfo.ApplicationInfo.FormInfo.IsMainForm(formno))
                     {
                        if (FormModel.GetFirstFormLinkedToForm(formno, FormModel.GetForm(this.FormNo, this.MultNo)) != null)
                        {
                            multno = FormModel.GetFirstFormLinkedToForm(formno, FormModel.GetForm(this.FormNo, this.MultNo)).MultNo;
                        }
                        else if (CoreInfo.ApplicationInfo.FormInfo.IsMultiple(formno) && multno > 1)
                        {
                            multno = GetFirstMultNoInForm(formno);
                        }
                     }

                    // Each link has a fixed target field, for example 181000901 opens on field
                    // 180000002. The default branch cannot be reached, because the outer switch
                    // admits only these four controls.
                    switch (controlNo)  /* constant-expression */
                    {
                        case 181000901:
                            fieldNo = 180000002;
                            break;
                        case 181000902:
                            fieldNo = 195000004;
                            break;
                        case 181000903:
                            fieldNo = 115000001;
                            break;
                        case 181000904:
                            fieldNo = 245000010;
                            break;
                        default:
                            break;
                    }
                    // The chosen target field is converted with ControlNoToFieldNo before being
                    // passed, together with the form and instance number, to ShowForm.
                    WinSkattMainClass.WinSkattMain.Instance.ShowForm(formno, 0, MainForm.ControlNoToFieldNo(fieldNo),multno);
                    break;
                default:
                    break;
            }
            return 0;
        }  /*ProcessLeftButtonClicked */
    }
}
