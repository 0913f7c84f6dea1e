/*
 * Loads and unloads the P_2705_1 form as its canvas is shown or hidden. CanvasLoaded acts only
 * when the sub-tab tag is 381000 (0x5d048). It then passes a base number, the sheet id and the
 * last focused element to GeneralFunctions, which creates and loads the form. CanvasUnloaded
 * releases the form unless a guide dialog is open.
 */
namespace FormsInit
{
    using CoreEventManager;
    using EventManager = CoreEventManager.EventManager;
    using CoreFormModel;
    using CoreInfo;
    using Forms;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using WinSkatt.Guides.VerktygInstallningar;
    using WinSkattMainClass;
    using WorksheetInit;

    public partial class P_2705_1_Init : ResourceDictionary
    {
        private static FormModel model;
        /// <summary>
        /// Static, so all instances share one form, which is passed back into
        /// OnLoadedCreateInstance on the next load.
        /// </summary>
        private static P_2705_1 form;

        public P_2705_1_Init()
        {
        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem sheetItem = WinSkattMain.Instance.GetRootTabItem();
            TabItem item = WinSkattMain.Instance.GetSubTabItem();
            if ((sheetItem != null) && (long.Parse(item.Tag.ToString()) == 0x5d048L))
            {
                long iSNRWorksheet = ApplicationInfo.FormInfo.GetWorksheetNo(sheetItem.Name);
                // Worksheet number times 1000; for example, worksheet 381 gives 381000.
                long num = iSNRWorksheet * 0x3e8L;
                // Unboxing needs the tag to hold a boxed long; a null tag becomes 0.
                long idSheet = (sheetItem.Tag != null) ? ((long) sheetItem.Tag) : 0L;
                long idElement = EventManager.Instance.GetLastFocusedElement(iSNRWorksheet, idSheet, num);
                form = GeneralFunctions.OnLoadedCreateInstance(num, idSheet, form, sender) as P_2705_1;
                // The as cast yields null for any other type, and a null result skips OnLoaded.
                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(num, idSheet, idElement, form, sender, e) as P_2705_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While a guide dialog is open, the form is kept instead of being passed to
            // OnUnloaded.
            if (!GuideInstallningar.isDialogOpen)
            {
                form = GeneralFunctions.OnUnloaded(form) as P_2705_1;
            }
        }

        public P_2705_1 ActiveForm
        {
            get
            {
                return form;
            }
            set
            {
                form = value;
            }
        }

        public FormModel Model
        {
            get
            {
                return model;
            }
            set
            {
                model = value;
            }
        }
    }
}
