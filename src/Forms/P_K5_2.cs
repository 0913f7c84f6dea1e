/*
 * Handles page 2 of worksheet 180. PreProcessForm writes this page's bar code and the current
 * person number, then runs SumAll. ProcessControl checks dates, checks an EES country code in
 * 180005092, toggles two checkbox pairs, and refreshes the page with UpdatePage2(false) when one
 * of five fields changes. Clicks get only the base handling.
 */
using System.Windows;
using WinSkattMainClass;
using CoreFormModel;
using Skatt2017_2197;

namespace Forms
{
    public class P_K5_2:P_K5
    {
        public P_K5_2(long pageNo, long multNo):
            base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(180005799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(180, "2"));

            // The person number is copied from BasInfo each time the page is prepared.
            SetField(180005010, WinSkattMain.Instance.BasInfo.PersonNo);

            SumAll();
            
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        /// <summary>
        /// Runs base processing first; fields not listed get nothing more here; always returns 0.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 180005016:
                case 180005017:
                {
                    CheckDate(controlNo);
                    break;
                }
                // These five fields are the only ones whose change refreshes page 2 from here.
                case 180005020:
                case 180005021:
                case 180005023:
                case 180005035:
                case 180005036:
                {
                    UpdatePage2(false);
                    break;
                }

                case 180005092:
                {
                    CheckCountryCodeEES(controlNo);
                    break;
                }
                case 180005033:
                case 180005034:
                {
                    CheckDate(controlNo);
                    break;
                }
                case 180005060:
                case 180005063:
                {
                    CheckDate(controlNo);
                    break;
                }
                // Each pair passes both boxes along with the clicked one to ToggleCheckBoxStatusX.
                case 180005064:
                case 180005065:
                {
                    ToggleCheckBoxStatusX(controlNo, 180005064, 180005065);
                    break;
                }
                case 180005053:
                case 180005054:
                {
                    ToggleCheckBoxStatusX(controlNo, 180005053, 180005054);
                    break;
                }
            }
            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            
            return 0;
        }
    }
}
