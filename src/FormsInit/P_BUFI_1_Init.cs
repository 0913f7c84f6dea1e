/*
 * Runs the canvas load and unload steps for a P_BUFI_1 form and keeps that form in a static field
 * that every instance of this class shares. On load, when a root tab exists and the sub tab's tag
 * parses to 575000, it computes page and instance numbers and fetches the last focused element. It
 * then runs the instance and load helpers in that order.
 */
using Forms;
using System;
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;

namespace FormsInit
{
    public partial class P_BUFI_1_Init : ResourceDictionary
    {
        /// <summary>
        /// Being static, these fields hold one form and one model for every instance of this
        /// dictionary.
        /// </summary>
        private static FormModel model;
        private static P_BUFI_1 form;

        public P_BUFI_1_Init() : base() { }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            var item = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            var subItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            if (item != null && Int64.Parse(subItem.Tag.ToString()) == 575000)
            {
                long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(item.Name);
                // Worksheet 9 gives page 9000.
                long pageNo = worksheetNo * 1000;
                // This cast requires the tag to be a boxed long; with no tag the instance is 0.
                long instanceNo = item.Tag != null ? (long)item.Tag : 0;
                long focusComponent = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNo, pageNo);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(pageNo, instanceNo, form, sender) as P_BUFI_1;
                
                if (form != null)
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(pageNo, instanceNo, focusComponent, form, sender, e) as P_BUFI_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }

            // Unloading replaces the stored form with the helper's result, or null if that result
            // is not a P_BUFI_1.
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as P_BUFI_1;
        }

        public P_BUFI_1 ActiveForm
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
