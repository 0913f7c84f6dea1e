/*
 * Page that only runs P_1M's pre-processing and returns 0, whatever the base call returns.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using WinSkattMainClass;

// Tillagd klass
namespace Forms
{
    public class P_1M_1 : P_1M
    {
        public P_1M_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            return 0;

        }
    }
}
