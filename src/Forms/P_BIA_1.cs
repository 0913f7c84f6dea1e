/*
 * A worksheet page with no page-specific logic. Each hook only delegates to WinSkattFormWorksheet
 * and returns 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Forms
{
    using System.Xml.Serialization;
    using CoreConversionManager;
    using CoreCommonTypes;
    using CoreFormModel;
    using WinSkattMainClass;
    using CommonWinSkattFunctions;

    /// <summary>
    /// The constructor forwards the page and instance numbers unchanged. There is no state of its
    /// own.
    /// </summary>
    public class P_BIA_1 : WinSkattFormWorksheet
    {
        public P_BIA_1(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            return 0;
        }

        
        public override int PostProcessForm() {
            base.PostProcessForm();
            return 0;
        }

        public override int ProcessControl(Int64 controlNo) {
            base.ProcessControl(controlNo);
            
            return 0;
        }
    }
}
