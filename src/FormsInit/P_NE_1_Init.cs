/*
 * Ties the P_NE_1 form to canvas load and unload events via GeneralFunctions, keeping it in a
 * static field that every instance shares; load derives ids from the current tabs before calling
 * in.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CoreInfo;
using CoreFormModel;
using WorksheetInit;
using Forms;
using WinSkattMainClass;
using WinSkatt.Guides.VerktygInstallningar;

namespace FormsInit
{
	/// <summary>
    /// Interaction logic for P_NE_1_Init.xaml
    /// </summary>
    public partial class P_NE_1_Init:ResourceDictionary
    {
		private static FormModel model;
		private static P_NE_1 form;

		public P_NE_1 ActiveForm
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

		public P_NE_1_Init()
		{
		}

		public void CanvasLoaded(object sender, RoutedEventArgs e)
		{
			TabItem rootTb = WinSkattMain.Instance.GetRootTabItem();
			TabItem subTb = WinSkattMain.Instance.GetSubTabItem();
			// Acts only when the sub tab's Tag text parses to 187000; non-numeric text throws.
			if (rootTb != null && long.Parse(subTb.Tag.ToString()) == 187000)
			{
				long frmNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTb.Name);
				// Example: worksheet number 12 gives form id 12000.
				long formID = (frmNo * 1000);

				// Null root Tag means row 0; otherwise the Tag must be a boxed long.
				long rowId = (rootTb.Tag != null) ? (long)rootTb.Tag : 0;
				long lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(frmNo, rowId, formID);

				// A non-P_NE_1 result becomes null via as, skipping OnLoaded.
				form = GeneralFunctions.OnLoadedCreateInstance(formID, rowId, form, sender) as P_NE_1;
				if (form != null)
				{
					form = GeneralFunctions.OnLoaded(formID, rowId, lastFocusedElement, form, sender, e) as P_NE_1;
				}
			}
		} //CanvasLoaded

		public void CanvasUnloaded(object sender, RoutedEventArgs e)
		{
			// While true, the form stays set and OnUnloaded is skipped.
			if (GuideInstallningar.isDialogOpen)
				return;

			form = GeneralFunctions.OnUnloaded(form) as P_NE_1;
		} //CanvasUnloaded
	}
}
