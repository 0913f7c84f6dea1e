using CommonWinSkattFunctions;
using CoreInfo;
using WinSkattMainClass;

namespace Forms
{
    /// <summary>
    /// First page of form 182; it fills the header fields as P_2_1 does for form 135 and takes
    /// the totals of the linked BUF forms.
    /// </summary>
    public class P_2P4_1 : WinSkattFormWorksheet
    {
        public P_2P4_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(182000799L, ApplicationInfo.FormInfo.GetWorkSheetBarCode(182L, "1"));

            if (!IsUserChangedField(182000106L))
                SetField(182000106L, WinSkattMain.Instance.BasInfo.TelephoneNo);

            if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
            {
                string[] year = WinSkattMain.Instance.AppData.RakenAr.Split('-');
                SetField(182000007L, year[0]);
                SetField(182000008L, year[1]);
            }

            SetValuesFromBUF_Forms(182);
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
