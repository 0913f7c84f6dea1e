/*
 * Each time the page is prepared, copies the user's name, the active FAAB company's name and that
 * company's values of form 786 into form 788. The copy goes field by field with the same field
 * number, so 786000012 lands in 788000012. Every read uses the active company's MultNo, so the
 * page shows whichever company is active at preparation time. The other overrides only hand on to
 * the base class.
 */
using CommonWinSkattFunctions;
using WinSkattMainClass;

namespace Forms
{
    /// <summary>
    /// Page of form 788, printed in place of form 786; it copies the active company's
    /// capital-gain fields from form 786, as P_UTSKRKAPVINSTFAABNY_1 does from form 787.
    /// </summary>
    public class P_UTSKRKAPVINSTFAAB_1 : WinSkattFormWorksheet
    {
        public P_UTSKRKAPVINSTFAAB_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            // The base preparation runs first and Sum after it; the method then returns 0.
            base.PreProcessForm();
            Sum();
            return 0;
        }

        private void Sum()
        {
            // Field 030 takes the name from BasInfo and 031 takes the company's name, so the two
            // come from different sources.
            SetField(788000030, WinSkattMain.Instance.BasInfo.Name);
            SetField(788000031, WinSkattMain.Instance.ActiveForetagFAAB.Namn);
            // Fields 001 and 011 are read with GetXField, all other fields with GetField.
            SetField(788000001, GetXField(786000001, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000002, GetField(786000002, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000003, GetField(786000003, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000004, GetField(786000004, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000005, GetField(786000005, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000006, GetField(786000006, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000007, GetField(786000007, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000008, GetField(786000008, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000009, GetField(786000009, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000010, GetField(786000010, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000011, GetXField(786000011, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000012, GetField(786000012, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000013, GetField(786000013, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000014, GetField(786000014, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000015, GetField(786000015, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000016, GetField(786000016, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000020, GetField(786000020, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000021, GetField(786000021, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000022, GetField(786000022, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            // 026 and 027 are written before 023 to 025, and fields 017 to 019 are not copied at
            // all.
            SetField(788000026, GetField(786000026, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000027, GetField(786000027, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000023, GetField(786000023, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000024, GetField(786000024, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000025, GetField(786000025, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(788000028, GetField(786000028, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // The right-click goes to the base button-click handler with its control number;
            // choice is not used.
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
