/*
 * Keeps a worksheet page's total and period field up to date. The total is the sum of 24 amount
 * fields, and the period is filled from linked forms or from shared application data. When the
 * main form is 102, PreProcessForm calls UpdateRakenForInk1 to build the period from a linked NE
 * (187) or NEA (188) instance and leaves the field editable. Under any other main form, it copies
 * AppData.RakenAr into the field and locks it. The two mult fields carry the matched instance
 * numbers from the link searches into UpdateRakenForInk1. ProcessControl reruns SumAll after
 * amount edits, and clicking the hyperlink opens the linked form.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

using CoreCommonTypes;
using CoreFormModel;
using CoreFormMode;
using CoreWarningManager;

using WinSkattMainClass;
using CoreConversionManager;
using CommonWinSkattFunctions;

namespace Forms
{
    /// <summary>
    /// The constructor passes the page and instance numbers to WinSkattFormWorksheet unchanged. All
    /// page behaviour lives in the overridden hooks below.
    /// </summary>
    public class P_1200IF_1 : WinSkattFormWorksheet
    {
        /// <summary>
        /// Instance number of the linked form 188, written by IsConnectedToNEA. It is read only
        /// after that search has returned true, because a failed search leaves the previous value
        /// in place.
        /// </summary>
        private long multNoNEA = 0L;
        /// <summary>
        /// Same role for form 187: written by IsConnectedToNE and read only when that search
        /// succeeded.
        /// </summary>
        private long multNoNE = 0L;
        public P_1200IF_1(Int64 pageNo, Int64 multNo)
            : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Base setup runs first. Then come the period field, the hyperlink label and the total.
        /// Warnings are refreshed last, after the fields have been recomputed.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Only under main form 102 is the period derived from linked forms and left editable.
            // Otherwise the shared RakenAr value is forced into 527000004 and the control is set
            // read-only.
            if (GetMainForm() == 102L)
            { 
                UpdateRakenForInk1();
                SetReadOnlyOnControl(527000004, false, false);
            }
            else
            {
                SetField(527000004, WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr);
                
                this.SetReadOnlyOnControl(527000004, true, true);
               
            }
           
            SetHyperlinkText(527000900, "1200F");
            SumAll();
            WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo,PageNo);
            return 0;
        }

       
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

       

        /// <summary>
        /// Base handling runs first for every control. Controls not listed in the switch get
        /// nothing more.
        /// </summary>
        public override int ProcessControl(Int64 controlNo)
        {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                // Period edits are checked by CheckRYear and the warnings refreshed. SumAll never
                // reads 527000004, so it is not rerun here.
                case 527000004: 
                    CheckRYear(controlNo);
                    WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
                    break;
                // These 24 controls (527000015 to 527000245, step 10) are the inputs of SumAll.
                // Each edit rebuilds the total.
                case 527000015:
                case 527000025:
                case 527000035:
                case 527000045:
                case 527000055:
                case 527000065:
                case 527000075:
                case 527000085:
                case 527000095:
                case 527000105:
                case 527000115:
                case 527000125:
                case 527000135:
                case 527000145:
                case 527000155:
                case 527000165:
                case 527000175:
                case 527000185:
                case 527000195:
                case 527000205:
                case 527000215:
                case 527000225:
                case 527000235:
                case 527000245:
                    SumAll();
                    break;
            }
            return 0;
        }

        

        public override int ProcessLeftButtonClicked(Int64 controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            if (controlNo == 527000900) // länk 1200F
            {
                // The form to open is recovered from the link text set in PreProcessForm. That
                // text must therefore be something GetFormNoFromHyperlinkText can resolve.
                string hyperLinkText = GetHyperlinkText(controlNo);
                Int64 destinationFieldNo = 526000010; // Org nr
                Int64 formNo = GetFormNoFromHyperlinkText(hyperLinkText);
                // The default target is the first free instance number of that form. The block
                // below may replace it with an existing instance.
                Int64 multNo = GetFirstFreeMultNoInForm(formNo);
                Form f = FormModel.GetForm(FormNo,MultNo);
                // The reuse rules apply only when instance 0 of the target exists and it is not a
                // main form. A form already linked to this one wins. Failing that, a multiple form
                // whose first free number is above 1 falls back to its first instance.
                if ((FormExist(formNo, 0) && !CoreInfo.ApplicationInfo.FormInfo.IsMainForm(formNo)))
                {
                    if (FormModel.GetFirstFormLinkedToForm(formNo,f) != null)
                    {
                        multNo = FormModel.GetFirstFormLinkedToForm(formNo,f).MultNo;
                    }
                    else if (CoreInfo.ApplicationInfo.FormInfo.IsMultiple(formNo) && (multNo > 1))
                    {
                        multNo = GetFirstMultNoInForm(formNo);
                    }
                }

                // Runs whether or not the reuse block changed multNo. The destination field is
                // passed through ControlNoToFieldNo first.
                WinSkattMain.Instance.ShowForm(formNo, 0, CoreMainForm.MainForm.ControlNoToFieldNo(destinationFieldNo), multNo);
            }
            return 0;
        }
        /// <summary>
        /// Rebuilds 527000345 from scratch on each call. The range and step cover the same 24
        /// controls as the case list in ProcessControl, so adding a row means changing both places.
        /// </summary>
        public override void SumAll()
        {
            Double aSum = GetLoopValues(527000015, 527000245, 10L);
            SetField(527000345, aSum);
        }
        /// <summary>
        /// Walks the instances of form 187 from GetFirstMultNoInForm until GetNextMultNoInForm
        /// returns 0. It stops at the first instance linked to this page's instance and records it
        /// in multNoNE. With no instances the first value is already 0, so the result is false.
        /// </summary>
        private bool IsConnectedToNE()
        {
            //NE
            for (long NE_mult = GetFirstMultNoInForm(187L); NE_mult != 0; NE_mult = GetNextMultNoInForm(187L, NE_mult))
            {
                if (FormModel.IsLinkedTo(FormNo, GetMultNo(), 187L, NE_mult))
                {
                    multNoNE = NE_mult;
                    return true;
                }
            }
            return false;

        }
        /// <summary>
        /// Same search as IsConnectedToNE, but over form 188 with the hit stored in multNoNEA. It
        /// returns false when no instance is linked.
        /// </summary>
        private bool IsConnectedToNEA()
        {
            //NEA
            Boolean tmpConnected = false;
            long NEA_no = 188L;
            long NEA_mult = GetFirstMultNoInForm(NEA_no);
            while (NEA_mult != 0)
            {
                if (FormModel.IsLinkedTo(FormNo, GetMultNo(), NEA_no, NEA_mult))
                {
                    tmpConnected = true;
                    multNoNEA = NEA_mult;
                    break;
                }
                NEA_mult = GetNextMultNoInForm(NEA_no, NEA_mult);
            }
            return tmpConnected;
        }
        /// <summary>
        /// Does nothing once the user has edited 527000004, so a manually typed period survives
        /// later PreProcessForm calls.
        /// </summary>
        private void UpdateRakenForInk1()
        {
            if (!IsUserChangedField(527000004))
            {
                // Both searches run before the results are combined, so both mult fields are
                // refreshed even when NE is found.
                bool tmpNE = IsConnectedToNE();
                bool tmpNEA = IsConnectedToNEA();
                bool connected = (tmpNE | tmpNEA);
                if (connected == true)
                {
                    string strField4 = string.Empty;
                    if (tmpNE == true)
                    {
                         long tmpMultNo = multNoNE;
                        
                        // Dashes inside each part are stripped before joining the parts with one
                        // dash. For example, parts "12-34" and "56" become "1234-56".
                        string strField12 = GetXField(187000012, tmpMultNo).Replace("-", "");
                        string strField13 = GetXField(187000013, tmpMultNo).Replace("-", "");
                        strField4 = strField12 + "-" + strField13;
                    }
                    // NEA is applied after NE, so when both forms are linked the NEA period
                    // overwrites the NE one.
                    if (tmpNEA == true)
                    {
                        string strField12 =GetXField(188000012, multNoNEA).Replace("-", "");
                        string strField13 = GetXField(188000013, multNoNEA).Replace("-", "");
                        strField4 = strField12 + "-" + strField13;
                    }
                    // When both source fields are empty the joined value is just "-" (length 1),
                    // and the fixed default string is written instead.
                    if (strField4.Length != 1)
                    { SetField(527000004, strField4); }
                    else
                    {
                        SetField(527000004, "20170101-20171231");
                    }
                   
                }
                else
                {
                    // With no linked NE or NEA, the fixed default is written first and then
                    // replaced by AppData.RakenAr when that value is non-empty.
                    SetField(527000004, "20170101-20171231");
                    if (WinSkattMain.Instance.AppData.RakenAr.Length != 0) SetField(527000004, WinSkattMain.Instance.AppData.RakenAr);
                }
            }


        }
    }
}
