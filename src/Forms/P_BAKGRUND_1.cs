/*
 * Worksheet form with no behaviour of its own. Each of its three overrides calls the base
 * implementation and returns 0, so the base result is discarded.
 */
using System.Printing;
using System.Data.OleDb;
using System.Windows.Interop;
using System.Windows.Controls;
using CoreFormMode;
using CoreHelpManager;
using CoreFormModel;
using CoreTableModel;
using CoreMain;
using CorePrintEngine;
using CoreEventManager;
using WinSkattMainClass;
using System.Windows.Forms;
using CommonWinSkattFunctions;

namespace Forms
{
    public class P_BAKGRUND_1 : WinSkattGeneralFormWorksheet
    {
        public P_BAKGRUND_1(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        public override int ProcessControl(long controlNo)
        {

            // The control number goes to the base unchanged; this form adds no per-control
            // handling.
            base.ProcessControl(controlNo);

            return 0;
        }
    }
}
