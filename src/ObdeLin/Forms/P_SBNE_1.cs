/*
 * A form type on the shared base form that re-exposes the base extra-info table collection through
 * a public hiding method.
 */
using CoreConversionManager;
using CoreTableModel;
using ObdeLin.Shared;

namespace ObdeLin.Forms
{
    public class P_SBNE_1 : Shared.BaseForm
    {

        public P_SBNE_1()
        {
        }

        public new TableCollection GetAllExtraInfoTableCollection()
        {
            return base.GetAllExtraInfoTableCollection();
        }


    }
}
