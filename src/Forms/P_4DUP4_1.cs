/*
 * Computes the summary rows of worksheet form 221 from its own 23-row table, from multiples
 * connected through form 217, and from forms 218 and 219 when they exist. PreProcessForm writes
 * the barcode and PersonNo, runs SumAll, and only then writes the RakenAr parts. ProcessControl
 * validates the date field and the 23 person-number cells, and any other control reruns SumAll.
 * SumAll fills its fields in dependency order and ends by asking the warning manager to refresh
 * this form.
 */
namespace Forms
{
    using System;

    public class P_4DUP4_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_4DUP4_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            base.SetField(221000799L, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(221L, "1"), null);
            base.SetField(221000002L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo, null);
            this.SumAll();
            if (WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Length != 0L)
            {
                string[] strArray = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' });
                base.SetField(221000006L, strArray[0L], null);
                base.SetField(221000007L, strArray[1L], null);
            }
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
            // 221000003 is checked with CheckDate, and 221000040 to 221000260 in steps of 10 are
            // checked with CheckPersonNumber. None of these controls triggers SumAll.
            switch (controlNo)
            {
                case 221000003L:
                    base.CheckDate(controlNo, 0L);
                    break;

                case 221000040L:
                case 221000050L:
                case 221000060L:
                case 221000070L:
                case 221000080L:
                case 221000090L:
                case 221000100L:
                case 221000110L:
                case 221000120L:
                case 221000130L:
                case 221000140L:
                case 221000150L:
                case 221000160L:
                case 221000170L:
                case 221000180L:
                case 221000190L:
                case 221000200L:
                case 221000210L:
                case 221000220L:
                case 221000230L:
                case 221000240L:
                case 221000250L:
                case 221000260L:
                    this.CheckPersonNumber(controlNo, 0L);
                    break;

                default:
                    this.SumAll();
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        public override void SumAll()
        {
            double num;
            double num2;
            // 221000021 is 218000060 minus 218000061 of form 218 multiple 1. It is refreshed only
            // when that form exists; otherwise it keeps its last value.
            if (base.FormExist(218L, 1L))
            {
                base.SetField(221000021L, base.GetField(218000060L, 1L, null) - base.GetField(218000061L, 1L, null), null);
            }
            // The first two columns of the 23 rows (fields ending in 1 and 2) are totalled across
            // the multiples connected through SumFieldsOnAllConnectedMultiples(217, 221).
            // 221000031 is their difference.
            num = base.SumFieldsOnAllConnectedMultiples(217L, 221L, new long[] { 
                221000041L, 221000051L, 221000061L, 221000071L, 221000081L, 221000091L, 221000101L, 221000111L, 221000121L, 221000131L, 221000141L, 221000151L, 221000161L, 221000171L, 221000181L, 221000191L, 
                221000201L, 221000211L, 221000221L, 221000231L, 221000241L, 221000251L, 221000261L
             });
            num2 = base.SumFieldsOnAllConnectedMultiples(217L, 221L, new long[] { 
                221000042L, 221000052L, 221000062L, 221000072L, 221000082L, 221000092L, 221000102L, 221000112L, 221000122L, 221000132L, 221000142L, 221000152L, 221000162L, 221000172L, 221000182L, 221000192L, 
                221000202L, 221000212L, 221000222L, 221000232L, 221000242L, 221000252L, 221000262L
             });
            base.SetField(221000031L, num - num2, null);
            // Columns three to five are summed over this form only, into 221000363, 221000364 and
            // 221000365.
            base.SetField(221000363L, base.SumFields(new long[] { 
                221000043L, 221000053L, 221000063L, 221000073L, 221000083L, 221000093L, 221000103L, 221000113L, 221000123L, 221000133L, 221000143L, 221000153L, 221000163L, 221000173L, 221000183L, 221000193L, 
                221000203L, 221000213L, 221000223L, 221000233L, 221000243L, 221000253L, 221000263L
             }), null);
            base.SetField(221000364L, base.SumFields(new long[] { 
                221000044L, 221000054L, 221000064L, 221000074L, 221000084L, 221000094L, 221000104L, 221000114L, 221000124L, 221000134L, 221000144L, 221000154L, 221000164L, 221000174L, 221000184L, 221000194L, 
                221000204L, 221000214L, 221000224L, 221000234L, 221000244L, 221000254L, 221000264L
             }), null);
            base.SetField(221000365L, base.SumFields(new long[] { 
                221000045L, 221000055L, 221000065L, 221000075L, 221000085L, 221000095L, 221000105L, 221000115L, 221000125L, 221000135L, 221000145L, 221000155L, 221000165L, 221000175L, 221000185L, 221000195L, 
                221000205L, 221000215L, 221000225L, 221000235L, 221000245L, 221000255L, 221000265L
             }), null);
            // This line must follow the write to 221000031; for example, 10000 in 021 and 4000 in
            // 031 give 6000.
            base.SetField(221000032L, base.GetField(221000021L, null) - base.GetField(221000031L, null), null);
            // 221000033 is copied from 219000051 of form 219 multiple 1 only when that form
            // exists; otherwise it keeps its last value.
            if (base.FormExist(219L, 1L))
            {
                base.SetField(221000033L, base.GetField(219000051L, 1L, null), null);
            }
            // 034 is 363 minus 364, and 035 is 033 minus 034, so these lines must run after 033
            // and the column sums are set.
            base.SetField(221000034L, base.GetField(221000363L, null) - base.GetField(221000364L, null), null);
            base.SetField(221000035L, base.GetField(221000033L, null) - base.GetField(221000034L, null), null);
            // Warnings for this form, multiple and page are refreshed after every recalculation.
            CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(base.FormNo, base.MultNo, base.PageNo);
        }
    }
}
