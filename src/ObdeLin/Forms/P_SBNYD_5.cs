/*
 * An empty form type on the shared base form that declares no members of its own beyond an empty
 * constructor.
 */
using CoreConversionManager;
using CoreTableModel;
using ObdeLin.Shared;
using System.Windows;
using System.Windows.Controls;
using WorksheetInit;

namespace ObdeLin.Forms
{
    /// <summary>
    /// Summary description for P_SBNYD_5.
    /// </summary>
    public class P_SBNYD_5 : Shared.BaseForm
    {
        public P_SBNYD_5()
        {
        }
    }
}
