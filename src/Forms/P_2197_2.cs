/*
 * Drives the second page of the P_2197 form, using the same scheme as the first page with its own
 * field numbers. Before the page is shown, it writes the person number from the application's
 * basic information and labels four hyperlinks K5 to K8. When a field changes, a field ending in 1
 * stores page-2 text. A field ending in 3 recomputes a page total and, only when the total differs
 * from before, re-sums the linked forms that exist. Clicking a hyperlink opens the mapped form
 * instance at a fixed field.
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
    public class P_2197_2 : P_2197
    {

        public P_2197_2(long pageNo, long multNo) :
            base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            
            // The person number is refreshed from BasInfo each time the page is prepared, so it
            // follows the current basic information rather than an earlier edit.
            SetField(181005001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);
            SetHyperlinkText(181005901, "K5");
            SetHyperlinkText(181005902, "K6");
            SetHyperlinkText(181005903, "K7");
            SetHyperlinkText(181005904, "K8");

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
            // The old total is kept so the comparison below can skip the linked-form recalculation
            // when nothing changed.
            double oldValue = GetField(181005293);

            // On this page the total is triggered by fields ending in 3, not 2 as on the first
            // page. Other last digits have no effect.
            switch (fieldNo % 10)
            {
                case 1:
                    // The text comes from GetTxtPage2, the page-2 counterpart of the first page's
                    // lookup.
                    SetField(controlNo, GetTxtPage2(controlNo));                    
                    break;
                case 3:
                    // The loop values over 181005013 to 181005243 with step 10, minus 181005283,
                    // go through CTMath.PosValue and are stored as the page total 181005293.
                    SetField(181005293, CTMath.PosValue(GetLoopValues(181005013, 181005243, 10) - GetField(181005283)));
                    // The linked forms 115, 245, 180 and 195 are re-summed from form 181 only on a
                    // real change, and each only if it exists.
                    if (oldValue != GetField(181005293))
                    {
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

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            //FormNo50 = 180
            //FormNo58 = 195
            //FormNo64 = 115
            //FormNo82 = 245
            base.ProcessLeftButtonClicked(controlNo);

            switch (controlNo)
            {
                case 181005901:
                case 181005902:
                case 181005903:
                case 181005904:
                    string hyperLink = GetHyperlinkText(controlNo);
                    long fieldNo = 0;
                    long formno = GetFormNoFromHyperlinkText(hyperLink);
                    // The first free instance number is the fallback, used when the form is
                    // missing or is a main form.
                    long multno = GetFirstFreeMultNoInForm(formno);

                    // The instance already linked to this form wins. Otherwise, for a multiple
                    // form that already has instances (first free number above 1), the first
                    // instance is reopened rather than a blank one being created.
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

                    // The target fields are the same as on the first page, keyed by this page's
                    // control numbers.
                    switch (controlNo)  /* constant-expression */
                    {
                        case 181005901:
                            fieldNo = 180000002;
                            break;
                        case 181005902:
                            fieldNo = 195000004;
                            break;
                        case 181005903:
                            fieldNo = 115000001;
                            break;
                        case 181005904:
                            fieldNo = 245000010;
                            break;
                        default:
                            break;
                    }
                    // The form opens on the converted target field and the chosen instance.
                    WinSkattMainClass.WinSkattMain.Instance.ShowForm(formno, 0, MainForm.ControlNoToFieldNo(fieldNo), multno);
                    break;
                default:
                    break;
            }            

            return 0;
        }  /*ProcessLeftButtonClicked */
    }
}
