/*
 * Adds a new security (name, type and ISIN) to the Vardepapper table of the shared table model and
 * reports the entered values through static fields. Open clears those fields, creates the tables
 * when the table is missing and shows the window modally. Spara requires a name and a type,
 * rejects a duplicate name and type pair, adds a row and then calls AddToVardepapper. A lost-focus
 * check on the name box rejects certain characters and stops Spara through isVAlid. Return moves
 * focus around a fixed ring of the five controls.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static WinSkattDialogs.GeneralDialogFunctions;

namespace WinSkattDialogs
{
    public partial class NewVardepapperDlg : Window
    {
        /// <summary>
        /// Static results for the caller: Open and Avbryt reset them to empty, and Spara fills them
        /// from the boxes once its checks pass.
        /// </summary>
        public static string Beteckning = "";
        public static string Typ = "";
        public static string ISIN = "";
        /// <summary>
        /// Set to false when the name box loses focus holding a forbidden character; Spara returns
        /// without a message while it is false.
        /// </summary>
        private bool isVAlid = true;

        public NewVardepapperDlg()
        {
            InitializeComponent();
            DialogZoomManager.Instance.Initialize(this);
        }

        #region Standard

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
            return; ;
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Save our owner
            if (WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            }
            else
            {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
            return;
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            DialogZoomManager.Instance.Deinitialize(this);
            return;
        }
        #endregion

        public static void Open()
        {
            NewVardepapperDlg diag = new NewVardepapperDlg();
            Beteckning = "";
            Typ = "";
            ISIN = "";
            // Focus is requested before the window is shown.
            diag.TXTBETECKNING.Focus();
            
            // Se till att värdepapperstabellen finns
            if (WinSkattMainClass.WinSkattMain.Instance.TableModel.GetTable("Vardepapper") == null)
            {
                WinSkattMainClass.WinSkattMain.Instance.CreateVardePapperTables();
            }

            diag.ShowDialog();
            return;
        }

        #region Eventhandling

        #region Control eventhandling

        /// <summary>
        /// On Return, the sender's Name picks the next control in the ring name, type, ISIN, save,
        /// cancel and back to name. The type check is exact, so a sender of another type gets an
        /// empty name, hits default and is left unhandled. All other keys fall through.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                /*
                * RETURN
                * */
                case Key.Return:
                    {
                        string name="";
                        if(sender.GetType() == typeof(TextBox))
                        {
                            name = (sender as TextBox).Name;
                        }
                        if(sender.GetType()==typeof(ComboBox))
                        {
                            name = (sender as ComboBox).Name;
                        }
                        if(sender.GetType() == typeof(Button))
                        {
                            name = (sender as Button).Name;
                        }
                        switch(name)
                        {
                            case "TXTBETECKNING":
                                {
                                    this.CBOXTYP.Focus();
                                    e.Handled = true;
                                    break;
                                }
                            case "CBOXTYP":
                                {
                                    this.TXTISIN.Focus();
                                    e.Handled = true;
                                    break;
                                }
                            case "TXTISIN":
                                {
                                    this.BTNSPARA.Focus();
                                    e.Handled = true;
                                    break;
                                }
                            case "BTNSPARA":
                                {
                                    this.BTNAVBRYT.Focus();
                                    e.Handled = true;
                                    break;
                                }
                            case "BTNAVBRYT" :
                                {
                                    this.TXTBETECKNING.Focus();
                                    e.Handled = true;
                                    break;
                                }
                            default:
                                {
                                    return;
                                }
                                
                        }

                        return;
                    }

            }
        }
        #endregion

        #region Button eventhandling

        /// <summary>
        /// Only the name and the type are required; the ISIN may be empty.
        /// </summary>
        private void Spara(object sender, RoutedEventArgs e)
        {
            if ((TXTBETECKNING.Text) == "" || (CBOXTYP.Text == ""))
            {
				CoreSharedResources.Dialogs.QuickMessage.Show("Samtliga uppgifter måste fyllas i!", "Uppgifter saknas", CoreSharedResources.Dialogs.QuickMessage.Type.Err, CoreSharedResources.Dialogs.QuickMessage.Image.Information);
                return;
            }
            if (isVAlid == false)
            {
                return;
            }
            DataTable vpTable = WinSkattMainClass.WinSkattMain.Instance.TableModel.GetTable("Vardepapper");
            Beteckning = TXTBETECKNING.Text;
            Typ = CBOXTYP.Text;
            ISIN = TXTISIN.Text;
            // Single quotes are doubled to escape them in the DataTable filter expression, for
            // example a type of A'B becomes 'A''B'. The match uses both name and type.
            string filter = "Namn LIKE '" + Beteckning.Replace("'", "''") + "' AND Typ LIKE '" + Typ.Replace("'", "''") + "'";
            try
            {
                if (vpTable.Select(filter).Length == 0)
                {
                    // Fills the columns by position: 0 to 2 from the boxes, 9 with "0" and the
                    // rest empty. This order must match the column order of the Vardepapper table.
                    DataRow newRow = vpTable.NewRow();
                    newRow[0] = Beteckning;
                    newRow[1] = Typ;
                    newRow[2] = ISIN;
                    newRow[3] = "";
                    newRow[4] = "";
                    newRow[5] = "";
                    newRow[6] = "";
                    newRow[7] = "";
                    newRow[8] = "";
                    newRow[9] = "0";
                    newRow[10] = "";
                    vpTable.Rows.Add(newRow);
                    // AcceptChanges marks the new row as unchanged in the table.
                    vpTable.AcceptChanges();
                }
                else
                {
                    CoreSharedResources.Dialogs.QuickMessage.Show("Angivet värdepapper existerar redan!", "Värdepapper existerar", CoreSharedResources.Dialogs.QuickMessage.Type.Err, CoreSharedResources.Dialogs.QuickMessage.Image.Information);
                    return;
                }
            }
            catch (Exception)
            {

            }
            
            // Runs after the try block whenever no duplicate was found, including when the select
            // or the insert threw and the exception was swallowed.
            WinSkattMainClass.WinSkattMain.AddToVardepapper(Beteckning, Typ, ISIN);
            Close();
            return;
        }

        #endregion

        /// <summary>
        /// When the name box loses focus, it is checked for any of + ? % # ' &lt; &gt; /. A match
        /// shows a message, empties the box and marks the form invalid. Any other text marks it
        /// valid again.
        /// </summary>
        private void TXTBETECKNING_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if ((TXTBETECKNING.Text).Contains("+") || (TXTBETECKNING.Text).Contains("?") || (TXTBETECKNING.Text).Contains("%") || (TXTBETECKNING.Text).Contains("#") || (TXTBETECKNING.Text).Contains("'") || (TXTBETECKNING.Text).Contains("<") || (TXTBETECKNING.Text).Contains(">") || (TXTBETECKNING.Text).Contains("/"))
            {
                isVAlid = false;

               CoreSharedResources.Dialogs.QuickMessage.Show("+/?%#'<> är ej tillåtna tecken", "", CoreSharedResources.Dialogs.QuickMessage.Type.Err);
                TXTBETECKNING.Text = "";
                e.Handled = true;
                return;
            }
            else
            {
                isVAlid = true;
                return;
            }
        }

        #endregion

        /// <summary>
        /// Clears the results so the caller sees empty values after a cancel.
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            Beteckning = "";
            Typ = "";
            ISIN = "";
            Close();
            return;
        }




    }
}
