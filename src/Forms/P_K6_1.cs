/*
 * Handles page 1 of worksheet 195. Before display it writes the bar codes of both pages, puts the
 * tax year in 195000005 and a default of 100 in 195000039, then runs SumAll. ProcessControl checks
 * dates and percentages, toggles checkbox pairs, sums again, and refreshes the warnings when
 * 195000006 changes. ProcessLeftButtonClicked opens form 102 from three hyperlinks.
 */
using CoreWarningManager;
using WinSkattMainClass;
using CoreMainForm;
using CommonWinSkattFunctions;
using Skatt2017_2197;

namespace Forms
{
    public class P_K6_1 : P_K6
    {
        public P_K6_1(long pageNo, long multNo):
            base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetField(195000799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(195, "1"));
            SetField(195005799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(195, "2"));
            SetBeskattningsAr(195000005);
            // The default of 100 is written only when the field is empty, so a value already
            // entered is kept.
            if (EmptyField(195000039))
            {
                SetField(195000039, 100);
            }
            SumAll();
            
            // The hyperlinks are enabled only when GetMainForm() returns exactly 102; any other
            // value, 0 included, disables all three.
            if (GetMainForm() == 102)
            {
                EnableControls(true, 195000901, 195000921, 195000920);
                SetHyperlinkText(195000901, "7.6");
                SetHyperlinkText(195000921, "7.6");
                SetHyperlinkText(195000920, "8.5");
            }
            else
            {
                EnableControls(false, 195000901, 195000921, 195000920);
            }
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        /// <summary>
        /// Runs base processing first. The pair 195000046/195000047 also calls SumLinkedForms with
        /// form numbers 102 and 195, and 195000006 refreshes the warnings for this form, instance
        /// and page.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                #region PersonInfo Row 1
                case 195000009:
                {
                    ToggleCheckBoxStatusX(controlNo, 195000009);
                    break;
                }
                case 195000013:
                case 195000015:
                case 195000016:
                case 195000020:
                case 195000025:
                case 195000026:
                case 195000027:
                {
                    SumAll();
                    break;
                }
                case 195000008:
                case 195000039:
                {
                    // CheckPercent runs on the edited field before SumAll.
                    CheckPercent(controlNo);
                    SumAll();
                    break;
                }
                case 195000046:
                case 195000047:
                {
                    ToggleCheckBoxStatus(controlNo, 195000046, 195000047);
                    SumAll();
                    SumLinkedForms(102, 195, false);
                    break;
                }
                // This pair sums again after the toggle; 195000052/195000053 in the next case only
                // toggle.
                case 195000050:
                case 195000051:
                {
                    ToggleCheckBoxStatusX(controlNo, 195000050, 195000051);
                    SumAll();
                    break;
                }
                case 195000052:
                case 195000053:
                {
                    ToggleCheckBoxStatusX(controlNo, 195000052, 195000053);
                    break;
                }
                #endregion
                #region PersonInfo Row 2
                case 195000060:
                case 195000061:
                case 195000068:
                {
                    SumAll();
                    break;
                }
                #endregion
                #region Default
                case 195000006:
                {
                    WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);                        
                    break;
                }
                #endregion
            }
            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            // The links open instance 1 of form 102. They lead to field 102000049 or 102000066.
            if (controlNo == 195000901 || controlNo == 195000920 || controlNo == 195000921)
            {
                long destControlNo = 0;
                // The 7.6 links, 195000901 and 195000921, go to 102000049; the 8.5 link,
                // 195000920, goes to 102000066.
                if (controlNo == 195000901 || controlNo == 195000921)
                {
                    destControlNo = 102000049;
                }
                else
                {
                    destControlNo = 102000066;
                }
                WinSkattMain.Instance.ShowForm(102, 0, MainForm.ControlNoToFieldNo(destControlNo), 1);
            }

            return 0;
        }
    }
}
