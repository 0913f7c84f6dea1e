/*
 * Form worksheet whose recalculation fills 411000024 as the sum of three other fields and copies
 * the person and telephone numbers from the shared WinSkattMain instance.
 */
using System.Diagnostics;
using System.Windows;
using System.Data.SqlClient;
using WinSkattMainClass;
using CoreFormModel;
using CoreConversionManager;
using CoreWarningManager;
using CommonWinSkattFunctions;

namespace ObdeLin
{
    public class P_4302 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_4302(long pageNo,
             long multNo)
            :base(pageNo, multNo)
        {
            // For debugging
            Debug.WriteLine("Base P_4302 initialized:" + pageNo.ToString() + " , " + multNo.ToString());

        }


        public override int PreProcessForm()
        {
            // Runs the base handling but returns 0 whatever the base returns; PostProcessForm does
            // the same.
            base.PreProcessForm();
            return 0; 
        }



        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override void SumAll()
        {
            // Update Fält 024
            SetField(411000024, GetField(411000022)
                        + GetField(411000023)
                        + GetField(411000029)
                        );

            // Both values are rewritten from the shared instance on every SumAll.
            SetField(411005001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);
            SetField(411005076, WinSkattMainClass.WinSkattMain.Instance.BasInfo.TelephoneNo);
        }


    }
}
