/*
 * Worksheet form 145 totals a table of 23 rows and derives difference fields from forms 209 and
 * 141. PreProcessForm fills the barcode and person number, recalculates, then splits
 * AppData.RakenAr at '-' into two period fields. ProcessControl checks the date field and each
 * row's first field, and recalculates after any other control change. SumAll ends by refreshing
 * the warnings for this page.
 */
using System;
using CoreCommonTypes;
using CoreFormModel;
using CoreFileSerializer;
using CoreInfo;
using CoreMainForm;
using CoreWarningManager;
using WinSkattMainClass;
using CoreEventManager;
using CommonWinSkattFunctions;



namespace Forms
{
    public class P_4DU_1 : WinSkattFormWorksheet
    {
        public P_4DU_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
            
        }

        #region Base function overrides
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(145000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(145, "1"));
            SetField(145000002, WinSkattMain.Instance.BasInfo.PersonNo);
            
            SumAll();

            // This runs after SumAll: the text before the first '-' goes to 145000006 and the next
            // part to 145000007.
            if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
            {
                string[] year = WinSkattMain.Instance.AppData.RakenAr.Split('-');

                SetField(145000006, year[0]);
                SetField(145000007, year[1]);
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
             
            // Row fields 145000040 through 145000260 step by 10, one per row, and are checked with
            // CheckPersonNumber; any control not listed, including the row amount fields, reruns
            // SumAll.
            switch (controlNo)
            {
                case 145000003:
                    CheckDate(controlNo);
                    break;

                case 145000040:
                case 145000050:
                case 145000060:
                case 145000070:
                case 145000080:
                case 145000090:
                case 145000100:
                case 145000110:
                case 145000120:
				case 145000130:
                case 145000140:
                case 145000150:
                case 145000160:
                case 145000170:
                case 145000180:
                case 145000190:
                case 145000200:
                case 145000210:
				case 145000220:
                case 145000230:
                case 145000240:
                case 145000250:
                case 145000260:
                    CheckPersonNumber(controlNo);
                    break;

                default:
                     SumAll();
                   break;
                   
                   
            }

            return 0;
        }
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }
        
        #endregion

       
        #region Custom functions

        public override void SumAll()
        {
            // Kontroll att värden finns i tabellen
            if (FormExist(209, 1))
            {
                // 145000021 is the difference of two fields from form 209, multiple 1; without
                // that form it keeps its previous value.
                SetField(145000021, GetField(209000060, 1) - GetField(209000061, 1));
            }

            // Summera csv-fälten i tabellen med andra multiforms

            double gav = 0;
            double av = 0;

            // Sums over all connected multiples of forms 140/145 cover the xx1 and xx2 fields of
            // each row, so rows on other multiples count too; the net gav − av lands in 145000031.
            gav = SumFieldsOnAllConnectedMultiples(140, 145, new long[] { 145000041, 145000051, 145000061, 145000071, 145000081, 145000091, 145000101, 145000111, 145000121, 145000131, 145000141, 145000151, 145000161, 145000171, 145000181, 145000191, 145000201, 145000211, 145000221, 145000231, 145000241, 145000251, 145000261 });
            av = SumFieldsOnAllConnectedMultiples(140, 145, new long[] { 145000042, 145000052, 145000062, 145000072, 145000082, 145000092, 145000102, 145000112, 145000122, 145000132, 145000142, 145000152, 145000162, 145000172, 145000182, 145000192, 145000202, 145000212, 145000222, 145000232, 145000242, 145000252, 145000262 });

            SetField(145000031, gav - av);
            // The xx3, xx4 and xx5 columns are summed on this multiple only.
            SetField(145000363, SumFields(new long[] { 145000043, 145000053, 145000063, 145000073, 145000083, 145000093, 145000103, 145000113, 145000123, 145000133, 145000143, 145000153, 145000163, 145000173, 145000183, 145000193, 145000203, 145000213, 145000223, 145000233, 145000243, 145000253, 145000263 }));
            SetField(145000364, SumFields(new long[] { 145000044, 145000054, 145000064, 145000074, 145000084, 145000094, 145000104, 145000114, 145000124, 145000134, 145000144, 145000154, 145000164, 145000174, 145000184, 145000194, 145000204, 145000214, 145000224, 145000234, 145000244, 145000254, 145000264 }));
            SetField(145000365, SumFields(new long[] { 145000045, 145000055, 145000065, 145000075, 145000085, 145000095, 145000105, 145000115, 145000125, 145000135, 145000145, 145000155, 145000165, 145000175, 145000185, 145000195, 145000205, 145000215, 145000225, 145000235, 145000245, 145000255, 145000265 }));
            
            // This must follow 145000031; for example, 145000021 = 5000 and 145000031 = 1200 give
            // 3800.
            SetField(145000032, GetField(145000021) - GetField(145000031));

            // 145000033 is copied from form 141 only when that form exists, and 145000035 uses
            // whatever 145000033 holds at that point.
            if (FormExist(141, 1))
            {
                SetField(145000033, GetField(141000051, 1));
            }

            SetField(145000034, GetField(145000363) - GetField(145000364));
            SetField(145000035, GetField(145000033) - GetField(145000034));
           

            // Warnings are refreshed after every recalculation so that they reflect the new
            // totals.
            WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
 
           
        }


        #endregion

        
    }

}//end of namespace
