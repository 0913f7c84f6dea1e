/*
 * Keeps a record's name, address, contact and backup settings and converts them to and from a flat
 * save list of "name=value" strings. GetAsSaveList writes every field except _isOrgNoValid between
 * "~<~" and "~>~" markers. FromSaveList looks each key up again through GetValueByName and
 * converts it back, so the two methods must agree on key text and value format. GetListByName
 * returns a nested list stored right after a named string entry. Setting PersonNo also writes the
 * static ApplicationInfo.ORGNR, which every instance shares.
 */
using System;
using System.Collections.Generic;
using CoreCommonTypes;
using static CoreFileSerializer.FileSerializer;

namespace CoreInfo
{
    /// <summary>
    /// [Serializable] lets runtime serializers copy the private fields; every field here is a
    /// string, double, int or bool, so none needs its own serialization support.
    /// </summary>
    [Serializable]
    public class BasInfo
    {
        /// <summary>
        /// Text fields start as empty strings, and ResetBasInfo restores the same values, though a
        /// public setter can still store null.
        /// </summary>
        private string _personNo = "";
        private string _name = "";
        private string _cOadress = "";
        private string _streetAdress = "";
        private string _zipCode = "";
        private string _city = "";
        private string _telephoneNo = "";
        private string _telephoneNoArb = "";
        private string _customNo = "";
        private string _comments = "";
        private string _country = "";
        private string _sate = "";
        private string _signatory = "";
        /// <summary>
        /// These three are doubles: GetAsSaveList writes them with ToString and FromSaveList reads
        /// them with double.Parse, which throws FormatException on text that is not a number, for
        /// example the empty value in "_dodsAr=".
        /// </summary>
        private double _noAdressFormat = 0;
        private double _civilstand = 0;
        private double _dodsAr = 0;

        private bool _isKoncern = false;
        private bool _isModerforetag = false;
        private bool _isDotterforetag = false;

        /// <summary>
        /// Copy counts default to 1, not 0, both here and in ResetBasInfo; they are read back with
        /// int.Parse, so a saved value must be a plain integer.
        /// </summary>
        private int _internBackupNoOfCopies = 1;
        private bool _internBackupLopande = false;
        private bool _checkBoxInternCopy = false;
        private bool _checkBoxInternExit = false;

        private int _externBackupNoOfCopies = 1;
        private bool _externBackupLopande = false;
        private bool _checkBoxExternCopy = false;
        private bool _checkBoxExternExit = false;

        private bool _checkBoxUSBCopy = false;
        private bool _checkBoxUSBExit = false;

        /// <summary>
        /// Time ranges and schedule intervals are plain ints with no range check in this class, so
        /// whatever a setter receives is saved and reloaded as is.
        /// </summary>
        private int _timeRangeIntern = 0;
        private int _timeRangeExtern = 0;

        private int _scheduledBackupIntervalIntern = 0;
        private int _scheduledBackupIntervalExtern = 0;

        private string _programVersion = "";
        /// <summary>
        /// _isOrgNoValid is reset by ResetBasInfo but is absent from GetAsSaveList and
        /// FromSaveList, so a loaded instance keeps whatever value it held before the load.
        /// </summary>
        private bool _isOrgNoValid = false;

        private string _backupFolderPath = "";
        private string _backupFolderPathExtern = "";

        /// <summary>
        /// Calls ResetBasInfo although the field initializers already hold the same values, so a
        /// new instance and a reset one start identical.
        /// </summary>
        public BasInfo()
        {
            ResetBasInfo();
        }

        /// <summary>
        /// Restores every field to its initializer value. It leaves ApplicationInfo.ORGNR
        /// untouched, so the static value survives a reset even though _personNo is cleared.
        /// </summary>
        public void ResetBasInfo()
        {
            _personNo = "";
            _name = "";
            _cOadress = "";
            _streetAdress = "";
            _zipCode = "";
            _city = "";
            _telephoneNo = ""; 
            _telephoneNoArb = "";
            _customNo = "";
            _comments = "";
            _country = "";
            _sate = "";
            _signatory = "";
            _noAdressFormat = 0;
            _civilstand = 0;
            _dodsAr = 0;

            _isKoncern = false;
            _isModerforetag = false;
            _isDotterforetag = false;

            _internBackupNoOfCopies = 1;
            _internBackupLopande = false;
            _checkBoxInternCopy = false;
            _checkBoxInternExit = false;

            _externBackupNoOfCopies = 1;
            _externBackupLopande = false;
            _checkBoxExternCopy = false;
            _checkBoxExternExit = false;

            _timeRangeIntern = 0;
            _timeRangeExtern = 0;

            _scheduledBackupIntervalIntern = 0;
            _scheduledBackupIntervalExtern = 0;

            _checkBoxUSBCopy = false;
            _checkBoxUSBExit = false;

            _programVersion = "";
            _isOrgNoValid = false;

            _backupFolderPath = "";
            _backupFolderPathExtern = "";

        }

        /// <summary>
        /// Builds a fresh list on each call: the start marker, then one "key=value" string per
        /// saved field in a fixed order, then the end marker. For example, a zip code of 12345 and
        /// no comments give "_zipCode=12345" and "_comments=". Values are written without escaping;
        /// a value containing '=' still reads back whole only because GetValueByName takes
        /// everything after the first '='.
        /// </summary>
        public List<object> GetAsSaveList()
        {
            // Key strings repeat the field names exactly and FromSaveList searches for the same
            // literals, so renaming a key on one side alone makes that field keep its current
            // value on load.
            return new List<object> 
            {
                "~<~",
                "_programVersion=" + _programVersion,
                "_personNo=" + _personNo,
                "_name=" + _name,
                "_customNo=" + _customNo,
                "_cOadress=" + _cOadress,
                "_streetAdress=" + _streetAdress,
                "_zipCode=" + _zipCode,
                "_city=" + _city,
                "_telephoneNo=" + _telephoneNo,
                "_telephoneNoArb=" + _telephoneNoArb,
                "_comments=" + _comments.FixNewlineSigns(),
                "_country=" + _country,
                "_sate=" + _sate,
                "_signatory=" + _signatory,
                "_noAdressFormat=" + _noAdressFormat.ToString(),
                "_civilstand=" + _civilstand.ToString(),
                "_dodsAr=" + _dodsAr.ToString(),
                "_isKoncern=" + Constants.BoolToString(_isKoncern),
                "_isModerforetag=" + Constants.BoolToString(_isModerforetag),
                "_isDotterforetag=" + Constants.BoolToString(_isDotterforetag),
                "_internBackupNoOfCopies=" + _internBackupNoOfCopies.ToString(),
                "_internBackupLopande=" + Constants.BoolToString(_internBackupLopande),
                "_checkBoxInternCopy=" + Constants.BoolToString(_checkBoxInternCopy),
                "_checkBoxInternExit=" + Constants.BoolToString(_checkBoxInternExit),
                "_externBackupNoOfCopies=" + _externBackupNoOfCopies.ToString(),
                "_externBackupLopande=" + Constants.BoolToString(_externBackupLopande),
                "_checkBoxExternCopy=" + Constants.BoolToString(_checkBoxExternCopy),
                "_checkBoxExternExit=" + Constants.BoolToString(_checkBoxExternExit),
                "_checkBoxUSBCopy=" + Constants.BoolToString(_checkBoxUSBCopy),
                "_checkBoxUSBExit=" + Constants.BoolToString(_checkBoxUSBExit),
                "_timeRangeIntern=" + _timeRangeIntern.ToString(),
                "_timeRangeExtern=" + _timeRangeExtern.ToString(),
                "_scheduledBackupIntervalIntern=" + _scheduledBackupIntervalIntern.ToString(),
                "_scheduledBackupIntervalExtern=" + _scheduledBackupIntervalExtern.ToString(),
                "_backupFolderPath=" + _backupFolderPath,
                "_backupFolderPathExtern=" + _backupFolderPathExtern,
                "~>~",
            };
        }

        /// <summary>
        /// Updates only the fields whose key is found; a missing key leaves the field at its
        /// current value rather than the default, so a caller wanting defaults for absent keys
        /// calls ResetBasInfo first. Entry order does not matter because each key is found by a
        /// full scan, which means one pass over the list per field.
        /// </summary>
        public void FromSaveList(List<object> saveList)
        {
            // The initial empty string is overwritten by the first lookup. After each lookup,
            // value is null only when the key was not found, and an empty string when the entry
            // was "key=" with nothing after it.
            string value = "";
            value = GetValueByName("_programVersion", saveList);
            if (value != null)
            {
                _programVersion = value;
            }

            value = GetValueByName("_personNo", saveList);
            if (value != null)
            {
                _personNo = value;
            }

            value = GetValueByName("_name", saveList);
            if (value != null)
            {
                _name = value;
            }

            value = GetValueByName("_customNo", saveList);
            if (value != null)
            {
                _customNo = value;
            }

            value = GetValueByName("_cOadress", saveList);
            if (value != null)
            {
                _cOadress = value;
            }

            value = GetValueByName("_streetAdress", saveList);
            if (value != null)
            {
                _streetAdress = value;
            }

            value = GetValueByName("_zipCode", saveList);
            if (value != null)
            {
                _zipCode = value;
            }

            value = GetValueByName("_city", saveList);
            if (value != null)
            {
                _city = value;
            }

            value = GetValueByName("_telephoneNo", saveList);
            if (value != null)
            {
                _telephoneNo = value;
            }

            value = GetValueByName("_telephoneNoArb", saveList);
            if (value != null)
            {
                _telephoneNoArb = value;
            }

            // Comments pass through FixNewlineSigns on load just as on save, so both directions
            // use the same conversion.
            value = GetValueByName("_comments", saveList);
            if (value != null)
            {
                _comments = value.FixNewlineSigns();
            }

            value = GetValueByName("_country", saveList);
            if (value != null)
            {
                _country = value;
            }

            value = GetValueByName("_sate", saveList);
            if (value != null)
            {
                _sate = value;
            }

            value = GetValueByName("_signatory", saveList);
            if (value != null)
            {
                _signatory = value;
            }

            value = GetValueByName("_noAdressFormat", saveList);
            if (value != null)
            {
                // double.Parse uses the current culture, the same culture double.ToString used
                // when GetAsSaveList wrote the value.
                _noAdressFormat = double.Parse(value);
            }

            value = GetValueByName("_civilstand", saveList);
            if (value != null)
            {
                _civilstand = double.Parse(value);
            }

            value = GetValueByName("_dodsAr", saveList);
            if (value != null)
            {
                _dodsAr = double.Parse(value);
            }

            value = GetValueByName("_isKoncern", saveList);
            if (value != null)
            {
                // Boolean keys are written by Constants.BoolToString and read by StringToBool;
                // each flag round-trips only if the two accept each other's text.
                _isKoncern = value.StringToBool();
            }

            value = GetValueByName("_isModerforetag", saveList);
            if (value != null)
            {
                _isModerforetag = value.StringToBool();
            }

            value = GetValueByName("_isDotterforetag", saveList);
            if (value != null)
            {
                _isDotterforetag = value.StringToBool();
            }

            value = GetValueByName("_internBackupNoOfCopies", saveList);
            if (value != null)
            {
                // int.Parse throws on empty or non-integer text. That ends the load partway,
                // leaving earlier fields updated and later ones unchanged.
                _internBackupNoOfCopies = int.Parse(value);
            }

            value = GetValueByName("_internBackupLopande", saveList);
            if (value != null)
            {
                _internBackupLopande = value.StringToBool();
            }

            value = GetValueByName("_checkBoxInternCopy", saveList);
            if (value != null)
            {
                _checkBoxInternCopy = value.StringToBool();
            }

            value = GetValueByName("_checkBoxInternExit", saveList);
            if (value != null)
            {
                _checkBoxInternExit = value.StringToBool();
            }

            value = GetValueByName("_externBackupNoOfCopies", saveList);
            if (value != null)
            {
                _externBackupNoOfCopies = int.Parse(value);
            }

            value = GetValueByName("_externBackupLopande", saveList);
            if (value != null)
            {
                _externBackupLopande = value.StringToBool();
            }

            value = GetValueByName("_checkBoxExternCopy", saveList);
            if (value != null)
            {
                _checkBoxExternCopy = value.StringToBool();
            }

            value = GetValueByName("_checkBoxExternExit", saveList);
            if (value != null)
            {
                _checkBoxExternExit = value.StringToBool();
            }

            value = GetValueByName("_checkBoxUSBCopy", saveList);
            if (value != null)
            {
                _checkBoxUSBCopy = value.StringToBool();
            }

            value = GetValueByName("_checkBoxUSBExit", saveList);
            if (value != null)
            {
                _checkBoxUSBExit = value.StringToBool();
            }

            value = GetValueByName("_timeRangeIntern", saveList);
            if (value != null)
            {
                _timeRangeIntern = int.Parse(value);
            }

            value = GetValueByName("_timeRangeExtern", saveList);
            if (value != null)
            {
                _timeRangeExtern = int.Parse(value);
            }

            value = GetValueByName("_scheduledBackupIntervalIntern", saveList);
            if (value != null)
            {
                _scheduledBackupIntervalIntern = int.Parse(value);
            }

            value = GetValueByName("_scheduledBackupIntervalExtern", saveList);
            if (value != null)
            {
                _scheduledBackupIntervalExtern = int.Parse(value);
            }

            value = GetValueByName("_backupFolderPath", saveList);
            if (value != null)
            {
                _backupFolderPath = value;
            }

            value = GetValueByName("_backupFolderPathExtern", saveList);
            if (value != null)
            {
                _backupFolderPathExtern = value;
            }

        }

        /// <summary>
        /// Returns the text after the first '=' of the first string entry whose part before the
        /// first '=' equals name exactly, or null if none does. The "~&lt;~" and "~&gt;~" markers
        /// never match a field name. Example: for "_comments=a=b" the name part is "_comments", 9
        /// characters long, so Substring(10) returns "a=b".
        /// </summary>
        public static string GetValueByName(string name, List<object> saveList)
        {
            for (int i = 0; i < saveList.Count; i++)
            {
                // Only entries whose exact type is string are compared, so a nested List<object>
                // in the same list is passed over rather than turned into text with ToString.
                if (saveList[i].GetType() == typeof(string))
                {
                    string subString = saveList[i].ToString().Split('=')[0];
                    if (subString == name)
                    {
                        // Skipping name plus one character assumes the matched entry carries the
                        // '=' that GetAsSaveList writes after every key; an entry equal to name
                        // alone would leave no character to skip.
                        return saveList[i].ToString().Substring(subString.Length + 1);
                    }
                }
            }

            // Null, not an empty string, signals a missing key, and FromSaveList tests for null to
            // keep the current field value.
            return null;
        }

        /// <summary>
        /// Looks for a string entry whose part before '=' equals name and returns the element right
        /// after it, cast to List&lt;object&gt;. The as cast yields null when that element is not a
        /// list, and null is also returned when no entry matches. Example: in ["~&lt;~", "rows",
        /// list, "~&gt;~"], a search for "rows" returns list, since Split('=') on "rows" yields
        /// just "rows".
        /// </summary>
        public static List<object> GetListByName(string name, List<object> saveList)
        {
            for (int i = 0; i < saveList.Count; i++)
            {
                if (saveList[i].GetType() == typeof(string) && saveList[i].ToString().Split('=')[0] == name)
                {
                    // The layout requires the nested list to come directly after its name entry,
                    // so a name entry may never be the last element of the list.
                    return saveList[i + 1] as List<object>;
                }
            }

            return null;
        }

        // Accesor
        // /////////////
        public string PersonNo
        {
            get { return _personNo; }
            set
            {
                _personNo = value;
                // Mirrors the value into the static ApplicationInfo.ORGNR, so the last PersonNo
                // set on any instance wins. FromSaveList and ResetBasInfo write _personNo directly
                // and leave ORGNR unchanged.
                ApplicationInfo.ORGNR = value;
            }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string COadress
        {
            get { return _cOadress; }
            set { _cOadress = value; }
        }

        public string StreetAdress
        {
            get { return _streetAdress; }
            set { _streetAdress = value; }
        }

        public string ZipCode
        {
            get { return _zipCode; }
            set { _zipCode = value; }
        }

        public string City
        {
            get { return _city; }
            set { _city = value; }
        }

        public string TelephoneNo
        {
            get { return _telephoneNo; }
            set { _telephoneNo = value; }
        }

        public string TelephoneNoArb
        {
            get { return _telephoneNoArb; }
            set { _telephoneNoArb = value; }
        }

        public string CustomNo
        {
            get { return _customNo; }
            set { _customNo = value; }
        }

        public string Comments
        {
            get { return _comments; }
            set { _comments = value; }
        }

        public string Country
        {
            get { return _country; }
            set { _country = value; }
        }

        public string Sate
        {
            get { return _sate; }
            set { _sate = value; }
        }

        public string Signatory
        {
            get { return _signatory; }
            set { _signatory = value; }
        }

        public double NoAdressFormat
        {
            get { return _noAdressFormat; }
            set { _noAdressFormat = value; }
        }

        public double Civilstand
        {
            get { return _civilstand; }
            set { _civilstand = value; }
        }

        public double DodsAr
        {
            get { return _dodsAr; }
            set { _dodsAr = value; }
        }

        public bool IsKoncern
        {
            get { return _isKoncern; }
            set { _isKoncern = value; }
        }

        public bool IsModerforetag
        {
            get { return _isModerforetag; }
            set { _isModerforetag = value; }
        }

        public bool IsDotterforetag
        {
            get { return _isDotterforetag; }
            set { _isDotterforetag = value; }
        }

        /// <summary>
        /// Setters store values without checks, so a copy count of 0 or below is kept and saved as
        /// given.
        /// </summary>
        public int InternBackupNoOfCopies
        {
            get { return _internBackupNoOfCopies; }
            set { _internBackupNoOfCopies = value; }
        }

        public bool InternBackupLopande
        {
            get { return _internBackupLopande; }
            set { _internBackupLopande = value; }
        }

        public bool CheckBoxInternCopy
        {
            get { return _checkBoxInternCopy; }
            set { _checkBoxInternCopy = value; }
        }

        public bool CheckBoxInternExit
        {
            get { return _checkBoxInternExit; }
            set { _checkBoxInternExit = value; }
        }

        public int ExternBackupNoOfCopies
        {
            get { return _externBackupNoOfCopies; }
            set { _externBackupNoOfCopies = value; }
        }

        public bool ExternBackupLopande
        {
            get { return _externBackupLopande; }
            set { _externBackupLopande = value; }
        }

        public bool CheckBoxExternCopy
        {
            get { return _checkBoxExternCopy; }
            set { _checkBoxExternCopy = value; }
        }

        public bool CheckBoxExternExit
        {
            get { return _checkBoxExternExit; }
            set { _checkBoxExternExit = value; }
        }

        public int TimeRangeIntern
        {
            get { return _timeRangeIntern; }
            set { _timeRangeIntern = value; }
        }

        public int TimeRangeExtern
        {
            get { return _timeRangeExtern; }
            set { _timeRangeExtern = value; }
        }

        public int ScheduledBackupIntervalIntern
        {
            get { return _scheduledBackupIntervalIntern; }
            set { _scheduledBackupIntervalIntern = value; }
        }

        public int ScheduledBackupIntervalExtern
        {
            get { return _scheduledBackupIntervalExtern; }
            set { _scheduledBackupIntervalExtern = value; }
        }

        public bool CheckBoxUSBCopy
        {
            get { return _checkBoxUSBCopy; }
            set { _checkBoxUSBCopy = value; }
        }

        public bool CheckBoxUSBExit
        {
            get { return _checkBoxUSBExit; }
            set { _checkBoxUSBExit = value; }
        }

        public string ProgramVersion
        {
            get { return _programVersion; }
            set { _programVersion = value; }
        }

        public bool IsOrgNoValid
        {
            get { return _isOrgNoValid; }
            set { _isOrgNoValid = value; }
        }

        public string BackupFolderPath
        {
            get { return _backupFolderPath; }
            set { _backupFolderPath = value; }
        }

        public string BackupFolderPathExtern
        {
            get { return _backupFolderPathExtern; }
            set { _backupFolderPathExtern = value; }
        }

    }

}//CoreInfo
