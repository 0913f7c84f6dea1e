namespace Forms
{
    using System.Windows.Controls;
    using WinSkattMainClass;
    using CommonWinSkattFunctions;
    using CoreMainForm;
    using CoreFormModel;
    using CoreInfo;
    using CoreEventManager;
    using CoreSharedResources.Dialogs;
    using CoreUtilities;
    using CoreCommonTypes;
    using CoreTableModel;
    using CoreHelpManager;
    using System.Runtime.CompilerServices;
    
    public partial class P_BUFI_1 : WinSkattFormWorksheet
    {
        #region Constructors
        
        public P_BUFI_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }
        
        #endregion
    }
}
