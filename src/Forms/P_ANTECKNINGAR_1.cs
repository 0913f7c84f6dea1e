/*
 * Worksheet form that copies the taxpayer's name and personal number from the shared main
 * instance's basic info into two of its fields during pre-processing. Post-processing and
 * per-control processing add nothing beyond the base worksheet.
 */
using CoreFormModel;
using CoreFormMode;
using CoreHelpManager;
using CoreImportExport;
using CoreInfo;
using CoreTableModel;
using CoreWarningManager;
using System.Data.OleDb;
using System.Printing;
using CoreCommonTypes;
using CoreEventManager;
using WinSkattMainClass;
using System.Windows.Forms;
using System.Windows;
using CommonWinSkattFunctions;

namespace Forms
{
    public class P_ANTECKNINGAR_1 : WinSkattGeneralFormWorksheet
    {
        public P_ANTECKNINGAR_1(long pageNo, long multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            // Base preparation runs first, so the two field writes below come after it.
            base.PreProcessForm();

            // The values are read again on every pre-processing pass, so these fields follow any
            // change to the basic info.
            SetField(801000002, WinSkattMainClass.WinSkattMain.Instance.BasInfo.Name);
            SetField(801000003, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);

            // Reports 0 whatever the base call returned.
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
            return 0;
        }
    }
}
