/*
 * One row of the import file list, holding foretag, filnamn, orgnr, kundnr, fildatum, filepath and
 * namn, all as strings, with a property over each field.
 */
namespace WinSkatt.Guides.ImportFranFil
{
    public class FileList
    {
        public string foretag;
        public string filnamn;
        public string orgnr;
        public string kundnr;
        public string fildatum;
        public string filepath;
        public string namn;
        /// <summary>
        /// Each property reads and writes its own public field, so either route changes the same
        /// value; Företag maps to foretag.
        /// </summary>
        public string Företag { get { return foretag; } set { foretag = value; } }
        public string Filnamn { get { return filnamn; } set { filnamn = value; } }
        public string Orgnr { get { return orgnr; } set { orgnr = value; } }
        public string Kundnr { get { return kundnr; } set { kundnr = value; } }
        public string Fildatum { get { return fildatum; } set { fildatum = value; } }
        public string FilePath { get { return filepath; } set { filepath = value; } }
        public string Namn { get { return namn; } set { namn = value; } }
    }
}
