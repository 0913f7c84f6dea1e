using CoreEventManager;
using CoreFormModel;
using CoreInfo;
using System;
using System.Windows;
using System.Windows.Controls;
using WorksheetInit;
using WinSkattMainClass;

namespace SkatteberakningsInit
{
    using Forms;

    /// <summary>
    /// Interaction logic for the P_SBD_4_Init class. The main/base of the P_SBD_4 worksheet. 
    /// 
    /// The main function of this class is to initialize the current worksheet, in this case it is "P_SBD_4". The worksheet 
    /// number is looked up from the name of the root tab item and the control number is derived from it.
    /// 
    /// "GeneralFunctions.OnLoadedCreateInstance" takes the control number, the current document id, the current form and 
    /// the sender. If it returns a form, "GeneralFunctions.OnLoaded" is called with: 
    /// 
    /// - Control number 
    /// - Current document id 
    /// - Last focused element 
    /// - Current Form 
    /// - Object
    /// - Loaded Events Arguments
    /// 
    /// </summary>
    public partial class P_SBD_4_Init : ResourceDictionary
    {
        #region Initialization

        public P_SBD_4_Init()
        {
        }

        /// <summary>
        /// Handles the canvas Loaded event. It does nothing when there is no root tab item, so a
        /// form left over from an earlier load stays as it is.
        /// </summary>
        public void CanvasLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            TabItem t;

            t = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            if (t != null)
            {
                long worksheetNo;
                const long Control_Id = 15;
                long controlNo;
                long currentID;
                long lastFocused;

                worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(t.Name);

                // The worksheet number fills the thousands and this sheet's control id fills the
                // rest. For example, worksheet 7 gives 7 * 1000 + 15 = 7015. Control ids at 1000
                // or above would overlap the next worksheet's range.
                controlNo = worksheetNo * 1000 + Control_Id;

                // WinSkatt is not generating new tabitems for each worksheet. 
                // So to get control we need to find what document/tab is propper for this worksheet
                currentID = (t.Tag != null ? (long)t.Tag : 0);

                lastFocused = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, currentID, controlNo);

                // The previous form is passed in so it can be reused. The "as" cast yields null if
                // the result is not a P_SBD_4, and OnLoaded is then skipped.
                form = GeneralFunctions.OnLoadedCreateInstance(controlNo, currentID, form, sender) as P_SBD_4;

                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(controlNo, currentID, lastFocused, form, sender, e) as P_SBD_4;
                }
            }
        }

        #endregion

        /// <summary>
        /// Stores whatever OnUnloaded returns. A result that is null or of another type clears the
        /// shared form.
        /// </summary>
        public void CanvasUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            form = GeneralFunctions.OnUnloaded(form) as P_SBD_4;
        }

        // Create an instance of the current form model. 
        private static P_SBD_4 form = null;
        /// <summary>
        /// The form field is static, so every instance of this dictionary reads and writes the same
        /// form.
        /// </summary>
        public P_SBD_4 ActiveForm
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

        // Create an instance of the form model. 
        private static FormModel model = null;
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
