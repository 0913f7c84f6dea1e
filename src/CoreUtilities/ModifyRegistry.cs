using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace CoreUtilities
{
    /// <summary>
    /// Reads and writes the values under one registry key, BaseRegistryKey\SubKey.
    /// </summary>
    public class ModifyRegistry
    {
        public RegistryKey BaseRegistryKey { get; set; } = Registry.CurrentUser;
        public string SubKey { get; set; }

        /// <summary>The value as a string, or null when the key or the value is missing.</summary>
        public string Read(string keyName)
        {
            using (RegistryKey key = BaseRegistryKey.OpenSubKey(SubKey))
            {
                return key?.GetValue(keyName)?.ToString();
            }
        }

        /// <summary>Writes the value; null deletes it.</summary>
        public bool Write(string keyName, object value)
        {
            if (value == null)
                return DeleteKey(keyName);
            using (RegistryKey key = BaseRegistryKey.CreateSubKey(SubKey))
            {
                key.SetValue(keyName, value);
                return true;
            }
        }

        /// <summary>Deletes the value keyName under SubKey (nothing when it is missing).</summary>
        public bool DeleteKey(string keyName)
        {
            using (RegistryKey key = BaseRegistryKey.OpenSubKey(SubKey, true))
            {
                key?.DeleteValue(keyName, false);
                return true;
            }
        }

        /// <summary>
        /// Puts fileName first in the recent-files list filnamn1..filnamn4 under SubKey; an earlier
        /// entry of the same file is taken out, the rest move down one slot.
        /// </summary>
        public void SetFileName(string fileName)
        {
            var names = new List<string> { fileName };
            for (int i = 1; i <= 4; i++)
            {
                string name = Read("filnamn" + i);
                if (!string.IsNullOrEmpty(name) && !string.Equals(name, fileName, StringComparison.OrdinalIgnoreCase))
                    names.Add(name);
            }
            for (int i = 1; i <= 4; i++)
                Write("filnamn" + i, i <= names.Count ? names[i - 1] : "");
        }

        /// <summary>
        /// A value missing under target is set from the same value under source (last year's
        /// settings) or, when that is missing too, to defaultValue. A value already set is left alone.
        /// </summary>
        public static void SetDefaultKeyInRegistry(ModifyRegistry target, ModifyRegistry source, string keyName, string defaultValue)
        {
            if (target.Read(keyName) == null)
                target.Write(keyName, source.Read(keyName) ?? defaultValue);
        }
    }
}
