/*
 * Simple holder for a name and a date text, exposed both as public fields and through matching
 * properties that read and write the same fields.
 */
namespace WinSkattDialogs
{
    public class FileInformation
    {
        public string namn;
        public string datum;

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

        public string Datum
        {
            get
            {
                return datum;
            }
            set
            {
                datum = value;
            }
        }
    }
}
