/*
 * Runs the P_BBLS_2 form's setup and teardown from a canvas's Loaded and Unloaded events. A load
 * continues only when a root tab exists and the sub tab's Tag reads 660005. It derives a worksheet
 * index offset by 5 from the root tab's name, reads the last focused element, and calls
 * GeneralFunctions to create and prepare the form. An unload releases the form unless a guide
 * dialog is open. All instances share the static fields.
 */
namespace FormsInit
{
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using CoreEventManager;    
    using CoreInfo;
    using WorksheetInit;
    using WinSkattMainClass;
    using WinSkatt.Guides.VerktygInstallningar;
    using Forms;
    using CoreFormModel;


    /// <summary>
    /// Interaction logic for P_BBLS_2_Init.xaml
    /// </summary>

    public partial class P_BBLS_2_Init : ResourceDictionary
    {

        #region Static Fields

        private static FormModel model;

        private static P_BBLS_2 form;

        #endregion

        #region Constructors and Destructors

        public P_BBLS_2_Init()
        {
        }
        #endregion


        #region Public Methods

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem ti = WinSkattMain.Instance.GetRootTabItem();
            TabItem initialTabItem = WinSkattMain.Instance.GetSubTabItem();

            if (ti != null)
            {
                if (long.Parse(initialTabItem.Tag.ToString()) == 660005)
                {
                    long currSheet = ApplicationInfo.FormInfo.GetWorksheetNo(ti.Name);

                    // Example: worksheet number 9 gives index 9005.
                    long workSheetIndex = currSheet * 1000 + 5;
                    // Iteration is 0 when the root tab has no Tag; a Tag that is not a boxed long
                    // makes the cast throw.
                    long iter = ti.Tag != null ? (long)ti.Tag : 0;

                    long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(
                        currSheet,
                        iter,
                        workSheetIndex);


                    form = GeneralFunctions.OnLoadedCreateInstance(workSheetIndex, iter, form, sender) as P_BBLS_2;
                    if (form == null) return;

                    // The object OnLoaded returns replaces the field, which becomes null if that
                    // object is not a P_BBLS_2.
                    form = GeneralFunctions.OnLoaded(workSheetIndex, iter, lastFocusedElement, form, sender, e) as P_BBLS_2;

                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            if (GuideInstallningar.isDialogOpen) return;

            form = GeneralFunctions.OnUnloaded(form) as P_BBLS_2;
        }
        #endregion

        public P_BBLS_2 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }
        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }
    }
}
