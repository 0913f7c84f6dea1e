/*
 * Writes tax-form data from the in-memory form model as SRU text lines such as #BLANKETT, #UPPGIFT
 * and #BLANKETTSLUT. CreateInfoSru writes a separate description and recipient file, after
 * SetInfo1 and SetInfo2 have filled the recipient fields. DoExport picks a set of forms from the
 * main form found at construction and walks the multiples of each one. For every multiple it first
 * runs a check pass, CheckExportForm, which loads the form's SRU layout into a SieImport and
 * clears noSRUValues if anything would be written; only then does the write pass emit the header,
 * the value lines and the end tag. Both passes share the fields formNoSru, multNo, round,
 * sieImport and noSRUValues, so they must run in that order for one multiple at a time. Values are
 * read by control number, filtered by ExceptionHandler and shaped by the Format overloads before
 * WriteStr sends each line to the stream.
 */
using System;
using System.Collections;
using System.Windows;
using System.IO;
using WinSkattMainClass;
using CoreCommonTypes;
using CommonWinSkattFunctions;
using CoreInfo;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreFormModel;
using CoreMain;
using CoreImportExport;
using CoreImportExport.SIE;
using CoreConversionManager;

namespace WinSkattExportSRU
{
    //**********************************************************

    public class WinSkattExportSRU
    {
        /// <summary>
        /// Destination of every line. WriteStr drops output while this is null, so a null stream
        /// still runs the export logic and still updates flags such as isFormHeaderExported, but
        /// writes nothing.
        /// </summary>
        StreamWriter fileStream;
        /// <summary>
        /// Holds the SRU layout for the form multiple currently being checked or written.
        /// CreateExportArray replaces it with a new instance each time, so its sruArray and
        /// dataList belong to a single pass.
        /// </summary>
        SieImport sieImport;
        /// <summary>
        /// Form number of the current pass. CheckExportForm and ExportForm set it before walking
        /// the layout, and the per-entry methods pass it to ExceptionHandler and Format to pick the
        /// form-specific rules.
        /// </summary>
        long formNoSru;
        /// <summary>
        /// True means the current form multiple has nothing to write. The check pass clears it, and
        /// ExportOneForm and ExportDelagareForms test it. Both of those reset it to true after
        /// every multiple, so one multiple's result never carries into the next.
        /// </summary>
        bool noSRUValues = true;
        bool RSchema;
        bool BasUppgifter;
        bool sucess = true;

        /// <summary>
        /// Set once any #BLANKETT header has been written. ExportFileEnd writes the end-of-file tag
        /// only when this is set, and DoExport reports failure while it is still false.
        /// </summary>
        bool isFormHeaderExported;

        string path = "";
        string fileName = "";
        bool isEtjanst;
        /// <summary>
        /// Description-period suffix, appended directly to the form name on #BLANKETT lines.
        /// ExportDelagare also compares it with "P4" to choose between the two partner-form field
        /// ranges.
        /// </summary>
        string beskPeriod;
        /// <summary>
        /// When false, DoExport skips the whole form-103 step for main form 102, including the copy
        /// made by Update1M.
        /// </summary>
        bool doExportInk1;

        FormModel formModel;
        BasInfo basInfo;

        /// <summary>
        /// Number of the first form in the model that ApplicationInfo marks as a main form, or 0
        /// when there is none. DoExport switches on this value to choose which forms to write.
        /// </summary>
        long mainForm;

        /// <summary>
        /// Tag keywords that start the output lines. The writers join each tag to its data with a
        /// single space.
        /// </summary>
        public const string blankettStr = "#BLANKETT";
        public const string identitetStr = "#IDENTITET";
        public const string upgStr = "#UPPGIFT";
        public const string blankettSlutStr = "#BLANKETTSLUT";
        public const string filSlutStr = "#FIL_SLUT";
        public const string databesk_StartStr = "#DATABESKRIVNING_START";
        public const string produktStr = "#PRODUKT";
        public const string skapadStr = "#SKAPAD";
        public const string programStr = "#PROGRAM";
        public const string filNStr = "#FILNAMN";
        public const string databesk_SlutStr = "#DATABESKRIVNING_SLUT";
        public const string kommentarStr = "#SYSTEMINFO";
        public const string medieL_StartStr = "#MEDIELEV_START";
        public const string orgNrStr = "#ORGNR";
        public const string namnStr = "#NAMN";
        public const string adressStr = "#ADRESS";
        public const string pNrStr = "#POSTNR";
        public const string pOrtStr = "#POSTORT";
        public const string avdelningStr = "#AVDELNING";
        public const string kontaktStr = "#KONTAKT";
        public const string eMailStr = "#EMAIL";
        public const string telefonStr = "#TELEFON";
        public const string faxStr = "#FAX";
        public const string medieL_SlutStr = "#MEDIELEV_SLUT";

        /// <summary>
        /// Recipient details for the description file, filled by SetInfo1 and SetInfo2.
        /// ExportInfoEnd calls Length or Trim on each of them, so both setters must run with
        /// non-null strings before CreateInfoSru.
        /// </summary>
        string organisationsnummer;
        string foretag;
        string gatuadress;
        string postnummer;
        string postort;

        string avdelning;
        string namn;
        string email;
        string telefon;
        string fax;

        /// <summary>
        /// When true, CheckExportFormX and ExportFormX round each value before handling it.
        /// ExportForm and CheckExportForm both set it to false, so values reach Format unrounded
        /// and each Format branch does its own rounding.
        /// </summary>
        bool round;

        // multNo är det aktuella multnumret som används när multnummer 0 anges i anropen till GetValue

        long multNo;

        //--------------------------------------------------------
      
        public WinSkattExportSRU(StreamWriter afileStream)
        {
            // Sets only the output stream. The form model, base info and description period stay
            // unset, so this overload suits calls that don't read them, such as SetInfo1,
            // SetInfo2, CreateInfoSru and WriteStr.
            fileStream = afileStream;
        }
        
        public WinSkattExportSRU(StreamWriter afileStream, string aPath, string aFileName, bool aIsEtjanst,
            FormModel aFormModel, BasInfo aBasInfo, string aBeskPeriod, string ownFileName = "", bool aDoExportInk1 = true)
        {
            path = aPath;
            fileName = aFileName;
            isEtjanst = aIsEtjanst;
            formModel = aFormModel;
            basInfo = aBasInfo;

            // Must follow the formModel assignment, because GetMainForm iterates
            // formModel.Formlist. A null model would throw here.
            mainForm = GetMainForm();

            isFormHeaderExported = false;
            // Builds the target path by plain concatenation with a backslash. For example, path
            // "Export" with no own name gives "Export\BLANKETTER.SRU", and own name "A" gives
            // "Export\A.SRU".
            if (ownFileName == "")
            {
                fileName = aPath + "\\BLANKETTER.SRU";
            }
            else
            {
                fileName = aPath + "\\" + ownFileName + ".SRU";
            }
            fileStream = afileStream;

            // beskPeriod is appended to each form name and also selects the partner field range in
            // ExportDelagare. doExportInk1 only matters when the main form is 102.
            beskPeriod = aBeskPeriod;
            doExportInk1 = aDoExportInk1;
        }

        //--------------------------------------------------------
        
        // ----
        // Form
        // ----

        public void SetInfo1(string aOrganisationsnummer, string aForetag, string aGatuadress, 
                                    string aPostnummer, string aPostort)
        {
            // Stores the organisation number, company name and address. ExportInfoEnd prefixes the
            // number through FormatPnr, trims the postal code, and truncates the name and street
            // to 30 characters and the postal town to 15.
            organisationsnummer = aOrganisationsnummer;
            foretag = aForetag;
            gatuadress = aGatuadress;
            postnummer = aPostnummer;
            postort = aPostort;
        }

        public void SetInfo2(string aAvdelning, string aNamn, string aEmail, 
                                    string aTel, string aFax)
        {
            // Stores the optional contact details. ExportInfoEnd writes each one only when it is
            // non-empty, truncated to 30 characters for department and contact name, 50 for
            // e-mail, and 15 for telephone and fax.
            avdelning = aAvdelning;
            namn = aNamn;
            email = aEmail;
            telefon = aTel;
            fax = aFax;
        }

        //--------------------------------------------------------
   
        public void CreateInfoSru()
        {
            // Writes the complete description file: the opening block with product, creation time
            // and program, a fixed #FILNAMN line naming BLANKETTER.SRU, and then the recipient
            // block. The #FILNAMN text is fixed even when the constructor built a different file
            // name.
            ExportInfoHeader();
            WriteStr("#FILNAMN BLANKETTER.SRU");
            ExportInfoEnd();
        }

        public long GetMainForm()
        {
            // Returns the first matching form in list order, so when several main forms exist the
            // earlier one wins. A result of 0 makes DoExport write only forms 205 and 207.
            foreach (Form aForm in formModel.Formlist)
            {
                if (ApplicationInfo.FormInfo.IsMainForm(aForm.FormNo))
                {
                    return aForm.FormNo;
                }
            }

            return 0;
        }

        public string GetFormName(long formNo)
        {
            // ------
            // FORMS
            // ------
            switch (formNo)
            {
                // INK2

                case 137:
                // Maps a form number to the name written on the #BLANKETT line. Several forms have
                // two numbers that map to the same name; for example, 137 and 216 both give
                // "INK2S-2017". Unknown numbers give "", and the #BLANKETT line then carries only
                // beskPeriod.
                case 216:
                    return "INK2S-2017";
                case 136:
                case 183:
                    return "INK2R-2017";

                // INK3

                case 203:
                case 213:
                    return "INK3K-2017";
                case 204:
                case 215:
                    return "INK3SU-2017";
                case 191:
                case 194:
                    return "INK3R-2017";
                case 202:
                case 212:
                    return "INK3S-2017";

                // INK4

                case 141:
                case 219:
                    return "INK4R-2017";
                case 209:
                case 218:
                    return "INK4S-2017";
                case 145:
                case 221:
                    return "INK4DU-2017";

                // NE

                case 103:
                    return "INK1-2017";
                case 187:
                    return "NE-2017";
                case 188:
                    return "NEA-2017";
                case 196:
                    return "N3A-2017";
                case 197:
                case 241:
                    return "N3B-2017";
                case 242:
                case 250:
                    return "N4-2017";
                case 186:
                case 222:
                    return "N7-2017";
                case 189:
                case 223:
                    return "N8-2017";

                // T1

                case 235:
                    return "T1-2017";

                // T2

                case 220:
                    return "T2-2017";

                // K2

                case 240:
                    return "K2-2017";

                // K4

                case 225:
                    return "K4-2017";

                // K5

                case 180:
                    return "K5-2017";

                // K6

                case 195:
                    return "K6-2017";

                // K7

                case 115:
                    return "K7-2017";

                // K8

                case 245:
                    return "K8-2017";

                // K10

                case 205:
                    return "K10-2017";
                case 207:
                    return "K10A-2017";

                // K12

                case 206:
                    return "K12-2017";

                // K13

                case 227:
                    return "K13-2017";

                // K15

                case 120:
                    return "K15A-2017";
                case 210:
                    return "K15B-2017";

                // K11

                case 249:
                    return "K11-2017";
                case 386:
                    return "FRI-2017";

                // default

                default:
                    return "";
            }
        }


        private string GetSruFileName(long formNo)
        {
            // Derives the layout name for CreateExportArray by dropping the first two characters
            // of the worksheet name. A worksheet name shorter than two characters makes Substring
            // throw.
            return ApplicationInfo.FormInfo.GetWorksheetName(formNo).Substring(2);
        }

        private string FormatPnr(string s)
        {
            // Prefixes the raw digits from FormatString.GetPersonNumberRawData with a two-digit
            // pair. Physical persons get "19" when over a hundred years old or not born after
            // 2000, otherwise "20". Coordination numbers get "18", "19" or "20" from the same two
            // tests. Anything else gets "16". An empty string returns "", and null throws on
            // Length.
            if (s.Length > 0)
            {
                if (WinSkattMain.Instance.GetIsFysiker(s))
                {
                    if (WinSkattForm.OverHundredYearsOld(s))
                    {
                        return "19" + FormatString.GetPersonNumberRawData(s);
                    }
                    else if (!WinSkattMain.Instance.AnyForm.BornAfter2000(s))
                    {
                        return "19" + FormatString.GetPersonNumberRawData(s);
                    }
                    else
                    {
                        return "20" + FormatString.GetPersonNumberRawData(s);
                    }
                }
                else if (WinSkattMain.Instance.IsSamordningsNr(s))
                {
                    if (WinSkattForm.OverHundredYearsOld(s))
                    {
                        return "18" + FormatString.GetPersonNumberRawData(s);
                    }
                    else if (!WinSkattMain.Instance.AnyForm.BornAfter2000(s))
                    {
                        return "19" + FormatString.GetPersonNumberRawData(s);
                    }
                    else
                    {
                        return "20" + FormatString.GetPersonNumberRawData(s);
                    }
                }
                {
                    return "16" + FormatString.GetPersonNumberRawData(s);
                }
            }
            else
            {
                return "";
            }

        }

        //--------------------------------------------------------

        private void WriteStr(string string1, string string2, int maxLength)
        {
            // Writes the tag, a space and at most maxLength characters of string2. For example, a
            // 40-character name with maxLength 30 keeps its first 30 characters. A null string2
            // throws.
            WriteStr(string1 + " " + string2.Substring(0, (int)CTMath.MinValue(maxLength, string2.Length)));
        }
        /// <summary>
        /// Writes a tag, an SRU number and a numeric value, both converted by FormatString.
        /// ExportDelagarePart uses this overload for non-zero partner amounts.
        /// </summary>
        private void WriteStr(string aString, long value1, double value2)
        {
            WriteStr(aString + " " + FormatString.LongToString(value1) + " " + FormatString.DoubleToString(value2));
        }

        /// <summary>
        /// Writes a tag, the SRU number and an already formatted string. The long is converted
        /// implicitly to double and formatted through DoubleToString.
        /// </summary>
        private void WriteStr(string string1, long value, string string2)
        {
            WriteStr(string1 + " " + FormatString.DoubleToString(value) + " " + string2);
        }


        /// <summary>
        /// Every output line passes through here, and WriteLine adds the stream's line terminator.
        /// </summary>
        public void WriteStr(string text)
        {
            // File
            if (fileStream != null) fileStream.WriteLine(text);
        }

        //--------------------------------------------------------

        int ExportFileEnd()
        {
            // Writes the end tag only when at least one form header was written, so a run that
            // exported nothing gets no end tag.
            if (isFormHeaderExported) WriteStr(filSlutStr);
            return 1;
        }

        /// <summary>
        /// Opens the description block with the start tag, the product, the creation time and a
        /// fixed program line. Like the other Export methods it returns 1, and callers ignore the
        /// result.
        /// </summary>
        int ExportInfoHeader()
        {
            WriteStr(databesk_StartStr);
            WriteStr(produktStr + " " + "SRU");
            // The timestamp comes from DateTime.Now.ToString(), so its layout follows the current
            // culture, and only colons and dashes are removed. For a culture that writes dates
            // with dashes and times with colons, the result is the date digits, a space and the
            // time digits.
            string s = DateTime.Now.ToString();
            s = s.Replace(":", "");
            s = s.Replace("-", "");
            WriteStr(skapadStr + " " + s);
            WriteStr(programStr + " " + "Skatt 2017.7.103 Exempel Programvara AB");
            return 1;
        }

        /// <summary>
        /// Closes the description block and writes the recipient block between #MEDIELEV_START and
        /// #MEDIELEV_SLUT. Organisation number, name, postal code and postal town are written even
        /// when empty; the contact lines appear only when their value is non-empty.
        /// </summary>
        int ExportInfoEnd()
        {
            WriteStr(databesk_SlutStr); // Slut på huvud
            WriteStr(medieL_StartStr); // Start på mottagare
            // The number passes through FormatPnr, so a value that is neither a physical person's
            // number nor a coordination number is written with "16" before its raw digits.
            WriteStr(orgNrStr + " " + FormatPnr(organisationsnummer));
            WriteStr(namnStr, foretag, 30);
            if (avdelningStr.Length != 0 && gatuadress.Length != 0) WriteStr(adressStr, gatuadress, 30);
            WriteStr(pNrStr + " " + postnummer.Trim());
            WriteStr(pOrtStr, postort, 15);
            if (avdelningStr.Length != 0 && avdelning.Length != 0) WriteStr(avdelningStr, avdelning, 30);
            if (avdelningStr.Length != 0 && namn.Length != 0) WriteStr(kontaktStr, namn, 30);
            if (avdelningStr.Length != 0 && email.Length != 0) WriteStr(eMailStr, email, 50);
            if (avdelningStr.Length != 0 && telefon.Length != 0) WriteStr(telefonStr, telefon, 15);
            if (avdelningStr.Length != 0 && fax.Length != 0) WriteStr(faxStr, fax, 15);
            WriteStr(medieL_SlutStr);
            return 1;
        }

        /// <summary>
        /// Opens one form block. It writes #BLANKETT with the form name and period, then #IDENTITET
        /// with basInfo's person number and the same culture-dependent timestamp as the description
        /// header, then #NAMN truncated to 30 characters.
        /// </summary>
        int ExportFormHeader(long formNo, long multNo)
        {
            WriteStr(blankettStr + " " + GetFormName(formNo) + beskPeriod);
            string s = DateTime.Now.ToString();
            s = s.Replace(":", "");
            s = s.Replace("-", "");
            WriteStr(identitetStr + " " + FormatPnr(basInfo.PersonNo) + " " + s);
            WriteStr(namnStr, basInfo.Name, 30);
            // Recording this enables the end-of-file tag and makes DoExport return true.
            isFormHeaderExported = true;
            return 1;
        }

        int ExportForm(long formNo, long multNo)
        {
            // Instansvariabler behövs för FormatMode och Export

            formNoSru = formNo;

            // SRU

            string fileName = GetSruFileName(formNo);

            // Write pass for one form multiple. formNoSru is set first because ExportFormX reads
            // it for every entry. Form 205 can switch layouts: if text field 205000007 holds "X"
            // the layout "K10_1" is used, else if 205000008 holds "X" then "K10_2", otherwise the
            // worksheet-derived name.
            if (formNo == 205)
            {
                if (GetXValue(205000007, multNo) == "X")
                {
                    fileName = "K10_1";
                }
                else if (GetXValue(205000008, multNo) == "X")
                {
                    fileName = "K10_2";
                }
            }

            // Skapa SieImport

            if (CreateExportArray(fileName))
            {
                // Instansvariabler multNo och round används av funktionerna GetValue, CreateDataList
                // och sedan anropet av ExportFormX.

                SetMultNo(multNo);
                // SetMultNo must run before CreateDataList, whose GetValue overload reads the
                // multNo field for every layout entry. Without it, entries would be read from the
                // multiple of the previous pass.
                SetDoRound(false);

                //--------

                if (CreateDataList()) ExportFormX();
            }
            return 1;

        }

        /// <summary>
        /// Writes one #UPPGIFT line for a layout entry when ExceptionHandler accepts it. Text takes
        /// priority over the number. Non-empty text is trimmed, skipped if nothing remains, and
        /// otherwise shaped by the string Format overload; empty text sends the number through the
        /// double overload.
        /// </summary>
        int ExportFormX(long sruNo, long multNo, double value, string text)
        {
            if (ExceptionHandler(formNoSru, multNo, sruNo, value, text))
            {
                // ExceptionHandler's final FilterOut counts whitespace as text, so whitespace-only
                // entries are caught here instead. For example, "  " trims to "" and nothing is
                // written.
                if (text.Length != 0)
                {
                    text = text.Trim();
                    if (text.Length == 0) return 1;
                }

                if (text.Length != 0)
                {
                    WriteStr(upgStr, sruNo, Format(formNoSru, sruNo, text));
                }
                else
                {
                    Format(formNoSru, sruNo, value);
                    WriteStr(upgStr, sruNo, Format(formNoSru, sruNo, value));
                }
            }
            return 1;
        }

        /// <summary>
        /// Closes a block opened by ExportFormHeader. ExportOneForm and ExportDelagare always call
        /// the two as a pair.
        /// </summary>
        int ExportFormEnd()
        {
            WriteStr(blankettSlutStr);
            return 1;
        }

        //--------------------------------------------------------

        void CheckExportForm(long aFormNo, long aMultNo, bool is4DU = false)
        {
            // Fält 950 anger om blanketten ska vara med i SRU-filen eller ej

            long fieldNo = aFormNo * 1000 * 1000 + 950;

            // Field 950 equal to 1, or no field 950 at all, starts a check. Value 0 marks the
            // multiple empty, and any other value leaves noSRUValues untouched. FieldExists is
            // tested first because GetValue shows a message when the field is missing. For form
            // 187, fieldNo is 187000950.
            if (!FieldExists(fieldNo, aMultNo) ||
                (FieldExists(fieldNo, aMultNo) && (GetValue(fieldNo, aMultNo) == 1)))
            {
                // Partner forms skip the layout scan: field 950 alone makes the multiple count as
                // non-empty, and ExportDelagare later writes only rows that have a person number.
                if (is4DU)
                {
                    noSRUValues = false;
                }
                else
                {
                    // Instansvariabler behövs för FormatMode och Export

                    formNoSru = aFormNo;

                    // SRU

                    string sruFileName = GetSruFileName(aFormNo);

                    // Skapa SieImport

                    if (CreateExportArray(sruFileName))
                    {
                        // Instansvariabler multNo och round används av funktionerna GetValue, CreateDataList
                        // och sedan anropet av CheckExportFormX.

                        SetMultNo(aMultNo);
                        SetDoRound(false);

                        //--------

                        if (CreateDataList()) CheckExportFormX();
                        // Returns after the scan. If the layout fails to load, control falls
                        // through with noSRUValues unchanged, and ExportOneForm then skips the
                        // multiple.
                        return;
                    }
                }
            }
            else if (FieldExists(fieldNo, aMultNo) && (GetValue(fieldNo, aMultNo) == 0))
            {
                // An explicit 0 in field 950 marks the multiple empty even if other fields hold
                // values.
                noSRUValues = true;
            }
        }

        /// <summary>
        /// ExceptionHandler already rejects entries with empty text and a zero value, so any entry
        /// it accepts here clears noSRUValues, and the multiple is then written.
        /// </summary>
        int CheckExportFormX(long sruNo, long multNo, double value, string text)
        {
            if (ExceptionHandler(formNoSru, multNo, sruNo, value, text))
            {
                if (text.Length != 0)
                {
                    noSRUValues = false;
                }
                else
                {
                    if (value != 0) noSRUValues = false;
                }

            }
            return 1;
        }

        //--------------------------------------------------------

        string MoreInfo(long formNo, long pageNo, long fieldNo, long multNo)
        {
            // Builds the location suffix for field-not-found messages: worksheet name, page, field
            // and mult, after two newlines.
            string name = ApplicationInfo.FormInfo.GetWorksheetName(formNo);

            return "\n\nBlankett: " + name + ", Sida: " + pageNo + ", Fält: " + fieldNo + ", Mult: " + multNo;
        }

        //--------------------------------------------------------

        string Truncate(string text, int length)
        {
            // Keeps at most length characters, and shorter strings come back unchanged. For
            // example, a 50-character text with length 36 keeps 36 characters. Null throws.
            return text.Substring(0, (int)CTMath.MinValue(length, text.Length));
        }

        //--------------------------------------------------------

        string Format(long formNo, long sruNo, string s)
        {
            // Alla gemensamma fält som kräver datum- eller personnummerformat till SRU

            switch (sruNo)
            {
                // Common SRU numbers are formatted the same way for every form before the per-form
                // switch: 7011 and 7012 through Date.FormatedDateToLongDate, and 7025, 7030 and
                // 7040 through FormatPnr. A number matched by neither switch returns the text
                // unchanged.
                case 7011:
                case 7012:
                    return Date.FormatedDateToLongDate(s);

                case 7025:
                case 7030:
                case 7040:
                    return FormatPnr(s);
            }


            // ------
            // FORMS
            // ------
            switch (formNo)
            {
                // INK1

                case 103:
                    switch (sruNo)
                    {
                        case 8090:
                            // CR LF is replaced before lone CR and lone LF, so a Windows line
                            // break becomes one literal backslash-n escape, not two. For example,
                            // "a\r\nb" becomes a, backslash, n, b. The 1000-character limit
                            // applies to the escaped text, so each escape counts as two
                            // characters.
                            s = s.Replace("\r\n", "\\n");
                            s = s.Replace("\r", "\\n");
                            s = s.Replace("\n", "\\n");
                            return Truncate(s, 1000);
                        default:
                            break;
                    }
                    break;

                // K7

                case 115:
                    switch (sruNo)
                    {
                        case 4100:
                            return Truncate(s, 80);

                        case 4101:
                        case 4104:
                            return Date.FormatedDateToLongDate(s);

                        default:
                            break;
                    }
                    break;

                // K15A

                case 120:
                    switch (sruNo)
                    {
                        case 5702:
                        case 5712:
                        case 5722:
                        case 5732:
                        case 5742:
                        case 5752:
                            return FormatPnr(s);

                        case 5703:
                        case 5713:
                        case 5723:
                        case 5733:
                        case 5743:
                        case 5753:
                            return Date.FormatedDateToLongDate(s);

                        default:
                            break;
                    }
                    break;

                // K5

                case 180:
                    switch (sruNo)
                    {
                        case 3600:
                        case 3640:
                        case 3650:
                        case 3652:
                        case 3662:
                        case 3664:
                        case 3665:
                        case 3666:
                            // K5 free-text fields are capped at 80 characters, 3651 goes through
                            // FormatPnr, and the listed date fields go through
                            // Date.FormatedDateToLongDate. Other K5 numbers fall out of the switch
                            // and return s unchanged.
                            return Truncate(s, 80);

                        case 3651:
                            return FormatPnr(s);

                        case 3601:
                        case 3602:
                        case 3603:
                        case 3604:
                        case 3609:
                        case 3610:
                        case 3641:
                        case 3642:
                        case 3653:
                        case 3654:
                        case 3667:
                        case 3668:
                            return Date.FormatedDateToLongDate(s);

                        default:
                            break;
                    }
                    break;

                // N7

                case 186:
                case 222:
                    switch (sruNo)
                    {
                        case 8580:
                            return FormatPnr(s);
                        default:
                            break;
                    }
                    break;

                // NE, NEA, T2

                case 187:
                case 188:
                case 220:
                    switch (sruNo)
                    {
                        case 7020:
                            return Truncate(s, 80);
                        default:
                            break;
                    }
                    break;

                // K6

                case 195:
                    switch (sruNo)
                    {
                        case 3640:
                        case 3650:
                        case 3652:
                        case 3662:
                        case 3664:
                        case 3700:
                        case 3713:
                            return Truncate(s, 80);

                        case 3651:
                            return FormatPnr(s);

                        case 3641:
                        case 3642:
                        case 3653:
                        case 3654:
                        case 3667:
                        case 3668:
                        case 3701:
                        case 3702:
                        case 3703:
                        case 3704:
                        case 3709:
                        case 3710:
                            return Date.FormatedDateToLongDate(s);

                        default:
                            break;
                    }
                    break;

                // INK3SU

                case 204:
                    switch (sruNo)
                    {
                        case 8620:
                            // Användaridentitet
                            string s3 = "";
                            // Ignores the entry's own text and writes the text of another field of
                            // this form instead, always from mult 1, truncated to 36 characters.
                            // The 8840 case below does the same with a different source field.
                            s3 = GetString(204000050, 1);
                            return Truncate(s3, 36);

                        case 8840:
                            // Avsändarens e-post
                            string s4 = "";
                            s4 = GetString(204000040, 1);
                            return Truncate(s4, 36);

                        default:
                            break;
                    }
                    break;

                // K10

                case 205:
                    switch (sruNo)
                    {
                        case 4530:
                        case 4560:
                        case 4564:
                        case 4565:
                        case 4566:
                            return FormatPnr(s);

                        case 4544:
                            return Date.FormatedDateToLongDate(s);

                        default:
                            break;
                    }
                    break;

                // K12

                case 206:
                    switch (sruNo)
                    {
                        case 5030:
                        case 5031:
                            return FormatPnr(s);

                        case 5111:
                            return Date.FormatedDateToLongDate(s);

                        default:
                            break;
                    }
                    break;

                // K10A

                case 207:
                    switch (sruNo)
                    {
                        case 4530:
                            return FormatPnr(s);

                        case 4837:
                            return Date.FormatedDateToLongDate(s);

                        default:
                            break;
                    }
                    break;

                // K15B

                case 210:
                    switch (sruNo)
                    {
                        case 5801:
                        case 5851:
                            return FormatPnr(s);

                        case 5802:
                        case 5852:
                            return Date.FormatedDateToLongDate(s);

                        default:
                            break;
                    }
                    break;

                // INK3SU

                case 215:
                    switch (sruNo)
                    {
                        case 8620:
                            // Användaridentitet
                            string s7 = "";
                            // Same substitution as for form 204, reading fields of form 215 on
                            // mult 1.
                            s7 = GetString(215000050, 1);
                            return Truncate(s7, 36);

                        case 8840:
                            // Avsändarens e-post
                            string s8 = "";
                            s8 = GetString(215005040, 1);
                            return Truncate(s8, 36);

                        default:
                            break;
                    }
                    break;

                // K13

                case 227:
                    switch (sruNo)
                    {
                        case 5401:
                        case 5411:
                        case 5421:
                        case 5430:
                        case 5441:
                        case 5501:
                        case 5601:
                            return Truncate(s, 36);

                        case 5412:
                        case 5431:
                        case 5442:
                            return FormatPnr(s);

                        default:
                            break;
                    }
                    break;

                // K2

                case 240:
                    switch (sruNo)
                    {
                        case 3800:
                        case 3840:
                        case 3850:
                        case 3852:
                        case 3862:
                        case 3864:
                        case 3914:
                        case 3915:
                        case 3929:
                        case 3930:
                            return Truncate(s, 80);

                        case 3851:
                        case 3932:
                        case 3935:
                        case 3938:
                        case 3941:
                            return FormatPnr(s);

                        case 3841:
                        case 3842:
                        case 3853:
                        case 3854:
                        case 3867:
                        case 3868:
                            return Date.FormatedDateToLongDate(s);

                        default:
                            break;
                    }
                    break;

                // K8

                case 245:
                    switch (sruNo)
                    {
                        case 4000:
                        case 4001:
                            return Truncate(s, 80);

                        case 4002:
                        case 4005:
                            return Date.FormatedDateToLongDate(s);
                        default:
                            break;
                    }
                    break;

                // N4

                case 242:
                case 250:
                    switch (sruNo)
                    {
                        case 8501:
                        case 8505:
                        case 8509:
                        case 8513:
                        case 8519:
                        case 8525:
                        case 8533:
                        case 8539:
                        case 8545:
                        case 8549:
                        case 8553:
                        case 8558:
                        case 8562:
                        case 8566:
                        case 8570:
                        case 8573:
                        case 8576:
                            // N4 text fields are capped at 36 characters, and both form numbers
                            // 242 and 250 share this rule.
                            return Truncate(s, 36);

                        case 8514:
                        case 8520:
                        case 8526:
                        case 8534:
                        case 8540:
                            return FormatPnr(s);

                        default:
                            break;
                    }
                    break;

                // K11

                case 249:
                    switch (sruNo)
                    {
                        case 4530:
                            return FormatPnr(s);
                        default:
                            break;
                    }
                    break;

                // FRI

                case 386:
                    switch (sruNo)
                    {
                        // Same line-break escaping as the INK1 text field, with a 4000-character
                        // limit.
                        case 99:
                            s = s.Replace("\r\n", "\\n");
                            s = s.Replace("\r", "\\n");
                            s = s.Replace("\n", "\\n");
                            return Truncate(s, 4000);
                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }
            return s;
        }

        /// <summary>
        /// Number formatting for one SRU entry. Listed fields use four decimals through Andel_4,
        /// two decimals through DecimalStr, or the small-value rule in RoundUpSmall. All other
        /// numbers reach the final line and are rounded by CTMath.Round and written by
        /// DoubleToString.
        /// </summary>
        string Format(long formNo, long sruNo, double v)
        {
            // ------
            // FORMS
            // ------
            switch (formNo)
            {
                // K7

                case 115:
                    switch (sruNo)
                    {
                        case 4118:
                            return Andel_4(v);
                        default:
                            break;
                    }
                    break;

                // K5

                case 180:
                    switch (sruNo)
                    {
                        case 3618:
                        case 3626:
                        case 3646:
                        case 3656:
                            return Andel_4(v);
                        default:
                            break;
                    }
                    break;

                // N8

                case 189:
                case 223:
                    switch (sruNo)
                    {
                        case 8401:
                        case 8406:
                        case 8411:
                        case 8451:
                        case 8454:
                        case 8461:
                        case 8466:
                        case 8481:
                            return Andel_4(v);
                        default:
                            break;
                    }
                    break;

                // K6

                case 195:
                    switch (sruNo)
                    {
                        case 3646:
                        case 3656:
                        case 3718:
                        case 3729:
                            return Andel_4(v);
                        default:
                            break;
                    }
                    break;

                // K12

                case 206:
                    switch (sruNo)
                    {
                        case 5110:
                        case 5303:
                            // K12 amounts written with two decimals. K13 and N4 use the same
                            // helper for their listed numbers.
                            return DecimalStr(v);
                        default:
                            break;
                    }
                    break;

                // K4

                case 225:
                    switch (sruNo)
                    {
                        case 3100:
                        case 3110:
                        case 3120:
                        case 3130:
                        case 3140:
                        case 3150:
                        case 3160:
                        case 3170:
                        case 3180:
                        case 3190:
                        case 3200:
                        case 3210:
                            return RoundUpSmall(v);
                        default:
                            break;
                    }
                    break;

                // K13

                case 227:
                    switch (sruNo)
                    {
                        case 5400:
                        case 5410:
                        case 5420:
                        case 5440:
                        case 5500:
                        case 5600:
                        case 5602:
                        case 5603:
                            return DecimalStr(v);
                        default:
                            break;
                    }
                    break;

                // K2

                case 240:
                    switch (sruNo)
                    {
                        case 3846:
                        case 3856:
                        case 3934:
                        case 3937:
                        case 3940:
                        case 3943:
                            return Andel_4(v);
                        default:
                            break;
                    }
                    break;

                // N4

                case 242:
                case 250:
                    switch (sruNo)
                    {
                        case 8517:
                        case 8523:
                        case 8529:
                            return DecimalStr(v);
                        default:
                            break;
                    }
                    break;

                // K8

                case 245:
                    switch (sruNo)
                    {
                        case 4019:
                            return Andel_4(v);
                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }

            // Default path: round is false on the way here, so this is where ordinary amounts
            // become whole numbers.
            return FormatString.DoubleToString(CTMath.Round(v));
        }

        string SetZeroField(double v)
        {

            return v != 0 ? FormatString.DoubleToString(CTMath.Round(v)) : "0";
        }

        /// <summary>
        /// Rounds to two decimals and writes them through Double2String and ComToDec. A value that
        /// rounds to zero is written as the literal "0.00".
        /// </summary>
        string DecimalStr(double d)
        {
            d = CTMath.RoundDecimals(2, d);

            return (d != 0) ? FormatString.ComToDec(FormatString.Double2String(d, 2)) : "0.00";
        }

        /// <summary>
        /// Values from 0 up to, but not including, 0.5 are written as "1" instead of rounding to
        /// zero, so 0.3 gives "1". Values of 0.5 and above, and all negative values, go through
        /// CTMath.Round. Zero also gives "1", but FilterOut rejects zero-valued entries without
        /// text before Format is called.
        /// </summary>
        string RoundUpSmall(double d)
        {
            if (d >= 0 && d < 0.5) return "1";

            return FormatString.DoubleToString(CTMath.Round(d)); // "XXXXXXXXXXXX"
        }

        /// <summary>
        /// Four-decimal share. A value that is zero after rounding is written as the literal
        /// "0.0000"; otherwise Double2String formats it with four decimals and the result passes
        /// through ComToDec.
        /// </summary>
        string Andel_4(double d)
        {
            // Negativa värden tas bort
            d = CTMath.RoundDecimals(4, CTMath.PosValue(d));

            return (d != 0) ? FormatString.ComToDec(FormatString.Double2String(d, 4)) : "0.0000";
        }

        //--------------------------------------------------------

        public double GetValueX(long controlNo, long aMultNo, ref string text)
        {
            // Reads one field by control number, returning the number and passing text back
            // through the ref parameter. A numeric field sets text to "" and returns its value, or
            // 0 when unset. A text field sets text, with null becoming "", and returns 0. When the
            // form, page or field is missing, it shows a message, returns 0 and leaves text as the
            // caller passed it.
            long formNo = CTMath.ControlNoToFormNo(controlNo);
            long pageNo = CTMath.ControlNoToPageNo(controlNo);
            long fieldNo = CTMath.ControlNoToFieldNo(controlNo);

            long multNo = aMultNo;
            // Mult 0 stands for the multiple of the current pass; every reader in this class
            // applies the same rule.
            if (multNo == 0)
            {
                multNo = this.multNo;
            }

            Form form = formModel.GetForm(formNo, multNo);

            if (form != null)
            {
                Page page = form.GetPage(pageNo);
                if (page != null)
                {
                    Field field = page.GetField(fieldNo);
                    if (field != null)
                    {
                        if (WinSkattMain.Instance.AnyForm.IsNumericFld(controlNo, multNo, formModel))
                        {
                            text = "";
                            if (field.GetCurrent().Value != null)
                            {
                                return (double)field.GetCurrent().Value;
                            }
                        }
                        else
                        {
                            if (field.GetCurrent().Text != null)
                            {
                                text = field.GetCurrent().Text;
                            }
                            else
                            {
                                text = "";
                            }
                        }
                    }
                    else
                    {
                        QuickMessage.Show("GetField anropas med icke existerande fältnummer!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
                    }
                }
                else
                {
                    QuickMessage.Show("GetField anropas med icke existerande sidanummer!");
                }
            }
            else
            {
                QuickMessage.Show("GetField anropas med icke existerande blankett!");
            }
            return 0;
        }

        /// <summary>
        /// Text-only read that returns the field's text, or "" when the text is null. It also
        /// returns "" after a message when the field is numeric or when the form, page or field is
        /// missing. ExportForm compares its result with "X".
        /// </summary>
        private string GetXValue(long controlNo, long aMultNo)
        {
            long formNo = CTMath.ControlNoToFormNo(controlNo);
            long pageNo = CTMath.ControlNoToPageNo(controlNo);
            long fieldNo = CTMath.ControlNoToFieldNo(controlNo);
            long multNo = aMultNo;

            if (multNo == 0)
            {
                multNo = this.multNo;
            }

            Form form = formModel.GetForm(formNo, multNo);

            if (form != null)
            {
                Page page = form.GetPage(pageNo);
                if (page != null)
                {
                    Field field = page.GetField(fieldNo);
                    if (field != null)
                    {
                        if (!WinSkattMain.Instance.AnyForm.IsNumericFld(controlNo, multNo, formModel))
                        {
                            if (field.GetCurrent().Text != null)
                            {
                                return field.GetCurrent().Text;
                            }
                        }
                        else
                        {
                            QuickMessage.Show("GetField anropas med numeriskt fältattribut!");
                        }
                    }
                    else
                    {
                        QuickMessage.Show("GetField anropas med icke existerande fältnummer!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
                    }
                }
                else
                {
                    QuickMessage.Show("GetField anropas med icke existerande sidanummer!");
                }
            }
            else
            {
                QuickMessage.Show("GetField anropas med icke existerande blankett!");
            }
            return "";
        }

        /// <summary>
        /// Numeric-only read that returns the field's value, or 0 when unset. It returns 0 after a
        /// message when the field is a text field or doesn't exist. Callers such as
        /// ExceptionHandler compare the result with 0, so a missing field behaves like an empty one
        /// apart from the message.
        /// </summary>
        private double GetValue(long controlNo, long aMultNo)
        {
            long formNo = CTMath.ControlNoToFormNo(controlNo);
            long pageNo = CTMath.ControlNoToPageNo(controlNo);
            long fieldNo = CTMath.ControlNoToFieldNo(controlNo);
            long multNo = aMultNo;

            if (multNo == 0)
            {
                multNo = this.multNo;
            }

            Form form = formModel.GetForm(formNo, multNo);

            if (form != null)
            {
                Page page = form.GetPage(pageNo);
                if (page != null)
                {
                    Field field = page.GetField(fieldNo);
                    if (field != null)
                    {
                        if (WinSkattMain.Instance.AnyForm.IsNumericFld(controlNo, multNo, formModel))
                        {
                            if (field.GetCurrent().Value != null)
                            {
                                return (double)field.GetCurrent().Value;

                            }
                        }
                        else
                        {
                            QuickMessage.Show("GetField anropas med icke numeriskt fältattribut!");
                        }
                    }
                    else
                    {
                        QuickMessage.Show("GetField anropas med icke existerande fältnummer!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
                    }
                }
                else
                {
                    QuickMessage.Show("GetField anropas med icke existerande sidanummer!");
                }
            }
            else
            {
                QuickMessage.Show("GetField anropas med icke existerande blankett!");
            }
            return 0;
        }

        /// <summary>
        /// Reads either kind of field as a string. Numeric values go through double.ToString, which
        /// follows the current culture rather than the FormatString helpers; text is returned as
        /// stored. Unset values, and missing locations after a message, give "". ExportDelagare
        /// trims the result to test whether a partner row is filled.
        /// </summary>
        private string GetString(long controlNo, long aMultNo)
        {
            long formNo = CTMath.ControlNoToFormNo(controlNo);
            long pageNo = CTMath.ControlNoToPageNo(controlNo);
            long fieldNo = CTMath.ControlNoToFieldNo(controlNo);

            long multNo = aMultNo;
            if (multNo == 0)
            {
                multNo = this.multNo;
            }

            Form form = formModel.GetForm(formNo, multNo);

            if (form != null)
            {
                Page page = form.GetPage(pageNo);
                if (page != null)
                {
                    Field field = page.GetField(fieldNo);
                    if (field != null)
                    {
                        if (WinSkattMain.Instance.AnyForm.IsNumericFld(controlNo, multNo, formModel))
                        {
                            if (field.GetCurrent().Value != null)
                            {

                                return ((double)field.GetCurrent().Value).ToString();

                            }
                        }
                        else
                        {
                            if (field.GetCurrent().Text != null)
                            {
                                return field.GetCurrent().Text;
                            }
                        }
                    }
                    else
                    {
                        QuickMessage.Show("GetField anropas med icke existerande fältnummer!" + MoreInfo(formNo, pageNo, fieldNo, multNo));
                    }
                }
                else
                {
                    QuickMessage.Show("GetField anropas med icke existerande sidanummer!");
                }
            }
            else
            {
                QuickMessage.Show("GetField anropas med icke existerande blankett!");
            }
            return "";
        }

        /// <summary>
        /// Silent counterpart of the getters: returns true only when form, page and field all exist
        /// for the resolved mult, and never shows a message. CheckExportForm uses it before reading
        /// field 950.
        /// </summary>
        private bool FieldExists(long controlNo, long aMultNo)
        {
            long formNo = CTMath.ControlNoToFormNo(controlNo);
            long pageNo = CTMath.ControlNoToPageNo(controlNo);
            long fieldNo = CTMath.ControlNoToFieldNo(controlNo);
            long multNo = aMultNo;

            if (multNo == 0)
            {
                multNo = this.multNo;
            }

            Form form = formModel.GetForm(formNo, multNo);

            if (form != null)
            {
                Page page = form.GetPage(pageNo);
                if (page != null)
                {
                    Field field = page.GetField(fieldNo);
                    if (field != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the ShowZero flag of the field's current value, or false when any part of the
        /// path is missing. GetOneOfTwoValues uses it to accept an explicit zero.
        /// </summary>
        private bool IsShowZero(long controlNo, long aMultNo)
        {
            long formNo = CTMath.ControlNoToFormNo(controlNo);
            long pageNo = CTMath.ControlNoToPageNo(controlNo);
            long fieldNo = CTMath.ControlNoToFieldNo(controlNo);
            long multNo = aMultNo;

            if (multNo == 0)
            {
                multNo = this.multNo;
            }

            Form form = formModel.GetForm(formNo, multNo);

            if (form != null)
            {
                Page page = form.GetPage(pageNo);
                if (page != null)
                {
                    Field field = page.GetField(fieldNo);
                    if (field != null)
                    {
                        if (field.GetCurrent().ShowZero)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        //--------------------------------------------------------

        bool FilterOut(long formNo, long sruNo)
        {
            return false;
        }

        /// <summary>
        /// Rejects entries that would carry nothing: empty text together with a zero value.
        /// Whitespace text passes, and so does any non-zero value, negatives included.
        /// </summary>
        bool FilterOut(double value, string text)
        {
            // Ingen mening med att spara informationen

            if (text.Length == 0 && value == 0) return true;

            return false;
        }

        /// <summary>
        /// Returns true when an entry should be written. SRU number 999 is never written. For the
        /// listed forms, certain SRU numbers are dropped when a companion field has a non-zero
        /// value or non-empty text; for example, for form 137, entry 7650 is dropped when
        /// GetValue(137000011) is non-zero. Entries that survive the form rules must still pass
        /// FilterOut.
        /// </summary>
        bool ExceptionHandler(long formNo, long multNo, long sruNo, double value, string text)
        {
            string s1 = "";
            string s2 = "";

            if (FilterOut(formNo, sruNo))
            {
                return false;
            }

            // Specialfall

            if (sruNo == 999)
            {
                return false;
            }

            // Detaljlogik

            switch (formNo)
            {
                // K7

                case 115:
                    switch (sruNo)
                    {
                        case 4102:
                            // GetValueX leaves the ref text unchanged when the companion field is
                            // missing and sets it to "" for a numeric field. Starting from "",
                            // either case counts as empty and the entry is kept.
                            s1 = "";
                            GetValueX(115000056, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 4103:
                            s2 = "";
                            GetValueX(115000055, multNo, ref s2);
                            if (s2 != "") return false;
                            break;

                        case 4123:
                            // Numeric companion: the entry is dropped whenever that field is
                            // non-zero, negatives included. A missing field reads as 0 after a
                            // message, so the entry is kept.
                            if (GetValue(115000063, multNo) != 0) return false;
                            break;

                        case 4124:
                            if (GetValue(115000022, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // INK2R

                case 136:
                    switch (sruNo)
                    {
                        case 7450:
                            if (GetValue(136005056, multNo) != 0) return false;
                            break;

                        case 7550:
                            if (GetValue(136005055, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // INK2S

                case 137:
                    switch (sruNo)
                    {
                        case 7650:
                            if (GetValue(137000011, multNo) != 0) return false;
                            break;

                        case 7750:
                            if (GetValue(137000010, multNo) != 0) return false;
                            break;

                        case 7670:
                            if (GetValue(137000067, multNo) != 0) return false;
                            break;

                        case 7770:
                            if (GetValue(137000066, multNo) != 0) return false;
                            break;

                        case 8040:
                            s1 = "";
                            GetValueX(137000131, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 8041:
                            s1 = "";
                            GetValueX(137000130, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 8044:
                            s1 = "";
                            GetValueX(137000133, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 8045:
                            s1 = "";
                            GetValueX(137000132, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // K5

                case 180:
                    switch (sruNo)
                    {
                        case 3611:
                            s1 = "";
                            GetValueX(180000027, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 3612:
                            s2 = "";
                            GetValueX(180000028, multNo, ref s2);
                            if (s2 != "") return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // INK2R

                case 183:
                    switch (sruNo)
                    {
                        case 7450:
                            if (GetValue(183005056, multNo) != 0) return false;
                            break;

                        case 7550:
                            if (GetValue(183005055, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // NE

                case 187:
                    switch (sruNo)
                    {
                        case 7630:
                            if (GetValue(187005076, multNo) != 0) return false;
                            break;

                        case 7730:
                            if (GetValue(187005075, multNo) != 0) return false;
                            break;

                        case 8046:
                            s1 = "";
                            GetValueX(187000131, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 8047:
                            s2 = "";
                            GetValueX(187000130, multNo, ref s2);
                            if (s2 != "") return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // NEA

                case 188:
                    switch (sruNo)
                    {
                        case 7680:
                            if (GetValue(188005031, multNo) != 0) return false;
                            break;

                        case 7780:
                            if (GetValue(188005030, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // K6

                case 195:
                    switch (sruNo)
                    {
                        case 3711:
                            s1 = "";
                            GetValueX(195000053, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 3712:
                            s2 = "";
                            GetValueX(195000052, multNo, ref s2);
                            if (s2 != "") return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // N3A

                case 196:
                    switch (sruNo)
                    {
                        case 6534:
                            if (GetValue(196005030, multNo) != 0) return false;
                            break;

                        case 6633:
                            if (GetValue(196005028, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // N3B

                case 197:
                    switch (sruNo)
                    {
                        case 7809:
                            if (GetValue(197000039, multNo) != 0) return false;
                            break;

                        case 7830:
                            if (GetValue(197000025, multNo) != 0) return false;
                            break;

                        case 7909:
                            if (GetValue(197000038, multNo) != 0) return false;
                            break;

                        case 7930:
                            if (GetValue(197000024, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // INK3S

                case 202:
                    switch (sruNo)
                    {
                        case 8040:
                            s1 = "";
                            GetValueX(202000071, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 8041:
                            s2 = "";
                            GetValueX(202000070, multNo, ref s2);
                            if (s2 != "") return false;
                            break;

                        case 8044:
                            s1 = "";
                            GetValueX(202000081, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 8045:
                            s2 = "";
                            GetValueX(202000080, multNo, ref s2);
                            if (s2 != "") return false;
                            break;

                        case 8686:
                            if (GetValue(202000021, multNo) != 0) return false;
                            break;

                        case 8695:
                            if (GetValue(202000041, multNo) != 0) return false;
                            break;

                        case 8786:
                            if (GetValue(202000020, multNo) != 0) return false;
                            break;

                        case 8795:
                            if (GetValue(202000040, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // K12

                case 206:
                    switch (sruNo)
                    {
                        case 5114:
                            if (GetValue(206000029, multNo) != 0) return false;
                            break;

                        case 5115:
                            if (GetValue(206000028, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // INK4S

                case 209:
                    switch (sruNo)
                    {
                        case 7650:
                            if (GetValue(209000031, multNo) != 0) return false;
                            break;

                        case 7750:
                            if (GetValue(209000030, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // INK3S

                case 212:
                    switch (sruNo)
                    {
                        case 8040:
                            s1 = "";
                            GetValueX(212000071, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 8041:
                            s2 = "";
                            GetValueX(212000070, multNo, ref s2);
                            if (s2 != "") return false;
                            break;

                        case 8044:
                            s1 = "";
                            GetValueX(212000081, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 8045:
                            s2 = "";
                            GetValueX(212000080, multNo, ref s2);
                            if (s2 != "") return false;
                            break;

                        case 8686:
                            if (GetValue(212000021, multNo) != 0) return false;
                            break;

                        case 8695:
                            if (GetValue(212000041, multNo) != 0) return false;
                            break;

                        case 8786:
                            if (GetValue(212000020, multNo) != 0) return false;
                            break;

                        case 8795:
                            if (GetValue(212000040, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // INK2S

                case 216:
                    switch (sruNo)
                    {
                        case 7650:
                            if (GetValue(216000011, multNo) != 0) return false;
                            break;

                        case 7750:
                            if (GetValue(216000010, multNo) != 0) return false;
                            break;

                        case 7670:
                            if (GetValue(216000067, multNo) != 0) return false;
                            break;

                        case 7770:
                            if (GetValue(216000066, multNo) != 0) return false;
                            break;

                        case 8040:
                            s1 = "";
                            GetValueX(216000131, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 8041:
                            s1 = "";
                            GetValueX(216000130, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 8044:
                            s1 = "";
                            GetValueX(216000133, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 8045:
                            s1 = "";
                            GetValueX(216000132, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // INK4S

                case 218:
                    switch (sruNo)
                    {
                        case 7650:
                            if (GetValue(218000031, multNo) != 0) return false;
                            break;

                        case 7750:
                            if (GetValue(218000030, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // T2

                case 220:
                    switch (sruNo)
                    {
                        case 2204:
                            if (GetValue(220000021, multNo) != 0) return false;
                            break;

                        case 2205:
                            if (GetValue(220000020, multNo) != 0) return false;
                            break;

                        case 2235:
                            if (GetValue(220000035, multNo) != 0) return false;
                            break;

                        case 2236:
                            if (GetValue(220000028, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // T1

                case 235:
                    switch (sruNo)
                    {
                        case 2103:
                            if (GetValue(235000023, multNo) != 0) return false;
                            break;

                        case 2104:
                            if (GetValue(235000015, multNo) != 0) return false;
                            break;

                        case 2118:
                            if (GetValue(235000033, multNo) != 0) return false;
                            break;

                        case 2119:
                            if (GetValue(235000022, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // K2

                case 240:
                    switch (sruNo)
                    {
                        case 3860:
                            s1 = "";
                            GetValueX(240000054, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 3861:
                            s2 = "";
                            GetValueX(240000053, multNo, ref s2);
                            if (s2 != "") return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // N3B

                case 241:
                    switch (sruNo)
                    {
                        case 7809:
                            if (GetValue(241000039, multNo) != 0) return false;
                            break;

                        case 7830:
                            if (GetValue(241000025, multNo) != 0) return false;
                            break;

                        case 7909:
                            if (GetValue(241000038, multNo) != 0) return false;
                            break;

                        case 7930:
                            if (GetValue(241000024, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                // K8

                case 245:
                    switch (sruNo)
                    {
                        case 4003:
                            s1 = "";
                            GetValueX(245000023, multNo, ref s1);
                            if (s1 != "") return false;
                            break;

                        case 4004:
                            s2 = "";
                            GetValueX(245000022, multNo, ref s2);
                            if (s2 != "") return false;
                            break;

                        case 4024:
                            if (GetValue(245000048, multNo) != 0) return false;
                            break;

                        case 4025:
                            if (GetValue(245000045, multNo) != 0) return false;
                            break;

                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }

            // Applied after the form-specific rules; the entry is written only when both checks
            // pass.
            if (FilterOut(value, text)) return false;

            return true;
        }

        //--------------------------------------------------------

        public double GetOneOfTwoValues(long fieldOne, long fieldTwo, long multNo)
        {
            // Uses the second field when it is positive or flagged ShowZero, and otherwise returns
            // the first. For example, second 0 without ShowZero and first 500 gives 500; second 0
            // with ShowZero gives 0; second -100 without ShowZero falls back to the first.
            if ((GetValue(fieldTwo, multNo) > 0) || IsShowZero(fieldTwo, multNo))
            {
                return GetValue(fieldTwo, multNo);

            }
            return GetValue(fieldOne, multNo);

        }

        //--------------------------------------------------------

        private void Update1M()
        {
            // Copies form 102, mult 1, into form 103, mult 1, through AnyForm.SetField, before
            // form 103 is exported. Text fields use GetXValue, plain numbers use GetValue, and
            // paired fields use GetOneOfTwoValues. Most targets share the source's lower digits,
            // but some don't: 102000724 goes to 103000035, and 102005120 to 103005121. A missing
            // source field shows a message and copies "" or 0.
            WinSkattMain.Instance.AnyForm.SetField(103000006, GetXValue(102000006, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000007, GetXValue(102000007, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000008, GetXValue(102000008, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000009, GetXValue(102000009, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000060, GetXValue(102000060, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000200, GetXValue(102000200, 1), 1, formModel);

            // Each pair copies the second source field when it is positive or marked ShowZero, and
            // the first otherwise. Here, 102000011 wins over 102000010 for target 103000011 only
            // on those terms.
            WinSkattMain.Instance.AnyForm.SetField(103000011, (GetOneOfTwoValues(102000010, 102000011, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000013, (GetOneOfTwoValues(102000012, 102000013, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000021, (GetOneOfTwoValues(102000020, 102000021, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000023, (GetOneOfTwoValues(102000022, 102000023, 1)), 1, formModel);

            WinSkattMain.Instance.AnyForm.SetField(103000025, (GetOneOfTwoValues(102000024, 102000025, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000028, (GetOneOfTwoValues(102000027, 102000028, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000029, GetValue(102000029, 1), 1, formModel);

            WinSkattMain.Instance.AnyForm.SetField(103000014, GetValue(102000014, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000016, GetValue(102000016, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000017, GetValue(102000017, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000018, GetValue(102000018, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000033, GetValue(102000033, 1), 1, formModel);

            WinSkattMain.Instance.AnyForm.SetField(103000035, GetValue(102000724, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000036, GetValue(102000725, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000041, (GetOneOfTwoValues(102000040, 102000041, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000046, GetValue(102000046, 1), 1, formModel);

            WinSkattMain.Instance.AnyForm.SetField(103000051, (GetOneOfTwoValues(102000050, 102000051, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000049, GetValue(102000049, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000052, GetValue(102000052, 1), 1, formModel);

            WinSkattMain.Instance.AnyForm.SetField(103000066, GetValue(102000066, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000067, GetValue(102000067, 1), 1, formModel);

            WinSkattMain.Instance.AnyForm.SetField(103000031, (GetOneOfTwoValues(102000030, 102000031, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000043, (GetOneOfTwoValues(102000042, 102000043, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000048, (GetOneOfTwoValues(102000047, 102000048, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000051, (GetOneOfTwoValues(102000050, 102000051, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000058, (GetOneOfTwoValues(102000057, 102000058, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000065, (GetOneOfTwoValues(102000064, 102000065, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000062, (GetOneOfTwoValues(102000061, 102000062, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000063, (GetOneOfTwoValues(102000091, 102000063, 1)), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000081, GetValue(102000080, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000084, GetValue(102000083, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103000090, GetValue(102000089, 1), 1, formModel);

            WinSkattMain.Instance.AnyForm.SetField(103000068, GetValue(102000068, 1), 1, formModel);

            WinSkattMain.Instance.AnyForm.SetField(103000045, GetValue(102000045, 1), 1, formModel);

            //-----

            WinSkattMain.Instance.AnyForm.SetField(103005006, GetXValue(102005006, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005125, GetValue(102005125, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005028, GetValue(102005028, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005029, GetValue(102005029, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005032, GetValue(102005032, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005033, GetValue(102005033, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005034, GetValue(102005034, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005035, GetValue(102005035, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005037, GetValue(102005037, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005038, GetValue(102005038, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005039, GetValue(102005039, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005040, GetValue(102005040, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005041, GetValue(102005041, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005042, GetValue(102005042, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005043, GetValue(102005043, 1), 1, formModel);

            WinSkattMain.Instance.AnyForm.SetField(103005058, GetValue(102005058, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005059, GetValue(102005059, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005070, GetValue(102005070, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005071, GetValue(102005071, 1), 1, formModel);

            WinSkattMain.Instance.AnyForm.SetField(103005080, GetValue(102005080, 1), 1, formModel);

            WinSkattMain.Instance.AnyForm.SetField(103005121, GetValue(102005120, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005124, GetValue(102005123, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005130, GetValue(102005129, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005133, GetValue(102005132, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005135, GetValue(102005134, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005136, GetValue(102005136, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005140, GetXValue(102005140, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005150, GetXValue(102005150, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005151, GetXValue(102005151, 1), 1, formModel);

            WinSkattMain.Instance.AnyForm.SetField(103005081, GetXValue(102005081, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005090, GetXValue(102005090, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005091, GetXValue(102005091, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005092, GetXValue(102005092, 1), 1, formModel);
            WinSkattMain.Instance.AnyForm.SetField(103005093, GetXValue(102005093, 1), 1, formModel);

            // d1 starts at 0 and stays 0 unless form 900's first multiple is 1, so 103005107 is
            // then set to 0. Only d1 is copied.
            double d1 = 0;
            double d2 = 0;
            bool b1 = false;

            this.GetNedsEgenAvgSB(ref d1, ref d2, ref b1);

            WinSkattMain.Instance.AnyForm.SetField(103005107, d1, 1, formModel);
        }

        //

        public void GetNedsEgenAvgSB(ref double regionalNeds, ref double nedsMedelAlders,
                                                                                ref bool delagareHB_EnkeltBolag)
        {
            // Fills the three results only when form 900's first multiple is 1; otherwise the
            // caller's values stay unchanged. The second amount prefers 900000179 over 900005130,
            // as GetOneOfTwoValues decides. The flag is the negation of field 900000178 converted
            // by FormatString.DoubleToBool.
            if (formModel.GetFirstMultNo(900) == 1)
            {
                regionalNeds = GetValue(900005135, 1);
                nedsMedelAlders = GetOneOfTwoValues(900005130, 900000179, 1);

                delagareHB_EnkeltBolag = !FormatString.DoubleToBool(GetValue(900000178, 1));
            }


        }

        //--------------------------------------------------------

        public bool DoExport(bool isETjanst)
        {
            // Writes the forms that belong to the main form, in a fixed order: the order of the
            // ExportForms calls is the order of the blocks in the file. Each call covers every
            // multiple of that form, and an unmatched main form writes nothing.
            switch (mainForm)
            {
                case 102:
                    if (doExportInk1)
                    {
                        // Only the first multiple of form 103 is exported. Update1M runs before
                        // that multiple is checked, so the copy happens even when form 103 has no
                        // multiple, and then nothing is written for it.
                        long multNoInk1 = formModel.GetFirstMultNo(103);
                        Update1M();
                        if (multNoInk1 != 0)
                        {
                            ExportOneForm(103, multNoInk1);
                        }
                    }
                    ExportForms(386);
                    ExportForms(205);
                    ExportForms(207);
                    ExportForms(187);
                    ExportForms(188);
                    ExportForms(242);
                    ExportForms(223);
                    ExportForms(235);
                    ExportForms(220);
                    ExportForms(240);
                    ExportForms(225);
                    ExportForms(180);
                    ExportForms(195);
                    ExportForms(115);
                    ExportForms(245);
                    ExportForms(206);
                    ExportForms(227);
                    ExportForms(120);
                    ExportForms(210);
                    RSchema = false;
                    ExportForms(196);
                    ExportForms(222);
                    ExportForms(249);
                    break;

                case 135:
                    ExportForms(137);
                    BasUppgifter = false;
                    ExportForms(136);
                    ExportForms(197);
                    ExportForms(250);
                    ExportForms(186);
                    ExportForms(189);
                    break;

                case 182:
                    ExportForms(216);
                    BasUppgifter = false;
                    ExportForms(183);
                    ExportForms(386);
                    ExportForms(241);
                    ExportForms(242);
                    ExportForms(222);
                    ExportForms(223);
                    break;

                case 190:
                    ExportForms(203);
                    ExportForms(204);
                    ExportForms(202);
                    ExportForms(191);
                    RSchema = false;
                    ExportForms(197);
                    ExportForms(250);
                    ExportForms(186);
                    ExportForms(189);
                    break;

                case 214:
                    ExportForms(213);
                    ExportForms(215);
                    ExportForms(212);
                    ExportForms(194);
                    RSchema = false;
                    ExportForms(386);
                    ExportForms(241);
                    ExportForms(242);
                    ExportForms(222);
                    ExportForms(223);
                    break;

                case 140:
                    ExportForms(209);
                    ExportForms(141);
                    ExportForms(197);
                    ExportForms(186);
                    // Partner forms go through ExportDelagareForms, which writes one block per
                    // filled partner row instead of one block per multiple.
                    ExportDelagareForms(145);
                    break;

                case 217:
                    ExportForms(218);
                    ExportForms(219);
                    ExportForms(386);
                    ExportForms(241);
                    ExportForms(222);
                    ExportDelagareForms(221);
                    break;

                // No main form was found, so only the K10 forms 205 and 207 are written.
                case 0:
                    ExportForms(205);
                    ExportForms(207);
                    break;

                default:
                    break;
            }

            // sucess starts true and only this test clears it, so the result tells whether any
            // form block was written.
            if (!isFormHeaderExported)
            {
                sucess = false;
            }
            return sucess;
        }

        void ExportOneForm(long formNo, long aMultNo)
        {
            // Runs the check pass and, only if it found something, the write pass with header and
            // end tag. ExportForm loads the layout again for the write pass. The flag is reset
            // afterwards so the next multiple starts out empty.
            CheckExportForm(formNo, aMultNo, false);
            if (!noSRUValues)
            {
                ExportFormHeader(formNo, aMultNo);
                ExportForm(formNo, aMultNo);
                ExportFormEnd();
            }
            noSRUValues = true;
        }

        void ExportForms(long formNo)
        {
            long aMultNo = formModel.GetFirstMultNo(formNo);
            // Walks the multiples in model order, and GetNextMultNo returns 0 after the last one.
            // A form without multiples gives 0 from GetFirstMultNo and writes nothing.
            while (aMultNo != 0)
            {
                ExportOneForm(formNo, aMultNo);
                aMultNo = formModel.GetNextMultNo(formNo, aMultNo);
            }
        }

        void ExportDelagareForms(long formNo)
        {
            long aMultNo = formModel.GetFirstMultNo(formNo);
            while (aMultNo != 0)
            {
                // is4DU true makes the check depend only on field 950. The flag is reset after
                // each multiple, as in ExportOneForm.
                CheckExportForm(formNo, aMultNo, true);
                if (!noSRUValues)
                {
                    ExportDelagare(aMultNo);
                }
                noSRUValues = true;
                aMultNo = formModel.GetNextMultNo(formNo, aMultNo);
            }
        }

        //--------------------------------------------------------

        public bool CreateExportArray(string fileName)
        {
            // Replaces sieImport with a new instance and has WinSkattMain load the named layout
            // from the application path. The boolean result decides whether the pass goes on to
            // build and walk the data list.
            sieImport = new SieImport();
            return WinSkattMain.Instance.CreateImportArray(sieImport, fileName, ApplicationRoot.ApplicationPath);
        }

        /// <summary>
        /// Check-pass walk over dataList. Each entry's control number is mapped back to its SRU
        /// number before CheckExportFormX judges it. A null dataList does nothing.
        /// </summary>
        public void CheckExportFormX()
        {
            if (sieImport.dataList != null)
            {
                for (int i = 0; i < sieImport.dataList.Count; i++)
                {
                    DataSRU data = sieImport.dataList[i] as DataSRU;
                    // Both callers set round to false before the walk, so the value is passed on
                    // as stored.
                    double value = round ? CTMath.Round(data.value) : data.value;
                    CheckExportFormX(sieImport.ControlNoToSruNo(data.controlNo), data.multNo, value, data.text);
                }
            }
        }

        /// <summary>
        /// Write-pass twin of CheckExportFormX: the same walk and mapping, but each accepted entry
        /// is written as an #UPPGIFT line.
        /// </summary>
        public void ExportFormX()
        {
            if (sieImport.dataList != null)
            {
                for (int i = 0; i < sieImport.dataList.Count; i++)
                {
                    DataSRU data = sieImport.dataList[i] as DataSRU;
                    double value = round ? CTMath.Round(data.value) : data.value;
                    ExportFormX(sieImport.ControlNoToSruNo(data.controlNo), data.multNo, value, data.text);
                }
            }
        }

        /// <summary>
        /// Turns layout lines into data entries for the current multiple and returns true once at
        /// least one entry was created. When sruArray is null, nothing is built and false is
        /// returned, so the caller skips the walk.
        /// </summary>
        public bool CreateDataList()
        {
            bool created = false;
            if (sieImport.sruArray != null)
            {
                // A new list for each call, so entries from an earlier form or multiple never mix
                // into this one.
                sieImport.dataList = new ArrayList();

                string text = "";
                long count = sieImport.sruArray.Count;
                for (int i = 0; i < count; i++)
                {
                    string line = sieImport.sruArray[i].ToString();
                    // Only lines with "=" and "SRUKOD" and without "SIEONLY" count. The SRU number
                    // is the text between the first "D" and the first "=". For example, "SRUKOD
                    // 7011 = x" has its first D at index 5 and "=" at 12, giving " 7011 ", which
                    // trims to "7011". long.Parse throws when that text isn't a number.
                    if (line.Contains("=") && line.Contains("SRUKOD") && !line.Contains("SIEONLY"))
                    {
                        line = line.Substring(line.IndexOf("D") + 1, line.IndexOf("=") - (line.IndexOf("D") + 1));
                        line = line.Trim();
                        long controlNo = sieImport.SruNoToConrolNo(long.Parse(line));
                        // SruNoToConrolNo returns 0 for SRU numbers that have no field, and those
                        // lines are skipped. A negative control number is read and stored by its
                        // absolute value.
                        if (controlNo != 0)
                        {
                            // Reads through the overload bound to the multNo field, so SetMultNo
                            // must have run first. text is shared across iterations, and each
                            // successful read reassigns it.
                            double value = GetValue(CTMath.AbsValue(controlNo), ref text);
                            if (controlNo < 0) controlNo *= -1;
                            // Stores the entry under the positive control number as a string; the
                            // walks later map it back with ControlNoToSruNo.
                            sieImport.CreateControlNoSRU(controlNo.ToString(), value, text);
                            created = true;
                        }
                    }
                }
            }
            return created;
        }

        /// <summary>
        /// Binds the read to the multiple stored by SetMultNo.
        /// </summary>
        private double GetValue(long controlNo, ref string text)
        {
            return GetValueX(controlNo, multNo, ref text);
        }

        //--------------------------------------------------------

        private void ExportDelagarePart(long sruNo, string s)
        {
            // Partner lines are written only when non-empty, so unfilled cells produce no #UPPGIFT
            // line.
            if (s.Length != 0) WriteStr(upgStr, sruNo, s);
        }

        /// <summary>
        /// Zero amounts are skipped and negative amounts are written.
        /// </summary>
        private void ExportDelagarePart(long sruNo, double d)
        {
            if (d != 0) WriteStr(upgStr, sruNo, d);
        }

        private void ExportDelagare(long multNo)
        {
            // Writes one #BLANKETT block per filled partner row. Rows start at control 145000040,
            // or at 221000040 when the description period is "P4", and step by 10. In each row,
            // the base field holds the person number, fields +1 to +5 hold the amounts for 8101 to
            // 8105, and +6 holds the text for 7050. For example, the second row uses 145000050 for
            // the person number and 145000051 to 145000056 for its data.
            long controlNo = 145000040;
            if (beskPeriod == "P4")
            {
                controlNo = 221000040;
            }

            // i runs from 1 to 23, so 23 rows are examined; i serves only as a counter.
            for (int i = 1; i < 24; i++)
            {
                // A row is written only when its person-number field holds non-blank text. Rows
                // with amounts but no person number are skipped.
                if (GetString(controlNo, multNo).Trim() != "")
                {
                    // Each partner row gets its own block, with the form name for 145 and
                    // basInfo's identity, followed by the period dates 7011 and 7012 from the same
                    // multiple.
                    ExportFormHeader(145, multNo);
                    if (beskPeriod == "P4")
                    {
                        ExportDelagarePart(7011, Date.FormatedDateToLongDate(GetString(221000006, multNo)));
                        ExportDelagarePart(7012, Date.FormatedDateToLongDate(GetString(221000007, multNo)));
                    }
                    else
                    {
                        ExportDelagarePart(7011, Date.FormatedDateToLongDate(GetString(145000006, multNo)));
                        ExportDelagarePart(7012, Date.FormatedDateToLongDate(GetString(145000007, multNo)));
                    }
                    ExportDelagarePart(8100, FormatPnr(GetString(controlNo, multNo)));
                    ExportDelagarePart(8101, GetValue(controlNo + 1, multNo));
                    ExportDelagarePart(8102, GetValue(controlNo + 2, multNo));
                    ExportDelagarePart(8103, GetValue(controlNo + 3, multNo));
                    ExportDelagarePart(8104, GetValue(controlNo + 4, multNo));
                    ExportDelagarePart(8105, GetValue(controlNo + 5, multNo));
                    ExportDelagarePart(7050, GetString(controlNo + 6, multNo));
                    ExportFormEnd();
                }
                // Moves to the next row even when the current row was skipped, keeping the stride
                // of 10.
                controlNo += 10;
            }
        }

        //--------------------------------------------------------

        private void SetMultNo(long aMultNo)
        {
            multNo = aMultNo;
        }

        private void SetDoRound(bool aRound)
        {
            round = aRound;
        }
    }

    //--------------------------------------------------------
}
