/*
 * Declares the abstract contract a concrete form-information class must fill: mapping between form
 * names and long form numbers, page, tab, period and series queries, worksheet list handling, and
 * macro text. The class holds no state or logic of its own. ApplicationInfo.FormInfo is typed as
 * this class, so the shared instance stored there is always some subclass.
 */
using System.Collections.Generic;
using static CoreFileSerializer.FileSerializer;

namespace CoreInfo
{
    public abstract class CoreInfo
    {
        public abstract string GetVisualFormName(string name);

        public abstract long GetWorksheetNo(string name);

        public abstract string GetWorksheetName(long formNo);

        public abstract string GetWorkSheetBarCode(long formNo, string page);

        public abstract long GetPeriodFormNo(long formNo, string period);

        public abstract bool LandscapeOrientation(long formNo);

        /// <summary>
        /// The ref parameter lets an implementation read the form number passed in and overwrite it
        /// in place, while the bool reports an outcome separately; mainForm defaults to 0 when a
        /// caller omits it.
        /// </summary>
        public abstract bool GetFatherFormNo(ref long refFormNo, long mainForm = 0);

        public abstract string GetGeneralFormContextPanelName(long formNo);

        public abstract bool MultOK(long formNo);

        public abstract bool IsMultiple(long formNo);

        public abstract bool IsShortcutValid(long formNo);

        public abstract bool IsXBRL(long formNo);

        public abstract long GetSerie(long formNo);

        public abstract string GetPageName(long formNo, int page);

        public abstract bool IsMainForm(long formNo);

        public abstract List<string> GetWorksheetNameList();

        public abstract void InitializeWorksheetList();

        public abstract int GetWorksheetIndex(long formNo);

        public abstract bool IsTabHidden(long formNo);

        public abstract bool IsRootTabHidden(string tabName);

        public abstract string GetTabCtrl_ID(long formNo);

        public abstract string GetMainTabCtrl_ID(long formNo);

        public abstract bool IsFormValid(long formNo);

        public abstract void CreateCalculatedMacros(string text);

        public abstract void UpdateSpecificCalculatedMacros(string macro);

        public abstract List<string> GetMacroList();

        public abstract string GetMacroText(string macro);

    }
}
