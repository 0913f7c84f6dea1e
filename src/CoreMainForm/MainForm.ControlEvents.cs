/*
 * Handles WPF input events for a dialog's text boxes, rich text boxes, combo boxes, check boxes,
 * radio buttons, expanders, buttons and hyperlinks. A text box's Tag string picks its rule:
 * numeric tags are stripped of unparseable text while typing and regrouped with thousand
 * separators on lost focus, while period and organisation-number tags are checked for format and
 * account tags go through account validation. The Setup and Clear methods attach and detach these
 * handlers. Most selection and click handlers follow one sequence: StoreCtrlData, and only when it
 * returns true, ProcessControl for the control number taken from the name, then UpdateCtrls and
 * often MainCore.IsDirty. The shared _copyPaste flag is read and reset by the TextChanged
 * handlers, and two static flags stop re-entry during rich text pasting and trimming.
 */
using System.Windows.Controls;
using CoreMain;
using CoreSharedResources;
using CoreSharedResources.Dialogs;

namespace CoreMainForm {
    public partial class MainForm : FormControlEvent {

        /****************************************************************************************************
            Section: Events methods in Dialogform C#
        ****************************************************************************************************/
        public TextBox FormatTxtBoxContentWhenLostFocus(TextBox txtBox, System.Windows.Input.KeyboardFocusChangedEventArgs e) {
            // Reformats or validates a text box when focus leaves, choosing the rule by its Tag
            // string, and returns the same box. A box without a Tag is returned unchanged.
            if (txtBox.Tag == null) {
                return txtBox;
            }
            string type = txtBox.Tag.ToString();
            if (type == "L" || type == "LF" || type == "LS" || type == "D" || type == "DS" || type == "DD" || type == "DDS" || type == "F" || type == "FD" || type == "FS") {
                // Spaces and minus signs are removed before parsing, so the sign never affects the
                // zero test. Empty or minus-only text counts as 0.0. The branch below looks for a
                // comma as the decimal separator.
                double number = (txtBox.Text.Replace("-", "") != "" ?
                               double.Parse(txtBox.Text.Replace(" ", "").Replace("-", "")) : 0.0);
                // A zero value loses its minus sign, so "-0" becomes "0" and "-0,00" becomes
                // "0,00".
                if (number == 0.0 && txtBox.Text.Contains("-") == true) {
                    txtBox.Text = txtBox.Text.Replace("-", "");
                }
                txtBox.TextAlignment = System.Windows.TextAlignment.Right;
                txtBox.Text = txtBox.Text.Replace(" ", "");
                if (txtBox.Text.Contains(",") == true && (type == "D" || type == "DS" || type == "F")) {
                    double tempNumber = double.Parse(txtBox.Text);
                    // Keeps only the fractional part, because the cast to long truncates toward
                    // zero: 1234,5 gives 0,5 and -3,25 gives -0,25.
                    tempNumber = tempNumber - (long)(tempNumber);
                    // A zero fraction such as "1234,00" keeps only the digits before the comma, so
                    // ThousandSeparator receives the integer text "1234".
                    if (tempNumber == 0) {
                        string tempText = txtBox.Text.Substring(0, txtBox.Text.IndexOf(','));
                        txtBox.Text = CoreCommonTypes.FormatString.ThousandSeparator(tempText);
                    }
                    else {
                        // NoOfDecimals gets a limit of 2 for D and DS or 4 for F, together with
                        // the fraction. A result of 1 is raised to 2 on the next line, so at least
                        // two decimals survive.
                        int decimals = CoreCommonTypes.FormatString.NoOfDecimals((type == "D" || type == "DS" ? 2 : 4), tempNumber);
                        int temp = (decimals == 1 ? 2 : decimals);
                        // temp becomes the number of trailing characters to cut: the smaller of
                        // the limit and the digits after the comma, minus the kept decimals, and
                        // never below zero. For F "2,5000" with decimals 1 (raised to 2), this is
                        // min(4, 4) - 2 = 2, giving "2,50". For D "5,1" it is min(2, 1) - 2 = -1,
                        // which becomes 0, so nothing is cut.
                        temp = System.Math.Max(0, System.Math.Min((type == "D" || type == "DS") ? 2 : 4, txtBox.Text.Length - txtBox.Text.IndexOf(',') - 1) - temp);
                        // For D with decimals 2, temp becomes 0 and nothing is cut. Text holding
                        // fewer decimals than allowed is cut only down to the kept decimals.
                        string tempText = txtBox.Text.Substring(0, txtBox.Text.Length - temp);
                        txtBox.Text = CoreCommonTypes.FormatString.ThousandSeparator(tempText);
                    }
                }
                else { 
                    // Numeric text without a comma, or with a tag outside D, DS and F, is passed
                    // whole to ThousandSeparator.
                    txtBox.Text = CoreCommonTypes.FormatString.ThousandSeparator(txtBox.Text);
                }
            }
            else if (type == "A" || type == "AF") {
                // A and AF tags are handed to ValidateDateTextBox.
                this.ValidateDateTextBox(txtBox);
            }
            else if (type == "P") {
                // A P entry must be nine characters with '-' at index 4 and two halves that parse
                // as long, such as "2301-2312". Empty text and the literal "ÅÅMM-ÅÅMM" skip the
                // check. A failed entry shows a warning, takes focus back and clears the box.
                if (txtBox.Text != "" && txtBox.Text != "ÅÅMM-ÅÅMM") {
                    bool valid = false;
                    if (txtBox.Text.Length == 9 && txtBox.Text[4] == '-') {
                        string[] temp = txtBox.Text.Split('-');
                        long result;
                        if (long.TryParse(temp[0], out result) == true && long.TryParse(temp[1], out result) == true) {
                            valid = true;
                        }
                    }
                    if (valid == false) {
                        QuickMessage.Show ("Felaktig inmatning(ÅÅMM-ÅÅMM).", QuickMessage.Image.Warning);
                        txtBox.Focus();
                        txtBox.Text = "";
                    }
                }
            }
            else if (type == "ORG" || type == "ORG2") {
                // An ORG entry must be eleven characters with '-' or '+' at index 6 and two
                // numeric halves, such as "556677-8899". The result is stored in
                // ApplicationRoot.BasInfo.IsOrgNoValid. Empty or pattern text sets the flag to
                // false without a warning.
                if (txtBox.Text != "" && txtBox.Text != "XXXXXX-XXXX") {
                    bool valid = false;
                    if (txtBox.Text.Length == 11) {
                        if ((txtBox.Text[6] == '-') || (txtBox.Text[6] == '+')) {
                            char   char1 = txtBox.Text[6];
                            string[] temp = txtBox.Text.Split(char1);
                            long result;
                            if ((long.TryParse(temp[0], out result) == true) && (long.TryParse(temp[1], out result) == true)) {
                                valid = true;
                            }
                        }
                    }
                    if (valid == true) {
                        // ValidatePersonNumber is reached only for text that passed the shape
                        // check, so it always receives 11 characters with the separator at index
                        // 6.
                        valid = this.ValidatePersonNumber(txtBox.Text);
                    }
                    if (valid == false) {
                        QuickMessage.Show("Felaktigt person/organisationsnummer.\nAnge med formen XXXXXX-XXXX", QuickMessage.Image.Warning);
                        ApplicationRoot.BasInfo.IsOrgNoValid = false;
                    }
                    else {
                        ApplicationRoot.BasInfo.IsOrgNoValid = true;
                    }
                }
                else {
                    ApplicationRoot.BasInfo.IsOrgNoValid = false;
                }
            }
            else if (type == "Z1") {
                if (txtBox.Text != "") {
                    // Z1 and Z2 boxes take whatever text FullyValidateAccounts returns in place of
                    // what was typed.
                    txtBox.Text = this.FullyValidateAccounts(txtBox.Text);
                }
            }
            else if (type == "Z1_S1") {
                if (txtBox.Text != "" && !this.AccountExists(txtBox.Text)) {
                }
            }
            else if (type == "Z2") {
                if (txtBox.Text != "") {
                     txtBox.Text = this.FullyValidateAccounts(txtBox.Text);
                }
            }
            return txtBox;
        }

        /// <summary>
        /// When a non-empty box loses focus, its selection collapses to the start. A
        /// NullReferenceException from Select marks the event handled instead of propagating.
        /// </summary>
        public void LostFocus(object sender, System.Windows.RoutedEventArgs e) {
            TextBox txtBox = sender as TextBox;
            if (txtBox.Text != "") {
                try {
                    txtBox.Select(0,0);
                }
                catch (System.NullReferenceException) {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Adds the period dash automatically. When the first change in e.Changes is one character
        /// typed at offset 3 and the length becomes 4, "-" is appended and the caret moves to the
        /// end, so typing "2301" shows "2301-". The append raises TextChanged again, but the length
        /// is then 5, so it does not repeat.
        /// </summary>
        public void Period_TextChanged(object sender, TextChangedEventArgs e) {
            TextBox txtBox = sender as TextBox;
            if (txtBox.Text.Length == 4) {
                System.Collections.Generic.IEnumerator<TextChange> et = e.Changes.GetEnumerator();
                et.MoveNext();
                if (et.Current.AddedLength == 1 && et.Current.Offset == 3) {
                    txtBox.Text += "-";
                    txtBox.CaretIndex = txtBox.Text.Length;
                }
            }
        }

        /// <summary>
        /// Adds the organisation-number dash in the same way: six characters, the last typed at
        /// offset 5, and no '-' or '+' already present. Any length other than 11 resets
        /// IsOrgNoValid to false, including the seven-character text right after the dash is
        /// appended.
        /// </summary>
        public void OrgNr_TextChanged(object sender, TextChangedEventArgs e) {
            TextBox txtBox = sender as TextBox;
            if (txtBox.Text.Length == 0) {
                return;
            }
            if (txtBox.Text.Length == 6) {
                System.Collections.Generic.IEnumerator<TextChange> myEnum = e.Changes.GetEnumerator();               
                myEnum.MoveNext();
                if (myEnum.Current.AddedLength == 1 && myEnum.Current.Offset == 5 && !txtBox.Text.Contains("-") && !txtBox.Text.Contains("+")) {
                    txtBox.Text += "-";
                    txtBox.CaretIndex = txtBox.Text.Length;
                }
            }
            if (txtBox.Text.Length != 11) {
                ApplicationRoot.BasInfo.IsOrgNoValid = false;
            }
        }

        /// <summary>
        /// Limits a CX box to either nothing or a single uppercase "X". Each assignment to Text
        /// raises this handler again, so the steps run on every intermediate text before the store
        /// sequence.
        /// </summary>
        private void CX_TextChanged(object sender, TextChangedEventArgs e) {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null) {
                return;
            }

            txtBox.Text = txtBox.Text.ToUpper();
            if (txtBox.Text.Length > 1) {
                // With two or more characters, only the second is kept. Typing "x" after an
                // existing "X" gives "XX", and the box becomes "X". Typing "a" gives "A", which
                // the next check clears.
                txtBox.Text = txtBox.Text[1].ToString();
            }
            if (txtBox.Text.Length == 1) {
                if (txtBox.Text[0].ToString() != "X") {
                    txtBox.Text = "";
                }
            }

            txtBox.CaretIndex = txtBox.Text.Length;

            // The store, process and update sequence runs on every change that StoreCtrlData
            // accepts, including the re-entrant calls caused by the assignments above.
            if (StoreCtrlData(txtBox)) {
                ProcessControl(GetControlNo(txtBox.Name));
                UpdateCtrls();
                MainCore.IsDirty = true;
            }
        }

        /// <summary>
        /// A double click toggles the text between "" and "X"; any other text is left alone.
        /// Marking the event handled keeps it from routing further.
        /// </summary>
        private void CX_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            TextBox txtBox = sender as TextBox;
            if (txtBox == null) {
                return;
            }

            if (txtBox.Text == "") {
                txtBox.Text = "X";
            }
            else if (txtBox.Text == "X") {
                txtBox.Text = "";
            }
            e.Handled = true;
        }

        /// <summary>
        /// Cleans numeric text as it is typed and reformats pasted text. The early return lets text
        /// containing '=' stay in boxes that MainCore.BerakningshjalpObject accepts; without it,
        /// the numeric check below would clear that text.
        /// </summary>
        public void TextChanged(object sender, TextChangedEventArgs e) {
            TextBox txtBox = sender as TextBox;
            if (MainCore.BerakningshjalpObject.IsValidForBerakningshjalp(txtBox) && txtBox.Text.Contains("=")) {
                return;
            }
            if (txtBox.Tag == null) {
                return;
            }
            string type = txtBox.Tag.ToString();
            string text = txtBox.Text;
            double doubleValue = 0.0d;
            if (type == "L" || type == "LF" || type == "LS" || type == "D" || type == "DD" || type == "DS" || type == "DDS" || type == "F" || type == "FD" || type == "FS") {
                // Numeric-tag text that fails TryParse is cleared. Empty text and a lone "-" are
                // allowed, so a negative number can be started. The local text keeps the value
                // from before any clearing, and the paste logic tests that value.
                if (text != "" && text != "-" && double.TryParse(text, out doubleValue) == false) {
                    txtBox.Text = "";
                }
            }

            // Pasted text is reformatted only while _copyPaste is set. L-type tags keep the
            // integer part, so "1 234,56" becomes "1234". Text that does not parse is cleared.
            if (this._copyPaste) {
                if (text != "") { 
                    if (type == "L" || type == "LF" || type == "LS") {
                        //****** Kollar om det som klistras in innehåller komma och decimaler 
                        //****** då så ska inte decimala delen med utan bara heltalsdelen
                        try {
                            string heltal = txtBox.Text.Replace(" ", "");
                            double.Parse(heltal);
                            if (heltal.Contains(",")) {
                                int tempIndex = heltal.IndexOf(',');
                                heltal = heltal.Remove(tempIndex);
                                txtBox.Text = heltal;
                                txtBox.CaretIndex = txtBox.Text.Length;
                            }
                        }
                        catch {
                            txtBox.Text = "";
                        }
                    }
                    else if (type == "D" || type == "DD" || type == "DS" || type == "DDS") {
                        try {
                            double tempDouble = double.Parse(txtBox.Text.Replace(" ", ""));
                            // The "0.00" format uses the current culture's decimal separator and
                            // always shows two decimals, so "12,5" becomes "12,50" when the
                            // culture uses a comma.
                            txtBox.Text = string.Format("{0:0.00}", tempDouble);
                            txtBox.CaretIndex = txtBox.Text.Length;
                        }
                        catch {
                            txtBox.Text = "";
                        }
                    }
                    else if (type == "F" || type == "FD" || type == "FS") {
                        //******Samma som för D men men här med 4 decimaler
                        try {
                            double tempDouble = double.Parse(txtBox.Text.Replace(" ", ""));
                            // Works like the D branch above, but always shows four decimals: "3,1"
                            // becomes "3,1000".
                            txtBox.Text = string.Format("{0:0.0000}", tempDouble);
                            txtBox.CaretIndex = txtBox.Text.Length;
                        }
                        catch {
                            txtBox.Text = "";
                        }
                    }
                }
            }
            // The flag is cleared after every change, so paste formatting applies only to the
            // TextChanged that follows the flag being set.
            this._copyPaste = false;
        }

        /// <summary>
        /// Filters keys for boxes set up by the Setup methods. When MainCore.showDebugInfo is set,
        /// nothing is filtered. Tab and Return always pass. Any other key goes to CheckInput, and
        /// to CheckIfDecimal only when CheckInput returns false. A true from either marks the key
        /// event handled.
        /// </summary>
        public void KeyButtonDown_DataGrid(object sender, System.Windows.Input.KeyEventArgs e) {
            if (MainCore.showDebugInfo) {
                return;
            }
            bool isOnlyNumber = false;
            bool isOnlyDecimal = false;
            TextBox txtBox = sender as TextBox;
            switch (e.Key) {
                case System.Windows.Input.Key.Tab:
                    break;
                case System.Windows.Input.Key.Return:
                    break;
                default:
                    isOnlyNumber = this.CheckInput(txtBox, e);

                    if (!isOnlyNumber) {
                        isOnlyDecimal = this.CheckIfDecimal(txtBox, e);
                    }
                    break;
            }

            if (isOnlyNumber || isOnlyDecimal) {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Works like TextChanged, with three differences: there is no '=' exception, the
        /// DataGrid_OnlyNumbers tag is also accepted, and ORG text gets a dash. The Tag is read
        /// without a null check; the Setup methods attach this handler only when Tag is non-empty.
        /// </summary>
        public void TextChanged_DataGrid(object sender, TextChangedEventArgs e) {
            TextBox txtBox = sender as TextBox;
            string type = txtBox.Tag.ToString();
            string text = txtBox.Text;
            double doubleValue = 0.0d;
            if (type == "L" || type == "LF" || type == "LS" || type == "D" || type == "DD" || type == "DS" || type == "DDS" || type == "F" || type == "FD" || type == "FS" || type == "DataGrid_OnlyNumbers") {
                if (text != "" && text != "-" && double.TryParse(text, out doubleValue) == false) {
                    txtBox.Text = "";
                }
            }

            if (this._copyPaste) {
                if (text != "") {
                    if (type == "L" || type == "LF" || type == "LS") {
                        //****** Kollar om det som klistras in innehåller komma och decimaler 
                        //****** då så ska inte decimala delen med utan bara heltalsdelen
                        try {
                            string heltal = txtBox.Text.Replace(" ", "");
                            double.Parse(heltal);
                            if (heltal.Contains(",")) {
                                int tempIndex = heltal.IndexOf(',');
                                heltal = heltal.Remove(tempIndex);
                                txtBox.Text = heltal;
                                txtBox.CaretIndex = txtBox.Text.Length;
                            }
                        }
                        catch {
                            txtBox.Text = "";
                        }
                    }
                    else if (type == "D" || type == "DD" || type == "DS" || type == "DDS") {
                        try {
                            double tempDouble = double.Parse(txtBox.Text.Replace(" ", ""));
                            txtBox.Text = string.Format("{0:0.00}", tempDouble);
                            txtBox.CaretIndex = txtBox.Text.Length;
                        }
                        catch {
                            txtBox.Text = "";
                        }
                    }
                    else if (type == "F" || type == "FD" || type == "FS") {
                        //******Samma som för D men men här med 4 decimaler
                        try {
                            double tempDouble = double.Parse(txtBox.Text.Replace(" ", ""));
                            txtBox.Text = string.Format("{0:0.0000}", tempDouble);
                            txtBox.CaretIndex = txtBox.Text.Length;
                        }
                        catch {
                            txtBox.Text = "";
                        }
                    }
                }
                // Pasted DataGrid_OnlyNumbers text keeps only its integer part, the same as the
                // L-type rule, so "42,7" becomes "42".
                if (text != "" && type == "DataGrid_OnlyNumbers") {
                    try {
                        string heltal = txtBox.Text.Replace(" ", "");
                        double.Parse(heltal);
                        if (heltal.Contains(",")) {
                            int tempIndex = heltal.IndexOf(',');
                            heltal = heltal.Remove(tempIndex);
                            txtBox.Text = heltal;
                            txtBox.CaretIndex = txtBox.Text.Length;
                        }
                    }
                    catch {
                        txtBox.Text = "";
                    }
                }
            }
            // ORG text of seven characters without '-' gets the dash inserted at index 6, so
            // "5566778" becomes "556677-8". In grids, ORG boxes get OrgNr_TextChanged in place of
            // this handler, so this branch applies only to dialog boxes.
            if (type == "ORG" || type == "ORG2") {
                try {
                    if (txtBox.Text.Length == 7 && !txtBox.Text.Contains("-")) {
                        string tempString = txtBox.Text.Insert(6, "-");
                        txtBox.Text = "";
                        txtBox.AppendText(tempString);
                    }
                }
                catch {
                    txtBox.Text = "";
                }
            }
            this._copyPaste = false;

            // Every change marks the data dirty, including clears made by this handler.
            MainCore.IsDirty = true;
        }

        /// <summary>
        /// Each handler is removed before it is added. Removing a delegate that is not attached
        /// does nothing, so repeated setup leaves exactly one subscription per event. The key and
        /// grid handlers are attached only when Tag is non-empty.
        /// </summary>
        public void SetupDialogTextboxEvents(TextBox textBox) {
            textBox.GotKeyboardFocus   -= new System.Windows.Input.KeyboardFocusChangedEventHandler(this.GotKeyboardFocus_NoStoreCtrlData);
            textBox.LostKeyboardFocus  -= new System.Windows.Input.KeyboardFocusChangedEventHandler(this.LostKeyboardFocus_NoStoreCtrlData);
            textBox.MouseEnter         -= new System.Windows.Input.MouseEventHandler(this.MouseEnter_NoStoreCtrlData);
            textBox.MouseLeave         -= new System.Windows.Input.MouseEventHandler(this.MouseLeave_NoStoreCtrlData);
            textBox.MouseMove          -= new System.Windows.Input.MouseEventHandler(this.MouseMove_NoStoreCtrlData);
            textBox.LostFocus          -= new System.Windows.RoutedEventHandler(this.LostFocus_NoStoreCtrlData);
            textBox.TextChanged        -= new TextChangedEventHandler(this.TextChanged_NoStoreCtrlData);

            textBox.GotKeyboardFocus   += new System.Windows.Input.KeyboardFocusChangedEventHandler(this.GotKeyboardFocus_NoStoreCtrlData);
            textBox.LostKeyboardFocus  += new System.Windows.Input.KeyboardFocusChangedEventHandler(this.LostKeyboardFocus_NoStoreCtrlData);
            textBox.MouseEnter         += new System.Windows.Input.MouseEventHandler(this.MouseEnter_NoStoreCtrlData);
            textBox.MouseLeave         += new System.Windows.Input.MouseEventHandler(this.MouseLeave_NoStoreCtrlData);
            textBox.MouseMove          += new System.Windows.Input.MouseEventHandler(this.MouseMove_NoStoreCtrlData);
            textBox.LostFocus          += new System.Windows.RoutedEventHandler(this.LostFocus_NoStoreCtrlData);
            textBox.TextChanged        += new TextChangedEventHandler(this.TextChanged_NoStoreCtrlData);

            //*****DataGrid***** 
            if (textBox.Tag != null && textBox.Tag.ToString() != "") {
                textBox.KeyDown -= new System.Windows.Input.KeyEventHandler(this.KeyButtonDown_DataGrid);
                textBox.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(this.PreviewKeyDown);
                textBox.TextChanged -= new TextChangedEventHandler(this.TextChanged_DataGrid);

                textBox.KeyDown += new System.Windows.Input.KeyEventHandler(this.KeyButtonDown_DataGrid);
                textBox.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.PreviewKeyDown);
                textBox.TextChanged += new TextChangedEventHandler(this.TextChanged_DataGrid);
            }
        }

        /// <summary>
        /// Detaches the handlers that SetupDialogTextboxEvents attached, using the same non-empty
        /// Tag condition for the key and grid handlers.
        /// </summary>
        public void ClearDialogTextboxEvents(TextBox textBox) {
            textBox.GotKeyboardFocus -= new System.Windows.Input.KeyboardFocusChangedEventHandler(this.GotKeyboardFocus_NoStoreCtrlData);
            textBox.LostKeyboardFocus -= new System.Windows.Input.KeyboardFocusChangedEventHandler(this.LostKeyboardFocus_NoStoreCtrlData);
            textBox.MouseEnter -= new System.Windows.Input.MouseEventHandler(this.MouseEnter_NoStoreCtrlData);
            textBox.MouseLeave -= new System.Windows.Input.MouseEventHandler(this.MouseLeave_NoStoreCtrlData);
            textBox.MouseMove -= new System.Windows.Input.MouseEventHandler(this.MouseMove_NoStoreCtrlData);
            textBox.LostFocus -= new System.Windows.RoutedEventHandler(this.LostFocus_NoStoreCtrlData);

            //*****DataGrid***** 
            if (textBox.Tag != null && textBox.Tag.ToString() != "") {
                textBox.KeyDown -= new System.Windows.Input.KeyEventHandler(this.KeyButtonDown_DataGrid);
                textBox.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(this.PreviewKeyDown);
                textBox.TextChanged -= new TextChangedEventHandler(this.TextChanged_DataGrid);
            }
        }

        /// <summary>
        /// Removes the paste handler before adding it, so the handler is registered only once per
        /// rich text box.
        /// </summary>
        public void SetupDialogRichTextBoxEvents(RichTextBox richTextBox) {
            System.Windows.DataObject.RemovePastingHandler(richTextBox, this.RichTextBox_OnPaste);
            System.Windows.DataObject.AddPastingHandler(richTextBox, this.RichTextBox_OnPaste);
        }

        public void ClearDialogRichTextBoxEvents(RichTextBox richTextBox) {
            System.Windows.DataObject.RemovePastingHandler(richTextBox, this.RichTextBox_OnPaste);
        }

        /// <summary>
        /// Non-text pastes are cancelled. On the first pass the flag is set, "\r\n" becomes "\n",
        /// the original paste is cancelled, the cleaned text is put on the clipboard and Paste is
        /// executed again. That second paste re-enters this handler, finds the flag set, resets it
        /// and lets the paste proceed. A box tagged "MaxLength" is then trimmed to 252 characters.
        /// </summary>
        public void RichTextBox_OnPaste(object sender, System.Windows.DataObjectPastingEventArgs e) {
            RichTextBox rtb = sender as RichTextBox;
            if (!e.SourceDataObject.GetDataPresent(System.Windows.DataFormats.Text, true)) {
                e.CancelCommand();
                return;
            }
            if (!RichTextBox_ModifiedPaste) {
                RichTextBox_ModifiedPaste = true;
                string value = e.DataObject.GetData(typeof(string)) as string;
                value = value.Replace("\r\n", "\n");
                e.CancelCommand();
                System.Windows.Clipboard.SetData(System.Windows.DataFormats.Text, value);
                System.Windows.Input.ApplicationCommands.Paste.Execute(value, rtb);

                if (rtb.Tag != null && rtb.Tag.ToString() == "MaxLength") {
                    RichTextBox_SetMaxLength(sender, null, 252);
                }
            }
            else {
                RichTextBox_ModifiedPaste = false;
            }
        }

        /// <summary>
        /// Trims a rich text box to maxLength characters once its text reaches that length; 300
        /// characters with a limit of 252 leave the first 252. Text of exactly 252 is also
        /// rewritten, because the test is &gt;=. A limit of 0, or a call made while the static flag
        /// is set, returns at once. The flag stays set around SetRichTextBoxText, so a call that
        /// this rewrite triggers does nothing.
        /// </summary>
        public static void RichTextBox_SetMaxLength(object sender, System.Windows.Input.KeyEventArgs e, int maxLength = 0) {
            if (RichTextBox_SetMaxLength_Event || (maxLength == 0)) {
                return;
            }

            RichTextBox rtb = sender as RichTextBox;
            string input = MainCore.GetRichTextBoxText(rtb);
            if (input.Length >= maxLength) {
                RichTextBox_SetMaxLength_Event = true;
                MainCore.SetRichTextBoxText(rtb, input.Substring(0, maxLength));
                RichTextBox_SetMaxLength_Event = false;
                rtb.CaretPosition = rtb.Document.ContentEnd;
            }
        }

        /// <summary>
        /// Attaches the base focus and mouse handlers and applies the default grid style. When Tag
        /// is non-empty, numeric tags also lose drag and drop. Both TextChanged variants are
        /// removed before one is added, so a box whose tag has changed never keeps the other
        /// handler. ORG tags get OrgNr_TextChanged; other tags get TextChanged_DataGrid.
        /// </summary>
        public void SetupDataGridTextboxEvents(TextBox textBox) {
            //***********************
            // Grund för events
            textBox.GotKeyboardFocus  -= new System.Windows.Input.KeyboardFocusChangedEventHandler(this.GotKeyboardFocus_NoStoreCtrlData);
            textBox.LostKeyboardFocus -= new System.Windows.Input.KeyboardFocusChangedEventHandler(this.LostKeyboardFocus_NoStoreCtrlData);
            textBox.MouseEnter        -= new System.Windows.Input.MouseEventHandler(this.MouseEnter_NoStoreCtrlData);
            textBox.MouseLeave        -= new System.Windows.Input.MouseEventHandler(this.MouseLeave_NoStoreCtrlData);
            textBox.MouseMove         -= new System.Windows.Input.MouseEventHandler(this.MouseMove_NoStoreCtrlData);
            textBox.LostFocus         -= new System.Windows.RoutedEventHandler(this.LostFocus_NoStoreCtrlData);

            textBox.GotKeyboardFocus  += new System.Windows.Input.KeyboardFocusChangedEventHandler(this.GotKeyboardFocus_NoStoreCtrlData);
            textBox.LostKeyboardFocus += new System.Windows.Input.KeyboardFocusChangedEventHandler(this.LostKeyboardFocus_NoStoreCtrlData);
            textBox.MouseEnter        += new System.Windows.Input.MouseEventHandler(this.MouseEnter_NoStoreCtrlData);
            textBox.MouseLeave        += new System.Windows.Input.MouseEventHandler(this.MouseLeave_NoStoreCtrlData);
            textBox.MouseMove         += new System.Windows.Input.MouseEventHandler(this.MouseMove_NoStoreCtrlData);
            textBox.LostFocus         += new System.Windows.RoutedEventHandler(this.LostFocus_NoStoreCtrlData);
            //***********************

            //Formater style.
            textBox.Style = MainCore.GetDefaultDataGridTextBoxStyle();

            //*****DataGrid***** 
            if (textBox.Tag != null && textBox.Tag.ToString() != "") {
                string type = textBox.Tag != null ? textBox.Tag.ToString() : "";
                if (type == "L" || type == "LF" || type == "LS" || type == "D" || type == "DD" || type == "DS" || type == "DDS" || type == "F" || type == "FD" || type == "FS") {
                    textBox.AllowDrop = false;
                }
                textBox.KeyDown -= new System.Windows.Input.KeyEventHandler(this.KeyButtonDown_DataGrid);
                textBox.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(this.PreviewKeyDown);
                textBox.TextChanged -= new TextChangedEventHandler(this.TextChanged_DataGrid);
                textBox.TextChanged -= new TextChangedEventHandler(this.OrgNr_TextChanged);

                textBox.KeyDown += new System.Windows.Input.KeyEventHandler(this.KeyButtonDown_DataGrid);
                textBox.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.PreviewKeyDown);
                if (textBox.Tag.ToString() == "ORG" || textBox.Tag.ToString() == "ORG2") {
                    textBox.TextChanged += new TextChangedEventHandler(this.OrgNr_TextChanged);
                }
                else {
                    textBox.TextChanged += new TextChangedEventHandler(this.TextChanged_DataGrid);
                }
            }
        }

        /// <summary>
        /// Mirrors SetupDataGridTextboxEvents and removes both TextChanged variants, whichever one
        /// was attached.
        /// </summary>
        public void ClearDataGridTextboxEvents(TextBox textBox) {
            textBox.GotKeyboardFocus -= new System.Windows.Input.KeyboardFocusChangedEventHandler(this.GotKeyboardFocus_NoStoreCtrlData);
            textBox.LostKeyboardFocus -= new System.Windows.Input.KeyboardFocusChangedEventHandler(this.LostKeyboardFocus_NoStoreCtrlData);
            textBox.MouseEnter -= new System.Windows.Input.MouseEventHandler(this.MouseEnter_NoStoreCtrlData);
            textBox.MouseLeave -= new System.Windows.Input.MouseEventHandler(this.MouseLeave_NoStoreCtrlData);
            textBox.MouseMove -= new System.Windows.Input.MouseEventHandler(this.MouseMove_NoStoreCtrlData);
            textBox.LostFocus -= new System.Windows.RoutedEventHandler(this.LostFocus_NoStoreCtrlData);

            //*****DataGrid***** 
            if (textBox.Tag != null && textBox.Tag.ToString() != "") {
                textBox.KeyDown -= new System.Windows.Input.KeyEventHandler(this.KeyButtonDown_DataGrid);
                textBox.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(this.PreviewKeyDown);
                textBox.TextChanged -= new TextChangedEventHandler(this.TextChanged_DataGrid);
                textBox.TextChanged -= new TextChangedEventHandler(this.OrgNr_TextChanged);
            }
        }

        /// <summary>
        /// richTextBoxLastGotFocus makes repeated GotFocus events from the same box skip the
        /// highlight and PreProcessControl. RichTextBox_LostFocus sets the field back to null, so
        /// the next entry runs the steps again. An unnamed box is only highlighted.
        /// </summary>
        private void RichTextBox_GotFocus (object sender, System.Windows.RoutedEventArgs e) {
            RichTextBox rtb = sender as RichTextBox;
            if (this.richTextBoxLastGotFocus != sender) {
                rtb.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 250, 198, 28));
                if (rtb.Name != "") {
                    PreProcessControl(GetControlNo(rtb.Name));
                    UpdateCtrls();
                }
            }
            this.richTextBoxLastGotFocus = sender;
        }

        /// <summary>
        /// An unnamed box is never stored. The border returns to opaque white, and the last-focus
        /// field is cleared for the next GotFocus.
        /// </summary>
        private void RichTextBox_LostFocus (object sender, System.Windows.RoutedEventArgs e) {
            RichTextBox rtb = sender as RichTextBox;
            if (rtb.Name != "" &&  StoreCtrlData(rtb)) {
                ProcessControl(GetControlNo(rtb.Name));
                UpdateCtrls();
                MainCore.IsDirty = true;
            }
            rtb.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 255));
            this.richTextBoxLastGotFocus = null;
        }

        /// <summary>
        /// When the typed text equals the selected item's content, the content is written back as
        /// the text. StoreCtrlData and processing follow for named boxes, without setting IsDirty.
        /// </summary>
        public void ComboBox_LostKeyboardFocus(object sender, System.Windows.RoutedEventArgs e) {
            ComboBox cbx = sender as ComboBox;
            //*******Kollar om det som står i ComboboxTextfältet korrespondera med First det objekt som är Selected
            //*******Detta görs ifall texten i ComboboxTextfältet är detsamma som Selected utefters namnet på Content. 
            if (cbx.SelectedItem != null && (cbx.SelectedItem as ComboBoxItem).Content.ToString() == cbx.Text) {
                ComboBoxItem item = (ComboBoxItem)cbx.SelectedItem;
                cbx.Text = item.Content.ToString();
            }

            if (cbx.Name != "" && StoreCtrlData(cbx)) {
                ProcessControl(GetControlNo(cbx.Name));
                UpdateCtrls();
            }
        }

        /// <summary>
        /// Copies the selected item's content into Text, so the text field matches the selection.
        /// </summary>
        public void ComboBox_ChangedItem(object sender, System.Windows.RoutedEventArgs e) {
            ComboBox cbx = sender as ComboBox;
            if (cbx.SelectedItem != null) {
                ComboBoxItem item = (ComboBoxItem)cbx.SelectedItem;
                cbx.Text = item.Content.ToString(); //Annars sätts bara Selected tills den andrar värde och ingen text fylls i i Comboboxfältet
            }
        }

        /// <summary>
        /// Stores, processes and marks dirty on every accepted click. Marking the event handled
        /// stops it from bubbling to parent elements.
        /// </summary>
        public void CheckBoxClicked(object sender, System.Windows.RoutedEventArgs e) {
            CheckBox chkbx = sender as CheckBox;
            if (StoreCtrlData(chkbx)) {
                ProcessControl(GetControlNo(chkbx.Name));
                UpdateCtrls();
                MainCore.IsDirty = true;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Uses the same sequence as CheckBoxClicked for radio buttons, including IsDirty and the
        /// handled flag.
        /// </summary>
        public void RadioButtonClicked(object sender, System.Windows.RoutedEventArgs e) {
            RadioButton radioButton = sender as RadioButton;
            if (StoreCtrlData(radioButton)) {
                ProcessControl(GetControlNo(radioButton.Name));
                UpdateCtrls();
                MainCore.IsDirty = true;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Uses the same sequence as the other click handlers, but does not set IsDirty.
        /// </summary>
        public void ExpanderClicked (object sender, System.Windows.RoutedEventArgs e) {
            Expander exp = sender as Expander;
            if (StoreCtrlData(exp)) {
                ProcessControl(GetControlNo(exp.Name));
                UpdateCtrls();
            }
            e.Handled = true;
        }

        /// <summary>
        /// The button name is split on '_' and the parts go to GetControlNo; a name such as
        /// "btn_12" gives ["btn", "12"]. A return value of 1 or 2 closes the dialog, using Canvas
        /// first and Grid only when Canvas is null.
        /// </summary>
        public void ButtonClicked(object sender, System.Windows.RoutedEventArgs e) {
            e.Handled = true;
            string [] buttonName = (sender as Button).Name.ToString().Split('_');
            int returnValue = this.ProcessButtonClicked(this.GetControlNo(buttonName));
            if (returnValue == 1 || returnValue == 2) {
                //Stänga över rutan
                if (this.Canvas != null) {
                    this.CloseDialog(this.Canvas);
                }
                else if (this.Grid != null) {
                    this.CloseDialog(this.Grid);
                }
            }
        }

        /// <summary>
        /// The control name comes from the TextBlock that contains the hyperlink, split on '_'. The
        /// value ProcessLeftButtonClicked returns is not used.
        /// </summary>
        public void HyperlinkClicked(object sender, System.Windows.RoutedEventArgs e) {
            e.Handled = true;
            string [] hyperlinkName = ((sender as System.Windows.Documents.Hyperlink).Parent as TextBlock).Name.ToString().Split('_');
            this.ProcessLeftButtonClicked(this.GetControlNo(hyperlinkName));
        }
    }

}
