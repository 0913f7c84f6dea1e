using System.Windows;
using System.Windows.Controls;
using WorksheetInit;
using CoreInfo;
using static CoreInfo.ApplicationInfo;
using CoreSharedResources;
using CoreFormModel;
using CoreImportExport;
using CoreEventManager;
using CoreMain;
using CoreTableModel;

namespace SkatteberakningsInit
{
    public partial class P_BSCU_2_Init : ResourceDictionary
    {
        /// <summary>
        /// The form model of this punkt.
        /// </summary>
        static FormModel model;

        /// <summary>
        /// The form object of this punkt;
        /// </summary>
        private static Forms.P_BSCU_2 form;

        /// <summary>
        /// Constructor. 
        /// </summary>
        public P_BSCU_2_Init()
        {

        }

        /// <summary>
        /// Method called when punkt is loaded.
        /// </summary>
        /// <param name="sender">The canvas</param>
        /// <param name="e"></param>
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem MyTabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();

            if (MyTabItem != null)
            {
                // The worksheet number is derived from the root tab's Name.
                long mDokInfoId = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(MyTabItem.Name);
                // The field ID is the worksheet number times 1000 plus 5, so worksheet 42 gives
                // 42005.
                long mRutInfoId = (mDokInfoId) * 1000 + 5;
                // The tab's Tag must be null or a boxed long, because unboxing a boxed int to long
                // throws; a null Tag means version 0.
                long mVersion = (MyTabItem.Tag == null ? 0 : (long)MyTabItem.Tag);
                long mElementInfoId = CoreEventManager.EventManager.Instance.GetLastFocusedElement(mDokInfoId, mVersion, mRutInfoId);

                // The cast with "as" leaves the form null on a type mismatch, and then OnLoaded is
                // skipped.
                form = GeneralFunctions.OnLoadedCreateInstance(mRutInfoId, mVersion, form, sender) as Forms.P_BSCU_2;
                if (form != null)
                {
                    // OnLoaded runs only after a form instance exists and receives the last
                    // focused element to restore.
                    form = GeneralFunctions.OnLoaded(mRutInfoId, mVersion, mElementInfoId, form, sender, e) as Forms.P_BSCU_2;
                }
            }
        }

        /// <summary>
        /// Method called when punkt is unloaded.
        /// </summary>
        /// <param name="sender">The canvas</param>
        /// <param name="e"></param>
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // The static form takes the value OnUnloaded returns.
            form = GeneralFunctions.OnUnloaded(form) as Forms.P_BSCU_2;
        }

        /// <summary>
        /// Return and set the current form.
        /// </summary>
        public Forms.P_BSCU_2 ActiveForm
        {
            // The backing field is static, so all instances share one form.
            get { return form; }
            set { form = value; }
        }


        /// <summary>
        /// Set and get the model for the form.
        /// </summary>
        public FormModel Model
        {
            // The model is static and shared by all instances of this class.
            set { model = value; }
            get { return model; }
        }
    }
}
