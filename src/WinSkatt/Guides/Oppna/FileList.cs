/*
 * Holds one file entry's details as seven strings, each in a public field with a matching property
 * that reads and writes that field directly, with no checks or conversion.
 */
namespace WinSkatt.Guides.Oppna
{
    public class FileList
    {
        /// <summary>
        /// Fields are public, so writing a field or its property changes the same stored value.
        /// </summary>
        public string foretag;
        public string filnamn;
        public string orgnr;
        public string kundnr;
        /// <summary>
        /// Kept as a plain string; no date parsing or format check happens here.
        /// </summary>
        public string fildatum;
        public string filepath;

        /// <summary>
        /// Stored on its own; nothing in this class ties it to foretag or filnamn.
        /// </summary>
        public string namn;

        /// <summary>
        /// The property name uses Ö while its field is spelled foretag.
        /// </summary>
        public string Företag
        {
            get
            {
                return foretag;
            }
            set
            {
                foretag = value;
            }
        }

        public string Filnamn
        {
            get
            {
                return filnamn;
            }
            set
            {
                filnamn = value;
            }
        }

        public string Orgnr
        {
            get
            {
                return orgnr;
            }
            set
            {
                orgnr = value;
            }
        }

        public string Kundnr
        {
            get
            {
                return kundnr;
            }
            set
            {
                kundnr = value;
            }
        }

        public string Fildatum
        {
            get
            {
                return fildatum;
            }
            set
            {
                fildatum = value;
            }
        }

        /// <summary>
        /// Null or any path text is stored as given.
        /// </summary>
        public string FilePath
        {
            get
            {
                return filepath;
            }
            set
            {
                filepath = value;
            }
        }

        public string Namn
        {
            get
            {
                return namn;
            }
            set
            {
                namn = value;
            }
        }
    }
}
