/*
 * Checks Swedish personal numbers, month ranges and two-letter country codes typed into the main
 * form's fields. Personal numbers are read as YYMMDD, a separator and four digits.
 * OverHundredYearsOld reads the separator, BornAfter2000 builds on it to pick the century, and
 * IsPensionarGamlaSystemet uses both to turn the two-digit year into a four-digit one. The Check
 * methods read a field with GetXField, show a QuickMessage on bad input, and then either normalise
 * the field with SetField or clear it. GrunddataK10 opens a dialog and, unless it is cancelled,
 * recalculates and refreshes the form and its warnings.
 */
using CommonWinSkattFunctions;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;
using CoreWarningManager;
using CoreInfo;
using CoreMainForm;
using CoreMain;
using CoreFormModel;
using System.Linq;

using System.Windows;


using CoreTableModel;
using System.Data.SqlClient;
using WinSkattMainClass;
using System;

namespace CommonWinSkattFunctions
{
    public partial class WinSkattForm:CoreMainForm.MainForm
    {      
        // för att kolla om år är före 2000
    
        public bool BornAfter2000(string pnr)
        {

            // Only the 11-character form with a separator is judged; a 10-digit number without one
            // returns false, so callers treat it as a 1900s birth.
            if (pnr.Length != 11)
                return false;
            // A '+' separator means the person is over a hundred, so the answer is false without
            // looking at the digits.
            if (!OverHundredYearsOld(pnr))
            {
                string twoDigitPNo = pnr.Substring(0, 2);
                // Prefixes above the value from GetTwoDigitYearString count as 1900s. For example,
                // if that value is 10, prefix 45 returns false and prefix 05 returns true.
                if (FormatString.StringToLong(twoDigitPNo) >= ((FormatString.StringToLong(GetTwoDigitYearString)) + 1) && (FormatString.StringToLong(twoDigitPNo)) <= 99)
                    return false;
                return true;
            }
            return false;
        }

        public static bool OverHundredYearsOld(string pnr)
        {
            if (pnr.Length != 11)
                return false;
            // The '+' at index 6 marks people aged 100 or more; any other separator or length
            // gives false.
            if (pnr.Substring(6, 1) == "+")
                return true;
            return false;
        }

        public bool IsPensionarGamlaSystemet(string pNo="")
        {
            // An empty argument falls back to the person number in BasInfo, so callers can omit it
            // for the current person.
            if (pNo.Length == 0)
                pNo = WinSkattMain.Instance.BasInfo.PersonNo;
            if (OverHundredYearsOld(pNo))
            {
                return true;
            }
            string one4DigitPNo = "";
            // Strings of two characters or fewer have no usable year and give false.
            if (pNo.Length > 2)
            {
                // The century comes from BornAfter2000. For example, "360101-1234" resolved to 19
                // gives 1936 and true, while resolved to 20 it gives 2036 and false.
                if (BornAfter2000(pNo))
                {
                    one4DigitPNo = "20" + pNo.Substring(0, 2);
                } else
                {
                    one4DigitPNo = "19" + pNo.Substring(0, 2);
                }
  
                // The bound is inclusive, so a year of 1937 returns true and 1938 returns false.
                return (FormatString.StringToDouble(one4DigitPNo) <= FormatString.StringToDouble("1937"));
            }
            return false;
        }

      

        public void GrunddataK10()
        {

            WinSkattDialogs.GrunddataK10.Open();
            // Cancel is read after Open returns; a cancelled dialog leaves the form untouched.
            if (!WinSkattDialogs.GrunddataK10.Cancel)
            {

                // Sums are recalculated before UpdateCtrls so the controls show new totals, and
                // warnings are reinitialised before being re-evaluated for the current form,
                // multiple and page.
                WinSkattMain.Instance.ActiveForm.SumAll();
                UpdateCtrls();
                WarningManager.Instance.ReInitialize();
                WarningManager.Instance.UpdateCurrentForm(this.FormNo,this.MultNo,this.PageNo);
            }

        }
 

        public void CheckPersonNumber(long controlNo, long multNo = 0)
        {            
                // A multNo of 0 means the form's current multiple from GetMultNo.
                if (multNo == 0)
                    multNo = GetMultNo();
            // An empty field is accepted silently.
            if (GetXField(controlNo, multNo) == "")
                    return;
                // An invalid value is only reported; the field keeps what was typed.
                if(!ValidatePersonNumber(GetXField(controlNo, multNo)))
                {
                    QuickMessage.Show("Felaktigt person/organisationsnummer.",QuickMessage.Image.INFORMATION);                    
                    return;
                }
                // A valid number without a separator gets a '-' at index 6, so "8001011234"
                // becomes "800101-1234"; values with '+' or '-' stay as entered.
                if (!GetXField(controlNo, multNo).Contains("-") && !GetXField(controlNo, multNo).Contains("+"))
                    SetField(controlNo, GetXField(controlNo, multNo).Insert(6, "-"), multNo);
           
        }

        public void CheckMYearShort(long controlNo, long multNo = 0)
        {
            if (multNo == 0)
                multNo = GetMultNo();
            bool smallerValue = true;
            // ValidateMonthDatesShort reports through smallerValue whether the months are in
            // order; that value is only read when the format is valid.
            if (!Date.ValidateMonthDatesShort(GetXField(controlNo, multNo), out smallerValue))
            {
                QuickMessage.Show("Felaktigt datum (ÅÅMM-ÅÅMM).", QuickMessage.Image.INFORMATION);
                // A malformed range is cleared as well as reported.
                SetField(controlNo, "", multNo);
                return;
            }
            // A well-formed range whose end month precedes its start month is also cleared.
            if(!smallerValue)
            {
                QuickMessage.Show("Slutmånad är före startmånad.", QuickMessage.Image.INFORMATION);
                SetField(controlNo, "", multNo);
            }
        }

        public string CheckCountryCodeEES(long controlNo)
        {
            string retVal = "";
            string first = "";
            string second = "";

            // An empty field returns "" with no message.
            if (IsAnythingInField(controlNo))
            {
                // The value is uppercased with the current culture, so "se" is accepted as "SE".
                retVal = GetXField(controlNo).ToUpper(System.Globalization.CultureInfo.CurrentCulture);
                if (retVal.Length == 2)
                {
                    // The uppercased value is written back only for two-letter entries.
                    SetField(controlNo, retVal);
                    first = retVal.Substring(0, 1);
                    second = retVal.Substring(1, 1);

                    // The switch branches on the first letter and then tests the second. A
                    // matching pair returns at once, and every break falls through to the
                    // rejection below.
                    switch (first)
                    {
                        case "A":
                            if (second == "T")
                                return retVal;
                            break;
                        case "B":
                            if (second == "E" ||
                                second == "G")
                                return retVal;
                            break;
                        case "C":
                            if (second == "Y" ||
                                second == "Z")
                                return retVal;
                            break;
                        case "D":
                            if (second == "E" ||
                                second == "K")
                                return retVal;
                            break;
                        case "E":
                            if (second == "E" ||
                                second == "S")
                                return retVal;
                            break;
                        case "F":
                            if (second == "I" ||
                                second == "R")
                                return retVal;
                            break;
                        case "G":
                            if (second == "B" ||
                                second == "I" ||
                                second == "R")
                                return retVal;
                            break;
                        case "H":
                            if (second == "U" ||
                                second == "R")
                                return retVal;
                            break;
                        case "I":
                            if (second == "E" ||
                                second == "S" ||
                                second == "T")
                                return retVal;
                            break;
                        case "L":
                            if (second == "I" ||
                                second == "T" ||
                                second == "U" ||
                                second == "V")
                                return retVal;
                            break;
                        case "M":
                            if (second == "T")
                                return retVal;
                            break;
                        case "N":
                            if (second == "L" ||
                                second == "O")
                                return retVal;
                            break;
                        case "P":
                            if (second == "L" ||
                                second == "T")
                                return retVal;
                            break;
                        case "R":
                            if (second == "O")
                                return retVal;
                            break;
                        case "S":
                            if (second == "E" ||
                                second == "I" ||
                                second == "K")
                                return retVal;
                            break;
                    }

                    // Two-letter codes not listed in the switch get a message and SetZeroField,
                    // and the method returns "".
                    QuickMessage.Show("Ni har ej angivit giltig EES landkod! Lista på landkoder finner ni i Informationsbanken.", QuickMessage.Image.INFORMATION);
                    SetZeroField(controlNo);
                    return retVal = "";
                }
                // Entries of any other length get the same message and clearing.
                QuickMessage.Show("Ni har ej angivit giltig EES landkod! Lista på landkoder finner ni i Informationsbanken.", QuickMessage.Image.INFORMATION);
                SetZeroField(controlNo);
                return retVal = "";

            }
            return retVal;

        }

    }
}
