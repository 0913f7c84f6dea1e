/*
 * Fills a worksheet page by copying field values that belong to ActiveForetagFAAB into this page's
 * own fields each time PreProcessForm runs. The copy happens in Sum, after the base preprocessing,
 * so the page shows the source values as they stand at that moment. Source fields are read with
 * the MultNo of ActiveForetagFAAB, while target fields are written on this page. The name from
 * BasInfo and the company name are written alongside them. PostProcessForm only defers to the base
 * class.
 */
using System.Windows;
using System.Windows.Controls;
using WinSkattMainClass;
using CommonWinSkattFunctions;

namespace Forms
{
    public class P_UTSKRKAPVINSTFAABNY_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_UTSKRKAPVINSTFAABNY_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {

            base.PreProcessForm();
            Sum();
            return 0;

        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;

        }

        /// <summary>
        /// Each target 789000NNN takes the value of source 787000NNN with the same last digits.
        /// Most are read with GetField, but 787000001 and 787000011 are read with GetXField.
        /// Numbers 17 to 19 and 29 are not copied.
        /// </summary>
        private void Sum()
        {
            // These two name fields come directly from BasInfo and ActiveForetagFAAB rather than
            // from a source page field.
            SetField(789000030, WinSkattMain.Instance.BasInfo.Name);
            SetField(789000031, WinSkattMain.Instance.ActiveForetagFAAB.Namn);
            SetField(789000001, GetXField(787000001, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000002, GetField(787000002, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000003, GetField(787000003, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000004, GetField(787000004, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000005, GetField(787000005, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000006, GetField(787000006, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000007, GetField(787000007, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000008, GetField(787000008, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000009, GetField(787000009, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000010, GetField(787000010, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000011, GetXField(787000011, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000012, GetField(787000012, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000013, GetField(787000013, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000014, GetField(787000014, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000015, GetField(787000015, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000016, GetField(787000016, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000020, GetField(787000020, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000021, GetField(787000021, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000022, GetField(787000022, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000026, GetField(787000026, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000027, GetField(787000027, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000023, GetField(787000023, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000024, GetField(787000024, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000025, GetField(787000025, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));
            SetField(789000028, GetField(787000028, WinSkattMain.Instance.ActiveForetagFAAB.MultNo));

        }
    }
}
