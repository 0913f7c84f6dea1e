using System.Collections;

namespace CoreImportExport.SIE
{
    /// <summary>
    /// What SieKontoParser reads from an SIE file, on top of the company details of SieImport
    /// (name, organisation number, address, years): the accounts with their names, balances of
    /// the current year and SRU codes (kontoList). The program uses only the accounts, so the
    /// rows about vouchers, transactions, budgets, cost centres, cost units and projects are
    /// read by the parser but not kept.
    /// </summary>
    public class SieKontoImport : SieImport
    {
        public SieKontoImport()
        {
            kontoList = new ArrayList();
        }

        public ArrayList kontoList { get; set; }

        /// <summary>The account with that number; added to kontoList the first time it is named.</summary>
        Konto GetKonto(long aKontoNo)
        {
            foreach (Konto konto in kontoList)
            {
                if (konto.kontoNo == aKontoNo)
                {
                    return konto;
                }
            }
            Konto newKonto = new Konto(aKontoNo);
            kontoList.Add(newKonto);
            return newKonto;
        }

        public void CreateKontoName(long aKontoNo, string aName)
        {
            GetKonto(aKontoNo).kontoName = aName;
        }

        public void CreateUB(long aKontoNo, double aValue)
        {
            GetKonto(aKontoNo).UB = aValue;
        }

        public void CreateIB(long aKontoNo, double aValue)
        {
            GetKonto(aKontoNo).IB = aValue;
        }

        /// <summary>The first #SRU row of an account gives sruNo1, a later one with another code sruNo2.</summary>
        public void CreateSruNo(long aKontoNo, long aSruNo)
        {
            Konto konto = GetKonto(aKontoNo);
            if (konto.sruNo1 == 0 || konto.sruNo1 == aSruNo)
            {
                konto.sruNo1 = aSruNo;
            }
            else
            {
                konto.sruNo2 = aSruNo;
            }
        }

        public void CreateTrans(long aKontoNo, double aValue, string aText) { }

        public void CreateVerNo(string aSerie, long aKontoNo, long aVerNo, string aText, long aSruNo) { }

        public void CreateBudgetKonto(long aKontoNo, long aObjectNo, double aValue) { }

        public void CreateKstalle(string aDimNo, string aName) { }

        public void CreateKstalleObject(string aDimNo, string aObjectNo, string aName) { }

        public void CreateKbar(string aDimNo, string aName) { }

        public void CreateKbarObject(string aDimNo, string aObjectNo, string aName) { }

        public void CreateProjekt(string aDimNo, string aName) { }

        public void CreateProjektObject(string aDimNo, string aObjectNo, string aName) { }
    }
}
