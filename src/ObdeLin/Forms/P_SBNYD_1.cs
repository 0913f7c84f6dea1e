using CoreConversionManager;
using CoreTableModel;
using WorksheetInit;
using ObdeLin.Shared;

namespace ObdeLin.Forms
{
    /// <summary>
    /// Summary description for P_SBNYD_1.
    /// </summary>
    public class P_SBNYD_1 :  Shared.BaseForm
    {
        /// <summary>
        /// Takes no arguments; all behaviour comes from BaseForm, and P_SBNYD_1_Init builds the
        /// instance.
        /// </summary>
        public P_SBNYD_1()
        {
        }
    }
}
