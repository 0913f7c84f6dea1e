/*
 * Routes a form canvas's Loaded and Unloaded events through shared helpers, with one static form
 * and model shared by all instances. On load nothing happens unless a root tab is selected and the
 * sub tab's tag parses to 184000. Then the worksheet control ID, sheet ID and last focused element
 * are derived, and the stored form goes through the instance helper and, if non-null, the load
 * helper. Unloading replaces the form with what the unload helper returns.
 */
namespace FormsInit
{
	using System.Windows;
	using System.Windows.Controls;
	using CoreFormModel;
	using CoreInfo;
	using CoreEventManager;
	using EventManager = CoreEventManager.EventManager;
	using WinSkattMainClass;
	using WorksheetInit;

	#region Initialization

	/// <summary>
	/// Interaction logic for P_2196_1.xaml
	/// </summary>
	public partial class P_2196_1_Init : ResourceDictionary
	{
		#region Variables

		private static FormModel model;
		private static Forms.P_2196_1 form;

		#endregion

		#region Constructor

		public P_2196_1_Init ()
		{
        }

		#endregion

		#region CanvasLoad/Unload	

		public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
			//Hämtar den valda rotnoden tabben
			TabItem rootTab = WinSkattMain.Instance.GetRootTabItem();
			TabItem subTab = WinSkattMain.Instance.GetSubTabItem ();

			// long.Parse requires the sub tab's Tag to be non-null numeric text.
			if (rootTab != null && long.Parse (subTab.Tag.ToString ()) == 184000) {
				long wsNumber = ApplicationInfo.FormInfo.GetWorksheetNo(rootTab.Name);
				long worksheetControlID = wsNumber * 1000 + 0;
				// A null tag gives sheet 0; otherwise the tag must hold a boxed long for the cast.
				long sheetID = rootTab.Tag != null ? (long)rootTab.Tag : 0;
				long elementID = EventManager.Instance.GetLastFocusedElement(wsNumber, sheetID, worksheetControlID);

				form = GeneralFunctions.OnLoadedCreateInstance(worksheetControlID, sheetID, form, sender) as Forms.P_2196_1;
				if (form != null) {
					form = GeneralFunctions.OnLoaded(worksheetControlID, sheetID, elementID, form, sender, e) as Forms.P_2196_1;
				}
			}
		}

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
                return;

			form = GeneralFunctions.OnUnloaded(form) as Forms.P_2196_1;
        }

		#endregion

		#region Properties

		//ActiveForm-egenskapen anger vilket blankettobjekt som visas i fliken
		//enbart en flik kan vara valt samtidigt
		public Forms.P_2196_1 ActiveForm
		{
			get { return form; }
			set { form = value; }
		}
		
		public CoreFormModel.FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

		#endregion
    }

	#endregion
}
