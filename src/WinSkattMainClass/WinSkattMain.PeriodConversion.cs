/*
 * Moves a declaration's worksheets between period variants and provides the date and period
 * helpers around that move. HandleConversionBetweenPeriods is the entry point. When the period
 * code crosses into or out of "P4", it pairs each old form number with its counterpart. For each
 * pair, Copyform creates the target form (linking it to its father through ConnectForm) and copies
 * field state with CopyFieldProperties plus any Berakningshjalp entries. ReplaceLinkBetweenPeriods
 * then repoints the links of series-1 forms, and only after that is the old form deleted. Every
 * step works either on the live Instance models and GUI tabs (model null) or on a passed FormModel
 * and TableModel without GUI or AppData changes.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Printing;
using System.Reflection;
using Microsoft.Win32;
using CoreInfo;
using CommonWinSkattFunctions;
using WinSkattInfo;



using MainCore = CoreMain.MainCore;


namespace WinSkattMainClass
{
    public partial class WinSkattMain : MainCore
    {
        #region Init Functions

        /// <summary>
        /// Adds one row to the Vardepapper table unless a row with the same name, type and ISIN
        /// already exists, so a repeated call adds nothing. The match uses LIKE on escaped values,
        /// so once wildcards are neutralised it compares literally: Name "A*B" only matches a
        /// stored "A*B", not "AxB".
        /// </summary>
        public static void AddToVardepapper(string Name, string Typ, string ISIN)
        {
            // The table is read from the live Instance, so this method cannot target a detached
            // TableModel.
            DataTable vpTable = WinSkattMain.Instance.TableModel.GetTable("Vardepapper");

            // Each value is escaped before it is placed between single quotes, so a quote inside a
            // value, as in Bank's, becomes Bank''s and cannot end the literal early.
            string selectString = "Namn LIKE '" + EscapeLikeValue(Name) + "' AND Typ LIKE '" + EscapeLikeValue(Typ) + "' AND IsInkod LIKE '" + EscapeLikeValue(ISIN) + "'";

            {
                // Any exception from the filter or the row add is caught and ignored, so the
                // method returns normally whether or not a row was added.
                try
                {
                    // Select with an empty sort string returns the matching rows, and only an
                    // empty result adds a row. The filter finds rows by the column names Namn, Typ
                    // and IsInkod while the new row is filled by position, so those must be
                    // columns 0, 1 and 2 for a later duplicate check to find this row.
                    if (vpTable.Select(selectString, "").Length == 0)
                    {
                        DataRow newRow = vpTable.NewRow();
                        newRow[0] = Name;
                        newRow[1] = Typ;
                        newRow[2] = ISIN;
                        newRow[3] = "";
                        newRow[4] = "";
                        newRow[5] = "";
                        newRow[6] = "";
                        newRow[7] = "";
                        newRow[8] = "";
                        // Every remaining column starts empty except column 9, which starts as the
                        // text "0". The table needs at least 11 columns, or the index throws and
                        // the exception is swallowed below.
                        newRow[9] = "0";
                        newRow[10] = "";
                        vpTable.Rows.Add(newRow);
                        // AcceptChanges commits the whole table, so the new row and any other
                        // pending edits end up Unchanged rather than Added.
                        vpTable.AcceptChanges();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Prepares a value for use inside a quoted LIKE literal in a DataTable filter. The
        /// wildcards * and % and both bracket characters are each wrapped in brackets so they match
        /// literally, and a single quote is doubled. Example: 50%[A]'s becomes 50[%][[]A[]]''s. A
        /// null value yields an empty string.
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            if (value == null)
                return "";

            StringBuilder escaped = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    escaped.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    escaped.Append("''");
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }

        /// <summary>
        /// Reports whether a date lies inside the accounting period in AppData.RakenAr, which is
        /// read as two yyyyMMdd numbers joined by a hyphen. With RakenAr "20170101-20171231", the
        /// date "2017-03-15" gives true.
        /// </summary>
        public static bool IsWitinRakenYear(string date)
        {
            // An empty date counts as outside the period and is never parsed.
            if (date == "")
                return false;

            // Hyphens are stripped and the rest is parsed as one integer, so "2017-03-15" becomes
            // 20170315 and compares numerically with the bounds. Any other non-digit character
            // makes int.Parse throw.
            int dateValue = int.Parse(date.Replace("-", ""));
            int startDate = 0;
            int endDate = 0;
            // When RakenAr is empty, or its first part does not parse, startDate stays 0 and the
            // fallback below is used. A non-empty RakenAr without a hyphen throws on the [1]
            // index.
            if (Instance.AppData.RakenAr != "")
            {
                int.TryParse(Instance.AppData.RakenAr.Split('-')[0], out startDate);
                int.TryParse(Instance.AppData.RakenAr.Split('-')[1], out endDate);
            }

            // Both bounds are inclusive. If only the start parses, endDate stays 0 and no date can
            // match. Without a usable start date, the check falls back to looking for the text
            // 2017 anywhere in the original string.
            if (startDate != 0)
            {
                if (dateValue >= startDate && dateValue <= endDate)
                    return true;
            }
            else if (date.Contains("2017"))
                return true;

            return false;
        }

        #endregion

        #region General Functions
        /// <summary>
        /// Links a newly created form instance to its father form. The father number is derived
        /// from the form's own number and the model's main form. The link text is the father's form
        /// number and internal enclosure number joined by a hyphen, for example "100-1" for form
        /// 100 with EnclNoInternal 1.
        /// </summary>
        private void ConnectForm(long aFormNo, long aMultNo, CoreFormModel.FormModel model = null)
        {
            //Connect blankets
            CoreFormModel.FormModel formModel = Instance.FormModel;
            // A passed model replaces the live one, so the same linking works on a detached model
            // with no GUI.
            if (model != null)
                formModel = model;

            // aFormNo and aMultNo must name an existing form in the chosen model, since the result
            // is used without a null check when the link is written.
            CoreFormModel.Form thisCopiedForm = formModel.GetForm(aFormNo, aMultNo);

            long mainFormNo = Instance.AnyForm.GetMainForm(formModel);
            long parentFormNo = aFormNo;
            // parentFormNo starts as the form's own number and is overwritten by reference with
            // the father number found relative to mainFormNo.
            CoreInfo.ApplicationInfo.FormInfo.GetFatherFormNo(ref parentFormNo, mainFormNo);

            // The father is looked up at its first mult number, so every instance of a child links
            // to that same father instance.
            long firstMulNo = formModel.GetFirstMultNo(parentFormNo);
            CoreFormModel.Form parentForm = formModel.GetForm(parentFormNo, firstMulNo);

            // No link is written when the father is missing, or when the lookup returned the
            // form's own number, which would make the form link to itself.
            if (parentForm != null && parentFormNo != aFormNo)
                thisCopiedForm.Link = parentForm.FormNo.ToString() + "-" + parentForm.EnclNoInternal.ToString();
        }

        /// <summary>
        /// Copies the display and value state of each field object in fromField onto the object in
        /// ToField with the same Mode. Source objects whose mode has no counterpart are skipped,
        /// and target objects of other modes keep their state, so the two fields need not have the
        /// same set of modes.
        /// </summary>
        private void CopyFieldProperties(CoreFormModel.Field fromField, CoreFormModel.Field ToField)
        {
            for (int j = 0; j < fromField.FieldObjects.Count; j++)
            {
                CoreFormModel.Field.FieldObject fromFieldObject = fromField.FieldObjects[j];
                // Get looks the target object up by mode; null means ToField has no object for
                // that mode.
                CoreFormModel.Field.FieldObject toFieldObject = ToField.Get(fromFieldObject.Mode);
                if (toFieldObject != null)
                {
                    toFieldObject.Mode = fromFieldObject.Mode;
                    toFieldObject.ShowZero = fromFieldObject.ShowZero;
                    toFieldObject.Text = fromFieldObject.Text;
                    toFieldObject.Value = fromFieldObject.Value;
                    toFieldObject.IsEnabled = fromFieldObject.IsEnabled;
                    toFieldObject.IsReadOnly = fromFieldObject.IsReadOnly;
                    toFieldObject.IsUserChangedField = fromFieldObject.IsUserChangedField;
                    toFieldObject.DefaultText = fromFieldObject.DefaultText;
                }
            }
        }

        /// <summary>
        /// Copies every instance of form oldForm onto form newForm. For each mult number of the
        /// source, it creates the matching target instance if it is missing, then walks each page
        /// field by field, copying field state and moving any Berakningshjalp entry to the new form
        /// and page. With model null, the target is created in the live model with a GUI tab;
        /// otherwise it exists only in that model, and tables selects the Berakningshjalp table.
        /// The source form is left in place for the caller to delete.
        /// </summary>
        private void Copyform(long oldForm, long newForm, CoreFormModel.FormModel model = null, CoreTableModel.TableModel tables = null)
        {
            bool hybrid = false;

            //Copy
            CoreFormModel.FormModel formModel = Instance.FormModel;
            if (model != null)
                formModel = model;

            // The source page count comes from the live Instance in both modes.
            long formPages = Instance.GetFormNoOfPages(oldForm);
            // Mult numbers are walked with GetFirstMultNo and GetNextMultNo until 0, which the
            // loop treats as the end of the instance list.
            long multNo = formModel.GetFirstMultNo(oldForm);

            while (multNo != 0)
            {
                // An existing target instance is reused, so a second call only recopies field
                // values onto it.
                if (formModel.GetForm(newForm, multNo) == null)
                {
                    if (model == null)
                    {
                        // The tab insert position is computed from the source form number, mult
                        // number and visual worksheet name within the form_tab control, before the
                        // new form exists.
                        int insertTabPos = GetTabItemIndexPos(oldForm, multNo, CoreInfo.ApplicationInfo.FormInfo.GetVisualFormName(CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(oldForm)),
                                                            this.MainWindow.FindName("form_tab") as TabControl);
                        // The order is model form, then GUI form, then the father link;
                        // ConnectForm needs the model form to exist.
                        this.CreateForm(newForm, multNo, false);
                        Instance.CreateGUIForm(newForm, 0, 0, multNo, insertTabPos);
                        ConnectForm(newForm, multNo);
                    }
                    else
                    {
                        // The new instance gets the last internal and external enclosure numbers
                        // the model reports for newForm's series, and the model's own Type.
                        formModel.CreateForm(newForm, multNo, model.GetLastEnclNoInternal(ApplicationInfo.FormInfo.GetSerie(newForm)), model.GetLastEnclNoExternal(ApplicationInfo.FormInfo.GetSerie(newForm)), "", ApplicationInfo.FormInfo.GetSerie(newForm), model.Type);
                        ConnectForm(newForm, multNo, model);
                    }
                }

                for (int j = 1; j <= formPages; j++)
                {
                    // Page numbers are form*1000 plus 5 per page, and field numbers are page*1000
                    // plus a local index from 1 to 999. Example: oldForm 135, newForm 182 and page
                    // j = 2 give pageNoFrom 135005, source fields 135005001 to 135005999, and
                    // target fields starting at 182005001.
                    long pageNoFrom = oldForm * 1000 + (j - 1) * 5;
                    long pageNoTo = newForm * 1000 + (j - 1) * 5;

                    if (hybrid)
                        pageNoTo = newForm * 1000 + (formPages - j) * 5;

                    long lastFieldNo = pageNoFrom * 1000 + 999;
                    long fromLocalField = pageNoFrom * 1000 + 1;
                    long toLocalField = pageNoTo * 1000 + 1;
                    CoreFormModel.Form formFrom = formModel.GetForm(oldForm, multNo);
                    // pageFrom and pageTo stay null when the source or target instance is missing.
                    // They are used only after both field numbers pass GetIsFieldValid.
                    CoreFormModel.Page pageFrom = null;
                    if (formFrom != null)
                        pageFrom = formFrom.GetPage(pageNoFrom);
                    CoreFormModel.Form formTo = formModel.GetForm(newForm, multNo);
                    CoreFormModel.Page pageTo = null;
                    if (formTo != null)
                        pageTo = formTo.GetPage(pageNoTo);
                    var StartOfBockNo = 0;

                    // The live Berakningshjalp table is the default, and a passed TableModel
                    // replaces it.
                    DataTable berTable = Instance.TableModel.GetTable("Berakningshjalp");

                    if (tables != null)
                        berTable = tables.GetTable("Berakningshjalp");
                    // StartOfBockNo counts source positions from 1, so it matches the local part
                    // of fromLocalField.
                    while (fromLocalField <= lastFieldNo)
                    {
                        StartOfBockNo++;
                        // At position 799 the source field is skipped and toLocalField is not
                        // advanced, so from there on target fields sit one lower: source local 800
                        // goes to target local 799, and source 999 goes to target 998.
                        if (StartOfBockNo != 799)
                        {
                            // A pair is copied only when both numbers are valid for this mult
                            // number in the chosen model. Otherwise nothing is copied, but both
                            // counters still advance.
                            if (Instance.AnyForm.GetIsFieldValid(toLocalField, multNo, formModel) &&
                                Instance.AnyForm.GetIsFieldValid(fromLocalField, multNo, formModel))
                            {
                                /*Copy fields attributes with a new fieldNo and FormNo and MultNo*/
                                CoreFormModel.Field oldField = pageFrom.GetField(fromLocalField);
                                // Source and target use the same mult number, because each target
                                // instance was created with its source's mult number.
                                CoreFormModel.Field newField = pageTo.GetField(toLocalField);
                                CopyFieldProperties(oldField, newField);

                                // A Berakningshjalp entry is keyed by form, mult number, page and
                                // block position. An entry found for the source position is
                                // loaded, given the new form and page numbers, and saved, so its
                                // mult number and block position carry over unchanged.
                                if (MainCore.BerakningshjalpObject.BerakningshjalpExist(oldForm, multNo, pageNoFrom, StartOfBockNo))
                                {
                                    MainCore.BerakningshjalpObject data = null;
                                    // A null table is passed when no TableModel was given, which
                                    // leaves the choice of table to BerakningshjalpObject.
                                    if (tables == null)
                                        data = MainCore.BerakningshjalpObject.GetBerakningshjalp(oldForm, multNo, pageNoFrom, StartOfBockNo, null);
                                    else
                                        data = MainCore.BerakningshjalpObject.GetBerakningshjalp(oldForm, multNo, pageNoFrom, StartOfBockNo, berTable);

                                    data.FormNo = newForm;
                                    data.PageNo = pageNoTo;

                                    if (tables == null)
                                        MainCore.BerakningshjalpObject.SaveBerakningshjalp(data, null);
                                    else
                                        MainCore.BerakningshjalpObject.SaveBerakningshjalp(data, berTable);
                                }
                            }
                            toLocalField++;
                        }

                        fromLocalField++;
                    }
                }
                // Advancing here means every instance of oldForm is copied, each onto the same
                // mult number of newForm.
                multNo = formModel.GetNextMultNo(oldForm, multNo);
            }
        }

        /// <summary>
        /// Repoints every series-1 form that links to oldForm so that it links to newForm instead.
        /// Forms of other series, and series-1 forms not linked to oldForm, are untouched. Callers
        /// run it after the new form exists and before the old one is deleted, because both Form
        /// objects are fetched just before the delete.
        /// </summary>
        private void ReplaceLinkBetweenPeriods(CoreFormModel.Form oldForm, CoreFormModel.Form newForm, CoreFormModel.FormModel model = null)
        {
            CoreFormModel.FormModel formModel = Instance.FormModel;
            if (model != null)
                formModel = model;

            for (int i = 0; i < formModel.Formlist.Count; i++)
            {
                CoreFormModel.Form form = formModel.Formlist[i] as CoreFormModel.Form;
                // On a match the old link is removed before the new one is added, so the link is
                // replaced rather than kept alongside the new one.
                if (form.SerieNo == 1 && form.IsLinkedTo(oldForm))
                {
                    form.RemoveLink(oldForm);
                    form.AddLink(newForm);
                }
            }
        }

        /// <summary>
        /// Converts the open declaration between period codes. Forms move only on a change into
        /// "P4" from another code, or out of "P4" into another code. A change between two other
        /// codes, or from P4 to P4, moves nothing but still sets the period and runs the
        /// recalculation at the end. The pairs in the second branch are the exact reverse of those
        /// in the first, so converting out and back restores the original form numbers.
        /// </summary>
        public static void HandleConversionBetweenPeriods(string oldPeriod, string newPeriod, CoreFormModel.FormModel model = null, CoreTableModel.TableModel tables = null)
        {
            //Copy
            CoreFormModel.FormModel formModel = Instance.FormModel;
            if (model != null)
                formModel = model;

            // Only the live application's period is set, and it is set before any copying starts.
            // A passed model is converted without touching Instance.Period.
            if (model == null)
                Instance.Period = newPeriod;

            //From prel till kupongbesked
            if (oldPeriod != "P4" && newPeriod == "P4")
            {
                //K10   
                if (formModel.GetForm(135, 1) != null)
                {
                    // In live mode, TypeOfDeclaration is 0 while the copy runs and 2 afterwards.
                    // This block, K30 and K40 are the only ones that change it, each ending on its
                    // own value (2, 3, 4). A passed model never changes AppData.
                    if (model == null)
                        ((WinSkattAppData)(Instance.AppData)).TypeOfDeclaration = 0;

                    // The model is forwarded only when given, so with model null Copyform takes
                    // its live path, which creates GUI tabs.
                    if (model != null)
                        Instance.Copyform(135, 182, formModel, tables);
                    else
                        Instance.Copyform(135, 182);

                    if (model == null)
                        ((WinSkattAppData)(Instance.AppData)).TypeOfDeclaration = 2;

                    // The old form is fetched here while it still exists, which is why the delete
                    // comes after this call.
                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(135, 1), formModel.GetForm(182, 1), formModel);


                    // Single-instance blocks remove only instance 1 of the source; the GUI tab is
                    // removed only in live mode.
                    formModel.DeleteForm(135, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(135, 1, false);
                }
                //K14
                if (formModel.GetForm(137, 1) != null)
                {
                    // Same copy, relink and delete sequence for the pair 137 to 216, without any
                    // TypeOfDeclaration change.
                    if (model != null)
                        Instance.Copyform(137, 216, formModel, tables);
                    else
                        Instance.Copyform(137, 216);

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(137, 1), formModel.GetForm(216, 1), formModel);

                    formModel.DeleteForm(137, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(137, 1, false);
                }
                //K15
                if (formModel.GetForm(136, 1) != null)
                {
                    if (model != null)
                        Instance.Copyform(136, 183, formModel, tables);
                    else
                        Instance.Copyform(136, 183);


                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(136, 1), formModel.GetForm(183, 1), formModel);

                    formModel.DeleteForm(136, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(136, 1, false);
                }
                //K30
                if (formModel.GetForm(190, 1) != null)
                {
                    // As with K10, the declaration type is 0 during the copy, and here it ends as
                    // 3.
                    if (model == null)
                        ((WinSkattAppData)(Instance.AppData)).TypeOfDeclaration = 0;

                    if (model != null)
                        Instance.Copyform(190, 214, formModel, tables);
                    else
                        Instance.Copyform(190, 214);

                    if (model == null)
                        ((WinSkattAppData)(Instance.AppData)).TypeOfDeclaration = 3;


                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(190, 1), formModel.GetForm(214, 1), formModel);

                    formModel.DeleteForm(190, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(190, 1, false);
                }
                //K30b
                if (formModel.GetForm(202, 1) != null)
                {
                    // Each block tests only whether instance 1 of its source exists, so a missing
                    // form simply skips its block and the next pair is still handled.
                    if (model != null)
                        Instance.Copyform(202, 212, formModel, tables);
                    else
                        Instance.Copyform(202, 212);
                    
                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(202, 1), formModel.GetForm(212, 1), formModel);
                    
                    formModel.DeleteForm(202, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(202, 1, false);
                }
                //K31
                if (formModel.GetForm(191, 1) != null)
                {
                    if (model != null)
                        Instance.Copyform(191, 194, formModel, tables);
                    else
                        Instance.Copyform(191, 194);
                    
                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(191, 1), formModel.GetForm(194, 1), formModel);
                    
                    formModel.DeleteForm(191, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(191, 1, false);
                }

                //K31b
                if (formModel.GetForm(203, 1) != null)
                {
                    if (model != null)
                        Instance.Copyform(203, 213, formModel, tables);
                    else
                        Instance.Copyform(203, 213);

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(203, 1), formModel.GetForm(213, 1), formModel);

                    formModel.DeleteForm(203, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(203, 1, false);
                }

                //K31c
                if (formModel.GetForm(204, 1) != null)
                {
                    if (model != null)
                        Instance.Copyform(204, 215, formModel, tables);
                    else
                        Instance.Copyform(204, 215);

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(204, 1), formModel.GetForm(215, 1), formModel);

                    formModel.DeleteForm(204, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(204, 1, false);
                }
                //K40
                if (formModel.GetForm(140, 1) != null)
                {
                    // The last of the three blocks that set the declaration type; it ends as 4.
                    if (model == null)
                        ((WinSkattAppData)(Instance.AppData)).TypeOfDeclaration = 0;

                    if (model != null)
                        Instance.Copyform(140, 217, formModel, tables);
                    else
                        Instance.Copyform(140, 217);

                    if (model == null)
                        ((WinSkattAppData)(Instance.AppData)).TypeOfDeclaration = 4;

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(140, 1), formModel.GetForm(217, 1), formModel);

                    formModel.DeleteForm(140, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(140, 1, false);
                }
                //K40b
                if (formModel.GetForm(209, 1) != null)
                {
                    if (model != null)
                        Instance.Copyform(209, 218, formModel, tables);
                    else
                        Instance.Copyform(209, 218);

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(209, 1), formModel.GetForm(218, 1), formModel);

                    formModel.DeleteForm(209, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(209, 1, false);
                }
                //K41
                if (formModel.GetForm(141, 1) != null)
                {
                    if (model != null)
                        Instance.Copyform(141, 219, formModel, tables);
                    else
                        Instance.Copyform(141, 219);

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(141, 1), formModel.GetForm(219, 1), formModel);

                    formModel.DeleteForm(141, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(141, 1, false);
                }
                //K50
                {
                    // Multi-instance pattern: the first mult number is looked up instead of
                    // assuming 1, and a missing first instance skips the block. Copyform copies
                    // all instances in one call, and the loop then relinks, deletes and untabs
                    // each source instance.
                    long multNo = formModel.GetFirstMultNo(145);
                    if (formModel.GetForm(145, multNo) != null)
                    {
                        if (model != null)
                            Instance.Copyform(145, 221, formModel, tables);
                        else
                            Instance.Copyform(145, 221);

                        while (multNo != 0)
                        {
                            // Links are replaced per instance, so a series-1 form linked to
                            // instance n of 145 moves to instance n of 221.
                            Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(145, multNo), formModel.GetForm(221, multNo), formModel);


                            formModel.DeleteForm(145, multNo);
                            if (model == null)
                                Instance.DeleteTabItemToWorksheet(145, multNo, false);
                            multNo = formModel.GetNextMultNo(145, multNo);
                        }
                    }
                }
                //K4
                {
                    // Same multi-instance pattern for the pair 197 to 241.
                    long multNo = formModel.GetFirstMultNo(197);
                    if (formModel.GetForm(197, multNo) != null)
                    {
                        if (model != null)
                            Instance.Copyform(197, 241, formModel, tables);
                        else
                            Instance.Copyform(197, 241);

                        while (multNo != 0)
                        {
                            /*Connect blankets*/
                            Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(197, multNo), formModel.GetForm(241, multNo), formModel);


                            formModel.DeleteForm(197, multNo);
                            if (model == null)
                                Instance.DeleteTabItemToWorksheet(197, multNo, false);
                            multNo = formModel.GetNextMultNo(197, multNo);
                        }
                    }
                }
                //K10d
                {
                    // Same multi-instance pattern; here the source number 250 is above the target
                    // 242, so the pairs follow no single numeric direction.
                    long multNo = formModel.GetFirstMultNo(250);
                    if (formModel.GetForm(250, multNo) != null)
                    {
                        if (model != null)
                            Instance.Copyform(250, 242, formModel, tables);
                        else
                            Instance.Copyform(250, 242);

                        while (multNo != 0)
                        {
                            Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(250, multNo), formModel.GetForm(242, multNo), formModel);


                            formModel.DeleteForm(250, multNo);
                            if (model == null)
                                Instance.DeleteTabItemToWorksheet(250, multNo, false);
                            multNo = formModel.GetNextMultNo(250, multNo);
                        }
                    }
                }

                //K8
                {
                    // Same multi-instance pattern for the pair 186 to 222.
                    long multNo = formModel.GetFirstMultNo(186);
                    if (formModel.GetForm(186, multNo) != null)
                    {
                        if (model != null)
                            Instance.Copyform(186, 222, formModel, tables);
                        else
                            Instance.Copyform(186, 222);

                        while (multNo != 0)
                        {
                            Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(186, multNo), formModel.GetForm(222, multNo), formModel);


                            formModel.DeleteForm(186, multNo);
                            if (model == null)
                                Instance.DeleteTabItemToWorksheet(186, multNo, false);
                            multNo = formModel.GetNextMultNo(186, multNo);
                        }
                    }
                }
                //K9.1
                {
                    // The last pair moved into P4, 189 to 223, also multi-instance.
                    long multNo = formModel.GetFirstMultNo(189);
                    if (formModel.GetForm(189, multNo) != null)
                    {
                        if (model != null)
                            Instance.Copyform(189, 223, formModel, tables);
                        else
                            Instance.Copyform(189, 223);

                        while (multNo != 0)
                        {
                            Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(189, multNo), formModel.GetForm(223, multNo), formModel);


                            formModel.DeleteForm(189, multNo);
                            if (model == null)
                                Instance.DeleteTabItemToWorksheet(189, multNo, false);
                            multNo = formModel.GetNextMultNo(189, multNo);
                        }
                    }
                }
            }
            else if (oldPeriod == "P4" && newPeriod != "P4") //From kupongbesked till prel
            {
                //K10
                if (formModel.GetForm(182, 1) != null)
                {
                    // Reverse direction: each pair here mirrors one from the branch above.
                    // TypeOfDeclaration is handled as on the way in, ending as 2 for this block.
                    if (model == null)
                        ((WinSkattAppData)(Instance.AppData)).TypeOfDeclaration = 0;

                    if (model != null)
                        Instance.Copyform(182, 135, formModel, tables);
                    else
                        Instance.Copyform(182, 135);

                    if (model == null)
                        ((WinSkattAppData)(Instance.AppData)).TypeOfDeclaration = 2;

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(182, 1), formModel.GetForm(135, 1), formModel);


                    formModel.DeleteForm(182, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(182, 1, false);
                }
                //K14
                if (formModel.GetForm(216, 1) != null)
                {
                    // Mirror of the 137 to 216 block.
                    if (model != null)
                        Instance.Copyform(216, 137, formModel, tables);
                    else
                        Instance.Copyform(216, 137);

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(216, 1), formModel.GetForm(137, 1), formModel);


                    formModel.DeleteForm(216, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(216, 1, false);
                }
                //K15
                if (formModel.GetForm(183, 1) != null)
                {
                    if (model != null)
                        Instance.Copyform(183, 136, formModel, tables);
                    else
                        Instance.Copyform(183, 136);

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(183, 1), formModel.GetForm(136, 1), formModel);


                    formModel.DeleteForm(183, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(183, 1, false);
                }
                //K30
                if (formModel.GetForm(214, 1) != null)
                {
                    // Declaration type is 0 during the copy and 3 afterwards, as in the forward
                    // direction.
                    if (model == null)
                        ((WinSkattAppData)(Instance.AppData)).TypeOfDeclaration = 0;

                    if (model != null)
                        Instance.Copyform(214, 190, formModel, tables);
                    else
                        Instance.Copyform(214, 190);

                    if (model == null)
                        ((WinSkattAppData)(Instance.AppData)).TypeOfDeclaration = 3;

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(214, 1), formModel.GetForm(190, 1), formModel);

                    formModel.DeleteForm(214, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(214, 1, false);
                }
                //K30b
                if (formModel.GetForm(212, 1) != null)
                {
                    if (model != null)
                        Instance.Copyform(212, 202, formModel, tables);
                    else
                        Instance.Copyform(212, 202);

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(212, 1), formModel.GetForm(202, 1), formModel);


                    formModel.DeleteForm(212, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(212, 1, false);
                }
                //K31
                if (formModel.GetForm(194, 1) != null)
                {
                    if (model != null)
                        Instance.Copyform(194, 191, formModel, tables);
                    else
                        Instance.Copyform(194, 191);

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(194, 1), formModel.GetForm(191, 1), formModel);

                    formModel.DeleteForm(194, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(194, 1, false);
                }
                //K31b
                if (formModel.GetForm(213, 1) != null)
                {
                    if (model != null)
                        Instance.Copyform(213, 203, formModel, tables);
                    else
                        Instance.Copyform(213, 203);

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(213, 1), formModel.GetForm(203, 1), formModel);

                    formModel.DeleteForm(213, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(213, 1, false);
                }
                //K31c
                if (formModel.GetForm(215, 1) != null)
                {
                    if (model != null)
                        Instance.Copyform(215, 204, formModel, tables);
                    else
                        Instance.Copyform(215, 204);

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(215, 1), formModel.GetForm(204, 1), formModel);

                    
                    formModel.DeleteForm(215, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(215, 1, false);
                }
                //K40
                if (formModel.GetForm(217, 1) != null)
                {
                    // Declaration type is 0 during the copy and 4 afterwards.
                    if (model == null)
                        ((WinSkattAppData)(Instance.AppData)).TypeOfDeclaration = 0;

                    if (model != null)
                        Instance.Copyform(217, 140, formModel, tables);
                    else
                        Instance.Copyform(217, 140);

                    if (model == null)
                        ((WinSkattAppData)(Instance.AppData)).TypeOfDeclaration = 4;
                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(217, 1), formModel.GetForm(140, 1), formModel);


                    formModel.DeleteForm(217, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(217, 1, false);
                }
                //K40b
                if (formModel.GetForm(218, 1) != null)
                {
                    if (model != null)
                        Instance.Copyform(218, 209, formModel, tables);
                    else
                        Instance.Copyform(218, 209);

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(218, 1), formModel.GetForm(209, 1), formModel);


                    formModel.DeleteForm(218, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(218, 1, false);
                }
                //K41
                if (formModel.GetForm(219, 1) != null)
                {
                    if (model != null)
                        Instance.Copyform(219, 141, formModel, tables);
                    else
                        Instance.Copyform(219, 141);

                    Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(219, 1), formModel.GetForm(141, 1), formModel);

                    formModel.DeleteForm(219, 1);
                    if (model == null)
                        Instance.DeleteTabItemToWorksheet(219, 1, false);
                }
                //K50
                {
                    // Multi-instance reverse blocks look up the first mult number of the P4 form,
                    // copy all instances at once, then relink and delete each one.
                    long multNo = formModel.GetFirstMultNo(221);
                    if (formModel.GetForm(221, multNo) != null)
                    {
                        if (model != null)
                            Instance.Copyform(221, 145, formModel, tables);
                        else
                            Instance.Copyform(221, 145);

                        while (multNo != 0)
                        {
                            Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(221, multNo), formModel.GetForm(145, multNo), formModel);

                            formModel.DeleteForm(221, multNo);
                            if (model == null)
                                Instance.DeleteTabItemToWorksheet(221, multNo, false);
                            multNo = formModel.GetNextMultNo(221, multNo);
                        }
                    }
                }

                //K4
                {
                    // Mirror of the 197 to 241 block.
                    long multNo = formModel.GetFirstMultNo(241);
                    if (formModel.GetForm(241, multNo) != null)
                    {
                        if (model != null)
                            Instance.Copyform(241, 197, formModel, tables);
                        else
                            Instance.Copyform(241, 197);

                        while (multNo != 0)
                        {
                            Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(241, multNo), formModel.GetForm(197, multNo), formModel);

                            formModel.DeleteForm(241, multNo);
                            if (model == null)
                                Instance.DeleteTabItemToWorksheet(241, multNo, false);
                            multNo = formModel.GetNextMultNo(241, multNo);
                        }
                    }
                }
                //K10d
                {
                    // Mirror of the 250 to 242 block, so this copy goes from the lower number to
                    // the higher.
                    long multNo = formModel.GetFirstMultNo(242);
                    if (formModel.GetForm(242, multNo) != null)
                    {
                        if (model != null)
                            Instance.Copyform(242, 250, formModel, tables);
                        else
                            Instance.Copyform(242, 250);

                        while (multNo != 0)
                        {
                            Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(242, multNo), formModel.GetForm(250, multNo), formModel);

                            
                            formModel.DeleteForm(242, multNo);
                            if (model == null)
                                Instance.DeleteTabItemToWorksheet(242, multNo, false);
                            multNo = formModel.GetNextMultNo(242, multNo);
                        }
                    }
                }
                //K8
                {
                    long multNo = formModel.GetFirstMultNo(222);
                    if (formModel.GetForm(222, multNo) != null)
                    {
                        if (model != null)
                            Instance.Copyform(222, 186, formModel, tables);
                        else
                            Instance.Copyform(222, 186);

                        while (multNo != 0)
                        {
                            Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(222, multNo), formModel.GetForm(186, multNo), formModel);

                            
                            formModel.DeleteForm(222, multNo);
                            if (model == null)
                                Instance.DeleteTabItemToWorksheet(222, multNo, false);
                            multNo = formModel.GetNextMultNo(222, multNo);
                        }
                    }
                }
                //K9.1
                {
                    // Last reverse pair, 223 back to 189.
                    long multNo = formModel.GetFirstMultNo(223);
                    if (formModel.GetForm(223, multNo) != null)
                    {
                        if (model != null)
                            Instance.Copyform(223, 189, formModel, tables);
                        else
                            Instance.Copyform(223, 189);

                        while (multNo != 0)
                        {
                            Instance.ReplaceLinkBetweenPeriods(formModel.GetForm(223, multNo), formModel.GetForm(189, multNo), formModel);


                            formModel.DeleteForm(223, multNo);
                            if (model == null)
                                Instance.DeleteTabItemToWorksheet(223, multNo, false);
                            multNo = formModel.GetNextMultNo(223, multNo);
                        }
                    }
                }

            }

            // In live mode only, each series-1 form gets a template worksheet built for its first
            // page and mult number, which is then preprocessed and summed. This pass runs on every
            // period change, including changes that moved no forms.
            if (model == null)
            {
                for (int i = 0; i < formModel.Formlist.Count; i++)
                {
                    CoreFormModel.Form form = formModel.Formlist[i] as CoreFormModel.Form;
                    if (form.SerieNo == 1)
                    {
                        // The cast requires CreateTemplateForm to return a WinSkattFormWorksheet
                        // here; any other type throws InvalidCastException.
                        WinSkattFormWorksheet K1Form = (WinSkattFormWorksheet)Instance.CreateTemplateForm(form.GetFirstPageNo(), form.MultNo);
                        K1Form.FarPreProcessForm();
                        K1Form.FarSumAll();
                    }
                }
            }

            // The tax calculation is refreshed only in live mode and only when the main form is
            // not 102. If the calculation dialog is open, it is flagged through UpdateBerakning
            // instead of being summed directly; otherwise SumAll(false) runs now.
            if (model == null && anyForm.GetMainForm(null) != 102)
            {
                if (Instance.SkatteberakningDialogOpen)
                {
                    SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
                }
                else
                    SkatteberakningMain.Skatteberakning.SumAll(false);
            }


        }
        #endregion

        /// <summary>
        /// Returns a period code from P1 to P4. It returns "P4" immediately when GetIsFysiker is
        /// true for the person number, or when useParams is false and the live main form is 102.
        /// Otherwise it compares the end date of RakenAr, read as a yyyyMMdd number, with fixed
        /// 2017 ranges.
        /// </summary>
        public static string GetPeriod(string rakenAr = "", string personNo = "", bool useParams = false)
        {
            int year = 0;
            string rakenAr1 = Instance.AppData.RakenAr;
            string personNr = Instance.BasInfo.PersonNo;
            // With useParams true, both arguments replace the live values even when they are
            // empty; with false, the arguments are ignored.
            if (useParams == true)
            {
                rakenAr1 = rakenAr;
                personNr = personNo;
            }
            if ((useParams == false && anyForm.GetMainForm(null) == 102) || Instance.GetIsFysiker(personNr))
                return "P4";
            // Only the part after the hyphen is read, so "20170101-20170630" yields 20170630 and
            // period P2. An empty or unparsable end date leaves year at 0. A non-empty value
            // without a hyphen throws on the index.
            if (rakenAr1 != "")
                int.TryParse(rakenAr1.Split('-')[1], out year);

            // The ranges are inclusive and checked in order: up to 20170430 is P1, up to 20170630
            // is P2, up to 20170831 is P3, and 20170901 or later is P4. A value below 20170101,
            // including 0, matches none of them and falls through to the final P4.
            if (year >= int.Parse("20170101") && year <= int.Parse("20170430"))
                return "P1";
            else if (year >= int.Parse("20170501") && year <= int.Parse("20170630"))
                return "P2";
            else if (year >= int.Parse("20170701") && year <= int.Parse("20170831"))
                return "P3";
            else if (year >= int.Parse("20170901"))
                return "P4";

            return "P4";
        }
    }
}
