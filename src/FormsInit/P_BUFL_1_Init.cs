/*
 * Runs the canvas load and unload steps for a P_BUFL_1 form and keeps that form in a static field
 * that every instance of this class shares. Loading acts only when a root tab exists and the sub
 * tab's tag parses to 570000. It passes the stored form first to an instance helper and then to
 * the load helper, which also receives the last focused element.
 */
using Forms;
using System;
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;

namespace FormsInit
{
    public partial class P_BUFL_1_Init : ResourceDictionary
    {
        private static FormModel model;
        private static P_BUFL_1 form;

        public P_BUFL_1_Init() : base() { }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem item = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            // The && stops early, so the sub tab's tag is parsed only when a root tab is present.
            if (item != null && Int64.Parse(subItem.Tag.ToString()) == 570000)
            {
                long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(item.Name);
                // The page number is the worksheet times 1000; worksheet 3 gives page 3000.
                long pageNo = worksheetNo * 1000;
                long instanceNo = item.Tag != null ? (long)item.Tag : 0;
                long focusComponent = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNo, pageNo);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(pageNo, instanceNo, form, sender) as P_BUFL_1;
                
                // The as cast gives null for any other type, and then the load step is skipped.
                if (form != null)
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(pageNo, instanceNo, focusComponent, form, sender, e) as P_BUFL_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While this guide dialog flag is set, unloading leaves the form untouched.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }

            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as P_BUFL_1;
        }

        public P_BUFL_1 ActiveForm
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
