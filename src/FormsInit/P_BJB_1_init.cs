using System.Windows;
using System.Windows.Controls;
using Forms;
using CoreEventManager;
using EventManager = CoreEventManager.EventManager;
using CoreFormModel;
using CoreInfo;
using WorksheetInit;
using WinSkatt.Guides.VerktygInstallningar;
using WinSkattMainClass;

namespace FormsInit
{
    public partial class P_BJB_1_Init : ResourceDictionary
    {
        /// <summary>
        /// Static, so every loaded copy of this dictionary shares one model. Setting it through any
        /// instance changes it for all of them.
        /// </summary>
        private static FormModel model;
        /// <summary>
        /// Static, so only one P_BJB_1 instance is tracked at a time. It persists between Loaded
        /// and Unloaded and across page switches.
        /// </summary>
        private static P_BJB_1 form;

        #region Kontroll Metoder / Eventmetoder för klassen P_BJB_1


        /// <summary>
        /// Metod som körs vid varje ifyllnad av formuläret och kopplas i XAML-filen för P_BJB_1 på komponenten Canvas 
        /// EventMetoden CanvasLoaded agerar på eventet loaded och görs för att kontrollera om Användaren har navigerat
        /// sig till formuläret
        /// </summary>
        /// <param name="sender">Det element som utlöst eventet det vill säga Canvasobjektet som utlöste eventet</param>
        /// <param name="e">Information om det routed event som utlöste och startade metoden</param>
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem rootTabItem = WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMain.Instance.GetSubTabItem();

            // The canvas also loads when the form is not the selected sub tab. Only a sub tab
            // whose Tag parses to FormNames.P_BJB_1 continues.
            if (rootTabItem != null && long.Parse(subTabItem.Tag.ToString()) == (long)FormNames.P_BJB_1)
            {
                long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                // The parts number is the worksheet number times 1000 with no offset, for example
                // worksheet 3 gives 3000.
                long formsPartNo = worksheetNo * 1000;
                // A missing Tag means instance 0. A set Tag must hold a boxed long, because it is
                // unboxed directly.
                long instanceNumber = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
                // The last focused element is read before the instance is created, so OnLoaded can
                // return focus to that field.
                long lastFocusedElement = EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNumber, formsPartNo);

                // The cached instance is passed in and the result replaces it. If the result is
                // not a P_BJB_1, the cast yields null and OnLoaded is skipped.
                form = GeneralFunctions.OnLoadedCreateInstance(formsPartNo, instanceNumber, form, sender) as P_BJB_1;
                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(formsPartNo, instanceNumber, lastFocusedElement, form, sender, e) as P_BJB_1;
                }
            }
        }

        /// <summary>
        /// Metod som körs då användaren navigerar sig bort från formuläret och kopplas i XAML-filen på komponenten Canvas 
        /// EventMetoden CanvasUnloaded agerar på eventet unloaded och används för att kolla i fall valideringar behöver göras
        /// reultathantering anropas
        /// </summary>
        /// <param name="sender">Det element som utlöst eventet det vill säga Canvasobjektet som utlöste eventet</param>
        /// <param name="e">Information om det routed event som utlöste och startade metoden</param>
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            //Köra unload endast då formuläret är stänt
            if (GuideInstallningar.isDialogOpen)
            {
                return;
            }
            // This runs only when no settings dialog is open. Otherwise the instance is left
            // untouched for the dialog. The returned value replaces the cached form.
            form = GeneralFunctions.OnUnloaded(form) as P_BJB_1;
        }

        /// <summary>
        /// Hämtar eller sätter aktiv instans
        /// </summary>
        public P_BJB_1 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        /// <summary>
        /// Hämtar eller sätter modellen för formuläret
        /// </summary>
        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }
        #endregion
    }
}
