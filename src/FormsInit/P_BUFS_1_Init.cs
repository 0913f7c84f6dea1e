/*
 * Runs the canvas load and unload steps for a P_BUFS_1 form and keeps that form in a static field
 * that every instance of this class shares. On load, when a root tab exists and the sub tab's tag
 * parses to 560000, it derives page and instance numbers and reads the last focused element. It
 * passes the stored form through the instance helper and then the load helper.
 */
using Forms;
using System;
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;

namespace FormsInit
{
    public partial class P_BUFS_1_Init : ResourceDictionary
    {
        /// <summary>
        /// Being static, these fields are shared, so ActiveForm on any instance reads and writes
        /// the same form.
        /// </summary>
        private static FormModel model;
        private static P_BUFS_1 form;

        public P_BUFS_1_Init() : base() { }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem item = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            if (item != null && Int64.Parse(subItem.Tag.ToString()) == 560000)
            {
                long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(item.Name);
                // Worksheet 4 gives page 4 × 1000 = 4000.
                long pageNo = worksheetNo * 1000;
                // The tag must be a boxed long for this cast; a null tag gives instance 0.
                long instanceNo = item.Tag != null ? (long)item.Tag : 0;
                long focusComponent = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNo, pageNo);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(pageNo, instanceNo, form, sender) as P_BUFS_1;
                
                if (form != null)
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(pageNo, instanceNo, focusComponent, form, sender, e) as P_BUFS_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // An open guide settings dialog makes unloading return before the form reaches the
            // unload helper.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }

            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as P_BUFS_1;
        }

        public P_BUFS_1 ActiveForm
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
