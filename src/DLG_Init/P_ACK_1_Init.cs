/*
 * Keeps the P_ACK_1 dialog context in static fields and hands it to WorksheetInit.GeneralFunctions
 * when the canvas loads and unloads, keeping whatever form each call returns. Because the fields
 * are static, all instances share the same model, numbers and form. The property setters fix the
 * values that CanvasLoaded passes next; unset ones go as 0 and null.
 */
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreMainForm;
using static WinSkattDialogs.GeneralDialogFunctions;
using CoreSharedResources;
using CoreCommonTypes;


namespace DLG_Init
{
	public partial class P_ACK_1_Init
	{
		static FormModel model = null;
		static long pageNo = 0;
		static long multNo = 0;
		static long fieldNo = 0;
		static Forms.P_ACK_1 form = null;

		public P_ACK_1_Init()
		{
		}

		public void CanvasLoaded(object sender, RoutedEventArgs e)
		{
			form = WorksheetInit.GeneralFunctions.OnLoadedDialog(model, pageNo, multNo, fieldNo, form, sender, e) as Forms.P_ACK_1;		}

		public void CanvasUnloaded(object sender, RoutedEventArgs e)
		{
			// The stored form is overwritten by the unload result, which is what ActiveForm
			// returns from then on.
			form = WorksheetInit.GeneralFunctions.OnUnloadedDialog(form) as Forms.P_ACK_1;		}

		public Forms.P_ACK_1 ActiveForm { get { return form; } set { form = value; } }
		public FormModel Model { get { return model; } set { model = value; } }
		public long PageNo { get { return pageNo; } set { pageNo = value; } }
		public long MultNo { get { return multNo; } set { multNo = value; } }
		public long FieldNo { get { return fieldNo; } set { fieldNo = value; } }
	}
}
