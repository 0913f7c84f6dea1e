/*
 * Rejects a percentage only when it exceeds 100.
 */
using System;

using System.Data.Common;
using System.Windows;
using System.Windows.Controls;




namespace CoreMainForm
{
    public class FormBasic
    {       
        public static Boolean ValidatePercent(double percent)
        {
            // Negatives, exactly 100 and NaN all pass, since any comparison with NaN is false.
            if (percent > 100.0)
            {
                return false;
            }
            return true;
        }               
    }
}
