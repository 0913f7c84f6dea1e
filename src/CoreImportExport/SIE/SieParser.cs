namespace CoreImportExport.SIE
{
    /// <summary>
    /// Reads an SIE file into a SieImport: the company details (name, organisation number,
    /// address, years, SIE type) and, in sruList, each account with its SRU codes and its
    /// current-year balance, which CreateDataList then maps to form fields. The rows themselves
    /// are parsed by SieKontoParser; the accounts it collects are handed over to sruList.
    /// </summary>
    public class SieParser
    {
        private readonly SieImport sieImport;
        private readonly SieKontoImport sieKontoImport = new SieKontoImport();
        private readonly SieKontoParser sieKontoParser;

        public SieParser(SieImport aSieImport, string aFileName, bool aFull)
        {
            sieImport = aSieImport;
            sieKontoParser = new SieKontoParser(sieKontoImport, aFileName, aFull);
        }

        public bool CancelImport { get { return sieKontoParser.CancelImport; } }

        /// <summary>
        /// Returns false if the import was cancelled. Each account gets one sruList entry per SRU
        /// code (code 0 when it has none), all carrying its closing balance or result.
        /// </summary>
        public bool Compile(bool fullImport = true)
        {
            if (!sieKontoParser.Compile(fullImport))
            {
                return false;
            }

            sieImport.name = sieKontoImport.name;
            sieImport.personNo = sieKontoImport.personNo;
            sieImport.contact = sieKontoImport.contact;
            sieImport.street = sieKontoImport.street;
            sieImport.zipCode = sieKontoImport.zipCode;
            sieImport.city = sieKontoImport.city;
            sieImport.telephoneNo = sieKontoImport.telephoneNo;
            sieImport.year = sieKontoImport.year;
            sieImport.lastYear = sieKontoImport.lastYear;
            sieImport.yearSet = sieKontoImport.yearSet;
            sieImport.lastYearSet = sieKontoImport.lastYearSet;
            sieImport.sieTyp = sieKontoImport.sieTyp;
            sieImport.saete = sieKontoImport.saete;

            foreach (Konto konto in sieKontoImport.kontoList)
            {
                if (konto.sruNo1 != 0)
                {
                    sieImport.CreateKontoNo(konto.kontoNo, konto.sruNo1);
                }
                if (konto.sruNo2 != 0)
                {
                    sieImport.CreateKontoNo(konto.kontoNo, konto.sruNo2);
                }
                sieImport.CreateKontoNo(konto.kontoNo, konto.UB);
            }

            return true;
        }
    }
}
