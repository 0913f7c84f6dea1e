/*
 * Runs a line-based conversion script against a form model and produces a new version of that
 * model. A derived ConversionManager supplies the live model, the main window and the
 * per-application hooks. HandleConversion builds a Conversion, whose constructor reads the script
 * into Row and IfCase entries, picks the conversion type from the first non-empty line and seeds
 * the new model through CreateNewVersionOfFormModel. Use then runs the entries, which read values
 * from the source model and write them into the new one, and Deinitialize sums the touched
 * worksheets and hands the result back. The nested classes share the static fields of Conversion
 * (current file, current row, type) and reach the models through the singleton Instance, and
 * script errors go through Error, which ends the process.
 */
using CoreConversionManager;
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using CoreUtilities;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace CoreConversionManager
{
    /// <summary>
    /// Base of a singleton that a subclass completes. Most virtual members here only show a message
    /// and throw, or do nothing, while HandleConversion and CreateNewVersionOfFormModel hold the
    /// shared conversion logic.
    /// </summary>
    public class ConversionManager
    {
        /// <summary>
        /// Starts null and is never assigned in this class, so every Instance access below assumes
        /// a derived class has stored an object here.
        /// </summary>
        protected static ConversionManager instance = null;
        /// <summary>
        /// The Conversion being run. Row and IfCase reach the source and new models through
        /// Instance.conversion, so it has to be assigned before Use is called.
        /// </summary>
        public Conversion conversion = null;
        /// <summary>
        /// When true, CreateNewVersionOfFormModel advances LoadingDlg by one element for each
        /// source form, whether or not that form is kept.
        /// </summary>
        public bool showProgress = false;
        /// <summary>
        /// Copied from HandleConversion's openToApp. Row.Use() reads it to decide whether a target
        /// form missing from the source model may be created in the new model.
        /// </summary>
        public bool openToApplication = false;
        /// <summary>
        /// Protected, so only a subclass can create the manager.
        /// </summary>
        protected ConversionManager()
        {

        }

        /// <summary>
        /// Runs one script from start to finish. With openToApp the source model comes from
        /// GetFormModel, and Deinitialize also installs the converted model through SetFormModel;
        /// otherwise tmpModel is the source. In both cases tmpModel holds the converted model on
        /// return. The order matters: the Conversion constructor parses the script and seeds the
        /// new model, conversion is assigned before Use because rows reach it through Instance, and
        /// Deinitialize empties the per-run lists last.
        /// </summary>
        public void HandleConversion(string file, bool openToApp, ref FormModel tmpModel, string toVer = "")
        {
            openToApplication = openToApp;
            if (openToApplication)
                conversion = new Conversion(file, GetFormModel());
            else
                conversion = new Conversion(file, tmpModel);

            conversion.toVersion = toVer;

            conversion.Use();
            // Sums worksheets when opening to the application, writes the new model into tmpModel
            // and clears the lists that the constructor built.
            conversion.Deinitialize(openToApplication, ref tmpModel);
        }

        /// <summary>
        /// CreateNewVersionOfFormModel asks this only when the cleaning flag for the form's series
        /// is set, because &amp;&amp; short-circuits. The base version throws, so a subclass has to
        /// override it before any cleaning conversion runs.
        /// </summary>
        public virtual bool CanRemoveForm(long formNo)
        {
            throw new System.Exception("CoreConversionManager::ConversionManager::CanRemoveForm");
        }

        /// <summary>
        /// Builds the starting point of the new model from the source model target. Each source
        /// form is either dropped or recreated with its identity, Status and Finished. Field
        /// structure and values are then carried over depending on Conversion.type and on whether
        /// the form's worksheet appears in worksheetsUsed. CONVERTALL copies structure and values
        /// into every kept form. CONVERTSPECIFIC copies only structure into forms of script-used
        /// worksheets, so the script fills their values. CONVERTONLY carries nothing into forms of
        /// script-used worksheets and everything into the rest.
        /// </summary>
        public FormModel CreateNewVersionOfFormModel(FormModel target, List<string> worksheetsUsed, bool skipDefaultOldToNewModelMove = false, bool cleanNotes = false, bool cleanForms = false, bool cleanGeneralForms = false)
        {
            // ResetModel gives the result a blank model before forms are appended. The source
            // target is only read here.
            FormModel toRet = new FormModel();
            toRet.ResetModel();

            /*
             * Create forms
             */
            for (int i = 0; i < target.Formlist.Count; i++)
            {
                if (Instance.showProgress)
                {
                    LoadingDlg.SetCurrentElement(LoadingDlg.CurrentElement + 1);
                }

                Form form = target.Formlist[i] as Form;
                bool isCleaned = false;

                // Series numbers 1, 2 and 3 pair with cleanForms, cleanNotes and
                // cleanGeneralForms. CanRemoveForm is evaluated only when the matching flag is
                // true.
                if (form.SerieNo == 1 && cleanForms && CanRemoveForm(form.FormNo))
                    isCleaned = true;

                if (form.SerieNo == 2 && cleanNotes && CanRemoveForm(form.FormNo))
                    isCleaned = true;

                if (form.SerieNo == 3 && cleanGeneralForms && CanRemoveForm(form.FormNo))
                    isCleaned = true;

                // Keeps the form unless all three hold: the conversion is CONVERTONLY, the form
                // was marked cleaned, and the script does not touch its worksheet. Example: under
                // CONVERTONLY with cleanNotes, a series-2 form that CanRemoveForm allows and whose
                // worksheet is absent from worksheetsUsed is left out. Conversion.type is static,
                // and the Conversion constructor sets it before calling this method.
                if (Conversion.type != Conversion.ConversionType.CONVERTONLY || !isCleaned || worksheetsUsed.Contains(CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(form.FormNo)))
                {
                    // Recreated from the source form's identifying values. Pages are then looked
                    // up on newForm, so source pages that the new form lacks are skipped.
                    Form newForm = new Form(form.FormNo, form.MultNo, form.EnclNoInternal, form.EnclNoExternal, form.Link, form.SerieNo, form.Type);
                    newForm.Finished = form.Finished;
                    newForm.Status = form.Status;
                    toRet.Formlist.Add(newForm);

                    // For script-used worksheets outside CONVERTONLY, copies field structure only.
                    // Element properties are taken over, and fields missing from the new page are
                    // added with copies of their FieldObjects, but existing fields keep their own
                    // values.
                    if (Conversion.type != Conversion.ConversionType.CONVERTONLY && worksheetsUsed.Contains(CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(form.FormNo)))
                    {
                        for (int j = 0; j < form.PageList.Count; j++)
                        {
                            Page page = form.PageList[j] as Page;
                            Page tmpPageNew = newForm.GetPage(page.PageNo);

                            if (tmpPageNew != null)
                            {
                                for (int k = 0; k < page.FieldList.Count; k++)
                                {
                                    Field fieldOld = page.FieldList[k] as Field;
                                    Field fieldNew = tmpPageNew.GetField(fieldOld.FieldNo);

                                    // An existing field is given the source field's element
                                    // properties through Clone, rather than a reference to the
                                    // same object.
                                    if (fieldNew != null && fieldOld != null && fieldOld.ElementInfo != null)
                                    {
                                        fieldNew.ElementInfo = new ElementProperties();
                                        fieldNew.ElementInfo = fieldOld.ElementInfo.Clone();
                                    }

                                    // A field that the new page lacks is rebuilt from the source's
                                    // ControlNo, FieldNo and Type. Each source FieldObject is
                                    // passed to the FieldObject constructor, and the field is then
                                    // appended to the page.
                                    if (fieldNew == null)
                                    {
                                        fieldNew = new Field();
                                        fieldNew.ControlNo = fieldOld.ControlNo;
                                        fieldNew.FieldNo = fieldOld.FieldNo;
                                        fieldNew.Type = fieldOld.Type;

                                        if (fieldOld.ElementInfo != null)
                                        {
                                            fieldNew.ElementInfo = new ElementProperties();
                                            fieldNew.ElementInfo = fieldOld.ElementInfo.Clone();
                                        }

                                        for (int l = 0; l < fieldOld.FieldObjects.Count; l++)
                                        {
                                            Field.FieldObject fo = new Field.FieldObject(fieldOld.FieldObjects[l]);
                                            fieldNew.FieldObjects.Add(fo);
                                        }
                                        tmpPageNew.FieldList.Add(fieldNew);
                                    }
                                }
                            }
                        }
                    }

                    //OLD TO NEW
                    if (Conversion.type != Conversion.ConversionType.CONVERTONLY || !worksheetsUsed.Contains(CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(form.FormNo)))
                    {
                        // With skipDefaultOldToNewModelMove, as used for CONVERTSPECIFIC, only
                        // worksheets the script does not use get values here. Without the flag,
                        // every form that reaches this point does.
                        if ((skipDefaultOldToNewModelMove == true && !worksheetsUsed.Contains(CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(form.FormNo))) || !skipDefaultOldToNewModelMove)
                        {
                            for (int j = 0; j < form.PageList.Count; j++)
                            {
                                Page page = form.PageList[j] as Page;
                                Page tmpPageNew = newForm.GetPage(page.PageNo);

                                if (tmpPageNew != null)
                                {
                                    for (int k = 0; k < page.FieldList.Count; k++)
                                    {
                                        Field fieldOld = page.FieldList[k] as Field;
                                        Field fieldNew = tmpPageNew.GetField(fieldOld.FieldNo);


                                        if (fieldNew != null && fieldOld != null && fieldOld.ElementInfo != null)
                                        {
                                            fieldNew.ElementInfo = new ElementProperties();
                                            fieldNew.ElementInfo = fieldOld.ElementInfo.Clone();
                                        }

                                        // The same rebuild of a missing field as above, so the
                                        // value loop that follows always has a target field to
                                        // write to.
                                        if (fieldNew == null)
                                        {
                                            fieldNew = new Field();
                                            fieldNew.ControlNo = fieldOld.ControlNo;
                                            fieldNew.FieldNo = fieldOld.FieldNo;
                                            fieldNew.Type = fieldOld.Type;

                                            if (fieldOld.ElementInfo != null)
                                            {
                                                fieldNew.ElementInfo = new ElementProperties();
                                                fieldNew.ElementInfo = fieldOld.ElementInfo.Clone();
                                            }

                                            for (int l = 0; l < fieldOld.FieldObjects.Count; l++)
                                            {
                                                Field.FieldObject fo = new Field.FieldObject(fieldOld.FieldObjects[l]);
                                                fieldNew.FieldObjects.Add(fo);
                                            }
                                            tmpPageNew.FieldList.Add(fieldNew);
                                        }

                                        // Matches FieldObjects by Mode: each source object's
                                        // settings are copied onto the new field's object with the
                                        // same Mode. Source modes the new field lacks are ignored.
                                        // Example: if the source field has two modes and the new
                                        // field has only the first, one object is copied and the
                                        // other skipped.
                                        for (int l = 0; l < fieldOld.FieldObjects.Count; l++)
                                        {
                                            Field.FieldObject fieldObjectOld = fieldOld.FieldObjects[l];
                                            Field.FieldObject fieldObjectNew = fieldNew.Get(fieldObjectOld.Mode);
                                            if (fieldObjectNew != null)
                                            {
                                                fieldObjectNew.Mode = fieldObjectOld.Mode;
                                                fieldObjectNew.ShowZero = fieldObjectOld.ShowZero;
                                                fieldObjectNew.Text = fieldObjectOld.Text;
                                                fieldObjectNew.Value = fieldObjectOld.Value;
                                                fieldObjectNew.IsEnabled = fieldObjectOld.IsEnabled;
                                                fieldObjectNew.IsReadOnly = fieldObjectOld.IsReadOnly;
                                                fieldObjectNew.IsUserChangedField = fieldObjectOld.IsUserChangedField;
                                                fieldObjectNew.DefaultText = fieldObjectOld.DefaultText;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return toRet;
        }

        /// <summary>
        /// The base body shows a message box and then throws NotSupportedException, and the stubs
        /// below do the same. HandleConversion calls this for the source model when openToApp is
        /// true, so that path needs a subclass override.
        /// </summary>
        public virtual FormModel GetFormModel()
        {
            MessageBox.Show("A pure virtual function was accidently called.");
            throw new System.NotSupportedException("A pure virtual function was accidently called.");
        }

        /// <summary>
        /// Deinitialize calls this with the converted model before summing worksheets, but only
        /// when opening to the application.
        /// </summary>
        public virtual void SetFormModel(FormModel formModel)
        {
            MessageBox.Show("A pure virtual function was accidently called.");
            throw new System.NotSupportedException("A pure virtual function was accidently called.");
        }

        /// <summary>
        /// Error closes the window returned here before it exits the process.
        /// </summary>
        public virtual Window GetMainWindow()
        {
            MessageBox.Show("A pure virtual function was accidently called.");
            throw new System.NotSupportedException("A pure virtual function was accidently called.");
        }
        
        public virtual void RecreateTabItemsToWorksheet()
        {
            MessageBox.Show("A pure virtual function was accidently called.");
            throw new System.NotSupportedException("A pure virtual function was accidently called.");
        }

        /// <summary>
        /// Maps a form name, built from the first two underscore parts of a control (for example
        /// "P_A" from "P_A_1_2"), to a form number. Several callers in this file treat 0 as no such
        /// form.
        /// </summary>
        public virtual long GetFormNo(string form)
        {
            MessageBox.Show("A pure virtual function was accidently called.");
            throw new System.NotSupportedException("A pure virtual function was accidently called.");
        }

        public virtual List<object> GetLoadList(List<object> values, bool openToApplication = true)
        {
            MessageBox.Show("A pure virtual function was accidently called.");
            throw new System.NotSupportedException("A pure virtual function was accidently called.");
        }

        public virtual List<object> GetSaveList(bool showLoadingDialog = false)
        {
            MessageBox.Show("A pure virtual function was accidently called.");
            throw new System.NotSupportedException("A pure virtual function was accidently called.");
        }

        public virtual List<object> GetSaveList(bool showLoadingDialog = false, BasInfo basInfoOverride = null, FormModel formModelOverride = null, AppData appDataOverride = null, DocSettings docSettingsOverride = null, TableModel tableModelOverride = null, object specificOverride = null)
        {
            MessageBox.Show("A pure virtual function was accidently called.");
            throw new System.NotSupportedException("A pure virtual function was accidently called.");
        }

        /// <summary>
        /// Deinitialize calls this once for each entry it picks from WorksheetsUsed: first in
        /// GetSumOrder order, then the rest.
        /// </summary>
        public virtual void SumWorksheetByName(string worksheetName, FormModel formModel, bool openToApplication = true)
        {
            MessageBox.Show("A pure virtual function was accidently called.");
            throw new System.NotSupportedException("A pure virtual function was accidently called.");
        }

        /// <summary>
        /// Worksheet numbers that are summed first, in list order. Deinitialize compares them with
        /// GetWorksheetNo of each used worksheet.
        /// </summary>
        public virtual List<long> GetSumOrder()
        {
            MessageBox.Show("A pure virtual function was accidently called.");
            throw new System.NotSupportedException("A pure virtual function was accidently called.");
        }

        /// <summary>
        /// Hook called by Row.Use after a MOVE_INTO whose source is a single plain control. Empty
        /// by default.
        /// </summary>
        public virtual void HandleMoveInto(long multNo, string controlNoOld, string controlNoNew)
        {

        }

        /// <summary>
        /// Hook called with the target control after a field-level CLEAR or a MOVE_INTO. Empty by
        /// default.
        /// </summary>
        public virtual void HandleClear(long multNo, string controlNo)
        {

        }

        /// <summary>
        /// Hook called after a CLEAR line deletes a whole form instance from the new model. Empty
        /// by default.
        /// </summary>
        public virtual void HandleClear(long multNo, long formNo)
        {

        }

        /// <summary>
        /// Row.Use calls this for the target form instance whenever a row moves data between two
        /// different forms, whether or not the instance was just created.
        /// </summary>
        public virtual void InitializeNewlyCreatedForm(long formNo, long multNo, bool createParents, FormModel tmpmodel)
        {
            MessageBox.Show("A pure virtual function was accidently called.");
            throw new System.NotSupportedException("A pure virtual function was accidently called.");
        }

        /// <summary>
        /// Returns the stored subclass object, or null until one has been assigned.
        /// </summary>
        public static ConversionManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// One parsed script together with its execution state. The constructor reads the script
        /// into objectsToProcess and seeds newFormModel, Use runs the entries, and Deinitialize
        /// finishes the run. The expression evaluator below works on token lists from
        /// FillStringListFromText and substitutes values read from formModel, while SetField writes
        /// into newFormModel.
        /// </summary>
        public class Conversion
        {
            #region Enums
            /// <summary>
            /// Kind of a control as reported by GetTypeOfField. CalculateValue joins STRING
            /// results, evaluates DOUBLE ones and returns "" for INVALID.
            /// </summary>
            public enum GetFieldType
            {
                DOUBLE,
                STRING,
                BOOL,
                INVALID
            }

            /// <summary>
            /// Chosen from the script's first non-empty line. Besides steering
            /// CreateNewVersionOfFormModel, CONVERTONLY makes MOVE_INTO rows empty their source
            /// controls in the new model.
            /// </summary>
            public enum ConversionType
            {
                CONVERTALL,
                CONVERTONLY,
                CONVERTSPECIFIC
            }
            #endregion
            #region Variables
            /// <summary>
            /// Static so that the static Error can name the file. Each constructor call overwrites
            /// it.
            /// </summary>
            public static string currentFile = "";
            /// <summary>
            /// Line number in the script file, counting blank and comment lines, so error messages
            /// point at the physical line. Row and IfCase store it when they are constructed and
            /// put it back before running, so runtime errors report the line the entry came from.
            /// </summary>
            public static int? currentRow = null;
            /// <summary>
            /// Source model. The evaluator reads from it in GetField, GetTypeOfField and the
            /// existence checks; this class writes to it nowhere.
            /// </summary>
            public FormModel formModel = null;
            /// <summary>
            /// Model being built. SetField, CLEAR and SetAsDefault write into it, and Deinitialize
            /// hands it to the caller and then sets it to null.
            /// </summary>
            public FormModel newFormModel = null;
            /// <summary>
            /// Every kept script line, including the header. It is static, so a new Conversion
            /// replaces the previous list.
            /// </summary>
            public static List<string> rows = null;
            /// <summary>
            /// Static and read by CreateNewVersionOfFormModel and Row.Use. It is assigned only when
            /// the header names a type, so otherwise it keeps the value from an earlier run.
            /// </summary>
            public static ConversionType type = ConversionType.CONVERTALL;
            /// <summary>
            /// Names of worksheets mentioned in the script, each held once. The list drives both
            /// the seeding of the new model and the summing in Deinitialize.
            /// </summary>
            public List<string> WorksheetsUsed = new List<string>();
            /// <summary>
            /// Parser state for Add. It is true from an if or else line until the closing brace, so
            /// plain lines go into the latest IfCase instead of objectsToProcess.
            /// </summary>
            private bool loadIsInIfCase = false;
            public string toVersion = "";
            #endregion
            #region Variables
            /// <summary>
            /// Top-level entries in script order, each a Row or an IfCase. Rows inside if blocks
            /// are held by their IfCase, not here.
            /// </summary>
            public List<object> objectsToProcess = new List<object>();
            #endregion
            /// <summary>
            /// Parses the script and seeds the new model. The first loop consumes the header line.
            /// The second loop passes every other line to Add and collects used worksheet names.
            /// Duplicates among top-level rows are then rejected, and the header's type keyword
            /// decides how CreateNewVersionOfFormModel is called. Only Instance is used here, not
            /// Instance.conversion, which still refers to any previous Conversion until
            /// HandleConversion assigns this one.
            /// </summary>
            public Conversion(string file, FormModel FormModel)
            {
                currentFile = file;
                rows = new List<string>();
                loadIsInIfCase = false;
                formModel = FormModel;
                newFormModel = new FormModel();
                newFormModel.ResetModel();

                Stream stream = FileUtilities.DecryptFile(ApplicationRoot.ApplicationPath + "\\Resources\\Textfiles\\Conversions\\" + currentFile + ".pg1");
                StreamReader sr = new StreamReader(stream);
                int counter = 0;
                string text = "";

                // Reads lines until one is non-empty after a "//" comment is cut off. That line is
                // the header: it is kept in rows but never passed to Add. Blank and comment-only
                // lines before it still advance the row counter.
                do
                {
                    text = sr.ReadLine();
                    if (text == null)
                        break;
                    currentRow = ++counter;
                    rows.Add(text);

                    int found = text.IndexOf("//");
                    if (found != -1)
                    {
                        text = text.Remove(found);
                    }

                    text.Replace(" ", "");
                } while (text == "");

                // Body lines start after the header, and the counter continues from the header's
                // number.
                string line = sr.ReadLine();
                List<string> worksheetNames = ApplicationInfo.FormInfo.GetWorksheetNameList();

                while (line != null)
                {
                    // Counted before the skip test, so skipped lines still advance the row number.
                    currentRow = ++counter;

                    int found = line.IndexOf("//");
                    // Empty lines and lines that begin with "//" are dropped without parsing. A
                    // whitespace-only line gets through here, but Add reduces it to nothing and
                    // ignores it.
                    if (found == 0 || line == "")
                    {
                        line = sr.ReadLine();
                        continue;
                    }

                    if (found != -1)
                    {
                        line = line.Remove(found);
                    }

                    rows.Add(line);

                    // Add strips whitespace itself. The worksheet scan below still sees the line
                    // with its spaces, minus any trailing comment.
                    Add(line);

                    if (line != "")
                    {
                        for (int i = 0; i < worksheetNames.Count; i++)
                        {
                            // A worksheet counts as used when its name appears anywhere in the
                            // line immediately followed by an underscore. Each name is added only
                            // once.
                            if (line.Contains(worksheetNames[i] + "_"))
                            {
                                if (!WorksheetsUsed.Contains(worksheetNames[i]))
                                    WorksheetsUsed.Add(worksheetNames[i]);
                            }
                        }
                    }
                    line = sr.ReadLine();
                }
                worksheetNames.Clear();

                for (int i = 0; i < objectsToProcess.Count; i++)
                {
                    Row r = objectsToProcess[i] as Row;

                    if (r == null)
                    {
                        //Fix for IfCase
                        continue;
                    }

                    for (int j = 0; j < objectsToProcess.Count; j++)
                    {
                        if (j == i)
                            continue;

                        Row rr = objectsToProcess[j] as Row;

                        if (rr == null)
                        {
                            //Fix for IfCase
                            continue;
                        }

                        if (r.text.Replace(" ", "") == rr.text.Replace(" ", ""))
                        {
                            currentRow = rr.row;
                            Error("Fältet har en dubblett av sig själv i filen.");
                            return;
                        }
                    }
                }

                // text is null only when the file has no non-empty line, and Error then ends the
                // process. The keyword tests run in order, so a header holding several names
                // selects the first match among CONVERTALL, CONVERTSPECIFIC and CONVERTONLY. type
                // is assigned before CreateNewVersionOfFormModel because that method reads it.
                if (text != null)
                {
                    if (text.Contains("CONVERTALL"))
                    {
                        type = ConversionType.CONVERTALL;
                        newFormModel = ConversionManager.Instance.CreateNewVersionOfFormModel(formModel, WorksheetsUsed);
                    }
                    else if (text.Contains("CONVERTSPECIFIC"))
                    {
                        type = ConversionType.CONVERTSPECIFIC;
                        newFormModel = ConversionManager.Instance.CreateNewVersionOfFormModel(formModel, WorksheetsUsed, true);
                    }
                    else if (text.Contains("CONVERTONLY"))
                    {
                        // The cleaning flags come from substrings of the script file name, and
                        // only the CONVERTONLY call passes them on.
                        bool cleanOldNotes = file.Contains("NR NOTER") || file.Contains("TRAD K2 NOTER") || file.Contains("TRAD EKF K2 NOTER") || file.Contains("TRAD HB ID ST K2 NOTER") || file.Contains("K2 TRAD NOTER") || file.Contains("2016.4.103 - 2017.6.201");
                        bool cleanOldEnclosures = file.Contains("NR BILAGOR");
                        bool cleanOldGeneralForms = file.Contains("NR GENERELL");

                        type = ConversionType.CONVERTONLY;
                        newFormModel = ConversionManager.Instance.CreateNewVersionOfFormModel(formModel, WorksheetsUsed, false, cleanOldNotes, cleanOldEnclosures, cleanOldGeneralForms);
                    }
                }
                else
                    Error("Filen är tom");

                sr.Close();
                stream.Close();
            }
            /// <summary>
            /// Builds a prefix that names currentFile and, when it is set, currentRow. The prefix,
            /// the details and a closing period form the message, and QuickMessage shows it with
            /// the prefix as caption.
            /// </summary>
            public static void Error(string details)
            {
                string errorDetails = "Fel i filen \"" + currentFile + "\"";
                if (currentRow != null)
                {
                    errorDetails += " på rad " + currentRow;
                }
                errorDetails += ": ";

                QuickMessage.Show(errorDetails + details + ".", errorDetails, QuickMessage.Type.OK, QuickMessage.Image.Error, false);

                // Control never leaves this method normally. The return statements written after
                // Error calls in this class are there only to satisfy the compiler.
                Instance.GetMainWindow().Close();
                System.Environment.Exit(1);
            }
            /// <summary>
            /// Finishes a run. When opening to the application, the new model is installed through
            /// SetFormModel and used worksheets are summed: those listed in GetSumOrder first, in
            /// that order, then the remaining ones in WorksheetsUsed order. Example: sum order [30,
            /// 10] with used worksheets numbered 10, 20 and 30 sums 30, then 10, then 20. Either
            /// way tmpModel receives the new model and the lists are cleared; rows is static, so it
            /// is emptied for every reader.
            /// </summary>
            public void Deinitialize(bool openToApplication, ref FormModel tmpModel)
            {
                //Sums based on order
                List<long> sumOrder = ConversionManager.Instance.GetSumOrder();

                if (openToApplication)
                {
                    ConversionManager.Instance.SetFormModel(newFormModel);
                    for (int i = 0; i < sumOrder.Count; i++)
                    {
                        for (int j = 0; j < WorksheetsUsed.Count; j++)
                        {
                            long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(WorksheetsUsed[j]);
                            if (sumOrder[i] == worksheetNo)
                            {
                                ConversionManager.Instance.SumWorksheetByName(WorksheetsUsed[j], newFormModel, openToApplication);
                            }
                        }
                    }

                    //Sums the rest
                    for (int i = 0; i < WorksheetsUsed.Count; i++)
                    {
                        long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(WorksheetsUsed[i]);
                        if (!sumOrder.Contains(worksheetNo))
                        {
                            ConversionManager.Instance.SumWorksheetByName(WorksheetsUsed[i], newFormModel, openToApplication);
                        }
                    }
                }
                // Assigned even when not opening to the application, and before newFormModel is
                // set to null, so the caller keeps the model after this object drops it.
                tmpModel = newFormModel;

                sumOrder.Clear();
                WorksheetsUsed.Clear();
                objectsToProcess.Clear();
                rows.Clear();
                newFormModel = null;
            }
            #region Load-and-insert
            /// <summary>
            /// Classifies one script line. Spaces and tabs are removed first, then each "#" becomes
            /// a space, so "#" is how a value keeps a space. Keywords are recognized only at the
            /// start of the reduced line. "if(" opens an IfCase and "else" switches the latest
            /// IfCase to its else branch. A line starting with "{" or "}" records that brace, and
            /// the rest of the line is ignored. Anything else becomes a Row. Braces therefore need
            /// lines of their own.
            /// </summary>
            public void Add(string line)
            {
                line = line.Replace(" ", "");
                line = line.Replace("\t", "");
                line = line.Replace("#", " ");

                int comment = line.IndexOf("//");
                if (comment != -1)
                {
                    line = line.Remove(comment);
                }

                if (line.Length >= 3 && line.Substring(0, 3) == "if(")
                {
                    // Passes the text between "if(" and the last character, so the line must end
                    // with its closing parenthesis: "if(P_A_1_2>0)" yields "P_A_1_2>0".
                    AddIfCase(line.Substring(3, line.Length - 3 - 1));
                    loadIsInIfCase = true;
                }
                else if (line.Length >= 4 && line.Substring(0, 4) == "else")
                {
                    // FindPrevious calls Error when there is no IfCase, so an else without a
                    // preceding if ends the run.
                    int index = FindPrevious(objectsToProcess.Count - 1, typeof(IfCase));
                    if (index != -1)
                    {
                        (objectsToProcess[index] as IfCase).SetHasElseCase();
                        loadIsInIfCase = true;
                    }
                }
                else if (line.Length >= 1 && line.Substring(0, 1) == "}")
                {
                    // A closing brace outside an if block is ignored.
                    if (loadIsInIfCase)
                    {
                        int index = FindPrevious(objectsToProcess.Count - 1, typeof(IfCase));
                        if (index != -1)
                        {
                            (objectsToProcess[index] as IfCase).SetHasSyntax("}");
                            // After the closing brace, further lines go back to the top level
                            // unless an else line switches the same IfCase into its else branch.
                            loadIsInIfCase = false;
                        }
                    }
                }
                else if (line.Length >= 1 && line.Substring(0, 1) == "{")
                {
                    if (loadIsInIfCase)
                    {
                        int index = FindPrevious(objectsToProcess.Count - 1, typeof(IfCase));
                        if (index != -1)
                        {
                            (objectsToProcess[index] as IfCase).SetHasSyntax("{");
                        }
                    }
                }
                else if (line != "")
                {
                    // Rows in an if block go to the most recently added IfCase, whose AddRow
                    // checks that the opening brace was seen.
                    if (loadIsInIfCase)
                    {
                        int index = FindPrevious(objectsToProcess.Count - 1, typeof(IfCase));
                        if (index != -1)
                        {
                            (objectsToProcess[index] as IfCase).AddRow(line);
                        }
                    }
                    else
                    {
                        AddRow(line);
                    }
                }
            }
            /// <summary>
            /// The IfCase constructor parses the condition at once and records the current row for
            /// later errors.
            /// </summary>
            public void AddIfCase(string WhatToCheck)
            {
                objectsToProcess.Add(new IfCase(WhatToCheck));
            }
            /// <summary>
            /// The Row constructor parses the line at once and records the current row.
            /// </summary>
            public void AddRow(string Text)
            {
                objectsToProcess.Add(new Row(Text));
            }
            /// <summary>
            /// Runs the entries in script order. A top-level Row.Use() walks the instances of its
            /// own target form, and IfCase.Use evaluates its condition once per instance of its
            /// target form.
            /// </summary>
            public void Use()
            {
                for (int i = 0; i < objectsToProcess.Count; i++)
                {
                    object tmp = objectsToProcess[i];
                    if (tmp.GetType() == typeof(Row))
                        (tmp as Row).Use();
                    else if (tmp.GetType() == typeof(IfCase))
                        (tmp as IfCase).Use();
                }
            }
            #endregion

            //Calculators
            #region Texthandling recursive functions
            private void FillStringListFromText(string text, ref List<string> calculations)
            {
                // Tokenizes an expression. Each single-character operator becomes its own token,
                // and the text between operators becomes operand tokens, with parentheses left
                // attached to them. Adjacent operator tokens are then merged. Example:
                // "(P_A_1_2+3)>=5" becomes ["(P_A_1_2", "+", "3)", ">", "=", "5"] and then
                // ["(P_A_1_2", "+", "3)", ">=", "5"]. "4*-2" yields the merged operator "*-".
                string tmp = "";
                for (int i = 0; i < text.Length; i++)
                {
                    string currentChar = text[i].ToString();
                    if (isOperator(currentChar))
                    {
                        if (tmp != "")
                        {
                            calculations.Add(tmp);
                            tmp = "";
                        }
                        calculations.Add(currentChar.ToString());
                    }
                    else
                        tmp += currentChar;
                }
                if (tmp != "")
                {
                    calculations.Add(tmp);
                }
                // Steps back after each merge, so longer runs of operators also join into a single
                // token.
                for (int i = 1; i < calculations.Count; i++)
                {
                    string currentValue = calculations[i];
                    string previousValue = calculations[i - 1];
                    if (isOperator(currentValue) && isOperator(previousValue))
                    {
                        calculations[i - 1] += calculations[i];
                        calculations.RemoveAt(i);
                        i--;
                    }
                }
            }
            /// <summary>
            /// Replaces control references inside one token with values, recursing until no "P_"
            /// remains. A reference runs from "P_" to the first space, parenthesis, '*', '/' or
            /// '+'. FormExists(...) gives "true" when formModel holds any form with that number.
            /// ControlExists(...) also checks instance multNo, page and field. GetField(...) gives
            /// the field's number. A bare reference is replaced by GetField's text. Example: with a
            /// stored value of 12, "(P_A_1_2" becomes "(12".
            /// </summary>
            private void ReplaceAllControlsWithValues(ref string str, long multNo)
            {
                if (str.Contains("P_"))
                {
                    int indexP0 = str.IndexOf("P_");
                    int indexP1 = -1;
                    // indexP1 ends on the last character of the reference, and it stays -1 only
                    // when "P_" ends the token.
                    for (int j = indexP0 + 2; j < str.Length; j++)
                    {
                        if (str[j] == ' ' || str[j] == ')' || str[j] == '(' ||
                            str[j] == '*' || str[j] == '/' || str[j] == '+')
                            break;

                        indexP1 = j;
                    }

                    if (str.Contains("FormExists("))
                    {
                        string controlTmp = str.Substring(indexP0, indexP1 + 1 - indexP0);

                        long targetFormNo = ConversionManager.Instance.GetFormNo(controlTmp);
                        // An unknown form name throws NotSupportedException out of the evaluator.
                        if (targetFormNo == 0)
                        {
                            throw new System.NotSupportedException();
                        }

                        bool boolToPush = false;
                        for (int j = 0; j < ConversionManager.Instance.conversion.formModel.Formlist.Count; j++)
                        {
                            Form tmpForm = ConversionManager.Instance.conversion.formModel.Formlist[j] as Form;
                            if (tmpForm.FormNo == targetFormNo)
                            {
                                boolToPush = true;
                                break;
                            }
                        }
                        // The result goes to the front of the token and the whole call text is
                        // then removed, so a token that is only the call becomes "true" or
                        // "false".
                        str = str.Insert(0, boolToPush ? "true" : "false");
                        str = str.Replace("FormExists(" + controlTmp + ")", "");

                        ReplaceAllControlsWithValues(ref str, multNo);
                    }
                    else if (str.Contains("ControlExists("))
                    {
                        string controlTmp = str.Substring(indexP0, indexP1 + 1 - indexP0);
                        string[] controlInfo = controlTmp.Split('_');

                        long fieldNo = long.Parse(controlInfo[3]);
                        long formNo = ConversionManager.Instance.GetFormNo(controlInfo[0] + "_" + controlInfo[1]);
                        long pageNo = 0;
                        if (formNo != 0 && controlInfo.Length > 2)
                        {
                            // Page numbers are form number × 1000 + (page − 1) × 5, so form number
                            // 40 with page part "2" gives page 40005. The same formula is used
                            // wherever a control is resolved in this class.
                            pageNo = formNo * 1000 + (long.Parse(controlInfo[2]) - 1) * 5;
                        }
                        else if (formNo == 0)
                        {
                            throw new System.NotSupportedException();
                        }

                        bool boolToPush = false;
                        for (int j = 0; j < ConversionManager.Instance.conversion.formModel.Formlist.Count; j++)
                        {
                            Form tmpForm = ConversionManager.Instance.conversion.formModel.Formlist[j] as Form;
                            // Matches form number and the current instance, then page number, then
                            // field number.
                            if (tmpForm.FormNo == formNo && tmpForm.MultNo == multNo)
                            {
                                for (int k = 0; k < tmpForm.PageList.Count; k++)
                                {
                                    Page tmpPage = tmpForm.PageList[k] as Page;
                                    if (tmpPage.PageNo == pageNo)
                                    {
                                        for (int l = 0; l < tmpPage.FieldList.Count; l++)
                                        {
                                            Field tmpField = tmpPage.FieldList[l] as Field;
                                            if (tmpField.FieldNo == fieldNo)
                                            {
                                                boolToPush = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        str = str.Insert(0, boolToPush ? "true" : "false");
                        str = str.Replace("ControlExists(" + controlTmp + ")", "");

                        ReplaceAllControlsWithValues(ref str, multNo);
                    }
                    else if (str.Contains("GetField("))
                    {
                        string controlTmp = str.Substring(indexP0, indexP1 + 1 - indexP0);
                        string[] controlInfo = controlTmp.Split('_');

                        long fieldNo = long.Parse(controlInfo[3]);
                        long formNo = ConversionManager.Instance.GetFormNo(controlInfo[0] + "_" + controlInfo[1]);
                        long pageNo = 0;
                        if (formNo != 0 && controlInfo.Length > 2)
                        {
                            pageNo = formNo * 1000 + (long.Parse(controlInfo[2]) - 1) * 5;
                        }
                        else if (formNo == 0)
                        {
                            throw new System.NotSupportedException();
                        }
                        // -1 marks a field that was not found, and a found field with no value
                        // gives 0.
                        double doubleToPush = -1;

                        for (int j = 0; j < ConversionManager.Instance.conversion.formModel.Formlist.Count; j++)
                        {
                            Form tmpForm = ConversionManager.Instance.conversion.formModel.Formlist[j] as Form;
                            if (tmpForm.FormNo == formNo && tmpForm.MultNo == multNo)
                            {
                                for (int k = 0; k < tmpForm.PageList.Count; k++)
                                {
                                    Page tmpPage = tmpForm.PageList[k] as Page;
                                    if (tmpPage.PageNo == pageNo)
                                    {
                                        for (int l = 0; l < tmpPage.FieldList.Count; l++)
                                        {
                                            Field tmpField = tmpPage.FieldList[l] as Field;
                                            if (tmpField.FieldNo == fieldNo)
                                            {
                                                if (tmpField.GetCurrent().Value != null)
                                                {
                                                    doubleToPush = tmpField.GetCurrent().Value.Value;
                                                }
                                                else
                                                {
                                                    doubleToPush = 0;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        str = str.Insert(0, doubleToPush.ToString());
                        str = str.Replace("GetField(" + controlTmp + ")", "");

                        ReplaceAllControlsWithValues(ref str, multNo);
                    }
                    else
                    {
                        // A bare reference is cut out, and GetField's text is inserted at the same
                        // position, so surrounding parentheses stay in place. The value comes from
                        // the source model, not the one being built.
                        string value0 = str.Substring(indexP0, indexP1 + 1 - indexP0);
                        str = str.Remove(indexP0, indexP1 + 1 - indexP0);

                        string valueTarget = GetField(value0, multNo);
                        str = str.Insert(indexP0, valueTarget);
                        ReplaceAllControlsWithValues(ref str, multNo);
                    }
                }
            }
            /// <summary>
            /// Collects every "P_" reference in str, in order, by cutting out the first one and
            /// recursing on the rest. The terminators are the same as above, and '-' is not one of
            /// them, so "P_A_1_2-P_A_1_3" is collected as a single entry; Row.Use splits such
            /// entries on operators.
            /// </summary>
            public void GetAllControlsFromString(string str, ref List<string> list)
            {
                if (str.Contains("P_"))
                {
                    int indexP0 = str.IndexOf("P_");
                    int indexP1 = -1;
                    for (int j = indexP0 + 2; j < str.Length; j++)
                    {
                        if (str[j] == ' ' || str[j] == ')' || str[j] == '(' ||
                            str[j] == '*' || str[j] == '/' || str[j] == '+')
                            break;

                        indexP1 = j;
                    }

                    string value0 = str.Substring(indexP0, indexP1 + 1 - indexP0);
                    list.Add(value0);
                    str = str.Remove(indexP0, indexP1 + 1 - indexP0);
                    GetAllControlsFromString(str, ref list);
                }
            }
            /// <summary>
            /// Evaluates a token list for instance multNo. References are substituted in a copy, so
            /// calculations[0] still holds the original first token for GetTypeOfField. Comparison
            /// expressions go straight to Calculate and must yield a bool. Otherwise the first
            /// token decides the kind: text values are joined by CalculateString, and numbers go
            /// through Calculate. A first token that GetTypeOfField cannot resolve ends in Error,
            /// so such expressions need to begin with a "P_" reference.
            /// </summary>
            private object CalculateValue(long multNo, List<string> calculations, bool isBool)
            {
                /*
                 * Get value from list
                 */
                List<string> values = new List<string>();
                for (int i = 0; i < calculations.Count; i++)
                {
                    values.Add(calculations[i]);
                }


                /*
                 * Type of parsing
                 */
                for (int i = 0; i < values.Count; i++)
                {
                    string currentValue = values[i];
                    ReplaceAllControlsWithValues(ref currentValue, multNo);
                    values[i] = currentValue;
                }

                if (isBool)
                {
                    // Calculate returns the final token, which for a comparison holds
                    // HandleOperator's bool as "True" or "False", and bool.Parse reads that text
                    // back.
                    bool toRet = bool.Parse(Calculate(values).ToString());
                    values.Clear();
                    return toRet;
                }

                GetFieldType returnTypeOfValue = GetFieldType.INVALID;

                try
                {
                    returnTypeOfValue = GetTypeOfField(calculations[0].Replace("(", "").Replace(")", ""), multNo);
                }
                catch
                {
                    Error("Syntaxen är inkorrekt eller så finns inte fältet, glömde du att börja med \"P_\"?");
                }

                if (returnTypeOfValue == GetFieldType.STRING)
                {
                    string stringToRet = CalculateString(values);
                    values.Clear();
                    return stringToRet;
                }
                else if (returnTypeOfValue == GetFieldType.INVALID)
                {
                    // When the first field is missing from the source model, the whole expression
                    // yields an empty string.
                    return "";
                }
                else
                {
                    double doubleToRet = 0;
                    try
                    {
                        doubleToRet = double.Parse(Calculate(values).ToString());
                    }
                    catch
                    {
                        Error("Syntaxen är inkorrekt eller så finns inte fältet, glömde du att börja med \"P_\"?");
                    }
                    values.Clear();
                    return doubleToRet;
                }
            }
            /// <summary>
            /// Entry point for IfCase.IsTrue and MOVE_INTO rows. It tokenizes text and evaluates it
            /// for instance multNo. The result is a bool when any token is one of the listed
            /// comparison operators, and otherwise a string or a double, as CalculateValue decides.
            /// Example: "P_A_1_2&gt;=5" gives a bool, while "P_A_1_2+P_A_1_3" gives a number or
            /// joined text.
            /// </summary>
            public object GetCalculatedValue(string text, long multNo)
            {
                object toRet = null;
                List<string> calculations = new List<string>();
                FillStringListFromText(text, ref calculations);

                if (calculations.Contains(">") || calculations.Contains("<") || calculations.Contains("==") || calculations.Contains("!=") || calculations.Contains(">=") || calculations.Contains("<="))
                    toRet = CalculateValue(multNo, calculations, true);
                else
                    toRet = CalculateValue(multNo, calculations, false);

                calculations.Clear();
                return toRet;
            }
            #endregion
            #region Calculators
            /// <summary>
            /// Maps a 0-based character position in the concatenated tokens to the index of the
            /// token that holds it. Example: for ["(2", "+", "3)"], position 0 is in token 0 and
            /// position 4 in token 2. A position past the end ends in Error.
            /// </summary>
            private int GetIndexStringFromIndexChar(List<string> tmpList, int indexChar)
            {
                // Shifted to 1-based so it can be compared against the running end position of
                // each token.
                indexChar++;
                int loadingIndexChar = 0;
                for (int i = 0; i < tmpList.Count; i++)
                {
                    int loadingSizeChar = tmpList[i].Length;

                    if (indexChar > loadingIndexChar && indexChar <= (loadingIndexChar + loadingSizeChar))
                    {
                        return i;
                    }
                    loadingIndexChar += loadingSizeChar;
                }
                Error("Programmeringsfel");
                return -1;
            }
            /// <summary>
            /// Collects characters across the token list, starting at position indexChar0, without
            /// changing the list.
            /// </summary>
            private string GetStringFromIndexChars(ref List<string> tmpList, int indexChar0, int indexChar1)
            {
                int loadingIndexChar = 0;

                bool open = false;
                string strToRet = "";

                for (int i = 0; i < tmpList.Count; i++)
                {
                    for (int j = 0; j < tmpList[i].Length; j++)
                    {
                        if (indexChar0 == loadingIndexChar)
                            open = true;

                        if (open)
                            strToRet += tmpList[i][j];

                        if (indexChar1 == loadingIndexChar)
                            break;

                        loadingIndexChar++;
                    }
                }
                return strToRet;
            }
            /// <summary>
            /// Deletes the characters at positions indexChar0 through indexChar1 of the
            /// concatenated tokens. They are first overwritten with a '§' marker, so positions stay
            /// stable during the walk, and every '§' is stripped at the end. A token emptied this
            /// way stays in the list. Tokens must not contain '§' of their own, since those would
            /// be stripped too.
            /// </summary>
            private void RemoveIndexStringFromIndexChars(ref List<string> tmpList, int indexChar0, int indexChar1)
            {
                int loadingIndexChar = 0;
                bool open = false;
                bool close = false;
                for (int i = 0; i < tmpList.Count; i++)
                {
                    for (int j = 0; j < tmpList[i].Length; j++)
                    {
                        if (indexChar0 == loadingIndexChar)
                            open = true;

                        if (open)
                        {
                            tmpList[i] = tmpList[i].Remove(j, 1);
                            tmpList[i] = tmpList[i].Insert(j, "§");
                        }
                        if (indexChar1 == loadingIndexChar)
                        {
                            close = true;
                            break;
                        }
                        loadingIndexChar++;
                    }
                    if (close)
                        break;
                }

                for (int i = 0; i < tmpList.Count; i++)
                {
                    tmpList[i] = tmpList[i].Replace("§", "");
                }
            }
            /// <summary>
            /// Replaces the character range indexChar0..indexChar1 with replaceString. The range is
            /// marked with '§', the replacement is inserted before the first marker, the markers
            /// are stripped and emptied tokens are dropped. Example: ["2", "+", "3", "*", "4"] with
            /// range 0..2 and "5" becomes ["5", "*", "4"].
            /// </summary>
            private void ReplaceIndexStringFromIndexChars(ref List<string> tmpList, int indexChar0, int indexChar1, string replaceString)
            {
                int loadingIndexChar = 0;
                bool open = false;
                bool close = false;
                for (int i = 0; i < tmpList.Count; i++)
                {
                    for (int j = 0; j < tmpList[i].Length; j++)
                    {
                        if (indexChar0 == loadingIndexChar)
                            open = true;

                        if (open)
                        {
                            tmpList[i] = tmpList[i].Remove(j, 1);
                            tmpList[i] = tmpList[i].Insert(j, "§");
                        }
                        if (indexChar1 == loadingIndexChar)
                        {
                            close = true;
                            break;
                        }
                        loadingIndexChar++;
                    }
                    if (close)
                        break;
                }

                for (int i = 0; i < tmpList.Count; i++)
                {
                    int index = tmpList[i].IndexOf('§');
                    if (index != -1)
                    {
                        tmpList[i] = tmpList[i].Insert(index, replaceString);
                        break;
                    }
                }

                for (int i = 0; i < tmpList.Count; i++)
                {
                    tmpList[i] = tmpList[i].Replace("§", "");
                }

                for (int i = 0; i < tmpList.Count; i++)
                {
                    if (tmpList[i] == "")
                    {
                        tmpList.RemoveAt(i);
                        i--;
                    }
                }
            }
            /// <summary>
            /// Joins text values. A single token is returned as it is. Otherwise every "+" token
            /// becomes two line breaks and all tokens are concatenated, so ["a", "+", "b"] gives a,
            /// two newlines, then b. The list is collapsed to that one result token.
            /// </summary>
            public string CalculateString(List<string> calculations)
            {
                if (calculations.Count == 1)
                {
                    return calculations[0];
                }
                else
                {
                    string toRet = "";

                    for (int i = 0; i < calculations.Count; i++)
                    {
                        if (calculations[i] == "+")
                            calculations[i] = "\n\n";

                        toRet += calculations[i];
                    }
                    calculations.Clear();
                    calculations.Add(toRet);
                    return calculations[0];
                }
            }
            /// <summary>
            /// Evaluates a token list and reduces it to one token, which is also returned. The
            /// innermost parenthesized group is evaluated first and replaced by its value, and
            /// Calculate then recurses. Without parentheses the tokens are folded strictly left to
            /// right, with no operator precedence, so 2+3*4 gives 20. Example: ["(2", "+", "3)",
            /// "*", "4"] first becomes ["5", "*", "4"] and then "20".
            /// </summary>
            public object Calculate(List<string> calculations)
            {
                if (calculations.Count == 1)
                {
                    calculations[0] = calculations[0].Replace("(", "");
                    calculations[0] = calculations[0].Replace(")", "");
                    return calculations[0];
                }

                int indexChar0 = -1;
                int indexChar1 = -1;
                string total = "";
                for (int i = 0; i < calculations.Count; i++)
                {
                    total += calculations[i];
                }
                // indexChar0 moves to each "(" until the first ")" is met, which selects the
                // innermost group.
                for (int i = 0; i < total.Length; i++)
                {
                    char c = total[i];
                    string tmp = c.ToString();
                    if (tmp.Contains("("))
                    {
                        indexChar0 = i;
                    }
                    if (tmp.Contains(")"))
                    {
                        indexChar1 = i;
                        break;
                    }
                }

                if (indexChar0 != -1 && indexChar1 != -1)
                {
                    int index0 = GetIndexStringFromIndexChar(calculations, indexChar0);
                    int index1 = GetIndexStringFromIndexChar(calculations, indexChar1);

                    // When both parentheses sit in one token, as in "(5)", they only need
                    // removing.
                    if (index0 == index1)
                    {
                        RemoveIndexStringFromIndexChars(ref calculations, indexChar0, indexChar0);
                        // Removing the "(" shifts everything after it left by one, hence
                        // indexChar1 - 1.
                        RemoveIndexStringFromIndexChars(ref calculations, indexChar1 - 1, indexChar1 - 1);
                    }
                    else
                    {
                        RemoveIndexStringFromIndexChars(ref calculations, indexChar0, indexChar0);
                        RemoveIndexStringFromIndexChars(ref calculations, indexChar1 - 1, indexChar1 - 1);

                        string valueToRet = "";
                        // Folds the group left to right. The first operand comes from its token,
                        // later ones combine with the running result, and operator tokens are
                        // stepped over. With 2, +, 3, +, 1 this gives 5 and then 6.
                        for (int i = index0; i <= index1 - 2; i++)
                        {
                            if (!isOperator(calculations[i]))
                            {
                                string value0 = "";
                                if (valueToRet == "")
                                {
                                    value0 = calculations[i].Replace("(", "").Replace(")", "");
                                }
                                else
                                {
                                    value0 = valueToRet;
                                }
                                string operatorInBetween = calculations[i + 1];
                                string value1 = calculations[i + 2].Replace("(", "").Replace(")", "");

                                valueToRet = HandleOperator(value0, value1, operatorInBetween).ToString();
                            }
                        }
                        // After both parentheses are removed, the group spans indexChar0 to
                        // indexChar1 - 2, and that span becomes the single value token.
                        ReplaceIndexStringFromIndexChars(ref calculations, indexChar0, indexChar1 - 2, valueToRet);
                    }

                    return Calculate(calculations);
                }
                else
                {
                    // The same left-to-right fold over the whole list once no parentheses remain.
                    string valueToRet = "";
                    for (int i = 0; i <= calculations.Count - 2; i++)
                    {
                        if (!isOperator(calculations[i]))
                        {
                            string value0 = "";
                            if (valueToRet == "")
                            {
                                value0 = calculations[i];
                            }
                            else
                            {
                                value0 = valueToRet;
                            }
                            string operatorInBetween = calculations[i + 1];
                            string value1 = calculations[i + 2];

                            valueToRet = HandleOperator(value0, value1, operatorInBetween).ToString();
                        }
                    }
                    calculations.Clear();
                    calculations.Add(valueToRet);
                    return calculations[0];
                }
            }
            /// <summary>
            /// Applies one operator to two operand strings. Arithmetic runs when both sides parse
            /// as doubles, and "*-" multiplies by the negated right operand, so 5 *- 3 gives -15. A
            /// "+" with a non-numeric side concatenates the texts. Comparisons parse both sides as
            /// doubles; when that throws, == and != compare them as bools instead, so "True" ==
            /// "false" gives false. An operator that no branch handles for two numbers ends in
            /// Error.
            /// </summary>
            private object HandleOperator(string value0, string value1, string operatorInBetween)
            {
                double parsedValue0 = 0;
                double parsedValue1 = 0;

                if (operatorInBetween == "+" || operatorInBetween == "-" || operatorInBetween == "/" || operatorInBetween == "*" || operatorInBetween == "*-")
                {
                    if ((double.TryParse(value0, out parsedValue0) && double.TryParse(value1, out parsedValue1)))
                    {
                        double convertedToDouble0 = double.Parse(value0);
                        double convertedToDouble1 = double.Parse(value1);

                        if (operatorInBetween == "+")
                        {
                            return convertedToDouble0 + convertedToDouble1;
                        }
                        else if (operatorInBetween == "-")
                        {
                            return convertedToDouble0 - convertedToDouble1;
                        }
                        else if (operatorInBetween == "/")
                        {
                            return convertedToDouble0 / convertedToDouble1;
                        }
                        else if (operatorInBetween == "*")
                        {
                            return convertedToDouble0 * convertedToDouble1;
                        }
                        else if (operatorInBetween == "*-")
                        {
                            return convertedToDouble0 * (-convertedToDouble1);
                        }
                    }
                }

                if (operatorInBetween == "+")
                {
                    return value0 + value1;
                }

                try
                {
                    double convertedToDouble0 = double.Parse(value0);
                    double convertedToDouble1 = double.Parse(value1);

                    if (operatorInBetween == ">")
                    {
                        return convertedToDouble0 > convertedToDouble1;
                    }
                    else if (operatorInBetween == "<")
                    {
                        return convertedToDouble0 < convertedToDouble1;
                    }
                    else if (operatorInBetween == "==")
                    {
                        return convertedToDouble0 == convertedToDouble1;
                    }
                    else if (operatorInBetween == "!=")
                    {
                        return convertedToDouble0 != convertedToDouble1;
                    }
                    else if (operatorInBetween == ">=")
                    {
                        return convertedToDouble0 >= convertedToDouble1;
                    }
                    else if (operatorInBetween == "<=")
                    {
                        return convertedToDouble0 <= convertedToDouble1;
                    }
                }
                catch
                {
                    bool convertedToBool0 = bool.Parse(value0);
                    bool convertedToBool1 = bool.Parse(value1);

                    if (operatorInBetween == "==")
                    {
                        return convertedToBool0 == convertedToBool1;
                    }
                    else if (operatorInBetween == "!=")
                    {
                        return convertedToBool0 != convertedToBool1;
                    }
                }

                Error("Operatorn är felaktig");
                return -1;
            }
            /// <summary>
            /// Parentheses are not operators, so they stay inside operand tokens. A single "=" is
            /// included so that FillStringListFromText splits on it and merges it into "==",
            /// "&gt;=" or "&lt;=".
            /// </summary>
            private bool isOperator(string text)
            {
                return (text == "+" || text == "-" || text == "/" || text == "*" || text == ">" || text == "<" || text == "=" || text == "==" || text == "!=" || text == ">=" || text == "<=" || text == "*-");
            }

            /// <summary>
            /// Classifies a control by the field it names in the source model, at the given
            /// instance. The listed codes from MainForm.GetFieldType count as STRING, every other
            /// found field as DOUBLE, and a missing form, page or field as INVALID. The control
            /// needs form, page and field parts, or the parsing throws.
            /// </summary>
            private GetFieldType GetTypeOfField(string control, long multNo)
            {
                List<string> controlInfo = control.LowMemSplit("_");
                long formNo = ConversionManager.Instance.GetFormNo(controlInfo[0] + "_" + controlInfo[1]);
                long pageNo = formNo * 1000 + (long.Parse(controlInfo[2]) - 1) * 5;
                long fieldNo = long.Parse(controlInfo[3]);

                Form srcForm = ConversionManager.Instance.conversion.formModel.GetForm(formNo, multNo);
                if (srcForm != null)
                {
                    Page srcPage = srcForm.GetPage(pageNo);
                    if (srcPage != null)
                    {
                        Field srcField = srcPage.GetField(fieldNo);
                        if (srcField != null)
                        {
                            int fieldType = CoreMainForm.MainForm.GetFieldType(srcField.Type);
                            if (fieldType == 9 || fieldType == 10 || fieldType == 4 || fieldType == 7 || fieldType == 11 || fieldType == 3)
                            {
                                return GetFieldType.STRING;
                            }
                            else
                            {
                                return GetFieldType.DOUBLE;
                            }
                        }
                    }
                }

                return GetFieldType.INVALID;
            }
            /// <summary>
            /// Reads a control's current value from the source model as text. Numbers come back
            /// through ToString, with "0" for no value. Text comes back with "" for null, and "" is
            /// also returned when the form instance, page or field is missing. An unknown form name
            /// or an unparsable control throws inside the try and ends in Error.
            /// </summary>
            private string GetField(string control, long multNo)
            {
                string valueToRet = "";

                try
                {
                    GetFieldType type = GetTypeOfField(control, multNo);

                    List<string> controlInfo = control.LowMemSplit("_");
                    long formNo = ConversionManager.Instance.GetFormNo(controlInfo[0] + "_" + controlInfo[1]);
                    if (formNo == 0)
                    {
                        throw new System.NotSupportedException();
                    }
                    long pageNo = formNo * 1000 + (long.Parse(controlInfo[2]) - 1) * 5;
                    long fieldNo = long.Parse(controlInfo[3]);

                    Form srcForm = ConversionManager.Instance.conversion.formModel.GetForm(formNo, multNo);
                    if (srcForm != null)
                    {
                        Page srcPage = srcForm.GetPage(pageNo);
                        if (srcPage != null)
                        {
                            Field srcField = srcPage.GetField(fieldNo);
                            if (srcField != null)
                            {
                                if (type == GetFieldType.DOUBLE)
                                {
                                    double? gotValue = srcField.GetCurrent().Value;
                                    valueToRet = gotValue == null ? "0" : gotValue.ToString();
                                    return valueToRet;
                                }
                                else if (type == GetFieldType.STRING)
                                {
                                    string gotValue = srcField.GetCurrent().Text;
                                    valueToRet = gotValue == null ? "" : gotValue;
                                    return valueToRet;
                                }
                            }
                            else
                            {
                                return "";
                            }
                        }
                        else
                        {
                            return "";
                        }
                    }
                    else
                    {
                        return "";
                    }
                }
                catch { }

                Error("Syntaxen är inkorrekt");
                return null;
            }
            /// <summary>
            /// Writes like SetField, but without the old-field DefaultText and type conversions,
            /// and without the early return when the source model also lacks the form.
            /// </summary>
            public void SetFieldOLD(object value, string control, long multNo)
            {
                string[] controlInfo = control.Split('_');
                long formNo = ConversionManager.Instance.GetFormNo(controlInfo[0] + "_" + controlInfo[1]);
                long pageNo = 0;
                try
                {
                    pageNo = formNo * 1000 + (long.Parse(controlInfo[2]) - 1) * 5;
                }
                catch
                {
                    Error("Syntaxen är inkorrekt eller så finns inte fältet");
                }
                long fieldNo = long.Parse(controlInfo[3]);

                Form targetForm = ConversionManager.Instance.conversion.newFormModel.GetForm(formNo, multNo);
                Form srcForm = ConversionManager.Instance.conversion.formModel.GetForm(formNo, multNo);
                if (targetForm == null)
                {
                    targetForm = new Form(srcForm.FormNo, srcForm.MultNo, srcForm.EnclNoInternal, srcForm.EnclNoExternal, srcForm.Link, srcForm.SerieNo, srcForm.Type);
                    targetForm.Status = srcForm.Status;
                    targetForm.Finished = srcForm.Finished;
                }

                Page targetPage = targetForm.GetPage(pageNo);
                if (targetPage == null)
                {
                    Error("Syntaxen är inkorrekt eller så finns inte fältet");
                }

                Field targetField = targetPage.GetField(fieldNo);
                if (targetField == null)
                {
                    Field fieldToPushPageNew = new Field();
                    fieldToPushPageNew.ControlNo = CoreMainForm.MainForm.MakeControlNo(targetPage.PageNo, fieldNo);
                    fieldToPushPageNew.FieldNo = fieldNo;
                    fieldToPushPageNew.Type = "INVALID";
                    Field.FieldObject fieldObject = new Field.FieldObject();
                    fieldToPushPageNew.FieldObjects.Add(fieldObject);
                    targetPage.FieldList.Add(fieldToPushPageNew);

                    targetField = targetPage.GetField(fieldNo);
                }

                if (targetField != null)
                {
                    if (value == null)
                    {
                        if (targetField.Type == "INVALID")
                            targetField.Type = "X";

                        targetField.GetCurrent().Value = null;
                        targetField.GetCurrent().Text = "";
                        return;
                    }

                    if (targetField.Type == "A" || targetField.Type == "AF" ||
                        targetField.Type == "AN" ||
                        targetField.Type == "P" ||
                        targetField.Type == "ORG" || targetField.Type == "ORG2" ||
                        targetField.Type == "CX" || targetField.Type == "CXF" || targetField.Type == "CXS" || targetField.Type == "CXN" ||
                        targetField.Type == "X" || targetField.Type == "XF" || targetField.Type == "XS" ||
                        targetField.Type == "DTP" ||
                        targetField.Type == "IMG" ||
                        targetField.Type == "BCODE" ||
                        targetField.Type == "CBO" ||
                        targetField.Type == "Z1" || targetField.Type == "Z1_S1" || targetField.Type == "Z2")
                    {
                        targetField.GetCurrent().Value = null;
                        targetField.GetCurrent().Text = value.ToString();
                        return;
                    }
                    else if (targetField.Type == "CS" || targetField.Type == "C" || targetField.Type == "CN" || targetField.Type == "RB" || targetField.Type == "RBS")
                    {
                        targetField.GetCurrent().Value = value.ToString().StringToDouble();
                        targetField.GetCurrent().Text = value.ToString().StringToDouble() == 1 ? "X" : "";
                        return;
                    }
                    else if (bool.TrueString == value.ToString() || bool.FalseString == value.ToString())
                    {
                        if (targetField.Type == "INVALID")
                            targetField.Type = "DD";

                        if (bool.Parse(value.ToString()) == true)
                        {
                            targetField.GetCurrent().Value = 1;
                        }
                        else
                        {
                            targetField.GetCurrent().Value = 0;
                        }
                        return;
                    }
                    else
                    {
                        double dubbel;
                        if (double.TryParse(value.ToString(), out dubbel))
                        {
                            if (targetField.Type == "INVALID")
                                targetField.Type = "DD";

                            if (dubbel == 0 && targetField.GetCurrent().ShowZero == false)
                            {
                                targetField.GetCurrent().Value = null;
                                targetField.GetCurrent().Text = "";
                                return;
                            }

                            targetField.GetCurrent().Value = dubbel;
                            targetField.GetCurrent().Text = dubbel.ToString();
                        }
                        else
                        {
                            if (targetField.Type == "INVALID")
                                targetField.Type = "X";

                            targetField.GetCurrent().Value = null;
                            targetField.GetCurrent().Text = value.ToString();
                        }
                    }
                }
            }
            /// <summary>
            /// Writes value into control at instance multNo of the new model. A missing field is
            /// created with Type "INVALID". The first group of type codes stores text and clears
            /// Value. The second stores a number, with Text "X" exactly when it is 1. "True" and
            /// "False" store 1 or 0, other numbers are stored with their text unless a zero is
            /// hidden, and anything else is stored as text. A null value empties the field.
            /// </summary>
            public void SetField(object value, string control, long multNo, string oldControl = "", long oldMultNo = 0)
            {
                string[] controlInfo = control.Split('_');
                long formNo = ConversionManager.Instance.GetFormNo(controlInfo[0] + "_" + controlInfo[1]);
                long pageNo = 0;
                try
                {
                    pageNo = formNo * 1000 + (long.Parse(controlInfo[2]) - 1) * 5;
                }
                catch
                {
                    Error("Syntaxen är inkorrekt eller så finns inte fältet");
                }
                long fieldNo = long.Parse(controlInfo[3]);

                long oldFormNo = 0;
                long oldPageNo = 0;
                long oldFieldNo = 0;
                // The old control is resolved only when it names the same control and instance as
                // the target, as when a MOVE_INTO source text equals its target. It supplies the
                // source field's DefaultText and allows CS and CX values to be converted.
                if (control == oldControl && multNo == oldMultNo && oldControl != "")
                {
                    string[] oldControlInfo = oldControl.Split('_');
                    oldFormNo = ConversionManager.Instance.GetFormNo(oldControlInfo[0] + "_" + oldControlInfo[1]);
                    oldPageNo = 0;
                    try
                    {
                        oldPageNo = oldFormNo * 1000 + (long.Parse(oldControlInfo[2]) - 1) * 5;
                    }
                    catch
                    {
                        Error("Syntaxen är inkorrekt eller så finns inte fältet");
                    }
                    oldFieldNo = long.Parse(oldControlInfo[3]);
                }

                Form targetForm = ConversionManager.Instance.conversion.newFormModel.GetForm(formNo, multNo);
                Form srcForm = ConversionManager.Instance.conversion.formModel.GetForm(formNo, multNo);
                // When neither model has this form instance, the write is skipped without an
                // error.
                if (targetForm == null)
                {
                    if (srcForm == null)
                        return;

                    targetForm = new Form(srcForm.FormNo, srcForm.MultNo, srcForm.EnclNoInternal, srcForm.EnclNoExternal, srcForm.Link, srcForm.SerieNo, srcForm.Type);
                    targetForm.Status = srcForm.Status;
                    targetForm.Finished = srcForm.Finished;
                }

                Page targetPage = targetForm.GetPage(pageNo);
                if (targetPage == null)
                {
                    Error("Syntaxen är inkorrekt eller så finns inte fältet");
                }
                Field targetField = targetPage.GetField(fieldNo);

                Form oldForm = ConversionManager.Instance.conversion.formModel.GetForm(oldFormNo, oldMultNo);
                bool oldFormFound = false;
                Field oldField = null;
                if (oldForm != null && oldFieldNo != 0)
                {
                    oldFormFound = true;
                    Page oldPage = oldForm.GetPage(oldPageNo);
                    if (oldPage == null)
                    {
                        oldFormFound = false;
                    }
                    if (oldFormFound)
                    {
                        oldField = oldPage.GetField(oldFieldNo);
                    }
                }
                // Placeholder field with Type "INVALID" and one FieldObject. The branches below
                // turn INVALID into "DD" for numbers and bools and into "X" for text.
                if (targetField == null)
                {
                    Field fieldToPushPageNew = new Field();
                    fieldToPushPageNew.ControlNo = CoreMainForm.MainForm.MakeControlNo(targetPage.PageNo, fieldNo);
                    fieldToPushPageNew.FieldNo = fieldNo;
                    fieldToPushPageNew.Type = "INVALID";
                    Field.FieldObject fieldObject = new Field.FieldObject();
                    fieldToPushPageNew.FieldObjects.Add(fieldObject);
                    targetPage.FieldList.Add(fieldToPushPageNew);

                    targetField = targetPage.GetField(fieldNo);
                }

                if (targetField != null)
                {
                    // Carries the source field's DefaultText over before the value is written.
                    if (oldField != null && oldFieldNo != 0 && oldFormFound)
                    {
                        targetField.GetCurrent().DefaultText = oldField.GetCurrent().DefaultText;
                    }

                    if (value == null)
                    {
                        if (targetField.Type == "INVALID")
                            targetField.Type = "X";

                        targetField.GetCurrent().Value = null;
                        targetField.GetCurrent().Text = "";
                        return;
                    }

                    if (targetField.Type == "A" || targetField.Type == "AF" ||
                        targetField.Type == "AN" ||
                        targetField.Type == "P" ||
                        targetField.Type == "ORG" || targetField.Type == "ORG2" ||
                        targetField.Type == "CX" || targetField.Type == "CXF" || targetField.Type == "CXS" || targetField.Type == "CXN" ||
                        targetField.Type == "X" || targetField.Type == "XF" || targetField.Type == "XS" ||
                        targetField.Type == "DTP" ||
                        targetField.Type == "IMG" ||
                        targetField.Type == "BCODE" ||
                        targetField.Type == "CBO" ||
                        targetField.Type == "Z1" || targetField.Type == "Z1_S1" || targetField.Type == "Z2")
                    {
                        // A CS source written into a CX target turns "1" into "X" and anything
                        // else into "".
                        if (oldFormFound && oldField != null && oldField.Type != targetField.Type)
                        {
                            if (oldField.Type == "CS" && targetField.Type == "CX")
                            {
                                value = value.ToString() == "1" ? "X" : "";
                            }
                        }
                        targetField.GetCurrent().Value = null;
                        targetField.GetCurrent().Text = value.ToString();
                        return;
                    }
                    else if (targetField.Type == "CS" || targetField.Type == "C" || targetField.Type == "CN" || targetField.Type == "RB" || targetField.Type == "RBS")
                    {
                        if (oldFormFound && oldField != null && oldField.Type != targetField.Type)
                        {
                            // The reverse case: "X" from a CX source becomes 1, and anything else
                            // becomes 0.
                            if (oldField.Type == "CX" && targetField.Type == "CS")
                            {
                                value = value.ToString() == "X" ? "1" : "0";
                            }
                        }
                        targetField.GetCurrent().Value = value.ToString().StringToDouble();
                        targetField.GetCurrent().Text = (value.ToString().StringToDouble() == 1 ? "X" : "");
                        return;
                    }
                    else if (bool.TrueString == value.ToString() || bool.FalseString == value.ToString())
                    {
                        if (targetField.Type == "INVALID")
                            targetField.Type = "DD";

                        if (bool.Parse(value.ToString()) == true)
                        {
                            targetField.GetCurrent().Value = 1;
                        }
                        else
                        {
                            targetField.GetCurrent().Value = 0;
                        }
                        return;
                    }
                    else
                    {
                        double dubbel;
                        if (double.TryParse(value.ToString(), out dubbel))
                        {
                            if (targetField.Type == "INVALID")
                                targetField.Type = "DD";

                            // A zero is stored as an empty field unless the field object has
                            // ShowZero set.
                            if (dubbel == 0 && targetField.GetCurrent().ShowZero == false)
                            {
                                targetField.GetCurrent().Value = null;
                                targetField.GetCurrent().Text = "";
                                return;
                            }

                            targetField.GetCurrent().Value = dubbel;
                            targetField.GetCurrent().Text = dubbel.ToString();
                        }
                        else
                        {
                            if (targetField.Type == "INVALID")
                                targetField.Type = "X";

                            targetField.GetCurrent().Value = null;
                            targetField.GetCurrent().Text = value.ToString();
                        }
                    }
                }
            }
            #endregion
            #region Tools
            /// <summary>
            /// True for a valid index into objectsToProcess.
            /// </summary>
            public bool IsInBounds(int iterator)
            {
                return (iterator < objectsToProcess.Count && iterator > -1);
            }
            /// <summary>
            /// Exact runtime type of the entry at iterator, which must pass IsInBounds.
            /// </summary>
            public System.Type GetObjectType(int iterator)
            {
                return objectsToProcess[iterator].GetType();
            }
            /// <summary>
            /// Returns the first index at or after iterator whose entry has exactly objectType, so
            /// subclasses do not match. Error is called when there is none.
            /// </summary>
            public int FindNext(int iterator, System.Type objectType)
            {
                for (int i = iterator; i < objectsToProcess.Count; i++)
                {
                    if (objectsToProcess[i].GetType() == objectType)
                    {
                        return i;
                    }
                }
                Error("Programmeringsfel");
                return -1;
            }
            /// <summary>
            /// Searches backwards from iterator, and Add uses it to find the most recent IfCase. On
            /// an empty list the start is -1, the loop does nothing and Error follows.
            /// </summary>
            public int FindPrevious(int iterator, System.Type objectType)
            {
                for (int i = iterator; i >= 0; i--)
                {
                    if (objectsToProcess[i].GetType() == objectType)
                    {
                        return i;
                    }
                }
                Error("Programmeringsfel");
                return -1;
            }
            #endregion
            #region Subclasses
            /// <summary>
            /// A conditional block: a condition whose target form decides which instances are
            /// tested, plus rows for the if and else branches. Braces seen during parsing are
            /// recorded so that AddRow can require an opening brace.
            /// </summary>
            public class IfCase
            {
                /// <summary>
                /// Script line of the if, put back into currentRow before the condition is
                /// evaluated.
                /// </summary>
                private int? row = null;
                private string whatToCheck;
                /// <summary>
                /// Form whose instances drive the evaluation loop in Use.
                /// </summary>
                private long targetFormNo;
                private long targetPageNo;
                private List<string> ifSyntaxList = new List<string>();
                private List<string> elseSyntaxList = new List<string>();
                private List<Row> if_Rows = new List<Row>();
                private List<Row> else_Rows = new List<Row>();

                private bool hasElseCase = false;
                /// <summary>
                /// Takes the target from the condition text before the first '=', '&gt;' or '&lt;',
                /// unwrapping one pair of parentheses, and resolves its form and page numbers.
                /// Examples: "P_A_1_2&gt;0" targets form "P_A", and "FormExists(P_A)==true" unwraps
                /// to "P_A" with page 0. An empty target or unparsable parts end in Error.
                /// </summary>
                public IfCase(string WhatToCheck)
                {
                    try
                    {
                        row = Conversion.currentRow;
                        whatToCheck = WhatToCheck;
                        string targetFormName = whatToCheck.Split('=', '>', '<')[0];
                        if (targetFormName.Contains("(") && targetFormName.Contains(")"))
                        {
                            targetFormName = targetFormName.Substring(targetFormName.IndexOf("(") + 1, targetFormName.IndexOf(")") - targetFormName.IndexOf("(") - 1);
                        }

                        if (targetFormName == "")
                        {
                            throw new System.NotSupportedException();
                        }

                        string[] fieldInfo = targetFormName.Split('_');
                        targetFormNo = ConversionManager.Instance.GetFormNo(fieldInfo[0] + "_" + fieldInfo[1]);
                        if (targetFormNo != 0 && fieldInfo.Length > 2)
                        {
                            targetPageNo = targetFormNo * 1000 + (long.Parse(fieldInfo[2]) - 1) * 5;
                        }
                        else
                        {
                            targetPageNo = 0;
                        }
                    }
                    catch
                    {
                        Error("Syntaxen är inkorrekt eller så finns inte fältet");
                    }
                }
                /// <summary>
                /// Records a brace for the branch being parsed: the else branch once SetHasElseCase
                /// has run, otherwise the if branch.
                /// </summary>
                public void SetHasSyntax(string syntax)
                {
                    if (hasElseCase)
                    {
                        elseSyntaxList.Add(syntax);
                        return;
                    }
                    ifSyntaxList.Add(syntax);
                }
                /// <summary>
                /// multNo 0 means no specific instance, so each row runs its own instance loop
                /// through Use(). Otherwise each row is applied to that instance only.
                /// </summary>
                private void UseIfCase(long multNo)
                {
                    for (int i = 0; i < if_Rows.Count; i++)
                    {
                        if (multNo == 0)
                        {
                            if_Rows[i].Use();
                        }
                        else
                        {
                            if_Rows[i].Use(multNo);
                        }
                    }
                }
                /// <summary>
                /// The same dispatch as UseIfCase, for the else rows.
                /// </summary>
                private void UseElseCase(long multNo)
                {
                    for (int i = 0; i < else_Rows.Count; i++)
                    {
                        if (multNo == 0)
                        {
                            else_Rows[i].Use();
                        }
                        else
                        {
                            else_Rows[i].Use(multNo);
                        }
                    }
                }
                /// <summary>
                /// The brace lists are needed only during parsing and are emptied first. The
                /// condition is evaluated once per instance of the target form in the source model,
                /// and the chosen branch's rows run for that instance. The loop ends when
                /// GetNextMultNo returns 0. Example: with instances 1 and 2, instance 1 may run the
                /// if rows while instance 2 runs the else rows. Exceptions from evaluation or from
                /// rows end in Error.
                /// </summary>
                public void Use()
                {
                    ifSyntaxList.Clear();
                    elseSyntaxList.Clear();
                    try
                    {
                        long multNo = ConversionManager.Instance.conversion.formModel.GetFirstMultNo(targetFormNo);
                        // Reached when the source model has no instance of the target form. The
                        // condition is then evaluated with instance 1, and the branch rows run
                        // without an instance restriction.
                        if (multNo == 0)
                        {
                            //Single mode but applies to all multnos of given formNo
                            bool isTrue = IsTrue(1);
                            if (isTrue)
                            {
                                UseIfCase(0);
                            }
                            else
                            {
                                UseElseCase(0);
                            }
                            return;
                        }

                        while (true)
                        {
                            if (multNo == 0)
                                break;

                            bool isTrue = IsTrue(multNo);
                            if (isTrue)
                            {
                                UseIfCase(multNo);
                            }
                            else
                            {
                                UseElseCase(multNo);
                            }

                            multNo = ConversionManager.Instance.conversion.formModel.GetNextMultNo(targetFormNo, multNo);
                        }
                    }
                    catch (System.Exception)
                    {
                        Error("Syntaxen är inkorrekt eller så finns inte fältet");
                    }
                }
                /// <summary>
                /// Restores currentRow to the if line so that evaluation errors point at it. The
                /// condition must produce a bool; a number or text ends in Error.
                /// </summary>
                public bool IsTrue(long multNo)
                {
                    Conversion.currentRow = row;

                    object tmp = ConversionManager.Instance.conversion.GetCalculatedValue(whatToCheck, multNo);

                    if (tmp.GetType() == typeof(bool))
                    {
                        return (bool)tmp;
                    }
                    else
                    {
                        Error("Programmeringsfel");
                    }
                    return false;
                }
                /// <summary>
                /// Called by Add on an else line. From then on, braces and rows go to the else
                /// branch.
                /// </summary>
                public void SetHasElseCase()
                {
                    hasElseCase = true;
                }
                /// <summary>
                /// A row is accepted only after its branch has recorded "{". Rows that follow an
                /// else go to the else list.
                /// </summary>
                public void AddRow(string text)
                {
                    if (hasElseCase)
                    {
                        if (!elseSyntaxList.Contains("{"))
                        {
                            Error("Syntaxen för else är inkorrekt, glömde du att börja med \"{\" och avsluta med \"}\"?");
                        }
                        else_Rows.Add(new Row(text));
                        return;
                    }
                    else
                    {
                        if (!ifSyntaxList.Contains("{"))
                        {
                            Error("Syntaxen för if är inkorrekt, glömde du att börja med \"{\" och avsluta med \"}\"?");
                        }
                        if_Rows.Add(new Row(text));
                    }
                }
            }
            /// <summary>
            /// One executable script line. The constructor classifies it and extracts the target
            /// control and source value. Use(multNo) applies it to one instance of the target form,
            /// and Use() pairs instances of the source and target forms.
            /// </summary>
            public class Row
            {
                /// <summary>
                /// Line as reduced by Add. The constructor of Conversion compares it for
                /// duplicates.
                /// </summary>
                public string text;
                /// <summary>
                /// Form number from the first two parts of the source value. It is 0 for CLEAR rows
                /// and when there is no value.
                /// </summary>
                private long fromFormNo;
                private long targetFormNo;
                private string targetControl;
                /// <summary>
                /// Source expression, text after "=", or first AddOneDay argument, depending on the
                /// row type.
                /// </summary>
                private string targetValue;
                public Type type;
                /// <summary>
                /// Script line, put back into Conversion.currentRow before running.
                /// </summary>
                public int? row = null;
                /// <summary>
                /// Picked by the first pattern found in the constructor, checked in this order:
                /// "-&gt;", "=", "AddYear(", "AddOneDay(", "SetAsDefault(". The default value
                /// MOVE_INTO remains when none matches.
                /// </summary>
                public enum Type
                {
                    MOVE_INTO,
                    ADDYEAR,
                    CLEAR,
                    SETASDEFAULT,
                    ADDONEDAY
                }
                /// <summary>
                /// Examples of parsed lines. "P_A_1_2-&gt;P_B_1_5" moves a value from source
                /// "P_A_1_2" to target "P_B_1_5". "P_B_1_5=x" writes x, while "P_B=" clears a whole
                /// form instance. "AddYear(P_B_1_5)" and "SetAsDefault(P_B_1_5)" take the control
                /// inside the parentheses. "AddOneDay(P_A_1_2,P_B_1_5)" reads the first argument
                /// and writes the second. Parse failures and a target that does not start with "P"
                /// end in Error.
                /// </summary>
                public Row(string Text)
                {
                    try
                    {
                        row = Conversion.currentRow;
                        text = Text;
                        if (text.Contains("->"))
                        {
                            type = Type.MOVE_INTO;
                        }
                        else if (text.Contains("="))
                        {
                            type = Type.CLEAR;
                        }
                        else if (text.Contains("AddYear("))
                        {
                            type = Type.ADDYEAR;
                        }
                        else if (text.Contains("AddOneDay("))
                        {
                            type = Type.ADDONEDAY;
                        }
                        else if (text.Contains("SetAsDefault("))
                        {
                            type = Type.SETASDEFAULT;
                        }

                        switch (type)
                        {
                            case Type.MOVE_INTO:
                                List<string> values = text.LowMemSplit("->");
                                targetValue = values[0];
                                targetControl = values[1];
                                // A move needs a non-empty source. An empty source or target
                                // throws and ends in Error through the catch below.
                                if (targetValue == "")
                                {
                                    throw new System.NotSupportedException();
                                }
                                break;
                            case Type.CLEAR:
                                List<string> clearValues = text.LowMemSplit("=");
                                targetControl = clearValues[0];
                                if (clearValues.Count > 1)
                                {
                                    targetValue = clearValues[1];
                                }
                                break;
                            case Type.ADDYEAR:
                                string[] ADDYEARValue = text.Split('(', ')');
                                targetControl = ADDYEARValue[1];
                                break;
                            case Type.ADDONEDAY:
                                List<string> adds = text.LowMemSplit(",");
                                targetValue = adds[0];
                                targetControl = adds[1].Replace(")", "").Trim();
                                adds = targetValue.LowMemSplit("(");
                                targetValue = adds[1].Trim();

                                if (targetValue == "")
                                {
                                    throw new System.NotSupportedException();
                                }
                                break;
                            case Type.SETASDEFAULT:
                                string[] SADValue = text.Split('(', ')');
                                targetControl = SADValue[1];
                                break;
                            default:
                                break;
                        }

                        if (targetControl == "")
                        {
                            throw new System.NotSupportedException();
                        }

                        List<string> controlList = targetControl.LowMemSplit("_");
                        if (controlList.Count > 1)
                        {
                            targetFormNo = ConversionManager.Instance.GetFormNo(controlList[0] + "_" + controlList[1]);
                            // The source form comes from the first two underscore parts of the
                            // value, so a source value has to begin with a form reference for this
                            // lookup.
                            if (targetValue != null && targetValue != "" && type != Type.CLEAR)
                            {
                                List<string> valueList = targetValue.LowMemSplit("_");
                                fromFormNo = ConversionManager.Instance.GetFormNo(valueList[0] + "_" + valueList[1]);
                            }
                            else
                            {
                                fromFormNo = 0;
                            }
                            if (controlList[0] != "P")
                            {
                                Error("Syntaxen är inkorrekt eller så finns inte fältet, måste börja med \"P_\"");
                            }
                        }
                    }
                    catch
                    {
                        Error("Syntaxen är inkorrekt eller så finns inte fältet");
                    }
                }
                /// <summary>
                /// Applies the row to one instance. When the value comes from a different form, the
                /// target instance is created in the new model if it is absent. It gets the next
                /// internal enclosure number in its series and external number -1, and
                /// InitializeNewlyCreatedForm is then called for it.
                /// </summary>
                public void Use(long multNo)
                {
                    Conversion.currentRow = row;

                    if (multNo != 0 && fromFormNo != 0 && fromFormNo != targetFormNo)
                    {
                        if (ConversionManager.Instance.conversion.newFormModel.GetForm(targetFormNo, multNo) == null)
                        {
                            ConversionManager.Instance.conversion.newFormModel.CreateForm(targetFormNo, multNo, 
                                ConversionManager.Instance.conversion.newFormModel.GetLastEnclNoInternal(ApplicationInfo.FormInfo.GetSerie(targetFormNo)) + 1,
                                -1, "", ApplicationInfo.FormInfo.GetSerie(targetFormNo), ConversionManager.Instance.conversion.formModel.Type);
                        }
                        ConversionManager.Instance.InitializeNewlyCreatedForm(targetFormNo, multNo, false, ConversionManager.Instance.conversion.newFormModel);
                    }

                    switch (type)
                    {
                        case Type.MOVE_INTO:
                            // The value is evaluated against the source model and written into the
                            // new one. targetValue is also passed as the old control, which
                            // SetField uses only when it equals the target.
                            ConversionManager.Instance.conversion.SetField(ConversionManager.Instance.conversion.GetCalculatedValue(targetValue, multNo), targetControl, multNo, targetValue, multNo);
                            ConversionManager.Instance.HandleClear(multNo, targetControl);

                            List<string> strList = new List<string>();
                            ConversionManager.Instance.conversion.GetAllControlsFromString(targetValue, ref strList);
                            // Under CONVERTONLY, every source control other than the target is
                            // emptied in the new model, so moved values do not stay at their old
                            // place. Entries that hold arithmetic are split on '+', '-', '/' and
                            // '*', and each part other than the target is emptied. Example:
                            // "P_A_1_2-P_A_1_3->P_B_1_5" empties both source fields.
                            if (Conversion.type == ConversionType.CONVERTONLY)
                            {
                                for (int i = 0; i < strList.Count; i++)
                                {
                                    if (strList[i] != targetControl)
                                    {
                                        string[] signed = { "->" };
                                        string[] storePrev = strList[i].Split(signed, System.StringSplitOptions.RemoveEmptyEntries);

                                        string[] storePrev0 = null;
                                        string[] storePrev1 = null;
                                        string[] storePrev2 = null;
                                        string[] storePrev3 = null;
                                        string prevVal = storePrev[0];
                                        if (prevVal.Contains("+") || prevVal.Contains("-") || prevVal.Contains("/") || prevVal.Contains("*"))
                                        {
                                            storePrev0 = prevVal.Split('+');
                                            storePrev1 = prevVal.Split('-');
                                            storePrev2 = prevVal.Split('/');
                                            storePrev3 = prevVal.Split('*');

                                            int loadingI = 0;
                                            if (storePrev0.Length > 1)
                                            {
                                                loadingI = 0;
                                                for (; loadingI < storePrev0.Length; loadingI++)
                                                {
                                                    if (storePrev0[loadingI] != targetControl)
                                                    { 
                                                        ConversionManager.Instance.conversion.SetField(null, storePrev0[loadingI], multNo);
                                                    }
                                                }
                                            }

                                            if (storePrev1.Length > 1)
                                            {
                                                loadingI = 0;
                                                for (; loadingI < storePrev1.Length; loadingI++)
                                                {
                                                    if (storePrev1[loadingI] != targetControl)
                                                    {
                                                        ConversionManager.Instance.conversion.SetField(null, storePrev1[loadingI], multNo);
                                                    }
                                                }
                                            }

                                            if (storePrev2.Length > 1)
                                            {
                                                loadingI = 0;
                                                for (; loadingI < storePrev2.Length; loadingI++)
                                                {
                                                    if (storePrev2[loadingI] != targetControl)
                                                    {
                                                        ConversionManager.Instance.conversion.SetField(null, storePrev2[loadingI], multNo);
                                                    }
                                                }
                                            }

                                            if (storePrev3.Length > 1)
                                            {
                                                loadingI = 0;
                                                for (; loadingI < storePrev3.Length; loadingI++)
                                                {
                                                    if (storePrev3[loadingI] != targetControl)
                                                    {
                                                        ConversionManager.Instance.conversion.SetField(null, storePrev3[loadingI], multNo);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ConversionManager.Instance.conversion.SetField(null, strList[i], multNo);
                                        }
                                    }
                                }
                            }

                            // The HandleMoveInto hook is told only about a plain one-to-one move.
                            if (strList.Count == 1 && !strList[0].Contains("+") && !strList[0].Contains("-") && !strList[0].Contains("/") && !strList[0].Contains("*"))
                            {
                                ConversionManager.Instance.HandleMoveInto(multNo, strList[0], targetControl);
                            }
                            strList.Clear();

                            break;
                        case Type.CLEAR:
                            string[] clearControlValue = targetControl.Split('_');
                            // Fewer than four underscore parts names a whole form, whose instance
                            // is deleted from the new model. A full control is set to the value
                            // after "=".
                            if (clearControlValue.Length < 4)
                            {
                                long clearFormNo = ConversionManager.Instance.GetFormNo(clearControlValue[0] + "_" + clearControlValue[1]);
                                ConversionManager.Instance.conversion.newFormModel.DeleteForm(clearFormNo, multNo);
                                ConversionManager.Instance.HandleClear(multNo, clearFormNo);
                            }
                            else
                            {
                                ConversionManager.Instance.conversion.SetField(targetValue, targetControl, multNo);
                                ConversionManager.Instance.HandleClear(multNo, targetControl);
                            }
                            break;
                        // Adds one to the year in the first four characters of the target's value,
                        // read from the source model and written to the new one. "D" stands for
                        // today's date as ToShortDateString gives it. A value that reads as empty
                        // text is left unchanged, and any other value must begin with a four-digit
                        // year.
                        case Type.ADDYEAR:
                            string gotTmpValue = ConversionManager.Instance.conversion.GetField(targetControl, multNo);
                            if (gotTmpValue != "")
                            {
                                if (gotTmpValue == "D")
                                {
                                    gotTmpValue = System.DateTime.Today.ToShortDateString();
                                }

                                int year = int.Parse(gotTmpValue.Substring(0, 4));
                                gotTmpValue = gotTmpValue.Remove(0, 4);
                                gotTmpValue = gotTmpValue.Insert(0, (year + 1).ToString());

                                ConversionManager.Instance.conversion.SetField(gotTmpValue, targetControl, multNo);
                            }
                            break;
                        // Reads the first argument's value from the source model, moves it one day
                        // forward through Date.AddXNoOfDays, and writes it to the second argument
                        // in the new model.
                        case Type.ADDONEDAY:
                            string targTmpValue = ConversionManager.Instance.conversion.GetField(targetValue, multNo);
                            if (targTmpValue != "")
                            {
                                targTmpValue = Date.AddXNoOfDays(targTmpValue, 1);
                                ConversionManager.Instance.conversion.SetField(targTmpValue, targetControl, multNo);
                            }
                            break;
                        // Finds the field in the new model. It then copies Mode, ShowZero, Text,
                        // Value, the flags and DefaultText, object by object, from the
                        // same-numbered field of a newly constructed Form with this form number
                        // and instance, so the field receives whatever that constructor gives it.
                        case Type.SETASDEFAULT:
                            string[] SADValue = targetControl.Split('_');

                            long SADFormNo = ConversionManager.Instance.GetFormNo(SADValue[0] + "_" + SADValue[1]);
                            long SADPageNo = SADFormNo * 1000 + (long.Parse(SADValue[2]) - 1) * 5;
                            long SADFieldNo = long.Parse(SADValue[3]);

                            Field SADField = null;
                            Form SADForm = ConversionManager.Instance.conversion.newFormModel.GetForm(SADFormNo, multNo);
                            if (SADForm != null)
                            {
                                Page SADPage = SADForm.GetPage(SADPageNo);
                                if (SADPage != null)
                                {
                                    SADField = SADPage.GetField(SADFieldNo);
                                }
                            }

                            SADForm = new Form(SADFormNo, multNo, 1, 1, "", 0, 0);
                            for (int i = 0; i < SADForm.PageList.Count; i++)
                            {
                                Page SADPage = SADForm.PageList[i] as Page;
                                for (int j = 0; j < SADPage.FieldList.Count; j++)
                                {
                                    Field SADSearchField = SADPage.FieldList[j] as Field;
                                    if (SADField.FieldNo == SADSearchField.FieldNo)
                                    {
                                        for (int k = 0; k < SADSearchField.FieldObjects.Count; k++)
                                        {
                                            Field.FieldObject sadFO = SADSearchField.FieldObjects[k];
                                            Field.FieldObject sadselfFO = SADField.FieldObjects[k];

                                            sadselfFO.Mode = sadFO.Mode;
                                            sadselfFO.ShowZero = sadFO.ShowZero;
                                            sadselfFO.Text = sadFO.Text;
                                            sadselfFO.Value = sadFO.Value;
                                            sadselfFO.IsEnabled = sadFO.IsEnabled;
                                            sadselfFO.IsReadOnly = sadFO.IsReadOnly;
                                            sadselfFO.IsUserChangedField = sadFO.IsUserChangedField;
                                            sadselfFO.DefaultText = sadFO.DefaultText;
                                        }
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                /// <summary>
                /// Runs the row for matching instances. Source and target instances are taken from
                /// the source model and walked in step, first with first and second with second.
                /// The loop stops when the target runs out, or when a source form is named and it
                /// runs out. Example: source instances 1 and 2 with target instances 1, 2 and 3
                /// give Use(1) and Use(2). Rows without a source form walk every target instance.
                /// </summary>
                public void Use()
                {
                    Conversion.currentRow = row;

                    long targetMultNo = ConversionManager.Instance.conversion.formModel.GetFirstMultNo(targetFormNo);
                    long fromMultNo = ConversionManager.Instance.conversion.formModel.GetFirstMultNo(fromFormNo);

                    // Applies when opening to the application, the source form has instances and
                    // the target has none in the source model. The target's first instance is then
                    // looked up in the new model, and if it is missing there too, a new instance
                    // is created using the source's first instance number.
                    if (fromMultNo != 0 && targetMultNo == 0 && ConversionManager.Instance.openToApplication)
                    {
                        if (fromFormNo != 0 && fromFormNo != targetFormNo)
                        {
                            targetMultNo = ConversionManager.Instance.conversion.newFormModel.GetFirstMultNo(targetFormNo);
                            if (targetMultNo == 0)
                            {
                                ConversionManager.Instance.conversion.newFormModel.CreateForm(targetFormNo, fromMultNo, 
                                    ConversionManager.Instance.conversion.newFormModel.GetLastEnclNoInternal(ApplicationInfo.FormInfo.GetSerie(targetFormNo)) + 1, 
                                    -1, "", ApplicationInfo.FormInfo.GetSerie(targetFormNo), ConversionManager.Instance.conversion.formModel.Type);
                                targetMultNo = ConversionManager.Instance.conversion.newFormModel.GetFirstMultNo(targetFormNo);
                            }
                        }
                    }

                    while (true)
                    {
                        if (targetMultNo == 0 || (fromMultNo == 0 && fromFormNo != 0))
                            break;

                        Use(targetMultNo);

                        targetMultNo = ConversionManager.Instance.conversion.formModel.GetNextMultNo(targetFormNo, targetMultNo);
                        fromMultNo = ConversionManager.Instance.conversion.formModel.GetNextMultNo(fromFormNo, fromMultNo);
                    }
                }
            }
            #endregion
        }
    }
}
