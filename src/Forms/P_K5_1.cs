/*
 * Handles page 1 of worksheet 180. Before display it fills in the bar codes of both pages and the
 * tax year, puts a default of 100 in 180000030, and runs SumAll. ProcessControl checks dates and
 * percentages, toggles checkbox pairs, and runs SumAll again for the fields that feed it; one pair
 * also sums linked forms for form 102. ProcessLeftButtonClicked opens form 102 at one of two
 * fields from three hyperlinks.
 */
using CoreWarningManager;
using WinSkattMainClass;
using CoreFormModel;
using CommonWinSkattFunctions;
using CoreMainForm;
using Skatt2017_2197;

namespace Forms
{
    public class P_K5_1:P_K5
    {
        public P_K5_1(long pageNo, long multNo):
            base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetField(180000799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(180, "1"));
            SetField(180005799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(180, "2"));
            // Writes the tax year into 180000004.
            SetBeskattningsAr(180000004);
            // The default of 100 is written only when the field is empty, so a value already
            // entered is kept.
            if (EmptyField(180000030))
            {
                SetField(180000030, 100);
            }
            SumAll();

            // The hyperlinks are labelled and enabled when GetMainForm() returns 102 or 0.
            if ((GetMainForm() == 102) || (GetMainForm() == 0))
            {
                EnableControls(true, 180000902, 180000921, 180000920);
                SetHyperlinkText(180000902, "7.6");
                SetHyperlinkText(180000921, "8.5");
                SetHyperlinkText(180000920, "7.6");
            }
            else
            {
                EnableControls(false, 180000921, 180000920);
            }
                        
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        /// <summary>
        /// Runs base processing first. Each case then checks, toggles or sums again for its own
        /// field; only the pair 180000045/180000046 also calls SumLinkedForms with form numbers 102
        /// and 180.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                #region PersonInfo Row 1
                case 180000007:
                {
                    ToggleCheckBoxStatusX(controlNo, 180000007);
                    break;
                }
                case 180000011:
                case 180000012:
                case 180000015:
                case 180000016:
                case 180000017:
                case 180000019:
                {
                    SumAll();
                    break;
                }
                case 180000006:
                case 180000030:
                {
                    CheckPercent(controlNo);
                    SumAll();
                    break;
                }
                case 180000025:
                case 180000026:
                {
                    // Passes both boxes of the pair along with the clicked one; this pair also
                    // sums again, while 180000027/180000028 in the next case only toggle.
                    ToggleCheckBoxStatusX(controlNo, 180000025, 180000026);
                    SumAll();
                    break;
                }
                case 180000027:
                case 180000028:
                {
                    ToggleCheckBoxStatusX(controlNo, 180000027, 180000028);
                    break;
                }
                case 180000010:
                case 180000035:
                {
                    CheckDate(controlNo);
                    break;
                }
                case 180000045:
                case 180000046:
                {
                    ToggleCheckBoxStatus(controlNo, 180000045, 180000046);
                    SumAll();
                    SumLinkedForms(102, 180, false);
                    break;
                }
                #endregion
                #region PersonInfo Row 2
                case 180000055:
                case 180000065:
                case 180000066:
                {
                    CheckDate(controlNo);
                    break;
                }
                case 180000068:
                {
                    SumAll();
                    break;
                }
                #endregion
                
                default:
                {
                    // Unlisted controls reach the default case, where only 180000003 refreshes the
                    // warnings for this form, instance and page.
                    if (controlNo == 180000003)
                    {
                        WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);                        
                    }
                    break;
                }
            }
            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            // Every link opens instance 1 of form 102. The 7.6 links, 180000902 and 180000920, go
            // to field 102000049; the 8.5 link, 180000921, goes to 102000066.
            if (controlNo == 180000902)
            {
                WinSkattMain.Instance.ShowForm(102, 0, MainForm.ControlNoToFieldNo(102000049), 1);                
            }
            if (controlNo == 180000920 || controlNo == 180000921)
            {
                long destControlNo = 0;
                if (controlNo == 180000921)
                {
                    destControlNo = 102000066;
                }
                else
                {
                    destControlNo = 102000049;
                }
                WinSkattMain.Instance.ShowForm(102, 0, MainForm.ControlNoToFieldNo(destControlNo), 1);
            }

            return 0;
        }
    }
}
