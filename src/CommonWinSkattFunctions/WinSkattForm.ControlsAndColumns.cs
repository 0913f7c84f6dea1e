/*
 * Builds the form's control lists and keeps column and year helpers, with every model and setting
 * read through the WinSkattMain.Instance singleton. GetControlsFromControl walks a WPF element
 * tree depth-first. Each element is filtered through FormMode.GetShouldUse using the element's
 * name and the one canvas passed down unchanged. Qualifying leaf controls are appended to a shared
 * list. GetColumnPosition and the two static fields hold column order and last-sort state shared
 * by every form instance, and the year property formats the current year.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using WinSkattMainClass;
using WinSkattInfo;
using System.ComponentModel;
using CoreCommonTypes;
using System.Windows;

namespace CommonWinSkattFunctions
{
    public partial class WinSkattForm : CoreMainForm.MainForm
    {
        /// <summary>
        /// Reads the singleton on every access, so the value follows whatever TableModel
        /// WinSkattMain.Instance holds at that moment.
        /// </summary>
        public CoreTableModel.TableModel TableModel
        {
            get { return WinSkattMain.Instance.TableModel; }
        }

        /// <summary>
        /// Overrides the base form's model with the singleton's FormModel, so every WinSkattForm
        /// instance sees the same form model.
        /// </summary>
        public override CoreFormModel.FormModel FormModel
        {
            get { return WinSkattMain.Instance.FormModel; }
        }

        /// <summary>
        /// Funktion för att gå igenom ett kontrollelement och lägga in de texboxar och checkboxar i en lista.
        /// </summary>
        /// <param name="control">Kontrollelementet</param>
        /// <param name="canvas"></param>
        /// <param name="controlList">Lista med de inlagda TextBoxarna och CheckBoxarna</param>
        public void GetControlsFromControl(object control, Canvas canvas, ref List<object> controlList)
        {
            // At most one of these is set per call because the type tests below form an else-if
            // chain, so each call appends no more than one element to controlList.
            TextBox tmpTextBox = null;
            TabItem tmpTabItem = null;
            CheckBox tmpCheckBox = null;
            RadioButton tmpRadioButton = null;
            Button tmpButton = null;
            Microsoft.Office.Interop.Word.Hyperlink tmpWordHyperLink = null;
            RichTextBox tmpRichTextBox = null;
            Expander tmpExpander = null;
            ComboBox tmpComboBox = null;
            ScrollViewer tmpScrollViewer = null;
            DataGrid tmpDataGrid = null;
            ListView tmpListView = null;

            // Types are compared exactly with GetType(), so a subclass of TextBox or any other
            // listed type falls through every branch and is ignored. DataGrid further down is the
            // only branch that uses "is".
            if (control.GetType() == typeof(TextBox))
            {
                // A TextBox is kept when FormMode says to use it, or when its name contains
                // "_AccountView" even if FormMode rejects it.
                if (!CoreFormMode.FormMode.StaticInstance.GetShouldUse(((TextBox)control).Name, canvas) && !((TextBox)control).Name.Contains("_AccountView"))
                {
                    return;
                }

                tmpTextBox = (control as TextBox);
            }
            else if (control.GetType() == typeof(CheckBox))
            {
                if (!CoreFormMode.FormMode.StaticInstance.GetShouldUse(((CheckBox)control).Name, canvas))
                {
                    return;
                }

                tmpCheckBox = (control as CheckBox);
            }
            else if (control.GetType() == typeof(RadioButton))
            {
                if (!CoreFormMode.FormMode.StaticInstance.GetShouldUse(((RadioButton)control).Name, canvas))
                {
                    return;
                }

                tmpRadioButton = (control as RadioButton);
            }
            else if (control.GetType() == typeof(Button))
            {
                if (!CoreFormMode.FormMode.StaticInstance.GetShouldUse(((Button)control).Name, canvas))
                {
                    return;
                }

                tmpButton = (control as Button);
            }
            else if (control.GetType() == typeof(Expander))
            {
                // An Expander that passes the filter is added to the list after its content has
                // been walked, so its descendants appear before it.
                if (!CoreFormMode.FormMode.StaticInstance.GetShouldUse(((Expander)control).Name, canvas))
                {
                    return;
                }

                tmpExpander = (control as Expander);

                // Only Grid content is walked; content of any other type is not searched for
                // controls.
                if (tmpExpander.Content.GetType() == typeof(Grid))
                {
                    GetControlsFromControl(tmpExpander.Content, canvas, ref controlList);
                }
            }
            else if (control.GetType() == typeof(TabControl))
            {
                // A TabControl is never added itself; its Items are walked in order, so controls
                // from the first tab come before those of later tabs.
                if (!CoreFormMode.FormMode.StaticInstance.GetShouldUse(((TabControl)control).Name, canvas))
                {
                    return;
                }

                TabControl tmpTabControl = control as TabControl;

                for (int i = 0; i < tmpTabControl.Items.Count; i++)
                {
                    GetControlsFromControl(tmpTabControl.Items[i], canvas, ref controlList);
                }
            }
            else if (control.GetType() == typeof(TabItem))
            {
                // A TabItem is added after its Content has been walked, so its descendants precede
                // it in the list. A null Content still lets the TabItem itself be added.
                if (!CoreFormMode.FormMode.StaticInstance.GetShouldUse(((TabItem)control).Name, canvas))
                {
                    return;
                }

                tmpTabItem = (control as TabItem);
                if (tmpTabItem.Content != null)
                {
                    GetControlsFromControl(tmpTabItem.Content, canvas, ref controlList);
                }
            }
            else if (control.GetType() == typeof(Canvas))
            {
                // Canvas, Grid and StackPanel are pure containers. Each child is walked in
                // Children order and the container itself is not added. Rejecting the container by
                // name skips its whole subtree.
                if (!CoreFormMode.FormMode.StaticInstance.GetShouldUse(((Canvas)control).Name, canvas))
                {
                    return;
                }

                Canvas tmpCanvas = (control as Canvas);
                for (int i = 0; i < tmpCanvas.Children.Count; i++)
                {
                    GetControlsFromControl(tmpCanvas.Children[i], canvas, ref controlList);
                }
            }
            else if (control.GetType() == typeof(Grid))
            {
                if (!CoreFormMode.FormMode.StaticInstance.GetShouldUse(((Grid)control).Name, canvas))
                {
                    return;
                }

                Grid tmpGrid = (control as Grid);
                for (int i = 0; i < tmpGrid.Children.Count; i++)
                {
                    GetControlsFromControl(tmpGrid.Children[i], canvas, ref controlList);
                }
            }
            else if (control.GetType() == typeof(StackPanel))
            {
                if (!CoreFormMode.FormMode.StaticInstance.GetShouldUse(((StackPanel)control).Name, canvas))
                {
                    return;
                }

                StackPanel tmpStackPanel = (control as StackPanel);
                for (int i = 0; i < tmpStackPanel.Children.Count; i++)
                {
                    GetControlsFromControl(tmpStackPanel.Children[i], canvas, ref controlList);
                }
            }
            else if (control.GetType() == typeof(TextBlock))
            {
                if (!CoreFormMode.FormMode.StaticInstance.GetShouldUse(((TextBlock)control).Name, canvas))
                {
                    return;
                }

                TextBlock tmpTextBlock = (control as TextBlock);
                
                // Only a TextBlock tagged "XHS" can contribute anything. The TextBlock itself is
                // never added.
                if (tmpTextBlock.Tag != null && tmpTextBlock.Tag.ToString() == "XHS")
                {
                    // The first inline is converted with "as", so when it is not of this hyperlink
                    // type the result is null and nothing is added for this TextBlock.
                    tmpWordHyperLink = tmpTextBlock.Inlines.FirstInline as Microsoft.Office.Interop.Word.Hyperlink;
                }
            }
            else if (control.GetType() == typeof(RichTextBox))
            {
                if (!CoreFormMode.FormMode.StaticInstance.GetShouldUse(((RichTextBox)control).Name, canvas))
                {
                    return;
                }

                tmpRichTextBox = (control as RichTextBox);
            }
            else if (control.GetType() == typeof(ComboBox))
            {
                if (!CoreFormMode.FormMode.StaticInstance.GetShouldUse(((ComboBox)control).Name, canvas))
                {
                    return;
                }

                tmpComboBox = (control as ComboBox);

                // Even after passing the name filter, a ComboBox is added only when its Tag reads
                // "CBO". Clearing the variable makes the add chain below skip it.
                if (tmpComboBox.Tag == null || tmpComboBox.Tag.ToString() != "CBO")
                {
                    tmpComboBox = null;
                }
            }
            else if (control.GetType() == typeof(ScrollViewer))
            {
                // ScrollViewer, DataGrid and ListView skip the GetShouldUse check and are added
                // regardless of their names. The ScrollViewer's content is walked first, so its
                // descendants precede it.
                tmpScrollViewer = (control as ScrollViewer);

                if (tmpScrollViewer.Content != null)
                {
                    GetControlsFromControl(tmpScrollViewer.Content, canvas, ref controlList);
                }
            }
            else if (control is DataGrid)
            {
                // The "is" test also accepts types derived from DataGrid, unlike every other
                // branch.
                tmpDataGrid = (control as DataGrid);
            }
            else if (control.GetType() == typeof(ListView))
            {
                tmpListView = (control as ListView);
            }

            // The method only appends to controlList and never clears or de-duplicates it. Calling
            // it twice on the same tree with the same list adds each control twice.
            if (tmpTextBox != null)
            {
                controlList.Add(tmpTextBox);
            }
            else if (tmpTabItem != null)
            {
                controlList.Add(tmpTabItem);
            }
            else if (tmpCheckBox != null)
            {
                controlList.Add(tmpCheckBox);
            }
            else if (tmpRadioButton != null)
            {
                controlList.Add(tmpRadioButton);
            }
            else if (tmpButton != null)
            {
                controlList.Add(tmpButton);
            }
            else if (tmpWordHyperLink != null)
            {
                controlList.Add(tmpWordHyperLink);
            }
            else if (tmpRichTextBox != null)
            {
                controlList.Add(tmpRichTextBox);
            }
            else if (tmpExpander != null)
            {
                controlList.Add(tmpExpander);
            }
            else if (tmpComboBox != null)
            {
                controlList.Add(tmpComboBox);
            }
            else if (tmpScrollViewer != null)
            {
                controlList.Add(tmpScrollViewer);
            }
            else if (tmpDataGrid != null)
            {
                controlList.Add(tmpDataGrid);
            }
            else if (tmpListView != null)
            {
                controlList.Add(tmpListView);
            }
        }

        /// <summary>
        /// Funktion för att slippa skriva upp all kolumnpositioner och dess bredd
        /// </summary>
        /// <param name="tmpGridView">Den Gridview som sitter i en ListView</param>
        public static void SetColumnWidthToReg(GridView tmpGridView)
        {
            ((WinSkattAppData)WinSkattMain.Instance.AppData).Beteckning = tmpGridView.Columns[0].Width;
            ((WinSkattAppData)WinSkattMain.Instance.AppData).Aktuellt_Antal = tmpGridView.Columns[1].Width;
            ((WinSkattAppData)WinSkattMain.Instance.AppData).Anskaffningspris = tmpGridView.Columns[2].Width;
            ((WinSkattAppData)WinSkattMain.Instance.AppData).Marknadsvarde = tmpGridView.Columns[3].Width;
            ((WinSkattAppData)WinSkattMain.Instance.AppData).Kursdatum = tmpGridView.Columns[4].Width;
            ((WinSkattAppData)WinSkattMain.Instance.AppData).Forandring_Kr = tmpGridView.Columns[5].Width;
            ((WinSkattAppData)WinSkattMain.Instance.AppData).Forandring_Procent = tmpGridView.Columns[6].Width;
            ((WinSkattAppData)WinSkattMain.Instance.AppData).Genomsnitt_Ansk = tmpGridView.Columns[7].Width;
        }

        /// <summary>
        /// Funktion för att få fram vilken placering sträng med värdet 'value' ligger på i en lista med strängar
        /// med namnet columnOrderList
        /// </summary>
        /// <param name="columnOrderList">Listan med strängar</param>
        /// <param name="value">Söksträngen som skall hittas i listan</param>
        /// <returns>Returnerar index i posistionen värdet sitter, 0 om ej finns i listan</returns>
        public static int GetColumnPosition(List<string> columnOrderList, string value)
        {
            // Linear scan with ordinal string equality that returns the first match. For example,
            // with ["A","B","B"] and "B" the result is 1.
            for (int i = 0; i < columnOrderList.Count; i++)
            {
                if (columnOrderList[i] == value)
                {
                    return i;
                }
            }

            // Reached when there is no match or the list is empty. The same 0 is returned when the
            // value sits at the first position, so the result alone does not show whether the
            // value was found.
            return 0;
        }

        /// <summary>
        /// Static, so the last sort direction is shared by all forms. It starts as Descending until
        /// some code assigns it.
        /// </summary>
        public static ListSortDirection column_LastSortDirection = ListSortDirection.Descending;
        /// <summary>
        /// Static and null until a column is recorded, so readers must handle null before the first
        /// click is stored.
        /// </summary>
        public static GridViewColumn column_LastClicked = null;

        /// <summary>
        /// Returns the last two characters of the current year's text, or an empty string when that
        /// text is not exactly four characters long.
        /// </summary>
        public static string GetTwoDigitYearString
        {
            get 
            {
                string tmpTwoDigitYear = "";
                string temp;

                // The year comes from DateTime.Today, so the result depends on the local clock at
                // each read. Nothing is cached.
                temp = FormatString.LongToString(DateTime.Today.Year);

                // Substring(2, 2) takes the characters at positions 2 and 3, which are the last
                // two of a four-character year string. Any other length falls through and the
                // initial empty string is returned.
                if (temp.Length == 4)
                    tmpTwoDigitYear = temp.Substring(2, 2);

                return tmpTwoDigitYear;
            }
        }
    }
}
