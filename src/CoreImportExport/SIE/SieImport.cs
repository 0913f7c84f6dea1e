/*
 * Collects the data of one SRU/SIE import: the current person's details, a list of account-to-SRU
 * mappings in sruList, the mapping lines of one form in sruArray, and the resulting values in
 * dataList. The parser calls SetPersonNo, SetName and SetSRUMultNoFormNo as header and form
 * records arrive. For each value record it calls CreateImportArray, CreateEmptyDataList and
 * CreateControlNoSRU. The SRU lookups return 0 or "0" until sruArray is loaded. dataList must
 * exist before CreateControlNo, CreateControlNoSRU or either FindControlNo runs, because they read
 * dataList.Count directly. A value that arrives for a key already present is added to the stored
 * value.
 */
using CoreCommonTypes;
using CoreSharedResources;
using CoreUtilities;

using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace CoreImportExport.SIE
{
    public class SieImport
    {
        /// <summary>
        /// Every string field starts empty and every list starts empty, except dataList and
        /// sruArray, which stay null until CreateEmptyDataList or CreateDataList and
        /// CreateImportArray build them. formNo, multNo, oldName and oldPersonNo are not set here,
        /// so they begin as null or 0.
        /// </summary>
        public SieImport()
        {
            name = "";
            personNo = "";
            contact = "";
            street = "";
            zipCode = "";
            city = "";
            telephoneNo = "";
            year = "";
            lastYear = "";
            nameSet = false;
            personNoSet = false;
            yearSet = false;
            lastYearSet = false;
            doRound = true;
            newPersonNo = false;


            sruList = new ArrayList();
            dataList = null;
            sruArray = null;
            sieTyp = "";
            saete = "";
            SRUformNo = new List<string>();
            SRUmultNo = new List<long>();
            personNoList = new List<string>();
            nameList = new List<string>();
        }

        /// <summary>
        /// Records a person number and name as a pair. A pair counts as present only when both
        /// strings match at the same index. Returns the index of a newly appended pair, or -1 when
        /// the pair already existed, so -1 means "already known" and not failure.
        /// </summary>
        public int SetPersonNoAndNameList(string aPersonNo, string aName)
        {
            bool found = false;
            int setPlace = -1;

            // SetPersonNoList and SetNameList can each grow one list alone, so the two lists may
            // differ in length; only indexes valid in both are compared.
            int listMax = (int)CTMath.MinValue(personNoList.Count, nameList.Count);
            for(int i = 0; i < listMax && !found; i++)
            {
                if(aPersonNo == personNoList[i] && aName == nameList[i])
                {
                    found = true;
                }
            }

            if(!found)
            {
                personNoList.Add(aPersonNo);
                nameList.Add(aName);
                setPlace = personNoList.Count - 1;
                found = true;
            }

            return setPlace;
        }

        /// <summary>
        /// Appends the person number if it is not already present. Returns its new index, or -1 for
        /// a duplicate.
        /// </summary>
        public int SetPersonNoList(string aPersonNo)
        {
            bool found = false;
            int setPlace = -1;

            for(int i = 0;i < personNoList.Count && !found; i++)
            {
                if(aPersonNo == personNoList[i])
                {
                    found = true;
                }
            }

            if(!found)
            {
                personNoList.Add(aPersonNo);
                setPlace = personNoList.Count - 1;
                found = true;
            }

            return setPlace;
        }

        /// <summary>
        /// Appends the name if it is not already present. Returns its new index, or -1 for a
        /// duplicate; matching is exact and case-sensitive.
        /// </summary>
        public int SetNameList(string aName)
        {
            bool found = false;
            int setPlace = -1;

            for(int i = 0;i < nameList.Count && !found; i++)
            {
                if(aName == nameList[i])
                {
                    found = true;
                }
            }

            if(!found)
            {
                nameList.Add(aName);
                setPlace = nameList.Count - 1;
                found = true;
            }

            return setPlace;
        }

        /// <summary>
        /// Counts instances of each form. SRUformNo and SRUmultNo are parallel lists and must stay
        /// the same length. A new form starts at 1. A known form's count rises by one only when
        /// isMultiple is true, so a single-instance form keeps count 1 and every later block reuses
        /// instance 1. Returns the form's index in both lists; the parser reads formNo and multNo
        /// from that index. Example: "K4" seen three times gives counts 1, 2, 3.
        /// </summary>
        public int SetSRUMultNoFormNo(string aFormNo, bool isMultiple)
        {
            bool found = false;
            int setPlace = -1;

            for(int i = 0;i < SRUformNo.Count && !found; i++)
            {
                if(aFormNo == SRUformNo[i])
                {
                    found = true;
                    if(isMultiple)
                    {
                        SRUmultNo[i] = SRUmultNo[i] +1;
                    }
                    else
                    {
                        SRUmultNo[i] = SRUmultNo[i];
                    }
                    setPlace = i;
                }
            }

            if(!found)
            {
                SRUformNo.Add(aFormNo);
                SRUmultNo.Add(1);
                setPlace = SRUformNo.Count -1;
                found = true;
            }

            return setPlace;
        }

        /// <summary>
        /// Maps an SRU form identifier to the internal form code. The INK forms drop "INK" and put
        /// R first for R variants (INK2R gives R2), MB gives MOMS, and most K, N and T codes map to
        /// themselves. An unlisted identifier gives "", which IsMultiple then treats as a multiple
        /// form.
        /// </summary>
        public string GetFormNofromSRU(string aformNo)
        {
            if(aformNo == "INK2S")
            {
                return "2S";
            }
            else if(aformNo == "INK2R")
            {
                return "R2";
            }
            else if(aformNo == "BAS")
            {
                return "BAS";
            }
            else if(aformNo == "INK3S")
            {
                return "3S";
            }
            else if(aformNo == "INK3R")
            {
                return "R3";
            }
            else if(aformNo == "INK3SU")
            {
                return "3SU";
            }
            else if(aformNo == "INK3K")
            {
                return "3K";
            }
            else if(aformNo == "INK4S")
            {
                return "4S";
            }
            else if(aformNo == "INK4R")
            {
                return "R4";
            }
            else if(aformNo == "INK4DU")
            {
                return "4DU";
            }
            else if(aformNo == "MB")
            {
                return "MOMS";
            }
            else if(aformNo == "NE")
            {
                return "NE";
            }
            else if(aformNo == "NEA")
            {
                return "NEA";
            }
            else if(aformNo == "N3A")
            {
                return "N3A";
            }
            else if(aformNo == "N4")
            {
                return "N4";
            }
            else if(aformNo == "N3B")
            {
                return "N3B";
            }
            else if(aformNo == "N6")
            {
                return "N6";
            }
            else if(aformNo == "N7")
            {
                return "N7";
            }
            else if(aformNo == "N8")
            {
                return "N8";
            }
            else if(aformNo == "K2")
            {
                return "K2";
            }
            else if(aformNo == "K4")
            {
                return "K4";
            }
            else if(aformNo == "K5")
            {
                return "K5";
            }
            else if(aformNo == "K6")
            {
                return "K6";
            }
            else if(aformNo == "K7")
            {
                return "K7";
            }
            else if(aformNo == "K8")
            {
                return "K8";
            }
            else if(aformNo == "K9")
            {
                return "K9";
            }
            else if(aformNo == "K10")
            {
                return "K10";
            }
            else if(aformNo == "K10A")
            {
                return "K10A";
            }
            else if(aformNo == "K12")
            {
                return "K12";
            }
            else if(aformNo == "K13")
            {
                return "K13";
            }
            else if(aformNo == "K15A")
            {
                return "K15A";
            }
            else if(aformNo == "K15B")
            {
                return "K15B";
            }
            else if(aformNo == "BAS")
            {
                return "2005";
            }
            else if(aformNo == "T1")
            {
                return "T1";
            }
            else if(aformNo == "T2")
            {
                return "T2";
            }
            return "";
        }

        /// <summary>
        /// Returns false for NE and for the 2, 3 and 4 family codes, with or without the P4 suffix,
        /// so these forms keep a single instance. Every other code returns true, including "".
        /// </summary>
        public bool IsMultiple(string aformNo)
        {
            switch(aformNo)
            {
                case "NE":
                case "2":
                case "2P4":
                case "2S":
                case "2SP4":
                case "R2":
                case "R2P4":
                case "3":
                case "3P4":
                case "3K":
                case "3KP4":
                case "R3":
                case "R3P4":
                case "3SU":
                case "3SUP4":
                case "4":
                case "4P4":
                case "4S":
                case "4SP4":
                case "R4":
                case "R4P4":
                    return false;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Linear search for an entry that matches both the account and the SRU number; returns the
        /// first match or null. The loop also ends at the first element that is not an Sru. Passing
        /// 0 as aSruNo finds entries created by CreateKontoNo(long, double), which store SRU number
        /// 0.
        /// </summary>
        public Sru FindKontoNo(long aKontoNo, long aSruNo)
        {
            Sru tSru = null;
            int i;

            if (sruList.Count > 0)
            {
                i = 0;
                tSru = sruList[i] as Sru;
                while (tSru != null && i < sruList.Count)
                {
                    if ((aKontoNo == tSru.kontoNo) && (aSruNo == tSru.sruNo))
                    {
                        return(tSru);
                    }
                    i++;
                    if (i < sruList.Count)
                    {
                        tSru = sruList[i] as Sru;
                        
                    }
                }
                return(null);
            }
            else
            {
                return(null);
            }
        }

        /// <summary>
        /// If the account already has an entry with SRU number 0, that entry takes aSruNo first.
        /// The second lookup then finds it, so no duplicate is appended. Example: after
        /// CreateKontoNo(1930, 500.0), a call with SRU number 7281 turns (1930, 0, 500) into (1930,
        /// 7281, 500). With no earlier entry, a new one with value 0.0 is added.
        /// </summary>
        public Sru CreateKontoNo(long aKontoNo, long aSruNo)
        {
            Sru tSru;
            tSru = FindKontoNo(aKontoNo, 0);
            if (tSru != null)
            {
                tSru.sruNo = aSruNo;
            }
            tSru = FindKontoNo(aKontoNo, aSruNo);
            if (tSru == null)
            {
                tSru = new Sru(aKontoNo, aSruNo, 0.0);
                if (tSru != null)
                {
                    sruList.Add(tSru);
                }
            }
            return(tSru);
        }

        /// <summary>
        /// Writes aValue to every entry with this account, whatever its SRU number, and returns the
        /// first such entry. When the account is absent it appends an entry with SRU number 0,
        /// which the other overload can later fill in.
        /// </summary>
        public Sru CreateKontoNo(long aKontoNo, double aValue)
        {
            Sru tSru;
            Sru newtSru = null;

            int i;
            if (sruList.Count > 0)
            {
                i = 0;
                tSru = sruList[i] as Sru;
                while (tSru != null && i < sruList.Count)
                {
                    if (aKontoNo == tSru.kontoNo)
                    {
                        tSru.value = aValue;
                        if (newtSru == null)
                        {
                            newtSru = tSru;
                        }
                    }
                    i++;
                    if (i < sruList.Count)
                    {
                        tSru = sruList[i] as Sru;
                        
                    }
                }
            }
            if (newtSru == null)
            {
                newtSru = new Sru(aKontoNo, 0, aValue);
                if (newtSru != null)
                {
                    sruList.Add(newtSru);
                }
            }
            return(newtSru);
        }

        /// <summary>
        /// Keyed by the control number string together with the current multNo, so repeated fields
        /// in the same form instance are summed while each instance of a multiple form keeps its
        /// own entry. aText is stored only when the entry is created.
        /// </summary>
        public DataSRU CreateControlNoSRU(string aControlNo, double aValue, string aText)
        {
            DataSRU tData;

            tData = FindControlNo(aControlNo, multNo);
            if (tData != null)
            {
                tData.value = tData.value + aValue;
            }
            else
            {
                tData = new DataSRU(aControlNo, multNo, aValue, aText, 0, 0);
                if (tData != null)
                {
                    dataList.Add(tData);
                }
            }
            return(tData);
        }

        /// <summary>
        /// The sign is normalised before the lookup. Example: -1500 with value 200 becomes 1500
        /// with -200, and 1000001500 with 200 also becomes 1500 with -200. -1000001500 passes both
        /// steps, so its value is negated twice. The lookup uses the control number alone; multNo
        /// is only stored on new entries.
        /// </summary>
        public Data CreateControlNo(long aControlNo, double aValue)
        {
            Data tData;

            if (aControlNo < 0)
            {
                aControlNo = -aControlNo;
                aValue = -aValue;
            }
            if (aControlNo > 1000000000)
            {
                aControlNo -= 1000000000;
                aValue = -aValue;
            }
            tData = FindControlNo(aControlNo);
            if (tData != null)
            {
                tData.value = tData.value + aValue;
            }
            else
            {
                tData = new Data(aControlNo, multNo, aValue, "", 0, 0);
                if (tData != null)
                {
                    dataList.Add(tData);
                }
            }
            return(tData);
        }

        public bool CreateImportArray(string aFileName)
        {
            StreamReader file;

            bool returnValue = false;

            string tFileName;
            // Builds the resource path as "_" + aFileName + ".pg1" under Resources\SRU; for "R2_k"
            // the file is "_R2_k.pg1". If the file does not exist, the method returns false and
            // leaves the previous sruArray in place.
            tFileName = ApplicationRoot.ApplicationPath + @"\Resources\SRU\" + "_" + aFileName + ".pg1";
            if(System.IO.File.Exists(tFileName))
            {
                if (sruArray != null)
                {
                    sruArray = null;
                }
                // Each successful load replaces the table, so the lookups only ever search the
                // most recently loaded form.
                sruArray = new ArrayList();
                if (sruArray != null)
                {
                    file = new StreamReader(FileUtilities.DecryptFile(tFileName));
                    string line = file.ReadLine();
                    string s = line;
                    while(line != null)
                    {
                        // Only non-empty lines that contain "=" are kept. The full line is stored
                        // as read, and the lookup methods parse it themselves.
                        if(line.Length != 0 && line.Contains("="))
                        {
                            s = line.Replace(";", "");
                            s = s.Substring((s.IndexOf("=")+1));
                            if(s.Contains(":"))
                            {
                               s = s.Substring(0,s.IndexOf(":"));
                            }
                            if(s.Contains("-"))
                            {
                                s = s.Replace("-", "");
                            }
                            s = s.Trim();
                            sruArray.Add(line);
                        }
                        line = file.ReadLine();
                    }
                    file.Close();
                    returnValue = true;
                }
            }
            return(returnValue);
        }

        /// <summary>
        /// Creates the list only when it is missing, so values gathered by earlier value lines
        /// survive repeated calls. Always returns true.
        /// </summary>
        public bool CreateEmptyDataList()
        {
            if (dataList == null)
            {
                dataList = new ArrayList();
            }
            return true;
        }

        /// <summary>
        /// Rebuilds dataList from sruList. Each entry's SRU number is mapped through sruArray to a
        /// control number, and its value is summed through CreateControlNo, so accounts that share
        /// an SRU number add up. An unmapped SRU number becomes control number 0. Returns false and
        /// leaves dataList untouched when sruArray is null or sruList is empty.
        /// </summary>
        public bool CreateDataList()
        {
            bool returnValue = false;
            long sruNo;
            double aValue;
            int i;
            Sru tSru;
            if (sruArray != null && sruList != null && sruList.Count > 0)
            {
                dataList = new ArrayList();
                if (dataList != null)
                {
                    i = 0;
                    tSru = sruList[i] as Sru;
                    while (tSru != null && i < sruList.Count)
                    {
                        sruNo = tSru.sruNo;
                        aValue = tSru.value;
                        long newControlNo1 = 0;
                        newControlNo1 = SruNoToConrolNo(sruNo);
                        CreateControlNo(newControlNo1, aValue);
                        returnValue = true;
                        i++;
                        if (i < sruList.Count)
                        {
                            tSru = sruList[i] as Sru;
                            
                        }
                    }
                }
            }
            return(returnValue);
        }

        /// <summary>
        /// Linear search by control number string and instance number; returns null when nothing
        /// matches. A null dataList makes the Count read throw.
        /// </summary>
        public DataSRU FindControlNo(string aControlNo, long aMultNo)
        {
            DataSRU tData;
            int i;

            i = 0;

            if (dataList.Count > 0)
            {
                tData = dataList[i] as DataSRU;

                while (tData != null && i < dataList.Count)
                {
                    if (aControlNo == tData.controlNo && aMultNo == tData.multNo)
                    {
                        return(tData);
                    }
                    i++;
                    if (i < dataList.Count)
                    {
                        tData = (DataSRU)dataList[i];
                    }
                }
            }
            return(null);
        }

        /// <summary>
        /// Matches on the control number alone, so it returns the first entry for that number
        /// whatever its instance.
        /// </summary>
        public Data FindControlNo(long aControlNo)
        {
            Data tData;
            int i;

            i = 0;

            if (dataList.Count > 0)
            {
                tData = dataList[i] as Data;

                while (tData != null && i < dataList.Count)
                {
                    if (aControlNo == tData.controlNo )
                    {
                        return(tData);
                    }
                    i++;
                    if (i < dataList.Count)
                    {
                        
                        tData = (Data)dataList[i];
                    }
                }
            }
            return(null);
        }

        /// <summary>
        /// Returns the number between the first "D" in the line and the "=", taken from the first
        /// SRUKOD line that is not marked SIEONLY and that contains ControlNo. ControlNo is matched
        /// as a substring anywhere in the line. Returns 0 when nothing matches; long.Parse throws
        /// on non-numeric text.
        /// </summary>
        public long ControlNoToSruNo(string ControlNo)
        {
            string s;


            if (sruArray != null)
            {
                s = "";
                for (int i = 0; i < sruArray.Count; i++)
                {
                    s = sruArray[i].ToString();
                    if (s.Contains("=") &&  s.Contains("SRUKOD") && !s.Contains("SIEONLY") &&s.Contains(ControlNo))
                    {
                        return long.Parse(s.Substring(s.IndexOf("D")+1, s.IndexOf("=") - (s.IndexOf("D")+1)).Trim());
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Finds the SRUKOD line whose number between the first "D" and the "=" equals aSruNo. The
        /// text after "=" then has ";" removed and is cut at ":". Example: "SRUKOD 7281=1500:A;"
        /// gives 1500. Returns 0 when no line matches.
        /// </summary>
        public long SruNoToConrolNo(long aSruNo)
        {
            string s;

            if (sruArray != null)
            {
                s = "";
                for (int i = 0; i < sruArray.Count; i++)
                {
                    s = sruArray[i].ToString();
                    if (s.Contains("=") && s.Contains("SRUKOD") && s.Substring(s.IndexOf("D") + 1, s.IndexOf("=") - (s.IndexOf("D") + 1)).Trim() == aSruNo.ToString())
                    {
                        s = s.Replace(";", "");
                        s = s.Substring(s.IndexOf("=") + 1);
                        if(s.Contains(":"))
                        {
                            s = s.Substring(0, s.IndexOf(":"));
                        }
                        return long.Parse(s.Trim());
                        
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Same search as SruNoToConrolNo, but the result stays a string, so the control number may
        /// be non-numeric. The parser uses it as the DataSRU key. Returns "0" when no line matches.
        /// </summary>
        public string SruNoToConrolNoString(long aSruNo)
        {
            string s;

            if (sruArray != null)
            {
                s = "";
                for (int i = 0; i < sruArray.Count; i++)
                {
                    s = sruArray[i].ToString();
                    if (s.Contains("=") && s.Contains("SRUKOD") && s.Substring(s.IndexOf("D") + 1, s.IndexOf("=") - (s.IndexOf("D") + 1)).Trim() == aSruNo.ToString())
                    {
                        s = s.Replace(";", "");
                        s = s.Substring(s.IndexOf("=") + 1);
                        if (s.Contains(":"))
                        {
                            s = s.Substring(0, s.IndexOf(":"));
                        }
                        return s.Trim();
                        
                    }
                }
            }
            return "0";
        }

        public void SetYear(double aYear1, double aYear2)
        {
            // Formatted with the current culture; 20230101 and 20231231 give "20230101-20231231".
            year = aYear1.ToString() + "-" + aYear2.ToString();
            yearSet = true;
        }

        public void SetLastYear(double aYear1, double aYear2)
        {
            lastYear = aYear1.ToString() + "-" + aYear2.ToString();
            lastYearSet = true;
        }

        /// <summary>
        /// The length tests use the untrimmed input, so leading spaces count toward the 7. A longer
        /// input returns its first 7 trimmed characters, an input of exactly 7 is returned
        /// unchanged, and a shorter one gives "".
        /// </summary>
        public string ExtractZipCode(string s)
        {
            if(s.Length > 7)
            {
                return s.Trim().Substring(0, 7);
            }
            
            if(s.Length == 7)
            {
                return s;
            }
            return "";
        }

        /// <summary>
        /// Example: "123 45 Umeå" has zip "123 45 " (7 characters), so the city is "Umeå". An input
        /// with no 7-character zip gives "".
        /// </summary>
        public string ExtractCity(string s)
        {
            if(ExtractZipCode(s).Length == 7)
            {
                return(s.Substring(7)).Trim();
            }
            return "";
        }

        /// <summary>
        /// Derives a form code from personNo. A third character of 0 or 1 gives "NE" before the
        /// prefix is checked, so "550..." is still NE. The prefix 55 gives "R2", 91 to 99 gives
        /// "4", and anything else gives "NE". Example: "556677-1234" has third digit 6 and prefix
        /// 55, so the result is "R2". An empty personNo gives "".
        /// </summary>
        public string ToFormId()
        {
            if(personNo != "")
            {
            	
                string s = personNo.Substring(0, 2);
                
                
                if(personNo.Substring(2, 1) == "0" || personNo.Substring(2, 1) == "1")
                {
                    return "NE";
                }
                if(s == "55")
                {
                    return "R2";
                }
                if(FormatString.StringToLong(s) >= 91 && FormatString.StringToLong(s) <= 99)
                {
                    return "4";
                }
                else
                {
                    return "NE";
                }
            }
            
            return "";
        }

        /// <summary>
        /// Builds "YYMMDD-NNNN". A short date part is padded with zeros on the left. A serial
        /// number is padded with zeros on the left, for example 42 becomes "0042". A serial of 0
        /// ends up as "0000".
        /// </summary>
        public void SetPersonNo(long l1, long l2)
        {
            string s;
            s = FormatString.LongToString(l1);

            //YYMMDD
            while (s.Length < 6)
            {
                s = "0" + s;
            }

            // The serial's sign is dropped; a serial of 10000 or more keeps all its digits, giving
            // more than four.
            l2 = CTMath.AbsValue(l2);
            s += "-";
            string s2 = FormatString.LongToString(l2);
            if (l2 < 1000 && l2 > 99)
            {
                s2 = "0" + s2;
            }
            else if (l2 < 100 && l2 > 9)
            {
                s2 = "00" + s2;
            }
            else if (l2 < 10 && l2 > 0)
            {
                s2 = "000" + s2;
            }
            while (s2.Length < 4)
            {
                s2 += "0";
            }

            s += s2;
            // When the number changes, the previous non-empty number moves to oldPersonNo and
            // newPersonNo becomes true; this method never clears newPersonNo.
            if (personNo != s)
            {
                if (personNo != "")
                {

                    oldPersonNo = personNo;
                }
                newPersonNo = true;
            }
            personNo = s;
            personNoSet = true;
        }

        public void SetName(string aName)
        {
            // Compares against oldPersonNo, which SetPersonNo updates, so SetPersonNo must run
            // first for the recorded pair to carry the right number. Duplicate pairs are filtered
            // in SetPersonNoAndNameList.
            if(name != aName || personNo != oldPersonNo)
            {
                SetPersonNoAndNameList(personNo, aName);
            }
            name = aName;
            nameSet = true;
        }

        /// <summary>
        /// formNo and multNo describe the current form block; the parser sets them at each form
        /// header, and the value methods read multNo.
        /// </summary>
        public string formNo { get; set; }
        public long multNo { get; set; }
        public string name { get; set; }
        public string personNo { get; set; }
        public string contact { get; set; }
        public string street { get; set; }
        public string zipCode { get; set; }
        public string city { get; set; }
        public string telephoneNo { get; set; }
        public string year { get; set; }
        public string lastYear { get; set; }
        public bool nameSet { get; set; }
        public bool personNoSet { get; set; }
        public bool yearSet { get; set; }
        public bool lastYearSet { get; set; }
        public bool doRound { get; set; }
        public bool newPersonNo { get; set; }
        /// <summary>
        /// sruList holds Sru entries, dataList holds Data or DataSRU entries, and sruArray holds
        /// the raw mapping lines from CreateImportArray.
        /// </summary>
        public ArrayList sruList { get; set; }
        public ArrayList dataList { get; set; }
        public ArrayList sruArray { get; set; }
        public List<string> SRUformNo { get; set; }
        public List<long> SRUmultNo { get; set; }
        public List<string> personNoList { get; set; }
        public List<string> nameList { get; set; }
        public string oldName { get; set; }
        public string oldPersonNo { get; set; }
        public string sieTyp { get; set; }
        public string saete { get; set; }
    }
}
