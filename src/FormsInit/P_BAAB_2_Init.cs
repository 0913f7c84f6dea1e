/*
 * Runs the canvas load and unload steps for a P_BAAB_2 form and keeps that form in a static field
 * that every instance of this class shares. The handlers act only when a root tab exists and the
 * sub tab's tag parses to 547005. They pass the stored form through the general load helpers and,
 * on unload, to the unload helper.
 */
using Forms;
using System;
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;

namespace FormsInit
{
    public partial class P_BAAB_2_Init : ResourceDictionary
    {
        /// <summary>
        /// Being static, both fields are shared by every instance, so ActiveForm and Model see the
        /// same values.
        /// </summary>
        private static FormModel model;
        private static P_BAAB_2 form;

        public P_BAAB_2_Init() : base() { }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem item = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            if (item != null && Int64.Parse(subItem.Tag.ToString()) == 547005)
            {
                long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(item.Name);
                // Worksheet 12 gives page 12 × 1000 + 5 = 12005.
                long pageNo = worksheetNo * 1000 + 5;
                long instanceNo = item.Tag != null ? (long)item.Tag : 0;
                long focusComponent = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNo, pageNo);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(pageNo, instanceNo, form, sender) as P_BAAB_2;

                if (form != null)
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(pageNo, instanceNo, focusComponent, form, sender, e) as P_BAAB_2;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While this dialog flag is set, the stored form is left untouched.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }

            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as P_BAAB_2;
        }

        public P_BAAB_2 ActiveForm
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
