/*
 * Moves a document between its flat list of save entries and the live models held by the
 * WinSkattMain singleton, and upgrades older files while loading. GetSaveList writes basic info,
 * form model, app data, document settings, table model, company list and declaration list in a
 * fixed order, and GetLoadList reads those positions back. Loading compares the file's version
 * with the program's, then steps the version string one release at a time through a switch whose
 * cases apply that release's data changes. The final case turns the raw entries into objects.
 * While a load runs, staticValues holds the raw list so HandleMoveInto can edit its table data in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Data;
using CommonWinSkattFunctions;
using CoreConversionManager;
using CoreFormModel;
using WinSkattMainClass;
using CoreUtilities;
using WinSkattInfo;
using DocumentSettings;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;
using WinSkattFaab;
using Forms;

namespace WinSkattConversionManager
{
	/// <summary>
	/// Subclass of ConversionManager for this application. The static Instance property at the end
	/// creates it on first use, and most overrides read or replace state on WinSkattMain.Instance.
	/// </summary>
	class WinSkattConversionManager : ConversionManager
    {
        /// <summary>
        /// Holds the same list object that GetLoadList received, from its first line until just
        /// before it returns, and is null at all other times. HandleMoveInto uses null versus
        /// non-null to choose between editing the raw table entries of the file being loaded and
        /// calling the live calculation helper.
        /// </summary>
        private List<object> staticValues;

		public WinSkattConversionManager()
		{
			
		}

        public override void InitializeNewlyCreatedForm(long formNo, long multNo, bool createParents, FormModel tmpModel)
        {
            
        }

        /// <summary>
        /// Resolves the worksheet name to a form number, then visits every form in the model with
        /// that number, whatever its multiplicity. For each of its pages it asks WinSkattMain for a
        /// template form built from a page number and the form's multiplicity number, and runs the
        /// sum routine of that template.
        /// </summary>
        public override void SumWorksheetByName(String worksheetName, FormModel formModel, bool openToApplication = true)
        {
            long formNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(worksheetName);

            for (int i = 0; i < formModel.Formlist.Count; i++)
            {
                var f = formModel.Formlist[i] as Form;

                if (f.FormNo == formNo)
                {
                    for (int j = 0; j < f.PageList.Count; j++)
                    {
                        var wsf = WinSkattMain.Instance.CreateTemplateForm((f.PageList[0] as Page).PageNo, f.MultNo);

                        // The form worksheet type needs FarPreProcessForm to run before FarSumAll,
                        // while the general worksheet type only gets FarSumAll. Any other object
                        // returned by CreateTemplateForm is left alone, as is a null, because the
                        // is checks fail.
                        if (wsf is WinSkattFormWorksheet)
                        {
                            (wsf as WinSkattFormWorksheet).FarPreProcessForm();
                            (wsf as WinSkattFormWorksheet).FarSumAll();
                        }
                        else if (wsf is WinSkattGeneralFormWorksheet)
                        {
                            (wsf as WinSkattGeneralFormWorksheet).FarSumAll();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new, empty list on every call, so a caller that adds to it never affects
        /// another caller.
        /// </summary>
        public override List<long> GetSumOrder()
        {
            return new List<long>();
        }

        /// <summary>
        /// Returns true for every form number, including ones that are unknown.
        /// </summary>
        public override bool CanRemoveForm(long formNo)
		{
            return true;
		}

        /// <summary>
        /// The form model lives on the WinSkattMain singleton. Replacing it through SetFormModel is
        /// therefore immediately visible to every other reader of WinSkattMain.Instance.FormModel.
        /// </summary>
        public override FormModel GetFormModel()
        {
            return WinSkattMain.Instance.FormModel;
        }

        public override void SetFormModel(FormModel formModel)
        {
            WinSkattMain.Instance.FormModel = formModel;
        }

        public override Window GetMainWindow()
        {
            return WinSkattMain.Instance.MainWindow;
        }

        public override void RecreateTabItemsToWorksheet()
        {
            WinSkattMain.Instance.RecreateTabItemsToWorksheet();
        }

        /// <summary>
        /// Uses the same name-to-number lookup as SumWorksheetByName. HandleMoveInto calls it with
        /// the first two underscore-separated parts of a control number.
        /// </summary>
        public override long GetFormNo(string form)
        {
            return CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(form);
        }

        /// <summary>
        /// Shorthand that passes null for every override, so each part of the save list comes from
        /// the current WinSkattMain state.
        /// </summary>
        public override List<object> GetSaveList(bool showLoadingDialog = false)
        {
            return GetSaveList(showLoadingDialog, null, null, null, null, null, null);
        }

        /// <summary>
        /// Each override argument replaces one source of data, and a null argument means the value
        /// held on WinSkattMain is used instead. When the dialog flag is set, progress is reported
        /// after each part. The positions written here (0 basic info, 1 form model, 2 app data, 3
        /// document settings, 4 tables, then companies and declarations) are the positions
        /// GetLoadList reads.
        /// </summary>
        public override List<object> GetSaveList(bool showLoadingDialog = false, CoreInfo.BasInfo basInfoOverride = null, FormModel formModelOverride = null, CoreInfo.AppData appDataOverride = null, CoreInfo.DocSettings docSettingsOverride = null, CoreTableModel.TableModel tableModelOverride = null, object specificOverride = null)
        {
            var basInfo = basInfoOverride;
            if (basInfo == null)
                basInfo = WinSkattMain.Instance.BasInfo;

            var formModel = formModelOverride;
            if (formModel == null)
                formModel = WinSkattMain.Instance.FormModel;

            var appData = appDataOverride;
            if (appData == null)
                appData = WinSkattMain.Instance.AppData;

            var docSettings = docSettingsOverride;
            if (docSettings == null)
                docSettings = WinSkattMain.Instance.DocSettings;

            var tableModel = tableModelOverride;
            if (tableModel == null)
                tableModel = WinSkattMain.Instance.TableModel;

            // specificOverride is read as a List of object whose item 0 is the company list and
            // item 1 is the declaration list. If an item has the wrong type, the as cast yields
            // null and the singleton's list is used for that item.
            List<ForetagFAAB> foretagFAABList = null;
            if (specificOverride != null)
                foretagFAABList = (specificOverride as List<object>)[0] as List<ForetagFAAB>;

            if (foretagFAABList == null)
                foretagFAABList = WinSkattMain.Instance.ForetagListFAAB;

            List<P_BILAGEHANTERARE.DeklarationObjects> deklarationList = null;
            if(specificOverride != null)
                deklarationList = (specificOverride as List<object>)[1] as List<P_BILAGEHANTERARE.DeklarationObjects>;

            if (deklarationList == null)
                deklarationList = P_BILAGEHANTERARE.DeklarationStatus;

            List<object> saveList = new List<object>();
            saveList.Add(basInfo.GetAsSaveList());

            if (showLoadingDialog)
                LoadingDlg.SetCurrentElement(1);

            saveList.Add(formModel.GetAsSaveList());

            if (showLoadingDialog)
                LoadingDlg.SetCurrentElement(2);

            // App data and document settings are cast to the application's own subclasses, so
            // their save lists come from WinSkattAppData and WinSkattDocSettings.
            saveList.Add((appData as WinSkattAppData).GetAsSaveList());

            if (showLoadingDialog)
                LoadingDlg.SetCurrentElement(3);

            saveList.Add((docSettings as WinSkattDocSettings).GetAsSaveList());

            if (showLoadingDialog)
                LoadingDlg.SetCurrentElement(4);

            // Rebuilds every DataTable inside a new TableModel, copying the table name, column
            // names, column types and rows. The new model is serialized and the source table model
            // is never modified. Row values are copied by position, which is correct because the
            // columns were added in the source's order.
            CoreTableModel.TableModel newTableModel = new CoreTableModel.TableModel();
            List<object> lastTablePack = new List<object>();

            for (int i = 0; i < tableModel.TableList.Count; i++)
            {
                DataTable table = tableModel.TableList[i] as DataTable;

                List<String> tableColumns = new List<string>();
                List<object> tableColumnDataTypes = new List<object>();

                for (int j = 0; j < table.Columns.Count; j++)
                {
                    DataColumn dc = table.Columns[j];
                    tableColumns.Add(dc.ColumnName);
                    tableColumnDataTypes.Add(dc.DataType);
                }

                DataTable newTable = newTableModel.CreateTable(table.TableName, tableColumns.ToArray(), tableColumnDataTypes.ToArray());

                for (int j = 0; j < table.Rows.Count; j++)
                {
                    DataRow dr = newTable.NewRow();

                    for (int k = 0; k < table.Rows[j].ItemArray.Length; k++)
                    {
                        dr[k] = table.Rows[j].ItemArray[k];
                    }

                    newTable.Rows.Add(dr);
                }

                tableColumns.Clear();
                tableColumnDataTypes.Clear();

                // The progress index is 4 plus the table index. The first table therefore reports
                // 4 again, the same value as after document settings, and three tables report 4, 5
                // and 6.
                if (showLoadingDialog)
                    LoadingDlg.SetCurrentElement(4 + i);
            }

            saveList.Add(newTableModel.GetAsSaveList());

            for (int i = 0; i < lastTablePack.Count; i++)
            {
                List<List<object>> table = lastTablePack[i] as List<List<object>>;
                saveList.Add("~<~");

                for (int j = 0; j < table.Count; j++)
                {
                    List<object> row = table[j];

                    for (int k = 0; k < row.Count; k++)
                    {
                        saveList.Add(row[k]);
                    }
                }

                saveList.Add("~>~");
            }

            lastTablePack.Clear();

            List<object> val = new List<object>();

            // The two branches give different layouts. With no companies, three separate entries
            // are appended: the start marker, an empty list and the end marker. Otherwise a single
            // entry is appended, holding the start marker, each company's save list and the end
            // marker. The declaration list's position therefore depends on which branch ran.
            if (foretagFAABList.Count == 0)
            {
                saveList.Add("~<~");
                saveList.Add(val);
                saveList.Add("~>~");
            }
            else
            {
                val.Add("~<~");

                for (int i = 0; i < foretagFAABList.Count; i++)
                {
                    val.Add(foretagFAABList[i].GetAsSaveList());
                }

                val.Add("~>~");
                saveList.Add(val);
            }

            // The declaration list is always written last, through the static serializer on
            // P_BILAGEHANTERARE.
            saveList.Add(P_BILAGEHANTERARE.GetAsSaveList(deklarationList));

            return saveList;
        }

        /// <summary>
        /// values is the raw list as read from the file. If the file is not newer than the program,
        /// the list is upgraded release by release and then the same list is returned with its
        /// entries replaced by model objects. If the file is newer, an error is shown and null is
        /// returned. When openToApplication is false, the loading dialog is not touched and several
        /// steps skip updating WinSkattMain.
        /// </summary>
        public override List<object> GetLoadList(List<object> values, bool openToApplication = true)
        {
            // Set first so that HandleMoveInto, if it runs during any conversion step below, edits
            // this list rather than the live calculation helper.
            staticValues = values;

            // The version is the first item of the basic-info entry. If it has the form key=value,
            // only the text between the first and second equals sign is kept, so x=2015.2.101
            // becomes 2015.2.101.
            string controlVersion = (values[0] as List<object>)[0].ToString();

            if (controlVersion.Contains("="))
            {
                controlVersion = controlVersion.Split('=')[1];
            }

            // Both versions must have at least three dot-separated parts: year, release within the
            // year, and revision. The parts are compared as numbers, so release 10 counts as later
            // than release 5.
            string[] rawVersion = controlVersion.Split('.');
            string[] rawProgram = WinSkattConstants.Constants.PROGRAM_VERSION.Split('.');

            long fileYear = FormatString.StringToLong(rawVersion[0]);
            long programYear = FormatString.StringToLong(rawProgram[0]);

            long fileMonthInYear = FormatString.StringToLong(rawVersion[1]);
            long programMonthInYear = FormatString.StringToLong(rawProgram[1]);

            long fileRevision = FormatString.StringToLong(rawVersion[2]);
            long programRevision = FormatString.StringToLong(rawProgram[2]);

            // The file passes the check when its year is earlier, or the year matches and its
            // release is earlier, or both match and its revision is not higher. For a program at
            // 2017.7.103, a file at 2016.5.102 passes, a file at the same version passes and
            // reaches only the final case, and a file at 2018.1.101 goes to the error branch.
            if (fileYear < programYear || (fileYear == programYear && fileMonthInYear < programMonthInYear || fileYear == programYear && fileMonthInYear == programMonthInYear && fileRevision <= programRevision))
            {
                int i = 0;

                // The conversion count is the number of loading-dialog elements. A count of 1
                // selects the plain opening title and suppresses the conversion text.
                var conversions = 67 - WinSkattConstants.Constants.Versions.GetVersionIndex(controlVersion);

                var text = conversions == 1 ? "Öppnar fil..." : "Öppnar/Konverterar fil...";

                if (openToApplication)
                {
                    // If a dialog is already open, for example one opened by the caller, it is
                    // reset to the new count and title instead of a second one being opened.
                    if (LoadingDlg.IsOpen())
                    {
                        LoadingDlg.SetNumberOfElements(conversions);
                        LoadingDlg.SetCurrentElement(0);
                        LoadingDlg.SetTitle(text);
                    }
                    else
                        LoadingDlg.Open(conversions, false, text);

                    if(conversions != 1)
                        LoadingDlg.SetText("Konverterar från version " + controlVersion + " till 2017.7.103.");
                }

                // Brings every loaded form up to the current layout before any version step runs.
                // A fresh Form with the same identifiers supplies the expected pages and fields.
                // Missing pages are appended, and fields whose FieldNo is absent are moved across
                // from that template.
                FormModel formModel = new FormModel();
                formModel.FromSaveList(values[1] as List<object>);

                for(int j = 0; j < formModel.Formlist.Count; j++)
                {
                    Form tmp = formModel.Formlist[j] as Form;
                    Form tmp2 = new Form(tmp.FormNo, tmp.MultNo, tmp.EnclNoInternal, tmp.EnclNoExternal, tmp.Link, tmp.SerieNo, tmp.Type);

                    for (int k = 0; k < tmp2.PageList.Count; k++)
                    {
                        Page tmpPage = tmp2.PageList[k] as Page;
                        Page curPage = null;

                        // If the loaded form has fewer pages than the template, a new Page with
                        // the template page's number and type is appended. Because pages are
                        // visited in order, the appended page lands at index k. For example, with
                        // 2 loaded pages and 3 template pages, the page is added when k is 2.
                        if (tmp.PageList.Count - 1 < k)
                        {
                            Page page = new Page();
                            page.PageNo = tmpPage.PageNo;
                            page.Type = tmpPage.Type;
                            tmp.PageList.Add(page);
                        }
                        curPage = tmp.PageList[k] as Page;

                        bool needsSorting = false;

                        for (int i1 = 0; i1 < tmpPage.FieldList.Count; i1++)
                        {
                            Field tmpField = tmpPage.FieldList[i1] as Field;
                            bool exists = false;

                            for (int j1 = 0; j1 < curPage.FieldList.Count; j1++)
                            {
                                if ((curPage.FieldList[j1] as Field).FieldNo == tmpField.FieldNo)
                                {
                                    exists = true;
                                    break;
                                }
                            }

                            // Field objects added here are the template's own instances, and the
                            // template is discarded below. After each page, the page's field list
                            // is re-sorted by FieldNoListSorter, but only when something was
                            // added.
                            if (!exists)
                            {
                                curPage.FieldList.Add(tmpField);
                                needsSorting = true;
                            }
                        }

                        if (needsSorting)
                            curPage.FieldList.Sort(new CoreFormModel.FieldNoListSorter());
                    }

                    tmp2.PageList.Clear();
                    tmp2 = null;
                }

                // values[1] already holds the model object from this point on. The version steps
                // below work on the local formModel, which HandleConversion may replace through
                // its ref parameter.
                values[1] = formModel;

                if (openToApplication)
                    WinSkattMain.Instance.FormModel = formModel;

                // True only when the file was saved by this exact program version. In that case
                // the final step skips removing fields that are not in the template.
                bool fullCompliance = controlVersion == WinSkattConstants.Constants.PROGRAM_VERSION;

                // Set by the two NR BILAGOR steps and never reset afterwards. Once it is set, the
                // 2013.11.102 step skips its HandleConversion and the 2013.13.104 step performs
                // its value move. For example, a file at 2013.5.107 gets the move but not that
                // conversion, while a file at 2013.11.102 gets the conversion but not the move.
                bool retryTransitions = false;
                bool conversionDone = false;

                // Each pass handles one version string and sets controlVersion to the next
                // release. The loop ends only when the final case sets conversionDone, so a file
                // at an early version passes through every later case in order.
                do
                {
                    // i counts the passes, so the dialog advances by one element per release step.
                    if(openToApplication)
                        LoadingDlg.SetCurrentElement(i++);

                    switch(controlVersion)
                    {
                        // Cases that only reassign controlVersion have no data change for that
                        // release and simply advance to the next version.
                        case "2013.1.101":
                            controlVersion = "2013.2.101";
                            break;

                        case "2013.2.101":
                            controlVersion = "2013.2.102";
                            break;

                        case "2013.2.102":
                            controlVersion = "2013.3.101";
                            break;

                        case "2013.3.101":
                            controlVersion = "2013.3.102";
                            break;

                        case "2013.3.102":
                            controlVersion = "2013.3.103";
                            break;

                        case "2013.3.103":
                            controlVersion = "2013.3.104";
                            break;

                        case "2013.3.104":
                            // Removes instance 1 of each listed form number. After each delete, i1
                            // is stepped back so that, if DeleteForm has removed the entry from
                            // Formlist, the entry that moves into this slot is still checked.
                            for (int i1 = 0; i1 < formModel.Formlist.Count; i1++)
                            {
                                long tmp = (formModel.Formlist[i1] as Form).FormNo;

                                if (tmp == 1 || tmp == 900 || tmp == 905 || tmp == 910 || tmp == 915 || tmp == 920 || tmp == 925 || tmp == 370 || tmp == 375)
                                {
                                    switch(tmp)
                                    {
                                        case 1:
                                            formModel.DeleteForm(1, 1);
                                            i1--;
                                            break;

                                        case 905:
                                            formModel.DeleteForm(905, 1);
                                            i1--;
                                            break;

                                        case 915:
                                            formModel.DeleteForm(915, 1);
                                            i1--;
                                            break;

                                        case 900:
                                            formModel.DeleteForm(900, 1);
                                            i1--;
                                            break;

                                        case 910:
                                            formModel.DeleteForm(910, 1);
                                            i1--;
                                            break;

                                        case 920:
                                            formModel.DeleteForm(920, 1);
                                            i1--;
                                            break;


                                        case 925:
                                            formModel.DeleteForm(925, 1);
                                            i1--;
                                            break;

                                        case 370:
                                            formModel.DeleteForm(370, 1);
                                            i1--;
                                            break;

                                        case 375:
                                            formModel.DeleteForm(375, 1);
                                            i1--;
                                            break;
                                    }
                                }
                            }

                            // The pruned model is published to WinSkattMain before
                            // HandleConversion runs, but only when the file is being opened into
                            // the application.
                            if (openToApplication)
                                WinSkattMain.Instance.FormModel = formModel;
                           
                            HandleConversion("2013.3.104 - 2013.4.101", openToApplication, ref formModel);

                            controlVersion = "2013.4.101";
                            break;

                        case "2013.4.101":
                            // Each raw company entry keeps, at index 21, a list of table
                            // descriptors of the form [table name, column list]. This step appends
                            // a column descriptor, made of a name and a type name, to every
                            // FaabUtdelningsBerakning table. Lists with five or fewer entries have
                            // no company entry and skip it.
                            if (values.Count > 5)
                            {
                                List<object> obj = values[5] as List<object>;

                                for (int i1 = 0; i1 < obj.Count; i1++)
                                {
                                    List<object> l = (obj[i1] as List<object>)[21] as List<object>;

                                    for (int j = 0; j < l.Count; j++)
                                    {
                                        List<object> m = (List<object>)l[j];

                                        if (m[0].ToString() == "FaabUtdelningsBerakning")
                                        {
                                            List<object> n = (List<object>)m[1];
                                            List<object> p = new List<object>();
                                            p.Add("TillkommAvgarForeBer");
                                            p.Add("System.Double");
                                            n.Add(p);
                                        }
                                    }
                                }

                                values[5] = obj;
                            }

                            controlVersion = "2013.4.102";
                            break;

                        case "2013.4.102":
                            controlVersion = "2013.4.103";
                            break;

                        case "2013.4.103":
                            controlVersion = "2013.5.101";
                            break;

                        case "2013.5.101":
                            controlVersion = "2013.5.102";
                            break;

                        case "2013.5.102":
                            // Only the first instance of form 125 is changed. Each of its four
                            // default texts is replaced only when the field exists on the form's
                            // first page, so a missing field is skipped rather than failing.
                            long multNo126 = formModel.GetFirstMultNo(125);
                            Form form126 = formModel.GetForm(125, multNo126);

                            if (form126 != null)
                            {
                                string updatedTextUppgif = "Deklarationen är gjord utifrån de uppgifter som du har lämnat till oss. " +
                                    "Deklarationsuppgifterna kan vara felaktiga/feltolkade eller missade och vi ber dig därför att gå igenom deklarationen och kontrollera att uppgifterna stämmer innan du skriver under den. " +
                                    "Om deklarationen innehåller fel/brister eller oklarheter ber vi att du omgående kontaktar oss. " +
                                    "Felaktig eller ofullständig deklaration kan ge skattetillägg med upp till 40 % av den skatt som belöper på felet. " +
                                    "Vi vill uppmärksamma dig på att du är ansvarig för innehållet i deklarationen.";

                                Page page = form126.GetPage(form126.GetFirstPageNo());
                                Field field = page.GetField(125000040);

                                if (field != null)
                                    field.GetCurrent().DefaultText = updatedTextUppgif;

                                field = page.GetField(125000050);

                                if(field != null)
                                    field.GetCurrent().DefaultText = "Originalblanketten skrivs under och återsänds eller lämnas till oss snarast.";

                                field = page.GetField(125000060);

                                if(field != null)
                                    field.GetCurrent().DefaultText = "När vi har mottagit den undertecknade originalblanketten ansvarar vi för att deklarationen lämnas i tid till Skatteverket.";

                                field = page.GetField(125000070);

                                if(field != null)
                                    field.GetCurrent().DefaultText = "Kopian behåller du. Tveka inte att kontakta oss om du har frågor kring deklarationen eller om något är oklart.";
                            }

                            // For every instance of form 188, then 187, 196 and 197, two fields on
                            // the first page are marked as changed by the user. Instances are
                            // walked from GetFirstMultNo through GetNextMultNo until 0 comes back.
                            // Unlike the block above, these fields are not null-checked, so each
                            // instance must contain them.
                            long serie228 = 188;
                            long multNo228 = formModel.GetFirstMultNo(serie228);

                            while (multNo228 != 0)
                            {
                                Form tmpForm = formModel.GetForm(serie228, multNo228);
                                Page page1 = tmpForm.GetPage(tmpForm.GetFirstPageNo());
                                Field tmpField = page1.GetField(188000012);
                                tmpField.GetCurrent().IsUserChangedField = true;

                                tmpField = page1.GetField(188000013);
                                tmpField.GetCurrent().IsUserChangedField = true;
                                multNo228 = formModel.GetNextMultNo(serie228, multNo228);
                            }

                            serie228 = 187;
                            multNo228 = formModel.GetFirstMultNo(serie228);

                            while (multNo228 != 0)
                            {
                                Form tmpForm = formModel.GetForm(serie228, multNo228);
                                Page page1 = tmpForm.GetPage(tmpForm.GetFirstPageNo());
                                Field tmpField = page1.GetField(187000012);
                                tmpField.GetCurrent().IsUserChangedField = true;

                                tmpField = page1.GetField(187000013);
                                tmpField.GetCurrent().IsUserChangedField = true;
                                multNo228 = formModel.GetNextMultNo(serie228, multNo228);
                            }

                            serie228 = 196;
                            multNo228 = formModel.GetFirstMultNo(serie228);

                            while (multNo228 != 0)
                            {
                                Form tmpForm = formModel.GetForm(serie228, multNo228);
                                Page page1 = tmpForm.GetPage(tmpForm.GetFirstPageNo());
                                Field tmpField = page1.GetField(196000008);
                                tmpField.GetCurrent().IsUserChangedField = true;

                                tmpField = page1.GetField(196000009);
                                tmpField.GetCurrent().IsUserChangedField = true;
                                multNo228 = formModel.GetNextMultNo(serie228, multNo228);
                            }

                            serie228 = 197;
                            multNo228 = formModel.GetFirstMultNo(serie228);

                            while (multNo228 != 0)
                            {
                                Form tmpForm = formModel.GetForm(serie228, multNo228);
                                Page page1 = tmpForm.GetPage(tmpForm.GetFirstPageNo());
                                Field tmpField = page1.GetField(197000008);
                                tmpField.GetCurrent().IsUserChangedField = true;

                                tmpField = page1.GetField(197000009);
                                tmpField.GetCurrent().IsUserChangedField = true;
                                multNo228 = formModel.GetNextMultNo(serie228, multNo228);
                            }

                            controlVersion = "2013.5.103";
                            break;

                        case "2013.5.103":
                            controlVersion = "2013.5.104";
                            break;

                        case "2013.5.104":
                            if (values.Count > 5)
                            {
                                List<object> obj = values[5] as List<object>;

                                for (int i1 = 0; i1 < obj.Count; i1++)
                                {
                                    List<object> l = (obj[i1] as List<object>)[21] as List<object>;

                                    for (int j = 0; j < l.Count; j++)
                                    {
                                        List<object> m = (List<object>)l[j];

                                        if (m[0].ToString() == "FaabUtdelningsBerakning")
                                        {
                                            List<object> n = (List<object>)m[1];
                                            List<object> p = new List<object>();
                                            p.Add("UtdelningForeKop");
                                            p.Add("System.Double");
                                            n.Add(p);
                                        }
                                    }
                                }

                                values[5] = obj;
                            }

                            // Pages are chosen by list position, not by page number: the second
                            // page for the first group of forms and the sixth for the second
                            // group. A stored value of exactly 1 becomes 1.25, and every other
                            // value is kept.
                            for (int j = 0; j < formModel.Formlist.Count; j++)
                            {
                                var form = formModel.Formlist[j] as Form;
                                long formNo = form.FormNo;

                                switch(formNo)
                                {
                                    case 935:
                                    case 937:
                                    case 939:
                                    case 941:
                                        var xFieldControl = (form.PageList[1] as Page).GetField(2);

                                        if (xFieldControl.GetCurrent().Value == 1)
                                            xFieldControl.GetCurrent().Value = 1.25;

                                        break;

                                    case 931:
                                    case 933:
                                        xFieldControl = (form.PageList[5] as Page).GetField(15);

                                        if (xFieldControl.GetCurrent().Value == 1)
                                            xFieldControl.GetCurrent().Value = 1.25;
                                        break;
                                }
                            }

                            controlVersion = "2013.5.105";
                            break;

                        case "2013.5.105":
                            controlVersion = "2013.5.106";
                            break;

                        case "2013.5.106":
                            controlVersion = "2013.5.107";
                            break;

                        case "2013.5.107":
                            // Each HandleConversion call is identified by a text key. formModel is
                            // passed by ref, so later cases continue with whatever model the call
                            // leaves in the variable.
                            HandleConversion("NR BILAGOR 2013.5.107 - 2013.10.101", openToApplication, ref formModel);
                            retryTransitions = true;
                            controlVersion = "2013.10.101";
                            break;

                        case "2013.10.101":
                            controlVersion = "2013.10.102";
                            break;

                        case "2013.10.102":
                            controlVersion = "2013.11.101";
                            break;

                        case "2013.11.101":
                            controlVersion = "2013.11.102";
                        break;

                        case "2013.11.102":
                            if(!retryTransitions) 
                                HandleConversion("2013.11.102 - 2013.11.103", openToApplication, ref formModel);

                            controlVersion = "2013.11.103";
                            break;

                        case "2013.11.103":
                            controlVersion = "2013.12.101";
                            break;

                        case "2013.12.101":
                            controlVersion = "2013.12.102";
                            break;

                        case "2013.12.102":
                            controlVersion = "2013.12.103";
                            break;

                        case "2013.12.103":
                            controlVersion = "2013.13.101";
                            break;

                        case "2013.13.101":
                            // For every instance of form 180, the field on the last page is
                            // emptied unless it holds X in either case or is already empty. For
                            // example, x stays as it is while any other non-empty text is cleared.
                            long serie180 = 180;
                            long multNo180 = formModel.GetFirstMultNo(serie180);

                            while(multNo180 != 0)
                            {
                                Form tmpForm = formModel.GetForm(serie180, multNo180);
                                Field tmpField = tmpForm.GetPage(tmpForm.GetLastPageNo()).GetField(180005065);

                                if (tmpField.GetCurrent().Text != null && tmpField.GetCurrent().Text.ToUpper() != "X")
                                    if (tmpField.GetCurrent().Text.Length > 0)
                                        tmpField.GetCurrent().Text = "";

                                multNo180 = formModel.GetNextMultNo(serie180, multNo180);
                            }

                            controlVersion = "2013.13.102";
                            break;

                        case "2013.13.102":
                            if (values.Count > 5)
                            {
                                List<object> obj = values[5] as List<object>;

                                for (int i1 = 0; i1 < obj.Count; i1++)
                                {
                                    List<object> l = (obj[i1] as List<object>)[21] as List<object>;

                                    for (int j = 0; j < l.Count; j++)
                                    {
                                        List<object> m = (List<object>)l[j];

                                        if (m[0].ToString() == "FaabForandring")
                                        {
                                            List<object> n = (List<object>)m[1];
                                            List<object> p = new List<object>();
                                            p.Add("AntalIBolaget");
                                            p.Add("System.Double");
                                            n.Add(p);

                                            p = new List<object>();
                                            p.Add("SparUtd");
                                            p.Add("System.Double");
                                            n.Add(p);
                                        }
                                    }
                                }

                                values[5] = obj;
                            }

                            controlVersion = "2013.13.103";
                            break;

                        case "2013.13.103":
                            controlVersion = "2013.13.104";
                            break;

                        case "2013.13.104":
                            // The next version is set first. The value move then runs only for
                            // files that passed an NR BILAGOR step, and only when both form 187
                            // and form 185 exist.
                            controlVersion = "2013.13.105";

                            if (retryTransitions)
                            {
                                long nr187FirstMultNo = formModel.GetFirstMultNo(187);
                                long nr185FirstMultNo = formModel.GetFirstMultNo(185);

                                if (nr187FirstMultNo != 0 && nr185FirstMultNo != 0)
                                {
                                    Form f1 = formModel.GetForm(187, nr187FirstMultNo);
                                    Page p1 = f1.GetPage(f1.GetNextPageNo(f1.GetFirstPageNo()));

                                    // Adds fields 61 and 60 on the second page of the first form
                                    // 187 and subtracts fields 87 and 86 on the first page of form
                                    // 185, clearing all four. The result goes into field 90 unless
                                    // both totals are zero. For example, 100 + 50 - 30 - 0 writes
                                    // 120, and 100 against 100 writes 0. The casts need the values
                                    // to be stored as doubles.
                                    double to591 = 0;
                                    Field field1 = p1.GetField(61);

                                    if (field1.GetCurrent().Value != null)
                                    {
                                        to591 += (double)field1.GetCurrent().Value;
                                        field1.GetCurrent().Value = null;
                                    }

                                    field1 = p1.GetField(60);

                                    if (field1.GetCurrent().Value != null)
                                    {
                                        to591 += (double)field1.GetCurrent().Value;
                                        field1.GetCurrent().Value = null;
                                    }

                                    Form f2 = formModel.GetForm(185, nr185FirstMultNo);
                                    Page p2 = f2.GetPage(f2.GetFirstPageNo());

                                    double from185 = 0;
                                    field1 = p2.GetField(87);

                                    if (field1.GetCurrent().Value != null)
                                    {
                                        from185 -= (double)field1.GetCurrent().Value;
                                        field1.GetCurrent().Value = null;
                                    }

                                    field1 = p2.GetField(86);

                                    if (field1.GetCurrent().Value != null)
                                    {
                                        from185 -= (double)field1.GetCurrent().Value;
                                        field1.GetCurrent().Value = null;
                                    }

                                    field1 = p2.GetField(90);

                                    if (!(to591 == 0 && from185 == 0))
                                        field1.GetCurrent().Value = to591 + from185;
                                }
                            }

                            break;

                        case "2013.13.105":
                            controlVersion = "2013.13.106";
                            break;

                        case "2013.13.106":
                            // Finds the first form 187 whose flag field is 1 and whose amount
                            // field is above zero. It then creates form 591 instance 1 with the
                            // next internal enclosure number in that form's series and fills two
                            // of its fields, the second with the amount. Finally it removes the
                            // Formlist entry at index i1 and stops searching.
                            HandleConversion("NR BILAGOR 2013.13.106 - 2014.1.101", openToApplication, ref formModel);
                            retryTransitions = true;

                            for (int i1 = 0; i1 < formModel.Formlist.Count; i1++)
                            {
                                Form tmpForm = formModel.Formlist[i1] as Form;

                                if (tmpForm.FormNo == 187 && WinSkattMain.Instance.AnyForm.GetField(187005079, tmpForm.MultNo, formModel) == 1 && WinSkattMain.Instance.AnyForm.GetField(187005032, tmpForm.MultNo, formModel) > 0)
                                {
                                    formModel.CreateForm(591, 1, formModel.GetLastEnclNoInternal(tmpForm.SerieNo) + 1, -1, "", CoreInfo.ApplicationInfo.FormInfo.GetSerie(591), formModel.Type);

                                    WinSkattMain.Instance.AnyForm.SetField(591000020, 2013, 1, formModel);
                                    WinSkattMain.Instance.AnyForm.SetField(591000021, WinSkattMain.Instance.AnyForm.GetField(187005032, tmpForm.MultNo, formModel), 1, formModel);

                                    formModel.Formlist.RemoveAt(i1);
                                    break;
                                }
                            }

                            // Removes the four named tables from the raw table list in values[4].
                            // All four tests read the same entry captured before any removal, and
                            // since the names differ, at most one removal happens per index.
                            // Stepping i1 back keeps the next entry from being skipped.
                            if (values.Count > 4)
                            {
                                List<object> tmpObj = values[4] as List<object>;

                                for (int i1 = 0; i1 < tmpObj.Count; i1++)
                                {
                                    List<object> tmpObj2 = tmpObj[i1] as List<object>;

                                    if (tmpObj2[0].ToString() == "Vardepapper")
                                    {
                                        tmpObj.RemoveAt(i1);
                                        i1--;
                                    }

                                    if (tmpObj2[0].ToString() == "Depa")
                                    {
                                        tmpObj.RemoveAt(i1);
                                        i1--;
                                    }

                                    if (tmpObj2[0].ToString() == "Transaktioner")
                                    {
                                        tmpObj.RemoveAt(i1);
                                        i1--;
                                    }

                                    if (tmpObj2[0].ToString() == "TransaktionerHistorik")
                                    {
                                        tmpObj.RemoveAt(i1);
                                        i1--;
                                    }
                                }

                                values[4] = tmpObj;
                            }

                            controlVersion = "2014.1.101";
                            break;

                        case "2014.1.101":
                            HandleConversion("2014.1.101 - 2014.2.101", openToApplication, ref formModel);
                            controlVersion = "2014.2.101";
                            break;

                        case "2014.2.101":
                            controlVersion = "2014.2.102";
                            break;

                        case "2014.2.102":
                            // Form 1, instance 1, is deleted only if it exists, and before this
                            // step's HandleConversion runs.
                            if (formModel.GetForm(1, 1) != null)
                                formModel.DeleteForm(1, 1);

                            HandleConversion("2014.2.102 - 2014.3.101", openToApplication, ref formModel);
                            controlVersion = "2014.3.101";
                            break;

                        case "2014.3.101":
                            // Writes six fixed values into instance 1 of form 933. Nothing is
                            // written when that instance does not exist.
                            if (formModel.GetForm(933, 1) != null)
                            {
                                WinSkattMain.Instance.AnyForm.SetField(933005015, 0.1, 1, formModel);
                                WinSkattMain.Instance.AnyForm.SetField(933005013, 10.15, 1, formModel);
                                WinSkattMain.Instance.AnyForm.SetField(933020015, 0.1, 1, formModel);
                                WinSkattMain.Instance.AnyForm.SetField(933020013, 10.15, 1, formModel);
                                WinSkattMain.Instance.AnyForm.SetField(933020014, 0.1, 1, formModel);
                                WinSkattMain.Instance.AnyForm.SetField(933020012, 10.15, 1, formModel);
                            }

                            controlVersion = "2014.4.101";
                            break;

                        case "2014.4.101":
                            controlVersion = "2014.4.102";
                            break;

                        case "2014.4.102":
                            // Appends a string column descriptor to the first raw table named Depa
                            // only. The loop stops at the first match, and files without such a
                            // table are left unchanged.
                            if (values.Count > 4)
                            {
                                List<object> tmpObj = values[4] as List<object>;

                                for (int i1 = 0; i1 < tmpObj.Count; i1++)
                                {
                                    List<object> tmpObj2 = tmpObj[i1] as List<object>;

                                    if (tmpObj2[0].ToString() == "Depa")
                                    {
                                        List<object> l = (List<object>)tmpObj2[1];
                                        List<object> m = new List<object>();
                                        m.Add("EjTillK4");
                                        m.Add("System.String");
                                        l.Add(m);
                                        break;
                                    }
                                }

                                values[4] = tmpObj;
                            }

                            controlVersion = "2014.5.101";
                            break;

                        case "2014.5.101":
                            // For every instance of form 774, the same changes are made on two
                            // pages fetched by page number. Two fields become type C and turn an X
                            // text into value 1, and a third field holding the text 0 is emptied.
                            // A page or field missing on any instance throws.
                            long serie774 = 774;
                            long multNo774 = formModel.GetFirstMultNo(serie774);

                            while(multNo774 != 0)
                            {
                                Form tmpForm = formModel.GetForm(serie774, multNo774);
                                Page pageSV = tmpForm.GetPage(774100);
                                Field fieldSV = pageSV.GetField(774100003);

                                fieldSV.Type = "C";

                                if (fieldSV.GetCurrent().Text == "X")
                                    fieldSV.GetCurrent().Value = 1;

                                fieldSV = pageSV.GetField(774100004);
                                fieldSV.Type = "C";

                                if (fieldSV.GetCurrent().Text == "X")
                                    fieldSV.GetCurrent().Value = 1;

                                fieldSV = pageSV.GetField(774100152);

                                if (fieldSV.GetCurrent().Text == "0")
                                    fieldSV.GetCurrent().Text = "";

                                var pageUB = tmpForm.GetPage(774105);
                                var fieldUB = pageUB.GetField(774105003);

                                fieldUB.Type = "C";

                                if (fieldUB.GetCurrent().Text == "X")
                                    fieldUB.GetCurrent().Value = 1;

                                fieldUB = pageUB.GetField(774105004);
                                fieldUB.Type = "C";

                                if (fieldUB.GetCurrent().Text == "X")
                                    fieldUB.GetCurrent().Value = 1;

                                fieldUB = pageUB.GetField(774105152);

                                if (fieldUB.GetCurrent().Text == "0")
                                    fieldUB.GetCurrent().Text = "";

                                multNo774 = formModel.GetNextMultNo(serie774, multNo774);
                            }

                            HandleConversion("2014.5.101 - 2014.5.102", openToApplication, ref formModel);
                            controlVersion = "2014.5.102";
                            break;

                        case "2014.5.102":
                            controlVersion = "2014.5.103";
                            break;

                        case "2014.5.103":
                            controlVersion = "2014.5.104";
                            break;

                        case "2014.5.104":
                            controlVersion = "2014.5.105";
                            break;

                        case "2014.5.105":
                            HandleConversion("NR BILAGOR 2014.5.105 - 2015.1.101", openToApplication, ref formModel);
                            controlVersion = "2015.1.101";
                            break;

                        case "2015.1.101":
                            controlVersion = "2015.2.101";
                            break;

                        case "2015.2.101":
                            // For form 249, a non-empty field 44 sets the companion field to X for
                            // the same instance. This runs before the HandleConversion of this
                            // step, while the zip and city split below runs after it.
                            for (int i1 = 0; i1 < formModel.Formlist.Count; i1++)
                            {
                                Form tmp = formModel.Formlist[i1] as Form;

                                if (tmp.FormNo == 249)
                                {
                                    var field = tmp.GetPage(249000).GetField(44);

                                    if (field != null)
                                        if (field.GetCurrent().Text.Length > 0)
                                            WinSkattMain.Instance.AnyForm.SetField(249000045, "X", tmp.MultNo, formModel);
                                }
                            }

                            HandleConversion("2015.2.101 - 2015.3.101", openToApplication, ref formModel);

                            // For each listed form number, one field holds postcode and city
                            // together. FormatString splits it: the postcode is written back into
                            // the same field and the city into that form's companion field. Forms
                            // with other numbers are untouched.
                            for (int i1 = 0; i1 < formModel.Formlist.Count; i1++)
                            {
                                string tmpJoinedZipAndCity = string.Empty;
                                string tmpZipCode = string.Empty;
                                string tmpCity = string.Empty;

                                Form tmp = formModel.Formlist[i1] as Form;
                                var formNo = tmp.FormNo;

                                switch(formNo)
                                {
                                    case 422:
                                        // Passing the local model makes GetXField read from the
                                        // file being converted.
                                        tmpJoinedZipAndCity = WinSkattMain.Instance.AnyForm.GetXField(422000003, tmp.MultNo, formModel);
                                        tmpZipCode = FormatString.ExtractZipCode(tmpJoinedZipAndCity);
                                        tmpCity = FormatString.ExtractCity(tmpJoinedZipAndCity);

                                        WinSkattMain.Instance.AnyForm.SetField(422000003, tmpZipCode, tmp.MultNo, formModel);
                                        WinSkattMain.Instance.AnyForm.SetField(422000005, tmpCity, tmp.MultNo, formModel);
                                        break;

                                    case 424:
                                        tmpJoinedZipAndCity = WinSkattMain.Instance.AnyForm.GetXField(424000012, tmp.MultNo, formModel);
                                        tmpZipCode = FormatString.ExtractZipCode(tmpJoinedZipAndCity);
                                        tmpCity = FormatString.ExtractCity(tmpJoinedZipAndCity);

                                        WinSkattMain.Instance.AnyForm.SetField(424000012, tmpZipCode, tmp.MultNo, formModel);
                                        WinSkattMain.Instance.AnyForm.SetField(424000019, tmpCity, tmp.MultNo, formModel);
                                        break;

                                    case 420:
                                        tmpJoinedZipAndCity = WinSkattMain.Instance.AnyForm.GetXField(420000012, tmp.MultNo, formModel);
                                        tmpZipCode = FormatString.ExtractZipCode(tmpJoinedZipAndCity);
                                        tmpCity = FormatString.ExtractCity(tmpJoinedZipAndCity);

                                        WinSkattMain.Instance.AnyForm.SetField(420000012, tmpZipCode, tmp.MultNo, formModel);
                                        WinSkattMain.Instance.AnyForm.SetField(420000013, tmpCity, tmp.MultNo, formModel);
                                        break;

                                    case 426:
                                        tmpJoinedZipAndCity = WinSkattMain.Instance.AnyForm.GetXField(426000012, tmp.MultNo, formModel);
                                        tmpZipCode = FormatString.ExtractZipCode(tmpJoinedZipAndCity);
                                        tmpCity = FormatString.ExtractCity(tmpJoinedZipAndCity);

                                        WinSkattMain.Instance.AnyForm.SetField(426000012, tmpZipCode, tmp.MultNo, formModel);
                                        WinSkattMain.Instance.AnyForm.SetField(426000013, tmpCity, tmp.MultNo, formModel);
                                        break;

                                    case 427:
                                        tmpJoinedZipAndCity = WinSkattMain.Instance.AnyForm.GetXField(427000012, tmp.MultNo, formModel);
                                        tmpZipCode = FormatString.ExtractZipCode(tmpJoinedZipAndCity);
                                        tmpCity = FormatString.ExtractCity(tmpJoinedZipAndCity);

                                        WinSkattMain.Instance.AnyForm.SetField(427000012, tmpZipCode, tmp.MultNo, formModel);
                                        WinSkattMain.Instance.AnyForm.SetField(427000013, tmpCity, tmp.MultNo, formModel);
                                        break;

                                    case 423:
                                        tmpJoinedZipAndCity = WinSkattMain.Instance.AnyForm.GetXField(423000012, tmp.MultNo, formModel);
                                        tmpZipCode = FormatString.ExtractZipCode(tmpJoinedZipAndCity);
                                        tmpCity = FormatString.ExtractCity(tmpJoinedZipAndCity);

                                        WinSkattMain.Instance.AnyForm.SetField(423000012, tmpZipCode, tmp.MultNo, formModel);
                                        WinSkattMain.Instance.AnyForm.SetField(423000017, tmpCity, tmp.MultNo, formModel);
                                        break;
                                }
                            }

                            controlVersion = "2015.3.101";
                            break;

                        case "2015.3.101":
                            // Reads up to seven column settings, column0 to column6, from the
                            // current user's registry under the grid-columns subkey. The result
                            // therefore depends on the machine doing the conversion, not only on
                            // the file. Missing entries are skipped, and each value is read twice.
                            ModifyRegistry rk = WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
                            rk.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\gridviewcolumns";
                            string tmpCol = "";

                            List<string> tmpList = new List<string>();

                            for (int j = 0; j < 7; j++)
                            {
                                tmpCol = "column" + j.ToString();

                                if (rk.Read(tmpCol) != null)
                                    tmpList.Add(rk.Read(tmpCol));
                            }

                            List<object> saveList = values[2] as List<object>;

                            // Each setting is expected to be a number, a dash, then a label. The
                            // label picks an app data key and the number is parsed and appended as
                            // key=value. For example, 3-Marknadsvärde appends _marknadsvarde=3.
                            // Labels that match no key add nothing, and a value without a dash
                            // throws.
                            for (int j = 0; j < tmpList.Count; j++)
                            {
                                string[] valueArr = tmpList[j].Split('-');
                                var valueType = valueArr[1];

                                if (valueType.Contains("Beteckning"))
                                    saveList.Add("_beteckning=" + FormatString.StringToDouble(tmpList[j].Split('-')[0]));

                                else if (valueType.Contains("Aktuellt antal"))
                                    saveList.Add("_aktuellt_antal=" + FormatString.StringToDouble(tmpList[j].Split('-')[0]));

                                else if (valueType.Contains("Anskaffningspris"))
                                    saveList.Add("_anskaffningspris=" + FormatString.StringToDouble(tmpList[j].Split('-')[0]));

                                else if (valueType.Contains("Marknadsvärde"))
                                    saveList.Add("_marknadsvarde=" + FormatString.StringToDouble(tmpList[j].Split('-')[0]));

                                else if (valueType.Contains("Kursdatum"))
                                    saveList.Add("_kursdatum=" + FormatString.StringToDouble(tmpList[j].Split('-')[0]));

                                else if (valueType.Contains("Förändring (kr)"))
                                    saveList.Add("_forandring_kr=" + FormatString.StringToDouble(tmpList[j].Split('-')[0]));

                                else if (valueType.Contains("Förändring (%)"))
                                    saveList.Add("_forandring_procent=" + FormatString.StringToDouble(tmpList[j].Split('-')[0]));
                            }

                            values[2] = saveList;

                            controlVersion = "2015.4.101";
                            break;

                        case "2015.4.101":
                            // Reads the raw app data list by name. Only when the own-municipal-tax
                            // flag is 0 and the municipality code equals this one fixed code are
                            // the parish name and three tax rates overwritten, with the rates
                            // formatted by DoubleToString.
                            var tmpStart = values[2] as List<object>;
                            var sCode = CoreInfo.AppData.GetValueByName("_lkfKod", tmpStart);

                            if(CoreInfo.AppData.GetValueByName("_useEgenKommunalSkatt", tmpStart) == "0" && sCode == "068002")
                            {
                                var forsamling = "JÖNKÖPINGS KRISTINA-LJUNGAR";
                                var kommunSkatt = 33.87;
                                var begravningsSkatt = 0.26;
                                var forsamlingsSkatt = 1.01;

                                CoreInfo.AppData.SetValueByName("_forsamling", ref tmpStart, forsamling);
                                CoreInfo.AppData.SetValueByName("_kommunSkatt", ref tmpStart, FormatString.DoubleToString(kommunSkatt));
                                CoreInfo.AppData.SetValueByName("_begravningsSkatt", ref tmpStart, FormatString.DoubleToString(begravningsSkatt));
                                CoreInfo.AppData.SetValueByName("_forsamlingsSkatt", ref tmpStart, FormatString.DoubleToString(forsamlingsSkatt));
                            }

                            // For forms 931 and 900, each of two date fields is rewritten only
                            // when it still holds one exact old value. Any other content,
                            // including a user's own date, is kept.
                            for (int i1 = 0; i1 < formModel.Formlist.Count; i1++)
                            {
                                var form = formModel.Formlist[i1] as Form;

                                if(form.FormNo == 931)
                                {
                                    var field = WinSkattMain.Instance.AnyForm.GetXField(931025012, form.MultNo, formModel);

                                    if (field == "20161215")
                                        WinSkattMain.Instance.AnyForm.SetField(931025012, "20160910", form.MultNo, formModel);

                                    field = WinSkattMain.Instance.AnyForm.GetXField(931025013, form.MultNo, formModel);

                                    if (field == "20170313")
                                        WinSkattMain.Instance.AnyForm.SetField(931025013, "20161212", form.MultNo, formModel);
                                }
                                
                                if(form.FormNo == 900)
                                {
                                    var field = WinSkattMain.Instance.AnyForm.GetXField(900000112, form.MultNo, formModel);

                                    if (field == "20161215")
                                        WinSkattMain.Instance.AnyForm.SetField(900000112, "20160910", form.MultNo, formModel);

                                    field = WinSkattMain.Instance.AnyForm.GetXField(900000113, form.MultNo, formModel);

                                    if (field == "20170313")
                                        WinSkattMain.Instance.AnyForm.SetField(900000113, "20161212", form.MultNo, formModel);
                                }
                            }

                            HandleConversion("2015.4.101 - 2015.5.101", openToApplication, ref formModel);

                            controlVersion = "2015.5.101";
                            break;

                        case "2015.5.101":
                            controlVersion = "2015.5.102";
                            break;

                        case "2015.5.102":
                            controlVersion = "2015.5.103";
                            break;

                        case "2015.5.103":
                            // For every form 525, visits the 22 fields from 525000102 to 525000312
                            // in steps of 10. A non-empty value V becomes V-01-01, and empty
                            // fields stay empty. Each version step runs once per load, so the
                            // suffix is not added twice.
                            for (int i1 = 0; i1 < formModel.Formlist.Count; i1++)
                            {
                                var form = formModel.Formlist[i1] as Form;

                                if(form.FormNo == 525)
                                {
                                    for (long fN = 525000102; fN <= 525000312; fN += 10)
                                    {
                                        var tmpDate = WinSkattMain.Instance.AnyForm.GetXField(fN, form.MultNo, formModel);

                                        if(tmpDate.Length > 0)
                                        {
                                            tmpDate += "-01-01";
                                            WinSkattMain.Instance.AnyForm.SetField(fN, tmpDate, form.MultNo, formModel);
                                        }
                                    }
                                }
                            }

                            HandleConversion("NR BILAGOR 2015.5.103 - 2016.1.101", openToApplication, ref formModel);

                            controlVersion = "2016.1.101";
                            break;

                        case "2016.1.101":
                            controlVersion = "2016.1.102";
                            break;

                        case "2016.1.102":
                            // Whether instance 1 of form 187 exists is recorded before
                            // HandleConversion runs. The field value is written only after the
                            // conversion, and only if that instance existed before it.
                            bool b211 = false;

                            if (formModel.GetForm(187, 1) != null)
                                b211 = true;

                            HandleConversion("2016.1.102 - 2016.2.101", openToApplication, ref formModel);

                            if (b211)
                                WinSkattMain.Instance.AnyForm.SetField(187000989, "09", 1, formModel);

                            controlVersion = "2016.2.101";
                            break;

                        case "2016.2.101":
                            // Removes every form 211 straight from Formlist rather than through
                            // DeleteForm. Stepping i1 back keeps the following entry from being
                            // skipped.
                            for (int i1 = 0; i1 < formModel.Formlist.Count; i1++)
                            {
                                var form = formModel.Formlist[i1] as Form;

                                if (form.FormNo == 211)
                                {
                                    formModel.Formlist.RemoveAt(i1);
                                    i1--;
                                }
                            }

                            controlVersion = "2016.3.101";
                            break;

                        case "2016.3.101":
                            controlVersion = "2016.3.102";
                            break;

                        case "2016.3.102":
                            HandleConversion("2016.3.102 - 2016.4.101", openToApplication, ref formModel);
                            controlVersion = "2016.4.101";
                            break;

                        case "2016.4.101":
                            controlVersion = "2016.5.101";
                            break;

                        case "2016.5.101":
                            controlVersion = "2016.5.102";
                            break;

                        case "2016.5.102":
                            HandleConversion("NR BILAGOR 2016.5.102 - 2017.1.101", openToApplication, ref formModel);

                            // Removes the five listed form numbers from Formlist. For form 240,
                            // the dashes are removed from a date text such as YYYY-MM-DD, the
                            // result is parsed as the number YYYYMMDD, and if it is above the
                            // fixed threshold the flag field is set to 1. Unparseable text is
                            // ignored.
                            for (int i1 = 0; i1 < formModel.Formlist.Count; i1++)
                            {
                                var form = formModel.Formlist[i1] as Form;

                                if (form.FormNo == 778 || form.FormNo == 779 || form.FormNo == 781 || form.FormNo == 782 || form.FormNo == 783)
                                {
                                    formModel.Formlist.RemoveAt(i1);
                                    i1--;
                                }

                                if(form.FormNo == 240)
                                {
                                    double tmpDouble = 0;                            

                                    if(double.TryParse(WinSkattMain.Instance.AnyForm.GetXField(240000920, form.MultNo, formModel).Replace("-", ""), out tmpDouble))
                                    {
                                        if(tmpDouble > 20160628)
                                            WinSkattMain.Instance.AnyForm.SetField(240000076, 1, form.MultNo, formModel);                                                                                 
                                    }
                                }
                            }

                            controlVersion = "2017.1.101";
                            break;

                        case "2017.1.101":
                            controlVersion = "2017.2.101";
                            break;

                        case "2017.2.101":
                            controlVersion = "2017.3.101";
                            break;

                        case "2017.3.101":
                            HandleConversion("2017.3.101 - 2017.4.101", openToApplication, ref formModel);
                            controlVersion = "2017.4.101";
                            break;

                        case "2017.4.101":
                            controlVersion = "2017.4.102";
                            break;

                        case "2017.4.102":
                            controlVersion = "2017.5.101";
                            break;

                        case "2017.5.101":
                            HandleConversion("2017.5.101 - 2017.6.101", openToApplication, ref formModel);
                            controlVersion = "2017.6.101";
                            break;

                        case "2017.6.101":
                            // Creates instance 1 of form 103, as the next internal enclosure in
                            // its series, only when no form 103 exists but a form 102 does.
                            if (formModel.GetFirstMultNo(103) == 0 && formModel.GetFirstMultNo(102) != 0)
                            {
                                formModel.CreateForm(103, 1, formModel.GetLastEnclNoInternal(CoreInfo.ApplicationInfo.FormInfo.GetSerie(103)) + 1, -1, "", CoreInfo.ApplicationInfo.FormInfo.GetSerie(103), formModel.Type);
                            }

                            controlVersion = "2017.7.101";
                            break;

                        case "2017.7.101":
                            controlVersion = "2017.7.102";
                            break;
                          
                        case "2017.7.102":
                            controlVersion = "2017.7.103";
                            break;

                        // Last step, reached by every file that passes the version check. It
                        // finishes the progress bar, removes fields that are not in the current
                        // templates, publishes the model, and replaces each raw entry with the
                        // object built from it.
                        case "2017.7.103":
                            if (openToApplication)
                                LoadingDlg.SetCurrentElement(conversions);

                            if(!fullCompliance)
                            {
                                for (int j = 0; j < formModel.Formlist.Count; j++)
                                {
                                    Form tmp = formModel.Formlist[j] as Form;
                                    Form tmp2 = new Form(tmp.FormNo, tmp.MultNo, tmp.EnclNoInternal, tmp.EnclNoExternal, tmp.Link, tmp.SerieNo, tmp.Type);

                                    // The backfill before the loop appended pages up to the
                                    // template's count, so indexing the loaded form's pages by the
                                    // template's index stays within range.
                                    for (int k = 0; k < tmp2.PageList.Count; k++)
                                    {
                                        Page tmpPage = tmp2.PageList[k] as Page;
                                        Page curPage = tmp.PageList[k] as Page;

                                        for (int i2 = 0; i2 < curPage.FieldList.Count; i2++)
                                        {
                                            Field curField = curPage.FieldList[i2] as Field;
                                            var fieldFound = false;

                                            for (int j2 = 0; j2 < tmpPage.FieldList.Count; j2++)
                                            {
                                                Field tmpField = tmpPage.FieldList[j2] as Field;
                                                if (curField.FieldNo == tmpField.FieldNo)
                                                {
                                                    fieldFound = true;

                                                    // Field 989 takes its text from the template even
                                                    // when the loaded form already has that field.
                                                    if (curField.FieldNo == 989)
                                                        curField.FieldObjects[0].Text = tmpField.FieldObjects[0].Text;

                                                    break;
                                                }
                                            }

                                            // After removing one field, k is stepped back and the
                                            // field loop is left, so the same page is scanned
                                            // again from its first field. Each scan removes at
                                            // most one field that is not in the template, and the
                                            // page is done once a scan finds none.
                                            if (!fieldFound)
                                            {
                                                curPage.FieldList.Remove(curField);
                                                k--;
                                                break;
                                            }
                                        }
                                    }

                                    tmp2.PageList.Clear();
                                    tmp2 = null;
                                }
                            }

                            if (openToApplication)
                                WinSkattMain.Instance.FormModel = formModel;

                            values[1] = formModel;

                            var appData = new WinSkattAppData();
                            appData.FromSaveList(values[2] as List<object>);
                            values[2] = appData;

                            // The version stored in basic info is set to the version the loop
                            // ended on, which is the program's own version. A later save of this
                            // document therefore reports that version.
                            var basInfo = new CoreInfo.BasInfo();
                            basInfo.FromSaveList(values[0] as List<object>);
                            basInfo.ProgramVersion = controlVersion;
                            values[0] = basInfo;

                            var docSettings = new WinSkattDocSettings();
                            docSettings.FromSaveList(values[3] as List<object>);
                            values[3] = docSettings;

                            var controlTableModel = new CoreTableModel.TableModel();
                            var tableModelSaveList = values[4] as List<object>;
                            var newTableModel = new CoreTableModel.TableModel();

                            // Built from the raw table entry, which HandleMoveInto may have edited
                            // through staticValues. The tables are handed to WinSkattMain only
                            // when opening into the application.
                            newTableModel.FromSaveList(tableModelSaveList);

                            for (int j = 0; j < controlTableModel.TableList.Count; j++)
                            {
                                newTableModel.TableList.Add(controlTableModel.TableList[j]);
                            }

                            controlTableModel.TableList.Clear();

                            if (openToApplication)
                                WinSkattMain.Instance.InitApplicationTables(newTableModel);

                            values[4] = newTableModel;

                            // Counts the leading entries to keep: 5 for the base parts, 6 with a
                            // company entry, 7 with a declaration entry. Anything after that is
                            // dropped, so a list of 9 entries keeps 7.
                            int valueCount = 5;

                            if(values.Count > 5)
                            {
                                // Each item of the raw company entry is fed to
                                // ForetagFAAB.FromSaveList as a list, and the list of objects
                                // replaces the raw entry.
                                var foretagList = new List<ForetagFAAB>();
                                var fList = values[5] as List<object>;

                                for (int j = 0; j < fList.Count; j++)
                                {
                                    var foretag = new ForetagFAAB();
                                    foretag.FromSaveList(fList[j] as List<object>);

                                    foretagList.Add(foretag);
                                }

                                values[5] = foretagList;
                                valueCount = 6;
                            }

                            if(values.Count > 6)
                            {
                                var deklarationList = new List<P_BILAGEHANTERARE.DeklarationObjects>();
                                var dList = values[6] as List<object>;

                                for (int j = 0; j < dList.Count; j++)
                                {
                                    var deklaration = new P_BILAGEHANTERARE.DeklarationObjects();
                                    deklaration.FromSaveList(dList[j] as List<object>);

                                    deklarationList.Add(deklaration);
                                }

                                values[6] = deklarationList;
                                valueCount = 7;
                            }

                            values.RemoveRange(valueCount, values.Count - valueCount);
                            conversionDone = true;
                            break;
                    }
                } while (!conversionDone);

                // Closes the dialog only after the final step, so it stays open for the whole
                // conversion.
                if (openToApplication)
                    LoadingDlg.ForceClose();
            }
            else
            {
                // The file's version is newer than the program's. An error message naming the
                // file's version is shown and null is returned instead of the list.
                QuickMessage.Show("Filen du försöker öppna är sparad i en nyare version av programmet " + controlVersion + ". Nuvarande programversion är 2017.7.103.",
                    "Fel version", QuickMessage.Type.MessageBoxOK, QuickMessage.Image.Error);

                values = null;
            }

            // Cleared on both branches, so HandleMoveInto goes back to the live calculation helper
            // after loading.
            staticValues = null;

            return values;
        }

        public override void HandleClear(long multNo, string controlNo)
        {
            
        }

        public override void HandleClear(long multNo, long formNo)
        {
            
        }

        /// <summary>
        /// Control numbers are underscore-separated: parts 0 and 1 name the worksheet, part 2 is a
        /// 1-based index and part 3 is a row number. The form comes from the live model or from the
        /// conversion's model, depending on openToApplication, and the method does nothing if that
        /// form is not found.
        /// </summary>
        public override void HandleMoveInto(long multNo, string controlNoFrom, string controlNoTo)
        {
            string[] controNoFromArr = controlNoFrom.Split('_');
            long formNo = ConversionManager.Instance.GetFormNo(controNoFromArr[0] + "_" + controNoFromArr[1]);
            Form form = null;

            if (openToApplication)
                form = WinSkattMain.Instance.FormModel.GetForm(formNo, multNo);
            else
                form = ConversionManager.Instance.conversion.formModel.GetForm(formNo, multNo);

            if (form == null)
                return;

            long controlRowNoFrom = long.Parse(controlNoFrom.Split('_')[3]);
            long controlRowNoTo = long.Parse(controlNoTo.Split('_')[3]);
            // The row key is the form number times 1000 plus five per index step. For example,
            // form 931 with part 2 equal to 3 gives 931000 + 10 = 931010.
            long formNoPluss = formNo * 1000 + (long.Parse(controNoFromArr[2]) - 1) * 5;

            // During a load, the raw Berakningshjalp table in staticValues[4] is rebuilt as a
            // DataTable of twelve string columns, handed to the helper for the move, and written
            // back. Only the first table with that name is used. If none exists, nothing moves.
            if (staticValues != null)
            {
                var tableModel = staticValues[4] as List<object>;

                for (int i = 0; i < tableModel.Count; i++)
                {
                    var table = tableModel[i] as List<object>;

                    if (table[0].ToString() == "Berakningshjalp")
                    {
                        DataTable dt = new DataTable();
                        dt.RemotingFormat = SerializationFormat.Binary;

                        string[] contains = { "Typ", "FormNo", "MultNo", "PageNo", "FieldNo", "Rubrik", "Specifikation",
                            "Belopp", "Summa", "Anteckningar", "Formel", "RadioButtonStatus" };

                        object[] containsTypes = {typeof(string), typeof(string), typeof(string),
                            typeof(string), typeof(string), typeof(string),
                            typeof(string), typeof(string), typeof(string),
                            typeof(string), typeof(string), typeof(string)};

                        for (int j = 0; j < contains.Length; j++)
                            dt.Columns.Add(contains[j], (Type)containsTypes[j]);

                        dt.AcceptChanges();

                        var list = table[2] as List<object>;

                        for (int j = 0; j < list.Count; j++)
                        {
                            DataRow newRow = dt.NewRow();
                            var row = list[j] as List<object>;

                            for (int k = 0; k < row.Count; k++)
                            {
                                // Items are stored with an as-string cast, so any item that is not
                                // a string is passed as null.
                                newRow[k] = row[k] as String;
                            }

                            dt.Rows.Add(newRow);
                        }

                        dt.AcceptChanges();

                        // The helper is pointed at the temporary table only for the move call, and
                        // the override is reset with null straight afterwards.
                        CoreMain.MainCore.BerakningshjalpObject.OverrideDataTable(dt);
                        CoreMain.MainCore.BerakningshjalpObject.MoveBerakningshjalp(form.FormNo, form.MultNo, formNoPluss, controlRowNoFrom, controlRowNoTo);
                        CoreMain.MainCore.BerakningshjalpObject.OverrideDataTable(null);

                        // The raw row list is cleared and refilled in place. Because staticValues
                        // is the same list object that GetLoadList holds, the moved rows reach the
                        // table model it builds from values[4]. DBNull cells come back as null
                        // through the as-string cast.
                        list.Clear();

                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            DataRow row = dt.Rows[j];
                            List<object> list2 = new List<object>();

                            for (int k = 0; k < row.ItemArray.Length; k++)
                            {
                                list2.Add(row.ItemArray[k] as String);
                            }

                            list.Add(list2);
                        }

                        dt.Rows.Clear();

                        break;
                    }
                }
            }
            else
            {
                CoreMain.MainCore.BerakningshjalpObject.MoveBerakningshjalp(form.FormNo, form.MultNo, formNoPluss, controlRowNoFrom, controlRowNoTo);
            }
        }

        /// <summary>
        /// Creates the manager on first access and stores it in the inherited instance field. Later
        /// accesses return that same object.
        /// </summary>
        public static ConversionManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new WinSkattConversionManager();

                return instance;
            }
        }
    }
}
