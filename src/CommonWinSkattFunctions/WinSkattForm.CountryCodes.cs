/*
 * Checks a two-letter code entered in a form field against a fixed table of accepted letter pairs.
 * It returns the code in capitals when it is accepted, and an empty string when the field is empty
 * or the code is rejected. The value is read from the control and uppercased, and a two-character
 * value is written back in capitals before it is checked. The check is a switch on the first
 * letter with a nested switch on the second letter. A rejected value shows a stop message and then
 * calls SetZeroField on the same control, so a caller cannot tell an empty field from a rejected
 * one by the return value alone.
 */
#region HEADER

#region Imports

using System;
using System.Windows.Forms;

using Microsoft.Win32;

using CoreSharedResources;
using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using CoreDataBase;
using CoreConversionManager;
using CoreMain;
using CoreMainForm;
using CoreFormMode;
using CoreFormModel;
using System.Globalization;

#endregion

#region Namespace and Class

namespace CommonWinSkattFunctions
{
    public partial class WinSkattForm : MainForm
    {  
        #region Methods
        /// <summary>
        /// Takes the control number of the field and returns the accepted uppercase code or an
        /// empty string. Its side effects on the field depend on the path: an empty field is not
        /// touched, an accepted code is rewritten in capitals, and a rejected value gets a message
        /// and SetZeroField. For example, "se" becomes "SE", is written back, matches S followed by
        /// E, and "SE" is returned.
        /// </summary>
        public string CheckCountryCode(long controlNo)
        {
            // Starts as an empty string, so the empty-field branch at the end returns "" without
            // reading the control at all.
            string field = "";
            string firstChar = "";
            // Holds the second character of the code; its spelling is kept as it is used
            // throughout the nested switches.
            string seconfChar = "";
            
            // Only a field that has content is read and checked; for an empty field the method
            // returns at once with no message and no change to the field.
            if (IsAnythingInField(controlNo)) {
                // The raw text of the control; every later check and the write-back work on this
                // value and not on the control itself.
                field = GetXField(controlNo);
                // The conversion uses the current culture's casing rules, and all later
                // comparisons are case-sensitive against capital letters, so the accepted result
                // depends on this step.
                field = field.ToUpper(CultureInfo.CurrentCulture);//Ändra först alla bokstäver i landskoden till versaler
                // The length is taken after uppercasing and counts characters as they stand, so
                // spaces count too. " s" has length 2 but fails later because no first-letter case
                // matches a space. "SWE" has length 3 and goes straight to the else branch.
                if (field.Length == 2) {  //Koden ska vara 2 tecken lång
                    // This runs before the table lookup, so an invalid two-letter value such as
                    // "xx" is first written back as "XX" and only then replaced through
                    // SetZeroField further down.
                    SetField(controlNo, field);//Återskriv landskoden i all versaler 
                    
                    // Both characters are taken as one-character strings so they can be matched
                    // against the string case labels below. The length check above guarantees that
                    // both substrings exist.
                    firstChar = field.Substring(0, 1);
                    seconfChar = field.Substring(1, 1);
                    // There are cases for every first letter from A to Z except X, so any code
                    // that starts with X always ends in the rejection message. Each outer case
                    // holds an inner switch with no default: a match returns at once, and a miss
                    // falls to the break and leaves the outer switch.
                    switch (firstChar) 
                    {
                        case "A":
                            // As in every group below, a second letter that is not listed drops
                            // out of this inner switch to the break that follows, and that break
                            // leads to the rejection code after the outer switch.
                            switch (seconfChar)
                            {
                                case "D":
                                case "E":
                                case "F":
                                case "G":
                                case "I":
                                case "L":
                                case "M":
                                case "N":
                                case "O":
                                case "Q":
                                case "R":
                                case "S":
                                case "T":
                                case "U":
                                case "W":
                                case "X":
                                case "Z": 
                                    // An accepted code is returned in its uppercased form, which
                                    // is already the value in the control because of the earlier
                                    // write-back.
                                    return field;
                            } break;
                        case "B":
                            switch (seconfChar)
                            {
                                case "A":
                                case "B":
                                case "D":
                                case "E":
                                case "F":
                                case "G":
                                case "H":
                                case "I":
                                case "J":
                                case "M":
                                case "N":
                                case "O":
                                case "R":
                                case "S":
                                case "T":
                                case "V":
                                case "W":
                                case "Y":
                                case "Z": 
                                    return field;
                            } break;
                        case "C":
                            switch (seconfChar)
                            {
                                case "A":
                                case "C":
                                case "D":
                                case "F":
                                case "G":
                                case "H":
                                case "I":
                                case "K":
                                case "L":
                                case "M":
                                case "N":
                                case "O":
                                case "R":
                                case "U":
                                case "V":
                                case "X":
                                case "Y":
                                case "Z": 
                                    return field;
                            } break;
                        case "D":
                            switch (seconfChar)
                            {
                                case "E":
                                case "J":
                                case "K":
                                case "M":
                                case "O":
                                case "Z": 
                                    return field;
                            } break;
                        case "E":
                            switch (seconfChar)
                            {
                                case "C":
                                case "E":
                                case "G":
                                case "H":
                                case "R":
                                case "S":
                                case "T": 
                                    return field;
                            } break;
                        case "F":
                            switch (seconfChar)
                            {
                                case "I":
                                case "J":
                                case "K":
                                case "M":
                                case "O":
                                case "R": 
                                    return field;
                            } break;
                        case "G":
                            switch (seconfChar)
                            {
                                case "A":
                                case "B":
                                case "D":
                                case "E":
                                case "F":
                                case "G":
                                case "H":
                                case "I":
                                case "L":
                                case "M":
                                case "N":
                                case "P":
                                case "Q":
                                case "R":
                                case "S":
                                case "T":
                                case "U":
                                case "W":
                                case "Y": 
                                    return field;
                            } break;
                        case "H":
                            switch (seconfChar)
                            {
                                case "K":
                                case "M":
                                case "N":
                                case "R":
                                case "T":
                                case "U": 
                                    return field;
                            } break;
                        case "I":
                            switch (seconfChar)
                            {
                                case "D":
                                case "E":
                                case "L":
                                case "M":
                                case "N":
                                case "O":
                                case "Q":
                                case "R":
                                case "S":
                                case "T": 
                                    return field;
                            } break;
                        case "J":
                            switch (seconfChar)
                            {
                                case "E":
                                case "M":
                                case "O":
                                case "P": 
                                    return field;
                            } break;
                        case "K":
                            switch (seconfChar)
                            {
                                case "E":
                                case "G":
                                case "H":
                                case "I":
                                case "M":
                                case "N":
                                case "P":
                                case "R":
                                case "W":
                                case "Y":
                                case "Z": 
                                    return field;
                            } break;
                        case "L":
                            switch (seconfChar)
                            {
                                case "A":
                                case "B":
                                case "C":
                                case "I":
                                case "K":
                                case "R":
                                case "S":
                                case "T":
                                case "U":
                                case "V":
                                case "Y": 
                                    return field;
                            } break;
                        case "M":
                            switch (seconfChar)
                            {
                                case "A":
                                case "C":
                                case "D":
                                case "E":
                                case "G":
                                case "H":
                                case "K":
                                case "L":
                                case "M":
                                case "N":
                                case "O":
                                case "P":
                                case "Q":
                                case "R":
                                case "S":
                                case "T":
                                case "U":
                                case "V":
                                case "W":
                                case "X":
                                case "Y":
                                case "Z": 
                                    return field;
                            } break;
                        case "N":
                            switch (seconfChar)
                            {
                                case "A":
                                case "C":
                                case "E":
                                case "F":
                                case "G":
                                case "I":
                                case "L":
                                case "O":
                                case "P":
                                case "R":
                                case "U":
                                case "Z": 
                                    return field;
                            } break;
                        // O is the narrowest group together with Q: only one second letter is
                        // accepted, so "OM" passes and "OX" falls through to the rejection
                        // message.
                        case "O":
                            switch (seconfChar)
                            {
                                case "M": 
                                    return field;
                            } break;
                        case "P":
                            switch (seconfChar)
                            {
                                case "A":
                                case "E":
                                case "F":
                                case "G":
                                case "H":
                                case "K":
                                case "L":
                                case "M":
                                case "N":
                                case "R":
                                case "S":
                                case "T":
                                case "W":
                                case "Y": 
                                    return field;
                            } break;
                        // Only "QA" is accepted for this first letter.
                        case "Q":
                            switch (seconfChar)
                            {
                                case "A": 
                                    return field;
                            } break;
                        // R accepts five second letters; for example "RU" returns while "RA" is
                        // rejected.
                        case "R":
                            switch (seconfChar)
                            {
                                case "E":
                                case "O":
                                case "S":
                                case "U":
                                case "W":
                                    return field;
                            } break;
                        case "S":
                            switch (seconfChar)
                            {
                                case "A":
                                case "B":
                                case "C":
                                case "D":
                                case "E":
                                case "G":
                                case "H":
                                case "I":
                                case "J":
                                case "K":
                                case "L":
                                case "M":
                                case "N":
                                case "O":
                                case "R":
                                case "T":
                                case "V":
                                case "Y":
                                case "Z": 
                                    return field;
                            } break;
                        case "T":
                            switch (seconfChar)
                            {
                                case "C":
                                case "D":
                                case "F":
                                case "G":
                                case "H":
                                case "J":
                                case "K":
                                case "M":
                                case "N":
                                case "O":
                                case "P":
                                case "R":
                                case "T":
                                case "V":
                                case "W":
                                case "Z": 
                                    return field;
                            } break;
                        case "U":
                            switch (seconfChar)
                            {
                                case "A":
                                case "G":
                                case "M":
                                case "S":
                                case "Y":
                                case "Z": 
                                    return field;
                            } break;
                        case "V":
                            switch (seconfChar)
                            {
                                case "A":
                                case "C":
                                case "E":
                                case "G":
                                case "I":
                                case "N":
                                case "U": 
                                    return field;
                            } break;
                        // W accepts only F and S as the second letter.
                        case "W":
                            switch (seconfChar)
                            {
                                case "F":
                                case "S": 
                                    return field;
                            } break;
                        // Y accepts three second letters. The tab indentation on the first label
                        // does not change how the case matches.
                        case "Y":
                            switch (seconfChar)
                            {
								case "E":
                                case "T":
                                case "U": 
                                    return field;
                            } break;
                        // Z is the last first-letter group; there is no default on the outer
                        // switch, so any first letter that is not listed also reaches the
                        // rejection code below.
                        case "Z":
                            switch (seconfChar)
                            {
                                case "A":
                                case "M":
                                case "W": 
                                    return field;
                            } break;
                    }
                    // This is reached only for a two-character value that no case returned, either
                    // because its first letter has no case or because its second letter is not
                    // listed for that first letter. The message uses a stop image and names where
                    // a list of codes can be found.
                    QuickMessage.Show("Ni har ej angivit giltig landkod! Lista på landkoder finner ni i Informationsbanken.", QuickMessage.Image.STOP);
                    // This is called on the same control that was just rewritten in capitals, so
                    // whatever SetZeroField stores replaces the uppercased invalid code.
                    SetZeroField(controlNo);
                    // The assignment to field has no effect on the result beyond returning "", and
                    // the caller receives the same empty string as for an empty field.
                    return field = "";
                } else { //Koden ska vara 2 tecken lång
                    // This is the same stop message as for an unknown pair, so the user is not
                    // told whether the length or the letters were wrong.
                    QuickMessage.Show("Ni har ej angivit giltig landkod! Lista på landkoder finner ni i Informationsbanken.", QuickMessage.Image.STOP);
                    // As on the other rejection path, the field is handed to SetZeroField after
                    // the message is shown.
                    SetZeroField(controlNo);
                    return field = "";
                }
            } else { //Anything in field
                // Here field still holds its initial empty string, because GetXField was never
                // called on this path.
                return field;
            }
        }
        #endregion
        #endregion
    }
}

#endregion
