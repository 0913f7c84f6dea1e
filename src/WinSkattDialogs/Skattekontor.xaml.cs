/*
 * Shows a modal picker of tax offices and hands the chosen office back through static fields that
 * the caller reads after Open returns. Open builds the window, loads the default list and blocks
 * in ShowDialog. Each radio button click loads another list from a text file, whose name comes
 * from the button's Tag. Rows go into a DataTable that the list is bound to, and the search box
 * narrows it with a row filter on the Name column. Ok copies the selected row into Namn, GataBox
 * and Postadress, and clears Cancel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Input;
using System;

using CoreSharedResources.Dialogs;
using WinSkattMainClass;

namespace WinSkattDialogs
{
  public partial class Skattekontor : Window
  {
    /// <summary>
    /// Reset to true in the constructor, so a close by any path other than Ok reports a cancel; the
    /// three string fields are not reset and keep their last values.
    /// </summary>
    public static bool Cancel = true;
    public static string Namn = "";
    public static string GataBox = "";
    public static string Postadress = "";

    /// <summary>
    /// Set by a scroll and cleared by a selection change; Ok reads it.
    /// </summary>
    private bool IsScrolling;
    public Skattekontor()
    {
      this.InitializeComponent();
      GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
      Cancel = true;
    }

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
      CoreDialogFunctions.DialogInitializeManager.Add(this);
    }

    /// <summary>
    /// Owner is the main window, or the last entry of its OwnedWindows when there are any.
    /// </summary>
    void WindowInitialized(object sender, System.EventArgs e)
    {
      if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
        this.Owner = WinSkattMain.Instance.MainWindow;
      else
        this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
    }

    void WindowClosed(object sender, System.EventArgs e)
    {
      GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
    }

    public static void Open()
    {
      Skattekontor win = new Skattekontor();
      win.Initialize();
      win.ShowDialog();
    }

    private void Initialize()
    {
      SkatteKontorsLista("Skattakontor", "Skattekontor1");
      Sok.Focus();
    }

    private void RadioButton_Click(object sender, RoutedEventArgs e)
    {
      RadioButton rb = sender as RadioButton;
      // Empties the table behind the list and drops the binding before the next file is loaded.
      DataTable dt = SkattekontorList.ItemsSource as DataTable;
      if (dt != null)
      {
        dt.Rows.Clear();
        SkattekontorList.DataContext = null;
      }
      if (rb == null)
        return;

      SkatteKontorsLista(rb.Name, rb.Tag.ToString());
    }

    private void SkatteKontorsLista(string kontor, string tag)
    {
      bool bContinue = true;
      // The field separator for each line of the text file.
      String[] sep = { "¤" };

      string zFilename = WinSkattMain.Instance.ApplicationPath;
      // The path is the application folder plus Resources\Textfiles\<tag>.txt, with the tag taken
      // from the clicked radio button.
      zFilename += "\\Resources\\Textfiles\\" + tag + ".txt";
      SkattekontorList.SelectionMode = SelectionMode.Single;
      // Create all necessary DataTable columns    ---------
      DataTable dt = new DataTable("Skattekontor");
      string[] colname = { "Name", "GataBox", "Postadress" };
      object[] coltype = { typeof(string), typeof(string), typeof(string) };
      for (int i = 0; i < coltype.Length; i++)
        dt.Columns.Add(colname[i], (Type)coltype[i]);
      dt.AcceptChanges();

      List<string> Kontor = new List<string>();
      List<string> Box = new List<string>();
      List<string> PostAdress = new List<string>();

      try
      {
        string zRecord = null;
        // The second argument lets StreamReader choose the encoding from a byte order mark.
        System.IO.TextReader tr = new StreamReader(zFilename, true);
        while (bContinue)
        {
          // read record from disk file
          zRecord = tr.ReadLine();
          if (zRecord != null)
          {
            // Empty fields are removed before the count, so "A¤¤B¤C" gives three words and is kept
            // as A, B, C; fields after the third are ignored.
            string[] words = zRecord.Split(sep, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 3)
              continue;
            Kontor.Add(words[0].Trim());
            Box.Add(words[1].Trim());
            PostAdress.Add(words[2].Trim());
          }
          else
            bContinue = false;
        }
        tr.Close();
        tr = null;
      }
      catch (IOException ioe)
      {
        QuickMessage.Show(ioe.ToString());
      }

      for (int i = 0; i < Kontor.Count; i++)
      {
        DataRow newRow = dt.NewRow();
        newRow[0] = Kontor[i];
        newRow[1] = Box[i];
        newRow[2] = PostAdress[i];

        dt.Rows.Add(newRow);
      }
      Kontor.Clear();
      Box.Clear();
      PostAdress.Clear();

     
      // The table is bound through DataContext, which the search filter reads back.
      SkattekontorList.DataContext = dt;
      SkattekontorList.UpdateLayout();
    }

    private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
      TextBox tb = sender as TextBox;
      if (tb == null)
        return;

      string sVal = tb.Text;
      if (sVal.Length > 0)
      {
        // Matches the text anywhere in Name, for example "Syd" gives the filter Name LIKE'%Syd%';
        // empty text clears the filter and shows every row.
        string columnName = "Name LIKE'%" + EscapeLikeValue(sVal) + "%'";
        (SkattekontorList.DataContext as DataTable).DefaultView.RowFilter = columnName;
      }
      else
        (SkattekontorList.DataContext as DataTable).DefaultView.RowFilter = "";
    }

    /// <summary>
    /// Makes user text literal in a DataView LIKE pattern: each wildcard or bracket is wrapped in
    /// brackets and each quote is doubled, so "50%" becomes "50[%]" and "O'Hara" becomes "O''Hara".
    /// </summary>
    private static string EscapeLikeValue(string value)
    {
      StringBuilder sb = new StringBuilder(value.Length);
      foreach (char c in value)
      {
        switch (c)
        {
          case '*':
          case '%':
          case '[':
          case ']':
            sb.Append('[').Append(c).Append(']');
            break;
          case '\'':
            sb.Append("''");
            break;
          default:
            sb.Append(c);
            break;
        }
      }
      return sb.ToString();
    }

    private void TextBox_KeyDown(object sender, KeyEventArgs e)
    {
      // Return moves focus to the next control, and Up and Down step within a limited range;
      // marking the key handled stops the default behavior.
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
        default:
          break;
      }
    }

    private void Ok(object sender, RoutedEventArgs e)
    {
      // When the list has scrolled since the last selection change, Ok goes ahead only while the
      // pointer is over Button_Ok, and is otherwise ignored.
      if (IsScrolling)
        if (Button_Ok.IsMouseOver == false)
          return;

      DataRowView drv = (DataRowView)SkattekontorList.SelectedItem;
      // With no selection Cancel is still cleared, and the three result fields keep whatever they
      // held before.
      if (drv != null)
      {
        Namn = drv.Row[0].ToString();
        GataBox = drv.Row[1].ToString();
        Postadress = drv.Row[2].ToString();
      }
      Cancel = false;
      this.Close();
    }

    private void Avbryt(object sender, RoutedEventArgs e)
    {
      Cancel = true;
      this.Close();
    }

    private void SkattekontorList_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
      this.IsScrolling = true;
    }
    private void SkattekontorList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      this.IsScrolling = false;
    }
  }
}
