/*
 * Ties a canvas's Loaded and Unloaded events to one P_BJA_14 form held in a static field, so every
 * instance of this class shares it. CanvasLoaded acts only when the sub-tab tag parses to 630065.
 * It then builds the form number from the root tab's worksheet and has GeneralFunctions create the
 * form and load it with the last focused element. CanvasUnloaded hands the form back to
 * GeneralFunctions unless GuideInstallningar.isDialogOpen is set.
 */
using System.Windows;
using System.Windows.Controls;


using Forms;
using CoreHelpManager;
using CoreInfo;
using CoreWarningManager;
using CoreEventManager;
using EventManager = CoreEventManager.EventManager;
using CorePrintEngine;
using CoreSharedResources;
using CoreFormModel;
using WorksheetInit;

namespace FormsInit
{
    /// <summary>
    /// Interaction logic for P_BJA_14.xaml
    /// </summary>
    public partial class P_BJA_14_Init : ResourceDictionary
    {
        #region VARIABLES
        private static FormModel model;
        private static P_BJA_14 form;
        #endregion
        #region CONSTRUCTORS
        public P_BJA_14_Init()
        {
        }
        #endregion

        #region EVENTS
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem tabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem tabItemSub = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            // The && skips reading tabItemSub when tabItem is null, but a sub-tab tag that isn't
            // numeric makes long.Parse throw.
            if(tabItem != null && long.Parse(tabItemSub.Tag.ToString()) == 630065)
            {
                long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(tabItem.Name);
                // A worksheet number of 630 gives 630065, the same value the sub-tab tag is
                // matched against.
                long formNo = worksheetNo * 1000 + 65;
                long instans = tabItem.Tag != null ? (long)tabItem.Tag : 0;
                long focusedObject = EventManager.Instance.GetLastFocusedElement(worksheetNo, instans, formNo);
                // If the result isn't a P_BJA_14, as yields null and OnLoaded is skipped.
                form = GeneralFunctions.OnLoadedCreateInstance(formNo, instans, form, sender) as P_BJA_14;
                if (form != null)
                    form = GeneralFunctions.OnLoaded(formNo, instans, focusedObject, form, sender, e) as P_BJA_14;
            }
        }
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
                return;
            form = GeneralFunctions.OnUnloaded(form) as P_BJA_14;
        }
        #endregion

        #region Properties
        public P_BJA_14 ActiveForm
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
    }
}
