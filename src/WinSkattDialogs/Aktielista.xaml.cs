/*
 * Shows a modal, filterable list of securities read from a text file and leaves the chosen row's
 * designation, price, dividend, type and ISIN in static fields for the caller. Open builds the
 * window, loads the table and blocks in ShowDialog. Typing in the search box narrows the list by
 * name prefix, and Ok copies the selected row and clears Cancel. SearchDataTable does the same
 * lookup without a window: it rereads the file and takes the first prefix match into the same
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO;
using System.Data;
using Microsoft.Win32;
using static WinSkattDialogs.GeneralDialogFunctions;
using WinSkattMainClass;
using CoreSharedResources.Dialogs;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using DialogZoomManager = WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager;

namespace WinSkattDialogs
{
	/// <summary>
	/// Interaction logic for Aktielista.xaml
	/// </summary>
	public partial class Aktielista : Window
	{
		/// <summary>
		/// These static results are read after Open returns. Each new window resets Cancel to true,
		/// and within this class only Ok with a selected row sets it false.
		/// </summary>
		public static bool Cancel = true;
		public static String Beteckning = "";
		public static String Typ = "";
		public static String ISIN = "";
		public static String Kurs = "";
		public static String Utdelning = "";
		/// <summary>
		/// Set by a scroll and cleared by a selection change. While it is set, Ok returns without
		/// closing unless the pointer is over Button_Ok.
		/// </summary>
		bool IsScrolling = false;
		private bool _ShowHideColumns = false;


		/// <summary>
		/// Initializes a new instance of the <see cref="Aktielista"/> class.
		/// </summary>
		public Aktielista()
		{
			this.InitializeComponent();
			
			DialogZoomManager.Instance.Initialize(this);
			Cancel = true;
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			DialogInitializeManager.Add(this);
		}

		private void WindowInitialized(object sender, EventArgs e)
		{
			// The dialog is owned by the main window, or by the last of the main window's owned
			// windows when there are any.
			if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
			{
				this.Owner = WinSkattMain.Instance.MainWindow;
			}
			else
			{
				this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[(WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1)];
			}
		}

		private void WindowClosed(object sender, EventArgs e)
		{
			DialogZoomManager.Instance.Deinitialize(this);
		}

		public static void Open(bool showKurser)
		{
			Aktielista win = new Aktielista();
			win.Initialize(showKurser);
			win.ShowDialog();
		}

		private void Initialize(bool showKurser)
		{
			_ShowHideColumns = showKurser;

			this.InitAktieLista();
            Sok.Focus();
		}

		private void RadioButton_Click(object sender, RoutedEventArgs e)
		{
			RadioButton btn = sender as RadioButton;
			// Only a DataTable held in ItemsSource is cleared and detached. The reload that
			// follows reads the same Aktie file into DataContext.
			if (AktieList.ItemsSource is DataTable)
			{
				(AktieList.ItemsSource as DataTable).Rows.Clear();
				AktieList.ItemsSource = null;
			}

			if (btn == null) 
				return;
			
			this.InitAktieLista();
		}

		public static DataTable GetAktieLista()
		{
			// The file name is fixed, so every call reads
			// ApplicationPath\Resources\Textfiles\Aktie.txt into a new table with five string
			// columns.
			string typ = "Aktie";
			string str = null;
			char COMMA = '\xa4';
			string[] seperator = new string[] { COMMA.ToString() };
			bool flag = true;
			string path = WinSkattMain.Instance.ApplicationPath;
			path = path + @"\Resources\Textfiles\" + typ + ".txt";
			DataTable table = new DataTable("AktieList");
			string[] strArray2 = new string[] { "Beteckning", "Slutkurs", "Utdelning", "Typ", "ISIN" };
			Type[] typeArray = new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) };

			for (int i = 0; i < typeArray.Length; i++)
			{
				table.Columns.Add(strArray2[i], typeArray[i]);
			}
			table.AcceptChanges();
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			List<string> list3 = new List<string>();
			List<string> list4 = new List<string>();
			List<string> list5 = new List<string>();
			try
			{
				str = null;
				TextReader reader = new StreamReader(path, true);
				while (flag)
				{
					str = reader.ReadLine();
					if (str != null)
					{
						// Empty fields are removed. A line with fewer than five non-empty fields
						// is skipped.
						string[] strArray3 = str.Split(seperator, StringSplitOptions.RemoveEmptyEntries);
						// Because empty fields vanish before indexing, the remaining values shift
						// left. For example, six fields A, 1, (empty), 2, Aktie, SE1 still load,
						// as Beteckning A, Slutkurs 1, Utdelning 2, Typ Aktie and ISIN SE1.
						if (strArray3.Length < 5)
							continue;
						// Fields map in file order to Beteckning, Slutkurs, Utdelning, Typ and
						// ISIN; anything after the fifth field is ignored.
						list.Add(strArray3[0].Trim());
						list4.Add(strArray3[1].Trim());
						list5.Add(strArray3[2].Trim());
						list2.Add(strArray3[3].Trim());
						list3.Add(strArray3[4].Trim());
					}
					else
					{
						flag = false;
					}
				}
				reader.Close();
				reader = null;
			}
			catch (IOException exception)
			{
				// A missing file or read error shows the exception text. Lines read before the
				// error still become rows, so the table may be empty or partial.
				QuickMessage.Show(exception.ToString());
			}
			for (int j = 0; j < list.Count; j++)
			{
				DataRow row = table.NewRow();
				row[0] = list[j];
				row[1] = list4[j];
				row[2] = list5[j];
				row[3] = list2[j];
				row[4] = list3[j];
				table.Rows.Add(row);
			}
			list.Clear();
			list2.Clear();
			list3.Clear();
			list4.Clear();
			list5.Clear();
			return table;
		}

		public void InitAktieLista()
		{
			AktieList.SelectionMode = SelectionMode.Single;
			AktieList.DataContext = GetAktieLista();

			this.ShowHideColumns();

			AktieList.UpdateLayout();
		}

		private void ShowHideColumns()
		{
			if (_ShowHideColumns == true)
			{
				this.slutKurs.Width = 65;
				this.utdelning.Width = 50;
				this.beteckning.Width = 165; //algoritmen klarar inte origninalstorleken för columnerna
				this.typ.Width = 175;
			}
			else
			{
				// Zero width hides the price and dividend columns, while the name and type columns
				// keep the widths they already have.
				this.slutKurs.Width = 0;
				this.utdelning.Width = 0;
			}
		}

		private static string EscapeLikeValue(string value)
		{
			if (value == null)
				return "";

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (char c in value)
			{
				// In a DataColumn LIKE pattern these characters are bracketed so they match
				// literally, and a single quote is doubled so it stays inside the string literal.
				// For example, A*B's becomes A[*]B''s, and null becomes empty.
				if (c == '*' || c == '%' || c == '[' || c == ']')
					sb.Append('[').Append(c).Append(']');
				else if (c == '\'')
					sb.Append("''");
				else
					sb.Append(c);
			}
			return sb.ToString();
		}


		public static bool SearchDataTable(String namn)
		{
			DataTable dt1 = GetAktieLista();
			// Matches names that start with namn; DataTable string comparison is case-insensitive
			// by default.
			String search = "Beteckning LIKE '" + EscapeLikeValue(namn) + "%'";
			DataRow[] dr = dt1.Select(search, "");
			Beteckning = "";
			Typ = "";
			ISIN = "";
			Kurs = "";
			Utdelning = "";

			// Only the first matching row is copied before returning true. With no match, the
			// fields stay empty and the result is false.
			foreach (DataRow drow in dr)
			{
				Beteckning = drow[0].ToString();
				Kurs = drow[1].ToString();
				Utdelning = drow[2].ToString();
				Typ = drow[3].ToString();
				ISIN = drow[4].ToString();
				return true;
			}
			return false;
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			if (textBox == null)
				return;

			String txt = textBox.Text;

			if (txt.Length != 0)
			{
				try
				{
					((DataTable)AktieList.DataContext).DefaultView.RowFilter = "Beteckning Like '" + EscapeLikeValue(txt) + "%'";
				}
				catch (System.Exception)
				{
					// Clearing the text raises TextChanged again with an empty string, and that
					// call also clears the filter.
					textBox.Text = "";
					((DataTable)AktieList.DataContext).DefaultView.RowFilter = "";
				}
			}
			else
			{
				((DataTable)AktieList.DataContext).DefaultView.RowFilter = "";
			}
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter moves to the next control, and Up and Down move through the limited order.
			// Marking these keys handled keeps them from the focused control; other keys pass
			// through.
			switch (e.Key)
			{
				case Key.Enter:
					GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
					e.Handled = true;
					break;
				case Key.Up:
					GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
					e.Handled = true;
					break;
				case Key.Down:
					GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
					e.Handled = true;
					break;
			}
		}

		private void Ok(object sender, RoutedEventArgs e)
		{
			if (IsScrolling == true && Button_Ok.IsMouseOver == false)
				return;

			DataRowView drv = (DataRowView)AktieList.SelectedItem;
			if (drv != null)
			{
				// With no row selected, Cancel stays true.
				Beteckning = drv.Row[0].ToString();
				Kurs = drv.Row[1].ToString();
				Utdelning = drv.Row[2].ToString();
				Typ = drv.Row[3].ToString();
				ISIN = drv.Row[4].ToString();
				Cancel = false;
			}

			this.Close();
		}

		private void Avbryt(object sender, RoutedEventArgs e)
		{
			Cancel = true;
			this.Close();
		}

		private void AktieLista_ScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			IsScrolling = true;
		}

		private void AktieLista_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			IsScrolling = false;
		}
	}
}
