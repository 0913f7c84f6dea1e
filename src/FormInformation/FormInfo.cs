/*
 * Describes the tax forms of the application and decides how forms attach to one another. A table
 * of worksheet names and form numbers is built when the object is created, and the name, number
 * and index lookups scan it in insertion order. Switch tables sort each form number into a series
 * and sub-series, and from that choose tab IDs, tab visibility, multiplicity, labels and barcode
 * strings. GetFatherFormNo picks the parent for a form being connected under a main form. It reads
 * which forms exist from the WinSkattMain.Instance singleton and, where more than one parent fits,
 * asks the user through QuickMessage dialogs. The table must be filled before any lookup, which
 * the constructor does.
 */
using System;
using System.Collections.Generic;
using CoreSharedResources.Dialogs;
using CoreInfo;
using WinSkattMainClass;
using CoreFormModel;
 

namespace FormInformation
{
    /// <summary>
    /// Concrete CoreInfo for this form set. Every override answers from fixed tables or from the
    /// form model reached through WinSkattMain.Instance. None of them takes a lock or caches
    /// results.
    /// </summary>
    public class FormInfo : CoreInfo.CoreInfo
    {
        /// <summary>
        /// Caption of every QuickMessage dialog shown by the connect helpers below, except
        /// ConnectBar, which passes an empty caption.
        /// </summary>
        private const string MessageCaption = "BL Skatt 2017.7.103";

        /// <summary>
        /// Each entry is a two-element array: [0] is the worksheet name and [1] is the form number
        /// as a decimal string, parsed on every lookup. Lookups take the first match in list order,
        /// so position matters. InitializeWorksheetList replaces this initial empty list.
        /// </summary>
        private List<string[]> worksheetList = new List<string[]>();

        /// <summary>
        /// Period codes. This class compares periods as plain strings such as "P4"
        /// (GetPeriodFormNo, GetFatherFormNo) and does not use this enum itself.
        /// </summary>
        public enum Period
        {
            P1,
            P2,
            P3,
            P4
        }

        /// <summary>
        /// Series returned as a long by GetSerie and cast back by MultOK, IsTabHidden and the
        /// tab-ID methods. GetSerie here never yields DIALOGFORM, but the switches still give it a
        /// result.
        /// </summary>
        public enum Serie
        {
            DIALOGS,
            FORMS,
            GENERALFORMS,
            SPECIALFORMS,
            DIALOGFORM
        }

        /// <summary>
        /// Sub-series returned by the static GetSubSerie. Any form not listed there falls into
        /// SERIE_1.
        /// </summary>
        public enum SubSerie
        {
            SERIE_1,
            SERIE_2,
            SERIE_3,
            SERIE_4,
            SERIE_5
        }

        /// <summary>
        /// Fills the worksheet table at construction so that GetWorksheetNo, GetWorksheetName and
        /// GetWorksheetIndex work as soon as the object exists.
        /// </summary>
        public FormInfo()
        {
            InitializeWorksheetList();
        }


        /// <summary>
        /// Returns false for every form number; no form in this set is treated as XBRL.
        /// </summary>
        public override bool IsXBRL(long formNo)
        {
            return false;
        }

        /// <summary>
        /// Nothing in this program asks for it, and no form is marked as a shortcut.
        /// </summary>
        public override bool IsShortcutValid(long formNo)
        {
            return false;
        }

        /// <summary>
        /// Resolves the name to a form number through GetWorksheetNo and maps chosen numbers to
        /// display labels. Period-4 variants share the base label: "P_2P4" gives 182, which gives
        /// "2". A name missing from the table gives 0 and falls to the default branch.
        /// </summary>
        public override string GetVisualFormName(string name)
        {
            switch (GetWorksheetNo(name))
            {
                case 182: return "2";
                case 183: return "R2";
                case 216: return "2S";
                case 214: return "3";
                case 212: return "3S";
                case 194: return "R3";
                case 213: return "3K";
                case 215: return "3SU";
                case 217: return "4";
                case 218: return "4S";
                case 219: return "R4";
                case 221: return "4DU";
                case 241: return "N3B";
                case 242: return "N4";
                case 222: return "N7";
                case 223: return "N8";
                case 547: return "BAAb";
                case 846: return "DEB.F";
                case 770: return "Lönekrav";
                case 780: return "Utdelningsutrymme besk.år 2017";
                case 784: return "Utdelningsutrymme besk.år 2018";
                case 750: return "Aktuell portfölj";
                case 125: return "Användarinfo";
                case 142: return "Följebrev";
                // Four checklist forms (143, 144, 146, 147) share one label, so the label alone
                // cannot tell them apart.
                case 143:
                case 144:
                case 146:
                case 147:
                    return "Checklista";
                case 170: return "MOMSD";
                case 759: return "Skatteanalys";
                // Strips the first two characters, normally the "P_" prefix, so "P_K10" becomes
                // "K10". Names of two characters or fewer give "". A null name passes the lookup
                // (it matches nothing) but throws here on Length.
                default:
                    return name.Length > 2 ? name.Substring(2) : "";
            }
        }

        /// <summary>
        /// Returns the name column in table order as a new list, so the caller can change it
        /// without touching worksheetList.
        /// </summary>
        public override List<string> GetWorksheetNameList()
        {

            List<string> retList = new List<string>();

            // Walks by index in table order, so the result order matches GetWorksheetIndex.
            for (int n = 0; n < worksheetList.Count; n++)
            {
                retList.Add(worksheetList[n][0]);
            }


            return retList;
        }

        /// <summary>
        /// Builds the name to number table from scratch. Assigning a new list first means a second
        /// call resets the table rather than appending duplicates. The numbers are the keys used by
        /// every switch in this class, and the entries ending in P4 are the period-4 twins that
        /// GetPeriodFormNo maps to and from.
        /// </summary>
        public override void InitializeWorksheetList()
        {
            worksheetList = new List<string[]>();

            worksheetList.Add(new[] { "P_FR", "265" });
            worksheetList.Add(new[] { "P_KL", "535" });
            worksheetList.Add(new[] { "P_RU", "266" });
            worksheetList.Add(new[] { "P_1", "102" });
            worksheetList.Add(new[] { "P_1M", "103" });
            worksheetList.Add(new[] { "P_2", "135" });
            worksheetList.Add(new[] { "P_R2", "136" });
            worksheetList.Add(new[] { "P_2S", "137" });
            worksheetList.Add(new[] { "P_3", "190" });
            worksheetList.Add(new[] { "P_R3", "191" });
            worksheetList.Add(new[] { "P_3S", "202" });
            worksheetList.Add(new[] { "P_3K", "203" });
            worksheetList.Add(new[] { "P_3SU", "204" });
            worksheetList.Add(new[] { "P_4", "140" });
            worksheetList.Add(new[] { "P_R4", "141" });
            worksheetList.Add(new[] { "P_4S", "209" });
            worksheetList.Add(new[] { "P_4DU", "145" });
            // Period-4 block: each of these numbers pairs with a base form above, such as P_2 135
            // with P_2P4 182 and P_3 190 with P_3P4 214, and GetPeriodFormNo converts between
            // them.
            worksheetList.Add(new[] { "P_2P4", "182" });
            worksheetList.Add(new[] { "P_R2P4", "183" });
            worksheetList.Add(new[] { "P_2SP4", "216" });
            worksheetList.Add(new[] { "P_4P4", "217" });
            worksheetList.Add(new[] { "P_R4P4", "219" });
            worksheetList.Add(new[] { "P_4SP4", "218" });
            worksheetList.Add(new[] { "P_4DUP4", "221" });
            worksheetList.Add(new[] { "P_3P4", "214" });
            worksheetList.Add(new[] { "P_R3P4", "194" });
            worksheetList.Add(new[] { "P_3SP4", "212" });
            worksheetList.Add(new[] { "P_3KP4", "213" });
            worksheetList.Add(new[] { "P_3SUP4", "215" });
            worksheetList.Add(new[] { "P_K2", "240" });
            worksheetList.Add(new[] { "P_K4", "225" });
            worksheetList.Add(new[] { "P_K4DIALOG", "226" });
            worksheetList.Add(new[] { "P_K5", "180" });
            worksheetList.Add(new[] { "P_K6", "195" });
            worksheetList.Add(new[] { "P_K7", "115" });
            worksheetList.Add(new[] { "P_K8", "245" });
            worksheetList.Add(new[] { "P_K10", "205" });
            worksheetList.Add(new[] { "P_K10M", "211" });
            worksheetList.Add(new[] { "P_K10A", "207" });
            worksheetList.Add(new[] { "P_K11", "249" });
            worksheetList.Add(new[] { "P_K12", "206" });
            worksheetList.Add(new[] { "P_K13", "227" });
            worksheetList.Add(new[] { "P_K15A", "120" });
            worksheetList.Add(new[] { "P_K15B", "210" });
            worksheetList.Add(new[] { "P_2110B", "208" });
            worksheetList.Add(new[] { "P_2191", "198" });
            worksheetList.Add(new[] { "P_2192", "199" });
            worksheetList.Add(new[] { "P_2197", "181" });
            worksheetList.Add(new[] { "P_2198", "228" });
            worksheetList.Add(new[] { "P_2199", "110" });
            worksheetList.Add(new[] { "P_NE", "187" });
            worksheetList.Add(new[] { "P_NEA", "188" });
            worksheetList.Add(new[] { "P_2150", "354" });
            worksheetList.Add(new[] { "P_N3A", "196" });
            worksheetList.Add(new[] { "P_N3B", "197" });
            worksheetList.Add(new[] { "P_N4", "250" });
            worksheetList.Add(new[] { "P_N7", "186" });
            worksheetList.Add(new[] { "P_N8", "189" });
            // Second period-4 block, for the N forms: 197 pairs with 241, 250 with 242, 186 with
            // 222, and 189 with 223.
            worksheetList.Add(new[] { "P_N3BP4", "241" });
            worksheetList.Add(new[] { "P_N4P4", "242" });
            worksheetList.Add(new[] { "P_N7P4", "222" });
            worksheetList.Add(new[] { "P_N8P4", "223" });
            worksheetList.Add(new[] { "P_2196", "184" });
            worksheetList.Add(new[] { "P_T1", "235" });
            worksheetList.Add(new[] { "P_T2", "220" });
            worksheetList.Add(new[] { "P_1110J", "510" });
            worksheetList.Add(new[] { "P_1110R", "515" });
            worksheetList.Add(new[] { "P_1150", "525" });
            worksheetList.Add(new[] { "P_1200", "500" });
            worksheetList.Add(new[] { "P_1200F", "526" });
            worksheetList.Add(new[] { "P_1200IF", "527" });
            worksheetList.Add(new[] { "P_1200R", "501" });
            worksheetList.Add(new[] { "P_1212", "505" });
            worksheetList.Add(new[] { "P_1233", "330" });
            worksheetList.Add(new[] { "P_BAA", "545" });
            worksheetList.Add(new[] { "P_BAAB", "547" });
            worksheetList.Add(new[] { "P_BAAHB", "548" });
            worksheetList.Add(new[] { "P_BAT", "272" });
            worksheetList.Add(new[] { "P_BSA", "270" });
            worksheetList.Add(new[] { "P_BAR", "546" });
            worksheetList.Add(new[] { "P_BSU", "820" });
            worksheetList.Add(new[] { "P_BK10", "620" });
            worksheetList.Add(new[] { "P_BFU", "613" });
            worksheetList.Add(new[] { "P_BIA", "614" });
            worksheetList.Add(new[] { "P_BNE", "647" });
            worksheetList.Add(new[] { "P_BRE", "185" });
            worksheetList.Add(new[] { "P_FN6", "590" });
            worksheetList.Add(new[] { "P_BN6", "585" });
            worksheetList.Add(new[] { "P_BR", "586" });
            worksheetList.Add(new[] { "P_BJA", "630" });
            worksheetList.Add(new[] { "P_BRN", "589" });
            worksheetList.Add(new[] { "P_BPF", "730" });
            worksheetList.Add(new[] { "P_BPFAB", "830" });
            worksheetList.Add(new[] { "P_BPBF", "604" });
            worksheetList.Add(new[] { "P_QUADETIX", "595" });
            worksheetList.Add(new[] { "P_BPN", "650" });
            worksheetList.Add(new[] { "P_BBLS", "660" });
            worksheetList.Add(new[] { "P_BPR", "618" });
            worksheetList.Add(new[] { "P_BJB", "530" });
            worksheetList.Add(new[] { "P_BPJ", "616" });
            worksheetList.Add(new[] { "P_BSK", "555" });
            worksheetList.Add(new[] { "P_BSKA", "970" });
            worksheetList.Add(new[] { "P_BBF", "700" });
            worksheetList.Add(new[] { "P_BDF", "710" });
            worksheetList.Add(new[] { "P_ARSMOMS", "170" });
            worksheetList.Add(new[] { "P_BSLUT", "591" });
            worksheetList.Add(new[] { "P_BUFH", "565" });
            worksheetList.Add(new[] { "P_BUFI", "575" });
            worksheetList.Add(new[] { "P_BUFL", "570" });
            worksheetList.Add(new[] { "P_BUFS", "560" });
            worksheetList.Add(new[] { "P_SB1", "540" });
            worksheetList.Add(new[] { "P_SB2", "542" });
            worksheetList.Add(new[] { "P_4305", "400" });
            worksheetList.Add(new[] { "P_4318", "335" });
            worksheetList.Add(new[] { "P_4350", "337" });
            worksheetList.Add(new[] { "P_2010", "350" });
            worksheetList.Add(new[] { "P_2011", "360" });
            worksheetList.Add(new[] { "P_4311", "338" });
            worksheetList.Add(new[] { "P_5319", "387" });
            worksheetList.Add(new[] { "P_4639", "435" });
            worksheetList.Add(new[] { "P_4804", "429" });
            worksheetList.Add(new[] { "P_4805", "430" });
            worksheetList.Add(new[] { "P_4809", "450" });
            worksheetList.Add(new[] { "P_4805NY", "440" });
            worksheetList.Add(new[] { "P_KOMP", "292" });
            worksheetList.Add(new[] { "P_4813", "380" });
            worksheetList.Add(new[] { "P_2703", "382" });
            worksheetList.Add(new[] { "P_2705", "381" });
            worksheetList.Add(new[] { "P_2707", "383" });
            worksheetList.Add(new[] { "P_2600", "384" });
            worksheetList.Add(new[] { "P_2604", "385" });
            worksheetList.Add(new[] { "P_FRI", "386" });
            worksheetList.Add(new[] { "P_6891", "339" });
            worksheetList.Add(new[] { "P_KUSAM", "422" });
            worksheetList.Add(new[] { "P_KU10", "424" });
            worksheetList.Add(new[] { "P_KU20", "420" });
            worksheetList.Add(new[] { "P_KU25", "426" });
            worksheetList.Add(new[] { "P_KU28", "427" });
            worksheetList.Add(new[] { "P_KU31", "423" });
            worksheetList.Add(new[] { "P_2320", "421" });
            worksheetList.Add(new[] { "P_EGEN", "200" });
            worksheetList.Add(new[] { "P_EGEN2", "201" });
            worksheetList.Add(new[] { "P_SKATTEANALYS", "759" });
            worksheetList.Add(new[] { "P_R22", "192" });
            worksheetList.Add(new[] { "P_BERAKNINGSHJALP", "193" });

            worksheetList.Add(new[] { "P_DEBABHB", "846" });
            worksheetList.Add(new[] { "P_DEBFYS", "840" });
            
            worksheetList.Add(new[] { "P_4301", "415" });
            worksheetList.Add(new[] { "P_4302", "411" });
            worksheetList.Add(new[] { "P_4303", "417" });
            worksheetList.Add(new[] { "P_4893", "416" });
            worksheetList.Add(new[] { "P_4313", "409" });
            worksheetList.Add(new[] { "P_4314", "410" });
            worksheetList.Add(new[] { "P_4315", "414" });
            worksheetList.Add(new[] { "P_BN", "661" });


            worksheetList.Add(new[] { "P_4620", "412" });
            worksheetList.Add(new[] { "P_FOLJEBREVREKO", "142" });
            worksheetList.Add(new[] { "P_CHECKLISTAINK1", "143" });
            worksheetList.Add(new[] { "P_CHECKLISTAINK2", "144" });
            worksheetList.Add(new[] { "P_CHECKLISTAINK3", "146" });
            worksheetList.Add(new[] { "P_CHECKLISTAINK4", "147" });
            // Form 1 is the one GetPageName gives four named pages and
            // GetGeneralFormContextPanelName labels; it sits in the GENERALFORMS series.
            worksheetList.Add(new[] { "P_BILAGEHANTERARE", "1" });
            worksheetList.Add(new[] { "P_FTGSBASUPPG", "3" });
            worksheetList.Add(new[] { "P_SRUKONTROLL", "800" });
            worksheetList.Add(new[] { "P_ANTECKNINGAR", "801" });
            worksheetList.Add(new[] { "P_BAKGRUND", "999" });
            worksheetList.Add(new[] { "P_FAABFORANDRING", "773" });
            worksheetList.Add(new[] { "P_ANVANDARINFO", "125" });
            worksheetList.Add(new[] { "P_BSCU", "905" });
            worksheetList.Add(new[] { "P_BSD", "935" });
            worksheetList.Add(new[] { "P_BSNE", "915" });
            worksheetList.Add(new[] { "P_BSNYD", "937" });
            worksheetList.Add(new[] { "P_SSCU", "920" });
            worksheetList.Add(new[] { "P_SSD", "939" });
            worksheetList.Add(new[] { "P_SSNE", "925" });
            worksheetList.Add(new[] { "P_SSNYD", "941" });
            worksheetList.Add(new[] { "P_SBCU", "900" });
            worksheetList.Add(new[] { "P_SBNE", "910" });
            worksheetList.Add(new[] { "P_SBD", "931" });
            worksheetList.Add(new[] { "P_SBNYD", "933" });
            worksheetList.Add(new[] { "P_ACK", "956" });
            worksheetList.Add(new[] { "P_ACKNY", "957" });
            worksheetList.Add(new[] { "P_SBKAPITAL", "987" });
            worksheetList.Add(new[] { "P_BRFAVG", "988" });
            worksheetList.Add(new[] { "P_SLUTLIGSKATT", "989" });

            // These two numbers, 370 and 375, are SPECIALFORMS and SERIE_2 in GetSerie and
            // GetSubSerie, and IsMultiple returns false for them.
            worksheetList.Add(new[] { "P_SHCU", "370" });
            worksheetList.Add(new[] { "P_SHNE", "375" });

            worksheetList.Add(new[] { "P_AKTUELLPORTFOLJ", "750" });
            worksheetList.Add(new[] { "P_LONEKRAV", "770" });
            worksheetList.Add(new[] { "P_FORETAGSLISTA", "771" });
            worksheetList.Add(new[] { "P_UTD", "772" });
            worksheetList.Add(new[] { "P_UTD2", "775" });
            worksheetList.Add(new[] { "P_LON", "774" });
            worksheetList.Add(new[] { "P_UTDELUTRYMME", "780" });
            worksheetList.Add(new[] { "P_UTDELUTRYMME2", "784" });
            worksheetList.Add(new[] { "P_UTD2005", "785" });      

            worksheetList.Add(new[] { "P_KAPITALVINSTFAAB", "786" });
            worksheetList.Add(new[] { "P_KAPITALVINSTFAABNY", "787" });
            worksheetList.Add(new[] { "P_UTSKRKAPVINSTFAAB", "788" });
            worksheetList.Add(new[] { "P_UTSKRKAPVINSTFAABNY", "789" });

            worksheetList.Add(new[] { "P_KORJOURNALSPEC", "850" });
            worksheetList.Add(new[] { "P_DRIVMEDELSFORMAN", "855" });
            worksheetList.Add(new[] { "P_KORJOURNALSAM", "860" });
            worksheetList.Add(new[] { "P_KORJOURNALSPECMIL", "865" });
            // Last entry. Anything appended after it gets the highest index from
            // GetWorksheetIndex.
            worksheetList.Add(new[] { "P_CHKSIE", "802" });
        }

        /// <summary>
        /// Linear scan comparing names with ordinal, case-sensitive string equality. The first
        /// matching row's number is parsed and returned, so "P_K4" gives 225. A name not in the
        /// table gives 0, which the switches here treat as an unknown form.
        /// </summary>
        public override long GetWorksheetNo(string name)
        {
            for (int n = 0; n < worksheetList.Count; n++)
            {
                if (worksheetList[n][0] == name)
                {
                    // Int64.Parse would throw FormatException on a non-numeric number column;
                    // every entry in InitializeWorksheetList is a plain decimal string.
                    return Int64.Parse(worksheetList[n][1]);
                }
            }
            return 0;
        }

        /// <summary>
        /// Reverse lookup: parses each row's number until it equals formNo and returns that row's
        /// name, or "" when none matches. The connect helpers strip "P_" from the result to build
        /// message text.
        /// </summary>
        public override string GetWorksheetName(long formNo)
        {
            for (int n = 0; n < worksheetList.Count; n++)
            {
                if (Int64.Parse(worksheetList[n][1]) == formNo)
                {
                    return worksheetList[n][0];
                }
            }
            return "";
        }

        /// <summary>
        /// Builds a barcode string as code, page, year, a fixed literal and the current period
        /// string, joined by hyphens except between the literal and the period. The year is read
        /// from a field whose ID is the form number times one million plus 989, so form 102 reads
        /// field 102000989. Forms not listed keep an empty code and the default year "26", so the
        /// result then starts with a hyphen.
        /// </summary>
        public override string GetWorkSheetBarCode(long formNo, string page = "1")
        {
            string barCode = "";
            string barcodeYear = "26";
            switch (formNo)
            {
                // Base INK forms read the year field without an instance argument, leaving the
                // choice of instance to GetXField.
                case 102: 
                    barCode = "INK1"; 
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(102000989); 
                    break;
                case 103: 
                    barCode = "INK1M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(103000989);
                    break;

                case 135: 
                    barCode = "INK2M"; 
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(135000989); 
                    break;
                case 136: 
                    barCode = "INK2RM"; 
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(136000989); 
                    break;
                case 137: 
                    barCode = "INK2SM"; 
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(137000989); 
                    break;
                case 140: 
                    barCode = "INK4M"; 
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(140000989); 
                    break;
                case 141: 
                    barCode = "INK4RM"; 
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(141000989); 
                    break;
                // Form 145 and the three below it read the field of the first existing instance
                // returned by GetFirstMultNoInForm.
                case 145: 
                    barCode = "INK4DUM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(145000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(145)); 
                    break;
                case 115:
                    barCode = "K7M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(115000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(115));
                    break;
                case 120:
                    barCode = "K15AM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(120000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(120));
                    break;
                case 220: 
                    barCode = "T2M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(220000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(220));
                    break;

                // Period-4 variants and the INK3 group pass instance 1 explicitly, so a later
                // instance's year field is never consulted.
                case 182:
                    barCode = "INK2M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(182000989, 1);
                    break;
                case 183: 
                    barCode = "INK2RM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(183000989, 1);
                    break;
                case 216: 
                    barCode = "INK2SM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(216000989, 1);
                    break;
                case 190:
                    barCode = "INK3M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(190000989, 1);
                    break;
                case 203: 
                    barCode = "INK3KM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(203000989, 1);
                    break;
                case 191: 
                    barCode = "INK3RM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(191000989, 1);
                    break;
                case 202: 
                    barCode = "INK3SM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(202000989, 1);
                    break;
                case 204: 
                    barCode = "INK3SUM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(204000989, 1);
                    break;
                // Different form numbers can share a barcode code: 194 and 191 both give "INK3RM",
                // and 182 and 135 both give "INK2M". Only the year field read differs.
                case 194: 
                    barCode = "INK3RM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(194000989, 1);
                    break;
                case 214: 
                    barCode = "INK3M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(214000989, 1);
                    break;
                case 213: 
                    barCode = "INK3KM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(213000989, 1);
                    break;
                case 212: 
                    barCode = "INK3SM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(212000989, 1);
                    break;
                case 215:
                    barCode = "INK3SUM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(215000989, 1);
                    break;
                case 217: 
                    barCode = "INK4M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(217000989, 1);
                    break;
                case 219: 
                    barCode = "INK4RM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(219000989, 1);
                    break;
                case 209: 
                    barCode = "INK4SM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(209000989, 1);
                    break;
                case 218:
                    barCode = "INK4SM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(218000989, 1);
                    break;
                case 221:
                    barCode = "INK4DUM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(221000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(221));
                    break;
                // From here on, every case reads the year from the first existing instance of its
                // form, as the K, N and T forms above do.
                case 250:
                    barCode = "N4M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(250000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(250));
                    break;
                case 242:
                    barCode = "N4M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(242000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(242));
                    break;
                case 186: 
                    barCode = "N7M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(186000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(186));
                    break;
                case 222: 
                    barCode = "N7M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(222000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(222));
                    break;
                case 189:
                    barCode = "N8M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(189000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(189));
                    break;
                case 223:
                    barCode = "N8M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(223000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(223));
                    break;
                case 196:
                    barCode = "N3AM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(196000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(196));
                    break;
                case 197: 
                    barCode = "N3BM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(197000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(197));
                    break;            
                case 187:
                    barCode = "NEM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(187000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(187));
                    break;
                case 188:
                    barCode = "NEAM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(188000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(188));
                    break;
                case 241:
                    barCode = "N3BM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(241000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(241));
                    break;
                case 240:
                    barCode = "K2M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(240000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(240));
                    break;
                case 225:
                    barCode = "K4M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(225000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(225));
                    break;
                case 180:
                    barCode = "K5M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(180000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(180));
                    break;
                case 195:
                    barCode = "K6M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(195000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(195));
                    break;
                case 245:
                    barCode = "K8M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(245000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(245));
                    break;
                case 205:
                    barCode = "K10M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(205000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(205));
                    break;              
                case 207:
                    barCode = "K10AM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(207000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(207));
                    break;              
                case 211:
                    barCode = "K10M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(211000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(211));
                    break;
                case 206:
                    barCode = "K12M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(206000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(206));
                    break;
                case 227:
                    barCode = "K13M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(227000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(227));
                    break;
                case 210:
                    barCode = "K15BM";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(210000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(210));
                    break;
                case 235:
                    barCode = "T1M";
                    barcodeYear = WinSkattMain.Instance.AnyForm.GetXField(235000989, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(235));
                    break;
            }
            
            
            // Example: form 135, page "1", year field "X" gives "INK2M-1-X-" followed by the fixed
            // literal and the text from WinSkattMain.GetPeriod("", "", false).
            return barCode + "-" + page + "-" + barcodeYear + "-2017" + WinSkattMainClass.WinSkattMain.GetPeriod("", "", false);
        }

        /// <summary>
        /// Converts between a base form and its period-4 twin. With "P4" a base number maps forward
        /// (135 to 182). With any other string, including null or "P1", a twin maps back (182 to
        /// 135). Numbers not in the chosen table come back unchanged, so passing 182 with "P4"
        /// returns 182.
        /// </summary>
        public override long GetPeriodFormNo(long formNo, string period)
        {
            if (period == "P4")
            {
                switch (formNo)
                {                    
                    case 135: 
                        return 182;
                    case 136: 
                        return 183;
                    case 137: 
                        return 216;
                    case 190: 
                        return 214;
                    case 202:
                        return 212;                   
                    case 191: 
                        return 194;
                    case 203: 
                        return 213;
                    case 204: 
                        return 215;
                    case 140: 
                        return 217;
                    case 209: 
                        return 218;
                    case 141: 
                        return 219;
                    case 145: 
                        return 221;
                    case 197: 
                        return 241;
                    case 250: 
                        return 242;
                    case 186: 
                        return 222;
                    case 189: 
                        return 223;
                }    
            }
            else
            {
                // Reverse table. It must stay the exact inverse of the "P4" table above, or a
                // round trip such as 190 to 214 and back to 190 would lose the form.
                switch (formNo)
                {
                    case 182: 
                        return 135;
                    case 183: 
                        return 136;
                    case 216: 
                        return 137;
                    case 214: 
                        return 190;
                    case 212: 
                        return 202;
                    case 194: 
                        return 191;
                    case 213: 
                        return 203;
                    case 215: 
                        return 204;
                    case 217: 
                        return 140;
                    case 218: 
                        return 209;
                    case 219: 
                        return 141;
                    case 221: 
                        return 145;
                    case 241: 
                        return 197;
                    case 242: 
                        return 250;
                    case 222: 
                        return 186;
                    case 223: 
                        return 189;
                }
            }
            return formNo;
        }

        /// <summary>
        /// Position of the first table row whose number equals formNo, or -1 when there is none.
        /// The index depends on the insertion order in InitializeWorksheetList, so reordering that
        /// method changes the results.
        /// </summary>
        public override int GetWorksheetIndex(long formNo)
        {
            for (int n = 0; n < worksheetList.Count; n++)
            {
                if (Int64.Parse(worksheetList[n][1]) == formNo)
                {
                    return n;
                }
            }
            return -1;
        }

        /// <summary>
        /// Every form is reported as portrait.
        /// </summary>
        public override bool LandscapeOrientation(long formNo)
        {
            return false;
        }

        /// <summary>
        /// Chooses the parent of form refFormNo under the main form mainForm; mainForm 0 or any
        /// non-main form takes the default table. On true, refFormNo holds the parent number. The
        /// final fallback sets it to 0 and returns false. Some branches return false while leaving
        /// refFormNo unchanged or as a helper set it, so callers must not read refFormNo after
        /// false.
        /// </summary>
        public override bool GetFatherFormNo(ref long refFormNo, long mainForm=0)
        {
            // The outer cases match the seven numbers IsMainForm accepts: 102, 135, 182, 190, 214,
            // 140 and 217.
            switch (mainForm)
            {
                // Main form 102 (P_1): most K, T and supplement forms attach straight to 102,
                // NE-related forms go to 187, and the rest go through a helper that checks which
                // candidate parents exist.
                case 102:
                    switch (refFormNo)
                    {
                        case 110:
                        case 115:
                        case 120:
                        case 180:
                        case 187:
                        case 195:
                        case 196:
                        case 198:
                        case 199:
                        case 205:
                        case 206:
                        case 207:
                        case 210:
                        case 220:
                        case 222:
                        case 225:
                        case 227:
                        case 235:
                        case 240:
                        case 245:
                        case 249:
                        case 265:
                        case 266:
                        case 354:
                        case 386:
                        case 535:
                        case 560:
                        case 565:
                        case 570:
                        case 575:
                        case 591:
                        case 595:
                            refFormNo = 102;
                            return true;
                        // These attach to 187 (P_NE) without checking that an NE exists.
                        case 185:
                        case 188:
                        case 223:
                            refFormNo = 187;
                            return true;
                        case 181:
                            // 2197 may attach to K5, K6, K7 or K8, with K5 counted. The helper's
                            // result is returned, so true only when exactly one of them exists.
                            return SelectParentFor2197(ref refFormNo, true);
                        case 228:
                            return ConnectToK4(ref refFormNo);
                        case 330:
                        case 505:
                        case 510:
                        case 515:
                        case 525:
                        case 526:
                        case 647:
                            return ConnectToNeOrNea(ref refFormNo);
                        case 414:
                            return ConnectTo4314Or4620(ref refFormNo);
                        case 546:
                            refFormNo = 225;
                            return true;
                        case 585:
                            refFormNo = 185;
                            return true;
                        // Form 590 prefers an existing 585 and otherwise uses 185. Since 585
                        // attaches to 185 and 185 to 187 here, the chain is 590, then 585, then
                        // 185, then 187.
                        case 590:
                            if (FormExists(585))
                                refFormNo = 585;
                            else
                                refFormNo = 185;
                            return true;
                        case 613:
                            return ConnectToFrOrRu(ref refFormNo);
                        case 620:
                            refFormNo = 205;
                            return true;
                        // 650 and 730 can attach to NE or N3A; the helper decides, asking the user
                        // when both exist.
                        case 650:
                        case 730:
                            return ConnectToNeOrN3a(ref refFormNo);
                        case 661:
                            refFormNo = 410;
                            return true;
                    }
                    // Any child not listed under 102 leaves the switch and reaches the fallback,
                    // which clears refFormNo and returns false.
                    break;
                // Main form 135 (P_2): children attach either to 135 itself or to 137 (P_2S),
                // depending on whether a 604 form exists.
                case 135:
                    switch (refFormNo)
                    {
                        case 115:
                        case 136:
                        case 189:
                        case 197:
                        case 245:
                        case 545:
                            // GetFirstMultNo returning 0 is read as no 604 (P_BPBF) instance. Only
                            // then do these attach to 137. Otherwise false comes back with
                            // refFormNo unchanged.
                            if (WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(604) == 0)
                            {
                                refFormNo = 137;
                                return true;
                            }
                            return false;
                        case 137:
                        case 186:
                        case 195:
                        case 386:
                        case 560:
                        case 565:
                        case 570:
                        case 575:
                        case 595:
                        case 604:
                            refFormNo = 135;
                            return true;
                        // The helper runs without K5 and may change refFormNo, but this branch
                        // returns false whatever the helper found.
                        case 181:
                            SelectParentFor2197(ref refFormNo, false);
                            return false;
                        // N4 goes to N3B 197 or to 137, by the rules in ConnectN4.
                        case 250:
                            return ConnectN4(ref refFormNo, 197, 137);
                        // BAR goes either to a 545 that ConnectBar creates if needed, or to 137.
                        case 546:
                            return ConnectBar(ref refFormNo, 137);
                        // 547 sits under 545, and 548 under 197, whatever else exists.
                        case 547:
                            refFormNo = 545;
                            return true;
                        case 548:
                            refFormNo = 197;
                            return true;
                    }
                    break;
                // Main form 182 applies the 135 rules with period-4 numbers: 136 becomes 183, 137
                // becomes 216, 186 becomes 222, 189 becomes 223, 197 becomes 241 and 250 becomes
                // 242.
                case 182:
                    switch (refFormNo)
                    {
                        case 115:
                        case 183:
                        case 223:
                        case 241:
                        case 245:
                        case 545:
                            // Same 604 test as under 135: with no 604 instance the child attaches
                            // to 216, otherwise false with refFormNo unchanged.
                            if (WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(604) == 0)
                            {
                                refFormNo = 216;
                                return true;
                            }
                            return false;
                        case 195:
                        case 216:
                        case 222:
                        case 386:
                        case 560:
                        case 565:
                        case 570:
                        case 575:
                        case 595:
                        case 604:
                            refFormNo = 182;
                            return true;
                        case 181:
                            SelectParentFor2197(ref refFormNo, false);
                            return false;
                        case 242:
                            // N4 twin 242 chooses between N3B twin 241 and 216.
                            return ConnectN4(ref refFormNo, 241, 216);
                        case 546:
                            return ConnectBar(ref refFormNo, 216);
                        case 547:
                            refFormNo = 545;
                            return true;
                        case 548:
                            refFormNo = 241;
                            return true;
                    }
                    break;
                // Main form 190 (P_3): children attach to 190 or to one of 202 and 203, depending
                // on which instance 1 of those exists.
                case 190:
                    switch (refFormNo)
                    {
                        case 120:
                        case 180:
                        case 186:
                        case 195:
                        case 196:
                        case 202:
                        case 203:
                        case 204:
                        case 210:
                        case 225:
                        case 386:
                        case 560:
                        case 565:
                        case 570:
                        case 575:
                        case 595:
                        case 730:
                        case 970:
                            refFormNo = 190;
                            return true;
                        // These go to 203 only while no instance 1 of 202 exists. If 202 exists,
                        // false comes back with refFormNo unchanged.
                        case 197:
                        case 198:
                        case 250:
                        case 265:
                        case 545:
                        case 546:
                            if (!WinSkattMain.Instance.AnyForm.FormExist(202, 1))
                            {
                                refFormNo = 203;
                                return true;
                            }
                            return false;
                        case 547:
                            refFormNo = 545;
                            return true;
                        // 189 and 191 always attach to 202, even if no 202 instance exists.
                        case 189:
                        case 191:
                            refFormNo = 202;
                            return true;
                        // Mirror of the rule above: these go to 202 only while no instance 1 of
                        // 203 exists.
                        case 330:
                        case 510:
                        case 515:
                        case 525:
                            if (!WinSkattMain.Instance.AnyForm.FormExist(203, 1))
                            {
                                refFormNo = 202;
                                return true;
                            }
                            return false;
                        // Prefers 202 and uses 203 only when 203 exists and 202 does not. If only
                        // 203 exists, the result is 203. If both or neither exist, it is 202.
                        case 115:
                        case 245:
                            if (!WinSkattMain.Instance.AnyForm.FormExist(203, 1))
                                refFormNo = 202;
                            else if (!WinSkattMain.Instance.AnyForm.FormExist(202, 1))
                                refFormNo = 203;
                            else
                                refFormNo = 202;
                            return true;
                        case 228:
                            return ConnectToK4(ref refFormNo);
                    }
                    break;
                // Main form 214 applies the 190 rules with period-4 numbers: 202 becomes 212, 203
                // becomes 213, 204 becomes 215, 191 becomes 194, 189 becomes 223, 197 becomes 241,
                // 250 becomes 242 and 186 becomes 222.
                case 214:
                    switch (refFormNo)
                    {
                        case 120:
                        case 180:
                        case 195:
                        case 196:
                        case 210:
                        case 212:
                        case 213:
                        case 215:
                        case 222:
                        case 225:
                        case 386:
                        case 560:
                        case 565:
                        case 570:
                        case 575:
                        case 595:
                        case 730:
                        case 970:
                            refFormNo = 214;
                            return true;
                        case 198:
                        case 241:
                        case 242:
                        case 265:
                        case 545:
                        case 546:
                            // Goes to 213 only while instance 1 of 212 is absent; otherwise false
                            // with refFormNo unchanged.
                            if (!WinSkattMain.Instance.AnyForm.FormExist(212, 1))
                            {
                                refFormNo = 213;
                                return true;
                            }
                            return false;
                        case 547:
                            refFormNo = 545;
                            return true;
                        case 194:
                        case 223:
                            refFormNo = 212;
                            return true;
                        case 330:
                        case 510:
                        case 515:
                        case 525:
                            if (!WinSkattMain.Instance.AnyForm.FormExist(213, 1))
                            {
                                refFormNo = 212;
                                return true;
                            }
                            return false;
                        // Same preference as under 190: 212 unless only 213 exists.
                        case 115:
                        case 245:
                            if (!WinSkattMain.Instance.AnyForm.FormExist(213, 1))
                                refFormNo = 212;
                            else if (!WinSkattMain.Instance.AnyForm.FormExist(212, 1))
                                refFormNo = 213;
                            else
                                refFormNo = 212;
                            return true;
                        case 228:
                            return ConnectToK4(ref refFormNo);
                    }
                    break;
                // Main form 140 (P_4): children go to 140 or to 209 (P_4S) by fixed lists, with no
                // existence checks.
                case 140:
                    switch (refFormNo)
                    {
                        case 115:
                        case 145:
                        case 186:
                        case 209:
                        case 386:
                        case 560:
                        case 565:
                        case 570:
                        case 575:
                        case 595:
                            refFormNo = 140;
                            return true;
                        case 141:
                        case 189:
                        case 197:
                        case 510:
                        case 515:
                        case 525:
                            refFormNo = 209;
                            return true;
                        // Under 140, 2197 goes straight to 115 without checking that a 115 exists,
                        // unlike the helper used under 102.
                        case 181:
                            refFormNo = 115;
                            return true;
                    }
                    break;
                // Main form 217 is the period-4 twin of 140: 209 becomes 218, 141 becomes 219, 145
                // becomes 221, 186 becomes 222, 189 becomes 223 and 197 becomes 241.
                case 217:
                    switch (refFormNo)
                    {
                        case 115:
                        case 218:
                        case 221:
                        case 222:
                        case 386:
                        case 560:
                        case 565:
                        case 570:
                        case 575:
                        case 595:
                            refFormNo = 217;
                            return true;
                        case 219:
                        case 223:
                        case 241:
                        case 510:
                        case 515:
                        case 525:
                            refFormNo = 218;
                            return true;
                        case 181:
                            refFormNo = 115;
                            return true;
                    }
                    break;
                // No main form is given or recognised, so the parent is chosen from the child
                // alone. Where the parent depends on the period, the global
                // WinSkattMain.Instance.Period decides.
                default:
                    switch (refFormNo)
                    {
                        case 137:
                        case 216:
                        case 604:
                            // With period "P4" these go to 182, otherwise to 135. Any period other
                            // than exactly "P4" counts as non-P4.
                            if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
                                refFormNo = 182;
                            else
                                refFormNo = 135;
                            return true;
                        case 136:
                        case 183:
                        case 330:
                        case 510:
                        case 515:
                        case 525:
                            // Same period test, choosing 216 or 137.
                            if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
                                refFormNo = 216;
                            else
                                refFormNo = 137;
                            return true;
                        case 110:
                        case 115:
                        case 120:
                        case 180:
                        case 187:
                        case 195:
                        case 196:
                        case 199:
                        case 205:
                        case 206:
                        case 207:
                        case 210:
                        case 220:
                        case 225:
                        case 227:
                        case 235:
                        case 240:
                        case 245:
                        case 249:
                            refFormNo = 102;
                            return true;
                        case 185:
                        case 188:
                        // Here 189 goes to 187, while under main form 135 it goes to 137. The
                        // parent depends on which table is used.
                        case 189:
                        case 223:
                            refFormNo = 187;
                            return true;
                        case 526:
                        case 647:
                            return ConnectToNeOrNea(ref refFormNo);
                        case 585:
                        case 590:
                            refFormNo = 185;
                            return true;
                        case 547:
                            refFormNo = 545;
                            return true;
                        case 548:
                            refFormNo = 197;
                            return true;
                        case 228:
                            return ConnectToK4(ref refFormNo);
                        case 620:
                            refFormNo = 205;
                            return true;
                        // Counts K5 as a candidate, but the branch still returns false whatever
                        // the helper decided.
                        case 181:
                            SelectParentFor2197(ref refFormNo, true);
                            return false;
                        // Attaches INK3 and INK4 sub-forms up their own family: 202, 203 and 204
                        // go to 190; their twins go to 214; the R forms go to their S forms, and
                        // the S forms to the main forms.
                        case 202:
                        case 203:
                        case 204:
                            refFormNo = 190;
                            return true;
                        case 212:
                        case 213:
                        case 215:
                            refFormNo = 214;
                            return true;
                        case 191:
                            refFormNo = 202;
                            return true;
                        case 194:
                            refFormNo = 212;
                            return true;
                        case 141:
                            refFormNo = 209;
                            return true;
                        case 219:
                            refFormNo = 218;
                            return true;
                        case 209:
                            refFormNo = 140;
                            return true;
                        case 218:
                            refFormNo = 217;
                            return true;
                        case 414:
                            return ConnectTo4314Or4620(ref refFormNo);
                        case 661:
                            refFormNo = 410;
                            return true;
                        case 650:
                        case 730:
                            return ConnectToNeOrN3a(ref refFormNo);
                    }
                    break;
            }

            // Fallback for every unmatched combination: no parent.
            refFormNo = 0;
            return false;
        }

        /// <summary>
        /// Reports whether any instance of formNo exists. It asks the form model for the first
        /// instance number and checks that GetForm returns a form for it. GetFatherFormNo also uses
        /// AnyForm.FormExist for some checks, and the two are separate calls that need not agree.
        /// </summary>
        private static bool FormExists(long formNo)
        {
            return WinSkattMain.Instance.FormModel.GetForm(formNo, WinSkattMain.Instance.FormModel.GetFirstMultNo(formNo)) != null;
        }

        /// <summary>
        /// Points refFormNo at NE 187 or NEA 188. Only one existing picks that one. Neither
        /// existing picks 187. Both existing asks the user, where OK picks 188 and Cancel picks
        /// 187. It returns true in every case. The message names the child by worksheet name
        /// without "P_", so 647 shows as "BNE".
        /// </summary>
        private bool ConnectToNeOrNea(ref long refFormNo)
        {
            string formName = GetWorksheetName(refFormNo).Replace("P_", "");
            bool hasNe = FormExists(187);
            bool hasNea = FormExists(188);

            if (hasNe && !hasNea)
                refFormNo = 187;
            else if (hasNea && !hasNe)
                refFormNo = 188;
            else if (hasNea && hasNe)
            {
                if (QuickMessage.Show("Du har skapat både en NE och en eller flera NEA. " + formName + " kan kopplas till båda. Vill du koppla " + formName + " till NEA ? (i annat fall kopplas " + formName + " till NE) ", MessageCaption, QuickMessage.Type.OKCancel, QuickMessage.Image.Information) == QuickMessage.ReturnValue.OK)
                {
                    // Gets the first NEA instance and then the next one. A non-zero next instance
                    // means there are at least two, so the user is told the first one will be
                    // used.
                    long multNo = WinSkattMain.Instance.FormModel.GetFirstMultNo(188);
                    multNo = WinSkattMain.Instance.FormModel.GetNextMultNo(188, multNo);
                    if (multNo != 0)
                        QuickMessage.Show("Du har flera NEA blanketter, " + formName + " kommer kopplas till den första. Du får manuellt koppla om " + formName + " i deklarationsöversikten om du vill koppla den till en annan NEA.", MessageCaption, QuickMessage.Type.OK, QuickMessage.Image.Warning);
                    refFormNo = 188;
                }
                else
                    refFormNo = 187;
            }
            else
                refFormNo = 187;
            return true;
        }

        /// <summary>
        /// Same decision table as ConnectToNeOrNea, for NE 187 and N3A 196. Here OK picks NE and
        /// Cancel picks N3A, the opposite of the NEA prompt. With neither form present the result
        /// is 187, and the method returns true in every case.
        /// </summary>
        private bool ConnectToNeOrN3a(ref long refFormNo)
        {
            string formName = GetWorksheetName(refFormNo).Replace("P_", "");
            bool hasNe = FormExists(187);
            bool hasN3a = FormExists(196);

            if (hasNe && !hasN3a)
                refFormNo = 187;
            else if (hasN3a && !hasNe)
                refFormNo = 196;
            else if (hasN3a && hasNe)
            {
                if (QuickMessage.Show("Du har skapat både NE och N3A. " + formName + " kan kopplas till båda. Vill du koppla " + formName + " till NE? (i annat fall kopplas " + formName + " till N3A) ", MessageCaption, QuickMessage.Type.OKCancel, QuickMessage.Image.Information) == QuickMessage.ReturnValue.OK)
                    refFormNo = 187;
                else
                    refFormNo = 196;
            }
            else
                refFormNo = 187;
            return true;
        }

        /// <summary>
        /// Picks FR 265 or RU 266 for BFU by the same table: one present wins, neither gives 265,
        /// and both ask the user, where OK means 265. It returns true in every case.
        /// </summary>
        private static bool ConnectToFrOrRu(ref long refFormNo)
        {
            bool hasFr = FormExists(265);
            bool hasRu = FormExists(266);

            if (hasFr && !hasRu)
                refFormNo = 265;
            else if (hasRu && !hasFr)
                refFormNo = 266;
            else if (hasRu && hasFr)
            {
                if (QuickMessage.Show("Du har skapat både FR och RU. BFU kan kopplas till båda. Vill du koppla BFU till FR? (i annat fall kopplas BFU till RU) ", MessageCaption, QuickMessage.Type.OKCancel, QuickMessage.Image.Information) == QuickMessage.ReturnValue.OK)
                    refFormNo = 265;
                else
                    refFormNo = 266;
            }
            else
                refFormNo = 265;
            return true;
        }

        /// <summary>
        /// Picks 4314 (410) or 4620 (412) as parent of 4315. Unlike the other helpers, when neither
        /// exists it still asks the user instead of choosing a default. OK always means 410. It
        /// returns true in every case.
        /// </summary>
        private static bool ConnectTo4314Or4620(ref long refFormNo)
        {
            bool has4314 = FormExists(410);
            bool has4620 = FormExists(412);

            if (has4314 && !has4620)
                refFormNo = 410;
            else if (has4620 && !has4314)
                refFormNo = 412;
            else if (has4620 && has4314)
            {
                if (QuickMessage.Show("Du har skapat både 4314 och 4620. 4315 kan kopplas till båda. Vill du koppla 4315 till 4314 ? (i annat fall kopplas 4315 till 4620) ", MessageCaption, QuickMessage.Type.OKCancel, QuickMessage.Image.Information) == QuickMessage.ReturnValue.OK)
                    refFormNo = 410;
                else
                    refFormNo = 412;
            }
            else if (QuickMessage.Show("Vill du koppla 4315 till 4314? I annat fall kopplas den till 4620.", MessageCaption, QuickMessage.Type.OKCancel, QuickMessage.Image.Information) == QuickMessage.ReturnValue.OK)
                refFormNo = 410;
            else
                refFormNo = 412;
            return true;
        }

        /// <summary>
        /// Attaches 2198 to K4 225 only when exactly one K4 instance exists. No K4, or more than
        /// one, sets refFormNo to 0 and returns false. The multiple case also shows a warning so
        /// the user links it by hand.
        /// </summary>
        private static bool ConnectToK4(ref long refFormNo)
        {
            if (!FormExists(225))
            {
                refFormNo = 0;
                return false;
            }

            long multNo = WinSkattMain.Instance.FormModel.GetFirstMultNo(225);
            // A non-zero second instance number means at least two K4 forms exist.
            multNo = WinSkattMain.Instance.FormModel.GetNextMultNo(225, multNo);
            if (multNo != 0)
            {
                QuickMessage.Show("Du har flera K4 blanketter, 2198 kommer hamna fristående. Du får manuellt koppla den till rätt K4 blankett.", MessageCaption, QuickMessage.Type.OK, QuickMessage.Image.Warning);
                refFormNo = 0;
                return false;
            }
            refFormNo = 225;
            return true;
        }

        /// <summary>
        /// Counts which of K5 180 (only when includeK5 is true), K6 195, K7 115 and K8 245 exist.
        /// Exactly one sets refFormNo to it and returns true. With K6 and K8 both present, the
        /// count is 2: the user is warned and false is returned. With none, false comes back
        /// silently. With includeK5 false, an existing K5 is ignored, so K5 plus K7 counts 1 and
        /// picks 115.
        /// </summary>
        private static bool SelectParentFor2197(ref long refFormNo, bool includeK5)
        {
            bool hasK5 = includeK5 && FormExists(180);
            bool hasK6 = FormExists(195);
            bool hasK7 = FormExists(115);
            bool hasK8 = FormExists(245);

            int count = (hasK5 ? 1 : 0) + (hasK6 ? 1 : 0) + (hasK7 ? 1 : 0) + (hasK8 ? 1 : 0);
            if (count == 1)
            {
                // With a count of one, the first true flag in this order is the only true one, so
                // the order of checks does not change the result.
                if (hasK5)
                    refFormNo = 180;
                else if (hasK6)
                    refFormNo = 195;
                else if (hasK7)
                    refFormNo = 115;
                else
                    refFormNo = 245;
                return true;
            }

            // The warning text lists K5 only when K5 was counted. Either way refFormNo keeps the
            // value it came in with.
            if (count > 1)
            {
                if (includeK5)
                    QuickMessage.Show("Du har skapat upp en eller flera av blanketterna K5, K6, K7 och K8. Du får koppla blankett 2197 manuellt.", MessageCaption, QuickMessage.Type.OK, QuickMessage.Image.Warning);
                else
                    QuickMessage.Show("Du har skapat upp en eller flera av blanketterna K6, K7 och K8. Du får koppla blankett 2197 manuellt.", MessageCaption, QuickMessage.Type.OK, QuickMessage.Image.Warning);
            }
            return false;
        }

        /// <summary>
        /// Parent for an N4. Any 604 instance sends it to n3bFormNo, even when that form does not
        /// exist. With no 604 and no N3B it goes to specFormNo. With both possible, OK picks
        /// specFormNo and Cancel picks the N3B. It returns true in every case. Called with 197 and
        /// 137, or with the period-4 pair 241 and 216.
        /// </summary>
        private static bool ConnectN4(ref long refFormNo, long n3bFormNo, long specFormNo)
        {
            bool hasN3b = FormExists(n3bFormNo);
            bool hasBpbf = WinSkattMain.Instance.FormModel.GetFirstMultNo(604) != 0;

            if (hasBpbf)
                refFormNo = n3bFormNo;
            else if (!hasN3b)
                refFormNo = specFormNo;
            else if (QuickMessage.Show("Vill du koppla N4 till 2S? I annat fall kopplas den till N3B.", MessageCaption, QuickMessage.Type.OKCancel, QuickMessage.Image.Information) == QuickMessage.ReturnValue.OK)
                refFormNo = specFormNo;
            else
                refFormNo = n3bFormNo;
            return true;
        }

        /// <summary>
        /// Asks whether BAR belongs under BAA 545. OK creates a 545 when none exists and then
        /// points refFormNo at it, so this helper can add a form as a side effect. Cancel points it
        /// at specFormNo. It returns true in every case.
        /// </summary>
        private static bool ConnectBar(ref long refFormNo, long specFormNo)
        {
            if (QuickMessage.Show("Vill du koppla BAR till beräkningsbilaga BAA för tillämpning av fållan?\n(i annat fall kopplas BAR till 2S)", "", QuickMessage.Type.OKCancel, QuickMessage.Image.Information) == QuickMessage.ReturnValue.OK)
            {
                if (!WinSkattMain.Instance.AnyForm.FormExist(545))
                    WinSkattMain.Instance.CreateForm(545);

                refFormNo = 545;
            }
            else
                refFormNo = specFormNo;

            return true;
        }

        /// <summary>
        /// Fixed labels for the general forms' context panel. Unknown numbers get a literal text
        /// naming this method rather than an empty string, so an empty-string check will not detect
        /// them.
        /// </summary>
        public override string GetGeneralFormContextPanelName(long formNo)
        {
            switch(formNo)
            {
                case 1: return "Deklarationsöversikt";
                case 142: return "Följebrev";                
                case 750: return "Aktuell portfölj";
                case 771: return "Företagslista";
                case 800: return "SRU kontroll";
                case 801: return "Anteckningar";
                case 840: return "DEBFYS";
                case 846: return "DEB.F";
                case 385: return "2604 - Anstånd enligt tidsplan";
                case 125: return "Användarinfo";
                case 999: return "Bakgrund";
                case 772:
                    return "Utdelningsberäkning 2017";
                case 775:
                    return "Utdelningsberäkning 2018";
                case 785:
                    return "Utdelningsberäkning före 2005";
                case 786:
                    return "Kapitalvinstberäkning 2017";
                case 787:
                    return "Kapitalvinstberäkning 2018";
                default:
                    return "GetGeneralFormContextPanelName returned \"\"";
            }
        }

        /// <summary>
        /// Returns false only for GENERALFORMS and true for every other series, including unknown
        /// numbers, which GetSerie puts in FORMS. It goes through ApplicationInfo.FormInfo rather
        /// than this instance, so it follows whatever object that property holds. Example: 800 is
        /// GENERALFORMS, so false.
        /// </summary>
        public override bool MultOK(long formNo)
        {
            Serie serie = (Serie)ApplicationInfo.FormInfo.GetSerie(formNo);
            if (serie == FormInfo.Serie.GENERALFORMS)
                return false;
            return true;
        }

        /// <summary>
        /// Forms listed here answer false; every other number, including ones absent from the table
        /// such as 0, answers true.
        /// </summary>
        public override bool IsMultiple(long formNo)
        {
            switch (formNo)
            {
                case 102:
                case 103:
                case 125:
                case 135:
                case 136:
                case 137:
                case 140:
                case 141:
                case 143:
                case 144:
                case 146:
                case 147:
                case 182:
                case 183:
                case 185:
                case 187:
                case 190:
                case 191:
                case 192:
                case 193:
                case 194:
                case 202:
                case 203:
                case 204:
                case 209:
                case 212:
                case 213:
                case 214:
                case 215:
                case 216:
                case 217:
                case 218:
                case 219:
                case 337:
                case 370:
                case 375:
                case 384:
                case 411:
                case 412:
                case 415:
                case 530:
                case 545:
                case 548:
                case 591:
                case 604:
                case 650:
                case 660:
                case 661:
                case 771:
                case 800:
                case 830:
                case 900:
                case 905:
                case 910:
                case 915:
                case 920:
                case 925:
                case 931:
                case 933:
                case 935:
                case 937:
                case 939:
                case 941:
                    return false;				   
                default:
                    return true;				   
            }
        }

        /// <summary>
        /// Sorts form numbers into series. Anything unlisted, including unknown numbers, is FORMS,
        /// so it gets a visible tab and the "FORM"/"form_tab" IDs below.
        /// </summary>
        public override long GetSerie(long formNo)
        {
            switch (formNo)
            {
                case 1:
                case 103:
                case 125:
                case 211:
                case 750:
                case 771:
                case 772:
                case 774:
                case 775:
                case 785:
                case 786:
                case 787:
                case 788:
                case 789:
                case 800:
                case 801:
                case 840:
                case 846:
                case 989:
                    return (long)Serie.GENERALFORMS;

                case 370:
                case 375:
                case 900:
                case 905:
                case 910:
                case 915:
                case 920:
                case 925:
                case 931:
                case 933:
                case 935:
                case 937:
                case 939:
                case 941:
                case 987:
                case 988:
                    return (long)Serie.SPECIALFORMS;

                case 3:
                case 226:
                case 773:
                case 956:
                case 957:
                    return (long)Serie.DIALOGS;

                default:
                    return (long)Serie.FORMS;
            }
        }

        /// <summary>
        /// Static sub-series lookup that starts at SERIE_1 and is overwritten only for listed
        /// numbers. Each number appears in at most one case, because C# rejects duplicate case
        /// labels in a switch.
        /// </summary>
        public static SubSerie GetSubSerie(long formNo)
        {
            SubSerie retVal = SubSerie.SERIE_1;

            switch (formNo)
            {
                case 840:
                case 846:
                case 931:
                case 933:
                case 935:
                case 937:
                case 939:
                case 941:
                case 956:
                case 957:
                case 987:
                case 989:
                    retVal = SubSerie.SERIE_3;
                    break;
                case 200:
                case 201:
                case 335: 
                case 337:
                case 350:
                case 360:
                case 380:
                case 400:
                case 409:
                case 410:
                case 411:               
                case 412:
                case 414:
                case 415:
                case 416:
                case 417:
                case 420:
                case 421:
                case 422:
                case 423:
                case 424:
                case 426:
                case 427:
                case 429:
                case 430:
                case 435:
                case 440:
                case 450:
                case 661:
                    retVal = SubSerie.SERIE_4;
                    break;
                case 771:
                case 772:
                case 774:
                case 775:
                case 785:
                case 786:
                case 787:
                case 788:
                case 789:
                    retVal = SubSerie.SERIE_5;
                    break;
                case 370:
                case 375:
                case 900:
                case 905:
                case 910:
                case 915:
                case 920:
                case 925:
                    retVal = SubSerie.SERIE_2;
                    break;
            }

            return retVal;

        }

        /// <summary>
        /// Page labels. Form 1 has four named pages and any other page gives "" through the break.
        /// Form 774 labels each page as a fixed base year plus the page number, so consecutive
        /// pages show consecutive years. Forms 586 and 630 have fixed labels for pages 1 to 23
        /// only, and other pages give "". All other forms give "Sida 1" for page 1 and the page
        /// number as text otherwise, so page 3 gives "3" and page 0 gives "0".
        /// </summary>
        public override string GetPageName(long formNo, int page)
        {
            switch (formNo)
            {
                case 1:
                    switch (page)
                    {
                        case 1:
                            return "Deklarationsblanketter";
                        case 2:
                            return "Övriga";
                        case 3:
                            return "Värdepapper";
                        case 4:
                            return "Fåab";
                    }
                    break;
                case 774:
                    return (1993 + page).ToString();
                case 586:
                case 630:
                    switch (page)
                    {
                        case 1:
                            return "Tax. 1995";
                        case 2:
                            return "1996";
                        case 3:
                            return "1997";
                        case 4:
                            return "1998";
                        case 5:
                            return "1999";
                        case 6:
                            return "2000";
                        case 7:
                            return "2001";
                        case 8:
                            return "2002";
                        case 9:
                            return "2003";
                        case 10:
                            return "2004";
                        case 11:
                            return "2005";
                        case 12:
                            return "2006";
                        case 13:
                            return "2007";
                        case 14:
                            return "2008";
                        case 15:
                            return "2009";
                        case 16:
                            return "2010";
                        case 17:
                            return "2011";
                        case 18:
                            return "2012";
                        case 19:
                            return "2013";
                        case 20:
                            return "2014";
                        case 21:
                            return "2015";
                        case 22:
                            return "2016";
                        case 23:
                            return "2017";
                    }
                    break;
                default:
                    return page == 1 ? "Sida 1" : page.ToString();			       
            }
            return "";
        }

        /// <summary>
        /// Exactly the seven main forms handled as outer cases in GetFatherFormNo; the base and
        /// period-4 versions both count.
        /// </summary>
        public override bool IsMainForm(long formNo)
        {
            if (formNo == 102 || formNo == 135 || formNo == 140 || formNo == 182 || formNo == 190 || formNo == 214 || formNo == 217)
                return true;
            return false;
        }

        /// <summary>
        /// Hides tabs for GENERALFORMS and SPECIALFORMS and shows all other series, including the
        /// unreached DIALOGFORM and default branches.
        /// </summary>
        public override bool IsTabHidden(long formNo)
        {
            Serie serie = (Serie)GetSerie(formNo);
            switch (serie)
            {
                case Serie.DIALOGS:
                    return false;
                case Serie.FORMS:
                    return false;
                case Serie.GENERALFORMS:
                    return true;
                case Serie.SPECIALFORMS:
                    return true;
                case Serie.DIALOGFORM:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Exact, case-sensitive match: only "FORM" and "OVRIGA" are hidden root tabs.
        /// </summary>
        public override bool IsRootTabHidden(string tabName)
        {
            switch (tabName)
            {
                case "FORM":
                    return true;
                case "OVRIGA":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Every series maps to "FORM" except GENERALFORMS forms outside the listed set, which map
        /// to "GENERAL". Tracing GetSerie, those are 103, 211 and 800, so 800 gives "GENERAL" while
        /// 772 gives "FORM".
        /// </summary>
        public override string GetMainTabCtrl_ID(long formNo)
        {
            Serie serie = (Serie)GetSerie(formNo);
            switch (serie)
            {
                case Serie.DIALOGS:
                    return "FORM";
                case Serie.FORMS:
                    return "FORM";
                case Serie.GENERALFORMS:
                // The range test covers 785, 786, 787, 788 and 789 in one check. This list must
                // match the one in GetTabCtrl_ID, or a form's main tab and inner tab would
                // disagree.
                if (formNo == 1 || formNo == 125 || formNo == 142 || formNo == 750 || formNo == 771 || formNo == 772 || formNo == 774 || formNo == 775 || (formNo >= 785 && formNo <= 789) || formNo == 801 || formNo == 840 || formNo == 846 || formNo == 989)
                    return "FORM";
                return "GENERAL";
                case Serie.SPECIALFORMS:
                    return "FORM";
                case Serie.DIALOGFORM:
                    return "FORM";
                default:
                    return "FORM";
            }
        }

        /// <summary>
        /// Companion to GetMainTabCtrl_ID. "FORM" forms get "form_tab", the "GENERAL" ones (103,
        /// 211, 800) get "general_tab", and DIALOGS get "".
        /// </summary>
        public override string GetTabCtrl_ID(long formNo)
        {
            Serie serie = (Serie)GetSerie(formNo);
            switch (serie)
            {
                case Serie.DIALOGS:
                    return "";
                case Serie.FORMS:
                    return "form_tab";
                case Serie.GENERALFORMS:
                if (formNo == 1 || formNo == 125 || formNo == 142 || formNo == 750 || formNo == 771 || formNo == 772 || formNo == 774 || formNo == 775 || (formNo >= 785 && formNo <= 789) || formNo == 801 || formNo == 840 || formNo == 846 || formNo == 989)
                    return "form_tab";
                return "general_tab";
                    
                case Serie.SPECIALFORMS:
                    return "form_tab";
                    
                case Serie.DIALOGFORM:
                    return "";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Reports every form number as valid, including numbers absent from the table.
        /// </summary>
        public override bool IsFormValid(long formNo)
        {
            return true;
        }

        public override void CreateCalculatedMacros(string text)
        {
            
        }

        public override void UpdateSpecificCalculatedMacros(string text)
        {
            
        }

        /// <summary>
        /// Returns null rather than an empty list, so a caller must test for null before iterating.
        /// </summary>
        public override List<string> GetMacroList()
        {
            return null;
        }

        /// <summary>
        /// Returns "" whatever macro name is passed.
        /// </summary>
        public override string GetMacroText(string macro)
        {
            return "";
        }
    }
}
