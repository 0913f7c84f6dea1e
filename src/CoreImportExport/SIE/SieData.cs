namespace CoreImportExport.SIE
{
    /// <summary>An account of the imported file with its SRU code and balance (SieImport.sruList).</summary>
    public class Sru
    {
        public Sru(long aKontoNo, long aSruNo, double aValue)
        {
            kontoNo = aKontoNo;
            sruNo = aSruNo;
            value = aValue;
        }

        public long kontoNo { get; set; }
        public long sruNo { get; set; }
        public double value { get; set; }
    }

    /// <summary>
    /// A value for a form field, keyed by control number (SieImport.dataList). The last two
    /// constructor arguments are always 0 at the call sites and nothing reads them.
    /// </summary>
    public class Data
    {
        public Data(long aControlNo, long aMultNo, double aValue, string aText, long aReserved1, long aReserved2)
        {
            controlNo = aControlNo;
            multNo = aMultNo;
            value = aValue;
            text = aText;
        }

        public long controlNo { get; set; }
        public long multNo { get; set; }
        public double value { get; set; }
        public string text { get; set; }
    }

    /// <summary>
    /// A value read from an SRU file: the control number as the lookup table gives it (it may
    /// carry a "-" for a sign flip), the form instance, the value and the text as written.
    /// </summary>
    public class DataSRU
    {
        public DataSRU(string aControlNo, long aMultNo, double aValue, string aText, long aReserved1, long aReserved2)
        {
            controlNo = aControlNo;
            multNo = aMultNo;
            value = aValue;
            text = aText;
        }

        public string controlNo { get; set; }
        public long multNo { get; set; }
        public double value { get; set; }
        public string text { get; set; }
    }

    /// <summary>
    /// An account of an SIE file: number, name, opening (IB) and closing (UB) balance of the
    /// current year, and up to two SRU codes from its #SRU rows.
    /// </summary>
    public class Konto
    {
        public Konto(long aKontoNo)
        {
            kontoNo = aKontoNo;
            kontoName = "";
        }

        public long kontoNo { get; set; }
        public string kontoName { get; set; }
        public double IB { get; set; }
        public double UB { get; set; }
        public long sruNo1 { get; set; }
        public long sruNo2 { get; set; }
    }
}
