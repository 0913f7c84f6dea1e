using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Forms;
using CoreFormModel;
using CoreInfo;
using CoreEventManager;

using WorksheetInit;

namespace SkatteberakningsInit
{
    /// <summary>
    /// Arbetsbladets init-klass med händelsehanterarmetoder för sidans canvas
    /// </summary>
    public partial class P_SSCU_3_Init : ResourceDictionary
    {
        /// <summary>
        /// Datamodellen för arbetsbladet, innehåller bl.a. arbetsbladets datamängd
        /// </summary>
        private static FormModel model;
        /// <summary>
        /// Arbetsbladets form med händelsehanterarmetoder för alla elementt i canvas
        /// </summary>
        private static P_SSCU_3 form;

        /// <summary>
        /// Händelsehanterarmetod för Loaded-händelsen i arbetsbladets canvas
        /// </summary>
        /// <param name="sender">Händelsens avsändarobjekt</param>
        /// <param name="e">Händelsedata för händelsen</param>
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no root tab is returned. This page adds 10, so form 555 gives
            // 555010. The offset keeps its worksheet number apart from the other pages of the same
            // form.
            TabItem rootTabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            // The tab's Tag must hold a boxed long or be null; a boxed int or any other type makes
            // the unboxing cast throw.
            if (rootTabItem != null)
            {
                // Hämta arbetsbladsnummer (t.ex. 555) med hjälp av arbetsbladsobjektets namn
                long formNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                // Normalisera arbetsbladsnumret (t.ex. 555 till 555010)
                long worksheetNo = (formNo) * 1000 + 10;
                // Hämta arbetsbladets dokumenttabbnummer (ex. 4)
                long sheetIndex = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
                // Hämta senaste elementt som hade fokus i arbetsbladet
                long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(formNo, sheetIndex, worksheetNo);

                // Skapa en instans av arbetsbladets form om den inte redan finns
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(worksheetNo, sheetIndex, form, sender) as P_SSCU_3;
                // The "as" cast leaves form null when the returned object is not a P_SSCU_3, and
                // then the form is not set up.
                if (form != null)
                {
                    // Initiera formen
                    form = WorksheetInit.GeneralFunctions.OnLoaded(worksheetNo, sheetIndex, lastFocusedElement, form, sender, e) as P_SSCU_3;
                }
            }
        }

        /// <summary>
        /// Händelsehanterarmetod för Unloaded-händelsen i arbetsbladets canvas
        /// </summary>
        /// <param name="sender">Händelsens avsändarobjekt</param>
        /// <param name="e">Händelsedata för händelsen</param>
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // The result replaces the shared static form, and it becomes null if the returned
            // object is not a P_SSCU_3.
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as P_SSCU_3;
        }
        #region Getters and Setters
        /// <summary>
        /// Hämta/ändra arbetsbladets form
        /// </summary>
        public P_SSCU_3 ActiveForm
        {
            // The field is static, so every instance of this class reads and writes the same form.
            get { return form; }
            set { form = value; }
        }
        /// <summary>
        /// The model is static and shared across instances; in this class it is only set through
        /// this property.
        /// </summary>
        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }
        #endregion 

    }
}
