/*
 * Reads an SIE accounting file row by row and passes each recognised record to a SieKontoImport
 * object. The constructor opens the file with code page 437. Compile counts the rows, opens a
 * progress dialog for files over 10000 rows, drops the rows SkipRow rejects and sends the rest to
 * Statement. Statement splits a row into words, by tabs or by spaces with quoted fields kept
 * whole, then picks a branch by the record label to set company data or to create accounts,
 * vouchers, transactions, balances, budgets and dimension objects. A bad row shows a dialog whose
 * Cancel sets CancelImport, which ends the Compile loop; Compile closes the reader, so an instance
 * compiles once.
 */
using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CoreImportExport.SIE
{

    public class SieKontoParser
    {
        #region Private Variables

            /// <summary>
            /// Receives every parsed value; Statement writes to it through its Create and Set
            /// methods and its public fields.
            /// </summary>
            private readonly SieKontoImport sieKontoImport;
            private readonly string fileName;
            /// <summary>
            /// Gates most Create calls in Statement; it starts as the constructor argument and a
            /// #SIETYP row sets it to true for all later rows, while the fullImport argument of
            /// Compile only decides which rows SkipRow drops.
            /// </summary>
            private bool full;

            /// <summary>
            /// Opened in the constructor and closed by Compile, which returns false without reading
            /// when it is null.
            /// </summary>
            private TextReader tr = null;
            /// <summary>
            /// Keeps its value between rows, so a row with neither a tab nor a space is split in
            /// the mode chosen for the row before it.
            /// </summary>
            private bool _tabSeparated;

            /// <summary>
            /// Copy of the current row number, used in Statement's error dialogs.
            /// </summary>
            private int lineNo = 0;
            /// <summary>
            /// Checked before each row in Compile; set by the progress dialog's cancel button or by
            /// a Cancel answer in one of Statement's dialogs.
            /// </summary>
            private bool cancelImport = false;

        #endregion

        #region Constructors


            /// <summary>
            /// Constructor
            /// 3 Parameters
            /// </summary>
            /// <param name="aSieKontoImport">SieKontoImport object</param>
            /// <param name="aFileName">The full path for the SIE-file to be imported</param>
            /// <param name="aFull">Will full import be done?</param>
            public SieKontoParser(SieKontoImport aSieKontoImport, string aFileName, bool aFull)
            {
                sieKontoImport = aSieKontoImport;
                full = aFull;
                
                TabSeparated = false;
                CancelImport = false;

                this.fileName = aFileName;

                // All content is read through this reader; GetNumRowsInFile opens a separate one
                // only to count rows.
                tr = new StreamReader(aFileName, Encoding.GetEncoding(437));
            }

        #endregion

        #region Methods

            /// <summary>
            /// Reads the whole file once through its own reader and returns the line count, which
            /// Compile uses as the progress range, so each file is read twice.
            /// </summary>
            public int GetNumRowsInFile(string fileName)
            {
                int cnt = 0;

                StreamReader stream = new StreamReader(fileName);

                while (stream.ReadLine() != null)
                {
                    cnt++;
                }

                return cnt;
            }

            /// <summary>
            /// Comparisons are made on the raw row, so only an exact "{" or "}" or an empty string
            /// is dropped, and #VER or #TRANS rows are dropped only when the label starts at the
            /// first character and fullImport is false.
            /// </summary>
            public bool SkipRow(string text, bool fullImport)
            {
                if ((!fullImport && (text.StartsWith("#VER") || text.StartsWith("#TRANS"))) || text == "{" || text == "}" || text == "")
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Returns true when the loop reached the end of the file, and false when there is no
            /// reader or CancelImport was set; Statement catches errors within a row, so a bad row
            /// ends the loop only when the user chooses Cancel.
            /// </summary>
            public bool Compile(bool fullImport = true)
            {

                if (tr == null)
                {
                    return false;
                }

                bool result = false;

                // Skipped rows are counted too, so rowNo stays equal to the file's line number in
                // the error messages.
                int rowNo = 1;
                int numRows = GetNumRowsInFile(fileName);

                // Smaller files get no dialog; the loop updates and checks the dialog only while
                // it is open.
                if (numRows > 10000)
                {
                    LoadingDlg.Open(numRows, true, "Laddar in data...");
                }

                string line = tr.ReadLine();

                // CancelImport is tested before every row, so a Cancel chosen inside Statement
                // stops the import before the next row is parsed.
                while (line != null && !CancelImport)
                {
                    if (this.SkipRow(line, fullImport))
                    {
                        line = tr.ReadLine();
                        rowNo++;
                        continue;
                    }

                    Statement(line, rowNo);

                    if (LoadingDlg.IsOpen())
                    {
                        LoadingDlg.SetCurrentElement(rowNo);
                        LoadingDlg.SetText(line);
                    }

                    rowNo++;

                    // A cancel on the progress dialog is noticed only after the current row has
                    // been applied.
                    if (LoadingDlg.IsOpen() && LoadingDlg.Cancel)
                    {
                        CancelImport = true;
                        break;
                    }

                    line = tr.ReadLine();
                }

                if (LoadingDlg.IsOpen())
                {
                    LoadingDlg.ForceClose();
                }

                tr.Close();

                // Rows that failed but were continued past with OK do not make the result false.
                if (!CancelImport)
                {
                    result = true;
                }

                return result;

            }

            /// <summary>
            /// Parses one row and applies it to sieKontoImport; any exception from splitting,
            /// indexing or number parsing is caught at the end and reported with the row number.
            /// </summary>
            private void Statement(string line, int rowNo)
            {

                //Try to split the rows in the file in words
                try
                {
                    lineNo = rowNo;

                    // Both split branches replace this array, so words.Length below is the real
                    // field count.
                    string[] words = new string[30];
                    string name, outCommentary;
                    double amount = 0;
                    double valueOfSru_1 = 0;
                    double valueOfSru_2 = 0;
                    // accountNo and verno are reused by every record type for whichever numeric
                    // fields that branch reads.
                    long accountNo = 0, verno = 0, sruNo = 0, kstalleObjectNo = 0;

                    line = line.Trim();

                    //Determine if
                    if (line.Contains('\t') && !line.Contains(' '))
                    {
                        // Tabs alone select the tab form, spaces with or without tabs select the
                        // space form, and a row with neither keeps the previous mode.
                        TabSeparated = true;
                    }
                    else if (!line.Contains('\t') && line.Contains(' '))
                    {
                        TabSeparated = false;
                    }
                    else if(line.Contains('\t') && line.Contains(' '))
                    {
                        TabSeparated = false;	
                    }

                    if (TabSeparated)
                    {
                        //Special case for the tabseparated form. There can be a tab character before "#TRANS"
                        if (line.Contains("#TRANS") && line[0] != '#')
                        {
                            // The row is already trimmed, so this fires only when text comes
                            // before the label, e.g. X, tab, #TRANS, tab, 1930 becomes #TRANS,
                            // tab, 1930.
                            line = line.Substring(line.IndexOf('\t') + 1);
                        }

                        // Regex.Replace matches pairs left to right without overlap, so two tabs
                        // become one, but three become two and still leave one empty word after
                        // Split.
                        line = Regex.Replace(line, "\t\t", "\t");
                        words = line.Split('\t');

                        //Remove white spaces from the ends
                        for (int j = 0; j < words.Length; j++)
                        {
                            words[j] = words[j].Trim();
                        }
                        

                    }
                    
                    //Handle the space separated form of sie.
                    else
                    {
                        //Special case for #VER rows
                        if (line.Contains("#VER"))
                        {
                            //Find instances of "" Example: "" to avoid it from messing up 
                            int firstEmpty = -1;
                            int firstName = -1;
                            int capTest = -1;
                            int secondName = -1;
                            int seriesFirst = -1;
                            int seriesSecond = -1;
                            int thirdName = -1;
                            int lastName = -1;

                            // The fix-up finds successive quote marks in order, from the first
                            // through the eighth, searching for each only when the one before it
                            // was found; the fourth is searched for only when the character before
                            // the third is not a space.
                            firstEmpty = line.IndexOf("\"");
                            
                            if (firstEmpty != -1 && firstEmpty < line.Length)
                            {
                                firstName = line.IndexOf("\"", firstEmpty + 1);
                            }

                            if (firstName != -1 && firstName < line.Length)
                            {
                                capTest = line.IndexOf("\"", firstName + 1);
                            }

                            if (capTest != -1 && capTest < line.Length)
                            {
                                if (line[capTest - 1].ToString() != " ")
                                {
                                    secondName = line.IndexOf("\"", capTest + 1);
                                }
                            }

                            if (secondName != -1 && secondName < line.Length)
                            {
                                seriesFirst = line.IndexOf("\"", secondName + 1);
                            }

                            if (seriesFirst != -1 && seriesFirst < line.Length)
                            {
                                seriesSecond = line.IndexOf("\"", seriesFirst + 1);
                            }

                            if (seriesSecond != -1 && seriesSecond < line.Length)
                            {
                                thirdName = line.IndexOf("\"", seriesSecond + 1);
                            }

                            if (thirdName != -1 && thirdName < line.Length)
                            {
                                lastName = line.IndexOf("\"", thirdName + 1);
                            }

                            // When the third and fourth quote marks are adjacent, the third and
                            // then the second are removed, and removing the later index first
                            // keeps the earlier one valid; if the fourth was not found this test
                            // cannot hold, since capTest is never -2.
                            if (capTest == secondName - 1)
                            {
                                line = line.Remove(capTest, 1);
                                line = line.Remove(firstName, 1);
                            }

                            // The same test for the seventh and eighth marks removes the seventh
                            // and then the sixth; if the first removal ran, both sit two
                            // characters further left, so numToRemove is 2, e.g. a mark found at
                            // 40 is removed at 38.
                            if (thirdName == lastName - 1)
                            {
                                int numToRemove = 0;

                                if (capTest == secondName - 1)
                                {
                                    numToRemove = 2;
                                }

                                line = line.Remove(thirdName - numToRemove, 1);
                                line = line.Remove(seriesSecond - numToRemove, 1);
                            }

                        }//Slut special case

                        name = "";
                        outCommentary = "";

                        //Replace tabs with spaces
                        name = Regex.Replace(line, "\t", " ");

                        //Get rid of all "" and replace them with &&
                        name = Regex.Replace(name, "\"\"", "&&");


                        //Replace the " character with %%
                        name = Regex.Replace(name, "\"", "%%");



                        //Start and finish index in line
                        int startIndex = name.IndexOf("%%");
                        // The search for the closing marker starts on the second % of the opening
                        // marker, so the opening %% itself is not matched again.
                        int finishIndex = name.IndexOf("%%", startIndex + 1);



                        //While the line has \" and there are \" left in the line
                        while (startIndex != -1 && finishIndex != -1)
                        {
                            //Get everything between two "-s into outCommentary
                            outCommentary = name.Substring(startIndex, finishIndex - startIndex);

                            //Replace all spaces in outCommentary with ¤
                            outCommentary = Regex.Replace(outCommentary, " ", "¤");
                            // The segment runs from the opening %% up to, not including, the
                            // closing one, e.g. %%Bank konto%% gives "Bank¤konto after conversion,
                            // one character shorter, so after the swap below the closing %% starts
                            // at finishIndex - 1.
                            outCommentary = Regex.Replace(outCommentary, "%%", "\"");

                            //Remove all text between the %%-s
                            name = name.Remove(startIndex, finishIndex - startIndex);

                            //Insert the row withouth the spaces between the brackets
                            name = name.Insert(startIndex, outCommentary);

                            // The search from the old finishIndex begins on the second % of the
                            // shifted closing marker, so that marker is passed over and the next
                            // quoted field's opening %% is found.
                            startIndex = name.IndexOf("%%", finishIndex);
                            if (startIndex == -1)
                            {
                                finishIndex = -1;
                            }
                            else
                            {
                                finishIndex = name.IndexOf("%%", startIndex + 1);
                            }
                        }

                        // Each Replace makes one pass, so long runs shrink in steps, e.g. seven
                        // spaces become two after the first Replace and one after the last,
                        // leaving fewer empty words for Split.
                        name = name.Trim();
                        name = Regex.Replace(name, "      ", " ");
                        name = Regex.Replace(name, "     ", " ");
                        name = Regex.Replace(name, "    ", " ");
                        name = Regex.Replace(name, "   ", " ");
                        name = Regex.Replace(name, "  ", " ");
                        words = name.Split(' ');

                        // Restores the protected text: spaces inside quotes come back from ¤ and
                        // quote marks from %%, and an empty quoted field comes back as quote,
                        // space, quote, which is why later checks also compare words against that
                        // form.
                        for (int j = 0; j < words.Length; j++)
                        {
                            words[j] = words[j].Trim();
                            words[j] = Regex.Replace(words[j], "&&", "\" \"");
                            words[j] = Regex.Replace(words[j], "%%", "\"");
                            words[j] = Regex.Replace(words[j], "¤", " ");
                        }
                    }//Slut handling sie-files which are TAB and SPACE separated and the special TAB and Space seperated case



                    // Matched only when the first word is exactly #TRANS; the account is words[1],
                    // an object list in braces comes next, then the amount, and the text is taken
                    // two words after the amount.
                    if ((line.Contains("#TRANS")) && (words[0] == "#TRANS"))
                    {
                        accountNo = Int64.Parse(words[1].Replace("\"", ""));
                        int k = 3;
                        name = "";

                        bool multi = false;
                     
                        //Multidim handling, kolla om någon def ska vara med
                        if (words[2].Contains('{') && !words[2].Contains('}'))
                        {
                            // An object list split over several words, e.g. #TRANS 1930 { } 100
                            // with words[2] "{" and words[3] "}", leaves k at the first word from
                            // index 3 that holds '}', here 3, and the amount at k + 1; if no word
                            // holds '}', the loop runs past the end and the catch reports the row.
                            multi = true;

                            while (!words[k].Contains('}'))
                            {
                                k++;
                            }

                        }

                        // Without a split list the amount is words[3] and the text is words[5];
                        // only amounts containing a dot pass through
                        // FormatString.ComToDecOrDecToCom before parsing.
                        if (!multi)
                        {
                            //extra fix som kollar om det kommer med objektsid
                            if (words[3].Contains("."))
                            {
                                amount = Double.Parse(FormatString.ComToDecOrDecToCom(words[3].Replace("\"", "")));
                            }
                            else
                            {
                                amount = Double.Parse(words[3].Replace("\"", ""));
                            }

                            if (words.Length > 5)
                            {
                                name = words[5].Replace("\"", "");
                            }
                        }
                        else
                        {
                            amount = Double.Parse(FormatString.ComToDecOrDecToCom(words[k + 1].Replace("\"", "")));

                            if (words.Length > k + 3)
                            {
                                name = words[k + 3].Replace("\"", "");
                            }
                        }

                        // Created only under full and only when account and amount are both
                        // nonzero, so zero-amount rows are dropped.
                        if (full && accountNo != 0 && amount != 0)
                        {
                            sieKontoImport.CreateTrans(accountNo, amount, name);
                        }

                    }
                    else if ((line.Contains("#VER")) && (words[0] == "#VER"))
                    {
                       
                        // ok turns false when words[1] is a bare 8-character date that
                        // Date.IsValidDate accepts, and condition2 turns false when words[1] or
                        // words[2] is one; the three branches below read fields at different
                        // positions, and ok false with condition2 true cannot occur.
                        bool ok = true;
                        bool condition2 = true;
                        name = "";
                        outCommentary = "";
                        accountNo = 0;


                        //Error handling if "" is put wrongly, Example ""-1234-1234""
                        if (words[1].Length == 8 && !(words[1].ToString()).Contains("\"") && Date.IsValidDate(words[1], 8))
                        {
                            ok = false;
                            condition2 = false;
                        }
                        if (words[2].Length == 8 && !(words[2].ToString()).Contains("\"") && Date.IsValidDate(words[2], 8))
                        {
                            condition2 = false;
                        }

                        // An empty quoted series arrives here as a single space once its quotes
                        // are stripped and is accepted; any other value that
                        // FormatString.IsNumericOrLetter rejects ends the row with no dialog and
                        // no call.
                        if (condition2)
                        {
                            words[1] = words[1].Replace("\"", "");

                            if (words[1] != " " && !FormatString.IsNumericOrLetter(words[1]))
                            {
                                return;
                            }
                        }

                        //Example 1: #VER A "" 30531249.402 20130103
                        if (condition2 && ok)
                        {
                            // E.g. #VER A 12 20130103 Rent gives outCommentary A, accountNo 12,
                            // verno 20130103 and name Rent; a sixth word becomes sruNo when it
                            // parses as a number, and 0 otherwise.
                            outCommentary = words[1];
                            outCommentary = outCommentary.Replace("\"", "");
                            outCommentary = outCommentary.Trim();
                            accountNo = Int64.Parse(words[2].Replace("\"", ""));
                            verno = Int64.Parse(words[3].Replace("\"", ""));

                            if (words.Length >= 5)
                            {
                                name = words[4];
                                name = name.Replace("\"", "");
                            }

                            if (words.Length >= 6 && words[5] != "" && words[5] != "\"\"" && words[5] != "\" \"")
                            {
                                if (!Int64.TryParse(words[5], out sruNo))
                                {
                                    sruNo = 0;
                                }
                            }

                        }

                        //Example 2: #VER "" 3053124 02130104
                        else if (!condition2 && ok)
                        {
                            // E.g. #VER 12 20130103 Rent, where words[2] is the date, gives
                            // accountNo 12, verno 20130103 and name Rent, and outCommentary stays
                            // empty.
                            accountNo = Int64.Parse(words[1].Replace("\"", ""));
                            verno = Int64.Parse(words[2].Replace("\"", ""));

                            if (words.Length >= 4)
                            {
                                name = words[3];
                                    name = name.Replace("\"", "");
                            }

                            if (words.Length >= 5 && words[4] != "" && words[4] != "\"\"" && words[4] != "\" \"")
                            {
                                if (!Int64.TryParse(words[4], out sruNo))
                                {
                                    sruNo = 0;
                                }
                            }

                        }

                        //Example 3: #VER 3053156 20130102
                        else if (!condition2 && !ok)
                        {
                            // E.g. #VER 20130103 Rent gives verno 20130103, name Rent and
                            // accountNo 0; sruNo is read from words[4] only when there are at
                            // least six words.
                            verno = Int64.Parse(words[1].Replace("\"", ""));

                            if (words.Length >= 3)
                            {
                                name = words[2];
                                name = name.Replace("\"", "");
                            }

                            if (words.Length >= 6 && words[4] != "" && words[4] != "\"\"" && words[4] != "\" \"")
                            {
                                if (!Int64.TryParse(words[4], out sruNo))
                                {
                                    sruNo = 0;
                                }
                            }

                        }

                        // Every branch reaches this point with the values it set, and anything it
                        // did not set stays empty text or 0.
                        if (full)
                        {
                            sieKontoImport.CreateVerNo(outCommentary, accountNo, verno, name, sruNo);
                        }
                    }
                    else if (line.Contains("#PBUDGET"))
                    {
                        // From here labels are matched with Contains on the whole row, so the
                        // order of the branches decides which one wins when a row holds more than
                        // one label text; #PBUDGET reads three numbers, then an object list at
                        // words[4], with the same brace scan as #TRANS.
                        accountNo = Int64.Parse(words[1].Replace("\"", ""));
                        verno = Int64.Parse(words[2].Replace("\"", ""));
                        kstalleObjectNo = Int64.Parse(words[3].Replace("\"", ""));
                        int k = 5;

                        bool multi = false;

                        //Multidim handling, kolla om någon def ska vara med
                        if (words[4].Contains('{') && !words[4].Contains('}'))
                        {
                            multi = true;

                            while (!words[k].Contains('}'))
                            {
                                k++;
                            }

                        }

                        if (!multi)
                        {
                            amount = Double.Parse(FormatString.ComToDecOrDecToCom(words[5].Replace("\"", "")));
                        }
                        else
                        {
                            amount = Double.Parse(FormatString.ComToDecOrDecToCom(words[k + 1].Replace("\"", "")));
                        }

                        // Only rows whose first number is 0 and third is nonzero become budget
                        // entries, e.g. #PBUDGET 0 4010 201301 {} 500 calls CreateBudgetKonto with
                        // 4010, 201301 and the amount from words[5].
                        if (full && accountNo == 0 && kstalleObjectNo != 0)
                        {
                            sieKontoImport.CreateBudgetKonto(verno, kstalleObjectNo, amount);
                        }

                    }
                        //Setups the accounts and the name
                    else if (line.Contains("#KONTO"))
                    {

                        // Account names are stored whatever the full flag is.
                        accountNo = Int64.Parse(words[1].Replace("\"", ""));
                        name = words[2].Replace("\"", "");
                        sieKontoImport.CreateKontoName(accountNo, name);
                    }
                        
                        //Set the closing balance
                    else if (line.Contains("#UB"))
                    {

                        accountNo = Int64.Parse(words[1].Replace("\"", ""));
                        verno = Int64.Parse(words[2].Replace("\"", ""));
                        amount = Double.Parse(FormatString.ComToDecOrDecToCom(words[3].Replace("\"", "")));

                        // Only rows whose first number is 0 and second is nonzero are used, e.g.
                        // #UB 0 1930 1500 calls CreateUB with 1930 and the amount; rows for other
                        // year indexes are read but dropped.
                        if (full && accountNo == 0 && verno != 0)
                        {
                            sieKontoImport.CreateUB(verno, amount);
                        }

                    }
                    else if (line.Contains("#IB"))
                    {

                        accountNo = Int64.Parse(words[1].Replace("\"", ""));
                        verno = Int64.Parse(words[2].Replace("\"", ""));
                        amount = Double.Parse(FormatString.ComToDecOrDecToCom(words[3].Replace("\"", "")));

                        // Same rule as #UB, e.g. #IB 0 1930 1500 calls CreateIB with 1930 and the
                        // amount.
                        if (full && accountNo == 0 && verno != 0)
                        {
                            sieKontoImport.CreateIB(verno, amount);
                        }
                    }
                    else if (line.Contains("#RES"))
                    {

                        accountNo = Int64.Parse(words[1].Replace("\"", ""));
                        verno = Int64.Parse(words[2].Replace("\"", ""));
                        amount = Double.Parse(FormatString.ComToDecOrDecToCom(words[3].Replace("\"", "")));
                        

                        // #RES rows feed the same two calls: a first number of 0 goes to CreateUB
                        // and -1 goes to CreateIB, e.g. #RES -1 3010 -200 calls CreateIB with 3010
                        // and the amount; other values are dropped.
                        if (full)
                        {
                            if (accountNo == 0 && verno != 0)
                            {
                                sieKontoImport.CreateUB(verno, amount);
                            }
                            else if (accountNo == -1 && verno != 0)
                            {
                                sieKontoImport.CreateIB(verno, amount);
                            }
                        }

                    }
                        //Setup sru values
                    else if (line.Contains("#SRU"))
                    {

                        accountNo = Int64.Parse(words[1].Replace("\"", ""));
                        verno = Int64.Parse(words[2].Replace("\"", ""));

                        // Pairs with a zero first number or a second number that is not positive
                        // are ignored.
                        if (full && accountNo != 0 && verno > 0)
                        {
                            sieKontoImport.CreateSruNo(accountNo, verno);
                        }

                    }
                        //Setup year in SieKontoImport (startdate and enddate)
                    else if (line.Contains("#RAR"))
                    {
                        bool check = false;
                        // Exactly four words are required; both dates go through Double.Parse
                        // before they are validated, so a non-numeric date goes to the catch and
                        // its OK/Cancel dialog rather than the message below.
                        amount = Double.Parse(words[1].Replace("\"", ""));
                        int count = words.Count();

                        if (count == 4)
                        {
                            valueOfSru_1 = Double.Parse(words[2].Replace("\"", ""));
                            valueOfSru_2 = Double.Parse(words[3].Replace("\"", ""));

                            if (CoreCommonTypes.Date.IsValidDate(words[2].Replace("\"", ""), 8) && CoreCommonTypes.Date.IsValidDate(words[3].Replace("\"", ""), 8))
                            {
                                check = true;
                            }
                        }
                        
                         //Document fails if "" exists, regular expression does not handle it very well
                        if (check)
                        {
                            // Year index 0 sets the current year and -1 the previous one, e.g.
                            // #RAR 0 20130101 20131231 calls SetYear with 20130101 and 20131231;
                            // other indexes pass the check but set nothing.
                            if (amount == 0)
                            {
                                sieKontoImport.SetYear(valueOfSru_1, valueOfSru_2);
                            }
                            if (amount == -1)
                            {
                                sieKontoImport.SetLastYear(valueOfSru_1, valueOfSru_2);
                            }
                        }
                        else
                        {
                            // CancelImport is not touched here, so the import goes on past a bad
                            // year row.
                            QuickMessage.Show("Det är fel på rad " + lineNo + " i SIE-filen, raden kommer inte läsas in i programmet." + "SIE filen du försöker att läsa in innehåller ett felaktigt räkenskapsår." + " Filen kommer att läsas in men räkenskapsåret kommer ej att anges. " + "Du kan i efterhand justera räkenskapsåret under Basuppgifter / Företagsuppgifter", "Fel vid inläsning av SIE-fil");
                        }             

                    }
                        //Setup contact data of the company whose SIE-file this is: STREET, ZIP, TELEPHONENO
                    else if (line.Contains("#ADRESS"))
                    {
                        // Quote protection keeps each quoted field as one word, so a valid row is
                        // the label plus four fields; zip code and city are both cut from words[3]
                        // by SieKontoImport, which receives it with its quotes still on.
                        if (words.Length == 5)
                        {
                            sieKontoImport.contact = words[1].Replace("\"", "").Trim();
                            sieKontoImport.street = words[2].Replace("\"", "").Trim();
                            sieKontoImport.zipCode = sieKontoImport.ExtractZipCode(words[3]).Replace("\"", "").Trim();
                            sieKontoImport.city = sieKontoImport.ExtractCity(words[3]).Replace("\"", "").Trim();
                            sieKontoImport.telephoneNo = words[4].Replace("\"", "").Trim();
                        }
                        else
                        {

                            QuickMessage.ReturnValue res = QuickMessage.Show( "Det är fel på rad " + lineNo +" i SIE-filen, raden kommer inte läsas in i programmet." + "\n" +
                                                                  "Ett eller flera obligatoriska fält saknas för att kunna läsa in adressuppgifter från SIE-filen." + "\n" +
                                                                  "Vill du fortsätta inläsningen tryck Ok, avbryt inläsningen genom att trycka Avbryt", 
                                                                  "Fel vid inläsning av SIE-fil",
                                                                  QuickMessage.Type.OKCancel,
                                                                  QuickMessage.Image.Warning );
                            // Cancel stops Compile before the next row; OK goes on without taking
                            // any address fields from this row.
                            if( res == QuickMessage.ReturnValue.Cancel )
                            {
                                CancelImport = true;
                            }

                        }//slut else s

                    }//slut adressetup
                        //Setup name of the company //name
                    else if (line.Contains("#FNAMN"))
                    {
                        // Every character with code 9508 becomes an apostrophe; Remove followed by
                        // Insert keeps the length, so the indexes into Signs stay aligned with
                        // words[1].
                        char[] Signs = words[1].ToCharArray();

                        for (int j = 0; j < (words[1].Length); j++)
                        {
                            if (Signs[j] == 9508)
                            {
                                words[1] = words[1].Remove(j, 1);
                                words[1] = words[1].Insert(j, "'");
                            }
                        }

                        sieKontoImport.name = words[1].Replace("\"", "");
                    }
                        //Setup company identification number of the company //orgnr
                    else if (line.Contains("#ORGNR"))
                    {
                        sieKontoImport.personNo = words[1].Replace("\"", "");
                        sieKontoImport.personNo = sieKontoImport.personNo.Trim();

                        //Insert hyphen between yearnumber and the other digits
                        if (!sieKontoImport.personNo.Contains('-') && sieKontoImport.personNo.Length > 6)
                        {
                            // E.g. 1234567890 becomes 123456-7890; values that already contain a
                            // hyphen or have six characters or fewer are kept as read.
                            sieKontoImport.personNo = sieKontoImport.personNo.Insert(6, "-");
                        }
                    }
                        //Setup the sietype // sietyp
                    else if (line.Contains("#SIETYP"))
                    {
                        // This affects only the rows after this one and not SkipRow, so #VER and
                        // #TRANS rows are still dropped when Compile was called with fullImport
                        // false.
                        sieKontoImport.sieTyp = words[1].Replace("\"", "");

                        //Force full import to true.
                        full = true;
                    }
                        //Setup history // saete
                    else if (line.Contains("#SAETE"))
                    {
                        sieKontoImport.saete = words[1].Replace("\"", "");
                    }
                    else if (line.Contains("#DIM") && line.Contains("1"))
                    {
                        // The #DIM and #OBJEKT branches search the whole row for the digit, so the
                        // first branch, in the order 1, 2, 6, whose digit appears anywhere in the
                        // row wins; #OBJEKT branches also need words[1] to equal that digit and
                        // pass the object id from words[2] and the name from words[3].
                        sieKontoImport.CreateKstalle(words[1], words[2].Replace("\"", ""));
                    }
                    else if (line.Contains("#OBJEKT") && line.Contains("1") && words[1] == "1")
                    {
                        sieKontoImport.CreateKstalleObject(words[1], words[2].Replace("\"", ""), words[3].Replace("\"", ""));
                    }
                    else if (line.Contains("#DIM") && line.Contains("2"))
                    {
                        sieKontoImport.CreateKbar(words[1], words[2].Replace("\"", ""));
                    }
                    else if (line.Contains("#OBJEKT") && line.Contains("2") && words[1] == "2")
                    {
                        sieKontoImport.CreateKbarObject(words[1], words[2].Replace("\"", ""), words[3].Replace("\"", ""));
                    }
                    else if (line.Contains("#DIM") && line.Contains("6"))
                    {
                        sieKontoImport.CreateProjekt(words[1], words[2].Replace("\"", ""));
                    }
                    else if (line.Contains("#OBJEKT") && line.Contains("6") && words[1] == "6")
                    {
                        sieKontoImport.CreateProjektObject(words[1], words[2].Replace("\"", ""), words[3].Replace("\"", ""));
                    }

                  

                }//Slut try

                //Catch if something fails, file is written wrongly
                catch (Exception)
                {

                    // line holds the row as changed so far (trimmed, possibly cut or with quotes
                    // removed), so the text shown can differ from the file; Cancel sets
                    // CancelImport and Compile stops before the next row.
                    QuickMessage.ReturnValue res = QuickMessage.Show("Det är fel på rad " + this.lineNo + " i SIE-filen, raden kommer inte läsas in i programmet.\nRaden innehåller detta: " + line + "\nVill du fortsätta tryck Ok, avbryt inläsningen genom att trycka Avbryt",
                                                          "Fel vid inläsning av SIE-fil",
                                                          QuickMessage.Type.OKCancel,
                                                          QuickMessage.Image.Warning);

                    if (res == QuickMessage.ReturnValue.Cancel)
                    {
                        CancelImport = true;
                    }
                
                }

            }//Slut statement

        #endregion

        #region Properties

            /// <summary>
            /// Read by Compile before each row and after the loop to decide its result.
            /// </summary>
            public bool CancelImport { get { return cancelImport; } set { cancelImport = value; } }
            public bool TabSeparated { get { return _tabSeparated; } set { _tabSeparated = value; } }

        #endregion

    }//class SieKontoParser



}//namespace
