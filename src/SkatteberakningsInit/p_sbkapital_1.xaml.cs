/*
 * Connects the canvas of one worksheet page to its form object. On load, it derives pageNoEx,
 * multNo and the last focused field from the root tab, then lets GeneralFunctions create or reuse
 * the form and initialize it. On unload, it passes the form to OnUnloaded and stores what comes
 * back.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreInfo;
using WinSkattMainClass;
using WorksheetInit;

namespace SkatteberakningsInit
{
    public partial class P_SBKAPITAL_1_Init : ResourceDictionary
    {
        /// <summary>
        /// Static, so every instance of this dictionary shares one model and one form.
        /// </summary>
        private static CoreFormModel.FormModel model;
        private static Forms.P_SBKAPITAL_1 form;

              public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem rootTabItem = WinSkattMain.Instance.GetRootTabItem();
            if (rootTabItem != null)
            {
                long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                // Worksheet 7 gives pageNoEx 7000.
                long pageNoEx = worksheetNo * 1000;
                // A tab without a Tag counts as multiple 0.
                long multNo = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
                long fieldNo = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, multNo, pageNoEx);
                this.ActiveForm = GeneralFunctions.OnLoadedCreateInstance(pageNoEx, multNo, this.ActiveForm, sender) as Forms.P_SBKAPITAL_1;
                // OnLoaded runs only when a form instance was obtained.
                if (this.ActiveForm != null)
                    this.ActiveForm = GeneralFunctions.OnLoaded(pageNoEx, multNo, fieldNo, this.ActiveForm, sender, e) as Forms.P_SBKAPITAL_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            this.ActiveForm = WorksheetInit.GeneralFunctions.OnUnloaded(this.ActiveForm) as Forms.P_SBKAPITAL_1;
        }

        public Forms.P_SBKAPITAL_1 ActiveForm
        {
            set { form = value; }
            get { return form; }
        }

        public CoreFormModel.FormModel Model
        {
            set { model = value; }
            get { return model; }
        }
    }
}
