/*
 * Holds eight string values as a plain data object, with no parsing, validation or other behaviour
 * of its own.
 */
namespace WinSkatt.Guides.SIE
{
    public class GuideSieImport
    {
        /// <summary>
        /// Each public field backs one property below, so code that writes a field and code that
        /// uses its property see the same value.
        /// </summary>
        public string filnamn;
        public string orgnr;
        public string namn;
        public string fildatum;
        public string rakenAr;
        public string filePath;
        public string sieniva;
        public string kontoplanTyp;
        /// <summary>
        /// Each property passes straight through to its field, storing null or empty strings
        /// unchanged.
        /// </summary>
        public string Filnamn
        {
            get { return filnamn; }
            set { filnamn = value; }
        }
        public string Orgnr
        {
            get { return orgnr; }
            set { orgnr = value; }
        }
        public string Namn
        {
            get { return namn; }
            set { namn = value; }
        }
        public string Fildatum
        {
            get { return fildatum; }
            set { fildatum = value; }
        }
        /// <summary>
        /// Räkenår reads and writes rakenAr, and SIEnivå uses sieniva, despite the differing
        /// spellings.
        /// </summary>
        public string Räkenår
        {
            get { return rakenAr; }
            set { rakenAr = value; }
        }
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }
        public string SIEnivå
        {
            get { return sieniva; }
            set { sieniva = value; }
        }
        public string KontoplanTyp
        {
            get { return kontoplanTyp; }
            set { kontoplanTyp = value; }
        }
    }
}
