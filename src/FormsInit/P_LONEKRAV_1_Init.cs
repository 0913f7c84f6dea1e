namespace FormsInit
{
    #region Usings

    using System.Windows;
    using System.Windows.Controls;
    using CoreFormModel;
    using CoreEventManager;
    using EventManager = CoreEventManager.EventManager;
    using WinSkattMainClass;
    using CoreInfo;
    using WorksheetInit;

    using WinSkatt.Guides.VerktygInstallningar;
    using System.Web.Script.Serialization;
    #endregion

    public partial class P_LONEKRAV_1_Init : ResourceDictionary
    {
        #region Fields

        // Model of the worksheet
        private static FormModel model;

        // Form containing all the logic and visuals of the worksheet
        private static Forms.P_LONEKRAV_1 form;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Constructor
        /// </summary>
        public P_LONEKRAV_1_Init()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Called when worksheet has loaded
        /// Function will create a new form instance if one is not already available and do all necessary calls to Core.
        /// </summary>
        /// <param name="sender">The loaded worksheet page.</param>
        /// <param name="e">Event arguments.</param>
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem rootTabItem = WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMain.Instance.GetSubTabItem();

            // Only the sub tab tagged 770000 attaches this form, so the shared loaded event does
            // not build it for other pages. The tag's text must parse as a whole number.
            if (rootTabItem != null && long.Parse(subTabItem.Tag.ToString()) == 770000)
            {
                long worksheetId = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                // The namespace is the worksheet number times 1000, so worksheet number 12 gives
                // 12000. The same value is used for the focus lookup and both core calls.
                long namespaceId = worksheetId * 1000;
                // A root tab without a tag is treated as table page 0.
                long tablePageId = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
                // The last focus is read before the form is created or restored, so OnLoaded can
                // return focus to that element.
                long lastFocusedElementId = EventManager.Instance.GetLastFocusedElement(worksheetId, tablePageId, namespaceId);

                // The form field is static, so every instance of this class shares one form. The
                // existing form is passed in so the core can reuse it.
                form = GeneralFunctions.OnLoadedCreateInstance(namespaceId, tablePageId, form, sender) as Forms.P_LONEKRAV_1;

                // OnLoaded runs only when a form came back from the core or the cast to this form
                // type succeeded.
                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(namespaceId, tablePageId,  lastFocusedElementId, form, sender, e) as Forms.P_LONEKRAV_1;
                }
            }
        }

        /// <summary>
        /// Called when worksheet has unloaded
        /// Function will remove all form references and do all necessary calls to Core.
        /// </summary>
        /// <param name="sender">The unloaded worksheet page.</param>
        /// <param name="e">Event arguments.</param>
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While the settings dialog is open, the form is kept, so it is still there when the
            // page loads again.
            if(GuideInstallningar.isDialogOpen == true)
            {
                return;
            }
            // Whatever OnUnloaded returns, possibly null, replaces the shared form reference.
            form = GeneralFunctions.OnUnloaded(form) as Forms.P_LONEKRAV_1;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets reference to the active form.
        /// </summary>
        public Forms.P_LONEKRAV_1 ActiveForm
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

        /// <summary>
        /// Gets or sets model.
        /// </summary>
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
