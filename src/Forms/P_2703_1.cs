/*
 * First page of the P_2703 worksheet. On load it copies the person number and name from BasInfo,
 * sets the year field unless the user has edited it, and then recomputes the totals of every page.
 */
namespace Forms
{
    public class P_2703_1 : P_2703
    {
        public P_2703_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetField(382000021L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);
            SetField(382000020L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.Name);

            // Checking IsUserChangedField first keeps a year the user typed from being overwritten
            // each time the page loads.
            if (IsUserChangedField(382000010L) == false)
            {
                SetBeskattningsAr(382000010);
            }
            // This calls SumAll rather than a single page update, so the totals on pages two to
            // six are refreshed from here as well.
            SumAll();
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
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
