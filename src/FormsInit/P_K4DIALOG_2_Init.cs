/*
 * Connects the P_K4DIALOG_2 form to a canvas on load and unload, with the form, model and
 * multiplier number stored statically for all instances. On load, the first two '_'-separated
 * parts of the canvas name give the worksheet number. That number, the last focused element and
 * MultNo (0 unless set) then go to GeneralFunctions.K4_OnLoaded. On unload,
 * GeneralFunctions.OnUnloaded always receives the form, with no dialog guard.
 */
using Forms;
using CoreEventManager;
using CoreFormModel;
using CoreInfo;
using WorksheetInit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace FormsInit
{
    public partial class P_K4DIALOG_2_Init : ResourceDictionary
    {
        // Variabler
        private static long multNo;
        private static FormModel model;
        private static P_K4DIALOG_2 form;

        // Konstruktor
        public P_K4DIALOG_2_Init()
        {
        }

        #region public methods (event actions)

        /* ------------------------------------------------------------------------
         * ON CANVAS LOADED / ON CANVAS UNLOADED
         * ------------------------------------------------------------------------ */
        /// <summary>
        /// Event som appliceras med Canvasen i XAML.
        /// </summary>
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            //get canvas
            Canvas canvas = sender as Canvas;
            // This needs a Canvas sender whose Name contains at least one '_', so a name X_Y_Z is
            // looked up as X_Y.
            long appNo = ApplicationInfo.FormInfo.GetWorksheetNo(canvas.Name.Split('_')[0] + "_" + canvas.Name.Split('_')[1]);

            // Worksheet number times 1000 plus 5, so 7 gives 7005.
            long blankettNo = appNo * 1000 + 5;

            //när fliken laddas läses senast fokuserade element
            long focusedElementNo = CoreEventManager.EventManager.Instance.GetLastFocusedElement(appNo, multNo, blankettNo);
            // The returned object replaces form, and becomes null if it is not a P_K4DIALOG_2.
            form = GeneralFunctions.K4_OnLoaded(blankettNo, multNo, focusedElementNo, form, sender, e) as P_K4DIALOG_2;



        }
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            form = GeneralFunctions.OnUnloaded(form) as P_K4DIALOG_2;
        }


        #endregion

        #region PROPERTIES

        public long MultNo
        {
            get { return multNo; }
            set { multNo = value; }
        }
        public P_K4DIALOG_2 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }
        public FormModel Model
        {
            get { return model; }
            set { model = value; }
        }
        #endregion
    }
}
