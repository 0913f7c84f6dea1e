/*
 * An empty form type on the shared base form that declares no members of its own beyond an empty
 * constructor.
 */
using CoreConversionManager;
using CoreTableModel;
using ObdeLin.Shared;
using WorksheetInit;
using System.Windows;
using Neodynamic.WPF;
using System.Windows.Controls;

namespace ObdeLin.Forms
{
    /// <summary>
    /// Summary description for P_SBNYD_2.
    /// </summary>
    public class P_SBNYD_2 : Shared.BaseForm
    {
        public P_SBNYD_2()
        {
        }
    }
}
