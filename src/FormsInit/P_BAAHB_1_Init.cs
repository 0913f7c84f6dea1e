/*
 * Runs the canvas load and unload steps for a P_BAAHB_1 form and keeps that form in a static field
 * that every instance of this class shares. On load, it derives worksheet, page and instance
 * numbers and asks the event manager for the last focused element. It then passes the stored form
 * first to an instance helper and then to the load helper.
 */
using Forms;
using System;
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;

namespace FormsInit
{
    public partial class P_BAAHB_1_Init : ResourceDictionary
    {
        private static FormModel model;
        private static P_BAAHB_1 form;

        public P_BAAHB_1_Init() : base() { }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem item = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            // The && stops early, so the sub tab's tag is parsed only when a root tab exists.
            if (item != null && Int64.Parse(subItem.Tag.ToString()) == 548000)
            {
                long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(item.Name);
                long pageNo = worksheetNo * 1000;
                long instanceNo = item.Tag != null ? (long)item.Tag : 0;
                long focusComponent = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNo, pageNo);
                // The focus lookup runs before the instance helper, so its value is ready for the
                // second step.
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(pageNo, instanceNo, form, sender) as P_BAAHB_1;

                if (form != null)
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(pageNo, instanceNo, focusComponent, form, sender, e) as P_BAAHB_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }

            // The helper's result replaces the stored form; anything other than a P_BAAHB_1
            // becomes null.
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as P_BAAHB_1;
        }

        public P_BAAHB_1 ActiveForm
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
