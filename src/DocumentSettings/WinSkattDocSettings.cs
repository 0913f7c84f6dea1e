using System;
using System.Collections.Generic;
using CoreInfo;

namespace DocumentSettings
{
    /// <summary>
    /// The document settings of a declaration file, saved as block 3 of the save list (after
    /// BasInfo, FormModel and AppData). No caller reads or sets a setting, so the block is empty.
    /// </summary>
    [Serializable]
    public class WinSkattDocSettings : DocSettings
    {
        public override void ResetDocSettings()
        {
        }

        public List<object> GetAsSaveList()
        {
            return new List<object> { "~<~", "~>~" };
        }

        public void FromSaveList(List<object> saveList)
        {
        }
    }
}
