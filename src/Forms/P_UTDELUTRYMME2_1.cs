/*
 * Supplies a one-way binding converter that turns a year into 1 or 0, and a form page that
 * recalculates through the shared SumAll. The page runs SumAll when it is prepared and after each
 * listed input changes. It warns when the total share count is below the user's own count, and it
 * marks two fields as user-entered once they are edited, so later sums stop overwriting them.
 */
using System;
using System.Windows.Data;

// Koden bakom blankett Löneutrymme2

namespace Forms
{
    public class IsValidForSchablonRegelnConverter2 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int temp = 0;
            // The value is turned into a string and parsed. For example, "2013" gives 1, "2011"
            // gives 0, and text that is not a number gives 0.
            if (Int32.TryParse((string)System.Convert.ChangeType(value, typeof(System.String)), out temp) && temp >= 2012)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }


        //Visability index
        // 0 = Hidden
        // 1 = Visible

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// ;Blankett Luatryl (1/2);                                                Löneutrymme för 2013" "5170"  "2013" "4" "00000" "00000" "00000" "00000" "00000" "00000" "00000" "000000" "000000" "000000" "000000" "000000" "000000" "000000" "000000" "000000" "52170003 Luatryl (1/2)" "1-ITU" "UTG "S""
    /// </summary>
    public class P_UTDELUTRYMME2_1 : Forms.P_UTDELUTRYMME2
    {
        public P_UTDELUTRYMME2_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {

        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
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

            switch (controlNo)
            {
                case 784000020:
                case 784000021:
                case 784000023:
                case 784000024:  // Skall endast vara X : 0 - indirekt beskrivitet.
                case 784000034:
                case 784000050:
                case 784000051:
                case 784000070:
                case 784000071:
                case 784000081:
                case 784000082:
                case 784000084: // Kan var 0 eller X
                case 784000085: // Kan var 0 - 2
                case 784000096:
                case 784000097:
                    // Each of these inputs feeds SumAll, so the whole page is recalculated after
                    // any of them changes.
                    SumAll();
                    break;
                case 784000022:
                    // The message is only a warning. The smaller total is kept and SumAll still
                    // uses it.
                    if (GetField(784000022) < GetField(784000021))
                    {
                        CoreSharedResources.Dialogs.QuickMessage.Show("Totala antalet andelar kan inte vara mindre än dina andelar.", "Fel",
                        CoreSharedResources.Dialogs.QuickMessage.Type.OK,
                        CoreSharedResources.Dialogs.QuickMessage.Image.Warning, false);
                    }
                    SumAll();
                    break;
                case 784000061:
                case 784000062:
                    // Marking the field stops SumAll from copying 784000021 or 784000022 into it,
                    // so a typed value survives later recalculations.
                    SetUserChangedField(controlNo, true);
                    SumAll();
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
