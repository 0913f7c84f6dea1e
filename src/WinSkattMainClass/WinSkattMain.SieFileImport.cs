/*
 * Imports SIE accounting files into declaration forms, maps accounts to SRU codes, and supplies
 * save, load and progress hooks for the main application object. The SIE entry points
 * OnGuideSIEClick and SIE_FileImport share one flow: parse the file, choose a form number from
 * period and declaration type, convert periods if needed, and run DoImport. They then reload the
 * SruIndelning table through LoadSruIndelning and GetPathToMall. After that they open either the
 * SRU check form or the imported form, depending on the showCHKSRU flag that ImportKontoValue
 * sets. GetKontoSru1, GetKontoSru2 and GetAccountInList read the SruIndelning and SruKontroll
 * tables that these steps fill.
 */
using CommonWinSkattFunctions;
using CoreBotManager;
using CoreCommonTypes;
using CoreConversionManager;
using CoreEventManager;
using CoreFileSerializer;
using CoreFormModel;
using CoreFormMode;
using CoreHelpManager;
using CoreImportExport.SIE;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CorePrintEngine;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using CoreUtilities;
using CoreWarningManager;
using LoadingDlg = CoreSharedResources.Dialogs.LoadingDlg;
using QuickMessage = CoreSharedResources.Dialogs.QuickMessage;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using WinSkatt.Guides;
using WinSkatt.Guides.Ny;
using WinSkatt.Guides.SIE;
using WinSkattConversionManager;
using WinSkattInfo;
using WinSkattMainClass;
using Application = System.Windows.Application;


namespace WinSkattMainClass
{
    public partial class WinSkattMain : MainCore
    {
        /// <summary>
        /// Moves the loading dialog's current element to match serializer progress, and only while
        /// the dialog is open. A type containing "Save" is checked first, so it wins over "Load".
        /// </summary>
        public override void FileSerializerProgressChanged(double progress, string type)
        {
            if (LoadingDlg.IsOpen())
            {
                if (type.Contains("Save"))
                {
                    // Save progress is drawn after a fixed base of four plus one element per
                    // table. With 10 tables, offset and total are both 14, so progress 0.5 gives
                    // 14 + 7 = element 21.
                    var     offset              = 4 + Instance.TableModel.TableList.Count;
                    double  totalElements       = 4 + Instance.TableModel.TableList.Count;
                    var     percentageSaveDoubl = progress * totalElements;
                    LoadingDlg.SetCurrentElement(offset + (int)percentageSaveDoubl);
                }
                else if (type.Contains("Load"))
                {
                    // Load progress is scaled to 100 elements and truncated, so progress 0.376
                    // gives element 37.
                    const double totalElements      = 100.0;
                    var          percentageLoadInt = (int)(progress * totalElements);
                    LoadingDlg.SetCurrentElement(percentageLoadInt);
                }
            }
        }


        /// <summary>
        /// Returns the registry settings key used when sending crash files, opened through
        /// Instance.GetRegistry with a fixed subkey path.
        /// </summary>
        public override ModifyRegistry GetRegistryForSkickaKrashfil()
        {
            return Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
        }


        /// <summary>
        /// Recomputes ContainsFormForExportSRU. It is reset to false first, so with no forms, or no
        /// qualifying form, it stays false.
        /// </summary>
        public override void UpdateExportSRU()
        {
            ((WinSkattAppData)AppData).ContainsFormForExportSRU = false;

            if (Instance.FormModel.Formlist.Count > 0)
            {
                for (var i = 0; i < Instance.FormModel.Formlist.Count; i++)
                {
                    var extCanonicalForm = Instance.FormModel.Formlist[i] as Form;

                    // A form qualifies when it may be exported via SRU and its control 950 (built
                    // from FormNo * 1000) is valid and holds 1. The scan stops at the first form
                    // that qualifies.
                    if (OkToExportViaSRUELDA(extCanonicalForm.FormNo) && Instance.AnyForm.GetIsFieldValid(MainForm.MakeControlNo(extCanonicalForm.FormNo * 1000, 950), extCanonicalForm.MultNo) && Instance.AnyForm.GetField(MainForm.MakeControlNo(extCanonicalForm.FormNo * 1000, 950), extCanonicalForm.MultNo) == 1)
                    {
                        ((WinSkattAppData)AppData).ContainsFormForExportSRU = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Both overloads pass the call to the WinSkatt conversion manager singleton. This one uses
        /// no overrides.
        /// </summary>
        public override List<object> GetSaveList(bool showLoadingDialog = false)
        {
            return WinSkattConversionManager.WinSkattConversionManager.Instance.GetSaveList(showLoadingDialog);
        }

        /// <summary>
        /// Each override replaces the matching live model in the data the conversion manager
        /// collects for saving. A null override leaves that part as it is.
        /// </summary>
        public override List<object> GetSaveList(bool showLoadingDialog = false, BasInfo basInfoOverride = null, FormModel formModelOverride = null, AppData appDataOverride = null, DocSettings docSettingsOverride = null, TableModel tableModelOverride = null, object specificOverride = null)
        {
            return (WinSkattConversionManager.WinSkattConversionManager.Instance as WinSkattConversionManager.WinSkattConversionManager).GetSaveList(showLoadingDialog, basInfoOverride, formModelOverride, appDataOverride, docSettingsOverride, tableModelOverride, specificOverride);
        }

        /// <summary>
        /// Passes the loaded values to the conversion manager. With openToApplication it builds the
        /// load list for the running application.
        /// </summary>
        public override List<object> GetLoadList(List<object> values, bool openToApplication = true)
        {
            return (WinSkattConversionManager.WinSkattConversionManager.Instance as WinSkattConversionManager.WinSkattConversionManager).GetLoadList(values, openToApplication);
        }


        /// <summary>
        /// Deletes the temporary file directory and everything in it. Any exception is swallowed,
        /// so a locked or missing folder never stops the caller.
        /// </summary>
        public void DeleteTempFolder()
        {
            try
            {
                var tempfilePath = GetTemporaryFileDirectory();
                if (Directory.Exists(tempfilePath))
                {
                    Directory.Delete(tempfilePath, true);
                }
            }
            catch {}
        }

        /// <summary>
        /// Builds the path to an SRU template file. It picks the file name from the main form
        /// number, and for form 102 also from IsForenklatArsbokslut. Any malltyp other than "SRU"
        /// returns ApplicationPath unchanged. An unlisted main form returns only the folder path,
        /// with its trailing backslash.
        /// </summary>
        public string GetPathToMall(string malltyp)
        {
            string           customerDeclarationFilePath = ApplicationPath;
            string name                        = "";

            if (malltyp == "SRU")
            {
                customerDeclarationFilePath += "\\Resources\\XML\\Konto SRU\\";

                if (AnyForm.GetMainForm() == 102)
                {
                    if (((WinSkattAppData)AppData).IsForenklatArsbokslut)
                    {
                        name = "SRU Förenklad K1 NE.pg1";
                    }
                    else
                    {
                        name = "SRU Enskild firma NE.pg1";
                    }
                    customerDeclarationFilePath += name;
                }
                else if (AnyForm.GetMainForm() == 135 || AnyForm.GetMainForm() == 182)
                {
                    name = "SRU Aktiebolag mfl INK2.pg1";
                    customerDeclarationFilePath += name;
                }
                else if (AnyForm.GetMainForm() == 190 || AnyForm.GetMainForm() == 214)
                {
                    name = "SRU Stiftelser Ideell förening mfl INK3.pg1";

                    customerDeclarationFilePath += name;
                }
                else if (AnyForm.GetMainForm() == 140 || AnyForm.GetMainForm() == 217)
                {
                    name = "SRU Handelsbolag INK4.pg1";

                    customerDeclarationFilePath += name;
                }
            }
            return customerDeclarationFilePath;
        }

        /// <summary>
        /// Fills the SruIndelning table from an encrypted XML template. An empty path means the
        /// template from GetPathToMall("SRU"). A null or missing path leaves the table untouched.
        /// Existing rows are cleared first, so each load replaces the table's contents.
        /// </summary>
        public void LoadSruIndelning(string path)
        {
            if (path == "") path = GetPathToMall("SRU");

            if (path != null && File.Exists(path))
            {
                SruIndelning = TableModel.GetTable("SruIndelning");
                SruIndelning.Rows.Clear();

                DataRow           newDataRow            = null;
                var columnCount = 0;

                // The file is decrypted before parsing. XmlResolver is set to null on both the
                // reader and the document, so no external resources are resolved while loading.
                var             reader        = new XmlTextReader(FileUtilities.DecryptFile(path));
                reader.XmlResolver            = null;
                var             doc           = new XmlDocument();
                doc.XmlResolver               = null;
                doc.Load(reader);
                reader.Close();

                var             rootElement   = doc.DocumentElement;
                XmlNodeList     o;

                // Counts columns by probing Column1, Column2 and so on until a tag is absent. If
                // Column1 to Column4 exist, columnCount ends at 4.
                var i = 1;
                do
                {
                    o = rootElement.GetElementsByTagName("Column" + i.ToString());
                    if (o.Count == 0)
                    {
                        break;
                    }
                    i++;
                    columnCount++;
                }
                while (o.Count > 0);

                var             rowList       = rootElement.GetElementsByTagName("Row");

                var             rowListLength = rowList.Count;

                var rowIndex = 0;
                var cellIndex = 0;

                var rowNumber = 1;

                // rowIndex moves on its own: the inner loop skips rows with no child nodes, adds
                // the first non-empty row and breaks, then rowIndex steps past that row.
                for (var rowIndex2 = 0; rowIndex2 < rowListLength; rowIndex2++)
                {
                    var rowNode = rowList.Item(rowIndex);
                    if (rowNode != null)
                    {
                        rowNode.CreateNavigator();
                        var cellList  = rowNode.ChildNodes;

                        while (true)
                        {
                            rowNode = rowList.Item(rowIndex);
                            if (rowNode == null) break;
                            cellList = rowNode.ChildNodes;

                            if (cellList.Count > 0)
                            {
                                newDataRow = SruIndelning.NewRow();


                                // Column 0 holds the row number, the cells follow in their named columns
                                for (var cellIndex2 = 0; cellIndex2 <= columnCount && cellIndex2 <= cellList.Count; cellIndex2++)
                                {
                                    if (cellIndex2 == 0)
                                    {
                                        newDataRow[0] = rowNumber.ToString();
                                    }
                                    else
                                    {
                                        // The target column comes from the element name with its
                                        // first six characters removed, so "Column3" writes to
                                        // column 3. The cell loop stops at whichever is smaller,
                                        // columnCount or the row's cell count.
                                        cellIndex = Int32.Parse(rowNode.ChildNodes.Item(cellIndex2 - 1).Name.Remove(0, 6));
                                        newDataRow[cellIndex] = cellList.Item(cellIndex2 - 1).InnerXml.Trim();
                                    }
                                }

                                SruIndelning.Rows.Add(newDataRow);
                                // rowNumber counts only rows that were added, so skipped empty
                                // rows leave no gaps in column 0.
                                rowNumber++;
                                break;
                            }
                            rowIndex++;
                        }
                        rowIndex++;
                    }
                }

                // Records the template name without its extension in app data, so the loaded
                // template can be identified later.
                TableModel.SetTable("SruIndelning", SruIndelning);


                ((WinSkattAppData)AppData).SruIndelningMall = Path.GetFileNameWithoutExtension(path);
            }
        }


        /// <summary>
        /// Returns the first SRU code (column 2) of the first SruIndelning row whose column 1
        /// matches the account. An empty account, another table name or no match gives "".
        /// </summary>
        public string GetKontoSru1(string konto, string tableName)
        {
            var res = "";

            if (konto == "") return res;
            if (tableName == "SruIndelning")
            {
                var table = TableModel.GetTable("SruIndelning");

                for (var itemIndex = 0; itemIndex < table.Rows.Count; itemIndex++)
                {
                    var row          = table.Rows[itemIndex];
                    var range       = row[1].ToString();

                    // A value with "-" is treated as a range and checked with AccountTester. Both
                    // halves must parse as integers, or Int32.Parse throws. Otherwise the account
                    // must equal the text exactly, so "1930" does not match "01930".
                    if (range.Contains("-"))
                    {
                        var rangeKonton                                = range.Split('-');
                        var rangeStart                                 = Int32.Parse(rangeKonton[0]);
                        var rangeEnd                                   = Int32.Parse(rangeKonton[1]);

                        if (AccountTester.IsAccountInAccounts(konto, row[1].ToString()))
                        {
                            res = row[2].ToString();
                            return res;
                        }
                    }
                    else if (range == konto)
                    {
                        res = row[2].ToString();
                        return res;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Same lookup as GetKontoSru1, but returns the second SRU code from column 3.
        /// </summary>
        public string GetKontoSru2(string konto, string tableName)
        {
            var res = "";

            if (konto == "") return res;
            if (tableName == "SruIndelning")
            {
                var table = TableModel.GetTable("SruIndelning");

                for (var itemIndex = 0; itemIndex < table.Rows.Count; itemIndex++)
                {
                    var row          = table.Rows[itemIndex];
                    var range       = row[1].ToString();

                    if (range.Contains("-"))
                    {
                        var rangeKonton                                = range.Split('-');
                        var rangeStart                                 = Int32.Parse(rangeKonton[0]);
                        var rangeEnd                                   = Int32.Parse(rangeKonton[1]);

                        if (AccountTester.IsAccountInAccounts(konto, row[1].ToString()))
                        {
                            res = row[3].ToString();
                            return res;
                        }
                    }
                    else if (range == konto)
                    {
                        res = row[3].ToString();
                        return res;
                    }
                }
            }
            return res;
        }


        /// <summary>
        /// Returns the first row whose key column equals the account as text, or null. SruKontroll
        /// keeps the account number in column 1, the way ImportKontoValue writes it. All other
        /// tables are searched on column 0.
        /// </summary>
        public DataRow GetAccountInList(string account, string list)
        {
            var columnIndex = 0;

            if (list == "SruKontroll")
            {
                columnIndex = 1;
            }

            var table = TableModel.GetTable(list);

            for (var itemIndex = 0; itemIndex < table.Rows.Count; itemIndex++)
            {
                var row = table.Rows[itemIndex];
                if (row[columnIndex] != null && row[columnIndex].ToString() == account)
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes each imported value that has a nonzero control number into one new template form.
        /// The form is created on the first such value, from that value's page and MultNo. Later
        /// values go to the same form. The caller's ActiveForm is restored afterwards, and the
        /// result is always 1.
        /// </summary>
        public int ImportValues(SieImport sieImport, long FormNo, long MultNo)
        {
            var activeForm                = ActiveForm;
            WinSkattFormWorksheet newForm = null;

            for (var controlNoIndex = 0; controlNoIndex < sieImport.dataList.Count; controlNoIndex++)
            {
                var data = sieImport.dataList[controlNoIndex] as Data;

                if (data.controlNo != 0)
                {
                    if (newForm == null)
                    {
                        newForm                = (WinSkattFormWorksheet)Instance.CreateTemplateForm(MainForm.ControlNoToPageNo(data.controlNo), MultNo);
                        ActiveForm             = newForm;
                    }
                    ActiveForm.SetField(data.controlNo, data.value, MultNo);
                    // FarProcessControl runs right after each SetField, so the form reacts to a
                    // value before the next one is written.
                    ActiveForm.FarProcessControl(data.controlNo);
                }
            }

            if (newForm != null)
            {
                newForm.UpdateCtrls();
            }

            ActiveForm = activeForm;

            return 1;
        }

        /// <summary>
        /// Rebuilds the SruKontroll rows for this import's form and multiple, and collects warnings
        /// for accounts whose first SRU code has no control number. It resets _checkSRU and
        /// showCHKSRU at the start. The import entry points in this file read showCHKSRU
        /// afterwards.
        /// </summary>
        public int ImportKontoValue(CoreImportExport.SIE.SieKontoImport sieKontoImport, SieImport sieImport)
        {
            _checkSRU.Clear();
            showCHKSRU = false;
            var               warningText  = "";
            var table      = TableModel.GetTable("SruKontroll");
            DataRow              row;

            for (var tableIndex = 0; tableIndex < table.Rows.Count; tableIndex++)
            {
                row = table.Rows[tableIndex];

                if (row[6].ToString() == sieImport.formNo)
                {
                    if (row[7].ToString() == sieImport.multNo.ToString())
                    {
                        // Rows for the same formNo and multNo are removed first, so a repeated
                        // import replaces the rows instead of adding to them. tableIndex is
                        // stepped back so the row that moves into the freed slot is still checked.
                        table.Rows.RemoveAt(tableIndex);
                        tableIndex--;
                    }
                }
            }

            for (var accountIndex = 0; accountIndex < sieKontoImport.kontoList.Count; accountIndex++)
            {
                var konto = sieKontoImport.kontoList[accountIndex] as Konto;

                // Accounts with a closing balance of exactly zero get no row.
                if (konto.UB != 0.0)
                {
                    row = table.NewRow();

                    // Row numbers follow the current row count. Account numbers below 1000 get a
                    // leading zero, so 930 becomes "0930". The balance is formatted with two
                    // decimals and no grouping, so 1234.5 becomes "1234.50". A zero SRU code is
                    // stored as "".
                    row[0] = table.Rows.Count + 1;
                    row[1] = konto.kontoNo < 1000 ? "0" + konto.kontoNo : konto.kontoNo.ToString();
                    row[2] = konto.kontoName;
                    row[3] = string.Format("{0:##########0.00}", konto.UB);
                    row[4] = konto.sruNo1.ToString();
                    row[5] = konto.sruNo2.ToString();
                    if (row[4].ToString() == "0") row[4] = "";
                    if (row[5].ToString() == "0") row[5] = "";
                    row[6] = sieImport.formNo;
                    row[7] = sieImport.multNo.ToString();

                    table.Rows.Add(row);
                    table.AcceptChanges();

                    // A warning is added when the first SRU code maps to control number 0. Its
                    // fields (file name, account number, account name, balance) are joined with
                    // "¤".
                    if (sieImport.SruNoToConrolNo(konto.sruNo1) == 0)
                    {
                        showCHKSRU  = true;
                        warningText = sieKontoImport.name + "¤" + konto.kontoNo + "¤" + konto.kontoName + "¤" + konto.UB;
                        _checkSRU.Add(warningText);
                    }
                }
            }

            return 1;
        }

        /// <summary>
        /// Loads the SRU mapping file Resources\SRU\_ plus name plus extension into a new
        /// sieImport.sruArray, replacing any earlier list. Each token is rewritten to a control
        /// number. Returns true only when the file exists. Otherwise sruArray is left as it was.
        /// </summary>
        public static bool CreateArray(SieImport sieImport, string name, string applicationPath, string extension)

        {
            string      line;
            bool        TestIfIsActive = false;
            var path = applicationPath + "\\Resources\\SRU\\_" + name + extension;

            if (File.Exists(path))
            {
                if (sieImport.sruArray != null)
                {
                    sieImport.sruArray = null;
                }

                sieImport.sruArray = new ArrayList();

                if (sieImport.sruArray != null)
                {
                    var sr       = new StreamReader(FileUtilities.DecryptFile(path));

                    line = sr.ReadLine();
                    var testString = line;
                    long intValue = 0;
                    string[] substring = null;
                    while (line != null)
                    {
                        // Empty lines and lines without "=" are skipped and not added.
                        if (line.Length == 0 || !line.Contains("="))
                        {
                            line = sr.ReadLine();
                            continue;
                        }
                        // Takes the token after the first "=", without ";", cut at ":", with "-"
                        // removed and trimmed. For "k=ab_cd:x;" the token is "ab_cd", split into
                        // ["ab","cd"] for GetControlNo.
                        intValue = 0;
                        testString = line.Replace(";", "");
                        testString = testString.Substring(testString.IndexOf("=") + 1);

                        if (testString.Contains(":"))
                            testString = testString.Substring(0, testString.IndexOf(":"));

                        if (testString.Contains("-"))
                            testString = testString.Replace("-", "");

                        testString = testString.Trim();
                        substring = testString.Split('_');

                        if (substring != null)
                        {
                            intValue = Instance.AnyForm.GetControlNo(substring);
                        }

                        // The token is replaced in the original line by its control number. With
                        // number n, "k=ab_cd:x;" is stored as "k=n:x;".
                        line = line.Replace(testString, intValue.ToString());
                        sieImport.sruArray.Add(line);

                        line = sr.ReadLine();
                    }
                    sr.Close();

                    TestIfIsActive = true;
                }
            }

            return TestIfIsActive;
        }


        /// <summary>
        /// Loads the import mapping, using the .pg1 file for the given name.
        /// </summary>
        public bool CreateImportArray(SieImport sieImport, string name, string applicationPath)
        {
            return CreateArray(sieImport, name, applicationPath, ".pg1");
        }



        /// <summary>
        /// Imports an SIE file either from the row selected in the guide, or, when isFile is set,
        /// from the file, financial year and org number passed in. Returns true only when parsing
        /// succeeds, the import is not cancelled and DoImport reports success.
        /// </summary>
        public bool SIE_FileImport(GuideNy guide, bool isFile = false, string _file = "", string _raken = "", string _org = "")
        {
            GuideSieImport guideSieImportSelectedRow = null;
            if (!isFile)
            {
                guideSieImportSelectedRow = guide.GuideSieImportSelectedRow;
            }
            string file = string.Empty;
            if (!isFile)
            {
                file = guideSieImportSelectedRow.FilePath;
            }
            else
            {
                file = _file;
            }
            string item_1 = string.Empty;            
            string item_2 = string.Empty;
            if (!isFile)
            {
                item_1 = guideSieImportSelectedRow.Räkenår;
                item_2 = guideSieImportSelectedRow.Orgnr;
            }else
            {
                item_1 = _raken;
                item_2 = _org;
            }            
            CoreImportExport.SIE.SieImport sieImport = new CoreImportExport.SIE.SieImport();

            SieParser sieParser = new SieParser(sieImport, file, true);

            long formNo = 0;
            // The period comes from the financial year and org number. The default form is 183 for
            // P4 and 136 for any other period. Declaration type may then override it.
            string period = GetPeriod(item_1, item_2, true);
            string oldPeriod = Instance.Period;

            if (period == "P4")
                formNo = 183;

            else
                formNo = 136;

            if (!isFile)
            {
                // In guide mode, both the org number text box and the selected row's org number
                // are tested. P3 gives 194 or 191, and P4 gives 219 or 141, depending on the
                // period. Otherwise the guide's form number is used when it marks a physical
                // person or the org number is P1.
                if (GetTypeOfDeclaration(guide.tBoxOrgnr.Text) == DeclarationType.P3 || GetTypeOfDeclaration(guideSieImportSelectedRow.Orgnr) == DeclarationType.P3)
                {
                    if (period == "P4")
                        formNo = 194;
                    else
                        formNo = 191;
                }
                else if (GetTypeOfDeclaration(guide.tBoxOrgnr.Text) == DeclarationType.P4 || GetTypeOfDeclaration(guideSieImportSelectedRow.Orgnr) == DeclarationType.P4)
                {
                    if (period == "P4")
                        formNo = 219;
                    else
                        formNo = 141;
                }
                else
                if (guide.isFysiker || GetTypeOfDeclaration(guideSieImportSelectedRow.Orgnr) == DeclarationType.P1)
                    formNo = guide.GetFormNo;
            }
            else if (GetTypeOfDeclaration(_org) == DeclarationType.P3)
            {
                if (period == "P4")
                    formNo = 194;
                else
                    formNo = 191;
            }
            else if (GetTypeOfDeclaration(_org) == DeclarationType.P4)
            {
                if (period == "P4")
                    formNo = 219;
                else
                    formNo = 141;
            }
            else if (GetTypeOfDeclaration(_org) == DeclarationType.P1)
            {
                formNo = 187;
            }

            bool arsbokslut = false;
            bool bn6 = false;

            // Year-end closing and BN6 come only from the guide's check boxes. In file mode both
            // stay false, and bne is always false here.
            if (!isFile)
            {
                arsbokslut = guide.cB_Arsbokslut.IsChecked == true;
                bn6 = guide.cB_BN6.IsChecked == true;
            }

            var bne = false;

            var importOk = false;

            if (sieParser.Compile() && !sieParser.CancelImport)
            {
                bool isBAS2012 = false;
                 
                // isBAS2012 is set from the selected row's chart type being "BAS96", and it is
                // passed to DoImport as is. File mode leaves it false.
                if (!isFile )
                {
                    isBAS2012 = (guideSieImportSelectedRow.KontoplanTyp == "BAS96");
                }
                // Meddelande om BAS 96
                if (!isFile && guideSieImportSelectedRow.KontoplanTyp == "BAS96")
                {
                    QuickMessage.Show("Den fil du importerar verkar avse bas 96.\nDet kan också vara så att gamla konton som inte används längre ligger kvar i kontoplanen. Om så är fallet kan du bortse från denna varning.\nDe SRU-förslag som finns i SRU-kontrollen avser bas 2012", "BL Skatt 2017.7.103", QuickMessage.Type.Ok, QuickMessage.Image.Warning, false);
                }


                // The application is converted to the file's period before importing. If the
                // import fails, it is converted back from the new period to oldPeriod.
                if (Instance.Period != period)
                {
                    HandleConversionBetweenPeriods(Instance.Period, period);
                }

                // RUN

                importOk = Instance.DoImport(sieImport, file, formNo, arsbokslut, isBAS2012, bn6, bne);


                if (importOk)
                {
                    // Forms 141 and 219 are followed by companion forms 145 and 221, both created
                    // as multiple 1 with their GUI forms.
                    if (formNo == 141)
                    {
                        CreateForm(145, 1);
                        CreateGUIForm(145, 0, 0, 1, -1);
                    }
                    if (formNo == 219)
                    {
                        CreateForm(221, 1);
                        CreateGUIForm(221, 0, 0, 1, -1);
                    }

                    // The SRU template is reloaded after the import, so SruIndelning matches the
                    // declaration type that was just imported.
                    LoadSruIndelning("");

                    // If ImportKontoValue flagged unmapped accounts, the SRU check form 800 is
                    // created, and the imported form number and multiple are stored in its fields.
                    // Otherwise the imported form is shown and recalculated when it is active.
                    if (showCHKSRU)
                    {
                        CreateForm(800, 1);
                        Instance.AnyForm.SetField(800000004, formNo, 1);
                        Instance.AnyForm.SetField(800000005, sieImport.multNo, 1);
                    }
                    else if (formNo != 0)
                    {
                        ShowForm(formNo, sieImport.multNo);
                        UpdateGUI(formNo, sieImport.multNo);

                        if (Instance.ActiveForm != null && Instance.ActiveForm.FormNo == formNo)
                        {
                            ((WinSkattFormWorksheet)Instance.ActiveForm).SumAll();
                            ((WinSkattFormWorksheet)Instance.ActiveForm).UpdateCtrls();
                        }
                    }
                }
                else
                {
                    HandleConversionBetweenPeriods(period, oldPeriod);
                }
            }


            return importOk;
        }

        /// <summary>
        /// Runs the modal SIE import guide and then imports the chosen file. Returns true whenever
        /// the guide finished with a file name, even if parsing or the import failed. If the guide
        /// was cancelled, it marks the event handled and returns false.
        /// </summary>
        public bool OnGuideSIEClick(object sender, RoutedEventArgs e)
        {
            wgSIE     = new GuideSIE();
            var bitMap          = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/FenraRex.ico", UriKind.RelativeOrAbsolute));
            wgSIE.Icon = bitMap;
            Instance.ThemeManager.SetTheme(wgSIE);
            wgSIE.initGuide("ImportSIE");
            wgSIE.SieImportStandard(sender, e);
            wgSIE.ShowDialog();
            if (wgSIE.finished && wgSIE.filNamn.Length != 0)
            {
                Mouse.SetCursor(Cursors.Wait);
                var  file = wgSIE.filNamn;
                long formNo;
                var  importIsArsbokslut     = wgSIE.cB_Arsbokslut.IsChecked == true;
                var  bas96                  = wgSIE.cB_Bas96.IsChecked == true;
                var  bn6                    = wgSIE.cB_BN6.IsChecked == true;
                var  bne                    = wgSIE.cB_BNE.IsChecked == true;

                {
                    // The guide's form number is moved to its P4 variant when the period is P4:
                    // 136 becomes 183, 191 becomes 194, and 141 becomes 219.
                    formNo = wgSIE.GetFormNo;

                    SieImport sieImport;
                    SieParser sieParser;
                    string     period;
                    string     oldPeriod;
                    {
                        sieImport = new SieImport();
                        sieParser = new SieParser(sieImport, file, true);
                        period = GetPeriod(wgSIE.GuideSieImportSelectedRow.Räkenår, wgSIE.GuideSieImportSelectedRow.Orgnr, true);
                        // The current period is copied before any conversion, so a failed import
                        // can restore it.
                        oldPeriod = Instance.Period.Clone().ToString();

                        if (period == "P4" && formNo == 136)
                            formNo = 183;
                        if (period == "P4" && formNo == 191)
                            formNo = 194;
                        if (period == "P4" && formNo == 141)
                            formNo = 219;
                    }

                    if (sieParser.Compile() && !sieParser.CancelImport)
                    {
                        // meddelande om BAS96
                        if (wgSIE.selectedFileIsBas96)
                        {
                            QuickMessage.Show("Den fil du importerar verkar avse bas 96.\nDet kan också vara så att gamla konton som inte används längre ligger kvar i kontoplanen. Om så är fallet kan du bortse från denna varning.\nDe SRU-förslag som finns i SRU-kontrollen avser bas 2012", "BL Skatt 2017.7.103", QuickMessage.Type.Ok, QuickMessage.Image.Warning, false);
                        }


                        if (Instance.Period != period)
                        {
                            HandleConversionBetweenPeriods(Instance.Period, period);
                        }

                        // RUN
                        if (Instance.DoImport(sieImport, file, formNo, importIsArsbokslut, bas96, bn6, bne))
                        {
                            ((WinSkattAppData)this.AppData).IsForenklatArsbokslut = !importIsArsbokslut;

                            LoadSruIndelning("");

                            // Unlike SIE_FileImport, the check form 800 is shown here with
                            // ShowForm rather than only created.
                            if (showCHKSRU)
                            {
                                ShowForm(800, 1);
                                Instance.AnyForm.SetField(800000004, formNo, 1);
                                Instance.AnyForm.SetField(800000005, sieImport.multNo, 1);
                            }
                            else if (formNo != 0)
                            {
                                ShowForm(formNo, sieImport.multNo);
                                UpdateGUI(formNo, sieImport.multNo);

                                if (Instance.ActiveForm != null && Instance.ActiveForm.FormNo == formNo)
                                {
                                    ((WinSkattFormWorksheet)Instance.ActiveForm).SumAll();
                                    ((WinSkattFormWorksheet)Instance.ActiveForm).UpdateCtrls();
                                }
                            }
                            else if (Instance.ActiveForm != null && ((bne && Instance.ActiveForm.FormNo == 647) || (bn6 && Instance.ActiveForm.FormNo == 585)))
                            {
                                ((WinSkattFormWorksheet)Instance.ActiveForm).SumAll();
                                ((WinSkattFormWorksheet)Instance.ActiveForm).UpdateCtrls();
                            }
                        }
                        else
                        {
                            HandleConversionBetweenPeriods(period, oldPeriod);
                        }
                    }
                    // Timers are restarted and the document is marked as open and dirty after any
                    // finished guide, whether or not the import succeeded.
                    NewInternTimer();
                    NewExternTimer();
                    IsInFile = true;
                    IsDirty  = true;
                    Mouse.SetCursor(Cursors.Arrow);
                }

                return true;
            }
            if (e != null)
            {
                e.Handled = true;
            }
            return false;
        }

    }
}
