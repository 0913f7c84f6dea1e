/*
 * Loads a list of entries from a text file in the application's resource folder into a DataTable
 * that is bound to a list control. Typing in a search box filters the list by name. On opening,
 * the entry whose name matches the value stored in a current-user registry key is preselected.
 * Pressing OK stores the selected row's four columns under separate registry subkeys and clears
 * Cancel. A scroll flag keeps OK from acting right after the list has scrolled, unless the pointer
 * is over the OK button.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;

using Microsoft.Win32;

using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using CoreFormModel;
using CoreUtilities;

using WinSkattMainClass;
using CommonWinSkattFunctions;

/* String values, Do not remove this comments !!
CoreStrings BEGIN
CoreStrings END
CoreErrors BEGIN
CoreErrors END */

namespace WinSkattDialogs
{
	public partial class SkattekontorADB : Window
	{
		public static bool Cancel = true;

		/// <summary>
		/// Holds every loaded entry; the list's DataContext points to it, and filtering goes
		/// through its DefaultView.
		/// </summary>
		private DataTable tmpAccountDataTable;
		/// <summary>
		/// Set by any scroll of the list and cleared by a selection change; Ok reads it.
		/// </summary>
		private bool IsScrolling = false;

		public SkattekontorADB()
		{
			InitializeComponent();
			GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
			Cancel = true;
		}

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			CoreDialogFunctions.DialogInitializeManager.Add(this);
		}

		private void WindowInitialized(object sender, EventArgs e)
		{
			if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
			{
				Owner = WinSkattMain.Instance.MainWindow;
			}
			else
			{
				Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
			}
		}

		private void WindowClosed(object sender, EventArgs e)
		{
			GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
		}

		public static void Open()
		{
			SkattekontorADB NewForm = new SkattekontorADB();
			NewForm.Initialize();
			NewForm.ShowDialog();
		}

		private void Initialize()
		{
			// Must run first, because the loop below indexes tmpAccountDataTable.
			SkatteKontorsLista();

			valtKontor.Text = GetRegValue(@"Software\BL\BL Skatt\BL Skatt besk 2017\skattekontor\namn", "namn");

			if (valtKontor.Text.Length != 0)
			{
				// The loop does not break, so if several rows share the stored name the last one
				// becomes selected.
				for (int i = 0; i < tmpAccountDataTable.Rows.Count; i++)
				{
					if (tmpAccountDataTable.Rows[i][0].ToString().Trim() == valtKontor.Text)
					{
						SkattekontorList.SelectedIndex = i;
					}
				}
			}
			Sok.Focus();
		}

		private void SkatteKontorsLista()
		{
			bool next = true;
			string[] DELIMITER_COLUMN = { "¤" };
			string XmlFilePath = WinSkattMain.Instance.ApplicationPath;
			XmlFilePath = XmlFilePath + @"\Resources\Textfiles\SkattekontorADB.txt";

			SkattekontorList.SelectionMode = SelectionMode.Single;
			tmpAccountDataTable = new DataTable("Skattekontor");
			var columns = new string[] { "Name", "GataBox", "Postadress", "ID" };
			var types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(string) };
			for (int i = 0; i < types.Length; ++i)
				tmpAccountDataTable.Columns.Add(columns[i], types[i]);
			tmpAccountDataTable.AcceptChanges();

			List<String> Name1 = new List<String>();
			List<String> Name2 = new List<String>();
			List<String> Name3 = new List<String>();
			List<String> Name4 = new List<String>();

			try
			{
				String line = null;
				TextReader reader;

				// The second argument lets StreamReader detect the encoding from a byte order
				// mark.
				reader = new StreamReader(XmlFilePath, true);
				while (next)
				{
					line = reader.ReadLine();
					if (line != null)
					{
						// A line with fewer than five non-empty parts is skipped.
						String[] SplitLine = line.Split(DELIMITER_COLUMN, StringSplitOptions.RemoveEmptyEntries);
						if (SplitLine.Length < 5) continue;
						Name1.Add(SplitLine[0].Trim());
						Name2.Add(SplitLine[1].Trim());
						// Parts two and three are joined with a space to form the postal address
						// column. For example, "A¤B¤111 22¤C¤7" gives Name "A", GataBox "B",
						// Postadress "111 22 C" and ID "7". Because empty parts are removed, an
						// empty field shifts the later fields left.
						Name3.Add((SplitLine[2].Trim() + " " + SplitLine[3].Trim()).Trim());
						Name4.Add(SplitLine[4].Trim());
					}
					else
					{
						next = false;
					}
				}

				reader.Close();
				reader = null;
			}
			catch (IOException ex)
			{
				// Only IOException is caught; lines collected before the failure still become rows
				// below.
				QuickMessage.Show(ex.ToString());
			}
			// Rows are added only after reading ends, so the four lists stay index-aligned, with
			// one entry per accepted line.
			for (int i = 0; i < Name1.Count; ++i)
			{
				var rows = tmpAccountDataTable.NewRow();

				rows[0] = Name1[i];
				rows[1] = Name2[i];
				rows[2] = Name3[i];
				rows[3] = Name4[i];
				tmpAccountDataTable.Rows.Add(rows);
			}
			Name1.Clear();
			Name2.Clear();
			Name3.Clear();

			SkattekontorList.DataContext = tmpAccountDataTable;
			SkattekontorList.UpdateLayout();
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			var tb = sender as TextBox;
			if (tb == null) return;

			string txtVal = tb.Text;

			// Brackets, asterisk and percent are wrapped in brackets so the RowFilter LIKE treats
			// them literally, and a quote is doubled so it cannot end the string literal. For
			// example, O'Ha* becomes Name LIKE'%O''Ha[*]%'.
			if (txtVal.Length != 0)
			{
				var escaped = new StringBuilder();
				foreach (char c in txtVal)
				{
					if (c == '[' || c == ']' || c == '*' || c == '%')
						escaped.Append('[').Append(c).Append(']');
					else if (c == '\'')
						escaped.Append("''");
					else
						escaped.Append(c);
				}
				string txtSearch = "Name LIKE'%" + escaped.ToString() + "%'";
				((DataTable)SkattekontorList.DataContext).DefaultView.RowFilter = txtSearch;
			}
			else
			{
				((DataTable)SkattekontorList.DataContext).DefaultView.RowFilter = "";
			}
		}

		private string GetRegValue(string subKey, string key)
		{
			ModifyRegistry reg = new ModifyRegistry();
			reg.BaseRegistryKey = Registry.CurrentUser;
			reg.SubKey = subKey;

			// A missing value becomes an empty string, which lets Initialize test Length instead
			// of checking for null.
			if (reg.Read(key) == null)
			{
				return "";
			}
			else
			{
				return reg.Read(key);
			}
		}

		private void SetRegValue(ModifyRegistry reg, string subkey, string key, string value)
		{
			// The subkey is set on the caller's reg object before each write, so one object can
			// serve all four subkeys.
			reg.SubKey = subkey;
			reg.Write(key, value);
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Return:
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
			// Ignores OK when the list has scrolled since the last selection change, unless the
			// pointer is over the OK button.
			if (IsScrolling && !Button_Ok.IsMouseOver) return;

			var SelectedRow = (DataRowView)SkattekontorList.SelectedItem;
			ModifyRegistry reg = new ModifyRegistry();
			reg.BaseRegistryKey = Registry.CurrentUser;

			// With nothing selected the dialog still closes with Cancel false but writes no
			// registry values.
			if (SelectedRow != null)
			{
				SetRegValue(reg, @"Software\BL\BL Skatt\BL Skatt besk 2017\skattekontor\namn", "namn", SelectedRow.Row[0].ToString());
				SetRegValue(reg, @"Software\BL\BL Skatt\BL Skatt besk 2017\skattekontor\adress", "adress", SelectedRow.Row[1].ToString());
				SetRegValue(reg, @"Software\BL\BL Skatt\BL Skatt besk 2017\skattekontor\postadress", "postadress", SelectedRow.Row[2].ToString());
				SetRegValue(reg, @"Software\BL\BL Skatt\BL Skatt besk 2017\skattekontor\id", "id", SelectedRow[3].ToString());
			}
			Cancel = false;
			Close();
		}

		private void Avbryt(object sender, RoutedEventArgs e)
		{
			Cancel = true;
			Close();
		}

		private void SkattekontorList_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
		{
			IsScrolling = true;
		}

		private void SkattekontorList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			IsScrolling = false;
		}
	}
}
