/*
 * Wires a canvas's Loaded and Unloaded events to WorksheetInit.GeneralFunctions for the P_BSA_1
 * form. Loading runs only when the sub tab's Tag is 270000. It derives keys from the root tab,
 * creates or reuses the form, then finishes loading it with the last focused element. The form and
 * model fields are static, so every instance of this dictionary shares them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using CoreFormModel;
using CoreEventManager;
using EventManager = CoreEventManager.EventManager;
using CoreHelpManager;
using CoreInfo;
using CoreTableModel;
using WinSkattMainClass;
using VerktygInstallningar = WinSkatt.Guides.VerktygInstallningar;

namespace FormsInit
{
    public partial class P_BSA_1_Init : System.Windows.ResourceDictionary
    {
        private static FormModel model;

        private static Forms.P_BSA_1 form;

        public P_BSA_1_Init()
        {
        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem rootTabItem = WinSkattMain.Instance.GetRootTabItem();
            TabItem activeTabItem = WinSkattMain.Instance.GetSubTabItem();

            // Only the root tab is null-checked; the sub tab's Tag must exist and parse as a long.
            if (rootTabItem != null && long.Parse(activeTabItem.Tag.ToString()) == 270000)
            {
                long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                // A worksheet number of 270 gives 270 * 1000 = 270000.
                long rootWorksheetNo = (worksheetNo * 1000);
                long rootId = (rootTabItem.Tag != null) ? (Int64)rootTabItem.Tag : 0;
                long formKey = EventManager.Instance.GetLastFocusedElement(worksheetNo, rootId, rootWorksheetNo);

                // The as cast yields null for any other form type, which skips OnLoaded.
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(rootWorksheetNo, rootId, form, sender) as Forms.P_BSA_1;
                if (form != null)
                    form = WorksheetInit.GeneralFunctions.OnLoaded(rootWorksheetNo, rootId, formKey, form, sender, e) as Forms.P_BSA_1;

            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // The form is kept while a guide dialog is open.
            if (VerktygInstallningar.GuideInstallningar.isDialogOpen == true) return;

            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BSA_1;
        }


        public Forms.P_BSA_1 ActiveForm
        {
            set { form = value; }
            get { return form; }
        }

        public FormModel Model
        {
            set { model = value; }
            get { return model; }
        }
    }
}
