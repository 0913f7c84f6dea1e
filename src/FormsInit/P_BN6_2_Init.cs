/*
 * Handles the load and unload events of one worksheet page's canvas, and keeps the page's form in
 * a static field between those events. Load checks the current root and sub tabs and builds the
 * page and worksheet keys. It then has the shared helpers create or reuse the form and load it
 * with the last focused element. Unload hands the form back to the helpers unless a guide dialog
 * is open.
 */
#pragma warning disable 1591

namespace FormsInit
{
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    

    /// <summary>
    /// Interaction logic for P_BN6_2
    /// </summary>
    public partial class P_BN6_2_Init : ResourceDictionary
    {
        /// <summary>
        /// Both fields are static, so every instance of this dictionary and both properties below
        /// share one form and one model.
        /// </summary>
        private static CoreFormModel.FormModel model;
        private static Forms.P_BN6_2 form;
        public P_BN6_2_Init()
        {
        }
        #region Events

        ///Sker på siden sker när den laddas.
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem rootTabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            if (rootTabItem != null)
            {
                // Only a sub tab whose Tag parses to this value loads the form; any other value
                // leaves the form untouched, and a non-numeric Tag makes long.Parse throw.
                if (long.Parse(subTabItem.Tag.ToString()) == 585005)
                {
                    long formID = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                    // The page key is the worksheet number times 1000 plus 5, so worksheet number
                    // 12 gives 12005.
                    long formPageKey = ((formID * 1000) + 5);
                    long worksheetKey = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
                    long lastFocusedKey = CoreEventManager.EventManager.Instance.GetLastFocusedElement(formID, worksheetKey, formPageKey);

                    // The `as` cast stores null when the helper returns some other type, and the
                    // null check below then skips OnLoaded.
                    form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(formPageKey, worksheetKey, form, sender) as Forms.P_BN6_2;

                    if (form != null)
                    {
                        form = WorksheetInit.GeneralFunctions.OnLoaded(formPageKey, worksheetKey, lastFocusedKey, form, sender, e) as Forms.P_BN6_2;
                    }
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While this flag is set, unload returns early and the stored form stays as it was.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }

            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BN6_2;
        }
        #endregion

        public Forms.P_BN6_2 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }
        public CoreFormModel.FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

    }    
}

#pragma warning restore 1591
