/*
 * Binds a Forms.P_BJA_20 instance to a canvas when it loads and releases it when it unloads.
 * CanvasLoaded acts only when the sub tab's Tag is 630095. It builds a form id from the root tab's
 * worksheet number, reads the year value and the last focused element, then lets GeneralFunctions
 * create or reuse the form before filling it. CanvasUnloaded hands the form back to
 * GeneralFunctions. The form and model are static, so all instances of this class share them.
 */
using CoreFormMode;
using CoreFormModel;
using CoreInfo;
using CoreMain;
using CorePrintEngine;
using CoreEventManager;
using CoreCommonTypes;
using CoreWarningManager;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using CoreBotManager;
using WorksheetInit;
using WinSkatt.Guides.VerktygInstallningar;

namespace FormsInit
{
    public partial class P_BJA_20_Init : ResourceDictionary, IComponentConnector, IStyleConnector
    {
        private static FormModel model;
        /// <summary>
        /// Static, and passed back into GeneralFunctions on each load, so a form created by an
        /// earlier load can be reused.
        /// </summary>
        private static Forms.P_BJA_20 form;

        public P_BJA_20_Init()
        {
        }
        /// <summary>
        /// Loads the contents of the canvas  loads database information into controls 
        /// </summary>
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            // Pekar på aktiv Tabitem 
            TabItem selectedTabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            // The root tab null check short-circuits, so the sub tab Tag is parsed only when a
            // root tab exists. At that point the Tag must hold a numeric value.
            if (selectedTabItem != null && long.Parse(subTabItem.Tag.ToString()) == 630095)
            {
                // Skapa worksheetID utifrån identitetsnr+formID
                long worksheetId = ApplicationInfo.FormInfo.GetWorksheetNo(selectedTabItem.Name);
                // A worksheet number of 3 gives 3 * 1000 + 95 = 3095.
                long worksheetFormId = (worksheetId * 1000) + 95;

                // Tag is unboxed, so it must hold a boxed long; a null Tag gives 0.
                long taxeringsAr = (selectedTabItem.Tag != null) ? (long)selectedTabItem.Tag : 0;
                //Ta reda på om något element har fokus
                long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetId, taxeringsAr, worksheetFormId);

                // Kontrollerar att formClassen faktiskt finns
                form = GeneralFunctions.OnLoadedCreateInstance(worksheetFormId, taxeringsAr, form, sender) as Forms.P_BJA_20;

                // Körs endast om form finns

                if (form != null)
                {
                    // Fyll klassens variabler med information från databasen i metoden OnLoaded
                    form = GeneralFunctions.OnLoaded(worksheetFormId, taxeringsAr, lastFocusedElement, form, sender, e) as Forms.P_BJA_20;

                }

            }
        }


        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While GuideInstallningar.isDialogOpen is true, unloading leaves the static form in
            // place instead of releasing it.
            if (GuideInstallningar.isDialogOpen)
            {
                return;
            }

            form = GeneralFunctions.OnUnloaded(form) as Forms.P_BJA_20;
        }


        public Forms.P_BJA_20 ActiveForm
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
