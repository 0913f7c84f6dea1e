/*
 * Creates, loads and unloads one Forms.P_4809_1 view when its canvas is loaded or unloaded,
 * passing each step to GeneralFunctions. Both fields are static, so every instance of
 * P_4809_1_Init shares a single form and model.
 */
namespace FormsInit
{
    #region References

    using System.Windows;
    using System.Windows.Controls;
    using WinSkatt.Guides.VerktygInstallningar;

    using CoreCommonTypes;
    using CoreFormModel;
    using CoreInfo;
    using CoreMain;
    using WinSkattMainClass;
    using CoreEventManager;
    using WorksheetInit;

    #endregion


    public partial class P_4809_1_Init : ResourceDictionary
    {
        #region Allmänna variabler

        private static FormModel model;
        private static Forms.P_4809_1 form;


        #endregion

        #region Meta

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem RootTabItem = WinSkattMain.Instance.GetRootTabItem();
            TabItem SubTabItem = WinSkattMain.Instance.GetSubTabItem();

            // Acts only when the sub tab tag parses to 450000; for any other sub tab, form is left
            // unchanged.
            if (RootTabItem != null && long.Parse(SubTabItem.Tag.ToString()) == 450000)
            {
                long worksheetNumber = ApplicationInfo.FormInfo.GetWorksheetNo(RootTabItem.Name);
                // Worksheet number times 1000; for example, worksheet 4 gives form number 4000.
                long formNumber = worksheetNumber * 1000;
                // A null Tag gives 0; otherwise the unboxing cast needs Tag to hold a boxed long.
                long rootTabId = RootTabItem.Tag != null ? (long)RootTabItem.Tag : 0;
                long activeControl = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNumber, rootTabId, formNumber);

                form = GeneralFunctions.OnLoadedCreateInstance(formNumber, rootTabId, form, sender) as Forms.P_4809_1;

                // A result that is not a P_4809_1 becomes null through the as cast, and then
                // OnLoaded is skipped.
                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(formNumber, rootTabId, activeControl, form, sender, e) as Forms.P_4809_1;
                }
            }
        }
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While a guide dialog is open, the unload step is skipped and form keeps its current
            // value.
            if (GuideInstallningar.isDialogOpen) 
                return;
            
            form = GeneralFunctions.OnUnloaded(form) as Forms.P_4809_1;
        }
        /// <summary>
        /// Reads and writes the static field, so a set through any instance changes the form for
        /// all of them.
        /// </summary>
        public Forms.P_4809_1 ActiveForm
        {
            get
            {
                return form;
            }
            set
            {
                form = value;
            }
        }
        public FormModel Model
        {
            get
            {
                return model;
            }
            set
            {
                model = value;
            }
        }
        #endregion
    }
}
