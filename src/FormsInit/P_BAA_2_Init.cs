/*
 * Runs the canvas load and unload steps for a P_BAA_2 form and keeps that form in a static field
 * that every instance of this class shares. Loading requires a root tab and a sub tab tag of
 * 545005. It passes the stored form to an instance helper and, when that yields a P_BAA_2, to the
 * load helper with the last focused element.
 */
using Forms;
using System;
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;

namespace FormsInit
{
    public partial class P_BAA_2_Init : ResourceDictionary
    {
        private static FormModel model;
        private static P_BAA_2 form;

        public P_BAA_2_Init() : base() { }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem item = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            if (item != null && Int64.Parse(subItem.Tag.ToString()) == 545005)
            {
                long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(item.Name);
                // The page number is the worksheet times 1000 plus 5; worksheet 7 gives page 7005.
                long pageNo = worksheetNo * 1000 + 5;
                long instanceNo = item.Tag != null ? (long)item.Tag : 0;
                long focusComponent = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNo, pageNo);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(pageNo, instanceNo, form, sender) as P_BAA_2;

                // The second load step runs only when the first returned a P_BAA_2, since the as
                // cast gives null otherwise.
                if (form != null)
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(pageNo, instanceNo, focusComponent, form, sender, e) as P_BAA_2;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While this dialog flag is set, the stored form stays as it is.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }

            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as P_BAA_2;
        }

        public P_BAA_2 ActiveForm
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
