using CoreConversionManager;
using CoreTableModel;
using ObdeLin.Shared;
using WorksheetInit;

namespace ObdeLin.Forms
{
    /// <summary>
    /// Summary description for P_SBNYD_6.
    /// </summary>
    public class P_SBNYD_6 : Shared.BaseForm
    {
        /// <summary>
        /// Takes no arguments; all behaviour comes from BaseForm, and P_SBNYD_6_Init builds the
        /// instance.
        /// </summary>
        public P_SBNYD_6()
        {
        }

       
    }
}
