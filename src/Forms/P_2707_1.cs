/*
 * First page of a P_2707 worksheet. On load it copies the person number and name from BasInfo,
 * sets the year field unless the user changed it, passes four controls to SetReadOnlyOnControls
 * and calls SumAll. After that, every processed control leads to UpdatePage1.
 */
namespace Forms
{
    public class P_2707_1 : P_2707
    {
        public P_2707_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(383000021L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);
            SetField(383000020L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.Name);

            // Checking IsUserChangedField first keeps a year the user entered from being replaced
            // on each load.
            if (IsUserChangedField(383000010L) == false)
            {
                SetBeskattningsAr(383000010);
            }

            SetReadOnlyOnControls(true, true, new long[] { 383000061L, 383000063L, 383000101L, 383000103L });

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

            // There is no filter on controlNo here, so UpdatePage1 runs after every control,
            // whichever one it was.
            UpdatePage1();

            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
