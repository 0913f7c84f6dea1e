/*
 * Writes a line-based tagged text export for "ANST" forms through one StreamWriter. CreateInfoSru
 * writes a description block (#DATABESKRIVNING… and #MEDIELEV…) from the sender details that
 * SetInfo1 and SetInfo2 store. DoExport writes one #BLANKETT block whose #UPPGIFT lines are read
 * from the FormModel. Fields are addressed by control numbers built from ExportFormNo, so that
 * property must be set before DoExport. Person and organisation numbers get a two-digit prefix
 * from FormatPnr, and every line passes through WriteStr(string), which drops output when there is
 * no stream.
 */
namespace GalmeVik
{
    using System;
    using System.IO;
    using System.Windows;
    using CoreCommonTypes;
    using CoreFormModel;
    using CommonWinSkattFunctions;
    using WinSkatt;
    using WinSkattMainClass;
    using CoreUtilities;

    public class ByraAnstand
    {
        /// <summary>
        /// Destination for every line; when null, all writes are skipped without error.
        /// </summary>
        private StreamWriter fileStream;
        /// <summary>
        /// Set by ExportFormHeader and checked by ExportFileEnd and DoExport, so #FIL_SLUT is only
        /// written after a form block has started.
        /// </summary>
        private Boolean isFormHeaderExported;
        private FormModel formModel;
        private string organisationsnummer;
        private string foretag;
        private string gatuadress;
        private string postnummer;
        private string postort;
        private string avdelning;
        private string namn;
        private string email;
        private string telefon;
        private string fax;
        /// <summary>
        /// Fallback instance number that GetString uses when it is called with instance 0.
        /// </summary>
        private long multNo;
        /// <summary>
        /// Form number combined with local control numbers in GetControlNo; read by DoExport as the
        /// form to export.
        /// </summary>
        private long exportFormNo;

        public const string blankettStr = "#BLANKETT";
        public const string identitetStr = "#IDENTITET";
        public const string upgStr = "#UPPGIFT";
        public const string blankettSlutStr = "#BLANKETTSLUT";
        public const string filSlutStr = "#FIL_SLUT";

        public const string databesk_StartStr     = "#DATABESKRIVNING_START";
        public const string produktStr            = "#PRODUKT";
        public const string skapadStr             = "#SKAPAD";
        public const string programStr            = "#PROGRAM";
        public const string filNStr               = "#FILNAMN";
        public const string databesk_SlutStr      = "#DATABESKRIVNING_SLUT";
        public const string kommentarStr          = "#SYSTEMINFO";
        public const string medieL_StartStr       = "#MEDIELEV_START";
        
        public const string orgNrStr              = "#ORGNR";
        public const string namnStr               = "#NAMN";
        public const string adressStr             = "#ADRESS";
        public const string pNrStr                = "#POSTNR";
        public const string pOrtStr               = "#POSTORT";
        public const string avdelningStr          = "#AVDELNING";
        public const string kontaktStr            = "#KONTAKT";
        public const string eMailStr              = "#EMAIL";
        public const string telefonStr            = "#TELEFON";
        public const string faxStr                = "#FAX";

        public const string medieL_SlutStr        = "#MEDIELEV_SLUT";
        /// <summary>
        /// Result flag returned by DoExport; it starts true and only DoExport sets it to false.
        /// </summary>
        private bool sucess = true;

        /// <summary>
        /// Sets only the stream, so the sender fields stay null until SetInfo1 and SetInfo2 are
        /// called, which CreateInfoSru needs because ExportInfoEnd reads their Length.
        /// </summary>
        public ByraAnstand(StreamWriter afileStream)
        {
            this.fileStream = afileStream;
        }

        /// <summary>
        /// Gives the model, contact name and organisation number that ExportFormHeader and
        /// GetString need for DoExport; the address and contact fields remain unset.
        /// </summary>
        public ByraAnstand(StreamWriter afileStream, FormModel aFormModel, string aNamn, string orgNo)
        {
            this.formModel = aFormModel;
            this.namn = aNamn;
            this.organisationsnummer = orgNo;
            this.isFormHeaderExported = false;
            this.fileStream = afileStream;

        }

        /// <summary>
        /// Stores the sender identity and address lines written by ExportInfoEnd; any of them left
        /// null makes that method throw.
        /// </summary>
        public void SetInfo1(string aOrganisationsnummer, string aForetag, string aGatuadress, string aPostnummer, string aPostort)
        {
            this.organisationsnummer = aOrganisationsnummer;
            this.foretag             = aForetag;
            this.gatuadress          = aGatuadress;
            this.postnummer          = aPostnummer;
            this.postort             = aPostort;
        }

        /// <summary>
        /// Stores the department and contact details; ExportInfoEnd writes each one only when it is
        /// non-empty, but none of them may be null.
        /// </summary>
        public void SetInfo2(string aAvdelning, string aNamn, string aEmail, string aTel, string aFax)
        {
            this.avdelning = aAvdelning;
            this.namn = aNamn;
            this.email = aEmail;
            this.telefon = aTel;
            this.fax = aFax;
        }
        //---------------------------------------------------------------------

        public void CreateInfoSru()
        {
            // Writes the whole description block in order: header lines, a fixed file-name line,
            // then the sender block and its closing tag.
            ExportInfoHeader();
            WriteStr("#FILNAMN BLANKETTER.ANST");
            ExportInfoEnd();

        }

        /// <summary>
        /// Adds a two-digit prefix to the raw digits from GetPersonNumberRawData, chosen by
        /// category: "19" or "20" for a physical person, "18", "20" or "19" for a
        /// samordningsnummer, and "16" for anything else. Both person categories check the
        /// over-a-hundred-years test first and only then the born-after-2000 test. An empty input
        /// returns "" and null would throw.
        /// </summary>
        private string FormatPnr(string s)
        {
            if (s.Length > 0)
            {
                if (WinSkattMain.Instance.GetIsFysiker(s))
                {
                    if (WinSkattForm.OverHundredYearsOld(s))
                        return "19" + FormatString.GetPersonNumberRawData(s);
                    else
                    {
                        if (WinSkattMain.Instance.AnyForm.BornAfter2000(s))
                            return "20" + FormatString.GetPersonNumberRawData(s);
                        else
                            return "19" + FormatString.GetPersonNumberRawData(s);
                    }
                }
                else if (WinSkattMain.Instance.IsSamordningsNr(s))
                {
                    if (WinSkattForm.OverHundredYearsOld(s))
                        return "18" + FormatString.GetPersonNumberRawData(s);
                    else
                    {
                        if (WinSkattMain.Instance.AnyForm.BornAfter2000(s))
                            return "20" + FormatString.GetPersonNumberRawData(s);
                        else
                            return "19" + FormatString.GetPersonNumberRawData(s);
                    }
                }
                else
                    return "16"+ FormatString.GetPersonNumberRawData(s);
            }
            else
                return "";
        }

        // ---------------------------------------------------------------------

        private void WriteStr(string string1, string string2, int maxLength)
        {
            // Truncates the value to maxLength characters, so a 40-character company name written
            // with limit 30 keeps its first 30. A null value throws.
            WriteStr(string1 + " " + string2.Substring(0, (int)CTMath.MinValue(maxLength, string2.Length)));
        }

        /// <summary>
        /// Writes a tag, a long and a double separated by spaces, using the FormatString
        /// conversions for both numbers.
        /// </summary>
        private void WriteStr(string aString, long value1, double value2)
        {            
            WriteStr(aString + " " + FormatString.LongToString(value1) + " " + (FormatString.DoubleToString(value2)));
        }

        /// <summary>
        /// Writes a tag, a number and a text value; the long is passed to DoubleToString, so its
        /// text comes from the double formatter.
        /// </summary>
        private void WriteStr(string string1, long value, string string2)
        {
            WriteStr(string1 + " " + FormatString.DoubleToString(value) + " " + string2);
        }

        /// <summary>
        /// Every other WriteStr overload funnels through here.
        /// </summary>
        public void WriteStr(string text)
        {
            if (fileStream != null)
            {
                fileStream.WriteLine(text);
            }
        }

        /// <summary>
        /// Always returns 1; the closing tag depends only on whether a form header was written.
        /// </summary>
        private int ExportFileEnd()
        {
            if (isFormHeaderExported)
            {
                WriteStr(filSlutStr);
            }
            return 1;
        }

        private int ExportInfoHeader()
        {
            WriteStr(databesk_StartStr);
            WriteStr("#PRODUKT ANST");
            // The timestamp is the current-culture DateTime text with ':' and '-' removed, so its
            // exact layout, including any spaces or other separators, depends on the machine's
            // culture settings.
            string dt = DateTime.Now.ToString();
            dt = dt.Replace(":", "");
            dt = dt.Replace("-", "");

            WriteStr("#SKAPAD " + dt);
            WriteStr("#PROGRAM Skatt 2017.7.103 Exempelforlaget");
            return 1;
        }

        /// <summary>
        /// Ends the description part and writes the sender block. The organisation number goes
        /// through FormatPnr, the name, address and city are cut to 30, 30 and 15 characters, and
        /// the postal code is only trimmed. The optional lines are skipped when their field is
        /// empty.
        /// </summary>
        private int ExportInfoEnd()
        {
            WriteStr(databesk_SlutStr);
            WriteStr(medieL_StartStr);
            WriteStr("#ORGNR " + FormatPnr(organisationsnummer));
            WriteStr(namnStr, this.foretag, 30);
            if (avdelningStr.Length != 0 && this.gatuadress.Length != 0)
            {
                WriteStr(adressStr, this.gatuadress, 30);
            }
            WriteStr("#POSTNR " + this.postnummer.Trim());
            WriteStr(pOrtStr, this.postort, 15);
            if (avdelningStr.Length != 0 && this.avdelning.Length != 0)
            {
                WriteStr(avdelningStr, this.avdelning, 30);
            }
            if (avdelningStr.Length != 0 && this.namn.Length != 0)
            {
                WriteStr(kontaktStr, this.namn, 30);
            }
            if (avdelningStr.Length != 0 && this.email.Length != 0)
            {
                WriteStr(eMailStr, this.email, 50);
            }
            if (avdelningStr.Length != 0 && this.telefon.Length != 0)
            {
                WriteStr(telefonStr, this.telefon, 15);
            }
            if (avdelningStr.Length != 0 && this.fax.Length != 0)
            {
                WriteStr(faxStr, this.fax, 15);
            }
            WriteStr(medieL_SlutStr);
            return 1;
        }

        /// <summary>
        /// Opens the form block with the organisation number, a culture-dependent timestamp like
        /// the one in ExportInfoHeader, and the contact name cut to 30 characters, and then marks
        /// the header as written.
        /// </summary>
        private int ExportFormHeader(long formNo, long multNo)
        {
            WriteStr(blankettStr + " ANST");
            string dt = DateTime.Now.ToString();
            dt = dt.Replace(":", "");
            dt = dt.Replace("-", "");

            WriteStr(identitetStr + " " + FormatPnr(this.organisationsnummer) + " " + dt);
            WriteStr(namnStr, this.namn, 30);

            isFormHeaderExported = true;

            return 1;
        }

        private int ExportFormEnd()
        {
            WriteStr(blankettSlutStr);
            return 1;
        }

        /// <summary>
        /// Builds the location suffix shown in the missing-field message, with the worksheet name
        /// taken from the application's form info.
        /// </summary>
        private string MoreInfo(long formNo, long pageNo, long fieldNo, long multNo)
        {
            string formName = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(formNo);
            return "\n\nBlankett: " + formName + ", Sida: " + pageNo + ", Fält: " + fieldNo + ", Mult: " + multNo;
        }

        /// @name Export-rutiner. Misc
        //@{
        //------------------------------
        private string GetString(long controlNo, long aMultNo)
        {
            // Splits the combined control number into form, page and field with CTMath. It returns
            // a numeric field's value as double text, or a text field's text. Missing or null
            // values give "". A missing form, page or field shows a message box and also returns
            // "", so callers cannot tell a gap from an empty field.
            long formNo = CTMath.ControlNoToFormNo(controlNo);
            long pageNo = CTMath.ControlNoToPageNo(controlNo);
            long fieldNo = CTMath.ControlNoToFieldNo(controlNo);

            long mNo = aMultNo;

            if (mNo == 0)
            {
                mNo = multNo;
            }

            Form aForm = this.formModel.GetForm(formNo, mNo);

            if (aForm != null)
            {
                Page aPage = aForm.GetPage(pageNo);
                if (aPage != null)
                {
                    Field aF = aPage.GetField(fieldNo);
                    if (aF != null)
                    {
                        if(WinSkattMain.Instance.AnyForm.IsNumericFld(controlNo, mNo, this.formModel))
                        {
                            if (aF.GetCurrent().Value != null)
                            {
                                return ((double)aF.GetCurrent().Value.Value).ToString();
                            }
                        }
                        else
                        {
                            if (aF.GetCurrent().Text != null)
                            {
                                return aF.GetCurrent().Text;
                            }
                        }
                    }
                    else
                    {
                        CoreSharedResources.Dialogs.QuickMessage.Show("GetField anropas med icke existerande fältnummer!" + MoreInfo(formNo, pageNo, fieldNo, mNo));
                    }
                }
                else
                {
                    CoreSharedResources.Dialogs.QuickMessage.Show("GetField anropas med icke existerande sidanummer!");
                }
            }
            else
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("GetField anropas med icke existerande blankett!");
            }

            return "";
        }

        /// <summary>
        /// Prefixes a local control number with the export form number, for example form 5 and
        /// control 7 give 5000007.
        /// </summary>
        private long GetControlNo(long controlNo)
        {
            return exportFormNo * 1000000 + controlNo;
        }

        /// <summary>
        /// Hämtar ett värde från registry baserat på aktuell nyckel och subnyckel.
        /// </summary>
        /// <param name="subKey"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetRegValue(string subKey, string key)
        {
            // Reads from HKEY_CURRENT_USER and turns a missing value into "", so callers can parse
            // or test length without a null check.
            ModifyRegistry mreg = new ModifyRegistry();
            mreg.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
            mreg.SubKey = subKey;

            if (mreg.Read(key) == null)
            {
                return "";
            }
            else
            {
                return mreg.Read(key);
            }
        }
        //@}

        private void Export260X(long aFormNo, long aMultNo)
        {
            // A missing or non-numeric registry id leaves idNumber at 0, and because a long
            // argument selects the double overload, item 1 is then not written at all.
            long idNumber;
            long.TryParse(GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\skattekontor\\id", "id"), out idNumber);
            ExportDelagarePart(1, idNumber);
            ExportDelagarePart(2, GetString(GetControlNo(7),  aMultNo));
            ExportDelagarePart(3, GetString(GetControlNo(3), aMultNo));
	        
	        //delägare
            long aMultNo2 = formModel.GetFirstMultNo(exportFormNo);

            while (aMultNo2 != 0)
            {
                for (long i = 0; i < 19; i++)
                {
                    ExportDelagarePart(4, FormatPnr(GetString(GetControlNo(10 + 4 * i), aMultNo2)));
                }

                aMultNo2 = formModel.GetNextMultNo(exportFormNo, aMultNo2);
            }
	        
	        // Item 15 is written even when empty, as "0", through the special case in the string
	        // overload of ExportDelagarePart.
	        ExportDelagarePart(15, GetString(GetControlNo(98), aMultNo));
        }

        /// <summary>
        /// Writes one complete form block and the file end in a fixed order; ExportFormNo must
        /// already be set, and the FormModel given to the four-argument constructor is required.
        /// </summary>
        public bool DoExport()
        {
            long aFormNo = this.exportFormNo;
            long aMultNo = formModel.GetFirstMultNo(aFormNo);

            ExportFormHeader(aFormNo, aMultNo);
            Export260X(aFormNo, aMultNo);
            
            ExportFormEnd();

            ExportFileEnd();

            if (isFormHeaderExported == false)
            {
                sucess = false;
            }

            return sucess;
        }

        /// <summary>
        /// Writes "#UPPGIFT n value" only for a non-empty value, except that item 15 is always
        /// written and an empty value becomes "0"; a null value throws.
        /// </summary>
        private void ExportDelagarePart(long sruNo, string s)
        {
            if (s.Length != 0)
            {
                WriteStr(upgStr, sruNo, s);
            }
            if (sruNo == 15 && s.Length == 0)
            {
                WriteStr(upgStr, sruNo, "0");
            }
        }

        /// <summary>
        /// Numeric items are written only when non-zero, so a zero amount produces no line.
        /// </summary>
        private void ExportDelagarePart(long sruNo, double d)
        {
            if (d != 0)
            {
                WriteStr(upgStr, sruNo, d);
            }
        }

        /// <summary>
        /// Selects the form that DoExport exports and that GetControlNo uses as its prefix; it must
        /// be set before exporting.
        /// </summary>
        public long ExportFormNo
        {
            get
            {
                return exportFormNo;
            }

            set
            {
                exportFormNo = value;
            }
        }
    }
}
