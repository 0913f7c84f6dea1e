/*
 * Ties a form's canvas load and unload events to one form kept in static fields. Load reads the
 * current tabs from the main window, goes on only when the sub tab tag matches, derives the form
 * number from the worksheet number, and has GeneralFunctions create or reuse the form and then set
 * it up. Unload has GeneralFunctions reset the form unless GuideInstallningar.isDialogOpen is set.
 */
using System;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Ribbon;
using CoreInfo;
using WorksheetInit;
using CoreFormModel;
using CoreMain;
using CoreCommonTypes;
using CoreDataBase;
using CoreUtilities;
using CoreTableModel;
using CoreMainForm;
using CoreHelpManager;
using CoreWarningManager;
using CoreEventManager;

namespace FormsInit
{
    public partial class P_2707_1_Init : System.Windows.ResourceDictionary
    {
        // Instansieringar
        private static FormModel model = null;
        /// <summary>
        /// Static, so every instance of this class shares one form, and it is passed back into
        /// OnLoadedCreateInstance on each load.
        /// </summary>
        private static Forms.P_2707_1 form = null;   

        // Skapa ny instans av form (om det behövs)
        public void CanvasLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            TabItem rootTabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

            if (rootTabItem != null)
            {
                // Throws if the sub tab or its Tag is null, or if the tag text is not a whole
                // number. Any other number skips loading.
                if (Int64.Parse(subTabItem.Tag.ToString()) == 383000)
                {
                    // Arbetsblad och Blankett nr
                    Int64 worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                    // No offset is added here, so worksheet 5 gives form number 5000.
                    Int64 blankettNo = (worksheetNo * 1000);
                    // The tag must hold a boxed Int64 or the cast throws. No tag means column
                    // header 0.
                    Int64 colHdrNo = rootTabItem.Tag != null ? (Int64)rootTabItem.Tag : 0;

                    // Sista fokuserade elementets id
                    Int64 lastFocusedElementId = EventManager.Instance.GetLastFocusedElement(worksheetNo, colHdrNo, blankettNo);

                    // Skapa ny instans av form (om det behövs)
                    form = GeneralFunctions.OnLoadedCreateInstance(blankettNo, colHdrNo, form, sender) as Forms.P_2707_1;

                    if (form != null)
                    {
                        // Hämta rätt typ av blankett
                        form = GeneralFunctions.OnLoaded(blankettNo, colHdrNo, lastFocusedElementId, form, sender, e) as Forms.P_2707_1;
                    }
                }
            }
        }

        // Nollställ form
        public void CanvasUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Bugfix 2017-11-06
            // startar ingen ny instans av formuläret om det är öppet.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
                return;

            // Whatever OnUnloaded returns replaces the shared form. A result of another type
            // becomes null.
            form = GeneralFunctions.OnUnloaded(form) as Forms.P_2707_1;
        }

        // GET/SET - Properties
        public Forms.P_2707_1 ActiveForm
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
