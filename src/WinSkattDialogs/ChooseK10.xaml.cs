/*
 * Modal picker that lists each instance of form 205 by the text in its field 205000005 and returns
 * the chosen instance number through static members. Open clears multList, fills the combo box and
 * multList in step so that a combo index maps to an instance number, then shows the window. Cancel
 * starts true and only OK sets it false, so callers check Cancel before reading GetMultNo.
 */
using CoreFormModel;
using CoreSharedResources.Dialogs;
using static WinSkattDialogs.GeneralDialogFunctions;
using System;
using System.Collections.Generic;
using System.Windows;

namespace WinSkattDialogs
	{// använder GUI
	/// <summary>
	/// Interaction logic for ChooseK10.xaml
	/// </summary>
	public partial class ChooseK10 : Window
		{

		#region Public Methods and Entities

        /// <summary>
        /// Not reset by Open, so after a cancel or an empty list it still holds the previous
        /// choice, or 1 at first use.
        /// </summary>
        public static long mMultNo		= 1;
		/// <summary>
		/// Parallel to cBox.Items: entry i is the instance number of combo item i.
		/// </summary>
		private static List<long>multList = new List<long>();
        public static bool Cancel		= true;

		#region Constructors

        public ChooseK10()
            {
            this.InitializeComponent();

            // Initialisering dialogen
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);

            Cancel = true;
            }

		#endregion

		#region Event Handler Methods

		#region EventHandler

        private void WindowLoaded(object sender, RoutedEventArgs e)
            {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
            }

        private void WindowInitialized(object sender, EventArgs e)
            {
			// Owns the dialog by the main window, or by its most recently opened owned window, so
			// the dialog stacks above any dialog already open.
			if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
				Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
			else
				Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
		    }

		private void WindowClosed(object sender, System.EventArgs e)
            {
            // Destruktion dialogen
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
            }

		public static void Open()
			{

			ChooseK10 window = new ChooseK10();
			// Cleared before filling so the indexes line up with the new, empty combo box.
			multList.Clear();
			window.Initialize();

			if ( window.cBox.Items.Count > 0 )
				window.cBox.SelectedIndex = 0;

			window.ShowDialog();
			window = null;
			}

		private void Initialize()
			{
			// A returned 0 ends the walk. For example, instances 3 and 7 give items 0 and 1, with
			// multList [3, 7].
			for (long id = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(205); id != 0; id = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(205, id))
				{
				cBox.Items.Add(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(205000005, id));
				multList.Add(id);
				}
			}

		private void Avbryt(object sender, RoutedEventArgs e)
			{
			Cancel	= true;
			Close();
			}

		private void Ok(object sender, RoutedEventArgs e)
			{
			// With no selection, mMultNo keeps its old value but Cancel is still cleared.
			if ( cBox.SelectedItem != null )
				mMultNo			= multList[cBox.SelectedIndex];

			Cancel				= false;
			Close();
			}

		public static long GetMultNo()
			{
			return mMultNo;
			}

		#endregion
		#endregion

		#endregion
		}
	}
