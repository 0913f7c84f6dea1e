/*
 * Runs the canvas load and unload steps for a P_BAAB_1 form and keeps that form in a static field
 * that every instance of this class shares. Loading passes the stored form first to an instance
 * helper and then, if the result is a P_BAAB_1, to the load helper along with the last focused
 * element. Unloading hands the form to the unload helper.
 */
using Forms;
using System;
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;

namespace FormsInit
{
    public partial class P_BAAB_1_Init : ResourceDictionary
    {
        private static FormModel model;
        private static P_BAAB_1 form;

        public P_BAAB_1_Init() : base() { }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem item = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            if (item != null && Int64.Parse(subItem.Tag.ToString()) == 547000)
            {
                long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(item.Name);
                // The page number is the worksheet number times 1000, so worksheet 12 gives page
                // 12000.
                long pageNo = worksheetNo * 1000;
                // The cast needs the tag to hold a boxed long; a null tag gives instance 0.
                long instanceNo = item.Tag != null ? (long)item.Tag : 0;
                long focusComponent = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNo, pageNo);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(pageNo, instanceNo, form, sender) as P_BAAB_1;

                // The as cast leaves form null when the helper returns another type, and then the
                // second load step is skipped.
                if (form != null)
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(pageNo, instanceNo, focusComponent, form, sender, e) as P_BAAB_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }

            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as P_BAAB_1;
        }

        public P_BAAB_1 ActiveForm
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
