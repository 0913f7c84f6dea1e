/*
 * Loads user and contact details from the current user's registry hive into form fields when the
 * page is prepared, and writes each field back to the registry as soon as it is edited. Values
 * live under two subkeys, chosen per key by the generell flag: contact fields use one, and note
 * and checkbox fields use the other. The registry helper is created in PreProcessForm, so edits
 * can only be saved after that call. Editing the postcode also looks up the town from a resource
 * file and formats the code before saving.
 */
using Microsoft.Win32;

namespace Forms
{
    using CommonWinSkattFunctions;
    using CoreUtilities;
    using WinSkattMainClass;
    using CoreCommonTypes;

    public class P_ANVANDARINFO_1 : WinSkattFormWorksheet
    {
        /// <summary>
        /// Null until InitFromReg creates it. The read and write helpers depend on it and reset its
        /// SubKey on every call.
        /// </summary>
        ModifyRegistry reg;
        public P_ANVANDARINFO_1(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            InitFromReg();

            return 0;
        }
        /// <summary>
        /// Copies a stored value into a field only when it is non-null and non-empty, so a missing
        /// key leaves the field's current value in place.
        /// </summary>
        private void SetFromReg(long controlNo, string key, bool generell = false)
        {
            if (generell)
                reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\anvandarinfogenerell";
            else
                reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\anvandarinfo";

            string r = reg.Read(key);
            if (!string.IsNullOrEmpty(r))
                SetField(controlNo, r, null);
        }

        /// <summary>
        /// Always reads the non-general subkey. A missing key leaves the checkbox untouched. Any
        /// stored text containing "X" checks the box, and any other text, including an empty
        /// string, clears it.
        /// </summary>
        private void SetCheckBoxFromReg(long controlNo, string key)
        {
            reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\anvandarinfo";

            string r = reg.Read(key);
            if (r == null)
                return;
            if (r.Contains("X"))
                CheckBoxSetStatus(controlNo, true);
            else
                CheckBoxSetStatus(controlNo, false);
        }

        /// <summary>
        /// Stores the field's current text as returned by GetXField. Each key must use the same
        /// generell flag here as in SetFromReg, or the value is written to one subkey and read from
        /// the other.
        /// </summary>
        private void WriteToReg(string key, long controlNo, bool generell = false)
        {
            if (generell)
                reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\anvandarinfogenerell";
            else
                reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\anvandarinfo";

            reg.Write(key, GetXField(controlNo));
        }

        private void InitFromReg()
        {
            reg = new ModifyRegistry();
            // All keys are read from and written to HKEY_CURRENT_USER, so the saved details are
            // per Windows user.
            reg.BaseRegistryKey = Registry.CurrentUser;

            SetFromReg(125000010, "kundnummer", true);
            SetFromReg(125000011, "foretagsnamn", true);
            SetFromReg(125000012, "namn", true);
            SetFromReg(125000013, "adress", true);
            SetFromReg(125000014, "postnr", true);
            SetFromReg(125000015, "ort", true);
            SetFromReg(125000016, "epost", true);
            SetFromReg(125000017, "telefon", true);
            SetFromReg(125000018, "mobil", true);
            SetFromReg(125000019, "fax", true);
            SetFromReg(125000040, "folje1");
            SetFromReg(125000050, "folje2");
            SetFromReg(125000060, "folje3");
            SetFromReg(125000070, "folje4");
            SetFromReg(125000090, "folje5");
            SetFromReg(125000100, "anteckning");
            // The checkbox is the only value read through SetCheckBoxFromReg; its saved text is
            // tested for "X" on the next load.
            SetCheckBoxFromReg(125000030, "auto_transfer");
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        /// <summary>
        /// Each known control writes its own registry key immediately after the base has processed
        /// the edit, so there is no separate save step.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 125000010:
                    WriteToReg("kundnummer", controlNo, true);
                    break;
                case 125000011:
                    WriteToReg("foretagsnamn", controlNo, true);
                    break;
                case 125000012:
                    WriteToReg("namn", controlNo, true);
                    break;
                case 125000013:
                    WriteToReg("adress", controlNo, true);
                    break;
                case 125000014:
                    // The lookup file path is built from the application folder on each postcode
                    // edit.
                    string path = WinSkattMain.Instance.ApplicationPath;
                    path += @"\Resources\Other\postnr.pg1";
                    // The lookup runs on the code with spaces removed, so "123 45" and "12345"
                    // find the same town. The result overwrites field 125000015. An empty postcode
                    // skips the lookup and leaves the town field as it is.
                    if (GetXField(controlNo) != "")
                        SetField(125000015, Date.GetPostAdress(GetXField(controlNo).Replace(" ", ""), path), null);
                    // Only a 5-character value is reformatted, by inserting a space after the
                    // third character ("12345" becomes "123 45"). Values already containing the
                    // space have length 6 and are left alone.
                    if (GetXField(controlNo).Length == 5)
                        SetField(controlNo, GetXField(controlNo).Insert(3, " "), null);
                    // The write comes after formatting, so the registry holds the spaced form.
                    WriteToReg("postnr", controlNo, true);
                    break;
                case 125000015:
                    WriteToReg("ort", controlNo, true);
                    break;
                case 125000016:
                    WriteToReg("epost", controlNo, true);
                    break;
                case 125000017:
                    WriteToReg("telefon", controlNo, true);
                    break;
                case 125000018:
                    WriteToReg("mobil", controlNo, true);
                    break;
                case 125000019:
                    WriteToReg("fax", controlNo, true);
                    break;
                case 125000040:
                    WriteToReg("folje1", controlNo);
                    break;
                case 125000050:
                    WriteToReg("folje2", controlNo);
                    break;
                case 125000060:
                    WriteToReg("folje3", controlNo);
                    break;
                case 125000070:
                    WriteToReg("folje4", controlNo);
                    break;
                case 125000090:
                    WriteToReg("folje5", controlNo);
                    break;
                case 125000100:
                    WriteToReg("anteckning", controlNo);
                    break;
                // The checkbox's text is saved through the non-general subkey, the same one
                // SetCheckBoxFromReg reads.
                case 125000030:
                    WriteToReg("auto_transfer", controlNo);
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }
    }
}
