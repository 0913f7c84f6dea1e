/*
 * Holds, for one form number and mult number, the last focused field on each page. EventManager
 * creates it with a first page entry, then updates or appends pages and reads them back by page
 * number.
 */
using System.Collections.Generic;

namespace CoreEventManager
{
    public class FormLastFocusedElement
    {
        public class PageField
        {
            public long fieldNo;
            public long pageNo;
        }

        public long             formNo;
        public long             multNo;
        public List<PageField>  fieldNos = new List<PageField>();
        

        public FormLastFocusedElement(long FormNo, long MultNo, long PageNo, long FieldNo)
        {
            formNo                 = FormNo;
            multNo                 = MultNo;

            PageField pf = new PageField();
            pf.fieldNo = FieldNo;
            pf.pageNo = PageNo;

            fieldNos.Add(pf);
        }
    }
}
