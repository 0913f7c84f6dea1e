/*
 * Builds and tears down the worksheet form behind a dialog canvas. On load, DLG_Functions creates
 * the template form for a page and mult number, registers it as the main instance's active dialog
 * and initializes its controls; on unload it reverses these steps. P_K4_1_Init keeps its context
 * in static fields that all its instances share, and it stores the form that each step returns.
 */
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreMainForm;

namespace DLG_Init
{
	public class DLG_Functions
	{
		/// <summary>
		/// The model argument is not read, and the incoming activeForm is replaced by the form from
		/// CreateTemplateForm; fieldNo goes only to InitControls.
		/// </summary>
		public static WinSkattFormWorksheet OnLoadedDialog(FormModel model, long pageNo, long multNo, long fieldNo, WinSkattFormWorksheet activeForm, object sender, RoutedEventArgs e)
		{
			activeForm = WinSkattMain.Instance.CreateTemplateForm(pageNo, multNo) as WinSkattFormWorksheet;
			WinSkattMain.Instance.ActiveFormDialog = activeForm;
			activeForm.InitControls(sender, e, fieldNo);
			return activeForm;
		}

		/// <summary>
		/// Clears the active dialog before detaching control events and post-processing, then
		/// returns the same form so the caller's reference survives unload.
		/// </summary>
		public static WinSkattFormWorksheet OnUnloadedDialog(WinSkattFormWorksheet activeForm)
		{
			WinSkattMain.Instance.ActiveFormDialog = null;
			activeForm.RemoveCtrlEvents();
			activeForm.PostProcessForm();
			return activeForm;
		}
	}

	public class P_K4_1_Init : ResourceDictionary
	{
		static FormModel model = null;
		static long pageNo = 0;
		static long multNo = 0;
		static long fieldNo = 0;
		static Forms.P_K4_1 form = null;

		public P_K4_1_Init()
		{
		}

		public void CanvasLoaded(object sender, RoutedEventArgs e)
		{
			form = DLG_Functions.OnLoadedDialog(model, pageNo, multNo, fieldNo, form, sender, e) as Forms.P_K4_1;		}

		public void CanvasUnloaded(object sender, RoutedEventArgs e)
		{
			form = DLG_Functions.OnUnloadedDialog(form) as Forms.P_K4_1;		}

		public Forms.P_K4_1 ActiveForm { get { return form; } set { form = value; } }
		public FormModel Model { get { return model; } set { model = value; } }
		public long PageNo { get { return pageNo; } set { pageNo = value; } }
		public long MultNo { get { return multNo; } set { multNo = value; } }
		public long FieldNo { get { return fieldNo; } set { fieldNo = value; } }
	}
}
