/*
 * Reads an SRU text file line by line in ISO-8859-1 and feeds each record into a SieImport
 * instance. Compile runs the loop and Statement handles one line: #BLANKETT sets the current form
 * and instance, #NAMN and #IDENTITET set the current person, and #UPPGIFT stores a value after
 * mapping its field code through the form's resource table. Values are stored only while the
 * current person number and name equal the ones given to the constructor. Compile stops early once
 * a different person follows the wanted one. The reader opens in the constructor and closes when
 * Compile ends, and a line that throws is reported in a dialog whose Cancel ends the import.
 */
using CoreCommonTypes;
using CoreMain;
using CoreSharedResources.Dialogs;
using CoreSharedResources;
using CoreUtilities;
using CoreImportExport.SIE;

using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;

namespace CoreImportExport.SRU
{
	public class SruParser
	{
		/// <summary>
		/// Becomes true once the wanted person has been seen; after that, a change of person ends
		/// Compile.
		/// </summary>
		bool foundPNo = false;
		public SieImport sruImport;
        /// <summary>
        /// When false, Compile stops as soon as name, person number and year are all set on
        /// sruImport.
        /// </summary>
        public bool full;
		private string fileName;
		private int lineNo = 0;
		private TextReader tr;
        private bool cancelImport = false;
        private bool _tabSeparated = false;

        protected bool importBLB;
        protected string importPersonNo;
        protected string importName;

        public SruParser(SieImport aSruImport, string aFileName, string aImportPersonNo, string aImportName, bool aFull = true, bool isImportBLB = false)
		{
            sruImport = aSruImport;
			fileName = aFileName;
            full = aFull;
            TabSeparated = false;

            // The file opens here, so a missing file throws from the constructor rather than from
            // Compile.
            tr = new StreamReader(aFileName, Encoding.GetEncoding(("ISO-8859-1")));

			foundPNo = false;
            importPersonNo = aImportPersonNo;
            importName = aImportName;
            importBLB = isImportBLB;
		}
		
		public bool CancelImport
        {
            get { return cancelImport; }
            set { cancelImport = value; }
        }

        public bool TabSeparated
        {
            get { return _tabSeparated; }
            set { _tabSeparated = value; }
        }

        /// <summary>
        /// Returns false when no reader exists or when the import is cancelled. A bad line is
        /// reported by Statement, and the loop stops if CancelImport was set there.
        /// </summary>
        public bool Compile(string PREV_BESKATTNINGS_AR_STR, bool fullImport = true)
        {
            if(tr == null)
            {
                return false;
            }
            string line = tr.ReadLine();

            while(line != null)
            {
                if(!full && sruImport.nameSet && sruImport.personNoSet && sruImport.yearSet)
                {
                    break;
                }
                // An importPersonNo of "0" turns off the early-stop check below.
                if(importPersonNo != "0")
                {
                    if(sruImport.personNo == importPersonNo && sruImport.name == importName)
                    {
                        foundPNo = true;
                    }
                    // The wanted person has been passed. The wanted identity is put back on
                    // sruImport before stopping, so the caller sees that person and not the one
                    // that follows.
                    if(sruImport.personNo != "" && foundPNo && sruImport.personNoSet && sruImport.personNo != importPersonNo && sruImport.name != importName)
                    {
                        sruImport.personNo = importPersonNo;
                        sruImport.name = importName;
                        break;
                    }
                }
                Statement(line, PREV_BESKATTNINGS_AR_STR);
                if(CancelImport)
                {
                    tr.Close();
                    return false;
                }
                line = tr.ReadLine();
            }
            tr.Close();
            return true;
        }

        /// <summary>
        /// Lists the forms that keep their code without the P4 suffix in a P4 block.
        /// </summary>
        bool IsFysikerOnlyForm(string formNo)
        {
            switch(formNo)
            {
                case "K10":
                case "K10A":
                case "K12":
                case "N3A":
                case "NE":
                case "NEA":
                case "T1":
                case "T2":
                    return true;
            }
            return false;
        }
		
        private void Statement(string line, string PREV_BESKATTNINGS_AR_STR)
		{
			string s, s2, identNoString, newSruNo;
            long sruNo = 0;
            double aValue = 0;
            string aText = "";
            string formNo = "";
            string controlNo;
            bool isMultiple = true;
            int newFormTry = -1;

			try
			{
				// Counts every line handled, including lines that fail, so the error dialog shows
				// the file line.
				lineNo++;

				string[] words= new string[30];
				line = line.Trim();

                // Tabs alone choose tab mode and any space chooses space mode; a line with neither
                // keeps the previous mode.
                if (line.Contains('\t') && !line.Contains(' '))
                {
                    TabSeparated = true;
                }
                else if(!line.Contains('\t') && line.Contains(' '))
                {
                    TabSeparated = false;
                }
                else if(line.Contains('\t') &&line.Contains(' '))
                {
                    TabSeparated = false;
                }

                if (TabSeparated)
                {
                    // Each pair of adjacent tabs becomes one tab, so a doubled tab adds no empty
                    // field; three tabs in a row still leave two.
                    line = Regex.Replace(line, "\t\t", "\t");
                    words = line.Split('\t');
                    for (int i = 0; i < words.Length; i++)
                    {
                        words[i] = words[i].Trim();
                    }
                }
                else
                {
                    s = "";
                    s = Regex.Replace(line, "\t", " ");
                    s = s.Trim();
                    // Consecutive spaces produce empty words, which are kept.
                    words = s.Split(' ');
                    for (int i = 0; i < words.Length; i++)
                    {
                        words[i] = words[i].Trim();
                    }
                }


                // words[1] holds the form identifier, ending in "-" + year + "P" + digit. With
                // "2023", "INK2S-2023P4" becomes "INK2S", maps to "2S" and then becomes "2SP4". A
                // header with no P suffix leaves formNo as "".
                if (line.Contains("#BLANKETT") && !line.Contains("#BLANKETTSLUT"))
				{
                    if (line.EndsWith("INK1"))
                    {
                        line = line.Replace("INK1", "");
                        line = line.Trim();
                    }

                    if (line.EndsWith("P4"))
                    {
                        words[1] = words[1].Replace("-" + PREV_BESKATTNINGS_AR_STR + "P4", "");
                        formNo = sruImport.GetFormNofromSRU(words[1]);
                        if(!IsFysikerOnlyForm(formNo))
                        {
                            formNo += "P4";
                        }
                    }
                    else if (line.EndsWith("P3"))
                    {
                        words[1] = words[1].Replace("-" + PREV_BESKATTNINGS_AR_STR + "P3", "");
                        formNo = sruImport.GetFormNofromSRU(words[1]);
                    }
                    else if (line.EndsWith("P2"))
                    {
                        words[1] = words[1].Replace("-" + PREV_BESKATTNINGS_AR_STR + "P2", "");
                        formNo = sruImport.GetFormNofromSRU(words[1]);
                    }
                    else if (line.EndsWith("P1"))
                    {
                        words[1] = words[1].Replace("-" + PREV_BESKATTNINGS_AR_STR + "P1", "");
                        formNo = sruImport.GetFormNofromSRU(words[1]);
                    }

                    // Registers the block and copies its code and instance number onto sruImport;
                    // the value lines that follow read them.
                    isMultiple = sruImport.IsMultiple(formNo);
                    newFormTry = sruImport.SetSRUMultNoFormNo(formNo, isMultiple);
                    sruImport.multNo = sruImport.SRUmultNo[newFormTry];
                    sruImport.formNo = sruImport.SRUformNo[newFormTry];

				}
				else if (line.Contains("#UPPGIFT"))
				{
                    // Values are kept only for the person chosen for this import.
                    if(sruImport.personNo == importPersonNo && sruImport.name.Trim() == importName.Trim())
                    {
                        // words[1] is the field code and words[2] the value text.
                        sruNo = long.Parse(words[1]);
                        controlNo = sruImport.formNo;
                        // The suffix chooses which mapping resource file CreateImportArray loads
                        // for this form.
                        if(importBLB)
                        {
                            controlNo += "_i";
                        }
                        else
                        {
                            controlNo += "_k";
                        }

                        // The table is reloaded for each value line. If the resource file does not
                        // exist, the value is dropped.
                        if(sruImport.CreateImportArray(controlNo))
                        {
                            sruImport.CreateEmptyDataList();
                            // An unmapped field code gives "0" as the key.
                            newSruNo = sruImport.SruNoToConrolNoString(sruNo);
                            s = words[2];
                            s = MainCore.Instance.HandleFormatImportSRU(sruImport.formNo, sruNo, s);
                            // If parsing fails, aValue stays 0 but the text is still stored with
                            // the entry.
                            double.TryParse(s, out aValue);
                            sruImport.CreateControlNoSRU(newSruNo, aValue, s);
                        }
                    }
				}
                else if(line.Contains("#NAMN"))
				{
                    s = "";
                    // Joins all words after the tag with single spaces.
                    for(int i = 1; i < words.Length; i++)
                    {
                        if(i > 1)
                        {
                            s += " ";
                        }

                        s += words[i];
                    }
                    sruImport.SetName(s);
				}
                else if (line.Contains("#IDENTITET"))
				{
					identNoString = words[1].Replace("-", "");
					s = identNoString;
					s2 = "";
					// A hyphen is dropped first, so "19750101-1234" reads as "197501011234". For
					// longer identities, the date part is taken starting 10 characters from the end.
					// The last four characters always form the serial part. For example,
					// "197501011234" gives "7501011234" (assuming length 12) and serial "1234". A
					// shorter identity leaves s unchanged and s2 empty.
					if(identNoString.Length > 10)
					{
						s = s.Substring(s.Length-10, s.Length-6);
						s2 = identNoString.Substring(identNoString.Length-4);
					}
					else if(identNoString.Length == 10)
					{
						// Example: "7501011234" gives date part "750101" and serial "1234".
						s = s.Substring(0, identNoString.Length-4);
						s2 = identNoString.Substring(identNoString.Length-4);
					}
					sruImport.SetPersonNo(FormatString.StringToLong(s), FormatString.StringToLong(s2));
				}
			}
			catch(Exception e)
			{
                // The message shows the line number and the line. OK skips the line; Cancel sets
                // CancelImport, so Compile closes the reader and returns false.
                if(QuickMessage.Show("Det är fel på rad " + lineNo + " i SIE-filen, raden kommer inte läsas in i programmet.\nRaden innehåller detta: "+line+"\nVill du fortsätta tryck Ok, avbryt inläsningen genom att trycka Avbryt", "Fel vid inläsning av SIE-fil", QuickMessage.Type.OKCANCEL, QuickMessage.Image.WARNING) == QuickMessage.ReturnValue.CANCEL)
                {
                    CancelImport = true;
                }
            }
		}
	}
}
