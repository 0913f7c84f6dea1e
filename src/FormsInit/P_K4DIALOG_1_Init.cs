/*
 * Loads and unloads the P_K4DIALOG_1 form for a canvas, holding the form, model and multiplier
 * number in static fields shared across instances. CanvasLoaded derives a worksheet number from
 * the canvas name and reads the last focused element. It passes these, with the current MultNo (0
 * until set), to GeneralFunctions.K4_OnLoaded and stores the result. Unloading always passes the
 * form to GeneralFunctions.OnUnloaded.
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
    public partial class P_K4DIALOG_1_Init : ResourceDictionary
    {
        // Variabler
        private static long multNo;
        private static FormModel model;
        private static P_K4DIALOG_1 form;

        // Konstruktor
        public P_K4DIALOG_1_Init()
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
            // The sender must be a Canvas whose Name has at least two parts separated by '_'. Only
            // the first two are rejoined, so a name A_B_C looks up A_B.
            long appNo = ApplicationInfo.FormInfo.GetWorksheetNo(canvas.Name.Split('_')[0] + "_" + canvas.Name.Split('_')[1]);

            // Worksheet number times 1000, so 7 gives 7000.
            long blankettNo = appNo * 1000;

            //när fliken laddas läses senast fokuserade element
            long focusedElementNo = CoreEventManager.EventManager.Instance.GetLastFocusedElement(appNo, multNo, blankettNo);
            // There is no tab check and no separate create call here. K4_OnLoaded gets the current
            // form, and a result of another type becomes null.
            form = GeneralFunctions.K4_OnLoaded(blankettNo, multNo, focusedElementNo, form, sender, e) as P_K4DIALOG_1;



        }
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            form = GeneralFunctions.OnUnloaded(form) as P_K4DIALOG_1;
        }


        #endregion

        #region PROPERTIES

        public long MultNo
        {
            get { return multNo; }
            set { multNo = value; }
        }
        public P_K4DIALOG_1 ActiveForm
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
