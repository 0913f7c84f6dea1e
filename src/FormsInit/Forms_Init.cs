/*
 * Handles the Loaded and Unloaded events of nine form canvases, with one ResourceDictionary class
 * per form and each class following the same pattern. On load, a handler reads the application's
 * root and sub tab items and acts only when the sub tab's Tag matches the class's own code. It
 * then derives a form id, a forms number and the last focused element, and hands them to
 * GeneralFunctions to create or reuse the form instance and finish loading it. On unload, the
 * instance goes to GeneralFunctions.OnUnloaded unless the guide settings dialog is open. Each
 * class keeps its form and model in static fields, so every instance of that class shares them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Forms;

using CoreFormModel;
using WorksheetInit;
using static CoreInfo.ApplicationInfo;
using CoreConversionManager;
using CoreTableModel;
using CoreCommonTypes;
using CoreEventManager;
using CoreMain;
using WinSkatt.Guides.VerktygInstallningar;

namespace FormsInit
{
    /// <summary>
    /// Load and unload handling for form P_SB2_1
    /// </summary>
    public partial class P_SB2_1_Init : ResourceDictionary
	{
        #region Static fields
        /// <summary>
        /// Static, so every instance of this dictionary reads and writes the same model; within
        /// this class only the Model setter assigns it.
        /// </summary>
        private static FormModel model = null;
        /// <summary>
        /// Carries the form from one event to the next: CanvasLoaded passes it to
        /// OnLoadedCreateInstance and stores the result, and CanvasUnloaded replaces it with what
        /// OnUnloaded returns.
        /// </summary>
        private static P_SB2_1 form = null;

        /// <summary>
        /// An instance property over a static field, so assigning it through one instance changes
        /// the form seen by all of them.
        /// </summary>
        public P_SB2_1 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        /// <summary>
        /// Like ActiveForm, this wraps the shared static model rather than per-instance state.
        /// </summary>
        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

        #endregion

        #region Event handling
        /// <summary>
        /// Loaded handler that does its work only when a root tab exists and the selected sub tab
        /// belongs to this form.
        /// </summary>
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem mainTab = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem sTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // The sub tab's Tag is turned into text and parsed, so it must be an integer;
            // long.Parse throws if the text is not one. The comparison value 542000 identifies
            // this form's sub tab.
            if (mainTab != null && long.Parse(sTab.Tag.ToString()) == 542000)
            {
                {
                    // The worksheet number comes from the root tab's name and is scaled by 1000 to
                    // give the form id. With worksheet number 542 the form id is 542 * 1000 =
                    // 542000, the same value the sub tab check requires.
                    long blankettnummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(mainTab.Name);
                    long formId = blankettnummer * 1000;
                    // The root tab's Tag must hold a boxed long, because the cast unboxes it and
                    // throws for any other boxed type. A null Tag gives forms number 0.
                    long formsNumber = mainTab.Tag != null ? (long)mainTab.Tag : 0;
                    // The last focused element is looked up by worksheet number, forms number and
                    // form id, and is only passed on to OnLoaded.
                    long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(blankettnummer, formsNumber, formId);
                    
                    // The stored form, null on the first load, is passed in so an existing
                    // instance can be reused. The result is cast with as, so a return value of
                    // another type leaves form null and the next step is skipped.
                    form = GeneralFunctions.OnLoadedCreateInstance(formId, formsNumber, form, sender) as Forms.P_SB2_1;
                    // OnLoaded runs only on an instance, and its result replaces the stored form.
                    // It again becomes null if that result is not a P_SB2_1.
                    if (form != null)
                        form = GeneralFunctions.OnLoaded(formId, formsNumber, lastFocusedElement, form, sender, e) as Forms.P_SB2_1;
                }
            }
        }

        /// <summary>
        /// Unloaded handler; the early return below leaves the stored form untouched while the
        /// guide dialog is open.
        /// </summary>
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // avbryt om dialogfönstret för guiden är öppen
            if (GuideInstallningar.isDialogOpen)
                return;
            // Whatever OnUnloaded returns, cast with as, becomes the stored form that the next
            // CanvasLoaded passes back in.
            form = GeneralFunctions.OnUnloaded(form) as P_SB2_1;
        }
        #endregion
    }

    /// <summary>
    /// Load and unload handling for form P_FR_1
    /// </summary>
    public partial class P_FR_1_Init : ResourceDictionary
	{
        #region Static fields
        private static FormModel model = null;
        /// <summary>
        /// Shared by all P_FR_1_Init instances and handed back and forth between the load and
        /// unload helpers.
        /// </summary>
        private static P_FR_1 form = null;

        public P_FR_1 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

        #endregion

        #region Event handling
        /// <summary>
        /// Acts only for sub tab code 265000; P_FR_2 to P_FR_4 use 265005, 265010 and 265015 on the
        /// same worksheet.
        /// </summary>
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem mainTab = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem sTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            if (mainTab != null && long.Parse(sTab.Tag.ToString()) == 265000)
            {
                {
                    long blankettnummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(mainTab.Name);
                    // No offset is added here. With worksheet number 265 the form id is 265000,
                    // matching the sub tab code above.
                    long formId = blankettnummer * 1000;
                    // A null root tab Tag yields 0; a non-null Tag that is not a boxed long makes
                    // the cast throw.
                    long formsNumber = mainTab.Tag != null ? (long)mainTab.Tag : 0;
                    long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(blankettnummer, formsNumber, formId);
                    
                    // A result that is not a P_FR_1 leaves form null, and OnLoaded is then
                    // skipped.
                    form = GeneralFunctions.OnLoadedCreateInstance(formId, formsNumber, form, sender) as Forms.P_FR_1;
                    if (form != null)
                        form = GeneralFunctions.OnLoaded(formId, formsNumber, lastFocusedElement, form, sender, e) as Forms.P_FR_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // avbryt om dialogfönstret för guiden är öppen
            if (GuideInstallningar.isDialogOpen)
                return;
            // Reached only when the guide dialog is closed; the returned object replaces the
            // shared form.
            form = GeneralFunctions.OnUnloaded(form) as P_FR_1;
        }
        #endregion
    }

    /// <summary>
    /// Load and unload handling for form P_FR_2
    /// </summary>
    public partial class P_FR_2_Init : ResourceDictionary
	{
        #region Static fields
        private static FormModel model = null;
        private static P_FR_2 form = null;

        public P_FR_2 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

        #endregion

        #region Event handling
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem mainTab = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem sTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // Sub tab code 265005 selects this form, the second one on worksheet 265.
            if (mainTab != null && long.Parse(sTab.Tag.ToString()) == 265005)
            {
                {
                    long blankettnummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(mainTab.Name);
                    // The + 5 offset separates this form from P_FR_1 on the same worksheet. With
                    // worksheet number 265 the form id is 265 * 1000 + 5 = 265005, equal to the
                    // sub tab code.
                    long formId = blankettnummer * 1000 + 5;
                    long formsNumber = mainTab.Tag != null ? (long)mainTab.Tag : 0;
                    long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(blankettnummer, formsNumber, formId);
                    
                    // Passes the shared form so an existing instance can be reused; the as cast
                    // nulls it on a type mismatch.
                    form = GeneralFunctions.OnLoadedCreateInstance(formId, formsNumber, form, sender) as Forms.P_FR_2;
                    if (form != null)
                        form = GeneralFunctions.OnLoaded(formId, formsNumber, lastFocusedElement, form, sender, e) as Forms.P_FR_2;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // avbryt om dialogfönstret för guiden är öppen
            if (GuideInstallningar.isDialogOpen)
                return;
            // The shared form becomes the result of OnUnloaded, or null if that result is not a
            // P_FR_2.
            form = GeneralFunctions.OnUnloaded(form) as P_FR_2;
        }
        #endregion
    }

    /// <summary>
    /// Load and unload handling for form P_FR_3
    /// </summary>
    public partial class P_FR_3_Init : ResourceDictionary
	{
        #region Static fields
        private static FormModel model = null;
        private static P_FR_3 form = null;

        public P_FR_3 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

        #endregion

        #region Event handling
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem mainTab = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem sTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // Sub tab code 265010 selects this form.
            if (mainTab != null && long.Parse(sTab.Tag.ToString()) == 265010)
            {
                {
                    long blankettnummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(mainTab.Name);
                    // The offset here is 10. With worksheet number 265 the form id is 265 * 1000 +
                    // 10 = 265010, so the form id and the sub tab code agree.
                    long formId = blankettnummer * 1000 + 10;
                    long formsNumber = mainTab.Tag != null ? (long)mainTab.Tag : 0;
                    long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(blankettnummer, formsNumber, formId);
                    
                    // Creation and loading run in that order, and loading is skipped when no
                    // P_FR_3 comes back.
                    form = GeneralFunctions.OnLoadedCreateInstance(formId, formsNumber, form, sender) as Forms.P_FR_3;
                    if (form != null)
                        form = GeneralFunctions.OnLoaded(formId, formsNumber, lastFocusedElement, form, sender, e) as Forms.P_FR_3;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // avbryt om dialogfönstret för guiden är öppen
            if (GuideInstallningar.isDialogOpen)
                return;
            // Skipped while the guide dialog is open; otherwise the shared form takes the
            // OnUnloaded result.
            form = GeneralFunctions.OnUnloaded(form) as P_FR_3;
        }
        #endregion
    }

    /// <summary>
    /// Load and unload handling for form P_FR_4
    /// </summary>
    public partial class P_FR_4_Init : ResourceDictionary
	{
        #region Static fields
        private static FormModel model = null;
        private static P_FR_4 form = null;

        public P_FR_4 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

        #endregion

        #region Event handling
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem mainTab = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem sTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // Sub tab code 265015 selects this form, the fourth on worksheet 265.
            if (mainTab != null && long.Parse(sTab.Tag.ToString()) == 265015)
            {
                {
                    long blankettnummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(mainTab.Name);
                    // The offset here is 15. With worksheet number 265 the form id is 265 * 1000 +
                    // 15 = 265015.
                    long formId = blankettnummer * 1000 + 15;
                    long formsNumber = mainTab.Tag != null ? (long)mainTab.Tag : 0;
                    long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(blankettnummer, formsNumber, formId);
                    
                    // The previous shared instance goes in, and the as cast to P_FR_4 decides
                    // whether OnLoaded runs.
                    form = GeneralFunctions.OnLoadedCreateInstance(formId, formsNumber, form, sender) as Forms.P_FR_4;
                    if (form != null)
                        form = GeneralFunctions.OnLoaded(formId, formsNumber, lastFocusedElement, form, sender, e) as Forms.P_FR_4;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // avbryt om dialogfönstret för guiden är öppen
            if (GuideInstallningar.isDialogOpen)
                return;
            // The OnUnloaded result replaces the shared form, so the next load starts from it.
            form = GeneralFunctions.OnUnloaded(form) as P_FR_4;
        }
        #endregion
    }

    /// <summary>
    /// Load and unload handling for form P_KL_1
    /// </summary>
    public partial class P_KL_1_Init : ResourceDictionary
	{
        #region Static fields
        private static FormModel model = null;
        private static P_KL_1 form = null;

        public P_KL_1 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

        #endregion

        #region Event handling
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem mainTab = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem sTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // Acts only for sub tab code 535000.
            if (mainTab != null && long.Parse(sTab.Tag.ToString()) == 535000)
            {
                {
                    long blankettnummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(mainTab.Name);
                    // With worksheet number 535 the form id is 535 * 1000 = 535000, the value
                    // checked above.
                    long formId = blankettnummer * 1000;
                    long formsNumber = mainTab.Tag != null ? (long)mainTab.Tag : 0;
                    long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(blankettnummer, formsNumber, formId);
                    
                    // A null result, or one of another type, leaves the shared form null and skips
                    // OnLoaded.
                    form = GeneralFunctions.OnLoadedCreateInstance(formId, formsNumber, form, sender) as Forms.P_KL_1;
                    if (form != null)
                        form = GeneralFunctions.OnLoaded(formId, formsNumber, lastFocusedElement, form, sender, e) as Forms.P_KL_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // avbryt om dialogfönstret för guiden är öppen
            if (GuideInstallningar.isDialogOpen)
                return;
            // The result of OnUnloaded, cast to P_KL_1, becomes the shared form.
            form = GeneralFunctions.OnUnloaded(form) as P_KL_1;
        }
        #endregion
    }

    /// <summary>
    /// Load and unload handling for form P_RU_1
    /// </summary>
    public partial class P_RU_1_Init : ResourceDictionary
	{
        #region Static fields
        private static FormModel model = null;
        private static P_RU_1 form = null;

        public P_RU_1 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

        #endregion

        #region Event handling
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem mainTab = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem sTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // Sub tab code 266000 selects this form, the first on worksheet 266.
            if (mainTab != null && long.Parse(sTab.Tag.ToString()) == 266000)
            {
                {
                    long blankettnummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(mainTab.Name);
                    // With worksheet number 266 the form id is 266000; P_RU_2 adds 5 to the same
                    // base.
                    long formId = blankettnummer * 1000;
                    long formsNumber = mainTab.Tag != null ? (long)mainTab.Tag : 0;
                    long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(blankettnummer, formsNumber, formId);
                    
                    // The shared form is reused or replaced here, and stays null if the result is
                    // not a P_RU_1.
                    form = GeneralFunctions.OnLoadedCreateInstance(formId, formsNumber, form, sender) as Forms.P_RU_1;
                    if (form != null)
                        form = GeneralFunctions.OnLoaded(formId, formsNumber, lastFocusedElement, form, sender, e) as Forms.P_RU_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // avbryt om dialogfönstret för guiden är öppen
            if (GuideInstallningar.isDialogOpen)
                return;
            // Unload is deferred while the guide dialog is open, keeping the shared form for when
            // the canvas loads again.
            form = GeneralFunctions.OnUnloaded(form) as P_RU_1;
        }
        #endregion
    }

    /// <summary>
    /// Load and unload handling for form P_RU_2
    /// </summary>
    public partial class P_RU_2_Init : ResourceDictionary
	{
        #region Static fields
        private static FormModel model = null;
        private static P_RU_2 form = null;

        public P_RU_2 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

        #endregion

        #region Event handling
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem mainTab = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem sTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // Sub tab code 266005 selects this form.
            if (mainTab != null && long.Parse(sTab.Tag.ToString()) == 266005)
            {
                {
                    long blankettnummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(mainTab.Name);
                    // With worksheet number 266 the form id is 266 * 1000 + 5 = 266005, which
                    // separates it from P_RU_1.
                    long formId = blankettnummer * 1000 + 5;
                    long formsNumber = mainTab.Tag != null ? (long)mainTab.Tag : 0;
                    long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(blankettnummer, formsNumber, formId);
                    
                    // OnLoaded below runs only when a P_RU_2 comes back.
                    form = GeneralFunctions.OnLoadedCreateInstance(formId, formsNumber, form, sender) as Forms.P_RU_2;
                    if (form != null)
                        form = GeneralFunctions.OnLoaded(formId, formsNumber, lastFocusedElement, form, sender, e) as Forms.P_RU_2;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // avbryt om dialogfönstret för guiden är öppen
            if (GuideInstallningar.isDialogOpen)
                return;
            // The shared form takes whatever OnUnloaded returns, or null for another type.
            form = GeneralFunctions.OnUnloaded(form) as P_RU_2;
        }
        #endregion
    }

    /// <summary>
    /// Input handling for Form 1.1
    /// </summary>
    public partial class P_1_1_Init : ResourceDictionary
	{
        #region Static fields
        private static FormModel model = null;
        private static P_1_1 form = null;

        public P_1_1 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

        #endregion

        #region Event handling
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem mainTab = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem sTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // Sub tab code 102000 selects this form.
            if (mainTab != null && long.Parse(sTab.Tag.ToString()) == 102000)
            {
                {
                    long blankettnummer = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(mainTab.Name);
                    // With worksheet number 102 the form id is 102 * 1000 = 102000.
                    long formId = blankettnummer * 1000;
                    // As in the other handlers, a null Tag means forms number 0, and any other
                    // boxed type than long throws.
                    long formsNumber = mainTab.Tag != null ? (long)mainTab.Tag : 0;
                    long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(blankettnummer, formsNumber, formId);
                    
                    // The shared form is reused or replaced, and loading continues only for a
                    // P_1_1 instance.
                    form = GeneralFunctions.OnLoadedCreateInstance(formId, formsNumber, form, sender) as Forms.P_1_1;
                    if (form != null)
                        form = GeneralFunctions.OnLoaded(formId, formsNumber, lastFocusedElement, form, sender, e) as Forms.P_1_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // avbryt om dialogfönstret för guiden är öppen
            if (GuideInstallningar.isDialogOpen)
                return;
            // Leaves the form in place while the guide dialog is open; otherwise it stores the
            // OnUnloaded result.
            form = GeneralFunctions.OnUnloaded(form) as P_1_1;
        }
        #endregion
    }
}
