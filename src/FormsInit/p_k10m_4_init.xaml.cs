/*
 * Drives the P_K10M_4 form through GeneralFunctions as its canvas loads and unloads. Loading goes
 * ahead only when a root tab exists and the sub tab's Tag parses to 211015. It then builds a GUI
 * id from the worksheet number, looks up the last focused element, and calls
 * OnLoadedCreateInstance before OnLoaded. Unloading calls OnUnloaded unless
 * GuideInstallningar.isDialogOpen is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CoreEventManager;
using EventManager = CoreEventManager.EventManager;
using CoreFormModel;
using CoreInfo;
using Forms;
using WorksheetInit;
using WinSkattMainClass;

using Microsoft.Win32;
using ActiproSoftware.Windows.Controls.Ribbon;
using CoreUtilities;
using CoreFileSerializer;
using CoreConversionManager;
using CorePrintEngine;


namespace FormsInit
{
    /// <summary>
    /// Interaction logic for p_k10m_4.xaml
    /// </summary>
    public partial class P_K10M_4_Init : ResourceDictionary
    {
        #region Members declaration

        /// <summary>
        /// Both fields are static, so all instances of this class share one model and one form
        /// through the properties below.
        /// </summary>
        private static FormModel model;
        private static P_K10M_4 form;

		#endregion

		#region Properties
		public P_K10M_4 ActiveForm
        {
            set{ form = value; }
            get { return form; }


        }
        public FormModel Model
        {
            set { model = value; }
            get { return model; }
        }

		#endregion
		#region Constructor

		public P_K10M_4_Init()
        {
            
        }
       

        #endregion
        #region Events
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem pTabItem = WinSkattMain.Instance.GetRootTabItem();
            TabItem sTabItem = WinSkattMain.Instance.GetSubTabItem();

            if (pTabItem != null)
            {
                // The sub tab and its Tag must be non-null and numeric, or this throws. Any other
                // form id returns with the stored form left untouched.
                long formId = Int64.Parse(sTabItem.Tag.ToString());
                if (formId != 211015) { return; }

                long worksheetId = ApplicationInfo.FormInfo.GetWorksheetNo(pTabItem.Name);
                // Example: a worksheet number of 211 gives 211 * 1000 + 15 = 211015.
                long guiId = worksheetId * 1000 + 15;
                // When set, the Tag must hold a boxed long; any other boxed type throws
                // InvalidCastException.
                long recordId = pTabItem.Tag != null ? (long)pTabItem.Tag : 0;

                long lastFocusedElement = EventManager.Instance.GetLastFocusedElement(worksheetId, recordId, guiId);

                // If the result is not a P_K10M_4, form becomes null and OnLoaded is skipped.
                form = GeneralFunctions.OnLoadedCreateInstance(guiId, recordId, form, sender) as P_K10M_4;
                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(guiId, recordId, lastFocusedElement, form, sender, e) as P_K10M_4;
                }

            }
        }

        #endregion

        #region Events
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
		    // While the dialog is open, the stored form is kept as it is.
		    if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen) return;

		    form = GeneralFunctions.OnUnloaded(form) as P_K10M_4;
		}
		#endregion

	}
}
