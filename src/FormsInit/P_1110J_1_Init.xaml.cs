/*
 * Code-behind for a resource dictionary that ties a canvas's Loaded and Unloaded events to the
 * lifetime of a P_1110J_1 form. On load it builds the form only when the selected sub tab's tag
 * parses to 510000. It takes the worksheet number, instance number and last focused element from
 * the main window's tabs and the event manager, then passes them to GeneralFunctions to create and
 * set up the form. The form and model sit in static fields, so every instance of this dictionary
 * shares one current form. Unloading releases that form unless the settings dialog is open.
 */
using System;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using CoreMainForm;
using CoreFormModel;
using CoreCommonTypes;
using CoreInfo;
using CoreUtilities;
using CoreSharedResources;
using CoreMain;
using CoreEventManager;
using CoreWarningManager;
using CoreTableModel;
using CorePrintEngine;
using CoreImportExport;
using CoreFormMode;
using CoreHelpManager;
using WorksheetInit;
using Forms;
using WinSkatt.Guides.VerktygInstallningar;

namespace FormsInit
{
    public partial class P_1110J_1_Init : ResourceDictionary
    {
        static CoreFormModel.FormModel model;
        static P_1110J_1 form = null;

        public P_1110J_1_Init()
        {

        }

        public void CanvasLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            TabItem rootTabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();


            if (rootTabItem != null && Int64.Parse(subTabItem.Tag.ToString()) == 510000)
            {
                Int64 worksheetNoOld = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                // The form-level number is the tab's worksheet number times 1000, so 12 becomes
                // 12000. The unscaled number is still used for the focus lookup on the next line.
                Int64 worksheetNo = worksheetNoOld * 1000;
                Int64 multiple = rootTabItem.Tag != null ? (Int64)rootTabItem.Tag : 0;
                Int64 element = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNoOld, multiple, worksheetNo);

                form = GeneralFunctions.OnLoadedCreateInstance(worksheetNo, multiple, form, sender) as P_1110J_1;
                if (form != null)
                {
                    // OnLoaded runs only when creation returned a form, and its result replaces
                    // the static field.
                    form = GeneralFunctions.OnLoaded(worksheetNo, multiple, element, form, sender, e) as P_1110J_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (GuideInstallningar.isDialogOpen) return;
            form = GeneralFunctions.OnUnloaded(form) as P_1110J_1;
        }

        public P_1110J_1 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public CoreFormModel.FormModel Model
        {
            get { return model; }
            set { model = value; }
        }
    }
}
