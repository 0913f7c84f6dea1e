/*
 * Holds one company's share-holding data as plain text fields, a few flags, a counter and a
 * TableModel of calculation tables, and converts all of it to and from a flat list for saving. The
 * constructor sets every scalar to its empty or default value and then builds six empty named
 * tables through InitFaabTables. GetAsSaveList writes the scalars, then the nested table list,
 * then the EK93ManuellAktier flag, between "~<~" and "~>~" markers. FromSaveList reads them back
 * by position, so both methods must keep the same order. The properties only pass values through
 * to their backing fields, with no checks.
 */
using System;
using System.Collections.Generic;
using CoreTableModel;
using CoreFileSerializer;

namespace WinSkattFaab
{
    public class ForetagFAAB
    {
        /// <summary>
        /// Text fields start as empty strings so that a new instance, before any caller assigns
        /// values, saves empty text and never null.
        /// </summary>
        string namn = "";
        string orgNr = "";
        string kopDatumAktier = "";
        string kopArAntalAktier = "";
        string kopArAntalAktierTotalt = "";
        string anskaffningskostnad = "";
        string regel = "";
        bool manuellIngang;
        string kommentar = "";

        /// <summary>
        /// The ManuellIngang fields hold the values typed in for manual entry. They are saved and
        /// restored right after the ManuellIngang flag, in the order declared here.
        /// </summary>
        string manuellIngangInkomstAr = "";
        string manuellIngangDittAntalAktier = "";
        string manuellIngangTotaltAntalAktier = "";
        string manuellIngangOmkostnadsbelopp = "";
        string manuellIngangUtdelningsutrymme = "";
        string manuellIngangSkillnadsbelopp = "";

        // Substansunderlag vid 90-12-31
        string varde901231 = "";
        // Alternativt förenklingsvärde
        string alternativtFVarde = "";
        // Kapitalunderlag vid föregående års taxering - korrigering
        string kapUnderlagForeKorr = "";

        bool isActiveftg;
        /// <summary>
        /// Replaced outright by FromSaveList and by the TableModel setter. Neither path calls
        /// InitFaabTables, so after either one the tables are only those the new model holds.
        /// </summary>
        TableModel tableModel;
        /// <summary>
        /// The only numeric scalar. It is saved as text with ToString and read back with
        /// Int64.Parse.
        /// </summary>
        long multNo;

        string antalAktierNu = "";

        /// <summary>
        /// Saved as the last value, after the nested table list. FromSaveList reads it only when
        /// the list is long enough, so lists without it still load.
        /// </summary>
        bool eK93ManuellAktier;
        /// <summary>
        /// Assigns through the properties, then creates a fresh TableModel and fills it with the
        /// six empty FAAB tables, so a new instance can be used or saved at once.
        /// </summary>
        public ForetagFAAB()
        {
            Namn = "";
            OrgNr = "";
            KopDatumAktier = "";
            KopArAntalAktier = "";
            KopArAntalAktierTotalt = "";
            Anskaffningskostnad = "";
            Regel = "";
            Kommentar = "";
            ManuellIngang = false;

            ManuellIngangInkomstAr = "";
            ManuellIngangDittAntalAktier = "";
            ManuellIngangTotaltAntalAktier = "";
            ManuellIngangOmkostnadsbelopp = "";
            ManuellIngangUtdelningsutrymme = "";
            ManuellIngangSkillnadsbelopp = "";

            Substansunderlag = "";
            AlternativtFVarde = "";
            KapUnderlagForeKorr = "";
            IsActiveftg = false;
            MultNo = 0;
            AntalAktierNu = "";
            EK93ManuellAktier = false;
            tableModel = new TableModel();
            // Must run after the TableModel is created, because InitFaabTables adds tables to the
            // model it is given.
            InitFaabTables(tableModel);   
        }

        /// <summary>
        /// Builds 25 entries: the opening marker, 21 scalar values, the nested list from
        /// TableModel.GetAsSaveList, the EK93ManuellAktier flag, and the closing marker. Booleans
        /// become text through FileSerializer.Constants.BoolToString, and MultNo through ToString,
        /// so every scalar entry is a string.
        /// </summary>
        public List<Object> GetAsSaveList()
        {
            return new List<Object>
                                {
                                    "~<~",
                                    Namn,
                                    OrgNr,
                                    KopDatumAktier,
                                    KopArAntalAktier,
                                    KopArAntalAktierTotalt,
                                    Anskaffningskostnad,
                                    Regel,
                                    Kommentar,
                                    FileSerializer.Constants.BoolToString(ManuellIngang),
                                    ManuellIngangInkomstAr,
                                    ManuellIngangDittAntalAktier,
                                    ManuellIngangTotaltAntalAktier,
                                    ManuellIngangOmkostnadsbelopp,
                                    ManuellIngangUtdelningsutrymme,
                                    ManuellIngangSkillnadsbelopp,
                                    Substansunderlag,
                    AlternativtFVarde,
                    KapUnderlagForeKorr,
                                    FileSerializer.Constants.BoolToString(IsActiveftg),
                                    MultNo.ToString(),
                                    AntalAktierNu,
                                    TableModel.GetAsSaveList(), 
                                    FileSerializer.Constants.BoolToString(EK93ManuellAktier), 
                                    "~>~"
                                };
        }

        /// <summary>
        /// Reads by position from index 0 and starts with Namn, so the list passed in holds the
        /// field values without the leading "~&lt;~" entry that GetAsSaveList writes. Each scalar
        /// entry must be a string, or the cast throws InvalidCastException. The order must match
        /// GetAsSaveList exactly, or values land in the wrong properties.
        /// </summary>
        public void FromSaveList(List<Object> saveList)
        {
            int i = 0;
            Namn = (string)saveList[i++];
            OrgNr = (string)saveList[i++];
            KopDatumAktier = (string)saveList[i++];
            KopArAntalAktier = (string)saveList[i++];
            KopArAntalAktierTotalt = (string)saveList[i++];
            Anskaffningskostnad = (string)saveList[i++];
            Regel = (string)saveList[i++];
            Kommentar = (string)saveList[i++];
            // Flags come back through FileSerializer.Constants.StringToBool, the counterpart of
            // the BoolToString used when saving.
            ManuellIngang = FileSerializer.Constants.StringToBool((string)saveList[i++]);
            ManuellIngangInkomstAr = (string)saveList[i++];
            ManuellIngangDittAntalAktier = (string)saveList[i++];
            ManuellIngangTotaltAntalAktier = (string)saveList[i++];
            ManuellIngangOmkostnadsbelopp = (string)saveList[i++];
            ManuellIngangUtdelningsutrymme = (string)saveList[i++];
            ManuellIngangSkillnadsbelopp = (string)saveList[i++];
            Substansunderlag = (string)saveList[i++];
            AlternativtFVarde = (string)saveList[i++];
            KapUnderlagForeKorr = (string)saveList[i++];
            IsActiveftg = FileSerializer.Constants.StringToBool((string)saveList[i++]);
            // Int64.Parse throws on empty or non-numeric text, so a damaged MultNo entry stops the
            // load at this point. The properties before it are already overwritten.
            MultNo = Int64.Parse((string)saveList[i++]);
            AntalAktierNu = (string)saveList[i++];
            // A new TableModel is made here without InitFaabTables, so its tables come only from
            // the saved nested list.
            tableModel = new TableModel();
            // The cast uses as, so an entry that is not a List<Object> reaches
            // TableModel.FromSaveList as null.
            tableModel.FromSaveList(saveList[i++] as List<Object>);
            // After the table entry i is 22, so the flag at index 22 is read only when the list
            // has at least 23 entries. With 22 entries the check fails, and EK93ManuellAktier
            // keeps whatever value it had before, for example false on a freshly constructed
            // instance.
            if (saveList.Count >= i + 1)
            {
                EK93ManuellAktier = FileSerializer.Constants.StringToBool((string)saveList[i++]);

            }
        }

        /// <summary>
        /// Works on the model passed in, which shadows the field of the same name. Each CreateTable
        /// call pairs columnNames and columnTypes by position, so the two arrays must have the same
        /// length and order. Adding a column means adding its type at the same index.
        /// </summary>
        public void InitFaabTables(TableModel tableModel)
        {
            // Tabell över inlästa värden på rad 80
            string[] columnNames = { "Rad", "Händelse", "Datum", "Antal", "Aktienr", "Omkostnadsbelopp", "Skillnadsbelopp", "UniqueID", "AntalIBolaget", "SparUtd" };
            // FaabForandring has ten columns. Rad and UniqueID are int, the counts and amounts are
            // double, and Händelse, Datum and Aktienr are strings.
            Type[] columnTypes = { typeof(int), typeof(string), typeof(string), typeof(double), typeof(string), typeof(double), typeof(double), typeof(int), typeof(double), typeof(double) };
            // The columnNames and columnTypes variables are reused for every table. Each table
            // needs a new array assigned before its own CreateTable call.
            tableModel.CreateTable("FaabForandring", columnNames, columnTypes);
            // Tabell över inmatade uttagna utdelningar kalenderårsrader 140-151
            columnNames = new string[] { "Rad", "InkomstAr", "DatumUtdelning", "MittUtdelningsbelopp", "UniqueID" };
            // Five columns. InkomstAr and DatumUtdelning stay text, and only the dividend amount
            // is a double.
            columnTypes = new Type[] { typeof(int), typeof(string), typeof(string), typeof(double), typeof(int)  };
            tableModel.CreateTable("FaabUttagenUtdelning", columnNames, columnTypes);
            // Tabell över inlästa/skapade värden på rad 152-165
            columnNames = new string[] { "Rad", "InkomstAr", "FtgLönebaseradeUtrymme", "MittLönebaseradeUtrymme" };
            // Unlike the other tables, both wage-based amount columns here are typed as string,
            // not double.
            columnTypes = new Type[] { typeof(int), typeof(string), typeof(string), typeof(string) };
            tableModel.CreateTable("FaabLoneunderlag", columnNames, columnTypes);
            // Tabell över uppräkning av omkostnadsbeloppet rad 170-185
            columnNames = new string[] { "Rad", "AnskAr", "Anskaffningsutgift", "Index", "OmraknatOmkostnadsbelopp", "VaravSkillnadsbeloppet" };
            // Six columns. AnskAr is text, and the purchase cost, index and computed amounts are
            // doubles.
            columnTypes = new Type[] { typeof(int), typeof(string), typeof(double), typeof(double), typeof(double), typeof(double) };
            tableModel.CreateTable("FaabIndexUppraknat", columnNames, columnTypes);
            // Tabell med data för sista delen av beräkningen av utdelningsutrymmet
            columnNames = new string[] { // Rad
                                        "Rad",
                                        // Kolumn A
                                        "InkAr",
                                        // C
                                        "SparUtdFGAr",
                                        // C
                                        "AnskKostnad",
                                        // G - korrigeras med uttag
                                        "Underlag",
                                        // J
                                        "UpprakProc",
                                        // K
                                        "UpprakSparUtd",
                                        // L
                                        "AretsGransbelopp",
                                        // M
                                        "UttagenUtd",
                                        // N
                                        "UtdForeFsg",
                                        // O
                                        "UtnyttjatSparat",
                                        // P
                                        "KvarUtdUtrymme",
                                        // Q
                                        "TillkommAvgarEfterBer",
                                        // R
                                        "SchablonFordela",
                                        // R
                                        "SchablonRegelEjTillaten",
                                        // S
                                        "SchablonAntalAktier",
                                        // T
                                        "SchablonTotAntalAktier",
                                        // U
                                        "SchablonAretsGransBel",
                                        // V
                                        "HuvudSubVarde",
                                        // W
                                        "HuvudSkillnads",
                                        // X
                                        "HuvudMinAndelEK1993",
                                        // Y
                                        "HuvudUpprProc",
                                        // Z
                                        "HuvudUpprBelopp",
                                        // AA
                                        "HuvudLoneUtrymme",
                                        // AB
                                        "HuvudAretsGransbelopp",
                                        // - extra
                                        "AnvandRegel",
                                        // - extra
                                        "TillkommAvgarForeBer",
                                        // - extra
                                        "UtdelningForeKop" };


            // Twenty-eight types for the twenty-eight names above. Rad is int and InkAr is string.
            // AnvandRegel, at index 25, is the only other string column. Every other column is a
            // double.
            columnTypes = new Type[] {  typeof(int),
                                        typeof(string),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(string),
                                        typeof(double),
                                        typeof(double)};
            // This creates the table that holds the spreadsheet-style columns for the final stage
            // of the dividend allowance calculation.
            tableModel.CreateTable("FaabUtdelningsBerakning", columnNames, columnTypes);
            // Kalendarar som ingår i beregningen och som titt har korrigerats med besk93-justering
            columnNames = new string[] { "Rad", 
                                        "InkomstAr",
                                        "KapitalUnderlag",
                                        "Korrigering",
                                        "MittAntalAktier",
                                        "TotaltAntalAktier",
                                        "MinAndel"
                };

            // Seven types for seven columns. Rad is int and InkomstAr is string. The capital base,
            // correction, share counts and share fraction are doubles.
            columnTypes = new Type[] {  typeof(int),
                                        typeof(string),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double),
                                        typeof(double)}; 
            
            // Besides the model's own contents, FaabBesk93 is the last of the six tables this
            // method adds.
            tableModel.CreateTable("FaabBesk93", columnNames, columnTypes);
        }

        /// <summary>
        /// Like the other string properties below, it stores whatever text it is given. It does no
        /// parsing, trimming or validation, so numbers and dates stay text until some caller
        /// converts them.
        /// </summary>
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

        public string OrgNr
        {
            get
            {
                return orgNr;
            }
            set
            {
                orgNr = value;
            }
        }

        public string KopDatumAktier
        {
            get
            {
                return kopDatumAktier;
            }
            set
            {
                kopDatumAktier = value;
            }
        }

        public string KopArAntalAktier
        {
            get
            {
                return kopArAntalAktier;
            }
            set
            {
                kopArAntalAktier = value;
            }
        }

        public string KopArAntalAktierTotalt
        {
            get
            {
                return kopArAntalAktierTotalt;
            }
            set
            {
                kopArAntalAktierTotalt = value;
            }
        }

        public string Anskaffningskostnad
        {
            get
            {
                return anskaffningskostnad;
            }
            set
            {
                anskaffningskostnad = value;
            }
        }

        public string Regel
        {
            get
            {
                return regel;
            }
            set
            {
                regel = value;
            }
        }

        public string Kommentar
        {
            get
            {
                return kommentar;
            }
            set
            {
                kommentar = value;
            }
        }
        /// <summary>
        /// Saved through BoolToString and restored through StringToBool, right after Kommentar in
        /// the save list.
        /// </summary>
        public bool ManuellIngang
        {
            get
            {
                return manuellIngang;
            }
            set
            {
                manuellIngang = value;
            }
        }
        public string ManuellIngangInkomstAr
        {
            get
            {
                return manuellIngangInkomstAr;
            }
            set
            {
                manuellIngangInkomstAr = value;
            }
        }

        public string ManuellIngangDittAntalAktier
        {
            get
            {
                return manuellIngangDittAntalAktier;
            }
            set
            {
                manuellIngangDittAntalAktier = value;
            }
        }

        public string ManuellIngangTotaltAntalAktier
        {
            get
            {
                return manuellIngangTotaltAntalAktier;
            }
            set
            {
                manuellIngangTotaltAntalAktier = value;
            }
        }

        public string ManuellIngangOmkostnadsbelopp
        {
            get
            {
                return manuellIngangOmkostnadsbelopp;
            }
            set
            {
                manuellIngangOmkostnadsbelopp = value;
            }
        }

        public string ManuellIngangUtdelningsutrymme
        {
            get
            {
                return manuellIngangUtdelningsutrymme;
            }
            set
            {
                manuellIngangUtdelningsutrymme = value;
            }
        }

        public string ManuellIngangSkillnadsbelopp
        {
            get
            {
                return manuellIngangSkillnadsbelopp;
            }
            set
            {
                manuellIngangSkillnadsbelopp = value;
            }
        }
        /// <summary>
        /// The backing field is varde901231, not a field with a matching name. Its value goes in
        /// the save list between ManuellIngangSkillnadsbelopp and AlternativtFVarde.
        /// </summary>
        public string Substansunderlag
        {
            get
            {
                return varde901231;
            }
            set
            {
                varde901231 = value;
            }
        }
        public string AlternativtFVarde
        {
            get
            {
                return alternativtFVarde;
            }
            set
            {
                alternativtFVarde = value;
            }
        }

        public string KapUnderlagForeKorr
        {
            get
            {
                return kapUnderlagForeKorr;
            }
            set
            {
                kapUnderlagForeKorr = value;
            }
        }
        /// <summary>
        /// Saved as text right after KapUnderlagForeKorr. Restored with StringToBool.
        /// </summary>
        public bool IsActiveftg
        {
            get
            {
                return isActiveftg;
            }
            set
            {
                isActiveftg = value;
            }
        }
        /// <summary>
        /// Setting a new model does not call InitFaabTables, so the caller is responsible for the
        /// tables that model holds. GetAsSaveList saves whichever model is current.
        /// </summary>
        public TableModel TableModel
        {
            get
            {
                return tableModel;
            }
            set
            {
                tableModel = value;
            }
        }
        /// <summary>
        /// FromSaveList assigns this from Int64.Parse, so any value saved here must survive a round
        /// trip through ToString and Parse.
        /// </summary>
        public long MultNo
        {
            get
            {
                return multNo;
            }
            set
            {
                multNo = value;
            }
        }
        public string AntalAktierNu
        {
            get
            {
                return antalAktierNu;
            }
            set
            {
                antalAktierNu = value;
            }
        }
        /// <summary>
        /// The only property that FromSaveList may leave untouched, because its entry is read only
        /// when present.
        /// </summary>
        public bool EK93ManuellAktier
        {
            get
            {
                return eK93ManuellAktier;
            }
            set
            {
                eK93ManuellAktier = value;
            }
        }
    }
}
