/*
 * Models one form: identity numbers, a finished flag, a comma-separated link string and an
 * ArrayList of Page objects kept alongside a separate page count. GetAsSaveList turns the form and
 * its pages into nested lists of strings framed by "~<~" and "~>~". Clone and Set strip those
 * markers with RemoveBlocks and rebuild through FromSaveList, while Copy rebuilds pages and fields
 * directly. Pages are addressed by PageNo and walked with GetFirstPageNo and GetNextPageNo, which
 * treat the first and last list entries as the lowest and highest numbers. CreatePages counts a
 * form's pages by probing the main window for numbered template resources.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CoreSharedResources;
using CoreInfo;
using System.Windows;
using System.Windows.Controls;
using static CoreFileSerializer.FileSerializer;
using System.Xml.Serialization;

namespace CoreFormModel
{
    [Serializable]
    [XmlInclude(typeof(Page))] 
    public class Form
    {
        private long formNo;
        private long multNo;
        private long enclNoInternal;
        private long enclNoExternal;
        private string link;
        private long serieNo;
        private long type;
        private bool finished;
        private long noOfPages;
        private ArrayList pageList;
        private bool status;
        private bool isFormUpdated;

        /// <summary>
        /// Creates an empty form with no pages; SerieNo starts at 1 and Status keeps its default of
        /// false.
        /// </summary>
        public Form()
        {
            formNo = 0;
            multNo = 0;
            enclNoInternal = 0;
            enclNoExternal = 0;
            link = "";
            serieNo = 1;
            noOfPages = 0;
            type = 0;
            finished = false;
            pageList = new ArrayList();
        }

        /// <summary>
        /// Unlike the default constructor, this one fills the page list at once through
        /// CreatePages, which reads resources from the application's main window.
        /// </summary>
        public Form(long aFormNo, long aMultNo, long aEnclNoI, long aEnclNoE, string aLink, long aSerieNo, long aType)
        {
            formNo = aFormNo;
            multNo = aMultNo;
            enclNoInternal = aEnclNoI;
            enclNoExternal = aEnclNoE;
            link = aLink;
            serieNo = aSerieNo;
            type = aType;
            noOfPages = 0;
            finished = false;
            pageList = new ArrayList();
            CreatePages(formNo);
        }

        /// <summary>
        /// Constructor making a "pointer" to a given Form.
        /// </summary>
        public Form(Form aForm)
        {
            // Copies the scalar fields and shares the same ArrayList, so pages added or removed
            // through either form's PageList show up in both; NoOfPages is copied once and is not
            // kept in step afterwards.
            formNo = aForm.FormNo;
            multNo = aForm.MultNo;
            enclNoInternal = aForm.EnclNoInternal;
            enclNoExternal = aForm.EnclNoExternal;
            link = aForm.Link;
            serieNo = aForm.SerieNo;
            type = aForm.Type;
            pageList = aForm.PageList;
            finished = aForm.finished;
            noOfPages = aForm.NoOfPages;
            status = aForm.status;
        }

        /// <summary>
        /// Makes an entire copy of the form, as opposed to just a "pointer" to an existing form.
        /// </summary>
        public Form Copy()
        {
            // Starts from the sharing constructor, then swaps in a fresh list and a zero count so
            // the loop below does not add to the original's pages; CreateStaticPage then raises
            // NoOfPages once per page.
            Form copy = new Form(this);
            copy.PageList = new ArrayList();
            copy.NoOfPages = 0;

            for(int pageIndex = 0; pageIndex < this.PageList.Count; ++pageIndex)
            {
                Page originalPage = PageList[pageIndex] as Page;
                Page newPage = copy.CreateStaticPage(originalPage.PageNo, originalPage.Type);

                for (int fieldIndex = 0; fieldIndex < originalPage.FieldList.Count; ++fieldIndex)
                {
                    Field originalField = originalPage.FieldList[fieldIndex] as Field;
                    Field newField = newPage.CreateField();

                    newField.ControlNo = originalField.ControlNo;
                    newField.FieldNo = originalField.FieldNo;
                    newField.Type = originalField.Type;
                    // ElementInfo is assigned directly, while each field value gets a new
                    // FieldObject through its copy constructor.
                    newField.ElementInfo = originalField.ElementInfo;

                    for (int valueIndex = 0; valueIndex < originalField.FieldObjects.Count; ++valueIndex)
                    {
                        Field.FieldObject newValue = new Field.FieldObject(originalField.FieldObjects[valueIndex]);
                        newField.FieldObjects.Add(newValue);
                    }
                }
            }

            return copy;
        }

        /// <summary>
        /// Removes every "~&lt;~" and "~&gt;~" string at every depth, recursing into nested
        /// List&lt;object&gt; entries first. The index steps back after RemoveAt so the entry that
        /// slides into the freed slot is checked too: with ["~&lt;~", "~&lt;~", "a"] both markers
        /// go.
        /// </summary>
        private void RemoveBlocks(List<object> parent)
        {
            for (int i = 0; i < parent.Count; ++i)
            {
                if (parent[i].GetType() == typeof(List<object>))
                {
                    RemoveBlocks(parent[i] as List<object>);
                }

                if (parent[i] != null)
                {
                    if (parent[i].ToString() == "~<~" || parent[i].ToString() == "~>~")
                    {
                        parent.RemoveAt(i);
                        --i;
                    }
                }
            }
        }

        public void Set(Form to)
        {
            // The page list is cleared first because FromSaveList appends pages rather than
            // replacing them; the scalar fields are simply overwritten.
            PageList.Clear();
            List<object> saveList = to.GetAsSaveList();
            RemoveBlocks(saveList);

            FromSaveList(saveList);
            saveList.Clear();
        }

        public Form Clone()
        {
            // Round trip through the save format: after marker removal the list is the 11 scalar
            // entries followed by the page list, which is the layout FromSaveList reads by
            // position.
            List<object> saveList = this.GetAsSaveList();
            RemoveBlocks(saveList);
            Form clone = new Form();
            clone.FromSaveList(saveList);
            saveList.Clear();
            return clone;
        }

        /// <summary>
        /// Writes the 11 scalar values in a fixed order, then the pages as a nested list framed by
        /// its own markers, then the closing marker. For a form with pages 7000 and 7005 the result
        /// is ["~&lt;~", 11 values, "~&lt;~", [page 7000 list, page 7005 list], "~&gt;~",
        /// "~&gt;~"].
        /// </summary>
        public List<object> GetAsSaveList()
        {
            List<object> returnValue = new List<object>();

            returnValue.Add("~<~");
            returnValue.Add(EnclNoExternal.ToString());
            returnValue.Add(EnclNoInternal.ToString());
            returnValue.Add(Constants.BoolToString(Finished));
            returnValue.Add(FormNo.ToString());
            returnValue.Add(Constants.BoolToString(IsFormUpdated));
            returnValue.Add(Link);
            returnValue.Add(MultNo.ToString());
            returnValue.Add(NoOfPages.ToString());
            returnValue.Add(SerieNo.ToString());
            returnValue.Add(Constants.BoolToString(Status));
            returnValue.Add(Type.ToString());

            long pageNo = GetFirstPageNo();
            List<object> pageList = new List<object>();
            // Pages are written in ascending PageNo order, not list order; 0 from GetFirstPageNo
            // or GetNextPageNo ends the walk, so an empty form writes an empty page list.
            while (pageNo != 0)
            {
                Page tempPage = GetPage(pageNo);
                if (tempPage != null)
                {
                    pageList.Add(tempPage.GetAsSaveList());
                }
                pageNo = GetNextPageNo(pageNo);
            }
            returnValue.Add("~<~");
            returnValue.Add(pageList);
            returnValue.Add("~>~");

            returnValue.Add("~>~");
            return returnValue;
        }

        /// <summary>
        /// Expects the marker-free layout made by RemoveBlocks: indexes 0 to 10 are scalars and
        /// index 11 is the page list, each page being its own list handed to Page.FromSaveList.
        /// NoOfPages is taken from the saved value, not counted from the pages added.
        /// </summary>
        public void FromSaveList(List<object> saveList)
        {
            int i = 0;
            EnclNoExternal = long.Parse((string)saveList[i++]);
            EnclNoInternal = long.Parse((string)saveList[i++]);
            Finished = Constants.StringToBool((string)saveList[i++]);
            FormNo = long.Parse((string)saveList[i++]);
            IsFormUpdated = Constants.StringToBool((string)saveList[i++]);
            Link = (string)saveList[i++];
            MultNo = long.Parse((string)saveList[i++]);
            NoOfPages = long.Parse((string)saveList[i++]);
            SerieNo = long.Parse((string)saveList[i++]);
            Status = Constants.StringToBool((string)saveList[i++]);
            Type = long.Parse((string)saveList[i++]);
            List<object> pageList = (List<object>)saveList[i++];
            for (int j = 0; j < pageList.Count; j++)
            {
                List<object> tempPageList = (List<object>)pageList[j];
                Page tempPage = new Page();
                tempPage.FromSaveList(tempPageList);
                this.PageList.Add(tempPage);
            }
        }

        public Page CreateStaticPage(long aPageNo, long aType)
        {
            Page page = new Page(aPageNo, aType);
            if (page != null && pageList != null)
                noOfPages++;
            pageList.Add(page);
            return page;
        }

        /// <summary>
        /// Looks up the worksheet name for formNo, then tries resources named name_1, name_2 and so
        /// on until FindResource throws ResourceReferenceKeyNotFoundException; the last number
        /// found is the page count. If name_1 and name_2 exist, the probe of name_3 throws and two
        /// pages are made.
        /// </summary>
        public void CreatePages(long formNo)
        {
            Window window = ApplicationRoot.MainWindow;
            String formName = ApplicationInfo.FormInfo.GetWorksheetName(formNo);
            bool morePages = true;
            long pageCount = 0;
            long pageNo = 0;
            while (morePages)
            {
                pageNo++;
                String expectedResource = formName + "_" + pageNo;
                try
                {
                    if ((ControlTemplate)window.FindResource(expectedResource) != null)
                        morePages = true;
                }
                catch (System.Windows.ResourceReferenceKeyNotFoundException)
                {
                    pageCount = pageNo-1;
                    morePages = false;
                }
            }

            for (int i = 0; i < pageCount; ++i)
            {
                // Page numbers are formNo * 1000 + i * 5, so form 7 gets 7000, 7005, 7010; each
                // page is also given the form number and type 1.
                pageList.Add(new Page(formNo, formNo * 1000 + i * 5, 1));
                noOfPages++;
            }
        }

        /// <summary>
        /// Empties the list and resets the count so the two stay in agreement.
        /// </summary>
        public void DeletePages()
        {
            if (pageList != null)
                pageList.Clear();
            noOfPages = 0;
        }

        public void ClearPages()
        {
        }

        /// <summary>
        /// Linear search by PageNo; returns the first match, or null when none matches or the list
        /// is null.
        /// </summary>
        public Page GetPage(long pageNo)
		{
            for (int i = 0; pageList != null && i < pageList.Count; i++)
			{
                Page tpage = (Page)pageList[i];
				if (tpage.PageNo == pageNo)
					return tpage;
			}
			return null;
		}

        public long GetFirstPageNo() 
		{
            if (pageList != null && pageList.Count > 0)
                return ((Page)pageList[0]).PageNo;
            return 0;
		}

        public long GetLastPageNo()
		{
            if (pageList != null && pageList.Count > 0)
                return ((Page)pageList[pageList.Count - 1]).PageNo;
            return 0;
		}

        /// <summary>
        /// Returns the highest PageNo below pageNo, or 0 when pageNo is at or below the first
        /// entry's number. That number is the starting floor and is raised by each closer lower
        /// candidate: with pages 5, 10, 15, asking for 15 starts at 5, takes 10, and returns 10.
        /// </summary>
        public long GetPrevPageNo(long pageNo)
        {
            if (pageList != null)
            {
                long tempPageNo = ((Page)pageList[0]).PageNo;
                if (pageNo <= tempPageNo)
                    return 0;

                for (int i = 0; i < pageList.Count; ++i)
                {
                    long no = ((Page)pageList[i]).PageNo;
                    if (tempPageNo < no && no < pageNo)
                        tempPageNo = no;
                }

                return tempPageNo;
            }
            return 0;
        }

        /// <summary>
        /// Mirror of GetPrevPageNo: starts from the last entry's number and lowers it to the
        /// smallest PageNo above pageNo, returning 0 once pageNo reaches the last entry. With pages
        /// 5, 10, 15, asking for 5 starts at 15, takes 10, and returns 10; asking for 15 returns 0.
        /// </summary>
        public long GetNextPageNo(long pageNo)
        {
            if (pageList != null)
            {
                long tempPageNo = ((Page)pageList[pageList.Count-1]).PageNo;
                if (pageNo >= tempPageNo)
                    return 0;

                for (int i = 0; i < pageList.Count; ++i)
                {
                    long no = ((Page)pageList[i]).PageNo;
                    if (pageNo < no && no < tempPageNo)
                        tempPageNo = no;
                }

                return tempPageNo;
            }
            return 0;
        }

        public bool HasLink()
        {
            if (Link == "")
                return false;

            return true;
        }
        /// <summary>
        /// Link holds entries of the form formNo-enclNoInternal joined by commas, such as
        /// "12-3,15-0"; an empty Link splits into one empty string, so check HasLink first.
        /// </summary>
        public string[] GetLinks()
        {
            return Link.Split(new char[] { ',' });
        }
        public void RemoveAllLinks()
        {
            Link = "";
        }
        /// <summary>
        /// Builds the same formNo-enclNoInternal key that AddLink(Form) stores.
        /// </summary>
        public void RemoveLink(Form form)
        {
            RemoveLink(form.FormNo.ToString() + "-" + form.EnclNoInternal);
        }
        /// <summary>
        /// Removes only the first entry equal to _link and rebuilds Link from the rest in their
        /// order. For "12-3,15-0,20-1", removing "12-3" gives "15-0,20-1" and removing "15-0" gives
        /// "12-3,20-1"; a lone entry simply empties Link.
        /// </summary>
        public void RemoveLink(string _link)
        {
            if (Link != "" && IsLinkedTo(_link))
            {
                if (Link.Contains(","))
                {
                    string[] links = Link.Split(new char[] { ',' });
                    for (int i = 0; i < links.Length; ++i)
                    {
                        if (links[i] == _link)
                        {
                            Link = "";
                            for (int j = 0; j < links.Length; ++j)
                            {
                                if (j != i)
                                {
                                    // A comma goes before every kept entry except the first one
                                    // kept.
                                    if (j != (i == 0 ? 1 : 0))
                                        Link += ",";
                                    Link += links[j];
                                }
                            }
                            break;
                        }
                    }
                }
                else
                    Link = "";
            }
        }
        /// <summary>
        /// Appends without checking for duplicates, so the same key can appear twice and RemoveLink
        /// then takes away only one copy.
        /// </summary>
        public void AddLink(string _link)
        {
            if (Link != "")
                Link = Link + "," + _link;
            else
                Link = _link;
        }
        public void AddLink(Form form)
        {
            string _link = form.FormNo.ToString() + "-" + form.EnclNoInternal;
            AddLink(_link);
        }
        /// <summary>
        /// Matches on the form number alone, the part before '-', so any enclosure of that form
        /// counts; each entry must start with a number or long.Parse throws.
        /// </summary>
        public bool IsLinkedTo(long formNo)
        {
            if (Link == "")
                return false;

            if (Link.Contains(","))
            {
                string[] links = Link.Split(new char[] { ',' });
                foreach (string s in links)
                {
                    if (long.Parse(s.Split(new char[] { '-' })[0]) == formNo)
                        return true;
                }
            }
            else
            {
                if (long.Parse(Link.Split(new char[] { '-' })[0]) == formNo)
                    return true;
            }
            return false;
        }
        public bool IsLinkedTo(Form form)
        {
            string to = form.FormNo.ToString() + "-" + form.EnclNoInternal;
            return IsLinkedTo(to);
        }
        /// <summary>
        /// Requires an exact match of a whole entry, so "12-3" does not match "12-30".
        /// </summary>
        public bool IsLinkedTo(string to)
        {
            if (Link == "")
                return false;

            if (Link.Contains(","))
            {
                string[] links = Link.Split(new char[] { ',' });
                foreach (string s in links)
                {
                    if (s == to)
                        return true;
                }
            }
            else
            {
                if (Link == to)
                    return true;
            }
            return false;
        }
        public long FormNo
        {
            get { return formNo; }
            set { formNo = value; }
        }
        public long MultNo
        {
            get { return multNo; }
            set { multNo = value; }
        }
        public long EnclNoInternal
        {
            get { return enclNoInternal; }
            set { enclNoInternal = value; }
        }
        public long EnclNoExternal
        {
            get { return enclNoExternal; }
            set { enclNoExternal = value; }
        }
        public string Link
        {
            get { return link; }
            set { link = value; }
        }

        public long SerieNo
        {
            get { return serieNo; }
            set { serieNo = value; }
        }

        public long Type
        {
            get { return type; }
            set { type = value; }
        }

        public bool Finished
        {
            get { return finished; }
            set { finished = value; }
        }

        /// <summary>
        /// Stored separately from PageList.Count; the page methods here keep both in step, but
        /// assigning PageList or NoOfPages directly does not.
        /// </summary>
        public long NoOfPages
        {
            get { return noOfPages; }
            set { noOfPages = value; }
        }

        public ArrayList PageList
        {
            get { return pageList; }
            set { pageList = value; }
        }

        public bool Status
        {
            get { return status; }
            set { status = value; }
        }

        public bool IsFormUpdated
        {
            get { return isFormUpdated; }
            set { isFormUpdated = value; }
        }

    }
}
