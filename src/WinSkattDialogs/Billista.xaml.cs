/*
 * Shows a modal list of cars read from a text file, lets the user narrow it with a search text,
 * and on OK copies the chosen row into three fields of the active form. Open passes a control
 * number, which Initialize stores after BillistaLista has loaded the file into a DataTable bound
 * to the list. Typing in the search box sets a LIKE row filter on the table's default view. Ok
 * picks a field offset from the stored control number, writes the selected row's name, value and
 * model, and sets the static Cancel flag to false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CoreSharedResources.Dialogs;
using static WinSkattDialogs.GeneralDialogFunctions;
using WinSkattMainClass;

// Dialog for Billistan
namespace WinSkattDialogs
{
    public partial class Billista
    {
        /// <summary>
        /// Stored by Initialize. In Ok, any value other than 700000001 shifts the written field
        /// numbers by 42.
        /// </summary>
        private long controlNo;
        /// <summary>
        /// Set when the list scrolls and cleared when its selection changes. Ok uses it to ignore
        /// an OK that is not a click on the button after a scroll.
        /// </summary>
        private bool IsScrolling;
        /// <summary>
        /// Static and shared by every instance. The constructor resets it to true and only Ok sets
        /// it to false.
        /// </summary>
        public static bool Cancel = true; //Used for deciding if the dialog is canceled or not!

        #region "Constructor"
        public Billista()
        {
            // Required to initialize variables
            InitializeComponent();
            // Install zoom sensing and executing
            DialogZoomManager.Instance.Initialize(this);

            Cancel = true;
        }
        #endregion


        #region "Window initialize/close"
        /// <summary>
        /// Window Loaded
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Add this dialog to initialize manager, need for closing this dialog from another dialog
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }
        /// <summary>
        /// Sets the owner to main window
        /// </summary>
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
        /// <summary>
        /// Window is closed
        /// </summary>
        private void WindowClosed(object sender, EventArgs e)
        {
            //Uninstall zoom sensing and executing
            DialogZoomManager.Instance.Deinitialize(this);
        }
        /// <summary>
        /// Open dialog
        /// </summary>
        public static void Open(long controlNo)
        {
            Billista d = new Billista();
            d.Initialize(controlNo);
            d.ShowDialog();
        }
        /// <summary>
        /// Initialize dialog
        /// </summary>
        private void Initialize(long control)
        {
			// The table is loaded and bound before ShowDialog, so the list is filled when the
			// window appears.
			BillistaLista("Billistan");
            Sok.Focus();
            controlNo = control;
        }
        #endregion

        /// <summary>
        /// Load "Billistan" into ListView
        /// </summary>
        /// <param name="tag"></param>
        private void BillistaLista(string tag)
        {
            bool isfirstline = true;
            // Each line holds its parts separated by the ¤ character.
            string[] delimitedChars = { "¤" };

            string path;
            path = WinSkattMain.Instance.ApplicationPath;
            // With the tag "Billistan", the file is Resources\Textfiles\Billistan.txt under the
            // application path.
            path = path + "\\Resources\\Textfiles\\" + tag + ".txt";

            BilListaList.SelectionMode = SelectionMode.Single;

            DataTable bd = new DataTable("Skattekontor");
            //Columns
            string[] ColNames = new string[] { "Bil", "Year", "Value", "Model" };
            // Column order matches the four parts of a line and the indexes Ok reads back.
            object[] ColDataTypes = new object[] { typeof(string), 
                                                   typeof(Double),
                                                   typeof(Double),
                                                   typeof(string)};

            //Add Batch Columns...
            for (int c = 0; c < ColDataTypes.Length; c++)
            {
                bd.Columns.Add(ColNames[c], (Type) ColDataTypes[c]);
            }

            bd.AcceptChanges();

            List<string> Ord = new List<string>(); //Ordningsarbee
            List<string> AAr = new List<string>(); //Arsmodell
            List<string> DPris = new List<string>(); //Deflaterat pris
            List<string> LModell = new List<string>(); //Leasingmodell
            try
            {
                //Load into table
                string textline = null;
                // The true argument lets StreamReader detect the encoding from a byte order mark.
                TextReader tr = new StreamReader(path, true);
                // The flag only ends the loop: it stays true until ReadLine returns null at end of
                // file. Skipped lines use continue, so reading goes on.
                while (isfirstline)
                {
                    textline = tr.ReadLine();
                    if (textline != null)
                    {
                        // RemoveEmptyEntries drops empty parts, so a line with a blank part or
                        // fewer than four parts ends up with fewer than four parts and is skipped.
                        string[] Words = textline.Split(delimitedChars, StringSplitOptions.RemoveEmptyEntries);
                        if (Words.Length < 4) continue;
                        Ord.Add(Words[0].Trim());
                        AAr.Add(Words[1].Trim());
                        DPris.Add(Words[2].Trim());
                        LModell.Add(Words[3].Trim());
                    }
                    else
                    {
                        isfirstline = false;
                    }
                }
                tr.Close();
                tr = null;
            }
            catch (IOException e)
            {
                // A missing or unreadable file shows the exception text instead of propagating.
                // Lines read before the error are still added below, so the list may be partial or
                // empty.
                QuickMessage.Show(e.ToString());
            }

            // The four lists grow together, one entry per accepted line, so index x addresses the
            // same line in each.
            for (int x = 0; x < Ord.Count; x++)
            {
                DataRow NewRow = bd.NewRow();
                NewRow[0] = Ord[x];
                // Assigning strings to the Double columns makes the DataRow convert them, so a
                // part that is not a number raises an exception here rather than being skipped.
                NewRow[1] = AAr[x];
                NewRow[2] = DPris[x];
                NewRow[3] = LModell[x];
                bd.Rows.Add(NewRow);
            }

            Ord.Clear();
            AAr.Clear();
            DPris.Clear();
            LModell.Clear();

            // Binding the DataTable as DataContext lets TextBox_TextChanged cast it back to apply
            // the row filter.
            BilListaList.DataContext = bd;
            BilListaList.UpdateLayout();
        }

        /// <summary>
        /// Escapes a value for use inside a LIKE filter
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            // Builds a copy in which the LIKE wildcards * and % and the brackets are each wrapped
            // in brackets so they match literally. Single quotes are doubled so the value cannot
            // end the quoted string. For example, 50% becomes 50[%] and a'b becomes a''b.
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

        #region "Events - Listview handling"
        /// <summary>
        /// Sök - TextChanged
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null) return;

            string value = tb.Text;
            if (value.Length != 0)
            {
                // Matches the text anywhere in the Bil column: typing abc gives Bil LIKE'%abc%'.
                // An empty search clears the filter and shows all rows.
                string filter = "Bil LIKE'%" + EscapeLikeValue(value) + "%'";
                ((DataTable)BilListaList.DataContext).DefaultView.RowFilter = filter;
            }
            else
            {
                ((DataTable)BilListaList.DataContext).DefaultView.RowFilter = "";
            }
        }
        /// <summary>
        /// TextBox - Keydown
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return moves to the next control, and Up and Down use the limited navigation.
            // Marking the key handled stops the default handling.
            switch (e.Key)
            {
                case Key.Return:
                    {
                        //Focus next textbox
                        GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                        e.Handled = true;
                    }
                    break;
                case Key.Up:
                    {
                        //Focus previous textbox
                        GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);

                        e.Handled = true;
                    }
                    break;
                case Key.Down:
                    {
                        //Focus next textbox                       
                        GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);

                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region "Events - Buttons"
        /// <summary>
        /// Click button - OK
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            // After a scroll with no later selection change, an OK is ignored unless the pointer
            // is over Button_Ok.
            if (IsScrolling && Button_Ok.IsMouseOver == false)
            {
                return;
            }
            var SelectedRow = (DataRowView)BilListaList.SelectedItem;
            // With no row selected nothing is written, but the dialog still closes with Cancel
            // false.
            if (SelectedRow != null)
            {
                long BI = 0;
                // The fields written are 700000002 to 700000004 for control 700000001, and
                // 700000044 to 700000046 for any other control number.
                if (controlNo != 700000001)
                {
                    BI = 42;
                }
                string OrdabilVersion = SelectedRow.Row[0].ToString();
                double AModell = Convert.ToDouble(SelectedRow.Row[1]);
                double DPris = Convert.ToDouble(SelectedRow.Row[2]);
                string LModell = SelectedRow.Row[3].ToString();

                // Writes the row's Bil text, its Value as a double and its Model text to three
                // consecutive fields.
                WinSkattMain.Instance.ActiveForm.SetField(700000002L + BI, OrdabilVersion);
                WinSkattMain.Instance.ActiveForm.SetField(700000003L + BI, DPris);
                WinSkattMain.Instance.ActiveForm.SetField(700000004L + BI, LModell);
            }
            Cancel = false;
            Close();
        }
        /// <summary>
        /// Click button - Avbryt
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Closing this way leaves the form's fields untouched.
            Cancel = true;
            Close();
        }
        /// <summary>
        /// Any scroll of the list counts as scrolling until the next selection change.
        /// </summary>
        private void BilListaList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            IsScrolling = true;
        }

        private void BilListaList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsScrolling = false;
        }
        #endregion
    }
}
