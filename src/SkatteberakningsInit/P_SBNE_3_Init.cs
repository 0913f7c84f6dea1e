/*
 * Keeps one form for a canvas in static fields. On load it derives worksheet, task and folder
 * numbers from the active root tab and has GeneralFunctions create and load the form. On unload it
 * stores the value GeneralFunctions returns.
 */
using System;
using System.Windows;
using CoreFormModel;
using CoreInfo;
using System.Windows.Controls;
using CoreCommonTypes;
using CoreMainForm;
using WorksheetInit;
using CorePrintEngine;
using CoreHelpManager;
namespace SkatteberakningsInit
{
	public partial class P_SBNE_3_Init : ResourceDictionary
	{	
		/// <summary>
		/// Static, so every instance of this class shares one model and one form.
		/// </summary>
		static FormModel model;
		static Forms.P_SBNE_3 form;
		
		public P_SBNE_3_Init()
		{
		}

		public void CanvasLoaded(object sender, RoutedEventArgs e)
		{
			TabItem activeSheet;
			String activeRootTabItemName = "";
			long folderNo;
			long worksheetNo;
			long taskNo;
			long focusedControlId = 0;

			activeSheet = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
			if (activeSheet != null)
			{
				activeRootTabItemName = activeSheet.Name;
                worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(activeRootTabItemName);
				// With offset 10, worksheet 4 gives task 4010.
				taskNo = worksheetNo * 1000 + 10;
				// A null Tag means folder 0; otherwise Tag must hold a boxed long or the unboxing
				// cast throws.
				folderNo = (activeSheet.Tag == null) ? 0 : (long) activeSheet.Tag;
				focusedControlId = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, folderNo, taskNo);

				form = GeneralFunctions.OnLoadedCreateInstance(taskNo, folderNo, form, sender) as Forms.P_SBNE_3;
				// The as-cast gives null for any other type, which skips OnLoaded.
				if (form != null)
					form = GeneralFunctions.OnLoaded(taskNo, folderNo, focusedControlId, form, sender, e) as Forms.P_SBNE_3;

            }
		}

		public void CanvasUnloaded(object sender, RoutedEventArgs e)
		{
			form = GeneralFunctions.OnUnloaded(form) as Forms.P_SBNE_3;
		}

		public Forms.P_SBNE_3 ActiveForm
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
