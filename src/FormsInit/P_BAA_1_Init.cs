/*
 * Runs the canvas load and unload steps for a P_BAA_1 form and keeps that form in a static field
 * that every instance of this class shares. Loading runs only when a root tab exists and the sub
 * tab's tag parses to 545000. It then passes the form through an instance helper and the load
 * helper, and unloading passes it to the unload helper.
 */
using Forms;
using System;
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;

namespace FormsInit
{
    public partial class P_BAA_1_Init : ResourceDictionary
    {
        private static FormModel model;
        private static P_BAA_1 form;

        public P_BAA_1_Init() : base() { }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem item = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            if (item != null && Int64.Parse(subItem.Tag.ToString()) == 545000)
            {
                long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(item.Name);
                // The page number is the worksheet number times 1000; worksheet 7 gives page 7000.
                long pageNo = worksheetNo * 1000;
                // The tag must be a boxed long for this unboxing cast; without a tag the instance
                // is 0.
                long instanceNo = item.Tag != null ? (long)item.Tag : 0;
                long focusComponent = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNo, pageNo);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(pageNo, instanceNo, form, sender) as P_BAA_1;

                if (form != null)
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(pageNo, instanceNo, focusComponent, form, sender, e) as P_BAA_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // An open guide settings dialog makes unloading return without handing the form on.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }

            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as P_BAA_1;
        }

        public P_BAA_1 ActiveForm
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
