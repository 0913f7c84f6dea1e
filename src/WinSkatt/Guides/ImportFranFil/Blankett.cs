/*
 * Form entry for file import: a name, exposed through a property, plus formNo and multNo.
 */
namespace WinSkatt.Guides.ImportFranFil
{
    public class Blankett
    {
        public string blankettNamn;
        public string BlankettNamn { get { return blankettNamn; } set { blankettNamn = value; } }
        public long formNo;
        public long multNo;
    }
}
