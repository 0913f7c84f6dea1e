/*
 * Connects the P_K4_2 dialog canvas to DLG_Functions. On load, a new template form is created from
 * the stored page, mult and field numbers and kept; on unload, it is unregistered and
 * post-processed. The context fields are static and shared by every instance, so each setter acts
 * for all of them.
 */
using System.Windows;
using System.Windows.Controls;
using CoreFormModel;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreMainForm;

namespace DLG_Init
{
	public class P_K4_2_Init : ResourceDictionary
	{
		static FormModel model = null;
		static long pageNo = 0;
		static long multNo = 0;
		static long fieldNo = 0;
		static Forms.P_K4_2 form = null;

		public P_K4_2_Init()
		{
		}

		public void CanvasLoaded(object sender, RoutedEventArgs e)
		{
			form = DLG_Functions.OnLoadedDialog(model, pageNo, multNo, fieldNo, form, sender, e) as Forms.P_K4_2;		}

		public void CanvasUnloaded(object sender, RoutedEventArgs e)
		{
			form = DLG_Functions.OnUnloadedDialog(form) as Forms.P_K4_2;		}

		public Forms.P_K4_2 ActiveForm { get { return form; } set { form = value; } }
		public FormModel Model { get { return model; } set { model = value; } }
		public long PageNo { get { return pageNo; } set { pageNo = value; } }
		public long MultNo { get { return multNo; } set { multNo = value; } }
		public long FieldNo { get { return fieldNo; } set { fieldNo = value; } }
	}
}
