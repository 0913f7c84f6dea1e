/*
 * Lets the user pick a security by name and delete it, together with its matching transaction
 * rows. Open builds the dialog, and Initialize makes sure the "Vardepapper" table exists before
 * filling the name combo box. Picking a name fills TYPCURRENT and ISINCURRENT from the first
 * matching row. The OK handler then runs DeleteTransactions against the TableModel tables. Every
 * filter string is built through EscapeLikeValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for TaBortVardepapper.xaml
    /// </summary>
    public partial class TaBortVardepapper : Window
    {
        /// <summary>
        /// Both tables are fetched from TableModel again at each use, so these fields only hold the
        /// latest lookup.
        /// </summary>
        DataTable VardepapperTable = null;
        DataTable TransaktionerTable = null;
        public TaBortVardepapper()
        {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }
        //*************************************************
        // WINDOW LOADED
        //*************************************************
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
        CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// Stacks this dialog over the most recently owned window of the main window, or over the
        /// main window itself when it owns none.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
          System.Windows.Window mainWindow = WinSkattMain.Instance.MainWindow;
          if (mainWindow.OwnedWindows.Count > 0)
              Owner = mainWindow.OwnedWindows[mainWindow.OwnedWindows.Count - 1];
          else
              Owner = mainWindow;
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        //********************************************
        // STATIC EVENT HANDLER WHEN MODAL DIALOG IS
        // BEING ACTIVATED
        //********************************************
        static public void Open()
        {
            // Initialize runs before ShowDialog so the combo box is already filled when the dialog
            // appears; ShowDialog blocks until the dialog closes.
            TaBortVardepapper TABortVardepapperLayout = new TaBortVardepapper();
            TABortVardepapperLayout.Initialize();
            TABortVardepapperLayout.ShowDialog();
        }

        //***************************************
        // INITIALIZE
        //***************************************
        void Initialize()
        {
            // Creating the tables when "Vardepapper" is missing lets LoadBetackningComboBox read
            // it right after.
            if(WinSkattMain.Instance.TableModel.GetTable("Vardepapper")==null)
                WinSkattMain.Instance.CreateVardePapperTables();
            LoadBetackningComboBox();
        }

        /// <summary>
        /// Adds one item per distinct value of column 0. The rows come back sorted by Namn, and a
        /// row is skipped only when its key equals the previous one, so duplicates are dropped only
        /// when adjacent. For example, keys A, A, B give the items A and B. A non-empty argument
        /// selects that name afterwards.
        /// </summary>
        void LoadBetackningComboBox(String betackning="")
        {
            String prev = "";
            BETECKNINGCURRENT.Items.Clear();
            ComboBoxItem item = new ComboBoxItem();
            VardepapperTable = WinSkattMain.Instance.TableModel.GetTable("Vardepapper");
            foreach (DataRow row in VardepapperTable.Select("", "Namn ASC"))
            {
                String key = row[0].ToString();
                if (key != prev)
                {
                    item = new ComboBoxItem();
                    item.Content = key;
                    BETECKNINGCURRENT.Items.Add(item);
                    prev = key;
                }
            }
            BETECKNINGCURRENT.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Content",System.ComponentModel.ListSortDirection.Ascending));
            if(betackning != "")
                BETECKNINGCURRENT.SelectedValue = betackning;
        }

        //***************************************
        // Escapes a value used in a LIKE filter
        //***************************************
        static String EscapeLikeValue(String value)
        {
            if (value == null)
                return "";
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    sb.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    sb.Append("''");
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        private void NamnChanged(object sender, SelectionChangedEventArgs e)
        {
            // When no row has the chosen name, the type and code fields keep their old text.
            if (BETECKNINGCURRENT.SelectedItem != null)
            {
                String value = (BETECKNINGCURRENT.SelectedItem as ComboBoxItem).Content.ToString();
                VardepapperTable = WinSkattMain.Instance.TableModel.GetTable("Vardepapper");
                String expression = "Namn LIKE '" + EscapeLikeValue(value) + "'";
                DataRow[] rows = VardepapperTable.Select(expression, "");
                if (rows.Length > 0)
                {
                    TYPCURRENT.Text = rows[0][1].ToString();
                    ISINCURRENT.Text = rows[0][2].ToString();
                }
            }
        }

        //***************************************
        // DeleteTransaction
        //***************************************
        private bool DeleteTransactions()
        {
          TransaktionerTable = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
          // Transactions are matched by name and code only, while the later Vardepapper delete
          // also matches on Typ.
          String expression = "Namn LIKE '" + EscapeLikeValue(BETECKNINGCURRENT.Text) + "' AND IsInkod LIKE '" + EscapeLikeValue(ISINCURRENT.Text) + "'";
          DataRow[] rows = TransaktionerTable.Select(expression, "");
          String LastDepa = "";
          // The loop stops at the first row whose column 9 differs from the previous row. For
          // example, the values D1, D1, D2 set MultipleDepaws on the third row.
          bool MultipleDepaws = false;
          bool FirstTime = true;
          foreach (DataRow row in rows)
          {
              if ((LastDepa != "") && (LastDepa != row[9].ToString()))
              {
                  MultipleDepaws = true;
                  break;
              }
              LastDepa = row[9].ToString();

              // The share count is looked up with the percent sign removed from the depot value.
              // Once the user answers Yes, FirstTime stops any further asking.
              if ((WinSkattMain.Instance.GetNoOfShares(BETECKNINGCURRENT.Text, WinSkattMain.GetDepaWithOutProcentSign(LastDepa), "", "") > 0.0) && (FirstTime))
              {
                    QuickMessage.ReturnValue result = QuickMessage.Show("Värdepapperet du valt har fortfarande ett aktuellt antal, vill du ändå ta bort det ?", "Ta bort", QuickMessage.Type.YesNo, QuickMessage.Image.Blank, false, "");
                    if (result == QuickMessage.ReturnValue.No)
                    {
                        // Declining clears the fields and leaves every row in place.
                        BETECKNINGCURRENT.Text = "";
                        TYPCURRENT.Text = "";
                        ISINCURRENT.Text = "";
                        return true;
                    }
                    FirstTime = false;
              }
          }
      
          // This second confirmation is shown only when the rows span more than one depot; No
          // leaves the fields filled.
          if ((MultipleDepaws)&&(QuickMessage.Show("Du tar nu bort detta värdepapper i alla depåer, vill du ändå fortsätta", "Ta bort", QuickMessage.Type.YesNo, QuickMessage.Image.Blank, false, "") == QuickMessage.ReturnValue.No))
              return true;

            foreach (DataRow row in rows)
              TransaktionerTable.Rows.Remove(row);
            // AcceptChanges also commits any other pending changes in the transaction table.
            TransaktionerTable.AcceptChanges();

            DataTable vardepapper = WinSkattMain.Instance.TableModel.GetTable("Vardepapper");
            expression = "Namn LIKE '" + EscapeLikeValue(BETECKNINGCURRENT.Text) + "' AND Typ LIKE '" + EscapeLikeValue(TYPCURRENT.Text) + "' AND IsInkod LIKE '" + EscapeLikeValue(ISINCURRENT.Text) + "'";
            // Any exception from selecting or removing Vardepapper rows is swallowed, and the
            // method carries on to reset the fields.
            try
            {
                foreach (DataRow row in vardepapper.Select(expression, ""))
                    vardepapper.Rows.Remove(row);
                vardepapper.AcceptChanges();
            }
            catch (System.Exception)
            {
            }
            
            BETECKNINGCURRENT.Text = "";
            TYPCURRENT.Text = "";
            ISINCURRENT.Text = "";
            // Reloading drops the deleted name from the combo box.
            LoadBetackningComboBox();

            if (WinSkattMain.Instance.ActiveForm != null)
            { 
                if(WinSkattMain.Instance.ActiveForm.FormNo==750)
                    WinSkattMain.Instance.ActiveForm.PreProcessForm();
            }
            return true;
        }
        
        //***************************************
        // OK BUTTON CLICKED
        //***************************************
        private void SparaTransaktion(object sender, RoutedEventArgs e)
        {
            // The open K4 dialog is reloaded even when the user declined the deletion.
            DeleteTransactions();
            if (WinSkattMain.Instance.IsK4DialogOpen)
                WinSkattMain.Instance.ActiveK4Dialog.Reload();
        }

        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Cancel refreshes form 750 the same way a completed deletion does.
            Close();
            if (WinSkattMain.Instance.ActiveForm != null)
            {
                if (WinSkattMain.Instance.ActiveForm.FormNo == 750)
                    WinSkattMain.Instance.ActiveForm.PreProcessForm();
            }
        }
    } 
}
