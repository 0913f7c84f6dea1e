/*
 * Modal picker of instance numbers in form table 700, where each combo item shows the number and
 * carries text from one field of that instance. Selecting an item shows that text in BilType, or a
 * fixed placeholder when the text is empty. OK parses the selected number into the static
 * choosenMult and clears Cancel. Avbryt leaves choosenMult at 0 and Cancel true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CoreSharedResources.Dialogs;
using static WinSkattDialogs.GeneralDialogFunctions;


namespace WinSkattDialogs 
	{
	/// <summary>
	/// Interaction logic for ChooseMultNo.xaml
	/// </summary>
	public partial class ChooseMultNo : Window
		{
		#region Public Methods and Entities

		/// <summary>
		/// 0 means no choice; both Initialize and Avbryt reset it to 0.
		/// </summary>
		public static long choosenMult = 0;
		public static bool Cancel = true;

		#region Constructors

		public ChooseMultNo()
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

		/// <summary>
		/// index chooses which field supplies each item's text; only the value 2 changes it.
		/// </summary>
		public static void Open(long index)
			{

			ChooseMultNo chooseMultNoWindow = new ChooseMultNo();
			chooseMultNoWindow.Initialize(index);

			chooseMultNoWindow.ShowDialog();
			}

		private void Initialize(long index)
			{
			// använd formtabellen 700 "Bilar och körning"
			// hämta alla multnr som finns på formulär tab = 700 
			// bygg lista med multnr i gula och vita fält
			choosenMult = 0;
			long tableId = 700;
			long multNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(tableId);

			long fieldId = 700000002;
			if (index == 2)
				{
				// Gives field 700000044 instead of 700000002.
				fieldId = fieldId + 42;
				}

			// GetNextMultNoInForm returns 0 after the last instance, which ends the loop.
			while (multNo != 0)
				{
				ComboBoxItem item = new ComboBoxItem();
				item.Content = multNo;
				item.Tag = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(fieldId, multNo);
				cBoxMultNo.Items.Add(item);
				multNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(tableId, multNo);
				}

			// Preselects the first item, which raises SelectionChanged so BilType is filled at
			// once.
			cBoxMultNo.SelectedIndex = 0;
			}

		private void SelectionChanged(object sender, SelectionChangedEventArgs e)
			{
			ComboBox senderBox = sender as ComboBox;
			if (senderBox == null)
				return;

			// Tag holds the field text; when it is empty, the placeholder "Ingen bil finns" is
			// shown instead.
			string biltext = ((senderBox.SelectedItem as ComboBoxItem).Tag.ToString());
			BilType.Text = biltext != string.Empty ? biltext : "Ingen bil finns";
			}

		private void Avbryt(object sender, RoutedEventArgs e)
			{
			choosenMult = 0;
			Cancel = true;
			Close();
			}

		private void OK(object sender, RoutedEventArgs e)
			{
			int selectedMult;
			// Parses the combo box's displayed text, which is the instance number; text that is
			// not a number, or that lies outside the int range, gives 0. For example, "12" gives
			// 12.
			choosenMult = int.TryParse(cBoxMultNo.Text, out selectedMult) ? selectedMult : 0;
			Cancel = false;
			Close();
			}

		#endregion

		#endregion
		#endregion

		}
	}
