/*
 * Keeps one model's forms in an untyped ArrayList and answers lookups over them by form and mult
 * number, by series and enclosure numbers, and by link. The list is never sorted. Each First/Last
 * method scans for a minimum or maximum, and each Prev/Next method scans for the nearest value
 * below or above a given one, returning 0 for "none". A group is walked by starting at First and
 * calling Next until it returns 0, as GetNoOfFormMults and GetFirstFormLinkedToForm do. Link tests
 * go to Form.IsLinkedTo, and saving nests each Form's own save list.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

namespace CoreFormModel
{
    /// <summary>
    /// XmlInclude registers Form with XmlSerializer so the Form objects held in the untyped
    /// ArrayList can be serialized.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Form))]
    public class FormModel
    {
        #region Members
        private long modelNo;           // Unique number for this model (problem the same number for all versions of a model)
        private long type;              // 0:Normal, 1:Version, 2:Complete, 3:Reversal, 10:Emp
        /// <summary>
        /// Holds Form objects only. Every reader casts each element to Form, and most methods skip
        /// work when this is null.
        /// </summary>
        private ArrayList formList;
        #endregion

        /// <summary>
        /// Starts with an empty list, so the Create and Add methods work at once.
        /// </summary>
        public FormModel()
        {
            modelNo = 0;
            type = 0;
            formList = new ArrayList();
        }

        /// <summary>
        /// Shares the other model's ArrayList rather than copying it, so forms added or removed
        /// through either model show in both. Copy() builds a separate list instead.
        /// </summary>
        public FormModel(FormModel aModel)
        {
            modelNo = aModel.ModelNo;
            type = aModel.Type;
            formList = aModel.Formlist;
        }

        #region Properties
        public long ModelNo
        {
            get { return modelNo; }
            set { modelNo = value; }
        }

        public long Type
        {
            get { return type; }
            set { type = value; }
        }

        public ArrayList Formlist
        {
            get { return formList; }
            set { formList = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fills a new list with each form's Copy(), in the same order. ModelNo and Type are not
        /// carried over and stay 0 from the parameterless constructor.
        /// </summary>
        public FormModel Copy()
        {
            FormModel ret = new FormModel();
            for (int i = 0; i < Formlist.Count; i++)
            {
                Form c = (Formlist[i] as Form).Copy();
                ret.Formlist.Add(c);
            }
            return ret;
        }
        // Reset
        public void ResetModel()
        {
            modelNo = 0;
            type = 0;
            // Assigns a new list rather than clearing the old one, so a model that shares the old
            // list through the copy constructor keeps its forms.
            formList = new ArrayList();
        }

        // Create a static form, i.e. the cover, end or one of the two spine forms
        public void CreateStaticForm(
              long aFormNo
            , long aMultNo
            , long aEnclNoI
            , long aEnclNoE
            , long aSerieNo
        )
        {
            // Sets only the five numbers; Link and Type stay as Form's parameterless constructor
            // leaves them. Unlike CreateForm, the new form is not returned.
            Form f = new Form();
            if (f != null && formList != null)
            {
                f.FormNo = aFormNo;
                f.MultNo = aMultNo;
                f.EnclNoInternal = aEnclNoI;
                f.EnclNoExternal = aEnclNoE;
                f.SerieNo = aSerieNo;
                formList.Add(f);
            }
        }

        // Create and Add a new form
        public Form CreateForm(
              long aFormNo
            , long aMultNo
            , long aEnclNoI
            , long aEnclNoE
            , string aLink
            , long aSerieNo
            , long aType
        )
        {
            // If formList is null the form is not stored, but it is still returned to the caller.
            Form f = new Form(aFormNo, aMultNo, aEnclNoI, aEnclNoE, aLink, aSerieNo, aType);
            if (f != null && formList != null)
            {
                formList.Add(f);
            }
            return f;
        }

        // Delete Form
        public void DeleteForm(long formNo, long multNo)
        {
            // Removes only the first form matching the pair; the break also stops the loop before
            // RemoveAt shifts the later indexes.
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)formList[i];
                if (f.FormNo == formNo && f.MultNo == multNo)
                {
                    formList.RemoveAt(i);
                    break;
                }
            }
        }

        // Delete all Forms
        public void DeleteForms()
        {
            // Clears in place, so a model sharing this list through the copy constructor loses its
            // forms too.
            if (formList != null)
            {
                formList.Clear();
            }
        }

        // Get Form - If found then return the first, else return null
        public Form GetForm(long formNo, long multNo)
        {
            // Nothing keeps FormNo/MultNo pairs unique, so if two forms share a pair, only the one
            // earlier in the list is ever returned.
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (f.FormNo == formNo && f.MultNo == multNo)
                {
                    return f;
                }
            }
            return null;
        }

        // Get the first instance of a form that is linked to
        // (back to) the given form 
        public Form GetFirstFormLinkedToForm(long formNo, Form linkedToForm)
        {
            // Visits mult numbers in ascending order, not list order, so the lowest linked MultNo
            // wins. Each form is fetched by GetForm, which returns the first list entry for that
            // pair.
            for (long multNo = this.GetFirstMultNo(formNo); multNo != 0; multNo = this.GetNextMultNo(formNo, multNo))
            {
                Form f = this.GetForm(formNo, multNo);
                if (f.IsLinkedTo(linkedToForm))
                {
                    return f;
                }
            }
            return null;
        }

        // Return true if
        // the given childForm (childFormNo-childMultNo) is linked to
        // the given parent form
        public bool IsLinkedTo(long childFormNo, long childMultNo, long fatherFormNo, long fatherMultNo)
        {
            // Returns false when either form is missing before asking the child whether it links
            // to the parent.
            Form childForm = this.GetForm(childFormNo, childMultNo);
            if(childForm == null) {return false;}

            Form parent = this.GetForm(fatherFormNo, fatherMultNo);
            if(parent == null) {return false;}
            return childForm.IsLinkedTo(parent);
        }

        public List<Form> GetFormsLinkedToForm(Form linkedToForm)
        {
            // Passing -1 turns off the FormNo filter, so every form is tested.
            return this.GetFormsLinkedToForm(linkedToForm, -1);
        }

        // Get all forms linked to the given form
        // e.g. L1-12-1 is linked to L1-10-1
        //      even if form 21 7 1 is L21-0-1
        //      since the father link is L1-10-1 is linked to C93-0-1
        // If formNo is given then only forms belonging to this formNo is
        // checked for being linked
        public List<Form> GetFormsLinkedToForm(Form linkedToForm, long formNo)
        {
            List<Form> ret = new List<Form>();
            for (int i = 0; i < formList.Count; i++)
            {
                Form f = formList[i] as Form;
                // With a real formNo, forms of other numbers are skipped before the link test is
                // run.
                if (formNo != -1 && f.FormNo != formNo) { continue; }
                if(f.IsLinkedTo(linkedToForm))
                {
                    ret.Add(f);
                }
            }
            
            return ret;
        }

        // Get Form - If found then return the first, else return null
        public Form GetFormEnclNoInternal(long enclNoI, long serieNo)
        {
            // Matches series and internal enclosure number together; the first hit in list order
            // is returned.
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (f.SerieNo == serieNo && f.EnclNoInternal == enclNoI)
                {
                    return f;
                }
            }
            return null;
        }
        // Get Form - If found then return the first, else return null
        public Form GetFormEnclNoInternal(long enclNoI, long serieNo, long formNo)
        {
            // Same search as the two-argument overload, but also requires FormNo to match.
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (f.SerieNo == serieNo 
                    && f.EnclNoInternal == enclNoI
                    && formNo == f.FormNo
                    )
                {
                    return f;
                }
            }
            return null;
        }

        // Get Form - If found then return the first, else return null
        public Form GetFormEnclNoExternal(long enclNoE, long serieNo)
        {
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (f.SerieNo == serieNo && f.EnclNoExternal == enclNoE)
                {
                    return f;
                }
            }
            return null;
        }

        // Get Form - If found then return ExternalEnclNo, else return 0
        public long GetEnclNoExternal(Form form)
        {
            // Matches on FormNo only and ignores MultNo, so the first form of that number in the
            // list decides the result. 0 means no form of that number was found.
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if(f.FormNo == form.FormNo) 
                {
                    return f.EnclNoExternal;
                }
            }
            return 0;
        }

        // Get Form - If found then return the first, else return null
        public Form GetFormFromSerieNo(
            long enclNoI
            , long enclNoE
            , long serieNo
        )
        {
            // All three numbers must match. The first such form in list order is returned.
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (f.EnclNoInternal == enclNoI
                     && f.EnclNoExternal == enclNoE
                     && f.SerieNo == serieNo
                   )
                {
                    return f;
                }
            }
            return null;
        }
        // Update MultNo
        public void UpdateMultNo(long formNo)
        {
            Form f;
            int i = 0;
            // Renumbers the forms of formNo as 1, 2, 3 in list order. Example: forms of number 5
            // with MultNo 4, 9, 2 become 1, 2, 3.
            long multNo = 1;

            for (; formList != null && i < formList.Count; i++)
            {
                f = (Form)(formList[i]);
                if (f.FormNo == formNo)
                {
                    f.MultNo = multNo;
                    multNo++;
                }
            }
            return;
        }

        public long GetFirstMultNo(long formNo)
        {
            // Starts at Int32.MaxValue and keeps the smallest MultNo seen for formNo. Example:
            // MultNo 3, 1, 2 gives 1. If no form matches, the sentinel is left and 0 is returned.
            long multNo = Int32.MaxValue;
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (formNo == f.FormNo
                         && multNo >= f.MultNo
                       )
                {
                    multNo = f.MultNo;
                }
            }
            if (multNo >= Int32.MaxValue)
            {
                return 0;
            }
            return multNo;
        }

        public long GetLastMultNo(long formNo)
        {
            // Mirror of GetFirstMultNo: keeps the largest MultNo and returns 0 when formNo has no
            // forms.
            long multNo = Int32.MinValue;
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (formNo == f.FormNo
                         && multNo <= f.MultNo
                       )
                {
                    multNo = f.MultNo;
                }
            }
            if (multNo <= Int32.MinValue)
            {
                return 0;
            }
            return multNo;
        }

        public long GetPrevMultNo(long formNo, long multNo)
        {
            // At or below the first mult there is no predecessor, so 0 is returned. Otherwise this
            // finds the largest MultNo below multNo. Example: mults 1, 3, 7 with multNo 7 gives
            // first 1, then 3.
            long ret = GetFirstMultNo(formNo);
            if (multNo <= ret)
            {
                return 0;
            }
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (formNo == f.FormNo
                         && ret < f.MultNo
                         && f.MultNo < multNo
                       )
                {
                    ret = f.MultNo;
                }
            }
            return ret;
        }

        public long GetNextMultNo(long formNo, long multNo)
        {
            // At or beyond the last mult, 0 ends the walk. Otherwise this narrows ret down to the
            // smallest MultNo above multNo. Example: mults 1, 3, 7 with multNo 1 gives last 7,
            // then 3.
            long ret = GetLastMultNo(formNo);
            if (multNo >= ret)
            {
                return 0;
            }

            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (formNo == f.FormNo
                         && f.MultNo < ret
                         && multNo < f.MultNo
                       )
                {
                    ret = f.MultNo;
                }
            }
            return ret;
        }
        public long GetNoOfFormMults(long formNo)
        {
            long ret = 0;
            // Because GetNextMultNo needs a strictly greater value, forms that share a MultNo are
            // counted once. So this counts distinct mult numbers, not forms.
            for (long multNo = this.GetFirstMultNo(formNo); multNo != 0; multNo = this.GetNextMultNo(formNo, multNo))
            {
                ret++;
            }
            return ret;
        }

        // Get first enclosure no internal
        public long GetFirstEnclNoInternal(long serieNo)
        {
            // Smallest internal enclosure number in the series, or 0 if the series has no forms.
            long ret = Int32.MaxValue;
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (serieNo == f.SerieNo
                         && ret >= f.EnclNoInternal
                       )
                {
                    ret = f.EnclNoInternal;
                }
            }
            if (ret >= Int32.MaxValue) { ret = 0; }
            return ret;
        }
        // Get first enclosure no external
        public long GetFirstEnclNoExternal(long serieNo)
        {
            long ret = Int32.MaxValue;
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (serieNo == f.SerieNo
                         && ret >= f.EnclNoExternal
                       )
                {
                    ret = f.EnclNoExternal;
                }
            }
            if (ret >= Int32.MaxValue) { ret = 0; }
            return ret;
        }

        // Get last enclosure no internal
        public long GetLastEnclNoInternal(long serieNo)
        {
            // Largest internal enclosure number in the series, or 0 if the series has no forms.
            long last = Int32.MinValue;
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (serieNo == f.SerieNo
                         && last <= f.EnclNoInternal
                       )
                {
                    last = f.EnclNoInternal;
                }
            }
            if (last <= Int32.MinValue) { last = 0; }
            return last;
        }
        // Get last enclosure no external
        public long GetLastEnclNoExternal(long serieNo)
        {
            long last = Int32.MinValue;
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (serieNo == f.SerieNo
                         && last <= f.EnclNoExternal
                       )
                {
                    last = f.EnclNoExternal;
                }
            }
            if (last <= Int32.MinValue) { last = 0; }
            return last;
        }

        // Get previous enclosureno
        public long GetPrevEnclNoInternal(long enclNoI, long serieNo)
        {
            // Nearest lower internal enclosure number in the series. Example: 2, 5, 8 with enclNoI
            // 8 gives 5; with enclNoI 2, or below, it gives 0.
            long ret = GetFirstEnclNoInternal(serieNo);
            if (enclNoI <= ret)
            {
                return 0;
            }
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (serieNo == f.SerieNo
                         && ret < f.EnclNoInternal
                         && enclNoI > f.EnclNoInternal
                       )
                {
                    ret = f.EnclNoInternal;
                }
            }
            return ret;
        }
        // Get previous enclosureno
        public long GetPrevEnclNoExternal(long enclNoE, long serieNo)
        {
            // Same search as GetPrevEnclNoInternal, but over external enclosure numbers.
            long ret = GetFirstEnclNoExternal(serieNo);
            if (enclNoE <= ret)
            {
                return 0;
            }
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (serieNo == f.SerieNo
                         && ret < f.EnclNoExternal
                         && enclNoE > f.EnclNoExternal
                       )
                {
                    ret = f.EnclNoExternal;
                }
            }
            return ret;
        }

        // Get next enclosure no
        public long GetNextEnclNoInternal(long enclNoI, long serieNo)
        {
            // Nearest higher internal enclosure number. Example: 2, 5, 8 with enclNoI 2 gives 5;
            // with enclNoI 8 it gives 0.
            long last = GetLastEnclNoInternal(serieNo);
            if (enclNoI >= last)
            {
                return 0;
            }

            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (serieNo == f.SerieNo
                         && last > f.EnclNoInternal
                         && enclNoI < f.EnclNoInternal
                       )
                {
                    last = f.EnclNoInternal;
                }
            }
            return last;
        }
        // Get next enclosure no
        public long GetNextEnclNoExternal(long enclNoE, long serieNo)
        {
            // Same search as GetNextEnclNoInternal, but over external enclosure numbers.
            long last = GetLastEnclNoExternal(serieNo);
            if (enclNoE >= last)
            {
                return 0;
            }

            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (serieNo == f.SerieNo
                         && last > f.EnclNoExternal
                         && enclNoE < f.EnclNoExternal
                       )
                {
                    last = f.EnclNoExternal;
                }
            }
            return last;
        }

        // Get first serie no
        public long GetFirstSerieNo()
        {
            // Unlike the enclosure searches, series numbers are taken across all forms, with no
            // filter.
            long ret = Int32.MaxValue;
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (ret >= f.SerieNo)
                {
                    ret = f.SerieNo;
                }
            }
            if (ret >= Int32.MaxValue) { ret = 0; }
            return ret;
        }

        // Get last serie no
        public long GetLastSerieNo()
        {
            long last = Int32.MinValue;
            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (last <= f.SerieNo)
                {
                    last = f.SerieNo;
                }
            }
            if (last <= Int32.MinValue) { last = 0; }
            return last;
        }

        // Get previous serie no
        public long GetPrevSerieNo(long serieNo)
        {
            // Nearest series number below serieNo. Example: series 1, 4, 6 with serieNo 6 gives 4.
            long first = GetFirstSerieNo();
            if (serieNo <= first)
            {
                return 0;
            }

            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (serieNo > f.SerieNo
                         && first < f.SerieNo
                       )
                {
                    first = f.SerieNo;
                }
            }
            return first;
        }
        // Get next serie no
        public long GetNextSerieNo(long serieNo)
        {
            // Nearest series number above serieNo, or 0 when serieNo is the last or beyond it.
            long last = GetLastSerieNo();
            if (serieNo >= last)
            {
                return 0;
            }

            for (int i = 0; formList != null && i < formList.Count; i++)
            {
                Form f = (Form)(formList[i]);
                if (serieNo < f.SerieNo
                         && last > f.SerieNo
                       )
                {
                    last = f.SerieNo;
                }
            }
            return last;
        }

        // Get EnclNoLink
        public long GetEnclNoLink(long aFormNo, long aMultNo)
        {
            // Returns -1 when the form is missing or its Link is empty.
            Form f = GetForm(aFormNo, aMultNo);
            if (f != null && f.Link != "")
            {
                // Takes the second dash-separated part of Link, so "L1-10-1" gives 10. Int64.Parse
                // throws if that part is not numeric.
                return Int64.Parse((f.Link.Split('-'))[1]);
            }

            return -1;
        }
        // Get EnclNo
        public long GetEnclNo(long aFormNo, long aMultNo)
        {
            // Gives the internal enclosure number. A missing form gives 0 here, while
            // GetEnclNoLink gives -1.
            Form f = GetForm(aFormNo, aMultNo);
            if (f != null)
            {
                return f.EnclNoInternal;
            }

            return 0;
        }

        public int GetNumberOfFormsLinkedTo(string target)
        {
            // Uses the string overload of Form.IsLinkedTo and counts each form that reports a link
            // to target.
            int ret = 0;
            for (int i = 0; i < Formlist.Count; i++)
            {
                if ( (Formlist[i] as Form).IsLinkedTo(target))
                    ret++;
            }
            return ret;
        }

        #endregion

        #region IO
        // Get as save list
        public List<Object> GetAsSaveList()
        {
            List<Object> saveList = new List<Object>();
            // The "~<~" and "~>~" strings bracket the forms, with one nested list per form in list
            // order.
            saveList.Add("~<~");
            for (int i = 0; i < Formlist.Count; i++)
            {
                Form f = Formlist[i] as Form;
                saveList.Add(f.GetAsSaveList());
            }
            saveList.Add("~>~");

            return saveList;
        }

        public void FromSaveList(List<Object> saveList)
        {
            // Treats every element as one form's nested list and appends the rebuilt forms to the
            // current Formlist without clearing it first.
            for (int i = 0; i < saveList.Count; i++)
            {
                List<Object> lo = saveList[i] as List<Object>;
                Form f = new Form();
                f.FromSaveList(lo);
                Formlist.Add(f);
            }
        }
        #endregion
    }
}
