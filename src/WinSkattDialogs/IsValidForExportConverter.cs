/*
 * Returns 1 when the bound value's string form is exactly P1, P2, P3 or P4, and 0 otherwise;
 * converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WinSkattDialogs
{
    public class IsValidForExportConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value becomes a null string here and falls through to 0.
            string val = (string)System.Convert.ChangeType(value, typeof(string));
            if (val == "P1" || val == "P2" || val == "P3" || val == "P4")
                return 1;
            else
                return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
