using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CoreInfo;
using WorksheetInit;
using WinSkattMainClass;
using WinSkatt;
using WinSkatt.Guides.VerktygInstallningar;

namespace FormsInit {
    /// <summary>
    /// Interaction logic for P_N4_1_Init
    /// </summary>
    public partial class P_N4_1_Init : ResourceDictionary {
        private static CoreFormModel.FormModel model;
        /// <summary>
        /// Static, so every instance of this class shares one form; whichever canvas loads or
        /// unloads last decides what it holds.
        /// </summary>
        private static Forms.P_N4_1 form;

        #region properties
        /// <summary>
        /// The active form for the canvas in question. To retreave form you need to distinguish the form with properties from the tabs in the worksheet.
        /// </summary>
        public Forms.P_N4_1 ActiveForm {
            get { return form; }
            set { form = value; }
        }

        /// <summary>
        /// The model for the form initalization, var time it is not supposed to be set anywhere
        /// </summary>
        public CoreFormModel.FormModel Model {
            get { return model; }
            set { model = value; }
        }
        #endregion

        #region constructors
        public P_N4_1_Init()
        {
        }
        #endregion

        #region eventhandlers
        public void CanvasLoaded(object sender, RoutedEventArgs e) {
            TabItem t = WinSkattMain.Instance.GetRootTabItem();
            TabItem sub = WinSkattMain.Instance.GetSubTabItem();

            // Acts only when the sub tab's Tag parses to 250000. Any other tab leaves the form
            // untouched. The Tag text must parse as a long or this throws.
            if (t != null && long.Parse(sub.Tag.ToString()) == 250000) {
                long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(t.Name);
                // Form number is the worksheet number times 1000 with no offset, e.g. worksheet 12
                // gives 12000.
                long formNo = worksheetNo * 1000L;
                // An untagged root tab falls back to session 0.
                long sessionNo = ((t.Tag != null) ? (long)t.Tag : 0);
                long lastFocusedElementNo = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, sessionNo, formNo);

                // The current form is passed in so it can be restored rather than rebuilt. Focus
                // is restored only if an instance came back.
                form = GeneralFunctions.OnLoadedCreateInstance(formNo, sessionNo, form, sender) as Forms.P_N4_1;
                if (form != null)
                    form = GeneralFunctions.OnLoaded(formNo, sessionNo, lastFocusedElementNo, form, sender, e) as Forms.P_N4_1;
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e) {
            // While the settings dialog is open the form is kept, so it outlives the canvas
            // unloading behind the dialog.
            if (GuideInstallningar.isDialogOpen) return;
            form = GeneralFunctions.OnUnloaded(form) as Forms.P_N4_1;
        }
        #endregion
    }
}
